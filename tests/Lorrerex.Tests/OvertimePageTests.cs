using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The overtime pages' jobs through 006's PayrollAdapter (PayrollAdapter.OT.cs) against the SQL Server
    /// stand-in: the OT setup saved (UpsertOTSetup) and read back as the current setup (GetCurrentOTSetup).
    /// </summary>
    public class OvertimePageTests
    {

        [Fact]
        public void SavedOTSetupIsTheCurrentOneWithItsCodesDescribedForTheYearAndAnUpdateChangesIt()
        {
            // The active setups that stood before are set aside for the test and put back.
            DataTable before = Read("SELECT OTSETUP_ID FROM OTSETUP WHERE IsActive = 1");
            int last = System.Convert.ToInt32(Read("SELECT ISNULL(MAX(OTSETUP_ID), 0) FROM OTSETUP").Rows[0][0]);
            var db = new DbConnect();
            Assert.True(db.OpenConnection(Token), db.ErrMsg);
            try
            {
                Assert.True(db.ExecuteNonQuery("UPDATE OTSETUP SET IsActive = 0 WHERE IsActive = 1", false), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("DELETE FROM YRCODE WHERE CODE IN ('OTXA', 'OTXB')", false), db.ErrMsg);
                Assert.True(db.ExecuteNonQuery("INSERT INTO YRCODE (CODE, [DESC], YRCODE) VALUES ('OTXA', 'OT 1.5 2023', '2023'), ('OTXA', 'OT 1.5', '2024'), ('OTXB', 'OT 2.0', '2024')", false), db.ErrMsg);
                var adapter = new PayrollAdapter();

                Assert.Equal(1, adapter.UpsertOTSetup(new OTSetupData { FIX1 = "OTXA", RATE1 = 1.5m, FIX2 = "OTXB", RATE2 = 2m, SPLIT = 8m, ModifiedBy = "OTX" }, db));
                OTSetupData current = adapter.GetCurrentOTSetup(db, 2024);

                Assert.Equal(new object[] { "OTXA", 1.5m, "OT 1.5", "OTXB", 2m, "OT 2.0", "", 8m, true, "OTX" },
                    new object[] { current.FIX1, current.RATE1, current.FIX1_DESC, current.FIX2, current.RATE2, current.FIX2_DESC, current.FIX3, current.SPLIT, current.IsActive, current.CreatedBy });

                current.RATE1 = 1.75m;
                current.ModifiedBy = "OTY";
                Assert.Equal(1, adapter.UpsertOTSetup(current, db));
                OTSetupData updated = adapter.GetCurrentOTSetup(db, 2024);

                Assert.Equal(new object[] { current.OTSETUP_ID, 1.75m, "OTX", "OTY" }, new object[] { updated.OTSETUP_ID, updated.RATE1, updated.CreatedBy, updated.ModifiedBy });
            }
            finally
            {
                db.CloseConnection();
                Run("DELETE FROM OTSETUP WHERE OTSETUP_ID > " + last, "DELETE FROM YRCODE WHERE CODE IN ('OTXA', 'OTXB')");
                foreach (DataRow row in before.Rows)
                    Run("UPDATE OTSETUP SET IsActive = 1 WHERE OTSETUP_ID = " + row[0]);
            }
        }

        [Fact]
        public void OTDataEntrySavesTheNewRowsHoursUnderTheBatchAndListsItBack()
        {
            string batch = "OB" + System.DateTime.Now.Ticks % 100000, empNo = "OTE" + System.DateTime.Now.Ticks % 100000;
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('" + batch + "', 'OT batch', 'BAT', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE) VALUES ('" + empNo + "', 'OT ENTRY TEST', 'DEMO', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Customization/EllevexInternal/OverTimeDataEntry.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "ddlBatchNo" }, { "ddlBatchNo", batch } });
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "ddlBatchNo", batch }, { "btnNew", "btnNew" } });
                    page = site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { "ddlBatchNo", batch }, { "btnSave", "btnSave" }, { "GridView1$ctl02$txtEmpCode", empNo },
                        { "GridView1$ctl02$txtStartDate", "2026-12-01" }, { "GridView1$ctl02$txtEndDate", "2026-12-02" },
                        { "GridView1$ctl02$hfOTFreq", "1.5|2|0|0|0|0|0" }, { "GridView1$ctl02$txtRemark", "late shift" },
                    });

                    var saved = Read("SELECT FIX1_FREQ, FIX2_FREQ, REMARK FROM OTDATA WHERE BATCHNO = '" + batch + "' AND EMP_NO = '" + empNo + "'");
                    Assert.Equal(1, saved.Rows.Count);
                    Assert.Equal(new object[] { 1.5m, 2m, "late shift" }, saved.Rows[0].ItemArray);
                    Assert.Contains("value=\"" + empNo + "\"", page);
                }
            }
            finally
            {
                Run("DELETE FROM OTDATA WHERE BATCHNO = '" + batch + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + empNo + "'", "DELETE FROM CODE WHERE CODE = '" + batch + "'");
            }
        }

        /// <summary>
        /// The OT data entry's batch copy and rename (its ProcessFormData page method) and its hours summary
        /// (GetSummary): a copied batch holds the rows again under the new number, a renamed one moves them, and the
        /// summary sums each employee's hours of the batch.
        /// </summary>
        [Fact]
        public void OTDataEntryCopiesAndRenamesABatchAndSumsItsHoursByEmployee()
        {
            string key = (System.DateTime.Now.Ticks % 100000).ToString(), batch = "OC" + key, copy = "OD" + key, renamed = "OR" + key, empNo = "OTC" + key;
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE) VALUES ('" + empNo + "', 'OT COPY TEST', 'DEMO', 'DEMO')",
                "INSERT INTO OTDATA (EMP_NO, PERIOD, CYCLE, FIX1_FREQ, FIX2_FREQ, BATCHNO) VALUES ('" + empNo + "', '202601', 'E', 1.5, 2, '" + batch + "'), ('" + empNo + "', '202601', 'E', 3, 0.5, '" + batch + "')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("OverTimeDataEntry", site.SignIn() + site.Get("Customization/EllevexInternal/OverTimeDataEntry.aspx"));
                    Func<string, string, string> call = (method, json) =>
                    {
                        var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, WebSite.EPayroll + "Customization/EllevexInternal/OverTimeDataEntry.aspx/" + method)
                        {
                            Content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json"),
                        };
                        System.Net.Http.HttpResponseMessage response = site.Send(request);
                        string body = response.Content.ReadAsStringAsync().Result;
                        Assert.True(response.IsSuccessStatusCode, method + ": " + body);
                        return body;
                    };

                    call("ProcessFormData", "{\"batchNo\":\"" + batch + "\",\"period\":\"202601\",\"cycle\":\"E\",\"newBatchNo\":\"" + copy + "\",\"caller\":\"Copy\"}");
                    Assert.Equal(2, Read("SELECT ID FROM OTDATA WHERE BATCHNO = '" + batch + "'").Rows.Count);
                    Assert.Equal(2, Read("SELECT ID FROM OTDATA WHERE BATCHNO = '" + copy + "' AND PERIOD = '202601' AND CYCLE = 'E' AND EMP_NO = '" + empNo + "'").Rows.Count);

                    call("ProcessFormData", "{\"batchNo\":\"" + copy + "\",\"period\":\"202601\",\"cycle\":\"E\",\"newBatchNo\":\"" + renamed + "\",\"caller\":\"Rename\"}");
                    Assert.Equal(0, Read("SELECT ID FROM OTDATA WHERE BATCHNO = '" + copy + "'").Rows.Count);
                    Assert.Equal(2, Read("SELECT ID FROM OTDATA WHERE BATCHNO = '" + renamed + "'").Rows.Count);

                    string summary = call("GetSummary", "{\"batchNo\":\"" + renamed + "\"}");
                    Assert.Contains("\"EMP_NO\":\"" + empNo + "\"", summary);
                    Assert.Contains("\"FIX1_FREQ\":4.5", summary);
                    Assert.Contains("\"FIX2_FREQ\":2.5", summary);
                    Assert.Contains("\"TOTAL_FREQ\":7", summary);
                }
            }
            finally
            {
                Run("DELETE FROM OTDATA WHERE BATCHNO IN ('" + batch + "', '" + copy + "', '" + renamed + "')", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + empNo + "'");
            }
        }

        /// <summary>
        /// OT setup (Customization/EllevexInternal/OverTimeSetup): the grid lists the query's employees; the hours typed
        /// in an employee's row are saved as the login period's OTPERIOD row (usp_BulkManageOTPERIOD), and saved again
        /// they replace it.
        /// </summary>
        [Fact]
        public void OTSetupPageSavesAnEmployeesHoursOfThePeriodAndASecondSaveReplacesThem()
        {
            string empNo = "OTS" + System.DateTime.Now.Ticks % 100000;
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANYCODE, COMPANY_CODE) VALUES ('" + empNo + "', 'OT SETUP TEST', 'DEMO', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Customization/EllevexInternal/OverTimeSetup.aspx";
                    string page = site.Get(path);
                    var row = System.Text.RegularExpressions.Regex.Match(page, "<input[^>]*value=\"" + empNo + "\"[^>]*name=\"([^\"]+)\\$txtEmpNo\"");
                    Assert.True(row.Success, "the employee's row is not in the grid");
                    string r = row.Groups[1].Value + "$";
                    Func<string, string, string> save = (hours, ot1) => site.PostBack(path, page, new Dictionary<string, string>
                    {
                        { r + "txtEmpNo", empNo }, { r + "txtEmpName", "OT SETUP TEST" }, { r + "txtHours", hours }, { r + "txtFixOT1", ot1 }, { r + "txtFixOT3", "4" },
                        { "btnSave", "btnSave" },
                    });

                    page = save("160", "2.5");
                    var saved = Read("SELECT NORMAL, OT1, OT2, OT3 FROM OTPERIOD WHERE EMPCODE = '" + empNo + "' AND PERIOD = '202601'");
                    Assert.Equal(1, saved.Rows.Count);
                    Assert.Equal(new object[] { 160d, 2.5d, 0d, 4d }, saved.Rows[0].ItemArray);

                    page = save("150", "3");
                    saved = Read("SELECT NORMAL, OT1 FROM OTPERIOD WHERE EMPCODE = '" + empNo + "'");
                    Assert.Equal(1, saved.Rows.Count);
                    Assert.Equal(new object[] { 150d, 3d }, saved.Rows[0].ItemArray);
                }
            }
            finally
            {
                Run("DELETE FROM OTPERIOD WHERE EMPCODE = '" + empNo + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + empNo + "'");
            }
        }

        private static readonly string[] RemoveOTProcessEmployee =
        {
            "DELETE FROM P_HTRX WHERE EMPCODE = 'OPSITE1'", "DELETE FROM YTDEMPL WHERE EMP_CODE = 'OPSITE1'", "DELETE FROM BANKTRX WHERE EMP_NO = 'OPSITE1'",
            "DELETE FROM CPFMAX WHERE EMPCODE = 'OPSITE1'", "DELETE FROM CPFTRX WHERE EMPCODE = 'OPSITE1'", "DELETE FROM EMP_BNK WHERE EMP_NO = 'OPSITE1'",
            "DELETE FROM EMP_PROS WHERE EMP_NO = 'OPSITE1'", "DELETE FROM EMP_CLD WHERE EMP_NO = 'OPSITE1'", "DELETE FROM PGRP_TRX WHERE PAY_GROUP = 'OPSITE1'",
            "DELETE FROM OTDATA WHERE EMP_NO = 'OPSITE1'", "DELETE FROM OTPERIOD WHERE EMPCODE = 'OPSITE1'", "DELETE FROM TABLE_REF WHERE EMP_NO = 'OPSITE1'",
            "DELETE FROM EMPLOYEE WHERE EMP_NO = 'OPSITE1'", "DELETE FROM ALLOWNCE WHERE ALLOW_CODE IN ('FIXOT1', 'FIXOT2') AND [DESC] = 'OT PROCESS SITE TEST'",
        };

        /// <summary>
        /// OT process (Customization/EllevexInternal/OverTimeProcess): the run (the progress bar's task) turns the
        /// period's OT data entry hours, summed by batch, into the pay items FIXOT1..7 at the employee's OT setup rates
        /// of the period (OTPERIOD) and runs them through the engine with the month's pay.
        /// </summary>
        [Fact]
        public void OTProcessPagePaysThePeriodsOvertimeAtTheSetupRates()
        {
            Run(RemoveOTProcessEmployee);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('OPSITE1', 'OT PROCESS SITE TEST', '1991-05-10', '2020-01-06', 'OPSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('OPSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('OPSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('OPSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('OPSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_FUND, IS_OT, IS_NPL, IS_GRP, IS_TAX, IS_ACTIVE) VALUES ('FIXOT1', '2026', 'OT PROCESS SITE TEST', 'T', 'F', 'F', 'F', 1, 'T'), ('FIXOT2', '2026', 'OT PROCESS SITE TEST', 'T', 'F', 'F', 'F', 1, 'T')",
                "INSERT INTO OTPERIOD (PERIOD, EMPCODE, NORMAL, OT1, OT2, OT3, OT4, OT5, OT6, OT7) VALUES ('202601', 'OPSITE1', 0, 10, 15, 0, 0, 0, 0, 0)",
                "INSERT INTO OTDATA (EMP_NO, PERIOD, CYCLE, FIX1_FREQ, FIX2_FREQ, BATCHNO) VALUES ('OPSITE1', '202601', 'E', 3, 2, 'OPB1'), ('OPSITE1', '202601', 'E', 1, 0, 'OPB1')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Customization/EllevexInternal/OverTimeProcess.aspx";
                    string result = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
                    Assert.Contains("Employee Code[OPSITE1] - OK!", result);
                }

                DataTable pay = Read("SELECT PAYCODE, TRANSTYPE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'OPSITE1' AND PERIOD = '202601' AND CYCLE = 'E'");
                Func<string, double> amount = code => System.Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'")[0]["AMT_EE"]);
                Assert.Equal(40d, amount("FIXOT1"));
                Assert.Equal(30d, amount("FIXOT2"));
                Assert.Equal(4070d, amount("GROSS_WAGE"));
            }
            finally
            {
                Run(RemoveOTProcessEmployee);
            }
        }

        private static readonly string[] RemoveSolraLorOTEmployee =
        {
            "DELETE FROM P_HTRX WHERE EMPCODE = 'SLSITE1'", "DELETE FROM YTDEMPL WHERE EMP_CODE = 'SLSITE1'", "DELETE FROM BANKTRX WHERE EMP_NO = 'SLSITE1'",
            "DELETE FROM CPFMAX WHERE EMPCODE = 'SLSITE1'", "DELETE FROM CPFTRX WHERE EMPCODE = 'SLSITE1'", "DELETE FROM EMP_BNK WHERE EMP_NO = 'SLSITE1'",
            "DELETE FROM EMP_PROS WHERE EMP_NO = 'SLSITE1'", "DELETE FROM EMP_CLD WHERE EMP_NO = 'SLSITE1'", "DELETE FROM PGRP_TRX WHERE PAY_GROUP = 'SLSITE1'",
            "DELETE FROM OT_OTDATA WHERE EMP_NO = 'SLSITE1'", "DELETE FROM TABLE_REF WHERE EMP_NO = 'SLSITE1'",
            "DELETE FROM EMPLOYEE WHERE EMP_NO = 'SLSITE1'", "DELETE FROM ALLOWNCE WHERE ALLOW_CODE = 'SLFIX1' AND [DESC] = 'SOLRALOR OT PROCESS SITE TEST'",
        };

        /// <summary>
        /// SolraLor OT process (Customization/SolraLor/OTProcess): the run (the progress bar's task) turns the period's
        /// SolraLor OT data (OT_OTDATA, usp_OT_OTDATA_CRUD GETBYPERIOD) into pay items: each fixed-allowance count at the
        /// code and rate of the current OT setup (OTSETUP), run through the engine with the month's pay. The active
        /// setups that stood before are set aside for the test and put back.
        /// </summary>
        [Fact]
        public void SolraLorOTProcessPagePaysTheFixedAllowancesAtTheCurrentSetupsRates()
        {
            Run(RemoveSolraLorOTEmployee);
            DataTable before = Read("SELECT OTSETUP_ID FROM OTSETUP WHERE IsActive = 1");
            int last = System.Convert.ToInt32(Read("SELECT ISNULL(MAX(OTSETUP_ID), 0) FROM OTSETUP").Rows[0][0]);
            object lastAudit = Read("SELECT MAX(TRANSTAMP) FROM AuditMain WHERE OP_DESC = 'PROCESS CASUAL RUN'").Rows[0][0];
            Run("UPDATE OTSETUP SET IsActive = 0 WHERE IsActive = 1",
                "INSERT INTO OTSETUP (FIX1, RATE1, IsActive) VALUES ('SLFIX1', 12.5, 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('SLSITE1', 'SOLRALOR OT PROCESS SITE TEST', '1991-05-10', '2020-01-06', 'SLSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('SLSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('SLSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('SLSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('SLSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO ALLOWNCE (ALLOW_CODE, [YEAR], [DESC], IS_FUND, IS_OT, IS_NPL, IS_GRP, IS_TAX, IS_ACTIVE) VALUES ('SLFIX1', '2026', 'SOLRALOR OT PROCESS SITE TEST', 'T', 'F', 'F', 'F', 1, 'T')",
                "INSERT INTO OT_OTDATA (EMP_NO, PERIOD, CYCLE, FIX1) VALUES ('SLSITE1', '202601', 'E', '4')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string path = "Customization/SolraLor/OTProcess.aspx";
                    string result = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
                    Assert.Contains("Employee Code[SLSITE1] - OK!", result);
                }

                DataTable pay = Read("SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'SLSITE1' AND PERIOD = '202601' AND CYCLE = 'E'");
                Func<string, double> amount = code => System.Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'")[0]["AMT_EE"]);
                Assert.Equal(50d, amount("SLFIX1"));
                Assert.Equal(4050d, amount("GROSS_WAGE"));
            }
            finally
            {
                Run(RemoveSolraLorOTEmployee);
                Run("DELETE FROM OTSETUP WHERE OTSETUP_ID > " + last, "DELETE FROM AuditMain WHERE OP_DESC = 'PROCESS CASUAL RUN' AND PERIOD = '202601'" +
                    (lastAudit == DBNull.Value ? "" : " AND TRANSTAMP > '" + ((DateTime)lastAudit).ToString("yyyy-MM-dd HH:mm:ss.fff") + "'"));
                foreach (DataRow row in before.Rows)
                    Run("UPDATE OTSETUP SET IsActive = 1 WHERE OTSETUP_ID = " + row[0]);
            }
        }

        /// <summary>
        /// OT batch setup (Customization/EllevexInternal/BatchSetup): a new batch code saved from the page stands as
        /// an active code of the batch category (BAT), which the OT data entry lists, and the page's list shows it.
        /// </summary>
        [Fact]
        public void OTBatchSetupPageSavesANewBatchCode()
        {
            string batch = "OS" + System.DateTime.Now.Ticks % 100000;
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Customization/EllevexInternal/BatchSetup.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "btnAddNew", "btnAddNew" } });
                    page = site.PostBack(path, page, new Dictionary<string, string> { { "txtCode", batch }, { "txtDescription", "ot batch test" }, { "btnSaveAndViewList", "btnSaveAndViewList" } });
                    Assert.Contains(">" + batch + "<", page);
                }
                DataTable saved = Read("SELECT [DESC], CATEGORY, ISACTIVE FROM CODE WHERE CODE = '" + batch + "'");
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal(new object[] { "OT BATCH TEST", "BAT", "1" }, new object[] { saved.Rows[0][0].ToString().Trim(), saved.Rows[0][1].ToString().Trim(), System.Convert.ToInt32(saved.Rows[0][2]).ToString() });
            }
            finally
            {
                Run("DELETE FROM CODE WHERE CODE = '" + batch + "'");
            }
        }

        /// <summary>
        /// SolraLor OT setup (Customization/SolraLor/OTSetup): the pay codes and rates typed on the page are saved as
        /// the current OT setup and shown back with the codes' descriptions of the login year. The active setups
        /// that stood before are set aside for the test and put back.
        /// </summary>
        [Fact]
        public void SolraLorOTSetupPageSavesTheCodesAndRatesAsTheCurrentSetup()
        {
            string code = "OQ" + System.DateTime.Now.Ticks % 100000;
            DataTable before = Read("SELECT OTSETUP_ID FROM OTSETUP WHERE IsActive = 1");
            int last = System.Convert.ToInt32(Read("SELECT ISNULL(MAX(OTSETUP_ID), 0) FROM OTSETUP").Rows[0][0]);
            Run("UPDATE OTSETUP SET IsActive = 0 WHERE IsActive = 1",
                "INSERT INTO YRCODE (CODE, [DESC], YRCODE) VALUES ('" + code + "', 'OT SOLRALOR 1.5', '2026')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Customization/SolraLor/OTSetup.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "txtFixOT1", code }, { "txtRate1", "1.5" }, { "btnSave", "btnSave" } });
                    Assert.Contains("OT SOLRALOR 1.5", page);
                }
                DataTable saved = Read("SELECT FIX1, RATE1, IsActive FROM OTSETUP WHERE OTSETUP_ID > " + last);
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal(new object[] { code, 1.5m, true }, saved.Rows[0].ItemArray);
            }
            finally
            {
                Run("DELETE FROM OTSETUP WHERE OTSETUP_ID > " + last, "DELETE FROM YRCODE WHERE CODE = '" + code + "'");
                foreach (DataRow row in before.Rows)
                    Run("UPDATE OTSETUP SET IsActive = 1 WHERE OTSETUP_ID = " + row[0]);
            }
        }

        /// <summary>
        /// OT batch setup (Customization/EllevexInternal/BatchSetup): a new batch code saved with save-and-add-another
        /// stands as an active code of the batch category (BAT), as one saved with save-and-view-list does.
        /// </summary>
        [Fact]
        public void OTBatchSetupPageSaveAndAddAnotherSavesTheBatchCode()
        {
            string batch = "OA" + System.DateTime.Now.Ticks % 100000;
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string path = "Customization/EllevexInternal/BatchSetup.aspx";
                    string page = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "btnAddNew", "btnAddNew" } });
                    site.PostBack(path, page, new Dictionary<string, string> { { "txtCode", batch }, { "txtDescription", "ot batch next" }, { "btnSaveAndAddAnother", "btnSaveAndAddAnother" } });
                }
                DataTable saved = Read("SELECT [DESC], CATEGORY, ISACTIVE FROM CODE WHERE CODE = '" + batch + "'");
                Assert.Equal(1, saved.Rows.Count);
                Assert.Equal(new object[] { "OT BATCH NEXT", "BAT", "1" }, new object[] { saved.Rows[0][0].ToString().Trim(), saved.Rows[0][1].ToString().Trim(), System.Convert.ToInt32(saved.Rows[0][2]).ToString() });
            }
            finally
            {
                Run("DELETE FROM CODE WHERE CODE = '" + batch + "'");
            }
        }
    }
}
