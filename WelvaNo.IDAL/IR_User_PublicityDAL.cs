/*
 * Data access contract for R_User_Publicity with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IR_User_PublicityDAL : IBaseDAL<R_User_Publicity>
    {
    }
}
