/*
 * Binds BaseDAL's generic queries and state changes to EMail entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class EMailDAL : BaseDAL<EMail>, IEMailDAL
    {
    }
}
