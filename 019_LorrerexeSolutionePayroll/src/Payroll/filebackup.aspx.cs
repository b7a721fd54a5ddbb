/*
 * Backs up the session's database to a .BAK file on the server and then streams that file to the
 * browser as a download. The progress-bar task pbProcessBackup_RunTask calls ExecuteBackupEngine,
 * which gets the target path from AssignCheckFileName, writes an audit record, runs the backup and
 * leaves its result in the session keys ERRORMSG, PROCESS_BACKUP and FILENAME_BACKUP. The next
 * Page_Load reads those keys, hides the progress popup, and either shows the error or sends the
 * .BAK file through PopupSaveAsDialog. PERIOD and CYCLE are worked out again on every load and
 * stamped into the audit and log rows.
 */
using System;
using System.IO;
using System.Web;
using System.Text;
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
    public partial class filebackup : EPayrollBasePage
    {
        /// <summary>
        /// Adapter that holds the connection for the MDF lookup, the backup command, the audit
        /// record and the error log; ExecuteBackupEngine opens and closes it.
        /// </summary>
        private PayrollRunAdapter Run_Obj = new PayrollRunAdapter();
        /// <summary>
        /// Cycle code set in Page_Load from the login token, or E when the token has none.
        /// </summary>
        private string CYCLE;
        /// <summary>
        /// Period set in Page_Load and passed to the audit and message-log rows.
        /// </summary>
        private string PERIOD;
        protected void Page_Load(object sender, EventArgs e)
        {
            // The period comes from the session if set, else the four-digit year plus the
            // zero-padded month (month 3 becomes 03); a non-blank period on the login token
            // overrides both.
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

            // Stored back in session so the next request starts from the resolved value.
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
            // Needs a DbToken in session, because the cast here is not guarded; the labels are set
            // only on first load and kept by view state on postbacks.
            if (!Page.IsPostBack)
            {
                lblFileBackupHeader.Text = "File Backup [" + ((DbToken)Session["DbToken"]).Database + "] ";
                lblFileBackup.Text = "Backup DB (Please press the button to start backup.)";
            }

            // An error left by ExecuteBackupEngine comes first: both process flags are cleared, so
            // the success branch below is skipped, and the message is shown once and then removed.
            if (Session["ERRORMSG"] != null && !string.IsNullOrEmpty(Session["ERRORMSG"].ToString()))
            {
                Session["PROCESS_RESTORE"] = null;
                Session["PROCESS_BACKUP"] = null;
                mpeProcessBackup.Hide();
                MsgBox.ErrPrompt(this.Page,Session["ERRORMSG"].ToString());
                Session["ERRORMSG"] = null;
            }

            // A non-empty PROCESS_BACKUP means the last backup succeeded; the engine sets it to
            // empty before it starts, so an empty value means no backup has finished.
            if (Session["PROCESS_BACKUP"] != null && !string.IsNullOrEmpty(Session["PROCESS_BACKUP"].ToString()))
            {
                mpeProcessBackup.Hide();

                if (Session["FILENAME_BACKUP"] != null && !string.IsNullOrEmpty(Session["FILENAME_BACKUP"].ToString()))
                {
                    // PopupSaveAsDialog ends the response, so the lines after this call run only
                    // when no backup file name is stored.
                    PopupSaveAsDialog(Session["FILENAME_BACKUP"].ToString());
                }

                string sMessage = Session["PROCESS_BACKUP"].ToString();
                Session["PROCESS_BACKUP"] = null;
                MsgBox.MsgPrompt(this.Page,sMessage);
            }
        }

        //--------------------------------
        //The buffer is 10MB equal to 10,000,000 B
        //--------------------------------
        protected void PopupSaveAsDialog(string sCompleteFileName)
        {
            // Streams the file in chunks of up to 10,000,000 bytes and flushes after each one; a
            // 25,000,000-byte file goes out as 10,000,000 + 10,000,000 + 5,000,000.
            Stream iStream = null;
            byte[] buffer = new Byte[10000000];
            int iBytesRead;
            long lDataToRead;

            string filePath = sCompleteFileName;
            string filename = Path.GetFileName(filePath);

            // Clears any buffered page output so the download holds only the file bytes.
            Response.Clear();
            Response.AddHeader("Content-Disposition", "attachment; filename=" + filename);

            try
            {
                iStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);

                // Length of the file:
                lDataToRead = iStream.Length;

                // Content-Length is taken from the file length before any data is sent.
                Response.AddHeader("Content-Length", lDataToRead.ToString());

                Response.ContentEncoding = System.Text.Encoding.UTF8;

                Response.ContentType = "application/octet-stream";

                while (lDataToRead > 0)
                {
                    // Verify that the client is connected.
                    if (Response.IsClientConnected)
                    {
                        // Read the data in buffer
                        iBytesRead = iStream.Read(buffer, 0, 10000000);
                        // Write the data to the current output stream.
                        Response.OutputStream.Write(buffer, 0, iBytesRead);

                        // Flush the data to the HTML output.
                        Response.Flush();

                        buffer = new byte[10000000]; // Clear the buffer
                        // Subtracts the bytes actually read, which can be fewer than the buffer
                        // size on the last pass.
                        lDataToRead = lDataToRead - iBytesRead;
                    }
                    else
                    {
                        // prevent infinite loop if user disconnects
                        lDataToRead = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Trap the error, if any.
                Response.Write("Error : " + ex.Message);
            }
            finally
            {
                if (iStream != null)
                {
                    //Close the file.
                    iStream.Close();
                }
                // Ending the response after the file or the error text stops any page markup from
                // following the download.
                Response.End();
                Response.Close();
            }
        }

        /// <summary>
        /// Builds the backup path from the database file location sFullName. The .BAK file takes
        /// the MDF's base name and goes into the EPayrollUpload setting plus \BackupDB\ when that
        /// setting is present, otherwise into the MDF's own folder; C:\Data\Pay.mdf with no setting
        /// gives C:\Data\Pay.BAK. The path is returned through sCompleteAddress and stored as
        /// FILENAME_BACKUP, and any old file at that path is deleted. The result is true only if
        /// the target folder exists.
        /// </summary>
        protected bool AssignCheckFileName(String sFullName,ref String sCompleteAddress)
        {
            Boolean retVal = false;
            String strBackupLocation = "";
            String sAddress = String.Empty;
            String fileName = String.Empty;
            String fileNameWithoutExt = String.Empty;
            String sUploadLocation = String.Empty;

            OpenDB();

            //---- GET SYSTEM VARIABLE
            if (ConfigurationManager.AppSettings["EPayrollUpload"] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["EPayrollUpload"].ToString()))
            {
                sUploadLocation = ConfigurationManager.AppSettings["EPayrollUpload"].ToString().ToUpper() + @"\BackupDB\";
            }

            // Uri throws on a relative path; the exception reaches the catch in
            // ExecuteBackupEngine.
            Uri uri = new Uri(sFullName);
            sCompleteAddress = uri.LocalPath;
            //---- GET FILENAME 
            fileName = Path.GetFileName(uri.LocalPath);
            //---- GET FILENAME WITHOUT EXTENSION
            fileNameWithoutExt = Path.GetFileNameWithoutExtension(uri.LocalPath);
            //---- GET PATH
            strBackupLocation = sUploadLocation != "" ? sUploadLocation : sCompleteAddress.Replace(fileName, "");

            // FILENAME_RESTORE keeps the original MDF path, while sCompleteAddress is replaced by
            // the .BAK path below.
            Session["FILENAME_RESTORE"] = sCompleteAddress;
            sAddress = strBackupLocation + fileNameWithoutExt + ".BAK";
            Session["FILENAME_BACKUP"] = sAddress;
            sCompleteAddress = sAddress;

            //--- DELETE IF FILE EXISTS
            if (File.Exists(sAddress)) File.Delete(sAddress);

            //--- ASSIGN PATH IF EXISTS
            try
            {
                // A missing folder returns false, which the caller reports as an invalid backup
                // location.
                if (Directory.Exists(strBackupLocation))
                    retVal = true;
                else
                    retVal = false;
            }
            catch (ArgumentException ex)
            {
                // Each path exception is shown on the page and leaves the result false.
                MsgBox.ErrPrompt(this.Page,ex.Message);
            }
            catch (PathTooLongException ex)
            {
                MsgBox.ErrPrompt(this.Page,ex.Message);
            }
            catch (NotSupportedException ex)
            {
                MsgBox.ErrPrompt(this.Page,ex.Message);
            }

            return retVal;
        }

        #region BACKUP ENGINE

        /// <summary>
        /// Called by the progress bar as its task; the work is done in ExecuteBackupEngine.
        /// </summary>
        protected void pbProcessBackup_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            ExecuteBackupEngine(e);
        }

        /// <summary>
        /// Runs in this order: open the adapter, compute the path, reset both session flags, write
        /// the audit record, run the backup, close. Results go only to session, and the next
        /// Page_Load shows them.
        /// </summary>
        private void ExecuteBackupEngine(EO.Web.ProgressTaskEventArgs e)
        {
            String sLocation = String.Empty;
            // Empty when there is no DbToken or no database name in session.
            string sDatabase = Session["DbToken"] != null && !string.IsNullOrEmpty(((DbToken)Session["DbToken"]).Database) ? ((DbToken)Session["DbToken"]).Database : "";
            e.UpdateProgress(0, "");
            try
            {
                Run_Obj.OpenDB();

                // ErrMsg is reset so that a failure message read after the backup belongs to this
                // run.
                Run_Obj.DB.ErrMsg = "";
                if (AssignCheckFileName(Run_Obj.RetrieveMDFLocation(sDatabase), ref sLocation))
                {
                    Session["ERRORMSG"] = "";
                    Session["PROCESS_BACKUP"] = "";
                    AUDIT objAUDIT = new AUDIT(Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                    // Needs an EPayrollToken in session; the audit row is written before the
                    // backup runs, so it is recorded even when the backup fails.
                    objAUDIT.Generate("BACKUP", "BACKUP", "", "", ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SUserId, DateTime.Now, ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Empno, "BACKUP", "BACKUP DB OPERATION", "", PERIOD, CYCLE);
                    e.UpdateProgress(50, "");

                    // On failure the adapter's ErrMsg becomes the error that Page_Load shows.
                    if (!Run_Obj.RunFileBasedBackup(sDatabase, sLocation))
                        Session["ERRORMSG"] = Run_Obj.DB.ErrMsg;
                    else
                    {
                        Session["PROCESS_BACKUP"] = "Backup successful!";
                    }

                    e.UpdateProgress(100, "");
                }
                else
                    Session["ERRORMSG"] = "Backup location/file not valid!";

                Run_Obj.CloseDB();
            }
            catch (Exception ex)
            {
                // The adapter's own message is used ahead of the exception text, and is then
                // written to the message log before the adapter is closed.
                Session["ERRORMSG"] = !string.IsNullOrEmpty(Run_Obj.DB.ErrMsg) ? Run_Obj.DB.ErrMsg : ex.Message;
                MESSAGELOG objMESSAGELOG = new MESSAGELOG(Run_Obj.DB.dbConn, Run_Obj.DB.dbTrans);
                objMESSAGELOG.AddNew();
                objMESSAGELOG.MSG = Session["ERRORMSG"] != null ? Session["ERRORMSG"].ToString() : "ERROR: Page filebackup.aspx.cs";
                objMESSAGELOG.TRANSTAMP = DateTime.Now;
                objMESSAGELOG.MSG_ID = 0;
                objMESSAGELOG.PAGE = "FILEBACKUP.ASPX.CS";
                objMESSAGELOG.PERIOD = PERIOD;
                objMESSAGELOG.CYCLE = CYCLE;
                objMESSAGELOG.TABLE_NAME = "";
                objMESSAGELOG.TRANSTYPE = "";
                objMESSAGELOG.Save(1);
                Run_Obj.CloseDB();
            }
        }

        private void ExecuteBackupStatus(EO.Web.ProgressTaskEventArgs e, PayrollRunAdapter Run_Obj)
        {
            double percent = 0;

            while (!Run_Obj.RunFileBasedStatusCheck("CHECK BACKUP", ref percent))
            {
                e.UpdateProgress(Convert.ToInt32(percent), "");
            }
        }

        #endregion
    }
}
