/*
 * Business service for user-role link rows, bound to the session's R_User_RoleDAL for the
 * inherited methods.
 */
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class R_User_RoleService : BaseService<R_User_Role>, IR_User_RoleService
    {
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.R_User_RoleDAL;
        }
    }
}
