/*
 * Allocates a total amount across employees by service points and stores or reads overtime (OT)
 * setup and OT data records. CalculateServicePoint sets gross and net amounts on each employee
 * entry. It can then prorate the net amount by working days less NPL days, which it reads through
 * GetNplForServicePoint. Last, it rounds both amounts to two places. Each OT method builds a
 * parameter dictionary, with every key prefixed by the connection's ParamSyntax, and calls a
 * stored procedure through DbConnect. Readers fill a DataTable, map its rows through
 * MapDataRowToOTSetup or MapDataRowToOTData, and throw with the connection's ErrMsg if the call
 * fails. Writers pass the connection's dbTrans to the call; on an exception they call
 * TransRollback and rethrow.
 */
using EpayrollServiceLibrary;
using FlexCel.Report;
using ObjectLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapters.Bank;
using TSMasterEnum = Lorrerex.eSolution.Adapter.TSMasterEnum;
using Const = Lorrerex.eSolution.Adapter.Const;
using System.Security.Cryptography;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {
        #region --- Allow funcs ---
        /// <summary>
        /// Sets GrossAmt and NettAmt on each entry of listEmpObj and returns that same list,
        /// changed in place. Method T divides obj.Amount by the total points, so Amount 1000 over
        /// points 2 and 3 gives 400 and 600. Method A multiplies Amount by each employee's points,
        /// so Amount 50 with 3 points gives 150. With any other method, a non-positive Amount or a
        /// zero point total, the amounts keep the values they came in with.
        /// </summary>
        public List<ServicePointEmpModel> CalculateServicePoint(ServicePointModel obj, List<ServicePointEmpModel> listEmpObj, DbConnect db)
        {
            // The total of all service points. It is the divisor for method T and the guard that
            // stops a division by zero.
            decimal jumlahItem = listEmpObj.Sum(e => e.ServicePoint);
            // Period is read as yyyyMM, and appending 01 gives the first day of that month: 202403
            // becomes 1 March 2024. A period in any other shape makes ParseExact throw before any
            // amount is set.
            DateTime effectiveDate = DateTime.ParseExact(obj.Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

            // Used only in the final rounding step.
            Lorrerex.PayrollCore.Lib.Library LibPayrollCore = new Lorrerex.PayrollCore.Lib.Library();

            if (obj.CalcuationMethod == "T" && obj.Amount > 0 && jumlahItem > 0)
            {
                foreach (ServicePointEmpModel rec in listEmpObj)
                {
                    // Both branches also set NettAmt equal to GrossAmt, so when no prorating
                    // method applies, the net amount is the unprorated share. The T shares add up
                    // to Amount before rounding.
                    rec.GrossAmt = (obj.Amount / jumlahItem) * rec.ServicePoint;
                    rec.NettAmt = rec.GrossAmt;
                }
            }

            if (obj.CalcuationMethod == "A" && obj.Amount > 0 && jumlahItem > 0)
            {
                foreach (ServicePointEmpModel rec in listEmpObj)
                {
                    rec.GrossAmt = obj.Amount * rec.ServicePoint;
                    rec.NettAmt = rec.GrossAmt;
                }
            }

            // Prorating runs only for methods 1, 2 and 3; it replaces NettAmt with a share of
            // GrossAmt based on days. Any other value leaves NettAmt as set above.
            if (obj.ProrateMethod == "1" || obj.ProrateMethod == "2" || obj.ProrateMethod == "3")
            {
                DataTable dtNplDays = new DataTable();

                // Builds a quoted, comma-separated list such as 'E001','E002' for the NPL lookup.
                string empNoList = string.Join(",", listEmpObj.Select(x => "'" + x.EmpNo + "'"));


                //get npl ... for prorate based on day only.... 
                if (obj.ProrateMethod == "2" || obj.ProrateMethod == "3")
                {
                    // NPL days are fetched only for methods 2 and 3. For method 1, dtNplDays stays
                    // an empty table, so every employee gets zero NPL days.
                    dtNplDays = GetNplForServicePoint(obj.Period, obj.Cycle, empNoList, db);
                }

                for (int i = 0; i < listEmpObj.Count; i++)
                {
                    // Reset for each employee, so one employee's NPL count never carries over to
                    // the next.
                    int NplDays = 0;
                    if (dtNplDays != null && dtNplDays.Rows.Count > 0)
                    {
                        // Takes DAYS from the first row whose EMPCODE matches. An employee with no
                        // row keeps zero NPL days.
                        DataRow[] dr = dtNplDays.Select("EMPCODE='" + listEmpObj[i].EmpNo + "'");
                        if (dr != null && dr.Length > 0)
                        {
                            NplDays = Convert.ToInt32(dr[0]["DAYS"]);
                        }
                    }

                    int calculatedAfterDays = 0;
                    // Methods 1 and 2 count the days worked in the period, capped at WorkingDay,
                    // and record the count in ProratedDays. An employee hired and terminated
                    // outside the period month gets the full WorkingDay.
                    if (obj.ProrateMethod == "1" || obj.ProrateMethod == "2")
                    {
                        calculatedAfterDays = obj.WorkingDay;
                        if (effectiveDate.Year == listEmpObj[i].HiredDate.Year && effectiveDate.Month == listEmpObj[i].HiredDate.Month)
                        {
                            // Days from the hire day to WorkingDay inclusive. Example: WorkingDay
                            // 26, hired on the 5th gives 26 - 5 + 1 = 22. A hire day later than
                            // WorkingDay gives zero days.
                            calculatedAfterDays = Math.Max(0, (obj.WorkingDay - listEmpObj[i].HiredDate.Day) + 1);
                        }

                        // The year check skips the default or placeholder termination date. The
                        // termination day is capped at WorkingDay. When an employee is both hired
                        // and terminated in the period month, the count runs from the hire day to
                        // the termination day.
                        if (listEmpObj[i].TerminationDate.Year > 1900 && effectiveDate.Year == listEmpObj[i].TerminationDate.Year && effectiveDate.Month == listEmpObj[i].TerminationDate.Month)
                        {
                            // With WorkingDay 26, a termination on the 10th gives lastDay 10, and
                            // a termination on the 30th gives 26.
                            int lastDay = Math.Min(listEmpObj[i].TerminationDate.Day, obj.WorkingDay);
                            if (effectiveDate.Year == listEmpObj[i].HiredDate.Year && effectiveDate.Month == listEmpObj[i].HiredDate.Month)
                                calculatedAfterDays = Math.Max(0, lastDay - listEmpObj[i].HiredDate.Day + 1);
                            else
                                calculatedAfterDays = lastDay;
                        }

                        // Holds the day count before the NPL deduction. The NPL days are stored on
                        // their own in NplDay below.
                        listEmpObj[i].ProratedDays = calculatedAfterDays;
                    }

                    // Method 3 ignores hire and termination dates, so only NPL days reduce the
                    // amount. This branch does not write ProratedDays.
                    if (obj.ProrateMethod == "3")
                        calculatedAfterDays = obj.WorkingDay;

                    // A count equal to WorkingDay is stored as zero, so a nonzero ProratedDays is
                    // left only when fewer days were counted. For method 3 the check compares
                    // against whatever ProratedDays the entry came in with.
                    if (obj.WorkingDay == listEmpObj[i].ProratedDays)
                        listEmpObj[i].ProratedDays = 0;


                    listEmpObj[i].NplDay = NplDays;
                    // The daily rate times the days paid. GrossAmt 600, WorkingDay 26, 22 counted
                    // days and 2 NPL days give 600 / 26 * 20, about 461.54 before rounding. A
                    // WorkingDay of zero makes the decimal division throw DivideByZeroException.
                    listEmpObj[i].NettAmt = ((listEmpObj[i].GrossAmt / obj.WorkingDay) * (calculatedAfterDays - NplDays));
                }
            }

            // Rounding comes last, so the proration divides the unrounded gross amount. Each value
            // passes through double for FltRound and is converted back to decimal.
            foreach (ServicePointEmpModel rec in listEmpObj)
            {
                rec.GrossAmt = Convert.ToDecimal(LibPayrollCore.FltRound(Convert.ToDouble(rec.GrossAmt), 2));
                rec.NettAmt = Convert.ToDecimal(LibPayrollCore.FltRound(Convert.ToDouble(rec.NettAmt), 2));
            }

            return listEmpObj;
        }
        #endregion

        #region --- OT SETUP ---

        /// <summary>
        /// Returns the raw table from the current-setup procedure for the year, with all rows and
        /// columns unmapped. It throws with ErrMsg when the call reports failure.
        /// </summary>
        public DataTable GetCurrentOTSetupDataTabe(DbConnect dbconn, int year)
        {

            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[sp_OTSETUP_GetCurrent]";
            var paramsOT = new Dictionary<string, object>
       {
            { dbconn.ParamSyntax + "Year", year }
        };

            // The table is passed by ref, and the boolean result reports whether the call
            // succeeded.
            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);

            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Setup: " + dbconn.ErrMsg);
            }

            return result;
        }

        /// <summary>
        /// Calls the same procedure as GetCurrentOTSetupDataTabe but maps only the first row. It
        /// returns null when the procedure returns no rows, so callers must check for null.
        /// </summary>
        public OTSetupData GetCurrentOTSetup(DbConnect dbconn, int year)
        {
            OTSetupData otSetup = null;
            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[sp_OTSETUP_GetCurrent]";
            var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Year", year }
    };

            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);


            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Setup: " + dbconn.ErrMsg);
            }

            if (result.Rows.Count > 0)
            {
                DataRow dr = result.Rows[0];
                otSetup = MapDataRowToOTSetup(dr);
            }

            return otSetup;
        }


        /// <summary>
        /// Looks up one setup by ID within a year. It returns null when nothing matches and throws
        /// when the call fails.
        /// </summary>
        public OTSetupData GetOTSetupByID(int otSetupID, int year, DbConnect dbconn)
        {
            OTSetupData otSetup = null;
            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[sp_OTSETUP_GetByID]";
            var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "OTSETUP_ID", otSetupID },
        { dbconn.ParamSyntax + "Year", year }
    };

            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);

            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Setup: " + dbconn.ErrMsg);
            }

            if (result.Rows.Count > 0)
            {
                DataRow dr = result.Rows[0];
                otSetup = MapDataRowToOTSetup(dr);
            }

            return otSetup;
        }

        /// <summary>
        /// Maps every returned row, so an empty result gives an empty list rather than null.
        /// </summary>
        public List<OTSetupData> GetAllOTSetup(int year, DbConnect dbconn)
        {
            List<OTSetupData> otSetups = new List<OTSetupData>();
            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[sp_OTSETUP_GetAll]";
            var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Year", year }
    };

            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT,ref result, paramsOT);

            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Setup list: " + dbconn.ErrMsg);
            }

            foreach (DataRow dr in result.Rows)
            {
                otSetups.Add(MapDataRowToOTSetup(dr));
            }

            return otSetups;
        }
       


        /// <summary>
        /// Inserts or updates a setup through the upsert procedure. An OTSETUP_ID of zero or less
        /// is sent as NULL, and an empty FIX code is sent as NULL while its rate is still sent as
        /// is. It returns 1 on success and -1 when the call reports failure; it does not return the
        /// record's ID.
        /// </summary>
        public int UpsertOTSetup(OTSetupData otSetup, DbConnect dbconn)
        {
            const string sqlQuery = @"[dbo].[sp_OTSETUP_Upsert]";

            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                  { dbconn.ParamSyntax + "OTSETUP_ID", otSetup.OTSETUP_ID > 0 ? (object)otSetup.OTSETUP_ID : DBNull.Value },
                { dbconn.ParamSyntax + "FIX1", !string.IsNullOrEmpty(otSetup.FIX1) ? otSetup.FIX1 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE1", otSetup.RATE1 },
                { dbconn.ParamSyntax + "FIX2", !string.IsNullOrEmpty(otSetup.FIX2) ? otSetup.FIX2 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE2", otSetup.RATE2 },
                { dbconn.ParamSyntax + "FIX3", !string.IsNullOrEmpty(otSetup.FIX3) ? otSetup.FIX3 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE3", otSetup.RATE3 },
                { dbconn.ParamSyntax + "FIX4", !string.IsNullOrEmpty(otSetup.FIX4) ? otSetup.FIX4 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE4", otSetup.RATE4 },
                { dbconn.ParamSyntax + "FIX5", !string.IsNullOrEmpty(otSetup.FIX5) ? otSetup.FIX5 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE5", otSetup.RATE5 },
                { dbconn.ParamSyntax + "SPLIT", otSetup.SPLIT },
                { dbconn.ParamSyntax + "CASH", otSetup.CASH },
                { dbconn.ParamSyntax + "MIDNIGHT", otSetup.MIDNIGHT },
                { dbconn.ParamSyntax + "FIX6", !string.IsNullOrEmpty(otSetup.FIX6) ? otSetup.FIX6 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE6", otSetup.RATE6 },
                { dbconn.ParamSyntax + "FIX7", !string.IsNullOrEmpty(otSetup.FIX7) ? otSetup.FIX7 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE7", otSetup.RATE7 },
                { dbconn.ParamSyntax + "FIX8", !string.IsNullOrEmpty(otSetup.FIX8) ? otSetup.FIX8 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE8", otSetup.RATE8 },
                { dbconn.ParamSyntax + "FIX9", !string.IsNullOrEmpty(otSetup.FIX9) ? otSetup.FIX9 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE9", otSetup.RATE9 },
                { dbconn.ParamSyntax + "FIX10", !string.IsNullOrEmpty(otSetup.FIX10) ? otSetup.FIX10 : (object)DBNull.Value },
                { dbconn.ParamSyntax + "RATE10", otSetup.RATE10 },
                { dbconn.ParamSyntax + "ModifiedBy", otSetup.ModifiedBy }
            };

            // When the call returns false, the method returns -1 without a rollback. Only an
            // exception leads to TransRollback and is rethrown to the caller.
            try
            {

                if (dbconn.ExecuteStoredProcedure((sqlQuery), dbconn.dbTrans,parameters))
                {
                    return 1;
                }

                return -1;
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
        }

        /// <summary>
        /// Deletes one setup by ID. The result is read from the RowsAffected entry of the parameter
        /// dictionary after a successful call, and -1 means the call reported failure.
        /// </summary>
        public int DeleteOTSetup(int otSetupID, string modifiedBy, DbConnect dbconn)
        {
            const string sqlQuery = @"[dbo].[sp_OTSETUP_Delete]";

            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "OTSETUP_ID", otSetupID },
                { dbconn.ParamSyntax + "ModifiedBy", modifiedBy },
                { dbconn.ParamSyntax + "RowsAffected", 0 }
            };

            try
            {
                if (dbconn.ExecuteStoredProcedure((sqlQuery), dbconn.dbTrans, parameters))
                {
                    return Convert.ToInt32(parameters[dbconn.ParamSyntax + "RowsAffected"]);
                }

                return -1;
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
        }

        /// <summary>
        /// Builds an OTSetupData from one row. The FIX, description, rate, SPLIT, CASH and MIDNIGHT
        /// columns fall back to an empty string or zero when null, and text is trimmed. OTSETUP_ID,
        /// IsActive and both dates are converted without a null check, so a DBNull in any of them
        /// makes Convert throw. A missing column makes the row indexer throw.
        /// </summary>
        private OTSetupData MapDataRowToOTSetup(DataRow dr)
        {
            return new OTSetupData
            {
                OTSETUP_ID = Convert.ToInt32(dr["OTSETUP_ID"]),
                FIX1 = dr["FIX1"] != DBNull.Value ? dr["FIX1"].ToString().Trim() : string.Empty,
                RATE1 = dr["RATE1"] != DBNull.Value ? Convert.ToDecimal(dr["RATE1"]) : 0,
                FIX1_DESC = dr["FIX1_DESC"] != DBNull.Value ? dr["FIX1_DESC"].ToString().Trim() : string.Empty,
                FIX2 = dr["FIX2"] != DBNull.Value ? dr["FIX2"].ToString().Trim() : string.Empty,
                RATE2 = dr["RATE2"] != DBNull.Value ? Convert.ToDecimal(dr["RATE2"]) : 0,
                FIX2_DESC = dr["FIX2_DESC"] != DBNull.Value ? dr["FIX2_DESC"].ToString().Trim() : string.Empty,
                FIX3 = dr["FIX3"] != DBNull.Value ? dr["FIX3"].ToString().Trim() : string.Empty,
                RATE3 = dr["RATE3"] != DBNull.Value ? Convert.ToDecimal(dr["RATE3"]) : 0,
                FIX3_DESC = dr["FIX3_DESC"] != DBNull.Value ? dr["FIX3_DESC"].ToString().Trim() : string.Empty,
                FIX4 = dr["FIX4"] != DBNull.Value ? dr["FIX4"].ToString().Trim() : string.Empty,
                RATE4 = dr["RATE4"] != DBNull.Value ? Convert.ToDecimal(dr["RATE4"]) : 0,
                FIX4_DESC = dr["FIX4_DESC"] != DBNull.Value ? dr["FIX4_DESC"].ToString().Trim() : string.Empty,
                FIX5 = dr["FIX5"] != DBNull.Value ? dr["FIX5"].ToString().Trim() : string.Empty,
                RATE5 = dr["RATE5"] != DBNull.Value ? Convert.ToDecimal(dr["RATE5"]) : 0,
                FIX5_DESC = dr["FIX5_DESC"] != DBNull.Value ? dr["FIX5_DESC"].ToString().Trim() : string.Empty,
                SPLIT = dr["SPLIT"] != DBNull.Value ? Convert.ToDecimal(dr["SPLIT"]) : 0,
                CASH = dr["CASH"] != DBNull.Value ? Convert.ToDecimal(dr["CASH"]) : 0,
                MIDNIGHT = dr["MIDNIGHT"] != DBNull.Value ? Convert.ToDecimal(dr["MIDNIGHT"]) : 0,
                FIX6 = dr["FIX6"] != DBNull.Value ? dr["FIX6"].ToString().Trim() : string.Empty,
                RATE6 = dr["RATE6"] != DBNull.Value ? Convert.ToDecimal(dr["RATE6"]) : 0,
                FIX6_DESC = dr["FIX6_DESC"] != DBNull.Value ? dr["FIX6_DESC"].ToString().Trim() : string.Empty,
                FIX7 = dr["FIX7"] != DBNull.Value ? dr["FIX7"].ToString().Trim() : string.Empty,
                RATE7 = dr["RATE7"] != DBNull.Value ? Convert.ToDecimal(dr["RATE7"]) : 0,
                FIX7_DESC = dr["FIX7_DESC"] != DBNull.Value ? dr["FIX7_DESC"].ToString().Trim() : string.Empty,
                FIX8 = dr["FIX8"] != DBNull.Value ? dr["FIX8"].ToString().Trim() : string.Empty,
                RATE8 = dr["RATE8"] != DBNull.Value ? Convert.ToDecimal(dr["RATE8"]) : 0,
                FIX8_DESC = dr["FIX8_DESC"] != DBNull.Value ? dr["FIX8_DESC"].ToString().Trim() : string.Empty,
                FIX9 = dr["FIX9"] != DBNull.Value ? dr["FIX9"].ToString().Trim() : string.Empty,
                RATE9 = dr["RATE9"] != DBNull.Value ? Convert.ToDecimal(dr["RATE9"]) : 0,
                FIX9_DESC = dr["FIX9_DESC"] != DBNull.Value ? dr["FIX9_DESC"].ToString().Trim() : string.Empty,
                FIX10 = dr["FIX10"] != DBNull.Value ? dr["FIX10"].ToString().Trim() : string.Empty,
                RATE10 = dr["RATE10"] != DBNull.Value ? Convert.ToDecimal(dr["RATE10"]) : 0,
                FIX10_DESC = dr["FIX10_DESC"] != DBNull.Value ? dr["FIX10_DESC"].ToString().Trim() : string.Empty,
                IsActive = Convert.ToBoolean(dr["IsActive"]),
                CreatedBy = dr["CreatedBy"].ToString().Trim(),
                CreatedDate = Convert.ToDateTime(dr["CreatedDate"]),
                ModifiedBy = dr["ModifiedBy"].ToString().Trim(),
                ModifiedDate = Convert.ToDateTime(dr["ModifiedDate"])
            };
        }
        #endregion

        #region --- OT DATA ---
/// <summary>
/// Inserts or updates one OT record through the UPSERT action of the shared CRUD procedure. An ID
/// of zero or less is sent as NULL, OTAMT1 to OTAMT8 are always sent as zero, and the FIXn
/// parameters take the FIXn_FREQ counts. UserID is ModifiedBy for an existing ID and CreatedBy for
/// a new one. It returns the NewID entry read back after a successful call, or -1 when the call
/// reports failure.
/// </summary>
public int UpsertOTData(OTDataModel otData, DbConnect dbconn)
{
    const string sqlQuery = @"[dbo].[usp_OT_OTDATA_CRUD]";

    Dictionary<string, object> parameters = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "UPSERT" },
        { dbconn.ParamSyntax + "ID", (otData.ID > 0) ? otData.ID : (object)DBNull.Value },
        { dbconn.ParamSyntax + "EMP_NO", otData.EMP_NO },
        { dbconn.ParamSyntax + "PERIOD", otData.PERIOD },
        { dbconn.ParamSyntax + "DATE", otData.DATE.HasValue ? otData.DATE.Value : (object)DBNull.Value },
        { dbconn.ParamSyntax + "DEPT", !string.IsNullOrEmpty(otData.DEPT) ? otData.DEPT : (object)DBNull.Value },
        { dbconn.ParamSyntax + "SECT", !string.IsNullOrEmpty(otData.SECT) ? otData.SECT : (object)DBNull.Value },
        { dbconn.ParamSyntax + "OT10_O_C", otData.OT10_O_C },
        { dbconn.ParamSyntax + "OT10_O_L", otData.OT10_O_L },
        { dbconn.ParamSyntax + "OT15_O_C", otData.OT15_O_C },
        { dbconn.ParamSyntax + "OT15_O_L", otData.OT15_O_L },
        { dbconn.ParamSyntax + "OT20_O_C", otData.OT20_O_C },
        { dbconn.ParamSyntax + "OT20_O_L", otData.OT20_O_L },
        { dbconn.ParamSyntax + "OT10_A_C", otData.OT10_A_C },
        { dbconn.ParamSyntax + "OT10_A_L", otData.OT10_A_L },
        { dbconn.ParamSyntax + "OT15_A_C", otData.OT15_A_C },
        { dbconn.ParamSyntax + "OT15_A_L", otData.OT15_A_L },
        { dbconn.ParamSyntax + "OT20_A_C", otData.OT20_A_C },
        { dbconn.ParamSyntax + "OT20_A_L", otData.OT20_A_L },
        { dbconn.ParamSyntax + "OTAMT1", 0 },
        { dbconn.ParamSyntax + "OTAMT2", 0 },
        { dbconn.ParamSyntax + "OTAMT3", 0 },
        { dbconn.ParamSyntax + "OTAMT4", 0 },
        { dbconn.ParamSyntax + "OTAMT5", 0 },
        { dbconn.ParamSyntax + "OTAMT6", 0 },
        { dbconn.ParamSyntax + "OTAMT7", 0 },
        { dbconn.ParamSyntax + "OTAMT8", 0 },
        { dbconn.ParamSyntax + "FIX1", otData.FIX1_FREQ },
        { dbconn.ParamSyntax + "FIX2", otData.FIX2_FREQ },
        { dbconn.ParamSyntax + "FIX3", otData.FIX3_FREQ },
        { dbconn.ParamSyntax + "FIX4", otData.FIX4_FREQ },
        { dbconn.ParamSyntax + "FIX5", otData.FIX5_FREQ },
        { dbconn.ParamSyntax + "FIX6", otData.FIX6_FREQ },
        { dbconn.ParamSyntax + "FIX7", otData.FIX7_FREQ },
        { dbconn.ParamSyntax + "FIX8", otData.FIX8_FREQ },
        { dbconn.ParamSyntax + "FIX9", otData.FIX9_FREQ },
        { dbconn.ParamSyntax + "FIX10", otData.FIX10_FREQ },
        { dbconn.ParamSyntax + "NORAMT", otData.NORAMT },
        { dbconn.ParamSyntax + "UserID", otData.ID > 0 ? otData.ModifiedBy : otData.CreatedBy },
        { dbconn.ParamSyntax + "NewID", 0 },
        { dbconn.ParamSyntax + "RowsAffected", 0 }
    };

    try
    {
        // NewID is read back from the same dictionary that was passed in, so it must keep that
        // exact key.
        if (dbconn.ExecuteStoredProcedure(sqlQuery, dbconn.dbTrans, parameters))
        {
            return Convert.ToInt32(parameters[dbconn.ParamSyntax + "NewID"]);
        }

        return -1;
    }
    catch (Exception ex)
    {
        dbconn.TransRollback();
        throw ex;
    }
}
        /// <summary>
        /// Reads one record with the GETBYID action. It returns null when no row comes back.
        /// </summary>
        public OTDataModel GetOTDataByID(int id, DbConnect dbconn)
        {
            OTDataModel otData = null;
            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[usp_OT_OTDATA_CRUD]";
            var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "GETBYID" },
        { dbconn.ParamSyntax + "ID", id }
    };

            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);

            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Data: " + dbconn.ErrMsg);
            }

            if (result.Rows.Count > 0)
            {
                otData = MapDataRowToOTData(result.Rows[0]);
            }

            return otData;
        }

        /// <summary>
        /// Lists one employee's records for one period with GETBYEMPNOPERIOD. An empty result gives
        /// an empty list.
        /// </summary>
        public List<OTDataModel> GetOTDataByEmpNoPeriod(string empNo, string period, DbConnect dbconn)
        {
            List<OTDataModel> otDataList = new List<OTDataModel>();
            DataTable result = new DataTable();

            string strSQLOT = "[dbo].[usp_OT_OTDATA_CRUD]";
            var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "GETBYEMPNOPERIOD" },
        { dbconn.ParamSyntax + "EMP_NO", empNo },
        { dbconn.ParamSyntax + "PERIOD", period }
    };

            var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);

            if (!resultOT)
            {
                throw new Exception("Failed to retrieve OT Data: " + dbconn.ErrMsg);
            }

            foreach (DataRow dr in result.Rows)
            {
                otDataList.Add(MapDataRowToOTData(dr));
            }

            return otDataList;
        }

/// <summary>
/// Lists the records of a period and cycle with GETBYPERIOD. A null or empty queryString is sent as
/// NULL; any other value is passed to the procedure unchanged.
/// </summary>
public List<OTDataModel> GetOTDataByPeriodSolraLor(string period, string Cycle, string queryString, DbConnect dbconn)
{
    List<OTDataModel> otDataList = new List<OTDataModel>();
    DataTable result = new DataTable();

    string strSQLOT = "[dbo].[usp_OT_OTDATA_CRUD]";
    var paramsOT = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "GETBYPERIOD" },
        { dbconn.ParamSyntax + "PERIOD", period },
        { dbconn.ParamSyntax + "CYCLE", Cycle },
        { dbconn.ParamSyntax + "QueryString", !string.IsNullOrEmpty(queryString) ? queryString : (object)DBNull.Value }
    };

    var resultOT = dbconn.ExecuteStoredProcedure(strSQLOT, ref result, paramsOT);

    if (!resultOT)
    {
        throw new Exception("Failed to retrieve OT Data: " + dbconn.ErrMsg);
    }

    foreach (DataRow dr in result.Rows)
    {
        otDataList.Add(MapDataRowToOTData(dr));
    }

    return otDataList;
}

/// <summary>
/// Deletes one record by ID with the DELETE action. This overload takes the output parameter's name
/// and hands back its value through the ref string outputParamName, which is then parsed as the row
/// count. A reported failure returns 0, not -1 as in the other writers.
/// </summary>
public int DeleteOTDataSolraLor(int id, string modifiedBy, DbConnect dbconn)
{
    const string sqlQuery = @"[dbo].[usp_OT_OTDATA_CRUD]";

    Dictionary<string, object> parameters = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "DELETE" },
        { dbconn.ParamSyntax + "ID", id },
        { dbconn.ParamSyntax + "UserID", modifiedBy }
    };

    try
    {
        string outputParamName = string.Empty;
        string outputParamString = "@RowsAffected";
        // If the output string is not numeric, Convert.ToInt32 throws. The exception is caught
        // below, rolled back and rethrown like any other.
        if (dbconn.ExecuteStoredProcedure(sqlQuery, parameters, dbconn.dbTrans, outputParamString, ref outputParamName))
            return Convert.ToInt32(outputParamName);
        else
            return 0;
    }
    catch (Exception ex)
    {
        dbconn.TransRollback();
        throw ex;
    }
}

        /// <summary>
        /// Deletes every OT record of one employee in one period. Its return values and rollback
        /// behaviour are the same as DeleteOTDataSolraLor.
        /// </summary>
        public int DeleteOTDataByEmpNoPeriod(string empNo, string period, string modifiedBy, DbConnect dbconn)
        {
            const string sqlQuery = @"[dbo].[usp_OT_OTDATA_CRUD]";

            // Scoped by EMP_NO and PERIOD instead of ID, so the returned count can be more than
            // one.
            Dictionary<string, object> parameters = new Dictionary<string, object>
    {
        { dbconn.ParamSyntax + "Action", "DELETEBYEMPNOPERIOD" },
        { dbconn.ParamSyntax + "EMP_NO", empNo },
        { dbconn.ParamSyntax + "PERIOD", period },
        { dbconn.ParamSyntax + "UserID", modifiedBy }
    };

            try
            {
                string outputParamName = string.Empty;
                string outputParamString = "@RowsAffected";
                // The count comes back as a string in outputParamName and is parsed here. A failed
                // call returns 0 without a rollback.
                if (dbconn.ExecuteStoredProcedure(sqlQuery, parameters, dbconn.dbTrans, outputParamString, ref outputParamName))
                    return Convert.ToInt32(outputParamName);
                else
                    return 0;
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
        }
        #endregion
    }


}
