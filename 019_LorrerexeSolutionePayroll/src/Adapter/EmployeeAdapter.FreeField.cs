/*
 * Employee adapter data access for termination processing, free fields, employee service records,
 * prorate allowances, batches, interim passes and cost centres. Each public method takes the
 * shared DbConnect by reference, runs SQL or a stored procedure through it, and on failure records
 * a message in ErrMsg so the caller can read it after a false return. The insert, update and
 * delete methods hand the statement text to DbConn.PrepareInsertStatement, PrepareUpdateStatement
 * or PrepareDeleteStatement, then build parameters from the same dictionaries with
 * GetParamDictionary, so column and parameter names stay in step. Read methods fill a named table
 * in DbConn.dbDataSet, and the caller picks up the rows by that name. CheckTenderDate is the one
 * multi-step flow: for each due termination it runs a status update, career record, lock and audit
 * in one transaction, then recomputes leave.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ServiceModel;
using System.Data;

using ObjectLayer;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    #region EmployeeAdapter

    public partial class EmployeeAdapter
    {
        #region Public Methods

        /// <summary>
        /// Finds employees whose latest termination this month has come due and finalises each one.
        /// It sets status TD, adds a career resign record, locks the employee, writes an audit row
        /// and commits, then recomputes leave and clears the session selection if that employee was
        /// selected. Returns false at the first failing step and processes no further rows. If
        /// nothing is due, it returns the result of the selecting query.
        /// </summary>
        public bool CheckTenderDate(ref Lorrerex.DbUtil.DbConnect DbConn)
        {
            EMSGlobal emsGlobal = new EMSGlobal();
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            // Starts empty, so the loop below does nothing when the query fails or returns no
            // rows.
            DataTable dataTable = new DataTable();
            // Today's date as short-date text. It is parsed back below so that both sides of the
            // comparison carry no time of day.
            String sCurrentDate = DateTime.Now.ToShortDateString();
            // date of resign, must be 1st day of the processing month
            DateTime dDateOfResign = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);           
            bool bSuccess = false;
            // sUpdateEmpNo holds the employee selected in the session. sUpdateEmpNo2 holds the
            // employee in the row being processed.
            String sUpdateEmpNo = string.Empty;
            String sUpdateEmpNo2 = string.Empty;
            // Get all the termination records that need to be updated
            String sSql = ";WITH cte AS \r\n" +
                                            " ( \r\n" +
                                            "    SELECT EMP_NO,IS_REEMPLOYMENT,IS_WITHDRAWN,ID,TERMINATION_DATE, \r\n" +
                                            "          ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY TERMINATION_DATE DESC, ID DESC) AS rn \r\n" +
                                            "    FROM TERMINATION WHERE TERMINATION_DATE >= @TERMINATION_DATE\r\n" +
                                            " ) \r\n" +
                                            " SELECT cte.TERMINATION_DATE,E.EMP_NO,cte.IS_REEMPLOYMENT,E.TERMINATION_STATUS,cte.ID \r\n" +
                                            " FROM cte,EMPLOYEE E \r\n" +
                                            " WHERE rn = 1 \r\n" +
                                            " AND E.EMP_NO = cte.EMP_NO \r\n" +
                                            " AND E.TERMINATION_STATUS <> 'TD' AND E.TERMINATION_STATUS <> 'RE' AND E.TERMINATION_STATUS <> 'RD' \r\n" +
                                            " AND cte.IS_REEMPLOYMENT = 'F' AND (cte.IS_WITHDRAWN='F'  OR ISNULL(cte.IS_WITHDRAWN,'')='')";

            // For each EMP_NO the query keeps only the latest TERMINATION row dated on or after
            // the first of this month. Ties on date go to the higher ID, so two rows with IDs 7
            // and 9 on one date yield ID 9. The row must not be a re-employment or withdrawn (F,
            // null or empty), and the employee's status must be none of TD, RE or RD.
            dParam.Add("TERMINATION_DATE", dDateOfResign);
            bSuccess = DbConn.OpenTable(sSql, true, "tblEmpTemp", dParam);

            if (bSuccess)
            {
                // The result table may be missing or empty. Either way dataTable stays the empty
                // table created above.
                if (DbConn.dbDataSet.Tables["tblEmpTemp"] != null && DbConn.dbDataSet.Tables["tblEmpTemp"].Rows.Count > 0)
                {
                    dataTable = DbConn.dbDataSet.Tables["tblEmpTemp"];
                }
            }


            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                String sTermiDate = string.Empty;

                if (dataTable.Rows[i]["IS_REEMPLOYMENT"].ToString() == "F")
                {
                    // A null termination date gives empty text, and such rows are skipped.
                    if (dataTable.Rows[i]["TERMINATION_DATE"].ToString() != string.Empty)
                    {
                        // Converting to short-date text drops the time part. A termination dated
                        // today therefore counts as due whatever its time of day.
                        sTermiDate = Convert.ToDateTime(dataTable.Rows[i]["TERMINATION_DATE"]).ToShortDateString();
                        int termiID = Convert.ToInt32(dataTable.Rows[i]["ID"]);

                        // today's date must more than termination date than resign
                        if (Convert.ToDateTime(sTermiDate) <= Convert.ToDateTime(sCurrentDate))
                        {
                            // Only terminations dated today or earlier reach this point. Later
                            // dates in this month keep the employee's current status, so the query
                            // selects them again on a later run.
                            sUpdateEmpNo2 = dataTable.Rows[i]["EMP_NO"].ToString().Trim();

                            Dictionary<String, Object> dParam1 = new Dictionary<string, Object>();
                            // TD is one of the statuses the query excludes, so once this change is
                            // committed the employee is not selected again.
                            dParam1.Add("TERMINATION_STATUS", "TD");
                            Dictionary<String, Object> dCond1 = new Dictionary<string, Object>();
                            dCond1.Add("EMP_NO", sUpdateEmpNo2);

                            // The status update, career record, lock and audit share this
                            // transaction. Each failure rolls it back and returns at once, leaving
                            // any later rows untouched.
                            DbConn.TransBegin();

                            bSuccess = UpdateEmpProfile(ref DbConn, true, dParam1, dCond1);
                            if (!bSuccess)
                            {
                                this.ErrMsg = DbConn.ErrMsg;
                                DbConn.TransRollback();
                                return bSuccess=false;
                            }

                            // now save into career table the resign record..
                            bSuccess = emsGlobal.AddResignRecordInCareer(ref DbConn, true, sUpdateEmpNo2, termiID, sTermiDate, "");
                            if (!bSuccess)
                            {
                                this.ErrMsg = DbConn.ErrMsg;
                                DbConn.TransRollback();
                                return bSuccess=false;
                            }

                            // lock the employee
                            if (sUpdateEmpNo2.Trim() != string.Empty)
                            {
                                // Locks the employee by setting the flag to T. This step is
                                // skipped for a blank employee number, although the earlier steps
                                // still run for it.
                                bSuccess = emsGlobal.UpdateIsLockedByEmpNo("T", sUpdateEmpNo2, ref DbConn);
                                if (!bSuccess)
                                {
                                    this.ErrMsg = DbConn.ErrMsg;
                                    DbConn.TransRollback();
                                    return bSuccess=false;
                                }
                            }

                            AUDIT audit;
                            // The audit object is built on the open connection and transaction, so
                            // its row is written within the same unit of work as the status
                            // change.
                            audit = new AUDIT(DbConn.dbConn, DbConn.dbTrans);
                            // Logs the termination date as the new value with an empty old value,
                            // attributed to System and stamped with the session's period and
                            // cycle.
                            audit.Generate("EMPLOYEE", "TERMINATION_DATE", "", sTermiDate, "System", DateTime.Now, sUpdateEmpNo2, "UPDATE", "system trigger resign record.", "", LoginSession.Period, LoginSession.Cycle);
                            audit = null;

                            // Everything after this commit runs outside the transaction. A leave
                            // failure below returns false, but the status, career, lock and audit
                            // changes stay in place.
                            DbConn.TransCommit();

                            // When both session flags are set, leave is recomputed through a
                            // reflective call to Compute in the Leave assembly, passing company,
                            // employee and year. Otherwise Leave_Handler is used if RuneLeave is
                            // not blank. If neither applies, leave is not recomputed.
                            if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                            {
                                // recompute leave
                                Object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(
                              "Lorrerex.Solution.Leave",
                              "Lorrerex.Solution.Leave.Reflection.Calculate",
                              "Compute", new Object[] { LoginSession.Company, sUpdateEmpNo2,
                                        LoginSession.Year});

                                // A null result counts as success. Only an explicit false stops
                                // processing and returns false.
                                if (oResult != null)
                                {
                                    bool bRetVal = (bool)oResult;

                                    if (!bRetVal)
                                    {

                                        this.ErrMsg = "Leave entitlement calculation NOT success.";

                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // recompute leave
                                if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                                {
                                    Object oResult = ReflectionUtilSingleton.Instance.InvokeMethod(
                              "Lorrerex.Solution.Leave",
                              "Lorrerex.Solution.Leave.Reflection.Calculate",
                              "Compute", new Object[] { LoginSession.Company, sUpdateEmpNo2,
                                        LoginSession.Year});

                                    if (oResult != null)
                                    {
                                        bool bRetVal = (bool)oResult;

                                        if (!bRetVal)
                                        {

                                            this.ErrMsg = "Exit record save successful.<br> Leave entitlement calculation NOT success.";

                                            return false;
                                        }
                                    }
                                }
                                else
                                {

                                    // RuneLeave must not be null, because ToUpper is called on it
                                    // before the blank test.
                                    if (LoginSession.RuneLeave.ToUpper().Trim() != "")
                                    {
                                        Lorrerex.Engine.Leave.Leave_Handler oLeaveHandle = new Lorrerex.Engine.Leave.Leave_Handler();

                                        // The handler receives the session period, company, year
                                        // and department mapping field. On failure, its own ErrMsg
                                        // is appended to the message set here.
                                        bSuccess = oLeaveHandle.EnterpriseCalculateEntitlement(sUpdateEmpNo2, LoginSession.Period, LoginSession.Company, LoginSession.Year, LoginSession.DeptMapField);

                                        if (!bSuccess)
                                        {
                                            this.ErrMsg = "Exit record save successful.<br> Leave entitlement calculation NOT success." + oLeaveHandle.ErrMsg;

                                            return false;
                                        }
                                    }
                                }
                            }

                            // Find if any employee is being selected
                            if (System.Web.HttpContext.Current.Session["empIDSelected"] != null)
                            {
                                // sUpdateEmpNo keeps its previous value when the session entry is
                                // null, so the comparison below can only clear the entry when it
                                // currently names this employee.
                                sUpdateEmpNo = System.Web.HttpContext.Current.Session["empIDSelected"].ToString().Trim();
                            }

                            if (sUpdateEmpNo == sUpdateEmpNo2)
                            {
                                // reset the employee
                                System.Web.HttpContext.Current.Session["empIDSelected"] = null;
                            }

                            // A fully processed row leaves true here, so the method returns true
                            // after the loop unless some step returned false earlier.
                            bSuccess = true;
                        }
                    }
                }
            }

            // If no row was due, this is still the result of the OpenTable call above.
            return bSuccess;
        }

        /// <summary>
        /// Reports whether payroll history P_HTRX has any row for the employee in sPeriod or a
        /// later period. For rows with periods A &lt; B &lt; C and sPeriod between A and B,
        /// bProcessed becomes true and sProcessedPeriod becomes C. Returns false only when the
        /// query itself fails.
        /// </summary>
        public bool CheckProcessRecord(ref Lorrerex.DbUtil.DbConnect DbConn, String sEmpCode, String sPeriod, ref bool bProcessed, ref String sProcessedPeriod)
        {
            bool bSuccess = false;

            // Reset first so the caller never keeps a stale true. sProcessedPeriod is left
            // untouched when nothing is found.
            bProcessed = false;

            DataTable dt = new DataTable();
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            // Null arguments become empty strings, so the query still runs.
            dParam.Add(DbConn.ParamSyntax + "EMPCODE", sEmpCode ?? string.Empty);
            dParam.Add(DbConn.ParamSyntax + "PERIOD", sPeriod ?? string.Empty);
            // Descending order with TOP 1 returns the single highest matching period.
            String sSql = "SELECT DISTINCT TOP 1 PERIOD FROM P_HTRX WHERE EMPCODE=" + DbConn.ParamSyntax + "EMPCODE AND PERIOD >=" + DbConn.ParamSyntax + "PERIOD ORDER BY PERIOD DESC";

            bSuccess = DbConn.OpenTable(sSql, "tblProcessRecord", dParam);

            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }

            dt = DbConn.dbDataSet.Tables["tblProcessRecord"];

            if((dt!=null)&& (dt.Rows.Count>0))
            {
                bProcessed = true;
                sProcessedPeriod = dt.Rows[0]["PERIOD"].ToString();
            }

            return bSuccess;
        } 

        #endregion Public Methods



        #region Button Open Table
        /// <summary>
        /// Loads every FREEFIELD row, with all columns, into the table named by sTableName.
        /// </summary>
        public bool OpenTableFreeFiled(ref Lorrerex.DbUtil.DbConnect DbConn, string sTableName)
        {
            // Table [FREEFIELD]
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            string sSql = "SELECT * FROM FREEFIELD";
            bool bSuccess = DbConn.OpenTable(sSql, sTableName);

            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;

            return bSuccess;

        }

        #region freefield description or indicator
        // Get Free Field Description or Indicator ( Line =1 or 3)
        public bool OpenTableFreeFiledDescIndi(ref Lorrerex.DbUtil.DbConnect DbConn, string sTableName)
        {
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            //Replace the ">' and '<' with empty space, cause if the text is bold, y=ul will show the ">' and '<'
            string sSql = "SELECT REPLACE(REPLACE([DESCRIPTION],'>',''),'<','')DESCRIPTION, REPLACE(REPLACE([CAPTION],'>',''),'<','')CAPTION, MODULE,LINE,CTLFIELD,ID  FROM FREEFIELD WHERE LINE = '1' OR LINE = '3'";
            // Selects the rows whose LINE is 1 or 3 as text values. The three sibling methods
            // below use the same columns and stripping but different LINE pairs.
            bool bSuccess = DbConn.OpenTable(sSql, sTableName);

            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }


        public bool OpenTableFreeFiledNumDate(ref Lorrerex.DbUtil.DbConnect DbConn, string sTableName)
        {
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            //Replace the ">' and '<' with empty space, cause if the text is bold, y=ul will show the ">' and '<'
            string sSql = "SELECT REPLACE(REPLACE([DESCRIPTION],'>',''),'<','')DESCRIPTION, REPLACE(REPLACE([CAPTION],'>',''),'<','')CAPTION, MODULE,LINE,CTLFIELD,ID  FROM FREEFIELD WHERE LINE = '2' OR LINE = '4'";
            bool bSuccess = DbConn.OpenTable(sSql, sTableName);

            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool OpenTableFreeFiledDescIndi2(ref Lorrerex.DbUtil.DbConnect DbConn, string sTableName)
        {
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            //Replace the ">' and '<' with empty space, cause if the text is bold, y=ul will show the ">' and '<'
            string sSql = "SELECT REPLACE(REPLACE([DESCRIPTION],'>',''),'<','')DESCRIPTION, REPLACE(REPLACE([CAPTION],'>',''),'<','')CAPTION, MODULE,LINE,CTLFIELD,ID  FROM FREEFIELD WHERE LINE = '5' OR LINE = '7'";
            bool bSuccess = DbConn.OpenTable(sSql, sTableName);

            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }


        public bool OpenTableFreeFiledNumDate2(ref Lorrerex.DbUtil.DbConnect DbConn, string sTableName)
        {
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            //Replace the ">' and '<' with empty space, cause if the text is bold, y=ul will show the ">' and '<'
            string sSql = "SELECT REPLACE(REPLACE([DESCRIPTION],'>',''),'<','')DESCRIPTION, REPLACE(REPLACE([CAPTION],'>',''),'<','')CAPTION, MODULE,LINE,CTLFIELD,ID  FROM FREEFIELD WHERE LINE = '6' OR LINE = '8'";
            bool bSuccess = DbConn.OpenTable(sSql, sTableName);

            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        /// <summary>
        /// Updates FREEFIELD rows, with param supplying the SET columns and condition the WHERE
        /// columns. GetParamDictionary receives both, plus DbConn.ConditionText, so its parameter
        /// names match the ones PrepareUpdateStatement wrote into the statement.
        /// </summary>
        public bool UpdateFreeField(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param, Dictionary<String, Object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("FREEFIELD", param, condition);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }
        #endregion

        #region Free field value

        /// <summary>
        /// Same update pattern applied to EMPMISC, the table that holds employees' free field
        /// values.
        /// </summary>
        public bool UpdateFreeFieldEmpMisc(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param, Dictionary<String, Object> condition)
        {
            string sSql = DbConn.PrepareUpdateStatement("EMPMISC", param, condition);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }

            return bSuccess;
        }

        /// <summary>
        /// Loads the EMPMISC rows whose EMP_NO equals empID into sTbleName, with empID bound as a
        /// parameter.
        /// </summary>
        public bool GetFreeFieldEmpMiscByEmpID(ref Lorrerex.DbUtil.DbConnect DbConn, string sTbleName, string empID)
        {
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            dParam.Add(DbConn.ParamSyntax + "empID", empID);
            string sSql = "SELECT * FROM EMPMISC WHERE EMP_NO= " + DbConn.ParamSyntax + "empID";
            bool bSuccess = DbConn.OpenTable(sSql, sTbleName, dParam);

            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }



        #endregion

        #endregion Button Open Table

        #region Employee Server

        /// <summary>
        /// Calls stored procedure EmployeeServer_C on the SqlConnection inside DbConn, bypassing
        /// DbConnect's own execution helpers. Every exception is caught, so the method returns
        /// false with the message in both ErrMsg and DbConn.ErrMsg.
        /// </summary>
        public bool CreateEmpServ(ref Lorrerex.DbUtil.DbConnect DbConn, string empno, string year, string paygroup, int monthnum, DateTime dLastUpdate)
        {

            try
            {
                // The command is not given DbConn.dbTrans, so call this only when no transaction
                // is pending on the connection. SqlClient refuses to run a command that lacks the
                // connection's pending local transaction.
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("EmployeeServer_C", DbConn.GetDbConnObj<System.Data.SqlClient.SqlConnection>());
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@EmpNo", empno);
                cmd.Parameters.AddWithValue("@Year", year);
                cmd.Parameters.AddWithValue("@PayGroup", paygroup);
                cmd.Parameters.AddWithValue("@MonthNum", monthnum);
                cmd.Parameters.AddWithValue("@LastUpdated", dLastUpdate);
                cmd.ExecuteNonQuery();

                return true;
            }

            catch (Exception ex)
            {
                this.ErrMsg = ex.Message;
                DbConn.ErrMsg = this.ErrMsg;

                return false;
            }
            finally
            {

            }
        }

        public bool UpdateEmpServ(ref Lorrerex.DbUtil.DbConnect DbConn, string empno, string period, string code, string empstatus,
         double newsalary, double oldsalary, double increment, DateTime effdate, DateTime payment, string costcenter, string category,
         string department, string company, string occupation,
         string section, string division, double grosswage, string grade,
         string jobgrade, object rehired)
        {
            try
            {
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("EmployeeServer_U", DbConn.GetDbConnObj<System.Data.SqlClient.SqlConnection>());
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@EmpNo", empno);
                cmd.Parameters.AddWithValue("@Period", period);
                cmd.Parameters.AddWithValue("@Code", code);
                cmd.Parameters.AddWithValue("@EmpStatus", empstatus);
                cmd.Parameters.AddWithValue("@NewSalary", newsalary);
                cmd.Parameters.AddWithValue("@OldSalary", oldsalary);
                cmd.Parameters.AddWithValue("@IncrementSalary", increment);
                cmd.Parameters.AddWithValue("@EffectiveDate", effdate);
                cmd.Parameters.AddWithValue("@PaymentDate", payment);
                cmd.Parameters.AddWithValue("@CostCentre", costcenter);
                cmd.Parameters.AddWithValue("@Category", category);
                cmd.Parameters.AddWithValue("@Department", department);
                cmd.Parameters.AddWithValue("@Company", company);
                cmd.Parameters.AddWithValue("@Occupation", occupation);
                cmd.Parameters.AddWithValue("@Section", section);
                cmd.Parameters.AddWithValue("@Division", division);
                cmd.Parameters.AddWithValue("@GrossWage", grosswage);
                cmd.Parameters.AddWithValue("@Grade", grade);
                cmd.Parameters.AddWithValue("@JobGrade", jobgrade);
                cmd.Parameters.AddWithValue("@LastUpdated", rehired);
                cmd.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                // Only this.ErrMsg is set here, unlike in CreateEmpServ, so DbConn.ErrMsg keeps
                // whatever value it had before.
                this.ErrMsg = ex.Message;
                return false;
            }
            finally
            {

            }
        }



        /// <summary>
        /// Dictionary form of the EmployeeServer_U call. param goes unchanged to
        /// ExecuteStoredProcedure as the procedure's parameters, with no transaction argument.
        /// </summary>
        public bool UpdateEmpServ(ref Lorrerex.DbUtil.DbConnect DbConn, Dictionary<String, Object> param)
        {


            bool bSuccess = false;

            bSuccess = DbConn.ExecuteStoredProcedure("EmployeeServer_U", param);

            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }

            return bSuccess;

        }

        /// <summary>
        /// Same shape as the overload above, but calls EMPSERV_UPDATE_BYEFFDATE.
        /// </summary>
        public bool UpdateEmpServEffDate(ref Lorrerex.DbUtil.DbConnect DbConn, Dictionary<String, Object> param)
        {


            bool bSuccess = false;

            bSuccess = DbConn.ExecuteStoredProcedure("EMPSERV_UPDATE_BYEFFDATE", param);

            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }

            return bSuccess;

        }

        /// <summary>
        /// Passes DbConn.dbTrans, the transaction DbConn.TransBegin opens, so this overload is
        /// meant to run between TransBegin and TransCommit or TransRollback.
        /// </summary>
        public bool UpdateEmpServ(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param)
        {
            bool bSuccess = false;

            bSuccess = DbConn.ExecuteStoredProcedure("EmployeeServer_U", DbConn.dbTrans, param);

            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }

            return bSuccess;

        }




        
        /// <summary>
        /// Deletes the EMPSERV rows matched by param, which serves as the condition.
        /// GetParamDictionary with ConditionText names the parameters to match the generated WHERE
        /// clause.
        /// </summary>
        public bool DeleteEmpServe(ref Lorrerex.DbUtil.DbConnect DbConn, bool WithTrans, Dictionary<String, Object> param)
        {

            string sSql = DbConn.PrepareDeleteStatement("EMPSERV", param);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, true, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }

            return bSuccess;

        }

        #endregion

        #region Employee


        /// <summary>
        /// Call the store procedure to update the employee age
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        /// <remarks>Created the method on 04/01/2013</remarks>
        public bool UpdateEmployeeAge(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param)
        {
            bool bSuccess = false;

            // Runs within DbConn.dbTrans, so the age update joins a transaction already opened
            // with TransBegin.
            bSuccess = DbConn.ExecuteStoredProcedure("[SP_UPDATE_AGE]", DbConn.dbTrans, param);

            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }

            return bSuccess;
        }

        #endregion

        #region Prorate Allowance Amount
        /// <summary>
        /// Loads the PPARA_PR rows for one profile, each with PROFILEDESC from PAYPARA1. The inner
        /// join drops rows that have no matching PAYPARA1 profile.
        /// </summary>
        public bool GetAllProrateAllowance(ref Lorrerex.DbUtil.DbConnect DbConn, string sTblname, string sProfileCode)
        {
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            dParam.Add("PROFILECODE", sProfileCode);
            string strSelect = "SELECT p.*,pp.PROFILEDESC "
                                            + " FROM PPARA_PR p INNER JOIN PAYPARA1 pp ON p.PROFILECODE = pp.PROFILECODE "
                                            + " WHERE p.PROFILECODE= " + DbConn.ParamSyntax + "PROFILECODE";
            bool bSuccess = DbConn.OpenTable(strSelect, sTblname, dParam);

            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        /// <summary>
        /// Paged form of the query above. Rows are numbered by PRORATE_CODE into RANK, and only the
        /// requested rank window is returned.
        /// </summary>
        public bool GetAllProrateAllowance(ref Lorrerex.DbUtil.DbConnect DbConn, string sTblname, string sProfileCode, String search_param, int pstart, int pend)
        {
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            dParam.Add("PROFILECODE", sProfileCode);
            string strSelect = "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY p.PRORATE_CODE) AS RANK, p.*,pp.PROFILEDESC "
                                            + " FROM PPARA_PR p INNER JOIN PAYPARA1 pp ON p.PROFILECODE = pp.PROFILECODE";
            // search_param is inserted into the WHERE clause as raw text straight after the
            // profile condition. It must therefore be empty or start with a space and a connective
            // such as AND.
            strSelect = strSelect + " WHERE p.PROFILECODE= " + DbConn.ParamSyntax + "PROFILECODE" + search_param + ")AS A";
            // Both bounds are inclusive, so pstart 11 and pend 20 return ranks 11 through 20,
            // which is ten rows. The numbers are written as quoted text, and SQL Server converts
            // them for the comparison with RANK.
            strSelect = strSelect + " WHERE RANK BETWEEN  '" + pstart.ToString() + "' AND '" + pend.ToString() + "'";
            bool bSuccess = DbConn.OpenTable(strSelect, sTblname, dParam);

            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }
        /// <summary>
        /// Loads the PPARA_PR rows for one prorate code together with the ALLOWNCE description,
        /// joining ALLOW_CODE to PRORATE_CODE. DISTINCT collapses repeats when several ALLOWNCE
        /// rows share that code.
        /// </summary>
        public bool GetProrateAllownceByCode(ref Lorrerex.DbUtil.DbConnect DbConn, string sTbleName, string sProrateCode)
        {
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            dParam.Add(DbConn.ParamSyntax + "PRORATE_CODE", sProrateCode);
            string sql = "SELECT DISTINCT p.*,a.[DESC] FROM ALLOWNCE AS a INNER JOIN";
            sql = sql + " PPARA_PR AS p ON a.ALLOW_CODE = p.PRORATE_CODE WHERE PRORATE_CODE = " + DbConn.ParamSyntax + "PRORATE_CODE";
            bool bSuccess = DbConn.OpenTable(sql, sTbleName, dParam);
            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        /// <summary>
        /// Inserts one PPARA_PR row from param's column-value pairs. bWithTrans is passed straight
        /// to ExecuteNonQuery.
        /// </summary>
        public bool InsertProrateAllowance(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("PPARA_PR", param);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, bWithTrans, prmtr);

            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }

        /// <summary>
        /// Updates PPARA_PR, with param supplying the SET columns and condtion the WHERE columns.
        /// bWithTrans is passed straight through.
        /// </summary>
        public bool UpdateProrateAllowance(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param, Dictionary<String, Object> condtion)
        {
            string sSql = DbConn.PrepareUpdateStatement("PPARA_PR", param, condtion);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param, condtion, DbConn.ConditionText);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, bWithTrans, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }

        /// <summary>
        /// Deletes the PPARA_PR rows matched by param, which is used as the condition.
        /// </summary>
        public bool DeleteProrateAllowance(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("PPARA_PR", param);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, bWithTrans, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }

        #endregion Prorate Allowance Amount


       
        #region Batch Cycle
        /// <summary>
        /// The BATCH insert, update and delete methods follow the same prepare-then-execute
        /// pattern, each passing bWithTrans straight to ExecuteNonQuery.
        /// </summary>
        public bool InsertBatch(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("BATCH", param);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, bWithTrans, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }

        public bool UpdateBatch(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param, Dictionary<String, Object> condtion)
        {
            string sSql = DbConn.PrepareUpdateStatement("BATCH", param, condtion);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param, condtion, DbConn.ConditionText);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, bWithTrans, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }

        public bool DeleteBatch(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("BATCH", param);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, bWithTrans, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }

        /// <summary>
        /// Loads the BATCH rows for one batch group that match both the given cycle and the given
        /// period.
        /// </summary>
        public bool GetReportIDByBatchID(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTans, string sTblName, string sBatchID, string sCycle, string sPeriod)
        {
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            dParam.Add(DbConn.ParamSyntax + "BATCH_GROUP", sBatchID);
            dParam.Add(DbConn.ParamSyntax + "CYCLE", sCycle);
            dParam.Add(DbConn.ParamSyntax + "PERIOD", sPeriod);

            string strSelect = " SELECT * FROM BATCH WHERE BATCH_GROUP =" + DbConn.ParamSyntax + "BATCH_GROUP"
                                + " AND CYCLE=" + DbConn.ParamSyntax + "CYCLE AND PERIOD=" + DbConn.ParamSyntax + "PERIOD";

            bool bSuccess = DbConn.OpenTable(strSelect, true, sTblName, dParam);

            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        /// <summary>
        /// Loads every BATCH row for a cycle and period, across all batch groups. bWithTrans is
        /// forwarded to OpenTable.
        /// </summary>
        public bool GetBatchByPeriodAndCycle(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, string sTblname, string sCycle, string sPeriod)
        {
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            dParam.Add(DbConn.ParamSyntax + "CYCLE", sCycle);
            dParam.Add(DbConn.ParamSyntax + "PERIOD", sPeriod);
            string strSelect = "SELECT * FROM BATCH WHERE CYCLE=" + DbConn.ParamSyntax + "CYCLE AND PERIOD=" + DbConn.ParamSyntax + "PERIOD";
            bool bSuccess = DbConn.OpenTable(strSelect, bWithTrans, sTblname, dParam);

            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        #endregion

        #region Fmstaff-1 Fmstaff-5

        /// <summary>
        /// Returns number, name, IC and hire date for employees matching any one of five criteria,
        /// since the conditions are joined with OR. None of the five strings may be null, because
        /// each is trimmed before the blank test.
        /// </summary>
        public bool SearchEmployee(ref Lorrerex.DbUtil.DbConnect DbConn, string sTblName, string sEmpNo, string sEmpName, string sDepartment, string sCompany, string sNric)
        {
            Dictionary<String, Object> dParam = new Dictionary<string, Object>();
            if (!String.IsNullOrEmpty(sEmpNo.Trim()))
            {
                // Employee number uses a substring match. "12" becomes "%12%" and matches any
                // EMP_NO containing 12. The blank test uses the trimmed value, but the untrimmed
                // value is sent, so " 12" becomes "% 12%".
                dParam.Add(DbConn.ParamSyntax + "EMP_NO", "%" + sEmpNo + "%");
            }
            else
            {
                // A blank criterion is not dropped. It is bound as a two-apostrophe string and
                // stays in the OR list, compared with EMP_NO through LIKE.
                dParam.Add(DbConn.ParamSyntax + "EMP_NO", "''");
            }

            if (!String.IsNullOrEmpty(sEmpName.Trim()))
            {
                dParam.Add(DbConn.ParamSyntax + "EMP_NAME", sEmpName);
            }
            else
            {
                dParam.Add(DbConn.ParamSyntax + "EMP_NAME", "''");
            }

            if (!String.IsNullOrEmpty(sDepartment.Trim()))
            {
                dParam.Add(DbConn.ParamSyntax + "DEPARTMENT_CODE", sDepartment);
            }
            else
            {
                dParam.Add(DbConn.ParamSyntax + "DEPARTMENT_CODE", "''");
            }

            if (!String.IsNullOrEmpty(sCompany.Trim()))
            {
                dParam.Add(DbConn.ParamSyntax + "COMPANYCODE", sCompany);
            }
            else
            {
                dParam.Add(DbConn.ParamSyntax + "COMPANYCODE", "''");
            }

            if (!String.IsNullOrEmpty(sNric.Trim()))
            {
                dParam.Add(DbConn.ParamSyntax + "NEW_IC", sNric);
            }
            else
            {
                dParam.Add(DbConn.ParamSyntax + "NEW_IC", "''");
            }


            // Name, department, company and IC use exact equality, while employee number uses
            // LIKE.
            String sSql = "SELECT EMP_NO,EMP_NAME,NEW_IC,HIRED_DATE FROM EMPLOYEE";
            sSql = sSql + " WHERE EMP_NO LIKE " + DbConn.ParamSyntax + "EMP_NO OR ";
            sSql = sSql + " EMP_NAME=" + DbConn.ParamSyntax + "EMP_NAME OR";
            sSql = sSql + " DEPARTMENT_CODE=" + DbConn.ParamSyntax + "DEPARTMENT_CODE OR";
            sSql = sSql + " COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE OR";
            sSql = sSql + " NEW_IC=" + DbConn.ParamSyntax + "NEW_IC";

            bool bSuccess = DbConn.OpenTable(sSql, sTblName, dParam);
            if (!bSuccess)
                ErrMsg = DbConn.ErrMsg;
            return bSuccess;
        }

        /// <summary>
        /// Inserts one INTPASS row from param's column-value pairs, passing bWithTrans through.
        /// </summary>
        public bool InsertIntPass(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("INTPASS", param);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, bWithTrans, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }

        /// <summary>
        /// Updates INTPASS, with param supplying the SET columns and condtion the WHERE columns.
        /// </summary>
        public bool UpdateIntPass(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param, Dictionary<String, Object> condtion)
        {
            string sSql = DbConn.PrepareUpdateStatement("INTPASS", param, condtion);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param, condtion, DbConn.ConditionText);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, bWithTrans, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }

        /// <summary>
        /// Inserts one COSTCTR row. The update and delete methods below use the same param and
        /// condition conventions as the other tables.
        /// </summary>
        public bool InsertCostCtr(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param)
        {
            string sSql = DbConn.PrepareInsertStatement("COSTCTR", param);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, bWithTrans, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }

        public bool UpdateCostCtr(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param, Dictionary<String, Object> condtion)
        {
            string sSql = DbConn.PrepareUpdateStatement("COSTCTR", param, condtion);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param, condtion, DbConn.ConditionText);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, bWithTrans, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }

        /// <summary>
        /// Deletes the COSTCTR rows matched by param, which is used as the condition.
        /// </summary>
        public bool DeleteCostCtr(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, Dictionary<String, Object> param)
        {
            string sSql = DbConn.PrepareDeleteStatement("COSTCTR", param);
            Dictionary<String, Object> prmtr = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bSuccess = DbConn.ExecuteNonQuery(sSql, bWithTrans, prmtr);
            if (!bSuccess)
            {
                ErrMsg = DbConn.ErrMsg;
                return bSuccess;
            }
            return bSuccess;
        }

        #endregion
    }
    #endregion
}
