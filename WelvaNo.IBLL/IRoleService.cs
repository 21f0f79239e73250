/*
 * Service contract for Role with only the IBaseService members.
 */
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IRoleService : IBaseService<Role>
    {
    }
}
