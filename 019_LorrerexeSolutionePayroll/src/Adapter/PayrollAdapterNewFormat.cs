/*
 * Builds the dataset behind a payroll report. A chain of stored procedures fills transaction,
 * grouped summary, allowance/deduction and headcount tables into DbConn.dbDataSet, and helper
 * methods then add code and total columns to them. Get_NewFormatPayroll drives everything: it
 * reshapes TRXTABLE into TRXTABLENEW, one block of rows per employee that lists allowances,
 * deductions and OT items side by side, with optional employee detail lines. Every step shares the
 * one DbConnect and its dataset and finds tables by name, so each helper depends on the tables
 * made before it. Several short-lived lookup tables are removed once read. A failed ad hoc query
 * is recorded in ErrMsg and the build carries on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Report adapter whose entry point here is Get_NewFormatPayroll. The caller passes a DbConnect
    /// and reads the returned dataset; afterwards ErrMsg holds the most recent query failure seen
    /// during the build.
    /// </summary>
    public class PayrollAdapterNewFormat
    {
        /// <summary>
        /// Backing field for ErrMsg. The methods in this class assign it only after an OpenTable
        /// call returns false, copying DbConn.ErrMsg. A later failure therefore overwrites an
        /// earlier one, and a run with no failures leaves whatever value was there before.
        /// </summary>
        protected string sErrMsg;
        public bool IsNewMethod { get => _isNewMethod; set => _isNewMethod = value; }
        protected bool _isNewMethod = false;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        private CompanynameAdapter adpCompanyName = new CompanynameAdapter();
        private string sPaycode_Wages = string.Empty;

        public string sHideWage;
        public string WQuery;


        /// <summary>
        /// Runs the stored procedures and the post-processing in a fixed order and returns
        /// DbConn.dbDataSet. The dataset then holds TRXTABLE, SUMTABLE, ADTABLE, EMPCOUNTGB1,
        /// COMTOTAL, ADTOTAL, EMPCOUNT and TRXTABLENEW. reportUtil supplies the period and employee
        /// range, grouping, ordering and printing options; query supplies the three filter strings
        /// passed through to the procedures.
        /// </summary>
        public System.Data.DataSet Get_NewFormatPayroll(ref DbConnect DbConn, ReportUtility reportUtil, Query query)
        {
            #region YTD_Transaction_NEW
            // Every key carries DbConn.ParamSyntax as a prefix, so the later Remove calls and
            // index lookups must build keys the same way; a key without the prefix would miss.
            // Period and country values come from the static session objects, and the rest from
            // reportUtil and query.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "LOGINPERIOD", LoginSession.Period },
                { DbConn.ParamSyntax + "PERIODFROM" ,reportUtil.PeriodFrom },
                { DbConn.ParamSyntax + "PERIODTO" ,reportUtil.PeriodTo },
                { DbConn.ParamSyntax + "EMPLOYEEFROM" ,reportUtil.EmpFrom },
                { DbConn.ParamSyntax + "EMPLOYEETO" ,reportUtil.EmpTo },
                { DbConn.ParamSyntax + "Cycle" ,reportUtil.Cycle },
                { DbConn.ParamSyntax + "DATETYPE" , 103 },

                { DbConn.ParamSyntax + "CAT1" ,reportUtil.CAT1 },
                { DbConn.ParamSyntax + "CAT2" ,reportUtil.CAT2 },

                { DbConn.ParamSyntax + "GB1", reportUtil.GroupBy1 },
                { DbConn.ParamSyntax + "GB2", reportUtil.GroupBy2 },


                { DbConn.ParamSyntax + "ORDERBY", reportUtil.OrderBy },

                { DbConn.ParamSyntax + "HIDEWAGE", query.WQuery },
                { DbConn.ParamSyntax + "XQUERY" , query.XQuery},
                { DbConn.ParamSyntax + "UQUERY" , query.UQuery},
                { DbConn.ParamSyntax + "Country", EPayrollSession.Country},
                { DbConn.ParamSyntax + "IsEncrypt", EPayrollSession.IsEncrypt},
                { DbConn.ParamSyntax + "IncludePayItem", reportUtil.IsNonPayItem },

                { DbConn.ParamSyntax + "Department", reportUtil.DEPFROMTO },
                { DbConn.ParamSyntax + "CostCentre", reportUtil.CostcentreFrom },
                { DbConn.ParamSyntax + "ExcludeZeroStaff", reportUtil.PrintZeroPayEmployee},
                { DbConn.ParamSyntax + "showOCU", reportUtil.PrintOccupation},
                { DbConn.ParamSyntax + "CustomTORMENEX", EPayrollSession.Payroll_Custom_TORMENEX},

                {DbConn.ParamSyntax + "ReportType", "PAYROLL" },

            };

            // Nothing in this class sets Timeout again, so this value applies to every procedure
            // and query issued through DbConn during the build.
            DbConn.Timeout = 0;
            // TRXTABLE receives the transaction detail rows with both grouping values still set;
            // all the per-employee work further down reads from it.
            bool Status = DbConn.ExecuteStoredProcedure("YTD_Transaction_NEW", "TRXTABLE", parameters);

            //GB2 = ''

            parameters.Remove(DbConn.ParamSyntax + "Country");
            // Country and CustomTORMENEX are passed only to the transaction-detail procedure. Every
            // later call gets the reduced set.
            parameters.Remove(DbConn.ParamSyntax + "CustomTORMENEX");
            // Blanking GB2 means the summary, allowance/deduction and GB1 count procedures get
            // only the first grouping level. Matching this, UpdateSortGBColumn reformats GB2 in
            // TRXTABLE alone.
            parameters[DbConn.ParamSyntax + "GB2"] = "";
            // SUMTABLE is extended later by AddSUMTABLEColumn and AddEmployerColumn, and
            // AddEmployerColumn matches its GB1 values against TRXTABLENEW.
            Status = DbConn.ExecuteStoredProcedure("YTD_Transaction_Total_NEW", "SUMTABLE", parameters);//summary

            Status = DbConn.ExecuteStoredProcedure("YTD_TRX_ALLDED_NEW", "ADTABLE", parameters);//allowance And deduction

            //include paycode == e.paycode
            parameters.Remove(DbConn.ParamSyntax + "IncludePayItem");
            // The count procedure is called without IncludePayItem, since that key was just
            // removed. EMPCOUNTGB1 is reformatted later by UpdateSortGBColumn.
            Status = DbConn.ExecuteStoredProcedure("Payroll_EmployeeCount_NEW", "EMPCOUNTGB1", parameters);


            // With GB1 also blank, COMTOTAL and ADTOTAL are built with no grouping value at all.
            // AddEmployerColumn later writes grand ErEIS and HRD totals into row 0 of COMTOTAL, so
            // that table must come back with at least one row whenever TRXTABLENEW and SUMTABLE
            // have rows.
            parameters[DbConn.ParamSyntax + "GB1"] = "";
            //exclude paycode == e.paycode
            parameters.Add(DbConn.ParamSyntax + "IncludePayItem", reportUtil.IsNonPayItem);
            // IncludePayItem was removed for the count call, so it is added back with the same
            // reportUtil value before the totals calls. Dictionary.Add throws on a duplicate key,
            // so each Remove before a count call has to stay paired with this Add.
            Status = DbConn.ExecuteStoredProcedure("YTD_Transaction_Total_NEW", "COMTOTAL", parameters);//summary

            Status = DbConn.ExecuteStoredProcedure("YTD_TRX_ALLDED_NEW", "ADTOTAL", parameters);//allowance And deduction

            //include paycode == e.paycode
            parameters.Remove(DbConn.ParamSyntax + "IncludePayItem");
            // Same count procedure again, now with neither grouping value and again without
            // IncludePayItem, filling EMPCOUNT.
            Status = DbConn.ExecuteStoredProcedure("Payroll_EmployeeCount_NEW", "EMPCOUNT", parameters);
            // The rest and shift description lists come back joined as A','B','C, so wrapping them
            // in IN ('...') below forms a valid list. They are read once here and reused for every
            // employee.
            string restCode = GetAllRestCode(ref DbConn);
            string shiftCode = GetAllShiftCode(ref DbConn);
            string otCode = GetAllOTCode(ref DbConn);

            // The year for the code lookups is the first four characters of PERIODFROM. A period
            // value shorter than four characters makes Substring throw ArgumentOutOfRangeException
            // before any column is added.
            AddADTABLEColumn(ref DbConn, parameters[DbConn.ParamSyntax + "PERIODFROM"].ToString().Substring(0, 4));
            AddSUMTABLEColumn(ref DbConn, parameters[DbConn.ParamSyntax + "PERIODFROM"].ToString().Substring(0, 4));
            // UpdateSortGBColumn must run before TRXTABLE is copied into newDt below and before
            // AddEmployerColumn. It rewrites GB1 in TRXTABLE and SUMTABLE into the "(code - desc)"
            // form, so both sides of AddEmployerColumn's GB1 match carry the same text.
            UpdateSortGBColumn(ref DbConn, reportUtil);

            // When there are no transaction rows, the else branch still creates an empty
            // TRXTABLENEW with the full column set, so AddEmployerColumn and the caller find the
            // table in that case too.
            if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count > 0)
            {
                // Each TRXTABLE row with ID = 1 yields one row in newDt. Every amount for that
                // employee is then gathered from all TRXTABLE rows that share its EMP_NO, not just
                // from this row.
                DataRow[] drOT = DbConn.dbDataSet.Tables["TRXTABLE"].Select("ID = 1");
                int iGroupCount = 0;

                DataTable newDt = new DataTable();
                newDt.Clear();
                DataRow dr = null;

                // newDt holds one totals row per employee. The _N columns start as copies of the
                // number and name, and EMP_NO_N is later overwritten with detail lines.
                newDt.Columns.Add("ID", typeof(int));
                newDt.Columns.Add("EMP_NO", typeof(string));
                newDt.Columns.Add("EMP_NO_N", typeof(string));
                newDt.Columns.Add("EMP_NAME", typeof(string));
                newDt.Columns.Add("EMP_NAME_N", typeof(string));
                newDt.Columns.Add("BASIC_SALARY", typeof(double));
                newDt.Columns.Add("GROSS_SALARY", typeof(double));
                newDt.Columns.Add("NPL", typeof(double));
                newDt.Columns.Add("REST", typeof(double));
                newDt.Columns.Add("SHIFT", typeof(double));
                newDt.Columns.Add("NETPAY", typeof(double));
                newDt.Columns.Add("EeEPF", typeof(double));
                newDt.Columns.Add("EeSOCSO", typeof(double));
                newDt.Columns.Add("EeEIS", typeof(double));
                newDt.Columns.Add("ErEPF", typeof(double));
                newDt.Columns.Add("ErSOCSO", typeof(double));
                newDt.Columns.Add("ErEIS", typeof(double));
                newDt.Columns.Add("HRD", typeof(double));
                newDt.Columns.Add("GB1", typeof(string));
                newDt.Columns.Add("GB2", typeof(string));

                if (drOT.Length > 0)
                {
                    for (int i = 0; i < drOT.Length; i++)
                    {
                        iGroupCount = iGroupCount + 1;
                        dr = newDt.NewRow();
                        dr["ID"] = iGroupCount;
                        // Columns are read by position: 1 is the employee number, 2 the name, 15
                        // feeds NETPAY, and 19 and 20 feed GB1 and GB2. A change in the column
                        // order returned by YTD_Transaction_NEW shifts every one of these reads.
                        dr["EMP_NO"] = drOT[i][1].ToString().Trim();
                        dr["EMP_NAME"] = drOT[i][2].ToString().Trim();

                        dr["EMP_NO_N"] = drOT[i][1].ToString().Trim();
                        dr["EMP_NAME_N"] = drOT[i][2].ToString().Trim();

                        dr["GB1"] = drOT[i][19].ToString().Trim();
                        dr["GB2"] = drOT[i][20].ToString().Trim();
                        // NETPAY copies the raw value of column 15, so a DBNull there stays DBNull
                        // in both tables.
                        dr["NETPAY"] = drOT[i][15];


                        #region Get Basic/Gross Salary,NPL/REST/SHIFT
                        string sEmpNo = drOT[i][1].ToString().Trim();
                        // Throughout this region earnings are summed from column 12 and deductions
                        // from column 14. For example, two BASIC rows of 1000 and 250 give
                        // BASIC_SALARY 1250, and no matching row leaves it at 0.
                        DataRow[] drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND EARNING = 'BASIC'");
                        double dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][12]);
                            }
                        }
                        dr["BASIC_SALARY"] = dBasic;

                        // GROSS_SALARY comes from rows whose EARNING is exactly 'Gross Salary',
                        // summed the same way as BASIC.
                        drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND EARNING = 'Gross Salary'");
                        dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][12]);
                            }
                        }
                        dr["GROSS_SALARY"] = dBasic;

                        string sEmp = drOT[i][1].ToString().Trim();

                        // Rows whose DEDUCTION starts with NPL or Absent are summed together into
                        // NPL, using the deduction amount in column 14.
                        drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND (DEDUCTION LIKE 'NPL%' OR DEDUCTION LIKE 'Absent%')");
                        dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][14]);
                            }
                        }
                        dr["NPL"] = dBasic;

                        // restCode is spliced into the IN list. With an empty PPARA_RD table the
                        // filter becomes IN (''), which matches only rows with an empty EARNING,
                        // so REST stays 0 for every named earning.
                        drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND EARNING IN ('" + restCode + "')");
                        dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][12]);
                            }
                        }
                        dr["REST"] = dBasic;

                        drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND EARNING IN ('" + shiftCode + "')");
                        dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][12]);
                            }
                        }
                        dr["SHIFT"] = dBasic;
                        #endregion

                        // EeEPF adds the 'EPFVOL EMP' deduction to 'Employee EPF'; ErEPF below
                        // likewise adds an 'EPFVOL EMP' earning to 'Employer EPF'.
                        drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND (DEDUCTION = 'Employee EPF' OR DEDUCTION = 'EPFVOL EMP')");
                        dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][14]);
                            }
                        }
                        dr["EeEPF"] = dBasic;

                        drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND DEDUCTION = 'Employee SOCSO'");
                        dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][14]);
                            }
                        }
                        dr["EeSOCSO"] = dBasic;

                        drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND DEDUCTION = 'Employee EIS'");
                        dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][14]);
                            }
                        }
                        dr["EeEIS"] = dBasic;

                        // Employer contributions and HRD are read from the EARNING side with
                        // column 12. The employee contributions above come from DEDUCTION with
                        // column 14.
                        drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND (EARNING = 'Employer EPF' OR EARNING = 'EPFVOL EMP')");
                        dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][12]);
                            }
                        }
                        dr["ErEPF"] = dBasic;

                        drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND EARNING = 'Employer SOCSO'");
                        dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][12]);
                            }
                        }
                        dr["ErSOCSO"] = dBasic;

                        drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND EARNING = 'Employer EIS'");
                        dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][12]);
                            }
                        }
                        dr["ErEIS"] = dBasic;

                        drBa = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + drOT[i][1].ToString().Trim() + "' AND EARNING = 'HRD'");
                        dBasic = 0;
                        if (drBa.Length > 0)
                        {
                            for (int k = 0; k < drBa.Length; k++)
                            {
                                dBasic = dBasic + System.Convert.ToDouble(drBa[k][12]);
                            }
                        }
                        dr["HRD"] = dBasic;
                        newDt.Rows.Add(dr);
                    }
                }

                // The second pass expands each totals row into a block of rows in dtPayroll.
                // dtPayroll has newDt's columns plus code, amount and hours columns for
                // allowances, deductions and OT items laid side by side.
                if (newDt.Rows.Count > 0)
                {
                    DataTable dtPayroll = new DataTable();
                    // Clone copies only the schema of newDt, so dtPayroll starts with no rows.
                    dtPayroll = newDt.Clone();
                    dtPayroll.Columns.Add("ALWCODE", typeof(string));
                    dtPayroll.Columns.Add("ALWAMT", typeof(double));
                    dtPayroll.Columns.Add("DEDUCTCODE", typeof(string));
                    dtPayroll.Columns.Add("DEDUCTAMT", typeof(double));
                    dtPayroll.Columns.Add("OTCODE", typeof(string));
                    dtPayroll.Columns.Add("OTCODEHR", typeof(double));
                    dtPayroll.Columns.Add("OTCODEAMT", typeof(double));
                    string sSql = string.Empty;
                    bool bConn = false;
                    for (int j = 0; j < newDt.Rows.Count; j++)
                    {
                        // iRowId restarts at 1 for each employee. The totals row and its filler
                        // rows all carry ID 1; only the extra detail rows added in the else branch
                        // further down get 2, 3 and so on.
                        int iRowId = 1;
                        // This first row of the block is the only one carrying the employee's
                        // totals and contribution amounts. Filler rows leave those columns DBNull,
                        // which AddEmployerColumn depends on when it filters on IS NOT NULL.
                        dr = dtPayroll.NewRow();
                        dr["ID"] = iRowId;
                        dr["EMP_NO"] = newDt.Rows[j]["EMP_NO"].ToString().Trim();
                        dr["EMP_NO_N"] = newDt.Rows[j]["EMP_NO_N"].ToString().Trim();
                        dr["EMP_NAME"] = newDt.Rows[j]["EMP_NAME"].ToString().Trim();
                        dr["EMP_NAME_N"] = newDt.Rows[j]["EMP_NAME_N"].ToString().Trim();
                        dr["BASIC_SALARY"] = newDt.Rows[j]["BASIC_SALARY"];
                        dr["GROSS_SALARY"] = newDt.Rows[j]["GROSS_SALARY"];
                        dr["NPL"] = newDt.Rows[j]["NPL"];
                        dr["REST"] = newDt.Rows[j]["REST"];
                        dr["SHIFT"] = newDt.Rows[j]["SHIFT"];
                        dr["EeEPF"] = newDt.Rows[j]["EeEPF"];
                        dr["EeSOCSO"] = newDt.Rows[j]["EeSOCSO"];
                        dr["EeEIS"] = newDt.Rows[j]["EeEIS"];
                        dr["ErEPF"] = newDt.Rows[j]["ErEPF"];
                        dr["ErSOCSO"] = newDt.Rows[j]["ErSOCSO"];
                        dr["ErEIS"] = newDt.Rows[j]["ErEIS"];
                        dr["HRD"] = newDt.Rows[j]["HRD"];
                        dr["NETPAY"] = newDt.Rows[j]["NETPAY"];
                        dr["GB1"] = newDt.Rows[j]["GB1"].ToString().Trim();
                        dr["GB2"] = newDt.Rows[j]["GB2"].ToString().Trim();
                        dtPayroll.Rows.Add(dr);

                        // drAl takes LSORT 3 rows except shift earnings, which are already summed
                        // in SHIFT. drDe takes non-blank deductions except the NPL/Absent and
                        // employee contribution ones that have their own columns. drOutPut takes
                        // LSORT 1 rows, which fill the OT columns.
                        DataRow[] drAl = DbConn.dbDataSet.Tables["TRXTABLE"].Select("LSORT = 3 AND EMP_NO = '" + newDt.Rows[j]["EMP_NO"].ToString().Trim() + "' AND EARNING NOT IN ('" + shiftCode + "')");
                        DataRow[] drDe = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + newDt.Rows[j]["EMP_NO"].ToString().Trim() + "' AND NOT DEDUCTION = '' AND DEDUCTION IS NOT NULL AND NOT DEDUCTION LIKE 'Absent%' AND NOT DEDUCTION LIKE 'NPL%' AND DEDUCTION NOT IN ('Employee EPF','Employee SOCSO','Employee EIS','EPFVOL EMP')");
                        DataRow[] drOutPut = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMP_NO = '" + newDt.Rows[j]["EMP_NO"].ToString().Trim() + "' AND LSORT = 1");
                        int iCount = 0;
                        // The block height is the largest of the allowance, deduction and OT row
                        // counts, so each list gets one report row per item. When no count is
                        // strictly the largest, for example 3, 3 and 1, the else branch uses the
                        // largest of the three counts.
                        if (drAl.Length > drDe.Length && drAl.Length > drOutPut.Length)
                        {
                            iCount = drAl.Length;
                        }
                        else if (drDe.Length > drAl.Length && drDe.Length > drOutPut.Length)
                        {
                            iCount = drDe.Length;
                        }
                        else if (drOutPut.Length > drDe.Length && drOutPut.Length > drAl.Length)
                        {
                            iCount = drOutPut.Length;
                        }
                        else
                        {
                            iCount = Math.Max(drAl.Length, Math.Max(drDe.Length, drOutPut.Length));
                        }

                        // With employee details on, the block needs at least eight rows, because
                        // eight detail lines are written into EMP_NO_N further down, one per row.
                        if (reportUtil.printEmpDetails == true)
                        {
                            if (8 > iCount)
                            {
                                iCount = 8;
                            }
                        }

                        // The first row already exists, so iCount - 1 filler rows complete the
                        // block; with iCount 0 or 1 the block is just the totals row. For example,
                        // 3 allowances, 1 deduction and 2 OT items give iCount 3: one totals row
                        // plus two fillers.
                        if (iCount > 1)
                        {
                            for (int ii = 0; ii < iCount - 1; ii++)
                            {
                                dr = dtPayroll.NewRow();
                                dr["ID"] = iRowId;
                                dr["EMP_NO"] = newDt.Rows[j]["EMP_NO"].ToString().Trim();
                                dr["EMP_NAME"] = newDt.Rows[j]["EMP_NAME"].ToString().Trim();
                                dr["GB1"] = newDt.Rows[j]["GB1"].ToString().Trim();
                                dr["GB2"] = newDt.Rows[j]["GB2"].ToString().Trim();
                                dtPayroll.Rows.Add(dr);
                            }
                        }

                        // Allowances are placed by scanning dtPayroll from its first row and
                        // filling, in order, each row whose EMP_NO matches this employee. iCount
                        // is at least drAl.Length, so every allowance finds a row. In the example
                        // above they land on rows 1 to 3 of the block, the deduction on row 1 and
                        // the OT items on rows 1 and 2.
                        int iAlw = 0;
                        if (drAl.Length > 0)
                        {
                            for (int im = 0; im < dtPayroll.Rows.Count; im++)
                            {
                                // The allowance code is looked up in ALLOWNCE by the report year
                                // and the description in column 11, with single quotes doubled for
                                // the SQL literal. The query runs on every scanned row, before the
                                // EMP_NO check.
                                sSql = "SELECT ISNULL(RTRIM(ALLOW_CODE), '') ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE [YEAR] = '" + parameters[DbConn.ParamSyntax + "PERIODFROM"].ToString().Substring(0, 4).Replace("'", "''") + "' AND [DESC] = '" + drAl[iAlw][11].ToString().Trim().Replace("'", "''") + "'";
                                bConn = DbConn.OpenTable(sSql, false, "AlwCode");
                                // A failed lookup only records the message; the AlwCode table is
                                // still read below.
                                if (bConn == false)
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                }
                                // EMP_NO in dtPayroll was stored trimmed, so it is compared with
                                // the trimmed employee number.
                                if (dtPayroll.Rows[im]["EMP_NO"].ToString() == newDt.Rows[j]["EMP_NO"].ToString().Trim())
                                {
                                    if (DbConn.dbDataSet.Tables["AlwCode"].Rows.Count > 0)
                                    {
                                        dtPayroll.Rows[im]["ALWCODE"] = DbConn.dbDataSet.Tables["AlwCode"].Rows[0]["ALLOW_CODE"].ToString().Trim();
                                    }
                                    else
                                    {
                                        dtPayroll.Rows[im]["ALWCODE"] = "";
                                    }

                                    // A blank amount becomes 0.00 instead of being passed to the
                                    // double conversion.
                                    if (!string.IsNullOrEmpty(drAl[iAlw][12].ToString().Trim()))
                                    {
                                        dtPayroll.Rows[im]["ALWAMT"] = System.Convert.ToDouble(drAl[iAlw][12]);
                                    }
                                    else
                                    {
                                        dtPayroll.Rows[im]["ALWAMT"] = 0.00;
                                    }

                                    iAlw = iAlw + 1;
                                }

                                // iAlw counts the allowances placed so far. The scan stops once
                                // all are placed, leaving later rows of the block with null
                                // ALWCODE and ALWAMT.
                                if (iAlw == drAl.Length)
                                {
                                    break;
                                }
                            }
                        }

                        int iDe = 0;
                        if (drDe.Length > 0)
                        {
                            for (int im = 0; im < dtPayroll.Rows.Count; im++)
                            {
                                // Deduction codes come from the same ALLOWNCE table, matched on
                                // the deduction description in column 13; the amount is taken from
                                // column 14.
                                sSql = "SELECT ISNULL(RTRIM(ALLOW_CODE), '') ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE [YEAR] = '" + parameters[DbConn.ParamSyntax + "PERIODFROM"].ToString().Substring(0, 4).Replace("'", "''") + "' AND [DESC] = '" + drDe[iDe][13].ToString().Trim().Replace("'", "''") + "'";
                                bConn = DbConn.OpenTable(sSql, false, "DeductCode");
                                if (bConn == false)
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                }

                                if (dtPayroll.Rows[im]["EMP_NO"].ToString() == newDt.Rows[j]["EMP_NO"].ToString().Trim())
                                {
                                    if (DbConn.dbDataSet.Tables["DeductCode"].Rows.Count > 0)
                                    {
                                        dtPayroll.Rows[im]["DEDUCTCODE"] = DbConn.dbDataSet.Tables["DeductCode"].Rows[0]["ALLOW_CODE"].ToString().Trim();
                                    }
                                    else
                                    {
                                        dtPayroll.Rows[im]["DEDUCTCODE"] = "";
                                    }

                                    if (!string.IsNullOrEmpty(drDe[iDe][14].ToString().Trim()))
                                    {
                                        dtPayroll.Rows[im]["DEDUCTAMT"] = System.Convert.ToDouble(drDe[iDe][14]);
                                    }
                                    else
                                    {
                                        dtPayroll.Rows[im]["DEDUCTAMT"] = 0.00;
                                    }
                                    iDe = iDe + 1;
                                }

                                if (iDe == drDe.Length)
                                {
                                    break;
                                }
                            }
                        }

                        // OT items get no code lookup: the code text is column 11, hours column 9
                        // and amount column 12.
                        int iOR = 0;
                        if (drOutPut.Length > 0)
                        {
                            for (int im = 0; im < dtPayroll.Rows.Count; im++)
                            {
                                if (dtPayroll.Rows[im]["EMP_NO"].ToString() == newDt.Rows[j]["EMP_NO"].ToString().Trim())
                                {
                                    // Only a row whose OTCODE is still empty receives the next
                                    // item, and iOR advances only then.
                                    if (string.IsNullOrEmpty(dtPayroll.Rows[im]["OTCODE"].ToString()))
                                    {
                                        dtPayroll.Rows[im]["OTCODE"] = drOutPut[iOR][11].ToString().Trim();

                                        if (!string.IsNullOrEmpty(drOutPut[iOR][9].ToString().Trim()))
                                        {
                                            dtPayroll.Rows[im]["OTCODEHR"] = System.Convert.ToDouble(drOutPut[iOR][9]);
                                        }
                                        else
                                        {
                                            dtPayroll.Rows[im]["OTCODEHR"] = 0.00;
                                        }

                                        if (!string.IsNullOrEmpty(drOutPut[iOR][12].ToString().Trim()))
                                        {
                                            dtPayroll.Rows[im]["OTCODEAMT"] = System.Convert.ToDouble(drOutPut[iOR][12]);
                                        }
                                        else
                                        {
                                            dtPayroll.Rows[im]["OTCODEAMT"] = 0.00;
                                        }

                                        iOR = iOR + 1;
                                    }

                                }

                                if (iOR == drOutPut.Length)
                                {
                                    break;
                                }
                            }
                        }

                        // Employee master data, and the salary for exactly the PERIODFROM value
                        // (the full string, not the year), feed the detail lines built below.
                        sSql = "SELECT NEW_IC,SEX,PAY_TYPE,DEPARTMENT_CODE,HIRED_DATE,TERMINATION_DATE,LAST_PAYMENT_DATE,BANK_AC_NO FROM EMPLOYEE WHERE EMP_NO = '" + newDt.Rows[j]["EMP_NO"].ToString().Trim().Replace("'", "''") + "'";
                        bConn = DbConn.OpenTable(sSql, false, "dtEmpDetails");
                        if (bConn == false)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }

                        sSql = "SELECT NEW_SALARY FROM EMPSERV WHERE EMP_NO = '" + newDt.Rows[j]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PERIOD = '" + parameters[DbConn.ParamSyntax + "PERIODFROM"].ToString().Replace("'", "''") + "'";
                        bConn = DbConn.OpenTable(sSql, false, "dtBasicSalary");
                        if (bConn == false)
                        {
                            ErrMsg = DbConn.ErrMsg;
                        }

                        // Each detail string stays empty when its source row is missing. When the
                        // row exists, a blank source column gives a "NONE" text instead.
                        string strNric = string.Empty;
                        string strGender = string.Empty;
                        string strPaytype = string.Empty;
                        string strDept = string.Empty;
                        string strHired = string.Empty;
                        string strResigned = string.Empty;
                        string strLastPayment = string.Empty;
                        string strBankAccount = string.Empty;
                        string strBasicSalary = string.Empty;
                        string strHourRate = string.Empty;
                        string strDailyRate = string.Empty;

                        if (DbConn.dbDataSet.Tables["dtEmpDetails"].Rows.Count > 0)
                        {
                            DataRow drEmp = DbConn.dbDataSet.Tables["dtEmpDetails"].Rows[0];
                            if (!string.IsNullOrEmpty(drEmp["NEW_IC"].ToString().Trim()))
                            {
                                strNric = "NRIC : " + drEmp["NEW_IC"].ToString().Trim();
                            }
                            else
                            {
                                strNric = "NRIC : NONE";
                            }

                            if (!string.IsNullOrEmpty(drEmp["SEX"].ToString().Trim()))
                            {
                                strGender = "Gender : " + drEmp["SEX"].ToString().Trim();
                            }
                            else
                            {
                                strGender = "Gender : NONE";
                            }

                            if (!string.IsNullOrEmpty(drEmp["PAY_TYPE"].ToString().Trim()))
                            {
                                strPaytype = "Type : " + drEmp["PAY_TYPE"].ToString().Trim();
                            }
                            else
                            {
                                strPaytype = "Type : NONE";
                            }

                            if (!string.IsNullOrEmpty(drEmp["DEPARTMENT_CODE"].ToString().Trim()))
                            {
                                strDept = "Dept : " + drEmp["DEPARTMENT_CODE"].ToString().Trim();
                            }
                            else
                            {
                                strDept = "Dept : NONE";
                            }

                            if (!string.IsNullOrEmpty(drEmp["HIRED_DATE"].ToString().Trim()))
                            {
                                // Dates are parsed from their string form with Convert.ToDateTime
                                // under the current culture and printed as dd/MM/yyyy.
                                strHired = System.Convert.ToDateTime(drEmp["HIRED_DATE"].ToString().Trim()).ToString("dd/MM/yyyy");
                            }
                            else
                            {
                                strHired = "NONE";
                            }

                            if (!string.IsNullOrEmpty(drEmp["TERMINATION_DATE"].ToString().Trim()))
                            {
                                strResigned = System.Convert.ToDateTime(drEmp["TERMINATION_DATE"].ToString().Trim()).ToString("dd/MM/yyyy");
                            }
                            else
                            {
                                strResigned = "NONE";
                            }

                            if (!string.IsNullOrEmpty(drEmp["LAST_PAYMENT_DATE"].ToString().Trim()))
                            {
                                strLastPayment = "Last Payment Date : " + System.Convert.ToDateTime(drEmp["LAST_PAYMENT_DATE"].ToString().Trim()).ToString("dd/MM/yyyy");
                            }
                            else
                            {
                                strLastPayment = "Last Payment Date : NONE";
                            }

                            if (!string.IsNullOrEmpty(drEmp["BANK_AC_NO"].ToString().Trim()))
                            {
                                strBankAccount = "Bank Account# : " + drEmp["BANK_AC_NO"].ToString().Trim();
                            }
                            else
                            {
                                strBankAccount = "Bank Account#  : NONE";
                            }
                        }

                        // NEW_SALARY is shown with two decimals; for example 3500 becomes "Basic
                        // Salary : 3500.00".
                        if (DbConn.dbDataSet.Tables["dtBasicSalary"].Rows.Count > 0)
                        {
                            DataRow drSalary = DbConn.dbDataSet.Tables["dtBasicSalary"].Rows[0];
                            if (!string.IsNullOrEmpty(drSalary["NEW_SALARY"].ToString().Trim()))
                            {
                                strBasicSalary = "Basic Salary : " + System.Convert.ToDecimal(drSalary["NEW_SALARY"].ToString().Trim()).ToString("0.00");
                            }
                            else
                            {
                                strBasicSalary = "Basic Salary : 0.00";
                            }
                        }

                        if (reportUtil.printEmpDetails == true)
                        {
                            // Rates come from the first BASIC transaction row for the employee in
                            // PERIODFROM where either rate is non-zero. If there is none, both
                            // rate strings stay empty and the line reads "Daily/Hour Rate :  / ".
                            sSql = "SELECT DISTINCT EMPCODE,HOURLYRATE,DAILYRATE FROM P_HTRX WHERE PAYCODE = 'BASIC' AND EMPCODE = '" + newDt.Rows[j]["EMP_NO"].ToString().Trim().Replace("'", "''") + "' AND PERIOD = '" + parameters[DbConn.ParamSyntax + "PERIODFROM"].ToString().Replace("'", "''") + "' AND (HOURLYRATE <> 0 OR DAILYRATE<> 0)";
                            bConn = DbConn.OpenTable(sSql, false, "dtDailyEmpRate");
                            if (bConn == false)
                            {
                                ErrMsg = DbConn.ErrMsg;
                            }

                            if (DbConn.dbDataSet.Tables["dtDailyEmpRate"].Rows.Count > 0)
                            {
                                DataRow drRate = DbConn.dbDataSet.Tables["dtDailyEmpRate"].Rows[0];
                                if (!string.IsNullOrEmpty(drRate["HOURLYRATE"].ToString().Trim()))
                                {
                                    strHourRate = System.Convert.ToDecimal(drRate["HOURLYRATE"].ToString().Trim()).ToString("0.00");
                                }
                                if (!string.IsNullOrEmpty(drRate["DAILYRATE"].ToString().Trim()))
                                {
                                    strDailyRate = System.Convert.ToDecimal(drRate["DAILYRATE"].ToString().Trim()).ToString("0.00");
                                }
                            }

                            // Eight lines in a fixed order: employee number, NRIC and gender, type
                            // and department, basic salary, daily then hourly rate, hired and
                            // resigned dates, last payment, and bank account.
                            string[] otherInfo = new string[] { newDt.Rows[j]["EMP_NO"].ToString().Trim(), strNric + "  " + strGender, strPaytype + "  " + strDept, strBasicSalary, "Daily/Hour Rate : " + strDailyRate + " / " + strHourRate, "Hired/Resigned Date: " + strHired + " / " + strResigned, strLastPayment, strBankAccount };
                            int iInfo = 0;
                            // The eight lines go into EMP_NO_N of the block's first eight rows,
                            // and the first line keeps the employee number. The minimum block size
                            // of eight set earlier gives room for all of them.
                            for (int iH = 0; iH < dtPayroll.Rows.Count; iH++)
                            {
                                if (dtPayroll.Rows[iH]["EMP_NO"].ToString() == newDt.Rows[j]["EMP_NO"].ToString().Trim())
                                {
                                    dtPayroll.Rows[iH]["EMP_NO_N"] = otherInfo[iInfo].ToString();
                                    iInfo = iInfo + 1;

                                    if (iInfo == 8)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without employee details only two lines are shown. They are appended
                            // as new rows after the block rather than written into it.
                            string[] otherInfo = new string[] { "Hired/Resigned Date: " + strHired + " / " + strResigned, strLastPayment };
                            // The totals row already carries the employee number in EMP_NO_N; this
                            // writes the same value again and stops at the first matching row.
                            for (int iH = 0; iH < dtPayroll.Rows.Count; iH++)
                            {
                                if (dtPayroll.Rows[iH]["EMP_NO"].ToString() == newDt.Rows[j]["EMP_NO"].ToString().Trim())
                                {
                                    dtPayroll.Rows[iH]["EMP_NO_N"] = newDt.Rows[j]["EMP_NO"].ToString().Trim();
                                    break;
                                }
                            }

                            // Each appended line gets the next ID. After a block with ID 1, the
                            // hired/resigned line is ID 2 and the last-payment line is ID 3; these
                            // rows carry no amounts.
                            for (int iInfo = 0; iInfo < otherInfo.Length; iInfo++)
                            {
                                iRowId = iRowId + 1;
                                dr = dtPayroll.NewRow();
                                dr["ID"] = iRowId;
                                dr["EMP_NO"] = newDt.Rows[j]["EMP_NO"].ToString().Trim();
                                dr["EMP_NAME"] = newDt.Rows[j]["EMP_NAME"].ToString().Trim();
                                dr["GB1"] = newDt.Rows[j]["GB1"].ToString().Trim();
                                dr["GB2"] = newDt.Rows[j]["GB2"].ToString().Trim();
                                dr["EMP_NO_N"] = otherInfo[iInfo].ToString();
                                dtPayroll.Rows.Add(dr);
                            }
                        }

                        // The two per-employee lookup tables are dropped at the end of each pass,
                        // so they do not remain in the returned dataset.
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtEmpDetails"]);
                        DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtBasicSalary"]);
                    }

                    // dtPayroll is added under the name TRXTABLENEW, next to TRXTABLE, which stays
                    // in the dataset with only its GB values reformatted.
                    dtPayroll.TableName = "TRXTABLENEW";
                    DbConn.dbDataSet.Tables.Add(dtPayroll);
                }
            }
            else
            {
                // Same columns as dtPayroll in the populated branch, in the same order, so the
                // table has one shape either way.
                DataTable newDt = new DataTable();
                newDt.Columns.Add("ID", typeof(int));
                newDt.Columns.Add("EMP_NO", typeof(string));
                newDt.Columns.Add("EMP_NO_N", typeof(string));
                newDt.Columns.Add("EMP_NAME", typeof(string));
                newDt.Columns.Add("EMP_NAME_N", typeof(string));
                newDt.Columns.Add("BASIC_SALARY", typeof(double));
                newDt.Columns.Add("GROSS_SALARY", typeof(double));
                newDt.Columns.Add("NPL", typeof(double));
                newDt.Columns.Add("REST", typeof(double));
                newDt.Columns.Add("SHIFT", typeof(double));
                newDt.Columns.Add("NETPAY", typeof(double));
                newDt.Columns.Add("EeEPF", typeof(double));
                newDt.Columns.Add("EeSOCSO", typeof(double));
                newDt.Columns.Add("EeEIS", typeof(double));
                newDt.Columns.Add("ErEPF", typeof(double));
                newDt.Columns.Add("ErSOCSO", typeof(double));
                newDt.Columns.Add("ErEIS", typeof(double));
                newDt.Columns.Add("HRD", typeof(double));
                newDt.Columns.Add("GB1", typeof(string));
                newDt.Columns.Add("GB2", typeof(string));
                newDt.Columns.Add("ALWCODE", typeof(string));
                newDt.Columns.Add("ALWAMT", typeof(double));
                newDt.Columns.Add("DEDUCTCODE", typeof(string));
                newDt.Columns.Add("DEDUCTAMT", typeof(double));
                newDt.Columns.Add("OTCODE", typeof(string));
                newDt.Columns.Add("OTCODEHR", typeof(double));
                newDt.Columns.Add("OTCODEAMT", typeof(double));
                newDt.TableName = "TRXTABLENEW";
                DbConn.dbDataSet.Tables.Add(newDt);
            }

            // Runs last because it sums ErEIS and HRD out of TRXTABLENEW, which exists only from
            // this point on.
            AddEmployerColumn(ref DbConn, parameters[DbConn.ParamSyntax + "PERIODFROM"].ToString().Substring(0, 4));
            #endregion

            // The caller receives every table produced above, including TRXTABLE and the extended
            // summaries; lookup tables removed along the way are not in it.
            return DbConn.dbDataSet;
        }

        #region GetAllCodeDesc

        /// <summary>
        /// Reads every RD_DESC from PPARA_RD and joins them with "','" between entries but no outer
        /// quotes, which the caller adds. For rows A and B the result is A','B; an empty table
        /// gives "".
        /// </summary>
        private string GetAllRestCode(ref DbConnect DbConn)
        {
            string strAllRestCode = string.Empty;
            string sSql = string.Empty;
            sSql = "SELECT RD_DESC FROM PPARA_RD";
            bool bConn = DbConn.OpenTable(sSql, false, "RestCodeTable");
            if (bConn == false)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            if (DbConn.dbDataSet.Tables["RestCodeTable"].Rows.Count > 0)
            {
                for (int iResult = 0; iResult < DbConn.dbDataSet.Tables["RestCodeTable"].Rows.Count; iResult++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["RestCodeTable"].Rows[iResult];
                    if (iResult != DbConn.dbDataSet.Tables["RestCodeTable"].Rows.Count - 1)
                    {
                        strAllRestCode = strAllRestCode + dr["RD_DESC"].ToString().Trim() + "','";
                    }
                    else
                    {
                        strAllRestCode = strAllRestCode + dr["RD_DESC"].ToString().Trim();
                    }
                }
            }

            // The lookup table is removed before returning, so it does not stay in DbConn's
            // dataset.
            DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["RestCodeTable"]);
            return strAllRestCode;
        }

        /// <summary>
        /// Same joining as GetAllRestCode, over SHIFT_DESC in PPARA_SF. The result feeds the SHIFT
        /// total and excludes shift earnings from the allowance rows.
        /// </summary>
        private string GetAllShiftCode(ref DbConnect DbConn)
        {
            string strAllShiftCode = string.Empty;
            string sSql = string.Empty;
            sSql = "SELECT SHIFT_DESC FROM PPARA_SF";
            bool bConn = DbConn.OpenTable(sSql, false, "ShiftCodeTable");
            if (bConn == false)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            if (DbConn.dbDataSet.Tables["ShiftCodeTable"].Rows.Count > 0)
            {
                for (int iResult = 0; iResult < DbConn.dbDataSet.Tables["ShiftCodeTable"].Rows.Count; iResult++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["ShiftCodeTable"].Rows[iResult];
                    if (iResult != DbConn.dbDataSet.Tables["ShiftCodeTable"].Rows.Count - 1)
                    {
                        strAllShiftCode = strAllShiftCode + dr["SHIFT_DESC"].ToString().Trim() + "','";
                    }
                    else
                    {
                        strAllShiftCode = strAllShiftCode + dr["SHIFT_DESC"].ToString().Trim();
                    }
                }
            }

            DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["ShiftCodeTable"]);
            return strAllShiftCode;
        }

        /// <summary>
        /// Same joining as GetAllRestCode, over OT_DESC in PPARA_OT.
        /// </summary>
        private string GetAllOTCode(ref DbConnect DbConn)
        {
            string strAllOTCode = string.Empty;
            string sSql = string.Empty;
            sSql = "SELECT OT_DESC FROM PPARA_OT";
            bool bConn = DbConn.OpenTable(sSql, false, "OTCodeTable");
            if (bConn == false)
            {
                ErrMsg = DbConn.ErrMsg;
            }

            if (DbConn.dbDataSet.Tables["OTCodeTable"].Rows.Count > 0)
            {
                for (int iResult = 0; iResult < DbConn.dbDataSet.Tables["OTCodeTable"].Rows.Count; iResult++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["OTCodeTable"].Rows[iResult];
                    if (iResult != DbConn.dbDataSet.Tables["OTCodeTable"].Rows.Count - 1)
                    {
                        strAllOTCode = strAllOTCode + dr["OT_DESC"].ToString().Trim() + "','";
                    }
                    else
                    {
                        strAllOTCode = strAllOTCode + dr["OT_DESC"].ToString().Trim();
                    }
                }
            }

            DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["OTCodeTable"]);
            return strAllOTCode;
        }

        /// <summary>
        /// Gives each ADTABLE and ADTOTAL row the codes for its ALLOWANCE and DEDUCTION
        /// descriptions, looked up in ALLOWNCE for sYear. A description with no match gets an empty
        /// code.
        /// </summary>
        private void AddADTABLEColumn(ref DbConnect DbConn, string sYear)
        {
            // Each table gets its own DataColumn objects, because a DataColumn can belong to only
            // one DataTable and adding the same instance to a second table throws.
            DataColumn dcTextCol = new DataColumn("ALWCODE", typeof(string));
            DataColumn dcTextCol2 = new DataColumn("DEDUCTCODE", typeof(string));

            DataColumn dcTextColTotal = new DataColumn("ALWCODE", typeof(string));
            DataColumn dcTextCol2Total = new DataColumn("DEDUCTCODE", typeof(string));

            // The columns are added unconditionally, so this must run only once per dataset; a
            // second Add of ALWCODE would throw DuplicateNameException.
            DbConn.dbDataSet.Tables["ADTABLE"].Columns.Add(dcTextCol);
            DbConn.dbDataSet.Tables["ADTABLE"].Columns.Add(dcTextCol2);

            DbConn.dbDataSet.Tables["ADTOTAL"].Columns.Add(dcTextColTotal);
            DbConn.dbDataSet.Tables["ADTOTAL"].Columns.Add(dcTextCol2Total);

            string sSql = string.Empty;
            bool bConn = false;

            if (DbConn.dbDataSet.Tables["ADTABLE"].Rows.Count > 0)
            {
                for (int iResult = 0; iResult < DbConn.dbDataSet.Tables["ADTABLE"].Rows.Count; iResult++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["ADTABLE"].Rows[iResult];

                    // Two lookups run per row, one for the allowance text and one for the
                    // deduction text. Each takes ALLOW_CODE from the first matching row, trimmed.
                    sSql = "SELECT ISNULL(RTRIM(ALLOW_CODE), '') ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE [YEAR] = '" + sYear.Replace("'", "''") + "' AND [DESC] = '" + 
                        dr["ALLOWANCE"].ToString().Trim().Replace("'", "''") + "'";
                    bConn = DbConn.OpenTable(sSql, false, "AlwCodeAD");
                    if (bConn == false)
                    {
                        ErrMsg = DbConn.ErrMsg;
                    }

                    if (DbConn.dbDataSet.Tables["AlwCodeAD"].Rows.Count > 0)
                    {
                        DataRow drAll = DbConn.dbDataSet.Tables["AlwCodeAD"].Rows[0];
                        dr.SetField<string>("ALWCODE", drAll["ALLOW_CODE"].ToString().Trim());
                    }
                    else
                    {
                        dr.SetField<string>("ALWCODE", "");
                    }

                    sSql = "SELECT ISNULL(RTRIM(ALLOW_CODE), '') ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE [YEAR] = '" + sYear.Replace("'", "''") + "' AND [DESC] = '" + 
                        dr["DEDUCTION"].ToString().Trim().Replace("'", "''") + "'";
                    bConn = DbConn.OpenTable(sSql, false, "DeductCodeAD");
                    if (bConn == false)
                    {
                        ErrMsg = DbConn.ErrMsg;
                    }

                    if (DbConn.dbDataSet.Tables["DeductCodeAD"].Rows.Count > 0)
                    {
                        DataRow drDe = DbConn.dbDataSet.Tables["DeductCodeAD"].Rows[0];
                        dr.SetField<string>("DEDUCTCODE", drDe["ALLOW_CODE"].ToString().Trim());
                    }
                    else
                    {
                        dr.SetField<string>("DEDUCTCODE", "");
                    }
                }

                // The lookup tables are removed only when ADTABLE had rows, since only then were
                // they opened.
                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["AlwCodeAD"]);
                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["DeductCodeAD"]);
            }

            // ADTOTAL gets the same treatment, using its own lookup table names.
            if (DbConn.dbDataSet.Tables["ADTOTAL"].Rows.Count > 0)
            {
                for (int iResult = 0; iResult < DbConn.dbDataSet.Tables["ADTOTAL"].Rows.Count; iResult++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["ADTOTAL"].Rows[iResult];

                    sSql = "SELECT ISNULL(RTRIM(ALLOW_CODE), '') ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE [YEAR] = '" + sYear.Replace("'", "''") + "' AND [DESC] = '" + 
                        dr["ALLOWANCE"].ToString().Trim().Replace("'", "''") + "'";
                    bConn = DbConn.OpenTable(sSql, false, "AlwCodeADTotal");
                    if (bConn == false)
                    {
                        ErrMsg = DbConn.ErrMsg;
                    }

                    if (DbConn.dbDataSet.Tables["AlwCodeADTotal"].Rows.Count > 0)
                    {
                        DataRow drAll = DbConn.dbDataSet.Tables["AlwCodeADTotal"].Rows[0];
                        dr.SetField<string>("ALWCODE", drAll["ALLOW_CODE"].ToString().Trim());

                    }
                    else
                    {
                        dr.SetField<string>("ALWCODE", "");
                    }

                    sSql = "SELECT ISNULL(RTRIM(ALLOW_CODE), '') ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE [YEAR] = '" + sYear.Replace("'", "''") + "' AND [DESC] = '" + 
                        dr["DEDUCTION"].ToString().Trim().Replace("'", "''") + "'";
                    bConn = DbConn.OpenTable(sSql, false, "DeductCodeADTotal");
                    if (bConn == false)
                    {
                        ErrMsg = DbConn.ErrMsg;
                    }

                    if (DbConn.dbDataSet.Tables["DeductCodeADTotal"].Rows.Count > 0)
                    {
                        DataRow drDe = DbConn.dbDataSet.Tables["DeductCodeADTotal"].Rows[0];
                        dr.SetField<string>("DEDUCTCODE", drDe["ALLOW_CODE"].ToString().Trim());
                    }
                    else
                    {
                        dr.SetField<string>("DEDUCTCODE", "");
                    }
                }

                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["AlwCodeADTotal"]);
                DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["DeductCodeADTotal"]);
            }
        }

        private void AddSUMTABLEColumn(ref DbConnect DbConn, string sYear)
        {
            DataColumn dcTextCol = new DataColumn("DEDUCTANDPCB", typeof(double));
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(dcTextCol);

            DataColumn dcTextColTotal = new DataColumn("DEDUCTANDPCB", typeof(double));
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(dcTextColTotal);

            if (DbConn.dbDataSet.Tables["SUMTABLE"].Rows.Count > 0)
            {
                for (int iResult = 0; iResult < DbConn.dbDataSet.Tables["SUMTABLE"].Rows.Count; iResult++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["SUMTABLE"].Rows[iResult];
                    double dTotalDeductPCB = 0.00;
                    dTotalDeductPCB = System.Convert.ToDouble(dr["Deductions"].ToString().Trim()) + System.Convert.ToDouble(dr["PCB"].ToString().Trim());
                    dr.SetField<double>("DEDUCTANDPCB", dTotalDeductPCB);
                }
            }

            if (DbConn.dbDataSet.Tables["COMTOTAL"].Rows.Count > 0)
            {
                for (int iResult = 0; iResult < DbConn.dbDataSet.Tables["COMTOTAL"].Rows.Count; iResult++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["COMTOTAL"].Rows[iResult];
                    double dTotalDeductPCB = 0.00;
                    dTotalDeductPCB = System.Convert.ToDouble(dr["Deductions"].ToString().Trim()) + System.Convert.ToDouble(dr["PCB"].ToString().Trim());
                    dr.SetField<double>("DEDUCTANDPCB", dTotalDeductPCB);
                }
            }

        }

        /// <summary>
        /// Adds ErEIS and HRD to SUMTABLE and COMTOTAL. Each SUMTABLE row gets the sum over
        /// TRXTABLENEW rows with the same GB1, and COMTOTAL row 0 gets the sum over all SUMTABLE
        /// groups.
        /// </summary>
        private void AddEmployerColumn(ref DbConnect DbConn, string sYear)
        {
            DataColumn dcTextCol = new DataColumn("ErEIS", typeof(double));
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(dcTextCol);

            DataColumn dcTextColTotal = new DataColumn("ErEIS", typeof(double));
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(dcTextColTotal);

            DataColumn dcTextCol1 = new DataColumn("HRD", typeof(double));
            DbConn.dbDataSet.Tables["SUMTABLE"].Columns.Add(dcTextCol1);

            DataColumn dcTextColTotal1 = new DataColumn("HRD", typeof(double));
            DbConn.dbDataSet.Tables["COMTOTAL"].Columns.Add(dcTextColTotal1);

            string sCode = string.Empty;

            // Runs only when both tables have rows; otherwise the new columns stay DBNull.
            if (DbConn.dbDataSet.Tables["TRXTABLENEW"].Rows.Count > 0 && DbConn.dbDataSet.Tables["SUMTABLE"].Rows.Count > 0)
            {
                double dTotalAmt = 0;
                double dTotalAmtHRD = 0;
                for (int i = 0; i < DbConn.dbDataSet.Tables["SUMTABLE"].Rows.Count; i++)
                {
                    DataRow drSUM = DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i];
                    // The IS NOT NULL filter keeps only each employee's totals row, because filler
                    // and detail rows leave ErEIS and HRD unset. For example, two employees in one
                    // group with ErEIS 5.00 and 7.50 give that SUMTABLE row 12.50.
                    DataRow[] drErEIS = DbConn.dbDataSet.Tables["TRXTABLENEW"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "'" + " AND ErEIS IS NOT NULL");
                    if (drErEIS.Length > 0)
                    {
                        double dErEIS = 0;
                        for (int j = 0; j < drErEIS.Length; j++)
                        {
                            dErEIS = dErEIS + System.Convert.ToDouble(drErEIS[j]["ErEIS"]);
                            // Grand totals accumulate across all groups here, so COMTOTAL ends up
                            // with the sum of the per-group values. A group with no matching rows
                            // leaves its SUMTABLE cell DBNull and adds nothing.
                            dTotalAmt = dTotalAmt + System.Convert.ToDouble(drErEIS[j]["ErEIS"]);
                        }
                        drSUM.SetField<double>("ErEIS", dErEIS);
                    }

                    DataRow[] drErHRD = DbConn.dbDataSet.Tables["TRXTABLENEW"].Select("GB1 = '" + DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i]["GB1"].ToString().Trim().Replace("'", "''") + "'" + " AND HRD IS NOT NULL");
                    if (drErHRD.Length > 0)
                    {
                        double dErHRD = 0;
                        for (int j = 0; j < drErHRD.Length; j++)
                        {
                            dErHRD = dErHRD + System.Convert.ToDouble(drErHRD[j]["HRD"]);
                            dTotalAmtHRD = dTotalAmtHRD + System.Convert.ToDouble(drErHRD[j]["HRD"]);
                        }
                        drSUM.SetField<double>("HRD", dErHRD);
                    }

                    sCode = string.Empty;
                }

                // Requires COMTOTAL to have at least one row; the totals go into its first row.
                DataRow drCOM = DbConn.dbDataSet.Tables["COMTOTAL"].Rows[0];
                drCOM.SetField<double>("ErEIS", dTotalAmt);
                drCOM.SetField<double>("HRD", dTotalAmtHRD);
            }
        }

        /// <summary>
        /// Rewrites GB1, and in TRXTABLE also GB2, from "code(desc)" to "(code - desc)". For
        /// "D01(Sales)" the part before '(' is D01 and the part after is "Sales)"; dropping its
        /// last character gives "(D01 - Sales)". With no grouping chosen the column is set to "".
        /// </summary>
        private void UpdateSortGBColumn(ref DbConnect DbConn, ReportUtility reportUtil)
        {
            string sCode = string.Empty;
            if (DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["TRXTABLE"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["TRXTABLE"].Rows[i];

                    string sGB1Code = string.Empty;
                    string sGB1Desc = string.Empty;

                    string sGB2Code = string.Empty;
                    string sGB2Desc = string.Empty;

                    if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                    {
                        // When grouping is on, the value must contain '(' with at least one
                        // character after it. Without '(' Split gives one element and index 1
                        // throws IndexOutOfRangeException; with nothing after it, Remove(-1)
                        // throws ArgumentOutOfRangeException.
                        sGB1Code = dr["GB1"].ToString().Trim().Split('(')[0];
                        sGB1Desc = dr["GB1"].ToString().Trim().Split('(')[1];
                        dr.SetField<string>("GB1", "(" + sGB1Code + " - " + sGB1Desc.Remove(sGB1Desc.Length - 1) + ")");
                    }
                    else
                    {
                        dr.SetField<string>("GB1", "");
                    }

                    if (!string.IsNullOrEmpty(reportUtil.GroupBy2))
                    {
                        sGB2Code = dr["GB2"].ToString().Trim().Split('(')[0];
                        sGB2Desc = dr["GB2"].ToString().Trim().Split('(')[1];
                        dr.SetField<string>("GB2", "(" + sGB2Code + " - " + sGB2Desc.Remove(sGB2Desc.Length - 1) + ")");
                    }
                    else
                    {
                        dr.SetField<string>("GB2", "");
                    }
                }
            }

            // SUMTABLE, ADTABLE and EMPCOUNTGB1 were built with GB2 blank, so only GB1 is
            // reformatted in them; COMTOTAL, ADTOTAL and EMPCOUNT are left untouched.
            if (DbConn.dbDataSet.Tables["SUMTABLE"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["SUMTABLE"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["SUMTABLE"].Rows[i];
                    string sGB1Code = string.Empty;
                    string sGB1Desc = string.Empty;

                    if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                    {
                        sGB1Code = dr["GB1"].ToString().Trim().Split('(')[0];
                        sGB1Desc = dr["GB1"].ToString().Trim().Split('(')[1];
                        dr.SetField<string>("GB1", "(" + sGB1Code + " - " + sGB1Desc.Remove(sGB1Desc.Length - 1) + ")");
                    }
                    else
                    {
                        dr.SetField<string>("GB1", "");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["ADTABLE"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["ADTABLE"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["ADTABLE"].Rows[i];
                    string sGB1Code = string.Empty;
                    string sGB1Desc = string.Empty;

                    if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                    {
                        sGB1Code = dr["GB1"].ToString().Trim().Split('(')[0];
                        sGB1Desc = dr["GB1"].ToString().Trim().Split('(')[1];
                        dr.SetField<string>("GB1", "(" + sGB1Code + " - " + sGB1Desc.Remove(sGB1Desc.Length - 1) + ")");
                    }
                    else
                    {
                        dr.SetField<string>("GB1", "");
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["EMPCOUNTGB1"].Rows.Count > 0)
            {
                for (int i = 0; i < DbConn.dbDataSet.Tables["EMPCOUNTGB1"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["EMPCOUNTGB1"].Rows[i];
                    string sGB1Code = string.Empty;
                    string sGB1Desc = string.Empty;

                    if (!string.IsNullOrEmpty(reportUtil.GroupBy1))
                    {
                        sGB1Code = dr["GB1"].ToString().Trim().Split('(')[0];
                        sGB1Desc = dr["GB1"].ToString().Trim().Split('(')[1];
                        dr.SetField<string>("GB1", "(" + sGB1Code + " - " + sGB1Desc.Remove(sGB1Desc.Length - 1) + ")");
                    }
                    else
                    {
                        dr.SetField<string>("GB1", "");
                    }
                }
            }
        }

        #endregion
    }
}
