/*
 * Data access contract for Wage with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IWageDAL : IBaseDAL<Wage>
    {
    }
}
