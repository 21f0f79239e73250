/*
 * Data access contract for EMail with only IBaseDAL's members.
 */
using WelvaNo.Model;

namespace WelvaNo.IDAL
{
    public interface IEMailDAL : IBaseDAL<EMail>
    {
    }
}
