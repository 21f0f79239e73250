/*
 * Data access contract for Publicity with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IPublicityDAL : IBaseDAL<Publicity>
    {
    }
}
