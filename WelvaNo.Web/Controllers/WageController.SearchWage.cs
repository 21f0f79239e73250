/*
 * Answers a pay-slip search with JSON, filtering wage rows by a wage type and a year-month span.
 * The utype field decides which type values may be asked for, startDate and endDate are split into
 * year and month, and spans are compared as year*100+month keys. Without department or name
 * filters the logged-in user's own rows come back; with either filter, matching R_User_Depart
 * users are joined to the wage rows of that type and span. A span and a single start month use two
 * copies of the same query code, and errors return the shared MsgModel with Statu set to "error".
 */
using System;
using WelvaNo.IBLL;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelvaNo.Model;
using WelvaNo.Common;
using System.Data.Entity.Migrations;
using System.Data;
using NPOI.XSSF.UserModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using WelvaNo.Web.Common;

namespace WelvaNo.Web.Controllers
{
    /// <summary>
    /// 验证和下载工资条信息
    /// </summary>
    public partial class WageController : BaseController
    {
        #region 查询工资条信息
        /// <summary>
        /// 查询工资条信息
        /// </summary>
        /// <returns></returns>
        public ActionResult SearchWage()
        {
            int type = 0;
            // A missing utype makes Trim throw before any branch runs; type 2 is accepted under
            // every utype, and each branch otherwise forces its own fallback.
            switch (Request["utype"].Trim())
            {
                //查询教师工资条
                case "1":
                    // Only 1 or 2 is kept here: type=2 stays 2, while type=5, or a non-number that
                    // parses to 0, becomes 1.
                    type = SerializeHelper.ConvertToInt(Request["type"]) == 1 || SerializeHelper.ConvertToInt(Request["type"])==2?SerializeHelper.ConvertToInt(Request["type"]):1;
                    break;
                //查询职工工资条
                case "2":
                    // Same rule with 3 as the fallback: 2 or 3 is kept, anything else becomes 3.
                    type = SerializeHelper.ConvertToInt(Request["type"]) == 3 || SerializeHelper.ConvertToInt(Request["type"]) == 2 ? SerializeHelper.ConvertToInt(Request["type"]) : 3;
                    break;
                //查询离退小工资条
                case "3":
                    // Same rule with 4 as the fallback.
                    type = SerializeHelper.ConvertToInt(Request["type"]) == 4 || SerializeHelper.ConvertToInt(Request["type"]) == 2 ? SerializeHelper.ConvertToInt(Request["type"]) : 4;
                    break;
                // Any other utype leaves type at 0, so the queries below match only rows whose
                // WageType is 0.
                default:
                    break;
            }

            // Both fields must be present because Split is called on them directly; an empty
            // endDate splits into a single part and is treated as having no end.
            string startDate = Request["startDate"];
            string endDate = Request["endDate"];
            string[] startParts = startDate.Split('-');
            string[] endParts = endDate.Split('-');
            // Only the start must contain exactly one hyphen; a year-month-day value splits into
            // three parts and is rejected.
            if (startParts.Length!= 2)
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "日期格式错误：年-月";
                return Json(MsgModel);
            }
           
            // ConvertToInt gives 0 for a non-numeric part, which the zero check below reports as
            // an error.
            int startYear = startParts[0].ConvertToInt();
            int startMonth = startParts[1].ConvertToInt();
            // These stay 0 unless endDate has exactly two parts, and an end month of 0 rules out
            // the span branch below.
            int endYear = 0;
            int endMonth = 0;
          
            if (endParts.Length == 2)
            {
                endYear = endParts[0].ConvertToInt();
                endMonth = endParts[1].ConvertToInt();
            }
           
            if (startMonth == 0 || startYear == 0)
            {
                MsgModel.Statu = "error";
                MsgModel.Msg = "日期年月不是正确的数字";
                return Json(MsgModel);
            }
            // Folding year and month into Y*100+M makes the span a single integer comparison;
            // December of year Y is Y*100+12 and January of Y+1 is 89 higher, so spans across a
            // year boundary still compare correctly.
            if (endYear * 100 + endMonth >= startYear * 100 + startMonth && endMonth != 0)
            {
                int startKey = startYear * 100 + startMonth;
                int endKey = endYear * 100 + endMonth;
                //前台没有选择单位信息
                if (Request["select_de"] == null && Request["select_uname"] == null)
                {
                    // Sorting is by month only, so in a span across two years the later January
                    // rows come ahead of the earlier December rows.
                    var lists = User_WageService.LoadEntities(u => u.UserID == LoginUser.id && u.WageType == type && u.WageYear * 100 + u.WageMonth >= startKey && u.WageYear * 100 + u.WageMonth <= endKey).OrderBy(u => u.WageMonth);
                    // Json without JsonRequestBehavior.AllowGet makes a GET request fail when the
                    // result runs; the query itself executes as the result is serialized.
                    return Json(lists);
                }
                // Either filter being present leads here; a missing or non-numeric select_de
                // parses to 0, meaning every department, and a missing name becomes an empty
                // string.
                var select_de = Request["select_de"].ConvertToInt();
                string select_uname = (Request["select_uname"] ?? "").Trim();
                IQueryable<R_User_Depart> user_s = null;
                // Wage rows of every user for this type and span; the join below narrows them to
                // the users chosen in user_s.
                var user_w = User_WageService.LoadEntities(uw => uw.WageType == type && uw.WageYear * 100 + uw.WageMonth >= startKey && uw.WageYear * 100 + uw.WageMonth <= endKey).OrderBy(uw => uw.WageMonth);
                //未选择单位
                if (select_de == 0)
                {
                    // Contains becomes a SQL substring match, so any user whose name includes
                    // select_uname is kept; ud.id != 0 is part of all four filters here.
                    if (select_uname != "")
                        user_s = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.UserName.Contains(select_uname));
                    else
                        user_s = User_DepartService.LoadEntities(ud => ud.id != 0);
                }
                else
                {
                    //已选择单位
                    if (select_uname != "")
                        user_s = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de && ud.UserName.Contains(select_uname));
                    else
                        user_s = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de);
                }
                // Inner join on user id: users without wage rows in the span drop out, wage rows
                // of unselected users drop out, and a user with several months gives one row per
                // month.
                var result = user_s.Join(user_w, ud => ud.id, uw => uw.UserID, (ud, uw) => new
                {
                    UserID = ud.id,
                    WageID = uw.id,
                    UserCode = ud.UserCode,
                    UserName = ud.UserName,
                    WageMonth = uw.WageMonth,
                    WageYear = uw.WageYear,
                    ImportTime = uw.ImportTime,
                    DepartName= ud.DepartName,

                    Wage1 = uw.Wage1,
                    Wage2 = uw.Wage2,
                    Wage3 = uw.Wage3,
                    Wage4 = uw.Wage4,
                    Wage5 = uw.Wage5,
                    Wage6 = uw.Wage6,
                    Wage7 = uw.Wage7,
                    Wage8 = uw.Wage8,
                    Wage9 = uw.Wage9,
                    Wage10 = uw.Wage10,
                    Wage11 = uw.Wage11,
                    Wage12 = uw.Wage12,
                    Wage13 = uw.Wage13,
                    Wage14 = uw.Wage14,
                    Wage15 = uw.Wage15,
                    Wage16 = uw.Wage16,
                    Wage17 = uw.Wage17,
                    Wage18 = uw.Wage18,
                    Wage19 = uw.Wage19,
                    Wage20 = uw.Wage20,
                    Wage21 = uw.Wage21,
                    Wage22 = uw.Wage22,
                    Wage23 = uw.Wage23,
                    Wage24 = uw.Wage24,
                    Wage25 = uw.Wage25,
                    Wage26 = uw.Wage26,
                    Wage27 = uw.Wage27,
                    Wage28 = uw.Wage28,
                    Wage29 = uw.Wage29,
                    Wage30 = uw.Wage30,
                    Wage31 = uw.Wage31,
                    Wage32 = uw.Wage32,
                    Wage33 = uw.Wage33,
                    Wage34 = uw.Wage34,
                    Wage35 = uw.Wage35,
                    Wage36 = uw.Wage36,
                    Wage37 = uw.Wage37,
                    Wage38 = uw.Wage38,
                    Wage39 = uw.Wage39,
                    Wage40 = uw.Wage40,
                    Wmark = uw.Wmark
                });
                return Json(result);
            }
            //只查询开始日期所在月份
            if (endYear == 0)
            {
                //前台没有选择单位信息
                if (Request["select_de"] == null && Request["select_uname"] == null)
                {
                    // Reached when endYear is 0, such as an empty endDate or one whose year part
                    // is not a number; only rows of exactly the start year and month match.
                    var lists = User_WageService.LoadEntities(u => u.UserID == LoginUser.id && u.WageType == type && u.WageYear == startYear && u.WageMonth == startMonth).OrderByDescending(u => u.WageMonth);
                    return Json(lists);
                }
                var select_de = Request["select_de"].ConvertToInt();
                string select_uname = (Request["select_uname"] ?? "").Trim();
                IQueryable<R_User_Depart> user_s = null;
                var user_w = User_WageService.LoadEntities(uw => uw.WageType == type && uw.WageYear == startYear && uw.WageMonth == startMonth).OrderBy(uw => uw.WageMonth);
                //未选择单位
                if (select_de == 0)
                {
                    if (select_uname != "")
                        user_s = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.UserName.Contains(select_uname));
                    else
                        user_s = User_DepartService.LoadEntities(ud => ud.id != 0);
                }
                else
                {
                    //已选择单位
                    if (select_uname != "")
                        user_s = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de && ud.UserName.Contains(select_uname));
                    else
                        user_s = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de);
                }
                // Same projection as the span branch, so a field added to or removed from the
                // result must change in both places.
                var result = user_s.Join(user_w, ud => ud.id, uw => uw.UserID, (ud, uw) => new
                {
                    UserID = ud.id,
                    WageID = uw.id,
                    UserCode = ud.UserCode,
                    UserName = ud.UserName,
                    WageMonth = uw.WageMonth,
                    WageYear = uw.WageYear,
                    ImportTime = uw.ImportTime,
                    DepartName = ud.DepartName,

                    Wage1 = uw.Wage1,
                    Wage2 = uw.Wage2,
                    Wage3 = uw.Wage3,
                    Wage4 = uw.Wage4,
                    Wage5 = uw.Wage5,
                    Wage6 = uw.Wage6,
                    Wage7 = uw.Wage7,
                    Wage8 = uw.Wage8,
                    Wage9 = uw.Wage9,
                    Wage10 = uw.Wage10,
                    Wage11 = uw.Wage11,
                    Wage12 = uw.Wage12,
                    Wage13 = uw.Wage13,
                    Wage14 = uw.Wage14,
                    Wage15 = uw.Wage15,
                    Wage16 = uw.Wage16,
                    Wage17 = uw.Wage17,
                    Wage18 = uw.Wage18,
                    Wage19 = uw.Wage19,
                    Wage20 = uw.Wage20,
                    Wage21 = uw.Wage21,
                    Wage22 = uw.Wage22,
                    Wage23 = uw.Wage23,
                    Wage24 = uw.Wage24,
                    Wage25 = uw.Wage25,
                    Wage26 = uw.Wage26,
                    Wage27 = uw.Wage27,
                    Wage28 = uw.Wage28,
                    Wage29 = uw.Wage29,
                    Wage30 = uw.Wage30,
                    Wage31 = uw.Wage31,
                    Wage32 = uw.Wage32,
                    Wage33 = uw.Wage33,
                    Wage34 = uw.Wage34,
                    Wage35 = uw.Wage35,
                    Wage36 = uw.Wage36,
                    Wage37 = uw.Wage37,
                    Wage38 = uw.Wage38,
                    Wage39 = uw.Wage39,
                    Wage40 = uw.Wage40,
                    Wmark = uw.Wmark
                });
                return Json(result);
            }
            // Reached when the end key is below the start key, or when the end has a nonzero year
            // but a month that parses to 0; e.g. start month 5 and end month 3 of one year end
            // here.
            MsgModel.Statu = "error";
            MsgModel.Msg = "日期区间不正确，结束日期必须大于等于开始日期";
            return Json(MsgModel);
        }
        #endregion

      
    }

}
