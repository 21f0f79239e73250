/*
 * Service contract for Wage_ProContrast with only the IBaseService members.
 */
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IWage_ProContrastService : IBaseService<Wage_ProContrast>
    {
    }
}
