/*
 * Service contract for R_User_Depart with only the IBaseService members.
 */
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IR_User_DepartService : IBaseService<R_User_Depart>
    {
    }
}
