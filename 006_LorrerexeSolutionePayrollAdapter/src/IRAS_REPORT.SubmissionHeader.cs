/*
 * Fetches the employer header row for an IRAS submission: payer type, year, payer ID, authorised
 * person, contact details, registration number and company name. The caller's `item` sets the
 * year, company and country filters. The WHERE clause depends on whether `item` is an MCO version
 * for 2017 or later. The query text, the result flag and any error message pass through the
 * instance fields `sSQL`, `bResult` and `sErrMsg`.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Doubles single quotes so a value cannot close its SQL literal, e.g. O'Neil becomes
        /// O''Neil. Null stays null and concatenates as an empty string.
        /// </summary>
        private static string EscapeHeaderSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public bool GeteSubmissionHeader(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dtHeader)
        {
            // `Convert.ToInt32` runs only when `IsMcoVersion` is true. A non-numeric year such as
            // "" then throws `FormatException`.
            if (item.IsMcoVersion && (Convert.ToInt32(item.sYear) >= 2017))
            {
                sSQL = @"
 SELECT TOP 1 I.COMPANY_TYPE,I.[YEAR],I.PAYER_ID,I.AUTHORISED_PERSON,I.DESIGNATION,I.EMAIL_ADDR,I.TELNO,
 C.REGISTRATIONNUMBER,C.COMPANYNAME,I.TELNO AS PHONENUMBER,I.COMM_PAYMENT,[1998_BONUS_DECLARED],I.ERIS_DATE 
 FROM IR8APARA I,COMPANIES C, COMPANIES_COUNTRIES CC,ADDRESSES A
 WHERE  C.COMPANYCODE = CC.COMPANYCODE
 AND C.COMPANYCODE = A.COMPANYCODE
 AND A.ADDRESSTYPE = 'C'
 AND I.[YEAR]='" + EscapeHeaderSqlValue(item.sYear) + @"'
 AND C.RegistrationNumber='" + EscapeHeaderSqlValue(item.sRCBNo) + @"'
 AND CC.COUNTRY = '" + EscapeHeaderSqlValue(item.sCountryName) + @"'
 AND I.CO_REG = C.RegistrationNumber";

                // "ALL" spans every company with that registration number. Any other code narrows
                // the match to that one company.
                if (item.sCompanyCode != "ALL") {
                    sSQL = @"
 SELECT TOP 1 I.COMPANY_TYPE,I.[YEAR],I.PAYER_ID,I.AUTHORISED_PERSON,I.DESIGNATION,I.EMAIL_ADDR,I.TELNO,
 C.REGISTRATIONNUMBER,C.COMPANYNAME,I.TELNO AS PHONENUMBER,I.COMM_PAYMENT,[1998_BONUS_DECLARED],I.ERIS_DATE 
 FROM IR8APARA I,COMPANIES C, COMPANIES_COUNTRIES CC,ADDRESSES A
 WHERE  C.COMPANYCODE = CC.COMPANYCODE
 AND C.COMPANYCODE = A.COMPANYCODE
 AND A.ADDRESSTYPE = 'C'
 AND I.[YEAR]='" + EscapeHeaderSqlValue(item.sYear) + @"'
 AND C.RegistrationNumber='" + EscapeHeaderSqlValue(item.sRCBNo) + @"'
 AND CC.COUNTRY = '" + EscapeHeaderSqlValue(item.sCountryName) + @"'
 AND C.COMPANYCODE='" + EscapeHeaderSqlValue(item.sCompanyCode) + @"'
 AND I.CO_REG = C.RegistrationNumber";
                }
            }
            else
            {
                // Here the `IR8APARA` row matches by company code, by registration number, or when
                // both are blank. Without TOP 1 this can return several rows.
                sSQL = @"
 SELECT I.COMPANY_TYPE,I.[YEAR],I.PAYER_ID,I.AUTHORISED_PERSON,I.DESIGNATION,I.EMAIL_ADDR,I.TELNO,
 C.REGISTRATIONNUMBER,C.COMPANYNAME,I.TELNO AS PHONENUMBER,I.COMM_PAYMENT,[1998_BONUS_DECLARED],I.ERIS_DATE 
 FROM IR8APARA I,COMPANIES C, COMPANIES_COUNTRIES CC,ADDRESSES A
 WHERE  C.COMPANYCODE = CC.COMPANYCODE
 AND C.COMPANYCODE = A.COMPANYCODE
 AND A.ADDRESSTYPE = 'C'
 AND I.[YEAR]='" + EscapeHeaderSqlValue(item.sYear) + @"'
 AND C.COMPANYCODE='" + EscapeHeaderSqlValue(item.sCompanyCode) + @"'
 AND CC.COUNTRY = '" + EscapeHeaderSqlValue(item.sCountryName) + @"'
 AND (I.COMPANY_CODE = C.CompanyCode OR I.CO_REG = C.RegistrationNumber OR (ISNULL(I.COMPANY_CODE, '') = '' AND ISNULL(I.CO_REG, '') = ''))";
            }

            // Reset so the caller gets an empty table rather than a stale one when nothing
            // matches.
            dtHeader = new DataTable();
            bResult = DbConn.OpenTable(sSQL, true, "tempHeader");

            if (bResult == false)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // A successful query with zero rows still returns true, leaving `dtHeader` empty.
                if (DbConn.dbDataSet.Tables["tempHeader"] != null && DbConn.dbDataSet.Tables["tempHeader"].Rows.Count > 0)
                {
                    dtHeader = DbConn.dbDataSet.Tables["tempHeader"];
                }
                return bResult;
            }
        }
    }
}
