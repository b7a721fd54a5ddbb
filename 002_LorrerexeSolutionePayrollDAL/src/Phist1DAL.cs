/*
 * Maintains P_HIST1 rows, each keyed by EMPCODE, ID and ALW_CODE and carrying the numeric columns
 * YTD01 to YTD11 plus DESC12. NSPInsert and InsertNSP create rows, and GetRecAmt counts them. The
 * UpdateNSP overloads change rows, and the GetYTD and GetNSPRECOV readers sum or list them.
 * Parameterised queries are written with @ placeholders and rewritten to dbconn.ParamSyntax before
 * running. Numeric values in inserts and updates are written straight into the SQL text.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using System;
using System.Data;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class Phist1DAL
    {
        Dictionary<String, Object> param;

        public const string tablename = "P_HIST1";
        public Phist1DAL() { }

        /// <summary>
        /// Removes every row of P_HIST1, with no filter.
        /// </summary>
        public void DeleteP_HIST1(DbConnect dbconn)
        {
            dbconn.ExecuteNonQuery("Delete From P_HIST1", dbconn.dbTrans);
        }

        /// <summary>
        /// Removes the rows for one employee and allowance code, across all ID values.
        /// </summary>
        public void DeleteP_HIST1byEMP_NO_ALLOW_CODE(String EMP_NO, String ALLOW_CODE, DbConnect dbconn)
        {
            String cQuery = @"DELETE FROM P_HIST1 WHERE EMPCODE = @EMP_NO AND ALW_CODE = @ALLOW_CODE ";

            cQuery = cQuery.Replace(@"@", dbconn.ParamSyntax);
            param = new Dictionary<string,object>{{dbconn.ParamSyntax+"EMP_NO", EMP_NO},{dbconn.ParamSyntax+"ALLOW_CODE", ALLOW_CODE}};

            dbconn.ExecuteNonQuery(cQuery, true,param);
        }

        /// <summary>
        /// Inserts one row with ID '1' and USERID 'USER'. YTD[1] to YTD[6] fill YTD01 to YTD06, so
        /// the array needs at least seven elements and YTD[0] is not read. The value result goes
        /// into both YTD07 and YTD08, reportUtil.nDay into YTD09, nService into YTD10 and 0 into
        /// YTD11, and IS_SHIFT goes into DESC12.
        /// </summary>
        public void NSPInsert(ReportUtility reportUtil, String EMP_NO, String ALLOW_CODE, String DESC, Double[] YTD, String IS_SHIFT, Double result, Double nService, DbConnect dbconn)
        {
            String cQuery = "INSERT INTO P_HIST1(USERID, EMPCODE, ID, ALW_CODE, ALW_DESC, YTD01, YTD02, YTD03, YTD04, YTD05, YTD06, YTD07, YTD08,                     YTD09, YTD10, YTD11, DESC12) VALUES('USER', @EMP_NO,'1',@ALLOW_CODE,@DESC," + YTD[1].ToString() + "," + YTD[2].ToString() + "," + YTD[3].ToString() + "," + YTD[4].ToString() + "," + YTD[5].ToString() + "," + YTD[6].ToString() + "," + result.ToString() + "," + result.ToString() + "," + reportUtil.nDay.ToString() + "," + nService.ToString() + "," + (0).ToString() + ",@IS_SHIFT);";

            cQuery = cQuery.Replace(@"@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO", EMP_NO }, { dbconn.ParamSyntax + "ALLOW_CODE", ALLOW_CODE }, { dbconn.ParamSyntax + "DESC", DESC }, { dbconn.ParamSyntax + "IS_SHIFT", IS_SHIFT } };

            try
            {
                dbconn.ExecuteNonQuery(cQuery, true, param);

            }
            catch (Exception dbErr)
            {
                throw dbErr;
            }


        }

        /// <summary>
        /// Counts the rows for the employee, ID and allowance code. A count of 0 means the
        /// UpdateNSP overloads would match no row. employee.No is passed untrimmed here, while
        /// UpdateNSP trims it.
        /// </summary>
        public int GetRecAmt(Employee employee, string ID, String AllowCode, DbConnect dbconn)
        {
            int amount = 0;
            String sqlstr = "SELECT COUNT(*) FROM P_HIST1 WHERE EMPCODE=@employeeNo AND ID=@ID AND ALW_CODE=@AllowCode";
            sqlstr = sqlstr.Replace(@"@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "employeeNo", employee.No }, { dbconn.ParamSyntax + "ID", ID }, { dbconn.ParamSyntax + "AllowCode", AllowCode } };


            dbconn.ExecuteScalar(sqlstr, true, ref amount, param);
            return amount;
        }


        /// <summary>
        /// Inserts a row with YTD01 to YTD08 set to 0, reportUtil.nDay in YTD09, nService in YTD10,
        /// lNSPDay in YTD11 and 'F' in DESC12. The row is keyed by the given ID rather than the
        /// fixed '1' that NSPInsert uses.
        /// </summary>
        public void InsertNSP(Employee employee, String ID, String AllowCode, String Desc, ReportUtility reportUtil, double nService, double lNSPDay, DbConnect dbconn)
        {
            String cQuery = "INSERT INTO P_HIST1(USERID, EMPCODE, ID, ALW_CODE, ALW_DESC, YTD01, YTD02, YTD03, YTD04, YTD05, YTD06, YTD07, YTD08, YTD09, YTD10, YTD11, DESC12) VALUES('USER', @employeeNo,@ID,@AllowCode,@Desc,0,0,0,0,0,0,0,0," + reportUtil.nDay.ToString() + "," + nService.ToString() + "," + lNSPDay.ToString() + ",'F');";
            cQuery = cQuery.Replace(@"@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "employeeNo", employee.No }, { dbconn.ParamSyntax + "ID", ID }, { dbconn.ParamSyntax + "AllowCode", AllowCode }, { dbconn.ParamSyntax + "Desc", Desc } };

            dbconn.ExecuteNonQuery(cQuery, true, param);
        }

        /// <summary>
        /// Builds the target column name as "YTD0" followed by i, so only i from 1 to 9 names an
        /// existing column. For example, i=3 with nNSPAmt=50 sets YTD03 to 50 and adds 50 to both
        /// YTD07 and YTD08, so a YTD07 of 100 becomes 150.
        /// </summary>
        public void UpdateNSP(int i, String ID, String AllowCode, Employee employee, Double nNSPAmt, DbConnect dbconn)
        {
            String cQuery = "UPDATE P_HIST1 SET YTD0" + i.ToString().Trim() + "=" + nNSPAmt.ToString() + ", YTD07=YTD07+" + nNSPAmt.ToString() + ", YTD08=YTD08+" + nNSPAmt.ToString() + " WHERE EMPCODE=@employeeNo AND ID=@ID AND ALW_CODE=@AllowCode";

            cQuery = cQuery.Replace(@"@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "ID", ID }, { dbconn.ParamSyntax + "AllowCode", AllowCode }, { dbconn.ParamSyntax + "employeeNo", employee.No.Trim() } };
            dbconn.ExecuteNonQuery(cQuery, true, param);
        }

        /// <summary>
        /// Sets YTD07 and YTD08, the two columns the other overload adds into, back to 0 for one
        /// row key. YTD01 to YTD06 are left as they are.
        /// </summary>
        public void UpdateNSP(string ID, String AllowCode, Employee employee, DbConnect dbconn)
        {
            String cQuery = "UPDATE P_HIST1 SET YTD07=0, YTD08=0 WHERE EMPCODE=@employeeNo \r\n"
                        + "AND ID=@ID AND ALW_CODE=@AllowCode";

            cQuery = cQuery.Replace(@"@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "ID", ID }, { dbconn.ParamSyntax + "AllowCode", AllowCode }, { dbconn.ParamSyntax + "employeeNo", employee.No.Trim() } };
            dbconn.ExecuteNonQuery(cQuery, true, param);
        }

        /// <summary>
        /// Sums YTD07 over all of one employee's rows, leaving out rows whose YTD07 is null.
        /// COALESCE turns the no-row case into 0.
        /// </summary>
        public Double GetYTD07(string EMP_NO, DbConnect dbconn)
        {
            Double amt = 0;
            String sqlstr = "SELECT COALESCE(SUM(YTD07), 0) FROM P_HIST1 WHERE EMPCODE = @EMP_NO AND YTD07 IS NOT NULL; ";
            sqlstr = sqlstr.Replace(@"@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO", EMP_NO } };

            dbconn.ExecuteScalar(sqlstr, true, ref amt, param);
            return amt;
        }

        /// <summary>
        /// Sums YTD09 in the same way. Rows still qualify only when YTD07 is not null, so a row
        /// with a YTD09 but no YTD07 is left out.
        /// </summary>
        public Double GetYTD09(string EMP_NO, DbConnect dbconn)
        {
            Double amt = 0;
            String sqlstr = "SELECT COALESCE(SUM(YTD09), 0) FROM P_HIST1 WHERE EMPCODE = @EMP_NO AND YTD07 IS NOT NULL; ";
            sqlstr = sqlstr.Replace(@"@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO", EMP_NO } };

            dbconn.ExecuteScalar(sqlstr, true, ref amt, param);
            return amt;
        }

        /// <summary>
        /// Sums YTD10 under the same YTD07 filter, giving 0 when no row qualifies.
        /// </summary>
        public Double GetYTD10(string EMP_NO, DbConnect dbconn)
        {
            Double amt = 0;
            String sqlstr = "SELECT COALESCE(SUM(YTD10), 0) FROM P_HIST1 WHERE EMPCODE = @EMP_NO AND YTD07 IS NOT NULL; ";
            sqlstr = sqlstr.Replace(@"@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO", EMP_NO } };

            dbconn.ExecuteScalar(sqlstr, true, ref amt, param);
            return amt;
        }

        /// <summary>
        /// Sums YTD11 under the same YTD07 filter, giving 0 when no row qualifies.
        /// </summary>
        public Double GetYTD11(string EMP_NO, DbConnect dbconn)
        {
            Double amt = 0;
            String sqlstr = "SELECT COALESCE(SUM(YTD11), 0) FROM P_HIST1 WHERE EMPCODE = @EMP_NO AND YTD07 IS NOT NULL; ";
            sqlstr = sqlstr.Replace(@"@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO", EMP_NO } };

            dbconn.ExecuteScalar(sqlstr, true, ref amt, param);
            return amt;
        }

        /// <summary>
        /// Lists each of the employee's rows with ALW_CODE, DESC12 and YTD07, where ISNULL shows a
        /// missing YTD07 as 0.
        /// </summary>
        public DataTable GetNSPRECOV(string EMP_NO, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String cQuery = "SELECT  ALW_CODE, DESC12, ISNULL(YTD07, 0) YTD07 FROM P_HIST1 WHERE EMPCODE= @EMP_NO ";
            cQuery = cQuery.Replace(@"@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO", EMP_NO } };

            dbconn.FillTable( cQuery,true, ref dt, param);
            return dt;
        }




        /// <summary>
        /// Returns the rows stored under USERID for employees found in EMPLOYEE with a non-empty
        /// number. EMPCODE is right-trimmed, and every row gets an empty HIDEWAGE column.
        /// </summary>
        public DataTable GetLeaveEnchashData(String USERID, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String cQuery = @"SELECT RTRIM(EMPCODE)EMPCODE,ALW_DESC,JAN,FEB,MAR,APR,''HIDEWAGE FROM P_HIST1,EMPLOYEE WHERE P_HIST1.USERID= @USERID 
 AND EMPLOYEE.EMP_NO = P_HIST1.EMPCODE 
 AND EMPLOYEE.EMP_NO<> '' " + query.cQuery;
            // The rewrite runs after query.cQuery is appended, so any @ inside that filter text is
            // also turned into the parameter prefix.
            cQuery = cQuery.Replace(@"@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "USERID", USERID } };
            try
            {
                dbconn.FillTable(cQuery, true, ref dt, param);
            }
            catch (Exception dbErr)
            {
                throw dbErr;
            }
            return dt;
        }

        /// <summary>
        /// Lists right-trimmed employee numbers from EMPLOYEE, narrowed by the text in
        /// query.WQuery. The query runs without parameters and without the @ rewrite.
        /// </summary>
        public DataTable GetHideWageEmpNo(String USERID, Query query, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String cQuery = @"SELECT RTRIM(EMP_NO)EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + query.WQuery;
            try
            {
                dbconn.FillTable(cQuery, true, ref dt);
            }
            catch (Exception dbErr)
            {
                throw dbErr;
            }
            return dt;
        }
    }
}
