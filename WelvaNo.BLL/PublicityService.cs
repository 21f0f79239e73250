using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class PublicityService : BaseService<Publicity>, IPublicityService
    {
        /// <summary>
        /// Runs from the base constructor, before this class's constructor body.
        /// </summary>
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.PublicityDAL;
        }
    }
}
