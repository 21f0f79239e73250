/*
 * Data access contract for Role with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IRoleDAL : IBaseDAL<Role>
    {
    }
}
