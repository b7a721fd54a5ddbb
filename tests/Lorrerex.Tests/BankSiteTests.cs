using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Xunit;

using static Lorrerex.Tests.TestDatabase;
using static Lorrerex.Tests.WebSite;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The bank file, bank/cash/cheque listing, CPF, GL and import pages (019 Bank, BankCashCheq, AddOn, GL,
    /// ExportImport) over HTTP on the started program (host/start.sh), signed in as ADMIN.
    /// </summary>
    public class BankSiteTests
    {

        // The bank listing of BankCashCheq/_Default: the employee paid by bank in the login period's end-month
        // run is listed with his account and amount in the report the page opens.
        [Fact]
        public void BankListingShowsTheEmployeePaidByBankInTheRun()
        {
            string emp = "BL" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO = '" + emp + "'", "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'",
                "DELETE FROM EMP_BNK WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE) VALUES ('" + emp + "', 'Listing Tan " + emp + "', 'S1234567D', 'DEMO')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_) VALUES ('" + emp + "', '7171', '081', '3334445556', 100)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE) VALUES ('202601', 'E', '" + emp + "', 'NETT_WAGE', 'WAGES', 2345.6)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT, BANK_AMT) VALUES ('" + emp + "', '202601', 'E', '7171', '3334445556', 2345.6, 2345.6)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Post("BankCashCheq/_Default.aspx", new Dictionary<string, string>
                    {
                        { "DropDownList1", "BANK" }, { "ddlSort", "EMPCODE" }, { "gbCycle", "1" }, { "Button1", "Button1" },
                    });
                    Assert.Contains("Reports/mainrptframe.aspx", page);

                    HttpResponseMessage report = site.Send(new HttpRequestMessage(HttpMethod.Get, WebSite.EPayroll + "Reports/rptCrystalViewer.aspx"));
                    byte[] pdf = report.Content.ReadAsByteArrayAsync().Result;
                    Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
                    string text = PdfText(pdf);
                    Assert.Contains("BANK REPORT FOR THE MONTH OF JANUARY-2026", text);
                    Assert.Contains("Listing Tan " + emp, text);
                    Assert.Contains("3334445556", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The pay data import page of AddOn (WebImportMod) opens with its two lists: the import lists and
        // the kinds of pay data to import.
        [Fact]
        public void PayDataImportPageOffersTheImportListsAndKinds()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                string page = site.Get("AddOn/WebImportMod.aspx");
                Assert.Contains("List1", page);
                Assert.Contains("List2", page);
                Assert.Contains("TimeClock", page);
                Assert.Contains("Allowance", page);
            }
        }
        // The export/import run (ExportImport/Run): the process ticked to run goes through its steps (an export
        // of the employees its template's condition picks) and the page's log tells the steps and that it ended.
        [Fact]
        public void RunPageRunsTheTickedProcessAndLogsItsSteps()
        {
            string[] cleanup =
            {
                "DELETE FROM PDETAIL WHERE PDEXTERNALTABLENAME = 'RUN21_STEP'", "DELETE FROM PHEADER WHERE PHNAME = 'RUN21 PROCESS'",
                "DELETE FROM TCONDITION WHERE TCNAME = 'RUN21 CONDITION'", "DELETE FROM TDETAIL WHERE TDTABLENAME = 'RUN21'",
                "DELETE FROM THEADER WHERE THNAME = 'RUN21 TEMPLATE'", "DELETE FROM PLOGIC WHERE PLNAME = 'RUN21 EXPORT SQL'",
            };
            Run(cleanup);
            string file = Path.Combine(Path.GetTempPath(), "run21_" + Guid.NewGuid().ToString("N") + ".csv");
            Run("INSERT INTO THEADER (THNAME, THTABLE) VALUES ('RUN21 TEMPLATE', 'EMPLOYEE')",
                "INSERT INTO TDETAIL (THID, TDTABLENAME, TDCOLUMNNAME, TDEXTERNALCOLUMNNAME) SELECT THID, 'RUN21', 'EMP_NO', 'EMP_NO' FROM THEADER WHERE THNAME = 'RUN21 TEMPLATE'",
                "INSERT INTO TCONDITION (THID, TCNAME, CONDITION) SELECT THID, 'RUN21 CONDITION', '' FROM THEADER WHERE THNAME = 'RUN21 TEMPLATE'",
                "INSERT INTO PLOGIC (PLNAME) VALUES ('RUN21 EXPORT SQL')",
                "INSERT INTO PHEADER (PLID, PHNAME, PHAUTOMATED, PHRUN, PHFILENAME) SELECT PLID, 'RUN21 PROCESS', 0, 1, '" + file + "' FROM PLOGIC WHERE PLNAME = 'RUN21 EXPORT SQL'",
                "INSERT INTO PDETAIL (PHID, TCID, PDEXTERNALTABLENAME, PDRUN, PDAUTOMATED) SELECT PHID, (SELECT TCID FROM TCONDITION WHERE TCNAME = 'RUN21 CONDITION'), 'RUN21_STEP', 1, 0 FROM PHEADER WHERE PHNAME = 'RUN21 PROCESS'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("ExportImport/Run.aspx");
                    Assert.Contains("RUN21 PROCESS", page);
                    // the run box of the process's row
                    Match row = Regex.Match(page, "RUN21 PROCESS</td>.*?name=\"([^\"]*chkPHRun)\"", RegexOptions.Singleline);
                    Assert.True(row.Success);
                    string log = site.PostBack("ExportImport/Run.aspx", page, new Dictionary<string, string>
                    {
                        { row.Groups[1].Value, "on" }, { "ctl00$cpEI$btnStart", "btnStart" },
                    });
                    Assert.Contains("Running PHName:RUN21 PROCESS", log);
                    Assert.Contains("Process Complete", log);
                }
            }
            finally
            {
                Run(cleanup);
                File.Delete(file);
            }
        }

        // The export/import run's SFTP transfer (ExportImport/Run, customised company HNF): for a process named HNF
        // whose file name is a folder, the run encrypts the folder's *_hnf.txt files (AES, with the AesPassword of the
        // company's SFTP_CREDENTIAL_SETTING rows) into its OUT folder and sends them by SFTP to the server those rows
        // name (host/start.sh's openssh-server on 127.0.0.1, user epsftp); the page's log tells the upload.
        [Fact]
        public void RunPageSendsTheEncryptedFileBySftp()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sftp21_" + Guid.NewGuid().ToString("N"));
            string name = "run21_" + Guid.NewGuid().ToString("N").Substring(0, 8) + "_hnf.txt";
            string[] cleanup =
            {
                "DELETE FROM PDETAIL WHERE PDEXTERNALTABLENAME = 'SFTP21_STEP'", "DELETE FROM PHEADER WHERE PHNAME = 'SFTP21 HNF PROCESS'",
                "DELETE FROM TCONDITION WHERE TCNAME = 'SFTP21 CONDITION'", "DELETE FROM TDETAIL WHERE TDTABLENAME = 'SFTP21'",
                "DELETE FROM THEADER WHERE THNAME = 'SFTP21 TEMPLATE'", "DELETE FROM PLOGIC WHERE PLNAME = 'SFTP21 EXPORT SQL'",
                "DELETE FROM SFTP_CREDENTIAL_SETTING WHERE COMPANY = 'HNF'", "DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'",
            };
            System.Data.DataTable setting = Read("SELECT [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'");
            Run(cleanup);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name), "EMP_NO,EMP_NAME\r\nSF0001,Sftp Tan\r\n");
            Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', 'HNF')",
                "INSERT INTO SFTP_CREDENTIAL_SETTING (COUNTRY, PROFILECODE, COMPANY, [DESC], PARM) VALUES ('SINGAPORE', 'DEFAULT', 'HNF', 'IP/Address', '127.0.0.1'), ('SINGAPORE', 'DEFAULT', 'HNF', 'User ID', 'epsftp'), ('SINGAPORE', 'DEFAULT', 'HNF', 'Password', 'ePayroll#2026'), ('SINGAPORE', 'DEFAULT', 'HNF', 'Location', ''), ('SINGAPORE', 'DEFAULT', 'HNF', 'AesPassword', 'Sftp#21')",
                "INSERT INTO THEADER (THNAME, THTABLE) VALUES ('SFTP21 TEMPLATE', 'EMPLOYEE')",
                "INSERT INTO TDETAIL (THID, TDTABLENAME, TDCOLUMNNAME, TDEXTERNALCOLUMNNAME) SELECT THID, 'SFTP21', 'EMP_NO', 'EMP_NO' FROM THEADER WHERE THNAME = 'SFTP21 TEMPLATE'",
                "INSERT INTO TCONDITION (THID, TCNAME, CONDITION) SELECT THID, 'SFTP21 CONDITION', '' FROM THEADER WHERE THNAME = 'SFTP21 TEMPLATE'",
                "INSERT INTO PLOGIC (PLNAME) VALUES ('SFTP21 EXPORT SQL')",
                "INSERT INTO PHEADER (PLID, PHNAME, PHAUTOMATED, PHRUN, PHFILENAME) SELECT PLID, 'SFTP21 HNF PROCESS', 0, 1, '" + folder + "' FROM PLOGIC WHERE PLNAME = 'SFTP21 EXPORT SQL'",
                "INSERT INTO PDETAIL (PHID, TCID, PDEXTERNALTABLENAME, PDRUN, PDAUTOMATED) SELECT PHID, (SELECT TCID FROM TCONDITION WHERE TCNAME = 'SFTP21 CONDITION'), 'SFTP21_STEP', 1, 0 FROM PHEADER WHERE PHNAME = 'SFTP21 HNF PROCESS'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("ExportImport/Run.aspx");
                    Match row = Regex.Match(page, "SFTP21 HNF PROCESS</td>.*?name=\"([^\"]*chkPHRun)\"", RegexOptions.Singleline);
                    Assert.True(row.Success, page.Length > 3000 ? page.Substring(0, 3000) : page);
                    string log = site.PostBack("ExportImport/Run.aspx", page, new Dictionary<string, string>
                    {
                        { row.Groups[1].Value, "on" }, { "ctl00$cpEI$btnStart", "btnStart" },
                    });
                    Assert.Contains("sftp: uploaded " + name + ".aes", log);
                    Assert.Contains("File successfully upload.", log);
                    Assert.True(File.Exists("/home/epsftp/" + name + ".aes"), log);
                }
            }
            finally
            {
                Run(cleanup);
                if (setting.Rows.Count > 0)
                    Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', '" + setting.Rows[0][0].ToString().Replace("'", "''") + "')");
                File.Delete("/home/epsftp/" + name + ".aes");
                Directory.Delete(folder, true);
            }
        }

        // The CPF e-submission line file (AddOn/WebCPFReturnLine): for the CPF account chosen, the progress task
        // gathers the period's CPF rows through V_Employee_Status, and the next post sends the file, with the
        // employee's name record (NAD, his fund account and name) and the closing total and result records.
        [Fact]
        public void CpfLineFileHoldsTheEmployeeOfTheAccount()
        {
            string emp = "CL" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string acc = "CPF" + emp;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'",
                "DELETE FROM PGRP_TRX WHERE PAY_GROUP = '" + emp + "'", "DELETE FROM STATUTORY WHERE TRANSVALUE = '" + acc + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_GROUP, COMPANYCODE, COMPANY_CODE, EMPLOYER_CPF_REF, FUND_AC_NO, HIRED_DATE) VALUES ('" + emp + "', 'Line Lim " + emp + "', '" + emp + "', 'DEMO', 'DEMO', '" + acc + "', 'S7654321A', '2020-01-01')",
                "INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE, COUNTRY) VALUES ('DEMO', 'CPFACCNO', '" + acc + "', 'SINGAPORE')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, YEAR, PERIOD, START_DATE, MID_DATE, END_DATE) VALUES ('" + emp + "', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31')",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF) VALUES ('" + emp + "', '202601', 'E', 5000, 0, 1000, 850)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE) VALUES ('202601', 'E', '" + emp + "', 'TOTAL_CPF', 'CPF', 1000, 850, '" + acc + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("AddOn/WebCPFReturnLine.aspx");
                    Match account = Regex.Match(page, "<option[^>]*value=\"([^\"]*)\">" + acc + " \\[");
                    Assert.True(account.Success, "account " + acc + " not offered");
                    var fields = new Dictionary<string, string>
                    {
                        { "ddlCpfAccount", account.Groups[1].Value }, { "ddlPeriod", "202601" }, { "WebNumCPFLate", "0" },
                        { "WebNumFWLLate", "0" }, { "WebNumAddFWL", "0" }, { "WebNumChestFactor", "1" },
                    };
                    fields["__EVENTTARGET"] = "pbImportStatus";
                    string ran = site.PostBack("AddOn/WebCPFReturnLine.aspx", page, fields);
                    fields["__EVENTTARGET"] = "";
                    string file = site.PostBack("AddOn/WebCPFReturnLine.aspx", ran, fields);
                    Assert.Contains("NAD  PE S7654321A", file);
                    Assert.Contains("LINE LIM " + emp, file.ToUpper());
                    Assert.Contains("CNT  128", file);
                    Assert.Contains("RES  ZZ", file);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The GIRO file page (Bank/Default): the DBS format chosen for the company, the end-of-month cycle and a value
        // date makes the file through 006's BankExportEngine.processBankExport: the company's header with the value
        // date, a record for the account paid by bank in the login period's cycle, and the control totals.
        [Fact]
        public void GiroFileOfTheChosenBankAndCompanyHoldsItsPaidAccounts()
        {
            string emp = "GF" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_BNK WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM BANK_EXPORT_PARAMETER WHERE CODE = 'DBS'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE) VALUES ('" + emp + "', 'Giro Goh " + emp + "', 'S2345678B', 'DEMO')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_) VALUES ('" + emp + "', '7171', '081', '4445556667', 100)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT, BANK_AMT) VALUES ('" + emp + "', '202601', 'E', '7171', '4445556667', 2100.25, 2100.25)");
            // the page records the value date as the bank export date of the DEFAULT profile: put it back after
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            var before = new System.Data.DataTable();
            db.FillTable("SELECT BANK_EXPORT_DATE FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'", false, ref before);
            db.CloseConnection();
            object exportDate = before.Rows.Count > 0 ? before.Rows[0][0] : DBNull.Value;
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("Bank/Default.aspx");
                    Assert.Contains("value=\"DBS\"", page);
                    Assert.Contains("value=\"DEMO\"", page);
                    string file = site.PostBack("Bank/Default.aspx", page, new Dictionary<string, string>
                    {
                        { "ListBox1", "DBS" }, { "ddlComp", "DEMO" }, { "gbCycle", "1" }, { "textBox0", "DBS.txt" },
                        { "dateEdit1", "2026-01-28" }, { "cboSort", "Default" }, { "Button1", "Button1" },
                    });
                    string[] lines = file.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    Assert.True(lines.Length >= 3 && lines[0].StartsWith("020260128"), file.Length > 2000 ? file.Substring(0, 2000) : file);
                    Assert.Contains("DEMO COMPANY PTE LTD", lines[0]);
                    Assert.Contains("1" + "4445556667".PadRight(15) + ("GIRO GOH " + emp).PadRight(30) + "00002100.25" + emp, Array.ConvertAll(lines, l => l.TrimEnd()));
                    Assert.StartsWith("9", lines[lines.Length - 1]);
                }
            }
            finally
            {
                Run(cleanup);
                db = new DbConnect();
                Assert.True(db.OpenConnection(Token), db.ErrMsg);
                db.ExecuteNonQuery("UPDATE PAYPARA1 SET BANK_EXPORT_DATE = @D WHERE PROFILECODE = 'DEFAULT'", false, new Dictionary<string, object> { { "@D", exportDate } });
                db.CloseConnection();
            }
        }

        // The GIRO file page's cover report (Bank/Default, ButtonExcel; E_SETUP0 BankExportVersion "flexcel"): for the DBS
        // format and the company, 006 BankExportEngine.processBankExportAttachRpt_Flexcel fills the bank control report
        // (Bank/FlexcelReports/DBS/DBS.xls) with the company's name, the value date and the run's transfer count and
        // amount, which count the account paid by bank in the login period's cycle.
        [Fact]
        public void GiroCoverReportCarriesTheCompanyValueDateAndTransfers()
        {
            string emp = "GC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_BNK WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM E_SETUP0 WHERE [PARAM] = 'BankExportVersion' AND CATEGORY = 'ePayroll'",
            };
            System.Data.DataTable setting = Read("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'BankExportVersion' AND CATEGORY = 'ePayroll'");
            System.Data.DataTable exportDate = Read("SELECT BANK_EXPORT_DATE FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'");
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE) VALUES ('" + emp + "', 'Cover Chan " + emp + "', 'S2345679B', 'DEMO')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_) VALUES ('" + emp + "', '7171', '081', '4445556668', 100)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT, BANK_AMT) VALUES ('" + emp + "', '202601', 'E', '7171', '4445556668', 1900.50, 1900.50)",
                "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('BankExportVersion', 'ePayroll', 'flexcel')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("Bank/Default.aspx");
                    byte[] xlsx = site.PostBackForFile("Bank/Default.aspx", page, new Dictionary<string, string>
                    {
                        { "ListBox1", "DBS" }, { "ddlComp", "DEMO" }, { "gbCycle", "1" }, { "textBox0", "DBS.txt" },
                        { "dateEdit1", "2026-01-28" }, { "cboSort", "Default" }, { "ButtonExcel", "ButtonExcel" },
                    });
                    Assert.True(xlsx.Length > 2 && xlsx[0] == 'P' && xlsx[1] == 'K', Encoding.UTF8.GetString(xlsx, 0, Math.Min(xlsx.Length, 3000)));
                    NPOI.SS.UserModel.ISheet sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(new MemoryStream(xlsx)).GetSheetAt(0);
                    var values = new Dictionary<string, string>();
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                        if (sheet.GetRow(r)?.GetCell(1) != null) values[sheet.GetRow(r).GetCell(0).ToString()] = sheet.GetRow(r).GetCell(1).ToString();
                    Assert.Equal("Demo Company Pte Ltd", values["Organization"]);
                    Assert.Equal("28012026", values["Value Date"]);
                    Assert.True(int.Parse(values["No. of Transactions"]) >= 1, values["No. of Transactions"]);
                    Assert.True(decimal.Parse(values["Amount"]) >= 1900.50m, values["Amount"]);
                }
            }
            finally
            {
                Run(cleanup);
                if (setting.Rows.Count > 0)
                    Run("INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('BankExportVersion', 'ePayroll', '" + setting.Rows[0][0].ToString().Replace("'", "''") + "')");
                var db = new DbConnect();
                Assert.True(db.OpenConnection(Token), db.ErrMsg);
                db.ExecuteNonQuery("UPDATE PAYPARA1 SET BANK_EXPORT_DATE = @D WHERE PROFILECODE = 'DEFAULT'", false, new Dictionary<string, object> { { "@D", exportDate.Rows.Count > 0 ? exportDate.Rows[0][0] : DBNull.Value } });
                db.CloseConnection();
            }
        }

        // The GIRO file page's PGP encryption (Bank/Default, setting BankEncryption "DBS,PGP"): with the format's
        // encryption box ticked (an OUTDSK_UI component of DBS), the file comes encrypted to the public key kept in
        // BankEncryptFilePath (named by the customised company, none here: ".asc"), and decrypts to the GIRO file.
        [Fact]
        public void GiroFileIsEncryptedToTheCompanysPgpKey()
        {
            string emp = "GP" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string folder = Path.Combine(Path.GetTempPath(), "pgp21_" + Guid.NewGuid().ToString("N"));
            string[] cleanup =
            {
                "DELETE FROM BANKTRX WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMP_BNK WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'", "DELETE FROM OUTDSK_UI WHERE COMPONENT = 'cbxEncryption' AND CODE = 'DBS'",
                "DELETE FROM E_SETUP0 WHERE [PARAM] IN ('BankEncryption', 'BankEncryptFilePath') AND CATEGORY = 'ePayroll'", "DELETE FROM BANK_EXPORT_PARAMETER WHERE CODE = 'DBS'",
            };
            // the settings this test sets: put back after as they were
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            var settings = new System.Data.DataTable();
            db.FillTable("SELECT [PARAM], [VALUE] FROM E_SETUP0 WHERE [PARAM] IN ('BankEncryption', 'BankEncryptFilePath') AND CATEGORY = 'ePayroll'", false, ref settings);
            db.CloseConnection();
            Run(cleanup);

            // the company's key pair; the page reads the public key, the test keeps the secret one
            var rsa = new Org.BouncyCastle.Crypto.Generators.RsaKeyPairGenerator();
            rsa.Init(new Org.BouncyCastle.Crypto.KeyGenerationParameters(new Org.BouncyCastle.Security.SecureRandom(), 2048));
            var pair = new Org.BouncyCastle.Bcpg.OpenPgp.PgpKeyPair(Org.BouncyCastle.Bcpg.PublicKeyAlgorithmTag.RsaGeneral, rsa.GenerateKeyPair(), DateTime.UtcNow);
            var secret = new Org.BouncyCastle.Bcpg.OpenPgp.PgpSecretKey(Org.BouncyCastle.Bcpg.OpenPgp.PgpSignature.DefaultCertification, pair, "bank@demo",
                Org.BouncyCastle.Bcpg.SymmetricKeyAlgorithmTag.Null, new char[0], true, null, null, new Org.BouncyCastle.Security.SecureRandom());
            Directory.CreateDirectory(folder);
            using (FileStream f = File.Create(Path.Combine(folder, ".asc")))
            using (var armored = new Org.BouncyCastle.Bcpg.ArmoredOutputStream(f))
                secret.PublicKey.Encode(armored);

            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE) VALUES ('" + emp + "', 'Pgp Poh " + emp + "', 'S2345678B', 'DEMO')",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_) VALUES ('" + emp + "', '7171', '081', '5556667778', 100)",
                "INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, TRAN_AMT, BANK_AMT) VALUES ('" + emp + "', '202601', 'E', '7171', '5556667778', 1200.5, 1200.5)",
                "INSERT INTO OUTDSK_UI (COMPONENT, CODE, COMPONENTVALUE, LABELTEXT) VALUES ('cbxEncryption', 'DBS', '', 'Encryption :')",
                "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('BankEncryption', 'ePayroll', 'DBS,PGP')",
                "INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('BankEncryptFilePath', 'ePayroll', '" + folder + "')");
            System.Data.DataTable exportDate = Read("SELECT BANK_EXPORT_DATE FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("Bank/Default.aspx");
                    Assert.Contains("name=\"cbxEncryption\"", page);
                    byte[] file = site.PostBackForFile("Bank/Default.aspx", page, new Dictionary<string, string>
                    {
                        { "ListBox1", "DBS" }, { "ddlComp", "DEMO" }, { "gbCycle", "1" }, { "textBox0", "DBS.txt" },
                        { "dateEdit1", "2026-01-28" }, { "cboSort", "Default" }, { "cbxEncryption", "on" }, { "Button1", "Button1" },
                    });
                    string head = Encoding.UTF8.GetString(file, 0, Math.Min(file.Length, 3000));
                    Assert.False(head.Contains("<html") || head.Contains("<?xml"), head);
                    Assert.DoesNotContain("PGP POH", Encoding.ASCII.GetString(file));
                    var encrypted = new Org.BouncyCastle.Bcpg.OpenPgp.PgpObjectFactory(Org.BouncyCastle.Bcpg.OpenPgp.PgpUtilities.GetDecoderStream(new MemoryStream(file)));
                    object first = encrypted.NextPgpObject();
                    var list = first as Org.BouncyCastle.Bcpg.OpenPgp.PgpEncryptedDataList ?? (Org.BouncyCastle.Bcpg.OpenPgp.PgpEncryptedDataList)encrypted.NextPgpObject();
                    Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKeyEncryptedData data = null;
                    foreach (Org.BouncyCastle.Bcpg.OpenPgp.PgpPublicKeyEncryptedData d in list.GetEncryptedDataObjects())
                        data = d;
                    object message = new Org.BouncyCastle.Bcpg.OpenPgp.PgpObjectFactory(data.GetDataStream(secret.ExtractPrivateKey(new char[0]))).NextPgpObject();
                    if (message is Org.BouncyCastle.Bcpg.OpenPgp.PgpCompressedData compressed)
                        message = new Org.BouncyCastle.Bcpg.OpenPgp.PgpObjectFactory(compressed.GetDataStream()).NextPgpObject();
                    string text = new StreamReader(((Org.BouncyCastle.Bcpg.OpenPgp.PgpLiteralData)message).GetInputStream()).ReadToEnd();
                    Assert.StartsWith("020260128", text);
                    Assert.Contains("5556667778", text);
                    Assert.Contains(("PGP POH " + emp).PadRight(30) + "00001200.50" + emp, text);
                }
            }
            finally
            {
                Run(cleanup);
                foreach (System.Data.DataRow row in settings.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], CATEGORY, [VALUE]) VALUES ('" + row[0] + "', 'ePayroll', '" + row[1].ToString().Replace("'", "''") + "')");
                Run(new Dictionary<string, object> { { "@D", exportDate.Rows.Count > 0 ? exportDate.Rows[0][0] : DBNull.Value } }, "UPDATE PAYPARA1 SET BANK_EXPORT_DATE = @D WHERE PROFILECODE = 'DEFAULT'");
                Directory.Delete(folder, true);
            }
        }

        // The quick employee listing (AddOn/QuickEmployeeListingIndex): with no employee picked the PDF lists every
        // employee of the login period (EMPSERV), each with his department. The codes are digits: the PDF's columns are
        // narrow, and a code with wide letters (QLDDDDDD) is broken over two lines, which the text search misses.
        [Fact]
        public void QuickEmployeeListingListsTheEmployeesOfThePeriod()
        {
            string emp = "QL" + new Random().Next(1000000).ToString("D6");
            string[] cleanup = { "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, NEW_IC, COMPANYCODE) VALUES ('" + emp + "', 'Quick Quek', 'S1111111A', 'DEMO')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT) VALUES ('" + emp + "', '202601', 'DEMO', 'D" + emp.Substring(2) + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("AddOn/QuickEmployeeListingIndex.aspx");
                    Assert.Contains(emp, page);
                    byte[] pdf = site.PostBackForFile("AddOn/QuickEmployeeListingIndex.aspx", page, new Dictionary<string, string> { { "ddlOrderBy", "EMP_NO" }, { "btnExportPDF", "btnExportPDF" } });
                    Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
                    string text = PdfText(pdf);
                    Assert.Contains("(" + emp + ")", text);
                    Assert.Contains("(D" + emp.Substring(2) + ")", text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The CPF return report (AddOn/CPFReturnReport), portrait, as Excel: for the CPF account chosen, the period's
        // employee paid under it (his EMPSERV status set by SP_REUPDATE_EMP_STATUS_EMPSERV_TBL) is listed as active
        // with his fund account, CPF contribution and wages.
        [Fact]
        public void CpfReturnReportListsTheEmployeeOfTheAccountWithHisContribution()
        {
            string emp = "CR" + new Random().Next(1000000).ToString("D6");
            string acc = "CPF" + emp;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'", "DELETE FROM STATUTORY WHERE TRANSVALUE = '" + acc + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, EMPLOYER_CPF_REF, FUND_AC_NO, FUND_LEVY, HIRED_DATE) VALUES ('" + emp + "', 'Return Rao " + emp + "', 'DEMO', 'DEMO', '" + acc + "', 'S" + emp.Substring(2) + "Z', 'CLASS1', '2020-01-01')",
                "INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE, COUNTRY) VALUES ('DEMO', 'CPFACCNO', '" + acc + "', 'SINGAPORE')",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF) VALUES ('" + emp + "', '202601', 'E', 4200, 0, 840, 714)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY) VALUES ('202601', 'E', '" + emp + "', 'TOTAL_CPF', 'WAGES', 1554, 714, '" + acc + "', 'DEMO')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY) VALUES ('202601', 'E', '" + emp + "', 'CPF_WAGE', 'WAGES', 4200, 0, '" + acc + "', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("AddOn/CPFReturnReport.aspx");
                    Match account = Regex.Match(page, "<option[^>]*value=\"([^\"]*)\">" + acc + " \\[");
                    Assert.True(account.Success, "account " + acc + " not offered");
                    byte[] xlsx = site.PostBackForFile("AddOn/CPFReturnReport.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlCpfAccount", account.Groups[1].Value }, { "ddlPeriod", "202601" }, { "ddlSortedBy", "EMPCODE" },
                        { "ddlFormat", "P" }, { "ddlGroupBy1", "" }, { "ddlGroupBy2", "" }, { "btnExcel", "btnExcel" },
                    });
                    NPOI.SS.UserModel.ISheet sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(new MemoryStream(xlsx)).GetSheetAt(0);
                    NPOI.SS.UserModel.IRow row = null;
                    for (int r = 0; r <= sheet.LastRowNum && row == null; r++)
                        if (sheet.GetRow(r)?.GetCell(0)?.ToString() == emp) row = sheet.GetRow(r);
                    Assert.True(row != null, "no row for " + emp);
                    var values = new List<string>();
                    foreach (NPOI.SS.UserModel.ICell cell in row.Cells) values.Add(cell.ToString());
                    Assert.Contains("Return Rao " + emp, values);
                    Assert.Contains("1554", values);
                    Assert.Contains("4200", values);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The CPF PAT file (AddOn/CPFReturnPAT): for the CPF account chosen, the period's file is built on the PAT layout
        // (CPF_FORMAT) and the page hands on to the pay advice viewer (CPFPayAdvise_Viewer, which the browser opens
        // with the PAT page as its referrer), whose export sends the file: the account and period in its header, and
        // a line of the employee's fund account, name and CPF amount in cents.
        [Fact]
        public void CpfPatFileHoldsTheEmployeeOfTheAccountWithHisContribution()
        {
            string emp = "CP" + new Random().Next(1000000).ToString("D6");
            string acc = "CPF" + emp;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'", "DELETE FROM STATUTORY WHERE TRANSVALUE = '" + acc + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, EMPLOYER_CPF_REF, FUND_AC_NO, FUND_LEVY, HIRED_DATE) VALUES ('" + emp + "', 'Pat Poon " + emp + "', 'DEMO', 'DEMO', '" + acc + "', 'S" + emp.Substring(2) + "Z', 'CLASS1', '2020-01-01')",
                "INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE, COUNTRY) VALUES ('DEMO', 'CPFACCNO', '" + acc + "', 'SINGAPORE')",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF) VALUES ('" + emp + "', '202601', 'E', 4200, 0, 840, 714)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', '" + emp + "', 'TOTAL_CPF', 'WAGES', 1554, 714, '" + acc + "', 'DEMO', 'F')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', '" + emp + "', 'CPFEMP', 'WAGES', -840, 714, '" + acc + "', 'DEMO', 'F')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', '" + emp + "', 'CPF_WAGE', 'WAGES', 4200, 0, '" + acc + "', 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("AddOn/CPFReturnPAT.aspx");
                    Match account = Regex.Match(page, "<option[^>]*value=\"([^\"]*)\">" + acc + " \\[");
                    Assert.True(account.Success, "account " + acc + " not offered");
                    string stayed = null;
                    try
                    {
                        stayed = site.PostBack("AddOn/CPFReturnPAT.aspx", page, new Dictionary<string, string>
                        {
                            { "ddlCpfAccount", account.Groups[1].Value }, { "ddlPeriod", "202601" }, { "WebNumCPFLate", "0" }, { "WebNumFWLLate", "0" },
                            { "WebNumAddFWL", "0" }, { "WebNumChestFactor", "0" }, { "btnGen", "btnGen" },
                        });
                    }
                    catch (System.Net.Http.HttpRequestException e)
                    {
                        // the redirect to the viewer, which this client follows without the referrer a browser sends
                        Assert.Contains("AddOn/CPFPayAdvise_Viewer.aspx", e.Message.Split('\n')[0]);
                    }
                    Assert.True(stayed == null, Regex.Match(stayed ?? "", "msgbox-text[^>]*>([^<]*)").Groups[1].Value);
                    var open = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, WebSite.EPayroll + "AddOn/CPFPayAdvise_Viewer.aspx");
                    open.Headers.Referrer = new Uri(WebSite.EPayroll + "AddOn/CPFReturnPAT.aspx");
                    System.Net.Http.HttpResponseMessage viewed = site.Send(open);
                    string viewer = viewed.Content.ReadAsStringAsync().Result;
                    Assert.True(viewed.IsSuccessStatusCode, viewer);
                    Assert.Contains(acc, viewer);
                    string file = System.Text.Encoding.UTF8.GetString(site.PostBackForFile("AddOn/CPFPayAdvise_Viewer.aspx", viewer, new Dictionary<string, string> { { "btnexport", "btnexport" } }));
                    Assert.StartsWith("PAT" + acc, file);
                    Assert.Contains("202601", file);
                    Assert.Contains("S" + emp.Substring(2) + "Z", file);
                    Assert.Contains("Pat Poon " + emp, file);
                    Assert.Contains("000000155400", file);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The CPF PAL file (AddOn/CPFReturnPAL): for the CPF account chosen, the period's file is built on the PAL layout
        // (CPF_FORMAT) and the page hands on to the pay advice viewer, whose export sends the file: the account and
        // period in its header, the CPF summary line with the account's total in cents, and the employee's line of his
        // fund account, CPF amount and name.
        [Fact]
        public void CpfPalFileHoldsTheAccountsTotalAndTheEmployeesLine()
        {
            string emp = "CL" + new Random().Next(1000000).ToString("D6");
            string acc = "CPF" + emp;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM YTDEMPL WHERE EMP_CODE = '" + emp + "'", "DELETE FROM STATUTORY WHERE TRANSVALUE = '" + acc + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, EMPLOYER_CPF_REF, FUND_AC_NO, FUND_LEVY, HIRED_DATE) VALUES ('" + emp + "', 'Pal Pang " + emp + "', 'DEMO', 'DEMO', '" + acc + "', 'S" + emp.Substring(2) + "Z', 'CLASS1', '2020-01-01')",
                "INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE, COUNTRY) VALUES ('DEMO', 'CPFACCNO', '" + acc + "', 'SINGAPORE')",
                "INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF) VALUES ('" + emp + "', '202601', 'E', 4200, 0, 840, 714)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', '" + emp + "', 'TOTAL_CPF', 'WAGES', 1554, 714, '" + acc + "', 'DEMO', 'F')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', '" + emp + "', 'CPFEMP', 'WAGES', -840, 714, '" + acc + "', 'DEMO', 'F')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', '" + emp + "', 'CPF_WAGE', 'WAGES', 4200, 0, '" + acc + "', 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("AddOn/CPFReturnPAL.aspx");
                    Match account = Regex.Match(page, "<option[^>]*value=\"([^\"]*)\">" + acc + " \\[");
                    Assert.True(account.Success, "account " + acc + " not offered");
                    string stayed = null;
                    try
                    {
                        stayed = site.PostBack("AddOn/CPFReturnPAL.aspx", page, new Dictionary<string, string>
                        {
                            { "ddlCpfAccount", account.Groups[1].Value }, { "ddlPeriod", "202601" }, { "WebNumCPFLate", "0" }, { "WebNumFWLLate", "0" },
                            { "WebNumAddFWL", "0" }, { "WebNumChestFactor", "0" }, { "btnGen", "btnGen" },
                        });
                    }
                    catch (System.Net.Http.HttpRequestException e)
                    {
                        // the redirect to the viewer, which this client follows without the referrer a browser sends
                        Assert.Contains("AddOn/CPFPayAdvise_Viewer.aspx", e.Message.Split('\n')[0]);
                    }
                    Assert.True(stayed == null, Regex.Match(stayed ?? "", "msgbox-text[^>]*>([^<]*)").Groups[1].Value);
                    var open = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, WebSite.EPayroll + "AddOn/CPFPayAdvise_Viewer.aspx");
                    open.Headers.Referrer = new Uri(WebSite.EPayroll + "AddOn/CPFReturnPAL.aspx");
                    System.Net.Http.HttpResponseMessage viewed = site.Send(open);
                    string viewer = viewed.Content.ReadAsStringAsync().Result;
                    Assert.True(viewed.IsSuccessStatusCode, viewer);
                    Assert.Contains(acc, viewer);
                    string file = System.Text.Encoding.UTF8.GetString(site.PostBackForFile("AddOn/CPFPayAdvise_Viewer.aspx", viewer, new Dictionary<string, string> { { "btnexport", "btnexport" } }));
                    Assert.StartsWith("PAL" + acc, file);
                    Assert.Contains("202601", file);
                    Assert.Contains("S01000000155400", file);
                    Assert.Contains("D01S" + emp.Substring(2) + "Z 000000155400Pal Pang " + emp, file);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The SDF/FWL report (AddOn/WebRptSDFFWL) of a CPF account, as Excel: the page filters the period's pay on the
        // account's text as the list shows it ("ACC " before its "["), and lists the employee with his SDF and FWL.
        [Fact]
        public void SdfFwlReportListsTheEmployeeOfTheAccountWithHisLevies()
        {
            string emp = "SF" + new Random().Next(1000000).ToString("D6");
            string acc = "CPF" + emp;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX WHERE EMPCODE = '" + emp + "'", "DELETE FROM EMPSERV WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM PGRP_TRX WHERE PAY_GROUP = '" + emp + "'", "DELETE FROM STATUTORY WHERE TRANSVALUE = '" + acc + "'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_GROUP, COMPANYCODE, COMPANY_CODE, EMPLOYER_CPF_REF, EMP_PASS_AC_NO, HIRED_DATE) VALUES ('" + emp + "', 'Levy Lee " + emp + "', '" + emp + "', 'DEMO', 'DEMO', '" + acc + "', 'WP" + emp + "', '2020-01-01')",
                "INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE, COUNTRY) VALUES ('DEMO', 'CPFACCNO', '" + acc + "', 'SINGAPORE')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, YEAR, PERIOD, START_DATE, MID_DATE, END_DATE) VALUES ('" + emp + "', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY) VALUES ('" + emp + "', '202601', 'DEMO')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE) VALUES ('202601', 'E', '" + emp + "', 'SDF', 'CPF', 0, 11.25, '" + acc + "')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE) VALUES ('202601', 'E', '" + emp + "', 'FWL', 'CPF', 0, 300, '" + acc + "')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("AddOn/WebRptSDFFWL.aspx");
                    Match account = Regex.Match(page, "<option[^>]*value=\"([^\"]*)\">" + acc + " \\[");
                    Assert.True(account.Success, "account " + acc + " not offered");
                    byte[] xlsx = site.PostBackForFile("AddOn/WebRptSDFFWL.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlCpfAccount", account.Groups[1].Value }, { "ddlPeriod", "202601" }, { "DDLSortBy", "EMP_NO" },
                        { "DDLPrintBy", "SDF_FWL" }, { "ddlFormat", "L" }, { "ddlGroupby", "" }, { "btnGenerateExcel", "btnGenerateExcel" },
                    });
                    NPOI.SS.UserModel.ISheet sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(new MemoryStream(xlsx)).GetSheetAt(0);
                    NPOI.SS.UserModel.IRow row = null;
                    for (int r = 0; r <= sheet.LastRowNum && row == null; r++)
                        if (sheet.GetRow(r)?.GetCell(0)?.ToString() == emp) row = sheet.GetRow(r);
                    Assert.True(row != null, "no row for " + emp);
                    var values = new List<string>();
                    foreach (NPOI.SS.UserModel.ICell cell in row.Cells) values.Add(cell.ToString());
                    Assert.Contains("Levy Lee " + emp, values);
                    Assert.Contains("11.25", values);
                    Assert.Contains("300", values);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The time card report (AddOn/TimeCardReport): the summary of the chosen employees and department over the
        // date range, opened as Excel by TimeCardReportFlexCel, lists the employee with his hours and a column for
        // each pay code he holds in those periods (TIMECARD_SELECTPAYCODE, TIMECARD_SUMMARY_GETTABLEREFPERM).
        [Fact]
        public void TimeCardSummaryListsTheEmployeeWithHisPayCodes()
        {
            string emp = "TC" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string dep = "D" + emp;
            string[] cleanup =
            {
                "DELETE FROM TIMECARD WHERE EMP_NO = '" + emp + "'", "DELETE FROM TABLE_REFPERM WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CATEGORY = 'DEP' AND CODE = '" + dep + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE) VALUES ('" + emp + "', 'Card Chua " + emp + "', 'DEMO', '" + dep + "', '2020-01-01')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + dep + "', 'Dept " + dep + "', 'DEP', 1)",
                "INSERT INTO TIMECARD (RUNSEQ, EMP_NO, TRANS_DATE, TOT_HR, T10_HR, Period) VALUES (1, '" + emp + "', '2026-01-05', 8, 8, '202601')",
                "INSERT INTO TABLE_REFPERM (FIELD, EMP_NO, PERIOD, VALUE_EE) VALUES ('PAY_" + emp + "', '" + emp + "', '202601', 12.5)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("AddOn/TimeCardReport.aspx");
                    Assert.Contains("value=\"" + emp + "\"", page);
                    byte[] xls = site.PostBackForFile("AddOn/TimeCardReport.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", emp }, { "ddlToEmployee", emp }, { "ddlDepFrom", dep }, { "ddlDepTo", dep },
                        { "txtStartDate", "01/01/2026" }, { "txtEndDate", "31/01/2026" }, { "ddlGroup", "DEP" },
                        { "ddlReport", "SUMMARY" }, { "ddlFilter", "ALL" }, { "ddlSortBy", "EMPLOYEENO" }, { "btnReport", "btnReport" },
                    });
                    string text = Encoding.GetEncoding("ISO-8859-1").GetString(xls);
                    Assert.Contains("Card Chua " + emp, text);
                    Assert.Contains("PAY " + emp, text);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        // The bank file template (019 Bank/OutdskTemplate.aspx.cs gvOutdskDtl_RowUpdating): a detail row of the DBS template saved
        // with a column start that is no number ("1O") is refused with the parse message, and the row stays in edit mode
        // with what was typed. Without the mend no message shows (main) or the row leaves edit mode and the edit is lost
        // (the first mend); nothing is written either way, so no rows need putting back.
        [Fact]
        public void TemplateDetailRowWithANonNumericColumnStaysInEditWithTheMessage()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                string page = site.Get("Bank/OutdskTemplate.aspx");
                Assert.Contains("value=\"DBS\"", page);
                string edit = site.PostBack("Bank/OutdskTemplate.aspx", page, new Dictionary<string, string>
                {
                    { "lbBankList", "DBS" }, { "__EVENTTARGET", "gvOutdskDtl" }, { "__EVENTARGUMENT", "Edit$0" },
                });
                Match update = Regex.Match(edit, "__doPostBack\\(&#39;(gvOutdskDtl\\$ctl\\d+\\$ctl\\d+)&#39;,&#39;&#39;\\)\">Update<");
                Match colFrom = Regex.Match(edit, "name=\"(gvOutdskDtl\\$ctl\\d+\\$txtColFrom)\"");
                Assert.True(update.Success && colFrom.Success, edit.Length > 3000 ? edit.Substring(0, 3000) : edit);
                string saved = site.PostBack("Bank/OutdskTemplate.aspx", edit, new Dictionary<string, string>
                {
                    { "lbBankList", "DBS" }, { "__EVENTTARGET", update.Groups[1].Value }, { "__EVENTARGUMENT", "" }, { colFrom.Groups[1].Value, "1O" },
                });
                Assert.Contains("msgbox-text", saved);
                Assert.Matches("name=\"" + Regex.Escape(colFrom.Groups[1].Value) + "\" type=\"text\" value=\"1O\"|value=\"1O\"[^>]*name=\"" + Regex.Escape(colFrom.Groups[1].Value) + "\"", saved);
            }
        }
    }
}
