/*
 * Produces the FlexCel bank transfer listing from the first table of the DataSet held by the base
 * model. The caller sets the grouping and page flags, then GenerateReport opens one of four .xls
 * templates picked by the bank and branch grouping flags, adds the sorted rows as dtBankList and
 * binds the named parameters before running the report. SetData has to run before BindParam,
 * because building the row table is what sets TotalEmp, which ReportParam then publishes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Web;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.FlexcelReports
{
    /// <summary>
    /// Row shape for dtBankList; the constructor makes the three bank fields empty strings rather
    /// than null, which is what the blank placeholder row shows.
    /// </summary>
    public class BankCashChequeBankList
    {
        public string EMPCODE { get; set; }
        public string BANK_ID { get; set; }
        public string BANK_BRANCH { get; set; }
        public string BANK_AC_NO { get; set; }
        public string NEW_IC { get; set; }
        public string EMP_NAME { get; set; }
        public double PERCENT { get; set; }
        public double AMOUNT { get; set; }
        public string BANK_NAME { get; set; }

        public BankCashChequeBankList()
        {
            BANK_ID = string.Empty;
            BANK_BRANCH = string.Empty;
            BANK_NAME = string.Empty;
        }
    }

    public class BankCashChequeBankModal : BankCashChequeModal
    {
        /// <summary>
        /// Inside a web request MapPath resolves the relative path against the current request;
        /// outside one, the path falls back to the folder of the source file recorded in the
        /// current stack frame, which needs debug line information to be present.
        /// </summary>
        public string ReportTemplateFilePathBankSubtotal
        {
            get
            {
                return HttpContext.Current != null ?
                        HttpContext.Current.Server.MapPath("Reports\\FlexcelReports\\BankList\\BankListBankSubtotal.xls") :
                        new StackTrace(true).GetFrame(0).GetFileName().Substring(0, new StackTrace(true).GetFrame(0).GetFileName().LastIndexOf("\\")) + "\\BankListBankSubtotal.xls";
            }
        }

        public string ReportTemplateFilePathBankandBranchSubtotal
        {
            get
            {
                return HttpContext.Current != null ?
                        HttpContext.Current.Server.MapPath("Reports\\FlexcelReports\\BankList\\BankListBank&BranchSubtotal.xls") :
                        new StackTrace(true).GetFrame(0).GetFileName().Substring(0, new StackTrace(true).GetFrame(0).GetFileName().LastIndexOf("\\")) + "\\BankListBank&BranchSubtotal.xls";
            }
        }

        public string ReportTemplateFilePathBranchSubtotal
        {
            get
            {
                return HttpContext.Current != null ?
                        HttpContext.Current.Server.MapPath("Reports\\FlexcelReports\\BankList\\BankListBranchSubtotal.xls") :
                        new StackTrace(true).GetFrame(0).GetFileName().Substring(0, new StackTrace(true).GetFrame(0).GetFileName().LastIndexOf("\\")) + "\\BankListBranchSubtotal.xls";
            }
        }

        public string ReportTemplateFilePath
        {
            get
            {
                return HttpContext.Current != null ? 
                        HttpContext.Current.Server.MapPath("Reports\\FlexcelReports\\BankList\\BankList.xls") :
                        new StackTrace(true).GetFrame(0).GetFileName().Substring(0, new StackTrace(true).GetFrame(0).GetFileName().LastIndexOf("\\")) + "\\BankList.xls";
            }
        }

        public DataTable BankList
        {
            get
            {
                // Rebuilt from ds on every read, so each access re-sorts the rows and resets
                // TotalEmp.
                List<BankCashChequeBankList> bankListObj = FlexcelUtility.CreateListFromTable<BankCashChequeBankList>(ds.Tables[0]);
                
                if (bankListObj.Count > 0)
                {
                    switch (SortBy)
                    {
                        // REFERENCE_NO or any other value reaches the default and throws, but only
                        // when there is at least one row; an empty table skips the switch.
                        case Sorting.BANK_AC_NO:
                            bankListObj = bankListObj.OrderBy(l => l.BANK_AC_NO).ToList();
                            break;
                        case Sorting.EMP_NAME:
                            bankListObj = bankListObj.OrderBy(l => l.EMP_NAME).ToList();
                            break;
                        case Sorting.EMPCODE:
                            bankListObj = bankListObj.OrderBy(l => l.EMPCODE).ToList();
                            break;
                        default:
                            throw new Exception("Sorting not defined under Bank Account No, Employee Name or Employee Code.");
                    }
                }
                else
                    bankListObj = new List<BankCashChequeBankList>() { new BankCashChequeBankList() }; //this is just in case its blank

                // Counted after the empty case swaps in its single placeholder row, so three
                // source rows give 3 and none gives 1.
                TotalEmp = bankListObj.Count();
                return FlexcelUtility.CreateDataTable<BankCashChequeBankList>(bankListObj, "dtBankList");
            }
        }

        /// <summary>
        /// Extends the base parameters with the employee count and two flags; because it reads
        /// TotalEmp, it reflects the latest BankList build.
        /// </summary>
        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> Params = base.ReportParam;
                Params.Add("TotalEmp", TotalEmp.ToString());
                Params.Add("NewPageGrandTotal", FlexcelUtility.BooleanToString(NewPageGrandTotal));
                Params.Add("isTT", FlexcelUtility.BooleanToString(isTT));
                return Params;
            }
        }
        public string BANKCHARGES { get; set; }
        public bool PRINTBANKIDGROUP { get; set; }
        public bool PRINTBRANCHGROUP { get; set; }
        public bool NewPageGrandTotal { get; set; }
        public int TotalEmp { get; set; }
        public bool isTT { get; set; }
        public BankCashChequeBankModal(DataSet ds, Sorting sortBy) : base(ds, sortBy)
        {
            BANKCHARGES = string.Empty;
        }

        protected override void BindParam(FlexCelReport fr)
        {
            FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }

        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtBankList", BankList);
        }
        /// <summary>
        /// Bank and branch grouping together pick the bank-and-branch subtotal template, bank alone
        /// the bank subtotal, branch alone the branch subtotal, and neither the plain list.
        /// </summary>
        public override string GetTemplateFilePath()
        {
            if (PRINTBANKIDGROUP)
                if (PRINTBRANCHGROUP)
                    return ReportTemplateFilePathBankandBranchSubtotal;
                else
                    return ReportTemplateFilePathBankSubtotal;
            else
                if (PRINTBRANCHGROUP)
                return ReportTemplateFilePathBranchSubtotal;
                else
            return ReportTemplateFilePath;

        }
        /// <summary>
        /// Opens the chosen template and fills it in place; the FlexCelReport is disposed on
        /// leaving the block while the returned workbook passes to the caller.
        /// </summary>
        public override XlsFile GenerateReport()
        {
            XlsFile Result = new XlsFile(true);
            Result.Open(GetTemplateFilePath());

            using (FlexCelReport fr = new FlexCelReport())
            {
                SetData(fr);
                BindParam(fr);
                fr.Run(Result);
                return Result;
            }
        }
    }
}
