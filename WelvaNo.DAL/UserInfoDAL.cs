/*
 * Binds BaseDAL's generic queries and state changes to UserInfo entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class UserInfoDAL : BaseDAL<UserInfo>, IUserInfoDAL
    {
    }
}
