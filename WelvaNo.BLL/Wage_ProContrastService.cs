/*
 * Business service for Wage_ProContrast records, bound to the session's Wage_ProContrastDAL for
 * the inherited methods.
 */
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class Wage_ProContrastService : BaseService<Wage_ProContrast>, IWage_ProContrastService
    {
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.Wage_ProContrastDAL;
        }
    }
}
