/*
 * Tests drive the payroll web endpoints through a logged-in Site. Each xUnit test gets a fresh
 * instance, so the constructor adds a new person with unique code, name and ID card before every
 * test. Imports upload a generated spreadsheet to UploadFiles and pass the returned URL to
 * StartImport with the pay type. Results are then read back through SearchWage, SearchProjectWage,
 * DeleteBonus and MarkOperate.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WelvaNo.Tests
{
    /// <summary>Payroll pages: imports of the four kinds of pay, queries, sums, remarks and deletes.</summary>
    public class WageTests
    {
        private readonly Site site = Site.Login();
        private readonly string code = Site.Unique("W"), name = Site.Unique("工资"), idCard = Site.Unique("WID");
        /// <summary>
        /// The month is not zero-padded, so March comes out as "2025-3", the same year-month form
        /// the searches send as startDate.
        /// </summary>
        private readonly string month = DateTime.Now.Year + "-" + DateTime.Now.Month;

        public WageTests()
        {
            site.AddPerson(code, name, idCard, 3);
        }

        /// <summary>
        /// Every header column after the first three is labelled "项目". An extra row with code
        /// NOBODY follows the person's row, which is why the first import expects a CountNum of 2
        /// and a NotInCode of "2,".
        /// </summary>
        private JToken Import(int type, bool xls, params string[] values)
        {
            var head = new[] { "编码", "姓名", "部门" }.Concat(values.Select(v => "项目")).ToArray();
            var row = new[] { code, name, "财务处" }.Concat(values).ToArray();
            string url = site.Upload("/Wage/UploadFiles", Site.Excel(xls, head, row, new[] { "NOBODY", "无", "x", "1" }), xls);
            return site.Json("/Wage/StartImport/" + type, "url", url);
        }

        /// <summary>
        /// The user type must be paired with the pay type as the tests do: pay types 1 and 2 use
        /// utype 1, type 3 uses utype 2, and type 4 uses utype 3. Filtering on department 3 and
        /// this test's unique name keeps the results to this person's rows.
        /// </summary>
        private JToken Search(int utype, int type, string start, string end = "")
        {
            return site.Json("/Wage/SearchWage", "utype", utype.ToString(), "type", type.ToString(), "startDate", start, "endDate", end, "select_de", "3", "select_uname", name);
        }

        [Fact]
        public void EachKindOfPayIsImported()
        {
            // The nine values are the eight pay items, read back as Wage1 to Wage8, followed by
            // the remark, read back as Wmark.
            var wage = Import(1, false, "1000", "200", "300", "400", "50", "1950", "100", "1850", "一月");
            Assert.Equal("导入成功", (string)wage["Msg"]);
            Assert.Equal(2, (int)wage["Data"]["CountNum"]);
            Assert.Equal("2,", (string)wage["Data"]["NotInCode"]);
            Import(2, true, "500", "奖学金");
            Import(3, false, "100", "50", "25", "175", "代发");
            Import(4, true, "3000", "200", "100", "3300", "退休");

            var rows = Search(1, 1, month).Single();
            Assert.Equal(new[] { 1000m, 200m, 300m, 400m, 50m, 1950m, 100m, 1850m }, Enumerable.Range(1, 8).Select(i => (decimal)rows["Wage" + i]));
            Assert.Equal("一月", (string)rows["Wmark"]);
            Assert.Equal(500m, (decimal)Search(1, 2, month).Single()["Wage1"]);
            Assert.Equal(new[] { 100m, 50m, 25m, 175m }, Enumerable.Range(1, 4).Select(i => (decimal)Search(2, 3, month).Single()["Wage" + i]));
            var retired = Search(3, 4, month).Single();
            Assert.Equal(new[] { 3000m, 200m, 100m, 3300m }, Enumerable.Range(1, 4).Select(i => (decimal)retired["Wage" + i]));
            Assert.Equal("退休", (string)retired["Wmark"]);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BlankCellOfARowIsImportedAsZero(bool xls)
        {
            // The null value leaves a blank cell in the second item column, which must be read
            // back as 0 in Wage2.
            Assert.Equal("导入成功", (string)Import(3, xls, "100", null, "25", "125", "代发")["Msg"]);
            var row = Search(2, 3, month).Single();
            Assert.Equal(new[] { 100m, 0m, 25m, 125m }, Enumerable.Range(1, 4).Select(i => (decimal)row["Wage" + i]));
        }

        [Fact]
        public void UserSeesOwnWagesAndOfficeSeesThemByDepartmentAndName()
        {
            Import(1, true, "1000", "0", "0", "0", "0", "1000", "0", "1000", "");
            // When logged in by ID card, the person finds their own row without any department or
            // name filter. The office login without those filters does not list it.
            var own = Site.Login(idCard).Json("/Wage/SearchWage", "utype", "1", "type", "1", "startDate", month, "endDate", month).Single();
            Assert.Equal(code, (string)own["UserCode"]);
            Assert.DoesNotContain(site.Json("/Wage/SearchWage", "utype", "1", "type", "1", "startDate", month, "endDate", ""), w => (string)w["UserCode"] == code);

            Assert.Equal(name, (string)Search(1, 1, month).Single()["UserName"]);
            // A range from 2000-1 to the current month still holds the row, while department 2 and
            // a start of 2000-1 with an empty end find nothing.
            Assert.Equal("财务处", (string)Search(1, 1, "2000-1", month).Single()["DepartName"]);
            Assert.Empty(site.Json("/Wage/SearchWage", "utype", "1", "type", "1", "startDate", month, "endDate", "", "select_de", "2", "select_uname", name));
            Assert.Empty(Search(1, 1, "2000-1"));
        }

        [Fact]
        public void ProjectSumAddsTheItemOverThePeople()
        {
            // Two imports for the same person add up per item: Wage1 is 1000.5 + 99.5 = 1100 and
            // Wage2 is 200 + 300 = 500.
            Import(1, false, "1000.5", "200");
            Import(1, true, "99.5", "300");
            var sum = site.Json("/Wage/SearchProjectWage", "Project_type", "Wage1", "startDate", month, "endDate", "", "select_de", "0", "select_uname", name);
            Assert.Equal("ok", (string)sum["Statu"]);
            Assert.Equal(1100m, decimal.Parse((string)sum["Msg"]));
            Assert.Equal(500m, decimal.Parse((string)site.Json("/Wage/SearchProjectWage", "Project_type", "Wage2", "startDate", "2000-1", "endDate", month, "select_de", "3", "select_uname", name)["Msg"]));
            // a range over the turn of a year takes every month between its ends
            string overNewYear = (DateTime.Now.Year - 1) + "-12", toJanuary = (DateTime.Now.Year + 1) + "-1";
            // With this range, December of last year through January of next year includes the
            // current month, so the sum is again 1100.
            Assert.Equal(1100m, decimal.Parse((string)site.Json("/Wage/SearchProjectWage", "Project_type", "Wage1", "startDate", overNewYear, "endDate", toJanuary, "select_de", "3", "select_uname", name)["Msg"]));
        }

        [Fact]
        public void BonusIsDeletedAndRemarkChanged()
        {
            // The second value is an empty remark.
            Import(2, false, "800", "");
            int bonus = (int)Search(1, 2, month).Single()["WageID"];
            Assert.Equal("ok", (string)site.Json("/Wage/DeleteBonus", "id", bonus.ToString())["Statu"]);
            Assert.Empty(Search(1, 2, month));
            // An id that is not a number is refused with a message rather than a status.
            Assert.Equal("标识无效，无法删除", (string)site.Json("/Wage/DeleteBonus", "id", "x")["Msg"]);

            Import(1, false, "1", "2", "3", "4", "5", "6", "7", "8", "旧备注");
            int wage = (int)Search(1, 1, month).Single()["WageID"];
            Assert.Equal("ok", (string)site.Json("/Wage/MarkOperate", "id", wage.ToString(), "Wmark", "已核对")["Statu"]);
            var marked = Search(1, 1, month).Single();
            Assert.Equal("已核对", (string)marked["Wmark"]);
            // Changing the remark leaves the pay items as they were, so Wage8 is still 8.
            Assert.Equal(8m, (decimal)marked["Wage8"]);
            // An id of 0 matches no row and yields the error status.
            Assert.Equal("error", (string)site.Json("/Wage/MarkOperate", "id", "0", "Wmark", "x")["Statu"]);
        }

        [Fact]
        public void TemplatesAreDownloadedWithTheirPayItems()
        {
            var file = site.Get("/Wage/DownLoadTempl/4");
            Assert.Equal("Wage_Retired.xlsx", file.Content.Headers.ContentDisposition.FileName.Trim('"'));
            // The header is read from the first row of the first sheet of the downloaded workbook.
            var head = new NPOI.XSSF.UserModel.XSSFWorkbook(file.Content.ReadAsStreamAsync().Result).GetSheetAt(0).GetRow(0).Cells.Select(c => c.StringCellValue).ToList();
            // The expected items come straight from the database: the Translation of each type 4
            // row in Wage_ProContrast, in id order.
            var items = new WelvaNo.Model.ZalratroWageEntities().Wage_ProContrast.Where(w => w.Type == 4).OrderBy(w => w.id).Select(w => w.Translation).ToList();
            Assert.Equal(new[] { "编码", "姓名", "部门" }.Concat(items).Concat(new[] { "备注" }), head);
            Assert.Contains("基本离退休费", site.Post("/Wage/RetiredWage"));
        }

        [Fact]
        public void BadDatesAreRefused()
        {
            // Each malformed date gets its own message: a wrong separator, an end before the
            // start, non-numeric parts, and a year without a month.
            Assert.Equal("日期格式错误：年-月", (string)Search(1, 1, "2026/12")["Msg"]);
            Assert.Equal("日期区间不正确，结束日期必须大于等于开始日期", (string)Search(1, 1, "2026-12", "2025-1")["Msg"]);
            Assert.Equal("日期年月不是正确的数字", (string)Search(1, 1, "a-b")["Msg"]);
            Assert.Equal("日期格式错误：年-月", (string)site.Json("/Wage/SearchProjectWage", "Project_type", "Wage1", "startDate", "2026", "endDate", "")["Msg"]);
        }
    }
}
