/*
 * Extends the base service with adding a whole list of Wage.
 */
using System.Collections.Generic;
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IWageService : IBaseService<Wage>
    {
        bool AddEntities(List<Wage> WageList);
    }
}
