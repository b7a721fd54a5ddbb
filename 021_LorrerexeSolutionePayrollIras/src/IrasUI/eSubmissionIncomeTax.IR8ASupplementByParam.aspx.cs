/*
 * Builds an IR8A supplementary submission as fixed-position text. The text has one header record
 * per company row, one detail record per eligible employee and one trailer record with counts and
 * totals, and each record spans positions 1 to 1200. GetIR8ASupplement2015 loads the company
 * header and validates it, then loads the employee detail and supplementary bonus tables through
 * IRAS_eSubmission and validates every employee, logging each problem through ErrorLog before it
 * gives up. Only after both checks pass does it write the records into one StringBuilder, matching
 * each detail row to its supplementary row by EMP_NO. When detail rows exist, the finished text
 * and file name go into the page's sbList and fileNameLsit, and Session receives the record count
 * and the zero-salary listing.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
       #region Methods

        /// <summary>
        /// Returns false on any adapter failure or validation error and true otherwise, including
        /// when there are no detail rows and nothing is queued. It reads and writes page-level
        /// state (DbConn, bResult, item, sbZeroEmp, iZeroCount, sbList, fileNameLsit and the batch
        /// and CPF drop-downs), so it has to run on a page whose fields are already set up for the
        /// submission year.
        /// </summary>
        private bool GetIR8ASupplement2015(IR8ParamItem itemIR8)
        {
            // A fresh DataSet is attached to the shared connection so that the table read back by
            // name further down comes only from this run's adapter calls, not from an earlier
            // query on the same connection.
            DbConn.dbDataSet = new DataSet();
            IRAS_eSubmission adapter = new IRAS_eSubmission();
            eIncomeTaxItem itemIrasID = new eIncomeTaxItem();
            IR8ATrailer footer = new IR8ATrailer();
            DataTable dtMain = new DataTable();
            DataTable dtSubmission = new DataTable();
            DataTable dtDetail_4_41 = new DataTable();
            DataTable dtSupp_4_41 = new DataTable();
            DataTable dtbenefit = new DataTable();
            eIR8AItem itemIR8A = new eIR8AItem();
            DataRow[] drSupp;
            decimal d;

            d = 0;
            string priority;
            priority = "C";
            string str;
            str = "";
            bool bError = false;
            int count = 0;
            // This flag is passed to most ZeroFill calls below. The record count in the trailer is
            // the one exception and always passes false.
            bool isConvNegativeToZero = itemIR8.IS_CONV_NEGATIVE;

            // Fills dtMain with the company header rows. On failure, DbConn.ErrMsg is shown, the
            // connection is closed and the method stops before any validation.
            bResult = adapter.GeteSubmissionHeader(ref DbConn, true, itemIR8, ref dtMain);

            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            // Each header problem is logged with a module, a message, the key "HEADER" and a field
            // reference. bError is only set here, so every problem in every row gets logged before
            // the single check after the loop.
            foreach (DataRow dr1 in dtMain.Rows)
            {
                // Only the company types 1, 4, 5, 6 and 9 pass. The value is trimmed, so " 6" is
                // accepted as "6".
                if (dr1["COMPANY_TYPE"].ToString().Trim() != "1"
                    && dr1["COMPANY_TYPE"].ToString().Trim() != "4"
                    && dr1["COMPANY_TYPE"].ToString().Trim() != "5"
                    && dr1["COMPANY_TYPE"].ToString().Trim() != "6"
                    && dr1["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    bError = true;
                }
                // This check only rejects a YEAR later than the current calendar year plus one.
                // For example, in a current year of 2016, a YEAR of 2018 is logged and 2017
                // passes.
                if (Convert.ToInt16(dr1["YEAR"]) > (DateTime.Now.Year + 1))
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    bError = true;
                }
                // Because && binds tighter than ||, this reads as (not one of 7, 8, A, I, G, U) or
                // blank. A trimmed empty value already fails the list test, so "" is caught either
                // way.
                if (dr1["PAYER_ID"].ToString().Trim() != "7"
                    && dr1["PAYER_ID"].ToString().Trim() != "8"
                    && dr1["PAYER_ID"].ToString().Trim() != "A"
                    && dr1["PAYER_ID"].ToString().Trim() != "I"
                    && dr1["PAYER_ID"].ToString().Trim() != "G"
                    && dr1["PAYER_ID"].ToString().Trim() != "U"
                    || dr1["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "5");
                    bError = true;
                }
                // The Substring call is only reached when the trimmed value is non-empty, so the
                // raw string has at least one character. The check flags a blank name or one that
                // starts with a space.
                if (dr1["AUTHORISED_PERSON"].ToString().Trim() == "" || dr1["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    bError = true;
                }

                if (dr1["COMPANYNAME"].ToString().Trim() == "" || dr1["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    bError = true;
                }
            }

            // Validation failures return without a prompt or a CloseDB call. The user only sees
            // the entries recorded through ErrorLog.
            if (bError)
            {
                return false;
            }

            // ISSUPP is set on the shared item before both employee queries receive it, and
            // nothing in this method resets it afterwards.
            item.ISSUPP = true;
            bResult = adapter.GeteSubmissionIR8AMain(ref DbConn, item, itemIR8, itemIrasID);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            // dtSupp_4_41 receives the supplementary rows that carry EMP_NO and BONUS. The detail
            // loop later looks up each employee in this table by EMP_NO.
            bResult = adapter.GeteSubmissionIR8ASupp(ref DbConn, item, itemIR8, itemIrasID, ref dtSupp_4_41);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            // This reads a table by name from the DataSet attached to DbConn. One of the adapter
            // calls above must have added a table called dtDetail_4_41, or the loop that follows
            // has no table to walk.
            dtDetail_4_41 = DbConn.dbDataSet.Tables["dtDetail_4_41"];

            // Employee validation. Like the header pass, it logs every problem it finds and then
            // fails once at the end, so a single run reports all bad rows.
            foreach (DataRow dr in dtDetail_4_41.Rows)
            {
                // Employees whose HIRED_DATE falls in item.sYear are skipped here, and the build
                // loop applies the same test. That keeps the validated rows and the written rows
                // the same set.
                if (!String.IsNullOrEmpty(dr["HIRED_DATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear)) 
                    {
                        continue;
                    }
                }

                if (dr["NEW_IC"].ToString().Trim() == ""
                    && dr["EMP_PASS_AC_NO"].ToString().Trim() == ""
                    && dr["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", dr["EMP_NO"].ToString(), "2,3");                    
                    bError = true;
                }

                // NRIC takes precedence. The work permit number is checked with ValidateWp only
                // when NEW_IC is blank, so a row with only a passport number passes the blank-ID
                // test without a format check.
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        bool Valid = adapter.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!Valid)
                        {
                            ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            bError = true;
                        }
                    }
                }
                else
                {
                    bool Valid = adapter.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                    if (!Valid)
                    {
                        ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        bError = true;
                    }
                }

                if (dr["4"].ToString().Trim() == "")
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                    bError = true;
                }

                if (dr["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
                    bError = true;
                }

                // The address type is F when postal code 6J is blank, equals "999999" or is five
                // characters long, and C otherwise. For example, "" gives F, "12345" gives F and
                // "123456" gives C. The result drives the postal-code checks just below.
                if (dr["6J"].ToString().Trim() == String.Empty)
                {
                    priority = "F";
                }
                else
                {
                    if (dr["6J"].ToString().Trim() == "999999" || dr["6J"].ToString().Trim().Length == 5)
                    {
                        priority = "F";
                    }
                    else 
                    {
                        priority = "C";
                    }
                }

                if (dr["6G"].ToString().Trim() == "")
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Address Line 1 cannot be blank.", dr["EMP_NO"].ToString(), "6G");
                    bError = true;

                    if (dr["6H"].ToString().Trim() != "")
                    {
                        ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Address Line 2 cannot be non-blank when Address Line 1 is blank.", dr["EMP_NO"].ToString(), "6H");
                        bError = true;
                    }
                }

                if (dr["6G"].ToString().Trim() == "" && dr["6H"].ToString() == "")
                {
                    if (dr["6I"].ToString() != "")
                    {
                        ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Address Line 3 cannot be non-blank when Address Line 1 or Line 2 is blank.", dr["EMP_NO"].ToString(), "6I");
                        bError = true;
                    }
                }

                // Type C addresses need a six-character postal code other than "000000" and
                // "999999". Type F addresses skip these checks entirely.
                if (priority == "C")
                {
                    if (dr["6J"].ToString() == "")
                    {
                        ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Postal Code cannot be blank if addresses type = C.", dr["EMP_NO"].ToString(), "6J");
                        bError = true;
                    }
                    else
                    {
                        if (!(dr["6J"].ToString().Trim().Length == 6))
                        {
                            ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Postal code cannot be blank when address type = C.", dr["EMP_NO"].ToString(), "6J");
                            bError = true;
                        }
                        if (dr["6J"].ToString().Trim() == "000000" || dr["6J"].ToString().Trim() == "999999")
                        {
                            ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Postal code cannot be '000000' or '999999'", dr["EMP_NO"].ToString(), "6J");
                            bError = true;
                        }
                    }
                }

                if (dr["7"].ToString().Trim() == "")
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "National code cannot be blank. Please see the complete list from IRAS website.", dr["EMP_NO"].ToString().Trim() + "-" + dr["NATIONAL_CODE"].ToString().Trim(), "7");
                    bError = true;
                }

                if (dr["8"].ToString().Trim() == "")
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Gender must be 'F' or 'M'.", dr["EMP_NO"].ToString(), "8");
                    bError = true;
                }

                if (dr["9"].ToString().Trim() == "")
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Date of Birth cannot be blank.", dr["EMP_NO"].ToString(), "9");
                    bError = true;
                }

                if (string.IsNullOrEmpty(dr["11A"].ToString().Trim()))
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "From date must not be blank.", dr["EMP_NO"].ToString(), "11A");
                    bError = true;
                }

                if (string.IsNullOrEmpty(dr["11B"].ToString().Trim()))
                {
                    ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "To date must not be blank.", dr["EMP_NO"].ToString(), "11B");
                    bError = true;
                }

                if ((!string.IsNullOrEmpty(dr["11A"].ToString().Trim())) && (!string.IsNullOrEmpty(dr["11B"].ToString().Trim())))
                {
                    // This check runs only when both 11A and 11B are present, because blank values
                    // were logged above and Convert.ToDateTime would fail on an empty string.
                    // Equal dates are accepted.
                    if (Convert.ToDateTime(dr["11A"]) > Convert.ToDateTime(dr["11B"]))
                    {
                        ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "11B");
                        bError = true;
                    }
                }

                // Item 20 is flagged only when 30 is set and 20 holds a value that converts to
                // zero. A blank item 20 is not reported by this check.
                if (dr["30"].ToString().Trim() != String.Empty)
                {
                    if (!(String.IsNullOrEmpty(dr["20"].ToString())))
                    {
                        if (Convert.ToDouble(dr["20"].ToString()) == 0)
                        {
                            ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "20");
                            bError = true;
                        }
                    }
                }

                // Item 25 controls items 21 and 22 as follows. With P, 21 must be non-blank. With
                // F or H, 21 must be blank or zero. With H, 22 must be non-blank. With F or P, 22
                // must be blank or zero.
                if (dr["25"].ToString().Trim() == "P")
                {
                    if (dr["21"].ToString() == "")
                    {
                        ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Amount of employment income for which tax is borne by employer must not be blank or zero if item(25) is 'P'.", dr["EMP_NO"].ToString(), "21");
                        bError = true;
                    }
                }

                if (dr["25"].ToString().Trim() == "F" || dr["25"].ToString().Trim() == "H")
                {
                    if (!string.IsNullOrEmpty(dr["21"].ToString()))
                    {
                        if (!(Convert.ToDouble(dr["21"]) == 0))
                        {
                            ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or H'.", dr["EMP_NO"].ToString(), "21");
                            bError = true;
                        }
                    }
                }

                if (dr["25"].ToString().Trim() == "H")
                {
                    if (dr["22"].ToString().Trim() == "")
                    {
                        ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Fixed Amount of income tax liability for which tax borne by employee must not be blank or zero if item(25) is 'H'.", dr["EMP_NO"].ToString(), "22");
                        bError = true;
                    }
                }

                if (dr["25"].ToString().Trim() == "F" || dr["25"].ToString().Trim() == "P")
                {
                    if (!string.IsNullOrEmpty(dr["22"].ToString().Trim()))
                    {
                        if (!(Convert.ToDouble(dr["22"]) == 0))
                        {
                            ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or P'.", dr["EMP_NO"].ToString(), "22");
                            bError = true;
                        }
                    }
                }
            }

            if (bError)
            {
                return false;
            }

            //Header Section
            string batchIndi;
            // The batch indicator comes from the page drop-down and is written at position 222 of
            // every header record.
            batchIndi = ddlBatchIndi.SelectedValue;
            if (batchIndi == "J") batchIndi="A"; //Actual

            StringBuilder sb = new StringBuilder();
            // One header record is written per row in dtMain. The number pairs passed to SpaceFill
            // and ZeroFill are the start and end positions of each field, and they run
            // consecutively up to 1200.
            foreach (DataRow dr1 in dtMain.Rows)
            {
                sb.Append(adapter.SpaceFill(1, 1, "0"));
                sb.Append(adapter.SpaceFill(2, 2, dr1["COMPANY_TYPE"].ToString().Trim()));
                // The year written is YEAR minus one. For example, a YEAR of 2016 is written as
                // 2015.
                sb.Append(adapter.SpaceFill(3, 6, (Convert.ToInt16(dr1["YEAR"]) - 1).ToString().Trim()));
                sb.Append(adapter.SpaceFill(7, 8, "08"));
                sb.Append(adapter.SpaceFill(9, 9, dr1["PAYER_ID"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(10, 21, dr1["REGISTRATIONNUMBER"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(22, 51, dr1["AUTHORISED_PERSON"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(52, 81, dr1["DESIGNATION"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(82, 141, dr1["COMPANYNAME"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(142, 161, dr1["PHONENUMBER"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(162, 221, dr1["EMAIL_ADDR"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(222, 222, batchIndi));
                // The header date at positions 223 to 230 is today's date, converted from the
                // short date string by GetDateTimeString.
                sb.Append(adapter.SpaceFill(223, 230, adapter.GetDateTimeString(System.DateTime.Now.ToShortDateString())));
                sb.Append(adapter.SpaceFill(231, 260, ""));
                sb.Append(adapter.SpaceFill(261, 270, "IR8A"));
                sb.Append(adapter.SpaceFill(271, 1200, ""));
                sb.Append("\r\n");
            }

            //Detail Section
            sbZeroEmp.Append(adapter.SpaceFill(0, 10, "SRNO"));
            // These lines are column headings for the zero-salary listing kept in sbZeroEmp. The
            // listing is placed in Session at the end only when iZeroCount is above zero.
            sbZeroEmp.Append(adapter.SpaceFill(15, 30, "EMP NO"));
            sbZeroEmp.Append(adapter.SpaceFill(35, 100, "EMP NAME"));
            sbZeroEmp.Append("\r\n");
            sbZeroEmp.Append("----------------------------------------------------------------------");
            sbZeroEmp.Append("\r\n");

            // The build loop repeats the HIRED_DATE skip from the validation loop, then drops rows
            // that have no supplementary entry or whose BONUS is DBNull or zero. Dropped rows are
            // not counted and have no effect on the trailer.
            foreach (DataRow dr1 in dtDetail_4_41.Rows)
            {
                
                if (!String.IsNullOrEmpty(dr1["HIRED_DATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(dr1["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        continue;
                    }
                }

                // Single quotes in the employee number are doubled so the filter expression stays
                // valid. A detail row without a matching supplementary row is skipped.
                drSupp = dtSupp_4_41.Select("EMP_NO='" + dr1["EMP_NO"].ToString().Replace("'", "''") + "'");
                if (drSupp.Length == 0)
                {
                    continue;
                }
                if (drSupp[0]["BONUS"] != null)
                {
                    if (drSupp[0]["BONUS"] == DBNull.Value || Convert.ToDecimal(drSupp[0]["BONUS"]) == 0)
                    {
                        continue;
                    }

                    // When a bonus declaration date (item 49) is given, its year must be one
                    // before item.sYear. For example, with sYear 2016, a date of 2015-12-31 passes
                    // and 2016-01-05 fails. This check returns false at once instead of collecting
                    // errors, and sb is left partly built.
                    if (!string.IsNullOrEmpty(dr1["49"].ToString()))
                    {
                        if (!(Convert.ToDateTime(dr1["49"]).Year == Convert.ToInt16(item.sYear) - 1))
                        {
                            ErrorLog(IrasUI.eSubmissionIncomeTax.ErrorModule.IR8ASUPP, "Bonus Decalration Date from IRAS Setting must be given as YYYYMMDD which falls within basis year.", dr1["EMP_NO"].ToString(), "S/N 49");
                            return false;
                        }
                    }
                }
                
                // count is the number of detail records written. It becomes the employee count in
                // the trailer and the Session total.
                count = count +1;
                d = 0;
                

                // itemIR8A is a single object shared by every iteration, so these fields are reset
                // for each row to keep values from the previous employee out of this record.
                itemIR8A.s19Other = 0;
                string s = "0";
                itemIR8A.s14Cpfee = 0;
                itemIR8A.s42ExcessVol = 0;
                itemIR8A.s19Other = 0;
                
                // The bonus, rounded to zero decimal places, becomes s10Amount. For example, a
                // BONUS of 1234.4 gives 1234. The value is written at positions 263 to 271 and
                // added to the payment total in the trailer.
                itemIR8A.s10Amount = CommonAdapter.RoundNumber(Convert.ToDecimal(drSupp[0]["BONUS"]), 0);

                // The address type is worked out again with the same rule as in validation,
                // because this loop runs separately and needs it to choose what goes into
                // positions 242 to 250.
                if (dr1["6J"].ToString().Trim() == String.Empty)
                {
                    priority = "F";
                }
                else
                {
                    if (dr1["6J"].ToString().Trim() == "999999" || dr1["6J"].ToString().Trim().Length == 5)
                    {
                        priority = "F";
                    }
                    else
                    {
                        priority = "C";
                    }
                }

                sb.Append(adapter.SpaceFill(1, 1, "1"));

                // With an NRIC, the ID type comes from GetIDType. Otherwise the type is "4" and
                // the work permit number fills positions 3 to 14.
                if (dr1["NEW_IC"].ToString().Trim() != string.Empty) 
                {
                    sb.Append(adapter.SpaceFill(2, 2, adapter.GetIDType(dr1["NEW_IC"].ToString().Trim())));
                    sb.Append(adapter.SpaceFill(3, 14, dr1["NEW_IC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adapter.SpaceFill(2, 2, "4"));
                    sb.Append(adapter.SpaceFill(3, 14, dr1["EMP_PASS_AC_NO"].ToString().Trim()));
                }
                
                sb.Append(adapter.SpaceFill(15, 94, dr1["4"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(95, 95, priority));
                sb.Append(adapter.SpaceFill(96, 105, ""));
                sb.Append(adapter.SpaceFill(106, 137, ""));
                sb.Append(adapter.SpaceFill(138, 140, ""));
                sb.Append(adapter.SpaceFill(141, 145, ""));
                sb.Append(adapter.SpaceFill(146, 151, ""));



                // The three address lines are joined with single spaces and re-wrapped at 30
                // characters. The wrapped text is then split on '$' to fill the three 30-character
                // fields at positions 152 to 241, so the original line boundaries are not kept.
                str = dr1["6G"].ToString().Trim() + " " + dr1["6H"].ToString().Trim() + " " + dr1["6I"].ToString().Trim();
                string str2 = IRAS_eSubmission.WordWrap(str, 30);

                string[] splitArray = str2.Split('$');

                // Three or more pieces fill all three fields, and text past a third break is
                // dropped. Two pieces leave the third field blank. One piece fills the first only.
                if (splitArray.Length >= 3)
                {
                    sb.Append(adapter.SpaceFill(152, 181, splitArray[0].ToString()));
                    sb.Append(adapter.SpaceFill(182, 211, splitArray[1].ToString()));
                    sb.Append(adapter.SpaceFill(212, 241, splitArray[2].ToString().Trim()));
                }
                else if (splitArray.Length == 2)
                {
                    sb.Append(adapter.SpaceFill(152, 181, splitArray[0].ToString()));
                    sb.Append(adapter.SpaceFill(182, 211, splitArray[1].ToString()));
                    sb.Append(adapter.SpaceFill(212, 241, " "));
                }
                else
                {
                    sb.Append(adapter.SpaceFill(152, 181, splitArray[0].ToString()));
                    sb.Append(adapter.SpaceFill(182, 211, " "));
                    sb.Append(adapter.SpaceFill(212, 241, " "));
                }


                // Type F writes a blank postal code and the fixed value "304" at positions 248 to
                // 250. Type C writes the six-character postal code and leaves 248 to 250 blank.
                if (priority == "F")
                {
                    sb.Append(adapter.SpaceFill(242, 247, " "));
                    sb.Append(adapter.SpaceFill(248, 250, "304"));
                }

                if (priority == "C")
                {
                    sb.Append(adapter.SpaceFill(242, 247, dr1["6J"].ToString().Trim()));
                    sb.Append(adapter.SpaceFill(248, 250, " "));
                }

                sb.Append(adapter.SpaceFill(251, 253, dr1["7"].ToString()));
                sb.Append(adapter.SpaceFill(254, 254, dr1["8"].ToString()));
                // Date of birth and, below, the period dates 11A and 11B are converted with
                // GetDateTimeString before they are placed in their eight-character fields.
                sb.Append(adapter.SpaceFill(255, 262, adapter.GetDateTimeString(dr1["9"].ToString().Trim())));

                //Column 10 - Merdeka Award and other tax-exempt lump -sum payment
                sb.Append(adapter.ZeroFill(263, 271, Extensions.ToInt(itemIR8A.s10Amount).ToString(), true,isConvNegativeToZero));
                sb.Append(adapter.SpaceFill(272, 279, adapter.GetDateTimeString(dr1["11A"].ToString().Trim())));
                sb.Append(adapter.SpaceFill(280, 287, adapter.GetDateTimeString(dr1["11B"].ToString().Trim())));

                sb.Append(adapter.ZeroFill(288, 292, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 1).ToString().Trim(), true, isConvNegativeToZero)); //Com
                sb.Append(adapter.ZeroFill(293, 297, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 1).ToString().Trim(), true, isConvNegativeToZero)); //Ent
                sb.Append(adapter.ZeroFill(298, 304, CommonAdapter.RoundNumber(Convert.ToDecimal(itemIR8A.s14Cpfee), 0).ToString().Trim(), true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(305, 309, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(310, 318, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), true, isConvNegativeToZero));
                // The supplementary bonus itself goes into positions 319 to 327. The rounded BONUS
                // therefore shows in this record twice, at 263 to 271 and here, and also feeds two
                // separate trailer totals.
                sb.Append(adapter.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(drSupp[0]["BONUS"]), 0).ToString().Trim(), true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(328, 336, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(337, 345, CommonAdapter.RoundNumber(Convert.ToDecimal(itemIR8A.s19Other), 0).ToString().ToString(), true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(346, 354, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), true, isConvNegativeToZero));
            

                sb.Append(adapter.ZeroFill(355, 363, "0", true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(364, 372, "0", true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(373, 381, "0", true, isConvNegativeToZero));
                sb.Append(adapter.SpaceFill(382, 382, "N"));
                sb.Append(adapter.SpaceFill(383, 383, dr1["24"].ToString().Trim()));

                // Item 25 is taken from the row when it is present. Otherwise the value falls back
                // to the 25_PARA column.
                if (!string.IsNullOrEmpty(dr1["25"].ToString().Trim()))
                {
                    sb.Append(adapter.SpaceFill(384, 384, dr1["25"].ToString().Trim()));
                }
                else 
                {
                    sb.Append(adapter.SpaceFill(384, 384, dr1["25_PARA"].ToString().Trim()));
                }

                sb.Append(adapter.SpaceFill(385, 385, "N"));
                sb.Append(adapter.SpaceFill(386, 386, "N"));
                sb.Append(adapter.SpaceFill(387, 387, dr1["27A"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(388, 395, " "));
                // str now serves as a flag. It is "Y" only when the employee was hired before
                // 1969-01-01 and has a TERMINATION_DATE in item.sYear, and "N" otherwise. The same
                // value is written at position 396 and decides whether the hire and termination
                // dates are output below.
                if (dr1["TERMINATION_DATE"].ToString() != String.Empty)
                {
                    if ((Convert.ToDateTime(Extensions.ToDateTime(dr1["HIRED_DATE"]).ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01")) && (Convert.ToDateTime(dr1["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear)))
                    {
                        str = "Y";
                    }
                    else
                    {
                        str = "N";
                    }
                }
                else
                {
                    str = "N";
                }
                sb.Append(adapter.SpaceFill(396, 396, str));
                sb.Append(adapter.SpaceFill(397, 397, "N"));
                sb.Append(adapter.SpaceFill(398, 398, dr1["30"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(399, 399, ""));
                // This ZeroFill overload takes one more numeric argument than the calls above. It
                // is used consistently for the eleven-character amount fields from position 400
                // onward.
                sb.Append(adapter.ZeroFill(400, 410, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), 2, true, isConvNegativeToZero));
                sb.Append(adapter.SpaceFill(411, 418, ""));
                sb.Append(adapter.SpaceFill(419, 426, ""));
                sb.Append(adapter.SpaceFill(427, 427, ""));
                sb.Append(adapter.ZeroFill(428, 438, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(439, 449, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(450, 460, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(461, 471, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, isConvNegativeToZero));

                d = 0;
                sb.Append(adapter.ZeroFill(472, 482, d.ToString(), 2, true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(483, 493, " ", true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(494, 504, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(505, 515, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(516, 526, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(527, 537, itemIR8A.s42ExcessVol.ToString(), 2, true, isConvNegativeToZero));
                sb.Append(adapter.ZeroFill(538, 548, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, isConvNegativeToZero));
                sb.Append(adapter.SpaceFill(549, 559, ""));
              
                sb.Append(adapter.ZeroFill(560, 566, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), true, isConvNegativeToZero));
                sb.Append(adapter.SpaceFill(567, 596, dr1["46"].ToString()));

                // With the flag set, the hire date goes into positions 597 to 604. Otherwise a
                // hire date is written only when it falls in item.sYear, and in every other case
                // the field is blank.
                if (str == "Y") //terminated emp
                {
                    sb.Append(adapter.SpaceFill(597, 604, adapter.GetDateTimeString(dr1["HIRED_DATE"].ToString())));
                }
                else
                {
                    if (!String.IsNullOrEmpty(dr1["HIRED_DATE"].ToString().Trim()) && Convert.ToDateTime(dr1["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        sb.Append(adapter.SpaceFill(597, 604, adapter.GetDateTimeString(dr1["HIRED_DATE"].ToString())));
                    }
                    else
                    {
                        sb.Append(adapter.SpaceFill(597, 604, ""));
                    }
                }

                // The termination date is written only for flagged employees. For all others,
                // positions 605 to 612 stay blank.
                if (str == "Y") //terminated emp
                {
                    sb.Append(adapter.SpaceFill(605, 612, adapter.GetDateTimeString(dr1["TERMINATION_DATE"].ToString())));
                }
                else
                {
                    sb.Append(adapter.SpaceFill(605, 612, ""));
                }



                if (drSupp[0]["BONUS"] == null)
                {
                    drSupp[0]["BONUS"] = 0;
                }

                // The bonus declaration date at positions 613 to 620 is written only when the
                // bonus is non-zero, and a blank field is written otherwise.
                if (Convert.ToDouble(drSupp[0]["BONUS"]) == 0)
                {
                    sb.Append(adapter.SpaceFill(613, 620, " "));
                }
                else
                {
                    sb.Append(adapter.SpaceFill(613, 620, adapter.GetDateTimeString(dr1["49"].ToString())));
                }

                sb.Append(adapter.SpaceFill(621, 628, " "));
                sb.Append(adapter.SpaceFill(629, 688, dr1["FUND_DESC"].ToString()));

                // The CPF fund name is written only when s14Cpfee is non-zero. A drop-down value
                // of "0" means the default name text, and any other value uses the selected item's
                // text.
                if (itemIR8A.s14Cpfee != 0)
                {
                    if (ddlNameofCpf.SelectedValue == "0")
                    {
                        sb.Append(adapter.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
                    }
                    else
                    {
                        sb.Append(adapter.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text));
                    }
                }
                else
                {
                    sb.Append(adapter.SpaceFill(689, 748, ""));
                }

                // The record closes with the fixed value "4" at position 749 and blanks through
                // position 1200, followed by a line break.
                sb.Append(adapter.SpaceFill(749, 749, "4"));
                sb.Append(adapter.SpaceFill(750, 757, ""));
                sb.Append(adapter.SpaceFill(758, 1150, ""));
                sb.Append(adapter.SpaceFill(1151, 1200, ""));
                sb.Append(System.Environment.NewLine);

                // The footer totals add the rounded values of this record. Most of them add zero
                // here, while payment and bonus both add the rounded BONUS.
                footer.dTotalAmtPayment += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(itemIR8A.s10Amount), 0));
                footer.dTotalAmtSalary += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
                footer.dTotalAmtBonus += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(drSupp[0]["BONUS"]), 0));
                footer.dTotalAmtDirectorFee += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
                footer.dTotalOther += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
                footer.dTotalAmtExemptIncome += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
                footer.dTotalAmtTaxER += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
                footer.dTotalIncomeTaxEE += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
                footer.dTotalAmtDonation += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 1));
                footer.dTotalAmtCPF += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
                footer.dTotalAmtInsurance += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
                footer.dTotalAmtMBF += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 1));
            }

            // The trailer record, type "2", holds the detail record count at positions 2 to 7 and
            // twelve totals of twelve characters each. Each total is converted to Int64 before
            // formatting. It is appended without a trailing line break.
            sb.Append(adapter.SpaceFill(1, 1, "2"));
            sb.Append(adapter.ZeroFill(2, 7, count.ToString(), true, false));
            sb.Append(adapter.ZeroFill(8, 19, Convert.ToInt64(footer.dTotalAmtPayment).ToString(), true, isConvNegativeToZero));
            sb.Append(adapter.ZeroFill(20, 31, Convert.ToInt64(footer.dTotalAmtSalary).ToString(), true, isConvNegativeToZero));
            sb.Append(adapter.ZeroFill(32, 43, Convert.ToInt64(footer.dTotalAmtBonus).ToString(), true, isConvNegativeToZero));
            sb.Append(adapter.ZeroFill(44, 55, Convert.ToInt64(footer.dTotalAmtDirectorFee).ToString(), true, isConvNegativeToZero));
            sb.Append(adapter.ZeroFill(56, 67, Convert.ToInt64(footer.dTotalOther).ToString(), true, isConvNegativeToZero));
            sb.Append(adapter.ZeroFill(68, 79, Convert.ToInt64(footer.dTotalAmtExemptIncome).ToString(), true,isConvNegativeToZero));
            sb.Append(adapter.ZeroFill(80, 91, Convert.ToInt64(footer.dTotalAmtTaxER).ToString(), true, isConvNegativeToZero));
            sb.Append(adapter.ZeroFill(92, 103, Convert.ToInt64(footer.dTotalIncomeTaxEE).ToString(), true, isConvNegativeToZero));
            sb.Append(adapter.ZeroFill(104, 115, Convert.ToInt64(footer.dTotalAmtDonation).ToString(), true, isConvNegativeToZero));
            sb.Append(adapter.ZeroFill(116, 127, Convert.ToInt64(footer.dTotalAmtCPF).ToString(), true, isConvNegativeToZero));
            sb.Append(adapter.ZeroFill(128, 139, Convert.ToInt64(footer.dTotalAmtInsurance).ToString(), true, isConvNegativeToZero));
            sb.Append(adapter.ZeroFill(140, 151, Convert.ToInt64(footer.dTotalAmtMBF).ToString(), true, isConvNegativeToZero));
            sb.Append(adapter.SpaceFill(152, 1200, ""));

            // The text is handed on only when the detail table has rows. The StringBuilder is
            // added to sbList, with the file name from txtIR8ASupplement added in matching order
            // to fileNameLsit, so that the two lists stay aligned.
            if (dtDetail_4_41 != null && dtDetail_4_41.Rows.Count>0)
            { 
                Session["total_8asupp"] = count.ToString();
                sbList.Add(sb);
                fileNameLsit.Add(txtIR8ASupplement.Text);
                if (iZeroCount > 0)
                {
                    sbZeroEmp.Append("----------------------------------------------------------------------");
                    sbZeroEmp.Append("\r\n");
                    sbZeroEmp.Append("Total Zero Salary Employee Count: " + iZeroCount.ToString());
                    // Session receives the StringBuilder itself, with a dashed line and the
                    // zero-salary count appended. When iZeroCount is zero, the key is cleared to
                    // null instead.
                    Session["session_zeropayemp"] = sbZeroEmp;
                }
                else
                {
                    Session["session_zeropayemp"] = null;
                }
            }
            else 
            {
                // With no detail rows, the header and trailer text is discarded and nothing is
                // queued, but the method still returns true.
                sb.Clear();
            }

                return true;
        }

        
        #endregion


    }


}
