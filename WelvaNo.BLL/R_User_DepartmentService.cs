/*
 * Batch writes for user-department link rows: adding a prepared list, or removing every link of
 * one department, each committed with a single SaveChanges call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;

namespace WelvaNo.BLL
{
    public class R_User_DepartmentService : BaseService<R_User_Department>, IR_User_DepartmentService
    {
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.R_User_DepartmentDAL;
        }

        public bool AddEntities(List<R_User_Department> User_DepartmentList)
        {
            if (User_DepartmentList.Count == 0)
            {
                return true;
            }
            // Items are queued as given, with no check for existing links; an empty list returns
            // true without saving.
            foreach (R_User_Department temp in User_DepartmentList)
            {
                CurrentDBSession.R_User_DepartmentDAL.AddEntity(temp);
            }
            return CurrentDBSession.SaveChanges();
        }
        public bool DeleteEntities(int departID)
        {
            // Matching is by DepartID only; a department with no links returns true and commits
            // nothing.
            List<R_User_Department> list = CurrentDBSession.R_User_DepartmentDAL.LoadEntities(ra => ra.DepartID == departID).ToList();
            if (list.Count() == 0)
            {
                return true;
            }
            foreach (R_User_Department ra in list)
            {
                CurrentDBSession.R_User_DepartmentDAL.DeleteEntity(ra);
            }
            return CurrentDBSession.SaveChanges();
        }
    }
}
