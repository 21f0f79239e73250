/*
 * Business service for Wage records, bound to the session's WageDAL, with a batch insert that
 * queues each record and commits once.
 */
using System.Collections.Generic;
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class WageService : BaseService<Wage>, IWageService
    {
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.WageDAL;
        }

        /// <summary>
        /// 批量添加Wage
        /// </summary>
        /// <param name="WageList"></param>
        /// <returns></returns>
        public bool AddEntities(List<Wage> WageList)
        {
            if (WageList.Count == 0)
            {
                return true;
            }
            // Records are added in list order with no duplicate check; the result is whatever
            // SaveChanges returns.
            foreach (Wage uTemp in WageList)
            {
                CurrentDBSession.WageDAL.AddEntity(uTemp);
            }
            return CurrentDBSession.SaveChanges();
 
        }
    }


}
