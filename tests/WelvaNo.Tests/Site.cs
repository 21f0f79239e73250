using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelvaNo.Tests
{
    /// <summary>A browser's view of the running site (scripts/test starts it): cookies, no automatic redirects.</summary>
    public class Site
    {
        /// <summary>
        /// WELVANO_URL overrides the default address.
        /// </summary>
        public static readonly string Url = Environment.GetEnvironmentVariable("WELVANO_URL") ?? "http://127.0.0.1:8090";
        public const string Admin = "13800000000";
        public readonly CookieContainer Cookies = new CookieContainer();
        private readonly HttpClient client;

        public Site()
        {
            // Redirects are not followed, so a test can read Location, e.g. "/Login" once a
            // password is changed.
            client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false }) { BaseAddress = new Uri(Url) };
        }

        /// <summary>A site session logged in with the account and password through the login page.</summary>
        public static Site Login(string account = Admin, string password = "111111")
        {
            var login = new PageLogin();
            // The login page must answer "ok". Its session id then goes to this client as the
            // sessionId cookie, so requests run as that account.
            Assert.Equal("ok", login.Post(account, password).Statu);
            var site = new Site();
            site.Cookies.Add(new Uri(Url), new Cookie("sessionId", login.SessionId));
            return site;
        }

        /// <summary>A name no earlier run has used.</summary>
        public static string Unique(string prefix)
        {
            // The prefix plus 13 digits: month, day, hour, minute, second, millisecond. Two calls
            // with the same prefix in one millisecond give the same name.
            return prefix + DateTime.Now.ToString("MMddHHmmssfff");
        }

        /// <summary>Base64 of the UTF-8 text, as the pages send rich text and passwords.</summary>
        public static string B64(string text)
        {
            // For example, B64("x") is "eA==".
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
        }

        public HttpResponseMessage Get(string path)
        {
            return client.GetAsync(path).Result;
        }

        public HttpResponseMessage Send(string path, params string[] fields)
        {
            // fields alternate name and value. An odd last item is dropped, and a repeated name
            // throws in ToDictionary.
            var form = Enumerable.Range(0, fields.Length / 2).ToDictionary(i => fields[2 * i], i => fields[2 * i + 1]);
            return client.PostAsync(path, new FormUrlEncodedContent(form)).Result;
        }

        public string Post(string path, params string[] fields)
        {
            var response = Send(path, fields);
            // Any other status fails here, a redirect to the login page included.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        public JToken Json(string path, params string[] fields)
        {
            return JToken.Parse(Post(path, fields));
        }

        /// <summary>Uploads a file as a browser does and answers the Url that the site stored it under.</summary>
        public string Upload(string path, byte[] file, bool xls)
        {
            var content = new MultipartFormDataContent();
            var part = new ByteArrayContent(file);
            part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(xls ? "application/vnd.ms-excel" : "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
            content.Add(part, "file", xls ? "data.xls" : "data.xlsx");
            // The HTTP status is not checked; the body must be JSON with Statu "ok".
            var answer = JToken.Parse(client.PostAsync(path, content).Result.Content.ReadAsStringAsync().Result);
            Assert.Equal("ok", (string)answer["Statu"]);
            return (string)answer["Url"];
        }

        /// <summary>An Excel sheet of the rows, .xls or .xlsx; a null value is a blank cell.</summary>
        public static byte[] Excel(bool xls, params string[][] rows)
        {
            IWorkbook book = xls ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // A null leaves no cell at all, rather than a cell holding an empty string.
                    if (rows[r][c] != null)
                    {
                        row.CreateCell(c).SetCellValue(rows[r][c]);
                    }
                }
            }
            var stream = new MemoryStream();
            book.Write(stream);
            return stream.ToArray();
        }

        /// <summary>Adds a role through the role page; answers the id.</summary>
        public int AddRole(string code, string name = "测试角色")
        {
            Assert.Equal("ok", (string)Json("/Role/RoleOperate", "type", "add", "RoleCode", code, "RoleName", name)["Statu"]);
            // The id is looked up by code, so the code must be unique.
            return new WelvaNo.Model.ZalratroWageEntities().Roles.Single(r => r.RoleCode == code).id;
        }

        /// <summary>Gives the person a new role that holds these rights (AuthInfo ids).</summary>
        public void Grant(int user, params int[] rights)
        {
            int role = AddRole(Unique("g"));
            // Ids go as a JSON array of strings, e.g. {2, 6} becomes ["2","6"].
            Post("/Role/SetRoleAuth/" + role, "data", Newtonsoft.Json.JsonConvert.SerializeObject(rights.Select(r => r.ToString())));
            Post("/Role/EditRU", "RoleID", role.ToString(), "RuiList", user.ToString());
        }

        /// <summary>Adds a person through the staff page; answers the id.</summary>
        public int AddPerson(string code, string name, string idCard, int department = 3)
        {
            Assert.Equal("ok", (string)Json("/UserInfo/UserInfoOperate", "type", "add", "UserCode", code, "UserName", name, "UserIdCard", idCard, "U_Depart", department.ToString())["Statu"]);
            // Found by name with select_de 0, then by code. Single fails if the code is listed
            // twice.
            return (int)Json("/UserInfo/Index", "select_de", "0", "select_uname", name).Single(u => (string)u["UserCode"] == code)["id"];
        }
    }
}
