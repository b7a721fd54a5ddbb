/*
 * Builds a fixed-width Appendix 8A text submission from the employer header rows and the
 * per-employee benefit rows, refusing to build it when any field fails the checks. GetAppendix2015
 * first loads the header through the IRAS_REPORT adapter, validates every header row, then
 * validates every employee row, and writes records only once both passes are clean. Each record is
 * assembled column by column with the IRAS_eSubmission fill helpers and ends with CRLF. A
 * non-empty result is queued, together with the file name typed on the page, in the page's shared
 * output lists for later packaging.
 */
using CrystalDecisions.Shared;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.Core;
using System;
using System.Data;
using System.Text;
using System.Web;
using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Ionic.Zip;
using Lorrerex.eSolution.ePayroll.IrasIr21.IRAS;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Returns true when the Appendix 8A text was built or there were no employee rows, and
        /// false on a header query failure or any validation error. Errors go to ErrorLog tagged
        /// with the module, a row key (HEADER or the employee number) and a field reference. Each
        /// validation pass checks every row before stopping, so the user sees all errors of that
        /// pass at once. Header errors end the method before the employee rows are checked.
        /// </summary>
        private bool GetAppendix2015(Class.CommonClass comItem, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            IRAS_REPORT adapInterface = new IRAS_REPORT();
            IRAS_eSubmission IrasAdp = new IRAS_eSubmission();
            string sTemp = string.Empty;
            bool bFoundError = false;
            bool OtherERR = false;


            // Filled by reference from GeteSubmissionHeader and reused twice: once for the header
            // checks and once for writing the header records.
            DataTable dtNormal = new DataTable();

            // A failed header query shows the error, closes the connection and returns false, so
            // no file is queued without a header record.
            bResult = adapInterface.GeteSubmissionHeader(ref DbConn, false, comItem, ref dtNormal);

            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            // Holds the whole file body, header records first and then one detail record per
            // employee, in that order.
            StringBuilder Appendix8Str = new StringBuilder();



            // Every header row is checked, and each one later writes its own header record.
            foreach (DataRow drH in dtNormal.Rows)
            {
                #region check header

                if (drH["COMPANY_TYPE"].ToString().Trim() != "1"
                    && drH["COMPANY_TYPE"].ToString().Trim() != "4"
                && drH["COMPANY_TYPE"].ToString().Trim() != "5"
                && drH["COMPANY_TYPE"].ToString().Trim() != "6"
                    && drH["COMPANY_TYPE"].ToString().Trim() != "9")  // Company Type
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    bFoundError = true;                    
                }

                if (Convert.ToInt16(drH["YEAR"]) > System.DateTime.Now.Year + 1)  // Year
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    bFoundError = true;                    
                }

                // Any PAYER_ID outside the listed codes, including a blank one, is logged.
                if (drH["PAYER_ID"].ToString().Trim() != "7" && drH["PAYER_ID"].ToString().Trim() != "8" && drH["PAYER_ID"].ToString().Trim() != "A" && drH["PAYER_ID"].ToString().Trim() != "I" && drH["PAYER_ID"].ToString().Trim() != "G" && drH["PAYER_ID"].ToString().Trim() != "U") // Payer ID
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    bFoundError = true;
                }

                // Registration No.
                if (drH["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    bFoundError = true;                    
                }

                // Authorised Person Name
                if (drH["AUTHORISED_PERSON"].ToString().Trim() == "" || drH["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    bFoundError = true;
                }

                // Employer Name
                if (drH["COMPANYNAME"].ToString().Trim() == "" || drH["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    bFoundError = true;
                }
                #endregion

            }

            // Header failures stop here, so employee-level errors are not reported until the
            // header is corrected.
            if (bFoundError) //if error dun generate
            {
                return false;
            }

            // The employee rows are not queried in this method; they are read from the shared
            // dataset on DbConn by table name, so that table must already be loaded when this
            // runs.
            DataTable dtAppendix8a = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
            foreach (DataRow drA8A in dtAppendix8a.Rows)
            {
                // At least one of NRIC/FIN, work permit or passport must be present; the
                // record-writing branch below relies on this to pick an ID type.
                if (drA8A["NEW_IC"].ToString().Trim() == "" && drA8A["EMP_PASS_AC_NO"].ToString().Trim() == "" && drA8A["PASSPORT_NO"].ToString().Trim() == "")  // ID No
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", drA8A["EMP_NO"].ToString(), "2 and 3");
                    bFoundError = true;
                }

                // Check NRIC or Work Permit or Passport Format
                if (drA8A["NEW_IC"].ToString().Trim() == "")
                {
                    bool flag = false;
                    if (drA8A["PASSPORT_NO"].ToString().Trim() != "" && drA8A["OCCUPATION"].ToString().Trim() != String.Empty)
                    {
                        if (!(drA8A["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR")))
                        {
                            flag = true;
                        }
                        if (flag)
                        {
                            flag = false;
                            if (!(drA8A["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN")))
                            {
                                flag = true;
                            }
                        }

                        if (flag)
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.", drA8A["EMP_NO"].ToString(), "2 and 3");
                            bFoundError = true;
                        }

                    }
                    // The work-permit format is checked whenever a permit number exists, even if a
                    // passport number is also present.
                    if (drA8A["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        if (!IrasAdp.ValidateWp(drA8A["EMP_PASS_AC_NO"].ToString().Trim()))
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", drA8A["EMP_NO"].ToString(), "3");
                            bFoundError = true;
                        }
                    }
                }

                else if (!IrasAdp.ValidateNRIC(drA8A["NEW_IC"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", drA8A["EMP_NO"].ToString(), "3");
                    bFoundError = true;
                }

                // Rent Paid by Employer OR Employee
                if ((Convert.ToDouble(drA8A["AV_RENT_EMPLOYER"]) > 0) || (Convert.ToDouble(drA8A["FURNITURE_RENT"]) > 0))
                {
                    if (drA8A["ADDR1"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Address cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", drA8A["EMP_NO"].ToString(), "5a");
                        bFoundError = true;
                    }

                    if (drA8A["OCCP_FROM"].ToString().Trim() == string.Empty || Convert.ToDateTime(drA8A["OCCP_FROM"]) < Convert.ToDateTime("1900-01-01"))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Period of Occupation cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", drA8A["EMP_NO"].ToString(), "5B");
                        bFoundError = true;
                    }

                }

                //Year Ocupation start
                if (!string.IsNullOrEmpty(drA8A["OCCP_FROM"].ToString()))
                {
                    DateTime dtTmp = Convert.ToDateTime(drA8A["OCCP_FROM"]);
                    if (dtTmp.Year != Convert.ToInt16(this.item.sYear))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", drA8A["EMP_NO"].ToString(), "5B");
                        bFoundError = true;
                    }
                }
                //Year Ocupation end

                //Year Rental- end start
                if (!string.IsNullOrEmpty(drA8A["OCCP_TO"].ToString()))
                {
                    DateTime dtTmp = Convert.ToDateTime(drA8A["OCCP_TO"]);
                    if (dtTmp.Year != Convert.ToInt16(this.item.sYear))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", drA8A["EMP_NO"].ToString(), "5B");
                        bFoundError = true;
                    }
                }
                //Year Rental- end end


                //From
                if (!string.IsNullOrEmpty(drA8A["OCCP_FROM"].ToString()) && !string.IsNullOrEmpty(drA8A["OCCP_TO"].ToString()))
                {
                    if ((Convert.ToDateTime(drA8A["OCCP_FROM"]) > Convert.ToDateTime(drA8A["OCCP_TO"])))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "[From date] must be earlier than or equal to the [To Date] .", drA8A["EMP_NO"].ToString(), "5B");
                        bFoundError = true;
                    }
                }

                // The limit of 366 leaves room for a leap year.
                if (!string.IsNullOrEmpty(drA8A["NO_OF_DAY"].ToString()))
                {
                    if (Convert.ToInt16(drA8A["NO_OF_DAY"]) > 366)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "No of days must not be > 366.", drA8A["EMP_NO"].ToString(), "5B");
                        bFoundError = true;

                    }
                }


            }

            // Employee-level failures also produce no file; nothing has been appended to
            // Appendix8Str yet at this point.
            if (bFoundError)
            {
                return false;
            }
            
            foreach (DataRow drH in dtNormal.Rows)
            {
                #region Append H

                // The start and end column arguments run without gaps from 1 to 700, so each
                // header record is 700 columns wide. Type 0 marks a header, and detail records
                // below use 1.
                Appendix8Str.Append(IrasAdp.SpaceFill(1, 1, "0")); // 1
                Appendix8Str.Append(IrasAdp.SpaceFill(2, 2, drH["COMPANY_TYPE"].ToString().Trim())); // 2
                Appendix8Str.Append(IrasAdp.SpaceFill(3, 6, drH["YEAR"].ToString().Trim())); // 3
                Appendix8Str.Append(IrasAdp.SpaceFill(7, 7, drH["PAYER_ID"].ToString().Trim())); // 4
                Appendix8Str.Append(IrasAdp.SpaceFill(8, 19, drH["REGISTRATIONNUMBER"].ToString().Trim())); // 5

                Appendix8Str.Append(IrasAdp.SpaceFill(20, 49, drH["AUTHORISED_PERSON"].ToString().Trim())); // 6 
                Appendix8Str.Append(IrasAdp.SpaceFill(50, 79, drH["DESIGNATION"].ToString().Trim())); // 7
                Appendix8Str.Append(IrasAdp.SpaceFill(80, 139, drH["COMPANYNAME"].ToString().Trim())); // 8
                Appendix8Str.Append(IrasAdp.SpaceFill(140, 159, drH["PHONENUMBER"].ToString().Trim())); // 9
                Appendix8Str.Append(IrasAdp.SpaceFill(160, 219, drH["EMAIL_ADDR"].ToString().Trim())); // 10           
                // The batch indicator comes from the page dropdown, and the creation date written
                // in the next field is today's date.
                Appendix8Str.Append(IrasAdp.SpaceFill(220, 220, ddlBatchIndi.SelectedValue)); // 11
                Appendix8Str.Append(IrasAdp.SpaceFill(221, 228, IrasAdp.GetDateTimeString(System.DateTime.Now.ToShortDateString()))); // 12
                Appendix8Str.Append(IrasAdp.SpaceFill(229, 258, "")); // 13
                Appendix8Str.Append(IrasAdp.SpaceFill(259, 268, "A8A")); // 14 
                Appendix8Str.Append(IrasAdp.SpaceFill(269, 700, "")); // 15 
                Appendix8Str.Append("\r\n");
                #endregion
            }

            // The detail record columns also run without gaps from 1 to 700, in the same order as
            // the numbered form items noted beside each field.
            foreach (DataRow drA8A in dtAppendix8a.Rows)
            {
                double dblTmp = 0;

                Appendix8Str.Append(IrasAdp.SpaceFill(1, 1, "1"));  // 1

                //Id No,WP,Passport Number
                if (drA8A["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    Appendix8Str.Append(IrasAdp.SpaceFill(2, 2, IrasAdp.GetIDType(drA8A["NEW_IC"].ToString().Trim())));
                    Appendix8Str.Append(IrasAdp.SpaceFill(3, 14, drA8A["NEW_IC"].ToString().Trim()));
                }
                else if (drA8A["EMP_PASS_AC_NO"].ToString().Trim() == "" && drA8A["PASSPORT_NO"].ToString().Trim() != "")   // Passport Number
                {
                    Appendix8Str.Append(IrasAdp.SpaceFill(2, 2, "6"));
                    Appendix8Str.Append(IrasAdp.SpaceFill(3, 14, drA8A["PASSPORT_NO"].ToString().Trim()));

                }
                else
                {
                    Appendix8Str.Append(IrasAdp.SpaceFill(2, 2, "4"));
                    Appendix8Str.Append(IrasAdp.SpaceFill(3, 14, drA8A["EMP_PASS_AC_NO"].ToString().Trim()));
                }

                Appendix8Str.Append(IrasAdp.SpaceFill(15, 54, drA8A["EMP_NAME"].ToString().Trim()));  // 3
                Appendix8Str.Append(IrasAdp.SpaceFill(55, 94, ""));  // 4
                Appendix8Str.Append(IrasAdp.SpaceFill(95, 124, drA8A["ADDR1"].ToString().Trim()));  // 5 (a)
                Appendix8Str.Append(IrasAdp.SpaceFill(125, 154, drA8A["ADDR2"].ToString().Trim()));  // 5 (b)
                Appendix8Str.Append(IrasAdp.SpaceFill(155, 184, drA8A["ADDR3"].ToString().Trim()));  // 5 (c)
                Appendix8Str.Append(IrasAdp.SpaceFill(185, 192, IrasAdp.GetDateTimeString(drA8A["OCCP_FROM"].ToString())));  // 5 (d)
                Appendix8Str.Append(IrasAdp.SpaceFill(193, 200, IrasAdp.GetDateTimeString(drA8A["OCCP_TO"].ToString())));  // 5 (e)
                Appendix8Str.Append(IrasAdp.ZeroFill(201, 203, drA8A["NO_OF_DAY"].ToString().Trim(), true)); // 5 (g)
                Appendix8Str.Append(IrasAdp.ZeroFill(204, 205, drA8A["NO_OF_EMP_SHARE"].ToString().Trim(), true)); // 5 (f)

                // The furniture indicator decides both the single-character column 215 and how the
                // item 5 total is formed. N writes a blank there, and any other value is written
                // as it is.
                string ind = drA8A["FURNITURE_INDICATOR"].ToString().Trim();
                Appendix8Str.Append(IrasAdp.ZeroFill(206, 214, drA8A["AV_RENT_EMPLOYER"].ToString().Trim(), 2, true, OtherERR));  // 5 (1.1)
                Appendix8Str.Append(IrasAdp.SpaceFill(215, 215, ind == "N" ? "" : ind));  // 5 (2)
                Appendix8Str.Append(IrasAdp.ZeroFill(216, 224, drA8A["FURNITURE_VALUE"].ToString().Trim(), 2, true, OtherERR)); // 5 (1.2) 
                Appendix8Str.Append(IrasAdp.ZeroFill(225, 233, drA8A["FURNITURE_RENT"].ToString().Trim(), 2, true, OtherERR));  // 5 (1) 

                // With indicator N, the item 5 total is the rent paid to the landlord alone, for
                // example 1200. Otherwise it is the employer-paid annual value plus the furniture
                // value, for example 3000 + 500 = 3500. The two cases do not share any field in
                // their sum.
                if (ind == "N")
                {
                    dblTmp = Convert.ToDouble(drA8A["FURNITURE_RENT"]);
                }
                else
                {
                    dblTmp = Convert.ToDouble(drA8A["AV_RENT_EMPLOYER"]) + Convert.ToDouble(drA8A["FURNITURE_VALUE"]);
                }

                Appendix8Str.Append(IrasAdp.ZeroFill(234, 242, dblTmp.ToString().Trim(), 2, true, OtherERR));  // 5
                Appendix8Str.Append(IrasAdp.ZeroFill(243, 251, drA8A["AV_RENT_EMPLOYEE"].ToString().Trim(), 2, true, OtherERR));  // 6
                Appendix8Str.Append(IrasAdp.ZeroFill(252, 260, drA8A["RESIDENCE_VALUE"].ToString().Trim(), 2, true, OtherERR));  // 7
                Appendix8Str.Append(IrasAdp.ZeroFill(261, 269, drA8A["G"].ToString().Trim(), 2, true, OtherERR));  // 8 (1)
                Appendix8Str.Append(IrasAdp.ZeroFill(270, 278, drA8A["H"].ToString().Trim(), 2, true, OtherERR));  // 8 (2)
                Appendix8Str.Append(IrasAdp.ZeroFill(279, 287, drA8A["I"].ToString().Trim(), 2, true, OtherERR));  // 8 (3)
                // Item 8 is the sum of its three parts G, H and I, for example 100 + 200 + 50 =
                // 350. This total is written with the ZeroFill overload that takes no OtherERR
                // argument.
                dblTmp = 0;
                dblTmp = Convert.ToDouble(drA8A["G"]) + Convert.ToDouble(drA8A["H"]) + Convert.ToDouble(drA8A["I"]);
                Appendix8Str.Append(IrasAdp.ZeroFill(288, 296, dblTmp.ToString().Trim(), 2, true));  // 8
                Appendix8Str.Append(IrasAdp.ZeroFill(297, 305, drA8A["HOTEL_ACCOMMODATION"].ToString().Trim(), 2, true, OtherERR));  // 9 (1)
                Appendix8Str.Append(IrasAdp.ZeroFill(306, 314, drA8A["HOTEL_AMT"].ToString().Trim(), 2, true, OtherERR));  // 9 (2)
                // Item 9 is the hotel accommodation value minus the amount paid by the employee,
                // for example 2000 − 500 = 1500. The difference is computed here rather than read
                // from the row.
                dblTmp = Convert.ToDouble(drA8A["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(drA8A["HOTEL_AMT"]);
                Appendix8Str.Append(IrasAdp.ZeroFill(315, 323, dblTmp.ToString().Trim(), 2, true, OtherERR));                 // 9
                Appendix8Str.Append(IrasAdp.ZeroFill(324, 332, drA8A["COST_OF_HOME"].ToString().Trim(), 2, true, OtherERR));  // 10
                Appendix8Str.Append(IrasAdp.ZeroFill(333, 334, drA8A["HOME_PASSAGE_SELF"].ToString().Trim(), true));  // 11 (Self)
                Appendix8Str.Append(IrasAdp.ZeroFill(335, 336, drA8A["HOME_PASSAGE_WIFE"].ToString().Trim(), true));  // 11 (Wife)
                Appendix8Str.Append(IrasAdp.ZeroFill(337, 338, drA8A["HOME_PASSAGE_CHILD"].ToString().Trim(), true));  // 11 (Children)
                // Column 339 is a single blank separator between the home-passage counts and the
                // interest amount.
                Appendix8Str.Append(IrasAdp.SpaceFill(339, 339, " "));
                Appendix8Str.Append(IrasAdp.ZeroFill(340, 348, drA8A["INTEREST_PAYMENT"].ToString().Trim(), 2, true, OtherERR));  // 12                 

                Appendix8Str.Append(IrasAdp.ZeroFill(349, 357, drA8A["LIFE_INSURANCE"].ToString().Trim(), 2, true, OtherERR));  // 13
                Appendix8Str.Append(IrasAdp.ZeroFill(358, 366, drA8A["FREE_HOLIDAY"].ToString().Trim(), 2, true, OtherERR));  // 14

                Appendix8Str.Append(IrasAdp.ZeroFill(367, 375, drA8A["EDUCATIOANL_EXPENSE"].ToString().Trim(), 2, true, OtherERR));  // 15

                Appendix8Str.Append(IrasAdp.ZeroFill(376, 384, drA8A["NON_MONETORY_AWARD"].ToString().Trim(), 2, true, OtherERR));  // 16

                Appendix8Str.Append(IrasAdp.ZeroFill(385, 393, drA8A["CLUD_FEE"].ToString().Trim(), 2, true, OtherERR));  // 17

                Appendix8Str.Append(IrasAdp.ZeroFill(394, 402, drA8A["ASSET_GAIN"].ToString().Trim(), 2, true, OtherERR));  // 18
                Appendix8Str.Append(IrasAdp.ZeroFill(403, 411, drA8A["VEHICLE_COST"].ToString().Trim(), 2, true, OtherERR));  // 19
                Appendix8Str.Append(IrasAdp.ZeroFill(412, 420, drA8A["CAR_BENEFIT1"].ToString().Trim(), 2, true, OtherERR));  // 20 (a)
                Appendix8Str.Append(IrasAdp.ZeroFill(421, 429, drA8A["OTHER_BENEFIT1"].ToString().Trim(), 2, true, OtherERR));  // 20 (b)
                Appendix8Str.Append(IrasAdp.ZeroFill(430, 438, drA8A["AG"].ToString().Trim(), 2, true, OtherERR));  // 20
                // Columns 439 to 700 are written as blank fill in two spans, so every detail
                // record reaches column 700 before the CRLF.
                Appendix8Str.Append(IrasAdp.SpaceFill(439, 650, ""));
                Appendix8Str.Append(IrasAdp.SpaceFill(651, 700, ""));
                Appendix8Str.Append("\r\n");

            }

            // Only a non-empty result is queued, with the builder and the file name at the same
            // positions in sbList and fileNameLsit, so later code can pair them by index. With no
            // employee rows the header text is discarded.
            if (dtAppendix8a != null && dtAppendix8a.Rows.Count > 0)
            {
                sbList.Add(Appendix8Str);
                fileNameLsit.Add(txtAppendix8A.Text);
            }
            else
            {
                Appendix8Str.Clear();
            }

            // The employee count is stored for later use on the page even when it is zero, and the
            // method still returns true in that case.
            Session["total_a8a"] = dtAppendix8a.Rows.Count.ToString();
            return true;
        }
    }
}
