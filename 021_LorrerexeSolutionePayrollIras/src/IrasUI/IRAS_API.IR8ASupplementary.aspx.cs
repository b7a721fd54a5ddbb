/*
 * Validates employer and employee data for an IR8A supplementary submission, then builds a
 * fixed-width text made of 1200-column records. The first record (type "0") comes from the header
 * table, then one type "1" record is written per employee with a non-zero bonus, then a type "2"
 * trailer holds the employee count and bonus totals. Both data sets are loaded through DbConn, and
 * every validation pass logs each failure before returning false. The finished builder goes to
 * sbList, and for the "EINCOMETAXAPI" format, rows are also added to dtIrasData and
 * dtIrasDataEmpNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Text;
using Lorrerex.eSolution.Class;
using ICSharpCode.SharpZipLib.Zip;
using ObjectLayer;
using System.Data;
using System.Data.SqlClient;
using RestSharp;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using em = Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : EPayrollBasePage
    {
        #region 8A supplimentary
        /// <summary>
        /// Returns false when loading fails or any check fails, and true once the records are
        /// built. When sFormat is "EINCOMETAXAPI", callers must pass non-null dtIrasData and
        /// dtIrasDataEmpNo, because rows are added to both without a null check.
        /// </summary>
        private bool GetIR8ASupplimentary2015(CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // The employee selection is set on item before item is passed to both report queries
            // below.
            item.sEmployeeList = Api_SUPP_All;
            item.sEmp2 = Api_SUPP_All;
            item.sEmpAll_SP = Api_SUPP;

            // A fresh DataSet is needed here because GetIR8ASUPPParameter fills the named tables
            // "dt_IR8E_MAIN_Supp" and "dt_IR8E_INCOME_Supp" that are read by name below.
            DbConn.dbDataSet = new DataSet();
            IRAS_REPORT ir = new IRAS_REPORT();
            IRAS_eSubmission irac = new IRAS_eSubmission();

            // NegtiveCheck collects failures across all rows, so every error is logged before the
            // method returns, instead of stopping at the first one.
            bool NegtiveCheck = false;
            // NegativeValue from item is passed to every ZeroFill call in the detail and trailer
            // records.
            bool NegativeValue = item.IsNegative;


            DataTable dtIRAS = new DataTable();
            // Fills dtIRAS with the employer header rows. Each row is validated below and later
            // becomes one type "0" record.
            bResult = ir.GeteSubmissionHeader(ref DbConn, false, item, ref dtIRAS);
            if (!bResult)
            {
                // A failed load shows the message, logs it and closes the connection. The later
                // validation failures at 67 and 219 only return.
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                ErrorLog(ErrorModule.IR8ASUPP, DbConn.ErrMsg, "", "");
                CloseDB();
                return false;
            }

            StringBuilder sb = new StringBuilder();
            foreach (DataRow dr in dtIRAS.Rows)
            {
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4" && dr["COMPANY_TYPE"].ToString().Trim() != "5" && dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2"); NegtiveCheck = true;
                }
                // Only years more than one past the current calendar year are rejected here. For
                // example, in 2016 a YEAR of 2018 is logged.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                { ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3"); NegtiveCheck = true; }
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" || dr["PAYER_ID"].ToString().Trim() == "") { ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4"); NegtiveCheck = true; }
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "") { ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5"); NegtiveCheck = true; }
                // The Trim() test is evaluated first, so Substring(0, 1) only runs on a non-blank
                // value and never on an empty string.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ") { ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6"); NegtiveCheck = true; }
                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                { ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8"); NegtiveCheck = true; }
            }


            // Header errors stop processing before the employee data is loaded.
            if (NegtiveCheck)
                return false;


            bResult = ir.GetIR8ASUPPParameter(ref DbConn, false, item);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            // Both tables come from the DataSet filled just above. dtMain holds one row per
            // employee, and dtIncome is matched to it by EMP_NO.
            DataTable dtMain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
            DataTable dtIncome = DbConn.dbDataSet.Tables["dt_IR8E_INCOME_Supp"];
            string wkpIndicator = string.Empty;
            DataRow[] drIncome = null;
            foreach (DataRow drMain in dtMain.Rows)
            {
                drIncome = dtIncome.Select("EMP_NO='" + drMain["EMP_NO"].ToString() + "'");
                // An employee needs at least one of NRIC, work permit or passport number. Each
                // present value is then checked in the order NRIC, work permit, passport.
                if (drMain["NEW_IC"].ToString().Trim() == "" && drMain["EMP_PASS_AC_NO"].ToString().Trim() == "" && drMain["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", drMain["EMP_NO"].ToString(), "2,3"); NegtiveCheck = true;
                }


                if (drMain["NEW_IC"].ToString().Trim() == "")
                {
                    bool passorwp = false;
                    if (drMain["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        // The work permit is validated only when NEW_IC is blank, because NRIC
                        // takes priority.
                        bool wpcheck = irac.ValidateWp(drMain["EMP_PASS_AC_NO"].ToString().Trim());
                        if (wpcheck == false)
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be " + " [N NNNNNNNC]", drMain["EMP_NO"].ToString(), "3");
                            NegtiveCheck = true;
                        }
                    }
                    else if (drMain["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        // A passport-only employee fails only when OCCUPATION is non-blank and
                        // contains neither "DIRECTOR" nor "SEAMAN" in upper case. A blank
                        // occupation logs nothing.
                        if (drMain["OCCUPATION"].ToString().Trim() != string.Empty)
                        {

                            // passorwp ends true only if both Contains tests fail. For example,
                            // "MARINE SEAMAN" clears it at the second test, and "ENGINEER" leaves
                            // it true.
                            if (!drMain["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                            {
                                passorwp = true;
                            }
                            if (passorwp)
                            {
                                passorwp = false;
                                if (!drMain["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                {
                                    passorwp = true;
                                }
                            }
                            if (passorwp)
                            {
                                ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.", drMain["EMP_NO"].ToString(), "2 and 3"); NegtiveCheck = true;
                            }
                        }
                    }
                }
                else
                {
                    bool nric = irac.ValidateNRIC(drMain["NEW_IC"].ToString().Trim());
                    if (nric == false)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", drMain["EMP_NO"].ToString(), "3");
                        NegtiveCheck = true;
                    }
                }


                if (drMain["EMP_NAME"].ToString().Trim() == "") { ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", drMain["EMP_NO"].ToString(), "4"); NegtiveCheck = true; }

                if (drMain["NATIONAL_CODE"].ToString().Trim() == "") { ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", drMain["EMP_NO"].ToString(), ""); NegtiveCheck = true; }
                bool length = false;
                // A postal value of exactly five characters, or "000000" or "999999", is treated
                // as non-local.
                if (drMain["POSTAL"].ToString().Trim() != string.Empty)
                {
                    if (drMain["POSTAL"].ToString().Trim().Length == 5)
                        length = true;
                }
                if ((drMain["POSTAL"].ToString().Trim() == "000000" || drMain["POSTAL"].ToString().Trim() == "999999") | length)
                {
                    // The row itself is changed to address type "2" with country code "304", and
                    // POSTAL is cleared. The type "2" check further down therefore sees a filled
                    // country code. For example, POSTAL "12345" ends up written as a foreign
                    // address.
                    drMain["ADDRESSTYPE"] = "2"; drMain["IRAS_COUNTRY_CODE"] = "304"; wkpIndicator = "F"; drMain["POSTAL"] = ""; 
                }
                if (drMain["ADDRESSTYPE"].ToString().Trim() == string.Empty)
                {
                    wkpIndicator = "N";
                }
                // Local addresses require a six-character POSTAL_CODE that is not all zeros or all
                // nines, plus block and street. Level and unit must be both blank or both filled.
                if (drMain["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    wkpIndicator = "L";
                    if (drMain["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", drMain["EMP_NO"].ToString(), "6e"); NegtiveCheck = true;}
                    else
                    {
                        if (!(drMain["POSTAL_CODE"].ToString().Trim().Length == 6))
                        {
                            ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", drMain["EMP_NO"].ToString(), "6e"); NegtiveCheck = true;
                        }
                        else
                        {
                            if (drMain["POSTAL_CODE"].ToString().Trim() == "000000" || drMain["POSTAL_CODE"].ToString().Trim() == "999999")
                            {
                                ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", drMain["EMP_NO"].ToString(), "6e"); NegtiveCheck = true;
                            }
                        }
                    }
                    if (drMain["BLOCKNO"].ToString().Trim() == string.Empty) { ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", drMain["EMP_NO"].ToString(), "6a"); NegtiveCheck = true; }
                    if (drMain["STREETNAME"].ToString().Trim() == string.Empty) { ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", drMain["EMP_NO"].ToString(), "6b"); NegtiveCheck = true; }
                    if (drMain["UNIT"].ToString().Trim() != string.Empty && drMain["LEVEL"].ToString().Trim() == string.Empty) { ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", drMain["EMP_NO"].ToString(), "6c"); NegtiveCheck = true; }
                    if (drMain["LEVEL"].ToString().Trim() != string.Empty && drMain["UNIT"].ToString().Trim() == string.Empty) { ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", drMain["EMP_NO"].ToString(), "6d"); NegtiveCheck = true; }
                }

                if (drMain["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    wkpIndicator = "C";
                    if (drMain["ADDRESS1"].ToString().Trim() == "") 
                    { 
                        ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", drMain["EMP_NO"].ToString(), "6G"); NegtiveCheck = true;
                        if (drMain["ADDRESS2"].ToString().Trim() != "")                         
                        { ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank."
                                        , drMain["EMP_NO"].ToString(), "6H"); NegtiveCheck = true; }
                    }
                    if (drMain["ADDRESS2"].ToString().Trim() == "")
                    { drMain["ADDRESS3"] = string.Empty; }
                    if (drMain["POSTAL"].ToString() == "") { ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", drMain["EMP_NO"].ToString(), "6i"); NegtiveCheck = true; }
                    if (drMain["POSTAL"].ToString().Trim() == "000000" || drMain["POSTAL"].ToString().Trim() == "999999") 
                    { ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", drMain["EMP_NO"].ToString(), "6i"); NegtiveCheck = true; }
                }
                if (drMain["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    wkpIndicator = "F";
                    if (drMain["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    { ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", drMain["EMP_NO"].ToString(), "6J"); NegtiveCheck = true; }
                    else
                    { if (drMain["IRAS_COUNTRY_CODE"].ToString().Trim() == "301") { ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", drMain["EMP_NO"].ToString(), "6J"); NegtiveCheck = true; } }
                }
                // The logged key joins EMP_NO and NATIONAL_CODE with "-", so the missing mapping
                // can be traced to the employee's nationality.
                if (drMain["IRAS_NAL_CODE"].ToString().Trim() == "") { ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", drMain["EMP_NO"].ToString().Trim() + "-" + drMain["NATIONAL_CODE"].ToString().Trim(), "7"); NegtiveCheck = true; }
                if (drMain["GENDER"].ToString().Trim() == "") { ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", drMain["EMP_NO"].ToString(), "8"); NegtiveCheck = true; }

                if (drMain["DOB"].ToString().Trim() == "") { ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", drMain["EMP_NO"].ToString(), "9"); NegtiveCheck = true; }
                if (String.IsNullOrEmpty(drMain["FROMDATE"].ToString().Trim())) { ErrorLog(ErrorModule.IR8A, "From date must not be blank.", drMain["EMP_NO"].ToString(), "11A"); NegtiveCheck = true; }
                if (String.IsNullOrEmpty(drMain["TODATE"].ToString().Trim())) { ErrorLog(ErrorModule.IR8A, "To date must not be blank.", drMain["EMP_NO"].ToString(), "11B"); NegtiveCheck = true; }
                // The date order is compared only when both dates are present. The blank cases are
                // already logged just above.
                if (!String.IsNullOrEmpty(drMain["FROMDATE"].ToString().Trim()) && !String.IsNullOrEmpty(drMain["TODATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(drMain["FROMDATE"]) > Convert.ToDateTime(drMain["TODATE"]))
                    { ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", drMain["EMP_NO"].ToString(), "11B"); NegtiveCheck = true; }
                }
            }
            // Any employee error stops the build, so no partial file is produced.
            if (NegtiveCheck)
            {
                return false;
            }

            // The batch indicator from the page's dropdown is written at column 222, with "J"
            // mapped to "A". The detail logic further down instead reads item.sBatchIndicator.
            string BatchIndi = ddlBatchIndi.SelectedValue;
            if (BatchIndi == "J") BatchIndi = "A";

            #region Header1 Record

            // Each header row produces one type "0" record. Column pairs passed to SpaceFill and
            // ZeroFill are start and end positions, and every record is filled to column 1200.
            foreach (DataRow dr in dtIRAS.Rows)
            {
                sb.Append(irac.SpaceFill(1, 1, "0"));
                sb.Append(irac.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                // The header carries YEAR minus one. For example, YEAR 2016 is written as "2015"
                // in columns 3-6.
                sb.Append(irac.SpaceFill(3, 6, (Convert.ToInt16(dr["YEAR"]) - 1).ToString().Trim()));
                sb.Append(irac.SpaceFill(7, 8, "08"));
                sb.Append(irac.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                sb.Append(irac.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sb.Append(irac.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                sb.Append(irac.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                sb.Append(irac.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                sb.Append(irac.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                sb.Append(irac.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                sb.Append(irac.SpaceFill(222, 222, BatchIndi));
                sb.Append(irac.SpaceFill(223, 230, irac.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sb.Append(irac.SpaceFill(231, 260, ""));
                sb.Append(irac.SpaceFill(261, 270, "IR8A"));
                sb.Append(irac.SpaceFill(271, 1200, ""));
                // In the API format, the verbatim string adds the four characters backslash, r,
                // backslash, n rather than a line break. Other formats use Environment.NewLine.
                if (sFormat.ToUpper() == "EINCOMETAXAPI") sb.Append(@"\r\n");
                else sb.Append(Environment.NewLine);
            }

            #endregion

            #region Header2 Record
            // dtupdatemain is the same table object as dtMain, so the removals below also shrink
            // the detail loop and the trailer count.
            DataTable dtupdatemain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
            //delete zero value before create 8B
            List<DataRow> drlist = new List<DataRow>();
            if (dtIncome != null && dtIncome.Rows.Count > 0)
            {
                foreach (DataRow dr in dtIncome.Rows)
                {
                    // A blank BONUS is set to 0 in the income row itself, so the later Convert
                    // calls on that row do not fail.
                    if (dr["BONUS"].ToString() == string.Empty)
                        dr["BONUS"] = 0;   

                    if (Convert.ToDouble(dr["BONUS"]) == 0)
                    {
                        // Main rows are only collected while dtIncome is enumerated. Removal from
                        // the main table happens afterwards in a separate loop.
                        DataRow[] drs = dtupdatemain.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                        if (drs.Length > 0)
                        {
                            for (int j = 0; j < drs.Length; j++)
                            {
                                drlist.Add(drs[j]);
                            }
                        }
                    }
                }
                if (drlist.Count > 0)
                {
                    foreach (DataRow dr in drlist)
                    {
                        dtupdatemain.Rows.Remove(dr);
                    }
                }
            }

            drIncome = null;
            decimal decTotGross = 0;
            decimal decTotBonus = 0;
            foreach (DataRow drMain in dtMain.Rows)
            {
                drIncome = dtIncome.Select("EMP_NO='" + drMain["EMP_NO"].ToString() + "'");
                // Employees left without an income row get no detail record, but they stay in
                // dtMain.Rows.Count for the trailer.
                if (drIncome == null || drIncome.Length == 0)
                {
                    continue;
                }
                if (drIncome[0]["BONUS"].ToString().Trim() == string.Empty) drIncome[0]["BONUS"] = 0;

                decimal dec611;
                // The bonus is rounded to zero decimals with CommonAdapter.RoundNumber. It is
                // written in columns 263-271 and added to both running totals.
                dec611 = em.CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["BONUS"]), 0);

                sb.Append(irac.SpaceFill(1, 1, "1"));

                // NRIC/FIN takes priority. Without it, the ID type is "6" with the passport number
                // when there is a passport number but no work permit number, otherwise "4" with
                // the work permit number.
                if (drMain["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    // With an NRIC present, GetIDType derives the ID type character from the NRIC
                    // value itself.
                    sb.Append(irac.SpaceFill(2, 2, irac.GetIDType(drMain["NEW_IC"].ToString().Trim())));
                    sb.Append(irac.SpaceFill(3, 14, drMain["NEW_IC"].ToString().Trim()));
                }
                else
                {
                    if (drMain["EMP_PASS_AC_NO"].ToString().Trim() == string.Empty && drMain["PASSPORT_NO"].ToString().Trim() != string.Empty)
                    {
                        sb.Append(irac.SpaceFill(2, 2, "6"));
                        sb.Append(irac.SpaceFill(3, 14, drMain["PASSPORT_NO"].ToString().Trim()));
                    }
                    else
                    {
                        sb.Append(irac.SpaceFill(2, 2, "4"));
                        sb.Append(irac.SpaceFill(3, 14, drMain["EMP_PASS_AC_NO"].ToString().Trim()));
                    }
                }
                // The indicator is recomputed from each row's ADDRESSTYPE, including rows changed
                // to "2" during validation. The value left over from the validation loop is not
                // used.
                string AddressType = drMain["ADDRESSTYPE"].ToString().Trim();
                if (AddressType == "1") wkpIndicator = "L";
                if (AddressType == "6") wkpIndicator = "C";
                if (AddressType == "2") wkpIndicator = "F";
                if (AddressType == string.Empty) wkpIndicator = "N";
                sb.Append(irac.SpaceFill(15, 94, drMain["EMP_NAME"].ToString().Trim()));
                sb.Append(irac.SpaceFill(95, 95, wkpIndicator));

                // For "L", columns 96-247 hold the local address fields. For "C" and "F", those
                // same columns hold wrapped free-text lines and a postal code.
                if (wkpIndicator == "L")

                {
                    sb.Append(irac.SpaceFill(96, 105, drMain["BLOCKNO"].ToString().Trim()));
                    sb.Append(irac.SpaceFill(106, 137, drMain["STREETNAME"].ToString().Trim()));
                    sb.Append(irac.SpaceFill(138, 140, drMain["LEVEL"].ToString().Trim()));
                    sb.Append(irac.SpaceFill(141, 145, drMain["UNIT"].ToString().Trim()));
                    sb.Append(irac.SpaceFill(146, 151, drMain["POSTAL"].ToString().Trim()));
                    sb.Append(irac.SpaceFill(152, 247, ""));
                }
                else if (wkpIndicator == "C" || wkpIndicator == "F")
                {
                    sb.Append(irac.SpaceFill(96, 151, ""));          //local address fields blank

                    //if 3 is blank fill COUNTRY, else if 3 is equal to COUNTRY, keep, else 3 = 3 + COUNTRY

                    if (drMain["ADDRESS3"].ToString().Trim() == string.Empty)
                        drMain["ADDRESS3"] = drMain["ADDRESS_COUNTRY"].ToString().Trim();
                    else if (drMain["ADDRESS3"].ToString().Trim().ToUpper() == drMain["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                        drMain["ADDRESS3"] = drMain["ADDRESS_COUNTRY"].ToString().Trim();
                    else
                        drMain["ADDRESS3"] = drMain["ADDRESS3"].ToString().Trim() + "," + drMain["ADDRESS_COUNTRY"].ToString().Trim();
               
                    string address;
                    address = drMain["ADDRESS1"].ToString().Trim() + " " + drMain["ADDRESS2"].ToString().Trim() + " " + drMain["ADDRESS3"].ToString().Trim();
                    // The three address parts are joined with spaces and wrapped at 30 characters.
                    // The pieces are separated by '$', giving one 30-column line per piece.
                    string address4 = IRAS_eSubmission.WordWrap(address, 30);
                    string[] addressArry = address4.Split('$');

                    // Three pieces fill all three lines, and two pieces leave the third blank. One
                    // piece, or more than three, writes only the first piece.
                    if (addressArry.Length == 3)
                    {
                        sb.Append(irac.SpaceFill(152, 181, addressArry[0].ToString()));
                        sb.Append(irac.SpaceFill(182, 211, addressArry[1].ToString()));                        
                        sb.Append(irac.SpaceFill(212, 241, addressArry[2].ToString().Trim()));
                    }                    
                    else if (addressArry.Length == 2)
                    {
                        sb.Append(irac.SpaceFill(152, 181, addressArry[0].ToString()));
                        sb.Append(irac.SpaceFill(182, 211, addressArry[1].ToString()));                        
                        sb.Append(irac.SpaceFill(212, 241, " "));
                    }
                    else
                    {
                        sb.Append(irac.SpaceFill(152, 181, addressArry[0].ToString()));
                        sb.Append(irac.SpaceFill(182, 211, ""));
                        sb.Append(irac.SpaceFill(212, 241, ""));
                    }
                    

                    sb.Append(irac.SpaceFill(242, 247, drMain["POSTAL"].ToString().Trim())); //Postel Code 6 spaces
                }
                // The country code is written only for foreign addresses. Every other indicator
                // gets a blank 3-column field.
                if (wkpIndicator == "F")
                {   sb.Append(irac.SpaceFill(248, 250, drMain["IRAS_COUNTRY_CODE"].ToString().Trim())); }
                else { sb.Append(irac.SpaceFill(248, 250, " ")); }

                sb.Append(irac.SpaceFill(251, 253, drMain["IRAS_NAL_CODE"].ToString().Trim())); //national code 3 spaces
                sb.Append(irac.SpaceFill(254, 254, drMain["GENDER"].ToString().Trim()));        //Gender 1 spaces
                sb.Append(irac.SpaceFill(255, 262, irac.GetDateTimeString(drMain["DOB"].ToString().Trim())));  //DOB 8 spaces
                sb.Append(irac.ZeroFill(263, 271, CommonAdapter.RoundNumber(dec611, 0).ToString(), true, NegativeValue));
                sb.Append(irac.SpaceFill(272, 279, irac.GetDateTimeString(drMain["FROMDATE"].ToString().Trim())));
                sb.Append(irac.SpaceFill(280, 287, irac.GetDateTimeString(drMain["TODATE"].ToString().Trim())));
                sb.Append(irac.ZeroFill(288, 292, "0", true, NegativeValue)); //such records                       
                sb.Append(irac.ZeroFill(293, 297, "0", true, NegativeValue)); //such records                       
                sb.Append(irac.ZeroFill(298, 304, "0", true, NegativeValue)); //such records                       
                sb.Append(irac.ZeroFill(305, 309, "0", true, NegativeValue)); //such records                      
                sb.Append(irac.ZeroFill(310, 318, "0", true, NegativeValue)); //such records
                // The rounded bonus is written a second time here, in columns 319-327.
                sb.Append(irac.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["BONUS"]), 0).ToString().Trim(), true, NegativeValue)); //511
                sb.Append(irac.ZeroFill(328, 336, "0", true, NegativeValue)); //571
                sb.Append(irac.ZeroFill(337, 345, "0", true, NegativeValue)); //531
                sb.Append(irac.ZeroFill(346, 354, "0", true, NegativeValue)); //551
                sb.Append(irac.ZeroFill(355, 363, "0", true, NegativeValue)); //571
                sb.Append(irac.ZeroFill(364, 372, "0", true, NegativeValue)); //591
                sb.Append(irac.ZeroFill(373, 381, "0", true, NegativeValue)); //583
                sb.Append(irac.SpaceFill(382, 382, ""));//543 43; 8A(S:F,M:E)
                sb.Append(irac.SpaceFill(383, 383, ""));// 44; 8A(S:G,M:F)
                sb.Append(irac.SpaceFill(384, 384, "N")); //494 45;
                sb.Append(irac.SpaceFill(385, 385, "N"));// 41

                string MBMRS = "N";
                sb.Append(irac.SpaceFill(386, 386, MBMRS)); //42          

                sb.Append(irac.SpaceFill(387, 387, "N"));// 49 
                sb.Append(irac.SpaceFill(388, 395, ""));//501 50
                string type20 = "";
                // type20 is "Y" only when the employee has a termination date, was hired before
                // 1969-01-01, and was terminated in item.sYear. For example, a hire in 1965 and
                // termination in sYear gives "Y".
                if (drMain["TERMINATION_DATE"].ToString() != string.Empty)
                {
                    // HIRED_DATE is formatted as yyyy-MM-dd and parsed again, so only the date
                    // part is compared.
                    if (Convert.ToDateTime(drMain["HIRED_DATE"].ToDateTime().ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01") && Convert.ToDateTime(drMain["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    { type20 = "Y"; }
                    else
                    {
                        if (item.sBatchIndicator == "A")
                        { type20 = "N"; }
                        else { type20 = ""; }
                    }
                }
                // In batch "A", type20 is never left blank, so employees without a termination
                // date also get "N".
                if (item.sBatchIndicator == "A" && type20 == "")
                { type20 = "N"; }

                sb.Append(irac.SpaceFill(396, 396, type20));// 52
                if (item.sBatchIndicator == "A") sb.Append(irac.SpaceFill(397, 397, "N"));
                else sb.Append(irac.SpaceFill(397, 397, ""));// 335
                sb.Append(irac.SpaceFill(398, 398, "N"));     // 335
                sb.Append(irac.SpaceFill(399, 399, ""));               //504 54

                sb.Append(irac.ZeroFill(400, 410, "0", 2, true, NegativeValue));        //505 55
                sb.Append(irac.SpaceFill(411, 418, ""));                    //507 56
                sb.Append(irac.SpaceFill(419, 426, ""));                    //575 57

                sb.Append(irac.SpaceFill(427, 427, ""));                                //1345 58
                sb.Append(irac.ZeroFill(428, 438, "0", 2, true, NegativeValue));            //1255 59
                sb.Append(irac.ZeroFill(439, 449, "0", 2, true, NegativeValue));            //576  60
                sb.Append(irac.ZeroFill(450, 460, "0", 2, true, NegativeValue));             //1286 61
                sb.Append(irac.ZeroFill(461, 471, "0", 2, true, NegativeValue));             //512  62
                sb.Append(irac.ZeroFill(472, 482, "0", 2, true, NegativeValue));             //513  63
                sb.Append(irac.ZeroFill(483, 493, "", true, NegativeValue));             //514  64
                sb.Append(irac.ZeroFill(494, 504, "0", 2, true, NegativeValue));            //517  65
                sb.Append(irac.ZeroFill(505, 515, "0", 2, true, NegativeValue));            //518  66
                sb.Append(irac.ZeroFill(516, 526, "0", 2, true, NegativeValue));            //519  67
                sb.Append(irac.ZeroFill(527, 537, "0", 2, true, NegativeValue));            //521  68
                sb.Append(irac.ZeroFill(538, 548, "0", 2, true, NegativeValue));             //571  69
                sb.Append(irac.ZeroFill(549, 559, "0", true, NegativeValue));            //525  70
                sb.Append(irac.ZeroFill(560, 566, "0", true, NegativeValue));              //530  71
                sb.Append(irac.SpaceFill(567, 596, drMain["OCCUPATION"].ToString().Trim())); //72
                // The hire date is written when type20 is "Y" or the hire falls in item.sYear.
                // Otherwise the 8 columns are blank.
                if (type20 == "Y")
                { sb.Append(irac.SpaceFill(597, 604, irac.GetDateTimeString(drMain["HIRED_DATE"].ToString().Trim()))); }
                else if (Convert.ToDateTime(drMain["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                { sb.Append(irac.SpaceFill(597, 604, irac.GetDateTimeString(drMain["HIRED_DATE"].ToString().Trim()))); }
                else { sb.Append(irac.SpaceFill(597, 604, "")); }
                // The termination date is written under the same rule: type20 "Y", or termination
                // in item.sYear.
                if (type20 == "Y")
                { sb.Append(irac.SpaceFill(605, 612, irac.GetDateTimeString(drMain["TERMINATION_DATE"].ToString().Trim()))); }
                else if (!string.IsNullOrEmpty(drMain["TERMINATION_DATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(drMain["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    { sb.Append(irac.SpaceFill(605, 612, irac.GetDateTimeString(drMain["TERMINATION_DATE"].ToString().Trim()))); }
                    else
                    { sb.Append(irac.SpaceFill(605, 612, "")); }
                }
                else { sb.Append(irac.SpaceFill(605, 612, "")); }
                // The bonus approval date is written only for a non-zero bonus. A blank approval,
                // or one dated in 1900 or earlier, falls back to 31 December of the year before
                // item.sYear. For example, sYear "2016" gives 2015-12-31.
                if (Convert.ToDouble(drIncome[0]["BONUS"]) == 0)
                { sb.Append(irac.SpaceFill(613, 620, "")); }
                else
                {
                    if (drIncome[0]["BONUS_APPROVAL"].ToString() == string.Empty || !(Convert.ToDateTime(drIncome[0]["BONUS_APPROVAL"]).Year > 1900))
                    { sb.Append(irac.SpaceFill(613, 620, irac.GetDateTimeString(Convert.ToDateTime((Convert.ToInt16(item.sYear)-1).ToString() + "-12-31").ToShortDateString()))); }
                    else { sb.Append(irac.SpaceFill(613, 620, irac.GetDateTimeString(drIncome[0]["BONUS_APPROVAL"].ToString().Trim()))); }
                }
                sb.Append(irac.SpaceFill(621, 628, ""));                   //608  73
                sb.Append(irac.SpaceFill(629, 688, ""));                   //577  74
                // Dropdown value "0" writes the fixed fund name. Any other selection writes the
                // selected item's text.
                if (ddlNameofCpf.SelectedValue == "0")
                { sb.Append(irac.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND")); }
                else { sb.Append(irac.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text.Trim())); }                    
                sb.Append(irac.SpaceFill(749, 749, drMain["BANK_ID"].ToString().Trim()));   //589       76
                sb.Append(irac.SpaceFill(750, 1200, ""));                 //600  77
                if (sFormat.ToUpper() == "EINCOMETAXAPI") sb.Append(@"\r\n");
                else sb.Append(Environment.NewLine);

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // In the API format, each written employee also gets a tracking row. ID holds
                    // NEW_IC, so it is blank for work permit and passport holders.
                    DataRow dr = dtIrasDataEmpNo.NewRow();

                    dr["EMPCODE"] = drMain["EMP_NO"].ToString().Trim();
                    dr["ID"] = drMain["NEW_IC"].ToString().Trim();
                    dr["DOCUMENTID"] = "SUPP";

                    // ACTIVE is "T" when the combined session and user query strings are
                    // non-empty, and "F" otherwise.
                    if (PayrollSession.XQuery + EMSGlobal.UserQuery() != string.Empty)
                        dr["ACTIVE"] = "T";
                    else dr["ACTIVE"] = "F";

                    dtIrasDataEmpNo.Rows.Add(dr);
                }
                // Both totals add the same rounded bonus, so the trailer's gross and bonus fields
                // carry equal sums.
                decTotGross = decTotGross + CommonAdapter.RoundNumber(dec611, 0);
                decTotBonus = decTotBonus + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["BONUS"]), 0);
            }

            #endregion

            #region Header3 Record
            // The trailer record is written once, after all detail records.
            sb.Append(irac.SpaceFill(1, 1, "2"));
            // The count is taken after zero-bonus rows were removed, but it still includes
            // employees skipped for having no income row.
            sb.Append(irac.SpaceFill(2, 7, dtMain.Rows.Count.ToString()));  //503:2:7
            // The decimal totals are converted to Int64 before zero-filling. They are whole
            // numbers already, because each term was rounded to zero decimals.
            sb.Append(irac.ZeroFill(8, 19, Convert.ToInt64(decTotGross).ToString(), true, NegativeValue));    //511:8:19
            sb.Append(irac.ZeroFill(20, 31, "0", true, NegativeValue));     //531:20:31
            sb.Append(irac.ZeroFill(32, 43, Convert.ToInt64(decTotBonus).ToString(), true, NegativeValue));   //541:32:43
            sb.Append(irac.ZeroFill(44, 55, "0", true, NegativeValue));     //551:55:44
            sb.Append(irac.ZeroFill(56, 67, "0", true, NegativeValue));     //563:56:6
            sb.Append(irac.ZeroFill(68, 79, "0", true, NegativeValue));     //571:68:79
            sb.Append(irac.ZeroFill(80, 91, "0", true, NegativeValue));     //603:80:91
            sb.Append(irac.ZeroFill(92, 103, "0", true, NegativeValue));    //583:92:103
            sb.Append(irac.ZeroFill(104, 115, "0", true, NegativeValue));   //591:104:115
            sb.Append(irac.ZeroFill(116, 127, "0", true, NegativeValue));   //595:116:127
            sb.Append(irac.ZeroFill(128, 139, "0", true, NegativeValue));   //623:128:139
            sb.Append(irac.ZeroFill(140, 151, "0", true, NegativeValue));   //619:140:151
            sb.Append(irac.SpaceFill(152, 1200, ""));
            if (sFormat.ToUpper() == "EINCOMETAXAPI") sb.Append(@"\r\n");
            else sb.Append(Environment.NewLine);
            #endregion
            // The builder is kept only when employees remain. Otherwise it is cleared, and neither
            // sbList nor dtIrasData gets an entry.
            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                sbList.Add(sb);
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    DataRow dr = dtIrasData.NewRow();
                    dr["DATA"] = sb.ToString();
                    // Each API data row stores the whole text built for this form, together with
                    // the employee count.
                    dr["NAME"] = "P";
                    dr["TOTAL"] = dtMain.Rows.Count;
                    dtIrasData.Rows.Add(dr);
                }
            }
            else
            {
                sb.Clear();
            }
            // The session value holds the count left after zero-bonus removal. It is set even when
            // that count is zero.
            Session["total_8asupp"] = dtMain.Rows.Count.ToString();
            return true;
        }
        #endregion
    }
}
