/*
 * Binds BaseDAL's generic queries and state changes to R_User_Role entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class R_User_RoleDAL : BaseDAL<R_User_Role>, IR_User_RoleDAL
    {
    }
}
