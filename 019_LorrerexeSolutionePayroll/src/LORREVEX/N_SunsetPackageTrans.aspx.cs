/*
 * Shows the sunset package transactions for the login period, filtered by department and
 * employment type, and lets the user generate, process or clear them. Page_Load fills the
 * department list and starts with Process and Clear off. Generate asks the employee service to
 * build the period's transactions and then reloads the grid. LoadSunsetPackage rebinds the grid
 * and sets the buttons from its row count. Process sends the ticked rows back with IsCheck "P".
 * Clear deletes every row shown. GetDetailsByID is a static page method that client script can
 * call for one package's details.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using CustomDropDown;
using System.Web.Services;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_SunsetPackageTrans : EPayrollBasePage
    {
        /// <summary>
        /// Rebuilt from the base page on each request in Page_Load, because page fields are not
        /// kept between postbacks; every service call below depends on it.
        /// </summary>
        BO.AccessToken accesstoken;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Must come before LoadCodeAndBindDropDown, which passes the token to the code
            // service.
            accesstoken = base.GetAccessToken();
            if (!IsPostBack)
            {
                LoadCodeAndBindDropDown();
                // Nothing is loaded on first display, so Process and Clear stay off until
                // LoadSunsetPackage finds rows.
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
            }
            // Called on every request, postbacks included, and not only on first load.
            LoadValidationDialog(350, false);
            JqueryConfirmDialog(85);
        }

        private void LoadCodeAndBindDropDown()
        {
            // Code
            BO.Code bocode = new BO.Code();
            // Asks only for active codes in category "DEP"; the first column of the result is read
            // as the code and the second as the description.
            bocode.Category.Code = "DEP";
            bocode.IsActive = 1;
            CodeService.CodeBALClient balcode = new CodeService.CodeBALClient();
            DataTable dt = balcode.LoadCodeandDescriptionbyCategoryandIsActive(bocode, accesstoken).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // Adds a computed column of the form description [code], so "Finance" with code
                // "FIN" shows as "Finance [FIN]". It is only added when rows came back.
                DataColumn dComputed = dt.Columns.Add("DESC_CODE");
                dComputed.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // Binding a DataTable goes through its DefaultView, so the list appears sorted by
                // description.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";

                ddlDepartment.DataSource = dt;
                ddlDepartment.DataBind();
            }

            // Both inserts go at index 0, so the final order is the blank item, then "--ALL--",
            // then the departments.
            ddlDepartment.Items.Insert(0, new ListItem("--ALL--", "ALL"));
            ddlDepartment.Items.Insert(0, new ListItem("", ""));

            // "ALL" is the default filter sent to the service by Generate and Load.
            ddlDepartment.SelectedValue = "ALL";
        }

        protected void GenerateSunsetPackage()
        {
            try
            {
                // Sunset calculation
                EmployeeService.EmployeeBALClient blemp = new EmployeeService.EmployeeBALClient();
                // The dates cover the whole login month: with Period "202402", FromDate is
                // 2024-02-01 and ToDate is that date plus one month minus one day, 2024-02-29.
                // ParseExact throws FormatException if Period plus "01" is not an eight-digit
                // yyyyMMdd date.
                BO.Sunset bosunset = new BO.Sunset()
                {
                    DEPARTMENT_CODE = ddlDepartment.SelectedValue,
                    EMPLOYMENT_TYPE = ddlEmploymentType.SelectedValue,
                    Period = { Value = Lorrerex.WebUtil.LoginSession.Period },
                    Query =
                    {
                        XQuery = EPayrollSession.XQuery,
                        UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery()
                    },
                    IsCheck = "F",
                    FromDate = DateTime.ParseExact(Lorrerex.WebUtil.LoginSession.Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture),
                    ToDate = DateTime.ParseExact(Lorrerex.WebUtil.LoginSession.Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(1).AddDays(-1),
                };

                blemp.GenerateSunsetTransaction(bosunset, accesstoken);

                // The message is shown before the reload, and the reload turns on Process and
                // Clear when the new rows exist.
                MsgBoxPayroll(Page, MessageIcon.Info, "Generated Successfully.");
                LoadSunsetPackage();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected void LoadSunsetPackage()
        {
            EmployeeService.EmployeeBALClient blemp = new EmployeeService.EmployeeBALClient();
            BO.Sunset bosunset = new BO.Sunset()
            {
                DEPARTMENT_CODE = ddlDepartment.SelectedValue,
                EMPLOYMENT_TYPE = ddlEmploymentType.SelectedValue,
                Period = { Value = Lorrerex.WebUtil.LoginSession.Period },
                Query =
                {
                    XQuery = EPayrollSession.XQuery,
                    UQuery = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery()
                },
                IsCheck = "F",
            };
            // Uses the same filters and IsCheck "F" as generation, but no date range.
            DataSet ds = blemp.GetSunsetTransaction(bosunset, accesstoken);

            gvWageSetup.DataSource = ds;
            gvWageSetup.DataBind();

            // When the filters give no rows, Generate is turned back on; when there are rows,
            // Generate keeps its current state.
            if (gvWageSetup.Rows.Count == 0)
            {
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
                btnGenerate.Enabled = true;
            }
            else
            {
                btnProcess.Enabled = true;
                btnClear.Enabled = true;
            }

            // The header select-all box is reset so it does not stay ticked over freshly bound
            // rows.
            chkPaymentAll.Checked = false;
        }

        /// <summary>
        /// The method is static and has no page instance, so it cannot use the page token. It
        /// builds a token from session values instead.
        /// </summary>
        [WebMethod]
        public static List<BO.SunsetDetails> GetDetailsByID(Dictionary<string, object> param)
        {
            // Throws if the caller's dictionary has no "ID" key or if the value is not numeric.
            int intAutoID = Convert.ToInt32(param["ID"]);

            BO.AccessToken accesstoken = new BO.AccessToken();
            accesstoken.SqlServer = EPayrollSession.SqlServerName;
            accesstoken.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accesstoken.User.UserID = EPayrollSession.Empno;
            accesstoken.IsEncrypt = EPayrollSession.IsEncrypt;

            // Select Sunset package DTL
            EmployeeService.EmployeeBALClient blemp = new EmployeeService.EmployeeBALClient();
            BO.FilterBy bo = new BO.FilterBy();
            bo.ID = intAutoID;

            List<BO.SunsetDetails> lstpackage = new List<BO.SunsetDetails>();
            DataSet ds = new DataSet();

            ds = blemp.GetSunsetPackageByID(bo, accesstoken);
            // Only the first table of the result is mapped into the returned list.
            lstpackage = BO.CollectionHelper.ConvertTo<BO.SunsetDetails>(ds.Tables[0]);

            return lstpackage;
        }

        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadSunsetPackage();
        }

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            GenerateSunsetPackage();
        }

        protected void btnProcess_Click(object sender, EventArgs e)
        {
            EmployeeService.EmployeeBALClient blemp = new EmployeeService.EmployeeBALClient();
            try
            {
                BO.Sunset bosunset = new BO.Sunset();
                List<BO.Sunset> bosunset_list = new List<BO.Sunset>();
                bool flag = false;

                // Each ticked row becomes its own Sunset object. AUTOID comes from the grid's data
                // keys, and the employee, allowance code and amount come from the row's labels.
                for (int i = 0; i < gvWageSetup.Rows.Count; i++)
                {
                    CheckBox chkIsPayment = (CheckBox)gvWageSetup.Rows[i].FindControl("chkIsPayment");

                    if (chkIsPayment.Checked)
                    {
                        flag = true;
                        bosunset = new BO.Sunset();
                        // The unboxing cast only works if AUTOID is a declared data key and is
                        // held as an int.
                        bosunset.AUTOID = (int)gvWageSetup.DataKeys[i].Values["AUTOID"];
                        Label lblTotalWage = (Label)gvWageSetup.Rows[i].FindControl("lblTotalWage");
                        Label lblEmpCode = (Label)gvWageSetup.Rows[i].FindControl("lblEmpCode");
                        Label lblAllowCode = (Label)gvWageSetup.Rows[i].FindControl("lblAllowCode");
                        Label lblAmount = (Label)gvWageSetup.Rows[i].FindControl("lblAmount");

                        bosunset.IsCheck = "P";
                        bosunset.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                        bosunset.ALLOW_CODE = lblAllowCode.Text;
                        // Throws FormatException if the amount label text is not a valid decimal,
                        // and then nothing is sent.
                        bosunset.AMOUNT = Convert.ToDecimal(lblAmount.Text);
                        bosunset.EMP_NO = lblEmpCode.Text;
                        bosunset_list.Add(bosunset);
                    }
                }
                // When no box is ticked, the service is not called and the grid is not reloaded.
                if (flag)
                {
                    blemp.ProcessSunsetPackage(bosunset_list, accesstoken);
                    LoadSunsetPackage();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected void btnClear_Click(object sender, EventArgs e)
        {
            EmployeeService.EmployeeBALClient blemp = new EmployeeService.EmployeeBALClient();

            BO.Sunset bosunset = new BO.Sunset();

            // The loop takes every displayed row, ticked or not. AUTOID is overwritten on each
            // pass, and ListID collects all the IDs for one delete call.
            for (int i = 0; i < gvWageSetup.Rows.Count; i++)
            {
                bosunset.AUTOID = Convert.ToInt32(gvWageSetup.DataKeys[i]["AUTOID"]);
                bosunset.ListID.Add(bosunset.AUTOID);
            }
            blemp.DeleteSunsetTrans(bosunset, accesstoken);

            // With a null source the grid has no rows, so the block below turns off Process and
            // Clear and turns on Generate.
            gvWageSetup.DataSource = null;
            gvWageSetup.DataBind();

            if (gvWageSetup.Rows.Count == 0)
            {
                btnProcess.Enabled = false;
                btnClear.Enabled = false;
                btnGenerate.Enabled = true;
            }
            else
            {
                btnProcess.Enabled = true;
                btnClear.Enabled = true;
            }
            MsgBoxPayroll(Page, MessageIcon.Success, "Clear successful.");
        }

        protected void ddlEmploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadSunsetPackage();
        }
    }
}
