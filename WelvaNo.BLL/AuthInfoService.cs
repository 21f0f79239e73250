/*
 * Business service for AuthInfo records; it binds the inherited query and write methods to the
 * session's AuthInfoDAL.
 */
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class AuthInfoService : BaseService<AuthInfo>, IAuthInfoService
    {
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.AuthInfoDAL;
        }
    }
}
