/*
 * Checks the staff pages as the admin: adding, changing and deleting people, duplicate checks,
 * Excel import and passwords. Each person gets a unique code, name and ID card. The ID card is the
 * account Site.Login uses, and a new or imported person logs in with "111111", so
 * Site.Login(idCard) also asserts that the person exists and can log in. Import tests build a
 * sheet with Site.Excel, upload it, and pass the returned Url to Import.
 */
using System.Linq;
using Xunit;

namespace WelvaNo.Tests
{
    /// <summary>Staff pages: records, Excel import and passwords.</summary>
    public class UserInfoTests
    {
        private readonly Site site = Site.Login();

        [Fact]
        public void PersonIsAddedChangedAndDeleted()
        {
            string code = Site.Unique("S"), name = Site.Unique("人员"), idCard = Site.Unique("SID");
            int id = site.AddPerson(code, name, idCard, 2);
            // The list is filtered by department "2" and the unique name, so Single finds just
            // this person.
            var added = site.Json("/UserInfo/Index", "select_de", "2", "select_uname", name).Single();
            Assert.Equal("教务处", (string)added["DepartName"]);
            // Login asserts an "ok" answer, so the new person can log in with the default
            // password.
            Site.Login(idCard, "111111");

            // A modify resends code, name and ID card; only phone and department change.
            var changed = site.Json("/UserInfo/UserInfoOperate", "type", "modify", "id", id.ToString(), "UserCode", code, "UserName", name, "UserIdCard", idCard, "UserPhone", "13600000000", "U_Depart", "4");
            Assert.Equal("更改人员成功", (string)changed["Msg"]);
            var found = site.Json("/UserInfo/Index", "select_de", "4", "select_uname", name).Single();
            Assert.Equal("13600000000", (string)found["UserPhone"]);
            Assert.Equal("见习人员", (string)found["DepartName"]);
            // Logging in still works after the modify, so it leaves the password as it was.
            Site.Login(idCard, "111111");

            Assert.Equal("ok", (string)site.Json("/UserInfo/DeleteUserInfo/" + id)["Statu"]);
            Assert.Empty(site.Json("/UserInfo/Index", "select_de", "0", "select_uname", name));
            // Deleting an id that is already gone answers "error".
            Assert.Equal("error", (string)site.Json("/UserInfo/DeleteUserInfo/" + id)["Statu"]);
        }

        [Fact]
        public void CodeIdCardOrPhoneOfAnotherPersonIsRefused()
        {
            string code = Site.Unique("D"), idCard = Site.Unique("DID");
            int id = site.AddPerson(code, "重复", idCard);
            // Duplicates are checked one field at a time. First the code repeats; then a new code
            // with a repeated ID card; then both new but with the admin's phone.
            Assert.Equal("系统检测：编码重复", (string)site.Json("/UserInfo/UserInfoOperate", "type", "add", "UserCode", code, "UserIdCard", "other", "U_Depart", "1")["Msg"]);
            Assert.Equal("系统检测：身份证号重复", (string)site.Json("/UserInfo/UserInfoOperate", "type", "add", "UserCode", code + "x", "UserIdCard", idCard, "U_Depart", "1")["Msg"]);
            Assert.Equal("系统检测：手机号重复", (string)site.Json("/UserInfo/UserInfoOperate", "type", "add", "UserCode", code + "x", "UserIdCard", idCard + "x", "UserPhone", Site.Admin, "U_Depart", "1")["Msg"]);
            // A modify to another person's code ("admin") is refused too.
            Assert.Equal("系统检测：编码重复", (string)site.Json("/UserInfo/UserInfoOperate", "type", "modify", "id", id.ToString(), "UserCode", "admin", "UserIdCard", idCard, "U_Depart", "1")["Msg"]);
            // A department id the test expects not to exist is refused.
            Assert.Equal("系统检测：部门信息异常，请刷新页面重试", (string)site.Json("/UserInfo/UserInfoOperate", "type", "add", "UserCode", code + "y", "UserIdCard", idCard + "y", "U_Depart", "999")["Msg"]);
        }

        [Fact]
        public void TemplateHasTheImportedColumns()
        {
            // the import reads (and then deletes) only uploaded files
            Assert.Equal("路径信息错误，请重新刷新页面上传", (string)site.Json("/UserInfo/Import", "url", "~/ExcelTempl/Person.xlsx")["Msg"]);
            var file = site.Get("/UserInfo/DownLoadTempl");
            // The Content-Disposition file name may come quoted, hence the Trim.
            Assert.Equal("Person.xlsx", file.Content.Headers.ContentDisposition.FileName.Trim('"'));
            var sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(file.Content.ReadAsStreamAsync().Result).GetSheetAt(0);
            // The header row has the same columns that the import tests write with Site.Excel.
            Assert.Equal(new[] { "编码", "姓名", "部门编号", "身份证号", "手机号", "性别", "备注" }, sheet.GetRow(0).Cells.Select(c => c.StringCellValue));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ImportAddsNewPeopleAndSkipsTheOthers(bool xls)
        {
            string a = Site.Unique("I"), b = a + "b", name = Site.Unique("导入");
            // Header plus 4 rows: a new person, an existing code, a new person with department
            // "99", and a blank code.
            byte[] file = Site.Excel(xls,
                new[] { "编码", "姓名", "部门编号", "身份证号", "手机号", "性别", "备注" },
                new[] { a, name + "甲", "2", a + "ID", "", "男", "备注" },
                new[] { "admin", "已有编码", "2", a + "X", "", "男", "" },
                new[] { b, name + "乙", "99", b + "ID", "", "女", "" },
                new[] { "", "空编码", "2", a + "Y", "", "男", "" });
            string url = site.Upload("/UserInfo/UploadFiles", file, xls);
            var answer = site.Json("/UserInfo/Import", "url", url);
            Assert.Equal("ok", (string)answer["Statu"]);
            // The blank-code row isn't counted: 4 rows give 3 effect rows. Two succeed, and the
            // failed list names sheet row 2 (header is 0), the "admin" row.
            Assert.Equal(3, (int)answer["Data"]["EffectRows"]);
            Assert.Equal(2, (int)answer["Data"]["SuccessRows"]);
            Assert.Equal("2,", (string)answer["Data"]["FialRows"]);

            var people = site.Json("/UserInfo/Index", "select_de", "0", "select_uname", name).OrderBy(p => (string)p["UserCode"]).ToList();
            // Ordered by code, person a gets the department given by "2", while b's "99" lands in
            // the same department as a blank cell does in the next test.
            Assert.Equal(new[] { "教务处", "见习人员" }, people.Select(p => (string)p["DepartName"]));
            Site.Login(a + "ID", "111111");
            // Importing the same Url a second time answers "error".
            Assert.Equal("error", (string)site.Json("/UserInfo/Import", "url", url)["Statu"]);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ImportTakesARowWithBlankCells(bool xls)
        {
            string a = Site.Unique("B");
            // Name, department, phone and sex cells are left blank; only code, ID card and remark
            // are set.
            byte[] file = Site.Excel(xls,
                new[] { "编码", "姓名", "部门编号", "身份证号", "手机号", "性别", "备注" },
                new[] { a, null, null, a + "ID", null, null, "空白" });
            var answer = site.Json("/UserInfo/Import", "url", site.Upload("/UserInfo/UploadFiles", file, xls));
            Assert.Equal("导入成功", (string)answer["Msg"]);
            Assert.Equal(1, (int)answer["Data"]["SuccessRows"]);
            var person = new WelvaNo.Model.ZalratroWageEntities().R_User_Depart.Single(u => u.UserCode == a);
            Assert.Equal("见习人员", person.DepartName);
            // A blank phone is stored as null, not as an empty string.
            Assert.Null(person.UserPhone);
            Site.Login(a + "ID");
        }

        [Fact]
        public void PasswordIsChangedAndReset()
        {
            string idCard = Site.Unique("PWD");
            int id = site.AddPerson(Site.Unique("P"), "改密码", idCard);
            // The person gets a role holding AuthInfo id 8 before using the password pages.
            site.Grant(id, 8);
            var own = Site.Login(idCard);
            Assert.Contains("value=\"改密码\"", own.Post("/UserInfo/ModifyPwd"));
            // Passwords are sent as Base64, and a wrong old one is refused.
            var wrong = own.Json("/UserInfo/ExeModify", "username", "改密码", "old_password", Site.B64("000000"), "new_password", Site.B64("新密码"));
            Assert.Equal("旧密码输入不正确，无法更改！", (string)wrong["Msg"]);
            // The same call also renames the person; it ends the session and answers the login
            // Url.
            var changed = own.Json("/UserInfo/ExeModify", "username", "改了名", "old_password", Site.B64("111111"), "new_password", Site.B64("新密码"));
            Assert.Equal("/Login", (string)changed["Url"]);
            Assert.Equal("/Login", own.Get("/Home/Index").Headers.Location.OriginalString);
            // The old password no longer works.
            Assert.Equal("用户名或密码不正确！", new PageLogin().Post(idCard, "111111").Msg);
            // The new password works, and the home page shows the new name.
            Assert.Contains("改了名", Site.Login(idCard, "新密码").Get("/Home/Index").Content.ReadAsStringAsync().Result);

            // After ReUserPwd the default password works again.
            Assert.Equal("ok", (string)site.Json("/UserInfo/ReUserPwd/" + id)["Statu"]);
            Site.Login(idCard, "111111");
        }
    }
}
