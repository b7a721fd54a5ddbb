/*
 * Builds a payslip checking workbook by filling a FlexCel Excel template with an employee table, a
 * per-employee "Mid" table and a set of text parameters. Both tables come from one DataSet. Blank
 * employee codes are dropped and duplicates are collapsed. Mid is padded with one empty row for
 * each employee who has none, and it raises an error when Mid holds codes that the employee table
 * lacks. GenerateReport ties this together: it opens the template found through GetFullFolderPath,
 * binds the parameters and both tables, then runs the report. The filled workbook is returned
 * without being saved.
 */
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Reports.Payslip;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.PayslipCheckingReport
{
    public class PayslipCheckingReportModal
    {
        public PayslipCheckingReportModal(DataSet ds)
        {
            this.ds = ds;
        }

        /// <summary>
        /// Source data for every getter below; the Employee and Mid tables are rebuilt from it each
        /// time they are read.
        /// </summary>
        protected DataSet ds { get; set; }


        public virtual DataTable Employee
        {
            get
            {
                if (!ds.Tables.Contains("dtEmployee")) throw new Exception("Database Query Error, Please contact support for more details.", new Exception("dtEmployee not found in DataSet provided."));
                // Rows are mapped to typed objects so they can be filtered and grouped before
                // being turned back into a DataTable.
                List<PayslipCheckingReportEmployee> employees = FlexcelUtility.CreateListFromTable<PayslipCheckingReportEmployee>(ds.Tables["dtEmployee"]);
                employees.RemoveAll(e => string.IsNullOrWhiteSpace(e.EMPCODE));
                // Keeps the first row for each code; grouping uses the default case-sensitive
                // string comparison, so "ABC001" and "abc001" stay as separate employees.
                employees = employees.GroupBy(e => e.EMPCODE).Select(g => g.First()).ToList();
                return FlexcelUtility.CreateDataTable(employees, "dtEmployee");
            }
        }

        public virtual DataTable Mid
        {
            get
            {
                if (!ds.Tables.Contains("dtMid")) throw new Exception("Database Query Error, Please contact support for more details.", new Exception("dtMid not found in DataSet provided."));
                List<PayslipCheckingReportMid> list = FlexcelUtility.CreateListFromTable<PayslipCheckingReportMid>(ds.Tables["dtMid"]);
                // Removes blank-code rows from list in place and returns the employee codes that
                // have no Mid row at all.
                List<string> emptyRowsEmpCode = CheckAtLeastOneRow(ref list);
                foreach (string empCode in emptyRowsEmpCode)
                {
                    // A row carrying only EMPCODE gives each listed employee at least one Mid row
                    // for the template to show.
                    PayslipCheckingReportMid payslipCheckingReportMid = new PayslipCheckingReportMid() { EMPCODE = empCode };
                    list.Add(payslipCheckingReportMid);
                }
                return FlexcelUtility.CreateDataTable(list, "dtMid");
            }
        }

        /// <summary>
        /// Only one of two checks runs, chosen by comparing distinct code counts. Example:
        /// employees A,B,C with list codes A,B gives 3 &gt; 2, so [C] is returned for padding.
        /// Employees A,B with list codes A,B,X gives 2 &gt; 3 false, so CheckMissingEmployeeDetail
        /// runs and throws for X. The type guard compares the direct base type only.
        /// </summary>
        protected List<string> CheckAtLeastOneRow<T>(ref List<T> list) where T : IPayslipItem
        {
            if (typeof(T) == typeof(PayslipCheckingReportEmployee) || typeof(T).BaseType == typeof(PayslipCheckingReportEmployee))
                throw new Exception("CheckAtLeastOneRow function shouldnt use on Employee List!! It will always lead to empty list.");
            list.RemoveAll(e => string.IsNullOrWhiteSpace(e.EMPCODE));
            List<string> EmployeeListToBeCheck = list.Select(e => e.EMPCODE).Distinct().ToList();
            // Employee codes are trimmed here, but codes from list are not, so the Except calls
            // compare trimmed codes with untrimmed ones.
            List<string> EmployeeList = ds.Tables["dtEmployee"].AsEnumerable().Where(e => !string.IsNullOrWhiteSpace(e.Field<string>("EMPCODE"))).Select(e => e.Field<string>("EMPCODE").Trim()).Distinct().ToList();

            List<string> emptyRowsEmpCode = new List<string>();
            if (EmployeeList.Count > EmployeeListToBeCheck.Count)
            {
                foreach (string empcode in EmployeeList.Except(EmployeeListToBeCheck)) emptyRowsEmpCode.Add(empcode);
                return emptyRowsEmpCode;
            }
            CheckMissingEmployeeDetail(EmployeeListToBeCheck, EmployeeList);
            return emptyRowsEmpCode;
        }

        /// <summary>
        /// Throws when any checked code has no matching employee row; returns normally when every
        /// code is found. The inner exception carries a per-code diagnostic, and the method is
        /// virtual so subclasses can report on more tables.
        /// </summary>
        protected virtual void CheckMissingEmployeeDetail(List<string> EmployeeListToBeCheck, List<string> EmployeeList)
        {
            string EmpCodesWithMissingDetail = string.Empty;
            string checkingArea = string.Empty;
            foreach (string empcode in EmployeeListToBeCheck.Except(EmployeeList))
            {
                EmpCodesWithMissingDetail += empcode + ", ";
                // Looks the code up in the raw dtMid table with trimming, so the diagnostic shows
                // whether the code was present there.
                bool exist = ds.Tables["dtMid"].AsEnumerable().Any(row => row.Field<string>("EMPCODE").Trim() == empcode);
                checkingArea += string.Format("{0}:\nMid : {1}\n", empcode, exist);
            }
            checkingArea += "\nPlease also remember to check the EMP_NO has same capitalization or not, E.g. ABC001 is not same with abc001.\nFlexcel is case sensitive although database is case insensitive.";
            // Substring cuts the trailing ", " left by the loop, so "X, Y, " becomes "X, Y".
            if (!String.IsNullOrEmpty(EmpCodesWithMissingDetail)) throw new Exception($"{EmpCodesWithMissingDetail.Substring(0, EmpCodesWithMissingDetail.Length - 2)} \nThe employee above has missing employee detail. Please contact support for help.", new Exception(checkingArea));
        }

        public string GetFullFolderPath
        {
            get
            {
                // Inside a web request the folder name is resolved against the site root with
                // MapPath.
                if (System.Web.HttpContext.Current != null)
                    return System.Web.HttpContext.Current.Server.MapPath(CurrentFolderName);
                else
                {
                    // Outside a web request the path comes from the source file name recorded in
                    // this method's own stack frame. For example,
                    // "...\Reports\PayslipCheckingReport\PayslipCheckingReportModal.cs" is cut
                    // back to "...\Reports\", and CurrentFolderName is then appended.
                    string dllpath = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                    dllpath = dllpath.Substring(0, dllpath.LastIndexOf("\\"));
                    return dllpath.Substring(0, dllpath.LastIndexOf("\\") + 1) + CurrentFolderName;
                }
            }
        }

        public virtual string CurrentFolderName => "PayslipCheckingReport";

        public virtual string ReportTemplateFilePathA4 => GetFullFolderPath + "\\PayslipCheckingReport.xls";

        #region Report Template Parameter
        public virtual Dictionary<string, string> ReportParam
        {
            get
            {
                Dictionary<string, string> reportParam = new Dictionary<string, string>();
                // Stamped with the local time in 12-hour form with an AM/PM marker, when the
                // parameters are read.
                reportParam.Add("DATETIME", DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"));
                reportParam.Add("COMPANY", COMPANY);
                reportParam.Add("PERIODCYCLE", PERIODCYCLE);
                reportParam.Add("QUERY", QUERY);
                reportParam.Add("USERID", USERID);
                // Boolean flags go through BooleanToString so the template receives them as text
                // like the other parameters.
                reportParam.Add("PrintOccu", FlexcelUtility.BooleanToString(PrintOccu));
                reportParam.Add("PrintApprovedReceivedBy", FlexcelUtility.BooleanToString(PrintApprovedReceivedBy));
                reportParam.Add("PrintRate", FlexcelUtility.BooleanToString(PrintRate));
                reportParam.Add("PrintCPFType", FlexcelUtility.BooleanToString(PrintCPFType));
                reportParam.Add("PrintWorkDay", FlexcelUtility.BooleanToString(PrintWorkDay));
                reportParam.Add("EachEmployeeNewPage", FlexcelUtility.BooleanToString(EachEmployeeNewPage));
                reportParam.Add("PrintSortBy", FlexcelUtility.BooleanToString(PrintSortBy));
                reportParam.Add("SortBy1Label", SortBy1Label);
                reportParam.Add("SortBy2Label", SortBy2Label);

                return reportParam;
            }
        }
        public string COMPANY { get; set; }
        public string QUERY { get; set; }

        public string PERIOD { get; set; }

        public string CYCLE { get; set; }

        public string PERIODCYCLE
        {
            get
            {
                string retPeriodInText = "";
                // PERIOD must be at least six characters, with the year first and the month in
                // positions 5 and 6; shorter values make Substring throw.
                switch (PERIOD.Substring(4, 2))
                {
                    case "01":
                        retPeriodInText = "JANUARY";
                        break;
                    case "02":
                        retPeriodInText = "FEBRUARY";
                        break;
                    case "03":
                        retPeriodInText = "MARCH";
                        break;
                    case "04":
                        retPeriodInText = "APRIL";
                        break;
                    case "05":
                        retPeriodInText = "MAY";
                        break;
                    case "06":
                        retPeriodInText = "JUNE";
                        break;
                    case "07":
                        retPeriodInText = "JULY";
                        break;
                    case "08":
                        retPeriodInText = "AUGUST";
                        break;
                    case "09":
                        retPeriodInText = "SEPTEMBER";
                        break;
                    case "10":
                        retPeriodInText = "OCTOBER";
                        break;
                    case "11":
                        retPeriodInText = "NOVEMBER";
                        break;
                    case "12":
                        retPeriodInText = "DECEMBER";
                        break;
                }
                // Example: PERIOD "202403" with CYCLE "1" gives "MARCH 2024 /1". A month code
                // outside 01 to 12 leaves the name empty, giving " 2024 /1".
                return retPeriodInText + " " + PERIOD.Substring(0, 4) + " /" + CYCLE;
            }
        }
        public string USERID { get; set; }
        public bool PrintOccu { get; set; }
        public bool PrintApprovedReceivedBy { get; set; }

        public bool PrintRate { get; set; }
        public bool PrintCPFType { get; set; }
        public bool PrintWorkDay { get; set; }
        public bool EachEmployeeNewPage { get; set; }
        public bool PrintSortBy { get; set; }
        public string SortBy1Label { get; set; }
        public string SortBy2Label { get; set; }

        #endregion
        protected virtual void BindParam(FlexCelReport fr)
        {
            FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }

        protected virtual void SetData(FlexCelReport fr)
        {
            // The names given here are the table names the template refers to. Reading Employee
            // and Mid here can throw if the DataSet lacks a table or the Mid codes fail the check.
            fr.AddTable("dtEmployee", Employee);
            fr.AddTable("dtMid", Mid);

        }

        public virtual string GetTemplateFilePath()
        {
            return ReportTemplateFilePathA4;
        }

        public virtual XlsFile GenerateReport()
        {
            // The workbook is opened from the template and filled in memory. The caller owns the
            // result and decides whether to save or stream it.
            XlsFile workbook = new XlsFile(true);
            workbook.Open(GetTemplateFilePath());
            using (FlexCelReport fr = new FlexCelReport())
            {
                // Parameters and tables must both be registered before Run; the FlexCelReport is
                // disposed afterwards, but the workbook it filled is kept.
                BindParam(fr);
                SetData(fr);
                fr.Run(workbook);
            }
            return workbook;
        }

    }
}
