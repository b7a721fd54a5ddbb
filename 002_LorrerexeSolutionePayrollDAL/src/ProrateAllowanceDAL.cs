/*
 * Stores and reads prorate allowance settings in the PPARA_PR table, and per-code effective dates
 * in OTHERCODE_EFFDATE, through a DbConnect passed in on every call. Each method writes its SQL
 * with '@' placeholders and swaps every '@' for the connection's ParamSyntax. It then fills the
 * shared param dictionary with keys built from that same prefix and runs the command on
 * dbconn.dbTrans. All work therefore joins whatever transaction the caller has open, and no method
 * commits or rolls back. After each call the method reads dbconn.ErrMsg, raises its trimmed text
 * as an Exception when it is not empty, and clears param in finally.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Keeps no state between calls apart from param, which each method rebuilds and sets back to
    /// null when it finishes.
    /// </summary>
    public class ProrateAllowanceDAL
    {
        /// <summary>
        /// Table names kept as constants, though every SQL string in the class spells PPARA_PR and
        /// OTHERCODE_EFFDATE out literally, so changing these values does not change which tables
        /// the queries touch.
        /// </summary>
        public const string tablename = "PPARA_PR";
        public const string tableEffective = "OTHERCODE_EFFDATE";
        /// <summary>
        /// Parameter values keyed by ParamSyntax plus the bare name, so they line up with the
        /// placeholders after the '@' swap; if ParamSyntax were ':', the key ':ID' would pair with
        /// ':ID' in the SQL.
        /// </summary>
        private Dictionary<string, object> param;

        public ProrateAllowanceDAL() { }

        /// <summary>
        /// Insert PA Information to Database
        /// </summary>
        /// <param name="allowance"></param>
        /// <param name="dbconn"></param>
        public void InsertPA(Allowance allowance, DbConnect dbconn)
        {
            // DEDUCT_CODE and @Deduction are added to the column list and to the VALUES list under
            // the same test, keeping both lists the same length; when Deduction equals the string
            // "-1" the row is inserted without that column, so it gets whatever the table supplies
            // for an omitted column.
            string sqlSelect = @"INSERT INTO PPARA_PR
 ([PRORATE_CODE],[IS_NPL],[IS_ABSENT],[IS_ANL],[IS_SIC],[IS_NSP],[OTH1],[OTH2],[OTH3],[OTH4],[OTH5],[OTH6],[OTH7],[OTH8],[OTH9],
 [OTH10],[OTH11],[OTH12],[OTH13],[OTH14],[OTH15],[PROFILECODE]" + (allowance.Deduction != "-1" ? ",[DEDUCT_CODE]" : "") +
 @")
 Values( 
 @PRORATE_CODE,@IS_NPL,@IS_ABSENT,@IS_ANL,@IS_SIC,@IS_NSP,@OTH1,@OTH2,@OTH3,@OTH4,@OTH5,@OTH6,@OTH7,@OTH8,@OTH9,@OTH10,
 @OTH11,@OTH12,@OTH13,@OTH14,@OTH15,@PROFILECODE" + (allowance.Deduction != "-1" ? ",@Deduction" : "") + @"
 ) ";

            // Replace changes every '@' in the text, so the SQL must hold no literal '@' apart
            // from the placeholders.
            sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
            // PRORATE_CODE comes from allowance.Prorate here, while Delete and
            // CountByAllowanceCode match PRORATE_CODE against allowance.Code; reading
            // allowance.Profile.Code needs Profile to be set, and this happens before the try
            // block.
            param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "PRORATE_CODE", allowance.Prorate },
                    { dbconn.ParamSyntax + "IS_NPL", allowance.NPL },
                    { dbconn.ParamSyntax + "IS_ABSENT", allowance.Absent },
                    { dbconn.ParamSyntax + "IS_ANL", allowance.ANL },
                    { dbconn.ParamSyntax + "IS_SIC", allowance.Sic },
                    { dbconn.ParamSyntax + "IS_NSP", allowance.NSP },
                    { dbconn.ParamSyntax + "OTH1", allowance.Other1 },
                    { dbconn.ParamSyntax + "OTH2", allowance.Other2 },
                    { dbconn.ParamSyntax + "OTH3", allowance.Other3 },
                    { dbconn.ParamSyntax + "OTH4", allowance.Other4 },
                    { dbconn.ParamSyntax + "OTH5", allowance.Other5 },
                    { dbconn.ParamSyntax + "OTH6", allowance.Other6 },
                    { dbconn.ParamSyntax + "OTH7", allowance.Other7 },
                    { dbconn.ParamSyntax + "OTH8", allowance.Other8 },
                    { dbconn.ParamSyntax + "OTH9", allowance.Other9 },
                    { dbconn.ParamSyntax + "OTH10", allowance.Other10 },
                    { dbconn.ParamSyntax + "OTH11", allowance.Other11 },
                    { dbconn.ParamSyntax + "OTH12", allowance.Other12 },
                    { dbconn.ParamSyntax + "OTH13", allowance.Other13 },
                    { dbconn.ParamSyntax + "OTH14", allowance.Other14 },
                    { dbconn.ParamSyntax + "OTH15", allowance.Other15 },
                    { dbconn.ParamSyntax + "PROFILECODE", allowance.Profile.Code },
                    { dbconn.ParamSyntax + "Deduction", allowance.Deduction }
            };

            try
            {
                // The result of ExecuteNonQuery is not inspected, so success is judged only by the
                // ErrMsg check that follows.
                dbconn.ExecuteNonQuery(sqlSelect, dbconn.dbTrans, param);
                // ErrMsg is trimmed before the test, so a message of only spaces counts as no
                // error; Trim is called on it directly, so the check relies on ErrMsg not being
                // null.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Cleared on success and on failure alike, so the dictionary never outlives the
                // call.
                param = null;
            }
        }

        /// <summary>
        /// Insert Profile Information to Database
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="dbconn"></param>
        public void Insert(Profile profile, DbConnect dbconn)
        {
            // Writes a minimal PPARA_PR row holding only the prorate code, the NPL and absent
            // flags and the profile code; IS_ANL, IS_SIC, IS_NSP, OTH1 to OTH15 and DEDUCT_CODE
            // are left for the table to fill.
            string sqlSelect = @"INSERT INTO PPARA_PR
 ([PRORATE_CODE],[IS_NPL],[IS_ABSENT],[PROFILECODE])
 Values( 
 @PRORATE_CODE,@IS_NPL,@IS_ABSENT,@PROFILECODE
 ) ";

            sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
            // Values come from the profile's nested Allowance, with Allowance.Code used as the
            // prorate code rather than Prorate, so profile.Allowance must be set.
            param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "PRORATE_CODE", profile.Allowance.Code },
                    { dbconn.ParamSyntax + "IS_NPL", profile.Allowance.NPL },
                    { dbconn.ParamSyntax + "IS_ABSENT", profile.Allowance.Absent },
                    { dbconn.ParamSyntax + "PROFILECODE", profile.Code }
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlSelect, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Update PA Information
        /// </summary>
        /// <param name="allowance"></param>
        /// <param name="dbconn"></param>
        public void UpdatePA(Allowance allowance, DbConnect dbconn)
        {
            // Targets rows whose ID equals allowance.AutoID and rewrites every flag, PRORATE_CODE
            // and OTH1 to OTH15; DEDUCT_CODE is rewritten only when Deduction is not "-1", so "-1"
            // leaves the stored deduction as it was, and PROFILECODE is never changed here.
            string sqlSelect = @"UPDATE PPARA_PR
 SET  [IS_NPL] = @IS_NPL,
      [PRORATE_CODE]  = @PRORATE_CODE,
      [IS_ABSENT] = @IS_ABSENT,
      [IS_ANL] = @IS_ANL,
      [IS_SIC] = @IS_SIC,
      [IS_NSP] = @IS_NSP,
      [OTH1] = @OTH1,
      [OTH2] = @OTH2,
      [OTH3] = @OTH3,
      [OTH4] = @OTH4,
      [OTH5] = @OTH5,
      [OTH6] = @OTH6,
      [OTH7] = @OTH7,
      [OTH8] = @OTH8,
      [OTH9] = @OTH9,
      [OTH10] = @OTH10,
      [OTH11] = @OTH11,
      [OTH12] = @OTH12,
      [OTH13] = @OTH13,
      [OTH14] = @OTH14,
      [OTH15] = @OTH15" + (allowance.Deduction != "-1" ? ",[DEDUCT_CODE]=@Deduction" : "") + @"
 WHERE[ID]= @ID";
            sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
            // The affected-row count is not checked, so an AutoID that matches no row goes
            // unreported as long as ErrMsg stays empty.
            param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "IS_NPL", allowance.NPL },
                    { dbconn.ParamSyntax + "IS_ABSENT", allowance.Absent },
                    { dbconn.ParamSyntax + "IS_ANL", allowance.ANL },
                    { dbconn.ParamSyntax + "IS_SIC", allowance.Sic },
                    { dbconn.ParamSyntax + "IS_NSP", allowance.NSP },
                    { dbconn.ParamSyntax + "OTH1", allowance.Other1 },
                    { dbconn.ParamSyntax + "OTH2", allowance.Other2 },
                    { dbconn.ParamSyntax + "OTH3", allowance.Other3 },
                    { dbconn.ParamSyntax + "OTH4", allowance.Other4 },
                    { dbconn.ParamSyntax + "OTH5", allowance.Other5 },
                    { dbconn.ParamSyntax + "OTH6", allowance.Other6 },
                    { dbconn.ParamSyntax + "OTH7", allowance.Other7 },
                    { dbconn.ParamSyntax + "OTH8", allowance.Other8 },
                    { dbconn.ParamSyntax + "OTH9", allowance.Other9 },
                    { dbconn.ParamSyntax + "OTH10", allowance.Other10 },
                    { dbconn.ParamSyntax + "OTH11", allowance.Other11 },
                    { dbconn.ParamSyntax + "OTH12", allowance.Other12 },
                    { dbconn.ParamSyntax + "OTH13", allowance.Other13 },
                    { dbconn.ParamSyntax + "OTH14", allowance.Other14 },
                    { dbconn.ParamSyntax + "OTH15", allowance.Other15 },
                    { dbconn.ParamSyntax + "PRORATE_CODE", allowance.Prorate },
                    { dbconn.ParamSyntax + "ID", allowance.AutoID },
                    { dbconn.ParamSyntax + "Deduction", allowance.Deduction }
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlSelect, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Delete Allowance Information to Database
        /// </summary>
        /// <param name="allowance"></param>
        /// <param name="dbconn"></param>
        public void Delete(Allowance allowance, DbConnect dbconn)
        {
            // Removes every PPARA_PR row whose PRORATE_CODE equals allowance.Code, across all
            // profiles and not just one profile's row.
            string sqlSelect = "DELETE FROM PPARA_PR WHERE PRORATE_CODE = @CODE";
            sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "CODE", allowance.Code }
            };

            try
            {
                dbconn.ExecuteNonQuery(sqlSelect, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Get Row Count by Code
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public int GetRowCountByCode(Profile profile, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            int Result = 0;

            // Counts the profile's PPARA_PR rows that also have a PAYPARA1 row with the same
            // PROFILECODE; because of the inner join, rows with no PAYPARA1 match are left out,
            // and each extra PAYPARA1 match multiplies the count, e.g. 3 prorate rows with 1
            // PAYPARA1 row give 3, with 2 PAYPARA1 rows give 6.
            string sqlSelect =
            @"SELECT COUNT(*) AS PCOUNT FROM (SELECT p.*,pp.PROFILEDESC  FROM PPARA_PR p 
 INNER JOIN PAYPARA1 pp ON p.PROFILECODE = pp.PROFILECODE 
 WHERE p.PROFILECODE= @PROFILECODE)C";
            sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax + "PROFILECODE", profile.Code }
            };

            try
            {
                // ExecuteScalar writes the COUNT into Result through ref; Result starts at 0,
                // which is what comes back if nothing is written to it.
                dbconn.ExecuteScalar(sqlSelect, dbconn.dbTrans, ref Result, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return Result;
        }

        /// <summary>
        /// Count By Allowance Code
        /// </summary>
        /// <param name="allowance"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public int CountByAllowanceCode(Allowance allowance, DbConnect dbconn)
        {
            int iroReult = 0;
            DataTable dtResult = new DataTable();
            // Counts rows using this allowance code across every profile; any non-zero result
            // means at least one PPARA_PR row still refers to the code.
            string sqlSelect = @"SELECT COUNT(*) FROM PPARA_PR WHERE PRORATE_CODE=@PRORATE_CODE";
            sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "PRORATE_CODE", allowance.Code }
            };

            try
            {
                dbconn.ExecuteScalar(sqlSelect, dbconn.dbTrans, ref iroReult, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return iroReult;
        }

        /// <summary>
        /// Returns every PPARA_PR row for the profile, led by a PRORATE_DESC column built from the
        /// matching ALLOWNCE entry for the profile's year.
        /// </summary>
        public DataTable LoadByRowRange(Profile profile, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            // The year is the first four characters of the string profile.Period, e.g. "202403"
            // gives "2024"; a Period shorter than four characters makes Substring throw
            // ArgumentOutOfRangeException, and this happens before the try block.
            param = new Dictionary<string, object>() {
              { dbconn.ParamSyntax + "PROFILECODE", profile.Code },
              { dbconn.ParamSyntax + "YEAR", profile.Period.Substring(0,4) }
            };

            // The correlated subquery builds text such as "Housing [HSG]" from the trimmed DESC
            // and ALLOW_CODE; when ALLOWNCE has no row for that code and year, PRORATE_DESC is
            // NULL but the PPARA_PR row is still returned.
            string sqlSelect = @" SELECT (SELECT RTRIM([DESC])+' ['+RTRIM(ALLOW_CODE)+']' FROM ALLOWNCE WHERE ALLOW_CODE = PRORATE_CODE AND [YEAR] = @YEAR)AS PRORATE_DESC,* FROM PPARA_PR WHERE PROFILECODE = @PROFILECODE";
            sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sqlSelect, dbconn.dbTrans, dtResult, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dtResult;
        }

        /// <summary>
        /// Returns the PPARA_PR row with this ID together with CROSS_RATE from ALLOWNCE for
        /// obj.Period.Year; the comma join acts as an inner join, so the table comes back empty
        /// when the code has no ALLOWNCE row for that year.
        /// </summary>
        public DataTable GetDataByID(Allowance obj, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            param = new Dictionary<string, object>() {
               { dbconn.ParamSyntax + "ID", obj.AutoID },
               { dbconn.ParamSyntax + "Year", obj.Period.Year }
            };
            string sqlSelect = @"SELECT PPARA_PR.*, ALLOWNCE.CROSS_RATE FROM PPARA_PR,ALLOWNCE 
 WHERE PPARA_PR.PRORATE_CODE = ALLOWNCE.ALLOW_CODE 
 AND PPARA_PR.ID = @ID 
 AND ALLOWNCE.[YEAR]=@Year";
            sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sqlSelect, dbconn.dbTrans, dtResult, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dtResult;
        }

        /// <summary>
        /// Reads the whole effective-date table with no filter and no parameters; param is still
        /// cleared in finally.
        /// </summary>
        public DataTable GetAllEffectiveDate(DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            string sqlSelect = @"SELECT * FROM OTHERCODE_EFFDATE";
            try
            {
                dbconn.FillTable(sqlSelect, dbconn.dbTrans, dtResult);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dtResult;
        }

        public DataTable GetAllEffectiveDateByCode(string Code, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            // Returns all effective-date rows for one OTHER_CODE, so several rows can come back if
            // the table holds more than one for the code.
            string sqlSelect = @"SELECT * FROM OTHERCODE_EFFDATE WHERE OTHER_CODE=@OTHER_CODE";
            try
            {
                sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
                param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "OTHER_CODE", Code }
                };
                // This call passes dtResult by ref, unlike the other FillTable calls, so the
                // method returns whatever dtResult refers to after the call.
                dbconn.FillTable(sqlSelect, dbconn.dbTrans, ref dtResult, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dtResult;
        }

        /// <summary>
        /// Insert Effective Date to Database
        /// </summary>
        /// <param name="AllowanceCode"></param>
        /// <param name="EffectiveDate"></param>
        /// <param name="dbconn"></param>
        public void InsertEffectiveDate(string AllowanceCode, DateTime EffectiveDate, DbConnect dbconn)
        {
            string sqlSelect = @"INSERT INTO OTHERCODE_EFFDATE
 ([OTHER_CODE],[EFFECTIVE_DATE])
 Values( 
 @OTHER_CODE,@EFFECTIVE_DATE
 ) ";

            sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
            // Only OTHER_CODE is set here; EFFECTIVE_DATE is added below once the default-date
            // check decides its value.
            param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "OTHER_CODE", AllowanceCode },
            };
            try
            {
                // new DateTime() is 1 January 0001 at midnight, the default value, and marks "no
                // date"; it is stored as NULL through DBNull.Value, while any other value is
                // stored as given.
                if (EffectiveDate == new DateTime()) { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value); } else { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", EffectiveDate); }
                dbconn.ExecuteNonQuery(sqlSelect, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Update Effective Date
        /// </summary>
        /// <param name="AllowanceCode"></param>
        /// <param name="EffectiveDate"></param>
        /// <param name="dbconn"></param>
        public void UpdateEffectiveDate(string AllowanceCode, DateTime EffectiveDate, DbConnect dbconn)
        {
            // Sets the date on every row with this OTHER_CODE; a code with no row is not inserted
            // here, so it needs InsertEffectiveDate first for a date to be stored.
            string sqlSelect = @"UPDATE OTHERCODE_EFFDATE
 SET  [EFFECTIVE_DATE] = @EFFECTIVE_DATE
  WHERE  [OTHER_CODE]  = @OTHER_CODE";
            sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "OTHER_CODE", AllowanceCode }
            };
            try
            {
                // Same default-date rule as InsertEffectiveDate: passing new DateTime() clears the
                // stored date to NULL.
                if (EffectiveDate == new DateTime()) { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value); } else { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", EffectiveDate); }
                dbconn.ExecuteNonQuery(sqlSelect, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// DeleteEffectiveDate Information to Database
        /// </summary>
        /// <param name="AllowanceCode"></param>
        /// <param name="dbconn"></param>
        public void DeleteEffectiveDate(string AllowanceCode, DbConnect dbconn)
        {
            // Removes every effective-date row for the code, however many there are.
            string sqlSelect = "DELETE FROM OTHERCODE_EFFDATE WHERE OTHER_CODE=@OTHER_CODE";
            sqlSelect = sqlSelect.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                    { dbconn.ParamSyntax + "OTHER_CODE", AllowanceCode }
            };
            try
            {
                dbconn.ExecuteNonQuery(sqlSelect, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Check if table effective exists
        /// </summary>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public bool HasTableEffective(DbConnect dbconn)
        {
            int iResult = 0;
            // Matches on table name only, in any schema listed in INFORMATION_SCHEMA.TABLES for
            // this connection, so a table of the same name in another schema also counts.
            string sqlSelect = "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'OTHERCODE_EFFDATE'";

            try
            {
                // No parameter dictionary is passed because the table name is fixed in the SQL
                // text.
                dbconn.ExecuteScalar(sqlSelect, dbconn.dbTrans, ref iResult);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            // A count of zero means the table is absent; any count above zero, including matches
            // in several schemas, gives true.
            if (iResult == 0)
                return false;

            return true;
        }
    }
}
