/*
 * Data access contract for R_User_Depart with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IR_User_DepartDAL : IBaseDAL<R_User_Depart>
    {
    }
}
