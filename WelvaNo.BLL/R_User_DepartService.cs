/*
 * Business service for user-department link rows, bound to the session's R_User_DepartDAL for the
 * inherited methods.
 */
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class R_User_DepartService : BaseService<R_User_Depart>, IR_User_DepartService
    {
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.R_User_DepartDAL;
        }
    }
}
