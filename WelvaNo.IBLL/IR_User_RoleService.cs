/*
 * Service contract for R_User_Role with only the IBaseService members.
 */
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IR_User_RoleService : IBaseService<R_User_Role>
    {
    }
}
