/*
 * Handles the announcement and in-site mail pages and their ajax create, modify and delete
 * actions. The page actions answer a GET with the shared base view and only fill ViewData for
 * other verbs. Each operate action converts the posted content, then runs its Exe method inside
 * the static IdLock, and returns MsgModel as JSON. The Exe method reads the table's current
 * maximum id from a fresh, untracked ZalratroWageEntities context, checks the request "type" and
 * the title and content, and writes a status and message into MsgModel. The delete actions look
 * the record up through the service, delete it, and report the result the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelvaNo.Common;
using WelvaNo.IBLL;
using WelvaNo.Model;

namespace WelvaNo.Web.Controllers
{
    public class MessageController : BaseController
    {
        /// <summary>
        /// 公告数据模型
        /// </summary>
        private MessageModel MsgModel { get; set; }
        /// <summary>
        /// 用户服务对象
        /// </summary>
        private IUserInfoService UserInfoService { get; set; }
        /// <summary>
        /// 公告服务对象
        /// </summary>
        private IPublicityService PublicityService { get; set; }
        /// <summary>
        /// 用户与公告关联服务对象
        /// </summary>
        private IR_User_PublicityService User_PublicityService { get; set; }
        /// <summary>
        /// 邮件服务对象
        /// </summary>
        private IEMailService EMailService { get; set; }
        /// <summary>
        /// 新ID取最大ID加一，添加逐个进行
        /// </summary>
        private static readonly object IdLock = new object();

        /// <summary>
        /// 发送公告页面
        /// </summary>
        /// <returns></returns>
        public ActionResult Publicity()
        {
            // A GET only renders the shared base view. The announcement list is loaded only for
            // other verbs, such as a POST from that view.
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            //用户公告关联对象
            ViewData["User_PublicityList"] = User_PublicityService.LoadEntities(p => p.id != 0).ToList();
            // The view reads the association list from ViewData["User_PublicityList"]. The filter
            // id != 0 leaves out only rows whose id is zero.
            return View();
        }

        /// <summary>
        /// 公告操作
        /// </summary>
        /// <param name="Publicity">公告对象</param>
        /// <returns>指定Json格式，以便于前端进行ajax判断与提示</returns>
        [HttpPost]
        public ActionResult PublicityOperate(Publicity Publicity)
        {
            // Con is converted before validation, so the empty-content check in ExePubOperate is
            // applied to the converted text.
            Publicity.Con = SerializeHelper.ConvertBtoStr(Publicity.Con);
            //获取执行操作结果
            lock (IdLock) ExePubOperate(Publicity);
            // MsgModel holds whatever status and message ExePubOperate wrote while it held the
            // lock.
            return Json(MsgModel);
        }

        /// <summary>
        /// 执行公告操作
        /// </summary>
        /// <param name="Publicity">公告对象</param>
        public void ExePubOperate(Publicity Publicity)
        {
            //公告操作方式（add-新增，modify-修改）
            string type = Request["type"] == null ? null : Request["type"].Trim();
            //新ID值
            int newID = 0;
            //存在相应的操作则获取最大ID
            int c = new ZalratroWageEntities().Publicities.AsNoTracking().Where(p => p.id != 0).Count();
            // Max over an empty sequence throws in LINQ, so it is only run when some row exists.
            // An empty table keeps newID at 0, so the first added announcement gets id 1.
            if (c != 0)
            {
                // Example: stored ids 1, 2 and 5 give a count of 3 and a Max of 5, so an add
                // assigns 6. Gaps are never reused. This runs before the type is checked, so
                // modify and invalid requests query it as well.
                newID = new ZalratroWageEntities().Publicities.AsNoTracking().Where(p => p.id != 0).Select(p => p.id).Max();
            }
            //操作方式正确
            if (type != null)
            {
                //标题和公告内容不为空
                if (Publicity.Title != null && Publicity.Title.Trim() != "" && Publicity.Con != null && Publicity.Con.Trim() != "")
                {
                    // The match is case-sensitive after trimming: " add " is accepted, but "Add"
                    // falls to the default branch.
                    switch (type)
                    {
                        //添加操作
                        case "add":
                            //公告ID递增
                            Publicity.id = newID + 1;
                            //给公告对象赋值
                            Publicity.Subtime = DateTime.Now;
                            // Subtime and UserID are always set on the server on add, so any
                            // values posted for them are overwritten by the current time and the
                            // logged-in user.
                            Publicity.UserID = LoginUser.id;
                            PublicityService.AddEntity(Publicity);
                            MsgModel.Statu = "ok";
                            MsgModel.Msg = "添加公告成功";
                            break;
                        //修改操作
                        case "modify":
                            //判断公告记录是否存在
                            Publicity p = new ZalratroWageEntities().Publicities.AsNoTracking().Where(p1 => p1.id == Publicity.id).FirstOrDefault();
                            // The existing row is found by id alone, so any logged-in user
                            // reaching this action can modify any announcement. It is read
                            // untracked from its own context, and only its UserID and Subtime are
                            // used.
                            if (p != null)
                            {
                                //记录用户ID、记录添加时间
                                Publicity.UserID = p.UserID;
                                // Keeping the stored owner and submit time means a modify changes
                                // only the posted fields, such as Title and Con, and never the
                                // authorship.
                                Publicity.Subtime = p.Subtime;
                                PublicityService.EditEntity(Publicity);
                                MsgModel.Statu = "ok";
                                MsgModel.Msg = "更改公告成功";
                            }
                            else
                            {
                                MsgModel.Statu = "error";
                                MsgModel.Msg = "系统错误：用户标识异常，请刷新重试";
                            }
                            break;
                        // A type that is present but neither "add" nor "modify" gets the same
                        // message as a missing type.
                        default:
                            MsgModel.Statu = "error";
                            MsgModel.Msg = "系统错误：参数有误";
                            break;
                    }
                }
                else
                {
                    // A title or content that is null, empty or only whitespace is rejected before
                    // any add or edit, with a message distinct from the bad-type one.
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "系统错误：参数缺失";
                }
            }
            else
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：参数有误";
            }
        }

        /// <summary>
        /// 删除公告
        /// </summary>
        /// <param name="id">公告ID</param>
        /// <returns>指定Json格式，以便于前端进行ajax判断与提示</returns>
        public ActionResult DeletePublicity(int id)
        {
            // The lookup has no owner filter, unlike DeleteEmail, so any announcement id that
            // exists can be deleted.
            Publicity Publicity = PublicityService.LoadEntities(p => p.id == id).FirstOrDefault();
            if (Publicity != null)
            {
                // DeleteEntity reports success as a bool, and a false result is turned into the
                // "delete failed" message rather than an exception.
                if (PublicityService.DeleteEntity(Publicity))
                {
                    MsgModel.Statu = "ok";
                    MsgModel.Msg = "删除公告成功";
                }
                else
                {
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "系统错误：删除失败";
                }
            }
            else
            {
                // An unknown id, for example a row already deleted from another page, returns this
                // message telling the user to refresh.
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：公告标识无效，请刷新页面重试";
            }
            return Json(MsgModel);
        }

        /// <summary>
        /// 发送邮件页面
        /// </summary>
        /// <returns></returns>
        public ActionResult EMail()
        {
            // Same rule as Publicity: a GET only gets the base view.
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            //传入所有邮件的列表
            List<EMail> EmailInfoList = new List<EMail>();
            //关联邮件和用户数据，获取邮件信息列表
            var EmailInfoList1 = from e1 in EMailService.LoadEntities(e => e.id != 0)
                                 join u1 in UserInfoService.LoadEntities(u => u.id != 0) on e1.SendID equals u1.id
                                 select new { e1.id, e1.Title, e1.Con, e1.Subtime, e1.SendID, SendName = u1.UserName, e1.RecipientID };
            // ToList materializes the sender join, and the recipient join then runs in memory.
            // Both are inner joins, so a mail whose sender or recipient has no matching user row
            // is left out of the list.
            var EmailInfoList2 = from e2 in EmailInfoList1.ToList()
                                 join u2 in UserInfoService.LoadEntities(u => u.id != 0) on e2.RecipientID equals u2.id
                                 select new { e2.id, e2.Title, e2.Con, e2.Subtime, e2.SendID, e2.SendName, e2.RecipientID, RecipientName = u2.UserName };
            // The anonymous rows are copied into EMail objects because the view reads
            // ViewData["EmailInfoList"] as a List<EMail> carrying SendName and RecipientName.
            foreach (var e in EmailInfoList2)
            {
                EMail EmailInfo = new EMail()
                {
                    id = e.id,
                    Title = e.Title,
                    Con = e.Con,
                    Subtime = e.Subtime,
                    SendID = e.SendID,
                    SendName = e.SendName,
                    RecipientID = e.RecipientID,
                    RecipientName = e.RecipientName
                };
                EmailInfoList.Add(EmailInfo);
            }
            ViewData["EmailInfoList"] = EmailInfoList;

            //用户信息对象
            ViewData["UserInfoList"] = UserInfoService.LoadEntities(u => u.id != LoginUser.id).ToList();
            // ViewData["UserInfoList"] holds every user except the logged-in one.
            return View();
        }

        /// <summary>
        /// 邮件发送操作
        /// </summary>
        /// <param name="Email">邮件对象</param>
        /// <returns>指定Json格式，以便于前端进行ajax判断与提示</returns>
        public ActionResult EmailOperate(EMail Email)
        {
            // As in PublicityOperate, the content is converted first. The same static IdLock then
            // serializes mail operations with announcement operations as well as with each other.
            Email.Con = SerializeHelper.ConvertBtoStr(Email.Con);
            //获取执行操作结果
            lock (IdLock) ExeEmailOperate(Email);
            return Json(MsgModel);
        }

        /// <summary>
        /// 执行邮件操作
        /// </summary>
        /// <param name="Email">邮件对象</param>
        public void ExeEmailOperate(EMail Email)
        {
            // A missing "type" becomes null, which leads to the "参数有误" error below.
            string type = Request["type"] == null ? null : Request["type"].Trim();
            int newID = 0;
            // Mails have their own id sequence, computed the same way as for announcements: the
            // Max of nonzero ids plus one, or 1 when the table is empty.
            int c = new ZalratroWageEntities().EMails.AsNoTracking().Where(p => p.id != 0).Count();
            if (c != 0)
            {
                newID = new ZalratroWageEntities().EMails.AsNoTracking().Where(p => p.id != 0).Select(p => p.id).Max();
            }
            if (type != null)
            {
                if (Email.Title != null && Email.Title.Trim() != "" && Email.Con != null && Email.Con.Trim() != "")
                {                
                    switch (type)
                    {
                        case "add":
                            // Example: with a current maximum mail id of 41, the new mail gets id
                            // 42.
                            Email.id = newID + 1;
                            Email.Subtime = DateTime.Now;
                            // The sender is always the logged-in user, whatever SendID was posted.
                            // RecipientID is kept as posted.
                            Email.SendID = LoginUser.id;
                            EMailService.AddEntity(Email);
                            MsgModel.Statu = "ok";
                            MsgModel.Msg = "发送邮件成功";
                            break;
                        case "modify":
                            // Unlike announcements, a mail can only be modified by its sender. A
                            // matching id owned by someone else is treated as not found.
                            EMail e = new ZalratroWageEntities().EMails.AsNoTracking().Where(p => p.id == Email.id && p.SendID == LoginUser.id).FirstOrDefault();
                            if (e != null)
                            {
                                // The stored sender and send time are kept, so an edit cannot
                                // reassign or backdate the mail.
                                Email.SendID = e.SendID;
                                Email.Subtime = e.Subtime;
                                EMailService.EditEntity(Email);
                                MsgModel.Statu = "ok";
                                MsgModel.Msg = "更改邮件成功";
                            }
                            else
                            {
                                MsgModel.Statu = "error";
                                MsgModel.Msg = "系统错误：邮件标识异常，请刷新重试";
                            }
                            break;
                        default:
                            MsgModel.Statu = "error";
                            MsgModel.Msg = "系统错误：参数有误";
                            break;
                    }
                }
                else
                {
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "系统错误：参数缺失";
                }
            }
            else
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：参数有误";
            }
        }

        /// <summary>
        /// 删除邮件
        /// </summary>
        /// <param name="id">邮件ID</param>
        /// <returns>指定Json格式，以便于前端进行ajax判断与提示</returns>
        public ActionResult DeleteEmail(int id)
        {
            // Either the sender or the recipient may delete a mail. Any other user gets the
            // invalid-id message even if the id exists.
            EMail Email = EMailService.LoadEntities(p => p.id == id && (p.SendID == LoginUser.id || p.RecipientID == LoginUser.id)).FirstOrDefault();
            if (Email != null)
            {
                if (EMailService.DeleteEntity(Email))
                {
                    MsgModel.Statu = "ok";
                    MsgModel.Msg = "删除邮件成功";
                }
                else
                {
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "系统错误：删除失败";
                }
            }
            else
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：邮件标识无效，请刷新页面重试";
            }
            return Json(MsgModel);
        }
    }
}
