/*
 * Exports the guaranteed-OT checking report for a period the user picks. Every request copies the
 * user id, the three query strings and the pay cycle from the session tokens into fields. The
 * first load also fills the period list and selects the login year and month. On export, LoadData
 * opens the connection, clears the shared DataSet, has the adapter fill GuaranteedOTChecking from
 * those fields and the chosen period, then closes. CreateReport fills the template only when that
 * table has rows, and ExportReport streams the result as an xls download.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using FlexCel.Core;
using FlexCel.Render;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.DAL;
using FlexCel.Report;
using System.Text;
namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public class GuaranteedOTCheckingReport : EPayrollBasePage
    {
        #region Controls
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden Hidden1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected System.Web.UI.WebControls.Panel pnlForm;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Panel pnlParameter;
        protected System.Web.UI.WebControls.Label lblPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.Button btnExport;
        protected System.Web.UI.WebControls.TextBox txtLogMessageBox;
        protected System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected System.Web.UI.WebControls.Panel pnlBlockUI;
        protected System.Web.UI.WebControls.Label Label4;
        #endregion

        #region Variable Declare
        private GuaranteedOTCheckingAdapter adpGOTCReport = new GuaranteedOTCheckingAdapter();
        private PeriodAdapter adpPeriod = new PeriodAdapter();
        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        /// <summary>
        /// These are refreshed from session on each Page_Load and passed to the adapter as
        /// parameters in LoadData.
        /// </summary>
        private string sUserId = string.Empty;
        private string UQuery = string.Empty;
        private string XQuery = string.Empty;
        private string WQuery = string.Empty;
        private string sCycle = string.Empty;
        #endregion

        #region Event
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both session tokens must be present; a missing one casts to null and the member
            // access then throws.
            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            sCycle = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle;
            if (!IsPostBack)
            {
                BindDDLPeriod();
                // The login year and month strings are joined, so this matches only an item whose
                // PERIOD text has that same year-then-month form.
                string sPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month;
                ddlPeriod.SelectedValue = sPeriod;
            }
        }
        #endregion


        #region General
        /// <summary>
        /// Reads the period profile into the shared DataSet as "Period" and adds one item per row
        /// with only its value set. An item with no text shows its value, so the list displays each
        /// trimmed PERIOD.
        /// </summary>
        protected void BindDDLPeriod()
        {
            OpenDB();
            bool result = adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0);
            if (!result) return;

            foreach(DataRow dr in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem item = new ListItem();
                item.Value = dr["PERIOD"].ToString().Trim();
                ddlPeriod.Items.Add(item);
            }
            // The table is disposed once its values are copied into the list items, and the
            // connection is closed after.
            DbConn.dbDataSet.Tables["Period"].Dispose();
            CloseDB();
        }
        protected String GetCompanyName()
        {
            AccessToken accessToken = GetAccessToken();
            CompanyService.CompanyBALClient service = new CompanyService.CompanyBALClient();
            Company ocompany = new BO.Company();
            ocompany.Code = EPayrollSession.sCompanyCode;
            return service.LoadNamebyCode(ocompany, accessToken);
        }

        private DataSet LoadData()
        {
            bool result = false;
            // The connection is opened first: on a postback the page holds none yet (the base page
            // makes it in OpenDB). Clearing the shared DataSet stops rows from an earlier load
            // being added to the report.
            OpenDB();
            DbConn.dbDataSet.Clear();

            Dictionary<string, Object> parameters = new Dictionary<string, Object>();
            // SelectedItem.ToString() returns the item's text, which equals the trimmed PERIOD
            // value set in BindDDLPeriod.
            parameters.Add("Period", ddlPeriod.SelectedItem.ToString().Trim());
            parameters.Add("UQuery", UQuery);
            parameters.Add("XQuery", XQuery);
            parameters.Add("WQuery", WQuery);
            parameters.Add("Cycle", sCycle);

            result = adpGOTCReport.getData(ref DbConn, false, parameters, "GuaranteedOTChecking");
            CloseDB();

            // The DataSet stays usable after the connection closes and is returned as it is.
            return DbConn.dbDataSet;

        }

        /// <summary>
        /// Loads the data before opening the template, so an empty result never reads the template
        /// file. With rows present, the whole DataSet is registered with the report, and the
        /// company name and chosen period fill the header.
        /// </summary>
        private FlexCel.Core.ExcelFile CreateReport()
        {
            try
            {
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                string FileName = string.Empty;


                FileName = "../Upload/ReportFlex/GuaranteedOTCheckingReport.xls";
                DataSet ds = LoadData();
                // If the adapter added no table of this name, the indexer gives null and the
                // resulting exception is shown through the catch below.
                if (ds.Tables["GuaranteedOTChecking"].Rows.Count > 0)
                {
                    xls.Open(MapPath(FileName));
                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        fr.AddTable(ds);
                        fr.SetValue("CompanyName", GetCompanyName());
                        fr.SetValue("PERIOD", ddlPeriod.SelectedItem.ToString().Trim());
                        fr.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated", false);
                    return null;
                }
                
            }
            catch (Exception ex)
            {
                // This matches text in the message, not the exception type, so only messages
                // carrying that word get the shorter-range warning.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }

            }
        }

        private void ExportReport()
        {
            ExcelFile xls = CreateReport();
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // The filled workbook is saved to memory and sent with a fixed download name.
                    xls.Save(ms);
                    ms.Position = 0;
                    Response.Clear();
                    Response.AddHeader("Content-Disposition", "attachment; filename=Guaranteed OT Checking Report.xls");
                    Response.AddHeader("Content-Length", ms.Length.ToString());
                    Response.ContentEncoding = System.Text.Encoding.UTF8;
                    Response.ContentType = "application/ms-excel";
                    Response.BinaryWrite(ms.ToArray());
                    // The hidden TokenValue goes back to the browser as the fileDownloadToken
                    // cookie in the same response as the file.
                    Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                    Response.Flush();
                    // Response.End stops the request, so no page markup follows the file bytes.
                    Response.End();
                }
            }else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Info, "Data not found.", false);
                return;
            }

            
        }
        #endregion

        #region Event
        protected void btnExport_Click(object sender, EventArgs e)
        {
            ExportReport();
        }
        #endregion
    }
}
