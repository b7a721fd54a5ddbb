/*
 * Turns one period's payroll transactions into general-ledger journal lines, with per-client
 * variants chosen by GLObj.CODE, country and report-type flags. For each employee in dtEmp,
 * MainGLProcess copies that employee's rows out of dtTransaction, applies code-specific splits,
 * resolves the cost-centre allocation and GL category into GLObj, logs validation errors and, per
 * transaction, has insert helpers append debit and credit lines to dt. It then nets opposite
 * lines, adjusts SDF rounding, splits bank payment items, regroups and sorts dt, and adds the
 * result tables to ds. GLObj and class fields such as FinishedLoop carry state between these
 * steps, and one code can also post the result as journals through dbConn2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using Code = Lorrerex.eSolution.ePayroll.BO.Code;
using EpayrollServiceLibrary;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, IGLBAL
    {

        /// <summary>
        /// dt is the working table of GL lines: the insert helpers fill it during the employee
        /// loop, and later stages net, adjust, regroup and sort it. ds receives the output tables.
        /// EMPCODE is a ref parameter that ends holding the employee code of the last transaction
        /// row visited. glErrorLogDAL collects validation messages, and the error count read back
        /// after the loop decides whether SDF rounding and journal posting run. dbConn2 is used
        /// only in the journal-posting block near the end.
        /// </summary>
        public void MainGLProcess(ref DataSet ds, DataTable dt, ref string EMPCODE, GL GLObj, ReportUtility reportUtil, Period period, Cycle cycle, Query query, DataTable dtEmp, DataTable dtTransaction, DataTable dtFreeField,
                                       GLErrorLogDAL glErrorLogDAL, PHtrxDAL phtrxDAL, GlparaDAL glParaDAL, AccessToken accesstoken, Lorrerex.DbUtil.DbConnect dbConn2)
        {
            // Collects every employee code as a quoted list with a trailing comma, for example
            // "'E1','E2',". Later stages strip the last comma and use the list as a SQL-style IN
            // list for bank-transaction lookups.
            string empCodekiv = "";
            // One Employee object is reused for the whole run. Only its No is set, once per
            // employee, before the cost-centre DAL lookups that take it.
            Employee objEmployee = new Employee();
            CostctrDAL costCtrDAL = new CostctrDAL();
            CasualDAL casualDAL = new CasualDAL();
            YTDEmployeeDAL yTDEmployeeDAL = new YTDEmployeeDAL();
            // Passed by ref to Get_GLHeaderNew and to every insert helper. It is reset to false
            // before each transaction and once more at the very end of the method.
            bool BSLoop = false;
            string EMP_NAME = string.Empty;
            DataTable dtGLHeaderNew = new DataTable();
            DataTable dtCasual = new DataTable();
            // Passed by ref to the insert helpers and reset to 0 before each debit/credit header
            // pair. The SDF rounding stage reuses it as a plain loop index over companies and
            // groups.
            int ii = 0;
            // Incremented once per employee that reaches the end of the loop body. The
            // excluded-division continue skips the increment.
            int jj = 0;
            DataTable dtYTDEMPL = new DataTable();
            // The year-to-date employee table is loaded once, before the loop, and only for the
            // codes that read it later: the award/ordinary-wage inserts, the AWS CPF ER split, and
            // the bonus CPF ER split flag.
            if (GLObj.CODE == "YKGW" || GLObj.CODE == "APBS" || GLObj.CODE == "UEMS" || GLObj.CODE == "SDIC" || GLObj.CODE == "YORK" || isSplitBonusCpfER)
                dtYTDEMPL = yTDEmployeeDAL.GetYTDEMPL(period.Value, cycle.sCycle, zo);

            // Stays an empty table with no columns unless one of the codes below loads it.
            DataTable dtCOSTCTR = new DataTable();
            // This code list must match the list used for the per-employee allocation check inside
            // the loop. A code added to that list but not to this one would run
            // Select("EMPCODE=...") against an empty table with no EMPCODE column, which throws.
            if (GLObj.CODE == "SCS" || GLObj.CODE == "RAKUTEN" || (GLObj.CODE == "EXCLITAS" && GLObj.CustomGLReportType != "AWS") || GLObj.CODE == "HIP" ||
                 GLObj.CODE == "RES" || GLObj.CODE == "NIPPON" || GLObj.CODE == "GARVOVAN" || GLObj.CODE == "HNF" || GLObj.CODE == "UEMS" || GLObj.CODE == "BEYONICS" ||
                 GLObj.CODE == "GHOTEL" || GLObj.CODE == "YORK" || GLObj.CODE == "MELRARA" || GLObj.CODE == "LPMK" || GLObj.CODE == "RSS" || GLObj.CODE == "SCC" ||
                 GLObj.CODE == "SAS" || GLObj.CODE == "KDF" || GLObj.CODE == "KOUFU" || GLObj.CODE == "UCT" || GLObj.CODE == "GEPL" || GLObj.CODE == "WLE" || GLObj.CODE == "TUAS" || GLObj.CODE == "PANDUIT" || GLObj.CODE == "AESEN" || GLObj.CODE == "AWAC" || GLObj.CODE == "TSA_SAP" || GLObj.CODE == "TSA_DIS" || GLObj.CODE == "DKSH" || GLObj.CODE == "TLL" || GLObj.CODE == "STRACO" || GLObj.CODE == "WICA")
                dtCOSTCTR = costCtrDAL.GetCOSTCTRCOUNT(period, zo);
            // dtErrorLog is assigned only after the employee loop has finished, from the
            // accumulated error log.
            DataTable dtErrorLog;
            DataTable dtRaw;
            // For one code in text mode, a distinct employee/cost-centre list is prepared. The
            // loop marks each pair's SALARYCOUNT, a later pass sets CASHCHEQCOUNT from bank
            // transactions, and the counts are summed per cost centre to append head counts to
            // narrations.
            if (GLObj.CODE == "OMD" && GLObj.GLProcessReportType == "text")
            {
                // Distinct on an anonymous type compares by value, so duplicate
                // EMP_CODE/COSTCENTER pairs in dtEmp collapse into one row.
                var CategoryEmp = dtEmp.AsEnumerable().Select(s => new { EMPCODE = s.Field<string>("EMP_CODE"), COSTCENTER = s.Field<string>("COSTCENTER") }).Distinct().ToList();
                dtCasual = CategoryEmp.ToDataTable();
                // The two count columns start as DBNull. Both are given values later: SALARYCOUNT
                // when a transaction is processed, CASHCHEQCOUNT when bank transactions are
                // checked.
                dtCasual.Columns.Add("SALARYCOUNT", typeof(int));
                dtCasual.Columns.Add("CASHCHEQCOUNT", typeof(int));
            }
            // Main per-employee pass. Any step in the body can return from the whole method or
            // skip the employee, and GLObj is rewritten for each employee and each of its
            // transactions.
            foreach (DataRow dr in dtEmp.Rows)
            {
                // Appended before any skip, so employees excluded by division below still appear
                // in empCodekiv and in the later bank-payment split.
                empCodekiv = empCodekiv + "'" + dr["EMP_CODE"].ToString().Trim() + "',";

                // For this code, trainees hired in a two-month window are relabelled into the
                // FTTRAINEE division. The relabel also steers the DMALLOC allocation further down.
                if (GLObj.CODE=="CBTL")
                {
                    // The window is built from period.Value. For "202405" the start is 2024-04-01
                    // (the first of the month minus one month) and the end is 2024-05-31 (plus one
                    // month minus one day). Both ends are inclusive, and the category must be in
                    // TRAINEECATList.
                    if (TRAINEECATList.Contains(dr["CATEGORY"].ToString().Trim())&&
                                   Convert.ToDateTime(dr["HIRED_DATE"].ToString()) >= Convert.ToDateTime(DateTime.ParseExact(period.Value + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-1)) &&
                                    Convert.ToDateTime(dr["HIRED_DATE"].ToString()) <= Convert.ToDateTime(DateTime.ParseExact(period.Value + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(1).AddDays(-1)))
                    {
                        // The row in dtEmp itself is changed, so later selects on dtEmp, such as
                        // the DM division lookups and the SDF division mapping, see FTTRAINEE.
                        dr["DIVISION"] = "FTTRAINEE";
                    }
                }

                // Employees in excluded divisions produce no GL lines. Their division is recorded
                // in the class field sqlExclDivs instead.
                if (GLObj.CODE == "BMWL")
                {
                    if(IsDivisionExcluded(dr["DIVISION"].ToString().Trim(), accesstoken))
                    {
                        // Builds a comma-separated quoted list without a leading comma. One entry
                        // is added per excluded employee, so a division with several such
                        // employees appears several times.
                        if (string.IsNullOrEmpty(sqlExclDivs.Trim()))
                            sqlExclDivs = sqlExclDivs + "'" + dr["DIVISION"].ToString().Trim() + "'";
                        else
                            sqlExclDivs = sqlExclDivs + ",'" + dr["DIVISION"].ToString().Trim() + "'";
                        // Skips all transaction processing for this employee, and jj is not
                        // incremented.
                        continue;
                    }

                }

                // For these codes the employee's transactions are filtered by employee only. For
                // every other code the CATEGORY must match as well, so rows from another category
                // are left out.
                if (GLObj.CODE == "GARVILIO" || GLObj.CODE == "STAD" || GLObj.CODE == "COND" || GLObj.CODE == "DRANOZO" || GLObj.CODE == "BMWL" ||
                    GLObj.CODE == "CBM" || GLObj.CODE == "ROCKET" || GLObj.CODE == "PELVEZO" || GLObj.CODE == "UEMS" || ((GLObj.CODE == "SNCF") && GLObj.CustomGLReportType == "CLAIM")
                        || GLObj.CODE == "SASS" || GLObj.CODE == "SDIC" || GLObj.CODE == "QUESS" || GLObj.CODE == "PANDORA" || GLObj.CODE == "KDF" || GLObj.CODE == "KOUFU" || GLObj.CODE == "UCT" || GLObj.CODE == "GEPL" ||
                    GLObj.CODE == "WLE" || GLObj.CODE == "TUAS" || GLObj.CODE == "PANDUIT" || GLObj.CODE == "AESEN" || GLObj.CODE == "DRANOZO" ||
                     GLObj.CODE == "AWAC" || GLObj.CODE == "TSA_SAP" || GLObj.CODE == "TSA_DIS" || GLObj.CODE == "DKSH" || GLObj.CODE == "TLL" || GLObj.CODE == "STRACO" || GLObj.CODE == "WICA")
                    dtTransaction.DefaultView.RowFilter = "EMPCODE='" + dr["EMP_CODE"].ToString().Trim() + "'";
                else
                    dtTransaction.DefaultView.RowFilter = "EMPCODE='" + dr["EMP_CODE"].ToString().Trim() + "' and category='" + dr["CATEGORY"].ToString().Trim() + "'";

                // ToTable copies the filtered rows into a new table. The splits and inserts that
                // follow can then add or delete rows without touching dtTransaction.
                DataTable dtPHTrans = dtTransaction.DefaultView.ToTable();

                // Map_ANLV_BAL may replace the table through ref. A null result ends the whole
                // method immediately: the remaining employees, the netting and all output are
                // skipped, and ds gets no tables.
                Map_ANLV_BAL(ref dtPHTrans, GLObj);

                if (dtPHTrans == null)
                    return;

                // The split helpers must run in this order. The code-specific bonus, AWS and
                // special splits come before the general VOLCPF and CPFEMP splits below, so those
                // see the already separated rows.
                if (GLObj.CODE == "GARVOVAN")
                {
                    Split_AWSCPFEMP(ref dtPHTrans, GLObj, reportUtil.IsUsingContractCurrency);
                    Split_BONUCPFEMP(ref dtPHTrans, GLObj, reportUtil.IsUsingContractCurrency);
                }
                else if (GLObj.CODE == "CBTL")
                {
                    
                    Split_BONUCPFEMP(ref dtPHTrans, GLObj, reportUtil.IsUsingContractCurrency);
                    Split_BONUSDF(ref dtPHTrans, GLObj, reportUtil.IsUsingContractCurrency);
                }


                // This code splits employee CPF lines by claim and by fund; both calls also take
                // the period and report settings.
                if (GLObj.CODE == "SNCF")
                {
                    Split_CPFEMPClaim(ref dtPHTrans, GLObj, period, reportUtil, accesstoken);
                    Split_CPFEMPFund(ref dtPHTrans, GLObj, period, reportUtil, accesstoken);
                }
                if (GLObj.CODE == "DMES")
                {
                    Split_BONUCPFEMP(ref dtPHTrans, GLObj, reportUtil.IsUsingContractCurrency);
                }
                if (GLObj.CODE == "SCC")
                {
                    Split_BONUCPFEMP(ref dtPHTrans, GLObj, reportUtil.IsUsingContractCurrency);
                    Split_SPECPFEMP(ref dtPHTrans, GLObj, reportUtil.IsUsingContractCurrency);
                }
                // The class-level isSplitBonusCpfER flag adds the bonus CPF split for any code, on
                // top of the code-specific calls.
                if (isSplitBonusCpfER)
                {
                    Split_BONUCPFEMP(ref dtPHTrans, GLObj, reportUtil.IsUsingContractCurrency);
                }
                if (GLObj.CODE == "LPMK")
                {
                    Split_BONUCPFEMP(ref dtPHTrans, GLObj, reportUtil.IsUsingContractCurrency);
                }

                // Runs for every code, after all code-specific splits.
                Split_VOLCPF(ref dtPHTrans, GLObj, reportUtil.IsUsingContractCurrency);
                Split_CPFEMP(ref dtPHTrans, GLObj, reportUtil.IsUsingContractCurrency);

                // For this code, annual CPF and annual bonus CPF lines are generated after the
                // general splits, so they can use the split results.
                if (GLObj.CODE == "DMES")
                {
                    Generate_ANLCPF(ref dtPHTrans, GLObj, period, reportUtil.IsUsingContractCurrency);
                    Generate_ANLBONUCPF(ref dtPHTrans, GLObj, period, reportUtil.IsUsingContractCurrency);
                }
                // For this code the report type decides the extra step: leave-accrual reports add
                // an annual-leave balance CPF ER line, and CPF-accrual reports drop the employee
                // CPF rows.
                if (GLObj.CODE == "UCT")
                {
                    //added separate YTD transaction
                    if (reportUtil.ReportType == "LEAVE_ACCRUAL")
                    {
                        Generate_ANNUAL_LEAVE_BALANCE_CPFER(ref dtPHTrans, period);
                    }

                    if (reportUtil.ReportType == "CPF_ACCRUAL")
                    {
                        //can't use paycode cpfer since bonus cpf have similar paycode
                        remove_CPFEE(ref dtPHTrans);
                    }
                }

                // Flags or adjusts the transactions of an employee whose nett wage is negative;
                // the dtEmp row is passed for that check.
                if (GLObj.CODE == "SASS")
                {
                    Modify_Employee_Is_Negative_Nett_Wage(dr, ref dtPHTrans);
                }

                // dtYTDEMPL is passed by ref, so this split can change the shared YTD table that
                // later employees read.
                if (GLObj.CODE == "YORK")
                    Split_AWSCPFER(ref dtPHTrans, GLObj, ref dtYTDEMPL, period, reportUtil.IsUsingContractCurrency);

                // Each statutory paycode is split by its own call, so adding one more paycode
                // means adding one more call with its name.
                if (GLObj.Country == "INDONESIA")
                {
                    Split_INDO_PAYCODE(ref dtPHTrans, GLObj, "JKN", reportUtil.IsUsingContractCurrency);
                    Split_INDO_PAYCODE(ref dtPHTrans, GLObj, "JMP", reportUtil.IsUsingContractCurrency);
                }

                // The same pattern as the Indonesian splits, once per Malaysian contribution
                // paycode.
                if (GLObj.Country == "MALAYSIA")
                {
                    Split_MY_PAYCODE(ref dtPHTrans, GLObj, "EIS_EMP", reportUtil.IsUsingContractCurrency);
                    Split_MY_PAYCODE(ref dtPHTrans, GLObj, "EPF_EMP", reportUtil.IsUsingContractCurrency);
                    Split_MY_PAYCODE(ref dtPHTrans, GLObj, "SOCSO_EMP", reportUtil.IsUsingContractCurrency);
                }

                // Award/ordinary-wage CPF rows are inserted only when the employee has a YTD row.
                // Without one, the employee is processed without them.
                if (GLObj.CODE == "YKGW" || GLObj.CODE == "APBS" || GLObj.CODE == "UEMS")
                {
                    DataRow[] drYtdEmpl = dtYTDEMPL.Select("EMP_CODE='" + dr["EMP_CODE"].ToString().Trim() + "'");
                    if (drYtdEmpl.Count() > 0)
                        InsertAWOWCPFEMPER(ref dtPHTrans, GLObj, drYtdEmpl);
                }

                // Applies only to the FORMAT2 custom report of this code, and inserts employer CPF
                // rows only.
                if (GLObj.CODE == "SDIC" && GLObj.CustomGLReportType == "FORMAT2")
                {
                    DataRow[] drYtdEmpl = dtYTDEMPL.Select("EMP_CODE='" + dr["EMP_CODE"].ToString().Trim() + "'");
                    if (drYtdEmpl.Count() > 0)
                        InsertAWOWCPFER(ref dtPHTrans, GLObj, drYtdEmpl);
                }

                // DMALLOC handling has two exclusive cases. An employee with DM_ALLOCATION='T'
                // gets a DMALLOC line with their own NEW_SALARY. An employee with
                // COSTCENTER_MAPCODE='T' gets an equal share of the division's DM salaries.
                if (GLObj.CODE == "CBTL")
                {
                    // The ?. does not guard the concatenation; a DBNull EMP_CODE becomes an empty
                    // string inside the filter.
                    if (dtEmp.Select("EMP_CODE='" + dr["EMP_CODE"]?.ToString()
                                           + "' AND DM_ALLOCATION='T' ").Count() > 0)
                    {
                        // A zero salary adds no line, so no zero-amount DMALLOC entries are
                        // produced.
                        if (Convert.ToDecimal(dr["NEW_SALARY"].ToString().Trim()) != 0)
                        {
                            DataRow dr1 = dtPHTrans.NewRow();
                            dr1["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                            dr1["PAYCODE"] = "DMALLOC";
                            dr1["AMT_EE"] = Convert.ToDecimal(dr["NEW_SALARY"].ToString());
                            dr1["AMT_ER"] = 0;
                            // The new row takes TRIAL_RUN, SELECT, COMPANY and DEPARTMENT from the
                            // employee's first transaction row, so it relies on dtPHTrans having
                            // at least one row.
                            dr1["TRIAL_RUN"] = dtPHTrans.Rows[0]["TRIAL_RUN"].ToString().Trim();
                            dr1["SELECT"] = dtPHTrans.Rows[0]["SELECT"].ToString().Trim();
                            dr1["COMPANY"] = dtPHTrans.Rows[0]["COMPANY"].ToString().Trim();
                            dr1["DEPARTMENT"] = dtPHTrans.Rows[0]["DEPARTMENT"].ToString().Trim();
                            if (dtPHTrans.Columns.Contains("CATEGORY")) dr1["CATEGORY"] = dtPHTrans.Rows[0]["CATEGORY"].ToString().Trim();
                            if (dtPHTrans.Columns.Contains("CYCLE")) dr1["CYCLE"] = dtPHTrans.Rows[0]["CYCLE"].ToString().Trim();
                            dtPHTrans.Rows.Add(dr1);
                        }
                    }
                    else if (dtEmp.Select("EMP_CODE='" + dr["EMP_CODE"]?.ToString()
                                           + "' AND COSTCENTER_MAPCODE='T' ").Count() > 0)
                    {
                        // Worked example: three DM staff in the division earning 4000, 3000 and
                        // 2000 give DMSalary 9000; with three mapcode employees, DivSalary = 9000
                        // / 3 = 3000 per employee.
                        decimal DivSalary = 0;
                        decimal DMSalary = 0;
                        // FTTRAINEE is mapped back to FT here, so relabelled trainees draw on the
                        // DM pool of the FT division.
                        DataRow[] drDM = dtEmp.Select("DIVISION='" + (dr["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : dr["DIVISION"].ToString().Trim()) + "' AND DM_ALLOCATION='T'");
                        if (drDM.Length > 0)
                        {
                            DataTable drdmTemp = drDM.CopyToDataTable();
                            // CopyToDataTable is safe here because drDM has at least one row.
                            // Compute returns the sum of NEW_SALARY over those rows.
                            DMSalary = Convert.ToDecimal(drdmTemp.Compute("SUM(NEW_SALARY)", ""));
                        }
                        int emplCount = 0;
                        // For a FTTRAINEE employee the filter becomes DIVISION IN
                        // ('FTTRAINEE','FT'), so both labels are counted as one division. The
                        // count below runs only if at least one DM staff member exists in that
                        // set.
                        DataRow[] drDivision = dtEmp.Select("DIVISION IN ('" + (dr["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FTTRAINEE','FT" : dr["DIVISION"].ToString().Trim()) + "') AND DM_ALLOCATION='T' ");
                        if (drDivision.Count() > 0)
                        {
                            emplCount = dtEmp.Select("DIVISION IN ('" + (dr["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FTTRAINEE','FT" : dr["DIVISION"].ToString().Trim()) + "') AND COSTCENTER_MAPCODE='T' ").Count();
                        }
                        // A zero count leaves DivSalary at 0, which avoids dividing by zero, and
                        // then no line is added.
                        if (emplCount != 0)
                            DivSalary = DMSalary / emplCount;
                        if (DivSalary != 0)
                        {
                            DataRow dr1 = dtPHTrans.NewRow();
                            dr1["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                            dr1["PAYCODE"] = "DMALLOC";
                            dr1["AMT_EE"] = DivSalary;
                            dr1["AMT_ER"] = 0;
                            dr1["TRIAL_RUN"] = dtPHTrans.Rows[0]["TRIAL_RUN"].ToString().Trim();
                            dr1["SELECT"] = dtPHTrans.Rows[0]["SELECT"].ToString().Trim();
                            dr1["COMPANY"] = dtPHTrans.Rows[0]["COMPANY"].ToString().Trim();
                            dr1["DEPARTMENT"] = dtPHTrans.Rows[0]["DEPARTMENT"].ToString().Trim();
                            if (dtPHTrans.Columns.Contains("CATEGORY")) dr1["CATEGORY"] = dtPHTrans.Rows[0]["CATEGORY"].ToString().Trim();
                            if (dtPHTrans.Columns.Contains("CYCLE")) dr1["CYCLE"] = dtPHTrans.Rows[0]["CYCLE"].ToString().Trim();
                            dtPHTrans.Rows.Add(dr1);
                        }
                    }
                }

                // Adds provision lines for this code, using the employee row and the period.
                if (GLObj.CODE == "PANDORA")
                {
                    processPandoraProvision(ref dtPHTrans, dr, period, GLObj);
                }

                // Provision lines for this code are produced only when the report type is
                // PROVISION.
                if (GLObj.CODE == "KDF" && reportUtil.ReportType == "PROVISION")
                {
                    processKDFProvision(ref dtPHTrans, dr, period);
                }
                // For the two custom report types of this code, a combined gross, CPF ER and SDL
                // row is fetched per employee and inserted as the GROSS_CPFER_SDL paycode.
                if (GLObj.CODE == "SMIT" && (GLObj.CustomGLReportType == "SMITSMY" || GLObj.CustomGLReportType == "SMITSEC"))
                {
                    dtRaw = phtrxDAL.GetGROSS_CPFER_SDL(dr["EMP_CODE"].ToString().Trim(), period.Value, cycle.sCycle, zo);
                    if (dtRaw.Rows.Count > 0) InsertGROSS_CPFER_SDL(ref dtPHTrans, GLObj, dtRaw);
                    // The SMITSEC report keeps only that combined line and deletes every other
                    // transaction.
                    if (GLObj.CustomGLReportType == "SMITSEC")
                    {
                        DataRow[] rowSkip = dtPHTrans.Select("PAYCODE <> 'GROSS_CPFER_SDL' ");
                        foreach (DataRow row in rowSkip)
                            row.Delete();
                        // AcceptChanges commits the deletions, so the transaction loop below never
                        // meets rows in Deleted state, whose fields cannot be read.
                        dtPHTrans.AcceptChanges();
                    }

                }

                // Every cost-centre DAL lookup below reads the employee code from this object.
                objEmployee.No = dr["EMP_CODE"].ToString().Trim();

                // dtCOSTCTR1 is the allocation the inserts use. dtCOSTCTR2 holds bonus/special
                // allocations for the department-wise case. dtCOSTCTR3 keeps a copy of the normal
                // allocation, so dtCOSTCTR1 can be switched per transaction and switched back.
                DataTable dtCOSTCTR1, dtCOSTCTR2, dtCOSTCTR3;
                dtCOSTCTR1 = new DataTable();
                dtCOSTCTR2 = new DataTable();
                dtCOSTCTR3 = new DataTable();

                // Set only for one code when the cycle string contains B or S. It turns on the
                // separate bonus/special cost-centre table and the per-transaction switch.
                Boolean isGLCSTWDEPT = (GLObj.CODE == "TLM" && (cycle.sCycle.Contains("B") || cycle.sCycle.Contains("S")));
                // When true, the employee uses a single allocation row built from their own
                // COSTCENTER at 100 percent (or the casual-centre split for one code) instead of
                // the allocation tables.
                Boolean isCOSTOTHERS = false;

                // NOCOSTCTR is a comma-separated list of categories whose employees skip the
                // allocation tables.
                if (GLObj.NOCOSTCTR != string.Empty)
                {
                    // The list items are not trimmed, so an entry with a space after a comma never
                    // equals the trimmed category.
                    string[] noCostArray = GLObj.NOCOSTCTR.ToString().Trim().Split(',');
                    foreach (string NC in noCostArray)
                    {
                        if (NC == dr["CATEGORY"].ToString().Trim())
                        {
                            isCOSTOTHERS = true;
                        }

                    }
                }

                // For these codes an employee without rows in the preloaded dtCOSTCTR table falls
                // back to their own cost centre. This list must match the load list near the top.
                if (GLObj.CODE == "SCS" || GLObj.CODE == "RAKUTEN" || (GLObj.CODE == "EXCLITAS" && GLObj.CustomGLReportType != "AWS") || GLObj.CODE == "HIP" ||
                 GLObj.CODE == "RES" || GLObj.CODE == "NIPPON" || GLObj.CODE == "GARVOVAN" || GLObj.CODE == "HNF" || GLObj.CODE == "UEMS" || GLObj.CODE == "BEYONICS" ||
                 GLObj.CODE == "GHOTEL" || GLObj.CODE == "YORK" || GLObj.CODE == "MELRARA" || GLObj.CODE == "LPMK" || GLObj.CODE == "RSS" || GLObj.CODE == "SCC" ||
                 GLObj.CODE == "SAS" || GLObj.CODE == "KDF" || GLObj.CODE == "KOUFU" || GLObj.CODE == "UCT" || (GLObj.CODE == "GEPL" || GLObj.CODE == "WLE") || GLObj.CODE == "TUAS" || GLObj.CODE == "PANDUIT" || GLObj.CODE == "AESEN" || GLObj.CODE == "AWAC" || GLObj.CODE == "TSA_SAP" || GLObj.CODE == "TSA_DIS" || GLObj.CODE == "DKSH" || GLObj.CODE == "TLL" || GLObj.CODE == "STRACO" || GLObj.CODE == "WICA")
                {
                    var drCostCount = dtCOSTCTR.Select("EMPCODE='" + dr["EMP_CODE"].ToString().Trim() + "'").Count();
                    if (drCostCount == 0)
                        isCOSTOTHERS = true;
                }
                else if (GLObj.CODE == "OMD" || GLObj.CODE == "NCH" || GLObj.CODE == "YKGW" || GLObj.CODE == "AMORE" || GLObj.CODE == "ZALSAZO" || GLObj.CODE == "KAER" || GLObj.CODE == "PAN_CL" || GLObj.CODE == "SMIT" || GLObj.CODE == "ST"
                || (GLObj.CODE == "EXCLITAS" && GLObj.CustomGLReportType == "AWS") || GLObj.CODE == "CBTL" || GLObj.CODE == "SNCF" || GLObj.CODE == "DMES" || GLObj.CODE == "PLPP" || GLObj.CODE == "MONGODBSG" || GLObj.CODE == "BRH")
                    isCOSTOTHERS = true;

                // Normal path: the employee's allocation rows come from the DAL, with a mapcode or
                // multi-level mapcode variant for some codes.
                if (isCOSTOTHERS == false)
                {
                    // The bonus/special allocation is fetched in addition to the normal one, not
                    // instead of it.
                    if (isGLCSTWDEPT)
                        dtCOSTCTR2 = costCtrDAL.GetCOSTCTR_BONUS_SPECIAL(objEmployee, period, zo);

                    if (GLObj.CODE == "KDF" || GLObj.CODE == "GEPL" || GLObj.CODE == "AESEN" || GLObj.CODE == "AWAC")
                    {
                        dtCOSTCTR1 = costCtrDAL.GetCOSTCTR_WithMapcode(objEmployee, period, zo);
                    }

                    else  if (GLObj.CODE == "KOUFU")
                    {
                        dtCOSTCTR1 = costCtrDAL.GetCOSTCTR_WithMultiLevelMapcode(objEmployee, period, zo, GLObj.CODE);
                    }
                    else
                    {
                        dtCOSTCTR1 = costCtrDAL.GetCOSTCTR(objEmployee, period, zo);
                    }
                    // Copy keeps an independent snapshot of the normal allocation. The
                    // per-transaction switch can assign dtCOSTCTR2 to dtCOSTCTR1 and later restore
                    // the normal rows from dtCOSTCTR3.
                    dtCOSTCTR3 = dtCOSTCTR1.Copy();
                }
                else if (isCOSTOTHERS && GLObj.CODE == "PAN_CL")
                {
                    // For this code's casual employees, cost centres come from the casual
                    // cost-centre table and their percentages are scaled to add up to 100.
                    DataTable dtEmpCostCentre = new DataTable();
                    dtEmpCostCentre = casualDAL.LoadEmpCostCentre(objEmployee.No, period.Value, cycle.sCycle, zo);
                    decimal rate = 0;
                    if (dtEmpCostCentre.Rows.Count > 0)
                    {
                       // rate is the total of the raw percentages, used as the divisor below. An
                       // employee without rows keeps rate 0.
                       rate = Convert.ToDecimal(dtEmpCostCentre.Compute("Sum(D_PERCENT)", ""));
                    }

                    // The schema matches the rows the DAL lookups return, so the later code can
                    // read any of these sources the same way. D_PERCENT is a string column, so
                    // numeric values are stored as text.
                    dtCOSTCTR1.Columns.Add("EMPCODE", typeof(string));
                    dtCOSTCTR1.Columns.Add("PERIOD", typeof(string));
                    dtCOSTCTR1.Columns.Add("COST_CENTRE", typeof(string));
                    dtCOSTCTR1.Columns.Add("DESC", typeof(string));
                    dtCOSTCTR1.Columns.Add("DEPARTMENT", typeof(string));
                    dtCOSTCTR1.Columns.Add("D_PERCENT", typeof(string));

                    foreach (DataRow drCost in dtEmpCostCentre.Rows)
                    {
                        DataRow dr1 = dtCOSTCTR1.NewRow();
                        dr1["EMPCODE"] = drCost["EMPCODE"].ToString().Trim();
                        dr1["PERIOD"] = drCost["PERIOD"].ToString().Trim();
                        dr1["COST_CENTRE"] = drCost["COST_CENTRE"].ToString().Trim();
                        dr1["DESC"] = drCost["DESC"].ToString().Trim();
                        dr1["DEPARTMENT"] = dr["DEPARTMENT"].ToString().Trim();
                        // Worked example: raw percents 30 and 20 give rate 50, so the rows become
                        // 30*100/50 = 60 and 20*100/50 = 40. A zero rate stores 0 and avoids
                        // dividing by zero.
                        dr1["D_PERCENT"] = rate == 0 ? 0 : (Convert.ToDecimal(drCost["D_PERCENT"]) * 100 / rate);
                        dtCOSTCTR1.Rows.Add(dr1);
                    }
                }
                else
                {
                    // Fallback single-row allocation: the employee's own COSTCENTER at 100
                    // percent.
                    dtCOSTCTR1.Columns.Add("EMPCODE", typeof(string));
                    dtCOSTCTR1.Columns.Add("PERIOD", typeof(string));
                    dtCOSTCTR1.Columns.Add("COST_CENTRE", typeof(string));
                    dtCOSTCTR1.Columns.Add("DESC", typeof(string));
                    dtCOSTCTR1.Columns.Add("DEPARTMENT", typeof(string));
                    dtCOSTCTR1.Columns.Add("D_PERCENT", typeof(string));
                    // This code's later steps read MAPCODE and MULTI_MAPCODE, so the columns are
                    // added here even though this branch leaves them empty.
                    if(GLObj.CODE == "KOUFU")
                    {
                        dtCOSTCTR1.Columns.Add("MAPCODE", typeof(string));
                        dtCOSTCTR1.Columns.Add("MULTI_MAPCODE", typeof(string));
                    }
                    DataRow dr1 = dtCOSTCTR1.NewRow();
                    dr1["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                    dr1["PERIOD"] = period.Value.ToString().Trim();
                    // The cost centre comes from the employee row, not from an allocation table.
                    dr1["COST_CENTRE"] = dr["COSTCENTER"].ToString().Trim();

                    // The description is looked up in the code table under category "CST" by
                    // cost-centre code.
                    CodeDAL codeDAL = new CodeDAL();
                    Code codeBO = new Code();
                    codeBO.Category.Code = "CST";
                    codeBO.CODE = dr["COSTCENTER"].ToString().Trim();
                    DataTable resultTable = new DataTable();
                    resultTable = codeDAL.LoadCodeandDescriptionbyCategoryandCode(codeBO, zo);
                    // No match, a null table or a DBNull DESC all leave the description empty
                    // instead of failing.
                    dr1["DESC"] = (resultTable != null && resultTable.Rows.Count > 0 && !(resultTable.Rows[0]["DESC"] is DBNull)) ? resultTable.Rows[0]["DESC"].ToString().Trim() : string.Empty;
                    dr1["DEPARTMENT"] = dr["DEPARTMENT"].ToString().Trim();
                    // Stored as the text "100".
                    dr1["D_PERCENT"] = "100";
                    dtCOSTCTR1.Rows.Add(dr1);
                }

                // ICARU gathers the allocation's cost centres as a quoted, comma-separated list,
                // for example "'CC1','CC2'", for the career cost-centre IN filter further down.
                string ICARU = "";
                // A null allocation table, which only a DAL call can produce, aborts the whole run
                // with an exception instead of continuing without cost centres.
                if (dtCOSTCTR1 == null)
                {
                    throw new Exception(zo.ErrMsg);
                }

                // Builds ICARU and, for some codes, logs allocation rows that lack a department or
                // division. Logging does not stop processing.
                foreach (DataRow drICARU in dtCOSTCTR1.Rows)
                {
                    // Adds a separator only when something is already in the list, so the list
                    // never starts with a comma.
                    ICARU += ICARU.Trim() != "" ? "," : "";
                    ICARU = ICARU + "'" + drICARU["COST_CENTRE"]?.ToString() + "'";

                    // For these codes every allocation row needs a DEPARTMENT; a blank one is
                    // logged against the employee and cost centre.
                    if ((GLObj.CODE == "SEA" || GLObj.CODE == "SCS") && string.IsNullOrEmpty(drICARU["DEPARTMENT"].ToString().Trim()))
                    {
                        GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "EMPLOYEE " + drICARU["EMPCODE"]?.ToString() +
                                                            "COST CENTER ALLOCATION (" + drICARU["COST_CENTRE"]?.ToString() + ") DON''T HAVE DEPARTMENT.";
                        glErrorLogDAL = new GLErrorLogDAL();
                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                    }
                    else if (GLObj.CODE == "TLM" && string.IsNullOrEmpty(drICARU["DIVISION"].ToString().Trim()))
                    {
                        // This check reads a DIVISION column, so the allocation source for this
                        // code must return one.
                        GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "EMPLOYEE " + drICARU["EMPCODE"]?.ToString() +
                                                            "COST CENTER ALLOCATION (" + drICARU["COST_CENTRE"]?.ToString() + ") DON''T HAVE DIVISION.";
                        glErrorLogDAL = new GLErrorLogDAL();
                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                    }
                }
                // The bonus/special allocation rows get the same division check as the normal
                // rows.
                if (isGLCSTWDEPT)
                {
                    foreach (DataRow drGLC1 in dtCOSTCTR2.Rows)
                    {
                        if (string.IsNullOrEmpty(drGLC1["DIVISION"].ToString().Trim()))
                        {
                            GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "EMPLOYEE " + drGLC1["EMPCODE"]?.ToString() +
                                                                "COST CENTER ALLOCATION (" + drGLC1["COST_CENTRE"]?.ToString() + ") DON''T HAVE DIVISION.";
                            glErrorLogDAL = new GLErrorLogDAL();
                            glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                        }
                    }
                }
                // An empty list becomes "''", so the later "COST_CENTRE IN (...)" filter stays
                // valid syntax.
                if (string.IsNullOrEmpty(ICARU))
                    ICARU = "''";
           
            // trxRowIndex and totalTrxRows are class-level counters reset for each employee.
            // trxRowIndex advances only at the end of a full transaction pass, so transactions
            // skipped with continue do not advance it.
            trxRowIndex = 0;
                // Read after all splits and inserts, so it counts the final rows of the employee's
                // transaction table.
                totalTrxRows = dtPHTrans.Rows.Count;

                // GLObj.Category, which selects the GL header rows, is resolved by a chain where
                // the first matching branch wins. The glCategory checks (SEC, DIV, JOB, CLS, CST,
                // CAT, CRT, BRH) sit between code checks, so a code-specific branch placed after
                // one of them never runs while that glCategory is set. For the three-digit
                // cost-centre rule, "ABC123" gives "ABC" when that prefix is in ThreeDigitCstList
                // and "DEFAULT" otherwise; the cost centre needs at least three characters. The
                // claim report of one code uses "CLAIM_" plus the department.
                if (GLObj.CODE == "STAD")
                    GLObj.Category = dr["COMPANY"].ToString().Trim();
                else if (GLObj.CODE == "BMWL")
                    GLObj.Category = dr["DIVISION"].ToString().Trim();
                else if (glCategory == "SEC")
                    GLObj.Category = dr["SECTION"].ToString().Trim();
                else if (glCategory == "DIV")
                    GLObj.Category = dr["DIVISION"].ToString().Trim();
                else if (glCategory == "JOB")
                    GLObj.Category = dr["JOB_GRADE"].ToString().Trim();
                else if (glCategory == "CLS")
                    GLObj.Category = dr["CLASSIFICATION_CODE"].ToString().Trim();
                else if (GLObj.CODE == "NIPPON")
                    GLObj.Category = ThreeDigitCstList.Contains(dr["COSTCENTER"].ToString().Trim().Substring(0, 3)) ? dr["COSTCENTER"].ToString().Trim().Substring(0, 3) : "DEFAULT";
                else if (GLObj.CODE == "SNCF" && reportUtil.ReportType == "CLAIM")

                    GLObj.Category = "CLAIM_" + dr["DEPARTMENT"].ToString().Trim();
                else if (glCategory == "CST")
                    GLObj.Category = dr["COSTCENTER"].ToString().Trim();
                else if (GLObj.CODE == "RES")
                {
                    // Maps the employee's category through the CAT code mapping to its MAPCODE.
                    // Without a mapping, the category becomes an empty string.
                    CodeDAL codeDAL = new CodeDAL();
                    Dictionary<string, object> paramList = new Dictionary<string, object>()
                                                    {
                                                        {"Category","CAT"},
                                                        {"Code",dr["CATEGORY"].ToString().Trim()}
                                                    };
                    // paramList selects the mapping row by Category "CAT" and the employee's
                    // category code.
                    DataTable dtmapCode = codeDAL.Load(new CodeMapping(), paramList, zo);
                    string mapCode = string.Empty;
                    if (dtmapCode != null && dtmapCode.Rows.Count > 0)
                        mapCode = dtmapCode.Rows[0]["MAPCODE"].ToString().Trim();
                    // An empty mapCode makes the header lookup search for an empty category.
                    GLObj.Category = mapCode;
                }
                else if (glCategory == "CAT")
                    GLObj.Category = dr["CATEGORY"].ToString().Trim();
                else if (glCategory == "CRT")
                    GLObj.Category = dr["CURR_TYPE"].ToString().Trim();
                else if (glCategory == "BRH")
                    GLObj.Category = dr["BRANCH_CODE"].ToString().Trim();
                else if (GLObj.CODE == "NCH")
                {
                    // KEY must be set before GLPara_GetParameter, because the parameter is read by
                    // that key; CUST_GL comes back as a list of companies.
                    GLObj.KEY = "CUST_GL";
                    GLObj.CUST_GL = GLPara_GetParameter(GLObj, accesstoken);

                    // Split on commas. Each entry is trimmed in the comparison below.
                    string[] NCHC = GLObj.CUST_GL.Trim().Split(',');
                    // The default is "DEFAULT+<category>". A company found in the list replaces it
                    // with "<company>+<category>", for example "C01+STAFF".
                    GLObj.Category = "DEFAULT+" + dr["CATEGORY"].ToString().Trim();

                    foreach (string Comp in NCHC)
                    {
                        // No break follows a match, so the last matching list entry decides. All
                        // matches give the same text, since the company value is the same.
                        if (Comp.Trim() == dr["COMPANY"].ToString().Trim())
                            GLObj.Category = dr["COMPANY"].ToString().Trim() + "+" + dr["CATEGORY"].ToString().Trim();
                    }
                }
                else if (GLObj.CODE == "KAER")
                    GLObj.Category = dr["SECTION"].ToString().Trim() + "+" + dr["DEPARTMENT"].ToString().Trim();
                else if (GLObj.CODE == "ITSO")
                    GLObj.Category = dr["COMPANY"].ToString().Trim() + "+" + dr["JOB_GRADE"].ToString().Trim();
                else if (GLObj.CODE == "RAKUTEN")
                    GLObj.Category = dr["CATEGORY"].ToString().ToUpper().Trim() == "DIRECTOR" ? "DIRECTOR" : (dr["CATEGORY"].ToString().ToUpper().Trim() == "EXPAT" ? "EXPAT" : "NON_DIRECTOR");
                else if (GLObj.CODE == "ST")
                    GLObj.Category = dr["DEPARTMENT_MAPCODE"].ToString().Trim();
                else if (GLObj.CODE == "MELRARA")
                {
                    // Three-part category: cost centre, category and job level joined with "+".
                    GLObj.Category = dr["COSTCENTER"].ToString().Trim() + "+" + dr["CATEGORY"].ToString().Trim() + "+" + dr["JOBLEVEL"].ToString().Trim();

                }
                else if (GLObj.CODE == "DMES")
                {
                    // Section and division joined with "+".
                    GLObj.Category = dr["SECTION"].ToString().Trim() + "+" + dr["DIVISION"].ToString().Trim();
                }
                else if (GLObj.CODE == "SCC")
                {
                    // Classification and division joined with "+".
                    GLObj.Category = dr["CLASSIFICATION"].ToString().Trim() + "+" + dr["DIVISION"].ToString().Trim();
                }
                else if (GLObj.CODE == "RSS")
                {
                    // Division and job grade joined with "+".
                    GLObj.Category = dr["DIVISION"].ToString().Trim() + "+" + dr["JOB_GRADE"].ToString().Trim();
                }
                else if (GLObj.CODE == "SDIC")
                {
                    // The category is the custom report type itself, so header rows are selected
                    // per report format.
                    GLObj.Category = GLObj.CustomGLReportType;
                }
                else if (glCategory.Contains("+"))
                {

                    // Composite rule such as "COM+DIV": each token is replaced by the matching
                    // employee field and the values are rejoined with "+".
                    string[] glCategoryArray = glCategory.Split(new char[] { '+' });
                    string tempCategoryString = "";
                    // Worked example: "COM+DIV" with company C01 and division D02 gives "C01+D02".
                    // An unknown token adds nothing but keeps its separator, so "COM+XYZ" gives
                    // "C01+".
                    for (int ci = 0; ci < glCategoryArray.Length; ci++)
                    {
                        // Tokens are trimmed and upper-cased, so "com + div" works the same as
                        // "COM+DIV".
                        switch (glCategoryArray[ci].ToString().Trim().ToUpper())
                        {
                            case "COM":
                                tempCategoryString = tempCategoryString + dr["COMPANY"].ToString().Trim();
                                break;
                            case "SEC":
                                tempCategoryString = tempCategoryString + dr["SECTION"].ToString().Trim();
                                break;
                            case "DIV":
                                tempCategoryString = tempCategoryString + dr["DIVISION"].ToString().Trim();
                                break;
                            case "JOB":
                                tempCategoryString = tempCategoryString + dr["JOB_GRADE"].ToString().Trim();
                                break;
                            case "CLS":
                                tempCategoryString = tempCategoryString + dr["CLASSIFICATION_CODE"].ToString().Trim();
                                break;
                            case "CAT":
                                tempCategoryString = tempCategoryString + dr["CATEGORY"].ToString().Trim();
                                break;
                            case "CST":
                                tempCategoryString = tempCategoryString + dr["COSTCENTER"].ToString().Trim();
                                break;
                            case "CRT":
                                tempCategoryString = tempCategoryString + dr["CURR_TYPE"].ToString().Trim();
                                break;
                            case "BRH":
                                tempCategoryString = tempCategoryString + dr["BRANCH_CODE"].ToString().Trim();
                                break;
                        }
                        // The separator goes after every part except the last.
                        if ((ci + 1) != glCategoryArray.Length)
                        {
                            tempCategoryString = tempCategoryString + "+";
                        }
                    }
                    // Replaces whatever category the previous employee left in GLObj.
                    GLObj.Category = tempCategoryString;
                }
                else
                    GLObj.Category = string.Empty;

                // For this code the category must resolve to SINGLE or MULTI. Any other value logs
                // one error and skips every transaction of this employee, so none of their lines
                // are produced.
                if (GLObj.CODE == "ACCOR" && (GLObj.Category.ToUpper() != "SINGLE" && GLObj.Category.ToUpper() != "MULTI"))
                {
                    glErrorLogDAL.GLErrorLog_Insert("Employee [" + dr["EMP_CODE"].ToString().Trim() + "] does not have valid Currency Type set in Employee Free Field.", zo);
                }
                else
                {

                    // Per-transaction pass. GLObj is loaded with this transaction's paycode and
                    // amounts, validated, and used to fetch the debit/credit header pair that the
                    // insert helpers post.
                    foreach (DataRow drPHT in dtPHTrans.Rows)
                    {
                        // When bonus/special allocations exist, transactions of cycle B or S use
                        // them and all others use the normal snapshot. This switch must run before
                        // the cost centre is read below.
                        if (isGLCSTWDEPT)
                        {
                            if ((drPHT["CYCLE"].ToString().Trim().ToUpper() == "B" || drPHT["CYCLE"].ToString().Trim().ToUpper() == "S") && dtCOSTCTR2.Rows.Count > 0)
                                dtCOSTCTR1 = dtCOSTCTR2;
                            else
                                dtCOSTCTR1 = dtCOSTCTR3;
                        }

                        // Reset per transaction before Get_GLHeaderNew and the insert helpers
                        // receive it by ref.
                        BSLoop = false;

                        // The caller's EMPCODE is overwritten on every transaction, so after the
                        // method it holds the last employee visited.
                        EMPCODE = dr["EMP_CODE"].ToString().Trim();
                        // EMP_NAME is read only when GLCODE is "BS"; it holds the first name.
                        if (GLObj.GLCODE == "BS")
                            EMP_NAME = dr["FIRSTNAME"].ToString().Trim();

                        // GLObj carries the current pay item as strings. AMTEE and AMTER are
                        // parsed back to decimals wherever they are compared.
                        GLObj.PAYCODE = drPHT["PAYCODE"].ToString().Trim();
                        GLObj.AMTEE = drPHT["AMT_EE"].ToString().Trim();
                        GLObj.AMTER = drPHT["AMT_ER"].ToString().Trim();

                        // Accrual reports of these codes post to the employee's own cost centre
                        // rather than to the allocation.
                        if ((GLObj.CODE == "ACCOR" || GLObj.CODE == "QANTAS") && (GLObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU" || GLObj.CustomGLReportType.Trim().ToUpper() == "ANNUACCRU"))
                        {
                            GLObj.Cost_Centre = dr["COSTCENTER"].ToString().Trim();
                        }
                        else if (GLObj.CODE == "PAN_CL")

                        {
                            // This code sets the cost centre only when the allocation has exactly
                            // one row. With several rows, the value left from the previous
                            // transaction stays; dtCOSTCTR1 is still passed whole to the insert
                            // helpers.
                            GLObj.Cost_Centre = dtCOSTCTR1.Rows.Count == 1 ? dtCOSTCTR1.Rows[0]["COST_CENTRE"].ToString().Trim() : GLObj.Cost_Centre;
                            GLObj.Cost_Centre_Desc = dtCOSTCTR1.Rows.Count == 1 ? dtCOSTCTR1.Rows[0]["DESC"].ToString().Trim() : GLObj.Cost_Centre_Desc;
                        }
                        else
                        {
                            // Default: the first allocation row's cost centre and description. An
                            // empty allocation keeps the previous values.
                            GLObj.Cost_Centre = dtCOSTCTR1.Rows.Count > 0 ? dtCOSTCTR1.Rows[0]["COST_CENTRE"].ToString().Trim() : GLObj.Cost_Centre;
                            GLObj.Cost_Centre_Desc = dtCOSTCTR1.Rows.Count > 0 ? dtCOSTCTR1.Rows[0]["DESC"].ToString().Trim() : GLObj.Cost_Centre_Desc;
                        }



                        // The department always comes from the employee row, even when the cost
                        // centre comes from an allocation.
                        GLObj.Department = dr["DEPARTMENT"].ToString().Trim();

                        if (GLObj.CODE == "GARVILIO" && GLObj.Country == "INDONESIA" && GLObj.PAYCODE == "FWL")
                            //hardcoded for GARVILIO coz NF (N328) is no-longer use from Aug 2023
                            continue;

                        // For these codes the pay item is checked for sign errors, and the
                        // employee's modify record is compared with their career record. Each
                        // mismatch is logged and processing continues.
                        if (GLObj.CODE == "GARVILIO" || GLObj.CODE == "BS")
                        {
                            // The company comes from the transaction row, so the career company
                            // check below compares it with dtEMPSERV.
                            GLObj.COMPANY = drPHT["COMPANY"].ToString().Trim();

                            // A negative BASIC amount is logged.
                            if (GLObj.PAYCODE == "BASIC" && Convert.ToDecimal(GLObj.AMTEE) < 0)
                            {
                                GLObj.GLErrorMsg = "EMPCODE = " + EMPCODE + "   .  PAYCODE = BASIC.  NEGATIVE AMOUNT.";
                                glErrorLogDAL = new GLErrorLogDAL();
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }
                            // Employee contribution paycodes are expected to be zero or negative
                            // in AMTEE; a positive value is logged.
                            if ((GLObj.PAYCODE == "CPFEE" || GLObj.PAYCODE == "JKNEE" || GLObj.PAYCODE == "JMPEE" || GLObj.PAYCODE == "EIS_EE" || GLObj.PAYCODE == "EPF_EE" || GLObj.PAYCODE == "SOCSO_EE") && Convert.ToDecimal(GLObj.AMTEE) > 0)
                            {
                                GLObj.GLErrorMsg = "EMPCODE = " + EMPCODE + "   .  PAYCODE = " + INDO_Mapping(GLObj, GLObj.PAYCODE) + ".  POSITIVE AMOUNT.";
                                glErrorLogDAL = new GLErrorLogDAL();
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }
                            // Employer contribution paycodes are expected to be zero or positive
                            // in AMTER; a negative value is logged.
                            if ((GLObj.PAYCODE == "CPFER" || GLObj.PAYCODE == "JKNER" || GLObj.PAYCODE == "JMPER" || GLObj.PAYCODE == "EIS_ER" || GLObj.PAYCODE == "EPF_ER" || GLObj.PAYCODE == "SOCSO_ER") && Convert.ToDecimal(GLObj.AMTER) < 0)
                            {
                                GLObj.GLErrorMsg = "EMPCODE = " + EMPCODE + "   .  PAYCODE = " + INDO_Mapping(GLObj, GLObj.PAYCODE) + ".  NEGATIVE AMOUNT.";
                                glErrorLogDAL = new GLErrorLogDAL();
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }

                            // For GARVILIO and BS, differences between the modify record and the career
                            // record are logged. drEmpServ[0] assumes the employee has a career
                            // record.
                            DataRow[] drEmpServ = dtEMPSERV.Select("EMP_NO='" + EMPCODE.Trim() + "' and DEPARTMENT='" + GLObj.Department + "'");

                            // When no career row matches the department, the employee's career
                            // rows are reselected without that condition only to show the career
                            // department in the message.
                            if (drEmpServ.Length == 0)
                            {
                                drEmpServ = dtEMPSERV.Select("EMP_NO='" + EMPCODE.Trim() + "'");
                                GLObj.GLErrorMsg = "EMPLOYEE " + EMPCODE.Trim() + " MODIFY RECORD DEPARTMENT ( " + GLObj.Department + " ) NOT MATCH WITH EMPLOYEE CAREER DEPARTMENT ( " + drEmpServ[0]["DEPARTMENT"].ToString().Trim() + " ).";
                                glErrorLogDAL = new GLErrorLogDAL();
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }

                            // Same pattern for the company: a strict select, then an employee-only
                            // reselect to report the career value.
                            drEmpServ = dtEMPSERV.Select("EMP_NO='" + EMPCODE.Trim() + "' and COMPANY='" + GLObj.COMPANY + "'");
                            if (drEmpServ.Length == 0)
                            {
                                drEmpServ = dtEMPSERV.Select("EMP_NO='" + EMPCODE.Trim() + "'");
                                GLObj.GLErrorMsg = "EMPLOYEE " + EMPCODE + " MODIFY RECORD COMPANY ( " + GLObj.COMPANY + " ) NOT MATCH WITH EMPLOYEE CAREER COMPANY ( " + drEmpServ[0]["COMPANY"].ToString().Trim() + " ).";
                                glErrorLogDAL = new GLErrorLogDAL();
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }

                            // Same pattern for the cost centre, using the employee's COSTCENTER
                            // rather than the allocation.
                            drEmpServ = dtEMPSERV.Select("EMP_NO='" + EMPCODE.Trim() + "' and COST_CENTRE='" + dr["COSTCENTER"].ToString().Trim() + "'");
                            if (drEmpServ.Length == 0)
                            {
                                drEmpServ = dtEMPSERV.Select("EMP_NO='" + EMPCODE.Trim() + "'");
                                GLObj.GLErrorMsg = "EMPLOYEE " + EMPCODE + " MODIFY RECORD COSTCENTER ( " + dr["COSTCENTER"].ToString().Trim() + " ) NOT MATCH WITH EMPLOYEE CAREER COSTCENTER ( " + drEmpServ[0]["COST_CENTRE"].ToString().Trim() + " ).";
                                glErrorLogDAL = new GLErrorLogDAL();
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }

                            // Same pattern for the category.
                            drEmpServ = dtEMPSERV.Select("EMP_NO='" + EMPCODE.Trim() + "' and CATEGORY='" + dr["CATEGORY"].ToString().Trim() + "'");
                            if (drEmpServ.Length == 0)
                            {
                                drEmpServ = dtEMPSERV.Select("EMP_NO='" + EMPCODE.Trim() + "'");
                                GLObj.GLErrorMsg = "EMPLOYEE " + EMPCODE + " MODIFY RECORD CATEGORY ( " + dr["CATEGORY"].ToString().Trim() + " ) NOT MATCH WITH EMPLOYEE CAREER CATEGORY ( " + drEmpServ[0]["CATEGORY"].ToString().Trim() + " ).";
                                glErrorLogDAL = new GLErrorLogDAL();
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }

                        }

                        // Every allocation row must have a department, cost-centre and category
                        // combination in the dimension-code mapping table; each missing
                        // combination is logged.
                        if (GLObj.CODE == "HNF")
                        {
                            string[] COST_ICS = ICARU.Split(',');

                            foreach (DataRow drGLC in dtCOSTCTR1.Rows)
                            {
                                // The department and cost centre come from the allocation row, the
                                // category from the employee row.
                                DataRow[] drDeptCostCTRCatCodeMapping = dtGLDimensionCodeMapping.Select("DEPARTMENT_CODE='" + drGLC["DEPARTMENT"].ToString().Trim() + "' AND COSTCENTRE_CODE='" + drGLC["COST_CENTRE"].ToString().Trim() +
                                                                                                   "' AND CATEGORY_CODE='" + dr["CATEGORY"].ToString().Trim() + "'");
                                if (drDeptCostCTRCatCodeMapping.Length == 0)
                                {
                                    // This reselect only replaces the empty match array; the
                                    // message text is built from the allocation and employee rows.
                                    drDeptCostCTRCatCodeMapping = dtEMPSERV.Select("EMP_NO='" + EMPCODE.Trim() + "'");
                                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "EMPLOYEE " + EMPCODE + " EMPLOYEE DEPARTMENT_CODE(" + drGLC["DEPARTMENT"].ToString().Trim() + ") , CATEGORY_CODE(" + dr["CATEGORY"].ToString().Trim()
                                                        + ") and COSTCENTRE_CODE(" + drGLC["COST_CENTRE"].ToString().Trim() + ") not include in GL_DimensionCode_Mapping Setup table. ";
                                    glErrorLogDAL = new GLErrorLogDAL();
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }
                            }
                        }

                        // For all codes except the listed ones, the employee's career cost centre
                        // must be one of the allocation's cost centres.
                        if (GLObj.CODE != "OMD" && GLObj.CODE != "PAN_CL" && GLObj.CODE != "SMIT" && GLObj.CODE != "RES" && GLObj.CODE != "ST" && GLObj.CODE != "CBTL" && GLObj.CODE != "HNF" && GLObj.CODE != "TLM" && GLObj.CODE != "KOUFU")
                        {
                            // Uses the ICARU list built above; "''" matches only an empty career
                            // cost centre.
                            DataRow[] drCareerCost = dtEMPSERV.Select("EMP_NO='" + EMPCODE.Trim() + "' and COST_CENTRE IN (" + ICARU + ")");
                            if (drCareerCost.Length == 0)
                            {
                                // Reselected without the cost-centre condition only to show the
                                // career cost centre in the message.
                                drCareerCost = dtEMPSERV.Select("EMP_NO='" + EMPCODE.Trim() + "'");
                                GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "EMPLOYEE " + EMPCODE + " EMPLOYEE CAREER COSTCENTER ( " + drCareerCost[0]["COST_CENTRE"].ToString().Trim() + " ) NOT MATCH WITH COST CENTER ALLOCATION COSTCENTER ( " + GLObj.Cost_Centre + " ).";
                                glErrorLogDAL = new GLErrorLogDAL();
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }
                        }

                        // The free field comes from the employee's CHAR1 value; the first matching
                        // row is used.
                        if (GLObj.CODE == "GB")
                        {
                            DataRow[] drFF = dtFreeField.Select("EMP_NO ='" + EMPCODE + "'");
                            GLObj.FreeField = drFF[0]["CHAR1"].ToString().Trim();
                        }

                        // Checks the first allocation row for this employee. For the listed codes
                        // a cost centre of NONE is logged once per transaction.
                        DataRow[] dr1 = dtCOSTCTR1.Select("EMPCODE='" + EMPCODE + "'");
                        if (dr1.Length != 0)
                        {
                            // Because && binds tighter than ||, the third condition reads as that
                            // code and not a custom report; the other codes in the list apply
                            // always.
                            if ((GLObj.CODE == "TORMENEX" || GLObj.CODE == "CHEER" || (GLObj.CODE == "CHEERSC" && !GLObj.IsCustomGLReport) || GLObj.CODE == "GB") && dr1[0]["COST_CENTRE"].ToString() == "NONE")
                            {
                                GLObj.GLErrorMsg = "EMPCODE = " + EMPCODE + "   .  PAYCODE = " + GLObj.PAYCODE + ".  COSTCENTRE IS NONE.";
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }
                        }

                        bool isValid;
                        Claim SDFClaim;
                        // For this code each pay item is checked against the reimbursement claim
                        // of the same employee, period and allowance code; a mismatch is logged.
                        if (GLObj.CODE == "PSSB")
                        {
                            SDFClaim = new Claim();
                            SDFClaim.EmpCode = EMPCODE;
                            SDFClaim.PeriodToTransfer = period.Value;
                            SDFClaim.AllowDedCode = GLObj.PAYCODE;

                            // The amount compared is AMTEE parsed from GLObj.
                            isValid = ValidateReimbursementClaimAmount(SDFClaim, Convert.ToDecimal(GLObj.AMTEE), accesstoken);
                            if (!isValid)
                            {
                                GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Field# " + GLObj.PAYCODE + " claim amount is not tally with the payroll amount. Please check.";
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }
                        }

                        // For the casual labour run of this code, the category becomes the
                        // transaction's department. This overrides the employee-level category for
                        // the header lookup and for every later transaction that reaches this
                        // point.
                        if (GLObj.CODE == "BRH" && GLObj.CustomGLReportType == "CASUAL_LABOUR_RUN")
                        {
                            GLObj.Category = drPHT["DEPARTMENT"].ToString().Trim();
                        }
                        // Zero voluntary CPF items are skipped before the header lookup, so they
                        // produce neither lines nor missing-GL-code errors.
                        if ((GLObj.PAYCODE == "VOLEECPF" && decimal.Parse(GLObj.AMTEE) == 0) || (GLObj.PAYCODE == "VOLERCPF" && decimal.Parse(GLObj.AMTER) == 0))
                        {
                            continue;
                        }

                        // The header lookup uses GLObj's current paycode, category and flags. It
                        // may change BSLoop through ref.
                        dtGLHeaderNew = Get_GLHeaderNew(ref BSLoop, GLObj, zo);
                        // For this code the free field selects the journal. F1 skips items whose
                        // header is marked REIMBURSE; F2 skips SDF and CPFER items whose header is
                        // marked WELFARE.
                        if (GLObj.CODE == "RAKUTEN")
                        {
                            if (GLObj.FreeField == "F1" && dtGLHeaderNew.Rows.Count > 0 && dtGLHeaderNew.Rows[0]["REIMBURSE"].ToString().ToUpper().Trim() == "TRUE")
                            {
                                continue;
                            }
                            else if (GLObj.FreeField == "F2" && dtGLHeaderNew.Rows.Count > 0 && (dtGLHeaderNew.Rows[0]["WELFARE"].ToString().ToUpper().Trim() == "TRUE" && (GLObj.PAYCODE == "SDF" || GLObj.PAYCODE == "CPFER")))
                            {
                                continue;
                            }
                        }

                        if (dtGLHeaderNew.Rows.Count == 2) // 1 Debit 1 Credit
                        {
                            // Both counters restart for each pair. currGlHeaderIndex advances once
                            // per header row, including skipped and SUSPENSE rows, and
                            // glHeaderRowCount is set to 2.
                            ii = 0;
                            currGlHeaderIndex = 0;
                            glHeaderRowCount = dtGLHeaderNew.Rows.Count;

                            foreach (DataRow drGH in dtGLHeaderNew.Rows)
                            {
                                // For these report types of this code, a side whose exclude flag
                                // is TRUE is skipped. The continue also skips the line-description
                                // checks and the currGlHeaderIndex increment for that row.
                                if (GLObj.CODE == "SMIT" && (GLObj.CustomGLReportType == "Total" || GLObj.CustomGLReportType == "CostCentre" || GLObj.CustomGLReportType == "DIM2"))
                                {
                                    if (drGH["DEBIT_CREDIT"].ToString().Trim() == "D" && drGH["DR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE")
                                    {
                                        continue;
                                    }
                                    else if (drGH["DEBIT_CREDIT"].ToString().Trim() == "C" && drGH["CR_EXCLUDE"].ToString().ToUpper().Trim() == "TRUE")
                                    {
                                        continue;
                                    }
                                }

                                // SUSPENSE rows post nothing, but the line-description checks
                                // below still run for them.
                                if (drGH["GLCODE"].ToString().Trim() != "SUSPENSE")
                                {
                                    // This code splits across cost centres only when the
                                    // allocation has more than one row, in both directions.
                                    if (GLObj.CODE == "SEA")
                                    {
                                        if (dtCOSTCTR1.Rows.Count > 1)
                                            CustomSplitInsert(ref ii, ref BSLoop, GLObj, reportUtil, period, cycle, dt, dr, drPHT, drGH, dtCOSTCTR1, accesstoken, zo);
                                        else
                                            CustomNormalInsert(ref ii, ref BSLoop, GLObj, reportUtil, period, cycle, dt, dr, drPHT, drGH, dtCOSTCTR1, accesstoken, zo);
                                    }
                                    else if (GLObj.CODE == "APBS")
                                    {
                                        // The brand allocation setup is loaded again for every
                                        // header row of every transaction.
                                        DataTable apsBrandAllocSetup = BRAND_ALLOCATION_SETUP(period);
                                        if (dtCOSTCTR1.Rows.Count > 1)
                                            CustomSplitInsert_APBS(ref ii, ref BSLoop, GLObj, reportUtil, period, cycle, dt, dr, drPHT, drGH, dtCOSTCTR1, apsBrandAllocSetup, accesstoken, zo);
                                        else
                                            CustomNormalInsert_APBS(ref ii, ref BSLoop, GLObj, reportUtil, period, cycle, dt, dr, drPHT, drGH, dtCOSTCTR1, apsBrandAllocSetup, accesstoken, zo);
                                    }
                                    else if (GLObj.CODE == "RES")
                                    {
                                        // For this code only header rows flagged TRANSFER post
                                        // lines; the others are silently skipped.
                                        if (drGH["TRANSFER"].ToString().ToUpper().Trim() == "TRUE")
                                        {
                                            RPTRX2SplitInsert(ref ii, ref BSLoop, GLObj, reportUtil, period, cycle, dt, dr, drPHT, drGH, dtCOSTCTR1, accesstoken, zo);
                                        }
                                    }
                                    else
                                    {
                                        // Rows with this GL code are deliberately not posted for
                                        // this code.
                                        if (GLObj.CODE == "SCS" && drGH["GLCODE"].ToString().Trim() == "99999") { /* Do Nothing for SCS */ }
                                        else
                                        {
                                            // Cost-centre splitting needs several allocation rows
                                            // and a profit-and-loss type ("P") header row; accrual
                                            // reports of two codes always post whole. Everything
                                            // else goes through NormalInsert.
                                            if (dtCOSTCTR1.Rows.Count > 1 && drGH["GLTYPE"].ToString().Trim() == "P" && !((GLObj.CODE == "ACCOR" || GLObj.CODE == "QANTAS") && (GLObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU" || GLObj.CustomGLReportType.Trim().ToUpper() == "ANNUACCRU")))
                                                SplitInsert(ref ii, ref BSLoop, GLObj, reportUtil, period, cycle, dt, dr, drPHT, drGH, dtCOSTCTR1, accesstoken, zo);
                                            else
                                                NormalInsert(ref ii, ref BSLoop, GLObj, reportUtil, period, cycle, dt, dr, drPHT, drGH, dtCOSTCTR1, accesstoken, zo);
                                        }
                                    }
                                }

                                // For this code with category-specific headers, a header row
                                // without a line description is logged.
                                if (GLObj.CODE == "COND" && string.IsNullOrEmpty(drGH["LineDesc"].ToString()) && GLObj.HasGLHeaderCategory)
                                {
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GL Line Description for PAYCODE: " + GLObj.PAYCODE +
                                        " for Category: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: " + dtGLHeaderNew.Rows[0]["DEBIT_CREDIT"].ToString().Trim();
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }

                                if (GLObj.CODE == "DRANOZO" && string.IsNullOrEmpty(drGH["LineDesc"].ToString()) && GLObj.HasGLHeaderCategory)

                                {
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GL Line Description for PAYCODE: " + GLObj.PAYCODE +
                                        " for Category: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: " + dtGLHeaderNew.Rows[0]["DEBIT_CREDIT"].ToString().Trim();
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }


                                // Applies to any code with GL lines but without category-specific
                                // headers. The check at 847 covers the case with them, so at most
                                // one of the two fires per header row.
                                if (GLObj.HasGLLine && string.IsNullOrEmpty(drGH["LineDesc"].ToString()) && !GLObj.HasGLHeaderCategory)
                                {
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GL Line Description for PAYCODE: " + GLObj.PAYCODE +
                                        " DR/CR: " + dtGLHeaderNew.Rows[0]["DEBIT_CREDIT"].ToString().Trim();
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }


                                // This code needs a line description on every header row, whatever
                                // the flags.
                                if (GLObj.CODE == "CBM" && string.IsNullOrEmpty(drGH["LineDesc"].ToString()))
                                {
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GL Line Description for PAYCODE: " + GLObj.PAYCODE +
                                    " for Category: " + GLObj.Category.Trim() + " DR/CR: " + dtGLHeaderNew.Rows[0]["DEBIT_CREDIT"].ToString().Trim();
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }

                                // Counterpart of the check at 832 for headers with categories; the
                                // message includes the category.
                                if (GLObj.HasGLLine && string.IsNullOrEmpty(drGH["LineDesc"].ToString()) && GLObj.HasGLHeaderCategory)
                                {
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GL Line Description for PAYCODE: " + GLObj.PAYCODE +
                                    " for Category: " + GLObj.Category.Trim() + " DR/CR: " + dtGLHeaderNew.Rows[0]["DEBIT_CREDIT"].ToString().Trim();
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }

                                // Counts header rows handled for this pair, including the ones
                                // that posted nothing.
                                currGlHeaderIndex++;
                            }
                        }
                        else
                        {
                            // Zero header rows means both sides are missing, so two messages are
                            // logged, one for C and one for D. For any other count except two, the
                            // first row's side picks the branch that logs a single message.
                            if (dtGLHeaderNew.Rows.Count == 0)
                                if (GLObj.CODE == "CHEER" || GLObj.CODE == "CHEERSC" && !GLObj.IsCustomGLReport)
                                {
                                    // For this code family the message shows the employee's
                                    // category in the paycode position. Because && binds tighter
                                    // than ||, the condition reads as the first code or the second
                                    // code without a custom report.
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: C";
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: D";
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }
                                else if (GLObj.CODE == "GB" || GLObj.CODE == "CHEERSC" && GLObj.IsCustomGLReport)
                                {
                                    // The first code or the other code with a custom report; the
                                    // message shows the paycode without a category.
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " DR/CR: C";
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " DR/CR: D";
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }
                                else
                                {
                                    // Default message: company prefix, paycode passed through
                                    // INDO_Mapping, and the category.
                                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE)
                                                        + " for Category: " + GLObj.Category + " DR/CR: C";
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE)
                                                        + " for Category: " + GLObj.Category + " DR/CR: D";
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }
                            else if (dtGLHeaderNew.Rows[0]["DEBIT_CREDIT"].ToString().Trim() == "D")
                            {
                                // The only row is a debit, so the credit side is reported as
                                // missing.
                                if (GLObj.CODE == "CHEER" || GLObj.CODE == "CHEERSC" && !GLObj.IsCustomGLReport)
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: C";
                                else if (GLObj.CODE == "GB" || GLObj.CODE == "CHEERSC" && GLObj.IsCustomGLReport)
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " DR/CR: C";
                                else
                                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE)
                                                            + " for Category: " + GLObj.Category + " DR/CR: C";
                                // One message is logged for this case whichever branch built it.
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }
                            else
                            {
                                // The first row is not a debit. In this branch the first code
                                // family reports D and the other messages report C.
                                if (GLObj.CODE == "CHEER" || GLObj.CODE == "CHEERSC" && !GLObj.IsCustomGLReport)
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: D";
                                else if (GLObj.CODE == "GB" || GLObj.CODE == "CHEERSC" && GLObj.IsCustomGLReport)
                                    GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " DR/CR: C";
                                else
                                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE)
                                                                + " for Category: " + GLObj.Category + " DR/CR: C";
                                // One message is logged for this case.
                                glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                            }
                        }

                        //CHEER BONU CPF
                        bool isBONUCPFSPLIT = false;
                        // Bonus CPF is checked only when BONUPARA is "BONUS_CPF" and the cycle
                        // string contains B or a digit 1 to 5. For example "B1" and "3" qualify,
                        // "M" does not.
                        if ((cycle.sCycle.Contains("B") || cycle.sCycle.Contains("1") || cycle.sCycle.Contains("2") || cycle.sCycle.Contains("3") || cycle.sCycle.Contains("4") || cycle.sCycle.Contains("5")) && GLObj.BONUPARA == "BONUS_CPF")
                        {
                            isBONUCPFSPLIT = true;
                        }
                        // For a CPFER item in such a cycle, the BONUCPF header row for the same
                        // category is checked. A missing debit or credit account is logged as a
                        // missing GL code for BONUCPF.
                        if (GLObj.PAYCODE == "CPFER" && isBONUCPFSPLIT)
                        {
                            //intercept BONUCPF if not yet split. if yes, then do not trigger error
                            Dictionary<string, object> paramList = new Dictionary<string, object>() {
                                            {"Allow_Code","BONUCPF"},
                                            {"Category",dr["Category"].ToString().Trim()},
                        };
                            // The lookup uses GLObj, so Allow_Code must be set first; it stays
                            // "BONUCPF" afterwards.
                            GlheadernewDAL glHeader_DAL = new GlheadernewDAL();
                            GLObj.Allow_Code = "BONUCPF";
                            DataTable dtGlHeader = glHeader_DAL.GLHeaderNew_GetByCategoryAllow_Code(GLObj, zo);
                            // When no BONUCPF header exists, nothing is logged.
                            if (dtGlHeader.Rows.Count != 0)
                            {
                                // Both accounts blank: two messages, one per side.
                                if (dtGlHeader.Rows[0]["DR_ACCOUNT"].ToString().Trim() == string.Empty && dtGlHeader.Rows[0]["CR_ACCOUNT"].ToString().Trim() == string.Empty)
                                {
                                    // GLObj.PAYCODE is rewritten to BONUCPF for the message. The
                                    // rest of this transaction pass sees the new value.
                                    GLObj.PAYCODE = "BONUCPF";
                                    if (GLObj.CODE == "CHEER" || GLObj.CODE == "CHEERSC" && !GLObj.IsCustomGLReport)
                                    {
                                        GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: C";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                        GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: D";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                    }

                                    else if (GLObj.CODE == "GB" || GLObj.CODE == "CHEERSC" && GLObj.IsCustomGLReport)
                                    {
                                        GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " DR/CR: C";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                        GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " DR/CR: D";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                    }
                                    else
                                    {
                                        GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE) + " for Category: " + GLObj.Category + " DR/CR: C";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                        GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE) + " for Category: " + GLObj.Category + " DR/CR: D";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                    }
                                }
                                else if (dtGlHeader.Rows[0]["DR_ACCOUNT"].ToString() == string.Empty)
                                {
                                    GLObj.PAYCODE = "BONUCPF";
                                    if (GLObj.CODE == "CHEER" || GLObj.CODE == "CHEERSC" && !GLObj.IsCustomGLReport)
                                    {
                                        GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: D";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                    }

                                    // This condition tests PAYCODE, which was just set to BONUCPF,
                                    // against "GB", so only the second part can be true.
                                    if ((GLObj.PAYCODE == "GB") || GLObj.CODE == "CHEERSC" && GLObj.IsCustomGLReport)
                                    {
                                        GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " DR/CR: D";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);

                                    }
                                    else
                                    {
                                        GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE) + " for Category: " + GLObj.Category + " DR/CR: D";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                    }
                                }
                                else if (dtGlHeader.Rows[0]["CR_ACCOUNT"].ToString() == string.Empty)
                                {
                                    // Credit account blank: the credit side is reported, with the
                                    // same branch pattern as the debit case.
                                    GLObj.PAYCODE = "BONUCPF";
                                    if (GLObj.CODE == "CHEER" || GLObj.CODE == "CHEERSC" && !GLObj.IsCustomGLReport)
                                    {
                                        GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + dr["CATEGORY"].ToString().Trim() + " DR/CR: C";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                    }

                                    if ((GLObj.PAYCODE == "GB") || GLObj.CODE == "CHEERSC" && GLObj.IsCustomGLReport)
                                    {
                                        GLObj.GLErrorMsg = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + GLObj.PAYCODE + " DR/CR: C";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);

                                    }
                                    else
                                    {
                                        GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE) + " for Category: " + GLObj.Category + " DR/CR: C";
                                        glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                    }
                                }
                            }
                        }

                        // The same check as the bonus CPF one, for BONUSV. It is enabled only when
                        // the cycle contains B and GLObj.BONUSV is "BONUSV".
                        bool isBONUSVSPLIT = false;
                        if (cycle.sCycle.Contains("B") && GLObj.BONUSV == "BONUSV")
                        {
                            isBONUSVSPLIT = true;
                        }
                        if (GLObj.PAYCODE == "CPFER" && isBONUSVSPLIT)
                        {
                            //intercept BONUSV if not yet split. if yes, then do not trigger error
                            Dictionary<string, object> paramList = new Dictionary<string, object>() {
                                            {"Allow_Code","BONUSV"},
                                            {"Category",dr["JOB_GRADE"].ToString().Trim()},
                                            };
                            // The header is looked up through GLObj with Allow_Code "BONUSV"; that
                            // value stays set afterwards.
                            GlheadernewDAL glHeader_DAL = new GlheadernewDAL();
                            GLObj.Allow_Code = "BONUSV";
                            DataTable dtGlHeader = glHeader_DAL.GLHeaderNew_GetByCategoryAllow_Code(GLObj, zo);
                            if (dtGlHeader.Rows.Count != 0)
                            {
                                // Missing accounts for BONUSV are always logged in the default
                                // format with the company prefix and category.
                                if (dtGlHeader.Rows[0]["DR_ACCOUNT"].ToString().Trim() == string.Empty && dtGlHeader.Rows[0]["CR_ACCOUNT"].ToString().Trim() == string.Empty)
                                {
                                    GLObj.PAYCODE = "BONUSV";
                                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE) + " for Category: " + GLObj.Category + " DR/CR: C";
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE) + " for Category: " + GLObj.Category + " DR/CR: D";
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }
                                else if (dtGlHeader.Rows[0]["DR_ACCOUNT"].ToString() == string.Empty)
                                {
                                    GLObj.PAYCODE = "BONUSV";
                                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE) + " for Category: " + GLObj.Category + " DR/CR: D";
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }
                                else if (dtGlHeader.Rows[0]["CR_ACCOUNT"].ToString() == string.Empty)
                                {
                                    GLObj.PAYCODE = "BONUSV";
                                    GLObj.GLErrorMsg = DisplayEmployeeCompanyAsMsg(GLObj) + "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + INDO_Mapping(GLObj, GLObj.PAYCODE) + " for Category: " + GLObj.Category + " DR/CR: C";
                                    glErrorLogDAL.GLErrorLog_Insert(GLObj.GLErrorMsg, zo);
                                }
                            }
                        }

                        // Marks that this employee and cost centre had a salary line. The dtCasual
                        // row exists because it was built from the same dtEmp rows, unless the
                        // cost centre differs in the trimmed and untrimmed forms.
                        if ((GLObj.CODE == "OMD") && GLObj.GLProcessReportType == "text")
                        {
                            DataRow[] slc = dtCasual.Select("EMPCODE ='" + EMPCODE + "' and COSTCENTER='" + dr["COSTCENTER"]?.ToString() + "' ");
                            // Repeated transactions only write the same values again;
                            // CASHCHEQCOUNT is set later from the bank transactions.
                            slc[0]["SALARYCOUNT"] = 1;
                            slc[0]["CASHCHEQCOUNT"] = 0;
                        }

                        // The original transaction paycode is appended, not GLObj.PAYCODE, which
                        // may have been rewritten to BONUCPF or BONUSV. The class list is not
                        // cleared here.
                        CurrEmployeePayItems.Add(drPHT["PAYCODE"].ToString().Trim());

                        trxRowIndex++;
                    }
                }
               
                // Reached even for employees whose transactions were all skipped, but not after
                // the excluded-division continue.
                jj++;
            }
           
            // Pay items named in LUMP_SUM_PAYITEM are netted against an opposite-side line with
            // the same GL code (and per-code extra columns). Only the difference remains.
            if (GLObj.LUMP_SUM_PAYITEM != "")
            {
                // Items are trimmed and quoted: "A, B" becomes "'A','B'" after the trailing comma
                // is removed.
                string[] arrPayCode = GLObj.LUMP_SUM_PAYITEM.Trim().Split(',');
                string strP = "";
                foreach (string str in arrPayCode)
                {
                    strP = strP + "'" + str.Trim() + "',";
                }
                // Safe because the setting is non-empty, so at least one item and one trailing
                // comma exist.
                strP = strP.Substring(0, strP.Length - 1);

                // Rows are queued and removed only after the scan, so the Select result stays
                // valid while it is netted.
                List<DataRow> lstRemove = new List<DataRow>();
                // Each selected row with a listed paycode is netted at most once against the first
                // matching counterpart in view order.
                foreach (DataRow drP in dt.Select("PayCode in (" + strP + ")"))
                {
                    if (!lstRemove.Contains(drP))
                    {
                        // dt.DefaultView is shared; its RowFilter is replaced for every row, and
                        // the view returns rows that match the new filter.
                        DataView dv = dt.DefaultView;
                        // The filters define which lines count as counterparts. The cost centre is
                        // compared with quotes doubled, so names containing an apostrophe stay
                        // valid filter text.
                        if (GLObj.CODE == "NCH")
                            dv.RowFilter = "GLCode='" + drP["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + drP["Debit_Credit"] + "' AND Cost_Centre='" + drP["Cost_Centre"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "PAN")
                            dv.RowFilter = "GLCode='" + drP["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + drP["Debit_Credit"] + "' AND Cost_Centre='" + drP["Cost_Centre"].ToString().Trim() + "' AND SECTION='" + drP["SECTION"].ToString().Trim() + "'";
                        else if (GLObj.CODE == "PAN_CL")
                        {
                            // This code also requires the same paycode and line item text, so only
                            // identical items net.
                            string payCode = drP["PayCode"].ToString();
                            dv.RowFilter = "GLCode='" + drP["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + drP["Debit_Credit"] + "' AND Cost_Centre='" + drP["Cost_Centre"].ToString().Trim() +
                                           "' AND PayCode = '" + payCode + "' AND LINE_ITEM_TEXT= '" + drP["LINE_ITEM_TEXT"] + "'";
                        }
                        else if (GLObj.CODE == "RAKUTEN")
                            dv.RowFilter = "GLCode='" + drP["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + drP["Debit_Credit"] + "' AND Cost_Centre='" + drP["Cost_Centre"].ToString().Trim() +
                                            "' AND PayCode = '" + drP["PayCode"].ToString().Trim() + "' AND ItemText='" + drP["ItemText"].ToString().Trim().Replace("'", "''") + "'";
                        else
                            dv.RowFilter = "GLCode='" + drP["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + drP["Debit_Credit"] + "'";

                        // Worked example: a selected debit of 100 against a counterpart credit of
                        // 30 becomes a debit of 70 and the counterpart is removed. Equal amounts
                        // on both sides remove both lines.
                        if (dv.Count > 0)
                        {
                            // The counterpart must not already be queued; otherwise one credit
                            // could offset two debits.
                            if (Convert.ToDecimal(drP["ShowDebit"]) > Convert.ToDecimal(dv[0]["ShowCredit"]) && !lstRemove.Contains(dv[0].Row))
                            {
                                drP["ShowDebit"] = Convert.ToDecimal(drP["ShowDebit"]) - Convert.ToDecimal(dv[0]["ShowCredit"]);
                                drP["Debit_Credit"] = "D";
                                lstRemove.Add(dv[0].Row);
                            }
                            else if (Convert.ToDecimal(drP["ShowCredit"]) > Convert.ToDecimal(dv[0]["ShowDebit"]) && !lstRemove.Contains(dv[0].Row))
                            {
                                drP["ShowCredit"] = Convert.ToDecimal(drP["ShowCredit"]) - Convert.ToDecimal(dv[0]["ShowDebit"]);
                                drP["Debit_Credit"] = "C";
                                lstRemove.Add(dv[0].Row);
                            }
                            else if (Convert.ToDecimal(drP["ShowCredit"]) == Convert.ToDecimal(dv[0]["ShowDebit"]) &&
                                     Convert.ToDecimal(drP["ShowDebit"]) == Convert.ToDecimal(dv[0]["ShowCredit"]))
                            {
                                // Equal and opposite lines cancel completely. Both are queued
                                // without duplicates.
                                if (!lstRemove.Contains(dv[0].Row))
                                    lstRemove.Add(dv[0].Row);
                                if (!lstRemove.Contains(drP))
                                    lstRemove.Add(drP);
                            }
                        }
                    }
                }
                // Removal happens after the scan. AcceptChanges after each removal commits the
                // table state.
                foreach (DataRow dr in lstRemove)
                {
                    dt.Rows.Remove(dr);
                    dt.AcceptChanges();
                }
            }


            // General netting when GL lump sum is on: every line in dt is checked against an
            // opposite-side counterpart. The per-code filter chooses which columns must match for
            // two lines to cancel.
            if (GLObj.GL_LUMP_SUM == "T")
            {
                List<DataRow> lstRemove = new List<DataRow>();
                // Rows are only queued during the scan and removed after it, so the index loop
                // visits every row.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Rows are only read here; removal happens after the loop, so indices stay
                    // stable.
                    DataRow dr = dt.Rows[i];
                    // A row already queued as someone's counterpart is not netted again.
                    if (!lstRemove.Contains(dr))
                    {
                        // The shared default view of dt; its first row after filtering is the
                        // counterpart used.
                        DataView dv = dt.DefaultView;

                        // Filters escape apostrophes in free-text columns with Replace("'", "''").
                        // The branch for codes with GL lines sits after most code-specific
                        // branches, so a code with its own branch never uses the line-description
                        // filter, even when HasGLLine is set. Any code without a branch nets on GL
                        // code and side only.
                        if (GLObj.CODE == "SIDLEY")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                                                      + "' AND Debit_Credit <> '" + dr["Debit_Credit"]
                                                      + "' AND LineDesc = '" + dr["LineDesc"].ToString().Trim().Replace("'", "''")
                                                      + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim().Replace("'", "''")

                                                      + "' AND COMPANY = '" + dr["COMPANY"].ToString().Trim().Replace("'", "''")
                                                      + "' AND DIVISION ='" + dr["DIVISION"].ToString().Trim().Replace("'", "''")
                                                      + "' AND CLASSIFICATION = '" + dr["CLASSIFICATION"].ToString().Trim().Replace("'", "''")
                                                      + "' AND CONTRACT_CURRENCY = '" + dr["CONTRACT_CURRENCY"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "TGS")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                                                      + "' AND Debit_Credit <> '" + dr["Debit_Credit"]
                                                      + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim().Replace("'", "''")
                                                      + "' AND LineDesc = '" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "COND")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"] + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "PELVEZO")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"] + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "DRANOZO")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"] + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "ROCKET")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"] + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND LineMemo='" + dr["LineMemo"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "EXCLITAS")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() +
                                            "' AND DIVISION='" + dr["DIVISION"].ToString().Trim() +
                                            "' AND GLCODE_COST_CENTRE='" + dr["GLCODE_COST_CENTRE"].ToString().Trim() +
                                            "' AND GLCODE_PROFIT_CENTRE='" + dr["GLCODE_PROFIT_CENTRE"].ToString().Trim() +
                                            "' AND GLCODE_BUSINESS_AREA='" + dr["GLCODE_BUSINESS_AREA"].ToString().Trim() +
                                            "' AND LINE_TEXT='" + dr["LINE_TEXT"].ToString().Trim() + "'";
                        else if (GLObj.CODE == "SNCF")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() + "' AND Category='" + dr["Category"].ToString().Trim() + "'";
                        else if (GLObj.CODE == "HIP")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"] + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "ST")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim() +
                                           "' AND LineDescription='" + dr["LineDescription"].ToString().Trim().Replace("'", "''") + "' AND GLDescription='" + dr["GLDescription"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "NIPPON")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() + "' AND Cost_Ctr='" + dr["Cost_Ctr"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "GARVOVAN")
                        {
                            // The custom Excel report of this code nets per SAP internal code and
                            // memo line. The standard report also requires the same category.
                            if (GLObj.CustomGLReportType == "customexcel")
                                dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim()
                                                          + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim()
                                                          + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "'";
                            else
                                dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim()
                                                         + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim()
                                                         + "' AND SAP_INTERNALCODE='" + dr["SAP_INTERNALCODE"].ToString().Trim()
                                                         + "' AND GL_MEMOLINE='" + dr["GL_MEMOLINE"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "HNF")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() +
                                           "' AND GLCode='" + dr["GLCode"].ToString().Trim() +
                                           "' AND DIM1_CostCenter='" + dr["DIM1_CostCenter"].ToString().Trim() +
                                           "' AND DIM2_Activity='" + dr["DIM2_Activity"].ToString().Trim() +
                                           "' AND DIM3_Fund='" + dr["DIM3_Fund"].ToString().Trim() +
                                            "' AND DIM6_DEPT='" + dr["DIM6_DEPT"].ToString().Trim() +
                                           "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "RES")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() +
                                           "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() +
                                           "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim() +
                                           "' AND LineDescription='" + dr["LineDescription"].ToString().Trim() + "'";
                        else if (GLObj.CODE == "APBS")
                            dv.RowFilter = " Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() +
                                           "' AND PayCode='" + dr["PayCode"].ToString().Trim() +
                                           "' AND GL_Account='" + dr["GL_Account"].ToString().Trim() +
                                           "' AND Remark='" + dr["Remark"].ToString().Trim().Replace("'", "''") +
                                           "' AND Subledger='" + dr["Subledger"].ToString().Trim() +
                                           "' AND Subledger_Type='" + dr["Subledger_Type"].ToString().Trim() +
                                           "' AND COType2B='" + dr["COType2B"].ToString().Trim() +
                                           "' AND CO2BrandLineExtnPackTy='" + dr["CO2BrandLineExtnPackTy"].ToString().Trim() +
                                           "' AND COType3T='" + dr["COType3T"].ToString().Trim() +
                                           "' AND CO3TradingPartner='" + dr["CO3TradingPartner"].ToString().Trim() +
                                           "' AND COType4M_C='" + dr["COType4M_C"].ToString().Trim() +
                                           "' AND CO4MovementType_Channel='" + dr["CO4MovementType_Channel"].ToString().Trim() + "'";
                        else if (GLObj.CODE == "UEMS")
                            dv.RowFilter = " Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() +
                                           "' AND GLCODE='" + dr["GLCODE"].ToString().Trim() +
                                           "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() +
                                           "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "CBTL")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() +
                                            "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim() +
                                            "' AND Account_Type='" + dr["Account_Type"].ToString().Trim() +
                                            "' AND NonLedger_Account='" + dr["NonLedger_Account"].ToString().Trim() +
                                            "' AND MAIN_ACCOUNT='" + dr["MAIN_ACCOUNT"].ToString().Trim() +
                                            "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim() +
                                            "' AND INVOICE='" + dr["INVOICE"].ToString().Trim() +
                                            "' AND DOCUMENT='" + dr["DOCUMENT"].ToString().Trim() +
                                            "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim() +
                                            "' AND DIVISION='" + dr["DIVISION"].ToString().Trim() +
                                            "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() + "'";
                        else if (GLObj.CODE == "MELRARA")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() + "' AND Cost_Centre_Code='" + dr["Cost_Centre_Code"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "' AND ACC_NAME='" + dr["ACC_NAME"].ToString().Trim() + "'";
                        else if (GLObj.CODE == "BEYONICS")
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim() + "' AND CATEGORY='" + dr["CATEGORY"].ToString().Trim() + "' AND LEDGER_ID='" + dr["LEDGER_ID"].ToString().Trim() + "' AND Creation_Date='" + dr["Creation_Date"].ToString().Trim()
                            + "' AND GL_Company='" + dr["GL_Company"].ToString().Trim() + "' AND Business='" + dr["Business"].ToString().Trim() + "' AND Industry='" + dr["Industry"].ToString().Trim() + "' AND Cost_Center='" + dr["Cost_Center"].ToString().Trim() + "' AND Customer='" + dr["Customer"].ToString().Trim() + "' AND InterCompany='" + dr["InterCompany"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        else if (GLObj.CODE == "DMES")
                            dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim() + "' AND ACCOUNT_NUMBER = '" + dr["ACCOUNT_NUMBER"].ToString().Trim() + "' AND REMARK='" + dr["REMARK"].ToString().Trim().Replace("'", "''") + "' AND ID_FOR_SPLIT='" + dr["ID_FOR_SPLIT"].ToString().Trim() + "'";
                        else if (GLObj.CODE == "BRH")
                        {
                            // Nets within the same comments text.
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <>'" + dr["Debit_Credit"].ToString().Trim() + "' AND COMMENTS='" + dr["COMMENTS"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "QUESS")
                        {
                            // Text output for this code matches on many document columns and
                            // requires a different posting key; other output matches on GL type,
                            // code, cost centre and line description.
                            if (GLObj.GLProcessReportType == "text")
                            {
                                dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <>'" + dr["Debit_Credit"].ToString().Trim() +
                                     "' AND NO='" + dr["NO"].ToString().Trim().Replace("'", "''") + "' AND INDICATOR='" + dr["INDICATOR"].ToString().Trim().Replace("'", "''") +
                                     "' AND COMPANY='" + dr["COMPANY"].ToString().Trim().Replace("'", "''") + "' AND DOCUMENT_TYPE='" + dr["DOCUMENT_TYPE"].ToString().Trim().Replace("'", "''") +
                                     "' AND REFERENCE_NO='" + dr["REFERENCE_NO"].ToString().Trim().Replace("'", "''") + "' AND HEADER_TEXT='" + dr["HEADER_TEXT"].ToString().Trim().Replace("'", "''") +
                                     "' AND POSTING_KEY<>'" + dr["POSTING_KEY"].ToString().Trim().Replace("'", "''") + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''") +
                                     "' AND PROFIT_CENTRE='" + dr["PROFIT_CENTRE"].ToString().Trim().Replace("'", "''") + "' AND LOGIN_EMPLOYEE_NO='" + dr["LOGIN_EMPLOYEE_NO"].ToString().Trim().Replace("'", "''") +
                                     "' AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim().Replace("'", "''") + "'";
                            }
                            else
                            {
                                dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() +
                                    "' AND Debit_Credit <>'" + dr["Debit_Credit"].ToString().Trim() +
                                    "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() +
                                    "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                            }
                        }
                        else if (GLObj.CODE == "GHOTEL" || GLObj.CODE == "YORK")
                        {
                            // The custom Excel report of these codes also requires the same
                            // paycode; text output matches on the GL code description.
                            if (GLObj.CustomGLReportType == "customexcel")
                                dv.RowFilter = " Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() +
                                             "' AND GLCODE='" + dr["GLCODE"].ToString().Trim() +
                                             "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim() +
                                             "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() +
                                             "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                            else if (GLObj.GLProcessReportType == "text")
                            {
                                dv.RowFilter = " Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() +
                                                "' AND GLCode='" + dr["GLCode"].ToString().Trim() +
                                                "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() +
                                                "' AND GLCODEDesc='" + dr["GLCODEDesc"].ToString().Trim().Replace("'", "''") + "'";
                            }
                            else
                                dv.RowFilter = " Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() +
                                               "' AND GLCODE='" + dr["GLCODE"].ToString().Trim() +
                                               "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() +
                                               "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "TLM")
                        {
                            // Nets only within the same division mapcode, description, split type
                            // and line description.
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim()
                                         + "' AND DIV_MAPCODE='" + dr["DIV_MAPCODE"].ToString().Trim() + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''")
                                         + "' AND SPLIT_TYPE='" + dr["SPLIT_TYPE"].ToString().Trim() + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "SDIC")
                        {
                            // All analysis levels and the misc description must match, so only
                            // lines identical in every dimension cancel.
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim()
                                                        + "' AND ACC_CODE='" + dr["ACC_CODE"].ToString().Trim().Replace("'", "''")
                                                        + "' AND TRANS_REF='" + dr["TRANS_REF"].ToString().Trim().Replace("'", "''")
                                                        + "' AND TRANS_DES='" + dr["TRANS_DES"].ToString().Trim().Replace("'", "''")
                                                        + "' AND ANALYSISL1='" + dr["ANALYSISL1"].ToString().Trim().Replace("'", "''")
                                                        + "' AND ANALYSISL2='" + dr["ANALYSISL2"].ToString().Trim().Replace("'", "''")
                                                        + "' AND ANALYSISL3='" + dr["ANALYSISL3"].ToString().Trim().Replace("'", "''")
                                                        + "' AND ANALYSISL4='" + dr["ANALYSISL4"].ToString().Trim().Replace("'", "''")
                                                        + "' AND ANALYSISL5='" + dr["ANALYSISL5"].ToString().Trim().Replace("'", "''")
                                                        + "' AND MISCDES1='" + dr["MISCDES1"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "NBSG")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "PANDORA")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND ACCOUNT='" + dr["ACCOUNT"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "KDF")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND ACCOUNT_DESCRIPTION='" + dr["ACCOUNT_DESCRIPTION"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND CUSTOM_LINE_DESCRIPTION='" + dr["CUSTOM_LINE_DESCRIPTION"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "AESEN")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND REFERENCE='" + dr["REFERENCE"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND COST_CENTRE_MAPCODE='" + dr["COST_CENTRE_MAPCODE"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "UCT")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND COMPANY_CODE='" + dr["COMPANY_CODE"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND PROFIT_CENTER='" + dr["PROFIT_CENTER"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "KOUFU")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND DOCUMENT_NO='" + dr["DOCUMENT_NO"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND ACCOUNT_TYPE='" + dr["ACCOUNT_TYPE"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND ACCOUNT_NO='" + dr["ACCOUNT_NO"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND ACCOUNT_NAME='" + dr["ACCOUNT_NAME"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND ORIGINAL_OUTLET='" + dr["ORIGINAL_OUTLET"].ToString().Trim().Replace("'", "''")
                                                                         + "' AND OUTLET='" + dr["OUTLET"].ToString().Trim().Replace("'", "''")
                                                                         + "' AND ACTIVITY='" + dr["ACTIVITY"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "RSS")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND HEADER_TEXT='" + dr["HEADER_TEXT"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND REF='" + dr["REF"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim().Replace("'", "''")
                                                                         + "' AND COST_CENTER='" + dr["COST_CENTER"].ToString().Trim().Replace("'", "''")
                                                                         + "' AND GL_Account='" + dr["GL_Account"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "AWAC")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND BUSINESS_AREA='" + dr["BUSINESS_AREA"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND COST_CENTER_MAPCODE='" + dr["COST_CENTER_MAPCODE"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND PROFIT_MAPCODE='" + dr["PROFIT_MAPCODE"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND LINE_ITEM_TEXT='" + dr["LINE_ITEM_TEXT"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "TSA_SAP")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND Cost_Centre_Desc='" + dr["Cost_Centre_Desc"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND DESCRIPTION='" + dr["DESCRIPTION"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "TSA_DIS")
                        {
                            if (GLObj.GLProcessReportType == "text")
                            {
                                dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                            + "' AND COMPANY_CODE='" + dr["COMPANY_CODE"].ToString().Trim().Replace("'", "''")
                                                                            + "' AND COMPANY_MAPCODE='" + dr["COMPANY_MAPCODE"].ToString().Trim().Replace("'", "''")
                                                                            + "' AND COST_CENTER_C1='" + dr["COST_CENTER_C1"].ToString().Trim().Replace("'", "''")
                                                                            + "' AND COST_CENTER_C2='" + dr["COST_CENTER_C2"].ToString().Trim().Replace("'", "''")
                                                                            + "' AND COST_CENTER_C3='" + dr["COST_CENTER_C3"].ToString().Trim().Replace("'", "''")
                                                                            + "' AND CUSTOM_DESCRIPTION='" + dr["CUSTOM_DESCRIPTION"].ToString().Trim().Replace("'", "''") + "'";
                            }
                            else
                            {
                                dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND DEPARTMENT='" + dr["DEPARTMENT"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                            }
                           
                        }
                        else if (GLObj.CODE == "STRACO")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND Department='" + dr["Department"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND JournalType='" + dr["JournalType"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND TransactionRef='" + dr["TransactionRef"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND AccountingPeriod='" + dr["AccountingPeriod"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND TransDate='" + dr["TransDate"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND SalesCounter='" + dr["SalesCounter"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND TicketType='" + dr["TicketType"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND CustomerMix='" + dr["CustomerMix"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND RetailOutlet='" + dr["RetailOutlet"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND GST='" + dr["GST"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND EventType='" + dr["EventType"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND TransType='" + dr["TransType"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND Description='" + dr["Description"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND ORI_PAYCODE='" + dr["ORI_PAYCODE"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND AddDescription1='" + dr["AddDescription1"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND AddDescription2='" + dr["AddDescription2"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND AddDescription3='" + dr["AddDescription3"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND AddDescription4='" + dr["AddDescription4"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND AddDescription5='" + dr["AddDescription5"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND AddDescription6='" + dr["AddDescription6"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND AddDescription7='" + dr["AddDescription7"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND AddDescription8='" + dr["AddDescription8"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND AddDescription9='" + dr["AddDescription9"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND AddDescription10='" + dr["AddDescription10"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND ORI_AMT='" + dr["ORI_AMT"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "DKSH")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND COST_CENTER='" + dr["COST_CENTER"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND TAX_CODE='" + dr["TAX_CODE"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND BUSINESS_AREA='" + dr["BUSINESS_AREA"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND PROFIT_CENTER='" + dr["PROFIT_CENTER"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "TLL")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "TLL") 
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND ACCOUNT_TYPE='" + dr["ACCOUNT_TYPE"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND TRANSACTION_TEXT='" + dr["TRANSACTION_TEXT"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND REVERSE_ENTRY='" + dr["REVERSE_ENTRY"].ToString().Trim().Replace("'", "''")
                                                                        + "' AND REVERSE_DATE='" + dr["REVERSE_DATE"].ToString().Trim().Replace("'", "''") + "'";
                            
                        }
                        else if (GLObj.CODE == "SCC")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim()
                                                      + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim()
                                                      + "' AND CST_ACC='" + dr["CST_ACC"].ToString().Trim()
                                                      + "' AND REF='" + dr["REF"].ToString().Trim()
                                                      + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "SAS")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim()
                                                                        + "' AND MAPCODE='" + dr["MAPCODE"].ToString().Trim()
                                                                        + "' AND Category='" + dr["Category"].ToString().Trim()
                                                                        + "' AND LineDesc='" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "WLE")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <>'" + dr["Debit_Credit"].ToString().Trim()

                                                      + "' AND VAR_PROJ='" + dr["VAR_PROJ"].ToString().Trim()
                                                      + "' AND AU='" + dr["AU"].ToString().Trim().Replace("'", "''")
                                                      + "' AND PROJECT='" + dr["PROJECT"].ToString().Trim().Replace("'", "''")
                                                      + "' AND TEXT='" + dr["TEXT"].ToString().Trim().Replace("'", "''")
                                                      + "' AND TAX_CODE='" + dr["TAX_CODE"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "TUAS")
                        {
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <>'" + dr["Debit_Credit"].ToString().Trim()
                                                      + "' AND CostCentre='" + dr["CostCentre"].ToString().Trim()
                                                      + "' AND FIELD='" + dr["FIELD"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "CBM" || GLObj.CODE == "PSSB" || GLObj.HasGLLine)
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"] + "' AND LineDesc = '" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "'";

                        else if (GLObj.CODE == "BMWL")
                        {
                            // The TimeKeeper condition is added only when the row has one, so
                            // lines without a time keeper match regardless of the counterpart's
                            // TimeKeeper.
                            string condition = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"] + "' AND COST_CENTRE='" + dr["COST_CENTRE"].ToString().Trim() + "' ";
                            if (!string.IsNullOrEmpty(dr["TimeKeeper"].ToString().Trim()))
                                condition += " AND TimeKeeper = '" + dr["TimeKeeper"].ToString().Trim() + "'";
                            dv.RowFilter = condition;
                        }

                        else if (GLObj.CODE == "ACCOR" && GLObj.IsCustomGLReport && GLObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                        {
                            // The payroll custom report of this code nets only lines that agree on
                            // company, currency, classification, indicator, division, pay item,
                            // employee reference and the other listed columns.
                            dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() +
                                            "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() +
                                            "' AND CONTRACT_CURRENCY = '" + dr["CONTRACT_CURRENCY"].ToString().Trim() + "' AND Classification_Desc = '" + dr["Classification_Desc"].ToString().Replace("'", "''") +
                                            "' AND GLAccIndicator = '" + dr["GLAccIndicator"].ToString().Trim() + "' AND DIVISION = '" + dr["DIVISION"].ToString().Trim() + "' AND PayItemDesc = '" + dr["PayItemDesc"].ToString().Trim().Replace("'", "''") +
                                           "' AND EmpRefNo = '" + dr["EmpRefNo"].ToString().Trim() + "' AND T10 = '" + dr["T10"].ToString().Trim() + "' AND CurrencyType = '" + dr["CurrencyType"].ToString().Trim() + "' ";
                        }

                        else if (GLObj.CODE == "QANTAS" && GLObj.IsCustomGLReport && GLObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                        {
                            // Same idea for the other payroll report, without the company and
                            // currency columns.
                            dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit<>'" + dr["Debit_Credit"].ToString().Trim() +
                                            "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() +
                                            "' AND Classification_Desc = '" + dr["Classification_Desc"].ToString().Replace("'", "''") +
                                            "' AND GLAccIndicator = '" + dr["GLAccIndicator"].ToString().Trim() + "' AND DIVISION = '" + dr["DIVISION"].ToString().Trim() + "' AND PayItemDesc = '" + dr["PayItemDesc"].ToString().Trim().Replace("'", "''") +
                                           "' AND EmpRefNo = '" + dr["EmpRefNo"].ToString().Trim() + "' ";
                        }

                        else if (GLObj.CODE == "ITSO")
                        {
                            // Nets only within the same cycle and journal line description,
                            // besides the dimension columns.
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() +
                                           "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() +
                                           "' AND DIVISION='" + dr["DIVISION"].ToString().Trim().Replace("'", "''") +
                                           "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim().Replace("'", "''") +
                                           "' AND OU = '" + dr["OU"].ToString().Trim().Replace("'", "''") +
                                           "' AND DEPT ='" + dr["DEPT"].ToString().Trim().Replace("'", "''") +
                                           "' AND PROD = '" + dr["PROD"].ToString().Trim().Replace("'", "''") +
                                           "' AND CF2 = '" + dr["CF2"].ToString().Trim().Replace("'", "''") +
                                           "' AND CYCLE='" + dr["CYCLE"].ToString().Trim() +
                                            "'  AND Journal_Line_Desc='" + dr["Journal_Line_Desc"].ToString().Trim().Replace("'", "''") + "'";
                        }
                        else if (GLObj.CODE == "SASS")
                        {
                            // Counterparts must have an empty COST_CENTRE and IS_SKIP_LUMPSUM 'F',
                            // and match the split flag, employee number, negative-nett-wage flag
                            // and paycode description.
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <>'" + dr["Debit_Credit"].ToString().Trim() +
                                                        "' AND COST_CENTRE='' AND IS_SPLIT='" + dr["IS_SPLIT"].ToString().Trim() +
                                                        "' AND EE_NO='" + dr["EE_NO"].ToString().Trim() +
                                                        "' AND IS_NEGATIVE_NETTWAGE='" + dr["IS_NEGATIVE_NETTWAGE"].ToString().Trim() +
                                                        "' AND PAYCODE_DESCRIPTION='" + dr["PAYCODE_DESCRIPTION"].ToString().Trim().Replace("'", "''") +
                                                        "' AND IS_SKIP_LUMPSUM='F'";

                        }
                        else
                            dv.RowFilter = "GLCode='" + dr["GLCode"].ToString().Trim() + "' AND Debit_Credit <> '" + dr["Debit_Credit"].ToString().Trim() + "'";

                        // The same netting rules as the pay-item pass. For the payroll reports,
                        // RenderBaseAmount recalculates the row's base amount after its value
                        // changes.
                        if (dv.Count > 0)
                        {
                            if (Convert.ToDecimal(dr["ShowDebit"]) > Convert.ToDecimal(dv[0]["ShowCredit"]) && !lstRemove.Contains(dv[0].Row))
                            {
                                // Worked example: ShowDebit 100 against a counterpart ShowCredit
                                // 30 leaves ShowDebit 70 on side D, and the counterpart is queued.
                                dr["ShowDebit"] = Convert.ToDecimal(dr["ShowDebit"]) - Convert.ToDecimal(dv[0]["ShowCredit"]);
                                dr["Debit_Credit"] = "D";
                                if ((GLObj.CODE == "ACCOR" || GLObj.CODE == "QANTAS") && GLObj.IsCustomGLReport && GLObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                                    RenderBaseAmount(ref dr, "USD", GLObj, period, accesstoken);
                                lstRemove.Add(dv[0].Row);
                            }
                            else if (Convert.ToDecimal(dr["ShowCredit"]) > Convert.ToDecimal(dv[0]["ShowDebit"]) && !lstRemove.Contains(dv[0].Row))
                            {
                                // Mirror case: a larger credit absorbs the counterpart's debit.
                                dr["ShowCredit"] = Convert.ToDecimal(dr["ShowCredit"]) - Convert.ToDecimal(dv[0]["ShowDebit"]);
                                dr["Debit_Credit"] = "C";
                                if ((GLObj.CODE == "ACCOR" || GLObj.CODE == "QANTAS") && GLObj.IsCustomGLReport && GLObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                                    RenderBaseAmount(ref dr, "USD", GLObj, period, accesstoken);
                                lstRemove.Add(dv[0].Row);
                            }
                            else if (GLObj.CODE == "BMWL" && Convert.ToDecimal(dr["ShowCredit"]) == Convert.ToDecimal(dv[0]["ShowDebit"]) &&
                             Convert.ToDecimal(dr["ShowDebit"]) == Convert.ToDecimal(dv[0]["ShowCredit"]) )
                            {
                                // A counterpart already queued was netted with another row, so
                                // this row stays.
                                if (!lstRemove.Contains(dv[0].Row))
                                {
                                    // Both rows are queued together, and only when the counterpart
                                    // is still free.
                                    lstRemove.Add(dv[0].Row);
                                    lstRemove.Add(dr);
                                }
                            }
                            else if (Convert.ToDecimal(dr["ShowCredit"]) == Convert.ToDecimal(dv[0]["ShowDebit"]) &&
                                     Convert.ToDecimal(dr["ShowDebit"]) == Convert.ToDecimal(dv[0]["ShowCredit"]))
                            {
                                // Generic equal case: both rows cancel and are queued without
                                // duplicates.
                                if (!lstRemove.Contains(dv[0].Row))
                                    lstRemove.Add(dv[0].Row);
                                if (!lstRemove.Contains(dr))
                                    lstRemove.Add(dr);
                            }
                        }
                    }
                }
                // Deferred removal of all netted rows, after the scan.
                foreach (DataRow dr in lstRemove)
                {
                    dt.Rows.Remove(dr);
                    dt.AcceptChanges();
                }
            }

            // These two codes need cost-centre descriptions, so the lookup table is loaded and an
            // empty description column is added. It is filled in the SDF pass or in the fallback
            // loop below.
            if (GLObj.CODE == "GB" || GLObj.CODE == "ADCO")
            {
                dtCSTDesc = glParaDAL.GLPara_GetBy_CST_BS(zo);
                dt.Columns.Add("Cost_Centre_Desc");
            }

            // Read after all logging in the employee loop. An empty log is required for SDF
            // rounding (unless IsValidResult allows it) and for journal posting.
            dtErrorLog = glErrorLogDAL.GLErrorLogReport_GetAll(zo);

            // SDF rounding runs only when GLObj.SDFRounding is "T". It removes the cents part of
            // the payroll SDF total from the SDF GL lines, with one variant per code group.
            if (GLObj.SDFRounding.Trim() == "T" && (dtErrorLog.Rows.Count == 0 || IsValidResult(accesstoken)))
            {
                // Per-company variant: for each company, the cents of the payroll SDF total are
                // taken off the largest SDF debit line and off the SDF credit account lines.
                if (GLObj.CODE == "ADCO")
                {
                    DataTable dtEmpAll = new DataTable();
                    // The payroll SDF employer amount per company; its cents are what gets
                    // subtracted.
                    dtEmpAll = phtrxDAL.GetAMT_ERbyCompany(period.Value, "SDF", cycle.sCycle, query, zo);
                    // The SDF header row with a credit account. The first such row defines the
                    // credit GL code.
                    DataRow[] drGLH1 = dtGLHeader.Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>''");

                    DataView view = new DataView(dt);
                    // Distinct companies present in dt.
                    DataTable vewCompanytable = view.ToTable(true, new string[] { "COMPANY" });
                    for (ii = 0; ii < vewCompanytable.Rows.Count; ii++)
                    {
                        // Credit lines on the SDF credit account for this company with a non-zero
                        // credit; without them the company is skipped.
                        DataRow[] drbyGL = dt.Select("GLCode='" + drGLH1[0]["CR_ACCOUNT"].ToString().Trim() + "' and company='" + vewCompanytable.Rows[ii]["Company"]?.ToString()
                                                         + "' and ShowCredit <> '0.00'");
                        if (drbyGL.Length != 0)
                        {
                            // The largest SDF debit in the company; this line absorbs the cents.
                            decimal actualCalcAmt = (decimal)dt.Compute("MAX(ShowDebit)", "PayCode='SDF' and company='" + vewCompanytable.Rows[ii]["Company"]?.ToString()
                                                                                                + "'");
                            DataView view1 = dt.DefaultView;
                            view1.RowFilter = "PayCode='SDF' and Company='" + vewCompanytable.Rows[ii]["Company"]?.ToString() + "' and ShowDebit='" + actualCalcAmt.ToString() + "'";
                            // The department of that line, so that only one line with the maximum
                            // amount is adjusted.
                            string departmentForSDF = view1[0]["Department"].ToString();

                            DataRow[] drSDFAmt = dtEmpAll.Select("Company='" + vewCompanytable.Rows[ii]["Company"]?.ToString()
                                                                                    + "'");

                            // The amount text is split at the decimal point. Worked example:
                            // "1234.56" gives "56", so 0.56 is subtracted. This relies on the text
                            // having a decimal point.
                            string[] getSDFamt = drSDFAmt[0]["AMT_ER"].ToString().Split('.');
                            // For example a largest debit of 150.56 becomes 150.00.
                            decimal newAmount = actualCalcAmt - Convert.ToDecimal("0." + getSDFamt[1]);
                            /////////////////update credit amount with newAmount

                            decimal crAmt = Convert.ToDecimal(drbyGL[0]["ShowCredit"]) - Convert.ToDecimal("0." + getSDFamt[1]);
                            // Every credit line on the SDF account in this company is set to crAmt
                            // (the first line's credit minus the cents). Only the SDF debit line
                            // with the maximum amount in the stored department gets newAmount.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                if (dt.Rows[i]["GLcode"].ToString().Trim() == drGLH1[0]["CR_ACCOUNT"].ToString().Trim() && dt.Rows[i]["Company"].ToString().Trim() == vewCompanytable.Rows[ii]["Company"].ToString().Trim())
                                    dt.Rows[i]["ShowCredit"] = crAmt;

                                // Compares amounts as text, so the stored debit must print exactly
                                // like actualCalcAmt.
                                if (dt.Rows[i]["Paycode"].ToString() == "SDF" && dt.Rows[i]["ShowDebit"].ToString() == actualCalcAmt.ToString()
                                    && dt.Rows[i]["Company"].ToString().Trim() == vewCompanytable.Rows[ii]["Company"].ToString().Trim()
                                    && dt.Rows[i]["Department"].ToString().Trim() == departmentForSDF.Trim())//update debit amount
                                    dt.Rows[i]["ShowDebit"] = newAmount;
                                // The GL code suffixing runs during only one full pass over dt.
                                // FinishedLoop is set after the first company that has SDF
                                // credits, so codes are not suffixed twice and the fallback loop
                                // further down is skipped.
                                if (!FinishedLoop)
                                {
                                    if (GLObj.CODE == "ADCO" && dt.Rows[i]["GLType"].ToString().Trim() == "P")
                                    {
                                        DataRow[] drCode = dtCode.Select("CODE='" + dt.Rows[i]["DEPARTMENT"].ToString().Trim() + "'");

                                        // An unmapped department gets an empty MAPCODE, and an
                                        // error is logged.
                                        MAPCODE = drCode.Length != 0 && !string.IsNullOrEmpty(drCode[0]["MAPCODE"].ToString()) ? drCode[0]["MAPCODE"].ToString().Trim() : "";

                                        if (string.IsNullOrEmpty(MAPCODE))
                                            glErrorLogDAL.GLErrorLog_Insert("Department/Branch Code Mapping Not Found For Department : " + dt.Rows[i]["DEPARTMENT"].ToString().Trim() + ". Please Map.", zo);

                                        // Worked example: GL code "G100" with MAPCODE "M1" and
                                        // cost centre "CC7" becomes "G100-M1-CC7"; with cost
                                        // centre NONE it becomes "G100-M1".
                                        string glCode = dt.Rows[i]["Cost_Centre"].ToString().Trim() == "NONE" ? dt.Rows[i]["GLCode"].ToString().Trim() + "-" + MAPCODE :
                                            dt.Rows[i]["GLCode"].ToString().Trim() + "-" + MAPCODE + "-" + dt.Rows[i]["Cost_Centre"].ToString().Trim();
                                        dt.Rows[i]["GLCode"] = glCode;


                                    }
                                }

                            }
                            FinishedLoop = true;
                        }

                    }


                }
                else if (GLObj.CODE == "CBTL")
                {
                    // Per division and cost-centre variant for this code.
                    DataTable dtEmpAll = new DataTable();
                    // Per-employee SDF employer amounts with division and cost centre.
                    // DefaultCostCentre is a class field passed through to the DAL.
                    dtEmpAll = phtrxDAL.GetAMT_ERbyEMPNOAndDivisionAndCostCentre(period.Value, "SDF", DefaultCostCentre, cycle.sCycle, query, zo);

                    // Each employee's division is copied onto their SDF row, with FTTRAINEE folded
                    // back into FT. Every employee is expected to have a row.
                    foreach (DataRow drEmp in dtEmp.Rows)
                    {
                        DataRow[] drEmpCalc = dtEmpAll.Select("EMPCODE='" + drEmp["EMP_CODE"].ToString().Trim() + "'");
                        drEmpCalc[0]["DIVISION"] = drEmp["DIVISION"].ToString().Trim() == "FTTRAINEE" ? "FT" : drEmp["DIVISION"].ToString().Trim();
                    }
                    // EMPCODE is dropped so that the grouping below works on division and cost
                    // centre only.
                    dtEmpAll.Columns.Remove("EMPCODE");
                    dtEmpAll.AcceptChanges();


                    // The grouping pattern used here and below: each lambda is invoked at once,
                    // writes the group sum into the group's first source row and returns it, and
                    // CopyToDataTable copies those rows. The source table's first rows are changed
                    // in place.
                    DataTable newdtEMpAll = (from r in dtEmpAll.AsEnumerable()
                                             group r by new
                                             {
                                                 DIVISION = r.Field<string>("DIVISION").Trim(),
                                                 COST_CENTRE = r.Field<string>("COST_CENTRE").Trim()
                                             } into g
                                             select new Func<DataRow>(() =>
                                             {
                                                 DataRow item1 = g.First();
                                                 item1.SetField("AMT_ER", g.Sum(r => decimal.Parse(r["AMT_ER"].ToString().Trim())));
                                                 return item1;
                                             })()
                                             ).CopyToDataTable();
                    // The SDF header row with a credit account gives the credit GL code used in
                    // every filter.
                    DataRow[] drGLH1 = dtGLHeader.Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>''");
                    DataView view = new DataView(dt);
                    // Distinct division and cost-centre pairs present in dt.
                    DataTable vewCompanytable = view.ToTable(true, new string[] { "DIVISION", "Cost_Centre" });
                    // Pairs with an empty cost centre are dropped. If none remain, CopyToDataTable
                    // throws, because it cannot build a table from an empty sequence.
                    DataTable vewCompanytable2 = vewCompanytable.AsEnumerable().Where(r => r.Field<string>("Cost_Centre").Trim() != "").CopyToDataTable();
                    vewCompanytable.Clear();
                    vewCompanytable = vewCompanytable2;

                    for (ii = 0; ii < vewCompanytable.Rows.Count; ii++)
                    {
                        // SDF credit lines on the credit account for this division; the cost
                        // centre is not part of this filter.
                        DataRow[] drbyGL = dt.Select("PayCode='SDF' AND GLCode='" + drGLH1[0]["CR_ACCOUNT"].ToString().Trim() + "' and DIVISION='" + vewCompanytable.Rows[ii]["DIVISION"]?.ToString()
                                                         + "' and ShowCredit <> '0.00'");
                        if (drbyGL.Length != 0)
                        {
                            decimal actualCalcAmt = 0;
                            // TryParse leaves 0 when no SDF debit exists for the pair, since MAX
                            // over no rows yields DBNull, which prints as an empty string.
                            decimal.TryParse(dt.Compute("MAX(ShowDebit)", "PayCode='SDF' and DIVISION='" + vewCompanytable.Rows[ii]["DIVISION"]?.ToString()
                                                                                                + "' and COST_CENTRE='" + vewCompanytable.Rows[ii]["COST_CENTRE"]?.ToString()
                                                                                                + "'").ToString(), out actualCalcAmt);
                            DataView view1 = dt.DefaultView;
                            view1.RowFilter = "PayCode='SDF' and DIVISION='" + vewCompanytable.Rows[ii]["DIVISION"]?.ToString() + "' and ShowDebit='" + actualCalcAmt.ToString() + "'";
                            // The cost centre of the first SDF debit in the division holding that
                            // maximum; only a line in that cost centre is adjusted below.
                            string departmentForSDF = view1[0]["COST_CENTRE"].ToString();

                            // The grouped payroll SDF amount for the same division and cost
                            // centre.
                            DataRow[] drSDFAmt = newdtEMpAll.Select("DIVISION='" + vewCompanytable.Rows[ii]["DIVISION"]?.ToString()
                                                                                    + "' AND COST_CENTRE='" + vewCompanytable.Rows[ii]["COST_CENTRE"]?.ToString()
                                                                                    + "'");

                            // Worked example: "845.30" gives "30", so 0.30 comes off one debit and
                            // one credit.
                            string[] getSDFamt = drSDFAmt[0]["AMT_ER"].ToString().Split('.');
                            decimal newAmount = actualCalcAmt - Convert.ToDecimal("0." + getSDFamt[1]);
                            /////////////////update credit amount with newAmount
                            decimal crAmt = Convert.ToDecimal(drbyGL[0]["ShowCredit"]) - Convert.ToDecimal("0." + getSDFamt[1]);
                            // Only the first SDF credit line on the credit account is reduced; the
                            // break stops after it.
                            foreach (DataRow dr in drbyGL)
                            {
                                if (dr["Paycode"].ToString() == "SDF" && dr["GLcode"].ToString().Trim() == drGLH1[0]["CR_ACCOUNT"].ToString().Trim())
                                {
                                    dr["ShowCredit"] = Convert.ToDecimal(dr["ShowCredit"]) - Convert.ToDecimal("0." + getSDFamt[1]);
                                    break;
                                }
                            }

                            // update debit  amount with newAmount
                            DataRow[] foundrows1 = dt.Select("Paycode = 'SDF' and ShowDebit = '" + actualCalcAmt.ToString() + "' and DIVISION='" + vewCompanytable.Rows[ii]["DIVISION"].ToString().Trim() + "' and COST_CENTRE='" + departmentForSDF.Trim() + "'");
                            // Only the first debit line found is set to newAmount.
                            foreach (DataRow row9 in foundrows1)
                            {
                                row9["ShowDebit"] = newAmount;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Per-category variant for this code. The grouping key is the category code in
                    // payroll data and the Category column in dt.
                    if (GLObj.CODE == "BEYONICS")
                    {
                        string groupByKey = "";
                        string groupBy = "";
                        if (GLObj.CODE == "BEYONICS")
                        {
                            groupByKey = "CATEGORY_CODE";
                            groupBy = "Category";
                        }

                        // query.cQuery is extended in place with the company filter (with "P."
                        // rewritten to "P_HTRX."). Later calls that take query, such as the bank
                        // split, see the extended text.
                        query.cQuery = query.cQuery + reportUtil.Company.Replace("P.", "P_HTRX.");
                        DataTable dtEmpAll = new DataTable();
                        dtEmpAll = phtrxDAL.GetAMT_ERbyGroup(period.Value, groupByKey, "SDF", cycle.sCycle, query, zo);
                        DataRow[] drGLH1 = dtGLHeader.Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>''");

                        DataView view = new DataView(dt);
                        // Distinct non-empty categories in dt. If none remain, CopyToDataTable
                        // throws on the empty sequence.
                        DataTable uniqueTable = view.ToTable(true, new string[] { groupBy });
                        DataTable uniqueTable2 = uniqueTable.AsEnumerable().Where(r => r.Field<string>(groupBy).Trim() != "").CopyToDataTable();
                        uniqueTable.Clear();
                        uniqueTable = uniqueTable2;
                        for (ii = 0; ii < uniqueTable.Rows.Count; ii++)
                        {
                            string calcolumn = uniqueTable.Rows[ii][groupBy].ToString();
                            // SDF lines in this category with a non-zero credit; without them the
                            // category is skipped.
                            DataRow[] drbyGL = dt.Select("PayCode='SDF' AND " + groupBy + " = '" + uniqueTable.Rows[ii][groupBy]?.ToString()
                                                         + "' and ShowCredit <> '0.00'");
                            if (drbyGL.Length != 0)
                            {
                                decimal actualCalcAmt = (decimal)dt.Compute("MAX(ShowDebit)", "PayCode='SDF' and " + groupBy + " = '" + uniqueTable.Rows[ii][groupBy]?.ToString()
                                                                                                    + "'");
                                DataRow[] drSDFAmt = dtEmpAll.Select(groupByKey + " = '" + uniqueTable.Rows[ii][groupBy]?.ToString()
                                                                                        + "'");

                                // Relies on the payroll amount text having a decimal point, as in
                                // "512.40".
                                string[] getSDFamt = drSDFAmt[0]["AMT_ER"].ToString().Split('.');
                                decimal newAmount = actualCalcAmt - Convert.ToDecimal("0." + getSDFamt[1]);
                                /////////////////update credit amount with newAmount
                                decimal crAmt = Convert.ToDecimal(drbyGL[0]["ShowCredit"]) - Convert.ToDecimal("0." + getSDFamt[1]);
                                foreach (DataRow dr in drbyGL)
                                {
                                    if (dr["Paycode"].ToString() == "SDF")
                                    {
                                        // Credits are floored instead of reduced by the cents. For
                                        // example 12.75 becomes 12.
                                        dr["ShowCredit"] = Math.Floor(Convert.ToDecimal(dr["ShowCredit"]));
                                    }
                                }
                                // update debit  amount with newAmount
                                DataRow[] foundrows1 = dt.Select("Paycode = 'SDF' and ShowDebit = '" + actualCalcAmt.ToString() + "'"
                                                           + "  and " + groupBy + " = '" + uniqueTable.Rows[ii][groupBy]?.ToString() + "'");
                                // Unlike the other variants, every SDF debit equal to the maximum
                                // in the category is set to newAmount.
                                foreach (DataRow row9 in foundrows1)
                                {

                                    row9["ShowDebit"] = newAmount;

                                }
                            }
                        }
                    }
                    else if (GLObj.CODE == "MELRARA" || GLObj.CODE == "PLPP" || GLObj.CODE == "MONGODBSG"
                                || GLObj.CODE == "SASS" || (GLObj.CODE == "BRH" && (GLObj.CustomGLReportType == "PAY_RUN" || GLObj.CustomGLReportType == "CASUAL_LABOUR_RUN"))
                                || GLObj.CODE == "SDIC" || GLObj.CODE == "TLM" || GLObj.CODE == "QUESS" || GLObj.CODE == "PANDORA" || GLObj.CODE == "KDF" || GLObj.CODE == "SAS" || GLObj.CODE == "KOUFU" || GLObj.CODE == "UCT" || GLObj.CODE == "GEPL" ||
                                                                                         GLObj.CODE == "WLE" || GLObj.CODE == "TUAS" || GLObj.CODE == "PANDUIT" || GLObj.CODE == "AESEN" ||
                                                                                          GLObj.CODE == "AWAC" || GLObj.CODE == "TSA_SAP" || GLObj.CODE == "TSA_DIS" || GLObj.CODE == "STRACO")
                    {
                        // Distribution variant: the cents of the payroll SDF total are taken off
                        // the largest credit lines and then off the largest debit lines of each
                        // SDF header, carrying any remainder to the next line. query.cQuery is
                        // extended in place, as above.
                        query.cQuery = query.cQuery + reportUtil.Company.Replace("P.", "P_HTRX.");
                        decimal SDFC;
                        string strCategoryFilter = "";
                        string strGroupKey = "";
                        if (GLObj.CODE == "STRACO")
                        {
                            // For this code the total is restricted to the category named by the
                            // report type plus "R", grouped by job grade, and the header rows are
                            // filtered by the same category.
                            strCategoryFilter = GLObj.CustomGLReportType + "R";
                            strGroupKey = "JOB_GRADE";
                            SDFC = Convert.ToDecimal(phtrxDAL.GetAMT_ERByEmpservWithCondition(period.Value, strCategoryFilter, strGroupKey, "SDF", cycle.sCycle, query, zo));
                        }
                        else
                        {
                            SDFC = Convert.ToDecimal(phtrxDAL.GetAMT_ER(period.Value, "SDF", cycle.sCycle, query, zo));
                        }
                        

                        // Text split of the total. A value printed without a decimal point is
                        // skipped by the check below.
                        string[] splitAmt = SDFC.ToString().Split('.');

                        if (SDFC > 0 && splitAmt.Length > 1)
                        {
                            // Worked example: total 123.45 gives 0.45, which is removed once from
                            // the credits (numAmt2) and once from the debits (numAmt3).
                            decimal numAmt = Convert.ToDecimal("0." + splitAmt[1]);
                            decimal numAmt2 = numAmt;
                            decimal numAmt3 = numAmt;
                            DataRow[] drGLH1;
                            if (GLObj.CODE == "STRACO") {
                                drGLH1 = dtGLHeader.Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>'' and DR_ACCOUNT is not null and DR_ACCOUNT<>'' and CATEGORY='" + strCategoryFilter + "'");
                            }
                            else
                            {
                                drGLH1 = dtGLHeader.Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>'' and DR_ACCOUNT is not null and DR_ACCOUNT<>''");
                            }                            

                            // Headers are processed in order until both remainders reach zero.
                            foreach (DataRow drH in drGLH1)
                            {

                                if (numAmt2 == 0 && numAmt3 == 0)
                                    break;

                                if (numAmt2 > 0)
                                {
                                    DataRow[] rows;
                                    // Codes in this list match only lines with the header's line
                                    // description, resolved from its line ID.
                                    if(GLObj.CODE == "DMES" || GLObj.CODE == "MONGODBSG" || 
                                        (GLObj.CODE == "BRH" && (GLObj.CustomGLReportType == "PAY_RUN" || GLObj.CustomGLReportType == "CASUAL_LABOUR_RUN")) 
                                        || GLObj.CODE == "TLM" || GLObj.CODE == "QUESS" || GLObj.CODE == "PANDORA" || GLObj.CODE == "KDF" || GLObj.CODE == "SAS" || GLObj.CODE == "KOUFU" || GLObj.CODE == "UCT" || GLObj.CODE == "GEPL" ||
                                                                                          GLObj.CODE == "WLE" || GLObj.CODE == "TUAS" || GLObj.CODE == "PANDUIT" || GLObj.CODE == "AESEN" ||
                                                                                          GLObj.CODE == "AWAC" || GLObj.CODE == "TSA_SAP" || GLObj.CODE == "TSA_DIS" || GLObj.CODE == "TLL" || GLObj.CODE == "STRACO")
                                    {
                                        rows = dt.Select("GLCode = '" + drH["CR_ACCOUNT"]?.ToString() + "' AND Debit_Credit = 'C' AND LineDesc = '" + GetGLLINEDescByID(drH["CRLineID"].ToString().Trim(), accesstoken) + "'", "ShowCredit DESC");
                                    }
                                    else if (GLObj.CODE == "SDIC")
                                    {
                                        rows = dt.Select("GLCode = '" + drH["CR_ACCOUNT"]?.ToString() + "' AND Debit_Credit = 'C' AND LineDesc = '" + GetGLLINEDescByID(drH["CRLineID"].ToString().Trim(), accesstoken) +
                                                            "' AND REPORT_TYPE ='2'", "ShowCredit DESC");
                                    }
                                    else
                                    {
                                        rows = dt.Select("GLCode = '" + drH["CR_ACCOUNT"]?.ToString() + "' AND Debit_Credit = 'C'", "ShowCredit DESC");
                                    }


                                    // Lines are taken in descending credit order. Worked example:
                                    // remainder 0.45 against credits 0.30 and 0.20 sets the first
                                    // to 0 and carries 0.15, then the second becomes 0.05 and the
                                    // remainder stops at 0.
                                    foreach (DataRow row in rows)
                                    {
                                        // Lines with an empty credit are skipped instead of
                                        // parsed.
                                        if (row["ShowCredit"].ToString().Trim() == "")
                                            continue;

                                        row["ShowCredit"] = Convert.ToDecimal(row["ShowCredit"]) - numAmt2;
                                        if (Convert.ToDecimal(row["ShowCredit"]) < 0)
                                        {
                                            // An overshoot becomes the new remainder, and the line
                                            // is clamped at 0.
                                            numAmt2 = Convert.ToDecimal(row["ShowCredit"]) * -1;
                                            row["ShowCredit"] = 0;
                                        }
                                        else
                                        {
                                            numAmt2 = 0;
                                            break;
                                        }
                                    }
                                }

                                // The debit side repeats the same distribution with its own
                                // remainder.
                                if (numAmt3 > 0)
                                {
                                    DataRow[] rows;
                                    if (GLObj.CODE == "DMES" || GLObj.CODE == "MONGODBSG" 
                                        || (GLObj.CODE == "BRH" && (GLObj.CustomGLReportType == "PAY_RUN" || GLObj.CustomGLReportType == "CASUAL_LABOUR_RUN")) 
                                        || GLObj.CODE == "TLM" || GLObj.CODE == "QUESS" || GLObj.CODE == "PANDORA" || GLObj.CODE == "KDF" || GLObj.CODE == "SAS" || GLObj.CODE == "KOUFU" || GLObj.CODE == "UCT" || GLObj.CODE == "GEPL" ||
                                                                                          GLObj.CODE == "WLE" || GLObj.CODE == "TUAS" || GLObj.CODE == "PANDUIT" || GLObj.CODE == "AESEN" ||
                                                                                          GLObj.CODE == "AWAC" || GLObj.CODE == "TSA_SAP" || GLObj.CODE == "TSA_DIS" || GLObj.CODE == "TLL" || GLObj.CODE == "STRACO")
                                    {
                                        rows = dt.Select("GLCode = '" + drH["DR_ACCOUNT"]?.ToString() + "' AND Debit_Credit = 'D' AND LineDesc = '" + GetGLLINEDescByID(drH["DRLineID"].ToString().Trim(), accesstoken) + "'", "ShowDebit DESC");
                                    }
                                    else if (GLObj.CODE == "SDIC")
                                    {
                                        rows = dt.Select("GLCode = '" + drH["DR_ACCOUNT"]?.ToString() + "' AND Debit_Credit = 'D' AND LineDesc = '" + GetGLLINEDescByID(drH["DRLineID"].ToString().Trim(), accesstoken) +
                                                            "' AND REPORT_TYPE ='2'", "ShowDebit DESC");
                                    }
                                    else
                                    {
                                        rows = dt.Select("GLCode = '" + drH["DR_ACCOUNT"]?.ToString() + "' AND Debit_Credit = 'D'", "ShowDebit DESC");
                                    }

                                    // Same carry-over rule for debits, in descending debit order.
                                    foreach (DataRow row in rows)
                                    {
                                        if (row["ShowDebit"].ToString().Trim() == "")
                                            continue;

                                        row["ShowDebit"] = Convert.ToDecimal(row["ShowDebit"]) - numAmt3;
                                        if (Convert.ToDecimal(row["ShowDebit"]) < 0)
                                        {
                                            numAmt3 = Convert.ToDecimal(row["ShowDebit"]) * -1;
                                            row["ShowDebit"] = 0;
                                        }
                                        else
                                        {
                                            numAmt3 = 0;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (GLObj.CODE == "DMES" || GLObj.CODE == "SABRE" || GLObj.CODE=="NBSG"||GLObj.CODE == "RSS" || GLObj.CODE == "ANH" || GLObj.CODE == "WICA")
                    {
                        // Per-company distribution variant: the cents of each company's payroll
                        // SDF amount are distributed over that company's SDF credit and debit
                        // lines.
                        DataTable dtEmpAll = new DataTable();
                        dtEmpAll = phtrxDAL.GetAMT_ERbyCompany(period.Value, "SDF", cycle.sCycle, query, zo);
                        // dt is matched on Company, or on COMPANY_CODE for one code, against the
                        // payroll row's COMPANY.
                        string grpBy = "Company";
                        if (GLObj.CODE == "SABRE")
                            grpBy = "COMPANY_CODE";

                        foreach (DataRow drEmpAll in dtEmpAll.Rows)
                        {
                            string[] getSDFamt = drEmpAll["AMT_ER"].ToString().Split('.');
                            // Only positive amounts with a fractional part in their text are
                            // distributed.
                            if (Convert.ToDecimal(drEmpAll["AMT_ER"]) > 0  && getSDFamt.Length > 1)
                            {
                                decimal numAmt = Convert.ToDecimal("0." + getSDFamt[1]);
                                decimal numAmt2 = numAmt;
                                decimal numAmt3 = numAmt;
                                DataRow[] drGLH1 = dtGLHeader.Select("ALLOW_CODE ='SDF' and CR_ACCOUNT is not null and CR_ACCOUNT<>'' and DR_ACCOUNT is not null and DR_ACCOUNT<>''");
                                foreach (DataRow drH in drGLH1)
                                {

                                    if (numAmt2 == 0 && numAmt3 == 0)
                                        break;

                                    if (numAmt2 > 0)
                                    {
                                        DataRow[] rows;
                                        if (GLObj.CODE == "DMES" ||GLObj.CODE == "SABRE" || GLObj.CODE=="NBSG" || GLObj.CODE == "RSS"
                                            || GLObj.CODE == "WICA")
                                        {
                                            // These codes also require the header's line
                                            // description.
                                            rows = dt.Select("GLCode = '" + drH["CR_ACCOUNT"]?.ToString() + "' AND " + grpBy + " = '" + drEmpAll["COMPANY"].ToString().Trim() +
                                                                "' AND Debit_Credit = 'C' AND LineDesc = '" + GetGLLINEDescByID(drH["CRLineID"].ToString().Trim(), accesstoken) + "'", "ShowCredit DESC");
                                        }
                                        else if (GLObj.CODE == "ANH" && GLObj.GLProcessReportType == "text")
                                        {
                                            // Text output of this code restricts the lines to the
                                            // SDF paycode.
                                            rows = dt.Select("GLCode = '" + drH["CR_ACCOUNT"]?.ToString() + "' AND " + grpBy + " = '" + drEmpAll["COMPANY"].ToString().Trim() +
                                                                "' AND Debit_Credit = 'C' AND Paycode ='SDF'", "ShowCredit DESC");
                                        }else 
                                        {
                                            rows = dt.Select("GLCode = '" + drH["CR_ACCOUNT"]?.ToString() + "' AND " + grpBy + " = '" + drEmpAll["COMPANY"].ToString().Trim() +
                                                                "' AND Debit_Credit = 'C'", "ShowCredit DESC");
                                        }


                                        // Same descending carry-over as in the previous variant,
                                        // limited to one company.
                                        foreach (DataRow row in rows)
                                        {
                                            if (row["ShowCredit"].ToString().Trim() == "")
                                                continue;

                                            row["ShowCredit"] = Convert.ToDecimal(row["ShowCredit"]) - numAmt2;
                                            if (Convert.ToDecimal(row["ShowCredit"]) < 0)
                                            {
                                                numAmt2 = Convert.ToDecimal(row["ShowCredit"]) * -1;
                                                row["ShowCredit"] = 0;
                                            }
                                            else
                                            {
                                                numAmt2 = 0;
                                                break;
                                            }
                                        }
                                    }

                                    if (numAmt3 > 0)
                                    {
                                        DataRow[] rows;
                                        // Debit side for the same company, with its own remainder.
                                        if (GLObj.CODE == "DMES" || GLObj.CODE == "SABRE" || GLObj.CODE == "NBSG"|| GLObj.CODE == "RSS"
                                            || GLObj.CODE == "WICA")
                                        {
                                            rows = dt.Select("GLCode = '" + drH["DR_ACCOUNT"]?.ToString() + "' AND " + grpBy + " = '" + drEmpAll["COMPANY"].ToString().Trim() +
                                                                "' AND Debit_Credit = 'D' AND LineDesc = '" + GetGLLINEDescByID(drH["DRLineID"].ToString().Trim(), accesstoken) + "'", "ShowDebit DESC");
                                        }
                                        else if (GLObj.CODE == "ANH" && GLObj.GLProcessReportType == "text")
                                        {
                                            rows = dt.Select("GLCode = '" + drH["DR_ACCOUNT"]?.ToString() + "' AND " + grpBy + " = '" + drEmpAll["COMPANY"].ToString().Trim() +
                                                                "' AND Debit_Credit = 'D' AND Paycode ='SDF'", "ShowDebit DESC");
                                        }else
                                        {
                                            rows = dt.Select("GLCode = '" + drH["DR_ACCOUNT"]?.ToString() + "' AND " + grpBy + " = '" + drEmpAll["COMPANY"].ToString().Trim() +
                                                                "' AND Debit_Credit = 'D'", "ShowDebit DESC");
                                        }

                                        foreach (DataRow row in rows)
                                        {
                                            if (row["ShowDebit"].ToString().Trim() == "")
                                                continue;

                                            row["ShowDebit"] = Convert.ToDecimal(row["ShowDebit"]) - numAmt3;
                                            if (Convert.ToDecimal(row["ShowDebit"]) < 0)
                                            {
                                                numAmt3 = Convert.ToDecimal(row["ShowDebit"]) * -1;
                                                row["ShowDebit"] = 0;
                                            }
                                            else
                                            {
                                                numAmt3 = 0;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (GLObj.CODE == "BMWL" || GLObj.CODE == "PSSB")
                    {
                        // These codes use PerformSDFRounding, which may also log errors through
                        // glErrorLogDAL.
                        PerformSDFRounding(ref dt, period, GLObj, ref glErrorLogDAL, cycle, query);
                    }
                    else if ((GLObj.CODE == "ACCOR" || GLObj.CODE == "QANTAS") && GLObj.IsCustomGLReport && GLObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
                    {
                        // The payroll custom reports use a separate routine that also takes the
                        // access token.
                        PerformSDFRoundingForSolvator(ref dt, period, GLObj, ref glErrorLogDAL, cycle, query, accesstoken);
                    }
                    else
                    {
                        // Default variant: a single payroll SDF total. Its cents come off one SDF
                        // credit line and off the SDF debit line with the largest amount.
                        decimal SDFC = 0;
                        DataRow[] drGLH1;
                        string SDFVar;
                        string SDFVar2;

                        if (GLObj.CODE == "CBM" || GLObj.CODE == "RAKUTEN" || GLObj.CODE == "HIP")
                        {
                            // query.cQuery is extended in place with the company filter before the
                            // total is read.
                            query.cQuery = query.cQuery + reportUtil.Company.Replace("P.", "P_HTRX.");
                            DataTable dtAMTER = phtrxDAL.GetAMT_ERbyGroup(period.Value, "COMPANY", "SDF", cycle.sCycle, query, zo);
                            // Only the first row of the per-company result is used as the total.
                            SDFC = Convert.ToDecimal(dtAMTER.Rows[0]["AMT_ER"]);
                        }
                        else if (GLObj.CODE == "APBS")
                        {
                            query.cQuery = query.cQuery + reportUtil.Company.Replace("P.", "P_HTRX.");
                            // This code also limits the total to the selected categories by adding
                            // an IN clause to XQuery.
                            query.XQuery = query.XQuery + (GLObj.SelectedCategory.ToString().Trim() != string.Empty ? "AND P_HTRX.CATEGORY IN (" + GLObj.SelectedCategory.ToString().Trim() + ") " : "");
                            SDFC = Convert.ToDecimal(phtrxDAL.GetAMT_ER(period.Value, "SDF", cycle.sCycle, query, zo));
                        }
                        else
                            SDFC = Convert.ToDecimal(phtrxDAL.GetAMT_ER(period.Value, "SDF", cycle.sCycle, query, zo));

                        // With category-specific headers, GLObj.Category still holds the value set
                        // for the last employee processed. The first header row found defines the
                        // accounts, so at least one must exist.
                        drGLH1 = GLObj.HasGLHeaderCategory ? dtGLHeader.Select("ALLOW_CODE ='SDF' AND CATEGORY='" + GLObj.Category + "'")
                                                          : dtGLHeader.Select("ALLOW_CODE ='SDF'");
                        // Line descriptions for the credit and debit sides, used only when GL
                        // lines are enabled.
                        SDFVar = GLObj.HasGLLine ? GetGLLINEDescByID(drGLH1[0]["CRLineID"].ToString().Trim(), accesstoken).Trim() : string.Empty;
                        SDFVar2 = GLObj.HasGLLine ? GetGLLINEDescByID(drGLH1[0]["DRLineID"].ToString().Trim(), accesstoken).Trim() : string.Empty;

                        // Credit lines on the SDF credit account with a non-zero credit (and the
                        // credit line description when GL lines are on). Rounding runs only if
                        // such lines and at least one SDF line exist.
                        DataRow[] drbyGL = GLObj.HasGLLine ? dt.Select("GLCode='" + drGLH1[0]["CR_ACCOUNT"].ToString().Trim() + "' AND ShowCredit <> '0.00' AND LineDesc = '" + SDFVar + "'")
                                                            : dt.Select("GLCode='" + drGLH1[0]["CR_ACCOUNT"].ToString().Trim() + "' AND ShowCredit <> '0.00'");
                        DataRow[] drbyGL2 = dt.Select("PayCode='SDF'");

                        string[] splitAmt;
                        if (drbyGL.Length != 0 && drbyGL2.Length != 0)
                        {
                            decimal actualCalcAmt = 0;

                            // For these codes with category headers, the largest SDF debit is
                            // taken within GLObj.Category.
                            if (GLObj.CODE == "ZALSAZO" || GLObj.CODE == "ST" || GLObj.CODE == "BEYONICS" || GLObj.CODE == "HIP")
                                actualCalcAmt = GLObj.HasGLHeaderCategory ? (decimal)dt.Compute("MAX(ShowDebit)", "PayCode='SDF'AND CATEGORY='" + GLObj.Category + "'") : (decimal)dt.Compute("MAX(ShowDebit)", "PayCode='SDF'");
                            else
                                actualCalcAmt = (decimal)dt.Compute("MAX(ShowDebit)", "PayCode='SDF'");

                            splitAmt = SDFC.ToString().Split('.');
                            // Worked example: total 1234.56 and largest debit 300.56 give SDFamt
                            // 300.00. A total whose text has no decimal point subtracts "0.00".
                            decimal SDFamt = actualCalcAmt - Convert.ToDecimal("0." + (splitAmt.Length > 1 ? splitAmt[1] : "00"));

                            /////////////////update credit amount with newAmount
                            decimal crAmt = Convert.ToDecimal(drbyGL[0]["ShowCredit"]) - Convert.ToDecimal("0." + (splitAmt.Length > 1 ? splitAmt[1] : "00"));

                            int countSDF = 0;
                            // Integer-only mode is chosen when any SDF credit line still shows its
                            // full Amount1. Field<decimal> needs these columns to hold decimals.
                            // One code always uses the other mode.
                            bool flagIntegerOnly = dt.AsEnumerable().Any(row => row.Field<string>("PayCode") == "SDF" && row.Field<string>("Debit_Credit") == "C" && row.Field<decimal>("Amount1") == row.Field<decimal>("ShowCredit"));
                            if (GLObj.CODE == "EXCLITAS")
                                flagIntegerOnly = false;
                            bool added = false;

                            // In integer-only mode, every SDF credit line on the credit account is
                            // floored and its cent digits are summed into countSDF. Otherwise only
                            // the first matching credit line is set to crAmt.
                            foreach (DataRow row in drbyGL)
                            {

                                if (flagIntegerOnly)
                                {
                                    if (row["Paycode"].ToString() == "SDF" && row["GLcode"].ToString().Trim() == drGLH1[0]["CR_ACCOUNT"].ToString().Trim())
                                    {
                                        // The digits after the point are read as an integer:
                                        // "12.75" adds 75. "12.5" would add 5.
                                        string[] cents = row["ShowCredit"].ToString().Split('.');
                                        countSDF += Convert.ToInt32(cents.Length > 1 ? cents[1] : "0");
                                        row["ShowCredit"] = Math.Floor(Convert.ToDecimal(row["ShowCredit"]));
                                    }
                                }
                                else
                                {

                                    if (row["GLcode"].ToString().Trim() == drGLH1[0]["CR_ACCOUNT"].ToString().Trim()
                                        && row["Debit_Credit"].ToString().Trim() == "C"
                                        && (!GLObj.HasGLLine || (GLObj.HasGLLine && row["LineDesc"].ToString().Trim() == SDFVar)))
                                    {
                                        // Credit minus the cents of the payroll total; the break
                                        // keeps it to one line.
                                        row["ShowCredit"] = crAmt;
                                        break;
                                    }
                                }

                             
                            }
                            // This loop also serves the description and BD columns of one code, so
                            // for that code it visits every row.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {

                                if (flagIntegerOnly)
                                {
                                    // Compares text forms, so the stored debit must print exactly
                                    // as actualCalcAmt does.
                                    if (dt.Rows[i]["Paycode"].ToString() == "SDF" && dt.Rows[i]["GLcode"].ToString().Trim() == drGLH1[0]["DR_ACCOUNT"].ToString().Trim()
                                        && dt.Rows[i]["ShowDebit"].ToString() == actualCalcAmt.ToString())
                                    {
                                        dt.Rows[i]["ShowDebit"] = SDFamt;
                                        added = true;
                                    }

                                }
                                else
                                {
                                    if (dt.Rows[i]["GLcode"].ToString().Trim() == drGLH1[0]["DR_ACCOUNT"].ToString().Trim()
                                        && dt.Rows[i]["Debit_Credit"].ToString().Trim() == "D"
                                        && dt.Rows[i]["ShowDebit"].ToString() == actualCalcAmt.ToString()
                                        && (!GLObj.HasGLLine || (GLObj.HasGLLine && dt.Rows[i]["LineDesc"].ToString().Trim() == SDFVar2)))
                                    {
                                        dt.Rows[i]["ShowDebit"] = SDFamt;
                                        added = true;
                                    }
                                }

                                // For every other code the loop stops at the first adjusted debit.
                                if (added && GLObj.CODE != "GB")
                                    break;

                                // The cost-centre description is filled per row from the loaded
                                // lookup table.
                                if (GLObj.CODE == "GB" && dtCSTDesc.Rows.Count > 0)
                                {
                                    DataRow[] drDesc = dtCSTDesc.Select("CODE ='" + dt.Rows[i]["Cost_Centre"]?.ToString() + "'");
                                    if (drDesc.Length != 0)
                                        dt.Rows[i]["Cost_Centre_Desc"] = drDesc[0]["DESC"];
                                }


                                if (GLObj.CODE == "GB" && GLObj.GLReportFormat == "excel")
                                {
                                    // The BD column is added on the first row and filled on every
                                    // row, for Excel output only.
                                    if (i == 0) dt.Columns.Add("BD");
                                    dt.Rows[i]["BD"] = "BD";
                                }
                            }
                            // Tells the fallback block below that descriptions and BD were already
                            // filled.
                            FinishedLoop = true;
                        }
                    }
                }
            }
            // Runs when the SDF pass did not fill descriptions, BD and mapped GL codes, for
            // example when rounding is off or when no SDF credit existed.
            if ((GLObj.CODE == "GB" || GLObj.CODE == "ADCO") && !FinishedLoop)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dtCSTDesc.Rows.Count > 0)
                    {
                        DataRow[] drDesc = dtCSTDesc.Select("CODE ='" + dt.Rows[i]["Cost_Centre"]?.ToString() + "'");
                        if (drDesc.Length != 0)
                            dt.Rows[i]["Cost_Centre_Desc"] = drDesc[0]["DESC"];
                    }
                    if (GLObj.CODE == "GB" && GLObj.GLReportFormat == "excel")
                    {
                        if (i == 0) dt.Columns.Add("BD");
                        dt.Rows[i]["BD"] = "BD";
                    }

                    // Profit-and-loss lines get GL codes suffixed with the department's MAPCODE
                    // and, unless it is NONE, the cost centre, as in the SDF pass.
                    if (GLObj.CODE == "ADCO" && dt.Rows[i]["GLType"].ToString().Trim() == "P")
                    {
                        DataRow[] drCode = dtCode.Select("CODE='" + dt.Rows[i]["DEPARTMENT"].ToString().Trim() + "'");

                        MAPCODE = drCode.Length != 0 && !string.IsNullOrEmpty(drCode[0]["MAPCODE"].ToString()) ? drCode[0]["MAPCODE"].ToString().Trim() : "";

                        if (string.IsNullOrEmpty(MAPCODE))
                            glErrorLogDAL.GLErrorLog_Insert("Department/Branch Code Mapping Not Found For Department : " + dt.Rows[i]["DEPARTMENT"].ToString().Trim() + ". Please Map.", zo);

                        string glCode = dt.Rows[i]["Cost_Centre"].ToString().Trim() == "NONE" ? dt.Rows[i]["GLCode"].ToString().Trim() + "-" + MAPCODE :
                            dt.Rows[i]["GLCode"].ToString().Trim() + "-" + MAPCODE + "-" + dt.Rows[i]["Cost_Centre"].ToString().Trim();
                        dt.Rows[i]["GLCode"] = glCode;
                    }
                }
            }


            // Bank payment splitting runs for every code except the non-text output of one code.
            if ((GLObj.CODE == "OMD" && GLObj.GLProcessReportType == "text") || GLObj.CODE != "OMD")
            {
                if (GLObj.CODE == "ITSO")
                {
                    // Worked example: "'E1','E2'," becomes "'E1','E2'"; an empty list becomes "''"
                    // so IN lists stay valid.
                    empCodekiv = empCodekiv.Trim() == string.Empty ? "''" : empCodekiv.Substring(0, empCodekiv.LastIndexOf(','));
                    List<string> lstPaymentTypes = new List<string>();
                    lstPaymentTypes.Add("CHEQ");
                    lstPaymentTypes.Add("CASH");
                    // CHEQ and CASH payments are split out per cycle; this code also receives
                    // dtEmp.
                    SplitPayItemsByCycle(lstPaymentTypes, ref dt, period, cycle, empCodekiv, dtEmp, GLObj, query, accesstoken, zo);
                    BankTrxDAL bankTrxDAL = new BankTrxDAL();
                    DataTable dtBankTrx = new DataTable();
                    // Commits pending changes before the bank accounts are rendered by division.
                    dt.AcceptChanges();
                    RenderBankAccountByDivision(ref dt, period, dtEmp, GLObj, accesstoken);
                }
                else
                {
                    if (GLObj.CODE == "RAKUTEN" && GLObj.FreeField == "F2")
                    {
                        //this is for Paymode Summary only
                        //will split later in original after generation of dt table
                    }
                    else if (GLObj.CODE == "BRH" && GLObj.CustomGLReportType != "PAY_RUN")
                    {
                        // will split later in original after generation of dt table
                    }
                    else if (GLObj.CODE == "TLM")
                    {
                        // will split later in original after generation of dt table
                    }
                    else if (GLObj.CODE == "TSA_SAP" || GLObj.CODE == "TSA_DIS" || GLObj.CODE == "WICA")
                    {
                        //will split later using customized function
                        empCodekiv = empCodekiv.Trim() == string.Empty ? "''" : empCodekiv.Substring(0, empCodekiv.LastIndexOf(','));
                        // These codes use their own bank payment split, which receives dtEmp.
                        SplitBankPaymentRecord(ref dt, period, cycle, empCodekiv, GLObj, query, accesstoken, zo, dtEmp);
                    }
                    else
                    {
                        empCodekiv = empCodekiv.Trim() == string.Empty ? "''" : empCodekiv.Substring(0, empCodekiv.LastIndexOf(','));
                        if (GLObj.CODE == "UEMS")
                        {
                            // Negative nett pay rows are taken from the full transaction table,
                            // not from one employee, and are left out of the payment split.
                            DataRow[] drPHTrans = dtTransaction.Select("PayCode='NEGATIVE_NETT_PAY' And AMT_EE < 0 ");
                            List<string> lstPaymentTypes = new List<string>();
                            lstPaymentTypes.Add("CHEQ");
                            lstPaymentTypes.Add("CASH");
                            SplitPayItemsExcludeNegativeNettPay(lstPaymentTypes, ref dt, ref drPHTrans, period, cycle, empCodekiv, GLObj, query, accesstoken, zo);
                        }
                        else
                        {
                            List<string> lstPaymentTypes = new List<string>();
                            lstPaymentTypes.Add("CHEQ");
                            lstPaymentTypes.Add("CASH");
                            // Default: CHEQ and CASH payment items are split out of dt.
                            SplitPayItems(lstPaymentTypes, ref dt, period, cycle, empCodekiv, GLObj, query, accesstoken, zo);
                        }
                    }
                }
            }
            // Head counts for one code's text output. An employee/cost-centre pair counts for
            // CASHCHEQCOUNT when it has a non-zero CASH or CHEQ bank total.
            if (GLObj.CODE == "OMD" && GLObj.GLProcessReportType == "text")
            {
                BankTrxDAL bankTrxDAL = new BankTrxDAL();
                DataTable dtBTrans = new DataTable();
                foreach (DataRow drcount in dtCasual.Rows)
                {
                    string empCode = "'" + drcount["EMPCODE"].ToString().Trim() + "'";
                    // Employee codes are passed one at a time as quoted strings.
                    dtBTrans = bankTrxDAL.LoadBankTrxByAccNo("CASH", period, cycle, empCode, zo, false);
                    if (dtBTrans != null && dtBTrans.Rows.Count > 0)
                    {
                        object objSum = dtBTrans.Compute("Sum(TRAN_AMT)", "");
                        // A DBNull sum prints as an empty string and is ignored, as is a total
                        // printed as "0".
                        if (!String.IsNullOrEmpty(objSum.ToString()) && objSum.ToString() != "0")
                        {
                            drcount["CASHCHEQCOUNT"] = 1;
                        }
                    }
                    dtBTrans = bankTrxDAL.LoadBankTrxByAccNo("CHEQ", period, cycle, empCode, zo, false);
                    if (dtBTrans != null && dtBTrans.Rows.Count > 0)
                    {
                        object objSum = dtBTrans.Compute("Sum(TRAN_AMT)", "");
                        if (!String.IsNullOrEmpty(objSum.ToString()) && objSum.ToString() != "0")
                        {
                            drcount["CASHCHEQCOUNT"] = 1;
                        }
                    }
                }
                // Counts are summed per cost centre, using the same first-row grouping pattern as
                // the SDF grouping.
                var DistinctObj = (from r in dtCasual.AsEnumerable()
                                   group r by new
                                   {
                                       COSTCENTER = r.Field<string>("COSTCENTER").Trim()
                                   } into g
                                   select new Func<DataRow>(() =>
                                   {
                                       DataRow item1 = g.First();
                                       item1.SetField("SALARYCOUNT",
                                           g.Sum(r => decimal.Parse(r["SALARYCOUNT"].ToString().Trim())));
                                       item1.SetField("CASHCHEQCOUNT",
                                          g.Sum(r => decimal.Parse(r["CASHCHEQCOUNT"].ToString().Trim())));
                                       return item1;
                                   })()
                                               ).CopyToDataTable();
                DataRow[] slcResult = null;
                DateTime startDate;
                // For two GL codes, a narration of the form "PYR " + period start as MMMyy + "-HC"
                // (for example "PYR May24-HC") gets a head count appended. The month name follows
                // the current culture.
                foreach (DataRow dr in dt.Rows)
                {
                    slcResult = DistinctObj.Select("COSTCENTER='" + dr["COST_CENTRE"]?.ToString() + "'");
                    // This GL code uses the summed salary count of the line's cost centre; the
                    // cost centre must be in DistinctObj.
                    if (dr["GLCode"].ToString().Trim() == "5000")
                    {
                        string defaultNarration = "PYR ";
                        startDate = period.StartDate;
                        startDate = Convert.ToDateTime(startDate.ToString());
                        string checkNar = defaultNarration + startDate.ToString("MMMyy") + "-HC";
                        if (dr["NARRATION"].ToString().Trim() == checkNar)
                            dr["NARRATION"] = dr["NARRATION"]?.ToString() + slcResult[0]["SALARYCOUNT"].ToString();
                    }
                    else if (dr["GLCode"].ToString().Trim() == "1101")
                    {
                        string defaultNarration = "PYR ";
                        startDate = period.StartDate;
                        startDate = Convert.ToDateTime(startDate.ToString());
                        string checkNar = defaultNarration + startDate.ToString("MMMyy") + "-HC";
                        if (dr["NARRATION"].ToString().Trim() == checkNar)
                        {
                            // This GL code uses a head count computed from dt by paycode and cost
                            // centre.
                            int headCount = GetEmployeeHeadCountByPayCodeAndCostCentre(dt, dr["PayCode"].ToString().Trim(), dr["Cost_Centre"].ToString().Trim());
                            dr["NARRATION"] = dr["NARRATION"]?.ToString() + headCount;
                        }
                    }
                }
            }
            // For the F2 free field of this code, the total CHEQ and CASH bank amount is
            // subtracted from every non-REIMBURSE line, on whichever side the line is.
            if (GLObj.CODE == "RAKUTEN" && GLObj.FreeField == "F2")
            {
                BankTrxDAL bankTrxDAL = new BankTrxDAL();
                decimal totalBankAmt = 0;
                totalBankAmt = 0;
                // The same comma-trimming rule as in the split stage.
                empCodekiv = empCodekiv.Trim() == string.Empty ? "''" : empCodekiv.Substring(0, empCodekiv.LastIndexOf(','));
                DataTable dtBankTrx = bankTrxDAL.LoadBankTrxByCheqAndCash(period, cycle, empCodekiv, zo);
                // The bank table's first row is taken as the total.
                totalBankAmt = Convert.ToDecimal(dtBankTrx.Rows[0]["TRAN_AMT"]);
                EnumerableRowCollection<DataRow> query2 = from order in dt.AsEnumerable()
                                                          where order.Field<string>("PayItemType").Trim() != "REIMBURSE"
                                                          select order;
                foreach (DataRow dr in query2)
                {
                    if (dr["Debit_Credit"].ToString().Trim() == "D")
                        dr["ShowDebit"] = decimal.Parse(dr["ShowDebit"].ToString()) - totalBankAmt;
                    else if (dr["Debit_Credit"].ToString().Trim() == "C")
                        dr["ShowCredit"] = decimal.Parse(dr["ShowCredit"].ToString()) - totalBankAmt;
                }
            }
            // Regroups lines by GL account and the listed ledger columns. The debit/credit side is
            // not part of the key, so both sides of the same account merge into one line.
            if (GLObj.CODE == "APBS")
            {
                dt = (from r in dt.AsEnumerable()
                      group r by new
                      {
                          GLCode = r.Field<string>("GL_ACCOUNT").Trim(),
                          GLCodeDesc = r.Field<string>("GLCodeDesc").Trim(),
                          Remark = r.Field<string>("Remark").Trim(),
                          Subledger = r.Field<string>("Subledger").Trim(),
                          Subledger_Type = r.Field<string>("Subledger_Type").Trim(),
                          COType2B = r.Field<string>("COType2B").Trim(),
                          CO2BrandLineExtnPackTy = r.Field<string>("CO2BrandLineExtnPackTy").Trim(),
                          COType3T = r.Field<string>("COType3T").Trim(),
                          CO3TradingPartner = r.Field<string>("CO3TradingPartner").Trim(),
                          COType4M_C = r.Field<string>("COType4M_C").Trim(),
                          CO4MovementType_Channel = r.Field<string>("CO4MovementType_Channel").Trim()
                      } into g
                      select new Func<DataRow>(() =>
                      {
                          // The group's first row receives the summed Amount1, ShowDebit and
                          // ShowCredit.
                          DataRow item1 = g.First();
                          item1.SetField<decimal>("Amount1",
                              g.Sum(r => decimal.Parse(r["Amount1"].ToString().Trim())));
                          item1.SetField<decimal>("ShowDebit",
                             g.Sum(r => decimal.Parse(r["ShowDebit"].ToString().Trim())));
                          item1.SetField<decimal>("ShowCredit",
                             g.Sum(r => decimal.Parse(r["ShowCredit"].ToString().Trim())));
                          return item1;
                      })()
                                  ).CopyToDataTable();
                dt.TableName = "Result";

                // Lines whose debit equals their credit, including all-zero lines, are deleted.
                for (int ik = 0; ik <= dt.Rows.Count - 1; ik++)
                {
                    DataRow dr = dt.Rows[ik];
                    if (decimal.Parse(dr["ShowDebit"].ToString().Trim()) == decimal.Parse(dr["ShowCredit"].ToString().Trim()))
                        dr.Delete();
                }
                dt.AcceptChanges();
                // Lines with both sides non-zero are netted to a single side. Worked example:
                // debit 500, credit 200 becomes debit 300 on side D.
                foreach (DataRow dr in dt.Rows)
                {
                    if (decimal.Parse(dr["ShowDebit"].ToString().Trim()) != 0 && decimal.Parse(dr["ShowCredit"].ToString().Trim()) != 0)
                    {
                        if (decimal.Parse(dr["ShowDebit"].ToString().Trim()) > decimal.Parse(dr["ShowCredit"].ToString().Trim()))
                        {
                            dr["ShowDebit"] = decimal.Parse(dr["ShowDebit"].ToString().Trim()) - decimal.Parse(dr["ShowCredit"].ToString().Trim());
                            dr["ShowCredit"] = 0;
                            dr["Debit_Credit"] = "D";
                        }
                        else if (decimal.Parse(dr["ShowCredit"].ToString().Trim()) > decimal.Parse(dr["ShowDebit"].ToString().Trim()))
                        {
                            dr["ShowCredit"] = decimal.Parse(dr["ShowCredit"].ToString().Trim()) - decimal.Parse(dr["ShowDebit"].ToString().Trim());
                            dr["ShowDebit"] = 0;
                            dr["Debit_Credit"] = "C";
                        }
                    }
                }

            }
            if (GLObj.CODE == "CBTL")
            {
                // RemoveASACC runs before grouping, so the removed lines are not summed in.
                RemoveASACC(ref dt);
                // Groups by GL code, side and the listed ledger columns, summing the amounts.
                dt = (from r in dt.AsEnumerable()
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
                      select new Func<DataRow>(() =>
                      {
                          DataRow item1 = g.First();
                          item1.SetField<decimal>("Amount1",
                                  g.Sum(r => decimal.Parse(r["Amount1"].ToString().Trim())));
                          item1.SetField<decimal>("ShowDebit",
                             g.Sum(r => decimal.Parse(r["ShowDebit"].ToString().Trim())));
                          item1.SetField<decimal>("ShowCredit",
                             g.Sum(r => decimal.Parse(r["ShowCredit"].ToString().Trim())));
                          return item1;
                      })()
                                  ).CopyToDataTable();
                dt.TableName = "Result";
            }
            if (GLObj.CODE == "KDF")
            {
                // Groups by GL code, side, cost centre and the two descriptions. The string
                // debit/credit rendering runs after grouping.
                dt = (from r in dt.AsEnumerable()
                      group r by new
                      {
                          GLCode = r.Field<string>("GLCode").Trim(),
                          Debit_Credit = r.Field<string>("Debit_Credit").Trim(),
                          Cost_Centre = r.Field<string>("Cost_Centre").Trim(),
                          ACCOUNT_DESCRIPTION = r.Field<string>("ACCOUNT_DESCRIPTION").Trim(),
                          CUSTOM_LINE_DESCRIPTION = r.Field<string>("CUSTOM_LINE_DESCRIPTION").Trim()
                      } into g
                      select new Func<DataRow>(() =>
                      {
                          DataRow item1 = g.First();
                          item1.SetField<decimal>("Amount1",
                              g.Sum(r => decimal.Parse(r["Amount1"].ToString().Trim())));
                          item1.SetField<decimal>("ShowDebit",
                             g.Sum(r => decimal.Parse(r["ShowDebit"].ToString().Trim())));
                          item1.SetField<decimal>("ShowCredit",
                             g.Sum(r => decimal.Parse(r["ShowCredit"].ToString().Trim())));
                          return item1;
                      })()
                                  ).CopyToDataTable();
                renderStringDebitCreditWithEmpty(ref dt);
                dt.TableName = "Result";
            }
            // For the standard report of these codes, lines are grouped by GL code, cost centre
            // and line description (both sides merge) and then netted to one side.
            if ((GLObj.CODE == "GHOTEL" || GLObj.CODE == "YORK") && !GLObj.IsCustomGLReport)
            {
                // Commits pending changes before the grouping reads dt.
                dt.AcceptChanges();
                dt = (from r in dt.AsEnumerable()
                      group r by new
                      {
                          GLCode = r.Field<string>("GLCode").Trim(),
                          COST_CENTRE = r.Field<string>("COST_CENTRE").Trim(),
                          LineDesc = r.Field<string>("LineDesc").Trim()
                      } into g
                      select new Func<DataRow>(() =>
                      {
                          DataRow item1 = g.First();
                          item1.SetField<decimal>("Amount1",
                              g.Sum(r => decimal.Parse(r["Amount1"].ToString().Trim())));
                          item1.SetField<decimal>("ShowDebit",
                             g.Sum(r => decimal.Parse(r["ShowDebit"].ToString().Trim())));
                          item1.SetField<decimal>("ShowCredit",
                             g.Sum(r => decimal.Parse(r["ShowCredit"].ToString().Trim())));
                          return item1;
                      })()
                                  ).CopyToDataTable();

                foreach (DataRow dr in dt.Rows)
                {
                    // Worked example: debit 80, credit 120 becomes credit 40 on side C. Lines with
                    // a zero side are left as they are.
                    if (decimal.Parse(dr["ShowDebit"].ToString().Trim()) != 0 && decimal.Parse(dr["ShowCredit"].ToString().Trim()) != 0)
                    {
                        if (decimal.Parse(dr["ShowDebit"].ToString().Trim()) > decimal.Parse(dr["ShowCredit"].ToString().Trim()))
                        {
                            dr["ShowDebit"] = decimal.Parse(dr["ShowDebit"].ToString().Trim()) - decimal.Parse(dr["ShowCredit"].ToString().Trim());
                            dr["ShowCredit"] = 0;
                            dr["Debit_Credit"] = "D";
                        }
                        else if (decimal.Parse(dr["ShowDebit"].ToString().Trim()) < decimal.Parse(dr["ShowCredit"].ToString().Trim()))
                        {
                            dr["ShowCredit"] = decimal.Parse(dr["ShowCredit"].ToString().Trim()) - decimal.Parse(dr["ShowDebit"].ToString().Trim());
                            dr["ShowDebit"] = 0;
                            dr["Debit_Credit"] = "C";
                        }
                    }
                }
                dt.TableName = "Result";
            }
            if (GLObj.CODE == "UCT")
            {
            }
            if (GLObj.CODE == "AMORE")
            {
                for (int ik = 0; ik <= dt.Rows.Count - 1; ik++)
                {
                    DataRow dr = dt.Rows[ik];
                    // Lines with this GL code are removed for this code.
                    if (dr["GLCode"].ToString().Trim() == "00000")
                        dr.Delete();
                }
                dt.AcceptChanges();
            }
            if (GLObj.CODE == "RAKUTEN" && GLObj.IsCustomGLReport)
            {
                for (int ik = 0; ik <= dt.Rows.Count - 1; ik++)
                {
                    DataRow dr = dt.Rows[ik];
                    // In the custom report of this code, debit lines on the dummy debit account
                    // are removed.
                    if (dr["GLCode"].ToString().Trim() == GLObj.DUMMY_DRACC && dr["Debit_Credit"].ToString().Trim() == "D")
                        dr.Delete();
                }
                dt.AcceptChanges();
            }
            // For the SMY report of this code, dummy-account lines are removed, then LineOrder 5
            // and 6 lines that share the six key columns are merged into one net line.
            if (GLObj.CODE == "SMIT" && GLObj.CustomGLReportType == "SMITSMY")
            {
                for (int ik = 0; ik <= dt.Rows.Count - 1; ik++)
                {
                    DataRow dr = dt.Rows[ik];
                    if (dr["GLCode"].ToString().Trim() == GLObj.DUMMY_DRACC)
                        dr.Delete();
                }
                dt.AcceptChanges();

                // Distinct combinations of the merge key columns.
                DataTable distinctTable = dt.AsEnumerable().
                    Select(s => new
                    {
                        FINANCIAL_COMPANY = s.Field<string>("FINANCIAL_COMPANY"),
                        BUSINESS_PARTNER = s.Field<string>("BUSINESS_PARTNER"),
                        TRANS_REF = s.Field<string>("TRANS_REF"),
                        GLCODE = s.Field<string>("GLCODE"),
                        BUSINESS_UNITS = s.Field<string>("BUSINESS_UNITS"),
                        ProfitAndCostCentre = s.Field<string>("ProfitAndCostCentre")
                    }).Distinct().ToDataTable();
                DataTable dvD = new DataTable();
                DataRow drnew = dt.NewRow();
                foreach (DataRow dr in distinctTable.Rows)
                {
                    // All LineOrder 5 or 6 lines with this key; only keys with more than one line
                    // are merged.
                    DataRow[] rowsFound = dt.Select("FINANCIAL_COMPANY ='" + dr["FINANCIAL_COMPANY"]?.ToString() + "' AND BUSINESS_PARTNER='" + dr["BUSINESS_PARTNER"]?.ToString() + "' AND TRANS_REF='" + dr["TRANS_REF"]?.ToString() + "' AND GLCODE='" + dr["GLCODE"]?.ToString() + "' AND BUSINESS_UNITS='" + dr["BUSINESS_UNITS"]?.ToString() + "' AND ProfitAndCostCentre='" + dr["ProfitAndCostCentre"]?.ToString() + "' AND LineOrder in ('5','6')");

                    if (rowsFound != null && rowsFound.Length > 1)
                    {
                        decimal amtSMIT = 0;
                        amtSMIT = 0;

                        // The new line copies every listed column from each matching line in turn,
                        // so it ends with the last line's values; the amounts and side are set
                        // afterwards.
                        DataRow dr1 = dt.NewRow();

                        foreach (DataRow dr2 in rowsFound)
                        {
                            dr1["Debit_Credit"] = dr2["Debit_Credit"];
                            dr1["Cost_Centre"] = dr2["Cost_Centre"];
                            dr1["EMPCODE"] = dr2["EMPCODE"];

                            dr1["PayCode"] = dr2["PayCode"];
                            dr1["Category"] = dr2["Category"];
                            dr1["Amount2"] = dr2["Amount2"];
                            dr1["GLType"] = dr2["GLType"];
                            dr1["GLCode"] = dr2["GLCode"];
                            dr1["GLCodeDesc"] = dr2["GLCodeDesc"];
                            dr1["LINE"] = dr2["LINE"];
                            dr1["LineDesc"] = dr2["LineDesc"];
                            dr1["ShowDebit"] = dr2["ShowDebit"];
                            dr1["ShowCredit"] = dr2["ShowCredit"];
                            dr1["Department"] = dr2["Department"];
                            dr1["Section"] = dr2["Section"];
                            dr1["FINANCIAL_COMPANY"] = dr2["FINANCIAL_COMPANY"];
                            dr1["BUSINESS_PARTNER"] = dr2["BUSINESS_PARTNER"];
                            dr1["TRANS_REF"] = dr2["TRANS_REF"];
                            dr1["BUSINESS_UNITS"] = dr2["BUSINESS_UNITS"];
                            dr1["ProfitAndCostCentre"] = dr2["ProfitAndCostCentre"];
                            dr1["Project"] = dr2["Project"];
                            dr1["Activity"] = dr2["Activity"];
                            dr1["SundryCost"] = dr2["SundryCost"];
                            dr1["INFORLN_NO"] = dr2["INFORLN_NO"];
                            dr1["DIM2"] = dr2["DIM2"];

                            dr1["LineOrder"] = dr2["LineOrder"];
                            dr1["Debit_Credit_Desc"] = dr2["Debit_Credit_Desc"];
                            dr1["Company"] = dr2["Company"];
                            dr1["RegistrationDate"] = dr2["RegistrationDate"];
                            dr1["DESCRIPTION"] = dr2["DESCRIPTION"];
                            dr1["PayItemDesc"] = dr2["PayItemDesc"];
                            dr1["SNO"] = dr2["SNO"];
                            // Signed total: credits count negative, debits positive. Worked
                            // example: credit 300 and debit 500 give +200.
                            if (dr2["Debit_Credit"].ToString() == "C")
                                amtSMIT += Convert.ToDecimal(dr2["ShowCredit"].ToString()) * (-1);
                            else
                                amtSMIT += Convert.ToDecimal(dr2["ShowDebit"].ToString());
                        }
                        // A negative net becomes a credit line with LineOrder 5, otherwise a debit
                        // line with LineOrder 6; the amounts are stored positive.
                        if (amtSMIT < 0)
                        {
                            dr1["Debit_Credit"] = "C";
                            dr1["Debit_Credit_Desc"] = "Credit";
                            dr1["Amount1"] = amtSMIT * -1;
                            dr1["ShowCredit"] = amtSMIT * -1;
                            dr1["ShowDebit"] = 0;
                            dr1["LineOrder"] = "5";
                        }
                        else
                        {
                            dr1["Debit_Credit"] = "D";
                            dr1["Debit_Credit_Desc"] = "Debit";
                            dr1["Amount1"] = amtSMIT;
                            dr1["ShowDebit"] = amtSMIT;
                            dr1["ShowCredit"] = 0;
                            dr1["LineOrder"] = "6";
                        }

                        // The merged source lines are deleted and committed before the net line is
                        // added.
                        foreach (DataRow dr3 in rowsFound)
                        {
                            dr3.Delete();
                        }
                        dt.AcceptChanges();
                        // A net of zero adds no line, so fully offsetting lines disappear.
                        if (amtSMIT != 0)
                            dt.Rows.Add(dr1);
                    }
                }
                dt.AcceptChanges();
            }
            else if (GLObj.CODE == "SMIT" && GLObj.CustomGLReportType == "SMITSEC")
            {
                //SMT Requirement: CPF ER only	
                foreach (DataRow dr2 in dt.Select("Debit_Credit='C'"))
                {
                    // Every credit line is deleted for the SEC report of this code.
                    dr2.Delete();
                }
                dt.AcceptChanges();
            }
            else if (GLObj.CustomGLReportType == "AWS" && GLObj.CODE == "EXCLITAS")
            {
                // For the AWS report of this code, the PAWS and PAWS_CPF amounts are turned into
                // monthly figures.
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["PayCode"].ToString().Trim() == "PAWS")
                    {
                        // One twelfth, rounded to two places away from zero: 1200.00 becomes
                        // 100.00 and 100.01 becomes 8.33.
                        dr["Amount1"] = Math.Round((decimal.Parse(dr["Amount1"].ToString()) / 12), 2, MidpointRounding.AwayFromZero);
                        dr["ShowDebit"] = Math.Round((decimal.Parse(dr["ShowDebit"].ToString()) / 12), 2, MidpointRounding.AwayFromZero);
                        dr["ShowCredit"] = Math.Round((decimal.Parse(dr["ShowCredit"].ToString()) / 12), 2, MidpointRounding.AwayFromZero);
                    }
                    else if (dr["PayCode"].ToString().Trim() == "PAWS_CPF")
                    {
                        // The monthly figure is rounded first and then multiplied by the class
                        // field AWSPercent, with a second rounding to two places.
                        dr["Amount1"] = Math.Round((Math.Round((decimal.Parse(dr["Amount1"].ToString()) / 12), 2, MidpointRounding.AwayFromZero)) * AWSPercent, 2, MidpointRounding.AwayFromZero);
                        dr["ShowDebit"] = Math.Round((Math.Round((decimal.Parse(dr["ShowDebit"].ToString()) / 12), 2, MidpointRounding.AwayFromZero)) * AWSPercent, 2, MidpointRounding.AwayFromZero);
                        dr["ShowCredit"] = Math.Round((Math.Round((decimal.Parse(dr["ShowCredit"].ToString()) / 12), 2, MidpointRounding.AwayFromZero)) * AWSPercent, 2, MidpointRounding.AwayFromZero);

                    }
                }
                dt.AcceptChanges();
            }
            else if (GLObj.CODE == "BEYONICS" && GLObj.GLProcessReportType == "text")
            {
                // Text output of this code: lines with both sides non-zero are netted to one side.
                DataRow[] setNoneZeroDebCre = dt.Select("ShowDebit <> 0 AND ShowCredit <>0");
                foreach (DataRow dr in setNoneZeroDebCre)
                {
                    // Worked example: debit 90, credit 150 gives -60, so the line becomes credit
                    // 60. A zero difference leaves both sides at 0.
                    decimal amount = decimal.Parse(dr["ShowDebit"].ToString()) - decimal.Parse(dr["ShowCredit"].ToString());
                    if (amount > 0)
                    {
                        dr["ShowDebit"] = amount;
                        dr["ShowCredit"] = 0;
                    }
                    else
                    {
                        dr["ShowDebit"] = 0;
                        dr["ShowCredit"] = amount * -1;
                    }
                }
                dt.AcceptChanges();
            }
            else if (GLObj.CODE == "DMES" && GLObj.GLProcessReportType == "text")
            {
                // Text output of this code converts the shown amounts into its debit/credit amount
                // columns.
                renderShowToAmountDebitCredit(ref dt);
            }
            else if (GLObj.CODE == "PLPP" && GLObj.GLProcessReportType == "text")
            {
                // Balance-sheet transactions are removed before the amounts are converted.
                RemoveBalanceSheetTransaction(ref dt);
                convertDebitCreditAmount(ref dt);
            }
            else if (GLObj.CODE == "MONGODBSG")
            {
                convertMongoDbSgAmountDebitCredit(ref dt);
            }
            else if (GLObj.CODE == "SASS" )
            {
                // Grouping runs after lump-sum netting, then both amounts are made positive.
                groupingAfterCompleteLumpSum(ref dt);
                convertAmountDebitCreditBothPositive(ref dt);
            }
            else if (GLObj.CODE == "QUESS") {
                // Extra rows are removed before the final amounts are rendered.
                removeExtraRow(ref dt,GLObj);
                renderFinalAmount(ref dt);
            }
            else if (GLObj.CODE == "PANDORA")
            {
                renderStringDebitCreditWithEmpty(ref dt);
            }
            // For the standard report of this code, each BASIC profit-and-loss line per original
            // cost centre is replaced with one line per casual employee record of that cost
            // centre.
            if (GLObj.CODE == "PAN_CL" && !GLObj.IsCustomGLReport)
            {
                // Casual employee records for the period and cycle, filtered with the same query
                // parts and report settings.
                DataTable dtCasualEmp = casualDAL.LoadCasualEmployee(period.Value, cycle.sCycle, query.XQuery, query.UQuery, reportUtil.Company, reportUtil.DepFrom, reportUtil.EmpNo, zo);
                // The first line per paycode, original cost centre and GL type; each serves as the
                // template for its detail lines.
                DataTable dtRaw1 = (from r in dt.AsEnumerable()
                                    group r by new
                                    {
                                        PayCode = r.Field<string>("PayCode"),
                                        COST_CENTRE_ORI = r.Field<string>("COST_CENTRE_ORI"),
                                        GLType = r.Field<string>("GLType")
                                    } into g
                                    select g.First()
                                ).CopyToDataTable();
                foreach (DataRow dr in dtRaw1.Select("PayCode = 'BASIC' AND COST_CENTRE_ORI <> '' AND GLType = 'P'"))
                {
                    List<DataRow> lstDr = new List<DataRow>();
                    List<DataRow> lstDrTemp = new List<DataRow>();
                    // The shared default view of dt is re-filtered to the lines being replaced.
                    DataView dv = dt.DefaultView;
                    dv.RowFilter = "PayCode ='" + dr["PayCode"]?.ToString()
                                                    + "' AND COST_CENTRE_ORI='" + dr["COST_CENTRE_ORI"]?.ToString()
                                                    + "' AND GLType = 'P'";
                    // Removing a row also removes it from the filtered view, so the loop ends when
                    // no matching line is left.
                    while (dv.Count > 0)
                    {
                        dt.Rows.Remove(dv[0].Row);
                    }

                    string COST_CENTRE_ORI = dr["COST_CENTRE_ORI"].ToString();
                    DataView dv1 = dtCasualEmp.DefaultView;
                    dv1.RowFilter = "COSTCENTRE ='" + COST_CENTRE_ORI + "'";

                    foreach (DataRowView dr1 in dv1)
                    {
                        DataRow drDTL = dt.NewRow();
                        // The template row has the same columns as dt, so its cloned values can be
                        // copied over whole before the employee fields are set.
                        drDTL.ItemArray = dr.ItemArray.Clone() as object[];
                        // The employee, date, rate, hours and amount come from the casual record.
                        drDTL["EMPCODE"] = dr1["EMPCODE"];
                        drDTL["EMPNAME"] = dr1["EMP_NAME"];
                        drDTL["DATE"] = dr1["PDATE"];
                        drDTL["RATE"] = dr1["RATE"];
                        drDTL["HOUR"] = dr1["HOUR"];
                        drDTL["TOTALAMT"] = dr1["AMOUNT"];

                        //update Amount based on the positive amt
                        if (drDTL["ShowDebit"].ToString() == "0")
                        {
                            drDTL["ShowCredit"] = dr1["AMOUNT"];
                        }
                        else
                        {
                            // The casual amount goes on the side the template used: credit when
                            // ShowDebit shows "0", debit otherwise.
                            drDTL["ShowDebit"] = dr1["AMOUNT"];
                        }
                        dt.Rows.Add(drDTL);
                        dt.AcceptChanges();
                    }

                }
            }
            // DetailView applies the per-code sort. Later steps read it with ToTable, so dt
            // changes made before that are reflected.
            DataView DetailView = new DataView(dt);
            if (GLObj.CODE == "PELVEZO" || GLObj.CODE == "TLM")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["Debit_Credit"].ToString().Trim() == "C")
                    {
                        // Amount is signed for PELVEZO and TLM: credits negative, debits
                        // positive.
                        dr["Amount"] = Convert.ToDecimal(dr["ShowCredit"].ToString().Trim()) * -1;
                    }
                    else
                    {
                        dr["Amount"] = Convert.ToDecimal(dr["ShowDebit"].ToString().Trim());
                    }
                }
            }

            // Sort order per code. Any code not listed uses reportUtil.OrderBy.
            if (GLObj.CODE == "ACCOR" || GLObj.CODE == "QANTAS")
                DetailView.Sort = "IsEmpRefNoEmpty ASC, EmpRefNo ASC";
            else if (GLObj.CODE == "OMD")
            {
                // The report's own ordering comes first and narration breaks ties.
                if (reportUtil.OrderBy != string.Empty)
                    DetailView.Sort = reportUtil.OrderBy + ",NARRATION ASC";
                else
                    DetailView.Sort = "NARRATION ASC";
            }
            else if (GLObj.CODE == "PAN" && !GLObj.IsCustomGLReport)
                DetailView.Sort = "GLCODE ASC";
            else if (GLObj.CODE == "PAN_CL")
                DetailView.Sort = "GLCODE ASC, Cost_Centre ASC, LINE_ITEM_TEXT ASC";
            else if (GLObj.CODE == "KAER")
            {
                // Line numbers restart at 1 for each company, in dt's current row order.
                List<string> dtCompany = new List<string>();
                dtCompany = DetailView.ToTable().AsEnumerable().Select(table => table.Field<string>("COMPANY")).Distinct().ToList();
                foreach (string dtCompanyRow in dtCompany)
                {
                    int rowLineNo = 0;
                    foreach (DataRow DRESULT in dt.Select("COMPANY='" + dtCompanyRow + "'"))
                    {
                        DRESULT["LineNo"] = ++rowLineNo;
                    }
                }
                // The view is rebuilt after renumbering; the company and line number lead the
                // sort.
                DetailView = new DataView(dt);
                if (reportUtil.OrderBy != string.Empty)
                    DetailView.Sort = "COMPANY,LineNo ASC," + reportUtil.OrderBy;
                else
                    DetailView.Sort = "COMPANY,LineNo ASC";
            }
            else if (GLObj.CODE == "RAKUTEN")
            {
                if (GLObj.FreeField == "F1")
                {
                    // F1: every line gets a running item number passed through FillZero.
                    int j = 0;

                    foreach (DataRow DRESULT in dt.Rows)
                    {
                        j++;
                        DRESULT["ItemUnit"] = FillZero(1, 10, 10, "L", "0", j.ToString());
                    }
                }
                else if (GLObj.FreeField == "F2")
                {
                    // F2: item numbers restart within each of the two document units, "0000000001"
                    // and "0000000002".
                    for (int docIndex = 1; docIndex <= 2; docIndex++)
                    {
                        string DocNum = "000000000" + docIndex.ToString();

                        int j = 0;

                        foreach (DataRow DRESULT in dt.AsEnumerable().Where(r => r.Field<string>("DocumentUnit").Trim() == DocNum))
                        {
                            j++;
                            DRESULT["ItemUnit"] = FillZero(1, 10, 10, "L", "0", j.ToString());
                        }
                    }
                }

                // The view is rebuilt after numbering; the document and item units lead the sort.
                DetailView = new DataView(dt);
                if (reportUtil.OrderBy != string.Empty)
                    DetailView.Sort = "DocumentUnit,ItemUnit ASC," + reportUtil.OrderBy;
                else
                    DetailView.Sort = "DocumentUnit,ItemUnit ASC";
            }
            else if (GLObj.CODE == "ROCKET")
            {
                // Sorted by GL code, with credits before debits within each code.
                DetailView.Sort = "GLCODE ASC, ShowCredit DESC, ShowDebit DESC";
            }
            else if (GLObj.CODE == "CBTL")
            {
                DetailView.Sort = "DIVISION ASC,ACCOUNT_TYPE DESC"; //e.g SL will show before account
            }
            else if (GLObj.CODE == "PLPP")
            {
                DetailView.Sort = "COST_CENTRE ASC,SEQ ASC"; 
            }
            else if (GLObj.CODE == "SMIT")
            {
                // For the SMY and SEC reports the lines are ordered by LineOrder only.
                if (GLObj.CustomGLReportType == "SMITSMY" || GLObj.CustomGLReportType == "SMITSEC")
                {
                    DetailView.Sort = "LineOrder ASC";
                }
                else
                {
                    // Other reports number their lines in SNO. LineOrder 2 lines without a paycode
                    // get a blank SNO and do not take a number.
                    int ik = 0;
                    foreach (DataRow drED in dt.Rows)
                    {
                        if (drED["LineOrder"].ToString().Trim() == "2" && drED["PayCode"].ToString().Trim() == "")
                            drED["SNO"] = "";
                        else
                            drED["SNO"] = ++ik;
                    }
                    DetailView.Sort = "LineOrder ASC";
                }
            }
            else if ((GLObj.CODE == "GHOTEL" || GLObj.CODE == "YORK") && !GLObj.IsCustomGLReport)
            {
                // The standard report of these codes sorts by cost centre, descending.
                DetailView.Sort = "COST_CENTRE DESC";
            }
            else if (GLObj.CODE == "SNCF" && GLObj.GLProcessReportType == "text")
            {
                //Even for SNCF, generation of debit line must be first
                DetailView.Sort = "Debit_Credit DESC";
            }
            else if (GLObj.CODE == "BRH")
            {
                // Report section order first, then comments.
                DetailView.Sort = "REPORT_SECTION_ORDER,COMMENTS ASC";
            }

            else if (GLObj.CODE == "SDIC")
            {
                //SDIC Requirement: Sort by PayCode
                DetailView.Sort = "REPORT_TYPE,PAYCODE,ORI_PAYCODE ASC";
                // The report's own ordering is appended after the code's fixed keys.
                if (!string.IsNullOrEmpty(reportUtil.OrderBy))
                {
                    DetailView.Sort = DetailView.Sort + "," + reportUtil.OrderBy;
                }
            }
            else if (GLObj.CODE == "QUESS") {
                //sorting according to the requirement: VOU -> ACCOUNT -> DRCR 
                DetailView.Sort = "NO,INDICATOR ASC";
                // The report's own ordering is appended after the voucher and indicator keys.
                if (!string.IsNullOrEmpty(reportUtil.OrderBy))
                {
                    DetailView.Sort = DetailView.Sort + "," + reportUtil.OrderBy;
                }
            }
            else if (GLObj.CODE == "UCT")
            {
                //sorting according to the requirement:Debit line first   
                DetailView.Sort = reportUtil.OrderBy.Replace("ASC", "DESC");
                DetailView.Sort = DetailView.Sort + ", LineDesc desc ";
            }
            else if (GLObj.CODE == "STRACO")
                DetailView.Sort = "GLCode ASC, Department ASC, SalesCounter ASC, AddDescription1 ASC";
            else
                DetailView.Sort = reportUtil.OrderBy;

            // Used only by the custom report of one code; every other path builds its output from
            // DetailView.
            DataTable resultDataTable = new DataTable();
            resultDataTable.TableName = "Result";
            // Lines are laid out per cost centre, in ascending order, with a blank separator row
            // after each cost centre. All columns of this layout are strings.
            if (GLObj.CODE == "AMORE" && GLObj.IsCustomGLReport)
            {
                // The list is built from the sorted view, ordered by cost centre and made
                // distinct.
                List<string> costcentre = DetailView.ToTable().AsEnumerable().OrderBy(y => y["COST_CENTRE"]).Select(table => table.Field<string>("COST_CENTRE")).Distinct().ToList();
                resultDataTable.Columns.Add("Debit_Credit", typeof(string));
                resultDataTable.Columns.Add("Cost_Centre", typeof(string));
                resultDataTable.Columns.Add("EMPCODE", typeof(string));
                resultDataTable.Columns.Add("PayCode", typeof(string));
                resultDataTable.Columns.Add("Category", typeof(string));
                resultDataTable.Columns.Add("Amount1", typeof(string));
                resultDataTable.Columns.Add("Amount2", typeof(string));
                resultDataTable.Columns.Add("GLType", typeof(string));
                resultDataTable.Columns.Add("GLCode", typeof(string));
                resultDataTable.Columns.Add("GLCodeDesc", typeof(string));
                resultDataTable.Columns.Add("LINE", typeof(string));
                resultDataTable.Columns.Add("LineDesc", typeof(string));
                resultDataTable.Columns.Add("ShowDebit", typeof(string));
                resultDataTable.Columns.Add("ShowCredit", typeof(string));
                resultDataTable.Columns.Add("COST_CENTRE_DESC", typeof(string));
                resultDataTable.Columns.Add("POSTING_DATE", typeof(string));
                resultDataTable.Columns.Add("TRAN_AMOUNT", typeof(string));
                foreach (string cc in costcentre)
                {
                    DataRow dtrResult;
                    foreach (DataRow cr in DetailView.ToTable().Select("Cost_Centre='" + cc + "'"))
                    {
                        dtrResult = resultDataTable.NewRow();
                        dtrResult["Debit_Credit"] = cr["Debit_Credit"];
                        dtrResult["Cost_Centre"] = cr["Cost_Centre"];
                        dtrResult["EMPCODE"] = cr["EMPCODE"];

                        dtrResult["PayCode"] = cr["PayCode"];
                        dtrResult["Category"] = cr["Category"];
                        dtrResult["Amount1"] = cr["Amount1"];
                        dtrResult["Amount2"] = cr["Amount2"];
                        dtrResult["GLType"] = cr["GLType"];
                        dtrResult["GLCode"] = cr["GLCode"];
                        dtrResult["GLCodeDesc"] = cr["GLCodeDesc"];
                        dtrResult["LINE"] = cr["LINE"];
                        dtrResult["LineDesc"] = cr["LineDesc"];
                        dtrResult["ShowDebit"] = cr["ShowDebit"];
                        dtrResult["ShowCredit"] = cr["ShowCredit"];
                        dtrResult["COST_CENTRE_DESC"] = cr["COST_CENTRE_DESC"];
                        dtrResult["POSTING_DATE"] = cr["POSTING_DATE"];
                        dtrResult["TRAN_AMOUNT"] = cr["TRAN_AMOUNT"];

                        resultDataTable.Rows.Add(dtrResult);
                    }
                    // The separator row has every column set to an empty string rather than
                    // DBNull.
                    dtrResult = resultDataTable.NewRow();
                    dtrResult["Debit_Credit"] = "";
                    dtrResult["Cost_Centre"] = "";
                    dtrResult["EMPCODE"] = "";
                    dtrResult["PayCode"] = "";
                    dtrResult["Category"] = "";
                    dtrResult["Amount1"] = "";
                    dtrResult["Amount2"] = "";
                    dtrResult["GLType"] = "";
                    dtrResult["GLCode"] = "";
                    dtrResult["GLCodeDesc"] = "";
                    dtrResult["LINE"] = "";
                    dtrResult["LineDesc"] = "";
                    dtrResult["ShowDebit"] = "";
                    dtrResult["ShowCredit"] = "";
                    dtrResult["COST_CENTRE_DESC"] = "";
                    dtrResult["POSTING_DATE"] = "";
                    dtrResult["TRAN_AMOUNT"] = "";
                    resultDataTable.Rows.Add(dtrResult);
                }
            }
            // The custom layout replaces the view, so the later output step adds it.
            if (GLObj.CODE == "AMORE" && GLObj.IsCustomGLReport)
            {
                DetailView = new DataView(resultDataTable);
            }
            // The payroll custom report materialises the sorted view and updates bank disbursement
            // amounts before adding it to ds.
            if (GLObj.CODE == "ACCOR" && GLObj.IsCustomGLReport && GLObj.CustomGLReportType.Trim().ToUpper() == "PAYROLL")
            {
                dt = DetailView.ToTable();

                UpdateBankDisbursementAmount(ref dt, period, cycle, GLObj, ref glErrorLogDAL, empCodekiv, query, accesstoken);

                ds.Tables.Add(dt);
            }
            else if (GLObj.CODE == "ITSO" && GLObj.IsCustomGLReport)
            {
                // The custom report of this code groups the sorted lines by division, GL code,
                // dimensions and journal line description, summing the amounts.
                dt = (from r in DetailView.ToTable().AsEnumerable()
                      group r by new
                      {
                          DIVISION = r.Field<string>("DIVISION").Trim(),
                          GLCODE = r.Field<string>("GLCODE").Trim(),
                          OU = r.Field<string>("OU").Trim(),
                          DEPT = r.Field<string>("DEPT").Trim(),
                          PROD = r.Field<string>("PROD").Trim(),
                          CF2 = r.Field<string>("CF2").Trim(),
                          Journal_Line_Desc = r.Field<string>("Journal_Line_Desc").Trim(),
                      } into g
                      select new Func<DataRow>(() =>
                      {
                          DataRow item1 = g.First();
                          item1.SetField<decimal>("Amount1",
                              g.Sum(r => decimal.Parse(r["Amount1"].ToString().Trim())));
                          item1.SetField<decimal>("ShowDebit",
                             g.Sum(r => decimal.Parse(r["ShowDebit"].ToString().Trim())));
                          item1.SetField<decimal>("ShowCredit",
                             g.Sum(r => decimal.Parse(r["ShowCredit"].ToString().Trim())));
                          return item1;
                      })()
                                  ).CopyToDataTable();

                // When all job grades apply, bank payments of employees in job grades that were
                // not selected are added as debit lines against each SIN01 line.
                if (GLObj.CODE == "ITSO" && GLObj.IsAllJobGrade)
                {
                    EmpServDAL empServDAL = new EmpServDAL();
                    EmployeeDAL employeeDAL = new EmployeeDAL();
                    query.Period = period.Value;
                    // query.Period is set before the job-grade lookup reads it.
                    DataTable empServ = empServDAL.LoadEMPSERVJobGradebyPeriod(query, zo);
                    string jobgrades = "";

                    foreach (DataRow empjob in empServ.Rows)
                    {
                        jobgrades = jobgrades + "'" + empjob["CODE"].ToString().Trim() + "',";
                    }

                    string jobgrades1 = jobgrades.Remove(jobgrades.Length - 1);
                    string jobgradeSelected = GLObj.SelectedJobGrade;
                    DataView dvJbGrade = empServ.DefaultView;
                    // Job grades not in the selected list; they become the JOB_GRADE filter that
                    // reportUtil uses for the employee lookup.
                    dvJbGrade.RowFilter = "CODE NOT IN (" + jobgradeSelected + ")";
                    string jobGradenotSelected = string.Empty;
                    if (dvJbGrade.Count > 0)
                    {
                        foreach (DataRowView empcode in dvJbGrade)
                        {
                            jobGradenotSelected = jobGradenotSelected + "'" + empcode["CODE"].ToString().Trim() + "',";
                        }
                        jobGradenotSelected = jobGradenotSelected.Remove(jobGradenotSelected.Length - 1);
                    }

                    // Overwrites reportUtil.JobGrade for the rest of the run.
                    reportUtil.JobGrade = "AND EMPSERV.JOB_GRADE IN (" + jobGradenotSelected.Trim() + ") ";
                    //------------------- Get Employee List NOT SELECTED IN JOBGRADE ---------------------------

                    DataTable dtEmpJobGrade = employeeDAL.getGL_Employee(reportUtil, period, cycle, query, zo);
                    string empCodeJGekiv = "";
                    if (dtEmpJobGrade.Rows.Count > 0)
                    {
                        foreach (DataRow drempcode in dtEmpJobGrade.Rows)
                        {
                            empCodeJGekiv = empCodeJGekiv + "'" + drempcode["EMP_CODE"].ToString().Trim() + "',";
                        }
                        empCodeJGekiv = empCodeJGekiv.Remove(empCodeJGekiv.Length - 1);
                    }

                    //------------------- Get Employee List in GL DETAIL ---------------------------
                    DataView dvDetail = dt.DefaultView;
                    // SIN01 is a class field holding a GL code; lines on it that are not CASH or
                    // CHEQ get bank debits added.
                    dvDetail.RowFilter = "GLCode='" + SIN01.Trim() + "' AND PAYCODE NOT IN ('CASH','CHEQ')";
                    if (dvDetail.Count > 0)
                    {
                        foreach (DataRowView drRes in dvDetail)
                        {
                            BankTrxDAL bankTrxDAL = new BankTrxDAL();
                            // cycle.sCycle is overwritten with each line's cycle, so the caller's
                            // cycle object ends with the last one.
                            cycle.sCycle = drRes["Cycle"].ToString().Trim();
                            DataTable dtBankTrx = bankTrxDAL.LoadBankTrxByBankAndJobGrade(period, cycle, empCodeJGekiv, zo);
                            decimal bankAMt = 0;
                            bankAMt = 0;
                            foreach (DataRow drBtrx in dtBankTrx.Rows)
                            {
                                // Zero bank amounts add no line.
                                if (Convert.ToDecimal(drBtrx["TRAN_AMT"].ToString()) != 0)
                                {
                                    DataRow drnew = dt.NewRow();
                                    drnew["Debit_Credit"] = "D";
                                    drnew["Cost_Centre"] = drRes["Cost_Centre"].ToString();
                                    drnew["EMPCODE"] = drRes["EMPCODE"].ToString();

                                    drnew["PayCode"] = drRes["PayCode"].ToString();
                                    drnew["Category"] = drRes["Category"].ToString();
                                    drnew["Amount1"] = Convert.ToDecimal(drBtrx["TRAN_AMT"].ToString());
                                    drnew["GLType"] = drRes["GLType"].ToString();
                                    drnew["GLCode"] = drRes["GLCode"].ToString();
                                    drnew["GLCodeDesc"] = drRes["GLCodeDesc"].ToString();
                                    drnew["LINE"] = drRes["LINE"].ToString();
                                    drnew["LineDesc"] = drRes["LineDesc"].ToString();
                                    drnew["ShowDebit"] = Convert.ToDecimal(drBtrx["TRAN_AMT"].ToString());
                                    drnew["ShowCredit"] = Convert.ToDecimal("0");

                                    drnew["DIVISION"] = drRes["DIVISION"].ToString();
                                    drnew["OU"] = drRes["OU"].ToString();
                                    drnew["DEPT"] = drRes["DEPT"].ToString();
                                    drnew["PROD"] = drRes["PROD"].ToString();
                                    drnew["CF2"] = drRes["CF2"].ToString();
                                    // Job grade, then the year and month digits of the period,
                                    // then the cycle. Worked example: "G1", "202405" and cycle "M"
                                    // give "G1 2405M".
                                    drnew["Journal_Line_Desc"] = drBtrx["JOB_GRADE"].ToString().Trim() + " " + period.Value.Substring(2, 2) + period.Value.Substring(4, 2) + drRes["Cycle"].ToString();
                                    drnew["Cycle"] = drRes["Cycle"].ToString();
                                    drnew["COMPANY"] = drRes["COMPANY"].ToString();

                                    drnew["JOB_GRADE"] = drBtrx["JOB_GRADE"].ToString();
                                    // bankAMt totals the added debits.
                                    bankAMt += Convert.ToDecimal(drBtrx["TRAN_AMT"].ToString());
                                    dt.Rows.Add(drnew);
                                }

                            }
                            // The source line's credit grows by the added debits, so the journal
                            // stays balanced.
                            drRes["ShowCredit"] = Convert.ToDecimal(drRes["ShowCredit"].ToString()) + bankAMt;

                        }

                    }
                }
                ds.Tables.Add(dt);
            }
            else if (GLObj.CODE == "SEA" && !GLObj.IsCustomGLReport)
            {
                // The standard report of this code groups by department, cost centre, GL code,
                // descriptions, side, employee and period columns, summing the shown amounts.
                dt = (from r in DetailView.ToTable().AsEnumerable()
                      group r by new
                      {
                          Department = r.Field<string>("Department").Trim(),
                          Cost_Centre = r.Field<string>("Cost_Centre").Trim(),
                          GLCode = r.Field<string>("GLCode").Trim(),
                          LineDesc = r.Field<string>("LineDesc").Trim(),
                          PayItemDesc = r.Field<string>("PayItemDesc").Trim(),
                          Debit_Credit = r.Field<string>("Debit_Credit").Trim(),
                          EMPCODE = r.Field<string>("EMPCODE").Trim(),
                          EMPNAME = r.Field<string>("EMPNAME").Trim(),
                          Paycode = r.Field<string>("Paycode").Trim(),
                          Company = r.Field<string>("Company").Trim(),
                          Cycle = r.Field<string>("Cycle").Trim(),
                          Period = r.Field<string>("Period").Trim()
                      } into g
                      select new Func<DataRow>(() =>
                      {
                          DataRow item1 = g.First();
                          item1.SetField<decimal>("ShowDebit",
                             g.Sum(r => decimal.Parse(r["ShowDebit"].ToString().Trim())));
                          item1.SetField<decimal>("ShowCredit",
                             g.Sum(r => decimal.Parse(r["ShowCredit"].ToString().Trim())));
                          return item1;
                      })()
                                  ).CopyToDataTable();
                dt.TableName = "Result";

                ds.Tables.Add(dt);
            }
            else if (GLObj.CODE == "HIP" && !GLObj.IsCustomGLReport)
            {
                // The standard report of this code carries grand totals and the line count on
                // every row.
                dt = DetailView.ToTable();

                // Sums taken over the sorted, materialised lines.
                decimal totdebit = Convert.ToDecimal(dt.Compute("SUM(ShowDebit)", ""));
                decimal totcredit = Convert.ToDecimal(dt.Compute("SUM(ShowCredit)", ""));
                int countRecord = dt.Rows.Count;

                foreach (DataRow dr in dt.Rows)
                {
                    dr["TotalDebit"] = totdebit;
                    dr["totalCredit"] = totcredit;
                    dr["TOTLN"] = countRecord;
                }

                dt.TableName = "Result";

                ds.Tables.Add(dt);
            }
            else if (GLObj.CustomGLReportType == "customexcel" && GLObj.CODE == "GARVOVAN")
            {
                // The custom Excel report of this code also adds a GLLINESORTING table of line
                // sort orders.
                GLLineDAL glLineDAL = new GLLineDAL();
                DataTable glLineTable = glLineDAL.Load_GLLineWithReportSorting(GLObj.CODE, zo);
                glLineTable.TableName = "GLLINESORTING";
                ds.Tables.Add(DetailView.ToTable());
                ds.Tables.Add(glLineTable);
            }
            else if (GLObj.CustomGLReportType == "customexcel" && (GLObj.CODE == "GHOTEL" || GLObj.CODE == "YORK"))
            {
                GLLineDAL glLineDAL = new GLLineDAL();
                DataTable glLineTable = glLineDAL.Load_GLLineWithReportSorting(GLObj.CODE, zo);
                glLineTable.TableName = "GLLINESORTING";
                ds.Tables.Add(DetailView.ToTable());
                ds.Tables.Add(glLineTable);
            }
            else if (GLObj.CODE == "SNCF")
            {
                if (GLObj.CustomGLReportType != "CLAIM")
                {
                    // Deduction lines are removed from dt for all but the claim report. The output
                    // below reads DetailView, which was built over dt before this call.
                    RemoveDeduction(ref dt);
                }
                DataTable dtDetailView = DetailView.ToTable();
                foreach (DataRow dr in dtDetailView.Rows)
                {
                    // Credit lines get debit minus credit, which is negative; for example debit 0
                    // and credit 40 gives -40.
                    if (dr["Debit_Credit"].ToString().Trim() == "C")
                    {
                        dr["AMOUNT_DEBIT_CREDIT"] = decimal.Parse(dr["ShowDebit"].ToString()) - decimal.Parse(dr["ShowCredit"].ToString());
                    }
                    if (dr["Debit_Credit"].ToString().Trim() == "D")
                    {
                        // Debit lines carry their debit as it is.
                        dr["AMOUNT_DEBIT_CREDIT"] = decimal.Parse(dr["ShowDebit"].ToString());
                    }
                }
                ds.Tables.Add(dtDetailView);
            }
            else if (GLObj.CODE == "MELRARA")
            {
                DataTable dtDetailView = DetailView.ToTable();
                foreach (DataRow dr in dtDetailView.Rows)
                {
                    if (dr["Debit_Credit"].ToString().Trim() == "C")
                    {
                        // Credit lines show debit minus credit, normally a negative value.
                        dr["ShowCredit"] = decimal.Parse(dr["ShowDebit"].ToString()) - decimal.Parse(dr["ShowCredit"].ToString());
                    }
                }
                ds.Tables.Add(dtDetailView);
            }
            else if (GLObj.CODE == "SABRE" || GLObj.CODE == "SCC")
            {
                DataTable dtDetailView = DetailView.ToTable();
                foreach (DataRow dr in dtDetailView.Rows)
                {
                    // Only non-zero amounts are copied into the separate debit and credit amount
                    // columns, so zero sides stay unset.
                    if (decimal.Parse(dr["ShowDebit"].ToString().Trim()) != 0) dr["DEBIT_AMOUNT"] = dr["ShowDebit"].ToString().Trim();
                    if (decimal.Parse(dr["ShowCredit"].ToString().Trim()) != 0) dr["CREDIT_AMOUNT"] = dr["ShowCredit"].ToString().Trim();
                }
                ds.Tables.Add(dtDetailView);
            }
            else if (GLObj.CODE == "TLM")
            {
                // Line numbers are 1, 2, 3 followed by "0000": "10000", "20000", "30000".
                int newLINE_NO = 1;
                DataTable dtDetailView = DetailView.ToTable();
                foreach (DataRow dr in dtDetailView.Rows)
                {
                    dr["LINE_NO"] = newLINE_NO.ToString() + "0000";
                    newLINE_NO++;
                }
                ds.Tables.Add(dtDetailView);
            }
            // HNF report requires headcount
            else if (GLObj.CODE == "HNF")
            {
                // Head counts are summed per cost centre, department, activity and fund from the
                // class table dtHeadCountHnf, and added as a second table.
                DataTable dtHeadCount = (from r in dtHeadCountHnf.AsEnumerable()
                               group r by new
                               {
                                   DIM1_CostCenter = r.Field<string>("DIM1_CostCenter").Trim(),
                                   DIM6_DEPT = r.Field<string>("DIM6_DEPT").Trim(),
                                   DIM2_Activity = r.Field<string>("DIM2_Activity").Trim(),
                                   DIM3_Fund = r.Field<string>("DIM3_Fund").Trim()
                               } into g
                               select new Func<DataRow>(() =>
                               {
                                   DataRow item1 = g.First();
                                   item1.SetField("HeadCount",
                                       g.Sum(r => decimal.Parse(r["HeadCount"].ToString().Trim())));
                                   return item1;
                               })()).CopyToDataTable();
                dtHeadCount.TableName = "ResultHeadCount";
                ds.Tables.Add(DetailView.ToTable());
                ds.Tables.Add(dtHeadCount);
            }
            else if (GLObj.CODE == "TUAS" && GLObj.GLProcessReportType != "TEXT")
            {
                // Every line is followed by a sub-total row carrying its GL code and its amounts.
                DataTable dtd =  DetailView.ToTable();
                int newSeq = 1;
                DataTable resultableTuas = dtd.Clone();
                foreach (DataRow drTUAS in dtd.Rows)
                {
                    DataRow drDebitCredit = resultableTuas.NewRow();
                    drDebitCredit.ItemArray =drTUAS.ItemArray.Clone() as object[];
                    // The sequence counts detail lines only; the sub-total rows get no SEQ.
                    drDebitCredit["SEQ"] = (newSeq++).ToString().Trim();
                    drDebitCredit["DebitCreditRowText"] = drTUAS["Debit_Credit"].ToString().Trim();
                    resultableTuas.Rows.Add(drDebitCredit);

                    DataRow drSubTotal = resultableTuas.NewRow();
                    drSubTotal["SubTotalGlCode"] = drTUAS["GLCode"].ToString().Trim();
                    drSubTotal["DebitCreditRowText"] = "Sub Total";
                    drSubTotal["ShowDebit"] = drTUAS["ShowDebit"].ToString().Trim();
                    drSubTotal["ShowCredit"] = drTUAS["ShowCredit"].ToString().Trim();
                    resultableTuas.Rows.Add(drSubTotal);
                }
                ds.Tables.Add(resultableTuas);
            }
            else if (GLObj.CODE == "AWAC")
            {
                // Line numbers run 1, 2, 3 in sorted order.
                DataTable dtDetailView = DetailView.ToTable();
                for (int i = 0; i < dtDetailView.Rows.Count; i++)
                    dtDetailView.Rows[i]["LINE_NO"] = (i + 1);
                ds.Tables.Add(dtDetailView);
            }
            else if (GLObj.CODE == "TSA_SAP")
            {
                DataTable dtDetailView = DetailView.ToTable();
                for (int i = 0; i < dtDetailView.Rows.Count; i++)
                    dtDetailView.Rows[i]["LINE_NO"] = (i + 1);
                ds.Tables.Add(dtDetailView);
            }
            else if (GLObj.CODE == "TLL")
            {
                // Sequence numbers run 1, 2, 3 in sorted order.
                DataTable dtDetailView = DetailView.ToTable();
                for (int i = 0; i < dtDetailView.Rows.Count; i++)
                    dtDetailView.Rows[i]["SEQ"] = (i + 1);
                ds.Tables.Add(dtDetailView);
            }
            else if (GLObj.CODE == "STRACO")
            {
                DataTable dtst = DetailView.ToTable();
                if (dtst.Rows.Count >0 )
                {
                    // The layout value is written on the first row only, and only when the table
                    // has rows.
                    dtst.Rows[0]["Layout"] = "1;3;6;7";
                }
                ds.Tables.Add(dtst);
            }
            else
                ds.Tables.Add(DetailView.ToTable());



            //this is required to retrieve distinct Division in ETRIM
            if (GLObj.CODE == "CBTL")
            {
                DataTable table = new DataTable();
                // The distinct divisions come from dt, which for this code holds the grouped
                // lines.
                table = Lorrerex.Misc.Extensions.ToDataTable(dt.AsEnumerable().Select(s => new { DIVISION = s.Field<string>("DIVISION") }).Distinct());
                table.TableName = "Division";
                ds.Tables.Add(table);
            }

            // Journal posting runs only when the error log was empty after the employee loop.
            if (dtErrorLog.Rows.Count == 0)
            {
                // For one code with Import set, the Result table is written as journals through
                // dbConn2, one header per company plus one detail row per line. A STATUS table
                // reporting "true" or "false" is added to ds.
                if (GLObj.CODE == "ADCO" && GLObj.Import)
                {
                    // The transaction number runs across all companies and is not reset per
                    // company.
                    int iic3 = 1;
                    string InsertSQLC3 = string.Empty;
                    DataTable CHEETAHSTATUS2 = new DataTable("STATUS");
                    CHEETAHSTATUS2.Columns.Add("Message");
                    DataRow drCS2 = CHEETAHSTATUS2.NewRow();

                    // KEY "ID" selects the parameter that holds the next journal id.
                    GLObj.CODE = "ADCO";
                    GLObj.KEY = "ID";
                    DataTable CheetahPara = glParaDAL.GLPara_GetByID(GLObj, zo);
                    // The stored journal id must parse as an integer, because it is incremented
                    // per company below.
                    JOURNALID = CheetahPara.Rows[0]["PARAMETER"].ToString();
                    DataTable CompanyTable = new DataTable();
                    DataView viewCompany = new DataView(ds.Tables["Result"]);
                    // Distinct companies in the Result table added to ds above.
                    CompanyTable = viewCompany.ToTable(true, new string[] { "COMPANY" });
                    bool IC2 = false;
                    // Apostrophes are doubled in every text value placed into the SQL literals.
                    string postingDate = Convert.ToString(GLObj.POSTING_DATE).Replace("'", "''");
                    try
                    {
                        for (int i = 0; i < CompanyTable.Rows.Count; i++)
                        {
                            string companyCode = CompanyTable.Rows[i]["Company"].ToString().Trim().Replace("'", "''");
                            string journalId = JOURNALID.Replace("'", "''");
                            // The journal header carries the description "PAYROLL FOR <cycle> OF
                            // <month>" and the posting date.
                            InsertSQLC3 = "INSERT INTO GL_JOURNALS (COMPANYCODE,JOURNALID,SRCELEDGER,SRCETYPE,JRNLDESC,DATEENTRY)" +
                                         "VALUES ('" + companyCode + "', '" + journalId + "','GL','JE','PAYROLL FOR " + cycle.Name.ToUpper().Replace("'", "''") + " OF " + period.MonthName.ToUpper().Replace("'", "''") + "','" + postingDate + "')";
                            // Any failed statement rolls back and marks the status "false". The
                            // loop carries on issuing statements.
                            IC2 = dbConn2.ExecuteNonQuery(InsertSQLC3, true);
                            if (!IC2)
                            {
                                dbConn2.TransRollback();
                                drCS2[0] = "false";
                            }
                            
                            // The detail lines of this company, each written with the next
                            // transaction number.
                            DataRow[] dtglResult = ds.Tables["Result"].Select("Company= '" + CompanyTable.Rows[i]["Company"].ToString().Trim() + "'");
                            MAPCODE = string.Empty;
                            foreach (DataRow dr in dtglResult)
                            {                              
                                // FormatJournalDetailAmount supplies the signed amount: credits
                                // negative, debits positive.
                                InsertSQLC3 = "INSERT INTO GL_JOURNAL_DETAILS (COMPANYCODE,JOURNALID,TRANSNBR,ACCTID,TRANSAMT,TRANSDESC,TRANSREF,TRANSDATE,SRCELDGR,SRCETYPE)\r\n";
                                if (ds.Tables["Result"].Rows[i]["GLType"].ToString().Trim() == "B")
                                {
                                    InsertSQLC3 = InsertSQLC3 + "VALUES ('" + companyCode + "','" + journalId + "','" + iic3.ToString() + "','" + dr["GLCode"].ToString().Trim().Replace("'", "''") + "',\r\n" +
                                                     FormatJournalDetailAmount(dr) + ",\r\n" +
                                                     "'PAYROLL FOR " + cycle.Name.ToUpper().Replace("'", "''") + " OF " + period.MonthName.ToUpper().Replace("'", "''") + "','" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "','" + postingDate + "','GL','JE')";
                                    IC2 = dbConn2.ExecuteNonQuery(InsertSQLC3, true);
                                    if (!IC2)
                                    {
                                        dbConn2.TransRollback();
                                        drCS2[0] = "false";
                                    }
                                }
                                else
                                {
                                    DataRow[] drCode = dtCode.Select("CODE='" + dr["DEPARTMENT"].ToString().Trim() + "'");
                                    InsertSQLC3 = InsertSQLC3 + "VALUES ('" + companyCode + "','" + journalId + "','" + iic3.ToString() + "','" + dr["GLCode"].ToString().Trim().Replace("'", "''") + "',\r\n" +
                                                     FormatJournalDetailAmount(dr) + ",\r\n" +
                                                     "'PAYROLL FOR " + cycle.Name.ToUpper().Replace("'", "''") + " OF " + period.MonthName.ToUpper().Replace("'", "''") + "','" + dr["LineDesc"].ToString().Trim().Replace("'", "''") + "','" + postingDate + "','GL','JE')";
                                    IC2 = dbConn2.ExecuteNonQuery(InsertSQLC3, true);
                                    if (!IC2)
                                    {
                                        dbConn2.TransRollback();
                                        drCS2[0] = "false";
                                    }

                                }


                                // Advances for every line of every company.
                                iic3 = iic3 + 1;
                            }
                            // Each company uses its own journal id, one higher than the previous
                            // one.
                            JOURNALID = ((Convert.ToInt32(JOURNALID) + 1).ToString());

                        }

                    }
                    catch (Exception) {
                        // Any exception rolls back the transaction and marks the status "false".
                        dbConn2.TransRollback();
                        drCS2[0] = "false";
                    }
                    // Commit runs and the status is set to "true" after the try block only when no
                    // statement failed and nothing was thrown.
                    if (drCS2[0].ToString() != "false")
                    {
                        // Commits only when no statement failed and nothing was thrown.
                        dbConn2.TransCommit();
                        drCS2[0] = "true";
                    }
                    CHEETAHSTATUS2.Rows.Add(drCS2);
                    ds.Tables.Add(CHEETAHSTATUS2);
                    // The next unused journal id is saved back under KEY "ID", whether the posting
                    // was committed or rolled back.
                    GLObj.SEQ = JOURNALID;
                    GLObj.KEY = "ID";
                    glParaDAL.GLPARA_UpdateByKey(GLObj, zo);
                }
            }


            // && binds tighter than ||, so this covers the first code always and the second only
            // without a custom report.
            if (GLObj.CODE == "CHEER" || GLObj.CODE == "CHEERSC" && !GLObj.IsCustomGLReport)
            {
                string tableName = string.Empty;
                // KEY must be set before GLPara_GetParameter, because the parameter is read by
                // that key.
                GLObj.KEY = "TABLE";
                tableName = GLPara_GetParameter(GLObj, accesstoken);
                if (dtErrorLog.Rows.Count == 0)
                {
                }
            }

            // Cleared again before returning.
            BSLoop = false;
        }

        /// <summary>
        /// Formats one Result line's amount for the journal detail insert.
        /// </summary>
        private static string FormatJournalDetailAmount(DataRow dr)
        {
            // Credit lines are negated and all others use the debit. Worked example: a credit of
            // 250.5 gives -250.5.
            decimal amount = dr["Debit_Credit"].ToString().Trim() == "C"
                ? -Convert.ToDecimal(dr["ShowCredit"].ToString().Trim())
                : Convert.ToDecimal(dr["ShowDebit"].ToString().Trim());
            // The invariant culture always prints '.' as the decimal separator, whatever the
            // server locale, so the value is a valid SQL numeric literal.
            return amount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

    }

}
