/*
 * Controller actions for viewing, annotating and deleting pay records and for importing them from
 * Excel sheets. Each page action answers GET with the shared base shell and any other verb with
 * its own view, filled with lookup lists. Import runs in a fixed order. UploadFiles saves the
 * sheet under a timestamped name and returns its app-relative path, and DownLoadTempl offers the
 * blank templates. StartImport takes that path back, checks that it lies inside the upload folder,
 * and hands it to OE_Import for .xls or NE_Import for .xlsx. Results travel back through the
 * shared MsgModel, which the JSON actions fill before returning it.
 */
using WelvaNo.Common;
using WelvaNo.IBLL;
using WelvaNo.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.Data.Entity.SqlServer;
using System.IO;
using NPOI;
using NPOI.HSSF;
using NPOI.HSSF.UserModel;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.XSSF;
using NPOI.XSSF.UserModel;


namespace WelvaNo.Web.Controllers
{
    public partial class WageController : BaseController
    {
        #region 数据修改
        /// <summary>
        /// GET returns the base shell page. Any other verb renders this view with all departments
        /// and the Type 1 pay items, ordered by id, as lookup data.
        /// </summary>
        public ActionResult ModifyBonus()
        {
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            ViewData["DepartinfoList"] = DepartmentService.LoadEntities(d => d.id != 0).ToList();
            ViewData["Wage_ProList"] = Wage_ProContrastService.LoadEntities(w => w.Type == 1).OrderBy(w => w.id).ToList();
            return View();
        }
        public ActionResult DeleteBonus()
        {
            // An id of 0 is rejected before any lookup is made.
            int bid = SerializeHelper.ConvertToInt(Request["id"]);
            if (bid != 0)
            {
                Wage d = WageService.LoadEntities(w => w.id == bid).FirstOrDefault();
                // A missing record and a failed delete both report the same error message.
                if (d != null && WageService.DeleteEntity(d))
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
                MsgModel.Statu = "error";
                MsgModel.Msg = "标识无效，无法删除";
            }
            return Json(MsgModel);
        }
        /// <summary>
        /// Uses the same GET/other split and the same lookup data as ModifyBonus, for the remarks
        /// page.
        /// </summary>
        public ActionResult WageMark()
        {
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            ViewData["DepartinfoList"] = DepartmentService.LoadEntities(d => d.id != 0).ToList();
            ViewData["Wage_ProList"] = Wage_ProContrastService.LoadEntities(w => w.Type == 1).OrderBy(w => w.id).ToList();
            return View();
        }
        public ActionResult MarkOperate(Wage Wage)
        {
            // The record is read untracked from a new context. Only Wmark is taken from the posted
            // model, so every other column keeps its stored value.
            Wage d = new ZalratroWageEntities().Wages.AsNoTracking().Where(w => w.id == Wage.id).FirstOrDefault();
            if (d != null)
            {
                d.Wmark = Wage.Wmark;
                if (WageService.EditEntity(d))
                {
                    MsgModel.Statu = "ok";
                    MsgModel.Msg = "修改成功！";
                }
                else
                {
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "修改备注失败";
                }
            }
            else
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "标识无效，无法修改备注";
            }
            return Json(MsgModel);
        }
        #endregion
        #region 数据导入
        /// <summary>
        /// Passes the Type 1 pay items to the import view.
        /// </summary>
        public ActionResult ImportWage()
        {
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            ViewData["Wage_ProList"] = Wage_ProContrastService.LoadEntities(w => w.Type == 1).OrderBy(w => w.id).ToList();
            return View();
        }
        /// <summary>
        /// The bonus, agency and retired import pages pass no lookup data and differ only in the
        /// view they render.
        /// </summary>
        public ActionResult ImportBonus()
        {
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            return View();
        }
        public ActionResult ImportAgency()
        {
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            return View();
        }
        public ActionResult ImportRetired()
        {
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            return View();
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <returns></returns>
        public ActionResult UploadFiles()
        {
            // Only the first posted file is read.
            int fileLen = Request.Files[0].ContentLength; //获取文件大小
            string fileType = Request.Files[0].ContentType;  //获取文件类型
            // 20971520 bytes is 20 × 1024 × 1024, so a file of exactly that size still passes.
            if (fileLen > 20971520)  //如果文件大小大于20M,则返回文件过大
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "上传失败文件大于20m";
                return Json(MsgModel);
            }
            //根据类型信息判断准许上传的类型，这个可以根据需求灵活配置，也可以配置到web.config中
            if (fileType == "application/vnd.ms-excel" || fileType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
            {
                // The check above uses the browser-reported content type. The yyyyMMddHHmmssffff
                // pattern gives an 18-digit name, and the extension is chosen from the type: .xlsx
                // for the OpenXML type, .xls otherwise.
                string fileName = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                fileName += fileType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" ? ".xlsx" : ".xls";
                string filePath = Server.MapPath("~/UploadFiles/") + fileName;
                Request.Files[0].SaveAs(filePath);
                MsgModel.Statu = "ok";
                // The app-relative URL is returned instead of the disk path, and StartImport
                // expects it back in its url parameter.
                MsgModel.Url = "~/UploadFiles/" + fileName;
            }
            else
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "上传失败：只接受.xls或.xlsx文件";
            }
            return Json(MsgModel);
        }
        /// <summary>
        /// 下载模板
        /// </summary>
        /// <param name="id">操作类型：1代表工资录入，2代表奖学金录入，3代表代发录入,4表示离退休录入</param>
        /// <returns></returns>
        public ActionResult DownLoadTempl(int id)
        {
            string filePath = "";
            // Unknown ids fall back to the wage template, so the failure view appears only when
            // the template file is missing on disk.
            switch (id)
            {
                case 1:
                    filePath = Server.MapPath("~/ExcelTempl/Wage.xlsx");
                    break;
                case 2:
                    filePath = Server.MapPath("~/ExcelTempl/Wage_Bonus.xlsx");
                    break;
                case 3:
                    filePath = Server.MapPath("~/ExcelTempl/Wage_Agency.xlsx");
                    break;
                case 4:
                    filePath = Server.MapPath("~/ExcelTempl/Wage_Retired.xlsx");
                    break;
                default:
                    filePath = Server.MapPath("~/ExcelTempl/Wage.xlsx");
                    break;
            }
            if (System.IO.File.Exists(filePath))
            {
                string fileName = Path.GetFileName(filePath);//客户端保存的文件名 
                // The download keeps the template's own file name.
                return File(filePath, "application/ms-excel", fileName);   //获取将要下载的文件路径"application/ms-excel",
            }
            else
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：模板路径失效，无法下载";
                ViewData["Msg"] = MsgModel.Msg;
                return View("~/Views/Base/FailDownLoad.cshtml");
            }
        }
        /// <summary>
        /// 导入数据
        /// </summary>
        /// <returns></returns>
        public ActionResult StartImport(int id)
        {
            // The upload folder is resolved to a full path ending in a separator. This makes the
            // prefix test below match only files inside it, not a sibling folder such as
            // UploadFiles2.
            string uploadDir = Path.GetFullPath(Server.MapPath("~/UploadFiles/"));
            if (!uploadDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                uploadDir += Path.DirectorySeparatorChar;
            }
            // The posted url is mapped and fully resolved, collapsing any .. segments, before the
            // prefix comparison.
            string filePath = Path.GetFullPath(Server.MapPath(Request["url"]));
            string exp = Path.GetExtension(filePath);
            if (filePath.StartsWith(uploadDir, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(filePath))
            {
                // The extension, not the upload content type, picks the parser. The comparison is
                // case-sensitive, so .XLS falls to the error branch.
                if (exp == ".xls")
                {
                    // The import methods fill MsgModel and delete the file themselves, so the JSON
                    // below carries their result.
                    OE_Import(id, filePath);
                }
                else if (exp == ".xlsx")
                {
                    NE_Import(id, filePath);
                }
                else
                {
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "系统错误：文件类型不匹配，请刷新页面重新上传";
                }
            }
            else
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "路径信息错误，请重新刷新页面上传";
            }
            return Json(MsgModel);
        }
        /// <summary>
        /// 2007以下excel数据导入
        /// </summary>
        /// <param name="type">导入类型：1代表工资导入，2代表奖学金导入，3代表代发导入,4代表离退休</param>
        /// <param name="filePath">导入文件的路径地址</param>
        public void OE_Import(int type, string filePath)
        {
            try
            {
                // The whole workbook is read into memory inside the using block, so the stream is
                // closed before the finally block deletes the file.
                HSSFWorkbook work;
                using (FileStream f = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    work = new HSSFWorkbook(f);   //解析excel
                }
                // All users are loaded once and matched in memory by UserCode for each row. Id 0
                // is excluded, so a lookup result of 0 always means no match.
                var userinfos = UserInfoService.LoadEntities(u => u.id != 0).ToList();   //读取所有教师信息
                List<Wage_ProContrast> wage_ProContrasts = null;   //工资，代发标准表现信息
                // Pay item definitions of the import's own Type are loaded only for types 1, 3 and
                // 4. For type 2 the list stays null, and the bonus branch never reads it.
                if (type == 1 || type == 3 || type == 4)
                {
                    wage_ProContrasts = Wage_ProContrastService.LoadEntities(u => u.Type == type).ToList();   //工资，代发标准表现信息
                }
                List<Wage> wages = new List<Wage>();
                var sheet = work.GetSheetAt(0);  //读取第一个sheet，当然也可以循环读取每个sheet
                System.Collections.IEnumerator rows = sheet.GetRowEnumerator();   //得到当前sheet的所有行
                // count includes the header row, so count - 1 is the ordinal of the current data
                // row among the rows the enumerator returns. flag says whether the current row is
                // kept.
                int count = 0;  //统计总行数
                int Inpcount = 0;  //统计导入行数
                string notInCode = ""; //记录不存在的教师编码
                bool flag = true;  //判断导入是否成功
                int userid = 0;  //记录查询到的teacherid
                Wage wage = null;  //wage实体
                while (rows.MoveNext())
                {
                    count++;
                    if (count != 1)  //忽略sheet的第一行，也就是标题不读取
                    {
                        HSSFRow row = (HSSFRow)rows.Current;  //读取该行数据
                        wage = new Wage();  //wage实体
                        // LastCellNum is one past the last cell index, so i visits every position
                        // up to the last present cell, and gaps come back as blank cells.
                        for (int i = 0; i < row.LastCellNum; i++)
                        {
                            ICell cell = row.GetCell(i, MissingCellPolicy.CREATE_NULL_AS_BLANK);   //读取该行的每一个单元格数据，空单元格按空白读取
                            if (i == 0)  //编码
                            {
                                // A blank code rejects the row without recording it. An unknown
                                // code rejects it and appends its data-row ordinal: the fourth row
                                // read (count 4) adds "3," to notInCode.
                                if (cell.ToString() != "")
                                {
                                    userid = userinfos.Where(u => u.UserCode == cell.ToString()).Select(u => u.id).FirstOrDefault();
                                    if (userid == 0)
                                    {
                                        flag = false;
                                        notInCode += (count - 1).ToString() + ",";
                                        break;
                                    }
                                    wage.UserID = userid;
                                }
                                else
                                {
                                    flag = false;
                                    break;
                                }
                            }
                            if (type == 1 || type == 3 || type == 4)  //工资，代发，离退休导入
                            {
                                // Columns 1 and 2 are skipped. With N pay items, columns 3 to N+2
                                // go to properties Wage1 to WageN by reflection; for example, N =
                                // 5 maps column 3 to Wage1 and column 7 to Wage5, and column 8
                                // holds the remark. If Wage has no property for a position,
                                // SetValue throws and the whole import stops with nothing saved.
                                if (i > 2 && i < wage_ProContrasts.Count + 3 && flag)
                                {
                                    decimal col = SerializeHelper.ConvertToDecimal(cell.ToString());
                                    wage.GetType().GetProperty("Wage" + (i - 2)).SetValue(wage, col);
                                }
                                else if (i == wage_ProContrasts.Count + 3 && flag)
                                {
                                    wage.Wmark = cell.ToString();
                                    // Inpcount rises only when a row has a cell at the remark
                                    // position. A shorter row with a known code is still saved but
                                    // is not counted.
                                    Inpcount++;
                                }
                            }
                            else if (type == 2)  //type为2表示导入奖学金信息
                            {
                                // Bonus sheets use a fixed layout: the amount in column 3 is
                                // stored as Wage1, and the remark is in column 4.
                                if (i == 3)
                                {
                                    wage.Wage1 = SerializeHelper.ConvertToDecimal(cell.ToString());
                                }
                                else if (i == 4)
                                {
                                    wage.Wmark = cell.ToString();
                                    Inpcount++;
                                }
                            }
                        }
                        if (flag == true)
                        {
                            // The period fields come from the server clock at import time, not
                            // from the sheet.
                            wage.ImportTime = DateTime.Now;
                            wage.WageYear = DateTime.Now.Year;
                            wage.WageMonth = DateTime.Now.Month;
                            wage.WageType = type;
                            wages.Add(wage);
                        }
                        else
                        {
                            // Resetting flag keeps a rejected row from also rejecting the next
                            // one.
                            flag = true;
                        }
                    }
                }
                // All accepted rows are saved in one call after the loop, so an exception anywhere
                // in the sheet saves nothing.
                WageService.AddEntities(wages);
                MsgModel.Statu = "ok";
                MsgModel.Msg = "导入成功";
                // CountNum is the number of data rows read, InpcountNum the rows counted as
                // imported, and NotInCode the comma-terminated list of ordinals with unknown
                // codes.
                MsgModel.Data = new { CountNum = count - 1, InpcountNum = Inpcount, NotInCode = notInCode };
            }
            catch (Exception ex)
            {
                // Any exception, including a failed save, is reported as a parse failure without
                // its details.
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：文件解析失败，导入停止";
            }
            finally
            {
                // The upload is removed on success and failure alike, so a retry needs a fresh
                // upload.
                System.IO.File.Delete(filePath);  //删除该临时上传文件
            }
        }
        /// <summary>
        /// 2007及以上excel数据导入
        /// </summary>
        /// <param name="type">导入类型：1代表工资导入，2代表奖学金导入，3代表代发导入,4代表离退休</param>
        /// <param name="filePath">导入文件的路径地址</param>
        public void NE_Import(int type, string filePath)
        {
            try
            {
                // Follows the same flow as OE_Import but uses the XSSF parser for the OpenXML
                // format. Any change to the column mapping must be made in both methods.
                XSSFWorkbook work;
                using (FileStream f = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    work = new XSSFWorkbook(f);   //解析excel
                }
                var userinfos = UserInfoService.LoadEntities(u => u.id != 0).ToList();   //读取所有教师信息
                List<Wage_ProContrast> wage_ProContrasts = null;   //工资，代发标准表现信息
                if (type == 1 || type == 3 || type == 4)
                {
                    wage_ProContrasts = Wage_ProContrastService.LoadEntities(u => u.Type == type).ToList();   //工资，代发标准表现信息
                }
                List<Wage> wages = new List<Wage>();
                var sheet = work.GetSheetAt(0);  //读取第一个sheet，当然也可以循环读取每个sheet
                System.Collections.IEnumerator rows = sheet.GetRowEnumerator();   //得到当前sheet的所有行
                int count = 0;  //统计总行数
                int Inpcount = 0;  //统计导入行数
                string notInCode = ""; //记录不存在的教师编码
                bool flag = true;  //判断导入是否成功
                int userid = 0;  //记录查询到的teacherid
                Wage wage = null;  //wage实体
                while (rows.MoveNext())
                {
                    count++;
                    if (count != 1)  //忽略sheet的第一行，也就是标题不读取
                    {
                        XSSFRow row = (XSSFRow)rows.Current;  //读取该行数据
                        wage = new Wage();  //wage实体
                        for (int i = 0; i < row.LastCellNum; i++)
                        {
                            ICell cell = row.GetCell(i, MissingCellPolicy.CREATE_NULL_AS_BLANK);   //读取该行的每一个单元格数据，空单元格按空白读取
                            if (i == 0)  //编码
                            {
                                if (cell.ToString() != "")
                                {
                                    // As in OE_Import, a result of 0 means the code matched no
                                    // user.
                                    userid = userinfos.Where(u => u.UserCode == cell.ToString()).Select(u => u.id).FirstOrDefault();
                                    if (userid == 0)
                                    {
                                        flag = false;
                                        notInCode += (count - 1).ToString() + ",";
                                        break;
                                    }
                                    wage.UserID = userid;
                                }
                                else
                                {
                                    flag = false;
                                    break;
                                }
                            }
                            if (type == 1 || type == 3 || type == 4)  //工资，代发，离退休导入
                            {
                                // Same reflection mapping: with N pay items of this type, columns
                                // 3 to N+2 fill Wage1 to WageN, and column N+3 is the remark.
                                if (i > 2 && i < wage_ProContrasts.Count + 3 && flag)
                                {
                                    decimal col = SerializeHelper.ConvertToDecimal(cell.ToString());
                                    wage.GetType().GetProperty("Wage" + (i - 2)).SetValue(wage, col);
                                }
                                else if (i == wage_ProContrasts.Count + 3 && flag)
                                {
                                    wage.Wmark = cell.ToString();
                                    Inpcount++;
                                }
                            }
                            else if (type == 2)  //type为2表示导入奖学金信息
                            {
                                if (i == 3)
                                {
                                    wage.Wage1 = SerializeHelper.ConvertToDecimal(cell.ToString());
                                }
                                else if (i == 4)
                                {
                                    wage.Wmark = cell.ToString();
                                    Inpcount++;
                                }
                            }
                        }
                        if (flag == true)
                        {
                            wage.ImportTime = DateTime.Now;
                            wage.WageYear = DateTime.Now.Year;
                            wage.WageMonth = DateTime.Now.Month;
                            wage.WageType = type;
                            wages.Add(wage);
                        }
                        else
                        {
                            // Resetting flag keeps a rejected row from also rejecting the next
                            // one.
                            flag = true;
                        }
                    }
                }
                // Rows are saved only after the whole sheet has been read.
                WageService.AddEntities(wages);
                MsgModel.Statu = "ok";
                MsgModel.Msg = "导入成功";
                MsgModel.Data = new { CountNum = count - 1, InpcountNum = Inpcount, NotInCode = notInCode };
            }
            catch (Exception ex)
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "系统错误：文件解析失败，导入停止";
            }
            finally
            {
                // The file is deleted regardless of the outcome.
                System.IO.File.Delete(filePath);  //删除该临时上传文件
            }
        }
        #endregion
    }
}
