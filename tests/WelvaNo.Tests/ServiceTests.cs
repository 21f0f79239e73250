/*
 * Calls the BLL services directly, without HTTP, and checks their writes through a separate
 * ZalratroWageEntities from Db(). New users get ids by hand as the current maximum plus one, and
 * roles get a random code, so runs don't collide. Each add/delete test builds its own rows and
 * then checks the tables after each service call. The expected booleans show how the services
 * treat empty lists, missing rows and repeated deletes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using WelvaNo.BLL;
using WelvaNo.Model;
using Xunit;

namespace WelvaNo.Tests
{
    /// <summary>The BLL services against the real database, each test in a new data session as a request has.</summary>
    public class ServiceTests
    {
        public ServiceTests()
        {
            // Objects an earlier test stored in these CallContext slots are dropped, so no data
            // session is shared between tests.
            CallContext.FreeNamedDataSlot("dbSession");
            CallContext.FreeNamedDataSlot("dbContext");
        }

        private static ZalratroWageEntities Db()
        {
            // A new context for each check, so results don't come from entities tracked by an
            // earlier query.
            return new ZalratroWageEntities();
        }

        private static Role NewRole()
        {
            // The code is "t" plus the first 8 hex digits of a new GUID, e.g. "t3f2a9c1b".
            // AddEntity answers the role with its id filled in.
            return new RoleService().AddEntity(new Role { RoleCode = "t" + Guid.NewGuid().ToString("N").Substring(0, 8), RoleName = "测试角色", DelFlag = 0 });
        }

        private static int NewUser()
        {
            // The id is given by hand, e.g. a maximum of 57 gives id 58 and code "u58". Max throws
            // on an empty table, so at least one user must exist.
            int id = Db().UserInfoes.Max(u => u.id) + 1;
            new UserInfoService().AddEntity(new UserInfo { id = id, UserCode = "u" + id, UserName = "测试" + id, UserIdCard = "id" + id });
            return id;
        }

        [Fact]
        public void EverySetCanBeQueried()
        {
            // Only the seeded sets must be non-empty; mail, notice and wage sets just have to
            // query without error.
            Assert.NotEmpty(new AuthInfoService().LoadEntities(a => a.id != 0).ToList());
            Assert.NotEmpty(new DepartmentService().LoadEntities(a => a.id != 0).ToList());
            new EMailService().LoadEntities(a => a.id != 0).ToList();
            new PublicityService().LoadEntities(a => a.id != 0).ToList();
            Assert.NotEmpty(new R_Role_AuthService().LoadEntities(a => a.id != 0).ToList());
            Assert.NotEmpty(new R_User_DepartService().LoadEntities(a => a.id != 0).ToList());
            Assert.NotEmpty(new R_User_DepartmentService().LoadEntities(a => a.id != 0).ToList());
            new R_User_PublicityService().LoadEntities(a => a.id != 0).ToList();
            Assert.NotEmpty(new R_User_RoleService().LoadEntities(a => a.id != 0).ToList());
            Assert.NotEmpty(new R_User_Role_SService().LoadEntities(a => a.id != 0).ToList());
            new R_User_WageService().LoadEntities(a => a.id != 0).ToList();
            Assert.NotEmpty(new RoleService().LoadEntities(a => a.id != 0).ToList());
            Assert.NotEmpty(new UserInfoService().LoadEntities(a => a.id != 0).ToList());
            new WageService().LoadEntities(a => a.id != 0).ToList();
            // Exactly 8 rows of Type 1 are expected in Wage_ProContrast.
            Assert.Equal(8, new Wage_ProContrastService().LoadEntities(a => a.Type == 1).Count());
        }

        [Fact]
        public void RoleAuthAddAndDelete()
        {
            var service = new R_Role_AuthService();
            Role role = NewRole();
            // An empty list succeeds. Role id -1 fails even with a right in the list.
            Assert.True(service.AddEntities(role.id, new List<int>()));
            Assert.False(service.AddEntities(-1, new List<int> { 2 }));
            Assert.True(service.AddEntities(role.id, new List<int> { 2, 3, 4 }));
            Assert.Equal(new[] { 2, 3, 4 }, Db().R_Role_Auth.Where(r => r.RoleID == role.id).Select(r => r.AuthID).OrderBy(a => a).ToArray());

            // Deleting 3 and the absent 99 still succeeds and leaves {2,4}.
            Assert.True(service.DeleteEntities(role.id, new List<int> { 3, 99 }));
            Assert.Equal(new[] { 2, 4 }, Db().R_Role_Auth.Where(r => r.RoleID == role.id).Select(r => r.AuthID).OrderBy(a => a).ToArray());

            Assert.True(service.DeleteEntities(role.id));
            Assert.Equal(0, Db().R_Role_Auth.Count(r => r.RoleID == role.id));
            // Deleting all rights of a role that has none left still answers true.
            Assert.True(service.DeleteEntities(role.id));
        }

        [Fact]
        public void UserDepartmentAddAndDeleteByDepartment()
        {
            var service = new R_User_DepartmentService();
            Assert.True(service.AddEntities(new List<R_User_Department>()));
            var department = new DepartmentService().AddEntity(new Department { DepartName = "测试部门" });
            int user1 = NewUser(), user2 = NewUser();
            Assert.True(service.AddEntities(new List<R_User_Department>
            {
                new R_User_Department { UserID = user1, DepartID = department.id },
                new R_User_Department { UserID = user2, DepartID = department.id }
            }));
            Assert.Equal(new[] { user1, user2 }, Db().R_User_Department.Where(r => r.DepartID == department.id).Select(r => r.UserID).OrderBy(u => u).ToArray());
            // R_User_Depart is keyed by user id and carries the department name.
            Assert.Equal("测试部门", Db().R_User_Depart.First(r => r.id == user1).DepartName);

            Assert.True(service.DeleteEntities(department.id));
            Assert.Equal(0, Db().R_User_Department.Count(r => r.DepartID == department.id));
        }

        [Fact]
        public void UserRoleEditChangesOrAddsTheUsersRole()
        {
            var service = new R_User_Role_SService();
            // An empty user list succeeds.
            Assert.True(service.EditEntities(1, new List<int>()));
            Role role = NewRole();
            int user1 = NewUser(), user2 = NewUser();
            // user1 already has a role row (RoleID 1) and user2 has none, so the edit must change
            // one row and add the other.
            new R_User_RoleService().AddEntity(new R_User_Role { id = Db().R_User_Role.Max(r => r.id) + 1, UserID = user1, RoleID = 1 });

            Assert.True(service.EditEntities(role.id, new List<int> { user1, user2 }));
            var db = Db();
            Assert.Equal(role.id, db.R_User_Role.Single(r => r.UserID == user1).RoleID);
            Assert.Equal(role.id, db.R_User_Role.Single(r => r.UserID == user2).RoleID);
            // R_User_Role_S is keyed by user id and shows the new role's name.
            Assert.Equal(role.RoleName, db.R_User_Role_S.First(r => r.id == user2).RoleName);
        }

        [Fact]
        public void UsersAndWagesAreAddedTogether()
        {
            // Two users take ids first and first+1.
            int first = Db().UserInfoes.Max(u => u.id) + 1;
            Assert.True(new UserInfoService().AddEntities(new List<UserInfo>()));
            Assert.True(new UserInfoService().AddEntities(new List<UserInfo>
            {
                new UserInfo { id = first, UserCode = "a" + first, UserName = "甲", UserIdCard = "a" + first },
                new UserInfo { id = first + 1, UserCode = "b" + first, UserName = "乙", UserIdCard = "b" + first }
            }));
            Assert.Equal(new[] { "甲", "乙" }, Db().UserInfoes.Where(u => u.id >= first && u.id <= first + 1).OrderBy(u => u.id).Select(u => u.UserName).ToArray());

            var wages = new List<Wage>
            {
                new Wage { UserID = first, WageYear = 2001, WageMonth = 1, WageType = 1, Wage1 = 10.5m },
                new Wage { UserID = first + 1, WageYear = 2001, WageMonth = 1, WageType = 1, Wage1 = 20m }
            };
            Assert.True(new WageService().AddEntities(wages));
            // AddEntities fills in the ids of the objects passed in.
            Assert.All(wages, w => Assert.NotEqual(0, w.id));
            // Read back through R_User_Wage, the two wages add up to 10.5 + 20 = 30.5.
            Assert.Equal(30.5m, Db().R_User_Wage.Where(w => w.UserID == first || w.UserID == first + 1).Sum(w => w.Wage1));
            // An empty wage list succeeds.
            Assert.True(new WageService().AddEntities(new List<Wage>()));
        }
    }
}
