/*
 * Takes a file posted to this page, checks its size against a session-configured limit, stores it
 * in the database with the employee and company codes, writes an audit record, and reports the
 * result to the parent window through a startup script. The byte limit is recomputed on every
 * request and copied to a hidden field. A session-held UploadDetail carries the uploaded file's
 * name and length.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.BusinessLogic;

namespace Lorrerex.eSolution.ePayroll.EDocument
{
    public partial class UploadEngine : EPayrollBasePage
    {
        string COMPANYCODE;
        double dmaxuploadsize;
        /// <summary>
        /// Returns the employee number selected in session, or an empty string when that session
        /// value is empty.
        /// </summary>
        private string EMP_NO
        {
            get
            {                
                if (Session["empIDSelected"].ToString() != string.Empty)
                {
                    return Session["empIDSelected"].ToString();
                }
                return string.Empty;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            COMPANYCODE = EPayrollSession.sCompanyCode;
            if (!string.IsNullOrEmpty(EPayrollSession.max_upload_size))
            {
                dmaxuploadsize=Math.Truncate(dmaxuploadsize);
                dmaxuploadsize = Convert.ToDouble(EPayrollSession.max_upload_size);
            }
            double maxUploadBytes;
            // The session limit is in megabytes; for example, 5 gives 5 * 1024 * 1024 = 5242880
            // bytes. Any value of 1 or below falls back to 1048576 bytes.
            if (dmaxuploadsize > 1)
            {
                maxUploadBytes = dmaxuploadsize * 1024 * 1024;
                hfFileSize.Value = maxUploadBytes.ToString();
            }
            else
            {
                maxUploadBytes = 1048576;
                hfFileSize.Value = "1048576";
            }
            if (IsPostBack)
            {
                UploadDetail status = (UploadDetail)Session["UploadDetail"];
                status.IsReady = false;                
              
                // A missing, empty or oversized file is rejected; a file exactly at the limit is
                // accepted.
                if ((fileUpload.PostedFile != null) && (fileUpload.PostedFile.ContentLength > 0)
                    && (fileUpload.PostedFile.ContentLength <= maxUploadBytes))
                {
                    SaveFile objFile = new SaveFile();
                    objFile.FileName = Path.GetFileName(fileUpload.PostedFile.FileName);
                    objFile.FileExtension = Path.GetExtension(fileUpload.PostedFile.FileName);
                    objFile.FileContent = fileUpload.FileBytes;
                    objFile.EmpNo = EMP_NO;
                    objFile.CompanyCode = COMPANYCODE;
                    objFile.filesize = fileUpload.PostedFile.ContentLength; 
                    // The audit object is built on this same connection and transaction, so
                    // CloseDB must run after both the save and the audit entry.
                    this.OpenDB();
                    objFile.SaveFileInDB(ref this.DbConn);
                    AUDIT objAudit = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);
                    string FileName = String.Empty;
                    // Names longer than 50 characters are cut to their first 49; for example, a
                    // 60-character name is audited as 49 characters, while a 50-character name is
                    // kept whole.
                    if (objFile.FileName.Length > 50)
                    {
                        FileName = objFile.FileName.Substring(0, 49);
                    }
                    else
                    {
                        FileName = objFile.FileName;
                    }
                    objAudit.Generate("EDOCUMENT", "FILECONTENT", "", FileName, EPayrollSession.sUserId, DateTime.Now, EMP_NO, "INSERT", "", "", Lorrerex.WebUtil.LoginSession.Period, Lorrerex.WebUtil.LoginSession.Cycle);
                    this.CloseDB();
                    string len = Path.GetFileName(fileUpload.PostedFile.FileName);
                   
                    status.ContentLength = fileUpload.PostedFile.ContentLength;
                    status.FileName = len;
                    status.UploadedLength = 0;
                    status.IsReady = true;
                 
                    // The file name is JavaScript-encoded before it goes inside the quoted script
                    // arguments, and the uploaded length is reported as 0.
                    ScriptManager.RegisterStartupScript(this, typeof(UploadEngine),
                        "progress", String.Format("window.parent.onComplete(1,'File uploaded successfully.','{0}','{1} of {2} Bytes');",
                            HttpUtility.JavaScriptStringEncode(len), status.UploadedLength, status.ContentLength), true);
                }
                else
                {
                    ScriptManager.RegisterStartupScript(this, typeof(UploadEngine),
                        "progress", "window.parent.onComplete(4, 'There was a problem with the file.','','0 of 0 Bytes');", true);
                }
                // IsReady is cleared at the end of every postback, whether or not the upload
                // succeeded.
                status.IsReady = false;
            }
        }
    }
}
