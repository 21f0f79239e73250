/*
 * Requires a live memcache-backed session before any action of a derived controller runs. The
 * sessionId cookie keys a serialized UserInfo, which is loaded into LoginUser, and its cache
 * expiry is pushed out on each request. For paths other than the root and the home index, services
 * from the Spring context walk user, role and auth links, and the request is sent to the home page
 * when the path is a registered auth URL the user does not hold. Requests with no cookie or no
 * cached user are sent to the login page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using WelvaNo.Common;
using WelvaNo.Model;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using WelvaNo.IBLL;
using Spring.Context.Support;

namespace WelvaNo.Web.Controllers
{
    public class BaseController : Controller
    {
        /// <summary>
        /// Set only when the session lookup succeeds; it stays null otherwise, and the login
        /// redirect then replaces the action.
        /// </summary>
        public UserInfo LoginUser { get; set; }
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            bool isOk = false;//用户是否通过会话验证
            if (Request.Cookies["sessionId"] != null)
            {
                string sessionId = Request.Cookies["sessionId"].Value;
                // A null lookup skips the rest and falls through to the login redirect below.
                object serStr = MemcacheHelper.Get(sessionId);
                if (serStr != null)
                {
                    LoginUser = SerializeHelper.DeserializeToObject<UserInfo>(serStr.ToString());
                    isOk = true;
                    // The original cached string is written back, so changes made to LoginUser
                    // during the request are not stored.
                    MemcacheHelper.Set(sessionId, serStr, DateTime.Now.AddMinutes(20));//# 每次访问更新会话有效期20分钟
                    // Lowercased so it can match the lowercased auth URLs below; AbsolutePath
                    // carries no query string.
                    string path = Request.Url.AbsolutePath.ToLower();
                    //权限验证
                    if (path != "/" && path != "/home/index")
                    {
                        // The services are looked up by object name on each request, so these
                        // names must match the Spring configuration.
                        var ctx = ContextRegistry.GetContext();
                        var _R_User_RoleService = (IR_User_RoleService)ctx.GetObject("R_User_RoleService");
                        var _AuthInfoService = (IAuthInfoService)ctx.GetObject("AuthInfoService");
                        var _R_Role_AuthService = (IR_Role_AuthService)ctx.GetObject("R_Role_AuthService");
                        var RoleID = _R_User_RoleService.LoadEntities(ur => ur.UserID == LoginUser.id).Select(u_r => u_r.RoleID);
                        var AuthID = _R_Role_AuthService.LoadEntities(ra => RoleID.Contains(ra.RoleID)).Select(r_a => r_a.AuthID);
                        // ToList loads the user's auth rows before the case-insensitive URL
                        // comparison.
                        var userAuth = _AuthInfoService.LoadEntities(a => AuthID.Contains(a.id)).ToList().Where(ua => ua.Url != null && ua.Url.ToLower() == path);
                        // For example, "/user/list" stored as an auth URL but not linked to any of
                        // the user's roles fails both tests and redirects, while a path that no
                        // auth row lists is open to any logged-in user.
                        if (userAuth.Any() || !_AuthInfoService.LoadEntities(a => a.Url != null).ToList().Any(a => a.Url.ToLower() == path))//权限验证：拥有该页面权限，或请求的不是权限中的页面
                        {
                            // Leaving filterContext.Result unset lets the requested action run.
                            return;
                        }
                        else//无权限请求
                        {
                            filterContext.Result = Redirect("/Home/Index");
                            return;
                        }
                    }

                }
            }
            if (isOk == false)
            {
                filterContext.Result = Redirect("/Login");
                return;
            }
        }



        /// <summary>
        /// 为防止页主文件变大，增加传输速度，压缩代码：去处HTML之间的空格和换行   
        /// 此方法方法较为粗暴，压缩项有：清除换行符，清除空格，删除空白行
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string Compress(string text)
        {

            // Joins two adjacent tags and drops the whitespace around and between them, so "
            // <p>\n  <b>" becomes "<p><b>".
            Regex regex = new Regex(@"\s*(</?[^\s/>]+[^>]*>)\s+(</?[^\s/>]+[^>]*>)\s*");
            text = regex.Replace(text, (m) => { return m.Groups[1].Value + m.Groups[2].Value; });

            // The alternation removes one whitespace character after a '>', every newline
            // anywhere, and a tab directly before a '<'.
            Regex regex1 = new Regex(@"(?<=>)\s|\n|\t(?=<)");
            text = regex1.Replace(text, string.Empty);
            return text;
        }
        private System.Web.UI.HtmlTextWriter tw;

        /// <summary>
        /// StringWriter：将信息写入 StringBuilder。
        /// </summary>
        private StringWriter sw;

        private StringBuilder sb;

        private System.Web.HttpWriter output;

    }
}
