/*
 * Data access contract for R_User_Role_S with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IR_User_Role_SDAL : IBaseDAL<R_User_Role_S>
    {
    }
}
