/*
 * Holds the per-instance working state for GL generation (lookup tables, mapping lists,
 * dictionaries, counters), along with helpers that read and write GL parameters, the company code
 * and the user mapcode, and that cache two lookup tables. Each database helper reuses this.dbconn
 * when the caller has already set it. Otherwise it opens its own DbConnect, then closes it and
 * sets the field back to null in finally, so the field is null again afterwards.
 * GetDocumentCountAfterIncrement chains GLPara_GetParameter and GLPara_UpdateParameter into a
 * read, increment and write of a counter. EMPSERV and GLDimensionCodeMapping load their tables
 * only while those tables are still empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc2;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
    {
        #region Declaration
        //Declare Table
        DataTable dtEMPSERV = new DataTable();
        /// <summary>
        /// Like dtEMPSERV above, these tables start as empty DataTables rather than null, so
        /// Rows.Count can be read before anything is loaded; the load-once checks in EMPSERV and
        /// GLDimensionCodeMapping depend on this.
        /// </summary>
        DataTable dtGLHeader = new DataTable();
        DataTable dtCSTDesc = new DataTable();
        DataTable dtCode = new DataTable();

        //Declare Variable ... For GL to use
        string MAPCODE = string.Empty;
        string glCategory;
        string JOURNALID = string.Empty;
        Boolean FinishedLoop = false;
        string SIN01 = string.Empty;
        string COMID = string.Empty;
        decimal AWSPercent;
        double FLTZERO = 0.00000001;
        List<string> payCodesToSkipValidation = new List<string>();
        List<string> CurrEmployeePayItems = new List<string>();
        DataTable DepartmentCodeList;
        int trxRowIndex = 0; int totalTrxRows = 0;
        int currGlHeaderIndex = 0; int glHeaderRowCount = 0;
        List<string> COMMAPList = new List<string>();
        List<string> dummyaccountList = new List<string>();
        List<string> BLANKProgCommGLCodeList = new List<string>();
        List<string> payItemByEmployeeSplitList = new List<string>();
        List<string> ThreeDigitCstList = new List<string>();
        string periodRunningNo;
        string welrinexPeriodString;
        object totalCashCheqAmt;

        string Bank_Acc = String.Empty;
        string Car_Loan = String.Empty;
        List<string> PromoterGLCategoryList = new List<string>();

        string sqlExclDivs = string.Empty;
        string balansheet_cst = string.Empty;

        //SAP
        ePayroll.DAL.GLErrorLogDAL glErrorLogDAL = new DAL.GLErrorLogDAL();
        /// <summary>
        /// Unlike the tables around it, this field starts as null, so any reader has to test for
        /// null before using Rows or Select on it.
        /// </summary>
        System.Data.DataTable dtBookRate = null; //Only for JAPAN currency rate

        //Dimension Code
        DataTable dtGLDimensionCodeMapping = new DataTable();

        #region BankFile
        string CHEQ_ACC = string.Empty;
        List<string> CRRemarkGLList = new List<string>();
        List<string> GL_ASACCList = new List<string>();
        List<string> CRCSTACCList = new List<string>();
        string CRCSTACC = String.Empty;
        #endregion BankFile
        #endregion Declaration

        #region NewMapping

        #region Variables
        // to identify the dummy group based on gl_header gl_group
        List<string> dummyGroupList = new List<string>();
        DataTable dtMappedGroup = new DataTable();
        DataTable dtGlCodeDetail = new DataTable();
        List<string> mapAccountList = new List<string>();
        List<string> LineMapList = new List<string>();
        // to resolve account code mapping
        List<string> CccMapList = new List<string>();
        int tmpId = 0;
        List<string> TRAINEECATList = new List<string>();
        string DefaultCostCentre = string.Empty;
        #endregion Variables

        #region Garvovan Mapping
        DataTable dtAllowanceForSwap = new DataTable();
        DataTable dtCodeCstTableGarvovan = new DataTable();
        DataTable dtCodeClsTableGarvovan = new DataTable();
        DataTable dtHeaderNewTablePerformance = new DataTable(); //Change the way of setting LINE account code
        DataTable dtCostCentreMapping = new DataTable(); //Change the way of setting LINE account code
        DataTable dtCategoryMapping = new DataTable(); //Change the way of setting LINE account code
        DataTable dtDivisionMapping = new DataTable(); //Change the way of setting LINE account code
        List<string> hideBsList = new List<string>();
        List<string> bsSplitList = new List<string>();
        string bsLocationExternalId = string.Empty;
        string bsDeptExternalID = string.Empty;
        List<string> gstMapList = new List<string>();
        List<string> skipLumpList = new List<string>();
        #endregion Garvovan Mapping
        #endregion NewMapping

        int RUN_NO = 0;

        //increment sassClaim sequence
        int sassClaimSequence = 0;

        //gst32 sequence
        int sassClaimGstSequence = 0;

        //GL_COMPANY/LEDGER_ID to use in GL_PARAMETER
        string GL_Company = String.Empty;
        string Ledger_ID = String.Empty;

        //DOCUMENT COUNT
        int documentCount = 0;
        string REFERENCE = String.Empty;
        string ACCOUNT_PERIOD = String.Empty;
        DataTable dtGLParaFull = new DataTable();

        string balanceSheetCostCentre = "";

        string userIdMapcode = "";

        List<string> paycodeIsFundMapList = new List<string>();

        #region FundType
        Dictionary<string, string> isFundCpfErDrCrDictionary = new Dictionary<string, string>();
        Dictionary<string, string> noneFundCpfErDrCrDictionary = new Dictionary<string, string>();
        Dictionary<string, string> isFundDrCrDictionary = new Dictionary<string, string>();
        Dictionary<string, string> noneFundDrCrDictionary = new Dictionary<string, string>();

        string NGST_ACC = "";

        DataTable dtHeadCountHnf = new DataTable();
        #endregion FundType


        List<string> freeField2CSTMapList = new List<string>();
        List<string> Split_CPFER_List = new List<string>();

        //isErrorFound to enable simple stopping of glb
        bool isErrorFound = false;

        //Only used to map user emp no
        string userEmpNo = "";

        List<string> bankGlCodeList = new List<string>();

        decimal vbFactor = 0;

        DataTable dtCyvefenCompanyMapcodeTable = new DataTable();
        DataTable dtOutletCodeTable = new DataTable();
        List<string> cyvefenCustomerList = new List<string>();
        List<string> CyvefenCustomerAllowCodeList = new List<string>();
        Dictionary<string, string> companyMapcodeDictionary = new Dictionary<string, string>();
        Dictionary<string, string> centerMapcodeDictionary = new Dictionary<string, string>();

        List<string> textPaycodeList = new List<string>();
        string UCTCycleString = "";

        string CST_BRAND = "";
        string CST_BS = "";
        string CST_GLPARA_CODE = "";
        string COMPANY_MAPCODE = "";

        List<string> paycodeSkipList = new List<string>();

        List<string> claimCodeList = new List<string>();

        string FIX_CORP = "";
        string FIX_DIV = "";

        decimal SDF_PERCENT = 0;
        decimal SDF_MAX_SALARY = 0;

    //split bonus ER by cheque
    bool isSplitBonusCpfER = false;

        Dictionary<string, string> sectionEDict = new Dictionary<string, string>();

        //store all gl code and validate against company amt
        List<string> glCodeListForEmptyActivity = new List<string>();

        Dictionary<string, string> taxDict = new Dictionary<string, string>();

        Dictionary<string, string> businessMapcodeDict = new Dictionary<string, string>();

        //only paygroup that has PART TIME should use specialPartTimeMapping (shift ins)

        List<string> parttimePaygroupList = new List<string>();

        //use custom report desc
        List<string> customDescription4PaycodeList = new List<string>();
        List<string> customDescription2PaycodeList = new List<string>();
        List<string> customOriPaycodeList = new List<string>();

        /// <summary>
        /// With this constructor dbconn stays unset, so each helper below opens and closes a
        /// connection of its own per call.
        /// </summary>
        public GLBAL() { }
        /// <summary>
        /// Hands the caller's connection to BaseBAL, so the helpers can run on that connection
        /// instead of opening new ones.
        /// </summary>
        public GLBAL(DbConnect dbconnect) : base(dbconnect) { }

        /// <summary>
        /// Returns the trimmed code read by ESETUP0DAL.GetCODE, opening a temporary connection only
        /// if none is set.
        /// </summary>
        public string GetCODE(AccessToken accesstoken)
        {
            string strCODE = string.Empty;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            ESETUP0DAL esetup0DAL = new ESETUP0DAL();
            bool openedconn = false;
            decimal CurrentLookupCount = 0;
            try
            {
                // openedconn records that this method owns the connection, so finally closes only
                // a connection opened here and never one a caller passed in.
                if (this.dbconn == null)
                {
                    openedconn = true;
                    this.dbconn = new DbConnect();
                    this.dbconn.OpenConnection(dbtoken);
                }
                strCODE = esetup0DAL.GetCODE(this.dbconn);
            }
            catch (Exception ex)
            {
                // The bare throw rethrows with the original stack trace, and the finally block
                // still closes any connection this method opened.
                throw;
            }
            finally
            {
                if (openedconn)
                {
                    // Setting dbconn back to null after closing means the next helper call opens a
                    // fresh connection instead of reusing a closed one.
                    this.dbconn.CloseConnection();
                    this.dbconn = null;
                }
            }
            return strCODE.Trim();
        }

        #region Mapping
        /// <summary>
        /// Get the BASIC pay item amount of an employee
        /// </summary>
        /// <param name="dtTransaction"></param>
        /// <param name="EmployeeCode"></param>
        /// <returns></returns>
        private decimal GetEmployeeBasicSalaryTransactionAmount(DataTable dtTransaction, string EmployeeCode)
        {
            // Only the first BASIC row for the employee is used. Quotes are doubled for the filter
            // expression, so O'Neil becomes 'O''Neil', and a null code is searched as an empty
            // string.
            DataRow[] drTrx = dtTransaction.Select("PAYCODE='BASIC' AND EMPCODE='" + (EmployeeCode ?? string.Empty).Replace("'", "''") + "'");
            // Returns zero when the employee has no BASIC row, so callers cannot tell a missing
            // row apart from a zero amount.
            return drTrx.Length > 0 ? Convert.ToDecimal(drTrx[0]["AMT_EE"]) : decimal.Zero;
        }

        /// <summary>
        /// Shortcut accessToken for all the non-AccessToken functions
        /// </summary>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        private AccessTokenDB GetAccessTokenDB(AccessToken accesstoken)
        {
            // Copies connection and user settings into the DB token type; DefaultCompany is filled
            // from Customize_Company and LoginCountry from Country, not from separate token
            // values.
            AccessTokenDB accesstokenDB = new AccessTokenDB();
            accesstokenDB.SqlServer = accesstoken.SqlServer;
            accesstokenDB.CompanyKey = accesstoken.CompanyKey;
            accesstokenDB.User = accesstoken.User.UserID;
            accesstokenDB.IsEncrypt = accesstoken.IsEncrypt;
            accesstokenDB.DefaultCompany = accesstoken.Customize_Company;
            accesstokenDB.Customize_Company = accesstoken.Customize_Company;
            accesstokenDB.IsLargeEmpCount = accesstoken.IsLargeEmpCount;
            accesstokenDB.Country = accesstoken.Country;
            accesstokenDB.LoginCountry = accesstoken.Country;
            accesstokenDB.IsTimesSolution = accesstoken.IsTimesSolution;
            return accesstokenDB;
        }

        /// <summary>
        /// Looks up the GL parameter row selected by GLObj and returns its PARAMETER column
        /// trimmed, or an empty string when no row matches.
        /// </summary>
        public string GLPara_GetParameter(GL GLObj, AccessToken accesstoken)
        {
            DataTable dt = new DataTable();
            string strResultTemp = string.Empty;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            GlparaDAL glparaObj = new GlparaDAL();
            bool openedconn = false;
            try
            {
                if (this.dbconn == null)
                {
                    openedconn = true;
                    this.dbconn = new DbConnect();
                    this.dbconn.OpenConnection(dbtoken);
                }
                dt = glparaObj.GLPara_GetByID(GLObj, this.dbconn);
                // Only the first returned row is read, even if the lookup matches more than one.
                if (dt.Rows.Count > 0) strResultTemp = dt.Rows[0]["PARAMETER"].ToString();

            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                if (openedconn)
                {
                    this.dbconn.CloseConnection();
                    this.dbconn = null;
                }
            }
            return strResultTemp.Trim();
        }

        /// <summary>
        /// Reads USER_ID_MAPCODE for the current user, whose ID is trimmed before the lookup; gives
        /// an empty string when the user has no row.
        /// </summary>
        private string GetUserIdMapCode(AccessToken accesstoken)
        {
            DataTable dt = new DataTable();
            string strResultTemp = string.Empty;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            UserAccessDAL userAccessDAL = new UserAccessDAL();
            bool openedconn = false;
            try
            {
                if (this.dbconn == null)
                {
                    openedconn = true;
                    this.dbconn = new DbConnect();
                    this.dbconn.OpenConnection(dbtoken);
                }
                dt = userAccessDAL.LoadUserIDMapcodeByUser(accesstoken.User.UserID.ToString().Trim(), this.dbconn);
                if (dt.Rows.Count > 0) strResultTemp = dt.Rows[0]["USER_ID_MAPCODE"].ToString();

            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                if (openedconn)
                {
                    this.dbconn.CloseConnection();
                    this.dbconn = null;
                }
            }
            return strResultTemp.Trim();
        }
        #endregion Mapping

        /// <summary>
        /// Get and update document count param
        /// 
        /// Steps:
        /// 1. Retrieve existing document count
        /// 2. Increment and update existing document count -- int
        /// 3. Return new document count after update
        /// 
        /// </summary>
        /// <param name="GLObj"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public int GetDocumentCountAfterIncrement(GL GLObj, AccessToken accesstoken)
        {
            //1. Retrieve existing document count
            int docCount = Convert.ToInt32(GLPara_GetParameter(GLObj, accesstoken));

            //2. Increment and update existing document count 
            documentCount = docCount + 1;
            // For a stored parameter of 41, docCount is 41, the field and SEQ become 42, and 42 is
            // written back and returned. An empty or non-numeric parameter makes Convert.ToInt32
            // throw before anything is written.
            GLObj.SEQ = documentCount.ToString().Trim();
            // SEQ must be set before this call, since GLPARA_UpdateByKey writes whatever GLObj
            // carries. The read and the write are separate calls, each on its own connection when
            // none is shared.
            GLPara_UpdateParameter(GLObj, accesstoken);

            //3. Return new document count after update
            return documentCount;
        }


        /// <summary>
        /// Same lookup as GLPara_GetParameter but returns the DESC column, again trimmed and empty
        /// when no row matches.
        /// </summary>
        public string GLPara_GetDESC(GL GLObj, AccessToken accesstoken)
        {
            DataTable dt = new DataTable();
            string strResultTemp = string.Empty;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            GlparaDAL glparaObj = new GlparaDAL();
            bool openedconn = false;
            try
            {
                if (this.dbconn == null)
                {
                    openedconn = true;
                    this.dbconn = new DbConnect();
                    this.dbconn.OpenConnection(dbtoken);
                }
                dt = glparaObj.GLPara_GetByID(GLObj, this.dbconn);
                if (dt.Rows.Count > 0) strResultTemp = dt.Rows[0]["DESC"].ToString();

            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                if (openedconn)
                {
                    this.dbconn.CloseConnection();
                    this.dbconn = null;
                }
            }
            return strResultTemp.Trim();
        }

        /// <summary>
        /// Writes glObj through GLPARA_UpdateByKey, with the same open-if-needed and
        /// close-if-opened handling as the getters.
        /// </summary>
        public void GLPara_UpdateParameter(GL glObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            GlparaDAL glparaObj = new GlparaDAL();
            bool openedconn = false;
            try
            {
                if (this.dbconn == null)
                {
                    openedconn = true;
                    this.dbconn = new DbConnect();
                    this.dbconn.OpenConnection(dbtoken);
                }
                // Any failure here reaches the caller through the rethrow below; this method does
                // not report a result of its own.
                glparaObj.GLPARA_UpdateByKey(glObj, this.dbconn);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                if (openedconn)
                {
                    this.dbconn.CloseConnection();
                    this.dbconn = null;
                }
            }
        }

        /// <summary>
        /// Caches the EMPSERV table on the instance. It runs on the dbconn parameter instead of
        /// this.dbconn and does no opening or closing itself.
        /// </summary>
        public void EMPSERV(GL GLObj, ReportUtility reportUtil, Period periodObj, DbConnect dbconn)
        {
            // To load global list of EmpServ[dual] to reduce time spent
            EmpServDAL empServDAL = new EmpServDAL();

            // Loads only while the table is empty, so later calls keep the first result even if
            // GLObj or periodObj differ; a query that returns no rows is retried on the next call.
            if (dtEMPSERV.Rows.Count == 0) dtEMPSERV = empServDAL.EMPSERV(GLObj, reportUtil, periodObj, dbconn);
        }

        #region dimension code mapping
        /// <summary>
        /// Fills the dimension code mapping once from GL_DimensionCode_Mapping.
        /// </summary>
        public void GLDimensionCodeMapping()
        {
            // An empty result leaves the row count at zero, so the mapping is fetched again on the
            // next call.
            if (dtGLDimensionCodeMapping.Rows.Count == 0) dtGLDimensionCodeMapping = GL_DimensionCode_Mapping();
        }
        #endregion//, Get Dimension Code Mapping
    }

}
