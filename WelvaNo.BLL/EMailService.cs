using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class EMailService : BaseService<EMail>, IEMailService
    {
        /// <summary>
        /// Runs from the base constructor, before this class's constructor body.
        /// </summary>
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.EMailDAL;
        }
    }
}
