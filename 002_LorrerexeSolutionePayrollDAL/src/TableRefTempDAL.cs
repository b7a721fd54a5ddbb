/*
 * Works on the staging table TABLE_REF_TEMP as a whole: no statement filters by user or document,
 * so each one touches every qualifying row. PrepareOT stamps the user, cycle, period and document
 * name and removes a given text from Field. SetAllOTtoC, SetOTL and SetNullRatetoOne rewrite field
 * codes and rates. CopytoTableRef appends the rows to TABLE_REF, and Clear empties the staging
 * table. Call order changes the outcome, because SetOTL cuts off the last character, which
 * SetAllOTtoC appends.
 */
using System;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Collections.Generic;

using System.Linq;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class TableRefTempDAL
    {
        /// <summary>
        /// Used only by PrepareOT and nulled in its finally block.
        /// </summary>
        private Dictionary<string, object> param;

        public const string tablename = "TABLE_REF_TEMP";

        /// <summary>
        /// Copies every staging row to TABLE_REF without deleting it; the rows stay until Clear
        /// runs. RATETYPE is recomputed on the way: Field 'OT1.0C' gets 'DR', 'BASIC' keeps its own
        /// RATETYPE, and every other field gets 'AT'.
        /// </summary>
        public void CopytoTableRef(DbConnect dbconn)
        {
            string cmdtext = @"INSERT INTO TABLE_REF ([USERID],[TABLE_NAME],[FIELD],[VALUE_EE],[VALUE_ER],[EMP_NO],[RATE],[FREQUENCY],[CURR_CODE],[EXRATE],[DOCNAME],[MESSAGE],[Working_Store],[RATETYPE],[TempType],[TCMAP],[ActFrom],[Trans_Date],[Period],[Cycle]) Select USERID,TABLE_NAME,FIELD,VALUE_EE,VALUE_ER,EMP_NO,RATE,FREQUENCY,CURR_CODE,EXRATE,DOCNAME,MESSAGE,Working_Store,CASE WHEN FIELD = 'OT1.0C' THEN 'DR' ELSE CASE WHEN FIELD = 'BASIC' THEN RATETYPE ELSE 'AT' END END as RATETYPE,TempType,TCMAP,ActFrom,Trans_Date,Period,Cycle from TABLE_REF_TEMP";

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        }
        public void SetAllOTtoC(DbConnect dbconn)
        {
            // Appends 'C' to every field starting with 'OT' after trimming trailing spaces, so
            // 'OT1.0  ' becomes 'OT1.0C'. Running it twice gives 'OT1.0CC', which no longer
            // matches the 'OT1.0C' test in CopytoTableRef.
            string cmdtext = @"Update TABLE_REF_TEMP SET TABLE_REF_TEMP.Field=RTRIM(TABLE_REF_TEMP.Field) + 'C' from TABLE_REF_TEMP where TABLE_REF_TEMP.FIELD like 'OT%'";

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        }

        public void SetNullRatetoOne(DbConnect dbconn)
        {
            // Fills a missing rate with '1'. Rows that already have a rate, including zero, are
            // left alone.
            string cmdtext = @"Update TABLE_REF_TEMP SET TABLE_REF_TEMP.Rate='1' from TABLE_REF_TEMP where TABLE_REF_TEMP.RATE is null";

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        }

        public void SetOTL(DbConnect dbconn)
        {
            // For employees with a positive increment_amt, replaces the last character of an OT
            // field with 'L'. This applies when the pay change takes effect after the transaction
            // date and before the first day of the month after Period. Example: after SetAllOTtoC,
            // 'OT1.0C' becomes 'OT1.0L'; run before it, 'OT1.0' would become 'OT1.L'.
            string cmdtext = @"Update TABLE_REF_TEMP SET TABLE_REF_TEMP.Field=left(LTRIM(TABLE_REF_TEMP.Field),LEN(LTRIM(TABLE_REF_TEMP.Field))-1) + 'L' from TABLE_REF_TEMP inner join  EMPLOYEE on EMPLOYEE.Emp_No=TABLE_REF_TEMP.EMP_NO inner join EMP_PROS on EMP_PROS.emp_no=TABLE_REF_TEMP.emp_no where TABLE_REF_TEMP.FIELD like 'OT%' and EMP_PROS.increment_amt>0 and EMP_PROS.PAY_EFFECTIVE_DATE>TABLE_REF_TEMP.Trans_Date and dateadd(mm,1,Convert(datetime,TABLE_REF_TEMP.Period + '01',111))>EMP_PROS.PAY_EFFECTIVE_DATE";

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        }
        /// <summary>
        /// Stamps every staging row with the caller's UserID, Cycle, Period and DocName and sets
        /// Table_Name to 'P_HTRX'. It also removes every occurrence of tablereftemp.Field from each
        /// row's Field, so a Field of 'X' turns 'XOT1.0' into 'OT1.0'. Period.Value is read, so
        /// Period must be set.
        /// </summary>
        public void PrepareOT(TableRef tablereftemp, DbConnect dbconn)
        {
            string cmdtext = @"Update TABLE_REF_TEMP Set Userid=@Userid,Table_Name='P_HTRX',Cycle=@Cycle,Period=@Period,DocName=@DocName,Field=Replace(Field,@F,'')";

            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "Userid", tablereftemp.UserID);
            param.Add(dbconn.ParamSyntax + "Cycle", tablereftemp.Cycle);
            param.Add(dbconn.ParamSyntax + "Period", tablereftemp.Period.Value);
            param.Add(dbconn.ParamSyntax + "DocName", tablereftemp.DocName);
            param.Add(dbconn.ParamSyntax + "F", tablereftemp.Field);

            // Here the dictionary is filled before the text swap; the order does not matter
            // because both use ParamSyntax.
            cmdtext = cmdtext.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        public void Clear(DbConnect dbconn)
        {
            // Deletes every staging row, regardless of user or document.
            string cmdtext = @"Delete From TABLE_REF_TEMP";

            try
            {
                dbconn.ExecuteNonQuery(cmdtext, dbconn.dbTrans);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        }

    }
}
