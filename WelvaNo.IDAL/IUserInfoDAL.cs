/*
 * Data access contract for UserInfo with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IUserInfoDAL : IBaseDAL<UserInfo>
    {
    }
}
