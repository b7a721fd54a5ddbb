/*
 * Backs a Malaysia PCB relief entry page. On first load it sets up controls by session country and
 * fills the pay-period list. Static web methods called from client script do the rest: each builds
 * an AccessTokenDB from session values and forwards a dictionary to the EmpPcbEntry service
 * client, which looks up refund codes, lists entries, and saves, updates or deletes them.
 * gv_DataBind writes the chosen employee into EPayrollSession.SelectedEmpNo, and ddlEmpNo_DataBind
 * reads that value to preselect the employee. CheckPeriodLocked asks PayrollRunAdapter whether the
 * period is locked and returns a JSON-shaped result string.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using CustomDropDown;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.EmpPcbEntryService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    /// <summary>
    /// Row shape returned by ddlEmpNo_SelectedIndexChanged; as a page-method result it is
    /// serialized to JSON with these property names as keys.
    /// </summary>
    public class Info
    {
        public string Code { get; set; }
        public string DocDate { get; set; }
        public string Period { get; set; }
        public double Amount { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>
    /// Holds a refund code, its description and its maximum refund, all kept as strings, so any
    /// numeric use of MaxRefund needs parsing first.
    /// </summary>
    public class RefundCodeItems
    {
        private string _RefundCode;
        private string _Description;
        private string _MaxRefund;

        public string RefundCode
        {
            get { return _RefundCode; }
            set { _RefundCode = value; }
        }
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        public string MaxRefund
        {
            get { return _MaxRefund; }
            set { _MaxRefund = value; }
        }
    }

    public partial class AdditionalEmpPcbRelief : EPayrollBasePage
    {
        /// <summary>
        /// AccessRight runs on every request, postbacks included, before the IsPostBack check, and
        /// writes its result into hdnAccessRight. The country test is an exact, case-sensitive
        /// match on "MALAYSIA". For Malaysia the foreigner-tax controls are hidden, the resignation
        /// and last-payment cells are shown, and remarks are read-only. Any other country hides the
        /// whole information table. The period list is bound only on first load, because view state
        /// keeps its items on postback and rebinding would duplicate them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            AccessRight("7040", this.hdnAccessRight);
            if (!IsPostBack)
            {
                if (EPayrollSession.Country == "MALAYSIA")
                {
                    chkForeignerTax.Visible = false;
                    lblForeignerTax.Visible = false;
                    tdResignationDate.Visible = true;
                    tdLastPaymentDate.Visible = true;
                    txtRemarks.Enabled = false;
                }
                else
                {
                    tdInformation.Visible = false;
                }

                ddlPayPeriod_DataBind();
            }
        }
        /// <summary>
        /// Builds 13 items for the login year: a "00" period followed by months 01 to 12. For year
        /// "2015" the values are 201500, 201501 … 201512. The item equal to LoginSession.Period is
        /// selected and that period is copied into hdnloginPeriod. If no item matches, nothing is
        /// selected and hdnloginPeriod keeps its prior text.
        /// </summary>
        private void ddlPayPeriod_DataBind()
        {
            string year = LoginSession.Year;
            ddlPayPeriod.Items.Add(new ListItem(year + "00", year + "00"));

            for (int i = 0; i < 12; i++)
            {
                // PadLeft keeps every month two characters wide: i = 0 gives "1", which becomes
                // "01", so the value is year + "01".
                ddlPayPeriod.Items.Add(new ListItem(year + (i + 1).ToString().PadLeft(2, '0'), year + (i + 1).ToString().PadLeft(2, '0')));
            }

            foreach (ListItem item in ddlPayPeriod.Items)
            {
                if (item.Value == LoginSession.Period)
                {
                    item.Selected = true;
                    hdnloginPeriod.Text = LoginSession.Period;
                }
            }
        }

        /// <summary>
        /// Returns the employees processed for the login period and cycle, filtered by the
        /// session's X, U and W query strings, with isSelected set on the employee last chosen in
        /// gv_DataBind.
        /// </summary>
        [WebMethod]
        public static List<EmployeeNN> ddlEmpNo_DataBind()
        {
            string strEMP_NO = string.Empty;
            if (!string.IsNullOrEmpty(EPayrollSession.SelectedEmpNo)) strEMP_NO = EPayrollSession.SelectedEmpNo;

            // Every page method here fills an AccessTokenDB the same way from EPayrollSession and
            // LoginSession, so the service calls run against the current user's server, company
            // and profile.
            AccessTokenDB _AccessTokenDB = new AccessTokenDB();
            _AccessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            _AccessTokenDB.CompanyKey = LoginSession.Company;
            _AccessTokenDB.User = EPayrollSession.Empno;
            _AccessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            _AccessTokenDB.LoginCountry = EPayrollSession.Country;
            _AccessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            _AccessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            SingaporePayEngineService.SingaporePayEngineBALClient _SingaporePayEngineBALClient = new SingaporePayEngineService.SingaporePayEngineBALClient();
            EmployeeQueryItem _EmployeeQueryItem = new EmployeeQueryItem();
            _EmployeeQueryItem.Period = LoginSession.Period;
            _EmployeeQueryItem.Cycle = LoginSession.Cycle;
            _EmployeeQueryItem.Xquery = EPayrollSession.XQuery;
            _EmployeeQueryItem.Uquery = EMSGlobal.UserQuery();
            _EmployeeQueryItem.Wquery = EPayrollSession.WQuery;
            // Only the first table of the returned DataSet is used.
            DataTable dt = _SingaporePayEngineBALClient.LoadProcessedEmpNoAndNameByPeriodAndCycle(_EmployeeQueryItem, _AccessTokenDB).Tables[0];

            List<EmployeeNN> _EmployeeNN = new List<EmployeeNN>();
            // An empty result still yields a one-element list holding a default EmployeeNN, so the
            // client always receives at least one entry.
            if (dt != null && dt.Rows.Count > 0)
            {
                _EmployeeNN = CollectionHelper.ConvertTo<EmployeeNN>(dt);
            }
            else
            {
                _EmployeeNN.Add(new EmployeeNN());
            }

            // Exactly the items whose EMP_NO equals the stored selection are flagged. When no
            // selection is stored, strEMP_NO is empty and only an item with an empty EMP_NO would
            // match.
            foreach (EmployeeNN item in _EmployeeNN)
            {
                if (item.EMP_NO == strEMP_NO)
                {
                    item.isSelected = true;
                }
                else
                {
                    item.isSelected = false;
                }
            }

            dt.Dispose();

            return _EmployeeNN;
        }

        [WebMethod]
        public static List<Info> ddlEmpNo_SelectedIndexChanged(string EMP_NO)
        {
            List<Info> li = new List<Info> 
            { 
                new Info { Code = "C100", DocDate = "20/12/2014", Period = "201011", Amount = 1000, Remark = "Everything" }
            };

            return li;
        }

        /// <summary>
        /// Passes the client's dictionary unchanged to PcbRef_Tbl_My_Get and returns the service's
        /// string result as-is.
        /// </summary>
        [WebMethod]
        public static string gvRefundCode_DataBind(Dictionary<string, object> param)
        {
            AccessTokenDB _AccessTokenDB = new AccessTokenDB();
            _AccessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            _AccessTokenDB.CompanyKey = LoginSession.Company;
            _AccessTokenDB.User = EPayrollSession.Empno;
            _AccessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            _AccessTokenDB.LoginCountry = EPayrollSession.Country;
            _AccessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            _AccessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            IEmpPcbEntryBAL _IEmpPcbEntryBAL = new EmpPcbEntryBALClient();
            return _IEmpPcbEntryBAL.PcbRef_Tbl_My_Get(_AccessTokenDB, param);
        }

        /// <summary>
        /// Same pass-through as gvRefundCode_DataBind, but calls the lookup by refund code.
        /// </summary>
        [WebMethod]
        public static string PcbRef_Tbl_My_Get_By_RefundCode(Dictionary<string, object> param)
        {
            AccessTokenDB _AccessTokenDB = new AccessTokenDB();
            _AccessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            _AccessTokenDB.CompanyKey = LoginSession.Company;
            _AccessTokenDB.User = EPayrollSession.Empno;
            _AccessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            _AccessTokenDB.LoginCountry = EPayrollSession.Country;
            _AccessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            _AccessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            IEmpPcbEntryBAL _IEmpPcbEntryBAL = new EmpPcbEntryBALClient();
            return _IEmpPcbEntryBAL.PcbRef_Tbl_My_Get_By_RefundCode(_AccessTokenDB, param);
        }

        /// <summary>
        /// Loads the tax-refund entries for one employee. The client must send an EMPCODE key,
        /// because the dictionary indexer throws KeyNotFoundException when it is missing.
        /// </summary>
        [WebMethod]
        public static string gv_DataBind(Dictionary<string, object> param)
        {
            AccessTokenDB _AccessTokenDB = new AccessTokenDB();
            _AccessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            _AccessTokenDB.CompanyKey = LoginSession.Company;
            _AccessTokenDB.User = EPayrollSession.Empno;
            _AccessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            _AccessTokenDB.LoginCountry = EPayrollSession.Country;
            _AccessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            _AccessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            IEmpPcbEntryBAL _IEmpPcbEntryBAL = new EmpPcbEntryBALClient();
            // Storing the employee code in session is what lets the next ddlEmpNo_DataBind call
            // preselect this employee.
            EPayrollSession.SelectedEmpNo = param["EMPCODE"].ToString();
            // Dictionary.Add throws ArgumentException if the client already sent a COUNTRY or
            // LoginPeriod key, so these two keys are reserved for the server.
            param.Add("COUNTRY", EPayrollSession.Country);
            param.Add("LoginPeriod", LoginSession.Period);
            return _IEmpPcbEntryBAL.Emp_TaxRef_My_Get(_AccessTokenDB, param);
        }

        /// <summary>
        /// Stamps the entry with the web server's local time and the logged-in user before saving.
        /// REFERENCE and REMARKS must be present and non-null, since ToString is called on them.
        /// </summary>
        [WebMethod]
        public static void Save(Dictionary<string, object> param)
        {
            AccessTokenDB _AccessTokenDB = new AccessTokenDB();
            DateTime serverTime = System.DateTime.Now;
            _AccessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            _AccessTokenDB.CompanyKey = LoginSession.Company;
            _AccessTokenDB.User = EPayrollSession.Empno;
            _AccessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            _AccessTokenDB.LoginCountry = EPayrollSession.Country;
            _AccessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            _AccessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            param["MODIFIED_DATE"] = serverTime;
            param["MODIFIED_BY"] = EPayrollSession.Empno;
            // Text is trimmed and then HTML-encoded before it is stored; for example " a<b " is
            // saved as "a&lt;b".
            param["REFERENCE"] = HttpUtility.HtmlEncode(param["REFERENCE"].ToString().Trim());
            param["REMARKS"] = HttpUtility.HtmlEncode(param["REMARKS"].ToString().Trim());

            IEmpPcbEntryBAL _IEmpPcbEntryBAL = new EmpPcbEntryBALClient();
            _IEmpPcbEntryBAL.Emp_TaxRef_My_Save(_AccessTokenDB, param);
        }

        /// <summary>
        /// Same stamping and encoding as Save, with REFUND_CODE also trimmed and encoded, so the
        /// client must send REFUND_CODE, REFERENCE and REMARKS.
        /// </summary>
        [WebMethod]
        public static void Update(Dictionary<string, object> param)
        {
            AccessTokenDB _AccessTokenDB = new AccessTokenDB();
            DateTime serverTime = System.DateTime.Now;
            _AccessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            _AccessTokenDB.CompanyKey = LoginSession.Company;
            _AccessTokenDB.User = EPayrollSession.Empno;
            _AccessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            _AccessTokenDB.LoginCountry = EPayrollSession.Country;
            _AccessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            _AccessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            param["MODIFIED_DATE"] = serverTime;
            param["MODIFIED_BY"] = EPayrollSession.Empno;
            param["REFUND_CODE"] = HttpUtility.HtmlEncode(param["REFUND_CODE"].ToString().Trim());
            param["REFERENCE"] = HttpUtility.HtmlEncode(param["REFERENCE"].ToString().Trim());
            param["REMARKS"] = HttpUtility.HtmlEncode(param["REMARKS"].ToString().Trim());

            IEmpPcbEntryBAL _IEmpPcbEntryBAL = new EmpPcbEntryBALClient();
            _IEmpPcbEntryBAL.Emp_TaxRef_My_Update(_AccessTokenDB, param);
        }

        /// <summary>
        /// Forwards the dictionary unchanged: no timestamp, user stamp or encoding is added before
        /// the delete.
        /// </summary>
        [WebMethod]
        public static void Delete(Dictionary<string, object> param)
        {
            AccessTokenDB _AccessTokenDB = new AccessTokenDB();
            _AccessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            _AccessTokenDB.CompanyKey = LoginSession.Company;
            _AccessTokenDB.User = EPayrollSession.Empno;
            _AccessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            _AccessTokenDB.LoginCountry = EPayrollSession.Country;
            _AccessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            _AccessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            IEmpPcbEntryBAL _IEmpPcbEntryBAL = new EmpPcbEntryBALClient();
            _IEmpPcbEntryBAL.Emp_TaxRef_My_Delete(_AccessTokenDB, param);
        }

        /// <summary>
        /// Reports whether the pay period is locked for an employee. The client must send PERIOD
        /// and EMPCODE, and the country and cycle come from session.
        /// </summary>
        [WebMethod]
        public static string CheckPeriodLocked(Dictionary<string, object> param)
        {
            AccessTokenDB _AccessTokenDB = new AccessTokenDB();
            _AccessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            _AccessTokenDB.CompanyKey = LoginSession.Company;
            _AccessTokenDB.User = EPayrollSession.Empno;
            _AccessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            _AccessTokenDB.LoginCountry = EPayrollSession.Country;
            _AccessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            _AccessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            PayrollRunAdapter _AdapterPayrollRun = new PayrollRunAdapter();
            // OpenDB must come before GetLockPeriodForEmployee, and both return branches close the
            // connection before returning.
            _AdapterPayrollRun.OpenDB();
            if (_AdapterPayrollRun.GetLockPeriodForEmployee(EPayrollSession.Country.ToString().Trim(), LoginSession.Cycle, param["PERIOD"].ToString(), param["EMPCODE"].ToString().Trim()))
            {
                _AdapterPayrollRun.CloseDB();
                // Result "1" marks a locked period and carries the message in Value; Result "0"
                // with an empty Value means the period is open.
                return @"[{""Result"":""1"",""Value"":""Pay Period is locked!""}]";
            }
            else
            {
                _AdapterPayrollRun.CloseDB();
                return @"[{""Result"":""0"",""Value"":""""}]";
            }
        }
    }
}
