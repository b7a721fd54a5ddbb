/*
 * Builds the text of a fixed-width IR8A supplementary return from DataTables in the page's shared
 * connection, and hands it to the page for output only if every check passes.
 * GetIR8ASupplimentary2015 first validates the header rows that GeteSubmissionHeader returns, then
 * the employee rows in "dt_IR8E_MAIN_Supp". Each failure is logged through ErrorLog, and the
 * method returns false before anything is written. If all checks pass, it writes one header line
 * per header row, drops employees whose bonus is zero, then writes one detail line per remaining
 * employee that has an income row, followed by one trailer line. The builder and the file name
 * from txtIR8ASupplement go into the page lists sbList and fileNameLsit, and the row count goes
 * into Session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using System.Data;
using System.Text;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// LIST ALL IR8A RECORDS
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool GetIR8ASupplimentary2015(CommonClass item)
        {

            // config loads the header rows, and eTaxClass supplies the validators and the
            // SpaceFill and ZeroFill field formatters used for every column below.
            IRAS_REPORT config = new IRAS_REPORT();
            IRAS_eSubmission eTaxClass = new IRAS_eSubmission();

            // bIndicator collects every validation failure, so all errors in a stage are logged
            // before the stage returns false, rather than stopping at the first one.
            bool bIndicator = false;
            // isNegative comes from the caller and is passed unchanged to every ZeroFill call,
            // including the trailer totals.
            bool isNegative = item.IsNegative;

            DataTable dt = new DataTable();
            // bResult is a page-level field. On failure the connection's error text is shown and
            // the connection is closed, and the method goes on with whatever dt holds.
            bResult = config.GeteSubmissionHeader(ref DbConn, false, item, ref dt);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
            }

            StringBuilder ir8a = new StringBuilder();

            foreach (DataRow dr in dt.Rows)
            {
                // COMPANY_TYPE is accepted only as 1, 4, 5, 6 or 9 after trimming, and any other
                // value, including blank, logs a header error.
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4"
                    && dr["COMPANY_TYPE"].ToString().Trim() != "5" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    this.ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    bIndicator = true;
                }

                // Only an upper bound is checked. If the current year is N, a YEAR of N+2 fails,
                // while any earlier year passes. A YEAR that is not numeric throws here instead of
                // being logged.
                Int16 year = System.Convert.ToInt16(dr["YEAR"]);
                if (year > (DateTime.Now.Year + 1))
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    bIndicator = true;
                }

                // && binds tighter than ||, so this reads as "not one of 7, 8, A, I, G, U" or
                // "blank". Blank already fails the first part, so the trailing test adds no new
                // case.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8"
                    && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I"
                    && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U"
                    || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    bIndicator = true;
                }

                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    bIndicator = true;
                }
                // The trimmed-blank test runs first and || short-circuits, so Substring(0, 1) is
                // only reached on a non-empty string. For example, " ABC" trims to "ABC" but its
                // first character is a space, so it fails.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" ||
                dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    bIndicator = true;
                }

                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    bIndicator = true;
                }

            }

            // Header errors stop the method before any employee row is validated, so those errors
            // are not logged in the same run.
            if (bIndicator)
            {
                return false;
            }



            // Both tables are looked up by name in the shared DataSet and dereferenced below, so
            // the caller must have loaded them under exactly these names. Rows in the main table
            // are also rewritten and removed in place.
            DataTable dtIR8AMain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
            DataTable dtIR8AIncome = DbConn.dbDataSet.Tables["dt_IR8E_INCOME_Supp"];

            string sAddrType = string.Empty;
            DataRow[] dr2 = null;

            foreach (DataRow dr in dtIR8AMain.Rows)
            {

                dr2 = dtIR8AIncome.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");


                // This logs an error when all three identifiers are blank, but checking continues,
                // so the same row can log further errors below.
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                {
                    this.ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", dr["EMP_NO"].ToString(), "2,3");
                    bIndicator = true;
                }

                // Without an NRIC, a passport or work permit must serve as the identifier, and
                // each is checked separately when present.
                if (dr["NEW_IC"].ToString().Trim() == "")
                {

                    bool idType = false;

                    // A passport is allowed only for directors and seamen. The flag ends up true
                    // only when OCCUPATION contains neither word, so "MARINE SEAMAN" passes and
                    // "MANAGER" logs an error. A blank occupation skips this check.
                    if (dr["PASSPORT_NO"].ToString().Trim() != "" && dr["OCCUPATION"].ToString().Trim() != string.Empty)
                    {
                        if ((!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR")))
                        {
                            idType = true;
                        }
                        if (idType)
                        {
                            idType = false;
                            if ((!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN")))
                            {
                                idType = true;
                            }
                        }
                        if (idType)
                        {
                            this.ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                            bIndicator = true;
                        }

                    }

                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        // ValidateWp decides the format. This only reports its failure and does
                        // not rewrite the value.
                        if (!eTaxClass.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim()))
                        {
                            this.ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            bIndicator = true;
                        }
                    }
                }
                else
                {
                    // When an NRIC is present, only it is validated, and the work permit and
                    // passport are ignored for this row.
                    if (!eTaxClass.ValidateNRIC(dr["NEW_IC"].ToString().Trim()))
                    {
                        this.ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        bIndicator = true;
                    }

                }


                if (dr["EMP_NAME"].ToString().Trim() == "")
                {
                    this.ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                    bIndicator = true;
                }

                if (dr["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    this.ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
                    bIndicator = true;
                }

                // A postal value of exactly five characters after trimming counts here as
                // non-local. For example, "12345" sets chkPostal, but "123456" does not.
                bool chkPostal = false;
                if (dr["POSTAL"].ToString().Trim() != string.Empty)
                {
                    if (dr["POSTAL"].ToString().Trim().Length == 5)
                    {
                        chkPostal = true;
                    }
                }

                // The row is rewritten in place to a foreign address (type "2", country "304") and
                // POSTAL is cleared. The checks below and the detail line therefore treat it as
                // type "2", whatever ADDRESSTYPE held before.
                if (dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999" || chkPostal)
                {
                    dr["ADDRESSTYPE"] = "2";
                    dr["IRAS_COUNTRY_CODE"] = "304";
                    sAddrType = "F";
                    dr["POSTAL"] = "";
                }

                if (dr["ADDRESSTYPE"].ToString().Trim() == string.Empty)
                {
                    sAddrType = "N";

                }


                // Local addresses validate POSTAL_CODE for presence, length and the two reserved
                // values, while the detail line writes the POSTAL column.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "1")//Local Address
                {
                    sAddrType = "L";

                    if (dr["POSTAL_CODE"].ToString().Trim() == "")
                    {
                        this.ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", dr["EMP_NO"].ToString(), "6e");
                        bIndicator = true;

                    }
                    else if (dr["POSTAL_CODE"].ToString().Trim().Length != 6)
                    {
                        this.ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", dr["EMP_NO"].ToString(), "6e");
                        bIndicator = true;
                    }
                    else if (dr["POSTAL_CODE"].ToString().Trim() == "000000" || dr["POSTAL_CODE"].ToString().Trim() == "999999")
                    {
                        this.ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", dr["EMP_NO"].ToString(), "6e");
                        bIndicator = true;
                    }


                    if (dr["BLOCKNO"].ToString().Trim() == "")
                    {
                        this.ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", dr["EMP_NO"].ToString(), "6a");
                        bIndicator = true;
                    }
                    if (dr["STREETNAME"].ToString().Trim() == "")
                    {
                        this.ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", dr["EMP_NO"].ToString(), "6b");
                        bIndicator = true;
                    }

                    // Level and unit must be given together: either one alone logs a separate
                    // error, and both blank is accepted.
                    if (dr["UNIT"].ToString().Trim() != "" && dr["LEVEL"].ToString().Trim() == "")
                    {
                        this.ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", dr["EMP_NO"].ToString(), "6c");
                        bIndicator = true;
                    }
                    if (dr["LEVEL"].ToString().Trim() != "" && dr["UNIT"].ToString().Trim() == "")
                    {
                        this.ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", dr["EMP_NO"].ToString(), "6d");
                        bIndicator = true;
                    }

                }

                // For address type "6", a blank ADDRESS1 is an error, and a non-blank ADDRESS2
                // beside it logs a second error.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    sAddrType = "C";


                    if (dr["ADDRESS1"].ToString().Trim() == "")
                    {
                        this.ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", dr["EMP_NO"].ToString(), "6G");
                        bIndicator = true;

                        if (dr["ADDRESS2"].ToString().Trim() != "")
                        {
                            this.ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.", dr["EMP_NO"].ToString(), "6H");
                            bIndicator = true;

                        }
                    }
                    // Clearing ADDRESS3 changes the row itself, so the wrapped address built for
                    // the detail line uses only ADDRESS1, ADDRESS2 and the country.
                    if (dr["ADDRESS2"].ToString().Trim() == "")
                    {

                        dr["ADDRESS3"] = string.Empty;
                    }

                    // Unlike the neighbouring checks, this blank test is made on the untrimmed
                    // value.
                    if (dr["POSTAL"].ToString() == "")
                    {
                        this.ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", dr["EMP_NO"].ToString(), "6i");
                        bIndicator = true;
                    }
                    if ((dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999"))
                    {
                        this.ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", dr["EMP_NO"].ToString(), "6i");
                        bIndicator = true;
                    }

                }
                else if (dr["ADDRESSTYPE"].ToString().Trim() == "2")//Foreign Address
                {
                    sAddrType = "F";
                    if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == "")
                    {
                        this.ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", dr["EMP_NO"].ToString(), "6J");
                        bIndicator = true;
                    }
                    else if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                    {
                        this.ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", dr["EMP_NO"].ToString(), "6J");
                        bIndicator = true;
                    }
                }

                if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    // The employee number and the source nationality code are joined with "-" in
                    // the log key, so the row with the missing mapped code can be found.
                    this.ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", dr["EMP_NO"].ToString().Trim() + "-" + dr["NATIONAL_CODE"].ToString().Trim(), "7");
                    bIndicator = true;
                }
                if (dr["GENDER"].ToString().Trim() == "")
                {
                    this.ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", dr["EMP_NO"].ToString(), "8");
                    bIndicator = true;
                }

                if (dr["DOB"].ToString().Trim() == "")
                {
                    this.ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", dr["EMP_NO"].ToString(), "9");
                    bIndicator = true;
                }

                if (string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()))
                {
                    this.ErrorLog(ErrorModule.IR8A, "From date must not be blank.", dr["EMP_NO"].ToString(), "11A");
                    bIndicator = true;
                }

                if (string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    this.ErrorLog(ErrorModule.IR8A, "To date must not be blank.", dr["EMP_NO"].ToString(), "11B");
                    bIndicator = true;
                }

                // The dates are compared only when both are present. Convert.ToDateTime parses
                // them, so a non-date value throws instead of being logged.
                if (!string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()) && !string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(dr["FROMDATE"]) > Convert.ToDateTime(dr["TODATE"]))
                    {
                        this.ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "11B");
                        bIndicator = true;
                    }
                }

            
            }

            // Any employee error returns false before a single line is added to the builder, so a
            // failed run produces no output.
            if (bIndicator)
            {
                return false;
            }


            //IR8A record
            foreach (DataRow dr in dt.Rows)
            {

                ir8a.Append(eTaxClass.SpaceFill(1, 1, "0")); //constant
                ir8a.Append(eTaxClass.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim())); //organization source
                // The field holds YEAR minus one, so a YEAR of Y is written as Y-1.
                ir8a.Append(eTaxClass.SpaceFill(3, 6, (System.Convert.ToInt16(dr["YEAR"]) - 1).ToString().Trim())); //year of assessment
                ir8a.Append(eTaxClass.SpaceFill(7, 8, "08")); //Record Type
                ir8a.Append(eTaxClass.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim())); // ID Number of Organisation
                ir8a.Append(eTaxClass.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));//ID Number of Organisation
                ir8a.Append(eTaxClass.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));//contact personnel
                ir8a.Append(eTaxClass.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));//designation
                ir8a.Append(eTaxClass.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));//Name of Organization
                ir8a.Append(eTaxClass.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));//Telphone No
                ir8a.Append(eTaxClass.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));//email Addr
                // The batch indicator in the header comes from the ddlBatchIndi dropdown, while
                // the cease logic below reads item.sBatchIndicator.
                ir8a.Append(eTaxClass.SpaceFill(222, 222, ddlBatchIndi.SelectedValue));//Batch indicator
                // The header date is today's date, converted through GetDateTimeString.
                ir8a.Append(eTaxClass.SpaceFill(223, 230, eTaxClass.GetDateTimeString(DateTime.Now.ToShortDateString())));//Date
                ir8a.Append(eTaxClass.SpaceFill(231, 260, "")); //Time                                                          
                ir8a.Append(eTaxClass.SpaceFill(261, 270, "IR8A"));// Return Form Code
                ir8a.Append(eTaxClass.SpaceFill(271, 1200, ""));// Fillers
                ir8a.Append("\r\n");

            }


            dtIR8AMain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];


            // Any income row with a blank bonus is set to 0 in place, and any zero bonus marks
            // every main row for that employee for removal. The rows are collected first and
            // removed afterwards, so the main table is not changed while the income rows are being
            // read.
            List<DataRow> removeRow = new List<DataRow>();
            if ( dtIR8AIncome != null && dtIR8AIncome.Rows.Count  > 0)
            {
                foreach (DataRow dr3 in dtIR8AIncome.Rows)
                {
                    if (dr3["BONUS"].ToString() == string.Empty)
                    {
                        dr3["BONUS"] = 0;
                    }
                    if (Convert.ToDouble(dr3["BONUS"]) == 0 )
                    {
                        DataRow[] select = dtIR8AMain.Select("EMP_NO='" + dr3["EMP_NO"].ToString().Trim() + "'");
                        if (select.Length != 0)
                        {
                            for (int i = 0; i < select.Length; i++)
                            {
                                removeRow.Add(select[i]);
                            }
                        }
                    }
                }
                if (removeRow.Count > 0)
                {
                    // The removal happens in the shared DataSet table, so the row count stored in
                    // Session and anything that reads this table later see only employees with a
                    // non-zero bonus.
                    foreach (DataRow row in removeRow)
                    {
                        dtIR8AMain.Rows.Remove(row);
                    }
                }
            }

            dr2 = null;

            decimal grossTotal = 0;
            decimal bonusTotal = 0;
            int recordCount = 0;

            // Only main rows with at least one matching income row produce a detail line, and only
            // the first match, dr2[0], is read.
            foreach (DataRow dr1 in dtIR8AMain.Rows)
            {

                dr2 = dtIR8AIncome.Select("EMP_NO='" + dr1["EMP_NO"].ToString() + "'");


                if (dr2 != null && dr2.Length != 0)
                {


                    if (dr2[0]["BONUS"].ToString().Trim() == string.Empty)
                    {
                        dr2[0]["BONUS"] = 0;
                    }
                    decimal decBonus = 0;

                    // The bonus is rounded to zero decimal places through RoundNumber and reused
                    // both for the first bonus field and for the gross total.
                    decBonus = CommonAdapter.RoundNumber(Convert.ToDecimal(dr2[0]["BONUS"]), 0);


                    ir8a.Append(eTaxClass.SpaceFill(1, 1, "1"));//constant

                    // Choice of identifier: an NRIC uses the type from GetIDType. A passport with
                    // no work permit uses type "6". Anything else uses type "4" with the work
                    // permit. For example, a blank NRIC, a blank permit and passport "X" give type
                    // "6" with "X".
                    if (dr1["NEW_IC"].ToString().Trim() != "")
                    {
                        ir8a.Append(eTaxClass.SpaceFill(2, 2, eTaxClass.GetIDType(dr1["NEW_IC"].ToString().Trim())));
                        ir8a.Append(eTaxClass.SpaceFill(3, 14, dr1["NEW_IC"].ToString().Trim()));
                    }
                    else if (dr1["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr1["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        ir8a.Append(eTaxClass.SpaceFill(2, 2, "6"));
                        ir8a.Append(eTaxClass.SpaceFill(3, 14, dr1["PASSPORT_NO"].ToString().Trim()));
                    }
                    else
                    {
                        ir8a.Append(eTaxClass.SpaceFill(2, 2, "4"));
                        ir8a.Append(eTaxClass.SpaceFill(3, 14, dr1["EMP_PASS_AC_NO"].ToString().Trim()));
                    }



                    // The address type is read again from the row, which by now includes any
                    // rewrite to "2" made during validation. "1", "6", "2" and blank map to L, C,
                    // F and N.
                    string sAddressType = dr1["ADDRESSTYPE"].ToString().Trim();

                    if (sAddressType == "1")//Local Address
                    {
                        sAddrType = "L";
                    }

                    if (sAddressType == "6")
                    {
                        sAddrType = "C";
                    }

                    if (sAddressType == "2")
                    {
                        sAddrType = "F";
                    }
                    if (sAddressType == string.Empty)
                    {
                        sAddrType = "N";
                    }


                    ir8a.Append(eTaxClass.SpaceFill(15, 54, dr1["EMP_NAME"].ToString().Trim()));
                    ir8a.Append(eTaxClass.SpaceFill(55, 94, ""));
                    ir8a.Append(eTaxClass.SpaceFill(95, 95, sAddrType));

                    // Local addresses fill block, street, level, unit and postal in columns 96 to
                    // 151, and leave 152 to 247 blank.
                    if (sAddrType == "L")
                    {

                        ir8a.Append(eTaxClass.SpaceFill(96, 105, dr1["BLOCKNO"].ToString().Trim()));
                        ir8a.Append(eTaxClass.SpaceFill(106, 137, dr1["STREETNAME"].ToString().Trim()));
                        ir8a.Append(eTaxClass.SpaceFill(138, 140, dr1["LEVEL"].ToString().Trim()));
                        ir8a.Append(eTaxClass.SpaceFill(141, 145, dr1["UNIT"].ToString().Trim()));
                        ir8a.Append(eTaxClass.SpaceFill(146, 151, dr1["POSTAL"].ToString().Trim()));
                        ir8a.Append(eTaxClass.SpaceFill(152, 247, ""));

                    }
                    else if (sAddrType == "C" || sAddrType == "F")
                    {



                        // C and F addresses leave the local columns blank and use the three
                        // 30-column free-text lines and the postal field instead.
                        ir8a.Append(eTaxClass.SpaceFill(96, 151, ""));

                        // The country is folded into ADDRESS3. If ADDRESS3 is blank, it becomes
                        // the country. If it equals the country ignoring case, it becomes the
                        // country. Otherwise the country is appended, so "X" with country "Y"
                        // becomes "X,Y".
                        if (dr1["ADDRESS3"].ToString().Trim() == "")
                        {
                            dr1["ADDRESS3"] = dr1["ADDRESS_COUNTRY"].ToString().Trim();
                        }
                        else if (dr1["ADDRESS3"].ToString().Trim().ToUpper() == dr1["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                        {
                            dr1["ADDRESS3"] = dr1["ADDRESS_COUNTRY"].ToString().Trim();
                        }
                        else
                        {
                            dr1["ADDRESS3"] = dr1["ADDRESS3"].ToString().Trim() + "," + dr1["ADDRESS_COUNTRY"].ToString().Trim();
                        }

                        string addressArray = "";
                        // The three parts are joined with spaces and passed to WordWrap with width
                        // 30. The '$' split shows that WordWrap marks its breaks with that
                        // character.
                        addressArray = IRAS_eSubmission.WordWrap(dr1["ADDRESS1"].ToString().Trim() + " " + dr1["ADDRESS2"].ToString().Trim() + " " + dr1["ADDRESS3"].ToString().Trim(), 30);
                        string[] address = addressArray.Split('$');

                        // At most the first three wrapped lines are written, and any fourth or
                        // later piece is not written. Only the third line is trimmed.
                        if (address.Length >= 3)
                        {
                            ir8a.Append(eTaxClass.SpaceFill(152, 181, address[0].ToString()));
                            ir8a.Append(eTaxClass.SpaceFill(182, 211, address[1].ToString()));
                            ir8a.Append(eTaxClass.SpaceFill(212, 241, address[2].ToString().Trim()));

                        }
                        else if (address.Length == 2)
                        {
                            ir8a.Append(eTaxClass.SpaceFill(152, 181, address[0].ToString()));
                            ir8a.Append(eTaxClass.SpaceFill(182, 211, address[1].ToString()));
                            ir8a.Append(eTaxClass.SpaceFill(212, 241, " "));

                        }
                        else
                        {
                            ir8a.Append(eTaxClass.SpaceFill(152, 181, address[0].ToString()));
                            ir8a.Append(eTaxClass.SpaceFill(182, 211, ""));
                            ir8a.Append(eTaxClass.SpaceFill(212, 241, ""));
                        }


                        // For rows rewritten to foreign during validation, POSTAL has already been
                        // cleared, so this field is written from an empty value.
                        ir8a.Append(eTaxClass.SpaceFill(242, 247, dr1["POSTAL"].ToString().Trim()));

                    }
                    else
                    {
                        ir8a.Append(eTaxClass.SpaceFill(96, 247, ""));
                    }

                    // The country code field is filled only for F. Other types get a single space,
                    // which SpaceFill pads.
                    if (sAddrType == "F")
                    {
                        ir8a.Append(eTaxClass.SpaceFill(248, 250, dr1["IRAS_COUNTRY_CODE"].ToString().Trim()));
                    }
                    else
                    {
                        ir8a.Append(eTaxClass.SpaceFill(248, 250, " "));
                    }

                    ir8a.Append(eTaxClass.SpaceFill(251, 253, dr1["IRAS_NAL_CODE"].ToString().Trim()));
                    ir8a.Append(eTaxClass.SpaceFill(254, 254, dr1["GENDER"].ToString().Trim()));


                    ir8a.Append(eTaxClass.SpaceFill(255, 262, eTaxClass.GetDateTimeString(dr1["DOB"].ToString().Trim())));

                    // Columns 263 to 271 and 319 to 327 both carry the bonus, one from the rounded
                    // decBonus and one rounded again from the raw income value. All other amount
                    // fields in this range are zero.
                    ir8a.Append(eTaxClass.ZeroFill(263, 271, CommonAdapter.RoundNumber(decBonus, 0).ToString(), true, isNegative));

                    ir8a.Append(eTaxClass.SpaceFill(272, 279,
                        eTaxClass.GetDateTimeString(dr1["FROMDATE"].ToString().Trim())));
                    ir8a.Append(eTaxClass.SpaceFill(280, 287,
                        eTaxClass.GetDateTimeString(dr1["TODATE"].ToString().Trim())));
                    ir8a.Append(eTaxClass.ZeroFill(288, 292, "0", true, isNegative));

                    ir8a.Append(eTaxClass.ZeroFill(293, 297, "0", true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(298, 304, "0", true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(305, 309, "0", true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(310, 318, "0", true, isNegative));

                    ir8a.Append(eTaxClass.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(dr2[0]["BONUS"]), 0).ToString().Trim(), true, isNegative));


                    ir8a.Append(eTaxClass.ZeroFill(328, 336, "0", true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(337, 345, "0", true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(346, 354, "0", true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(355, 363, "0", true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(364, 372, "0", true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(373, 381, "0", true, isNegative));


                    ir8a.Append(eTaxClass.SpaceFill(382, 382, ""));
                    ir8a.Append(eTaxClass.SpaceFill(383, 383, ""));
                    // The flags in columns 384 to 387 are fixed at "N" for every employee, as
                    // sNAngkat is never changed.
                    ir8a.Append(eTaxClass.SpaceFill(384, 384, "N"));// Exemption of benefits under section 32 of the Income Tax Act
                    ir8a.Append(eTaxClass.SpaceFill(385, 385, "N"));//Whether the employee is a foreign employee on more than three years of service

                    string sNAngkat = "N";
                    ir8a.Append(eTaxClass.SpaceFill(386, 386, sNAngkat));

                    ir8a.Append(eTaxClass.SpaceFill(387, 387, "N"));//"Compensation for loss of employment/offseting of any other liability"

                    ir8a.Append(eTaxClass.SpaceFill(388, 395, ""));

                    //Whether the employee has ceased employment during the year and has not resumed employment with the employer prior to the preparation of the EIR21/8A Form,
                    //and the remuneration for the basic period has been paid to the employee when it became due and payable 
                    string sCease = string.Empty;

                    // sCease becomes "Y" only when there is a termination date, HIRED_DATE is
                    // before the cutoff at the comparison below, and the termination falls in
                    // item.sYear. In every other case it is "N" for batch "A" and blank for other
                    // batches.
                    if (dr1["TERMINATION_DATE"].ToString() != string.Empty)
                    {
                        DateTime dtHiriedDate;
                        dtHiriedDate = dr1["HIRED_DATE"].ToDateTime();
                        // Formatting to yyyy-MM-dd and parsing back drops the time part before
                        // comparing with the fixed cutoff.
                        if (Convert.ToDateTime(dtHiriedDate.ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01"))
                        {

                            DateTime dtTermDate = Convert.ToDateTime(dr1["TERMINATION_DATE"]);
                            // item.sYear is parsed with Convert.ToInt16 here and in several places
                            // below, so it must be a numeric year.
                            if (dtTermDate.Year == Convert.ToInt16(item.sYear))
                            {
                                sCease = "Y";
                            }
                            else
                            {
                                if (item.sBatchIndicator == "A")
                                {
                                    sCease = "N";
                                }
                                else
                                {
                                    sCease = "";
                                }
                            }

                        }
                        else
                        {
                            if (item.sBatchIndicator == "A")
                            {
                                sCease = "N";
                            }
                            else
                            {
                                sCease = "";
                            }

                        }
                    }

                    // With no termination date, the block above is skipped entirely, so this is
                    // where batch "A" rows get their "N".
                    if (item.sBatchIndicator == "A" && sCease == "")
                    {
                        sCease = "N";
                    }

                    ir8a.Append(eTaxClass.SpaceFill(396, 396, sCease));

                    if (item.sBatchIndicator == "A")
                    {
                        ir8a.Append(eTaxClass.SpaceFill(397, 397, "N"));//Indicator = N
                    }
                    else
                    {
                        ir8a.Append(eTaxClass.SpaceFill(397, 397, ""));
                    }


                    ir8a.Append(eTaxClass.SpaceFill(398, 398, "N"));//PRA surveillance scheme
                    ir8a.Append(eTaxClass.SpaceFill(399, 399, ""));//Filler

                    // These ZeroFill calls take an extra argument of 2, unlike the others in this
                    // line, and are all given "0" or an empty value.
                    ir8a.Append(eTaxClass.ZeroFill(400, 410, "0", 2, true, isNegative));
                    ir8a.Append(eTaxClass.SpaceFill(411, 418, ""));
                    ir8a.Append(eTaxClass.SpaceFill(419, 426, ""));
                    ir8a.Append(eTaxClass.SpaceFill(427, 427, ""));
                    ir8a.Append(eTaxClass.ZeroFill(428, 438, "0", 2, true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(439, 449, "0", 2, true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(450, 460, "0", 2, true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(461, 471, "0", 2, true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(472, 482, "0", 2, true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(483, 493, "", true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(494, 504, "0", 2, true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(505, 515, "0", 2, true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(516, 526, "0", 2, true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(527, 537, "0", 2, true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(538, 548, "0", 2, true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(549, 559, "0", true, isNegative));
                    ir8a.Append(eTaxClass.ZeroFill(560, 566, "0", true, isNegative));
                    ir8a.Append(eTaxClass.SpaceFill(567, 596, dr1["OCCUPATION"].ToString().Trim()));

                    // The commencement date is written when sCease is "Y" or when the hire year
                    // equals item.sYear. Otherwise it is left blank.
                    if (sCease == "Y")
                    {
                        ir8a.Append(eTaxClass.SpaceFill(597, 604,
                       eTaxClass.GetDateTimeString(dr1["HIRED_DATE"].ToString().Trim())));
                    }
                    else
                    {
                        DateTime dtHiriedDate;
                        dtHiriedDate = Convert.ToDateTime(dr1["HIRED_DATE"]);
                        if (dtHiriedDate.Year == Convert.ToInt16(item.sYear))
                        {
                            ir8a.Append(eTaxClass.SpaceFill(597, 604,
                            eTaxClass.GetDateTimeString(dr1["HIRED_DATE"].ToString().Trim())));
                        }
                        else
                        {
                            ir8a.Append(eTaxClass.SpaceFill(597, 604, ""));

                        }
                    }

                    // The cessation date is written when sCease is "Y" or when the termination
                    // year equals item.sYear. Since "Y" already requires that year, the second
                    // branch covers the remaining cases in which the hire date is not before the
                    // cutoff.
                    if (sCease == "Y")
                    {
                        ir8a.Append(eTaxClass.SpaceFill(605, 612,
                        eTaxClass.GetDateTimeString(dr1["TERMINATION_DATE"].ToString().Trim())));

                    }
                    else if (!string.IsNullOrEmpty(dr1["TERMINATION_DATE"].ToString().Trim()))
                    {
                        DateTime dtTermDate;
                        dtTermDate = Convert.ToDateTime(dr1["TERMINATION_DATE"]);
                        if (dtTermDate.Year == Convert.ToInt16(item.sYear))
                        {
                            ir8a.Append(eTaxClass.SpaceFill(605, 612,
                            eTaxClass.GetDateTimeString(dr1["TERMINATION_DATE"].ToString().Trim())));
                        }
                        else
                        {
                            ir8a.Append(eTaxClass.SpaceFill(605, 612, ""));
                        }

                    }
                    else
                    {
                        ir8a.Append(eTaxClass.SpaceFill(605, 612, ""));

                    }

                    // The approval date is blank for a zero bonus. For a non-zero bonus, a missing
                    // approval date, or one in 1900 or earlier, is replaced by 31 December of the
                    // year before item.sYear, so an sYear of Y gives Y-1-12-31.
                    if (Convert.ToDouble(dr2[0]["BONUS"]) == 0)
                    {
                        ir8a.Append(eTaxClass.SpaceFill(613, 620, ""));
                    }
                    else
                    {

                        if (dr2[0]["BONUS_APPROVAL"].ToString() == string.Empty || Convert.ToDateTime(dr2[0]["BONUS_APPROVAL"]).Year <= 1900)
                        {

                            ir8a.Append(eTaxClass.SpaceFill(613, 620, eTaxClass.GetDateTimeString(Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-12-31").ToShortDateString())));
                        }

                        else
                        {
                            ir8a.Append(eTaxClass.SpaceFill(613, 620,
                            eTaxClass.GetDateTimeString(dr2[0]["BONUS_APPROVAL"].ToString().Trim())));
                        }
                    }
                    ir8a.Append(eTaxClass.SpaceFill(621, 628, ""));
                    ir8a.Append(eTaxClass.SpaceFill(629, 688, ""));

                    // A selected value of "0" writes the fixed fund name. Any other selection
                    // writes the dropdown's display text.
                    if (ddlNameofCpf.SelectedValue == "0")
                    {
                        ir8a.Append(eTaxClass.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
                    }
                    else
                    {
                        ir8a.Append(eTaxClass.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text.Trim()));
                    }
                    ir8a.Append(eTaxClass.SpaceFill(749, 749, dr1["BANK_ID"].ToString().Trim()));
                    ir8a.Append(eTaxClass.SpaceFill(750, 1200, ""));
                    ir8a.Append("\r\n");

                    // Both running totals add the same rounded bonus, and recordCount counts only
                    // the lines actually written, not the employees skipped for having no income
                    // row.
                    grossTotal = grossTotal + CommonAdapter.RoundNumber(decBonus, 0);
                    bonusTotal = bonusTotal + CommonAdapter.RoundNumber(Convert.ToDecimal(dr2[0]["BONUS"]), 0);
                    recordCount++;

                }

            }


            //Trailer Record
            ir8a.Append(eTaxClass.SpaceFill(1, 1, "2"));//Constant
            // The record count is the number of employee records written above.
            ir8a.Append(eTaxClass.SpaceFill(2, 7, recordCount.ToString()));//no of IR8A records
            // The gross and bonus totals go into columns 8 to 19 and 32 to 43. They are whole
            // numbers already, so Convert.ToInt64 does not change their value.
            ir8a.Append(eTaxClass.ZeroFill(8, 19, Convert.ToInt64(grossTotal).ToString(), true, isNegative));
            ir8a.Append(eTaxClass.ZeroFill(20, 31, "0", true, isNegative));
            ir8a.Append(eTaxClass.ZeroFill(32, 43, Convert.ToInt64(bonusTotal).ToString(), true, isNegative));
            ir8a.Append(eTaxClass.ZeroFill(44, 55, "0", true, isNegative));//total value for field no. 7
            ir8a.Append(eTaxClass.ZeroFill(56, 67, "0", true, isNegative));//total value for field no. 8
            ir8a.Append(eTaxClass.ZeroFill(68, 79, "0", true, isNegative));//total value for field no. 9
            ir8a.Append(eTaxClass.ZeroFill(80, 91, "0", true, isNegative));//total value for field no. 10
            ir8a.Append(eTaxClass.ZeroFill(92, 103, "0", true, isNegative));//total value for field no. 11
            ir8a.Append(eTaxClass.ZeroFill(104, 115, "0", true, isNegative));//total value for field no. 12
            ir8a.Append(eTaxClass.ZeroFill(116, 127, "0", true, isNegative));//total value for field no. 13
            ir8a.Append(eTaxClass.ZeroFill(128, 139, "0", true, isNegative));//total value for field no. 14
            ir8a.Append(eTaxClass.ZeroFill(140, 151, "0", true, isNegative));//total value for field no. 15 
            ir8a.Append(eTaxClass.SpaceFill(152, 1200, ""));

            ir8a.Append("\r\n");
            
            // The builder and its file name are added together, so entries at the same index in
            // sbList and fileNameLsit belong to each other. If no main rows remain, the builder is
            // cleared and nothing is handed on.
            if (dtIR8AMain != null &&dtIR8AMain.Rows.Count > 0)
            {
                sbList.Add(ir8a);
                fileNameLsit.Add(txtIR8ASupplement.Text);

            }
            else
            {
                ir8a.Clear();
            }



            // This counts the main rows left after zero-bonus removal, including any without an
            // income row, so it can exceed the number of detail lines written.
            Session["total_8asupp"] = dtIR8AMain.Rows.Count.ToString();

            // True means validation passed, even when no file was added.
            return true;

        }
    }
}
