/*
 * Business service for Role records, bound to the session's RoleDAL for the inherited methods.
 */
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class RoleService : BaseService<Role>, IRoleService
    {
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.RoleDAL;
        }
    }
}
