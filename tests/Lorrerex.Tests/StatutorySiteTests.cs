using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Core;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The Malaysian and Indonesian statutory pages (019 ReportFlex/Malaysia, ReportFlex/Indonesia) and the
    /// Malaysian PCB recomputation they rest on, against the started program and its SQL Server stand-in.
    /// Each test's rows carry its own key and are removed again afterwards.
    /// </summary>
    public class StatutorySiteTests
    {
        private readonly string key = "S" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private DataTable Run(string sql, bool query = false, Dictionary<string, object> more = null)
        {
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            db.ParamSyntax = "@";
            var param = new Dictionary<string, object> { { "@E", key } };
            if (more != null)
                foreach (var p in more) param[p.Key] = p.Value;
            DataTable table = new DataTable();
            try { Assert.True(query ? db.FillTable(sql, false, ref table, param) : db.ExecuteNonQuery(sql, false, param), db.ErrMsg); }
            finally { db.CloseConnection(); }
            return table;
        }

        // A Malaysian end-of-month run of the open period (202601) for one employee of the signed-in company, as the
        // engine (024 MAL_MAIN) leaves it: the service row, the pay rows of the final run (basic, EPF and its wage, SOCSO, EIS, SOCSO wage, PCB on
        // a tax code of the test's own) and the employee's year-to-date statutory row; the employee's statutory items
        // name the company's EPF and SOCSO employer numbers (db/45_statutory.sql).
        private void MalaysianRun()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DOB, NEW_IC) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '1990-01-01', '900101145555');
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, EPF_AC_NO, EPF_INITIAL, INCOME_TAX_AC_NO, TAX_STATUS, ER_SOCSO_AC_NO, ER_EPF_ACC, IS_SOCSO_OLD, SOCSO_CLASS, EIS_CLASS)
 VALUES (@E, '12345678', 'MY', 'SG1234567890', 'S', 'A12345678B', '012345678', '1', 1, 1);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_TAX) VALUES (@E, '2026', 'PCB', 99);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'EPF_EMP', 'WAGES', -550, 650, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'SOCSO_EMP', 'WAGES', -24.75, 86.65, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'EIS_EMP', 'WAGES', -9.90, 9.90, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'SOCSO_WAGE', 'WAGES', 4950, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'EPF_WAGE', 'WAGES', 5000, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, @E, 'WAGES', -110, 0, 'DEMO', 'F');
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, GROSSWAGE, EPF_WAGE, EMPLOYEE_EPF, EMPLOYER_EPF, SOCSO_WAGE, SOCSO_EE, SOCSO_ER, EIS_WAGE, EIS_EE, EIS_ER, PCB_WAGE, PCB_RELIEF)
 VALUES (@E, '202601', 'E', 5000, 5000, 550, 650, 4950, 24.75, 86.65, 4950, 9.90, 9.90, 5000, 333.33)");
        }

        private void RemoveMalaysianRun()
        {
            Run(@"DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @E;
 DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
        }

        // The value of the option of a page's select whose value holds the given text.
        private static string Option(string html, string select, string holding)
        {
            Match list = Regex.Match(html, "<select[^>]*name=\"" + Regex.Escape(select) + "\".*?</select>", RegexOptions.Singleline);
            foreach (Match o in Regex.Matches(list.Value, "<option[^>]*value=\"([^\"]*)\""))
            {
                string value = System.Net.WebUtility.HtmlDecode(o.Groups[1].Value);
                if (value.Contains(holding)) return value;
            }
            throw new Exception("no option holding " + holding + " in " + select);
        }

        // The employee's line of a text file.
        private string Line(string file)
        {
            return file.Split('\n').Single(l => l.Contains("MY " + key) || l.Contains(key));
        }

        // Posts a page's form back (as WebSite.PostBack does) and returns the file it sends, as bytes.
        // The cells of a workbook's first sheet, a line per row with its cells' texts tab-separated.
        private static string Sheet(byte[] workbook)
        {
            Assert.False(System.Text.Encoding.UTF8.GetString(workbook, 0, Math.Min(200, workbook.Length)).Contains("<html"), System.Text.Encoding.UTF8.GetString(workbook));
            var xls = new FlexCel.XlsAdapter.XlsFile(true);
            xls.Open(new System.IO.MemoryStream(workbook));
            xls.ActiveSheet = 1;
            var text = new System.Text.StringBuilder();
            for (int r = 1; r <= xls.RowCount; r++)
            {
                for (int c = 1; c <= xls.ColCount; c++)
                    text.Append(Convert.ToString(xls.GetCellValue(r, c), System.Globalization.CultureInfo.InvariantCulture)).Append('\t');
                text.Append('\n');
            }
            return text.ToString();
        }

        /// <summary>
        /// EPF Form A file (EPFFORM2A.txt) from its page: the employer's header with the month's shares (RM650 employer,
        /// RM550 employee), the account's sub-header for the form's month (02/2026), and the employee's line with his
        /// EPF number, name, shares and wage.
        /// </summary>
        [Fact]
        public void EpfFormAFileCarriesTheRunsContributions()
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("ReportFlex/Malaysia/EPFDiskette.aspx");
                    string file = site.PostBack("ReportFlex/Malaysia/EPFDiskette.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "DEMO|") }, { "ddlMedia", "DSK" }, { "btnGenerate", "btnGenerate" },
                    });
                    Assert.StartsWith("00EPF MONTHLY FORM A", file);
                    Assert.Contains("\n010000000000012345678022026DSK00001", file);
                    string line = Line(file);
                    Assert.StartsWith("020000000000012345678", line);
                    Assert.Contains("MY " + key, line);
                    Assert.EndsWith("000065000000055000000000000500000", line.TrimEnd());
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// CP39 (the monthly PCB remittance file to LHDN) from its page: the header carries the employer's E number,
        /// the period and the month's PCB total and count; the employee's line his tax number, name and RM110.00.
        /// </summary>
        [Fact]
        public void Cp39FileCarriesTheRunsPcb()
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("ReportFlex/Malaysia/CP39DisketteReturn.aspx");
                    string file = site.PostBack("ReportFlex/Malaysia/CP39DisketteReturn.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlCompany", Option(page, "ddlCompany", "DEMO|") }, { "txtFileName", "CP39.txt" }, { "btnGenerate", "btnGenerate" },
                    });
                    Assert.StartsWith("H91234567089123456708202601", file);
                    string line = Line(file);
                    Assert.StartsWith("D", line);
                    Assert.Contains("MY " + key, line);
                    Assert.Contains("00011000", line);
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// SOCSO disk return from its page: the employee's line holds the employer code, his IC, name, the period
        /// (012026) and his SOCSO contributions (RM24.75 + RM86.65 = 111.40); with EIS chosen, the SOCSO wage and the
        /// SOCSO and EIS shares of employer and employee.
        /// </summary>
        [Fact]
        public void SocsoAndEisDiskReturnsCarryTheRunsContributions()
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    foreach (string type in new[] { "SO", "SE" })
                    {
                        string page = site.Get("ReportFlex/Malaysia/SocsoDiskReturn.aspx");
                        string file = site.PostBack("ReportFlex/Malaysia/SocsoDiskReturn.aspx", page, new Dictionary<string, string>
                        {
                            { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "DEMO|") }, { "rdoOptionList", type }, { "btnGenerate", "btnGenerate" },
                        });
                        string line = Line(file);
                        Assert.StartsWith("A12345678B", line);
                        Assert.Contains("900101145555MY " + key, line);
                        if (type == "SO")
                            Assert.EndsWith("01202600000000011140", line.TrimEnd());
                        else
                            Assert.Contains("012026        495000  8665  2475   990   990", line);
                    }
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// Form 1721-A1 (the Indonesian annual withholding slip) from its page: the withholder (pemotong) saved for the
        /// company and the login year is the one the page shows again, and saving again replaces it.
        /// </summary>
        [Fact]
        public void Form1721A1WithholderIsSavedForTheCompanyAndYear()
        {
            var year = new Dictionary<string, object> { { "@Y", "2026" } };
            DataTable before = Run("SELECT NPWP_PEMOTONG, NAME_PEMOTONG, DATE_TANGGAL, USER_ID FROM INDO1721_A1 WHERE COMPANY_CODE = 'DEMO' AND [YEAR] = @Y", true, year);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Indonesia/Form1721_A1.aspx";
                    foreach (string name in new[] { "SITI " + key, "AGUS " + key })
                    {
                        // choosing the company shows its withholder, then the new one is saved
                        string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "ddlCompany" }, { "ddlCompany", "DEMO" } });
                        string saved = site.PostBack(path, page, new Dictionary<string, string>
                        {
                            { "ddlCompany", "DEMO" }, { "txtName", name }, { "txtNPWP", "01.234.567.8-901.000" }, { "txtDate", "2026-12-31" }, { "btnSave", "btnSave" },
                        });
                        Assert.Contains("Save Successfully!", saved);
                    }
                    string shown = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "ddlCompany" }, { "ddlCompany", "DEMO" } });
                    Assert.Contains("value=\"AGUS " + key + "\"", shown);
                }
                DataTable rows = Run("SELECT NAME_PEMOTONG FROM INDO1721_A1 WHERE COMPANY_CODE = 'DEMO' AND [YEAR] = @Y", true, year);
                Assert.Equal("AGUS " + key, rows.Rows.Cast<DataRow>().Single()[0].ToString());
            }
            finally
            {
                Run("DELETE FROM INDO1721_A1 WHERE COMPANY_CODE = 'DEMO' AND [YEAR] = @Y", false, year);
                foreach (DataRow r in before.Rows)
                    Run("INSERT INTO INDO1721_A1 (COMPANY_CODE, [YEAR], NPWP_PEMOTONG, NAME_PEMOTONG, DATE_TANGGAL, USER_ID) VALUES ('DEMO', @Y, @N, @M, @D, @U)", false,
                        new Dictionary<string, object> { { "@Y", "2026" }, { "@N", r[0] }, { "@M", r[1] }, { "@D", r[2] }, { "@U", r[3] } });
            }
        }

        /// <summary>
        /// The employee's PCB history (EmpPcbHistory) from its page: the history rows kept for the year (TAXCAL_F, as the
        /// recomputation leaves them) come back from the page's grid load with the month's PCB, under the header row that
        /// carries the employee's tax category (single: K1).
        /// </summary>
        [Fact]
        public void PcbHistoryPageShowsTheYearsRows()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DEPENDENT_CHILD) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', 0);
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, TAX_STATUS) VALUES (@E, 'S');
 INSERT INTO TAXCAL_F (PERIOD, CYCLE, EMPCODE, TAX_TYPE, TAX_CATEGORY, TAX_WAGE, F_N, F_Y1, F_K1, F_P, GROSS_TAX_AMT, NETT_TAX_AMT, [STATUS])
 VALUES ('202601', 'E', @E, 'N', 'K1', 5000, 11, 5000, 333.33, 47000.04, 110, 110, 'A')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    site.Get("ReportFlex/Malaysia/EmpPcbHistory.aspx");
                    var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, WebSite.EPayroll + "ReportFlex/Malaysia/EmpPcbHistory.aspx/gv_DataBind")
                    {
                        Content = new System.Net.Http.StringContent("{\"param\":{\"EMPCODE\":\"" + key + "\",\"PERIOD1\":\"202600\",\"PERIOD2\":\"202612\",\"LoginPeriod\":202601}}",
                            System.Text.Encoding.UTF8, "application/json"),
                    };
                    System.Net.Http.HttpResponseMessage response = site.Send(request);
                    string json = response.Content.ReadAsStringAsync().Result;
                    Assert.True(response.IsSuccessStatusCode, json);
                    Assert.Contains("\\\"PART\\\":\\\"HEADER\\\"", json);
                    Assert.Contains("\\\"TAX_CATEGORY\\\":\\\"K1\\\"", json);
                    Assert.Contains("\\\"PERIOD\\\":\\\"202601\\\"", json);
                    Assert.Contains("\\\"NETT_TAX\\\":\\\"110\\\"", json);
                }
            }
            finally
            {
                Run("DELETE FROM TAXCAL_F WHERE EMPCODE = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The PCB history page (EmpPcbHistory) as served: its script fills the employee list and the history table from the
        /// page's methods; called as the script calls them, the list holds the employee and the history of 2026 his month
        /// 202601 with its taxable wage (RM4,000) and PCB (RM50).
        /// </summary>
        [Fact]
        public void PcbHistoryPageListsTheEmployeesMonthThroughItsScript()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DEPENDENT_CHILD) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', 0);
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, TAX_STATUS) VALUES (@E, 'S');
 INSERT INTO TAXCAL_F (PERIOD, CYCLE, EMPCODE, TAX_TYPE, TAX_CATEGORY, TAX_WAGE, GROSS_TAX_AMT, NETT_TAX_AMT, [STATUS]) VALUES ('202601', 'E', @E, 'N', 'K1', 4000, 50, 50, 'A')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/EmpPcbHistory.aspx";
                    string page = site.Get(path);
                    Assert.Contains("id=\"tblPcbHistory\"", page);
                    Assert.Contains("pageMethod('ddlEmpNo_DataBind'", page);
                    string param = Regex.Match(page, @"var param = \{ EMPCODE: [^,]*, (Period1: .*?) \};").Groups[1].Value;
                    Assert.Equal("Period1: year + '01', Period2: year + '12', LoginPeriod: 202601", param);
                    Func<string, string, string> call = (method, json) =>
                    {
                        var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, WebSite.EPayroll + path + "/" + method)
                        {
                            Content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json"),
                        };
                        System.Net.Http.HttpResponseMessage response = site.Send(request);
                        string body = response.Content.ReadAsStringAsync().Result;
                        Assert.True(response.IsSuccessStatusCode, body);
                        return body;
                    };
                    Assert.Contains("\"EMPNO\":\"" + key + "\"", call("ddlEmpNo_DataBind", "{}"));
                    string history = call("gv_DataBind", "{\"param\":{\"EMPCODE\":\"" + key + "\",\"Period1\":\"202601\",\"Period2\":\"202612\",\"LoginPeriod\":202601}}");
                    Assert.Matches("\\\\\"PERIOD\\\\\":\\\\\"202601\\\\\".*\\\\\"TAX_WAGE\\\\\":\\\\\"4000(\\.00)?\\\\\".*\\\\\"NETT_TAX\\\\\":\\\\\"50(\\.00)?\\\\\"", history);
                }
            }
            finally
            {
                Run("DELETE FROM TAXCAL_F WHERE EMPCODE = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The CPF PAT file (AddOn/CPFReturnPAT) made with the page's boxes as it opens them (interest and additional FWL 0,
        /// the community chest factor 1): for the test's CPF account the page hands on to the pay advice viewer, whose
        /// export sends the account's file.
        /// </summary>
        [Fact]
        public void CpfPatFileIsMadeWithTheBoxesAsThePageOpens()
        {
            string acc = "CPF" + key;
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE, EMPLOYER_CPF_REF, FUND_AC_NO, FUND_LEVY, HIRED_DATE) VALUES (@E, 'Pat ' + @E, 'DEMO', 'DEMO', @A, 'S1234567Z', 'CLASS1', '2020-01-01');
 INSERT INTO STATUTORY (COMPANYCODE, TRANSTYPE, TRANSVALUE, COUNTRY) VALUES ('DEMO', 'CPFACCNO', @A, 'SINGAPORE');
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF) VALUES (@E, '202601', 'E', 4200, 0, 840, 714);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'TOTAL_CPF', 'WAGES', 1554, 714, @A, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'CPFEMP', 'WAGES', -840, 714, @A, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, CPFREFERENCE, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'CPF_WAGE', 'WAGES', 4200, 0, @A, 'DEMO', 'F')", more: new Dictionary<string, object> { { "@A", acc } });
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "AddOn/CPFReturnPAT.aspx";
                    string page = site.Get(path);
                    var form = new Dictionary<string, string> { { "ddlCpfAccount", Option(page, "ddlCpfAccount", acc) }, { "ddlPeriod", "202601" }, { "btnGen", "btnGen" } };
                    foreach (Match box in Regex.Matches(page, "<input type=\"text\" name=\"(WebNum[A-Za-z]+)\" value=\"([^\"]*)\""))
                        form[box.Groups[1].Value] = box.Groups[2].Value;
                    Assert.Equal(new[] { "0", "0", "0", "1" }, new[] { "WebNumCPFLate", "WebNumFWLLate", "WebNumAddFWL", "WebNumChestFactor" }.Select(b => form[b]));
                    string stayed = null;
                    try { stayed = site.PostBack(path, page, form); }
                    catch (System.Net.Http.HttpRequestException e)
                    {
                        // the redirect to the viewer, which this client follows without the referrer a browser sends
                        Assert.Contains("AddOn/CPFPayAdvise_Viewer.aspx", e.Message.Split('\n')[0]);
                    }
                    Assert.True(stayed == null, Regex.Match(stayed ?? "", "msgbox-text[^>]*>([^<]*)").Groups[1].Value);
                    var open = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, WebSite.EPayroll + "AddOn/CPFPayAdvise_Viewer.aspx");
                    open.Headers.Referrer = new Uri(WebSite.EPayroll + path);
                    string viewer = site.Send(open).Content.ReadAsStringAsync().Result;
                    string file = System.Text.Encoding.UTF8.GetString(site.PostBackForFile("AddOn/CPFPayAdvise_Viewer.aspx", viewer, new Dictionary<string, string> { { "btnexport", "btnexport" } }));
                    Assert.StartsWith("PAT" + acc, file);
                    Assert.Contains("Pat " + key, file);
                }
            }
            finally
            {
                Run("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM STATUTORY WHERE TRANSVALUE = @A; DELETE FROM EMPLOYEE WHERE EMP_NO = @E",
                    more: new Dictionary<string, object> { { "@A", acc } });
            }
        }

        /// <summary>
        /// The PCB history of a year recomputed month by month (as the statutory setup page's "create history"
        /// does): RM5,000 a month with RM333.33 EPF relief, single (K1, self relief RM9,000), gives a
        /// chargeable income P of 12 x 4,666.67 - 9,000 = 47,000.04, a year's tax of 600 + 6% over 35,000, and
        /// each month that tax less the PCB of the months before over the months left: RM110.
        /// </summary>
        [Fact]
        public void PcbRecomputationFollowsTheMonthlyFormula()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, COMPANYCODE, DEPENDENT_CHILD) VALUES (@E, 'PCB HISTORY TEST', '1990-01-01', '2020-01-01', 'MY01', 0);
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, TAX_STATUS) VALUES (@E, 'S');
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, PCB_WAGE, PCB_RELIEF, PCB_BONUS, PCB_RELIEF_BONUS, TAX_EXEMPT) VALUES (@E, '203101', 'E', 5000, 333.33, 0, 0, 0);
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, PCB_WAGE, PCB_RELIEF, PCB_BONUS, PCB_RELIEF_BONUS, TAX_EXEMPT) VALUES (@E, '203102', 'E', 5000, 333.33, 0, 0, 0);
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, PCB_WAGE, PCB_RELIEF, PCB_BONUS, PCB_RELIEF_BONUS, TAX_EXEMPT) VALUES (@E, '203103', 'E', 5000, 333.33, 0, 0, 0);
 INSERT INTO PCB_F_MY ([YEAR], TAX_CATEGORY, TAXWAGES_FROM, TAXWAGES_TO, F_M, F_R, F_B, F_D, F_S, F_C, F_SU, F_DU) VALUES ('2031', 'K1', 0, 5000, 0, 0, 0, 9000, 0, 2000, 0, 0);
 INSERT INTO PCB_F_MY ([YEAR], TAX_CATEGORY, TAXWAGES_FROM, TAXWAGES_TO, F_M, F_R, F_B, F_D, F_S, F_C, F_SU, F_DU) VALUES ('2031', 'K1', 5000.01, 35000, 5000, 1, 0, 9000, 0, 2000, 0, 0);
 INSERT INTO PCB_F_MY ([YEAR], TAX_CATEGORY, TAXWAGES_FROM, TAXWAGES_TO, F_M, F_R, F_B, F_D, F_S, F_C, F_SU, F_DU) VALUES ('2031', 'K1', 35000.01, 50000, 35000, 6, 600, 9000, 0, 2000, 0, 0)");
            try
            {
                var db = new DbConnect();
                Assert.True(db.OpenConnection(Token), db.ErrMsg);
                try
                {
                    foreach (string period in new[] { "203101", "203102", "203103" })
                    {
                        var pcb = new MAL_EMP_PCB_HISTORY(period, "E", key, "MY01", db.dbConn, null);
                        pcb.F_Modified_By = "ADMIN";
                        pcb.Reprocess_CurrMth_PCB_By_Formula(period, "E", key, true);
                    }
                }
                finally { db.CloseConnection(); }

                DataTable history = Run("SELECT PERIOD, TAX_CATEGORY, F_N, F_X, F_P, NETT_TAX_AMT FROM TAXCAL_F WHERE EMPCODE = @E AND TAX_TYPE = 'N' ORDER BY PERIOD", true);
                Assert.Equal(3, history.Rows.Count);
                DataRow march = history.Rows[2];
                Assert.Equal("K1", march["TAX_CATEGORY"].ToString());
                Assert.Equal(9, Convert.ToDouble(march["F_N"]));
                Assert.Equal(220, Convert.ToDouble(march["F_X"]), 2);
                Assert.Equal(47000.04, Convert.ToDouble(march["F_P"]), 2);
                Assert.All(history.Rows.Cast<DataRow>(), r => Assert.Equal(110, Convert.ToDouble(r["NETT_TAX_AMT"]), 2));
            }
            finally
            {
                Run(@"DELETE FROM TAXCAL_F WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E;
 DELETE FROM EMPLOYEE WHERE EMP_NO = @E; DELETE FROM PCB_F_MY WHERE [YEAR] = '2031' AND TAX_CATEGORY = 'K1'");
            }
        }

        /// <summary>
        /// TT payment report from its page: the run's bank transfer of the employee (RM4,340.25 to his account) is listed
        /// under the company, with his bank, account, currency and amount, for all banks of the company.
        /// </summary>
        [Fact]
        public void TtPaymentReportListsTheRunsBankTransfers()
        {
            MalaysianRun();
            Run(@"INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, CURR_CODE) VALUES (@E, 'MBB', '5140', '514012345678', 100, 'MYR');
 INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, CURR_CODE, TRAN_AMT, BANK_AMT, TRXID) SELECT @E, '202601', 'E', 'MBB', '514012345678', 'MYR', 4340.25, 4340.25, TRANSACTIONID FROM EMP_BNK WHERE EMP_NO = @E");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/TTPaymentReport.aspx";
                    string page = site.Get(path);
                    string company = Option(page, "ddlCompanyAndEPF", "DEMO|");
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "__EVENTTARGET", "ddlCompanyAndEPF" }, { "ddlCompanyAndEPF", company } });
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", company }, { "chkAllBank", "on" }, { "txtPayDate", "31/01/2026" }, { "ddlSortBy", "EMP_NO" },
                        { "mtsddlCycle$txtValue", "E" }, { "btnGenerate", "btnGenerate" },
                    }));
                    Assert.Contains("31-01-2026", sheet);
                    string line = sheet.Split('\n').Single(l => l.StartsWith(key + "\t"));
                    Assert.Equal(new[] { key, "MY " + key, "MBB", "5140", "514012345678", "MYR", "4340.25" }, line.Split('\t').Take(7));
                }
            }
            finally
            {
                Run("DELETE FROM BANKTRX WHERE EMP_NO = @E; DELETE FROM EMP_BNK WHERE EMP_NO = @E; DELETE FROM EMP_BKDS WHERE EMPCODE = @E");
                RemoveMalaysianRun();
            }
        }

        /// <summary>
        /// The zakat bank file (Maybank, MBBZ, the layout db/45_statutory.sql seeds) from its page: the employee's line
        /// of the open period (202601) carries his number, name, NRIC and the zakat deducted under the test's own zakat
        /// pay code (RM150).
        /// </summary>
        [Fact]
        public void ZakatBankFileCarriesTheEmployeesDeduction()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DOB, NEW_IC) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '1990-01-01', '900101145555');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_ZAKAT) VALUES (@E, '2026', 'ZAKAT', 'T');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, @E, 'WAGES', -150, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/ZAKATBankSubmission.aspx";
                    string page = site.Get(path);
                    string file = System.Text.Encoding.UTF8.GetString(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "DEMO|") }, { "ddlBank", "MBBZ" }, { "ddlZakatCode", key },
                        { "txtDate1", "31/01/2026" }, { "btnGenerate", "btnGenerate" },
                    }));
                    string line = Line(file);
                    Assert.StartsWith(key, line);
                    Assert.Contains("MY " + key, line);
                    Assert.Contains("900101145555", line);
                    Assert.EndsWith("150", line.TrimEnd());
                }
            }
            finally
            {
                Run("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The BPJS contribution recap (Rekapitulasi Rincian Pembayaran Iuran) from its page: the workbook of the open
        /// period (202601) names the company, its registration number and its JKK rate of the year (0.24%, db/45_statutory.sql).
        /// Its head counts and wages are totals over every employee of the database, which other tests' rows change, so
        /// they are not checked here.
        /// </summary>
        [Fact]
        public void BpjsRecapCarriesTheCompanyAndItsJkkRate()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "ReportFlex/Indonesia/Rekapitulasi_Rincian_Pembayaran_Iuran.aspx";
                string[] sheet = Sheet(site.PostBackForFile(path, site.Get(path), new Dictionary<string, string> { { "btnGenerateExcel", "btnGenerateExcel" } })).Split('\n');
                Assert.Contains(sheet, l => Regex.IsMatch(l, "Periode\t+202601\t"));
                Assert.Contains(sheet, l => Regex.IsMatch(l, "No. Pendaftaran\t+200000001D\t"));
                Assert.Equal(new[] { "JKK", "0.24" }, sheet.Single(l => l.StartsWith("JKK")).Split('\t').Take(2));
            }
        }

        // An Indonesian month (202601) of one employee of the signed-in company in a department of the test's own, as the
        // engine (024's Indonesian run) leaves it: the gross wage and back pay rows of the final run, the BPJS shares and
        // the PPh 21 tax (INCO).
        private void IndonesianRun()
        {
            Run(@"INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES (@E, 'DEPT ' + @E, 'DEP', 1);
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, DEPARTMENT_CODE, HIRED_DATE, DOB, MARITAL_STATUS, TAX_STATUS, DEPENDENT_CHILD, INCOME_TAX_AC_NO, NATIONAL_CODE)
 VALUES (@E, 'ID ' + @E, 'DEMO', 'DEMO', @E, '2020-01-01', '1990-01-01', 'S', 'S', 0, '01.234.567.8-901.000', 'INDO');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 8000000, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 7500000, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'BACK', 'WAGES', 500000, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'Gross_wage', 'WAGES', 8000000, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'JKK', 'WAGES', 0, 19200, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'JMP', 'WAGES', -80000, 160000, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'INCO', 'WAGES', -250000, 0, 'DEMO', 'F')");
        }

        private void RemoveIndonesianRun()
        {
            Run("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E; DELETE FROM CODE WHERE CODE = @E AND CATEGORY = 'DEP'");
        }

        /// <summary>
        /// The BPJS workforce contribution detail (Rincian Iuran Tenaga Kerja) from its page, for the company chosen in
        /// its selection dialog: the chosen department's
        /// employee of an Indonesian run is listed with his tax number, name, wage (Rp8,000,000) and back pay (Rp500,000).
        /// </summary>
        [Fact]
        public void BpjsContributionDetailListsTheDepartmentsWages()
        {
            IndonesianRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    // The company chosen in the selection dialog the page opens (UserControls/ucDefaultSelection).
                    const string selection = "UserControls/ucDefaultSelection.aspx";
                    Assert.Contains("Selection successful.", site.PostBack(selection, site.Get(selection), new Dictionary<string, string> { { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } }));
                    const string path = "ReportFlex/Indonesia/Rincian_Iuran_Tenaga_Kerja.aspx";
                    string page = site.Get(path);
                    Assert.Contains("value=\"" + key + "\"", page);
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlDeparment", key }, { "btnGenerateExcel", "btnGenerateExcel" },
                    }));
                    Assert.Contains(key + "\t", sheet.Split('\n')[3]);
                    string line = sheet.Split('\n').Single(l => l.Contains("\tID " + key + "\t"));
                    Assert.Equal(new[] { "01.234.567.8-901.000", key, "ID " + key }, line.Split('\t').Take(3));
                    Assert.Equal(new[] { "8000000", "500000", "S" }, line.Split('\t').Skip(4).Take(3));
                }
            }
            finally { RemoveIndonesianRun(); }
        }

        /// <summary>
        /// The BPJS workforce contribution detail's selection dialog, opened from its page as the page's own script does
        /// (the address its dialog's frame opens): the company and period selection, at the site's UserControls.
        /// </summary>
        [Fact]
        public void BpjsContributionDetailOpensItsSelectionDialog()
        {
            using (var site = new WebSite())
            {
                site.SignIn();
                const string path = "ReportFlex/Indonesia/Rincian_Iuran_Tenaga_Kerja.aspx";
                string src = Regex.Match(site.Get(path), @"\$\('#IFrame_\w+'\)\.attr\('src', '([^']+)'\)").Groups[1].Value;
                Assert.EndsWith("ucDefaultSelection.aspx", src);
                Uri dialog = new Uri(new Uri(WebSite.EPayroll + path), src);
                Assert.Contains("ddlCompanySelect", site.Get(dialog.AbsoluteUri.Substring(WebSite.EPayroll.Length)));
            }
        }

        /// <summary>
        /// Form 1721-A1 (the employee's annual PPh 21 slip) from the Indonesian tax forms page: with the company's
        /// withholder of the year set, the Indonesian run's employee is listed with his tax number, basic salary and back pay
        /// (Rp8,000,000), pension share (Rp80,000) and the tax withheld (Rp250,000), under the withholder's name.
        /// </summary>
        [Fact]
        public void Form1721A1ListsTheRunsTaxedEmployee()
        {
            var year = new Dictionary<string, object> { { "@Y", "2026" } };
            DataTable before = Run("SELECT NPWP_PEMOTONG, NAME_PEMOTONG, DATE_TANGGAL, USER_ID FROM INDO1721_A1 WHERE COMPANY_CODE = 'DEMO' AND [YEAR] = @Y", true, year);
            IndonesianRun();
            Run(@"DELETE FROM INDO1721_A1 WHERE COMPANY_CODE = 'DEMO' AND [YEAR] = @Y;
 INSERT INTO INDO1721_A1 (COMPANY_CODE, [YEAR], NPWP_PEMOTONG, NAME_PEMOTONG, DATE_TANGGAL, USER_ID) VALUES ('DEMO', @Y, '09.876.543.2-109.000', 'SITI ' + @E, '2026-12-31', 'ADMIN')", false, year);
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Indonesia/IncomeTax.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "ddlReportS" }, { "ddlReportS", "3" } });
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlReportS", "3" }, { "btnExportExcel", "btnExportExcel" } }));
                    string[] cells = sheet.Split('\n').Single(l => l.Contains("\tID " + key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "ID " + key, "012345678-901000" }, cells.Skip(1).Take(3));
                    Assert.Equal("8000000", cells[8]);
                    Assert.Equal("80000", cells[15]);
                    Assert.Equal("250000", cells[18]);
                    Assert.Equal("SITI " + key, cells[20]);
                }
            }
            finally
            {
                RemoveIndonesianRun();
                Run("DELETE FROM INDO1721_A1 WHERE COMPANY_CODE = 'DEMO' AND [YEAR] = @Y", false, year);
                foreach (DataRow r in before.Rows)
                    Run("INSERT INTO INDO1721_A1 (COMPANY_CODE, [YEAR], NPWP_PEMOTONG, NAME_PEMOTONG, DATE_TANGGAL, USER_ID) VALUES ('DEMO', @Y, @N, @M, @D, @U)", false,
                        new Dictionary<string, object> { { "@Y", "2026" }, { "@N", r[0] }, { "@M", r[1] }, { "@D", r[2] }, { "@U", r[3] } });
            }
        }

        /// <summary>
        /// Form 1721-A2 from the Indonesian tax forms page: the Indonesian run's employee is listed with his gross wage of
        /// the year (Rp8,000,000) and the tax withheld (the INCO rows of the year as the run keeps them, a deduction: -Rp250,000).
        /// </summary>
        [Fact]
        public void Form1721A2ListsTheRunsEmployee()
        {
            IndonesianRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Indonesia/IncomeTax.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "ddlReportS" }, { "ddlReportS", "4" } });
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlReportS", "4" }, { "btnExportExcel", "btnExportExcel" } }));
                    string[] cells = sheet.Split('\n').Single(l => l.Contains("\tID " + key + "\t")).Split('\t');
                    Assert.Equal(key, cells[1]);
                    Assert.Equal("8000000", cells[7]);
                    Assert.Equal("250000", cells[21]);
                }
            }
            finally { RemoveIndonesianRun(); }
        }

        /// <summary>
        /// The EA form (the employee's yearly statement of remuneration) from its page, as Excel: the zip holds the EA form and
        /// its check list, each with the Malaysian run's employee, his salary (RM5,000), EPF (RM550), SOCSO/EIS (RM34.65)
        /// and PCB (RM110) of the year, under the company's name.
        /// </summary>
        [Fact]
        public void EaFormCarriesTheYearsPayAndDeductions()
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/EAFormSetup.aspx";
                    string page = site.Get(path);
                    byte[] zip = site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "DEMO|") }, { "ddlVersion", "2024" }, { "btnExcel", "btnExcel" },
                    });
                    var entries = new Dictionary<string, string>();
                    using (var zin = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(new System.IO.MemoryStream(zip)))
                    {
                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
                        while ((entry = zin.GetNextEntry()) != null)
                        {
                            var copy = new System.IO.MemoryStream();
                            zin.CopyTo(copy);
                            entries[entry.Name] = Sheet(copy.ToArray());
                        }
                    }
                    Assert.Equal(2, entries.Count);
                    foreach (string sheet in entries.Values)
                    {
                        string[] cells = sheet.Split('\n').Single(l => l.StartsWith(key + "\t")).Split('\t');
                        Assert.Equal(new[] { key, "MY " + key, "900101145555", "SG1234567890", "12345678", "5000" }, cells.Take(6));
                        Assert.Equal(new[] { "550", "34.65", "110" }, cells.Skip(9).Take(3));
                    }
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The Malaysian customised pay variance report from its page: between December 2025 (basic RM4,800) and the
        /// Malaysian run of January 2026 (basic RM5,000) the employee's basic pay line shows both months and the RM200 rise.
        /// </summary>
        [Fact]
        public void PayVarianceShowsTheRiseBetweenTwoRuns()
        {
            MalaysianRun();
            Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202512', 'E', @E, 'BASIC', 'WAGES', 4800, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "ReportFlex/Malaysia/CustomizeReport/PayVarianceIndex_Customize.aspx";
                    string page = site.Get(path);
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", Option(page, "ddlPeriodFrom", "202512") }, { "ddlPeriodTo", Option(page, "ddlPeriodTo", "202601") },
                        { "ddlFromEmployee", key }, { "ddlToEmployee", key }, { "ckbFullMonth", "on" }, { "btnNewExcel", "btnNewExcel" },
                    }));
                    string[] cells = sheet.Split('\n').Single(l => l.StartsWith(key + "\t") && l.Contains("\tBASIC\t")).Split('\t');
                    Assert.Equal("MY " + key, cells[1]);
                    Assert.Equal(new[] { "Basic Pay", "4800", "5000", "200" }, cells.Skip(8).Take(4));
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        // The employee's line of a Malaysian statutory bank file, generated from its page for the company's first
        // account under the given format (db/45_statutory.sql) on the Malaysian run of the open period.
        private string BankFileLine(string page, string bank, string dateField)
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    string path = "ReportFlex/Malaysia/" + page + ".aspx";
                    string html = site.Get(path);
                    string file = System.Text.Encoding.UTF8.GetString(site.PostBackForFile(path, html, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(html, "ddlCompanyAndEPF", "DEMO|") }, { "ddlBank", bank },
                        { dateField, "31/01/2026" }, { "btnGenerate", "btnGenerate" },
                    }));
                    return Line(file).TrimEnd();
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The EPF bank file (CIMB EPF layout) from its page: the employee's line carries his number, name, NRIC,
        /// EPF wage (RM5,000) and the employee's and employer's shares (RM550, RM650).
        /// </summary>
        [Fact]
        public void EpfBankFileCarriesTheRunsShares()
        {
            string line = BankFileLine("EPFBankSubmission", "CIMBT", "txtPaymentDate");
            Assert.StartsWith(key, line);
            Assert.Contains("MY " + key, line);
            Assert.EndsWith("900101145555" + "5000" + "550" + "650", line);
        }

        /// <summary>
        /// The SOCSO bank file (Maybank SOCSO layout) from its page: the employee's line carries his NRIC and the
        /// employee's and employer's SOCSO shares (RM24.75, RM86.65).
        /// </summary>
        [Fact]
        public void SocsoBankFileCarriesTheRunsShares()
        {
            string line = BankFileLine("SOCSOBankSubmission", "MBBS", "txtDate1");
            Assert.StartsWith(key, line);
            Assert.EndsWith("900101145555" + "24.75" + "86.65", line);
        }

        /// <summary>
        /// The EIS bank file (Maybank EIS layout) from its page: the employee's line carries his NRIC and the
        /// employee's and employer's EIS shares (RM9.90 each).
        /// </summary>
        [Fact]
        public void EisBankFileCarriesTheRunsShares()
        {
            string line = BankFileLine("EisBankSubmission", "MBBE", "txtDate1");
            Assert.StartsWith(key, line);
            Assert.EndsWith("900101145555" + "9.9" + "9.9", line);
        }

        /// <summary>
        /// The LHDN (PCB) bank file (Maybank LHDN layout) from its page: the employee's line carries his name, his
        /// income tax number (digits only) and the month's PCB under the test's tax code (RM110 deducted).
        /// </summary>
        [Fact]
        public void LhdnBankFileCarriesTheRunsPcb()
        {
            string line = BankFileLine("LhdnBankSubmission", "MBBL", "txtPaymentDate");
            Assert.StartsWith(key, line);
            Assert.Contains("MY " + key, line);
            Assert.EndsWith("110", line);
            Assert.Contains("1234567890", line);
        }

        /// <summary>
        /// The zakat form (W.Persekutuan's salary deduction form) from its page: the workbook lists the employee of the
        /// open period (202601) with his name, NRIC and the RM150 zakat deducted under the test's own zakat pay code.
        /// </summary>
        [Fact]
        public void ZakatFormListsTheEmployeesDeduction()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DOB, NEW_IC) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '1990-01-01', '900101145555');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_ZAKAT) VALUES (@E, '2026', 'ZAKAT', 'T');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, @E, 'WAGES', -150, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/ZAKATFormSubmission.aspx";
                    string page = site.Get(path);
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlZakatAccount", Option(page, "ddlZakatAccount", "DEMO|") }, { "ddlZakatBranch", "WP" }, { "ddlZakatCode", key },
                        { "btnExcel", "btnExcel" },
                    }));
                    string[] cells = sheet.Split('\n').Single(l => l.Contains("\t" + key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "MY " + key, "900101145555", "150" }, cells.Skip(1).Take(4));
                }
            }
            finally
            {
                Run("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The CP39 form (the PCB remittance form to LHDN) from its page: the workbook of January 2026 names the
        /// employer's E number and lists the employee with his tax number and RM110 PCB.
        /// </summary>
        [Fact]
        public void Cp39FormListsTheRunsPcb()
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/Form.aspx";
                    string page = site.Get(path);
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndIncomeTax", Option(page, "ddlCompanyAndIncomeTax", "DEMO|") }, { "ddlSortBy", "dbo.EMPLOYEE.EMP_NO" },
                        { "txtChequeDate", "31/01/2026" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("E 9123456708", sheet);
                    string[] cells = sheet.Split('\n').Single(l => l.Contains("\t" + key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "MY " + key, "900101145555", "SG1234567890", "110" }, cells.Skip(1).Take(5));
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// Linked employees from their page: after the company's registration number is chosen (the UEN dialog the
        /// page opens), generating links an employee rehired in 2026 to his earlier number under the same income
        /// tax number, and keeps the link in EMPLINK for the company and year.
        /// </summary>
        [Fact]
        public void LinkedEmployeesJoinTheRehiredEmployeesNumbers()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, DOB, INCOME_TAX_AC_NO) VALUES
 (@E + 'A', 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '1990-01-01', @E), (@E + 'B', 'MY ' + @E, 'DEMO', 'DEMO', '2026-01-05', '1990-01-01', @E)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string uen = "IrasIr21/IrasUI/IRAS_UENSetup.aspx";
                    string page = site.PostBack(uen, site.Get(uen), new Dictionary<string, string> { { "__EVENTTARGET", "ddlYear" }, { "ddlYear", "2027" } });
                    site.PostBack(uen, page, new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlUENNo", "200000001D" }, { "ddlCompanyCodeByRcbNo", "DEMO" }, { "btnOK", "btnOK" } });

                    const string path = "ReportFlex/Malaysia/LinkedEmployee.aspx";
                    page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "btnGenerate", "btnGenerate" } });
                    Assert.Contains("Link process done.", page);
                }
                DataTable link = Run("SELECT EMP_NO_OLD, COMPANY_CODE, [YEAR] FROM EMPLINK WHERE EMP_NO = @E + 'B'", true);
                Assert.Equal(new[] { key + "A", "DEMO", "2026" }, link.Rows.Cast<DataRow>().Single().ItemArray.Select(v => v.ToString().Trim()));
            }
            finally
            {
                Run("DELETE FROM EMPLINK WHERE EMP_NO LIKE @E + '%'; DELETE FROM EMPLOYEE WHERE EMP_NO LIKE @E + '%'");
            }
        }

        // The Indonesian run's employee's line of a workbook an Indonesian page sends for its Excel button.
        private string[] IndonesianSheetLine(string page, Dictionary<string, string> fields = null)
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn());
                string path = "ReportFlex/Indonesia/" + page + ".aspx";
                var form = new Dictionary<string, string> { { "btnGenerateExcel", "btnGenerateExcel" } };
                if (fields != null)
                    foreach (var f in fields) form[f.Key] = f.Value;
                string sheet = Sheet(site.PostBackForFile(path, site.Get(path), form));
                return sheet.Split('\n').Single(l => l.Contains("\tID " + key + "\t")).Split('\t');
            }
        }

        /// <summary>
        /// The list of PPh 21/26 withholding slips of the year (Daftar Bukti Pemotongan) from its page: the permanent
        /// employee of the Indonesian run is listed with his tax number and gross wage of the year (Rp8,000,000).
        /// </summary>
        [Fact]
        public void WithholdingSlipListCarriesTheYearsGrossWage()
        {
            IndonesianRun();
            Run("INSERT INTO EMPLOYMT (EMP_NO, EFFECTIVE_DATE, TENURE_SERV) VALUES (@E, '2020-01-01', 'PERM')");
            try
            {
                string[] cells = IndonesianSheetLine("Daftar_Bukti_Pemotongan_Penghasilan_Pasal_21_26");
                Assert.Equal(new[] { "01.234.567.8-901.000", key, "ID " + key, "8000000" }, cells.Skip(1).Take(4));
            }
            finally
            {
                Run("DELETE FROM EMPLOYMT WHERE EMP_NO = @E");
                RemoveIndonesianRun();
            }
        }

        /// <summary>
        /// The final PPh 21/26 withholding slips of the month (Bukti Pemotongan Pajak 21/26 Final) from their page: the
        /// Indonesian run's employee with his tax number, the month's gross wage (Rp8,000,000) and the tax withheld (the INCO
        /// row of -Rp250,000, printed as the amount withheld).
        /// </summary>
        [Fact]
        public void FinalWithholdingSlipsCarryTheMonthsWageAndTax()
        {
            IndonesianRun();
            try
            {
                string[] cells = IndonesianSheetLine("Bukti_Pemotongan_Pajak_21_26_Final");
                Assert.Equal(new[] { "01.234.567.8-901.000", "ID " + key, "8000000", "250000" }, cells.Skip(1).Take(4));
            }
            finally { RemoveIndonesianRun(); }
        }

        /// <summary>
        /// One employee's final PPh 21 slip (Bukti Pemotongan PPh Pasal 21 Final) from its page: the chosen employee's
        /// name, his tax number a character per box, and the month's gross wage (Rp8,000,000).
        /// </summary>
        [Fact]
        public void FinalPph21SlipCarriesTheEmployeesWage()
        {
            IndonesianRun();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Indonesia/Bukti_Pemotongan_PPh_Pasal_21_Final.aspx";
                    string[] sheet = Sheet(site.PostBackForFile(path, site.Get(path), new Dictionary<string, string>
                    {
                        { "ddlEmployee", key }, { "btnGenerateExcel", "btnGenerateExcel" },
                    })).Split('\n');
                    Assert.Contains(sheet, l => l.Contains("\tID " + key + "\t"));
                    Assert.Contains(sheet, l => l.Contains("\t0\t1\t.\t2\t3\t4\t"));
                    Assert.Contains(sheet, l => l.Contains("\t8000000\t"));
                }
            }
            finally { RemoveIndonesianRun(); }
        }

        /// <summary>
        /// The BPJS list of leavers (Daftar Tenaga Kerja Keluar) from its page: the chosen department's employee who
        /// left in January 2026 is listed with his termination reason.
        /// </summary>
        [Fact]
        public void LeaversListCarriesTheMonthsLeaver()
        {
            IndonesianRun();
            Run("UPDATE EMPLOYEE SET TERMINATION_DATE = '2026-01-20', REASON_TERMINATE_CODE = 'RES' WHERE EMP_NO = @E");
            try
            {
                string[] cells = IndonesianSheetLine("Daftar_Tenaga_Kerja_Keluar", new Dictionary<string, string> { { "ddlDeparment", key } });
                Assert.Equal(key, cells[1]);
                Assert.Equal("RES", cells[5]);
            }
            finally { RemoveIndonesianRun(); }
        }

        /// <summary>
        /// The monthly list of permanent employees' changes (Daftar Perubahan Pegawai Tetap) from its page: the Indonesian
        /// run's employee hired in January 2026 is listed among the new employees with his tax number and status.
        /// </summary>
        [Fact]
        public void PermanentEmployeeChangesListTheMonthsNewEmployee()
        {
            IndonesianRun();
            Run("UPDATE EMPLOYEE SET HIRED_DATE = '2026-01-05' WHERE EMP_NO = @E");
            try
            {
                string[] cells = IndonesianSheetLine("Daftar_Perubahan_Pengawai_Tetap");
                Assert.Equal(new[] { "01.234.567.8-901.000", "ID " + key, "S", "0" }, cells.Skip(1).Take(4));
            }
            finally { RemoveIndonesianRun(); }
        }

        /// <summary>
        /// The monthly PPh 21/26 return (SPT Masa) from its page: the workbook names the company and the month (01/2026),
        /// and its permanent employees' line carries at least the Indonesian run's permanent employee's gross wage.
        /// </summary>
        [Fact]
        public void MonthlyPph21ReturnTotalsThePermanentEmployees()
        {
            IndonesianRun();
            Run("INSERT INTO EMPLOYMT (EMP_NO, EFFECTIVE_DATE, TENURE_SERV) VALUES (@E, '2020-01-01', 'PERM')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Indonesia/SPT_Masa_Pajak_Penghasilan_Pasal_21_26.aspx";
                    string[] sheet = Sheet(site.PostBackForFile(path, site.Get(path), new Dictionary<string, string> { { "btnGenerateExcel", "btnGenerateExcel" } })).Split('\n');
                    Assert.Contains(sheet, l => l.Contains("\tDemo Company Pte Ltd\t"));
                    Assert.Contains(sheet, l => l.Contains("\t01\t") && l.Contains("\t2026\t"));
                    string[] perm = sheet.Single(l => l.StartsWith("PERM\t")).Split('\t');
                    Assert.True(decimal.Parse(perm[2], System.Globalization.CultureInfo.InvariantCulture) >= 8000000m, perm[2]);
                }
            }
            finally
            {
                Run("DELETE FROM EMPLOYMT WHERE EMP_NO = @E");
                RemoveIndonesianRun();
            }
        }

        /// <summary>
        /// The employees' PPh 21 slips of the year (Bukti Pemotongan Pajak Penghasilan Pasal 21) from their page: the
        /// Indonesian run's employee with his tax number (as the form prints it) and gross wage of the year (Rp8,000,000).
        /// </summary>
        [Fact]
        public void Pph21SlipsCarryTheYearsGrossWage()
        {
            IndonesianRun();
            try
            {
                string[] cells = IndonesianSheetLine("Bukti_Pemotongan_Pajak_Penghasilan_Pasal_21");
                Assert.Equal(new[] { key, "ID " + key, "012345678-901000", "8000000" }, cells.Skip(1).Take(4));
            }
            finally { RemoveIndonesianRun(); }
        }

        /// <summary>
        /// The EPF return (Borang A) from its page: the workbook names the employer's EPF number and lists the Malaysian
        /// run's employee with his EPF number, wage (RM5,000) and the employer's and employee's shares (RM650, RM550).
        /// </summary>
        [Fact]
        public void EpfReturnListsTheRunsShares()
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/EPFReturn.aspx";
                    string page = site.Get(path);
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "DEMO|") }, { "ddlSortBy", "dbo.EMPLOYEE.EMP_NO" }, { "btnExcel", "btnExcel" },
                    }));
                    Assert.Contains("\t012345678\t", sheet);
                    string[] cells = sheet.Split('\n').Single(l => l.Contains("\t" + key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "MY " + key, "", "12345678", "5000", "650", "550" }, cells.Skip(1).Take(7));
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The SOCSO contribution form (Borang 8A) from its page: the Malaysian run's employee is listed with his NRIC and
        /// the month's SOCSO contribution (RM24.75 + RM86.65 = RM111.40), the form's month and year a digit per box.
        /// </summary>
        [Fact]
        public void SocsoForm8AListsTheRunsContribution()
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/Form8A.aspx";
                    string page = site.Get(path);
                    string[] sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", Option(page, "ddlCompany", "DEMO|") }, { "btnExcel", "btnExcel" },
                    })).Split('\n');
                    Assert.Contains(sheet, l => l.StartsWith("Bulan\t0\t1\tTahun\t2\t0\t2\t6\t"));
                    string[] cells = sheet.Single(l => l.Contains("\t" + key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "MY " + key, "900101145555" }, cells.Skip(1).Take(3));
                    Assert.Equal(111.40m, decimal.Parse(cells[5], System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The SOCSO form of leavers (Borang 3) from its page: the Malaysian employee who left in January 2026 is listed
        /// with his NRIC under the month.
        /// </summary>
        [Fact]
        public void SocsoForm3ListsTheMonthsLeaver()
        {
            MalaysianRun();
            Run("UPDATE EMPLOYEE SET TERMINATION_DATE = '2026-01-20' WHERE EMP_NO = @E");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/Form3.aspx";
                    string page = site.Get(path);
                    string[] sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", Option(page, "ddlCompany", "DEMO|") }, { "btnExcel", "btnExcel" },
                    })).Split('\n');
                    Assert.Contains(sheet, l => l.Contains("\tJanuary 2026\t"));
                    Assert.Equal("900101145555", sheet.Single(l => l.Contains("\tMY " + key + "\t")).Split('\t')[2]);
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The SOCSO registration form of new employees (Borang 2) from its page: the Malaysian employee hired in January
        /// 2026 is listed with his NRIC and the employer's SOCSO number.
        /// </summary>
        [Fact]
        public void SocsoForm2ListsTheMonthsNewEmployee()
        {
            MalaysianRun();
            Run("UPDATE EMPLOYEE SET HIRED_DATE = '2026-01-05' WHERE EMP_NO = @E");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/Form2.aspx";
                    string page = site.Get(path);
                    string[] sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", Option(page, "ddlCompany", "DEMO|") }, { "rdoList", "N" }, { "btnExcel", "btnExcel" },
                    })).Split('\n');
                    string[] cells = sheet.Single(l => l.Contains("\tMY " + key + "\t")).Split('\t');
                    Assert.Equal("900101145555", cells[2]);
                    Assert.Equal("A12345678B", cells[6]);
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The Tabung Haji (pilgrims fund) contribution form from its page: the employee's deduction of the open period
        /// under the test's own Tabung Haji pay code (RM200) is listed with his NRIC.
        /// </summary>
        [Fact]
        public void TabungHajiFormListsTheEmployeesDeduction()
        {
            MalaysianRun();
            Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, @E, 'ALLOW', -200, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/TabungHaji.aspx";
                    string page = site.Get(path);
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", Option(page, "ddlCompany", "DEMO|") }, { "ddlTabungHjiCode", key }, { "btnExcel", "btnExcel" },
                    }));
                    string[] cells = sheet.Split('\n').Single(l => l.Contains("\t" + key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "MY " + key, "900101145555", "200" }, cells.Skip(1).Take(4));
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The SOCSO pension (invalidity) contribution statement (Pencen) from its page: the Malaysian run's employee has a
        /// line for each of the twelve months up to January 2026, that month's with his SOCSO wage (RM4,950) and contribution
        /// (RM111.40).
        /// </summary>
        [Fact]
        public void PensionStatementCarriesTheYearsContributions()
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/Pencen.aspx";
                    string page = site.Get(path);
                    string[] lines = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", Option(page, "ddlCompany", "DEMO|") }, { "btnExcel", "btnExcel" },
                    })).Split('\n').Where(l => l.StartsWith(key + "\t")).ToArray();
                    Assert.Equal(12, lines.Length);
                    Assert.Equal(new[] { "Januari 2026", "4950", "111.4" }, lines.Single(l => l.Contains("\tJanuari 2026\t")).Split('\t').Skip(1).Take(3));
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The PTPTN (study loan) deduction form from its page: the employee's deduction of the open period under the
        /// test's own PTPTN pay code (RM150) is listed with his NRIC on the form's first page.
        /// </summary>
        [Fact]
        public void PtptnFormListsTheEmployeesDeduction()
        {
            MalaysianRun();
            Run("INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, @E, 'ALLOW', -150, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/PTPTN.aspx";
                    string page = site.Get(path);
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", Option(page, "ddlCompany", "DEMO|") }, { "ddlPTPTNCode", key }, { "btnExcel", "btnExcel" },
                    }));
                    string[] cells = sheet.Split('\n').Single(l => l.Contains("\t" + key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "MY " + key, "900101145555", "150" }, cells.Skip(1).Take(4));
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The income tax (PCB) summary from its page, as Excel: the Malaysian run's employee, under the company's income tax
        /// number, is listed with his tax category, taxable wage (RM5,000) and the month's PCB (RM110) from the engine's
        /// calculation row.
        /// </summary>
        [Fact]
        public void IncomeTaxSummaryListsTheMonthsPcb()
        {
            MalaysianRun();
            Run(@"UPDATE EMP_PAYITEM_MY SET ER_INCO_NO = 'E 9123456708' WHERE EMP_NO = @E;
 INSERT INTO TAXCAL_F (PERIOD, CYCLE, EMPCODE, TAX_TYPE, TAX_CATEGORY, TAX_WAGE, GROSS_TAX_AMT, CUR_ZAKAT_AMT, NETT_TAX_AMT, [STATUS]) VALUES ('202601', 'E', @E, 'N', '1', 5000, 110, 0, 110, 'A')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/IncomeTaxSummary.aspx";
                    string page = site.Get(path);
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndIncomeTax", Option(page, "ddlCompanyAndIncomeTax", "E 9123456708") }, { "ddlEmpFrom", key }, { "ddlEmpTo", key },
                        { "ddlSortBy", "dbo.EMPLOYEE.EMP_NO" }, { "grpReport", "rdbtnSummary" }, { "btnExcel", "btnExcel" },
                    }));
                    string[] cells = sheet.Split('\n').Single(l => l.StartsWith(key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "MY " + key, "1", "5000", "110", "0", "110" }, cells.Take(7));
                }
            }
            finally { Run("DELETE FROM TAXCAL_F WHERE EMPCODE = @E"); RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The PCB reply slip (Slip Jawapan PCB) from its page, as PDF: the Malaysian run's employee is listed with the month
        /// (202601) and the PCB deducted (RM110) under the company's income tax number, and the company's receipt of the year
        /// with its number.
        /// </summary>
        [Fact]
        public void PcbReplySlipListsTheMonthsPcbAndReceipt()
        {
            MalaysianRun();
            Run("INSERT INTO SLIPJWP ([YEAR], DIGIT_M, [MONTH], AMOUNT_REMIT, NO_RESIT, DATE_RESIT, COMPANY_CODE) VALUES ('2026', 1, 'JANUARI', 110, @E, '2026-02-10', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/SlipJawapanPCB.aspx";
                    string page = site.Get(path);
                    byte[] pdf = site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "E 9123456708") }, { "btnGenerateReport", "btnGenerateReport" },
                    });
                    Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
                    string text = WebSite.PdfText(pdf);
                    Assert.Equal(2, Regex.Matches(text, Regex.Escape("(" + key + ")")).Count);
                    Assert.Contains("(202601)", text);
                    Assert.Contains("(-110)", text);
                    Assert.Contains("(JANUARI)", text);
                }
            }
            finally { Run("DELETE FROM SLIPJWP WHERE NO_RESIT = @E"); RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The BPJS list of new employees (Pendaftaran Tenaga Kerja) from its page: the Indonesian run's employee hired in
        /// January 2026 is listed with his KPJ (tax) number and name.
        /// </summary>
        [Fact]
        public void WorkforceRegistrationListsTheMonthsNewEmployee()
        {
            IndonesianRun();
            Run("UPDATE EMPLOYEE SET HIRED_DATE = '2026-01-05' WHERE EMP_NO = @E");
            try
            {
                string[] cells = IndonesianSheetLine("Pendaftaran_Tenaga_Kerja");
                Assert.Equal(new[] { key, "01.234.567.8-901.000", "ID " + key }, cells.Skip(1).Take(3));
            }
            finally { RemoveIndonesianRun(); }
        }

        /// <summary>
        /// The SOCSO pension (invalidity) check list (Pencen Ilat) from its page: the Malaysian run's employee has a line for
        /// each of the twelve months up to January 2026, that month's with his SOCSO wage (RM4,950), his and the employer's
        /// shares (his as paid, RM24.75, as the total takes it) and their total (RM111.40).
        /// </summary>
        [Fact]
        public void PensionCheckListCarriesTheYearsContributions()
        {
            MalaysianRun();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/PencenChecking.aspx";
                    string page = site.Get(path);
                    string[] lines = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", Option(page, "ddlCompany", "DEMO|") }, { "btnExcel", "btnExcel" },
                    })).Split('\n').Where(l => l.Contains("\t" + key + "\t")).ToArray();
                    Assert.Equal(12, lines.Length);
                    Assert.Equal(new[] { "Januari", "2026", "4950", "24.75", "86.65", "111.4" }, lines.Single(l => l.Contains("\tJanuari\t")).Split('\t').Skip(2).Take(6));
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The income tax (PCB) history from the summary page's history choice, as Excel: the Malaysian run's employee's
        /// calculation row of January 2026 is listed with its type, taxable wage (RM5,000) and PCB (RM110).
        /// </summary>
        [Fact]
        public void IncomeTaxHistoryListsTheYearsPcbRows()
        {
            MalaysianRun();
            Run(@"UPDATE EMP_PAYITEM_MY SET ER_INCO_NO = 'E 9123456708' WHERE EMP_NO = @E;
 INSERT INTO TAXCAL_F (PERIOD, CYCLE, EMPCODE, TAX_TYPE, TAX_CATEGORY, TAX_WAGE, GROSS_TAX_AMT, CUR_ZAKAT_AMT, NETT_TAX_AMT, TAX_YEAR_AMT, [STATUS]) VALUES ('202601', 'E', @E, 'N', '1', 5000, 110, 0, 110, 0, 'A')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/IncomeTaxSummary.aspx";
                    string page = site.Get(path);
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndIncomeTax", Option(page, "ddlCompanyAndIncomeTax", "E 9123456708") }, { "ddlEmpFrom", key }, { "ddlEmpTo", key },
                        { "ddlSortBy", "dbo.EMPLOYEE.EMP_NO" }, { "grpReport", "rdbtnHistory" }, { "btnExcel", "btnExcel" },
                    }));
                    string[] cells = sheet.Split('\n').Single(l => l.StartsWith(key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "MY " + key, "202601", "N", "1", "5000", "110", "0", "110" }, cells.Take(9));
                }
            }
            finally { Run("DELETE FROM TAXCAL_F WHERE EMPCODE = @E"); RemoveMalaysianRun(); }
        }

        // The index of the employee's row among a grid's rows that hold the given text box (its select argument).
        private int GridRow(string html, string grid, string box)
        {
            string[] rows = Regex.Matches(html, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(m => m.Value).Where(r => r.Contains("name=\"" + grid + "$") && r.Contains("$" + box + "\"")).ToArray();
            return Array.FindIndex(rows, r => r.Contains(">" + key + "<"));
        }

        /// <summary>
        /// The LHDN CP22 form (a new employee) from its page: the employee hired in January 2026 is listed by the grid with
        /// his starting salary (RM5,000); once selected, his CP22 details (leave pay RM300, expected stay) are saved, and the
        /// form's workbook lists him with his NRIC, tax number, salary and the saved details.
        /// </summary>
        [Fact]
        public void Cp22FormListsTheMonthsNewEmployeeWithHisSavedDetails()
        {
            MalaysianRun();
            Run(@"UPDATE EMPLOYEE SET HIRED_DATE = '2026-01-05', NATIONAL_CODE = @E, SEX = 'M', MARITAL_STATUS = 'S' WHERE EMP_NO = @E;
 INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, NEW_SALARY) VALUES (@E, 'FJOIN', '2026-01-05', 5000);
 INSERT INTO CODE (CODE, CATEGORY, [DESC]) VALUES (@E, 'NAT', 'MALAYSIAN')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/LhdnCP22.aspx";
                    string page = site.Get(path);
                    string account = Option(page, "ddlCompany", "DEMO|");
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "__EVENTTARGET", "ddlCompany" } });
                    int row = GridRow(page, "gvEmployee", "txtSalary");
                    Assert.True(row >= 0, "the new employee is not in the grid");
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "__EVENTTARGET", "gvEmployee" }, { "__EVENTARGUMENT", "Select$" + row } });
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", account }, { "txtLeavePay", "300" }, { "txtExpectedDuration", "2 years" }, { "btnSave", "btnSave" },
                    });
                    string[] lines = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "btnExcel", "btnExcel" } }))
                        .Split('\n').Where(l => l.StartsWith(key + "\t")).ToArray();
                    Assert.Equal(2, lines.Length);
                    Assert.Equal(new[] { key, "MY " + key, "", "900101145555", "SG1234567890", "05/01/2026" }, lines[0].Split('\t').Take(6));
                    Assert.Equal("5000", lines[0].Split('\t')[11]);
                    Assert.Equal(new[] { "2 YEARS", "0", "300" }, lines[1].Split('\t').Skip(3).Take(3));
                }
            }
            finally { Run("DELETE FROM EMP_CP22 WHERE EMP_NO = @E; DELETE FROM EMP_PROS WHERE EMP_NO = @E; DELETE FROM CODE WHERE CODE = @E AND CATEGORY = 'NAT'"); RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The LHDN CP22A form (an employee ceasing employment) from its page: the employee who left in January 2026 is
        /// listed by the grid with the month's nett wage (RM4,200) as the amount withheld; once selected, his CP22A details
        /// (reason, leave pay RM250) are saved, and the form's workbook lists him with his tax number, the withheld amount
        /// and the saved details.
        /// </summary>
        [Fact]
        public void Cp22aFormListsTheMonthsLeaverWithHisSavedDetails()
        {
            MalaysianRun();
            Run(@"UPDATE EMPLOYEE SET TERMINATION_DATE = '2026-01-20', LAST_PAYMENT_DATE = '2026-01-20', REASON_TERMINATE_CODE = @E WHERE EMP_NO = @E;
 INSERT INTO CODE (CODE, CATEGORY, [DESC]) VALUES (@E, 'TER', 'RESIGNED');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'NETT_WAGE', 'WAGES', 4200, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/LhdnCP22A.aspx";
                    string page = site.Get(path);
                    string account = Option(page, "ddlCompany", "DEMO|");
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "__EVENTTARGET", "ddlCompany" } });
                    int row = GridRow(page, "gvEmployee", "txtWithheldAmt");
                    Assert.True(row >= 0, "the leaver is not in the grid");
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "__EVENTTARGET", "gvEmployee" }, { "__EVENTARGUMENT", "Select$" + row } });
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", account }, { "txtReason", "RESIGNED" }, { "txtGajiLeavePay", "250" }, { "btnSave", "btnSave" },
                    });
                    string[] lines = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "btnExcel", "btnExcel" } }))
                        .Split('\n').Where(l => l.StartsWith(key + "\t")).ToArray();
                    Assert.Equal(2, lines.Length);
                    Assert.Equal(new[] { key, "MY " + key, "", "SG1234567890" }, lines[0].Split('\t').Take(4));
                    Assert.Equal("4200", lines[0].Split('\t')[13]);
                    Assert.Equal(new[] { "RESIGNED", "", "0", "250" }, lines[1].Split('\t').Skip(1).Take(4));
                }
            }
            finally { Run("DELETE FROM EMP_CP22A WHERE EMP_NO = @E; DELETE FROM CODE WHERE CODE = @E AND CATEGORY = 'TER'"); RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The LHDN CP21 form (an employee leaving Malaysia) from its page: the month's leaver is listed, his departure
        /// details saved from the page, and the workbook gives him with his saved reason and leave pay.
        /// </summary>
        [Fact]
        public void Cp21FormListsTheLeaverWithHisSavedDeparture()
        {
            MalaysianRun();
            Run(@"UPDATE EMPLOYEE SET TERMINATION_DATE = '2026-01-20', LAST_PAYMENT_DATE = '2026-01-20' WHERE EMP_NO = @E;
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'NETT_WAGE', 'WAGES', 4200, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/LhdnCP21.aspx";
                    string page = site.Get(path);
                    string account = Option(page, "ddlCompany", "DEMO|");
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "__EVENTTARGET", "ddlCompany" } });
                    int row = GridRow(page, "gvEmployee", "txtWithheldAmt");
                    Assert.True(row >= 0, "the leaver is not in the grid");
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "__EVENTTARGET", "gvEmployee" }, { "__EVENTARGUMENT", "Select$" + row } });
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", account }, { "txtReason", "RELOCATION" }, { "txtLeaveDate", "25/01/2026" }, { "txtGajiLeavePay", "250" }, { "btnSave", "btnSave" },
                    });
                    string sheet = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string> { { "ddlCompany", account }, { "btnExcel", "btnExcel" } }));
                    string[] lines = sheet.Split('\n').Where(l => l.StartsWith(key + "\t")).ToArray();
                    Assert.Equal(2, lines.Length);
                    Assert.Equal(new[] { key, "MY " + key, "", "SG1234567890" }, lines[0].Split('\t').Take(4));
                    Assert.Equal(new[] { "RELOCATION", "", "25/01/2026", "0", "250" }, lines[1].Split('\t').Skip(1).Take(5));
                }
            }
            finally { Run("DELETE FROM EMP_CP21 WHERE EMP_NO = @E"); RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The FOMEMA (foreign workers' medical examination) form from its page: under the chosen sector (S) the company's
        /// foreign employee is listed with his passport, arrival date and FOMEMA number.
        /// </summary>
        [Fact]
        public void FomemaFormListsTheForeignEmployee()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, PASSPORT_NO, SEX) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2025-06-01', 'P1234567', 'M');
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, FOMEMA_AC_NO, IMMIGRATION_ARRIVAL_DATE) VALUES (@E, 'F998877', '2025-05-20')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/Fomema.aspx";
                    string page = site.Get(path);
                    string[] lines = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", Option(page, "ddlCompany", "DEMO|") }, { "rdoSector", "S" }, { "btnExcel", "btnExcel" },
                    })).Split('\n');
                    Assert.Equal(new[] { "0", "1", "0" }, lines.Single(l => l.StartsWith("Sektor\t")).Split('\t').Skip(1).Take(3));
                    string[] cells = lines.Single(l => l.StartsWith(key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "MY " + key, "P1234567", "M" }, cells.Take(4));
                    Assert.Equal("F998877", cells[6]);
                }
            }
            finally { Run("DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E"); }
        }

        /// <summary>
        /// The immigration payment form from its page: the foreign employee whose work permit expires within the chosen
        /// dates (March 2026) is listed with his passport and the permit's expiry, under the levy amount and file number
        /// entered.
        /// </summary>
        [Fact]
        public void ImmigrationPaymentListsThePermitsExpiringInTheDates()
        {
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, PASSPORT_NO, SEX, EMP_PASS_EXPIRY) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2025-06-01', 'P7654321', 'F', '2026-03-15')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/ImmigrationPayment.aspx";
                    string page = site.Get(path);
                    string[] lines = Sheet(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", Option(page, "ddlCompany", "DEMO|") }, { "txtFromDate", "2026-03-01" }, { "txtToDate", "2026-03-31" },
                        { "txtLeviAmount", "1850" }, { "txtFileRefNo", key }, { "btnExcel", "btnExcel" },
                    })).Split('\n');
                    Assert.Equal(key, lines.Single(l => l.StartsWith("No. Fail\t")).Split('\t')[1]);
                    Assert.Equal("1850", lines.Single(l => l.StartsWith("Levi\t")).Split('\t')[1]);
                    Assert.Equal(new[] { key, "MY " + key, "P7654321" }, lines.Single(l => l.StartsWith(key + "\t")).Split('\t').Take(3));
                }
            }
            finally { Run("DELETE FROM EMPLOYEE WHERE EMP_NO = @E"); }
        }

        // A PDF's printed text, its strings joined as they stand (the stand-in's PDF wraps a cell's text into lines).
        internal static string PrintedText(byte[] pdf)
        {
            Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
            return string.Concat(Regex.Matches(WebSite.PdfText(pdf), @"\((.*?)\)\s*Tj").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        /// <summary>
        /// The Section G (tax exempt allowances) checking report from the Section G appendix page, as PDF: the employee's
        /// allowance of January 2026 under its tax exemption code is listed with the code's description, the amount (RM300)
        /// and the code's ceiling (RM6,000).
        /// </summary>
        [Fact]
        public void SectionGCheckingListsTheTaxExemptAllowance()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01');
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, INCOME_TAX_AC_NO) VALUES (@E, 'SG1234567890');
 INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_TAX, TAX_EXEMPT_CODE) VALUES (@E, '2026', 'PETROL', 3, @E);
 INSERT INTO TAXEXMP_TBL (TAX_EXEMPT_CODE, [YEAR], [DESCRIPTION], MAX_EXEMPTION) VALUES (@E, '2026', 'PETROL CARD', 6000);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, @E, 'ALLOW', 300, 0, 'DEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/SectionGAppendix.aspx";
                    string page = site.Get(path);
                    string text = PrintedText(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "DEMO|") }, { "btnChecking", "btnChecking" },
                    }));
                    Assert.Contains("SG1234567890202601" + key + "PETROLCARD" + key + "PETROL3006000", text);
                }
            }
            finally { Run("DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM TAXEXMP_TBL WHERE TAX_EXEMPT_CODE = @E; DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E"); }
        }

        /// <summary>
        /// The benefit-in-kind checking reports from their page (a zip of two workbooks): the employee's EA benefits of 2026
        /// (EA line 1 RM1,200, PCB RM110, the benefit's description) and his allowance line (RM1,200 under the allowance's
        /// description) are listed.
        /// </summary>
        [Fact]
        public void BenefitInKindCheckingListsTheEmployeesBenefits()
        {
            Run(@"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01');
 INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_TAX) VALUES (@E, '2026', 'CAR BENEFIT', 1);
 INSERT INTO EABenefit (EMPCODE, [YEAR], EA01AMT, EAPCBAMT, BENEFIT_IN_KIND) VALUES (@E, '2026', 1200, 110, 'CAR');
 INSERT INTO EABenefitDetail (EMPCODE, [YEAR], ALLOWANCE_CODE, AMOUNT) VALUES (@E, '2026', @E, 1200)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/BenefitInKindCheckingReport.aspx";
                    byte[] zip = site.PostBackForFile(path, site.Get(path), new Dictionary<string, string> { { "btnGenerate", "btnGenerate" } });
                    var entries = new Dictionary<string, string>();
                    using (var zin = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(new System.IO.MemoryStream(zip)))
                    {
                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
                        while ((entry = zin.GetNextEntry()) != null)
                        {
                            var copy = new System.IO.MemoryStream();
                            zin.CopyTo(copy);
                            entries[entry.Name] = Sheet(copy.ToArray());
                        }
                    }
                    string[] benefit = entries["BenefitInKindChecking.xlsx"].Split('\n').Single(l => l.StartsWith(key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "MY " + key, "", "2026", "1200" }, benefit.Take(5));
                    Assert.Equal(new[] { "110", "0", "CAR" }, benefit.Skip(14).Take(3));
                    string[] detail = entries["Section[TaxExemptAllowances]CheckingReport.xlsx"].Split('\n').Single(l => l.StartsWith(key + "\t")).Split('\t');
                    Assert.Equal(new[] { key, "MY " + key, "", key, "CAR BENEFIT", "1200" }, detail.Take(6));
                }
            }
            finally { Run("DELETE FROM EABenefitDetail WHERE EMPCODE = @E; DELETE FROM EABenefit WHERE EMPCODE = @E; DELETE FROM ALLOWNCE WHERE ALLOW_CODE = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E"); }
        }

        /// <summary>
        /// The e-Form (Borang E) part A details from its page (a zip of PDFs, with the chosen C.P. 8D reference report's
        /// heading): the Malaysian run's employee is listed among the year's employees (A1) and among those taxed (A2) with
        /// the year's PCB (RM110).
        /// </summary>
        [Fact]
        public void EFormA1AndA2ListTheRunsEmployee()
        {
            MalaysianRun();
            Run("UPDATE EMP_PAYITEM_MY SET EXCLUDE_FORM_E = '2' WHERE EMP_NO = @E");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/EForm.aspx";
                    string page = site.Get(path);
                    byte[] zip = site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "DEMO|") }, { "chkA1", "on" }, { "chkA2", "on" }, { "btnGenerate", "btnGenerate" },
                    });
                    var entries = new Dictionary<string, string>();
                    using (var zin = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(new System.IO.MemoryStream(zip)))
                    {
                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
                        while ((entry = zin.GetNextEntry()) != null)
                        {
                            var copy = new System.IO.MemoryStream();
                            zin.CopyTo(copy);
                            entries[entry.Name] = PrintedText(copy.ToArray());
                        }
                    }
                    Assert.Equal(new[] { "Details For A1.pdf", "Details For A2.pdf", "Form E Reference Report Pin 2024.pdf" }, entries.Keys.OrderBy(k => k));
                    Assert.Matches(Regex.Escape(key) + "MY ?" + Regex.Escape(key), entries["Details For A1.pdf"]);
                    Assert.Matches(Regex.Escape(key) + "MY ?" + Regex.Escape(key) + "110", entries["Details For A2.pdf"]);
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        /// <summary>
        /// The e-Form's Data Praisi/e-CP8D text files from its page: the employer's file carries his income tax number
        /// and the year, the employees' file the Malaysian run's employee with his name, income tax number (its digits), NRIC and
        /// the year's PCB (RM110).
        /// </summary>
        [Fact]
        public void EFormCp8dTextFilesHoldTheRunsEmployee()
        {
            MalaysianRun();
            Run("UPDATE EMP_PAYITEM_MY SET EXCLUDE_FORM_E = '2' WHERE EMP_NO = @E");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/EForm.aspx";
                    string page = site.Get(path);
                    string account = Option(page, "ddlCompanyAndEPF", "DEMO|");
                    byte[] zip = site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", account }, { "chkPrepare", "on" }, { "ddlSubmissionFormat", "MaklumatDiskette" },
                        { "chkTxtMajikan", "on" }, { "txtMajikanFileName", "M" + key + ".txt" }, { "chkTxtPekerja", "on" }, { "txtPekerjaFileName", "P" + key + ".txt" },
                        { "btnGenerate", "btnGenerate" },
                    });
                    var entries = new Dictionary<string, string>();
                    using (var zin = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(new System.IO.MemoryStream(zip)))
                    {
                        ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
                        while ((entry = zin.GetNextEntry()) != null)
                        {
                            var copy = new System.IO.MemoryStream();
                            zin.CopyTo(copy);
                            entries[entry.Name] = System.Text.Encoding.UTF8.GetString(copy.ToArray());
                        }
                    }
                    Assert.Contains(account.Split('|')[3].Trim(), entries["M" + key + ".txt"]);
                    Assert.Contains("2026", entries["M" + key + ".txt"]);
                    string line = Line(entries["P" + key + ".txt"]);
                    Assert.Contains("1234567890", line);
                    Assert.Contains("900101145555", line);
                    Assert.Contains("110.00", line);
                }
            }
            finally { RemoveMalaysianRun(); }
        }

        // The employee's line of a bank transfer workbook from the IBG file page (through its confirmation's yes button,
        // which generates the file): the test's employer bank account, the employee paid RM4,340.25 by transfer in 202601.
        private string[] IbgWorkbookLine(string bank, Dictionary<string, string> fields)
        {
            return Sheet(IbgFile(bank, fields)).Split('\n').Single(l => l.Contains("\tMY " + key + "\t") || l.StartsWith("MY " + key + "\t")).Split('\t');
        }

        // The file the IBG file page sends for the bank (its format code) and the page's entries, with one paid employee
        // (RM4,340.25 to his account 514012345678).
        private byte[] IbgFile(string bank, Dictionary<string, string> fields)
        {
            Run(@"INSERT INTO EMPLOYER_BANK (ER_BANK_CODE, BANK_ID, BANK_BRANCH, BANK_NAME, ACCOUNT_NO, COUNTRY) VALUES (@E, 'MBB', '5140', 'MAYBANK', '5140999', 'MALAYSIA'), (@E, 'MBB', '5140', 'MAYBANK', '5140999', 'SINGAPORE');
 INSERT INTO COMPANY_EMPLOYER_BANK (BANK_ID, BANK_BRANCH, ER_BANK_CODE, COUNTRY, COMPANYCODE, ACCOUNT_NO) VALUES ('MBB', '5140', @E, 'MALAYSIA', 'DEMO', '5140999');
 INSERT INTO BankMaster (BANK_ID, BANK_BRANCH, BANKNAME, IBG_BANKCODE) VALUES (@E, '5140', 'BANK', 'MBB');
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, NEW_IC, ER_BANK_CODE, BANK_ID) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '900101145555', @E, 'RHB');
 INSERT INTO EMP_PAYITEM_MY (EMP_NO, IS_BNK_OLD) VALUES (@E, '1');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, CURR_CODE) VALUES (@E, @E, '5140', '514012345678', 100, 'MYR');
 INSERT INTO BANKTRX (EMP_NO, PERIOD, CYCLE, BANK_ID, BANK_AC_NO, CURR_CODE, TRAN_AMT, BANK_AMT, TRXID) SELECT @E, '202601', 'E', @E, '514012345678', 'MYR', 4340.25, 4340.25, TRANSACTIONID FROM EMP_BNK WHERE EMP_NO = @E");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/IBGFileTransfer.aspx";
                    string page = site.Get(path);
                    var form = new Dictionary<string, string>
                    {
                        { "ddlCompany", "DEMO" }, { "ddlBank", bank }, { "ddlEmployerBank", Option(page, "ddlEmployerBank", key) },
                        { "txtCompanyAccountNumber", "5140999" }, { "btnAutoPromtYes", "btnAutoPromtYes" },
                    };
                    foreach (var f in fields) form[f.Key] = f.Value;
                    return site.PostBackForFile(path, page, form);
                }
            }
            finally
            {
                Run(@"DELETE FROM EMP_BNK WHERE EMP_NO = @E; DELETE FROM BANKTRX WHERE EMP_NO = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMP_PAYITEM_MY WHERE EMP_NO = @E;
 DELETE FROM EMPLOYEE WHERE EMP_NO = @E; DELETE FROM BankMaster WHERE BANK_ID = @E; DELETE FROM COMPANY_EMPLOYER_BANK WHERE ER_BANK_CODE = @E; DELETE FROM EMPLOYER_BANK WHERE ER_BANK_CODE = @E");
            }
        }

        /// <summary>
        /// The Alliance Bank (AAB) transfer workbook from the IBG file page: the employee's transfer (account, name,
        /// RM4,340.25) with the recipient reference and payment details entered.
        /// </summary>
        [Fact]
        public void AabTransferWorkbookListsTheEmployeesTransfer()
        {
            string[] cells = IbgWorkbookLine("AAB", new Dictionary<string, string> { { "txtText1", "SALARY" }, { "txtText3", "JAN" } });
            Assert.Equal(new[] { "514012345678", "MY " + key, "4340.25", "SALARY", "JAN" }, cells.Skip(2).Take(5));
        }

        /// <summary>
        /// The RHB Reflex transfer workbook from the IBG file page: the RHB employee's transfer (name, NRIC, account,
        /// RM4,340.25) under the file reference entered.
        /// </summary>
        [Fact]
        public void RhbReflexWorkbookListsTheEmployeesTransfer()
        {
            string[] cells = IbgWorkbookLine("RHBREFLEX", new Dictionary<string, string> { { "txtText3", "JAN" } });
            Assert.Equal(new[] { "MY " + key, "900101145555", "514012345678", "4340.25", "", "", "JAN" }, cells.Take(7));
        }

        /// <summary>
        /// The CIMB transfer text file (bank CIMB_PNE) from the IBG file page: the header with the company's account, the
        /// value date and the payment reference and client code entered (kept as the format's header texts), and the
        /// employee's line with his account, name, number and RM4,340.25.
        /// </summary>
        [Fact]
        public void CimbTransferFileCarriesTheHeaderTextsAndTheEmployeesTransfer()
        {
            DataTable texts = Run("SELECT FIELDTYPE, [VALUE] FROM OUTDSK_IBG_D WHERE CODE = 'CIMB_PNE' AND FIELDTYPE IN ('H11', 'H12')", true);
            try
            {
                string file = System.Text.Encoding.UTF8.GetString(IbgFile("CIMB_PNE", new Dictionary<string, string>
                {
                    { "txtDate1", "31/01/2026" }, { "txtText1", "SALARY JAN" }, { "txtText2", "CLIENT7" },
                }));
                string[] lines = file.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                Assert.StartsWith("015140999", lines[0]);
                Assert.Contains("SALARY JAN", lines[0]);
                Assert.EndsWith("CLIENT7", lines[0].TrimEnd());
                string line = lines.Single(l => l.Contains("MY " + key));
                Assert.StartsWith("02514012345678", line);
                Assert.EndsWith("4340.25", line.TrimEnd());
                Assert.Equal("SALARY JAN", Run("SELECT [VALUE] FROM OUTDSK_IBG_D WHERE CODE = 'CIMB_PNE' AND FIELDTYPE = 'H11'", true).Rows[0][0].ToString().Trim());
            }
            finally
            {
                // the format's header texts as they were
                foreach (DataRow text in texts.Rows)
                    Run("UPDATE OUTDSK_IBG_D SET [VALUE] = @V WHERE CODE = 'CIMB_PNE' AND FIELDTYPE = @T", false,
                        new Dictionary<string, object> { { "@V", text["VALUE"] }, { "@T", text["FIELDTYPE"] } });
            }
        }

        /// <summary>
        /// The multi-currency payslip (ReportFlex/Malaysia/PaySlipMc, Preview): the employee's end-month pay of the
        /// open period, paid partly in US dollars, printed on the payslip template as a PDF; with no pay in the
        /// chosen range the page says "No data generated." instead.
        /// </summary>
        [Fact]
        public void MultiCurrencyPayslipPrintsThePaidEmployee()
        {
            Run(@"INSERT INTO PGRP_TRX (PAY_GROUP, PERIOD, WEEKNUMBER, START_DATE, END_DATE) VALUES (@E, '202601', '1', '2026-01-01', '2026-01-31');
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, NEW_IC, PAY_GROUP, PAY_TYPE) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '900101145555', @E, 'M');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN, FCURR_CODE, FAMOUNT_EE) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', 'F', 'USD', 1200);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'NETT_WAGE', 'WAGES', 5000, 0, 'DEMO', 'F')");
            // The page keeps ADMIN's chosen options (PAGE_FIELD_DEFAULT) and opens with them next time: put back as they were.
            DataTable pageDefaults = PageDefaults();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/PaySlipMc.aspx";
                    string page = site.Get(path);
                    var form = new Dictionary<string, string>
                    {
                        { "ddlFromEmpNo", Option(page, "ddlFromEmpNo", key) }, { "ddlToEmpNo", Option(page, "ddlToEmpNo", key) },
                        { "txtPayDate", "31/01/2026" }, { "rdoCycle", "E" }, { "btnPreview", "btnPreview" },
                    };
                    byte[] pdf = site.PostBackForFile(path, page, form);
                    string head = System.Text.Encoding.UTF8.GetString(pdf);
                    Assert.True(head.StartsWith("%PDF"), Regex.Match(head, "msgbox-text[^<]*<").Value);

                    // the cycle with no pay of his
                    form["rdoCycle"] = "M";
                    Assert.Contains("No data generated.", site.PostBack(path, page, form));
                }
            }
            finally
            {
                Run(@"DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E;
 DELETE FROM PGRP_TRX WHERE PAY_GROUP = @E");
                RestorePageDefaults(pageDefaults);
            }
        }

        /// <summary>
        /// The multi-currency payslip (PaySlipMc, Preview) of a semi-monthly employee's mid-month pay (cycle M): its
        /// period reads the month's first half, from the pay group's start date to its mid date.
        /// </summary>
        [Fact]
        public void MultiCurrencyMidMonthPayslipOfASemiMonthlyEmployeeShowsTheFirstHalf()
        {
            Run(@"INSERT INTO PGRP_TRX (PAY_GROUP, PERIOD, WEEKNUMBER, START_DATE, MID_DATE, END_DATE) VALUES (@E, '202601', '1', '2026-01-01', '2026-01-15', '2026-01-31');
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, NEW_IC, PAY_GROUP, PAY_TYPE, IS_SEMI_MTH) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '900101145555', @E, 'M', 'T');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'M', @E, 'BASIC', 'WAGES', 2500, 0, 'DEMO', 'F');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'M', @E, 'NETT_WAGE', 'WAGES', 2500, 0, 'DEMO', 'F')");
            DataTable pageDefaults = PageDefaults();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/PaySlipMc.aspx";
                    string page = site.Get(path);
                    byte[] pdf = site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlFromEmpNo", Option(page, "ddlFromEmpNo", key) }, { "ddlToEmpNo", Option(page, "ddlToEmpNo", key) },
                        { "txtPayDate", "15/01/2026" }, { "rdoCycle", "M" }, { "btnPreview", "btnPreview" },
                    });
                    // (the cell's text wraps over two lines of the PDF)
                    Assert.Contains("01-01-2026 - 15-01-2026", string.Concat(Regex.Matches(WebSite.PdfText(pdf), @"\((.*?)\)Tj").Cast<Match>().Select(m => m.Groups[1].Value)));
                }
            }
            finally
            {
                Run(@"DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E;
 DELETE FROM PGRP_TRX WHERE PAY_GROUP = @E");
                RestorePageDefaults(pageDefaults);
            }
        }

        /// <summary>
        /// The multi-currency e-payslip (PaySlipMc, Generate; offered when the tpayslip setting is on): the employee's
        /// payslip of the open period is kept as his e-payslip (TPAYSLIP: the PDF, under cycle E).
        /// </summary>
        [Fact]
        public void MultiCurrencyEPayslipIsKeptForThePaidEmployee()
        {
            Run(@"INSERT INTO PGRP_TRX (PAY_GROUP, PERIOD, WEEKNUMBER, START_DATE, END_DATE) VALUES (@E, '202601', '1', '2026-01-01', '2026-01-31');
 INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE, NEW_IC, PAY_GROUP, PAY_TYPE) VALUES (@E, 'MY ' + @E, 'DEMO', 'DEMO', '2020-01-01', '900101145555', @E, 'M');
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY, EMP_STATUS) VALUES (@E, '202601', 'DEMO', 5000, 'A');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN, FCURR_CODE, FAMOUNT_EE) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 5000, 0, 'DEMO', 'F', 'USD', 1200);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'NETT_WAGE', 'WAGES', 5000, 0, 'DEMO', 'F')");
            DataTable setting = Run("SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'tpayslip'", true);
            Run("DELETE FROM E_SETUP0 WHERE [PARAM] = 'tpayslip'; INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('tpayslip', '1')");
            // The page keeps ADMIN's chosen options (PAGE_FIELD_DEFAULT) and opens with them next time: put back as they were.
            DataTable pageDefaults = PageDefaults();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "ReportFlex/Malaysia/PaySlipMc.aspx";
                    string page = site.Get(path);
                    string done = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ddlFromEmpNo", Option(page, "ddlFromEmpNo", key) }, { "ddlToEmpNo", Option(page, "ddlToEmpNo", key) },
                        { "txtPayDate", "31/01/2026" }, { "txtPayViewDate", "31/01/2026" }, { "rdoCycle", "E" }, { "btnGenerate", "btnGenerate" },
                    });
                    Assert.True(done.Contains("Generate E-Payslip Process Completed"), Regex.Match(done, "msgbox-text[^<]*<").Value);
                    DataTable kept = Run("SELECT CYCLE, TPAYSLIP FROM TPAYSLIP WHERE EMPCODE = @E AND PERIOD = '202601'", true);
                    Assert.Equal("E", kept.Rows.Cast<DataRow>().Single()["CYCLE"].ToString().Trim());
                    Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString((byte[])kept.Rows[0]["TPAYSLIP"], 0, 4));
                }
            }
            finally
            {
                Run(@"DELETE FROM TPAYSLIP WHERE EMPCODE = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E;
 DELETE FROM PGRP_TRX WHERE PAY_GROUP = @E; DELETE FROM E_SETUP0 WHERE [PARAM] = 'tpayslip'");
                foreach (DataRow row in setting.Rows)
                    Run("INSERT INTO E_SETUP0 ([PARAM], [VALUE]) VALUES ('tpayslip', @V)", false, new Dictionary<string, object> { { "@V", row[0] } });
                RestorePageDefaults(pageDefaults);
            }
        }

        /// <summary>
        /// The employee master's Malaysian statutory tab (PayrollSetup/StatuRequirement) as MYADMIN saves the employee's
        /// SOCSO and EIS classes and ID types from its lists; the process page's run then takes his SOCSO and EIS and the
        /// EPF Form A file (EPFDiskette) lists him by the ID type chosen (1, the new IC).
        /// </summary>
        [Fact]
        public void StatutoryTabSavesClassesAndIdTypesThatTheRunAndEpfFileRead()
        {
            var run = new Dictionary<string, object> { { "@A", "MY00001" }, { "@B", "MY00002" }, { "@U", "MYADMIN" } };
            const string path = "PayrollSetup/StatuRequirement.aspx";
            string emp = null;
            DataRow kept = null, keptEmployee = null;
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    string page = site.Get(path);
                    emp = Regex.Match(page, "name=\"[^\"]*hdnEMP_NO\" value=\"([^\"]*)\"").Groups[1].Value;
                    var p = new Dictionary<string, object> { { "@EMP", emp } };
                    kept = Read("SELECT * FROM EMP_PAYITEM_MY WHERE EMP_NO = @EMP", p).Rows[0];
                    keptEmployee = Read("SELECT * FROM EMPLOYEE WHERE EMP_NO = @EMP", p).Rows[0];
                    EmployeeMasterTests.Click(site, path, page, "btnSave", new Dictionary<string, string>
                    {
                        { "ddlSOCSO", "1" }, { "ddlEisClass", "1" }, { "ddlIDEPF", "1" }, { "ddlIDSOCSO", "1" }, { "ddlIDEis", "1" },
                    });
                    DataRow saved = Read("SELECT SOCSO_CLASS, EIS_CLASS, IS_EPF_OLD, IS_SOCSO_OLD, IS_EIS_OLD FROM EMP_PAYITEM_MY WHERE EMP_NO = @EMP", p).Rows[0];
                    Assert.Equal("1 1 1 1 1", string.Join(" ", saved.ItemArray.Select(v => Convert.ToDouble(v).ToString())));

                    page = site.Get("Payroll/process.aspx");
                    string result = site.PostBack("Payroll/process.aspx", page, new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
                    Assert.Contains("Employee Code[" + emp + "] - Processed", result);
                    Assert.Equal(2, Read("SELECT PAYCODE FROM P_HTRX WHERE EMPCODE = @EMP AND PERIOD = '202601' AND PAYCODE IN ('SOCSO_EMP', 'EIS_EMP') AND AMT_EE < 0", p).Rows.Count);

                    string form = site.Get("ReportFlex/Malaysia/EPFDiskette.aspx");
                    string epf = site.PostBack("ReportFlex/Malaysia/EPFDiskette.aspx", form, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(form, "ddlCompanyAndEPF", "MYDEMO|") }, { "ddlMedia", "DSK" }, { "btnGenerate", "btnGenerate" },
                    });
                    Assert.Contains(keptEmployee["NEW_IC"].ToString().Trim(), epf.Split('\n').Single(l => l.Contains(keptEmployee["EMP_NAME"].ToString().Trim())));
                }
            }
            finally
            {
                if (kept != null) Restore("EMP_PAYITEM_MY", kept, emp);
                if (keptEmployee != null) Restore("EMPLOYEE", keptEmployee, emp);
                // what the run writes (as MalaysiaPayRunTests), and the save's audit rows under the signed-in user
                TestDatabase.Run(run, @"DELETE FROM P_HTRX WHERE EMPCODE IN (@A, @B); DELETE FROM YTDEMPL WHERE EMP_CODE IN (@A, @B); DELETE FROM BANKTRX WHERE EMP_NO IN (@A, @B);
 DELETE FROM TAXCAL_F WHERE EMPCODE IN (@A, @B); DELETE FROM AUDITMAIN WHERE USERID = @U");
            }
        }

        // Puts back the columns of the employee's row that differ from the row read before.
        internal static void Restore(string table, DataRow kept, string emp)
        {
            var p = new Dictionary<string, object> { { "@EMP", emp } };
            DataRow now = Read("SELECT * FROM " + table + " WHERE EMP_NO = @EMP", p).Rows[0];
            foreach (DataColumn c in kept.Table.Columns)
                if (!Equals(kept[c.ColumnName], now[c.ColumnName]))
                    TestDatabase.Run(new Dictionary<string, object> { { "@EMP", emp }, { "@V", kept[c.ColumnName] } }, "UPDATE " + table + " SET [" + c.ColumnName + "] = @V WHERE EMP_NO = @EMP");
        }
    }
}
