/*
 * Lists the signed-in user's saved reports in a grid and lets them download, delete or email one.
 * The user id comes from the session token and is passed with the sort state held in ViewState to
 * the adapter, which fills a named table in the shared connection's data set. That table is then
 * bound to the grid. Each row's filter id, kept in the hidden third column, identifies the report
 * for every row action. The report file is stored as base64 text in RPTCODE and is decoded either
 * straight into the response or into a temporary file attached to an email. The Send button relies
 * on the row command having first put the filter id into the hidden field.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.MyReport
{
    public partial class MyReports : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        #region "Variable"

        /// <summary>
        /// Set on every request in Page_Load, upper-cased, so the binding and event handlers that
        /// run later in the page lifecycle can use it.
        /// </summary>
        public string sUserId = string.Empty;
        /// <summary>
        /// Shared by all handlers; each call is given this.DbConn by ref, so base.OpenDB must run
        /// before it.
        /// </summary>
        FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        #endregion "Variable"


        #region "Event Handling"

        protected void Page_Load(object sender, EventArgs e)
        {
            // A request whose session lacks the token throws here, before any handler runs.
            sUserId = ((EPayrollToken)Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            if (!Page.IsPostBack)
            {
                // Set only on the first load, so a sort chosen later survives postbacks.
                this.ViewState["SortField"] = "REPORTID";
                this.ViewState["SortDirect"] = "ASC";

                BindGridReports();
            }
        }

        protected void BindGridReports()
        {
            base.OpenDB();
            FlexReportProfileItem pFlexReportProfile = new FlexReportProfileItem();
            
            pFlexReportProfile.UserId = sUserId;
            pFlexReportProfile.SortField = this.ViewState["SortField"].ToString().Trim();
            pFlexReportProfile.SortDirect = this.ViewState["SortDirect"].ToString().Trim();
            // Fills table "MyReports" in DbConn.dbDataSet; on failure the grid keeps its previous
            // content.
            bool cmdResult = adpFlexReport.OpenTableFlexReport(ref this.DbConn, false, pFlexReportProfile, "MyReports");
            if (!cmdResult)
                return;

            GridSavedReport.DataSource = this.DbConn.dbDataSet.Tables["MyReports"];
            GridSavedReport.DataBind();
            base.CloseDB();

            // HeaderRow is only touched when rows exist, since an empty grid has no header row to
            // hide.
            if (GridSavedReport.Rows.Count > 0)
            {
                //-- hide FILTERID
                GridSavedReport.Columns[2].Visible = false;
                GridSavedReport.HeaderRow.Cells[2].Visible = false;
                foreach (GridViewRow row in GridSavedReport.Rows)
                {
                    row.Cells[2].Visible = false;
                }
            }
        }

        protected void GridReports_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // For button commands the CommandArgument carries the clicked row's index in the grid.
            if (e.CommandName != "DeleteCommand" && e.CommandName != "SendCommand")
                return;

            GridViewRow row = GridSavedReport.Rows[Convert.ToInt32(e.CommandArgument)];
            string sFilterId = row.Cells[2].Text.ToString().Trim();

            if (e.CommandName == "DeleteCommand")
            {
                base.OpenDB();
                adpFlexReport.DeleteFlexReportbyFilter(ref this.DbConn, false, sFilterId);
                base.CloseDB();
                // Redirecting issues a fresh GET, so the grid rebinds without the deleted report
                // and sorting resets to REPORTID ASC.
                Response.Redirect("MyReports.aspx");
            }

            if (e.CommandName == "SendCommand")
            {
                ModalPopupExtenderMail.Show();
                // Stored for btnSend_Click, which runs on the popup's later postback.
                this.HiddenFieldReportID.Value = sFilterId;
            }
        }

        protected void GridReports_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridViewRow row = GridSavedReport.SelectedRow;
            string sFilterId = row.Cells[2].Text.ToString().Trim();

            base.OpenDB();
            try
            {
                // Loads the one report row into table "OneReport"; the connection is closed in
                // finally even on early return.
                bool cmdResult = adpFlexReport.OpenFlexReportbyFilter(ref this.DbConn, false, sFilterId, "OneReport");
                if (!cmdResult)
                    return;

                if (this.DbConn.dbDataSet.Tables["OneReport"].Rows.Count > 0)
                {
                    DataRow drFlexRpt = this.DbConn.dbDataSet.Tables["OneReport"].Rows[0];
                    string sRptCode = drFlexRpt["RPTCODE"].ToString().Trim();
                    string sRptName = drFlexRpt["RPTNAME"].ToString().Trim();
                    string sRptFormat = drFlexRpt["RPTFORMAT"].ToString().Trim();

                    // Case-sensitive: RPTNAME "Payslip" with "PDF" gives "Payslip.pdf", while any
                    // other value, including "pdf", gives "Payslip.xls".
                    if (sRptFormat == "PDF")
                        sRptName = sRptName + ".pdf";
                    else
                        sRptName = sRptName + ".xls";

                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=" + sRptName);
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    if (sRptFormat == "PDF")
                        Response.ContentType = "application/pdf";
                    else
                        Response.ContentType = "application/ms-excel";
                    // RPTCODE holds the whole file as base64, and the decoded bytes become the
                    // response body.
                    Response.BinaryWrite(Convert.FromBase64String(sRptCode));
                    Response.Flush();
                    // Ends page processing after the file is sent; the finally block still closes
                    // the connection.
                    Response.End();
                }
            }
            finally
            {
                base.CloseDB();
            }
        }


        protected void GridReports_Sorting(object sender, GridViewSortEventArgs e)
        {
            // Toggles direction on every header click, whichever column is clicked: starting from
            // "ASC", the first click gives "Desc" and the next gives "ASC" again.
            this.ViewState["SortField"] = e.SortExpression;

            if (this.ViewState["SortDirect"].ToString() == "Desc")
                this.ViewState["SortDirect"] = "ASC";
            else
                this.ViewState["SortDirect"] = "Desc";

            BindGridReports();
        }

        protected void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                string sFilterId = this.HiddenFieldReportID.Value.Trim();
                // Sending goes ahead only when the id matches a row currently in the grid;
                // otherwise the click does nothing.
                if (!IsListedReport(sFilterId))
                    return;

                base.OpenDB();
                bool cmdReport = adpFlexReport.OpenFlexReportbyFilter(ref this.DbConn, false, sFilterId, "RPTTEMP");
                if (!cmdReport)
                    return;

                DataRow drRpt = this.DbConn.dbDataSet.Tables["RPTTEMP"].Rows[0];
                string sFilename = drRpt["RPTNAME"].ToString();
                string sRptCode = drRpt["RPTCODE"].ToString().Trim();
                string sExt = "";

                // Case-insensitive here: "PDF" gives ".pdf", "EXCEL" gives ".xls", and any other
                // format leaves the file without an extension.
                if (drRpt["RPTFORMAT"].ToString().ToUpper() == "PDF")
                    sExt = ".pdf";

                if (drRpt["RPTFORMAT"].ToString().ToUpper() == "EXCEL")
                    sExt = ".xls";

                // File.Create overwrites a file of the same name already in ExportTemp.
                string sPath = Server.MapPath("~/ePayroll/MyReport/ExportTemp/" + sFilename + sExt);

                using (System.IO.FileStream oBinaryFile = System.IO.File.Create(sPath))
                {
                    byte[] arrBuffer = Convert.FromBase64String(sRptCode);
                    oBinaryFile.Write(arrBuffer, 0, arrBuffer.Length);
                    oBinaryFile.Close();
                }

                Lorrerex.WebUtil.Email.Parameter param = new Lorrerex.WebUtil.Email.Parameter();
                // A missing appSettings key throws on ToString, and the catch below reports it.
                param.MailServerIP = System.Configuration.ConfigurationManager.AppSettings["SmptServer"].ToString();
                param.Attachment = sPath;
                param.MailServerPort = System.Configuration.ConfigurationManager.AppSettings["MailServerPort"].ToString();
                param.From = System.Configuration.ConfigurationManager.AppSettings["EmailFrom"].ToString();
                param.To = this.txtMailTo.Text.ToStringTrim();
                param.Subject = this.txtSubject.Text.ToStringTrim();
                param.Body = this.txtContent.Text.ToStringTrim();
                param.EnableAuthentication = true;
                param.EnableSSL = false;

                Lorrerex.WebUtil.Email sm = new Lorrerex.WebUtil.Email(param);
                bool isSend = sm.Send();
                if (isSend)
                {
                    // The temporary file is removed only after a successful send; if sending fails
                    // it stays in ExportTemp.
                    System.IO.File.Delete(sPath);
                    Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Send!");
                }
            }
            catch (Exception ex)
            {
                // Writes any exception message into the page; the finally block still closes the
                // connection.
                Response.Write(ex.Message.ToString());
            }
            finally
            {
                base.CloseDB();
            }
        }

        /// <summary>
        /// Compares against the third cell of each grid row; null or empty ids are rejected without
        /// scanning the rows.
        /// </summary>
        private bool IsListedReport(string sFilterId)
        {
            if (string.IsNullOrEmpty(sFilterId))
                return false;

            foreach (GridViewRow row in GridSavedReport.Rows)
            {
                if (row.Cells[2].Text.ToString().Trim() == sFilterId)
                    return true;
            }
            return false;
        }
        #endregion "Event Handling"
    }
}
