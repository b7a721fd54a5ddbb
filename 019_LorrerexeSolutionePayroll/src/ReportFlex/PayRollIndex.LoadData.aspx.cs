/*
 * Builds the DataSet behind a payroll report. Page filters and session values go into a
 * PayrollProfileItem, the payroll adapter prepares the period's data, and employee, transaction,
 * total and stored-procedure tables are then loaded into the shared DbConn.dbDataSet. Two
 * parameter dictionaries are filled side by side: one is kept in session as Param3, and the other
 * is passed to the stored procedures and gains or loses keys as each grouping branch runs. Whether
 * the two group-by selections are empty picks one of four exclusive branches. Employees without
 * transactions are removed, the employee table is re-sorted, and the data set is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using System.Configuration;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayRollIndex : EPayrollBasePage
    {
        /// <summary>
        /// Returns DbConn.dbDataSet once every table for the chosen grouping has been loaded. Any
        /// adapter load or stored procedure that returns false stops the method with an Exception
        /// carrying DbConn.ErrMsg, so a partly filled data set is never returned normally.
        /// </summary>
        private DataSet LoadData(bool isNewMethod)
        {
            // when app.config temp_table_copymethodnew = 1 then only trigger to use new Process
            bool isNewMethod1 = false;

            // Only the exact text "1" turns the flag on; a missing key gives null and the flag
            // stays false. The flag is passed to PreparePayrollData below.
            string retVal = ConfigurationManager.AppSettings["temp_table_copymethodnew"];
            if (retVal == "1")
                isNewMethod1 = true;

            // The connection is opened, and its timeout set, before PreparePayrollData and every
            // load below, all of which use this same DbConn.
            OpenDB();
            DbConn.Timeout = 0;
            PayrollProfileItem p = new PayrollProfileItem();
            p.EmpNoFrom = strEmpNoFrom;
            p.EmpNoTo = strEmpNoTo;
            // If the session holds no employee list, the profile keeps whatever EmployeeList
            // PayrollProfileItem starts with.
            p.EmployeeList = Session["PayrollEmployeeList"] != null ? (List<ListItem>)Session["PayrollEmployeeList"] : p.EmployeeList;
            // Both session values must be present, or ToString throws a NullReferenceException.
            // They are later pasted directly inside SQL "IN (...)" clauses, so they must already
            // be lists written for that, and an empty string means no filter.
            p.DepFromTo = Session["FROMTODEP"].ToString();
            p.CstFromTo = Session["FROMTOCST"].ToString();
            p.Period = strPeriod;
            p.Cycle = strCycle;
            p.GB1 = strGroupBy1;
            p.GB2 = strGroupBy2;
            p.Country = EPayrollSession.Country;
            p.isNonPayrollItem = chkIncludeNonPayroll.Checked ? "1" : "0";

            p.ReportType = ddlReportType.SelectedValue;
            p.ReportFormat = ddlReportFormat.SelectedValue;
            // When only the second grouping is chosen, the profile's GB1 and GB2 are swapped so
            // GB1 holds the non-empty one. For example, strGroupBy1 "" and strGroupBy2
            // "DEPARTMENT" give p.GB1 "DEPARTMENT" and p.GB2 "". The strGroupBy fields themselves
            // are not swapped, so the branch choice further down still sees the original values.
            if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                p.GB1 = strGroupBy2;
                p.GB2 = strGroupBy1;
            }

            // The EmployeeIn list feeds the Singapore/Indonesia stored-procedure parameter and the
            // exclude-zero-staff SQL below.
            p.EmployeeIn = GetEmployeeInQuery(p.Period, p.EmpNoFrom, p.EmpNoTo);

            // Runs before any table is loaded, using the period, GetCycle_New(), the session user
            // id and the config flag read above.
            adpPayRoll.PreparePayrollData(ref DbConn, p.Period, GetCycle_New(), EPayrollSession.sUserId, isNewMethod1);

            // This dictionary is stored in session as Param3. Its Cycle comes from
            // Session["strCompanyCycle"], trimmed, which differs from the one in parameters3.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            //Begin To fix duplicate dataset name mapping error  
            parameters.Add("FromEmployee", strEmpNoFrom);
            parameters.Add("ToEmployee", strEmpNoTo);
            // EmployeeIn is added only for these two countries. Dictionary.Add throws on a
            // duplicate key, so each key may be added only once per dictionary.
            if(EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    parameters.Add("EmployeeIn", p.EmployeeIn.Trim());
            
            parameters.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            parameters.Add("FROMTOCST", Session["FROMTOCST"].ToString());
            parameters.Add("Period", strPeriod);
            parameters.Add("Cycle", Session["strCompanyCycle"].ToString().Trim());
            parameters.Add("@HideWage", ReportEngine.HideWage());
            parameters.Add("@XQuery", ReportEngine.XQuery());
            // Maps both spellings of the EMPLOYEE company column to EMPSERV.COMPANY. The
            // exclude-zero SQL further down maps them to P.COMPANY instead.
            parameters.Add("@UQuery", ReportEngine.UQuery(new Dictionary<string, string>()
            { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } }));
            parameters.Add("@IsEncrypt", EPayrollSession.IsEncrypt); //SSP-4668
            // The dictionary is stored by reference. The UserId and MultiCurrency entries added
            // further down therefore also end up in the session copy.
            Session["Param3"] = parameters;
            //End To fix duplicate dataset name mapping error  


            
            Dictionary<string, object> parameters3 = new Dictionary<string, object>();
            // This second dictionary is the one passed to the stored procedures. Branches add and
            // remove keys on it, so its contents at each call depend on which statements ran
            // before.
            parameters3.Add("FromEmployee", strEmpNoFrom);
            parameters3.Add("ToEmployee", strEmpNoTo);
            if(EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                    parameters3.Add("EmployeeIn", p.EmployeeIn.Trim());

            parameters3.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            parameters3.Add("FROMTOCST", Session["FROMTOCST"].ToString());
            parameters3.Add("Period", strPeriod);
            // Single quotes are stripped from the cycle. For example, 'A','B' becomes A,B.
            parameters3.Add("Cycle", strCycle.Replace("'", ""));
            parameters3.Add("@HideWage", ReportEngine.HideWage());
            parameters3.Add("@XQuery", ReportEngine.XQuery());
            parameters3.Add("@UQuery", ReportEngine.UQuery(new Dictionary<string, string>() 
            { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } }));
            parameters3.Add("@IsEncrypt", EPayrollSession.IsEncrypt); //SSP-4668
            string tempExcludeZeroStaff = string.Empty;
            string strGB1; string strGB2;

            // Only when the session flag is "1" is SQL text built here. Otherwise
            // tempExcludeZeroStaff stays empty when it is handed to the employee and transaction
            // loaders.
            if (Session["ExcludeZeroStaff"].ToString() == "1")
            {
                string issalary = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                string wquery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                #region VAR
                // The inner query takes distinct employee/paycode amounts for the period from
                // P_HTRX. It joins allowances on the first four characters of Period, so Period
                // must be at least four characters long or Substring throws. The amount columns
                // are wrapped by Query.Decrypt according to the IsEncrypt setting, and quotes
                // inside Period are doubled. The subqueries are left open so the conditions
                // appended below land in the inner WHERE clause.
                tempExcludeZeroStaff = "    SELECT DISTINCT EMPCODE FROM\r\n    (\r\n       SELECT EMPCODE, CASE WHEN PAYCODE = 'SDF' THEN ISNULL(SUM(ABS(AMT_ER)), 0) ELSE ISNULL(SUM(ABS(AMT_EE)), 0) END AS PAY_AMT \r\n       FROM\r\n       (\r\n           SELECT DISTINCT P.EMPCODE, P.PAYCODE , " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE, " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER  \r\n           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + p.Period.Substring(0, 4).Replace("'", "''") + "'\r\n           WHERE EMPLOYEE.EMP_NO=P.EMPCODE\r\n           AND P.PERIOD='" + p.Period.Replace("'", "''") + "'\r\n           AND (P.PAYCODE IN ('BASIC', 'GROSS_WAGE', 'NETT_WAGE', 'SDF', 'FWL') OR (P.TRANSTYPE = 'ALLOW' AND P.PAYCODE NOT LIKE ('%BONU%') AND " + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + " <> 0)) \r\n           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')\r\n           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";
                // Under the adapter's new method, only rows tagged with the current user id are
                // considered. A null user id becomes an empty string.
                if (adpPayRoll.IsNewMethod)
                    tempExcludeZeroStaff = tempExcludeZeroStaff + "    AND P.USERID='" + (EPayrollSession.sUserId ?? "").Replace("'", "''") + "'\r\n ";
                // A SIsWageHIde of "Y" appends an EMP_NO='' condition. "Q" appends an exclusion of
                // the employees matched by the token's WQUERY fragment. Any other value adds
                // nothing.
                if (issalary == "Y")
                    tempExcludeZeroStaff += "           AND EMPLOYEE.EMP_NO=''\r\n";
                if (issalary == "Q")
                    tempExcludeZeroStaff += "           AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ")\r\n";
                //SECT-7215
                if (!string.IsNullOrEmpty(p.EmpNoFrom))
                {
                    // The EmployeeIn list is applied only when a starting employee number was
                    // given.
                    tempExcludeZeroStaff = tempExcludeZeroStaff + "AND P.EMPCODE IN ("+p.EmployeeIn+") ";
                }
                // The department and cost-centre lists are appended only when non-empty, using the
                // same IN-list text as the profile.
                if (p.DepFromTo != "")
                    tempExcludeZeroStaff += "           AND EMPLOYEE.DEPARTMENT_CODE IN (" + p.DepFromTo + ")";
                if (p.CstFromTo != "")
                    tempExcludeZeroStaff += "           AND EMPLOYEE.COST_CENTRE_CODE IN (" + p.CstFromTo + ")";
                // p.Cycle is wrapped in one pair of single quotes inside the IN clause.
                tempExcludeZeroStaff += "and P.CYCLE in ('" + p.Cycle + "') ";
                tempExcludeZeroStaff += ReportEngine.UQuery(new Dictionary<string, string>()
                { { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P.COMPANY" } });
                // The token's XQuery fragment is appended only when it is not empty, and it still
                // sits inside the inner WHERE.
                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                    tempExcludeZeroStaff += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
                // Closes both subqueries. PAY_AMT sums absolute employer amounts for SDF and
                // absolute employee amounts for other paycodes, and HAVING keeps employees whose
                // total is 0. For example, an employee with BASIC 0 and GROSS_WAGE 0 is listed,
                // while one with BASIC 1000 is not.
                tempExcludeZeroStaff += "        )A\r\n       GROUP BY EMPCODE, PAYCODE \r\n    )Result GROUP BY EMPCODE HAVING SUM(PAY_AMT) = 0 \r\n";
                #endregion VAR
            }
            // Turns the first grouping name into the short code passed as CodeType; a name not
            // listed leaves it empty. COSTCENTER also rewrites strGroupBy1 to COST_CENTRE, so the
            // GB1 parameter later becomes "EMPSERV.COST_CENTRE" with code "CST".
            strGB1 = string.Empty;

            if (strGroupBy1 != String.Empty)
            {
                switch (strGroupBy1.Trim())
                {
                    case "DEPARTMENT":
                        strGB1 = "DEP";
                        break;
                    case "CATEGORY":
                        strGB1 = "CAT";
                        break;
                    case "COSTCENTER":
                        strGroupBy1 = "COST_CENTRE";
                        strGB1 = "CST";
                        break;
                    case "SECTION":
                        strGB1 = "SEC";
                        break;
                    case "DIVISION":
                        strGB1 = "DIV";
                        break;
                    case "OCCUPATION":
                        strGB1 = "OCU";
                        break;
                    case "COMPANY":
                        strGB1 = "COM";
                        break;
                }
            }

            // Same mapping for the second grouping, including the COSTCENTER rewrite of
            // strGroupBy2.
            strGB2 = string.Empty;

            if (strGroupBy2 != String.Empty)
            {
                switch (strGroupBy2.Trim())
                {
                    case "DEPARTMENT":
                        strGB2 = "DEP";
                        break;
                    case "CATEGORY":
                        strGB2 = "CAT";
                        break;
                    case "COSTCENTER":
                        strGroupBy2 = "COST_CENTRE";
                        strGB2 = "CST";
                        break;
                    case "SECTION":
                        strGB2 = "SEC";
                        break;
                    case "DIVISION":
                        strGB2 = "DIV";
                        break;
                    case "OCCUPATION":
                        strGB2 = "OCU";
                        break;
                    case "COMPANY":
                        strGB2 = "COM";
                        break;
                }
            }

            // UserId goes into both dictionaries only under the adapter's new method.
            if (adpPayRoll.IsNewMethod)
            {
                parameters3.Add("UserId", EPayrollSession.sUserId);
                parameters.Add("UserId", EPayrollSession.sUserId);
            }

            // With the landscape setting "1" and multi-currency on, the selected currency type is
            // passed. Otherwise the boolean is passed as "TRUE" or "FALSE", for example false
            // becomes "FALSE".
            if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency)
            {
                parameters3.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                parameters.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
            }
            else
            {
                parameters3.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                parameters.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
            }
            // EMPTABLE is loaded first, with the exclude-zero SQL, because every branch below
            // prunes it against TRXTABLE.
            if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, p, "EMPTABLE", tempExcludeZeroStaff)) throw new Exception(DbConn.ErrMsg);
            #region For No Group By
            // The four region conditions are exclusive and together cover every case, so exactly
            // one branch runs. This one handles no grouping.
            if (strGroupBy1 == "" && strGroupBy2 == "")
            {
                // Fills TRXTABLE, SUMTABLE, ADTABLE, COMTOTAL and ADTOTAL in one call.
                if (!adpPayRoll.OpenTrxTableByFilter(ref DbConn, false, p, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", tempExcludeZeroStaff)) throw new Exception(DbConn.ErrMsg);

                // Each employee with no TRXTABLE row is marked deleted. The employee number is
                // trimmed and its quotes doubled so the Select filter stays valid.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] drs = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (drs.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                // Commits the deletions so the marked rows leave EMPTABLE before it is sorted and
                // copied at the end.
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                // Outside Malaysia the zero-pay flag is added as "True" or "False" from
                // bool.ToString, only for the cash-type calls, and removed after CASHTYPE1.
                if (EPayrollSession.Country != "MALAYSIA") parameters3.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());
                // The same procedure fills CASHTYPE here and CASHTYPE1 a few lines down.
                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable", "CASHTYPE", parameters3)) throw new Exception(DbConn.ErrMsg);
                //SSP-1783 START
                if (EPayrollSession.Customize_Company.ToUpper() == "YKGW")
                {
                    // For this customised company code, CASHTYPE gains NonPayItem and Amount3
                    // columns. When non-payroll items are included, ADTOTAL rows with a non-empty
                    // NonPayItem are copied by position. For example, with 2 CASHTYPE rows and 3
                    // filtered rows, rows 0 and 1 are filled and a third row is appended with its
                    // other columns null.
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("NonPayItem", System.Type.GetType("System.String"));
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("Amount3", System.Type.GetType("System.Decimal"));
                    int i = 0;
                    if (chkIncludeNonPayroll.Checked)
                    {
                        DataView dv = DbConn.dbDataSet.Tables["ADTOTAL"].DefaultView;
                        // Setting RowFilter on DefaultView leaves the filter on ADTOTAL's default
                        // view after this method returns.
                        dv.RowFilter = "NonPayItem <>'' ";
                        DataTable tbl = dv.ToTable();
                        foreach (DataRow dr in tbl.Rows)
                        {
                            if (DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Count > i)
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].Rows[i];
                                if (row != null)
                                {
                                    row["NonPayItem"] = dr["NonPayItem"];
                                    row["Amount3"] = dr["Amount3"];
                                }
                            }
                            else
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].NewRow();
                                row["NonPayItem"] = dr["NonPayItem"];
                                row["Amount3"] = dr["Amount3"];
                                DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Add(row);
                            }
                            i++;
                        }
                    }
                }
                //SSP-1783 END

                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable", "CASHTYPE1", parameters3)) throw new Exception(DbConn.ErrMsg);
                if (EPayrollSession.Country != "MALAYSIA") parameters3.Remove("@IsZeroPayStaff");
                // EMPCOUNT1 and EMPCOUNT are loaded by the same call with the same profile;
                // neither uses parameters3.
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, p, "EMPCOUNT1")) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, p, "EMPCOUNT")) throw new Exception(DbConn.ErrMsg);
            }
            #endregion

            #region For Groupby1
            if (strGroupBy1 != "" && strGroupBy2 == "")
            {
                // First grouping only. The GB1 loader groups by p.GB1.
                if (!adpPayRoll.OpenTrxTableByGB1(ref DbConn, false, p, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", tempExcludeZeroStaff)) throw new Exception(DbConn.ErrMsg);

                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] drs = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (drs.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                // Same zero-pay flag and cash-type load as the no-grouping branch.
                if (EPayrollSession.Country != "MALAYSIA") parameters3.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());
                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable", "CASHTYPE", parameters3)) throw new Exception(DbConn.ErrMsg);

                //SSP-1783 START
                if (EPayrollSession.Customize_Company.ToUpper() == "YKGW")
                {
                    // Same positional copy of non-payroll items into CASHTYPE as in the
                    // no-grouping branch.
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("NonPayItem", System.Type.GetType("System.String"));
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("Amount3", System.Type.GetType("System.Decimal"));
                    int i = 0;
                    if (chkIncludeNonPayroll.Checked)
                    {
                        DataView dv = DbConn.dbDataSet.Tables["ADTOTAL"].DefaultView;
                        dv.RowFilter = "NonPayItem <>'' ";
                        DataTable tbl = dv.ToTable();
                        foreach (DataRow dr in tbl.Rows)
                        {
                            if (DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Count > i)
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].Rows[i];
                                if (row != null)
                                {
                                    row["NonPayItem"] = dr["NonPayItem"];
                                    row["Amount3"] = dr["Amount3"];
                                }
                            }
                            else
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].NewRow();
                                row["NonPayItem"] = dr["NonPayItem"];
                                row["Amount3"] = dr["Amount3"];
                                DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Add(row);
                            }
                            i++;
                        }
                    }
                }
                //SSP-1783 END

                parameters3.Add("GB1", "EMPSERV." + strGroupBy1.Replace("COSTCENTER", "COST_CENTRE"));
                // GB1 is the EMPSERV column name built from strGroupBy1, and CodeType1 is the
                // short code mapped earlier.
                parameters3.Add("CodeType1", strGB1);
                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable_GB1", "PAYTABLE", parameters3)) throw new Exception(DbConn.ErrMsg);
                // Only this branch drops MultiCurrency from parameters3, after the GB1 procedure
                // has run.
                parameters3.Remove("MultiCurrency");
                if (EPayrollSession.Country != "MALAYSIA") parameters3.Remove("@IsZeroPayStaff");
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, p, "EMPCOUNT")) throw new Exception(DbConn.ErrMsg);
                // Loads the overall count and the count by the first grouping.
                if (!adpPayRoll.OpenEmpCountbyGB1(ref DbConn, false, p, "EMPCOUNTGB1")) throw new Exception(DbConn.ErrMsg);
            }
            #endregion

            #region For Groupby2
            // Second grouping only. Because p.GB1 was swapped to the second grouping, the GB1
            // loader and GB1 procedure are used, with strGB2 passed as CodeType1.
            if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                if (!adpPayRoll.OpenTrxTableByGB1(ref DbConn, false, p, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", tempExcludeZeroStaff)) throw new Exception(DbConn.ErrMsg);

                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] drs = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (drs.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();


                if (EPayrollSession.Country != "MALAYSIA") parameters3.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());
                // Same zero-pay flag and cash-type load as the earlier branches.
                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable", "CASHTYPE", parameters3)) throw new Exception(DbConn.ErrMsg);

                //SSP-1783 START
                if (EPayrollSession.Customize_Company.ToUpper() == "YKGW")
                {
                    // Same positional copy of non-payroll items into CASHTYPE as in the
                    // no-grouping branch.
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("NonPayItem", System.Type.GetType("System.String"));
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("Amount3", System.Type.GetType("System.Decimal"));
                    int i = 0;
                    if (chkIncludeNonPayroll.Checked)
                    {
                        DataView dv = DbConn.dbDataSet.Tables["ADTOTAL"].DefaultView;
                        dv.RowFilter = "NonPayItem <>'' ";
                        DataTable tbl = dv.ToTable();
                        foreach (DataRow dr in tbl.Rows)
                        {
                            if (DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Count > i)
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].Rows[i];
                                if (row != null)
                                {
                                    row["NonPayItem"] = dr["NonPayItem"];
                                    row["Amount3"] = dr["Amount3"];
                                }
                            }
                            else
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].NewRow();
                                row["NonPayItem"] = dr["NonPayItem"];
                                row["Amount3"] = dr["Amount3"];
                                DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Add(row);
                            }
                            i++;
                        }
                    }
                }
                //SSP-1783 END


                parameters3.Add("GB1", "EMPSERV." + strGroupBy2.Replace("COSTCENTER", "COST_CENTRE"));
                // strGroupBy2's column and code go under the GB1 and CodeType1 keys, because the
                // GB1 procedure reads those.
                parameters3.Add("CodeType1", strGB2);
                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable_GB1", "PAYTABLE", parameters3)) throw new Exception(DbConn.ErrMsg);
                if (EPayrollSession.Country != "MALAYSIA") parameters3.Remove("@IsZeroPayStaff");
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, p, "EMPCOUNT")) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenEmpCountbyGB1(ref DbConn, false, p, "EMPCOUNTGB1")) throw new Exception(DbConn.ErrMsg);
            }
            #endregion

            #region For Groupby1 & Groupby2
            if (strGroupBy1 != "" && strGroupBy2 != "")
            {
                // Both groupings. The GB2 loader uses p.GB1 and p.GB2 in their original order,
                // since no swap happened.
                if (!adpPayRoll.OpenTrxTableByGB2(ref DbConn, false, p, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", tempExcludeZeroStaff)) throw new Exception(DbConn.ErrMsg);

                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] drs = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (drs.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                
                // Here the zero-pay flag is sent as "T" or "F" rather than "True" or "False".
                if (EPayrollSession.Country != "MALAYSIA") parameters3.Add("@IsZeroPayStaff", chkExcludeZero.Checked ? "T" : "F");
                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable", "CASHTYPE", parameters3)) throw new Exception(DbConn.ErrMsg);

                //SSP-1783 START
                if (EPayrollSession.Customize_Company.ToUpper() == "YKGW")
                {
                    // Same positional copy of non-payroll items into CASHTYPE as in the
                    // no-grouping branch.
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("NonPayItem", System.Type.GetType("System.String"));
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("Amount3", System.Type.GetType("System.Decimal"));
                    int i = 0;
                    if (chkIncludeNonPayroll.Checked)
                    {
                        DataView dv = DbConn.dbDataSet.Tables["ADTOTAL"].DefaultView;
                        dv.RowFilter = "NonPayItem <>'' ";
                        DataTable tbl = dv.ToTable();
                        foreach (DataRow dr in tbl.Rows)
                        {
                            if (DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Count > i)
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].Rows[i];
                                if (row != null)
                                {
                                    row["NonPayItem"] = dr["NonPayItem"];
                                    row["Amount3"] = dr["Amount3"];
                                }
                            }
                            else
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].NewRow();
                                row["NonPayItem"] = dr["NonPayItem"];
                                row["Amount3"] = dr["Amount3"];
                                DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Add(row);
                            }
                            i++;
                        }
                    }
                }
                //SSP-1783 END
                parameters3.Add("GB1", "EMPSERV." + strGroupBy1.Replace("COSTCENTER", "COST_CENTRE"));
                // The GB1 procedure fills PAYTABLE for the first grouping.
                parameters3.Add("CodeType1", strGB1);
                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable_GB1", "PAYTABLE", parameters3)) throw new Exception(DbConn.ErrMsg);

                // The GB2 procedure receives parameters3 still holding GB1 and CodeType1, plus GB2
                // and CodeType2.
                parameters3.Add("GB2", "EMPSERV." + strGroupBy2.Replace("COSTCENTER", "COST_CENTRE"));
                parameters3.Add("CodeType2", strGB2);
                if (!DbConn.ExecuteStoredProcedure("New_PayrollReport_Portrait_GetPayTable_GB2", "PAYTABLEGB2", parameters3)) throw new Exception(DbConn.ErrMsg);
                if (EPayrollSession.Country != "MALAYSIA") parameters3.Remove("@IsZeroPayStaff");
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, p, "EMPCOUNT")) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenEmpCountbyGB1(ref DbConn, false, p, "EMPCOUNTGB1")) throw new Exception(DbConn.ErrMsg);
                // Loads counts overall, by the first grouping and by the second.
                if (!adpPayRoll.OpenEmpCountbyGB2(ref DbConn, false, p, "EMPCOUNTGB2")) throw new Exception(DbConn.ErrMsg);
            }
            #endregion

            // Sorts EMPTABLE by strOrderby. DataView.ToTable() names the copy after its source, so
            // removing the old table first lets the sorted copy be added under the same name
            // "EMPTABLE" without a duplicate-name error.
            DataView dv2 = new DataView(DbConn.dbDataSet.Tables["EMPTABLE"]);
            dv2.Sort = strOrderby;
            DbConn.dbDataSet.Tables.Remove("EMPTABLE");
            DbConn.dbDataSet.Tables.Add(dv2.ToTable());

            // In single-currency runs COMTOTAL gets an FCURR_CODE column if it lacks one; its
            // existing rows are left null in that column.
            if (!isMultiCurrency)
            {
                DataTable t2 = DbConn.dbDataSet.Tables["COMTOTAL"];
                if (!t2.Columns.Contains("FCURR_CODE"))
                {
                    t2.Columns.Add("FCURR_CODE", typeof(System.String));
                }
            }

            // Returns the connection's data set. It holds EMPTABLE, the transaction and total
            // tables, CASHTYPE, and the count and pay tables of whichever branch ran.
            return DbConn.dbDataSet;
        }
    }
}
