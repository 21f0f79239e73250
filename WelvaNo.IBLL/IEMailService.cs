/*
 * Service contract for EMail with only the IBaseService members.
 */
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IEMailService : IBaseService<EMail>
    {
    }
}
