/*
 * Data access contract for AuthInfo with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IAuthInfoDAL : IBaseDAL<AuthInfo>
    {
    }
}
