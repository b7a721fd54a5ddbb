/*
 * Builds and runs SQL Server queries for per-employee, per-year records in the IRDX8A and IR8A_ADJ
 * tables, filtered by employee, year, batch and company. It also loads lookups such as allowance
 * codes, nationality and country codes, address-country mappings and company registration numbers,
 * and wraps the data-access objects that hold web API keys, credentials and call status. Table
 * queries run through the caller's DbConnect and land either in a named table on that connection
 * or in a DataTable passed by ref. Literal values are quoted through SqlEscape, while SearchBy,
 * SortBy and similar fragments are spliced in as raw SQL text. Six IRDX8A columns are read through
 * Query.Decrypt and written through Query.Encrypt, both keyed on PayrollSession.IsEncrypt, so
 * reads and writes must agree on that flag. IRDX8A inserts and updates compare a table-wide
 * checksum before and after the write and call ProcessIsDirtyIndicator when it differs.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.WebUtil;
using EWSO = EWSoftware.Web;
using Lorrerex.eSolution.ePayroll.DAL;
using OleDB = System.Data.OleDb;
using Lorrerex.DataUtil;
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Inherits ErrMsg, sErrMsg, sSQL, bResult, Query and the helper methods it calls from
    /// CommonAdapter. Most bool methods copy DbConn.ErrMsg into ErrMsg and return false on failure,
    /// so callers test the result first and then read the message. GetPayrollBenefitInKind and
    /// GetAddressByEmpNo store the message in sErrMsg instead.
    /// </summary>
    public class IRASAdapter : CommonAdapter
    {
        /// <summary>
        /// Created once per adapter; Employee_GetAll asks it for an extra WHERE fragment through
        /// EmsGlobalQuery on every call.
        /// </summary>
        EMSGlobal adt = new EMSGlobal();

        /// <summary>
        /// Escapes single quotes in a value placed inside a SQL string literal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubling each quote keeps the value inside its literal, for example O'Neil becomes
            // O''Neil. A null input returns null, and when that is concatenated into SQL it adds
            // no text, so the literal becomes ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Escapes each item of a list of values joined by ',' for use inside an IN ('...') clause
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private static string SqlEscapeList(string values)
        {
            // A null list is passed straight through; once concatenated, the caller's clause
            // becomes IN ('').
            if (values == null)
                return null;
            // Splits on the three-character separator ',' so that each item is escaped on its own
            // and then rejoined. For example, A01','B'02 splits into A01 and B'02, becomes A01 and
            // B''02, and rejoins as A01','B''02. The caller's surrounding quotes then give IN
            // ('A01','B''02'). Items must therefore already be joined with ',' and carry no outer
            // quotes.
            return string.Join("','", Array.ConvertAll(values.Split(new string[] { "','" }, StringSplitOptions.None), SqlEscape));
        }

        /// <summary>
        /// IR8APARA_GetAll
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTableName"></param>
        /// <param name="SearchBy"></param>
        /// <param name="SortBy"></param>
        /// <returns></returns>
        public bool IR8APARA_GetAll(ref DbConnect DbConn, string sTableName, string SearchBy, string SortBy)
        {
            // Despite the method name, this reads from ALLOWNCE and returns at most five rows.
            // SearchBy and SortBy are appended with no separating space, so each must begin with
            // its own space and keyword (for example " WHERE ..." or " ORDER BY ...") or be empty.
            string sSQL = "SELECT TOP 5 * FROM ALLOWNCE" + SearchBy + SortBy;

            if (!DbConn.OpenTable(sSQL, sTableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// IR8AREC_GetBy_EMPCODE_YEAR
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTableName"></param>
        /// <param name="SearchBy"></param>
        /// <param name="SortBy"></param>
        /// <returns></returns>
        public bool IR8AREC_GetBy_EMPCODE_YEAR(ref DbConnect DbConn, bool bWithTrans, string sTableName, string EMPCODE, string Year, string SearchBy, string SortBy)
        {
            // The inner join on CODE drops any IR8AREC row whose code has no IR8ATBL entry, and it
            // takes DESC and RATE from IR8ATBL. The brackets keep [DESC], [DAY] and [YEAR] from
            // being read as keywords or function names.
            string sSQL = "SELECT IC.ID, IM.[DESC],IC.[DAY], IC.UNIT, IC.TOTAL, \r\n IM.RATE FROM IR8AREC IC,IR8ATBL IM \r\n WHERE IC.CODE = IM.CODE AND IC.EMPCODE = '" + SqlEscape(EMPCODE) + "' AND IC.[YEAR]='" + SqlEscape(Year) + "'";
            if (!DbConn.OpenTable(sSQL, bWithTrans, sTableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Delete IR8AREC
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="parameter"></param>
        /// <param name="WithTrans"></param>
        /// <returns></returns>
        public bool IR8AREC_Delete(ref DbConnect DbConn, Dictionary<string, object> parameter, bool WithTrans)
        {
            // The same parameter dictionary supplies both the WHERE columns of the generated
            // DELETE and, through GetParamDictionary with DbConn.ConditionText, the values bound
            // to them.
            string sSQL = DbConn.PrepareDeleteStatement("IR8AREC", parameter);

            Dictionary<string, object> queryParam = DbConn.GetParamDictionary(parameter, DbConn.ConditionText);

            if (!DbConn.ExecuteNonQuery(sSQL, WithTrans, queryParam))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get_All_IR8ATBL
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="dtIR8ATBL"></param>
        /// <returns></returns>
        public bool GetAll_IR8ATBL(ref DbConnect DbConn, bool bWithTrans, ref DataTable dtIR8ATBL)
        {

            // Loads the whole table under the fixed name tempIR8ATBL in DbConn.dbDataSet, where
            // the next lines read it back.
            sSQL = "SELECT * FROM IR8ATBL";
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempIR8ATBL");
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                // dtIR8ATBL is replaced only when the table exists and has rows, and it then
                // refers to the same DataTable object held in the dataset. On an empty result the
                // caller's table is left as passed, and the method still returns true.
                if ((DbConn.dbDataSet.Tables["tempIR8ATBL"] != null) && (DbConn.dbDataSet.Tables["tempIR8ATBL"].Rows.Count > 0))
                {
                    //Assign table value to datatable
                    dtIR8ATBL = DbConn.dbDataSet.Tables["tempIR8ATBL"];
                }

                return bResult;
            }
        }

        /// <summary>
        /// Employee_GetAll
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        public bool Employee_GetAll(ref DbConnect DbConn, string sTableName)
        {
            // Both session objects must already be in the session; if either is missing, the cast
            // and the member access throw. The year comes from LoginToken and the extra filter
            // text from PayrollToken.XQuery.
            string sYear = ((LoginToken)(HttpContext.Current.Session["LoginToken"])).Year.ToString().Trim();
            // Convert.ToDateTime reads the text with the current culture, so the day-first string
            // "31/12/yyyy" parses only under a culture that reads dates as dd/MM/yyyy.
            DateTime dStartDate = Convert.ToDateTime("01/01/" + sYear);
            DateTime dEndDate = Convert.ToDateTime("31/12/" + sYear);
            string XQuery = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery.ToString().Trim();
            String EmsGlobalEnabled = adt.EmsGlobalQuery();

            // XQuery and the EmsGlobalQuery fragment follow the WHERE condition directly, so each
            // must be empty or start with a connective such as AND. An employee is kept when hired
            // by the year end and either last paid within the year, never paid, or paid on the
            // 01/01/1900 value. For year 2023 the range is '01-01-2023' to '12-31-2023'. ROWNO
            // numbers the rows 1, 2, 3 in EMP_NO order.
            string sSQL = "SELECT ROW_NUMBER() OVER (ORDER BY EMP_NO) ROWNO, RTRIM(EMP_NO) EMP_NO, EMP_NAME FROM EMPLOYEE "
                        + " WHERE EMP_NO <> ''  " + XQuery + EmsGlobalEnabled + " AND (LAST_PAYMENT_DATE BETWEEN '" +
                        dStartDate.ToString("MM-dd-yyyy") + "' AND '" + dEndDate.ToString("MM-dd-yyyy") + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') AND HIRED_DATE <= '" +
                        dEndDate.ToString("MM-dd-yyyy") + "' ORDER BY EMP_NO";

            if (!DbConn.OpenTable(sSQL, sTableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Employee_GetByEMP_NO
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTableName"></param>
        /// <param name="EMP_NO"></param>
        /// <param name="SearchBy"></param>
        /// <param name="SortBy"></param>
        /// <returns></returns>
        public bool Employee_GetByEMP_NO(ref DbConnect DbConn, string sTableName, string EMP_NO, string SearchBy, string SortBy)
        {
            // EMP_NO and EMP_NAME are trimmed on the right, so callers see codes without trailing
            // padding. SearchBy must start with a space and a connective such as AND.
            string sSQL = "SELECT RTRIM(EMP_NO) EMP_NO, RTRIM(EMP_NAME) EMP_NAME FROM EMPLOYEE WHERE EMP_NO = '" + SqlEscape(EMP_NO) + "' " + SearchBy + SortBy;

            if (!DbConn.OpenTable(sSQL, sTableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// IRDX8A_GetByEMP_NO
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="sTableName"></param>
        /// <param name="EMP_NO"></param>
        /// <param name="SearchBy"></param>
        /// <param name="SortBy"></param>
        /// <returns></returns>
        public bool IRDX8A_GetByEMP_NO(ref DbConnect DbConn, string sTableName, string EMP_NO, string Year, string SearchBy, string SortBy, string AddType, string BatchInd, string CompanyCode)
        {
            // Each decrypted column is aliased back to its own name, so callers read SUPP_EE,
            // VOL_ER, EXEMPT_INCOME and so on by the same name whether PayrollSession.IsEncrypt is
            // on or off. The brackets are needed around [8A6D3_DAY] and [1998_BONUS_DECLARED]
            // because their names start with digits. Rows are matched on year, employee, batch
            // indicator, company and REC_ID, where REC_ID equals AddType.
            string sSQL = "SELECT ID,\r\n EMPCODE,YEAR,REC_ID,ID_TYPE,ID_NOS,NAME1,NAME2,RESIDENCE_VALUE,\r\n ADDR1,ADDR2,ADDR3,POSTAL,FROM_DIRECTOR,TO_DIRECTOR,DIRECTOR_APPROVAL,\r\n FUND_DESC,DATEPAYMENT,ACCRUED_1,IS_CAPPING,OVERSEA_CONT_EE,OVERSEA_CONT_ER,\r\n OVERSEA_CONTRIBUTE,EXCESS_EMPLOYER,OCCP_FROM,OCCP_TO,OCCP_DAY,\r\n OTHER_CPFEE,OTHER_CPFER,OTHER_CONTRIBUTE,AV_RENT_EMPLOYER,AV_RENT_EMPLOYEE,\r\n VALUE_OF_FURNITURE1,NO_OF_DAY,[8A6D3_DAY],VALUE_SWIMMING,UNIT_SWIMMING,DAY_SWIMMING,\r\n PUBLICUTILITIES,TEL,PAGER,SUITCASE,GOLFBAG,CAMERA,SERVANT,DRIVER,UPKEEP,\r\n OTHER_BENEFIT1, TOTAL_ACCUM,\r\n PERSONSELF,DAYSELF,\r\n VALUESELF, PERSON8TO20YEAROLD, DAY8TO20YEAROLD,\r\n VALUE8TO20YEAROLD, PERSON3TO7YEAROLD,\r\n DAY3TO7YEAROLD,\r\n  VALUE3TO7YEAROLD,\r\n PERSONL3YEAROLD,DAYL3YEAROLD,\r\n VALUEL3YEAROLD,\r\n SecPctBASE_SALARY,\r\n COST_OF_HOME,\r\n HOME_PASSAGE_SELF,HOME_PASSAGE_WIFE,HOME_PASSAGE_CHILD,QHQ_STATUS,\r\n INTEREST_PAYMENT,\r\n LIFE_INSURANCE, \r\n FREE_HOLIDAY, \r\n EDUCATIOANL_EXPENSE,\r\n  NON_MONETORY_AWARD, \r\n CLUD_FEE,\r\n ASSET_GAIN,\r\n VEHICLE_COST,\r\n CAR_BENEFIT1,TOTAL_BENEFIT,\r\n REMARK,RECORD_INDICATOR,FILLER_2,S45,GRATUITY_REMARK,DETAIL_SHARE,\r\n RETIRE_NAME,OVERSEA_FROM,OVERSEA_TO," +
                Query.Decrypt("SUPP_EE", PayrollSession.IsEncrypt) + " SUPP_EE," +
                Query.Decrypt("SUPP_ER", PayrollSession.IsEncrypt) + " SUPP_ER,VARIANCE_ER,\r\n" +
                Query.Decrypt("VOL_EE", PayrollSession.IsEncrypt) + " VOL_EE," +
                Query.Decrypt("VOL_ER", PayrollSession.IsEncrypt) + " VOL_ER,BENEFIT_REMARK,\r\n" +
                " TAX_REMARK,LUMPSUM_DESC1,LUMPSUM_DESC2,PR_CONT_STATUS,RENOUNCEMENT_SPR,EXEMPT_IND," +
                Query.Decrypt("EXEMPT_INCOME", PayrollSession.IsEncrypt) + " EXEMPT_INCOME,\r\n INC_BORNE_EE,INC_BORNE_ER,RETRENCH_APPR_DATE,RETRENCH_APPROVED,CESSATION_PROVISIONS,NO_OF_EMP_SHARE,\r\n INCOME_TAX,id,\r\n " +
                Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + " DIRECTOR_FEE,\r\n ACCRUED_2, FUND_PAID_EMPLOYER, PROFIT, VALUE_OF_FURNITURE, TOTAL_OF_FURNITURE,\r\n FURNITURE_RENT, FURNITURE_VALUE, FURNITURE_INDICATOR,\r\n HOTEL_ACCOMMODATION, HOTEL_AMT,IS_MANDATORY,IS_CHARGED,OVERSEAPOSTING,[1998_BONUS_DECLARED]\r\n FROM IRDX8A WHERE [YEAR] = '" + SqlEscape(Year) + "' AND EMPCODE = '" + SqlEscape(EMP_NO) + "' " +
                "AND BATCH_IND='" + SqlEscape(BatchInd) + "' AND COMPANYCODE='" + SqlEscape(CompanyCode) + "'\r\n " +
                " AND REC_ID= '" + SqlEscape(AddType) + "' " + SearchBy + SortBy;
            if (!DbConn.OpenTable(sSQL, sTableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
        /// <summary>
        /// get Payroll Benefit In Kind
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="EmpNo"></param>
        /// <param name="Year"></param>
        /// <param name="dtBifPayroll"></param>
        /// <returns></returns>
        public bool GetPayrollBenefitInKind(ref DbConnect DbConn, string EmpNo, string Year, string CompanyCode, ref DataTable dtBifPayroll)
        {
            CommonAdapter c = new CommonAdapter();
            string strPaycodesBifIN = string.Empty;
            string strPaycodesBif = string.Empty;
            DataTable tempBif = new DataTable();

            // GetBenefitInKindTax fills both code strings through ref. Only strPaycodesBifIN is
            // used below, and it is inserted without escaping, so it must already be in the A','B
            // form that IN ('...') expects.
            bool bIsSuccess = GetBenefitInKindTax(ref DbConn, Year, ref strPaycodesBifIN, ref strPaycodesBif);

            if (!bIsSuccess)
            {
                sErrMsg = DbConn.ErrMsg;
                return bIsSuccess;
            }
            else
            {
                string Sum = "";
                // Sums the decrypted P.AMT_EE per employee and BFIELD. Rows with a TRIAL_RUN value
                // of 'T' are skipped, and only ALLOW transactions with a listed pay code and the
                // given company are counted. PERIOD is compared as text, so Year 2023 gives
                // '202301' to '202312'. ISNULL turns a null sum into 0, but an employee with no
                // matching rows produces no row at all. EmpNo may hold several codes joined by
                // ','.
                sSQL = " SELECT P.EMPCODE EMP_NO, ISNULL(" + Sum + "(SUM(" + Query.Decrypt("P.AMT_EE", PayrollSession.IsEncrypt) + ")),0)BENEFIT_IN_KIND,A.BFIELD " +
                    "\r\n FROM P_HTRX P,ALLOWNCE A WHERE  P.EMPCODE  IN ('" + SqlEscapeList(EmpNo) + "') \r\n" +
                    " AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) \r\n" +
                    " AND P.PERIOD BETWEEN '" + SqlEscape(Year) + "01' AND '" + SqlEscape(Year) + "12'\r\n" +
                    " AND P.TRANSTYPE IN('ALLOW') \r\n AND P.PAYCODE IN ('" + strPaycodesBifIN + "') \r\n" +
                    " AND P.PAYCODE = A.ALLOW_CODE \r\n AND P.COMPANY = '" + SqlEscape(CompanyCode) + "'\r\n" +
                    " AND A.[YEAR]='" + SqlEscape(Year) + "' GROUP BY EMPCODE,A.BFIELD ORDER BY EMP_NO";


                // Fills the caller's table outside any transaction, because the flag passed is
                // false regardless of the caller's state.
                bIsSuccess = DbConn.FillTable(sSQL, false, ref dtBifPayroll);

                if (!bIsSuccess)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bIsSuccess;
                }
                else
                {
                    return bIsSuccess;
                }
            }
        }


        /// <summary>
        /// IRDX8A_GetByEMP_NO
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="sTableName"></param>
        /// <param name="EMP_NO"></param>
        /// <param name="SearchBy"></param>
        /// <param name="SortBy"></param>
        /// <returns></returns>
        public bool IRDX8A_GetByEMP_NO(ref DbConnect DbConn, string sTableName, string EMP_NO, string Year, string SearchBy, string SortBy, string AddType)
        {
            // Unlike the overload above, this one filters only on year, employee and REC_ID, so
            // rows from every batch and company can be returned. It also leaves out the leading ID
            // column and the IS_MANDATORY, IS_CHARGED, OVERSEAPOSTING and 1998 bonus columns.
            string sSQL = "SELECT \r\n EMPCODE,YEAR,REC_ID,ID_TYPE,ID_NOS,NAME1,NAME2,RESIDENCE_VALUE,\r\n ADDR1,ADDR2,ADDR3,POSTAL,FROM_DIRECTOR,TO_DIRECTOR,DIRECTOR_APPROVAL,\r\n FUND_DESC,DATEPAYMENT,ACCRUED_1,IS_CAPPING,OVERSEA_CONT_EE,OVERSEA_CONT_ER,\r\n OVERSEA_CONTRIBUTE,EXCESS_EMPLOYER,OCCP_FROM,OCCP_TO,OCCP_DAY,\r\n OTHER_CPFEE,OTHER_CPFER,OTHER_CONTRIBUTE,AV_RENT_EMPLOYER,AV_RENT_EMPLOYEE,\r\n VALUE_OF_FURNITURE1,NO_OF_DAY,[8A6D3_DAY],VALUE_SWIMMING,UNIT_SWIMMING,DAY_SWIMMING,\r\n PUBLICUTILITIES,TEL,PAGER,SUITCASE,GOLFBAG,CAMERA,SERVANT,DRIVER,UPKEEP,\r\n OTHER_BENEFIT1, TOTAL_ACCUM,\r\n PERSONSELF,DAYSELF,\r\n VALUESELF, PERSON8TO20YEAROLD, DAY8TO20YEAROLD,\r\n VALUE8TO20YEAROLD, PERSON3TO7YEAROLD,\r\n DAY3TO7YEAROLD,\r\n  VALUE3TO7YEAROLD,\r\n PERSONL3YEAROLD,DAYL3YEAROLD,\r\n VALUEL3YEAROLD,\r\n SecPctBASE_SALARY,\r\n COST_OF_HOME,\r\n HOME_PASSAGE_SELF,HOME_PASSAGE_WIFE,HOME_PASSAGE_CHILD,QHQ_STATUS,\r\n INTEREST_PAYMENT,\r\n LIFE_INSURANCE, \r\n FREE_HOLIDAY, \r\n EDUCATIOANL_EXPENSE,\r\n  NON_MONETORY_AWARD, \r\n CLUD_FEE,\r\n ASSET_GAIN,\r\n VEHICLE_COST,\r\n CAR_BENEFIT1,TOTAL_BENEFIT,\r\n REMARK,RECORD_INDICATOR,FILLER_2,S45,GRATUITY_REMARK,DETAIL_SHARE,\r\n RETIRE_NAME,OVERSEA_FROM,OVERSEA_TO," +
                Query.Decrypt("SUPP_EE", PayrollSession.IsEncrypt) + " SUPP_EE," +
                Query.Decrypt("SUPP_ER", PayrollSession.IsEncrypt) + " SUPP_ER,VARIANCE_ER,\r\n" +
                Query.Decrypt("VOL_EE", PayrollSession.IsEncrypt) + " VOL_EE," +
                Query.Decrypt("VOL_ER", PayrollSession.IsEncrypt) + " VOL_ER,BENEFIT_REMARK,\r\n" +
                " TAX_REMARK,LUMPSUM_DESC1,LUMPSUM_DESC2,PR_CONT_STATUS,RENOUNCEMENT_SPR,EXEMPT_IND," +
                Query.Decrypt("EXEMPT_INCOME", PayrollSession.IsEncrypt) + " EXEMPT_INCOME,\r\n INC_BORNE_EE,INC_BORNE_ER,RETRENCH_APPR_DATE,RETRENCH_APPROVED,CESSATION_PROVISIONS,NO_OF_EMP_SHARE,\r\n INCOME_TAX,id,\r\n " +
                Query.Decrypt("DIRECTOR_FEE", PayrollSession.IsEncrypt) + " DIRECTOR_FEE,\r\n ACCRUED_2, FUND_PAID_EMPLOYER, PROFIT, VALUE_OF_FURNITURE, TOTAL_OF_FURNITURE,\r\n FURNITURE_RENT, FURNITURE_VALUE, FURNITURE_INDICATOR,\r\n HOTEL_ACCOMMODATION, HOTEL_AMT\r\n FROM IRDX8A WHERE [YEAR] = '" +
                SqlEscape(Year) + "' AND EMPCODE = '" + SqlEscape(EMP_NO) + "' " + " AND REC_ID= '" + SqlEscape(AddType) + "' " + SearchBy + SortBy;

            if (!DbConn.OpenTable(sSQL, sTableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// IR8A_ADJ_GetByEMP_NO
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="sTableName"></param>
        /// <param name="EMP_NO"></param>
        /// <param name="Year"></param>
        /// <param name="SearchBy"></param>
        /// <param name="SortBy"></param>
        /// <returns></returns>
        public bool IR8A_ADJ_GetByEMP_NO(ref DbConnect DbConn, string sTableName, string EMP_NO, string Year, string BatchInd, string YearType, string CompanyCode, string SearchBy, string SortBy)
        {
            // SetColumnsEncryptionSql turns these names into the select-list text placed after
            // COMPANYCODE in the query below, so the list must stay a valid column list.
            string EncryptedCols = SetColumnsEncryptionSql(new string[] { "BONUS","GROSSWAGE","ENTERAMT","TRANSAMT","OTHERAMT",
                                                                          "FUNDAMT","NSPAMT","GRATUITYAMT","RETIREAMT","PENSIONAMT",
                                                                          "COMMISSIONAMT","TOTAL","VALUEINKIND","DIRECTORFEE","VARIANCE",
                                                                          "CPFEE","FOOD","PAYMENT_IN_LIEU","LEAVEPAY","VOLEMPEE",
                                                                          "VOLEMPER","PROFIT","MOSQ","GRATUITY1","GRATUITY2",
                                                                          "GRATUITY3","GRATUITY4","GRATUITY5","OTHER_FUND","PROFIT_BEFORE_2003",
                                                                          "PROFIT_AFTER_2003","LIPD"});

            // srno numbers the returned rows starting at 1. [TYPE] is matched against YearType,
            // and SearchBy is appended straight after the closing quote of the company code, so it
            // must start with a space.
            string sSQL = "SELECT ROW_NUMBER() OVER(ORDER BY EMPCODE DESC) AS 'srno', \r\n IRYEAR, EMPCODE, TYPE, BATCH_IND, ISSINDA, ISCDAC, ISMOSQ, ISEUCF, ISCOMC, PAIDCPF, ID, COMPANYCODE,\r\n " + EncryptedCols + "\r\n" +
                " FROM IR8A_ADJ WHERE [IRYEAR] = '" + SqlEscape(Year) + "' AND EMPCODE = '" + SqlEscape(EMP_NO) + "' AND BATCH_IND='" + SqlEscape(BatchInd) + "' AND [TYPE]='" + SqlEscape(YearType) + "' AND COMPANYCODE='" + SqlEscape(CompanyCode) + "'" + SearchBy + SortBy;

            if (!DbConn.OpenTable(sSQL, sTableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
        /// <summary>
        /// IRDX8A_Insert
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="insertItems"></param>
        /// <param name="dataTable"></param>
        /// <param name="WithTrans"></param>
        /// <param name="CompanyCode"></param>
        /// <param name="Year"></param>
        /// <param name="EmpNo"></param>
        /// <param name="BatchIndicator"></param>
        /// <returns></returns>
        public bool IRDX8A_Insert(ref DbConnect DbConn, Dictionary<string, object> insertItems, DataTable dataTable, bool WithTrans,
            string CompanyCode = "", string Year = "", string EmpNo = "", string BatchIndicator = "")
        {
            // The INSERT is first built with a placeholder for every key. For the six listed
            // columns, the placeholder text (ParamSyntax plus the column name) is then replaced
            // inline with the Query.Encrypt expression, so those values go into the SQL text
            // instead of being bound as parameters.
            string sSQL = DbConn.PrepareInsertStatement("IRDX8A", insertItems);

            // insertItems[key].ToString() throws if the value stored under one of these six keys
            // is null.
            if (insertItems.ContainsKey("DIRECTOR_FEE"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "DIRECTOR_FEE", Query.Encrypt(insertItems["DIRECTOR_FEE"].ToString(), PayrollSession.IsEncrypt));
            }
            if (insertItems.ContainsKey("SUPP_EE"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "SUPP_EE", Query.Encrypt(insertItems["SUPP_EE"].ToString(), PayrollSession.IsEncrypt));
            }
            if (insertItems.ContainsKey("VOL_EE"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "VOL_EE", Query.Encrypt(insertItems["VOL_EE"].ToString(), PayrollSession.IsEncrypt));
            }
            if (insertItems.ContainsKey("SUPP_ER"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "SUPP_ER", Query.Encrypt(insertItems["SUPP_ER"].ToString(), PayrollSession.IsEncrypt));
            }
            if (insertItems.ContainsKey("VOL_ER"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "VOL_ER", Query.Encrypt(insertItems["VOL_ER"].ToString(), PayrollSession.IsEncrypt));
            }
            if (insertItems.ContainsKey("EXEMPT_INCOME"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "EXEMPT_INCOME", Query.Encrypt(insertItems["EXEMPT_INCOME"].ToString(), PayrollSession.IsEncrypt));
            }

            // The dictionary is still built from every item, including the six whose placeholders
            // were replaced.
            Dictionary<string, object> queryParam = DbConn.GetParamDictionary(insertItems);

            long bef, aft;
            bef = 0; aft = 0;
            DataTable dt_aft = new DataTable();
            // CHECKSUM_AGG over BINARY_CHECKSUM(*) gives one number for the whole IRDX8A table.
            // Comparing that number before and after the write is how the method decides whether
            // anything changed. NOLOCK lets the read go ahead without waiting on other sessions'
            // locks.
            string sSQL_ = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM IRDX8A WITH (NOLOCK)";

            // The checksum step runs only when CompanyCode is given; with the default empty value,
            // no dirty processing happens. If this read fails, bef stays 0.
            if (CompanyCode != string.Empty && DbConn.FillTable(sSQL_, WithTrans, ref dt_aft))
            {
                // An empty table makes CHECKSUM_AGG return NULL, which comes back as empty text
                // and is read as 0.
                if (dt_aft.Rows[0][0].ToString() == "")
                    bef = 0;
                else
                    bef = Convert.ToInt64(dt_aft.Rows[0][0]);
            }

            // A failed insert returns before the second checksum is taken, so
            // ProcessIsDirtyIndicator is not called.
            if (!DbConn.ExecuteNonQuery(sSQL, WithTrans, queryParam))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Worked case: if bef is 0 because the table was empty and the insert makes aft
            // non-zero, the values differ and the dirty step runs. If both reads fail, both values
            // stay 0 and nothing runs.
            if (CompanyCode != string.Empty)
            {
                sSQL_ = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM IRDX8A WITH (NOLOCK)";

                if (DbConn.FillTable(sSQL_, WithTrans, ref dt_aft))
                {
                    if (dt_aft.Rows[0][0].ToString() == "")
                        aft = 0;
                    else
                        aft = Convert.ToInt64(dt_aft.Rows[0][0]);
                }

                // Only a difference in the checksum triggers ProcessIsDirtyIndicator, which
                // receives the company, year, employee, batch, transaction flag and connection.
                // The method then returns true.
                if (!(bef == aft))
                {
                    ProcessIsDirtyIndicator(CompanyCode, Year, EmpNo, BatchIndicator, WithTrans, DbConn);
                }
            }

            return true;
        }
        /// <summary>
        /// IRDX8A_Update
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="parameter"></param>
        /// <param name="condition"></param>
        /// <param name="WithTrans"></param>
        /// <param name="CompanyCode"></param>
        /// <param name="Year"></param>
        /// <param name="EmpNo"></param>
        /// <param name="BatchIndicator"></param>
        /// <returns></returns>
        public bool IRDX8A_Update(ref DbConnect DbConn, Dictionary<string, object> parameter, Dictionary<string, object> condition,
            bool WithTrans, string CompanyCode = "", string Year = "", string EmpNo = "", string BatchIndicator = "")
        {
            // Builds the UPDATE with SET placeholders from parameter and WHERE placeholders from
            // condition. The same six columns as in IRDX8A_Insert then have their SET placeholders
            // replaced by inline Query.Encrypt expressions.
            string sSQL = DbConn.PrepareUpdateStatement("IRDX8A", parameter, condition);

            // A null value under any of the six encrypted keys throws on ToString before any SQL
            // runs.
            if (parameter.ContainsKey("DIRECTOR_FEE"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "DIRECTOR_FEE", Query.Encrypt(parameter["DIRECTOR_FEE"].ToString(), PayrollSession.IsEncrypt));
            }
            if (parameter.ContainsKey("SUPP_EE"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "SUPP_EE", Query.Encrypt(parameter["SUPP_EE"].ToString(), PayrollSession.IsEncrypt));
            }
            if (parameter.ContainsKey("VOL_EE"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "VOL_EE", Query.Encrypt(parameter["VOL_EE"].ToString(), PayrollSession.IsEncrypt));
            }
            if (parameter.ContainsKey("SUPP_ER"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "SUPP_ER", Query.Encrypt(parameter["SUPP_ER"].ToString(), PayrollSession.IsEncrypt));
            }
            if (parameter.ContainsKey("VOL_ER"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "VOL_ER", Query.Encrypt(parameter["VOL_ER"].ToString(), PayrollSession.IsEncrypt));
            }
            if (parameter.ContainsKey("EXEMPT_INCOME"))
            {
                sSQL = sSQL.Replace(DbConn.ParamSyntax + "EXEMPT_INCOME", Query.Encrypt(parameter["EXEMPT_INCOME"].ToString(), PayrollSession.IsEncrypt));
            }

            // Binds the SET values and the condition values together, and DbConn.ConditionText
            // keeps the two groups apart.
            Dictionary<string, object> queryParam = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);

            long bef, aft;
            bef = 0; aft = 0;
            DataTable dt_aft = new DataTable();
            string sSQL_ = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM IRDX8A WITH (NOLOCK)";

            // The same before-and-after checksum as in IRDX8A_Insert. It is skipped entirely when
            // CompanyCode is empty, and a failed first read leaves bef at 0.
            if (CompanyCode != string.Empty && DbConn.FillTable(sSQL_, WithTrans, ref dt_aft))
            {
                if (dt_aft.Rows[0][0].ToString() == "")
                    bef = 0;
                else
                    bef = Convert.ToInt64(dt_aft.Rows[0][0]);
            }

            if (!DbConn.ExecuteNonQuery(sSQL, WithTrans, queryParam))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }


            // An update that changes nothing in any row leaves the checksum unchanged, so no dirty
            // processing follows.
            if (CompanyCode != string.Empty)
            {
                sSQL_ = "SELECT CHECKSUM_AGG(BINARY_CHECKSUM(*)) FROM IRDX8A WITH (NOLOCK)";

                if (DbConn.FillTable(sSQL_, WithTrans, ref dt_aft))
                {
                    if (dt_aft.Rows[0][0].ToString() == "")
                        aft = 0;
                    else
                        aft = Convert.ToInt64(dt_aft.Rows[0][0]);
                }

                if (!(bef == aft))
                {
                    ProcessIsDirtyIndicator(CompanyCode, Year, EmpNo, BatchIndicator, WithTrans, DbConn);
                }
            }
            return true;
        }

        /// <summary>
        /// IRDX8A_Delete
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="parameter"></param>
        /// <param name="WithTrans"></param>
        /// <returns></returns>
        public bool IRDX8A_Delete(ref DbConnect DbConn, Dictionary<string, object> parameter, bool WithTrans)
        {
            // Unlike insert and update, a delete neither encrypts values nor compares checksums,
            // so ProcessIsDirtyIndicator is not called here.
            string sSQL = DbConn.PrepareDeleteStatement("IRDX8A", parameter);

            Dictionary<string, object> queryParam = DbConn.GetParamDictionary(parameter, DbConn.ConditionText);

            if (!DbConn.ExecuteNonQuery(sSQL, WithTrans, queryParam))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get_IRAS_PARAM
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="sTableName"></param>
        /// <param name="Year"></param>
        /// <returns></returns>
        public bool IRAS_PARAM_GetByYear(ref DbConnect DbConn, string sTableName, string Year)
        {
            // Returns every IR8APARA row for the year, whatever its CO_REG value. The overload
            // below narrows the result to one company.
            string sSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = '" + SqlEscape(Year) + "'";

            if (!DbConn.OpenTable(sSQL, sTableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        public bool IRAS_PARAM_GetByYear(ref DbConnect DbConn, string sTableName, string Year, string CompanyCode)
        {
            // CompanyCode is matched against CO_REG.
            string sSQL = "SELECT * FROM IR8APARA WHERE [YEAR] = '" + SqlEscape(Year) + "' AND CO_REG='" + SqlEscape(CompanyCode) + "'";

            if (!DbConn.OpenTable(sSQL, sTableName))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }


        /// <summary>
        /// GetIRASNalCode()
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public bool GetIRASNalCode(ref DbConnect DbConn, ref DataTable dt)
        {
            // Loads every row into the caller's table through the ref overload of OpenTable.
            sSQL = "SELECT * FROM IRAS_NAT_2007";

            if (!DbConn.OpenTable(sSQL, ref dt))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }


        /// <summary>
        /// GetCountryCode()
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="dtIRcode"></param>
        /// <returns></returns>
        public bool GetCountryCode(ref DbConnect DbConn, ref DataTable dtIRcode)
        {
            DataTable dt = new DataTable();
            dtIRcode = new DataTable();
            // Builds the full code list: each CTY code is prefixed with 'SPR - ' and combined with
            // the plain NAT codes. For example, a CTY code X becomes 'SPR - X' with SORTING '1',
            // while NAT codes get '0' and so sort first. UNION drops rows that are exact
            // duplicates.
            sSQL = @" SELECT CASE WHEN NATIONAL_CODE LIKE '%SPR - %' THEN '1' ELSE '0' END AS SORTING,* FROM( 
 SELECT 'SPR - '+CODE NATIONAL_CODE, [DESC] FROM CODE WHERE CATEGORY = 'CTY'
 UNION 
 SELECT CODE NATIONAL_CODE, [DESC] FROM CODE WHERE CATEGORY = 'NAT' ) A ORDER BY SORTING ";

            if (!DbConn.OpenTable(sSQL, ref dt))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
            {
                // Reads the saved IR8ACODE rows with the same SORTING rule, so both tables share
                // the NATIONAL_CODE and DESC columns that are copied below.
                sSQL = @" SELECT CASE WHEN NATIONAL_CODE LIKE '%SPR - %' THEN '1' ELSE '0' END AS SORTING,* FROM IR8ACODE ORDER BY SORTING ";
                if (!DbConn.OpenTable(sSQL, ref dtIRcode))
                {
                    this.ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                else   //If IR8ACODE has no data, copy all codes
                {
                    // The added rows set only NATIONAL_CODE and DESC, so their SORTING and any
                    // other columns stay empty. They are appended after the sorted rows, exist
                    // only in the returned table and are not written back to IR8ACODE here.
                    if (dtIRcode == null || dtIRcode.Rows.Count == 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            DataRow drNew = dtIRcode.NewRow();
                            drNew["NATIONAL_CODE"] = dr["NATIONAL_CODE"];
                            drNew["DESC"] = dr["DESC"];
                            dtIRcode.Rows.Add(drNew);
                        }
                    }
                    else    //If IR8ACODE has data, add only the missing codes
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Doubling the quotes keeps a code containing an apostrophe valid
                            // inside the DataTable.Select filter literal.
                            string escapePontNat = dr["NATIONAL_CODE"].ToString().Replace("'", "''");
                            DataRow[] drCheck = dtIRcode.Select("NATIONAL_CODE = '" + escapePontNat + "'");
                            if (drCheck == null || drCheck.Length == 0)
                            {
                                DataRow drNew = dtIRcode.NewRow();
                                drNew["NATIONAL_CODE"] = dr["NATIONAL_CODE"];
                                drNew["DESC"] = dr["DESC"];
                                dtIRcode.Rows.Add(drNew);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// GetIrasAddressCountryMapping
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public bool GetIrasAddressCountryMapping(ref DbConnect DbConn, ref DataTable dt)
        {
            // Synchronises before reading, even though the method name says Get. Mappings for
            // countries no longer found in Addresses are deleted, then every new non-blank country
            // is inserted with an empty IrasCountry. The final SELECT runs last, so the returned
            // table reflects both changes. Calling this method therefore writes to
            // IRAS_ADDRESS_COUNTRY.
            sSQL = @"
 DELETE  
 FROM IRAS_ADDRESS_COUNTRY 
 WHERE EmpAddressCountry NOT IN (SELECT DISTINCT COUNTRY FROM Addresses); 
 INSERT INTO IRAS_ADDRESS_COUNTRY (EmpAddressCountry, IrasCountry) 
 SELECT DISTINCT COUNTRY, '' 
 FROM Addresses WHERE COUNTRY NOT IN (SELECT EmpAddressCountry FROM IRAS_ADDRESS_COUNTRY) AND ISNULL(COUNTRY,'') <> ''; 
 SELECT * FROM IRAS_ADDRESS_COUNTRY; ";

            if (!DbConn.OpenTable(sSQL, ref dt))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// GetIrasCountry()
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public bool GetIrasCountry(ref DbConnect DbConn, ref DataTable dt)
        {
            // Returns each distinct COUNTRY value from IRAS_NAT_2007 once.
            sSQL = "SELECT DISTINCT COUNTRY FROM IRAS_NAT_2007;";

            if (!DbConn.OpenTable(sSQL, ref dt))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// GetIrasAddressCountryMappingBlank
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public bool GetIrasAddressCountryMappingBlank(ref DbConnect DbConn, ref DataTable dt)
        {
            // Runs the same delete and insert synchronisation as GetIrasAddressCountryMapping, but
            // returns only the mappings whose IrasCountry is still empty, including the rows just
            // inserted.
            sSQL = @"
 DELETE  
 FROM IRAS_ADDRESS_COUNTRY 
 WHERE EmpAddressCountry NOT IN (SELECT DISTINCT COUNTRY FROM Addresses); 
 INSERT INTO IRAS_ADDRESS_COUNTRY (EmpAddressCountry, IrasCountry) 
 SELECT DISTINCT COUNTRY, '' 
 FROM Addresses WHERE COUNTRY NOT IN (SELECT EmpAddressCountry FROM IRAS_ADDRESS_COUNTRY) AND ISNULL(COUNTRY,'') <> ''; 
 SELECT * FROM IRAS_ADDRESS_COUNTRY WHERE IrasCountry =''; ";

            if (!DbConn.OpenTable(sSQL, ref dt))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }

        public string GetCompanyRegistration(string CompanyCode, ref DbConnect DbConn)
        {
            string _RegistrationNumber = string.Empty;
            DataTable _tempDT = new DataTable();

            // Opens the connection itself before the query, so callers need not open it first.
            DbConn.OpenConnection();
            string sSQL = "SELECT RegistrationNumber FROM COMPANIES WHERE COMPANYCODE='" + SqlEscape(CompanyCode) + "'";

            if (!DbConn.OpenTable(sSQL, _tempDT))
            {
                ErrMsg = DbConn.ErrMsg;
                return string.Empty;
            }

            // A missing company returns an empty string just as a failed query does; only a failed
            // query also sets ErrMsg.
            if (_tempDT.Rows.Count == 0)
                return string.Empty;

            // Takes the first column of the first row and trims it. A database NULL becomes an
            // empty string through Convert.ToString.
            _RegistrationNumber = Convert.ToString(_tempDT.Rows[0].ItemArray[0]).Trim();
            return _RegistrationNumber;
        }

        /// <summary>
        /// Get Employee Address
        /// </summary>        
        /// <param name="dt"></param>
        /// <returns></returns>
        public bool GetAddressByEmpNo(ref DbConnect DbConn, ref DataTable dt, string empno)
        {
            sSQL = "SELECT E.ADDR1,E.ADDR2,E.ADDR3,E.POSTAL_CODE,E.TERMINATION_DATE  FROM EMPLOYEE E WHERE E.EMP_NO='" + SqlEscape(empno) + "'";

            // Any table the caller passed in is replaced by a new one, so earlier contents are not
            // kept. Failures are recorded in sErrMsg.
            dt = new DataTable();
            bResult = DbConn.OpenTable(sSQL, ref dt);
            if (!bResult)
            {
                this.sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// get Api status 
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public DataTable GetApiStatusFromWebApiStatus(DbConnect dbConn, string period)
        {
            // A new DAL is built on the caller's connection for each call, and rows are matched on
            // the fixed API name "Iras" and the given period.
            WebAPIStatusDAL aPIStatusDAL = new WebAPIStatusDAL(dbConn);
            DataTable resultDT = aPIStatusDAL.LoadByApiNameAndPeriod("Iras", period, dbConn);
            return resultDT;
        }

        /// <summary>
        /// get Api key 
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public string GetApiKeyFromWebApi(DbConnect dbConn)
        {
            WebAPIDAL webAPIDAL = new WebAPIDAL(dbConn);
            // Looks up the APIKEY value under the fixed API name "Iras" and the fixed second key
            // shown.
            string resultDT = webAPIDAL.GetParamValue("Iras", "EVVIRIO", "APIKEY", dbConn);
            // A missing or empty key throws instead of returning a value. The inner exception
            // carries the hint about the Param table, so callers must catch it or let it
            // propagate.
            if (string.IsNullOrEmpty(resultDT)) throw new Exception("API Key is not found in the database.", new Exception("Known Solution: Set the API Key in Param table"));
            return resultDT;
        }


        /// <summary>
        /// get info 
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="type"></param>
        /// <param name="clientName"></param>
        /// <returns></returns>
        public DataTable GetInfoFromWebApi(DbConnect dbConn, string type, string clientName)
        {
            // Passes type and clientName straight to WebAPIDAL.GetInfo on the caller's connection
            // and returns its table unchanged.
            WebAPIDAL webAPIDAL = new WebAPIDAL(dbConn);
            DataTable resultDT = webAPIDAL.GetInfo(type, clientName, dbConn);
            return resultDT;
        }

        /// <summary>
        /// insert webApiStatus
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool InsertApiStatus(DbConnect dbConn, WebAPIStatus status)
        {
            // Returns whatever the DAL's Insert reports; this method does not set ErrMsg on
            // failure.
            WebAPIStatusDAL statusDAL = new WebAPIStatusDAL(dbConn);
            bool result = statusDAL.Insert(status, dbConn);
            return result;

        }

        /// <summary>
        /// get Credential From WebApi
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="apiName"></param>
        /// <param name="clientName"></param>
        /// <returns></returns>
        public DataTable GetCredentialFromWebApi(DbConnect dbConn, string apiName, string clientName)
        {
            // Passes apiName and clientName straight to WebAPIDAL.GetCredential and returns its
            // table unchanged.
            WebAPIDAL webAPIDAL = new WebAPIDAL(dbConn);
            DataTable resultDT = webAPIDAL.GetCredential(apiName, clientName, dbConn);
            return resultDT;
        }
    }
}
