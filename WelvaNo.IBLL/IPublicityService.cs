/*
 * Service contract for Publicity with only the IBaseService members.
 */
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IPublicityService : IBaseService<Publicity>
    {
    }
}
