/*
 * Binds BaseDAL's generic queries and state changes to R_User_Wage entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class R_User_WageDAL : BaseDAL<R_User_Wage>, IR_User_WageDAL
    {
    }
}
