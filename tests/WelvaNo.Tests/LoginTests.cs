/*
 * Checks login against the running site. PageLogin runs the site's LoginController in this
 * process, so a test can read the captcha code from that controller's own session. The session id
 * it answers is then set as the "sessionId" cookie on a Site client, which talks to the site over
 * HTTP and doesn't follow redirects. The tests check JSON answers, status codes and Location
 * headers. Site.cs turns off parallel runs for the assembly, so tests that add people and roles
 * run one after another.
 */
using System.Linq;
using System.Net;
using Xunit;

namespace WelvaNo.Tests
{
    /// <summary>Login, the memcached session, the home page and its menu.</summary>
    public class LoginTests
    {
        [Fact]
        public void LoginSetsTheSessionAndOpensTheHomePage()
        {
            // Post with no code first calls ShowCaptcha, so this post carries the code the
            // controller just stored in its session.
            var login = new PageLogin();
            var answer = login.Post(Site.Admin, "111111");
            Assert.Equal("ok", answer.Statu);
            Assert.Equal("/Home/Index", answer.Url);
            var site = new Site();
            // The cookie must be named "sessionId" and carry the id the controller wrote into its
            // response cookie, or the client stays anonymous.
            site.Cookies.Add(new System.Uri(Site.Url), new Cookie("sessionId", login.SessionId));
            string home = site.Get("/").Content.ReadAsStringAsync().Result;
            Assert.Contains("管理员", home);
            Assert.Contains("/Home/GetAction", home);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            var answer = new PageLogin().Post(Site.Admin, "000000");
            Assert.Equal("error", answer.Statu);
            Assert.Equal("用户名或密码不正确！", answer.Msg);
            // A fresh Site has no cookie, so the home page redirects. AllowAutoRedirect is off, so
            // the Location header can be read here.
            Assert.Equal("/Login", new Site().Get("/Home/Index").Headers.Location.OriginalString);
        }

        [Fact]
        public void LoginWithoutTheShownCaptchaIsRefused()
        {
            var site = new Site();
            // The first post sends no code and no captcha has been shown to this client; the
            // second shows one and then guesses "0". Both get the same refusal.
            Assert.Equal("验证码不正确！", (string)site.Json("/Login/UserLogin", "LoginAccount", Site.Admin, "LoginPwd", "111111")["Msg"]);
            site.Get("/Login/ShowValidateCode");
            Assert.Equal("验证码不正确！", (string)site.Json("/Login/UserLogin", "LoginAccount", Site.Admin, "LoginPwd", "111111", "ValidateCode", "0")["Msg"]);

            // a code is good for one post only
            var login = new PageLogin();
            string code = login.ShowCaptcha();
            // The code read from the session is accepted once; the identical second post is
            // refused, so a code is used up by a post.
            Assert.Equal("ok", login.Post(Site.Admin, "111111", code).Statu);
            Assert.Equal("验证码不正确！", login.Post(Site.Admin, "111111", code).Msg);
        }

        [Fact]
        public void LogoutEndsTheSession()
        {
            var site = Site.Login();
            Assert.Equal(HttpStatusCode.OK, site.Get("/Home/Index").StatusCode);
            // LoginOut answers JSON whose Url points back to the login page.
            Assert.Equal("/Login", (string)site.Json("/Login/LoginOut")["Url"]);
            var page = site.Get("/Home/Index");
            Assert.Equal(HttpStatusCode.Redirect, page.StatusCode);
            Assert.Equal("/Login", page.Headers.Location.OriginalString);
        }

        [Fact]
        public void PagesWithoutAValidSessionGoToLogin()
        {
            var site = new Site();
            // An id that names no session must act like having no cookie at all.
            site.Cookies.Add(new System.Uri(Site.Url), new Cookie("sessionId", "no-such-session"));
            foreach (string path in new[] { "/", "/Role/Index", "/Wage/PersonWage" })
            {
                var page = site.Get(path);
                Assert.Equal(HttpStatusCode.Redirect, page.StatusCode);
                Assert.Equal("/Login", page.Headers.Location.OriginalString);
            }
            // The login page itself still answers OK with the bad cookie, so the redirect can't
            // loop.
            Assert.Equal(HttpStatusCode.OK, site.Get("/Login").StatusCode);
        }

        [Fact]
        public void AndroidLoginAnswers()
        {
            var site = new Site();
            // The "np" field is the account and password joined by a dash. A value with extra
            // dashes, and a post with no field, both answer plain "error".
            Assert.Equal("ok-1", site.Post("/Login/AndroidUserLogin", "np", Site.Admin + "-111111"));
            Assert.Equal("error-pwd", site.Post("/Login/AndroidUserLogin", "np", Site.Admin + "-123"));
            Assert.Equal("error-account", site.Post("/Login/AndroidUserLogin", "np", "nobody-111111"));
            Assert.Equal("error", site.Post("/Login/AndroidUserLogin", "np", "a-b-c"));
            Assert.Equal("error", site.Post("/Login/AndroidUserLogin"));
        }

        [Fact]
        public void CaptchaIsAJpeg()
        {
            var image = new Site().Get("/Login/ShowValidateCode");
            Assert.Equal("image/jpeg", image.Content.Headers.ContentType.MediaType);
            byte[] bytes = image.Content.ReadAsByteArrayAsync().Result;
            // FF D8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.Take(2));
        }

        [Fact]
        public void MenuIsTheTreeOfTheUsersPermissions()
        {
            var site = Site.Login();
            var menu = site.Json("/Home/GetAction");
            Assert.Equal(new[] { "系统管理", "人员管理", "消息中心", "数据导入", "工资查询", "数据维护" }, menu.Select(n => (string)n["text"]));
            Assert.Equal("/Role/Index", (string)menu[0]["children"][0]["attributes"]["url"]);
            // Each top-level node counts 1 plus its children, so 26 is the number of nodes in the
            // whole two-level tree.
            Assert.Equal(26, site.Json("/Home/GetAllAction").Sum(n => 1 + n["children"].Count()));

            // a user whose role has only two pages sees just those
            string idCard = Site.Unique("MENU");
            // The ID card is also used as the person's code. Grant adds a new role holding
            // AuthInfo ids 11 and 18 and gives it to the person.
            site.Grant(site.AddPerson(idCard, Site.Unique("菜单"), idCard), 11, 18);
            var own = Site.Login(idCard);
            Assert.Equal(new[] { "站内邮件", "个人工资" }, own.Json("/Home/GetAction").Select(n => (string)n["text"]));
            // and reaches those pages only
            Assert.Equal(HttpStatusCode.OK, own.Get("/Message/EMail").StatusCode);
            // Post also asserts status OK, so the page must answer and not redirect.
            Assert.Contains("站内邮件", own.Post("/Message/EMail"));
            // A page outside the person's rights redirects to the home page, not to login, because
            // the session is valid.
            Assert.Equal("/Home/Index", own.Get("/Role/Index").Headers.Location.OriginalString);
            // Send is used, not Post, because Post would fail on the expected redirect.
            Assert.Equal("/Home/Index", own.Send("/Wage/ImportWage").Headers.Location.OriginalString);
        }
    }
}
