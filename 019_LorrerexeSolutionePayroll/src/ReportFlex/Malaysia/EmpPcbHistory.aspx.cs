/*
 * Serves a page for viewing and editing an employee's records through the EmpPcbEntry service. On
 * first load, Page_Load shows or hides the foreigner-tax controls and the resignation and
 * last-payment cells based on the login country. The static web methods are called from client
 * script. ddlEmpNo_DataBind fills the employee list, and gv_DataBind fetches records. Save and
 * delete pass the client's parameter dictionary straight to the service. gv_DataBind writes
 * EPayrollSession.SelectedEmpNo and ddlEmpNo_DataBind reads it, so the last employee queried is
 * preselected the next time the list loads. Each method builds its own AccessTokenDB from the
 * current session values.
 */
#region Namespace

using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CustomDropDown;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.eSolution.ePayroll.EmpPcbEntryService;

#endregion

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class EmpPcbHistory : EPayrollBasePage
    {
        #region "Event"

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the IsPostBack check, so the access-right call happens on every request,
            // not only the first load.
            AccessRight("7060", hdnAccessRight);
            if (!IsPostBack)
            {
                // Exact, case-sensitive comparison. Any other value, including null, takes the
                // else branch, which hides the two date cells and leaves the foreigner-tax
                // controls at their markup visibility.
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    chkForeignerTax.Visible = false;
                    lblForeignerTax.Visible = false;
                    chkForeignerTaxCol.Visible = false;
                    tdResignationDate.Visible = true;
                    tdLastPaymentDate.Visible = true;
                }
                else
                {
                    tdResignationDate.Visible = false;
                    tdLastPaymentDate.Visible = false;
                }
            }
        }

        [WebMethod]
        public static List<EMPCODELIST> ddlEmpNo_DataBind()
        {
            // Stays empty when the session has no selection, so the loop marks nothing selected
            // unless a returned EMP_NO is itself empty.
            var empCodeSelect = string.Empty;
            if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo))
                empCodeSelect = EPayrollSession.SelectedEmpNo;

            var token = new AccessTokenDB
            {
                SqlServer = EPayrollSession.SqlServerName,
                CompanyKey = Lorrerex.WebUtil.LoginSession.Company,
                User = EPayrollSession.Empno,
                IsEncrypt = EPayrollSession.IsEncrypt,
                LoginCountry = EPayrollSession.Country,
                LoginProfile = EPayrollSession.sProfileID,
                DefaultCompany = EPayrollSession.sCompanyCode
            };

            // The range covers the whole login year. For Year "2014", StartDate is 2014-01-01, and
            // EndDate is 2014-12-01 plus one month minus one day, which is 2014-12-31. A
            // non-numeric Year makes Int32.Parse throw FormatException.
            var paramSearch = new EmployeeSearchParam
            {
                Year = Lorrerex.WebUtil.LoginSession.Year,
                XQuery = EPayrollSession.XQuery,
                UQuery = EMSGlobal.UserQuery(),
                StartDate = new DateTime(Int32.Parse(Lorrerex.WebUtil.LoginSession.Year), Int32.Parse("01"), 1),
                EndDate = new DateTime(Int32.Parse(Lorrerex.WebUtil.LoginSession.Year), Int32.Parse("12"), 1).AddMonths(1).AddDays(-1),
                WithDesc = true
            };
            IEmployeeBAL service = new EmployeeBALClient();
            var result = service.LoadEmployeeForAutoComplete(paramSearch, token);

            List<EMPCODELIST> lst = new List<EMPCODELIST>();
            // Keeps the service's order. isSelected is true only where EMP_NO equals the session
            // selection by ordinal comparison, so duplicate numbers would all be flagged.
            for (int i = 0; i < result.Count; i++)
            {
                EMPCODELIST em = new EMPCODELIST();
                em.EMPNO = result[i].EMP_NO;
                em.EMPNAME = result[i].EMP_NAME;
                if (result[i].EMP_NO == empCodeSelect)
                {
                    em.isSelected = true;
                }
                else
                {
                    em.isSelected = false;
                }
                lst.Add(em);
            }
            return lst;
        }

        [WebMethod]
        public static string gv_DataBind(Dictionary<string, object> param)
        {
            var token = new AccessTokenDB
            {
                SqlServer = EPayrollSession.SqlServerName,
                CompanyKey = Lorrerex.WebUtil.LoginSession.Company,
                User = EPayrollSession.Empno,
                IsEncrypt = EPayrollSession.IsEncrypt,
                LoginCountry = EPayrollSession.Country,
                LoginProfile = EPayrollSession.sProfileID,
                DefaultCompany = EPayrollSession.sCompanyCode
            };
            IEmpPcbEntryBAL service = new EmpPcbEntryBALClient();
            // Stored before the fetch so the next ddlEmpNo_DataBind call preselects this employee.
            // A missing EMPCODE key throws KeyNotFoundException, and a null value throws
            // NullReferenceException.
            EPayrollSession.SelectedEmpNo = param["EMPCODE"].ToString();
            // These entries are added to the caller's dictionary before it goes to the service.
            // Dictionary.Add throws ArgumentException if the client already sent isHideWage or
            // wQuery.
            param.Add("isHideWage", EPayrollSession.sIsWageHIde);
            param.Add("wQuery", EPayrollSession.WQuery);

            // The service's string is returned to the client without change.
            return service.TaxCalF_Get(token, param);
        }

        [WebMethod]
        public static void btnSave_Click(Dictionary<string, object> param)
        {
            var token = new AccessTokenDB
            {
                SqlServer = EPayrollSession.SqlServerName,
                CompanyKey = Lorrerex.WebUtil.LoginSession.Company,
                User = EPayrollSession.Empno,
                IsEncrypt = EPayrollSession.IsEncrypt,
                LoginCountry = EPayrollSession.Country,
                LoginProfile = EPayrollSession.sProfileID,
                DefaultCompany = EPayrollSession.sCompanyCode
            };
            IEmpPcbEntryBAL service = new EmpPcbEntryBALClient();

            // Nothing is returned, so the client learns of failure only through an exception
            // thrown by the service call.
            service.TaxCalF_Save(token, param);
        }

        [WebMethod]
        public static int btnDeletePeriodZero_Click(Dictionary<string, object> param)
        {
            var token = new AccessTokenDB
            {
                SqlServer = EPayrollSession.SqlServerName,
                CompanyKey = Lorrerex.WebUtil.LoginSession.Company,
                User = EPayrollSession.Empno,
                IsEncrypt = EPayrollSession.IsEncrypt,
                LoginCountry = EPayrollSession.Country,
                LoginProfile = EPayrollSession.sProfileID,
                DefaultCompany = EPayrollSession.sCompanyCode
            };
            IEmpPcbEntryBAL service = new EmpPcbEntryBALClient();

            // The integer comes straight from the service; its meaning is set there, not here.
            return service.TaxCalF_Delete_ZeroPeriod(token, param);
        }

        protected void gridview_DataBind()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("EMPCODE", "20001010");
            param.Add("PERIOD1", "201400");
            param.Add("PERIOD2", "201412");
            param.Add("LoginPeriod", 201402);

            var token = new AccessTokenDB
            {
                SqlServer = EPayrollSession.SqlServerName,
                CompanyKey = Lorrerex.WebUtil.LoginSession.Company,
                User = EPayrollSession.Empno,
                IsEncrypt = EPayrollSession.IsEncrypt,
                LoginCountry = EPayrollSession.Country,
                LoginProfile = EPayrollSession.sProfileID,
                DefaultCompany = EPayrollSession.sCompanyCode
            };
            IEmpPcbEntryBAL service = new EmpPcbEntryBALClient();
        }
        #endregion

        /// <summary>
        /// Fields bound by ID to controls declared in the page markup.
        /// </summary>
        protected HtmlForm form1;
        protected Label lblTotalRecordCount;

        protected ePayrollDropDown ddlEmpNo;

        protected HtmlGenericControl chkForeignerTaxCol;
        protected HtmlTableCell lblForeignerTax;
        protected HtmlInputCheckBox chkForeignerTax;

        protected TextBox txtHiredDate;

        /// <summary>
        /// These cells and their text boxes are shown only when the login country is MALAYSIA;
        /// Page_Load sets this once on first load.
        /// </summary>
        protected HtmlTableCell tdResignationDate;
        protected TextBox txtResignationDate;
        protected HtmlTableCell tdLastPaymentDate;
        protected TextBox txtLastPaymentDate;

        protected HtmlInputHidden hdnAccessRight;
    }
}
