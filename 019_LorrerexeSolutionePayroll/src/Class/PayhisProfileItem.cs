/*
 * Carries the criteria and per-row values passed around for payroll history reports and charts,
 * such as employee, department and cost-centre ranges, pay codes, grouping keys, chart settings,
 * CPF percentages and display flags. Every member is a private field behind a public property
 * whose getter returns it and whose setter overwrites it, with no checks, conversion or side
 * effects. No property reads or changes another, so related pairs such as Amount and TotalAmount,
 * or MultiCurrency and isMultiCurrencyParamOn, agree only if callers set both. Instances hold no
 * static state, and properties may be set in any order. Unset strings read as null, numbers as
 * zero and flags as false, and EmployeeList alone starts as an empty list.
 */
namespace Lorrerex.eSolution.ePayroll.Class
{
    /// <summary>
    /// Each instance is a mutable bag of values, and new PayhisProfileItem() needs no further setup
    /// before any property is read.
    /// </summary>
    public class PayhisProfileItem
    {
        /// <summary>
        /// Specific employeee related fields
        /// </summary>
        private string sEmpNo;
        /// <summary>
        /// Range bounds such as EmpNoFrom/EmpNoTo, and the period, department and cost-centre pairs
        /// below, are kept as two separate strings; nothing here checks that either bound is set or
        /// that From comes before To.
        /// </summary>
        private string sEmpNoFrom;
        private string sEmpNoTo;
        private string sPaycode;
        private string sCPF;
        private string sCPF2;
        /// <summary>
        /// Tax and Tax2 are strings even though Amount and TotalAmount are doubles, so a caller
        /// reading them gets text with no numeric parsing done here.
        /// </summary>
        private string fTax;
        private string fTax2;
        private double fAmount;
        /// <summary>
        /// TotalAmount is stored on its own and is not summed from Amount; if a caller assigns only
        /// Amount = 100, TotalAmount still reads 0.
        /// </summary>
        private double fTotalAmount;
        /// <summary>
        /// Sort is an int that defaults to 0, while PAYCODE_SORT and INTSORT further down are
        /// strings, so the three sort values are set and read separately.
        /// </summary>
        private int iSort;
        
        /// <summary>
        /// GB1, GB2 and their Descr partners are four independent strings; setting GB1 does not
        /// fill GB1Descr.
        /// </summary>
        private string sGB1;
        private string sGB1Descr;
        private string sGB2;
        private string sGB2Descr;
        private string sPeriodFrom;
        private string sPeriodTo;
        private string sDepFrom;
        private string sDepTo;
        private string sCostcentreFrom;
        private string sCostcentreTo;
        private string sSection;
        private string sCompany;
        private string sCycle;
        private string sPrintby;
        private string sExportFlag;
        private string sMultiCurrency;
        /// <summary>
        /// ChartId and ChartType read 0 when a caller never assigns them.
        /// </summary>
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
        /// <summary>
        /// ExcludeZero and ExcludeLeave are held as bool fields that default to false, while
        /// ExcludeIR21 between them is a string that defaults to null.
        /// </summary>
        private bool sExcludeZero;
        private string sExcludeIR21;
        private bool sExcludeLeave;
        private string sConvertCurr;
        private string _module;
        private string _fieldname;
        private string _period;
        /// <summary>
        /// IsPPARA_LV starts false until a caller sets it.
        /// </summary>
        private bool isPPARA_LV;
        //OT wage setting to be consistent with payprofwage.PCODE_DESCR, not fixed 1.5 or 2.0 now
        private double dOTwage;
        //CPF EE and ER %
        private double cpfempee_percent;
        private double cpfemper_percent;
        /// <summary>
        /// EMPLOYER_CPF is text, separate from the two double percentages above it, which stay 0
        /// until set.
        /// </summary>
        private string employer_cpf;

        private string sCustomizeCompany;

        /// <summary>
        /// These explicit false initialisers give the same start value that a bool field gets by
        /// default.
        /// </summary>
        private bool isSplitDescReq = false;
        private bool includeNextYearBONUSP = false;
        private bool _isMultiCurrencyParamOn;
        /// <summary>
        /// The multiselect criteria Department, CostCentre, Category and Occupation are each a
        /// single string, so a caller holding several selections has to fit them into that one
        /// string.
        /// </summary>
        private string _Department;
        private string _CostCentre;
        private string _Category;
        private string _Occupation;
        private string _ShowNRIC;
        private string _TransType;
        private string _PAYCODE_SORT;
        private string _INTSORT;
        private string _printRemark;
        private string _showCPFEEERPercent;
 
        public string CustomizeCompany
        {
            // CustomizeCompany is independent of Company, and neither property reads the other.
            get { return sCustomizeCompany; }
            set { sCustomizeCompany = value; }
        }
      
        /// <summary>
        /// Specific report related fields
        /// </summary>
        public string Period
        {
            // Period is its own value and is not derived from PeriodFrom or PeriodTo.
            get { return _period; }
            set { _period = value; }
        }
        public string fieldname
        {
            get { return _fieldname; }
            set { _fieldname = value; }
        }
        public bool ExcludeZero
        {
            get { return sExcludeZero; }
            set { sExcludeZero = value; }
        }
        /// <summary>
        /// General purpose criteria fields
        /// </summary>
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
        public double Amount
        {
            get { return fAmount; }
            set { fAmount = value; }
        }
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
        public string Section
        {
            get { return sSection; }
            set { sSection = value; }
        }

        public string MultiCurrency
        {
            get { return sMultiCurrency; }
            set { sMultiCurrency = value; }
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
            // ExportFlag and Printby are strings with no fixed set of allowed values enforced
            // here.
            get { return sExportFlag; }
            set { sExportFlag = value; }
        }

        /// <summary>
        /// Chart related fields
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
        /// General purpose criteria for PPARA_ Multiselect dropdown.
        /// </summary>
        public string Department
        {
            get
            {
                return _Department;
            }
            set
            {
                _Department = value;
            }
        }

        public string CostCentre
        {
            get
            {
                return _CostCentre;
            }
            set
            {
                _CostCentre = value;
            }

        }

        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }

        public string Occupation
        {
            get
            {
                return _Occupation;
            }
            set { _Occupation = value; }
        }

        public string ShowNRIC
        {
            get { return _ShowNRIC; }
            set { _ShowNRIC = value; }
        }

        public string Transtype
        {
            // The Transtype property reads and writes _TransType directly with no other effect.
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

        public string ExcludeIR21
        {
            get { return sExcludeIR21; }
            set { sExcludeIR21 = value; }
        }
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
        public bool IsPPARA_LV
        {
            get { return isPPARA_LV; }
            set { isPPARA_LV = value; }
        }
        public string PrintRemark
        {
            get
            {
                return _printRemark;
            }
            set
            {
                _printRemark = value;
            }
        }
        public string ShowCPFEEERPercent
        {
            get
            {
                // PrintRemark and ShowCPFEEERPercent are strings, so a caller testing them as
                // switches compares text, and each returns null when never set.
                return _showCPFEEERPercent;
            }
            set
            {
                _showCPFEEERPercent = value;
            }
        }
        //CPF EE and ER %
        public string EMPLOYER_CPF
        {
            get { return employer_cpf; }
            set { employer_cpf = value; }
        }

        public double CPFEMPEE_PERCENT
        {
            get { return cpfempee_percent; }
            set { cpfempee_percent = value; }
        }

        public double CPFEMPER_PERCENT
        {
            get { return cpfemper_percent; }
            set { cpfemper_percent = value; }
        }

        //OT wage setting to be consistent with payprofwage.PCODE_DESCR, not fixed 1.5 or 2.0 now
        public double OTwage
        {
            // With no initialiser, OTwage reads 0.0 until a caller assigns a rate such as 1.5.
            get { return dOTwage; }
            set { dOTwage = value; }
        }
        //Employee list could be created as DDL
        private System.Collections.Generic.List<System.Web.UI.WebControls.ListItem> _employeeList = new System.Collections.Generic.List<System.Web.UI.WebControls.ListItem>();
        public System.Collections.Generic.List<System.Web.UI.WebControls.ListItem> EmployeeList
        {
            // The getter hands out the same list object each time, so callers that add or remove
            // items change this instance's contents directly.
            get { return _employeeList; }
            // The setter replaces the whole list, and assigning null makes later reads return null
            // instead of an empty list.
            set { _employeeList = value; }
        }

        //To verify if report criteria for splitting based on description is required
        public bool IsSplitDescReq
        {
            // IsSplitDescReq is false unless a caller turns it on.
            get { return isSplitDescReq; }
            set { isSplitDescReq = value; }
        }

        public bool IncludeNextYearBONUSP
        {
            // IncludeNextYearBONUSP is false unless a caller sets it.
            get { return includeNextYearBONUSP; }
            set { includeNextYearBONUSP = value; }
        }


        //New Multi Currency Change
        public bool isMultiCurrencyParamOn

        {
            // isMultiCurrencyParamOn is a bool with no link to the string MultiCurrency property
            // above, and each keeps its own value.
            get { return _isMultiCurrencyParamOn; }
            set { _isMultiCurrencyParamOn = value; }
        }

    }
}
