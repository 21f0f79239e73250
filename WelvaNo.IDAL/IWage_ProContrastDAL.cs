/*
 * Data access contract for Wage_ProContrast with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IWage_ProContrastDAL : IBaseDAL<Wage_ProContrast>
    {
    }
}
