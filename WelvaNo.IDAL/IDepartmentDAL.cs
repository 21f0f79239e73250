/*
 * Data access contract for Department with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IDepartmentDAL : IBaseDAL<Department>
    {
    }
}
