/*
 * Fills the employee dropdown on a page's first load with the employees a service client returns
 * for the logged-in year. Page_Load calls EmployeeDropdownBind only on the first request. That
 * method gets an access token built from session values by GetAccessTokenStatic, searches the
 * whole session year, and adds one item per returned row, with session settings shaping each
 * item's text. A blank item then goes first.
 */
using CustomDropDown;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.EmployeeService;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_EmployeeNo : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region Controls Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only when not a postback keeps a postback from clearing and reloading the
            // items.
            if (!IsPostBack)
            {
                EmployeeDropdownBind();
            }
        }        

        #endregion

        #region Dropdown Bind

        public void EmployeeDropdownBind()
        {
            AccessTokenDB enty = GetAccessTokenStatic();
            EmployeeBALClient objEmployeeBALClient = new EmployeeBALClient();
            EmployeeSearchParam SearchParam = new EmployeeSearchParam();
            SearchParam.Year = Lorrerex.WebUtil.LoginSession.Year;
            SearchParam.XQuery = EPayrollSession.XQuery;
            SearchParam.UQuery = Adapters.EMSGlobal.UserQuery();
            // The year must parse as an integer, or int.Parse throws. For year 2024 the start is
            // 2024-01-01. The end is 2024-12-01 plus one month (2025-01-01) minus one day, giving
            // 2024-12-31.
            SearchParam.StartDate = new DateTime(int.Parse(SearchParam.Year), int.Parse("01"), 1);
            SearchParam.EndDate = new DateTime(int.Parse(SearchParam.Year), int.Parse("12"), 1).AddMonths(1).AddDays(-1);

            DataTable dtEmp = new DataTable();
            DataSet ds = objEmployeeBALClient.LoadEmployeeForAutoCompleteDataSet(SearchParam, enty);
            // The list is cleared before the null check, so a null dataset leaves it empty, with
            // no blank item.
            ddlEmployeeID.Items.Clear();
            if (ds == null)
                return;
            if (ds.Tables.Count > 0 && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                dtEmp = ds.Tables[0];
                string employee = string.Empty;
                foreach (DataRow dr in dtEmp.Rows)
                {
                    // Setting "1" gives "NAME [NO]" and "2" gives the name alone. Any other value
                    // gives "NO [NAME]". The item value is the employee number in every case.
                    if (EPayrollSession.EmployeeDisplaySequence == "1")
                        employee = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMP_NO"].ToString().Trim() + "]";
                    else if (EPayrollSession.EmployeeDisplaySequence == "2")
                        employee = dr["EMP_NAME"].ToString().Trim();
                    else
                        employee = dr["EMP_NO"].ToString().Trim() + " [" + dr["EMP_NAME"].ToString().Trim() + "]";

                    string value = dr["EMP_NO"].ToString().Trim();

                    // Text is upper-cased unless this setting is "1".
                    if (EPayrollSession.IsNotAutoUpperCase != "1")
                        employee = employee.ToUpper();
                    ddlEmployeeID.Items.Add(new ListItem(employee, value));
                }

                // The blank first entry is added only when at least one row was returned.
                ddlEmployeeID.Items.Insert(0, new ListItem("", ""));
            }

            ds = null;
            dtEmp = null;
        }

        /// <summary>
        /// Builds the token for the service call from the session's server, company, user and
        /// encryption flag.
        /// </summary>
        protected AccessTokenDB GetAccessTokenStatic()
        {
            AccessTokenDB enty = new AccessTokenDB();
            enty.SqlServer = EPayrollSession.SqlServerName;
            enty.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            enty.User = EPayrollSession.Empno;
            enty.IsEncrypt = EPayrollSession.IsEncrypt;
            return enty;
        }

        #endregion
    }
}
