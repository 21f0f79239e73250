/*
 * Sums one wage column of type-1 wage records over a year-month range, or over a single month, and
 * returns the total as JSON through MsgModel. The request supplies start and end dates as
 * year-month text, the column name in Project_type, and optional department and user-name filters.
 * The column is read by reflection on each matched record. When either filter key is present,
 * user-department rows are inner-joined to the wage rows by user id, and each joined row is copied
 * into a Wage before summing. A null column value, a bad start format, a zero year or month, or an
 * invalid range ends with Statu set to error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using WelvaNo.Common;
using WelvaNo.Model;

namespace WelvaNo.Web.Controllers
{
    public partial class WageController : BaseController
    {
        /// <summary>
        /// Every path writes Statu into MsgModel and returns MsgModel as JSON. On success or on a
        /// date error Msg is also set, but on a null column value only Statu changes, so Msg keeps
        /// whatever it already held.
        /// </summary>
        public ActionResult SearchProjectWage()
        {
            // Only wage records whose WageType equals this value are queried, in all four query
            // paths below.
            int type = 1;
            string startDate = Request["startDate"];
            string endDate = Request["endDate"];
            // Dates are expected as year-month, so a valid value splits into exactly two parts on
            // the hyphen. An empty end date yields one part, which leaves the end year and month
            // at zero.
            string[] startParts = startDate.Split('-');
            string[] endParts = endDate.Split('-');
            // Project_type names the property read from each record, such as Wage3. It must exist
            // on the record type that the chosen branch reflects over.
            string projectType = Request["Project_type"];
            if (startParts.Length == 2)
            {
                int startYear = SerializeHelper.ConvertToInt(startParts[0]);
                int startMonth = SerializeHelper.ConvertToInt(startParts[1]);
                // End year and month stay zero when the end date is not two parts, and a zero end
                // year later selects the single-month path.
                int endYear = 0;
                int endMonth = 0;
                if (endParts.Length == 2)
                {
                    endYear = SerializeHelper.ConvertToInt(endParts[0]);
                    endMonth = SerializeHelper.ConvertToInt(endParts[1]);
                }
                // A zero year or month in the start date rejects the request with the
                // numeric-format message.
                if (startMonth != 0 && startYear != 0)
                {
                    decimal total = 0;
                    // Year and month are packed as year*100+month so they compare as one number.
                    // Start year 1 month 11 gives 111 and end year 2 month 2 gives 202; since 202
                    // >= 111, a range crossing the year is accepted. An end month of zero never
                    // forms a range.
                    if (endYear * 100 + endMonth >= startYear * 100 + startMonth && endMonth != 0)
                    {
                        // The unfiltered sum runs only when neither filter key is sent at all.
                        // Sending either key, even with an empty value, takes the filtered join
                        // below.
                        if (Request["select_de"] == null && Request["select_uname"] == null)
                        {
                            // Covers every user's records whose packed year-month lies inclusively
                            // between the two bounds, not just the logged-in user's records.
                            IOrderedQueryable<R_User_Wage> rangeWages = User_WageService.LoadEntities(uw => uw.WageType == type && uw.WageYear * 100 + uw.WageMonth >= startYear * 100 + startMonth && uw.WageYear * 100 + uw.WageMonth <= endYear * 100 + endMonth).OrderBy(uw => uw.WageMonth);
                            foreach (R_User_Wage userWage in rangeWages)
                            {
                                // Reflection reads the column named by Project_type from the
                                // R_User_Wage record.
                                object value = userWage.GetType().GetProperty(projectType).GetValue(userWage);
                                // A null column aborts the whole sum and returns error, and the
                                // partial total is discarded.
                                if (value == null)
                                {
                                    MsgModel.Statu = "error";
                                    return Json(MsgModel);
                                }
                                // Each value is converted through its string form and added, so
                                // the total is the column summed over all records in range.
                                total += SerializeHelper.ConvertToDecimal(value.ToString());
                            }
                            MsgModel.Statu = "ok";
                            // The total goes back as text in Msg; for example, records holding 100
                            // and 250.5 give 350.5, formatted by the current culture.
                            MsgModel.Msg = total.ToString();
                            return Json(MsgModel);
                        }

                        // A select_de of zero means no department filter. select_uname is trimmed,
                        // and an empty value means no name filter.
                        int select_de = SerializeHelper.ConvertToInt(Request["select_de"]);
                        string select_uname = (Request["select_uname"] ?? "").Trim();
                        IQueryable<R_User_Depart> departs = null;
                        // This is the same inclusive range query as the unfiltered branch. It
                        // stays a query and only runs when the join below is enumerated.
                        IOrderedQueryable<R_User_Wage> wages = User_WageService.LoadEntities(uw => uw.WageType == type && uw.WageYear * 100 + uw.WageMonth >= startYear * 100 + startMonth && uw.WageYear * 100 + uw.WageMonth <= endYear * 100 + endMonth).OrderBy(uw => uw.WageMonth);
                        // Four filter combinations choose the department query, and every one of
                        // them excludes rows whose id is 0.
                        if (select_de == 0)
                        {
                            if (select_uname != "")
                            {
                                // The name filter is a substring match on UserName across all
                                // departments.
                                departs = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.UserName.Contains(select_uname));
                            }
                            else
                            {
                                departs = User_DepartService.LoadEntities(ud => ud.id != 0);
                            }
                        }
                        else if (select_uname != "")
                        {
                            // Both the department id and the name substring must match.
                            departs = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de && ud.UserName.Contains(select_uname));
                        }
                        else
                        {
                            departs = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de);
                        }

                        // Inner join on the user-department id and the wage record's UserID. Users
                        // with no wage record in range add nothing. A user with several records,
                        // or an id on several department rows, contributes once per matched pair.
                        // Only the 40 wage columns are selected.
                        var joined = from ud in departs
                                     join uw in wages on ud.id equals uw.UserID
                                     select new
                                     {
                                         uw.Wage1, uw.Wage2, uw.Wage3, uw.Wage4, uw.Wage5, uw.Wage6, uw.Wage7, uw.Wage8, uw.Wage9, uw.Wage10,
                                         uw.Wage11, uw.Wage12, uw.Wage13, uw.Wage14, uw.Wage15, uw.Wage16, uw.Wage17, uw.Wage18, uw.Wage19, uw.Wage20,
                                         uw.Wage21, uw.Wage22, uw.Wage23, uw.Wage24, uw.Wage25, uw.Wage26, uw.Wage27, uw.Wage28, uw.Wage29, uw.Wage30,
                                         uw.Wage31, uw.Wage32, uw.Wage33, uw.Wage34, uw.Wage35, uw.Wage36, uw.Wage37, uw.Wage38, uw.Wage39, uw.Wage40
                                     };
                        // Joined rows are copied into Wage objects field by field. In this branch
                        // Project_type must name a Wage property, and only Wage1 to Wage40 carry
                        // data from the records.
                        List<Wage> wageList = new List<Wage>();
                        foreach (var item in joined)
                        {
                            wageList.Add(new Wage
                            {
                                Wage1 = item.Wage1, Wage2 = item.Wage2, Wage3 = item.Wage3, Wage4 = item.Wage4, Wage5 = item.Wage5,
                                Wage6 = item.Wage6, Wage7 = item.Wage7, Wage8 = item.Wage8, Wage9 = item.Wage9, Wage10 = item.Wage10,
                                Wage11 = item.Wage11, Wage12 = item.Wage12, Wage13 = item.Wage13, Wage14 = item.Wage14, Wage15 = item.Wage15,
                                Wage16 = item.Wage16, Wage17 = item.Wage17, Wage18 = item.Wage18, Wage19 = item.Wage19, Wage20 = item.Wage20,
                                Wage21 = item.Wage21, Wage22 = item.Wage22, Wage23 = item.Wage23, Wage24 = item.Wage24, Wage25 = item.Wage25,
                                Wage26 = item.Wage26, Wage27 = item.Wage27, Wage28 = item.Wage28, Wage29 = item.Wage29, Wage30 = item.Wage30,
                                Wage31 = item.Wage31, Wage32 = item.Wage32, Wage33 = item.Wage33, Wage34 = item.Wage34, Wage35 = item.Wage35,
                                Wage36 = item.Wage36, Wage37 = item.Wage37, Wage38 = item.Wage38, Wage39 = item.Wage39, Wage40 = item.Wage40
                            });
                        }
                        // Summing mirrors the unfiltered loop but reads the column from Wage
                        // instead of R_User_Wage. A null column still aborts with error.
                        foreach (Wage wage in wageList)
                        {
                            object value = wage.GetType().GetProperty(projectType).GetValue(wage);
                            if (value == null)
                            {
                                MsgModel.Statu = "error";
                                return Json(MsgModel);
                            }
                            total += SerializeHelper.ConvertToDecimal(value.ToString());
                        }
                        MsgModel.Statu = "ok";
                        MsgModel.Msg = total.ToString();
                        return Json(MsgModel);
                    }
                    // Reached when the end does not form a valid range. An end year of zero, from
                    // a missing or empty end date, means a single-month query on the start month.
                    // Any other end value falls through to the range error.
                    if (endYear == 0)
                    {
                        // Uses the same filter-key test as the range path.
                        if (Request["select_de"] == null && Request["select_uname"] == null)
                        {
                            // Unlike the range path, the unfiltered single-month sum covers only
                            // the logged-in user's records for the start year and month.
                            IOrderedQueryable<R_User_Wage> ownWages = User_WageService.LoadEntities(uw => uw.UserID == LoginUser.id && uw.WageType == type && uw.WageYear == startYear && uw.WageMonth == startMonth).OrderByDescending(uw => uw.WageMonth);
                            foreach (R_User_Wage userWage in ownWages)
                            {
                                object value = userWage.GetType().GetProperty(projectType).GetValue(userWage);
                                if (value == null)
                                {
                                    MsgModel.Statu = "error";
                                    return Json(MsgModel);
                                }
                                total += SerializeHelper.ConvertToDecimal(value.ToString());
                            }
                            MsgModel.Statu = "ok";
                            MsgModel.Msg = total.ToString();
                            return Json(MsgModel);
                        }

                        // The filtered single-month sum builds the same department queries and
                        // join as the range path. It matches wage records of the start month only,
                        // across all users the filters admit.
                        int select_de = SerializeHelper.ConvertToInt(Request["select_de"]);
                        string select_uname = (Request["select_uname"] ?? "").Trim();
                        IQueryable<R_User_Depart> departs = null;
                        // Both bounds are the start year and month, so this selects exactly one
                        // month.
                        IOrderedQueryable<R_User_Wage> wages = User_WageService.LoadEntities(uw => uw.WageType == type && uw.WageYear == startYear && uw.WageMonth == startMonth).OrderBy(uw => uw.WageMonth);
                        if (select_de == 0)
                        {
                            if (select_uname != "")
                            {
                                departs = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.UserName.Contains(select_uname));
                            }
                            else
                            {
                                departs = User_DepartService.LoadEntities(ud => ud.id != 0);
                            }
                        }
                        else if (select_uname != "")
                        {
                            departs = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de && ud.UserName.Contains(select_uname));
                        }
                        else
                        {
                            departs = User_DepartService.LoadEntities(ud => ud.id != 0 && ud.DepartID == select_de);
                        }

                        var joined = from ud in departs
                                     join uw in wages on ud.id equals uw.UserID
                                     select new
                                     {
                                         uw.Wage1, uw.Wage2, uw.Wage3, uw.Wage4, uw.Wage5, uw.Wage6, uw.Wage7, uw.Wage8, uw.Wage9, uw.Wage10,
                                         uw.Wage11, uw.Wage12, uw.Wage13, uw.Wage14, uw.Wage15, uw.Wage16, uw.Wage17, uw.Wage18, uw.Wage19, uw.Wage20,
                                         uw.Wage21, uw.Wage22, uw.Wage23, uw.Wage24, uw.Wage25, uw.Wage26, uw.Wage27, uw.Wage28, uw.Wage29, uw.Wage30,
                                         uw.Wage31, uw.Wage32, uw.Wage33, uw.Wage34, uw.Wage35, uw.Wage36, uw.Wage37, uw.Wage38, uw.Wage39, uw.Wage40
                                     };
                        List<Wage> wageList = new List<Wage>();
                        foreach (var item in joined)
                        {
                            wageList.Add(new Wage
                            {
                                Wage1 = item.Wage1, Wage2 = item.Wage2, Wage3 = item.Wage3, Wage4 = item.Wage4, Wage5 = item.Wage5,
                                Wage6 = item.Wage6, Wage7 = item.Wage7, Wage8 = item.Wage8, Wage9 = item.Wage9, Wage10 = item.Wage10,
                                Wage11 = item.Wage11, Wage12 = item.Wage12, Wage13 = item.Wage13, Wage14 = item.Wage14, Wage15 = item.Wage15,
                                Wage16 = item.Wage16, Wage17 = item.Wage17, Wage18 = item.Wage18, Wage19 = item.Wage19, Wage20 = item.Wage20,
                                Wage21 = item.Wage21, Wage22 = item.Wage22, Wage23 = item.Wage23, Wage24 = item.Wage24, Wage25 = item.Wage25,
                                Wage26 = item.Wage26, Wage27 = item.Wage27, Wage28 = item.Wage28, Wage29 = item.Wage29, Wage30 = item.Wage30,
                                Wage31 = item.Wage31, Wage32 = item.Wage32, Wage33 = item.Wage33, Wage34 = item.Wage34, Wage35 = item.Wage35,
                                Wage36 = item.Wage36, Wage37 = item.Wage37, Wage38 = item.Wage38, Wage39 = item.Wage39, Wage40 = item.Wage40
                            });
                        }
                        // A null column aborts with error; otherwise the summed total is returned
                        // as in the range path.
                        foreach (Wage wage in wageList)
                        {
                            object value = wage.GetType().GetProperty(projectType).GetValue(wage);
                            if (value == null)
                            {
                                MsgModel.Statu = "error";
                                return Json(MsgModel);
                            }
                            total += SerializeHelper.ConvertToDecimal(value.ToString());
                        }
                        MsgModel.Statu = "ok";
                        MsgModel.Msg = total.ToString();
                        return Json(MsgModel);
                    }
                    // An end date with a nonzero year that is earlier than the start, or whose
                    // month is zero, ends here with the range-order message.
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "日期区间不正确，结束日期必须大于等于开始日期";
                }
                else
                {
                    MsgModel.Statu = "error";
                    MsgModel.Msg = "日期年月不是正确的数字";
                }
            }
            else
            {
                // A start date that does not split into exactly a year and a month gets the format
                // message, and the end date is not examined.
                MsgModel.Statu = "error";
                MsgModel.Msg = "日期格式错误：年-月";
            }
            // This is the shared exit for the three date errors; the success and null-column paths
            // have already returned.
            return Json(MsgModel);
        }
    }
}
