/*
 * Builds a SOCSO contribution text file for the login period and sends it to the browser as a
 * download. On first load the page fills an account drop-down from the statutory service. On
 * generate it puts these values into one parameter dictionary: the period, the scope query, the
 * pay codes, two values cut from the chosen account entry, and the output type. The report service
 * returns the file content as a StringBuilder, which is written to a memory stream and sent as a
 * plain-text attachment. The SO option and the other option differ only in the pay codes sent and
 * the name of the downloaded file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.AllowanceService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.ReportService;
using Lorrerex.eSolution.ePayroll.StatutoryService;
using Lorrerex.WebUtil;
using UseAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class SocsoDiskReturn : EPayrollBasePage
    {
        #region Protected Member Variables

        protected HtmlForm form1;
        protected Label lblErrUserProfileSetup;
        protected Label lblMsgUserProfileSetup;
        protected Label labCompanyAndEPF;
        protected DropDownList ddlCompanyAndEPF;
        protected RequiredFieldValidator rfvCompanyAndEPF;
        protected Label labGenerateType;
        protected RadioButtonList rdoOptionList;
        protected TextBox txtChequeNo;
        protected TextBox txtBankBranch;
        protected Button btnGenerate;
        protected HtmlInputHidden TokenValue;

        #endregion Protected Member Variables

        protected void Page_Load(object sender, EventArgs e)
        {
            // Labels, the default option and the account list are set only on the first request,
            // so a postback keeps the user's chosen account and type from view state.
            if (!IsPostBack)
            {
                labCompanyAndEPF.Text = "SOCSO Account No.";
                labGenerateType.Text = "Type";
                rdoOptionList.SelectedValue = "SO"; //Default selected is SO
                ddlCompanyAndEPF_DataBind();
            }
        }

        #region Private Methods

        private void ddlCompanyAndEPF_DataBind()
        {
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Country", EPayrollSession.Country);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            IStatutoryBAL statutoryBAL = new StatutoryBALClient();
            DataTable dataTable = statutoryBAL.Statutory_Get_Various_Fields_By_Param(accessTokenDB, param);
            // Only a non-empty result is bound; with zero rows the list stays empty until the
            // placeholder below is added.
            if (dataTable.Rows.Count != 0)
            {
                ddlCompanyAndEPF.DataTextField = "CSocsoNo_CompName";
                ddlCompanyAndEPF.DataValueField = "DataValueField";
                ddlCompanyAndEPF.DataSource = dataTable;
                ddlCompanyAndEPF.DataBind();
            }
            // With exactly one row that account stays preselected; with zero or several rows an
            // empty-valued placeholder goes to index 0, so zero rows leaves only the placeholder.
            if (dataTable.Rows.Count != 1)
            {
                ddlCompanyAndEPF.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-PLEASE SELECT-", string.Empty));
            }
        }

        #endregion

        #region Controls Event

        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Period", LoginSession.Period);
            param.Add("Query", EPayrollSession.XQuery + EMSGlobal.UserQuery() + ReportEngine.HideWage());
            // SO sends only SOCSO_EMP; any other option adds EIS_EMP as PayCode2 and SOCSO_WAGE as
            // PayCode3.
            if (rdoOptionList.SelectedValue == "SO")
            {
                param.Add("PayCode", "SOCSO_EMP"); //Default    
            }
            else
            {
                param.Add("PayCode", "SOCSO_EMP");
                param.Add("PayCode2", "EIS_EMP");
                param.Add("PayCode3", "SOCSO_WAGE");
            }
            // The selected value is a pipe-separated string: segment 2 becomes RefKey and segment
            // 4 the SOCSO number. It needs at least five segments; an empty selection splits into
            // one segment and the index throws.
            param.Add("RefKey", ddlCompanyAndEPF.SelectedValue.Split('|')[2]);
            param.Add("CSOCSO_NO", ddlCompanyAndEPF.SelectedValue.Split('|')[4]);
            param.Add("GenerateType", "SOCSO");
            param.Add("OutputType", rdoOptionList.SelectedValue);
            param.Add("CYCLE", LoginSession.Cycle);
            AccessTokenDB accessTokenDB = GetAccessTokenDB();
            IReportBAL reportBAL = new ReportBALClient();
            StringBuilder sb = reportBAL.PrepareSocsoDiskReturnFile(param, accessTokenDB);
            using (MemoryStream memoryStream = new MemoryStream())
            using (StreamWriter streamWriter = new StreamWriter(memoryStream))
            {
                streamWriter.Write(sb.ToString());
                // Flush moves the writer's buffered text into the memory stream; without it, the
                // Length and ToArray calls below would miss the buffered characters.
                streamWriter.Flush();
                memoryStream.Position = 0;  // set stream position before reuse for read the stream data.

                Response.Clear();
                if (rdoOptionList.SelectedValue == "SO")
                {
                    Response.AddHeader("Content-Disposition", "attachment; filename=SocsoDiskReturn.txt");
                }
                else
                {
                    Response.AddHeader("Content-Disposition", "attachment; filename=SocsoEISDiskReturn.txt");
                }
                // Content-Length is the encoded byte count of the flushed stream, which can differ
                // from the character count of sb.
                Response.AddHeader("Content-Length", memoryStream.Length.ToString());
                Response.ContentEncoding = Encoding.UTF8;
                Response.ContentType = "text/plain";
                Response.BinaryWrite(memoryStream.ToArray());
                // Echoes the hidden TokenValue field back as a cookie on the file response.
                Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
                Response.Flush();
                // Response.End stops page processing once the file is written, so no page markup
                // is appended to the download.
                Response.End();
            }
        }

        #endregion
    }
}
