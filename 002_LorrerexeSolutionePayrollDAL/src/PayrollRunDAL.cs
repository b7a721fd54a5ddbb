using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    // The pay run's own statements on P_HTRX and its work table P_HTRX_TRAX, on the engine's
    // connection and transaction (dbconn.dbTrans). The staging statements are those of the
    // payroll run adapter; the engine passes the last period it already holds.
    public class PayrollRunDAL
    {
        private const string P_HTRX_COLUMNS = @" 
 PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC";

        // The employee's rows of the period and cycle in P_HTRX, YTDEMPL and BANKTRX, one table
        // each, named after its table: what the run deletes again when it fails, so that these
        // rows can be written back.
        public DataSet GetPhtrxDataByPeriodCycleAndEmpCode(ref DbConnect dbconn, string PERIOD, string EMPCODE, string CYCLE, string TRIAL_RUN)
        {
            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "PERIOD", PERIOD},
                {dbconn.ParamSyntax + "EMPCODE", EMPCODE},
                {dbconn.ParamSyntax + "CYCLE", CYCLE}
            };
            string sql = @"SELECT * FROM P_HTRX WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE";
            if (TRIAL_RUN == "T") sql += " AND TRIAL_RUN='T'";
            else sql += " AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL)";

            DataSet ds = new DataSet();
            try
            {
                DataTable dtPhtrx = new DataTable("P_HTRX");
                dbconn.FillTable(sql.Replace("@", dbconn.ParamSyntax), dbconn.dbTrans, ref dtPhtrx, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                    throw new Exception(dbconn.ErrMsg.Trim());

                DataTable dtYtd = new DataTable("YTDEMPL");
                sql = @"SELECT * FROM YTDEMPL WHERE EMP_CODE = @EMPCODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE";
                dbconn.FillTable(sql.Replace("@", dbconn.ParamSyntax), dbconn.dbTrans, ref dtYtd, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                    throw new Exception(dbconn.ErrMsg.Trim());

                DataTable dtBank = new DataTable("BANKTRX");
                sql = @"SELECT * FROM BANKTRX WHERE EMP_NO = @EMPCODE AND PERIOD = @PERIOD AND CYCLE = @CYCLE";
                dbconn.FillTable(sql.Replace("@", dbconn.ParamSyntax), dbconn.dbTrans, ref dtBank, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
                    throw new Exception(dbconn.ErrMsg.Trim());

                ds.Tables.Add(dtPhtrx);
                ds.Tables.Add(dtYtd);
                ds.Tables.Add(dtBank);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return ds;
        }

        // Stages the employee's P_HTRX rows into P_HTRX_TRAX before the calculation: the period's
        // rows, and for a normal run also last period's carried rows (absent, no-pay, overtime,
        // rest day).
        public void SetDataToP_HtrxTrax(ref DbConnect dbconn, string PERIOD, string LASTPERIOD, string EMPCODE, bool IsBonus)
        {
            string sSql = @"DELETE FROM P_HTRX_TRAX WHERE (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD)  AND EMPCODE=@EMPCODE;
 INSERT INTO P_HTRX_TRAX (" + P_HTRX_COLUMNS + @") 
 SELECT" + P_HTRX_COLUMNS + @" 
 FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE;";
            if (!IsBonus)
                sSql += @"
 INSERT INTO P_HTRX_TRAX (" + P_HTRX_COLUMNS + @") 
 SELECT" + P_HTRX_COLUMNS + @" 
 FROM P_HTRX WHERE PERIOD=@LASTPERIOD AND EMPCODE=@EMPCODE 
 AND TRANSTYPE IN('ABSENT','NPL_HOUR','NPL_DAY','OVERTIME','RESTDAY');";

            Execute(ref dbconn, sSql, PERIOD, LASTPERIOD, EMPCODE);
        }

        // Writes the staged rows back to P_HTRX after a successful calculation and empties the
        // work table for the employee.
        public void SetDataToP_Htrx(ref DbConnect dbconn, string PERIOD, string LASTPERIOD, string EMPCODE, bool IsBonus)
        {
            string sSql;
            if (IsBonus)
                sSql = @"DELETE FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE; 
 DELETE FROM P_HTRX WHERE PERIOD=@LASTPERIOD AND EMPCODE=@EMPCODE AND TRANSTYPE IN('ABSENT','NPL_HOUR','NPL_DAY','OVERTIME','RESTDAY');
 INSERT INTO P_HTRX (" + P_HTRX_COLUMNS + @") 
 SELECT" + P_HTRX_COLUMNS + @" 
 FROM P_HTRX_TRAX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE;
 DELETE FROM P_HTRX_TRAX WHERE (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD)   AND EMPCODE=@EMPCODE; ";
            else
                sSql = @"DELETE FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE; 
 DELETE FROM P_HTRX WHERE PERIOD=@LASTPERIOD AND EMPCODE=@EMPCODE 
 AND TRANSTYPE IN('ABSENT','NPL_HOUR','NPL_DAY','OVERTIME','RESTDAY');
 INSERT INTO P_HTRX (" + P_HTRX_COLUMNS + @") 
 SELECT" + P_HTRX_COLUMNS + @" 
 FROM P_HTRX_TRAX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE;
 INSERT INTO P_HTRX (" + P_HTRX_COLUMNS + @") 
 SELECT" + P_HTRX_COLUMNS + @" 
 FROM P_HTRX_TRAX WHERE PERIOD=@LASTPERIOD AND EMPCODE=@EMPCODE 
 AND TRANSTYPE IN('ABSENT','NPL_HOUR','NPL_DAY','OVERTIME','RESTDAY');
 DELETE FROM P_HTRX_TRAX WHERE EMPCODE=@EMPCODE  AND (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD); ";

            Execute(ref dbconn, sSql, PERIOD, LASTPERIOD, EMPCODE);
        }

        private void Execute(ref DbConnect dbconn, string sSql, string PERIOD, string LASTPERIOD, string EMPCODE)
        {
            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                {dbconn.ParamSyntax + "PERIOD", PERIOD},
                {dbconn.ParamSyntax + "LASTPERIOD", LASTPERIOD},
                {dbconn.ParamSyntax + "EMPCODE", EMPCODE}
            };
            try
            {
                dbconn.ExecuteNonQuery(sSql.Replace("@", dbconn.ParamSyntax), dbconn.dbTrans, param);
                if (!(string.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
