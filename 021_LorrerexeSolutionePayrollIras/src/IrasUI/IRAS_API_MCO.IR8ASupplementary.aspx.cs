/*
 * Builds the IR8A supplementary submission as one fixed-width text block. The block holds a header
 * record, one detail record for each remaining employee row, and a trailer record with the record
 * count and bonus totals. Every header row and every employee row is checked first; each problem
 * is logged through ErrorLog, and if any check fails the method returns false before building any
 * output. Validation also rewrites some employee row values, and the output loop reads the same
 * dt_IR8E_MAIN_Supp table, so those edits reach the written records. The finished block goes to
 * sbList, and in the EINCOMETAXAPI format also to dtIrasData and dtIrasDataEmpNo.
 */
using System;
using System.IO.Compression;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : EPayrollBasePage
    {
        #region -- GetIR8ASupplimentary20125 --

        /// <summary>
        /// Returns false when the header query fails, when the parameter query fails, or when any
        /// validation check fails. It returns true once the block has been built, including the
        /// case where no detail record was written and the block is discarded. dtIrasData and
        /// dtIrasDataEmpNo default to null but are written to whenever sFormat is EINCOMETAXAPI, so
        /// callers using that format must pass both tables with the columns used below.
        /// </summary>
        private bool GetIR8ASupplimentary2015(CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // The employee selection fields on item are overwritten here, before item is passed to
            // the header and parameter queries below.
            item.sEmployeeList = Api_SUPP_All;
            item.sEmp2 = Api_SUPP_All;
            item.sEmpAll_SP = Api_SUPP;
            // A fresh DataSet replaces any tables left from an earlier call, so the tables later
            // looked up by name come only from this call's queries.
            DbConn.dbDataSet = new DataSet();
            IRAS_REPORT irasreport = new IRAS_REPORT();
            IRAS_eSubmission iras8a = new IRAS_eSubmission();

            // CtrlERROR collects failures across all checks instead of stopping at the first one,
            // so one run reports every bad field. isNegative is passed unchanged to every ZeroFill
            // call below.
            string sCode = string.Empty; bool CtrlERROR = false; bool isNegative = item.IsNegative;
            DataTable dtIr8aHead = new DataTable();

            // On failure the database error is shown to the user, logged under IR8ASUPP, and the
            // connection is closed before returning false.
            bResult = irasreport.GeteSubmissionHeader(ref DbConn, false, item, ref dtIr8aHead);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                ErrorLog(ErrorModule.IR8ASUPP, DbConn.ErrMsg, "", "");
                CloseDB(); return false;
            }

            // A single StringBuilder receives the header, every detail record and the trailer, in
            // that order.
            StringBuilder strappenix = new StringBuilder();
            foreach (DataRow dr in dtIr8aHead.Rows)
            {
                // The company type must be one of 1, 4, 5, 6 or 9 after trimming; any other value,
                // including blank, is an error.
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4" && dr["COMPANY_TYPE"].ToString().Trim() != "5" && dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2"); CtrlERROR = true;
                }

                // Only a year later than next year is rejected here. For example, a YEAR of the
                // current year plus two fails, while the current year plus one passes.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3"); CtrlERROR = true;
                }

                // Because && binds tighter than ||, this is true when the trimmed PAYER_ID is none
                // of 7, 8, A, I, G, U, or when it is blank.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4"); CtrlERROR = true;
                }

                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5"); CtrlERROR = true;
                }

                // The Trim check runs first and short-circuits, so Substring(0, 1) only runs on a
                // non-empty value. A value such as " ABC" passes the first test but fails the
                // leading-space test.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6"); CtrlERROR = true;
                }

                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8"); CtrlERROR = true;
                }
            }
            // Header errors stop the run here, so employee rows are not checked until the header
            // is valid.
            if (CtrlERROR) return false;


            // The two tables read below by name are expected in DbConn.dbDataSet after this call
            // succeeds.
            bResult = irasreport.GetIR8ASUPPParameter(ref DbConn, false, item);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB(); return false;
            }

            DataTable dtIr8aapSupp = (DataTable)DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
            DataTable dtEmploSupp = (DataTable)DbConn.dbDataSet.Tables["dt_IR8E_INCOME_Supp"];

            string CtrlAddType = string.Empty;
            DataRow[] dr1 = null;
            // Each employee row is validated in turn, and some of its values are rewritten in
            // place; these edits appear in the output because dtMain below is the same table.
            foreach (DataRow dr in dtIr8aapSupp.Rows)
            {
                dr1 = dtEmploSupp.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                // At least one of NRIC, work permit or passport must be present. When NEW_IC is
                // filled, only NEW_IC is checked; the work permit is checked only when NEW_IC is
                // blank.
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", dr["EMP_NO"].ToString(), "2,3"); CtrlERROR = true;
                }
                else if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    bool ctrlwrongid = false;
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        bool valid = iras8a.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!valid)
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3"); CtrlERROR = true;
                        }
                    }
                    else if (dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        // A passport-only employee is rejected only when OCCUPATION is non-blank
                        // and contains neither DIRECTOR nor SEAMAN. For example, "SALES DIRECTOR"
                        // passes, "ENGINEER" fails, and a blank occupation is not checked.
                        if (dr["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            if (!(dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR")))
                            {
                                ctrlwrongid = true;
                            }

                            // ctrlwrongid is reset here and set again only if SEAMAN is also
                            // missing, so it ends true only when both words are absent.
                            if (ctrlwrongid)
                            {
                                ctrlwrongid = false;
                                if (!(dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN")))
                                {
                                    ctrlwrongid = true;
                                }
                            }
                            if (ctrlwrongid)
                            {
                                ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3"); CtrlERROR = true;
                            }
                        }
                    }
                }
                else
                {
                    bool valid = iras8a.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                    if (!valid)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3"); CtrlERROR = true;
                    }
                }

                if (dr["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4"); CtrlERROR = true;
                }
                if (dr["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), ""); CtrlERROR = true;
                }
                // A trimmed POSTAL of exactly 5 characters, or of 000000 or 999999, marks the row
                // as overseas.
                bool CheckPostalisfilled = false;
                if (dr["POSTAL"].ToString().Trim() != string.Empty)
                {
                    if (dr["POSTAL"].ToString().Trim().Length == 5) CheckPostalisfilled = true;
                }

                // For such rows ADDRESSTYPE is forced to 2, a fixed IRAS_COUNTRY_CODE is set, and
                // POSTAL is cleared. The type-2 branch below then sees a non-blank country code
                // and accepts the row.
                if ((dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999") || CheckPostalisfilled == true)
                {
                    dr["ADDRESSTYPE"] = "2";
                    dr["IRAS_COUNTRY_CODE"] = "304";
                    CtrlAddType = "F";
                    dr["POSTAL"] = "";
                }


                if (dr["ADDRESSTYPE"].ToString().Trim() == string.Empty)
                {
                    CtrlAddType = "N";
                }
                // Local addresses take their postal code from POSTAL_CODE, which must be exactly 6
                // characters after trimming and must not be 000000 or 999999. Block number and
                // street name are also required.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    CtrlAddType = "L";
                    if (dr["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", dr["EMP_NO"].ToString(), "6e"); CtrlERROR = true;
                    }
                    else
                    {
                        if (dr["POSTAL_CODE"].ToString().Trim().Length != 6)
                        {
                            ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", dr["EMP_NO"].ToString(), "6e"); CtrlERROR = true;
                        }
                        else
                        {
                            if (dr["POSTAL_CODE"].ToString().Trim() == "000000" || dr["POSTAL_CODE"].ToString().Trim() == "999999")
                            {
                                ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", dr["EMP_NO"].ToString(), "6e"); CtrlERROR = true;
                            }
                        }
                    }

                    if (dr["BLOCKNO"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", dr["EMP_NO"].ToString(), "6a"); CtrlERROR = true;
                    }
                    if (dr["STREETNAME"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", dr["EMP_NO"].ToString(), "6b"); CtrlERROR = true;
                    }
                    // Level and unit must be given together. If either one is filled and the other
                    // is blank, an error is logged.
                    if (dr["UNIT"].ToString().Trim() != string.Empty)
                    {
                        if (dr["LEVEL"].ToString().Trim() == string.Empty)
                        {
                            ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", dr["EMP_NO"].ToString(), "6c"); CtrlERROR = true;
                        }
                    }
                    if (dr["LEVEL"].ToString().Trim() != string.Empty)
                    {
                        if (dr["UNIT"].ToString().Trim() == string.Empty)
                        {
                            ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", dr["EMP_NO"].ToString(), "6d"); CtrlERROR = true;
                        }
                    }
                }

                // For type 6, a blank ADDRESS2 also clears ADDRESS3 in the row. That cleared value
                // is what the detail record later merges with ADDRESS_COUNTRY.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    CtrlAddType = "C";
                    if (dr["ADDRESS1"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", dr["EMP_NO"].ToString(), "6G"); CtrlERROR = true;
                        if (dr["ADDRESS2"].ToString().Trim() != "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.", dr["EMP_NO"].ToString(), "6H"); CtrlERROR = true;
                        }
                    }

                    if (dr["ADDRESS2"].ToString().Trim() == "")
                    {
                        dr["ADDRESS3"] = string.Empty;
                    }
                    // The untrimmed POSTAL is compared here, so a value made only of spaces is not
                    // treated as blank by this check.
                    if (dr["POSTAL"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", dr["EMP_NO"].ToString(), "6i"); CtrlERROR = true;
                    }
                    if (dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", dr["EMP_NO"].ToString(), "6i"); CtrlERROR = true;
                    }
                }

                if (dr["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    CtrlAddType = "F";
                    // For overseas rows a blank country code is an error; 301 is the only specific
                    // code rejected here.
                    if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", dr["EMP_NO"].ToString(), "6J"); CtrlERROR = true;
                    }
                    else
                    {
                        if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                        {
                            ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", dr["EMP_NO"].ToString(), "6J"); CtrlERROR = true;
                        }
                    }
                }


                // The error key here is the employee number joined to NATIONAL_CODE with a hyphen,
                // so the log shows which nationality lacks an IRAS mapping.
                if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", dr["EMP_NO"].ToString().Trim() + "-" + dr["NATIONAL_CODE"].ToString().Trim(), "7"); CtrlERROR = true;
                }

                if (dr["GENDER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", dr["EMP_NO"].ToString(), "8"); CtrlERROR = true;
                }

                if (dr["DOB"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", dr["EMP_NO"].ToString(), "9"); CtrlERROR = true;
                }

                if (string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.", dr["EMP_NO"].ToString(), "11A"); CtrlERROR = true;
                }
                if (string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.", dr["EMP_NO"].ToString(), "11B"); CtrlERROR = true;
                }

                // The dates are compared only when both are present. Both values must convert with
                // Convert.ToDateTime, otherwise the conversion throws instead of logging an error.
                if (!string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()) && !string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(dr["FROMDATE"]) > Convert.ToDateTime(dr["TODATE"]))
                    {
                        ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "11B"); CtrlERROR = true;
                    }
                }
            }



            if (CtrlERROR) return false;
            // The batch indicator for the header comes from the page dropdown, and J is written as
            // A.
            string strbatchindi = ddlBatchIndi.SelectedValue;

            if (strbatchindi == "J") strbatchindi = "A";

            // Writes the header record, which starts with record type 0 and fills contiguous
            // column ranges from 1 through 1200.
            foreach (DataRow dr in dtIr8aHead.Rows)
            {
                strappenix.Append(iras8a.SpaceFill(1, 1, "0"));
                strappenix.Append(iras8a.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                // The YEAR column minus one is written. For example, a YEAR of 2016 is written as
                // "2015".
                strappenix.Append(iras8a.SpaceFill(3, 6, (Convert.ToInt16(dr["YEAR"]) - 1).ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(7, 8, "08"));
                strappenix.Append(iras8a.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(222, 222, strbatchindi));
                // Columns 223 to 230 hold today's date, converted through GetDateTimeString.
                strappenix.Append(iras8a.SpaceFill(223, 230, iras8a.GetDateTimeString(DateTime.Now.ToShortDateString())));
                strappenix.Append(iras8a.SpaceFill(231, 260, ""));
                strappenix.Append(iras8a.SpaceFill(261, 270, "IR8A"));
                strappenix.Append(iras8a.SpaceFill(271, 1200, ""));
                // For EINCOMETAXAPI the line end is the four literal characters backslash r
                // backslash n, not a real carriage return and line feed. Every other format gets a
                // real CR LF. The same rule is used after every detail record and after the
                // trailer.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    strappenix.Append("\\r\\n");
                else
                    strappenix.Append("\r\n");
            }

            // This is the same DataTable instance as dtIr8aapSupp, so removals and edits made here
            // and during validation affect the rows that are written.
            DataTable dtMain = (DataTable)DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];

            List<DataRow> drrow = new List<DataRow>();


            if (dtEmploSupp != null)
            {
                if (dtEmploSupp.Rows.Count > 0)
                {
                    // A blank or null BONUS is stored as 0 in the income row, so later numeric
                    // conversions of BONUS do not fail.
                    foreach (DataRow dr in dtEmploSupp.Rows)
                    {
                        if (dr["BONUS"].ToString() == string.Empty) dr["BONUS"] = 0;
                        // Every main row for an employee who has any income row with zero bonus is
                        // collected for removal.
                        if (Convert.ToDouble(dr["BONUS"]) == 0)
                        {
                            DataRow[] drr = dtMain.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                            if (drr.Length > 0)
                            {
                                for (int ii = 0; ii < drr.Length; ii++)
                                {
                                    drrow.Add(drr[ii]);
                                }
                            }
                        }
                    }

                    // Rows are removed after the loop finishes, so dtMain is not changed while it
                    // is being iterated.
                    if (drrow.Count > 0)
                    {
                        foreach (DataRow drRemove in drrow)
                        {
                            dtMain.Rows.Remove(drRemove);
                        }
                    }

                }
            }


            dr1 = null;

            decimal sumtotalchar1 = new decimal();
            decimal sumtotalchar2 = new decimal();
            int iWrittenCount = 0;


            // Each remaining main row becomes one detail record. A row with no matching income row
            // is skipped and not counted.
            foreach (DataRow dr in dtMain.Rows)
            {
                dr1 = dtEmploSupp.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                if (dr1 == null) continue;
                if (dr1.Length == 0) continue;

                if (dr1[0]["BONUS"].ToString().Trim() == string.Empty) dr1[0]["BONUS"] = 0;

                decimal CalulDuesP1 = new decimal();
                // Only the first matching income row is used. Its bonus is rounded to 0 decimals,
                // for example 1234.56 becomes 1235 if RoundNumber rounds half up.
                CalulDuesP1 = CommonAdapter.RoundNumber(Convert.ToDecimal(dr1[0]["BONUS"]), 0);

                // Detail records start with record type 1.
                strappenix.Append(iras8a.SpaceFill(1, 1, "1"));

                // The ID type follows the validation rules above: NEW_IC uses GetIDType,
                // passport-only rows use 6, and all others use 4 with the work permit number.
                if (dr["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    strappenix.Append(iras8a.SpaceFill(2, 2, iras8a.GetIDType(dr["NEW_IC"].ToString().Trim())));
                    strappenix.Append(iras8a.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                }
                else
                {
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() == string.Empty && dr["PASSPORT_NO"].ToString().Trim() != string.Empty)
                    {
                        strappenix.Append(iras8a.SpaceFill(2, 2, "6"));
                        strappenix.Append(iras8a.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                    }
                    else
                    {
                        strappenix.Append(iras8a.SpaceFill(2, 2, "4"));
                        strappenix.Append(iras8a.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                    }
                }


                // CtrlAddType is set again from the row's current ADDRESSTYPE, which may have been
                // rewritten during validation.
                string strAddtype = dr["ADDRESSTYPE"].ToString().Trim();

                if (strAddtype == "1") CtrlAddType = "L";
                if (strAddtype == "6") CtrlAddType = "C";
                if (strAddtype == "2") CtrlAddType = "F";
                if (strAddtype == string.Empty) CtrlAddType = "N";

                strappenix.Append(iras8a.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(95, 95, CtrlAddType));

                // Local addresses fill columns 96 to 151 with block, street, level, unit and
                // postal, and leave the free-text address columns 152 to 247 blank.
                if (CtrlAddType == "L")
                {
                    strappenix.Append(iras8a.SpaceFill(96, 105, dr["BLOCKNO"].ToString().Trim()));
                    strappenix.Append(iras8a.SpaceFill(106, 137, dr["STREETNAME"].ToString().Trim()));
                    strappenix.Append(iras8a.SpaceFill(138, 140, dr["LEVEL"].ToString().Trim()));
                    strappenix.Append(iras8a.SpaceFill(141, 145, dr["UNIT"].ToString().Trim()));
                    strappenix.Append(iras8a.SpaceFill(146, 151, dr["POSTAL"].ToString().Trim()));
                    strappenix.Append(iras8a.SpaceFill(152, 247, ""));
                }
                else if (CtrlAddType == "C" || CtrlAddType == "F")
                {
                    // For type C or F the local address columns are left blank, and the address
                    // lines are merged into one text.
                    strappenix.Append(iras8a.SpaceFill(96, 151, ""));

                    // ADDRESS3 gets the country appended unless it is blank or already equals the
                    // country ignoring case. For example, "X" with country "Y" becomes "X,Y",
                    // while "y" with country "Y" becomes "Y".
                    if (dr["ADDRESS3"].ToString().Trim() == string.Empty)
                        dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                    else if (dr["ADDRESS3"].ToString().Trim().ToUpper() == dr["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                        dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                    else
                        dr["ADDRESS3"] = dr["ADDRESS3"].ToString().Trim() + "," + dr["ADDRESS_COUNTRY"].ToString().Trim();

                    string ConvAddress = dr["ADDRESS1"].ToString().Trim() + " " + dr["ADDRESS2"].ToString().Trim() + " " + dr["ADDRESS3"].ToString().Trim();

                    // The merged address is wrapped at width 30, and the pieces are split on '$'
                    // into up to three 30-column lines. Any other piece count writes only the
                    // first piece in columns 152 to 181.
                    string splitAddress = IRAS_eSubmission.WordWrap(ConvAddress, 30);

                    string[] split = splitAddress.Split(new Char[] { '$' });

                    if (split.Length == 3)
                    {
                        strappenix.Append(iras8a.SpaceFill(152, 181, split[0].ToString()));
                        strappenix.Append(iras8a.SpaceFill(182, 211, split[1].ToString()));
                        strappenix.Append(iras8a.SpaceFill(212, 241, split[2].ToString().Trim()));
                    }
                    else if (split.Length == 2)
                    {
                        strappenix.Append(iras8a.SpaceFill(152, 181, split[0].ToString()));
                        strappenix.Append(iras8a.SpaceFill(182, 211, split[1].ToString()));
                        strappenix.Append(iras8a.SpaceFill(212, 241, " "));
                    }
                    else
                    {
                        strappenix.Append(iras8a.SpaceFill(152, 181, split[0].ToString()));
                        strappenix.Append(iras8a.SpaceFill(182, 211, ""));
                        strappenix.Append(iras8a.SpaceFill(212, 241, ""));
                    }

                    strappenix.Append(iras8a.SpaceFill(242, 247, dr["POSTAL"].ToString().Trim()));
                }

                // The country code is written only for overseas addresses; all other address types
                // get a space.
                if (CtrlAddType == "F")
                    strappenix.Append(iras8a.SpaceFill(248, 250, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));
                else
                    strappenix.Append(iras8a.SpaceFill(248, 250, " "));



                strappenix.Append(iras8a.SpaceFill(251, 253, dr["IRAS_NAL_CODE"].ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(254, 254, dr["GENDER"].ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(255, 262, iras8a.GetDateTimeString(dr["DOB"].ToString().Trim())));
                //Other Income
                strappenix.Append(iras8a.ZeroFill(263, 271, CommonAdapter.RoundNumber(CalulDuesP1, 0).ToString(), true, isNegative));
                //Period of Employment, Part time Receipt. from and to
                strappenix.Append(iras8a.SpaceFill(272, 279, iras8a.GetDateTimeString(dr["FROMDATE"].ToString().Trim())));
                strappenix.Append(iras8a.SpaceFill(280, 287, iras8a.GetDateTimeString(dr["TODATE"].ToString().Trim())));
                // Fields in this run that are not derived from the data are written as zero
                // through ZeroFill.
                strappenix.Append(iras8a.ZeroFill(288, 292, "0", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(293, 297, "0", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(298, 304, "0", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(305, 309, "0", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(310, 318, "0", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(dr1[0]["BONUS"]), 0).ToString().Trim(), true, isNegative));
                strappenix.Append(iras8a.ZeroFill(328, 336, "0", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(337, 345, "0", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(346, 354, "0", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(355, 363, "0", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(364, 372, "0", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(373, 381, "0", true, isNegative));
                strappenix.Append(iras8a.SpaceFill(382, 382, ""));
                strappenix.Append(iras8a.SpaceFill(383, 383, ""));
                strappenix.Append(iras8a.SpaceFill(384, 384, "N"));
                strappenix.Append(iras8a.SpaceFill(385, 385, "N"));

                // The fields at 384 to 387 are always written as N.
                string CpftciedediscontinuedP = "N";
                strappenix.Append(iras8a.SpaceFill(386, 386, CpftciedediscontinuedP));

                strappenix.Append(iras8a.SpaceFill(387, 387, "N"));
                strappenix.Append(iras8a.SpaceFill(388, 395, ""));

                string CtrlBankruptcyP = "";
                // The flag is set to Y only when there is a termination date, the hire date is
                // before 1969-01-01, and the termination year equals item.sYear. For example,
                // hired 1965-03-01 and terminated in item.sYear gives Y.
                if (dr["TERMINATION_DATE"].ToString() != string.Empty)
                {
                    if (Convert.ToDateTime(dr["HIRED_DATE"].ToDateTime().ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01") && Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        CtrlBankruptcyP = "Y";
                    }
                    else
                    {
                        if (item.sBatchIndicator == "A")
                        {
                            CtrlBankruptcyP = "N";
                        }
                        else
                        {
                            CtrlBankruptcyP = "";
                        }
                    }
                }

                // In batch A a blank flag becomes N, so batch A always writes Y or N, and other
                // batches write Y or blank. This uses item.sBatchIndicator, not the dropdown value
                // written in the header.
                if (item.sBatchIndicator == "A" && CtrlBankruptcyP == "")
                {
                    CtrlBankruptcyP = "N";
                }

                strappenix.Append(iras8a.SpaceFill(396, 396, CtrlBankruptcyP));

                if (item.sBatchIndicator == "A")
                {
                    strappenix.Append(iras8a.SpaceFill(397, 397, "N"));
                }
                else
                {
                    strappenix.Append(iras8a.SpaceFill(397, 397, ""));
                }

                strappenix.Append(iras8a.SpaceFill(398, 398, "N"));
                //Designated Approved Profit Sharing Bonus scheme
                strappenix.Append(iras8a.SpaceFill(399, 399, ""));
                // Some ZeroFill calls pass an extra argument 2 before the flags. Column 483 to 493
                // receives an empty string instead of "0".
                strappenix.Append(iras8a.ZeroFill(400, 410, "0", 2, true, isNegative));
                strappenix.Append(iras8a.SpaceFill(411, 418, ""));
                strappenix.Append(iras8a.SpaceFill(419, 426, ""));
                strappenix.Append(iras8a.SpaceFill(427, 427, ""));
                strappenix.Append(iras8a.ZeroFill(428, 438, "0", 2, true, isNegative));
                strappenix.Append(iras8a.ZeroFill(439, 449, "0", 2, true, isNegative));
                strappenix.Append(iras8a.ZeroFill(450, 460, "0", 2, true, isNegative));
                strappenix.Append(iras8a.ZeroFill(461, 471, "0", 2, true, isNegative));
                strappenix.Append(iras8a.ZeroFill(472, 482, "0", 2, true, isNegative));
                strappenix.Append(iras8a.ZeroFill(483, 493, "", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(494, 504, "0", 2, true, isNegative));
                strappenix.Append(iras8a.ZeroFill(505, 515, "0", 2, true, isNegative));
                strappenix.Append(iras8a.ZeroFill(516, 526, "0", 2, true, isNegative));
                strappenix.Append(iras8a.ZeroFill(527, 537, "0", 2, true, isNegative));
                strappenix.Append(iras8a.ZeroFill(538, 548, "0", 2, true, isNegative));
                strappenix.Append(iras8a.ZeroFill(549, 559, "0", true, isNegative));
                strappenix.Append(iras8a.ZeroFill(560, 566, "0", true, isNegative));
                strappenix.Append(iras8a.SpaceFill(567, 596, dr["OCCUPATION"].ToString().Trim()));
                // The hire date is written when the flag is Y or the hire year equals item.sYear.
                // HIRED_DATE is converted without a blank check, so it must hold a convertible
                // date.
                if (CtrlBankruptcyP == "Y")
                {
                    strappenix.Append(iras8a.SpaceFill(597, 604, iras8a.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                }
                else
                {
                    if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        strappenix.Append(iras8a.SpaceFill(597, 604, iras8a.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                    }
                    else
                    {
                        strappenix.Append(iras8a.SpaceFill(597, 604, ""));
                    }
                }
                // The termination date is written when the flag is Y, or when it is present and
                // falls in item.sYear; otherwise columns 605 to 612 stay blank.
                if (CtrlBankruptcyP == "Y")
                {
                    strappenix.Append(iras8a.SpaceFill(605, 612, iras8a.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                }
                else
                {
                    if (!string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()))
                    {
                        if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                        {
                            strappenix.Append(iras8a.SpaceFill(605, 612, iras8a.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                        }
                        else
                        {
                            strappenix.Append(iras8a.SpaceFill(605, 612, ""));
                        }
                    }
                    else
                    {
                        strappenix.Append(iras8a.SpaceFill(605, 612, ""));
                    }
                }
                if (Convert.ToDouble(dr1[0]["BONUS"]) == 0)
                {
                    strappenix.Append(iras8a.SpaceFill(613, 620, ""));
                }
                else
                {
                    // A missing bonus approval date, or one in year 1900 or earlier, is replaced
                    // with 31 December of the year before item.sYear. For example, item.sYear
                    // "2016" gives 2015-12-31.
                    if (dr1[0]["BONUS_APPROVAL"].ToString() == string.Empty || Convert.ToDateTime(dr1[0]["BONUS_APPROVAL"]).Year <= 1900)
                    {
                        strappenix.Append(iras8a.SpaceFill(613, 620, (iras8a.GetDateTimeString(Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-12-31").ToShortDateString()))));
                    }
                    else
                    {
                        strappenix.Append(iras8a.SpaceFill(613, 620, iras8a.GetDateTimeString(dr1[0]["BONUS_APPROVAL"].ToString().Trim())));
                    }
                }
                //Reserve for MCREA
                strappenix.Append(iras8a.SpaceFill(621, 628, ""));
                strappenix.Append(iras8a.SpaceFill(629, 688, ""));

                // Dropdown value 0 writes the fixed name CENTRAL PROVIDENT FUND; any other choice
                // writes the selected item's text.
                if (ddlNameofCpf.SelectedValue == "0")
                {
                    strappenix.Append(iras8a.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
                }
                else
                {
                    strappenix.Append(iras8a.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text.Trim()));
                }

                strappenix.Append(iras8a.SpaceFill(749, 749, dr["BANK_ID"].ToString().Trim()));
                strappenix.Append(iras8a.SpaceFill(750, 1200, ""));
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    strappenix.Append("\\r\\n");
                else
                    strappenix.Append("\r\n");

                // In API format each written employee is also recorded in dtIrasDataEmpNo with
                // document id SUPP. ID is NEW_IC, so it is blank for work permit and passport
                // rows.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    DataRow drIniRas = dtIrasDataEmpNo.NewRow();
                    drIniRas["EMPCODE"] = dr["EMP_NO"].ToString().Trim();
                    drIniRas["ID"] = dr["NEW_IC"].ToString().Trim();
                    drIniRas["DOCUMENTID"] = "SUPP";

                    // ACTIVE is T when the concatenated session and user query strings are
                    // non-empty, otherwise F.
                    if ((PayrollSession.XQuery + EMSGlobal.UserQuery()) != string.Empty) drIniRas["ACTIVE"] = "T"; else drIniRas["ACTIVE"] = "F";
                    dtIrasDataEmpNo.Rows.Add(drIniRas);
                }

                // Both sums add the same rounded bonus, so the two trailer totals are equal.
                sumtotalchar1 = sumtotalchar1 + CommonAdapter.RoundNumber(CalulDuesP1, 0);
                sumtotalchar2 = sumtotalchar2 + CommonAdapter.RoundNumber(Convert.ToDecimal(dr1[0]["BONUS"]), 0);
                iWrittenCount++;
            }

            strappenix.Append(iras8a.SpaceFill(1, 1, "2"));
            // The trailer count is the number of detail lines written above.
            strappenix.Append(iras8a.SpaceFill(2, 7, iWrittenCount.ToString()));
            // The trailer starts with record type 2. The sums already hold whole numbers, so
            // Convert.ToInt64 drops no fraction. For example, bonuses 1235 and 500 give 1735 in
            // both totals.
            strappenix.Append(iras8a.ZeroFill(8, 19, Convert.ToInt64(sumtotalchar1).ToString(), true, isNegative));
            strappenix.Append(iras8a.ZeroFill(20, 31, "0", true, isNegative));
            strappenix.Append(iras8a.ZeroFill(32, 43, Convert.ToInt64(sumtotalchar2).ToString(), true, isNegative));
            strappenix.Append(iras8a.ZeroFill(44, 55, "0", true, isNegative));
            strappenix.Append(iras8a.ZeroFill(56, 67, "0", true, isNegative));
            strappenix.Append(iras8a.ZeroFill(68, 79, "0", true, isNegative));
            strappenix.Append(iras8a.ZeroFill(80, 91, "0", true, isNegative));
            strappenix.Append(iras8a.ZeroFill(92, 103, "0", true, isNegative));
            strappenix.Append(iras8a.ZeroFill(104, 115, "0", true, isNegative));
            strappenix.Append(iras8a.ZeroFill(116, 127, "0", true, isNegative));
            strappenix.Append(iras8a.ZeroFill(128, 139, "0", true, isNegative));
            strappenix.Append(iras8a.ZeroFill(140, 151, "0", true, isNegative));
            strappenix.Append(iras8a.SpaceFill(152, 1200, ""));

            if (sFormat.ToUpper() == "EINCOMETAXAPI")
                strappenix.Append("\\r\\n");
            else
                strappenix.Append("\r\n");


            // The block is kept only when at least one detail record was written. Otherwise the
            // header and trailer are cleared and nothing is added to sbList or dtIrasData.
            if (dtMain != null && iWrittenCount > 0)
            {
                sbList.Add(strappenix);

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // The API row carries the whole text block, the fixed name P, and the detail
                    // count.
                    DataRow dr = dtIrasData.NewRow();
                    dr["DATA"] = strappenix.ToString();
                    dr["NAME"] = "P";
                    dr["TOTAL"] = iWrittenCount;
                    dtIrasData.Rows.Add(dr);
                }
            }
            else
            {
                strappenix.Clear();
            }

            // The count is stored in Session as a string even when it is zero.
            Session["total_8asupp"] = iWrittenCount.ToString();


            return true;
        }


        #endregion
    }
}
