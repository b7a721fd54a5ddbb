/*
 * Reads, counts, updates and re-seeds rows of the EXRATE exchange-rate table each year. Each
 * method runs one SQL text through a caller-supplied DbConnect inside its current dbTrans. Every
 * method builds its parameters in the shared param field and runs the statement. It then raises
 * any text left in dbconn.ErrMsg as an exception, so a failed statement surfaces as a throw rather
 * than as a return value. Rates are keyed by PERIOD, a six-character year-plus-month string,
 * together with CURR and EXCODE. The lookup, count and update methods fill CURR from TRANSACT_CURR
 * and EXCODE from CONTRACT_CURR.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class ExchangeRateDAL
    {
        /// <summary>
        /// Holds the parameters of the statement in progress. Each method replaces it before its
        /// call and sets it to null in finally, so two overlapping calls on one instance would
        /// share it.
        /// </summary>
        private Dictionary<string, object> param;

        #region Parameter
        public const string tablename = "EXRATE";
        #endregion

        // Constructors 
        public ExchangeRateDAL()
        {

        }

        #region Insert
        /// <summary>
        /// Rebuilds the twelve months of period.IniYear by copying every rate row of the same month
        /// in the year before.
        /// </summary>
        public int InitializeExchangeRate(Period period, DbConnect dbconn)
        {
            int retVal = 0;
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "Year", period.IniYear } };
            // The script first deletes periods Y01 through Y12 so a rerun does not duplicate rows.
            // It then loops months 1 to 12, padding months below 10 with a leading zero. For year
            // Y and month 3 it reads period (Y-1)03 and inserts each EX_RATE, CURR, EXCODE row
            // under Y03; month 11 maps (Y-1)11 to Y11. A month with no rows in the prior year
            // stays empty.
            string sSQL = "DECLARE @LOOPCOUNT INT; \r\n DECLARE @PERIODCNT VARCHAR(6); \r\n DECLARE @PERIOD VARCHAR(6); \r\n DECLARE @EX_RATE DOUBLE PRECISION; \r\n DECLARE @CURR NVARCHAR(8); \r\n DECLARE @EXCODE NVARCHAR(8); \r\n BEGIN \r\n DELETE FROM EXRATE WHERE PERIOD BETWEEN (SELECT CONVERT(NVARCHAR(4), @YEAR)+'01') AND (SELECT CONVERT(VARCHAR(4), @YEAR)+'12'); \r\n SET @LOOPCOUNT                = 1; \r\n WHILE @LOOPCOUNT <= 12 \r\n BEGIN \r\n       IF @LOOPCOUNT < 10 \r\n       BEGIN \r\n             SET @PERIODCNT    = (SELECT CONVERT(VARCHAR(4), @YEAR-1))         + '0' + (SELECT CONVERT(VARCHAR(1), @LOOPCOUNT)); \r\n             SET @PERIOD       = (SELECT CONVERT(VARCHAR(4), @YEAR))           + '0' + (SELECT CONVERT(VARCHAR(1), @LOOPCOUNT)); \r\n       END \r\n       ELSE \r\n       BEGIN \r\n             SET @PERIODCNT    = (SELECT CONVERT(VARCHAR(4), @YEAR-1))         + (SELECT CONVERT(VARCHAR(2), @LOOPCOUNT)); \r\n             SET @PERIOD       = (SELECT CONVERT(VARCHAR(4), @YEAR))           + (SELECT CONVERT(VARCHAR(2), @LOOPCOUNT)); \r\n       END \r\n       PRINT 'PERIOD FROM: ' + @PERIODCNT + ' PERIOD TO: ' + @PERIOD; \r\n       DECLARE EXRATE_CURSOR CURSOR FOR \r\n       SELECT EX_RATE, CURR, EXCODE FROM  EXRATE  WHERE PERIOD = @PERIODCNT; \r\n       OPEN        EXRATE_CURSOR; \r\n       FETCH NEXT FROM EXRATE_CURSOR INTO \r\n       @EX_RATE, @CURR, @EXCODE; \r\n       WHILE @@FETCH_STATUS = 0 \r\n       BEGIN \r\n             INSERT INTO  EXRATE  (PERIOD, EX_RATE, CURR, EXCODE) VALUES (@PERIOD, @EX_RATE, @CURR, @EXCODE); \r\n             FETCH NEXT FROM EXRATE_CURSOR INTO @EX_RATE, @CURR, @EXCODE; \r\n       END \r\n       CLOSE       EXRATE_CURSOR; \r\n       DEALLOCATE  EXRATE_CURSOR; \r\n       SET @LOOPCOUNT = @LOOPCOUNT + 1; \r\n END \r\n END ";

            try
            {
                // retVal starts at 0 and holds whatever ExecuteScalar writes back; the script
                // itself ends with no SELECT.
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref retVal, param);
                // A non-blank ErrMsg after the call marks the statement as failed, and its trimmed
                // text becomes the exception message.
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
                // Runs even when the call throws, so no parameters from this call carry into the
                // next one.
                param = null;
            }

            return retVal;
        }
        #endregion

        //Select : Get rate by period
        public DataTable GetRateByPeriod(ExRateData obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Returns every currency pair and rate of one period; a period with no rows gives an
            // empty table.
            string sSQL = "SELECT EX_RATE,CURR,EXCODE FROM EXRATE WHERE PERIOD=@PERIOD;";
            // Every @ in the SQL is swapped for the provider's parameter prefix, matching the
            // dictionary keys, which are built with the same prefix.
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PERIOD", obj.PERIOD },
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, ref dt, param);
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

            return dt;
        }
        //Select : Get rate by period && CurrencyCode
        public double GetRateByPeriodAndCurrencyCode(ExRateData obj, DbConnect dbconn)
        {
            double dt = 0; // No exchange rate 
            string sSQL = "SELECT EX_RATE FROM EXRATE WHERE PERIOD=@PERIOD AND CURR=@CURR AND EXCODE=@EXCODE;";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            // CURR is taken from TRANSACT_CURR and EXCODE from CONTRACT_CURR; the count and update
            // methods below use the same mapping.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PERIOD", obj.PERIOD }, { dbconn.ParamSyntax + "EXCODE", obj.CONTRACT_CURR }, { dbconn.ParamSyntax + "CURR", obj.TRANSACT_CURR },
            };
            try
            {
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref dt, param);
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

            return dt;
        }

        public int LoadByEXCODEANDPERIODANDCURR(ExRateData obj, DbConnect dbconn)
        {
            // Counts the rows for the period and currency pair. A result of 0 means no rate row
            // exists for that key.
            string sSQL = "SELECT COUNT(*) FROM EXRATE WHERE PERIOD=@PERIOD AND CURR=@CURR AND EXCODE=@EXCODE ";
            param = new Dictionary<string, object>() {
                {dbconn.ParamSyntax+"PERIOD",obj.PERIOD},
                {dbconn.ParamSyntax+"CURR",obj.TRANSACT_CURR},
                {dbconn.ParamSyntax+"EXCODE",obj.CONTRACT_CURR}};
            // The replace runs after the dictionary is built, which is harmless because the keys
            // already carry ParamSyntax.
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            int dt = 0;
            try
            {
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref dt, param);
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

            return dt;
        }

        //Update
        public void UpdateEXCHANGE(ExRateData obj, DbConnect dbconn)
        {
            // BOOK_RATE is written only when CustomizeCompany equals the single code tested here.
            // For any other value only EX_RATE changes.
            string sSQL = @"
 UPDATE 
 EXRATE
 SET 
 EX_RATE = @EX_RATE" + (obj.CustomizeCompany == "CALRILIO" ? @"
 ,BOOK_RATE = @BOOK_RATE" : "") + @"
 WHERE PERIOD = @PERIOD AND CURR=@CURR AND EXCODE=@EXCODE ";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            // BOOK_RATE is added for every caller, including those whose SQL has no BOOK_RATE
            // parameter.
            param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax+"PERIOD",obj.PERIOD},
                {dbconn.ParamSyntax+"CURR",obj.TRANSACT_CURR},
                {dbconn.ParamSyntax+"EXCODE",obj.CONTRACT_CURR},
                {dbconn.ParamSyntax+"EX_RATE",obj.EXCHANGE_RATE},
                {dbconn.ParamSyntax+"BOOK_RATE",obj.BOOK_KEEPING_RATE}
            };
            try
            {
                // The affected-row count is not checked, so a key with no matching row updates
                // nothing and raises no error.
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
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
    }
}
