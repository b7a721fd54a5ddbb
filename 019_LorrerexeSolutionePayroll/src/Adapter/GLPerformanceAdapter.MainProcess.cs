/*
 * Builds the general-ledger result set for one payroll run. Each employee's transaction rows are
 * adjusted per client code, matched to a pair of GL header rows, and handed with dt to SplitInsert
 * or NormalInsert; missing GL codes or line descriptions are written through GLErrorLogDAL. After
 * the employee loop it can net opposite debit and credit lines into lump sums, trim SDF rounding
 * fractions when the error log is empty, split CHEQ and CASH items, and regroup CBTL rows. GLObj
 * is one mutable object reused for every transaction row, and several class fields are updated
 * along the way. The caller's DataSet is replaced through ref with a new one holding the results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BAL;
using System.Globalization;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Lorrerex.eSolution.ePayroll.Adapter.GLRows;
    using GL = Lorrerex.eSolution.ePayroll.BO.GL;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class GLPerformanceAdapter
    {
        #region GL Performance Process
        /// <summary>
        /// GL Performance Process
        /// </summary>
        public void MainGLProcess_Performance(ref DataSet ds, DataTable dt, ref string EMPCODE, GL GLObj, ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessToken accesstoken, DbConnect DbConn)
        {
            // Collects every employee code as a quoted, comma-terminated list. The trailing comma
            // is cut off after the loop, before the list is handed to the CHEQ/CASH split.
            string empcodelist = string.Empty;
            Employee employee = new Employee();
            CostctrDAL costctrDAL = new CostctrDAL();
            CasualDAL casualDAL = new CasualDAL();
            YTDEmployeeDAL ytdemployeeDAL = new YTDEmployeeDAL();
            GLErrorLogDAL GLErrorDAL = new GLErrorLogDAL();
            MiscBAL oMiscBAL = new MiscBAL();

            // Built from the access token before the null check below, and used only when this
            // method has to open its own connection.
            DbToken DBToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool hashavegllineformat = false;
            string gllineidlist = string.Empty;
            DataTable dtgllist = new DataTable();
            DataTable dtGLHeaderNew = new DataTable();
            // Reset to 0 before each pair of GL header rows and passed by ref to SplitInsert and
            // NormalInsert, so those calls share one running counter per transaction row.
            int glcounter = 0;
            #region
            int EmpCount = 0;
            #endregion

            // Copy() gives detached copies. Deleting excluded pay codes, marking trainee divisions
            // and setting a RowFilter therefore never change the tables held in ds, which is in
            // any case replaced wholesale at the end.
            DataTable EmpTable = ds.Tables["dtEmp"].Copy();
            DataTable TranTable = ds.Tables["dtTransaction"].Copy();

            // When the caller passes no connection, one is opened here from DBToken. Either way
            // Timeout is set to 0 just below, so a connection supplied by the caller is changed as
            // well.
            if (DbConn == null)
            {
                DbConn = new DbConnect();
                DbConn.OpenConnection(DBToken);
                DbConn.Timeout = 0;
                DbConn.IsEncrypt = accesstoken.IsEncrypt;
            }

            DbConn.Timeout = 0;

            // Must run before any GLObj field is tested, because every later branch keys off
            // GLObj.CODE and its flags. GLObj is passed by ref together with the dtGLPara table.
            RenderGLParamData(ref GLObj, ds.Tables["dtGLPara"]);

            if (GLObj.CODE == "GARVOVAN")
            {
                if (GLObj.IsCustomGLReport)
                {
                    foreach (string excl in EXCLITEMList)
                    {
                        // AcceptChanges runs after each pay code, so rows marked deleted are gone
                        // before the next Select. Only GARVOVAN custom reports drop the
                        // EXCLITEMList pay codes.
                        DataRow[] dr = TranTable.Select("PAYCODE ='" + excl + "' ");

                        foreach (DataRow row in dr)
                            row.Delete();
                        TranTable.AcceptChanges();
                    }
                }
            }

            // Main loop, one pass per row of the copied dtEmp table. Each pass isolates that
            // employee's transactions, applies the per-code splits and extra rows, then walks
            // every transaction through the GL header lookup.
            foreach (DataRow dr in EmpTable.Rows)
            {
                empcodelist += "'" + dr["EMP_CODE"].ToString().Trim() + "',";
                #region check if contains trainee
                // For CBTL, a trainee is an employee whose CATEGORY is in TRAINEECATList and whose
                // HIRED_DATE lies between the first day of the month before the period and the
                // last day of the period month, both bounds inclusive. Such an employee gets
                // DIVISION set to FTTRAINEE on the EmpTable copy. period.Value must be a yyyyMM
                // string, because appending 01 has to parse as yyyyMMdd.
                if (GLObj.CODE == "CBTL")
                {
                    if
                        (
                            TRAINEECATList.Contains(dr["CATEGORY"].ToString().Trim())
                            && Convert.ToDateTime(dr["HIRED_DATE"].ToString()) >= Convert.ToDateTime(DateTime.ParseExact(period.Value + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(-1))
                            && Convert.ToDateTime(dr["HIRED_DATE"].ToString()) <= Convert.ToDateTime(DateTime.ParseExact(period.Value + "01", "yyyyMMdd", CultureInfo.InvariantCulture).AddMonths(1).AddDays(-1))
                        )
                    {
                        // This changed division is read when glCategory is DIV. The CBTL SDF
                        // rounding also reads it from EmpTable, mapping FTTRAINEE back to FT for
                        // the amounts it fetches.
                        dr["DIVISION"] = "FTTRAINEE";
                    }
                }
                #endregion

                // UEMS selects an employee's transactions by EMPCODE alone. Every other code also
                // requires the transaction category to equal the employee's CATEGORY, so
                // transactions under another category are not picked up for that employee.
                if (GLObj.CODE == "UEMS")
                    TranTable.DefaultView.RowFilter = "EMPCODE='" + dr["EMP_CODE"].ToString().Trim() + "'";
                else
                    TranTable.DefaultView.RowFilter = "EMPCODE='" + dr["EMP_CODE"].ToString().Trim() + "' and category='" + dr["CATEGORY"].ToString().Trim() + "'";

                // ToTable materialises the filtered view into a new table. The splits and added
                // rows below therefore work on a per-employee copy, and TranTable keeps all
                // employees' rows.
                DataTable dtTrans = (TranTable.DefaultView).ToTable();

                // Each employee needs at least one dtCostCtr row, because CopyToDataTable throws
                // on an empty row array. The first row later supplies Cost_Centre, and having more
                // than one row is what sends P-type lines to SplitInsert.
                DataTable dtCostCtr = System.Data.DataTableExtensions.CopyToDataTable<DataRow>(ds.Tables["dtCostCtr"].Select("EMPCODE='" + dr["EMP_CODE"].ToString().Trim() + "'"));

                // Stays an empty table unless CBTL finds split cost-centre rows for this employee.
                // Its row count later decides whether a DMALLOC debit is split across these rows.
                DataTable dtDMSAlloc_SplitCostCtr = new DataTable();

                if (GLObj.CODE == "CBTL")
                {
                    DataRow[] dr_splitcstctr = ds.Tables["dtDmAllocSplitCostCtr"].Select("EMPCODE='" + dr["EMP_CODE"].ToString().Trim() + "'");

                    if (dr_splitcstctr.Length > 0)
                    {
                        dtDMSAlloc_SplitCostCtr = System.Data.DataTableExtensions.CopyToDataTable<DataRow>(dr_splitcstctr);
                    }
                }

                if (dtTrans == null)
                    return;
                // Each Split_ and Generate_ call takes dtTrans by ref, so later calls see the rows
                // earlier ones left. GARVOVAN runs AWSCPFEMP then BONUCPFEMP, CBTL runs BONUCPFEMP
                // then BONUSDF, and DMES runs BONUCPFEMP. Every code then runs VOLCPF and CPFEMP,
                // and DMES adds the two Generate_ passes after those.
                if (GLObj.CODE == "GARVOVAN")
                {
                    Split_AWSCPFEMP(ref dtTrans, GLObj, reportUtil.IsUsingContractCurrency);
                    Split_BONUCPFEMP(ref dtTrans, GLObj, reportUtil.IsUsingContractCurrency);
                }
                else if (GLObj.CODE == "CBTL")
                {
                    Split_BONUCPFEMP(ref dtTrans, GLObj, reportUtil.IsUsingContractCurrency);
                    Split_BONUSDF(ref dtTrans, GLObj, reportUtil.IsUsingContractCurrency);
                }

                if (GLObj.CODE == "DMES")
                {
                    Split_BONUCPFEMP(ref dtTrans, GLObj, reportUtil.IsUsingContractCurrency);
                }

                Split_VOLCPF(ref dtTrans, GLObj, reportUtil.IsUsingContractCurrency);
                Split_CPFEMP(ref dtTrans, GLObj, reportUtil.IsUsingContractCurrency);

                if (GLObj.CODE == "DMES")
                {
                    Generate_ANLCPF(ref dtTrans, GLObj, period, reportUtil.IsUsingContractCurrency);
                    Generate_ANLBONUCPF(ref dtTrans, GLObj, period, reportUtil.IsUsingContractCurrency);

                }
                // For YKGW, APBS and UEMS, the employee's dtYTDEMPLMAIN rows are looked up by
                // EMP_CODE. InsertAWOWCPFEMPER is called only when at least one such row exists.
                if (GLObj.CODE == "YKGW" || GLObj.CODE == "APBS" || GLObj.CODE == "UEMS")
                {
                    DataRow[] dr2 = ds.Tables["dtYTDEMPLMAIN"].Select("EMP_CODE='" + dr["EMP_CODE"].ToString().Trim() + "'");
                    if (dr2.Count() > 0) InsertAWOWCPFEMPER(ref dtTrans, GLObj, dr2);
                }

                #region CBTL SPECIFIC - ADD DM ALLOCATION INTO_EMPLOYEE 
                if (GLObj.CODE == "CBTL")
                {
                    // A DMALLOC row is added only when DM_ALLOCATION is T and NEW_SALARY is
                    // non-zero. NEW_SALARY becomes AMT_EE and AMT_ER is 0.
                    if (dr["DM_ALLOCATION"].ToString().Trim() == "T")
                    {
                        if (Convert.ToDecimal(dr["NEW_SALARY"].ToString().Trim()) != 0)
                        {
                            DataRow dr_new = dtTrans.NewRow();
                            dr_new["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                            dr_new["PAYCODE"] = "DMALLOC";
                            dr_new["AMT_EE"] = Convert.ToDecimal(dr["NEW_SALARY"].ToString());
                            dr_new["AMT_ER"] = 0;
                            // Context columns are copied from dtTrans.Rows[0], so this employee
                            // must already have at least one transaction row. CATEGORY and CYCLE
                            // are copied only when those columns exist.
                            dr_new["TRIAL_RUN"] = dtTrans.Rows[0]["TRIAL_RUN"].ToString().Trim();
                            dr_new["SELECT"] = dtTrans.Rows[0]["SELECT"].ToString().Trim();
                            dr_new["COMPANY"] = dtTrans.Rows[0]["COMPANY"].ToString().Trim();
                            dr_new["DEPARTMENT"] = dtTrans.Rows[0]["DEPARTMENT"].ToString().Trim();
                            if (dtTrans.Columns.Contains("CATEGORY"))
                                dr_new["CATEGORY"] = dtTrans.Rows[0]["CATEGORY"].ToString().Trim();
                            if (dtTrans.Columns.Contains("CYCLE"))
                                dr_new["CYCLE"] = dtTrans.Rows[0]["CYCLE"].ToString().Trim();
                            // The new row joins the loop below like any other pay code. On the
                            // debit side of a CBTL run it can be split across
                            // dtDMSAlloc_SplitCostCtr.
                            dtTrans.Rows.Add(dr_new);
                        }
                    }
                }
                #endregion

                // glCategory is a class field and is not set in this method. CLS takes
                // CLASSIFICATION_CODE and DIV takes DIVISION. Otherwise DMES joins SECTION and
                // DIVISION with a plus, so S1 and FT give S1+FT, and every other case clears
                // Category. The resulting value is quoted in the error messages below.
                if (glCategory == "CLS") GLObj.Category = dr["CLASSIFICATION_CODE"].ToString().Trim();
                else if (glCategory == "DIV") GLObj.Category = dr["DIVISION"].ToString().Trim();
                else if (GLObj.CODE == "DMES")
                {
                    GLObj.Category = dr["SECTION"].ToString().Trim() + "+" + dr["DIVISION"].ToString().Trim();
                }
                else GLObj.Category = string.Empty;


                // Inner loop over this employee's transaction rows. GLObj is overwritten with the
                // current row's pay code, amounts, cost centre and department before the header
                // lookup, so Get_GLHeaderNew and the insert calls receive the current row's values
                // through it.
                foreach (DataRow drTrans in dtTrans.Rows)
                {
                    // Reset for each row because Get_GLHeaderNew and the insert methods take it by
                    // ref.
                    hashavegllineformat = false;
                    EMPCODE = dr["EMP_CODE"].ToString().Trim();
                    GLObj.PAYCODE = drTrans["PAYCODE"].ToString().Trim();
                    GLObj.AMTEE = drTrans["AMT_EE"].ToString().Trim();
                    GLObj.AMTER = drTrans["AMT_ER"].ToString().Trim();
                    GLObj.Cost_Centre = dtCostCtr.Rows.Count > 0 ? dtCostCtr.Rows[0]["COST_CENTRE"].ToString().Trim() : GLObj.Cost_Centre;
                    GLObj.Cost_Centre_Desc = dtCostCtr.Rows.Count > 0 ? dtCostCtr.Rows[0]["DESC"].ToString().Trim() : GLObj.Cost_Centre_Desc;
                    GLObj.Department = dr["DEPARTMENT"].ToString().Trim();

                    // Voluntary CPF rows with a zero amount on their own side are skipped before
                    // any lookup or logging: VOLEECPF checks AMT_EE and VOLERCPF checks AMT_ER.
                    // Because && binds tighter than ||, the unbracketed second pair still groups
                    // as one condition. Skipped rows are also not added to CurrEmployeePayItems.
                    if
                        (
                            (GLObj.PAYCODE == "VOLEECPF" && decimal.Parse(GLObj.AMTEE) == 0) ||
                             GLObj.PAYCODE == "VOLERCPF" && decimal.Parse(GLObj.AMTER) == 0
                        )
                    {
                        continue;
                    }

                    #region GetGLHeader
                    // Only a result of exactly two header rows is posted. Zero, one, or more than
                    // two rows fall to the else branch, which only logs errors.
                    dtGLHeaderNew = Get_GLHeaderNew(ref hashavegllineformat, GLObj, ds.Tables["dtHeaderNew"]);
                    if (dtGLHeaderNew.Rows.Count == 2)
                    {
                        #region
                        #region GL HEADER
                        // glcounter, currGlHeaderIndex and glHeaderRowCount are set fresh for each
                        // transaction row. The last two are class fields, so their current values
                        // are visible to the insert methods called while this loop runs.
                        glcounter = 0;
                        currGlHeaderIndex = 0;
                        glHeaderRowCount = dtGLHeaderNew.Rows.Count;
                        foreach (DataRow dtgl in dtGLHeaderNew.Rows)
                        {
                            #region NORMAL TRANSACTIONS
                            // SUSPENSE header rows are never posted, and SCS skips GL code 99999.
                            // Both still reach the line-description checks and still advance
                            // currGlHeaderIndex below.
                            if (dtgl["GLCODE"].ToString().Trim() != "SUSPENSE")
                            {
                                if (!(GLObj.CODE == "SCS" && dtgl["GLCODE"].ToString().Trim() == "99999"))
                                {
                                    #region GARVOVAN
                                    // SplitInsert is chosen when all of these hold: the employee
                                    // has more than one cost-centre row, the header row is GLTYPE
                                    // P, and the quoted pay code is not found in
                                    // CouncilItemExcldList. The report must also not be an ACCOR
                                    // or QANTAS BONUACCRU/ANNUACCRU report. For example, two
                                    // cost-centre rows with a P-type header for an unlisted pay
                                    // code go to SplitInsert. Everything else goes to the else
                                    // branch.
                                    if
                                        (
                                            dtCostCtr != null
                                            &&
                                            dtCostCtr.Rows.Count > 1
                                            &&
                                            (
                                                dtgl["GLTYPE"].ToString().Trim() == "P"
                                                && (GLObj.CouncilItemExcldList.IndexOf("'" + GLObj.PAYCODE + "'") == -1)
                                            )
                                            &&
                                            (
                                                (GLObj.CODE != "ACCOR" && GLObj.CODE != "QANTAS")
                                                || !(GLObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU" || GLObj.CustomGLReportType.Trim().ToUpper() == "ANNUACCRU")
                                            )
                                        )
                                    {
                                        // The only combination filtered out is GARVOVAN, a
                                        // customexcel report and the dummy account together;
                                        // dummy-account lines are dropped for that report only.
                                        if
                                            (
                                                GLObj.CODE != "GARVOVAN" || dtgl["GLCODE"].ToString().Trim() != DUMMYACC
                                                || GLObj.CustomGLReportType != "customexcel"
                                            )
                                        {
                                            SplitInsert(ref glcounter, ref hashavegllineformat, GLObj, reportUtil, period, cycle, ds, dt, dr, drTrans, dtgl, dtCostCtr, accesstoken);
                                        }
                                    }
                                    else
                                    {
                                        if
                                            (
                                                GLObj.CODE != "GARVOVAN" || dtgl["GLCODE"].ToString().Trim() != DUMMYACC
                                                || GLObj.CustomGLReportType != "customexcel"
                                            )
                                        {
                                            // In the non-split branch, a GARVOVAN customexcel line
                                            // for any account other than DUMMYACC still goes to
                                            // SplitInsert, even when the employee has a single
                                            // cost-centre row.
                                            if (GLObj.CODE == "GARVOVAN" && GLObj.CustomGLReportType == "customexcel")
                                            {
                                                if (dtgl["GLCODE"].ToString().Trim() != DUMMYACC)
                                                {
                                                    SplitInsert(ref glcounter, ref hashavegllineformat, GLObj, reportUtil, period, cycle, ds, dt, dr, drTrans, dtgl, dtCostCtr, accesstoken);
                                                }
                                            }
                                            else
                                            {
                                                // A CBTL DMALLOC row on the debit side is split over
                                                // the employee's dtDMSAlloc_SplitCostCtr rows when
                                                // any exist. Its credit side, and DMALLOC for an
                                                // employee without split rows, go through
                                                // NormalInsert with the ordinary cost-centre table.
                                                if (GLObj.CODE == "CBTL" && GLObj.PAYCODE == "DMALLOC" && dtgl["Debit_Credit"].ToString().Trim() == "D" && dtDMSAlloc_SplitCostCtr.Rows.Count > 0)
                                                {
                                                    SplitInsert(ref glcounter, ref hashavegllineformat, GLObj, reportUtil, period, cycle, ds, dt, dr, drTrans, dtgl, dtDMSAlloc_SplitCostCtr, accesstoken);
                                                }
                                                else
                                                {
                                                    NormalInsert(ref glcounter, ref hashavegllineformat, GLObj, reportUtil, period, cycle, ds, dt, dr, drTrans, dtgl, dtCostCtr, accesstoken);
                                                }
                                            }
                                        }
                                    }
                                    #endregion
                                }

                            }
                            #endregion

                            GLErrorDAL = new GLErrorLogDAL();
                            // A missing LineDesc is an error only when GLObj.HasGLLine is set.
                            // HasGLHeaderCategory picks the message form, and the second form adds
                            // the category.
                            if (GLObj.HasGLLine && string.IsNullOrEmpty(dtgl["LineDesc"].ToString()) && !GLObj.HasGLHeaderCategory)
                            {
                                GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GL Line Description for PAYCODE: " + GLObj.PAYCODE + " " +
                                    "DR/CR: " + dtGLHeaderNew.Rows[0]["DEBIT_CREDIT"].ToString().Trim();
                                GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                            }

                            if (GLObj.HasGLLine && string.IsNullOrEmpty(dtgl["LineDesc"].ToString()) && GLObj.HasGLHeaderCategory)
                            {
                                GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GL Line Description for PAYCODE: " + GLObj.PAYCODE + " " +
                                    "for Category: " + GLObj.Category.Trim() +
                                    " DR/CR: " + dtGLHeaderNew.Rows[0]["DEBIT_CREDIT"].ToString().Trim();
                                GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                            }

                            // Counts every header row visited, including skipped SUSPENSE and SCS
                            // 99999 rows, so after a posted pair it ends at 2.
                            currGlHeaderIndex++;
                        }

                        #endregion
                        #endregion
                    }
                    else
                    {
                        #region
                        // With no header rows at all, the credit side and the debit side are each
                        // reported missing as a separate log row.
                        if (dtGLHeaderNew.Rows.Count == 0)
                        {
                            GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " for Category: " + GLObj.Category + " DR/CR: C";
                            GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);

                            GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " for Category: " + GLObj.Category + " DR/CR: D";
                            GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                        }
                        else if (dtGLHeaderNew.Rows[0]["DEBIT_CREDIT"].ToString().Trim() == "D")
                        {
                            //If GLCODE is Credit(C), write error in log db
                            GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " for Category: " + GLObj.Category + " DR/CR: C";
                            GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                        }
                        else
                        {
                            //If GLCODE is Debit(D) write error in log db
                            if (GLObj.CODE == "CHEER" || (GLObj.CODE == "CHEERSC" && !GLObj.IsCustomGLReport)) GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: D";
                            else if (GLObj.CODE == "GB" || (GLObj.CODE == "CHEERSC" && GLObj.IsCustomGLReport)) GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " DR/CR: C";
                            else GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " for Category: " + GLObj.Category + " DR/CR: C";
                            // The message logged here was chosen just above. CHEER, and CHEERSC
                            // without a custom report, put the employee CATEGORY where the pay
                            // code would go and report D. GB and custom CHEERSC leave out the
                            // category, and all other codes report C with the category.
                            GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                        }
                        #endregion
                    }
                    #endregion

                    #region BONUCPF CHECKING

                    bool ispayrunqualified = false;

                    // The run qualifies when the cycle string contains B or any digit from 1 to 5
                    // and BONUPARA is BONUS_CPF. For example, a cycle of B qualifies, while a
                    // cycle made only of other characters, such as 6, does not.
                    if
                        (
                            (
                                cycle.sCycle.Contains("B") ||
                                cycle.sCycle.Contains("1") ||
                                cycle.sCycle.Contains("2") ||
                                cycle.sCycle.Contains("3") ||
                                cycle.sCycle.Contains("4") ||
                                cycle.sCycle.Contains("5")
                            ) && GLObj.BONUPARA == "BONUS_CPF"
                        )
                    {
                        ispayrunqualified = true;
                    }

                    // The BONUCPF header check runs only for CPFER rows in a qualifying run.
                    // GLObj.Allow_Code is set to BONUCPF, and GLObj goes to
                    // GLHeaderNew_GetByCategoryAllow_Code over the open connection. If that
                    // returns no rows, nothing is logged.
                    if (GLObj.PAYCODE == "CPFER" && ispayrunqualified)
                    {
                        #region

                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("Allow_Code", "BONUCPF");
                        param.Add("Category", dr["Category"].ToString().Trim());

                        GlheadernewDAL GLheaderNDal = new GlheadernewDAL();
                        GLObj.Allow_Code = "BONUCPF";
                        DataTable dtGLHeaderNewCat = GLheaderNDal.GLHeaderNew_GetByCategoryAllow_Code(GLObj, DbConn);
                        if (dtGLHeaderNewCat.Rows.Count > 0)
                        {
                            GLErrorDAL = new GLErrorLogDAL();
                            // Both accounts blank logs two messages, C then D. Only DR_ACCOUNT
                            // blank logs D messages, and only CR_ACCOUNT blank logs C messages.
                            // Each branch overwrites GLObj.PAYCODE with BONUCPF so the message
                            // names that code; the next transaction row sets PAYCODE again from
                            // its own data.
                            if (dtGLHeaderNewCat.Rows[0]["DR_ACCOUNT"].ToString().Trim() == string.Empty && dtGLHeaderNewCat.Rows[0]["CR_ACCOUNT"].ToString().Trim() == string.Empty)
                            {
                                GLObj.PAYCODE = "BONUCPF";
                                GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " for Category: " + GLObj.Category + " DR/CR: C";
                                GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);

                                GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " for Category: " + GLObj.Category + " DR/CR: D";
                                GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                            }
                            else if (dtGLHeaderNewCat.Rows[0]["DR_ACCOUNT"].ToString() == string.Empty)
                            {
                                //If GLCODE is Credit(C), write error in log db
                                GLObj.PAYCODE = "BONUCPF";
                                if (GLObj.CODE == "CHEER" || (GLObj.CODE == "CHEERSC" && !GLObj.IsCustomGLReport))
                                {
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: D";
                                    GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                                }
                                if (GLObj.CODE == "GB" || (GLObj.CODE == "CHEERSC" && GLObj.IsCustomGLReport))
                                {
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " DR/CR: D";
                                    GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                                }
                                else
                                {
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " for Category: " + GLObj.Category + " DR/CR: D";
                                    GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                                }
                            }
                            else if (dtGLHeaderNewCat.Rows[0]["CR_ACCOUNT"].ToString() == string.Empty)
                            {
                                GLObj.PAYCODE = "BONUCPF";
                                if (GLObj.CODE == "CHEER" || (GLObj.CODE == "CHEERSC" && !GLObj.IsCustomGLReport))
                                {
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: C";
                                    GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                                }
                                if (GLObj.CODE == "GB" || (GLObj.CODE == "CHEERSC" && GLObj.IsCustomGLReport))
                                {
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " DR/CR: C";
                                    GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                                }
                                else
                                {
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " for Category: " + GLObj.Category + " DR/CR: C";
                                    GLErrorDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, DbConn);
                                }
                            }
                        }
                        #endregion
                    }

                    #endregion

                    // CurrEmployeePayItems and trxRowIndex are class fields. They are updated for
                    // every transaction row that passed the zero-amount voluntary CPF check,
                    // whether or not a header pair was found.
                    CurrEmployeePayItems.Add(drTrans["PAYCODE"].ToString().Trim());
                    trxRowIndex++;
                }
                EmpCount++;
            }

            #region Generate LUMPSUM
            // Lump-sum netting runs only when GL_LUMP_SUM is T. Each row of dt is paired with the
            // first row that has the same key columns and the opposite Debit_Credit, and the
            // smaller side is netted into the larger. Rows to drop are collected in row2remove and
            // removed only after the scan, so the indexes that i walks stay stable.
            if (GLObj.GL_LUMP_SUM == "T")
            {

                List<DataRow> row2remove = new List<DataRow>();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];

                    // A row already queued for removal is not used as a starting row. The checks
                    // below also keep it from being taken again as a counterpart.
                    if (!row2remove.Contains(dr))
                    {
                        // The RowFilter is set on dt.DefaultView itself, so the last filter stays
                        // on that view after the loop. The SDF rounding further down sets its own
                        // filter on the same view before reading from it.
                        DataView dv = dt.DefaultView;
                        // The key columns differ per client code. GARVOVAN chooses its set by
                        // report type, and UEMS, CBTL and DMES each have their own set, while all
                        // others match on GLCode alone. Single quotes in GL_MEMOLINE and LineDesc
                        // are doubled so the value stays inside the quoted literal of the filter
                        // expression.
                        if (GLObj.CODE == "GARVOVAN")
                        {
                            if (GLObj.GLProcessReportType == "text" && GLObj.CustomGLReportType == "")
                                dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() +
                                    "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim()
                                    + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                                    + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim()
                                    + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim()
                                    + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim()
                                    + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") +
                                     "' AND CL_DESC='" + dr["CL_DESC"].ToString().Trim() + "'";
                            else if (GLObj.GLProcessReportType == "text" && GLObj.CustomGLReportType == "splittext")
                                dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() +
                                   "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim()
                                   + "' AND GLCode='" + dr["GLCode"].ToString().Trim()
                                   + "' AND SAP_COMPANYAREACODE='" + dr["SAP_COMPANYAREACODE"].ToString().Trim()
                                   + "' AND SAPCODE='" + dr["SAPCODE"].ToString().Trim()
                                   + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim()
                                   + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim()
                                   + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") +
                                    "'";
                            else
                                dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() +
                                    "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim()
                                    + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim()
                                    + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim()
                                    + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "'";

                        }
                        else if (GLObj.CODE == "UEMS")
                            dv.RowFilter =
                              " Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim()
                                   + "' AND GLCODE='" + dr["GLCODE"].ToString().Trim()
                                   + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim()
                                   + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "CBTL")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() +
                                    "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim()
                                    + "' AND Account_Type='" + dr["Account_Type"].ToString().Trim()
                                    + "' AND NonLedger_Account='" + dr["NonLedger_Account"].ToString().Trim()
                                    + "' AND MAIN_ACCOUNT='" + dr["MAIN_ACCOUNT"].ToString().Trim()
                                    + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim()
                                    + "' AND INVOICE='" + dr["INVOICE"].ToString().Trim()
                                    + "' AND DOCUMENT='" + dr["DOCUMENT"].ToString().Trim()
                                    + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim()
                                    + "' AND DIVISION='" + dr["DIVISION"].ToString().Trim()
                                    + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() + "'";
                        else if (GLObj.CODE == "DMES")
                            dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim()
                                + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                + "' AND ACCOUNT_NUMBER = '" + dr["ACCOUNT_NUMBER"].ToString().Trim()
                                + "' AND REMARK='" + dr["REMARK"].ToString().Trim()
                                + "' AND ID_FOR_SPLIT='" + dr["ID_FOR_SPLIT"].ToString().Trim()
                                + "'";
                        else
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() +
                                "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() + "'";

                        // Worked case: a row with ShowDebit 100 and a counterpart with ShowCredit
                        // 30 leaves the row at ShowDebit 100 - 30 = 70, marked D, and queues the
                        // counterpart for removal. The row's ShowCredit and the counterpart's
                        // other side are not changed.
                        if (dv.Count > 0)
                        {
                            if
                                (
                                    Convert.ToDecimal(dr["ShowDebit"]) > Convert.ToDecimal(dv[0]["ShowCredit"])
                                    && !row2remove.Contains(dv[0].Row)
                                )
                            {
                                dr["ShowDebit"] = Convert.ToDecimal(dr["ShowDebit"]) - Convert.ToDecimal(dv[0]["ShowCredit"]);
                                dr["Debit_Credit"] = "D";
                                row2remove.Add(dv[0].Row);
                            }
                            else if (
                                Convert.ToDecimal(dr["ShowCredit"]) > Convert.ToDecimal(dv[0]["ShowDebit"])
                                && !row2remove.Contains(dv[0].Row)
                                    )
                            {
                                dr["ShowCredit"] = Convert.ToDecimal(dr["ShowCredit"]) - Convert.ToDecimal(dv[0]["ShowDebit"]);
                                dr["Debit_Credit"] = "C";
                                row2remove.Add(dv[0].Row);
                            }
                            else if (GLObj.CODE == "BMWL" && Convert.ToDecimal(dr["ShowCredit"]) == Convert.ToDecimal(dv[0]["ShowDebit"]) && Convert.ToDecimal(dr["ShowDebit"]) == Convert.ToDecimal(dv[0]["ShowCredit"]))
                            {
                                // A counterpart already queued was netted with another row, so
                                // this row stays.
                                if (!row2remove.Contains(dv[0].Row))
                                {
                                    row2remove.Add(dv[0].Row);
                                    row2remove.Add(dr);
                                }
                            }
                            else if (Convert.ToDecimal(dr["ShowCredit"]) == Convert.ToDecimal(dv[0]["ShowDebit"]) && Convert.ToDecimal(dr["ShowDebit"]) == Convert.ToDecimal(dv[0]["ShowCredit"]))
                            {
                                if (!row2remove.Contains(dv[0].Row)) row2remove.Add(dv[0].Row);
                                if (!row2remove.Contains(dr)) row2remove.Add(dr);
                            }
                        }
                    }
                }

                // Removal happens only here, after all netting is done. AcceptChanges after each
                // Remove commits that removal before the next one.
                foreach (DataRow dr in row2remove)
                {
                    dt.Rows.Remove(dr);
                    dt.AcceptChanges();
                }
            }
            #endregion

            #region

            // GLErrorLogReport_GetAll reads the log back over the same connection used for every
            // insert above. Its table is returned to the caller as GLERRORLOG, and any row in it
            // switches the SDF rounding off.
            DataTable dtGlErrorLogFinal;
            GLErrorDAL = new GLErrorLogDAL();
            dtGlErrorLogFinal = GLErrorDAL.GLErrorLogReport_GetAll(DbConn);

            // SDF rounding runs only when SDFRounding is T and the log read back is empty. Each
            // branch subtracts the fractional part of an SDF total, fetched separately through
            // PHtrxDAL, from selected SDF debit and credit lines in dt.
            if (GLObj.SDFRounding.Trim() == "T" && dtGlErrorLogFinal.Rows.Count == 0)
            {
                #region
                PHtrxDAL PH_trxDAL = new PHtrxDAL();
                
                if (GLObj.CODE == "CBTL")//SPECIAL
                {
                    #region
                    // CBTL fetches SDF AMT_ER per employee, division and cost centre.
                    // DefaultCostCentre and the query object are passed along with period and
                    // cycle.
                    DataTable dtNewAmt = PH_trxDAL.GetAMT_ERbyEMPNOAndDivisionAndCostCentre(period.Value, "SDF", DefaultCostCentre, cycle.sCycle, query, DbConn);//get non-rounded amt_er by division & cost centre
                    

                    //UPDATE DIVISION DATA FOR ALL EMPLOYEES BASED ON DIVISION FROM TABLE EMPLOYEE
                    foreach (DataRow _drEmp in EmpTable.Rows)
                    {
                        DataRow[] _drNewAmt = dtNewAmt.Select("EMPCODE='" + _drEmp["EMP_CODE"].ToString().Trim() + "'");

                        if (_drNewAmt.Length > 0)
                        {
                            _drNewAmt[0]["DIVISION"] = _drEmp["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : _drEmp["DIVISION"].ToString().Trim();
                        }
                    }

                    // EMPCODE is dropped once the division update no longer needs it. The rows are
                    // then grouped by trimmed DIVISION and COST_CENTRE, and each group contributes
                    // its first row, passed through SetField with the group's summed AMT_ER.
                    dtNewAmt.Columns.Remove("EMPCODE");
                    dtNewAmt.AcceptChanges();
                    //END UPDATE DIVISION

                    DataTable dtGroupNewAmt = System.Data.DataTableExtensions.CopyToDataTable<DataRow>
                       (from r in dtNewAmt.AsEnumerable()
                        group r by new
                        {
                            DIVISION = r.Field<string>("DIVISION").Trim(),
                            COST_CENTRE = r.Field<string>("COST_CENTRE").Trim()
                        } into g
                        select g.First().SetField("AMT_ER", g.Sum(r => decimal.Parse(r["AMT_ER"].ToString().Trim()))));

                    // Only the first SDF header with a non-empty CR_ACCOUNT is used below, so at
                    // least one must exist whenever a division is processed.
                    DataRow[] drHeaderNewGetAll = ds.Tables["dtHeaderNewGetAll"].Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>''");

                    DataView dv = new DataView(dt);
                    // Distinct DIVISION and Cost_Centre pairs are taken from dt, and pairs with an
                    // empty cost centre are dropped. CopyToDataTable needs at least one pair to
                    // remain.
                    DataTable dtDivision = dv.ToTable(true, "DIVISION", "Cost_Centre");

                    DataTable dtGrpDivisionCC = System.Data.DataTableExtensions.CopyToDataTable<DataRow>(from r in dtDivision.AsEnumerable()
                                                                                                         where r.Field<string>("Cost_Centre").Trim() != ""
                                                                                                         select r);
                    dtDivision.Clear();
                    dtDivision = dtGrpDivisionCC;

                    for (int i = 0; i < dtDivision.Rows.Count; i++)
                    {
                        // drDin holds this division's SDF credit lines on the header's CR_ACCOUNT
                        // that are not 0.00. If there are none, the division is left untouched.
                        DataRow[] drDin = dt.Select("PayCode='SDF' AND GLCode='" + drHeaderNewGetAll[0]["CR_ACCOUNT"].ToString().Trim() + "' and DIVISION='" + dtDivision.Rows[i]["DIVISION"] + "' and ShowCredit <> '0.00'");

                        if (drDin.Length > 0)
                        {
                            decimal dPAY_CR;
                            // dPAY_CR is the largest SDF debit for this division and cost centre.
                            // When Compute finds no row its result prints as empty, TryParse fails
                            // and dPAY_CR stays 0.
                            decimal.TryParse(dt.Compute("MAX(ShowDebit)", "PayCode='SDF' and DIVISION='" + dtDivision.Rows[i]["DIVISION"] + "' and COST_CENTRE='" + dtDivision.Rows[i]["COST_CENTRE"] + "'").ToString(), out dPAY_CR);

                            DataView dvGetKey = dt.DefaultView;
                            // keyCostCentre is read from the first SDF row of the division, in any
                            // cost centre, whose ShowDebit equals that maximum, so at least one
                            // such row must exist.
                            dvGetKey.RowFilter = "PayCode='SDF' and DIVISION='" + dtDivision.Rows[i]["DIVISION"] + "' and ShowDebit='" + dPAY_CR + "'";
                            string keyCostCentre = dvGetKey[0]["COST_CENTRE"].ToString();

                            DataRow[] drRoundValue = dtGroupNewAmt.Select("DIVISION='" + dtDivision.Rows[i]["DIVISION"] + "' AND COST_CENTRE='" + dtDivision.Rows[i]["COST_CENTRE"] + "'");

                            // The fraction is made from the digits after the decimal point of the
                            // grouped AMT_ER, so the value must contain a point. Worked case:
                            // AMT_ER 1234.56 gives Round[1] = 56 and a fraction of 0.56. With
                            // dPAY_CR at 300.00, keyAmount becomes 299.44.
                            string[] Round = drRoundValue[0]["AMT_ER"].ToString().Split('.');

                            decimal keyAmount = dPAY_CR - Convert.ToDecimal("0." + Round[1]);

                            decimal CR = Convert.ToDecimal(drDin[0]["ShowCredit"]) - Convert.ToDecimal("0." + Round[1]);

                            foreach (DataRow dr in drDin)
                            {
                                // Only the first drDin row is reduced by the fraction. drDin is
                                // already limited to SDF lines on CR_ACCOUNT, so this is the first
                                // credit line found.
                                if (dr["Paycode"].ToString() == "SDF" && dr["GLcode"].ToString().Trim() == drHeaderNewGetAll[0]["CR_ACCOUNT"].ToString().Trim())
                                {
                                    dr["ShowCredit"] = Convert.ToDecimal(dr["ShowCredit"]) - Convert.ToDecimal("0." + Round[1]);
                                    break;
                                }

                            }

                            // The first SDF debit at the maximum, in the same division and key
                            // cost centre, is set to keyAmount. The break limits the change to one
                            // row.
                            DataRow[] drArray = dt.Select("Paycode = 'SDF' and ShowDebit = '" + dPAY_CR + "' and DIVISION='" + dtDivision.Rows[i]["DIVISION"].ToString().Trim() + "' and COST_CENTRE='" + keyCostCentre.Trim() + "'");
                            foreach (DataRow _tmpdr in drArray)
                            {
                                _tmpdr["ShowDebit"] = keyAmount;
                                break;
                            }
                        }
                    }
                    #endregion
                }
                else if (GLObj.CODE == "DMES")
                {
                #region
                    // DMES fetches SDF AMT_ER per company. For each company with a positive amount
                    // that has a fractional part, that fraction is removed once from the credit
                    // lines and once from the debit lines. The walk goes through the SDF header
                    // rows that have both accounts and stops once both remainders reach 0.
                    DataTable dtNewAmt = PH_trxDAL.GetAMT_ERbyCompany(period.Value, "SDF", cycle.sCycle, query, DbConn);

                    //Get Company variable instead of hardcoded "COMPANY"
                    string _strCompany = "Company";

                    if (GLObj.CODE == "SABRE")
                        _strCompany = "COMPANY_CODE";

                    foreach (DataRow rowNewAmt in dtNewAmt.Rows)
                    {
                        string[] Round = rowNewAmt["AMT_ER"].ToString().Split('.');
                        if (Convert.ToDecimal(rowNewAmt["AMT_ER"]) > 0 && Round.Length>1)
                        {
                            decimal dCR = Convert.ToDecimal("0." + Round[1]);
                            decimal remainDecimal_CR = dCR;
                            decimal remainDecimal_DR = dCR;
                            DataRow[] drGLHeader = ds.Tables["dtHeaderNewGetAll"].Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>'' and DR_ACCOUNT is not null and DR_ACCOUNT<>''");
                            foreach (DataRow drSDF in drGLHeader)
                            {
                                if (remainDecimal_CR == 0 && remainDecimal_DR == 0)
                                {
                                    break;
                                }

                                if (remainDecimal_CR > 0)
                                {
                                    // Credit lines are matched on the header's CR_ACCOUNT, the
                                    // company and side C. For DMES, SABRE, NBSG and RSS they must
                                    // also match the LineDesc that GetGLLINEDescByID finds for
                                    // CRLineID in GLLINESORTING. They come sorted by ShowCredit
                                    // descending, so the largest line absorbs the fraction first.
                                    DataRow[] drDataCredit = null;
                                    //SABRE used COMPANY_CODE in place of COMPANY
                                    if (GLObj.CODE == "DMES" || GLObj.CODE == "SABRE" || GLObj.CODE == "NBSG" || GLObj.CODE == "RSS")
                                    {
                                        drDataCredit = dt.Select("GLCode = '" + drSDF["CR_ACCOUNT"] +
                                    "' AND " + _strCompany + " = '" + rowNewAmt["COMPANY"].ToString().Trim() +
                                    "' AND Debit_Credit = 'C' AND LineDesc = '" + GetGLLINEDescByID(drSDF["CRLineID"].ToString().Trim(), ds.Tables["GLLINESORTING"]).Trim() + "'", "ShowCredit DESC");
                                    }
                                    else
                                    {
                                        drDataCredit = dt.Select("GLCode = '" + drSDF["CR_ACCOUNT"] +
                                            "' AND " + _strCompany + " = '" + rowNewAmt["COMPANY"].ToString().Trim() +
                                            "' AND Debit_Credit = 'C'", "ShowCredit DESC");
                                    }
                                    foreach (DataRow dr in drDataCredit)
                                    {
                                        // A DBNull ShowCredit prints as an empty string and is
                                        // skipped rather than converted.
                                        if (dr["ShowCredit"].ToString().Trim() == "")
                                        {
                                            continue;
                                        }

                                        // Worked case: a fraction of 0.37 against lines of 0.25
                                        // and 0.10. The 0.25 line goes to -0.12, is set to 0, and
                                        // 0.12 carries on. The 0.10 line goes to -0.02, is set to
                                        // 0, and 0.02 carries to the next SDF header row. A line
                                        // that stays at or above 0 takes the rest and ends the
                                        // walk.
                                        dr["ShowCredit"] = Convert.ToDecimal(dr["ShowCredit"]) - remainDecimal_CR;

                                        if (Convert.ToDecimal(dr["ShowCredit"]) < 0)
                                        {
                                            remainDecimal_CR = Convert.ToDecimal(dr["ShowCredit"]) * -1;
                                            dr["ShowCredit"] = 0;

                                        }
                                        else
                                        {
                                            remainDecimal_CR = 0;
                                            break;
                                        }
                                    }
                                }

                                // The debit side mirrors the credit side using DR_ACCOUNT,
                                // DRLineID, side D and ShowDebit, and it keeps its own remainder.
                                if (remainDecimal_DR > 0)
                                {
                                    DataRow[] drDataDebit = null;
                                    //SABRE used COMPANY_CODE in place of COMPANY
                                    if (GLObj.CODE == "DMES" || GLObj.CODE == "SABRE" || GLObj.CODE == "NBSG" || GLObj.CODE == "RSS")
                                    {
                                        drDataDebit = dt.Select("GLCode = '" + drSDF["DR_ACCOUNT"] +
                                    "' AND " + _strCompany + " = '" + rowNewAmt["COMPANY"].ToString().Trim() +
                                    "' AND Debit_Credit = 'D' AND LineDesc = '" + GetGLLINEDescByID(drSDF["DRLineID"].ToString().Trim(), ds.Tables["GLLINESORTING"]).Trim() + "'", "ShowDebit DESC");
                                    }
                                    else
                                    {
                                        drDataDebit = dt.Select("GLCode = '" + drSDF["DR_ACCOUNT"] +
                                            "' AND " + _strCompany + " = '" + rowNewAmt["COMPANY"].ToString().Trim() +
                                            "' AND Debit_Credit = 'D'", "ShowDebit DESC");
                                    }
                                    
                                    foreach (DataRow dr in drDataDebit)
                                    {
                                        if (dr["ShowDebit"].ToString().Trim() == "")
                                        {
                                            continue;
                                        }
                                        dr["ShowDebit"] = Convert.ToDecimal(dr["ShowDebit"]) - remainDecimal_DR;

                                        if (Convert.ToDecimal(dr["ShowDebit"]) < 0)
                                        {

                                            remainDecimal_DR = Convert.ToDecimal(dr["ShowDebit"]) * -1;
                                            dr["ShowDebit"] = 0;

                                        }
                                        else
                                        {
                                            remainDecimal_DR = 0;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                #endregion
                }
                else
                {
                    
                    // For all other codes, _PAY_CR is the SDF AMT_ER total for the period and
                    // cycle, and only its fraction is used.
                    decimal _PAY_CR = 0;
                    _PAY_CR = Convert.ToDecimal(PH_trxDAL.GetAMT_ER(period.Value, "SDF", cycle.sCycle, query, DbConn));

                    // With category headers, the SDF header is looked up for GLObj.Category, which
                    // at this point still holds the value set for the last employee in the loop.
                    // Only the first matching header is used, so one must exist.
                    DataRow[] drHeaderNewGetAll = (GLObj.HasGLHeaderCategory) ? ds.Tables["dtHeaderNewGetAll"].Select("ALLOW_CODE ='SDF' AND CATEGORY='" + GLObj.Category + "'") : ds.Tables["dtHeaderNewGetAll"].Select("ALLOW_CODE ='SDF'");
                    // With GL lines on, the credit and debit LineDesc texts for that header are
                    // looked up in GLLINESORTING. They later decide which lines are changed.
                    string GLLINEIDCR = (GLObj.HasGLLine) ? GetGLLINEDescByID(drHeaderNewGetAll[0]["CRLineID"].ToString().Trim(), ds.Tables["GLLINESORTING"]).Trim() : string.Empty;
                    string GLLINEIDDR = (GLObj.HasGLLine) ? GetGLLINEDescByID(drHeaderNewGetAll[0]["DRLineID"].ToString().Trim(), ds.Tables["GLLINESORTING"]).Trim() : string.Empty;
                    // drDin holds credit lines on the header's CR_ACCOUNT that are not 0.00,
                    // narrowed to the credit LineDesc when GL lines are on. drHeaderNew only
                    // confirms that some SDF row exists in dt.
                    DataRow[] drDin = (GLObj.HasGLLine) ? dt.Select("GLCode='" + drHeaderNewGetAll[0]["CR_ACCOUNT"].ToString().Trim() + "' AND ShowCredit <> '0.00'" + " AND LineDesc = '" + GLLINEIDCR + "'") : dt.Select("GLCode='" + drHeaderNewGetAll[0]["CR_ACCOUNT"].ToString().Trim() + "' AND ShowCredit <> '0.00'");
                    DataRow[] drHeaderNew = dt.Select("PayCode='SDF'"); // to get the count to check for the pay_code

                    if (drDin.Length > 0 && drHeaderNew.Length > 0)
                    {
                        decimal PAY_CR;
                        PAY_CR = 0;
                        // Only ZALSAZO and ST limit the largest SDF debit to the current category.
                        // Everyone else uses the largest SDF debit overall.
                        if (GLObj.CODE == "ZALSAZO" || GLObj.CODE == "ST")
                            PAY_CR = (GLObj.HasGLHeaderCategory) ? (decimal)dt.Compute("MAX(ShowDebit)", "PayCode='SDF'" + "AND CATEGORY='" + GLObj.Category + "'") : (decimal)dt.Compute("MAX(ShowDebit)", "PayCode='SDF'");
                        else
                            PAY_CR = (decimal)dt.Compute("MAX(ShowDebit)", "PayCode='SDF'");

                        // Worked case: _PAY_CR 1234.56 gives a fraction of 0.56. With PAY_CR at
                        // 410.00, keyAmount is 409.44, and CR is the first drDin credit minus
                        // 0.56. A whole total such as 1500 has no decimal part, so the fraction is
                        // 0.00 and both values keep their amounts.
                        string[] Round = _PAY_CR.ToString().Split('.');
                        decimal keyAmount = PAY_CR - Convert.ToDecimal("0." + (Round.Length > 1 ? Round[1] : "00"));
                        decimal CR = Convert.ToDecimal(drDin[0]["ShowCredit"]) - Convert.ToDecimal("0." + (Round.Length > 1 ? Round[1] : "00"));
                        int CR_decimal = 0;

                        //-- EXCLITAS ROUNDING PROCESS --
                        bool IsExclitas = dt.AsEnumerable().Any(row => row.Field<string>("PayCode") == "SDF"
                                                            && row.Field<string>("Debit_Credit") == "C"
                                                            && row.Field<decimal>("Amount1") == row.Field<decimal>("ShowCredit"));
                        // IsExclitas is true when any SDF credit line in dt has Amount1 equal to
                        // ShowCredit. It is forced false for the EXCLITAS code, which therefore
                        // always takes the path that sets CR on a single line.
                        if (GLObj.CODE == "EXCLITAS") IsExclitas = false;
                        bool found = false;
                        foreach (DataRow dr in drDin)
                        {
                            // On the flag path, every SDF credit line on CR_ACCOUNT is floored to
                            // a whole amount; for example, 120.45 becomes 120 and adds 45 to
                            // CR_decimal. Otherwise only the first credit line on CR_ACCOUNT with
                            // the matching LineDesc is set to CR, and the loop stops.
                            if (IsExclitas)
                            {
                                if (dr["Paycode"].ToString() == "SDF" && dr["GLcode"].ToString().Trim() == drHeaderNewGetAll[0]["CR_ACCOUNT"].ToString().Trim())
                                {
                                    string[] tmp = dr["ShowCredit"].ToString().Split('.');
                                    CR_decimal += Convert.ToInt32(tmp.Length > 1 ? tmp[1] : "0");
                                    dr["ShowCredit"] = Math.Floor(Convert.ToDecimal(dr["ShowCredit"]));
                                }
                            }
                            else
                            {
                                if (dr["GLcode"].ToString().Trim() == drHeaderNewGetAll[0]["CR_ACCOUNT"].ToString().Trim()
                                    && dr["Debit_Credit"].ToString().Trim() == "C" && (!GLObj.HasGLLine || (GLObj.HasGLLine && dr["LineDesc"].ToString().Trim() == GLLINEIDCR)))
                                {
                                    dr["ShowCredit"] = CR;
                                    break;
                                }
                            }
                        }

                        // Debit lines are matched on DR_ACCOUNT and on ShowDebit printing exactly
                        // as PAY_CR prints, so the comparison is between their text forms. Each
                        // match is set to keyAmount. The loop stops after the first match except
                        // for GB, where every matching line is set.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (IsExclitas)
                            {
                                if (dt.Rows[i]["Paycode"].ToString() == "SDF" && dt.Rows[i]["GLcode"].ToString().Trim() == drHeaderNewGetAll[0]["DR_ACCOUNT"].ToString().Trim() && dt.Rows[i]["ShowDebit"].ToString() == PAY_CR.ToString())
                                {
                                    dt.Rows[i]["ShowDebit"] = keyAmount;
                                    found = true;
                                }
                            }
                            else
                            {
                                if (dt.Rows[i]["GLcode"].ToString().Trim() == drHeaderNewGetAll[0]["DR_ACCOUNT"].ToString().Trim() && dt.Rows[i]["Debit_Credit"].ToString().Trim() == "D"
                                    && dt.Rows[i]["ShowDebit"].ToString() == PAY_CR.ToString() && (!GLObj.HasGLLine || (GLObj.HasGLLine && dt.Rows[i]["LineDesc"].ToString().Trim() == GLLINEIDDR)))
                                {
                                    dt.Rows[i]["ShowDebit"] = keyAmount;
                                    found = true;
                                }
                            }
                            if (found && GLObj.CODE != "GB")
                            {
                                break;
                            }
                        }
                        // FinishedLoop is a class field that is set only in this branch, once the
                        // SDF lines have been processed.
                        FinishedLoop = true;
                    }
                }
                #endregion
            }
            #endregion

            #region GL Summary

            // Drops the trailing comma, so 'A01','B02', becomes 'A01','B02'. With no employees the
            // list becomes two single quotes, so the value handed on is never empty.
            empcodelist = empcodelist.Trim() == string.Empty ? "''" : empcodelist.Substring(0, empcodelist.LastIndexOf(','));

            #region SPLIT VALUES (HARDCODED CASH & CHEQ)
            // UEMS hands the NEGATIVE_NETT_PAY transactions with a negative AMT_EE, taken from the
            // full TranTable copy, to the variant that excludes them. Every other code uses
            // SplitPayItems. Both receive dt by ref, with CHEQ and CASH as the items to split.
            if (GLObj.CODE == "UEMS")
            {
                DataRow[] BankColumn = TranTable.Select("PayCode='NEGATIVE_NETT_PAY' And AMT_EE < 0 ");
                SplitPayItemsExcludeNegativeNettPay(new List<string> { "CHEQ", "CASH" }, ref dt, ref BankColumn, ds.Tables["GLLINESORTING"], ds.Tables["dtHeaderNewGetAll"], ds.Tables["dtGLCode"], reportUtil, period, cycle, empcodelist, GLObj, query, accesstoken, DbConn);
            }
            else
                SplitPayItems(new List<string> { "CHEQ", "CASH" }, ref dt, ds.Tables["GLLINESORTING"], ds.Tables["dtHeaderNewGetAll"], period, cycle, empcodelist, GLObj, query, accesstoken, DbConn);
            #endregion

            #region SORTING CBTL AND DMES
            if (GLObj.CODE == "CBTL")
            {
                // CBTL first runs RemoveASACC on dt, then collapses rows that share the same
                // eleven trimmed key columns into one. Amount1, ShowDebit and ShowCredit are
                // summed with decimal.Parse, so those columns must hold parseable text in every
                // row. dt is replaced by the grouped table.
                RemoveASACC(ref dt);

                dt = System.Data.DataTableExtensions.CopyToDataTable<DataRow>
                       (from r in dt.AsEnumerable()
                        group r by new
                        {
                            GLCode = r.Field<string>("GLCode").Trim(),
                            Debit_Credit = r.Field<string>("Debit_Credit").Trim(),
                            Account_Type = r.Field<string>("Account_Type").Trim(),
                            NonLedger_Account = r.Field<string>("NonLedger_Account").Trim(),
                            MAIN_ACCOUNT = r.Field<string>("MAIN_ACCOUNT").Trim(),
                            ACCOUNT = r.Field<string>("ACCOUNT").Trim(),
                            INVOICE = r.Field<string>("INVOICE").Trim(),
                            DOCUMENT = r.Field<string>("DOCUMENT").Trim(),
                            DESCRIPTION = r.Field<string>("DESCRIPTION").Trim(),
                            DIVISION = r.Field<string>("DIVISION").Trim(),
                            COST_CENTRE = r.Field<string>("COST_CENTRE").Trim()
                        } into g
                        select g.First().SetField("Amount1", g.Sum(r => decimal.Parse(r["Amount1"].ToString().Trim()))).SetField("ShowDebit", g.Sum(r => decimal.Parse(r["ShowDebit"].ToString().Trim()))).SetField("ShowCredit", g.Sum(r => decimal.Parse(r["ShowCredit"].ToString().Trim()))));
                dt.TableName = "Result";
            }
            else if (GLObj.CODE == "DMES" && GLObj.GLProcessReportType == "text")
            {
                // DMES text reports pass dt by ref to renderShowToAmountDebitCredit instead of
                // grouping it.
                renderShowToAmountDebitCredit(ref dt);
            }
            #endregion

            #region

            dt.TableName = "Result";

            // Sorting uses a new DataView, so the filter left on dt.DefaultView does not apply.
            // CBTL sorts by division, then account type descending. GARVOVAN text sorts by GL
            // code, SAP codes and memo line, and all others use reportUtil.OrderBy.
            DataView oDataView = new DataView(dt);
            if (GLObj.CODE == "CBTL")
            {
                oDataView.Sort = "DIVISION ASC,ACCOUNT_TYPE DESC";
            }
            else if (GLObj.CODE == "GARVOVAN" && GLObj.GLProcessReportType == "text")
            {
                oDataView.Sort = "GLCODE, SAPCODE, SAP_INTERNALCODE, GL_MEMOLINE ASC";
            }
            else
            {
                oDataView.Sort = reportUtil.OrderBy;
            }
            DataTable dtsorted = new DataTable();
            // The sorting table is copied before ds is replaced. A table that still belongs to one
            // DataSet cannot be added to another, and the old ds is dropped on the following
            // lines.
            dtsorted = ds.Tables["GLLINESORTING"].Copy();
            dtsorted.TableName = "GLLINESORTING";

            // Assigning a new DataSet through ref replaces the caller's set. It holds Result,
            // GLERRORLOG and GLLINESORTING, plus Division for CBTL.
            ds = new DataSet();
            ds.Tables.Add(oDataView.ToTable());
            dtGlErrorLogFinal.TableName = "GLERRORLOG";
            ds.Tables.Add(dtGlErrorLogFinal);
            ds.Tables.Add(dtsorted);

            #region Extract Division for Company Name
            if (GLObj.CODE == "CBTL")
            {
                DataTable DivisionNotDistinct = new DataTable();
                // Distinct on the anonymous type compares by DIVISION value, so each division
                // appears once. The table built by ObjectModelCollectionHelper is renamed Division
                // before it is added.
                DivisionNotDistinct = ObjectModelCollectionHelper.ToDataTable(dt.AsEnumerable().Select(s => new { DIVISION = s.Field<string>("DIVISION") }).Distinct(), "Result");
                DivisionNotDistinct.TableName = "Division";
                ds.Tables.Add(DivisionNotDistinct);
            }
            #endregion

            hashavegllineformat = false;
            #endregion
            #endregion
        }
        #endregion
    }
}
