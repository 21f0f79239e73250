/*
 * Service contract for R_User_Publicity with only the IBaseService members.
 */
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IR_User_PublicityService : IBaseService<R_User_Publicity>
    {
    }
}
