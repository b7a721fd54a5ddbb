/*
 * Runs one-off data repair and test actions against payroll tables, each wired to a button or
 * progress-bar task on the page. Most handlers follow the same pattern: OpenDB, queries through
 * the shared DbConn, then CloseDB, and the query helpers and checks below assume the connection is
 * already open. Several repairs work in two steps: a load button binds candidate rows into a grid
 * and enables a fix button, which then walks that grid's rows or data keys. Most writes build SQL
 * text with values passed through SqlEscape; the employment insert uses named parameters and the
 * calendar rows go in through SqlBulkCopy. Long runs report through EO.Web progress tasks, which
 * call UpdateProgress as rows are processed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class FixdRecordPage : EPayrollBasePage
    {
        private string strEndReason;

        /// <summary>
        /// Replaced by a fresh token in Page_Load on every request. btnFixedResignRecord_Click
        /// passes it to the employee service, and Page_Load runs before any click handler, so the
        /// token is set by then.
        /// </summary>
        AccessToken access = new AccessToken(); 

        public event EventHandler refresh;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Set on every request, postbacks included, because pbProgress_RunTask scales its
            // percentages by Maximum. A value of 100 makes each progress value a plain percentage.
            pbProgress.Maximum = 100;
            access = GetAccessToken();
            // The block stays visible only when the session's Customize_Company is exactly "TPL".
            // Any other value, including one cased differently, hides it.
            if (EPayrollSession.Customize_Company != "TPL")
            {
                divTPLCompany.Visible = false;
            }

            // On first load this only opens and closes the connection. No grid is filled until a
            // load or preview button is pressed.
            if (!Page.IsPostBack)
            {
                OpenDB();
                CloseDB();
            }
        }

        /// <summary>
        /// Runs the pay engine's report processing for the session's period, year, cycle and
        /// profile, then binds the returned DataSet straight to gvReport.
        /// </summary>
        protected void TestReportData()
        {
            AccessTokenDB accessTokenDB = new AccessTokenDB();
            // The instance created on the line above is discarded and replaced by the one from
            // GetAccessTokenDB.
            accessTokenDB = GetAccessTokenDB();

            SingaporePayEngineService.SingaporePayEngineBALClient singaporePayEngineBALClient = new SingaporePayEngineService.SingaporePayEngineBALClient();

            FilterBy filterBy = new FilterBy();
            filterBy.EmpNo = "00012007','00012015";
            filterBy.Period.Value = LoginSession.Period;
            filterBy.Period.Year = LoginSession.Year;
            filterBy.Period.sCycle = LoginSession.Cycle;
            filterBy.Code = EPayrollSession.sProfileID;
            // DbConn is passed as it stands, since this method does not open the connection
            // itself.
            System.Data.DataSet ds =  singaporePayEngineBALClient.ProcessForReport(filterBy,accessTokenDB,DbConn);
            gvReport.DataSource = ds;
            gvReport.DataBind();
        }

        [System.Web.Services.WebMethod]
        public static string GetText()
        {
            for (int i = 0; i < 10; i++)
            {
                System.Threading.Thread.Sleep(10);
            }
            return "All finished!";
        }

        /// <summary>
        /// Run task for pbProcessStatus. SplitPhtrx issues all its queries through DbConn, so the
        /// connection is opened around the call rather than inside it.
        /// </summary>
        protected void pbProcessStatus_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            OpenDB();
            SplitPhtrx(e);
            CloseDB();
        }

        /// <summary>
        /// Does the same work as pbProcessStatus_RunTask, so both bars drive the same P_HTRX split.
        /// </summary>
        protected void ProgressBar1_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            OpenDB();
            SplitPhtrx(e);
            CloseDB();
        }

        /// <summary>
        /// Fills ddlEducation with every code in category "EDU" from the code service, using a
        /// freshly fetched access token.
        /// </summary>
        protected void BindDropdownChosen()
        {
            AccessToken accessToken = GetAccessToken();
            CodeService.CodeBALClient codeBAL = new CodeService.CodeBALClient();

            Code code = new Code();
            code.Category.Code = "EDU";

            List<Code> codeList = new List<Code>();
            // The empty list created on the line above is discarded; the service result replaces
            // it.
            codeList = codeBAL.LoadAllCodeByCategory(code, accessToken);

            ddlEducation.DataSource = codeList;
            ddlEducation.DataBind();
        }

        /// <summary>
        /// Runs three statements in one transaction. Every address first loses its default flag,
        /// and then only the selected types regain it; running the reset after the other two would
        /// leave the earlier defaults set alongside the new ones.
        /// </summary>
        protected void btnFixedAddress_Click(object sender, EventArgs e)
        {
            OpenDB();

            DbConn.TransBegin();
            try
            {
                // Employees outside the IS_EA_OLD = 'F' set get their type '6' address as default,
                // and employees inside that set get their type '2' one. An employee with no
                // address of the chosen type ends with no default, and one with two such addresses
                // ends with two.
                string query = @" UPDATE Addresses SET ISDEFAULT = 'F'; 
 UPDATE ADDRESSES SET ISDEFAULT = 'T' 
 WHERE ADDRESSTYPE = '6'
 AND EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE IS_EA_OLD = 'F');
 UPDATE ADDRESSES SET ISDEFAULT = 'T' 
 WHERE ADDRESSTYPE = '2' 
 AND EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE IS_EA_OLD = 'F')";

                DbConn.ExecuteNonQuery(query, true);
                DbConn.TransCommit();
            }
            catch (Exception ex)
            {
                // Any failure rolls back all three statements, closes the connection and rethrows,
                // so the success prompt below is not shown.
                DbConn.TransRollback();
                CloseDB();
                throw ex;
            }

            // Reached only after the commit succeeds.
            MsgBox.MsgPrompt(Page, "Address updated");
            CloseDB();
        }

        /// <summary>
        /// Lists employees who have career rows with a code other than RESIGNED and whose
        /// termination date is on or after 1 January of the year chosen in ddlTeryear.
        /// btnFixedResignRecord_Click later reads EMP_NO and TERMINATION_DATE from this grid's data
        /// keys.
        /// </summary>
        protected void LoadMissingCarrer()
        {
            DataTable dtMissingCareer = new DataTable();

            try
            {
                // "01/01/" reads as 1 January whether the current culture puts the day or the
                // month first, so the parse does not depend on that order. A non-numeric selection
                // makes Convert.ToDateTime throw.
                DateTime startDate = Convert.ToDateTime("01/01/" + ddlTeryear.SelectedValue);

                // NULL and 1900-01-01 are both excluded as termination dates. GROUP BY EMP_NO
                // folds an employee's several non-RESIGNED rows into one, and the correlated
                // subquery supplies that employee's termination date. An employee who already has
                // a RESIGNED row still appears if any other row exists; IfExitPro filters such
                // employees out at fix time.
                string misQRY = @"SELECT EMP_NO,(SELECT TERMINATION_DATE FROM EMPLOYEE WHERE EMP_NO = EMP_PROS.EMP_NO)TERMINATION_DATE
 FROM EMP_PROS WHERE CODE NOT IN ('RESIGNED') 
 AND EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE WHERE (TERMINATION_DATE IS NOT NULL 
 AND TERMINATION_DATE <> '1900-01-01' AND TERMINATION_DATE >= '" + startDate.ToString("yyyy-MM-dd") + "'))GROUP BY EMP_NO ";
                bool misRES = DbConn.FillTable(misQRY, false, ref dtMissingCareer);
                // When the fill fails, the prompt shows and the grid keeps whatever it was last
                // bound to.
                if (!misRES)
                {
                    MsgBox.MsgPrompt(Page, "Error");
                    return;
                }

                gvEmpNo.DataSource = dtMissingCareer;
                gvEmpNo.DataBind();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lists EMPLOYMT rows with any status other than AC for employees terminated on or after 1
        /// January of the selected year, and looks up each row's hire date from EMPLOYEE.
        /// </summary>
        protected void LoadMissingEmployment()
        {
            DataTable dtMissingEmployment = new DataTable();

            try
            {
                DateTime startDate = Convert.ToDateTime("01/01/" + ddlTeryear.SelectedValue);
                // Here GROUP BY sits inside the subquery, so the outer select returns one row per
                // non-AC EMPLOYMT row. An employee with two non-AC rows therefore appears twice,
                // and btnFixedEmployment_Click handles that employee once per row.
                string misQRY = "SELECT EMP_NO, " +
 " (SELECT HIRED_DATE FROM EMPLOYEE WHERE EMP_NO = EMPLOYMT.EMP_NO)HIRED_DATE " +
 " FROM EMPLOYMT WHERE EMPLOYMENT_STATUS NOT IN ('AC') " +
 " AND EMP_NO IN(SELECT EMP_NO FROM EMPLOYEE  " +
 " WHERE (TERMINATION_DATE IS NOT NULL AND TERMINATION_DATE <> '1900-01-01' AND TERMINATION_DATE >='" + startDate.ToString("yyyy-MM-dd") + "') " +
 " GROUP BY EMP_NO) ";
                bool misRES = DbConn.FillTable(misQRY, false, ref dtMissingEmployment);
                if (!misRES)
                {
                    MsgBox.MsgPrompt(Page, "Error");
                    return;
                }

                gvEmpEmployment.DataSource = dtMissingEmployment;
                gvEmpEmployment.DataBind();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Walks every row that LoadMissingCarrer bound into gvEmpNo. For each employee who has no
        /// RESIGNED row yet, it asks the employee service to add one. No transaction is started
        /// here; the connection is opened so that IfExitPro can run its count.
        /// </summary>
        protected void btnFixedResignRecord_Click(object sender, EventArgs e)
        {
            Lorrerex.eSolution.ePayroll.EmployeeService.EmployeeBALClient employeeBAL = new EmployeeService.EmployeeBALClient();
            Lorrerex.eSolution.ePayroll.BO.Employee employee = new Lorrerex.eSolution.ePayroll.BO.Employee();
            OpenDB();
            try
            {
                for (int i = 0; i < gvEmpNo.Rows.Count; i++)
                {
                    employee = new Lorrerex.eSolution.ePayroll.BO.Employee();
                    employee.No = gvEmpNo.DataKeys[i].Values["EMP_NO"].ToString();
                    employee.Progression.Employee.No = employee.No;
                    employee.Progression.Code = "RESIGNED";
                    // The termination date and the resign creation date both come from the grid's
                    // TERMINATION_DATE key. Its string form is parsed back using the current
                    // culture.
                    employee.TerminationDate = Convert.ToDateTime(gvEmpNo.DataKeys[i].Values["TERMINATION_DATE"].ToString());
                    employee.ResignCreationDate = Convert.ToDateTime(gvEmpNo.DataKeys[i].Values["TERMINATION_DATE"].ToString());

                    // IfExitPro returns true only when the employee has no RESIGNED row. A failed
                    // count also returns false, so that employee is skipped and the run does not
                    // stop.
                    if (IfExitPro(employee.No))
                    {
                        // Uses the token that Page_Load stored in the access field.
                        employeeBAL.LoadCareerLatestAndInsertResignRecord(employee, access);
                    }
                }

            }
            catch (Exception ex)
            {
                CloseDB();
                throw ex;
            }

            CloseDB();
            MsgBox.MsgPrompt(Page, "Success");

        }

        /// <summary>
        /// Inserts an AC employment row for each gvEmpEmployment employee who has none, then copies
        /// job fields from that employee's TD row onto it. All rows share one transaction, so an
        /// exception anywhere rolls back every employee's insert and update.
        /// </summary>
        protected void btnFixedEmployment_Click(object sender, EventArgs e)
        {
            OpenDB();
            DbConn.TransBegin();
            Employment employment = new Employment();

            try
            {
                for (int i = 0; i < gvEmpEmployment.Rows.Count; i++)
                {
                    employment = new Employment();
                    employment.Employee.No = gvEmpEmployment.DataKeys[i].Values["EMP_NO"].ToString();
                    employment.Employment_status = "AC";
                    employment.Effective_Date = Convert.ToDateTime(gvEmpEmployment.DataKeys[i].Values["HIRED_DATE"].ToString());
                    DateTime confirmOnDate = new DateTime();
                    DateTime confirmDueDate = new DateTime();
                    DateTime startDate = employment.Effective_Date;

                    // A blank probation box is written back as "0". That value also sends
                    // UpdateTDDataToAC into its branch that copies probation and confirm dates
                    // from TD.
                    if (txtProbationPeriod.Text == string.Empty)
                        txtProbationPeriod.Text = "0";


                    int trainingPrd = ConvertUtil.ConvertObjToInt(txtProbationPeriod.Text);

                    employment.Isdelete = "0";
                    employment.Restraint = "N";
                    employment.Employment_status = "AC";
                    employment.Nss_status = "N";
                    // Ic_check_no is set to "M" only for a nonzero probation period; otherwise it
                    // keeps whatever a new Employment holds.
                    if (trainingPrd != 0)
                        employment.Ic_check_no = "M";
                    employment.FcurrCode.Value = "SGD";
                    employment.Demerit_indicator = "N";
                    employment.LastUpdateDate = DateTime.Now;
                    employment.Tenure_serv = "NONE";
                    employment.Probation_prd = trainingPrd;

                    // "M" adds the period in months; "W" and any other value count it in weeks of
                    // 7 days. The due date is always the day before the confirm-on date. Example:
                    // hired 15 January with 3 gives 15 April, due 14 April, in month mode, and 5
                    // February, due 4 February, in week mode. With a period of 0 the dates are the
                    // hire date and the day before, but InsertEmploymentData stores NULL for both.
                    if (ddlProbationBy.SelectedValue == "M")
                    {
                        confirmOnDate = Convert.ToDateTime(startDate.AddMonths(trainingPrd));
                        confirmDueDate = Convert.ToDateTime(confirmOnDate.AddDays(-1));
                    }
                    else if (ddlProbationBy.SelectedValue == "W")
                    {
                        confirmOnDate = Convert.ToDateTime(startDate.AddDays(trainingPrd * 7));
                        confirmDueDate = Convert.ToDateTime(confirmOnDate.AddDays(-1));
                    }
                    else
                    {
                        confirmOnDate = Convert.ToDateTime(startDate.AddDays(trainingPrd * 7));
                        confirmDueDate = Convert.ToDateTime(confirmOnDate.AddDays(-1));
                    }

                    employment.Confirm_due_date = confirmDueDate;
                    employment.Confirm_on_date = confirmOnDate;
                    // Overwrites the DateTime.Now value set earlier, so the stored LASTUPDATEDATE
                    // is the hire date.
                    employment.LastUpdateDate = employment.Effective_Date;

                    // IfExitAC is true when no AC row exists. After the insert below, a later grid
                    // row for the same employee is checked again by a new IfExitAC call.
                    if (IfExitAC(employment.Employee.No))
                    {
                        InsertEmploymentData(employment);
                        // The bool result is not checked, so when no TD row exists the AC row
                        // stays exactly as inserted.
                        UpdateTDDataToAC(employment);
                    }
                }

                DbConn.TransCommit();
            }
            catch (Exception ex)
            {
                DbConn.TransRollback();
                CloseDB();
                throw ex;
            }

            CloseDB();
            MsgBox.MsgPrompt(Page, "Success");
        }

        /// <summary>
        /// Returns true when the employee has no AC employment row, meaning one may be inserted. It
        /// returns false both when an AC row exists and when the count query fails, after showing
        /// an error prompt.
        /// </summary>
        protected bool IfExitAC(string EmpNo)
        {
            int Cnt = 0;
            // SqlEscape doubles single quotes, so the employee code stays inside the quoted
            // literal.
            string query = "SELECT COUNT(*) FROM EMPLOYMT WHERE EMPLOYMENT_STATUS = 'AC' AND EMP_NO= '" + SqlEscape(EmpNo) + "' ";
            bool resResult = DbConn.ExecuteScalar(query, true, ref Cnt);
            if (resResult == false)
            {
                MsgBox.MsgPrompt(Page, "Error");
                return false;
            }
            else
            {
                if (Cnt > 0)
                {
                    return false;
                }
                return true; //no record can insert
            }
        }

        /// <summary>
        /// Same contract as IfExitAC, applied to RESIGNED career rows: true means none exists and
        /// one may be added.
        /// </summary>
        protected bool IfExitPro(string EmpNo)
        {
            int Cnt = 0;

            string query = "SELECT COUNT(*) FROM EMP_PROS WHERE CODE = 'RESIGNED' AND EMP_NO= '" + SqlEscape(EmpNo) + "' ";

            bool resResult = DbConn.ExecuteScalar(query, true, ref Cnt);
            if (resResult == false)
            {
                MsgBox.MsgPrompt(Page, "Error");
                return false;
            }
            else
            {
                if (Cnt > 0)
                {
                    return false;
                }
                return true; //no record can insert
            }
        }

        /// <summary>
        /// Inserts one EMPLOYMT row using named parameters. Dates left at default(DateTime) are
        /// stored as NULL. Both confirm dates are also stored as NULL whenever the probation period
        /// is 0, whatever values they hold.
        /// </summary>
        protected void InsertEmploymentData(Employment employment)
        {
            string sql;
            Dictionary<string, object> d;

            sql = @"INSERT INTO EMPLOYMT 
        ([EMP_NO],[IS_DELETE],[RESTRAINT],[EMPLOYMENT_STATUS],
         [TENURE_SERV],[EFFECTIVE_DATE],[PROBATION_PRD],
         [CONFIRM_DUE_DATE],[CONFIRM_ON_DATE],[IC_CHECK_NO],[FCURR_CODE],
         [DEMERIT_INDICATOR],[LASTUPDATEDATE] )
  VALUES(@EMP_NO,@IS_DELETE,@RESTRAINT, @EMPLOYMENT_STATUS, 
         @TENURE_SERV,@EFFECTIVE_DATE,@PROBATION_PRD,
         @CONFIRM_DUE_DATE,@CONFIRM_ON_DATE,@IC_CHECK_NO,@FCURR_CODE,@DEMERIT_INDICATOR,@LASTUPDATEDATE)";

            d = new Dictionary<string, object>() 
                    { 
                        { "EMP_NO", employment.Employee.No }, 
                        { "IS_DELETE", employment.Isdelete },
                        { "RESTRAINT", employment.Restraint },
                        { "EMPLOYMENT_STATUS", employment.Employment_status },
                        { "TENURE_SERV", employment.Tenure_serv },  
                        { "PROBATION_PRD", employment.Probation_prd },  
                        { "IC_CHECK_NO", employment.Ic_check_no },
                        { "FCURR_CODE", employment.FcurrCode.Value },
                        { "DEMERIT_INDICATOR", employment.Demerit_indicator },
                        { "LASTUPDATEDATE", employment.LastUpdateDate }
                    };

            if (employment.Effective_Date == default(DateTime))
            {
                d.Add("EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                d.Add("EFFECTIVE_DATE", employment.Effective_Date);
            }

            if (employment.Confirm_due_date == default(DateTime) || employment.Probation_prd == 0)
            {
                d.Add("CONFIRM_DUE_DATE", DBNull.Value);
            }
            else
            {
                d.Add("CONFIRM_DUE_DATE", employment.Confirm_due_date);
            }

            if (employment.Confirm_on_date == default(DateTime) || employment.Probation_prd == 0)
            {
                d.Add("CONFIRM_ON_DATE", DBNull.Value);
            }
            else
            {
                d.Add("CONFIRM_ON_DATE", employment.Confirm_on_date);
            }

            try
            {
                DbConn.ExecuteNonQuery(sql,true, d);

                // A non-blank ErrMsg after the call is turned into an exception.
                // btnFixedEmployment_Click's catch then rolls back the whole transaction.
                if (!String.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    throw new Exception(DbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                d = null;
            }
        }
        /// <summary>
        /// This copies job fields from the employee's TD employment row onto the AC row. It reads
        /// only the first row returned, and copies nothing when there is no TD row.
        /// </summary>
        protected bool UpdateTDDataToAC(Employment obj)
        {

            DataTable dt = new DataTable();
            try
            {
                //Things Need Copy To the AC Employment
                //SHIFT_WORKER, FESTIVAL_ADVANCE, JOBLEVEL, SERVICE_GRADE, TENURE_SERV, NSS_STATUS, NS_SERVICE, 
                //WORK_PAY_MTH, WORK_CODE, LEAVE_SCM, BENEFIT_SCM, OWNERSHIP, PROBATION_PRD, EFFECTIVE_DATE, 
                //CONFIRM_DUE_DATE, CONFIRM_ON_DATE, IC_CHECK_NO, EXPIRY_DATE, REAPPOINT_DATE, REEMPLOY_DATE

                string sql = @" SELECT SHIFT_WORKER,FESTIVAL_ADVANCE,JOBLEVEL,SERVICE_GRADE,TENURE_SERV, 
 NSS_STATUS,NS_SERVICE,WORK_PAY_MTH,WORK_CODE,LEAVE_SCM,BENEFIT_SCM,[OWNERSHIP], 
 PROBATION_PRD,EFFECTIVE_DATE,CONFIRM_DUE_DATE,CONFIRM_ON_DATE,IC_CHECK_NO,[EXPIRY_DATE],REAPPOINT_DATE,REEMPLOY_DATE 
 FROM EMPLOYMT 
 WHERE EMPLOYMENT_STATUS = 'TD' AND EMP_NO= '" + SqlEscape(obj.Employee.No) + "' ";

                // When the fill fails, the prompt shows and false is returned; the AC row keeps
                // the values from the insert.
                bool resResult = DbConn.FillTable(sql, true, ref dt);
                if (resResult == false)
                {
                    MsgBox.MsgPrompt(Page, "Error");
                    return false;
                }

                if (dt.Rows.Count == 0)
                {
                    return false;
                }

                // Copies twelve text columns as quoted literals through SqlEscape. A NULL in the
                // TD row becomes '' here, because Convert.ToString of DBNull is empty. TENURE_SERV
                // from TD replaces the "NONE" that the insert wrote.
                sql = @"UPDATE EMPLOYMT SET 
 SHIFT_WORKER = '" + SqlEscape(dt.Rows[0]["SHIFT_WORKER"]) + @"',
 FESTIVAL_ADVANCE = '" + SqlEscape(dt.Rows[0]["FESTIVAL_ADVANCE"]) + @"',
 JOBLEVEL = '" + SqlEscape(dt.Rows[0]["JOBLEVEL"]) + @"',
 SERVICE_GRADE = '" + SqlEscape(dt.Rows[0]["SERVICE_GRADE"]) + @"',
 TENURE_SERV = '" + SqlEscape(dt.Rows[0]["TENURE_SERV"]) + @"',
 NSS_STATUS = '" + SqlEscape(dt.Rows[0]["NSS_STATUS"]) + @"',
 NS_SERVICE = '" + SqlEscape(dt.Rows[0]["NS_SERVICE"]) + @"',
 WORK_PAY_MTH = '" + SqlEscape(dt.Rows[0]["WORK_PAY_MTH"]) + @"',
 WORK_CODE = '" + SqlEscape(dt.Rows[0]["WORK_CODE"]) + @"',
 LEAVE_SCM = '" + SqlEscape(dt.Rows[0]["LEAVE_SCM"]) + @"',
 BENEFIT_SCM = '" + SqlEscape(dt.Rows[0]["BENEFIT_SCM"]) + @"',
 [OWNERSHIP] = '" + SqlEscape(dt.Rows[0]["OWNERSHIP"]) + @"'";

                // Concatenating DBNull.Value adds no characters, so an empty date produces
                // EXPIRY_DATE='' in the SQL text. A present date is written as yyyy/MM/dd by
                // DateFormat. The REAPPOINT_DATE and REEMPLOY_DATE blocks below follow the same
                // pattern.
                if (dt.Rows[0]["EXPIRY_DATE"].ToString() == string.Empty)
                {
                    sql += @"
 ,[EXPIRY_DATE]='" + DBNull.Value + "'";
                }
                else
                {
                    sql += @"
 ,[EXPIRY_DATE]='" + DateFormat(dt.Rows[0]["EXPIRY_DATE"]) + "'";

                }

                if (dt.Rows[0]["REAPPOINT_DATE"].ToString() == string.Empty)
                {
                    sql += @"
 ,REAPPOINT_DATE='" + DBNull.Value + "'";
                }
                else
                {
                    sql += @"
 ,[REAPPOINT_DATE]='" + DateFormat(dt.Rows[0]["REAPPOINT_DATE"]) + "'";
                }

                if (dt.Rows[0]["REEMPLOY_DATE"].ToString() == string.Empty)
                {
                    sql += @"
 ,REEMPLOY_DATE='" + DBNull.Value + "'";
                }
                else
                {
                    sql += @"
 ,[REEMPLOY_DATE]='" + DateFormat(dt.Rows[0]["REEMPLOY_DATE"]) + "'";
                }

                // Probation, the confirm dates and IC_CHECK_NO are taken from TD only when the
                // probation box is blank or "0". With a nonzero entry, the values computed in
                // btnFixedEmployment_Click and stored by the insert remain. IC_CHECK_NO becomes
                // 'M' here only when TD has a confirm due date.
                if (txtProbationPeriod.Text.Trim() == string.Empty || txtProbationPeriod.Text.Trim() == "0")
                {
                    sql += @"
 ,[PROBATION_PRD]='" + SqlEscape(dt.Rows[0]["PROBATION_PRD"]) + "'";
                    if (dt.Rows[0]["CONFIRM_DUE_DATE"].ToString() == string.Empty)
                    {
                        sql += @"
 ,[CONFIRM_DUE_DATE]='" + DBNull.Value + "'";
                    }
                    else
                    {
                        sql += @"
 ,[CONFIRM_DUE_DATE]='" + DateFormat(dt.Rows[0]["CONFIRM_DUE_DATE"]) + "'";
                        sql += @"
 ,[IC_CHECK_NO]='M'";
                    }

                    if (dt.Rows[0]["CONFIRM_ON_DATE"].ToString() == string.Empty)
                    {
                        sql += @"
 ,[CONFIRM_ON_DATE]='" + DBNull.Value + "'";
                    }
                    else
                    {
                        sql += @"
 ,[CONFIRM_ON_DATE]='" + DateFormat(dt.Rows[0]["CONFIRM_ON_DATE"]) + "'";
                    }
                }

                
                    // Matches every AC row of the employee, not only the one just inserted.
                    // EFFECTIVE_DATE is selected from TD but not written, so the AC row keeps the
                    // hire date.
                    sql += @"
 WHERE EMP_NO = '" + SqlEscape(obj.Employee.No) + "' AND EMPLOYMENT_STATUS = 'AC'";
                



                try
                {
                    DbConn.ExecuteNonQuery(sql, true);

                    if (!String.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                    {
                        throw new Exception(DbConn.ErrMsg.Trim());
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return true;
        }

        /// <summary>
        /// Returns only the date part as yyyy/MM/dd in invariant culture. After ToDateTime, the
        /// first ToString drops the time. Parsing with AssumeUniversal and AdjustToUniversal then
        /// yields a UTC value, and a DateTimeOffset built from a UTC DateTime has zero offset, so
        /// the printed day matches the input. Example: 5 March at 14:30 prints with month 03 and
        /// day 05.
        /// </summary>
        protected string DateFormat(object date)
        {
            DateTime processDate = DateTime.ParseExact(date.ToDateTime().ToString("yyyy/MM/dd"), "yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
            DateTimeOffset dateTimeOffset = new DateTimeOffset(processDate);

            return dateTimeOffset.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);

        }

        /// <summary>
        /// The resign fix button is enabled only after the candidate list loads, because the fix
        /// walks gvEmpNo.
        /// </summary>
        protected void btnLoadCareer_Click(object sender, EventArgs e)
        {
            OpenDB();
            LoadMissingCarrer();
            CloseDB();
            btnFixedResignRecord.Enabled = true;
        }

        /// <summary>
        /// The employment fix button is enabled only after gvEmpEmployment has been filled, since
        /// that fix reads its data keys.
        /// </summary>
        protected void btnLoadEmploymentMissing_Click(object sender, EventArgs e)
        {
            OpenDB();
            LoadMissingEmployment();
            CloseDB();
            btnFixedEmployment.Enabled = true;
        }

        protected void btnUpdateNric_Click(object sender, EventArgs e)
        {
            OpenDB();

            // Strips every '/' from NEW_IC for all employees in one statement, with no
            // transaction. Values without a slash are left as they were.
            string query = "UPDATE EMPLOYEE SET NEW_IC =  REPLACE(NEW_IC,'/','') FROM EMPLOYEE";
            try
            {
                DbConn.ExecuteNonQuery(query, true);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

            CloseDB();
            MsgBox.MsgPrompt(Page, "Done!");
        }

        protected void btnSwapEffDateAndPaymentDate_Click(object sender, EventArgs e)
        {
            OpenDB();

            // SQL Server evaluates every right-hand side against the row's values from before the
            // update, so this single statement swaps the two columns on every EMP_ALW row.
            string query = @"UPDATE EMP_ALW SET EFFDATE = STARTDATE, STARTDATE = EFFDATE";
            try
            {
                DbConn.ExecuteNonQuery(query, true);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

            CloseDB();
            MsgBox.MsgPrompt(Page, "Done!");
        }
        protected void btnNSFix_Click(object sender, EventArgs e)
        {
            OpenDB();

            // Copies NSS_STATUS into NS_SERVICE on every EMPLOYMT row.
            string query = @"UPDATE EMPLOYMT SET NS_SERVICE = NSS_STATUS ";
            try
            {
                DbConn.ExecuteNonQuery(query, true);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

            CloseDB();
            MsgBox.MsgPrompt(Page, "Done!");
        }


        /// <summary>
        /// Binds employees whose LAST_PAYMENT_DATE is strictly before the entered date. A NULL
        /// payment date never satisfies the comparison, so those employees are not listed. The text
        /// is parsed with the current culture, and unparseable text throws. pbProgress_RunTask
        /// later deletes the employees bound here.
        /// </summary>
        protected void LoadEmployeeByLastPaymentDate()
        {
            DataTable dtEmp = new DataTable();

            string query = "SELECT EMP_NO,EMP_NAME,NEW_IC,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE FROM EMPLOYEE  WHERE LAST_PAYMENT_DATE < '" + Convert.ToDateTime(txtFromLastPaymentDate.Text).ToString("yyyy-MM-dd") + "' ";

            DbConn.FillTable(query, false, ref dtEmp);

            gvDeleteEmp.DataSource = dtEmp;
            gvDeleteEmp.DataBind();
        }

        protected void btnPreviewData_Click(object sender, EventArgs e)
        {
            // Only a blank check happens here; format errors surface from the parse in
            // LoadEmployeeByLastPaymentDate.
            if (txtFromLastPaymentDate.Text.Trim() == string.Empty)
            {
                MsgBox.MsgPrompt(Page, "Before this date is required");
            }
            else
            {
                OpenDB();

                LoadEmployeeByLastPaymentDate();

                CloseDB();
            }
        }

        protected void btnDeleteData_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// For every employee listed in gvDeleteEmp, calls SearchAndDelete once per table and
        /// column pair from SearchTableAndColumn, reporting progress per employee. The method
        /// begins no transaction itself. On a failed call it prompts, closes the connection and
        /// returns, so later employees are not processed.
        /// </summary>
        protected void pbProgress_RunTask(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            //Begin Processing

            Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter employeeAdapter = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();

            double progressPercentage = 0;
            int progressPercentageConvertTo = 0;

            DataTable dt = new DataTable();
            string tableName = "";
            string columName = "";
            string whereValue = "";

            bool res = false;

            OpenDB();
            res = employeeAdapter.SearchTableAndColumn(ref DbConn, ref dt);
            if (res == false)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // Shows one row's share before the loop starts. With 40 rows, 1/40 × 100 = 2.5, which
            // Convert.ToInt32 rounds to the even value 2. With zero rows the division gives
            // infinity, which Convert.ToInt32 rejects, so a preview with rows must come first.
            double calculate = ((((Convert.ToDouble(1)) / Convert.ToDouble(gvDeleteEmp.Rows.Count)) * pbProgress.Maximum));
            int value = Convert.ToInt32(calculate);
            e.UpdateProgress(value, "Processing...");

            for (int i = 0; i < gvDeleteEmp.Rows.Count; i++)
            {
                whereValue = gvDeleteEmp.DataKeys[i].Values["EMP_NO"].ToString().Trim();

                // The pair list is the same for every employee, so each employee is matched
                // against every table and column pair once.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        tableName = dt.Rows[j]["TABLE_NAME"].ToString().Trim();
                        columName = dt.Rows[j]["COLUMN_NAME"].ToString().Trim();

                        res = employeeAdapter.SearchAndDelete(ref DbConn, whereValue, tableName, columName);
                        if (res == false)
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        // On the last pair, the reset and break end the inner loop just as its
                        // condition would. The outer loop restarts it from 0 for the next
                        // employee.
                        if (j == dt.Rows.Count - 1)
                        {
                            j = 0;
                            break;
                        }
                    }
                }

                // Uses i before that row counts as finished, so progress runs from 0 to (n-1)/n.
                // With 4 rows it shows 0, 25, 50 and 75, and the final call sets 100.
                progressPercentage = ((((Convert.ToDouble(i)) / Convert.ToDouble(gvDeleteEmp.Rows.Count)) * pbProgress.Maximum));
                progressPercentageConvertTo = Convert.ToInt32(progressPercentage);
                e.UpdateProgress(progressPercentageConvertTo, "Deleting: " + whereValue.ToUpper());
            }

            
            e.UpdateProgress(100,"Completed");
            CloseDB();
        }

        /// <summary>
        /// Runs the employer CPF allocation for one fixed in-memory employee row, using the
        /// session's period and cycle. The returned list is dropped when the method ends, so the
        /// call only exercises the calculation.
        /// </summary>
        protected void btnTestCPF_Click(object sender, EventArgs e)
        {

            List<PayrollCore.DataAccess._EMPSERV> empservDT = new List<PayrollCore.DataAccess._EMPSERV>();

            PayrollCore.DataAccess._EMPSERV row = new PayrollCore.DataAccess._EMPSERV();
            row.EmpNo = "E1132";
            row.Dob = Convert.ToDateTime("1982-06-02");
            row.Bonus = 6000;
            row.Fund_levy = "PR";
            row.Period = WebUtil.LoginSession.Period;
            row.PrApprovedDate = Convert.ToDateTime("2013-03-27");

            empservDT.Add(row);

            OpenDB();

            // The CPF object receives DbConn's underlying connection and transaction objects, and
            // the call on the next line receives DbConn itself.
            PayrollCore.Core.CPF cpf = new PayrollCore.Core.CPF(WebUtil.LoginSession.Period, WebUtil.LoginSession.Cycle, row.EmpNo, DbConn.dbConn, DbConn.dbTrans);
            empservDT = cpf.GetEmployerCpfForEAllocation(empservDT, false, DbConn);

            CloseDB();
        }

        /// <summary>
        /// Returns one row per employee terminated on or after 1 January of the session year,
        /// excluding NULL and 1900-01-01, or null after an error prompt. LoadEmpData runs the same
        /// query.
        /// </summary>
        protected DataTable LoadDataForMixed()
        {
            DataTable dtEMP = new DataTable("dtEMP");
            try
            {
                DateTime startDate = Convert.ToDateTime(WebUtil.LoginSession.Year + "-01-01");

                string query = @"SELECT EMP_NO FROM EMPLOYEE WHERE (TERMINATION_DATE IS NOT NULL 
 AND TERMINATION_DATE <> '1900-01-01' AND TERMINATION_DATE >= '" + startDate.ToString("yyyy-MM-dd") + @"')GROUP BY EMP_NO ";

                bool result = DbConn.FillTable(query, false, ref dtEMP);
                if (result == false)
                {
                    MsgBox.MsgPrompt(Page, "Error");
                    return null;
                }  
            }
            catch (Exception err) { throw err; }

            return dtEMP;

        }

        /// <summary>
        /// Same query and result as LoadDataForMixed: the EMP_NO of each employee terminated from
        /// the start of the session year, or null on failure.
        /// </summary>
        protected DataTable LoadEmpData()
        {
            DataTable dtEMP = new DataTable("dtEMP");
            try
            {
                DateTime startDate = Convert.ToDateTime(WebUtil.LoginSession.Year + "-01-01");

                string query = @"SELECT EMP_NO FROM EMPLOYEE WHERE (TERMINATION_DATE IS NOT NULL 
 AND TERMINATION_DATE <> '1900-01-01' AND TERMINATION_DATE >= '" + startDate.ToString("yyyy-MM-dd") + @"') GROUP BY EMP_NO ";

                bool result = DbConn.FillTable(query, false, ref dtEMP);

                if (result == false)
                {
                    MsgBox.MsgPrompt(Page, "Error");
                    return null;
                }
            }
            catch (Exception err) { throw err; }

            return dtEMP;

        }


        /// <summary>
        /// Returns every EMP_NO in EMPLOYEE, or null after an error prompt. SplitPhtrx and
        /// UpdateData walk this list.
        /// </summary>
        protected DataTable LoadEmpDataAll()
        {
            DataTable dtEMP = new DataTable("dtEMP");
            try
            {
                DateTime startDate = Convert.ToDateTime(WebUtil.LoginSession.Year + "-01-01");

                string query = @"SELECT EMP_NO FROM EMPLOYEE ";

                bool result = DbConn.FillTable(query, false, ref dtEMP);

                if (result == false)
                {
                    MsgBox.MsgPrompt(Page, "Error");
                    return null;
                }
            }
            catch (Exception err) { throw err; }

            return dtEMP;

        }

        /// <summary>
        /// Returns career rows for one employee whose pay effective date is on or after 1 January
        /// of the session year, ordered by pay effective date and then CAREERID. UpdateData leaves
        /// the first row in this order untouched.
        /// </summary>
        protected DataTable LoadCareer(string EmpNo)
        {
            DataTable dtEMP_PROS = new DataTable("dtEMP_PROS");
            DateTime startDate = Convert.ToDateTime(WebUtil.LoginSession.Year + "-01-01");
            string query = @"SELECT ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY EMP_NO) AS ID, 
 CAREERID,COST_CENTRE,OLD_COST_CENTRE,OCCUPATION,OLD_OCCUPATION FROM EMP_PROS WHERE PAY_EFFECTIVE_DATE >= '" + startDate.ToString("yyyy-MM-dd") + "' AND EMP_NO ='" + SqlEscape(EmpNo) + @"' ORDER BY PAY_EFFECTIVE_DATE, CAREERID ";

            bool result = DbConn.FillTable(query, false, ref dtEMP_PROS);
            if (result == false)
            {
                MsgBox.MsgPrompt(Page, "Error");
                return null;
            }

            return dtEMP_PROS;
        }


        /// <summary>
        /// Returns one row per distinct combination of period, cycle and the organisational
        /// columns. A period and cycle whose transactions carry two different departments therefore
        /// yields two rows.
        /// </summary>
        protected DataTable LoadP_htrxByEmpNo(string EmpNo)
        {
            DataTable dt = new DataTable();
            string query = @"SELECT DISTINCT [PERIOD] 
     ,[CYCLE] 
     ,[EMPCODE] 
     ,[DEPARTMENT] 
     ,[COSTCENTER] 
     ,[CATEGORY] 
     ,[COMPANY] 
     ,[CPFREFERENCE] 
     ,[BATCH_GROUP] 
     ,[SECTION] 
     ,[DIVISION] 
     ,[CLASSIFICATION_CODE] 
 FROM[dbo].[P_HTRX] 
 WHERE EMPCODE = '" + SqlEscape(EmpNo.Trim()) + @"'
 ORDER BY PERIOD,CYCLE";

            bool result = DbConn.FillTable(query, false, ref dt);
            if (result == false)
            {
                MsgBox.MsgPrompt(Page, "Error");
                return null;
            }

            return dt;

        }

        /// <summary>
        /// For each employee, copies each career row's own COST_CENTRE and OCCUPATION into its OLD_
        /// columns for every row after the first in LoadCareer's order, then writes them back by
        /// CAREERID. Example: with three rows, rows 1 and 2 are updated and row 0 is untouched.
        /// </summary>
        protected void UpdateData(EO.Web.ProgressTaskEventArgs e)
        {
            DataTable empDT = LoadEmpDataAll();

            int index=0;
            if (empDT != null && empDT.Rows.Count > 0)
            {
                foreach (DataRow emp in empDT.Rows)
                {
                    index++;
                    string EmpNo = emp["EMP_NO"].ToString();

                    DataTable dtEmpPros = LoadCareer(EmpNo);

                    // Progress is the employee's position scaled to the bar's Maximum. The message
                    // is sent before that employee's rows are processed.
                    int progressValue = Convert.ToInt32((index * pbProcessStatus.Maximum) / empDT.Rows.Count);

                    e.UpdateProgress(progressValue, "Processing @"+index.ToString()+" Employee Code : " + EmpNo.Trim() + " - Done!\r\n");
                    if (dtEmpPros != null && dtEmpPros.Rows.Count > 0)
                    {

                        int nextIndex;
                        for (nextIndex = 0; nextIndex < dtEmpPros.Rows.Count; nextIndex++)
                        {
                            // Stops at the last row, because each pass reads the row after
                            // nextIndex; with a single row nothing changes.
                            if (dtEmpPros.Rows.Count == nextIndex + 1)
                            {
                                break;
                            }

                            string oldEmpCostCentre = dtEmpPros.Rows[nextIndex + 1]["COST_CENTRE"].ToString().Trim();
                            string oldEmpOccupation = dtEmpPros.Rows[nextIndex + 1]["OCCUPATION"].ToString().Trim();

                            dtEmpPros.Rows[nextIndex + 1]["OLD_COST_CENTRE"] = oldEmpCostCentre;
                            dtEmpPros.Rows[nextIndex + 1]["OLD_OCCUPATION"] = oldEmpOccupation;
                        }
                        // AcceptChanges only marks the in-memory table unchanged; the loop below
                        // is what updates the database.
                        dtEmpPros.AcceptChanges();

                        for (int loop = 0; loop < dtEmpPros.Rows.Count; loop++)
                        {
                            // Skips the first row, matching the first loop, which never touched
                            // it.
                            if (loop == 0)
                                continue;


                            int CareerID = Convert.ToInt32(dtEmpPros.Rows[loop]["CAREERID"]);
                            string OldCostCentre = dtEmpPros.Rows[loop]["OLD_COST_CENTRE"].ToString().Trim();
                            string OldOccupation = dtEmpPros.Rows[loop]["OLD_OCCUPATION"].ToString().Trim();

                            string updateQry = "UPDATE EMP_PROS SET OLD_COST_CENTRE='" + SqlEscape(OldCostCentre) + "', OLD_OCCUPATION='" + SqlEscape(OldOccupation) + "' WHERE CAREERID=" + CareerID.ToString();
                            DbConn.ExecuteNonQuery(updateQry, true);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Moves the organisational columns of P_HTRX into P_HTRX_EMP. Each distinct combination
        /// per employee becomes one P_HTRX_EMP row, and the matching P_HTRX rows receive its new ID
        /// in FK_ID. Neither this method nor the run tasks that call it begin a transaction.
        /// </summary>
        protected void SplitPhtrx(EO.Web.ProgressTaskEventArgs e)
        {
            DataTable empDT = LoadEmpDataAll();

            int index = 0;
            if (empDT != null && empDT.Rows.Count > 0)
            {
                foreach (DataRow emp in empDT.Rows)
                {
                    index++;
                    string EmpNo = emp["EMP_NO"].ToString();

                    DataTable dt = LoadP_htrxByEmpNo(EmpNo);

                    int progressValue = Convert.ToInt32((index * pbProcessStatus.Maximum) / empDT.Rows.Count);

                    e.UpdateProgress(progressValue, "Processing @" + index.ToString() + " Employee Code : " + EmpNo.Trim() + " - Done!\r\n");
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        int primaryKey = 0;
                        foreach (DataRow dr in dt.Rows)
                        {
                            string period = dr["PERIOD"].ToString().Trim();
                            string cycle = dr["CYCLE"].ToString().Trim();
                            string empCode = dr["EMPCODE"].ToString().Trim();
                            string department = dr["DEPARTMENT"].ToString().Trim();
                            string costCenter = dr["COSTCENTER"].ToString().Trim();
                            string category = dr["CATEGORY"].ToString().Trim();
                            string company = dr["COMPANY"].ToString().Trim();
                            string cpfReference = dr["CPFREFERENCE"].ToString().Trim();
                            string batchGroup = dr["BATCH_GROUP"].ToString().Trim();
                            string section = dr["SECTION"].ToString().Trim();
                            string division = dr["DIVISION"].ToString().Trim();
                            string classficationCode = dr["CLASSIFICATION_CODE"].ToString().Trim();


                            // OUTPUT Inserted.ID returns the new row's identity as the scalar
                            // result, which ExecuteScalar reads into primaryKey.
                            string insertQry = "INSERT INTO P_HTRX_EMP (PERIOD,CYCLE,EMPCODE,DEPARTMENT,COSTCENTER,CATEGORY,COMPANY,CPFREFERENCE,BATCH_GROUP,SECTION,DIVISION,CLASSIFICATION_CODE)OUTPUT Inserted.ID VALUES('"
+ SqlEscape(period) + "','" + SqlEscape(cycle) + "','" + SqlEscape(empCode) + "','" + SqlEscape(department) + "','" + SqlEscape(costCenter) + "','" + SqlEscape(category) + "','" + SqlEscape(company) + "','" +
SqlEscape(cpfReference) + "','" + SqlEscape(batchGroup) + "','" + SqlEscape(section) + "','" + SqlEscape(division) + "','" + SqlEscape(classficationCode) + "')";

                            // When the insert fails, that combination is skipped and its P_HTRX
                            // rows keep their current FK_ID.
                            if (!DbConn.ExecuteScalar(insertQry, false, ref primaryKey))
                                continue;


                            // The update matches on employee, period and cycle only. When two
                            // combinations share a period and cycle, the one processed later sets
                            // FK_ID on all of those rows.
                            insertQry = "UPDATE P_HTRX SET FK_ID=" + primaryKey.ToString() + " WHERE EMPCODE = '" + SqlEscape(empCode) + "' AND PERIOD = '" + SqlEscape(period) + "' AND CYCLE='" + SqlEscape(cycle) + "'";
                            DbConn.ExecuteNonQuery(insertQry, false);//For Update phtrx
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds gvEmpNo with employees whose EMPLOYEE pay group differs, after trimming trailing
        /// spaces, from a details row for the year fixed in the query. It keeps only employees paid
        /// since the start of that year or with a NULL or 1900-01-01 payment date. The session's
        /// XQuery text is appended with "EMPLOYEE" replaced by the alias "E" so it fits this join.
        /// </summary>
        private void GetAllEmpNoWhoHasDifferentInPayGroup()
        {
            DataTable dtEmp = new DataTable();

            string query = @"SELECT E.EMP_NO,E.PAY_GROUP AS EMP_PG,P.PayGroup AS PGD,E.LAST_PAYMENT_DATE FROM EMPLOYEE E,EmployeePayGroupDetails P 
 WHERE RTRIM(P.PayGroup) != RTRIM(E.PAY_GROUP) AND P.[Year] = '2019' 
 AND P.EMP_NO = E.EMP_NO 
 AND E.EMP_NO <> '' " + EPayrollSession.XQuery.Replace("EMPLOYEE", "E") + @"
  AND (E.LAST_PAYMENT_DATE >= '2019-01-01' 
             OR  (E.LAST_PAYMENT_DATE IS NULL  
             OR   E.LAST_PAYMENT_DATE = '01/01/1900')) 
 GROUP BY E.EMP_NO,E.PAY_GROUP,P.PayGroup,E.LAST_PAYMENT_DATE";

            bool result = DbConn.FillTable(query, false, ref dtEmp);
            if (result == false)
            {
                MsgBox.MsgPrompt(Page, "Error");
            }
            else
            {
                gvEmpNo.DataSource = dtEmp;
                gvEmpNo.DataBind();
            }
        }

        /// <summary>
        /// Binds employees with no pay-group-details row for the fixed year, under the same
        /// payment-date rule, and relabels btnFixedCalendar.
        /// </summary>
        private void GetAllEmployeeWhereMissingEmployeePayGroup()
        {
            DataTable dtEmp = new DataTable();

            string query = @"SELECT EMP_NO,PAY_GROUP FROM EMPLOYEE 
 WHERE EMP_NO NOT IN (SELECT DISTINCT (EMP_NO) FROM EMPLOYEEPAYGROUPDETAILS WHERE [YEAR] = '2019') 
 AND (LAST_PAYMENT_DATE >= '2019-01-01'  
              OR  (LAST_PAYMENT_DATE IS NULL   
              OR   LAST_PAYMENT_DATE = '01/01/1900')) ";

            bool result = DbConn.FillTable(query, false, ref dtEmp);
            if (result == false)
            {
                MsgBox.MsgPrompt(Page, "Error");
            }
            else
            {
                gvEmpNo.DataSource = dtEmp;
                gvEmpNo.DataBind();

                btnFixedCalendar.Text = "Missing Employee Pay Group Details.";
            }
        }

        /// <summary>
        /// Rebuilds pay group details and the EMP_CLD calendar for every employee in gvEmpNo,
        /// reading the code from the first cell and the pay group from the second. Afterwards the
        /// grid is refilled by the query that matches the company. The success message shows only
        /// when every employee succeeded; each failure has already shown its own prompt.
        /// </summary>
        protected void btnFixedCalendar_Click(object sender, EventArgs e)
        {
            OpenDB();

            Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter employeeAdaptor = new Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter();
            // The master pay group rows for the fixed year are loaded once and shared across all
            // employees in the loop.
            DataTable dtM = employeeAdaptor.LOAD_PG_MASTER(2019, ref DbConn);
            bool allDone = true;

            for (int i = 0; i < gvEmpNo.Rows.Count; i++)
            {
                string EmpNo = gvEmpNo.Rows[i].Cells[0].Text.Trim();
                string Paygroup = gvEmpNo.Rows[i].Cells[1].Text.Trim();

                if (!InitializeEmpCalendarBulkInsert(EmpNo, 2019, Paygroup, dtM))
                    allDone = false;
            }


            if (EPayrollSession.Customize_Company == "LORREVEX")
            {
                GetAllEmpNoWhoHasDifferentInPayGroup();
            }
            else
            {
                GetAllEmployeeWhereMissingEmployeePayGroup();
            }

            CloseDB();

            if (allDone)
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "success.");
        }

        /// <summary>
        /// Expects an open DbConn. First it makes the employee's pay group details for the year
        /// match Paygroup, then it reads the cycle dates from the master row. It then deletes the
        /// employee's calendar for those dates and bulk-inserts one EMP_CLD row per day. It returns
        /// false on any failure, after a prompt.
        /// </summary>
        protected bool InitializeEmpCalendarBulkInsert(string EmpNo,int Year,string Paygroup,DataTable dtM)
        {
            EmployeeAdapter empAdapter = new EmployeeAdapter();
            UtilityPayRoll utilAdapter = new UtilityPayRoll();

            try
            {
                
                Lorrerex.eSolution.ePayroll.BO.Employee employee = new Lorrerex.eSolution.ePayroll.BO.Employee();

                PayGroup payGroup = new PayGroup(employee);
                payGroup.Code = Paygroup;
                payGroup.Employee.No = EmpNo;

                PAYGROUP_OBJ payGroup_obj = new PAYGROUP_OBJ();

                DataTable dtPAYGROUP = utilAdapter.GetPayGroupDeitalsByPayGroupAndYearAndEmpNo(ref DbConn, Paygroup, Year.ToString(), EmpNo, false);

                // With no details for this pay group, the method removes all of the employee's
                // detail rows for the year. It then copies the pay group's template rows in one by
                // one and reloads them, so the calendar step below has rows to read.
                if (dtPAYGROUP == null || dtPAYGROUP.Rows.Count == 0)
                {
                    bool result = DbConn.ExecuteNonQuery("DELETE FROM EmployeePayGroupDetails WHERE EMP_NO ='" + SqlEscape(EmpNo) + "' AND [YEAR] = '" + Year.ToString() + "'", false);
                    if (!result)
                    {
                        MsgBox.MsgPrompt(Page, "Error");
                        return false;
                    }

                    DataTable dtPG = utilAdapter.GetPayGroupDeitalsPayGroupYear(ref DbConn, Paygroup, Year.ToString(), false);
                    // One PayGroup object is reused; every field written by the insert is
                    // reassigned on each pass.
                    for (int i = 0; i < dtPG.Rows.Count; i++)
                    {
                        DataRow dr = dtPG.Rows[i];

                        payGroup.Weeknumber = Convert.ToDecimal(dr["WEEKNUMBER"]);
                        payGroup.Day1 = dr["DAY1"].ToString();
                        payGroup.Day2 = dr["DAY2"].ToString();
                        payGroup.Day3 = dr["DAY3"].ToString();
                        payGroup.Day4 = dr["DAY4"].ToString();
                        payGroup.Day5 = dr["DAY5"].ToString();
                        payGroup.Day6 = dr["DAY6"].ToString();
                        payGroup.Day7 = dr["DAY7"].ToString();
                        payGroup.Day8 = dr["DAY8"].ToString();
                        payGroup.Day9 = dr["DAY9"].ToString();
                        payGroup.Day10 = dr["DAY10"].ToString();

                        payGroup.Employee.No = EmpNo;
                        payGroup.Code = Paygroup;
                        payGroup.Period.Year = Year.ToString();

                        utilAdapter.InsertEmployeePayGroupDetails(payGroup, ref DbConn);
                    }

                    dtPAYGROUP = utilAdapter.GetPayGroupDeitalsByPayGroupAndYearAndEmpNo(ref DbConn, Paygroup, Year.ToString(), EmpNo, false);
                }
                else
                {
                    // When details already exist, only rows for other pay groups that year are
                    // removed, and this pay group's rows stay as they are.
                    bool result = DbConn.ExecuteNonQuery("DELETE FROM EmployeePayGroupDetails WHERE EMP_NO ='" + SqlEscape(EmpNo) + "' AND [YEAR] = '" + Year.ToString() + "' AND PAYGROUP!='" + SqlEscape(Paygroup) + "'", false);
                    if (!result)
                    {
                        MsgBox.MsgPrompt(Page, "Error");
                        return false;
                       
                    }
                }


                if (dtM != null && dtM.Rows.Count > 0)
                {
                    // Doubled quotes are also how DataTable.Select escapes a quote inside a string
                    // literal. Only the first matching master row is used.
                    DataRow[] drM = dtM.Select("PAYGROUP = '" + SqlEscape(Paygroup) + "'");

                    if (drM != null && drM.Length > 0)
                    {
                        DataRow DR = drM[0];

                        payGroup_obj.DAILYRATEFORMULA = DR["DAILYRATEFORMULA"].ToString();
                        payGroup_obj.NPLFORMULA = DR["NPLFORMULA"].ToString();
                        // Blank hour and day values become 0 instead of failing conversion.
                        payGroup_obj.HOURWORKPERYEAR = DR["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(DR["HOURWORKPERYEAR"]) : 0;
                        payGroup_obj.DAYWORKPERWEEK = DR["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(DR["DAYWORKPERWEEK"]) : 0;
                        payGroup_obj.TOTALDAY = (int)Convert.ToInt16(DR["TOTALDAY"]);
                        payGroup_obj.STARTDATE = Convert.ToDateTime(DR["STARTDATE"]);
                        payGroup_obj.ENDDATE = Convert.ToDateTime(DR["ENDDATE"]);

                        payGroup.StartDate = payGroup_obj.STARTDATE;
                        payGroup.EndDate = payGroup_obj.ENDDATE;
                    }
                }

                // Requiring TOTALDAY above 0 and at least one detail row means each pass of the
                // date loop below advances the date, so the loop ends.
                if (payGroup_obj.TOTALDAY <= 0 || dtPAYGROUP == null || dtPAYGROUP.Rows.Count == 0)
                {
                    MsgBox.MsgPrompt(Page, "Error");
                    return false;
                }

                CALENDAR_OBJ calObj = new CALENDAR_OBJ();
                calObj.DATE = payGroup_obj.STARTDATE;
                // EMP_NO must be set before the delete call, which receives this object together
                // with the start and end dates copied from the master row.
                payGroup_obj.EMP_NO = EmpNo;

                empAdapter.DELETE_EMPCLD_BY_DATE_EMPNO(payGroup_obj, ref DbConn);

                DataTable dtCalender = new DataTable();
                dtCalender.Columns.Add("EMP_NO", typeof(string));
                dtCalender.Columns.Add("DATE", typeof(DateTime));
                dtCalender.Columns.Add("WORKCODE", typeof(string));



                // Walks from the pay group's start date to its end date, cycling through the
                // detail rows in order and taking TOTALDAY day codes from each, one calendar row
                // per day. Example: TOTALDAY 5 with two detail rows gives a 10-day cycle using
                // positions 0 to 4 of each row.
                while (calObj.DATE <= payGroup_obj.ENDDATE)
                {


                    for (int i = 0; i < dtPAYGROUP.Rows.Count; i++)
                    {
                        for (int j = 0; j < payGroup_obj.TOTALDAY; j++)
                        {

                            // For cycles other than 7 days, the code comes from column position j.
                            // For a 7-day cycle it comes from the position given by
                            // calObj.DAY_OF_WEEK_START, whatever j is.
                            if (payGroup_obj.TOTALDAY != 7)
                            {
                                calObj.WORKCODE = dtPAYGROUP.Rows[i][j].ToString().Trim();
                            }
                            else
                            {
                                calObj.WORKCODE = dtPAYGROUP.Rows[i][calObj.DAY_OF_WEEK_START].ToString().Trim();
                            }

                            calObj.EMP_NO = EmpNo;

                            // Once the end date is passed, the inner loops run on without adding
                            // rows, and then the while test stops.
                            if (calObj.DATE <= payGroup_obj.ENDDATE)
                            {
                                DataRow dr = dtCalender.NewRow();
                                dr["EMP_NO"] = EmpNo;
                                dr["DATE"] = calObj.DATE;
                                dr["WORKCODE"] = calObj.WORKCODE;

                                dtCalender.Rows.Add(dr);

                                calObj.DATE = calObj.DATE.AddDays(1);
                            }
                        }
                    }
                }

                // The bulk copy runs on DbConn's connection and transaction, next to the deletes
                // and inserts above. Each column maps to the destination column with the same
                // name.
                SqlBulkCopy bulkCopy = new SqlBulkCopy((SqlConnection)DbConn.dbConn,
                                            SqlBulkCopyOptions.Default,
                                            (SqlTransaction)DbConn.dbTrans);
                bulkCopy.DestinationTableName = "EMP_CLD";
                foreach (var column in dtCalender.Columns)
                    bulkCopy.ColumnMappings.Add(column.ToString(), column.ToString());

                bulkCopy.WriteToServer(dtCalender);

            }
            catch (Exception ex)
            {
                // Any exception shows its message and returns false, and btnFixedCalendar_Click
                // moves on to the next employee.
                MsgBox.ErrPrompt(Page, ex.Message);
                return false;
            }

            return true;

        }

        /// <summary>
        /// Counts from 0 to 10 with half-second pauses, reporting the count as progress and
        /// returning early when the task is stopped.
        /// </summary>
        private void ProgressBar_ItemClick(object sender, EO.Web.ProgressTaskEventArgs e)
        {
            for (int i = 0; i <= 10; i++)
            {
                if (e.IsStopped)
                    return;

                System.Threading.Thread.Sleep(500);
                e.UpdateProgress(i, "Running...");
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' literal; for example a'b
        /// becomes a''b. Null and DBNull become the empty string through Convert.ToString.
        /// </summary>
        private static string SqlEscape(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
