/*
 * Stores a flat set of values as get/set properties over private backing fields, with no
 * validation, derived values or logic of its own. The values cover single-employee and from/to
 * range selectors for employees, periods, departments and cost centres, per-row values such as
 * paycode, tax, amount and two grouping keys with descriptions, chart settings, and several
 * switches. Every property passes its value straight through, so nothing enforces an order of
 * calls or keeps related fields consistent. String fields start as null, numeric fields as zero
 * and booleans as false, while the employee list starts as an empty list.
 */
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Lorrerex.PayrollCore;
using System.Data.SqlClient;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Class;
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhisProfileItem
    {

        #region Private Field

        /// <summary>
        /// A single employee number, kept apart from the EmpNoFrom/EmpNoTo range below, so a caller
        /// can set both at once; nothing here reconciles them.
        /// </summary>
        private string sEmpNo;
        private string _period;
        /// <summary>
        /// These switches are set to false explicitly, which matches the default a bool field would
        /// get anyway.
        /// </summary>
        private bool isSplitDescReq = false;
        private bool includeNextYearBONUSP = false;
        private bool includeNextYearBONUSPCPFEE = false;
        private bool includeCurrentYearBONUSPCPFEE = false;
        private string _module;

        /// <summary>
        /// Range bounds are plain strings with no comparison here, so a From value that sorts after
        /// its To value is stored as given.
        /// </summary>
        private string sEmpNoFrom;
        private string sEmpNoTo;
        private string sPaycode;
        private string sCPF;
        private string sCPF2;
        /// <summary>
        /// Tax values are held as text, unlike fAmount and fTotalAmount below, so arithmetic on
        /// them needs a parse by the caller.
        /// </summary>
        private string fTax;
        private string fTax2;
        /// <summary>
        /// Amounts are binary doubles, so sums may pick up rounding error; for example 0.1 + 0.2
        /// yields 0.30000000000000004.
        /// </summary>
        private double fAmount;
        private double fTotalAmount;
        private int iSort;
        private string sGB1;
        private string sGB1Descr;
        private string sGB2;
        private string sGB2Descr;
        /// <summary>
        /// Created up front so EmployeeList returns an empty list rather than null until a caller
        /// assigns something else through the setter.
        /// </summary>
        private List<ListItem> _employeeList = new List<ListItem>();
        private string sPeriodFrom;
        private string sPeriodTo;
        private string sDepFrom;
        private string sDepTo;
        private string sCostcentreFrom;
        private string sCostcentreTo;
        private string sCompany;
        private string sCycle;
        private string sPrintby;
        private string sExportFlag;
        private bool isPPARA_LV = false;
        private int iChartId;
        private int iChartType;
        private string sChartGroup;
        private string sChartCode;
        private string sChartCodeDescr;
        private string sChartDescr;
        private string sChartOption;
        private string sChartOptionDescr;
        private string sChartTitle;
        private string sChartRange;
        private bool _isMultiCurrencyParamOn = false;
        /// <summary>
        /// Despite its prefix this is a bool that defaults to false, unlike the string-typed
        /// exclude flags further down.
        /// </summary>
        private bool sExcludeZero = false;
        private string _Department;
        private string _CostCentre;
        private string _TransType;
        private string _PAYCODE_SORT;
        private string _INTSORT;
        private string sExcludeIR21;
        private string _Category;
        private string _Occupation;
        private string _ShowNRIC;
        private bool sExcludeLeave;
        private string sConvertCurr;
        private string _ExcludeNonPayItem;
        #endregion
        /// <summary>
        /// Period holds one value, separate from the PeriodFrom/PeriodTo range; setting one leaves
        /// the others unchanged.
        /// </summary>
        public string Period
        {
            get { return _period; }
            set { _period = value; }
        }

        /// <summary>
        /// The only auto-implemented property, so it has no named backing field in the region
        /// above.
        /// </summary>
        public string fieldname { get; set; }

        public bool ExcludeZero
        {
            get { return sExcludeZero; }
            set { sExcludeZero = value; }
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
        public string Paycode
        {
            get { return sPaycode; }
            set { sPaycode = value; }
        }
        public string CPF
        {
            get { return sCPF; }
            set { sCPF = value; }
        }
        public string CPF2
        {
            get { return sCPF2; }
            set { sCPF2 = value; }
        }
        public string Tax
        {
            get { return fTax; }
            set { fTax = value; }
        }
        public string Tax2
        {
            get { return fTax2; }
            set { fTax2 = value; }
        }
        /// <summary>
        /// Amount and TotalAmount are independent; assigning Amount does not add to or recompute
        /// TotalAmount.
        /// </summary>
        public double Amount
        {
            get { return fAmount; }
            set { fAmount = value; }
        }
        /// <summary>
        /// Sort is an int that starts at zero, so an unset sort position reads the same as an
        /// explicit zero.
        /// </summary>
        public int Sort
        {
            get { return iSort; }
            set { iSort = value; }
        }
        public double TotalAmount
        {
            get { return fTotalAmount; }
            set { fTotalAmount = value; }
        }
        /// <summary>
        /// Group keys and their descriptions are stored separately, so changing GB1 leaves GB1Descr
        /// with whatever text it held before.
        /// </summary>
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
        /// <summary>
        /// The getter hands out the stored list itself, so items a caller adds or removes change
        /// this object's state; the setter replaces the reference and accepts null.
        /// </summary>
        public List<ListItem> EmployeeList
        {
            get { return _employeeList; }
            set { _employeeList = value; }
        }
        public string PeriodFrom
        {
            get { return sPeriodFrom; }
            set { sPeriodFrom = value; }
        }
        public string PeriodTo
        {
            get { return sPeriodTo; }
            set { sPeriodTo = value; }
        }
        public string DepFrom
        {
            get { return sDepFrom; }
            set { sDepFrom = value; }
        }
        public string DepTo
        {
            get { return sDepTo; }
            set { sDepTo = value; }
        }
        public string CostcentreFrom
        {
            get { return sCostcentreFrom; }
            set { sCostcentreFrom = value; }
        }
        public string CostcentreTo
        {
            get { return sCostcentreTo; }
            set { sCostcentreTo = value; }
        }
        public string Company
        {
            get { return sCompany; }
            set { sCompany = value; }
        }
        public string Cycle
        {
            get { return sCycle; }
            set { sCycle = value; }
        }
        public string Printby
        {
            get { return sPrintby; }
            set { sPrintby = value; }
        }
        public string ExportFlag
        {
            get { return sExportFlag; }
            set { sExportFlag = value; }
        }
        /// <summary>
        /// ChartType and ChartId default to zero, which cannot be told apart from a deliberate
        /// zero.
        /// </summary>
        public int ChartType
        {
            get { return iChartType; }
            set { iChartType = value; }
        }
        public string ChartDescr
        {
            get { return sChartDescr; }
            set { sChartDescr = value; }
        }
        public string ChartGroup
        {
            get { return sChartGroup; }
            set { sChartGroup = value; }
        }
        public string ChartCode
        {
            get { return sChartCode; }
            set { sChartCode = value; }
        }
        public string ChartCodeDescr
        {
            get { return sChartCodeDescr; }
            set { sChartCodeDescr = value; }
        }
        public string ChartOption
        {
            get { return sChartOption; }
            set { sChartOption = value; }
        }
        public string ChartOptionDescr
        {
            get { return sChartOptionDescr; }
            set { sChartOptionDescr = value; }
        }
        public string ChartTitle
        {
            get { return sChartTitle; }
            set { sChartTitle = value; }
        }
        public string ChartRange
        {
            get { return sChartRange; }
            set { sChartRange = value; }
        }
        public int ChartId
        {
            get { return iChartId; }
            set { iChartId = value; }
        }
        /// <summary>
        /// Plain pass-through flags; each defaults to false and none of them affects any other
        /// property here.
        /// </summary>
        public bool IsSplitDescReq
        {
            get { return isSplitDescReq; }
            set { isSplitDescReq = value; }
        }
        public bool IncludeNextYearBONUSP
        {
            get { return includeNextYearBONUSP; }
            set { includeNextYearBONUSP = value; }
        }
        public bool IncludeNextYearBONUSPCPFEE
        {
            get { return includeNextYearBONUSPCPFEE; }
            set { includeNextYearBONUSPCPFEE = value; }
        }
        public bool IncludeCurrentYearBONUSPCPFEE
        {
            get { return includeCurrentYearBONUSPCPFEE; }
            set { includeCurrentYearBONUSPCPFEE = value; }
        }
        public string Department
        {
            get { return _Department; }
            set { _Department = value; }
        }
        public string CostCentre
        {
            get { return _CostCentre; }
            set { _CostCentre = value; }
        }
        /// <summary>
        /// The public name is Transtype, cased differently from its backing field, and callers must
        /// use that exact spelling.
        /// </summary>
        public string Transtype
        {
            get { return _TransType; }
            set { _TransType = value; }
        }
        public string PAYCODE_SORT
        {
            get { return _PAYCODE_SORT; }
            set { _PAYCODE_SORT = value; }
        }
        public string INTSORT
        {
            get { return _INTSORT; }
            set { _INTSORT = value; }
        }
        /// <summary>
        /// ExcludeIR21, ShowNRIC and ExcludeNonPayItem are strings rather than bools, so any text
        /// is accepted and its meaning is left to whoever reads it.
        /// </summary>
        public string ExcludeIR21
        {
            get { return sExcludeIR21; }
            set { sExcludeIR21 = value; }
        }
        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }
        public string Occupation
        {
            get { return _Occupation; }
            set { _Occupation = value; }
        }
        public string ShowNRIC
        {
            get { return _ShowNRIC; }
            set { _ShowNRIC = value; }
        }
        public string ExcludeNonPayItem
        {
            get { return _ExcludeNonPayItem; }
            set { _ExcludeNonPayItem = value; }
        }
        /// <summary>
        /// Unlike the string flags above, ExcludeLeave is a real bool and defaults to false.
        /// </summary>
        public bool ExcludeLeave
        {
            get { return sExcludeLeave; }
            set { sExcludeLeave = value; }
        }
        public string ConvertCurr
        {
            get { return sConvertCurr; }
            set { sConvertCurr = value; }
        }

        public string Module
        {
            get { return _module; }
            set { _module = value; }
        }
        /// <summary>
        /// Starts false from its field initializer and changes only through this setter.
        /// </summary>
        public bool IsPPARA_LV
        {
            get { return isPPARA_LV; }
            set { isPPARA_LV = value; }
        }
        /// <summary>
        /// The property name begins with a lower-case letter, so callers must write
        /// isMultiCurrencyParamOn exactly; it defaults to false.
        /// </summary>
        public bool isMultiCurrencyParamOn
        {
            get { return _isMultiCurrencyParamOn; }
            set { _isMultiCurrencyParamOn = value; }
        }



    }
}
