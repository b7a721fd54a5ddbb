/*
 * Builds a cost-allocated table of payroll history amounts and adds it to the connection's DataSet
 * under a name the caller chooses. OpenTemplateTable2 first reads pay transaction rows for the
 * period range and cycles, narrowed by filters from the session token. For each pay code it keeps,
 * it reads the employee's COSTCTR allocation rows and writes one output row per allocation, scaled
 * by D_PERCENT. A second query over YTDEMPL then adds CPF ordinary wage, additional wage and
 * additional earned wage rows, merging into rows already present for the same employee, label,
 * department and cost centre. Intermediate results share DbConn.dbDataSet under fixed table names,
 * and the numeric prefix on each PAYCODE label sets the final sort order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Lorrerex.DbUtil;
using System.Configuration;
using Lorrerex.eSolution.ePayroll.Class;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PivotTablesAdapter
    {
        //Open Table2(Ordinary/CPF/NPL)
        public bool OpenTemplateTable2(ref DbConnect DbConn, bool bWithTrans, PayhisProfileItem itemPayhistory, string sTableName)
        {
            // The first four characters of PeriodFrom serve as the year for matching ALLOWNCE
            // rows, so a PeriodFrom of "202403" gives "2024". A PeriodFrom shorter than four
            // characters makes Substring throw.
            string sYear = itemPayhistory.PeriodFrom.Substring(0, 4);
            // Joins P_HTRX to EMPSERV (B), EMPLOYEE and ALLOWNCE (D) on employee and period,
            // within the period range and year, and drops rows whose AMT_EE is zero. Cycle goes
            // through EscapeSqlTextList, so a value of A','B becomes the list ('A','B').
            string sqlCmd = "select RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(P_HTRX.FREQUENCY) FREQUENCY, RTRIM(P_HTRX.DEPARTMENT) DEPARTMENT, RTRIM(P_HTRX.COSTCENTER) COSTCENTER, RTRIM(B.OCCUPATION) OCCUPATION, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(P_HTRX.PAYCODE) PAYCODE, RTRIM(P_HTRX.AMT_EE) AMT_EE, RTRIM(P_HTRX.AMT_ER) AMT_ER, RTRIM(D.[DESC]) [DESC]" +
                            "from P_HTRX,EMPSERV B,EMPLOYEE,ALLOWNCE D " +
                            "where P_HTRX.EMPCODE=B.EMP_NO and P_HTRX.EMPCODE=EMPLOYEE.EMP_NO and B.EMP_NO=EMPLOYEE.EMP_NO and P_HTRX.PERIOD=B.PERIOD and P_HTRX.PAYCODE=D.Allow_Code " +
                            "AND D.Year = '" + EscapeSqlText(sYear) + "' and B.PERIOD between '" + EscapeSqlText(itemPayhistory.PeriodFrom) + "' and '" + EscapeSqlText(itemPayhistory.PeriodTo) + "' and Cycle in ('" + EscapeSqlTextList(itemPayhistory.Cycle) + "') and P_HTRX.AMT_EE<>0 ";

            // Excludes trial-run rows.
            sqlCmd += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            // The token is taken from the current HTTP session on every use, so this method needs
            // an ASP.NET request with an EPayrollToken stored in Session. SIsWageHIde picks the
            // wage-hiding mode handled below.
            string _WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            // WQUERY is a SQL condition fragment that is spliced into the mode "Q" subquery as it
            // stands.
            string _W_Query = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // Mode "Y" adds a condition that EMP_NO equals the empty string. Mode "Q" removes
            // every employee that the WQUERY fragment selects.
            if (_WQuery == "Y")
            {
                sqlCmd += " and EMPLOYEE.EMP_NO='' ";
            }

            if (_WQuery == "Q")
            {
                // The fragment follows "EMP_NO<>''" directly, so it has to begin with its own
                // connector such as "and" for the subquery to parse.
                sqlCmd += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _W_Query + ") ";
            }

            // The company condition is added only when the token's company code is neither empty
            // nor "ALL".
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sqlCmd += "and B.COMPANY='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "' ";

            // UQUERY, XQuery and QueryParamEMP are appended verbatim, so each one must be a
            // complete condition starting with its own connector. An empty value adds nothing.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
            {
                sqlCmd += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;
            }

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
            {
                sqlCmd += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            }

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
            {
                sqlCmd += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;
            }

            // The ORDER BY keeps each employee's rows together in Temp. Head-count de-duplication
            // uses the headCounted set, so it does not rely on this order.
            sqlCmd += " order by P_HTRX.EMPCODE,P_HTRX.PAYCODE";

            // Results load into the DataSet table "Temp". On failure the connection's message is
            // copied to ErrMsg, and execution continues.
            bool _blnSuccess = DbConn.OpenTable(sqlCmd, bWithTrans, "Temp");
            if (!_blnSuccess)
                ErrMsg = DbConn.ErrMsg;

            // Working table for both passes. DEPARTMENT and COST_CENTRE are filled from COSTCTR
            // allocation rows, not from P_HTRX. AMOUNT is the only non-string column.
            DataTable _dtTemplate = new DataTable();

            #region Table Column Setting
            _dtTemplate.Columns.Add("DIVISION", typeof(string));
            _dtTemplate.Columns.Add("PERIOD", typeof(string));
            _dtTemplate.Columns.Add("SECTION", typeof(string));
            _dtTemplate.Columns.Add("COMPANY", typeof(string));
            _dtTemplate.Columns.Add("DEPARTMENT", typeof(string));
            _dtTemplate.Columns.Add("COST_CENTRE", typeof(string));
            _dtTemplate.Columns.Add("OCCUPATION", typeof(string));
            _dtTemplate.Columns.Add("EMP_NO", typeof(string));
            _dtTemplate.Columns.Add("EMP_NAME", typeof(string));
            _dtTemplate.Columns.Add("PAYCODE", typeof(string));
            _dtTemplate.Columns.Add("AMOUNT", typeof(double));
            #endregion


            // _order holds the numeric prefix of the label for the current pay code, set in the
            // branches below before each row is built.
            DataRow _drNew = null;
            int _order = 0;
            // Holds "EMP_NO|PERIOD" keys that already have a head count row, so each employee and
            // period is counted once.
            HashSet<string> headCounted = new HashSet<string>();

            //Head Count
            for (int i = 0; i < DbConn.dbDataSet.Tables["Temp"].Rows.Count; i++)
            {

                DataRow drData = DbConn.dbDataSet.Tables["Temp"].Rows[i];
                string _sPaycode = drData["PAYCODE"].ToString().Trim();

                // The fifteen listed codes are skipped entirely and yield no output rows.
                if (!(_sPaycode == "VOLCPF" || _sPaycode == "HOURLY_RATE" || _sPaycode == "NPL_AMT" || _sPaycode == "ABSENT_AMT"
                             || _sPaycode == "BASICNVC" || _sPaycode == "TOTAL_ALLOWANCE" || _sPaycode == "TOTAL_DEDUCTION"
                             || _sPaycode == "LATENESS_AMT" || _sPaycode == "ANLV_YTD" || _sPaycode == "TOTAL_NPL"
                             || _sPaycode == "DAILY_RATE" || _sPaycode == "OTAMT" || _sPaycode == "BANKAMT"
                             || _sPaycode == "CASHAMT" || _sPaycode == "CHEQAMT"))
                {


                    // Skips the TOTAL* rows so they do not upset the payslip ordering.
                    if (_sPaycode.Length > 5 && _sPaycode.Substring(0, 5).ToUpper() == "TOTAL")
                    {
                        // Skips any code longer than five characters that starts with TOTAL in any
                        // letter case, such as "TOTALXYZ". A code of exactly "TOTAL" is not
                        // skipped by this check.
                        continue;
                    }
                    #region ***** COST DEPARTMENT & COST CENTRE *****
                    // Output rows are only produced when Printby is "1". Any other value leaves
                    // this pass, and the YTD pass below, adding nothing.
                    if (itemPayhistory.Printby == "1")
                    {
                        // The allocation query runs again for every kept pay row and reloads
                        // ALLOCATETEMP each time. Its rows give the DEPARTMENT, COST_CENTRE and
                        // D_PERCENT splits for that employee and period.
                        string sqlCmd3 = "select * from COSTCTR where EMPCODE='" + EscapeSqlText(drData["EMP_NO"].ToString().Trim()) + "' and PERIOD='" + EscapeSqlText(drData["PERIOD"].ToString().Trim()) + "'";
                        _blnSuccess = DbConn.OpenTable(sqlCmd3, bWithTrans, "ALLOCATETEMP");

                        // A failed allocation query returns false at once, before any output table
                        // is added to the DataSet.
                        if (!_blnSuccess) return false;

                        //skip when no record
                        if (DbConn.dbDataSet.Tables["ALLOCATETEMP"].Rows.Count == 0)
                        {
                            // An employee and period with no COSTCTR rows contributes nothing at
                            // all, not even a head count row.
                            continue;
                        }
                        // The head count is added only with the first pay item of each employee and period.
                        bool addHeadCount = headCounted.Add(drData["EMP_NO"].ToString().Trim() + "|" + drData["PERIOD"].ToString().Trim());
                        // Each allocation row gets its own copy of the output rows, with amounts
                        // multiplied by D_PERCENT/100. For example, AMT_EE 3000 split 60 and 40
                        // gives 1800 and 1200.
                        for (int j = 0; j < DbConn.dbDataSet.Tables["ALLOCATETEMP"].Rows.Count; j++)
                        {
                            DataRow drAllocate = DbConn.dbDataSet.Tables["ALLOCATETEMP"].Rows[j];

                            #region Insert Head Count
                            // On the first kept pay item, every allocation gets a head count row
                            // whose amount is its share. Splits of 60 and 40 give 0.6 and 0.4,
                            // which add up to one head when the percents total 100.
                            if (addHeadCount)
                            {
                            _drNew = _dtTemplate.NewRow();
                            _drNew["DIVISION"] = drData["DIVISION"].ToString();
                            _drNew["PERIOD"] = drData["PERIOD"].ToString();
                            _drNew["SECTION"] = drData["SECTION"].ToString();
                            _drNew["OCCUPATION"] = drData["OCCUPATION"].ToString();
                            _drNew["COMPANY"] = drData["COMPANY"].ToString();
                            _drNew["EMP_NO"] = drData["EMP_NO"].ToString();
                            _drNew["EMP_NAME"] = drData["EMP_NAME"].ToString();
                            // The "9995-" prefix places head count rows near the end of the sort,
                            // after the fixed codes and the 9000 group.
                            _drNew["PAYCODE"] = "9995-Head Count";
                            _drNew["DEPARTMENT"] = drAllocate["DEPARTMENT"].ToString();
                            _drNew["COST_CENTRE"] = drAllocate["COST_CENTRE"].ToString();
                            _drNew["AMOUNT"] = double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;
                            _dtTemplate.Rows.Add(_drNew);
                            }
                            #endregion

                            #region Insert All Allownace/Doduction
                            //Paycode
                            if (_sPaycode != "CPFEMP")
                            {
                                // Fixed prefixes order the main codes: BASIC 1000, GROSS_WAGE
                                // 3000, NETT_WAGE 5500, CPF_WAGE 6500, SDF 7000 and FWL 7500.
                                // Employee and employer CPF take 5000 and 6000. PAYCODE is a
                                // string, so the order comes from a text sort of these labels.
                                if (_sPaycode == "BASIC")
                                {
                                    _order = 1000;
                                }
                                else if (_sPaycode == "GROSS_WAGE")
                                {
                                    _order = 3000;
                                }
                                else if (_sPaycode == "NETT_WAGE")
                                {
                                    _order = 5500;
                                }
                                else if (_sPaycode == "CPF_WAGE")
                                {
                                    _order = 6500;
                                }
                                else if (_sPaycode == "SDF")
                                {
                                    _order = 7000;
                                }
                                else if (_sPaycode == "FWL")
                                {
                                    _order = 7500;
                                }
                                else
                                {
                                    //read ALLOWNCE for detailed ordering
                                    string sAllowYear = itemPayhistory.PeriodFrom.Substring(0, 4);
                                    // Looks up the code in ALLOWNCE for the PeriodFrom year to get
                                    // its IS_TAX flag and ID, which set the prefix.
                                    string sqlCmd4 = "select RTRIM(ALLOW_CODE) ALLOW_CODE, RTRIM(IS_TAX) IS_TAX, RTRIM(ID) ID from ALLOWNCE where ALLOW_CODE='" + EscapeSqlText(_sPaycode) + "' and [YEAR]='" + EscapeSqlText(sAllowYear) + "'";

                                    bool bolStatus2 = DbConn.OpenTable(sqlCmd4, bWithTrans, "ALLOWNCETEMP");
                                    // Only the first matching ALLOWNCE row is used.
                                    if (DbConn.dbDataSet.Tables["ALLOWNCETEMP"].Rows.Count > 0)
                                    {
                                        DataRow drDataTemp = DbConn.dbDataSet.Tables["ALLOWNCETEMP"].Rows[0];

                                        // With IS_TAX of 1 or more the prefix is 2000+ID, between
                                        // BASIC and GROSS_WAGE; with IS_TAX 0 it is 4000+ID. ID 15
                                        // thus gives 2015 or 4015. int.Parse throws if IS_TAX or
                                        // ID is not an integer.
                                        if (!(int.Parse(drDataTemp["IS_TAX"].ToString()) < 1))
                                        {
                                            _order = (int.Parse(drDataTemp["ID"].ToString()) + (2000));
                                        }

                                        if (int.Parse(drDataTemp["IS_TAX"].ToString()) == 0)
                                        {
                                            _order = (int.Parse(drDataTemp["ID"].ToString()) + (4000));

                                        }
                                    }

                                    else //For any Payroll Input/Costed Other Allowances/Costed Other Deductions
                                    {
                                        // Codes not found in ALLOWNCE for that year all share
                                        // prefix 9000.
                                        _order = 9000;
                                    }

                                }

                                _drNew = _dtTemplate.NewRow();
                                _drNew["DIVISION"] = drData["DIVISION"].ToString();
                                _drNew["PERIOD"] = drData["PERIOD"].ToString();
                                _drNew["SECTION"] = drData["SECTION"].ToString();
                                _drNew["OCCUPATION"] = drData["OCCUPATION"].ToString();
                                _drNew["COMPANY"] = drData["COMPANY"].ToString();
                                _drNew["EMP_NO"] = drData["EMP_NO"].ToString();
                                _drNew["EMP_NAME"] = drData["EMP_NAME"].ToString();
                                // The label is the prefix, a hyphen and the description that
                                // GetAllownceDescription returns for the code and year, e.g.
                                // "1000-" followed by the BASIC description.
                                _drNew["PAYCODE"] = _order + "-" + this.GetAllownceDescription(ref DbConn, _sPaycode, sYear);
                                _drNew["DEPARTMENT"] = drAllocate["DEPARTMENT"].ToString();
                                _drNew["COST_CENTRE"] = drAllocate["COST_CENTRE"].ToString();

                                // SDF takes the employer amount AMT_ER, while every other code
                                // here takes AMT_EE. Both are scaled by the allocation share.
                                if (_sPaycode == "SDF")
                                {
                                    _drNew["AMOUNT"] = double.Parse(drData["AMT_ER"].ToString()) * double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;
                                }
                                if (_sPaycode != "SDF")
                                {
                                    _drNew["AMOUNT"] = double.Parse(drData["AMT_EE"].ToString()) * double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;
                                }
                                _dtTemplate.Rows.Add(_drNew);

                                #region Working Day
                                // BASIC also yields a "9990-Working Day" row. Its amount is
                                // P_HTRX.FREQUENCY times the share, so FREQUENCY 22 with a 50
                                // percent allocation gives 11.
                                if (_sPaycode == "BASIC")
                                {
                                    _drNew = _dtTemplate.NewRow();
                                    _drNew["DIVISION"] = drData["DIVISION"].ToString();
                                    _drNew["PERIOD"] = drData["PERIOD"].ToString();
                                    _drNew["SECTION"] = drData["SECTION"].ToString();
                                    _drNew["OCCUPATION"] = drData["OCCUPATION"].ToString();
                                    _drNew["COMPANY"] = drData["COMPANY"].ToString();
                                    _drNew["EMP_NO"] = drData["EMP_NO"].ToString();
                                    _drNew["EMP_NAME"] = drData["EMP_NAME"].ToString();
                                    _drNew["PAYCODE"] = "9990-Working Day";
                                    _drNew["DEPARTMENT"] = drAllocate["DEPARTMENT"].ToString();
                                    _drNew["COST_CENTRE"] = drAllocate["COST_CENTRE"].ToString();
                                    _drNew["AMOUNT"] = double.Parse(drData["FREQUENCY"].ToString()) * double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;
                                    _dtTemplate.Rows.Add(_drNew);
                                }
                                #endregion
                            }
                            #endregion

                            #region *** CPF/JHT Employee Employer ***
                            // CPFEMP yields two rows: the employee part from AMT_EE under prefix
                            // 5000 and the employer part from AMT_ER under prefix 6000. The label
                            // text says JHT when EPayrollSession.Country is "INDONESIA" and CPF
                            // otherwise.
                            if (_sPaycode == "CPFEMP")
                            {
                                _drNew = _dtTemplate.NewRow();
                                _drNew["DIVISION"] = drData["DIVISION"].ToString();
                                _drNew["PERIOD"] = drData["PERIOD"].ToString();
                                _drNew["SECTION"] = drData["SECTION"].ToString();
                                _drNew["OCCUPATION"] = drData["OCCUPATION"].ToString();
                                _drNew["COMPANY"] = drData["COMPANY"].ToString();
                                _drNew["EMP_NO"] = drData["EMP_NO"].ToString();
                                _drNew["EMP_NAME"] = drData["EMP_NAME"].ToString();
                                _drNew["PAYCODE"] = Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "INDONESIA" ? "5000-Employee JHT" : "5000-Employee CPF";
                                _drNew["DEPARTMENT"] = drAllocate["DEPARTMENT"].ToString();
                                _drNew["COST_CENTRE"] = drAllocate["COST_CENTRE"].ToString();
                                _drNew["AMOUNT"] = double.Parse(drData["AMT_EE"].ToString()) * double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;
                                _dtTemplate.Rows.Add(_drNew);

                                _drNew = _dtTemplate.NewRow();
                                _drNew["DIVISION"] = drData["DIVISION"].ToString();
                                _drNew["PERIOD"] = drData["PERIOD"].ToString();
                                _drNew["SECTION"] = drData["SECTION"].ToString();
                                _drNew["OCCUPATION"] = drData["OCCUPATION"].ToString();
                                _drNew["COMPANY"] = drData["COMPANY"].ToString();
                                _drNew["EMP_NO"] = drData["EMP_NO"].ToString();
                                _drNew["EMP_NAME"] = drData["EMP_NAME"].ToString();
                                _drNew["PAYCODE"] = Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "INDONESIA" ? "6000-Employer JHT" : "6000-Employer CPF";
                                _drNew["DEPARTMENT"] = drAllocate["DEPARTMENT"].ToString();
                                _drNew["COST_CENTRE"] = drAllocate["COST_CENTRE"].ToString();
                                _drNew["AMOUNT"] = double.Parse(drData["AMT_ER"].ToString()) * double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;
                                _dtTemplate.Rows.Add(_drNew);
                            }
                            #endregion
                        }
                    }

                    #endregion
                }
            }

            //YTD
            string sqlCmd2 = "select RTRIM(B.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, RTRIM(B.DIVISION) DIVISION, RTRIM(B.PERIOD) PERIOD, RTRIM(B.SECTION) SECTION, RTRIM(B.COMPANY) COMPANY, RTRIM(B.DEPARTMENT) DEPARTMENT, RTRIM(B.COST_CENTRE) COST_CENTRE, RTRIM(B.OCCUPATION) OCCUPATION, RTRIM(CPFOWWAGE) CPFOWWAGE, RTRIM(CPFAWWAGE) CPFAWWAGE, RTRIM(ACTUAL_AW_PAID) ACTUAL_AW_PAID " +
                               "from YTDEMPL A,EMPSERV B left outer join EMPLOYEE on B.EMP_NO=EMPLOYEE.EMP_NO " +
                               "where A.EMP_CODE = B.EMP_NO and A.PERIOD = B.PERIOD and A.PERIOD between '" + EscapeSqlText(itemPayhistory.PeriodFrom) + "' and '" + EscapeSqlText(itemPayhistory.PeriodTo) + "' ";


            // The YTD query reads CPFOWWAGE, CPFAWWAGE and ACTUAL_AW_PAID for each employee and
            // period in range, with no Cycle or trial-run condition. The session filters from the
            // main query are appended the same way here, so both passes cover the same employees.
            if (_WQuery == "Y")
            {
                sqlCmd2 += " and EMPLOYEE.EMP_NO='' ";
            }

            if (_WQuery == "Q")
            {
                sqlCmd2 += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + _W_Query + ") ";
            }

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                sqlCmd2 += "and B.COMPANY='" + ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "' ";

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
            {
                sqlCmd2 += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).UQUERY;

            }
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
            {
                sqlCmd2 += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

            }

            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
            {
                sqlCmd2 += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;
            }


            // YTD rows load into "YTDTEMP", and only a non-empty result is walked.
            bool bolStatus = DbConn.OpenTable(sqlCmd2, bWithTrans, "YTDTEMP");
            if (DbConn.dbDataSet.Tables["YTDTEMP"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["YTDTEMP"].Rows.Count; i++)
                {
                    DataRow drData = DbConn.dbDataSet.Tables["YTDTEMP"].Rows[i];


                    #region ***** COST DEPARTMENT & COST CENTRE *****
                    //for costing...

                    if (itemPayhistory.Printby == "1")
                    {

                        // The allocation is reread for each YTD row into a separate table,
                        // ALLOCATETEMP2, so it does not overwrite the one used above.
                        string sqlCmd3 = "select * from COSTCTR where EMPCODE='" + EscapeSqlText(drData["EMP_NO"].ToString().Trim()) + "' and PERIOD='" + EscapeSqlText(drData["PERIOD"].ToString().Trim()) + "'";
                        _blnSuccess = DbConn.OpenTable(sqlCmd3, bWithTrans, "ALLOCATETEMP2");

                        // As in the first pass, a failed allocation query returns false with no
                        // output table added.
                        if (!_blnSuccess) return false;

                        //skip if no record
                        if (DbConn.dbDataSet.Tables["ALLOCATETEMP2"].Rows.Count == 0)
                        {
                            continue;
                        }
                        for (int j = 0; j < DbConn.dbDataSet.Tables["ALLOCATETEMP2"].Rows.Count; j++)
                        {
                            DataRow drAllocate = DbConn.dbDataSet.Tables["ALLOCATETEMP2"].Rows[j];

                            #region CPF Normal
                            // Looks for an existing ordinary wage row for this employee,
                            // department and cost centre. Quotes are doubled for the DataTable
                            // filter syntax. PERIOD is not in the filter, so later periods add
                            // into the first row found: 2000 in each of two periods at 100 percent
                            // ends as one row of 4000.
                            string filter = "EMP_NO='" + drData["EMP_NO"].ToString().Trim() + "'  and PAYCODE='8000-CPF Ordinary Wage' "
                            + " and DEPARTMENT='" + drAllocate["DEPARTMENT"].ToString().Trim().Replace("'", "''") + "' "
                            + " and COST_CENTRE='" + drAllocate["COST_CENTRE"].ToString().Trim().Replace("'", "''") + "'";

                            DataRow[] rows = _dtTemplate.Select(filter);
                            // Only the first match is updated, by adding this period's scaled wage
                            // to its AMOUNT.
                            if (rows.Length >= 1)
                            {
                                DataRow _Newrows = rows[0];
                                _Newrows["AMOUNT"] = double.Parse(_Newrows["AMOUNT"].ToString()) + double.Parse(drData["CPFOWWAGE"].ToString()) * double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;
                            }
                            else
                            {
                                // A new row is only created for a nonzero wage, so zero wages
                                // leave no empty rows.
                                if (!(double.Parse(drData["CPFOWWAGE"].ToString()) == 0))
                                {
                                    _drNew = _dtTemplate.NewRow();
                                    _drNew["DIVISION"] = drData["DIVISION"].ToString();
                                    _drNew["PERIOD"] = drData["PERIOD"].ToString();
                                    _drNew["SECTION"] = drData["SECTION"].ToString();
                                    _drNew["OCCUPATION"] = drData["OCCUPATION"].ToString();
                                    _drNew["COMPANY"] = drData["COMPANY"].ToString();
                                    _drNew["DEPARTMENT"] = drAllocate["DEPARTMENT"].ToString();
                                    _drNew["COST_CENTRE"] = drAllocate["COST_CENTRE"].ToString();
                                    _drNew["EMP_NO"] = drData["EMP_NO"].ToString();
                                    _drNew["EMP_NAME"] = drData["EMP_NAME"].ToString();
                                    _drNew["PAYCODE"] = "8000-CPF Ordinary Wage";
                                    _drNew["AMOUNT"] = double.Parse(drData["CPFOWWAGE"].ToString()) * double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;
                                    _dtTemplate.Rows.Add(_drNew);
                                }
                            }
                            #endregion

                            #region CPF Additional
                            // The same merge-or-create step applies to CPFAWWAGE under the label
                            // "8500-CPF Additional Wage".
                            rows = _dtTemplate.Select("EMP_NO='" + drData["EMP_NO"].ToString() + "'  and PAYCODE='8500-CPF Additional Wage' "
                                + " and DEPARTMENT='" + drAllocate["DEPARTMENT"].ToString().Replace("'", "''") + "' "
                             + " and COST_CENTRE='" + drAllocate["COST_CENTRE"].ToString().Replace("'", "''") + "'");
                            if (rows.Length >= 1)
                            {
                                DataRow _Newrows = rows[0];
                                _Newrows["AMOUNT"] = double.Parse(_Newrows["AMOUNT"].ToString()) + double.Parse(drData["CPFAWWAGE"].ToString()) * double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;

                            }
                            else
                            {
                                if (!(double.Parse(drData["CPFAWWAGE"].ToString()) == 0))
                                {
                                    _drNew = _dtTemplate.NewRow();
                                    _drNew["DIVISION"] = drData["DIVISION"].ToString();
                                    _drNew["PERIOD"] = drData["PERIOD"].ToString();
                                    _drNew["SECTION"] = drData["SECTION"].ToString();
                                    _drNew["OCCUPATION"] = drData["OCCUPATION"].ToString();
                                    _drNew["COMPANY"] = drData["COMPANY"].ToString();
                                    _drNew["DEPARTMENT"] = drAllocate["DEPARTMENT"].ToString();
                                    _drNew["COST_CENTRE"] = drAllocate["COST_CENTRE"].ToString();
                                    _drNew["EMP_NO"] = drData["EMP_NO"].ToString();
                                    _drNew["EMP_NAME"] = drData["EMP_NAME"].ToString();
                                    _drNew["PAYCODE"] = "8500-CPF Additional Wage";
                                    _drNew["AMOUNT"] = double.Parse(drData["CPFAWWAGE"].ToString()) * double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;
                                    _dtTemplate.Rows.Add(_drNew);
                                }
                            }
                            #endregion

                            #region Additional Earned
                            // The same merge-or-create step applies to ACTUAL_AW_PAID under
                            // "9000-Additional Earned Wage". Its label text differs from the 9000
                            // rows for unlisted allowance codes, so the filter does not merge the
                            // two.
                            rows = _dtTemplate.Select("EMP_NO='" + drData["EMP_NO"].ToString() + "'  and PAYCODE='9000-Additional Earned Wage'"
                                + "  and DEPARTMENT='" + drAllocate["DEPARTMENT"].ToString().ToString().Replace("'", "''") + "'"
                             + "  and COST_CENTRE='" + drAllocate["COST_CENTRE"].ToString().Replace("'", "''") + "'");
                            if (rows.Length >= 1)
                            {
                                DataRow _Newrows = rows[0];
                                _Newrows["AMOUNT"] = double.Parse(_Newrows["AMOUNT"].ToString()) + double.Parse(drData["ACTUAL_AW_PAID"].ToString()) * double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;

                            }
                            else
                            {
                                if (!(double.Parse(drData["ACTUAL_AW_PAID"].ToString()) == 0))
                                {
                                    _drNew = _dtTemplate.NewRow();
                                    _drNew["DIVISION"] = drData["DIVISION"].ToString();
                                    _drNew["PERIOD"] = drData["PERIOD"].ToString();
                                    _drNew["SECTION"] = drData["SECTION"].ToString();
                                    _drNew["OCCUPATION"] = drData["OCCUPATION"].ToString();
                                    _drNew["COMPANY"] = drData["COMPANY"].ToString();
                                    _drNew["DEPARTMENT"] = drAllocate["DEPARTMENT"].ToString();
                                    _drNew["COST_CENTRE"] = drAllocate["COST_CENTRE"].ToString();
                                    _drNew["EMP_NO"] = drData["EMP_NO"].ToString();
                                    _drNew["EMP_NAME"] = drData["EMP_NAME"].ToString();
                                    _drNew["PAYCODE"] = "9000-Additional Earned Wage";
                                    _drNew["AMOUNT"] = double.Parse(drData["ACTUAL_AW_PAID"].ToString()) * double.Parse(drAllocate["D_PERCENT"].ToString()) / 100;
                                    _dtTemplate.Rows.Add(_drNew);

                                }
                            }
                            #endregion
                        }
                    }
                    #endregion

                }
            }

            // Clone copies only the column schema, so dtNew starts empty under the caller's table
            // name.
            DataTable dtNew = _dtTemplate.Clone();

            // DataSet.Tables.Add throws DuplicateNameException if sTableName is already in
            // DbConn.dbDataSet, so the name must be new to that DataSet.
            dtNew.TableName = sTableName;
            dtNew.Clear();

            //Add into tables collection Table2
            DbConn.dbDataSet.Tables.Add(dtNew);

            // An empty filter selects every row, and the "PAYCODE" sort orders them by label text.
            // ImportRow then copies each row into the output in that order.
            DataRow[] dRows = _dtTemplate.Select("", "PAYCODE");
            foreach (DataRow dr in dRows)
                dtNew.ImportRow(dr);

            // The result is the last stored status: that of the main query, or of the last
            // allocation query when Printby is "1" and allocations were read.
            return _blnSuccess;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. A null value becomes an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on the separator ',' and escapes each item, then joins them back. The separators
        /// survive while quotes inside items are doubled: A','B'C becomes A','B''C.
        /// </summary>
        private static string EscapeSqlTextList(string value)
        {
            if (value == null)
                return string.Empty;
            return string.Join("','", value.Split(new[] { "','" }, StringSplitOptions.None).Select(v => EscapeSqlText(v)));
        }


    }
}
