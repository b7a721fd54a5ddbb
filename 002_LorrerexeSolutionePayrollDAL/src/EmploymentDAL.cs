/*
 * Reads and writes employment-history rows in the EMPLOYMT table for payroll business objects,
 * plus one update to the EMPLOYEE table. Most methods follow the same pattern. They write SQL with
 * @ placeholders, rewrite every @ to dbconn.ParamSyntax, and fill the shared param dictionary with
 * keys built the same way. They turn DateTime.MinValue dates into DBNull, run the statement
 * through DbConnect on dbconn.dbTrans, throw when dbconn.ErrMsg is non-empty, and clear param in
 * finally. An employee owns several rows; the "latest" row is always the first by EFFECTIVE_DATE
 * DESC, ID DESC. Some updates touch one row by ID, the latest row, or every row of the employee.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Stateless apart from the param field, so one instance can serve many calls as long as they
    /// run one after another; the connection and transaction always come in from the caller through
    /// the DbConnect argument.
    /// </summary>
    public class EmploymentDAL
    {

        #region Private Global Variable
        /// <summary>
        /// Parameter map shared by every method of the instance: each method replaces it with a
        /// fresh dictionary, passes it to DbConnect and sets it back to null in finally. Because it
        /// is an instance field, two calls running at the same time on one instance would overwrite
        /// each other's parameters, so an instance must be used by one thread at a time.
        /// </summary>
        private Dictionary<string, object> param;
        #endregion


        #region Tablename
        /// <summary>
        /// Table name handed to SQLDAL in UpdateTenureService; the SQL strings in this class spell
        /// EMPLOYMT literally, so changing this constant alone does not retarget them.
        /// </summary>
        public const string tablename = "EMPLOYMT";
        #endregion

        #region Insert value in  Backend Database.
        /// <summary>
        /// Method InsertDefaultEmployment
        /// to add default employment record using Object
        /// </summary>
        public int InsertDefaultEmployment(Employment employment,DbConnect dbconn)
        {
            // Stays 0 on success; every failure path rethrows, so the only value this method ever
            // returns is 0.
            int retVal = 0;
            // Unlike InsertEmployment, this insert also writes WRITTEN and SPOKEN and leaves
            // SUBTOCCP, SERVICE_GRADE, UNIT, the reappoint, re-employ and expiry dates and
            // WORKING_EXPERIENCE to the column defaults.
            string sqlStatement = @"INSERT INTO EMPLOYMT
        ([EMP_NO],[FESTIVAL_ADVANCE],[IS_DELETE],[RESTRAINT],[EMPLOYMENT_STATUS],
         [TENURE_SERV],[SHIFT_WORKER],[EFFECTIVE_DATE],[PROBATION_PRD],
         [NS_SERVICE],[CONFIRM_DUE_DATE],[CONFIRM_ON_DATE],[IC_CHECK_NO],[FCURR_CODE],CURR_CODE,
         [DEMERIT_INDICATOR],[LASTUPDATEDATE],WRITTEN,SPOKEN)
  VALUES(@EMP_NO,@FESTIVAL_ADVANCE,@IS_DELETE,@RESTRAINT, @EMPLOYMENT_STATUS, 
         @TENURE_SERV,@SHIFT_WORKER,@EFFECTIVE_DATE,@PROBATION_PRD,
         @NS_SERVICE,@CONFIRM_DUE_DATE,@CONFIRM_ON_DATE,@IC_CHECK_NO,@FCURR_CODE,@CURR_CODE,@DEMERIT_INDICATOR,@LASTUPDATEDATE,@WRITTEN,@SPOKEN)";

            // Rewrites every @ in the text to the provider's parameter prefix, so "@EMP_NO"
            // becomes ":EMP_NO" when ParamSyntax is ":". No literal @ may appear in the SQL text,
            // because it would be rewritten too.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // Each key is ParamSyntax plus the placeholder name, so it matches the rewritten SQL
            // exactly. The collection initializer calls Add, so listing the same key twice throws
            // ArgumentException before any SQL runs. NS_SERVICE is bound from Nss_status, and the
            // NSS_STATUS entry is not referenced by this statement.
            param = new Dictionary<string, object>{
                { dbconn.ParamSyntax+"EMP_NO", employment.Employee.No},
                { dbconn.ParamSyntax+"FESTIVAL_ADVANCE", employment.Festival_advance},
                { dbconn.ParamSyntax+"IS_DELETE", employment.Isdelete},
                { dbconn.ParamSyntax+"RESTRAINT", employment.Restraint},
                { dbconn.ParamSyntax+"EMPLOYMENT_STATUS", employment.Employment_status},
                { dbconn.ParamSyntax+"TENURE_SERV", employment.Tenure_serv},
                { dbconn.ParamSyntax+"SHIFT_WORKER", employment.Shift_worker},
                { dbconn.ParamSyntax+"PROBATION_PRD", employment.Probation_prd},
                { dbconn.ParamSyntax+"NSS_STATUS", employment.Nss_status},
                { dbconn.ParamSyntax+"IC_CHECK_NO", employment.Ic_check_no},
                { dbconn.ParamSyntax+"FCURR_CODE", employment.FcurrCode.Value},
                { dbconn.ParamSyntax+"CURR_CODE", employment.Curr_code},
                { dbconn.ParamSyntax+"DEMERIT_INDICATOR", employment.Demerit_indicator},
                { dbconn.ParamSyntax+"LASTUPDATEDATE", employment.LastUpdateDate},
                { dbconn.ParamSyntax+"NS_SERVICE", employment.Nss_status},   
                {dbconn.ParamSyntax+"WRITTEN" ,employment.LanguageWritten},
                 {dbconn.ParamSyntax+"SPOKEN" ,employment.LangaugeSpoken}             
            };
               
            // DateTime.MinValue is the "no date" value in the business object; it is sent as
            // DBNull so the column stores NULL rather than year 0001. For example, an
            // Effective_Date left at default(DateTime) inserts NULL, while 2020-03-01 is stored as
            // given.
            if (employment.Effective_Date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", employment.Effective_Date); }
            if (employment.Confirm_due_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", employment.Confirm_due_date); }
            if (employment.Confirm_on_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", employment.Confirm_on_date); }

            // DbConnect reports failures through ErrMsg, so the check after each call turns a
            // non-empty message into an exception the caller's transaction handling can see.
            try
            {
                // Runs on dbconn.dbTrans so the insert commits or rolls back together with the
                // caller's other work on the same DbConnect.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                // Trim makes a whitespace-only ErrMsg count as no error; ErrMsg itself must not be
                // null, since Trim is called on it directly.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }

            catch (Exception e) { retVal = 1; throw e; }
            finally { param = null; }

            // Reached only when the insert succeeded and ErrMsg was empty.
            return retVal;
        }

        /// <summary>
        /// Inserts a full employment row and returns the identity value the database assigned to
        /// it, which callers can later pass back as Employment.ID to UpdateEmployment, UpdateDate
        /// or DeleteByID.
        /// </summary>
        public int InsertEmployment(Employment emptObj,DbConnect dbconn)
        {
            // The trailing SELECT CAST(scope_identity() AS int) runs in the same batch, so
            // ExecuteScalar reads back the identity generated by this insert only, not one
            // produced by a trigger or another session.
            string sqlStatement = @"INSERT INTO EMPLOYMT( 
 [EMP_NO],
 [EMPLOYMENT_STATUS], 
 [EFFECTIVE_DATE], 
 [SUBTOCCP], 
 [SERVICE_GRADE], 
 [UNIT], 
 [CURR_CODE], 
 [TENURE_SERV], 
 [NSS_STATUS], 
 [REAPPOINT_DATE], 
 [REEMPLOY_DATE], 
 [RESTRAINT], 
 [EXPIRY_DATE], 
 [IS_DELETE], 
 [PROBATION_PRD], 
 [CONFIRM_DUE_DATE], 
 [CONFIRM_ON_DATE], 
 [IC_CHECK_NO], 
 [FCURR_CODE], 
 [DEMERIT_INDICATOR], 
 [FESTIVAL_ADVANCE],
 [WORKING_EXPERIENCE],
 [SHIFT_WORKER],
 [LASTUPDATEDATE])  
 VALUES ( 
 @EMP_NO,
 @EMPLOYMENT_STATUS, 
 @EFFECTIVE_DATE, 
 @SUBTOCCP, 
 @SERVICE_GRADE, 
 @UNIT, 
 @CURR_CODE, 
 @TENURE_SERV, 
 @NSS_STATUS, 
 @REAPPOINT_DATE, 
 @REEMPLOY_DATE, 
 @RESTRAINT, 
 @EXPIRY_DATE, 
 @IS_DELETE, 
 @PROBATION_PRD, 
 @CONFIRM_DUE_DATE, 
 @CONFIRM_ON_DATE, 
 @IC_CHECK_NO, 
 @FCURR_CODE, 
 @DEMERIT_INDICATOR, 
 @FESTIVAL_ADVANCE,
 @WORKING_EXPERIENCE,
 @SHIFT_WORKER,
 @LASTUPDATEDATE)  SELECT CAST(scope_identity() AS int)";

            // Same prefix rewrite as the other methods, including the @ placeholders in the
            // trailing SELECT, which has none.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // WORKING_EXPERIENCE is written here and in UpdateEmployment, but not by
            // InsertDefaultEmployment or InsertEmploymentFromTermination.
            param = new Dictionary<string, object>{
                { dbconn.ParamSyntax+"EMP_NO",  emptObj.Employee.No},
                { dbconn.ParamSyntax+"IS_DELETE" ,emptObj.Isdelete},
                { dbconn.ParamSyntax+"RESTRAINT" ,emptObj.Restraint},
                { dbconn.ParamSyntax+"EMPLOYMENT_STATUS" ,emptObj.Employment_status},
                { dbconn.ParamSyntax+"TENURE_SERV",emptObj.Tenure_serv },
                { dbconn.ParamSyntax+"PROBATION_PRD",emptObj.Probation_prd },
                { dbconn.ParamSyntax+"IC_CHECK_NO",emptObj.Ic_check_no },
                { dbconn.ParamSyntax+"DEMERIT_INDICATOR",emptObj.Demerit_indicator },
                { dbconn.ParamSyntax+"SUBTOCCP",emptObj.Subtoccp },
                { dbconn.ParamSyntax+"SERVICE_GRADE",emptObj.Service_grade },
                { dbconn.ParamSyntax+"UNIT",emptObj.Unit },
                { dbconn.ParamSyntax+"CURR_CODE",emptObj.Curr_code },
                { dbconn.ParamSyntax+"FCURR_CODE",emptObj.FcurrCode.Value },
                { dbconn.ParamSyntax+"NSS_STATUS",emptObj.Nss_status},
                { dbconn.ParamSyntax+"LASTUPDATEDATE",emptObj.LastUpdateDate},
                {dbconn.ParamSyntax+"FESTIVAL_ADVANCE",emptObj.Festival_advance},
                {dbconn.ParamSyntax+"WORKING_EXPERIENCE" ,emptObj.Working_Experience},
                {dbconn.ParamSyntax+"SHIFT_WORKER",emptObj.Shift_worker}                                             
            };

         

            // Six optional dates follow the MinValue-to-NULL rule; each key is added exactly once,
            // either as DBNull or as the date, so every placeholder in the statement gets a value.
            if (emptObj.Reappoint_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "REAPPOINT_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "REAPPOINT_DATE", emptObj.Reappoint_date); }
            if (emptObj.Reemploy_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "REEMPLOY_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "REEMPLOY_DATE", emptObj.Reemploy_date); }
            if (emptObj.Expiry_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "EXPIRY_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "EXPIRY_DATE", emptObj.Expiry_date); }
            if (emptObj.Effective_Date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", emptObj.Effective_Date); }
            if (emptObj.Confirm_due_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", emptObj.Confirm_due_date); }
            if (emptObj.Confirm_on_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", emptObj.Confirm_on_date); }
              // Holds the new row's ID after ExecuteScalar; if the call leaves it untouched, 0 is
              // returned.
              int retVal = 0;
            try
            {
                
                // ExecuteScalar fills retVal by reference with the scalar produced by the identity
                // SELECT.
                dbconn.ExecuteScalar(sqlStatement, dbconn.dbTrans, ref retVal, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
             
            catch (Exception db) { throw db; }
            finally { param = null; }

            // The new EMPLOYMT.ID, or 0 when none was written back.
            return retVal;

        }

        /// <summary>
        /// Method InsertEmploymentFromTermination
        /// to add default employment record using Object while reappointment process
        /// </summary>
        public void InsertEmploymentFromTermination(Employment emptObj,DbConnect dbconn)
        {
            // Same column set as InsertEmployment except WORKING_EXPERIENCE, and without the
            // identity SELECT, so nothing about the new row is returned to the caller.
            string sqlStatement = @"INSERT INTO EMPLOYMT( 
 [EMP_NO],
 [EMPLOYMENT_STATUS], 
 [EFFECTIVE_DATE], 
 [SUBTOCCP], 
 [SERVICE_GRADE], 
 [UNIT], 
 [CURR_CODE], 
 [TENURE_SERV], 
 [NSS_STATUS], 
 [REAPPOINT_DATE], 
 [REEMPLOY_DATE], 
 [RESTRAINT], 
 [EXPIRY_DATE], 
 [IS_DELETE], 
 [PROBATION_PRD], 
 [CONFIRM_DUE_DATE], 
 [CONFIRM_ON_DATE], 
 [IC_CHECK_NO], 
 [FCURR_CODE], 
 [DEMERIT_INDICATOR], 
 [SHIFT_WORKER], 
 [FESTIVAL_ADVANCE], 
 [LASTUPDATEDATE])  
 VALUES ( 
 @EMP_NO,
 @EMPLOYMENT_STATUS, 
 @EFFECTIVE_DATE, 
 @SUBTOCCP, 
 @SERVICE_GRADE, 
 @UNIT, 
 @CURR_CODE, 
 @TENURE_SERV, 
 @NSS_STATUS, 
 @REAPPOINT_DATE, 
 @REEMPLOY_DATE, 
 @RESTRAINT, 
 @EXPIRY_DATE, 
 @IS_DELETE, 
 @PROBATION_PRD, 
 @CONFIRM_DUE_DATE, 
 @CONFIRM_ON_DATE, 
 @IC_CHECK_NO, 
 @FCURR_CODE, 
 @DEMERIT_INDICATOR, 
 @SHIFT_WORKER, 
 @FESTIVAL_ADVANCE, 
 @LASTUPDATEDATE) ";
            // Rewrites the placeholders to the provider prefix so they match the dictionary keys
            // built below.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);
            // Seventeen scalar values here plus six dates below give one value for each of the
            // twenty-three placeholders.
            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax+"EMP_NO" ,emptObj.Employee.No},
                {dbconn.ParamSyntax+"IS_DELETE",emptObj.Isdelete} ,
                {dbconn.ParamSyntax+"RESTRAINT" ,emptObj.Restraint} ,
                {dbconn.ParamSyntax+"EMPLOYMENT_STATUS" ,emptObj.Employment_status} ,
                {dbconn.ParamSyntax+"TENURE_SERV",emptObj.Tenure_serv } ,
                 {dbconn.ParamSyntax+"PROBATION_PRD",emptObj.Probation_prd } ,
                {dbconn.ParamSyntax+"IC_CHECK_NO",emptObj.Ic_check_no} ,
                 {dbconn.ParamSyntax+"DEMERIT_INDICATOR",emptObj.Demerit_indicator} ,
                  {dbconn.ParamSyntax+"SUBTOCCP",emptObj.Subtoccp} ,
                {dbconn.ParamSyntax+"SERVICE_GRADE",emptObj.Service_grade} ,
                {dbconn.ParamSyntax+"UNIT",emptObj.Unit} ,
                 {dbconn.ParamSyntax+"CURR_CODE",emptObj.Curr_code},
                 {dbconn.ParamSyntax+"FCURR_CODE",emptObj.FcurrCode.Value},
                {dbconn.ParamSyntax+"NSS_STATUS",emptObj.Nss_status} ,
                {dbconn.ParamSyntax+"LASTUPDATEDATE",emptObj.LastUpdateDate},
                {dbconn.ParamSyntax+"SHIFT_WORKER",emptObj.Shift_worker},
                {dbconn.ParamSyntax+"FESTIVAL_ADVANCE",emptObj.Festival_advance}               
            };

            // Optional dates: MinValue becomes NULL, any other value is stored unchanged.
            if (emptObj.Reappoint_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "REAPPOINT_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "REAPPOINT_DATE", emptObj.Reappoint_date); }
            if (emptObj.Reemploy_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "REEMPLOY_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "REEMPLOY_DATE", emptObj.Reemploy_date); }
            if (emptObj.Expiry_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "EXPIRY_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "EXPIRY_DATE", emptObj.Expiry_date); }
            if (emptObj.Effective_Date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", emptObj.Effective_Date); }
            if (emptObj.Confirm_due_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", emptObj.Confirm_due_date); }
            if (emptObj.Confirm_on_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", emptObj.Confirm_on_date); }

            // Exceptions from ExecuteNonQuery and the ErrMsg check both leave through the catch,
            // and param is cleared either way.
            try
            {            
                dbconn.ExecuteNonQuery(sqlStatement,dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }



            catch (Exception by) { throw by; }
            finally { param = null; }
        }
        #endregion

        #region Update Value in Database.

        /// <summary>
        /// Method UpdateEmployment updating Employment details using
        /// Employment object
        /// </summary>
        public void UpdateEmployment(Employment emptObj,DbConnect dbconn)
        {
            // Rewrites one row identified by ID. IS_DELETE and SHIFT_WORKER are not in the SET
            // list, so they keep their stored values. WRITTEN and SPOKEN are also untouched.
            string sqlStatement = @"UPDATE EMPLOYMT
 SET [EMPLOYMENT_STATUS] = @EMPLOYMENT_STATUS,
 [EFFECTIVE_DATE] = @EFFECTIVE_DATE,
 [SUBTOCCP] = @SUBTOCCP, 
 [SERVICE_GRADE] = @SERVICE_GRADE, 
 [UNIT] = @UNIT, 
 [CURR_CODE] = @CURR_CODE, 
 [TENURE_SERV] = @TENURE_SERV, 
 [NSS_STATUS] = @NSS_STATUS, 
 [REAPPOINT_DATE] = @REAPPOINT_DATE, 
 [REEMPLOY_DATE] = @REEMPLOY_DATE, 
 [RESTRAINT] = @RESTRAINT, 
 [EXPIRY_DATE] = @EXPIRY_DATE, 
 [PROBATION_PRD] = @PROBATION_PRD, 
 [NS_SERVICE] = @NS_SERVICE, 
 [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE, 
 [CONFIRM_ON_DATE] = @CONFIRM_ON_DATE, 
 [IC_CHECK_NO] = @IC_CHECK_NO, 
 [FCURR_CODE] = @FCURR_CODE, 
 [DEMERIT_INDICATOR] = @DEMERIT_INDICATOR, 
 [FESTIVAL_ADVANCE] = @FESTIVAL_ADVANCE, 
 [WORKING_EXPERIENCE] = @WORKING_EXPERIENCE, 
 [LASTUPDATEDATE] = @LASTUPDATEDATE WHERE [ID] = @ID";

            // The @ in WHERE [ID] = @ID is rewritten along with the SET placeholders.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // NSS_STATUS and NS_SERVICE both come from Nss_status, so after this update the two
            // columns hold the same value.
            param = new Dictionary<string, object> {                            
			  {dbconn.ParamSyntax+"EMPLOYMENT_STATUS" ,emptObj.Employment_status},		      
                {dbconn.ParamSyntax+"SUBTOCCP",emptObj.Subtoccp} ,
                {dbconn.ParamSyntax+"SERVICE_GRADE",emptObj.Service_grade} ,
                {dbconn.ParamSyntax+"UNIT",emptObj.Unit},
			    {dbconn.ParamSyntax+"CURR_CODE",emptObj.Curr_code},
			    {dbconn.ParamSyntax+"TENURE_SERV",emptObj.Tenure_serv },
			    {dbconn.ParamSyntax+"NSS_STATUS",emptObj.Nss_status},
                {dbconn.ParamSyntax+"RESTRAINT" ,emptObj.Restraint},
                {dbconn.ParamSyntax+"PROBATION_PRD",emptObj.Probation_prd },
                {dbconn.ParamSyntax+"NS_SERVICE",emptObj.Nss_status},
                {dbconn.ParamSyntax+"IC_CHECK_NO",emptObj.Ic_check_no},
                {dbconn.ParamSyntax+"FCURR_CODE",emptObj.FcurrCode.Value},  
                {dbconn.ParamSyntax+"DEMERIT_INDICATOR",emptObj.Demerit_indicator} ,
                {dbconn.ParamSyntax+"LASTUPDATEDATE",emptObj.LastUpdateDate}   , 
                {dbconn.ParamSyntax+"FESTIVAL_ADVANCE",emptObj.Festival_advance},
                {dbconn.ParamSyntax+"WORKING_EXPERIENCE" ,emptObj.Working_Experience},
                { dbconn.ParamSyntax+"ID" ,emptObj.ID}            
	        };

            // Each of the six date columns is set to NULL when its property is MinValue, so an
            // update can clear a previously stored date.
            if (emptObj.Reappoint_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"REAPPOINT_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"REAPPOINT_DATE", emptObj.Reappoint_date); }

            if (emptObj.Reemploy_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"REEMPLOY_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"REEMPLOY_DATE", emptObj.Reemploy_date); }

            if (emptObj.Expiry_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"EXPIRY_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"EXPIRY_DATE", emptObj.Expiry_date); }

            if (emptObj.Effective_Date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"EFFECTIVE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"EFFECTIVE_DATE", emptObj.Effective_Date); }

            if (emptObj.Confirm_due_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", emptObj.Confirm_due_date); }

            if (emptObj.Confirm_on_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", emptObj.Confirm_on_date); }

            // A missing ID matches no row; the statement still succeeds and nothing signals that
            // zero rows changed.
            try
            {           
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }

            catch (Exception by) { throw by; }
            finally { param = null; }
        }

        /// <summary>
        /// Method UpdateDefaultSetting updating Employment default details using
        /// Employment object
        /// </summary>
        public void UpdateDefaultSetting(Employment empt,DbConnect dbconn)
        {
            // EFFECTIVE_DATE is spliced into the SET list only when a real date is supplied, so a
            // MinValue Effective_Date leaves the stored value alone instead of nulling it. The
            // trailing comma of that fragment is followed by IC_CHECK_NO, so the list stays valid
            // either way.
            string sqlStatement = @"UPDATE EMPLOYMT
 SET [IS_DELETE] = @IS_DELETE,
  [PROBATION_PRD] = @PROBATION_PRD,
  [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE,
  [CONFIRM_ON_DATE]= @CONFIRM_ON_DATE," +
                        ((empt.Effective_Date != DateTime.MinValue) ? " [EFFECTIVE_DATE] = @EFFECTIVE_DATE," : "") +
                        @"
  [IC_CHECK_NO] = @IC_CHECK_NO,
  [LASTUPDATEDATE] = @LASTUPDATEDATE";
            // Status "AC" updates every row of the employee whose status is "AC". Any other status
            // updates only the latest row, picked by EFFECTIVE_DATE DESC then ID DESC; for rows
            // dated 2021-01-01 with IDs 10 and 12, row 12 is chosen.
            if (empt.Employment_status == "AC")
                sqlStatement += " WHERE  [EMP_NO] = @EMP_NO AND EMPLOYMENT_STATUS = 'AC' ";
            else
                sqlStatement += " WHERE ID =(SELECT TOP 1 (ID) FROM EMPLOYMT WHERE EMP_NO = @EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC)";
            // The rewrite comes after both string concatenations, so the @EMP_NO in the appended
            // WHERE clause is converted too; moving it earlier would leave that placeholder
            // unconverted.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);
            // EMP_NO binds both WHERE variants, since each of them refers to it.
            param = new Dictionary<string, object> {
			  {dbconn.ParamSyntax+"IS_DELETE",empt.Isdelete} ,
			  {dbconn.ParamSyntax+"PROBATION_PRD",empt.Probation_prd},
                {dbconn.ParamSyntax+"IC_CHECK_NO",empt.Ic_check_no} ,
			  {dbconn.ParamSyntax+"LASTUPDATEDATE",empt.LastUpdateDate},
			  {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}             
	        };

            // Confirmation dates are always written: MinValue clears them to NULL.
            if (empt.Confirm_due_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", empt.Confirm_due_date); }

            if (empt.Confirm_on_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", empt.Confirm_on_date); }

            // The EFFECTIVE_DATE value is always added; when the clause was left out of the SQL,
            // the entry is simply not referenced.
            if (empt.Effective_Date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"EFFECTIVE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"EFFECTIVE_DATE", empt.Effective_Date); }

            // This method does not inspect ErrMsg after the call; only exceptions thrown by
            // ExecuteNonQuery reach the caller.
            try
            {
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
            }

            catch (Exception x) { throw x; }
            finally { param = null; }
        }

        /// <summary>
        /// Method UpdateEffectiveDateAndConfirmOnDate updating Employment Effective Date and Confirm on Date
        /// </summary>
        public void UpdateEffectiveDateAndConfirmOnDate(Employment empt,DbConnect dbconn)
        {
            // Updates every row of the employee that carries the given status, not just the latest
            // one.
            string sqlStatement = @"UPDATE EMPLOYMT
  SET [EFFECTIVE_DATE] = @EFFECTIVE_DATE,[CONFIRM_ON_DATE]=@CONFIRM_ON_DATE
   WHERE  [EMP_NO] = @EMP_NO AND EMPLOYMENT_STATUS = @EMPLOYMENTSTATUS";

            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // Effective_Date is bound as is, with no MinValue-to-NULL mapping, while
            // CONFIRM_ON_DATE below gets that mapping.
            param = new Dictionary<string, object> {
			  {dbconn.ParamSyntax+"EFFECTIVE_DATE",empt.Effective_Date},
			  {dbconn.ParamSyntax+"EMPLOYMENTSTATUS",empt.Employment_status},	
			  {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}             
	        };

            // A MinValue confirm-on date clears the column to NULL on all matched rows.
            if (empt.Confirm_on_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", empt.Confirm_on_date); }

            try
            {
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception r) { throw r; }
            finally { param = null; }
        }

        /// <summary>
        /// Method UpdateEffectiveDate updating Employment Effective Date 
        /// </summary>
        public void UpdateEffectiveDate(Employment empt,DbConnect dbconn)
        {
            // Same row selection as UpdateEffectiveDateAndConfirmOnDate: every row with this
            // employee number and status.
            string sqlStatement = @"UPDATE EMPLOYMT
  SET [EFFECTIVE_DATE] = @EFFECTIVE_DATE
   WHERE  [EMP_NO] = @EMP_NO AND EMPLOYMENT_STATUS = @EMPLOYMENTSTATUS";

            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);


            param = new Dictionary<string, object> {
			  {dbconn.ParamSyntax+"EFFECTIVE_DATE",empt.Effective_Date},
			  {dbconn.ParamSyntax+"EMPLOYMENTSTATUS",empt.Employment_status},	
			  {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}             
	        };

            try
            {
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception i) { throw i; }
            finally { param = null; }
        }

        /// <summary>
        /// Method UpdateFestivalAdvancedByEmpNo updating Festival Advance.
        /// </summary>
        public void UpdateFestivalAdvancedByEmpNo(Employment empt,DbConnect dbconn)
        {
            // No status or ID filter: every EMPLOYMT row of the employee receives the same
            // FESTIVAL_ADVANCE value.
            string sqlStatement = @"UPDATE EMPLOYMT
  SET [FESTIVAL_ADVANCE] = @FESTIVAL_ADVANCE
   WHERE  [EMP_NO] = @EMP_NO ";

            // Rewrites the two placeholders to the provider prefix so they line up with the keys
            // built next.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"FESTIVAL_ADVANCE",empt.Festival_advance},              
                {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}            
	        };

            try
            {
                // Zero matching rows is not an error here; ErrMsg decides whether the method
                // throws.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);


                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception i) { throw i; }
            finally { param = null; }
        }

        /// <summary>
        /// Method DeleteEmploymentByEffectiveDateAndCode for Reappoint process.
        /// </summary>
        public void DeleteEmploymentByEffectiveDateAndCode(Employment empt,DbConnect dbconn)
        {
            // This matches on employee, status and effective date. That employee's rows with that
            // pair are removed in the caller's transaction.
            string sqlStatement = @"DELETE [EMPLOYMT] WHERE [EMP_NO] = @EMP_NO AND [EMPLOYMENT_STATUS] = @EMPLOYMENT_STATUS AND [EFFECTIVE_DATE]=@EFFECTIVE_DATE";

            // Converts the three placeholders in the DELETE to the provider prefix.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // Effective_Date is compared as is; a MinValue date is sent as that value, not NULL,
            // so it matches only rows stored with that exact date.
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"EMPLOYMENT_STATUS",empt.Employment_status},              
                {dbconn.ParamSyntax+"EFFECTIVE_DATE",empt.Effective_Date},
                {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}
	        };

            try
            {

                // ErrMsg is not checked after this delete, so only exceptions raised by
                // ExecuteNonQuery surface.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);

            }
            catch (Exception e) { throw e; }
            finally { param = null; }
        }

        /// <summary>
        /// Method DeleteById delete From Database using ID object.
        /// </summary>
        public void DeleteByID(Employment empobj,DbConnect dbconn)
        {
            // Deletes exactly the row whose ID equals Employment.ID; an ID of 0 or one that no
            // longer exists deletes nothing.
            string sqlStatement = @"DELETE
FROM EMPLOYMT
WHERE
[ID] = @ID";

            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"ID",empobj.ID}              
	        };

            try
            {
              
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception i) { throw i; }
            finally { param = null; }
        }

        /// <summary>
        /// Method DeleteFromTermination to delete from Termination form when
        /// Reaapointment is rejected.
        /// </summary>
        public void DeleteFromTermination(Employment emptobj,DbConnect dbconn)
        {
            // TOP 1 inside the CTE picks the single latest row whose status is one of the two
            // bound codes, and DELETE through the CTE removes that row from EMPLOYMT. With rows
            // "TD" on 2022-05-01 and "RE" on 2023-02-01, only the 2023 row goes; rows of other
            // statuses are never touched.
            string sqlStatement = @"WITH EMPT AS 
 ( 
 SELECT TOP 1 * 
 FROM  EMPLOYMT WHERE EMP_NO = @EMP_NO AND (EMPLOYMENT_STATUS = @EMPLOYMENT_STATUS1 OR EMPLOYMENT_STATUS = @EMPLOYMENT_STATUS2) ORDER BY EFFECTIVE_DATE DESC, ID DESC
 )
 DELETE 
 FROM EMPT ";
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // The two status codes are fixed here rather than taken from the Employment object;
            // only Employee.No comes from the caller.
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"EMP_NO",emptobj.Employee.No},              
                {dbconn.ParamSyntax+"EMPLOYMENT_STATUS1","TD"},
                 {dbconn.ParamSyntax+"EMPLOYMENT_STATUS2","RE"}
	        };

            try
            {

                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
            }
            catch (Exception e) { throw e; }
            finally { param = null; }
        }
        #endregion

        #region Get Data From Database.

        /// <summary>
        /// Method GetTenureServiceByEmpNo get record from database with respect to EMP_NO.
        /// </summary>
        public DataTable GetTenureServiceByEmpNo(Employee empno,DbConnect dbconn)
        {
            // Returned table has one TENURE_SERV column and at most one row, from the latest
            // employment row; it is empty when the employee has none.
            DataTable dt = new DataTable();
            // Under SQL Server ordering, rows with a NULL EFFECTIVE_DATE sort last in DESC order,
            // so a dated row wins over an undated one.
            string sqlStatement = @" SELECT 
TOP 1 TENURE_SERV
FROM EMPLOYMT
WHERE EMP_NO=@EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC";

            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> { 
                {dbconn.ParamSyntax+"EMP_NO",empno.No}                 
	        };
            try
            {
                // FillTable loads the result into dt, which the method returns unchanged.
                dbconn.FillTable(sqlStatement, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception p) { throw p; }
            finally { param = null; }

            return dt;
        }

        /// <summary>
        /// Method GetCountByEmpNo to get count from Database with respect to EMP_NO
        /// </summary>
        public int GetCountByEmpNo(Employment empt,DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The count is aliased MY_ROWCOUNT so it can be read back by name below.
            string sqlStatement = "SELECT COUNT(*)MY_ROWCOUNT FROM EMPLOYMT WHERE EMP_NO = @EMP_NO AND [EMPLOYMENT_STATUS] = @EMPLOYMENT_STATUS AND [EFFECTIVE_DATE]=@EFFECTIVE_DATE";
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No},
			  {dbconn.ParamSyntax+"EMPLOYMENT_STATUS",empt.Employment_status},
			  {dbconn.ParamSyntax+"EFFECTIVE_DATE",empt.Effective_Date}           
	        };
            try
            {
                // The filled table holds a single row with the count, read below.
                dbconn.FillTable(sqlStatement, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

                // COUNT(*) always yields one row, so this branch is taken whenever the query ran;
                // the guard only covers an unfilled table.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Number of rows matching employee, status and exact effective date; for
                    // example 1 means such a row already exists.
                    return Convert.ToInt32(dt.Rows[0]["MY_ROWCOUNT"]);
                }

            }
            catch (Exception s){throw s;}
            finally { param = null; }

            // Reached only when the table came back empty.
            return 0;
        }

        /// <summary>
        /// Method GetFieldNamebyCode to get the field name for a classification code.
        /// </summary>
        public static string GetFieldNamebyCode(string code)
        {
            string fieldname = "";

            if (code.ToUpper() == "TEN") { fieldname = "TENURE_SERV"; }

            return fieldname;
        }

        /// <summary>
        /// Method LoadLatestRecordByEffectiveDate get the ID of the latest record by effective date.
        /// </summary>
        public int LoadLatestRecordByEffectiveDate(Employment empt,DbConnect dbconn)
        {
            // Starts at 0, and that is the value returned unless ExecuteScalar writes an ID into
            // it.
            int clsid = 0;
            // Returns the ID of the latest row by the same ordering used elsewhere, so it names
            // the same row that UpdateConfirmationOnDue and the non-"AC" branch of
            // UpdateDefaultSetting update.
            string sqlStatement = @"SELECT TOP 1 ID FROM EMPLOYMT WHERE EMP_NO=@EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC";

            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
		         {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}
	        };
            try
            {

                // ExecuteScalar fills clsid by reference with the selected ID.
                dbconn.ExecuteScalar(sqlStatement, dbconn.dbTrans, ref clsid, param);


                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception p) { throw p; }
            finally { param = null; }
            return clsid;
        }

        /// <summary>
        /// Method LoadByEmpStatusAndEffDate using Empt object
        /// to check whether employee already exist or not in Database.
        /// </summary>
        public int LoadByEmpStatusAndEffDate(Employment empt,DbConnect dbconn)
        {
            // Despite the name, clsid receives a row count here, not an ID.
            int clsid = 0;
            // Same test as GetCountByEmpNo but read through ExecuteScalar; 0 means no row has this
            // status and effective date for the employee.
            string sqlStatement = "SELECT COUNT(*) FROM [EMPLOYMT] WHERE [EMPLOYMENT_STATUS] = @EMPLOYMENT_STATUS AND [EFFECTIVE_DATE]=@EFFECTIVE_DATE AND EMP_NO=@EMP_NO";

            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
		         {dbconn.ParamSyntax+"EMPLOYMENT_STATUS",empt.Employment_status},
		         {dbconn.ParamSyntax+"EFFECTIVE_DATE",empt.Effective_Date},
		         {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}
	        };

            try
            {
                // The count is written into clsid by reference and then returned.
                dbconn.ExecuteScalar(sqlStatement, dbconn.dbTrans, ref clsid, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception p) { throw p; }
            finally { param = null; }
            return clsid;
        }

        /// <summary>
        /// Method LoadEmploymentByEmpNo
        /// to get details from database with respect to EMP_NO object.
        /// </summary>
        public IDataReader LoadEmploymentByEmpNo(Employment empt,DbConnect dbconn)
        {
            // Filled in full before the reader is made, so the returned reader does not depend on
            // an open database connection.
            DataTable dt = new DataTable();
            // Joins each employment row to its EMPLOYEE row. DOB, hire date, retirement, notice,
            // pay type, PROBATION_PRD and both confirmation dates come from EMPLOYEE, not from
            // EMPLOYMT. Rows come newest first, so the first row read is the latest employment
            // record.
            string sqlStatement = @"SELECT ET.IC_CHECK_NO,E.DOB, E.HIRED_DATE,E.RETIRE_AGE,ET.EMPLOYMENT_STATUS, ET.FCURR_CODE,E.RETIRE_AGE_DATE,E.NOTICE_BY,E.NOTICE_PRD,
 E.NOTICE_PRD, E.PROBATION_PRD, ET.NS_SERVICE,E.CONFIRM_ON_DATE, E.CONFIRM_DUE_DATE,
 ET.ID, ET.SUBTOCCP,ET.SERVICE_GRADE, ET.UNIT, ET.CURR_CODE, ET.TENURE_SERV,
 ET.EXPIRY_DATE, ET.REAPPOINT_DATE, ET.REEMPLOY_DATE, ET.FESTIVAL_ADVANCE, ET.RESTRAINT,
 ET.NSS_STATUS, ET.EMP_NO,ET.EMPLOYMENT_STATUS, ET.EFFECTIVE_DATE,  ET.DEMERIT_INDICATOR, E.PAY_TYPE,
 ET.WORKING_EXPERIENCE, ET.SHIFT_WORKER FROM EMPLOYMT ET, EMPLOYEE E
 WHERE E.EMP_NO = ET.EMP_NO AND ET.EMP_NO = @EMP_NO ORDER BY ET.EFFECTIVE_DATE DESC, ET.ID DESC";
            try
            {
                // param is built inside the try, so the finally that clears it covers this
                // assignment as well.
                param = new Dictionary<string, object>{
		         {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}
	        };

                sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

                // All matching rows are loaded; an employee with no employment rows yields an
                // empty table.
                dbconn.FillTable(sqlStatement, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception p) { throw p; }
            finally { param = null; }
            // CreateDataReader gives a forward-only reader over the in-memory table; the caller
            // reads it like a database reader.
            return dt.CreateDataReader();


        }

        /// <summary>
        /// Method UpdateEmpMiscEmploymentData updating 
        /// Union Join and Union left from database using "Employment" object.
        /// </summary>
        public void UpdateEmpMiscEmploymentData(Employment obj,DbConnect dbconn)
        {
            // Applies the same union join and leave dates to every row of the employee.
            string sqlStatement = @" UPDATE EMPLOYMT 
 SET    [UNION_JOIN] = @UNION_JOIN, 
        [UNION_LEFT] = @UNION_LEFT 
  WHERE  [EMP_NO] = @EMP_NO  ";

            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                { dbconn.ParamSyntax+"EMP_NO",obj.Employee.No}
        };

            // MinValue clears the date to NULL; otherwise the given date is stored.
            if (obj.UNION_JOIN == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"UNION_JOIN", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"UNION_JOIN", obj.UNION_JOIN); }

            if (obj.UNION_LEFT == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"UNION_LEFT", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"UNION_LEFT", obj.UNION_LEFT); }

            try
            {
                // Zero matching rows does not raise; only a non-empty ErrMsg or an exception from
                // ExecuteNonQuery does.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }

            catch (Exception s) { throw s; }
            finally { param = null; }


        }
        #endregion

        #region Update LeaveScheme
        /// <summary>
        /// Takes a LeaveBenefitScheme rather than an Employment, and writes its shift-worker flag
        /// and state onto every EMPLOYMT row of that scheme's employee.
        /// </summary>
        public void UpdateLeaveScheme(LeaveBenefitScheme obj,DbConnect dbconn)
        {
            // Only SHIFT_WORKER, STATE and EMP_NO appear in this statement.
            string sqlStatement = @"UPDATE EMPLOYMT
 SET    [SHIFT_WORKER] = @SHIFT_WORKER,
        [STATE] = @STATE
 WHERE  [EMP_NO] = @EMP_NO";

            // Converts the @ placeholders to the provider prefix, matching the keys built next.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                { dbconn.ParamSyntax+"SHIFT_WORKER", obj .SHIFTWORKER},
                 { dbconn.ParamSyntax+"STATE", obj .STATE},
                 { dbconn.ParamSyntax+"EMP_NO",obj.Employee.No}
        };

            // A CHANGE_DATE value is added either as NULL or as LV_EFF_DATE, but the statement
            // above has no CHANGE_DATE placeholder.
            if (obj.LV_EFF_DATE == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CHANGE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CHANGE_DATE", obj.LV_EFF_DATE); }

            try
            {
                // Runs inside the caller's transaction; ErrMsg decides whether the method throws.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }

            }
            catch (Exception r) { throw r; }
            finally { param = null; }
        }
        #endregion


        /// <summary>
        /// Returns every column of the latest employment row, or an empty table when the employee
        /// has none.
        /// </summary>
        public DataTable LoadLatestRecordByEmpNoOrderByEffDateAndID(Employment obj, DbConnect dbconn)
        {
            string qryStatement = "";
            DataTable dt = new DataTable();

            // Same TOP 1 ordering as the other latest-row lookups, so ties on effective date go to
            // the higher ID.
            qryStatement = @"SELECT TOP 1 * FROM EMPLOYMT WHERE EMP_NO = @EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC";
            qryStatement = qryStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
		         {dbconn.ParamSyntax+"EMP_NO",obj.Employee.No}
	        };
            try
            {
                // Any error from the query is reported through ErrMsg and rethrown as an exception
                // below.
                dbconn.FillTable(qryStatement, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception r) { throw r; }
            finally { param = null; }

            return dt;
        }


        /// <summary>
        /// Looks only at rows with status "AC" and orders them by CONFIRM_ON_DATE, not
        /// EFFECTIVE_DATE, so the row chosen can differ from the latest row used elsewhere.
        /// </summary>
        public DataTable GetLatestActiveConfirmOnDate(Employment obj, DbConnect dbconn)
        {
            string qryStatement = "";
            DataTable dt = new DataTable();

            // In SQL Server a NULL CONFIRM_ON_DATE sorts last in DESC order, so a confirmed "AC"
            // row is preferred over an unconfirmed one.
            qryStatement = @"SELECT top 1 CONFIRM_ON_DATE,CONFIRM_DUE_DATE,PROBATION_PRD FROM EMPLOYMT WHERE EMP_NO = @EMP_NO  AND EMPLOYMENT_STATUS ='AC' ORDER BY EMPLOYMT.CONFIRM_ON_DATE DESC, ID DESC "; 
            qryStatement = qryStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
		         {dbconn.ParamSyntax+"EMP_NO",obj.Employee.No}
	        };
            try
            {
                // The result table has at most one row with the three selected columns.
                dbconn.FillTable(qryStatement, dbconn.dbTrans, dt, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception r) { throw r; }
            finally { param = null; }

            return dt;
        }

        #region Insert Employment from DB.
        /// <summary>
        /// Method InsertDefaultEmploymentDB adding Employment record into Database
        /// with respect to EmsDetailsEmploymentItem object.
        /// </summary>
        public int InsertDefaultEmploymentDB(EmsDetailsEmploymentItem employment,DbConnect dbconn)
        {
            // As in InsertDefaultEmployment, this is 0 whenever the method returns, because
            // failures rethrow.
            int retVal = 0;
            // Same column list as InsertDefaultEmployment minus CURR_CODE, WRITTEN and SPOKEN,
            // filled from an EmsDetailsEmploymentItem instead of an Employment.
            string sqlStatement = @"INSERT INTO EMPLOYMT
        ([EMP_NO],[FESTIVAL_ADVANCE],[IS_DELETE],[RESTRAINT],[EMPLOYMENT_STATUS],
         [TENURE_SERV],[SHIFT_WORKER],[EFFECTIVE_DATE],[PROBATION_PRD],
         [NS_SERVICE],[CONFIRM_DUE_DATE],[CONFIRM_ON_DATE],[IC_CHECK_NO],[FCURR_CODE],
         [DEMERIT_INDICATOR],[LASTUPDATEDATE] )
  VALUES(@EMP_NO,@FESTIVAL_ADVANCE,@IS_DELETE,@RESTRAINT, @EMPLOYMENT_STATUS, 
         @TENURE_SERV,@SHIFT_WORKER,@EFFECTIVE_DATE,@PROBATION_PRD,
         @NS_SERVICE,@CONFIRM_DUE_DATE,@CONFIRM_ON_DATE,@IC_CHECK_NO,@FCURR_CODE,@DEMERIT_INDICATOR,@LASTUPDATEDATE)";

            // Rewrites the placeholders to the provider prefix before the keys below are matched
            // against them.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // FESTIVAL_ADVANCE is always written as an empty string here. FcurrCode is bound
            // directly, whereas the Employment-based methods read FcurrCode.Value. The NSS_STATUS
            // entry has no placeholder in this statement, and NS_SERVICE comes from
            // NationalService.
            param = new Dictionary<string, object>{
                { dbconn.ParamSyntax+"EMP_NO", employment.EmpNo},
                { dbconn.ParamSyntax+"FESTIVAL_ADVANCE", "" },
                { dbconn.ParamSyntax+"IS_DELETE", employment.IsDelete},
                { dbconn.ParamSyntax+"RESTRAINT", employment.Restraint},
                { dbconn.ParamSyntax+"EMPLOYMENT_STATUS", employment.EmploymentStatus},
                { dbconn.ParamSyntax+"TENURE_SERV", employment.TenureServ},
                { dbconn.ParamSyntax+"SHIFT_WORKER", employment.ShiftWorker},
                { dbconn.ParamSyntax+"PROBATION_PRD", employment.ProbationPeriod},
                { dbconn.ParamSyntax+"NSS_STATUS", employment.NssStatus},
                { dbconn.ParamSyntax+"IC_CHECK_NO", employment.IcCheckNo},
                { dbconn.ParamSyntax+"FCURR_CODE", employment.FcurrCode},
                { dbconn.ParamSyntax+"DEMERIT_INDICATOR", employment.DemeritIndicator},
                { dbconn.ParamSyntax+"LASTUPDATEDATE", employment.LastUpdateDate},
                { dbconn.ParamSyntax+"NS_SERVICE", employment.NationalService}               
            };


            // Same MinValue-to-NULL rule for the effective and confirmation dates.
            if (employment.EffectiveDate == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", employment.EffectiveDate); }
            if (employment.ConfirmDueDate == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", employment.ConfirmDueDate); }
            if (employment.ConfirmOnDate == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", employment.ConfirmOnDate); }

            try
            {
                
                // Joins the caller's transaction through dbconn.dbTrans.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception e) { retVal = 1; throw e; }
            finally { param = null; }

            return retVal;
        }

        /// <summary>
        /// Method InsertFromImport adding details into database
        /// with respect to EMP_NO when record is imported.
        /// </summary>
        public void InsertFromImport(Employee obj,DbConnect dbconn)
        {
            // Builds a first employment row for an imported employee from the Employee object and
            // its nested Employment; only eleven columns are written, and the rest take their
            // defaults.
            string sqlStatement = @"INSERT INTO EMPLOYMT
 (EMP_NO,EFFECTIVE_DATE, PROBATION_PRD,NS_SERVICE,IC_CHECK_NO,EMPLOYMENT_STATUS,FCURR_CODE,CONFIRM_DUE_DATE,CONFIRM_ON_DATE,LASTUPDATEDATE,IS_DELETE)
 VALUES(@EMP_NO,@EFFECTIVE_DATE,@PROBATION_PRD,@NS_SERVICE,@IC_CHECK_NO,@EMPLOYMENT_STATUS,@FCURR_CODE,@CONFIRM_DUE_DATE,@CONFIRM_ON_DATE,@LASTUPDATEDATE,@IS_DELETE)";

            // Converts every @ placeholder in the insert to the provider prefix.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // IS_DELETE is fixed at 0. Probation period and IC check number come from the Employee
            // itself, while status, currency, last-update date and NS service come from
            // obj.Employment, which must therefore be set.
            param = new Dictionary<string, object> { 
                {dbconn.ParamSyntax+"EMP_NO" ,obj.No},
             {dbconn.ParamSyntax+"IS_DELETE",0} ,
                {dbconn.ParamSyntax+"EMPLOYMENT_STATUS",obj.Employment.Employment_status},
                {dbconn.ParamSyntax+"PROBATION_PRD",obj.Probation_period},
                {dbconn.ParamSyntax+"IC_CHECK_NO",obj.Ic_check_no},
                {dbconn.ParamSyntax+"FCURR_CODE",obj.Employment.FcurrCode.Value},
                {dbconn.ParamSyntax+"LASTUPDATEDATE",obj.Employment.LastUpdateDate},
                {dbconn.ParamSyntax+"NS_SERVICE",obj.Employment.Nss_status},
           
             };




            // EFFECTIVE_DATE is taken from the employee's hire date, so an imported employee's
            // first row starts on the day of hire; a MinValue hire date stores NULL.
            if (obj.Hireddate == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", obj.Hireddate); }
            if (obj.Confirm_due_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", obj.Confirm_due_date); }
            if (obj.Confirm_on_date == DateTime.MinValue) { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", obj.Confirm_on_date); }

            try
            { 
                // Any error reported in ErrMsg is rethrown, so a failed import row stops the
                // caller.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }

            catch (Exception x) { throw x; }
            finally { param = null; }
        }

        /// <summary>
        /// Method UpdateEmploymentFromImport while updating the record.
        /// </summary>
        public void UpdateEmploymentFromImport(Employment obj,DbConnect dbconn)
        {
            // @FCURR_CODE appears twice, so FCURR_CODE and CURR_CODE both receive FcurrCode.Value
            // from the single parameter. The row is chosen by ID, so Employment.ID must already be
            // loaded.
            string sqlStatement = @"UPDATE EMPLOYMT SET PROBATION_PRD=@PROBATION_PRD,NS_SERVICE=@NS_SERVICE,LASTUPDATEDATE=@LASTUPDATEDATE,
 IC_CHECK_NO=@IC_CHECK_NO,EMPLOYMENT_STATUS=@EMPLOYMENT_STATUS,FCURR_CODE=@FCURR_CODE,CURR_CODE=@FCURR_CODE,CONFIRM_DUE_DATE=@CONFIRM_DUE_DATE,CONFIRM_ON_DATE=@CONFIRM_ON_DATE
 WHERE ID=@ID";

            // Both occurrences of @FCURR_CODE are rewritten, so the single dictionary key serves
            // both columns.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // EMP_NO is not a parameter here; only the row with this ID changes.
            param = new Dictionary<string, object> {                            
			  {dbconn.ParamSyntax+"EMPLOYMENT_STATUS" ,obj.Employment_status},	
			  {dbconn.ParamSyntax+"PROBATION_PRD",obj.Probation_prd},
                {dbconn.ParamSyntax+"IC_CHECK_NO",obj.Ic_check_no },
			    {dbconn.ParamSyntax+"FCURR_CODE",obj.FcurrCode.Value},  
                {dbconn.ParamSyntax+"LASTUPDATEDATE",obj.LastUpdateDate},
                 {dbconn.ParamSyntax+"NS_SERVICE",obj.Nss_status},
			  {dbconn.ParamSyntax+"ID",obj.ID}             
	        };

            // MinValue clears each confirmation date to NULL on the updated row.
            if (obj.Confirm_due_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_DUE_DATE", obj.Confirm_due_date); }

            if (obj.Confirm_on_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax + "CONFIRM_ON_DATE", obj.Confirm_on_date); }
            try
            {
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }

            catch (Exception s) { throw s; }
            finally { param = null; }
        }


        /// <summary>
        /// Method UpdateEmploymentFromImport_ITSO updating the employment status while importing.
        /// </summary>
        public void UpdateEmploymentFromImport_ITSO(Employment obj,DbConnect dbconn)
        {
            // Changes only the status of the row with the given ID; every other column keeps its
            // value.
            string sqlStatement = @"UPDATE EMPLOYMT SET EMPLOYMENT_STATUS=@EMPLOYMENT_STATUS
 WHERE ID=@ID";

            // Rewrites @EMPLOYMENT_STATUS and @ID to the provider prefix.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {                            
			  {dbconn.ParamSyntax+"EMPLOYMENT_STATUS" ,obj.Employment_status},	
			  {dbconn.ParamSyntax+"ID",obj.ID}             
	        };
            try
            {
                // An ID that matches no row still succeeds; ErrMsg alone triggers an exception.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }

            catch (Exception i) { throw i; }
            finally { param = null; }
        }
        #endregion

        #region For Audit Trail.
        /// <summary>
        /// Method UpdateConfirmationOnDue updates details using Employment object.
        /// </summary>
        public void UpdateConfirmationOnDue(Employment empt,DbConnect dbconn)
        {
            // Updates only the latest row of the employee and always resets IS_DELETE to 0 there.
            string sqlStatement = @"UPDATE EMPLOYMT
 SET [IS_DELETE] = @IS_DELETE,
  [PROBATION_PRD] = @PROBATION_PRD,
  [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE,
  [CONFIRM_ON_DATE]= @CONFIRM_ON_DATE,
  [LASTUPDATEDATE] = @LASTUPDATEDATE
 WHERE ID =(SELECT TOP 1 (ID) FROM EMPLOYMT WHERE EMP_NO = @EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC)";

            // The subquery's @EMP_NO is rewritten along with the SET placeholders.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // IS_DELETE is the constant 0 rather than a value from the Employment object.
            param = new Dictionary<string, object> {
			  {dbconn.ParamSyntax+"IS_DELETE",0} ,
			  {dbconn.ParamSyntax+"PROBATION_PRD",empt.Probation_prd},
			  {dbconn.ParamSyntax+"LASTUPDATEDATE",empt.LastUpdateDate},
			  {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}      
	        };

            // A MinValue date writes NULL, clearing any stored confirmation date.
            if (empt.Confirm_due_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", empt.Confirm_due_date); }

            if (empt.Confirm_on_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", empt.Confirm_on_date); }

            try
            {
                // ErrMsg is not checked after this call; only exceptions from ExecuteNonQuery
                // reach the caller.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
            }

            catch (Exception r) { throw r; }
            finally { param = null; }
        }

        /// <summary>
        /// Method UpdateConfirmationOnDueProbation for Audit Trail.
        /// </summary>
        public void UpdateConfirmationOnDueProbation(Employment empt,DbConnect dbconn)
        {
            // Same latest-row update as UpdateConfirmationOnDue, but IS_DELETE is left as stored.
            string sqlStatement = @"UPDATE EMPLOYMT
 SET [PROBATION_PRD] = @PROBATION_PRD,
  [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE,
  [CONFIRM_ON_DATE]= @CONFIRM_ON_DATE,
  [LASTUPDATEDATE] = @LASTUPDATEDATE
 WHERE ID =(SELECT TOP 1 (ID) FROM EMPLOYMT WHERE EMP_NO = @EMP_NO ORDER BY EFFECTIVE_DATE DESC, ID DESC)";

            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // Three fixed values plus the two confirmation dates below cover all five
            // placeholders.
            param = new Dictionary<string, object> {
			  {dbconn.ParamSyntax+"PROBATION_PRD",empt.Probation_prd},
			  {dbconn.ParamSyntax+"LASTUPDATEDATE",empt.LastUpdateDate},
			  {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}      
	        };

            // MinValue becomes NULL for both confirmation dates.
            if (empt.Confirm_due_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", empt.Confirm_due_date); }

            if (empt.Confirm_on_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", empt.Confirm_on_date); }

            try
            {
                // As in UpdateConfirmationOnDue, ErrMsg is not inspected after this call.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
            }

            catch (Exception r) { throw r; }
            finally { param = null; }
        }

        /// <summary>
        /// Method UpdateTenureServNFestivalAdvanceByEmpNo for Audit Trail.
        /// </summary>
        public void UpdateTenureServNFestivalAdvanceByEmpNo(Employment empt,DbConnect dbconn)
        {
            // Writes the same tenure-service and festival-advance values onto every row of the
            // employee.
            string sqlStatement = @"UPDATE EMPLOYMT
  SET [TENURE_SERV] = @TENURE_SERV, [FESTIVAL_ADVANCE] = @FESTIVAL_ADVANCE
   WHERE  [EMP_NO] = @EMP_NO ";

            // Rewrites the three placeholders to the provider prefix.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"TENURE_SERV",empt.Tenure_serv},
                {dbconn.ParamSyntax+"FESTIVAL_ADVANCE",empt.Festival_advance},              
                {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}            
	        };

            try
            {
                // Zero matched rows does not raise an error.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception i) { throw i; }
            finally { param = null; }
        }

        /// <summary>
        /// Method UpdateTenureServByEmpNo for Audit Trail.
        /// </summary>
        public void UpdateTenureServByEmpNo(Employment empt,DbConnect dbconn)
        {
            // Sets TENURE_SERV on every row of the employee, not only the latest;
            // UpdateTenureService is the variant that targets one row.
            string sqlStatement = @"UPDATE EMPLOYMT
  SET [TENURE_SERV] = @TENURE_SERV
   WHERE  [EMP_NO] = @EMP_NO ";

            // Rewrites @TENURE_SERV and @EMP_NO to the provider prefix.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"TENURE_SERV",empt.Tenure_serv},
                {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}            
	        };

            try
            {
                // ErrMsg decides whether the method throws.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception i) { throw i; }
            finally { param = null; }
        }

        /// <summary>
        /// Method UpdateEffectiveDateByEmpNo for Audit Trail.
        /// </summary>
        public void UpdateEffectiveDateByEmpNo(Employment empt,DbConnect dbconn)
        {
            // Gives every row of the employee the same effective date, which leaves the latest-row
            // ordering to ID DESC alone for that employee.
            string sqlStatement = @"UPDATE EMPLOYMT
  SET [EFFECTIVE_DATE] = @EFFECTIVE_DATE
   WHERE  [EMP_NO] = @EMP_NO ";

            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // Effective_Date is bound without MinValue-to-NULL mapping.
            param = new Dictionary<string, object> {
			  {dbconn.ParamSyntax+"EFFECTIVE_DATE",empt.Effective_Date},
			  {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}             
	        };

            try
            {
                // Runs inside the caller's transaction.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception i) { throw i; }
            finally { param = null; }
        }

        /// <summary>
        /// Method UpdateDate to update details using Employment object.
        /// </summary>
        public void UpdateDate(Employment empt,DbConnect dbconn)
        {
            // Updates one row by ID: effective date, both confirmation dates, status and the
            // last-update stamp.
            string sqlStatement = @"UPDATE EMPLOYMT
  SET [EFFECTIVE_DATE] = @EFFECTIVE_DATE,[CONFIRM_ON_DATE]=@CONFIRM_ON_DATE,CONFIRM_DUE_DATE=@CONFIRM_DUE_DATE,EMPLOYMENT_STATUS=@EMPLOYMENT_STATUS,LASTUPDATEDATE=@LASTUPDATEDATE
   WHERE  ID = @ID";

            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // LASTUPDATEDATE is DateTime.Now, the local clock of the machine running this code;
            // empt.LastUpdateDate is ignored. Effective_Date is passed as is.
            param = new Dictionary<string, object> {
			  {dbconn.ParamSyntax+"EFFECTIVE_DATE",empt.Effective_Date},	
			  {dbconn.ParamSyntax+"EMPLOYMENT_STATUS",empt.Employment_status},	
			  {dbconn.ParamSyntax+"LASTUPDATEDATE",DateTime.Now},
			  {dbconn.ParamSyntax+"ID",empt.ID}             
	        };

            // Both confirmation dates follow the MinValue-to-NULL rule.
            if (empt.Confirm_on_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", empt.Confirm_on_date); }

            if (empt.Confirm_due_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", empt.Confirm_due_date); }

            try
            {
                // An unknown ID updates nothing and is not reported as an error.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception s) { throw s; }
            finally { param = null; }
        }

        /// <summary>
        /// Method UpdateEmployeeDate to update Concirmation on due and Confirmation on date
        /// using Employee object for Audit Trail process.
        /// </summary>
        public void UpdateEmployeeDate(Employment empt,DbConnect dbconn)
        {
            // Targets the EMPLOYEE table, not EMPLOYMT, and reads the dates from empt.Employee, so
            // the Employment object's own confirmation dates are not used.
            string sqlStatement = @"UPDATE EMPLOYEE
 SET 
  [CONFIRM_ON_DATE] = @CONFIRM_ON_DATE,
  [CONFIRM_DUE_DATE] = @CONFIRM_DUE_DATE
   WHERE  [EMP_NO] = @EMP_NO ";

            // Rewrites the placeholders to the provider prefix.
            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
			  {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No}             
	        };

            // A MinValue employee date clears the EMPLOYEE column to NULL.
            if (empt.Employee.Confirm_on_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_ON_DATE", empt.Employee.Confirm_on_date); }

            if (empt.Employee.Confirm_due_date == DateTime.MinValue)
            { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", DBNull.Value); }
            else { param.Add(dbconn.ParamSyntax+"CONFIRM_DUE_DATE", empt.Employee.Confirm_due_date); }

            try
            {
                // ErrMsg is checked after the update and rethrown as an exception when set.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception s) { throw s; }
            finally { param = null; }
        }

        /// <summary>
        ///  Method UpdateTenureService update Tenure Service List.
        ///  </summary>
        public void UpdateTenureService(string EmpNo, string ClassificationCode, DateTime EffectiveDate,DbConnect dbconn)
        {
            // Reused for both the lookup and the final update call, which is why FillTable takes
            // it by ref.
            DataTable _dtbl = new DataTable();
            // Looks for the employee's row with exactly the given effective date; it selects
            // TENURE_SERV and ID but not EFFECTIVE_DATE.
            string _queryStatement = "SELECT TOP 1 TENURE_SERV,ID FROM EMPLOYMT WHERE EMP_NO=@EMPNO AND EFFECTIVE_DATE=@EFFECTIVE_DATE ORDER BY EFFECTIVE_DATE DESC, ID DESC";

            param = new Dictionary<string, object> {
			  {dbconn.ParamSyntax+"EMPNO",EmpNo}              
	        };

            // A MinValue EffectiveDate is bound as NULL; under SQL Server's default null handling
            // EFFECTIVE_DATE = NULL matches no row, so that case always reaches the fallback
            // lookup below.
            if (EffectiveDate == DateTime.MinValue)
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", EffectiveDate);

            try
            {
                // Fills _dtbl with at most one row because of TOP 1.
                dbconn.FillTable(_queryStatement,dbconn.dbTrans, ref _dtbl, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
                // When no row has that exact date, the fallback takes the employee's latest row
                // instead.
                if ((_dtbl == null) || (_dtbl.Rows.Count == 0))
                {
                    SQLDAL _sqlDAL = new SQLDAL();
                    // A null EmpNo becomes an empty string, and each single quote becomes four
                    // quotes before the value is embedded in filter text, so "A'1" turns into
                    // "A''''1".
                    string _safeEmpNo = (EmpNo ?? "").Replace("'", "''''");
                    // The employee filter is passed as literal text built from EmpNo, with the
                    // value enclosed in doubled quotes, rather than as a parameter; the ordering
                    // string picks the same latest row as the other lookups.
                    _dtbl = _sqlDAL.SelectAndInsertDynamically("SELECT TOP 1 ", tablename, "EMP_NO=''" + _safeEmpNo + "''", "ORDER BY EFFECTIVE_DATE DESC, ID DESC", dbconn);
                }
                // With no row from either lookup, nothing is updated and the method returns
                // quietly.
                if ((_dtbl != null) && (_dtbl.Rows.Count > 0))
                {
                    // ID of the row that will receive the new classification code.
                    int _empId = Convert.ToInt32(_dtbl.Rows[0]["ID"]);
                    // A missing date is filled from the row found. An empty value or the text
                    // "01/01/1900" counts as no date, and the value is cut to its date part by a
                    // short-date round trip, so 2021-06-15 14:30 becomes 2021-06-15 00:00. This
                    // column is read only on the MinValue path, where the fallback row supplies
                    // it.
                    if (EffectiveDate == DateTime.MinValue)
                        EffectiveDate = (!string.IsNullOrEmpty(_dtbl.Rows[0]["EFFECTIVE_DATE"].ToString().Trim()) &&  _dtbl.Rows[0]["EFFECTIVE_DATE"].ToString() != "01/01/1900") ? Convert.ToDateTime(Convert.ToDateTime(_dtbl.Rows[0]["EFFECTIVE_DATE"]).ToShortDateString()) : DateTime.MinValue;

                    // Writes the classification code into TENURE_SERV and the resolved date into
                    // EFFECTIVE_DATE for that one ID.
                    _queryStatement = "UPDATE EMPLOYMT SET EFFECTIVE_DATE=@EFFECTIVE_DATE,TENURE_SERV=@TENURESERVICE WHERE ID=@ID";
                    param = new Dictionary<string, object> {   
                        {dbconn.ParamSyntax+"ID", _empId},
                        {dbconn.ParamSyntax+"TENURESERVICE", ClassificationCode}
                    };
                    // A date still at MinValue after the lookup is stored as NULL.
                    if (EffectiveDate == DateTime.MinValue)
                        param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value);
                    else
                        param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", EffectiveDate);

                    // The update is run through FillTable, passing the same table by ref; ErrMsg
                    // is then checked as for every other call.
                    dbconn.FillTable(_queryStatement,dbconn.dbTrans, ref _dtbl, param);
                    if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    {
                        throw new Exception(dbconn.ErrMsg.Trim());
                    }
                }
            }
            catch (Exception el) { throw el; }
            finally { param = null; }
        }

        /// <summary>
        /// Method GetWrittenAndSpokent from database
        /// with respect to EMP_NO.
        /// </summary>
        public DataTable GetWrittenAndSpokent(string EmpNo, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // Returns WRITTEN and SPOKEN for every row of the employee, one row per employment
            // record, in no set order.
            string _queryStatement = "SELECT WRITTEN,SPOKEN FROM EMPLOYMT WHERE  EMP_NO=@EMP_NO";
            _queryStatement = _queryStatement.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax+"EMP_NO",EmpNo}              
	        };
            try
            {
                // An employee with no rows yields an empty table rather than an exception.
                dbconn.FillTable(_queryStatement, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception p) { throw p; }
            finally { param = null; }

            return dt;
        }

        /// <summary>
        /// Method UpdateWrittenAndSpokent to Update details 
        /// for Audit Trail process.
        /// </summary>
        public void UpdateWrittenAndSpokent(Employment empt, DbConnect dbconn)
        {
            // Writes the same written and spoken values onto every row of the employee.
            string sqlStatement = @"UPDATE EMPLOYMT
 SET 
  [WRITTEN] = @WRITTEN,
  [SPOKEN] = @SPOKEN
   WHERE  [EMP_NO] = @EMP_NO ";

            sqlStatement = sqlStatement.Replace("@", dbconn.ParamSyntax);

            // Key order does not matter; each key matches its placeholder by name once ParamSyntax
            // is prefixed.
            param = new Dictionary<string, object> {
			  {dbconn.ParamSyntax+"EMP_NO",empt.Employee.No},
			  {dbconn.ParamSyntax+"SPOKEN",empt.LangaugeSpoken},
			  {dbconn.ParamSyntax+"WRITTEN",empt.LanguageWritten}
	        };

            try
            {
                // Runs inside the caller's transaction, and ErrMsg decides whether the method
                // throws.
                dbconn.ExecuteNonQuery(sqlStatement, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception i) { throw i; }
            finally { param = null; }
        }
        #endregion
    }
}
