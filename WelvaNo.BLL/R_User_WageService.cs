/*
 * Business service for user-wage link rows, bound to the session's R_User_WageDAL for the
 * inherited methods.
 */
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class R_User_WageService : BaseService<R_User_Wage>, IR_User_WageService
    {
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.R_User_WageDAL;
        }
    }
}
