using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Xunit;

using static Lorrerex.Tests.TestDatabase;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The pay run, pay entry and utility pages of 019 over HTTP, signed in as ADMIN on the started program
    /// (company DEMO, login period 202601, cycle E). Each test makes its own rows and removes them again.
    /// </summary>
    public class PayRunSiteTests
    {

        private static readonly string[] RemovePayRunEmployee =
        {
            "DELETE FROM P_HTRX WHERE EMPCODE = 'PRSITE1'", "DELETE FROM YTDEMPL WHERE EMP_CODE = 'PRSITE1'", "DELETE FROM BANKTRX WHERE EMP_NO = 'PRSITE1'",
            "DELETE FROM CPFMAX WHERE EMPCODE = 'PRSITE1'", "DELETE FROM CPFTRX WHERE EMPCODE = 'PRSITE1'", "DELETE FROM EMP_BNK WHERE EMP_NO = 'PRSITE1'",
            "DELETE FROM EMP_PROS WHERE EMP_NO = 'PRSITE1'", "DELETE FROM EMP_CLD WHERE EMP_NO = 'PRSITE1'", "DELETE FROM PGRP_TRX WHERE PAY_GROUP = 'PRSITE1'",
            "DELETE FROM EMPLOYEE WHERE EMP_NO = 'PRSITE1'",
        };

        /// <summary>
        /// Process Payroll: the page lists the batch group's employees of the login period; its run (the progress
        /// bar's task) validates them and runs the engine for each, showing each employee's status, and the
        /// period's pay rows are written: the month's basic pay, CPF and nett wage.
        /// </summary>
        [Fact]
        public void ProcessPageRunsThePayrollForThePeriod()
        {
            Run(RemovePayRunEmployee);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('PRSITE1', 'PAY RUN SITE TEST', '1991-05-10', '2020-01-06', 'PRSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('PRSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('PRSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('PRSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('PRSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("Payroll/process.aspx");
                    Assert.Contains("Process Payroll [202601/E]", page);

                    string result = site.PostBack("Payroll/process.aspx", page, new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
                    Assert.Contains("Data validation process completed", result);
                    Assert.Contains("Employee Code[PRSITE1] - OK!", result);
                }

                DataTable pay = Read("SELECT PAYCODE, AMT_EE, AMT_ER FROM P_HTRX WHERE EMPCODE = 'PRSITE1' AND PERIOD = '202601' AND CYCLE = 'E' AND TRANSTYPE = 'WAGES'");
                Func<string, double> amount = code => System.Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'")[0]["AMT_EE"]);
                Assert.Equal(4000d, amount("BASIC"));
                Assert.Equal(4000d, amount("CPF_WAGE"));
                Assert.Equal(4000d + amount("CPFEMP"), amount("NETT_WAGE"));
                Assert.True(amount("CPFEMP") < 0);
            }
            finally
            {
                Run(RemovePayRunEmployee);
            }
        }

        /// <summary>
        /// Payroll Transfer: the pay items imported into the reference table (TABLE_REF) for the period and cycle are
        /// paid by the page's run (the progress bar's task) through the engine: the imported allowance is written
        /// with the month's basic pay and counted in the gross and nett wage, and the imported rows are used up.
        /// </summary>
        [Fact]
        public void PayrollTransferPageRunsTheImportedPayItems()
        {
            string[] remove = Array.ConvertAll(RemovePayRunEmployee, s => s.Replace("PRSITE1", "PTSITE1"));
            Run(remove);
            Run("DELETE FROM TABLE_REF WHERE EMP_NO = 'PTSITE1'",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('PTSITE1', 'PAY TRANSFER SITE TEST', '1991-05-10', '2020-01-06', 'PTSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('PTSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('PTSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('PTSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('PTSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO TABLE_REF (USERID, TABLE_NAME, FIELD, EMP_NO, RATE, FREQUENCY, VALUE_EE, VALUE_ER, TempType, Period, Cycle) VALUES ('ADMIN', 'ALLOWNCE', 'BONU', 'PTSITE1', 250, 1, 250, 0, 'ALLOWANCE', '202601', 'E')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("Payroll/payrolltransfer.aspx");
                    Assert.Contains("Total Transfer Employee(s)", page);

                    string result = site.PostBack("Payroll/payrolltransfer.aspx", page, new Dictionary<string, string>
                    {
                        { "ddlBatchGroup", "DEFAULT" }, { "ddlPeriod1", "202601" }, { "ddlCycle", "E" }, { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" },
                    });
                    Assert.Contains("Employee Code[PTSITE1] - OK!", result);
                }

                DataTable pay = Read("SELECT PAYCODE, TRANSTYPE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'PTSITE1' AND PERIOD = '202601' AND CYCLE = 'E'");
                Func<string, double> amount = code => System.Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'")[0]["AMT_EE"]);
                Assert.Equal("ALLOW", pay.Select("PAYCODE = 'BONU'")[0]["TRANSTYPE"].ToString().Trim());
                Assert.Equal(250d, amount("BONU"));
                Assert.Equal(4000d, amount("BASIC"));
                Assert.Equal(4250d, amount("GROSS_WAGE"));
                Assert.Equal(4250d + amount("CPFEMP"), amount("NETT_WAGE"));
                Assert.Equal(0, Read("SELECT EMP_NO FROM TABLE_REF WHERE EMP_NO = 'PTSITE1'").Rows.Count);
            }
            finally
            {
                Run(remove);
                Run("DELETE FROM TABLE_REF WHERE EMP_NO = 'PTSITE1'");
            }
        }

        /// <summary>
        /// Payroll Transfer by query: the imported pay items (TABLE_REF) of the period and cycle are paid by the
        /// page's run for the employees of the batch group and the user's query, through the engine: the imported
        /// allowance is written with the basic pay and counted in the gross and nett wage.
        /// </summary>
        [Fact]
        public void PayrollTransferByQueryPageRunsTheImportedPayItems()
        {
            string[] remove = Array.ConvertAll(RemovePayRunEmployee, s => s.Replace("PRSITE1", "PQSITE1"));
            Run(remove);
            Run("DELETE FROM TABLE_REF WHERE EMP_NO = 'PQSITE1'",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('PQSITE1', 'PAY TRANSFER QUERY SITE TEST', '1991-05-10', '2020-01-06', 'PQSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('PQSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('PQSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('PQSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('PQSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO TABLE_REF (USERID, TABLE_NAME, FIELD, EMP_NO, RATE, FREQUENCY, VALUE_EE, VALUE_ER, TempType, Period, Cycle) VALUES ('ADMIN', 'ALLOWNCE', 'BONU', 'PQSITE1', 250, 1, 250, 0, 'ALLOWANCE', '202601', 'E')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string result = site.PostBack("Payroll/PayrollTransferByQuery.aspx", site.Get("Payroll/PayrollTransferByQuery.aspx"), new Dictionary<string, string>
                    {
                        { "ddlBatchGroup", "DEFAULT" }, { "ddlPeriod1", "202601" }, { "ddlCycle", "E" }, { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" },
                    });
                    Assert.Contains("Employee Code[PQSITE1] - OK!", result);
                }

                DataTable pay = Read("SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'PQSITE1' AND PERIOD = '202601' AND CYCLE = 'E'");
                Func<string, double> amount = code => System.Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'")[0]["AMT_EE"]);
                Assert.Equal(250d, amount("BONU"));
                Assert.Equal(4000d, amount("BASIC"));
                Assert.Equal(4250d, amount("GROSS_WAGE"));
                Assert.Equal(4250d + amount("CPFEMP"), amount("NETT_WAGE"));
            }
            finally
            {
                Run(remove);
                Run("DELETE FROM TABLE_REF WHERE EMP_NO = 'PQSITE1'");
            }
        }

        /// <summary>
        /// Casual labour pay (CasualPaySetup/CasualProcess): the period's casual rows are moved into the reference
        /// table and paid by the page's run through the engine: the casual amount as the basic pay and the row's
        /// allowance with it, in the gross wage.
        /// </summary>
        [Fact]
        public void CasualProcessPagePaysThePeriodsCasualRows()
        {
            string[] remove = Array.ConvertAll(RemovePayRunEmployee, s => s.Replace("PRSITE1", "CPSITE1"));
            Run(remove);
            Run("DELETE FROM CASUAL WHERE EMPCODE = 'CPSITE1'",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('CPSITE1', 'CASUAL PROCESS SITE TEST', '1991-05-10', '2020-01-06', 'CPSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('CPSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('CPSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('CPSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('CPSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO CASUAL (EMPCODE, PERIOD, CYCLE, BATCHNO, PDATE, RATE, [HOUR], AMOUNT, ALLOW_CODE1, AMOUNT1, TOTAL_AMOUNT, COMPANYCODE) VALUES ('CPSITE1', '202601', 'E', 'CPSITE1', '2026-01-10', 10, 30, 300, 'BONU', 50, 350, 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/CasualProcess.aspx";
                    string html = site.Get(page);
                    Assert.Contains("menu_process", html);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "__EVENTTARGET", "ctl00$ContentPlaceHolder1$pbProcessStatus" }, { "__EVENTARGUMENT", "" } });
                    Assert.Contains("Employee Code[CPSITE1] - OK!", html);
                }

                DataTable pay = Read("SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'CPSITE1' AND PERIOD = '202601' AND CYCLE = 'E'");
                Func<string, double> amount = code => System.Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'")[0]["AMT_EE"]);
                Assert.Equal(300d, amount("BASIC"));
                Assert.Equal(50d, amount("BONU"));
                Assert.Equal(350d, amount("GROSS_WAGE"));
            }
            finally
            {
                Run(remove);
                Run("DELETE FROM CASUAL WHERE EMPCODE = 'CPSITE1'", "DELETE FROM TABLE_REF WHERE EMP_NO = 'CPSITE1'");
            }
        }

        /// <summary>
        /// Casual data entry (CasualPaySetup/CasualDataEntry): with a batch picked, the page's new rows take the
        /// casual pay of an employee (date, hours, rate, amount) and its save writes the row into the batch of the
        /// period and cycle, which the page then lists.
        /// </summary>
        [Fact]
        public void CasualDataEntryPageAddsACasualRowToTheBatch()
        {
            const string c = "ctl00$ContentPlaceHolder1$";
            const string row = c + "gvDataEntry$ctl02$";
            string[] cleanup =
            {
                "DELETE FROM CASUAL WHERE EMPCODE = 'CDSITE1'", "DELETE FROM CODE WHERE CATEGORY = 'BAT' AND CODE = 'CDSITE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'CDSITE1'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_TYPE, COMPANYCODE, COMPANY_CODE) VALUES ('CDSITE1', 'CASUAL ENTRY SITE TEST', '2020-01-06', 'MONTHLY', 'DEMO', 'DEMO')",
                "INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('CDSITE1', 'CASUAL ENTRY SITE BATCH', 'BAT', 1)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "CasualPaySetup/CasualDataEntry.aspx";
                    string html = site.Get(page);
                    Assert.Contains("menu_casualentry", html);
                    var period = new Dictionary<string, string> { { c + "ddlPeriod", "202601" }, { c + "ddlCycle", "E" }, { c + "ddlPageSize", "10" } };
                    html = site.PostBack(page, html, new Dictionary<string, string>(period) { { "__EVENTTARGET", c + "ddlBatchNo" }, { c + "ddlBatchNo", "CDSITE1" } });
                    html = site.PostBack(page, html, new Dictionary<string, string>(period) { { c + "ddlBatchNo", "CDSITE1" }, { c + "btnNew", "btnNew" } });
                    Assert.Contains(row + "txtEmpCode", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>(period)
                    {
                        { c + "ddlBatchNo", "CDSITE1" }, { row + "txtEmpCode", "CDSITE1" }, { row + "txtPdate", "2026-01-12" }, { row + "txtVoucher", "V1" },
                        { row + "txtDepartmentCode", "NONE" }, { row + "txtSection", "NONE" }, { row + "txtHourDay", "8" }, { row + "txtRATE", "12.5" }, { row + "txtAmount", "100" },
                        { row + "txtAmount1", "0" }, { row + "txtAmount2", "0" }, { row + "txtAmount3", "0" }, { row + "txtAmount4", "0" }, { row + "txtAmount5", "0" },
                        { row + "txtTotalAmount", "0" }, { c + "btnSave", "btnSave" },
                    });
                    Assert.Contains("Record saved successfully.", html);
                    Assert.Contains("CASUAL ENTRY SITE TEST", html);
                }
                DataTable casual = Read("SELECT PERIOD, CYCLE, BATCHNO, [HOUR], RATE, AMOUNT, TOTAL_AMOUNT FROM CASUAL WHERE EMPCODE = 'CDSITE1'");
                Assert.Equal(1, casual.Rows.Count);
                Assert.Equal("202601", casual.Rows[0]["PERIOD"].ToString().Trim());
                Assert.Equal("E", casual.Rows[0]["CYCLE"].ToString().Trim());
                Assert.Equal("CDSITE1", casual.Rows[0]["BATCHNO"].ToString().Trim());
                Assert.Equal(100d, System.Convert.ToDouble(casual.Rows[0]["AMOUNT"]));
                Assert.Equal(100d, System.Convert.ToDouble(casual.Rows[0]["TOTAL_AMOUNT"]));
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>
        /// Service point award (ProcessServicePoint): the page lists the employees with service points; its
        /// calculation, at an amount per point, fills each employee's gross and nett award.
        /// </summary>
        [Fact]
        public void ServicePointPageCalculatesTheAwardPerPoint()
        {
            Run("DELETE FROM EMPLOYEE WHERE EMP_NO = 'SPSITE1'",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_TYPE, COMPANYCODE, SERVICE_POINT) VALUES ('SPSITE1', 'SERVICE POINT SITE TEST', '2020-01-06', 'S', 'DEMO', 3)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "Payroll/ProcessServicePoint.aspx";
                    string html = site.Get(page);
                    Assert.Contains("SERVICE POINT SITE TEST", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtServicePointCode", "BONU" }, { "ddlCalcuationMethod", "A" }, { "txtCalculation", "50" }, { "ddlProrateServicePoint", "0" },
                        { "txtWorkingDay", "31" }, { "rdoPayCycle", "E" }, { "btnCalculate", "btnCalculate" },
                    });
                    Assert.Matches("SPSITE1</td><td>SERVICE POINT SITE TEST</td><td>3</td><td><input type=\"text\" value=\"150.00\"[^>]*txtGrossAmt[^>]*/></td><td><input type=\"text\" value=\"150.00\"[^>]*txtNettAmt", html);
                }
            }
            finally
            {
                Run("DELETE FROM EMPLOYEE WHERE EMP_NO = 'SPSITE1'");
            }
        }

        /// <summary>
        /// Pay data entry (paydetail): an employee with pay rows in the period is picked by number (the search's
        /// hidden button), and the payslip remarks typed for the employee's period are saved.
        /// </summary>
        [Fact]
        public void PayDetailPageSavesTheRemarksOfAnEmployeesPeriod()
        {
            string[] cleanup =
            {
                "DELETE FROM PAYMESSAGE WHERE EMPCODE = 'PDSITE1'", "DELETE FROM P_HTRX WHERE EMPCODE = 'PDSITE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'PDSITE1'",
            };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP) VALUES ('PDSITE1', 'PAY DETAIL SITE TEST', '2020-01-06', 'PDSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE) VALUES ('202601', 'E', 'PDSITE1', 'BASIC', 'WAGES', 3000)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.Get("Payroll/paydetail.aspx");
                    html = site.PostBack("Payroll/paydetail.aspx", html, new Dictionary<string, string> { { "txtEmployee1", "PDSITE1" }, { "ddlPeriod1", "202601" }, { "btnHidden", "btnHidden" } });
                    html = site.PostBack("Payroll/paydetail.aspx", html, new Dictionary<string, string>
                    {
                        { "txtEmployee1", "PDSITE1" }, { "ddlPeriod1", "202601" }, { "txtMessage1", "SITE REMARK ONE" }, { "txtMessage2", "SITE REMARK TWO" }, { "btnSaveRemark", "btnSaveRemark" },
                    });
                    Assert.Contains("Remark saved successfully.", html);
                }
                DataTable remark = Read("SELECT PERIOD, REMARK1, REMARK2 FROM PAYMESSAGE WHERE EMPCODE = 'PDSITE1'");
                Assert.Equal(1, remark.Rows.Count);
                Assert.Equal("202601", remark.Rows[0]["PERIOD"].ToString().Trim());
                Assert.Equal("SITE REMARK ONE", remark.Rows[0]["REMARK1"].ToString().Trim());
                Assert.Equal("SITE REMARK TWO", remark.Rows[0]["REMARK2"].ToString().Trim());
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>
        /// Pay data entry (paydetail): the page lists the period's employees (their EMPLOYEE rows, STIN columns and all)
        /// and shows the picked employee's pay items in the pay-item grid; an amount changed there is saved and the
        /// employee's pay run again through the engine: the item is paid at the new amount.
        /// </summary>
        [Fact]
        public void PayDetailPageListsThePeriodsEmployeesAndSavesAChangedAmount()
        {
            string[] remove = Array.ConvertAll(RemovePayRunEmployee, s => s.Replace("PRSITE1", "PDSITE2"));
            Run(remove);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('PDSITE2', 'PAY DETAIL LIST SITE TEST', '1991-05-10', '2020-01-06', 'PDSITE2', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('PDSITE2', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('PDSITE2', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('PDSITE2', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('PDSITE2', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY, BATCH_GROUP) VALUES ('202601', 'E', 'PDSITE2', 'BASIC', 'WAGES', 4000, 0, 4000, 1, 'DEMO', 'DEFAULT')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY, BATCH_GROUP) VALUES ('202601', 'E', 'PDSITE2', 'BONU', 'ALLOW', 1000, 0, 1000, 1, 'DEMO', 'DEFAULT')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string page = "Payroll/paydetail.aspx";
                    site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "txtEmployee1", "PDSITE2" }, { "ddlPeriod1", "202601" }, { "btnHidden", "btnHidden" } });
                    // Opened again, the page finds the picked employee in its list of the period's employees; the list's
                    // previous and next buttons step away from him and back.
                    string html = site.Get(page);
                    Assert.Contains("value=\"PDSITE2\" name=\"txtEmployee1\"", html);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "ddlPeriod1", "202601" }, { "btnPrevious", "btnPrevious" } });
                    Assert.DoesNotContain("value=\"PDSITE2\" name=\"txtEmployee1\"", html);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "ddlPeriod1", "202601" }, { "btnNext", "btnNext" } });
                    Assert.Contains("value=\"PDSITE2\" name=\"txtEmployee1\"", html);
                    Assert.Contains("value=\"BONU\" name=\"gridviewallowsingle$ctl03$txtCode\"", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployee1", "PDSITE2" }, { "ddlPeriod1", "202601" }, { "gridviewallowsingle$ctl03$txtRate", "1500" }, { "gridviewallowsingle$ctl03$txtallowamount", "1500" }, { "btnOK", "btnOK" },
                    });
                    Assert.Contains("Data Saved Successfully!", html);
                }

                DataTable pay = Read("SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'PDSITE2' AND PERIOD = '202601' AND CYCLE = 'E'");
                Func<string, double> amount = code => System.Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'")[0]["AMT_EE"]);
                Assert.Equal(1500d, amount("BONU"));
                Assert.Equal(5500d, amount("GROSS_WAGE"));
            }
            finally
            {
                Run(remove);
            }
        }

        /// <summary>
        /// Pay summary (pay detail's summary button, psummaryviewer): the employee's period summary is filled into the
        /// summary template and shown; its Excel export carries the employee, the basic pay and the nett wage.
        /// </summary>
        [Fact]
        public void PaySummaryViewerExportsTheEmployeesPeriodSummary()
        {
            string[] cleanup = { "DELETE FROM P_HTRX WHERE EMPCODE = 'PSSITE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'PSSITE1'" };
            Run(cleanup);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP) VALUES ('PSSITE1', 'Pay Summary Site Test', '2020-01-06', 'PSSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, TRIAL_RUN) VALUES ('202601', 'E', 'PSSITE1', 'BASIC', 'WAGES', 3000, 'F')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, TRIAL_RUN) VALUES ('202601', 'E', 'PSSITE1', 'NETT_WAGE', 'WAGES', 2400, 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    string html = site.Get("Payroll/paydetail.aspx");
                    html = site.PostBack("Payroll/paydetail.aspx", html, new Dictionary<string, string> { { "txtEmployee1", "PSSITE1" }, { "ddlPeriod1", "202601" }, { "btnHidden", "btnHidden" } });
                    html = site.PostBack("Payroll/paydetail.aspx", html, new Dictionary<string, string> { { "txtEmployee1", "PSSITE1" }, { "ddlPeriod1", "202601" }, { "btnHelpAllInfo", "btnHelpAllInfo" } });
                    Assert.Contains("PAY SUMMARY SITE TEST", html);
                    byte[] xls = site.PostBackForFile("Payroll/psummaryviewer.aspx", html, new Dictionary<string, string> { { "btnExportExcel", "btnExportExcel" } });
                    NPOI.SS.UserModel.ISheet sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(new System.IO.MemoryStream(xls)).GetSheetAt(0);
                    var cells = new List<string>();
                    for (int r = 0; r <= sheet.LastRowNum; r++)
                        if (sheet.GetRow(r) != null)
                            foreach (NPOI.SS.UserModel.ICell cell in sheet.GetRow(r).Cells) cells.Add(cell.ToString().Trim());
                    Assert.Contains("PSSITE1", cells);
                    Assert.Contains("PAY SUMMARY SITE TEST", cells);
                    Assert.Contains("BASIC SALARY", cells);
                    Assert.Contains("2400", cells);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>
        /// Modify Pay Record: the period's processed employee picked in the list shows his pay items; an allowance typed
        /// on the empty line is saved and the employee's pay is run again through the engine: the allowance is paid
        /// with the basic pay and counted in the gross and nett wage.
        /// </summary>
        [Fact]
        public void ModifyPayRecordPageSavesAnAllowanceAndRecalculatesThePay()
        {
            string[] remove = Array.ConvertAll(RemovePayRunEmployee, s => s.Replace("PRSITE1", "MPSITE1"));
            Run(remove);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('MPSITE1', 'MODIFY PAY SITE TEST', '1991-05-10', '2020-01-06', 'MPSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('MPSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('MPSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('MPSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('MPSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY, BATCH_GROUP) VALUES ('202601', 'E', 'MPSITE1', 'BASIC', 'WAGES', 4000, 0, 4000, 1, 'DEMO', 'DEFAULT')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "Payroll/N_ModifyPayrecord.aspx";
                    string html = site.Get(page);
                    Assert.Contains("MPSITE1 [MODIFY PAY SITE TEST]", html);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "ddlEmpNo", "MPSITE1" }, { "btnLoadEmployee", "x" } });
                    // The pay items' grid: the employee's basic pay, then the empty line for a new item.
                    Assert.Contains("value=\"BASIC\"", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "ddlEmpNo", "MPSITE1" }, { "gvAdhocAllowance$ctl03$txtCode", "BONU" }, { "gvAdhocAllowance$ctl03$txtLocalAmount", "250" }, { "btnSave", "x" },
                    });
                    Assert.Contains("Saved Successfully.", html);
                }

                DataTable pay = Read("SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'MPSITE1' AND PERIOD = '202601' AND CYCLE = 'E'");
                Func<string, double> amount = code => System.Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'")[0]["AMT_EE"]);
                Assert.Equal(250d, amount("BONU"));
                Assert.Equal(4250d, amount("GROSS_WAGE"));
                Assert.True(amount("CPFEMP") < 0);
                Assert.Equal(4250d + amount("CPFEMP"), amount("NETT_WAGE"));
            }
            finally
            {
                Run(remove);
            }
        }

        /// <summary>
        /// Special pay detail: the employee's pay items of the special cycle are listed in the pay-item grid; an amount
        /// changed there is saved and the employee's special run again through the engine: the item is paid at the
        /// new amount and counted in the gross and nett wage. A code not in the allowance table, typed on a new line,
        /// is refused with its message and nothing of it is saved.
        /// </summary>
        [Fact]
        public void SpecialPayDetailPageSavesAChangedAmount()
        {
            string[] remove = Array.ConvertAll(RemovePayRunEmployee, s => s.Replace("PRSITE1", "PSSITE1"));
            Run(remove);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('PSSITE1', 'PAY DETAIL SPECIAL SITE TEST', '1991-05-10', '2020-01-06', 'PSSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('PSSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('PSSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('PSSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('PSSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY, BATCH_GROUP) VALUES ('202601', 'S', 'PSSITE1', 'BONU', 'ALLOW', 1000, 0, 1000, 1, 'DEMO', 'DEFAULT')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "Payroll/paydetailspecial.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "txtEmployee1", "PSSITE1" }, { "ddlPeriod1", "202601" }, { "btnHidden", "btnHidden" } });
                    Assert.Contains("value=\"BONU\" name=\"gridviewallowsingle$ctl02$txtCode\"", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployee1", "PSSITE1" }, { "ddlPeriod1", "202601" }, { "gridviewallowsingle$ctl02$txtRate", "1500" }, { "gridviewallowsingle$ctl02$txtallowamount", "1500" }, { "btnOK", "btnOK" },
                    });
                    Assert.Contains("Record saved successfully.", html);

                    // A code not in the allowance table, typed on a new line, is refused with its message and nothing is saved.
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "txtEmployee1", "PSSITE1" }, { "ddlPeriod1", "202601" }, { "btnNewAllow", "btnNewAllow" } });
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployee1", "PSSITE1" }, { "ddlPeriod1", "202601" }, { "gridviewallowsingle$ctl03$txtCode", "ZZZZ" }, { "gridviewallowsingle$ctl03$txtallowamount", "300" }, { "btnOK", "btnOK" },
                    });
                    Assert.Contains("Code ZZZZ does not exist in allowance table!", html);
                }

                DataTable pay = Read("SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'PSSITE1' AND PERIOD = '202601' AND CYCLE = 'S'");
                Func<string, double> amount = code => System.Convert.ToDouble(pay.Select("PAYCODE = '" + code + "'")[0]["AMT_EE"]);
                Assert.Empty(pay.Select("PAYCODE = 'ZZZZ'"));
                Assert.Equal(1500d, amount("BONU"));
                Assert.Equal(1500d, amount("GROSS_WAGE"));
                Assert.Equal(1500d + amount("CPFEMP"), amount("NETT_WAGE"));
            }
            finally
            {
                Run(remove);
            }
        }

        /// <summary>
        /// Pay master approval (LORREVEX/Approval_PayMaster, opened with its approval page's code): the pending
        /// changes of the employees whose job grade the page's code maps lists the picked employee's change; ticked
        /// and approved, it is marked approved by the user.
        /// </summary>
        [Fact]
        public void PayMasterApprovalPageApprovesAPendingChange()
        {
            string[] cleanup =
            {
                "DELETE FROM AUDITDTL_LORREVEX WHERE EMP_NO = 'APSITE1'", "DELETE FROM EMPSERV WHERE EMP_NO = 'APSITE1'", "DELETE FROM EMPLOYEE WHERE EMP_NO = 'APSITE1'",
                "DELETE FROM OCCU_MAP WHERE MAP_CODE1 = 'APSITE' AND MAP_TYPE = 'EMS_AP'", "DELETE FROM CODE WHERE CODE = 'APDEPT1' AND CATEGORY = 'DEP'",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('APDEPT1', 'Approval site dept', 'DEP', 1)",
                "INSERT INTO OCCU_MAP (MAP_CODE1, MAP_TYPE, MAP_CODE2) VALUES ('APSITE', 'EMS_AP', 'APGRADE1')",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE, JOB_GRADE_CODE) VALUES ('APSITE1', 'APPROVAL SITE TEST', '2020-01-06', 'DEMO', 'DEMO', 'APDEPT1', 'APGRADE1')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT) VALUES ('APSITE1', '202601', 'DEMO', 'APDEPT1')",
                "INSERT INTO AUDITDTL_LORREVEX (EMP_NO, DATECREATED, STATUS, REMARKS) VALUES ('APSITE1', '2026-01-15', 'P', '')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "LORREVEX/Approval_PayMaster.aspx?Page=APSITE";
                    var query = new Dictionary<string, string>
                    {
                        { "ddlFromEmployee", "APSITE1" }, { "ddlToEmployee", "APSITE1" }, { "ddlDeptFrom", "APDEPT1" }, { "ddlDeptTo", "APDEPT1" }, { "ddlStatus", "P" },
                    };
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string>(query) { { "btnQuery", "x" } });
                    Assert.Contains("gvMaster$ctl02$cbSelectAll_item", html);
                    Assert.Contains("15/01/2026", html);
                    html = site.PostBack(page, html, new Dictionary<string, string>(query) { { "gvMaster$ctl02$cbSelectAll_item", "on" }, { "btnApproved", "x" } });
                    Assert.Contains("Update Successfully.", html);
                }
                DataTable row = Read("SELECT STATUS, APPROVED_BY FROM AUDITDTL_LORREVEX WHERE EMP_NO = 'APSITE1'");
                Assert.Equal("A", row.Rows[0]["STATUS"].ToString().Trim());
                Assert.Equal("ADMIN", row.Rows[0]["APPROVED_BY"].ToString().Trim());
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>
        /// Global Change: a field picked from the employee table's list (Alias Name) is set to the value typed for
        /// every employee of the query, each listed in the run's status. Every employee's alias is put back after.
        /// </summary>
        [Fact]
        public void GlobalChangePageSetsAFieldForTheEmployees()
        {
            const string c = "ctl00$cpGlobalChange$";
            const string page = "Utility/N_GlobalChange.aspx";
            Run("DELETE FROM EMPLOYEE WHERE EMP_NO = 'GCSITE1'",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, EMP_ALIAS) VALUES ('GCSITE1', 'GLOBAL CHANGE SITE TEST', '2020-01-06', 'DEMO', 'OLD')");
            DataTable aliases = Read("SELECT EMP_NO, EMP_ALIAS FROM EMPLOYEE WHERE EMP_NO <> 'GCSITE1'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.Get(page);
                    Assert.Contains("ALIAS NAME", html);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { c + "ddlTableName", "EMPLOYEE" }, { c + "txtField", "1" }, { c + "btnLoadDropDownByClient", "x" } });
                    html = site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { c + "ddlTableName", "EMPLOYEE" }, { c + "txtField", "1" }, { c + "txtValue", "GC NEW" },
                        { "__EVENTTARGET", c + "pbProcessStatus" }, { "__EVENTARGUMENT", "" },
                    });
                    Assert.Contains("Process start...", html);
                    Assert.Contains("GCSITE1 - GLOBAL CHANGE SITE TEST", html);
                }
                Assert.Equal("GC NEW", Read("SELECT EMP_ALIAS FROM EMPLOYEE WHERE EMP_NO = 'GCSITE1'").Rows[0][0].ToString().Trim());
            }
            finally
            {
                var restore = new List<string> { "DELETE FROM EMPLOYEE WHERE EMP_NO = 'GCSITE1'", "DELETE FROM AUDITMAIN WHERE EMP_NO = 'GCSITE1'" };
                foreach (DataRow r in aliases.Rows)
                    restore.Add("UPDATE EMPLOYEE SET EMP_ALIAS = " + (r["EMP_ALIAS"] == DBNull.Value ? "NULL" : "'" + r["EMP_ALIAS"].ToString().Replace("'", "''") + "'") +
                        " WHERE EMP_NO = '" + r["EMP_NO"].ToString().Replace("'", "''") + "' AND EMP_ALIAS = 'GC NEW'");
                Run(restore.ToArray());
            }
        }

        /// <summary>
        /// Lock Period: the period picked in the list shows the company's lock row; saving it with its lock box
        /// ticked locks the period, saving it unticked opens it again.
        /// </summary>
        [Fact]
        public void LockPeriodPageLocksAndOpensAPeriod()
        {
            Func<string> lockOf = () => Read("SELECT LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE = 'DEMO' AND COUNTRY = 'SINGAPORE' AND LOCKPERIOD = '202612'").Rows[0][0].ToString();
            object kept = Read("SELECT LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE = 'DEMO' AND COUNTRY = 'SINGAPORE' AND LOCKPERIOD = '202612'").Rows[0][0];
            using (var site = new WebSite())
            {
                site.SignIn();
                try
                {
                    string page = site.PostBack("Payroll/lockperiod.aspx", site.Get("Payroll/lockperiod.aspx"),
                        new Dictionary<string, string> { { "__EVENTTARGET", "ddlYear" }, { "ddlYear", "202612" } });
                    Assert.Contains(">202612<", page);
                    page = site.PostBack("Payroll/lockperiod.aspx", page,
                        new Dictionary<string, string> { { "ddlYear", "202612" }, { "gvLockPeriod$ctl02$chkLock", "on" }, { "btnSaveLock", "btnSaveLock" } });
                    Assert.Contains("Data Saved Successfully!", page);
                    Assert.Equal("True", lockOf());

                    site.PostBack("Payroll/lockperiod.aspx", page, new Dictionary<string, string> { { "ddlYear", "202612" }, { "btnSaveLock", "btnSaveLock" } });
                    Assert.Equal("False", lockOf());
                }
                finally
                {
                    Run(new Dictionary<string, object> { { "@L", kept } }, "UPDATE COMPANIES_COUNTRIES_LOCK SET LOCK = @L WHERE COMPANY_CODE = 'DEMO' AND COUNTRY = 'SINGAPORE' AND LOCKPERIOD = '202612'");
                }
            }
        }

        /// <summary>
        /// TORMENEX pay history exception report: the index page's preview lists, for the periods and employees
        /// picked, the employees hired in those periods who have no pay history yet, in the report's viewer.
        /// </summary>
        [Fact]
        public void PayhistoryExceptionReportListsTheNewHireWithoutPay()
        {
            Run("DELETE FROM EMPLOYEE WHERE EMP_NO = 'PXSITE1'",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE) VALUES ('PXSITE1', 'EXCEPTION SITE TEST', '2026-01-15', 'DEMO', 'DEMO')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string index = site.Get("Lorrerex/velteRia/ePayroll/TORMENEX/PayhistoryExceptionIndex.aspx");
                    string report = site.PostBack("Lorrerex/velteRia/ePayroll/TORMENEX/PayhistoryExceptionIndex.aspx", index, new Dictionary<string, string>
                    {
                        { "ddlPeriodFrom", "202601" }, { "ddlPeriodTo", "202601" }, { "ddlFromEmployee", "PXSITE1" }, { "ddlToEmployee", "PXSITE1" }, { "btnPreview", "btnPreview" },
                    });
                    string text = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(report, "<[^>]*>", " "), "\\s+", " ");
                    Assert.True(text.Contains("PXSITE1 EXCEPTION SITE TEST"), report);
                }
            }
            finally
            {
                Run("DELETE FROM EMPLOYEE WHERE EMP_NO = 'PXSITE1'");
            }
        }

        /// <summary>
        /// Transfer Claim (standard): the page's cycle list offers the pay cycles; its run (the progress bar's task)
        /// pays the employee's approved claim for the period and cycle picked as an allowance under the claim's pay
        /// code, and stamps the claim as transferred in that period and cycle.
        /// </summary>
        [Fact]
        public void TransferClaimPagePaysTheApprovedClaim()
        {
            string[] remove = Array.ConvertAll(RemovePayRunEmployee, s => s.Replace("PRSITE1", "TCSITE1"));
            Run(remove);
            // The claims' cut-off is the end date of the EAPP pay group's period.
            bool addCutOff = Read("SELECT PERIOD FROM PGRP_TRX WHERE PAY_GROUP = 'EAPP' AND PERIOD = '202601'").Rows.Count == 0;
            if (addCutOff)
                Run("INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE) VALUES ('EAPP', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31')");
            Run("DELETE FROM MEDICAL WHERE EMPCODE = 'TCSITE1'",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('TCSITE1', 'CLAIM TRANSFER SITE TEST', '1991-05-10', '2020-01-06', 'TCSITE1', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('TCSITE1', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('TCSITE1', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('TCSITE1', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('TCSITE1', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO MEDICAL (EMPCODE, MEDICAL_CODE, MEDICAL_DATE, CLAIM_AMOUNT, CLAIM_APPROVED, EMPLOYER_AMOUNT, EMPLOYEE_AMOUNT, TRANSFER_TO_PAYROLL, ALLW_DED_CODE, IS_ALLOWANCE, IS_DEDUCT, APPROVED_DATE, CURRENCY_CODE, DAYALLOW, OTTYPE, OTTYPE1) " +
                "VALUES ('TCSITE1', 'MED', '2026-01-10', 120, 1, 120, 0, 0, 'BONU', 1, 0, '2026-01-10', '', '', 0, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string page = site.Get("Payroll/TransferClaimStandard.aspx");
                    Assert.Contains("value=\"E\" checked=\"checked\"", page);

                    string result = site.PostBack("Payroll/TransferClaimStandard.aspx", page, new Dictionary<string, string>
                    {
                        { "rbList", "E" }, { "__EVENTTARGET", "pbProcessStatus" }, { "__EVENTARGUMENT", "" },
                    });
                    Assert.Contains("Data validation process completed", result);
                }

                DataTable pay = Read("SELECT PAYCODE, TRANSTYPE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'TCSITE1' AND PERIOD = '202601' AND CYCLE = 'E' AND PAYCODE = 'BONU'");
                Assert.Equal(120d, System.Convert.ToDouble(pay.Rows[0]["AMT_EE"]));
                DataTable claim = Read("SELECT TRANSFER_TO_PAYROLL, PERIOD_TO_TRANSFER, CYCLE FROM MEDICAL WHERE EMPCODE = 'TCSITE1'");
                Assert.Equal("202601", claim.Rows[0]["PERIOD_TO_TRANSFER"].ToString().Trim());
                Assert.Equal("E", claim.Rows[0]["CYCLE"].ToString().Trim());
            }
            finally
            {
                Run(remove);
                Run("DELETE FROM MEDICAL WHERE EMPCODE = 'TCSITE1'");
                if (addCutOff)
                    Run("DELETE FROM PGRP_TRX WHERE PAY_GROUP = 'EAPP' AND PERIOD = '202601'");
            }
        }

        /// <summary>
        /// EMS change approval (LORREVEX/PayMaster_Approval on the approval master): the query lists the pending employee
        /// master change of the picked employee and department with its audit date, its status and the link to the
        /// employee master's page of that change.
        /// </summary>
        [Fact]
        public void EmsApprovalPageListsAnEmployeesPendingChange()
        {
            string[] cleanup =
            {
                "DELETE FROM AUDITDTL_LORREVEX WHERE EMP_NO = 'EASITE1'", "DELETE FROM AUDITMAIN WHERE EMP_NO = 'EASITE1'", "DELETE FROM EMPSERV WHERE EMP_NO = 'EASITE1'",
                "DELETE FROM EMPLOYEE WHERE EMP_NO = 'EASITE1'", "DELETE FROM CODE WHERE CODE = 'EADEPT1' AND CATEGORY = 'DEP'",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('EADEPT1', 'Approval master site dept', 'DEP', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, COMPANYCODE, COMPANY_CODE, DEPARTMENT_CODE) VALUES ('EASITE1', 'EMS APPROVAL SITE TEST', '2020-01-06', 'DEMO', 'DEMO', 'EADEPT1')",
                "INSERT INTO EMPSERV (EMP_NO, PERIOD, COMPANY, DEPARTMENT) VALUES ('EASITE1', '202601', 'DEMO', 'EADEPT1')",
                "INSERT INTO AUDITMAIN (TRANSTAMP, TABLENAME, FIELDNAME, NEW_VALUE, OLD_VALUE, USERID, EMP_NO, OP, OP_DESC, PERIOD, CYCLE) " +
                "VALUES ('2026-01-15 10:20:00', 'EMPLOYEE', 'EMP_NAME', 'EMS APPROVAL SITE TEST', 'X', 'ADMIN', 'EASITE1', 'UPDATE', 'UPDATE EMS-DETAILS', '202601', 'E')");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    const string page = "LORREVEX/PayMaster_Approval.aspx";
                    var query = new Dictionary<string, string>
                    {
                        { "ctl00$ddlFromEmployee", "EASITE1" }, { "ctl00$ddlToEmployee", "EASITE1" }, { "ctl00$ddlDeptFrom", "EADEPT1" }, { "ctl00$ddlDeptTo", "EADEPT1" }, { "ctl00$ddlStatus", "P" },
                    };
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string>(query) { { "ctl00$btnQuery", "x" } });
                    Assert.Contains("2026-01-15 10:20:00", html);
                    Assert.Contains("N_EMSDetails.aspx?approval_emp_no=EASITE1", html);
                    Assert.Contains("<span id=\"ctl00_gvApproval_ctl02_lblStatus_0\">P</span>", html);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>
        /// Selvonex's pre-payroll data (Customization/SelvonexPayroll): the list page shows an employee's line of the
        /// login period, its Edit opens the line on the edit page, whose save stores the new quantity, rate and amount;
        /// the list's Delete removes the line.
        /// </summary>
        [Fact]
        public void PrePayrollModifyPagesEditAndDeleteAnEmployeesLine()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            string emp = "SV" + id;
            string[] cleanup =
            {
                "DELETE FROM P_HTRX_PRE WHERE EMPNO = '" + emp + "'", "DELETE FROM EMPLOYEE WHERE EMP_NO = '" + emp + "'",
                "DELETE FROM CODE WHERE CODE IN ('D" + id + "', 'C" + id + "', 'R" + id + "')",
            };
            Run(cleanup);
            Run("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE) VALUES ('D" + id + "', 'Pre Dept', 'DEP', 1), ('C" + id + "', 'Pre Centre', 'CST', 1), ('R" + id + "', 'Pre Currency', 'CUR', 1)",
                "INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, HIRED_DATE, DEPARTMENT_CODE, COST_CENTRE_CODE, FCURR_CODE, COMPANY_CODE, COMPANYCODE) VALUES ('" + emp + "', 'PRE PAYROLL TEST', '2020-01-01', 'D" + id + "', 'C" + id + "', 'R" + id + "', 'DEMO', 'DEMO')",
                "INSERT INTO P_HTRX_PRE (EMPNO, PERIOD, PAYCODE, DEPARTMENT, COSTCENTRE, QTY, RATE, AMT, CURRENCY, STARTDATE, ENDDATE) VALUES ('" + emp + "', '202601', 'BASIC', 'D" + id + "', 'C" + id + "', 2, 50, 100, 'R" + id + "', '2026-01-01', '2026-01-31')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string list = "Customization/SelvonexPayroll/ModifyList.aspx";
                    string page = site.PostBack(list, site.Get(list), new Dictionary<string, string> { { "ddlEmpNo", emp }, { "__EVENTTARGET", "ddlEmpNo" }, { "__EVENTARGUMENT", "" } });
                    Assert.Contains("D" + id, page);

                    // Edit of the line redirects to the edit page with it.
                    string edit = site.PostBack(list, page, new Dictionary<string, string> { { "ddlEmpNo", emp }, { "__EVENTTARGET", "gvRecords" }, { "__EVENTARGUMENT", "Edit$0" } });
                    Assert.Contains("ModifyEdit", edit);
                    Assert.Contains("value=\"100\"", edit);
                    long lineId = Convert.ToInt64(Read("SELECT ID FROM P_HTRX_PRE WHERE EMPNO = '" + emp + "'").Rows[0]["ID"]);
                    string saved = site.PostBack("Customization/SelvonexPayroll/ModifyEdit.aspx?id=" + lineId, edit, new Dictionary<string, string>
                    {
                        { "txtId", lineId.ToString() }, { "txtEmpNo", emp }, { "txtEmpName", "PRE PAYROLL TEST" }, { "txtPeriod", "202601" },
                        { "ddlPayCode", "BASIC" }, { "ddlDepartment", "D" + id }, { "ddlCostCentre", "C" + id }, { "ddlCurr", "R" + id },
                        { "txtStartDate", "2026-01-01" }, { "txtEndDate", "2026-01-31" }, { "txtQty", "3" }, { "txtRate", "60" }, { "txtAmt", "180" },
                        { "btnSave", "btnSave" },
                    });
                    Assert.Contains("Record saved successfully.", saved);
                    DataTable line = Read("SELECT QTY, RATE, AMT FROM P_HTRX_PRE WHERE EMPNO = '" + emp + "'");
                    Assert.Equal(1, line.Rows.Count);
                    Assert.Equal(3d, Convert.ToDouble(line.Rows[0]["QTY"]));
                    Assert.Equal(180d, Convert.ToDouble(line.Rows[0]["AMT"]));

                    page = site.PostBack(list, site.Get(list), new Dictionary<string, string> { { "ddlEmpNo", emp }, { "__EVENTTARGET", "ddlEmpNo" }, { "__EVENTARGUMENT", "" } });
                    string deleted = site.PostBack(list, page, new Dictionary<string, string> { { "ddlEmpNo", emp }, { "__EVENTTARGET", "gvRecords" }, { "__EVENTARGUMENT", "Delete$0" } });
                    Assert.Contains("Data deleted successfully!", deleted);
                    Assert.Equal(0, Read("SELECT ID FROM P_HTRX_PRE WHERE EMPNO = '" + emp + "'").Rows.Count);
                }
            }
            finally
            {
                Run(cleanup);
            }
        }

        /// <summary>
        /// Period listing (Customization/GaldalorSalaryApi/GaldalorPeriodListing): for a year with no periods its setup
        /// lists the twelve open periods of the year (sp_SetupPayPeriods); once the login period's salary export has run
        /// (state "P"), its lock marks the period locked (sp_LockUnlockPeriod) and writes the lock's audit
        /// (sp_UpsertAuditGALDALOR), which the audit page (GaldalorAudit) lists under its category and period.
        /// </summary>
        [Fact]
        public void PeriodListingPageSetsUpTheYearsPeriodsAndLocksTheRunPeriod()
        {
            const string page = "Customization/GaldalorSalaryApi/GaldalorPeriodListing.aspx";
            Run("DELETE FROM PERIOD_LISTING WHERE [YEAR] = '2026'");
            string lastAudit = Read("SELECT ISNULL(MAX(ID), 0) AS ID FROM AUDITGMS").Rows[0]["ID"].ToString();
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    string html = site.Get(page);
                    Assert.DoesNotContain(">202601<", html);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "ddlYear", "2026" }, { "btnSetupPeriods", "btnSetupPeriods" } });
                    Assert.Contains(">202601<", html);
                    Assert.Contains(">202612<", html);
                    Assert.Equal(12, Read("SELECT PERIOD FROM PERIOD_LISTING WHERE [YEAR] = '2026' AND LOCKED IS NULL").Rows.Count);

                    Run("UPDATE PERIOD_LISTING SET LOCKED = 'P' WHERE PERIOD = '202601'");
                    html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "ddlYear", "2026" }, { "btnLockPeriod", "btnLockPeriod" } });
                    Assert.Contains(">202601</td><td>L<", html);

                    const string audit = "Customization/GaldalorSalaryApi/GaldalorAudit.aspx";
                    html = site.PostBack(audit, site.Get(audit), new Dictionary<string, string> { { "ddlAuditPeriod", "202601" }, { "ddlAuditCategory", "E-PAYROLL" }, { "__EVENTTARGET", "ddlAuditCategory" } });
                    Assert.Contains(">LOCK PERIOD - EXPORT PAYROLL DETAILS</td><td>202601</td><td>E-PAYROLL<", html);
                }
                Assert.Equal(1, Read("SELECT ID FROM AUDITGMS WHERE ID > " + lastAudit + " AND USERID = 'ADMIN' AND OPERATION = 'LOCK PERIOD - EXPORT PAYROLL DETAILS' AND PERIOD = '202601' AND CATEGORY = 'E-PAYROLL'").Rows.Count);
                DataTable period = Read("SELECT LOCKED, USERID FROM PERIOD_LISTING WHERE PERIOD = '202601'");
                Assert.Equal("L", period.Rows[0]["LOCKED"].ToString().Trim());
                Assert.Equal("ADMIN", period.Rows[0]["USERID"].ToString().Trim());
            }
            finally
            {
                Run("DELETE FROM PERIOD_LISTING WHERE [YEAR] = '2026'", "DELETE FROM AUDITGMS WHERE ID > " + lastAudit);
            }
        }

        /// <summary>
        /// File Backup (Payroll/filebackup): its run (the progress bar's task) backs the company database up to DEMO.BAK
        /// beside the database's data file, and the page's next request sends that backup, which holds the database's tables.
        /// </summary>
        [Fact]
        public void FileBackupSendsTheCompanyDatabasesBackup()
        {
            const string page = "Payroll/filebackup.aspx";
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn());
                string html = site.Get(page);
                html = site.PostBack(page, html, new Dictionary<string, string> { { "__EVENTTARGET", "pbProcessBackup" }, { "__EVENTARGUMENT", "" } });
                string backup = System.Text.Encoding.ASCII.GetString(site.PostBackForFile(page, html, new Dictionary<string, string>()));
                Assert.Contains("CREATE TABLE public.employee", backup);
            }
        }

        /// <summary>
        /// Modify Pay Record: Next (a pager button, its command "next") moves from the period's first processed employee to
        /// the next one in the list.
        /// </summary>
        [Fact]
        public void ModifyPayRecordNextMovesToTheNextEmployee()
        {
            const string page = "Payroll/N_ModifyPayrecord.aspx";
            using (var site = new WebSite())
            {
                site.SignIn();
                string html = site.Get(page);
                Func<string, System.Text.RegularExpressions.Match> list = h => System.Text.RegularExpressions.Regex.Match(h, "(?s)<select name=\"ddlEmpNo\".*?</select>");
                var employees = System.Text.RegularExpressions.Regex.Matches(list(html).Value, "value=\"([^\"]+)\"");
                Assert.True(employees.Count >= 2, list(html).Value);
                html = site.PostBack(page, html, new Dictionary<string, string> { { "ddlEmpNo", employees[0].Groups[1].Value }, { "btnNext", "btnNext" } });
                Assert.Contains("selected=\"selected\" value=\"" + employees[1].Groups[1].Value + "\"", list(html).Value);
            }
        }

        /// <summary>
        /// Time Card Summary (AddOn/TimeCardReport): Export PDF, over the listed employees and departments and the
        /// login month, sends the report as a PDF.
        /// </summary>
        [Fact]
        public void TimeCardExportPdfSendsAPdf()
        {
            const string page = "AddOn/TimeCardReport.aspx";
            using (var site = new WebSite())
            {
                site.SignIn();
                string html = site.Get(page);
                Func<string, string[]> values = name => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(
                    System.Linq.Enumerable.Cast<System.Text.RegularExpressions.Match>(System.Text.RegularExpressions.Regex.Matches(
                        System.Text.RegularExpressions.Regex.Match(html, "(?s)<select name=\"" + name + "\".*?</select>").Value, "value=\"([^\"]*)\"")),
                    m => m.Groups[1].Value));
                string[] employees = values("ddlFromEmployee"), departments = values("ddlDepFrom");
                byte[] pdf = site.PostBackForFile(page, html, new Dictionary<string, string>
                {
                    { "ddlFromEmployee", employees[0] }, { "ddlToEmployee", employees[employees.Length - 1] },
                    { "ddlDepFrom", departments[0] }, { "ddlDepTo", departments[departments.Length - 1] },
                    { "txtStartDate", "01/01/2026" }, { "txtEndDate", "31/01/2026" }, { "ddlGroup", "DEP" },
                    { "ddlReport", "SUMMARY" }, { "ddlFilter", "ALL" }, { "ddlSortBy", "EMPLOYEENO" }, { "btnExportPDF", "btnExportPDF" },
                });
                Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, Math.Min(pdf.Length, 200)));
            }
        }

        /// <summary>
        /// Time card report (AddOn/TimeCardReport): the daily report exported as PDF is sorted by the chosen sort and
        /// date. Without the mend the PDF export set no sort and the daily sort failed ("Cannot find column").
        /// </summary>
        [Fact]
        public void TimeCardDailyExportPdfSendsAPdf()
        {
            const string page = "AddOn/TimeCardReport.aspx";
            using (var site = new WebSite())
            {
                site.SignIn();
                string html = site.Get(page);
                byte[] pdf = site.PostBackForFile(page, html, new Dictionary<string, string>
                {
                    { "txtStartDate", "01/01/2026" }, { "txtEndDate", "31/01/2026" }, { "ddlGroup", "DEP" },
                    { "ddlReport", "DAILY" }, { "ddlFilter", "ALL" }, { "ddlSortBy", "EMPLOYEENO" }, { "btnExportPDF", "btnExportPDF" },
                });
                Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, Math.Min(pdf.Length, 200)));
            }
        }

        /// <summary>
        /// GL Code Setup (GL/GLCodeSetup): a code added through the page is listed with its row's select box, and
        /// Delete with that box ticked removes it from GLCODE.
        /// </summary>
        [Fact]
        public void GLCodeSetupDeletesACodeItAdded()
        {
            const string page = "GL/GLCodeSetup.aspx";
            string code = "GD" + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string>
                    {
                        { "txtGLCODE", code }, { "txtDESC", "Delete " + code }, { "ddlGLTYPE", "B" }, { "txtSEQ", "3" }, { "btnAddGLCode", "btnAddGLCode" },
                    });
                    string id = Read("SELECT ID FROM GLCODE WHERE GLCODE = '" + code + "'").Rows[0][0].ToString();
                    Assert.Matches("name=\"chkIDelete\" value='" + id + "'", html);
                    html = site.PostBack(page, html, new Dictionary<string, string> { { "chkIDelete", id }, { "btnDelete", "btnDelete" } });
                    Assert.Contains("Records are deleted successfully!", html);
                }

                Assert.Equal(0, Read("SELECT ID FROM GLCODE WHERE GLCODE = '" + code + "'").Rows.Count);
            }
            finally
            {
                Run("DELETE FROM GLCODE WHERE GLCODE = '" + code + "'");
            }
        }

        /// <summary>
        /// MSO process (N_ProcessMso): Clear with the entitlement box left blank saves the form with the entitlement
        /// as 0 and shows it so, as a run does.
        /// </summary>
        [Fact]
        public void ProcessMsoClearTakesABlankEntitlementAsZero()
        {
            const string page = "Payroll/N_ProcessMso.aspx";
            DataTable kept = Read("SELECT Control, ControlValue FROM FormData WHERE FormName = 'MediSave' AND UserID = 'ADMIN'");
            try
            {
                using (var site = new WebSite())
                {
                    site.SignIn();
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string>
                    {
                        { "txtEntitlement", "" }, { "txtFromDate", "01/01/2026" }, { "txtToDate", "31/12/2026" }, { "btnClear", "btnClear" },
                    });
                    Assert.Contains("value=\"0\"", System.Text.RegularExpressions.Regex.Match(html, "<input[^>]*name=\"txtEntitlement\"[^>]*>").Value);
                }
            }
            finally
            {
                Run("DELETE FROM FormData WHERE FormName = 'MediSave' AND UserID = 'ADMIN'");
                foreach (DataRow row in kept.Rows)
                    Run(new Dictionary<string, object> { { "@C", row[0] }, { "@V", row[1] } }, "INSERT INTO FormData (Control, ControlValue, FormName, UserID) VALUES (@C, @V, 'MediSave', 'ADMIN')");
            }
        }

        /// <summary>
        /// Pay data entry (paydetail): an amount changed in the pay-item grid and recalculated stays at the new amount;
        /// the second phase of the recalculation does not write the amount as it was before the change.
        /// </summary>
        [Fact]
        public void PayDetailPageRecalculateKeepsAChangedAmount()
        {
            string[] remove = Array.ConvertAll(RemovePayRunEmployee, s => s.Replace("PRSITE1", "PDSITE3"));
            Run(remove);
            Run("INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, DOB, HIRED_DATE, PAY_GROUP, PAY_TYPE, FUND_LEVY, COMPANYCODE, BATCH_GROUP, DAY_WORK_PERWEEK, HRS_WORK_PERYEAR, DAYRATE_FMLR_CODE, NPLRATE_FMLR_CODE) " +
                "VALUES ('PDSITE3', 'PAY DETAIL RECALC SITE TEST', '1991-05-10', '2020-01-06', 'PDSITE3', 'MONTHLY', 'CLASS1', 'DEMO', 'DEFAULT', 5, 2288, 'DAYRATE', 'NPLRATE')",
                "INSERT INTO EMP_PROS (EMP_NO, CODE, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, OLD_SALARY, NEW_SALARY) VALUES ('PDSITE3', 'NEW', '2020-01-06', '2020-01-06', 0, 4000)",
                "INSERT INTO EMP_BNK (EMP_NO, BANK_ID, BANK_BRANCH, BANK_AC_NO, PERCENT_, AMOUNT, IS_DEFAULT) VALUES ('PDSITE3', '7171', '001', '0011234567', 100, 0, 'T')",
                "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES ('PDSITE3', '2026-01-01', 'W')",
                "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL) VALUES ('PDSITE3', '2026', '202601', '2026-01-01', '2026-01-15', '2026-01-31', 11, 11, 22)",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY, BATCH_GROUP) VALUES ('202601', 'E', 'PDSITE3', 'BASIC', 'WAGES', 4000, 0, 4000, 1, 'DEMO', 'DEFAULT')",
                "INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, RATE, FREQUENCY, COMPANY, BATCH_GROUP, NO, EXCHANGE_RATE, FAMOUNT_EE) VALUES ('202601', 'E', 'PDSITE3', 'BONU', 'ALLOW', 1000, 0, 1000, 1, 'DEMO', 'DEFAULT', 1, 1, 0)");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn());
                    const string page = "Payroll/paydetail.aspx";
                    string html = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "txtEmployee1", "PDSITE3" }, { "ddlPeriod1", "202601" }, { "btnHidden", "btnHidden" } });
                    Assert.Contains("value=\"BONU\" name=\"gridviewallowsingle$ctl03$txtCode\"", html);
                    site.PostBack(page, html, new Dictionary<string, string>
                    {
                        { "txtEmployee1", "PDSITE3" }, { "ddlPeriod1", "202601" }, { "gridviewallowsingle$ctl03$txtRate", "1500" }, { "gridviewallowsingle$ctl03$txtallowamount", "1500" }, { "btnRecalculate", "btnRecalculate" },
                    });
                }

                DataTable pay = Read("SELECT PAYCODE, AMT_EE FROM P_HTRX WHERE EMPCODE = 'PDSITE3' AND PERIOD = '202601' AND CYCLE = 'E'");
                Assert.Equal(1500d, System.Convert.ToDouble(pay.Select("PAYCODE = 'BONU'")[0]["AMT_EE"]));
            }
            finally
            {
                Run(remove);
            }
        }
    }
}
