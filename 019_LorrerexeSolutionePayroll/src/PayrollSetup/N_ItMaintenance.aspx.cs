/*
 * Looks up employees by the trailing characters of their IC number through the employee web
 * service and lists the matches in ddlEmployee. It shows the chosen employee's company,
 * department, WIN_ID and email, and the last two can be changed and saved. Each handler opens its
 * own EmployeeBALClient and closes it when done. Save, Cancel and the employee list stay disabled
 * until a lookup returns data, and Cancel returns the page to that state.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_ItMaintenance : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Nothing can be saved or chosen until a retrieve finds an employee.
                txtNricLastdigit.Focus();

                btnSave.Enabled = false;
                btnCacenl.Enabled = false;
                ddlEmployee.Enabled = false;
            }
        }

        /// <summary>
        /// Sends the trimmed AD ID and email for the selected employee number; both success and
        /// failure are reported through MsgBoxPayroll, with the exception's message on failure.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            AccessTokenDB accesstoken = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeebalproxy = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            employeebalproxy.Open();

            string EmailAddress = txtEmail.Text.Trim();
            string ADId = txtADID.Text.Trim();
            string empnumber = ddlEmployee.SelectedValue.Trim();

            try
            {
                employeebalproxy.UpdateWinIDAndEmail(empnumber, ADId, EmailAddress, accesstoken);
                MsgBoxPayroll(Page, MessageIcon.Success, Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage.MsgBoxMessageType.Save);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false,null);
            }


            employeebalproxy.Close();
        }

        protected void btnCacenl_Click(object sender, EventArgs e)
        {
            ddlEmployee.Items.Clear();
            ddlEmployee.Enabled = false;
            txtNricLastdigit.Text = "";
            txtNricLastdigit.Focus();
            txtCompany.Text =""; 
            txtDeparment.Text=""; 
            txtADID.Text=""; 
            txtEmail.Text = "";
            btnSave.Enabled = false;
            btnCacenl.Enabled = false;
        }

        protected void btnRetrieve_Click(object sender, EventArgs e)
        {
            AccessTokenDB accesstoken = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeebalproxy = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            employeebalproxy.Open();

            ddlEmployee.Items.Clear();
            // The leading % builds a LIKE pattern that matches IC values ending in the entered
            // text, so "123A" becomes "%123A". The text is used untrimmed here, while the empty
            // check below trims it.
            string strLikeCondition = "%" + txtNricLastdigit.Text;

            if (txtNricLastdigit.Text.Trim() == string.Empty)
            {
                BindData("", accesstoken); return;
            }
            DataSet DataforitMaintence = employeebalproxy.GetDataByLast5CharacterOfIC(strLikeCondition, accesstoken);
            if (DataforitMaintence != null && DataforitMaintence.Tables.Count > 0)
            {
                DataTable dtempnumber = DataforitMaintence.Tables[0];

                // With several matches, a placeholder with an empty value goes first, so
                // SelectedValue is empty and BindData clears the details until a real employee is
                // picked. A single match is selected directly.
                if (dtempnumber.Rows.Count>1)
                {
                    ddlEmployee.DataSource = dtempnumber;
                    ddlEmployee.DataBind();
                    ddlEmployee.Items.Insert(0, new ListItem("- Please Select - ", ""));
                }
                else
                {
                    ddlEmployee.DataSource = dtempnumber;
                    ddlEmployee.DataBind();
                    ddlEmployee.SelectedIndex = 0;
                }
            }

            string empnumber = ddlEmployee.SelectedValue.Trim();

            BindData(empnumber, accesstoken);

            employeebalproxy.Close();
        }

        /// <summary>
        /// Opens a second client of its own, apart from any client the caller holds.
        /// </summary>
        protected void BindData(string EmpNo, AccessTokenDB accesstoken)
        {
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeebalproxy = new Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient();
            employeebalproxy.Open();

            // The lookup uses ddlEmployee's current selected value.
            DataSet dsempDataitMaintence = employeebalproxy.GetEmpInfoForItMaintanceByEmpNo(ddlEmployee.SelectedValue, accesstoken);

            if (dsempDataitMaintence != null && dsempDataitMaintence.Tables.Count > 0 && dsempDataitMaintence.Tables[0].Rows.Count > 0)
            {
                DataTable dtempdata = dsempDataitMaintence.Tables[0];

                // At least one row is present here.
                txtCompany.Text = dtempdata.Rows[0]["COMPANYNAME"].ToString().Trim();
                txtDeparment.Text = dtempdata.Rows[0]["DEPARTMENT"].ToString().Trim();
                txtADID.Text = dtempdata.Rows[0]["WIN_ID"].ToString().Trim();
                txtEmail.Text = dtempdata.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                btnSave.Enabled = true;
                btnCacenl.Enabled = true;
            }
            else
            {
                txtCompany.Text = "";
                txtDeparment.Text = "";
                txtADID.Text = "";
                txtEmail.Text = "";
                btnSave.Enabled = false;
                btnCacenl.Enabled = false;
            }

            // An empty list means the retrieve found nobody, so the list is disabled and "Data not
            // found." is shown.
            if (ddlEmployee.Items.Count > 0)
            {
                ddlEmployee.Enabled = true;
            }
            else
            {
                ddlEmployee.Enabled = false;
                MsgBoxPayroll(Page, MessageIcon.Info, "Data not found.", false, null);                
            }
            employeebalproxy.Close();
        }

        /// <summary>
        /// Reloads the details for the newly chosen employee with a fresh access token.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            AccessTokenDB accesstoken = GetAccessTokenDB();
            string empnumber = ddlEmployee.SelectedValue.Trim();

            BindData(empnumber, accesstoken);
        }
    }
}
