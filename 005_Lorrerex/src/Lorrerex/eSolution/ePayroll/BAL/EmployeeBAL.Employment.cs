/*
 * Reads, writes and audits an employee's employment records for the partial EmployeeBAL class,
 * using the shared connection field zo. Each public method opens its own connection and
 * transaction only when zo is null. Only in that case does it commit, roll back where it does so,
 * and close. When zo is already set, it works inside the caller's transaction and leaves the
 * commit to the caller. SaveEmployment and DeleteEmploymentByID call the audit methods while zo is
 * in use, so InsertAuditEmployment, UpdateAuditEmployment and DeleteAuditEmployment write into the
 * same transaction as the data change. LoadEmploymentLatestAndInsertResignRecord builds a
 * follow-up record from the latest stored one, and GetRetirementDate adds the retirement age to
 * the stored date of birth.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

using Lorrerex.DbUtil;
using Lorrerex.Misc;
using System.ServiceModel;

using EpayrollServiceLibrary;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Returns one Employment for each row the reader yields. An employee with no rows gets an
        /// empty list, never null. Each column is copied only when it is not DBNull, so a null
        /// column leaves whatever value a fresh Employment starts with.
        /// </summary>
        public List<Employment> LoadAllEmployment(Employee employee, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmploymentDAL dal = new EmploymentDAL();

            List<Employment> li = new List<Employment>();
            Employment obj = new Employment();
            IDataReader reader = null;

            bool bInitSelfConn = false;

            try
            {
                if (zo == null)
                {
                    bInitSelfConn = true;
                    OpenDB(dbToken);
                    this.zo.TransBegin();
                }

                // The DAL is given employee.Employment rather than the Employee, so that nested
                // object carries whatever key the query uses.
                reader = dal.LoadEmploymentByEmpNo(employee.Employment, zo);


                while (reader.Read())
                {
                    // A new object for each row. Reusing the one created before the loop would
                    // make every list entry the same instance, holding the last row.
                    obj = new Employment();

                    // These casts unbox directly, so ID must come back as an int column. A column
                    // of another numeric type throws InvalidCastException here instead of being
                    // converted.
                    if (!(reader["ID"] == DBNull.Value))
                    { obj.ID = (int)reader["ID"]; }

                    if (!(reader["IC_CHECK_NO"] == DBNull.Value))
                    { obj.Ic_check_no = reader["IC_CHECK_NO"].ToString().Trim(); }

                    // RETIRE_AGE and PROBATION_PRD are unboxed as double, so those columns must be
                    // floating point; a decimal column would throw at this line.
                    if (!(reader["RETIRE_AGE"] == DBNull.Value))
                    { obj.Retire_age = (double)reader["RETIRE_AGE"]; }

                    if (!(reader["RETIRE_AGE_DATE"] == DBNull.Value))
                    { obj.Retire_age_date = (DateTime)reader["RETIRE_AGE_DATE"]; }

                    if (!(reader["PROBATION_PRD"] == DBNull.Value))
                    { obj.Probation_prd = (double)reader["PROBATION_PRD"]; }

                    if (!(reader["EFFECTIVE_DATE"] == DBNull.Value))
                    { obj.Effective_Date = (DateTime)reader["EFFECTIVE_DATE"]; }

                    if (!(reader["SUBTOCCP"] == DBNull.Value))
                    { obj.Subtoccp = reader["SUBTOCCP"].ToString().Trim(); }

                    if (!(reader["SERVICE_GRADE"] == DBNull.Value))
                    { obj.Service_grade = reader["SERVICE_GRADE"].ToString().Trim(); }

                    if (!(reader["UNIT"] == DBNull.Value))
                    { obj.Unit = reader["UNIT"].ToString().Trim(); }

                    if (!(reader["CURR_CODE"] == DBNull.Value))
                    { obj.Curr_code = reader["CURR_CODE"].ToString().Trim(); }

                    if (!(reader["DEMERIT_INDICATOR"] == DBNull.Value))
                    { obj.Demerit_indicator = reader["DEMERIT_INDICATOR"].ToString().Trim(); }

                    if (!(reader["EMPLOYMENT_STATUS"] == DBNull.Value))
                    { obj.Employment_status = reader["EMPLOYMENT_STATUS"].ToString().Trim(); }


                    // DOB, PAY_TYPE, NOTICE_PRD and NOTICE_BY are written into the nested Employee
                    // and its PayType. A new Employment must therefore already hold those objects,
                    // or these lines throw NullReferenceException.
                    if (!(reader["DOB"] == DBNull.Value))
                    {
                        obj.Employee.DateOfBirth = (DateTime)reader["DOB"];
                    }

                    if (!(reader["HIRED_DATE"] == DBNull.Value))
                    {
                        obj.Hired_date = (DateTime)reader["HIRED_DATE"];
                    }

                    if (!(reader["CONFIRM_DUE_DATE"] == DBNull.Value))
                    {
                        obj.Confirm_due_date = (DateTime)reader["CONFIRM_DUE_DATE"];
                    }

                    if (!(reader["CONFIRM_ON_DATE"] == DBNull.Value))
                    {
                        obj.Confirm_on_date = (DateTime)reader["CONFIRM_ON_DATE"];
                    }

                    if (!(reader["REAPPOINT_DATE"] == DBNull.Value))
                    {
                        obj.Reappoint_date = (DateTime)reader["REAPPOINT_DATE"];
                    }

                    if (!(reader["REEMPLOY_DATE"] == DBNull.Value))
                    {
                        obj.Reemploy_date = (DateTime)reader["REEMPLOY_DATE"];
                    }

                    if (!(reader["RESTRAINT"] == DBNull.Value))
                    {
                        obj.Restraint = reader["RESTRAINT"].ToString().Trim();
                    }

                    if (!(reader["NSS_STATUS"] == DBNull.Value))
                    {
                        obj.Nss_status = reader["NSS_STATUS"].ToString().Trim();
                    }

                    if (!(reader["TENURE_SERV"] == DBNull.Value))
                    {
                        obj.Tenure_serv = reader["TENURE_SERV"].ToString().Trim();
                    }

                    if (!(reader["EXPIRY_DATE"] == DBNull.Value))
                    {
                        obj.Expiry_date = (DateTime)reader["EXPIRY_DATE"];
                    }

                    // These four string columns are cast instead of converted and are not trimmed,
                    // unlike the ToString().Trim() columns above. Any padding stored in the
                    // database stays in the value.
                    if (!(reader["FESTIVAL_ADVANCE"] == DBNull.Value))
                    {
                        obj.Festival_advance = (string)reader["FESTIVAL_ADVANCE"];
                    }

                    if (!(reader["PAY_TYPE"] == DBNull.Value))
                    {
                        obj.Employee.PayType.Code = (string)reader["PAY_TYPE"];
                    }

                    if (!(reader["WORKING_EXPERIENCE"] == DBNull.Value))
                    {
                        obj.Working_Experience = (string)reader["WORKING_EXPERIENCE"];
                    }

                    if (!(reader["SHIFT_WORKER"] == DBNull.Value))
                    {
                        obj.Shift_worker = (string)reader["SHIFT_WORKER"];
                    }
                    
                    if (!(reader["NOTICE_PRD"] == DBNull.Value)) { obj.Employee.Notice_period = reader["NOTICE_PRD"].ToString().Trim(); }
                    if (!(reader["NOTICE_BY"] == DBNull.Value)) { obj.Employee.Notice_by = reader["NOTICE_BY"].ToString().Trim(); }

                    li.Add(obj);
                }

                // Commits only a transaction this method began itself; the work in it is reads
                // only.
                if (bInitSelfConn)
                {
                    this.zo.TransCommit();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                // The reader is closed on every exit, including a failed read, before a
                // self-opened connection is closed.
                if (reader != null)
                {
                    reader.Close();
                }

                if (bInitSelfConn)
                {
                    CloseDB();
                }

                dal = null;
            }

            return li;
        }

        /// <summary>
        /// Deletes the employee's employment record, updates the employee row to match, writes a
        /// DELETE audit and, when Customize_Company is "CHEERS", recalculates the matrix allowance.
        /// All of these share one transaction, which is rolled back on failure only when this
        /// method opened it.
        /// </summary>
        public void DeleteEmploymentByID(Lorrerex.eSolution.ePayroll.BO.Employee empobj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmploymentDAL dal = new EmploymentDAL();
            EmployeeDAL empdal = new EmployeeDAL();

            bool bInitSelfConn = false;
            
            try
            {
                if (zo == null)
                {
                    bInitSelfConn = true;
                    OpenDB(dbToken);
                    this.zo.TransBegin();
                }
                DataTable datatemp = new DataTable();
                if(accesstoken.Customize_Company == "RES")
                {
                    datatemp = GetDataforAuditCheckingForKnow(empobj.No, "EMPLOYMENT", zo);
                }
                // The delete takes the nested Employment object, while the employee update and
                // audit take the employee. The audit runs after both data changes, so it is
                // written only when they succeed.
                dal.DeleteByID(empobj.Employment, zo);
                
                empdal.UpdateEmployeeByEmploymentDelete(empobj.No, zo);

                // Add code to insert Audit
                DeleteAuditEmployment(empobj, accesstoken, dbToken);


                // The allowance is recomputed from the tenure and pay type still held on the
                // incoming object, not from the database. An empty pay type code or tenure skips
                // it. AllowanceBAL is handed this zo, so it runs on the same connection and
                // transaction.
                if (accesstoken.Customize_Company == "CHEERS")
                {
                    if(empobj.PayType.Code != string.Empty && empobj.Employment.Tenure_serv != string.Empty)
                    {
                        AllowanceBAL albal0 = new AllowanceBAL(zo);
                        albal0.ProcessMatrixAllowance(empobj.Employment.Tenure_serv, empobj.PayType.Code, empobj.No, empobj.Period.Value, empobj.Cycle.Code, accesstoken.User.UserID, zo, false);
                    }
                }
                if (bInitSelfConn)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception err)
            {
                if (bInitSelfConn)
                {
                    zo.TransRollback();
                }
                throw err;
            }
            finally
            {
                dal = null;
                if (bInitSelfConn)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Adds the follow-up employment record after a termination, resignation, rejoin or
        /// reinstate. It is based on the latest existing record, with client-specific rules for TPL
        /// and LORREVEX.
        /// </summary>
        public void LoadEmploymentLatestAndInsertResignRecord(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmploymentDAL dal = new EmploymentDAL();
            PayPara1DAL dal1 = new PayPara1DAL();


            DataTable dt = new DataTable();
            DataTable dt1 = new DataTable();
            // obj0 is the record that will be written. It starts from the employee and is then
            // filled from the latest stored row and from obj.
            Employment obj0 = new Employment(obj);

            Profile obj1 = new Profile();
            
            bool bInitSelfConn = false;
            string newStatus = string.Empty;

            try
            {
                if (zo == null)
                {
                    bInitSelfConn = true;
                    OpenDB(dbToken);
                    this.zo.TransBegin();
                }
                // Only the first row is used, so the DAL's ordering by effective date and ID
                // decides which record counts as the latest. With no row, nothing below runs and
                // no record is written.
                dt = dal.LoadLatestRecordByEmpNoOrderByEffDateAndID(obj0, zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // The latest status is upper-cased and trimmed before the comparisons below,
                    // so stored case and padding make no difference.
                    newStatus = dt.Rows[0]["EMPLOYMENT_STATUS"].ToString().ToUpper().Trim();

                    obj0.Employee.No = obj.No;

                    // The effective date starts as the termination date. The rejoin and reinstate
                    // paths below replace it with the progression date.
                    obj0.Effective_Date = obj.TerminationDate;
                    obj0.Ic_check_no = dt.Rows[0]["IC_CHECK_NO"].ToString();


                    // For "TPL", the confirm-on date is taken from the latest active record before
                    // the branches below, so both the effective-date update and the insert carry
                    // it. A DBNull confirm date becomes default(DateTime).
                    if (obj.Esetup0.Customize_Company == "TPL")
                    {
                        DataTable dt2;
                        dt2 = dal.GetLatestActiveConfirmOnDate(obj0, zo);
                        if (dt2 != null && dt2.Rows.Count > 0)
                        {
                            obj0.Confirm_on_date = dt2.Rows[0]["CONFIRM_ON_DATE"] == DBNull.Value ? default(DateTime) :  Convert.ToDateTime(dt2.Rows[0]["CONFIRM_ON_DATE"]);
                        }
                        dt2.Dispose();
                    }

                    if (obj.Isresigned)
                    {
                        // When the latest record already has status RE, RD or TD, no new record is
                        // inserted. The existing one keeps that status and only has its effective
                        // date moved (for "TPL", its confirm-on date too), and the method returns.
                        if (newStatus == "RE" || newStatus == "RD" || newStatus == "TD")
                        {
                            // The switch on a bool works as an if. Only a positive AutoID triggers
                            // the update; zero or less writes nothing but still commits a
                            // self-opened transaction.
                            switch (obj.AutoID > 0)
                            {
                                case true:

                                    if (obj.Esetup0.Customize_Company == "TPL")
                                    {
                                        obj0.Employment_status = newStatus;
                                        dal.UpdateEffectiveDateAndConfirmOnDate(obj0, zo);
                                    }
                                    else
                                    {
                                        obj0.Employment_status = newStatus;
                                        dal.UpdateEffectiveDate(obj0, zo);
                                    }

                                    break;
                            }

                            if (bInitSelfConn)
                            {
                                zo.TransCommit();
                            }

                            dt = new DataTable();

                            return;
                        }
                    }
                    else
                    {
                        // For a non-resignation, a latest status of REJOIN or REHIRED ends the
                        // method at once, without writing anything.
                        if (newStatus == "REJOIN" || newStatus == "REHIRED")
                        {
                            dt = new DataTable();
                            return;
                        }
                    }
                    // LORREVEX reinstate and rejoin always produce an AC record marked with Ic_check_no
                    // "M" and effective on the progression date. The confirm due date starts
                    // cleared, so a reinstate with no prior confirm due date carries none.
                    if (obj.Esetup0.Customize_Company == "LORREVEX" && (obj.Employment.Employment_status == "REINSTATE" || obj.Employment.Employment_status == "REJOIN"))
                    {
                        obj0.Confirm_due_date = default(DateTime);

                        if (obj.Employment.Employment_status == "REINSTATE")
                        {
                            // A reinstate copies the confirm-on date, probation period and confirm
                            // due date from the latest active record. A DBNull confirm-on date
                            // becomes default(DateTime), and a DBNull probation becomes 0.
                            DataTable dtTRG = dal.GetLatestActiveConfirmOnDate(obj0, zo);

                            if (dtTRG != null && dtTRG.Rows.Count > 0)
                            {
                                obj0.Confirm_on_date = dtTRG.Rows[0]["CONFIRM_ON_DATE"] == DBNull.Value ? default(DateTime) : Convert.ToDateTime(dtTRG.Rows[0]["CONFIRM_ON_DATE"]);
                                // The probation goes through Convert.ToInt32, which rounds to the
                                // nearest integer with halves going to even. A stored 2.5 becomes
                                // 2, and 3.5 becomes 4.
                                obj0.Probation_prd = (double)(dtTRG.Rows[0]["PROBATION_PRD"] != DBNull.Value ? Convert.ToInt32(dtTRG.Rows[0]["PROBATION_PRD"]) : 0);
                                if (!(dtTRG.Rows[0]["CONFIRM_DUE_DATE"] == DBNull.Value))
                                {
                                    // Empty text and the sentinel date text both give
                                    // default(DateTime); any other value is parsed. The sentinel
                                    // test compares the value's ToString() text, so it matches
                                    // only when the column prints in exactly that form under the
                                    // current culture.
                                    obj0.Confirm_due_date = dtTRG.Rows[0]["CONFIRM_DUE_DATE"].ToString().Trim() != string.Empty ? (dtTRG.Rows[0]["CONFIRM_DUE_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dtTRG.Rows[0]["CONFIRM_DUE_DATE"]) : default(DateTime)) : default(DateTime);
                                }
                            }
                        }

                        if (obj.Employment.Employment_status == "REJOIN")
                        {

                            // A rejoin's probation length in months comes from the pay profile
                            // coded DEFAULT. A missing row or an empty value gives 0 months.
                            obj1.Code = "DEFAULT";
                            dt1 = dal1.LoadByProfileCode(obj1, zo);
                            int prob_period = 0;
                            if (dt1 != null && dt1.Rows.Count > 0)
                                prob_period = dt1.Rows[0]["PROBATION_PRD"].ToString().Trim() == string.Empty ? 0 : Convert.ToInt32(dt1.Rows[0]["PROBATION_PRD"]);

                            // Example: a 3-month probation puts the confirm-on date three calendar
                            // months after the progression date and the confirm due date one day
                            // before it. AddMonths clamps to the last day of the month, so a
                            // progression on the 31st lands on the 30th of a 30-day month. With 0
                            // months, confirm-on equals the progression date.
                            obj0.Confirm_on_date = obj.Progression.ProgressionDate.AddMonths(prob_period);
                            obj0.Confirm_due_date = obj0.Confirm_on_date.AddDays(-1);
                            obj0.Probation_prd = (double)prob_period;
                        }

                        // ResignCreationDate is stamped here and later becomes the LastUpdateDate
                        // of the inserted record.
                        obj0.Employment_status = "AC";
                        obj.ResignCreationDate = DateTime.Now;
                        obj0.Effective_Date = obj.Progression.ProgressionDate;
                        obj0.Ic_check_no = "M";
                    }
                    else
                    {
                        // Outside the LORREVEX reinstate and rejoin case, the new record keeps AC
                        // only when the incoming status is AC. Any other incoming status is
                        // written as RE.
                        if (obj.Employment.Employment_status == "AC")
                            obj0.Employment_status = "AC";
                        else
                            obj0.Employment_status = "RE";

                        // A progression code of REJOIN or REHIRED (trimmed, any case) overrides
                        // that status with AC. It also applies the same DEFAULT-profile probation
                        // dates, progression effective date and "M" marker as the rejoin branch
                        // above.
                        if (obj.Progression.Code.Trim().ToUpper() == "REJOIN" || obj.Progression.Code.Trim().ToUpper() == "REHIRED")
                        {
                            obj1.Code = "DEFAULT";
                            dt1 = dal1.LoadByProfileCode(obj1, zo);
                            int prob_period = 0;
                            if (dt1 != null && dt1.Rows.Count > 0)
                                prob_period = dt1.Rows[0]["PROBATION_PRD"].ToString().Trim() == string.Empty ? 0 : Convert.ToInt32(dt1.Rows[0]["PROBATION_PRD"]);

                            obj0.Confirm_on_date = obj.Progression.ProgressionDate.AddMonths(prob_period);
                            obj0.Confirm_due_date = obj0.Confirm_on_date.AddDays(-1);
                            obj0.Probation_prd = (double)prob_period;

                            obj0.Employment_status = "AC";
                            obj.ResignCreationDate = DateTime.Now;
                            obj0.Effective_Date = obj.Progression.ProgressionDate;
                            obj0.Ic_check_no = "M";
                        }
                    }


                    // The derived confirm dates and probation are copied back onto obj so the
                    // caller sees them. The probation is rounded to an int by Convert.ToInt32, so
                    // 2.5 gives 2.
                    obj.Confirm_due_date = obj0.Confirm_due_date;
                    obj.Confirm_on_date = obj0.Confirm_on_date;
                    obj.Probation_period = Convert.ToInt32(obj0.Probation_prd);

                    // The remaining job and pay fields are carried over from the latest stored row
                    // as text. A DBNull column becomes an empty string through ToString().
                    obj0.Subtoccp = dt.Rows[0]["SUBTOCCP"].ToString();
                    obj0.Joblevel = dt.Rows[0]["JOBLEVEL"].ToString();
                    obj0.Service_grade = dt.Rows[0]["SERVICE_GRADE"].ToString();
                    obj0.Curr_code = dt.Rows[0]["CURR_CODE"].ToString();
                    obj0.Unit = dt.Rows[0]["UNIT"].ToString();
                    obj0.Nss_status = dt.Rows[0]["NSS_STATUS"].ToString();
                    obj0.Restraint = dt.Rows[0]["RESTRAINT"].ToString();
                    //tenure serv
                    obj0.Tenure_serv = dt.Rows[0]["TENURE_SERV"].ToString();
                    obj0.Isdelete = "0";
                    obj0.Shift_worker = dt.Rows[0]["SHIFT_WORKER"].ToString();
                    obj0.Festival_advance = dt.Rows[0]["FESTIVAL_ADVANCE"].ToString();
                    obj0.FcurrCode.Value = dt.Rows[0]["FCURR_CODE"].ToString();

                    obj0.Demerit_indicator = dt.Rows[0]["DEMERIT_INDICATOR"].ToString();
                    
                    


                    // LastUpdateDate takes obj.ResignCreationDate. This method sets that only on
                    // the rejoin and reinstate paths; otherwise the value arrives with obj.
                    obj0.LastUpdateDate = obj.ResignCreationDate;

                    // The three optional dates follow the same rule as the confirm due date above.
                    // DBNull leaves obj0's value unchanged, empty or sentinel text gives
                    // default(DateTime), and any other text is parsed.
                    if (!(dt.Rows[0]["REAPPOINT_DATE"] == DBNull.Value))
                    {
                        obj0.Reappoint_date = dt.Rows[0]["REAPPOINT_DATE"].ToString().Trim() != string.Empty ? (dt.Rows[0]["REAPPOINT_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dt.Rows[0]["REAPPOINT_DATE"]) : default(DateTime)) : default(DateTime);
                    }

                    if (!(dt.Rows[0]["REEMPLOY_DATE"] == DBNull.Value))
                    {
                        obj0.Reemploy_date = dt.Rows[0]["REEMPLOY_DATE"].ToString().Trim() != string.Empty ? (dt.Rows[0]["REEMPLOY_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dt.Rows[0]["REEMPLOY_DATE"]) : default(DateTime)) : default(DateTime);
                    }

                    if (!(dt.Rows[0]["EXPIRY_DATE"] == DBNull.Value))
                    {
                        obj0.Expiry_date = dt.Rows[0]["EXPIRY_DATE"].ToString().Trim() != string.Empty ? (dt.Rows[0]["EXPIRY_DATE"].ToString() != "01/01/1900" ? Convert.ToDateTime(dt.Rows[0]["EXPIRY_DATE"]) : default(DateTime)) : default(DateTime);
                    }

                    // The single insert happens here, after every field is set. It is committed
                    // here only when this method opened the transaction.
                    dal.InsertEmploymentFromTermination(obj0, zo);


                    if (bInitSelfConn)
                    {
                        zo.TransCommit();
                    }
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (bInitSelfConn)
                {
                    CloseDB();
                }

                dal = null;
            }

        }

        /// <summary>
        /// Writes one INSERT audit row holding the new record's employment status as its new value;
        /// no old value is set.
        /// </summary>
        public void InsertAuditEmployment(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            bool bInitSelfConn = false;

            try
            {
                if (zo == null)
                {
                    bInitSelfConn = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt; this.zo.TransBegin();
                }
                // The token's encryption mode is applied on every path, so a connection supplied
                // by the caller gets it too.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL dal0 = new AuditDAL();
                Audit obj0 = new Audit();

                int tranid = 0;
                {
                   
                   
                    // Only LORREVEX opens an audit header first. Its returned ID groups the entry;
                    // other clients leave TransID unset.
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        AuditMainHeader Auditobj = new AuditMainHeader();
                        Auditobj.EMP_NO = obj.No;
                        Auditobj.STATUS = 'P';
                        Auditobj.REMARKS = "Create New Employment";
                        dal0.UpdateAndReturnID(Auditobj, ref tranid, zo);
                        obj0.TransID = tranid;
                    }

                    obj0.NewValue = obj.Employment.Employment_status;
                    obj0.Operation = "INSERT";
                    obj0.Description = "Employment";
                    obj0.TranStamp = DateTime.Now;
                    obj0.User.UserID = accesstoken.User.UserID;

                    // Empno is read from obj.Employment.Employee.No, which SaveEmployment copies
                    // from obj.No before calling here. Period and cycle come from the Employee
                    // itself.
                    obj0.Empno = obj.Employment.Employee.No;
                    obj0.Period.Value = obj.Period.Value;
                    obj0.Cycle.Code = obj.Cycle.Code;
                    obj0.TableName = "EMPLOYMT";
                    obj0.FieldName = "EMPLOYMENT_STATUS";
                    dal0.InsertWithEmpNo(obj0, zo, false);
                }

                if (bInitSelfConn)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception err)
            {
                if (bInitSelfConn)
                {
                    zo.TransRollback();
                }

                throw err;
            }
            finally
            {
                if (bInitSelfConn)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes one UPDATE audit row, with old and new text, for each listed Employment property
        /// whose value differs between obj and oldobj. When nothing differs, or obj is null,
        /// nothing is written. Only the two in-memory objects are compared; the database is not
        /// read.
        /// </summary>
        public void UpdateAuditEmployment(Employment obj, Employment oldobj, AccessToken accesstoken, DbToken dbToken)
        {
            // Entries are matched case-insensitively against obj's property names. The upper-cased
            // entry becomes the audit FieldName, so "Tenure_serv" is stored as TENURE_SERV. A
            // dotted entry would address a property of a nested object, but every entry in this
            // list is a plain name.
            List<string> fieldlist = new List<string>();
            fieldlist.Add("Employment_status");
            fieldlist.Add("Subtoccp");
            fieldlist.Add("Service_grade");
            fieldlist.Add("Unit");
            fieldlist.Add("Curr_code");
            fieldlist.Add("Tenure_serv");
            fieldlist.Add("Restraint");
            fieldlist.Add("Probation_prd");
            fieldlist.Add("Nss_status");
            fieldlist.Add("Ic_check_no");
            fieldlist.Add("Demerit_indicator");

            fieldlist.Add("Reappoint_date");//rejoined date
            fieldlist.Add("Reemploy_date");
            fieldlist.Add("Expiry_date");
            fieldlist.Add("Effective_Date");
            fieldlist.Add("Confirm_due_date");
            fieldlist.Add("Confirm_on_date");

            bool bInitSelfConn = false;

            try
            {
                if (zo == null)
                {
                    bInitSelfConn = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt; this.zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL dal0 = new AuditDAL();
                Audit obj0 = new Audit();

                int tranid = 0;

                if (obj != null)
                {
                    Type type = obj.GetType();
                    PropertyInfo[] properties = type.GetProperties();
                    object value = null;
                    object value0 = null;
                    // Each listed field is checked against every property. For a property that
                    // does not match, both values stay null, become "", compare equal and produce
                    // no row. Only the matching property can add an audit row.
                    for (int i = 0; i < fieldlist.Count; i++)
                    {
                        for (int j = 0; j < properties.Length; j++)
                        {
                            value = null;
                            value0 = null;

                            if (fieldlist[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (fieldlist[i].ToString().Trim().ToUpper().Split('.')[0] == properties[j].Name.Trim().ToUpper())
                                {
                                    if (properties[j].GetType().IsClass)
                                    {
                                        Type type0 = properties[j].PropertyType;
                                        PropertyInfo[] properties0 = type0.GetProperties();
                                        for (int k = 0; k < properties0.Length; k++)
                                        {
                                            if (fieldlist[i].ToString().Trim().ToUpper().Split('.')[1] == properties0[k].Name.Trim().ToUpper())
                                            {
                                                value = properties0[k].GetValue(properties[j].GetValue(obj, null), null);

                                                Type oldType = oldobj.GetType();
                                                PropertyInfo[] oldProperties = oldType.GetProperties();
                                                Type oldValue0 = oldProperties[j].PropertyType;
                                                PropertyInfo[] oldProperties0 = oldValue0.GetProperties();
                                                value0 = oldProperties0[k].GetValue(oldProperties[j].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        value = properties[j].GetValue(obj, null);

                                        Type type0 = oldobj.GetType();
                                        PropertyInfo[] properties0 = type0.GetProperties();
                                        value0 = properties0[j].GetValue(oldobj, null);

                                    }
                                }
                            }
                            else
                            {
                                if (fieldlist[i].ToString().Trim().ToUpper() == properties[j].Name.Trim().ToUpper())
                                {
                                    value = properties[j].GetValue(obj, null);
                                    // The old value is read by the same property index j from
                                    // oldobj's type. So oldobj must be non-null and of the same
                                    // runtime type as obj for that index to name the same
                                    // property.
                                    value0 = oldobj.GetType().GetProperties()[j].GetValue(oldobj, null);
                                }
                            }
                            if (value == null)
                                value = "";
                            if (value0 == null)
                                value0 = "";
                            // Values are compared as strings with culture-sensitive CompareTo.
                            // Dates are compared in their full ToString() form, including the time
                            // of day, before being reformatted for storage below.
                            if (value.ToString().CompareTo(value0.ToString()) != 0) // have changes
                            {
                                // For LORREVEX, one audit header is created on the first detected
                                // change, and all later rows share its tranid.
                                if (accesstoken.Customize_Company == "LORREVEX" && tranid == 0)
                                {
                                    AuditMainHeader Auditobj = new AuditMainHeader();
                                    Auditobj.EMP_NO = obj.Employee.No;
                                    Auditobj.STATUS = 'P';
                                    dal0.UpdateAndReturnID(Auditobj, ref tranid, zo);
                                }
                                obj0 = new Audit();
                                // Only plain DateTime properties are reformatted. A date is stored
                                // as dd/MM/yyyy text, and default(DateTime) is stored as "".
                                // Clearing a date therefore records an empty new value, and
                                // setting one records an empty old value.
                                if (properties[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    DateTime dt;
                                    if (value != null)
                                    {
                                        DateTime dt0 = Convert.ToDateTime(value);
                                        if (dt0 != default(DateTime))
                                        {
                                            dt = Convert.ToDateTime(value);
                                            value = dt.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            value = "";
                                        }
                                    }
                                    if (value0 != null)
                                    {
                                        DateTime dt0 = Convert.ToDateTime(value0);
                                        if (dt0 != default(DateTime))
                                        {
                                            dt = Convert.ToDateTime(value0);
                                            value0 = dt.ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            value0 = "";
                                        }
                                    }

                                }
                                obj0.Empno = obj.Employee.No;
                                obj0.NewValue = value.ToString().Trim();
                                obj0.OldValue = value0.ToString().Trim();
                                obj0.Operation = "UPDATE";
                                obj0.Description = "Employment";
                                obj0.TranStamp = System.DateTime.Now;
                                obj0.User.UserID = accesstoken.User.UserID;
                                // Period and cycle come from obj.Employee, so obj must carry a
                                // populated Employee.
                                obj0.Period.Value = obj.Employee.Period.Value;
                                obj0.Cycle.Code = obj.Employee.Cycle.Code;
                                // Outside LORREVEX, tranid stays 0, so those rows carry TransID 0.
                                obj0.TransID = tranid;

                                obj0.TableName = "EMPLOYMT";

                                if (fieldlist[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    obj0.FieldName = fieldlist[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    obj0.FieldName = fieldlist[i].ToString().Trim().ToUpper();
                                }

                                dal0.InsertWithEmpNo(obj0, zo, false);
                            }
                        }
                    }
                }

                if (bInitSelfConn)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception err)
            {
                if (bInitSelfConn)
                {
                    zo.TransRollback();
                }

                throw err;
            }
            finally
            {
                if (bInitSelfConn)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Writes one DELETE audit row whose new value is the removed record's status. Unlike the
        /// insert and update audits, it sets no period, cycle or transaction header.
        /// </summary>
        public void DeleteAuditEmployment(Employee obj, AccessToken accesstoken, DbToken dbToken)
        {
            bool bInitSelfConn = false;

            try
            {
                if (zo == null)
                {
                    bInitSelfConn = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt; this.zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL dal0 = new AuditDAL();
                Audit obj0 = new Audit();

                obj0.NewValue = obj.Employment.Employment_status;
                obj0.Operation = "DELETE";
                obj0.Description = "DELETE EMS-DETAILS";
                obj0.TranStamp = System.DateTime.Now;
                obj0.User.UserID = accesstoken.User.UserID;

                obj0.Empno = obj.Employment.Employee.No;

                obj0.FieldName = "EMPLOYMENT_STATUS";
                obj0.TableName = "EMPLOYMT";
                dal0.InsertWithEmpNo(obj0, zo, false);


                if (bInitSelfConn)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception err)
            {
                if (bInitSelfConn)
                {
                    zo.TransRollback();
                }

                throw err;
            }
            finally
            {
                if (bInitSelfConn)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Saves the employee's employment record: a record without ID is inserted, any other is updated, each with its
        /// audit (the old record is compared field by field); the employee's own employment columns follow.
        /// </summary>
        public void SaveEmployment(Employee empobj, Employment oldObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmploymentDAL dalObj = new EmploymentDAL();
            EmployeeDAL empdal = new EmployeeDAL();

            bool blnLocal = false;

            try
            {
                if (zo == null)
                {
                    blnLocal = true;
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                // The encryption mode is applied before any write, whether the connection is new
                // or the caller's.
                zo.IsEncrypt = accesstoken.IsEncrypt;
                // The record is the employee's: the employment tab sends the employee number on the employee only.
                empobj.Employment.Employee.No = empobj.No;

                // ID 0 marks a new record. The insert audit runs after the insert, and the update
                // audit runs before the update. Because the update audit compares
                // empobj.Employment with oldObj in memory, its position does not change what it
                // records.
                if (empobj.Employment.ID == 0)
                {
                    dalObj.InsertEmployment(empobj.Employment, zo);
                    this.InsertAuditEmployment(empobj, accesstoken, dbtoken);
                }
                else
                {
                    this.UpdateAuditEmployment(empobj.Employment, oldObj, accesstoken, dbtoken);
                    dalObj.UpdateEmployment(empobj.Employment, zo);
                }
                // The employee row is updated from empobj after either path, inside the same
                // transaction.
                empdal.UpdateEmployeeByEmployment(empobj, zo);

                if (blnLocal)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (blnLocal)
                {
                    CloseDB();
                }
                dalObj = null;
            }
        }

        /// <summary>
        /// The retirement date of the employee: the date of birth on record plus the retirement age in whole years;
        /// an employee with no date of birth gets an empty date.
        /// </summary>
        public DateTime GetRetirementDate(Employee empobj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empdal = new EmployeeDAL();
            DateTime retirementDate = new DateTime();

            bool blnLocal = false;

            try
            {
                // No transaction is begun here. A self-opened connection serves only the single
                // read and is closed in the finally block.
                if (zo == null)
                {
                    blnLocal = true;
                    OpenDB(dbtoken);
                }
                zo.IsEncrypt = accesstoken.IsEncrypt;

                DataTable dt = empdal.GetDOBByEmpNo(empobj, zo);
                // Example: a retirement age of 60 adds 60 years to the date of birth.
                // Convert.ToInt32 rounds a fractional age with halves to even, so 55.5 gives 56
                // and 54.5 gives 54. AddYears moves a 29 February birth date to 28 February when
                // the target year is not a leap year.
                if (dt.Rows.Count > 0 && dt.Rows[0]["DOB"] != DBNull.Value)
                    retirementDate = Convert.ToDateTime(dt.Rows[0]["DOB"]).AddYears(Convert.ToInt32(empobj.Employment.Retire_age));
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (blnLocal)
                {
                    CloseDB();
                }
                empdal = null;
            }
            return retirementDate;
        }
    }
}
