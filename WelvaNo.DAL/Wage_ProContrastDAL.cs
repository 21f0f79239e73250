/*
 * Binds BaseDAL's generic queries and state changes to Wage_ProContrast entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class Wage_ProContrastDAL : BaseDAL<Wage_ProContrast>, IWage_ProContrastDAL
    {
    }
}
