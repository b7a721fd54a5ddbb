/*
 * Produces the FlexCel cheque listing from the first table of the base model's DataSet.
 * GenerateReport opens ChequeList.xls, adds the sorted rows as dtChequeList and then binds the
 * parameters, EMPCOUNT among them. The table is built first because building it is what sets
 * EMPCOUNT.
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
    /// Row shape for dtChequeList; the constructor makes CHEQNO and BANK_ID empty strings, so they
    /// print blank on the placeholder row.
    /// </summary>
    public class BankCashChequeChequeList
    {
        public string EMPCODE { get; set; }
        public string BANK_ID { get; set; }
        public string NEW_IC { get; set; }
        public string EMP_NAME { get; set; }
        public double PERCENT { get; set; }
        public double AMOUNT { get; set; }
        public string CHEQNO { get; set; }
        public BankCashChequeChequeList()
        {
            CHEQNO = string.Empty;
            BANK_ID = string.Empty;
        }
    }

    public class BankCashChequeChequeModal : BankCashChequeModal
    {
        public string ReportTemplateFilePath
        {
            get
            {
                return HttpContext.Current != null ?
                        HttpContext.Current.Server.MapPath("Reports\\FlexcelReports\\ChequeList\\ChequeList.xls") :
                        new StackTrace(true).GetFrame(0).GetFileName().Substring(0, new StackTrace(true).GetFrame(0).GetFileName().LastIndexOf("\\")) + "\\ChequeList.xls";
            }
        }
        public DataTable ChequeList
        {
            get
            {
                // Rebuilt from ds on every read; an empty table skips sorting and yields one
                // placeholder row.
                List<BankCashChequeChequeList> chequeListObj = FlexcelUtility.CreateListFromTable<BankCashChequeChequeList>(ds.Tables[0]);

                if (chequeListObj.Count > 0)
                {
                    switch (SortBy)
                    {
                        // The BANK_AC_NO choice orders these rows by CHEQNO; this row type has no
                        // account number field. REFERENCE_NO or any unlisted value throws once
                        // rows exist.
                        case Sorting.BANK_AC_NO:
                            chequeListObj = chequeListObj.OrderBy(l => l.CHEQNO).ToList();
                            break;
                        case Sorting.EMP_NAME:
                            chequeListObj = chequeListObj.OrderBy(l => l.EMP_NAME).ToList();
                            break;
                        case Sorting.EMPCODE:
                            chequeListObj = chequeListObj.OrderBy(l => l.EMPCODE).ToList();
                            break;
                        default:
                            throw new Exception("Sorting not defined under Bank Account No, Employee Name or Employee Code.");
                    }
                    // Set only when rows exist, so an empty source leaves EMPCOUNT at its earlier
                    // value, 0 on a fresh model, while the placeholder row is still emitted.
                    EMPCOUNT = chequeListObj.Count();
                }
                else
                    chequeListObj = new List<BankCashChequeChequeList>() { new BankCashChequeChequeList() };//this is just in case its blank

                return FlexcelUtility.CreateDataTable<BankCashChequeChequeList>(chequeListObj, "dtChequeList");
            }
        }

        /// <summary>
        /// Adds EMPCOUNT to the base parameters; it holds the count from the latest ChequeList
        /// build.
        /// </summary>
        public override Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> Params = base.ReportParam;
                Params.Add("EMPCOUNT", EMPCOUNT.ToString());
                return Params;
            }
        }
        public int EMPCOUNT { get; set; }

        public BankCashChequeChequeModal(DataSet ds, Sorting sortBy) : base(ds, sortBy)
        {
        }

        protected override void BindParam(FlexCelReport fr)
        {
            FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }

        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtChequeList", ChequeList);
        }

        public override string GetTemplateFilePath()
        {
            return ReportTemplateFilePath;
        }

        /// <summary>
        /// The workbook is filled in place and returned open to the caller; only the FlexCelReport
        /// is disposed.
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
