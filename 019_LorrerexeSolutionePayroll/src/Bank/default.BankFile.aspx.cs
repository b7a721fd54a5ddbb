/*
 * Handles the bank export button of a payroll page. Check gates the request on a selected format
 * code, the service type, the session's wage-hiding flag and claim giro rules. Button1_Click then
 * either hands the "DBSI" code to its own routine, or writes an audit record and runs an export
 * engine chosen by the session country. For codes other than "STD" the engine returns one stream,
 * which is either passed to an Encrypt_ routine picked by code, Customize_Company and the
 * encryption checkbox, or sent to the browser under a name and content type built from the page's
 * text boxes; "STD" runs the engine three times and sends one zip. The page fields DBConn,
 * globalParams and accesstoken are reassigned on each click, and every branch reads the format
 * code from ListBox1's selected item, while GetShortFormCycle and getAddQryByBankCode turn
 * StaticParams into SQL fragments.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Linq;
using System.Security.Cryptography;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BankCashCheq;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Controllers;
using Lorrerex.eSolution.ePayroll.BankExport;
using Lorrerex.eSolution.ePayroll.BankExport.Controllers;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Infragistics.WebUI.UltraWebGrid;

using System.Security;
using System.Security.Cryptography.X509Certificates;

using System.Globalization;
using System.Web.UI;
using ICSharpCode.SharpZipLib.Zip;
using Lorrerex.Solution.Shared.Common.Query;
using Lorrerex.eSolution.Class;

using Lorrerex.eSolution.ePayroll.Adapters.Bank;
namespace Lorrerex.eSolution.ePayroll.Bank
{
    public partial class Default : EPayrollBasePage
    {
        /// <summary>
        /// To check the files to retrieve the bank file
        /// </summary>
        protected bool Check()
        {
            // An empty list means there are no format codes to export; the later steps read
            // ListBox1.Items[SelectedIndex], so this test comes first.
            if (this.ListBox1.Items.Count == 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "No Data.", false);
                return false;
            }
            else if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBEBS" 
                && this.comboBox1.SelectedValue == "EXPRESS" && this.comboBox3.SelectedValue == "I")

            {
                // The only combination rejected here is this format code with comboBox1 set to
                // "EXPRESS" and comboBox3 set to "I"; any other service type goes on to the next
                // checks.
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Service Type must be Normal!", false);
                return false;
            }
            else
            {
                // The session token is cast directly, so Check expects "EPayrollToken" to be
                // present in session; a SIsWageHIde value of "Y" blocks the export for this user.
                string sauditwage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                if (sauditwage == "Y")
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "You are not authorize to perform this action", false);
                    return false;
                }
                else
                {
                    // Only the "DBSI" code needs textBox0 filled at this stage; the other codes go
                    // on to validateInput in Button1_Click.
                    if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "DBSI")
                    {
                        if (string.IsNullOrEmpty(this.textBox0.Text))
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please fill file name.", false);
                            return false;
                        }
                    }

                    // In claim giro mode (ClaimGiro "1") for one Customize_Company value, only the
                    // "TKM1" and "SMBCG3" codes are accepted; in claim giro mode for any other
                    // company every code passes this test.
                    if (this.ClaimGiro == "1" && EPayrollSession.Customize_Company == "UNIX")
                    {
                        if(this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() != "TKM1" 
                            && this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() != "SMBCG3")
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select SMBC BANK (Claim Giro) or BANK OF TOKYO MITSUBISHI(Claim Giro) bank file.", false);
                            return false;
                        }                        
                    }
                    // True only after every check above has passed; each failure shows its own
                    // warning and returns false, so at most one message appears per click.
                    return true;
                }
            }
        }

        /// <summary>
        /// Runs Check, then validateInput, then generation; a message box at any stage ends the
        /// click with no download, while a successful download ends the response through
        /// Response.End or CompleteRequest.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            if (Check())
            {
                // validateInput returns a message for the selected code; any non-empty text is
                // shown and stops the click before auditing or generating.
                string sMsg = validateInput(this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim());
                if (!string.IsNullOrEmpty(sMsg))
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, sMsg, false);
                }
                else if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "DBSI")
                {
                    // "DBSI" skips the audit insert and the engine below; all of its work happens
                    // inside DBSI().
                    DBSI();
                }
                else
                {
                    // The token is stored in the page field and passed to InsertAuditMain; a new
                    // audit client is created on every click.
                    accesstoken = GetAccessToken();
                    AuditService.AuditBALClient bal = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
                    BO.Audit aud = new BO.Audit();
                    aud.Period.Value = LoginSession.Period;
                    aud.Cycle.Code = LoginSession.Cycle;
                    // Claim giro mode audits against the MEDICAL table's EMPLOYER_AMOUNT, ordinary
                    // exports against BANKTRX's AMOUNT; the format code and cycle go into NewValue
                    // either way.
                    if (this.ClaimGiro == "1")
                    {
                        aud.Operation = "Claim Giro";
                        aud.TableName = "MEDICAL";
                        aud.FieldName = "EMPLOYER_AMOUNT";
                    }
                    else
                    {
                        aud.Operation = "Bank Export";
                        aud.TableName = "BANKTRX";
                        aud.FieldName = "AMOUNT";
                    }                    
                    // NewValue is the trimmed code, " - Pay Cycle:" and CovertCycle()'s text,
                    // passed to Encrypt_Audit together with the session's IsEncrypt flag; the code
                    // "AME1" gives "AME1 - Pay Cycle:" followed by the cycle text.
                    aud.NewValue = BO.Query.Encrypt_Audit(this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() + " - Pay Cycle:" + CovertCycle(), EPayrollSession.IsEncrypt);
                    aud.User.UserID = EPayrollSession.sUserId;
                    aud.TranStamp = DateTime.Now;
                    // A non-empty XQuery in the session marks the entry as "AD-HOC QUERY USED";
                    // otherwise the description stays empty.
                    aud.Otherdesciption = EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "";
                    // The audit row is written before any file is generated, so it is recorded
                    // even when generation later fails or yields no data.
                    bal.InsertAuditMain(aud, accesstoken);
                    // A Malaysian payroll's file goes through the Malaysian engine, whose members hide the base's.
                    dynamic script = EPayrollSession.Country == "MALAYSIA" ? new BankExportEngineMYS() : new BankExportEngine();

                    // Holds the generated bytes; it stays null until the engine returns, and the
                    // encryption branches below test it again before use.
                    byte[] fileContentArr = null;
                    // The engine's output stream; the plain download path also reads it directly
                    // for the binary formats and closes it at the end.
                    System.IO.MemoryStream strm = null;
                    string filename = string.Empty;
                    string sReplace = string.Empty;
                    // Final download name after template substitution; it is also the file name
                    // for the one case that writes to a server folder.
                    string tempFilename = string.Empty;
                    // Set from the extension typed in textBox0; it decides between the raw binary
                    // write and the encoding round trip.
                    bool isExcelFileType = false;

                    // globalParams and DBConn are page fields renewed on every click; DBConn is
                    // opened with the session's DbToken and handed to the engine, which reports
                    // problems through DBConn.ErrMsg.
                    globalParams = new BankCashCheq.Controllers.GlobalParams();
                    DBConn = new DbConnect();
                    DBConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                    // Every code but "STD" yields one file from one engine call; "STD" is handled
                    // in the region below and yields a zip.
                    if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() != "STD")
                    {
                        try
                        {
                            // Any code whose upper-cased text contains "XML" takes the XML engine
                            // call, so the last test also covers the three named codes; every
                            // other code uses processBankExport with the connection passed by
                            // reference.
                            if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "HSBCXML"
                                || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "JPMXML" || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "BNPXML"
                                || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim().ToUpper().Contains("XML"))
                                strm = script.processBankExportXML(getStaticParams(), DBConn);
                            else
                                strm = script.processBankExport(getStaticParams(), ref DBConn);
                            // An empty stream is turned into the "No data generated." exception,
                            // so the catch below can report it as information rather than as an
                            // error.
                            fileContentArr = strm.ToArray();
                            if (fileContentArr.Length == 0)
                            {
                                throw new Exception("No data generated.");
                            }
                            Response.Clear();

                            // The engine may record an error in DBConn.ErrMsg without throwing; in
                            // that case its text is shown and nothing is downloaded.
                            if (DBConn.ErrMsg != "")
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DBConn.ErrMsg, false);
                                return;
                            }
                            // The connection is closed here only on the success path.
                            DBConn.CloseConnection();
                        }
                        catch (Exception err)
                        {
                            // The catch checks in order: an error kept on the connection, then the
                            // no-data case matched by its exact message text, then any other
                            // exception, shown after a "Bank Export has issue:" prefix.
                            if (DBConn.ErrMsg != "")
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Error, DBConn.ErrMsg, false);
                                return;
                            }
                            if (err.Message == "No data generated.")
                            {
                                MsgBoxPayroll(this.Page, MessageIcon.Info, err.Message, false);
                                return;
                            }
                            MsgBoxPayroll(this.Page, MessageIcon.Error, "Bank Export has issue: " + err.Message, false);
                            return;
                        }

                        // The branches below are tried in order and the first match wins; each
                        // hands the bytes and the textBox0 name to one Encrypt_ routine, and in
                        // these branches this method writes nothing to the response itself. The
                        // final else is the only path here that records the export date and sends
                        // the plain file.
                        if (fileContentArr != null && fileContentArr.Length > 0
                            && this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "MAYBANK"
                            && EPayrollSession.G3_nonencrypt != "1")
                        {
                            // This code is encrypted unless the session flag G3_nonencrypt is "1";
                            // the encryption checkbox is not read.
                            MAYBANK_ENCRYPT(fileContentArr, this.textBox0.Text);
                        }
                        else if (fileContentArr != null && fileContentArr.Length > 0 && this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UDFG3" && (EPayrollSession.Customize_Company == "ZALSAZO" || EPayrollSession.Customize_Company == "ZALSAZO_NO_CLAIM"))
                        {
                            // Chosen by the code plus one of two Customize_Company values, again
                            // without reading cbxEncryption.
                            Encrypt_PGPS(fileContentArr, this.textBox0.Text, EPayrollSession.Customize_Company);
                        }
                        else if (fileContentArr != null && fileContentArr.Length > 0 && this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "STDG3" && EPayrollSession.Customize_Company == "BIOSEN")
                        {
                            // Same routine as the next branch: for this company the code is always
                            // encrypted, for other companies only when cbxEncryption is ticked.
                            Encrypt_STD2(fileContentArr, this.textBox0.Text);
                        }
                        else if (fileContentArr != null && fileContentArr.Length > 0 && this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "STDG3" && cbxEncryption.Checked)
                        {
                            Encrypt_STD2(fileContentArr, this.textBox0.Text);
                        }
                        else if (fileContentArr != null && fileContentArr.Length > 0 && this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "DBS" && cbxEncryption.Checked && EPayrollSession.Customize_Company == "MERCURE")
                        {
                            // Encrypt_ICE gets its path from the "EncryptFilePath" app setting
                            // here, whereas the next branch passes NewEncryptFilePath for two
                            // other companies.
                            Encrypt_ICE(fileContentArr, this.textBox0.Text, ConfigurationManager.AppSettings["EncryptFilePath"]);
                        }
                        else if (fileContentArr != null && fileContentArr.Length > 0 && this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "DBS" && cbxEncryption.Checked && (EPayrollSession.Customize_Company == "CMERCURE" || EPayrollSession.Customize_Company == "STS"))
                        {
                            Encrypt_ICE(fileContentArr, this.textBox0.Text, NewEncryptFilePath);
                        }
                        else if (fileContentArr != null && fileContentArr.Length > 0 && this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "DBSI3" && cbxEncryption.Checked)
                        {
                            // The "DBSI3" code uses the app-setting path for any company once the
                            // checkbox is ticked.
                            Encrypt_ICE(fileContentArr, this.textBox0.Text, ConfigurationManager.AppSettings["EncryptFilePath"]);
                        }
                        else if (fileContentArr != null && fileContentArr.Length > 0 && this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "DBS1" && cbxEncryption.Checked)
                        {
                            Encrypt_CEMS(fileContentArr, this.textBox0.Text);
                        }
                        else if (fileContentArr != null && fileContentArr.Length > 0 && this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "OCBC3" && cbxEncryption.Checked)
                        {
                            Encrypt_GFXSC(fileContentArr, this.textBox0.Text);
                        }
                        else if(fileContentArr != null && fileContentArr.Length > 0 && this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "HEXG3" && EPayrollSession.Customize_Company == "DORNIER")
                        {
                            // This branch passes an empty string as the last argument; the
                            // configured path further down passes arrBank[2] instead.
                            Encrypt_PGPWithSignIn(fileContentArr, this.textBox0.Text, EPayrollSession.Customize_Company, "");
                        }                        
                        else if (fileContentArr != null && fileContentArr.Length > 0 && (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "TKM1" && EPayrollSession.Customize_Company == "TTAP"
                                 || (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "MUFG" && EPayrollSession.Customize_Company == "TRICOR"))
                                 || (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "BNPXML" && EPayrollSession.Customize_Company == "THALES"))
                        {
                            // Since && binds tighter than ||, the last pairing sits outside the
                            // content tests; content is still present whenever it matches, because
                            // an empty result was thrown and returned from earlier.
                            Encrypt_PGPWithPublicKey(fileContentArr, this.textBox0.Text, EPayrollSession.Customize_Company);
                        }
                        else if(fileContentArr != null && fileContentArr.Length > 0 && !string.IsNullOrEmpty(BankEncryption) && cbxEncryption.Checked)
                        {
                            // Configured encryption applies when BankEncryption is set and the
                            // checkbox is ticked: arrBank[0] is the format code it covers,
                            // arrBank[1] the method name and arrBank[2] the extra value used by
                            // "PGP-SI". A null array ends the click without a message.
                            string[] arrBank = GetBankEncryption();
                            if (arrBank == null)
                            {
                                return;
                            }
                            string sBankEncrypt = arrBank[0].ToString();
                            // When the selected code differs from arrBank[0], neither encryption
                            // nor a download happens on this click.
                            if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == sBankEncrypt)
                            {
                                string sEncrypt = arrBank[1].ToString();
                                // Method names are compared exactly; a name matching none of these
                                // cases also ends the click with no output.
                                switch (sEncrypt)
                                {
                                    case "PGP":
                                        Encrypt_PGPWithPublicKey(fileContentArr, this.textBox0.Text, EPayrollSession.Customize_Company);
                                        break;
                                    case "PGP-SI":
                                        Encrypt_PGPWithSignIn(fileContentArr, this.textBox0.Text, EPayrollSession.Customize_Company, arrBank[2]);
                                        break;
                                    case "CEMS":
                                        Encrypt_CEMS(fileContentArr, this.textBox0.Text);
                                        break;
                                    case "GFXSC":
                                        Encrypt_GFXSC(fileContentArr, this.textBox0.Text);
                                        break;
                                    case "ICE":
                                        Encrypt_ICE(fileContentArr, this.textBox0.Text, NewEncryptFilePath);
                                        break;
                                    case "STD2":
                                        Encrypt_STD2(fileContentArr, this.textBox0.Text);
                                        break;
                                    case "PGPS":
                                        Encrypt_PGPS(fileContentArr, this.textBox0.Text, EPayrollSession.Customize_Company);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Plain download path: records the export date, picks a file name and
                            // content type, then writes the bytes and ends the response.
                            try
                            {
                                string auditSql = string.Empty;
                                //audit bank export date.
                                auditSql = "UPDATE PAYPARA1 SET BANK_EXPORT_DATE='" + DateTime.Parse(this.dateEdit1.Text).ToString("yyyy-MM-dd") + "' WHERE PROFILECODE = 'DEFAULT'";                                
                                DbConnect DBConn = new DbConnect();
                                DBConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                                DBConn.ExecuteNonQuery(auditSql, false);
                                DBConn.CloseConnection();

                                // Drops anything buffered so far before the download headers are
                                // added.
                                Response.Clear();

                                // The listed codes take their name from comboBox0 or from the
                                // textBox0 template, unless lbltextBox0 contains "AI", in which
                                // case they use the general naming in the last branch.
                                if ((this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2KN"
                                    || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2K"
                                    || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBEBS"
                                    || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBBIB"
                                    || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBM"
                                    || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBPN")
                                    && !this.lbltextBox0.Text.Contains("AI"))
                                {
                                    string sOutputFilename = string.Empty;

                                    // First match wins. A comboBox0 text with "ddmm" for five
                                    // codes gives its first four characters, today's ddMM and
                                    // "01.txt", so "ABCDddmm" becomes "ABCD" + ddMM + "01.txt".
                                    // Next, a textBox0 name with "ddmm" for two codes gets "ddmm"
                                    // replaced and ".txt" in place of its extension. A comboBox0
                                    // text with "ddmm" for the remaining code gets the
                                    // four-plus-ddMM-plus-"01" name without extension; anything
                                    // else uses comboBox0's text trimmed.
                                    if (this.comboBox0.SelectedItem != null 
                                        && (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBEBS" 
                                        || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBBIB"
                                        || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2KN"
                                        || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBYR2K"
                                        || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBPN")
                                        && this.comboBox0.SelectedItem.Text.Contains("ddmm"))
                                        sOutputFilename = this.comboBox0.SelectedItem.Text.Substring(0, 4) + DateTime.Now.ToString("ddMM") + "01.txt";
                                    else if (this.textBox0.Text.Contains("ddmm") && (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBBIB" || this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "UOBEBS"))
                                        sOutputFilename = System.IO.Path.GetFileNameWithoutExtension(this.textBox0.Text).Replace("ddmm", DateTime.Now.ToString("ddMM")) + ".txt";
                                    else if (this.comboBox0.SelectedItem.Text.Contains("ddmm"))
                                        sOutputFilename = this.comboBox0.SelectedItem.Text.Substring(0, 4) + DateTime.Now.ToString("ddMM") + "01";
                                    else
                                        sOutputFilename = this.comboBox0.SelectedItem.Text.Trim();

                                    // These names go out as a generic binary attachment, whatever
                                    // their extension.
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + sOutputFilename.Trim());
                                    Response.ContentType = "application/octet-stream";

                                    tempFilename = sOutputFilename.Trim();
                                }
                                // AME file export without file extension
                                else if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "AME1")
                                {                                    
                                    // The attachment name is the format code itself, with no
                                    // extension and no content type check.
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim());
                                    Response.ContentType = "application/octet-stream";
                                }
                                else
                                {
                                    // The extension used for the content type comes from textBox0
                                    // as typed, not from the substituted name: "pay_*DATE*.csv"
                                    // gives "csv". A name without a dot yields the whole name,
                                    // which then matches no listed type unless it equals one.
                                    string[] arr = textBox0.Text.Trim().Split('.'); // valid file name - File.xxx
                                    tempFilename = textBox0.Text.Trim();

                                    // With an "AI" label, "ddmm" in the name becomes today's day
                                    // and month digits (ddMM).
                                    if (lbltextBox0.Text.Contains("AI") && textBox0.Text.Contains("ddmm"))
                                    {
                                        tempFilename = textBox0.Text.Replace("ddmm", DateTime.Now.ToString("ddMM")).Trim();
                                    }

                                    // Placeholders are replaced in this order: *ORGID* with
                                    // textBox1, *DBNAME* with the login company, *DATE* with today
                                    // as yyyyMMdd; "*DBNAME*_*DATE*.txt" for company "ABC" becomes
                                    // "ABC_" followed by eight date digits and ".txt".
                                    if (tempFilename.Contains("*ORGID*"))
                                        tempFilename = tempFilename.Replace("*ORGID*", textBox1.Text.Trim());

                                    if (tempFilename.Contains("*DBNAME*"))
                                        tempFilename = tempFilename.Replace("*DBNAME*", LoginSession.Company.Trim());

                                    if (tempFilename.Contains("*DATE*"))
                                        tempFilename = tempFilename.Replace("*DATE*", DateTime.Now.ToString("yyyyMMdd"));

                                    // *BATCHID* is filled only for the "DBSIHH" code with one
                                    // Customize_Company value: the counter stored in OUTDSK_D goes
                                    // into the name and is then raised by one, so a stored "7"
                                    // names this file and leaves "8" for the next. For other codes
                                    // the placeholder stays in the name.
                                    if (tempFilename.Contains("*BATCHID*"))
                                    {
                                        //system generated batch id
                                        if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "DBSIHH" && EPayrollSession.Customize_Company == "ESPLANADE")
                                        {
                                            string orgid = string.Empty;
                                            DBConn = new DbConnect();
                                            DBConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                                            DBConn.ExecuteScalar("SELECT [VALUE] FROM OUTDSK_D WHERE CODE='DBSIHH' AND FORMULA_CODE = 'FRID'", false, ref orgid);
                                            tempFilename = tempFilename.Replace("*BATCHID*", orgid);
                                            // The counter is kept as text: it is converted to INT,
                                            // incremented and written back as NVARCHAR(10).
                                            DBConn.ExecuteNonQuery("UPDATE OUTDSK_D SET [VALUE] = CONVERT(NVARCHAR(10),(CONVERT(INT, [VALUE]) + 1)) WHERE CODE = 'DBSIHH' AND FORMULA_CODE = 'FRID'", false);
                                            DBConn.CloseConnection();
                                        }
                                    }


                                    // This code and company pair gets no content type or
                                    // attachment header, since its file is written to a server
                                    // folder further down instead.
                                    if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "DBSIHH" && EPayrollSession.Customize_Company == "ESPLANADE")
                                    { }
                                    else
                                    {
                                        // Extensions are matched case-insensitively through
                                        // ToUpper; an unlisted one shows an error and stops, after
                                        // the export date update above has already run.
                                        if (arr[arr.Length - 1].ToUpper() == "CSV")
                                            Response.ContentType = "text/csv";
                                        else if (arr[arr.Length - 1].ToUpper() == "TXT" || arr[arr.Length - 1].ToUpper() == "APC")
                                            Response.ContentType = "text/plain";
                                        else if (arr[arr.Length - 1].ToUpper() == "XLS" || arr[arr.Length - 1].ToUpper() == "XLSX")
                                            Response.ContentType = "application/ms-excel";
                                        else if (arr[arr.Length - 1].ToUpper() == "XML")
                                            Response.ContentType = "text/xml";
                                        else if (arr[arr.Length - 1].ToUpper() == "DBSSSGSG")
                                            Response.ContentType = "application/octet-stream";
                                        else
                                        {
                                            MsgBoxPayroll(this.Page, MessageIcon.Error, "File format not supported.", false);
                                            return;
                                        }

                                        // Excel extensions later send the engine's stream
                                        // unchanged, without the encoding round trip.
                                        isExcelFileType = (arr[arr.Length - 1].ToUpper() == "XLSX" || arr[arr.Length - 1].ToUpper() == "XLS");

                                        Response.AddHeader("Content-Disposition", "attachment; filename=" + tempFilename.Trim());
                                    }
                                }

                                //set cookie to track file download
                                Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));
                                
                                // The file is saved under the "Bank_File_Export" app setting
                                // folder with the file-name part of the substituted name; if the
                                // setting is missing or empty nothing is saved, and no file
                                // content is written to the response in either case.
                                if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "DBSIHH" && EPayrollSession.Customize_Company == "ESPLANADE")
                                {
                                    if (ConfigurationManager.AppSettings["Bank_File_Export"] != null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["Bank_File_Export"]))
                                        System.IO.File.WriteAllBytes(ConfigurationManager.AppSettings["Bank_File_Export"].ToString() + "\\" + Path.GetFileName(tempFilename), fileContentArr);
                                }
                                else
                                {
                                    // These codes and Excel files are sent as the stream's raw
                                    // bytes, with Content-Length taken from the stream;
                                    // BinaryWrite passes the bytes as they are.
                                    if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "CITIG3" || 
                                        this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "RHB" ||
                                        this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "ICBC"
                                        || isExcelFileType)
                                    {
                                        Response.AddHeader("Content-Length", strm.Length.ToString());

                                        Response.ContentEncoding = System.Text.Encoding.UTF8;
                                        Response.BinaryWrite(strm.ToArray());
                                    }
                                    else
                                    {
                                        // Other formats are decoded and re-encoded with one
                                        // encoding: UTF-8 unless ddlFileFormat names another,
                                        // which must be a name Encoding.GetEncoding accepts or the
                                        // call throws into the catch below. The same name is set
                                        // as the response charset.
                                        System.Text.Encoding encoding = System.Text.Encoding.UTF8;
                                        if (this.ddlFileFormat.Text.Trim() != string.Empty)
                                        {
                                            encoding = Encoding.GetEncoding(this.ddlFileFormat.Text.Trim());
                                            Response.Charset = this.ddlFileFormat.Text.Trim();
                                        }
                                        
                                        // Convert the file content to string using the encoding
                                        string text = encoding.GetString(fileContentArr);

                                        // Convert the result back to byte array using the converted encoding
                                        byte[] convertedResult = encoding.GetBytes(text);

                                        // Content-Length comes from the original array, while the
                                        // converted array is what gets written.
                                        Response.AddHeader("Content-Length", fileContentArr.Length.ToString());
                                        Response.ContentEncoding = encoding;
                                        Response.BinaryWrite(convertedResult);
                                    }
                                }

                                // Response.End ends the request once the buffered file has been
                                // flushed.
                                Response.Flush();
                                Response.End();
                                strm.Flush();
                                strm.Close();
                            }
                            catch (Exception err)
                            {
                                // Any failure in this path, including the date update or an
                                // unknown encoding name, shows one generic message; the exception
                                // text is not displayed.
                                MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed creating file.", false);
                            }
                        }


                    }

                    #region STD ENCRYPTION
                    else if (this.ListBox1.Items[this.ListBox1.SelectedIndex].Value.ToString().Trim() == "STD")
                    {
                        // Each run works in its own folder named by a new GUID under
                        // ../Bank/SC_Format, so separate exports do not share files; the folder is
                        // removed after sending.
                        string sFormatDir = Path.Combine(HttpContext.Current.Server.MapPath("../Bank/SC_Format"), Guid.NewGuid().ToString("N"));
                        if (Directory.Exists(sFormatDir))
                            Directory.Delete(sFormatDir,true);

                        // The zip is built on disk at this path and later streamed from it.
                        string sOutputFilenamePath = "SC_Format.zip";
                        string strOutputFilename = Path.Combine(sFormatDir, sOutputFilenamePath);

                        if (!Directory.Exists(sFormatDir))
                            Directory.CreateDirectory(sFormatDir);

                        // Entries are written through the java.util.zip stream types, and the
                        // archive is only read from disk after the using block below has ended.
                        java.io.FileOutputStream fileStream = new java.io.FileOutputStream(strOutputFilename);
                        java.util.zip.ZipOutputStream zipFile = new java.util.zip.ZipOutputStream(fileStream);

                        using (zipFile)
                        {
                            // Three passes, index 0 to 2, each a separate engine call given the
                            // index, producing girohr.txt, girodr.txt and girotr.txt in that
                            // order.
                            for (int i = 0; i < 3; i++)//sc, hre, trx
                            {
                                strm = script.processBankExport(getStaticParams(), i, DBConn);
                                // The stream is closed right after its bytes are copied; each pass
                                // gets a new stream from the engine.
                                fileContentArr = strm.ToArray();
                                strm.Flush();
                                strm.Close();

                                // An empty pass shows "Failed creating file." but the loop goes
                                // on, so the zip may hold fewer than three entries and is still
                                // sent.
                                if (fileContentArr != null && fileContentArr.Length > 0)
                                {
                                    //audit bank export date
                                    string auditSql = string.Empty;
                                    // The export date is recorded only on the third pass and only
                                    // when that pass produced data; it is written in invariant
                                    // yyyy-MM-dd form.
                                    if (i == 2)
                                    {
                                        CultureInfo culture = CultureInfo.CreateSpecificCulture("en-EN");
                                        culture.DateTimeFormat.ShortDatePattern = "yyyy-MM-dd";
                                        auditSql = "UPDATE PAYPARA1 SET BANK_EXPORT_DATE='" + DateTime.Parse(dateEdit1.Text).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' WHERE PROFILECODE = 'DEFAULT'";
                                        DbConnect DBConn = new DbConnect();
                                        DBConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
                                        DBConn.ExecuteNonQuery(auditSql, false);
                                        DBConn.CloseConnection();
                                    }

                                    filename = string.Empty;
                                    switch (i)
                                    {
                                        case 0: filename = "girohr.txt"; break;
                                        case 1: filename = "girodr.txt"; break;
                                        case 2: filename = "girotr.txt"; break;
                                    }
                                    // For one Customize_Company value with the checkbox ticked,
                                    // the plain files go to the fixed folder C:\Encrypt\input\
                                    // instead of the zip, and the zip later receives whatever
                                    // Encrypt_STD leaves in the folder it returns.
                                    if (EPayrollSession.Customize_Company == "SOLREVEL" && cbxEncryption.Checked)
                                    {
                                        System.IO.File.WriteAllBytes("C:\\Encrypt\\input\\" + filename, fileContentArr);
                                    }                                        
                                    else
                                    {
                                        // Each entry is added under its fixed name with the pass's
                                        // full byte array.
                                        java.util.zip.ZipEntry ze = new java.util.zip.ZipEntry(filename);
                                        zipFile.putNextEntry(ze);
                                        zipFile.write(fileContentArr, 0, fileContentArr.Length);
                                    }
                                    
                                }
                                else
                                    MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed creating file.", false);
                            }
                            if (EPayrollSession.Customize_Company == "SOLREVEL" && cbxEncryption.Checked)
                            {
                                // A null or empty folder name from Encrypt_STD leaves the zip with
                                // no entries in this mode.
                                string dir = Encrypt_STD();
                                if(!string.IsNullOrEmpty(dir))
                                {                                    
                                    // Every file in that folder is added under its own file name,
                                    // read whole into memory.
                                    foreach (string sFile in Directory.GetFiles(dir))
                                    {
                                        java.util.zip.ZipEntry ze = new java.util.zip.ZipEntry(Path.GetFileName(sFile));
                                        zipFile.putNextEntry(ze);
                                        fileContentArr = System.IO.File.ReadAllBytes(sFile);
                                        zipFile.write(fileContentArr, 0, fileContentArr.Length);
                                    }
                                }
                            }
                        }

                        // The finished zip is sent with its length, flushed, and then the zip file
                        // and its GUID folder are deleted before the request ends.
                        FileInfo fileInfo = new FileInfo(strOutputFilename);
                        HttpContext.Current.Response.Clear();
                        HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=SC_Format.zip");

                        HttpContext.Current.Response.Charset = "UTF-8";
                        HttpContext.Current.Response.AddHeader("Content-Length", fileInfo.Length.ToString());
                        HttpContext.Current.Response.ContentType = "application/zip";
                        HttpContext.Current.Response.WriteFile(fileInfo.FullName);

                        HttpContext.Current.Response.ContentEncoding = Encoding.UTF8;
                        HttpContext.Current.Response.Buffer = true;

                        //set cookie to track file download
                        HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue.Value));


                        HttpContext.Current.Response.Flush();
                        fileInfo.Delete();
                        Directory.Delete(sFormatDir, true);

                        // End, then SuppressContent and CompleteRequest close the request without
                        // further page output.
                        HttpContext.Current.Response.End();
                        HttpContext.Current.Response.SuppressContent = true;

                        HttpContext.Current.ApplicationInstance.CompleteRequest();

                    }
                    #endregion

                    // Drops the engine reference at the end of the click.
                    script = null;
                }

            }
        }
        
        /// <summary>
        /// Builds an SQL " IN (...) " fragment of cycle letters from StaticParams.Cycle. Cases 0 to
        /// 2 start with 'M', 'E' or both and may add claim, bonus, special and week letters; cases
        /// 3 to 9 start with one letter each and add only claim, bonus and special letters. Cycle 0
        /// with Claim1 and IncludeBonus set gives " IN ( 'M' , 'C' , 'B' ) ".
        /// </summary>
        private string GetShortFormCycle(StaticParams _staticParams)
        {
            string result;
 

            switch (_staticParams.Cycle)
            {
                // Base letter 'M'; Claim1 adds 'C', Claim2 adds 'D', then the bonus, special and
                // five week flags each add their letter.
                case 0: //Cycle 1
                    result = "( 'M' ";
                    if (_staticParams.Claim1) result = result + ", 'C' ";
                    if (_staticParams.Claim2) result = result + ", 'D' ";

                    if (_staticParams.IncludeBonus) result = result + ", 'B' ";
                    if (_staticParams.IncludeSpecial) result = result + ", 'S' ";
                    if (_staticParams.IncludeWeek1) result = result + ", '1' ";
                    if (_staticParams.IncludeWeek2) result = result + ", '2' ";
                    if (_staticParams.IncludeWeek3) result = result + ", '3' ";
                    if (_staticParams.IncludeWeek4) result = result + ", '4' ";
                    if (_staticParams.IncludeWeek5) result = result + ", '5' ";
                    break;

                // Same flags as case 0 around the base letter 'E'.
                case 1: //Cycle 2
                    result = "( 'E' ";
                    if (_staticParams.Claim1) result = result + ", 'C' ";
                    if (_staticParams.Claim2) result = result + ", 'D' ";
                    if (_staticParams.IncludeBonus) result = result + ", 'B' ";
                    if (_staticParams.IncludeSpecial) result = result + ", 'S' ";
                    if (_staticParams.IncludeWeek1) result = result + ", '1' ";
                    if (_staticParams.IncludeWeek2) result = result + ", '2' ";
                    if (_staticParams.IncludeWeek3) result = result + ", '3' ";
                    if (_staticParams.IncludeWeek4) result = result + ", '4' ";
                    if (_staticParams.IncludeWeek5) result = result + ", '5' ";

                    break;

                // Both base letters, so rows of either cycle match, plus the same optional
                // letters.
                case 2: //C1 and C2
                    result = "( 'E', 'M' ";
                    if (_staticParams.Claim1) result = result + ", 'C' ";
                    if (_staticParams.Claim2) result = result + ", 'D' ";
                    if (_staticParams.IncludeBonus) result = result + ", 'B' ";
                    if (_staticParams.IncludeSpecial) result = result + ", 'S' ";
                    if (_staticParams.IncludeWeek1) result = result + ", '1' ";
                    if (_staticParams.IncludeWeek2) result = result + ", '2' ";
                    if (_staticParams.IncludeWeek3) result = result + ", '3' ";
                    if (_staticParams.IncludeWeek4) result = result + ", '4' ";
                    if (_staticParams.IncludeWeek5) result = result + ", '5' ";

                    break;

                // Filter individually
                case 3:
                    // Base 'S', and IncludeSpecial adds 'S' again, giving " IN ( 'S' , 'S' ) "; an
                    // IN list accepts the repeat.
                    result = "( 'S' ";
                    if (_staticParams.Claim1) result = result + ", 'C' ";
                    if (_staticParams.Claim2) result = result + ", 'D' ";
                    if (_staticParams.IncludeBonus) result = result + ", 'B' ";
                    if (_staticParams.IncludeSpecial) result = result + ", 'S' ";
                    break;

                // Base 'B'; IncludeBonus repeats it in the same way.
                case 4:
                    result = "( 'B' ";
                    if (_staticParams.Claim1) result = result + ", 'C' ";
                    if (_staticParams.Claim2) result = result + ", 'D' ";
                    if (_staticParams.IncludeBonus) result = result + ", 'B' ";
                    if (_staticParams.IncludeSpecial) result = result + ", 'S' ";
                    break;

                // Cases 5 to 9 map to '1' through '5'; the week flags are not read in these cases.
                case 5:
                    result = "( '1' ";
                    if (_staticParams.Claim1) result = result + ", 'C' ";
                    if (_staticParams.Claim2) result = result + ", 'D' ";
                    if (_staticParams.IncludeBonus) result = result + ", 'B' ";
                    if (_staticParams.IncludeSpecial) result = result + ", 'S' ";
                    break;

                case 6:
                    result = "( '2' ";
                    if (_staticParams.Claim1) result = result + ", 'C' ";
                    if (_staticParams.Claim2) result = result + ", 'D' ";
                    if (_staticParams.IncludeBonus) result = result + ", 'B' ";
                    if (_staticParams.IncludeSpecial) result = result + ", 'S' ";
                    break;

                case 7:
                    result = "( '3' ";
                    if (_staticParams.Claim1) result = result + ", 'C' ";
                    if (_staticParams.Claim2) result = result + ", 'D' ";
                    if (_staticParams.IncludeBonus) result = result + ", 'B' ";
                    if (_staticParams.IncludeSpecial) result = result + ", 'S' ";
                    break;

                case 8:
                    result = "( '4' ";
                    if (_staticParams.Claim1) result = result + ", 'C' ";
                    if (_staticParams.Claim2) result = result + ", 'D' ";
                    if (_staticParams.IncludeBonus) result = result + ", 'B' ";
                    if (_staticParams.IncludeSpecial) result = result + ", 'S' ";
                    break;

                case 9:
                    result = "( '5' ";
                    if (_staticParams.Claim1) result = result + ", 'C' ";
                    if (_staticParams.Claim2) result = result + ", 'D' ";
                    if (_staticParams.IncludeBonus) result = result + ", 'B' ";
                    if (_staticParams.IncludeSpecial) result = result + ", 'S' ";
                    break;
                // Any other Cycle value returns an empty string rather than an IN clause.
                default:
                    return "";

            }

            // Wraps the base letter and every added ", 'x' " part in parentheses; the result
            // starts and ends with a space.
            result = " IN " + result + ") ";



            return result;
        }
        /// <summary>
        /// function to additional condition
        /// </summary>
        /// <param name="_staticParams"></param>
        /// <returns></returns>
        private string getAddQryByBankCode(StaticParams _staticParams)
        {
            // Returns a parenthesized BANKTRX.[BANK_ID] condition chosen by PBankCode; the three
            // named values are exact string matches, and any other value, including null, gets the
            // last condition.
            string addQryBy = string.Empty;
            if (_staticParams.PBankCode == "POSB")
            {
                // "POSB" keeps only rows whose BANK_ID is 'POSB'.
                addQryBy = "(BANKTRX.[BANK_ID] = 'POSB') ";

            }
            else if (_staticParams.PBankCode == "POSB2")
            {
                // only POSB GIRO export
                addQryBy = "((BANKTRX.[BANK_ID] = 'POSB') OR (BANKTRX.[BANK_ID] = '7171') OR (BANKTRX.[BANK_ID] = '9812')) ";
            }
            else if (_staticParams.PBankCode == "POSB3")
            {
                // "POSB3" keeps every BANK_ID except the four ids CASH, CHEQ, HOLD and RESI.
                addQryBy = "(BANKTRX.[BANK_ID] <> 'CASH' AND BANKTRX.[BANK_ID] <> 'CHEQ' AND BANKTRX.[BANK_ID] <> 'HOLD' AND BANKTRX.[BANK_ID] <> 'RESI') ";
            }
            else
            {
                // The default also excludes 'POSB' besides those four ids, so "POSB3" differs from
                // it only by keeping 'POSB' rows.
                addQryBy = "(BANKTRX.[BANK_ID] <> 'POSB' AND BANKTRX.[BANK_ID] <> 'CASH' AND BANKTRX.[BANK_ID] <> 'CHEQ' AND BANKTRX.[BANK_ID] <> 'HOLD' AND BANKTRX.[BANK_ID] <> 'RESI') ";
            }
            return addQryBy;
        }
    }
}
