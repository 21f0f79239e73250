/*
 * Serves the main page and the JSON data behind it: the current user's menu tree, the full auth
 * tree, publicity rows and the user's mail. It derives from BaseController, so the session and
 * path check has already run and set LoginUser before any action here executes. UserAuth holds the
 * user-to-role-to-auth lookup that GetAction turns into a tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Linq.Expressions;

using WelvaNo.Common;
using WelvaNo.Model;

using WelvaNo.IBLL;
namespace WelvaNo.Web.Controllers
{
    public class HomeController : BaseController
    {
        #region 属性
        private IRoleService RoleService { get; set; }
        private IR_User_RoleService User_RoleService { get; set; }
        private IAuthInfoService AuthInfoService { get; set; }
        private IR_Role_AuthService Role_AuthService { get; set; }
        private IR_User_PublicityService User_PublicityService { get; set; }
        private IEMailService EMailService { get; set; }
        private IUserInfoService UserInfoService { get; set; }
        #endregion

        #region Action
        public ActionResult Index()
        {
            // LoginUser is non-null here because BaseController redirects to login whenever no
            // session is found, even for this path.
            ViewData["UserName"] = LoginUser.UserName;
            return View();
        }
        public ActionResult GetAction()
        {
           //获取到工具栏显示权限
            return Json(TreeHelper.ToTreeNodes(UserAuth()));
        }
        public ActionResult GetAllAction()
        {
            // The filter keeps every auth row whose id is not 0, so the tree is built from all of
            // them rather than only the user's.
            return Json(TreeHelper.ToTreeNodes(AuthInfoService.LoadEntities(a => a.id != 0).ToList()));
        }
        /// <summary>
        /// 获取用户权限
        /// </summary>
        /// <returns></returns>
        public List<AuthInfo> UserAuth()
        {
            // Three chained lookups give role IDs, then the auth IDs linked to those roles, then
            // the matching AuthInfo rows; an auth granted by several roles appears only once
            // because the last step filters AuthInfo by id.
            var RoleID = User_RoleService.LoadEntities(ur => ur.UserID == LoginUser.id).Select(u_r => u_r.RoleID);
            var AuthID = Role_AuthService.LoadEntities(ra => RoleID.Contains(ra.RoleID)).Select(r_a => r_a.AuthID);
            var userAuth = AuthInfoService.LoadEntities(a => AuthID.Contains(a.id)).ToList();
            return userAuth;
        }
        public ActionResult GetPublicity()
        {
            return Json(User_PublicityService.LoadEntities(up => up.id != 0));
        }
        public ActionResult getEmail()
        {
            // Covers mail both received and sent by the current user.
            var r = EMailService.LoadEntities(e => e.RecipientID == LoginUser.id || e.SendID == LoginUser.id);
            var f = UserInfoService.LoadEntities(u => u.id != 0);
            // An inner join on the sender, so mail whose SendID has no matching user row is left
            // out; the int? cast makes the key type match SendID.
            var mails = r.Join(f, e1 => e1.SendID, u1 => (int?)u1.id, (e1, u1) => new { e1.id, e1.Title, e1.Con, e1.Subtime, e1.SendID, SendName = u1.UserName, e1.RecipientID }).ToList();
            // A second inner join, on the loaded list, adds the recipient's UserName; mail with
            // SendID 3 and RecipientID 5 returns with SendName from user 3 and UserName from user
            // 5.
            return Json(mails.Join(UserInfoService.LoadEntities(u => u.id != 0), e2 => e2.RecipientID, u2 => (int?)u2.id, (e2, u2) => new { e2.id, e2.Title, e2.Con, e2.Subtime, e2.SendID, e2.SendName, e2.RecipientID, u2.UserName }));
        }
        #endregion

    }
}
