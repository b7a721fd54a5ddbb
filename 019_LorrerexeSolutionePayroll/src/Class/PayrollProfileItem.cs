/*
 * Carries the selection criteria and per-row values of a payroll report: employee and period
 * ranges, cycle, pay-code amounts, organisational fields, wage figures, group-by settings and
 * report type and format. Nearly every property only stores and returns its backing field. Type1
 * and Type2 are read-only and map the group-by names in GB1 and GB2 to short codes on every read.
 * EmployeeIn builds its text from EmployeeList, EmpNoFrom and EmpNoTo through
 * Adapter.ReportEngine.GetEmployeeListQueryString the first time it is read while blank, then
 * keeps returning that stored result, so those three inputs must be set before the first read.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Class;
using System.Web.UI.WebControls;

/// <summary>
/// Summary description for PayrollProfileItem
/// </summary>
namespace Lorrerex.eSolution.ePayroll.Class
{
    public class PayrollProfileItem
    {
        private string sEmpNo;
        private string sEmpNoFrom;
        private string sEmpNoTo;
        private string sDepFromTo;
        private string sCstFromTo;

        private string sEmpName;
        private string sPeriod;
        private string sPeriod2;
        private string sLoginPeriod;
        private string sCycle;
        private string sPayCode;
        private string sDescr;
        private decimal fAmtEE;
        private decimal fAmtER;

        private string sDepartment;
        private string sCostcenter;
        private string sCategory;
        private string sCompany;

        private decimal fDay;
        private decimal fHour;
        private string sPayEffectiveDate;
        private decimal fNewSalary;
        private string sEarning;
        private string sDeduction;
        private decimal fNetPay;
        private int iSort;
        private decimal fCPFOWWage;
        private decimal fCPFAWWage;
        private decimal fActualAWPaid;

        private string sGB1;
        private string sGB1Descr;
        private string sGB2;
        private string sGB2Descr;
        private string sCountry;
        private string sisNonPayrollItem;
        private string reportType;
        private string reportFormat;
        /// <summary>
        /// Starts as an empty list, so EmployeeList and the EmployeeIn build receive a list with no
        /// items rather than null until the setter replaces it.
        /// </summary>
        private List<ListItem> _employeeList = new List<System.Web.UI.WebControls.ListItem>();

        /// <summary>
        /// Starts as an empty string rather than null, so the first EmployeeIn read can call Trim
        /// and finds a blank value, which is what triggers the build.
        /// </summary>
        private string _employeeIn = string.Empty;
        /// <summary>
        /// Trims GB1 and matches it exactly and case-sensitively: "DEPARTMENT" gives "DEP",
        /// "COST_CENTRE" gives "CST", "CATEGORY" gives "CAT" and "COMPANY" gives "CPY". Null, empty
        /// or any other text gives "", so " COST_CENTRE " gives "CST" while "Department" gives "".
        /// There is no setter; the result changes only by setting GB1.
        /// </summary>
        public string Type1
        {
            get
            {
                if (!string.IsNullOrEmpty(sGB1))
                {
                    if (sGB1.Trim() == "DEPARTMENT")
                    {
                        return "DEP";
                    }
                    else if (sGB1.Trim() == "COST_CENTRE")
                    {
                        return "CST";
                    }
                    else if (sGB1.Trim() == "CATEGORY")
                    {
                        return "CAT";
                    }
                    else if (sGB1.Trim() == "COMPANY")
                    { return "CPY"; }
                    else { return ""; }
                }
                else { return ""; }
            }
        }

        /// <summary>
        /// Same mapping as Type1 but read from GB2; the two chains are written out separately, so a
        /// new group-by name must be added to both to be recognised at either level.
        /// </summary>
        public string Type2
        {
            get
            {
                if (!string.IsNullOrEmpty(sGB2))
                {
                    if (sGB2.Trim() == "DEPARTMENT")
                    {
                        return "DEP";
                    }
                    else if (sGB2.Trim() == "COST_CENTRE")
                    {
                        return "CST";
                    }
                    else if (sGB2.Trim() == "CATEGORY")
                    {
                        return "CAT";
                    }
                    else if (sGB2.Trim() == "COMPANY")
                    { return "CPY"; }
                    else { return ""; }
                }
                else { return ""; }
            }
        }

        public string EmpNo
        {
            get { return sEmpNo; }
            set { sEmpNo = value; }
        }

        public string EmpNoFrom
        {
            get { return sEmpNoFrom; }
            set { sEmpNoFrom = value; }
        }

        public string EmpNoTo
        {
            get { return sEmpNoTo; }
            set { sEmpNoTo = value; }
        }

        /// <summary>
        /// DepFromTo and CstFromTo are each one string, unlike the separate EmpNoFrom and EmpNoTo;
        /// this class neither splits nor checks them.
        /// </summary>
        public string DepFromTo
        {
            get { return sDepFromTo; }
            set { sDepFromTo = value; }
        }

        public string CstFromTo
        {
            get { return sCstFromTo; }
            set { sCstFromTo = value; }
        }

        public string EmpName
        {
            get { return sEmpName; }
            set { sEmpName = value; }
        }
        public string Period
        {
            get { return sPeriod; }
            set { sPeriod = value; }
        }
        public string Period2
        {
            get { return sPeriod2; }
            set { sPeriod2 = value; }
        }
        /// <summary>
        /// Backed by sLoginPeriod, so the property and field names differ; search for both when
        /// tracing where the value is set.
        /// </summary>
        public string CurrentPeriod
        {
            get { return sLoginPeriod; }
            set { sLoginPeriod = value; }
        }
        public string Cycle
        {
            get { return sCycle; }
            set { sCycle = value; }
        }
        public string PayCode
        {
            get { return sPayCode; }
            set { sPayCode = value; }
        }
        public string Descr
        {
            get { return sDescr; }
            set { sDescr = value; }
        }
        /// <summary>
        /// Amounts here are decimal, unlike the float AmtEE and AmtER in PaymentProfileItem and
        /// ReportWriterProfileItem, so values copied from those types need an explicit conversion.
        /// </summary>
        public decimal AmtEE
        {
            get { return fAmtEE; }
            set { fAmtEE = value; }
        }
        public decimal AmtER
        {
            get { return fAmtER; }
            set { fAmtER = value; }
        }
        public string Department
        {
            get { return sDepartment; }
            set { sDepartment = value; }
        }
        public string Costcenter
        {
            get { return sCostcenter; }
            set { sCostcenter = value; }
        }
        public string Category
        {
            get { return sCategory; }
            set { sCategory = value; }
        }

        public string Company
        {
            get { return sCompany; }
            set { sCompany = value; }
        }
        public decimal Day
        {
            get { return fDay; }
            set { fDay = value; }
        }
        public decimal Hour
        {
            get { return fHour; }
            set { fHour = value; }
        }
        public string PayEffectiveDate
        {
            get { return sPayEffectiveDate; }
            set { sPayEffectiveDate = value; }
        }
        public decimal NewSalary
        {
            get { return fNewSalary; }
            set { fNewSalary = value; }
        }
        public string Earning
        {
            get { return sEarning; }
            set { sEarning = value; }
        }
        public string Deduction
        {
            get { return sDeduction; }
            set { sDeduction = value; }
        }
        public decimal NetPay
        {
            get { return fNetPay; }
            set { fNetPay = value; }
        }
        public int Sort
        {
            get { return iSort; }
            set { iSort = value; }
        }
        public decimal CPFOWWage
        {
            get { return fCPFOWWage; }
            set { fCPFOWWage = value; }
        }
        public decimal CPFAWWage
        {
            get { return fCPFAWWage; }
            set { fCPFAWWage = value; }
        }
        public decimal ActualAWPaid
        {
            get { return fActualAWPaid; }
            set { fActualAWPaid = value; }
        }
        /// <summary>
        /// Basic through CPF2 read fields declared further down, after EmployeeList; C# allows
        /// members in any order, and those fields start at 0 like the others.
        /// </summary>
        public decimal Basic
        {
            get { return fBasic; }
            set { fBasic = value; }
        }
        public decimal GrossWage
        {
            get { return fGrossWage; }
            set { fGrossWage = value; }
        }
        public decimal VOLCPF
        {
            get { return fVOLCPF; }
            set { fVOLCPF = value; }
        }
        public decimal CPFWage
        {
            get { return fCPFWage; }
            set { fCPFWage = value; }
        }
        public decimal SDF
        {
            get { return fSDF; }
            set { fSDF = value; }
        }
        public decimal CPF
        {
            get { return fCPF; }
            set { fCPF = value; }
        }
        public decimal CPF2
        {
            get { return fCPF2; }
            set { fCPF2 = value; }
        }

        public string GB1
        {
            get { return sGB1; }
            set { sGB1 = value; }
        }

        public string GB2
        {
            get { return sGB2; }
            set { sGB2 = value; }
        }

        public string GB1Descr
        {
            get { return sGB1Descr; }
            set { sGB1Descr = value; }
        }

        public string GB2Descr
        {
            get { return sGB2Descr; }
            set { sGB2Descr = value; }
        }

        public string Country
        {
            get { return sCountry; }
            set { sCountry = value; }
        }
        /// <summary>
        /// Holds text rather than a bool, and the property name starts in lowercase; callers
        /// compare its string value.
        /// </summary>
        public string isNonPayrollItem
        {
            get { return sisNonPayrollItem; }
            set { sisNonPayrollItem = value; }
        }

        public string ReportType
        {
            get { return reportType; }
            set { reportType = value; }
        }

        public string ReportFormat
        {
            get { return reportFormat; }
            set { reportFormat = value; }
        }

        /// <summary>
        /// Replacing or editing the list after EmployeeIn has been built does not change
        /// EmployeeIn, because the built text is cached until EmployeeIn is set back to a blank
        /// value.
        /// </summary>
        public List<ListItem> EmployeeList
        {
            get { return _employeeList; }
            set { _employeeList = value; }
        }

        private decimal fBasic;
        private decimal fGrossWage;
        private decimal fVOLCPF;
        private decimal fCPFWage;
        private decimal fSDF;
        private decimal fCPF;
        private decimal fCPF2;

        public string EmployeeIn
        {
            get
            {
                // A trimmed non-empty value means a caller set it or an earlier read built it;
                // whitespace counts as blank, so a stored "  " triggers a build just like "".
                if (!string.IsNullOrEmpty(_employeeIn.Trim()))
                { return _employeeIn.Trim(); }
                else
                {
                    // Uses the current list and employee number range, and stores the result so
                    // later reads skip the call; if the result is blank after trimming, the next
                    // read calls again.
                    _employeeIn = Adapter.ReportEngine.GetEmployeeListQueryString(EmployeeList, EmpNoFrom, EmpNoTo);
                    return _employeeIn.Trim();
                }
            }
            // Setting a non-blank value bypasses the build entirely; setting "" forces a rebuild
            // on the next read with whatever list and range are current then.
            set
            { _employeeIn = value; }
        }


    }
}
