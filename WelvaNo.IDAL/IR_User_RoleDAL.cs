/*
 * Data access contract for R_User_Role with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IR_User_RoleDAL : IBaseDAL<R_User_Role>
    {
    }
}
