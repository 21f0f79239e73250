/*
 * Assigns one role to a list of user IDs by working on the user-role rows behind R_User_RoleDAL,
 * not on this service's own R_User_Role_SDAL. Users that already have a row get its RoleID
 * changed; users without one get a new row. All of these changes are committed with one
 * SaveChanges call.
 */
using System;
using System.Linq;
using WelvaNo.IBLL;
using WelvaNo.IDAL;
using System.Linq.Expressions;
using WelvaNo.Model;
using System.Collections.Generic;

namespace WelvaNo.BLL
{
    public class R_User_Role_SService : BaseService<R_User_Role_S>, IR_User_Role_SService
    {
        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.R_User_Role_SDAL;
        }

        public bool EditEntities(int RoleID, List<int> RuIDList)
        {
            if (RuIDList.Count == 0)
            {
                return true;
            }
            else
            {
                R_User_Role UR_temp = null;
                // Loads every row with a nonzero id into memory; the filtering by user then runs
                // in LINQ to Objects.
                List<R_User_Role> User_Role_TotalList = CurrentDBSession.R_User_RoleDAL.LoadEntities(ur=>ur.id!=0).ToList();
                List<R_User_Role> User_Role_List = User_Role_TotalList.Where(ur=> RuIDList.Contains(ur.UserID)).ToList();


                List<int> User_List = User_Role_List.Select(su => su.UserID).ToList();//存储在关系表中能查询的出来的人员ID号List
                List<int> HasNoAccount = RuIDList.Except(User_List).ToList();//存储在关系表中查询不到的人员ID号List

                //字典中已经有了的那部分用户编辑，没有的那部分采用添加。
                foreach (R_User_Role temp in User_Role_List)
                {
                    if (temp.RoleID!= RoleID)//角色不同才修改
                    {
                        temp.RoleID = RoleID;
                        CurrentDBSession.R_User_RoleDAL.EditEntity(temp);
                    }
                }

                // New ids are assigned here, counting up from the highest loaded id, or from 0
                // when there are none; with ids 1, 4 and 7, new rows get 8, 9 and so on.
                var MaxDictNum = User_Role_TotalList.Select(ur => ur.id).DefaultIfEmpty(0).Max();
                if (HasNoAccount.Count > 0)//如果存在人员在字典库外，那么这部分人员直接添加进去
                {
                    foreach (var item in HasNoAccount)
                    {
                        // A user ID of 0 is skipped and gets no row.
                        if (item!=0)
                        {
                            MaxDictNum++;
                            UR_temp = new R_User_Role { id = MaxDictNum, UserID = item, RoleID = RoleID };
                            CurrentDBSession.R_User_RoleDAL.AddEntity(UR_temp);
                        }
                        
                    }
                }
                return CurrentDBSession.SaveChanges();
            }
            


        }
        
        

    }
}
