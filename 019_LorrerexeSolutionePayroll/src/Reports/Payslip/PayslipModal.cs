/*
 * Turns a DataSet of payroll query results into a FlexCel payslip workbook. GenerateReport opens a
 * template chosen by country and paper size, binds the print-option parameters, renames the logo
 * column, then feeds five tables to the report. The Employee getter must run before the other
 * tables because it rebuilds PageSet, the map from employee code to page numbers. Mid, YTD and
 * Bank consult PageSet to pad employees that lack rows, Mid records pages in it, and Page turns it
 * into dtPage. NoOfLine sets how many detail lines a page holds, which drives the filler rows and
 * the Malaysian page breaks.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    /// <summary>
    /// Holds the source DataSet and the print options. The table getters rebuild their result on
    /// each call rather than caching it, so reading Employee again resets PageSet.
    /// </summary>
    public class PayslipModal
    {
        Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter BaseObj = new Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter();

        #region Customization

        /// <summary>
        /// Both values go out as report parameters; ReportParam replaces BasicSalaryFormat with
        /// (#,##0) when NoDecimal is set.
        /// </summary>
        public virtual string DepartmentWording { get; set; } = "DEPARTMENT";
        public virtual string BasicSalaryFormat { get; set; } = "(#,##0.00)";

        #endregion

        /// <summary>
        /// Accepts only the three known sizes and throws for any other. PaymentFrom and PaymentTo
        /// stay at DateTime's default, which ReportParam still prints as 01-01-0001. PageSet starts
        /// empty so the data getters never see a null map, but they find no employees until
        /// Employee has run.
        /// </summary>
        public PayslipModal(System.Data.DataSet ds, System.DateTime payDate, FlexcelUtility.ReportSize reportSize = FlexcelUtility.ReportSize.A4, FlexcelUtility.Country country = FlexcelUtility.Country.Singapore)
        {
            this.ds = ds;
            this.Country = country;
            this.PayDate = payDate;
            switch (reportSize)
            {
                case FlexcelUtility.ReportSize.A4:
                case FlexcelUtility.ReportSize.FourInch:
                case FlexcelUtility.ReportSize.FivePointFiveInch:
                    this.ReportSize = reportSize;
                    break;
                default:
                    throw new Exception("Report size is not defined.");
            }

            this.PageSet = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<int>>();
        }
        /// <summary>
        /// Same as the first constructor, but it also records the payment period that ReportParam
        /// sends as PaymentFrom and PaymentTo.
        /// </summary>
        public PayslipModal(System.Data.DataSet ds, System.DateTime payDate, System.DateTime paymentFrom, System.DateTime paymentTo , FlexcelUtility.ReportSize reportSize = FlexcelUtility.ReportSize.A4, FlexcelUtility.Country country = FlexcelUtility.Country.Singapore)
        {
            this.ds = ds;
            this.Country = country;
            this.PayDate = payDate;
            this.PaymentFrom = paymentFrom;
            this.PaymentTo = paymentTo;
            switch (reportSize)
            {
                case FlexcelUtility.ReportSize.A4:
                case FlexcelUtility.ReportSize.FourInch:
                case FlexcelUtility.ReportSize.FivePointFiveInch:
                    this.ReportSize = reportSize;
                    break;
                default:
                    throw new Exception("Report size is not defined.");
            }

            this.PageSet = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<int>>();
        }

        /// <summary>
        /// Country picks the branch, size picks the count, and Customization only changes Singapore
        /// or Indonesia at A4 or 5.5 inch. For example, Indonesia, A4 and "PPS" give 24, while
        /// Malaysia ignores Customization, so Malaysia A4 gives 21. A size with no case falls
        /// through to return 0, and a country outside the three throws.
        /// </summary>
        public static int GetNoOfLine(FlexcelUtility.Country country, FlexcelUtility.ReportSize reportSize, string Customization = "")
        {
            switch (country)
            {
                case FlexcelUtility.Country.Singapore:
                case FlexcelUtility.Country.Indonesia:
                    switch (reportSize)
                    {
                        case FlexcelUtility.ReportSize.A4:
                            switch (Customization)
                            {
                                case "ZENNETOR":
                                    return 12;
                                case "PPS":
                                    return 24;
                                case "ZALSAZO":
                                    return 15;
                                case "GARVOVAN":
                                    return 22;
                                default:
                                    return 20;
                            }
                        case FlexcelUtility.ReportSize.FivePointFiveInch:
                            switch (Customization)
                            {
                                case "CHEERS":
                                    return 17;
                                default:
                                    return 10;
                            }
                        case FlexcelUtility.ReportSize.FourInch:
                            return 8;
                        default:
                            break;
                    }
                    break;
                case FlexcelUtility.Country.Malaysia:
                    switch (reportSize)
                    {
                        case FlexcelUtility.ReportSize.A4:
                            return 21;
                        case FlexcelUtility.ReportSize.FivePointFiveInch:
                            return 10;
                        case FlexcelUtility.ReportSize.FourInch:
                            return 7;
                        default:
                            break;
                    }
                    break;
                default:
                    throw new Exception("Country is not defined as Singapore, Malaysia or Indonesia.");
            }
            return 0;
        }

        /// <summary>
        /// Mid uses this as the number of filler rows and, plus one, as the Malaysian page break. A
        /// subclass overrides it to pass its own customization key.
        /// </summary>
        protected virtual int NoOfLine
        {
            get
            {
                return GetNoOfLine(Country, ReportSize);
            }
        }

        //Please use this to get the base file folder during payslip class inherits and extend.
        public string GetFullFolderPath
        {
            // Inside a web request the relative folder name is mapped under the application root.
            // Otherwise the path comes from this getter's own source file name, which needs file
            // information from debug symbols.
            get
            {
                if (System.Web.HttpContext.Current != null)
                    return System.Web.HttpContext.Current.Server.MapPath(this.CurrentFolderName);
                else
                {
                    // Frame 0 is this getter, so the file is PayslipModal.cs whatever the
                    // subclass. Its path loses the file name, then the Payslip folder, and
                    // CurrentFolderName is appended, for example giving Reports\Payslip or
                    // Reports\Payslip\CYDAREL.
                    string par = new System.Diagnostics.StackTrace(true).GetFrame(0).GetFileName();
                    par = par.Substring(0, par.LastIndexOf(@"\"));
                    return par.Substring(0, par.LastIndexOf(@"\") + 1) + this.CurrentFolderName;
                }
            }
        }

        /// <summary>
        /// Relative template folder. Subclasses append a subfolder to base.CurrentFolderName so the
        /// result stays under Payslip.
        /// </summary>
        public virtual string CurrentFolderName
        {
            get
            {
                return "Payslip";
            }
        }
        /// <summary>
        /// The six template paths are virtual, so a subclass can swap one file and still keep
        /// GetTemplateFilePath's selection by country and size.
        /// </summary>
        public virtual string ReportTemplateFilePathA4
        {
            get
            {
                return this.GetFullFolderPath + @"\payslip.xls";
            }
        }
        public virtual string ReportTemplateFilePath4Inch
        {
            get
            {
                return this.GetFullFolderPath + @"\payslip4.0.xls";
            }
        }
        public virtual string ReportTemplateFilePath5Point5Inch
        {
            get
            {
                return this.GetFullFolderPath + @"\payslip5.5.xls";
            }
        }
        public virtual string MalaysiaReportTemplateFilePathA4
        {
            get
            {
                return this.GetFullFolderPath + @"\payslipMY.xls";
            }
        }
        public virtual string MalaysiaReportTemplateFilePath4Inch
        {
            get
            {
                return this.GetFullFolderPath + @"\payslip4.0MY.xls";
            }
        }
        public virtual string MalaysiaReportTemplateFilePath5Point5Inch
        {
            get
            {
                return this.GetFullFolderPath + @"\payslip5.5MY.xls";
            }
        }
        /// <summary>
        /// The getters read dtEmployee, dtMid, dtYTD and dtBank from here. SetCompanyLogo renames a
        /// column in place, so generating a report changes this DataSet.
        /// </summary>
        protected System.Data.DataSet ds { get; set; }
        /// <summary>
        /// Fixes the row type to PayslipEmployee; an override can call GetEmployee with a derived
        /// type.
        /// </summary>
        public virtual System.Data.DataTable Employee { get { return GetEmployee<PayslipEmployee>(); } }
        /// <summary>
        /// Builds the employee table and, as a side effect, replaces PageSet with one empty page
        /// set per employee code, so it must run before Mid, YTD, Bank and Page.
        /// </summary>
        protected virtual System.Data.DataTable GetEmployee<T>() where T : PayslipEmployee, new()
        {
            if (!ds.Tables.Contains("dtEmployee"))
                throw new Exception("Database Query Error, Please contact support for more details.", new Exception("dtEmployee not found in DataSet provided."));
            System.Collections.Generic.List<T> List = CreateEmployeeListFromTable<T>(ds.Tables["dtEmployee"]);
            // Rows with blank codes are dropped, so they never become PageSet keys.
            List.RemoveAll(e => string.IsNullOrWhiteSpace(e.EMPCODE));
            this.PageSet = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<int>>();
            System.Collections.Generic.List<T> repeatList = new System.Collections.Generic.List<T>();
            // The first row for each code claims the key. Later rows with the same code are
            // collected and removed after the loop, leaving one row per employee, because removing
            // them during the loop would change the list while it is being enumerated.
            foreach (T item in List)
            {
                if (PageSet.ContainsKey(item.EMPCODE))
                    repeatList.Add(item);
                else
                    PageSet.Add(item.EMPCODE, new System.Collections.Generic.HashSet<int>());
            }
            foreach (T item in repeatList)
                List.Remove(item);
            System.Data.DataTable dt = FlexcelUtility.CreateDataTable(List, "dtEmployee");
            return dt;
        }

        /// <summary>
        /// Maps each row to T and applies country-specific text handling. Singapore runs
        /// ProcessMessage with HideOT and masks the NRIC when MaskNRIC is set, Indonesia only runs
        /// ProcessMessage, Malaysia keeps the row as mapped, and any other country throws.
        /// </summary>
        protected virtual System.Collections.Generic.List<T> CreateEmployeeListFromTable<T>(System.Data.DataTable tbl) where T : PayslipEmployee, new()
        {
            var list = new System.Collections.Generic.List<T>();
            foreach (System.Data.DataRow r in tbl.Rows)
            {
                T tmp = CreateItemFromRow<T>(r);
                switch (this.Country)
                {
                    case FlexcelUtility.Country.Singapore:
                        tmp.ProcessMessage(HideOT);
                        if (MaskNRIC)
                            tmp.MaskNRIC(MaskMRICSkipAlphabet);
                        break;
                    case FlexcelUtility.Country.Indonesia:
                        tmp.ProcessMessage(HideOT);
                        break;
                    case FlexcelUtility.Country.Malaysia:
                        break;
                    default:
                        throw new Exception("Country is not defined as Singapore,Malaysia or Indonesia.");
                }
                list.Add(tmp);
            }
            return list;
        }

        /// <summary>
        /// Virtual hook so a subclass can change how a single row becomes T.
        /// </summary>
        protected virtual T CreateItemFromRow<T>(System.Data.DataRow r) where T : PayslipEmployee, new()
        {
            return FlexcelUtility.CreateItemFromRow<T>(r);
        }

        /// <summary>
        /// Builds the detail-line table and records in PageSet which pages each employee uses.
        /// </summary>
        public virtual System.Data.DataTable Mid
        {
            get
            {
                if (!ds.Tables.Contains("dtMid"))
                    throw new Exception("Database Query Error, Please contact support for more details.", new Exception("dtMid not found in DataSet provided."));
                var List = FlexcelUtility.CreateListFromTable<PayslipMid>(ds.Tables["dtMid"]);
                // Each employee with no Mid rows gets NoOfLine filler rows on page 1, so the
                // template still has a block to fill. The same instance is added each time.
                System.Collections.Generic.List<string> EmpCodeMissingList = CheckAtLeastOneRow(ref List);
                foreach (string item in EmpCodeMissingList)
                {
                    var e = new PayslipMid() { PAGE = 1, EMPCODE = item };
                    var j = NoOfLine;
                    for (int i = 0; i < j; i++)
                    {
                        List.Add(e);
                    }
                }

                // Singapore and Indonesia keep the PAGE that came from the query. In every branch,
                // each row's code must already be a PageSet key, or the indexer throws.
                switch (this.Country)
                {
                    case FlexcelUtility.Country.Singapore:
                    case FlexcelUtility.Country.Indonesia:
                        foreach (var item in List)
                        {
                            System.Collections.Generic.HashSet<int> tmpHash = PageSet[item.EMPCODE];
                            tmpHash.Add(item.PAGE);
                            PageSet[item.EMPCODE] = tmpHash;
                        }
                        break;
                    case FlexcelUtility.Country.Malaysia:
                        // Malaysia recomputes PAGE from the row ID with NoOfLine + 1 rows per
                        // page. With A4's 21 lines the divisor is 22, so IDs 0 to 21 land on page
                        // 1 and ID 22 on page 2.
                        var breakLineAmount = NoOfLine + 1;
                        foreach (var item in List)
                        {
                            System.Collections.Generic.HashSet<int> tmpHash = PageSet[item.EMPCODE];
                            item.PAGE = ((item.ID / breakLineAmount) + 1);
                            tmpHash.Add(item.PAGE);
                            PageSet[item.EMPCODE] = tmpHash;
                        }
                        break;
                    default:
                        throw new Exception("Country is not defined under Singapore, Malaysia or Indonesia.");
                }

                return FlexcelUtility.CreateDataTable<PayslipMid>(List, "dtMid");
            }
        }
        /// <summary>
        /// Maps employee code to page numbers. GetEmployee resets it, Mid fills it, and
        /// CheckAtLeastOneRow and Page read it.
        /// </summary>
        protected virtual System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<int>> PageSet { get; set; }

        /// <summary>
        /// Flattens PageSet into dtPage with one row per employee and page, pages ascending within
        /// each employee. An employee whose set is still empty because Mid has not run gets no
        /// rows.
        /// </summary>
        public virtual System.Data.DataTable Page
        {
            get
            {
                System.Data.DataTable tmp = new System.Data.DataTable();
                tmp.Columns.Add(new System.Data.DataColumn("EMPCODE", typeof(string)));
                tmp.Columns.Add(new System.Data.DataColumn("PAGE", typeof(int)));
                foreach (string keys in this.PageSet.Keys)
                {
                    foreach (int item in System.Linq.Enumerable.OrderBy(this.PageSet[keys], i => i))//sorting of the dataTable to ascending
                    {
                        tmp.Rows.Add(new object[] { keys, item });
                    }
                }
                tmp.TableName = "dtPage";
                return tmp;
            }
        }

        /// <summary>
        /// Year-to-date table. An employee with no rows gets one blank PayslipYTD carrying just the
        /// code.
        /// </summary>
        public virtual System.Data.DataTable YTD
        {
            get
            {
                if (!ds.Tables.Contains("dtYTD"))
                    throw new Exception("Database Query Error, Please contact support for more details.", new Exception("dtYTD not found in DataSet provided."));
                var List = FlexcelUtility.CreateListFromTable<PayslipYTD>(ds.Tables["dtYTD"]);
                System.Collections.Generic.List<string> EmpCodeMissingList = CheckAtLeastOneRow(ref List);
                foreach (string item in EmpCodeMissingList)
                {
                    var e = new PayslipYTD() { EMPCODE = item };
                    List.Add(e);
                }
                return FlexcelUtility.CreateDataTable<PayslipYTD>(List, "dtYTD");
            }
        }

        public virtual System.Data.DataTable Bank
        {
            get
            {
                if (!ds.Tables.Contains("dtBank"))
                    throw new Exception("Database Query Error, Please contact support for more details.", new Exception("dtBank not found in DataSet provided."));


                // Only positive amounts are kept, so an employee whose bank rows are all zero or
                // negative counts as missing and gets one blank row.
                var List = FlexcelUtility.CreateListFromTable<PayslipBank>(ds.Tables["dtBank"]).Where(b => b.AMT > 0).ToList();
                System.Collections.Generic.List<string> EmpCodeMissingList = CheckAtLeastOneRow(ref List);
                foreach (string item in EmpCodeMissingList)
                {
                    var e = new PayslipBank() { EMPCODE = item };
                    List.Add(e);
                }
                var a = FlexcelUtility.CreateDataTable<PayslipBank>(List, "dtBank");
                return a;
            }
        }
        /// <summary>
        /// Compares the codes in a detail list with the PageSet keys, which are the employee codes.
        /// When there are more employees than distinct codes, it returns the employees lacking rows
        /// for the caller to pad: employees A, B and C against rows for A and B return C. Otherwise
        /// it calls CheckMissingEmployeeDetail, which throws if the list holds codes with no
        /// employee, and returns an empty list.
        /// </summary>
        protected System.Collections.Generic.List<string> CheckAtLeastOneRow<T>(ref System.Collections.Generic.List<T> list) where T : IPayslipItem
        {
            // Employee lists are rejected because they are the source of PageSet. The check covers
            // PayslipEmployee and its direct subclasses.
            if (typeof(T) == typeof(PayslipEmployee) || typeof(T).BaseType == typeof(PayslipEmployee))
                throw new Exception("CheckAtLeastOneRow function shouldnt use on Employee List!! It will always lead to empty list.");
            // Blank codes are removed from the caller's list itself, the same rule GetEmployee
            // applies.
            list.RemoveAll(e => string.IsNullOrWhiteSpace(e.EMPCODE));
            System.Collections.Generic.List<string> EmpCodeExistingList = list.Select(e => e.EMPCODE).Distinct().ToList();
            var pageEmp = this.PageSet.Keys.ToList();
            System.Collections.Generic.List<string> EmpCodeMissingList = new System.Collections.Generic.List<string>();
            if (pageEmp.Count > EmpCodeExistingList.Count)//for flexcel will have error for empty list, thus we add at least 1 row into the list
            {
                foreach (string item in pageEmp.Except(EmpCodeExistingList))
                    EmpCodeMissingList.Add(item);
                return EmpCodeMissingList;

            }
            else
            {
                CheckMissingEmployeeDetail(EmpCodeExistingList, pageEmp);
                return EmpCodeMissingList;
            }

        }
        /// <summary>
        /// Collects each code in the first list that is absent from the second, then throws with
        /// those codes in the message. The inner exception says whether each code appears in dtMid,
        /// dtYTD and dtBank after trimming. Matching is case-sensitive, and all three tables must
        /// exist once such a code is found. If no code is absent, it returns without throwing.
        /// </summary>
        protected virtual void CheckMissingEmployeeDetail(System.Collections.Generic.List<string> EmployeeListToBeCheck, System.Collections.Generic.List<string> EmployeeList)
        {
            var EmpCodeExistingMessage = string.Empty;
            var MissingPositionMessage = string.Empty;
            foreach (var item in EmployeeListToBeCheck.Except(EmployeeList))
            {
                EmpCodeExistingMessage += item + ", ";
                var bMid = ds.Tables["dtMid"].AsEnumerable().Any(row => row.Field<string>("EMPCODE").Trim() == item);
                var bYTD = ds.Tables["dtYTD"].AsEnumerable().Any(row => row.Field<string>("EMPCODE").Trim() == item);
                var bBank = ds.Tables["dtBank"].AsEnumerable().Any(row => row.Field<string>("EMPCODE").Trim() == item);

                MissingPositionMessage += string.Format("{0}:\nMid : {1}, YTD : {2}, Bank : {3}\n", item, bMid, bYTD, bBank);
            }
            MissingPositionMessage += "\nPlease also remember to check the EMP_NO has same capitalization or not, E.g. ABC001 is not same with abc001.\nFlexcel is case sensitive although database is case insensitive.";
            // The Substring drops the trailing comma and space left by the loop.
            if (!string.IsNullOrEmpty(EmpCodeExistingMessage))
                throw new Exception(EmpCodeExistingMessage.Substring(0, EmpCodeExistingMessage.Length - 2) + " \nThe employee above has missing employee detail. Please contact support for help.", new Exception(MissingPositionMessage));
        }
        /// <summary>
        /// Builds the parameter names and string values the template reads, as a new dictionary on
        /// each call. Add throws on a repeated key, so a subclass changing an existing key must use
        /// the indexer, as PayslipPPS does for PayDate.
        /// </summary>
        public virtual System.Collections.Generic.Dictionary<string, string> ReportParam
        {
            get
            {
                System.Collections.Generic.Dictionary<string, string> Dic = new System.Collections.Generic.Dictionary<string, string>();
                Dic.Add("PayDate", this.PayDate.ToString("dd-MM-yyyy"));
                Dic.Add("PrintYearly", FlexcelUtility.BooleanToString(this.PrintYearly));
                // Leave and sick leave share one template flag, and a masked NRIC still needs the
                // NRIC field printed.
                Dic.Add("PrintLev", FlexcelUtility.BooleanToString(this.PrintLev || this.PrintSick));
                Dic.Add("PrintBank", FlexcelUtility.BooleanToString(this.PrintBank));
                Dic.Add("PrintOcc", FlexcelUtility.BooleanToString(this.PrintOcc));
                Dic.Add("PrintCat", FlexcelUtility.BooleanToString(this.PrintCat));
                Dic.Add("PrintDept", FlexcelUtility.BooleanToString(this.PrintDept));
                Dic.Add("PrintNRIC", FlexcelUtility.BooleanToString(this.PrintNRIC || this.MaskNRIC));
                Dic.Add("PrintCostCenter", FlexcelUtility.BooleanToString(this.PrintCostCenter));
                Dic.Add("PrintAddr", FlexcelUtility.BooleanToString(this.PrintAddr));
                Dic.Add("PrintCertify", FlexcelUtility.BooleanToString(this.PrintCertify));
                Dic.Add("PrintSDF", FlexcelUtility.BooleanToString(this.PrintSDF));
                Dic.Add("PrintFWL", FlexcelUtility.BooleanToString(this.PrintFWL));
                Dic.Add("PrintRate", FlexcelUtility.BooleanToString(this.PrintRate));
                Dic.Add("HideOT", FlexcelUtility.BooleanToString(this.HideOT));
                Dic.Add("PrintWorkDay", FlexcelUtility.BooleanToString(this.PrintWorkDay));
                Dic.Add("PrintStatuNum", FlexcelUtility.BooleanToString(this.PrintStatuNum));
                Dic.Add("Country", Country.ToString());
                Dic.Add("PrintMSO", FlexcelUtility.BooleanToString(this.PrintMSO));
                Dic.Add("PrintCPFType", FlexcelUtility.BooleanToString(this.PrintCPFType));
                Dic.Add("PrintEmpNo", FlexcelUtility.BooleanToString(this.PrintEmpNo));
                Dic.Add("PrintEmpAdd", FlexcelUtility.BooleanToString(this.PrintEmpAdd));
                Dic.Add("ShowSalary", FlexcelUtility.BooleanToString(this.ShowSalary));
                Dic.Add("PrintMidMth", FlexcelUtility.BooleanToString(this.PrintMidMth));
                Dic.Add("PrintPayDate", FlexcelUtility.BooleanToString(this.PrintPayDate));
                Dic.Add("PrintROC", FlexcelUtility.BooleanToString(this.PrintROC));
                Dic.Add("PrintApprovedReceivedBy", FlexcelUtility.BooleanToString(this.PrintApprovedReceivedBy));
                Dic.Add("PrintLine", FlexcelUtility.BooleanToString(this.PrintLine));
                Dic.Add("PrintPHoliday", FlexcelUtility.BooleanToString(this.PrintPHoliday));
                Dic.Add("PrintMalay", FlexcelUtility.BooleanToString(this.PrintMalay));
                Dic.Add("PrintBannerLogo", FlexcelUtility.BooleanToString(PrintBannerLogo));
                Dic.Add("DepartmentWording", DepartmentWording);
                // NoDecimal wins over any BasicSalaryFormat override.
                Dic.Add("BasicSalaryFormat", this.NoDecimal ? "(#,##0)" : this.BasicSalaryFormat);
                Dic.Add("ShowRenumerationForPCategory", FlexcelUtility.BooleanToString(this.ShowRenumerationForPCategory));
                Dic.Add("BonusSpecial", BonusSpecial);
                Dic.Add("PrintHourlyMonthlyFixedRate", FlexcelUtility.BooleanToString(this.PrintHourlyMonthlyFixedRate));
                Dic.Add("NoDecimal", FlexcelUtility.BooleanToString(this.NoDecimal));
                Dic.Add("PrintPeriod", FlexcelUtility.BooleanToString(this.PrintPeriod));
                // These branches test the session country, not this.Country, so the two can
                // differ.
                if (EPayrollSession.Country == "MALAYSIA")
                {                 
                    Dic.Add("isMegaCorp", FlexcelUtility.BooleanToString(this.isMegaCorp));
                }
                if (EPayrollSession.Country != "MALAYSIA")
                {
                    Dic.Add("PrintSortBy", FlexcelUtility.BooleanToString(this.PrintSortBy));
                    Dic.Add("SortBy1Label", (this.SortBy1Label ?? "").Trim());
                    Dic.Add("SortBy2Label", (this.SortBy2Label ?? "").Trim());
                    Dic.Add("PrintSection", FlexcelUtility.BooleanToString(this.PrintSection));
                }
                // Both dates are always sent. With the first constructor they hold DateTime's
                // default.
                Dic.Add("PaymentFrom", this.PaymentFrom.ToString("dd-MM-yyyy"));
                Dic.Add("PaymentTo", this.PaymentTo.ToString("dd-MM-yyyy"));
                Dic.Add("PrintClaimYtd", FlexcelUtility.BooleanToString(this.PrintClaimYtd));
                return Dic;
            }
        }
        public System.DateTime PayDate { get; set; }
        public bool PrintYearly { get; set; }
        public bool PrintLev { get; set; }
        public bool PrintBank { get; set; }
        public bool PrintOcc { get; set; }
        public bool PrintCat { get; set; }
        public bool PrintDept { get; set; }
        public bool PrintNRIC { get; set; }
        public bool PrintCostCenter { get; set; }
        public bool PrintAddr { get; set; }
        public bool PrintCertify { get; set; }
        public bool PrintSDF { get; set; }
        public bool PrintFWL { get; set; }
        public bool PrintRate { get; set; }
        public bool HideOT { get; set; }
        public bool PrintWorkDay { get; set; }
        public bool PrintStatuNum { get; set; }
        public bool isMegaCorp { get; set; }
        public bool isJaldeVik { get; set; }
        public FlexcelUtility.Country Country { get; set; }
        public bool PrintMSO { get; set; }
        public bool PrintCPFType { get; set; }
        public bool PrintEmpNo { get; set; }
        public bool PrintEmpAdd { get; set; }
        public bool ShowSalary { get; set; }
        public bool PrintMidMth { get; set; }
        public bool PrintPayDate { get; set; }
        public bool PrintROC { get; set; }
        public bool PrintApprovedReceivedBy { get; set; }
        public bool PrintLine { get; set; }
        public bool PrintSick { get; set; }
        public bool MaskNRIC { get; set; }
        public bool PrintPHoliday { get; set; }
        public bool PrintMalay { get; set; }
        public bool MaskMRICSkipAlphabet { get; set; }
        public bool PrintHourlyMonthlyFixedRate { get; set; }
        /// <summary>
        /// Virtual so a subclass can switch it on; it is sent as a report parameter.
        /// </summary>
        public virtual bool ShowRenumerationForPCategory { get { return false; } }
        /// <summary>
        /// True only for the banner position, which SetCompanyLogo maps to the LogoBanner column.
        /// </summary>
        public bool PrintBannerLogo { get { return (PrintLogoPos == LogoPosition.B); } }
        public FlexcelUtility.ReportSize ReportSize { get; set; }
        public LogoPosition PrintLogoPos { get; set; }
        /// <summary>
        /// SetCompanyLogo maps L, M, R and B to the column names LogoLeft, LogoMiddle, LogoRight
        /// and LogoBanner.
        /// </summary>
        public enum LogoPosition
        {
            L = 0,
            M = 1,
            R = 2,
            B = 3
        }
        /// <summary>
        /// Text sent as the BonusSpecial parameter, built for Singapore and Indonesia from
        /// IncludeBonus, IncludeSpecial and WeeklyCycle. IncludeBonus alone with WeeklyCycle WK2
        /// gives " /Bonus/WK2", and neither flag without a cycle gives an empty string. Malaysia
        /// gets an empty string.
        /// </summary>
        public string BonusSpecial
        {
            get
            {
                switch (Country)
                {
                    case FlexcelUtility.Country.Singapore:
                    case FlexcelUtility.Country.Indonesia:
                        string bonusSpecial = string.Empty;
                        if (!string.IsNullOrEmpty(WeeklyCycle))
                        {
                            if (this.IncludeBonus && this.IncludeSpecial)
                                bonusSpecial += " /Bonus/Special/" + WeeklyCycle;
                            else if (this.IncludeBonus && !this.IncludeSpecial)
                                bonusSpecial += " /Bonus/" + WeeklyCycle;
                            else if (this.IncludeSpecial && !this.IncludeBonus)
                                bonusSpecial += " /Special/" + WeeklyCycle;
                            else
                                bonusSpecial += " /" + WeeklyCycle;
                        }
                        else
                        {
                            if (this.IncludeBonus && this.IncludeSpecial)
                                bonusSpecial += " /Bonus/Special";
                            else if (this.IncludeBonus && !this.IncludeSpecial)
                                bonusSpecial += " /Bonus";
                            else if (this.IncludeSpecial && !this.IncludeBonus)
                                bonusSpecial += " /Special";
                        }
                        return bonusSpecial;
                }
                return "";
            }
        }
        public Cycle CycleType { get; set; }
        public bool IncludeBonus { get; set; }
        public bool IncludeSpecial { get; set; }
        public string WeeklyCycle { get; set; }
        public enum Cycle
        {
            MID, END, MIDEND, SPE, BONUS, FULL, WK1, WK2, WK3, WK4, WK5
        }
        public string Period { get; set; }
        public bool PrintPeriod { get; set; }
        public bool NoDecimal { get; set; }
        public System.DateTime PaymentFrom { get; set; }
        public System.DateTime PaymentTo { get; set; }
        public bool PrintSortBy { get; set; }
        public string SortBy1Label { get; set; }
        public string SortBy2Label { get; set; }
        public bool PrintSection { get; set; }
        public bool PrintClaimYtd { get; set; }
        /// <summary>
        /// Passes ReportParam to FlexCel, so overriding ReportParam is enough to change the
        /// parameters.
        /// </summary>
        protected virtual void BindParam(FlexCel.Report.FlexCelReport fr)
        {
            FlexcelUtility.BindReportParameterToFlexCel(fr, ReportParam);
        }
        /// <summary>
        /// The order matters. Employee rebuilds PageSet, Mid pads rows and records pages, YTD and
        /// Bank pad against PageSet, and Page reads the finished page sets last.
        /// </summary>
        protected virtual void SetData(FlexCel.Report.FlexCelReport fr)
        {
            fr.AddTable("dtEmployee", Employee);
            fr.AddTable("dtMid", Mid);
            fr.AddTable("dtYTD", YTD);
            fr.AddTable("dtBank", Bank);
            fr.AddTable("dtPage", Page);
        }
        /// <summary>
        /// Picks a template path by country, then by size. Subclasses that have a single template
        /// override this outright.
        /// </summary>
        public virtual string GetTemplateFilePath()
        {
            switch (Country)
            {
                case FlexcelUtility.Country.Singapore:
                case FlexcelUtility.Country.Indonesia:
                    switch (this.ReportSize)
                    {
                        case FlexcelUtility.ReportSize.A4:
                            return ReportTemplateFilePathA4;

                        case FlexcelUtility.ReportSize.FourInch:
                            return ReportTemplateFilePath4Inch;

                        case FlexcelUtility.ReportSize.FivePointFiveInch:
                            return ReportTemplateFilePath5Point5Inch;

                        default:
                            throw new System.Exception("Report Size not defined.");
                    }
                case FlexcelUtility.Country.Malaysia:
                    switch (this.ReportSize)
                    {
                        case FlexcelUtility.ReportSize.A4:
                            return MalaysiaReportTemplateFilePathA4;

                        case FlexcelUtility.ReportSize.FourInch:
                            return MalaysiaReportTemplateFilePath4Inch;

                        case FlexcelUtility.ReportSize.FivePointFiveInch:
                            return MalaysiaReportTemplateFilePath5Point5Inch;

                        default:
                            throw new System.Exception("Report Size not defined.");
                    }
                default:
                    throw new System.Exception("Country is not defined.");
            }
        }

        /// <summary>
        /// Only A4 gets a logo column; the smaller sizes return early. PrintAddr forces the
        /// right-hand position over PrintLogoPos. The LOGO column of dtEmployee is renamed in place
        /// to encode the position, so a second call finds no LOGO column and returns. The banner
        /// position throws for Malaysia.
        /// </summary>
        protected virtual void SetCompanyLogo()
        {
            switch (ReportSize)
            {
                case FlexcelUtility.ReportSize.A4:
                    break;
                case FlexcelUtility.ReportSize.FourInch:
                case FlexcelUtility.ReportSize.FivePointFiveInch:
                    return;
                default:
                    throw new System.Exception("Report Size is not defined.");
            }
            if (this.PrintAddr)
                PrintLogoPos = LogoPosition.R;

            if (!ds.Tables.Contains("dtEmployee") || !ds.Tables["dtEmployee"].Columns.Contains("LOGO"))
                return;

            switch (PrintLogoPos)
            {
                case LogoPosition.L:
                    ds.Tables["dtEmployee"].Columns["LOGO"].ColumnName = "LogoLeft";
                    break;
                case LogoPosition.M:
                    ds.Tables["dtEmployee"].Columns["LOGO"].ColumnName = "LogoMiddle";
                    break;
                case LogoPosition.R:
                    ds.Tables["dtEmployee"].Columns["LOGO"].ColumnName = "LogoRight";
                    break;
                case LogoPosition.B:
                    if (this.Country == FlexcelUtility.Country.Malaysia)
                        throw new System.Exception("Company Logo position in report is not defined.");
                    ds.Tables["dtEmployee"].Columns["LOGO"].ColumnName = "LogoBanner";
                    break;
                default:
                    throw new System.Exception("Company Logo position in report is not defined.");
            }
        }

        /// <summary>
        /// Opens the template, then binds parameters and renames the logo column before SetData
        /// reads dtEmployee. It then loads the tables and runs the report into the workbook, which
        /// is returned after the FlexCelReport is disposed.
        /// </summary>
        public virtual FlexCel.XlsAdapter.XlsFile GenerateReport()
        {
            FlexCel.XlsAdapter.XlsFile xF = new FlexCel.XlsAdapter.XlsFile(true);
            xF.Open(GetTemplateFilePath());
            using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
            {
                BindParam(fr);
                SetCompanyLogo();
                SetData(fr);
                fr.Run(xF);
                return xF;
            }
        }
    }
}
