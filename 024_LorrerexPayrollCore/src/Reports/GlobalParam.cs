/*
 * Holds report and session settings in one mutable object: each private field has a get/set
 * property that stores and returns the value unchanged, with no validation or conversion. No
 * setting is derived from another, so callers may set properties in any order. Defaults come only
 * from the field initializers: some strings start empty, others null, the flags false and
 * SELECTION 0.
 */
using System.Web;

namespace Lorrerex.eSolution.ePayroll.Reports
{
  /// <summary>
  /// Class to store all global parameters in a single DTO.
  /// </summary>
  public class GlobalParam
  {
    /// <summary>
    /// These strings start empty rather than null, so a new instance can be concatenated or have
    /// Length read safely until a caller assigns null.
    /// </summary>
    private string _importAdv = string.Empty;
    private string _profilecode = string.Empty;
    private string _importXml = string.Empty;
    /// <summary>
    /// Starts false, so a fresh instance reports the user as not valid until a caller sets it.
    /// </summary>
    private bool _isUserValid = false;
    private string _sCompanyCode = string.Empty;
    private string _sUserId = string.Empty;
    private string _sUserPass = string.Empty;
    private string _sLockingPeriod = string.Empty;
    private string _sCycle = string.Empty;
    private string _sLanguage = string.Empty;
    /// <summary>
    /// isQuery and isHidewage are strings, not bools; whatever text is stored is returned as is.
    /// </summary>
    private string _isQuery = string.Empty;
    private string _isHidewage = string.Empty;
    private string _PQuery = string.Empty;
    private string _CQuery = string.Empty;
    private string _dbName = string.Empty;//for dbName in report
    private string _dbBackUpLoc = string.Empty;//for dbName in report backupfolder
    
    /// <summary>
    /// _cUserId, _cEmpFrom, _cEmpTo, _cCycles, _cSortBy and _sSQL have no initializer and start as
    /// null, while _cCompany among them starts empty. Calling string methods on the null ones
    /// before they are set throws NullReferenceException.
    /// </summary>
    private string _cUserId;
    private string _cCompany = string.Empty;
    private string _cEmpFrom;
    private string _cEmpTo;
    private string _cCycles;
    private string _cSortBy;
    private string _sSQL;
    private string _sValueDate = string.Empty;
    private string _sUserCompany = string.Empty;
    /// <summary>
    /// Starts at 0; the SELECTION setter accepts any int, negatives included, with no range
    /// enforced.
    /// </summary>
    private int _SELECTION = 0;
    /// <summary>
    /// None of the bool flags from here down has an initializer, so every option starts false until
    /// a caller turns it on.
    /// </summary>
    private bool _generatePaySlip;
    /// <summary>
    /// _cycleAlias, _mvcOpt, _fromToQuery, _expiredDate and _PrintSize have no initializer and read
    /// as null until set.
    /// </summary>
    private string _cycleAlias;
    private string _mvcOpt;
    private bool _printAnnuLeave;
    private bool _printSickLeave;
    private bool _printOccupation;
    private bool _printCategory;
    private bool _printNRIC;
    private bool _printBankPayAmt;
    private bool _printEmpAddr;
    private bool _printEmpRate;
    private bool _printMSO;
    private bool _printYTDAmt;
    /// <summary>
    /// printChecking lacks the underscore prefix but backs PrintChecking like the other fields back
    /// their properties.
    /// </summary>
    private bool printChecking;
    private bool _printEmpMessage;
    private bool _printGlobalMessage;
    private bool _printItemLine;
    private string _fromToQuery;
    private bool _printDotMatrix;
    /// <summary>
    /// The expiry date is held as plain text; no date format is checked or parsed here.
    /// </summary>
    private string _expiredDate;
    private bool _includeBenefitInKind;
    private bool _certifyTrueCopy;
    private bool _printCPFType;
    private bool _printDMNoLine;
    private bool _printDMDirect;
    private bool _printZeroPayEmployee;
    private string _PrintSize;
    private bool _ShowSDF;
    private bool _ShowFWL;
    private bool _ShowCostCenter;
    private bool _printMidMth;

    /// <summary>
    /// Like every property below, the setter keeps null or empty input exactly as given, replacing
    /// any initializer default.
    /// </summary>
    public string importAdv
    {
      get { return _importAdv; }
      set { _importAdv = value; }
    }
    public string profilecode
    {
      get { return _profilecode; }
      set { _profilecode = value; }
    }
    public string importXml
    {
      get { return _importXml; }
      set { _importXml = value; }
    }
    public bool isUserValid
    {
      get { return _isUserValid; }
      set { _isUserValid = value; }
    }
    public string sCompanyCode
    {
      get { return _sCompanyCode; }
      set { _sCompanyCode = value; }
    }
    public string sUserId
    {
      get { return _sUserId; }
      set { _sUserId = value; }
    }
    public string sUserPass
    {
      get { return _sUserPass; }
      set { _sUserPass = value; }
    }
    public string sLockingPeriod
    {
      get { return _sLockingPeriod; }
      set { _sLockingPeriod = value; }
    }
    public string sCycle
    {
      get { return _sCycle; }
      set { _sCycle = value; }
    }
    public string sLanguage
    {
      get { return _sLanguage; }
      set { _sLanguage = value; }
    }
    public string isQuery
    {
      get { return _isQuery; }
      set { _isQuery = value; }
    }
    public string isHidewage
    {
      get { return _isHidewage; }
      set { _isHidewage = value; }
    }
    /// <summary>
    /// pQuery and cQuery read and write _PQuery and _CQuery; only the casing differs.
    /// </summary>
    public string pQuery
    {
      get { return _PQuery; }
      set { _PQuery = value; }
    }
    public string cQuery
    {
      get { return _CQuery; }
      set { _CQuery = value; }
    }
    public string dbName
    {
      get { return _dbName; }
      set { _dbName = value; }
    }
    public string dbBackUpLoc
    {
      get { return _dbBackUpLoc; }
      set { _dbBackUpLoc = value; }
    }

    public string cUserId
    {
      get { return _cUserId; }
      set { _cUserId = value; }
    }
    public string cCompany
    {
      get { return _cCompany; }
      set { _cCompany = value; }
    }
    public string cEmpFrom
    {
      get { return _cEmpFrom; }
      set { _cEmpFrom = value; }
    }
    public string cEmpTo
    {
      get { return _cEmpTo; }
      set { _cEmpTo = value; }
    }
    public string cCycles
    {
      get { return _cCycles; }
      set { _cCycles = value; }
    }
    public string cSortBy
    {
      get { return _cSortBy; }
      set { _cSortBy = value; }
    }
    public string sSQL
    {
      get { return _sSQL; }
      set { _sSQL = value; }
    }

    public bool GeneratePaySlip
    {
      get { return _generatePaySlip; }
      set { _generatePaySlip = value; }
    }
    public string CycleAlias
    {
      get { return _cycleAlias; }
      set { _cycleAlias = value; }
    }
    public string MvcOpt
    {
      get { return _mvcOpt; }
      set { _mvcOpt = value; }
    }
    public bool PrintAnnuLeave
    {
      get { return _printAnnuLeave; }
      set { _printAnnuLeave = value; }
    }
    public bool PrintSickLeave
    {
      get { return _printSickLeave; }
      set { _printSickLeave = value; }
    }
    public bool PrintOccupation
    {
      get { return _printOccupation; }
      set { _printOccupation = value; }
    }
    public bool PrintCategory
    {
      get { return _printCategory; }
      set { _printCategory = value; }
    }
    public bool PrintNRIC
    {
      get { return _printNRIC; }
      set { _printNRIC = value; }
    }
    public bool PrintBankPayAmt
    {
      get { return _printBankPayAmt; }
      set { _printBankPayAmt = value; }
    }
    public bool PrintEmpAddr
    {
      get { return _printEmpAddr; }
      set { _printEmpAddr = value; }
    }
    /// <summary>
    /// printEmpRate starts with a lowercase p, unlike the other Print flags; C# names are
    /// case-sensitive, so callers must use this exact spelling.
    /// </summary>
    public bool printEmpRate
    {
      get { return _printEmpRate; }
      set { _printEmpRate = value; }
    }
    public bool PrintMSO
    {
      get { return _printMSO; }
      set { _printMSO = value; }
    }
    public bool PrintYTDAmt
    {
      get { return _printYTDAmt; }
      set { _printYTDAmt = value; }
    }
    public bool PrintChecking
    {
      get { return printChecking; }
      set { printChecking = value; }
    }
    public bool PrintEmpMessage
    {
      get { return _printEmpMessage; }
      set { _printEmpMessage = value; }
    }
    public bool PrintGlobalMessage
    {
      get { return _printGlobalMessage; }
      set { _printGlobalMessage = value; }
    }
    public bool PrintItemLine
    {
      get { return _printItemLine; }
      set { _printItemLine = value; }
    }
    public string FromToQuery
    {
      get { return _fromToQuery; }
      set { _fromToQuery = value; }
    }
    public bool PrintDotMatrix
    {
      get { return _printDotMatrix; }
      set { _printDotMatrix = value; }
    }
    public string ExpiredDate
    {
      get { return _expiredDate; }
      set { _expiredDate = value; }
    }
    public bool IncludeBenefitInKind
    {
      get { return _includeBenefitInKind; }
      set { _includeBenefitInKind = value; }
    }
    public bool CertifyTrueCopy
    {
      get { return _certifyTrueCopy; }
      set { _certifyTrueCopy = value; }
    }
    public bool PrintCPFType
    {
      get { return _printCPFType; }
      set { _printCPFType = value; }
    }
    /// <summary>
    /// SValueDate and SUserCompany wrap fields initialized to empty strings, so a new instance
    /// returns "" rather than null.
    /// </summary>
    public string SValueDate
    {
      get { return _sValueDate; }
      set { _sValueDate = value; }
    }
    public string SUserCompany
    {
      get { return _sUserCompany; }
      set { _sUserCompany = value; }
    }
    public bool PrintDMNoLine
    {
      get { return _printDMNoLine; }
      set { _printDMNoLine = value; }
    }
    public bool PrintDMDirect
    {
      get { return _printDMDirect; }
      set { _printDMDirect = value; }
    }
    public bool PrintZeroPayEmployee
    {
      get { return _printZeroPayEmployee; }
      set { _printZeroPayEmployee = value; }
    }
    public string PrintSize
    {
      get { return _PrintSize; }
      set { _PrintSize = value; }
    }
    public bool ShowSDF
    {
      get { return _ShowSDF; }
      set { _ShowSDF = value; }
    }
    public bool ShowFWL
    {
      get { return _ShowFWL; }
      set { _ShowFWL = value; }
    }
    public bool ShowCostCenter
    {
      get { return _ShowCostCenter; }
      set { _ShowCostCenter = value; }
    }

    /// <summary>
    /// HideOTPeriod is auto-implemented with no named field and starts false like the other flags.
    /// </summary>
    public bool HideOTPeriod { get; set; }

    public bool PrintMidMth
    {
      get { return _printMidMth; }
      set { _printMidMth = value; }
    }

    /// <summary>
    /// Returns exactly the last value assigned, so out-of-range values reach whatever reads it
    /// unchanged.
    /// </summary>
    public int SELECTION
    {
      get { return _SELECTION; }
      set { _SELECTION = value; }
    }
  }
}
