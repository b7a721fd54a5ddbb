/*
 * Loads and saves seven amounts (WIFE, CHILD, BENEFIT, STRUCTURE, RICE, COURSE, OTHERS), kept per
 * employee and login year, through the income-tax service. Page_Load rebuilds the query on every
 * request. On first load it fills the employee list from the employee service and then the boxes
 * for the first employee. Changing the employee reloads the boxes and shows zeros when nothing is
 * stored; Save converts each box to a decimal before sending the amounts with the session's
 * company. GetLinkToken supplies the database settings for each income-tax call from the session's
 * DbToken.
 */
using System;
using System.Data;
using AjaxControlToolkit;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmpServService;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class Form1721_A2 : EPayrollBasePage
    {

        #region Variables
        IncomeTaxIndoService.IIncomeTaxIndoBAL _IncomeTaxReportBAL;
        EmpServBALClient empServBAL;
        Query query;
        AccessToken accesstoken;
        #endregion

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            _IncomeTaxReportBAL = new IncomeTaxIndoService.IncomeTaxIndoBALClient();
            accesstoken = this.GetAccessToken();
            
            // Built on every request, because BindEmployee and BindData read it and the page
            // object does not survive between requests. The same query also filters the employee
            // list.
            query = new Query();
            query.XQuery = EPayrollSession.XQuery + Adapters.ReportEngine.HideWage();
            query.UQuery = Adapters.ReportEngine.UQuery(new System.Collections.Generic.Dictionary<string, string>
                                                        {
                                                            {"EMPLOYEE.COMPANYCODE","EMPLOYEE.COMPANY_CODE"}
                                                        }
                                                       );
            query.Period = WebUtil.LoginSession.Period;
            if (Page.IsPostBack == false)
            {
                // BindEmployee runs first so that BindData reads the employee it leaves selected
                // at index 0.
                BindEmployee();
                BindData(ddlEmployee.SelectedValue, WebUtil.LoginSession.Year);
            }
        }


        private void BindEmployee()
        {
            empServBAL = new EmpServBALClient();

            DataTable dtbl = new DataTable();            
            // The service result is turned into a table, which must carry a NO column; that column
            // supplies the item values.
            dtbl = empServBAL.LoadEmployeeForDropdownList(query, accesstoken).ToTable();

            if (dtbl.Rows.Count > 0)
            {
                var colEmployee = dtbl.Columns.Add("DESC_CODE");
                // With the first two columns holding E001 and Alpha, sequence 1 shows Alpha
                // [E001], sequence 2 shows Alpha, and any other value shows E001 [Alpha].
                if (EPayrollSession.EmployeeDisplaySequence == "1")
                    colEmployee.Expression = dtbl.Columns[1].ColumnName + "+' ['+" + dtbl.Columns[0].ColumnName + "+']'";
                else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    colEmployee.Expression = dtbl.Columns[1].ColumnName;
                else
                    colEmployee.Expression = dtbl.Columns[0].ColumnName + "+' ['+" + dtbl.Columns[1].ColumnName + "+']'";
                // The list binds through DefaultView, so the employees appear sorted by the first
                // column.
                dtbl.DefaultView.Sort = dtbl.Columns[0].ColumnName + " ASC";
                ddlEmployee.DataSource = dtbl;
                ddlEmployee.DataTextField = "DESC_CODE";
                ddlEmployee.DataValueField = "NO";
                ddlEmployee.DataBind();
            }
            else
            {
                // With no employees, one blank item is added so that index 0 can still be
                // selected.
                ddlEmployee.Items.Insert(0, new ListItem("", ""));   
            }

            if (ddlEmployee.Items.Count > 0)
            {
                ddlEmployee.SelectedIndex = 0;
            }
        }


        /// <summary>
        /// Same mapping as on the A1 page: the session must hold a DbToken, whose fields are read
        /// after the null check either way.
        /// </summary>
        private LinkToken GetLinkToken()
        {
            LinkToken linktoken = new LinkToken();
            DbUtil.DbToken dbToken = Session["DbToken"] as DbUtil.DbToken;
            if (dbToken != null)
            {
                DbUtil.DbConnect.SetDbVar(dbToken.Server, dbToken.Database, dbToken.User, dbToken.Id, dbToken.DbSource, dbToken.PromptDebugInfo, dbToken.DebugFilePath);
            }
            linktoken.ServerMode = dbToken.Server;
            linktoken.Path = dbToken.Database;
            linktoken.DBUser = dbToken.User;
            linktoken.DBPassword = dbToken.Id;
            // DbSource must be the text of a whole number in Int16 range, or the conversion
            // throws.
            linktoken.Mode = Convert.ToInt16(dbToken.DbSource.ToString().Trim());
            linktoken.Encrypt = EPayrollSession.IsEncrypt;
            return linktoken;
        }
        #endregion

        #region function
        
        /// <summary>
        /// Returns whether a stored row exists. The employee and year sent to the service are taken
        /// from the dropdown and the login session.
        /// </summary>
        private bool BindData(string emp_no, string year)
        {
            _IncomeTaxReportBAL = new IncomeTaxIndoService.IncomeTaxIndoBALClient();
            Linkobject objLink = new Linkobject();
            Boolean blnExist = false;
            objLink.CCode = Session["CompanyCode"] == null ? string.Empty : Session["CompanyCode"].ToString().Trim();
            objLink.UQuery = query.UQuery;
            objLink.XQuery = query.XQuery;
            objLink.WageQuery = Adapters.ReportEngine.HideWage();
            objLink.EMP_NO = ddlEmployee.SelectedValue;
            objLink.YEAR = WebUtil.LoginSession.Year;
            
            DataTable dt = new DataTable();
            // Only the first table is read, so the service must return at least one.
            dt = _IncomeTaxReportBAL.LoadTemp1721_A2(objLink, this.GetLinkToken()).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // Each row overwrites the seven boxes, so when there are several rows the last one
                // is what shows.
                foreach (DataRow dr in dt.Rows)
                {
                    txtWife.Text = dr["WIFE"].ToString().Trim();
                    txtChild.Text = dr["CHILD"].ToString().Trim();
                    txtBenefit.Text = dr["BENEFIT"].ToString().Trim();
                    txtStruct.Text = dr["STRUCTURE"].ToString().Trim();
                    txtRice.Text = dr["RICE"].ToString().Trim();
                    txtCourse.Text = dr["COURSE"].ToString().Trim();
                    txtOthers.Text = dr["OTHERS"].ToString().Trim();
                }

                blnExist = true;
            }
            else
                blnExist = false;

            return blnExist;
        }

        #endregion

        #region Control Events

        protected void ddlEmployee_onChanged(object sender, EventArgs e)
        {
            bool blnExist = false;
            blnExist = BindData(ddlEmployee.SelectedValue, WebUtil.LoginSession.Year);
            // BindData keeps the old text when nothing is found, so zeros are written here instead
            // of the previous employee's amounts.
            if (blnExist == false)
            {
                txtWife.Text = "0";
                txtChild.Text = "0";
                txtBenefit.Text = "0";
                txtStruct.Text = "0";
                txtRice.Text = "0";
                txtCourse.Text = "0";
                txtOthers.Text = "0";
            }
        }


        /// <summary>
        /// Each box must hold a number in the current culture's format; an empty or non-numeric box
        /// makes Convert.ToDecimal throw before anything is sent.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            BenefitAmt _data = new BenefitAmt();
            _data.EMP_NO = ddlEmployee.SelectedValue;
            // Converting to decimal and back normalises the text, so 007 is sent as 7.
            _data.WIFE = Convert.ToDecimal(txtWife.Text).ToString();
            _data.CHILD = Convert.ToDecimal(txtChild.Text).ToString();
            _data.BENEFIT = Convert.ToDecimal(txtBenefit.Text).ToString();
            _data.STRUCTURE = Convert.ToDecimal(txtStruct.Text).ToString();
            _data.RICE = Convert.ToDecimal(txtRice.Text).ToString();
            _data.COURSE = Convert.ToDecimal(txtCourse.Text).ToString();
            _data.OTHERS = Convert.ToDecimal(txtOthers.Text).ToString();
            _data.YEARS = WebUtil.LoginSession.Year;
            // The company comes from the session, not from anything chosen on this page: the one the Income Tax page
            // set, else the one chosen in the session's selection (the page reached from the menu).
            _data.COMPANYCODE = Session["CompanyCode"] != null ? Session["CompanyCode"].ToTrimString() : ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.Trim();
            
            _IncomeTaxReportBAL = new IncomeTaxIndoService.IncomeTaxIndoBALClient();

            Boolean blnInsert = false;
                
            // The service returns a boolean, which decides whether the error or the success
            // message is shown.
            blnInsert = _IncomeTaxReportBAL.Insert1721_A2(_data, this.GetLinkToken());

            if (blnInsert == false)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Error in saving the record!", false, null);
            }
            else
           MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Save Successfully!", false, null);
         }

        /// <summary>
        /// Resets to zeros rather than blanks, so a following Save can still convert every box.
        /// </summary>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            txtWife.Text = "0";
            txtChild.Text = "0";
            txtBenefit.Text = "0";
            txtStruct.Text = "0";
            txtRice.Text = "0";
            txtCourse.Text = "0";
            txtOthers.Text = "0";
        }

        #endregion

    }

}
