/*
 * Binds BaseDAL's generic queries and state changes to R_Role_Auth entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class R_Role_AuthDAL : BaseDAL<R_Role_Auth>, IR_Role_AuthDAL
    {
    }
}
