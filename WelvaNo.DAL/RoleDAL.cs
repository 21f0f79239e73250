/*
 * Binds BaseDAL's generic queries and state changes to Role entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class RoleDAL : BaseDAL<Role>, IRoleDAL
    {
    }
}
