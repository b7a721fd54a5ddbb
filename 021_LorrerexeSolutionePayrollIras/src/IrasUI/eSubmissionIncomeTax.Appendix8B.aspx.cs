/*
 * Builds the Appendix 8B submission text for one company and queues it, with its file name, for
 * output once the data passes validation. A header query fills the company rows, and each is
 * checked for source type, year, organisation ID type, registration number, authorised person and
 * employer name. Then each employee row in the shared data set's "dt_Main" table is checked for
 * name and occupation characters, ID, nationality, gender and birth date. Any failure is logged
 * and the method returns false. Otherwise it writes fixed-width records: a "0" header per company
 * row, a "1" detail per employee and one "2" trailer of totals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Returns false when any header or employee check fails, and true otherwise, including
        /// when there are no employee rows; in that case nothing is queued.
        /// </summary>
        private bool GetAppendix8BE2015(CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            var eObj = new IRAS_eSubmission();
            IRAS_REPORT rpt = new IRAS_REPORT();
            DataTable dtmain = new DataTable();
            DataTable dtc7 = new DataTable();
            DataTable dtd7 = new DataTable();
            bool negative = false;
            bool validate = false;
            // GeteSubmissionHeader fills dtc7 with the company header rows through the ref
            // argument. On failure the connection is closed before the report's error text is
            // thrown, so the caller never gets a false result for this case.
            bResult = rpt.GeteSubmissionHeader(ref DbConn, false, item, ref dtc7);
            if (!bResult)
            {
                CloseDB();
                throw new Exception(rpt.ErrMsg);
            }

            // Validation Header
            StringBuilder resultBuilder = new StringBuilder();

            // Every header row is checked in full before the method returns, so the log holds
            // every header problem at once and not just the first.
            foreach (DataRow dr in dtc7.Rows)
            {
                if (dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.IR8B, "Source must be: 6=Private Sector, 9=Other", "HEADER", "2");
                    validate = true;
                }

                // Only an upper bound is applied: a year more than one past the current calendar
                // year is rejected, so in year Y a header year of Y+2 fails and Y+1 passes.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.IR8B, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    validate = true;
                }

                // PAYER_ID must, once trimmed, be exactly one of 7, 8, A, I, G or U; any other
                // value, blank included, is logged.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    validate = true;
                }
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    validate = true;
                }

                // The || short-circuits, so Substring runs only on a value that is not blank once
                // trimmed. It then rejects an untrimmed value whose first character is a space.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    validate = true;
                }


                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    validate = true;
                }

            }

            // Employee checks are skipped when the header fails, so only header errors are logged
            // in that case.
            if (validate)
            {
                return false;
            }
            // The employee rows come from the "dt_Main" table of the connection's data set; this
            // method only reads it and never fills it.
            dtmain = DbConn.dbDataSet.Tables["dt_Main"];


            if (dtmain != null && dtmain.Rows.Count > 0)
            {
                List<string> empList = new List<string>() { "EMP_NAME", "OCCUPATION" };
                foreach (DataRow dr in dtmain.Rows)
                {
                    foreach (string storeCol in empList)
                    {
                        // CheckValidChars returns a non-empty message when the column value has
                        // characters it does not accept; an empty result means the value passed.
                        string charErr = base.CheckValidChars(storeCol, dr[storeCol].ToString());
                        if (!string.IsNullOrEmpty(charErr))
                        {
                            ErrorLog(ErrorModule.IR8A, charErr, dr["EMP_NO"].ToString(), "0");
                            validate = true;
                        }
                    }

                    // At least one of NRIC, work permit or passport must be present; the checks
                    // below then test only the first one present, in that order.
                    if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3");
                        validate = true;
                    }

                    if (dr["NEW_IC"].ToString().Trim() == "")
                    {
                        bool notValidYsif = false;
                        if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                        {
                            bool wpValidate = eObj.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());
                            if (!wpValidate)
                            {
                                ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                                validate = true;
                            }
                        }
                        else if (dr["PASSPORT_NO"].ToString().Trim() != "")
                        {
                            // A passport is accepted only for occupations containing DIRECTOR or
                            // SEAMAN, compared in upper case, and a blank occupation skips the
                            // check. For example, "Sales Manager" fails both tests and is logged,
                            // while "Ship Seaman" fails the first but clears the flag on the
                            // second.
                            if (dr["OCCUPATION"].ToString().Trim() != string.Empty)
                            {
                                if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR")) notValidYsif = true;
                                if (notValidYsif)
                                {
                                    notValidYsif = false;
                                    if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN")) notValidYsif = true;
                                }
                                if (notValidYsif)
                                {
                                    ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                                    validate = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        bool nricValidate = eObj.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                        if (!nricValidate)
                        {
                            ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                            validate = true;
                        }
                    }

                    if (dr["EMP_NAME"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                        validate = true;
                    }

                    if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
                        validate = true;
                    }

                    // Only emptiness is checked here; the value itself is not compared with M or
                    // F.
                    if (string.IsNullOrEmpty(dr["GENDER"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Gender must be Male[M] or Female[F]", dr["EMP_NO"].ToString(), "6");
                        validate = true;
                    }

                    if (string.IsNullOrEmpty(dr["DOB"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Birthday must not be empty.", dr["EMP_NO"].ToString(), "7");
                        validate = true;
                    }

                }
                // As with the header, every employee row is checked and logged before this single
                // early return.
                if (validate) return false;
            }

            // Main
            var batchindi = ddlBatchIndi.SelectedValue;
            // A batch indicator of "J" is written into the header as "A"; every other value is
            // written as selected.
            if (batchindi == "J") batchindi = "A";
            foreach (DataRow dr in dtc7.Rows)
            {
                // Each record is written as fields with inclusive start and end columns that
                // follow one another up to 9300. For example, columns 3 to 6 hold the
                // four-character year.
                resultBuilder.Append(eObj.SpaceFill(1, 1, "0"));
                resultBuilder.Append(eObj.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                resultBuilder.Append(eObj.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));
                resultBuilder.Append(eObj.SpaceFill(7, 8, "13"));
                resultBuilder.Append(eObj.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                resultBuilder.Append(eObj.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                resultBuilder.Append(eObj.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                resultBuilder.Append(eObj.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                resultBuilder.Append(eObj.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                resultBuilder.Append(eObj.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                resultBuilder.Append(eObj.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                resultBuilder.Append(eObj.SpaceFill(222, 222, batchindi));
                resultBuilder.Append(eObj.SpaceFill(223, 230, eObj.GetDateTimeString(System.DateTime.Now.ToShortDateString())));
                // The date is written only when the column is non-blank and its year is after
                // 1900; otherwise columns 231 to 238 are written blank so the later columns keep
                // their place.
                if (dr["ERIS_DATE"].ToString().Trim() != string.Empty)
                {
                    if (Convert.ToDateTime(dr["ERIS_DATE"]).Year > 1900)
                    {
                        resultBuilder.Append(eObj.SpaceFill(231, 238, eObj.GetDateTimeString(dr["ERIS_DATE"].ToString())));
                    }
                    else
                    {
                        resultBuilder.Append(eObj.SpaceFill(231, 238, ""));
                    }
                }
                else
                {
                    resultBuilder.Append(eObj.SpaceFill(231, 238, ""));
                }
                resultBuilder.Append(eObj.SpaceFill(239, 268, "A8B"));
                resultBuilder.Append(eObj.SpaceFill(269, 278, ""));
                // The rest of the header, columns 279 to 9300, is padded so the header matches the
                // detail and trailer records in width.
                resultBuilder.Append(eObj.SpaceFill(279, 9300, ""));
                resultBuilder.Append("\r\n");
            }
            // Detail
            if (dtmain != null && dtmain.Rows.Count > 0)
            {
                foreach (DataRow dr in dtmain.Rows)
                {
                    DataRow drIrasDataEmpNo = null;
                    // Both counters start at 107, the first column after the birth date field (99
                    // to 106). They are passed by ref through SectionA to SectionD in turn, so the
                    // call order matters.
                    int max = 107;
                    int max2 = 107;
                    // The four per-employee sums are class fields reset here for each row. The
                    // values they hold after the section calls are written at columns 9072 to
                    // 9115.
                    sum1 = 0.00M;
                    sum2 = 0.00M;
                    sum3 = 0.00M;
                    sum4 = 0.00M;

                    resultBuilder.Append(eObj.SpaceFill(1, 1, "1"));
                    // The ID type and number come from NEW_IC, else the work permit, else the
                    // passport, in the same order of priority as the validation above.
                    string idNo = dr["NEW_IC"].ToString().Trim();
                    // GetIDType derives the type from the NRIC value. It is replaced by "4" for a
                    // work permit or "6" for a passport only when NEW_IC is blank.
                    string idType = eObj.GetIDType(idNo);
                    if (idNo == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        idNo = dr["EMP_PASS_AC_NO"].ToString().Trim();
                        idType = "4";
                    }
                    else if (idNo == "" && dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        idNo = dr["PASSPORT_NO"].ToString().Trim();
                        idType = "6";
                    }
                    resultBuilder.Append(eObj.SpaceFill(2, 2, idType));
                    resultBuilder.Append(eObj.SpaceFill(3, 14, idNo));
                    resultBuilder.Append(eObj.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));
                    resultBuilder.Append(eObj.SpaceFill(95, 97, dr["IRAS_NAL_CODE"].ToString().Trim()));
                    resultBuilder.Append(eObj.SpaceFill(98, 98, dr["GENDER"].ToString().Trim()));
                    resultBuilder.Append(eObj.SpaceFill(99, 106, eObj.GetDateTimeString(dr["DOB"].ToString())));

                    // SectionA
                    SectionA(eObj, dr, drIrasDataEmpNo, resultBuilder, negative, dtc7.Rows[0]["COMPANY_TYPE"].ToString(), ref max, ref max2);

                    // SectionB
                    SectionB(eObj, dr, drIrasDataEmpNo, resultBuilder, negative, dtc7.Rows[0]["COMPANY_TYPE"].ToString(), ref max, ref max2);

                    // SectionC
                    SectionC(eObj, dr, drIrasDataEmpNo, resultBuilder, negative, dtc7.Rows[0]["COMPANY_TYPE"].ToString(), ref max, ref max2);

                    // SectionD
                    SectionD(eObj, dr, drIrasDataEmpNo, resultBuilder, negative, dtc7.Rows[0]["COMPANY_TYPE"].ToString(), ref max, ref max2);


                    resultBuilder.Append(eObj.ZeroFill(9072, 9082, sum1.ToString(), 2, true, negative));
                    resultBuilder.Append(eObj.ZeroFill(9083, 9093, sum2.ToString(), 2, true, negative));
                    resultBuilder.Append(eObj.ZeroFill(9094, 9104, sum3.ToString(), 2, true, negative));
                    resultBuilder.Append(eObj.ZeroFill(9105, 9115, sum4.ToString(), 2, true, negative));
                    resultBuilder.Append(eObj.SpaceFill(9116, 9250, ""));
                    resultBuilder.Append(eObj.SpaceFill(9251, 9300, ""));
                    resultBuilder.Append("\r\n");
                }

                // Each grand total adds the same-position item from each of the three item groups
                // and the ERIS group. For example, total1 is item18 + item35 + item52 +
                // ERISitem21.
                total1 = item18 + item35 + item52 + ERISitem21;
                total2 = item19 + item36 + item53 + ERISitem22;
                total3 = item20 + item37 + item54 + ERISitem23;
                total4 = item21 + item38 + item55 + ERISitem24;
                // Total
                resultBuilder.Append(eObj.SpaceFill(1, 1, "2"));
                // The trailer's record count is the number of employee rows, zero-filled into
                // columns 2 to 7.
                resultBuilder.Append(eObj.ZeroFill(2, 7, dtmain.Rows.Count.ToString(), true));
                // The amount fields are 14 columns each and follow back to back from column 8 to
                // 371. negative is passed as set at the start of the method, since nothing here
                // changes it.
                resultBuilder.Append(eObj.ZeroFill(8, 21, item18.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(22, 35, item19.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(36, 49, item20.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(50, 63, item21.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(64, 77, item33.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(78, 91, item34.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(92, 105, item35.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(106, 119, item36.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(120, 133, item37.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(134, 147, item38.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(148, 161, item50.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(162, 175, item51.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(176, 189, item52.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(190, 203, item53.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(204, 217, item54.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(218, 231, item55.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(232, 245, ERISitem19.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(246, 259, ERISitem20.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(260, 273, ERISitem21.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(274, 287, ERISitem22.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(288, 301, ERISitem23.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(302, 315, ERISitem24.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(316, 329, total1.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(330, 343, total2.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(344, 357, total3.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.ZeroFill(358, 371, total4.ToString(), 2, true, negative));
                resultBuilder.Append(eObj.SpaceFill(372, 9300, ""));
                resultBuilder.Append("\r\n");

                // The employee count is kept in session state as a string for use beyond this
                // method.
                Session["total_8b"] = dtmain.Rows.Count.ToString();

                if (dtmain != null && dtmain.Rows.Count > 0)
                {
                    // The builder and the file name from txtAppendix8B are added to two lists
                    // together, so an entry in one matches the entry at the same index in the
                    // other.
                    this.sbList.Add(resultBuilder);
                    this.fileNameLsit.Add(txtAppendix8B.Text);
                }
                else
                {
                    resultBuilder.Clear();
                }
                return true;
            }
            return true;
        }
    }
}
