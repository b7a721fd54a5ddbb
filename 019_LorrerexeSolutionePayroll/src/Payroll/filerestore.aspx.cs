/*
 * Saves an uploaded database backup file on the server, restores the session's database from it,
 * and then logs the user out. The progress-bar task saves the posted file under the EPayrollUpload
 * setting plus \BackupDB\, runs the restore, writes an audit record and sets the session keys
 * ERRORMSG and PROCESS_RESTORE; each failure path writes a message-log row. The next Page_Load
 * shows the error, or shows the success message and writes script that sends the parent frame to
 * Logout.aspx. PERIOD and CYCLE are worked out again on every load for the audit and log rows.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.Configuration;
using System.Data.SqlTypes;
using Lorrerex.DbUtil;
using Lorrerex.DbUtil.Constants;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.BusinessLogic;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class filerestore : EPayrollBasePage
    {
        /// <summary>
        /// Adapter that is opened and closed separately for the restore, the audit record and each
        /// error log.
        /// </summary>
        private PayrollRunAdapter Run_Obj = new PayrollRunAdapter();
        private string CYCLE;
        private string PERIOD;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The period comes from the session or the current year and padded month, and a
            // non-blank login-token period overrides both; the cycle defaults to E.
            if (Session["PERIOD"] != null)
                PERIOD = (String)Session["PERIOD"];
            else
                PERIOD = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0');

            if (HttpContext.Current.Session["LoginToken"] != null &&
                ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period != null &&
                ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim() != "")
            {
                PERIOD = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
            }

            if (PERIOD != null && PERIOD != "")
                PERIOD = PERIOD.ToUpper().Trim();

            Session["PERIOD"] = PERIOD;
            if (HttpContext.Current.Session["LoginToken"] != null &&
                    ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle != null &&
                    ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.Trim() != "")
            {
                CYCLE = ((Lorrerex.WebUtil.LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle.Trim();
            }
            else
            {
                CYCLE = "E"; //Default Cycle initialized - Employee Payroll
            }

            if (CYCLE != null && CYCLE != "")
                CYCLE = CYCLE.ToUpper().Trim();

            Session["CYCLE"] = CYCLE;

            // An error is shown once and then cleared; PROCESS_RESTORE is cleared too, so the
            // success branch below is skipped.
            if (Session["ERRORMSG"] != null && !string.IsNullOrEmpty(Session["ERRORMSG"].ToString()))
            {
                Session["PROCESS_RESTORE"] = null;
                mpeProcessRestore.Hide();
                MsgBox.ErrPrompt(this.Page,Session["ERRORMSG"].ToString());
                Session["ERRORMSG"] = null;
            }

            // Needs a DbToken in session, because the cast here is not guarded.
            if (!Page.IsPostBack)
            {
                lblFileRestoreHeader.Text = "File Restore [" + ((DbToken)Session["DbToken"]).Database + "] ";
                lblFileRestore.Text = "Restore DB";
            }

            // After success the flag is set to empty rather than null, so this branch runs once
            // before the script points the parent frame at the logout page.
            if (Session["PROCESS_RESTORE"] != null && !string.IsNullOrEmpty(Session["PROCESS_RESTORE"].ToString()))
            {
                mpeProcessRestore.Hide();
                MsgBox.MsgPrompt(this.Page,Session["PROCESS_RESTORE"].ToString() + " The system will now logout.");
                Session["PROCESS_RESTORE"] = "";
                Response.Write("<script>parent.location='../../Logout.aspx'</script>");
            }
        }

        #region RESTORE ENGINE

        protected void pbProcessRestore_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            ExecuteRestoreEngine(e);
        }

        /// <summary>
        /// Runs only when EPayrollUpload is set. The upload keeps only its file name and is placed
        /// in the BackupDB folder, so a posted C:\x\Pay.BAK with the setting D:\UP gives
        /// D:\UP\BackupDB\Pay.BAK.
        /// </summary>
        private void ExecuteRestoreEngine(EO.Web.ProgressTaskEventArgs e)
        {
            String sLocation = String.Empty;
            string sDatabase = Session["DbToken"] != null && !string.IsNullOrEmpty(((DbToken)Session["DbToken"]).Database) ? ((DbToken)Session["DbToken"]).Database : "";
            string categoryFolder = "";

            if (ConfigurationManager.AppSettings["EPayrollUpload"] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["EPayrollUpload"].ToString()))
            {
                categoryFolder = ConfigurationManager.AppSettings["EPayrollUpload"].ToString().ToUpper() + @"\BackupDB\";
                sLocation = categoryFolder + Path.GetFileName(fileUploadDatabase.Value);
                e.UpdateProgress(0, "");
                try
                {
                    if (!string.IsNullOrEmpty(sLocation))
                    {
                        // The upload is saved before the database is opened; a missing BackupDB
                        // folder makes SaveAs throw, which lands in the catch below.
                        fileUploadDatabase.PostedFile.SaveAs(sLocation);
                        Session["ERRORMSG"] = "";
                        Session["PROCESS_RESTORE"] = "";
                        Run_Obj.OpenDB();
                        e.UpdateProgress(50, "");
                        // Success is reported whenever RunFileBasedRestore returns without
                        // throwing.
                        Run_Obj.RunFileBasedRestore(sDatabase,sLocation);
                        Run_Obj.CloseDB();

                        e.UpdateProgress(100, "");
                        Session["PROCESS_RESTORE"] = "Restore successful!";
                        // The adapter is reopened after the restore, so the audit row is written
                        // only once the restore has returned.
                        Run_Obj.OpenDB();
                        AUDIT objAUDIT = new AUDIT(Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                        objAUDIT.Generate("RESTORE", "RESTORE", "", "", ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId, DateTime.Now, ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Empno, "RESTORE", "RESTORE DB OPERATION", "", PERIOD, CYCLE);
                        Run_Obj.CloseDB();
                    }
                    else
                    {
                        Session["ERRORMSG"] = "Restore location/file not valid!";
                        Run_Obj = Run_Obj != null ? Run_Obj : new PayrollRunAdapter();
                        // The error is saved to the message log with the page name, period and
                        // cycle.
                        Run_Obj.OpenDB();
                        MESSAGELOG objMESSAGELOG = new MESSAGELOG(Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                        objMESSAGELOG.AddNew();
                        objMESSAGELOG.MSG = Session["ERRORMSG"] != null ? Session["ERRORMSG"].ToString() : "ERROR: Page filerestore.aspx.cs";
                        objMESSAGELOG.TRANSTAMP = DateTime.Now;
                        objMESSAGELOG.MSG_ID = 0;
                        objMESSAGELOG.PAGE = "FILERESTORE.ASPX.CS";
                        objMESSAGELOG.PERIOD = PERIOD;
                        objMESSAGELOG.CYCLE = CYCLE;
                        objMESSAGELOG.TABLE_NAME = "";
                        objMESSAGELOG.TRANSTYPE = "";
                        objMESSAGELOG.Save(1);
                        Run_Obj.CloseDB();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, such as from the upload or the restore, gets an Error: prefix
                    // and is logged the same way.
                    Session["ERRORMSG"] = "Error: " + ex.Message;
                    Run_Obj = Run_Obj != null ? Run_Obj : new PayrollRunAdapter();
                    Run_Obj.OpenDB();
                    MESSAGELOG objMESSAGELOG = new MESSAGELOG(Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                    objMESSAGELOG.AddNew();
                    objMESSAGELOG.MSG = Session["ERRORMSG"] != null ? Session["ERRORMSG"].ToString() : "ERROR: Page filerestore.aspx.cs";
                    objMESSAGELOG.TRANSTAMP = DateTime.Now;
                    objMESSAGELOG.MSG_ID = 0;
                    objMESSAGELOG.PAGE = "FILERESTORE.ASPX.CS";
                    objMESSAGELOG.PERIOD = PERIOD;
                    objMESSAGELOG.CYCLE = CYCLE;
                    objMESSAGELOG.TABLE_NAME = "";
                    objMESSAGELOG.TRANSTYPE = "";
                    objMESSAGELOG.Save(1);
                    Run_Obj.CloseDB();
                }
            }
            else
            {
                // With no upload folder configured, nothing is saved or restored and only the
                // error is logged.
                Session["ERRORMSG"] = "Error: Directory location not set! ";
                Run_Obj = Run_Obj != null ? Run_Obj : new PayrollRunAdapter();
                Run_Obj.OpenDB();
                MESSAGELOG objMESSAGELOG = new MESSAGELOG(Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                objMESSAGELOG.AddNew();
                objMESSAGELOG.MSG = Session["ERRORMSG"] != null ? Session["ERRORMSG"].ToString() : "ERROR: Page filerestore.aspx.cs";
                objMESSAGELOG.TRANSTAMP = DateTime.Now;
                objMESSAGELOG.MSG_ID = 0;
                objMESSAGELOG.PAGE = "FILERESTORE.ASPX.CS";
                objMESSAGELOG.PERIOD = PERIOD;
                objMESSAGELOG.CYCLE = CYCLE;
                objMESSAGELOG.TABLE_NAME = "";
                objMESSAGELOG.TRANSTYPE = "";
                objMESSAGELOG.Save(1);
                Run_Obj.CloseDB();
            }
        }

        #endregion
    }
}
