/*
 * Reads and writes payslip data in TPAYSLIP and joins it with the EMPLOYEE, EMPSERV,
 * EMAIL_PAYSLIP_LOG, E_IRAS and P_HTRX tables through a DbConnect that the caller passes in. Each
 * method builds SQL text with '@' placeholders and then replaces every '@' in the finished text
 * with dbconn.ParamSyntax. It sends a dictionary whose keys are ParamSyntax plus the same names,
 * so text and keys must agree after that replacement. The dictionary lives in the shared field
 * param. Most methods set it on entry and null it in a finally block, so two overlapping calls on
 * one instance would share it. Writes return ExecuteNonQuery's bool; reads return a newly filled
 * DataTable and mostly throw when dbconn.ErrMsg is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class TpayslipDAL 
    {
        /// <summary>
        /// Parameters of the call in progress. Each method replaces the dictionary on entry;
        /// GenerateEPayslip and GetAll do not clear it afterwards.
        /// </summary>
        private Dictionary<string, object> param;
        public TpayslipDAL()
            : base()
        {
           

        }
        public const String tablename = "TPAYSLIP";
        private static string BuildInList(string values, string name, Dictionary<string, object> parameters, DbConnect dbconn)
        {
            // A null list becomes one empty item, so the IN clause gets a single "" parameter
            // instead of an empty list that SQL would reject.
            string[] items = (values ?? string.Empty).Split(new[] { "','" }, StringSplitOptions.None);
            List<string> names = new List<string>();
            for (int i = 0; i < items.Length; i++)
            {
                // The placeholder keeps a literal '@' because callers replace '@' with ParamSyntax
                // only after the full SQL has been assembled.
                names.Add("@" + name + i);
                // Dictionary.Add throws if the same name prefix is used twice against one
                // dictionary, so each IN list in a query needs its own prefix.
                parameters.Add(dbconn.ParamSyntax + name + i, items[i]);
            }
            return string.Join(",", names);
        }
        /// <summary>
        /// Overwrites the stored payslip for one employee, period and cycle inside dbconn.dbTrans.
        /// sPdfData goes into the SQL text as it is, so it must already be a valid SQL expression
        /// for the column.
        /// </summary>
        public void UpdateTpayslip(ReportUtility reportUtil, Period period, DbConnect dbconn)
        {
            string temp = @"
 UPDATE TPAYSLIP
 SET    [TPAYSLIP] =" + reportUtil.sPdfData + @"
 WHERE  [PERIOD] = @PERIOD 
 AND [CYCLE] = @CYCLE 
 AND [EMPCODE] = @EMPCODE";
           // The replacement runs over the whole statement, including the concatenated sPdfData,
           // and changes every '@' it finds there as well.
           temp = temp.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax + "PERIOD", period.Value },
                { dbconn.ParamSyntax + "CYCLE", reportUtil.EPayCycle },
                { dbconn.ParamSyntax + "EMPCODE", reportUtil.EmpNo },
            };

            try
            {
                dbconn.ExecuteNonQuery(temp, dbconn.dbTrans, param);
                // DbConnect reports failure through ErrMsg, so the code turns a non-empty message
                // into an exception. ErrMsg must not be null here, because Trim would throw.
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
                // Clearing param in finally means the field holds no stale values, whether the
                // call succeeded or threw.
                param = null;
            }
        }
        /// <summary>
        /// Deletes the period and cycle rows for several employees at once. Here reportUtil.EmpNo
        /// holds a quote-comma-quote separated list, whereas UpdateTpayslip uses it as one code.
        /// ErrMsg is not checked; the caller sees only the returned bool.
        /// </summary>
        public bool ClearE_Payslip(ReportUtility reportUtil, Period period, Query query, DbConnect dbconn)
        {
            string strsql = string.Empty;
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax + "period", period.Value },
                { dbconn.ParamSyntax + "EPayCycle", reportUtil.EPayCycle },
            };
            // BuildInList adds the EmpNo0..n entries to param while the string is being built, so
            // param has to exist before this statement.
            strsql = @"DELETE FROM TPAYSLIP WHERE PERIOD = @period AND CYCLE=@EPayCycle
 AND EMPCODE IN (" + BuildInList(reportUtil.EmpNo, "EmpNo", param, dbconn) + @")";
            // This replacement has to come after concatenation so that it also converts the '@'
            // placeholders returned by BuildInList.
            strsql = strsql.Replace("@", dbconn.ParamSyntax);

            try
            {
                
                bool success = dbconn.ExecuteNonQuery(strsql, dbconn.dbTrans, param);

                if (!success)
                {
                    string foo = dbconn.ErrMsg;
                    return success;
                }
                return success;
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
        /// Inserts one payslip row outside the shared pattern. It passes false rather than
        /// dbconn.dbTrans as the second argument, does not inspect ErrMsg and leaves param set
        /// after returning.
        /// </summary>
        public bool GenerateEPayslip(ReportUtility reportUtil, Period period, DbConnect dbconn)
        {

            string temp = @"INSERT INTO TPAYSLIP(EMPCODE,PERIOD,CYCLE,USERID,TPAYSLIP, VIEW_DATE) values(@EmpNo,@period,@EPayCycle,@UserID," + reportUtil.sPdfData + ", CONVERT(DATE, ";
            // With no date text, the SQL becomes CONVERT(DATE, NULL, 103), which stores NULL.
            // Otherwise the text is parsed with SQL Server style 103, dd/mm/yyyy, so a string in
            // any other order fails or gives another date.
            if(string.IsNullOrEmpty(reportUtil.SValueDate))
                temp += "NULL";
            else
                temp += "@SValueDate";
            temp += ", 103))";
            temp = temp.Replace("@", dbconn.ParamSyntax);
            // SValueDate is added even when the SQL says NULL instead, so the dictionary can carry
            // an entry the statement does not use.
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax + "EmpNo", reportUtil.EmpNo },
                { dbconn.ParamSyntax + "period", period.Value },
                { dbconn.ParamSyntax + "EPayCycle", reportUtil.EPayCycle },
                { dbconn.ParamSyntax + "UserID", reportUtil.UserID },
                { dbconn.ParamSyntax + "SValueDate", reportUtil.SValueDate },
            };
            return dbconn.ExecuteNonQuery(temp, false, param);
           
        }
        /// <summary>
        /// Lists stored payslips with employee number and name for one period. A row appears only
        /// where the employee has an EMPSERV row for that same period. XQuery and UQuery are
        /// appended right after the last join condition, so each must be empty or begin with its
        /// own AND. OrderBy must be a non-empty column list, or the statement ends in a bare "order
        /// by".
        /// </summary>
        public DataTable SelectEpayslipEMP(ReportUtility reportUtil, Period period, Query query, DbConnect dbconn)
        {
            DataTable SelectPayslipDT = new DataTable();
         string temp = @"SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,TPAYSLIP.CYCLE,TPAYSLIP.PERIOD,TPAYSLIP.VIEW_DATE,TPAYSLIP.TPAYSLIP from TPAYSLIP,EMPLOYEE
 INNER JOIN EMPSERV  ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO
 where TPAYSLIP.PERIOD = @Period AND EMPSERV.PERIOD = TPAYSLIP.PERIOD
 AND TPAYSLIP.EMPCODE = EMPLOYEE.EMP_NO " + query.XQuery + query.UQuery + @"
 order by " + reportUtil.OrderBy;
            // The appended fragments are replaced too, so any '@' name in XQuery or UQuery must
            // match a key here, and only Period is supplied.
            temp = temp.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax + "Period", period.Value },
            };
            try
            {
                dbconn.OpenTable(temp, SelectPayslipDT, param);
                return SelectPayslipDT;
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
        /// Sends the same statement and parameter as SelectEpayslipEMP, apart from whitespace, and
        /// returns a table of the same shape.
        /// </summary>
        public DataTable SelectEpayslipEMPMY(ReportUtility reportUtil, Period period, Query query, DbConnect dbconn)
        {
            DataTable PayslipDT = new DataTable();            
             string temp = @"SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,TPAYSLIP.CYCLE,TPAYSLIP.PERIOD,TPAYSLIP.VIEW_DATE, TPAYSLIP.TPAYSLIP from TPAYSLIP,EMPLOYEE
 INNER JOIN EMPSERV  ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO
 where TPAYSLIP.PERIOD = @Period AND EMPSERV.PERIOD = TPAYSLIP.PERIOD
 AND TPAYSLIP.EMPCODE = EMPLOYEE.EMP_NO " + query.XQuery + query.UQuery + @"
 order by " + reportUtil.OrderBy;
            temp = temp.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                 { dbconn.ParamSyntax + "Period", period.Value },
            };
            try
            {

                dbconn.OpenTable(temp, PayslipDT, param);
                return PayslipDT;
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
        /// Loads every TPAYSLIP row with no filter or parameters. Unlike the other reads, it does
        /// not check ErrMsg.
        /// </summary>
        public DataTable GetAll(DbConnect dbconn)
        {
            DataTable SelectPayslipDT = new DataTable();
            
            string temp = " SELECT * FROM TPAYSLIP";

            try
            {
                dbconn.OpenTable(temp, SelectPayslipDT);
                return SelectPayslipDT;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region EmailService
        /// <summary>
        /// Fetches payslips, mail details and organisation codes for the listed employees. Period
        /// and cycle come only from listObj[0], so all entries are taken to share them. An empty
        /// list makes listObj[0] throw ArgumentOutOfRangeException before the try block.
        /// </summary>
        public DataTable GetPayslipByPeriod(List<EmailPayslip> listObj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // {condition} is a literal token, because the string is verbatim without a $ prefix.
            // It is filled in by the Replace call below.
            string strsql = @" SELECT EMPCODE,TPAYSLIP,EMAIL_AC_NO,E_PASS,EMP_NAME,VIEW_DATE, 
 (SELECT CompanyName FROM Companies WHERE CompanyCode = EMPLOYEE.COMPANYCODE)CompanyName, 
 DIVISION_CODE , SECTION_CODE , DEPARTMENT_CODE , COST_CENTRE_CODE , CATEGORY_CODE , OCCUPATION_CODE
 FROM TPAYSLIP,EMPLOYEE 
 WHERE 
 EMPLOYEE.EMP_NO = TPAYSLIP.EMPCODE 
 AND PERIOD=@PERIOD 
 AND CYCLE = @CYCLE 
 AND EMPCODE IN ({condition}) ";
            string condition = "";
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax+"PERIOD", listObj[0].Period.Value},
                { dbconn.ParamSyntax+"CYCLE", listObj[0].Cycle.Code}
            };
                   
            try
            {

                condition = "";
                // Example with three entries: the loop builds "@EMP0,@EMP1,@EMP2," and adds the
                // keys EMP0..EMP2 with trimmed employee numbers. The Substring call then removes
                // the trailing comma.
                for (int i = 0; i < listObj.Count; i++)
                {
                    condition += "@EMP" + i + ",";
                    param.Add(dbconn.ParamSyntax + "EMP" + i, listObj[i].Empno.Trim());
                }
                condition = condition.Substring(0, condition.Length - 1);

                strsql = strsql.Replace("{condition}", condition);
                // This runs after {condition} is filled in, so the EMP placeholders are converted
                // along with PERIOD and CYCLE.
                strsql = strsql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(strsql, dbconn.dbTrans, ref dt, param);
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

        /// <summary>
        /// Returns every payslip that the given user stored for the period and cycle of listObj[0].
        /// The remaining list entries are not read, and an empty list throws on listObj[0].
        /// </summary>
        public DataTable GetPayslip(List<EmailPayslip> listObj, DbConnect dbconn, string userid)
        {
            DataTable dt = new DataTable();
            string strsql = @" SELECT EMPCODE,TPAYSLIP,EMP_NAME 
 FROM TPAYSLIP,EMPLOYEE 
 WHERE 
 EMPLOYEE.EMP_NO = TPAYSLIP.EMPCODE 
 AND PERIOD=@PERIOD 
 AND CYCLE = @CYCLE 
 AND TPAYSLIP.USERID = @USERID ";
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax+"PERIOD", listObj[0].Period.Value},
                { dbconn.ParamSyntax+"CYCLE", listObj[0].Cycle.Code},
                { dbconn.ParamSyntax+"USERID", userid }
            };

            try
            {

   

                strsql = strsql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(strsql, dbconn.dbTrans, ref dt, param);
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

        /// <summary>
        /// Loads the E_IRAS rows whose ID equals the given integer.
        /// </summary>
        public DataTable GetEIrasByID(int ID, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
                        string strsql = @" SELECT * FROM E_IRAS WHERE ID=@ID";
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax+"ID", ID }
            };

            try
            {

         

                strsql = strsql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(strsql, dbconn.dbTrans, ref dt, param);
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

        /// <summary>
        /// Loads the E_IRAS rows for one user and year. The year is passed as a string, and the
        /// column name is bracketed in the SQL.
        /// </summary>
        public DataTable GetEIrasByUserIDAndYear(string userId,string year,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            
            string strsql = @" SELECT * FROM E_IRAS WHERE USERID=@USERID AND [YEAR]=@YEAR";
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax+"USERID", userId },
                {dbconn.ParamSyntax+"YEAR", year}
            };

            try
            {

         

                strsql = strsql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(strsql, dbconn.dbTrans, ref dt, param);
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
        #endregion

        /// <summary>
        /// Returns the email-log rows joined to employee details. A sendDate of default(DateTime)
        /// means no date filter.
        /// </summary>
        public DataTable GetPayslipLogDataWithEmployeeInfo(string Period,string Cycle , DateTime sendDate , DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strsql = @" SELECT EMAIL_PAYSLIP_LOG.EMP_NO,EMP_NAME,EMAIL_PAYSLIP_LOG.EMAIL,
 (SELECT CompanyName FROM Companies WHERE CompanyCode = EMPLOYEE.COMPANYCODE)CompanyName, 
 DIVISION_CODE , SECTION_CODE , DEPARTMENT_CODE , COST_CENTRE_CODE , CATEGORY_CODE , OCCUPATION_CODE,WORKGROUP,HIRED_DATE,TERMINATION_DATE,EMP_TYPE,
 SEND_DATE,STATUS,PERIOD,CYCLE
 FROM EMPLOYEE,EMAIL_PAYSLIP_LOG
 WHERE 
 EMPLOYEE.EMP_NO = EMAIL_PAYSLIP_LOG.EMP_NO
 AND PERIOD=@PERIOD 
 AND CYCLE = @CYCLE " + 
 (sendDate != default(DateTime) ?
 " AND SEND_DATE=@SendDate"
 :"" )
 + @"
 ORDER BY SEND_DATE,EMAIL_PAYSLIP_LOG.EMP_NO";
            
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax+"PERIOD", Period},
                { dbconn.ParamSyntax+"CYCLE", Cycle}
            };

            if (sendDate != default(DateTime))
            {
                param.Add(dbconn.ParamSyntax + "SendDate", sendDate);
            }
            try
            {
                
                strsql = strsql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(strsql, dbconn.dbTrans, ref dt, param);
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

        /// <summary>
        /// Returns the email-log rows filtered by six organisation code lists and by send status.
        /// QueryAll is appended as raw SQL after the EMP_NO &lt;&gt; '' condition, so it must be
        /// empty or begin with AND.
        /// </summary>
        public DataTable GetPayslipLogDataWithEmployeeInfo(ReportUtility utility ,string Period, string Cycle , string QueryAll, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // param is created before the SQL text because each BuildInList call below adds its
            // entries to it as the string is concatenated.
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax+"PERIOD", Period},
                { dbconn.ParamSyntax+"CYCLE", Cycle}
            };
            string strsql = @" SELECT EMAIL_PAYSLIP_LOG.EMP_NO,EMP_NAME,EMAIL_PAYSLIP_LOG.EMAIL,
 (SELECT CompanyName FROM Companies WHERE CompanyCode = EMPLOYEE.COMPANYCODE)CompanyName, 
 DIVISION_CODE , SECTION_CODE , DEPARTMENT_CODE , COST_CENTRE_CODE , CATEGORY_CODE , OCCUPATION_CODE,WORKGROUP,HIRED_DATE,TERMINATION_DATE,EMP_TYPE,
 SEND_DATE,STATUS,PERIOD,CYCLE
 FROM EMPLOYEE,EMAIL_PAYSLIP_LOG
 WHERE
 EMPLOYEE.EMP_NO = EMAIL_PAYSLIP_LOG.EMP_NO
 AND PERIOD = @PERIOD 
 AND CYCLE = @CYCLE
 AND EMPLOYEE.EMP_NO <>''" + QueryAll + @"
 AND EMPLOYEE.DEPARTMENT_CODE IN (" + BuildInList(utility.DEPFROMTO, "DEP", param, dbconn) + @")
 AND EMPLOYEE.COST_CENTRE_CODE IN (" + BuildInList(utility.CSTFROMTO, "CST", param, dbconn) + @")
 AND EMPLOYEE.DIVISION_CODE IN (" + BuildInList(utility.DIVFROMTO, "DIV", param, dbconn) + @")
 AND EMPLOYEE.SECTION_CODE IN (" + BuildInList(utility.SECFROMTO, "SEC", param, dbconn) + @")
 AND EMPLOYEE.CATEGORY_CODE IN (" + BuildInList(utility.CATFROMTO, "CAT", param, dbconn) + @")
 AND EMPLOYEE.OCCUPATION_CODE IN (" + BuildInList(utility.OCUFROMTO, "OCU", param, dbconn) + @")";
            // Type 1 keeps only rows with STATUS 'Success', Type 2 keeps every other status, and
            // any other value applies no status filter.
            if (utility.Type == 1)
                strsql += @"
 AND EMAIL_PAYSLIP_LOG.STATUS='Success'";
            if (utility.Type == 2)
                strsql += @"
 AND EMAIL_PAYSLIP_LOG.STATUS<>'Success'";
            strsql += @"
 ORDER BY SEND_DATE,EMAIL_PAYSLIP_LOG.EMP_NO";

           
            try
            {
                
                strsql = strsql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(strsql, dbconn.dbTrans, ref dt, param);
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
        
        /// <summary>
        /// Returns one row per listed employee, with net and gross wage columns for the period and
        /// cycle of listObj[0]. Example: P_HTRX rows (A, NETT_WAGE, 1800) and (A, GROSS_WAGE, 2000)
        /// pivot into the row A, 1800, 2000. A missing pay code gives NULL, and an employee with
        /// neither pay code is absent from the result.
        /// </summary>
        public DataTable GetNettWageAndGrossWage(List<EmailPayslip> listObj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strsql = @"SELECT 
     EMPCODE, 
     [NETT_WAGE], 
     [GROSS_WAGE] 
             FROM 
     (SELECT EMPCODE, PAYCODE, AMT_EE 
      FROM P_HTRX 
      WHERE 
      EMPCODE IN ({condition})
      AND TRANSTYPE = 'WAGES' 
      AND PAYCODE IN('NETT_WAGE', 'GROSS_WAGE') 
      AND PERIOD=@PERIOD 
      AND CYCLE = @CYCLE ) AS Payroll 
 PIVOT 
     (MAX(AMT_EE) 
      FOR PAYCODE IN([NETT_WAGE], [GROSS_WAGE])) AS pvt; ";
            string condition = "";
            param = new Dictionary<string, object>() {
                { dbconn.ParamSyntax+"PERIOD", listObj[0].Period.Value},
                { dbconn.ParamSyntax+"CYCLE", listObj[0].Cycle.Code}
            };

            try
            {

                condition = "";
                // The placeholder list is built the same way as in GetPayslipByPeriod, and an
                // empty list has already thrown on listObj[0] above.
                for (int i = 0; i < listObj.Count; i++)
                {
                    condition += "@EMP" + i + ",";
                    param.Add(dbconn.ParamSyntax + "EMP" + i, listObj[i].Empno.Trim());
                }
                condition = condition.Substring(0, condition.Length - 1);

                strsql = strsql.Replace("{condition}", condition);
                strsql = strsql.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(strsql, dbconn.dbTrans, ref dt, param);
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

    }
}
