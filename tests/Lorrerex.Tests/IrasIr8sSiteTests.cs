using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The IR8S e-submission file (IRAS Generator, income tax format, IrasIr21/IrasUI/eSubmissionIncomeTax.aspx) over HTTP.
    /// Needs the host running (host/start.sh).
    /// </summary>
    public class IrasIr8sSiteTests
    {
        private readonly string key = "I" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        private Dictionary<string, object> E => new Dictionary<string, object> { { "@E", key } };

        /// <summary>
        /// With only IR8S ticked (batch O), an employee with additional wages to report (IRREFUND) gets his IR8S record:
        /// the header of DEMO's UEN marked IR8S, then his NRIC, name and twelve monthly CPF blocks from his pay history
        /// (SP_CREATE_IR8_EMP), sent as the file named in txtIR8S.
        /// </summary>
        [Fact]
        public void IR8SESubmissionFileHasTheEmployeesMonthlyCpf()
        {
            Run(E, @"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, ADDR1, POSTAL_CODE)
   VALUES (@E, 'IR8S FILE TEST', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654321F', 'SG', '1', '1990-01-01', 'M', '20 EXAMPLE AVENUE', '654321');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202603', 'E', @E, 'BASIC', 4000, 0, 0, 'DEMO', 'WAGES');
 INSERT INTO YTDEMPL (EMP_CODE, PERIOD, CYCLE, CPFOWWAGE, CPFAWWAGE, EMPLOYEECPF, EMPLOYERCPF) VALUES (@E, '202603', 'E', 4000, 0, 800, 680);
 INSERT INTO IRREFUND (EMPCODE, YEAR1, REC_ID, COMPANYCODE, EE_REFUND, ER_REFUND, ADD_WAGES, EE_INT, ER_INT, ADD_FROM_DATE, ADD_TO_DATE, ADD_PAY_DATE) VALUES (@E, '2026', 'O', 'DEMO', 0, 0, 1500, 0, 0, '2026-01-01', '2026-12-31', '2026-03-31');
 INSERT INTO IRREFUND (EMPCODE, YEAR1, REC_ID, COMPANYCODE, EE_REFUND, ER_REFUND, ADD_WAGES, EE_INT, ER_INT) VALUES (@E, '2026', 'O', 'DEMO', 0, 0, 0, 0, 0);
 INSERT INTO IRREFUND (EMPCODE, YEAR1, REC_ID, COMPANYCODE, EE_REFUND, ER_REFUND, ADD_WAGES, EE_INT, ER_INT) VALUES (@E, '2026', 'O', 'DEMO', 0, 0, 0, 0, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=iras";
                    string page = site.PostBack(selection, site.Get(selection), new Dictionary<string, string> { { "__EVENTTARGET", "ddlYear" }, { "ddlYear", "2027" } });
                    site.PostBack(selection, page, new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } });
                    site.Post("IrasIr21/IrasUI/IRAS_UENSetup.aspx", new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlUENNo", "200000001D" }, { "ddlCompanyCodeByRcbNo", "DEMO" }, { "btnOK", "btnOK" } });

                    const string generator = "IrasIr21/IrasUI/eSubmissionIncomeTax.aspx?param=EINCOMETAX";
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(site.Get(generator), "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                        form[m.Groups[1].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[2].Value);
                    form["chkIR8S"] = "on";
                    form["txtIR8S"] = "IR8S.txt";
                    form["chkExclude21"] = "on";
                    form["ddlBatchIndi"] = "O";
                    form["ddlNameofCpf"] = "0";
                    form["txtPrintDate"] = "01/03/2027";
                    form["btnGenerate"] = "btnGenerate";
                    HttpResponseMessage response = site.Send(new HttpRequestMessage(HttpMethod.Post, WebSite.EPayroll + generator) { Content = new FormUrlEncodedContent(form) });
                    string text = response.Content.ReadAsStringAsync().Result;
                    Assert.True(response.Content.Headers.ContentDisposition?.FileName == "IR8S.txt", text);

                    string[] lines = text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    Assert.StartsWith("0", lines[0]);
                    Assert.Equal("200000001D", lines[0].Substring(7, 12).Trim());
                    Assert.Equal("IR8S", lines[0].Substring(258, 10).Trim());
                    string detail = lines.Single(l => l.Contains("IR8S FILE TEST"));
                    Assert.StartsWith("1", detail);
                    Assert.Equal("S7654321F", detail.Substring(2, 12).Trim());
                    Assert.Equal("IR8S FILE TEST", detail.Substring(14, 80).Trim());
                    // March's block (columns 203-229): ordinary wage 4000.00, employer's CPF 680.00, employee's CPF 800.00
                    Assert.Equal("000400000000068000000080000", detail.Substring(202, 27));
                }
            }
            finally
            {
                Run(E, "DELETE FROM IRREFUND WHERE EMPCODE = @E; DELETE FROM YTDEMPL WHERE EMP_CODE = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// Amending an employee's IR8S months (IrasUI/IRAS_ModifyIR8S.aspx, batch O) changes only his batch O rows: his
        /// amendment (batch A) row of the same month keeps its amounts.
        /// </summary>
        [Fact]
        public void IR8SMonthSavedInBatchOLeavesTheAmendmentRow()
        {
            Run(E, @"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, PAY_TYPE, HIRED_DATE, COMPANYCODE, COMPANY_CODE, NEW_IC, NATIONAL_CODE, CITIZEN_CODE, DOB, SEX, ADDR1, POSTAL_CODE, DEPARTMENT_CODE, COST_CENTRE_CODE)
   VALUES (@E, 'IR8S BATCH TEST', 'S', '2020-01-01', 'DEMO', 'DEMO', 'S7654321F', 'SG', '1', '1990-01-01', 'M', '20 EXAMPLE AVENUE', '654321', 'IRD', 'IRC');
 INSERT INTO EMP_PROS (EMP_NO, PAY_EFFECTIVE_DATE, COMPANYCODE, DEPARTMENT, COST_CENTRE) VALUES (@E, '2020-01-01', 'DEMO', 'IRD', 'IRC');
 INSERT INTO EMPMISC (EMP_NO) VALUES (@E);
 INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, NEW_SALARY) VALUES (@E, '202603', 'DEMO', 4000);
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, AMT_EE, AMT_ER, RATE, COMPANY, TRANSTYPE) VALUES ('202603', 'E', @E, 'BASIC', 4000, 0, 0, 'DEMO', 'WAGES');
 INSERT INTO IR8S (EMPCODE, PERIOD, REC_ID, CPFOWWAGE, OWCPFEMPER, OWCPFEMPEE, CPFAWWAGE, AWCPFEMPER, AWCPFEMPEE) VALUES (@E, '202603', 'O', 1000, 170, 200, 0, 0, 0);
 INSERT INTO IR8S (EMPCODE, PERIOD, REC_ID, CPFOWWAGE, OWCPFEMPER, OWCPFEMPEE, CPFAWWAGE, AWCPFEMPER, AWCPFEMPEE) VALUES (@E, '202603', 'A', 2000, 340, 400, 0, 0, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string selection = "IrasIr21/UserControls/ucDefaultSelection.aspx?param=iras";
                    string page = site.PostBack(selection, site.Get(selection), new Dictionary<string, string> { { "__EVENTTARGET", "ddlYear" }, { "ddlYear", "2027" } });
                    site.PostBack(selection, page, new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlChangePeriod", "202612" }, { "ddlCompanySelect", "DEMO" }, { "btnOK", "btnOK" } });
                    site.Post("IrasIr21/IrasUI/IRAS_UENSetup.aspx", new Dictionary<string, string> { { "ddlYear", "2027" }, { "ddlUENNo", "200000001D" }, { "ddlCompanyCodeByRcbNo", "DEMO" }, { "btnOK", "btnOK" } });

                    const string ir8s = "IrasIr21/IrasUI/IRAS_ModifyIR8S.aspx?batch=O&ComCode=DEMO";
                    page = site.PostBack(ir8s, site.Get(ir8s), new Dictionary<string, string> { { "__EVENTTARGET", "ddlEmployee" }, { "ddlEmployee", key }, { "rdoSelect", "D" } });
                    Match march = Regex.Match(page, "id=\"gv8s_(ctl\\d+)_lblPerid_\\d+\">202603<");
                    Assert.True(march.Success, page);
                    var form = new Dictionary<string, string>();
                    foreach (Match m in Regex.Matches(page, "<input type=\"text\"(?: value=\"([^\"]*)\")? name=\"(gv8s\\$ctl\\d+\\$\\w+)\""))
                        form[m.Groups[2].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[1].Value);
                    form["gv8s$" + march.Groups[1].Value + "$txtOWage"] = "4000";
                    form["ddlEmployee"] = key;
                    form["rdoSelect"] = "D";
                    form["btnSave"] = "btnSave";
                    Assert.Contains("Record saved successfully.", site.PostBack(ir8s, page, form));
                }

                DataTable saved = Read("SELECT REC_ID, CPFOWWAGE FROM IR8S WHERE EMPCODE = @E AND PERIOD = '202603'", E);
                Assert.Equal(4000, Convert.ToDouble(saved.Select("REC_ID = 'O'").Single()["CPFOWWAGE"]));
                Assert.Equal(2000, Convert.ToDouble(saved.Select("REC_ID = 'A'").Single()["CPFOWWAGE"]));
            }
            finally
            {
                Run(E, "DELETE FROM IR8S WHERE EMPCODE = @E; DELETE FROM AUDITMAIN WHERE EMP_NO = @E; DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPSERV WHERE EMP_NO = @E; DELETE FROM EMPMISC WHERE EMP_NO = @E; DELETE FROM EMP_PROS WHERE EMP_NO = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }
    }
}
