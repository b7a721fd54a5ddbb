using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The LORREVEX mapping pages (MappingMaster) over HTTP, signed in as ADMIN on the started program. Each test
    /// makes its own codes (T18...) and removes them and their mappings again.
    /// </summary>
    public class LorrevexSiteTests
    {
        private static readonly string[] RemoveCodes =
        {
            "DELETE FROM OCCU_MAP WHERE MAP_CODE1 IN ('T18ETT', 'T18DEP')",
            "DELETE FROM CODE WHERE CODE IN ('T18ETT', 'T18OCU', 'T18JG', 'T18DEP', 'T18CST', 'T18DIV', 'T18SEC', 'T18SEC2')",
        };

        /// <summary>The SQL literal of a value read from the database (NULL for none).</summary>
        private static string Literal(object value)
        {
            return value == DBNull.Value ? "NULL" : "'" + value.ToString().Replace("'", "''") + "'";
        }

        /// <summary>The form name of the control whose name ends with the given ID.</summary>
        private static string Name(string html, string id)
        {
            Match m = Regex.Match(html, "name=\"([^\"]*\\$" + Regex.Escape(id) + ")\"");
            Assert.True(m.Success, id + " is not on the page");
            return m.Groups[1].Value;
        }

        /// <summary>The postback (event target and argument) of the grid button showing the text.</summary>
        private static Dictionary<string, string> GridCommand(string html, string text)
        {
            Match m = Regex.Match(html, "value=\"" + text + "\" onclick=\"(?:javascript:)?__doPostBack\\(&#39;([^&]+)&#39;,&#39;([^&]*)&#39;\\)");
            Assert.True(m.Success, "no " + text + " button");
            return new Dictionary<string, string> { { "__EVENTTARGET", m.Groups[1].Value }, { "__EVENTARGUMENT", m.Groups[2].Value } };
        }

        /// <summary>The html of the grid row that shows the code.</summary>
        private static string Row(string html, string code)
        {
            foreach (string row in html.Split(new[] { "<tr" }, StringSplitOptions.None))
                if (row.Contains(">" + code + "<"))
                    return row;
            throw new Xunit.Sdk.XunitException(code + " is not in the grid");
        }

        /// <summary>
        /// Employment type mapping: for the chosen employment type, the ticked occupations are saved with the job
        /// grade picked in their row (OCCU_MAP ETT_OCU) by the master's Save, and the page shows them ticked again.
        /// </summary>
        [Fact]
        public void EmploymentTypeMappingSavesTheTickedOccupationsWithTheirJobGrade()
        {
            Run(RemoveCodes);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('T18ETT', 'T18 Employment', 'ETT', 1), ('T18OCU', 'T18 Occupation', 'OCU', 1), ('T18JG', 'T18 Grade', 'JOB', 1)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "LORREVEX/Employment_TypeMapping.aspx";
                    string html = site.Get(page);
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { Name(html, "ddlEmploymt"), "T18ETT" }, { "__EVENTTARGET", Name(html, "ddlEmploymt") },
                    });
                    string row = Row(html, "T18OCU");
                    Assert.DoesNotContain("checked", row);
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { Name(html, "ddlEmploymt"), "T18ETT" }, { Name(row, "cbSelectAll_item"), "on" }, { Name(row, "ddlJobGrade"), "T18JG" },
                        { Name(html, "btnMapping"), "btnMapping" },
                    });

                    DataTable saved = Read("SELECT MAP_CODE2, MAP_CODE3 FROM OCCU_MAP WHERE MAP_TYPE = 'ETT_OCU' AND MAP_CODE1 = 'T18ETT'");
                    Assert.Single(saved.Rows);
                    Assert.Equal("T18OCU", saved.Rows[0]["MAP_CODE2"].ToString());
                    Assert.Equal("T18JG", saved.Rows[0]["MAP_CODE3"].ToString());
                    row = Row(html, "T18OCU");
                    Assert.Contains("checked", row);
                    Assert.True(Regex.IsMatch(row, "<option[^>]*selected[^>]*value=\"T18JG\"|<option[^>]*value=\"T18JG\"[^>]*selected"), row);
                }
            }
            finally { Run(RemoveCodes); }
        }

        /// <summary>
        /// Department mapping: a department row is edited and updated with its cost center, division and section
        /// (OCCU_MAP DEP_MAP, inserted the first time, then updated by its row's ID), and the grid shows them.
        /// The list is of CODE category DEPARTMENT, as the code selects it.
        /// </summary>
        [Fact]
        public void DepartmentMappingSavesTheRowsCostCenterDivisionAndSection()
        {
            Run(RemoveCodes);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('T18DEP', 'T18 Department', 'DEPARTMENT', 1), ('T18CST', 'T18 Cost', 'CST', 1), " +
                "('T18DIV', 'T18 Division', 'DIV', 1), ('T18SEC', 'T18 Section', 'SEC', 1), ('T18SEC2', 'T18 Section 2', 'SEC', 1)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "LORREVEX/DepartmentMapping.aspx";
                    string html = site.Get(page);
                    foreach (string section in new[] { "T18SEC", "T18SEC2" })
                    {
                        html = site.PostBack(page, html, GridCommand(Row(html, "T18DEP"), "Edit"));
                        string row = Row(html, "T18DEP");
                        Dictionary<string, string> update = GridCommand(row, "Update");
                        update[Name(row, "ddlCostCenter")] = "T18CST";
                        update[Name(row, "ddlDivision")] = "T18DIV";
                        update[Name(row, "ddlSection")] = section;
                        html = site.PostBack(page, html, update);

                        DataTable saved = Read("SELECT MAP_CODE2, MAP_CODE3, MAP_CODE4 FROM OCCU_MAP WHERE MAP_TYPE = 'DEP_MAP' AND MAP_CODE1 = 'T18DEP'");
                        Assert.Single(saved.Rows);
                        Assert.Equal("T18CST", saved.Rows[0]["MAP_CODE2"].ToString());
                        Assert.Equal("T18DIV", saved.Rows[0]["MAP_CODE3"].ToString());
                        Assert.Equal(section, saved.Rows[0]["MAP_CODE4"].ToString());
                        Assert.Contains(section + "<", Row(html, "T18DEP"));
                    }
                }
            }
            finally { Run(RemoveCodes); }
        }

        /// <summary>
        /// Salary setup (LORREVEX/SalarySetup, opened as its tab links name it, ?SalaryPage=HRRT): for an employment
        /// type, each occupation mapped to it (OCCU_MAP ETT_OCU, with its job grade) gets its four tiers' minimum,
        /// mid and maximum pay; Save writes the wage matrix (WAGE_MATRIX_H, WAGE_MATRIX_D) and the grid shows it.
        /// </summary>
        [Fact]
        public void SalarySetupSavesTheTiersOfTheEmploymentTypesOccupations()
        {
            string[] remove =
            {
                "DELETE FROM WAGE_MATRIX_D WHERE WAGE_ID IN (SELECT WAGE_ID FROM WAGE_MATRIX_H WHERE EMPLOYMENT_TYPE = 'T18S')",
                "DELETE FROM WAGE_MATRIX_H WHERE EMPLOYMENT_TYPE = 'T18S'", "DELETE FROM OCCU_MAP WHERE MAP_CODE1 = 'T18S'",
                "DELETE FROM CODE WHERE CODE IN ('T18S', 'T18SOCU', 'T18SJG')",
            };
            Run(remove);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('T18S', 'T18 Salaried', 'ETT', 1), ('T18SOCU', 'T18 Salaried Occupation', 'OCU', 1), ('T18SJG', 'T18 Salaried Grade', 'JOB', 1)",
                "INSERT INTO OCCU_MAP (MAP_TYPE, MAP_CODE1, MAP_CODE2, MAP_CODE3) VALUES ('ETT_OCU', 'T18S', 'T18SOCU', 'T18SJG')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "LORREVEX/SalarySetup.aspx?SalaryPage=HRRT";
                    string html = site.Get(page);
                    if (!html.Contains("selected=\"selected\" value=\"T18S\""))
                        html = site.PostBack(page, html, new Dictionary<string, string> { { "ddlEmploymt", "T18S" }, { "__EVENTTARGET", "ddlEmploymt" } });
                    string row = Row(html, "T18SOCU");
                    var form = new Dictionary<string, string> { { "ddlEmploymt", "T18S" }, { "ddlScheme", "F" }, { "rdoWageType", "1" }, { "btnSaveAndViewList", "btnSaveAndViewList" } };
                    for (int tier = 1; tier <= 4; tier++)
                    {
                        form[Name(row, "T" + tier + "Min")] = (1000 + tier).ToString();
                        form[Name(row, "T" + tier + "Mid")] = (1500 + tier).ToString();
                        form[Name(row, "T" + tier + "Max")] = (2000 + tier).ToString();
                    }
                    html = site.PostBack(page, html, form);

                    DataTable saved = Read("SELECT H.SCHEME, H.JOB_GRADE, H.WAGE_TYPE, D.TIER, D.MIN_AMT, D.MID_AMT, D.MAX_AMT FROM WAGE_MATRIX_H H JOIN WAGE_MATRIX_D D ON D.WAGE_ID = H.WAGE_ID " +
                        "WHERE H.EMPLOYMENT_TYPE = 'T18S' AND H.OCCUPATION_CODE = 'T18SOCU' ORDER BY D.TIER");
                    Assert.Equal(4, saved.Rows.Count);
                    Assert.Equal("F", saved.Rows[0]["SCHEME"].ToString());
                    Assert.Equal("T18SJG", saved.Rows[0]["JOB_GRADE"].ToString());
                    Assert.Equal(1004m, Convert.ToDecimal(saved.Rows[3]["MIN_AMT"]));
                    Assert.Equal(2004m, Convert.ToDecimal(saved.Rows[3]["MAX_AMT"]));
                    Assert.Matches("value=\"1502(\\.0+)?\"", Row(html, "T18SOCU"));
                }
            }
            finally { Run(remove); }
        }

        /// <summary>
        /// Quartile setup (LORREVEX/nquartilesetup, its tab link ?SalaryPage=SEQS): the quartiles of the occupations
        /// mapped to SAEE are saved for the scheme (WAGE_MATRIX_H of SEQS, wage type 5, and its four tiers).
        /// </summary>
        [Fact]
        public void QuartileSetupSavesTheOccupationsQuartiles()
        {
            string[] remove =
            {
                "DELETE FROM WAGE_MATRIX_D WHERE WAGE_ID IN (SELECT WAGE_ID FROM WAGE_MATRIX_H WHERE OCCUPATION_CODE = 'T18QOCU')",
                "DELETE FROM WAGE_MATRIX_H WHERE OCCUPATION_CODE = 'T18QOCU'", "DELETE FROM OCCU_MAP WHERE MAP_CODE2 = 'T18QOCU'", "DELETE FROM CODE WHERE CODE = 'T18QOCU'",
            };
            Run(remove);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('T18QOCU', 'T18 Quartile Occupation', 'OCU', 1)",
                "INSERT INTO OCCU_MAP (MAP_TYPE, MAP_CODE1, MAP_CODE2, MAP_CODE3) VALUES ('ETT_OCU', 'SAEE', 'T18QOCU', '')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "LORREVEX/nquartilesetup.aspx?SalaryPage=SEQS";
                    string html = site.Get(page);
                    var form = new Dictionary<string, string> { { "ddlScheme", "F" }, { "rdoWageType", "5" }, { "btnSaveAndViewList", "btnSaveAndViewList" } };
                    // Every row of the grid is saved: other occupations keep the amounts they show.
                    foreach (Match box in Regex.Matches(html, "<input type=\"text\" (?:value=\"([^\"]*)\" )?name=\"(gvWageSetup\\$[^\"]+)\""))
                        form[box.Groups[2].Value] = box.Groups[1].Value == "" ? "0" : box.Groups[1].Value.Replace(",", "");
                    string row = Row(html, "T18QOCU");
                    for (int tier = 1; tier <= 4; tier++)
                    {
                        form[Name(row, "T" + tier + "Min")] = (100 + tier).ToString();
                        form[Name(row, "T" + tier + "Mid")] = (150 + tier).ToString();
                        form[Name(row, "T" + tier + "Max")] = (200 + tier).ToString();
                    }
                    html = site.PostBack(page, html, form);

                    DataTable saved = Read("SELECT H.EMPLOYMENT_TYPE, H.SCHEME, H.WAGE_TYPE, D.TIER, D.MIN_AMT, D.MAX_AMT FROM WAGE_MATRIX_H H JOIN WAGE_MATRIX_D D ON D.WAGE_ID = H.WAGE_ID " +
                        "WHERE H.OCCUPATION_CODE = 'T18QOCU' ORDER BY D.TIER");
                    Assert.Equal(4, saved.Rows.Count);
                    Assert.Equal("SEQS", saved.Rows[0]["EMPLOYMENT_TYPE"].ToString());
                    Assert.Equal("F", saved.Rows[0]["SCHEME"].ToString());
                    Assert.Equal(5, Convert.ToInt32(saved.Rows[0]["WAGE_TYPE"]));
                    Assert.Equal(101m, Convert.ToDecimal(saved.Rows[0]["MIN_AMT"]));
                    Assert.Equal(204m, Convert.ToDecimal(saved.Rows[3]["MAX_AMT"]));
                    Assert.Matches("value=\"152(\\.0+)?\"", Row(html, "T18QOCU"));
                }
            }
            finally { Run(remove); }
        }

        /// <summary>
        /// Hourly to monthly (LORREVEX/HourlyToMonthly, its tab link ?SalaryPage=HRMT): each occupation mapped to MRRT
        /// gets its wage and three percentages (WAGE_MATRIX_H of HRMT, tier 0), saved with the scheme's tenure tiers
        /// (WAGE_TENURE_ADJ), which the test posts as the page shows them.
        /// </summary>
        [Fact]
        public void HourlyToMonthlySavesTheOccupationsWageAndPercentages()
        {
            string[] remove =
            {
                "DELETE FROM WAGE_MATRIX_D WHERE WAGE_ID IN (SELECT WAGE_ID FROM WAGE_MATRIX_H WHERE OCCUPATION_CODE = 'T18HOCU')",
                "DELETE FROM WAGE_MATRIX_H WHERE OCCUPATION_CODE = 'T18HOCU'", "DELETE FROM OCCU_MAP WHERE MAP_CODE2 = 'T18HOCU'", "DELETE FROM CODE WHERE CODE = 'T18HOCU'",
            };
            Run(remove);
            bool tenureKept = Read("SELECT ID FROM WAGE_TENURE_ADJ WHERE SCHEME = 'F'").Rows.Count > 0;
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('T18HOCU', 'T18 Hourly Occupation', 'OCU', 1)",
                "INSERT INTO OCCU_MAP (MAP_TYPE, MAP_CODE1, MAP_CODE2, MAP_CODE3) VALUES ('ETT_OCU', 'MRRT', 'T18HOCU', '')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "LORREVEX/HourlyToMonthly.aspx?SalaryPage=HRMT";
                    string html = site.Get(page);
                    var form = new Dictionary<string, string> { { "ddlScheme", "F" }, { "btnSaveAndViewList", "btnSaveAndViewList" } };
                    foreach (string tier in new[] { "txtFirstTier", "txtSecondTier", "txtThirdTier" })
                        form[tier] = Regex.Match(html, "value=\"([^\"]*)\" name=\"" + tier + "\"").Groups[1].Value;
                    // Every row of the grid is saved: other occupations keep the amounts they show.
                    foreach (Match box in Regex.Matches(html, "<input type=\"text\" (?:value=\"([^\"]*)\" )?name=\"(gvWageSetup\\$[^\"]+)\""))
                        form[box.Groups[2].Value] = box.Groups[1].Value == "" ? "0" : box.Groups[1].Value.Replace(",", "");
                    string row = Row(html, "T18HOCU");
                    form[Name(row, "txtWage")] = "9.5";
                    form[Name(row, "txtOnePercent")] = "1";
                    form[Name(row, "txtTwoPercent")] = "2";
                    form[Name(row, "txtThreePercent")] = "3";
                    html = site.PostBack(page, html, form);

                    DataTable saved = Read("SELECT H.EMPLOYMENT_TYPE, H.SCHEME, D.TIER, D.MIN_AMT, D.MAX_AMT, D.WAGE FROM WAGE_MATRIX_H H JOIN WAGE_MATRIX_D D ON D.WAGE_ID = H.WAGE_ID " +
                        "WHERE H.OCCUPATION_CODE = 'T18HOCU'");
                    Assert.Single(saved.Rows);
                    Assert.Equal("HRMT", saved.Rows[0]["EMPLOYMENT_TYPE"].ToString());
                    Assert.Equal("F", saved.Rows[0]["SCHEME"].ToString());
                    Assert.Equal(9.5m, Convert.ToDecimal(saved.Rows[0]["WAGE"]));
                    Assert.Equal(3m, Convert.ToDecimal(saved.Rows[0]["MAX_AMT"]));
                    Assert.Single(Read("SELECT ID FROM WAGE_TENURE_ADJ WHERE SCHEME = 'F'").Rows);
                    Assert.Matches("value=\"9\\.50*\"", Row(html, "T18HOCU"));
                }
            }
            finally
            {
                Run(remove);
                if (!tenureKept)
                    Run("DELETE FROM WAGE_TENURE_ADJ WHERE SCHEME = 'F'");
            }
        }
    

        private static readonly string[] RemoveTransferEmployee =
        {
            "DELETE FROM REDESIGNATION_PROMO WHERE EMP_NO = 'T18TRF'", "DELETE FROM EMP_PROS WHERE EMP_NO = 'T18TRF'", "DELETE FROM AuditMain WHERE EMP_NO = 'T18TRF'",
            "DELETE FROM EMPSERV WHERE EMP_NO = 'T18TRF'", "DELETE FROM COSTCTR WHERE EMPCODE = 'T18TRF'", "DELETE FROM AUDITDTL_LORREVEX WHERE EMP_NO = 'T18TRF'",
            "DELETE FROM EMPLOYEE WHERE EMP_NO = 'T18TRF'", "DELETE FROM CODE WHERE CODE IN ('T18TETT', 'T18TDEP') AND CATEGORY IN ('ETT', 'DEP')",
            "DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'",
        };

        /// <summary>
        /// Transfer (LORREVEX/N-Transfer): an employee found by number is loaded with the latest career record, and the
        /// transfer saved from the page adds the employee's new career record with the new wage and cost centre
        /// (EmployeeBAL.TansferLORREVEX) and the transfer request (REDESIGNATION_PROMO, type T). The company is made the
        /// LORREVEX customer for the test (E_SETUP0 customize_company), whose career load has the columns the transfer
        /// reads; the setting that stood before is put back.
        /// </summary>
        [Fact]
        public void TransferPageSavesTheEmployeesNewCareerRecord()
        {
            DataTable setting = Read("SELECT [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'");
            Run(RemoveTransferEmployee);
            Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', 'LORREVEX')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('T18TETT', 'T18 Transfer Type', 'ETT', 1), ('T18TDEP', 'T18 Transfer Dept', 'DEP', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP) VALUES ('T18TRF', 'T18 TRANSFER TEST', '1990-01-01', '2024-01-01', 'STD', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY, EMPLOYMENT_TYPE, DEPARTMENT, COST_CENTRE, CATEGORY, INCREMENT_AMT) " +
                "VALUES ('T18TRF', 'NEW', '2024-01-01', '2024-01-01', 0, 3000, 'T18TETT', 'T18TDEP', 'T18C1', 'LOCAL', 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string page = "LORREVEX/N-Transfer.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "txtEmployeeIDSearch", "T18TRF" }, { "btnLoadByEmployee", "btnLoadByEmployee" } });
                    Assert.Contains(">T18TETT<", html);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "txtNewWage", "3200" }, { "inputNewCostCenter", "T18C2" }, { "btnGenerate", "btnGenerate" } });
                }
                DataTable career = Read("SELECT NEW_SALARY, COST_CENTRE FROM EMP_PROS WHERE EMP_NO = 'T18TRF' ORDER BY CAREERID DESC");
                Assert.Equal(2, career.Rows.Count);
                Assert.Equal(3200d, Convert.ToDouble(career.Rows[0]["NEW_SALARY"]));
                Assert.Equal("T18C2", career.Rows[0]["COST_CENTRE"].ToString().Trim());
                Assert.Equal("T", Read("SELECT PROMO_TYPE FROM REDESIGNATION_PROMO WHERE EMP_NO = 'T18TRF'").Rows[0][0].ToString().Trim());
            }
            finally
            {
                Run(RemoveTransferEmployee);
                if (setting.Rows.Count > 0)
                    Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', '" + setting.Rows[0][0].ToString().Replace("'", "''") + "')");
            }
        }
    
        private static readonly string[] RemoveConversionEmployee =
        {
            "DELETE FROM REDESIGNATION_PROMO WHERE EMP_NO = 'T18CNV'", "DELETE FROM EMP_PROS WHERE EMP_NO = 'T18CNV'", "DELETE FROM AuditMain WHERE EMP_NO = 'T18CNV'",
            "DELETE FROM EMPSERV WHERE EMP_NO = 'T18CNV'", "DELETE FROM COSTCTR WHERE EMPCODE = 'T18CNV'", "DELETE FROM AUDITDTL_LORREVEX WHERE EMP_NO = 'T18CNV'",
            "DELETE FROM EMPLOYEE WHERE EMP_NO = 'T18CNV'", "DELETE FROM CODE WHERE CODE IN ('T18CETT', 'T18CDEP', 'T18CWG') AND CATEGORY IN ('ETT', 'DEP', 'WGP')",
            "DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'",
        };

        /// <summary>
        /// Conversion (LORREVEX/N_Conversion): an employee loaded by number is converted with a new IC, its approval
        /// date, work group and scheme; the save adds the new career record (scheme and work group of the conversion)
        /// and writes the IC, approval date and work group to the employee (EmployeeDAL.UpdateConversionLORREVEX),
        /// with the request (REDESIGNATION_PROMO, type C). The company is made the LORREVEX customer for the test.
        /// </summary>
        [Fact]
        public void ConversionPageSavesTheEmployeesNewICAndCareerRecord()
        {
            DataTable setting = Read("SELECT [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'");
            Run(RemoveConversionEmployee);
            Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', 'LORREVEX')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('T18CETT', 'T18 Conversion Type', 'ETT', 1), ('T18CDEP', 'T18 Conversion Dept', 'DEP', 1), ('T18CWG', 'T18 Conversion Group', 'WGP', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP) VALUES ('T18CNV', 'T18 CONVERSION TEST', '1990-01-01', '2024-01-01', 'STD', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY, EMPLOYMENT_TYPE, DEPARTMENT, COST_CENTRE, CATEGORY, INCREMENT_AMT) " +
                "VALUES ('T18CNV', 'NEW', '2024-01-01', '2024-01-01', 0, 3000, 'T18CETT', 'T18CDEP', 'T18C1', 'LOCAL', 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string page = "LORREVEX/N_Conversion.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "txtEmployeeIDSearch", "T18CNV" }, { "btnLoadByEmployee", "btnLoadByEmployee" } });
                    Assert.Contains(">T18CETT<", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployeeIDSearch", "T18CNV" }, { "txtNewProgressionDate", "2026-01-16" }, { "txtNewWage", "3100" }, { "txtNewIC", "G1234567X" },
                        { "txtICApproved", "2026-01-10" }, { "ddlScheme", "L" }, { "ddlWorkGroup", "T18CWG" }, { "ddlSRCpfLevy", "" }, { "btnGenerate", "btnGenerate" },
                    });
                }
                DataTable career = Read("SELECT NEW_SALARY, SCHEME, WORKGROUP FROM EMP_PROS WHERE EMP_NO = 'T18CNV' ORDER BY CAREERID DESC");
                Assert.Equal(2, career.Rows.Count);
                Assert.Equal(3100d, Convert.ToDouble(career.Rows[0]["NEW_SALARY"]));
                Assert.Equal("L", career.Rows[0]["SCHEME"].ToString().Trim());
                DataTable employee = Read("SELECT NEW_IC, PR_APPROVE_DATE, WORKGROUP FROM EMPLOYEE WHERE EMP_NO = 'T18CNV'");
                Assert.Equal("G1234567X", employee.Rows[0]["NEW_IC"].ToString().Trim());
                Assert.Equal(new DateTime(2026, 1, 10), Convert.ToDateTime(employee.Rows[0]["PR_APPROVE_DATE"]));
                Assert.Equal("T18CWG", employee.Rows[0]["WORKGROUP"].ToString().Trim());
                Assert.Equal("C", Read("SELECT PROMO_TYPE FROM REDESIGNATION_PROMO WHERE EMP_NO = 'T18CNV'").Rows[0][0].ToString().Trim());
            }
            finally
            {
                Run(RemoveConversionEmployee);
                if (setting.Rows.Count > 0)
                    Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', '" + setting.Rows[0][0].ToString().Replace("'", "''") + "')");
            }
        }
    
        private static readonly string[] RemovePromotionEmployee =
        {
            "DELETE FROM REDESIGNATION_PROMO WHERE EMP_NO = 'T18PRO'", "DELETE FROM EMP_PROS WHERE EMP_NO = 'T18PRO'", "DELETE FROM AuditMain WHERE EMP_NO = 'T18PRO'",
            "DELETE FROM EMPSERV WHERE EMP_NO = 'T18PRO'", "DELETE FROM COSTCTR WHERE EMPCODE = 'T18PRO'", "DELETE FROM AUDITDTL_LORREVEX WHERE EMP_NO = 'T18PRO'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'T18PRO'",
            "DELETE FROM OCCU_MAP WHERE MAP_TYPE = 'ETT_OCU' AND MAP_CODE2 = 'T18POCU'", "DELETE FROM CODE WHERE CODE IN ('T18POCU', 'T18PDEP') AND CATEGORY IN ('OCU', 'DEP')",
            "DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'",
        };

        /// <summary>
        /// Promotion (LORREVEX/N_Promotion): an hourly rated (HRRT) employee loaded by number is promoted to monthly
        /// rated (MRRT), to an occupation of a higher job grade that the new type's occupation list offers (OCCU_MAP
        /// ETT_OCU); the save adds the career record with the new type, occupation, job grade and wage (taken only
        /// by the promotion, re-designation and demotion branch of EmployeeBAL.TansferLORREVEX), writes the new type and
        /// job grade to the employee and the request (REDESIGNATION_PROMO, type P). The company is made the LORREVEX
        /// customer for the test; the HRRT code is added only where it is missing.
        /// </summary>
        [Fact]
        public void PromotionPageSavesTheEmployeesNewTypeOccupationAndWage()
        {
            DataTable setting = Read("SELECT [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'");
            bool hrrtAdded = Read("SELECT CODE FROM CODE WHERE CODE = 'HRRT' AND CATEGORY = 'ETT'").Rows.Count == 0;
            Run(RemovePromotionEmployee);
            if (hrrtAdded)
                Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('HRRT', 'HOURLY RATED', 'ETT', 1)");
            Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', 'LORREVEX')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('T18POCU', 'T18 Promoted Occupation', 'OCU', 1), ('T18PDEP', 'T18 Promotion Dept', 'DEP', 1)",
                "INSERT INTO OCCU_MAP (MAP_TYPE, MAP_CODE1, MAP_CODE2, MAP_CODE3) VALUES ('ETT_OCU', 'MRRT', 'T18POCU', 'T18PJG2')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, EMP_TYPE) VALUES ('T18PRO', 'T18 PROMOTION TEST', '1990-01-01', '2024-01-01', 'STD', 'HOURLY', 'CLASS1', 'DEMO', 'DEFAULT', 'HRRT')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY, EMPLOYMENT_TYPE, DEPARTMENT, COST_CENTRE, CATEGORY, INCREMENT_AMT, OCCUPATION, JOBGRADE) " +
                "VALUES ('T18PRO', 'NEW', '2024-01-01', '2024-01-01', 0, 3000, 'HRRT', 'T18PDEP', 'T18C1', 'LOCAL', 0, 'T18OLD', 'T18PJG1')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string page = "LORREVEX/N_Promotion.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "txtEmployeeIDSearch", "T18PRO" }, { "btnLoadByEmployee", "btnLoadByEmployee" } });
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployeeIDSearch", "T18PRO" }, { "ddlPromotionType", "HR" }, { "ddlNewEmploymentType", "MRRT" }, { "__EVENTTARGET", "ddlNewEmploymentType" },
                    });
                    Assert.Contains("value=\"T18POCU\"", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployeeIDSearch", "T18PRO" }, { "ddlPromotionType", "HR" }, { "ddlNewEmploymentType", "MRRT" }, { "ddlNewOccupation", "T18POCU" },
                        { "txtNewJobGrade", "T18PJG2" }, { "txtNewWage", "3500" }, { "txtNewProgressionDate", "2026-01-16" }, { "ddlPayGroup", "STD" },
                        { "ddlCategory", "" }, { "ddlAppraisalRating", "" }, { "ddlWorkGroup", "" }, { "btnGenerate", "btnGenerate" },
                    });
                }
                DataTable career = Read("SELECT NEW_SALARY, EMPLOYMENT_TYPE, OCCUPATION, JOBGRADE FROM EMP_PROS WHERE EMP_NO = 'T18PRO' ORDER BY CAREERID DESC");
                Assert.Equal(2, career.Rows.Count);
                Assert.Equal(3500d, Convert.ToDouble(career.Rows[0]["NEW_SALARY"]));
                Assert.Equal("MRRT", career.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim());
                Assert.Equal("T18POCU", career.Rows[0]["OCCUPATION"].ToString().Trim());
                Assert.Equal("T18PJG2", career.Rows[0]["JOBGRADE"].ToString().Trim());
                DataTable employee = Read("SELECT EMP_TYPE, JOB_GRADE_CODE FROM EMPLOYEE WHERE EMP_NO = 'T18PRO'");
                Assert.Equal("MRRT", employee.Rows[0]["EMP_TYPE"].ToString().Trim());
                Assert.Equal("T18PJG2", employee.Rows[0]["JOB_GRADE_CODE"].ToString().Trim());
                Assert.Equal("P", Read("SELECT PROMO_TYPE FROM REDESIGNATION_PROMO WHERE EMP_NO = 'T18PRO'").Rows[0][0].ToString().Trim());
            }
            finally
            {
                Run(RemovePromotionEmployee);
                if (hrrtAdded)
                    Run("DELETE FROM CODE WHERE CODE = 'HRRT' AND CATEGORY = 'ETT'");
                if (setting.Rows.Count > 0)
                    Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', '" + setting.Rows[0][0].ToString().Replace("'", "''") + "')");
            }
        }
    
        private static readonly string[] RemoveDemotionEmployee =
        {
            "DELETE FROM REDESIGNATION_PROMO WHERE EMP_NO = 'T18DEM'", "DELETE FROM EMP_PROS WHERE EMP_NO = 'T18DEM'", "DELETE FROM AuditMain WHERE EMP_NO = 'T18DEM'",
            "DELETE FROM EMPSERV WHERE EMP_NO = 'T18DEM'", "DELETE FROM COSTCTR WHERE EMPCODE = 'T18DEM'", "DELETE FROM AUDITDTL_LORREVEX WHERE EMP_NO = 'T18DEM'", "DELETE FROM LEV_BEF_SCHEME WHERE EMP_NO = 'T18DEM'",
            "DELETE FROM LV_PROMOTE WHERE EMPCODE = 'T18DEM'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'T18DEM'",
            "DELETE FROM OCCU_MAP WHERE MAP_TYPE = 'ETT_OCU' AND MAP_CODE2 = 'T18DOCU'", "DELETE FROM CODE WHERE CODE IN ('T18DOCU', 'T18DDEP') AND CATEGORY IN ('OCU', 'DEP')",
            "DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'",
        };

        /// <summary>
        /// Demotion (LORREVEX/N_Demotion): an hourly rated (HRRT) employee loaded by number is demoted to core crew
        /// (HRCO), to an occupation of a lower job grade; the new type's leave scheme (CODE ETT LEAVE_SCHEME) differs
        /// from the employee's, so the save also records the scheme change (LEV_BEF_SCHEME, with no old scheme for a
        /// demotion) and gives the employee the new scheme effective from the hire date, as only a demotion does;
        /// with the career record and the request (REDESIGNATION_PROMO, type D). The company is made the LORREVEX
        /// customer for the test; the HRRT/HRCO codes are added where missing, else HRCO's leave scheme and pay group are put back.
        /// </summary>
        [Fact]
        public void DemotionPageSavesTheNewCareerRecordAndLeaveSchemeFromTheHireDate()
        {
            DataTable setting = Read("SELECT [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'");
            bool hrrtAdded = Read("SELECT CODE FROM CODE WHERE CODE = 'HRRT' AND CATEGORY = 'ETT'").Rows.Count == 0;
            DataTable hrco = Read("SELECT LEAVE_SCHEME, PAYGROUP FROM CODE WHERE CODE = 'HRCO' AND CATEGORY = 'ETT'");
            Run(RemoveDemotionEmployee);
            if (hrrtAdded)
                Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('HRRT', 'HOURLY RATED', 'ETT', 1)");
            if (hrco.Rows.Count == 0)
                Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, LEAVE_SCHEME, PAYGROUP) VALUES ('HRCO', 'HOURLY RATED CORE CREW', 'ETT', 1, 'T18LSN', 'STD')");
            else
                Run("UPDATE CODE SET LEAVE_SCHEME = 'T18LSN', PAYGROUP = 'STD' WHERE CODE = 'HRCO' AND CATEGORY = 'ETT'");
            Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', 'LORREVEX')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('T18DOCU', 'T18 Demoted Occupation', 'OCU', 1), ('T18DDEP', 'T18 Demotion Dept', 'DEP', 1)",
                "INSERT INTO OCCU_MAP (MAP_TYPE, MAP_CODE1, MAP_CODE2, MAP_CODE3) VALUES ('ETT_OCU', 'HRCO', 'T18DOCU', 'T18DJG1')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, EMP_TYPE, LEAVE_SCHEME) VALUES ('T18DEM', 'T18 DEMOTION TEST', '1990-01-01', '2024-01-01', 'STD', 'HOURLY', 'CLASS1', 'DEMO', 'DEFAULT', 'HRRT', 'T18LSO')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY, EMPLOYMENT_TYPE, DEPARTMENT, COST_CENTRE, CATEGORY, INCREMENT_AMT, OCCUPATION, JOBGRADE) " +
                "VALUES ('T18DEM', 'NEW', '2024-01-01', '2024-01-01', 0, 3000, 'HRRT', 'T18DDEP', 'T18C1', 'LOCAL', 0, 'T18OLD', 'T18DJG5')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string page = "LORREVEX/N_Demotion.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "txtEmployeeIDSearch", "T18DEM" }, { "btnLoadByEmployee", "btnLoadByEmployee" } });
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployeeIDSearch", "T18DEM" }, { "ddlDemotionType", "HR" }, { "ddlNewEmploymentType", "HRCO" }, { "__EVENTTARGET", "ddlNewEmploymentType" },
                    });
                    Assert.Contains("value=\"T18DOCU\"", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployeeIDSearch", "T18DEM" }, { "ddlDemotionType", "HR" }, { "ddlNewEmploymentType", "HRCO" }, { "ddlNewOccupation", "T18DOCU" },
                        { "txtNewJobGrade", "T18DJG1" }, { "txtNewWage", "2800" }, { "txtComputedWage", "2800" }, { "txtNewProgressionDate", "2026-01-16" }, { "ddlPayGroup", "STD" },
                        { "ddlCategory", "" }, { "ddlAppraisalRating", "" }, { "ddlWorkGroup", "" }, { "btnGenerate", "btnGenerate" },
                    });
                }
                DataTable career = Read("SELECT NEW_SALARY, EMPLOYMENT_TYPE, OCCUPATION FROM EMP_PROS WHERE EMP_NO = 'T18DEM' ORDER BY CAREERID DESC");
                Assert.Equal(2, career.Rows.Count);
                Assert.Equal(2800d, Convert.ToDouble(career.Rows[0]["NEW_SALARY"]));
                Assert.Equal("HRCO", career.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim());
                Assert.Equal("T18DOCU", career.Rows[0]["OCCUPATION"].ToString().Trim());
                DataTable employee = Read("SELECT LEAVE_SCHEME, LV_EFF_DATE FROM EMPLOYEE WHERE EMP_NO = 'T18DEM'");
                Assert.Equal("T18LSN", employee.Rows[0]["LEAVE_SCHEME"].ToString().Trim());
                Assert.Equal(new DateTime(2024, 1, 1), Convert.ToDateTime(employee.Rows[0]["LV_EFF_DATE"]));
                DataTable scheme = Read("SELECT LEAVE_SCHEME, OLD_LV_SCHEME FROM LEV_BEF_SCHEME WHERE EMP_NO = 'T18DEM'");
                Assert.Single(scheme.Rows);
                Assert.Equal("T18LSN", scheme.Rows[0]["LEAVE_SCHEME"].ToString().Trim());
                Assert.Equal("", scheme.Rows[0]["OLD_LV_SCHEME"].ToString().Trim());
                Assert.Equal("D", Read("SELECT PROMO_TYPE FROM REDESIGNATION_PROMO WHERE EMP_NO = 'T18DEM'").Rows[0][0].ToString().Trim());
            }
            finally
            {
                Run(RemoveDemotionEmployee);
                if (hrrtAdded)
                    Run("DELETE FROM CODE WHERE CODE = 'HRRT' AND CATEGORY = 'ETT'");
                if (hrco.Rows.Count == 0)
                    Run("DELETE FROM CODE WHERE CODE = 'HRCO' AND CATEGORY = 'ETT'");
                else
                    Run("UPDATE CODE SET LEAVE_SCHEME = " + Literal(hrco.Rows[0][0]) + ", PAYGROUP = " + Literal(hrco.Rows[0][1]) + " WHERE CODE = 'HRCO' AND CATEGORY = 'ETT'");
                if (setting.Rows.Count > 0)
                    Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', '" + setting.Rows[0][0].ToString().Replace("'", "''") + "')");
            }
        }
    
        private static readonly string[] RemoveReDesignationEmployee =
        {
            "DELETE FROM REDESIGNATION_PROMO WHERE EMP_NO = 'T18RDS'", "DELETE FROM EMP_PROS WHERE EMP_NO = 'T18RDS'", "DELETE FROM AuditMain WHERE EMP_NO = 'T18RDS'",
            "DELETE FROM EMPSERV WHERE EMP_NO = 'T18RDS'", "DELETE FROM COSTCTR WHERE EMPCODE = 'T18RDS'", "DELETE FROM AUDITDTL_LORREVEX WHERE EMP_NO = 'T18RDS'",
            "DELETE FROM EMPLOYEE WHERE EMP_NO = 'T18RDS'",
            "DELETE FROM OCCU_MAP WHERE MAP_TYPE = 'ETT_OCU' AND MAP_CODE2 = 'T18ROCU'", "DELETE FROM CODE WHERE CODE IN ('T18ROCU', 'T18RDEP') AND CATEGORY IN ('OCU', 'DEP')",
            "DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'",
        };

        /// <summary>
        /// Re-designation (LORREVEX/N_ReDesignation): an hourly rated (HRRT) employee loaded by number is re-designated
        /// to core crew (HRCO), to an occupation of the same job grade (the list the re-designation asks for); the save
        /// adds the career record with the new type and occupation and the reason "Re-designation from HRRT to HRCO",
        /// and the request (REDESIGNATION_PROMO, type R). The company is made the LORREVEX customer for the test; the
        /// HRRT/HRCO codes are added where missing.
        /// </summary>
        [Fact]
        public void ReDesignationPageSavesTheNewCareerRecordWithItsReason()
        {
            DataTable setting = Read("SELECT [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] = 'customize_company'");
            bool hrrtAdded = Read("SELECT CODE FROM CODE WHERE CODE = 'HRRT' AND CATEGORY = 'ETT'").Rows.Count == 0;
            bool hrcoAdded = Read("SELECT CODE FROM CODE WHERE CODE = 'HRCO' AND CATEGORY = 'ETT'").Rows.Count == 0;
            Run(RemoveReDesignationEmployee);
            if (hrrtAdded)
                Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('HRRT', 'HOURLY RATED', 'ETT', 1)");
            if (hrcoAdded)
                Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, PAYGROUP) VALUES ('HRCO', 'HOURLY RATED CORE CREW', 'ETT', 1, 'STD')");
            Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', 'LORREVEX')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('T18ROCU', 'T18 Re-designated Occupation', 'OCU', 1), ('T18RDEP', 'T18 Re-designation Dept', 'DEP', 1)",
                "INSERT INTO OCCU_MAP (MAP_TYPE, MAP_CODE1, MAP_CODE2, MAP_CODE3) VALUES ('ETT_OCU', 'HRCO', 'T18ROCU', 'T18RJG')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, EMP_TYPE) VALUES ('T18RDS', 'T18 REDESIGNATION TEST', '1990-01-01', '2024-01-01', 'STD', 'HOURLY', 'CLASS1', 'DEMO', 'DEFAULT', 'HRRT')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY, EMPLOYMENT_TYPE, DEPARTMENT, COST_CENTRE, CATEGORY, INCREMENT_AMT, OCCUPATION, JOBGRADE) " +
                "VALUES ('T18RDS', 'NEW', '2024-01-01', '2024-01-01', 0, 3000, 'HRRT', 'T18RDEP', 'T18C1', 'LOCAL', 0, 'T18OLD', 'T18RJG')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string page = "LORREVEX/N_ReDesignation.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "txtEmployeeIDSearch", "T18RDS" }, { "btnLoadByEmployee", "btnLoadByEmployee" } });
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployeeIDSearch", "T18RDS" }, { "ddlPromotionType", "HR" }, { "ddlNewEmploymentType", "HRCO" }, { "__EVENTTARGET", "ddlNewEmploymentType" },
                    });
                    Assert.Contains("value=\"T18ROCU\"", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployeeIDSearch", "T18RDS" }, { "ddlPromotionType", "HR" }, { "ddlNewEmploymentType", "HRCO" }, { "ddlNewOccupation", "T18ROCU" },
                        { "txtNewJobGrade", "T18RJG" }, { "txtNewWage", "3000" }, { "txtComputedWage", "3000" }, { "txtNewProgressionDate", "2026-01-16" }, { "ddlPayGroup", "STD" },
                        { "ddlCategory", "" }, { "ddlAppraisalRating", "" }, { "ddlWorkGroup", "" }, { "btnGenerate", "btnGenerate" },
                    });
                }
                DataTable career = Read("SELECT EMPLOYMENT_TYPE, OCCUPATION, REASONS FROM EMP_PROS WHERE EMP_NO = 'T18RDS' ORDER BY CAREERID DESC");
                Assert.Equal(2, career.Rows.Count);
                Assert.Equal("HRCO", career.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim());
                Assert.Equal("T18ROCU", career.Rows[0]["OCCUPATION"].ToString().Trim());
                Assert.StartsWith("Re-designation from HRRT to HRCO", career.Rows[0]["REASONS"].ToString());
                Assert.Equal("R", Read("SELECT PROMO_TYPE FROM REDESIGNATION_PROMO WHERE EMP_NO = 'T18RDS'").Rows[0][0].ToString().Trim());
            }
            finally
            {
                Run(RemoveReDesignationEmployee);
                if (hrrtAdded)
                    Run("DELETE FROM CODE WHERE CODE = 'HRRT' AND CATEGORY = 'ETT'");
                if (hrcoAdded)
                    Run("DELETE FROM CODE WHERE CODE = 'HRCO' AND CATEGORY = 'ETT'");
                if (setting.Rows.Count > 0)
                    Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', '" + setting.Rows[0][0].ToString().Replace("'", "''") + "')");
            }
        }

        /// <summary>
        /// E-mail payslip (Reports/N_EmailPayslip, from its icon menu entry) signed in as the LORREVEX customer with the
        /// e-module mail setting on (E_SETUP0 mail_using_emodule_config): the employee's mail carries his kept payslip
        /// (TPAYSLIP of RPS00001, a copy of the one seeded for PS00001), locked with his payslip password. The settings
        /// and the payslip are put back.
        /// </summary>
        [Fact]
        public void EmailPayslipThroughTheMailModuleAttachesThePayslip()
        {
            DataTable settings = Read("SELECT [PARAM], [VALUE] FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] IN ('customize_company', 'mail_using_emodule_config')");
            bool hadPayslip = Read("SELECT EMPCODE FROM TPAYSLIP WHERE EMPCODE = 'RPS00001' AND PERIOD = '202601' AND CYCLE = 'E'").Rows.Count > 0;
            string mailDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "host", "run", "mail", "new");
            try
            {
                if (!hadPayslip)
                    Run("INSERT INTO TPAYSLIP (EMPCODE, PERIOD, CYCLE, USERID, COMPANYCODE, TPAYSLIP) SELECT 'RPS00001', PERIOD, CYCLE, USERID, 'DEMO', TPAYSLIP FROM TPAYSLIP WHERE EMPCODE = 'PS00001' AND PERIOD = '202601' AND CYCLE = 'E'");
                Run("DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] IN ('customize_company', 'mail_using_emodule_config')",
                    "INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', 'customize_company', 'LORREVEX'), ('ePayroll', 'mail_using_emodule_config', '1')");
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    string path = Regex.Match(site.Get("IconMenu/IconMenu_InternalReport.aspx"), "href=\"\\.\\./(Reports/N_EmailPayslip\\.aspx\\?Email=[^\"]+)\"").Groups[1].Value;
                    Assert.NotEqual("", path);
                    string page = site.Get(path);
                    Match row = Regex.Matches(page, "name=\"(gvMain\\$ctl\\d+)\\$chkSelectMain\"[\\s\\S]*?id=\"gvMain_ctl\\d+_lblCode_\\d+\">([^<]*)<")
                        .Cast<Match>().First(m => m.Groups[2].Value.Trim() == "RPS00001");
                    string subject = "Payslip " + Guid.NewGuid().ToString("N").Substring(0, 8);
                    DateTime before = DateTime.UtcNow.AddSeconds(-1);
                    string result = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { row.Groups[1].Value + "$chkSelectMain", "on" }, { "ddlCycle", "E" }, { "txtSubject", subject + " {#EMPNO}" }, { "txtBody", "Dear {#EMPNAME}" },
                        { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" },
                    });

                    string mail = Directory.GetFiles(mailDir).Where(f => File.GetLastWriteTimeUtc(f) >= before)
                        .Select(File.ReadAllText).FirstOrDefault(m => m.Contains(subject + " RPS00001"));
                    Assert.True(mail != null, "no mail with the subject arrived: " + result);
                    Match pdf = Regex.Match(mail, "filename=\"RPS00001_PAYSLIP_END JAN 2026\\.pdf\"\\r?\\n\\r?\\n([A-Za-z0-9+/=\\r\\n]+)");
                    Assert.True(pdf.Success, "the payslip is not attached: " + mail);
                    string attachment = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(Convert.FromBase64String(Regex.Replace(pdf.Groups[1].Value, "\\s", "")));
                    Assert.StartsWith("%PDF", attachment);
                    Assert.Contains("/Encrypt", attachment);
                }
            }
            finally
            {
                Run("DELETE FROM E_SETUP0 WHERE CATEGORY = 'ePayroll' AND [PARAM] IN ('customize_company', 'mail_using_emodule_config')");
                foreach (DataRow setting in settings.Rows)
                    Run("INSERT INTO E_SETUP0 (CATEGORY, [PARAM], [VALUE]) VALUES ('ePayroll', " + Literal(setting["PARAM"]) + ", " + Literal(setting["VALUE"]) + ")");
                if (!hadPayslip)
                    Run("DELETE FROM TPAYSLIP WHERE EMPCODE = 'RPS00001' AND PERIOD = '202601' AND CYCLE = 'E'");
            }
        }
    }
}
