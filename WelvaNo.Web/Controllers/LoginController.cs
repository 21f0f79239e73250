/*
 * Handles web sign-in and sign-out, a separate mobile sign-in, and the captcha image.
 * ShowValidateCode stores a 4-character code in Session; UserLogin consumes it once, then looks
 * the account up by ID card or phone number together with the MD5 hash of the password. On success
 * it caches the serialized user in memcache under a new GUID and returns that GUID in the
 * sessionId cookie that BaseController reads. LoginOut clears the cache entry and the cookie, and
 * AndroidUserLogin answers with plain-text status strings without creating a session.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelvaNo.IBLL;
using WelvaNo.Common;
using System.Web.Security;
using Spring.Context.Support;
using WelvaNo.Model;

namespace WelvaNo.Web.Controllers
{
    public class LoginController : Controller
    {
        #region 属性
        private MessageModel MsgModel { get; set; }
        private IUserInfoService UserInfoService { get; set; }

        #endregion
        #region Action
        public ActionResult Index()
        {
            return View();
        }

        [HttpPost]
        public ActionResult UserLogin()
        {
            // The code is cleared before it is compared, so a wrong guess still uses it up and the
            // next attempt needs a new image.
            string validateCode = Session["validateCode"] as string;//页面显示的验证码，只能用一次
            Session["validateCode"] = null;
            // validateCode is null when no image was shown or it has already been used; the
            // comparison ignores case, so "aB3x" matches "AB3X".
            if (validateCode == null || !validateCode.Equals(Request["ValidateCode"], StringComparison.OrdinalIgnoreCase))
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "验证码不正确！";
                return Json(MsgModel);
            }
            string userName = Request["LoginAccount"].Trim();//登录帐号
            string userPwd = SerializeHelper.Md5Hash(Request["LoginPwd"].Trim());//登录密码
            // Either identifier is accepted, and the first matching row is taken.
            var modelUserInfo = UserInfoService.LoadEntities(u => (u.UserIdCard == userName || u.UserPhone == userName) && u.UserPwd == userPwd).FirstOrDefault();
            if (modelUserInfo != null)
            {
                string sessionId = Guid.NewGuid().ToString();
                // The 20-minute expiry matches the window that BaseController renews on each
                // request.
                MemcacheHelper.Set(sessionId, SerializeHelper.SerializeToString(modelUserInfo), DateTime.Now.AddMinutes(20));
                // This cookie value is the only link between the browser and the cached user.
                Response.Cookies["sessionId"].Value = sessionId;                
                MsgModel.Statu = "ok";
                MsgModel.Msg = "登录成功！";
                MsgModel.Url = "/Home/Index";
                return Json(MsgModel);
            }
            MsgModel.Statu = "error";
            MsgModel.Msg = "用户名或密码不正确！";
            return Json(MsgModel);
        }

        public ActionResult LoginOut()
        {
            if (Request.Cookies["sessionId"] != null)
            {
                // Overwrites the cached user with null; BaseController treats a null lookup as no
                // session.
                MemcacheHelper.Set(Request.Cookies["sessionId"].Value, null);
            }
            // A blank value means later requests send an empty sessionId, which finds no cached
            // user.
            Response.Cookies["sessionId"].Value = "";
            MsgModel.Url = "/Login";
            return Json(MsgModel);
        }

        #region 移动端登陆
        /// <summary>
        /// 移动端登陆
        /// </summary>
        /// <returns></returns>
        public ActionResult AndroidUserLogin()
        {
            if (Request["np"] != null)//用户名/密码
            {
                // Expects "name-password", so "user-pass" gives two parts, while any '-' inside
                // the name or password gives more parts and the reply "error".
                string[] userInfo = Request["np"].Split('-');
                if (userInfo.Length == 2)
                {
                    string userName = userInfo[0];

                    var modelUserInfo = UserInfoService.LoadEntities(u => u.UserIdCard == userName || u.UserPhone == userName).FirstOrDefault();
                    if (modelUserInfo != null)
                    {
                        // The hash of the raw, untrimmed password is uppercased before comparison,
                        // so it matches only if the stored hash is uppercase.
                        if (modelUserInfo.UserPwd == SerializeHelper.Md5Hash(userInfo[1]).ToUpper())
                        {

                            // Replies with the user's id, for example "ok-42"; no memcache session
                            // or cookie is set.
                            return Content("ok-" + modelUserInfo.id);
                        }
                        else
                        {
                            return Content("error-pwd");
                        }
                    }
                    else
                    {
                        return Content("error-account");
                    }
                }
                else
                {
                    return Content("error");
                }
            }
            else
            {
                return Content("error");
            }
        }


        #endregion
        #region 验证码
        /// <summary>
        /// 验证码
        /// </summary>
        /// <returns></returns>
        public ActionResult ShowValidateCode()
        {
            ValidateCode vCode = new ValidateCode();
            // Each new image overwrites the stored code, so only the code in the latest image is
            // accepted.
            string code = vCode.CreateValidateCode(4);
            Session["validateCode"] = code;//把验证码保存在Session里面。  
            byte[] bytes = vCode.CreateValidateGraphic(code);
            return File(bytes, @"image/jpeg");//流的方式直接提交到客户端 
        }

        #endregion
        #endregion
    }

}
