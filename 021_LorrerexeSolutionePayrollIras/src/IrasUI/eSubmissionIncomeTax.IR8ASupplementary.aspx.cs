/*
 * Validates payroll data and builds a fixed-width bonus-only IR8A supplementary file. The whole
 * method rejects the run on any validation error and writes nothing. GeteSubmissionHeader fills
 * _dt with the employer header rows. The employee rows are then read from two tables in
 * DbConn.dbDataSet, one for main data and one for income data, joined by EMP_NO. Every header and
 * employee row is checked, and each problem goes to ErrorLog; if any check fails, the method
 * returns false before writing anything. Otherwise it writes the header records, drops employees
 * whose income row has a zero bonus, and writes one detail record per remaining employee, followed
 * by a trailer. The finished text goes onto the page-level lists sbList and fileNameLsit, and the
 * row count goes into Session.
 */
namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using Lorrerex.WebUtil;
    using Lorrerex.DbUtil;
    using System.Web.UI.WebControls;
    using IEpayroll;
    using Lorrerex.eSolution.ePayroll.Adapters;
    using Lorrerex.DataUtil;
    using Lorrerex.Misc.StringConstant;
    using System.Security.Cryptography;
    using System.Security.Cryptography.Xml;
    using ICSharpCode.SharpZipLib.Zip;
    using Lorrerex.Misc;
    using FlexCel.Core;
    using FlexCel.Report;
    using ObjectLayer;
    using System.Data.SqlClient;
    using Lorrerex.eSolution.Class;

    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Generate the IR8A supplementary submission file for bonus payments
        /// </summary>
        /// <param name="item">submission settings</param>
        /// <returns></returns>
        private bool GetIR8ASupplimentary2015(eSolution.ePayroll.Adapters.CommonClass item)
        {
            // IRAS_REPORT supplies the header query, and IRAS_eSubmission supplies the ID checks,
            // the date strings and the field fillers used by every record written below.
            IRAS_REPORT classHandler = new Adapters.IRAS_REPORT();
            IRAS_eSubmission oIrasData = new Adapters.IRAS_eSubmission();
            string sResidentStatus = string.Empty;
            // isError collects failures across whole loops rather than stopping at the first one,
            // so a single run logs every bad field before the method gives up.
            bool isError = false;
            // This flag is passed unchanged to every ZeroFill call in the detail and trailer
            // records.
            bool isNegative = item.IsNegative;
            DataTable _dt = new DataTable();
            // bResult and DbConn are page-level state shared with the rest of the partial class.
            // On failure the page shows DbConn.ErrMsg, closes the database, and returns false
            // without touching sbList.
            bResult = classHandler.GeteSubmissionHeader(ref DbConn, false,item, ref _dt);
            if (bResult == false)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            StringBuilder fileContent = new StringBuilder();
            foreach (DataRow dr in _dt.Rows)
            {
                // Header checks run for every row of _dt. The trimmed COMPANY_TYPE must be exactly
                // one of 1, 4, 5, 6 or 9; any other value, including blank, is logged.
                if (dr["COMPANY_TYPE"].ToString().Trim()!="1" && dr["COMPANY_TYPE"].ToString().Trim() != "4" && dr["COMPANY_TYPE"].ToString().Trim() != "5" &&  dr["COMPANY_TYPE"].ToString().Trim() != "6"  && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    isError = true;
                }

                // Only an upper bound is tested here. If the current year is Y, a YEAR of Y+1
                // passes and Y+2 is logged. A non-numeric YEAR makes Convert.ToInt16 throw instead
                // of logging.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    isError = true;
                }

                // The trimmed PAYER_ID must be one of the single characters 7, 8, A, I, G or U;
                // anything else is logged.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    isError = true;
                }

                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isError = true;
                }

                // The blank test comes first, so the short-circuit || keeps Substring(0,1) from
                // running on an empty value. A non-blank value is then rejected if its untrimmed
                // first character is a space.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0,1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    isError = true;
                }

                // This uses the same two-step test as the authorised person: not blank once
                // trimmed, and no leading space in the raw value.
                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    isError = true;
                }

            }

            // Returning here means the employee tables are never validated when the header fails,
            // so employee errors only appear after the header is clean.
            if (isError) return false;

            // dt_MainInfo and dtMain at 366 read the same DataTable from the dataset. Rows removed
            // at 392 also come out of dt_MainInfo.
            DataTable dt_MainInfo = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
            DataTable dt_IncomeInfo = DbConn.dbDataSet.Tables["dt_IR8E_INCOME_Supp"];

            string empCatagory = string.Empty;

            DataRow[] incomeRow = null;

            foreach (DataRow mainRow in dt_MainInfo.Rows)
            {
                incomeRow = dt_IncomeInfo.Select("EMP_NO='" + mainRow["EMP_NO"].ToString() + "'");

                // An employee needs at least one of the three identifiers. The branch below then
                // checks only the first one present, in the order NRIC, work pass number,
                // passport.
                if (mainRow["NEW_IC"].ToString().Trim() == "" && mainRow["EMP_PASS_AC_NO"].ToString().Trim() == "" && mainRow["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", mainRow["EMP_NO"].ToString(), "2,3");
                    isError = true;
                }


                // Without an NRIC, a work pass number takes precedence over a passport, which
                // matches the ID type the detail record writes later.
                if (mainRow["NEW_IC"].ToString().Trim() == "")
                {
                    bool isDirectorAndSeaman = false;
                    if (mainRow["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        bool strWP=oIrasData.ValidateWp(mainRow["EMP_PASS_AC_NO"].ToString().Trim());
                        if (strWP==false)
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", mainRow["EMP_NO"].ToString(), "3");
                            isError = true;
                        }
                    }
                    else if(mainRow["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        // A passport-only employee with a non-blank occupation must have DIRECTOR
                        // or SEAMAN in it, compared in upper case. The two flag steps end true
                        // only when neither word appears. For example, "Ship Seaman" sets the
                        // flag, clears it, finds SEAMAN, and logs nothing. A blank occupation
                        // skips the check.
                        if (mainRow["OCCUPATION"].ToString().Trim()!=string.Empty)
                        {
                            if (!mainRow["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                            {
                                isDirectorAndSeaman = true;
                            }

                            if (isDirectorAndSeaman)
                            {
                                isDirectorAndSeaman = false;
                                if (!mainRow["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                {
                                    isDirectorAndSeaman = true;
                                }
                            }
                            if (isDirectorAndSeaman)
                            {
                                ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.", mainRow["EMP_NO"].ToString(), "2 and 3");
                                isError = true;
                            }
                        }

                    }
                }
                else
                {
                    // An employee with an NRIC has only that value validated; the work pass and
                    // passport columns are ignored in this branch.
                    bool strNRIC= oIrasData.ValidateNRIC(mainRow["NEW_IC"].ToString().Trim());
                    if (strNRIC==false)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", mainRow["EMP_NO"].ToString(), "3");
                        isError = true;
                    }
                }


                // Trim makes an all-space name count as blank. A name with leading spaces but
                // other text passes this test.
                if (mainRow["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", mainRow["EMP_NO"].ToString(), "4");
                    isError = true;
                }

                if (mainRow["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", mainRow["EMP_NO"].ToString(), "");
                    isError = true;
                }


                // A five-character POSTAL marks the address as foreign, just as the two
                // all-same-digit codes on the next test do.
                bool isPostalNoPresent = false;
                if (mainRow["POSTAL"].ToString().Trim() != string.Empty)
                {
                    if (mainRow["POSTAL"].ToString().Trim().Length == 5)
                        isPostalNoPresent = true;
                }

                // When the postal code matches, the row itself is rewritten: ADDRESSTYPE becomes
                // "2", the country code "304" is filled in, and POSTAL is cleared. This runs
                // before the address-type checks below, so the row is validated and later written
                // as type "2". For example, POSTAL "12345" ends as type "2" with POSTAL "".
                if ((mainRow["POSTAL"].ToString().Trim() == "000000" || mainRow["POSTAL"].ToString().Trim() == "999999") |  isPostalNoPresent)
                {
                    mainRow["ADDRESSTYPE"] = "2";
                    mainRow["IRAS_COUNTRY_CODE"] = "304";
                    sResidentStatus = "F";
                    mainRow["POSTAL"] = "";
                }


                // The sResidentStatus values set in this loop only steer validation. The detail
                // writer derives the status again from ADDRESSTYPE.
                if (mainRow["ADDRESSTYPE"].ToString().Trim() == string.Empty)
                {
                    sResidentStatus = "N";
                }



                // For a local address, POSTAL_CODE must be present, exactly six characters, and
                // not 000000 or 999999. Block and street are required, and level and unit must be
                // given together or not at all.
                if (mainRow["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    sResidentStatus = "L";
                    if (mainRow["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", mainRow["EMP_NO"].ToString(), "6e");
                        isError = true;
                    }
                    else
                    {
                        if (mainRow["POSTAL_CODE"].ToString().Trim().Length != 6)
                        {
                            ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", mainRow["EMP_NO"].ToString(), "6e");
                            isError = true;
                        }
                        else
                        {
                            if (mainRow["POSTAL_CODE"].ToString().Trim() == "000000" || mainRow["POSTAL_CODE"].ToString().Trim() == "999999")
                            {
                                ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", mainRow["EMP_NO"].ToString(), "6e");
                                isError = true;
                            }
                        }
                    }

                    if (mainRow["BLOCKNO"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", mainRow["EMP_NO"].ToString(), "6a");
                        // An unfilled local block number is logged here, and the loop goes on to
                        // the remaining checks for the same row.
                        isError = true; ;
                    }

                    if (mainRow["STREETNAME"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", mainRow["EMP_NO"].ToString(), "6b");
                        isError = true;
                    }

                    // These two checks together reject a unit without a level and a level without
                    // a unit; both blank, or both filled, passes.
                    if (mainRow["UNIT"].ToString().Trim() != string.Empty && mainRow["LEVEL"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", mainRow["EMP_NO"].ToString(), "6c");
                        isError = true;
                    }

                    if (mainRow["LEVEL"].ToString().Trim() != string.Empty && mainRow["UNIT"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", mainRow["EMP_NO"].ToString(), "6d");
                        isError = true;
                    }
                }


                // For address type "6", ADDRESS1 is required, and a filled ADDRESS2 under a blank
                // ADDRESS1 is logged as well.
                if (mainRow["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    sResidentStatus = "C";
                    if (mainRow["ADDRESS1"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", mainRow["EMP_NO"].ToString(), "6G");
                        isError = true;
                        if (mainRow["ADDRESS2"].ToString().Trim() != "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.", mainRow["EMP_NO"].ToString(), "6H");
                            isError = true;
                        }
                    }
                    // When ADDRESS2 is blank, ADDRESS3 is cleared in the row itself. The detail
                    // writer then sees an empty ADDRESS3 and replaces it with the country name
                    // alone.
                    if (mainRow["ADDRESS2"].ToString().Trim() == "")
                    {
                        mainRow["ADDRESS3"] = string.Empty;
                    }

                    // Unlike the other checks in this block, this one compares the untrimmed
                    // POSTAL value, so a value made only of spaces is not caught here.
                    if (mainRow["POSTAL"].ToString()=="")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", mainRow["EMP_NO"].ToString(), "6i");
                        isError = true;
                    }

                    if (mainRow["POSTAL"].ToString().Trim() == "000000" || mainRow["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", mainRow["EMP_NO"].ToString(), "6i");
                        isError = true;
                    }
                }

                // Overseas rows, including ones rewritten above from a five-character or
                // all-same-digit postal code, need a non-blank country code that is not "301".
                if (mainRow["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    sResidentStatus = "F";
                    if (mainRow["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", mainRow["EMP_NO"].ToString(), "6J");
                        isError = true;
                    }
                    else
                    {
                        if (mainRow["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                        {
                            ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", mainRow["EMP_NO"].ToString(), "6J");
                            isError = true;
                        }
                    }
                }

                // The logged key joins EMP_NO and NATIONAL_CODE with a dash, so the message shows
                // which nationality lacks a mapped code.
                if (mainRow["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", mainRow["EMP_NO"].ToString().Trim() + "-" + mainRow["NATIONAL_CODE"].ToString().Trim(), "7");
                    isError = true;
                }

                if (mainRow["GENDER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", mainRow["EMP_NO"].ToString(), "8");
                    isError = true;
                }

                if (mainRow["DOB"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", mainRow["EMP_NO"].ToString(), "9");
                    isError = true;
                }

                // Both period dates must be present, since the detail record writes them through
                // GetDateTimeString.
                if (String.IsNullOrEmpty(mainRow["FROMDATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.", mainRow["EMP_NO"].ToString(), "11A");
                    isError = true;
                }

                if (String.IsNullOrEmpty(mainRow["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.", mainRow["EMP_NO"].ToString(), "11B");
                    isError = true;
                }

                // The order check runs only when both dates exist. Convert.ToDateTime throws on a
                // value it cannot parse rather than logging it.
                if (!String.IsNullOrEmpty(mainRow["FROMDATE"].ToString().Trim()) && !String.IsNullOrEmpty(mainRow["TODATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(mainRow["FROMDATE"]) > Convert.ToDateTime(mainRow["TODATE"]))
                    {
                        ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", mainRow["EMP_NO"].ToString(), "11B");
                        isError = true;
                    }
                }


            }

            // Any employee error stops the method here, so the file is built only from fully
            // validated rows.
            if (isError) return false;

            // The header takes its batch indicator from the dropdown and writes "J" as "A". The
            // detail records test item.sBatchIndicator instead.
            string sBatchType = ddlBatchIndi.SelectedValue;
            if (sBatchType == "J") sBatchType = "A";


            // One header record is written per row of _dt, starting with "0". The (start, end)
            // pairs run contiguously from 1 to 1200, and each record ends with CRLF.
            foreach (DataRow dr in _dt.Rows)
            {
                fileContent.Append(oIrasData.SpaceFill(1, 1, "0"));
                fileContent.Append(oIrasData.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                // The year field holds YEAR minus one, so a YEAR of N is written as N-1.
                fileContent.Append(oIrasData.SpaceFill(3, 6, (Convert.ToInt16(dr["YEAR"])-1).ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(7, 8, "08"));
                fileContent.Append(oIrasData.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(222, 222, sBatchType));
                // The creation date is today's date, formatted by GetDateTimeString.
                fileContent.Append(oIrasData.SpaceFill(223, 230, oIrasData.GetDateTimeString(DateTime.Now.ToShortDateString())));
                fileContent.Append(oIrasData.SpaceFill(231,260,""));
                fileContent.Append(oIrasData.SpaceFill(261, 270, "IR8A"));
                // Unused positions up to 1200 are filled so that every record ends at the same
                // position.
                fileContent.Append(oIrasData.SpaceFill(271, 1200, ""));
                fileContent.Append("\r\n");
            }

            DataTable dtMain= DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
            List<DataRow> removeRow = new List<DataRow>();
            // Any employee whose income row has a zero bonus is removed from the main table before
            // the detail loop. Employees with no income row stay in the table and are skipped
            // later instead.
            if (dt_IncomeInfo!=null && dt_IncomeInfo.Rows.Count > 0)
            {

                foreach (DataRow dr in dt_IncomeInfo.Rows)
                {
                    // A blank BONUS is stored back as 0 in the income row, so the detail loop can
                    // convert it without a format error.
                    if (dr["BONUS"].ToString() == string.Empty) dr["BONUS"] = 0;

                    if (Convert.ToDouble(dr["BONUS"]) == 0)
                    {
                        // All main rows with a matching EMP_NO are collected, then removed after
                        // the scan, in one pass over removeRow.
                        DataRow[] drIR8ASupp = dtMain.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                        if (drIR8ASupp != null && drIR8ASupp.Length > 0)
                        {
                            for (int i = 0; i < drIR8ASupp.Length; i++)
                            {
                                removeRow.Add(drIR8ASupp[i]);
                            }
                        }
                    }

                }
                if (removeRow.Count>0)
                {
                    foreach (DataRow dr in removeRow)
                    {
                        dtMain.Rows.Remove(dr);
                    }
                }

            }

            incomeRow = null;
            // These totals accumulate per written record and feed the trailer.
            decimal _totalBonus=0;
            decimal _totalCPF=0;
            int recordCount = 0;
            // Only employees that survived the zero-bonus removal are visited.
            foreach (DataRow mainRow in dtMain.Rows)
            {
                incomeRow = dt_IncomeInfo.Select("EMP_NO='" + mainRow["EMP_NO"].ToString() + "'");
                // Employees without an income row produce no detail record and are not counted
                // in the trailer.
                if (incomeRow == null || incomeRow.Length == 0 ) continue;

                // Only the first matching income row is used for the amount, for the approval date
                // and for the totals.
                if (incomeRow[0]["BONUS"].ToString().Trim() == string.Empty) incomeRow[0]["BONUS"] = 0;

                decimal _Bonus = 0;
                // The bonus is rounded to zero decimal places, so the totals below add whole
                // amounts only.
                _Bonus = CommonAdapter.RoundNumber(Convert.ToDecimal(incomeRow[0]["BONUS"]), 0);
                // A detail record starts with "1" and fills the same 1-to-1200 layout as the
                // header.
                fileContent.Append(oIrasData.SpaceFill(1, 1, "1"));

                if (mainRow["NEW_IC"].ToString().Trim()!=string.Empty)
                {
                    // With an NRIC, the ID type comes from GetIDType on the NRIC. Otherwise the
                    // type is "6" with the passport number when there is no work pass number, and
                    // "4" with the work pass number in every other case.
                    fileContent.Append(oIrasData.SpaceFill(2, 2, oIrasData.GetIDType(mainRow["NEW_IC"].ToString().Trim())));
                    fileContent.Append(oIrasData.SpaceFill(3, 14, mainRow["NEW_IC"].ToString().Trim()));
                }
                else
                {

                    if (mainRow["EMP_PASS_AC_NO"].ToString().Trim() == string.Empty && mainRow["PASSPORT_NO"].ToString().Trim() != string.Empty)
                    {
                        fileContent.Append(oIrasData.SpaceFill(2, 2, "6"));
                        fileContent.Append(oIrasData.SpaceFill(3, 14, mainRow["PASSPORT_NO"].ToString().Trim()));
                    }
                    else
                    {
                        fileContent.Append(oIrasData.SpaceFill(2, 2, "4"));
                        fileContent.Append(oIrasData.SpaceFill(3, 14, mainRow["EMP_PASS_AC_NO"].ToString().Trim()));
                    }
                }

                // The resident status is set from the ADDRESSTYPE value, which may have been
                // rewritten during validation. For any value other than 1, 6, 2 or blank,
                // sResidentStatus keeps whatever an earlier row or the validation loop left in it.
                string strAddressType = mainRow["ADDRESSTYPE"].ToString().Trim();
                if (strAddressType == "1") sResidentStatus = "L";
                if (strAddressType== "6") sResidentStatus = "C";
                if (strAddressType == "2") sResidentStatus = "F";
                if (strAddressType == string.Empty) sResidentStatus = "N";

                fileContent.Append(oIrasData.SpaceFill(15, 94, mainRow["EMP_NAME"].ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(95, 95, sResidentStatus));
                // Status "L" writes block, street, level, unit and POSTAL, then blanks the
                // overseas-address positions up to 247.
                if (sResidentStatus == "L")
                {
                    fileContent.Append(oIrasData.SpaceFill(96, 105, mainRow["BLOCKNO"].ToString().Trim()));
                    fileContent.Append(oIrasData.SpaceFill(106, 137, mainRow["STREETNAME"].ToString().Trim()));
                    fileContent.Append(oIrasData.SpaceFill(138, 140, mainRow["LEVEL"].ToString().Trim()));
                    fileContent.Append(oIrasData.SpaceFill(141, 145, mainRow["UNIT"].ToString().Trim()));
                    fileContent.Append(oIrasData.SpaceFill(146, 151, mainRow["POSTAL"].ToString().Trim()));
                    fileContent.Append(oIrasData.SpaceFill(152, 247, ""));
                }
                else if (sResidentStatus == "C" || sResidentStatus=="F")
                {
                    fileContent.Append(oIrasData.SpaceFill(96, 151,""));
                    // ADDRESS3 is merged with the country name in the row itself. A blank ADDRESS3
                    // becomes the country, an ADDRESS3 equal to the country ignoring case becomes
                    // the country, and anything else becomes "ADDRESS3,country". For example,
                    // "Block B" with country "X" gives "Block B,X".
                    if (mainRow["ADDRESS3"].ToString().Trim() == string.Empty) mainRow["ADDRESS3"] = mainRow["ADDRESS_COUNTRY"].ToString().Trim();
                    else if (mainRow["ADDRESS3"].ToString().Trim().ToUpper()==mainRow["ADDRESS_COUNTRY"].ToString().Trim().ToUpper()) mainRow["ADDRESS3"] = mainRow["ADDRESS_COUNTRY"].ToString().Trim();
                    else mainRow["ADDRESS3"] = mainRow["ADDRESS3"].ToString().Trim()+"," + mainRow["ADDRESS_COUNTRY"].ToString().Trim();


                    // The three parts are joined with single spaces. A blank part still adds its
                    // separator, so the wrapped text can hold double spaces.
                    string sFullAddress = mainRow["ADDRESS1"].ToString().Trim() + " " + mainRow["ADDRESS2"].ToString().Trim() + " " + mainRow["ADDRESS3"].ToString().Trim();
                    // The address is wrapped at 30 characters, and the pieces are split on '$'
                    // into 30-character fields. Two or three pieces fill that many lines, and
                    // pieces past the third are dropped.
                    string sAddress = IRAS_eSubmission.WordWrap(sFullAddress, 30);

                    string[] sSplitedAddress = sAddress.Split('$');

                    if (sSplitedAddress.Length >= 3)
                    {
                        fileContent.Append(oIrasData.SpaceFill(152, 181, sSplitedAddress[0].ToString()));
                        fileContent.Append(oIrasData.SpaceFill(182, 211, sSplitedAddress[1].ToString()));
                        // Only the third line is trimmed before being written.
                        fileContent.Append(oIrasData.SpaceFill(212, 241, sSplitedAddress[2].ToString().Trim()));

                    }
                    else if (sSplitedAddress.Length == 2)
                    {
                        fileContent.Append(oIrasData.SpaceFill(152, 181, sSplitedAddress[0].ToString()));
                        fileContent.Append(oIrasData.SpaceFill(182, 211, sSplitedAddress[1].ToString()));
                        fileContent.Append(oIrasData.SpaceFill(212, 241, " "));
                    }
                    else
                    {
                        fileContent.Append(oIrasData.SpaceFill(152, 181, sSplitedAddress[0].ToString()));
                        fileContent.Append(oIrasData.SpaceFill(182, 211, ""));
                        fileContent.Append(oIrasData.SpaceFill(212, 241, ""));
                    }

                    // For rows rewritten to type "2" during validation, POSTAL was cleared, so
                    // these positions are written from an empty value.
                    fileContent.Append(oIrasData.SpaceFill(242, 247, mainRow["POSTAL"].ToString().Trim()));
                }
                else
                {
                    // Status "N" gets no address at all: positions 96 to 247 are filled from an
                    // empty value.
                    fileContent.Append(oIrasData.SpaceFill(96, 247, ""));
                }

                // The country code is written only for overseas status "F"; every other status
                // gets a single space there.
                if (sResidentStatus == "F") fileContent.Append(oIrasData.SpaceFill(248, 250, mainRow["IRAS_COUNTRY_CODE"].ToString().Trim()));
                else fileContent.Append(oIrasData.SpaceFill(248, 250, " "));

                fileContent.Append(oIrasData.SpaceFill(251, 253, mainRow["IRAS_NAL_CODE"].ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(254, 254, mainRow["GENDER"].ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(255, 262, oIrasData.GetDateTimeString(mainRow["DOB"].ToString().Trim())));
                // The rounded bonus is written here and again in positions 319 to 327. The income
                // columns in between and after are written as zero.
                fileContent.Append(oIrasData.ZeroFill(263, 271, CommonAdapter.RoundNumber(_Bonus, 0).ToString(), true,isNegative));
                fileContent.Append(oIrasData.SpaceFill(272, 279, oIrasData.GetDateTimeString(mainRow["FROMDATE"].ToString().Trim())));
                fileContent.Append(oIrasData.SpaceFill(280, 287, oIrasData.GetDateTimeString(mainRow["TODATE"].ToString().Trim())));
                fileContent.Append(oIrasData.ZeroFill(288, 292, "0", true,isNegative));
                fileContent.Append(oIrasData.ZeroFill(293, 297, "0", true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(298, 304, "0", true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(305, 309, "0", true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(310, 318, "0", true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(incomeRow[0]["BONUS"]),0).ToString().Trim(), true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(328, 336, "0", true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(337, 345, "0", true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(346, 354, "0", true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(355, 363, "0", true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(364, 372, "0", true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(373, 381, "0", true, isNegative));
                fileContent.Append(oIrasData.SpaceFill(382, 382, ""));
                fileContent.Append(oIrasData.SpaceFill(383, 383, ""));
                fileContent.Append(oIrasData.SpaceFill(384, 384, "N"));
                fileContent.Append(oIrasData.SpaceFill(385, 385, "N"));
                // The four flags from 384 to 387 are all written as "N"; strMandate never changes.
                string strMandate = "N";
                fileContent.Append(oIrasData.SpaceFill(386, 386, strMandate));
                fileContent.Append(oIrasData.SpaceFill(387, 387, "N"));
                fileContent.Append(oIrasData.SpaceFill(388, 395, ""));
                // resStatus stays blank unless set below, and a blank value is written as such for
                // batches other than "A".
                string resStatus = "";
                if (mainRow["TERMINATION_DATE"].ToString() != string.Empty)
                {
                    // Re-parsing HIRED_DATE through a yyyy-MM-dd string drops its time of day
                    // before the comparison. The result is "Y" only when the employee was hired
                    // before 1969-01-01 and terminated in item.sYear.
                    if (Convert.ToDateTime(mainRow["HIRED_DATE"].ToDateTime().ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01")
                        && Convert.ToDateTime(mainRow["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        resStatus = "Y";
                    }
                    else
                    {
                        if (item.sBatchIndicator == "A")
                        {
                            resStatus = "N";
                        }
                        else
                        {
                            resStatus = "";
                        }

                    }


                }
                // Batch "A" never leaves this field blank. Without a termination date it gets "N"
                // here; with one it already holds "Y" or "N".
                if (item.sBatchIndicator == "A" && resStatus == "")
                {
                    resStatus = "N";
                }

               fileContent.Append(oIrasData.SpaceFill(396, 396, resStatus));


                // Batch "A" writes "N" at 397; other batches leave that position blank.
                if (item.sBatchIndicator == "A")
                {
                    fileContent.Append(oIrasData.SpaceFill(397, 397, "N"));
                }
                else
                {
                    fileContent.Append(oIrasData.SpaceFill(397, 397, ""));
                }
                fileContent.Append(oIrasData.SpaceFill(398, 398, "N"));
                fileContent.Append(oIrasData.SpaceFill(399, 399, ""));
                // Unlike the integer fields, these calls pass an extra argument of 2.
                fileContent.Append(oIrasData.ZeroFill(400, 410, "0", 2, true, isNegative));
                fileContent.Append(oIrasData.SpaceFill(411, 418, ""));
                fileContent.Append(oIrasData.SpaceFill(419, 426, ""));
                fileContent.Append(oIrasData.SpaceFill(427, 427, ""));
                fileContent.Append(oIrasData.ZeroFill(428, 438, "0", 2, true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(439, 449, "0", 2, true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(450, 460, "0", 2, true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(461, 471, "0", 2, true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(472, 482, "0", 2, true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(483, 493, "", true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(494, 504, "0", 2, true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(505, 515, "0", 2, true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(516, 526, "0", 2, true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(527, 537, "0", 2, true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(538, 548, "0", 2, true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(549, 559, "0", true, isNegative));
                fileContent.Append(oIrasData.ZeroFill(560, 566, "0", true, isNegative));
                // OCCUPATION is written trimmed into a 30-position field.
                fileContent.Append(oIrasData.SpaceFill(567, 596, mainRow["OCCUPATION"].ToString().Trim()));
                // The hire date is written when resStatus is "Y" or when the hire year equals
                // item.sYear; otherwise the field is blank. Convert.ToDateTime here expects
                // HIRED_DATE to be filled.
                if (resStatus == "Y")
                {
                    fileContent.Append(oIrasData.SpaceFill(597, 604, oIrasData.GetDateTimeString(mainRow["HIRED_DATE"].ToString().Trim())));                    
                }
                else
                {
                    if (Convert.ToDateTime(mainRow["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        fileContent.Append(oIrasData.SpaceFill(597, 604, oIrasData.GetDateTimeString(mainRow["HIRED_DATE"].ToString().Trim())));
                    }
                    else
                    {
                        fileContent.Append(oIrasData.SpaceFill(597, 604, ""));
                    }
                }
                // The termination date is written for "Y", or when it falls in item.sYear;
                // otherwise the field is blank.
                if (resStatus == "Y")
                {
                    fileContent.Append(oIrasData.SpaceFill(605, 612, oIrasData.GetDateTimeString(mainRow["TERMINATION_DATE"].ToString().Trim())));
                }
                else if (!string.IsNullOrEmpty(mainRow["TERMINATION_DATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(mainRow["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        fileContent.Append(oIrasData.SpaceFill(605, 612, oIrasData.GetDateTimeString(mainRow["TERMINATION_DATE"].ToString().Trim())));
                    }
                    else
                    {
                        fileContent.Append(oIrasData.SpaceFill(605, 612, ""));
                    }
                }
                else
                {
                    fileContent.Append(oIrasData.SpaceFill(605, 612, ""));
                }               

                // With a non-zero bonus, the approval date is BONUS_APPROVAL when it is present
                // and its year is after 1900. Otherwise it is 31 December of the year before
                // item.sYear: an sYear of N gives "N-1-12-31", parsed, shortened and passed to
                // GetDateTimeString.
                if (Convert.ToDouble(incomeRow[0]["BONUS"]) == 0)
                {
                    fileContent.Append(oIrasData.SpaceFill(613, 620, ""));
                }
                else
                {
                    if (incomeRow[0]["BONUS_APPROVAL"].ToString() == string.Empty || !(Convert.ToDateTime(incomeRow[0]["BONUS_APPROVAL"]).Year > 1900))
                    {
                        fileContent.Append(oIrasData.SpaceFill(613, 620, oIrasData.GetDateTimeString(Convert.ToDateTime((Convert.ToInt16(item.sYear)-1).ToString() + "-12-31").ToShortDateString())));
                    }
                    else
                    {
                        fileContent.Append(oIrasData.SpaceFill(613, 620, oIrasData.GetDateTimeString(incomeRow[0]["BONUS_APPROVAL"].ToString().Trim())));
                    }
                }

                fileContent.Append(oIrasData.SpaceFill(621, 628, ""));
                fileContent.Append(oIrasData.SpaceFill(629, 688, ""));
                // Dropdown value "0" writes a fixed fund name; any other selection writes the
                // item's displayed text.
                if (ddlNameofCpf.SelectedValue == "0")
                {
                   fileContent.Append(oIrasData.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
                }
                else
                {
                    fileContent.Append(oIrasData.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text.Trim()));
                }
                // BANK_ID fills a single position, followed by blanks to 1200.
                fileContent.Append(oIrasData.SpaceFill(749, 749, mainRow["BANK_ID"].ToString().Trim()));
                fileContent.Append(oIrasData.SpaceFill(750, 1200, ""));
                fileContent.Append("\r\n");

                // Both totals add the same rounded bonus, since _Bonus is already RoundNumber of
                // BONUS, so the trailer's two amount fields carry equal sums.
                _totalCPF+= CommonAdapter.RoundNumber(_Bonus, 0);
                _totalBonus+= CommonAdapter.RoundNumber(Convert.ToDecimal(incomeRow[0]["BONUS"]),0);
                // The record count rises only here, so employees skipped for lacking an income row
                // are not counted.
                recordCount++;
            }


            // The trailer starts with "2" and holds the record count and the two totals. The
            // totals are already whole numbers, so Convert.ToInt64 loses no fraction.
            fileContent.Append(oIrasData.SpaceFill(1, 1, "2"));
            fileContent.Append(oIrasData.SpaceFill(2, 7, recordCount.ToString()));
            fileContent.Append(oIrasData.ZeroFill(8, 19, Convert.ToInt64(_totalCPF).ToString(),true, isNegative));
            fileContent.Append(oIrasData.ZeroFill(20, 31, "0", true, isNegative));
            fileContent.Append(oIrasData.ZeroFill(32, 43, Convert.ToInt64(_totalBonus).ToString(), true, isNegative));
            fileContent.Append(oIrasData.ZeroFill(44, 55, "0", true, isNegative));
            fileContent.Append(oIrasData.ZeroFill(56, 67, "0", true, isNegative));
            fileContent.Append(oIrasData.ZeroFill(68, 79, "0", true, isNegative));
            fileContent.Append(oIrasData.ZeroFill(80, 91, "0", true, isNegative));
            fileContent.Append(oIrasData.ZeroFill(92, 103, "0", true, isNegative));
            fileContent.Append(oIrasData.ZeroFill(104, 115, "0", true, isNegative));
            fileContent.Append(oIrasData.ZeroFill(116, 127, "0", true, isNegative));
            fileContent.Append(oIrasData.ZeroFill(128, 139, "0", true, isNegative));
            fileContent.Append(oIrasData.ZeroFill(140, 151, "0", true, isNegative));
            fileContent.Append(oIrasData.SpaceFill(152, 1200, ""));
            fileContent.Append("\r\n");

            // When every employee was removed, the built text, header included, is discarded and
            // nothing is queued, yet the method still returns true.
            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                sbList.Add(fileContent);                  
                fileNameLsit.Add(txtIR8ASupplement.Text);
            }
            else
            {
                fileContent.Clear();         
            }


            // The Session value counts the remaining main rows. It can exceed recordCount when
            // some remaining employees had no income row, and it is "0" when the file was
            // discarded.
            Session["total_8asupp"] = dtMain.Rows.Count.ToString();
            return true;
        }

    }
}
