/*
 * Holds payroll report values in plain get/set properties, with two small helper classes beside
 * them. PayrollProfileItem keeps each value in a private field. Type1 and Type2 turn the group-by
 * names in GB1 and GB2 into short codes. EmployeeIn builds its text on first read by passing
 * EmployeeList, EmpNoFrom and EmpNoTo to ReportEngine.GetEmployeeListQueryString, then keeps that
 * text. So the list and range must be filled before EmployeeIn is first read; later changes are
 * not picked up while the kept value is non-blank. UtilConfig reformats date strings and reads a
 * referenced assembly's version by name, and ALLOW pairs a code with a description.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.UI;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using System.Data.Common;

namespace Lorrerex.eSolution.ePayroll.Adapters

{
    public partial class PayrollProfileItem
    {
        /// <summary>
        /// Maps the trimmed GB1 value to a three-letter code, for example " COST_CENTRE " gives
        /// "CST". The match is exact and case-sensitive, so "Department" or any unknown name gives
        /// "", and a null or empty GB1 also gives "".
        /// </summary>
        public string Type1
        {
            get
            {
                if (!string.IsNullOrEmpty(sGB1))
                    return sGB1.Trim() == "DEPARTMENT" ? "DEP" :
                    sGB1.Trim() == "COST_CENTRE" ? "CST" :
                    sGB1.Trim() == "CATEGORY" ? "CAT" :
                    sGB1.Trim() == "COMPANY" ? "CPY" : "";
                else return "";
            }
        }
        /// <summary>
        /// Same mapping as Type1, applied to GB2, with the same results for blank, unknown or
        /// differently cased names.
        /// </summary>
        public string Type2
        {
            get
            {
                if (!string.IsNullOrEmpty(sGB2))
                    return sGB2.Trim() == "DEPARTMENT" ? "DEP" :
                    sGB2.Trim() == "COST_CENTRE" ? "CST" :
                    sGB2.Trim() == "CATEGORY" ? "CAT" :
                    sGB2.Trim() == "COMPANY" ? "CPY" : "";
                else return "";
            }
        }
        /// <summary>
        /// Each field is the private store behind one property below. sGB1 and sGB2 are also read
        /// by Type1 and Type2, and sLoginPeriod is the store for CurrentPeriod. Strings start as
        /// null until set.
        /// </summary>
        string sEmpNo;
        string sEmpNoFrom;
        string sEmpNoTo;
        string sDepFromTo;
        string sEmpName;
        string sPeriod;
        string sPeriod2;
        string sLoginPeriod;
        string sCycle;
        string sPayCode;
        string sDescr;
        decimal fAmtEE;
        decimal fAmtER;
        string sDepartment;
        string sCostcenter;
        string sCategory;
        string sCompany;
        decimal fDay;
        decimal fHour;
        string sPayEffectiveDate;
        decimal fNewSalary;
        string sEarning;
        string sDeduction;
        decimal fNetPay;
        int iSort;
        decimal fCPFOWWage;
        decimal fCPFAWWage;
        decimal fActualAWPaid;
        string sGB1;
        string sGB1Descr;
        string sGB2;
        string sGB2Descr;
        string sCountry;
        string sisNonPayrollItem;

        /// <summary>
        /// These decimals start at 0, so an amount that is never assigned reads as 0 rather than
        /// failing.
        /// </summary>
        decimal fBasic;
        decimal fGrossWage;
        decimal fVOLCPF;
        decimal fCPFWage;
        decimal fSDF;
        decimal fCPF;
        decimal fCPF2;

        public string EmpNo
        {
            get
            {
                return sEmpNo;
            }
            set
            {
                sEmpNo = value;
            }
        }

        public string EmpNoFrom
        {
            get
            {
                return sEmpNoFrom;
            }
            set
            {
                sEmpNoFrom = value;
            }
        }

        public string EmpNoTo
        {
            get
            {
                return sEmpNoTo;
            }
            set
            {
                sEmpNoTo = value;
            }
        }

        public string DepFromTo
        {
            get
            {
                return sDepFromTo;
            }
            set
            {
                sDepFromTo = value;
            }
        }

        public string EmpName
        {
            get
            {
                return sEmpName;
            }
            set
            {
                sEmpName = value;
            }
        }

        public string Period
        {
            get
            {
                return sPeriod;
            }
            set
            {
                sPeriod = value;
            }
        }

        public string Period2
        {
            get
            {
                return sPeriod2;
            }
            set
            {
                sPeriod2 = value;
            }
        }

        /// <summary>
        /// Named differently from its store: it reads and writes sLoginPeriod, not sPeriod or
        /// sPeriod2.
        /// </summary>
        public string CurrentPeriod
        {
            get
            {
                return sLoginPeriod;
            }
            set
            {
                sLoginPeriod = value;
            }
        }

        public string Cycle
        {
            get
            {
                return sCycle;
            }
            set
            {
                sCycle = value;
            }
        }


        public string PayCode
        {
            get
            {
                return sPayCode;
            }
            set
            {
                sPayCode = value;
            }
        }


        public string Descr
        {
            get
            {
                return sDescr;
            }
            set
            {
                sDescr = value;
            }
        }


        /// <summary>
        /// AmtEE and AmtER are separate stores; neither is derived from the other or from any other
        /// field here.
        /// </summary>
        public decimal AmtEE
        {
            get
            {
                return fAmtEE;
            }
            set
            {
                fAmtEE = value;
            }
        }

        public decimal AmtER
        {
            get
            {
                return fAmtER;
            }
            set
            {
                fAmtER = value;
            }
        }

        public string Department
        {
            get
            {
                return sDepartment;
            }
            set
            {
                sDepartment = value;
            }
        }

        public string Costcenter
        {
            get
            {
                return sCostcenter;
            }
            set
            {
                sCostcenter = value;
            }
        }

        public string Category
        {
            get
            {
                return sCategory;
            }
            set
            {
                sCategory = value;
            }
        }

        public string Company
        {
            get
            {
                return sCompany;
            }
            set
            {
                sCompany = value;
            }
        }

        public decimal Day
        {
            get
            {
                return fDay;
            }
            set
            {
                fDay = value;
            }
        }

        public decimal Hour
        {
            get
            {
                return fHour;
            }
            set
            {
                fHour = value;
            }
        }

        public string PayEffectiveDate
        {
            get
            {
                return sPayEffectiveDate;
            }
            set
            {
                sPayEffectiveDate = value;
            }
        }

        public decimal NewSalary
        {
            get
            {
                return fNewSalary;
            }
            set
            {
                fNewSalary = value;
            }
        }

        public string Earning
        {
            get
            {
                return sEarning;
            }
            set
            {
                sEarning = value;
            }
        }

        public string Deduction
        {
            get
            {
                return sDeduction;
            }
            set
            {
                sDeduction = value;
            }
        }

        public decimal NetPay
        {
            get
            {
                return fNetPay;
            }
            set
            {
                fNetPay = value;
            }
        }

        /// <summary>
        /// Sort is an int that starts at 0, the only integer value in this class.
        /// </summary>
        public int Sort
        {
            get
            {
                return iSort;
            }
            set
            {
                iSort = value;
            }
        }

        public decimal CPFOWWage
        {
            get
            {
                return fCPFOWWage;
            }
            set
            {
                fCPFOWWage = value;
            }
        }

        public decimal CPFAWWage
        {
            get
            {
                return fCPFAWWage;
            }
            set
            {
                fCPFAWWage = value;
            }
        }

        public decimal ActualAWPaid
        {
            get
            {
                return fActualAWPaid;
            }
            set
            {
                fActualAWPaid = value;
            }
        }

        public decimal Basic
        {
            get
            {
                return fBasic;
            }
            set
            {
                fBasic = value;
            }
        }

        public decimal GrossWage
        {
            get
            {
                return fGrossWage;
            }
            set
            {
                fGrossWage = value;
            }
        }

        public decimal VOLCPF
        {
            get
            {
                return fVOLCPF;
            }
            set
            {
                fVOLCPF = value;
            }
        }

        public decimal CPFWage
        {
            get
            {
                return fCPFWage;
            }
            set
            {
                fCPFWage = value;
            }
        }

        public decimal SDF
        {
            get
            {
                return fSDF;
            }
            set
            {
                fSDF = value;
            }
        }

        public decimal CPF
        {
            get
            {
                return fCPF;
            }
            set
            {
                fCPF = value;
            }
        }

        public decimal CPF2
        {
            get
            {
                return fCPF2;
            }
            set
            {
                fCPF2 = value;
            }
        }

        /// <summary>
        /// GB1 and GB2 hold the raw group-by names that Type1 and Type2 translate; assigning them
        /// changes what those properties return straight away.
        /// </summary>
        public string GB1
        {
            get
            {
                return sGB1;
            }
            set
            {
                sGB1 = value;
            }
        }

        public string GB2
        {
            get
            {
                return sGB2;
            }
            set
            {
                sGB2 = value;
            }
        }

        public string GB1Descr
        {
            get
            {
                return sGB1Descr;
            }
            set
            {
                sGB1Descr = value;
            }
        }

        public string GB2Descr
        {
            get
            {
                return sGB2Descr;
            }
            set
            {
                sGB2Descr = value;
            }
        }

        public string Country
        {
            get
            {
                return sCountry;
            }
            set
            {
                sCountry = value;
            }
        }

        /// <summary>
        /// Kept as a string rather than a bool, so it returns exactly what was assigned, or null if
        /// nothing was.
        /// </summary>
        public string isNonPayrollItem
        {
            get
            {
                return sisNonPayrollItem;
            }
            set
            {
                sisNonPayrollItem = value;
            }
        }
        /// <summary>
        /// Exposes the same list object held in _employeeList, so items added through this property
        /// are seen by EmployeeIn on its next rebuild.
        /// </summary>
        public List<ListItem> EmployeeList { get { return _employeeList; } set { _employeeList = value; } }

        /// <summary>
        /// Starts as an empty list so EmployeeIn can pass it on without a null check when nothing
        /// was assigned.
        /// </summary>
        List<ListItem> _employeeList = new List<ListItem>();
        /// <summary>
        /// Starts as an empty string, so the first read of EmployeeIn always builds the value.
        /// </summary>
        string _employeeIn = string.Empty;
        public string EmployeeIn
        {
            get
            {
                // A value that is non-blank after trimming is returned as is, whether it was built
                // earlier or assigned through the setter.
                if (!string.IsNullOrEmpty(_employeeIn.Trim())) return _employeeIn.Trim();
                else
                {
                    // Builds the value from the current list and range and stores it untrimmed. If
                    // the result is blank, nothing useful is kept and the next read calls the
                    // builder again.
                    _employeeIn = ReportEngine.GetEmployeeListQueryString(EmployeeList, EmpNoFrom, EmpNoTo);

                    return _employeeIn.Trim();
                }
            }
            // Assigning a non-blank string overrides the built value, and EmployeeList, EmpNoFrom
            // and EmpNoTo are then ignored until it is set to a blank string.
            set { _employeeIn = value; }
        }
    }

    /// <summary>
    /// Static helpers; neither method keeps any state of its own besides the shared format string.
    /// </summary>
    public class UtilConfig
    {
        /// <summary>
        /// Public and mutable: changing it changes the output of every later DateTime_ddmmyyyy
        /// call. In a custom format string, '/' is replaced by the current culture's date
        /// separator.
        /// </summary>
        public static string fixedDateTime = "dd/MM/yyyy";

        /// <summary>
        /// Parses the input with the current culture's rules, then writes day and month as two
        /// digits and the year as four. Input that does not parse throws FormatException, and null
        /// throws ArgumentNullException.
        /// </summary>
        public static string DateTime_ddmmyyyy(string DT)
        {
            return DateTime.Parse(DT).ToString(fixedDateTime);
        }

        /// <summary>
        /// Returns the major version followed by the minor version of a referenced assembly, joined
        /// as digits with no separator; version 4.12 gives "412". Returns "" when the name is null
        /// or empty or no referenced assembly matches.
        /// </summary>
        public static string DLLVersion(string sDLLName)
        {
            string _return = string.Empty;

            // Only assemblies that the executing assembly references directly are searched, not
            // every assembly loaded in the process.
            System.Reflection.AssemblyName[] referencedAssemblies = System.Reflection.Assembly.GetExecutingAssembly().GetReferencedAssemblies();

            // The name check in the loop condition stops the loop before it starts when sDLLName
            // is null or empty.
            for (int i = 0; !string.IsNullOrEmpty(sDLLName) && i <= referencedAssemblies.GetUpperBound(0); i++)
            {
                // Names are compared after trimming and upper-casing, so the match ignores case.
                // Matching does not stop at the first hit, so if several entries match, the last
                // one's version is returned.
                if (!string.IsNullOrEmpty(referencedAssemblies[i].Name) && referencedAssemblies[i].Name.Trim().ToUpper() == sDLLName.Trim().ToUpper()) _return = referencedAssemblies[i].Version.Major.ToString() + referencedAssemblies[i].Version.Minor.ToString();
            }

            return _return;
        }
    }
    /// <summary>
    /// Holds a code and its description; both are null until assigned, and neither value is checked
    /// or changed when set.
    /// </summary>
    public class ALLOW
    {
        private string _CODE;
        private string _DESCRIPTION;

        public string CODE
        {
            get
            {
                return _CODE;
            }
            set
            {
                _CODE = value;
            }
        }

        public string DESCRIPTION
        {
            get
            {
                return _DESCRIPTION;
            }
            set
            {
                _DESCRIPTION = value;
            }
        }
    }
}
