using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {
        public bool DeleteOTData(int id, DbConnect _dbconn)
        {
            string procedureName = "dbo.usp_OTDATA_CRUD";

            var parameters = new Dictionary<string, object>
            {
                { $"{_dbconn.ParamSyntax}Action", "DELETE" },
                { $"{_dbconn.ParamSyntax}ID", id },
                { $"{_dbconn.ParamSyntax}RowsAffected", 0 }
            };
            try
            {
                if (_dbconn.ExecuteStoredProcedure(procedureName, _dbconn.dbTrans, parameters))
                {
                    return Convert.ToInt32(parameters[$"{_dbconn.ParamSyntax}RowsAffected"]) > 0;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                _dbconn.TransRollback();
                throw;
            }
           
        }

        public bool DeleteOTDataByBatch(string BatchNo, DbConnect _dbconn)
        {
            string procedureName = "dbo.usp_OTDATA_CRUD";

            var parameters = new Dictionary<string, object>
            {
                { $"{_dbconn.ParamSyntax}Action", "DELETEBYBATCH" },
                { $"{_dbconn.ParamSyntax}BATCHNO", BatchNo },
                { $"{_dbconn.ParamSyntax}RowsAffected", 0 }
            };
            try
            {
                if (_dbconn.ExecuteStoredProcedure(procedureName, _dbconn.dbTrans, parameters))
                {
                    return Convert.ToInt32(parameters[$"{_dbconn.ParamSyntax}RowsAffected"]) > 0;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                _dbconn.TransRollback();
                throw e;
            }

        }

        public OTDATA GetOTDataByByID(int id, DbConnect _dbconn)
        {
            DataTable dt = new DataTable();
            string storedProcedure = "dbo.usp_OTDATA_CRUD";

            var parameters = new Dictionary<string, object>
            {
                { $"{_dbconn.ParamSyntax}Action", "GETBYID" },
                { $"{_dbconn.ParamSyntax}ID", id }
            };
            if (!_dbconn.ExecuteStoredProcedure(storedProcedure, ref dt, parameters))
            {
                throw new Exception("Failed to retrieve OTDATA: " + _dbconn.ErrMsg);
            }

            if (dt.Rows.Count == 0) return null;
            DataRow dr = dt.Rows[0];
            OTDATA obj = new OTDATA();
            {
                obj.ID = Convert.ToInt32(dr["ID"]);
                obj.EMP_NO = dr["EMP_NO"].ToString();
                obj.PERIOD = dr["PERIOD"].ToString();
                obj.CYCLE = dr["CYCLE"] as string;
                obj.START_DATE = dr["START_DATE"] as DateTime?;
                obj.END_DATE = dr["END_DATE"] as DateTime?;
                obj.TIMEIN = dr["TIMEIN"] as TimeSpan?;
                obj.TIMEOUT = dr["TIMEOUT"] as TimeSpan?;
                obj.DEPT = dr["DEPT"] as string;
                obj.SECTION = dr["SECTION"] as string;
                obj.FIX1_FREQ = Convert.ToDecimal(dr["FIX1_FREQ"]);
                obj.FIX2_FREQ = dr["FIX2_FREQ"] as decimal?;
                obj.FIX3_FREQ = dr["FIX3_FREQ"] as decimal?;
                obj.FIX4_FREQ = dr["FIX4_FREQ"] as decimal?;
                obj.FIX5_FREQ = dr["FIX5_FREQ"] as decimal?;
                obj.FIX6_FREQ = dr["FIX6_FREQ"] as decimal?;
                obj.FIX7_FREQ = dr["FIX7_FREQ"] as decimal?;
                obj.FIX8_FREQ = dr["FIX8_FREQ"] as decimal?;
                obj.FIX9_FREQ = dr["FIX9_FREQ"] as decimal?;
                obj.FIX10_FREQ = dr["FIX10_FREQ"] as decimal?;
                obj.REMARK = dr["REMARK"] as string;
            }
            return obj;
        }
        public List<OTDATA> GetOTDataByPeriod(DbConnect _dbconn, string BatchNo, string period, string Cycle, string queryString = "")
        {
            DataTable dt = new DataTable();
            string storedProcedure = "dbo.usp_OTDATA_CRUD";

            var parameters = new Dictionary<string, object>
            {
                { $"{_dbconn.ParamSyntax}Action", "GETBYPERIOD" },
                { $"{_dbconn.ParamSyntax}PERIOD", period },
                { $"{_dbconn.ParamSyntax}BatchNo", BatchNo },
                { $"{_dbconn.ParamSyntax}Cycle", Cycle },
                { "@QueryString", queryString ?? string.Empty }
            };
            if (!_dbconn.ExecuteStoredProcedure(storedProcedure, ref dt, parameters))
            {
                throw new Exception("Failed to retrieve OTDATA: " + _dbconn.ErrMsg);
            }
            return dt.AsEnumerable().Select(row => new OTDATA
            {
                ID = Convert.ToInt32(row["ID"]),
                EMP_NO = row["EMP_NO"].ToString().Trim(),
                EMP_NAME = row["EMP_NAME"].ToString().Trim(),
                PERIOD = row["PERIOD"].ToString(),
                CYCLE = row["CYCLE"] as string,
                START_DATE = row["START_DATE"] as DateTime?,
                END_DATE = row["END_DATE"] as DateTime?,
                TIMEIN = row["TIMEIN"] as TimeSpan?,
                TIMEOUT = row["TIMEOUT"] as TimeSpan?,
                DEPT = row["DEPT"] as string,
                SECTION = row["SECTION"] as string,
                TOTAL_FREQ = (row["FIX1_FREQ"] as decimal? ?? 0)
                    + (row["FIX2_FREQ"] as decimal? ?? 0)
                    + (row["FIX3_FREQ"] as decimal? ?? 0)
                    + (row["FIX4_FREQ"] as decimal? ?? 0)
                    + (row["FIX5_FREQ"] as decimal? ?? 0)
                    + (row["FIX6_FREQ"] as decimal? ?? 0)
                    + (row["FIX7_FREQ"] as decimal? ?? 0),

                TOTAL_RATE = (row["OT1"] as decimal? ?? 0)
                    + (row["OT2"] as decimal? ?? 0)
                    + (row["OT3"] as decimal? ?? 0)
                    + (row["OT4"] as decimal? ?? 0)
                    + (row["OT5"] as decimal? ?? 0)
                    + (row["OT6"] as decimal? ?? 0)
                    + (row["OT7"] as decimal? ?? 0)
                    + (row["NORMAL"] as decimal? ?? 0),
                REMARK = row["REMARK"] as string,
                OT_RATE_ALL = row["OT1"].ToString() + "|" +
                    row["OT2"].ToString() + "|" +
                    row["OT3"].ToString() + "|" +
                    row["OT4"].ToString() + "|" +
                    row["OT5"].ToString() + "|" +
                    row["OT6"].ToString() + "|" +
                    row["OT7"].ToString() + "|" +
                    row["NORMAL"].ToString(),
                OT_FREQ_ALL = row["FIX1_FREQ"].ToString() + "|" +
                    row["FIX2_FREQ"].ToString() + "|" +
                    row["FIX3_FREQ"].ToString() + "|" +
                    row["FIX4_FREQ"].ToString() + "|" +
                    row["FIX5_FREQ"].ToString() + "|" +
                    row["FIX6_FREQ"].ToString() + "|" +
                    row["FIX7_FREQ"].ToString()
            }).ToList();

        }

        public List<OTDATA> GetEmployeeHoursSummary(DbConnect _dbconn, string BatchNo, string period, string Cycle, string queryString = "")
        {
            DataTable dt = new DataTable();
            string storedProcedure = "dbo.usp_OTDATA_GetEmployeeHoursSummary";

            var parameters = new Dictionary<string, object>
            {
             
                { $"{_dbconn.ParamSyntax}Period", period },
                { $"{_dbconn.ParamSyntax}BatchNo", BatchNo },
                { $"{_dbconn.ParamSyntax}Cycle", Cycle },
                { "@QueryString", queryString ?? string.Empty }
            };

            if (!_dbconn.ExecuteStoredProcedure(storedProcedure, ref dt, parameters))
            {
                throw new Exception("Failed to retrieve OTDATA: " + _dbconn.ErrMsg);
            }
           

            return dt.AsEnumerable().Select(row => new OTDATA
            {
                EMP_NO = row["EMP_NO"].ToString().Trim(),
                EMP_NAME = row["EMP_NAME"].ToString().Trim(),
                FIX1_FREQ = Convert.ToDecimal(row["FIX1_FREQ"]),
                FIX2_FREQ = Convert.ToDecimal(row["FIX2_FREQ"]),
                FIX3_FREQ = Convert.ToDecimal(row["FIX3_FREQ"]),
                FIX4_FREQ = Convert.ToDecimal(row["FIX4_FREQ"]),
                FIX5_FREQ = Convert.ToDecimal(row["FIX5_FREQ"]),
                FIX6_FREQ = Convert.ToDecimal(row["FIX6_FREQ"]),
                FIX7_FREQ = Convert.ToDecimal(row["FIX7_FREQ"]),
                TOTAL_FREQ = row["TOTAL_FREQ"] as decimal? ?? 0,
            }).ToList();
        }


        public DataTable ProcessOTTransfer(DbConnect DbConn,System.Data.DataTable dt, string Period, string Cycle, string UserId, string QueryString)
        {
            string sqlcmd = "DELETE FROM TABLE_REF " +
                            " WHERE TABLE_REF.EMP_NO IN (SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + QueryString + ")";

            bool rtnCode = DbConn.ExecuteNonQuery(sqlcmd, false);
            if (rtnCode == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return null;
            }


            System.Data.DataTable dt_OTPeriod = new System.Data.DataTable();
            sqlcmd = " SELECT " +
            "     EMPLOYEE.EMP_NO AS EmpNo, " +
            "     EMPLOYEE.EMP_NAME AS EmpName, " +
            "     ISNULL(o.NORMAL, 0) AS Hours, " +
            "     ISNULL(o.OT1, 0) AS FixOT1, " +
            "     ISNULL(o.OT2, 0) AS FixOT2, " +
            "     ISNULL(o.OT3, 0) AS FixOT3, " +
            "     ISNULL(o.OT4, 0) AS FixOT4, " +
            "     ISNULL(o.OT5, 0) AS FixOT5, " +
            "     ISNULL(o.OT6, 0) AS FixOT6, " +
            "     ISNULL(o.OT7, 0) AS FixOT7 " +
            " FROM " +
            "     EMPLOYEE " +
            " INNER JOIN " +
            "     OTPERIOD o ON EMPLOYEE.EMP_NO = o.EMPCODE AND o.PERIOD = @Period " +
            " WHERE " +
            $"EMPLOYEE.EMP_NO <> ''{QueryString}";
            Dictionary<string, object> param = new Dictionary<string, object>() { { "@Period", Period } };
            if (!DbConn.FillTable(sqlcmd, false, ref dt_OTPeriod, param))
            {
                throw new Exception("Failed to retrieve OTPERIOD: " + DbConn.ErrMsg);
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow roww in dt.Rows)
                {
                    System.Data.DataTable dtOT = new System.Data.DataTable();
                    sqlcmd = "SELECT " +
                            "     EMPLOYEE.EMP_NO, " +
                            "     SUM(ISNULL(FIX1_FREQ, 0)) AS F1, " +
                            "     SUM(ISNULL(FIX2_FREQ, 0)) AS F2, " +
                            "     SUM(ISNULL(FIX3_FREQ, 0)) AS F3, " +
                            "     SUM(ISNULL(FIX4_FREQ, 0)) AS F4, " +
                            "     SUM(ISNULL(FIX5_FREQ, 0)) AS F5, " +
                            "     SUM(ISNULL(FIX6_FREQ, 0)) AS F6, " +
                            "     SUM(ISNULL(FIX7_FREQ, 0)) AS F7 " +
                            " FROM " +
                            "     OTDATA,EMPLOYEE " +
                            " WHERE " +
                            "     BATCHNO = @BatchNo " +
                            "     AND PERIOD = @PERIOD " +
                            "     AND CYCLE = @Cycle " +
                            "     AND OTDATA.EMP_NO=EMPLOYEE.EMP_NO\r\n     AND EMPLOYEE.EMP_NO<> '' " + QueryString + "\r\n GROUP BY \r\n     EMPLOYEE.EMP_NO ";

                    param = new Dictionary<string, object>() { { DbConn.ParamSyntax + "PERIOD", Period }, { DbConn.ParamSyntax + "BatchNo", roww["BATCHNO"].ToString().Trim() }, { DbConn.ParamSyntax + "Cycle", Cycle } };
                    if (!DbConn.FillTable(sqlcmd, false, ref dtOT, param))
                    {
                        throw new Exception("Failed to retrieve OTDATA: " + DbConn.ErrMsg);
                    }
                    if (dtOT != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtOT.Rows)
                        {
                            TableRef obj = new TableRef();
                            row["EMP_NO"] = row["EMP_NO"].ToString().Trim();
                            DataRow[] colFilter = dt_OTPeriod.Select("EMPNO='" + row["EMP_NO"].ToString().Trim() + "'");
                            if (colFilter != null && colFilter.Length > 0)
                            {
                                decimal nHrsWorked = Convert.ToDecimal(colFilter[0]["HOURS"]);
                                for (int i = 1; i <= 7; i++)
                                {
                                    
                                    decimal sfreq = Convert.ToDecimal(row["F" + i.ToString()]);
                                    if (i == 1 && nHrsWorked > 0)
                                    {
                                     
                                        sfreq = sfreq - nHrsWorked;
                                    }
                                    obj.Frequency = Convert.ToDouble(sfreq);
                                    obj.Field = "FIXOT" + i.ToString();
                                    obj.Rate = Convert.ToDouble(colFilter[0][obj.Field]);
                                    obj.ValueEE = (obj.Rate * obj.Frequency);
                                    if (obj.ValueEE == 0)
                                    {
                                        continue;
                                    }
                                    obj.UserID = UserId;
                                    obj.Employee.No = row["EMP_NO"].ToString();
                                    obj.Period.Value = Period;
                                    obj.Cycle = Cycle;
                                    obj.CurrCode = "SGD";
                                    obj.RateType = "";
                                    obj.TempType = "ALLOWANCE";
                                    obj.DocName = "OTTRANSFER";
                                    InsertTable(DbConn, obj, Convert.ToDouble(nHrsWorked));
                                }
                            }
                        }
                    }
                }
            }

            return dt;
        }

        private void InsertTable(DbConnect DbConn,TableRef obj, double ValueER)
        {
            string sqlinsert = "INSERT INTO TABLE_REF " +
            " ([USERID],[Field],[Value_EE],[Value_ER],[Frequency],[Emp_No],[Period],[Cycle],[Table_Name],[Rate],[Curr_code],[RateType],[TempType],[DOCNAME]) " +
            "Values" +
            "(@USERID,@Field,@Value_EE,@Value_ER,@Frequency,@Emp_No,@Period,@Cycle,@TableName, @Rate, @CurrCode, @RateType, @TempType,@DocName) ";
            sqlinsert = sqlinsert.Replace("@", DbConn.ParamSyntax);

            Dictionary<string, object> param = new Dictionary<string, object>() {
            { $"{DbConn.ParamSyntax}USERID", obj.UserID },
            { $"{DbConn.ParamSyntax}Field", obj.Field },
            { $"{DbConn.ParamSyntax}Value_EE", obj.ValueEE },
            { $"{DbConn.ParamSyntax}Value_ER", ValueER },
            { $"{DbConn.ParamSyntax}Frequency", obj.Frequency },
            { $"{DbConn.ParamSyntax}Emp_No", obj.Employee.No },
            { $"{DbConn.ParamSyntax}Period", obj.Period.Value },
            { $"{DbConn.ParamSyntax}Cycle", obj.Cycle },
            { $"{DbConn.ParamSyntax}TableName", obj.TableName },
            { $"{DbConn.ParamSyntax}Rate", obj.Rate },
            { $"{DbConn.ParamSyntax}CurrCode", obj.CurrCode },
            { $"{DbConn.ParamSyntax}RateType", obj.RateType },
            { $"{DbConn.ParamSyntax}TempType", obj.TempType },
            { $"{DbConn.ParamSyntax}DocName", obj.DocName } };
            try
            {
                DbConn.ExecuteNonQuery(sqlinsert, DbConn.dbTrans, param);
                if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                    throw new System.Exception(DbConn.ErrMsg.Trim());
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
            finally
            {
                param = null;
            }
        }

        public DataTable GetDataForOTEntryReport(DbConnect DbConn, string Period, string Cycle, string BatchNo, string QueryString)
        {
            DataTable dt = new DataTable();
            string sqlcmd = " SELECT " +
            "     EMPLOYEE.[EMP_NO],  " +
            "     EMPLOYEE.[EMP_NAME], " +
            " 	(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'DEP' AND CODE = o.DEPT) DEPARTMENT_CODE_DESC, " +
            " 	(SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = 'SEC' AND CODE = o.SECTION) SECTION_CODE_DESC, " +
            "     o.[DEPT], " +
            "     o.[SECTION], " +
            "     p.[OT1] as FIXOT1,\r\n     p.[OT2] as FIXOT2,\r\n     p.[OT3] as FIXOT3,\r\n     p.[OT4] as FIXOT4,\r\n     p.[OT5] as FIXOT5,\r\n     p.[OT6] as FIXOT6,\r\n     p.[OT7] as FIXOT7,\r\n     p.[OT8] as FIXOT8,\r\n " +
            " \tp.[NORMAL] AS NORMAL_HOUR,\r\n     CASE \r\n     WHEN ISNULL(p.[NORMAL], 0) > 0 AND SUM(ISNULL(o.[FIX1_FREQ], 0))> ISNULL(p.[NORMAL], 0)\r\n     THEN SUM(ISNULL(o.[FIX1_FREQ], 0)) -ISNULL(p.[NORMAL], 0) \r\n     ELSE 0 \r\n     END AS CAL_FREQ1, \r\n " +
            "     SUM(ISNULL(o.[FIX1_FREQ], 0)) AS FREQ1,\r\n     SUM(ISNULL(o.[FIX2_FREQ], 0)) AS FREQ2,\r\n     SUM(ISNULL(o.[FIX3_FREQ], 0)) AS FREQ3,\r\n     SUM(ISNULL(o.[FIX4_FREQ], 0)) AS FREQ4,\r\n    SUM(ISNULL(o.[FIX5_FREQ], 0)) AS FREQ5,\r\n     SUM(ISNULL(o.[FIX6_FREQ], 0)) AS FREQ6,\r\n     SUM(ISNULL(o.[FIX7_FREQ], 0)) AS FREQ7,\r\n     SUM(ISNULL(o.[FIX8_FREQ], 0)) AS FREQ8\r\n " +
            " FROM " +
            "     EMPLOYEE " +
            " LEFT JOIN " +
            "     OTPERIOD p ON p.[EMPCODE] = EMPLOYEE.[EMP_NO] " +
            "     AND p.PERIOD = @Period " + "     AND EMPLOYEE.EMP_NO <> ''" + QueryString + "\r\n " +
            " INNER JOIN " +
            $"     OTDATA o ON o.[EMP_NO] = EMPLOYEE.[EMP_NO]{Environment.NewLine}     " +
            "     AND o.[PERIOD] = p.[PERIOD] " +
            "     AND o.BATCHNO = @BatchNo\r\n " + $"     AND o.CYCLE = @Cycle {Environment.NewLine} GROUP BY " +
            $"     EMPLOYEE.[EMP_NO], { Environment.NewLine}     EMPLOYEE.[EMP_NAME], " +
                $" {Environment.NewLine}     p.[NORMAL], " +
                $" {Environment.NewLine}     p.[OT1],\r\n     p.[OT2],\r\n     p.[OT3],\r\n     p.[OT4],\r\n     p.[OT5],\r\n     p.[OT6],\r\n     p.[OT7],\r\n     p.[OT8], { Environment.NewLine}     o.[DEPT]," +
                $" {Environment.NewLine}     o.[SECTION]";

            Dictionary<string, object> param1 = new Dictionary<string, object>() { { "@Period", Period }, { "@BatchNo", BatchNo }, { "@Cycle", Cycle } };
            if (!DbConn.FillTable(sqlcmd, false, ref dt, param1))
            {
                throw new System.Exception("Failed : " + DbConn.ErrMsg);
            }
            return dt;
        }

        public List<string> IsExistEmployeeNumber(DbConnect DbConn,string EmpNo)
        {
            List<string> data = new List<string>();
         
            if (!string.IsNullOrEmpty(EmpNo))
            {
                string sqlcmd = "SELECT RTRIM(EMP_NO)EMP_NO, RTRIM(EMP_NAME)EMP_NAME,DEPARTMENT_CODE,SECTION_CODE FROM EMPLOYEE WHERE EMP_NO=@EMPNO";

                Dictionary<string, object> param = new Dictionary<string, object>() { { "@EMPNO", EmpNo } };
                System.Data.DataTable dt = new System.Data.DataTable();
                if (!DbConn.FillTable(sqlcmd, false, ref dt, param))
                {
                    throw new System.Exception("Failed : " + DbConn.ErrMsg);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    data.Add(dt.Rows[0]["EMP_NO"].ToString());
                    data.Add(dt.Rows[0]["EMP_NAME"].ToString());
                    data.Add(dt.Rows[0]["DEPARTMENT_CODE"].ToString());
                    data.Add(dt.Rows[0]["SECTION_CODE"].ToString());
                }
            }
            return data;
        }


        public DataTable GetGrpDataByPeriod(DbConnect DbConn,string Period, string EmpNos, string HideWage)
        {
            System.Data.DataTable dt = new System.Data.DataTable("dt_Summary_Report");
            string sqlcmd = "SELECT \r\n     E.EMP_NO,  \r\n     Y.PERIOD, \r\n     E.EMP_NAME,  "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_BASIC ELSE 0 END) AS[BASIC], "
                          + "\r\n     SUM(Y.GRP_ALLOWANCE) AS ALLOWANCE, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_1_SHIFT ELSE 0 END) AS MONTH1, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_2_SHIFT ELSE 0 END) AS MONTH2, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_3_SHIFT ELSE 0 END) AS MONTH3, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_4_SHIFT ELSE 0 END) AS MONTH4, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_5_SHIFT ELSE 0 END) AS MONTH5, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_6_SHIFT ELSE 0 END) AS MONTH6, "
                          + "\r\n     SUM(CASE WHEN Y.CYCLE = 'E' THEN Y.GRP_AVG_SHIFT ELSE 0 END) AS SHFAVG, "
                          + "\r\n     SUM(Y.GRP_TOTAL) -SUM(CASE WHEN Y.CYCLE <> 'E' THEN Y.GRP_BASIC ELSE 0 END) AS TOTAL, "
                          + "\r\n    AVG(Y.GRP_D_RATE) AS DRATE, "
                          + "\r\n    AVG(Y.GRP_H_RATE) AS HRATE,E.PAY_GROUP,E.DAYRATE_FMLR_CODE,E.PAY_TYPE,E.IS_CP22A_OLD,FUND_INITIAL "
                          + "\r\n FROM "
                          + "\r\n  YTDEMPL Y "
                          + "\r\n INNER JOIN "
                          + "\r\n  EMPLOYEE E ON E.EMP_NO = Y.EMP_CODE "
                          + "\r\n     AND Y.PERIOD =@Period "
                          + "\r\n GROUP BY "
                          + "\r\n     Y.PERIOD,  "
                          + "\r\n     E.EMP_NO,  "
                          + "\r\n     E.EMP_NAME,E.PAY_GROUP,E.DAYRATE_FMLR_CODE,E.PAY_TYPE,IS_CP22A_OLD,FUND_INITIAL "
                          + "\r\n ORDER BY "
                          + "\r\n     PERIOD, "
                          + "\r\n     EMP_NO";

            Dictionary<string, object> param = new Dictionary<string, object>() { { "@Period", Period } };
            if (!DbConn.FillTable(sqlcmd, false, ref dt, param))
            {
                throw new System.Exception("Failed to retrieve YTDEMPL: " + DbConn.ErrMsg);
            }
            return dt;
        }
        public DataTable GetPayGroupMaster(DbConnect DbConn,string period)
        {
            string sqlcmd = @"	SELECT PM.*,TRX.TOTAL,TRX.START_DATE,TRX.END_DATE,TRX.WORK_DAY1,TRX.WORK_DAY2 FROM PAYGROUPMASTER PM,PGRP_TRX TRX WHERE PM.[Year] = TRX.YEAR 
             AND TRX.PERIOD=@Period AND PM.PayGroup = TRX.PAY_GROUP";
            System.Data.DataTable dt = new System.Data.DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>() {
            { "@Period", period } };
            if (!DbConn.FillTable(sqlcmd, false, ref dt, param))
            {
                throw new System.Exception("Failed to retrieve PAYGROUPMASTER: " + DbConn.ErrMsg);
            }
            return dt;
        }

        public DataTable GetYrCode(DbConnect DbConn,string Year)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            string sqlcmd = "select * from YRCODE WHERE YRCODE=@Year";
            Dictionary<string, object> param = new Dictionary<string, object>() {
            { "@Year", Year } };
            if (!DbConn.FillTable(sqlcmd, false, ref dt, param))
            {
                throw new System.Exception("Failed to retrieve YRCODE: " + DbConn.ErrMsg);
            }
            return dt;
        }
        public DataTable GetPaparaDr(DbConnect DbConn)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            string sqlcmd = "SELECT* FROM PPARA_DR WHERE PROFILECODE = 'DEFAULT'";
            if (!DbConn.FillTable(sqlcmd, false, ref dt))
            {
                throw new System.Exception("Failed to retrieve YRCODE: " + DbConn.ErrMsg);
            }
            return dt;
        }
        public DataTable LoadServicePointEmployee(string QueryAll, DbConnect db)
        {
            string sqlcmd = " SELECT RTRIM(EMP_NO)EMP_NO,RTRIM(EMP_NAME)EMP_NAME,SERVICE_POINT,HIRED_DATE,TERMINATION_DATE FROM EMPLOYEE WHERE ISNULL(SERVICE_POINT,0)>0 AND EMP_NO <>'' " + QueryAll;
            System.Data.DataTable dtEmployee = new System.Data.DataTable();
            if (!db.FillTable(sqlcmd, false, ref dtEmployee))
                ErrMsg = db.ErrMsg;
            return dtEmployee;
        }

        public DataTable IsPayrollProcessed(string period, string cycle, DbConnect db)
        {
            string sqlcmd = "SELECT RTRIM(EMP_CODE)EMP_CODE FROM YTDEMPL WHERE PERIOD=@PERIOD AND CYCLE=@CYCLE";
            sqlcmd = sqlcmd.Replace("@", db.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>() {
            { db.ParamSyntax + "PERIOD", period },{ db.ParamSyntax + "CYCLE", cycle } };
            System.Data.DataTable dt = new System.Data.DataTable();
            if (!db.FillTable(sqlcmd, false, ref dt, param))
                ErrMsg = db.ErrMsg;
            return dt;
        }

        
        private System.Data.DataTable GetNplForServicePoint(string period, string cycle, string EmpNos, DbConnect db)
        {
            string sqlcmd = "SELECT EMPCODE,SUM(ISNULL([DAY],0)) DAYS  FROM P_HTRX WHERE " +
                " TRANSTYPE in ('NPL_DAY','NPL_HOUR') AND AMT_EE<> 0 AND CYCLE= @CYCLE AND PERIOD = @PERIOD AND EMPCODE IN (" + EmpNos + ") GROUP BY EMPCODE";
            sqlcmd = sqlcmd.Replace("@", db.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>() {
            { db.ParamSyntax + "PERIOD", period }, { db.ParamSyntax + "CYCLE", cycle } };
            System.Data.DataTable dt = new System.Data.DataTable();
            if (!db.FillTable(sqlcmd, false, ref dt, param))
                ErrMsg = db.ErrMsg;
            return dt;

        }

    }
}
