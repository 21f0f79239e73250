/*
 * Service contract for R_User_Wage with only the IBaseService members.
 */
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IR_User_WageService : IBaseService<R_User_Wage>
    {
    }
}
