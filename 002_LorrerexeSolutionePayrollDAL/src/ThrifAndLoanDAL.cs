/*
 * Inserts, updates, deletes and loads THRIFTLOAN rows through DbConnect inside dbconn.dbTrans.
 * Each method writes SQL with @ placeholders and swaps every @ for dbconn.ParamSyntax. It puts the
 * values in the shared param field, keyed by ParamSyntax plus the column name, runs the statement,
 * and turns a non-empty dbconn.ErrMsg into an exception. The finally block sets param to null on
 * every exit, so the field only holds data during one call, and an instance handles one call at a
 * time.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class ThrifAndLoanDAL
    {

        #region Initialize
        /// <summary>
        /// Each public method rebuilds this and its finally block clears it, so no value carries
        /// from one call to the next.
        /// </summary>
        Dictionary<string, object> param;
        public const string tablename = "THRIFTLOAN";
        #endregion

        #region Default Constructor
        public ThrifAndLoanDAL()
        { }
        #endregion

        #region Public Method
        public void Insert(ThrifAndLoanSetup obj, DbConnect dbconn)
        {
            // ID is not in the column list; Update and Delete find rows by it.
            string varSQL = @"INSERT INTO THRIFTLOAN
(
[CODE],
[EMP_NO],
[SUBSCRIPT],
[LOAN],
[INTEREST],
[DEPOSIT],
[TOTAL],
[PERIOD]
)
Values( 
@CODE,
@EMP_NO,
@SUBSCRIPT,
@LOAN,
@INTEREST,
@DEPOSIT,
@TOTAL, 
@PERIOD
)";
            // Every @ in the text is replaced, so placeholders and dictionary keys match: with a
            // ParamSyntax of ":" the SQL reads :CODE and the key is ":CODE". A literal @ added to
            // this SQL would be rewritten too.
            varSQL = varSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax +"CODE",obj.CODE },
                { dbconn.ParamSyntax +"EMP_NO",obj.EMP_NO },
                { dbconn.ParamSyntax +"SUBSCRIPT",obj.SUBSCRIPT },
                { dbconn.ParamSyntax +"LOAN",obj.LOAN },
                { dbconn.ParamSyntax +"INTEREST",obj.INTEREST },
                { dbconn.ParamSyntax +"DEPOSIT",obj.DEPOSIT },
                { dbconn.ParamSyntax +"TOTAL",obj.TOTAL },
                { dbconn.ParamSyntax +"PERIOD",obj.PERIOD }
            };
            // Errors reported through ErrMsg instead of thrown become an exception here, and the
            // catch passes every exception to the caller.
            try
            {
                dbconn.ExecuteNonQuery(varSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }

        }

        /// <summary>
        /// Overwrites every column, CODE and EMP_NO included, of the row whose ID equals obj.ID.
        /// The affected row count is not checked, so an unknown ID changes nothing and this method
        /// raises no error.
        /// </summary>
        public void Update(ThrifAndLoanSetup obj, DbConnect dbconn)
        {
            string varSQL = @"
UPDATE THRIFTLOAN
SET
[CODE] = @CODE,
[EMP_NO] = @EMP_NO,
[SUBSCRIPT] = @SUBSCRIPT,
[LOAN] = @LOAN,
[INTEREST] = @INTEREST,
[DEPOSIT] = @DEPOSIT,
[TOTAL] = @TOTAL,
[PERIOD] = @PERIOD 
WHERE
ID = @ID";
            varSQL = varSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax +"CODE",obj.CODE },
                { dbconn.ParamSyntax +"EMP_NO",obj.EMP_NO },
                { dbconn.ParamSyntax +"SUBSCRIPT",obj.SUBSCRIPT },
                { dbconn.ParamSyntax +"LOAN",obj.LOAN },
                { dbconn.ParamSyntax +"INTEREST",obj.INTEREST },
                { dbconn.ParamSyntax +"DEPOSIT",obj.DEPOSIT },
                { dbconn.ParamSyntax +"TOTAL",obj.TOTAL },
                { dbconn.ParamSyntax +"PERIOD",obj.PERIOD },   
                { dbconn.ParamSyntax +"ID",obj.ID }
            };
            try
            {
                dbconn.ExecuteNonQuery(varSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }

        }

        /// <summary>
        /// Removes the row with obj.ID; only ID is read from obj.
        /// </summary>
        public void Delete(ThrifAndLoanSetup obj, DbConnect dbconn)
        {
            string varSQL = @"DELETE FROM THRIFTLOAN
WHERE
[ID] = @ID";
            varSQL = varSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            {
                 { dbconn.ParamSyntax +"ID",obj.ID }
            };
            try
            {
                dbconn.ExecuteNonQuery(varSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Returns all THRIFTLOAN rows for obj.EMP_NO, or an empty table when there are none.
        /// ISNULL turns missing text into '' after RTRIM and missing amounts into 0, so those
        /// columns hold no DBNull.
        /// </summary>
        public DataTable LoadDataForTriefAndLoan(ThrifAndLoanSetup obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>()
            {
                { dbconn.ParamSyntax +"EMP_NO",obj.EMP_NO}
            };
            string varSQL = @"SELECT
 ID,ISNULL(RTRIM(CODE),'')CODE,
 ISNULL(RTRIM([EMP_NO]),'')[EMP_NO],
 ISNULL(SUBSCRIPT,0)SUBSCRIPT,
 ISNULL(LOAN,0)LOAN,
 ISNULL(INTEREST,0)INTEREST,
 ISNULL(DEPOSIT,0)DEPOSIT,
 ISNULL(TOTAL,0)TOTAL,
 ISNULL(PERIOD,'')PERIOD
 FROM THRIFTLOAN
     WHERE
 [EMP_NO] = @EMP_NO";
            varSQL = varSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(varSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }
        #endregion
    }
}
