namespace Lorrerex.eSolution.ePayroll.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.ePayroll.Core;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;

    internal partial class PaySlip : IReport
    {
        /// <summary>
        /// Builds the payslips of gParam's period, cycles and employees: PrepareData writes their lines
        /// (PAYSLIP, PAYSLIP_CYB, TMP_BANK_RPT, PAYSLIP_PAYMENTMODE), which are read back as dtPaySlipReport
        /// (with the summary lines dtPaySlipCYB) on dbconn and handed to the payslip layout with the message
        /// chosen (gParam.PrintEmpMessage/PrintGlobalMessage). With
        /// gParam.GeneratePaySlip each employee's payslip is also kept as a PDF in TPAYSLIP (period,
        /// CycleAlias, view date ExpiredDate), replacing the one kept before, for the e-mail and self-service
        /// pages. The caller owns the connection and the returned document.
        /// </summary>
        public ReportDocument GenerateReport(DbConnect dbconn)
        {
            DbConn = dbconn;
            XQuery = EPayrollSession.XQuery;
            UQuery = EMSGlobal.UserQuery();

            string year = gParam.sLockingPeriod.Substring(0, 4);
            string month = gParam.sLockingPeriod.Substring(4, 2);
            DateTime periodEnd = new DateTime(int.Parse(year), int.Parse(month), 1).AddMonths(1).AddDays(-1);
            int detailRecordsPerPage = 10;
            PrepareData(year, month, ref detailRecordsPerPage, periodEnd.ToString("yyyyMMdd"));
            if (gParam.PrintMidMth)
                MidMonthTable(DbConn, gParam);

            Dictionary<string, object> period = new Dictionary<string, object> { { "PERIOD", gParam.sLockingPeriod } };
            DataTable dtPaySlipReport = new DataTable();
            DbConn.FillTable("SELECT EMPLOYEE.EMP_NAME, PAYSLIP.* FROM PAYSLIP INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = PAYSLIP.EMP_NO " +
                "WHERE PAYSLIP.PERIOD = @PERIOD ORDER BY PAYSLIP.EMP_NO, PAYSLIP.ID", false, ref dtPaySlipReport, period);
            DataTable dtPaySlipCYB = new DataTable();
            DbConn.FillTable("SELECT USERID, PERIOD, EMP_NO, [DESC], CUR_AMT, YTD_AMT, BAL_AMT, ODR FROM PAYSLIP_CYB WHERE PERIOD = @PERIOD ORDER BY EMP_NO, USERID, ODR",
                false, ref dtPaySlipCYB, period);
            // The message chosen on the page: each employee's own (EMPLOYEE.MESSAGE1/2) or the payroll profile's
            // global one (PAYPARA1.PAY_MESSAGE1/2), one row per employee of the payslips; none without a choice.
            DataTable dtPayslipMessage = null;
            if (gParam.PrintEmpMessage || gParam.PrintGlobalMessage)
            {
                dtPayslipMessage = new DataTable();
                DbConn.FillTable(gParam.PrintEmpMessage
                    ? "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.MESSAGE1, EMPLOYEE.MESSAGE2 FROM PAYSLIP INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = PAYSLIP.EMP_NO WHERE PAYSLIP.PERIOD = @PERIOD ORDER BY EMPLOYEE.EMP_NO"
                    : "SELECT DISTINCT PAYSLIP.EMP_NO, PAYPARA1.PAY_MESSAGE1 AS MESSAGE1, PAYPARA1.PAY_MESSAGE2 AS MESSAGE2 FROM PAYSLIP INNER JOIN PAYPARA1 ON PAYPARA1.PROFILECODE = @PROFILE WHERE PAYSLIP.PERIOD = @PERIOD ORDER BY PAYSLIP.EMP_NO",
                    false, ref dtPayslipMessage, new Dictionary<string, object> { { "PERIOD", gParam.sLockingPeriod }, { "PROFILE", gParam.profilecode ?? string.Empty } });
                dtPayslipMessage.TableName = "dtPayslipMessage";
            }
            dtPaySlipReport.TableName = "dtPaySlipReport";
            dtPaySlipCYB.TableName = "dtPaySlipCYB";
            foreach (string name in new[] { "dtPaySlipReport", "dtPaySlipCYB" })
                if (DbConn.dbDataSet.Tables.Contains(name))
                    DbConn.dbDataSet.Tables.Remove(name);
            DbConn.dbDataSet.Tables.Add(dtPaySlipReport);
            DbConn.dbDataSet.Tables.Add(dtPaySlipCYB);

            ReportDocument rpt = NewPayslipDocument(dtPaySlipReport, dtPaySlipCYB, dtPayslipMessage);

            if (gParam.GeneratePaySlip)
            {
                DateTime viewDate;
                if (!DateTime.TryParseExact(gParam.ExpiredDate ?? string.Empty, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out viewDate))
                    viewDate = DateTime.Today;
                List<string> employees = new List<string>();
                foreach (DataRow row in dtPaySlipReport.Rows)
                {
                    string empNo = row["EMP_NO"].ToString().Trim();
                    if (!employees.Contains(empNo))
                        employees.Add(empNo);
                }
                foreach (string empNo in employees)
                {
                    DataView lines = new DataView(dtPaySlipReport, "EMP_NO = '" + empNo.Replace("'", "''") + "'", "", DataViewRowState.CurrentRows);
                    DataView summary = new DataView(dtPaySlipCYB, "EMP_NO = '" + empNo.Replace("'", "''") + "'", "", DataViewRowState.CurrentRows);
                    byte[] pdf;
                    DataTable message = dtPayslipMessage == null ? null : new DataView(dtPayslipMessage, "EMP_NO = '" + empNo.Replace("'", "''") + "'", "", DataViewRowState.CurrentRows).ToTable("dtPayslipMessage");
                    using (Stream stream = NewPayslipDocument(lines.ToTable("dtPaySlipReport"), summary.ToTable("dtPaySlipCYB"), message).ExportToStream(ExportFormatType.PortableDocFormat))
                    using (MemoryStream memory = new MemoryStream())
                    {
                        stream.CopyTo(memory);
                        pdf = memory.ToArray();
                    }
                    Dictionary<string, object> keep = new Dictionary<string, object>
                    {
                        { "EMPCODE", empNo }, { "PERIOD", gParam.sLockingPeriod }, { "CYCLE", gParam.CycleAlias },
                        { "TPAYSLIP", pdf }, { "USERID", string.IsNullOrEmpty(gParam.sUserId) ? EPayrollSession.sUserId : gParam.sUserId }, { "VIEW_DATE", viewDate },
                        { "COMPANYCODE", gParam.cCompany ?? string.Empty }
                    };
                    DbConn.ExecuteNonQuery("DELETE FROM TPAYSLIP WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE", false, keep);
                    DbConn.ExecuteNonQuery("INSERT INTO TPAYSLIP (EMPCODE, PERIOD, CYCLE, TPAYSLIP, USERID, VIEW_DATE, COMPANYCODE) " +
                        "VALUES (@EMPCODE, @PERIOD, @CYCLE, @TPAYSLIP, @USERID, @VIEW_DATE, @COMPANYCODE)", false, keep);
                }
            }
            return rpt;
        }

        /// <summary>The payslip layout (CRPaySlip) over the payslip lines, their summary lines and the message chosen (if any).</summary>
        private ReportDocument NewPayslipDocument(DataTable lines, DataTable summary, DataTable message)
        {
            ReportDocument rpt = new ReportDocument();
            rpt.Load("CRPaySlip.rpt");
            DataSet data = new DataSet();
            data.Tables.Add(lines.Copy());
            data.Tables.Add(summary.Copy());
            if (message != null)
                data.Tables.Add(message.Copy());
            rpt.SetDataSource(data);
            rpt.SetParameterValue("PERIOD", gParam.sLockingPeriod);
            rpt.SetParameterValue("PAYDATE", gParam.SValueDate ?? string.Empty);
            return rpt;
        }
    }
}
