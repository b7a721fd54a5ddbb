/*
 * Produces the FlexCel cash payout listing, with per-employee amounts and count columns, from the
 * first table of the base model's DataSet. GenerateReport and GenerateReportMY differ only in
 * template, CashList.xls or CashList_MY.xls. Each adds the sorted rows as dtCashList, binds the
 * base class parameters and runs the report. When the source table is empty, both then blank a
 * fixed block of cells so the printout shows no money figures.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Web;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.FlexcelReports
{
    /// <summary>
    /// Row shape for dtCashList; it has no constructor, so on the blank placeholder row its strings
    /// stay null and its numbers zero.
    /// </summary>
    public class BankCashChequeCashList
    {
        public string EMPCODE { get; set; }
        public string EMP_NAME { get; set; }
        public string BANK_ID { get; set; }
        public string BANK_BRANCH { get; set; }
        public string BANK_AC_NO { get; set; }
        public double PERCENT { get; set; }
        public double AMOUNT { get; set; }
        public double ACT_AMT { get; set; }
        public int MNY100 { get; set; }
        public int MNY50 { get; set; }
        public int MNY10 { get; set; }
        public int MNY5 { get; set; }
        public int MNY2 { get; set; }
        public int MNY1 { get; set; }
        public int MNY50C { get; set; }
        public int MNY20C { get; set; }
        public int MNY10C { get; set; }
        public int MNY5C { get; set; }
        public int MNY1C { get; set; }
    }

    public class BankCashChequeCashModal : BankCashChequeModal
    {
        /// <summary>
        /// Resolved the same way as the bank templates, through MapPath in a request or the source
        /// file folder outside one; the MY variant below differs only in file name.
        /// </summary>
        public string ReportTemplateFilePath 
        {
            get
            {
                return HttpContext.Current != null ?
                        HttpContext.Current.Server.MapPath("Reports\\FlexcelReports\\CashList\\CashList.xls") :
                        new StackTrace(true).GetFrame(0).GetFileName().Substring(0, new StackTrace(true).GetFrame(0).GetFileName().LastIndexOf("\\")) + "\\CashList.xls";
            }
        }

        public string ReportTemplateFilePathMY
        {
            get
            {
                return HttpContext.Current != null ?
                        HttpContext.Current.Server.MapPath("Reports\\FlexcelReports\\CashList\\CashList_MY.xls") :
                        new StackTrace(true).GetFrame(0).GetFileName().Substring(0, new StackTrace(true).GetFrame(0).GetFileName().LastIndexOf("\\")) + "\\CashList_MY.xls";
            }
        }

        /// <summary>
        /// Rebuilt from ds on each read; REFERENCE_NO or any unlisted sort throws, but only when
        /// rows exist, and an empty table yields one placeholder row.
        /// </summary>
        public DataTable CashList
        {
            get
            {
                List<BankCashChequeCashList> cashListObj = FlexcelUtility.CreateListFromTable<BankCashChequeCashList>(ds.Tables[0]);

                if (cashListObj.Count > 0)
                {
                    switch (SortBy)
                    {
                        case Sorting.BANK_AC_NO:
                            cashListObj = cashListObj.OrderBy(l => l.BANK_AC_NO).ToList();
                            break;
                        case Sorting.EMP_NAME:
                            cashListObj = cashListObj.OrderBy(l => l.EMP_NAME).ToList();
                            break;
                        case Sorting.EMPCODE:
                            cashListObj = cashListObj.OrderBy(l => l.EMPCODE).ToList();
                            break;
                        default:
                            throw new Exception("Sorting not defined under Bank Account No,Employee Name or Employee Code.");
                    }
                }
                else
                    cashListObj = new List<BankCashChequeCashList>() { new BankCashChequeCashList() };//this is just incase its blank
                return FlexcelUtility.CreateDataTable<BankCashChequeCashList>(cashListObj, "dtCashList");
            }
        }

        public BankCashChequeCashModal(DataSet ds, Sorting sortBy) : base(ds, sortBy)
        {
        }

        /// <summary>
        /// Supplies only the table; parameters come from the base ReportParam, since this class
        /// does not override BindParam.
        /// </summary>
        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtCashList", CashList);
        }

        public override string GetTemplateFilePath()
        {
            return ReportTemplateFilePath;
        }

        /// <summary>
        /// Not an override; GenerateReportMY is its only caller shown.
        /// </summary>
        public string GetTemplateFilePathMY()
        {
            return ReportTemplateFilePathMY;
        }

        public override XlsFile GenerateReport()
        {
            XlsFile Result = new XlsFile(true);
            Result.Open(GetTemplateFilePath());

            using (FlexCelReport fr = new FlexCelReport())
            {

                SetData(fr);
                BindParam(fr);
                fr.Run(Result);

                //where there is no active record, clear the print out and leave a blank space. Thus no money will be printed
                if (ds.Tables[0].Rows.Count == 0)
                {
                    // Clears rows 3 to 14 in columns 9 and 10. FlexCel SetCellValue takes (row,
                    // col), so these arguments are passed as (row, col).
                    for (int row = 3; row < 15; row++)
                    {
                        // The check reads the source table rather than the sorted list, so the
                        // blanking runs exactly when CashList swapped in its placeholder row, and
                        // it runs after Run so it overwrites what the template produced.
                        for (int col = 9; col < 11; col++)
                        {
                            Result.SetCellValue(row, col, "");
                        }
                    }
                } 

                return Result;
            }
        }

        /// <summary>
        /// Mirrors GenerateReport with the MY template, including the same blanking of 12 rows by 2
        /// columns when the source table is empty.
        /// </summary>
        public override XlsFile GenerateReportMY()
        {
            XlsFile Result = new XlsFile(true);
            Result.Open(GetTemplateFilePathMY());

            using (FlexCelReport fr = new FlexCelReport())
            {
                SetData(fr);
                BindParam(fr);
                fr.Run(Result);

                //where there is no active record, clear the print out and leave a blank space. Thus no money will be printed
                if (ds.Tables[0].Rows.Count == 0)
                {
                    for (int row = 3; row < 15; row++)
                    {
                        for (int col = 9; col < 11; col++)
                        {
                            Result.SetCellValue(row, col, "");
                        }
                    }
                }

                return Result;
            }
        }
    }
}
