/*
 * Builds the DataSet for the pay-history report from the page's filter controls, the session's
 * EPayrollToken and class fields such as sPrintby, Method, sExportFlag, strCycle and
 * isPrintAllOption. A filter object is filled according to the print mode and passed to adpPayhis,
 * which loads EMPTABLE, PAYTABLE and PAYTABLE2 through the shared DbConn. In the employee modes
 * (E, DD, CD), employees without payments are dropped, extra rows are added for other companies,
 * and their section, division and job grade are stamped onto the payment rows. Selected pay codes
 * are then removed, and the print-all option collapses everything into one company-wide set with a
 * computed average gross wage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Adapter;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayHistoryIndex : EPayrollBasePage
    {
        /// <summary>
        /// Returns null when the session's ReportPaging table has no rows, so callers must handle
        /// that case. Otherwise it returns DbConn's dataset after the connection is closed.
        /// isNonPivot is passed on to the payment-table load and also decides which PAYTABLE2 codes
        /// are removed further down.
        /// </summary>
        public DataSet LoadData(bool isNonPivot = false)
        {
            PayhisProfileItem emp = new PayhisProfileItem();
            // IsSplitDescReq is only ever set to true here; for pivot output it keeps the default
            // of PayhisProfileItem.
            if(isNonPivot) emp.IsSplitDescReq = true;
            emp.PeriodFrom = ddlPeriodFrom.SelectedItem.Text.ToString().Trim();
            emp.PeriodTo = ddlPeriodTo.SelectedItem.Text.ToString().Trim();
            // When the session key is missing, EmployeeList keeps whatever value PayhisProfileItem
            // gives it by default.
            emp.EmployeeList = Session["PayHisEmployeeList"] != null ? (List<ListItem>)Session["PayHisEmployeeList"] : emp.EmployeeList;

           DataTable ePaging = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).ReportPaging;
            if (ePaging.Rows.Count == 0)
            {
                return null;
            }

            // Both fields are set before GetTempEmployeeQuery and the two adapter loads, which
            // read them. Each is true only when its setting is exactly "1".
            isNewPayHist = GetPayHistorySetting("IS_NEW_PAYHIST") == "1";
            isUsingSqlTempEmp = GetPayHistorySetting("PAYHIST_SQLTEMPEMP") == "1";

            // Employee-based modes take the employee range straight from the two dropdowns rather
            // than from a paging row.
            if ((sPrintby == "E") || (sPrintby == "DD") || sPrintby == "CD")
            {
                DataTable ePagingSection = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).ReportPaging;
                int nPageIndex = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).ReportPageIndex;
                emp.Company = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SCompanyCode;
                nPageIndex = ePagingSection.Rows.Count - 1;
                emp.EmpNoFrom = ddlFromEmployee.SelectedValue.ToString().Trim();
                emp.EmpNoTo = ddlToEmployee.SelectedValue.ToString().Trim();
                // sqlTempEmp is rebuilt only in these modes and only when the setting is on; in
                // every other case it keeps the value the field already held.
                if (isUsingSqlTempEmp) sqlTempEmp = GetTempEmployeeQuery(emp);
            }

            if (sPrintby == "D")
            {
                DataTable ePagingDept = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).ReportPaging;
                int nPageIndex = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).ReportPageIndex;

                // ReportPageIndex must be a valid row index into ReportPaging, or Rows[] throws
                // IndexOutOfRangeException. For example, with 3 paging rows and index 2, the
                // department range comes from the third row.
                DataRow oRowdept  = ePagingDept.Rows[Convert.ToInt32(nPageIndex)];
                emp.Company = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                // An export covers the whole dropdown range, while on-screen output covers only
                // the current page's slice of departments.
                if (Method == "Export")
                {
                    emp.DepFrom = ddlDepFrom.SelectedItem.Value.Trim();
                    emp.DepTo = ddlDepTo.SelectedItem.Value.Trim();
                }
                else
                {
                    emp.DepFrom = oRowdept["DepFrom"].ToString().Trim();
                    emp.DepTo = oRowdept["DepTo"].ToString().Trim();
                }
            }
            // Cost-centre mode mirrors the department branch, reading the CstFrom and CstTo
            // columns of the current paging row.
            if (sPrintby == "C")
            {
                DataTable ePagingCost = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).ReportPaging;
                int nPageIndex = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).ReportPageIndex;

                DataRow oRowCost = ePagingCost.Rows[Convert.ToInt32(nPageIndex)];
                emp.Company = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
                if (Method == "Export")
                {
                    emp.CostcentreFrom = ddlCostcentreFrom.SelectedItem.Value.Trim();
                    emp.CostcentreTo = ddlCostcentreTo.SelectedItem.Value.Trim();
                }
                else
                {
                    emp.CostcentreFrom = oRowCost["CstFrom"].ToString().Trim();
                    emp.CostcentreTo = oRowCost["CstTo"].ToString().Trim();
                }
            }
            if (sPrintby == "Y")
            {
                DataTable ePagingYear = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).ReportPaging;
                int nPageIndex = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).ReportPageIndex;

                DataRow oRowYear = ePagingYear.Rows[Convert.ToInt32(nPageIndex)];
                emp.Company = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode;
            }

            emp.ExportFlag = "0";

            // When exporting, all six range values are overwritten from the dropdowns whatever the
            // print mode is, replacing the values set in the branches above.
            if (sExportFlag == "1")
            {
                emp.ExportFlag = "1";
                emp.EmpNoFrom = ddlFromEmployee.SelectedItem.Value.Trim();
                emp.EmpNoTo = ddlToEmployee.SelectedItem.Value.Trim();
                emp.DepFrom = ddlDepFrom.SelectedItem.Value.Trim();
                emp.DepTo = ddlDepTo.SelectedItem.Value.Trim();
                emp.CostcentreFrom = ddlCostcentreFrom.SelectedItem.Value.Trim();
                emp.CostcentreTo = ddlCostcentreTo.SelectedItem.Value.Trim();
            }
            emp.Cycle = strCycle;
            emp.Printby = sPrintby;
            emp.ExportFlag = "1";
            // Both session values must already be set, since ToString is called on them directly.
            emp.ExcludeIR21 = Session["ExcludeIR21"].ToString().Trim();
            emp.ShowNRIC = Session["ShowNRIC"].ToString().Trim();
            emp.ExcludeLeave = chkExcludeLeave.Checked;

            #region "To handle if user manually deleted PPARA_LV table"
            Dictionary<String, String> dicTables = new Dictionary<string, string>();
            dicTables.Add("PPARA_LV", "PPARA_LV");
            String sMessage = String.Empty;
            OpenDB();
            // The check's result travels on emp so that the adapter calls below can tell whether
            // PPARA_LV is available.
            Boolean isPPARA_LVExist = ReportEngine.AreTableAndDataExists(dicTables, ref sMessage, ref DbConn);
            emp.IsPPARA_LV = isPPARA_LVExist;
            #endregion

            // DbConn is passed by ref to every load below, and all the tables end up in its single
            // dbDataSet.
            OpenDB();
            DbConn.Timeout = 0;
            Boolean isEmptable=adpPayhis.OpenEmpTable(ref DbConn, false, "EMPTABLE", emp, true, sqlTempEmp, isNewPayHist);
            Boolean isPaytable=adpPayhis.OpenTempPaymentTable(ref DbConn, false, "PAYTABLE", "PAYTABLE2", emp, true, isNonPivot, sqlTempEmp, isNewPayHist);

            // A STATUTORY table is requested only for these two countries.
            if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                adpPayhis.GetStatutoryInfo(ref DbConn, "STATUTORY");

            List<DataRow> AdditionalDataList = new List<DataRow>();

            if ((sPrintby == "E") || (sPrintby == "DD") || sPrintby == "CD")
            {
                // The three new columns are filled per employee in the loop below, so payment rows
                // carry the employee's section, division and job grade.
                DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Add("SECTION", typeof(string), "");
                DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Add("DIVISION", typeof(string), "");
                DbConn.dbDataSet.Tables["PAYTABLE"].Columns.Add("JOB_GRADE", typeof(string), "");
                DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Add("SECTION", typeof(string), "");
                DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Add("DIVISION", typeof(string), "");
                DbConn.dbDataSet.Tables["PAYTABLE2"].Columns.Add("JOB_GRADE", typeof(string), "");

                // Delete only marks a loaded row as Deleted, so enumeration can continue. New rows
                // go into AdditionalDataList instead of Rows, because adding to the collection
                // during the foreach would make the enumerator throw InvalidOperationException.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] drAmount = DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO" + "='" + dr["EMP_NO"].ToString().Trim() + "'");
                    DataRow[] drAmount2 = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("EMP_NO" + "='" + dr["EMP_NO"].ToString().Trim() + "'");
                    // An employee is kept only if it has rows in both PAYTABLE and PAYTABLE2.
                    if (drAmount.Length == 0 || drAmount2.Length == 0)
                    {
                        dr.Delete();
                        continue;
                    }

                    //to handle scenario of multiple movement (eg. company transfer) in one period
                    DataView dv1 = new DataView(drAmount.CopyToDataTable()); // a view keeps the sorting order
                    // Gives the distinct COMPANYCODE values among this employee's PAYTABLE rows.
                    // For example, rows under companies A, A and B give A and B.
                    DataTable dt1 = dv1.ToTable(true, "COMPANYCODE");
                    if (dt1 != null && dt1.Rows.Count > 0)
                        foreach (DataRow dr1 in dt1.Rows)
                            {
                                // Each company other than the employee row's own produces one
                                // cloned EMPTABLE row, so a transferred employee appears once per
                                // company.
                                if (!dr["COMPANYCODE"].ToString().Trim().Equals(dr1["COMPANYCODE"].ToString().Trim()))
                                {
                                    DataRow drAdd = DbConn.dbDataSet.Tables["EMPTABLE"].NewRow();
                                    // The cloned ItemArray keeps every column of the original row.
                                    // Only COMPANYCODE, DEPARTMENT and COMPANYNAME are then
                                    // replaced for the other company.
                                    drAdd.ItemArray = dr.ItemArray.Clone() as object[];
                                    drAdd["COMPANYCODE"] = dr1["COMPANYCODE"].ToString().Trim();
                                    drAdd["DEPARTMENT"] = adpPayhis.GETDEPARTMENT(dr1["COMPANYCODE"].ToString().Trim(), dr["EMP_NO"].ToString().Trim(), ref DbConn, false, emp);

                                    CompanyBALClient bal = new CompanyBALClient();
                                    drAdd["COMPANYNAME"] = bal.LoadNamebyCode(new BO.Company
                                    {
                                        Code = dr1["COMPANYCODE"].ToString().Trim(),

                                    }, accessToken);
                                    // The new row is detached until it is added after the loop.
                                    // Its department and company name come from one adapter call
                                    // and one service call per extra company.
                                    AdditionalDataList.Add(drAdd);
                                }
                            }

                    // This narrows the match to the row's own company. For example, employee 1001
                    // in A whose payments are all under B passes the first check and queues a B
                    // row, but finds nothing here, so the A row is deleted and only the B row
                    // remains.
                    drAmount = DbConn.dbDataSet.Tables["PAYTABLE"].Select("EMP_NO" + "='" + dr["EMP_NO"].ToString().Trim() + "' AND " + "COMPANYCODE" + "='" + dr["COMPANYCODE"].ToString().Trim() + "'");
                    drAmount2 = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("EMP_NO" + "='" + dr["EMP_NO"].ToString().Trim() + "' AND " + "COMPANYCODE" + "='" + dr["COMPANYCODE"].ToString().Trim() + "'");
                    if (drAmount.Length == 0 || drAmount2.Length == 0)
                    {
                        dr.Delete();
                        continue;
                    }

                    // Only payment rows for the employee's own company are stamped here. Rows
                    // under other companies get no values from this loop.
                    foreach (DataRow drAmountRow in drAmount)
                    {
                        drAmountRow["SECTION"] = dr["SECTION"].ToString();
                        drAmountRow["DIVISION"] = dr["DIVISION"].ToString();
                        drAmountRow["JOB_GRADE"] = dr["JOB_GRADE"].ToString();
                    }
                    foreach (DataRow drAmountRow in drAmount2)
                    {
                        drAmountRow["SECTION"] = dr["SECTION"].ToString();
                        drAmountRow["DIVISION"] = dr["DIVISION"].ToString();
                        drAmountRow["JOB_GRADE"] = dr["JOB_GRADE"].ToString();
                    }
                }

                // This physically removes the rows marked Deleted before the queued rows are added
                // and the table is sorted.
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                #region "Additional data from earlier loop which required - EMPTABLE insert"
                // The branches differ only in adding the queued rows. Both rebuild EMPTABLE in
                // sort order.
                if (AdditionalDataList.Count > 0)
                {
                    foreach (DataRow dr in AdditionalDataList) { DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Add(dr); }
                   
                    DataView dv2 = DbConn.dbDataSet.Tables["EMPTABLE"].DefaultView;   // to sort by column
                    // ddlSortBy's value must name an EMPTABLE column for the DataView sort to
                    // accept it.
                    dv2.Sort = ddlSortBy.SelectedValue + " ASC";
                    DataTable dt2 = dv2.ToTable("EMPTABLE");
                    
                    // The old table is removed before the sorted copy is added, because a DataSet
                    // rejects a second table with the same name. Any earlier reference to EMPTABLE
                    // still points to the removed table.
                    DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                    DbConn.dbDataSet.Tables.Add(dt2);
                }
                else
                {
                    //Sort
                    DataView dv2 = DbConn.dbDataSet.Tables["EMPTABLE"].DefaultView;   // to sort by column
                    dv2.Sort = ddlSortBy.SelectedValue + " ASC";
                    DataTable dt2 = dv2.ToTable("EMPTABLE");
                  
                    DbConn.dbDataSet.Tables.Remove("EMPTABLE");
                    DbConn.dbDataSet.Tables.Add(dt2);
                    
                }
                #endregion
            }

            // remove NVC item in case of older period data
            DataRow[] _dr = null;
            // Select returns an array of the matching rows, so deleting through it does not
            // disturb the loop.
            _dr = DbConn.dbDataSet.Tables["PAYTABLE"].Select("PAYCODE = 'NVC'");
            for (int i = 0; i < _dr.Length; i++)
            {
                _dr[i].Delete();
            }
            DbConn.dbDataSet.Tables["PAYTABLE"].AcceptChanges();
            _dr = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'NVC'");
            for (int i = 0; i < _dr.Length; i++)
            {
                _dr[i].Delete();
            }
            // PAYTABLE2 always loses its NVC and NETT WAGES rows, whichever layout is requested.
            _dr = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'NETT WAGES'");
            for (int i = 0; i < _dr.Length; i++)
            {
                _dr[i].Delete();
            }
            // Pivot output additionally drops six more codes from PAYTABLE2 only. Non-pivot output
            // keeps them.
            if (!isNonPivot)
            {
                _dr = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'BASIC SALARY'");
                for (int i = 0; i < _dr.Length; i++)
                {
                    _dr[i].Delete();
                }
                _dr = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'FULL BASIC'");
                for (int i = 0; i < _dr.Length; i++)
                {
                    _dr[i].Delete();
                }
                _dr = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'OWCPFEMPEE'");
                for (int i = 0; i < _dr.Length; i++)
                {
                    _dr[i].Delete();
                }
                _dr = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'OWCPFEMPER'");
                for (int i = 0; i < _dr.Length; i++)
                {
                    _dr[i].Delete();
                }
                _dr = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'AWCPFEMPEE'");
                for (int i = 0; i < _dr.Length; i++)
                {
                    _dr[i].Delete();
                }
                _dr = DbConn.dbDataSet.Tables["PAYTABLE2"].Select("PAYCODE = 'AWCPFEMPER'");
                for (int i = 0; i < _dr.Length; i++)
                {
                    _dr[i].Delete();
                }
            }

            // One AcceptChanges call removes every PAYTABLE2 deletion made above.
            DbConn.dbDataSet.Tables["PAYTABLE2"].AcceptChanges();

            if ((sPrintby == "E") || (sPrintby == "DD") || sPrintby == "CD")
            {
                // If filtering left no employees, the payment rows are cleared too, so no amounts
                // appear without a matching employee.
                if (DbConn.dbDataSet.Tables["EMPTABLE"].Rows.Count == 0)
                {
                    DbConn.dbDataSet.Tables["PAYTABLE"].Clear();
                    DbConn.dbDataSet.Tables["PAYTABLE2"].Clear();
                }
            }

            // Print-all merges every company's and employee's rows into one set per pay code.
            if (isPrintAllOption)
            {
                string company = string.Empty, companyCode = string.Empty, companyDesc = string.Empty;
                DataTable tbl = DbConn.dbDataSet.Tables["PAYTABLE"];
                // A specific company in the token, together with at least one PAYTABLE row, labels
                // the result with that row's values. Otherwise the code becomes "ALL" and the
                // label is built from the company name, so a name X gives "ALL(X)".
                if (((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SCompanyCode != "" && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SCompanyCode != "ALL" && tbl.Rows.Count > 0)
                {
                    companyCode = tbl.Rows[0]["COMPANYCODE"].ToString();
                    companyDesc = tbl.Rows[0]["COMPANYDESC"].ToString();
                    company = tbl.Rows[0]["COMPANY"].ToString();
                }
                else 
                {
                    companyDesc = GetCompanyName();
                    companyCode = "ALL";
                    company = companyCode + "(" + companyDesc + ")";
                }

                // Rows with equal PAYCODE, PAYCODE_SORT, CPF and TAX are merged into one, and each
                // amount column is summed. For example, AMOUNT1 values of 1000 and 1500 give 2500.
                // Field<double> needs non-null double values in every amount column.
                var resultSetPAYTABLE = (from r in tbl.AsEnumerable()
                                         group r by new
                                         {
                                             PAYCODE = r.Field<string>("PAYCODE"),
                                             PAYCODE_SORT = r.Field<string>("PAYCODE_SORT"),
                                             CPF = r.Field<string>("CPF"),
                                             TAX = r.Field<string>("TAX"),
                                         } into grp
                                         select new
                                         {
                                             PAYCODE = grp.Key.PAYCODE,
                                             PAYCODE_SORT = grp.Key.PAYCODE_SORT,
                                             CPF = grp.Key.CPF,
                                             TAX = grp.Key.TAX,
                                             COMPANY = company,
                                             COMPANYCODE = companyCode,
                                             COMPANYDESC = companyDesc,
                                             AMOUNT1 = grp.Sum(r => r.Field<double>("AMOUNT1")),
                                             AMOUNT2 = grp.Sum(r => r.Field<double>("AMOUNT2")),
                                             AMOUNT3 = grp.Sum(r => r.Field<double>("AMOUNT3")),
                                             AMOUNT4 = grp.Sum(r => r.Field<double>("AMOUNT4")),
                                             AMOUNT5 = grp.Sum(r => r.Field<double>("AMOUNT5")),
                                             AMOUNT6 = grp.Sum(r => r.Field<double>("AMOUNT6")),
                                             AMOUNT7 = grp.Sum(r => r.Field<double>("AMOUNT7")),
                                             AMOUNT8 = grp.Sum(r => r.Field<double>("AMOUNT8")),
                                             AMOUNT9 = grp.Sum(r => r.Field<double>("AMOUNT9")),
                                             AMOUNT10 = grp.Sum(r => r.Field<double>("AMOUNT10")),
                                             AMOUNT11 = grp.Sum(r => r.Field<double>("AMOUNT11")),
                                             AMOUNT12 = grp.Sum(r => r.Field<double>("AMOUNT12")),
                                             TAMOUNT = grp.Sum(r => r.Field<double>("TAMOUNT")),
                                         }).ToList();

                // This replaces PAYTABLE with the grouped table; the old one is removed first
                // because table names must be unique.
                DataTable dtPAYTABLE = BO.ObjectModelCollectionHelper.ToDataTable(resultSetPAYTABLE, "PAYTABLE");
                DbConn.dbDataSet.Tables.Remove(tbl);
                DbConn.dbDataSet.Tables.Add(dtPAYTABLE);
    

                DataTable tbl2 = DbConn.dbDataSet.Tables["PAYTABLE2"];
                // PAYTABLE2 goes through the same grouping and replacement as PAYTABLE.
                var resultSetPAYTABLE2 = (from r in tbl2.AsEnumerable()
                                          group r by new
                                          {
                                              PAYCODE = r.Field<string>("PAYCODE"),
                                              PAYCODE_SORT = r.Field<string>("PAYCODE_SORT"),
                                              CPF = r.Field<string>("CPF"),
                                              TAX = r.Field<string>("TAX"),
                                          } into grp
                                          select new
                                          {
                                              PAYCODE = grp.Key.PAYCODE,
                                              PAYCODE_SORT = grp.Key.PAYCODE_SORT,
                                              CPF = grp.Key.CPF,
                                              TAX = grp.Key.TAX,
                                              COMPANY = company,
                                              COMPANYCODE = companyCode,
                                              COMPANYDESC = companyDesc,
                                              AMOUNT1 = grp.Sum(r => r.Field<double>("AMOUNT1")),
                                              AMOUNT2 = grp.Sum(r => r.Field<double>("AMOUNT2")),
                                              AMOUNT3 = grp.Sum(r => r.Field<double>("AMOUNT3")),
                                              AMOUNT4 = grp.Sum(r => r.Field<double>("AMOUNT4")),
                                              AMOUNT5 = grp.Sum(r => r.Field<double>("AMOUNT5")),
                                              AMOUNT6 = grp.Sum(r => r.Field<double>("AMOUNT6")),
                                              AMOUNT7 = grp.Sum(r => r.Field<double>("AMOUNT7")),
                                              AMOUNT8 = grp.Sum(r => r.Field<double>("AMOUNT8")),
                                              AMOUNT9 = grp.Sum(r => r.Field<double>("AMOUNT9")),
                                              AMOUNT10 = grp.Sum(r => r.Field<double>("AMOUNT10")),
                                              AMOUNT11 = grp.Sum(r => r.Field<double>("AMOUNT11")),
                                              AMOUNT12 = grp.Sum(r => r.Field<double>("AMOUNT12")),
                                              TAMOUNT = grp.Sum(r => r.Field<double>("TAMOUNT")),
                                          }).ToList();

                DataTable dtPAYTABLE2 = BO.ObjectModelCollectionHelper.ToDataTable(resultSetPAYTABLE2, "PAYTABLE2");
                DbConn.dbDataSet.Tables.Remove(tbl2);
                DbConn.dbDataSet.Tables.Add(dtPAYTABLE2);

                double _TAMOUNT = 0;
                // CopyToDataTable throws InvalidOperationException when no row matches, so an
                // empty copy of the table is used when there is no "GROSS WAGES" or
                // "Employee Count" row. Only row 0 of each is read.
                var complex = DbConn.dbDataSet.Tables["PAYTABLE"].AsEnumerable().Where(r => r.Field<string>("PAYCODE") == "GROSS WAGES");
                DataTable firstTableSummary = complex.Any() ? complex.CopyToDataTable() : DbConn.dbDataSet.Tables["PAYTABLE"].Clone();

                var complex2 = DbConn.dbDataSet.Tables["PAYTABLE2"].AsEnumerable().Where(r => r.Field<string>("PAYCODE") == "Employee Count");
                DataTable secondTableSummary = complex2.Any() ? complex2.CopyToDataTable() : DbConn.dbDataSet.Tables["PAYTABLE2"].Clone();

                // Only an "Average Gross Wage" row is filled, and only when both source rows
                // exist. Each month is GROSS WAGES from PAYTABLE divided by Employee Count from
                // PAYTABLE2.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["PAYTABLE2"].Rows)
                {
                    if (dr["PAYCODE"].ToString() == "Average Gross Wage" && firstTableSummary.Rows.Count > 0 && secondTableSummary.Rows.Count > 0)
                    {
                        for (int ctr = 1; ctr < 13; ctr++)
                        {
                            // A count whose text is "0" is replaced by a divisor of 1, so that
                            // month's average equals its gross. For example, a gross of 20000 with
                            // a count of 4 gives 5000.
                            double divisor = secondTableSummary.Rows[0]["AMOUNT" + ctr.ToString()].ToString() == "0" ? 1 : double.Parse(secondTableSummary.Rows[0]["AMOUNT" + ctr.ToString()].ToString());
                            double _amount = (double.Parse(firstTableSummary.Rows[0]["AMOUNT" + ctr.ToString()].ToString())) / divisor;
                            dr["AMOUNT" + ctr.ToString()] = _amount.ToString();
                            // TAMOUNT is the sum of the twelve monthly averages, not total gross
                            // over total count. For example, averages of 10000 and 12000 with ten
                            // zero months give 22000.
                            _TAMOUNT += _amount;
                        }

                        dr["TAMOUNT"] = _TAMOUNT.ToString();
                        // The loop stops after the first matching row, so any later "Average Gross
                        // Wage" rows stay as grouped.
                        break;
                    }
                }
            }

            // The connection is closed before the dataset it filled is returned.
            CloseDB();
            return DbConn.dbDataSet;
        }
    }
}
