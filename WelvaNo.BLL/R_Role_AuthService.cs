/*
 * Manages role-to-authorization link rows: it adds a batch of links for a role, removes all of a
 * role's links, or removes chosen ones. Each method queues its changes on the session's
 * R_Role_AuthDAL and commits them with one SaveChanges call, returning that result. An empty input
 * list counts as success, and nothing is saved.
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
    public class R_Role_AuthService : BaseService<R_Role_Auth>, IR_Role_AuthService
    {

        public override void SetCurrentDal()
        {
            CurrentDAL = CurrentDBSession.R_Role_AuthDAL;
        }

        public bool AddEntities(int roleID, List<int> list)
        {
            if (list.Count()==0)
            {
                return true;
            }
            // Links are added only if the role exists; an unknown roleID returns false and queues
            // nothing. Duplicate IDs in the list give duplicate link rows.
            var r = CurrentDBSession.RoleDAL.LoadEntities(u => u.id == roleID).FirstOrDefault();
            if (r != null) {

                R_Role_Auth temp;
                foreach (int taID in list)
                {
                    temp = new R_Role_Auth { RoleID = roleID, AuthID = taID };
                    CurrentDBSession.R_Role_AuthDAL.AddEntity(temp);
                }
                return  CurrentDBSession.SaveChanges();
            }
            return false;

        }
 

        public bool DeleteEntities(int roleID)
        {
            // Loads every link of the role first, so a role with no links returns true without
            // calling SaveChanges.
            List<R_Role_Auth> list = CurrentDBSession.R_Role_AuthDAL.LoadEntities(ra=>ra.RoleID== roleID).ToList();
            if (list.Count()==0)
            {
                return true;
            }
            foreach (R_Role_Auth ra in list)
            {
                CurrentDBSession.R_Role_AuthDAL.DeleteEntity(ra);
            }
            return CurrentDBSession.SaveChanges();
           
        }
        public bool DeleteEntities(int roleID, List<int> list)
        {
            if (list.Count() == 0)
            {
                return true;
            }
            else
            {
                // Each authorization ID is looked up on its own and the first matching link is
                // deleted; if no ID matches, SaveChanges still runs.
                foreach (var authID in list)
                {
                    //初级检查操作，如果存在该授权项，那么才可以删除；如没有该授权项，那么直接跳过。
                    R_Role_Auth ra = CurrentDBSession.R_Role_AuthDAL.LoadEntities(r => r.RoleID == roleID && r.AuthID == authID).FirstOrDefault();
                    if (ra != null)
                    {
                        CurrentDBSession.R_Role_AuthDAL.DeleteEntity(ra);
                    }
                }
                return CurrentDBSession.SaveChanges();
            }
        }
    }
}
