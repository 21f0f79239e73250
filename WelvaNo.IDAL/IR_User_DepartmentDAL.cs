/*
 * Data access contract for R_User_Department with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IR_User_DepartmentDAL : IBaseDAL<R_User_Department>
    {
    }
}
