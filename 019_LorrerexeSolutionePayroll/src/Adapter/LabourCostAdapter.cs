/*
 * Builds the labour cost report by running the LabourCostReport stored procedure with period,
 * range and company filters, then prices each returned row with rates from the Singapore pay
 * engine's report processing. The two sources are matched on EMP_NO. A row whose employee has no
 * rate row keeps the amounts the procedure returned. The holiday-hours input column is dropped
 * once pricing is done, and the table is returned with its edits accepted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class LabourCostAdapter
    {
        public DataTable LoadLabourCostReport(DbConnect dbconn, ReportUtility reportUtil,AccessTokenDB accesstokenDB)
        {
            Dictionary<string, object> ParamValues = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "PeriodFrom",    reportUtil.PeriodFrom },
                { dbconn.ParamSyntax + "PeriodTo",      reportUtil.PeriodTo },
                { dbconn.ParamSyntax + "EMPFROMTO",      reportUtil.EMPFROMTO },
                { dbconn.ParamSyntax + "DEPFROMTO",      reportUtil.DEPFROMTO },
                { dbconn.ParamSyntax + "CSTFROMTO",      reportUtil.CSTFROMTO },
                { dbconn.ParamSyntax + "DIVFROMTO",      reportUtil.DIVFROMTO },
                { dbconn.ParamSyntax + "SECFROMTO",      reportUtil.SECFROMTO },
                { dbconn.ParamSyntax + "CATFROMTO",      reportUtil.CATFROMTO },
                { dbconn.ParamSyntax + "OCUFROMTO",      reportUtil.OCUFROMTO },
                { dbconn.ParamSyntax + "COMPANY", reportUtil.Company }
            };
            // The timeout is set on the caller's connection and never restored, so later calls on
            // dbconn keep this value.
            dbconn.Timeout = 0;
            DataTable oDataTable = new DataTable();
            Boolean blnReturn = dbconn.ExecuteStoredProcedure("LabourCostReport", oDataTable, ParamValues);

            SingaporePayEngineBAL SingaporePayEngineBAL = new SingaporePayEngineBAL();
            FilterBy filterby = new FilterBy();
            filterby.EmpNo = reportUtil.EMPFROMTO;
            filterby.Period.Value = reportUtil.PERIODFROMTO;
            // Year is the first four characters of PERIODFROMTO, so a value shorter than four
            // characters throws ArgumentOutOfRangeException.
            filterby.Period.Year = reportUtil.PERIODFROMTO.Substring(0, 4);
            filterby.Period.sCycle = reportUtil.Cycle;
            filterby.Code = reportUtil.profilecode;

            // Only the first table of the pay engine result is used as the per-employee rate
            // lookup.
            DataTable oProfile= SingaporePayEngineBAL.ProcessForReport(filterby, accesstokenDB,dbconn).Tables[0];

            for (int i = 0; i < oDataTable.Rows.Count; i++)
            {
                DataRow dataRow = oDataTable.Rows[i];
                DataRow[] oP = oProfile.Select("EMP_NO = '" + dataRow["EMP_NO"]?.ToString() + "'");
                // Rows with no matching employee are skipped. Otherwise only the first match,
                // oP[0], supplies the rates.
                if (oP.Length == 0) continue;
                // For example, NOR_Hr 8 and HOURLY_RATE 12.5 give NOR_AMT 100; a DBNull in either
                // column makes Convert.ToDecimal throw.
                dataRow["NOR_AMT"] = Convert.ToDecimal(dataRow["NOR_Hr"]) * Convert.ToDecimal(oP[0]["HOURLY_RATE"]);
                dataRow["HOL_AMT"] = Convert.ToDecimal(dataRow["PRE_HRS1"]) * Convert.ToDecimal(oP[0]["OT20"]);
                dataRow["OT15_AMT"] = Convert.ToDecimal(dataRow["OT15"]) * Convert.ToDecimal(oP[0]["OT15"]);
                // The guard on NOR_Hr avoids dividing by zero: 8 hours at 12.5 gives 8*12.5/8 =
                // 12.5, while 0 or negative hours give 0.
                dataRow["NOR_RATE"] = Convert.ToDecimal(dataRow["NOR_Hr"]) > 0 ? Convert.ToDecimal(dataRow["NOR_Hr"]) * Convert.ToDecimal(oP[0]["HOURLY_RATE"]) / Convert.ToDecimal(dataRow["NOR_Hr"]) : 0;
            }

            // PRE_HRS1 is still read inside the loop, so it can only be removed after pricing;
            // AcceptChanges then marks all rows Unchanged.
            oDataTable.Columns.Remove("PRE_HRS1");
            oDataTable.AcceptChanges();

            return oDataTable;
        }
    }
}
