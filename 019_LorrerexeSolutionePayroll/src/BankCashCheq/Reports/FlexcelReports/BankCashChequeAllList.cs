/*
 * Produces an Excel list of each employee's bank, cash, cheque, TT, hold and negative pay amounts
 * with FlexCel, optionally grouped two levels deep. GenerateReport opens the template that
 * ReportTemplateFilePath picks, then calls SetData, then BindParam, then runs the report. The
 * order matters because reading AllList inside SetData is what sets the count totals that
 * ReportParam later reads. SetData can also change GB2 to NONE, which changes what GroupBy2
 * returns to the parameters. Column names in the row table are tied to the GroupBy member names,
 * so renaming either side breaks the regrouping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Diagnostics;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.FlexcelReports
{
    /// <summary>
    /// One report row, filled from the columns of ds.Tables[0] by CreateListFromTable. A default
    /// instance also serves as the single placeholder row when there is no data.
    /// </summary>
    public class BankCashChequeAllList
    {
        /// <summary>
        /// Sets the grouping code and description columns to empty strings rather than null.
        /// USERID, EMP_CODE, EMP_NAME and REMARK stay null.
        /// </summary>
        public BankCashChequeAllList()
        {
            this.COMPANY = string.Empty;
            this.DEPT_CODE = string.Empty;
            this.CST_CODE = string.Empty;
            this.SECT_CODE = string.Empty;
            this.CAT_CODE = string.Empty;
            this.DIV_CODE = string.Empty;
            this.CATDESC = string.Empty;
            this.COMDESC = string.Empty;
            this.CSTDESC = string.Empty;
            this.DEPDESC = string.Empty;
            this.DIVDESC = string.Empty;
            this.SECDESC = string.Empty;
            this.NONE = string.Empty;
            this.NONDESC = string.Empty;
            this.REFERENCE_NO = string.Empty;
            this.IDENTIFICATION = string.Empty;
        }
        
        public string USERID { get; set; }
        public string DEPT_CODE { get; set; }
        public string CAT_CODE { get; set; }
        public string CST_CODE { get; set; }
        public string SECT_CODE { get; set; }
        public string DIV_CODE { get; set; }
        /// <summary>
        /// NONE and NONDESC exist so that grouping by GroupBy.NONE can still find a "NONE" column
        /// and a "NONDESC" column to rename.
        /// </summary>
        public string NONE { get; set; }
        public string EMP_CODE { get; set; }
        public string EMP_NAME { get; set; }
        public double BANKAMT { get; set; }
        public double CASHAMT { get; set; }
        public double CHEQAMT { get; set; }
        public double HOLD { get; set; }
        public double TTAMT { get; set; }
        public double NEGATIVEAMT { get; set; }
        public double TOTALAMT { get; set; }
        public string COMPANY { get; set; }
        public string DEPDESC { get; set; }
        public string CATDESC { get; set; }
        public string CSTDESC { get; set; }
        public string SECDESC { get; set; }
        public string DIVDESC { get; set; }
        public string COMDESC { get; set; }
        public string NONDESC { get; set; }
        public string REMARK { get; set; }
        public string REFERENCE_NO { get; set; }
        public string IDENTIFICATION { get; set; }

    }
    /// <summary>
    /// Adds template choice, sorting, count totals and two-level grouping to the shared
    /// bank/cash/cheque model, for the all-payments list.
    /// </summary>
    public class BankCashChequeAllModal : BankCashChequeModal
    {
        public BankCashChequeAllModal(DataSet ds,BankCashChequeModal.Sorting sortBy)
            : base(ds, sortBy)
        {
        
        }
        /// <summary>
        /// The flags are checked in a fixed order: remark, then hold-only, then include-hold, then
        /// plain. For example, IsIncludeRemark wins even when HoldReport is also set.
        /// </summary>
        public string ReportTemplateFilePath
        {
            get
            {
                if (HttpContext.Current != null)
                {
                    if (IsIncludeRemark)
                        return HttpContext.Current.Server.MapPath("Reports\\FlexcelReports\\AllList\\AllListRemark_Landscape.xls");
                    else if (HoldReport)
                        return HttpContext.Current.Server.MapPath("Reports\\FlexcelReports\\AllList\\Holding.xls");
                    else if (IncludeHold)
                        return HttpContext.Current.Server.MapPath("Reports\\FlexcelReports\\AllList\\AllListWithHolding.xls");
                    else
                        return HttpContext.Current.Server.MapPath("Reports\\FlexcelReports\\AllList\\AllList.xls");
                }
                else
                {
                    // Outside a web request, the templates are looked up in the folder of this
                    // source file, taken from the current stack frame's file information.
                    string codebase = new StackTrace(true).GetFrame(0).GetFileName();
                    string location = codebase.Substring(0, codebase.LastIndexOf("\\"));
                    if (IsIncludeRemark)
                        return location + "\\AllListRemark_Landscape.xls";
                    else if (HoldReport)
                        return location + "\\Holding.xls";
                    else if (IncludeHold)
                        return location + "\\AllListWithHolding.xls";
                    else
                        return location + "\\AllList.xls";
                   
                }
            }
        }
        /// <summary>
        /// Each read rebuilds and re-sorts the rows and recomputes every total as a side effect.
        /// With no rows, a single blank row is used so the template still renders, and the sort
        /// check is skipped.
        /// </summary>
        public DataTable AllList
        {
            get
            {
                List<BankCashChequeAllList> lists = Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.CreateListFromTable<BankCashChequeAllList>(ds.Tables[0]);
                if (lists.Count > 0)
                {
                    switch (SortBy)
                    {
                        case Sorting.BANK_AC_NO:
                            // Sorting by bank account is rejected for this report type.
                            throw new Exception("Bank Account Number cannot be sorted under this report Type.");
                        case Sorting.EMP_NAME:
                            lists = lists.OrderBy(l => l.EMP_NAME).ToList();
                            break;
                        case Sorting.EMPCODE:
                            lists = lists.OrderBy(l => l.EMP_CODE).ToList();
                            break;
                        default:
                            throw new Exception("Sorting not defined under Bank Account No,Employee Name or Employee Code.");
                    }
                }
                else
                    lists = new List<BankCashChequeAllList>() { new BankCashChequeAllList() };

                // Each total counts rows, not amounts. For example, bank amounts of 100, 0 and 50
                // give BankTotal 2. NegativeTotal counts values below zero.
                this.BankTotal = lists.Count(b => b.BANKAMT > 0);
                this.CashTotal = lists.Count(b => b.CASHAMT > 0);
                this.ChequeTotal = lists.Count(b => b.CHEQAMT > 0);
                this.HoldTotal = lists.Count(b => b.HOLD > 0);
                this.TTTotal = lists.Count(b => b.TTAMT > 0);
                this.NegativeTotal = lists.Count(b => b.NEGATIVEAMT < 0);
                // With no data this is 1, because it includes the placeholder row.
                this.AllTotal=lists.Count();
                return Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.CreateDataTable<BankCashChequeAllList>(lists, "dtAllList");
            }
        }
        /// <summary>
        /// Builds on the base dictionary. Dictionary.Add throws if the base already holds any of
        /// these keys. The totals are only correct after AllList has been read, which
        /// GenerateReport does in SetData.
        /// </summary>
        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> dic = base.ReportParam;
                if (!HoldReport)
                {
                    dic.Add("GroupBy1", GroupBy1);
                    dic.Add("GroupBy2", GroupBy2);
                    // This equals Group2NewPage || Group1NewPage, so a page break on the inner
                    // group forces one on the outer group too.
                    dic.Add("Group1NewPage", Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.BooleanToString(Group2NewPage ? Group2NewPage : Group1NewPage));
                    dic.Add("Group2NewPage", Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.BooleanToString(Group2NewPage));
                    dic.Add("Group1Subtotal", Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.BooleanToString(Group1Subtotal));
                    dic.Add("Group2Subtotal", Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.BooleanToString(Group2Subtotal));
                    dic.Add("BankTotal", this.BankTotal.ToString());
                    dic.Add("CashTotal", this.CashTotal.ToString());
                    dic.Add("ChequeTotal", this.ChequeTotal.ToString());
                    dic.Add("TTTotal", this.TTTotal.ToString());
                    dic.Add("NegativeTotal", this.NegativeTotal.ToString());
                    dic.Add("AllTotal", this.AllTotal.ToString());
                    dic.Add("HoldTotal", this.HoldTotal.ToString());
                }
                else {
                    dic.Add("SortedBy", SortingDescription);
                }
                return dic;
            }
        }
        public bool Group1NewPage { get; set; }
        public bool Group2NewPage { get; set; }
        public bool Group1Subtotal { get; set; }
        public bool Group2Subtotal { get; set; }
        public int BankTotal { get; set; }
        public int CashTotal { get; set; }
        public int ChequeTotal { get; set; }
        public int TTTotal { get; set; }
        public int NegativeTotal { get; set; }
        public int AllTotal { get; set; }
        public int HoldTotal { get; set; }
        /// <summary>
        /// Gives the label for the first grouping. NONE is rejected because the first level is
        /// required.
        /// </summary>
        public string GroupBy1
        {
            get
            {
                switch (GB1)
			    {
                    case GroupBy.DEPT_CODE:
                        return "DEPARTMENT";
                    case GroupBy.CAT_CODE:
                        return "CATEGORY";
                    case GroupBy.CST_CODE:
                        return "COST-CENTRE";
                    case GroupBy.SECT_CODE:
                        return "SECTION";
                    case GroupBy.DIV_CODE:
                        return "DIVISION";
                    case GroupBy.COMPANY:
                        return "COMPANY";
                    case GroupBy.NONE:
                        throw new Exception("1st Group cannot be NONE.");
				 default:
                        throw new Exception("1st Group is not one of the options below: COMPANY,DEPARTMENT,COST_CENTRE,SECTION,CATEOGRY,DIVISION.");
			    }
            }
        }
        /// <summary>
        /// Unlike the first level, NONE is allowed here and means there is no second grouping.
        /// </summary>
        public string GroupBy2
        {
            get
            {
                switch (GB2)
			    {
                    case GroupBy.DEPT_CODE:
                        return "DEPARTMENT";
                    case GroupBy.CAT_CODE:
                        return "CATEGORY";
                    case GroupBy.CST_CODE:
                        return "COST-CENTRE";
                    case GroupBy.SECT_CODE:
                        return "SECTION";
                    case GroupBy.DIV_CODE:
                        return "DIVISION";
                    case GroupBy.COMPANY:
                        return "COMPANY";
                    case GroupBy.NONE:
                        return "NONE";
				 default:
                        throw new Exception("2nd Group is not one of the options below: COMPANY,DEPARTMENT,COST_CENTRE,SECTION,CATEOGRY,DIVISION.");
			    }
            }
        }
        /// <summary>
        /// An unset GroupBy defaults to COMPANY, its first member. If both levels are left unset,
        /// SetData turns GB2 into NONE.
        /// </summary>
        public GroupBy GB1 { get; set; }
        public GroupBy GB2 { get; set; }
        protected override void BindParam(FlexCelReport fr)
        {
            Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports.FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }
        public override string GetTemplateFilePath()
        {
            return ReportTemplateFilePath;
        }
        protected override void SetData(FlexCelReport fr)
        {
            // With equal levels, the second rename would look up a column already renamed to GB1.
            // The lookup would return null and the rename would throw.
            if (GB1 == GB2)
                GB2 = GroupBy.NONE;
            DataTable dt = AllList;
            if (!HoldReport)
            {
                // The column name is derived from the enum member name. For example, DEPT_CODE
                // becomes GB1, and "DEP"+"DESC" (DEPDESC) becomes GB1DESC. This lets one template
                // use generic GB1/GB2 columns for any grouping.
                dt.Columns[GB1.ToString()].ColumnName = "GB1";
                dt.Columns[GB1.ToString().Substring(0, 3) + "DESC"].ColumnName = "GB1DESC";
                dt.Columns[GB2.ToString()].ColumnName = "GB2";
                dt.Columns[GB2.ToString().Substring(0, 3) + "DESC"].ColumnName = "GB2DESC";
                // The EMPCODE member maps to the EMP_CODE column, while EMP_NAME is used
                // unchanged. For example: "GB1 asc, GB2 asc,EMP_NAME asc".
                dt.DefaultView.Sort = "GB1 asc, GB2 asc," + (SortBy.ToString() == "EMPCODE" ? "EMP_CODE" : SortBy.ToString()) + " asc";
            }
            else
                dt.DefaultView.Sort = (SortBy.ToString() == "EMPCODE" ? "EMP_CODE" : SortBy.ToString()) + " asc";
            // Copies the rows into a new table in view order, so the sort is fixed in the data.
            dt = dt.DefaultView.ToTable();
            // The leading auto-increment Col1 is not in the source table, so loading fills it 1,
            // 2, 3… in sorted order. This gives the template a running row number.
            DataTable dtSort = new DataTable(dt.TableName);
            DataColumn dc = new DataColumn("Col1");
            dc.AutoIncrement = true;
            dc.AutoIncrementSeed = 1;
            dc.AutoIncrementStep = 1;
            dc.DataType = typeof(int);
            dtSort.Columns.Add(dc);
            dtSort.BeginLoadData();
            DataTableReader dtr = new DataTableReader(dt);
            dtSort.Load(dtr);
            dtSort.EndLoadData();
            // The name must match the data range used in the template.
            fr.AddTable("dtAllList", dtSort);
        }
        /// <summary>
        /// SetData must run before BindParam so that the totals are set. The workbook is returned
        /// filled in, while the FlexCelReport is disposed.
        /// </summary>
        public override XlsFile GenerateReport()
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(GetTemplateFilePath());
            using (FlexCelReport fr = new FlexCelReport())
            {
                SetData(fr);
                BindParam(fr);
                fr.Run(xls);
                return xls;
            }
        }
        /// <summary>
        /// Member names double as column names, and their first three letters plus "DESC" name the
        /// description columns.
        /// </summary>
        public enum GroupBy
        {
            COMPANY,DEPT_CODE,CST_CODE,SECT_CODE,CAT_CODE,DIV_CODE,NONE,
        }
    }
}
