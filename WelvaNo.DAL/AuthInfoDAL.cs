/*
 * Binds BaseDAL's generic queries and state changes to AuthInfo entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class AuthInfoDAL : BaseDAL<AuthInfo>, IAuthInfoDAL
    {
    }
}
