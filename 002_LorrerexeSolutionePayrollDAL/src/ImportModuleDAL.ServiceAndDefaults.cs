/*
 * Runs per-employee SQL for the payroll import: it sets pay groups, copies default and employment
 * fields into EMPLOYEE, EMPLOYMT and EMP_PROS, sets rows dated 1900-01-01 to NULL, and reads
 * lookup rows and counts. It also has pure helpers that list yyyyMM periods and measure service
 * length or age in whole months. Each SQL method writes its text with '@' placeholders, swaps
 * every '@' for dbconn.ParamSyntax, and fills the shared param field with keys that use the same
 * prefix. It then runs the statement on dbconn.dbTrans, raises an exception when dbconn.ErrMsg is
 * not blank, and sets param back to null in finally. A DateTime.MinValue in a date property means
 * no date and is sent as DBNull.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class ImportModuleDAL
    {
        /// <summary>
        /// Sets PAY_GROUP on both EMPLOYEE and EMP_PROS in one two-statement batch, so the batch
        /// binds the same two parameters for both tables.
        /// </summary>
        public void UPDATE_PAYGROUP_FROM_EMPLOYEE_EMP_PROS(PAYGROUP_OBJ obj, DbConnect dbconn)
        {
            string strSQL1 = @"UPDATE EMPLOYEE
  SET [PAY_GROUP] = @PAY_GROUP 
  WHERE  [EMP_NO] = @EMP_NO;
  UPDATE EMP_PROS
  SET [PAY_GROUP] = @PAY_GROUP 
  WHERE EMP_NO = @EMP_NO;";
            // Replaces every '@' in the text, so the placeholders use the provider's parameter
            // prefix and match the dictionary keys built just below with that same prefix.
            strSQL1 = strSQL1.Replace("@",dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ { dbconn.ParamSyntax + "PAY_GROUP", obj.PAY_GROUP},{ dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO} };

            try
            {
                
                // Runs inside dbconn.dbTrans, so the change commits or rolls back with the
                // caller's transaction.
                dbconn.ExecuteNonQuery(strSQL1,dbconn.dbTrans, param);
                // Failures are read from dbconn.ErrMsg after the call, so a non-blank message is
                // turned into an exception here.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()) )
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // param is an instance field shared by every method in this class, so it is
                // cleared once the call ends.
                param = null;
            }
        }

        /// <summary>
        /// Unlike UPDATE_PAYGROUP_FROM_EMPLOYEE_EMP_PROS, this changes only EMP_PROS and leaves
        /// EMPLOYEE.PAY_GROUP untouched.
        /// </summary>
        public void UpdatePayGroup(string EmpNo,string PayGroup,DbConnect dbconn)
        {
            string strSQL1 = @"UPDATE EMP_PROS
  SET [PAY_GROUP] = @PAY_GROUP 
  WHERE EMP_NO = @EMP_NO;";
            strSQL1 = strSQL1.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "PAY_GROUP", PayGroup }, { dbconn.ParamSyntax + "EMP_NO", EmpNo } };

            try
            {
                
                dbconn.ExecuteNonQuery(strSQL1, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Builds one Period for each month from January of START_YEAR through December of
        /// END_YEAR, inclusive. For 2020 to 2021 it returns 24 values, "202001" through "202112".
        /// If START_YEAR is greater than END_YEAR, the list is empty.
        /// </summary>
        public List<Period> PERIOD_IN_YEAR_RANGE(int START_YEAR,int END_YEAR)
        {
            List<Period> periodList = new List<Period>();
            for (int i = START_YEAR; i <= END_YEAR; i++)
            {
                for (int mm = 1; mm <= 12; mm++)
                {
                    Period obj = new Period();
                    // Pads the month to two digits, for example 3 becomes "03", so every value is
                    // six characters and sorts by time as plain text.
                    obj.Value = i.ToString() + mm.ToString().PadLeft(2,'0');
                    periodList.Add(obj);
                }
            }
            return periodList;
        }

        /// <summary>
        /// A ResignDate of MinValue counts as still employed, so service runs to the current time.
        /// Only year and month are used and days are ignored. Adding 1 counts both the first and
        /// the last month. Example: hired 2019-03-15 and resigned 2021-01-10 gives 12*2 + 1 - 3 =
        /// 22, then 23, which is "1 Year - 11 Month".
        /// </summary>
        public string CAL_SERVICE_YEAR_AND_MONTH(DateTime HiredDate,DateTime ResignDate)
        {
            if (ResignDate == DateTime.MinValue)
                ResignDate = DateTime.Now;
            int months = 12 * (ResignDate.Year - HiredDate.Year) + ResignDate.Month - HiredDate.Month;
            // If the resign month comes before the hire month, the total is negative and Abs makes
            // it positive. Hired 2021-05 and resigned 2021-02 gives -3, then -2, then 2.
            months = Math.Abs(months + 1);
            return ((months) / 12).ToString() + " Year - " + ((months) % 12).ToString() + " Month"; 
        }
        /// <summary>
        /// Uses the same month count as CAL_SERVICE_YEAR_AND_MONTH. months / 12 is integer division
        /// done before the result becomes a double, so 23 months returns 1.0.
        /// </summary>
        public double CAL_SERVICE_YEAR(DateTime HiredDate, DateTime ResignDate)
        {
            if (ResignDate == DateTime.MinValue)
                ResignDate = DateTime.Now;
            int months = 12 * (ResignDate.Year - HiredDate.Year) + ResignDate.Month - HiredDate.Month;
            months = Math.Abs(months + 1); 
            return months / 12; ; 
        }

        /// <summary>
        /// Returns the months left after whole years, from the same count. 23 months returns 11.0.
        /// </summary>
        public double CAL_SERVICE_MONTH(DateTime HiredDate,DateTime ResignDate)
        {
            if (ResignDate == DateTime.MinValue)
                ResignDate = DateTime.Now;
            int months = 12 * (ResignDate.Year - HiredDate.Year) + ResignDate.Month - HiredDate.Month;
            months = Math.Abs(months + 1);
            return (months) % 12; 
        }

        /// <summary>
        /// PERIOD must be a yyyyMM string of at least six digit characters, or Substring or
        /// Convert.ToInt32 throws. The age is the number of months from the birth month to the
        /// period month, counting both ends, divided by 12. Because AGE is a double, the result
        /// keeps its fraction.
        /// </summary>
        public double GET_AGE_DOB(DateTime DOB,string PERIOD)
        {
            double AGE = 0;
            try
            {
                // Formats the date and parses it back, which keeps the date and drops the time
                // part. Both steps use the invariant culture, so the thread culture does not
                // affect them.
                DOB =  DateTime.ParseExact(DOB.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture), @"d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                // Example: DOB 1990-07-20 with PERIOD "202005" gives (5 + 2020*12) - (1990*12 + 7)
                // = 24245 - 23887 = 358.
                AGE = ((Convert.ToInt32(PERIOD.Substring(4, 2)) + (Convert.ToInt32(PERIOD.Substring(0, 4)) * 12)) - (Convert.ToDateTime(DOB).Year * 12 + Convert.ToDateTime(DOB).Month));
                // Counts the birth month itself, so 358 becomes 359 and the result is 359 / 12 =
                // 29.9166.... With PERIOD "202006" the result is exactly 30.
                AGE++;
                AGE = AGE / 12;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return AGE;
        }

        /// <summary>
        /// Returns the DOB and HIRED_DATE columns from EMPLOYEE for one EMP_NO. This is the input
        /// the service and age helpers above need.
        /// </summary>
        public DataTable GET_DOB_HIRED_DATE(string EmpNo,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT DOB,HIRED_DATE FROM EMPLOYEE WHERE EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@",dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ { dbconn.ParamSyntax + "EMP_NO" , EmpNo}};

            try
            {
                
                dbconn.FillTable(strSQL,dbconn.dbTrans,dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Returns the EMPSERV rows for the employee whose PERIOD is greater than or equal to the
        /// given Period.
        /// </summary>
        public DataTable LoadEmpServByEmpNoAndPeriod(string EmpNo,string Period,DbConnect dbconn ) 
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT EMP_NO,PERIOD FROM EMPSERV WHERE EMP_NO=@EMP_NO AND PERIOD >= @PERIOD";
            strSQL = strSQL.Replace("@",dbconn.ParamSyntax);
            param = new Dictionary<string,object>{ { dbconn.ParamSyntax + "EMP_NO" , EmpNo}, { dbconn.ParamSyntax + "PERIOD" , Period }};
            try
            {
                
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Takes the CPF reference, retire age, probation period, EMP_NO and company code from
        /// EE_OBJ, but takes the three dates from ET_OBJ. One COMPANYCODE parameter fills both the
        /// COMPANYCODE and COMPANY_CODE columns.
        /// </summary>
        public void UPDATE_EMPLOYEE_DEFAULT_BY_COMAPNY(ImportModule obj,DbConnect dbconn)
        {
            string strSQL = @"UPDATE EMPLOYEE
 SET [EMPLOYER_CPF_REF] = @EMPLOYER_CPF_REF,
  [RETIRE_AGE] = @RETIRE_AGE,
  [RETIRE_AGE_DATE] = @RETIRE_AGE_DATE,
  [PROBATION_PRD] = @PROBATION_PRD,
  [CONFIRM_ON_DATE] = @CONFIRM_ON_DATE,
  [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE,
  [COMPANYCODE] = @COMPANYCODE,
  [COMPANY_CODE] = @COMPANYCODE
   WHERE  [EMP_NO] = @EMP_NO ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMPLOYER_CPF_REF" , obj.EE_OBJ.EMPLOYER_CPF_REF}, { dbconn.ParamSyntax + "RETIRE_AGE" , obj.EE_OBJ.RETIRE_AGE}, 
                { dbconn.ParamSyntax + "PROBATION_PRD" , obj.EE_OBJ.PROBATION_PRD}, { dbconn.ParamSyntax + "EMP_NO" , obj.EE_OBJ.EMP_NO}, { dbconn.ParamSyntax + "COMPANYCODE" , obj.EE_OBJ.COMPANY_CODE}
            };
            // A MinValue date is stored as NULL, not as the year-1 date. The same rule applies to
            // the two confirm dates below.
            if(obj.ET_OBJ.RETIRE_AGE_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE",DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "RETIRE_AGE_DATE", obj.ET_OBJ.RETIRE_AGE_DATE);
            }

            if (obj.ET_OBJ.CONFIRM_ON_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", obj.ET_OBJ.CONFIRM_ON_DATE);
            }

            if (obj.ET_OBJ.CONFIRM_DUE_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", obj.ET_OBJ.CONFIRM_DUE_DATE);
            }

            try
            {
                
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if(!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Updates only one EMPLOYMT row: the employee's active ('AC') row with the earliest
        /// EFFECTIVE_DATE, with ties going to the lowest ID. If the employee has no active row, the
        /// subquery yields NULL, ID = NULL matches nothing, and no row changes.
        /// </summary>
        public void UPDATE_EMPLOYMENT_DEFAULT_BY_COMPANY(ImportModule obj,DbConnect dbconn)
        {
            string strSQL = @"UPDATE EMPLOYMT
  SET [PROBATION_PRD] = @PROBATION_PRD,
  [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE,
  [CONFIRM_ON_DATE]= @CONFIRM_ON_DATE,
  [EFFECTIVE_DATE] = @EFFECTIVE_DATE,
  [LASTUPDATEDATE] = @LASTUPDATEDATE";
            // Ascending ORDER BY with TOP 1 picks the oldest active record. Changing the sort
            // order would pick the newest one instead.
            strSQL += " WHERE ID =(SELECT TOP 1 (ID) FROM EMPLOYMT WHERE EMP_NO = @EMP_NO AND EMPLOYMENT_STATUS = 'AC'  ORDER BY EFFECTIVE_DATE, ID)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            // LASTUPDATEDATE comes from the local clock at call time, not from the object as in
            // the other update methods here.
            param = new Dictionary<string, object>{ { dbconn.ParamSyntax + "PROBATION_PRD" , obj.ET_OBJ.PROBATION_PRD}, { dbconn.ParamSyntax + "LASTUPDATEDATE" , DateTime.Now}, { dbconn.ParamSyntax + "EMP_NO" , obj.ET_OBJ.EMP_NO}};
            if(obj.ET_OBJ.CONFIRM_DUE_DATE ==DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE" , DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", obj.ET_OBJ.CONFIRM_DUE_DATE);
            }

            if (obj.ET_OBJ.CONFIRM_ON_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE" , DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", obj.ET_OBJ.CONFIRM_ON_DATE);
            }

            if (obj.ET_OBJ.EFFECTIVE_DATE ==DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE" , DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", obj.ET_OBJ.EFFECTIVE_DATE);
            }

            try
            {
                
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if(!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Copies fields from an employment object onto the matching EMPLOYEE row. The
        /// TERMINATION_STATUS column receives obj.EMPLOYMENT_STATUS. The confirm dates become NULL
        /// when they are MinValue.
        /// </summary>
        public void UpdateEmployeeFromEmployment(EMPLOYMENT_OBJ obj,DbConnect dbconn)
        {
            string strSQL = @"
 UPDATE EMPLOYEE
 SET  [PROBATION_PRD] = @PROBATION_PRD,
      [NS_SERVICE] = @NS_SERVICE,
      [RETIRE_AGE] = @RETIRE_AGE,
      [IC_CHECK_NO] = @IC_CHECK_NO,
      [TERMINATION_STATUS] = @TERMINATION_STATUS,
      [FCURR_CODE] = @FCURR_CODE,
      [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE,
      [CONFIRM_ON_DATE] = @CONFIRM_ON_DATE,
      [LASTUPDATEDATE] = @LASTUPDATEDATE
 WHERE  EMP_NO = @EMP_NO ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
                { dbconn.ParamSyntax + "PROBATION_PRD" , obj.PROBATION_PRD}, { dbconn.ParamSyntax + "NS_SERVICE" , obj.NS_SERVICE}, { dbconn.ParamSyntax + "RETIRE_AGE" , obj.RETIRE_AGE}, 
                { dbconn.ParamSyntax + "IC_CHECK_NO" , obj.IC_CHECK_NO}, { dbconn.ParamSyntax + "TERMINATION_STATUS" , obj.EMPLOYMENT_STATUS}, { dbconn.ParamSyntax + "FCURR_CODE" , obj.FCURR_CODE}, 
                { dbconn.ParamSyntax + "LASTUPDATEDATE" , obj.LASTUPDATEDATE}, { dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO}
            };
            if(obj.CONFIRM_DUE_DATE ==DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE" , DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", obj.CONFIRM_DUE_DATE);
            }

            if (obj.CONFIRM_ON_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE" , DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", obj.CONFIRM_ON_DATE);
            }

            try
            {
                
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if(!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Counts the employee's EMP_CLD rows whose DATE falls in the given calendar year, using
        /// the SQL YEAR function. ExecuteScalar writes the count into iResult through ref, and
        /// iResult starts at 0.
        /// </summary>
        public int LoadCountEmpCld(string EmpNo,int Year,DbConnect dbconn)
        {
            int iResult = 0;
            string strSQL = "SELECT COUNT(ID) FROM EMP_CLD WHERE EMP_NO=@EMP_NO AND Year([DATE])= @YEAR";
            strSQL = strSQL.Replace("@",dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ { dbconn.ParamSyntax + "EMP_NO" , EmpNo}, { dbconn.ParamSyntax + "YEAR" , Year}};

            try
            {
                
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref iResult, param);
                if(!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
            return iResult;
        }

        /// <summary>
        /// Overload with the same name that returns the full EMP_CLD rows for one exact DATE rather
        /// than a count. dt is passed by ref, so the returned table is whichever instance FillTable
        /// leaves in it.
        /// </summary>
        public DataTable LoadCountEmpCld(CALENDAR_OBJ obj,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM EMP_CLD WHERE EMP_NO=@EMP_NO AND [DATE]= @DATE";
            strSQL = strSQL.Replace("@",dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ { dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO}, { dbconn.ParamSyntax + "DATE" , obj.DATE }};
            try
            {
                
                dbconn.FillTable(strSQL, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Looks up a Family row by employee code, IC or passport number, and birth date. It
        /// returns that row's SERIAL_NUM, or 0 when nothing matches.
        /// </summary>
        public int LoadFamilyData(FAMILY_OBJ obj,DbConnect dbconn) 
        {
            string strSQL = "";
            int iresult = 0;
            DataTable dt = new DataTable();
            strSQL = @"SELECT SERIAL_NUM 
 FROM Family WHERE EMP_CODE = @EMP_NO AND IC_PASSPORT_NUM=@IC AND BIRTH_DATE=@BIRTHDATE ";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO" , obj.EMP_CODE},  { dbconn.ParamSyntax + "IC" , obj.IC_PASSPORT_NUM}, { dbconn.ParamSyntax + "BIRTHDATE" , obj.BIRTH_DATE} };
            DataTable ddt = new DataTable();
            try
            {
                
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
                // The query has no ORDER BY, so when several rows match, the serial number comes
                // from whichever row the database returns first.
                if (dt != null && dt.Rows.Count > 0)
                    iresult = Convert.ToInt32(dt.Rows[0]["SERIAL_NUM"]);
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return iresult;
        }

        /// <summary>
        /// The IF EXISTS check lets this run on a database without an IMPORT_TO_UPPER table: no
        /// SELECT is executed and no rows come back. Otherwise it returns the rows for TableName
        /// whose NOT_TO_UPPER is 'T'.
        /// </summary>
        public DataTable LoadToUpperTable(string TableName,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = @"IF (EXISTS (SELECT *  
 FROM INFORMATION_SCHEMA.TABLES  
 WHERE TABLE_NAME = 'IMPORT_TO_UPPER'))  
 BEGIN  
 SELECT * FROM IMPORT_TO_UPPER WHERE [NOT_TO_UPPER] = 'T' AND TABLENAME=@TableName
 END";
            strSQL = strSQL.Replace("@",dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ { dbconn.ParamSyntax + "TableName" , TableName } };

            try
            {
                
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if(!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Builds the INSERT column list and the VALUES list in two parallel sequences. The salary
        /// columns are included only when IS_HIDE_WAGE is false. Both IS_HIDE_WAGE blocks must stay
        /// in step, or the columns and values will line up wrongly.
        /// </summary>
        public void InsertFjoinEmpNoAndEffectiveDate(EMPPROS_OBJ obj,DbConnect dbconn)
        {
            string strSQL = @" INSERT INTO EMP_PROS
 ([EMP_NO],
 [CODE],";
            if (!obj.IS_HIDE_WAGE)
            {
                strSQL += @"
 [OLD_SALARY],
 [INCREMENT_AMT],
 [NEW_SALARY],";
            }
            strSQL += @"
 [SALTYPE],
 [PERCENTAMT],
 [CREATION_DATE],
 [LASTUPDATEDATE],";
            strSQL += @"
 [PROGRESSION_DATE],
 [PAY_EFFECTIVE_DATE],";
            strSQL += @"
[TER_ID])
 VALUES (@EMP_NO,
 @CODE,";
            if(!obj.IS_HIDE_WAGE)
            {
                // The three salary values are not parameters. Each one's ToString() text goes
                // through Query.Encrypt with dbconn.IsEncrypt, and the result is written straight
                // into the SQL. The '@' replacement below also runs over this inlined text.
                strSQL += "\r\n" + Query.Encrypt(obj.OLD_SALARY.ToString(), dbconn.IsEncrypt) + ",\r\n" + Query.Encrypt(obj.INCREMENT_AMT.ToString(), dbconn.IsEncrypt) + ",\r\n" + Query.Encrypt(obj.NEW_SALARY.ToString(), dbconn.IsEncrypt) + ",";
            }
            strSQL += @"
 @SALTYPE,
 @PERCENTAMT,
 @CREATION_DATE,
 @LASTUPDATEDATE,";
            strSQL += @"
 @PROGRESSION_DATE,
 @PAY_EFFECTIVE_DATE,";
            strSQL += @"
 @TER_ID)";
            // Runs after all parts are joined, so every placeholder, including those in the
            // conditional sections, gets the provider prefix.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO}, { dbconn.ParamSyntax + "CODE" , obj.CODE}, 
                { dbconn.ParamSyntax + "SALTYPE" , obj.SALTYPE}, { dbconn.ParamSyntax + "PERCENTAMT" , obj.PERCENTAMT},
                { dbconn.ParamSyntax + "CREATION_DATE" , obj.CREATION_DATE}, { dbconn.ParamSyntax + "LASTUPDATEDATE" , obj.LASTUPDATEDATE },
                 { dbconn.ParamSyntax + "TER_ID" , obj.TER_ID  
                }
            };
            // Progression and pay effective dates become NULL when they are MinValue. The other
            // values are bound as they are.
            if (obj.PROGRESSION_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", obj.PROGRESSION_DATE);
            if (obj.PAY_EFFECTIVE_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", obj.PAY_EFFECTIVE_DATE);

            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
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
        /// Sets the creation, last-update, progression and pay effective dates on every EMP_PROS
        /// row with this EMP_NO, since the WHERE has no other filter.
        /// </summary>
        public void UpdateFjoinEmpNoAndEffectiveDate(EMPPROS_OBJ obj,DbConnect dbconn)
        {
            string strSQL = @" UPDATE EMP_PROS"; 
            strSQL += @"
SET [CREATION_DATE]=@CREATION_DATE,
 [LASTUPDATEDATE]=@LASTUPDATEDATE,";
            strSQL += @"
 [PROGRESSION_DATE]=@PROGRESSION_DATE,
 [PAY_EFFECTIVE_DATE]=@PAY_EFFECTIVE_DATE WHERE EMP_NO=@EMP_NO";
            strSQL = strSQL.Replace("@",dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO}, { dbconn.ParamSyntax + "CREATION_DATE" , obj.CREATION_DATE}, 
                { dbconn.ParamSyntax + "LASTUPDATEDATE" , obj.LASTUPDATEDATE}
            };
            // A MinValue date is written as NULL, which clears any date already stored in that
            // column.
            if (obj.PROGRESSION_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PROGRESSION_DATE", obj.PROGRESSION_DATE);
            if (obj.PAY_EFFECTIVE_DATE == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", obj.PAY_EFFECTIVE_DATE);
            try
            {
                
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if(!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// Uses an UPDATE ... FROM join to copy occupation, department, division, company and job
        /// level from EMPLOYEE into every EMP_PROS row of the employee. The company code goes into
        /// both COMPANY and COMPANYCODE, and only LASTUPDATEDATE comes from the caller.
        /// </summary>
        public void UpdateFjoinByEmpNo(EMPPROS_OBJ obj,DbConnect dbconn)
        {
            string strSQL = @" UPDATE EMP_PROS";
            strSQL += @"
 SET 
 OCCUPATION = EMPLOYEE.OCCUPATION_CODE, 
 DEPARTMENT = EMPLOYEE.DEPARTMENT_CODE, 
 DIVISION = EMPLOYEE.DIVISION_CODE, 
 COMPANY = EMPLOYEE.COMPANY_CODE, 
 COMPANYCODE = EMPLOYEE.COMPANY_CODE, 
 JOBLEVEL = EMPLOYEE.JOB_LEVEL, 
 LASTUPDATEDATE=@LASTUPDATEDATE 
 FROM EMPLOYEE 
 WHERE EMP_PROS.EMP_NO = EMPLOYEE.EMP_NO 
 AND EMPLOYEE.EMP_NO =@EMP_NO ";
            strSQL = strSQL.Replace("@",dbconn.ParamSyntax);
            param = new Dictionary<string, object>{ { dbconn.ParamSyntax + "EMP_NO" , obj.EMP_NO}, { dbconn.ParamSyntax + "LASTUPDATEDATE" , obj.LASTUPDATEDATE }};

            try
            {
                
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if(!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Sets TERMINATION_DATE and LAST_PAYMENT_DATE to NULL only where they equal 1900-01-01 for
        /// this employee. Each column is handled by its own statement, so either one can change
        /// without the other.
        /// </summary>
        public void UpdateTerminationDateToNull(string EmpNo,DbConnect dbconn)
        {
            string strSQL1 = "UPDATE EMPLOYEE SET TERMINATION_DATE= NULL WHERE TERMINATION_DATE = '1900-01-01' AND EMP_NO=@EMP_NO";
            string strSQL2 = "UPDATE EMPLOYEE SET LAST_PAYMENT_DATE= NULL WHERE LAST_PAYMENT_DATE = '1900-01-01' AND EMP_NO=@EMP_NO";
            strSQL1 = strSQL1.Replace("@",dbconn.ParamSyntax);
            strSQL2 = strSQL2.Replace("@",dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO" , EmpNo} };

            try
            {
                
                // Both statements reuse the same param dictionary. The second runs only if the
                // first left ErrMsg blank, because the check in between throws first.
                dbconn.ExecuteNonQuery(strSQL1,dbconn.dbTrans, param);
                if(!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                dbconn.ExecuteNonQuery(strSQL2,dbconn.dbTrans, param);
                if(!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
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
        /// Counts LEV_BEF_SCHEME rows that already match the scheme. For TYPE "L" it matches on
        /// leave scheme and LV_EFF_DATE. For TYPE "B" it matches on benefit scheme and BF_EFF_DATE.
        /// Query text is built only for these two TYPE values.
        /// </summary>
        public int LoadLeaveBenefit(LeaveBenefitScheme obj,DbConnect dbconn)
        {
            int iResult = 0;
            string strSQL = "";
            if (obj.TYPE == "L")
                strSQL = "SELECT COUNT(*) FROM LEV_BEF_SCHEME WHERE EMP_NO =@EMP_NO AND LV_EFF_DATE=@LV_EFF_DATE AND TYPE=@TYPE AND LEAVE_SCHEME=@LEAVE_SCHEME ";
            if(obj.TYPE == "B")
            {
                // In SQL, a comparison with NULL never matches, so a missing benefit date needs
                // the IS NULL form. That form has no BF_EFF_DATE placeholder, which is why the
                // parameter is added only for a real date.
                if (obj.BF_EFF_DATE == DateTime.MinValue)
                    strSQL = "SELECT COUNT(*) FROM LEV_BEF_SCHEME WHERE EMP_NO =@EMP_NO AND BF_EFF_DATE IS NULL AND TYPE=@TYPE AND BENEFIT_SCHEME=@BENEFIT_SCHEME";
                else
                    strSQL = "SELECT COUNT(*) FROM LEV_BEF_SCHEME WHERE EMP_NO =@EMP_NO AND BF_EFF_DATE=@BF_EFF_DATE AND TYPE=@TYPE AND BENEFIT_SCHEME=@BENEFIT_SCHEME";
            }
            strSQL = strSQL.Replace("@",dbconn.ParamSyntax);
            if (obj.TYPE == "L")
                param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO" , obj.Employee.No}, { dbconn.ParamSyntax + "LEAVE_SCHEME" , obj.LEAVE_SCHEME}, { dbconn.ParamSyntax + "LV_EFF_DATE" , obj.LV_EFF_DATE}, { dbconn.ParamSyntax + "TYPE" , obj.TYPE} };
            if(obj.TYPE == "B")
            {
                param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO" , obj.Employee.No}, { dbconn.ParamSyntax + "BENEFIT_SCHEME" , obj.BENEFIT_SCHEME}, { dbconn.ParamSyntax + "TYPE" , obj.TYPE} };
                if(obj.BF_EFF_DATE != DateTime.MinValue)
                {
                    param.Add(dbconn.ParamSyntax + "BF_EFF_DATE", obj.BF_EFF_DATE);
                }
            }
            DataTable dt = new DataTable();
            try
            {
                
                // ExecuteScalar writes the COUNT(*) result into iResult through ref, so 0 means no
                // matching row.
                dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref iResult, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return iResult;
        }

       

    }
}
