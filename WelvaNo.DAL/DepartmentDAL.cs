/*
 * Binds BaseDAL's generic queries and state changes to Department entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class DepartmentDAL : BaseDAL<Department>, IDepartmentDAL
    {
    }
}
