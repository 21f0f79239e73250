/*
 * Binds BaseDAL's generic queries and state changes to R_User_Role_S entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class R_User_Role_SDAL : BaseDAL<R_User_Role_S>, IR_User_Role_SDAL
    {
    }
}
