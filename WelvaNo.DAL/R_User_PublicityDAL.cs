/*
 * Binds BaseDAL's generic queries and state changes to R_User_Publicity entities.
 */
using WelvaNo.IDAL;
using WelvaNo.Model;

namespace WelvaNo.DAL
{
    public class R_User_PublicityDAL : BaseDAL<R_User_Publicity>, IR_User_PublicityDAL
    {
    }
}
