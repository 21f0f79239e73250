/*
 * Serves a family of wage pages with one two-step pattern: a GET request to any action gets the
 * shared base page, and any other method renders that action's own view after filling ViewData.
 * That data is the wage project rows of one Type code, ordered by id, under "Wage_ProList". The
 * department and project pages also add every department with a nonzero id under "DepartinfoList".
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using WelvaNo.IBLL;
using WelvaNo.Model;
using WelvaNo.Common;

namespace WelvaNo.Web.Controllers
{
    public partial class WageController : BaseController
    {
        private MessageModel MsgModel { get; set; }

        private IWage_ProContrastService Wage_ProContrastService { get; set; }
        private IUserInfoService UserInfoService { get; set; }
        private IWageService WageService { get; set; }
        private IR_User_WageService User_WageService { get; set; }
        private IDepartmentService DepartmentService { get; set; }
        private IR_User_DepartService User_DepartService { get; set; }
       
        public ActionResult PersonWage()
        {
            // The comparison ignores case, so "GET" and "get" both match; every other method, such
            // as POST, falls through to the data-loading branch.
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            // ToList runs the query here, so the view gets a finished list. This page uses Type 1,
            // as do the department, project and AnnSaSum pages.
            ViewData["Wage_ProList"] = Wage_ProContrastService.LoadEntities(w => w.Type == 1).OrderBy(w => w.id).ToList();
            return View();
        }

        


        public ActionResult AgencyWage()
        {
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            // Type 3 here and Type 4 in RetiredWage select different wage project sets from the
            // same service.
            ViewData["Wage_ProList"] = Wage_ProContrastService.LoadEntities(w => w.Type == 3).OrderBy(w => w.id).ToList();
            return View();
        }

        public ActionResult RetiredWage()
        {
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            ViewData["Wage_ProList"] = Wage_ProContrastService.LoadEntities(w => w.Type == 4).OrderBy(w => w.id).ToList();
            return View();
        }

        public ActionResult DepartWage()
        {
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            // The filter d.id != 0 drops any department row with id 0. This list is not sorted, so
            // it keeps the order the service returns.
            ViewData["DepartinfoList"] = DepartmentService.LoadEntities(d => d.id != 0).ToList();
            ViewData["Wage_ProList"] = Wage_ProContrastService.LoadEntities(w => w.Type == 1).OrderBy(w => w.id).ToList();
            return View();
        }

        public ActionResult ProjectWage()
        {
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            ViewData["Wage_ProList"] = Wage_ProContrastService.LoadEntities(w => w.Type == 1).OrderBy(w => w.id).ToList();
            ViewData["DepartinfoList"] = DepartmentService.LoadEntities(d => d.id != 0).ToList();
            return View();
        }

        public ActionResult AnnSaSumWage()
        {
            if (Request.HttpMethod.Equals("get", StringComparison.OrdinalIgnoreCase))
            {
                return View("~/Views/Base/Base.cshtml");
            }
            ViewData["Wage_ProList"] = Wage_ProContrastService.LoadEntities(w => w.Type == 1).OrderBy(w => w.id).ToList();
            return View();
        }
    }
}
