/*
 * Data access contract for R_Role_Auth with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IR_Role_AuthDAL : IBaseDAL<R_Role_Auth>
    {
    }
}
