/*
 * Builds the working-hour report dataset for one payroll period by loading per-employee, per-day
 * detail rows and pricing the hours on each row. The detail query runs first, and its distinct
 * employee numbers are joined into reportUtil.EMPFROMTO. That list filters a pay engine run
 * (ProcessForReport), whose per-employee rates (hourly, basic, OT10, OT15, RD10, RE20) are
 * multiplied into each row. Leave amounts are merged for every report name except
 * WorkingHourAudit, and recurrent amounts only for WorkingHour_Summary, which also swaps the
 * detail table for a per-employee summary and adds a department head-count table. All database
 * calls share the zo field, opened here when null and closed and cleared in the finally block, and
 * a step trail in logBuilder is logged if anything throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.ServiceModel;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL: BaseBAL, IReportBAL
    {
        #region [Working Hour Based On Employee]
        /// <summary>
        /// Returns a DataSet whose "Result" table holds either the detail rows or, for
        /// WorkingHour_Summary, one summary row per employee and LON_IDN, plus a "DEP_EMPCOUNT"
        /// table in that case.
        /// </summary>
        public DataSet LoadWorkingHour(ReportUtility reportUtil, Query query, AccessTokenDB accesstoken)
        {
            // Initialize DB Connection
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet dsReturn = new DataSet();
            PHtrxDAL phDAL = new PHtrxDAL();
            StringBuilder logBuilder = new StringBuilder();

            LorrevexDAL lorrevexDal = new LorrevexDAL();

            try
            {
                // Opening only when zo is null means every DAL call below receives the same
                // connection; the finally block nulls zo, so the next call opens a new one.
                if (zo == null)
                {
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                }

                zo.Timeout = 0;
                //load working hour report
                DataTable dtDetail = phDAL.LoadWorkingHoursReport(reportUtil, query, zo);

                DataTable dtEmp = new DataTable();
                DataTable dtAmt = new DataTable();
                DataTable dtDepartment = new DataTable();
                DataTable dtLORREVEX = new DataTable();
                DataTable dtDep = new DataTable();
                DataTable dtLocAllwRate = new DataTable();

                IEnumerable<EmpRecurrentAmt> recurRep = null;
                string leaveQuery = string.Empty;
                string recurQuery = string.Empty;

                if (dtDetail.Rows.Count > 0)
                {
                    // Distinct EMP_NO values only, with the other columns dropped, so an employee
                    // with many daily rows appears once in the list built next.
                    dtEmp = new DataView(dtDetail).ToTable(true, new string[] { "EMP_NO" });

                    for (int iEmp = 0; iEmp < dtEmp.Rows.Count; iEmp++)
                    {
                        // Joins the numbers with "','" between them and no outer quotes, so E1, E2
                        // and E3 give E1','E2','E3. The first number is appended to whatever
                        // EMPFROMTO already held, and the last two branches do the same thing.
                        if(iEmp == 0) reportUtil.EMPFROMTO = reportUtil.EMPFROMTO + dtEmp.Rows[iEmp]["EMP_NO"].ToString().Trim();
                        else if (iEmp == dtEmp.Rows.Count - 1) reportUtil.EMPFROMTO = reportUtil.EMPFROMTO + "','" + dtEmp.Rows[iEmp]["EMP_NO"].ToString().Trim();
                        else reportUtil.EMPFROMTO = reportUtil.EMPFROMTO + "','" + dtEmp.Rows[iEmp]["EMP_NO"].ToString().Trim();
                    }
                }
                // These lookup tables are loaded once, whether or not any detail rows came back,
                // and are searched in memory for each row in the loop.
                logBuilder.Append("\r\nGetting Location Allowance Rate and Department code");
                dtLocAllwRate = lorrevexDal.GetLocAllwRateLORREVEX(zo);
                dtDep = lorrevexDal.GetDepTableForWorkingHourReport(zo);

                // The four columns are added after the load, so the detail query must not already
                // return them; DataColumnCollection.Add throws DuplicateNameException on a
                // repeated name.
                dtDetail.Columns.Add("PH_ENCASH_AMT", typeof(decimal));
                dtDetail.Columns.Add("PH_ENCASH_RATE", typeof(decimal));
                dtDetail.Columns.Add("LOC_ALLW_AMT", typeof(decimal));
                dtDetail.Columns.Add("LOCATION_CATEGORY", typeof(string));

                logBuilder.Append("\r\nGetting Singapore Pay Engine data");
                SingaporePayEngineBAL bal = new SingaporePayEngineBAL();

                FilterBy filter = new FilterBy();
                filter.EmpNo = reportUtil.EMPFROMTO;
                filter.Period.Value = reportUtil.PERIODFROMTO;
                // PERIODFROMTO must have at least four characters, since its first four become the
                // Year; a shorter value makes Substring throw and lands in the catch block.
                filter.Period.Year = reportUtil.PERIODFROMTO.Substring(0, 4);
                filter.Period.sCycle = reportUtil.Cycle;
                filter.Code = reportUtil.profilecode; 

                // Only the first table of the engine result is used, and it is searched by EMP_NO
                // for each detail row; only the first match per employee is read as dr1[0].
                DataTable dtCal = bal.ProcessForReport(filter, accesstoken, zo).Tables[0]; 
                // For WorkingHourAudit, dtAmt stays an empty table and dr2 stays null. The check
                // further down tests the report name first, so dr2.Count is never read in that
                // case.
                if (reportUtil.ReportName != "WorkingHourAudit")
                {
                    logBuilder.Append("\r\nGetting Leave Amount data");
                    dtAmt = phDAL.GetLeaveAmount(reportUtil, query, zo);
                }

                if (reportUtil.ReportName == "WorkingHour_Summary")
                {
                    logBuilder.Append("\r\nGetting Recurrent Amount data");
                    dtLORREVEX = phDAL.LoadRecurrentReport(reportUtil, query, zo);

                    // Sums each employee's AMT values into a credit total (AMT >= 0) and a
                    // deduction total (AMT <= 0); a zero falls in both but adds nothing. Rows 50,
                    // 20 and -15 give AMT 70 and AMT_DED -15. The query is deferred, so it is
                    // grouped again each time the loop below filters recurRep.
                    recurRep =
                        (from row in dtLORREVEX.AsEnumerable()
                         group row by new
                         {
                             EMP_NO = row.Field<String>("EMP_NO"),
                         } into grp
                         select new EmpRecurrentAmt
                         {
                             EMP_NO = grp.Key.EMP_NO,
                             AMT = (grp.Where(a => a.Field<Double>("AMT") >= 0).Sum(a => Double.Parse(a["AMT"].ToString()))),
                             AMT_DED = (grp.Where(a => a.Field<Double>("AMT") <= 0).Sum(a => Double.Parse(a["AMT"].ToString())))
                         });
                }

                // Each detail row is one employee on one day (WDAY/DATE), and the amounts are
                // written back into the same row.
                for (int i = 0; i < dtDetail.Rows.Count; i++)
                {
                    DataRow dr = dtDetail.Rows[i];
                    String EMP_NO = dr["EMP_NO"].ToString().Trim();

                    logBuilder.Append("\r\nEmp No : " + dr["EMP_NO"].ToString() + " " + dr["WDAY"].ToString());
                    // Apostrophes are doubled because the value sits inside a quoted string
                    // literal in the RowFilter expression; an unescaped quote would break the
                    // filter syntax.
                    DataView drDepCode = new DataView(dtDep); drDepCode.RowFilter = "CODE = '" + dr["DEPARTMENT_CODE"].ToString().Trim().Replace("'", "''") + "'";
                    DataView dr1 = new DataView(dtCal); dr1.RowFilter = "EMP_NO = '" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'";
                    // The department's N2CLAIM value is the key into the location-allowance rates
                    // by CODE. If the department code has no match, drLocAllw is null and
                    // LOC_ALLW_AMT becomes 0.
                    var drLocAllw = !(drDepCode == null || drDepCode.Count <= 0) ? dtLocAllwRate.AsEnumerable().Where(drLocAllwRow => drLocAllwRow["CODE"].ToString().Trim() == drDepCode[0]["N2CLAIM"].ToString().Trim()) : null;

                    // DBNull.ToString() returns an empty string, so a NULL hours value counts as 0
                    // rather than making Convert.ToDecimal throw.
                    Decimal OT15 = dr["OT15"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["OT15"]);
                    Decimal NOR_HR = dr["NOR_HR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["NOR_HR"]);

                    logBuilder.Append("\r\nDone getting all selected data");

                    DataView dr2 = null;

                    if (drDepCode != null && drDepCode.Count > 0)
                    {
                        logBuilder.Append("\r\nSet location category data");
                        dr["LOCATION_CATEGORY"] = drDepCode[0]["N2CLAIM"].ToString().Trim();
                    }

                    logBuilder.Append("\r\nSet ph encashment rate data");
                    // This is one database call per detail row, not per employee, so an employee
                    // with 20 daily rows is looked up 20 times.
                    Double phEncashRate = lorrevexDal.GetPhEncashRate(EMP_NO, zo);
                    dr["PH_ENCASH_RATE"] = phEncashRate.ToString() != string.Empty ? Convert.ToDecimal(phEncashRate) : 0;

                    logBuilder.Append("\r\nSet ph encashment data");
                    // Hours are normal plus OT15: with rate 1.5, NOR_HR 8 and OT15 2, the amount
                    // is (2 + 8) * 1.5 = 15.
                    dr["PH_ENCASH_AMT"] = phEncashRate.ToString() != string.Empty ? ((OT15 + NOR_HR) * Convert.ToDecimal(phEncashRate)) : 0;

                    logBuilder.Append("\r\nSet location allowance data");
                    // N1CLAIM is the rate per hour over the same OT15 + NOR_HR base: N1CLAIM 2
                    // with 10 hours gives 20. A blank N1CLAIM or no matching rate row gives 0.
                    dr["LOC_ALLW_AMT"] = (drLocAllw != null && drLocAllw.Count() > 0 && !string.IsNullOrEmpty(drLocAllw.FirstOrDefault()["N1CLAIM"].ToString().Trim())) ? (Convert.ToDecimal(drLocAllw.FirstOrDefault()["N1CLAIM"]) * (OT15 + NOR_HR)) : 0;

                    if (reportUtil.ReportName != "WorkingHourAudit")
                    {
                        dr2 = new DataView(dtAmt);
                        dr2.RowFilter = "EMP_NO = '" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'";
                    }

                    // When the engine returned nothing for this employee, NOR_AMT, OT15_AMT,
                    // PH_AMT and DP_AMT keep the values from the detail query.
                    if (dr1 != null && dr1.Count > 0)
                    {
                        logBuilder.Append("\r\nSet engine data");
                        
                        // EMPLOYMENT_TYPE_CODE needs at least two characters, or Substring throws.
                        // Codes starting with "HR" are paid NOR_HR times HOURLY_RATE. The others
                        // derive an hourly rate from annual basic: BASIC 2600 gives 2600 * 12 /
                        // 2288 hours = 13.6363…, and 8 hours give 109.09. A blank HRS_WORK_PERYEAR
                        // gives a zero divisor, and decimal division by zero throws.
                        if (dr["EMPLOYMENT_TYPE_CODE"].ToString().Trim().Substring(0, 2) == "HR")
                            dr["NOR_AMT"] = Decimal.Round((NOR_HR * (dr1[0]["HOURLY_RATE"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr1[0]["HOURLY_RATE"]))), 2);
                        else
                            dr["NOR_AMT"] = Decimal.Round((NOR_HR * ((dr1[0]["BASIC"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr1[0]["BASIC"]) * 12) / (dr["HRS_WORK_PERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["HRS_WORK_PERYEAR"])))), 2);

                        // The product is rounded to 6 places first, then to 2 places away from
                        // zero: 3 hours at 10.835 gives 32.505, which becomes 32.51. Decimal.Round
                        // without a mode, as used for NOR_AMT, rounds halves to even and would
                        // give 32.50.
                        dr["OT15_AMT"] = Decimal.Round(Decimal.Round((OT15 * (dr1[0]["OT15"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr1[0]["OT15"]))), 6), 2, MidpointRounding.AwayFromZero);

                        // Public holiday pay is PH_HRS1 * OT10 plus PH_DAY1 * RD10, plus
                        // PH_IND_AMT when PH_IND is above 0. PH_HRS1 4 at 12.50, PH_DAY1 1 at 100
                        // and PH_IND_AMT 20 give 50 + 100 + 20 = 170.
                        dr["PH_AMT"] =
                            Decimal.Round(((dr["PH_HRS1"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["PH_HRS1"]) * (dr1[0]["OT10"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr1[0]["OT10"]))) + 
                            ((dr["PH_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["PH_DAY1"]) * (dr1[0]["RD10"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr1[0]["RD10"])))) +
                            (((dr["PH_IND"].ToString().Trim() != string.Empty && (Convert.ToDecimal(dr["PH_IND"]) > 0)) ? 
                                (dr["PH_IND_AMT"].ToString() == String.Empty ? 0 : Convert.ToDecimal(dr["PH_IND_AMT"])) : 0))), 2);

                        // Non-HR employees flagged with PH_IND exactly "1" get one more RD10 on
                        // top, so 170 above becomes 270. This reads RD10 directly, so it must not
                        // be blank here.
                        if (dr["PH_IND"].ToString().Trim() == "1" && dr["EMPLOYMENT_TYPE_CODE"].ToString().Trim().Substring(0, 2) != "HR")
                            dr["PH_AMT"] = Decimal.Round((Convert.ToDecimal(dr["PH_AMT"]) + Convert.ToDecimal(dr1[0]["RD10"])), 2);

                        // Same pattern as PH_AMT, with a third term DP_DAY2 * RE20. A blank hours
                        // value or a blank rate makes its term 0.
                        dr["DP_AMT"] = Decimal.Round((
                            (dr["DP_HRS1"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["DP_HRS1"]) * (dr1[0]["OT10"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr1[0]["OT10"]))) + 
                            (dr["DP_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["DP_DAY1"]) * (dr1[0]["RD10"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr1[0]["RD10"]))) + 
                            (dr["DP_DAY2"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["DP_DAY2"]) * (dr1[0]["RE20"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr1[0]["RE20"])))), 2);
                    }

                    if(reportUtil.ReportName != "WorkingHourAudit" && dr2.Count > 0)
                    {
                        if (dr2.Count > 0)
                        {
                            logBuilder.Append("\r\nSet leave data");
                            for (int iAmt = 0; iAmt < dr2.Count; iAmt++)
                            {
                                // Leave rows are matched to this detail row by the trimmed DATE
                                // text, so both sides must format the date the same way. If
                                // several leave rows share the date, the last one wins.
                                if (dr["DATE"].ToString().Trim() == dr2[iAmt]["DATE"].ToString().Trim())
                                {
                                    dr["LEV_AMT"] = Decimal.Round((dr2[iAmt]["LEV_AMT"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr2[iAmt]["LEV_AMT"])), 2);
                                    dr["LEV_AMT_DED"] = Decimal.Round((dr2[iAmt]["LEV_AMT_DED"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr2[iAmt]["LEV_AMT_DED"])), 2);
                                }
                            }
                        }
                        else dr["LEV_AMT"] = 0;
                    }

                    // recurRep is set only when the report name is WorkingHour_Summary, so this
                    // branch and the one above must test the same name.
                    if (reportUtil.ReportName == "WorkingHour_Summary")
                    {
                        logBuilder.Append("\r\nSet recurrent amount data");

                        string empNo = dr["EMP_NO"].ToString().Trim().Replace("'", "''");
                        // EMP_NO in recurRep comes straight from the data, while empNo has its
                        // apostrophes doubled, so the two match only for numbers without
                        // apostrophes.
                        var recRow = recurRep.Where(recur => recur.EMP_NO == empNo).FirstOrDefault();

                        if (recRow != null)
                        {
                            dr["RECUR_AMT"] = recRow.AMT;
                            dr["RECUR_AMT_DED"] = recRow.AMT_DED;
                        }
                    }
                }

                // For every report except WorkingHour_Summary, this detail table is the only table
                // returned.
                dtDetail.TableName = "Result";
                dsReturn.Tables.Add(dtDetail);

                if (reportUtil.ReportName == "WorkingHour_Summary")
                {
                    logBuilder.Append("\r\nSet summary data");
                    // One row per distinct employee and department pair. An employee seen under
                    // two department codes counts in both.
                    DataTable dtAddEmpCount = dtDetail.DefaultView.ToTable("EMPTABLE", true, "EMP_NO", "DEPARTMENT_CODE");

                    // Head count per department, ordered by code: E1 and E2 in D01 and E3 in D02
                    // give D01 = 2 and D02 = 1.
                    var query1 = from acsq in dtAddEmpCount.AsEnumerable()
                                 group acsq by acsq.Field<string>("DEPARTMENT_CODE") into department
                                 orderby department.Key
                                 select new { DEPARTMENT_CODE = department.Key, EMPLOYEECOUNT = department.Count() };


                    // The first grouping keys on every descriptive column, including RECUR_AMT and
                    // PH_ENCASH_RATE, and sums the hour and amount columns. An employee whose rows
                    // differ in any key column, such as LON_IDN, gets one summary row per distinct
                    // combination.
                    var query3 = (from row in dtDetail.AsEnumerable()
                                 group row by new
                                 {
                                     EMP_NO = row.Field<String>("EMP_NO"),
                                     EMP_NAME = row.Field<String>("EMP_NAME"),
                                     DEPARTMENT_CODE = row.Field<String>("DEPARTMENT_CODE"),
                                     OCCUPATION_CODE = row.Field<String>("OCCUPATION_CODE"),
                                     NEW_SALARY = row.Field<double>("NEW_SALARY"),
                                     LON_IDN = row.Field<String>("LON_IDN"),
                                     LON_STORE = row.Field<String>("LON_STORE"),
                                     RECUR_AMT = row.Field<decimal>("RECUR_AMT"),
                                     RECUR_AMT_DED = row.Field<decimal>("RECUR_AMT_DED"),
                                     WORKGROUP = row.Field<String>("WORKGROUP"),
                                     LOCATION_CATEGORY = row.Field<String>("LOCATION_CATEGORY"),
                                     PH_ENCASH_RATE = row.Field<decimal>("PH_ENCASH_RATE"),
                                 } into grp
                                 select new
                                 {
                                     grp.Key.EMP_NO,
                                     grp.Key.EMP_NAME,
                                     grp.Key.DEPARTMENT_CODE,
                                     grp.Key.OCCUPATION_CODE,
                                     grp.Key.NEW_SALARY,
                                     grp.Key.LON_IDN,
                                     grp.Key.LON_STORE,
                                     grp.Key.WORKGROUP,
                                     grp.Key.LOCATION_CATEGORY,
                                     grp.Key.PH_ENCASH_RATE,
                                     NOR_HR = (from acs in grp select acs.Field<double>("NOR_HR")).Sum(),
                                     NOR_AMT = (from acs in grp select acs.Field<decimal>("NOR_AMT")).Sum(),
                                     OT15 = (from acs in grp select acs.Field<double>("OT15")).Sum(),
                                     OT15_AMT = (from acs in grp select acs.Field<decimal>("OT15_AMT")).Sum(),
                                     PH_HRS1 = (from acs in grp select acs.Field<double>("PH_HRS1")).Sum(),
                                     PH_DAY1 = (from acs in grp select acs.Field<double>("PH_DAY1")).Sum(),
                                     PH_AMT = (from acs in grp select acs.Field<decimal>("PH_AMT")).Sum(),
                                     DP_HRS1 = (from acs in grp select acs.Field<double>("DP_HRS1")).Sum(),
                                     DP_AMT = (from acs in grp select acs.Field<decimal>("DP_AMT")).Sum(),
                                     SUB1_AMT = (from acs in grp select acs.Field<double>("SUB1_AMT")).Sum(),
                                     SUB2_AMT = (from acs in grp select acs.Field<double>("SUB2_AMT")).Sum(),
                                     D1 = (from acs in grp select acs.Field<double>("D1")).Sum(),
                                     D2 = (from acs in grp select acs.Field<double>("D2")).Sum(),
                                     D3 = (from acs in grp select acs.Field<double>("D3")).Sum(),
                                     D4 = (from acs in grp select acs.Field<double>("D4")).Sum(),
                                     D5 = (from acs in grp select acs.Field<double>("D5")).Sum(),
                                     D6 = (from acs in grp select acs.Field<double>("D6")).Sum(),
                                     D7 = (from acs in grp select acs.Field<double>("D7")).Sum(),
                                     D8 = (from acs in grp select acs.Field<double>("D8")).Sum(),
                                     D9 = (from acs in grp select acs.Field<double>("D9")).Sum(),
                                     D10 = (from acs in grp select acs.Field<double>("D10")).Sum(),
                                     D11 = (from acs in grp select acs.Field<double>("D11")).Sum(),
                                     D12 = (from acs in grp select acs.Field<double>("D12")).Sum(),
                                     D13 = (from acs in grp select acs.Field<double>("D13")).Sum(),
                                     D14 = (from acs in grp select acs.Field<double>("D14")).Sum(),
                                     D15 = (from acs in grp select acs.Field<double>("D15")).Sum(),
                                     D16 = (from acs in grp select acs.Field<double>("D16")).Sum(),
                                     D17 = (from acs in grp select acs.Field<double>("D17")).Sum(),
                                     D18 = (from acs in grp select acs.Field<double>("D18")).Sum(),
                                     PK_PH1_AMT = (from acs in grp select acs.Field<double>("PK_PH1_AMT")).Sum(),
                                     PK_PH2_AMT = (from acs in grp select acs.Field<double>("PK_PH2_AMT")).Sum(),
                                     PK_PH3_AMT = (from acs in grp select acs.Field<double>("PK_PH3_AMT")).Sum(),
                                     PK_PH1_HR = (from acs in grp select acs.Field<double>("PK_PH1_HR")).Sum(),
                                     PK_PH2_HR = (from acs in grp select acs.Field<double>("PK_PH2_HR")).Sum(),
                                     PK_PH3_HR = (from acs in grp select acs.Field<double>("PK_PH3_HR")).Sum(),
                                     LEV_AMT = (from acs in grp select acs.Field<Decimal>("LEV_AMT")).Sum(),
                                     LEV_AMT_DED = (from acs in grp select acs.Field<Decimal>("LEV_AMT_DED")).Sum(),
                                     PH_ENCASH_AMT = (from acs in grp select acs.Field<Decimal>("PH_ENCASH_AMT")).Sum(),
                                     LOC_ALLW_AMT = (from acs in grp select acs.Field<Decimal>("LOC_ALLW_AMT")).Sum(),
                                     grp.Key.RECUR_AMT,
                                     grp.Key.RECUR_AMT_DED
                                 }
                        into g2
                                 group g2 by g2.EMP_NO into rr
                                 select rr.OrderByDescending(r => r.LON_IDN).Select((r, i) => new
                                 {
                                     NO = i + 1,
                                     r.EMP_NO,
                                     r.EMP_NAME,
                                     r.DEPARTMENT_CODE,
                                     r.OCCUPATION_CODE,
                                     r.NEW_SALARY,
                                     r.LON_IDN,
                                     r.LON_STORE,
                                     r.WORKGROUP,
                                     r.LOCATION_CATEGORY,
                                     r.PH_ENCASH_AMT,
                                     r.PH_ENCASH_RATE,
                                     r.LOC_ALLW_AMT,
                                     r.NOR_HR,
                                     r.NOR_AMT,
                                     r.OT15,
                                     r.OT15_AMT,
                                     r.PH_HRS1,
                                     r.PH_DAY1,
                                     r.PH_AMT,
                                     r.DP_HRS1,
                                     r.DP_AMT,
                                     r.SUB1_AMT,
                                     r.SUB2_AMT,
                                     r.D1,
                                     r.D2,
                                     r.D3,
                                     r.D4,
                                     r.D5,
                                     r.D6,
                                     r.D7,
                                     r.D8,
                                     r.D9,
                                     r.D10,
                                     r.D11,
                                     r.D12,
                                     r.D13,
                                     r.D14,
                                     r.D15,
                                     r.D16,
                                     r.D17,
                                     r.D18,
                                     r.PK_PH1_AMT,
                                     r.PK_PH2_AMT,
                                     r.PK_PH3_AMT,
                                     r.PK_PH1_HR,
                                     r.PK_PH2_HR,
                                     r.PK_PH3_HR,
                                     r.LEV_AMT,
                                     r.LEV_AMT_DED,
                                     RECUR_AMT = i == 0 ? r.RECUR_AMT : 0,
                                     RECUR_AMT_DED = i == 0 ? r.RECUR_AMT_DED : 0
                                 })).SelectMany(r => r);

                    // Converted and added before the summary table, so DEP_EMPCOUNT comes before
                    // the summary "Result" in the returned DataSet.
                    DataTable query1result = CollectionHelper.ConvertTo(query1.ToList());
                    query1result.TableName = "DEP_EMPCOUNT";
                    dsReturn.Tables.Add(query1result);

                    DataTable accDsSummaryTable2 = ObjectModelCollectionHelper.ToDataTable(query3, "Result");

                    // The detail table added earlier has the same name, "Result", and a DataSet
                    // cannot hold two tables with one name, so the detail table is removed before
                    // the summary table is added.
                    if (dsReturn.Tables.Contains("Result")) dsReturn.Tables.Remove("Result");
                    dsReturn.Tables.Add(accDsSummaryTable2);
                }
            }
            catch (Exception ex)
            {
                // logBuilder records the last step reached and the employee and day being
                // processed, which places the failing row in the log.
                Log("\r\nLog detail before error : " + logBuilder.ToString(), ex);
                throw new Exception("Invalid Query." + ex.Message != null ? ex.Message : ". Please check DebugLog.txt for detail.");
            }
            finally
            {
                // This runs on success and on failure, so the connection never stays open after
                // the call. Setting zo to null makes the next call reopen it.
                zo.CloseConnection();
                zo = null;
            }

            return dsReturn;
        }
        #endregion
    }
}
