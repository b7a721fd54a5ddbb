/*
 * Reads and writes the tables behind job-based payroll costing: approved timesheet job hours,
 * payroll history amounts, the RPTRX2 cost lines and the COSTCTR percentage splits. Every method
 * takes the DbConnect to run on. Reads fill and return a new DataTable, while deletes and inserts
 * run on dbconn.dbTrans and raise a non-blank ErrMsg as an exception, so the first failure stops
 * the method. Many reads append the caller's param["Query"] text after their own conditions and
 * bind the rest of that dictionary, so the dictionary must carry every parameter and key the query
 * reads. The deletes clear RPTRX2 or COSTCTR rows by period or employee, the inserts write rows by
 * plain INSERT or a stored procedure, and GenerateXLSX and the other RPTRX2 readers read those
 * rows back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class TMSProjectCostingDAL
    {

        /// <summary>
        /// Scratch parameter dictionary shared by the write and delete methods: each builds a fresh
        /// one, and those with a finally block set it back to null. Methods that take their own
        /// param argument hide this field and leave it untouched.
        /// </summary>
        private Dictionary<string, Object> param;

        public TMSProjectCostingDAL()
        {

        }

        #region Table TMS_TIME_JOB

        /// <summary>
        /// Removes every RPTRX2 row of the given period, whatever its SOURCE_DOCUMENT;
        /// DeleteRPTRX2byLoginPeriodAndDocumentType is the variant that keeps 'I' rows.
        /// </summary>
        public void DeleteRPTRX2byLoginPeriod(Period period, DbConnect dbconn)
        {
            string sql = "DELETE RPTRX2 WHERE [PERIOD] = @PERIOD";
            // Swaps each '@' for the connection's parameter prefix so the placeholder matches the
            // dictionary key built from the same prefix; with '@' as the prefix the text is
            // unchanged.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", period.Value.ToString()}
            };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                // A non-blank ErrMsg after the call is turned into an exception carrying that
                // message, the same check every write method here makes.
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

        public DataTable GetTMSTransJobsData(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            // Asks the SQL Server catalog whether TMS_TRANS_JOB has an _OT4 column and returns '0'
            // or '1'; the select list below is chosen from that answer.
            string sql2 = @"SELECT CASE WHEN NOT EXISTS (SELECT C.NAME AS COLUMN_NAME FROM SYS.TABLES AS T INNER JOIN SYS.COLUMNS C ON T.OBJECT_ID = C.OBJECT_ID WHERE C.NAME = '_OT4' AND T.NAME = 'TMS_TRANS_JOB') THEN '0' ELSE '1' END AS IS_COLUMN_EXISTS ";

            // Starts at 1, so the _OT4 form of the query is used unless the check writes 0 into
            // it.
            int iColumnExist = 1;

            dbconn.ExecuteScalar(sql2, false, ref iColumnExist);

            string sql = string.Empty;

            // The two branches differ only in _OT4: without the column the returned table has 14
            // columns, with it 15.
            if (iColumnExist == 0)
            {
                // A row counts only when its transaction has an APPROVED_DATE and one of the five
                // listed approved statuses; any other status or a null approval date drops it.
                sql = @"SELECT TMS_TRANS_JOB.EMP_NO,TMS_TRANS_JOB.JOB_NO,TMS_TRANS_JOB.ACTIVITY_NO,TMS_TRANS_JOB.TASK_NO,TMS_TRANS_JOB.REF_NO,TMS_TRANS_JOB.WK_HRS,TMS_TRANS_JOB.NM_HRS,TMS_TRANS_JOB._OT1,TMS_TRANS_JOB._OT2,TMS_TRANS_JOB._OT3,TMS_TRANS_JOB._DR1,TMS_TRANS_JOB._DR2,TMS_TRANS_JOB._DR3,TMS_TRANS.STATUS FROM EMPLOYEE,TMS_TRANS_JOB,TMS_TRANS 
 WHERE EMPLOYEE.EMP_NO=TMS_TRANS_JOB.EMP_NO AND TMS_TRANS_JOB.LINK_ID = TMS_TRANS.ID 
 AND TMS_TRANS.[DATE]>=@StartDate AND TMS_TRANS.[DATE] <=@EndDate 
 AND TMS_TRANS.APPROVED_DATE IS NOT NULL 
 AND TMS_TRANS.STATUS IN ('Approved (A)','Approved (1)','Approved (2)','Approved (3)','Approved (4)') 
" + param["Query"].ToString().Trim();
            }
            else
            {
                sql = @"SELECT TMS_TRANS_JOB.EMP_NO,TMS_TRANS_JOB.JOB_NO,TMS_TRANS_JOB.ACTIVITY_NO,TMS_TRANS_JOB.TASK_NO,TMS_TRANS_JOB.REF_NO,TMS_TRANS_JOB.WK_HRS,TMS_TRANS_JOB.NM_HRS,TMS_TRANS_JOB._OT1,TMS_TRANS_JOB._OT2,TMS_TRANS_JOB._OT3,TMS_TRANS_JOB._OT4,TMS_TRANS_JOB._DR1,TMS_TRANS_JOB._DR2,TMS_TRANS_JOB._DR3,TMS_TRANS.STATUS FROM EMPLOYEE,TMS_TRANS_JOB,TMS_TRANS 
 WHERE EMPLOYEE.EMP_NO=TMS_TRANS_JOB.EMP_NO AND TMS_TRANS_JOB.LINK_ID = TMS_TRANS.ID 
 AND TMS_TRANS.[DATE]>=@StartDate AND TMS_TRANS.[DATE] <=@EndDate 
 AND TMS_TRANS.APPROVED_DATE IS NOT NULL 
 AND TMS_TRANS.STATUS IN ('Approved (A)','Approved (1)','Approved (2)','Approved (3)','Approved (4)') 
" + param["Query"].ToString().Trim();
            }

            // No prefix replacement is done here; the '@' names in the text are bound from the
            // caller's dictionary as given.
            dbconn.FillTable(sql, false, ref dt, param);

            return dt;
        }
        #endregion

        #region Table TMS_TRANS_JOB
        public DataTable GetDistinctTMSTransJobsData(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = @"SELECT DISTINCT 
TMS_TRANS_JOB.EMP_NO,TMS_TRANS_JOB.JOB_NO,TMS_TRANS_JOB.ACTIVITY_NO FROM EMPLOYEE,TMS_TRANS_JOB,TMS_TRANS 
                WHERE EMPLOYEE.EMP_NO=TMS_TRANS_JOB.EMP_NO AND TMS_TRANS_JOB.LINK_ID = TMS_TRANS.ID 
                AND TMS_TRANS.[DATE]>=@StartDate AND TMS_TRANS.[DATE] <=@EndDate 
                AND TMS_TRANS.APPROVED_DATE IS NOT NULL 
                AND TMS_TRANS.STATUS IN ('Approved (A)','Approved (1)','Approved (2)','Approved (3)','Approved (4)') " +
                param["Query"].ToString().Trim();

            dbconn.FillTable(sql, false, ref dt, param);

            return dt;
        }

        #endregion

        #region Table RPTRX2
        /// <summary>
        /// Inserts the given RPTRX2 objects one at a time on the connection's current transaction;
        /// the first failure throws and the remaining objects are not inserted. An empty list runs
        /// no statement.
        /// </summary>
        public void InsertRPTRX2(List<RPTRX2> rptrx2, DbConnect dbconn)
        {
            string sql = "";
            sql = @"INSERT INTO RPTRX2 
 ([EMPCODE],[PERIOD],[CYCLE],[ALLW_DED_CODE],[RATE],[FREQ],[AMOUNT],[SOURCE_DOCUMENT],[PDATE],[COST_CENTRE],[DESCR],[DEPARTMENT])
 Values 
(@EMPCODE,@PERIOD,@CYCLE,@ALLW_DED_CODE,@RATE,@FREQ,@AMOUNT,@SOURCE_DOCUMENT,@PDATE,@COST_CENTRE,@DESCR,@DEPARTMENT) ";

            foreach (RPTRX2 objBOClass in rptrx2)
            {
                // Repeated on each pass over the same text; after the first pass no '@' is left to
                // replace, and with '@' as the prefix nothing changes, so the statement stays the
                // same.
                sql = sql.Replace("@", dbconn.ParamSyntax);
                // A fresh dictionary per object; PERIOD is stored as the trimmed string of
                // Period.Value.
                param = new Dictionary<string, object>
                {
                    {dbconn.ParamSyntax + "EMPCODE", objBOClass.EMPCODE},
                    {dbconn.ParamSyntax + "PERIOD", objBOClass.Period.Value.ToString().Trim()},
                    {dbconn.ParamSyntax + "CYCLE", objBOClass.Cycle},
                    {dbconn.ParamSyntax + "ALLW_DED_CODE", objBOClass.ALLW_DED_CODE},
                    {dbconn.ParamSyntax + "RATE", objBOClass.RATE},
                    {dbconn.ParamSyntax + "FREQ", objBOClass.FREQ},
                    {dbconn.ParamSyntax + "AMOUNT", objBOClass.AMOUNT},
                    {dbconn.ParamSyntax + "SOURCE_DOCUMENT", objBOClass.SOURCE_DOCUMENT},
                    {dbconn.ParamSyntax + "PDATE", objBOClass.PDATE},
                    {dbconn.ParamSyntax + "COST_CENTRE", objBOClass.COST_CENTRE},
                    {dbconn.ParamSyntax + "DESCR", objBOClass.DESCR},
                    {dbconn.ParamSyntax + "DEPARTMENT", objBOClass.DEPARTMENT}
                 };
                try
                {
                    dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        /// <summary>
        /// Reads the CFG_LAYOUT rows configured for module 'Timesheet' and type 'jobsheet', giving
        /// field names, display names and source tables; it runs on the current transaction and
        /// raises any ErrMsg as an exception.
        /// </summary>
        public DataTable GetCFG_LAYOUT_TABLE(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT MODULE,TYPE,FIELD_NAME,DISPLAY_NAME,TABLE_NAME FROM CFG_LAYOUT where MODULE='Timesheet' and TYPE='jobsheet' ";
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt);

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
        public DataTable GetPHTRX(Period period, Dictionary<string, object> param, DbConnect dbconn)
        {
            bool isExcludeFF = false;
            // A null ExcludeFF value counts as false; only the trimmed text 'T' joins EMPMISC and
            // drops employees whose BOOLEAN1 is 'T'.
            if (param["ExcludeFF"] != null && param["ExcludeFF"].ToString().Trim() == "T") isExcludeFF = true;

            DataTable dt = new DataTable();

            // The inner query tags each BANKTRX row as CASH, CHEQ or other bank by BANK_ID, and
            // the outer GROUP BY sums them per payroll record: a CASH row of 100 and a bank row of
            // 900 give NETT_CASH 100, NETT_WAGE 900, NETT_CHEQ 0. With no BANKTRX row, BANK_ID is
            // NULL, fails all three tests and yields zeros. V_PHTRX_BY_PERIOD must stay last in
            // the comma list, because the LEFT JOIN binds only to the table just before it and its
            // ON clause refers to that view.
            string sql = @"select A.EMPCODE,A.PERIOD,A.COMPANY,A.GROSS_WAGE,A.SDF,A.TOTAL_CPF,A.OTAMT,A.BASIC,A.TOTAL_NPL,A.NPL_AMT,A.ABSENT_AMT,A.LATENESS_AMT,A.SHIFTAMT,A.RESTAMT,A.CPFEMPEE,A.NETT_WAGE_AMT,A.FWL,A.CPFEMPER,
SUM(A.NETT_CASH) AS NETT_CASH, SUM(A.NETT_WAGE)AS NETT_WAGE, SUM(A.NETT_CHEQ) AS NETT_CHEQ
from
(select  V_PHTRX_BY_PERIOD.*,
(CASE WHEN(BANKTRX.BANK_ID = 'CASH') THEN ISNULL(BANKTRX.TRAN_AMT, 0)
ELSE 0 END) AS NETT_CASH,
(CASE WHEN(BANKTRX.BANK_ID != 'CASH' AND BANKTRX.BANK_ID != 'CHEQ') THEN ISNULL(BANKTRX.TRAN_AMT, 0)
ELSE 0 END) AS NETT_WAGE,
(CASE WHEN(BANKTRX.BANK_ID = 'CHEQ') THEN ISNULL(BANKTRX.TRAN_AMT, 0)
ELSE 0 END) AS NETT_CHEQ
" +
            (isExcludeFF ? "from EMPLOYEE,EMPMISC, V_PHTRX_BY_PERIOD" : "from EMPLOYEE, V_PHTRX_BY_PERIOD") + @"
LEFT JOIN BANKTRX ON V_PHTRX_BY_PERIOD.EMPCODE = BANKTRX.EMP_NO AND V_PHTRX_BY_PERIOD.PERIOD = BANKTRX.PERIOD
where EMPLOYEE.EMP_NO = V_PHTRX_BY_PERIOD.EMPCODE AND V_PHTRX_BY_PERIOD.PERIOD =  @Period 
" + (isExcludeFF ? "AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO AND EMPMISC.BOOLEAN1!='T' " : "") + @"
" + param["Query"].ToString().Trim() + @"
)A
GROUP BY A.EMPCODE,A.PERIOD,A.COMPANY,A.GROSS_WAGE,A.SDF,A.TOTAL_CPF,A.OTAMT,A.BASIC,A.TOTAL_NPL,A.NPL_AMT,A.ABSENT_AMT,A.LATENESS_AMT,A.SHIFTAMT,A.RESTAMT,A.CPFEMPEE,A.NETT_WAGE_AMT,A.FWL,A.CPFEMPER";

            dbconn.FillTable(sql, false, ref dt, param);

            return dt;
        }
        public DataTable GetOTRate(Dictionary<string, object> param, DbConnect dbconn)
        {
            string sql2 = @"SELECT CASE WHEN NOT EXISTS (SELECT C.NAME AS COLUMN_NAME FROM SYS.TABLES AS T INNER JOIN SYS.COLUMNS C ON T.OBJECT_ID = C.OBJECT_ID WHERE C.NAME = '_OT4' AND T.NAME = 'TMS_TRANS_JOB') THEN '0' ELSE '1' END AS IS_COLUMN_EXISTS ";

            int iColumnExist = 1;

            dbconn.ExecuteScalar(sql2, false, ref iColumnExist);

            string sql = string.Empty;

            if (iColumnExist == 0)
            {
                sql = @"Select DIStinct OT_RATE from PPARA_OT where PROFILECODE = @PROFILECODE ";
            }
            else
            {
                sql = "SELECT OT_RATE, OT_DESC FROM PPARA_OT WHERE PROFILECODE = @PROFILECODE GROUP BY OT_RATE, OT_DESC";
            }

            DataTable dt = new DataTable();
            dbconn.FillTable(sql, false, ref dt, param);
            return dt;
        }
        public DataTable GetPHTRXOT(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = @"Select P_HTRX.EMPCODE,P_HTRX.FACTOR,SUM(P_HTRX.AMT_EE) as OTAmt from EMPLOYEE,P_HTRX 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.TRIAL_RUN='F'  AND P_HTRX.TRANSTYPE = 'OVERTIME' and P_HTRX.PERIOD = @Period " + param["Query"].ToString().Trim() + @"
GROUP BY P_HTRX.EMPCODE,P_HTRX.FACTOR 
ORDER BY P_HTRX.EMPCODE,P_HTRX.FACTOR ";

            dbconn.FillTable(sql, false, ref dt, param);
            return dt;
        }
        public DataTable GetPHTRXALLW(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = @"Select P_HTRX.EMPCODE,P_HTRX.PAYCODE,P_HTRX.TRANSTYPE,P_HTRX.AMT_EE from EMPLOYEE,P_HTRX 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.TRIAL_RUN='F' AND P_HTRX.PERIOD = @Period " + param["Query"].ToString().Trim() + @"
ORDER BY P_HTRX.EMPCODE ";

            dbconn.FillTable(sql, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Same rows as GetPHTRXALLW plus FACTOR. ExcludeFF only has effect when CustomizeRpt is
        /// 'TRUE' (trimmed, any case); then EMPMISC is joined and employees whose BOOLEAN1 is 'T'
        /// are left out. Both keys must be present, and CustomizeRpt must not be null because its
        /// value is converted with ToString.
        /// </summary>
        public DataTable GetPHTRXALLWAndOTRD(Dictionary<string, object> param, DbConnect dbconn)
        {
            bool isExcludeFF = false;
            if (param["ExcludeFF"] != null && param["ExcludeFF"].ToString().Trim() == "T") isExcludeFF = true;

            DataTable dt = new DataTable();
            string sql = "";
            if (param["CustomizeRpt"].ToString().Trim().ToUpper() == "TRUE")
            {
                if (isExcludeFF)
                    sql = @"Select P_HTRX.EMPCODE,P_HTRX.PAYCODE,P_HTRX.TRANSTYPE,P_HTRX.FACTOR,P_HTRX.AMT_EE from EMPLOYEE,EMPMISC,P_HTRX 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.TRIAL_RUN='F' AND P_HTRX.PERIOD = @Period AND EMPLOYEE.EMP_NO = EMPMISC.EMP_NO AND EMPMISC.BOOLEAN1 != 'T' " + param["Query"].ToString().Trim() + @"
ORDER BY P_HTRX.EMPCODE ";
                else
                    sql = @"Select P_HTRX.EMPCODE,P_HTRX.PAYCODE,P_HTRX.TRANSTYPE,P_HTRX.FACTOR,P_HTRX.AMT_EE from EMPLOYEE,P_HTRX 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.TRIAL_RUN='F' AND P_HTRX.PERIOD = @Period " + param["Query"].ToString().Trim() + @"
ORDER BY P_HTRX.EMPCODE ";
            }
            else
            {
                sql = @"Select P_HTRX.EMPCODE,P_HTRX.PAYCODE,P_HTRX.TRANSTYPE,P_HTRX.FACTOR,P_HTRX.AMT_EE from EMPLOYEE,P_HTRX 
where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.TRIAL_RUN='F' AND P_HTRX.PERIOD = @Period " + param["Query"].ToString().Trim() + @"
ORDER BY P_HTRX.EMPCODE ";
            }

            dbconn.FillTable(sql, false, ref dt, param);
            return dt;
        }

        public DataTable GetALLW(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = @"Select ALLOW_CODE,YEAR,[DESC],TRNNO from ALLOWNCE 
where ALLOWNCE.[YEAR] = @Year ";

            dbconn.FillTable(sql, false, ref dt, param);
            return dt;
        }
        /// <summary>
        /// Returns at most one row: the TMS_TRANSFER entry for component '_OT4' with the highest
        /// ID, or an empty table when there is none.
        /// </summary>
        public DataTable GetOTRelation(Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT TOP 1 * FROM TMS_TRANSFER WHERE COMPONENT = '_OT4' ORDER BY ID DESC";

            dbconn.FillTable(sql, false, ref dt, param);
            return dt;
        }
        public DataTable GetPHTRX2ByPeriod(Dictionary<string, object> param, DbConnect dbconn)
        {
            bool isExcludeFF = false;
            if (param["ExcludeFF"] != null && param["ExcludeFF"].ToString().Trim() == "T") isExcludeFF = true;

            DataTable dt = new DataTable();
            string sql = "";

            if (param["CustomizeRpt"].ToString().Trim().ToUpper() == "TRUE")
            {
                if (isExcludeFF)
                    sql = " SELECT EMPCODE,FREQ,CYCLE,ALLW_DED_CODE,RATE,FREQ,SOURCE_DOCUMENT,PDATE,COST_CENTRE,DESCR,DEPARTMENT FROM EMPLOYEE,EMPMISC,RPTRX2  WHERE EMPLOYEE.EMP_NO=EMPMISC.EMP_NO AND EMPLOYEE.EMP_NO=RPTRX2.EMPCODE AND PERIOD=@Period AND EMPMISC.BOOLEAN1 !='T' ";
                else
                    sql = " SELECT EMPCODE,FREQ,CYCLE,ALLW_DED_CODE,RATE,FREQ,SOURCE_DOCUMENT,PDATE,COST_CENTRE,DESCR,DEPARTMENT FROM EMPLOYEE,RPTRX2  WHERE EMPLOYEE.EMP_NO=RPTRX2.EMPCODE AND PERIOD=@Period ";

                sql += param["Query"].ToString().Trim() +
                    " ORDER BY COST_CENTRE,DEPARTMENT ";
            }
            else
            {
                sql = " SELECT EMPCODE,FREQ,CYCLE,ALLW_DED_CODE,RATE,FREQ,SOURCE_DOCUMENT,PDATE,COST_CENTRE,DESCR,DEPARTMENT FROM EMPLOYEE,RPTRX2 WHERE EMPLOYEE.EMP_NO=RPTRX2.EMPCODE AND PERIOD=@Period ";
                sql += param["Query"].ToString().Trim() +
                    " ORDER BY COST_CENTRE,DEPARTMENT ";
            }

            dbconn.FillTable(sql, false, ref dt, param);
            return dt;
        }

        public DataTable GetCOSTCTRByPeriod(Dictionary<string, object> param, DbConnect dbconn)
        {
            bool isExcludeFF = false;
            if (param["ExcludeFF"] != null && param["ExcludeFF"].ToString().Trim() == "T") isExcludeFF = true;

            DataTable dt = new DataTable();
            string sql = "";

            if (param["CustomizeRpt"].ToString().Trim().ToUpper() == "TRUE")
            {
                if (isExcludeFF)
                    sql = @" SELECT EMPCODE,D_PERCENT,COST_CENTRE,DEPARTMENT FROM EMPLOYEE,EMPMISC,COSTCTR WHERE EMPLOYEE.EMP_NO=COSTCTR.EMPCODE 
		AND EMPLOYEE.EMP_NO=EMPMISC.EMP_NO AND EMPMISC.BOOLEAN1!='T' AND PERIOD=@Period "
+ param["Query"].ToString().Trim() + " ORDER BY EMPCODE,COST_CENTRE,DEPARTMENT ";
                else
                    sql = @" SELECT EMPCODE,D_PERCENT,COST_CENTRE,DEPARTMENT FROM EMPLOYEE,COSTCTR WHERE EMPLOYEE.EMP_NO=COSTCTR.EMPCODE 
		AND PERIOD=@Period " + param["Query"].ToString().Trim() + " ORDER BY EMPCODE,COST_CENTRE,DEPARTMENT ";
            }
            else
            {
                sql = @" SELECT EMPCODE,D_PERCENT,COST_CENTRE,DEPARTMENT FROM EMPLOYEE,COSTCTR WHERE EMPLOYEE.EMP_NO=COSTCTR.EMPCODE 
		AND PERIOD=@Period " + param["Query"].ToString().Trim() + " ORDER BY EMPCODE,COST_CENTRE,DEPARTMENT ";
            }

            dbconn.FillTable(sql, false, ref dt, param);
            return dt;
        }

        /// <summary>
        /// Writes one RPTRX2 object through the stored procedure SP_InsertUpdate_RPTRX2, which
        /// receives all twelve fields. ALLW_DED_CODE, COST_CENTRE, DESCR and DEPARTMENT are
        /// trimmed, so they must not be null. A false return or a non-blank ErrMsg raises an
        /// exception; a false return with a blank ErrMsg gives an exception with an empty message.
        /// </summary>
        public void InsertUpdateToRPTRX2Table(RPTRX2 Rptrx2, DbConnect DBObj)
        {
            param = new Dictionary<string, object>();
            param.Add(DBObj.GetParamSyntax() + "EMPCODE", Rptrx2.EMPCODE);
            param.Add(DBObj.GetParamSyntax() + "PERIOD", Rptrx2.Period.Value.ToString().Trim());
            param.Add(DBObj.GetParamSyntax() + "CYCLE", Rptrx2.Cycle);
            param.Add(DBObj.GetParamSyntax() + "ALLW_DED_CODE", Rptrx2.ALLW_DED_CODE.Trim());
            param.Add(DBObj.GetParamSyntax() + "RATE", Rptrx2.RATE);
            param.Add(DBObj.GetParamSyntax() + "FREQ", Rptrx2.FREQ);
            param.Add(DBObj.GetParamSyntax() + "AMOUNT", Rptrx2.AMOUNT);
            param.Add(DBObj.GetParamSyntax() + "SOURCE_DOCUMENT", Rptrx2.SOURCE_DOCUMENT);
            param.Add(DBObj.GetParamSyntax() + "PDATE", Rptrx2.PDATE);
            param.Add(DBObj.GetParamSyntax() + "COST_CENTRE", Rptrx2.COST_CENTRE.Trim());
            param.Add(DBObj.GetParamSyntax() + "DESCR", Rptrx2.DESCR.Trim());
            param.Add(DBObj.GetParamSyntax() + "DEPARTMENT", Rptrx2.DEPARTMENT.Trim());
            try
            {
                bool isSuccess = DBObj.ExecuteStoredProcedure("SP_InsertUpdate_RPTRX2", param);

                if (!isSuccess || !string.IsNullOrEmpty(DBObj.ErrMsg.Trim()))
                {
                    throw new Exception(DBObj.ErrMsg.Trim());
                }
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Sends each object through InsertUpdateToRPTRX2Table in list order; an exception on one
        /// stops the loop, and the objects before it have already been sent.
        /// </summary>
        public void InsertUpdateToRPTRX2ListTable(List<RPTRX2> Rptrx2List, DbConnect DBObj)
        {
            foreach (RPTRX2 Rptrx2 in Rptrx2List)
                InsertUpdateToRPTRX2Table(Rptrx2, DBObj);
        }
        #endregion

        #region Table COSTCTR
        /// <summary>
        /// Deletes one employee's COSTCTR rows for one period on the current transaction, raising
        /// any ErrMsg as an exception.
        /// </summary>
        public void DeleteCOSTRbyEmpNOAndPeriod(string period, string EMPCODE, DbConnect dbconn)
        {
            string sql = @"DELETE COSTCTR  
WHERE
[PERIOD] = @PERIOD and EMPCODE = @EMPCODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", period.ToString()},
                {dbconn.ParamSyntax + "EMPCODE", EMPCODE}
            };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        /// Totals FREQ per cost centre and department for one employee and period, counting only
        /// the BASIC, OT10, OT15, OT20 and OT30 codes; e.g. BASIC 8 and OT15 2 under the same
        /// centre and department give one row with FREQ 10.
        /// </summary>
        public DataTable GetPHTRX2ByPeriodAndEMPCODE(string period, string EMPCODE, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = " SELECT EMPCODE,COST_CENTRE,DEPARTMENT,SUM(FREQ) AS FREQ FROM RPTRX2 WHERE PERIOD=@Period and EMPCODE=@EMPCODE " +
                " and ALLW_DED_CODE IN('BASIC', 'OT10', 'OT15', 'OT20', 'OT30') " +
                " GROUP BY EMPCODE,COST_CENTRE,DEPARTMENT";

            sql = sql.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", period.ToString().Trim()},
                {dbconn.ParamSyntax + "EMPCODE", EMPCODE.ToString().Trim()}
            };

            dbconn.FillTable(sql, false, ref dt, param);

            return dt;
        }
        public void InsertDataCOSTCTRTable(string EMPCODE, string period, string CostCentre, string Department, double percent, DbConnect dbconn)
        {
            string sql = "INSERT INTO COSTCTR " +
                " ([EMPCODE],[PERIOD],[COST_CENTRE],[D_PERCENT],[DEPARTMENT],[PERCENT]) " +
                " Values " +
                " (@EMPCODE,@PERIOD,@COST_CENTRE,@PERCENT,@DEPARTMENT,@PERCENT) ";
            sql = sql.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMPCODE", EMPCODE.ToString().Trim()},
                {dbconn.ParamSyntax + "PERIOD", period.ToString().Trim()},
                {dbconn.ParamSyntax + "COST_CENTRE",CostCentre.ToString().Trim()},
                {dbconn.ParamSyntax + "DEPARTMENT",Department.ToString().Trim()},
                {dbconn.ParamSyntax + "PERCENT",percent} };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        /// Builds the cost report: RPTRX2 lines of the period with non-zero AMOUNT, joined to the
        /// employee's EMPSERV record for the same period and to code descriptions of cost centre
        /// and activity. With CustomizeRpt 'TRUE' it adds mapping codes, division and GL debit and
        /// credit accounts, and uses fixed code categories 'CST' and 'DEP' instead of the ones read
        /// from CFG_PARAM for TimeSheet. The caller's ManHour and Query texts are pasted in as
        /// filter conditions.
        /// </summary>
        public DataTable GenerateXLSX(string Period, Dictionary<string, object> param, DbConnect dbconn)
        {
            // Rewrites the Query entry in the caller's own dictionary so company filters refer to
            // EMPSERV.COMPANY; the caller sees the changed text afterwards.
            param["Query"] = param["Query"].ToString().Replace("EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY");

            DataTable dt = new DataTable();
            // The GROUP BY lists every selected non-aggregate column, FREQ and AMOUNT included, so
            // it merges only fully identical lines. RPTRX2.DEPARTMENT is returned as ACTIVITY and
            // EMPSERV.DEPARTMENT as EMP_DEPARTMENT; lines starting with '--' inside the text are
            // SQL comments.
            string sql = @"SELECT HIRED_DATE,TERMINATION_DATE,RTRIM(EMPCODE) EMPCODE,RTRIM(EMP_NAME) EMP_NAME,RTRIM(RPTRX2.PERIOD) PERIOD,RTRIM(RPTRX2.COST_CENTRE) COST_CENTRE,RTRIM(LOCATION_CODE) LOCATION_CODE,RTRIM(RPTRX2.DEPARTMENT) AS ACTIVITY,RTRIM(EMPSERV.CATEGORY) CATEGORY, 
RTRIM(EMPSERV.SECTION) SECTION,RTRIM(EMPSERV.COMPANY) COMPANY,RTRIM(EMPSERV.DEPARTMENT) AS EMP_DEPARTMENT,RTRIM(ALLW_DED_CODE) ALLW_DED_CODE,RTRIM(DESCR) DESCR,FREQ, 
 AMOUNT 
--, RPTRX2.COST_CENTRE, RPTRX2.DEPARTMENT 
, RTRIM(CODE1.[DESC]) AS JOBDESC, RTRIM(CODE2.[DESC]) AS DEPARTMENTDESC 
" + (param["CustomizeRpt"].ToString().ToUpper() == "TRUE" ? @" ,RTRIM(EMPSERV.COST_CENTRE) AS EMP_COSTCENTRE,RTRIM(CODEEMPCOSTCENTRE.DEPARTMENT_CODE) AS EMP_COSTCENTRE_MAPCODE,RTRIM(CODEEMPDEPARTMENT.[MAPCODE]) AS EMP_DEPARTMENT_MAPCODE,RTRIM(EMPSERV.DIVISION) AS EMP_DIVISION,GLHEADER_NEW.DR_ACCOUNT ,GLHEADER_NEW.CR_ACCOUNT,RTRIM(CODEEMPCSTRPTRX2.DEPARTMENT_CODE) AS TMS_COSTCENTRE_MAPCODE " : "") + @"
FROM RPTRX2 
INNER JOIN EMPSERV on EMPSERV.EMP_NO = RPTRX2.EMPCODE AND EMPSERV.PERIOD= @PERIOD 
INNER JOIN EMPLOYEE on EMPLOYEE.EMP_NO = EMPSERV.EMP_NO 
LEFT JOIN CODE as CODE1 on CODE1.CODE = RPTRX2.COST_CENTRE and CODE1.CATEGORY = " + (param["CustomizeRpt"].ToString().ToUpper() == "TRUE" ? "'CST'" : "(Select VALUE1 from CFG_PARAM where [CODE] = 'job_no_key' and[MODULE] = 'TimeSheet') ") + @"
LEFT JOIN CODE AS CODE2 ON CODE2.CODE = RPTRX2.DEPARTMENT AND CODE2.CATEGORY = " + (param["CustomizeRpt"].ToString().ToUpper() == "TRUE" ? "'DEP'" : "(Select VALUE1 from CFG_PARAM where[CODE] = 'activity_no_key' and[MODULE] = 'TimeSheet') ") + @"
" + (param["CustomizeRpt"].ToString().ToUpper() == "TRUE" ? @"LEFT JOIN CODE AS CODEEMPCATEGORY ON CODEEMPCATEGORY.CODE=EMPSERV.CATEGORY AND CODEEMPCATEGORY.CATEGORY='CAT'   LEFT JOIN CST_DEP_COMPANYCODE_MAPPING_FACTOR AS CODEEMPCOSTCENTRE ON CODEEMPCOSTCENTRE.COSTCENTRE_CODE=EMPSERV.COST_CENTRE LEFT JOIN CST_DEP_COMPANYCODE_MAPPING_FACTOR AS CODEEMPCSTRPTRX2 ON CODEEMPCSTRPTRX2.COSTCENTRE_CODE=RPTRX2.COST_CENTRE LEFT JOIN CODE AS CODEEMPDEPARTMENT ON CODEEMPDEPARTMENT.CODE=EMPSERV.DEPARTMENT AND CODEEMPDEPARTMENT.CATEGORY='DEP' LEFT JOIN GLHEADER_NEW ON GLHEADER_NEW.CATEGORY=CODEEMPCATEGORY.[MAPCODE] AND GLHEADER_NEW.ALLOW_CODE=RPTRX2.ALLW_DED_CODE " : "") + @"
WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO 
AND RPTRX2.EMPCODE = EMPSERV.EMP_NO 
--AND EMPSERV.USERID = 'MASTER'
AND RPTRX2.PERIOD = @PERIOD 
AND AMOUNT<> 0 
    " + param["ManHour"].ToString() + @"
    " + param["Query"].ToString() + @"
GROUP BY HIRED_DATE,TERMINATION_DATE,EMPCODE,EMP_NAME,EMPSERV.SECTION,RPTRX2.PERIOD,ALLW_DED_CODE,DESCR,RPTRX2.COST_CENTRE,LOCATION_CODE,RPTRX2.DEPARTMENT,EMPSERV.CATEGORY,EMPSERV.COMPANY,EMPSERV.DEPARTMENT, CODE1.[DESC],CODE2.[DESC],FREQ,AMOUNT 
" + (param["CustomizeRpt"].ToString().ToUpper() == "TRUE" ? " ,EMPSERV.COST_CENTRE,CODEEMPCOSTCENTRE.DEPARTMENT_CODE,CODEEMPCSTRPTRX2.DEPARTMENT_CODE,CODEEMPDEPARTMENT.[MAPCODE],EMPSERV.DIVISION,GLHEADER_NEW.DR_ACCOUNT,GLHEADER_NEW.CR_ACCOUNT " : "") + @"
ORDER BY RPTRX2.DESCR,RPTRX2.COST_CENTRE,RPTRX2.DEPARTMENT,EMPSERV.CATEGORY,EMPSERV.COMPANY,EMPSERV.DEPARTMENT";
            // Rewrites every '@' in the whole text, including any inside the pasted ManHour and
            // Query filters.
            sql = sql.Replace("@", dbconn.ParamSyntax);


            // Rebinds the local param to a dictionary holding only PERIOD; the ManHour and Query
            // texts are already part of the SQL, and the caller's dictionary keeps the change made
            // above.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", Period.ToString().Trim()}
            };

            dbconn.FillTable(sql, false, ref dt, param);

            return dt;
        }

        /// <summary>
        /// Deletes the period's RPTRX2 rows except those whose SOURCE_DOCUMENT is 'I'. Under SQL's
        /// NOT IN, a row with a NULL SOURCE_DOCUMENT does not match, so it stays as well.
        /// </summary>
        public void DeleteRPTRX2byLoginPeriodAndDocumentType(Period period, DbConnect dbconn)
        {
            string sql = "DELETE RPTRX2  WHERE [PERIOD] = @PERIOD AND SOURCE_DOCUMENT NOT IN ('I')";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PERIOD", period.Value.ToString()}
            };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        #endregion
    }

}
