/*
 * Builds a pipe-delimited text export with one line per employee from rows that LhdnDAL returns
 * for the values in param, which must include ER_INCO_NO and Year. It opens its own connection in
 * this.db and adds the employer's company reference to param as CompanyIn. It then loads the main
 * employee rows, a table of extra income entries keyed by EMP_NO, and the year's tax-exemption
 * rows. Each branch that writes a field group writes the same number of fields, with empty slots
 * where data is absent. Employees whose dialing code is missing or does not match get no line;
 * they are listed in an error block after the data. The connection is closed on both success and
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore;
using System.Web.Script.Serialization;
using Lorrerex.Misc2;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;
using System.Configuration.Internal;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, IReportBAL
    {
        /// <summary>
        /// Returns the whole export in a StringBuilder. Because param is filled with
        /// Dictionary.Add, param must not already contain CompanyIn, Period1, Period3 or LoginYear,
        /// or Add throws ArgumentException. When the method returns, param still holds CompanyIn,
        /// but the three period keys are removed again before the rows are processed.
        /// </summary>
        public StringBuilder GetCP22A_TextFile(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                StringBuilder strResult = new StringBuilder();

                // The connection is kept in this.db. The DAL calls below share it, and both exit
                // paths close it. IsEncrypt is copied from the access token before OpenConnection
                // is called.
                Lorrerex.DbUtil.DbToken dbtokenPayroll = MiscBAL.initsqlserverDbToken(accessTokenDB);
                this.db = new Lorrerex.DbUtil.DbConnect();
                this.db.IsEncrypt = accessTokenDB.IsEncrypt;
                this.db.OpenConnection(dbtokenPayroll);

                DataSet data = new DataSet();


                StatutoryBAL statutoryBAL = new StatutoryBAL();
                // Looks up the employer's company value for the FORM_E type using ER_INCO_NO. It
                // is handed to the DAL queries through param under the key CompanyIn.
                string strCompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");
                param.Add("CompanyIn", strCompanyIn);

                LhdnDAL LhdnDAL = new LhdnDAL();

                // The DAL reports failures through db.ErrMsg rather than by throwing. Each query
                // is therefore followed by a check that turns a non-empty message into an
                // exception. The catch block at the end handles it after closing the connection.
                DataTable dt = LhdnDAL.GetCP22A_TextFile(this.db, param);
                if (!string.IsNullOrEmpty(this.db.ErrMsg))
                {
                    throw new Exception(db.ErrMsg);
                }
                // Extra income entries for all employees, fetched once and filtered per employee
                // further down. At most the first three matches for an employee reach the output;
                // any others are not written.
                DataTable dt_GetCP22A_AC = LhdnDAL.Get_EMPCP22AC(this.db, param);
                if (!string.IsNullOrEmpty(this.db.ErrMsg))
                {
                    throw new Exception(db.ErrMsg);
                }

                // Collects one message per employee whose line is skipped because of a
                // dialing-code problem. The messages are appended to the result only after every
                // data line.
                string ErrorString = string.Empty;
                // With no main rows, nothing below runs: the exemption table is never loaded, no
                // error block is written, and the result is an empty builder.
                if (dt.Rows.Count > 0)
                {

                    StringBuilder strLine = new StringBuilder();
                    DataTable dt_TaxExemption = new DataTable();
                    IncomeTaxReportDAL incomeTaxReportDAL = new IncomeTaxReportDAL();
                    // GetTaxExemption reads its period range from param, so these keys exist only
                    // for this call. For Year 2023 the range is 202301 to 202312 and LoginYear is
                    // 2023. They are removed straight after, so the caller's dictionary does not
                    // keep them.
                    param.Add("Period1", param["Year"].ToString() + "01");
                    param.Add("Period3", param["Year"].ToString() + "12");
                    param.Add("LoginYear", param["Year"].ToString());
                    dt_TaxExemption = incomeTaxReportDAL.GetTaxExemption(this.db, param);
                    param.Remove("Period1");
                    param.Remove("Period3");
                    param.Remove("LoginYear");
                    foreach (DataRow dr in dt.Rows)
                    {
                        // One builder is reused for every row. Clearing it first keeps a partial
                        // line from the previous employee out of the next one, including a line
                        // abandoned by continue or by a missing dialing code.
                        strLine.Clear();
                        // Only digits are kept, so a value such as AB-12/34 becomes 1234 before
                        // the width check of 10.
                        string trans_value = Regex.Replace(dr["TRANS_VALUE"].ToString().Trim(), "[^\\d]", string.Empty);
                        // Each text field goes through IsExistsMaxLength with its column width,
                        // and each field, empty or not, ends with a pipe. The pipe after the last
                        // field is trimmed when the line is added to the result.
                        strLine.Append(IsExistsMaxLength(trans_value, 10) + "|");
                        strLine.Append(IsExistsMaxLength(dr["COMPANY_NAME"].ToString().Trim(), 80) + "|");
                        strLine.Append(dr["IDENTITY_TYPE"].ToString().Trim() + "|");
                        // The NRIC passes through Removepunctuation before its width check of 12.
                        // The passport number that follows is only trimmed.
                        strLine.Append(IsExistsMaxLength(Removepunctuation(dr["NRIC"].ToString().Trim(), false), 12) + "|");
                        strLine.Append(IsExistsMaxLength(dr["PASSPORT"].ToString().Trim(), 12) + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMP_NAME"].ToString().Trim(), 60) + "|");
                        strLine.Append(IsExistsMaxLength(dr["INCOME_TAX_AC_NO"].ToString().Trim(), 11) + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMAIL"].ToString().Trim(), 60) + "|");
                        // Dates in this line are written exactly as the DAL query returns them as
                        // text; no date conversion or formatting happens here.
                        strLine.Append(dr["HIRED_DATE"].ToString().Trim() + "|");
                        strLine.Append(dr["TERMINATION_DATE"].ToString().Trim() + "|");
                        // MAPCODE, RETIRE_TYPE, MEDAN15, ACCEPTOFFERSCHEME, MARITAL_STATUS and
                        // TOTAL_CHILDREN each get a width of 1.
                        strLine.Append(IsExistsMaxLength(dr["MAPCODE"].ToString().Trim(), 1) + "|");
                        strLine.Append(dr["DATE_NOTIFICATION"].ToString().Trim() + "|");
                        strLine.Append(dr["DATE_OF_BIRTH"].ToString().Trim() + "|");
                        strLine.Append(IsExistsMaxLength(dr["RETIRE_TYPE"].ToString().Trim(), 1) + "|");
                        strLine.Append(IsExistsMaxLength(dr["MEDAN15"].ToString().Trim(), 1) + "|");
                        strLine.Append(IsExistsMaxLength(dr["ACCEPTOFFERSCHEME"].ToString().Trim(), 1) + "|");
                        strLine.Append(IsExistsMaxLength(dr["MARITAL_STATUS"].ToString().Trim(), 1) + "|");
                        strLine.Append(IsExistsMaxLength(dr["TOTAL_CHILDREN"].ToString().Trim(), 1) + "|");

                        // The amount text is split at the decimal point. A fraction of exactly 00
                        // is dropped, so 1500.00 is written as 1500, while 1500.50 is written
                        // unchanged as 1500.50.
                        string[] sa = dr["TOTAL_ELIGIBLE_AMOUNT"].ToString().Split('.');
                        if (sa[1].ToString() == "00") {
                            strLine.Append(sa[0].ToString() + "|"); 
                        } else {
                            strLine.Append(sa[0].ToString() + "." + sa[1].ToString() + "|");
                        }

                        strLine.Append(IsExistsMaxLength(dr["SPOUSE_NAME"].ToString().Trim(), 60) + "|");
                        // All non-alphanumeric characters are stripped from the spouse ID. If
                        // exactly 12 digits remain, the ID is type C: the stripped number goes in
                        // the first ID column and the second stays empty. Anything else, such as
                        // A1234567, is type S, and the original unstripped value goes in the
                        // second column. The chosen type is also stored back into the row. With no
                        // spouse ID, all three fields are empty.
                        string strSpouse_NRIC_Pass = Regex.Replace(dr["SPOUSE_NRIC_PASS"].ToString(), "[^a-zA-Z0-9]", string.Empty);
                        if (!string.IsNullOrEmpty(strSpouse_NRIC_Pass))
                        {
                            if (IsDigitsOnly(strSpouse_NRIC_Pass) && strSpouse_NRIC_Pass.Length == 12)
                            {
                                dr["SPOUSE_IDENTITY_TYPE"] = "C";
                                strLine.Append(dr["SPOUSE_IDENTITY_TYPE"].ToString() + "|");
                                strLine.Append(IsExistsMaxLength(strSpouse_NRIC_Pass, 12) + "|");
                                strLine.Append(string.Empty + "|");
                            }
                            else
                            {
                                dr["SPOUSE_IDENTITY_TYPE"] = "S";
                                strLine.Append(dr["SPOUSE_IDENTITY_TYPE"].ToString() + "|");
                                strLine.Append(string.Empty + "|");
                                strLine.Append(IsExistsMaxLength(dr["SPOUSE_NRIC_PASS"].ToString(), 12) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }


                        // The spouse tax number is not trimmed before its width check of 11,
                        // unlike the employee's own tax number.
                        strLine.Append(IsExistsMaxLength(dr["SPOUSE_INCOME_TAX_AC_NO"].ToString(), 11) + "|");

                    // Phone output depends on the employee's country dialing code. An empty code
                    // records an error. Everything from here to the end of the line is built
                    // inside the else branch, so that employee gets no line at all.
                    string EMP_PHONE_NO = Regex.Replace(dr["EMP_PHONE_NO"].ToString().Trim(), "[^0-9]", string.Empty);
                    string DIALING_CODE = IsExistsMaxLength(dr["DIALING_CODE"].ToString().Trim(), 8);
                    if (string.IsNullOrEmpty(DIALING_CODE))
                    {
                        ErrorString += "Emp: " + dr["EMP_NO"].ToString().Trim() + " missing Country Dialing Code\n";
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(EMP_PHONE_NO))
                        {
                            // The phone digits must begin with the dialing code. With code 60 and
                            // phone +60 12-345 6789, the digits 60123456789 start with 60, so 60
                            // is written, followed by 123456789, the digits after the first two. A
                            // mismatch records an error, and continue skips the employee without
                            // appending anything.
                            string CountryCodeFromPhoneNo = EMP_PHONE_NO.Substring(0, DIALING_CODE.Length);
                            if (DIALING_CODE == CountryCodeFromPhoneNo)
                            {
                                strLine.Append(IsExistsMaxLength(DIALING_CODE, 2) + "|");
                                strLine.Append(IsExistsMaxLength(EMP_PHONE_NO.Substring(2), 15) + "|");
                            }
                            else
                            {
                                ErrorString += "Emp: " + dr["EMP_NO"].ToString().Trim() + " Country Dialing Code mismatch (does not start with " + DIALING_CODE + ")\n";
                                continue;
                            }
                        }
                        else
                        {
                            // Without an employee phone number, both phone fields stay empty and
                            // no error is recorded, as long as a dialing code exists.
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        
                        // The office phone keeps only its digits, up to 15.
                        strLine.Append(IsExistsMaxLength(Regex.Replace(dr["OFFICE_PHONE"].ToString(), "[^0-9]", string.Empty), 15) + "|");



						strLine.Append(IsExistsMaxLength(dr["OFFICE_EMAIL"].ToString(), 60) + "|");
                        // The employer address block is the type, five address lines of up to 40
                        // characters each and a postal code of up to 8. Foreign postal code, city,
                        // state, country code and foreign indicator are written as stored.
                        strLine.Append(dr["EMPLOYER_ADDR_TYPE"].ToString() + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMPLOYER_ADDR1"].ToString(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMPLOYER_ADDR2"].ToString(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMPLOYER_ADDR3"].ToString(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMPLOYER_ADDR4"].ToString(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMPLOYER_ADDR5"].ToString(), 40) + "|");

                        strLine.Append(IsExistsMaxLength(dr["EMPLOYER_POSTAL_CODE"].ToString().Trim(), 8) + "|");

                        strLine.Append(dr["EMPLOYER_FOREIGN_POSTAL_CODE"].ToString().Trim() + "|");
                        strLine.Append(dr["EMPLOYER_FOREIGN_CITY"].ToString() + "|");
                        strLine.Append(dr["EMPLOYER_FOREIGN_STATE"].ToString() + "|");
                        strLine.Append(dr["EMPLOYER_COUNTRY_CODE"].ToString() + "|");
                        strLine.Append(dr["EMPLOYER_FOREIGN_INDICATOR"].ToString() + "|");
                        // The employee address block mirrors the employer's, but its lines and
                        // postal codes are trimmed first. It is followed by the IS_CORRES_ADDR
                        // flag.
                        strLine.Append(dr["EMPLOYEE_ADDR_TYPE"].ToString() + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMPLOYEE_ADDR1"].ToString().Trim(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMPLOYEE_ADDR2"].ToString().Trim(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMPLOYEE_ADDR3"].ToString().Trim(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMPLOYEE_ADDR4"].ToString().Trim(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMPLOYEE_ADDR5"].ToString().Trim(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["EMPLOYEE_POSTAL_CODE"].ToString().Trim(), 8) + "|");
                        strLine.Append(dr["EMPLOYEE_FOREIGN_POSTAL_CODE"].ToString().Trim() + "|");
                        strLine.Append(dr["EMPLOYEE_FOREIGN_CITY"].ToString() + "|");
                        strLine.Append(dr["EMPLOYEE_FOREIGN_STATE"].ToString() + "|");
                        strLine.Append(dr["EMPLOYEE_COUNTRY_CODE"].ToString() + "|");
                        strLine.Append(dr["EMPLOYEE_FOREIGN_INDICATOR"].ToString() + "|");
                        strLine.Append(dr["IS_CORRES_ADDR"].ToString() + "|");

                        // For the representative, the address type, country code and foreign
                        // indicator are written only when the first address line is present. The
                        // other address fields are always written as stored, empty or not.
                        if (!string.IsNullOrEmpty(dr["DECEASED_REPRESENTIVE_ADDR1"].ToString()))
                            strLine.Append(dr["DECEASED_REPRESENTIVE_ADDR_TYPE"].ToString() + "|");
                        else
                            strLine.Append(string.Empty + "|");


                        strLine.Append(IsExistsMaxLength(dr["DECEASED_REPRESENTIVE_ADDR1"].ToString(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["DECEASED_REPRESENTIVE_ADDR2"].ToString(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["DECEASED_REPRESENTIVE_ADDR3"].ToString(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["DECEASED_REPRESENTIVE_ADDR4"].ToString(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["DECEASED_REPRESENTIVE_ADDR5"].ToString(), 40) + "|");
                        strLine.Append(IsExistsMaxLength(dr["DECEASED_REPRESENTIVE_POSTAL_CODE"].ToString().Trim(), 8) + "|");
                        strLine.Append(dr["DECEASED_REPRESENTIVE_FOREIGN_POSTAL_CODE"].ToString().Trim() + "|");
                        strLine.Append(dr["DECEASED_REPRESENTIVE_FOREIGN_CITY"].ToString() + "|");
                        strLine.Append(dr["DECEASED_REPRESENTIVE_FOREIGN_STATE"].ToString() + "|");

                        if (!string.IsNullOrEmpty(dr["DECEASED_REPRESENTIVE_ADDR1"].ToString()))
                        {
                            strLine.Append(dr["DECEASED_REPRESENTIVE_COUNTRY_CODE"].ToString() + "|");
                            strLine.Append(dr["DECEASED_REPRESENTIVE_FOREIGN_INDICATOR"].ToString() + "|");
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }

                        // The representative ID follows the same 12-digit rule as the spouse ID. A
                        // 12-digit result is type C with the stripped number first; anything else
                        // is type S with the raw value in the second column. The type is stored
                        // back into the row, and an empty ID gives three empty fields.
                        string DECEASED_REPRESENTIVE_NRIC_PASS = Regex.Replace(dr["DECEASED_REPRESENTIVE_NRIC_PASS"].ToString(), "[^a-zA-Z0-9]", string.Empty);
                        if (!string.IsNullOrEmpty(DECEASED_REPRESENTIVE_NRIC_PASS))
                        {
                            if (IsDigitsOnly(DECEASED_REPRESENTIVE_NRIC_PASS) && DECEASED_REPRESENTIVE_NRIC_PASS.Length == 12)
                            {
                                dr["DECEASED_REPRESENTIVE_IDENTITY_TYPE"] = "C";
                                strLine.Append(dr["DECEASED_REPRESENTIVE_IDENTITY_TYPE"].ToString() + "|");
                                strLine.Append(IsExistsMaxLength(DECEASED_REPRESENTIVE_NRIC_PASS, 12) + "|");
                                strLine.Append(string.Empty + "|");
                            }
                            else
                            {
                                dr["DECEASED_REPRESENTIVE_IDENTITY_TYPE"] = "S";
                                strLine.Append(dr["DECEASED_REPRESENTIVE_IDENTITY_TYPE"].ToString() + "|");
                                strLine.Append(string.Empty + "|");
                                strLine.Append(IsExistsMaxLength(dr["DECEASED_REPRESENTIVE_NRIC_PASS"].ToString(), 12) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }

                        strLine.Append(IsExistsMaxLength(dr["DECEASED_REPRESENTIVE_FULLNAME"].ToString().Trim(), 60) + "|");

                        // The representative phone keeps digits only. The first two digits form
                        // one field and the rest, up to 15, form the next, so 6031234567 gives 60
                        // and 31234567. Unlike the employee phone, no dialing code is checked
                        // here.
                        string DECEASED_REPRESENTIVE_TEL_PHONE = Regex.Replace(dr["DECEASED_REPRESENTIVE_TEL_PHONE"].ToString(), "[^0-9]", string.Empty);
                        if (DECEASED_REPRESENTIVE_TEL_PHONE != "")
                        {
                            strLine.Append(DECEASED_REPRESENTIVE_TEL_PHONE.Substring(0, 2) + "|");
                            strLine.Append(IsExistsMaxLength(DECEASED_REPRESENTIVE_TEL_PHONE.Substring(2), 15) + "|");
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }

                        // The relationship text may be up to 100 characters, the widest text field
                        // in the line.
                        strLine.Append(IsExistsMaxLength(dr["RELATIONSHIP"].ToString().Trim(), 100) + "|");
                        // Each payment type from here fills three fields: start date, last payment
                        // date, and the amount formatted by ReturnIntegerWithoutRounding. When
                        // HIDE_WAGE is H, the dates still appear but the amount is written as
                        // ****. A zero amount gives three empty fields, so later columns keep
                        // their position. Each amount column must hold numeric text, since
                        // Convert.ToDecimal throws on an empty string and so ends the whole
                        // export.
                        if (Convert.ToDecimal(dr["BASIC_SALARY"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");

                                strLine.Append(ReturnIntegerWithoutRounding(dr["BASIC_SALARY"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (Convert.ToDecimal(dr["LEAVE_PAY"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["LEAVE_PAY"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (Convert.ToDecimal(dr["COMMISION"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["COMMISION"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        // MEDAN83 and MEDAN88 take two fields rather than three: years of service
                        // from CalculateServiceYear over HIRED_DATE to TERMINATION_DATE, then the
                        // amount. Whenever the amount is non-zero, both dates must parse, because
                        // Convert.ToDateTime throws otherwise. The service years stay visible even
                        // when HIDE_WAGE is H.
                        if (Convert.ToDecimal(dr["MEDAN83"]) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                int ServiceYear = CalculateServiceYear(Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), Convert.ToDateTime(dr["TERMINATION_DATE"].ToString().Trim()));
                                strLine.Append(ServiceYear.ToString().Trim() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                int ServiceYear = CalculateServiceYear(Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), Convert.ToDateTime(dr["TERMINATION_DATE"].ToString().Trim()));
                                strLine.Append(ServiceYear.ToString().Trim() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["MEDAN83"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (Convert.ToDecimal(dr["GRATUITY"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["GRATUITY"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (Convert.ToDecimal(dr["MEDAN88"]) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                int ServiceYear = CalculateServiceYear(Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), Convert.ToDateTime(dr["TERMINATION_DATE"].ToString().Trim()));
                                strLine.Append(ServiceYear.ToString().Trim() + "|");
                                strLine.Append("****"+ "|");
                            } else {
                                int ServiceYear = CalculateServiceYear(Convert.ToDateTime(dr["HIRED_DATE"].ToString().Trim()), Convert.ToDateTime(dr["TERMINATION_DATE"].ToString().Trim()));
                                strLine.Append(ServiceYear.ToString().Trim() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["MEDAN88"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (Convert.ToDecimal(dr["COMPENSATION"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["COMPENSATION"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }

                        // The allowance description, up to 40 characters, comes before the
                        // allowance amount group.
                        strLine.Append(IsExistsMaxLength(dr["ALLOWANCE_DESC"].ToString(), 40) + "|");
                        // Before the allowance is written, TextLine6 is reduced by each matching
                        // tax-exemption row and then added to ALLOWANCE, both inside the row. For
                        // example, TextLine6 500, one exemption of 200 and ALLOWANCE 1000 give
                        // TextLine6 300 and ALLOWANCE 1300. With TextLine6 empty, neither step
                        // happens. The allowance block and the total below both read the adjusted
                        // ALLOWANCE, so these steps must stay ahead of them.
                        if (dt_TaxExemption.Rows.Count > 0) {
                            // The whole exemption table is scanned for every employee, comparing
                            // EMPCODE with EMP_NO as text. When several rows match, each one is
                            // subtracted in turn.
                            foreach (DataRow row in dt_TaxExemption.Rows) {

                                if (row["EMPCODE"].ToString() == dr["EMP_NO"].ToString()) {
                                    if (!string.IsNullOrEmpty(dr["TextLine6"].ToString())) {
                                        var TextLine6 = dr["TextLine6"].ToString();
                                        dr["TextLine6"] = (decimal.Parse(TextLine6) - decimal.Parse(row["TAX_EXEMPT_AMT"].ToString()));
                                    }
                                }

                            }
                        }
                        if (!string.IsNullOrEmpty(dr["TextLine6"].ToString()))
                            dr["ALLOWANCE"] = (decimal.Parse(dr["TextLine6"].ToString()) + decimal.Parse(dr["ALLOWANCE"].ToString()));
                        
                              // The allowance follows the same three-field rule as the other
                              // payments, using the adjusted value.
                              if (Convert.ToDecimal(dr["ALLOWANCE"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["ALLOWANCE"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (Convert.ToDecimal(dr["PENSION"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["PENSION"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (Convert.ToDecimal(dr["BENEFIT_IN_KIND"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["BENEFIT_IN_KIND"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (Convert.ToDecimal(dr["ACCOMMODATION"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["ACCOMMODATION"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (Convert.ToDecimal(dr["ALLOWANCES_IN_KIND"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["ALLOWANCES_IN_KIND"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (Convert.ToDecimal(dr["MOTORCAR_DRIVER"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["MOTORCAR_DRIVER"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (Convert.ToDecimal(dr["OTHER_PAYMENTS"].ToString()) != 0)
                        {
                            if (dr["HIDE_WAGE"].ToString() == "H") {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append("****" + "|");
                            } else {
                                strLine.Append(dr["DATE_FROM"].ToString() + "|");
                                strLine.Append(dr["LAST_PAYMENT_DATE"].ToString() + "|");
                                strLine.Append(ReturnIntegerWithoutRounding(dr["OTHER_PAYMENTS"].ToString()) + "|");
                            }
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }

                        // The description for other payments, up to 40 characters, comes after
                        // that group's amount.
                        strLine.Append(IsExistsMaxLength(dr["OTHER_PAYMENT_DESC"].ToString(), 40) + "|");

                        // Both the share field and the outstanding balance depend on
                        // ELIGIBLE_SHARE being non-zero, so the balance stays empty whenever no
                        // eligible share is recorded. The balance text is parsed back to a decimal
                        // and printed again.
                        if (Convert.ToDecimal(dr["ELIGIBLE_SHARE"].ToString()) != 0)
                        {
                            strLine.Append(ReturnIntegerWithoutRounding(dr["ELIGIBLE_SHARE"].ToString()) + "|");
                        }
                        else
                            strLine.Append(string.Empty + "|");

                        if (Convert.ToDecimal(dr["ELIGIBLE_SHARE"].ToString()) != 0)
                        {
                            strLine.Append(Decimal.Parse(ReturnIntegerWithoutRounding(dr["OUTSTANDING_BALANCE"].ToString())).ToString() + "|");
                        }
                        else
                            strLine.Append(string.Empty + "|");

                        // The share dates and the benefit amount are written in every case, with
                        // no HIDE_WAGE masking.
                        strLine.Append(dr["DATE_GRANTED"].ToString() + "|");
                        strLine.Append(dr["DATE_EXERCISE"].ToString() + "|");
                        strLine.Append(dr["DATE_APPLIED"].ToString() + "|");
                        strLine.Append(ReturnIntegerWithoutRounding(dr["BENEFIT_AMOUNT"].ToString()) + "|");
                        // Sums the twelve payment columns above plus BENEFIT_AMOUNT, using
                        // ALLOWANCE as adjusted for tax exemptions. MEDAN83, MEDAN88 and
                        // ELIGIBLE_SHARE are not part of the sum. The total is written as a number
                        // even when HIDE_WAGE is H.
                        strLine.Append(ReturnIntegerWithoutRounding((Convert.ToDecimal(dr["BASIC_SALARY"].ToString()) +
                                                  Convert.ToDecimal(dr["LEAVE_PAY"].ToString()) +
                                                  Convert.ToDecimal(dr["COMMISION"].ToString()) +
                                                  Convert.ToDecimal(dr["GRATUITY"].ToString()) +
                                                  Convert.ToDecimal(dr["COMPENSATION"].ToString()) +
                                                  Convert.ToDecimal(dr["ALLOWANCE"].ToString()) +
                                                  Convert.ToDecimal(dr["PENSION"].ToString()) +
                                                  Convert.ToDecimal(dr["BENEFIT_IN_KIND"].ToString()) +
                                                  Convert.ToDecimal(dr["ACCOMMODATION"].ToString()) +
                                                  Convert.ToDecimal(dr["ALLOWANCES_IN_KIND"].ToString()) +
                                                  Convert.ToDecimal(dr["MOTORCAR_DRIVER"].ToString()) +
                                                  Convert.ToDecimal(dr["OTHER_PAYMENTS"].ToString()) +
                                                  Convert.ToDecimal(dr["BENEFIT_AMOUNT"].ToString())).ToString()) + "|");

                        // Selects this employee's extra income entries. Single quotes in EMP_NO
                        // are doubled so the DataTable filter expression stays valid; for example,
                        // A'1 becomes 'A''1'. The first match fills four fields here: type up to
                        // 20 characters, year, total and contribution. Without a match, the four
                        // fields are left empty.
                        DataRow[] dt2 = dt_GetCP22A_AC.Select("EMP_NO ='" + dr["EMP_NO"].ToString().Replace("'", "''") + "'");
                        if (dt2.Length > 0)
                        {
                            strLine.Append(IsExistsMaxLength(dt2[0]["INCOME_TYPE"].ToString(), 20) + "|");
                            strLine.Append(dt2[0]["INCOME_YEAR"].ToString() + "|");

                            strLine.Append(ReturnIntegerWithoutRounding(dt2[0]["INCOME_TOTAL"].ToString()) + "|");
                            strLine.Append(ReturnIntegerWithoutRounding(dt2[0]["CONTRIBUTION"].ToString()) + "|");
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }


                        // With HIDE_WAGE H, all four tax fields are masked. Otherwise the first
                        // field is the marker #NETTWAGE_ followed by the trimmed EMP_NO and a
                        // closing #, not an amount; nothing in this method fills it in. The PCB,
                        // zakat and EPF totals follow.
                        if (dr["HIDE_WAGE"].ToString() == "H") {
                            strLine.Append("****" + "|");
                            strLine.Append("****" + "|");
                            strLine.Append("****" + "|");
                            strLine.Append("****" + "|");
                        } else {
                            strLine.Append("#NETTWAGE_" + dr["EMP_NO"].ToString().Trim() + "#|");
                            string PCBTotal = "";
                            decimal PCB_Total;
                            PCB_Total = 0;

                            // A PCB_TOTAL that is zero or fails to parse leaves its field empty.
                            // If the parsed value's text contains a point, it is written with two
                            // places, so 123.5 becomes 123.50; a whole value such as 123 is
                            // written as stored.
                            decimal.TryParse(dr["PCB_TOTAL"].ToString(), out PCB_Total);
                            if (PCB_Total != 0)
                            {
                                string[] ltPCB_Total = PCB_Total.ToString().Split('.');
                                if (ltPCB_Total.Length > 1)
                                {
                                   
                                    PCBTotal = Convert.ToDecimal(dr["PCB_TOTAL"].ToString()).ToString("0.00");
                                    
                                }
                                else
                                {
                                    PCBTotal = dr["PCB_TOTAL"].ToString();
                                }
                            }
                            strLine.Append(PCBTotal + "|");
                            // Zakat is always written with two decimals, so zero appears as 0.00
                            // rather than empty. The EPF total passes through
                            // ReturnIntegerWithoutRounding and is parsed back to a decimal before
                            // printing.
                            strLine.Append(Convert.ToDecimal(dr["ZAKAT_TOTAL"].ToString()).ToString("0.00") + "|");
                            strLine.Append(Convert.ToDecimal(ReturnIntegerWithoutRounding(dr["EPF_TOTAL"].ToString())).ToString() + "|");
                        }
                        // The second and third income entries come after the tax fields, four
                        // fields each. When the employee has fewer matches, the missing groups are
                        // four empty fields.
                        if (dt2.Length > 1)
                        {
                            strLine.Append(IsExistsMaxLength(dt2[1]["INCOME_TYPE"].ToString(), 20) + "|");
                            strLine.Append(dt2[1]["INCOME_YEAR"].ToString() + "|");
                            strLine.Append(ReturnIntegerWithoutRounding(dt2[1]["INCOME_TOTAL"].ToString()) + "|");
                            strLine.Append(ReturnIntegerWithoutRounding(dt2[1]["CONTRIBUTION"].ToString()) + "|");
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }
                        if (dt2.Length > 2)
                        {
                            strLine.Append(IsExistsMaxLength(dt2[2]["INCOME_TYPE"].ToString(), 20) + "|");
                            strLine.Append(dt2[2]["INCOME_YEAR"].ToString() + "|");
                            strLine.Append(ReturnIntegerWithoutRounding(dt2[2]["INCOME_TOTAL"].ToString()) + "|");
                            strLine.Append(ReturnIntegerWithoutRounding(dt2[2]["CONTRIBUTION"].ToString()) + "|");
                        }
                        else
                        {
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                            strLine.Append(string.Empty + "|");
                        }

                        // Every field ended with a pipe, so removing the last character of the
                        // result drops the pipe after the line's final field. The line then ends
                        // with Environment.NewLine.
                        strResult.Append(strLine);
                        strResult = strResult.Remove(strResult.Length - 1, 1);
                        strResult.Append(Environment.NewLine);
                    }
                    }
                    // Errors are appended after all data lines, under the heading Error :, so the
                    // returned text holds both. Each message ends with \n rather than
                    // Environment.NewLine.
                    if (ErrorString.Length > 0)
                        strResult.Append("Error : \n" + ErrorString);


                }

                // Closing here covers the success path. When no main rows were found, it closes a
                // connection that served only the two queries above.
                this.db.CloseConnection();
                return strResult;

            }
            catch (Exception e)
            {
                // Closes the connection for failures from the ErrMsg checks, number and date
                // conversions, or the DAL calls, then passes the exception on to the caller.
                this.db.CloseConnection();
                throw e;
            }
        }
    }
}
