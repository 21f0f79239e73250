/*
 * Binds BaseDAL's generic queries and state changes to Wage entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class WageDAL : BaseDAL<Wage>, IWageDAL
    {
    }
}
