/// <summary>
/// Description : Employee Progression Data Access Layer
/// Module      : Career/Progression
/// Table Name  : EMP_PROS
/// </summary>
using System;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Collections.Generic;
/// <summary>
/// Namespace for DAL
/// </summary>
namespace Lorrerex.eSolution.ePayroll.DAL
{ 
    /// <summary>
    /// Employee Data Access Layer
    /// </summary>
    public  partial class EmployeeProgressionDAL
    {
        public DataTable LoadCareerDataByAutoID(EmployeeProgression emppors, DbConnect dbconn)
        {
            //  Declare variable
            DataTable dt = new DataTable();  
            string strEncrypt = string.Empty;
            // Probes sys.columns for a TIME_STAMP column on EMP_PROS. When that column exists, the
            // scalar result is the text ',TIME_STAMP', which lands in strEncrypt. When it does
            // not, no row comes back and strEncrypt stays empty. The value is appended right after
            // TER_ID at the end of the select list, so the main query asks for TIME_STAMP only on
            // databases that have the column.
            string sIf = "IF EXISTS(SELECT 1 FROM sys.columns WHERE NAME = N'TIME_STAMP' AND object_id = object_id(N'EMP_PROS')) SELECT ',TIME_STAMP'";
            dbconn.ExecuteScalar(sIf,dbconn.dbTrans,ref strEncrypt);
            // A non-empty ErrMsg on the connection after a call is how failure is detected, here
            // and after every database call in this class. It is turned into an exception that
            // carries that message.
            if(!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

            // Loads the EMP_PROS row whose CAREERID equals emppors.AutoID. The select list is
            // assembled at run time: salary-type columns are wrapped by Query.Decrypt or
            // Query.Decrypt_Audit according to dbconn.IsEncrypt. Every optional fragment ends with
            // its own comma and TER_ID is the last fixed column, so any mix of the conditions
            // yields a valid list. A new column needs a trailing comma and must stay ahead of
            // TER_ID. Optional groups depend on IsEmsSubCode, the login country,
            // IsTORMENEXApplication and Customize_Company; one check reads
            // emppors.Customize_Company, the others Employee.Esetup0.Customize_Company.
            sIf = @" SELECT 
CAREERID, EMP_NO,
CODE,
PROGRESSION_DATE,
PAY_EFFECTIVE_DATE,
DEPARTMENT,
CATEGORY,
OCCUPATION,
COST_CENTRE,
COMPANYCODE,
"+ Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt)+ @" OLD_SALARY,
" + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + @" INCREMENT_AMT,
" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY,
" + Query.Decrypt("GROSS_PAY", dbconn.IsEncrypt) + @" GROSS_PAY,STEP,"
+ (emppors.Employee.IsEmsSubCode == true ? "SUB_PRO_CODE," : "")
+ (emppors.Employee.Esetup0.LoginCountry == "MALAYSIA" ? "BRANCH,LOCATION," : "")
+ (emppors.IsTORMENEXApplication == true ? "PAY_GROUP," : "")
+ "JOBLEVEL,"
+ (emppors.Employee.Esetup0.Customize_Company == "CHEERS" ? @"SUPERVISOR_CODE,(SELECT RTRIM(EMP_NAME) FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EMP_PROS.SUPERVISOR_CODE)SUPERVISOR_NAME, " : "")
+ (emppors.Employee.Esetup0.Customize_Company == "LORREVEX" ? @"EMPLOYMENT_TYPE,WORKGROUP,SCHEME,COMPUTED_AMT,AWS_DATE,NEXT_AWS_DATE,IS_AWS,LAST_AWS_DATE,PRO_TYPE," : "")
+@"
SECTION,
JOBGRADE,
GRADE,
DIVISION,
SALTYPE,
PERCENTAMT,
REASONS,
REMARKS,
INCRE_REVIEW_DATE,
NEXT_INCR_DATE,
CLASSIFICATION_CODE,
CREATION_DATE,
IS_DELETE,
" + Query.Decrypt_Audit("SALARY_SCALE", dbconn.IsEncrypt) + @" SALARY_SCALE,
"+ Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + @" NVCPERCENT,
" + Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + @" NVCACCUM,
" + Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + @" AIPERCENT,
" + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + @" NVCMAX,
" + Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + @" ANNUALINC,
" + Query.Decrypt("NVC", dbconn.IsEncrypt) + @" NVC,
" + Query.Decrypt("EXTRA_SALARY1", dbconn.IsEncrypt) + @" EXTRA_SALARY1,
" + Query.Decrypt("EXTRA_SALARY2", dbconn.IsEncrypt) + @" EXTRA_SALARY2,
" + Query.Decrypt("EXTRA_SALARY3", dbconn.IsEncrypt) + @" EXTRA_SALARY3,
" + Query.Decrypt("EXTRA_SALARY4", dbconn.IsEncrypt) + @" EXTRA_SALARY4,
" + Query.Decrypt("EXTRA_SALARY5", dbconn.IsEncrypt) + @" EXTRA_SALARY5,
" + Query.Decrypt("EXTRA_SALARY6", dbconn.IsEncrypt) + @" EXTRA_SALARY6,
" + Query.Decrypt("EXTRA_SALARY7", dbconn.IsEncrypt) + @" EXTRA_SALARY7,
" + Query.Decrypt("EXTRA_SALARY8", dbconn.IsEncrypt) + @" EXTRA_SALARY8,
" + Query.Decrypt("EXTRA_SALARY9", dbconn.IsEncrypt) + @" EXTRA_SALARY9,
" + Query.Decrypt("EXTRA_SALARY10", dbconn.IsEncrypt) + @" EXTRA_SALARY10,
" + Query.Decrypt("EXTRA_SALARY11", dbconn.IsEncrypt) + @" EXTRA_SALARY11,
" + Query.Decrypt("EXTRA_SALARY12", dbconn.IsEncrypt) + @" EXTRA_SALARY12,
(SELECT EDUCATION_CODE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = EMP_PROS.EMP_NO)EDUCATION_CODE,"
+ (emppors.Employee.Esetup0.Customize_Company == "ZENNETOR" ? @"PROFESSION_CODE,JOB_BAND_CODE,FTE_EMP_TYPE,FTE_INC_TYPE,FTE_INC_AMT,FTE_NEW_SAL,FTE_OLD_SAL,FTE_PT_HR,FTE_FT_HR,CUSTOM1,CUSTOM2," : "")
+ (emppors.Customize_Company == "LORREVEX" ? @"OLD_COST_CENTRE,OLD_OCCUPATION," : "")
+ (emppors.Employee.Esetup0.Customize_Company == "CALRILIO" || emppors.Employee.Esetup0.Customize_Company == "DRAVOVEX" ? Query.Decrypt("REF_SALARY", dbconn.IsEncrypt) + " REF_SALARY," : "")
+ @"
TER_ID " + strEncrypt + @"
FROM EMP_PROS
WHERE CAREERID=@CAREERID
ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";
            // Swaps each '@' in the text for the connection's parameter prefix. The dictionary
            // keys below are built with the same prefix, so @CAREERID in the text and the key
            // ParamSyntax + "CAREERID" become the same string.
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            // param is a class-level dictionary reused by the methods of this class. Each method
            // builds a fresh one before its call, and most set it back to null in finally.
            param = new Dictionary<string,object>();
            param.Add(dbconn.ParamSyntax + "CAREERID", emppors.AutoID);
            //  Execute command
            try
            {
                dbconn.FillTable (sIf,dbconn.dbTrans, dt,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw(ex);
            }
            finally
            {
                param = null;
            }

            return dt;
        }
        /// <summary>
        /// Get Progression Datatable
        /// </summary>
        /// <param name="emppors"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable LoadProgressionCodeAndDateByEmpNo(EmployeeProgression emppors,DbConnect dbconn)
        {
            DataTable dt = new DataTable ();
            // Returns every progression of the employee with only date, code and ID, newest
            // PROGRESSION_DATE first. CAREERID DESC orders rows that share a date, so the order is
            // repeatable.
            string sIf = "SELECT PROGRESSION_DATE, CODE,CAREERID FROM EMP_PROS WHERE EMP_NO = @EMP_NO ORDER BY PROGRESSION_DATE DESC, CAREERID DESC";
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", emppors.Employee.No);
            //  Execute command
            try
            {
                dbconn.FillTable(sIf, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Compares the record in emppros (its AutoID and PayeffectiveDate) with the employee's
        /// latest EMP_PROS row and sets IsLatestRecord, IsGetLatest and bIsRecalculateSalary on
        /// emppros. The flags are only ever set to true, never cleared. The caller's starting
        /// values remain when no branch applies, and an employee with no rows leaves all three
        /// untouched.
        /// </summary>
        public void GetLastRecordByPayEffectiveDate(EmployeeProgression emppros, DbConnect dbconn)
        {
            DateTime dtPayEffectiveDate;
            //declare variables
            DateTime payEffectiveDate = emppros.PayeffectiveDate;
            DataTable dt = new DataTable();
            int intCareerID = 0;

            int autoID = emppros.AutoID;

            // Latest means the highest PAY_EFFECTIVE_DATE, with CAREERID breaking ties, not simply
            // the highest CAREERID.
            string sIf = "SELECT TOP 1 * FROM EMP_PROS WHERE EMP_NO=@EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", emppros.Employee.No);
            //  Execute command
            try
            {
                dbconn.FillTable(sIf, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                param = null;
            }
                

                if (dt != null && dt.Rows.Count > 0)
                {
                    dtPayEffectiveDate = Convert.ToDateTime(dt.Rows[0]["PAY_EFFECTIVE_DATE"]);

                    intCareerID = Convert.ToInt32(dt.Rows[0]["CAREERID"].ToString());

                    // Worked cases use a latest row with ID 50 and date D. The same date D with
                    // AutoID 0, 40 or 50 sets IsLatestRecord and IsGetLatest here, since 50 is at
                    // least the AutoID. AutoID 60 on date D sets nothing in this branch.
                    if (payEffectiveDate == dtPayEffectiveDate)
                    {
                        if(intCareerID >= autoID)
                        {
                            emppros.IsLatestRecord = true;
                            emppros.IsGetLatest = true;
                        }
                    }
                    // Early exit: with AutoID 0 and a date earlier than D, the method returns with
                    // no flag set, because the equality branch above cannot have fired either.
                    if (autoID == 0 && dtPayEffectiveDate > payEffectiveDate)
                        return;

                    // A date on or after D sets IsGetLatest when the latest ID is not below
                    // AutoID, and sets bIsRecalculateSalary only for a nonzero AutoID. Example:
                    // row 50 given a date past D gets IsGetLatest and bIsRecalculateSalary but not
                    // IsLatestRecord, since the 50 > 50 test below fails.
                    if (payEffectiveDate >= dtPayEffectiveDate)
                    {
                        if (intCareerID >= autoID) emppros.IsGetLatest = true;
                        if (autoID != 0) emppros.bIsRecalculateSalary = true;
                    }

                    // Any AutoID below the latest ID sets both flags regardless of dates. AutoID
                    // 40 against latest ID 50 always ends with IsLatestRecord and IsGetLatest
                    // true, as does AutoID 0 dated on or after D. Row 50 given a date before D
                    // leaves all three flags unset.
                    if (intCareerID > autoID)
                    {
                        emppros.IsLatestRecord = true;
                        emppros.IsGetLatest = true;
                    }
                
            }

        }
        /// <summary>
        /// Get LAST ID by Employee Code
        /// </summary>
        /// <param name="obj"></param>
        public int GetLastIDByEmpNo(Employee obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Stays 0 when the employee has no EMP_PROS rows, so that case returns 0 rather than
            // failing.
            int lastAutoID = 0;
            // Returns the CAREERID of the row ranked latest by PAY_EFFECTIVE_DATE and then
            // CAREERID. This is not necessarily the largest CAREERID: a row with a higher ID but
            // an earlier pay effective date ranks below.
            string sIf = "SELECT TOP 1 CAREERID FROM EMP_PROS WHERE EMP_NO=@EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", obj.No);
            //  Execute command
            try
            {
                dbconn.FillTable(sIf, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                if (dt != null && dt.Rows.Count > 0)
                {
                    lastAutoID = Convert.ToInt32(dt.Rows[0]["CAREERID"]);
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                param = null;
            }           

            return lastAutoID;
        }

        /// <summary>
        /// Update Pay Group Code By ID
        /// </summary>
        /// <param name="obj"></param>
        public void UpdatePayGroupByID(Employee obj, DbConnect dbconn)
        {
            // Targets one row by obj.Progression.AutoID and writes obj.PayGroup.Code into its
            // PAY_GROUP. If no row has that CAREERID, the statement changes nothing.
            string sIf = "UPDATE EMP_PROS SET PAY_GROUP=@PAY_GROUP WHERE CAREERID=@ID";
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "PAY_GROUP", obj.PayGroup.Code);
            param.Add(dbconn.ParamSyntax + "ID",obj.Progression.AutoID);
            try
            {
                dbconn.ExecuteNonQuery(sIf, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                param = null;
            }
        }
   
        /// <summary>
        /// Populate all records by employee no
        /// </summary>
        /// <param name="emppors"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable LoadAllDataByEmpNoAndEffectiveDate(EmployeeProgression emppors,DbConnect dbconn)
        {
            string sIf = "";
            DataTable dt = new DataTable();
            // Despite the method name, the filter is only on EMP_NO. Every row of the employee
            // comes back with all columns, latest pay effective date first.
            sIf = "SELECT * FROM EMP_PROS WHERE EMP_NO = @EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", emppors.Employee.No);
            //  Execute command
            DataTable tempDt = new DataTable();
            
            try
            {
                dbconn.FillTable(sIf, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                param = null;
            }
           
            return dt;
        }

        /// <summary>
        /// Get field name in Table EMP_PROS by Selected code in Control Panel -> TABLES
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private string GetFieldNamebyCode(string code)
        {
            string fieldName = "";
            // The comparison is case-insensitive through ToUpper, so "dep" and "DEP" both map to
            // DEPARTMENT. A code outside the three handled values returns an empty string, and a
            // null code throws NullReferenceException at ToUpper.
            if (code.ToUpper() == "DEP")
            {
                fieldName = "DEPARTMENT";
            }
            else if (code.ToUpper() == "CST")
            {
                fieldName = "COST_CENTRE";
            }
            else if (code.ToUpper() == "COM")
            {
                fieldName = "COMPANYCODE";
            }
            return fieldName;
        }

        public double GetNewSalary(string EMP_NO, string hired_date, string endDate, DbConnect dbconn)
        {
            double paid_allowance = 0;
            // Picks NEW_SALARY from the latest row whose PAY_EFFECTIVE_DATE is on or after the
            // hire date. ISNULL turns a stored null into 0.
            string sIf = "select top 1 ISNULL(" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + ", 0) FROM EMP_PROS where EMP_NO=@EmpNo and PAY_EFFECTIVE_DATE>=@Hired_Date order by PAY_EFFECTIVE_DATE desc";
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EmpNo", EMP_NO);
            // Both date strings go through Convert.ToDateTime first. Each must parse under the
            // current culture, or a FormatException is thrown before the query runs. The parsed
            // value is then sent as yyyy-MM-dd text.
            param.Add(dbconn.ParamSyntax + "Hired_Date", Convert.ToDateTime(hired_date).ToString("yyyy-MM-dd"));
            param.Add(dbconn.ParamSyntax + "Period", Convert.ToDateTime(endDate).ToString("yyyy-MM-dd"));
            //  Execute command
            try
            {
                // ExecuteScalar fills paid_allowance by reference. That value, which starts at 0,
                // is what the method returns.
                dbconn.ExecuteScalar (sIf,dbconn.dbTrans, ref paid_allowance,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return paid_allowance;
        }
        public DataTable LoadLatestPayEffectiveDate(string empNo, DbConnect dbconn)
        {
            // Returns every row of the employee with just EMP_NO and PAY_EFFECTIVE_DATE. The
            // latest pay effective date is in the first row, with CAREERID DESC settling ties.
            string sIf = "SELECT EMP_NO,PAY_EFFECTIVE_DATE FROM EMP_PROS WHERE EMP_NO = @EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            DataTable dt = new DataTable();
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", empNo);
            //  Execute command
            DataTable tempDt = new DataTable();
            try
            {
                dbconn.FillTable (sIf,dbconn.dbTrans, dt,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        public DataTable LoadProgressionDateByEmpNo(EmployeeProgression emppros,DbConnect dbconn)
        {
            // Same query as LoadProgressionCodeAndDateByEmpNo. Rows follow PROGRESSION_DATE, which
            // can differ from the PAY_EFFECTIVE_DATE order used by most other methods here.
            string sIf = "SELECT PROGRESSION_DATE, CODE,CAREERID FROM EMP_PROS WHERE EMP_NO = @EMP_NO ORDER BY PROGRESSION_DATE DESC, CAREERID DESC";
            DataTable dt = new DataTable();
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", emppros.Employee.No);
            //  Execute command
            DataTable tempDt = new DataTable();
            try
            {
                dbconn.FillTable (sIf,dbconn.dbTrans, dt,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        public DataTable LoadProgressionForRecalculateSalary(EmployeeProgression emppros,DbConnect dbconn)
        {
            // Returns the employee's rows with PAY_EFFECTIVE_DATE on or before
            // emppros.PayeffectiveDate (inclusive), newest first. Each row carries code, ID, date
            // and the decrypted old salary, new salary and increment amount.
            string sIf = "SELECT CODE, CAREERID,PAY_EFFECTIVE_DATE,\r\n"
            + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + @" OLD_SALARY,
" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY,
" + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + @" INCREMENT_AMT FROM EMP_PROS WHERE EMP_NO=@EMP_NO AND PAY_EFFECTIVE_DATE <= @PAY_EFFECTIVE_DATE ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            DataTable dt = new DataTable();
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", emppros.Employee.No);
            param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", emppros.PayeffectiveDate);
            //  Execute command
            DataTable tempDt = new DataTable();
            try
            {
                dbconn.FillTable (sIf,dbconn.dbTrans, dt,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// filter data from last with next effective to the next with effective date using for recal purpose
        /// </summary>
        /// <param name="emppros"></param>
        /// <returns></returns>
        public DataTable LoadProgressionForRecalculateSalaryAll(EmployeeProgression emppros, DbConnect dbconn)
        {
            // Rows dated on or after emppros.PayeffectiveDate, oldest first.
            string sIf = "SELECT CODE, CAREERID,PAY_EFFECTIVE_DATE,\r\n" + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + @" OLD_SALARY,
" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY,
" + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + @" INCREMENT_AMT FROM EMP_PROS WHERE EMP_NO=@EMP_NO AND PAY_EFFECTIVE_DATE >= @PAY_EFFECTIVE_DATE ORDER BY PAY_EFFECTIVE_DATE ASC, CAREERID ASC";
            // At most one row: the latest one dated strictly before the given date, so it never
            // also appears in the first result.
            string sIf2 = "SELECT TOP 1 CODE, CAREERID,PAY_EFFECTIVE_DATE,\r\n" + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + @" OLD_SALARY,
" + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + @" NEW_SALARY,
" + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + @" INCREMENT_AMT FROM EMP_PROS WHERE EMP_NO=@EMP_NO AND PAY_EFFECTIVE_DATE < @PAY_EFFECTIVE_DATE ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            sIf2 = sIf2.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", emppros.Employee.No);
            param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", emppros.PayeffectiveDate);
            //  Execute command
            DataTable tempDt = new DataTable();
            try
            {
                dbconn.FillTable(sIf, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                // Both queries bind the same two names, so they share one parameter dictionary.
                dbconn.FillTable(sIf2, dbconn.dbTrans, dt2, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

                // dt2 keeps its single earlier row at the top and takes the rows of dt after it.
                // Example: rows dated A < B < C with a given date of B give dt2 = {A} and dt = {B,
                // C}, returned as A, B, C. For a date before A, the result holds only the
                // on-or-after rows.
                dt2.Merge(dt);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                param = null;
            }

            return dt2;
        }

        public void UpdateSalaryRecalculate(double newsalary, double oldsalary, int autoid, DbConnect dbconn)
        {
            
            // The new and old salaries are put into the statement text through Query.Encrypt,
            // built from each double's ToString, so they are stored in the form dbconn.IsEncrypt
            // selects. Only CAREERID is bound as a parameter. Just the row with that CAREERID
            // changes, and INCREMENT_AMT is left as it was.
            string sIF = string.Format(@"
 UPDATE EMP_PROS
 SET 
[NEW_SALARY] = {0}
,[OLD_SALARY] = {1}
 WHERE  CAREERID = @CAREERID ",(Query.Encrypt(newsalary.ToString(),dbconn.IsEncrypt)),(Query.Encrypt(oldsalary.ToString (),dbconn.IsEncrypt)));
            sIF = sIF.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "CAREERID", autoid);
            //  Execute command
            try
            {
                dbconn.ExecuteNonQuery(sIF,dbconn.dbTrans,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                param = null;
            }
        }

        public double GetLatesSalaryByEmpNo(Employee obj, DbConnect dbconn)
        {
            double salary = 0;

            // Takes NEW_SALARY from the latest row on or before obj.Progression.PayeffectiveDate,
            // with CAREERID breaking a same-date tie. The result is the salary in force on that
            // date under this ordering.
            string sIf = string.Format(@"SELECT TOP 1 
 {0} NEW_SALARY
 FROM EMP_PROS WHERE EMP_NO = @EMP_NO AND PAY_EFFECTIVE_DATE <= @PAY_EFFECTIVE_DATE
 ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC ", (Query.Decrypt("NEW_SALARY",dbconn.IsEncrypt)));
            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            param.Add(dbconn.ParamSyntax + "EMP_NO", obj.No);
            param.Add(dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", obj.Progression.PayeffectiveDate);
            //  Execute command
            try
            {
                // salary starts at 0 and is filled by reference from the scalar result.
                dbconn.ExecuteScalar (sIf, dbconn.dbTrans, ref salary,param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return salary;
        }

        public DataTable LoadLatestRecordByEmpNoOrderByEffDateAndID(EmployeeProgression emppors, DbConnect dbconn)
        {
            string sIf = "";
            DataTable dt = new DataTable();

            // Keeps only the single latest row (TOP 1 with the date-then-ID ordering). A positive
            // TerID filters by TER_ID; a TerID of 0 or below falls back to EMP_NO. Unlike
            // LoadCareerDataByAutoID, PAY_GROUP and the FTE columns are always in this list.
            sIf = "SELECT TOP 1 CODE,DEPARTMENT,"+ Query.Decrypt_Audit("SALARY_SCALE", dbconn.IsEncrypt) + " SALARY_SCALE,SECTION,JOBGRADE,CATEGORY,OCCUPATION,GRADE,COST_CENTRE,DIVISION,CLASSIFICATION_CODE,COMPANYCODE,INCRE_REVIEW_DATE,NEXT_INCR_DATE, JOBLEVEL,"
+ Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY,"
+ Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY,"
+ Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + " INCREMENT_AMT,"
+ "SALTYPE,PERCENTAMT,IS_DELETE,PAY_GROUP,REASONS,REMARKS,"
+ Query.Decrypt("NVC", dbconn.IsEncrypt) + " NVC,"
+ Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + " NVCACCUM,"
+ Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + " NVCPERCENT,"
+ Query.Decrypt("AIPERCENT", dbconn.IsEncrypt) + " AIPERCENT,"
+ Query.Decrypt("ANNUALINC", dbconn.IsEncrypt) + " ANNUALINC,"
+ Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + " NVCMAX,"
+ Query.Decrypt("EXTRA_SALARY1", dbconn.IsEncrypt) + " EXTRA_SALARY1,"
+ Query.Decrypt("EXTRA_SALARY2", dbconn.IsEncrypt) + " EXTRA_SALARY2,"
+ Query.Decrypt("EXTRA_SALARY3", dbconn.IsEncrypt) + " EXTRA_SALARY3,"
+ Query.Decrypt("EXTRA_SALARY4", dbconn.IsEncrypt) + " EXTRA_SALARY4,"
+ Query.Decrypt("EXTRA_SALARY5", dbconn.IsEncrypt) + " EXTRA_SALARY5,"
+ Query.Decrypt("EXTRA_SALARY6", dbconn.IsEncrypt) + " EXTRA_SALARY6,"
+ Query.Decrypt("EXTRA_SALARY7", dbconn.IsEncrypt) + " EXTRA_SALARY7,"
+ Query.Decrypt("EXTRA_SALARY8", dbconn.IsEncrypt) + " EXTRA_SALARY8,"
+ Query.Decrypt("EXTRA_SALARY9", dbconn.IsEncrypt) + " EXTRA_SALARY9,"
+ Query.Decrypt("EXTRA_SALARY10", dbconn.IsEncrypt) + " EXTRA_SALARY10,"
+ Query.Decrypt("EXTRA_SALARY11", dbconn.IsEncrypt) + " EXTRA_SALARY11,"
+ Query.Decrypt("EXTRA_SALARY12", dbconn.IsEncrypt) + " EXTRA_SALARY12,"
+ Query.Decrypt("GROSS_PAY", dbconn.IsEncrypt) + " GROSS_PAY,"
+ "FTE_EMP_TYPE,"
+ "FTE_INC_TYPE,"
+ "FTE_INC_AMT,"
+ "FTE_NEW_SAL,"
+ "FTE_OLD_SAL,"
+ "FTE_PT_HR,"
+ "FTE_FT_HR "
+ " FROM  EMP_PROS  WHERE "
+ (emppors.TerID > 0 ? "TER_ID=@TER_ID":" EMP_NO = @EMP_NO")
+ " ORDER BY PAY_EFFECTIVE_DATE DESC,CAREERID DESC";

            sIf = sIf.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>();
            // Both parameters are added on every call, while the command text refers only to the
            // one chosen above.
            param.Add(dbconn.ParamSyntax + "EMP_NO", emppors.Employee.No);
            param.Add(dbconn.ParamSyntax + "TER_ID", emppors.TerID);
            //  Execute command
            DataTable tempDt = new DataTable();
            try
            {
                dbconn.FillTable(sIf, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                param = null;
            }

            return dt;
        }
    }
	
}
