/*
 * Data access contract for R_User_Wage with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IR_User_WageDAL : IBaseDAL<R_User_Wage>
    {
    }
}
