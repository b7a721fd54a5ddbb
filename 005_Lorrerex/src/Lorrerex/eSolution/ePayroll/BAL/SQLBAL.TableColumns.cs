/*
 * Builds labour cost report data and wraps simple SQL Server table and column lookups for the
 * payroll SQLBAL class. GetdtLabor loads labour rows and gathers supporting data: pay rates from
 * the Singapore pay engine, location allowance rates, department mappings and leave amounts. It
 * then adds computed money columns to every labour row. GetEmpList turns the rows' employee
 * numbers into the quoted list that the pay engine filter takes. dtTimesheetEmployeeJobCosting
 * runs a period-based stored procedure. The other public methods share the instance field zo: each
 * opens a connection only when zo is null and then closes and clears it, otherwise reusing the
 * caller's open connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL : BaseBAL, EpayrollServiceLibrary.ISQLBAL
    {
        /// <summary>
        /// Returns the labour rows with extra amount columns filled in per employee. It assumes zo
        /// already exists, because it closes it and reopens it with a SQL Server token built from
        /// accesstoken.
        /// </summary>
        private DataTable GetdtLabor(PDetail pdetail, AccessToken accesstoken)
        {
            DataTable dtLabor = new DataTable();
            DataTable DTLeaveAmount = new DataTable();
            this.zo.CloseConnection();
            DbToken token;
            token = MiscBAL.initsqlserverDbToken(accesstoken);
            this.zo.OpenConnection(token);
            this.zo.Timeout = 0;
            PHtrxDAL dalPHtrx = new PHtrxDAL();
            LorrevexDAL dalLorrevex = new LorrevexDAL();
            // The loaded labour rows drive everything below: their EMP_NO values build the pay
            // engine filter, and each row receives the computed amounts.
            dtLabor = dalPHtrx.LoadLaborMarketLORREVEX(pdetail, this.zo);
            ReportUtility util = new ReportUtility();
            Query que = new Query();
            que.XQuery = pdetail.Xquery.ToString().Trim();
            DataTable dtLocAllw = new DataTable();
            DataTable dtDepTable = new DataTable();
            string timeSheetFor = string.Empty;
            // Monthly (M) interface reports cover the whole PERIOD month, while other reports
            // cover only the single day in DateInput.
            if (pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY STORE (INTERFACE FILE-M)" || pdetail.PHeader.PHName.ToString().Trim() == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-M)")
            {
                util.PERIODFROMTO = pdetail.PHeader.PERIOD;
                // PERIOD is read as yyyyMM: the first four characters give the year and the next
                // two the month. The start is day 1 and the end is the month's last day from
                // DaysInMonth, for example day 29 for February in a leap year.
                util.startDate = Convert.ToDateTime(pdetail.PHeader.PERIOD.Substring(0, 4) + "-" + pdetail.PHeader.PERIOD.Substring(4, 2) + "-01");
                util.endDate = Convert.ToDateTime(pdetail.PHeader.PERIOD.Substring(0, 4) + "-" + pdetail.PHeader.PERIOD.Substring(4, 2) + "-" + DateTime.DaysInMonth(util.startDate.Year, util.startDate.Month).ToString());
                timeSheetFor = "E','M";
            }
            else
            {
                // Strips the dashes and then the last two characters, so a yyyy-MM-dd input
                // becomes yyyyMM. Start and end are both that same day.
                util.PERIODFROMTO = pdetail.DateInput.Replace("-", "").Remove(pdetail.DateInput.Replace("-", "").Length - 2);
                util.startDate = Convert.ToDateTime(pdetail.DateInput);
                util.endDate = Convert.ToDateTime(pdetail.DateInput);
                timeSheetFor = (util.startDate.Day <= 15 ? "M" : "E");
            }
            dtLocAllw = dalLorrevex.GetLocAllwRateLORREVEX(this.zo);
            dtDepTable = dalLorrevex.GetDepTableForWorkingHourReport(this.zo);
            // Leave amounts are read for the util date range set above, so this call must come
            // after the period branch.
            DTLeaveAmount = dalPHtrx.GetLeaveAmount(util, que, this.zo);

            SingaporePayEngineBAL BALsg = new SingaporePayEngineBAL();
            AccessTokenDB access = new AccessTokenDB();
            FilterBy filter = new FilterBy();
            // The employee list comes back already joined with "','", ready to sit inside a quoted
            // SQL list.
            filter.EmpNo = GetEmpList(dtLabor);
            filter.Period.Value = pdetail.PHeader.PERIOD;
            filter.Period.Year = pdetail.PHeader.PERIOD.Substring(0, 4);
            filter.Period.sCycle = "";
            filter.Code = "DEFAULT";
            access.Country = accesstoken.Country;
            access.Customize_Company = accesstoken.Customize_Company;
            // The first table supplies the per-employee HOURLY_RATE, BASIC, OT10, RD10 and OT15
            // values used in every amount below. Each processed labour row is expected to have a
            // matching EMP_NO here, since the code reads drSumAmt[0] without checking.
            DataTable dtSumAmt = BALsg.ProcessForReport(filter, access, this.zo).Tables[0];


            dtLabor.Columns.Add("N_AMT", typeof(double));
            dtLabor.Columns.Add("H_AMT", typeof(double));
            dtLabor.Columns.Add("OT15_AMT", typeof(double));
            dtLabor.Columns.Add("NOR_RATE", typeof(double));
            dtLabor.Columns.Add("O_N_AMT", typeof(double));
            dtLabor.Columns.Add("O_H_AMT", typeof(double));
            dtLabor.Columns.Add("O_OT15_AMT", typeof(double));
            dtLabor.Columns.Add("OT15WEEK_AMT", typeof(double));
            if (pdetail.PHeader.PHName != "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-D)" && !pdetail.PHeader.PHName.ToString().Trim().Equals("LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-M)"))
            {
                dtLabor.Columns.Add("I_N_AMT", typeof(double));
                dtLabor.Columns.Add("I_H_AMT", typeof(double));
                dtLabor.Columns.Add("I_OT15_AMT", typeof(double));
            }
            dtLabor.Columns.Add("N_LEAVE_AMT", typeof(double));

            foreach (DataRow dr in dtLabor.Rows)
            {
                string tdate = string.Empty;
                DateTime outputDate = DateTime.Now;
                // Daily (D) reports take the row date from DateInput as dd/MM/yyyy. If DateInput
                // is blank, outputDate stays DateTime.Now. If parsing fails, TryParse leaves
                // DateTime.MinValue.
                if (pdetail.PHeader.PHName == "LABOUR COST REPORT BY STORE (INTERFACE FILE-D)" || pdetail.PHeader.PHName == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-D)")
                {
                    if (pdetail.DateInput.ToString().Trim() != "")
                        DateTime.TryParse(pdetail.DateInput.ToString().Trim(), out outputDate);
                    tdate = outputDate.ToString("dd/MM/yyyy");
                }
                else
                    tdate = dr["TDATE"].ToString().Trim();
                // Rows with a blank EMP_NO are skipped, so their new amount columns stay DBNull.
                if (!string.IsNullOrEmpty(dr["EMP_NO"].ToString().Trim()))
                {
                    DataRow[] drSumAmt = dtSumAmt.Select("EMP_NO = '" + dr["EMP_NO"]?.ToString() + "'");
                    DataRow[] drLeaveAmt = DTLeaveAmount.Select("EMP_NO = '" + dr["EMP_NO"]?.ToString() + "'");

                    DataView drDepCode = new DataView(dtDepTable);
                    // Single quotes in the department code are doubled so the RowFilter string
                    // literal stays valid.
                    drDepCode.RowFilter = "CODE = '" + dr["DEPARTMENT_CODE"].ToString().Trim().Replace("'", "''") + "'";
                    // The department's N2CLAIM value selects the location allowance row whose CODE
                    // matches it. The result is null when either table is empty.
                    EnumerableRowCollection<DataRow> drLocAllwRow = ((drDepCode != null && drDepCode.Count > 0) && (dtLocAllw != null && dtLocAllw.Rows.Count > 0)) ? dtLocAllw.AsEnumerable().Where(row => row["CODE"].ToString().Trim() == drDepCode[0]["N2CLAIM"].ToString().Trim()) : null;
                    decimal otHrs15 = dr["N_OT15"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["N_OT15"].ToString().Trim());
                    decimal nmlHrs = dr["N_NM_HRS"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["N_NM_HRS"]);
                    double rate = dalLorrevex.GetPhEncashRate(dr["EMP_NO"].ToString().Trim(), zo);
                    // Encashment is (OT15 hours + normal hours) × rate. For example, 8 normal and
                    // 2 OT15 hours at rate 1.5 give 15.
                    decimal decEncash = rate.ToString() != string.Empty ? (otHrs15 + nmlHrs) * Convert.ToDecimal(rate) : 0;
                    // The flat allowance multiplies the matched row's N1CLAIM by the same hours.
                    // It is 0 when no row matches or N1CLAIM is blank.
                    decimal flatRate = (drLocAllwRow != null && drLocAllwRow.Count() > 0 && !string.IsNullOrEmpty(drLocAllwRow.FirstOrDefault()["N1CLAIM"].ToString().Trim())) ? Convert.ToDecimal(drLocAllwRow.FirstOrDefault()["N1CLAIM"]) * (otHrs15 + nmlHrs) : 0;
                    decimal incAmt = decEncash + flatRate;
                    // The increment is added to any existing N_INC_AMT, treating blank as 0, and
                    // the sum is rounded to 2 places.
                    dr["N_INC_AMT"] = decimal.Round((dr["N_INC_AMT"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["N_INC_AMT"])) + incAmt, 2);

                    // An EMPLOYMENT_TYPE_CODE beginning with "HR" marks hourly pay. Substring(0,
                    // 2) needs the code to have at least two characters.
                    if (dr["EMPLOYMENT_TYPE_CODE"].ToString().Trim().Substring(0, 2) == "HR")
                        dr["N_AMT"] = decimal.Round(nmlHrs * (drSumAmt[0]["HOURLY_RATE"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["HOURLY_RATE"])), 2);

                    else
                        dr["N_AMT"] = decimal.Round((nmlHrs * ((drSumAmt[0]["BASIC"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["BASIC"]) * 12) / (dr["HRS_WORK_PERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["HRS_WORK_PERYEAR"])))), 2);

                    // Holiday pay adds three parts: PH hours × OT10, PH_DAY1 × RD10, and
                    // N_PH_IND_AMT when N_PH_IND is above 0. Blank inputs count as 0.
                    dr["H_AMT"] = decimal.Round((dr["N_PH_HRS"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["N_PH_HRS"]) * (drSumAmt[0]["OT10"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["OT10"]))) + (dr["N_PH_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["N_PH_DAY1"]) * (drSumAmt[0]["RD10"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["RD10"]))) + (((dr["N_PH_IND"].ToString().Trim() != string.Empty) && Convert.ToDecimal(dr["N_PH_IND"]) > 0) ? (dr["N_PH_IND_AMT"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["N_PH_IND_AMT"])) : 0), 2);

                    // A salaried employee whose N_PH_IND is exactly "1" gets one more RD10 added
                    // on top of the holiday pay.
                    if (dr["N_PH_IND"].ToString().Trim() == "1" && dr["EMPLOYMENT_TYPE_CODE"].ToString().Trim().Substring(0, 2) != "HR")
                        dr["H_AMT"] = decimal.Round(Convert.ToDecimal(dr["H_AMT"]) + Convert.ToDecimal(drSumAmt[0]["RD10"]), 2);

                    dr["OT15_AMT"] = decimal.Round(otHrs15 * Convert.ToDecimal(drSumAmt[0]["OT15"]), 2);

                    // When normal hours are positive, hours × HOURLY_RATE / hours reduces to
                    // HOURLY_RATE rounded to 2 places. For example, 8 × 12.5 / 8 gives 12.50.
                    dr["NOR_RATE"] = (Convert.ToDecimal(dr["N_NM_HRS"]) > 0) ? decimal.Round((Convert.ToDecimal(dr["N_NM_HRS"]) * Convert.ToDecimal(drSumAmt[0]["HOURLY_RATE"])) / Convert.ToDecimal(dr["N_NM_HRS"]), 2) : 0;

                    // The O_ amounts repeat the normal, holiday and OT15 formulas above, using the
                    // O_ hour columns.
                    if (dr["EMPLOYMENT_TYPE_CODE"].ToString().Trim().Substring(0, 2) == "HR")
                        dr["O_N_AMT"] = decimal.Round(dr["O_NM_HRS"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["O_NM_HRS"]) * (drSumAmt[0]["HOURLY_RATE"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["HOURLY_RATE"])), 2);
                    else
                        dr["O_N_AMT"] = decimal.Round(dr["O_NM_HRS"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["O_NM_HRS"]) * ((drSumAmt[0]["BASIC"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["BASIC"]) * 12) / (dr["HRS_WORK_PERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["HRS_WORK_PERYEAR"]))), 2);

                    dr["O_H_AMT"] = decimal.Round((dr["O_PH_HRS"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["O_PH_HRS"]) * (drSumAmt[0]["OT10"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["OT10"]))) + (dr["O_PH_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["O_PH_DAY1"]) * (drSumAmt[0]["RD10"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["RD10"]))) + (((dr["O_PH_IND"].ToString().Trim() != string.Empty) && Convert.ToDecimal(dr["O_PH_IND"]) > 0) ? (dr["O_PH_IND_AMT"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["O_PH_IND_AMT"])) : 0), 2);

                    dr["O_OT15_AMT"] = decimal.Round((dr["O_OT15"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dr["O_OT15"].ToString().Trim())) * Convert.ToDecimal(drSumAmt[0]["OT15"]), 2);


                    if (pdetail.PHeader.PHName != "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-D)" && !pdetail.PHeader.PHName.ToString().Trim().Equals("LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-M)"))
                    {
                        // The I_ amounts use the same formulas again, with the I_ hour columns.
                        if (dr["EMPLOYMENT_TYPE_CODE"].ToString().Trim().Substring(0, 2) == "HR")
                            dr["I_N_AMT"] = decimal.Round(dr["I_NM_HRS"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["I_NM_HRS"]) * (drSumAmt[0]["HOURLY_RATE"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["HOURLY_RATE"])), 2);
                        else
                            dr["I_N_AMT"] = decimal.Round(dr["I_NM_HRS"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["I_NM_HRS"]) * ((drSumAmt[0]["BASIC"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["BASIC"]) * 12) / (dr["HRS_WORK_PERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["HRS_WORK_PERYEAR"]))), 2);

                        dr["I_H_AMT"] = decimal.Round((dr["I_PH_HRS"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["I_PH_HRS"]) * (drSumAmt[0]["OT10"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["OT10"]))) + (dr["I_PH_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["I_PH_DAY1"]) * (drSumAmt[0]["RD10"].ToString() == string.Empty ? 0 : Convert.ToDecimal(drSumAmt[0]["RD10"]))) + (((dr["I_PH_IND"].ToString().Trim() != string.Empty) && Convert.ToDecimal(dr["I_PH_IND"]) > 0) ? (dr["I_PH_IND_AMT"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["I_PH_IND_AMT"])) : 0), 2);

                        dr["I_OT15_AMT"] = decimal.Round((dr["I_OT15"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dr["I_OT15"].ToString().Trim())) * Convert.ToDecimal(drSumAmt[0]["OT15"]), 2);
                    }

                    // Weekly OT15 hours are priced at the same OT15 rate as the other overtime
                    // columns.
                    dr["OT15WEEK_AMT"] = decimal.Round((dr["OT15WEEK_HRS"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dr["OT15WEEK_HRS"].ToString().Trim())) * Convert.ToDecimal(drSumAmt[0]["OT15"]), 2);

                    // For the employee reports, O_DEPARTMENT_CODE is written back trimmed.
                    if (pdetail.PHeader.PHName == "LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-D)" || pdetail.PHeader.PHName.ToString().Trim().Equals("LABOUR COST REPORT BY EMPLOYEE (INTERFACE FILE-M)"))
                        dr["O_DEPARTMENT_CODE"] = dr["O_DEPARTMENT_CODE"].ToString().Trim();

                    // The loop goes through every leave row for this employee. On a date match,
                    // N_LEAVE_AMT is set to that row's LEV_AMT. On a non-match, a positive value
                    // already stored is kept and anything else becomes 0, so a later non-matching
                    // row does not wipe an earlier positive match.
                    if (drLeaveAmt.Length > 0)
                    {
                        for (int i = 0; i < drLeaveAmt.Length; i++)
                        {
                            if (tdate == drLeaveAmt[i]["Date"].ToString().Trim())
                            {
                                // The inner scan uses Contains on both the date and EMP_NO, so
                                // partial string matches also count. Each hit writes the same
                                // drLeaveAmt[i] amount.
                                foreach (DataRow slipproducts in DTLeaveAmount.Rows)
                                {
                                    if (tdate.Contains(slipproducts["DATE"].ToString().Trim())
                                    && dr["EMP_NO"].ToString().Trim().Contains(slipproducts["EMP_NO"].ToString().Trim()))
                                        dr["N_LEAVE_AMT"] = decimal.Round(Convert.ToDecimal(drLeaveAmt[i]["LEV_AMT"]), 2);
                                }

                            }
                            else
                            {
                                decimal parsedValue;
                                // A newly added column holds DBNull, which fails TryParse and so
                                // becomes 0.
                                if (decimal.TryParse(dr["N_LEAVE_AMT"].ToString(), out parsedValue) && parsedValue > 0)
                                    dr["N_LEAVE_AMT"] = decimal.Round(parsedValue, 2);
                                else
                                    dr["N_LEAVE_AMT"] = 0;
                            }
                        }
                    }
                    else
                        dr["N_LEAVE_AMT"] = 0;
                }
            }
            // Marks all the computed values as unchanged before the table is returned.
            dtLabor.AcceptChanges();
            return dtLabor;
        }

        /// <summary>
        /// Joins the distinct EMP_NO values with "','". For example, A1 and B2 become A1','B2, and
        /// the caller wraps the result in outer quotes. Distinct runs before Trim, so values that
        /// differ only in spaces appear twice.
        /// </summary>
        private string GetEmpList(DataTable dtLabor)
        {
            var valueList = dtLabor.AsEnumerable().Select(r => r.Field<string>("EMP_NO")).Distinct().ToArray();
            string sItemList = string.Empty;
            for (int i = 0; i < valueList.Length; i++)
            {
                sItemList += (i == (valueList.Length - 1)) ?
                    valueList[i].ToString().Trim() : valueList[i].ToString().Trim() + ",";
            }
            sItemList = sItemList.Replace(",", "','");
            return sItemList;
        }

        /// <summary>
        /// Reopens zo with the SQL Server token and runs the job-costing export procedure for
        /// PDetail's PERIOD, filling the returned table.
        /// </summary>
        private DataTable dtTimesheetEmployeeJobCosting(PDetail PDetail, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            this.zo.CloseConnection();
            this.zo.OpenConnection(token);
            this.zo.Timeout = 0;

            // The parameter name is prefixed with the connection's ParamSyntax to match the
            // procedure's PERIOD parameter.
            Dictionary<string, object> inputs = new Dictionary<string, object>()
                {
                    {this.zo.ParamSyntax + "PERIOD", PDetail.PHeader.PERIOD},
                };

            try
            {
                this.zo.ExecuteStoredProcedure("Export_Timesheet_Employee_Master_Job_Costing", dt, inputs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns a DataSet holding the one table that SQLDAL.LoadTable produces.
        /// </summary>
        public DataSet LoadTable(AccessToken accesstoken)
        {
            DbToken token;

            token = MiscBAL.initsqlserverDbToken(accesstoken);

            SQLDAL dalsql = new SQLDAL();
            bool bInitConnection = false;
            DataSet ds = new DataSet();
            try
            {
                // A connection opened here is owned by this call and is closed and nulled in
                // finally. A zo that already exists belongs to the caller and is left open.
                if (zo == null)
                {
                    bInitConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }

                ds.Tables.Add(dalsql.LoadTable(this.zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bInitConnection)
                {
                    this.zo.CloseConnection();
                    zo = null;
                }
                dalsql = null;
            }
            return ds;
        }

        /// <summary>
        /// Wraps SQLDAL.LoadColumn's table for tablename in a DataSet, using the same connection
        /// ownership as LoadTable.
        /// </summary>
        public DataSet LoadColumn(string tablename, AccessToken accesstoken)
        {
            DbToken token;

            token = MiscBAL.initsqlserverDbToken(accesstoken);

            SQLDAL dalsql = new SQLDAL();
            bool bInitConnection = false;
            DataTable dt = new DataTable();
            DataSet ds = new DataSet();
            try
            {
                if (zo == null)
                {
                    bInitConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }
                ds.Tables.Add(dalsql.LoadColumn(tablename, this.zo));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bInitConnection)
                {
                    this.zo.CloseConnection();
                    zo = null;
                }
                dalsql = null;
            }
            return ds;
        }

        /// <summary>
        /// Returns the column's data type from SQLDAL.LoadDataType, using the same connection
        /// ownership as LoadTable.
        /// </summary>
        public string LoadColumnDataType(string columnname, string tablename, string ProfileCode, AccessToken accesstoken)
        {
            DbToken token;

            token = MiscBAL.initsqlserverDbToken(accesstoken);

            string dt = "";
            SQLDAL dalsql = new SQLDAL();
            bool bInitConnection = false;
            DataTable dtDR = new DataTable();
            try
            {
                if (zo == null)
                {
                    bInitConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }
                dt = dalsql.LoadDataType(columnname, tablename, this.zo);

                // Only when no type is found and the table is TABLE_REF (compared
                // case-insensitively) does IsDR decide whether to return "DR". Otherwise the blank
                // result is returned as is.
                if(dt.Trim() == string.Empty)
                {
                    if (tablename.ToUpper() == "TABLE_REF")
                    {
                        if(IsDR(columnname, ProfileCode, accesstoken.Country, this.zo))
                            dt = "DR";
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bInitConnection)
                {
                    this.zo.CloseConnection();
                    zo = null;
                }
                dalsql = null;
            }
            return dt;
        }

        /// <summary>
        /// Returns SQLDAL.LoadSize's size for the column, which starts at 0. Connection handling
        /// matches LoadTable.
        /// </summary>
        public int LoadColumnLength(string columnname, string tablename, AccessToken accesstoken)
        {
            DbToken token;

            token = MiscBAL.initsqlserverDbToken(accesstoken);
            int size = 0;
            SQLDAL dalsql = new SQLDAL();
            bool bInitConnection = false;
            DataTable dt = new DataTable();
            try
            {
                if (zo == null)
                {
                    bInitConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }
                size = dalsql.LoadSize(columnname, tablename, this.zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bInitConnection)
                {
                    this.zo.CloseConnection();
                    zo = null;
                }
                dalsql = null;
            }
            return size;
        }

        /// <summary>
        /// Passes tablename to SQLDAL.cleartable, opening and closing its own connection only when
        /// zo is null.
        /// </summary>
        public void cleartable(string tablename, AccessToken accesstoken)
        {
            DbToken token;

            token = MiscBAL.initsqlserverDbToken(accesstoken);

            SQLDAL dalsql = new SQLDAL();
            bool bInitConnection = false;
            try
            {
                if (zo == null)
                {
                    bInitConnection = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }
                dalsql.cleartable(tablename, this.zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bInitConnection)
                {
                    this.zo.CloseConnection();
                    zo = null;
                }
            }
        }
    }
}
