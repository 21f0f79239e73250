/*
 * Binds BaseDAL's generic queries and state changes to Publicity entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class PublicityDAL : BaseDAL<Publicity>, IPublicityDAL
    {
    }
}
