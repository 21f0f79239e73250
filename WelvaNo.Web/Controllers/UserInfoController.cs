/*
 * Runs staff administration for the site: listing and filtering people by department, adding or
 * modifying a person with their department link, deleting a person, importing people from an
 * uploaded Excel sheet, and resetting or changing passwords. Each action reports its result by
 * filling MsgModel (Statu, Msg, and sometimes Url or Data) and returning it as JSON. New person
 * ids are the current highest id plus one, so both the add path and the import path run inside the
 * static IdLock. Importing takes two requests: UploadFiles stores the file under ~/UploadFiles/
 * with a timestamp name and returns its virtual path, then Import receives that path, reads the
 * first sheet with NPOI and deletes the file.
 */
#region 命名空间
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Collections;
using WelvaNo.IBLL;
using WelvaNo.Common;
using WelvaNo.Model;




using System.Data.SqlClient;
using System.Text.RegularExpressions;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;


#endregion

namespace WelvaNo.Web.Controllers
{
    /// <summary>
    /// Several pages use the same pattern: a GET returns the shared Base.cshtml shell, and a later
    /// non-GET request to the same action renders the real view or returns JSON.
    /// </summary>
    public class UserInfoController : BaseController
    {
        /// <summary>
        /// Reply object that the actions fill and return as JSON. Statu is set to "ok" or "error",
        /// and Msg holds the text shown to the user.
        /// </summary>
        private MessageModel MsgModel
        {
            get;
            set;
        }

        private IUserInfoService UserInfoService
        {
            get;
            set;
        }
        private IDepartmentService DepartmentService
        {
            get;
            set;
        }

        /// <summary>
        /// Service over R_User_Department, the link rows that tie a UserID to a DepartID. Add,
        /// modify, delete and import write through it.
        /// </summary>
        private IR_User_DepartmentService User_DepartmentService
        {
            get;
            set;
        }

        /// <summary>
        /// Service over R_User_Depart. Index queries it by UserName and DepartID to build the
        /// person list. This controller never writes through it.
        /// </summary>
        private IR_User_DepartService User_DepartService
        {
            get;
            set;
        }
        /// <summary>
        /// Role link service. DeleteUserInfo is the only code here that uses it.
        /// </summary>
        private IR_User_RoleService User_RoleService
        {
            get;
            set;
        }
        /// <summary>
        /// 新人员ID取最大ID加一，添加与导入逐个进行
        /// </summary>
        private static readonly object IdLock = new object();

        #region 管理初始化
        /// <summary>
        /// 人员管理初始化
        /// </summary>
        /// <returns></returns>
        public ActionResult Index()
        {
            // A GET returns the shell page only. The data is loaded by a second, non-GET request
            // to the same action.
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            // Department list for the filter drop-down. Every row except id 0 is included.
            ViewData["DepartinfoList"] = DepartmentService.LoadEntities(d => d.id != 0).ToList();
            // If neither filter parameter is present, the full view is rendered with every person.
            // If either one is present, a JSON list is returned instead of a view.
            if (Request["select_de"] == null && Request["select_uname"] == null)
            {
                ViewData["UserinfoList"] = User_DepartService.LoadEntities(ud => ud.id != 0).ToList();
            }
            else
            {
                
                // A select_de of 0 means no department filter. A missing select_uname is treated
                // as an empty string, so no name filter is applied.
                int select_de = SerializeHelper.ConvertToInt(Request["select_de"]);
                string select_uname = (Request["select_uname"] ?? "").Trim();
                if (select_de == 0)
                {
                    if (select_uname != "")
                    {
                        // The name filter is a substring match. For example, a filter of "张"
                        // matches every UserName that contains that character.
                        return Json(User_DepartService.LoadEntities(ud => ud.id != 0 && ud.UserName.Contains(select_uname)));
                    }
                    return Json(User_DepartService.LoadEntities(ud => ud.id != 0));
                }
                else
                {
                    if (select_uname != "")
                    {
                        // A department and a name given together are combined with AND.
                        return Json(User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de && ud.UserName.Contains(select_uname)).ToList());
                    }
                    return Json(User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de).ToList());
                }
            }
            // Reached only by the unfiltered request, with both DepartinfoList and UserinfoList
            // set.
            return View();
        }

        #endregion



        #region 人员操作(添加,修改,删除)
        /// <summary>
        /// 人员操作(添加,修改,删除)
        /// </summary>
        /// <returns></returns>
        public ActionResult UserInfoOperate(UserInfo UserInfo)
        {
            // The add branch reads the highest id and then inserts highest + 1. Holding IdLock
            // keeps two adds, or an add and an import, in this process from receiving the same id.
            lock (IdLock) ExeOperate(UserInfo);
            return Json(MsgModel);
        }
        /// <summary>
        /// 删除人员
        /// </summary>
        /// <returns></returns>
        public ActionResult DeleteUserInfo(int id)
        {
            // Loads the first department link, the first role link and the person. Only one link
            // of each kind is removed.
            R_User_Department r = User_DepartmentService.LoadEntities(ud => ud.UserID == id).FirstOrDefault();
            R_User_Role model = User_RoleService.LoadEntities(ur => ur.UserID == id).FirstOrDefault();
            UserInfo UserInfo = UserInfoService.LoadEntities(u => u.id == id).FirstOrDefault();
            if (r != null)
            {
                // Link deletions are not checked for success. The status reported back depends
                // only on deleting the person.
                User_DepartmentService.DeleteEntity(r);
            }
            if (model != null)
            {
                User_RoleService.DeleteEntity(model);
            }
            if (UserInfo != null)
            {

                if (UserInfoService.DeleteEntity(UserInfo))
                {
                    MsgModel.Statu = "ok";
                    MsgModel.Msg = "删除成功";
                }
                else
                {
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "系统错误：删除失败";
                }
            }
            else
            {
                // This runs when no person has this id. Any link rows found above have already
                // been deleted by this point.
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：用户标识无效，请刷新页面重试";
            }
            return Json(MsgModel);
        }
        /// <summary>
        /// 数据校验
        /// </summary>
        /// <param name="type"></param>
        /// <param name="UserInfo"></param>
        /// <returns></returns>
        public bool CheckValue(string type, UserInfo UserInfo)
        {
            //校验数据合法性
            if (type == "modify")//修改
            {
                //当前编码是否已经存在在其他人员中
                if (UserInfoService.LoadEntities(u => u.UserCode == UserInfo.UserCode && u.id != UserInfo.id).Count() == 1)
                {
                    // In modify mode the queries exclude the person's own id, so saving a record
                    // with its existing code, ID card or phone is allowed. Only Msg is set here;
                    // ExeOperate sets Statu to error when this returns false.
                    MsgModel.Msg = "系统检测：编码重复";
                    return false;
                }
                //当前身份证是否已经存在在其他人员中
                if (UserInfoService.LoadEntities(u => u.UserIdCard == UserInfo.UserIdCard && u.id != UserInfo.id).Count() == 1)
                {
                    MsgModel.Msg = "系统检测：身份证号重复";
                    return false;
                }
                //当前手机号是否已经存在在其他人员中
                if (UserInfo.UserPhone != null && UserInfo.UserPhone.Trim() != "")
                {
                    // The phone is checked only when it is non-blank, so any number of people can
                    // have no phone.
                    if (UserInfoService.LoadEntities(u => u.UserPhone == UserInfo.UserPhone && u.id != UserInfo.id).Count() == 1)
                    {
                        MsgModel.Msg = "系统检测：手机号重复";
                        return false;
                    }
                }
            }
            else//添加
            {
                //当前编码是在数据库重复性检测
                if (UserInfoService.LoadEntities(u => u.UserCode == UserInfo.UserCode).Count() > 0)
                {
                    // In add mode, which covers every type other than "modify", each value is
                    // checked against all stored people.
                    MsgModel.Msg = "系统检测：编码重复";
                    return false;
                }
                //身份证重复性检测
                if (UserInfoService.LoadEntities(u => u.UserIdCard == UserInfo.UserIdCard).Count() > 0)
                {
                    MsgModel.Msg = "系统检测：身份证号重复";
                    return false;
                }
                //手机号重复性检测
                if (UserInfo.UserPhone != null && UserInfo.UserPhone.Trim() != "")
                {
                    if (UserInfoService.LoadEntities(u => u.UserPhone == UserInfo.UserPhone).Count() > 0)
                    {
                        MsgModel.Msg = "系统检测：手机号重复";
                        return false;
                    }
                }
            }
            //检测部门信息是否存在
            int U_Depart = SerializeHelper.ConvertToInt(Request["U_Depart"]);
            // The department comes from the U_Depart form field, not from UserInfo. ExeOperate
            // later stores that same field in the link row.
            if (DepartmentService.LoadEntities(d => d.id == U_Depart).Count() == 0)
            {
                MsgModel.Msg = "系统检测：部门信息异常，请刷新页面重试";
                return false;
            }
            return true;
        }
        /// <summary>
        /// 执行人员操作
        /// </summary>
        /// <returns></returns>
        public void ExeOperate(UserInfo UserInfo)
        {
                // The operation type comes from the request. A missing type leads to the
                // missing-parameter error below.
                string type = Request["type"] == null ? null : Request["type"].Trim();
                if (type != null)
                {
                    // Validation runs before any write. When it fails, Msg already holds the
                    // reason from CheckValue.
                    if (CheckValue(type, UserInfo))//校验通过
                    {

                        // A new link is used for add. The modify branch replaces it with the
                        // stored link.
                        R_User_Department ud = new R_User_Department();
                        switch (type)
                        {
                            case "add":
                                // Reads the highest existing id through its own context. For
                                // example, if the highest id is 41, the new person and their link
                                // both get UserID 42.
                                ZalratroWageEntities db = new ZalratroWageEntities();
                                int max_id = db.UserInfoes.Select(u => u.id).Max();
                                UserInfo.id = max_id + 1;
                                // New people get a fixed default password, stored as an uppercase
                                // MD5 hex hash. ReUserPwd and the import write this same value.
                                UserInfo.UserPwd = SerializeHelper.Md5Hash("111111").ToUpper();
                                ud.UserID = UserInfo.id;
                                ud.DepartID = SerializeHelper.ConvertToInt(Request["U_Depart"]);
                                // && short-circuits, so the department link is inserted only after
                                // the person insert has returned an entity.
                                if (UserInfoService.AddEntity(UserInfo) != null && User_DepartmentService.AddEntity(ud) != null)
                                {
                                    MsgModel.Statu = "ok";
                                    MsgModel.Msg = "添加人员成功";
                                }
                                else
                                {
                                    MsgModel.Statu = "error";
                                    MsgModel.Msg = "系统错误：添加人员失败";
                                }
                                break;
                            case "modify":
                                //数据库中的信息(未跟踪)
                                UserInfo dbUser = new ZalratroWageEntities().UserInfoes.AsNoTracking().Where(u1 => u1.id == UserInfo.id).FirstOrDefault();
                                // The stored row is read without tracking from a separate context.
                                // It is used only to copy the existing password.
                                if (dbUser != null)//更改的记录在数据库中，同时保证人员信息存在
                                {
                                    // The stored hash replaces whatever password the posted object
                                    // carries, so modify never changes a password. A stored null
                                    // becomes the default hash.
                                    UserInfo.UserPwd = dbUser.UserPwd != null ? dbUser.UserPwd : SerializeHelper.Md5Hash("111111").ToUpper();
                                    // If the person has no department link yet, one is inserted
                                    // first with only UserID. Its DepartID is then set and saved
                                    // by the edit below.
                                    ud = User_DepartmentService.LoadEntities(ud1 => ud1.UserID == UserInfo.id).FirstOrDefault() ?? User_DepartmentService.AddEntity(new R_User_Department { UserID = UserInfo.id });
                                    ud.DepartID = SerializeHelper.ConvertToInt(Request["U_Depart"]);
                                    // The link edit runs only if the person edit returns true.
                                    if (UserInfoService.EditEntity(UserInfo) && User_DepartmentService.EditEntity(ud))
                                    {
                                        MsgModel.Statu = "ok";
                                        MsgModel.Msg = "更改人员成功";
                                    }
                                    else
                                    {
                                        MsgModel.Statu = "error";
                                        MsgModel.Msg = "系统错误：修改人员失败";
                                    }
                                }
                                else
                                {
                                    MsgModel.Statu = "error";
                                    MsgModel.Msg = "系统错误：人员标识无效，请刷新页面重试";
                                }
                                break;
                            // Reached by any type other than add or modify, after that type has
                            // passed the add-mode checks.
                            default:
                                MsgModel.Statu = "error";
                                MsgModel.Msg = "系统错误：参数有误";
                                break;
                        }
                    }
                    else
                    {
                        // Msg is left as CheckValue set it.
                        MsgModel.Statu = "error";
                    }
                }
                else
                {
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "系统错误：参数缺失";
                }
        }
        #endregion
        #region 人员导入
        /// <summary>
        /// 模板下载
        /// </summary>
        /// <returns></returns>
        public ActionResult DownLoadTempl()
        {

            // Serves the fixed import template. The download file name is taken from the
            // template's path.
            string path = Server.MapPath("~/ExcelTempl/Person.xlsx");
            string fileName = Path.GetFileName(path);
            return File(path, "application/ms-excel", fileName);
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <returns></returns>
        public ActionResult UploadFiles()
        {
            //获取文件大小
            int files_size = Request.Files[0].ContentLength;
            //获取文件类型
            string files_type = Request.Files[0].ContentType;
            //限制文件格式最大20m
            if (files_size > 1024 * 1024 * 20)
            {
                // Only the first uploaded file is read. The size limit is 20 × 1024 × 1024 =
                // 20,971,520 bytes.
                MsgModel.Statu = "error";
                MsgModel.Msg = "上传失败文件大于20m";
                return Json(MsgModel);
            }
            //验证文件类型
            if (files_type == "application/vnd.ms-excel" || files_type == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
            {
                //生成文件名
                string intimeString = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                // The extension is chosen from the declared content type, not from the uploaded
                // name. The timestamp format produces an 18-digit name.
                string fileName = intimeString + (files_type == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" ? ".xlsx" : ".xls");

                //文件保存路径
                string path = Server.MapPath("~/UploadFiles/") + fileName;
                //保存
                Request.Files[0].SaveAs(path);
                MsgModel.Statu = "ok";
                // The client sends this virtual path back as the url parameter of Import.
                MsgModel.Url = "~/UploadFiles/" + fileName;
            }
            else
            {
                // Any other content type is rejected, including a generic type sent for an Excel
                // file.
                MsgModel.Statu = "error";
                MsgModel.Msg = "上传失败：只接受.xls或.xlsx文件";
            }
            return Json(MsgModel);
        }

        /// <summary>
        /// 导入数据
        /// </summary>
        /// <returns></returns>
        public ActionResult Import()
        {
            //上传文件路径，只能是上传目录中的文件
            string uploadDir = Path.GetFullPath(Server.MapPath("~/UploadFiles/"));
            // A trailing separator is added so the prefix test below cannot match a sibling folder
            // whose name starts with the same letters.
            if (!uploadDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                uploadDir += Path.DirectorySeparatorChar;
            }
            // GetFullPath resolves any ".." segments before the prefix test, so the check is made
            // against the real target.
            string path = Path.GetFullPath(Server.MapPath(Request["url"]));
            //获取文件后缀名
            string ext = Path.GetExtension(path);
            //文件存在
            if (path.StartsWith(uploadDir, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(path))
            {
                //判断文件后缀名,按照不同版本的excel导入
                if (ext == ".xls")
                {
                    // The extension comparison is case-sensitive: ".xls" goes to the HSSF reader
                    // and ".xlsx" to the XSSF reader. Both readers assign max + 1 ids, so they run
                    // under IdLock.
                    lock (IdLock) OE_Import(path);
                }
                else if (ext == ".xlsx")
                {
                    lock (IdLock) NE_Import(path);
                }
                else
                {
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "系统错误：文件类型不匹配，请刷新页面重新上传";
                }
            }
            else
            {
                // Used both for paths outside the upload folder and for files that no longer
                // exist, for example after an earlier import has deleted them.
                MsgModel.Statu = "error";
                MsgModel.Msg = "路径信息错误，请重新刷新页面上传";
            }
            return Json(MsgModel);
        }
        /// <summary>
        /// 导入老版本的excel信息
        /// </summary>
        /// <param name="filePath"></param>
        public void OE_Import(string filePath)
        {
            // Parses the whole sheet into lists in memory and writes them in one batch at the end.
            // Any exception leaves the database unchanged, and the file is deleted either way.
            try
            {
                HSSFWorkbook hssfworkbook;
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // The workbook is read fully into memory, so the stream closes here and the
                    // finally block can delete the file.
                    hssfworkbook = new HSSFWorkbook(file);
                }
                
                    // Existing people and departments are loaded once. The duplicate and
                    // department checks in the loop then run in memory.
                    List<UserInfo> existList = UserInfoService.LoadEntities(u => u.id != 0).ToList();
                    List<Department> departList = DepartmentService.LoadEntities(d => d.id != 0).ToList();
                    
                    // Starts from the current highest id. user_id is incremented for each row and
                    // decremented when a row is rejected, so accepted rows get consecutive ids.
                    int user_id = existList.Select(u => u.id).Max();

                List<UserInfo> inserts = new List<UserInfo>();
                List<R_User_Department> departInserts = new List<R_User_Department>();
                int row_num = 0;//遍历的行号
                int effect_num = 0;//成功导入的行数
                // Comma-separated numbers of rejected data rows, with a trailing comma.
                string fail_rows = "";
                // Set to false when the current row is rejected, and reset after each row.
                bool flag = true;
                // Only the first sheet is read.
                ISheet sheet = hssfworkbook.GetSheetAt(0);
                IEnumerator rows = sheet.GetRowEnumerator();
                while (rows.MoveNext())
                {
                    row_num++;
                    user_id++;
                    HSSFRow row = (HSSFRow)rows.Current;

                    UserInfo User = new UserInfo();
                    R_User_Department UD = new R_User_Department();
                    // Columns are fixed by position: 0 code, 1 name, 2 department id, 3 ID card, 4
                    // phone, 5 sex, 6 remark.
                    for (int i = 0; i < row.LastCellNum; i++)
                    {
                        // With CREATE_NULL_AS_BLANK, a missing cell comes back as a blank cell, so
                        // the blank-text test is what catches it.
                        ICell cell = row.GetCell(i, MissingCellPolicy.CREATE_NULL_AS_BLANK);

                        if (i == 0)//编码
                        {
                            //检测是否为空或者中文编码
                            if (cell == null || cell.ToString().Trim() == "" || Regex.IsMatch(cell.ToString(), "^[\u4e00-\u9fa5]+$"))
                            {
                                // Trace with a highest id of 100. The header row's code is all
                                // Chinese, so it is skipped and user_id returns to 100. A valid
                                // row 2 gets id 101. If row 3 repeats a code, fail_rows becomes
                                // "2,". Row 4 then gets id 102.
                                --user_id;
                                flag = false;
                                if (cell == null || cell.ToString().Trim() == "")
                                {
                                    // Rows with a blank code are also removed from row_num, so
                                    // they are not counted in EffectRows. Rows whose code is all
                                    // Chinese, such as the header, are still counted.
                                    --row_num;
                                }
                                break;
                            }
                            //是否存在或者本次导入是否存在
                            if (existList.Where(u => u.UserCode == cell.ToString().Trim()).Count() > 0 || inserts.Where(u => u.UserCode == cell.ToString().Trim()).Count() > 0)
                            {
                                // Codes are compared after trimming, both against stored people
                                // and against rows already accepted in this import. The reported
                                // row number is row_num - 1, counting data rows after the header.
                                --user_id;
                                flag = false;
                                fail_rows = fail_rows + (row_num - 1) + ",";
                                break;
                            }
                            User.UserCode = cell.ToString();
                        }

                        if (i == 1)//姓名
                        {
                            User.UserName = cell.ToString();
                        }

                        if (i == 2)//部门
                        {
                            //是否存在
                            if (departList.Where(u => u.id == SerializeHelper.ConvertToInt(cell.ToString())).Count() == 0)
                            {
                                // An unknown department id falls back to the department named
                                // 见习人员. If no such department exists, FirstOrDefault gives 0.
                                UD.DepartID = departList.Where(d => d.DepartName == "见习人员").Select(d => d.id).FirstOrDefault();
                            }
                            else
                            {
                                UD.DepartID = SerializeHelper.ConvertToInt(cell.ToString());
                            }
                            // user_id here is the id this row will get if it is accepted.
                            UD.UserID = user_id;
                        }
                        if (i == 3)//身份证号
                        {
                            //是否存在或者本次导入是否存在
                            if (existList.Where(u => u.UserIdCard == cell.ToString().Trim()).Count() > 0 || inserts.Where(u => u.UserIdCard == cell.ToString().Trim()).Count() > 0)
                            {
                                // ID cards are checked the same way as codes. effect_num is
                                // counted only after this check passes.
                                --user_id;
                                fail_rows = fail_rows + (row_num - 1) + ",";
                                flag = false;
                                break;
                            }
                            effect_num++;
                            User.UserIdCard = cell.ToString();
                        }
                        // The phone may be blank. A phone that already exists in the database is
                        // left empty, and the row is still imported.
                        if (i == 4 && cell.CellType != CellType.Blank)//手机号
                        {
                            //手机号数据可为空，存在即不导入
                            if (existList.Where(u => u.UserPhone == cell.ToString().Trim()).Count() == 0)//不存在
                            {
                                User.UserPhone = cell.ToString();
                            }
                        }
                        if (i == 5)//性别
                        {
                            User.Usex = cell.ToString();
                        }
                        if (i == 6)//备注
                        {
                            User.Umark = cell.ToString();
                        }
                    }
                    // Accepted rows get their id, the default password hash and UState 1.
                    if (flag)
                    {
                        User.id = user_id;
                        User.UserPwd = SerializeHelper.Md5Hash("111111").ToUpper();
                        User.UState = 1;
                        inserts.Add(User);
                        departInserts.Add(UD);
                    }
                    else
                    {
                        flag = true;
                    }
                }
                // People are inserted before their department links, and only after the whole
                // sheet has been read.
                UserInfoService.AddEntities(inserts);
                User_DepartmentService.AddEntities(departInserts);
                MsgModel.Statu = "ok";
                MsgModel.Msg = "导入成功";
                // EffectRows is row_num - 1, which excludes the header and rows with a blank code.
                // FialRows carries the comma-separated failed row numbers.
                MsgModel.Data = new { EffectRows = row_num - 1, SuccessRows = effect_num, FialRows = fail_rows };
            }
            catch
            {
                // Any exception from parsing or from the inserts produces this single message.
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：文件解析失败，导入停止";
            }
            finally
            {
                // The upload is deleted on both success and failure, so a given url can be
                // imported only once.
                System.IO.File.Delete(filePath);
            }

        }
        /// <summary>
        /// 导入新版本的excel信息
        /// </summary>
        /// <param name="filePath"></param>
        public void NE_Import(string filePath)
        {
            // Same row rules as OE_Import, but reads .xlsx through XSSF. A change to one import's
            // rules must be repeated in the other.
            try
            {
                XSSFWorkbook xssfworkbook;
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    xssfworkbook = new XSSFWorkbook(file);
                }
                    List<UserInfo> existList = UserInfoService.LoadEntities(u => u.id != 0).ToList();
                    List<Department> departList = DepartmentService.LoadEntities(d => d.id != 0).ToList();
                    
                    // Ids continue from the current highest one, as in the .xls import.
                    int user_id = existList.Select(u => u.id).Max();

                List<UserInfo> inserts = new List<UserInfo>();
                List<R_User_Department> departInserts = new List<R_User_Department>();
                int row_num = 0;//遍历的行号
                int effect_num = 0;//成功导入的行数
                string fail_rows = "";
                bool flag = true;
                ISheet sheet = xssfworkbook.GetSheetAt(0);
                IEnumerator rows = sheet.GetRowEnumerator();
                while (rows.MoveNext())
                {
                    row_num++;
                    user_id++;
                    XSSFRow row = (XSSFRow)rows.Current;
                    UserInfo User = new UserInfo();
                    R_User_Department UD = new R_User_Department();
                    for (int i = 0; i < row.LastCellNum; i++)
                    {
                        // Missing cells are created as blank, so short rows still pass through
                        // every column test up to LastCellNum.
                        ICell cell = row.GetCell(i, MissingCellPolicy.CREATE_NULL_AS_BLANK);

                        if (i == 0)//编码
                        {
                            //检测是否为空或者中文编码
                            if (cell == null || cell.ToString().Trim() == "" || Regex.IsMatch(cell.ToString(), "^[\u4e00-\u9fa5]+$"))
                            {
                                --user_id;
                                flag = false;
                                if (cell == null || cell.ToString().Trim() == "")
                                {
                                    --row_num;
                                }
                                break;
                            }
                            //是否存在或者本次导入是否存在
                            if (existList.Where(u => u.UserCode == cell.ToString().Trim()).Count() > 0 || inserts.Where(u => u.UserCode == cell.ToString().Trim()).Count() > 0)
                            {
                                --user_id;
                                flag = false;
                                fail_rows = fail_rows + (row_num - 1) + ",";
                                break;
                            }
                            
                            User.UserCode = cell.ToString();
                        }

                        if (i == 1)//姓名
                        {
                            User.UserName = cell.ToString();
                        }
                        
                        if (i == 2)//部门
                        {
                            //是否存在
                            if (departList.Where(u => u.id == SerializeHelper.ConvertToInt(cell.ToString())).Count() == 0)
                            {
                                // Falls back to the department named 見習人員's equivalent 见习人员, or 0
                                // if it is absent.
                                UD.DepartID = departList.Where(d => d.DepartName == "见习人员").Select(d => d.id).FirstOrDefault();
                            }
                            else
                            {
                                UD.DepartID = SerializeHelper.ConvertToInt(cell.ToString());
                            }
                            UD.UserID = user_id;
                        }
                        if (i == 3)//身份证号
                        {
                            //是否存在或者本次导入是否存在
                            if (existList.Where(u => u.UserIdCard == cell.ToString().Trim()).Count() > 0 || inserts.Where(u => u.UserIdCard == cell.ToString().Trim()).Count() > 0)
                            {
                                --user_id;
                                fail_rows = fail_rows + (row_num - 1) + ",";
                                flag = false;
                                break;

                            }
                            effect_num++;
                            User.UserIdCard = cell.ToString();
                        }
                        // A phone already stored is skipped without rejecting the row.
                        if (i == 4 && cell.CellType != CellType.Blank)//手机号
                        {
                            //手机号数据可为空，存在即不导入
                            if (existList.Where(u => u.UserPhone == cell.ToString().Trim()).Count() == 0)//不存在
                            {
                                User.UserPhone = cell.ToString();
                            }
                        }
                        if (i == 5)//性别
                        {
                            User.Usex = cell.ToString();
                        }
                        if (i == 6)//备注
                        {
                            User.Umark = cell.ToString();
                        }
                    }
                    if (flag)
                    {
                        User.id = user_id;
                        User.UserPwd = SerializeHelper.Md5Hash("111111").ToUpper();
                        User.UState = 1;
                        inserts.Add(User);
                        departInserts.Add(UD);
                    }
                    else
                    {
                        flag = true;
                    }
                }
                UserInfoService.AddEntities(inserts);
                User_DepartmentService.AddEntities(departInserts);
                MsgModel.Statu = "ok";
                MsgModel.Msg = "导入成功";
                // Same result shape as the .xls import, so the client treats both the same way.
                MsgModel.Data = new { EffectRows = row_num - 1, SuccessRows = effect_num, FialRows = fail_rows };
            }
            catch
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：文件解析失败，导入停止";
            }
            finally
            {
                // The temporary upload is removed whatever the outcome.
                System.IO.File.Delete(filePath);
            }

        }
        #endregion
        #region 密码管理
        /// <summary>
        /// 密码管理
        /// </summary>
        /// <returns></returns>

        public ActionResult ManagePwd()
        {

            // Same pattern as Index: a GET gets the shell, and the follow-up request gets the view
            // with departments.
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            ViewData["DepartinfoList"] = DepartmentService.LoadEntities(d => d.id != 0).ToList();
            return View();
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <returns></returns>
        public ActionResult ReUserPwd(int id)
        {
            // Looks the person up by id. An unknown id leaves the data unchanged and returns the
            // error below.
            UserInfo UserInfo = UserInfoService.LoadEntities(u => u.id == id).FirstOrDefault();
            if (UserInfo != null)
            {
                // Writes the same default hash that the add and import paths use.
                UserInfo.UserPwd = SerializeHelper.Md5Hash("111111").ToUpper();
                if (UserInfoService.EditEntity(UserInfo))
                {
                    MsgModel.Statu = "ok";
                    MsgModel.Msg = "人员密码重置成功";
                }
                else
                {
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "系统错误：人员密码重置失败";
                }
            }
            else
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：人员标识有误，请刷新页面重试";
            }

            return Json(MsgModel);
        }
        #endregion
        #region 登录密码修改
        /// <summary>
        /// 用户密码管理
        /// </summary>
        /// <returns></returns>
        public ActionResult ModifyPwd()
        {
            
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            // Shows the current name so the user can edit it along with the password.
            ViewData["userName"] = LoginUser.UserName;
            return View();
        }

        /// <summary>
        /// 执行修改密码
        /// </summary>
        /// <returns></returns>
        public ActionResult ExeModify()
        {
            // The old password is decoded by ConvertBtoStr, hashed and compared without regard to
            // case, because stored hashes are uppercase.
            if (!LoginUser.UserPwd.Equals(SerializeHelper.Md5Hash(SerializeHelper.ConvertBtoStr(Request["old_password"])), StringComparison.InvariantCultureIgnoreCase))
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "旧密码输入不正确，无法更改！";
            }
            else
            {
                // The name is taken from the form on every successful change, so the form must
                // always post it.
                LoginUser.UserName = Request["username"];//用户姓名可能会被更改
                // The new password is stored in the same uppercase MD5 form that the check above
                // expects.
                LoginUser.UserPwd = SerializeHelper.Md5Hash(SerializeHelper.ConvertBtoStr(Request["new_password"])).ToUpper();
                if (UserInfoService.EditEntity(LoginUser))
                {
                    // Removes the cache entry named by the posted sessionId. The Url tells the
                    // client to go to /Login.
                    MemcacheHelper.Delete(Request["sessionId"]);
                    MsgModel.Statu = "ok";
                    MsgModel.Msg = "修改成功！";
                    MsgModel.Url = "/Login";
                }
                else
                {
                    // If saving fails, the in-memory LoginUser already holds the new name and
                    // hash.
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "系统错误，修改失败！";
                }
            }
            return Json(MsgModel);
        }
        #endregion


    }
}
