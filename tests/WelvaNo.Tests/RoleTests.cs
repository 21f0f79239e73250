/*
 * Checks the role pages as the admin. Answers are checked in the page JSON and, in places,
 * straight in the database through ZalratroWageEntities. Role codes come from Site.Unique, and
 * AddRole finds the new id by that code, so codes must not repeat between runs.
 */
using System.Linq;
using WelvaNo.Model;
using Xunit;

namespace WelvaNo.Tests
{
    /// <summary>Role pages: roles, their permissions and the users that hold them.</summary>
    public class RoleTests
    {
        private readonly Site site = Site.Login();

        [Fact]
        public void RoleIsAddedChangedAndDeleted()
        {
            string code = Site.Unique("r");
            int id = site.AddRole(code, "角色甲");
            Assert.Contains("\"RoleName\":\"角色甲\"", site.Post("/Role/Index"));

            // A modify resends code and DelFlag with the new name. The role list then shows only
            // the new name.
            var changed = site.Json("/Role/RoleOperate", "type", "modify", "id", id.ToString(), "RoleCode", code, "RoleName", "角色乙", "DelFlag", "0");
            Assert.Equal("更改角色成功", (string)changed["Msg"]);
            string page = site.Post("/Role/Index");
            Assert.Contains("\"RoleName\":\"角色乙\"", page);
            Assert.DoesNotContain("\"RoleName\":\"角色甲\"", page);

            Assert.Equal("ok", (string)site.Json("/Role/DeleteRole/" + id)["Statu"]);
            Assert.DoesNotContain(code, site.Post("/Role/Index"));
            // A second delete of the same id is refused with a message, not "ok".
            Assert.Equal("系统错误：角色不存在！", (string)site.Json("/Role/DeleteRole/" + id)["Msg"]);
        }

        [Fact]
        public void RoleWithoutNameOrCodeIsRefused()
        {
            // A name of only a space and a missing code both count as missing. A post with no
            // "type" gets a different message.
            Assert.Equal("系统错误：参数缺失", (string)site.Json("/Role/RoleOperate", "type", "add", "RoleCode", "x", "RoleName", " ")["Msg"]);
            Assert.Equal("系统错误：参数缺失", (string)site.Json("/Role/RoleOperate", "type", "add", "RoleName", "x")["Msg"]);
            Assert.Equal("系统错误：参数有误", (string)site.Json("/Role/RoleOperate", "RoleCode", "x", "RoleName", "x")["Msg"]);
        }

        [Fact]
        public void PermissionsAreSetAndUnchangedOnesRefused()
        {
            int id = site.AddRole(Site.Unique("a"));
            // A second SetRoleAuth replaces the set: {2,3,4} becomes {2,6}, as GetRoleAuth's array
            // of ints shows.
            Assert.Equal("ok", (string)site.Json("/Role/SetRoleAuth/" + id, "data", "[\"2\",\"3\",\"4\"]")["Statu"]);
            Assert.Equal("ok", (string)site.Json("/Role/SetRoleAuth/" + id, "data", "[\"2\",\"6\"]")["Statu"]);
            Assert.Equal(new[] { 2, 6 }, site.Json("/Role/GetRoleAuth/" + id).Select(a => (int)a).OrderBy(a => a));
            // The same ids in another order are refused as unchanged, so order is ignored.
            var same = site.Json("/Role/SetRoleAuth/" + id, "data", "[\"6\",\"2\"]");
            Assert.Equal("权限未发生改变，不予更改", (string)same["Msg"]);
        }

        [Fact]
        public void RoleWithPermissionsIsDeletedOnlyWhenForced()
        {
            int id = site.AddRole(Site.Unique("d"));
            // Post asserts only status OK; its JSON answer is not needed.
            site.Post("/Role/SetRoleAuth/" + id, "data", "[\"2\"]");
            // Without "sd", deleting a role that holds rights answers "error-re" and deletes
            // nothing.
            var refused = site.Json("/Role/DeleteRole/" + id);
            Assert.Equal("error-re", (string)refused["Statu"]);
            Assert.Equal("系统检测到该角色拥有相关权限！", (string)refused["Msg"]);

            // With sd=1 both the role and its R_Role_Auth rows go, as the direct database counts
            // confirm.
            Assert.Equal("ok", (string)site.Json("/Role/DeleteRole/" + id, "sd", "1")["Statu"]);
            var db = new ZalratroWageEntities();
            Assert.Equal(0, db.Roles.Count(r => r.id == id));
            Assert.Equal(0, db.R_Role_Auth.Count(r => r.RoleID == id));
        }

        [Fact]
        public void UsersRoleIsSetAndRemoved()
        {
            int role = site.AddRole(Site.Unique("u"), "角色丙");
            string name = Site.Unique("角色人");
            int user = site.AddPerson(Site.Unique("U"), name, Site.Unique("RID"));
            // RuiList here is the user id followed by a dash.
            Assert.Equal("ok", (string)site.Json("/Role/EditRU", "RoleID", role.ToString(), "RuiList", user + "-")["Statu"]);
            // select_de "3" matches the default department AddPerson uses, and the name is unique,
            // so exactly one row comes back.
            var found = site.Json("/Role/RoleSetting", "select_de", "3", "select_uname", name).Single();
            Assert.Equal("角色丙", (string)found["RoleName"]);
            // RoleID 0 is refused.
            Assert.Equal("error", (string)site.Json("/Role/EditRU", "RoleID", "0", "RuiList", user.ToString())["Statu"]);

            Assert.Equal("ok", (string)site.Json("/Role/DeleteRU/" + user)["Statu"]);
            // After DeleteRU the person is still listed, with a null RoleName. A second DeleteRU
            // answers "warning".
            Assert.Null((string)site.Json("/Role/RoleSetting", "select_de", "0", "select_uname", name).Single()["RoleName"]);
            Assert.Equal("warning", (string)site.Json("/Role/DeleteRU/" + user)["Statu"]);
            // A name no one has gives an empty array.
            Assert.Empty(site.Json("/Role/RoleSetting", "select_de", "0", "select_uname", Site.Unique("无此人")));
        }
    }
}
