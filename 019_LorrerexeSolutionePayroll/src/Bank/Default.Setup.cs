using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;
using Org.BouncyCastle.Bcpg;
using Org.BouncyCastle.Bcpg.OpenPgp;
using Org.BouncyCastle.Security;

namespace Lorrerex.eSolution.ePayroll.Bank
{
    /// <summary>
    /// The bank file page's members that came with no piece of it, written from their callers (Default,
    /// default.BankFile and the other pieces).
    /// </summary>
    public partial class Default
    {
        // The bank control report's output (Default.BankControlReport: PDF or Excel).
        public enum ReportFormat { Excel = 1, PDF }

        /// <summary>"1" where the page runs the claim GIRO (query string Page, or the Times solution's query).</summary>
        public string ClaimGiro = string.Empty;

        /// <summary>The cover reports are FlexCel workbooks (setting BankExportVersion "flexcel").</summary>
        private bool isFlexcel;

        /// <summary>Bank_Setting rows of the chosen company (custom bank file names, Custom_Bank_FileName "1").</summary>
        private DataTable dtBank_FileName = new DataTable();

        /// <summary>The name of the bank file written for encryption and upload (FTP, encrypt buttons).</summary>
        private string File = string.Empty;

        private ReportFooterMsgAdapter FooterMsg = new ReportFooterMsgAdapter();

        /// <summary>
        /// The formats whose cover report holds no NRIC (their BankExportEngine.GetDataTableForBankExport layout has
        /// no NEW_IC column), for which the mask-NRIC box is hidden.
        /// </summary>
        public static readonly List<string> OriginalFormatWithoutNRIC = new List<string> { "SWA", "OCBC", "OCBC3", "KPP", "DBS", "DBS1", "DBSL", "DBSG3" };

        /// <summary>The pay cycle chosen, as the audit record tells it.</summary>
        private string CovertCycle()
        {
            return gbCycle.SelectedItem == null ? string.Empty : gbCycle.SelectedItem.Text.Trim();
        }

        /// <summary>
        /// The message for an input of the format that can't be used (a shown date box whose text is no date), or
        /// empty where all can.
        /// </summary>
        private string validateInput(string bankCode)
        {
            TextBox[] dates = { dateEdit1, dateEdit2, dateEdit3, dateEdit4, dateEdit5, dateEdit6, dateEdit7, dateEdit8, dateEdit9 };
            DateTime d;
            foreach (TextBox date in dates)
            {
                if (date.Visible && !string.IsNullOrEmpty(date.Text) && !DateTime.TryParse(date.Text, out d))
                {
                    Label label = (Label)date.NamingContainer.FindControl("lbl" + date.ID);
                    return "Invalid date " + date.Text + (label != null && !string.IsNullOrEmpty(label.Text) ? " for " + label.Text.Trim().TrimEnd(':').Trim() : "") + ".";
                }
            }
            return string.Empty;
        }

        /// <summary>The DBSI file: the format's file, sent under the file name typed (Check asks for one).</summary>
        private void DBSI()
        {
            DBConn = new DbConnect();
            DBConn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            MemoryStream strm = new BankExportEngine().processBankExport(getStaticParams(), ref DBConn);
            string err = DBConn.ErrMsg;
            DBConn.CloseConnection();
            if (!string.IsNullOrEmpty(err))
                MsgBoxPayroll(this.Page, MessageIcon.Error, err, false);
            else if (strm == null || strm.Length == 0)
                MsgBoxPayroll(this.Page, MessageIcon.Info, "No data generated.", false);
            else
                SendFile(strm.ToArray(), textBox0.Text.Trim());
        }

        /// <summary>
        /// The bank and encryption of setting BankEncryption, "BANKCODE,METHOD[,PASSPHRASE]" (METHOD PGP, PGP-SI, CEMS,
        /// GFXSC, ICE, STD2 or PGPS; PGP-SI's signing key passphrase third); null, with the message shown, where
        /// the setting does not say both.
        /// </summary>
        private string[] GetBankEncryption()
        {
            string[] arr = BankEncryption.Split(',');
            if (arr.Length < 2 || string.IsNullOrEmpty(arr[0].Trim()) || string.IsNullOrEmpty(arr[1].Trim()))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "Bank encryption setting (BankEncryption) is not valid: " + BankEncryption, false);
                return null;
            }
            return new[] { arr[0].Trim(), arr[1].Trim().ToUpper(), arr.Length > 2 ? arr[2] : string.Empty };
        }

        /// <summary>
        /// The values of the format's inputs that take a saved value (OUTDSK_UI components in COMPONENT order: text
        /// boxes but the date boxes, lists with items, check boxes as "1"/"0"), kept for the bank and company as
        /// setComponentByBank reads them back.
        /// </summary>
        private void SaveUserInputValue()
        {
            if (ListBox1.SelectedIndex < 0)
                return;
            string bankCode = ListBox1.Items[ListBox1.SelectedIndex].Value.Trim();
            DbConnect db = new DbConnect();
            db.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            try
            {
                DataTable components = new DataTable();
                db.FillTable("SELECT COMPONENT FROM OUTDSK_UI WHERE CODE = @CODE ORDER BY COMPONENT", false, ref components, new Dictionary<string, object> { { "@CODE", bankCode } });
                List<string> values = new List<string>();
                foreach (DataRow row in components.Rows)
                {
                    Control c = form1.FindControl(row["COMPONENT"].ToString().Trim());
                    if (c is TextBox && !c.ID.Contains("dateEdit"))
                        values.Add(((TextBox)c).Text);
                    else if (c is DropDownList && ((DropDownList)c).Items.Count > 0)
                        values.Add(((DropDownList)c).SelectedValue);
                    else if (c is CheckBox)
                        values.Add(((CheckBox)c).Checked ? "1" : "0");
                }
                if (values.Count > 0)
                    new BankExportParameter().SaveParameter(bankCode, ddlComp.SelectedValue.Trim(), values, db);
            }
            finally
            {
                db.CloseConnection();
            }
        }

        /// <summary>
        /// A new month's file name of a running-number format (template with "ddmm" and a two-digit sequence, e.g.
        /// UGBIddmmNN): today's day and month, sequence 01; shown in the box where newMonth.
        /// </summary>
        private string AutoIncrementFileName(string currentName, string template, string bankCode, bool newMonth)
        {
            int at = template.IndexOf("ddmm");
            string name = template.Substring(0, at) + DateTime.Now.ToString("ddMM") + "01" + (template.Length > at + 6 ? template.Substring(at + 6) : "");
            if (newMonth)
                textBox0.Text = name;
            return name;
        }

        /// <summary>Sends the file at path to the browser under the name given.</summary>
        private void DownloadFile(string path, string name)
        {
            SendFile(System.IO.File.ReadAllBytes(path), name);
        }

        /// <summary>Sends the bytes as a file download under the name given, and ends the page.</summary>
        private void SendFile(byte[] data, string name)
        {
            Response.Clear();
            Response.ContentType = "application/octet-stream";
            Response.AddHeader("Content-Disposition", "attachment; filename=" + name);
            Response.AddHeader("Content-Length", data.Length.ToString());
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));
            Response.BinaryWrite(data);
            Response.Flush();
            Response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }

        #region Encryptions
        // PGP goes through BouncyCastle (OpenPGP); the banks' own encryption programs (DBS ICE and CEMS, OCBC GFXSC,
        // Standard Chartered, Maybank) are served by no registry and can't be had here: those refuse the file with
        // a message, as with the program missing.

        /// <summary>The format's file encrypted to the company's PGP public key (BankEncryptFilePath\COMPANY.asc).</summary>
        private void Encrypt_PGPWithPublicKey(byte[] data, string fileName, string company)
        {
            EncryptPGP(data, fileName, company, false, null);
        }

        /// <summary>As Encrypt_PGPWithPublicKey, signed with the company's secret key (COMPANY_secret.asc) and passphrase.</summary>
        private void Encrypt_PGPWithSignIn(byte[] data, string fileName, string company, string passphrase)
        {
            EncryptPGP(data, fileName, company, true, passphrase);
        }

        /// <summary>PGP signed and encrypted, with the company's secret key without passphrase.</summary>
        private void Encrypt_PGPS(byte[] data, string fileName, string company)
        {
            EncryptPGP(data, fileName, company, true, string.Empty);
        }

        private void EncryptPGP(byte[] data, string fileName, string company, bool sign, string passphrase)
        {
            string folder = string.IsNullOrEmpty(NewEncryptFilePath) ? ConfigurationManager.AppSettings["EncryptFilePath"] : NewEncryptFilePath;
            string publicKey = Path.Combine(folder ?? string.Empty, company + ".asc");
            string secretKey = Path.Combine(folder ?? string.Empty, company + "_secret.asc");
            if (!System.IO.File.Exists(publicKey) || (sign && !System.IO.File.Exists(secretKey)))
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "PGP key not found: " + (System.IO.File.Exists(publicKey) ? secretKey : publicKey), false);
                return;
            }
            byte[] encrypted;
            try
            {
                encrypted = PgpEncrypt(data, Path.GetFileName(fileName), publicKey, sign ? secretKey : null, passphrase);
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, "PGP encryption failed: " + ex.Message, false);
                return;
            }
            SendFile(encrypted, fileName + ".pgp");
        }

        private static byte[] PgpEncrypt(byte[] data, string name, string publicKeyFile, string secretKeyFile, string passphrase)
        {
            PgpPublicKey key = null;
            using (Stream s = PgpUtilities.GetDecoderStream(System.IO.File.OpenRead(publicKeyFile)))
                foreach (PgpPublicKeyRing ring in new PgpPublicKeyRingBundle(s).GetKeyRings())
                    foreach (PgpPublicKey k in ring.GetPublicKeys())
                        if (key == null && k.IsEncryptionKey)
                            key = k;
            if (key == null)
                throw new PgpException("no encryption key in " + publicKeyFile);

            PgpSecretKey signKey = null;
            if (secretKeyFile != null)
                using (Stream s = PgpUtilities.GetDecoderStream(System.IO.File.OpenRead(secretKeyFile)))
                    foreach (PgpSecretKeyRing ring in new PgpSecretKeyRingBundle(s).GetKeyRings())
                        foreach (PgpSecretKey k in ring.GetSecretKeys())
                            if (signKey == null && k.IsSigningKey)
                                signKey = k;

            MemoryStream output = new MemoryStream();
            PgpEncryptedDataGenerator encrypt = new PgpEncryptedDataGenerator(SymmetricKeyAlgorithmTag.Aes256, true, new SecureRandom());
            encrypt.AddMethod(key);
            using (Stream encrypted = encrypt.Open(output, new byte[1 << 16]))
            {
                PgpCompressedDataGenerator compress = new PgpCompressedDataGenerator(CompressionAlgorithmTag.Zip);
                using (Stream compressed = compress.Open(encrypted))
                {
                    PgpSignatureGenerator signature = null;
                    if (signKey != null)
                    {
                        signature = new PgpSignatureGenerator(signKey.PublicKey.Algorithm, HashAlgorithmTag.Sha256);
                        signature.InitSign(PgpSignature.BinaryDocument, signKey.ExtractPrivateKey((passphrase ?? string.Empty).ToCharArray()));
                        signature.GenerateOnePassVersion(false).Encode(compressed);
                    }
                    using (Stream literal = new PgpLiteralDataGenerator().Open(compressed, PgpLiteralData.Binary, name, data.Length, DateTime.UtcNow))
                        literal.Write(data, 0, data.Length);
                    if (signature != null)
                    {
                        signature.Update(data, 0, data.Length);
                        signature.Generate().Encode(compressed);
                    }
                }
            }
            return output.ToArray();
        }

        private void NoEncryption(string name)
        {
            MsgBoxPayroll(this.Page, MessageIcon.Error, "The " + name + " encryption of the bank is not part of this program: the file was not made.", false);
        }

        /// <summary>DBS ICE (IDEAL Connect) encryption through the bank's program in path.</summary>
        private void Encrypt_ICE(byte[] data, string fileName, string path) { NoEncryption("DBS ICE"); }

        /// <summary>DBS CEMS encryption.</summary>
        private void Encrypt_CEMS(byte[] data, string fileName) { NoEncryption("DBS CEMS"); }

        /// <summary>OCBC GFXSC encryption.</summary>
        private void Encrypt_GFXSC(byte[] data, string fileName) { NoEncryption("OCBC GFXSC"); }

        /// <summary>Standard Chartered (STDG3) encryption.</summary>
        private void Encrypt_STD2(byte[] data, string fileName) { NoEncryption("Standard Chartered"); }

        /// <summary>Maybank's encryption of its GIRO file.</summary>
        private void MAYBANK_ENCRYPT(byte[] data, string fileName) { NoEncryption("Maybank"); }

        /// <summary>
        /// Standard Chartered's encryption of the three STD files written to C:\Encrypt\input: the folder of the
        /// encrypted files, empty where there are none.
        /// </summary>
        private string Encrypt_STD()
        {
            NoEncryption("Standard Chartered");
            return string.Empty;
        }
        #endregion
    }
}
