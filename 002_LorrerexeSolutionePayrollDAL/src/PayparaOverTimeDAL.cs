/*
 * Reads and writes overtime parameter rows in the PPARA_OT table through a DbConnect that the
 * caller passes in, one SQL statement per method. Each method follows the same path: it writes SQL
 * with @ markers, swaps every @ for the connection's ParamSyntax, and builds a dictionary whose
 * keys use that same prefix plus the column name. It then runs the statement with the connection's
 * dbTrans and turns any nonblank ErrMsg into an exception. Inserts, deletes, counts and loads
 * select rows by PROFILECODE, while the two updates select by ID.
 */
#region Imports

using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using System;

#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Holds no connection of its own, so the connection, its transaction and their lifetime all
    /// belong to the caller of each method.
    /// </summary>
    public class PayparaOverTimeDAL
    {
        /// <summary>
        /// Parameter dictionary for the call in progress. Each method assigns a fresh one before
        /// running its statement, and most set it back to null in finally once the statement has
        /// run or failed.
        /// </summary>
        Dictionary<string, object> param;
        /// <summary>
        /// Table name that every statement in this class addresses, though the SQL strings spell
        /// PPARA_OT out directly.
        /// </summary>
        public const string tablename = "PPARA_OT";
        public PayparaOverTimeDAL()
        {
        }
        /// <summary>
        /// Adds one row with 19 columns taken from the business object. PROFILECODE comes from
        /// Profile.Code, so Profile must be set, and OT_DESC is filled from otname. ID is not in
        /// the column list, yet the update methods later locate the row by it.
        /// </summary>
        public void Insert(PayparaOverTime payparaovertime, DbConnect dbconn)
        {

            string sqlstatement = @"INSERT INTO PPARA_OT
 ([PROFILECODE],[OTTYPE],[OT_DESC],[OT_RATE],[IS_OT_CURR],[OT_STATUS],[IS_FUND],[IS_VOLUNTARY],
 [IS_SOCSO],[IS_NPL],[IS_TAX],[IS_SAL],[IS_GRP],[SHF_AVG_MTH],[OT_ORD_ADD_WAGE],[IS_PRORATE_HIRE_TERMINATE],[SDF_PERCENT],[SDF_MAX],[SDF_MIN])
 Values(@PROFILECODE,@OTTYPE,@OT_DESC,@OT_RATE,@IS_OT_CURR,@OT_STATUS,@IS_FUND,@IS_VOLUNTARY,
 @IS_SOCSO,@IS_NPL,@IS_TAX,@IS_SAL,@IS_GRP,@SHF_AVG_MTH,@OT_ORD_ADD_WAGE,@IS_PRORATE_HIRE_TERMINATE,@SDF_PERCENT,@SDF_MAX,@SDF_MIN) ";
            // Replaces every @ in the text, not only the markers. With a ParamSyntax of ':' the
            // marker @OT_RATE becomes :OT_RATE. These statements contain no other @, so only
            // markers change.
            sqlstatement = sqlstatement.Replace("@", dbconn.ParamSyntax);
            // Keys are built with the same prefix so that each one matches its marker after the
            // Replace above. A key spelled differently from its marker would not match it.
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "PROFILECODE", payparaovertime.Profile.Code},
                { dbconn.ParamSyntax + "OTTYPE", payparaovertime.ottype},
                { dbconn.ParamSyntax + "OT_DESC", payparaovertime.otname},
                { dbconn.ParamSyntax + "OT_RATE", payparaovertime.otrate},
                { dbconn.ParamSyntax + "IS_OT_CURR", payparaovertime.otcurrency},
                { dbconn.ParamSyntax + "OT_STATUS", payparaovertime.otstatus},
                { dbconn.ParamSyntax + "IS_FUND", payparaovertime.fund},
                { dbconn.ParamSyntax + "IS_VOLUNTARY", payparaovertime.voluntary},
                { dbconn.ParamSyntax + "IS_SOCSO", payparaovertime.socso},
                { dbconn.ParamSyntax + "IS_NPL", payparaovertime.npl},
                { dbconn.ParamSyntax + "IS_TAX", payparaovertime.tax},
                { dbconn.ParamSyntax + "IS_SAL", payparaovertime.sal},
                { dbconn.ParamSyntax + "IS_GRP", payparaovertime.grp},
                { dbconn.ParamSyntax + "SHF_AVG_MTH", payparaovertime.shiftaveragemonth},
                { dbconn.ParamSyntax + "OT_ORD_ADD_WAGE", payparaovertime.otordaddwage},
                { dbconn.ParamSyntax + "IS_PRORATE_HIRE_TERMINATE", payparaovertime.proratehiredterminate},
                { dbconn.ParamSyntax + "SDF_PERCENT", payparaovertime.sdfpercent},
                { dbconn.ParamSyntax + "SDF_MAX", payparaovertime.sdfmax},
                { dbconn.ParamSyntax + "SDF_MIN", payparaovertime.sdfmin}
             };
            try
            {
                // Runs with the connection's current dbTrans. Nothing here commits or rolls back.
                dbconn.ExecuteNonQuery(sqlstatement, dbconn.dbTrans, param);
                // The code treats a nonblank ErrMsg after the call as a failure reported without
                // an exception, and raises it as one so callers see a single kind of error.
                if (dbconn.ErrMsg.Trim() != string.Empty)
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
                // Clears the shared field whether the statement succeeded or threw.
                param = null;
            }
        }
        /// <summary>
        /// Changes nine columns of the row whose ID equals AutoID, taking OT_DESC from otdesc.
        /// PROFILECODE, OTTYPE and the other inserted columns keep their values. If no row has that
        /// ID, nothing changes, and no exception is raised unless ErrMsg is set.
        /// </summary>
        public void Update(PayparaOverTime payparaovertime, DbConnect dbconn)
        {

            string sqlstatement = @"
 UPDATE PPARA_OT
 SET    [OT_DESC] = @OT_DESC,
        [OT_RATE] = @OT_RATE,
        [OT_STATUS] = @OT_STATUS,
        [IS_FUND] = @IS_FUND,
        [IS_TAX] = @IS_TAX,
        [IS_GRP] = @IS_GRP,
        [IS_NPL] = @IS_NPL,
        [IS_SOCSO] = @IS_SOCSO,
        [SDF_MIN] = @SDF_MIN
 WHERE  ID = @ID ";
            sqlstatement = sqlstatement.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "OT_DESC", payparaovertime.otdesc },
                { dbconn.ParamSyntax + "OT_RATE", payparaovertime.otrate },
                { dbconn.ParamSyntax + "OT_STATUS", payparaovertime.otstatus },
                { dbconn.ParamSyntax + "IS_FUND", payparaovertime.fund },
                { dbconn.ParamSyntax + "IS_TAX", payparaovertime.tax },
                { dbconn.ParamSyntax + "IS_GRP", payparaovertime.grp },
                { dbconn.ParamSyntax + "IS_NPL", payparaovertime.npl },
                { dbconn.ParamSyntax + "IS_SOCSO", payparaovertime.socso },
                { dbconn.ParamSyntax + "SDF_MIN", payparaovertime.sdfmin },
                { dbconn.ParamSyntax + "ID",payparaovertime.AutoID }
            };
            try
            {
                dbconn.ExecuteNonQuery(sqlstatement, dbconn.dbTrans, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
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
        /// Same ID-keyed update as Update but over 13 columns. It adds IS_VOLUNTARY, IS_PCB,
        /// IS_PCB_FREQ, IS_SDF and IS_EIS and leaves IS_GRP untouched. IS_PCB, IS_PCB_FREQ, IS_SDF
        /// and IS_EIS are written here but are not in Insert's column list.
        /// </summary>
        public void Update_My(PayparaOverTime payparaovertime, DbConnect dbconn)
        {

            string sqlstatement = @"
 UPDATE PPARA_OT
 SET    [OT_DESC] = @OT_DESC,
        [OT_RATE] = @OT_RATE,
        [OT_STATUS] = @OT_STATUS,
        [IS_FUND] = @IS_FUND,
        [IS_TAX] = @IS_TAX,
        [IS_VOLUNTARY] = @IS_VOLUNTARY,
        [IS_SOCSO] = @IS_SOCSO,
        [IS_PCB] = @IS_PCB,
        [IS_PCB_FREQ] = @IS_PCB_FREQ,
        [IS_SDF] = @IS_SDF,
        [IS_NPL] = @IS_NPL,
        [SDF_MIN] = @SDF_MIN,
        [IS_EIS]=@IS_EIS
 WHERE  ID = @ID ";
            sqlstatement = sqlstatement.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax + "OT_DESC", payparaovertime.otdesc },
                { dbconn.ParamSyntax + "OT_RATE", payparaovertime.otrate },
                { dbconn.ParamSyntax + "OT_STATUS", payparaovertime.otstatus },
                { dbconn.ParamSyntax + "IS_FUND", payparaovertime.fund },
                { dbconn.ParamSyntax + "IS_TAX", payparaovertime.tax },
                { dbconn.ParamSyntax + "IS_VOLUNTARY", payparaovertime.voluntary },
                { dbconn.ParamSyntax + "IS_SOCSO", payparaovertime.socso },
                { dbconn.ParamSyntax + "IS_PCB", payparaovertime.pcb },
                { dbconn.ParamSyntax + "IS_PCB_FREQ", payparaovertime.pcbfreq },
                { dbconn.ParamSyntax + "IS_SDF", payparaovertime.sdf },
                { dbconn.ParamSyntax + "IS_NPL", payparaovertime.npl },
                { dbconn.ParamSyntax + "SDF_MIN", payparaovertime.sdfmin },
                { dbconn.ParamSyntax + "IS_EIS",payparaovertime.IS_EIS },
                { dbconn.ParamSyntax + "ID",payparaovertime.AutoID }
            };
            try
            {
                dbconn.ExecuteNonQuery(sqlstatement, dbconn.dbTrans, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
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
        /// Removes every PPARA_OT row for the profile, covering all overtime types at once. Only
        /// Profile.Code is read from the object, and a profile with no rows deletes nothing.
        /// </summary>
        public void DeleteByProfileCode(PayparaOverTime payparot, DbConnect dbconn)
        {
            string sqlstatement = @"DELETE FROM PPARA_OT WHERE PROFILECODE = @PROFILECODE";
            sqlstatement = sqlstatement.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "PROFILECODE", payparot.Profile.Code},
            };
            try
            {
                dbconn.ExecuteNonQuery(sqlstatement, dbconn.dbTrans, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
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
        public int GetPayparaOTByProfileCode(PayparaOverTime payparot, DbConnect dbconn)
        {
            // Starts at 0, and ExecuteScalar writes the COUNT result into it by ref, so a profile
            // with no rows yields 0.
            int i = 0;
            string sqlstatement = @" SELECT COUNT(*) FROM PPARA_OT  WHERE PROFILECODE = @PROFILECODE";
            sqlstatement = sqlstatement.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "PROFILECODE", payparot.Profile.Code},
            };
            try
            {
                dbconn.ExecuteScalar(sqlstatement, dbconn.dbTrans, ref i, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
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
            return i;
        }
        public DataTable LoadPayparaOverTimeByProfileCode(PayparaOverTime payparot, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Returns every column of the profile's rows, sorted by OTTYPE. A profile code with no
            // rows gives a table with no rows.
            string sqlstatement = @" SELECT * FROM PPARA_OT  WHERE PROFILECODE = @PROFILECODE ORDER BY OTTYPE";
            sqlstatement = sqlstatement.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "PROFILECODE", payparot.Profile.Code},
            };
            try
            {
                dbconn.FillTable(sqlstatement, dbconn.dbTrans, dt, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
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
            return dt;
        }
        public DataTable LoadPayparaOverTimeByDefaultProfileCode(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Same query as the previous method, but the profile code is fixed to the literal
            // DEFAULT, so it returns the rows stored under that code, sorted by OTTYPE.
            string sqlstatement = @" SELECT * FROM PPARA_OT  WHERE PROFILECODE = @PROFILECODE  ORDER BY OTTYPE";
            sqlstatement = sqlstatement.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "PROFILECODE", "DEFAULT"},
            };
            try
            {
                dbconn.FillTable(sqlstatement, dbconn.dbTrans, dt, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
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
            return dt;
        }
        /// <summary>
        /// Takes the profile code as a plain string rather than from a business object. It returns
        /// only the description column, with trailing blanks removed by rtrim and the result named
        /// OT_desc. There is no ORDER BY, so row order is whatever the database returns.
        /// </summary>
        public DataTable LoadDescription(DbConnect dbconn, string profilecode)
        {
            string sqlstatement = "Select rtrim(OT_desc)OT_desc from PPARA_OT where profilecode=@profilecode";
            // The lower-case @profilecode becomes the prefix plus profilecode, which matches the
            // key built below.
            sqlstatement = sqlstatement.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
              { dbconn.ParamSyntax + "profilecode", profilecode}
            };

            DataTable databasedt = new DataTable();

            // This method's finally does nothing, so param keeps this call's dictionary until the
            // next method replaces it.
            try
            {
                dbconn.FillTable(sqlstatement, dbconn.dbTrans, databasedt, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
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
            }
            return databasedt;
        }
        /// <summary>
        /// Counts rows that match both the profile and the given description. It returns 0 when
        /// none match, and a result above 0 means the description already exists in that profile.
        /// </summary>
        public int GetCountByOtDescAndProfileCode(string OtDesc, string ProfileCode, DbConnect dbconn)
        {
            int i = 0;
            // Both conditions must hold, so the same description under another profile code is not
            // counted.
            string sqlstatement = @" SELECT COUNT(*) FROM PPARA_OT  WHERE PROFILECODE = @PROFILECODE AND OT_DESC=@OT_DESC";
            sqlstatement = sqlstatement.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "PROFILECODE", ProfileCode},
                {dbconn.ParamSyntax + "OT_DESC", OtDesc}
            };
            try
            {
                dbconn.ExecuteScalar(sqlstatement, dbconn.dbTrans, ref i, param);
                if (dbconn.ErrMsg.Trim() != string.Empty)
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
            return i;
        }
    }
}
