/*
 * Maintains sunset package setups for the login period: lists them in a grid, deletes one by ID
 * and allowance code, and saves new or changed entries through a static page method called from
 * script. Page_Load sets the instance access token before any instance method uses it; the static
 * Save cannot reach that field, so it builds its own token from session values. Allowance codes
 * for the login year fill the allowance dropdown on the first request only.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.WebUtil;
using ePayrollHelper = Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_SunsetPackage : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Reassigned at the start of every request in Page_Load; AllownaceDataBaind, LoadData and
        /// Delete all depend on it.
        /// </summary>
        AccessToken accesstoken;
        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();

            if (!IsPostBack)
            {
                AllownaceDataBaind();
                LoadData();
            }
            JqueryConfirmDialog(85);

        }

        protected void AllownaceDataBaind()
        {
            Allowance objallowance = new Allowance();
            AllowanceBALClient client = new AllowanceBALClient();

            objallowance = new Allowance { Period = { Year = LoginSession.Year } };
            // Loads allowance codes for the session year; the list gets a blank first item even
            // when none are returned.
            DataTable dtables = client.LoadUniqueAllowanceCodeByYearAndRate(objallowance, accesstoken).Tables[0];
            if (dtables.Rows.Count > 0)
            {
                dtables.DefaultView.Sort = dtables.Columns[0].ColumnName + " ASC";
                dtables.Columns.Add("Show");
                // The display text joins the first three columns, so a row with values A, B and C
                // shows as "A - B - Criteria: C".
                dtables.Columns["Show"].Expression = dtables.Columns[0].ColumnName + " + ' - ' + " + dtables.Columns[1].ColumnName + " + ' - Criteria: ' + " + dtables.Columns[2].ColumnName;
                ddlAllowance.DataSource = dtables;
                ddlAllowance.DataBind();
            }
            ddlAllowance.Items.Insert(0, new ListItem("", ""));
        }

        protected void LoadData() //current only
        {
            try
            {
                Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient client = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
                FilterBy filter = new FilterBy();
                filter.Period.Value = LoginSession.Period;
                // Loads the sunset packages for the login period only and binds them to the grid.
                DataSet ds = client.LoadAllSunSetPackage(filter, accesstoken);
                gvSetup.DataSource = ds;
                gvSetup.DataBind();
                client.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes one package, matched by its ID and allowance code within the login period and
        /// cycle, then shows a delete success message.
        /// </summary>
        public void Delete(int ID, string AllowCode)
        {
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient client = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            Lorrerex.eSolution.ePayroll.BO.Sunset obj_sunset = new Lorrerex.eSolution.ePayroll.BO.Sunset();
            try
            {
                obj_sunset.Period.Value = LoginSession.Period;
                obj_sunset.Period.sCycle = LoginSession.Cycle;
                obj_sunset.ALLOW_CODE = AllowCode;
                obj_sunset.AUTOID = ID;
                client.DeleteSunSetPackage(obj_sunset, accesstoken);
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves one package from script; param must hold AUTOID, ALLOW, EMPTYPE, SCHEME, TIER, AMT
        /// and check.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string Save(Dictionary<string, object> param)
        {
            try
            {
                AccessToken accesstoken = new AccessToken();
                accesstoken.SqlServer = ePayrollHelper.EPayrollSession.SqlServerName;
                accesstoken.CompanyKey = LoginSession.Company;
                accesstoken.User.UserID = ePayrollHelper.EPayrollSession.Empno;
                accesstoken.IsEncrypt = ePayrollHelper.EPayrollSession.IsEncrypt;

                Sunset obj_sunset = new Sunset();
                ERROR_OBJ err_obj = new ERROR_OBJ();
                Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient client = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
                // IsCheck starts as "T", but the value passed in param["check"] below overwrites
                // it.
                obj_sunset.IsCheck = "T";
                obj_sunset.AUTOID = Convert.ToInt32(param["AUTOID"]);
                obj_sunset.ALLOW_CODE = param["ALLOW"].ToString();
                obj_sunset.EMPLOYMENT_TYPE = param["EMPTYPE"].ToString();
                obj_sunset.SCHEME = param["SCHEME"].ToString();
                obj_sunset.TIER = param["TIER"].ToString();
                obj_sunset.AMOUNT = Convert.ToDecimal(param["AMT"]);
                obj_sunset.IsCheck = param["check"].ToString();
                obj_sunset.Period.Value = LoginSession.Period;
                obj_sunset.Period.sCycle = LoginSession.Cycle;
                err_obj = client.SaveSunSetPackage(obj_sunset, accesstoken);
                // Returns "d" when the service reports a duplicate; otherwise AUTOID 0 means a new
                // entry, giving "s", and any other ID means an update, giving "u".
                if(err_obj.ERROR_MSG1== "duplicate")
                {
                    return "d";
                }
                if (obj_sunset.AUTOID == 0)
                    return "s";
                else
                    return "u";
               
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // An empty delete ID means no row was chosen, so an error is shown and nothing is
            // deleted.
            if (hfDeleteID.Value == string.Empty)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Delete fail.", false);
            }
            else
            {
                Delete(Convert.ToInt32(hfDeleteID.Value), hfAllowCode.Value);
                LoadData();
            }
        }

        /// <summary>
        /// As a Load handler, this reloads the grid whenever the button loads, not only when it is
        /// clicked.
        /// </summary>
        protected void btnLoadData_Load(object sender, EventArgs e)
        {
            LoadData();
        }
    }
    
}
