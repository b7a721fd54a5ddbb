/*
 * Maintains the TEMPLATE_MAPPING_PAYITEM table of pay item mappings and builds a payroll report
 * from it, with totals per cost centre. The insert, delete and update methods all run through a
 * DbConnect passed by reference, and on failure they copy its error text into ErrMsg. The report
 * method first empties GLErrorLog and then loads the mapping rows into the connection's dataset.
 * It turns each mapped pay item into a pivot column and runs one batch that fills table variables,
 * logs problems and selects the result. Finally it appends the error log as a second table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class CostCentreTemplateMappingAdapter
    {
        /// <summary>
        /// Holds the last failure text. Failing calls set it, but successful calls never clear it,
        /// so it can still show an older error.
        /// </summary>
        protected string sErrMsg;


        public string ErrMsg
        {
            set { sErrMsg = value; }
            get { return sErrMsg; }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a T-SQL string literal, and turns null
        /// into an empty string; O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Doubles closing brackets so the value can sit inside a [bracketed] column name; A]B
        /// becomes [A]]B].
        /// </summary>
        private static string SqlName(object value)
        {
            return value == null ? "" : value.ToString().Replace("]", "]]");
        }

        /// <summary>
        /// The report method calls this and then reads the rows back from dbDataSet under the table
        /// name passed here, so both places must use the same name.
        /// </summary>
        public bool TEMPLATE_MAPPING_PAYITEM_OpenTable(ref DbConnect DbConn, string sTableName)
        {
            string StrSql;

            StrSql = "SELECT " +
            "ID,FIELDID,PAYITEM, DESCRIPTION " +
            "FROM " +
            "TEMPLATE_MAPPING_PAYITEM ORDER BY FIELDID " +
            "";

            if (!DbConn.OpenTable(StrSql, sTableName)) return false;

            return true;
        }

        /// <summary>
        /// The statement and its parameter values are both derived by DbConnect from the same param
        /// dictionary, so the keys must be TEMPLATE_MAPPING_PAYITEM column names.
        /// </summary>
        public bool InsertTEMPLATE_MAPPING_PAYITEM(ref DbConnect DbConn,
            bool bWithTrans,
            Dictionary<string, object> param)
        {
            string StrSql;
            bool bResult;


            StrSql = DbConn.PrepareInsertStatement("TEMPLATE_MAPPING_PAYITEM", param);


            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param);

            bResult = DbConn.ExecuteNonQuery(StrSql, true, parameter);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;

        }
        public bool DeleteTEMPLATE_MAPPING_PAYITEM(ref DbConnect DbConn,
                   bool bWithTrans,
                   Dictionary<string, object> param)
        {
            string StrSql;
            bool bResult;

            StrSql = DbConn.PrepareDeleteStatement("TEMPLATE_MAPPING_PAYITEM", param);
            // DbConn.ConditionText is read only after PrepareDeleteStatement has run on the same
            // dictionary.
            Dictionary<string, object> parameter = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bResult = DbConn.ExecuteNonQuery(StrSql, true, parameter);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }
        /// <summary>
        /// A row with the same PAYITEM makes the batch raise a severity 16 error. The method
        /// returns ExecuteNonQuery's result, so true means the batch ran without that error.
        /// </summary>
        public bool PayItemDescription_CheckDuplicate(ref DbConnect DbConn, String payItem)
        {
            String StrSQl;


            StrSQl = "IF EXISTS (SELECT NULL FROM TEMPLATE_MAPPING_PAYITEM WHERE PAYITEM = '" + SqlText(payItem) + "') BEGIN RAISERROR ('PayItem Duplicate.  Check it again.',16,1,100) END";
            if (!DbConn.ExecuteNonQuery(StrSQl, true))
                return false;
            return true;
        }

        /// <summary>
        /// FieldID is trimmed before the comparison, so a null FieldID throws
        /// NullReferenceException before any query runs.
        /// </summary>
        public bool FieldID_CheckDuplicate(ref DbConnect DbConn, String FieldID)
        {
            String StrSQl;

            StrSQl = "IF EXISTS (SELECT NULL FROM TEMPLATE_MAPPING_PAYITEM WHERE FIELDID = '" + SqlText(FieldID.Trim()) + "') BEGIN RAISERROR ('FieldID Duplicate.  Check it again.',16,1,100) END";
            if (!DbConn.ExecuteNonQuery(StrSQl, true))
                return false;
            return true;
        }

        /// <summary>
        /// The first four characters of loginperiod serve as the year; for "202403", ALLOWNCE is
        /// filtered on year 2024 and P_HTRX on period 202403. A period shorter than four characters
        /// makes Substring throw.
        /// </summary>
        public DataTable P_HTRX_PAYITEM_OpenTable(ref DbConnect DbConn, string loginperiod)
        {
            String StrSql;

            // Pay codes for the period from P_HTRX, excluding CPFEMP, VOLCPF and blanks, are
            // unioned with the year's allowance codes. A description is taken from ALLOWNCE first,
            // then from the first non-null P_HTRX DESCR, and otherwise is the code itself. An
            // empty description also falls back to the code.
            StrSql = "SELECT DISTINCT TEMP.PAYITEM, CASE WHEN ISNULL((SELECT TOP 1[DESC] FROM ALLOWNCE WHERE ALLOW_CODE = Temp.PAYITEM AND [YEAR] = '" + SqlText(loginperiod.Trim().Substring(0, 4)) + "'),ISNULL((SELECT TOP 1[DESCR] FROM P_HTRX WHERE PAYCODE = Temp.PAYITEM AND PERIOD = '" + SqlText(loginperiod.Trim()) + "' AND  DESCR IS NOT NULL),Temp.PAYITEM)) = '' THEN TEMP.PAYITEM ELSE ISNULL((SELECT TOP 1[DESC] FROM ALLOWNCE WHERE ALLOW_CODE = Temp.PAYITEM AND [YEAR] = '" + SqlText(loginperiod.Trim().Substring(0, 4)) + "'),ISNULL((SELECT TOP 1[DESCR] FROM P_HTRX WHERE PAYCODE = Temp.PAYITEM AND PERIOD= '" + SqlText(loginperiod.Trim()) + "' AND DESCR IS NOT NULL ),Temp.PAYITEM)) END AS [DESCRIPTION] FROM ( select distinct P_HTRX.PAYCODE AS PAYITEM FROM P_HTRX WHERE P_HTRX.PAYCODE NOT IN ('CPFEMP','VOLCPF','') AND P_HTRX.PERIOD= '" + SqlText(loginperiod.Trim()) + "' UNION select distinct ALLOWNCE.ALLOW_CODE AS PAYITEM FROM ALLOWNCE WHERE[ALLOW_CODE] NOT IN ('') AND[YEAR] = '" + SqlText(loginperiod.Trim().Substring(0, 4)) + "' )TEMP ORDER BY PAYITEM " +
                        "";

            DataTable dt = new DataTable();
            bool bReturn;
            bReturn = DbConn.OpenTable(StrSql, dt);
            return dt;
        }




        /// <summary>
        /// Overwrites all three columns of the row whose ID matches condition["ID"]. A missing
        /// FIELDID, PAYITEM, DESCRIPTION or ID key throws KeyNotFoundException.
        /// </summary>
        public bool PAYITEM_UpdateTable(ref DbConnect DbConn,
            bool bWithTrans,
            Dictionary<string, object> parameter,
            Dictionary<string, object> condition)
        {
            string StrSql;
            bool bResult;

            StrSql = "UPDATE TEMPLATE_MAPPING_PAYITEM SET FIELDID = '" + SqlText(parameter["FIELDID"]) +
                    "', [PAYITEM] = '" + SqlText(parameter["PAYITEM"]) +
                    "', DESCRIPTION = '" + SqlText(parameter["DESCRIPTION"]) +
                    "' WHERE ID = '" + SqlText(condition["ID"]) +
                    "'";
            bResult = DbConn.ExecuteNonQuery(StrSql, false);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Changes only FIELDID and leaves PAYITEM and DESCRIPTION as they are.
        /// </summary>
        public bool PAYITEM_UPDATEFIELDID(ref DbConnect DbConn,
            bool bWithTrans,
            Dictionary<string, object> parameter,
            Dictionary<string, object> condition)
        {
            string StrSql;
            bool bResult;

            StrSql = "UPDATE TEMPLATE_MAPPING_PAYITEM SET FIELDID = '" + SqlText(parameter["FIELDID"]) +
                    "' WHERE ID = '" + SqlText(condition["ID"]) +
                    "'";
            bResult = DbConn.ExecuteNonQuery(StrSql, false);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        public DataSet GetPayrollCostCentreCustomizationReport(string CompanyID, DateTime paymentdate, BO.Period period,
                                        BO.Cycle cycle, BO.ReportUtility reportUtil, ref DbConnect dbconn)
        {
            DataSet ds = new DataSet();
            try
            {
                // Emptying the log first means the GLERRORLOG table returned at the end holds only
                // the messages written by this batch.
                GLErrorLog_Delete(dbconn);
                // @P_TEMP sums EE and ER amounts per employee and pay code for the period and
                // cycle, skipping IS_NPITEM 'T' allowances and trial runs. Mapped CPFEMPEE and
                // CPFEMPER both match the CPFEMP code. reportUtil.EmpNo and reportUtil.Company are
                // pasted in as raw SQL, so EmpNo must be a ready list and Company must either be
                // empty or continue the WHERE clause. @RESULTS splits each amount by
                // COSTCTR.D_PERCENT, rounded to two places; an AMT_EE of 1000 at 30 percent gives
                // 300, and 100 percent keeps the whole amount.
                string StoreProc = @" DECLARE @P_TEMP TABLE 
 (EMPCODE NVARCHAR(12), PAYCODE NVARCHAR(250), COMPANY NVARCHAR(12),PERIOD VARCHAR(6), AMT_EE FLOAT, AMT_ER FLOAT) 
 INSERT INTO @P_TEMP 
 SELECT RTRIM(EMPCODE),RTRIM(P.PAYCODE),RTRIM(COMPANY),PERIOD,SUM(ISNULL(AMT_EE, 0)) As AMT_EE, SUM(ISNULL(AMT_ER, 0)) As AMT_ER 
 FROM P_HTRX P LEFT OUTER JOIN ALLOWNCE on P.PAYCODE = ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR = LEFT('" + SqlText(period.Value) + @"', 4) 
 WHERE(P.PAYCODE IS NOT NULL OR P.PAYCODE <> '') 
 AND(ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL) 
 AND(TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) 
 AND P.PAYCODE IN(SELECT CASE WHEN (PAYITEM='CPFEMPEE') THEN 'CPFEMP' WHEN (PAYITEM='CPFEMPER') THEN 'CPFEMP' ELSE PAYITEM END FROM TEMPLATE_MAPPING_PAYITEM) 
 AND PERIOD = '" + SqlText(period.Value) + @"' 
 AND CYCLE IN('" + SqlText(cycle.sCycle) + @"')   AND EMPCODE IN(" + reportUtil.EmpNo + @") 
 GROUP BY P.EMPCODE, P.PAYCODE, P.COMPANY, PERIOD 
  
 Declare @RESULTS TABLE( 
 EMPCODE NVARCHAR(12), 
 PAYCODE NVARCHAR(20), 
 COMPANY NVARCHAR(12), 
 AMT_EE FLOAT, AMT_EE_R FLOAT, AMT_ER FLOAT, AMT_ER_R FLOAT, 
 GB1 NVARCHAR(250), 
 COST_CENTRE NCHAR(12), D_PERCENT FLOAT 
 ) 
 INSERT INTO @RESULTS 
 SELECT 
 P.EMPCODE, PAYCODE, P.COMPANY, 
 case when COSTCTR.D_PERCENT = 100 then ISNULL(AMT_EE, 0) 
 else 
 case when((select count(*) from COSTCTR C1 WHERE C1.EMPCODE = P.EMPCODE and C1.PERIOD = P.PERIOD) <> row_number() over(partition by P.EMPCODE, P.PAYCODE order by COSTCTR.COST_CENTRE)) 
 then ROUND(AMT_EE * (CONVERT(float, COSTCTR.D_PERCENT) / 100), 2) 
 else ROUND(AMT_EE * (CONVERT(float, COSTCTR.D_PERCENT) / 100), 2) 
 end 
 end AMT_EE, 
 ISNULL(AMT_EE, 0) AMT_EE_R, 
 case when COSTCTR.D_PERCENT = 100 then ISNULL(AMT_ER,0) 
 else 
 case when((select count(*) from COSTCTR C1 WHERE C1.EMPCODE = P.EMPCODE and C1.PERIOD = P.PERIOD) <> row_number() over(partition by P.EMPCODE, P.PAYCODE order by COSTCTR.COST_CENTRE)) 
 then ROUND(AMT_ER * (CONVERT(float, COSTCTR.D_PERCENT) / 100), 2) 
 else ROUND(AMT_ER * (CONVERT(float, COSTCTR.D_PERCENT) / 100), 2) 
 end 
 end AMT_ER, 
 ISNULL(AMT_ER, 0) AMT_ER_R, 
 (SELECT RTRIM(LTRIM(Code)) + '(' + RTRIM(LTRIM([DESC])) +')' FROM Code WHERE Category = 'CST' AND Code = COSTCTR.COST_CENTRE) GB1, 
 COSTCTR.COST_CENTRE,COSTCTR.D_PERCENT 
 FROM 
 EMPLOYEE 
 LEFT JOIN COSTCTR  ON EMPLOYEE.EMP_NO = COSTCTR.EMPCODE and COSTCTR.PERIOD = '" + SqlText(period.Value) + @"' 
 LEFT JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD =  '" + SqlText(period.Value) + @"' 
 LEFT JOIN @P_TEMP P ON EMPLOYEE.EMP_NO = P.EMPCODE 
 WHERE 
 EMPLOYEE.EMP_NO IN (" + reportUtil.EmpNo + @") 
 " + reportUtil.Company + @" 
  
 --***********INSERT TO ERROR LOG * ********** 
 INSERT INTO GLErrorLog(ErrorDescription) 
 SELECT 'Check your Cost Centre Percentage of Employee: ' + RTRIM(EMPCODE) + ' And Period: " + SqlText(period.Value) + @"' 
 FROM(select EMPCODE, CAST(SUM(C.D_PERCENT) AS DECIMAL) AMOUNT, PERIOD from COSTCTR C 
 WHERE C.EMPCODE IN(SELECT EMPCODE FROM @RESULTS WHERE PAYCODE IS NOT NULL) 
 AND C.PERIOD = '" + SqlText(period.Value) + @"' GROUP BY C.EMPCODE, C.PERIOD)A 
 WHERE A.AMOUNT > 100 OR A.AMOUNT < 100 
 INSERT INTO GLErrorLog(ErrorDescription) 
 SELECT 'Cost Centre is not assigned for Employee: ' + RTRIM(EMPCODE) + ' And Period: " + SqlText(period.Value) + @"' 
 FROM(SELECT DISTINCT EMPCODE, COST_CENTRE FROM @RESULTS WHERE PAYCODE IS NOT NULL)A 
 WHERE COST_CENTRE IS NULL OR COST_CENTRE = '' 
";

                bool bResult = false;
                bResult = TEMPLATE_MAPPING_PAYITEM_OpenTable(ref dbconn, "TEMPLATE_MAPPING_PAYITEM");
                DataTable dt = dbconn.dbDataSet.Tables["TEMPLATE_MAPPING_PAYITEM"];

                string build1 = "";
                string build2 = "";
                foreach (DataRow dr in dt.Rows)
                {
                    // Each mapping row adds an outer column that sums A.[item] and an inner column
                    // that picks its amount. CPFEMPEE takes the AMT_EE of CPFEMP and CPFEMPER
                    // takes its AMT_ER. SDF, CPFEMPER and VOLERCPF take AMT_ER, and every other
                    // item takes AMT_EE.
                    build1 = build1 + " ISNULL(SUM(A.[" + SqlName(dr["PAYITEM"].ToString().Trim()) + "]), 0)  [" + SqlName(dr["PAYITEM"].ToString().Trim()) + "], ";
                    if (dr["PAYITEM"].ToString().Trim() == "CPFEMPEE")
                        build2 = build2 + " SUM( case when PAYCODE ='CPFEMP' then	ISNULL(AMT_EE,0) else 0 end) [" + SqlName(dr["PAYITEM"].ToString().Trim()) + "], ";
                    else if (dr["PAYITEM"].ToString().Trim() == "CPFEMPER")
                        build2 = build2 + " SUM( case when PAYCODE ='CPFEMP' then	ISNULL(AMT_ER,0) else 0 end) [" + SqlName(dr["PAYITEM"].ToString().Trim()) + "], ";
                    else
                        build2 = build2 + " SUM( case when PAYCODE ='" + SqlText(dr["PAYITEM"].ToString().Trim()) + "' then	(case when PAYCODE IN ('SDF','CPFEMPER','VOLERCPF') then ISNULL(AMT_ER,0) else	ISNULL(AMT_EE,0) end) else 0 end) [" + SqlName(dr["PAYITEM"].ToString().Trim()) + "], ";

                }

                // No mapping rows leaves build1 empty, so the report stops with a message instead
                // of sending an empty column list.
                if (build1.Length < 2)
                {
                    ErrMsg = dbconn.ErrMsg = "No pay item mapping found.";
                    return null;
                }
                // Strips the last ", " so the column list ends cleanly before FROM. build2 keeps
                // its trailing comma because RTRIM(GB1) follows it.
                build1 = build1.Remove(build1.Length - 2);

                // The inner query totals each item per employee and cost centre, and the outer
                // query regroups by cost centre. Rows with a null GB1 are dropped, which covers
                // cost centres missing from Code category CST and employees without one. The dates
                // are written in the current culture's ToString format.
                string reportStructure = @"SELECT '" + SqlText(CompanyID.Trim()) + @"' As COMPANY ,'" + SqlText(paymentdate.ToString()) + @"' As [Payment Date] ,'" + SqlText(period.EndDate.ToString()) + @"' As [Payroll Period] ,A.COST_CENTRE As [Cost Centre ID],
" + build1 + @"
 FROM 
 ( 
 SELECT 
" + build2 + @"
 RTRIM(GB1)GB1, 
 COST_CENTRE 
 FROM 
 @RESULTS RESULTS WHERE RESULTS.PAYCODE IS NOT NULL 
 GROUP BY 
 EMPCODE,GB1, COST_CENTRE 
 )A 
 WHERE 
 A.GB1 IS NOT NULL 
 GROUP BY 
 A.COST_CENTRE 
 ORDER BY 
 A.COST_CENTRE 
";
                String StrSql;
                // Both parts must run as one batch because @P_TEMP and @RESULTS exist only within
                // the batch that declares them.
                StrSql = StoreProc + reportStructure;

                if (!dbconn.OpenTable(StrSql, "Result"))
                {
                    ErrMsg = dbconn.ErrMsg;
                    return null;
                }

                // The log rows are added to the same dataset as "Result" and the mapping table, so
                // the caller gets all three tables together.
                DataTable dt1 = GLErrorLogReport_GetAll(dbconn);
                dt1.TableName = "GLERRORLOG";
                dbconn.dbDataSet.Tables.Add(dt1);
                return dbconn.dbDataSet;


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs under the connection's current dbTrans, so the delete shares any transaction
        /// already open on it.
        /// </summary>
        public void GLErrorLog_Delete(DbConnect dbconn)
        {

            String StrSql = "DELETE FROM GLErrorLog";

            try
            {
                dbconn.ExecuteNonQuery(StrSql, dbconn.dbTrans);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// DISTINCT collapses log rows whose columns are all equal. ORDER BY ID keeps the messages
        /// in the order they were inserted.
        /// </summary>
        public DataTable GLErrorLogReport_GetAll(DbConnect dbconn)
        {
            //Creates an instance of DataTable.
            DataTable dtGLErrorLogReport = new DataTable();

            String StrSql = "SELECT distinct * FROM GLErrorLog ORDER BY ID";

            try
            {
                //Fills the table.
                dbconn.FillTable(StrSql, dbconn.dbTrans, dtGLErrorLogReport);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            //Returns the DataTable.
            return dtGLErrorLogReport;
        }
    }
}
