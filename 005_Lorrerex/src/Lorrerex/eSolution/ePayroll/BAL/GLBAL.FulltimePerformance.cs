/*
 * Prepares the data for a payroll GL run and writes a fixed-width GL text export.
 * Fulltime_GLProcess_Performance works on the shared connection field zo. It clears the GL error
 * log, loads employees and payroll transactions, and appends computed provision rows for GARVOVAN.
 * It then calls MainGLProcess_Performance, which puts the employee, transaction, cost-centre,
 * header, code, GL parameter and allowance tables into one DataSet and logs cost-centre mismatches
 * along the way. The error log is read last and attached to the result. GL_GENERATE opens zo
 * itself and has GetGLReport turn each row of the GL report query into one text line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Web.Script.Serialization;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, IGLBAL
    {
        #region GLFulltimeProcess

        /// <summary>
        /// Builds the GL dataset for one run. It opens its own connection only when the shared one
        /// is null. It clears the error log, gathers employees and transactions, adds the GARVOVAN
        /// provision lines, and hands everything to MainGLProcess_Performance. It returns the
        /// tables plus a GLERRORLOG table. Any failure is logged and rethrown.
        /// </summary>
        public DataSet Fulltime_GLProcess_Performance(GL GLObj, ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessToken accesstoken)
        {
            // The token is built before the try block, so a failure here skips the catch block: no
            // GL error log entry is written and no connection cleanup runs.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            PHtrxDAL pHtrxDAL = new PHtrxDAL();
            GlparaDAL glparaDAL = new GlparaDAL();
            DataSet dsGLReport = new DataSet();
            DataTable dtGLHeader = new DataTable();
            DbConnect newDbConn = new DbConnect();
            // EMPCODE is passed by reference to MainGLProcess_Performance, and its value
            // afterwards appears in the generic message that the catch block builds.
            String EMPCODE = string.Empty, ErrMsg = string.Empty;
            // Records ownership of the connection: it becomes true only when this call opens zo
            // itself, and finally uses it to decide whether to close zo.
            bool CreateSQLConn = false;

            try
            {
                // zo is a connection field shared with other GLBAL methods. When a caller has
                // already opened it, that caller keeps ownership and the connection stays open
                // after this method returns.
                if (zo == null)
                {
                    CreateSQLConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbToken);
                    zo.Timeout = 0;
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }


                // The zero timeout is set again outside the if, so a shared connection opened
                // elsewhere also runs this long process with no command timeout.
                zo.Timeout = 0;// No Time Out

                // The log is cleared before any step here can insert into it. The cost-centre
                // mismatch messages in MainGLProcess_Performance and the message written by the
                // catch block both come after this call.
                glErrorLogDAL.GLErrorLog_Delete(zo);

                // The string comparison is case-sensitive, so only the exact value "excel" takes
                // this path, and it runs before any other table goes into dsGLReport.
                if (GLObj.GLReportFormat == "excel")
                    CreateHeaderTable_GBExcel(GLObj, ref dsGLReport, zo);


                // GLObj is passed by ref, so every later step, including the CODE checks, sees
                // whatever values this call renders into it.
                RenderGLParamData(ref GLObj, accesstoken); // Render CCTL from GLpara if CCTL not provided or not using MultiLevelGL

                //CST source into header table
                DataTable dtFreetextfield = CreateTable(GLObj);


                DataTable dtEmp = new DataTable();
                // Both reads use the same connection and the same reportUtil, period, cycle and
                // query objects.
                dtEmp = employeeDAL.getGL_Employee(reportUtil, period, cycle, query, zo);
                DataTable dtTransaction = pHtrxDAL.getGL_Transaction(period, cycle, reportUtil, query, zo);

                // EMPSERV runs here, before MainGLProcess_Performance reads the dtEMPSERV field in
                // its cost-centre check.
                EMPSERV(GLObj, reportUtil, period, zo);

                //**** 6. Validate if benenfit for staff exist or not
                DataRow[] drGlBonus = dtTransaction.Select("PAYCODE='BONUSV'");

                // If no transaction row has PAYCODE BONUSV, GLObj.BONUSV is set to "BONU". If at
                // least one such row exists, the value already in GLObj is left as it is.
                if (drGlBonus.Length == 0)
                {
                    GLObj.BONUSV = "BONU";
                }

                GlheadernewDAL glheadernewDAL = new GlheadernewDAL();
                this.dtGLHeader = glheadernewDAL.GLHeaderNew_GetAll(GLObj, zo);

                // The employee check comes after the header load, so an empty run still performs
                // the queries above. The catch block matches this message by its text and leaves
                // the employee number out of the logged message.
                if ((dtEmp == null || dtEmp.Rows.Count == 0))
                {
                    throw new Exception("No Payroll Transaction Found.");
                }

                // Only client GARVOVAN gets provision lines. Each employee gets seven rows
                // appended to dtTransaction: PROVAWS, PROVAWSCPFER, PROVTARBONU, PROVTBCPFER,
                // PROVVARBONU, PROVVBCPFER and PROVTTLBONU.
                if (GLObj.CODE == "GARVOVAN")
                {
                    DataTable T_CPFNEW2 = GetCPFNEW2Byyear(period);

                    //----------------------------------------
                    DataTable TBL_GL_PROVISION_TARGET_SETUP = GL_PROVISION_TARGET_SETUP();
                    // Both setup tables are loaded once, before the employee loop, and are then
                    // searched in memory for each employee.
                    DataTable TBL_GL_PROVISION_VARIABLE_SETUP = GL_PROVISION_VARIABLE_SETUP();
                    //----------------------------------------
                    foreach (DataRow drow in dtEmp.Rows)
                    {
                        decimal decNEW_SALARY;
                        decNEW_SALARY = decimal.Zero;
                        // Target setup is keyed by employee code alone, and variable setup by job
                        // grade plus location. If several rows match, only the first one ([0]) is
                        // used below.
                        DataRow[] dr_JOB_TARGET = TBL_GL_PROVISION_TARGET_SETUP.Select("EMPCODE='" + drow["EMP_CODE"].ToString().Trim() + "'");
                        DataRow[] dr_JOB_VARIABLE = TBL_GL_PROVISION_VARIABLE_SETUP.Select("JOBGRADE_CODE='" + drow["JOB_GRADE"].ToString().Trim() + "' AND LOCATION_CODE='" + drow["LOCATION_CODE"].ToString().Trim() + "'");
                        // Contains is case-sensitive. For a cycle whose code has no capital E,
                        // every provision amount stays zero, yet all seven rows are still added
                        // with SELECT "0".
                        bool isGlCycleE = cycle.sCycle.Contains("E");
                        //----------------------------------------
                        //Basic Salary 
                        if (isGlCycleE)
                        {
                            // Takes a monthly share of NEW_SALARY, e.g. 6000 / 12 = 500.
                            // decimal.Parse throws on an empty or non-numeric value, and that
                            // failure ends up in the catch block.
                            decNEW_SALARY = decimal.Parse(drow["NEW_SALARY"].ToString().Trim()) / 12;
                        }

                        DataRow dr = dtTransaction.NewRow();
                        dr["EMPCODE"] = drow["EMP_CODE"].ToString().Trim();
                        dr["PAYCODE"] = "PROVAWS";
                        dr["CATEGORY"] = drow["CATEGORY"].ToString().Trim();
                        dr["COMPANY"] = drow["COMPANY"].ToString().Trim();
                        dr["DEPARTMENT"] = drow["DEPARTMENT"].ToString().Trim();
                        dr["AMT_EE"] = decNEW_SALARY;
                        dr["AMT_ER"] = "0";
                        dr["TRIAL_RUN"] = "F"; ;
                        // SELECT is "1" only when AMT_EE is non-zero, so zero provisions stay in
                        // the table but are flagged as not selected.
                        dr["SELECT"] = (Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) != decimal.Zero) ? "1" : "0"; ;
                        // CYCLE is copied from the first transaction row, so this step needs
                        // dtTransaction to hold at least one row; with an empty table Rows[0]
                        // throws.
                        dr["CYCLE"] = dtTransaction.Rows[0]["CYCLE"].ToString().Trim();
                        dr["GLEXIT"] = "";
                        dtTransaction.Rows.Add(dr);


                        //----------------------------------------
                        //CPF PROVAWS CPFER
                        decimal decCPFEMPER_PERCENT;
                        decCPFEMPER_PERCENT = decimal.Zero;

                        decCPFEMPER_PERCENT = CPFEMPER_PERCENT(drow["EMP_CODE"].ToString().Trim(), period);
                        // A positive percentage becomes a fraction, e.g. 17 becomes 0.17, which
                        // gives PROVAWSCPFER = 500 * 0.17 = 85. A zero or negative value is used
                        // unchanged.
                        if (decCPFEMPER_PERCENT > decimal.Zero) decCPFEMPER_PERCENT = decCPFEMPER_PERCENT / 100;

                        dr = dtTransaction.NewRow();
                        dr["EMPCODE"] = drow["EMP_CODE"].ToString().Trim();
                        dr["PAYCODE"] = "PROVAWSCPFER";
                        dr["CATEGORY"] = drow["CATEGORY"].ToString().Trim();
                        dr["COMPANY"] = drow["COMPANY"].ToString().Trim();
                        dr["DEPARTMENT"] = drow["DEPARTMENT"].ToString().Trim();
                        // Unlike the PROVTARBONU and PROVVARBONU amounts, this product is not
                        // rounded.
                        dr["AMT_EE"] = decNEW_SALARY * decCPFEMPER_PERCENT;
                        dr["AMT_ER"] = "0";
                        dr["TRIAL_RUN"] = "F"; ;
                        dr["SELECT"] = (Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) != decimal.Zero) ? "1" : "0"; ;
                        dr["CYCLE"] = dtTransaction.Rows[0]["CYCLE"].ToString().Trim();
                        dr["GLEXIT"] = "";
                        dtTransaction.Rows.Add(dr);


                        //----------------------------------------
                        //Target Bonus PROVTARBONU CPFER
                        decimal decTB_AMOUNT;
                        decTB_AMOUNT = decimal.Zero;
                        decimal decTD_QUANTUM;
                        decTD_QUANTUM = decimal.Zero;
                        decimal decTarget;
                        decTarget = decimal.Zero;
                        if (isGlCycleE)
                        {
                            // Without a target setup row both factors stay zero, so PROVTARBONU
                            // and PROVTBCPFER are zero for that employee.
                            if (dr_JOB_TARGET.Length != 0)
                            {
                                decTB_AMOUNT = decimal.Parse(dr_JOB_TARGET[0]["TARGET_AMOUNT"].ToString().Trim());
                                decTD_QUANTUM = decimal.Parse(dr_JOB_TARGET[0]["TB_QUANTUM"].ToString().Trim());
                            }
                            // Example: TARGET_AMOUNT 12000 and TB_QUANTUM 1.5 give 12000 * 1.5 /
                            // 12 = 1500.
                            decTarget = decTB_AMOUNT * decTD_QUANTUM / 12;
                        }


                        dr = dtTransaction.NewRow();
                        dr["EMPCODE"] = drow["EMP_CODE"].ToString().Trim();
                        dr["PAYCODE"] = "PROVTARBONU";
                        dr["CATEGORY"] = drow["CATEGORY"].ToString().Trim();
                        dr["COMPANY"] = drow["COMPANY"].ToString().Trim();
                        dr["DEPARTMENT"] = drow["DEPARTMENT"].ToString().Trim();
                        // Rounds to a whole number with midpoints away from zero, e.g. 1234.5
                        // becomes 1235. PROVTBCPFER below applies the percentage to the unrounded
                        // decTarget.
                        dr["AMT_EE"] = Math.Round(decTarget, MidpointRounding.AwayFromZero);
                        dr["AMT_ER"] = "0";
                        dr["TRIAL_RUN"] = "F"; ;
                        dr["SELECT"] = (Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) != decimal.Zero) ? "1" : "0"; ;
                        dr["CYCLE"] = dtTransaction.Rows[0]["CYCLE"].ToString().Trim();
                        dr["GLEXIT"] = "";
                        dtTransaction.Rows.Add(dr);

                        dr = dtTransaction.NewRow();
                        dr["EMPCODE"] = drow["EMP_CODE"].ToString().Trim();
                        dr["PAYCODE"] = "PROVTBCPFER";
                        dr["CATEGORY"] = drow["CATEGORY"].ToString().Trim();
                        dr["COMPANY"] = drow["COMPANY"].ToString().Trim();
                        dr["DEPARTMENT"] = drow["DEPARTMENT"].ToString().Trim();
                        dr["AMT_EE"] = decTarget * decCPFEMPER_PERCENT;
                        dr["AMT_ER"] = "0";
                        dr["TRIAL_RUN"] = "F"; ;
                        dr["SELECT"] = (Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) != decimal.Zero) ? "1" : "0"; ;
                        dr["CYCLE"] = dtTransaction.Rows[0]["CYCLE"].ToString().Trim();
                        dr["GLEXIT"] = "";
                        dtTransaction.Rows.Add(dr);


                        //----------------------------------------
                        //Variable PROVVARBONU CPFER
                        decimal decVB_QUANTUM;
                        decVB_QUANTUM = decimal.Zero;
                        decimal decVariable;
                        decVariable = decimal.Zero;


                        if (isGlCycleE)
                        {
                            // A missing variable setup row leaves the quantum at zero, but
                            // NEW_SALARY is still parsed on the next line and must be numeric.
                            if (dr_JOB_VARIABLE.Length != 0) decVB_QUANTUM = decimal.Parse(dr_JOB_VARIABLE[0]["VB_QUANTUM"].ToString().Trim());
                            // Example: NEW_SALARY 6000 and VB_QUANTUM 2 give 6000 * 2 / 12 = 1000.
                            decVariable = decimal.Parse(drow["NEW_SALARY"].ToString().Trim()) * decVB_QUANTUM / 12;
                        }

                        dr = dtTransaction.NewRow();
                        dr["EMPCODE"] = drow["EMP_CODE"].ToString().Trim();
                        dr["PAYCODE"] = "PROVVARBONU";
                        dr["CATEGORY"] = drow["CATEGORY"].ToString().Trim();
                        dr["COMPANY"] = drow["COMPANY"].ToString().Trim();
                        dr["DEPARTMENT"] = drow["DEPARTMENT"].ToString().Trim();
                        dr["AMT_EE"] = Math.Round(decVariable, MidpointRounding.AwayFromZero);
                        dr["AMT_ER"] = "0";
                        dr["TRIAL_RUN"] = "F"; ;
                        dr["SELECT"] = (Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) != decimal.Zero) ? "1" : "0"; ;
                        dr["CYCLE"] = dtTransaction.Rows[0]["CYCLE"].ToString().Trim();
                        dr["GLEXIT"] = "";
                        dtTransaction.Rows.Add(dr);

                        dr = dtTransaction.NewRow();
                        dr["EMPCODE"] = drow["EMP_CODE"].ToString().Trim();
                        dr["PAYCODE"] = "PROVVBCPFER";
                        dr["CATEGORY"] = drow["CATEGORY"].ToString().Trim();
                        dr["COMPANY"] = drow["COMPANY"].ToString().Trim();
                        dr["DEPARTMENT"] = drow["DEPARTMENT"].ToString().Trim();
                        // As with the target bonus, the percentage is applied to the unrounded
                        // decVariable.
                        dr["AMT_EE"] = decVariable * decCPFEMPER_PERCENT;
                        dr["AMT_ER"] = "0";
                        dr["TRIAL_RUN"] = "F"; ;
                        dr["SELECT"] = (Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) != decimal.Zero) ? "1" : "0"; ;
                        dr["CYCLE"] = dtTransaction.Rows[0]["CYCLE"].ToString().Trim();
                        dr["GLEXIT"] = "";
                        dtTransaction.Rows.Add(dr);

                        //----------------------------------------
                        //TOTAL BONUS PROVTTLBONU 
                        decimal decTotalBonus;
                        decTotalBonus = decimal.Zero;

                        if (isGlCycleE)
                        {
                            // Both bonuses are recomputed here, and each is rounded before they
                            // are added, so the total equals the sum of the PROVTARBONU and
                            // PROVVARBONU amounts. For example, 1500.5 and 999.5 round to 1501 and
                            // 1000, giving 2501 rather than the rounded raw sum of 2500.
                            decTotalBonus = Math.Round(decTB_AMOUNT * decTD_QUANTUM / 12, MidpointRounding.AwayFromZero) + Math.Round(decimal.Parse(drow["NEW_SALARY"].ToString().Trim()) * decVB_QUANTUM / 12, MidpointRounding.AwayFromZero);
                        }

                        dr = dtTransaction.NewRow();
                        dr["EMPCODE"] = drow["EMP_CODE"].ToString().Trim();
                        dr["PAYCODE"] = "PROVTTLBONU";
                        dr["CATEGORY"] = drow["CATEGORY"].ToString().Trim();
                        dr["COMPANY"] = drow["COMPANY"].ToString().Trim();
                        dr["DEPARTMENT"] = drow["DEPARTMENT"].ToString().Trim();
                        dr["AMT_EE"] = decTotalBonus;
                        dr["AMT_ER"] = "0";
                        dr["TRIAL_RUN"] = "F"; ;
                        dr["SELECT"] = (Convert.ToDecimal(dr["AMT_EE"].ToString().Trim()) != decimal.Zero) ? "1" : "0"; ;
                        dr["CYCLE"] = dtTransaction.Rows[0]["CYCLE"].ToString().Trim();
                        dr["GLEXIT"] = "";
                        dtTransaction.Rows.Add(dr);
                    }
                }

                // Every table of the result except an Excel header table and GLERRORLOG is added
                // to dsGLReport inside this call. Mismatch messages it logs go through the shared
                // zo.
                MainGLProcess_Performance(ref dsGLReport, dtFreetextfield, ref EMPCODE, GLObj, reportUtil, period, cycle, query, dtEmp, dtTransaction, dtGLHeader, glErrorLogDAL, pHtrxDAL, glparaDAL, accesstoken, newDbConn);

                // The log is read only after the main step, so mismatch messages inserted during
                // it are included in the GLERRORLOG table of the result.
                DataTable dtGLErrorLog = glErrorLogDAL.GLErrorLogReport_GetAll(zo);
                dtGLErrorLog.TableName = "GLERRORLOG";
                dsGLReport.Tables.Add(dtGLErrorLog);
            }
            catch (Exception ex)
            {
                System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(ex, true);
                // The messages are matched by substring. The two known messages get only the
                // company prefix, while every other failure also gets the EMPCODE value and a line
                // break before the exception text.
                if (ex.Message.Contains("No Payroll Transaction Found."))
                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "" + ex.Message;
                else if (ex.Message.Contains("No Data Generated."))
                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "" + ex.Message;
                else
                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "EMPLOYEE NO :" + EMPCODE + "\r\n" + ex.Message;

                // The insert runs before finally closes an owned connection, so it still uses the
                // open zo. The bare throw then rethrows the original exception with its stack
                // trace.
                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                throw;
            }
            finally
            {
                // Only a connection opened by this call is closed. zo is reset to null so that the
                // next call opens a fresh one.
                if (CreateSQLConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return dsGLReport;
        }

        /// <summary>
        /// Fills ds under fixed table names with the employee and transaction tables, YTD data,
        /// allocation counts, the expanded cost-centre allocation, header tables, the CST and CLS
        /// code tables, GL line sorting, GL parameters, GL codes, allowance identifiers and, for
        /// SELDEVO, a DM allocation split. For each employee it checks the allocation cost centres
        /// against dtEMPSERV and logs a mismatch without stopping. It uses the shared zo, which
        /// must already be open.
        /// </summary>
        public void MainGLProcess_Performance(ref DataSet ds,
            DataTable dt,
            ref string EMPCODE,
            GL GLObj,
            ReportUtility reportUtil,
            Period period,
            Cycle cycle,
            Query query,
            DataTable dtEmp,
            DataTable dtTransaction,
            DataTable dtFreeField,
            GLErrorLogDAL glErrorLogDAL,
            PHtrxDAL phtrxDAL,
            GlparaDAL glParaDAL,
            AccessToken accesstoken,
            DbConnect dbConn2)
        {
            string sqlQuery = string.Empty;
            Lorrerex.eSolution.ePayroll.BO.Employee employee = new Lorrerex.eSolution.ePayroll.BO.Employee();
            CostctrDAL costctrDAL = new CostctrDAL();
            CasualDAL casualDAL = new CasualDAL();
            YTDEmployeeDAL ytdEmployeeDAL = new YTDEmployeeDAL();

            bool bHasRead = false;
            String ErrMsg = string.Empty;
            DataTable dtCostCtr = new DataTable();
            DataTable dtCostCtrMsg = new DataTable();
            int I, J;
            I = 0;
            J = 0;

            dtEmp.TableName = "dtEmp";
            // A DataTable can belong to only one DataSet, so dtEmp and dtTransaction must not
            // already be in another. They are added as they are, including the provision rows the
            // caller appended.
            ds.Tables.Add(dtEmp);

            dtTransaction.TableName = "dtTransaction";
            ds.Tables.Add(dtTransaction);



            DataTable dtYTDEMPL = new DataTable();
            // The YTD data is loaded only for TORRIVAN. Other clients still get an empty table
            // named dtYTDEMPLMAIN.
            if (GLObj.CODE == "TORRIVAN")

                dtYTDEMPL = ytdEmployeeDAL.GetYTDEMPL(period.Value, cycle.sCycle, zo);

            dtYTDEMPL.TableName = "dtYTDEMPLMAIN";
            ds.Tables.Add(dtYTDEMPL);

            DataTable dtCOSTCTRMAIN = new DataTable();
            // Its rows are filtered by EMPCODE below to decide, for GARVOVAN, TORRIVAN and
            // SELDEVO, whether an employee has any allocation for the period.
            dtCOSTCTRMAIN = costctrDAL.GetCOSTCTRCOUNT(period, zo);

            dtCOSTCTRMAIN.TableName = "dtCOSTCTRMAIN";
            ds.Tables.Add(dtCOSTCTRMAIN);

            // Collects the final allocation rows of all employees: one row per non-zero
            // allocation, or one built 100 percent row. It is added to ds as dtCostCtr after the
            // loop.
            DataTable dtCostCtrTable = new DataTable();
            dtCostCtrTable.Columns.Add("EMPCODE", typeof(String));
            dtCostCtrTable.Columns.Add("PERIOD", typeof(String));
            dtCostCtrTable.Columns.Add("COST_CENTRE", typeof(String));
            dtCostCtrTable.Columns.Add("DESC", typeof(String));
            dtCostCtrTable.Columns.Add("DEPARTMENT", typeof(String));
            dtCostCtrTable.Columns.Add("D_PERCENT", typeof(String));
            // The DIVISION column exists only for SELDEVO. The row fill below and the FT lookup in
            // the SELDEVO block depend on it.
            if (GLObj.CODE == "SELDEVO") dtCostCtrTable.Columns.Add("DIVISION", typeof(String));

            for (int i = 0; i < dtEmp.Rows.Count; i++)
            {
                // dtCostCtr is recreated for each employee, so it holds only the current
                // employee's rows, and the cost-centre list for the dtEMPSERV check is built from
                // it.
                dtCostCtr = new DataTable();
                employee.No = dtEmp.Rows[i]["EMP_CODE"].ToString().Trim();


                bool isSearchCostCenter = false;

                // SELTADEX always takes the cost centre from the employee record. GARVOVAN,
                // TORRIVAN and SELDEVO do so only when the employee has no allocation rows for the
                // period. Every other client always uses the allocation table.
                if (GLObj.CODE == "SELTADEX")
                {
                    isSearchCostCenter = true;
                }
                else if (GLObj.CODE == "GARVOVAN" || GLObj.CODE == "TORRIVAN" || GLObj.CODE == "SELDEVO")
                {
                    // Example: an employee with two allocation rows gives iCost 2 and stays on the
                    // allocation path, while an employee with none falls back to the employee
                    // record.
                    int iCost = dtCOSTCTRMAIN.Select("EMPCODE='" + dtEmp.Rows[i]["EMP_CODE"].ToString().Trim() + "'").Count();
                    if (iCost == 0) isSearchCostCenter = true;

                }


                if (!isSearchCostCenter)
                {
                    dtCostCtr = costctrDAL.GetCOSTCTR(employee, period, zo);

                    if (dtCostCtr.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtCostCtr.Rows)
                        {
                            // The comparison is on text, so only a value that reads exactly "0" is
                            // skipped. Any other row is copied with every value trimmed.
                            if (row["D_PERCENT"].ToString().Trim() != "0")
                            {
                                DataRow dr = dtCostCtrTable.NewRow();
                                dr["EMPCODE"] = row["EMPCODE"].ToString().Trim();
                                dr["PERIOD"] = row["PERIOD"].ToString().Trim();
                                dr["COST_CENTRE"] = row["COST_CENTRE"].ToString().Trim();
                                dr["DESC"] = row["DESC"].ToString().Trim();
                                dr["DEPARTMENT"] = row["DEPARTMENT"].ToString().Trim();
                                dr["D_PERCENT"] = row["D_PERCENT"].ToString().Trim();
                                if (GLObj.CODE == "SELDEVO") dr["DIVISION"] = dtEmp.Rows[i]["DIVISION"].ToString().Trim();
                                dtCostCtrTable.Rows.Add(dr);
                            }
                        }
                    }
                }
                else
                {
                    // A fresh table without columns reaches this branch, so the schema is built
                    // before the single row is added.
                    dtCostCtr.Columns.Add("EMPCODE", typeof(String));
                    dtCostCtr.Columns.Add("PERIOD", typeof(String));
                    dtCostCtr.Columns.Add("COST_CENTRE", typeof(String));
                    dtCostCtr.Columns.Add("DESC", typeof(String));
                    dtCostCtr.Columns.Add("DEPARTMENT", typeof(String));
                    dtCostCtr.Columns.Add("D_PERCENT", typeof(String));

                    DataRow dr1 = dtCostCtr.NewRow();
                    dr1["EMPCODE"] = dtEmp.Rows[i]["EMP_CODE"].ToString().Trim();
                    dr1["PERIOD"] = period.Value.ToString().Trim();
                    // The fallback gives the employee one row for the period, with the COSTCENTER
                    // from the employee record at 100 percent.
                    dr1["COST_CENTRE"] = dtEmp.Rows[i]["COSTCENTER"].ToString().Trim();

                    //get cost centre desc
                    CodeDAL costDAL = new CodeDAL();
                    Code c = new Code();
                    c.Category.Code = "CST";
                    c.CODE = dtEmp.Rows[i]["COSTCENTER"].ToString().Trim();
                    DataTable dtCost = new DataTable();
                    dtCost = costDAL.LoadCodeandDescriptionbyCategoryandCode(c, zo);
                    // The description comes from the CST code entry. A null result, no rows or a
                    // DBNull DESC leaves it empty.
                    dr1["DESC"] = (dtCost != null && dtCost.Rows.Count > 0 && !(dtCost.Rows[0]["DESC"] is DBNull)) ? dtCost.Rows[0]["DESC"].ToString().Trim() : string.Empty;

                    dr1["DEPARTMENT"] = dtEmp.Rows[i]["DEPARTMENT"].ToString().Trim();
                    dr1["D_PERCENT"] = "100";
                    // The row goes into dtCostCtr for the dtEMPSERV check below, and a copy goes
                    // into dtCostCtrTable for the result.
                    dtCostCtr.Rows.Add(dr1);

                    DataRow dr = dtCostCtrTable.NewRow();
                    dr["EMPCODE"] = dr1["EMPCODE"].ToString().Trim();
                    dr["PERIOD"] = dr1["PERIOD"].ToString().Trim();
                    dr["COST_CENTRE"] = dr1["COST_CENTRE"].ToString().Trim();
                    dr["DESC"] = dr1["DESC"].ToString().Trim();
                    dr["DEPARTMENT"] = dr1["DEPARTMENT"].ToString().Trim();
                    dr["D_PERCENT"] = dr1["D_PERCENT"].ToString().Trim();
                    if (GLObj.CODE == "SELDEVO") dr["DIVISION"] = dtEmp.Rows[i]["DIVISION"].ToString().Trim();
                    dtCostCtrTable.Rows.Add(dr);
                }

                String strJoinCost = "";

                // A null table is turned into an exception that carries zo.ErrMsg.
                if (dtCostCtr == null)
                {
                    throw new Exception(zo.ErrMsg);
                }
                else
                {

                    foreach (DataRow dr in dtCostCtr.Rows)
                    {
                        // Builds a quoted, comma-separated list for the IN filter, e.g. rows with
                        // C1 and C2 give 'C1','C2'.
                        strJoinCost += (strJoinCost.Trim() == "") ? "" : ",";
                        strJoinCost = strJoinCost + "'" + dr["COST_CENTRE"] + "'";
                    }

                }

                // An empty list means the employee has no cost centre to compare, so the match
                // counts as failed without running Select.
                DataRow[] drEMPSERV = (strJoinCost == "") ? new DataRow[0] : dtEMPSERV.Select("EMP_NO='" + dtEmp.Rows[i]["EMP_CODE"].ToString().Trim() + "' and COST_CENTRE IN (" + strJoinCost + ")");

                // When nothing matches, it looks up any career row of the employee only to name
                // that cost centre in the message. It compares this with the first allocation cost
                // centre, logs the message through a new GLErrorLogDAL and moves on to the next
                // employee.
                if (drEMPSERV.Length == 0)
                {
                    drEMPSERV = dtEMPSERV.Select("EMP_NO='" + dtEmp.Rows[i]["EMP_CODE"].ToString().Trim() + "'");
                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "EMPLOYEE " + dtEmp.Rows[i]["EMP_CODE"].ToString().Trim() + " EMPLOYEE CAREER COSTCENTER ( " + (drEMPSERV.Length > 0 ? drEMPSERV[0]["COST_CENTRE"].ToString().Trim() : "") + " ) NOT MATCH WITH COST CENTER ALLOCATION COSTCENTER ( " + (dtCostCtr.Rows.Count > 0 ? dtCostCtr.Rows[0]["COST_CENTRE"].ToString().Trim() : "") + " ).";
                    glErrorLogDAL = new GLErrorLogDAL();
                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                }
            }
            dtCostCtrTable.TableName = "dtCostCtr";
            ds.Tables.Add(dtCostCtrTable);

            DataTable dtHeaderNew;
            GlheadernewDAL glheadernewDAL;
            glheadernewDAL = new GlheadernewDAL();
            dtHeaderNew = glheadernewDAL.Get_GLHeaderNewPerformance(GLObj, zo);
            dtHeaderNew.TableName = "dtHeaderNew";
            ds.Tables.Add(dtHeaderNew);


            DataTable dtHeaderNewGetAll2 = new DataTable();
            GlheadernewDAL glheadernewDAL2 = new GlheadernewDAL();
            // Repeats the GLHeaderNew_GetAll call made in Fulltime_GLProcess_Performance, loading
            // a new table that is stored here as dtHeaderNewGetAll.
            dtHeaderNewGetAll2 = glheadernewDAL2.GLHeaderNew_GetAll(GLObj, zo);
            dtHeaderNewGetAll2.TableName = "dtHeaderNewGetAll";
            ds.Tables.Add(dtHeaderNewGetAll2);


            CodeDAL codeDAL = new CodeDAL();
            Code code = new Code();
            Dictionary<string, object> dicCondition = new Dictionary<string, object>();
            dicCondition.Add("Category", "CST");
            // The CST and CLS code tables are also kept in GLBAL fields, and the SELDEVO block
            // below reads the CST table from the field.
            dtCodeCstTableGarvovan = codeDAL.Load(new CodeMapping(), dicCondition, zo);
            dtCodeCstTableGarvovan.TableName = "dtCodeTableByCst";
            ds.Tables.Add(dtCodeCstTableGarvovan);


            codeDAL = new CodeDAL();
            dicCondition = new Dictionary<string, object>();
            dicCondition.Add("Category", "CLS");
            dtCodeClsTableGarvovan = codeDAL.Load(new CodeMapping(), dicCondition, zo);
            dtCodeClsTableGarvovan.TableName = "dtCodeTableByCLS";
            ds.Tables.Add(dtCodeClsTableGarvovan);


            GLLineDAL glLineBAL = new GLLineDAL();
            DataTable dtGlLineSorting = glLineBAL.Load_GLLineWithReportSorting(GLObj.CODE, zo);
            dtGlLineSorting.TableName = "GLLINESORTING";
            ds.Tables.Add(dtGlLineSorting);

            GlparaDAL oGlparaDAL = new GlparaDAL();
            DataTable dtGLPara = oGlparaDAL.GetGLPara(GLObj, zo);
            dtGLPara.TableName = "dtGLPara";
            ds.Tables.Add(dtGLPara);

            GLCodeDAL oGLCodeDAL = new GLCodeDAL();
            DataTable dtGLCode = oGLCodeDAL.Load_GL_CODE(GLObj, zo);
            dtGLCode.TableName = "dtGLCode";
            ds.Tables.Add(dtGLCode);

            AllowanceBAL objALlowanceDAL = new AllowanceBAL();
            List<string> lstFields = new List<string>();
            lstFields.Add("GL_IDENTIFIER");
            lstFields.Add("ALLOW_CODE");

            // Holds the GL identifiers and allowance codes for the period's year only. The table
            // is stored both in the dtAllowanceForSwap field and in ds.
            dtAllowanceForSwap = objALlowanceDAL.GetFieldValues(lstFields, new Dictionary<string, object> { { "YEAR", period.Year } }, accesstoken);
            dtAllowanceForSwap.TableName = "dtAllowanceForSwap";
            ds.Tables.Add(dtAllowanceForSwap);


            if (GLObj.CODE == "SELDEVO")
            {

                // Its columns match dtCostCtr without DIVISION, and it receives the split rows for
                // flagged employees.
                DataTable dtCostCtrTableDmAlloc = new DataTable();
                dtCostCtrTableDmAlloc.Columns.Add("EMPCODE", typeof(String));
                dtCostCtrTableDmAlloc.Columns.Add("PERIOD", typeof(String));
                dtCostCtrTableDmAlloc.Columns.Add("COST_CENTRE", typeof(String));
                dtCostCtrTableDmAlloc.Columns.Add("DESC", typeof(String));
                dtCostCtrTableDmAlloc.Columns.Add("DEPARTMENT", typeof(String));
                dtCostCtrTableDmAlloc.Columns.Add("D_PERCENT", typeof(String));

                //Taken from EMPLOYEE
                DataRow[] drTBCOSTCTR = dtEmp.Select("DM_ALLOCATION='T'");

                //Taken from CODE TABLE Category CST , MAPCODE T
                DataRow[] drCCTLMAP = dtCodeCstTableGarvovan.Select("MAPCODE='T'");

                DataTable dtCCTL_Devide_BY = dtCodeCstTableGarvovan.Clone();
                decimal decCCTL_D_PERCENT = 100m;

                //ADD INTO CCTL DEVIDE , COST CENTRE HAVE DIVISION FT
                foreach (DataRow drCCTL in drCCTLMAP)
                {

                    // A candidate counts only if some allocation row in dtCostCtrTable uses it
                    // with DIVISION FT. That column exists because this block runs only for
                    // SELDEVO.
                    DataRow[] drSELDEVO_DIVI_FT = dtCostCtrTable.Select("Cost_Centre = '" + drCCTL["CODE"].ToString().Trim() + "' AND DIVISION ='FT' ");
                    if (drSELDEVO_DIVI_FT.Length != 0)
                    {
                        DataRow duplicateRow = dtCCTL_Devide_BY.NewRow();
                        // Copies the whole code row, so dtCCTL_Devide_BY keeps the code table
                        // schema it was cloned from.
                        duplicateRow.ItemArray = drCCTL.ItemArray;
                        dtCCTL_Devide_BY.Rows.Add(duplicateRow);
                    }
                }


                if (dtCCTL_Devide_BY.Rows.Count > 0)
                {
                    // Each qualifying cost centre gets an equal share, e.g. 3 centres give 100 / 3
                    // = 33.333…. The decimal is stored as text without rounding, and the shares
                    // are not adjusted to add up exactly to 100.
                    decCCTL_D_PERCENT = Convert.ToDecimal(Convert.ToDecimal(100) / Convert.ToDecimal(dtCCTL_Devide_BY.Rows.Count));

                    foreach (DataRow drBCOSTCTR in drTBCOSTCTR)
                    {
                        if (decCCTL_D_PERCENT > 0)
                        {
                            // Each flagged employee gets one row per qualifying cost centre, so 2
                            // employees and 3 centres yield 6 rows.
                            foreach (DataRow drDEVIDE in dtCCTL_Devide_BY.Rows)
                            {
                                DataRow dr = dtCostCtrTableDmAlloc.NewRow();
                                dr["EMPCODE"] = drBCOSTCTR["EMP_CODE"].ToString().Trim();
                                dr["PERIOD"] = period.Value.ToString().Trim();
                                dr["COST_CENTRE"] = drDEVIDE["CODE"].ToString().Trim();
                                dr["DESC"] = drDEVIDE["DESC"].ToString().Trim();
                                dr["DEPARTMENT"] = drBCOSTCTR["DEPARTMENT"].ToString().Trim();
                                dr["D_PERCENT"] = decCCTL_D_PERCENT.ToString().Trim();
                                dtCostCtrTableDmAlloc.Rows.Add(dr);
                            }
                        }
                    }
                }

                // When no cost centre qualifies, the table is still added, empty, under this name.
                dtCostCtrTableDmAlloc.TableName = "dtDmAllocSplitCostCtr";
                ds.Tables.Add(dtCostCtrTableDmAlloc);
            }

            bHasRead = false;
        }

        /// <summary>
        /// Opens a new connection into zo, whatever it held before, and returns the export text
        /// that GetGLReport builds. The connection is closed only on failure, after which the
        /// exception is rethrown.
        /// </summary>
        public StringBuilder GL_GENERATE(Dictionary<string, object> param, object[] objList, AccessTokenDB accessTokenDB)
        {
            try
            {
                DbToken dbToken = MiscBAL.initsqlserverDbToken(accessTokenDB);

                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbToken);

                StringBuilder sb = new StringBuilder();

                // GetGLReport appends to the builder it is given and returns that same builder.
                sb = GetGLReport(ref param, sb);
                if ((!string.IsNullOrEmpty(sb.ToString())) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                {
                    return sb;
                }

                return sb;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Turns each row of the GL report query into one fixed-width line of 135 characters plus a
        /// newline. The fields are company 5, BCODE 4, ACC_NUM 4, SUB_ACC_NUM 2, date 8, amount 12,
        /// employee code 20, description 60, then 20 spaces.
        /// </summary>
        private StringBuilder GetGLReport(ref Dictionary<string, object> param, StringBuilder sb)
        {
            DataTable dt = new DataTable();

            GLCodeDAL gl = new GLCodeDAL();
            dt = gl.GetGLReport(zo, param);
            DataRow row = null;
            for (int a = 0; a < dt.Rows.Count; a++)
            {
                row = dt.Rows[a];

                // Only the decimal point is removed, not the digits after it, so "1234.50" becomes
                // "123450". How many implied decimals the amount has depends on how TOTAL_AMT
                // converts to text.
                string strTOTAL_AMT = row["TOTAL_AMT"].ToString().Replace(".", "");
                // PadLeft right-aligns each field, and Substring(0, n) then keeps the leftmost n
                // characters, so a longer value is cut at the right, e.g. company "ABCDEF" gives
                // "ABCDE". Only COMPANY and EMPCODE are trimmed first.
                sb.Append(row["COMPANY"].ToString().Trim().PadLeft(5).Substring(0, 5));
                sb.Append(row["BCODE"].ToString().PadLeft(4).Substring(0, 4));
                sb.Append(row["ACC_NUM"].ToString().PadLeft(4).Substring(0, 4));
                sb.Append(row["SUB_ACC_NUM"].ToString().PadLeft(2).Substring(0, 2));
                // The TRANS_DATE text needs at least 8 characters or Substring throws. The year is
                // read from its first four characters and the month from the next two.
                sb.Append(row["TRANS_DATE"].ToString().Substring(0, 8));
                sb.Append(strTOTAL_AMT.PadLeft(12).Substring(0, 12));
                sb.Append(row["EMPCODE"].ToString().Trim().PadLeft(20).Substring(0, 20));
                string drdescription = string.Empty;
                string strMonth = string.Empty;

                // A month that matches no case leaves strMonth empty, and the description then
                // starts with a space.
                switch (row["TRANS_DATE"].ToString().Substring(4, 2))
                {
                    case "01":
                        strMonth = "JANUARY"; break;
                    case "02":
                        strMonth = "FEBRURY"; break;
                    case "03":
                        strMonth = "MARCH"; break;
                    case "04":
                        strMonth = "APRIL"; break;
                    case "05":
                        strMonth = "MAY"; break;
                    case "06":
                        strMonth = "JUN"; break;
                    case "07":
                        strMonth = "JULY"; break;
                    case "08":
                        strMonth = "AUGUST"; break;
                    case "09":
                        strMonth = "SEPTEMBER"; break;
                    case "10":
                        strMonth = "OCTOBER"; break;
                    case "11":
                        strMonth = "NOVEMBER"; break;
                    case "12":
                        strMonth = "DECEMBER"; break;
                }

                drdescription = strMonth + " " + row["TRANS_DATE"].ToString().Substring(0, 4) + " PAYROLL";

                // The description is right-aligned in 60 characters, e.g. month 03 gives spaces
                // followed by "MARCH", a space, the year and " PAYROLL".
                sb.Append(drdescription.PadLeft(60));
                sb.Append(string.Empty.PadLeft(20));
                sb.Append(Environment.NewLine);
            }

            return sb;
        }



        #endregion
    }
}
