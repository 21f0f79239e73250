/*
 * Binds BaseDAL's generic queries and state changes to R_User_Depart entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class R_User_DepartDAL : BaseDAL<R_User_Depart>, IR_User_DepartDAL
    {
    }
}
