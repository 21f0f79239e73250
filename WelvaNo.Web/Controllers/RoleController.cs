/*
 * Handles role administration: listing roles, adding and editing them, deleting them with or
 * without their links, assigning authorities to a role and assigning roles to users. Page actions
 * return the shared base view for GET requests and load data only for other HTTP methods.
 * Operation actions write a status and message into the shared MsgModel and return it as JSON.
 * RoleOperate relies on Execute and CheckValue to pick and validate the add or modify branch. All
 * data access goes through the service properties at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelvaNo.IBLL;
using WelvaNo.Model;
using WelvaNo.Common;
namespace WelvaNo.Web.Controllers
{
    public class RoleController : BaseController
    {
        public ActionResult Index()
        {
            // A GET request only receives the shared base layout; the role list is loaded and the
            // Index view rendered only for other methods.
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase)) { return View("~/Views/Base/Base.cshtml"); }
            // Only rows whose DelFlag is not 1 are listed; Execute sets DelFlag to 0 on add, so
            // new roles appear here.
            ViewData["roleList"] = RoleService.LoadEntities(r => r.DelFlag != 1).ToList();
            return View();
        }

        /// <summary>
        /// RoleInfo is model-bound from the request, and Execute chooses add or modify from
        /// Request["type"] before MsgModel is returned.
        /// </summary>
        public ActionResult RoleOperate(Role RoleInfo)
        {
            Execute(RoleInfo);
            return Json(MsgModel);
        }

        public ActionResult DeleteRole(int id)
        {
            // An unknown id falls through to the "role does not exist" error at the end rather
            // than throwing.
            Role roleInfo = RoleService.LoadEntities(r => r.id == id).FirstOrDefault();
            if (roleInfo != null)
            {
                // When sd equals "1", the role's authority links are removed first and then the
                // role itself; && short-circuits, so the role is kept if link removal reports
                // false.
                if (Request["sd"] == "1")
                {
                    //强制删除
                    if (Role_AuthService.DeleteEntities(id) && RoleService.DeleteEntity(roleInfo))
                    {
                        MsgModel.Statu = "ok";
                        MsgModel.Msg = "删除成功";
                    }
                    else
                    {
                        MsgModel.Statu = "error";
                        MsgModel.Msg = "删除失败";
                    }
                }
                else
                {
                    //非强制删除
                    int User_RoleNum = User_RoleService.LoadEntities(ur => ur.RoleID == id).ToList().Count;
                    int Role_AuthNum = Role_AuthService.LoadEntities(ra => ra.RoleID == id).ToList().Count;
                    // Without force, any existing user or authority link blocks deletion with
                    // status "error-re", distinct from plain "error". For example, 2 user links
                    // and 3 authority links give the user-link text with the authority suffix
                    // appended.
                    if (User_RoleNum > 0)
                    {
                        MsgModel.Statu = "error-re";
                        MsgModel.Msg = "系统检测到该角色已绑定人员";
                        if (Role_AuthNum > 0) { MsgModel.Msg += "和相关权限！"; }
                    }
                    else if (Role_AuthNum > 0)
                    {
                        MsgModel.Statu = "error-re";
                        MsgModel.Msg = "系统检测到该角色拥有相关权限！";
                    }
                    else if (RoleService.DeleteEntity(roleInfo))
                    {
                        MsgModel.Statu = "ok";
                        MsgModel.Msg = "删除成功";
                    }
                    else
                    {
                        MsgModel.Statu = "error";
                        MsgModel.Msg = "删除失败";
                    }
                }
            }
            else
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：角色不存在！";
            }
            return Json(MsgModel);
        }

        public bool CheckValue(string type)
        {
            // RoleName and RoleCode must both be present and non-blank after trimming; they are
            // read from the raw request, not from the bound Role.
            if (Request["RoleName"] == null || Request["RoleName"].Trim() == "" || Request["RoleCode"] == null || Request["RoleCode"].Trim() == "") { return false; }
            return true;
        }

        public void Execute(Role RoleInfo)
        {
            // type is trimmed, so " add " still matches. A missing type and an unknown type give
            // the same "parameter" error, while missing names give a different one.
            string type = Request["type"] == null ? null : Request["type"].Trim();
            if (type != null)
            {
                if (CheckValue(type))
                {
                    switch (type)
                    {
                        case "add":
                            // Add stamps SubTime and forces DelFlag to 0; modify only stamps
                            // ModifiedOn and saves the bound entity as it arrived.
                            RoleInfo.SubTime = DateTime.Now;
                            RoleInfo.DelFlag = 0;
                            RoleService.AddEntity(RoleInfo);
                            MsgModel.Statu = "ok";
                            MsgModel.Msg = "添加角色成功";
                            break;
                        case "modify":
                            RoleInfo.ModifiedOn = DateTime.Now;
                            RoleService.EditEntity(RoleInfo);
                            MsgModel.Statu = "ok";
                            MsgModel.Msg = "更改角色成功";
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

        public ActionResult AuthSetting()
        {
            // Same GET rule as Index: the base layout only, with roles loaded for other methods.
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase)) { return View("~/Views/Base/Base.cshtml"); }
            ViewData["roleList"] = RoleService.LoadEntities(r => r.DelFlag != 1).ToList();
            return View();
        }

        public ActionResult GetRoleAuth(int id)
        {
            // Returns the AuthIDs linked to the role, or an empty JSON array if it has none.
            var idList = Role_AuthService.LoadEntities(ra => ra.RoleID == id).Select(r_a => r_a.AuthID).ToList();
            return Json(idList);
        }

        public ActionResult SetRoleAuth(int id)
        {
            var oldIDList = Role_AuthService.LoadEntities(ra => ra.RoleID == id).Select(r_a => r_a.AuthID).ToList();
            // data must be a JSON array of strings, each converted by ConvertToInt; ids that come
            // out as 0 are dropped below before any change.
            var newIDList = SerializeHelper.DeserializeToObject<List<string>>(Request["data"]).Select(a => SerializeHelper.ConvertToInt(a)).ToList();
            // Set differences in both directions decide the change. For example, old {1,2,3} and
            // new {2,3,4} add {4} and delete {1}; equal sets in any order are refused as
            // unchanged.
            if (oldIDList.Except(newIDList).Count() > 0 || newIDList.Except(oldIDList).Count() > 0)
            {
                //改变操作先多后少，以防万一有连带灾难
                List<int> addIDList = newIDList.Except(oldIDList).Where(a => a != 0).ToList();
                List<int> delIDList = oldIDList.Except(newIDList).Where(a => a != 0).ToList();
                // Deletions run only if the additions report success.
                if (Role_AuthService.AddEntities(id, addIDList) && Role_AuthService.DeleteEntities(id, delIDList))
                {
                    MsgModel.Statu = "ok";
                    MsgModel.Msg = "权限更改成功！";
                }
                else
                {
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "错误：权限更改失败！";
                }
            }
            else
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "权限未发生改变，不予更改";
            }
            return Json(MsgModel);
        }

        public ActionResult RoleSetting()
        {
            
            // Same GET rule as the other page actions.
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase)) { return View("~/Views/Base/Base.cshtml"); }
            ViewData["DepartinfoList"] = DepartmentService.LoadEntities(d => d.id != 0).ToList();
            ViewData["RoleinfoList"] = RoleService.LoadEntities(r => r.id != 0).ToList();
            // With neither select_de nor select_uname present, the view gets every user-role row;
            // with either present, the action returns JSON instead of the view.
            if (Request["select_de"] == null && Request["select_uname"] == null)
            {
                ViewData["Role_UserinfoList"] = User_Role_SService.LoadEntities(ur => ur.id != 0).ToList();
            }
            else
            {
                int select_de = SerializeHelper.ConvertToInt(Request["select_de"]);
                string select_uname = (Request["select_uname"] ?? "").Trim();
                List<int> UserIDList = null;
                // A department of 0 means no department filter, and an empty name means no name
                // filter. Matching user ids come from a substring match on UserName and then
                // filter User_Role_SService rows by ur.id.
                if (select_de == 0)
                {
                    if (select_uname != "")
                    {
                        UserIDList = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.UserName.Contains(select_uname)).Select(ud =>ud.id).ToList(); 
                        return Json(User_Role_SService.LoadEntities(ur => UserIDList.Contains(ur.id)));
                    }
                    else{
                        return Json(User_Role_SService.LoadEntities(ur => ur.id != 0));
                    } 
                }
                else
                {
                    if (select_uname != "") 
                    {
                        UserIDList = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de && ud.UserName.Contains(select_uname)).Select(ud => ud.id).ToList(); return Json(User_Role_SService.LoadEntities(ur => UserIDList.Contains(ur.id)));
                    }
                    else 
                    {
                        UserIDList = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de).Select(ud => ud.id).ToList(); return Json(User_Role_SService.LoadEntities(ur => UserIDList.Contains(ur.id)));
                    }
                }
            }
            return View();
        }

        public ActionResult EditRU()
        {
            int RoleID = SerializeHelper.ConvertToInt(Request["RoleID"]);
            // RoleID must convert to a nonzero id of an existing role before any user is touched.
            if(RoleID == 0 || RoleService.LoadEntities(r=>r.id == RoleID).Count() == 0)
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：角色标识无效，请刷新页面重试！";
                return Json(MsgModel);
            }
            // RuiList holds user ids joined by '-'. For example, "3-7--9" gives 3, 7 and 9,
            // because empty pieces are removed.
            string[] UserID = (Request["RuiList"] ?? "").Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            List<int> UserIDList = new List<int>();
            foreach(String s in UserID)
            {
                UserIDList.Add(SerializeHelper.ConvertToInt(s));
            }
            // An empty list is a "warning", not an "error"; otherwise EditEntities receives the
            // role id and every parsed user id.
            if (UserIDList.Count != 0)
            {
                if (User_Role_SService.EditEntities(RoleID, UserIDList)) { MsgModel.Statu = "ok"; MsgModel.Msg = "角色设置成功！"; }
                else { MsgModel.Statu = "error"; MsgModel.Msg = "系统错误：角色设置失败！"; }
            }
            else
            {
                MsgModel.Statu = "warning";
                MsgModel.Msg = "当前没有人员信息，无法进行设置角色的操作";
            }
            return Json(MsgModel);
        }

        public ActionResult DeleteRU(int id)
        {
            // id is a user id, and the first association found for that user is the one deleted.
            R_User_Role ru = User_RoleService.LoadEntities(ur => ur.UserID == id).FirstOrDefault();
            if (ru!=null)
            {
                if (User_RoleService.DeleteEntity(ru)) { MsgModel.Statu = "ok"; MsgModel.Msg = "删除人员角色关联成功！"; }
                else { MsgModel.Statu = "error"; MsgModel.Msg = "系统错误：删除人员角色关联失败！"; }
            }
            else
            {
                MsgModel.Statu = "warning";
                MsgModel.Msg = "标识无效或该用户没有被赋予角色，无法删除！";
            }
            return Json(MsgModel);
        }

        /// <summary>
        /// Shared result object; each JSON-returning action sets Statu and Msg on it before
        /// serializing it.
        /// </summary>
        MessageModel MsgModel { get; set; }

        IRoleService RoleService { get; set; }
        IR_User_RoleService User_RoleService {get;set;}
        IR_Role_AuthService Role_AuthService { get; set; }
        IUserInfoService UserInfoService { get; set; }
        IDepartmentService DepartmentService { get; set; }
        IR_User_DepartmentService  User_DepartmentService { get; set; }
        IR_User_DepartService User_DepartService { get; set; }
        IR_User_Role_SService User_Role_SService { get; set; }
    }
}
