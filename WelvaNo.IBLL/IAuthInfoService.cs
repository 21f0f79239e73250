/*
 * Service contract for AuthInfo with only the IBaseService members.
 */
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IAuthInfoService : IBaseService<AuthInfo>
    {
    }
}
