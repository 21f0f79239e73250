/*
 * Binds BaseDAL's generic queries and state changes to R_User_Department entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class R_User_DepartmentDAL : BaseDAL<R_User_Department>, IR_User_DepartmentDAL
    {
    }
}
