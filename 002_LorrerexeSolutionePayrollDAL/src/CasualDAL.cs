/*
 * Reads, writes and reports on CASUAL transaction rows for a payroll database, plus the
 * CASUAL_DEP_RATE rate table and a few CODE lookups. Most methods follow the same path. They build
 * SQL text and rewrite each '@' to dbconn.ParamSyntax. They fill the shared param dictionary with
 * keys that carry the same prefix, run the text through FillTable, ExecuteNonQuery or
 * ExecuteScalar on dbconn.dbTrans, and turn a non-blank dbconn.ErrMsg into an Exception. Money and
 * rate columns go through Query.Decrypt or Query.Encrypt fragments chosen by dbconn.IsEncrypt,
 * while list filters, XQuery and UQuery text and sort text from the Casual object are spliced into
 * the SQL as given. Several report methods first declare table variables or create temporary
 * tables named by the Casual object, then query against them in the same batch.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{

    /// <summary>
    /// The only data an instance holds between calls is the param field, which each method
    /// overwrites. The parameter prefix, the IsEncrypt switch, the transaction and the error text
    /// all come from the DbConnect passed to each call, so the connection can differ from one call
    /// to the next.
    /// </summary>
    public  class CasualDAL
    {
		#region Class Variable

        private Dictionary<String, object> param;
        /// <summary>
        /// Public name of the main table. The SQL strings in this class spell CASUAL out literally,
        /// so renaming the table means editing those strings as well as this constant.
        /// </summary>
        public const String tablename = "CASUAL";

		#endregion

        #region Public Method

        //Load all
        public IDataReader LoadAllDataByBatchNo(Casual obj,DbConnect dbconn)
        {
            // Loads the CASUAL rows of a batch, period and cycle with descriptions added: the
            // employee name from EMPLOYEE, department and section text from CODE under categories
            // 'DEP' and 'SEC', and the text of each of the five allowance codes from ALLOWNCE.
            // Every lookup is a scalar subquery, so a code with no match yields NULL and the row
            // is still returned. Amount-type columns come from the Query.Decrypt fragment for
            // dbconn.IsEncrypt and are re-aliased to their own names, so readers see the same
            // column names whatever the switch.
            string S = @"SELECT 
 [EMPCODE],
 (SELECT EMP_NAME FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = CASUAL.EMPCODE)EMPNAME,
 [PDATE],
 [PERIOD],
 [BATCHNO],
 [ID],
 [VOUCHER],
 (SELECT [DESC] FROM CODE WHERE CODE.CODE = CASUAL.DEPARTMENT_CODE AND CODE.CATEGORY = 'DEP')DEPARTMENT_CODE_DESC,
 [DEPARTMENT_CODE],"+ Query.Decrypt("RATE",dbconn.IsEncrypt) +@" RATE,
 [HOUR],"+ Query.Decrypt("AMOUNT", dbconn.IsEncrypt) +@" AMOUNT,
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE1 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE1_DESC,
 ALLOW_CODE1,
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE2 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE2_DESC,
 [ALLOW_CODE2],
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE3 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE3_DESC,
 [ALLOW_CODE3],
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE4 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE4_DESC,
 [ALLOW_CODE4],
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE5 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE5_DESC,
 [ALLOW_CODE5],"+ Query.Decrypt("AMOUNT1", dbconn.IsEncrypt) +" AMOUNT1," + Query.Decrypt("AMOUNT2", dbconn.IsEncrypt) + " AMOUNT2," + Query.Decrypt("AMOUNT3", dbconn.IsEncrypt) + " AMOUNT3," + Query.Decrypt("AMOUNT4", dbconn.IsEncrypt) + " AMOUNT4," + Query.Decrypt("AMOUNT5", dbconn.IsEncrypt) + " AMOUNT5," + Query.Decrypt("TOTAL_AMOUNT", dbconn.IsEncrypt) + " TOTAL_AMOUNT," + Query.Decrypt("OTHOURS", dbconn.IsEncrypt) + " OTHOURS," + Query.Decrypt("OTAMOUNT", dbconn.IsEncrypt) + @" OTAMOUNT,
 (SELECT [DESC] FROM CODE WHERE CODE.CODE = CASUAL.SECTION_CODE AND CODE.CATEGORY = 'SEC')SECTION_CODE_DESC,
 [SECTION_CODE],
 [CYCLE],
 [COMPANYCODE]";
            // The batch number is placed between quotes inside IN (...) rather than bound, so the
            // value B1','B2 produces IN ('B1','B2') and loads two batches; period and cycle stay
            // bound parameters. ReportType "EE" sorts by employee code only; any other value sorts
            // by batch first, then employee.
            if (obj.ReportType == "EE")
                S = S + @"
 FROM CASUAL WHERE BATCHNO IN ('" + obj.BATCHNO + "') " + "" + @"AND PERIOD=@PERIOD AND CYCLE=@CYCLE ORDER BY EMPCODE";
            else
                S = S + @"
 FROM CASUAL WHERE BATCHNO IN ('" + obj.BATCHNO + "') " + "" + @"AND  PERIOD=@PERIOD AND CYCLE=@CYCLE ORDER BY BATCHNO,EMPCODE";

            DataTable dtReturn = new DataTable();

            // @YEAR in the allowance subqueries is bound to PERIOD_OBJ.Year, so allowance
            // descriptions come from that year's ALLOWNCE entries, not from the year of each row's
            // PDATE.
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"BATCHNO",obj.BATCHNO},{dbconn.ParamSyntax +"YEAR",obj.PERIOD_OBJ.Year},{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE}};
            // Every '@' in the text is rewritten to the connection's parameter prefix. The
            // dictionary keys above use the same prefix, so names in the SQL and in the dictionary
            // match whatever ParamSyntax the connection uses.
            S = S.Replace("@",dbconn.ParamSyntax);

            try
            {
                // FillTable buffers the whole result into dtReturn. Failure is read from
                // dbconn.ErrMsg, which is trimmed first, so a message of only spaces counts as
                // success.
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            // The reader walks the table already filled in memory, so the caller can read it after
            // this method returns without any further database access.
            return dtReturn.CreateDataReader();
        }

        public IDataReader LoadAllDataByBatchNoAndRowRange(Casual obj, RowRange range,DbConnect dbconn)
        {


            // Page loader. The inner query numbers the matching rows with ROW_NUMBER() in
            // descending CASUAL.ID order, and the outer query keeps ranks from range.Start to
            // range.End, both inclusive. Start 21 and End 40 return the 21st to 40th rows counting
            // down from the highest ID. Here the batch is a bound parameter, so only one batch
            // matches. EMPLOYEE is joined in FROM, so rows without an employee are dropped, and
            // OTHOURS and OTAMOUNT are not selected. XQuery and UQuery follow the join condition
            // directly and must be text that continues the WHERE clause.
            string S = @"SELECT * FROM (" +
@"SELECT 
 [EMPCODE],
  EMP_NAME EMPNAME,
 [PDATE],
 [PERIOD],
 [BATCHNO],
 CASUAL.[ID],
 [VOUCHER],
 (SELECT [DESC] FROM CODE WHERE CODE.CODE = CASUAL.DEPARTMENT_CODE AND CODE.CATEGORY = 'DEP')DEPARTMENT_CODE_DESC,
 CASUAL.[DEPARTMENT_CODE]," + Query.Decrypt("RATE",dbconn.IsEncrypt) + @" RATE,
 [HOUR]," + Query.Decrypt("AMOUNT", dbconn.IsEncrypt) + @" AMOUNT,
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE1 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE1_DESC,
 ALLOW_CODE1,
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE2 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE2_DESC,
 [ALLOW_CODE2],
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE3 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE3_DESC,
 [ALLOW_CODE3],
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE4 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE4_DESC,
 [ALLOW_CODE4],
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE5 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE5_DESC,
 [ALLOW_CODE5]," + Query.Decrypt("AMOUNT1", dbconn.IsEncrypt) + " AMOUNT1," + Query.Decrypt("AMOUNT2", dbconn.IsEncrypt) + " AMOUNT2," + Query.Decrypt("AMOUNT3", dbconn.IsEncrypt) + " AMOUNT3," + Query.Decrypt("AMOUNT4", dbconn.IsEncrypt) + " AMOUNT4," + Query.Decrypt("AMOUNT5", dbconn.IsEncrypt) + " AMOUNT5," + Query.Decrypt("TOTAL_AMOUNT", dbconn.IsEncrypt) + @" TOTAL_AMOUNT,
 (SELECT [DESC] FROM CODE WHERE CODE.CODE = CASUAL.SECTION_CODE AND CODE.CATEGORY = 'SEC')SECTION_CODE_DESC,
 CASUAL.[SECTION_CODE],
 [CYCLE],
 CASUAL.[COMPANYCODE], ROW_NUMBER() OVER (ORDER BY CASUAL.ID DESC) AS RANK FROM CASUAL,EMPLOYEE WHERE BATCHNO=@BATCHNO AND PERIOD=@PERIOD AND CYCLE=@CYCLE " + @"
 AND CASUAL.EMPCODE = EMPLOYEE.EMP_NO " + obj.Query.XQuery + obj.Query.UQuery + @")AS CASUAL
 WHERE RANK BETWEEN @Start AND @End ORDER BY RANK,EMPCODE,ID";


            DataTable dtReturn = new DataTable();

            // Start and End are bound like the other values. The outer ORDER BY RANK keeps each
            // page in the same descending-ID order used for numbering, with EMPCODE and ID only
            // breaking ties that ROW_NUMBER never produces.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "BATCHNO", obj.BATCHNO }, { dbconn.ParamSyntax + "YEAR", obj.PERIOD_OBJ.Year }, { dbconn.ParamSyntax + "PERIOD", obj.PERIOD }, { dbconn.ParamSyntax + "CYCLE", obj.CYCLE }, { dbconn.ParamSyntax + "Start", range.Start }, { dbconn.ParamSyntax + "End", range.End } };
            S = S.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn.CreateDataReader();
        }





        //insert 
        public void Insert(Casual obj, DbConnect dbconn)
        {
            // Adds one CASUAL row. RATE, AMOUNT, AMOUNT1 to AMOUNT5, TOTAL_AMOUNT, OTHOURS and
            // OTAMOUNT are not parameters: each value is turned to text with ToString(), passed
            // through Query.Encrypt for dbconn.IsEncrypt, and written straight into the VALUES
            // list, which is why the dictionary has no entries for them. ID is not listed, so its
            // value is left to the database. When COMPANYCODE equals string.Empty the column and
            // its value are both left out; the two conditional pieces must stay in step so the
            // column and value counts match.
            string S = @"INSERT INTO 
 CASUAL
( 
 [EMPCODE], 
 [PDATE], 
 [PERIOD], 
 [BATCHNO], 
 [VOUCHER], 
 [DEPARTMENT_CODE], 
 [RATE], 
 [HOUR], 
 [AMOUNT], 
 [ALLOW_CODE1], 
 [ALLOW_CODE2], 
 [ALLOW_CODE3], 
 [ALLOW_CODE4], 
 [ALLOW_CODE5], 
 [AMOUNT1], 
 [AMOUNT2], 
 [AMOUNT3], 
 [AMOUNT4], 
 [AMOUNT5], 
 [TOTAL_AMOUNT],OTHOURS,OTAMOUNT, 
 [SECTION_CODE], 
 [CYCLE] " + (obj.COMPANYCODE != string.Empty ? @"
 ,[COMPANYCODE] " : @" ") + @"
 )  
 values( 
 @EMPCODE, 
 @PDATE, 
 @PERIOD, 
 @BATCHNO, 
 @VOUCHER, 
 @DEPARTMENT_CODE, " + Query.Encrypt(obj.RATE.ToString(),dbconn.IsEncrypt) + @",
 @HOUR, " + Query.Encrypt(obj.AMOUNT.ToString(), dbconn.IsEncrypt) + @",
 @ALLOW_CODE1, 
 @ALLOW_CODE2, 
 @ALLOW_CODE3, 
 @ALLOW_CODE4, 
 @ALLOW_CODE5, " + Query.Encrypt(obj.AMOUNT1.ToString(), dbconn.IsEncrypt) + "," + Query.Encrypt(obj.AMOUNT2.ToString(), dbconn.IsEncrypt) + "," + Query.Encrypt(obj.AMOUNT3.ToString(), dbconn.IsEncrypt) + "," + Query.Encrypt(obj.AMOUNT4.ToString(), dbconn.IsEncrypt) + "," + Query.Encrypt(obj.AMOUNT5.ToString(), dbconn.IsEncrypt) + "," + Query.Encrypt(obj.TOTAL_AMOUNT.ToString(), dbconn.IsEncrypt) + "," + Query.Encrypt(obj.OTHOURS.ToString(), dbconn.IsEncrypt) + "," + Query.Encrypt(obj.OTAMOUNT.ToString(), dbconn.IsEncrypt) + @",
 @SECTION_CODE, 
 @CYCLE " + (obj.COMPANYCODE != string.Empty ? @"
 ,@COMPANYCODE " : @" ") + @"
 ) ";

            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"EMPCODE",obj.EMPCODE},{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"BATCHNO",obj.BATCHNO},{dbconn.ParamSyntax +"VOUCHER",obj.VOUCHER},{dbconn.ParamSyntax +"DEPARTMENT_CODE",obj.DEPARTMENT_CODE},{dbconn.ParamSyntax +"HOUR",obj.HOUR},{dbconn.ParamSyntax +"ALLOW_CODE1",obj.ALLOW_CODE1},{dbconn.ParamSyntax +"ALLOW_CODE2",obj.ALLOW_CODE2},{dbconn.ParamSyntax +"ALLOW_CODE3",obj.ALLOW_CODE3},{dbconn.ParamSyntax +"ALLOW_CODE4",obj.ALLOW_CODE4},{dbconn.ParamSyntax +"ALLOW_CODE5",obj.ALLOW_CODE5},{dbconn.ParamSyntax +"SECTION_CODE",obj.SECTION_CODE},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE},{dbconn.ParamSyntax +"COMPANYCODE",obj.COMPANYCODE}};
            // DateTime.MinValue stands for an unset payment date and is stored as NULL; any other
            // date is stored as given. PDATE is added after the main dictionary because its value
            // depends on this test.
            if (obj.PDATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "PDATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PDATE", obj.PDATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(S, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }

        //update
        public void Update(Casual obj, DbConnect dbconn)
        {
            // Rewrites every column of the row whose ID equals obj.ID, with the same split as
            // Insert: plain columns as parameters, amount columns as Query.Encrypt text.
            // COMPANYCODE is set only when it is not string.Empty, so an empty value leaves the
            // stored company code as it was rather than clearing it.
            string S = @"UPDATE  CASUAL SET 
 [EMPCODE]=@EMPCODE, 
 [PDATE]=@PDATE, 
 [PERIOD]=@PERIOD, 
 [BATCHNO]=@BATCHNO, 
 [VOUCHER]=@VOUCHER, 
 [DEPARTMENT_CODE]=@DEPARTMENT_CODE, 
 [RATE]=" + Query.Encrypt(obj.RATE.ToString(), dbconn.IsEncrypt) + @",
 [HOUR]=@HOUR, 
 [AMOUNT]=" + Query.Encrypt(obj.AMOUNT.ToString(), dbconn.IsEncrypt) + @",
 [ALLOW_CODE1]=@ALLOW_CODE1, 
 [ALLOW_CODE2]=@ALLOW_CODE2, 
 [ALLOW_CODE3]=@ALLOW_CODE3, 
 [ALLOW_CODE4]=@ALLOW_CODE4, 
 [ALLOW_CODE5]=@ALLOW_CODE5, 
 [AMOUNT1]=" + Query.Encrypt(obj.AMOUNT1.ToString(), dbconn.IsEncrypt) + @",
 [AMOUNT2]=" + Query.Encrypt(obj.AMOUNT2.ToString(), dbconn.IsEncrypt) + @",
 [AMOUNT3]=" + Query.Encrypt(obj.AMOUNT3.ToString(), dbconn.IsEncrypt) + @",
 [AMOUNT4]=" + Query.Encrypt(obj.AMOUNT4.ToString(), dbconn.IsEncrypt) + @",
 [AMOUNT5]=" + Query.Encrypt(obj.AMOUNT5.ToString(), dbconn.IsEncrypt) + @",
 [OTHOURS]=" + Query.Encrypt(obj.OTHOURS.ToString(), dbconn.IsEncrypt) + @",
 [OTAMOUNT]=" + Query.Encrypt(obj.OTAMOUNT.ToString(), dbconn.IsEncrypt) + @",
 [TOTAL_AMOUNT]=" + Query.Encrypt(obj.TOTAL_AMOUNT.ToString(), dbconn.IsEncrypt) + @",
 [SECTION_CODE]=@SECTION_CODE, 
 [CYCLE]=@CYCLE " + (obj.COMPANYCODE != string.Empty ? @"
 ,[COMPANYCODE]=@COMPANYCODE " : @" ") + @"
 WHERE  
 [ID]=@ID ";

            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"EMPCODE",obj.EMPCODE},{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"BATCHNO",obj.BATCHNO},{dbconn.ParamSyntax +"VOUCHER",obj.VOUCHER},{dbconn.ParamSyntax +"DEPARTMENT_CODE",obj.DEPARTMENT_CODE},{dbconn.ParamSyntax +"HOUR",obj.HOUR},{dbconn.ParamSyntax +"ALLOW_CODE1",obj.ALLOW_CODE1},{dbconn.ParamSyntax +"ALLOW_CODE2",obj.ALLOW_CODE2},{dbconn.ParamSyntax +"ALLOW_CODE3",obj.ALLOW_CODE3},{dbconn.ParamSyntax +"ALLOW_CODE4",obj.ALLOW_CODE4},{dbconn.ParamSyntax +"ALLOW_CODE5",obj.ALLOW_CODE5},{dbconn.ParamSyntax +"SECTION_CODE",obj.SECTION_CODE},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE},{dbconn.ParamSyntax +"COMPANYCODE",obj.COMPANYCODE},{dbconn.ParamSyntax +"ID",obj.ID}};
            
                // As in Insert, an unset PDATE writes NULL, so updating a row whose date is
                // DateTime.MinValue clears any date the row had.
                if (obj.PDATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "PDATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PDATE", obj.PDATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(S, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }

        //delete
        /* command to delete record based on primary key */
        public void DeleteByID(Casual obj, DbConnect dbconn)
        {
            // Removes the single row whose ID equals obj.ID; no other field of obj is read.
            String S = @"DELETE FROM CASUAL
WHERE
[ID] = @ID";
            
            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"ID",obj.ID}};

            try
            {
                dbconn.ExecuteNonQuery(S, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }

        public void DeleteByBatch(Casual obj, DbConnect dbconn)
        {
            // Removes every row of the batch in all periods and cycles.
            // DeleteByBatchNoAndPeriodAndCycle limits the same delete to one period and cycle.
            String S = @"DELETE FROM CASUAL
WHERE
[BATCHNO] = @BATCHNO";

            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "BATCHNO", obj.BATCHNO } };

            try
            {
                dbconn.ExecuteNonQuery(S, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }

        public void DeleteByBatchNoAndPeriodAndCycle(Casual obj, DbConnect dbconn)
        {
            // Batch delete limited to one PERIOD and CYCLE, so rows of the same batch number in
            // other periods or cycles remain.
            String S = @"DELETE FROM CASUAL
WHERE
[BATCHNO] = @BATCHNO AND PERIOD=@PERIOD AND CYCLE=@CYCLE";


            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "BATCHNO", obj.BATCHNO },{dbconn.ParamSyntax +"PERIOD",obj.PERIOD}, { dbconn.ParamSyntax + "CYCLE", obj.CYCLE } };

            try
            {
                dbconn.ExecuteNonQuery(S, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }
        //load distinct period and cycle according to a from Period and To period
        public IDataReader LoadDistinctPeriodAndCycleByYear(List<Period> listPeriod, DbConnect dbconn)
        {
            // Returns each period and cycle pair that has CASUAL rows with PERIOD between the two
            // bounds, both inclusive, ordered by period. A period inside the bounds with rows in
            // two cycles gives two rows.
            string S = @"SELECT DISTINCT PERIOD, CYCLE FROM CASUAL WHERE PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD ORDER BY PERIOD";

            DataTable dtReturn = new DataTable();

            // listPeriod must hold at least two entries: element 0 gives the lower bound and
            // element 1 the upper. Any further elements are ignored.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "FROMPERIOD", listPeriod[0].Value }, { dbconn.ParamSyntax + "TOPERIOD", listPeriod[1].Value} };
            S = S.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn.CreateDataReader();
        }

        //update batch no by given period and cycle 
        public void UpdateBatchNoByPeriodAndCycle(Casual oldObj, Casual newObj,DbConnect dbconn)
        {
            // Moves rows from one batch number to another. Rows matching oldObj's BATCHNO, PERIOD
            // and CYCLE receive newObj.BATCHNO. Only BATCHNO is read from newObj, so the moved
            // rows keep their period and cycle.
            string S = @"UPDATE  CASUAL SET 
 [BATCHNO]=@NEWBATCHNO 
 WHERE  
 [BATCHNO]=@OLDBATCHNO AND PERIOD=@PERIOD AND CYCLE=@CYCLE";


            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"NEWBATCHNO",newObj.BATCHNO},{dbconn.ParamSyntax +"OLDBATCHNO",oldObj.BATCHNO},{dbconn.ParamSyntax +"PERIOD",oldObj.PERIOD},{dbconn.ParamSyntax +"CYCLE",oldObj.CYCLE}};

            try
            {
                dbconn.ExecuteNonQuery(S, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }

        public int RecordCountByBatchNoAndPeriodAndCycle(Casual obj,DbConnect dbconn)
        {
            int iCount = 0;
            // Counts rows of one batch, period and cycle that have an EMPLOYEE row and pass
            // obj.Query.XQuery. LoadAllDataByBatchNoAndRowRange appends UQuery as well, so the
            // count equals the number of rows that method can page through only when UQuery adds
            // no filter.
            string S = "SELECT COUNT(*) FROM CASUAL,EMPLOYEE " +@" WHERE  BATCHNO=@BATCHNO AND PERIOD=@PERIOD AND CYCLE=@CYCLE " + @" AND CASUAL.EMPCODE = EMPLOYEE.EMP_NO " + obj.Query.XQuery;


            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"BATCHNO",obj.BATCHNO},{dbconn.ParamSyntax +"YEAR",obj.PERIOD_OBJ.Year},{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE}};
            S = S.Replace("@", dbconn.ParamSyntax);

            try
            {
                // ExecuteScalar puts the COUNT(*) result into iCount through the ref argument;
                // iCount starts at 0 before the call.
                dbconn.ExecuteScalar(S, dbconn.dbTrans, ref iCount, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return iCount;
        }

        //load by department 
        public IDataReader LoadByCostCenterAndDeparmentAndDate(Casual obj,DbConnect dbconn)
        {
            // Summarises CASUAL rows by department, section and worker type for the given
            // department and section lists, with an optional payment-date range. FromDate and
            // ToDate stay empty unless FROMDATE is set; in that case the BETWEEN clause is also
            // left out, so the empty strings bound below are never compared.
            string FromDate = "";
            string ToDate = "";

            if (obj.FROMDATE != default(DateTime))
            {
                // Turns the date into a "yyyy/MM/dd" string under the invariant culture and drops
                // the time of day, so 5 March 2024 14:30 becomes "2024/03/05". AssumeUniversal
                // with AdjustToUniversal keeps the parsed value at midnight instead of shifting it
                // by the local offset. TODATE is converted only inside this branch, so it is read
                // only when FROMDATE is set.
                FromDate = DateTime.ParseExact(obj.FROMDATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                ToDate = DateTime.ParseExact(obj.TODATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            }

            // Grouping is by department code, section code and WORKER_TYPE, so each output row
            // belongs to one worker type. Its own triple of total amount, hours and distinct
            // worker count is filled, and the other two triples are 0. A department and section
            // with both 'C' and 'N' workers gives two rows, one with C_ values and one with N_
            // values. The DEPARTMENT_CODE and SECTION_CODE output columns hold the CODE
            // descriptions, not the codes. Both code lists are spliced into IN (...), so each must
            // be a comma list of quoted literals.
            string S = @"SELECT  
 (SELECT [DESC] FROM CODE WHERE CATEGORY = 'DEP' AND CODE = C.DEPARTMENT_CODE)DEPARTMENT_CODE,
 (SELECT [DESC] FROM CODE WHERE CATEGORY = 'SEC' AND CODE = C.SECTION_CODE)SECTION_CODE,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'C' THEN " + SumDecryptWithNullCheck("TOTAL_AMOUNT", dbconn.IsEncrypt) + @"  ELSE 0
 END C_TOTAL_AMOUNT,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'C' THEN ISNULL(SUM(([HOUR])),0)  ELSE 0
 END C_HOUR,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'C' THEN ISNULL(COUNT(DISTINCT(EMPCODE)),0)  ELSE 0
 END C_WORKER,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'A' THEN " + SumDecryptWithNullCheck("TOTAL_AMOUNT", dbconn.IsEncrypt) + @"  ELSE 0
 END A_TOTAL_AMOUNT,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'A' THEN ISNULL(SUM(([HOUR])),0)  ELSE 0
 END A_HOUR,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'A' THEN ISNULL(COUNT(DISTINCT(EMPCODE)),0)  ELSE 0
 END A_WORKER,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'N' THEN " + SumDecryptWithNullCheck("TOTAL_AMOUNT", dbconn.IsEncrypt) + @" ELSE 0
 END N_TOTAL_AMOUNT,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'N' THEN  SUM(ISNULL([HOUR],0)) ELSE 0
 END N_HOUR,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'N' THEN ISNULL(COUNT(DISTINCT(EMPCODE)),0)  ELSE 0
 END N_WORKER
 FROM CASUAL C, EMPLOYEE 
 WHERE C.DEPARTMENT_CODE IN (" + obj.DEPARTMENT_CODE + @")
 AND EMPLOYEE.EMP_NO = C.EMPCODE
 AND C.SECTION_CODE IN (" + obj.SECTION_CODE + ")";

            // The date filter is added only when FROMDATE is set. Both bounds are inclusive and
            // travel as bound string parameters.
            if (obj.FROMDATE != default(DateTime))
            {
                S = S + @"
 AND C.PDATE BETWEEN @FROMDATE AND @TODATE";
            }


            // The WORKER_TYPE test keeps only A, N and C, the three types the CASE columns report,
            // so every grouped row fills exactly one triple. EMP_NO <> '' drops employees with a
            // blank number.
            S = S + @"
 AND (EMPLOYEE.WORKER_TYPE = 'A' OR EMPLOYEE.WORKER_TYPE = 'N' OR EMPLOYEE.WORKER_TYPE = 'C') 
 AND EMPLOYEE.EMP_NO <> ''" + obj.Query.XQuery + obj.Query.UQuery + @"
 GROUP BY C.DEPARTMENT_CODE,C.SECTION_CODE,WORKER_TYPE
 ORDER BY DEPARTMENT_CODE";
               
            S = S.Replace("@", dbconn.ParamSyntax);
            // Both date keys are supplied whether or not the BETWEEN clause was added; without the
            // clause they are never read.
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"FROMDATE",FromDate},{dbconn.ParamSyntax +"TODATE",ToDate}};

            DataTable dtReturn = new DataTable();

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn.CreateDataReader();
        }

        /// <summary>
        /// Same three-way worker-type summary as LoadByCostCenterAndDeparmentAndDate, but grouped
        /// by payment date instead of by department and section.
        /// </summary>
        public IDataReader LoadByDateRange(Casual obj, DbConnect dbconn)
        {
            string FromDate = "";
            string ToDate = "";

            // Both dates are formatted here with no check on FROMDATE, while the filter below is
            // still added only when FROMDATE is set.
            FromDate = DateTime.ParseExact(obj.FROMDATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            ToDate = DateTime.ParseExact(obj.TODATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            
            

            string S = @"SELECT  PDATE,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'C' THEN " + SumDecryptWithNullCheck("TOTAL_AMOUNT", dbconn.IsEncrypt) + @"  ELSE 0
 END C_TOTAL_AMOUNT,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'C' THEN ISNULL(SUM(([HOUR])),0)  ELSE 0
 END C_HOUR,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'C' THEN ISNULL(COUNT(DISTINCT(EMPCODE)),0)  ELSE 0
 END C_WORKER,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'A' THEN " + SumDecryptWithNullCheck("TOTAL_AMOUNT", dbconn.IsEncrypt) + @"  ELSE 0
 END A_TOTAL_AMOUNT,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'A' THEN ISNULL(SUM(([HOUR])),0)  ELSE 0
 END A_HOUR,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'A' THEN ISNULL(COUNT(DISTINCT(EMPCODE)),0)  ELSE 0
 END A_WORKER,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'N' THEN " + SumDecryptWithNullCheck("TOTAL_AMOUNT", dbconn.IsEncrypt) + @" ELSE 0
 END N_TOTAL_AMOUNT,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'N' THEN  SUM(ISNULL([HOUR],0)) ELSE 0
 END N_HOUR,
 CASE WHEN EMPLOYEE.WORKER_TYPE = 'N' THEN ISNULL(COUNT(DISTINCT(EMPCODE)),0)  ELSE 0
 END N_WORKER
 FROM CASUAL C, EMPLOYEE
 WHERE " ;

            // REPORTTYPE picks the code filters: "1" filters on both the department and section
            // lists, "2" on sections only, "3" on departments only, and any other value on
            // neither. Each branch ends in AND so the employee join that follows completes the
            // condition. When no branch runs, the WHERE starts directly with that join.
            if (obj.REPORTTYPE == "1")
            {
                S = S + @"
 C.DEPARTMENT_CODE IN (" + obj.DEPARTMENT_CODE + @")
 AND C.SECTION_CODE IN (" + obj.SECTION_CODE + ") AND";
            }
            else if (obj.REPORTTYPE == "2")
            {

                S = S + @"
 C.SECTION_CODE IN (" + obj.SECTION_CODE + ") AND";
            }

            else if (obj.REPORTTYPE == "3")
            {

                S = S + @"
 C.DEPARTMENT_CODE IN (" + obj.DEPARTMENT_CODE + ") AND";
            }

            S = S + @"
  EMPLOYEE.EMP_NO = C.EMPCODE";

            if (obj.FROMDATE != default(DateTime))
            {
                S = S + @"
 AND C.PDATE BETWEEN @FROMDATE AND @TODATE";
            }

            // Grouping by PDATE and WORKER_TYPE gives up to three rows per date, one for each
            // worker type present on that date, ordered by date.
            S = S + @"
 AND (EMPLOYEE.WORKER_TYPE = 'A' OR EMPLOYEE.WORKER_TYPE = 'N' OR EMPLOYEE.WORKER_TYPE = 'C') 
 AND EMPLOYEE.EMP_NO <> ''" + obj.Query.XQuery + obj.Query.UQuery + @"
 GROUP BY PDATE,WORKER_TYPE 
 ORDER BY PDATE ";


            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "FROMDATE", FromDate }, { dbconn.ParamSyntax + "TODATE", ToDate } };

            DataTable dtReturn = new DataTable();

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn.CreateDataReader();
        }

        // for multiple process purpose
        public DataTable LoadDataByPeriodAndCycle(Casual obj,DbConnect dbconn)
        {
            string S = "";
            // Builds the amount column list once. Each of AMOUNT, AMOUNT1 to AMOUNT5,
            // TOTAL_AMOUNT, RATE, OTHOURS and OTAMOUNT becomes ISNULL(fragment,0) AS its own name,
            // so a NULL reads as 0 and the column names do not depend on what IsEncrypt puts in
            // the fragment.
            S = DecryptWithNullChecAndAilasName("AMOUNT", "AMOUNT", dbconn.IsEncrypt) + ", " + DecryptWithNullChecAndAilasName("AMOUNT1", "AMOUNT1", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("AMOUNT2", "AMOUNT2", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("AMOUNT3", "AMOUNT3", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("AMOUNT4", "AMOUNT4", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("AMOUNT5", "AMOUNT5", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("TOTAL_AMOUNT", "TOTAL_AMOUNT", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("RATE", "RATE", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("OTHOURS", "OTHOURS", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("OTAMOUNT", "OTAMOUNT", dbconn.IsEncrypt);
            // Returns every row for the period and cycle across all batches, not aggregated,
            // joined to EMPLOYEE for EMP_NAME. Only XQuery is applied, so UQuery restrictions do
            // not limit this result.
            string SQL = @"SELECT EMPCODE,PDATE,PERIOD,BATCHNO,CASUAL.ID,VOUCHER,CASUAL.DEPARTMENT_CODE,HOUR,ALLOW_CODE1,ALLOW_CODE2,ALLOW_CODE3,ALLOW_CODE4,ALLOW_CODE5,  
 CASUAL.SECTION_CODE, CYCLE, CASUAL.COMPANYCODE," + S + @",EMPLOYEE.EMP_NAME FROM CASUAL,EMPLOYEE " + @" WHERE PERIOD=@PERIOD AND CYCLE = @CYCLE AND CASUAL.EMPCODE = EMPLOYEE.EMP_NO " + obj.Query.XQuery;

            DataTable dtReturn= new DataTable();

            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE}};
            SQL = SQL.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(SQL, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        public DataTable LoadDistictBatchNo(DbConnect dbconn)
        {
            // Lists batch numbers that occur in CASUAL and are also active codes of category 'BAT'
            // in CODE. A batch whose code is missing or inactive is left out, and DISTINCT folds
            // the many rows of each batch into one.
            string S = @"SELECT DISTINCT BATCHNO FROM CASUAL,CODE WHERE BATCHNO = CODE  AND CATEGORY ='BAT' AND ISACTIVE =1";
            DataTable dtReturn = new DataTable();

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        /// <summary>
        /// Appends to sb a DECLARE of a table variable named tempTable with one column, FILTERVALUE
        /// NVARCHAR(12), on a clustered index, followed by INSERT statements that load every value
        /// of list. The list is split on commas and each piece is wrapped in parentheses as it
        /// stands, so the pieces must already be SQL literals: "'E1','E2'" becomes ('E1'),('E2').
        /// Because the variable is declared here, each tempTable name can be used only once in a
        /// batch, and each value must fit in 12 characters.
        /// </summary>
        private void InitializeTempTable(string list, string tempTable, ref StringBuilder sb)
        {
            string valueIns = String.Empty;
            IEnumerable<string> words = list.Split(',').Select<string, string>(bat => "(" + bat + ")");

            sb.AppendLine("DECLARE " + tempTable + " TABLE (FILTERVALUE NVARCHAR(12) INDEX IX1 CLUSTERED);");


            // SQL Server accepts at most 1000 row constructors in one INSERT ... VALUES, so longer
            // lists are written as several INSERTs. For 2500 values x runs through 0, 1 and 2,
            // writing values 1 to 1000, 1001 to 2000 and 2001 to 2500. The loop stops when x
            // reaches 3, because 3000 is not below 2500. Exactly 1000 values give a single INSERT
            // from this loop.
            if (words.Count() >= 1000)
            {
                int x = 0;
                while (x * 1000 < words.Count())
                {
                    string batVal = string.Join(",", words.Skip(x * 1000).Take(1000));
                    x++;
                    sb.AppendLine("INSERT INTO " + tempTable + " VALUES " + batVal + ";");

                }
            }
            else
            {
                // Fewer than 1000 values fit in a single INSERT.
                string batVal = string.Join(",", words);
                sb.AppendLine("INSERT INTO " + tempTable + " VALUES " + batVal + ";");

                }

            }

        /// <summary>
        /// Builds one SQL batch for the transaction listing. The batch first declares table
        /// variables for the chosen employee, batch, department and section lists, then runs a
        /// query with three common table expressions. T1 holds the CASUAL rows with employee names,
        /// SummedData totals selected P_HTRX pay codes per employee, and SummedBankTrx totals
        /// BANKTRX amounts per employee by payment kind. The final SELECT joins them so each CASUAL
        /// row appears once, while the per-employee totals appear on only one row per employee.
        /// </summary>
        public DataTable LoadTransactionListingReport(Casual obj,DbConnect dbconn)
        {
            // Each fragment stays empty unless its range flag is set, so an unused filter adds
            // nothing. The employee range feeds three fragments, one for CASUAL (alias C), one for
            // P_HTRX and one for BANKTRX, so one table variable filters all three sources alike.
            string WHERECLUSEEMP = string.Empty;
            string WHERECLUSEEMPP_HTRX = string.Empty;
            string WHERECLUSEEMPBANKTRX = string.Empty;
            string WHERECLUSEBATCH = string.Empty;
            string WHERECLUSEDEPT = string.Empty;
            string WHERECLUSESECTION = string.Empty;
            string WHERECLUSEDATE = string.Empty;
            // Starts as an empty dictionary rather than null, so FillTable receives a dictionary
            // even when no date range is added below.
            param = new Dictionary<string, object>();
            StringBuilder sbDeclare = new StringBuilder();

            if (obj.HAS_EMPLOYEE_RANGE)
            {
                // The filters test EXISTS against the table variable instead of listing values
                // inline, so the length of a list only affects the INSERT statements written by
                // InitializeTempTable.
                InitializeTempTable(obj.EMPCODE, obj.TempTableName, ref sbDeclare);
                WHERECLUSEEMP = "AND EXISTS (SELECT 1 FROM " + obj.TempTableName + " D WHERE D.FILTERVALUE = C.EMPCODE) ";
                WHERECLUSEEMPP_HTRX = "AND EXISTS (SELECT 1 FROM " + obj.TempTableName + " D WHERE D.FILTERVALUE = P_HTRX.EMPCODE) ";
                WHERECLUSEEMPBANKTRX = "AND EXISTS (SELECT 1 FROM " + obj.TempTableName + " D WHERE D.FILTERVALUE = BANKTRX.EMP_NO) ";
            }
            if (obj.HAS_BATCH_RANGE)
            {
                InitializeTempTable(obj.BATCHNO, obj.BatchTempTable, ref sbDeclare);
                WHERECLUSEBATCH = "AND EXISTS (SELECT 1 FROM " + obj.BatchTempTable + " D WHERE D.FILTERVALUE = C.BATCHNO) ";
            }
            if(obj.HAS_DEPARTMENT_RANGE)
            {
                InitializeTempTable(obj.DEPARTMENT_CODE, obj.DepartmentTempTable, ref sbDeclare);
                WHERECLUSEDEPT = "AND EXISTS (SELECT 1 FROM " + obj.DepartmentTempTable + " D WHERE D.FILTERVALUE = C.DEPARTMENT_CODE)";
            }
            if (obj.HAS_SECTION_RANGE)
            {
                InitializeTempTable(obj.SECTION_CODE, obj.SectionTempTable, ref sbDeclare);
                WHERECLUSESECTION = "AND EXISTS (SELECT 1 FROM " + obj.SectionTempTable + " D WHERE D.FILTERVALUE = C.SECTION_CODE) ";
            }
            // The date filter applies only when FROMDATE is set and HAS_DATE_RANGE is true. It
            // replaces the empty dictionary, and these two dates are the only bound parameters
            // this report uses.
            if (obj.FROMDATE != default(DateTime) && obj.HAS_DATE_RANGE)
            {
                string FromDate = DateTime.ParseExact(obj.FROMDATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                string ToDate = DateTime.ParseExact(obj.TODATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                WHERECLUSEDATE = " AND C.PDATE BETWEEN @FROMDATE AND @TODATE";
                param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "FROMDATE", FromDate }, { dbconn.ParamSyntax + "TODATE", ToDate } };
            }

            // The leading semicolon ends the last INSERT written by InitializeTempTable, because a
            // WITH clause must follow a terminated statement. In T1, rn numbers each employee's
            // rows by PDATE, and max_rn repeats the last rn over the whole partition, which equals
            // that employee's row count. Rows dated the 1st, 5th and 9th get rn 1, 2 and 3, each
            // with max_rn 3. XQuery and UQuery have "EMPLOYEE." replaced by "E." because the
            // employee table is aliased E here.
            sbDeclare.AppendLine(@"; WITH T1 AS( 
 	                SELECT *, 
	                LAST_VALUE(rn) OVER (PARTITION BY EMPCODE ORDER BY rn ASC ROWS BETWEEN UNBOUNDED PRECEDING AND UNBOUNDED FOLLOWING) AS max_rn
	                FROM (
                              SELECT 
                                  C.EMPCODE, 
                                  E.EMP_NAME AS EMPNAME, 
                                  RTRIM(LTRIM(C.BATCHNO))BATCHNO, 
                                  RTRIM(LTRIM(C.PERIOD))PERIOD, 
                                  C.CYCLE, 
                                  C.PDATE, 
                                  RTRIM(LTRIM(C.VOUCHER))VOUCHER, 
                                  C.DEPARTMENT_CODE, 
                                  ISNULL(C.RATE, 0) AS RATE, 
                                  ISNULL(C.HOUR, 0) AS[HOUR], 
                                  ISNULL(C.AMOUNT, 0) AS AMOUNT, 
                                  ISNULL(C.AMOUNT1, 0) + 
                                  ISNULL(C.AMOUNT2, 0) + 
                                  ISNULL(C.AMOUNT3, 0) + 
                                  ISNULL(C.AMOUNT4, 0) + 
                                  ISNULL(C.AMOUNT5, 0) AS TOTAL_ALLOW, 
                                  ROW_NUMBER() OVER(PARTITION BY C.EMPCODE ORDER BY C.PDATE) AS rn
                              FROM 
                                  CASUAL C 
                              INNER JOIN 
                                  EMPLOYEE E ON E.EMP_NO = C.EMPCODE 
                             WHERE 
                                  C.CYCLE IN (" + obj.CYCLE + @") 
                                  AND C.PERIOD IN(" + obj.PERIOD + @") 
                                  " + WHERECLUSEEMP + @"
                                  " + WHERECLUSEBATCH + @"
                                  " + WHERECLUSESECTION + @"
                                  " + WHERECLUSEDEPT + @"
                                  " + obj.Query.XQuery.Replace("EMPLOYEE.", "E.") + @"
                                  " + obj.Query.UQuery.Replace("EMPLOYEE.", "E.") + @"
                                  " + WHERECLUSEDATE + @"
				                  ) T1
                          ),
                 SummedData AS( 
                     SELECT  
                         EMPCODE, 
                         SUM(CASE WHEN PAYCODE = 'CDAC' THEN ISNULL(AMT_EE, 0) ELSE 0 END) AS[CDAC], 
                         SUM(CASE WHEN PAYCODE = 'CPFEMP' THEN ISNULL(AMT_EE, 0) ELSE 0 END) AS[CPFEE], 
                         SUM(CASE WHEN PAYCODE = 'CPFEMP' THEN ISNULL(AMT_ER, 0) ELSE 0 END) AS[CPFER], 
                         SUM(CASE WHEN PAYCODE = 'SINDA' THEN ISNULL(AMT_EE, 0) ELSE 0 END) AS[SINDA], 
                         SUM(CASE WHEN PAYCODE = 'MOSQ' THEN ISNULL(AMT_EE, 0) ELSE 0 END) AS[MOSQ], 
                         SUM(CASE WHEN PAYCODE = 'SDF' THEN ISNULL(AMT_ER, 0) ELSE 0 END) AS[SDF], 
                         SUM(CASE WHEN PAYCODE = 'EUCF' THEN ISNULL(AMT_EE, 0) ELSE 0 END) AS[EUCF] 
                     FROM 
                         P_HTRX 
                     WHERE 
                         CYCLE IN (" + obj.CYCLE + @") 
                         AND PERIOD IN(" + obj.PERIOD + @") 
		                 AND PAYCODE IN ('CDAC', 'CPFEMP', 'SINDA', 'MOSQ', 'SDF', 'EUCF')
                         " + WHERECLUSEEMPP_HTRX + @"
                     GROUP BY 
                         EMPCODE 
                 ), 
                 SummedBankTrx AS( 
                     SELECT  
                         BANKTRX.EMP_NO AS EMPCODE, 
                         SUM(CASE WHEN BANK_ID = 'CASH' AND ISNULL(TRAN_AMT, 0) > 0 THEN ISNULL(TRAN_AMT, 0) ELSE 0 END) AS[CASH], 
                         SUM(CASE WHEN BANK_ID NOT IN('CASH', 'CHEQ') AND ISNULL(TRAN_AMT, 0) > 0 THEN ISNULL(TRAN_AMT, 0) ELSE 0 END) AS[BANK], 
                         SUM(CASE WHEN BANK_ID = 'CHEQ' AND ISNULL(TRAN_AMT, 0) > 0 THEN ISNULL(TRAN_AMT, 0) ELSE 0 END) AS[CHEQ], 
                         SUM(CASE WHEN BANK_ID IN('CHEQ', 'BANK') AND ISNULL(TRAN_AMT, 0) < 0 THEN ISNULL(TRAN_AMT, 0) ELSE 0 END) AS[OTHER] 
                     FROM 
                         BANKTRX 
                     WHERE 
                         CYCLE IN (" + obj.CYCLE + @") 
                         AND PERIOD IN(" + obj.PERIOD + @") 
                         " + WHERECLUSEEMPBANKTRX + @"
                     GROUP BY 
                         BANKTRX.EMP_NO)
                 SELECT 
                     T1.EMPCODE, 
                     T1.EMPNAME, 
                     T1.BATCHNO, 
                     T1.PERIOD, 
                     T1.CYCLE, 
                     T1.PDATE, 
                     T1.VOUCHER, 
                     T1.DEPARTMENT_CODE,  
                     CONVERT(DECIMAL(18, 2), T1.RATE) AS RATE, 
                      CONVERT(DECIMAL(18, 2), T1.[HOUR]) AS[HOUR],  
                     CONVERT(DECIMAL(18, 2), T1.AMOUNT) AS AMOUNT, 
                      CONVERT(DECIMAL(18, 2), T1.TOTAL_ALLOW) AS TOTAL_ALLOW, 
                       CASE WHEN T1.rn = T1.max_rn THEN CONVERT(DECIMAL(18,2), SD.[CDAC]) ELSE NULL END AS[CDAC], 
                       CASE WHEN T1.rn = T1.max_rn THEN CONVERT(DECIMAL(18,2), SD.[CPFEE]) ELSE NULL END AS[CPFEE], 
                       CASE WHEN T1.rn = T1.max_rn THEN CONVERT(DECIMAL(18,2), SD.[CPFER]) ELSE NULL END AS[CPFER], 
                       CASE WHEN T1.rn = T1.max_rn THEN CONVERT(DECIMAL(18,2), SD.[SINDA]) ELSE NULL END AS[SINDA], 
                       CASE WHEN T1.rn = T1.max_rn THEN CONVERT(DECIMAL(18,2), SD.[MOSQ]) ELSE NULL END AS[MOSQ], 
                       CASE WHEN T1.rn = T1.max_rn THEN CONVERT(DECIMAL(18,2), SD.[SDF]) ELSE NULL END AS[SDF], 
                       CASE WHEN T1.rn = T1.max_rn THEN CONVERT(DECIMAL(18,2), SD.[EUCF]) ELSE NULL END AS[EUCF], 
                       CASE WHEN T1.rn = T1.max_rn THEN CONVERT(DECIMAL(18,2), SB.[CASH]) ELSE NULL END AS[CASH], 
                       CASE WHEN T1.rn = T1.max_rn THEN CONVERT(DECIMAL(18,2), SB.[BANK]) ELSE NULL END AS[BANK], 
                       CASE WHEN T1.rn = T1.max_rn THEN CONVERT(DECIMAL(18,2), SB.[CHEQ]) ELSE NULL END AS[CHEQ], 
                       CASE WHEN T1.rn = T1.max_rn THEN CONVERT(DECIMAL(18,2), SB.[OTHER]) ELSE NULL END AS[OTHER] 
                 FROM 
                     T1 as T1 
                 LEFT JOIN 
                     SummedData SD ON T1.EMPCODE = SD.EMPCODE 
                 LEFT JOIN 
                     SummedBankTrx SB ON T1.EMPCODE = SB.EMPCODE 
                 ORDER BY " + obj.SORTBY +"");




            // The finished batch holds the declarations, the INSERTs and the query. SummedData
            // adds AMT_EE for CDAC, SINDA, MOSQ and EUCF. It adds AMT_ER for SDF, and splits
            // CPFEMP into CPFEE from AMT_EE and CPFER from AMT_ER. SummedBankTrx takes positive
            // TRAN_AMT as CASH or CHEQ by BANK_ID, and as BANK for any other BANK_ID. Negative
            // amounts under CHEQ or BANK go to OTHER, so 500 under CHEQ adds to CHEQ and -50 under
            // CHEQ adds to OTHER.
            string S = sbDeclare.ToString();


            DataTable dtReturn = new DataTable();
            S = S.Replace("@", dbconn.ParamSyntax);

            try
            {
                // In the result only the row where rn equals max_rn, the employee's latest by
                // PDATE, carries the CDAC to OTHER totals; the other rows hold NULL there. Summing
                // any of those columns over the report therefore counts each employee once. The
                // rows are sorted by obj.SORTBY exactly as given, so it must be a non-empty
                // ordering valid against the final column list.
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }

        public DataTable LoadTransactionListingReportByDepartment(Casual obj,DbConnect dbconn)
        {
            // Department-level totals for the listing, built as one batch. The table variable
            // @TEMP is loaded with one row per matching combination of CASUAL, P_HTRX and BANKTRX
            // rows for the same employee, period and cycle, and the summary is read back from it.
            // That three-way join repeats each employee many times, so hours and amounts are not
            // summed from @TEMP. They come from correlated subqueries on CASUAL per employee,
            // department, period and cycle.
            string FromDate = "";
            string ToDate = "";

            if (obj.FROMDATE != default(DateTime) && obj.HAS_DATE_RANGE)
            {
                FromDate = DateTime.ParseExact(obj.FROMDATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                ToDate = DateTime.ParseExact(obj.TODATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);

            }

            // When dbconn.IsEncrypt is "T" the two amount columns of @TEMP are varbinary(150),
            // otherwise float, so the column types follow the same switch as the Query.Decrypt
            // fragments. The PERIOD and CYCLE lists are spliced into IN (...) as given.
            string S = @"DECLARE @TEMP AS  TABLE (EMPCODE nchar(12) ," + (dbconn.IsEncrypt == "T" ? "AMT_EE varbinary(150)" : " AMT_EE float") + "," + (dbconn.IsEncrypt == "T" ? "AMT_ER varbinary(150)" : " AMT_ER float") + @", PAYCODE nchar(20), 
 PERIOD nchar(6),CYCLE nchar(1),DEPARTMENT_CODE_DESC nvarchar(50),DEPARTMENT_CODE nvarchar(20)) 
 INSERT INTO @TEMP 
 SELECT  P.EMPCODE," + DecryptWithNullCheck("AMT_EE", dbconn.IsEncrypt) + " AMT_EE," + DecryptWithNullCheck("AMT_ER", dbconn.IsEncrypt) + @" AMT_ER,PAYCODE, 
 P.PERIOD,P.CYCLE, 
 (SELECT [DESC] FROM CODE WHERE CODE = C.DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMENT_CODE_DESC,  C.DEPARTMENT_CODE 
 FROM CASUAL C,P_HTRX P,BANKTRX B  
 WHERE C.EMPCODE=P.EMPCODE 
 AND C.PERIOD=P.PERIOD  
 AND C.CYCLE=P.CYCLE  
 AND C.EMPCODE=B.EMP_NO 
 AND C.PERIOD=B.PERIOD 
 AND C.CYCLE=B.CYCLE 
 AND C.PERIOD  IN(" + obj.PERIOD + @") 
 AND C.CYCLE IN (" + obj.CYCLE + @") ";

            if (obj.FROMDATE != default(DateTime) && obj.HAS_DATE_RANGE)
            {
                S += @"
 AND C.PDATE  BETWEEN @FROMDATE AND @TODATE";
            }

            // The batch, department and section lists are added only when their HAS_..._RANGE flag
            // is set. The filters that follow drop trial-run pay rows (TRIAL_RUN 'T'), the
            // excluded FIXED_, leave and total pay codes, and rows where both amounts are 0. The
            // employee subquery applies XQuery and UQuery to EMPLOYEE without an alias.
            S = S +
                (obj.HAS_BATCH_RANGE ? @"
 AND C.BATCHNO IN (" + obj.BATCHNO + @") " : "")
                +
                (obj.HAS_DEPARTMENT_RANGE ? @"
 AND C.DEPARTMENT_CODE IN (" + obj.DEPARTMENT_CODE + @") " : "")
                +
                (obj.HAS_SECTION_RANGE ? @"
 AND C.SECTION_CODE IN (" + obj.SECTION_CODE + @") " : "")

                + @"
 AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')  
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)  
 AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') 
 AND (" + DecryptWithNullCheck("AMT_EE", dbconn.IsEncrypt) + " <> 0 OR " + DecryptWithNullCheck("AMT_ER",dbconn.IsEncrypt) + @"  <> 0) 
 AND C.EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + obj.Query.XQuery + obj.Query.UQuery + @")
 SELECT DISTINCT DEPARTMENT_CODE_DESC,DEPARTMENT_CODE, COUNT(DISTINCT EMPCODE) AS HEADCOUNT,
 ISNULL(SUM(A.[HOUR]),0) [HOUR],ISNULL(SUM(A.[AMOUNT]),0) [AMOUNT], 
 SUM(A.[CDAC])[CDAC], 
 SUM(A.[CPFEE])[CPFEE],SUM(A.[CPFER])[CPFER],SUM(A.[SINDA])[SINDA],SUM(A.[MOSQ])[MOSQ], 
 SUM(A.[SDF])[SDF],SUM(A.[EUCF])[EUCF],ISNULL(SUM(A.CASH),0)CASH, ISNULL(SUM(A.BANK),0)BANK, ISNULL(SUM(A.CHEQ),0)CHEQ, ISNULL(SUM(A.OTHER),0)OTHER 
 FROM 
  ( 
 SELECT DISTINCT EMPCODE, DEPARTMENT_CODE,DEPARTMENT_CODE_DESC,PERIOD,CYCLE, 
 (SELECT SUM([HOUR]) FROM CASUAL C WHERE C.DEPARTMENT_CODE = T.DEPARTMENT_CODE AND C.EMPCODE = T.EMPCODE AND C.PERIOD=T.PERIOD AND C.CYCLE=T.CYCLE ) [HOUR], 
 (SELECT " + SumDecryptWithNullCheck("AMOUNT", dbconn.IsEncrypt) + " FROM CASUAL C WHERE C.DEPARTMENT_CODE = T.DEPARTMENT_CODE AND C.EMPCODE = T.EMPCODE AND C.PERIOD = T.PERIOD AND C.CYCLE = T.CYCLE) AMOUNT, " + @"
 CONVERT (FLOAT,0) [CDAC], 
 CONVERT (FLOAT,0) [CPFEE], 
 CONVERT (FLOAT,0) [CPFER],  
 CONVERT (FLOAT,0) [SINDA], 
 CONVERT (FLOAT,0) [MOSQ], 
 CONVERT (FLOAT,0) [SDF], 
 CONVERT (FLOAT,0) [EUCF], 
 (SELECT DISTINCT " + DecryptWithNullCheck("BANKTRX.TRAN_AMT",dbconn.IsEncrypt) + " FROM BANKTRX WHERE EMP_NO = T.EMPCODE AND PERIOD  =T.PERIOD AND CYCLE =T.CYCLE AND (" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + ">0 AND BANKTRX.BANK_ID ='CASH')) [CASH],  " + @"
 (SELECT DISTINCT " + DecryptWithNullCheck("BANKTRX.TRAN_AMT",dbconn.IsEncrypt) + " FROM BANKTRX WHERE EMP_NO = T.EMPCODE AND PERIOD  =T.PERIOD AND CYCLE =T.CYCLE AND (" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + ">0 AND BANKTRX.BANK_ID NOT IN ('CASH','CHEQ'))) [BANK], " + @"
 (SELECT DISTINCT " + DecryptWithNullCheck("BANKTRX.TRAN_AMT",dbconn.IsEncrypt) + " FROM BANKTRX WHERE EMP_NO = T.EMPCODE AND PERIOD  =T.PERIOD AND CYCLE =T.CYCLE AND (" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + ">0 AND BANKTRX.BANK_ID='CHEQ')) [CHEQ], " + @"
 (SELECT DISTINCT " + DecryptWithNullCheck("BANKTRX.TRAN_AMT",dbconn.IsEncrypt) + " FROM BANKTRX WHERE EMP_NO = T.EMPCODE AND PERIOD  =T.PERIOD AND CYCLE =T.CYCLE AND (" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + @"<0 AND BANKTRX.BANK_ID IN('CHEQ','BANK'))) [OTHER]  
 FROM @TEMP T 
 GROUP BY DEPARTMENT_CODE,DEPARTMENT_CODE_DESC,PERIOD,CYCLE,EMPCODE 
 )A 
 GROUP BY DEPARTMENT_CODE_DESC,DEPARTMENT_CODE 
 ORDER BY DEPARTMENT_CODE_DESC ";
            // The result has one row per department. HEADCOUNT counts distinct employees, and HOUR
            // and AMOUNT add the per-employee subquery totals. CDAC to EUCF are fixed at 0 in this
            // query. CASH, BANK, CHEQ and OTHER add each employee's distinct TRAN_AMT of that kind
            // for the period and cycle. An employee with 8 and 4 hours in one department
            // contributes 12 hours once, however many P_HTRX and BANKTRX rows matched.
            DataTable dtReturn = new DataTable();
            S = S.Replace("@", dbconn.ParamSyntax);
            // Both date keys are supplied whether or not the date clause was added.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "FROMDATE", FromDate }, { dbconn.ParamSyntax + "TODATE", ToDate } };
            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }

        public DataTable LoadTransactionListingReportBySection(Casual obj, DbConnect dbconn)
        {
            // Section counterpart of LoadTransactionListingReportByDepartment, keyed on
            // SECTION_CODE and the 'SEC' descriptions instead of departments. It uses the same
            // @TEMP three-way join, the same per-employee subqueries for hours and amounts, and
            // the same zero pay-code columns.
            string FromDate = "";
            string ToDate = "";

            if (obj.FROMDATE != default(DateTime) && obj.HAS_DATE_RANGE)
            {
                FromDate = DateTime.ParseExact(obj.FROMDATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                ToDate = DateTime.ParseExact(obj.TODATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);

            }

            // The @TEMP amount columns follow the IsEncrypt switch as in the department version;
            // here the last two columns carry the section description and code.
            string S = @"DECLARE @TEMP AS  TABLE (EMPCODE nchar(12) ," + (dbconn.IsEncrypt == "T" ? "AMT_EE varbinary(150)" : " AMT_EE float") + "," + (dbconn.IsEncrypt == "T" ? "AMT_ER varbinary(150)" : " AMT_ER float") + @", PAYCODE nchar(20), 
 PERIOD nchar(6),CYCLE nchar(1),SECTION_CODE_DESC nvarchar(50),SECTION_CODE nvarchar(20)) 
 INSERT INTO @TEMP 
 SELECT  P.EMPCODE," + DecryptWithNullCheck("AMT_EE", dbconn.IsEncrypt) + " AMT_EE," + DecryptWithNullCheck("AMT_ER", dbconn.IsEncrypt) + @" AMT_ER,PAYCODE, 
 P.PERIOD,P.CYCLE, 
 (SELECT [DESC] FROM CODE WHERE CODE = C.SECTION_CODE AND CATEGORY='SEC')SECTION_CODE_DESC,  C.SECTION_CODE 
 FROM CASUAL C,P_HTRX P,BANKTRX B  
 WHERE C.EMPCODE=P.EMPCODE 
 AND C.PERIOD=P.PERIOD  
 AND C.CYCLE=P.CYCLE  
 AND C.EMPCODE=B.EMP_NO 
 AND C.PERIOD=B.PERIOD 
 AND C.CYCLE=B.CYCLE 
 AND C.PERIOD  IN(" + obj.PERIOD + @") 
 AND C.CYCLE IN (" + obj.CYCLE + @") ";


            if (obj.FROMDATE != default(DateTime) && obj.HAS_DATE_RANGE)
            {
                S += @"
 AND C.PDATE  BETWEEN @FROMDATE AND @TODATE";
            }
            // The optional batch, section and department lists come before the same pay-code,
            // trial-run, non-zero-amount and employee filters used by the department version.
            S = S +
                (obj.HAS_BATCH_RANGE ? @"
 AND C.BATCHNO IN (" + obj.BATCHNO + @") " : "")
                +
                (obj.HAS_SECTION_RANGE ? @"
 AND C.SECTION_CODE IN (" + obj.SECTION_CODE + @") " : "")
                +
                (obj.HAS_DEPARTMENT_RANGE ? @"
 AND C.DEPARTMENT_CODE IN (" + obj.DEPARTMENT_CODE + @") " : "")
                + @"
 AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')  
 AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)  
 AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') 
 AND (" + DecryptWithNullCheck("AMT_EE", dbconn.IsEncrypt) + " <> 0 OR " + DecryptWithNullCheck("AMT_ER",dbconn.IsEncrypt) + @"  <> 0) 
 AND C.EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + obj.Query.XQuery + obj.Query.UQuery + @")
 SELECT DISTINCT SECTION_CODE_DESC,SECTION_CODE, COUNT(DISTINCT EMPCODE) AS HEADCOUNT,
 ISNULL(SUM(A.[HOUR]),0) [HOUR],ISNULL(SUM(A.[AMOUNT]),0) [AMOUNT], 
 SUM(A.[CDAC])[CDAC], 
 SUM(A.[CPFEE])[CPFEE],SUM(A.[CPFER])[CPFER],SUM(A.[SINDA])[SINDA],SUM(A.[MOSQ])[MOSQ], 
 SUM(A.[SDF])[SDF],SUM(A.[EUCF])[EUCF],ISNULL(SUM(A.CASH),0)CASH, ISNULL(SUM(A.BANK),0)BANK, ISNULL(SUM(A.CHEQ),0)CHEQ, ISNULL(SUM(A.OTHER),0)OTHER 
 FROM 
  ( 
 SELECT DISTINCT EMPCODE, SECTION_CODE,SECTION_CODE_DESC,PERIOD,CYCLE, 
 (SELECT SUM([HOUR]) FROM CASUAL C WHERE C.SECTION_CODE = T.SECTION_CODE AND C.EMPCODE = T.EMPCODE AND C.PERIOD=T.PERIOD AND C.CYCLE=T.CYCLE ) [HOUR], 
 (SELECT " + SumDecryptWithNullCheck("AMOUNT", dbconn.IsEncrypt) + " FROM CASUAL C WHERE C.SECTION_CODE = T.SECTION_CODE AND C.EMPCODE = T.EMPCODE AND C.PERIOD = T.PERIOD AND C.CYCLE = T.CYCLE) AMOUNT, " + @"
 CONVERT (FLOAT,0) [CDAC], 
 CONVERT (FLOAT,0) [CPFEE], 
 CONVERT (FLOAT,0) [CPFER],  
 CONVERT (FLOAT,0) [SINDA], 
 CONVERT (FLOAT,0) [MOSQ], 
 CONVERT (FLOAT,0) [SDF], 
 CONVERT (FLOAT,0) [EUCF], 
 (SELECT DISTINCT " + DecryptWithNullCheck("BANKTRX.TRAN_AMT",dbconn.IsEncrypt) + " FROM BANKTRX WHERE EMP_NO = T.EMPCODE AND PERIOD  =T.PERIOD AND CYCLE =T.CYCLE AND (" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + ">0 AND BANKTRX.BANK_ID ='CASH')) [CASH],  " + @"
 (SELECT DISTINCT " + DecryptWithNullCheck("BANKTRX.TRAN_AMT",dbconn.IsEncrypt) + " FROM BANKTRX WHERE EMP_NO = T.EMPCODE AND PERIOD  =T.PERIOD AND CYCLE =T.CYCLE AND (" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + ">0 AND BANKTRX.BANK_ID NOT IN ('CASH','CHEQ'))) [BANK], " + @"
 (SELECT DISTINCT " + DecryptWithNullCheck("BANKTRX.TRAN_AMT",dbconn.IsEncrypt) + " FROM BANKTRX WHERE EMP_NO = T.EMPCODE AND PERIOD  =T.PERIOD AND CYCLE =T.CYCLE AND (" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + ">0 AND BANKTRX.BANK_ID='CHEQ')) [CHEQ], " + @"
 (SELECT DISTINCT " + DecryptWithNullCheck("BANKTRX.TRAN_AMT",dbconn.IsEncrypt) + @" FROM BANKTRX WHERE EMP_NO = T.EMPCODE AND PERIOD  =T.PERIOD AND CYCLE =T.CYCLE AND (" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + @"<0 AND BANKTRX.BANK_ID IN('CHEQ','BANK'))) [OTHER]  
 FROM @TEMP T 
 GROUP BY SECTION_CODE,SECTION_CODE_DESC,PERIOD,CYCLE,EMPCODE 
 )A 
 GROUP BY SECTION_CODE_DESC,SECTION_CODE 
 ORDER BY SECTION_CODE_DESC ";
                        // One row per section results, with HEADCOUNT as distinct employees and
                        // the payment kinds split by BANK_ID and sign in the same way as the
                        // department report.
                        DataTable dtReturn = new DataTable();
            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "FROMDATE", FromDate }, { dbconn.ParamSyntax + "TODATE", ToDate } };
            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }

        public DataTable LoadSectionSummaryReportFromP_HTRX(Casual obj, DbConnect dbconn)
        {

            // Totals P_HTRX amounts per PAYCODE, for CDAC, CPFEMP, SINDA, MOSQ, SDF and EUCF only,
            // over employees who have CASUAL rows in the given periods and cycles, optionally
            // limited to a section list. For SDF the summed employer amount is floored to a whole
            // number and cast to DECIMAL(18,2), so a sum of 12.75 becomes 12.00. Other pay codes
            // keep the plain sum.
            string S = " SELECT " + SumDecryptWithNullCheck("AMT_EE", dbconn.IsEncrypt) + @" AMT_EE, 
 CASE WHEN PAYCODE = 'SDF' THEN CAST(FLOOR(" + SumDecryptWithNullCheck("AMT_ER", dbconn.IsEncrypt) + @") AS DECIMAL(18,2)) ELSE " + SumDecryptWithNullCheck("AMT_ER", dbconn.IsEncrypt) + @" END AS AMT_ER,
 PAYCODE FROM P_HTRX WHERE PERIOD IN(" + obj.PERIOD + ") AND CYCLE IN (" + obj.CYCLE + ")"+@"
 AND P_HTRX.EMPCODE IN 
  ( 
     SELECT EMPCODE FROM CASUAL C,EMPLOYEE WHERE " + (obj.HAS_SECTION_RANGE ? @" C.SECTION_CODE IN (" + obj.SECTION_CODE + @") AND " : "") + @"
     PERIOD IN(" + obj.PERIOD + ") AND CYCLE IN (" + obj.CYCLE + ") " + @"
     AND EMPLOYEE.EMP_NO<>'' " + obj.Query.XQuery + obj.Query.UQuery;
            // ISCPFWORKERONLY "T" adds FUND_LEVY IN ('CLASS1','PR') inside the employee subquery,
            // so only those employees' pay rows are summed.
            if (obj.ISCPFWORKERONLY == "T")
            {
                S = S + @"
  AND FUND_LEVY IN ('CLASS1','PR')";
            }
            // The join condition and the closing parenthesis of the subquery are appended after
            // the optional FUND_LEVY test, because that test must sit inside the subquery.
            // Appending them earlier would place FUND_LEVY on the outer P_HTRX query.
            S = S + @"
     AND EMP_NO = C.EMPCODE  ) ";
            // Outer P_HTRX filters keep non-trial rows of the listed pay codes that have at least
            // one non-zero amount. The result has one row per pay code that has such rows, so a
            // pay code with nothing to report is absent rather than 0.
            S = S + @"
  AND (PAYCODE IS NOT NULL OR PAYCODE <> '')   
  AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)   
  AND PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE')  
  AND PAYCODE IN ('CDAC','CPFEMP','SINDA','MOSQ','SDF','EUCF')
  AND (" + DecryptWithNullCheck("AMT_EE", dbconn.IsEncrypt) + " <> 0 OR " + DecryptWithNullCheck("AMT_ER", dbconn.IsEncrypt) + @" <> 0) 
  GROUP BY PAYCODE";

            DataTable dtReturn = new DataTable();
            S = S.Replace("@", dbconn.ParamSyntax);
            try
            {
                // Every value is already in the text, so the FillTable overload without a
                // dictionary is used.
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }
        public DataTable LoadPaymentTransaction(Casual obj, DbConnect dbconn)
        {

            // Collects into the table variable @EMPTABLE the distinct employees with CASUAL rows
            // in the department list, periods and cycles, after XQuery and UQuery. Their BANKTRX
            // amounts for the same periods and cycles are then totalled by payment kind.
            string S = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12)) 
INSERT INTO @EMPTABLE 
SELECT DISTINCT EMPCODE FROM CASUAL C, EMPLOYEE WHERE EMP_NO = C.EMPCODE AND C.DEPARTMENT_CODE IN (" + obj.DEPARTMENT_CODE + ")"+ @"
     AND PERIOD IN(" + obj.PERIOD + ") AND CYCLE IN (" + obj.CYCLE + ") " + @"
     AND EMPLOYEE.EMP_NO<>'' " + obj.Query.XQuery + obj.Query.UQuery + @"";           
                        
                      
            S = S + @"

";
            // Each of the four SELECTs is an aggregate with no GROUP BY, so each returns exactly
            // one row, 0 when nothing matches because of the ISNULL wrapper. The literal
            // PAYMENT_TYPE keeps the rows distinct under UNION, so the result is four rows: CASH,
            // BANK, CHEQ and OTHER. Positive amounts are split by BANK_ID, with anything other
            // than CASH or CHEQ counted as BANK; negative amounts under CHEQ or BANK form OTHER.
            S = S + @" SELECT 'CASH' AS PAYMENT_TYPE, " + SumDecryptWithNullCheck("TRAN_AMT", dbconn.IsEncrypt) + " PAYMENT_AMT FROM BANKTRX INNER JOIN @EMPTABLE EMPTABLE ON BANKTRX.EMP_NO = EMPTABLE.EMP_NO " + @"
WHERE (" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + " >0 AND BANKTRX.BANK_ID ='CASH') AND BANKTRX.PERIOD IN(" + obj.PERIOD + @") AND BANKTRX.CYCLE IN (" + obj.CYCLE + ") " + @"
UNION 
SELECT 'BANK' AS PAYMENT_TYPE, " + SumDecryptWithNullCheck("TRAN_AMT", dbconn.IsEncrypt) + " PAYMENT_AMT FROM BANKTRX INNER JOIN @EMPTABLE EMPTABLE ON BANKTRX.EMP_NO = EMPTABLE.EMP_NO " + @"
WHERE ((" + DecryptWithNullCheck("BANKTRX.TRAN_AMT",dbconn.IsEncrypt) + ">0 AND BANKTRX.BANK_ID NOT IN ('CASH','CHEQ'))) "+ @"
AND BANKTRX.PERIOD IN(" + obj.PERIOD + @") AND BANKTRX.CYCLE IN (" + obj.CYCLE + ") " + @"
UNION 
SELECT 'CHEQ' AS PAYMENT_TYPE, " + SumDecryptWithNullCheck("TRAN_AMT", dbconn.IsEncrypt) + " PAYMENT_AMT FROM BANKTRX INNER JOIN @EMPTABLE EMPTABLE ON BANKTRX.EMP_NO = EMPTABLE.EMP_NO " + @"
WHERE(" + DecryptWithNullCheck("BANKTRX.TRAN_AMT",dbconn.IsEncrypt) + " > 0 AND BANKTRX.BANK_ID = 'CHEQ') AND BANKTRX.PERIOD IN(" + obj.PERIOD + ") AND BANKTRX.CYCLE IN(" + obj.CYCLE + ") " + @"
UNION 
SELECT 'OTHER' AS PAYMENT_TYPE, " + SumDecryptWithNullCheck("TRAN_AMT", dbconn.IsEncrypt) + " PAYMENT_AMT FROM BANKTRX INNER JOIN @EMPTABLE EMPTABLE ON BANKTRX.EMP_NO = EMPTABLE.EMP_NO " + @"
WHERE(" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + " < 0 AND BANKTRX.BANK_ID IN('CHEQ', 'BANK')) AND BANKTRX.PERIOD IN(" + obj.PERIOD + ") AND BANKTRX.CYCLE IN(" + obj.CYCLE + ")";

            DataTable dtReturn = new DataTable();
            S = S.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }

        public DataTable LoadPaymentTransactionBySection(Casual obj, DbConnect dbconn)
        {

            // Same four-row payment summary as LoadPaymentTransaction, but the employee set comes
            // from an optional section list instead of a required department list. With
            // HAS_SECTION_RANGE false, every employee with CASUAL rows in the periods and cycles
            // is included.
            string S = @"DECLARE @EMPTABLE AS TABLE (EMP_NO NVARCHAR(12)) 
INSERT INTO @EMPTABLE 
SELECT DISTINCT EMPCODE FROM CASUAL C, EMPLOYEE WHERE EMP_NO = C.EMPCODE " + (obj.HAS_SECTION_RANGE ? @"
 AND C.SECTION_CODE IN (" + obj.SECTION_CODE + ")" : "")+ @"
     AND PERIOD IN(" + obj.PERIOD + ") AND CYCLE IN (" + obj.CYCLE + ") " + @"
     AND EMPLOYEE.EMP_NO<>'' " + obj.Query.XQuery + obj.Query.UQuery + @"";
            S = S + @"

";
            S = S + @" SELECT 'CASH' AS PAYMENT_TYPE, " + SumDecryptWithNullCheck("TRAN_AMT", dbconn.IsEncrypt) + " PAYMENT_AMT FROM BANKTRX INNER JOIN @EMPTABLE EMPTABLE ON BANKTRX.EMP_NO = EMPTABLE.EMP_NO " + @"
WHERE (" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + " >0 AND BANKTRX.BANK_ID ='CASH') AND BANKTRX.PERIOD IN(" + obj.PERIOD + @") AND BANKTRX.CYCLE IN (" + obj.CYCLE + ") " + @"
UNION 
SELECT 'BANK' AS PAYMENT_TYPE, " + SumDecryptWithNullCheck("TRAN_AMT", dbconn.IsEncrypt) + " PAYMENT_AMT FROM BANKTRX INNER JOIN @EMPTABLE EMPTABLE ON BANKTRX.EMP_NO = EMPTABLE.EMP_NO " + @"
WHERE ((" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + ">0 AND BANKTRX.BANK_ID NOT IN ('CASH','CHEQ'))) " + @"
AND BANKTRX.PERIOD IN(" + obj.PERIOD + @") AND BANKTRX.CYCLE IN (" + obj.CYCLE + ") " + @"
UNION 
SELECT 'CHEQ' AS PAYMENT_TYPE, " + SumDecryptWithNullCheck("TRAN_AMT", dbconn.IsEncrypt) + " PAYMENT_AMT FROM BANKTRX INNER JOIN @EMPTABLE EMPTABLE ON BANKTRX.EMP_NO = EMPTABLE.EMP_NO " + @"
WHERE(" + DecryptWithNullCheck("BANKTRX.TRAN_AMT",dbconn.IsEncrypt) + " > 0 AND BANKTRX.BANK_ID = 'CHEQ') AND BANKTRX.PERIOD IN(" + obj.PERIOD + ") AND BANKTRX.CYCLE IN(" + obj.CYCLE + ") " + @"
UNION 
SELECT 'OTHER' AS PAYMENT_TYPE, " + SumDecryptWithNullCheck("TRAN_AMT", dbconn.IsEncrypt) + " PAYMENT_AMT FROM BANKTRX INNER JOIN @EMPTABLE EMPTABLE ON BANKTRX.EMP_NO = EMPTABLE.EMP_NO " + @"
WHERE(" + DecryptWithNullCheck("BANKTRX.TRAN_AMT", dbconn.IsEncrypt) + " < 0 AND BANKTRX.BANK_ID IN('CHEQ', 'BANK')) AND BANKTRX.PERIOD IN(" + obj.PERIOD + ") AND BANKTRX.CYCLE IN(" + obj.CYCLE + ")";

            DataTable dtReturn = new DataTable();
            S = S.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }

        public DataTable LoadDepartmentSummaryReport(Casual obj, DbConnect dbconn)
        {

            // The inner query totals CASUAL per department for the given worker types, periods,
            // cycles and departments: distinct employee count, hours, AMOUNT and TOTAL_AMOUNT,
            // with CDAC to ALLOW_O fixed at 0. The outer query groups again by description and
            // code; the inner rows are already one per department, so its sums carry them through.
            // WORKERTYPE, PERIOD, CYCLE and DEPARTMENT_CODE are spliced into IN (...), so each
            // must be a comma list of literals such as 'A','C'.
            string S = @"  SELECT DEPARTMENT_CODE_DESC,DEPARTMENT_CODE,SUM(HEADCOUNT)HEADCOUNT,SUM([HOUR])HOUR, 
 SUM(AMOUNT)AMOUNT,SUM(TOTAL_AMOUNT)TOTAL_AMOUNT,SUM(CDAC)CDAC,SUM(CPFEE)CPFEE,SUM(CPFER)CPFER,
 SUM(SINDA)SINDA,SUM(MOSQ)MOSQ,SUM(SDF)SDF,SUM(EUCF)EUCF,SUM(ALLOW_N)ALLOW_N,SUM(ALLOW_O)ALLOW_O 
 FROM ( 
 SELECT DISTINCT (SELECT [DESC] FROM CODE WHERE CODE = C.DEPARTMENT_CODE AND CATEGORY='DEP')DEPARTMENT_CODE_DESC, C.DEPARTMENT_CODE, 
 COUNT(DISTINCT EMPCODE)AS HEADCOUNT, 
 SUM(C.[HOUR])AS [HOUR], 
 " + SumDecryptWithNullCheck("C.AMOUNT", dbconn.IsEncrypt) + @"AS AMOUNT, 
 " + SumDecryptWithNullCheck("C.TOTAL_AMOUNT", dbconn.IsEncrypt) + @" AS TOTAL_AMOUNT, 
 CONVERT (FLOAT,0)[CDAC],
 CONVERT (FLOAT,0)[CPFEE],
 CONVERT (FLOAT,0)[CPFER],
 CONVERT (FLOAT,0)[SINDA],
 CONVERT (FLOAT,0)[MOSQ],
 CONVERT (FLOAT,0)[SDF],
 CONVERT (FLOAT,0)[EUCF],
 CONVERT (FLOAT,0)ALLOW_N,
 CONVERT(FLOAT,0)ALLOW_O 
 FROM CASUAL C,EMPLOYEE  
 WHERE   
 C.EMPCODE = EMPLOYEE.EMP_NO   
 AND EMPLOYEE.WORKER_TYPE IN (" + obj.WORKERTYPE + @")  
 AND C.PERIOD  IN(" + obj.PERIOD + @")   
 AND C.CYCLE IN (" + obj.CYCLE + @")   
 AND C.DEPARTMENT_CODE IN (" + obj.DEPARTMENT_CODE + @")   
 AND EMPLOYEE.EMP_NO<>''" + obj.Query.XQuery + obj.Query.UQuery + @"
 GROUP BY C.DEPARTMENT_CODE ) A 
 GROUP BY DEPARTMENT_CODE_DESC,DEPARTMENT_CODE 
 ORDER BY DEPARTMENT_CODE_DESC";
                
            DataTable dtReturn = new DataTable();
            S = S.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }

        public DataTable LoadDepartmentSummaryReportFromP_HTRX(Casual obj, DbConnect dbconn)
        {

            // Department counterpart of LoadSectionSummaryReportFromP_HTRX. The employee subquery
            // requires the department list instead of an optional section list; the pay-code
            // filters, the FUND_LEVY option and the SDF flooring are the same.
            string S = " SELECT " + SumDecryptWithNullCheck("AMT_EE", dbconn.IsEncrypt) + @" AMT_EE, 
 CASE WHEN PAYCODE = 'SDF' THEN CAST(FLOOR(" + SumDecryptWithNullCheck("AMT_ER", dbconn.IsEncrypt) + @") AS DECIMAL(18,2)) ELSE " + SumDecryptWithNullCheck("AMT_ER", dbconn.IsEncrypt) + @" END AS AMT_ER,
 PAYCODE FROM P_HTRX WHERE PERIOD IN(" + obj.PERIOD + ") AND CYCLE IN (" + obj.CYCLE + ")" + @"
 AND P_HTRX.EMPCODE IN 
  ( 
     SELECT EMPCODE FROM CASUAL C,EMPLOYEE WHERE C.DEPARTMENT_CODE IN (" + obj.DEPARTMENT_CODE + @")
     AND PERIOD IN(" + obj.PERIOD + ") AND CYCLE IN (" + obj.CYCLE + ") " + @"
     AND EMPLOYEE.EMP_NO<>'' " + obj.Query.XQuery + obj.Query.UQuery;
            // As in the section version, ISCPFWORKERONLY "T" keeps only CLASS1 and PR employees
            // inside the subquery.
            if (obj.ISCPFWORKERONLY == "T")
            {
                S = S + @"
  AND FUND_LEVY IN ('CLASS1','PR')";
            }
            // Must follow the optional FUND_LEVY text so the subquery closes after it.
            S = S + @"
     AND EMP_NO = C.EMPCODE  ) ";
            // One row per reported pay code with non-zero amounts, grouped across all matched
            // employees.
            S = S + @"
  AND (PAYCODE IS NOT NULL OR PAYCODE <> '')   
  AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)   
  AND PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE')  
  AND PAYCODE IN ('CDAC','CPFEMP','SINDA','MOSQ','SDF','EUCF')
  AND (" + DecryptWithNullCheck("AMT_EE", dbconn.IsEncrypt) + " <> 0 OR " + DecryptWithNullCheck("AMT_ER", dbconn.IsEncrypt) + @" <> 0) 
  GROUP BY PAYCODE";




            DataTable dtReturn = new DataTable();
            S = S.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }

        public DataTable LoadAllownceWithFundType(Casual obj, DbConnect dbconn)
        {

            // Per department, sums AMOUNT1 to AMOUNT5 and splits them by the IS_FUND flags of the
            // five allowance codes. Rows whose allowance codes map to the same flag combination
            // fold into one output row, and different combinations give separate rows. HAVING
            // drops groups whose five sums add to 0, so amounts of 30 and -30 in AMOUNT1, with
            // nothing else, leave no row.
            string S = @"  SELECT DEPARTMENT_CODE,SUM(ISNULL(AMOUNT1,0))AMOUNT1,SUM(ISNULL(AMOUNT2,0))AMOUNT2,SUM(ISNULL(AMOUNT3,0))AMOUNT3,SUM(ISNULL(AMOUNT4,0))AMOUNT4,SUM(ISNULL(AMOUNT5,0))AMOUNT5, 
 CODE1,CODE2,CODE3,CODE4,CODE5 
 FROM ( 
 SELECT 
 C.DEPARTMENT_CODE,
 " + DecryptWithNullCheck("C.AMOUNT1", dbconn.IsEncrypt) + @" AMOUNT1,
 " + DecryptWithNullCheck("C.AMOUNT2", dbconn.IsEncrypt) + @" AMOUNT2,
 " + DecryptWithNullCheck("C.AMOUNT3", dbconn.IsEncrypt) + @" AMOUNT3,
 " + DecryptWithNullCheck("C.AMOUNT4", dbconn.IsEncrypt) + @" AMOUNT4,
 " + DecryptWithNullCheck("C.AMOUNT5", dbconn.IsEncrypt) + @" AMOUNT5,
 (SELECT IS_FUND FROM ALLOWNCE A WHERE A.[YEAR] = @YEAR AND A.ALLOW_CODE = C.ALLOW_CODE1)CODE1,
 (SELECT IS_FUND FROM ALLOWNCE A WHERE A.[YEAR] = @YEAR AND A.ALLOW_CODE = C.ALLOW_CODE2)CODE2,
 (SELECT IS_FUND FROM ALLOWNCE A WHERE A.[YEAR] = @YEAR AND A.ALLOW_CODE = C.ALLOW_CODE3)CODE3,
 (SELECT IS_FUND FROM ALLOWNCE A WHERE A.[YEAR] = @YEAR AND A.ALLOW_CODE = C.ALLOW_CODE4)CODE4,
 (SELECT IS_FUND FROM ALLOWNCE A WHERE A.[YEAR] = @YEAR AND A.ALLOW_CODE = C.ALLOW_CODE5)CODE5
 FROM CASUAL C, EMPLOYEE WHERE
 C.EMPCODE = EMPLOYEE.EMP_NO
 AND EMPLOYEE.WORKER_TYPE IN (" + obj.WORKERTYPE + @")
 AND C.PERIOD  IN(" + obj.PERIOD + @")
 AND C.CYCLE IN (" + obj.CYCLE + @")
 AND EMPLOYEE.EMP_NO<>'' " + obj.Query.XQuery + obj.Query.UQuery + @"
 AND C.DEPARTMENT_CODE IN (" + obj.DEPARTMENT_CODE + @"))a 
 GROUP BY DEPARTMENT_CODE,CODE1,CODE2,CODE3,CODE4,CODE5 
 HAVING (SUM(ISNULL(AMOUNT1,0)) + SUM(ISNULL(AMOUNT2,0))+ SUM(ISNULL(AMOUNT3,0)) +  SUM(ISNULL(AMOUNT4,0))+ SUM(ISNULL(AMOUNT5,0)))!=0 ";

            DataTable dtReturn = new DataTable();
            S = S.Replace("@", dbconn.ParamSyntax);
            // @YEAR is bound to PERIOD_OBJ.Year, so the IS_FUND flags come from that year's
            // ALLOWNCE entries. An allowance code with no entry for the year gives a NULL flag.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "YEAR", obj.PERIOD_OBJ.Year } };
            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }

        public DataTable LoadAllownceWithFundTypeBySection(Casual obj, DbConnect dbconn)
        {

            // Section counterpart of LoadAllownceWithFundType. The section list is optional here,
            // while the department version always applies its department list. Grouping, flag
            // lookup and the zero-total HAVING test are the same.
            string S = @"  SELECT SECTION_CODE,SUM(ISNULL(AMOUNT1,0))AMOUNT1,SUM(ISNULL(AMOUNT2,0))AMOUNT2,SUM(ISNULL(AMOUNT3,0))AMOUNT3,SUM(ISNULL(AMOUNT4,0))AMOUNT4,SUM(ISNULL(AMOUNT5,0))AMOUNT5, 
 CODE1,CODE2,CODE3,CODE4,CODE5 
 FROM ( 
 SELECT 
 C.SECTION_CODE,
 " + DecryptWithNullCheck("C.AMOUNT1", dbconn.IsEncrypt) + @" AMOUNT1,
 " + DecryptWithNullCheck("C.AMOUNT2", dbconn.IsEncrypt) + @" AMOUNT2,
 " + DecryptWithNullCheck("C.AMOUNT3", dbconn.IsEncrypt) + @" AMOUNT3,
 " + DecryptWithNullCheck("C.AMOUNT4", dbconn.IsEncrypt) + @" AMOUNT4,
 " + DecryptWithNullCheck("C.AMOUNT5", dbconn.IsEncrypt) + @" AMOUNT5,
 (SELECT IS_FUND FROM ALLOWNCE A WHERE A.[YEAR] = @YEAR AND A.ALLOW_CODE = C.ALLOW_CODE1)CODE1,
 (SELECT IS_FUND FROM ALLOWNCE A WHERE A.[YEAR] = @YEAR AND A.ALLOW_CODE = C.ALLOW_CODE2)CODE2,
 (SELECT IS_FUND FROM ALLOWNCE A WHERE A.[YEAR] = @YEAR AND A.ALLOW_CODE = C.ALLOW_CODE3)CODE3,
 (SELECT IS_FUND FROM ALLOWNCE A WHERE A.[YEAR] = @YEAR AND A.ALLOW_CODE = C.ALLOW_CODE4)CODE4,
 (SELECT IS_FUND FROM ALLOWNCE A WHERE A.[YEAR] = @YEAR AND A.ALLOW_CODE = C.ALLOW_CODE5)CODE5
 FROM CASUAL C, EMPLOYEE WHERE
 C.EMPCODE = EMPLOYEE.EMP_NO
 AND EMPLOYEE.WORKER_TYPE IN (" + obj.WORKERTYPE + @")
 AND C.PERIOD  IN(" + obj.PERIOD + @")
 AND C.CYCLE IN (" + obj.CYCLE + @")
 AND EMPLOYEE.EMP_NO<>'' " + obj.Query.XQuery + obj.Query.UQuery +
                (obj.HAS_SECTION_RANGE ? @"
 AND C.SECTION_CODE IN (" + obj.SECTION_CODE + ")" : "")
 + @"
 )a 
 GROUP BY SECTION_CODE,CODE1,CODE2,CODE3,CODE4,CODE5 
 HAVING (SUM(ISNULL(AMOUNT1,0)) + SUM(ISNULL(AMOUNT2,0))+ SUM(ISNULL(AMOUNT3,0)) +  SUM(ISNULL(AMOUNT4,0))+ SUM(ISNULL(AMOUNT5,0)))!=0 ";

            DataTable dtReturn = new DataTable();
            S = S.Replace("@", dbconn.ParamSyntax);
            // Same year binding as the department version, so flags follow the allowance setup of
            // the period's year.
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "YEAR", obj.PERIOD_OBJ.Year } };
            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }

        //load summary report for monthly rated  process
        public DataTable LoadSummaryRecordsForProcess(Casual obj, DbConnect dbconn)
        {
            // Per batch in the period and cycle, RECORD counts rows and EMPCOUNT counts distinct
            // employees. An employee with three rows plus another with one row in batch B1 gives
            // RECORD 4 and EMPCOUNT 2. The EMPLOYEE join and XQuery limit which rows are counted.
            string S = @"
 SELECT BATCHNO, COUNT(EMPCODE)[RECORD], COUNT(DISTINCT EMPCODE)[EMPCOUNT] 
 FROM CASUAL,EMPLOYEE
 WHERE PERIOD = @PERIOD AND CYCLE = @CYCLE 
 AND CASUAL.EMPCODE = EMPLOYEE.EMP_NO " + obj.Query.XQuery + @"
 GROUP BY BATCHNO ORDER BY BATCHNO ";

            DataTable dtReturn = new DataTable();

            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE}};
            S = S.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        public void DeleteByPeriodAndCycle(OverTimeTrx obj, DbConnect dbconn)
        {
            // Takes an OverTimeTrx and reads only its PERIOD and CYCLE. It removes the CASUAL rows
            // of that period and cycle whose VOUCHER is 'EVOUCHER', leaving rows with any other
            // voucher.
            String S = @"DELETE FROM CASUAL
WHERE
PERIOD=@PERIOD AND CYCLE=@CYCLE AND VOUCHER='EVOUCHER'";

            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE}};

            try
            {
                dbconn.ExecuteNonQuery(S, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }
        public void DeleteByQuery(OverTimeTrx obj, DbConnect dbconn)
        {
            // Builds the worker types to keep out of the delete. Each excluded type adds its
            // letter followed by ',' so that the pieces chain into a quoted list.
            string Qry = string.Empty;

            if (obj.EXCLUDE_CONTRACT_STAFF == 'T') Qry = "A','";
            if (obj.EXCLUDE_CASUAL_STAFF == 'T') Qry += "C','";
            if (obj.EXCLUDE_NORMAL_STAFF == 'T') Qry += "N','";
            // Cuts the trailing ',' (three characters). With all three flags set, "A','C','N','"
            // becomes "A','C','N", and wrapping it in (' ... ') below gives ('A','C','N'). With
            // only the casual flag set, "C','" becomes "C".
            if (Qry != string.Empty) Qry = Qry.Substring(0, Qry.Length - 3);

            // Deletes the 'EVOUCHER' rows of the period and cycle for employees picked by
            // obj.Query.cQuery, minus the excluded worker types. When no type is excluded the
            // subquery simply closes after cQuery.
            String S = @"DELETE FROM CASUAL
 WHERE 
 PERIOD=@PERIOD AND CYCLE=@CYCLE  AND VOUCHER='EVOUCHER' AND EMPCODE IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + obj.Query.cQuery + (Qry != string.Empty ? @"
 AND EMPLOYEE.WORKER_TYPE NOT IN ('" + Qry + @"'))" : ")");

            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "PERIOD", obj.PERIOD }, { dbconn.ParamSyntax + "CYCLE", obj.CYCLE } };

            try
            {
                dbconn.ExecuteNonQuery(S, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }

        //update company code by employee no
        public void UpdateCompanyCodeByEmpNo(Casual obj, DbConnect dbconn)
        {
            // Copies each matching employee's COMPANY_CODE from EMPLOYEE into CASUAL.COMPANYCODE
            // for the given period and batch. EMPCODE is placed between quotes inside IN (...), so
            // E1','E2 updates two employees.
            string S = @" UPDATE C SET C.COMPANYCODE = E.COMPANY_CODE 
 FROM CASUAL C 
     INNER JOIN EMPLOYEE AS E 
         ON C.EMPCODE = E.EMP_NO 
 WHERE 
 E.EMP_NO IN ('" + obj.EMPCODE + "') AND PERIOD = @PERIOD AND BATCHNO = @BATCHNO ";


            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"BATCHNO",obj.BATCHNO}};

            try
            {
                dbconn.ExecuteNonQuery(S, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }

        public DataTable LoadDataForSummaryReportOfEmployee(Casual obj, DbConnect dbconn)
        {
            // OBJECT_ID('tempdb..name') finds a temporary table of that name, so a leftover copy
            // is dropped first. SELECT INTO fails when its target already exists.
            string S =
                " IF OBJECT_ID('tempdb.." + obj.TempTableName + "') IS NOT NULL " +
                "\r\n DROP TABLE " + obj.TempTableName;

            // The temporary table holds the employee numbers from obj.EMPCODE, which is spliced
            // into IN (...) and must be a comma list of literals.
            S += "\r\n SELECT EMP_NO INTO " + obj.TempTableName + " FROM EMPLOYEE WHERE  EMP_NO IN (" + obj.EMPCODE + ") ";

            // t1 groups CASUAL by employee over the periods and cycles, giving hours, AMOUNT and
            // two P_HTRX figures from non-trial rows. CPF is ABS of the CPFEMP employee sum plus
            // ABS of the employer sum, so -200 and -340 give 540; SDF is the employer sum for pay
            // code SDF. Since t1 is already one row per employee, ROWID is 1 for every row and the
            // MAX(ROWID) test keeps each employee.
            S = S + @"
;WITH t1 
       AS (SELECT Row_number() 
                    OVER ( 
                      partition BY C.EMPCODE 
                      ORDER BY C.EMPCODE DESC) AS ROWID, 
                  C.EMPCODE, 
                  (SELECT EMP_NAME 
                   FROM   EMPLOYEE 
                   WHERE  EMP_NO = C.EMPCODE)  EMPNAME, 
                   Sum(C.[HOUR]) [HOUR], 
                 " + SumDecryptWithNullCheck("C.[AMOUNT]", dbconn.IsEncrypt) + @" AMOUNT, 
                  (SELECT  ABS(" + SumDecryptWithNullCheck("AMT_EE", dbconn.IsEncrypt) + @") + ABS(" + SumDecryptWithNullCheck("AMT_ER", dbconn.IsEncrypt) + @")
                   FROM   P_HTRX 
                   WHERE EMPCODE = C.EMPCODE 
                          AND PAYCODE = 'CPFEMP' 
                          AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 
                          AND  PERIOD IN( " + obj.PERIOD + @"  ) AND CYCLE IN ( " + obj.CYCLE + @" )) [CPF], 
                    (SELECT " + SumDecryptWithNullCheck("AMT_ER", dbconn.IsEncrypt) + @"
                           FROM   P_HTRX  
                           WHERE  EMPCODE = C.EMPCODE 
                           AND PAYCODE = 'SDF' 
                           AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 
                           AND  PERIOD IN( " + obj.PERIOD + @"  ) AND CYCLE IN ( " + obj.CYCLE + @" )) [SDF] 
           FROM   CASUAL C, 
                  " + obj.TempTableName + @" T
           WHERE 
                  C.PERIOD IN( " + obj.PERIOD + @" ) 
                  AND  T.EMP_NO = C.EMPCODE 
                  AND C.CYCLE IN ( " + obj.CYCLE + @" ) 
           GROUP  BY C.EMPCODE 
         ) SELECT ROWID, 
         EMPCODE, 
         EMPNAME, 
         CONVERT(DECIMAL(18, 2), [HOUR])[HOUR], 
         CONVERT(DECIMAL(18, 2), AMOUNT)AMOUNT, 
         CPF,SDF 
  FROM   t1 
  WHERE  ROWID IN (SELECT Max(ROWID) 
         FROM   t1 TEMP 
         WHERE  T1.EMPCODE = TEMP.EMPCODE) 
 DROP TABLE " + obj.TempTableName;

            // The batch ends with DROP TABLE, so the temporary table lasts only while this batch
            // runs.
            DataTable dtReturn = new DataTable();

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        public DataTable LoadAllDataByBatchNoAndRowRangeDataTable(Casual obj, RowRange range,DbConnect dbconn)
        {
            // DataTable version of the row-range loader, also returning OTHOURS and OTAMOUNT. Here
            // ROW_NUMBER runs in ascending CASUAL.ID order and the page is returned with RANK
            // descending, so Start 1 and End 20 give the 20 lowest IDs, highest first. obj.SORTBY
            // is placed inside the WHERE clause between the cycle test and the employee join, so
            // whatever it holds is read as filter text.
            string S = @"SELECT * FROM (" +
@"SELECT 
 [EMPCODE],
  EMP_NAME EMPNAME,
 [PDATE],
 [PERIOD],
 [BATCHNO],
 CASUAL.[ID],
 [VOUCHER],
 (SELECT [DESC] FROM CODE WHERE CODE.CODE = CASUAL.DEPARTMENT_CODE AND CODE.CATEGORY = 'DEP')DEPARTMENT_CODE_DESC,
 CASUAL.[DEPARTMENT_CODE]," + Query.Decrypt("RATE", dbconn.IsEncrypt) + @" RATE,

 [HOUR]," + Query.Decrypt("AMOUNT", dbconn.IsEncrypt) + @" AMOUNT,

 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE1 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE1_DESC,
 ALLOW_CODE1,
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE2 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE2_DESC,
 [ALLOW_CODE2],
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE3 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE3_DESC,
 [ALLOW_CODE3],
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE4 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE4_DESC,
 [ALLOW_CODE4],
 (SELECT [DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE = CASUAL.ALLOW_CODE5 AND ALLOWNCE.YEAR=@YEAR)ALLOW_CODE5_DESC,
 [ALLOW_CODE5]," + Query.Decrypt("AMOUNT1", dbconn.IsEncrypt) + @" AMOUNT1,
" + Query.Decrypt("AMOUNT2", dbconn.IsEncrypt) + @" AMOUNT2,
" + Query.Decrypt("AMOUNT3", dbconn.IsEncrypt) + @" AMOUNT3,
" + Query.Decrypt("AMOUNT4", dbconn.IsEncrypt) + @" AMOUNT4,
" + Query.Decrypt("AMOUNT5", dbconn.IsEncrypt) + @" AMOUNT5,
" + Query.Decrypt("TOTAL_AMOUNT", dbconn.IsEncrypt) + @" TOTAL_AMOUNT,
" + Query.Decrypt("OTHOURS", dbconn.IsEncrypt) + @" OTHOURS,
" + Query.Decrypt("OTAMOUNT", dbconn.IsEncrypt) + @" OTAMOUNT,

 (SELECT [DESC] FROM CODE WHERE CODE.CODE = CASUAL.SECTION_CODE AND CODE.CATEGORY = 'SEC')SECTION_CODE_DESC,
 CASUAL.[SECTION_CODE],
 [CYCLE],
 CASUAL.[COMPANYCODE], ROW_NUMBER() OVER (ORDER BY CASUAL.ID) AS RANK FROM CASUAL,EMPLOYEE WHERE BATCHNO=@BATCHNO AND PERIOD=@PERIOD AND CYCLE=@CYCLE " + @"
" + obj.SORTBY + @"
 AND CASUAL.EMPCODE = EMPLOYEE.EMP_NO " + obj.Query.XQuery + obj.Query.UQuery + @")AS CASUAL
 WHERE RANK BETWEEN @Start AND @End ORDER BY RANK DESC,EMPCODE,ID";



            // Naming the table "casual" fixes the name the table carries when it is added to a
            // DataSet or written out.
            DataTable dtReturn = new DataTable("casual");

            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"BATCHNO",obj.BATCHNO},{dbconn.ParamSyntax +"YEAR",obj.PERIOD_OBJ.Year},{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE},{dbconn.ParamSyntax +"Start",range.Start},{dbconn.ParamSyntax +"End",range.End}};
            S = S.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        public DataTable LoadAllDataBybyID(int ID,DbConnect dbconn)
        {
            DataTable dtReturn = new DataTable();

            // Loads one CASUAL row by ID with the employee name, amounts turned to 0 when NULL,
            // and the company name from Companies. A row with no EMPLOYEE match returns nothing,
            // and a company code with no Companies row gives a NULL COMPANYNAME.
            string S = @"SELECT 
 [EMPCODE],E.EMP_NAME,
 [PDATE],
 CASUAL.[VOUCHER],
 CASUAL.[DEPARTMENT_CODE],
 ISNULL([HOUR],0)[HOUR],
 [ALLOW_CODE1],
 [ALLOW_CODE2],
 [ALLOW_CODE3],
 [ALLOW_CODE4],
 [ALLOW_CODE5]," + DecryptWithNullChecAndAilasName("AMOUNT", "AMOUNT", dbconn.IsEncrypt) + ", " + DecryptWithNullChecAndAilasName("AMOUNT1", "AMOUNT1", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("AMOUNT2", "AMOUNT2", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("AMOUNT3", "AMOUNT3", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("AMOUNT4", "AMOUNT4", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("AMOUNT5", "AMOUNT5", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("OTHOURS", "OTHOURS", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("OTAMOUNT", "OTAMOUNT", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("TOTAL_AMOUNT", "TOTAL_AMOUNT", dbconn.IsEncrypt) + "," + DecryptWithNullChecAndAilasName("RATE", "RATE", dbconn.IsEncrypt) + @",
 CASUAL.[SECTION_CODE],
 CASUAL.[COMPANYCODE],
 (SELECT RTRIM(COMPANYNAME) FROM Companies C WHERE C.CompanyCode= CASUAL.COMPANYCODE) COMPANYNAME 
 FROM CASUAL,EMPLOYEE E WHERE CASUAL.ID = @ID AND E.EMP_NO=CASUAL.EMPCODE";

            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"ID",ID}};
            S = S.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        public DataTable LoadTransactionGroupByBatch(Casual obj, DbConnect dbconn)
        {
            string FromDate = "";
            string ToDate = "";

            if (obj.FROMDATE != default(DateTime) && obj.HAS_DATE_RANGE)
            {
                FromDate = DateTime.ParseExact(obj.FROMDATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                ToDate = DateTime.ParseExact(obj.TODATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            }

            // Per-batch totals over CASUAL. With HAS_EMPLOYEE_RANGE set, a temporary table of the
            // chosen employee numbers is rebuilt first and joined below, then dropped at the end
            // of the batch.
            string S = obj.HAS_EMPLOYEE_RANGE ?
                " IF OBJECT_ID('tempdb.." + obj.TempTableName + "') IS NOT NULL " +
                "\r\n DROP TABLE " + obj.TempTableName : "";

            // Fills the temporary table from obj.EMPCODE, which must be a comma list of literals.
            S += (obj.HAS_EMPLOYEE_RANGE ? "\r\n SELECT EMP_NO INTO " + obj.TempTableName + " FROM EMPLOYEE WHERE  EMP_NO IN (" + obj.EMPCODE + ") \r\n" : "");
            // AMOUNT and TOTAL_AMOUNT are summed per batch, and ALLOWANCE adds the five allowance
            // sums. Two rows with AMOUNT1 10 and AMOUNT2 5, then AMOUNT1 20, give ALLOWANCE 35.
            // ISNULL sits inside each SUM, so NULL amounts count as 0.
            S = S + @" SELECT CASUAL.BATCHNO AS BATCHNO, 
SUM(ISNULL(" + Query.Decrypt("CASUAL.AMOUNT", dbconn.IsEncrypt) + @", 0))  AS AMOUNT, 
(SUM(ISNULL(" + Query.Decrypt("CASUAL.AMOUNT1", dbconn.IsEncrypt) + @", 0))+
SUM(ISNULL(" + Query.Decrypt("CASUAL.AMOUNT2", dbconn.IsEncrypt) + @", 0))+
SUM(ISNULL(" + Query.Decrypt("CASUAL.AMOUNT3", dbconn.IsEncrypt) + @", 0))+
SUM(ISNULL(" + Query.Decrypt("CASUAL.AMOUNT4", dbconn.IsEncrypt) + @", 0))+
SUM(ISNULL(" + Query.Decrypt("CASUAL.AMOUNT5", dbconn.IsEncrypt) + @", 0))) AS ALLOWANCE,
SUM(ISNULL(" + Query.Decrypt("CASUAL.TOTAL_AMOUNT", dbconn.IsEncrypt) + @", 0))  AS TOTAL_AMOUNT " +
                (obj.HAS_EMPLOYEE_RANGE ? @"
 FROM CASUAL, EMPLOYEE," + obj.TempTableName + " T" : @"
 FROM CASUAL, EMPLOYEE"
                )
 + @"
 WHERE CASUAL.CYCLE IN (" + obj.CYCLE + @") 
 AND CASUAL.PERIOD IN (" + obj.PERIOD + @") 
 AND EMPLOYEE.EMP_NO=CASUAL.EMPCODE " + (obj.HAS_EMPLOYEE_RANGE ? @"
 AND EMPLOYEE.EMP_NO = T.EMP_NO " : "")+ @"
" + obj.Query.XQuery + @"
" + obj.Query.UQuery;

            // Adds the date filter only when FROMDATE is set and HAS_DATE_RANGE is true; otherwise
            // the bound date strings stay unused.
            if (obj.FROMDATE != default(DateTime) && obj.HAS_DATE_RANGE)
                S = S + @"
 AND CASUAL.PDATE  BETWEEN @FROMDATE AND @TODATE";

            // Each optional list is added only when its flag is set. GROUP BY must come after all
            // filters, and the DROP TABLE, when present, must come last so the table exists while
            // the SELECT runs.
            S = S +
                (obj.HAS_BATCH_RANGE ? @"
 AND CASUAL.BATCHNO IN (" + obj.BATCHNO + @") " : "")
                +
                (obj.HAS_DEPARTMENT_RANGE ? @"
 AND CASUAL.DEPARTMENT_CODE IN (" + obj.DEPARTMENT_CODE + @") " : "")
                +
                (obj.HAS_SECTION_RANGE ? @"
 AND CASUAL.SECTION_CODE IN (" + obj.SECTION_CODE + @")" : "") +
                @"
 GROUP BY BATCHNO " + (obj.HAS_EMPLOYEE_RANGE ?
                @"
 DROP TABLE " + obj.TempTableName :""
                );

            // The table is named "dt_Report", the name it carries if added to a DataSet.
            DataTable dtReturn = new DataTable("dt_Report");
            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "FROMDATE", FromDate }, { dbconn.ParamSyntax + "TODATE", ToDate } };
            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }

        public DataTable LoadEmpCostCentre(string EmpCode, string Period, string Cycle,DbConnect dbconn)
        {
            DataTable dtReturn = new DataTable();

            // Per employee, period and department, D_PERCENT is the sum of AMOUNT with NULL
            // counted as 0. The department description comes from CODE category 'CST' through a
            // LEFT JOIN, so a department with no such code still appears with a NULL DESC. Cycle
            // is placed between quotes inside IN (...), so 1','2 covers two cycles.
            string S = @"SELECT EMPCODE, PERIOD, DEPARTMENT_CODE AS COST_CENTRE, CD.[DESC] AS 'DESC',SUM(ISNULL(AMOUNT,0)) AS 'D_PERCENT' 
FROM CASUAL AS CAS 
 LEFT JOIN CODE AS CD 
 ON CD.CODE = CAS.DEPARTMENT_CODE 
 AND CD.CATEGORY = 'CST'  
 WHERE CAS.EMPCODE = @empCode  
 and CAS.[PERIOD] = @period  
 AND CAS.CYCLE IN ('" + Cycle + @"') 
 GROUP BY EMPCODE, PERIOD, DEPARTMENT_CODE, CD.[DESC]";

            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"empCode",EmpCode},{dbconn.ParamSyntax +"period",Period},{dbconn.ParamSyntax +"cycle",Cycle}};

            try
            {
                bool bExist = dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        #region Casual Department Wise rate
        public DataTable GetAllDepartmentSalary(string EmpNo, DbConnect dbconn)
        {
            DataTable dtReturn = new DataTable();

            // Returns the department rate rows of one employee with the trimmed department
            // description, newest ID first. The join to CODE is an inner join, so a rate row whose
            // department has no 'DEP' code is not returned.
            string S = @"SELECT C.*,RTRIM(CODE.[DESC])DESCR FROM CASUAL_DEP_RATE C,CODE WHERE CODE.CODE = C.DEPARTMENT_CODE AND CODE.CATEGORY ='DEP' AND EMP_NO=@EMP_NO ORDER BY ID DESC";
            S = S.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"EMP_NO",EmpNo}};

            try
            {
                bool bExist = dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }
        
        public DataTable GetDepartmentSalaryByEmpNoAndDepartment(string EmpNo, string department, DbConnect dbconn)
        {
            DataTable dtReturn = new DataTable();

            // Returns the rate rows for one employee and department, possibly none or several; the
            // caller reads the table to decide what exists.
            string S = @"SELECT * FROM CASUAL_DEP_RATE WHERE EMP_NO=@EMP_NO AND DEPARTMENT_CODE=@DEPARTMENT_CODE ";
            S = S.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"EMP_NO",EmpNo},{dbconn.ParamSyntax +"DEPARTMENT_CODE",department}};

            try
            {
                bool bExist = dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        public void InsertDepartmentSalary(string EmpNo, string Department, decimal dHrRate, int Seq, DbConnect dbconn)
        {
            // Adds one department rate row with its hourly rate and SEQ number; all four values
            // are bound parameters.
            string S1 = @"
 INSERT INTO 
 CASUAL_DEP_RATE( 
 [EMP_NO], 
 [DEPARTMENT_CODE], 
 [HR_RATE],SEQ 
 ) 
 VALUES ( 
 @EMP_NO, 
 @DEPARTMENT_CODE, 
 @HR_RATE,@SEQ 
 ) ";


            S1 = S1.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"EMP_NO",EmpNo},{dbconn.ParamSyntax +"DEPARTMENT_CODE",Department},{dbconn.ParamSyntax +"HR_RATE",dHrRate},{dbconn.ParamSyntax +"SEQ",Seq}};

            try
            {
                dbconn.ExecuteNonQuery(S1, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }

        public void UpdateDepartmentSalary(Int32 Id, string department, decimal dHrRate , DbConnect dbconn)
        {
            // Changes the hourly rate and department of the rate row with the given Id.
            string S1 = @"
 UPDATE 
 CASUAL_DEP_RATE 
 SET 
 [HR_RATE] = @HR_RATE, 
 DEPARTMENT_CODE=@DEPARTMENT_CODE 
 WHERE Id = @id ";


            S1 = S1.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"HR_RATE",dHrRate},{dbconn.ParamSyntax +"DEPARTMENT_CODE",department},{dbconn.ParamSyntax +"ID",Id}};

            try
            {
                dbconn.ExecuteNonQuery(S1, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }
        #endregion
        #region Transaction Amounts in Payroll
        public DataTable LoadCasualEmployee(string Period, string Cycle, string XQuery, string UQuery, string COMPANY, string DEPARTMENT, string FromToSQL,DbConnect dbconn)
        {
            DataTable dtReturn = new DataTable();

            // Lists CASUAL rows for employees who have a non-trial 'BASIC' pay row in the period
            // and cycle. Each BASIC row is paired with each CASUAL row of the same employee,
            // period and cycle, so one BASIC row per employee gives one line per CASUAL row. PDATE
            // is formatted with CONVERT style 104, so 5 March 2024 becomes "05.03.2024". FromToSQL
            // fills IN (...), and COMPANY, DEPARTMENT, XQuery and UQuery are appended as given.
            string S = @"
	SELECT C.EMPCODE, EMPLOYEE.EMP_NAME, C.DEPARTMENT_CODE AS COSTCENTRE, CONVERT(varchar(11), PDATE, 104) AS PDATE, C.RATE, C.HOUR, C.AMOUNT	
	FROM P_HTRX AS P	
	INNER JOIN EMPLOYEE	
	ON P.EMPCODE = EMPLOYEE.EMP_NO	
	INNER JOIN CASUAL AS C	
	ON C.EMPCODE = P.EMPCODE	
	AND P.PERIOD = C.PERIOD	
	AND P.CYCLE = C.CYCLE	
	WHERE P.PERIOD = @period 	
	AND P.CYCLE IN ('" + Cycle + @"') 	
	AND  (P.TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 	
	AND P.PAYCODE = 'BASIC'	
	AND EMPLOYEE.EMP_NO IN (" + FromToSQL + ") " + COMPANY + " " + DEPARTMENT + " " + XQuery + " " + UQuery;

            S = S.Replace("@", dbconn.ParamSyntax);
            // Only the period is bound; cycle and the other pieces are already in the text.
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"period",Period}};



            try
            {
                bool bExist = dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            finally { param = null; }

            return dtReturn;
        }
        #endregion
        public DataTable LoadTransactionCheckListSummary(Casual obj,string Select,string GroupBy, DbConnect dbconn)
        {
            string FromDate = "";
            string ToDate = "";

            if (obj.FROMDATE != default(DateTime))
            {
                FromDate = DateTime.ParseExact(obj.FROMDATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                ToDate = DateTime.ParseExact(obj.TODATE.ToString("yyyy/MM/dd"), "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);

            }

            // Unaggregated checklist rows for the chosen employees. A temporary table of their
            // numbers is always built, so obj.EMPCODE must hold at least one literal.
            string S =
    " IF OBJECT_ID('tempdb.." + obj.TempTableName + "') IS NOT NULL " +
    "\r\n DROP TABLE " + obj.TempTableName;

            S += "\r\n SELECT EMP_NO INTO " + obj.TempTableName + " FROM EMPLOYEE WHERE  EMP_NO IN (" + obj.EMPCODE + ") \r\n";

            // The caller's Select text is placed first in the column list, before the computed
            // AMOUNT, ALLOWANCE (sum of the five allowance amounts) and TOTAL_AMOUNT, each with
            // NULL read as 0.
            S = S + @" SELECT " + Select + @", 
ISNULL(" + Query.Decrypt("CASUAL.AMOUNT", dbconn.IsEncrypt) + @", 0)  AS AMOUNT, 
(ISNULL(" + Query.Decrypt("CASUAL.AMOUNT1", dbconn.IsEncrypt) + @", 0)+
ISNULL(" + Query.Decrypt("CASUAL.AMOUNT2", dbconn.IsEncrypt) + @", 0)+
ISNULL(" + Query.Decrypt("CASUAL.AMOUNT3", dbconn.IsEncrypt) + @", 0)+
ISNULL(" + Query.Decrypt("CASUAL.AMOUNT4", dbconn.IsEncrypt) + @", 0)+
ISNULL(" + Query.Decrypt("CASUAL.AMOUNT5", dbconn.IsEncrypt) + @", 0)) AS ALLOWANCE,
ISNULL(" + Query.Decrypt("CASUAL.TOTAL_AMOUNT", dbconn.IsEncrypt) + @", 0)  AS TOTAL_AMOUNT 
 FROM CASUAL, EMPLOYEE," + obj.TempTableName + @" T
 WHERE
 CASUAL.CYCLE IN (" + obj.CYCLE + @") 
 AND EMPLOYEE.EMP_NO=CASUAL.EMPCODE 
 AND EMPLOYEE.EMP_NO = T.EMP_NO ";

            // A set FROMDATE switches the filter from period to payment date: with FROMDATE the
            // PERIOD list is not applied, and without it the dates are not applied.
            if (obj.FROMDATE != default(DateTime))
                S += @"
 AND CASUAL.PDATE  BETWEEN @FROMDATE AND @TODATE";
            else
                S = S + @"
 AND CASUAL.PERIOD IN (" + obj.PERIOD + @")";

            // The batch, department and section lists are always spliced in, so each must be a
            // non-empty comma list of literals. The DROP TABLE closes the batch.
            S = S + @"
 AND CASUAL.BATCHNO IN (" + obj.BATCHNO + @") 
 AND CASUAL.DEPARTMENT_CODE IN (" + obj.DEPARTMENT_CODE + @") 
 AND CASUAL.SECTION_CODE IN (" + obj.SECTION_CODE + @")
 DROP TABLE " + obj.TempTableName;


            DataTable dtReturn = new DataTable("dt_Report");
            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "FROMDATE", FromDate }, { dbconn.ParamSyntax + "TODATE", ToDate } };
            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dtReturn;
        }
        #region Convert Month Timesheet basic rate change to Normal Basic rate

        public DataTable LoadBatchCodefromBatchTable(DbConnect dbconn,string FromPeriod, string ToPeriod)
        {
            DataTable dtReturn = new DataTable();

            // Active 'BAT' codes whose N1CLAIM value lies between the two period bounds,
            // inclusive, with code and description trimmed.
            string S = "SELECT DISTINCT(RTRIM(CODE))CODE, RTRIM(LTRIM([DESC]))[DESC] FROM CODE WHERE CATEGORY ='BAT' AND ISACTIVE = '1' AND N1CLAIM BETWEEN @FromPeriod AND @ToPeriod";
            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"FromPeriod",FromPeriod},{dbconn.ParamSyntax +"ToPeriod",ToPeriod}};

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        public DataTable LoadDepartmentfromBatchTable(DbConnect dbconn, string UserID)
        {
            DataTable dtReturn = new DataTable();

            // Departments linked to the user in USER_DEPARTMENT that are active 'DEP' codes. The
            // stored department code is trimmed on both sides before comparing with the
            // right-trimmed CODE.
            string S = @"SELECT RTRIM(UD.DEPARTMENT_CODE)CODE,RTRIM(C.[DESC])[DESC] FROM USER_DEPARTMENT UD,CODE C 
 WHERE UD.USERID = @USERID 
 AND TRIM(UD.DEPARTMENT_CODE) = RTRIM(C.CODE) 
 AND C.ISACTIVE = '1' 
 AND C.CATEGORY = 'DEP'";
            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"USERID",UserID}};

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                //if no department is assigned to the user, load all active departments
                if (dtReturn == null || dtReturn.Rows.Count == 0)
                {
                    // The fallback query fills the same dtReturn, which is empty at this point, so
                    // the result holds only the fallback rows. It uses no parameters.
                    S = "SELECT RTRIM(CODE)CODE, RTRIM([DESC])[DESC] FROM CODE WHERE CATEGORY = 'DEP' AND ISACTIVE = '1' ORDER BY[DESC] ";

                    dbconn.FillTable(S, dbconn.dbTrans, dtReturn);

                    if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        public DataTable LoadSection(DbConnect dbconn)
        {
            DataTable dtReturn = new DataTable();

            // Active section codes ('SEC') with trimmed code and description, ordered by
            // description.
            string S = @"SELECT RTRIM(CODE)CODE, RTRIM([DESC])[DESC] FROM CODE WHERE CATEGORY = 'SEC' AND ISACTIVE = '1' ORDER BY[DESC] ";

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        public DataTable LoadEmployeeBatchTable(DbConnect dbconn,string FromPeriod, string ToPeriod)
        {
            DataTable dtReturn = new DataTable();

            // Distinct employees with CASUAL rows in the period range, inclusive, with trimmed
            // code and name, ordered by name.
            string S = @"SELECT DISTINCT(RTRIM(CASUAL.EMPCODE))CODE, RTRIM(EMP_NAME)EMP_NAME FROM CASUAL,EMPLOYEE WHERE PERIOD BETWEEN @FromPeriod AND @ToPeriod 
 AND CASUAL.EMPCODE = EMPLOYEE.EMP_NO ORDER BY EMP_NAME ";
            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"FromPeriod",FromPeriod},{dbconn.ParamSyntax +"ToPeriod",ToPeriod}};

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }
        #region Private Methods
        private string SumDecryptWithNullCheck(string ColumnName, string IsEncrypt)
        {
            // Wraps the column's Query.Decrypt fragment in SUM and turns a NULL sum into 0, so for
            // a fragment F the text is " ISNULL(SUM(F),0)". The leading space lets callers append
            // it directly after other SQL. Callers add their own alias after it.
            return " ISNULL(SUM(" + Query.Decrypt(ColumnName, IsEncrypt) + "),0)";
        }

        private string DecryptWithNullCheck(string ColumnName, string IsEncrypt)
        {
            // Row-level form of the previous helper: " ISNULL(F, 0)" with no SUM, for use inside
            // SELECT lists and WHERE tests where each row's value is needed.
            return " ISNULL(" + Query.Decrypt(ColumnName, IsEncrypt) + ", 0)";
        }

        private string SumDecryptWithNullChecAndAilasName(string ColumnName, string AilasName, string IsEncrypt)
        {
            // Summing form that also adds " AS " and the alias, so the column keeps a fixed name
            // whatever fragment Query.Decrypt returns.
            return " ISNULL(SUM(" + Query.Decrypt(ColumnName, IsEncrypt) + "),0) AS " + AilasName;
        }

        private string DecryptWithNullChecAndAilasName(string ColumnName, string AilasName, string IsEncrypt)
        {
            // Row-level form with alias, used by the per-row loaders so each amount column is
            // named after its source column.
            return " ISNULL(" + Query.Decrypt(ColumnName, IsEncrypt) +",0) AS " + AilasName;
        }
        #endregion
        // for multiple process purpose without employee.employee_status = 'Y'
        public DataTable LoadDataByPeriodAndCycle2(Casual obj, DbConnect dbconn)
        {
            string S = "";
            // Each amount, TOTAL_AMOUNT and RATE becomes a per-employee sum with NULL read as 0.
            // The alias text is appended straight after each fragment, which ends in ")", so
            // "...,0)RATE" is a valid alias.
            S = SumDecryptWithNullCheck("AMOUNT", dbconn.IsEncrypt) + " AMOUNT, " + SumDecryptWithNullCheck("AMOUNT1", dbconn.IsEncrypt) + " AMOUNT1," + SumDecryptWithNullCheck("AMOUNT2", dbconn.IsEncrypt) + " AMOUNT2," + SumDecryptWithNullCheck("AMOUNT3", dbconn.IsEncrypt) + " AMOUNT3," + SumDecryptWithNullCheck("AMOUNT4", dbconn.IsEncrypt) + " AMOUNT4," + SumDecryptWithNullCheck("AMOUNT5", dbconn.IsEncrypt) + " AMOUNT5," + SumDecryptWithNullCheck("TOTAL_AMOUNT", dbconn.IsEncrypt) + " TOTAL_AMOUNT," + SumDecryptWithNullCheck("RATE", dbconn.IsEncrypt) + "RATE";
            // Totals for the listed employees in one period and cycle, one row per employee
            // through GROUP BY EMPCODE. EMPCODE is placed between quotes inside IN (...), so
            // E1','E2 covers two employees.
            string SQL = @"SELECT DISTINCT EMPCODE,SUM(ISNULL(HOUR,0)) AS HOUR, " + S + @" FROM CASUAL WHERE PERIOD=@PERIOD AND CYCLE = @CYCLE AND  CASUAL.EMPCODE IN ('" + obj.EMPCODE + "') GROUP BY EMPCODE";

            DataTable dtReturn = new DataTable();

            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE}};
            SQL = SQL.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(SQL, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        public DataTable LoadDataByMonthlyRated(Casual obj, DbConnect dbconn)
        {
            // Rows of the batch, period and cycle for employees whose PAY_TYPE is SN or SE,
            // returning only code, department and hours.
            string S = @"SELECT EMPCODE , CASUAL.DEPARTMENT_CODE, [HOUR] FROM CASUAL, EMPLOYEE WHERE CASUAL.EMPCODE = EMPLOYEE.EMP_NO AND EMPLOYEE.PAY_TYPE IN ('SN', 'SE') AND BATCHNO=@BATCHNO AND [PERIOD]=@PERIOD AND CYCLE=@CYCLE";

            DataTable dtReturn = new DataTable();

            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"BATCHNO",obj.BATCHNO},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE}};
            S = S.Replace("@", dbconn.ParamSyntax);

            try
            {
                dbconn.FillTable(S, dbconn.dbTrans, dtReturn, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }

            return dtReturn;
        }

        public void RecalculateAmountWithRate(Casual obj, DbConnect dbconn)
        {
            // Sets a new rate on all rows of one employee in a batch, period and cycle, and
            // recomputes AMOUNT as rate times HOUR in SQL. A rate of 12.5 with 8 hours stores 100;
            // a NULL HOUR gives a NULL AMOUNT. Both values here are bound parameters, not
            // Query.Encrypt text.
            string S = @"
 UPDATE 
 CASUAL 
 SET 
 [RATE] = @RATE, 
 AMOUNT=@RATE * HOUR
 WHERE EMPCODE = @EMPCODE 
 AND [PERIOD] = @PERIOD 
 AND CYCLE = @CYCLE 
 AND BATCHNO = @BATCHNO ";

            S = S.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"RATE",obj.RATE},{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE},{dbconn.ParamSyntax +"BATCHNO",obj.BATCHNO},{dbconn.ParamSyntax +"EMPCODE",obj.EMPCODE}};

            try
            {
                dbconn.ExecuteNonQuery(S, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }

        public void InsertTmsWeek(Casual obj, DbConnect dbconn)
        {
            // Narrower insert than Insert: only the first three allowance codes and amounts are
            // written, and OTHOURS, OTAMOUNT, AMOUNT4 and AMOUNT5 are not listed. The same rules
            // apply to amount text from Query.Encrypt and to the optional COMPANYCODE column.
            string S1 = @"INSERT INTO 
 CASUAL
( 
 [EMPCODE], 
 [PDATE], 
 [PERIOD], 
 [BATCHNO], 
 [VOUCHER], 
 [DEPARTMENT_CODE], 
 [RATE], 
 [HOUR], 
 [AMOUNT], 
 [ALLOW_CODE1], 
 [ALLOW_CODE2], 
 [ALLOW_CODE3], 
 [AMOUNT1], 
 [AMOUNT2], 
 [AMOUNT3], 
 [TOTAL_AMOUNT], 
 [SECTION_CODE], 
 [CYCLE] " + (obj.COMPANYCODE != string.Empty ? @"
 ,[COMPANYCODE] " : @" ") + @"
 )  
 values( 
 @EMPCODE, 
 @PDATE, 
 @PERIOD, 
 @BATCHNO, 
 @VOUCHER, 
 @DEPARTMENT_CODE, " + Query.Encrypt( obj.RATE.ToString(), dbconn.IsEncrypt) + @",
 @HOUR, " + Query.Encrypt( obj.AMOUNT.ToString(), dbconn.IsEncrypt) + @",
 @ALLOW_CODE1, 
 @ALLOW_CODE2, 
 @ALLOW_CODE3, " + Query.Encrypt(obj.AMOUNT1.ToString(), dbconn.IsEncrypt) + "," + Query.Encrypt(obj.AMOUNT2.ToString(), dbconn.IsEncrypt) + "," + Query.Encrypt(obj.AMOUNT3.ToString(), dbconn.IsEncrypt) + "," + Query.Encrypt(obj.TOTAL_AMOUNT.ToString(), dbconn.IsEncrypt) + @",
 @SECTION_CODE, 
 @CYCLE " + (obj.COMPANYCODE != string.Empty ? @"
 ,@COMPANYCODE " : @" ") + @"
 ) ";

            S1 = S1.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {{dbconn.ParamSyntax +"EMPCODE",obj.EMPCODE},{dbconn.ParamSyntax +"PERIOD",obj.PERIOD},{dbconn.ParamSyntax +"BATCHNO",obj.BATCHNO},{dbconn.ParamSyntax +"VOUCHER",obj.VOUCHER},{dbconn.ParamSyntax +"DEPARTMENT_CODE",obj.DEPARTMENT_CODE},{dbconn.ParamSyntax +"HOUR",obj.HOUR},{dbconn.ParamSyntax +"ALLOW_CODE1",obj.ALLOW_CODE1},{dbconn.ParamSyntax +"ALLOW_CODE2",obj.ALLOW_CODE2},{dbconn.ParamSyntax +"ALLOW_CODE3",obj.ALLOW_CODE3},{dbconn.ParamSyntax +"SECTION_CODE",obj.SECTION_CODE},{dbconn.ParamSyntax +"CYCLE",obj.CYCLE},{dbconn.ParamSyntax +"COMPANYCODE",obj.COMPANYCODE}};
            // As in Insert, DateTime.MinValue stores a NULL PDATE.
            if (obj.PDATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "PDATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "PDATE", obj.PDATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(S1, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
        }
        #endregion
        #endregion
    }
}
