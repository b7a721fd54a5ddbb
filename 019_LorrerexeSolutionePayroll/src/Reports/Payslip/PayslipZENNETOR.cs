/*
 * Builds the ZENNETOR A4 payslip, supplying its own full set of report tables including a
 * reimbursement section. Reimbursement turns dtReimbursement into typed rows and pads each
 * employee that CheckAtLeastOneRow returns with seven blank page-1 rows. It then records every
 * row's page in PageSet and rebuilds a DataTable. CheckMissingEmployeeDetail stops the run when
 * expected employee codes are absent, reporting which source tables hold each code.
 */
using FlexCel.Report;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;
using WarningFlexCelError = FlexCel.Core.WarningFlexCelError;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    /// <summary>
    /// One reimbursement row on a ZENNETOR payslip. PAGE is the page it belongs to, and page
    /// numbers are collected into PageSet per employee.
    /// </summary>
    public class PayslipReimbursementZENNETOR : IPayslipItem
    {
        public int ID { get; set; }

        public string EMPCODE { get; set; }

        public string DESC { get; set; }

        public decimal HOURS { get; set; }

        public decimal DAYS { get; set; }

        public double RATE { get; set; }

        public string DP1 { get; set; }

        public decimal AMT1 { get; set; }

        public string ITEMTYPE1 { get; set; }

        public int PAGE { get; set; }
    }

    // summary:
    ///     Only the A4 size is handled.
    public class PayslipZENNETOR : PayslipModal
    {
        /// <summary>
        /// The report size is fixed to A4, and only the country can be chosen.
        /// </summary>
        public PayslipZENNETOR(DataSet ds, DateTime payDate, FlexcelUtility.Country country = FlexcelUtility.Country.Singapore)
            : base(ds, payDate, FlexcelUtility.ReportSize.A4, country)
        {
        }

        protected override int NoOfLine
        {
            get
            {
                return GetNoOfLine(Country, ReportSize, "ZENNETOR");
            }
        }

        /// <summary>
        /// Number of blank reimbursement rows added for each employee.
        /// </summary>
        public static int NoOfLineReimbursement
        {
            get { return 7; }
        }

        public override string CurrentFolderName
        {
            get { return base.CurrentFolderName + "\\ZENNETOR"; }
        }

        public override string ReportTemplateFilePathA4
        {
            get
            {
                return GetFullFolderPath + @"\payslipZENNETOR.xls";
            }
        }

        public DataTable Reimbursement
        {
            get
            {
                // A missing table stops the report with a generic message, and the inner exception
                // names dtReimbursement.
                if (!ds.Tables.Contains("dtReimbursement"))
                    throw new Exception(@"Database Query Error, Please contact support for more details.",
                        new Exception("dtReimbursement not found in DataSet provided."));

                var list = FlexcelUtility.CreateListFromTable<PayslipReimbursementZENNETOR>(ds.Tables["dtReimbursement"]);

                // CheckAtLeastOneRow takes the list by ref, so it can replace or change it. The
                // employee codes it returns drive the padding below.
                var EmployeeList = this.CheckAtLeastOneRow(ref list);

                foreach (var item in EmployeeList)
                {
                    // One object is built per employee, and that same instance is added
                    // NoOfLineReimbursement times. As a result each employee gets seven blank rows
                    // on page 1 on top of any real rows.
                    var itemToBeAdd = new PayslipReimbursementZENNETOR()
                    {
                        PAGE = 1,
                        EMPCODE = item,
                    };

                    for (int i = 0; i < NoOfLineReimbursement; i++)
                    {
                        list.Add(itemToBeAdd);
                    }
                }

                // Each row's page goes into that employee's PageSet entry. This runs on every read
                // of the property, so any read also updates PageSet.
                foreach (var item in list)
                {
                    var set = PageSet[item.EMPCODE];
                    set.Add(item.PAGE);
                    PageSet[item.EMPCODE] = set;
                }

                return FlexcelUtility.CreateDataTable(list, "dtReimbursement");
            }
        }

        // summary:
        ///     Use to catch new empcode record and flag out for investigation
        protected override void CheckMissingEmployeeDetail(List<string> EmployeeListToBeCheck, List<string> EmployeeList)
        {
            string msgToDisplay = string.Empty, msgForException = string.Empty;

            // Codes in EmployeeListToBeCheck but not in EmployeeList count as missing. Each one is
            // checked against the four source tables by trimmed EMPCODE, so the inner message
            // shows where the code does appear.
            foreach (string item in EmployeeListToBeCheck.Except(EmployeeList))
            {
                msgToDisplay += item + ", ";

                bool mid = ds.Tables["dtMid"].AsEnumerable().Any(row => row.Field<string>("EMPCODE").Trim() == item);
                bool ytd = ds.Tables["dtYTD"].AsEnumerable().Any(row => row.Field<string>("EMPCODE").Trim() == item);
                bool bank = ds.Tables["dtBank"].AsEnumerable().Any(row => row.Field<string>("EMPCODE").Trim() == item);
                bool reimbursement = ds.Tables["dtReimbursement"].AsEnumerable().Any(row => row.Field<string>("EMPCODE").Trim() == item);

                msgForException += string.Format("{0}:\nMid : {1}, YTD : {2}, Bank : {3} Reimbursement: {4}\n", item, mid, ytd, bank, reimbursement);
            }

            // Substring drops the trailing ", ", so missing codes A and B give "A, B" followed by
            // the help text.
            if (!string.IsNullOrEmpty(msgToDisplay))
                throw new Exception(msgToDisplay.Substring(0, msgToDisplay.Length - 2) + " \nThe employee above has missing employee detail. Please contact support for help.",
                    new Exception(msgForException));
        }

        /// <summary>
        /// Tables are added here directly without calling base.SetData. Reimbursement updates
        /// PageSet when it is read, and it is read before Page.
        /// </summary>
        protected override void SetData(FlexCelReport fr)
        {
            fr.AddTable("dtEmployee", Employee);
            fr.AddTable("dtMid", Mid);
            fr.AddTable("dtReimbursement", Reimbursement);
            fr.AddTable("dtYTD", YTD);
            fr.AddTable("dtBank", Bank);
            fr.AddTable("dtPage", Page);
        }
    }
}
