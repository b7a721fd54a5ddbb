/*
 * Gathers data for an IRAS submission report. It looks up a company's name and address by company
 * code or registration number and country, lists employees hired after the period end, adds
 * share-option gains to gross-pay rows, and inserts default IRDX8A rows. The methods share the
 * sSQL, bResult and sErrMsg fields, so each call overwrites the previous call's statement and
 * status. On a database failure a method copies DbConn.ErrMsg into ErrMsg and returns false. Query
 * results are left in DbConn.dbDataSet under fixed table names (TempCompName, TempCompAddress,
 * tempStockOption), and callers read them from there.
 */
using System;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using System.Data;
using ObjectLayer;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// IRAS Submission Report Preparation part 
    /// </summary>
    public partial class IRAS_REPORT
    {
        #region Declaration Section
        /// <summary>
        /// Holds the last DbConnect error message copied on failure, read and written through
        /// ErrMsg.
        /// </summary>
        private string sErrMsg;
        /// <summary>
        /// Result of the most recent database call; the company, stock and employee methods return
        /// this value.
        /// </summary>
        private bool _bResult;
        /// <summary>
        /// Last statement built by a method, replaced on every call; GetInvalidEmployee uses a
        /// local string instead.
        /// </summary>
        private string _sSQL;
        private string _SPERIODALL;
        private string _COMPANYCODE;
        #endregion


        #region Propertise Section
        /// <summary>
        /// this error message property 
        /// </summary>
        public System.String ErrMsg
        {
            set
            {
                sErrMsg = value;
            }
            get
            {
                return sErrMsg;
            }
        }

        /// <summary>
        /// Custom Message proerty to get as a return value
        /// </summary>
        public System.String CustomMessage
        {
            get
            {
                return _CustomMessage;
            }
            set
            {
                _CustomMessage = value;
            }
        }

        /// <summary>
        /// this bresult variable is set to false when some error occures
        /// </summary>
        protected System.Boolean bResult
        {
            get
            {
                return _bResult;
            }
            set
            {
                _bResult = value;
            }
        }

        /// <summary>
        /// this is the SQL string  variable used for executing all purposes object
        /// </summary>
        protected System.String sSQL
        {
            get
            {
                return _sSQL;
            }
            set
            {
                _sSQL = value;
            }
        }

        /// <summary>
        /// this is the period string variable
        /// </summary>
        protected System.String sPeriodAll
        {
            get
            {
                return _SPERIODALL;
            }
            set
            {
                _SPERIODALL = value;
            }
        }

        /// <summary>
        /// this is the company code string variable
        /// </summary>
        protected System.String sCompanyCode
        {
            get
            {
                return _COMPANYCODE;
            }
            set
            {
                _COMPANYCODE = value;
            }
        }




        #endregion

        #region Company Informations

        /// <summary>
        /// Picks one of three queries. With an RCB and a real code, it matches registration number,
        /// code and country. With an RCB and "ALL", it matches any company in that country with
        /// that registration number, except the "ALL" row, and takes one row. With no RCB, it
        /// matches by code and country. It returns true even when nothing matches.
        /// </summary>
        public bool GetCompanyNameByCode(ref DbConnect DbConn, Boolean bWithTrans, String sCompanyCode, String sCountry, String RCB, ref String sCompanyName)
        {
            // Only an exactly empty RCB selects the code-only query.
            if (RCB != string.Empty)
            {
                if (sCompanyCode != "ALL")
                    sSQL = "SELECT TOP 1 C.COMPANYNAME,C.REGISTRATIONNUMBER FROM COMPANIES C,COMPANIES_COUNTRIES CC  WHERE C.RegistrationNumber = '" + EscapeSqlLiteral(RCB) + "' AND C.CompanyCode = '" + EscapeSqlLiteral(sCompanyCode) + "'  AND C.CompanyCode=CC.CompanyCode AND CC.Country='" + EscapeSqlLiteral(sCountry) + "'";
                else
                    sSQL = "SELECT TOP 1 C.COMPANYNAME,C.REGISTRATIONNUMBER FROM COMPANIES C,COMPANIES_COUNTRIES CC  WHERE C.RegistrationNumber = '" + EscapeSqlLiteral(RCB) + "' AND C.CompanyCode=CC.CompanyCode AND CC.Country='" + EscapeSqlLiteral(sCountry) + "' AND C.CompanyCode <> 'ALL'";
            }
            else
            {
                sSQL = "SELECT C.COMPANYNAME,C.REGISTRATIONNUMBER FROM COMPANIES C,COMPANIES_COUNTRIES CC  WHERE C.CompanyCode = '" + EscapeSqlLiteral(sCompanyCode) + "' AND C.CompanyCode=CC.CompanyCode AND CC.Country='" + EscapeSqlLiteral(sCountry) + "'";
            }

            // OpenTable stores the rows in dbDataSet as "TempCompName", and the method then reads
            // that named table back.
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "TempCompName");

            if (!bResult)
            {
                this.sErrMsg = DbConn.ErrMsg;
                return this.bResult;
            }
            else
            {

                // When the table is missing or has no rows, sCompanyName keeps the value the
                // caller passed in, and the method still reports success.
                if (DbConn.dbDataSet.Tables["TempCompName"] != null && DbConn.dbDataSet.Tables["TempCompName"].Rows.Count > 0)
                {
                    sCompanyName = DbConn.dbDataSet.Tables["TempCompName"].Rows[0]["COMPANYNAME"].ToString().Trim();
                }
                return this.bResult;
            }
        }
        /// <summary>
        /// Builds a single-row table of authorised person, designation, address, phone and company
        /// name for the year, then adds it to DbConn.dbDataSet as "TempCompAddress". Year is
        /// converted only when RCB is non-empty, thanks to short-circuiting, and a non-numeric Year
        /// then throws. Example: Year "2016" with RCB "X" uses the code-based query.
        /// </summary>
        public bool GetCompanyAddress(ref DbConnect DbConn, bool bWithTrans, String sCompanyCode, String sCountry, String Year, String RCB)
        {
            DataTable tempCompanyAddress = new DataTable("TempCompAddress");

            // [270] - Added Logic to get Latest company address
            if (RCB != string.Empty && !(Convert.ToInt32(Year) < 2017))
            {
                // For 2017 onward, the IR8APARA row is tied by CO_REG and EMAIL_ADDR is included;
                // "ALL" drops the company-code filter, so any company with that registration
                // number can supply the address.
                sSQL = " SELECT TOP 1 I.AUTHORISED_PERSON,I.AUTO_COMPUTE_RESIDENCE,I.DESIGNATION,RTRIM(A.Address1)Address1,RTRIM(A.Address2)Address2,RTRIM(A.Address3)Address3,RTRIM(A.Postal)Postal,RTRIM(C.CompanyName)CompanyName,RTRIM(I.TELNO)TEL,I.ERIS_DATE,C.REGISTRATIONNUMBER,I.EMAIL_ADDR FROM IR8APARA I,ADDRESSES A,Companies C WHERE [YEAR]='" + EscapeSqlLiteral(Year) + "' AND C.RegistrationNumber='" + EscapeSqlLiteral(RCB) + "' AND ADDRESSTYPE='C' AND C.CompanyCode = A.COMPANYCODE AND I.CO_REG = C.RegistrationNumber " + (sCompanyCode != "ALL" ? " AND C.COMPANYCODE='" + EscapeSqlLiteral(sCompanyCode) + "'" : "" + "");

            }
            else
            {
                // This query has no EMAIL_ADDR column. It accepts an IR8APARA row linked by
                // company code, by registration number, or one with both fields blank.
                sSQL = " SELECT TOP 1 I.AUTHORISED_PERSON,I.AUTO_COMPUTE_RESIDENCE,I.DESIGNATION,RTRIM(A.Address1)Address1,RTRIM(A.Address2)Address2,RTRIM(A.Address3)Address3,RTRIM(A.Postal)Postal,RTRIM(C.CompanyName)CompanyName,RTRIM(I.TELNO)TEL,I.ERIS_DATE,C.REGISTRATIONNUMBER FROM IR8APARA I,ADDRESSES A,Companies C WHERE [YEAR]='" + EscapeSqlLiteral(Year) + "' AND C.COMPANYCODE='" + EscapeSqlLiteral(sCompanyCode) + "' AND ADDRESSTYPE='C' AND C.CompanyCode = A.COMPANYCODE AND (I.COMPANY_CODE = C.CompanyCode OR I.CO_REG = C.RegistrationNumber OR (ISNULL(I.COMPANY_CODE, '') = '' AND ISNULL(I.CO_REG, '') = ''))";
            }

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref tempCompanyAddress);

            if (!bResult)
            {
                this.sErrMsg = DbConn.ErrMsg;
                return this.bResult;
            }
            else
            {

                // The key on CompanyName lets callers use Rows.Find by name. The DataSet must not
                // already hold a table named TempCompAddress, or Add throws.
                tempCompanyAddress.PrimaryKey = new DataColumn[] { tempCompanyAddress.Columns["CompanyName"] };
                DbConn.dbDataSet.Tables.Add(tempCompanyAddress);
                return this.bResult;
            }
        }

        /// <summary>
        /// Fills dt with the listed employees whose HIRED_DATE is later than item.dToDate, ordered
        /// by EMP_NO, and returns true on success.
        /// </summary>
        public bool GetInvalidEmployee(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt)
        {
            // The date is written as MM-dd-yyyy. A list such as "A01, 'B02'" becomes IN
            // ('A01','B02') through EscapeSqlInList.
            String sql = "SELECT EMP_NO,EMP_NAME,DEPARTMENT_CODE,HIRED_DATE FROM EMPLOYEE  WHERE HIRED_DATE > '" + item.dToDate.ToString("MM-dd-yyyy") + "' AND EMP_NO IN ('" + EscapeSqlInList(item.sEmployeeList) + "') ORDER BY EMP_NO";
            bResult = DbConn.FillTable(sql, true, ref dt);

            if (!bResult)
            {
                this.sErrMsg = DbConn.ErrMsg;
                return this.bResult;
            }
            return true;
        }


        #endregion

        #region Calculate Stock Values

        /// <summary>
        /// Loads APPD8B share rows for the year and employees that have a SHARE_TYPE, limited to
        /// one company when IsMcoVersion is set. It then adds each employee's gains into the
        /// matching dtGross row. dtGross needs EMP_NO, ID_NOS, PROFIT, PROFIT_BEFORE_2003 and
        /// PROFIT_AFTER_2003 columns.
        /// </summary>
        public bool GetStockOptionValue(DataTable dtGross, ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            sSQL = @" SELECT EMP_NO, SHARE_TYPE,GROSS_SOG,DATE_SOG FROM  APPD8B WHERE [YEAR] = '" + EscapeSqlLiteral(item.sYear) + "' AND EMP_NO IN ('" + EscapeSqlInList(item.sEmployeeList) + @"')
 AND SHARE_TYPE <> '' AND SHARE_TYPE IS NOT NULL" + (item.IsMcoVersion ? " " + "" + " AND COMPANYCODE = '" + EscapeSqlLiteral(item.sCompanyCode) + "'" : "" + "");
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempStockOption");

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return this.bResult;
            }
            else
            {
                DataTable dtStockTemp = DbConn.dbDataSet.Tables["tempStockOption"];
                // With no share rows, dtGross is left unchanged and the method still returns the
                // successful bResult.
                if (dtStockTemp.Rows != null && dtStockTemp.Rows.Count > 0)
                {

                    foreach (DataRow dr in dtGross.Rows)
                    {
                        DataRow[] drstock = null;
                        // DataTable.Select filter expression; the trimmed gross EMP_NO must equal
                        // the stored EMP_NO text exactly.
                        drstock = dtStockTemp.Select("EMP_NO='" + EscapeSqlLiteral(dr["EMP_NO"].ToString().Trim()) + "'");
                        if (drstock.Length > 0)
                            CalcuateStock(drstock, dr);
                    }

                }
                return this.bResult;
            }
        }

        /// <summary>
        /// Adds each share row's GROSS_SOG into the gross row. Example with GROSS_SOG 1000: ESOW
        /// adds 1000 to PROFIT_AFTER_2003 and PROFIT. A non-ESOW row dated 2002-06-30 adds 1000 to
        /// PROFIT_BEFORE_2003 only when ID_NOS is "E", and PROFIT stays unchanged. A row dated
        /// 2003-01-01 or later adds to PROFIT_AFTER_2003 and PROFIT.
        /// </summary>
        protected void CalcuateStock(DataRow[] new_stock_row, DataRow drgross)
        {
            foreach (DataRow drCal in new_stock_row)
            {
                // Blank totals are set to 0 first, because Convert.ToDecimal throws on an empty
                // string or DBNull.
                if (drgross["PROFIT_BEFORE_2003"].ToString().Trim() == String.Empty) drgross["PROFIT_BEFORE_2003"] = 0;
                if (drgross["PROFIT_AFTER_2003"].ToString().Trim() == String.Empty) drgross["PROFIT_AFTER_2003"] = 0;
                if (drgross["PROFIT"].ToString().Trim() == String.Empty) drgross["PROFIT"] = 0;

                // A blank gain is written back as 0 into the tempStockOption row itself.
                if (string.IsNullOrEmpty(drCal["GROSS_SOG"].ToString()))
                    drCal["GROSS_SOG"] = 0;

                if (drCal["SHARE_TYPE"].ToString().Trim() == "ESOW")
                {
                    drgross["PROFIT_AFTER_2003"] = Convert.ToDecimal(drgross["PROFIT_AFTER_2003"]) + Convert.ToDecimal(drCal["GROSS_SOG"]);
                    drgross["PROFIT"] = Convert.ToDecimal(drgross["PROFIT"]) + Convert.ToDecimal(drCal["GROSS_SOG"]);
                }
                else
                {
                    // A non-ESOW row without DATE_SOG adds nothing, and so does a pre-2003 row for
                    // a non-"E" employee.
                    if (drCal["DATE_SOG"] != null && drCal["DATE_SOG"].ToString().Trim() != String.Empty)
                    {
                        if (Convert.ToDateTime(drCal["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                        {
                            if (drgross["ID_NOS"].ToString().Trim() == "E")//-- For Executives Only (Sec 13)
                            {
                                drgross["PROFIT_BEFORE_2003"] = Convert.ToDecimal(drgross["PROFIT_BEFORE_2003"]) + Convert.ToDecimal(drCal["GROSS_SOG"]);//--Section 12(1)(c)
                            }
                        }
                        else
                        {
                            drgross["PROFIT_AFTER_2003"] = Convert.ToDecimal(drgross["PROFIT_AFTER_2003"]) + Convert.ToDecimal(drCal["GROSS_SOG"]);//--Section 10(1)(f)
                            drgross["PROFIT"] = Convert.ToDecimal(drgross["PROFIT"]) + Convert.ToDecimal(drCal["GROSS_SOG"]);
                        }
                    }
                }
            }
        }

        #endregion

        #region  Inserting into TABLE DETAIL SHARE

        /// <summary>
        /// this is funcion is to insert ir8a record in IRDX8A table for benefit of individuals
        /// </summary>
        /// <remarks>need for capturing indicator taxable or non taxable</remarks>
        /// <param name="Dbconn">dbConnection varaible</param>
        /// <param name="bWithTrans">boolean variavle</param>
        /// <param name="empno">string variable</param>
        /// <returns>boolean</returns>
        protected bool InsertIRDX8ARecordForBenefitIndind(ref DbConnect Dbconn, bool bWithTrans, CommonClass item, string empno)
        {
            // Inserts a default IRDX8A row with "NA" remarks, zero employee shares, ID_TYPE "F"
            // and INCOME_TAX "N". sBatchIndicator fills both REC_ID and BATCH_IND. It returns
            // false and sets ErrMsg when the insert fails.
            sSQL = @"INSERT INTO IRDX8A 
 ([EMPCODE], 
 [YEAR], 
 [REC_ID], 
 [GRATUITY_REMARK], 
 [DETAIL_SHARE], 
 [BENEFIT_REMARK], 
 [LUMPSUM_DESC1], 
 [LUMPSUM_DESC2], 
 [TAX_REMARK], 
 [NO_OF_EMP_SHARE], 
 [ID_TYPE],
 [BATCH_IND],
 [COMPANYCODE],
 [INCOME_TAX]) 
 VALUES('" + EscapeSqlLiteral(empno) + @"', 
 '" + EscapeSqlLiteral(item.sYear) + @"', 
 '" + EscapeSqlLiteral(item.sBatchIndicator) + @"', 
 'NA',
 'NA',
 'NA',
 'NA',
 'NA',
 'NA',
 '0',
 'F',
 '" + EscapeSqlLiteral(item.sBatchIndicator) + @"', 
 '" + EscapeSqlLiteral(item.sCompanyCode) + @"',
 'N');";

            bResult = Dbconn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = Dbconn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        #endregion

        /// <summary>
        /// Splits on commas, trims spaces and single quotes from each entry, passes each through
        /// EscapeSqlLiteral, and joins the entries with "','" so that the caller's outer quotes
        /// close the list. A null list returns null, which concatenation turns into IN ('').
        /// </summary>
        private static string EscapeSqlInList(string list)
        {
            if (list == null)
                return null;
            return string.Join("','", list.Split(',').Select(s => EscapeSqlLiteral(s.Trim(' ', '\''))));
        }
    }
}
