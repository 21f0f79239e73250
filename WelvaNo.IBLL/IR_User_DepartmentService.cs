/*
 * Extends the base service with adding a list of links and deleting by department id.
 */
using System.Collections.Generic;
using WelvaNo.Model;

namespace WelvaNo.IBLL
{
    public interface IR_User_DepartmentService : IBaseService<R_User_Department>
    {
        bool AddEntities(List<R_User_Department> User_DepartmentList);
        bool DeleteEntities(int departID);
    }
}
