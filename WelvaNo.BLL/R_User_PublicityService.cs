/*
 * Business service for user-publicity link rows, bound to the session's R_User_PublicityDAL for
 * the inherited methods.
 */
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class R_User_PublicityService : BaseService<R_User_Publicity>, IR_User_PublicityService
    {
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.R_User_PublicityDAL;
        }
    }
}
