/*
 * Loads and saves the PEMOTONG name, the NPWP and a date, kept per company and login year, through
 * the income-tax service. Page_Load rebuilds the query on every request. On first load it fills
 * the company list and then the three text boxes for the first company. Changing the company
 * reloads the boxes and clears them when nothing is stored; Save sends all three values with the
 * company, year and user id. Every service call takes its database settings from GetLinkToken,
 * which reads the DbToken held in the session.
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
    public partial class Form1721_A1 : EPayrollBasePage
    {

        #region Variables
        /// <summary>
        /// Created in Page_Load and created again in each method that calls the service.
        /// </summary>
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
            
            // Built on every request, postbacks included, because the page object is new each time
            // and BindCompany and BindData read its fields.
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
                // BindCompany must run first, because BindData reads the company it leaves
                // selected at index 0.
                BindCompany();
                BindData(ddlCompany.SelectedValue, WebUtil.LoginSession.Year);
            }
        }


        private void BindCompany()
        {
            _IncomeTaxReportBAL = new IncomeTaxIndoService.IncomeTaxIndoBALClient();
            Linkobject objLink = new Linkobject();
            objLink.CCode = Session["CompanyCode"] == null ? string.Empty : Session["CompanyCode"].ToString().Trim();
            objLink.UQuery = query.UQuery;
            objLink.XQuery = query.XQuery;
            objLink.WageQuery = Adapters.ReportEngine.HideWage();
            objLink.EMP_NO = ddlCompany.SelectedValue;
            objLink.YEAR = WebUtil.LoginSession.Year;
            objLink.USERID = EPayrollSession.sUserId;
            DataTable dtbl = new DataTable();
            // When the service returns no table, an error box is shown and the list is left
            // unbound.
            if (_IncomeTaxReportBAL.LoadCompany_Selection(objLink, this.GetLinkToken()).Tables.Count > 0)
                dtbl = _IncomeTaxReportBAL.LoadCompany_Selection(objLink, this.GetLinkToken()).Tables[0];
            else
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Error load Company detail!", false, null);
                return;
            }

            if (dtbl.Rows.Count > 0)
            {
                var colCompany = dtbl.Columns.Add("DESC_CODE");
                // DESC_CODE is a computed column whose text depends on the display sequence. With
                // first and second columns holding C01 and Alpha, sequence 1 gives Alpha [C01],
                // sequence 2 gives Alpha, and any other value gives C01 [Alpha].
                if (EPayrollSession.EmployeeDisplaySequence == "1")
                    colCompany.Expression = dtbl.Columns[1].ColumnName + "+' ['+" + dtbl.Columns[0].ColumnName + "+']'";
                else if (EPayrollSession.EmployeeDisplaySequence == "2")
                    colCompany.Expression = dtbl.Columns[1].ColumnName;
                else
                    colCompany.Expression = dtbl.Columns[0].ColumnName + "+' ['+" + dtbl.Columns[1].ColumnName + "+']'";
                // A bound DataTable is read through its DefaultView, so this sort orders the list
                // by the first column. The result must also carry a CompanyCode column, which
                // supplies the item values.
                dtbl.DefaultView.Sort = dtbl.Columns[0].ColumnName + " ASC";
                ddlCompany.DataSource = dtbl;
                ddlCompany.DataTextField = "DESC_CODE";
                ddlCompany.DataValueField = "CompanyCode";
                ddlCompany.DataBind();
            }
            else
            {
                // With no companies, one blank item is added so that index 0 can still be
                // selected.
                ddlCompany.Items.Insert(0, new ListItem("", ""));   
            }

            if (ddlCompany.Items.Count > 0)
            {
                ddlCompany.SelectedIndex = 0;
            }
        }


        /// <summary>
        /// Turns the session DbToken into the LinkToken the service needs and, when the token is
        /// found, also sets the shared database variables. The session must hold a DbToken, because
        /// its fields are read after the check either way.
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
            // DbSource must hold the text of a whole number in Int16 range, or Convert.ToInt16
            // throws.
            linktoken.Mode = Convert.ToInt16(dbToken.DbSource.ToString().Trim());
            linktoken.Encrypt = EPayrollSession.IsEncrypt;
            return linktoken;
        }
        #endregion

        #region function
        
        /// <summary>
        /// Returns whether any stored row came back. The company and year sent to the service are
        /// taken from the dropdown and the login session.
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
            objLink.EMP_NO = ddlCompany.SelectedValue;
            objLink.YEAR = WebUtil.LoginSession.Year;
            objLink.USERID = EPayrollSession.sUserId;

            DataTable dt = new DataTable();
            // Only the first table is read, so the service must return at least one.
            dt = _IncomeTaxReportBAL.LoadPemotong_Detail(objLink, this.GetLinkToken()).Tables[0];

            if (dt.Rows.Count > 0)
            {
                // Each row overwrites the boxes, so when there are several rows the last one is
                // what shows.
                foreach (DataRow dr in dt.Rows)
                {
                    txtName.Text = dr["NAME_PEMOTONG"].ToString().Trim();
                    txtNPWP.Text = dr["NPWP_PEMOTONG"].ToString().Trim();
                    // The date is shown only when the row's year matches the login year, as a
                    // short date in the server's current culture; a row from another year leaves
                    // the box blank.
                    if (dr["YEAR"].ToString().Trim() == WebUtil.LoginSession.Year)
                        txtDate.Text = Convert.ToDateTime(dr["DATE_TANGGAL"].ToString().Trim()).ToShortDateString();
                    else
                        txtDate.Text = "";
                }

                blnExist = true;
            }
            else
                blnExist = false;

            return blnExist;
        }

        #endregion

        #region Control Events

        protected void ddlCompany_onChanged(object sender, EventArgs e)
        {
            bool blnExist = false;
            blnExist = BindData(ddlCompany.SelectedValue, WebUtil.LoginSession.Year);
            // BindData keeps the old text when nothing is found, so the boxes are cleared here;
            // otherwise the previous company's values would stay on screen.
            if (blnExist == false)
            {
                txtName.Text = "";
                txtNPWP.Text = "";
                txtDate.Text = "";
            }
        }


        protected void btnSave_Click(object sender, EventArgs e)
        {
            // All three boxes are required; if any is blank the save stops with an error box.
            if (txtDate.Text == "" || txtName.Text == "" || txtNPWP.Text == "")

            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, " Empty record is not allow to save.", false, null);
            }
            else
            {
                BenefitAmt _data = new BenefitAmt();
                _data.COMPANYCODE = ddlCompany.SelectedValue.ToString().Trim();
                _data.PEMOTONG_NPWP = txtNPWP.Text;
                _data.PEMOTONG_NAME = txtName.Text;
                // The date goes to the service as the text entered, without being parsed.
                _data.DATE_TANGGAL = txtDate.Text;
                _data.YEARS = WebUtil.LoginSession.Year;
                _data.USER_ID = EPayrollSession.sUserId;

                _IncomeTaxReportBAL = new IncomeTaxIndoService.IncomeTaxIndoBALClient();

                Boolean blnInsert = false;
                
                // The service returns a boolean, which decides whether the error or the success
                // message is shown.
                blnInsert = _IncomeTaxReportBAL.Insert1721_A1(_data, this.GetLinkToken());

                if (blnInsert == false)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Error in saving the record!", false, null);
                }
                else
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Save Successfully!", false, null);
            }
         }

        /// <summary>
        /// Clears the boxes only; nothing is sent to the service.
        /// </summary>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            txtName.Text = "";
            txtNPWP.Text = "";
            txtDate.Text = "";
        }

        #endregion

    }

}
