/*
 * Loads, edits and writes back rows of the PAYPARA1 table through one ADO.NET DataSet filled by an
 * IDbDataAdapter. A caller fills the set with LoadAll, LoadByKey, LoadByKeyProfile or AddNew,
 * moves between rows with Rewind and MoveNext, reads and assigns column values through the typed
 * properties, and finally calls Save. Save turns the row states into INSERT, UPDATE and DELETE
 * commands, hands them to a new adapter, and then resets the parameter values with
 * InitializeParam. Every command runs on the connection given to the constructor or, failing that,
 * on the inherited ActiveConnection, inside the constructor's transaction when one was given.
 * Columns are addressed by string, so ColumnNames, the param keys, the SQL texts and the property
 * indexers must spell each column the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Advantage.Data.Provider;
using System.Collections;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    /// <summary>
    /// Typed record over the PAYPARA1 table. One DataSet holds the loaded or added rows, and
    /// currentRow is the row every property reads and writes. Each setter also copies its value
    /// into param, and Save binds its INSERT and UPDATE statements from param, not from the row.
    /// Its DELETE takes PROFILECODE from the deleted row's original value.
    /// </summary>
    public class _PAYPARA1 : myDBConnect
    {
        /// <summary>
        /// Attached to every select and save command through GetTransaction. It stays null with the
        /// parameterless constructor, and the commands then carry no transaction.
        /// </summary>
        public IDbTransaction transaction;
        /// <summary>
        /// Replaced by each load and by Save, so it only holds the commands of the latest
        /// operation. AddNew creates one only on its first call, when no table exists yet.
        /// </summary>
        public IDbDataAdapter dataAdapter;
        /// <summary>
        /// Optional connection that takes precedence over the inherited ActiveConnection in
        /// GetConnection; only the two-argument constructor sets it.
        /// </summary>
        public IDbConnection connection;
        /// <summary>
        /// The condition 1=0 matches no row, so the fill in AddNew brings back the table's column
        /// layout without reading any data, which gives NewRow the right columns.
        /// </summary>
        private string SelectSQL = "SELECT * FROM PAYPARA1 WHERE 1=0";
        /// <summary>
        /// The row every typed property reads and writes. It is null until a load finds a row,
        /// AddNew runs or Rewind finds a visible row; while it is null the getters return their
        /// fallback values and the setters throw NullReferenceException.
        /// </summary>
        private DataRow currentRow = null;
        /// <summary>
        /// Enumerator over the first table's DefaultView, created by Rewind and advanced by
        /// MoveNext. It is null when the view was empty or Rewind has not run, and MoveNext then
        /// returns false.
        /// </summary>
        private IEnumerator enumerator = null;
        /// <summary>
        /// Holds every row loaded or added by this object. Each fill adds to the table already here
        /// instead of replacing it, and Save pushes this set's pending changes to the database.
        /// </summary>
        protected DataSet dataSet = new DataSet();
        /// <summary>
        /// Values handed to CreateParameters when Save builds its commands, keyed by
        /// GetParamSyntax() plus the column name. The constructor creates the keys with null
        /// values, each setter overwrites its own entry, and InitializeParam resets them after a
        /// successful Save.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();

        /// <summary>
        /// String constants for the column names the properties index with, for code that reads the
        /// DataSet or a DataRow directly instead of through the properties.
        /// </summary>
        public class ColumnNames
        {
            public const string PROFILECODE = "PROFILECODE";
            public const string DAYS_WORK_PERWEEK = "DAYS_WORK_PERWEEK";
            public const string HRS_WRK_PERYR = "HRS_WRK_PERYR";
            public const string FLAG_SHIFT = "FLAG_SHIFT";
            public const string FLAG_OT = "FLAG_OT";
            public const string OEA_IRA = "OEA_IRA";
            public const string FUND_EMPTY_PERCENT = "FUND_EMPTY_PERCENT";
            public const string OT_CEILING_BASIC = "OT_CEILING_BASIC";
            public const string OT_CEILING_ALLW = "OT_CEILING_ALLW";
            public const string OT_CEILING_MAX = "OT_CEILING_MAX";
            public const string OT_CEILING_MIN = "OT_CEILING_MIN";
            public const string OT_ROUND = "OT_ROUND";
            public const string PREV_MTH_OT = "PREV_MTH_OT";
            public const string COMBINE_VOL_FUND = "COMBINE_VOL_FUND";
            public const string IS_DAY_MTH = "IS_DAY_MTH";
            public const string CURR_YEAR = "CURR_YEAR";
            public const string FROM_DATE = "FROM_DATE";
            public const string TO_DATE = "TO_DATE";
            public const string RETIRE_AGE = "RETIRE_AGE";
            public const string PROBATION_PRD = "PROBATION_PRD";
            public const string LOCAL_CURR_CODE = "LOCAL_CURR_CODE";
            public const string BONUS_CODE = "BONUS_CODE";
            public const string CP38_CODE = "CP38_CODE";
            public const string TAX_OPTION = "TAX_OPTION";
            public const string NO_MTH_SALARY = "NO_MTH_SALARY";
            public const string PREMIUM = "PREMIUM";
            public const string IS_PREMIUM_GRP = "IS_PREMIUM_GRP";
            public const string SHF_AVG_MTH = "SHF_AVG_MTH";
            public const string DAYRATE_FMLR_CODE = "DAYRATE_FMLR_CODE";
            public const string OTRATE_FMLR_CODE = "OTRATE_FMLR_CODE";
            public const string NPLRATE_FMLR_CODE = "NPLRATE_FMLR_CODE";
            public const string IS_HIRE_TRMT_PRORATE = "IS_HIRE_TRMT_PRORATE";
            public const string HIRE_TERMINATE_PRORATE = "HIRE_TERMINATE_PRORATE";
            public const string HIRE_TRMT_FLATDAY = "HIRE_TRMT_FLATDAY";
            public const string SUBJECT_NPL = "SUBJECT_NPL";
            public const string USE_COUNTRY = "USE_COUNTRY";
            public const string RESTDAY_OT = "RESTDAY_OT";
            public const string RESTDAY_FUND = "RESTDAY_FUND";
            public const string RESTDAY_TAX = "RESTDAY_TAX";
            public const string RESTDAY_NPL = "RESTDAY_NPL";
            public const string DEDUCT_MID_CPF = "DEDUCT_MID_CPF";
            public const string DEDUCT_MID_LEVY = "DEDUCT_MID_LEVY";
            public const string G_DATEFORMAT = "G_DATEFORMAT";
            public const string OT_NSP = "OT_NSP";
            public const string SHF_NSP = "SHF_NSP";
            public const string NSP_FORMULA = "NSP_FORMULA";
            public const string PAY_MESSAGE1 = "PAY_MESSAGE1";
            public const string PAY_MESSAGE2 = "PAY_MESSAGE2";
            public const string ON_NPL = "ON_NPL";
            public const string ON_ABSENT = "ON_ABSENT";
            public const string ON_NPLHOUR = "ON_NPLHOUR";
            public const string ON_OT = "ON_OT";
            public const string ON_SHF = "ON_SHF";
            public const string ON_RESTDAY = "ON_RESTDAY";
            public const string AUDIT = "AUDIT";
            public const string PAYSLIP_GAP = "PAYSLIP_GAP";
            public const string LINK_LEAVE = "LINK_LEAVE";
            public const string PAYSLIP_SORT = "PAYSLIP_SORT";
            public const string PAYSLIP_MSG = "PAYSLIP_MSG";
            public const string PAYSLIP_ANLV_FLAG = "PAYSLIP_ANLV_FLAG";
            public const string PAYSLIP_SKLV_FLAG = "PAYSLIP_SKLV_FLAG";
            public const string PAYSLIP_LAST_LINE = "PAYSLIP_LAST_LINE";
            public const string PAYSLIP_PRN_YTD = "PAYSLIP_PRN_YTD";
            public const string PAYSLIP_PRN_BNKCODE = "PAYSLIP_PRN_BNKCODE";
            public const string PAYSLIP_PRN_OTRATE = "PAYSLIP_PRN_OTRATE";
            public const string PAYSLIP_CTRL_SIZE = "PAYSLIP_CTRL_SIZE";
            public const string PRORATE_ALLW_FMLR = "PRORATE_ALLW_FMLR";
            public const string PRORATE_ALLW_DAY = "PRORATE_ALLW_DAY";
            public const string CPFLATEINTEREST = "CPFLATEINTEREST";
            public const string FWLLATEINTEREST = "FWLLATEINTEREST";
            public const string CPFLN_ADVICECODE = "CPFLN_ADVICECODE";
            public const string MN_MAIL_BOXID = "MN_MAIL_BOXID";
            public const string MN_DOC_ID = "MN_DOC_ID";
            public const string MN_VIA_NJE = "MN_VIA_NJE";
            public const string MN_SERIAL_ID = "MN_SERIAL_ID";
            public const string LOCKPERIOD = "LOCKPERIOD";
            public const string LOCK = "LOCK";
            public const string CPFPERIOD = "CPFPERIOD";
            public const string CPFTABLE = "CPFTABLE";
            public const string AUTO_ALLW = "AUTO_ALLW";
            public const string SATURDAY_FULL = "SATURDAY_FULL";
            public const string ISINCPREFIXS = "ISINCPREFIXS";
            public const string AUTO_CONFIRMATION = "AUTO_CONFIRMATION";
            public const string PRORATE_MEDICAL = "PRORATE_MEDICAL";
            public const string IS_FIX_GRP = "IS_FIX_GRP";
            public const string IS_FIX_NPL = "IS_FIX_NPL";
            public const string ANNUALCODE = "ANNUALCODE";
            public const string MVC = "MVC";
            public const string NVCCAP = "NVCCAP";
            public const string NVCROUND = "NVCROUND";
            public const string REST_GRP = "REST_GRP";
            public const string OTH_ACCT_NO2 = "OTH_ACCT_NO2";
            public const string MSOMAX = "MSOMAX";
            public const string MSOADDMAX = "MSOADDMAX";
            public const string CHRIS_F1 = "CHRIS_F1";
            public const string CHRIS_F2 = "CHRIS_F2";
            public const string CFUND_NO_VOL = "CFUND_NO_VOL";
            public const string ADDFUND = "ADDFUND";
            public const string DEF_MVCP = "DEF_MVCP";
            public const string LINK_CLAIM = "LINK_CLAIM";
            public const string OT_HRS_CEILING = "OT_HRS_CEILING";
            public const string REST_NSP = "REST_NSP";
            public const string CODE1 = "CODE1";
            public const string CODE2 = "CODE2";
            public const string CODE3 = "CODE3";
            public const string CODE4 = "CODE4";
            public const string CODE5 = "CODE5";
            public const string CODE6 = "CODE6";
            public const string CODE7 = "CODE7";
            public const string CODE8 = "CODE8";
            public const string CODE9 = "CODE9";
            public const string CODE10 = "CODE10";
            public const string CODE11 = "CODE11";
            public const string CODE12 = "CODE12";
            public const string CODE13 = "CODE13";
            public const string CODE14 = "CODE14";
            public const string CODE15 = "CODE15";
            public const string CODE16 = "CODE16";
            public const string CODE17 = "CODE17";
            public const string CODE18 = "CODE18";
            public const string CODE19 = "CODE19";
            public const string CODE20 = "CODE20";
            public const string ENABLE_SC_INJECT = "ENABLE_SC_INJECT";
            public const string IS_MALAYSIA_PAYROLL = "IS_MALAYSIA_PAYROLL";
            public const string IS_XMONTH = "IS_XMONTH";
            public const string PRORATE_ALLW_FMLRX = "PRORATE_ALLW_FMLRX";
            public const string EXTRA_CODE1 = "EXTRA_CODE1";
            public const string EXTRA_CODE2 = "EXTRA_CODE2";
            public const string EXTRA_CODE3 = "EXTRA_CODE3";
            public const string EXTRA_CODE4 = "EXTRA_CODE4";
            public const string EXTRA_CODE5 = "EXTRA_CODE5";
            public const string EXTRA_CODE6 = "EXTRA_CODE6";
            public const string EXTRA_CODE7 = "EXTRA_CODE7";
            public const string EXTRA_CODE8 = "EXTRA_CODE8";
            public const string EXTRA_CODE9 = "EXTRA_CODE9";
            public const string EXTRA_CODE10 = "EXTRA_CODE10";
            public const string EXTRA_CODE11 = "EXTRA_CODE11";
            public const string EXTRA_CODE12 = "EXTRA_CODE12";
            public const string EXCLUDE_ALCODE3 = "EXCLUDE_ALCODE3";
            public const string EXCLUDE_ALCODE4 = "EXCLUDE_ALCODE4";
            public const string EXCLUDE_ALCODE5 = "EXCLUDE_ALCODE5";
            public const string EXCLUDE_ALCODE6 = "EXCLUDE_ALCODE6";
            public const string EXCLUDE_ALCODE7 = "EXCLUDE_ALCODE7";
            public const string EXCLUDE_ALCODE8 = "EXCLUDE_ALCODE8";
            public const string EXCLUDE_ALCODE9 = "EXCLUDE_ALCODE9";
            public const string EXCLUDE_ALCODE10 = "EXCLUDE_ALCODE10";
            public const string EXCLUDE_ALCODE11 = "EXCLUDE_ALCODE11";
            public const string EXCLUDE_ALCODE12 = "EXCLUDE_ALCODE12";
            public const string ENABLE_CFUND = "ENABLE_CFUND";
            public const string CUST_INCO_JST = "CUST_INCO_JST";
            public const string CUST_JOB_TITLE = "CUST_JOB_TITLE";
            public const string CUST_JKK_JHT_JKM = "CUST_JKK_JHT_JKM";
            public const string CUST_NO_JAMSOSEE = "CUST_NO_JAMSOSEE";
            public const string CUST_TAX_ADJ = "CUST_TAX_ADJ";
            public const string CUST_PRORATE_TAX = "CUST_PRORATE_TAX";
            public const string MY_COLUMN_START = "MY_COLUMN_START";
            public const string CEPF_NO = "CEPF_NO";
            public const string CEPF_NO_VOL = "CEPF_NO_VOL";
            public const string CSOCSO_NO = "CSOCSO_NO";
            public const string CINCOME_TAX_NO = "CINCOME_TAX_NO";
            public const string CFORM_E = "CFORM_E";
            public const string CASB_NO = "CASB_NO";
            public const string CPTPTN_NO = "CPTPTN_NO";
            public const string CZAKAT_NO = "CZAKAT_NO";
            public const string O_COMPANY = "O_COMPANY";
            public const string PAYSLIP_PRINT_VOL = "PAYSLIP_PRINT_VOL";
            public const string PAYSLIP_TOP_MARGIN = "PAYSLIP_TOP_MARGIN";
            public const string SUPPORT_CUS_PAPER = "SUPPORT_CUS_PAPER";
            public const string HRD = "HRD";
            public const string HRD_MIN = "HRD_MIN";
            public const string HRD_MAX = "HRD_MAX";
            public const string RESTDAY_EPF = "RESTDAY_EPF";
            public const string USER_DEFINE_DAY = "USER_DEFINE_DAY";
            /// <summary>
            /// The constant is named IS_COMP_EPFVOL but holds "IS_COMP_EOFVOL", the column name
            /// that the IS_COMP_EPFVOL property and its param key also use, so indexing with this
            /// constant reaches the same column.
            /// </summary>
            public const string IS_COMP_EPFVOL = "IS_COMP_EOFVOL";
            public const string IS_FORMULA_RATE_HOUR_NPL = "IS_FORMULA_RATE_HOUR_NPL";
            public const string IS_SOCSO = "IS_SOCSO";
            public const string IS_VOL = "IS_VOL";
            public const string IS_PCB = "IS_PCB";
            public const string IS_HRD = "IS_HRD";
            public const string DEDUCT_MID_EPF = "DEDUCT_MID_EPF";
            public const string DEDUCT_MID_SOCSO = "DEDUCT_MID_SOCSO";
            public const string DEDUCT_MID_EIS = "DEDUCT_MID_EIS";
            public const string VOL_ROUND_METHOD = "VOL_ROUND_METHOD";
            public const string PCB_BY_FORMULA = "PCB_BY_FORMULA";
            public const string CP39_IN_NETT_TAX_AMT = "CP39_IN_NETT_TAX_AMT";
            public const string RD_RATE_FMLR_CODE = "RD_RATE_FMLR_CODE";
            public const string RD_RATE_LMTH_CODE = "RD_RATE_LMTH_CODE";
            public const string RD_CEILING_BASIC = "RD_CEILING_BASIC";
            public const string RD_CEILING_MIN = "RD_CEILING_MIN";
            public const string RD_CEILING_MAX = "RD_CEILING_MAX";
            public const string ON_OTRDForAllCycle = "ON_OTRDForAllCycle";
            public const string USE_MULTICURRENCY = "USE_MULTICURRENCY";
            public const string AUTO_BAOT = "AUTO_BAOT";
            public const string EPF_NO_ROUND = "EPF_NO_ROUND";
            public const string PUBLIC_HOLIDAY = "PUBLIC_HOLIDAY";
            public const string DIS_CAPP = "DIS_CAPP";
            public const string DIS_REIMBUST = "DIS_REIMBUST";
            public const string GRP_ROUND = "GRP_ROUND";
            public const string RD_ROUND = "RD_ROUND";
            public const string TAX_REFUND = "TAX_REFUND";
            public const string INCO_BY_MONTHLY_YTD = "INCO_BY_MONTHLY_YTD";
            public const string IS_FIX_OT = "IS_FIX_OT";
        }

        /// <summary>
        /// Builds param with one null entry per column before anything else runs; both other
        /// constructors chain here. Dictionary.Add throws ArgumentException on a repeated key, so
        /// listing a name twice would make every construction fail. The GetParamSyntax prefix makes
        /// the keys match the placeholders in the SQL texts.
        /// </summary>
        public _PAYPARA1()
        {
            // The entries stay null until a setter or InitializeParam writes them, so on a fresh
            // object the first Save builds its commands with null for every column whose setter
            // was not called.
            param.Add(GetParamSyntax() + "PROFILECODE", null);
            param.Add(GetParamSyntax() + "DAYS_WORK_PERWEEK", null);
            param.Add(GetParamSyntax() + "HRS_WRK_PERYR", null);
            param.Add(GetParamSyntax() + "FLAG_SHIFT", null);
            param.Add(GetParamSyntax() + "FLAG_OT", null);
            param.Add(GetParamSyntax() + "OEA_IRA", null);
            param.Add(GetParamSyntax() + "FUND_EMPTY_PERCENT", null);
            param.Add(GetParamSyntax() + "OT_CEILING_BASIC", null);
            param.Add(GetParamSyntax() + "OT_CEILING_ALLW", null);
            param.Add(GetParamSyntax() + "OT_CEILING_MAX", null);
            param.Add(GetParamSyntax() + "OT_CEILING_MIN", null);
            param.Add(GetParamSyntax() + "OT_ROUND", null);
            param.Add(GetParamSyntax() + "PREV_MTH_OT", null);
            param.Add(GetParamSyntax() + "COMBINE_VOL_FUND", null);
            param.Add(GetParamSyntax() + "IS_DAY_MTH", null);
            param.Add(GetParamSyntax() + "CURR_YEAR", null);
            param.Add(GetParamSyntax() + "FROM_DATE", null);
            param.Add(GetParamSyntax() + "TO_DATE", null);
            param.Add(GetParamSyntax() + "RETIRE_AGE", null);
            param.Add(GetParamSyntax() + "PROBATION_PRD", null);
            param.Add(GetParamSyntax() + "LOCAL_CURR_CODE", null);
            param.Add(GetParamSyntax() + "BONUS_CODE", null);
            param.Add(GetParamSyntax() + "CP38_CODE", null);
            param.Add(GetParamSyntax() + "TAX_OPTION", null);
            param.Add(GetParamSyntax() + "NO_MTH_SALARY", null);
            param.Add(GetParamSyntax() + "PREMIUM", null);
            param.Add(GetParamSyntax() + "IS_PREMIUM_GRP", null);
            param.Add(GetParamSyntax() + "SHF_AVG_MTH", null);
            param.Add(GetParamSyntax() + "DAYRATE_FMLR_CODE", null);
            param.Add(GetParamSyntax() + "OTRATE_FMLR_CODE", null);
            param.Add(GetParamSyntax() + "NPLRATE_FMLR_CODE", null);
            param.Add(GetParamSyntax() + "IS_HIRE_TRMT_PRORATE", null);
            param.Add(GetParamSyntax() + "HIRE_TERMINATE_PRORATE", null);
            param.Add(GetParamSyntax() + "HIRE_TRMT_FLATDAY", null);
            param.Add(GetParamSyntax() + "SUBJECT_NPL", null);
            param.Add(GetParamSyntax() + "USE_COUNTRY", null);
            param.Add(GetParamSyntax() + "RESTDAY_OT", null);
            param.Add(GetParamSyntax() + "RESTDAY_FUND", null);
            param.Add(GetParamSyntax() + "RESTDAY_TAX", null);
            param.Add(GetParamSyntax() + "RESTDAY_NPL", null);
            param.Add(GetParamSyntax() + "DEDUCT_MID_CPF", null);
            param.Add(GetParamSyntax() + "DEDUCT_MID_LEVY", null);
            param.Add(GetParamSyntax() + "G_DATEFORMAT", null);
            param.Add(GetParamSyntax() + "OT_NSP", null);
            param.Add(GetParamSyntax() + "SHF_NSP", null);
            param.Add(GetParamSyntax() + "NSP_FORMULA", null);
            param.Add(GetParamSyntax() + "PAY_MESSAGE1", null);
            param.Add(GetParamSyntax() + "PAY_MESSAGE2", null);
            param.Add(GetParamSyntax() + "ON_NPL", null);
            param.Add(GetParamSyntax() + "ON_ABSENT", null);
            param.Add(GetParamSyntax() + "ON_NPLHOUR", null);
            param.Add(GetParamSyntax() + "ON_OT", null);
            param.Add(GetParamSyntax() + "ON_SHF", null);
            param.Add(GetParamSyntax() + "ON_RESTDAY", null);
            param.Add(GetParamSyntax() + "AUDIT", null);
            param.Add(GetParamSyntax() + "PAYSLIP_GAP", null);
            param.Add(GetParamSyntax() + "LINK_LEAVE", null);
            param.Add(GetParamSyntax() + "PAYSLIP_SORT", null);
            param.Add(GetParamSyntax() + "PAYSLIP_MSG", null);
            param.Add(GetParamSyntax() + "PAYSLIP_ANLV_FLAG", null);
            param.Add(GetParamSyntax() + "PAYSLIP_SKLV_FLAG", null);
            param.Add(GetParamSyntax() + "PAYSLIP_LAST_LINE", null);
            param.Add(GetParamSyntax() + "PAYSLIP_PRN_YTD", null);
            param.Add(GetParamSyntax() + "PAYSLIP_PRN_BNKCODE", null);
            param.Add(GetParamSyntax() + "PAYSLIP_PRN_OTRATE", null);
            param.Add(GetParamSyntax() + "PAYSLIP_CTRL_SIZE", null);
            param.Add(GetParamSyntax() + "PRORATE_ALLW_FMLR", null);
            param.Add(GetParamSyntax() + "PRORATE_ALLW_DAY", null);
            param.Add(GetParamSyntax() + "CPFLATEINTEREST", null);
            param.Add(GetParamSyntax() + "FWLLATEINTEREST", null);
            param.Add(GetParamSyntax() + "CPFLN_ADVICECODE", null);
            param.Add(GetParamSyntax() + "MN_MAIL_BOXID", null);
            param.Add(GetParamSyntax() + "MN_DOC_ID", null);
            param.Add(GetParamSyntax() + "MN_VIA_NJE", null);
            param.Add(GetParamSyntax() + "MN_SERIAL_ID", null);
            param.Add(GetParamSyntax() + "LOCKPERIOD", null);
            param.Add(GetParamSyntax() + "LOCK", null);
            param.Add(GetParamSyntax() + "CPFPERIOD", null);
            param.Add(GetParamSyntax() + "CPFTABLE", null);
            param.Add(GetParamSyntax() + "AUTO_ALLW", null);
            param.Add(GetParamSyntax() + "SATURDAY_FULL", null);
            param.Add(GetParamSyntax() + "ISINCPREFIXS", null);
            param.Add(GetParamSyntax() + "AUTO_CONFIRMATION", null);
            param.Add(GetParamSyntax() + "PRORATE_MEDICAL", null);
            param.Add(GetParamSyntax() + "IS_FIX_GRP", null);
            param.Add(GetParamSyntax() + "IS_FIX_NPL", null);
            param.Add(GetParamSyntax() + "ANNUALCODE", null);
            param.Add(GetParamSyntax() + "MVC", null);
            param.Add(GetParamSyntax() + "NVCCAP", null);
            param.Add(GetParamSyntax() + "NVCROUND", null);
            param.Add(GetParamSyntax() + "REST_GRP", null);
            param.Add(GetParamSyntax() + "OTH_ACCT_NO2", null);
            param.Add(GetParamSyntax() + "MSOMAX", null);
            param.Add(GetParamSyntax() + "MSOADDMAX", null);
            param.Add(GetParamSyntax() + "CHRIS_F1", null);
            param.Add(GetParamSyntax() + "CHRIS_F2", null);
            param.Add(GetParamSyntax() + "CFUND_NO_VOL", null);
            param.Add(GetParamSyntax() + "ADDFUND", null);
            param.Add(GetParamSyntax() + "DEF_MVCP", null);
            param.Add(GetParamSyntax() + "LINK_CLAIM", null);
            param.Add(GetParamSyntax() + "OT_HRS_CEILING", null);
            param.Add(GetParamSyntax() + "REST_NSP", null);
            param.Add(GetParamSyntax() + "CODE1", null);
            param.Add(GetParamSyntax() + "CODE2", null);
            param.Add(GetParamSyntax() + "CODE3", null);
            param.Add(GetParamSyntax() + "CODE4", null);
            param.Add(GetParamSyntax() + "CODE5", null);
            param.Add(GetParamSyntax() + "CODE6", null);
            param.Add(GetParamSyntax() + "CODE7", null);
            param.Add(GetParamSyntax() + "CODE8", null);
            param.Add(GetParamSyntax() + "CODE9", null);
            param.Add(GetParamSyntax() + "CODE10", null);
            param.Add(GetParamSyntax() + "CODE11", null);
            param.Add(GetParamSyntax() + "CODE12", null);
            param.Add(GetParamSyntax() + "CODE13", null);
            param.Add(GetParamSyntax() + "CODE14", null);
            param.Add(GetParamSyntax() + "CODE15", null);
            param.Add(GetParamSyntax() + "CODE16", null);
            param.Add(GetParamSyntax() + "CODE17", null);
            param.Add(GetParamSyntax() + "CODE18", null);
            param.Add(GetParamSyntax() + "CODE19", null);
            param.Add(GetParamSyntax() + "CODE20", null);
            param.Add(GetParamSyntax() + "ENABLE_SC_INJECT", null);
            param.Add(GetParamSyntax() + "IS_MALAYSIA_PAYROLL", null);
            param.Add(GetParamSyntax() + "MY_COLUMN_START", null);
            param.Add(GetParamSyntax() + "CEPF_NO", null);
            param.Add(GetParamSyntax() + "CEPF_NO_VOL", null);
            param.Add(GetParamSyntax() + "CSOCSO_NO", null);
            param.Add(GetParamSyntax() + "CINCOME_TAX_NO", null);
            param.Add(GetParamSyntax() + "CFORM_E", null);
            param.Add(GetParamSyntax() + "CASB_NO", null);
            param.Add(GetParamSyntax() + "CPTPTN_NO", null);
            param.Add(GetParamSyntax() + "CZAKAT_NO", null);
            param.Add(GetParamSyntax() + "O_COMPANY", null);
            param.Add(GetParamSyntax() + "PAYSLIP_PRINT_VOL", null);
            param.Add(GetParamSyntax() + "PAYSLIP_TOP_MARGIN", null);
            param.Add(GetParamSyntax() + "SUPPORT_CUS_PAPER", null);
            param.Add(GetParamSyntax() + "HRD", null);
            param.Add(GetParamSyntax() + "HRD_MIN", null);
            param.Add(GetParamSyntax() + "HRD_MAX", null);
            param.Add(GetParamSyntax() + "RESTDAY_EPF", null);
            param.Add(GetParamSyntax() + "USER_DEFINE_DAY", null);
            // The key is spelled IS_COMP_EOFVOL, the same name the IS_COMP_EPFVOL property writes,
            // so that property's setter finds this entry.
            param.Add(GetParamSyntax() + "IS_COMP_EOFVOL", null);
            param.Add(GetParamSyntax() + "IS_FORMULA_RATE_HOUR_NPL", null);
            param.Add(GetParamSyntax() + "IS_SOCSO", null);
            param.Add(GetParamSyntax() + "IS_VOL", null);
            param.Add(GetParamSyntax() + "IS_PCB", null);
            param.Add(GetParamSyntax() + "IS_HRD", null);
            param.Add(GetParamSyntax() + "DEDUCT_MID_EPF", null);
            param.Add(GetParamSyntax() + "DEDUCT_MID_SOCSO", null);
            param.Add(GetParamSyntax() + "DEDUCT_MID_EIS", null);
            param.Add(GetParamSyntax() + "VOL_ROUND_METHOD", null);
            param.Add(GetParamSyntax() + "PCB_BY_FORMULA", null);
            param.Add(GetParamSyntax() + "CP39_IN_NETT_TAX_AMT", null);
            param.Add(GetParamSyntax() + "RD_RATE_FMLR_CODE", null);
            param.Add(GetParamSyntax() + "RD_RATE_LMTH_CODE", null);
            param.Add(GetParamSyntax() + "RD_CEILING_BASIC", null);
            param.Add(GetParamSyntax() + "RD_CEILING_MIN", null);
            param.Add(GetParamSyntax() + "RD_CEILING_MAX", null);
            param.Add(GetParamSyntax() + "USE_MULTICURRENCY", null);
            param.Add(GetParamSyntax() + "GRP_ROUND", null);
            param.Add(GetParamSyntax() + "RD_ROUND", null);
            param.Add(GetParamSyntax() + "ON_OTRDForAllCycle", null);
            param.Add(GetParamSyntax() + "IS_XMONTH", null);
            param.Add(GetParamSyntax() + "PRORATE_ALLW_FMLRX", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE1", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE2", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE3", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE4", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE5", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE6", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE7", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE8", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE9", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE10", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE11", null);
            param.Add(GetParamSyntax() + "EXTRA_CODE12", null);
            param.Add(GetParamSyntax() + "EXCLUDE_ALCODE3", null);
            param.Add(GetParamSyntax() + "EXCLUDE_ALCODE4", null);
            param.Add(GetParamSyntax() + "EXCLUDE_ALCODE5", null);
            param.Add(GetParamSyntax() + "EXCLUDE_ALCODE6", null);
            param.Add(GetParamSyntax() + "EXCLUDE_ALCODE7", null);
            param.Add(GetParamSyntax() + "EXCLUDE_ALCODE8", null);
            param.Add(GetParamSyntax() + "EXCLUDE_ALCODE9", null);
            param.Add(GetParamSyntax() + "EXCLUDE_ALCODE10", null);
            param.Add(GetParamSyntax() + "EXCLUDE_ALCODE11", null);
            param.Add(GetParamSyntax() + "EXCLUDE_ALCODE12", null);
            param.Add(GetParamSyntax() + "ENABLE_CFUND", null);
            param.Add(GetParamSyntax() + "CUST_INCO_JST", null);
            param.Add(GetParamSyntax() + "CUST_JOB_TITLE", null);
            param.Add(GetParamSyntax() + "CUST_JKK_JHT_JKM", null);
            param.Add(GetParamSyntax() + "CUST_NO_JAMSOSEE", null);
            param.Add(GetParamSyntax() + "CUST_TAX_ADJ", null);
            param.Add(GetParamSyntax() + "CUST_PRORATE_TAX", null);
            param.Add(GetParamSyntax() + "AUTO_BAOT", null);
            param.Add(GetParamSyntax() + "EPF_NO_ROUND", null);
            param.Add(GetParamSyntax() + "PUBLIC_HOLIDAY", null);
            param.Add(GetParamSyntax() + "DIS_CAPP", null);
            param.Add(GetParamSyntax() + "DIS_REIMBUST", null);
            param.Add(GetParamSyntax() + "TAX_REFUND", null);
            param.Add(GetParamSyntax() + "INCO_BY_MONTHLY_YTD", null);
            param.Add(GetParamSyntax() + "IS_FIX_OT", null);
        }

        /// <summary>
        /// Uses the given transaction for every command, while the connection still comes from the
        /// inherited ActiveConnection; the chained this() call fills param first.
        /// </summary>
        public _PAYPARA1(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }

        /// <summary>
        /// Fixes both the connection and the transaction, so GetConnection never falls back to
        /// ActiveConnection for this object.
        /// </summary>
        public _PAYPARA1(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Puts "" or 0 into most entries and a fixed fallback date into FROM_DATE and TO_DATE.
        /// Save calls it after a successful Update, so param no longer reflects earlier setter
        /// calls: the next Save builds its commands with these defaults for every column not set
        /// again. Being virtual, a subclass can give other starting values.
        /// </summary>
        public virtual void InitializeParam()
        {
            // The key column is reset too, which means an UPDATE built after a Save without
            // setting PROFILECODE again targets rows whose code is "".
            param[GetParamSyntax() + "PROFILECODE"] = "";
            param[GetParamSyntax() + "DAYS_WORK_PERWEEK"] = 0;
            param[GetParamSyntax() + "HRS_WRK_PERYR"] = 0;
            param[GetParamSyntax() + "FLAG_SHIFT"] = "";
            param[GetParamSyntax() + "FLAG_OT"] = "";
            param[GetParamSyntax() + "OEA_IRA"] = "";
            param[GetParamSyntax() + "FUND_EMPTY_PERCENT"] = 0;
            param[GetParamSyntax() + "OT_CEILING_BASIC"] = "";
            param[GetParamSyntax() + "OT_CEILING_ALLW"] = "";
            param[GetParamSyntax() + "OT_CEILING_MAX"] = 0;
            param[GetParamSyntax() + "OT_CEILING_MIN"] = 0;
            param[GetParamSyntax() + "OT_ROUND"] = "";
            param[GetParamSyntax() + "PREV_MTH_OT"] = "";
            param[GetParamSyntax() + "COMBINE_VOL_FUND"] = "";
            param[GetParamSyntax() + "IS_DAY_MTH"] = "";
            param[GetParamSyntax() + "CURR_YEAR"] = 0;
            // The literal has equal day and month, so DateTime.Parse returns the same value
            // whether the current culture reads day or month first.
            param[GetParamSyntax() + "FROM_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "TO_DATE"] = DateTime.Parse("01/01/1900");
            param[GetParamSyntax() + "RETIRE_AGE"] = 0;
            param[GetParamSyntax() + "PROBATION_PRD"] = 0;
            param[GetParamSyntax() + "LOCAL_CURR_CODE"] = "";
            param[GetParamSyntax() + "BONUS_CODE"] = "";
            param[GetParamSyntax() + "CP38_CODE"] = "";
            param[GetParamSyntax() + "TAX_OPTION"] = 0;
            param[GetParamSyntax() + "NO_MTH_SALARY"] = 0;
            param[GetParamSyntax() + "PREMIUM"] = 0;
            param[GetParamSyntax() + "IS_PREMIUM_GRP"] = "";
            param[GetParamSyntax() + "SHF_AVG_MTH"] = 0;
            param[GetParamSyntax() + "DAYRATE_FMLR_CODE"] = "";
            param[GetParamSyntax() + "OTRATE_FMLR_CODE"] = "";
            param[GetParamSyntax() + "NPLRATE_FMLR_CODE"] = "";
            param[GetParamSyntax() + "IS_HIRE_TRMT_PRORATE"] = "";
            param[GetParamSyntax() + "HIRE_TERMINATE_PRORATE"] = "";
            param[GetParamSyntax() + "HIRE_TRMT_FLATDAY"] = 0;
            param[GetParamSyntax() + "SUBJECT_NPL"] = "";
            param[GetParamSyntax() + "USE_COUNTRY"] = "";
            param[GetParamSyntax() + "RESTDAY_OT"] = "";
            param[GetParamSyntax() + "RESTDAY_FUND"] = "";
            param[GetParamSyntax() + "RESTDAY_TAX"] = 0;
            param[GetParamSyntax() + "RESTDAY_NPL"] = "";
            param[GetParamSyntax() + "DEDUCT_MID_CPF"] = "";
            param[GetParamSyntax() + "DEDUCT_MID_LEVY"] = "";
            param[GetParamSyntax() + "G_DATEFORMAT"] = "";
            param[GetParamSyntax() + "OT_NSP"] = "";
            param[GetParamSyntax() + "SHF_NSP"] = "";
            param[GetParamSyntax() + "NSP_FORMULA"] = 0;
            param[GetParamSyntax() + "PAY_MESSAGE1"] = "";
            param[GetParamSyntax() + "PAY_MESSAGE2"] = "";
            param[GetParamSyntax() + "ON_NPL"] = "";
            param[GetParamSyntax() + "ON_ABSENT"] = "";
            param[GetParamSyntax() + "ON_NPLHOUR"] = "";
            param[GetParamSyntax() + "ON_OT"] = "";
            param[GetParamSyntax() + "ON_SHF"] = "";
            param[GetParamSyntax() + "ON_RESTDAY"] = "";
            param[GetParamSyntax() + "AUDIT"] = "";
            param[GetParamSyntax() + "PAYSLIP_GAP"] = 0;
            param[GetParamSyntax() + "LINK_LEAVE"] = "";
            param[GetParamSyntax() + "PAYSLIP_SORT"] = 0;
            param[GetParamSyntax() + "PAYSLIP_MSG"] = 0;
            param[GetParamSyntax() + "PAYSLIP_ANLV_FLAG"] = "";
            param[GetParamSyntax() + "PAYSLIP_SKLV_FLAG"] = "";
            param[GetParamSyntax() + "PAYSLIP_LAST_LINE"] = "";
            param[GetParamSyntax() + "PAYSLIP_PRN_YTD"] = "";
            param[GetParamSyntax() + "PAYSLIP_PRN_BNKCODE"] = "";
            param[GetParamSyntax() + "PAYSLIP_PRN_OTRATE"] = "";
            param[GetParamSyntax() + "PAYSLIP_CTRL_SIZE"] = 0;
            param[GetParamSyntax() + "PRORATE_ALLW_FMLR"] = "";
            param[GetParamSyntax() + "PRORATE_ALLW_DAY"] = 0;
            param[GetParamSyntax() + "CPFLATEINTEREST"] = 0;
            param[GetParamSyntax() + "FWLLATEINTEREST"] = 0;
            param[GetParamSyntax() + "CPFLN_ADVICECODE"] = "";
            param[GetParamSyntax() + "MN_MAIL_BOXID"] = "";
            param[GetParamSyntax() + "MN_DOC_ID"] = "";
            param[GetParamSyntax() + "MN_VIA_NJE"] = "";
            param[GetParamSyntax() + "MN_SERIAL_ID"] = 0;
            param[GetParamSyntax() + "LOCKPERIOD"] = "";
            param[GetParamSyntax() + "LOCK"] = "";
            param[GetParamSyntax() + "CPFPERIOD"] = "";
            param[GetParamSyntax() + "CPFTABLE"] = "";
            param[GetParamSyntax() + "AUTO_ALLW"] = "";
            param[GetParamSyntax() + "SATURDAY_FULL"] = "";
            param[GetParamSyntax() + "ISINCPREFIXS"] = "";
            param[GetParamSyntax() + "AUTO_CONFIRMATION"] = "";
            param[GetParamSyntax() + "PRORATE_MEDICAL"] = "";
            param[GetParamSyntax() + "IS_FIX_GRP"] = "";
            param[GetParamSyntax() + "IS_FIX_NPL"] = "";
            param[GetParamSyntax() + "ANNUALCODE"] = "";
            param[GetParamSyntax() + "MVC"] = "";
            param[GetParamSyntax() + "NVCCAP"] = 0;
            param[GetParamSyntax() + "NVCROUND"] = "";
            param[GetParamSyntax() + "REST_GRP"] = "";
            param[GetParamSyntax() + "OTH_ACCT_NO2"] = "";
            param[GetParamSyntax() + "MSOMAX"] = 0;
            param[GetParamSyntax() + "MSOADDMAX"] = 0;
            param[GetParamSyntax() + "CHRIS_F1"] = "";
            param[GetParamSyntax() + "CHRIS_F2"] = "";
            param[GetParamSyntax() + "CFUND_NO_VOL"] = "";
            param[GetParamSyntax() + "ADDFUND"] = "";
            param[GetParamSyntax() + "DEF_MVCP"] = 0;
            param[GetParamSyntax() + "LINK_CLAIM"] = "";
            param[GetParamSyntax() + "OT_HRS_CEILING"] = 0;
            param[GetParamSyntax() + "REST_NSP"] = "";
            param[GetParamSyntax() + "CODE1"] = "";
            param[GetParamSyntax() + "CODE2"] = "";
            param[GetParamSyntax() + "CODE3"] = "";
            param[GetParamSyntax() + "CODE4"] = "";
            param[GetParamSyntax() + "CODE5"] = "";
            param[GetParamSyntax() + "CODE6"] = "";
            param[GetParamSyntax() + "CODE7"] = "";
            param[GetParamSyntax() + "CODE8"] = "";
            param[GetParamSyntax() + "CODE9"] = "";
            param[GetParamSyntax() + "CODE10"] = "";
            param[GetParamSyntax() + "CODE11"] = "";
            param[GetParamSyntax() + "CODE12"] = "";
            param[GetParamSyntax() + "CODE13"] = "";
            param[GetParamSyntax() + "CODE14"] = "";
            param[GetParamSyntax() + "CODE15"] = "";
            param[GetParamSyntax() + "CODE16"] = "";
            param[GetParamSyntax() + "CODE17"] = "";
            param[GetParamSyntax() + "CODE18"] = "";
            param[GetParamSyntax() + "CODE19"] = "";
            param[GetParamSyntax() + "CODE20"] = "";
            param[GetParamSyntax() + "ENABLE_SC_INJECT"] = "";
            param[GetParamSyntax() + "IS_MALAYSIA_PAYROLL"] = "";
            param[GetParamSyntax() + "MY_COLUMN_START"] = "";
            param[GetParamSyntax() + "CEPF_NO"] = "";
            param[GetParamSyntax() + "CEPF_NO_VOL"] = "";
            param[GetParamSyntax() + "CSOCSO_NO"] = "";
            param[GetParamSyntax() + "CINCOME_TAX_NO"] = "";
            param[GetParamSyntax() + "CFORM_E"] = "";
            param[GetParamSyntax() + "CASB_NO"] = "";
            param[GetParamSyntax() + "CPTPTN_NO"] = "";
            param[GetParamSyntax() + "CZAKAT_NO"] = "";
            param[GetParamSyntax() + "OTH_ACCT_NO2"] = "";
            param[GetParamSyntax() + "O_COMPANY"] = "";
            param[GetParamSyntax() + "PAYSLIP_PRINT_VOL"] = "";
            param[GetParamSyntax() + "PAYSLIP_TOP_MARGIN"] = "";
            param[GetParamSyntax() + "SUPPORT_CUS_PAPER"] = "";
            param[GetParamSyntax() + "HRD"] = "";
            param[GetParamSyntax() + "HRD_MIN"] = "";
            param[GetParamSyntax() + "HRD_MAX"] = "";
            param[GetParamSyntax() + "RESTDAY_EPF"] = "";
            param[GetParamSyntax() + "USER_DEFINE_DAY"] = "";
            param[GetParamSyntax() + "IS_COMP_EOFVOL"] = "";
            param[GetParamSyntax() + "IS_FORMULA_RATE_HOUR_NPL"] = "";
            param[GetParamSyntax() + "IS_SOCSO"] = "";
            param[GetParamSyntax() + "IS_VOL"] = "";
            param[GetParamSyntax() + "IS_PCB"] = "";
            param[GetParamSyntax() + "IS_HRD"] = "";
            param[GetParamSyntax() + "DEDUCT_MID_EPF"] = "";
            param[GetParamSyntax() + "DEDUCT_MID_SOCSO"] = "";
            param[GetParamSyntax() + "DEDUCT_MID_EIS"] = "";
            param[GetParamSyntax() + "VOL_ROUND_METHOD"] = "";
            param[GetParamSyntax() + "PCB_BY_FORMULA"] = "";
            param[GetParamSyntax() + "CP39_IN_NETT_TAX_AMT"] = "";
            param[GetParamSyntax() + "RD_RATE_FMLR_CODE"] = "";
            param[GetParamSyntax() + "RD_RATE_LMTH_CODE"] = "";
            param[GetParamSyntax() + "RD_CEILING_BASIC"] = "";
            param[GetParamSyntax() + "RD_CEILING_MIN"] = "";
            param[GetParamSyntax() + "RD_CEILING_MAX"] = "";
            param[GetParamSyntax() + "USE_MULTICURRENCY"] = "";
            param[GetParamSyntax() + "GRP_ROUND"] = "";
            param[GetParamSyntax() + "RD_ROUND"] = "";
            param[GetParamSyntax() + "ON_OTRDForAllCycle"] = "";
            param[GetParamSyntax() + "IS_XMONTH"] = 0;
            param[GetParamSyntax() + "PRORATE_ALLW_FMLRX"] = "";
            param[GetParamSyntax() + "EXTRA_CODE1"] = "";
            param[GetParamSyntax() + "EXTRA_CODE2"] = "";
            param[GetParamSyntax() + "EXTRA_CODE3"] = "";
            param[GetParamSyntax() + "EXTRA_CODE4"] = "";
            param[GetParamSyntax() + "EXTRA_CODE5"] = "";
            param[GetParamSyntax() + "EXTRA_CODE6"] = "";
            param[GetParamSyntax() + "EXTRA_CODE7"] = "";
            param[GetParamSyntax() + "EXTRA_CODE8"] = "";
            param[GetParamSyntax() + "EXTRA_CODE9"] = "";
            param[GetParamSyntax() + "EXTRA_CODE10"] = "";
            param[GetParamSyntax() + "EXTRA_CODE11"] = "";
            param[GetParamSyntax() + "EXTRA_CODE12"] = "";
            param[GetParamSyntax() + "EXCLUDE_ALCODE3"] = "";
            param[GetParamSyntax() + "EXCLUDE_ALCODE4"] = "";
            param[GetParamSyntax() + "EXCLUDE_ALCODE5"] = "";
            param[GetParamSyntax() + "EXCLUDE_ALCODE6"] = "";
            param[GetParamSyntax() + "EXCLUDE_ALCODE7"] = "";
            param[GetParamSyntax() + "EXCLUDE_ALCODE8"] = "";
            param[GetParamSyntax() + "EXCLUDE_ALCODE9"] = "";
            param[GetParamSyntax() + "EXCLUDE_ALCODE10"] = "";
            param[GetParamSyntax() + "EXCLUDE_ALCODE11"] = "";
            param[GetParamSyntax() + "EXCLUDE_ALCODE12"] = "";
            param[GetParamSyntax() + "ENABLE_CFUND"] = "";
            param[GetParamSyntax() + "ECUST_INCO_JST"] = "";
            param[GetParamSyntax() + "ECUST_JOB_TITLE"] = "";
            param[GetParamSyntax() + "ECUST_JKK_JHT_JKM"] = "";
            param[GetParamSyntax() + "ECUST_NO_JAMSOSEE"] = "";
            param[GetParamSyntax() + "ECUST_TAX_ADJ"] = "";
            param[GetParamSyntax() + "ECUST_PRORATE_TAX"] = "";
            param[GetParamSyntax() + "AUTO_BAOT"] = "";
            param[GetParamSyntax() + "EPF_NO_ROUND"] = "";
            param[GetParamSyntax() + "PUBLIC_HOLIDAY"] = "";
            param[GetParamSyntax() + "DIS_CAPP"] = "";
            param[GetParamSyntax() + "DIS_REIMBUST"] = "";
            param[GetParamSyntax() + "TAX_REFUND"] = "";
            param[GetParamSyntax() + "INCO_BY_MONTHLY_YTD"] = "";
            param[GetParamSyntax() + "IS_FIX_OT"] = "";

        }

        /// <summary>
        /// Appends an empty row and makes it current, so the setters fill it and the next Save
        /// inserts it. Only the first call on an empty set creates the adapter and reads the table
        /// layout; later calls reuse the table already in dataSet, including one created by a load.
        /// </summary>
        public virtual void AddNew()
        {
            // Skipped once any fill has created a table, so an object that loaded rows first adds
            // its new row beside them.
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand selectCMD = GetCommand();

                selectCMD.Connection = GetConnection();
                selectCMD.CommandType = CommandType.Text;
                selectCMD.Transaction = GetTransaction();
                selectCMD.CommandText = SelectSQL;
                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = selectCMD;
                // The fill runs the WHERE 1=0 query, which adds a table with the PAYPARA1 columns
                // and no rows, so dataSet.Tables[0] exists before NewRow is called on it.
                dataAdapter.Fill(dataSet);
            }
            // NewRow alone leaves the row Detached; adding it to Rows gives it the Added state
            // that Save looks for when it decides to build the INSERT. Its columns hold DBNull
            // until set, so right after AddNew the getters return "" , 0, false or the fallback
            // date.
            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Reads the whole table into dataSet and positions on the first visible row. Returns true
        /// when the table holds at least one row after the fill, which also counts rows left there
        /// by earlier loads.
        /// </summary>
        public virtual bool LoadAll()
        {
            bool result = false;
            // This GetAdapter overload receives the SQL text and the connect string; the next two
            // lines then replace the select command's transaction and connection so the fill uses
            // the same ones as every other command here.
            dataAdapter = GetAdapter("SELECT * FROM PAYPARA1;", GetConnectString);
            dataAdapter.SelectCommand.Transaction = GetTransaction();
            dataAdapter.SelectCommand.Connection = GetConnection();
            dataAdapter.Fill(dataSet);
            // The fill creates the table even when the query returns no rows, so Tables[0] exists
            // here and an empty result just leaves result false.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                // Rewind below overwrites this with the first row of the default view; the two
                // differ only when the table's first row has been deleted and is hidden from the
                // view.
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            // Also creates the enumerator, so after LoadAll a caller can walk the remaining rows
            // with MoveNext.
            Rewind();
            return result;
        }

        /// <summary>
        /// Fills dataSet with the rows whose PROFILECODE equals the given code and points
        /// currentRow at Rows[0]. Because the fill adds to rows already present, Rows[0] is the
        /// first row in the table, which is this key's row only if the table was empty before.
        /// Returns false when the table is still empty, leaving currentRow as it was.
        /// </summary>
        public virtual bool LoadByKey(string PROFILECODE)
        {
            bool result = false;
            Dictionary<string, object> selectParam = new Dictionary<string, object>();
            // The code travels as a command parameter under the same prefixed name the SQL text
            // uses, so its value is not written into the statement text.
            selectParam.Add(GetParamSyntax() + "PROFILECODE", PROFILECODE);
            IDbCommand selectCMD = CreateParameters(selectParam);
            selectCMD.Connection = GetConnection();
            selectCMD.CommandType = CommandType.Text;
            selectCMD.CommandText = "SELECT * FROM PAYPARA1 WHERE PROFILECODE = " + GetParamSyntax() + "PROFILECODE;";
            selectCMD.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            selectParam.Clear();
            return result;
        }

        /// <summary>
        /// Loads the PAYPARA1 rows for the profile code that COMPANIES_COUNTRIES links to the given
        /// country and company code, and points currentRow at the first row of the table. Returns
        /// false when the table is empty after the fill, leaving currentRow unchanged; unlike
        /// LoadAll it does not call Rewind.
        /// </summary>
        public virtual bool LoadByKeyProfile(string sCOUNTRY, string sCOMPANYCODE)
        {
            bool result = false;
            Dictionary<string, object> selectParam = new Dictionary<string, object>();
            // Both filter values go in as parameters named COUNTRY and COMPANYCODE with the
            // GetParamSyntax prefix, matching the placeholders in the query below.
            selectParam.Add(GetParamSyntax() + "COUNTRY", sCOUNTRY);
            selectParam.Add(GetParamSyntax() + "COMPANYCODE", sCOMPANYCODE);
            IDbCommand selectCMD = CreateParameters(selectParam);
            selectCMD.Connection = GetConnection();
            selectCMD.CommandType = CommandType.Text;
            // The TOP 1 subquery yields at most one profile code, so only that code's PAYPARA1
            // rows come back. With no ORDER BY, which code is taken when several
            // COMPANIES_COUNTRIES rows match is left to the database; no match returns no rows.
            selectCMD.CommandText = "SELECT * FROM PAYPARA1 WHERE PROFILECODE IN (SELECT TOP 1 PROFILECODE FROM COMPANIES_COUNTRIES WHERE Country=" + GetParamSyntax() + "COUNTRY AND CompanyCode=" + GetParamSyntax() + "COMPANYCODE) ";
            selectCMD.Transaction = GetTransaction();
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                currentRow = dataSet.Tables[0].Rows[0];
                result = true;
            }
            selectParam.Clear();
            return result;
        }

        /// <summary>
        /// Writes the pending changes in dataSet to the database. The scan below only sets flags,
        /// so each kind of command is built once from param: every added row is sent through the
        /// same INSERT command object and every modified row through the same UPDATE command
        /// object. Tables[0] is read inside the try, so calling Save before any table exists throws
        /// the wrapped exception.
        /// </summary>
        public virtual void Save()
        {
            bool insert = false;
            bool update = false;
            bool delete = false;

            try
            {
                // The loop records only which kinds of change exist; Unchanged rows set no flag,
                // and a set with nothing pending still reaches Update, which then sends nothing.
                if (dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow r in dataSet.Tables[0].Rows)
                    {
                        switch (r.RowState)
                        {
                            case DataRowState.Added:
                                insert = true;
                                break;
                            case DataRowState.Modified:
                                update = true;
                                break;
                            case DataRowState.Deleted:
                                delete = true;
                                break;
                        }
                    }
                }

                // A new adapter without a SelectCommand replaces the loading one; it only needs
                // commands for the change kinds found above, since no row is in any other state.
                dataAdapter = GetAdapter();
                if (insert)
                {
                    // The INSERT is built from param, so a new row is written with the values the
                    // setters last stored there and, for columns never set, whatever the
                    // constructor or InitializeParam left.
                    dataAdapter.InsertCommand = CreateInsertCommand(param);
                    dataAdapter.InsertCommand.Connection = GetConnection();
                    dataAdapter.InsertCommand.Transaction = GetTransaction();
                }
                if (update)
                {
                    // The UPDATE is also built from param rather than from the row, so every
                    // column in its SET list gets param's current entry; a column whose setter was
                    // not called since construction or the last Save gets null or its
                    // InitializeParam default instead of the loaded value.
                    dataAdapter.UpdateCommand = CreateUpdateCommand(param);
                    dataAdapter.UpdateCommand.Connection = GetConnection();
                    dataAdapter.UpdateCommand.Transaction = GetTransaction();
                }
                if (delete)
                {
                    // The DELETE uses the PROFILECODE each deleted row was loaded with, so it does
                    // not depend on which setters were called.
                    dataAdapter.DeleteCommand = CreateDeleteCommand(ResetDictionaryNulls(param));
                    dataAdapter.DeleteCommand.Connection = GetConnection();
                    dataAdapter.DeleteCommand.Transaction = GetTransaction();
                }

                // The adapter runs the matching command for each Added, Modified or Deleted row
                // and accepts each row's changes as it goes. If a command fails, Update throws and
                // the catch below rethrows, so InitializeParam is skipped.
                dataAdapter.Update(dataSet);
                // Runs only after Update returned, so a failed Save leaves param untouched for
                // another attempt.
                InitializeParam();
            }
            catch (Exception ex)
            {
                // The new exception carries only the original message; the original type, stack
                // trace and inner exception are not attached, so a caller can only catch
                // System.Exception here.
                throw new Exception("Error found with details: \n\t" + ex.Message);
            }
        }

        /// <summary>
        /// Picks the connection for every command built here: the one passed to the constructor
        /// when present, otherwise the inherited ActiveConnection.
        /// </summary>
        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;
            else
                return ActiveConnection;
        }

        /// <summary>
        /// Returns the constructor's transaction, or null after the parameterless constructor.
        /// </summary>
        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// Marks the current row for deletion; nothing reaches the database until Save, and with no
        /// current row the call does nothing. currentRow keeps pointing at the deleted row, so
        /// afterwards the getters return their fallbacks and the setters throw until Rewind or
        /// MoveNext moves on.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                // On a row that was added and never saved, Delete removes it from the table
                // outright, so Save neither inserts nor deletes it. A loaded row stays in the
                // table as Deleted, hidden from DefaultView, until Save runs the DELETE.
                currentRow.Delete();
            }
        }

        /// <summary>
        /// Lets a caller tell an added, loaded, modified or deleted current row apart before Save;
        /// with no current row it reports Detached.
        /// </summary>
        public DataRowState RowState()
        {
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }
        }

        /// <summary>
        /// Counts the rows visible in the first table's DefaultView, or 0 before any table exists.
        /// Deleted rows are hidden there: with 3 loaded rows and one DeleteCurrentRow call it
        /// returns 2, while Rows.Count stays 3 until Save.
        /// </summary>
        public int RowCount
        {
            get
            {
                int result = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    result = dataSet.Tables[0].DefaultView.Count;
                }
                return result;
            }
        }

        /// <summary>
        /// Returns to the first visible row of the default view, or to no row when the view is
        /// empty, and prepares the enumerator that MoveNext continues from. Because DefaultView
        /// hides deleted rows, a rewind never lands on one.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    // An enumerator starts before the first element, so one MoveNext is needed
                    // before Current can be read; the count check above ensures this first step
                    // succeeds.
                    enumerator.MoveNext();
                    DataRowView row = enumerator.Current as DataRowView;
                    currentRow = row.Row;
                }
            }
        }

        /// <summary>
        /// Advances to the next visible row and makes it current. With 2 visible rows, Rewind lands
        /// on the first, MoveNext returns true on the second and the next call returns false; on
        /// false, currentRow stays on the last row reached.
        /// </summary>
        public bool MoveNext()
        {
            bool result = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView row = enumerator.Current as DataRowView;
                currentRow = row.Row;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Empties every table in dataSet while keeping its columns, and returns true only when a
        /// first table exists and is now empty, false when none was ever created. Cleared rows are
        /// removed rather than marked Deleted, so a following Save deletes nothing in the database.
        /// </summary>
        public bool ClearDataSet()
        {
            bool result = false;
            dataSet.Clear();
            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                result = true;
            return result;
        }

        /// <summary>
        /// Exposes the same DataSet object, so rows a caller adds, edits or deletes through it are
        /// what Save later processes.
        /// </summary>
        public DataSet GetDataSet
        {
            get
            {
                return dataSet;
            }
        }

        /// <summary>
        /// Builds the INSERT whose placeholders use the same prefixed names as the param keys. Its
        /// column list runs from PROFILECODE to CODE20 plus AUTO_BAOT, so values set through
        /// properties such as ENABLE_SC_INJECT or IS_MALAYSIA_PAYROLL are not among the inserted
        /// values.
        /// </summary>
        protected IDbCommand CreateInsertCommand(Dictionary<string, object> param)
        {
            IDbCommand insertCMD = CreateParameters(param);
            insertCMD.CommandType = CommandType.Text;
            insertCMD.CommandText = "INSERT INTO PAYPARA1(PROFILECODE, DAYS_WORK_PERWEEK, HRS_WRK_PERYR, FLAG_SHIFT, FLAG_OT, OEA_IRA, FUND_EMPTY_PERCENT, OT_CEILING_BASIC, OT_CEILING_ALLW, OT_CEILING_MAX, OT_CEILING_MIN, OT_ROUND, PREV_MTH_OT, COMBINE_VOL_FUND, IS_DAY_MTH, CURR_YEAR, FROM_DATE, TO_DATE, RETIRE_AGE, PROBATION_PRD, LOCAL_CURR_CODE, BONUS_CODE, CP38_CODE, TAX_OPTION, NO_MTH_SALARY, PREMIUM, IS_PREMIUM_GRP, SHF_AVG_MTH, DAYRATE_FMLR_CODE, OTRATE_FMLR_CODE, NPLRATE_FMLR_CODE, IS_HIRE_TRMT_PRORATE, HIRE_TERMINATE_PRORATE, HIRE_TRMT_FLATDAY, SUBJECT_NPL, USE_COUNTRY, RESTDAY_OT, RESTDAY_FUND, RESTDAY_TAX, RESTDAY_NPL, DEDUCT_MID_CPF, DEDUCT_MID_LEVY, G_DATEFORMAT, OT_NSP, SHF_NSP, NSP_FORMULA, PAY_MESSAGE1, PAY_MESSAGE2, ON_NPL, ON_ABSENT, ON_NPLHOUR, ON_OT, ON_SHF, ON_RESTDAY, AUDIT, PAYSLIP_GAP, LINK_LEAVE, PAYSLIP_SORT, PAYSLIP_MSG, PAYSLIP_ANLV_FLAG, PAYSLIP_SKLV_FLAG, PAYSLIP_LAST_LINE, PAYSLIP_PRN_YTD, PAYSLIP_PRN_BNKCODE, PAYSLIP_PRN_OTRATE, PAYSLIP_CTRL_SIZE, PRORATE_ALLW_FMLR, PRORATE_ALLW_DAY, CPFLATEINTEREST, FWLLATEINTEREST, CPFLN_ADVICECODE, MN_MAIL_BOXID, MN_DOC_ID, MN_VIA_NJE, MN_SERIAL_ID, LOCKPERIOD, LOCK, CPFPERIOD, CPFTABLE, AUTO_ALLW, SATURDAY_FULL, ISINCPREFIXS, AUTO_CONFIRMATION, PRORATE_MEDICAL, IS_FIX_GRP, IS_FIX_NPL, ANNUALCODE, MVC, NVCCAP, NVCROUND, REST_GRP, OTH_ACCT_NO2, MSOMAX, MSOADDMAX, CHRIS_F1, CHRIS_F2, CFUND_NO_VOL, ADDFUND, DEF_MVCP, LINK_CLAIM, OT_HRS_CEILING, REST_NSP, CODE1, CODE2, CODE3, CODE4, CODE5, CODE6, CODE7, CODE8, CODE9, CODE10, CODE11, CODE12, CODE13, CODE14, CODE15, CODE16, CODE17, CODE18, CODE19, CODE20, AUTO_BAOT) VALUES (" + GetParamSyntax() + "PROFILECODE, " + GetParamSyntax() + "DAYS_WORK_PERWEEK, " + GetParamSyntax() + "HRS_WRK_PERYR, " + GetParamSyntax() + "FLAG_SHIFT, " + GetParamSyntax() + "FLAG_OT, " + GetParamSyntax() + "OEA_IRA, " + GetParamSyntax() + "FUND_EMPTY_PERCENT, " + GetParamSyntax() + "OT_CEILING_BASIC, " + GetParamSyntax() + "OT_CEILING_ALLW, " + GetParamSyntax() + "OT_CEILING_MAX, " + GetParamSyntax() + "OT_CEILING_MIN, " + GetParamSyntax() + "OT_ROUND, " + GetParamSyntax() + "PREV_MTH_OT, " + GetParamSyntax() + "COMBINE_VOL_FUND, " + GetParamSyntax() + "IS_DAY_MTH, " + GetParamSyntax() + "CURR_YEAR, " + GetParamSyntax() + "FROM_DATE, " + GetParamSyntax() + "TO_DATE, " + GetParamSyntax() + "RETIRE_AGE, " + GetParamSyntax() + "PROBATION_PRD, " + GetParamSyntax() + "LOCAL_CURR_CODE, " + GetParamSyntax() + "BONUS_CODE, " + GetParamSyntax() + "CP38_CODE, " + GetParamSyntax() + "TAX_OPTION, " + GetParamSyntax() + "NO_MTH_SALARY, " + GetParamSyntax() + "PREMIUM, " + GetParamSyntax() + "IS_PREMIUM_GRP, " + GetParamSyntax() + "SHF_AVG_MTH, " + GetParamSyntax() + "DAYRATE_FMLR_CODE, " + GetParamSyntax() + "OTRATE_FMLR_CODE, " + GetParamSyntax() + "NPLRATE_FMLR_CODE, " + GetParamSyntax() + "IS_HIRE_TRMT_PRORATE, " + GetParamSyntax() + "HIRE_TERMINATE_PRORATE, " + GetParamSyntax() + "HIRE_TRMT_FLATDAY, " + GetParamSyntax() + "SUBJECT_NPL, " + GetParamSyntax() + "USE_COUNTRY, " + GetParamSyntax() + "RESTDAY_OT, " + GetParamSyntax() + "RESTDAY_FUND, " + GetParamSyntax() + "RESTDAY_TAX, " + GetParamSyntax() + "RESTDAY_NPL, " + GetParamSyntax() + "DEDUCT_MID_CPF, " + GetParamSyntax() + "DEDUCT_MID_LEVY, " + GetParamSyntax() + "G_DATEFORMAT, " + GetParamSyntax() + "OT_NSP, " + GetParamSyntax() + "SHF_NSP, " + GetParamSyntax() + "NSP_FORMULA, " + GetParamSyntax() + "PAY_MESSAGE1, " + GetParamSyntax() + "PAY_MESSAGE2, " + GetParamSyntax() + "ON_NPL, " + GetParamSyntax() + "ON_ABSENT, " + GetParamSyntax() + "ON_NPLHOUR, " + GetParamSyntax() + "ON_OT, " + GetParamSyntax() + "ON_SHF, " + GetParamSyntax() + "ON_RESTDAY, " + GetParamSyntax() + "AUDIT, " + GetParamSyntax() + "PAYSLIP_GAP, " + GetParamSyntax() + "LINK_LEAVE, " + GetParamSyntax() + "PAYSLIP_SORT, " + GetParamSyntax() + "PAYSLIP_MSG, " + GetParamSyntax() + "PAYSLIP_ANLV_FLAG, " + GetParamSyntax() + "PAYSLIP_SKLV_FLAG, " + GetParamSyntax() + "PAYSLIP_LAST_LINE, " + GetParamSyntax() + "PAYSLIP_PRN_YTD, " + GetParamSyntax() + "PAYSLIP_PRN_BNKCODE, " + GetParamSyntax() + "PAYSLIP_PRN_OTRATE, " + GetParamSyntax() + "PAYSLIP_CTRL_SIZE, " + GetParamSyntax() + "PRORATE_ALLW_FMLR, " + GetParamSyntax() + "PRORATE_ALLW_DAY, " + GetParamSyntax() + "CPFLATEINTEREST, " + GetParamSyntax() + "FWLLATEINTEREST, " + GetParamSyntax() + "CPFLN_ADVICECODE, " + GetParamSyntax() + "MN_MAIL_BOXID, " + GetParamSyntax() + "MN_DOC_ID, " + GetParamSyntax() + "MN_VIA_NJE, " + GetParamSyntax() + "MN_SERIAL_ID, " + GetParamSyntax() + "LOCKPERIOD, " + GetParamSyntax() + "LOCK, " + GetParamSyntax() + "CPFPERIOD, " + GetParamSyntax() + "CPFTABLE, " + GetParamSyntax() + "AUTO_ALLW, " + GetParamSyntax() + "SATURDAY_FULL, " + GetParamSyntax() + "ISINCPREFIXS, " + GetParamSyntax() + "AUTO_CONFIRMATION, " + GetParamSyntax() + "PRORATE_MEDICAL, " + GetParamSyntax() + "IS_FIX_GRP, " + GetParamSyntax() + "IS_FIX_NPL, " + GetParamSyntax() + "ANNUALCODE, " + GetParamSyntax() + "MVC, " + GetParamSyntax() + "NVCCAP, " + GetParamSyntax() + "NVCROUND, " + GetParamSyntax() + "REST_GRP, " + GetParamSyntax() + "OTH_ACCT_NO2, " + GetParamSyntax() + "MSOMAX, " + GetParamSyntax() + "MSOADDMAX, " + GetParamSyntax() + "CHRIS_F1, " + GetParamSyntax() + "CHRIS_F2, " + GetParamSyntax() + "CFUND_NO_VOL, " + GetParamSyntax() + "ADDFUND, " + GetParamSyntax() + "DEF_MVCP, " + GetParamSyntax() + "LINK_CLAIM, " + GetParamSyntax() + "OT_HRS_CEILING, " + GetParamSyntax() + "REST_NSP, " + GetParamSyntax() + "CODE1, " + GetParamSyntax() + "CODE2, " + GetParamSyntax() + "CODE3, " + GetParamSyntax() + "CODE4, " + GetParamSyntax() + "CODE5, " + GetParamSyntax() + "CODE6, " + GetParamSyntax() + "CODE7, " + GetParamSyntax() + "CODE8, " + GetParamSyntax() + "CODE9, " + GetParamSyntax() + "CODE10, " + GetParamSyntax() + "CODE11, " + GetParamSyntax() + "CODE12, " + GetParamSyntax() + "CODE13, " + GetParamSyntax() + "CODE14, " + GetParamSyntax() + "CODE15, " + GetParamSyntax() + "CODE16, " + GetParamSyntax() + "CODE17, " + GetParamSyntax() + "CODE18, " + GetParamSyntax() + "CODE19, " + GetParamSyntax() + "CODE20, " + GetParamSyntax() + "AUTO_BAOT);";
            return insertCMD;
        }

        /// <summary>
        /// Builds the UPDATE over the same column set as the INSERT, one prefixed placeholder per
        /// column.
        /// </summary>
        protected IDbCommand CreateUpdateCommand(Dictionary<string, object> param)
        {
            IDbCommand updateCMD = CreateParameters(param);
            updateCMD.CommandType = CommandType.Text;
            // PROFILECODE appears in both SET and WHERE from one placeholder, so the statement
            // only reaches rows whose code already equals param's value and leaves that code
            // unchanged. With "P1" in param it rewrites the stored P1 rows; after the setter
            // changes a row from "P1" to "P2" it rewrites stored P2 rows, if any, instead.
            updateCMD.CommandText = "UPDATE PAYPARA1 SET PROFILECODE=" + GetParamSyntax() + "PROFILECODE, DAYS_WORK_PERWEEK=" + GetParamSyntax() + "DAYS_WORK_PERWEEK, HRS_WRK_PERYR=" + GetParamSyntax() + "HRS_WRK_PERYR, FLAG_SHIFT=" + GetParamSyntax() + "FLAG_SHIFT, FLAG_OT=" + GetParamSyntax() + "FLAG_OT, OEA_IRA=" + GetParamSyntax() + "OEA_IRA, FUND_EMPTY_PERCENT=" + GetParamSyntax() + "FUND_EMPTY_PERCENT, OT_CEILING_BASIC=" + GetParamSyntax() + "OT_CEILING_BASIC, OT_CEILING_ALLW=" + GetParamSyntax() + "OT_CEILING_ALLW, OT_CEILING_MAX=" + GetParamSyntax() + "OT_CEILING_MAX, OT_CEILING_MIN=" + GetParamSyntax() + "OT_CEILING_MIN, OT_ROUND=" + GetParamSyntax() + "OT_ROUND, PREV_MTH_OT=" + GetParamSyntax() + "PREV_MTH_OT, COMBINE_VOL_FUND=" + GetParamSyntax() + "COMBINE_VOL_FUND, IS_DAY_MTH=" + GetParamSyntax() + "IS_DAY_MTH, CURR_YEAR=" + GetParamSyntax() + "CURR_YEAR, FROM_DATE=" + GetParamSyntax() + "FROM_DATE, TO_DATE=" + GetParamSyntax() + "TO_DATE, RETIRE_AGE=" + GetParamSyntax() + "RETIRE_AGE, PROBATION_PRD=" + GetParamSyntax() + "PROBATION_PRD, LOCAL_CURR_CODE=" + GetParamSyntax() + "LOCAL_CURR_CODE, BONUS_CODE=" + GetParamSyntax() + "BONUS_CODE, CP38_CODE=" + GetParamSyntax() + "CP38_CODE, TAX_OPTION=" + GetParamSyntax() + "TAX_OPTION, NO_MTH_SALARY=" + GetParamSyntax() + "NO_MTH_SALARY, PREMIUM=" + GetParamSyntax() + "PREMIUM, IS_PREMIUM_GRP=" + GetParamSyntax() + "IS_PREMIUM_GRP, SHF_AVG_MTH=" + GetParamSyntax() + "SHF_AVG_MTH, DAYRATE_FMLR_CODE=" + GetParamSyntax() + "DAYRATE_FMLR_CODE, OTRATE_FMLR_CODE=" + GetParamSyntax() + "OTRATE_FMLR_CODE, NPLRATE_FMLR_CODE=" + GetParamSyntax() + "NPLRATE_FMLR_CODE, IS_HIRE_TRMT_PRORATE=" + GetParamSyntax() + "IS_HIRE_TRMT_PRORATE, HIRE_TERMINATE_PRORATE=" + GetParamSyntax() + "HIRE_TERMINATE_PRORATE, HIRE_TRMT_FLATDAY=" + GetParamSyntax() + "HIRE_TRMT_FLATDAY, SUBJECT_NPL=" + GetParamSyntax() + "SUBJECT_NPL, USE_COUNTRY=" + GetParamSyntax() + "USE_COUNTRY, RESTDAY_OT=" + GetParamSyntax() + "RESTDAY_OT, RESTDAY_FUND=" + GetParamSyntax() + "RESTDAY_FUND, RESTDAY_TAX=" + GetParamSyntax() + "RESTDAY_TAX, RESTDAY_NPL=" + GetParamSyntax() + "RESTDAY_NPL, DEDUCT_MID_CPF=" + GetParamSyntax() + "DEDUCT_MID_CPF, DEDUCT_MID_LEVY=" + GetParamSyntax() + "DEDUCT_MID_LEVY, G_DATEFORMAT=" + GetParamSyntax() + "G_DATEFORMAT, OT_NSP=" + GetParamSyntax() + "OT_NSP, SHF_NSP=" + GetParamSyntax() + "SHF_NSP, NSP_FORMULA=" + GetParamSyntax() + "NSP_FORMULA, PAY_MESSAGE1=" + GetParamSyntax() + "PAY_MESSAGE1, PAY_MESSAGE2=" + GetParamSyntax() + "PAY_MESSAGE2, ON_NPL=" + GetParamSyntax() + "ON_NPL, ON_ABSENT=" + GetParamSyntax() + "ON_ABSENT, ON_NPLHOUR=" + GetParamSyntax() + "ON_NPLHOUR, ON_OT=" + GetParamSyntax() + "ON_OT, ON_SHF=" + GetParamSyntax() + "ON_SHF, ON_RESTDAY=" + GetParamSyntax() + "ON_RESTDAY, AUDIT=" + GetParamSyntax() + "AUDIT, PAYSLIP_GAP=" + GetParamSyntax() + "PAYSLIP_GAP, LINK_LEAVE=" + GetParamSyntax() + "LINK_LEAVE, PAYSLIP_SORT=" + GetParamSyntax() + "PAYSLIP_SORT, PAYSLIP_MSG=" + GetParamSyntax() + "PAYSLIP_MSG, PAYSLIP_ANLV_FLAG=" + GetParamSyntax() + "PAYSLIP_ANLV_FLAG, PAYSLIP_SKLV_FLAG=" + GetParamSyntax() + "PAYSLIP_SKLV_FLAG, PAYSLIP_LAST_LINE=" + GetParamSyntax() + "PAYSLIP_LAST_LINE, PAYSLIP_PRN_YTD=" + GetParamSyntax() + "PAYSLIP_PRN_YTD, PAYSLIP_PRN_BNKCODE=" + GetParamSyntax() + "PAYSLIP_PRN_BNKCODE, PAYSLIP_PRN_OTRATE=" + GetParamSyntax() + "PAYSLIP_PRN_OTRATE, PAYSLIP_CTRL_SIZE=" + GetParamSyntax() + "PAYSLIP_CTRL_SIZE, PRORATE_ALLW_FMLR=" + GetParamSyntax() + "PRORATE_ALLW_FMLR, PRORATE_ALLW_DAY=" + GetParamSyntax() + "PRORATE_ALLW_DAY, CPFLATEINTEREST=" + GetParamSyntax() + "CPFLATEINTEREST, FWLLATEINTEREST=" + GetParamSyntax() + "FWLLATEINTEREST, CPFLN_ADVICECODE=" + GetParamSyntax() + "CPFLN_ADVICECODE, MN_MAIL_BOXID=" + GetParamSyntax() + "MN_MAIL_BOXID, MN_DOC_ID=" + GetParamSyntax() + "MN_DOC_ID, MN_VIA_NJE=" + GetParamSyntax() + "MN_VIA_NJE, MN_SERIAL_ID=" + GetParamSyntax() + "MN_SERIAL_ID, LOCKPERIOD=" + GetParamSyntax() + "LOCKPERIOD, LOCK=" + GetParamSyntax() + "LOCK, CPFPERIOD=" + GetParamSyntax() + "CPFPERIOD, CPFTABLE=" + GetParamSyntax() + "CPFTABLE, AUTO_ALLW=" + GetParamSyntax() + "AUTO_ALLW, SATURDAY_FULL=" + GetParamSyntax() + "SATURDAY_FULL, ISINCPREFIXS=" + GetParamSyntax() + "ISINCPREFIXS, AUTO_CONFIRMATION=" + GetParamSyntax() + "AUTO_CONFIRMATION, PRORATE_MEDICAL=" + GetParamSyntax() + "PRORATE_MEDICAL, IS_FIX_GRP=" + GetParamSyntax() + "IS_FIX_GRP, IS_FIX_NPL=" + GetParamSyntax() + "IS_FIX_NPL, ANNUALCODE=" + GetParamSyntax() + "ANNUALCODE, MVC=" + GetParamSyntax() + "MVC, NVCCAP=" + GetParamSyntax() + "NVCCAP, NVCROUND=" + GetParamSyntax() + "NVCROUND, REST_GRP=" + GetParamSyntax() + "REST_GRP, OTH_ACCT_NO2=" + GetParamSyntax() + "OTH_ACCT_NO2, MSOMAX=" + GetParamSyntax() + "MSOMAX, MSOADDMAX=" + GetParamSyntax() + "MSOADDMAX, CHRIS_F1=" + GetParamSyntax() + "CHRIS_F1, CHRIS_F2=" + GetParamSyntax() + "CHRIS_F2, CFUND_NO_VOL=" + GetParamSyntax() + "CFUND_NO_VOL, ADDFUND=" + GetParamSyntax() + "ADDFUND, DEF_MVCP=" + GetParamSyntax() + "DEF_MVCP, LINK_CLAIM=" + GetParamSyntax() + "LINK_CLAIM, OT_HRS_CEILING=" + GetParamSyntax() + "OT_HRS_CEILING, REST_NSP=" + GetParamSyntax() + "REST_NSP, CODE1=" + GetParamSyntax() + "CODE1, CODE2=" + GetParamSyntax() + "CODE2, CODE3=" + GetParamSyntax() + "CODE3, CODE4=" + GetParamSyntax() + "CODE4, CODE5=" + GetParamSyntax() + "CODE5, CODE6=" + GetParamSyntax() + "CODE6, CODE7=" + GetParamSyntax() + "CODE7, CODE8=" + GetParamSyntax() + "CODE8, CODE9=" + GetParamSyntax() + "CODE9, CODE10=" + GetParamSyntax() + "CODE10, CODE11=" + GetParamSyntax() + "CODE11, CODE12=" + GetParamSyntax() + "CODE12, CODE13=" + GetParamSyntax() + "CODE13, CODE14=" + GetParamSyntax() + "CODE14, CODE15=" + GetParamSyntax() + "CODE15, CODE16=" + GetParamSyntax() + "CODE16, CODE17=" + GetParamSyntax() + "CODE17, CODE18=" + GetParamSyntax() + "CODE18, CODE19=" + GetParamSyntax() + "CODE19, CODE20=" + GetParamSyntax() + "CODE20 , AUTO_BAOT=" + GetParamSyntax() + "AUTO_BAOT WHERE PROFILECODE=" + GetParamSyntax() + "PROFILECODE;";
            return updateCMD;
        }

        /// <summary>
        /// Deletes every row with the PROFILECODE each deleted row was loaded with.
        /// </summary>
        protected IDbCommand CreateDeleteCommand(Dictionary<string, object> param)
        {
            IDbCommand deleteCMD = CreateParameters(param);
            deleteCMD.CommandType = CommandType.Text;
            deleteCMD.CommandText = "DELETE FROM PAYPARA1 WHERE PROFILECODE=" + GetParamSyntax() + "PROFILECODE;";
            // Original is the only version a Deleted row keeps, which is why that version is
            // requested; the call needs dataSet.Tables[0] to exist and runs after the command has
            // been created from param.
            BindToColumns(deleteCMD, dataSet.Tables[0], DataRowVersion.Original);
            return deleteCMD;
        }

        /// <summary>
        /// Key column used by LoadByKey, LoadByKeyProfile and the WHERE clauses of the UPDATE and
        /// DELETE statements.
        /// </summary>
        public virtual string PROFILECODE
        {
            get
            {
                try
                {
                    // The cast throws on DBNull, on a deleted row and, through currentRow, when
                    // there is no row; the catch turns every case into "", so an empty result
                    // cannot tell a blank code from a missing row.
                    return (string)currentRow["PROFILECODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                // The row is written before param: if the row rejects the value, for example
                // because currentRow is null, the exception leaves param unchanged. On a loaded
                // Unchanged row the write marks it Modified, which is what makes Save build an
                // UPDATE.
                currentRow["PROFILECODE"] = value;
                param[GetParamSyntax() + "PROFILECODE"] = value;
            }
        }

        /// <summary>
        /// Numeric column listed in both INSERT and UPDATE; InitializeParam resets its entry to 0.
        /// </summary>
        public virtual double DAYS_WORK_PERWEEK
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["DAYS_WORK_PERWEEK"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["DAYS_WORK_PERWEEK"] = value;
                param[GetParamSyntax() + "DAYS_WORK_PERWEEK"] = value;
            }
        }

        public virtual double HRS_WRK_PERYR
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["HRS_WRK_PERYR"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["HRS_WRK_PERYR"] = value;
                param[GetParamSyntax() + "HRS_WRK_PERYR"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE; "" is both its read fallback and the value
        /// InitializeParam puts in param.
        /// </summary>
        public virtual string FLAG_SHIFT
        {
            get
            {
                try
                {
                    return (string)currentRow["FLAG_SHIFT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["FLAG_SHIFT"] = value;
                param[GetParamSyntax() + "FLAG_SHIFT"] = value;
            }
        }

        /// <summary>
        /// Text column in both Save statements; a DBNull or missing row reads as "" and its entry
        /// resets to "".
        /// </summary>
        public virtual string FLAG_OT
        {
            get
            {
                try
                {
                    return (string)currentRow["FLAG_OT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["FLAG_OT"] = value;
                param[GetParamSyntax() + "FLAG_OT"] = value;
            }
        }

        /// <summary>
        /// Stored and read as text with "" as fallback; part of the INSERT and UPDATE column lists.
        /// </summary>
        public virtual string OEA_IRA
        {
            get
            {
                try
                {
                    return (string)currentRow["OEA_IRA"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["OEA_IRA"] = value;
                param[GetParamSyntax() + "OEA_IRA"] = value;
            }
        }

        public virtual double FUND_EMPTY_PERCENT
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["FUND_EMPTY_PERCENT"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["FUND_EMPTY_PERCENT"] = value;
                param[GetParamSyntax() + "FUND_EMPTY_PERCENT"] = value;
            }
        }

        /// <summary>
        /// Text column despite the ceiling name, so it is compared or parsed by callers, not here;
        /// resets to "" and is written by both statements.
        /// </summary>
        public virtual string OT_CEILING_BASIC
        {
            get
            {
                try
                {
                    return (string)currentRow["OT_CEILING_BASIC"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["OT_CEILING_BASIC"] = value;
                param[GetParamSyntax() + "OT_CEILING_BASIC"] = value;
            }
        }

        /// <summary>
        /// Text column like OT_CEILING_BASIC, written by INSERT and UPDATE, fallback and default
        /// "".
        /// </summary>
        public virtual string OT_CEILING_ALLW
        {
            get
            {
                try
                {
                    return (string)currentRow["OT_CEILING_ALLW"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["OT_CEILING_ALLW"] = value;
                param[GetParamSyntax() + "OT_CEILING_ALLW"] = value;
            }
        }

        public virtual double OT_CEILING_MAX
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["OT_CEILING_MAX"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["OT_CEILING_MAX"] = value;
                param[GetParamSyntax() + "OT_CEILING_MAX"] = value;
            }
        }

        /// <summary>
        /// Read as double with 0 on DBNull; the setter stores it without comparing it to
        /// OT_CEILING_MAX. Reset to 0 in param after each Save.
        /// </summary>
        public virtual double OT_CEILING_MIN
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["OT_CEILING_MIN"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["OT_CEILING_MIN"] = value;
                param[GetParamSyntax() + "OT_CEILING_MIN"] = value;
            }
        }

        /// <summary>
        /// Text column in both statements; "" when unset or DBNull.
        /// </summary>
        public virtual string OT_ROUND
        {
            get
            {
                try
                {
                    return (string)currentRow["OT_ROUND"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["OT_ROUND"] = value;
                param[GetParamSyntax() + "OT_ROUND"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE; its param entry resets to "".
        /// </summary>
        public virtual string PREV_MTH_OT
        {
            get
            {
                try
                {
                    return (string)currentRow["PREV_MTH_OT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PREV_MTH_OT"] = value;
                param[GetParamSyntax() + "PREV_MTH_OT"] = value;
            }
        }

        /// <summary>
        /// Text column with "" fallback, included in both Save statements.
        /// </summary>
        public virtual string COMBINE_VOL_FUND
        {
            get
            {
                try
                {
                    return (string)currentRow["COMBINE_VOL_FUND"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["COMBINE_VOL_FUND"] = value;
                param[GetParamSyntax() + "COMBINE_VOL_FUND"] = value;
            }
        }

        /// <summary>
        /// Held as text, not as a bool, so callers compare the stored string; default and fallback
        /// "".
        /// </summary>
        public virtual string IS_DAY_MTH
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_DAY_MTH"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_DAY_MTH"] = value;
                param[GetParamSyntax() + "IS_DAY_MTH"] = value;
            }
        }

        /// <summary>
        /// Part of both Save statements; its param entry resets to 0.
        /// </summary>
        public virtual int CURR_YEAR
        {
            get
            {
                try
                {
                    // The (int) unboxing only succeeds for a boxed Int32: a value of 5 handed back
                    // as Int16 or decimal throws inside the try and the property reports 0.
                    return (int)currentRow["CURR_YEAR"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["CURR_YEAR"] = value;
                param[GetParamSyntax() + "CURR_YEAR"] = value;
            }
        }

        /// <summary>
        /// Written by INSERT and UPDATE. A DBNull value, a missing row or a non-DateTime value all
        /// read as the fixed fallback date, the same value InitializeParam stores, so that date
        /// cannot be told apart from a stored one.
        /// </summary>
        public virtual DateTime FROM_DATE
        {
            get
            {
                try
                {
                    // The unboxing cast requires a boxed DateTime; a date returned as text would
                    // fall into the catch.
                    return (DateTime)currentRow["FROM_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }

            set
            {
                currentRow["FROM_DATE"] = value;
                param[GetParamSyntax() + "FROM_DATE"] = value;
            }
        }

        /// <summary>
        /// Same handling as FROM_DATE; nothing here checks that TO_DATE falls after FROM_DATE.
        /// </summary>
        public virtual DateTime TO_DATE
        {
            get
            {
                try
                {
                    return (DateTime)currentRow["TO_DATE"];
                }
                catch
                {
                    return DateTime.Parse("01/01/1900");
                }
            }

            set
            {
                currentRow["TO_DATE"] = value;
                param[GetParamSyntax() + "TO_DATE"] = value;
            }
        }

        /// <summary>
        /// Read by unboxing to int, so only a boxed Int32 comes back as stored; any other type or
        /// DBNull gives 0.
        /// </summary>
        public virtual int RETIRE_AGE
        {
            get
            {
                try
                {
                    return (int)currentRow["RETIRE_AGE"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["RETIRE_AGE"] = value;
                param[GetParamSyntax() + "RETIRE_AGE"] = value;
            }
        }

        public virtual double PROBATION_PRD
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["PROBATION_PRD"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["PROBATION_PRD"] = value;
                param[GetParamSyntax() + "PROBATION_PRD"] = value;
            }
        }

        /// <summary>
        /// Text column in both Save statements with "" as fallback and default.
        /// </summary>
        public virtual string LOCAL_CURR_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["LOCAL_CURR_CODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["LOCAL_CURR_CODE"] = value;
                param[GetParamSyntax() + "LOCAL_CURR_CODE"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE; resets to "" in param after a Save.
        /// </summary>
        public virtual string BONUS_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["BONUS_CODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["BONUS_CODE"] = value;
                param[GetParamSyntax() + "BONUS_CODE"] = value;
            }
        }

        /// <summary>
        /// Text column listed in both statements; "" when DBNull or no row.
        /// </summary>
        public virtual string CP38_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["CP38_CODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CP38_CODE"] = value;
                param[GetParamSyntax() + "CP38_CODE"] = value;
            }
        }

        /// <summary>
        /// Unboxed to int, so a stored 2 returned as Int16 reads as 0; written by INSERT and
        /// UPDATE, default 0.
        /// </summary>
        public virtual int TAX_OPTION
        {
            get
            {
                try
                {
                    return (int)currentRow["TAX_OPTION"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["TAX_OPTION"] = value;
                param[GetParamSyntax() + "TAX_OPTION"] = value;
            }
        }

        /// <summary>
        /// The (decimal) unboxing succeeds only when the provider returns a boxed decimal; a double
        /// 1.5 from the reader would fall into the catch and read as 0.
        /// </summary>
        public virtual decimal NO_MTH_SALARY
        {
            get
            {
                try
                {
                    return (decimal)currentRow["NO_MTH_SALARY"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["NO_MTH_SALARY"] = value;
                param[GetParamSyntax() + "NO_MTH_SALARY"] = value;
            }
        }

        public virtual double PREMIUM
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["PREMIUM"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["PREMIUM"] = value;
                param[GetParamSyntax() + "PREMIUM"] = value;
            }
        }

        /// <summary>
        /// Text flag with "" as fallback and default, listed in INSERT and UPDATE.
        /// </summary>
        public virtual string IS_PREMIUM_GRP
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_PREMIUM_GRP"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_PREMIUM_GRP"] = value;
                param[GetParamSyntax() + "IS_PREMIUM_GRP"] = value;
            }
        }

        /// <summary>
        /// Unboxed to int, so only an Int32 value reads back as stored; default 0.
        /// </summary>
        public virtual int SHF_AVG_MTH
        {
            get
            {
                try
                {
                    return (int)currentRow["SHF_AVG_MTH"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["SHF_AVG_MTH"] = value;
                param[GetParamSyntax() + "SHF_AVG_MTH"] = value;
            }
        }

        /// <summary>
        /// Text column in both statements, read as "" when empty.
        /// </summary>
        public virtual string DAYRATE_FMLR_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["DAYRATE_FMLR_CODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["DAYRATE_FMLR_CODE"] = value;
                param[GetParamSyntax() + "DAYRATE_FMLR_CODE"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE; its param entry resets to "".
        /// </summary>
        public virtual string OTRATE_FMLR_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["OTRATE_FMLR_CODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["OTRATE_FMLR_CODE"] = value;
                param[GetParamSyntax() + "OTRATE_FMLR_CODE"] = value;
            }
        }

        /// <summary>
        /// Text column with "" fallback, part of both Save statements.
        /// </summary>
        public virtual string NPLRATE_FMLR_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["NPLRATE_FMLR_CODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["NPLRATE_FMLR_CODE"] = value;
                param[GetParamSyntax() + "NPLRATE_FMLR_CODE"] = value;
            }
        }

        /// <summary>
        /// Text flag, not a bool; default and fallback "".
        /// </summary>
        public virtual string IS_HIRE_TRMT_PRORATE
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_HIRE_TRMT_PRORATE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_HIRE_TRMT_PRORATE"] = value;
                param[GetParamSyntax() + "IS_HIRE_TRMT_PRORATE"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE with "" as fallback.
        /// </summary>
        public virtual string HIRE_TERMINATE_PRORATE
        {
            get
            {
                try
                {
                    return (string)currentRow["HIRE_TERMINATE_PRORATE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["HIRE_TERMINATE_PRORATE"] = value;
                param[GetParamSyntax() + "HIRE_TERMINATE_PRORATE"] = value;
            }
        }

        /// <summary>
        /// Unboxed to int with 0 for DBNull or any non-Int32 value; param default 0.
        /// </summary>
        public virtual int HIRE_TRMT_FLATDAY
        {
            get
            {
                try
                {
                    return (int)currentRow["HIRE_TRMT_FLATDAY"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["HIRE_TRMT_FLATDAY"] = value;
                param[GetParamSyntax() + "HIRE_TRMT_FLATDAY"] = value;
            }
        }

        /// <summary>
        /// Text column in both statements; "" when unset.
        /// </summary>
        public virtual string SUBJECT_NPL
        {
            get
            {
                try
                {
                    return (string)currentRow["SUBJECT_NPL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["SUBJECT_NPL"] = value;
                param[GetParamSyntax() + "SUBJECT_NPL"] = value;
            }
        }

        /// <summary>
        /// Text column with "" fallback and default, listed in INSERT and UPDATE.
        /// </summary>
        public virtual string USE_COUNTRY
        {
            get
            {
                try
                {
                    return (string)currentRow["USE_COUNTRY"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["USE_COUNTRY"] = value;
                param[GetParamSyntax() + "USE_COUNTRY"] = value;
            }
        }

        /// <summary>
        /// Text column written by both statements; reset to "" after a Save.
        /// </summary>
        public virtual string RESTDAY_OT
        {
            get
            {
                try
                {
                    return (string)currentRow["RESTDAY_OT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["RESTDAY_OT"] = value;
                param[GetParamSyntax() + "RESTDAY_OT"] = value;
            }
        }

        /// <summary>
        /// Text column with "" as fallback, part of INSERT and UPDATE.
        /// </summary>
        public virtual string RESTDAY_FUND
        {
            get
            {
                try
                {
                    return (string)currentRow["RESTDAY_FUND"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["RESTDAY_FUND"] = value;
                param[GetParamSyntax() + "RESTDAY_FUND"] = value;
            }
        }

        /// <summary>
        /// Integer column among text neighbours, read by unboxing to int, so only an Int32 reads
        /// back as stored; default 0.
        /// </summary>
        public virtual int RESTDAY_TAX
        {
            get
            {
                try
                {
                    return (int)currentRow["RESTDAY_TAX"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["RESTDAY_TAX"] = value;
                param[GetParamSyntax() + "RESTDAY_TAX"] = value;
            }
        }

        /// <summary>
        /// Text column in both statements with "" fallback.
        /// </summary>
        public virtual string RESTDAY_NPL
        {
            get
            {
                try
                {
                    return (string)currentRow["RESTDAY_NPL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["RESTDAY_NPL"] = value;
                param[GetParamSyntax() + "RESTDAY_NPL"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE; "" when DBNull.
        /// </summary>
        public virtual string DEDUCT_MID_CPF
        {
            get
            {
                try
                {
                    return (string)currentRow["DEDUCT_MID_CPF"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["DEDUCT_MID_CPF"] = value;
                param[GetParamSyntax() + "DEDUCT_MID_CPF"] = value;
            }
        }

        /// <summary>
        /// Text column listed in both Save statements; default "".
        /// </summary>
        public virtual string DEDUCT_MID_LEVY
        {
            get
            {
                try
                {
                    return (string)currentRow["DEDUCT_MID_LEVY"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["DEDUCT_MID_LEVY"] = value;
                param[GetParamSyntax() + "DEDUCT_MID_LEVY"] = value;
            }
        }

        /// <summary>
        /// Stored as plain text; nothing here parses or validates the format string it holds.
        /// </summary>
        public virtual string G_DATEFORMAT
        {
            get
            {
                try
                {
                    return (string)currentRow["G_DATEFORMAT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["G_DATEFORMAT"] = value;
                param[GetParamSyntax() + "G_DATEFORMAT"] = value;
            }
        }

        /// <summary>
        /// Text column in INSERT and UPDATE with "" as fallback.
        /// </summary>
        public virtual string OT_NSP
        {
            get
            {
                try
                {
                    return (string)currentRow["OT_NSP"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["OT_NSP"] = value;
                param[GetParamSyntax() + "OT_NSP"] = value;
            }
        }

        /// <summary>
        /// Text column written by both statements; resets to "".
        /// </summary>
        public virtual string SHF_NSP
        {
            get
            {
                try
                {
                    return (string)currentRow["SHF_NSP"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["SHF_NSP"] = value;
                param[GetParamSyntax() + "SHF_NSP"] = value;
            }
        }

        /// <summary>
        /// Unboxed to short, so a value returned as Int32 or decimal reads as 0; the setter takes a
        /// short and param resets to 0.
        /// </summary>
        public virtual short NSP_FORMULA
        {
            get
            {
                try
                {
                    return (short)currentRow["NSP_FORMULA"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["NSP_FORMULA"] = value;
                param[GetParamSyntax() + "NSP_FORMULA"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE; any length limit is left to the database.
        /// </summary>
        public virtual string PAY_MESSAGE1
        {
            get
            {
                try
                {
                    return (string)currentRow["PAY_MESSAGE1"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PAY_MESSAGE1"] = value;
                param[GetParamSyntax() + "PAY_MESSAGE1"] = value;
            }
        }

        /// <summary>
        /// Text column like PAY_MESSAGE1, in both statements with "" as fallback.
        /// </summary>
        public virtual string PAY_MESSAGE2
        {
            get
            {
                try
                {
                    return (string)currentRow["PAY_MESSAGE2"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PAY_MESSAGE2"] = value;
                param[GetParamSyntax() + "PAY_MESSAGE2"] = value;
            }
        }

        /// <summary>
        /// Text column in both Save statements; "" when unset.
        /// </summary>
        public virtual string ON_NPL
        {
            get
            {
                try
                {
                    return (string)currentRow["ON_NPL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ON_NPL"] = value;
                param[GetParamSyntax() + "ON_NPL"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE with "" default.
        /// </summary>
        public virtual string ON_ABSENT
        {
            get
            {
                try
                {
                    return (string)currentRow["ON_ABSENT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ON_ABSENT"] = value;
                param[GetParamSyntax() + "ON_ABSENT"] = value;
            }
        }

        /// <summary>
        /// Text column listed in both statements, read as "" on DBNull.
        /// </summary>
        public virtual string ON_NPLHOUR
        {
            get
            {
                try
                {
                    return (string)currentRow["ON_NPLHOUR"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ON_NPLHOUR"] = value;
                param[GetParamSyntax() + "ON_NPLHOUR"] = value;
            }
        }

        /// <summary>
        /// Text column with "" fallback and default, part of INSERT and UPDATE.
        /// </summary>
        public virtual string ON_OT
        {
            get
            {
                try
                {
                    return (string)currentRow["ON_OT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ON_OT"] = value;
                param[GetParamSyntax() + "ON_OT"] = value;
            }
        }

        /// <summary>
        /// Text column written by both statements.
        /// </summary>
        public virtual string ON_SHF
        {
            get
            {
                try
                {
                    return (string)currentRow["ON_SHF"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ON_SHF"] = value;
                param[GetParamSyntax() + "ON_SHF"] = value;
            }
        }

        /// <summary>
        /// Text column in INSERT and UPDATE; resets to "".
        /// </summary>
        public virtual string ON_RESTDAY
        {
            get
            {
                try
                {
                    return (string)currentRow["ON_RESTDAY"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ON_RESTDAY"] = value;
                param[GetParamSyntax() + "ON_RESTDAY"] = value;
            }
        }

        /// <summary>
        /// Text column written by both Save statements with "" as fallback.
        /// </summary>
        public virtual string AUDIT
        {
            get
            {
                try
                {
                    return (string)currentRow["AUDIT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["AUDIT"] = value;
                param[GetParamSyntax() + "AUDIT"] = value;
            }
        }

        /// <summary>
        /// Unboxed to short with 0 on DBNull or any other numeric type; written by INSERT and
        /// UPDATE.
        /// </summary>
        public virtual short PAYSLIP_GAP
        {
            get
            {
                try
                {
                    return (short)currentRow["PAYSLIP_GAP"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["PAYSLIP_GAP"] = value;
                param[GetParamSyntax() + "PAYSLIP_GAP"] = value;
            }
        }

        /// <summary>
        /// Text column in both statements; default "".
        /// </summary>
        public virtual string LINK_LEAVE
        {
            get
            {
                try
                {
                    return (string)currentRow["LINK_LEAVE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["LINK_LEAVE"] = value;
                param[GetParamSyntax() + "LINK_LEAVE"] = value;
            }
        }

        /// <summary>
        /// Unboxed to short, so a value returned as Int32 reads as 0; part of INSERT and UPDATE.
        /// </summary>
        public virtual short PAYSLIP_SORT
        {
            get
            {
                try
                {
                    return (short)currentRow["PAYSLIP_SORT"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["PAYSLIP_SORT"] = value;
                param[GetParamSyntax() + "PAYSLIP_SORT"] = value;
            }
        }

        /// <summary>
        /// Held as a short, not as text; read by unboxing, with 0 as fallback and default.
        /// </summary>
        public virtual short PAYSLIP_MSG
        {
            get
            {
                try
                {
                    return (short)currentRow["PAYSLIP_MSG"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["PAYSLIP_MSG"] = value;
                param[GetParamSyntax() + "PAYSLIP_MSG"] = value;
            }
        }

        /// <summary>
        /// Text flag written by both statements with "" as fallback.
        /// </summary>
        public virtual string PAYSLIP_ANLV_FLAG
        {
            get
            {
                try
                {
                    return (string)currentRow["PAYSLIP_ANLV_FLAG"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PAYSLIP_ANLV_FLAG"] = value;
                param[GetParamSyntax() + "PAYSLIP_ANLV_FLAG"] = value;
            }
        }

        /// <summary>
        /// Text flag like PAYSLIP_ANLV_FLAG, in INSERT and UPDATE.
        /// </summary>
        public virtual string PAYSLIP_SKLV_FLAG
        {
            get
            {
                try
                {
                    return (string)currentRow["PAYSLIP_SKLV_FLAG"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PAYSLIP_SKLV_FLAG"] = value;
                param[GetParamSyntax() + "PAYSLIP_SKLV_FLAG"] = value;
            }
        }

        /// <summary>
        /// Text column written by both Save statements; resets to "".
        /// </summary>
        public virtual string PAYSLIP_LAST_LINE
        {
            get
            {
                try
                {
                    return (string)currentRow["PAYSLIP_LAST_LINE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PAYSLIP_LAST_LINE"] = value;
                param[GetParamSyntax() + "PAYSLIP_LAST_LINE"] = value;
            }
        }

        /// <summary>
        /// Text column in INSERT and UPDATE with "" fallback.
        /// </summary>
        public virtual string PAYSLIP_PRN_YTD
        {
            get
            {
                try
                {
                    return (string)currentRow["PAYSLIP_PRN_YTD"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PAYSLIP_PRN_YTD"] = value;
                param[GetParamSyntax() + "PAYSLIP_PRN_YTD"] = value;
            }
        }

        /// <summary>
        /// Text column listed in both statements; default "".
        /// </summary>
        public virtual string PAYSLIP_PRN_BNKCODE
        {
            get
            {
                try
                {
                    return (string)currentRow["PAYSLIP_PRN_BNKCODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PAYSLIP_PRN_BNKCODE"] = value;
                param[GetParamSyntax() + "PAYSLIP_PRN_BNKCODE"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE.
        /// </summary>
        public virtual string PAYSLIP_PRN_OTRATE
        {
            get
            {
                try
                {
                    return (string)currentRow["PAYSLIP_PRN_OTRATE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PAYSLIP_PRN_OTRATE"] = value;
                param[GetParamSyntax() + "PAYSLIP_PRN_OTRATE"] = value;
            }
        }

        /// <summary>
        /// Unboxed to int, so only an Int32 reads back as stored; param default 0.
        /// </summary>
        public virtual int PAYSLIP_CTRL_SIZE
        {
            get
            {
                try
                {
                    return (int)currentRow["PAYSLIP_CTRL_SIZE"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["PAYSLIP_CTRL_SIZE"] = value;
                param[GetParamSyntax() + "PAYSLIP_CTRL_SIZE"] = value;
            }
        }

        /// <summary>
        /// Text column in both statements with "" as fallback.
        /// </summary>
        public virtual string PRORATE_ALLW_FMLR
        {
            get
            {
                try
                {
                    return (string)currentRow["PRORATE_ALLW_FMLR"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PRORATE_ALLW_FMLR"] = value;
                param[GetParamSyntax() + "PRORATE_ALLW_FMLR"] = value;
            }
        }

        /// <summary>
        /// Unboxed to short with 0 on failure; written by INSERT and UPDATE.
        /// </summary>
        public virtual short PRORATE_ALLW_DAY
        {
            get
            {
                try
                {
                    return (short)currentRow["PRORATE_ALLW_DAY"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["PRORATE_ALLW_DAY"] = value;
                param[GetParamSyntax() + "PRORATE_ALLW_DAY"] = value;
            }
        }

        public virtual double CPFLATEINTEREST
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["CPFLATEINTEREST"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["CPFLATEINTEREST"] = value;
                param[GetParamSyntax() + "CPFLATEINTEREST"] = value;
            }
        }

        /// <summary>
        /// Numeric column handled like CPFLATEINTEREST, written by both statements.
        /// </summary>
        public virtual double FWLLATEINTEREST
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["FWLLATEINTEREST"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["FWLLATEINTEREST"] = value;
                param[GetParamSyntax() + "FWLLATEINTEREST"] = value;
            }
        }

        /// <summary>
        /// Text column in INSERT and UPDATE; "" when DBNull.
        /// </summary>
        public virtual string CPFLN_ADVICECODE
        {
            get
            {
                try
                {
                    return (string)currentRow["CPFLN_ADVICECODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CPFLN_ADVICECODE"] = value;
                param[GetParamSyntax() + "CPFLN_ADVICECODE"] = value;
            }
        }

        /// <summary>
        /// Text column written by both statements with "" default.
        /// </summary>
        public virtual string MN_MAIL_BOXID
        {
            get
            {
                try
                {
                    return (string)currentRow["MN_MAIL_BOXID"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["MN_MAIL_BOXID"] = value;
                param[GetParamSyntax() + "MN_MAIL_BOXID"] = value;
            }
        }

        /// <summary>
        /// Text column in both Save statements.
        /// </summary>
        public virtual string MN_DOC_ID
        {
            get
            {
                try
                {
                    return (string)currentRow["MN_DOC_ID"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["MN_DOC_ID"] = value;
                param[GetParamSyntax() + "MN_DOC_ID"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE; resets to "".
        /// </summary>
        public virtual string MN_VIA_NJE
        {
            get
            {
                try
                {
                    return (string)currentRow["MN_VIA_NJE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["MN_VIA_NJE"] = value;
                param[GetParamSyntax() + "MN_VIA_NJE"] = value;
            }
        }

        /// <summary>
        /// Unboxed to int; nothing here generates or increments it, the setter stores whatever
        /// number it is given.
        /// </summary>
        public virtual int MN_SERIAL_ID
        {
            get
            {
                try
                {
                    return (int)currentRow["MN_SERIAL_ID"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["MN_SERIAL_ID"] = value;
                param[GetParamSyntax() + "MN_SERIAL_ID"] = value;
            }
        }

        /// <summary>
        /// Text column in both statements with "" fallback.
        /// </summary>
        public virtual string LOCKPERIOD
        {
            get
            {
                try
                {
                    return (string)currentRow["LOCKPERIOD"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["LOCKPERIOD"] = value;
                param[GetParamSyntax() + "LOCKPERIOD"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE; this class stores the value but does not act
        /// on it.
        /// </summary>
        public virtual string LOCK
        {
            get
            {
                try
                {
                    return (string)currentRow["LOCK"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["LOCK"] = value;
                param[GetParamSyntax() + "LOCK"] = value;
            }
        }

        /// <summary>
        /// Text column in both statements; default "".
        /// </summary>
        public virtual string CPFPERIOD
        {
            get
            {
                try
                {
                    return (string)currentRow["CPFPERIOD"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CPFPERIOD"] = value;
                param[GetParamSyntax() + "CPFPERIOD"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE with "" fallback.
        /// </summary>
        public virtual string CPFTABLE
        {
            get
            {
                try
                {
                    return (string)currentRow["CPFTABLE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CPFTABLE"] = value;
                param[GetParamSyntax() + "CPFTABLE"] = value;
            }
        }

        /// <summary>
        /// Text flag in both Save statements.
        /// </summary>
        public virtual string AUTO_ALLW
        {
            get
            {
                try
                {
                    return (string)currentRow["AUTO_ALLW"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["AUTO_ALLW"] = value;
                param[GetParamSyntax() + "AUTO_ALLW"] = value;
            }
        }

        /// <summary>
        /// Text flag written by INSERT and UPDATE; resets to "".
        /// </summary>
        public virtual string SATURDAY_FULL
        {
            get
            {
                try
                {
                    return (string)currentRow["SATURDAY_FULL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["SATURDAY_FULL"] = value;
                param[GetParamSyntax() + "SATURDAY_FULL"] = value;
            }
        }

        /// <summary>
        /// Text column in both statements with "" as fallback.
        /// </summary>
        public virtual string ISINCPREFIXS
        {
            get
            {
                try
                {
                    return (string)currentRow["ISINCPREFIXS"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ISINCPREFIXS"] = value;
                param[GetParamSyntax() + "ISINCPREFIXS"] = value;
            }
        }

        /// <summary>
        /// Text flag written by INSERT and UPDATE.
        /// </summary>
        public virtual string AUTO_CONFIRMATION
        {
            get
            {
                try
                {
                    return (string)currentRow["AUTO_CONFIRMATION"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["AUTO_CONFIRMATION"] = value;
                param[GetParamSyntax() + "AUTO_CONFIRMATION"] = value;
            }
        }

        /// <summary>
        /// Text column in both Save statements; default "".
        /// </summary>
        public virtual string PRORATE_MEDICAL
        {
            get
            {
                try
                {
                    return (string)currentRow["PRORATE_MEDICAL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PRORATE_MEDICAL"] = value;
                param[GetParamSyntax() + "PRORATE_MEDICAL"] = value;
            }
        }

        /// <summary>
        /// Text flag with "" fallback, part of INSERT and UPDATE.
        /// </summary>
        public virtual string IS_FIX_GRP
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_FIX_GRP"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_FIX_GRP"] = value;
                param[GetParamSyntax() + "IS_FIX_GRP"] = value;
            }
        }

        /// <summary>
        /// Text flag written by both statements.
        /// </summary>
        public virtual string IS_FIX_NPL
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_FIX_NPL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_FIX_NPL"] = value;
                param[GetParamSyntax() + "IS_FIX_NPL"] = value;
            }
        }

        /// <summary>
        /// Text column in INSERT and UPDATE; "" when DBNull.
        /// </summary>
        public virtual string ANNUALCODE
        {
            get
            {
                try
                {
                    return (string)currentRow["ANNUALCODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ANNUALCODE"] = value;
                param[GetParamSyntax() + "ANNUALCODE"] = value;
            }
        }

        /// <summary>
        /// Text column written by both Save statements with "" default.
        /// </summary>
        public virtual string MVC
        {
            get
            {
                try
                {
                    return (string)currentRow["MVC"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["MVC"] = value;
                param[GetParamSyntax() + "MVC"] = value;
            }
        }

        public virtual double NVCCAP
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["NVCCAP"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["NVCCAP"] = value;
                param[GetParamSyntax() + "NVCCAP"] = value;
            }
        }

        public virtual double NVCROUND
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["NVCROUND"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["NVCROUND"] = value;
                param[GetParamSyntax() + "NVCROUND"] = value;
            }
        }

        /// <summary>
        /// Text column in both statements with "" fallback.
        /// </summary>
        public virtual string REST_GRP
        {
            get
            {
                try
                {
                    return (string)currentRow["REST_GRP"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["REST_GRP"] = value;
                param[GetParamSyntax() + "REST_GRP"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE; InitializeParam assigns its entry twice, which
        /// leaves it "".
        /// </summary>
        public virtual string OTH_ACCT_NO2
        {
            get
            {
                try
                {
                    return (string)currentRow["OTH_ACCT_NO2"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["OTH_ACCT_NO2"] = value;
                param[GetParamSyntax() + "OTH_ACCT_NO2"] = value;
            }
        }

        public virtual double MSOMAX
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["MSOMAX"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["MSOMAX"] = value;
                param[GetParamSyntax() + "MSOMAX"] = value;
            }
        }

        /// <summary>
        /// Numeric column handled like MSOMAX, written by both statements.
        /// </summary>
        public virtual double MSOADDMAX
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["MSOADDMAX"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["MSOADDMAX"] = value;
                param[GetParamSyntax() + "MSOADDMAX"] = value;
            }
        }

        public virtual string CHRIS_F1
        {
            get
            {
                try
                {
                    return (string)currentRow["CHRIS_F1"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CHRIS_F1"] = value;
                param[GetParamSyntax() + "CHRIS_F1"] = value;
            }
        }

        public virtual string CHRIS_F2
        {
            get
            {
                try
                {
                    return (string)currentRow["CHRIS_F2"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CHRIS_F2"] = value;
                param[GetParamSyntax() + "CHRIS_F2"] = value;
            }
        }

        /// <summary>
        /// Text column in INSERT and UPDATE with "" fallback.
        /// </summary>
        public virtual string CFUND_NO_VOL
        {
            get
            {
                try
                {
                    return (string)currentRow["CFUND_NO_VOL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CFUND_NO_VOL"] = value;
                param[GetParamSyntax() + "CFUND_NO_VOL"] = value;
            }
        }

        /// <summary>
        /// Text column written by both Save statements; default "".
        /// </summary>
        public virtual string ADDFUND
        {
            get
            {
                try
                {
                    return (string)currentRow["ADDFUND"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ADDFUND"] = value;
                param[GetParamSyntax() + "ADDFUND"] = value;
            }
        }

        public virtual double DEF_MVCP
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["DEF_MVCP"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["DEF_MVCP"] = value;
                param[GetParamSyntax() + "DEF_MVCP"] = value;
            }
        }

        /// <summary>
        /// Text column in both statements; resets to "".
        /// </summary>
        public virtual string LINK_CLAIM
        {
            get
            {
                try
                {
                    return (string)currentRow["LINK_CLAIM"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["LINK_CLAIM"] = value;
                param[GetParamSyntax() + "LINK_CLAIM"] = value;
            }
        }

        /// <summary>
        /// Read as double, so a stored ceiling of 7.5 comes back as 7.5 whatever numeric type the
        /// provider uses; default 0.
        /// </summary>
        public virtual double OT_HRS_CEILING
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["OT_HRS_CEILING"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["OT_HRS_CEILING"] = value;
                param[GetParamSyntax() + "OT_HRS_CEILING"] = value;
            }
        }

        /// <summary>
        /// Text column written by INSERT and UPDATE with "" fallback.
        /// </summary>
        public virtual string REST_NSP
        {
            get
            {
                try
                {
                    return (string)currentRow["REST_NSP"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["REST_NSP"] = value;
                param[GetParamSyntax() + "REST_NSP"] = value;
            }
        }

        /// <summary>
        /// First of the numbered CODE1 to CODE20 text columns; each is its own column, all twenty
        /// are written by INSERT and UPDATE and reset to "" in param.
        /// </summary>
        public virtual string CODE1
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE1"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE1"] = value;
                param[GetParamSyntax() + "CODE1"] = value;
            }
        }

        public virtual string CODE2
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE2"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE2"] = value;
                param[GetParamSyntax() + "CODE2"] = value;
            }
        }

        public virtual string CODE3
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE3"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE3"] = value;
                param[GetParamSyntax() + "CODE3"] = value;
            }
        }

        public virtual string CODE4
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE4"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE4"] = value;
                param[GetParamSyntax() + "CODE4"] = value;
            }
        }

        public virtual string CODE5
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE5"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE5"] = value;
                param[GetParamSyntax() + "CODE5"] = value;
            }
        }

        public virtual string CODE6
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE6"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE6"] = value;
                param[GetParamSyntax() + "CODE6"] = value;
            }
        }

        public virtual string CODE7
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE7"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE7"] = value;
                param[GetParamSyntax() + "CODE7"] = value;
            }
        }

        public virtual string CODE8
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE8"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE8"] = value;
                param[GetParamSyntax() + "CODE8"] = value;
            }
        }

        public virtual string CODE9
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE9"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE9"] = value;
                param[GetParamSyntax() + "CODE9"] = value;
            }
        }

        /// <summary>
        /// Same as the other numbered CODE columns; the numbers are part of the column names, so
        /// there is no indexed access to the set.
        /// </summary>
        public virtual string CODE10
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE10"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE10"] = value;
                param[GetParamSyntax() + "CODE10"] = value;
            }
        }

        public virtual string CODE11
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE11"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE11"] = value;
                param[GetParamSyntax() + "CODE11"] = value;
            }
        }

        public virtual string CODE12
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE12"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE12"] = value;
                param[GetParamSyntax() + "CODE12"] = value;
            }
        }

        public virtual string CODE13
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE13"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE13"] = value;
                param[GetParamSyntax() + "CODE13"] = value;
            }
        }

        public virtual string CODE14
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE14"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE14"] = value;
                param[GetParamSyntax() + "CODE14"] = value;
            }
        }

        public virtual string CODE15
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE15"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE15"] = value;
                param[GetParamSyntax() + "CODE15"] = value;
            }
        }

        public virtual string CODE16
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE16"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE16"] = value;
                param[GetParamSyntax() + "CODE16"] = value;
            }
        }

        public virtual string CODE17
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE17"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE17"] = value;
                param[GetParamSyntax() + "CODE17"] = value;
            }
        }

        public virtual string CODE18
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE18"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE18"] = value;
                param[GetParamSyntax() + "CODE18"] = value;
            }
        }

        public virtual string CODE19
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE19"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE19"] = value;
                param[GetParamSyntax() + "CODE19"] = value;
            }
        }

        /// <summary>
        /// Last column written by both statements before AUTO_BAOT; the UPDATE text has a space
        /// before the comma that follows it, which SQL ignores.
        /// </summary>
        public virtual string CODE20
        {
            get
            {
                try
                {
                    return (string)currentRow["CODE20"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CODE20"] = value;
                param[GetParamSyntax() + "CODE20"] = value;
            }
        }

        /// <summary>
        /// From here on most columns are outside the INSERT and UPDATE lists. Setting this one
        /// still marks a loaded row Modified, so Save runs the UPDATE, which rewrites the listed
        /// columns from param and leaves this one as stored.
        /// </summary>
        public virtual string ENABLE_SC_INJECT
        {
            get
            {
                try
                {
                    return (string)currentRow["ENABLE_SC_INJECT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ENABLE_SC_INJECT"] = value;
                param[GetParamSyntax() + "ENABLE_SC_INJECT"] = value;
            }
        }

        /// <summary>
        /// Text column outside the INSERT and UPDATE column lists; the value reaches the DataRow
        /// and param but neither Save statement names it.
        /// </summary>
        public virtual string IS_MALAYSIA_PAYROLL
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_MALAYSIA_PAYROLL"];
                }
                catch
                {
                    return "";
                }
            }

            // This setter updates both the row and param, like the other properties.
            set
            {
                currentRow["IS_MALAYSIA_PAYROLL"] = value;
                param[GetParamSyntax() + "IS_MALAYSIA_PAYROLL"] = value;
            }
        }

        /// <summary>
        /// Text column outside both Save statements; reads as "" on DBNull.
        /// </summary>
        public virtual string MY_COLUMN_START
        {
            get
            {
                try
                {
                    return (string)currentRow["MY_COLUMN_START"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["MY_COLUMN_START"] = value;
                param[GetParamSyntax() + "MY_COLUMN_START"] = value;
            }
        }

        /// <summary>
        /// Text column not named by INSERT or UPDATE; its param entry resets to "".
        /// </summary>
        public virtual string CEPF_NO
        {
            get
            {
                try
                {
                    return (string)currentRow["CEPF_NO"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CEPF_NO"] = value;
                param[GetParamSyntax() + "CEPF_NO"] = value;
            }
        }

        /// <summary>
        /// Text column outside both statements, with "" fallback.
        /// </summary>
        public virtual string CEPF_NO_VOL
        {
            get
            {
                try
                {
                    return (string)currentRow["CEPF_NO_VOL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CEPF_NO_VOL"] = value;
                param[GetParamSyntax() + "CEPF_NO_VOL"] = value;
            }
        }

        /// <summary>
        /// Text column not in INSERT or UPDATE; setting it still marks a loaded row Modified.
        /// </summary>
        public virtual string CSOCSO_NO
        {
            get
            {
                try
                {
                    return (string)currentRow["CSOCSO_NO"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CSOCSO_NO"] = value;
                param[GetParamSyntax() + "CSOCSO_NO"] = value;
            }
        }

        /// <summary>
        /// Text column outside both Save statements; default "".
        /// </summary>
        public virtual string CINCOME_TAX_NO
        {
            get
            {
                try
                {
                    return (string)currentRow["CINCOME_TAX_NO"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CINCOME_TAX_NO"] = value;
                param[GetParamSyntax() + "CINCOME_TAX_NO"] = value;
            }
        }

        /// <summary>
        /// Text column not named by INSERT or UPDATE.
        /// </summary>
        public virtual string CFORM_E
        {
            get
            {
                try
                {
                    return (string)currentRow["CFORM_E"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CFORM_E"] = value;
                param[GetParamSyntax() + "CFORM_E"] = value;
            }
        }

        /// <summary>
        /// Text column outside both statements, read as "" when DBNull.
        /// </summary>
        public virtual string CASB_NO
        {
            get
            {
                try
                {
                    return (string)currentRow["CASB_NO"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CASB_NO"] = value;
                param[GetParamSyntax() + "CASB_NO"] = value;
            }
        }

        /// <summary>
        /// Text column not in the INSERT or UPDATE lists.
        /// </summary>
        public virtual string CPTPTN_NO
        {
            get
            {
                try
                {
                    return (string)currentRow["CPTPTN_NO"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CPTPTN_NO"] = value;
                param[GetParamSyntax() + "CPTPTN_NO"] = value;
            }
        }

        /// <summary>
        /// Text column outside both Save statements with "" fallback.
        /// </summary>
        public virtual string CZAKAT_NO
        {
            get
            {
                try
                {
                    return (string)currentRow["CZAKAT_NO"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CZAKAT_NO"] = value;
                param[GetParamSyntax() + "CZAKAT_NO"] = value;
            }
        }

        /// <summary>
        /// Text column not named by INSERT or UPDATE; default "".
        /// </summary>
        public virtual string O_COMPANY
        {
            get
            {
                try
                {
                    return (string)currentRow["O_COMPANY"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["O_COMPANY"] = value;
                param[GetParamSyntax() + "O_COMPANY"] = value;
            }
        }

        /// <summary>
        /// Text column outside both statements.
        /// </summary>
        public virtual string PAYSLIP_PRINT_VOL
        {
            get
            {
                try
                {
                    return (string)currentRow["PAYSLIP_PRINT_VOL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PAYSLIP_PRINT_VOL"] = value;
                param[GetParamSyntax() + "PAYSLIP_PRINT_VOL"] = value;
            }
        }

        public virtual double PAYSLIP_TOP_MARGIN
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["PAYSLIP_TOP_MARGIN"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["PAYSLIP_TOP_MARGIN"] = value;
                param[GetParamSyntax() + "PAYSLIP_TOP_MARGIN"] = value;
            }
        }

        /// <summary>
        /// Text column not named by either Save statement; fallback "".
        /// </summary>
        public virtual string SUPPORT_CUS_PAPER
        {
            get
            {
                try
                {
                    return (string)currentRow["SUPPORT_CUS_PAPER"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["SUPPORT_CUS_PAPER"] = value;
                param[GetParamSyntax() + "SUPPORT_CUS_PAPER"] = value;
            }
        }

        public virtual double HRD
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["HRD"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["HRD"] = value;
                param[GetParamSyntax() + "HRD"] = value;
            }
        }

        /// <summary>
        /// Numeric column read like HRD; nothing here compares it with HRD_MAX.
        /// </summary>
        public virtual double HRD_MIN
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["HRD_MIN"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["HRD_MIN"] = value;
                param[GetParamSyntax() + "HRD_MIN"] = value;
            }
        }

        /// <summary>
        /// Numeric column read like HRD; not written by INSERT or UPDATE.
        /// </summary>
        public virtual double HRD_MAX
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["HRD_MAX"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["HRD_MAX"] = value;
                param[GetParamSyntax() + "HRD_MAX"] = value;
            }
        }

        /// <summary>
        /// Text column outside both Save statements with "" fallback.
        /// </summary>
        public virtual string RESTDAY_EPF
        {
            get
            {
                try
                {
                    return (string)currentRow["RESTDAY_EPF"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["RESTDAY_EPF"] = value;
                param[GetParamSyntax() + "RESTDAY_EPF"] = value;
            }
        }

        public virtual double USER_DEFINE_DAY
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["USER_DEFINE_DAY"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["USER_DEFINE_DAY"] = value;
                param[GetParamSyntax() + "USER_DEFINE_DAY"] = value;
            }
        }

        /// <summary>
        /// Reads and writes the column IS_COMP_EOFVOL and the param key of that name; text with ""
        /// fallback, outside both statements.
        /// </summary>
        public virtual string IS_COMP_EPFVOL
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_COMP_EOFVOL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_COMP_EOFVOL"] = value;
                param[GetParamSyntax() + "IS_COMP_EOFVOL"] = value;
            }
        }

        /// <summary>
        /// Text column not named by INSERT or UPDATE; default "".
        /// </summary>
        public virtual string IS_FORMULA_RATE_HOUR_NPL
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_FORMULA_RATE_HOUR_NPL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_FORMULA_RATE_HOUR_NPL"] = value;
                param[GetParamSyntax() + "IS_FORMULA_RATE_HOUR_NPL"] = value;
            }
        }

        /// <summary>
        /// Text flag outside both Save statements.
        /// </summary>
        public virtual string IS_SOCSO
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_SOCSO"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_SOCSO"] = value;
                param[GetParamSyntax() + "IS_SOCSO"] = value;
            }
        }

        /// <summary>
        /// Text flag not in the INSERT or UPDATE lists; "" when DBNull.
        /// </summary>
        public virtual string IS_VOL
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_VOL"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_VOL"] = value;
                param[GetParamSyntax() + "IS_VOL"] = value;
            }
        }

        /// <summary>
        /// Text flag outside both statements.
        /// </summary>
        public virtual string IS_PCB
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_PCB"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_PCB"] = value;
                param[GetParamSyntax() + "IS_PCB"] = value;
            }
        }

        /// <summary>
        /// Text flag not named by either Save statement; default "".
        /// </summary>
        public virtual string IS_HRD
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_HRD"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_HRD"] = value;
                param[GetParamSyntax() + "IS_HRD"] = value;
            }
        }

        /// <summary>
        /// Text column outside INSERT and UPDATE with "" fallback.
        /// </summary>
        public virtual string DEDUCT_MID_EPF
        {
            get
            {
                try
                {
                    return (string)currentRow["DEDUCT_MID_EPF"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["DEDUCT_MID_EPF"] = value;
                param[GetParamSyntax() + "DEDUCT_MID_EPF"] = value;
            }
        }

        /// <summary>
        /// Text column handled like DEDUCT_MID_EPF, not written by Save's statements.
        /// </summary>
        public virtual string DEDUCT_MID_SOCSO
        {
            get
            {
                try
                {
                    return (string)currentRow["DEDUCT_MID_SOCSO"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["DEDUCT_MID_SOCSO"] = value;
                param[GetParamSyntax() + "DEDUCT_MID_SOCSO"] = value;
            }
        }

        /// <summary>
        /// Text column outside both statements; resets to "".
        /// </summary>
        public virtual string DEDUCT_MID_EIS
        {
            get
            {
                try
                {
                    return (string)currentRow["DEDUCT_MID_EIS"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["DEDUCT_MID_EIS"] = value;
                param[GetParamSyntax() + "DEDUCT_MID_EIS"] = value;
            }
        }

        /// <summary>
        /// Text column not named by INSERT or UPDATE.
        /// </summary>
        public virtual string VOL_ROUND_METHOD
        {
            get
            {
                try
                {
                    return (string)currentRow["VOL_ROUND_METHOD"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["VOL_ROUND_METHOD"] = value;
                param[GetParamSyntax() + "VOL_ROUND_METHOD"] = value;
            }
        }

        /// <summary>
        /// Text flag outside both Save statements with "" fallback.
        /// </summary>
        public virtual string PCB_BY_FORMULA
        {
            get
            {
                try
                {
                    return (string)currentRow["PCB_BY_FORMULA"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PCB_BY_FORMULA"] = value;
                param[GetParamSyntax() + "PCB_BY_FORMULA"] = value;
            }
        }

        /// <summary>
        /// Text column not in the INSERT or UPDATE lists.
        /// </summary>
        public virtual string CP39_IN_NETT_TAX_AMT
        {
            get
            {
                try
                {
                    return (string)currentRow["CP39_IN_NETT_TAX_AMT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CP39_IN_NETT_TAX_AMT"] = value;
                param[GetParamSyntax() + "CP39_IN_NETT_TAX_AMT"] = value;
            }
        }

        /// <summary>
        /// Text column outside both statements; default "".
        /// </summary>
        public virtual string RD_RATE_FMLR_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["RD_RATE_FMLR_CODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["RD_RATE_FMLR_CODE"] = value;
                param[GetParamSyntax() + "RD_RATE_FMLR_CODE"] = value;
            }
        }

        /// <summary>
        /// Text column not named by either Save statement.
        /// </summary>
        public virtual string RD_RATE_LMTH_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["RD_RATE_LMTH_CODE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["RD_RATE_LMTH_CODE"] = value;
                param[GetParamSyntax() + "RD_RATE_LMTH_CODE"] = value;
            }
        }

        /// <summary>
        /// Text column outside INSERT and UPDATE; the key keeps the mixed-case name of the column.
        /// </summary>
        public virtual string ON_OTRDForAllCycle
        {
            get
            {
                try
                {
                    return (string)currentRow["ON_OTRDForAllCycle"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ON_OTRDForAllCycle"] = value;
                param[GetParamSyntax() + "ON_OTRDForAllCycle"] = value;
            }
        }

        /// <summary>
        /// Text column, unlike the numeric RD_CEILING_MIN and RD_CEILING_MAX beside it; outside
        /// both statements.
        /// </summary>
        public virtual string RD_CEILING_BASIC
        {
            get
            {
                try
                {
                    return (string)currentRow["RD_CEILING_BASIC"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["RD_CEILING_BASIC"] = value;
                param[GetParamSyntax() + "RD_CEILING_BASIC"] = value;
            }
        }

        public virtual double RD_CEILING_MIN
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["RD_CEILING_MIN"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["RD_CEILING_MIN"] = value;
                param[GetParamSyntax() + "RD_CEILING_MIN"] = value;
            }
        }

        /// <summary>
        /// Numeric column read like RD_CEILING_MIN; nothing here checks MIN against MAX.
        /// </summary>
        public virtual double RD_CEILING_MAX
        {
            get
            {
                try
                {
                    return Convert.ToDouble(currentRow["RD_CEILING_MAX"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["RD_CEILING_MAX"] = value;
                param[GetParamSyntax() + "RD_CEILING_MAX"] = value;
            }
        }

        /// <summary>
        /// Text flag outside both Save statements with "" fallback.
        /// </summary>
        public virtual string USE_MULTICURRENCY
        {
            get
            {
                try
                {
                    return (string)currentRow["USE_MULTICURRENCY"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["USE_MULTICURRENCY"] = value;
                param[GetParamSyntax() + "USE_MULTICURRENCY"] = value;
            }
        }

        /// <summary>
        /// Unboxed to bool, so a column returned as a number or as text such as "Y" throws and
        /// reads as false, the same as DBNull; outside both statements.
        /// </summary>
        public virtual bool IS_XMONTH
        {
            get
            {
                try
                {
                    return (bool)currentRow["IS_XMONTH"];
                }
                catch
                {
                    return false;
                }
            }

            set
            {
                currentRow["IS_XMONTH"] = value;
                param[GetParamSyntax() + "IS_XMONTH"] = value;
            }
        }

        /// <summary>
        /// Text column not in the INSERT or UPDATE lists.
        /// </summary>
        public virtual string PRORATE_ALLW_FMLRX
        {
            get
            {
                try
                {
                    return (string)currentRow["PRORATE_ALLW_FMLRX"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["PRORATE_ALLW_FMLRX"] = value;
                param[GetParamSyntax() + "PRORATE_ALLW_FMLRX"] = value;
            }
        }

        /// <summary>
        /// First of the EXTRA_CODE1 to EXTRA_CODE12 text columns; none is named by INSERT or
        /// UPDATE, and each resets to "" in param.
        /// </summary>
        public virtual string EXTRA_CODE1
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE1"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE1"] = value;
                param[GetParamSyntax() + "EXTRA_CODE1"] = value;
            }
        }

        public virtual string EXTRA_CODE2
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE2"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE2"] = value;
                param[GetParamSyntax() + "EXTRA_CODE2"] = value;
            }
        }

        public virtual string EXTRA_CODE3
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE3"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE3"] = value;
                param[GetParamSyntax() + "EXTRA_CODE3"] = value;
            }
        }

        public virtual string EXTRA_CODE4
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE4"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE4"] = value;
                param[GetParamSyntax() + "EXTRA_CODE4"] = value;
            }
        }

        public virtual string EXTRA_CODE5
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE5"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE5"] = value;
                param[GetParamSyntax() + "EXTRA_CODE5"] = value;
            }
        }

        public virtual string EXTRA_CODE6
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE6"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE6"] = value;
                param[GetParamSyntax() + "EXTRA_CODE6"] = value;
            }
        }

        public virtual string EXTRA_CODE7
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE7"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE7"] = value;
                param[GetParamSyntax() + "EXTRA_CODE7"] = value;
            }
        }

        public virtual string EXTRA_CODE8
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE8"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE8"] = value;
                param[GetParamSyntax() + "EXTRA_CODE8"] = value;
            }
        }

        public virtual string EXTRA_CODE9
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE9"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE9"] = value;
                param[GetParamSyntax() + "EXTRA_CODE9"] = value;
            }
        }

        public virtual string EXTRA_CODE10
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE10"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE10"] = value;
                param[GetParamSyntax() + "EXTRA_CODE10"] = value;
            }
        }

        public virtual string EXTRA_CODE11
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE11"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE11"] = value;
                param[GetParamSyntax() + "EXTRA_CODE11"] = value;
            }
        }

        /// <summary>
        /// Last of the EXTRA_CODE columns, handled like the others.
        /// </summary>
        public virtual string EXTRA_CODE12
        {
            get
            {
                try
                {
                    return (string)currentRow["EXTRA_CODE12"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXTRA_CODE12"] = value;
                param[GetParamSyntax() + "EXTRA_CODE12"] = value;
            }
        }

        /// <summary>
        /// First of the EXCLUDE_ALCODE columns, which start at 3 and run to 12; all are text,
        /// outside both Save statements, and reset to "".
        /// </summary>
        public virtual string EXCLUDE_ALCODE3
        {
            get
            {
                try
                {
                    return (string)currentRow["EXCLUDE_ALCODE3"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXCLUDE_ALCODE3"] = value;
                param[GetParamSyntax() + "EXCLUDE_ALCODE3"] = value;
            }
        }

        public virtual string EXCLUDE_ALCODE4
        {
            get
            {
                try
                {
                    return (string)currentRow["EXCLUDE_ALCODE4"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXCLUDE_ALCODE4"] = value;
                param[GetParamSyntax() + "EXCLUDE_ALCODE4"] = value;
            }
        }

        public virtual string EXCLUDE_ALCODE5
        {
            get
            {
                try
                {
                    return (string)currentRow["EXCLUDE_ALCODE5"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXCLUDE_ALCODE5"] = value;
                param[GetParamSyntax() + "EXCLUDE_ALCODE5"] = value;
            }
        }

        public virtual string EXCLUDE_ALCODE6
        {
            get
            {
                try
                {
                    return (string)currentRow["EXCLUDE_ALCODE6"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXCLUDE_ALCODE6"] = value;
                param[GetParamSyntax() + "EXCLUDE_ALCODE6"] = value;
            }
        }

        public virtual string EXCLUDE_ALCODE7
        {
            get
            {
                try
                {
                    return (string)currentRow["EXCLUDE_ALCODE7"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXCLUDE_ALCODE7"] = value;
                param[GetParamSyntax() + "EXCLUDE_ALCODE7"] = value;
            }
        }

        public virtual string EXCLUDE_ALCODE8
        {
            get
            {
                try
                {
                    return (string)currentRow["EXCLUDE_ALCODE8"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXCLUDE_ALCODE8"] = value;
                param[GetParamSyntax() + "EXCLUDE_ALCODE8"] = value;
            }
        }

        public virtual string EXCLUDE_ALCODE9
        {
            get
            {
                try
                {
                    return (string)currentRow["EXCLUDE_ALCODE9"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXCLUDE_ALCODE9"] = value;
                param[GetParamSyntax() + "EXCLUDE_ALCODE9"] = value;
            }
        }

        public virtual string EXCLUDE_ALCODE10
        {
            get
            {
                try
                {
                    return (string)currentRow["EXCLUDE_ALCODE10"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXCLUDE_ALCODE10"] = value;
                param[GetParamSyntax() + "EXCLUDE_ALCODE10"] = value;
            }
        }

        public virtual string EXCLUDE_ALCODE11
        {
            get
            {
                try
                {
                    return (string)currentRow["EXCLUDE_ALCODE11"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXCLUDE_ALCODE11"] = value;
                param[GetParamSyntax() + "EXCLUDE_ALCODE11"] = value;
            }
        }

        /// <summary>
        /// Last of the EXCLUDE_ALCODE columns, handled like the others.
        /// </summary>
        public virtual string EXCLUDE_ALCODE12
        {
            get
            {
                try
                {
                    return (string)currentRow["EXCLUDE_ALCODE12"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EXCLUDE_ALCODE12"] = value;
                param[GetParamSyntax() + "EXCLUDE_ALCODE12"] = value;
            }
        }

        /// <summary>
        /// Text flag outside INSERT and UPDATE; default "".
        /// </summary>
        public virtual string ENABLE_CFUND
        {
            get
            {
                try
                {
                    return (string)currentRow["ENABLE_CFUND"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["ENABLE_CFUND"] = value;
                param[GetParamSyntax() + "ENABLE_CFUND"] = value;
            }
        }

        /// <summary>
        /// First of the CUST_ text columns; none of them is named by INSERT or UPDATE, and each
        /// reads as "" on DBNull.
        /// </summary>
        public virtual string CUST_INCO_JST
        {
            get
            {
                try
                {
                    return (string)currentRow["CUST_INCO_JST"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CUST_INCO_JST"] = value;
                param[GetParamSyntax() + "CUST_INCO_JST"] = value;
            }
        }

        /// <summary>
        /// Text column among the CUST_ group, outside both statements.
        /// </summary>
        public virtual string CUST_JOB_TITLE
        {
            get
            {
                try
                {
                    return (string)currentRow["CUST_JOB_TITLE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CUST_JOB_TITLE"] = value;
                param[GetParamSyntax() + "CUST_JOB_TITLE"] = value;
            }
        }

        /// <summary>
        /// Text column among the CUST_ group; the value stays in the row and param only.
        /// </summary>
        public virtual string CUST_JKK_JHT_JKM
        {
            get
            {
                try
                {
                    return (string)currentRow["CUST_JKK_JHT_JKM"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CUST_JKK_JHT_JKM"] = value;
                param[GetParamSyntax() + "CUST_JKK_JHT_JKM"] = value;
            }
        }

        /// <summary>
        /// Text column among the CUST_ group, not written by Save's statements.
        /// </summary>
        public virtual string CUST_NO_JAMSOSEE
        {
            get
            {
                try
                {
                    return (string)currentRow["CUST_NO_JAMSOSEE"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CUST_NO_JAMSOSEE"] = value;
                param[GetParamSyntax() + "CUST_NO_JAMSOSEE"] = value;
            }
        }

        /// <summary>
        /// Text column among the CUST_ group with "" fallback.
        /// </summary>
        public virtual string CUST_TAX_ADJ
        {
            get
            {
                try
                {
                    return (string)currentRow["CUST_TAX_ADJ"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CUST_TAX_ADJ"] = value;
                param[GetParamSyntax() + "CUST_TAX_ADJ"] = value;
            }
        }

        /// <summary>
        /// Last of the CUST_ text columns, outside both statements.
        /// </summary>
        public virtual string CUST_PRORATE_TAX
        {
            get
            {
                try
                {
                    return (string)currentRow["CUST_PRORATE_TAX"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["CUST_PRORATE_TAX"] = value;
                param[GetParamSyntax() + "CUST_PRORATE_TAX"] = value;
            }
        }

        /// <summary>
        /// The only column after CODE20 that INSERT and UPDATE both write, as the final item of
        /// each list; resets to "" in param.
        /// </summary>
        public virtual string AUTO_BAOT
        {
            get
            {
                try
                {
                    return (string)currentRow["AUTO_BAOT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["AUTO_BAOT"] = value;
                param[GetParamSyntax() + "AUTO_BAOT"] = value;
            }
        }

        /// <summary>
        /// Text column outside both Save statements with "" fallback.
        /// </summary>
        public virtual string EPF_NO_ROUND
        {
            get
            {
                try
                {
                    return (string)currentRow["EPF_NO_ROUND"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["EPF_NO_ROUND"] = value;
                param[GetParamSyntax() + "EPF_NO_ROUND"] = value;
            }
        }

        /// <summary>
        /// Unboxed to int, so only a boxed Int32 reads back as stored; not written by INSERT or
        /// UPDATE.
        /// </summary>
        public virtual int PUBLIC_HOLIDAY
        {
            get
            {
                try
                {
                    return (int)currentRow["PUBLIC_HOLIDAY"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["PUBLIC_HOLIDAY"] = value;
                param[GetParamSyntax() + "PUBLIC_HOLIDAY"] = value;
            }
        }

        /// <summary>
        /// Unboxed to decimal, so a value returned as double reads as 0; outside both statements.
        /// </summary>
        public virtual decimal DIS_CAPP
        {
            get
            {
                try
                {
                    return (decimal)currentRow["DIS_CAPP"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["DIS_CAPP"] = value;
                param[GetParamSyntax() + "DIS_CAPP"] = value;
            }
        }

        /// <summary>
        /// Decimal column read like DIS_CAPP; not named by either Save statement.
        /// </summary>
        public virtual decimal DIS_REIMBUST
        {
            get
            {
                try
                {
                    return (decimal)currentRow["DIS_REIMBUST"];
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["DIS_REIMBUST"] = value;
                param[GetParamSyntax() + "DIS_REIMBUST"] = value;
            }
        }

        /// <summary>
        /// Text column outside INSERT and UPDATE with "" fallback.
        /// </summary>
        public virtual string GRP_ROUND
        {
            get
            {
                try
                {
                    return (string)currentRow["GRP_ROUND"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["GRP_ROUND"] = value;
                param[GetParamSyntax() + "GRP_ROUND"] = value;
            }
        }

        /// <summary>
        /// Text column not in either Save statement; default "".
        /// </summary>
        public virtual string RD_ROUND
        {
            get
            {
                try
                {
                    return (string)currentRow["RD_ROUND"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["RD_ROUND"] = value;
                param[GetParamSyntax() + "RD_ROUND"] = value;
            }
        }

        /// <summary>
        /// Text column outside both statements.
        /// </summary>
        public virtual string TAX_REFUND
        {
            get
            {
                try
                {
                    return (string)currentRow["TAX_REFUND"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["TAX_REFUND"] = value;
                param[GetParamSyntax() + "TAX_REFUND"] = value;
            }
        }

        /// <summary>
        /// Text column not named by INSERT or UPDATE; "" when DBNull.
        /// </summary>
        public virtual string INCO_BY_MONTHLY_YTD
        {
            get
            {
                try
                {
                    return (string)currentRow["INCO_BY_MONTHLY_YTD"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["INCO_BY_MONTHLY_YTD"] = value;
                param[GetParamSyntax() + "INCO_BY_MONTHLY_YTD"] = value;
            }
        }

        /// <summary>
        /// Text flag outside both Save statements; reads as "" when unset or when no row is
        /// current.
        /// </summary>
        public virtual string IS_FIX_OT
        {
            get
            {
                try
                {
                    return (string)currentRow["IS_FIX_OT"];
                }
                catch
                {
                    return "";
                }
            }

            set
            {
                currentRow["IS_FIX_OT"] = value;
                param[GetParamSyntax() + "IS_FIX_OT"] = value;
            }
        }
    }
}
