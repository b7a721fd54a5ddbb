using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Xunit;

using static Lorrerex.Tests.TestDatabase;
using static Lorrerex.Tests.WebSite;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The IRAS module (021, served as /ePayroll/IrasIr21) over HTTP, as a user goes through it from the
    /// income tax menu: the assessment year and company selection, the UEN setup, then the job's page.
    /// Needs the host running (host/start.sh).
    /// </summary>
    public class IrasSiteTests
    {
        private readonly string key = "I" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private DataTable Run(string sql, bool query = false)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            db.ParamSyntax = "@";
            var param = new Dictionary<string, object> { { "@E", key } };
            DataTable table = new DataTable();
            try { Assert.True(query ? db.FillTable(sql, false, ref table, param) : db.ExecuteNonQuery(sql, false, param), db.ErrMsg); }
            finally { db.CloseConnection(); }
            return table;
        }

        /// <summary>Signs in and picks assessment year 2027 (income year 2026), company DEMO and its UEN.</summary>
        private static WebSite OpenIncomeTax()
        {
            var site = new WebSite();
            site.SignIn();
            Assert.Contains("IR8A - Adjustment", site.Get("IrasIr21/IrasMenu.aspx"));

            const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=iras";
            string page = site.PostBack(selection, site.Get(selection), new Dictionary<string, string> { { "__EVENTTARGET", "ddlYear" }, { "ddlYear", "2027" } });
            page = site.PostBack(selection, page, new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } });
            Assert.Contains("Selection successful.", page);

            site.Post("IrasIr21/IrasUI/IRAS_UENSetup.aspx", new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlUENNo", "200000001D" }, { "ddlCompanyCodeByRcbNo", "DEMO" }, { "btnOK", "btnOK" } });
            return site;
        }

        /// <summary>
        /// DEMO's IR8A prints and e-submission read the processed income data (E_SETUP0 process_income_data 1, IR8A2022):
        /// as a user does, the IR8A process (IrasUI/ProcessIras.aspx, the IRAS menu's Process entry) is run first for the
        /// employees not yet processed, the test's among them, then the print; the rows the process wrote are removed after.
        /// </summary>
        private void PrintProcessed(WebSite site, Action print)
        {
            // The process stamps its rows (LASTUPDATE) and may write others than the test's employee (an employee paid in
            // DEMO without an EMPMISC row is never counted as processed, so he is written again each run).
            DateTime started = DateTime.Now;
            try
            {
                const string process = "IrasIr21/IrasUI/ProcessIras.aspx";
                site.PostBack(process, site.Get(process), new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" }, { "rblist1", "2" } });
                Assert.Contains("Done process", site.Get(process));
                Assert.Equal(1, Run("SELECT EMP_NO FROM IR8A2022 WHERE IRYEAR = '2026' AND EMP_NO = @E", true).Rows.Count);
                print();
            }
            finally
            {
                TestDatabase.Run(new Dictionary<string, object> { { "@E", key }, { "@STARTED", started } },
                    "DELETE FROM IRFUND2022 WHERE EMP_NO = @E",
                    "DELETE FROM IR8A2022 WHERE IRYEAR = '2026' AND COMPANYCODE = 'DEMO' AND (EMP_NO = @E OR LASTUPDATE >= @STARTED)");
            }
        }

        /// <summary>
        /// The IRAS setting of the income year (IRAS Setting in the menu's Setting group): saving it keeps the
        /// year's IR8APARA row of the company's UEN with the payer and authorised person given, which the IR8A
        /// loads then read.
        /// </summary>
        [Fact]
        public void IrasSettingIsSavedForTheUen()
        {
            using (WebSite site = OpenIncomeTax())
            {
                const string setup = "IrasIr21/IrasUI/IRAS_ParameterSetup.aspx";
                string page = site.Get(setup);
                Assert.Contains("200000001D", page);
                site.PostBack(setup, page, new Dictionary<string, string>
                {
                    { "ddlTypeOfOrganisation", "6" }, { "ddlPayerIDType", "7" }, { "ddlGrossCommissionPaymentBy", "M" },
                    { "ddlDirectoryAppPeriod", "202612" }, { "ddlBonusForPeriodFrom", "202601" }, { "ddlBonusForPeriodTo", "202612" },
                    { "ddlBonusUpTo", "202612" }, { "ddlPeriod", "202612" },
                    { "txtAutorisedPerson", key }, { "txtDesignation", "DIRECTOR" }, { "txtEmail", "payroll@demo.example" },
                    { "txtTelephoneNumber", "61234567" }, { "btnSave", "btnSave" }
                });
            }

            DataTable saved = Run("SELECT [YEAR], CO_REG, PAYER_ID, COMPANY_TYPE, DESIGNATION FROM IR8APARA WHERE AUTHORISED_PERSON = @E", true);
            Assert.Equal(1, saved.Rows.Count);
            Assert.Equal("2026", saved.Rows[0]["YEAR"].ToString().Trim());
            Assert.Equal("200000001D", saved.Rows[0]["CO_REG"].ToString().Trim());
            Assert.Equal("7", saved.Rows[0]["PAYER_ID"].ToString().Trim());
            Assert.Equal("6", saved.Rows[0]["COMPANY_TYPE"].ToString().Trim());
        }

        /// <summary>
        /// Amending an employee's IR8A (IR8A - Adjustment, Add New from the form index): the amounts entered
        /// are saved as the employee's original IR8A adjustment record of the income year for company DEMO.
        /// </summary>
        [Fact]
        public void IR8AAdjustmentIsSaved()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@E, 'IR8A AMEND TEST', '2020-01-01', 'DEMO', 'DEMO');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 5000)");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string index = "IrasIr21/IrasUI/FormIndex.aspx?param=ADJ&Ir8aMain=Y";
                    Assert.Contains("btnAddNew", site.Get(index));
                    const string adjust = "IrasIr21/IrasUI/IRAS_IR8AAdjustment_2026.aspx?link=main&batch=O&ComCode=DEMO&revision=1";
                    string page = site.PostBack(adjust, site.Get(adjust), new Dictionary<string, string> { { "__EVENTTARGET", "ddlIRASYear" }, { "ddlIRASYear", "C" }, { "ddlBatchIndicator", "O" }, { "ddlEmployee", key } });
                    page = site.PostBack(adjust, page, new Dictionary<string, string> { { "ddlIRASYear", "C" }, { "ddlBatchIndicator", "O" }, { "ddlEmployee", key }, { "btnNew", "btnNew" } });
                    page = site.PostBack(adjust, page, new Dictionary<string, string>
                    {
                        { "ddlIRASYear", "C" }, { "ddlBatchIndicator", "O" }, { "ddlEmployee", key },
                        { "txtGrossSalary", "61000" }, { "txtBonus", "5000" }, { "btnSave", "btnSave" }
                    });
                    Assert.Contains("saved successfully", page, StringComparison.OrdinalIgnoreCase);
                }

                DataTable saved = Run("SELECT IRYEAR, [TYPE], BATCH_IND, COMPANYCODE, GROSSWAGE, BONUS FROM IR8A_ADJ WHERE EMPCODE = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("2026", saved.Rows[0]["IRYEAR"].ToString().Trim());
                Assert.Equal("C", saved.Rows[0]["TYPE"].ToString().Trim());
                Assert.Equal("O", saved.Rows[0]["BATCH_IND"].ToString().Trim());
                Assert.Equal("DEMO", saved.Rows[0]["COMPANYCODE"].ToString().Trim());
                Assert.Equal(61000, Convert.ToDouble(saved.Rows[0]["GROSSWAGE"]));
                Assert.Equal(5000, Convert.ToDouble(saved.Rows[0]["BONUS"]));
            }
            finally
            {
                Run("DELETE FROM IR8A_ADJ WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The IR8A e-submission file (IRAS Generator, income tax format): an employee paid in the income year is
        /// written as a detail record (type 1, the NRIC, name, local address and the year's gross pay from the pay
        /// history) under the header of DEMO's UEN, and the file is sent as an attachment.
        /// </summary>
        [Fact]
        public void IR8AESubmissionFileHasTheEmployeesPay()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, ADDR1, POSTAL_CODE)
   VALUES (@E, 'IR8A FILE TEST', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654321F', 'SING', '1', '1990-01-01', 'M', '20 EXAMPLE AVENUE', '654321');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000);
 INSERT INTO ADDRESSES (EMP_NO, ADDRESSTYPE, ISDEFAULT, BLOCKNO, STREETNAME, POSTAL, COUNTRY) VALUES (@E, '1', 'T', '20', 'EXAMPLE AVENUE', '654321', 'SINGAPORE');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202603', 'E', @E, 'BASIC', 4000, 0, 0, 'DEMO', 'WAGES')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    PrintProcessed(site, () =>
                    {
                        const string generator = "IrasIr21/IrasUI/eSubmissionIncomeTax.aspx?param=EINCOMETAX";
                        string page = site.Get(generator);
                        var form = new Dictionary<string, string>();
                        foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                            form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
                        form["chkIR8A"] = "on";
                        form["txtIR8A"] = "IR8A.txt";
                        form["chkExclude21"] = "on";
                        form["ddlBatchIndi"] = "O";
                        form["ddlNameofCpf"] = "0";
                        form["txtPrintDate"] = "01/03/2027";
                        form["btnGenerate"] = "btnGenerate";
                        HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + generator) { Content = new FormUrlEncodedContent(form) });
                        string text = response.Content.ReadAsStringAsync().Result;
                        Assert.True(response.Content.Headers.ContentDisposition != null, text);
                        Assert.True(response.Content.Headers.ContentDisposition.FileName == "IR8A.txt", text);

                        string[] lines = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                        Assert.StartsWith("0", lines[0]);
                        Assert.Contains("200000001D", lines[0]);
                        string detail = lines.Single(l => l.Contains("IR8A FILE TEST"));
                        Assert.StartsWith("1", detail);
                        Assert.Contains("S7654321F", detail);
                        Assert.Contains("654321", detail);
                        Assert.Contains("000000004000", detail);
                    });
                }
            }
            finally
            {
                Run("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM ADDRESSES WHERE EMP_NO = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The IR8A e-submission file of an amendment (batch A) from processed income data (E_SETUP0
        /// process_income_data 1, IR8A2022): after the employee's amendment is saved on IR8A - Adjustment (gross
        /// 15250 with bonus 750, where his processed gross was 14500), his record in the file carries the amendment.
        /// </summary>
        [Fact]
        public void IR8AESubmissionFileOfAnAmendmentCarriesItsAmounts()
        {
            DataTable setting = Run("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'process_income_data'", true);
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, ADDR1, POSTAL_CODE)
   VALUES (@E, 'IR8A AMEND FILE TEST', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654321F', 'SING', '1', '1990-01-01', 'M', '20 EXAMPLE AVENUE', '654321');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 14500);
 INSERT INTO ADDRESSES (EMP_NO, ADDRESSTYPE, ISDEFAULT, BLOCKNO, STREETNAME, POSTAL, COUNTRY) VALUES (@E, '1', 'T', '20', 'EXAMPLE AVENUE', '654321', 'SINGAPORE');
 INSERT INTO IR8A2022 (EMP_NO, COMPANYCODE, IRYEAR, ISDIRTY, EMP_NAME, GROSSWAGE, BONUS, USERID) VALUES (@E, 'DEMO', '2026', '0', 'IR8A AMEND FILE TEST', 14500, 0, @E);
 INSERT INTO IR8A2022 (EMP_NO, COMPANYCODE, IRYEAR, ISDIRTY, USERID) SELECT EMP_NO, 'DEMO', '2026', '0', @E FROM EMPLOYEE WHERE NOT EXISTS (SELECT 1 FROM IR8A2022 I WHERE I.EMP_NO = EMPLOYEE.EMP_NO AND I.IRYEAR = '2026');
 DELETE FROM E_SETUP0 WHERE [PARAM] = 'process_income_data';
 INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'process_income_data', '1')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string adjust = "IrasIr21/IrasUI/IRAS_IR8AAdjustment_2026.aspx?link=main&batch=A&ComCode=DEMO&revision=1";
                    string page = site.PostBack(adjust, site.Get(adjust), new Dictionary<string, string> { { "__EVENTTARGET", "ddlIRASYear" }, { "ddlIRASYear", "C" }, { "ddlBatchIndicator", "A" }, { "ddlEmployee", key } });
                    page = site.PostBack(adjust, page, new Dictionary<string, string> { { "ddlIRASYear", "C" }, { "ddlBatchIndicator", "A" }, { "ddlEmployee", key }, { "btnNew", "btnNew" } });
                    page = site.PostBack(adjust, page, new Dictionary<string, string>
                    {
                        { "ddlIRASYear", "C" }, { "ddlBatchIndicator", "A" }, { "ddlEmployee", key },
                        { "txtGrossSalary", "15250" }, { "txtBonus", "750" }, { "btnSave", "btnSave" }
                    });
                    Assert.Contains("saved successfully", page, StringComparison.OrdinalIgnoreCase);

                    const string generator = "IrasIr21/IrasUI/eSubmissionIncomeTax.aspx?param=EINCOMETAX";
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(site.Get(generator), "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                        form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
                    form["chkIR8A"] = "on";
                    form["txtIR8A"] = "IR8A.txt";
                    form["chkExclude21"] = "on";
                    form["ddlBatchIndi"] = "A";
                    form["ddlNameofCpf"] = "0";
                    form["txtPrintDate"] = "01/03/2027";
                    form["btnGenerate"] = "btnGenerate";
                    HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + generator) { Content = new FormUrlEncodedContent(form) });
                    string text = response.Content.ReadAsStringAsync().Result;
                    Assert.True(response.Content.Headers.ContentDisposition != null, text);

                    string detail = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Single(l => l.Contains("IR8A AMEND FILE TEST"));
                    Assert.Contains("000015250000000750", detail);
                    Assert.DoesNotContain("14500", detail);
                }
            }
            finally
            {
                Run("DELETE FROM AUDITMAINIRAS WHERE EMP_NO = @E; DELETE FROM IR8A_ADJ WHERE EMPCODE = @E; DELETE FROM IR8A2022 WHERE USERID = @E; DELETE FROM ADDRESSES WHERE EMP_NO = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E; DELETE FROM E_SETUP0 WHERE [PARAM] = 'process_income_data'");
                if (setting.Rows.Count > 0)
                    Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'process_income_data', '" + setting.Rows[0][0].ToString().Replace("'", "''") + "')");
            }
        }

        /// <summary>
        /// The IR8A form print (IR8A in the menu's Print group, IrasUI/IRASDialogFilter.aspx?param=IR8A): printing
        /// one employee's form as PDF fills the IR8A template with the employee (number, name, NRIC, address)
        /// and the year's gross salary from the pay history, under company DEMO's name.
        /// </summary>
        [Fact]
        public void IR8AFormIsPrintedWithTheEmployeesPay()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, ADDR1, POSTAL_CODE, DEPARTMENT_CODE, COST_CENTRE_CODE)
   VALUES (@E, 'IR8A PRINT TEST', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654321F', 'SING', '1', '1990-01-01', 'M', '20 EXAMPLE AVENUE', '654321', '', '');
 INSERT INTO EMP_PROS (EMP_NO, PAY_EFFECTIVE_DATE, COMPANYCODE, DEPARTMENT, COST_CENTRE) VALUES (@E, '2020-01-01', 'DEMO', '', '');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202603', 'E', @E, 'BASIC', 4000, 0, 0, 'DEMO', 'WAGES')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    PrintProcessed(site, () =>
                    {
                        const string print = "IrasIr21/IrasUI/IRASDialogFilter.aspx?param=IR8A";
                        string page = site.Get(print);
                        Assert.Contains(key, page);
                        var form = new Dictionary<string, string>();
                        foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                            form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
                        form["ddlEmployeeFrom"] = key;
                        form["ddlEmployeeTo"] = key;
                        form["rdoEmployee"] = "rdoEmployee";
                        form["ddlBatchIndi"] = "O";
                        form["ddlNameofCpf"] = "0";
                        form["txtPrintDate"] = "01/03/2027";
                        form["btnPDF"] = "btnPDF";
                        string body = string.Join("&", form.Select(f => System.Net.WebUtility.UrlEncode(f.Key) + "=" + System.Net.WebUtility.UrlEncode(f.Value)));
                        HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + print)
                        {
                            Content = new StringContent(body, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")
                        });
                        byte[] pdf = response.Content.ReadAsByteArrayAsync().Result;
                        string text = PdfText(pdf);
                        Assert.True(response.Content.Headers.ContentDisposition != null, System.Text.Encoding.UTF8.GetString(pdf));
                        Assert.Equal("IR8A.pdf", response.Content.Headers.ContentDisposition.FileName);
                        Assert.Contains("(IR8A PRINT TEST)", text);
                        Assert.Contains("(S7654321F)", text);
                        Assert.Contains("(654321)", text);
                        Assert.Contains("(4000)", text);
                        Assert.Contains("(Demo Company Pte)", text);
                    });
                }
            }
            finally
            {
                Run("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMP_PROS WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The e-IR8A (DEMO's E_SETUP0 e_iras 1, db/75_eiras.sql): on the IR8A print dialog the E-IRAS button's script
        /// (GenerateEIras) sets hfIsGenEIrs to "T" and posts the PDF print, which keeps each employee's form in E_IRAS
        /// (type 1, the income year); in the IRAS portal (/eIRAS) the first employee signs in and gets his own form.
        /// </summary>
        [Fact]
        public void EIR8AOfEachEmployeeIsViewedByHimInTheIrasPortal()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, ADDR1, POSTAL_CODE, DEPARTMENT_CODE, COST_CENTRE_CODE, E_PASS)
   VALUES (@E, 'EIRAS FIRST TEST', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654321F', 'SING', '1', '1990-01-01', 'M', '20 EXAMPLE AVENUE', '654321', '', '', 'First#2026'),
   (@E + 'B', 'EIRAS SECOND TEST', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654322D', 'SING', '1', '1990-01-01', 'F', '22 EXAMPLE AVENUE', '654322', '', '', 'Second#2026');
 INSERT INTO EMP_PROS (EMP_NO, PAY_EFFECTIVE_DATE, COMPANYCODE, DEPARTMENT, COST_CENTRE) VALUES (@E, '2020-01-01', 'DEMO', '', ''), (@E + 'B', '2020-01-01', 'DEMO', '', '');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E), (@E + 'B');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000), (@E + 'B', '202603', 'DEMO', 5000);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202603', 'E', @E, 'BASIC', 4000, 0, 0, 'DEMO', 'WAGES'), ('202603', 'E', @E + 'B', 'BASIC', 5000, 0, 0, 'DEMO', 'WAGES')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    PrintProcessed(site, () =>
                    {
                        const string print = "IrasIr21/IrasUI/IRASDialogFilter.aspx?param=IR8A";
                        string page = site.Get(print);
                        Assert.Contains("value=\"E-IRAS\" onclick=\"GenerateEIras(event); return false;\"", page);
                        Assert.Contains("function GenerateEIras(e) { document.getElementById('hfIsGenEIrs').value = 'T'; document.getElementById('btnPDF').click();", page);
                        byte[] pdf = site.PostBackForFile(print, page, new Dictionary<string, string>
                        {
                            { "ddlEmployeeFrom", key }, { "ddlEmployeeTo", key + "B" }, { "rdoEmployee", "rdoEmployee" }, { "ddlBatchIndi", "O" },
                            { "ddlNameofCpf", "0" }, { "txtPrintDate", "01/03/2027" }, { "hfIsGenEIrs", "T" }, { "btnPDF", "btnPDF" }
                        });
                        Assert.StartsWith("%PDF", System.Text.Encoding.UTF8.GetString(pdf));
                    });
                }
                Assert.Equal(2, Run("SELECT EMPNO FROM E_IRAS WHERE EMPNO IN (@E, @E + 'B') AND [YEAR] = '2026' AND [TYPE] = '1' AND COMPANY_CODE = 'DEMO'", true).Rows.Count);

                using (var portal = new WebSite("http://127.0.0.1:8080/eIRAS/"))
                {
                    string page = portal.SignIn("First#2026", key);
                    Assert.Contains("<option value=\"2026\">2026</option>", page);
                    string text = PdfText(portal.PostBackForFile("Iras/IrasLogin.aspx?role=emp", page, new Dictionary<string, string>
                    {
                        { "txtPassword", "First#2026" }, { "ddlYearMonthCycle", "2026" }, { "ddlReportType", "1" }, { "btnPreview", "btnPreview" }
                    }));
                    Assert.Contains("(EIRAS FIRST TEST)", text);
                    Assert.Contains("(4000)", text);
                    Assert.DoesNotContain("EIRAS SECOND TEST", text);
                }
            }
            finally
            {
                Run(@"DELETE FROM E_IRAS WHERE EMPNO IN (@E, @E + 'B'); DELETE FROM P_HTRX WHERE EMPCODE IN (@E, @E + 'B');
 DELETE FROM EMPSERV WHERE EMP_NO IN (@E, @E + 'B'); DELETE FROM EMPMISC WHERE EMP_NO IN (@E, @E + 'B'); DELETE FROM EMP_PROS WHERE EMP_NO IN (@E, @E + 'B'); DELETE FROM EMPLOYEE WHERE EMP_NO IN (@E, @E + 'B')");
            }
        }

        /// <summary>
        /// The IR21 tax clearance form of a leaving foreign employee (IR21 menu, Ir21 Record, Add New): the
        /// employee who leaves in the selected month is offered, and the form's dates and last salary are saved
        /// as the employee's FORMIR21 row.
        /// </summary>
        [Fact]
        public void IR21FormOfALeavingEmployeeIsSaved()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, TERMINATION_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, SEX)
   VALUES (@E, 'IR21 LEAVER TEST', 'S', '2020-01-01', '2026-12-15', 'DEMO', 'DEMO', 'G1234567X', 'MY', 'M');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202611', 'E', @E, 'BASIC', 6000, 0, 0, 'DEMO', 'WAGES')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=ir21";
                    Assert.Contains("Selection successful.", site.Post(selection, new Dictionary<string, string> { { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } }));

                    const string index = "IrasIr21/Ir21UI/FormIndexIr21.aspx?param=IR21";
                    string page = site.Post(index, new Dictionary<string, string> { { "ddlControlType", "IR21" }, { "btnAddNew", "btnAddNew" } });
                    Assert.Contains(key, page);
                    const string record = "IrasIr21/Ir21UI/IR21EmploymentRec2014.aspx?link=main&batch=A&ComCode=DEMO";
                    page = site.PostBack(record, page, new Dictionary<string, string> { { "__EVENTTARGET", "ddlEmployee" }, { "ddlEmployee", key } });
                    page = site.PostBack(record, page, new Dictionary<string, string> { { "ddlEmployee", key }, { "btnNew", "btnNew" } });
                    page = site.PostBack(record, page, new Dictionary<string, string>
                    {
                        { "ddlEmployee", key }, { "txtDateArrivalInSg", "01/01/2020" }, { "txtDateOfDepature", "20/12/2026" },
                        { "txtAmtLastSalaryPaid", "6000" }, { "btnSave", "btnSave" }
                    });
                    Assert.Contains("saved successfully", page, StringComparison.OrdinalIgnoreCase);
                }

                DataTable saved = Run("SELECT DATE_ARRIVAL, DATE_DEPARTURE, LAST_SALARY FROM FORMIR21 WHERE EMPCODE = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal(new DateTime(2020, 1, 1), Convert.ToDateTime(saved.Rows[0]["DATE_ARRIVAL"]));
                Assert.Equal(new DateTime(2026, 12, 20), Convert.ToDateTime(saved.Rows[0]["DATE_DEPARTURE"]));
                Assert.Equal(6000, Convert.ToDouble(saved.Rows[0]["LAST_SALARY"]));
            }
            finally
            {
                Run("DELETE FROM FORMIR21 WHERE EMPCODE = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// IR21 appendix 3 of a leaving employee (IR21 menu, Appendix 3, Add New): New makes the employee's page of
        /// share plan rows and remarks (APPD3X) under the company, and saving the remarks section keeps them.
        /// </summary>
        [Fact]
        public void IR21AppendixThreeRemarksAreSaved()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, TERMINATION_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, SEX)
   VALUES (@E, 'IR21 APPENDIX TEST', 'S', '2020-01-01', '2026-12-15', 'DEMO', 'DEMO', 'G1234567X', 'MY', 'M');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202611', 'E', @E, 'BASIC', 6000, 0, 0, 'DEMO', 'WAGES')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=ir21";
                    Assert.Contains("Selection successful.", site.Post(selection, new Dictionary<string, string> { { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } }));

                    const string index = "IrasIr21/Ir21UI/FormIndexIr21.aspx?param=APPDX3";
                    string page = site.Post(index, new Dictionary<string, string> { { "ddlControlType", "APPDX3" }, { "btnAddNew", "btnAddNew" } });
                    Assert.Contains(key, page);
                    const string record = "IrasIr21/Ir21UI/IR21_Appendix3.aspx?link=main&batch=A&ComCode=DEMO";
                    page = site.PostBack(record, page, new Dictionary<string, string> { { "__EVENTTARGET", "ddlEmployee" }, { "ddlEmployee", key } });
                    page = site.PostBack(record, page, new Dictionary<string, string> { { "ddlEmployee", key }, { "btnNew", "btnNew" } });
                    page = site.PostBack(record, page, new Dictionary<string, string> { { "ddlEmployee", key }, { "__EVENTTARGET", "rdoSelect" }, { "rdoSelect", "5" } });
                    page = site.PostBack(record, page, new Dictionary<string, string>
                    {
                        { "ddlEmployee", key }, { "rdoSelect", "5" }, { "txtRemark1", "SHARES VESTED ON LEAVING" }, { "txtRemark2", "NO OTHER PLAN" }, { "btnSave", "btnSave" }
                    });
                    Assert.Contains("Record updated successfully.", page);
                    Assert.Contains("SHARES VESTED ON LEAVING", page);
                }

                DataTable saved = Run("SELECT COMPANYCODE, [YEAR], GRPID, REMARK1, REMARK2 FROM APPD3X WHERE EMP_NO = @E AND [TYPE] = 'REM'", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("DEMO", saved.Rows[0]["COMPANYCODE"].ToString());
                Assert.Equal("2026", saved.Rows[0]["YEAR"].ToString());
                Assert.Equal("1", saved.Rows[0]["GRPID"].ToString());
                Assert.Equal("SHARES VESTED ON LEAVING", saved.Rows[0]["REMARK1"].ToString());
                Assert.Equal("NO OTHER PLAN", saved.Rows[0]["REMARK2"].ToString());
                Assert.Equal(12, Convert.ToInt32(Run("SELECT COUNT(*) N FROM APPD3X WHERE EMP_NO = @E AND [TYPE] <> 'REM'", true).Rows[0]["N"]));
            }
            finally
            {
                Run("DELETE FROM APPD3X WHERE EMP_NO = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// IR21 appendix 3: saving this year's remarks (2026) leaves the employee's remarks of another year (2025) as
        /// they were.
        /// </summary>
        [Fact]
        public void IR21AppendixThreeRemarksOfAnotherYearStay()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, TERMINATION_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, SEX)
   VALUES (@E, 'IR21 APPENDIX TEST', 'S', '2020-01-01', '2026-12-15', 'DEMO', 'DEMO', 'G1234567X', 'MY', 'M');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202611', 'E', @E, 'BASIC', 6000, 0, 0, 'DEMO', 'WAGES');
 INSERT INTO APPD3X (EMP_NO, [YEAR], [TYPE], GRPID, REMARK1, COMPANYCODE) VALUES (@E, '2025', 'REM', '1', 'LAST YEAR', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=ir21";
                    Assert.Contains("Selection successful.", site.Post(selection, new Dictionary<string, string> { { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } }));

                    const string index = "IrasIr21/Ir21UI/FormIndexIr21.aspx?param=APPDX3";
                    string page = site.Post(index, new Dictionary<string, string> { { "ddlControlType", "APPDX3" }, { "btnAddNew", "btnAddNew" } });
                    const string record = "IrasIr21/Ir21UI/IR21_Appendix3.aspx?link=main&batch=A&ComCode=DEMO";
                    page = site.PostBack(record, page, new Dictionary<string, string> { { "__EVENTTARGET", "ddlEmployee" }, { "ddlEmployee", key } });
                    page = site.PostBack(record, page, new Dictionary<string, string> { { "ddlEmployee", key }, { "btnNew", "btnNew" } });
                    page = site.PostBack(record, page, new Dictionary<string, string> { { "ddlEmployee", key }, { "__EVENTTARGET", "rdoSelect" }, { "rdoSelect", "5" } });
                    page = site.PostBack(record, page, new Dictionary<string, string>
                    {
                        { "ddlEmployee", key }, { "rdoSelect", "5" }, { "txtRemark1", "SHARES VESTED ON LEAVING" }, { "btnSave", "btnSave" }
                    });
                    Assert.Contains("Record updated successfully.", page);
                }

                DataTable saved = Run("SELECT [YEAR], REMARK1 FROM APPD3X WHERE EMP_NO = @E AND [TYPE] = 'REM' ORDER BY [YEAR]", true);
                Assert.Equal(2, saved.Rows.Count);
                Assert.Equal("LAST YEAR", saved.Rows[0]["REMARK1"].ToString());
                Assert.Equal("SHARES VESTED ON LEAVING", saved.Rows[1]["REMARK1"].ToString());
            }
            finally
            {
                Run("DELETE FROM APPD3X WHERE EMP_NO = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// Opens the IR21 appendix page (2 or 3) of the test's own leaving employee as the IR21 form index's Add New
        /// leads to it, makes the employee's default rows (New) and picks the given section.
        /// </summary>
        private string OpenIR21Appendix(WebSite site, string appendix, string section)
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, TERMINATION_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, SEX)
   VALUES (@E, 'IR21 SHARE OPTION TEST', 'S', '2020-01-01', '2026-12-15', 'DEMO', 'DEMO', 'G1234567X', 'MY', 'M');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202611', 'E', @E, 'BASIC', 6000, 0, 0, 'DEMO', 'WAGES')");
            site.SignIn();
            const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=ir21";
            Assert.Contains("Selection successful.", site.Post(selection, new Dictionary<string, string> { { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } }));

            string index = "IrasIr21/Ir21UI/FormIndexIr21.aspx?param=APPDX" + appendix;
            string page = site.Post(index, new Dictionary<string, string> { { "ddlControlType", "APPDX" + appendix }, { "btnAddNew", "btnAddNew" } });
            Assert.Contains(key, page);
            string record = "IrasIr21/Ir21UI/IR21_Appendix" + appendix + ".aspx?link=main&batch=A&ComCode=DEMO";
            page = site.PostBack(record, page, new Dictionary<string, string> { { "__EVENTTARGET", "ddlEmployee" }, { "ddlEmployee", key } });
            page = site.PostBack(record, page, new Dictionary<string, string> { { "ddlEmployee", key }, { "btnNew", "btnNew" } });
            // The grid's boxes go back with the section's post, as a browser sends them.
            var form = GridInputs(page);
            form["ddlEmployee"] = key;
            form["__EVENTTARGET"] = "rdoSelect";
            form["rdoSelect"] = section;
            return site.PostBack(record, page, form);
        }

        /// <summary>The grid's row inputs (text boxes, selected list items) as the page shows them, to post back.</summary>
        private static Dictionary<string, string> GridInputs(string page)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(page, "<input[^>]*name=\"(gv\\w+\\$ctl\\d+\\$[^\"]+)\"[^>]*value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
            return form;
        }

        /// <summary>
        /// IR21 appendix 3 (share options not yet exercised, IR21 form index APPDX3): the first row of the employee
        /// share option section is saved with its plan's company, type, dates, prices and shares (APPD3X).
        /// </summary>
        [Fact]
        public void IR21AppendixThreeShareOptionIsSaved()
        {
            try
            {
                using (var site = new WebSite())
                {
                    string page = OpenIR21Appendix(site, "3", "1");
                    var form = GridInputs(page);
                    form["ddlEmployee"] = key;
                    form["rdoSelect"] = "1";
                    form["btnSave"] = "btnSave";
                    form["gvEmpSO$ctl02$txtRCBNo"] = "199900001A";
                    form["gvEmpSO$ctl02$txtCompName"] = "APPENDIX THREE PLAN CO";
                    form["gvEmpSO$ctl02$ddlPlanType"] = "ESOP";
                    form["gvEmpSO$ctl02$txtESOP_ESOW_GrantedDate"] = "02/01/2024";
                    form["gvEmpSO$ctl02$txtExercise_Price_SO"] = "1.5";
                    form["gvEmpSO$ctl02$txtMktVal_Time_SO_Grant"] = "2";
                    form["gvEmpSO$ctl02$txtMktVal_Time_Exercise_StockOption"] = "3.5";
                    form["gvEmpSO$ctl02$txtNumber_Share_Acquired"] = "531";
                    form["gvEmpSO$ctl02$txtDate_ExpiredDate"] = "31/12/2030";
                    page = site.PostBack("IrasIr21/Ir21UI/IR21_Appendix3.aspx?link=main&batch=A&ComCode=DEMO", page, form);
                    Assert.Contains("Record updated successfully.", page);
                    Assert.Contains("APPENDIX THREE PLAN CO", page);
                }

                DataTable saved = Run("SELECT RCB_NO, SHARE_TYPE, DATE_SOG, DATE_EXP, PRICE_SO, NUM_SHARE_ACQ FROM APPD3X WHERE EMP_NO = @E AND COMPY_NAME = 'APPENDIX THREE PLAN CO'", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("199900001A", saved.Rows[0]["RCB_NO"].ToString());
                Assert.Equal("ESOP", saved.Rows[0]["SHARE_TYPE"].ToString());
                Assert.Equal(new DateTime(2024, 1, 2), Convert.ToDateTime(saved.Rows[0]["DATE_SOG"]));
                Assert.Equal(new DateTime(2030, 12, 31), Convert.ToDateTime(saved.Rows[0]["DATE_EXP"]));
                Assert.Equal(1.5, Convert.ToDouble(saved.Rows[0]["PRICE_SO"]));
                Assert.Equal(531, Convert.ToDouble(saved.Rows[0]["NUM_SHARE_ACQ"]));
            }
            finally
            {
                Run("DELETE FROM APPD3X WHERE EMP_NO = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// IR21 appendix 2 (share options exercised, IR21 form index APPDX2): the first row of the EESOP section is
        /// saved with its exercise date and type, gross amounts and the section's own scheme amount (APPD2X EESOP).
        /// </summary>
        [Fact]
        public void IR21AppendixTwoShareOptionIsSaved()
        {
            try
            {
                using (var site = new WebSite())
                {
                    string page = OpenIR21Appendix(site, "2", "2");
                    var form = GridInputs(page);
                    form["ddlEmployee"] = key;
                    form["rdoSelect"] = "2";
                    form["btnSave"] = "btnSave";
                    form["gvEESO$ctl02$txtCompName"] = "APPENDIX TWO PLAN CO";
                    form["gvEESO$ctl02$ddlPlanType"] = "ESOP";
                    form["gvEESO$ctl02$ddlTypeOfExecise"] = "1";
                    form["gvEESO$ctl02$txtDate_Exercise_StockOption"] = "04/05/2026";
                    form["gvEESO$ctl02$txtNumber_Share_Acquired"] = "531";
                    form["gvEESO$ctl02$txtGross_Amt_Qualify_TaxExemption"] = "1000";
                    form["gvEESO$ctl02$txtGross_Amt_StockOption_Gain"] = "1062";
                    form["gvEESO$ctl02$txtEESOP_Scheme"] = "777";
                    page = site.PostBack("IrasIr21/Ir21UI/IR21_Appendix2.aspx?link=main&batch=A&ComCode=DEMO", page, form);
                    Assert.Contains("Record saved successfully.", page);
                    Assert.Contains("APPENDIX TWO PLAN CO", page);
                }

                DataTable saved = Run("SELECT [TYPE], EXERCISE_TYPE, DATE_ESO, GROSS_NQTE, GROSS_SOG, EESOP FROM APPD2X WHERE EMP_NO = @E AND COMPY_NAME = 'APPENDIX TWO PLAN CO'", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("B_EESOP", saved.Rows[0]["TYPE"].ToString());
                Assert.Equal("1", saved.Rows[0]["EXERCISE_TYPE"].ToString());
                Assert.Equal(new DateTime(2026, 5, 4), Convert.ToDateTime(saved.Rows[0]["DATE_ESO"]));
                Assert.Equal(1000, Convert.ToDouble(saved.Rows[0]["GROSS_NQTE"]));
                Assert.Equal(1062, Convert.ToDouble(saved.Rows[0]["GROSS_SOG"]));
                Assert.Equal(777, Convert.ToDouble(saved.Rows[0]["EESOP"]));
            }
            finally
            {
                Run("DELETE FROM APPD2X WHERE EMP_NO = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// API data download (IrasUI/ApiDataDownload.aspx): a batch submitted through the IRAS API by ADMIN in the
        /// income year is listed among the submitted batches, and its download link sends the batch's JSON as
        /// data_&lt;record id&gt;.json.
        /// </summary>
        [Fact]
        public void SubmittedApiBatchIsDownloadedAsItsJson()
        {
            string json = "{\"employer\":{\"batch\":\"" + key + "\"}}";
            Run(@"INSERT INTO IRASAPI ([YEAR], DOCUMENT_IND, SUB_STATUS, USERID, COMPANY_CODE, DOCUMENTID, REVISION, RCB_NO, BATCH, DOCUMENTDATA, TOTAL, IRAS_STATUSCODE, SUB_DATE)
   VALUES ('2026', 'O', 'Y', 'ADMIN', 'DEMO', 'IR8A', '1', '200000001D', @E, '" + json + "', 1, '10', '2027-01-05')");
            try
            {
                string id = Run("SELECT RECORDID FROM IRASAPI WHERE BATCH = @E", true).Rows[0]["RECORDID"].ToString();
                using (WebSite site = OpenIncomeTax())
                {
                    const string download = "IrasIr21/IrasUI/ApiDataDownload.aspx";
                    var choice = new Dictionary<string, string> { { "ddlValidateSubmitted", "S" }, { "ddlBatchIndi", "O" }, { "ddlUserID", "ADMIN" } };
                    string page = site.PostBack(download, site.Get(download), new Dictionary<string, string>(choice) { { "__EVENTTARGET", "ddlValidateSubmitted" } });
                    Match row = Regex.Match(page, "<td>" + id + "</td>.*?__doPostBack\\(&#39;([^&]*btnDownload)&#39;", RegexOptions.Singleline);
                    Assert.True(row.Success, page);

                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                        form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
                    foreach (KeyValuePair<string, string> f in choice)
                        form[f.Key] = f.Value;
                    form["__EVENTTARGET"] = row.Groups[1].Value;
                    string body = string.Join("&", form.Select(f => System.Net.WebUtility.UrlEncode(f.Key) + "=" + System.Net.WebUtility.UrlEncode(f.Value)));
                    HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + download)
                    {
                        Content = new StringContent(body, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")
                    });
                    string text = response.Content.ReadAsStringAsync().Result;
                    Assert.True(response.Content.Headers.ContentDisposition != null, text);
                    Assert.Equal("data_" + id + ".json", response.Content.Headers.ContentDisposition.FileName);
                    Assert.StartsWith(json, text);
                }
            }
            finally
            {
                Run("DELETE FROM IRASAPI WHERE BATCH = @E");
            }
        }

        /// <summary>
        /// IRAS API submission (IrasUI/IRAS_API.aspx?param=V): Generate writes the income year's IR8A batch of the
        /// employees paid in it (an IRASAPI row holding the employee); Validate and then Submit send that batch to the
        /// IRAS API (the stand-in), which answers with the count of its records (the run's two employees), and the batch
        /// records its answer: submitted, with the status code it returned.
        /// </summary>
        [Fact]
        public void IR8ABatchIsGeneratedAndSubmittedThroughTheApi()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, ADDR1, POSTAL_CODE)
   VALUES (@E, 'IR8A API TEST', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654321F', 'SING', '1', '1990-01-01', 'M', '20 EXAMPLE AVENUE', '654321'),
   (@E + 'B', 'IR8A API TEST B', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654322D', 'SING', '1', '1990-01-01', 'F', '20 EXAMPLE AVENUE', '654321');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E), (@E + 'B');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000), (@E + 'B', '202603', 'DEMO', 4000);
 INSERT INTO ADDRESSES (EMP_NO, ADDRESSTYPE, ISDEFAULT, BLOCKNO, STREETNAME, POSTAL, COUNTRY) VALUES (@E, '1', 'T', '20', 'EXAMPLE AVENUE', '654321', 'SINGAPORE'), (@E + 'B', '1', 'T', '20', 'EXAMPLE AVENUE', '654321', 'SINGAPORE');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202603', 'E', @E, 'BASIC', 4000, 0, 0, 'DEMO', 'WAGES'), ('202603', 'E', @E + 'B', 'BASIC', 4000, 0, 0, 'DEMO', 'WAGES')");
            const string batches = "SELECT DOCUMENTID, DOCUMENTDATA, SUB_STATUS, IRAS_STATUSCODE FROM IRASAPI WHERE [YEAR] = '2026' AND USERID = 'ADMIN' AND COMPANY_CODE = 'DEMO' AND DOCUMENT_IND = 'O'";
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string api = "IrasIr21/IrasUI/IRAS_API.aspx?param=V";
                    var choice = new Dictionary<string, string> { { "ddlBatchIndi", "O" }, { "txtUserIC", "S1234567D" }, { "chkIR8A", "on" }, { "txtIR8A", "IR8A" }, { "chkExclude21", "on" }, { "ddlNameofCpf", "0" } };
                    string page = site.PostBack(api, site.Get(api), new Dictionary<string, string>(choice) { { "btnGenerate", "btnGenerate" } });
                    Assert.True(page.Contains("Completed!"), page);
                    DataTable generated = Run(batches, true);
                    Assert.True(generated.Select("DOCUMENTID = 'IR8A'").Any(r => r["DOCUMENTDATA"].ToString().Contains("S7654321F")), page);

                    // Submit sends only the batches that Validate has passed (SUB_STATUS 'V'); each answers with IRAS's message
                    // as a file, and Submit takes the bypass choice (hidByPass, T or F) that the page's client side sets
                    string answer = site.PostBack(api, page, new Dictionary<string, string>(choice) { { "btnValidate", "btnValidate" } });
                    Assert.True(answer.Contains("Status Code: 10") && answer.Contains("validated 2 record(s)"), answer);
                    answer = site.PostBack(api, site.Get(api), new Dictionary<string, string>(choice) { { "hidByPass", "F" }, { "btnSubmit", "btnSubmit" } });
                    Assert.True(answer.Contains("Status Code: 10") && answer.Contains("submitted 2 record(s)"), answer);
                }
                DataTable submitted = Run(batches + " AND DOCUMENTID = 'IR8A'", true);
                Assert.True(submitted.Rows.Count > 0);
                Assert.All(submitted.Rows.Cast<DataRow>(), r => Assert.Equal("Y", r["SUB_STATUS"].ToString().Trim()));
                Assert.All(submitted.Rows.Cast<DataRow>(), r => Assert.Equal("10", r["IRAS_STATUSCODE"].ToString().Trim()));
            }
            finally
            {
                const string mine = "(SELECT RECORDID FROM IRASAPI WHERE [YEAR] = '2026' AND USERID = 'ADMIN' AND COMPANY_CODE = 'DEMO' AND DOCUMENT_IND = 'O')";
                Run("DELETE FROM IRASAPI_DTL WHERE RECORDID IN " + mine + "; DELETE FROM API_SUMMARY_DTL WHERE RECORDID IN " + mine + "; DELETE FROM IRASAPI WHERE RECORDID IN " + mine + "; DELETE FROM P_HTRX WHERE EMPCODE IN (@E, @E + 'B'); DELETE FROM ADDRESSES WHERE EMP_NO IN (@E, @E + 'B'); DELETE FROM EMPSERV WHERE EMP_NO IN (@E, @E + 'B'); DELETE FROM EMPMISC WHERE EMP_NO IN (@E, @E + 'B'); DELETE FROM EMPLOYEE WHERE EMP_NO IN (@E, @E + 'B')");
            }
        }

        /// <summary>
        /// IRAS API submission of Appendix 8A (IrasUI/IRAS_API.aspx?param=V, A8A ticked): Generate writes the income
        /// year's A8A batch from the employee's benefits-in-kind record (IRDX8A, batch O), an IRASAPI row holding his
        /// NRIC and his residence's value.
        /// </summary>
        [Fact]
        public void AppendixEightABatchIsGeneratedForTheApi()
        {
            SeedPrintEmployee("A8A API TEST", @"INSERT INTO ADDRESSES (EMP_NO, ADDRESSTYPE, ISDEFAULT, BLOCKNO, STREETNAME, POSTAL, COUNTRY) VALUES (@E, '1', 'T', '20', 'EXAMPLE AVENUE', '654321', 'SINGAPORE');
 INSERT INTO IRDX8A (EMPCODE, [YEAR], BATCH_IND, REC_ID, COMPANYCODE, ADDR1, POSTAL, RESIDENCE_VALUE, TOTAL_BENEFIT, REVISION)
   VALUES (@E, '2026', 'O', '1', 'DEMO', '8 ROAD', '111222', 13579, 13579, 0)");
            const string mine = "(SELECT RECORDID FROM IRASAPI WHERE [YEAR] = '2026' AND USERID = 'ADMIN' AND COMPANY_CODE = 'DEMO' AND DOCUMENT_IND = 'O')";
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string api = "IrasIr21/IrasUI/IRAS_API.aspx?param=V";
                    var choice = new Dictionary<string, string> { { "ddlBatchIndi", "O" }, { "txtUserIC", "S1234567D" }, { "chkA8A", "on" }, { "txtAppendix8A", "A8A" }, { "chkExclude21", "on" }, { "ddlNameofCpf", "0" }, { "btnGenerate", "btnGenerate" } };
                    string page = site.PostBack(api, site.Get(api), choice);
                    Assert.True(page.Contains("Completed!"), page);
                }
                DataTable batch = Run("SELECT DOCUMENTDATA FROM IRASAPI WHERE RECORDID IN " + mine + " AND DOCUMENTID = 'A8A'", true);
                string data = string.Concat(batch.Rows.Cast<DataRow>().Select(r => r["DOCUMENTDATA"].ToString()));
                Assert.Contains("S7654321F", data);
                Assert.Contains("13579", data);
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM IRASAPI_DTL WHERE RECORDID IN " + mine + "; DELETE FROM API_SUMMARY_DTL WHERE RECORDID IN " + mine + "; DELETE FROM IRASAPI WHERE RECORDID IN " + mine + "; DELETE FROM ADDRESSES WHERE EMP_NO = @E; DELETE FROM IRDX8A WHERE EMPCODE = @E;");
            }
        }

        /// <summary>The text a PDF draws: its content streams, inflated (zlib, the two header bytes skipped).</summary>
        /// <summary>
        /// Seeds the test's employee as the IR8A print test does (paid BASIC 4000 in 202603), with a department
        /// and cost centre, which the CPF reports' employee filter needs; extra inserts follow.
        /// </summary>
        private void SeedPrintEmployee(string name, string extra)
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, ADDR1, POSTAL_CODE, DEPARTMENT_CODE, COST_CENTRE_CODE)
   VALUES (@E, '" + name + @"', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654321F', 'SING', '1', '1990-01-01', 'M', '20 EXAMPLE AVENUE', '654321', 'IRD', 'IRC');
 INSERT INTO EMP_PROS (EMP_NO, PAY_EFFECTIVE_DATE, COMPANYCODE, DEPARTMENT, COST_CENTRE) VALUES (@E, '2020-01-01', 'DEMO', 'IRD', 'IRC');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202603', 'E', @E, 'BASIC', 4000, 0, 0, 'DEMO', 'WAGES');
" + extra);
        }

        private void RemovePrintEmployee(string extra)
        {
            Run(extra + " DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMP_PROS WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
        }

        /// <summary>
        /// Prints the test's employee from the form print dialog (IrasUI/IRASDialogFilter.aspx?param=...), as the
        /// menu's Print entries open it: the PDF button with the employee as both ends of the range, batch O.
        /// Returns the Content-Disposition header the file is sent with, and the file's text.
        /// </summary>
        private string PrintForm(WebSite site, string param, out string text)
        {
            byte[] file;
            string disposition = PrintFile(site, param, "btnPDF", out file);
            text = PdfText(file);
            return disposition;
        }

        /// <summary>The print dialog's file for the test's employee (as PrintForm), as bytes, through the given button.</summary>
        private string PrintFile(WebSite site, string param, string button, out byte[] file)
        {
            string print = "IrasIr21/IrasUI/IRASDialogFilter.aspx?param=" + param;
            string page = site.Get(print);
            Assert.Contains(key, page);
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
            form["ddlEmployeeFrom"] = key;
            form["ddlEmployeeTo"] = key;
            form["rdoEmployee"] = "rdoEmployee";
            form["ddlBatchIndi"] = "O";
            form["ddlNameofCpf"] = "0";
            form["txtPrintDate"] = "01/03/2027";
            form[button] = button;
            string body = string.Join("&", form.Select(f => System.Net.WebUtility.UrlEncode(f.Key) + "=" + System.Net.WebUtility.UrlEncode(f.Value)));
            HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + print)
            {
                Content = new StringContent(body, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")
            });
            file = response.Content.ReadAsByteArrayAsync().Result;
            // Read as sent: a name such as "Excess/Short Report.pdf" goes unquoted, which the typed header refuses.
            IEnumerable<string> disposition;
            Assert.True(response.Content.Headers.TryGetValues("Content-Disposition", out disposition), System.Text.Encoding.UTF8.GetString(file));
            return string.Join(";", disposition);
        }

        /// <summary>
        /// Appendix 8A (A8A-Benefits In Kind in the menu's Print group): the employee's benefits-in-kind record of
        /// the income year (IRDX8A, batch O) is printed with its residence value and total.
        /// </summary>
        [Fact]
        public void AppendixEightAIsPrintedWithTheEmployeesBenefits()
        {
            SeedPrintEmployee("A8A PRINT", @"INSERT INTO IRDX8A (EMPCODE, [YEAR], BATCH_IND, REC_ID, COMPANYCODE, ADDR1, POSTAL, RESIDENCE_VALUE, TOTAL_BENEFIT, REVISION)
   VALUES (@E, '2026', 'O', '1', 'DEMO', '8 ROAD', '111222', 13579, 13579, 0)");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    string text;
                    Assert.Contains("filename=Appendix8A.pdf", PrintForm(site, "A", out text));
                    Assert.Contains("(13579)", text);
                    Assert.Contains("111222", text);
                }
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM IRDX8A WHERE EMPCODE = @E;");
            }
        }

        /// <summary>
        /// Appendix 8B (A8B - Share Option in the menu's Print group): the employee's share option exercised in the
        /// income year (APPD8B, A_ESOP, batch O) is printed with its plan's company, shares and gross amount.
        /// </summary>
        [Fact]
        public void AppendixEightBIsPrintedWithTheEmployeesShareOption()
        {
            SeedPrintEmployee("A8B PRINT", @"INSERT INTO APPD8B (EMP_NO, [YEAR], [TYPE], GRPID, NUM_SHARE_ACQ, SHARE_TYPE, COMPANYCODE, DATE_SOG, DATE_ESO, REC_ID, RCB_NO, COMPY_NAME, PRICE_SO, MKT_VAL_ESO, GROSS_NQTE, REVISION)
   VALUES (@E, '2026', 'A_ESOP', '1', 531, 'ESOP', 'DEMO', '2024-01-02', '2026-05-04', 'O', '200000001D', 'SHARECO', 1.5, 3.5, 24680, '0')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    string text;
                    Assert.Contains("filename=APP8B.pdf", PrintForm(site, "APP8B", out text));
                    Assert.Contains("(SHARECO)", text);
                    Assert.Contains("(531)", text);
                    Assert.Contains("(24680)", text);
                }
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM APPD8B WHERE EMP_NO = @E;");
            }
        }

        /// <summary>
        /// CPF excess/short report (CPF Excess-Short Report in the menu's CPF group): the employee's CPF of the
        /// income year (YTDEMPL) is listed with the employee and employer shares and their total.
        /// </summary>
        [Fact]
        public void CpfExcessShortReportListsTheEmployeesContributions()
        {
            SeedPrintEmployee("EXCESS PRINT", @"INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF, ACTUAL_AW_PAID, NSPDAILY, NSPRATE)
   VALUES (@E, '202603', 'E', 4000, 0, 813, 687, 0, 0, 0)");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    string text;
                    Assert.Contains("filename=Excess/Short Report.pdf", PrintForm(site, "EXCESS", out text));
                    Assert.Contains("(813)", text);
                    Assert.Contains("(687)", text);
                    Assert.Contains("(1500)", text);
                }
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM YTDEMPL WHERE EMP_CODE = @E;");
            }
        }

        /// <summary>
        /// Voluntary contribution report (CPF Voluntary Report in the menu's CPF group, period Detail): the
        /// employee's voluntary CPF of the income year (YTDEMPL NSPDAILY/NSPRATE) is listed with its total.
        /// </summary>
        [Fact]
        public void VoluntaryContributionReportListsTheEmployeesVoluntaryCpf()
        {
            SeedPrintEmployee("VOL PRINT", @"INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF, ACTUAL_AW_PAID, NSPDAILY, NSPRATE)
   VALUES (@E, '202603', 'E', 4000, 0, 800, 680, 0, 57, 23)");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    string text;
                    Assert.Contains("filename=VoluntaryReport.pdf", PrintForm(site, "VOL", out text));
                    Assert.Contains("(57)", text);
                    Assert.Contains("(23)", text);
                    Assert.Contains("(80)", text);
                }
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM YTDEMPL WHERE EMP_CODE = @E;");
            }
        }

        /// <summary>
        /// IR8A grand total (IR8A Grand Total in the menu's Print group): the company total of the selected
        /// employees' IR8A income, here one employee and the year's gross salary from the pay history.
        /// </summary>
        [Fact]
        public void IR8AGrandTotalAddsUpTheEmployeesPay()
        {
            SeedPrintEmployee("GRAND TOTAL", "");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    PrintProcessed(site, () =>
                    {
                        string text;
                        Assert.Contains("filename=GrandTotalForCompany.pdf", PrintForm(site, "IR8AGRANDTOTAL", out text));
                        Assert.Contains("(1)", text);
                        Assert.Contains("(4000)", text);
                    });
                }
            }
            finally
            {
                RemovePrintEmployee("");
            }
        }

        /// <summary>
        /// The IR8A checking report (IR8A - Checking in the menu's Print group, IRASDialogFilter.aspx?param=IR8ACHECK):
        /// generating it for the test's employee sends FormIR8ECheckingReport.xls with the employee's row and the
        /// year's gross salary from the pay history.
        /// </summary>
        [Fact]
        public void IR8ACheckingReportListsTheEmployeesPay()
        {
            SeedPrintEmployee("IR8A CHECK TEST", "");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    PrintProcessed(site, () =>
                    {
                        byte[] file;
                        Assert.Contains("filename=FormIR8ECheckingReport.xls", PrintFile(site, "IR8ACHECK", "btnPDF", out file));
                        Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
                        var xls = new FlexCel.XlsAdapter.XlsFile(true);
                        xls.Open(new System.IO.MemoryStream(file));
                        xls.ActiveSheet = 1;
                        var cells = new List<string>();
                        for (int r = 1; r <= xls.RowCount; r++)
                            for (int c = 1; c <= xls.ColCount; c++)
                                cells.Add(Convert.ToString(xls.GetCellValue(r, c), System.Globalization.CultureInfo.InvariantCulture));
                        Assert.Contains("IR8A CHECK TEST", cells);
                        Assert.Contains("4000", cells);
                    });
                }
            }
            finally
            {
                RemovePrintEmployee("");
            }
        }

        /// <summary>
        /// E-pay history (Generate E-Pay History in the menu's Print group, IRASDialogFilter.aspx?param=PAYHIS): the
        /// employee's pay of the income year is printed month by month, here March's basic salary, with the CPF rates
        /// of each period (dbo.GET_CPFPERCENT_EMPEEER over CPFTRX) that the pay history load reads.
        /// </summary>
        [Fact]
        public void EPayHistoryListsTheEmployeesPay()
        {
            SeedPrintEmployee("PAY HISTORY PRINT", @"INSERT INTO CPFTRX (PERIOD, EMPCODE, CPF_RATE_EE, CPF_RATE_ER, CPFWAGE, CPFEE, CPFER) VALUES ('202603', @E, 20, 17, 4000, 800, 680)");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    string text;
                    Assert.Contains("filename=PayHistory.pdf", PrintForm(site, "PAYHIS", out text));
                    Assert.Contains("(PAY HISTORY PRINT)", text);
                    Assert.Contains("(BASIC SALARY)", text);
                    Assert.Contains("(4000)", text);
                }
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM CPFTRX WHERE EMPCODE = @E;");
            }
        }

        /// <summary>
        /// IR8A supplementary (IR8A - Supplementary in the menu's Print group, IRASDialogFilter.aspx?param=IR8ASUPP):
        /// with the year's IRAS setting paying a bonus up to its bonus period (IR8APARA PAID_1997_1998 T, BONUS_PERIOD),
        /// the employee's bonus (an allowance of IR8A tax line 2) is printed on the supplementary form.
        /// </summary>
        [Fact]
        public void IR8ASupplementaryIsPrintedWithTheEmployeesBonus()
        {
            DataTable para = Run("SELECT PAID_1997_1998, BONUS_PERIOD FROM IR8APARA WHERE [YEAR] = '2026' AND CO_REG = '200000001D'", true);
            Assert.Equal(1, para.Rows.Count);
            Func<object, string> literal = v => v == DBNull.Value ? "NULL" : "'" + v.ToString().Replace("'", "''") + "'";
            SeedPrintEmployee("SUPPLEMENTARY PRINT", @"INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_TAX) VALUES (@E, '2026', 'SUPPLEMENTARY BONUS', '2');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202606', 'E', @E, @E, 2468, 0, 0, 'DEMO', 'ALLOW');
 UPDATE IR8APARA SET PAID_1997_1998 = 'T', BONUS_PERIOD = '202612' WHERE [YEAR] = '2026' AND CO_REG = '200000001D'");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    string text;
                    Assert.Contains("filename=IR8ESupplementary.pdf", PrintForm(site, "IR8ASUPP", out text));
                    Assert.Contains("(SUPPLEMENTARY PRINT)", text);
                    Assert.Contains("(2468)", text);
                }
            }
            finally
            {
                RemovePrintEmployee("UPDATE IR8APARA SET PAID_1997_1998 = " + literal(para.Rows[0]["PAID_1997_1998"]) + ", BONUS_PERIOD = " + literal(para.Rows[0]["BONUS_PERIOD"])
                    + " WHERE [YEAR] = '2026' AND CO_REG = '200000001D'; DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @E;");
            }
        }

        /// <summary>
        /// A8B share option (IrasUI/IRAS_ShareOption.aspx, from the form index's A8B entry): a new record of the test's
        /// employee is made (New) and the first employee stock option row saved with its plan, dates, shares and
        /// gross amounts (APPD8B, A_ESOP, batch O).
        /// </summary>
        [Fact]
        public void AppendixEightBShareOptionIsSaved()
        {
            SeedPrintEmployee("A8B SHARE OPTION", "");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    Assert.Contains("btnAddNew", site.Get("IrasIr21/IrasUI/FormIndex.aspx?param=A8B&Ir8aMain=Y"));
                    const string record = "IrasIr21/IrasUI/IRAS_ShareOption.aspx?ComCode=DEMO&batch=O&revision=1";
                    string page = site.PostBack(record, site.Get(record), new Dictionary<string, string> { { "__EVENTTARGET", "ddlEmployee" }, { "ddlEmployee", key } });
                    page = site.PostBack(record, page, new Dictionary<string, string> { { "ddlEmployee", key }, { "btnNew", "btnNew" } });
                    var form = GridInputs(page);
                    form["ddlEmployee"] = key;
                    form["rdoSelect"] = "1";
                    form["btnSave"] = "btnSave";
                    form["gvEmpSO$ctl02$txtCompName"] = "A8B PLAN CO";
                    form["gvEmpSO$ctl02$ddlPlanType"] = "ESOP";
                    form["gvEmpSO$ctl02$txtESOP_ESOW_GrantedDate"] = "02/01/2024";
                    form["gvEmpSO$ctl02$txtDate_Exercise_StockOption"] = "04/05/2026";
                    form["gvEmpSO$ctl02$txtNumber_Share_Acquired"] = "531";
                    form["gvEmpSO$ctl02$txtGross_Amt_StockOption_Gain"] = "1062";
                    page = site.PostBack(record, page, form);
                    Assert.Contains("Employee Stock Option has been saved successfully.", page);
                    Assert.Contains("A8B PLAN CO", page);
                }

                DataTable saved = Run("SELECT [YEAR], REC_ID, SHARE_TYPE, DATE_ESO, NUM_SHARE_ACQ, GROSS_SOG FROM APPD8B WHERE EMP_NO = @E AND [TYPE] = 'A_ESOP' AND COMPY_NAME = 'A8B PLAN CO'", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("2026", saved.Rows[0]["YEAR"].ToString().Trim());
                Assert.Equal("O", saved.Rows[0]["REC_ID"].ToString().Trim());
                Assert.Equal("ESOP", saved.Rows[0]["SHARE_TYPE"].ToString().Trim());
                Assert.Equal(new DateTime(2026, 5, 4), Convert.ToDateTime(saved.Rows[0]["DATE_ESO"]));
                Assert.Equal(531, Convert.ToDouble(saved.Rows[0]["NUM_SHARE_ACQ"]));
                Assert.Equal(1062, Convert.ToDouble(saved.Rows[0]["GROSS_SOG"]));
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM APPD8B WHERE EMP_NO = @E;");
            }
        }

        /// <summary>
        /// Prepare the year's IR8A records from the payroll (IrasUI/ProcessIras.aspx, the IRAS menu's Process
        /// entry): running it for all employees writes each employee's IR8A2022 row of the income year, not
        /// dirty, and the page then tells it is done.
        /// </summary>
        [Fact]
        public void IR8ARecordsAreProcessedFromThePayroll()
        {
            DateTime started = DateTime.Now.AddMinutes(-1);
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string uen = "IrasIr21/IrasUI/IRAS_UENSetup.aspx";
                    site.PostBack(uen, site.Get(uen), new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlUENNo", "200000001D" }, { "ddlCompanyCodeByRcbNo", "DEMO" }, { "btnOK", "btnOK" } });

                    const string process = "IrasIr21/IrasUI/ProcessIras.aspx";
                    site.PostBack(process, site.Get(process), new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" }, { "rblist1", "0" } });
                    Assert.Contains("Done process", site.Get(process));
                }

                DataTable saved = Run("SELECT IRYEAR, COMPANYCODE, ISDIRTY, LASTUPDATE FROM IR8A2022 WHERE EMP_NO = 'IRS00001'", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("2026", saved.Rows[0]["IRYEAR"].ToString().Trim());
                Assert.Equal("DEMO", saved.Rows[0]["COMPANYCODE"].ToString().Trim());
                Assert.Equal("0", saved.Rows[0]["ISDIRTY"].ToString().Trim());
                Assert.True(Convert.ToDateTime(saved.Rows[0]["LASTUPDATE"]) >= started);
            }
            finally
            {
                // the rows the process wrote, as no seed holds any
                TestDatabase.Run(new Dictionary<string, object> { { "@STARTED", started } },
                    "DELETE FROM IRFUND2022 WHERE EMP_NO IN (SELECT EMP_NO FROM IR8A2022 WHERE LASTUPDATE >= @STARTED)",
                    "DELETE FROM IR8A2022 WHERE LASTUPDATE >= @STARTED");
            }
        }

        /// <summary>The name a control of a page on the IRAS record master page (IrasUI/IRASMasterPage) is posted under.</summary>
        private const string Content = "ctl00$ContentPlaceHolder1$";

        /// <summary>
        /// Opens the IR8A record of the test's employee (IrasUI/IRAS_AdditionalRec.aspx, batch O, as the form index's
        /// Add New opens it) and picks the employee, then follows the record's tab to the given page.
        /// </summary>
        private string OpenRecordTab(WebSite site, string tab)
        {
            const string record = "IrasIr21/IrasUI/IRAS_AdditionalRec.aspx?link=main&batch=O&ComCode=DEMO&revision=1";
            string page = site.PostBack(record, site.Get(record), new Dictionary<string, string> { { "__EVENTTARGET", Content + "ddlEmployee" }, { Content + "ddlEmployee", key } });
            Assert.Contains("href=\"" + tab + "\"", page);
            page = site.Get("IrasIr21/IrasUI/" + tab);
            Assert.Contains(key, page);
            return page;
        }

        /// <summary>
        /// The other remarks of an employee's IR8A (the record's remark tab, IrasUI/IRAS_OtherRemark.aspx): New and
        /// Save keep the remarks as the employee's IRDX8A row of the income year, batch O, under company DEMO.
        /// </summary>
        [Fact]
        public void IR8AOtherRemarksAreSaved()
        {
            SeedPrintEmployee("IR8A REMARK TEST", "");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string remark = "IrasIr21/IrasUI/IRAS_OtherRemark.aspx";
                    string page = OpenRecordTab(site, "IRAS_OtherRemark.aspx");
                    page = site.PostBack(remark, page, new Dictionary<string, string> { { Content + "ddlEmployee", key }, { Content + "btnNew", "btnNew" } });
                    page = site.PostBack(remark, page, new Dictionary<string, string>
                    {
                        { Content + "ddlEmployee", key }, { Content + "txtGratuityCompensation", "GRATUITY ON RETIREMENT" },
                        { Content + "txtGainsProfit", "NA" }, { Content + "txtReasonPayment", "NA" }, { Content + "txtBasicOfArriving", "NA" },
                        { Content + "txtYesandPartial", "NA" }, { Content + "btnSave", "btnSave" }
                    });
                    Assert.Contains("GRATUITY ON RETIREMENT", page);
                }

                DataTable saved = Run("SELECT [YEAR], BATCH_IND, COMPANYCODE, GRATUITY_REMARK, TAX_REMARK FROM IRDX8A WHERE EMPCODE = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("2026", saved.Rows[0]["YEAR"].ToString().Trim());
                Assert.Equal("O", saved.Rows[0]["BATCH_IND"].ToString().Trim());
                Assert.Equal("DEMO", saved.Rows[0]["COMPANYCODE"].ToString().Trim());
                Assert.Equal("GRATUITY ON RETIREMENT", saved.Rows[0]["GRATUITY_REMARK"].ToString().Trim());
                Assert.Equal("NA", saved.Rows[0]["TAX_REMARK"].ToString().Trim());
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM IRDX8A WHERE EMPCODE = @E;");
            }
        }

        /// <summary>
        /// The hotel accommodation value of an employee's IR8A (the record's hotel tab,
        /// IrasUI/IRAS_ValueOfHotelAccomodation2.aspx): New and Save keep the value and the amount the employee
        /// paid in the employee's IRDX8A row of the income year, batch O.
        /// </summary>
        [Fact]
        public void HotelAccommodationValueIsSaved()
        {
            SeedPrintEmployee("IR8A HOTEL TEST", "");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string hotel = "IrasIr21/IrasUI/IRAS_ValueOfHotelAccomodation2.aspx";
                    string page = OpenRecordTab(site, "IRAS_ValueOfHotelAccomodation2.aspx");
                    page = site.PostBack(hotel, page, new Dictionary<string, string> { { Content + "ddlEmployee", key }, { Content + "btnNew", "btnNew" } });
                    page = site.PostBack(hotel, page, new Dictionary<string, string>
                    {
                        { Content + "ddlEmployee", key }, { Content + "txtHotelAccommodation", "3000" }, { Content + "txtHotelAmount", "500" },
                        { Content + "txtInterestPayment", "0" }, { Content + "txtFreeorSubsidised", "0" }, { Content + "btnSave", "btnSave" }
                    });
                    Assert.Contains("Record saved successfully.", page);
                }

                DataTable saved = Run("SELECT [YEAR], BATCH_IND, COMPANYCODE, HOTEL_ACCOMMODATION, HOTEL_AMT FROM IRDX8A WHERE EMPCODE = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("2026", saved.Rows[0]["YEAR"].ToString().Trim());
                Assert.Equal("O", saved.Rows[0]["BATCH_IND"].ToString().Trim());
                Assert.Equal("DEMO", saved.Rows[0]["COMPANYCODE"].ToString().Trim());
                Assert.Equal(3000, Convert.ToDouble(saved.Rows[0]["HOTEL_ACCOMMODATION"]));
                Assert.Equal(500, Convert.ToDouble(saved.Rows[0]["HOTEL_AMT"]));
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM IRDX8A WHERE EMPCODE = @E;");
            }
        }

        /// <summary>
        /// The Appendix 8A residence of an employee's IR8A (the record's value-in-kind tab, IrasUI/IRAS_ValueInKind2.aspx):
        /// New and Save of a rented place keep its address, period and the rent less what the employee paid as the
        /// residence's value, as the employee's IRDX8A row of address 1, batch O.
        /// </summary>
        [Fact]
        public void AppendixEightAResidenceIsSaved()
        {
            SeedPrintEmployee("A8A RESIDENCE TEST", "");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string residence = "IrasIr21/IrasUI/IRAS_ValueInKind2.aspx";
                    string page = OpenRecordTab(site, "IRAS_ValueInKind2.aspx");
                    page = site.PostBack(residence, page, new Dictionary<string, string> { { Content + "ddlEmployee", key }, { Content + "btnNew", "btnNew" } });
                    page = site.PostBack(residence, page, new Dictionary<string, string>
                    {
                        { Content + "ddlEmployee", key }, { Content + "ddlIrasAddress", "1" }, { Content + "ddlTypeofFurnished", "N" },
                        { Content + "txtADDR1", "8 RESIDENCE ROAD" }, { Content + "txtPOSTAL", "123456" },
                        { Content + "txtOCCP_FROM", "01/01/2026" }, { Content + "txtOCCP_TO", "31/12/2026" }, { Content + "txtNO_OF_DAY", "365" },
                        { Content + "txtNO_OF_EMP_SHARE", "1" }, { Content + "txtRentPaidIncludeRental", "12000" }, { Content + "txtRentPaidByEmp", "2000" },
                        { Content + "btnSave", "btnSave" }
                    });
                    Assert.Contains("Record saved successfully.", page);
                }

                DataTable saved = Run("SELECT [YEAR], BATCH_IND, REC_ID, ADDR1, OCCP_FROM, FURNITURE_RENT, RESIDENCE_VALUE FROM IRDX8A WHERE EMPCODE = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("2026", saved.Rows[0]["YEAR"].ToString().Trim());
                Assert.Equal("O", saved.Rows[0]["BATCH_IND"].ToString().Trim());
                Assert.Equal("1", saved.Rows[0]["REC_ID"].ToString().Trim());
                Assert.Equal("8 RESIDENCE ROAD", saved.Rows[0]["ADDR1"].ToString().Trim());
                Assert.Equal(new DateTime(2026, 1, 1), Convert.ToDateTime(saved.Rows[0]["OCCP_FROM"]));
                Assert.Equal(12000, Convert.ToDouble(saved.Rows[0]["FURNITURE_RENT"]));
                Assert.Equal(10000, Convert.ToDouble(saved.Rows[0]["RESIDENCE_VALUE"]));
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM IRDX8A WHERE EMPCODE = @E; DELETE FROM AUDITMAIN WHERE EMP_NO = @E;");
            }
        }

        /// <summary>
        /// The Appendix 8A other benefits of an employee's IR8A (the record's others tab, IrasUI/IRAS_Continue.aspx):
        /// New and Save keep the education expenses, car benefit and life insurance as the employee's IRDX8A row of
        /// the income year, batch O.
        /// </summary>
        [Fact]
        public void AppendixEightAOtherBenefitsAreSaved()
        {
            SeedPrintEmployee("A8A OTHERS TEST", "");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string others = "IrasIr21/IrasUI/IRAS_Continue.aspx";
                    string page = OpenRecordTab(site, "IRAS_Continue.aspx");
                    page = site.PostBack(others, page, new Dictionary<string, string> { { Content + "ddlEmployee", key }, { Content + "btnNew", "btnNew" } });
                    page = site.PostBack(others, page, new Dictionary<string, string>
                    {
                        { Content + "ddlEmployee", key }, { Content + "txtEducationExpenses", "1500" }, { Content + "txtCarBenefit", "2400" },
                        { Content + "txtLifeInsurance", "300" }, { Content + "btnSave", "btnSave" }
                    });
                    Assert.Contains("Record saved successfully.", page);
                }

                DataTable saved = Run("SELECT [YEAR], BATCH_IND, COMPANYCODE, EDUCATIOANL_EXPENSE, CAR_BENEFIT1, LIFE_INSURANCE FROM IRDX8A WHERE EMPCODE = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("2026", saved.Rows[0]["YEAR"].ToString().Trim());
                Assert.Equal("O", saved.Rows[0]["BATCH_IND"].ToString().Trim());
                Assert.Equal("DEMO", saved.Rows[0]["COMPANYCODE"].ToString().Trim());
                Assert.Equal(1500, Convert.ToDouble(saved.Rows[0]["EDUCATIOANL_EXPENSE"]));
                Assert.Equal(2400, Convert.ToDouble(saved.Rows[0]["CAR_BENEFIT1"]));
                Assert.Equal(300, Convert.ToDouble(saved.Rows[0]["LIFE_INSURANCE"]));
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM IRDX8A WHERE EMPCODE = @E; DELETE FROM AUDITMAIN WHERE EMP_NO = @E;");
            }
        }

        /// <summary>
        /// The miscellaneous tab of an employee's IR8A (IrasUI/IRAS_Misc.aspx): New and Save keep the supplementary and
        /// voluntary CPF amounts as the employee's IRDX8A row of the income year, batch O.
        /// </summary>
        [Fact]
        public void IR8AMiscellaneousCpfIsSaved()
        {
            SeedPrintEmployee("IR8A MISC TEST", "");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string misc = "IrasIr21/IrasUI/IRAS_Misc.aspx";
                    string page = OpenRecordTab(site, "IRAS_Misc.aspx");
                    page = site.PostBack(misc, page, new Dictionary<string, string> { { Content + "ddlEmployee", key }, { Content + "btnNew", "btnNew" } });
                    page = site.PostBack(misc, page, new Dictionary<string, string>
                    {
                        { Content + "ddlEmployee", key }, { Content + "txtSupEmpCPF", "120" }, { Content + "txtAdjEmpCPF", "170" },
                        { Content + "txtSupVoEECPF", "30" }, { Content + "txtSupVolERCPF", "40" }, { Content + "btnSave", "btnSave" }
                    });
                    Assert.Contains("Record saved successfully.", page);
                }

                DataTable saved = Run("SELECT [YEAR], BATCH_IND, SUPP_EE, SUPP_ER, VOL_EE, VOL_ER FROM IRDX8A WHERE EMPCODE = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("2026", saved.Rows[0]["YEAR"].ToString().Trim());
                Assert.Equal("O", saved.Rows[0]["BATCH_IND"].ToString().Trim());
                Assert.Equal(120, Convert.ToDouble(saved.Rows[0]["SUPP_EE"]));
                Assert.Equal(170, Convert.ToDouble(saved.Rows[0]["SUPP_ER"]));
                Assert.Equal(30, Convert.ToDouble(saved.Rows[0]["VOL_EE"]));
                Assert.Equal(40, Convert.ToDouble(saved.Rows[0]["VOL_ER"]));
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM IRDX8A WHERE EMPCODE = @E; DELETE FROM AUDITMAIN WHERE EMP_NO = @E;");
            }
        }

        /// <summary>
        /// The IR8A additional record of an IR21 leaver (IrasUI/IR8A_IRASAdditionalRec.aspx, opened for the employee in
        /// the IR21 selection's month; it puts the record pages in IR21 appendix mode, where it is their first tab): New
        /// and Save keep the director's fee with its approval date and the retirement fund as the employee's IRDX8A row
        /// of the income year (record O).
        /// </summary>
        [Fact]
        public void IR8AAdditionalRecordIsSaved()
        {
            SeedIR21Leaver("");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=ir21";
                    Assert.Contains("Selection successful.", site.Post(selection, new Dictionary<string, string> { { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } }));

                    const string additional = "IrasIr21/IrasUI/IR8A_IRASAdditionalRec.aspx";
                    string page = site.Get(additional + "?Edit_EmpNo=" + key);
                    Assert.Contains("value=\"" + key + "\"", page);
                    page = site.PostBack(additional, page, new Dictionary<string, string> { { Content + "ddlEmployee", key }, { Content + "btnNew", "btnNew" } });
                    page = site.PostBack(additional, page, new Dictionary<string, string>
                    {
                        { Content + "ddlEmployee", key }, { Content + "txtIR21_DIRECTOR_FEE", "5000" }, { Content + "txtIR21_DirectorFeeDate", "15/06/2026" },
                        { Content + "txtIR21_Retirement", "STAFF FUND" }, { Content + "btnSave", "btnSave" }
                    });
                    Assert.Contains("Record saved successfully.", page);
                }

                DataTable saved = Run("SELECT [YEAR], REC_ID, DIRECTOR_FEE, OVERSEA_FROM, FUND_DESC FROM IRDX8A WHERE EMPCODE = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("2026", saved.Rows[0]["YEAR"].ToString().Trim());
                Assert.Equal("O", saved.Rows[0]["REC_ID"].ToString().Trim());
                Assert.Equal(5000, Convert.ToDouble(saved.Rows[0]["DIRECTOR_FEE"]));
                Assert.Equal(new DateTime(2026, 6, 15), Convert.ToDateTime(saved.Rows[0]["OVERSEA_FROM"]));
                Assert.Equal("STAFF FUND", saved.Rows[0]["FUND_DESC"].ToString().Trim());
            }
            finally
            {
                RemoveIR21Leaver("DELETE FROM IRDX8A WHERE EMPCODE = @E; DELETE FROM IR8AREC WHERE EMPCODE = @E; DELETE FROM AUDITMAIN WHERE EMP_NO = @E;");
            }
        }

        /// <summary>
        /// The IR21 tax clearance form of a leaving foreign employee (IR21 menu, Ir21UI/IndexForm_IR21.aspx, the
        /// original form exported as a workbook for the employee as both ends of the range): the workbook carries
        /// the employer, the employee with his dates of commencement and cessation, his child from his family rows
        /// (SP_GetEmp_Childs), his pay of the income year and the signatory of the user's IR21 parameters.
        /// </summary>
        [Fact]
        public void IR21FormIsExportedWithTheLeaversChildAndPay()
        {
            SeedIR21Leaver("INSERT INTO FAMILY (EMP_CODE, RELATIONSHIP, NAME, BIRTH_DATE) VALUES (@E, 'SON', 'CHILD OF ' + @E, '2015-03-04')");
            try
            {
                string sheet = ExportIR21Print("IrasIr21/Ir21UI/IndexForm_IR21.aspx", new Dictionary<string, string> { { "rdoTypeOfForm", "0" } });

                Assert.Contains("Original X", sheet);
                Assert.Contains("200000001D", sheet);
                Assert.Contains(key + "\tIR21 PRINT TEST\tG1234567X\t", sheet);
                Assert.Contains(key + "\t01/01/2020\t15/12/2026\t", sheet);
                Assert.Contains(key + "\tCHILD OF " + key + "\tSON\t04/03/2015\t", sheet);
                Assert.Contains(key + "\t6100\t", sheet);
                Assert.Contains("Authorised person\t", sheet);
            }
            finally
            {
                RemoveIR21Leaver("DELETE FROM FAMILY WHERE EMP_CODE = @E;");
            }
        }

        /// <summary>
        /// The IR21 menu's "Ir21 Report" entry (Reports (PDF)) opens the IR21 form's print page (Ir21UI/IndexForm_IR21.aspx).
        /// </summary>
        [Fact]
        public void IR21MenuReportEntryOpensTheIR21Print()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string menu = "IrasIr21/Ir21Menu.aspx";
                string href = Regex.Match(site.Get(menu), "href=\"([^\"]*)\" reload=\"[^\"]*\">Ir21 Report</a>").Groups[1].Value;
                Assert.Equal("Ir21UI/IndexForm_IR21.aspx", href);
                Assert.Contains("rdoTypeOfForm", site.Get(new Uri(new Uri(WebSite.EPayroll + menu), href).AbsoluteUri.Substring(WebSite.EPayroll.Length)));
            }
        }

        /// <summary>
        /// Selects month 202612 of DEMO for IR21, opens the IR21 print page (the form or an appendix) and exports
        /// the test's employee, as both ends of the range, as a workbook with its Excel button; returns the cells of
        /// the workbook's sheet, a line per row, tab-separated.
        /// </summary>
        private string ExportIR21Print(string print, Dictionary<string, string> fields)
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=ir21";
                Assert.Contains("Selection successful.", site.Post(selection, new Dictionary<string, string> { { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } }));

                string page = site.Get(print);
                Assert.Contains(key, page);
                fields["ddlFromEmployee"] = key;
                fields["ddlToEmployee"] = key;
                fields["btnExportExcel"] = "btnExportExcel";
                byte[] file = site.PostBackForFile(print, page, fields);
                Assert.False(System.Text.Encoding.UTF8.GetString(file, 0, Math.Min(200, file.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(file));
                var xls = new FlexCel.XlsAdapter.XlsFile(true);
                xls.Open(new System.IO.MemoryStream(file));
                var text = new System.Text.StringBuilder();
                for (int r = 1; r <= xls.RowCount; r++)
                {
                    for (int c = 1; c <= xls.ColCount; c++)
                        text.Append(Convert.ToString(xls.GetCellValue(r, c), System.Globalization.CultureInfo.InvariantCulture)).Append('\t');
                    text.Append('\n');
                }
                return text.ToString();
            }
        }

        /// <summary>The test's leaving employee, with the user's IR21 parameters (ADMIN's signatory, named after the test).</summary>
        private void SeedIR21Leaver(string extra)
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, TERMINATION_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, SEX)
   VALUES (@E, 'IR21 PRINT TEST', 'S', '2020-01-01', '2026-12-15', 'DEMO', 'DEMO', 'G1234567X', 'MY', 'M');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202611', 'E', @E, 'BASIC', 6100, 0, 0, 'DEMO', 'WAGES');
 INSERT INTO IR21PARAM (USERID, TELEPHONE, CONTACTNAME, DESIGNATION, AUTHORISED_PERSON, EMAIL) VALUES ('ADMIN', '61234567', @E, 'DIRECTOR', @E, 'payroll@demo.example');
" + extra);
        }

        private void RemoveIR21Leaver(string extra)
        {
            Run(extra + " DELETE FROM IR21PARAM WHERE USERID = 'ADMIN' AND AUTHORISED_PERSON = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
        }

        /// <summary>
        /// IR21 appendix 3 print (Ir21UI/indexForm_Appendix3.aspx, Excel): the leaving employee's share option not yet
        /// exercised (APPD3X, A ESOP) is listed with its plan's company, dates, price and shares.
        /// </summary>
        [Fact]
        public void IR21AppendixThreeIsExportedWithTheEmployeesShareOption()
        {
            SeedIR21Leaver(@"INSERT INTO APPD3X (EMP_NO, [YEAR], COMPANYCODE, [TYPE], GRPID, RCB_NO, COMPY_NAME, SHARE_TYPE, DATE_SOG, DATE_EXP, PRICE_SO, NUM_SHARE_ACQ)
   VALUES (@E, '2026', 'DEMO', 'A_ESOP', '1', '199900001A', 'PLAN CO ' + @E, 'ESOP', '2024-01-02', '2030-12-31', 1.5, 531)");
            try
            {
                string sheet = ExportIR21Print("IrasIr21/Ir21UI/indexForm_Appendix3.aspx", new Dictionary<string, string>());
                Assert.Contains("Year 2026", sheet);
                Assert.Contains(key + "\tIR21 PRINT TEST\tG1234567X\t", sheet);
                Assert.True(sheet.Contains(key + "\t199900001A\tPLAN CO " + key + "\tESOP\t" + new DateTime(2024, 1, 2).ToOADate() + "\t" + new DateTime(2030, 12, 31).ToOADate() + "\t1.5\t531\t"), sheet);
            }
            finally
            {
                RemoveIR21Leaver("DELETE FROM APPD3X WHERE EMP_NO = @E;");
            }
        }

        /// <summary>
        /// IR21 appendix 2 print (Ir21UI/indexForm_Appendix2.aspx, Excel): the leaving employee's exercised share option
        /// (APPD2X, B EESOP) is listed with its plan's company, exercise type and date, shares and gross amounts.
        /// </summary>
        [Fact]
        public void IR21AppendixTwoIsExportedWithTheEmployeesExercisedOption()
        {
            SeedIR21Leaver(@"INSERT INTO APPD2X (EMP_NO, [YEAR], COMPANYCODE, [TYPE], GRPID, RCB_NO, COMPY_NAME, SHARE_TYPE, EXERCISE_TYPE, DATE_ESO, NUM_SHARE_ACQ, GROSS_NQTE, GROSS_SOG)
   VALUES (@E, '2026', 'DEMO', 'B_EESOP', '1', '199900001A', 'PLAN CO ' + @E, 'ESOP', '1', '2026-05-04', 531, 1000, 1062)");
            try
            {
                string sheet = ExportIR21Print("IrasIr21/Ir21UI/indexForm_Appendix2.aspx", new Dictionary<string, string>());
                Assert.Contains(key + "\tIR21 PRINT TEST\tG1234567X\t", sheet);
                Assert.True(sheet.Contains(key + "\t199900001A\tPLAN CO " + key + "\tESOP\tActual\t" + new DateTime(2026, 5, 4).ToOADate() + "\t531\t1000\t1062\t"), sheet);
            }
            finally
            {
                RemoveIR21Leaver("DELETE FROM APPD2X WHERE EMP_NO = @E;");
            }
        }

        /// <summary>
        /// The address country code mapping (IRAS setting, IrasUI/AddressCountryCodeMapping.aspx): a country that an
        /// address names is listed for mapping, and saving the IRAS country code typed in its row keeps it as that
        /// country's IRAS_ADDRESS_COUNTRY row.
        /// </summary>
        [Fact]
        public void AddressCountryIsMappedToItsIrasCode()
        {
            Run("INSERT INTO ADDRESSES (EMP_NO, ADDRESSTYPE, COUNTRY) VALUES (@E, '1', @E)");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string mapping = "IrasIr21/IrasUI/AddressCountryCodeMapping.aspx";
                    string page = site.Get(mapping);
                    Match row = Regex.Match(page, "id=\"gvAddressCountry_(ctl\\d+)_lblEmpAddrCountry_\\d+\">" + key + "<");
                    Assert.True(row.Success, page);
                    // Every row's code goes back as a browser sends it; the save writes each row.
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(page, "<input type=\"text\"(?: value=\"([^\"]*)\")? name=\"(gvAddressCountry\\$ctl\\d+\\$txIrasCode)\""))
                        form[m.Groups[2].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[1].Value);
                    form["gvAddressCountry$" + row.Groups[1].Value + "$txIrasCode"] = "273";
                    form["btnSave"] = "btnSave";
                    page = site.PostBack(mapping, page, form);
                    Assert.Contains("Record saved successfully.", page);
                }

                DataTable saved = Run("SELECT IrasCountry FROM IRAS_ADDRESS_COUNTRY WHERE EmpAddressCountry = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("273", saved.Rows[0]["IrasCountry"].ToString());
            }
            finally
            {
                Run("DELETE FROM ADDRESSES WHERE EMP_NO = @E; DELETE FROM IRAS_ADDRESS_COUNTRY WHERE EmpAddressCountry = @E");
            }
        }

        /// <summary>
        /// The nationality code setup (IrasUI/CountryCodeSetup.aspx): a nationality not yet mapped is listed with
        /// its description, and picking IRAS's nationality code for it (what the list's GetValue puts in the row's
        /// IRAS code and code fields) saves its IR8ACODE row, whose CODE the IR8A loads read.
        /// </summary>
        [Fact]
        public void NationalityIsMappedToItsIrasCode()
        {
            DataTable before = Run("SELECT NATIONAL_CODE FROM IR8ACODE", true);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES (@E, 'NATIONALITY TEST', 'NAT')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string setup = "IrasIr21/IrasUI/CountryCodeSetup.aspx";
                    string page = site.Get(setup);
                    Match row = Regex.Match(page, "id=\"gvCountryCode_(ctl\\d+)_lblNalCode_\\d+\">" + key + "<");
                    Assert.True(row.Success, page);
                    Assert.Contains("NATIONALITY TEST", page);
                    // Every row's IRAS code goes back as a browser sends it; the save writes each row.
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(page, "<input(?: type=\"text\")?(?: value=\"([^\"]*)\")? name=\"(gvCountryCode\\$ctl\\d+\\$txIrasCode)\""))
                        form[m.Groups[2].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[1].Value);
                    form["gvCountryCode$" + row.Groups[1].Value + "$txIrasCode"] = "273";
                    form["gvCountryCode$" + row.Groups[1].Value + "$txNatCode"] = "273";
                    form["btnSave"] = "btnSave";
                    Assert.Contains("Record updated successfully.", site.PostBack(setup, page, form));
                }

                DataTable saved = Run("SELECT CODE, IRASCODE, [DESC] FROM IR8ACODE WHERE NATIONAL_CODE = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("273", saved.Rows[0]["CODE"].ToString());
                Assert.Equal("273", saved.Rows[0]["IRASCODE"].ToString());
                Assert.Equal("NATIONALITY TEST", saved.Rows[0]["DESC"].ToString());
            }
            finally
            {
                // The save also wrote a row for each other nationality not yet mapped: those go again.
                var kept = new List<string>();
                foreach (DataRow r in before.Rows)
                    kept.Add("'" + r["NATIONAL_CODE"].ToString().Replace("'", "''") + "'");
                Run("DELETE FROM CODE WHERE CODE = @E AND CATEGORY = 'NAT'; DELETE FROM IR8ACODE WHERE NATIONAL_CODE = @E"
                    + (kept.Count > 0 ? " OR NATIONAL_CODE NOT IN (" + string.Join(",", kept) + ")" : " OR 1 = 1"));
            }
        }

        /// <summary>
        /// Amending an employee's IR8S (IrasUI/IRAS_ModifyIR8S.aspx, batch O): New makes the employee's twelve
        /// monthly IR8S rows of the income year, and saving the details keeps the ordinary wage and CPF entered
        /// for March.
        /// </summary>
        [Fact]
        public void IR8SMonthIsAmended()
        {
            SeedPrintEmployee("IR8S AMEND TEST", "");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string ir8s = "IrasIr21/IrasUI/IRAS_ModifyIR8S.aspx?batch=O&ComCode=DEMO";
                    string page = site.PostBack(ir8s, site.Get(ir8s), new Dictionary<string, string> { { "__EVENTTARGET", "ddlEmployee" }, { "ddlEmployee", key }, { "rdoSelect", "D" } });
                    page = site.PostBack(ir8s, page, new Dictionary<string, string> { { "ddlEmployee", key }, { "rdoSelect", "D" }, { "btnNew", "btnNew" } });
                    Match march = Regex.Match(page, "id=\"gv8s_(ctl\\d+)_lblPerid_\\d+\">202603<");
                    Assert.True(march.Success, page);
                    // Every month's boxes go back as a browser sends them; the save writes each month.
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(page, "<input type=\"text\"(?: value=\"([^\"]*)\")? name=\"(gv8s\\$ctl\\d+\\$\\w+)\""))
                        form[m.Groups[2].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[1].Value);
                    string row = "gv8s$" + march.Groups[1].Value + "$";
                    form[row + "txtOWage"] = "4000";
                    form[row + "txtOCPFEr"] = "680";
                    form[row + "txtOCPFEe"] = "800";
                    form["ddlEmployee"] = key;
                    form["rdoSelect"] = "D";
                    form["btnSave"] = "btnSave";
                    Assert.Contains("Record saved successfully.", site.PostBack(ir8s, page, form));
                }

                DataTable saved = Run("SELECT PERIOD, REC_ID, CPFOWWAGE, OWCPFEMPER, OWCPFEMPEE FROM IR8S WHERE EMPCODE = @E ORDER BY PERIOD", true);
                Assert.Equal(12, saved.Rows.Count);
                DataRow marchRow = saved.Select("PERIOD = '202603'").Single();
                Assert.Equal("O", marchRow["REC_ID"].ToString().Trim());
                Assert.Equal(4000, Convert.ToDouble(marchRow["CPFOWWAGE"]));
                Assert.Equal(680, Convert.ToDouble(marchRow["OWCPFEMPER"]));
                Assert.Equal(800, Convert.ToDouble(marchRow["OWCPFEMPEE"]));
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM IR8S WHERE EMPCODE = @E; DELETE FROM IRREFUND WHERE EMPCODE = @E;");
            }
        }

        /// <summary>
        /// The IR21 parameters (Ir21UI/IR21ParameterSetup.aspx): saving them keeps the signatory, contact and e-mail
        /// as the signed-in user's IR21PARAM row, which the IR21 prints read. ADMIN's own row, if any, is put back.
        /// </summary>
        [Fact]
        public void IR21ParametersAreSavedForTheUser()
        {
            DataTable before = Run("SELECT TELEPHONE, FAX, MOBILE, CONTACTNAME, DESIGNATION, AUTHORISED_PERSON, EMAIL, ERIS_DATE FROM IR21PARAM WHERE USERID = 'ADMIN'", true);
            Run("DELETE FROM IR21PARAM WHERE USERID = 'ADMIN'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=ir21";
                    Assert.Contains("Selection successful.", site.Post(selection, new Dictionary<string, string> { { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } }));
                    site.Post("IrasIr21/Ir21UI/IR21ParameterSetup.aspx", new Dictionary<string, string>
                    {
                        { "txtFullName", key }, { "txtContactPerson", "IR21 CONTACT" }, { "txtDesignation", "HR MANAGER" },
                        { "txtTelePhone", "61230000" }, { "txtEmail", "hr@demo.example" }, { "btnSave", "btnSave" }
                    });
                }

                DataTable saved = Run("SELECT CONTACTNAME, DESIGNATION, TELEPHONE, EMAIL FROM IR21PARAM WHERE USERID = 'ADMIN' AND AUTHORISED_PERSON = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("IR21 CONTACT", saved.Rows[0]["CONTACTNAME"].ToString());
                Assert.Equal("HR MANAGER", saved.Rows[0]["DESIGNATION"].ToString());
                Assert.Equal("61230000", saved.Rows[0]["TELEPHONE"].ToString());
                Assert.Equal("hr@demo.example", saved.Rows[0]["EMAIL"].ToString());
            }
            finally
            {
                Run("DELETE FROM IR21PARAM WHERE USERID = 'ADMIN'");
                foreach (DataRow row in before.Rows)
                {
                    var db = new DbConnect();
                    Assert.True(db.OpenConnection(Token), db.ErrMsg);
                    db.ParamSyntax = "@";
                    var param = new Dictionary<string, object>();
                    foreach (DataColumn c in before.Columns)
                        param["@" + c.ColumnName] = row[c];
                    try
                    {
                        Assert.True(db.ExecuteNonQuery("INSERT INTO IR21PARAM (USERID, TELEPHONE, FAX, MOBILE, CONTACTNAME, DESIGNATION, AUTHORISED_PERSON, EMAIL, ERIS_DATE) VALUES ('ADMIN', @TELEPHONE, @FAX, @MOBILE, @CONTACTNAME, @DESIGNATION, @AUTHORISED_PERSON, @EMAIL, @ERIS_DATE)", false, param), db.ErrMsg);
                    }
                    finally { db.CloseConnection(); }
                }
            }
        }

        /// <summary>Posts a page's form back (its hidden fields, then the given ones) and returns the response as sent.</summary>
        private static HttpResponseMessage PostBackRaw(WebSite site, string path, string page, IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
            foreach (KeyValuePair<string, string> f in fields)
                form[f.Key] = f.Value;
            string body = string.Join("&", form.Select(f => System.Net.WebUtility.UrlEncode(f.Key) + "=" + System.Net.WebUtility.UrlEncode(f.Value)));
            return site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + path)
            {
                Content = new StringContent(body, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")
            });
        }

        /// <summary>
        /// The revised batch R copy (IR8A - Adjustment's form index, batch R, "Query by batch"): an employee of DEMO whose
        /// original IR8A went to IRAS through the API gets his original IR8A adjustment and appendix 8A rows copied as
        /// batch R (SP_CopyRecordWithOverride), and the page sends the log naming him and the tables copied.
        /// </summary>
        [Fact]
        public void RevisedBatchCopiesTheOriginalRecord()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@E, 'IR8A REVISED TEST', '2020-01-01', 'DEMO', 'DEMO');
 INSERT INTO IR8A_ADJ (EMPCODE, IRYEAR, BATCH_IND, COMPANYCODE, [TYPE], REVISION, GROSSWAGE, BONUS) VALUES (@E, '2026', 'O', 'DEMO', 'C', '1', 61000, 5000);
 INSERT INTO IRDX8A (EMPCODE, [YEAR], BATCH_IND, REC_ID, COMPANYCODE, ADDR1, RESIDENCE_VALUE, REVISION) VALUES (@E, '2026', 'O', '1', 'DEMO', '8 ROAD', 13579, 1);
 INSERT INTO IRASAPI ([YEAR], DOCUMENT_IND, SUB_STATUS, USERID, COMPANY_CODE, DOCUMENTID, REVISION, RCB_NO, BATCH) VALUES ('2026', 'O', 'Y', 'ADMIN', 'DEMO', 'IR8A', '1', '200000001D', @E);
 INSERT INTO IRASAPI_DTL (RECORDID, EMPCODE) SELECT RECORDID, @E FROM IRASAPI WHERE BATCH = @E");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string index = "IrasIr21/IrasUI/FormIndex.aspx?param=ADJ";
                    string page = site.PostBack(index, site.Get(index), new Dictionary<string, string> { { "__EVENTTARGET", "ddlBatchIndicator" }, { "ddlBatchIndicator", "R" } });
                    Assert.Contains("ddlRevision", page);
                    HttpResponseMessage response = PostBackRaw(site, index, page, new Dictionary<string, string> { { "ddlBatchIndicator", "R" }, { "ddlRevision", "1" }, { "btnQueryByBatchID", "btnQueryByBatchID" } });
                    string log = response.Content.ReadAsStringAsync().Result;
                    Assert.True(response.Content.Headers.ContentDisposition != null, log);
                    Assert.Equal("AutoGenerateLog.txt", response.Content.Headers.ContentDisposition.FileName);
                    Assert.Contains("Employee (" + key + ") : ", log);
                    Assert.Contains("[Ir8a][Appendix8a]", log);
                }

                DataTable ir8a = Run("SELECT BATCH_IND, REVISION, GROSSWAGE, BONUS FROM IR8A_ADJ WHERE EMPCODE = @E ORDER BY BATCH_IND", true);
                Assert.Equal(2, ir8a.Rows.Count);
                Assert.Equal("R", ir8a.Rows[1]["BATCH_IND"].ToString().Trim());
                Assert.Equal(61000, Convert.ToDouble(ir8a.Rows[1]["GROSSWAGE"]));
                Assert.Equal(5000, Convert.ToDouble(ir8a.Rows[1]["BONUS"]));
                DataTable a8a = Run("SELECT RESIDENCE_VALUE FROM IRDX8A WHERE EMPCODE = @E AND BATCH_IND = 'R'", true);
                Assert.Equal(1, a8a.Rows.Count);
                Assert.Equal(13579, Convert.ToDouble(a8a.Rows[0]["RESIDENCE_VALUE"]));
            }
            finally
            {
                Run("DELETE FROM IRASAPI_DTL WHERE EMPCODE = @E; DELETE FROM IRASAPI WHERE BATCH = @E; DELETE FROM IRDX8A WHERE EMPCODE = @E; DELETE FROM IR8A_ADJ WHERE EMPCODE = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The IR8S batch of the IRAS API (IrasUI/IRAS_API.aspx?param=V, IR8S ticked, batch O): an employee with additional
        /// wages to report (IRREFUND) and no IR8S rows of his own gets his twelve monthly CPF blocks from his pay history
        /// (SP_CREATE_IR8_EMP); the batch kept for submission carries March's ordinary wage and the CPF on it.
        /// </summary>
        [Fact]
        public void IR8SBatchCarriesTheMonthlyCpfFromThePayHistory()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, ADDR1, POSTAL_CODE)
   VALUES (@E, 'IR8S API TEST', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654321F', 'SING', '1', '1990-01-01', 'M', '20 EXAMPLE AVENUE', '654321');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202603', 'E', @E, 'BASIC', 4000, 0, 0, 'DEMO', 'WAGES');
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF) VALUES (@E, '202603', 'E', 4000, 0, 800, 680);
 INSERT INTO IRREFUND (EMPCODE, YEAR1, REC_ID, COMPANYCODE, EE_REFUND, ER_REFUND, ADD_WAGES, EE_INT, ER_INT, ADD_FROM_DATE, ADD_TO_DATE, ADD_PAY_DATE) VALUES (@E, '2026', 'O', 'DEMO', 0, 0, 1500, 0, 0, '2026-01-01', '2026-12-31', '2026-03-31');
 INSERT INTO IRREFUND (EMPCODE, YEAR1, REC_ID, COMPANYCODE, EE_REFUND, ER_REFUND, ADD_WAGES, EE_INT, ER_INT) VALUES (@E, '2026', 'O', 'DEMO', 0, 0, 0, 0, 0);
 INSERT INTO IRREFUND (EMPCODE, YEAR1, REC_ID, COMPANYCODE, EE_REFUND, ER_REFUND, ADD_WAGES, EE_INT, ER_INT) VALUES (@E, '2026', 'O', 'DEMO', 0, 0, 0, 0, 0)");
            const string mine = "(SELECT RECORDID FROM IRASAPI WHERE [YEAR] = '2026' AND USERID = 'ADMIN' AND COMPANY_CODE = 'DEMO' AND DOCUMENT_IND = 'O')";
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string api = "IrasIr21/IrasUI/IRAS_API.aspx?param=V";
                    var choice = new Dictionary<string, string> { { "ddlBatchIndi", "O" }, { "txtUserIC", "S1234567D" }, { "chkIR8S", "on" }, { "txtIR8S", "IR8S" }, { "chkExclude21", "on" }, { "ddlNameofCpf", "0" } };
                    site.PostBack(api, site.Get(api), new Dictionary<string, string>(choice) { { "btnGenerate", "btnGenerate" } });
                }

                DataTable batch = Run("SELECT DOCUMENTDATA FROM IRASAPI WHERE DOCUMENTID = 'IR8S' AND RECORDID IN " + mine, true);
                string detail = batch.Rows.Cast<DataRow>().SelectMany(r => r["DOCUMENTDATA"].ToString().Split(new[] { "\\r\\n" }, StringSplitOptions.RemoveEmptyEntries))
                    .Single(l => l.Contains("IR8S API TEST"));
                Assert.StartsWith("1", detail);
                Assert.Contains("S7654321F", detail);
                // March's block (columns 203-229): ordinary wage 4000.00, employer's CPF 680.00, employee's CPF 800.00
                Assert.Equal("000400000000068000000080000", detail.Substring(202, 27));
            }
            finally
            {
                Run("DELETE FROM IRASAPI_DTL WHERE RECORDID IN " + mine + "; DELETE FROM API_SUMMARY_DTL WHERE RECORDID IN " + mine + "; DELETE FROM IRASAPI WHERE RECORDID IN " + mine + "; DELETE FROM IRREFUND WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// Cancellation of IRAS API (the API menu's entry, IrasUI/CancellationAPI.aspx): picking a submitted batch lists its
        /// employees from the JSON sent; cancelling the test's employee marks him inactive in the batch and clears the
        /// batch's mark on his IR8A adjustment row, so that he can be sent again.
        /// </summary>
        [Fact]
        public void CancelledSubmissionFreesTheEmployeesRecord()
        {
            string json = "{\"orgAndSubmissionInfo\":{\"incomeYear\":2026,\"employerTaxRefNumber\":\"200000001D\"},\"employeePersonalParticulars\":[{\"recordId\":1,\"idType\":\"1\",\"idNumber\":\"" + key + "\",\"name\":\"IRAS CANCEL TEST\",\"commencementDate\":\"20200101\",\"ir8a\":{\"salary\":48000}}]}";
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC) VALUES (@E, 'IRAS CANCEL TEST', '2020-01-01', 'DEMO', 'DEMO', @E);
 INSERT INTO IRASAPI ([YEAR], DOCUMENT_IND, SUB_STATUS, USERID, COMPANY_CODE, DOCUMENTID, REVISION, RCB_NO, BATCH, DOCUMENTDATA, TOTAL, IRAS_STATUSCODE, SUB_DATE)
   VALUES ('2026', 'O', 'Y', 'ADMIN', 'DEMO', 'IRAS', '1', '200000001D', @E, '" + json + @"', 1, '10', '2027-01-05');
 INSERT INTO IRASAPI_DTL (RECORDID, EMPCODE, ACTIVE) SELECT RECORDID, @E, 'Y' FROM IRASAPI WHERE BATCH = @E;
 INSERT INTO IR8A_ADJ (EMPCODE, IRYEAR, BATCH_IND, COMPANYCODE, [TYPE], REVISION, GROSSWAGE, RECORDID, SUB_DATE) SELECT @E, '2026', 'O', 'DEMO', 'C', '1', 48000, RECORDID, '2027-01-05' FROM IRASAPI WHERE BATCH = @E");
            try
            {
                string id = Run("SELECT RECORDID FROM IRASAPI WHERE BATCH = @E", true).Rows[0]["RECORDID"].ToString();
                using (WebSite site = OpenIncomeTax())
                {
                    const string cancel = "IrasIr21/IrasUI/CancellationAPI.aspx";
                    string page = site.Get(cancel);
                    Match batch = Regex.Match(page, "name=\"(gvSubmitted\\$ctl\\d+\\$btnEdit)\" value=\"" + id + "\"");
                    Assert.True(batch.Success, page);
                    page = site.PostBack(cancel, page, new Dictionary<string, string> { { batch.Groups[1].Value, id } });
                    Match employee = Regex.Match(page, "name=\"(gvDetails\\$ctl\\d+)\\$cbSelectAll_item\"[^>]*>.*?>" + key + "<", RegexOptions.Singleline);
                    Assert.True(employee.Success, page);
                    page = site.PostBack(cancel, page, new Dictionary<string, string> { { employee.Groups[1].Value + "$cbSelectAll_item", "on" }, { "btnSave", "btnSave" } });
                    Assert.Contains("Cancellation is successful", page);
                }

                Assert.Equal("N", Run("SELECT ACTIVE FROM IRASAPI_DTL WHERE EMPCODE = @E", true).Rows[0]["ACTIVE"].ToString().Trim());
                DataTable ir8a = Run("SELECT RECORDID, SUB_DATE FROM IR8A_ADJ WHERE EMPCODE = @E", true);
                Assert.Equal(DBNull.Value, ir8a.Rows[0]["RECORDID"]);
                Assert.Equal(DBNull.Value, ir8a.Rows[0]["SUB_DATE"]);
            }
            finally
            {
                Run("DELETE FROM IR8A_ADJ WHERE EMPCODE = @E; DELETE FROM IRASAPI_DTL WHERE EMPCODE = @E; DELETE FROM IRASAPI WHERE BATCH = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// API Submission Details (the API menu's entry, IrasUI/SubmittedSummaryDetails.aspx): a submitted batch is listed
        /// with IRAS's acknowledgement and status read from the answer kept with it; picking it shows its employees and
        /// totals from the JSON sent, and its status link sends IRAS's answer as a file.
        /// </summary>
        [Fact]
        public void ApiSubmissionDetailsShowTheBatchAndItsStatus()
        {
            string json = "{\"orgAndSubmissionInfo\":{\"incomeYear\":2026,\"employerTaxRefNumber\":\"200000001D\"},\"employeePersonalParticulars\":[{\"recordId\":1,\"idType\":\"1\",\"idNumber\":\"" + key + "\",\"name\":\"IRAS STATUS TEST\",\"commencementDate\":\"20200101\",\"ir8a\":{\"salary\":48000}}]}";
            string answer = "{\"returnCode\":10,\"data\":{\"acknowledgementCode\":\"ACK-" + key + "\"},\"info\":{\"message\":\"Submitted\"}}";
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC) VALUES (@E, 'IRAS STATUS TEST', '2020-01-01', 'DEMO', 'DEMO', @E);
 INSERT INTO IRASAPI ([YEAR], DOCUMENT_IND, SUB_STATUS, USERID, COMPANY_CODE, DOCUMENTID, REVISION, RCB_NO, BATCH, DOCUMENTDATA, IRAS_MESSAGE, TOTAL, IRAS_STATUSCODE, SUB_DATE)
   VALUES ('2026', 'O', 'Y', 'ADMIN', 'DEMO', 'IRAS', '1', '200000001D', @E, '" + json + "', '" + answer + @"', 1, '10', '2027-01-05')");
            try
            {
                string id = Run("SELECT RECORDID FROM IRASAPI WHERE BATCH = @E", true).Rows[0]["RECORDID"].ToString();
                using (WebSite site = OpenIncomeTax())
                {
                    const string details = "IrasIr21/IrasUI/SubmittedSummaryDetails.aspx";
                    string page = site.Get(details);
                    Match batch = Regex.Match(page, "name=\"(gvSubmitted\\$ctl\\d+\\$btnEdit)\" value=\"" + id + "\".*?ACK-" + key + ".*?>Pass<", RegexOptions.Singleline);
                    Assert.True(batch.Success, page);
                    string picked = site.PostBack(details, page, new Dictionary<string, string> { { batch.Groups[1].Value, id } });
                    Assert.Contains("IRAS STATUS TEST", picked);
                    Assert.Contains("$ 48,000", picked);

                    HttpResponseMessage response = PostBackRaw(site, details, page, new Dictionary<string, string> { { "hfRecordId", id }, { "btnStatusCodeDownload", "btnStatusCodeDownload" } });
                    string text = response.Content.ReadAsStringAsync().Result;
                    Assert.True(response.Content.Headers.ContentDisposition != null, text);
                    Assert.Equal("IrasApiMessage_StatusCode.txt", response.Content.Headers.ContentDisposition.FileName);
                    Assert.Equal(answer, text);
                }
            }
            finally
            {
                Run("DELETE FROM IRASAPI WHERE BATCH = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The e-submission file of one form (IRAS Generator, income tax format, IrasUI/eSubmissionIncomeTax.aspx): the
        /// form's box ticked, batch O, the file it sends as an attachment under the name typed, as its lines.
        /// </summary>
        private static string[] ESubmissionFile(WebSite site, string box, string nameBox, string fileName)
        {
            const string generator = "IrasIr21/IrasUI/eSubmissionIncomeTax.aspx?param=EINCOMETAX";
            HttpResponseMessage response = PostBackRaw(site, generator, site.Get(generator), new Dictionary<string, string>
            {
                { box, "on" }, { nameBox, fileName }, { "chkExclude21", "on" }, { "ddlBatchIndi", "O" }, { "ddlNameofCpf", "0" },
                { "txtPrintDate", "01/03/2027" }, { "btnGenerate", "btnGenerate" }
            });
            string text = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.Content.Headers.ContentDisposition != null, text);
            Assert.Equal(fileName, response.Content.Headers.ContentDisposition.FileName);
            return text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The appendix 8A e-submission file: the employee's benefits-in-kind record of the income year (IRDX8A, batch O)
        /// is written as a detail record with his NRIC, the residence's address and value, under DEMO's header.
        /// </summary>
        [Fact]
        public void AppendixEightAESubmissionFileHasTheEmployeesBenefits()
        {
            SeedPrintEmployee("A8A FILE TEST", @"INSERT INTO IRDX8A (EMPCODE, [YEAR], BATCH_IND, REC_ID, COMPANYCODE, ADDR1, POSTAL, RESIDENCE_VALUE, TOTAL_BENEFIT, REVISION)
   VALUES (@E, '2026', 'O', '1', 'DEMO', '8 ROAD', '111222', 13579, 13579, 0)");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    string[] lines = ESubmissionFile(site, "chkA8A", "txtAppendix8A", "A8A.txt");
                    Assert.StartsWith("0", lines[0]);
                    Assert.Contains("200000001D", lines[0]);
                    string detail = lines.Single(l => l.Contains("A8A FILE TEST"));
                    Assert.StartsWith("1", detail);
                    Assert.Contains("S7654321F", detail);
                    Assert.Contains("8 ROAD", detail);
                    Assert.Contains("1357900", detail);
                }
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM IRDX8A WHERE EMPCODE = @E;");
            }
        }

        /// <summary>
        /// The appendix 8B e-submission file: the employee's share option row of the income year (APPD8B, employee stock
        /// option, batch O) is written as a detail record with his NRIC, the company, plan, dates, prices, shares and gain.
        /// </summary>
        [Fact]
        public void AppendixEightBESubmissionFileHasTheEmployeesShareOption()
        {
            SeedPrintEmployee("A8B FILE TEST", @"INSERT INTO APPD8B (EMP_NO, [YEAR], [TYPE], GRPID, NUM_SHARE_ACQ, SHARE_TYPE, COMPANYCODE, DATE_SOG, DATE_ESO, REC_ID, RCB_NO, COMPY_NAME, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG, GROSS_NQTE, GROSS_SOG, REVISION)
   VALUES (@E, '2026', 'A_ESOP', '1', 531, 'ESOP', 'DEMO', '2024-01-02', '2026-05-04', 'O', '200000001D', 'SHARECO', 1.5, 3.5, 3.5, 24680, 0, '0')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    string[] lines = ESubmissionFile(site, "chkA8B", "txtAppendix8B", "A8B.txt");
                    Assert.StartsWith("0", lines[0]);
                    Assert.Contains("A8B", lines[0]);
                    string detail = lines.Single(l => l.Contains("A8B FILE TEST"));
                    Assert.StartsWith("1", detail);
                    Assert.Contains("S7654321F", detail);
                    Assert.Contains("SHARECO", detail);
                    // plan, grant and exercise dates, then the exercise price, the market values and the shares acquired
                    Assert.Contains("ESOP2024010220260504000000150000000000350000000000350000000053100000002468000", detail);
                }
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM APPD8B WHERE EMP_NO = @E;");
            }
        }

        /// <summary>
        /// The appendix 8B e-submission file of a work permit holder (no NRIC): his detail record carries ID type 4 and
        /// the work permit number, as the validation accepted him with.
        /// </summary>
        [Fact]
        public void AppendixEightBESubmissionFileHasTheWorkPermitOfAnEmployeeWithoutNric()
        {
            SeedPrintEmployee("A8B PERMIT TEST", @"UPDATE EMPLOYEE SET NEW_IC = '', EMP_PASS_AC_NO = '1 2345678A' WHERE EMP_NO = @E;
 INSERT INTO APPD8B (EMP_NO, [YEAR], [TYPE], GRPID, NUM_SHARE_ACQ, SHARE_TYPE, COMPANYCODE, DATE_SOG, DATE_ESO, REC_ID, RCB_NO, COMPY_NAME, PRICE_SO, MKT_VAL_ESO, MKT_VAL_SOG, GROSS_NQTE, GROSS_SOG, REVISION)
   VALUES (@E, '2026', 'A_ESOP', '1', 531, 'ESOP', 'DEMO', '2024-01-02', '2026-05-04', 'O', '200000001D', 'SHARECO', 1.5, 3.5, 3.5, 24680, 0, '0')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    string[] lines = ESubmissionFile(site, "chkA8B", "txtAppendix8B", "A8B.txt");
                    string detail = lines.Single(l => l.Contains("A8B PERMIT TEST"));
                    Assert.StartsWith("141 2345678A", detail);
                }
            }
            finally
            {
                RemovePrintEmployee("DELETE FROM APPD8B WHERE EMP_NO = @E;");
            }
        }

        /// <summary>
        /// Refund Info (the Forms menu's entry, the form index's IRREFUND page IrasUI/IRAS_RefundInfo.aspx, batch O): picking
        /// the employee and New make his three blank refund rows of the income year, and saving keeps the additional wages typed in
        /// the first with their period and date of payment, which the IR8S then reports.
        /// </summary>
        [Fact]
        public void RefundInfoKeepsTheEmployeesAdditionalWages()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@E, 'IR8S REFUND TEST', '2020-01-01', 'DEMO', 'DEMO');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000)");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string refund = "IrasIr21/IrasUI/IRAS_RefundInfo.aspx?batch=O&ComCode=DEMO&revision=1";
                    string page = site.PostBack(refund, site.Get(refund), new Dictionary<string, string> { { "__EVENTTARGET", "ddlEmployee" }, { "ddlEmployee", key } });
                    page = site.PostBack(refund, page, new Dictionary<string, string> { { "ddlEmployee", key }, { "btnNew", "btnNew" } });
                    // Every row's boxes go back as a browser sends them; the first row gets the additional wages.
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(page, "<input [^>]*name=\"(gvRefund\\$ctl\\d+\\$\\w+)\"[^>]*>"))
                    {
                        Match value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                        form[m.Groups[1].Value] = value.Success ? System.Net.WebUtility.HtmlDecode(value.Groups[1].Value) : "";
                    }
                    Assert.True(form.Count == 30, page);
                    string row = form.Keys.First().Substring(0, form.Keys.First().LastIndexOf('$') + 1);
                    form[row + "txtAddWages"] = "1500";
                    form[row + "txtAddWageFromDate"] = "01/01/2026";
                    form[row + "txtAddWageToDate"] = "31/03/2026";
                    form[row + "txtAddWagePaidDate"] = "31/03/2026";
                    form["ddlEmployee"] = key;
                    form["btnSave"] = "btnSave";
                    Assert.Contains("Record saved successfully.", site.PostBack(refund, page, form));
                }

                DataTable saved = Run("SELECT YEAR1, REC_ID, COMPANYCODE, ADD_WAGES, ADD_FROM_DATE, ADD_TO_DATE, ADD_PAY_DATE FROM IRREFUND WHERE EMPCODE = @E ORDER BY RECNO", true);
                Assert.Equal(3, saved.Rows.Count);
                Assert.Equal("2026", saved.Rows[0]["YEAR1"].ToString().Trim());
                Assert.Equal("O", saved.Rows[0]["REC_ID"].ToString().Trim());
                Assert.Equal(1500, Convert.ToDouble(saved.Rows[0]["ADD_WAGES"]));
                Assert.Equal(new DateTime(2026, 1, 1), Convert.ToDateTime(saved.Rows[0]["ADD_FROM_DATE"]));
                Assert.Equal(new DateTime(2026, 3, 31), Convert.ToDateTime(saved.Rows[0]["ADD_PAY_DATE"]));
            }
            finally
            {
                Run("DELETE FROM IRREFUND WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// Update Hired-Resigned (IrasUI/IRAS_HiredDateAdjustment.aspx, which the e-submission's invalid hired date list
        /// points to): an employee paid in the income year but hired after it is listed with his hired date, and saving
        /// the date typed for him keeps it as his IRAS_HIRED row of the year, which the IRAS forms then take.
        /// </summary>
        [Fact]
        public void HiredDateOfAnEmployeePaidBeforeHisHireIsAdjusted()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@E, 'IRAS HIRED TEST', '2027-02-01', 'DEMO', 'DEMO');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000);
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF) VALUES (@E, '202603', 'E', 4000, 0, 800, 680)");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string hired = "IrasIr21/IrasUI/IRAS_HiredDateAdjustment.aspx";
                    string page = site.Get(hired);
                    Match row = Regex.Match(page, "name=\"(gvHiredDate\\$ctl\\d+)\\$chkSelectMain\"(?:(?!</tr>).)*>" + key + "<", RegexOptions.Singleline);
                    Assert.True(row.Success, page);
                    // Every row's date boxes go back as a browser sends them; the test's employee gets his hired date.
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(page, "<input [^>]*name=\"(gvHiredDate\\$ctl\\d+\\$txt\\w+)\"[^>]*>"))
                    {
                        Match value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                        form[m.Groups[1].Value] = value.Success ? System.Net.WebUtility.HtmlDecode(value.Groups[1].Value) : "";
                    }
                    form[row.Groups[1].Value + "$txtHiredDate"] = "15/03/2026";
                    form["btnSave"] = "btnSave";
                    Assert.Contains("Record updated successfully.", site.PostBack(hired, page, form));
                }

                DataTable saved = Run("SELECT IRYEAR, HIRED_DATE, RESIGNATION_DATE FROM IRAS_HIRED WHERE EMP_NO = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal("2026", saved.Rows[0]["IRYEAR"].ToString().Trim());
                Assert.Equal(new DateTime(2026, 3, 15), Convert.ToDateTime(saved.Rows[0]["HIRED_DATE"]));
                Assert.Equal(DBNull.Value, saved.Rows[0]["RESIGNATION_DATE"]);
            }
            finally
            {
                Run("DELETE FROM IRAS_HIRED WHERE EMP_NO = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// Claim Code Mapping (the Forms menu's entry, IrasUI/ClaimCodeMapping.aspx): each medical claim code is listed
        /// with a benefit-in-kind choice, and saving keeps the one picked for the test's claim code as its IRAS mapping.
        /// </summary>
        [Fact]
        public void ClaimCodeIsMappedToItsBenefitInKind()
        {
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY) VALUES (@E, 'IRAS CLAIM TEST', 'MED')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string mapping = "IrasIr21/IrasUI/ClaimCodeMapping.aspx";
                    string page = site.Get(mapping);
                    Match row = Regex.Match(page, ">" + key + "<(?:(?!</tr>).)*name=\"(gvClaimCodeMapping\\$ctl\\d+\\$ddlBenefitInKind)\"", RegexOptions.Singleline);
                    Assert.True(row.Success, page);
                    Assert.Contains("Record saved successfully.", site.PostBack(mapping, page, new Dictionary<string, string> { { row.Groups[1].Value, "CAR_BENEFIT" }, { "btnSave", "btnSave" } }));
                }

                Assert.Equal("CAR_BENEFIT", Run("SELECT IRAS_MAPCODE FROM CODE WHERE CODE = @E", true).Rows[0]["IRAS_MAPCODE"].ToString().Trim());
            }
            finally
            {
                Run("DELETE FROM CODE WHERE CODE = @E AND CATEGORY = 'MED'");
            }
        }

        /// <summary>
        /// The MOSQ/MENDAKI fund setup (IrasUI/IRAS_MOSQSetup.aspx, the CPF menu's entry): the income year's fund row of an
        /// employee of DEMO is listed, and saving it overwritten with the amounts typed keeps them, marked as adjusted,
        /// which the IR8A then takes instead of the payroll's.
        /// </summary>
        [Fact]
        public void MosqueFundContributionIsAdjusted()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@E, 'IRAS MOSQ TEST', '2020-01-01', 'DEMO', 'DEMO');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000);
 INSERT INTO CONTR_FUND ([YEAR], EMP_NO, CATEGORY, CODE1_AMT, CODE2_AMT, TOTAL_AMT, ADJUST, COMPANY) VALUES ('2026', @E, 'MOSQ', 5, 0, 5, 'F', 'DEMO')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string setup = "IrasIr21/IrasUI/IRAS_MOSQSetup.aspx";
                    string page = site.Get(setup);
                    Match row = Regex.Match(page, ">" + key + "<(?:(?!</tr>).)*name=\"(gvTDetail\\$ctl\\d+)\\$chkOverwrite\"", RegexOptions.Singleline);
                    Assert.True(row.Success, page);
                    // Every row's amount boxes go back as a browser sends them; the test's row is overwritten.
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(page, "<input [^>]*name=\"(gvTDetail\\$ctl\\d+\\$txt\\w+)\"[^>]*>"))
                    {
                        Match value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                        form[m.Groups[1].Value] = value.Success ? System.Net.WebUtility.HtmlDecode(value.Groups[1].Value) : "";
                    }
                    form[row.Groups[1].Value + "$chkOverwrite"] = "on";
                    form[row.Groups[1].Value + "$txtMosq"] = "12.5";
                    form[row.Groups[1].Value + "$txtMandaki"] = "3";
                    form["btnSave"] = "btnSave";
                    Assert.Contains("Record saved successfully.", site.PostBack(setup, page, form));
                }

                DataTable saved = Run("SELECT CODE1_AMT, CODE2_AMT, ADJUST FROM CONTR_FUND WHERE EMP_NO = @E", true);
                Assert.Equal(12.5, Convert.ToDouble(saved.Rows[0]["CODE1_AMT"]));
                Assert.Equal(3, Convert.ToDouble(saved.Rows[0]["CODE2_AMT"]));
                Assert.Equal("T", saved.Rows[0]["ADJUST"].ToString().Trim());
            }
            finally
            {
                Run("DELETE FROM CONTR_FUND WHERE EMP_NO = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// Linked Employee (IrasUI/LinkedEmployee.aspx, the Setting menu's entry): Add New and Save keep the test's new
        /// employee number linked to his former one with the hired date typed, as DEMO's link of the income year. Saving
        /// replaces the year's links of the company, so those standing before are put back after.
        /// </summary>
        [Fact]
        public void EmployeeIsLinkedToHisFormerNumber()
        {
            string former = key + "F";
            DataTable before = Run("SELECT EMP_NO, EMP_NO2, HIRED_DATE FROM EMPMERGE WHERE COMPANYCODE = 'DEMO' AND [YEAR] = '2026'", true);
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@E, 'IRAS LINK NEW', '2026-06-01', 'DEMO', 'DEMO');
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@E + 'F', 'IRAS LINK OLD', '2020-01-01', 'DEMO', 'DEMO')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string linked = "IrasIr21/IrasUI/LinkedEmployee.aspx";
                    string page = site.PostBack(linked, site.Get(linked), new Dictionary<string, string> { { "btnAddNew", "btnAddNew" } });
                    Match row = Regex.Match(page, "name=\"(gvLinkedEmp\\$ctl\\d+)\\$inputEmpNo\"");
                    Assert.True(row.Success, page);
                    string prefix = row.Groups[1].Value + "$";
                    Assert.Contains("Record saved successfully.", site.PostBack(linked, page, new Dictionary<string, string>
                    {
                        { prefix + "inputEmpNo", key }, { prefix + "inputEmpName", "" }, { prefix + "inputLinkedToEmp", former },
                        { prefix + "inputLinkedToEmpname", "" }, { prefix + "txtHiredDate", "01/01/2020" }, { "btnSave", "btnSave" }
                    }));
                }

                DataTable saved = Run("SELECT EMP_NO2, HIRED_DATE, COMPANYCODE, [YEAR] FROM EMPMERGE WHERE EMP_NO = @E", true);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal(former, saved.Rows[0]["EMP_NO2"].ToString().Trim());
                Assert.Equal(new DateTime(2020, 1, 1), Convert.ToDateTime(saved.Rows[0]["HIRED_DATE"]));
                Assert.Equal("DEMO", saved.Rows[0]["COMPANYCODE"].ToString().Trim());
                Assert.Equal("2026", saved.Rows[0]["YEAR"].ToString().Trim());
            }
            finally
            {
                Run("DELETE FROM EMPMERGE WHERE COMPANYCODE = 'DEMO' AND [YEAR] = '2026'; DELETE FROM EMPLOYEE WHERE EMP_NO IN (@E, @E + 'F')");
                foreach (DataRow row in before.Rows)
                {
                    var db = new DbConnect();
                    Assert.True(db.OpenConnection(Token), db.ErrMsg);
                    db.ParamSyntax = "@";
                    try
                    {
                        Assert.True(db.ExecuteNonQuery("INSERT INTO EMPMERGE (COMPANYCODE, [YEAR], EMP_NO, EMP_NO2, HIRED_DATE) VALUES ('DEMO', '2026', @EMP_NO, @EMP_NO2, @HIRED_DATE)", false,
                            new Dictionary<string, object> { { "@EMP_NO", row["EMP_NO"] }, { "@EMP_NO2", row["EMP_NO2"] }, { "@HIRED_DATE", row["HIRED_DATE"] } }), db.ErrMsg);
                    }
                    finally { db.CloseConnection(); }
                }
            }
        }

        /// <summary>
        /// Linked Employee (IrasUI/LinkedEmployee.aspx): saving the grid with a stored link whose hired date is typed as no
        /// date of the server's day/month culture ("31/13/2026") is refused with a warning, and the year's stored links of
        /// DEMO stay, the test's among them.
        /// </summary>
        [Fact]
        public void LinkedEmployeeSaveWithAnUnparseableHiredDateKeepsTheStoredLinks()
        {
            DataTable before = Run("SELECT EMP_NO, EMP_NO2, HIRED_DATE FROM EMPMERGE WHERE COMPANYCODE = 'DEMO' AND [YEAR] = '2026'", true);
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@E, 'IRAS LINK NEW', '2026-06-01', 'DEMO', 'DEMO');
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES (@E + 'F', 'IRAS LINK OLD', '2020-01-01', 'DEMO', 'DEMO');
 INSERT INTO EMPMERGE (COMPANYCODE, [YEAR], EMP_NO, EMP_NO2, HIRED_DATE) VALUES ('DEMO', '2026', @E, @E + 'F', '2020-01-01')");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string linked = "IrasIr21/IrasUI/LinkedEmployee.aspx";
                    string page = site.Get(linked);
                    // Every row's boxes go back as a browser sends them; the test's row gets the hired date typed.
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(page, "<input [^>]*name=\"(gvLinkedEmp\\$ctl\\d+\\$(?:input\\w+|txtHiredDate))\"[^>]*>"))
                    {
                        Match value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                        form[m.Groups[1].Value] = value.Success ? System.Net.WebUtility.HtmlDecode(value.Groups[1].Value) : "";
                    }
                    string row = form.Keys.SingleOrDefault(k => k.EndsWith("$inputEmpNo") && form[k].Trim() == key);
                    Assert.True(row != null, page);
                    form[row.Replace("$inputEmpNo", "$txtHiredDate")] = "31/13/2026";
                    form["btnSave"] = "btnSave";
                    Assert.Contains("Hired Date is not a valid date.", site.PostBack(linked, page, form));
                }

                DataTable kept = Run("SELECT EMP_NO2, HIRED_DATE FROM EMPMERGE WHERE EMP_NO = @E AND COMPANYCODE = 'DEMO' AND [YEAR] = '2026'", true);
                Assert.Equal(1, kept.Rows.Count);
                Assert.Equal(new DateTime(2020, 1, 1), Convert.ToDateTime(kept.Rows[0]["HIRED_DATE"]));
                Assert.Equal(before.Rows.Count + 1, Run("SELECT EMP_NO FROM EMPMERGE WHERE COMPANYCODE = 'DEMO' AND [YEAR] = '2026'", true).Rows.Count);
            }
            finally
            {
                Run("DELETE FROM EMPMERGE WHERE COMPANYCODE = 'DEMO' AND [YEAR] = '2026'; DELETE FROM EMPLOYEE WHERE EMP_NO IN (@E, @E + 'F')");
                foreach (DataRow link in before.Rows)
                    TestDatabase.Run(new Dictionary<string, object> { { "@EMP_NO", link["EMP_NO"] }, { "@EMP_NO2", link["EMP_NO2"] }, { "@HIRED_DATE", link["HIRED_DATE"] } },
                        "INSERT INTO EMPMERGE (COMPANYCODE, [YEAR], EMP_NO, EMP_NO2, HIRED_DATE) VALUES ('DEMO', '2026', @EMP_NO, @EMP_NO2, @HIRED_DATE)");
            }
        }

        /// <summary>
        /// A8A (IrasUI/IRAS_AdditionalRec.aspx, batch O) of the seeded RPS00001 (db/43, with his misc record): a record
        /// saved with a director fee, a fund and tax partly borne by the employer opens again with those values.
        /// </summary>
        [Fact]
        public void AppendixEightARecordOfASeededEmployeeOpensAgain()
        {
            var p = new Dictionary<string, object> { { "@LAST", TestDatabase.Read("SELECT ISNULL(MAX(ID), 0) FROM IRDX8A").Rows[0][0] } };
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    const string record = "IrasIr21/IrasUI/IRAS_AdditionalRec.aspx?link=main&batch=O&ComCode=DEMO&revision=1&Edit_EmpNo=RPS00001";
                    string page = site.PostBack(record, site.Get(record), new Dictionary<string, string> { { Content + "ddlEmployee", "RPS00001" }, { Content + "btnNew", "btnNew" } });
                    page = site.PostBack(record, page, new Dictionary<string, string>
                    {
                        { Content + "ddlEmployee", "RPS00001" }, { Content + "txtDIRECTOR_FEE", "1234.50" }, { Content + "txtRetirement", "SW16 FUND" },
                        { Content + "txtContribution", "100" }, { Content + "ddlEmployeeIncomeTaxBorne", "P" }, { Content + "txtAmtBorne", "500" }, { Content + "btnSave", "btnSave" }
                    });
                    Assert.Contains("Record saved successfully.", page);
                    page = site.Get(record);
                    Assert.Contains("value=\"1,234.50\"", page);
                    Assert.Contains("value=\"SW16 FUND\"", page);
                    Assert.Contains("<option selected=\"selected\" value=\"P\">P</option>", page);
                }
            }
            finally
            {
                TestDatabase.Run(p, "DELETE FROM IRDX8A WHERE ID > @LAST AND EMPCODE = 'RPS00001'");
            }
        }

        /// <summary>
        /// IRAS - Check List (IRASDialogFilter.aspx?param=IRASCHECKLIST): the PDF button sends the check list of the
        /// chosen employee, one whose misc record includes him in Appendix 8A.
        /// </summary>
        [Fact]
        public void IrasCheckListComesBackAsAPdf()
        {
            SeedPrintEmployee("CHECK LIST TEST", "UPDATE EMPMISC SET INCLUDE8A = '1' WHERE EMP_NO = @E;");
            try
            {
                using (WebSite site = OpenIncomeTax())
                {
                    byte[] file;
                    Assert.Contains("filename=IrasCheckList.pdf", PrintFile(site, "IRASCHECKLIST", "btnPDF", out file));
                    // The employee number column is narrow: a wide number goes on in a second line of its cell.
                    Assert.Contains(key, StatutorySiteTests.PrintedText(file));
                }
            }
            finally
            {
                RemovePrintEmployee("");
            }
        }

        /// <summary>
        /// IR21 appendix 2 (IrasIr21/Ir21UI/IR21_Appendix2.aspx): moving to an employee with the employee navigation
        /// buttons shows that employee's share plan rows (APPD2X), here the test's own leaving employee's default rows.
        /// </summary>
        [Fact]
        public void IR21AppendixTwoEmployeeNavigationShowsTheEmployeesRows()
        {
            try
            {
                using (var site = new WebSite())
                {
                    string page = OpenIR21Appendix(site, "2", "1");
                    Assert.Contains("gvEmpSO$ctl02$txtRCBNo", page);
                    // The test's employee is at one end of the list (ordered by EMP_NO): First or Last moves to him.
                    var employees = Regex.Matches(Regex.Match(page, "<select[^>]*name=\"ddlEmployee\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value,
                        "<option[^>]*value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value.Trim()).ToList();
                    string button = employees.First() == key ? "btnFirst" : employees.Last() == key ? "btnLast" : null;
                    Assert.NotNull(button);
                    const string record = "IrasIr21/Ir21UI/IR21_Appendix2.aspx?link=main&batch=A&ComCode=DEMO";
                    page = site.PostBack(record, page, new Dictionary<string, string> { { "ddlEmployee", key }, { "rdoSelect", "1" }, { button, button } });
                    Assert.Contains("gvEmpSO$ctl02$txtRCBNo", page);
                }
            }
            finally
            {
                Run("DELETE FROM APPD2X WHERE EMP_NO = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }
    }
}
