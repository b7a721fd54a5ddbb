using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text;

using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Solution.Web.Controls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Bank;
using Lorrerex.eSolution.ePayroll.Adapters;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;


namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {


        /// <summary>
        /// Validates the company header and every supplementary employee, then builds the
        /// fixed-width supplementary bonus file; returns false as soon as any header error or any
        /// employee error is found, and true once the file text is built.
        /// </summary>
        private bool GetIR8ASupplimentaryPAT(CommonClass item)
        {
            IRAS_REPORT AdrIR8 = new IRAS_REPORT();
            IRAS_eSubmission CAdr = new IRAS_eSubmission();
            bool bError = false;

            DataTable dtHeader = new DataTable();
            // GeteSubmissionHeader fills dtHeader from the database for the year and company held
            // in item.
            bResult = AdrIR8.GeteSubmissionHeader(ref DbConn, false, item, ref dtHeader);

            // On a failed header read the database message is shown and the connection closed.
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            StringBuilder sl = new StringBuilder();

            // Every header row is checked, so all header errors are logged in one pass before the
            // method returns.
            foreach (DataRow dr in dtHeader.Rows)
            {
                /*
                 *  Data	: COMPANY_TYPE
                 *  Length	: 1
                 *  Type	: String  
                 *  Source:
                 *  1 - Government Ministry/ 4 - Government Department/
                 *  5 - Statutory Board/ 6 - Private Sector/ 9 - Others

                 * 	Check (if blank), show error.
                 *  IR8E - 2
                 *  IR8A - 2
                */
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4" && dr["COMPANY_TYPE"].ToString().Trim() != "5" && dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    bError = true;
                }

                /*
                 *  Data	: YEAR
                 *  Length	: 9
                 *  Type	: Year
                 *  Year can be 2 year backward, current year and 1 advance year.
                 *  Revised code: 2009-01-05 moved out from code format check, to show up only 1 error msg

                 *  Check (if blank), show error.
                 *  IR8E should hide msg 3
                 *  IR8A - 3
                 */
                short nYear = Convert.ToInt16(dr["YEAR"]);
                // Only a year later than next year is rejected here; earlier years pass this
                // check.
                if (nYear > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    bError = true;
                }



                /* 
                 * Organization ID Type    7,8,A,I,G,U
                 * IR8A - 4

                     08= GST Registration Number
                     A= ACRA Registration Number
                     I= IPC Building Registration Number
                     G= ACGA Registration Number
                     U= UEN Registration Number
                     7= Compcode
                     I= IPC Building Registration Number
                 */


                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" && dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    bError = true;
                }


                /* 
                    * Data	: COMPANY REGISTRATION NUMBER
                    * Data	: COMPANY REGISTRATION NUMBER
                    * Length	: 12
                    * Type	: String
                    Rule	
                        Varlength	Rule	ErrorCode	Error message
                        <1..20>	Not blank	50CXTS_001	Employer ID No. must not be blank
                        <1..20>	String of numbers	50CXTS_002	"Employer ID No. not in valid format"
                        <1..20>	No empty first character	50CXTS_007	"Employer ID No. must not have preceding space(s)"
                    * Check (if blank), show error.
                    * IR8A - 5
                    * IR8E - 5
                    */

                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    bError = true;
                }


                /*
                    *  Data	: AUTHORIZED PERSON
                    *  Length	: 50
                    *  Type	: String  

                    *  Check (if blank or first character have space), show error.
                    *  IR8E
                    *	AUTHORIZED_PERSON not Blank	99CXOS_012	Authorised Person's Name must not be blank
                    *   45 Characters	            99CXOS_013	Authorised Person's name must not exceed 45 characters
                    *   Not empty first character	99CXOS_019	Authorised Person's name must not have preceding space(s)
                    *	IR8A - 6
                */


                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    bError = true;
                }


                /* 
                * Data: EmployerName
                 * Data	: EmployerName
                 * Length	: 60
                 * Type	: String  
                    Rule
                     Varlength	Rule	ErrorCode	Error message
                    <1..60>	Not blank	99CXOS_014	Employer Name must not be blank.
                    <1..60>	No empty first character	99CXOS_019	Employer name must not have preceding space(s)
                    * Check (if blank), show error.
                    *IR8A - 8
                    *IR9A - 8
                 */


                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    bError = true;
                }

            }

            // Header errors stop the run before any employee is checked, so employee errors show
            // only once the header passes.
            if (bError)
            {
                return false;
            }


            // Both tables come from the shared dataset, filled earlier under these names; the
            // employee checks below run on every row of dt_IR8E_MAIN_Supp, including those later
            // dropped for a zero bonus.
            DataTable dtMainSupp = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
            DataTable dtIncomeSupp = DbConn.dbDataSet.Tables["dt_IR8E_INCOME_Supp"];

            string countryCode = string.Empty;
            DataRow[] incomeDr = null;
            foreach (DataRow drMain in dtMainSupp.Rows)
            {

                incomeDr = dtIncomeSupp.Select("EMP_NO='" + drMain["EMP_NO"].ToString() + "'");

                /*
                 * Data	: New IC
                 * Length	: 12
                 * Type	: String
                 * Replace - - with blank
                 * Check 
                 *  Employer ID No. must not be blank
                 *  Invalid Employer ID No. format. must be [N NNNNNNN C]
                 * Check (if blank), show error.
                 *  IR8E - 2
                 *IR8A - 2
                 */
                if (drMain["NEW_IC"].ToString().Trim() == string.Empty && drMain["EMP_PASS_AC_NO"].ToString().Trim() == string.Empty && drMain["PASSPORT_NO"].ToString().Trim() == string.Empty)
                {
                    ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", drMain["EMP_NO"].ToString(), "2,3");

                    bError = true;
                }

                // Without an NRIC, a passport number is only accepted for an occupation containing
                // DIRECTOR or SEAMAN; a blank occupation skips this check.
                if (drMain["NEW_IC"].ToString().Trim() == string.Empty)
                {
                    bool bResident = false;
                    if (drMain["PASSPORT_NO"].ToString().Trim() != "" && drMain["OCCUPATION"].ToString().Trim() != string.Empty)
                    {
                        // bResident ends true only when the occupation contains neither DIRECTOR
                        // nor SEAMAN (upper-cased), and only then is the error logged.
                        if (!drMain["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                        {
                            bResident = true;
                        }

                        if (bResident)
                        {
                            bResident = false;
                            if (!drMain["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                            {
                                bResident = true;
                            }
                        }

                        if (bResident)
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.", drMain["EMP_NO"].ToString(), "2 and 3");
                            bError = true;
                        }
                    }

                    if (drMain["EMP_PASS_AC_NO"].ToString().Trim() != "" && !CAdr.ValidateWp(drMain["EMP_PASS_AC_NO"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", drMain["EMP_NO"].ToString(), "3");

                        bError = true;
                    }
                }
                else
                {
                    // With an NRIC present, the work permit and passport checks are skipped.
                    if (!CAdr.ValidateNRIC(drMain["NEW_IC"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", drMain["EMP_NO"].ToString(), "3");

                        bError = true;
                    }
                }

                /*
                 *Data	: Employee Name
                 *Length	: 45
                 *Type	: String  
                 *Check if Name is blank or having preceding space(s),  error.
                 *  IR8E - 4
                 *IR8A - 4
                 */
                if (drMain["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", drMain["EMP_NO"].ToString(), "4");

                    bError = true;
                }

                if (drMain["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", drMain["EMP_NO"].ToString(), "");
                    bError = true;
                }

                bool bCheck = false;

                // A five-character postal value is treated as overseas in the step below.
                if (drMain["POSTAL"].ToString().Trim() != string.Empty && drMain["POSTAL"].ToString().Trim().Length == 5)
                {
                    bCheck = true;
                }


                // A postal value of 000000, 999999 or five characters turns the employee into an
                // overseas address (type 2, country 304) and clears POSTAL on the row, so the type
                // 2 checks below run for this employee.
                if (drMain["POSTAL"].ToString().Trim() == "000000" | drMain["POSTAL"].ToString().Trim() == "999999" | bCheck)
                {
                    drMain["ADDRESSTYPE"] = "2";
                    drMain["IRAS_COUNTRY_CODE"] = "304";
                    countryCode = "F";
                    drMain["POSTAL"] = string.Empty;
                }

                //Data: M/C
                if (drMain["ADDRESSTYPE"].ToString().Trim() == string.Empty)
                {
                    countryCode = "N";
                }

                //Data: M/C
                if (drMain["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    countryCode = "L";
                    // For a local address, POSTAL_CODE must be exactly six characters and not
                    // 000000 or 999999; only the first failing rule is logged.
                    if (drMain["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", drMain["EMP_NO"].ToString(), "6e");
                        bError = true;
                    }
                    else if (drMain["POSTAL_CODE"].ToString().Trim().Length != 6)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", drMain["EMP_NO"].ToString(), "6e");
                        bError = true;
                    }
                    else if (drMain["POSTAL_CODE"].ToString().Trim() == "000000" || drMain["POSTAL_CODE"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", drMain["EMP_NO"].ToString(), "6e");
                        bError = true;
                    }


                    if (drMain["BLOCKNO"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", drMain["EMP_NO"].ToString(), "6a");
                        bError = true;
                    }

                    if (drMain["STREETNAME"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", drMain["EMP_NO"].ToString(), "6b");
                        bError = true;
                    }

                    // Unit and level must be both given or both blank; either one alone logs an
                    // error.
                    if (drMain["UNIT"].ToString().Trim() != string.Empty && drMain["LEVEL"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", drMain["EMP_NO"].ToString(), "6c");

                        bError = true;
                    }
                    if (drMain["LEVEL"].ToString().Trim() != string.Empty && drMain["UNIT"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", drMain["EMP_NO"].ToString(), "6d");

                        bError = true;
                    }
                }

                //Data: M/C
                if (drMain["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    countryCode = "C";

                    // With a blank first address line, a non-blank second line logs a second
                    // error.
                    if (drMain["ADDRESS1"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", drMain["EMP_NO"].ToString(), "6G");

                        bError = true;

                        if (drMain["ADDRESS2"].ToString().Trim() != "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.", drMain["EMP_NO"].ToString(), "6H");
                            bError = true;
                        }
                    }

                    // A blank second address line clears the third on the row, so the written
                    // address never skips line two.
                    if (drMain["ADDRESS2"].ToString().Trim() == "")
                    {
                        drMain["ADDRESS3"] = string.Empty;
                    }
                    // This check is not trimmed, so a POSTAL of only spaces passes it.
                    if (drMain["POSTAL"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", drMain["EMP_NO"].ToString(), "6i");
                        bError = true;
                    }
                    if (drMain["POSTAL"].ToString().Trim() == "000000" || drMain["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", drMain["EMP_NO"].ToString(), "6i");
                        bError = true;
                    }
                }

                if (drMain["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    countryCode = "F";

                    // A blank overseas country code and code 301 are the only values rejected
                    // here.
                    if (drMain["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", drMain["EMP_NO"].ToString(), "6J");

                        bError = true;
                    }
                    else if (drMain["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", drMain["EMP_NO"].ToString(), "6J");

                        bError = true;
                    }
                }

                /***********************************************
                 * Applicable: IR8A only
                 * Data: Addendum Type - M/C
                 *     L - LOCAL
                 *     C - CURRENT
                 *     F - FORNER
                 *     N - NONE
                 * Length: 1                 
                 * Check (if blank), show error.
                 **********************************************/

                /***********************************************
                 * Applicable: IR8A only
                 * Data: NALCODE
                 * Length: 1
                 ***********************************************/
                if (drMain["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", drMain["EMP_NO"].ToString().Trim() + "-" + drMain["NATIONAL_CODE"].ToString().Trim(), "7");
                    bError = true;
                }

                /***********************************************
                * Applicable: IR8A only
                * Data: Employee Gender - M/F
                * Length: 1
                ***********************************************/
                if (drMain["GENDER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", drMain["EMP_NO"].ToString(), "8");
                    bError = true;
                }

                /***********************************************
                * Applicable: IR8A only
                * Data: DATE OF BIRTH                  
                * Length: 8
                ***********************************************/

                if (drMain["DOB"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", drMain["EMP_NO"].ToString(), "9");

                    bError = true;
                }




                /***********************************************
                * Applicable: IR8A only
                * Data: From date         
                * Length: 8 
                ***********************************************/
                if (string.IsNullOrEmpty(drMain["FROMDATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.", drMain["EMP_NO"].ToString(), "11A");
                    bError = true;

                }

                /***********************************************
                * Applicable: IR8A only
                * Data: To date         
                * Length: 8    
                ***********************************************/

                if (string.IsNullOrEmpty(drMain["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.", drMain["EMP_NO"].ToString(), "11B");
                    bError = true;
                }

                // The order check runs only when both dates are present; Convert.ToDateTime throws
                // on a value that is not a date.
                if (!string.IsNullOrEmpty(drMain["FROMDATE"].ToString().Trim()) && !string.IsNullOrEmpty(drMain["TODATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(drMain["FROMDATE"]) > Convert.ToDateTime(drMain["TODATE"]))
                    {
                        ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", drMain["EMP_NO"].ToString(), "11B");

                        bError = true;
                    }
                }

            }


            // All employees are checked before returning, so every employee error is logged at
            // once.
            if (bError)
            {
                return false;
            }

            // One header block is written per header row, before any employee lines.
            foreach (DataRow dr in dtHeader.Rows)
            {
                /*
             #########################################
             #	                                     #
             #	UNB Interchange Header		         #
             #	                                     #
             #########################################
             *  pos: 000001-000005
             *  m/o: M
             *  rep: 1
                 
             * 000001-000005	M	an..5	Composition of data elements: UNB	UNB
             * 000006-000056	M	an..51	Composition of data elements: element length: up to 51 spaces	Leave blank
             * 000057-000062	M	an..6	Composition of data elements: TaxFileType	IR8AD
             */
                sl.Append(CAdr.SpaceFill(1, 5, "UNB"));
                // Positions are 1-based and inclusive as in the layout comments; the blank filler
                // makes the file type land at positions 157-162.
                sl.Append(CAdr.SpaceFill(6, 156, ""));
                sl.Append(CAdr.SpaceFill(157, 162, "IR8A"));
                sl.Append("\r\n");

                /*
                 #########################################
                 #	                                   #
                 #	UNH Message Header		           #
                 #	                                   #
                 #########################################

                 * 000001-000005	M	an..5	Composition of data elements: UNH	UNH
                 * 000006-000019	M	an..14	Composition of data elements: element length: up to 14 spaces	Leave blank
                 * 000020-000025	M	an..6	Composition of data elements: 6	IREERN
                 * 000026-000028	M	an..3	Composition of data elements: 3	011
                 */
                sl.Append(CAdr.SpaceFill(1, 5, "UNH"));
                sl.Append(CAdr.SpaceFill(6, 19, ""));
                sl.Append(CAdr.SpaceFill(20, 25, "IREERN"));
                sl.Append(CAdr.SpaceFill(26, 28, "011"));
                sl.Append("\r\n");


                /*
                 #########################################
                 #	                                   #
                 #	BGM Beginning of Message	       #
                 #	                                   #
                 #########################################
                 * 000001-000005	M	an..5	Composition of data elements: BGM	BGM
                 * 000006-000008	M	an..3	Composition of data elements: 3 	938
                 * Leave blank or 0
                 */

                sl.Append(CAdr.SpaceFill(1, 5, "BGM"));
                sl.Append(CAdr.SpaceFill(6, 8, "938"));
                sl.Append("\r\n");


                /*
                 #########################################
                 #	                                   #
                 #	RFF Reference 		               #
                 #	                                   #
                 #########################################

                 *000001-000005	M	an..5	Composition of data elements: 	RFF
                 *000006-000008	M	an..3	Composition of data elements: 	AWJ
                 *000009-000010	M	an..2	Composition of data elements: VALUE 	0
                 */
                sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                sl.Append(CAdr.SpaceFill(6, 8, "AWJ"));
                sl.Append(CAdr.SpaceFill(9, 10, "0"));
                sl.Append("\r\n");

                /*
                 #########################################
                 #	                                     #
                 #	RFF COMPANY_TYPE Reference 		     #
                 #	                                     #
                 #########################################

                 *000001-000005	M	an..5	Composition of data elements: 	RFF
                 *000006-000008	M	an..3	Composition of data elements: 	AWK
                 *000009-000010	M	an..2	Composition of data elements: VALUE 	1/4/5/6/9/
                 */
                sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                sl.Append(CAdr.SpaceFill(6, 8, "AWK"));
                sl.Append(CAdr.SpaceFill(9, 10, dr["COMPANY_TYPE"].ToString().Trim()));
                sl.Append("\r\n");

                /*
                 #########################################
                 #	                                     #
                 #	RFF ??? 		                     #
                 #	                                     #
                 #########################################

                 *000001-000005	M	an..5	Composition of data elements: 	RFF
                 *000006-000008	M	an..3	Composition of data elements: 	AWL
                 *000009-000010	M	an..2	Composition of data elements: VALUE 	08
                 */
                sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                sl.Append(CAdr.SpaceFill(6, 8, "AWL"));
                sl.Append(CAdr.SpaceFill(9, 10, "08"));   
                sl.Append("\r\n");

                /*
                 #########################################
                 #	                                     #
                 #	RFF 							     #
                 #	                                     #
                 #########################################

                 *000001-000005	M	an..5	Composition of data elements: 	RFF
                 *000006-000008	M	an..3	Composition of data elements: 	AWM
                 *000009-000010	M	an..2	Composition of data elements: VALUE 	08
                 */
                sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                sl.Append(CAdr.SpaceFill(6, 8, "AWM"));
                sl.Append(CAdr.SpaceFill(9, 10, dr["PAYER_ID"].ToString().Trim()));
                sl.Append("\r\n");

                /*
                 #########################################
                 #	                                     #
                 #	RFF Batch Indicator		             #
                 #	                                     #
                 #########################################

                 *000001-000005	M	an..5	Composition of data elements: 	RFF
                 *000006-000008	M	an..3	Composition of data elements: 	AWZ
                 *000009-000010	M	an..2	Composition of data elements: VALUE 	0/1/2
                    0 Non-batch submission
                    1 Start of batch
                    2 End of batch
             */
                sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                sl.Append(CAdr.SpaceFill(6, 8, "AWZ"));
                // The batch indicator comes from the page's drop-down selection.
                sl.Append(CAdr.SpaceFill(9, 10, ddlBatchIndi.SelectedValue));
                sl.Append("\r\n");

                /*
                 #########################################
                 #	                                     #
                 #	DTM Beginning of Period		         #
                 #	                                     #
                 #########################################

                 *000001-000005	M	an..5	Composition of data elements:	DTM
                 *000006-000008	M	an..3	Composition of data elements:	441
                 *000009-000016	M	an..8	Composition of data elements:	MM/DD/CCYY
                 *000017-000019	M	an..3	Composition of data elements:	602
                 *	e.g. 
                 *		Composition of data elements	Status	Leading Space	Code Field	Format	Remarks
                 */
                sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                sl.Append(CAdr.SpaceFill(6, 8, "441"));
                // The period start is the year before the header YEAR.
                sl.Append(CAdr.SpaceFill(9, 16, (Convert.ToInt16(dr["YEAR"]) - 1).ToString().Trim()));
                sl.Append(CAdr.SpaceFill(17, 19, "602"));
                sl.Append("\r\n");

                /*
                 #########################################
                 #	                                     #
                 #	DTM DOCUMENT / MESSAGE DATE/TIME     #
                 #	                                     #
                 #########################################

                 *000001-000005	M	an..5	Composition of data elements:	DTM
                 *000006-000008	M	an..3	Composition of data elements:	4
                 *000009-000016	M	an..8	Composition of data elements:	MM/DD/CCYY
                 *000017-000019	M	an..3	Composition of data elements:	102
                 *	e.g. 
                 *	Composition of data elements	Status	Leading Space	Code Field	Format	Remarks
                 *	416 Document of date	M	an..3	Composition of data elements:	4	
                 *	MM/DD/CCYY	C	an..8	Composition of data elements:	10/30/2005	
                 *	102 DT / TM format code	C	an..3	Composition of data elements:	102	
                 */
                sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                sl.Append(CAdr.SpaceFill(6, 8, "416"));
                // The message date is the day the file is built.
                sl.Append(CAdr.SpaceFill(9, 16, CAdr.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sl.Append(CAdr.SpaceFill(17, 19, "102"));
                sl.Append("\r\n");

                /*
                 #########################################
                 #	                                     #
                 #	NAD Name and Address 		         #
                 #	                                     #
                 #########################################

                 *000001-000005	M	an..5	Composition of data elements:	NAD
                 *000006-000008	M	an..3	Composition of data elements:	SE
                 *000009-000020	M	an..12	Composition of data elements:	Registration Number	
                              Get registration number left 12 digits only

             #	21 - 259 blank – *	
                 *000260-000319	M	an..60	Composition of data elements:	ECP customer name
                              Get Left 60 characters to avoid error

             #	320 - 329 Blank – *	
                 *000330-000379	M	an..50	Composition of data elements:	Email Address
                 *000380-000389	M	an..10	Composition of data elements:	
                 *000390-000419	M	an..30	Composition of data elements:	
                 */
                sl.Append(CAdr.SpaceFill(1, 5, "NAD"));
                sl.Append(CAdr.SpaceFill(6, 8, "SE"));
                // The registration number fills 12 positions, 9-20.
                sl.Append(CAdr.SpaceFill(9, 20, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sl.Append(CAdr.SpaceFill(21, 259, ""));
                sl.Append(CAdr.SpaceFill(260, 319, dr["COMPANYNAME"].ToString().Trim()));
                sl.Append(CAdr.SpaceFill(320, 329, ""));
                sl.Append(CAdr.SpaceFill(330, 379, dr["EMAIL_ADDR"].ToString().Trim()));
                sl.Append(CAdr.SpaceFill(380, 389, ""));
                sl.Append(CAdr.SpaceFill(390, 419, ""));
                sl.Append("\r\n");

                /*
                 #########################################
                 #	                                     #
                 #	COM Communication Contact 	         #
                 #	                                     #
                 #########################################

                 *000001-000005	M	an..5	Composition of data elements:	COM
                 *000006-000025	M	an..20	Composition of data elements:	Phone Number	Left 20 characters only

             */
                sl.Append(CAdr.SpaceFill(1, 5, "COM"));
                sl.Append(CAdr.SpaceFill(6, 25, dr["PHONENUMBER"].ToString().Trim()));
                sl.Append("\r\n");

            }

            // dtDetail is the same DataTable object as dtMainSupp, so rows removed through
            // dtDetail also disappear from the writing loop, from the AWY record count and from
            // the session total.
            DataTable dtDetail = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];

            // Matching rows are collected first and removed after the loop, because
            // DataTable.Select returns a snapshot and removing rows while enumerating
            // dtIncomeSupp.Rows is avoided this way.
            List<DataRow> removeList = new List<DataRow>();
            if (dtIncomeSupp != null && dtIncomeSupp.Rows.Count > 0)
            {
                foreach (DataRow drInfo in dtIncomeSupp.Rows)
                {
                    if (drInfo["BONUS"].ToString() == string.Empty)
                    {
                        drInfo["BONUS"] = 0;
                    }

                    // An employee whose bonus is exactly zero is removed from the main table, so
                    // the submission file only carries employees with a non-zero supplementary
                    // bonus.
                    if (Convert.ToDouble(drInfo["BONUS"]) == 0)
                    {
                        DataRow[] MainDr = dtDetail.Select("EMP_NO='" + drInfo["EMP_NO"].ToString().Trim() + "'");

                        if (MainDr.Length > 0)
                        {
                            // Every main row with this EMP_NO is queued, so duplicate main rows
                            // for one employee are all removed together.
                            for (int j = 0; j < MainDr.Length; j++)
                            {
                                removeList.Add(MainDr[j]);
                            }
                        }
                    }


                }
            }

            // If several income rows share one EMP_NO with zero bonus, the same main row can be
            // queued more than once, so a row already removed is skipped.
            if (removeList.Count > 0)
            {
                foreach (DataRow rr in removeList)
                {
                    if (rr.RowState != DataRowState.Detached)
                    {
                        dtDetail.Rows.Remove(rr);
                    }
                }
            }

            incomeDr = null;
            decimal decNetTotal = 0;
            decimal decAmouTotal = 0;
            int recordCount = 0;

            // This loop runs over the table after zero-bonus rows were removed; an employee with
            // no matching income row writes no detail lines at all.
            foreach (DataRow dr in dtMainSupp.Rows)
            {

                incomeDr = dtIncomeSupp.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                // Only the first matching income row is used; extra income rows for the same
                // EMP_NO are ignored in the amounts and totals.
                if (incomeDr != null && incomeDr.Length > 0)
                {
                    if (incomeDr[0]["BONUS"].ToString().Trim() == string.Empty)
                    {
                        incomeDr[0]["BONUS"] = 0;
                    }

                    decimal netIncome = 0;

                    // The bonus is rounded to 0 decimal places before it is written and before it
                    // is summed, so the file carries whole amounts only.
                    netIncome = CommonAdapter.RoundNumber(Convert.ToDecimal(incomeDr[0]["BONUS"]), 0);

                    // iLinCount is not reset in this method, so line numbers continue from
                    // whatever value it already holds and rise by one per written employee.
                    iLinCount += 1;
                    // countryCode is set again from ADDRESSTYPE because the value from the
                    // validation loop belongs to the last validated employee, not to this one.
                    if (dr["ADDRESSTYPE"].ToString().Trim() == "1")
                    {
                        countryCode = "L";
                    }
                    if (dr["ADDRESSTYPE"].ToString().Trim() == "6")
                    {
                        countryCode = "C";
                    }
                    if (dr["ADDRESSTYPE"].ToString().Trim() == "2")
                    {
                        countryCode = "F";
                    }
                    if (dr["ADDRESSTYPE"].ToString().Trim() == string.Empty)
                    {
                        countryCode = "N";
                    }

                    /*
                    *******************************************************
                    *                                                     *
                    * LIN Line Number Field	Line Item (Detail by Section)*
                    *                                                     *
                    *******************************************************
                    LIN Line Number Field 
                     *000001-000005	M	an..5	Composition of data elements: 	LIN
                     *000006-000009	M	an..4	Composition of data elements: 	4
                     *	user sequential number
                 
                     *	User Sequential Number
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "LIN"));
                    sl.Append(CAdr.SpaceFill(6, 9, iLinCount.ToString()));
                    sl.Append("\r\n");


                    /********************
                     *  Internal Loop 1
                     * *********/
                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 1 Field                               *
                    *                                                     *
                    *******************************************************
                         *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWJ
                     *000009-000011	M	an..3	Composition of data elements:	1
                     *******************************************************
                    */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWJ"));
                    sl.Append(CAdr.SpaceFill(9, 11, "1"));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 2 Field                               *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWM
                        *000009-000011	M	an..3	Composition of data elements:	NRIC 4 (FIN), 0 Currency, 3 Passport No., 5 Compcode ID Customer No., 6 Passport (Foreign Director), 7 Compcode ID,I IPC ID,N NRIC, A ACRA
                     *	
                    */
                    if (dr["NEW_IC"].ToString().Trim() == string.Empty)
                    {
                        // With no NRIC and no work permit number, no AWM line is written, so the
                        // number of lines per employee is not fixed.
                        if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                        {
                            sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                            sl.Append(CAdr.SpaceFill(6, 8, "AWM"));
                            sl.Append(CAdr.SpaceFill(9, 11, "4"));
                            sl.Append("\r\n");
                        }
                    }
                    else
                    {
                        sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                        sl.Append(CAdr.SpaceFill(6, 8, "AWM"));
                        sl.Append(CAdr.SpaceFill(9, 11, CAdr.GetIDType(dr["NEW_IC"].ToString().Trim())));
                        sl.Append("\r\n");
                    }

                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 3 Field                               *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWO
                     *000009-000011	M	an..3	Code Field 10	208
                         *	This indicator field accepts input of the 3-digit Nationality (Country) Code 
                        *	that is based on ISO Country Codes for the purpose of classifying employees 
                        *	resident status for income tax filing and reporting purposes..
                        *	The field value will be validated*/


                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWO"));
                    sl.Append(CAdr.SpaceFill(9, 11, dr["IRAS_NAL_CODE"].ToString()));
                    sl.Append("\r\n");


                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 4 Field                               *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWP
                     *000009-000011	M	an..3	Code Field 11	M
                             *	M (Male)
                             *	F (Female)
                     * 	
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWP"));
                    sl.Append(CAdr.SpaceFill(9, 11, dr["GENDER"].ToString()));
                    sl.Append("\r\n");


                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 5 Field                               *
                    *                                                     *
                    *******************************************************
                         *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWQ
                     *000009-000011	M	an..3	Code Field 12	1
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWQ"));
                    sl.Append(CAdr.SpaceFill(9, 11, "N"));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 6 Field                               *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWR
                     *000009-000011	M	an..3	Code Field 8	N
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWR"));
                    sl.Append(CAdr.SpaceFill(9, 11, "N"));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 7 Field                               *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWS
                     *000009-000011	M	an..3	Code Field 33	Y/N
                 *	Applicable to Pay Related to Office
                 *	Indicate with a 'Y' if the income is paid to an employee who holds an office in relation to another who employs him / her.
                 *	If this code is blank, default value is "N".
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWS"));
                    sl.Append(CAdr.SpaceFill(9, 11, "N"));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 8 Field                               *
                    *                                                     *
                    *******************************************************

                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWT
                     *000009-000011	M	an..3	Code Field 34	Y/N
                 *	Applicable to Effects of Death
                 *	Indicate with a ‘Y’ if the income is paid as a cost or expense to another employer on account of the employee’s death. 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWT"));
                    sl.Append(CAdr.SpaceFill(9, 11, "N"));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 9 Field                               *
                    *                                                     *
                    *******************************************************

                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWU
                     *000009-000011	M	an..3	Code Field 35	Y/N
                        *	Indicate with a 'Y' if the income paid is receivable by this other employer as a result of the employee's death.
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWU"));
                    sl.Append(CAdr.SpaceFill(9, 11, "N"));
                    sl.Append("\r\n");

                    string ceaseIndicator = "N";
                    if (dr["TERMINATION_DATE"].ToString() != string.Empty)
                    {
                        // The cease indicator is Y only when the employee was hired before
                        // 1969-01-01 and terminated in the submission year; all other employees
                        // get N even if terminated.
                        if (Convert.ToDateTime(Extensions.ToDateTime(dr["HIRED_DATE"]).ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01"))
                        {
                            if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                            {
                                ceaseIndicator = "Y";
                            }
                        }
                    }

                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 10 Field                              *
                    *                                                     *
                    *******************************************************

                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWV
                     *000009-000011	M	an..3	Code Field 30	Y/N
                        *	Applicable to Director's Fees
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWV"));
                    // The AWV value is the cease indicator worked out above, not a fixed N like
                    // the other indicator fields.
                    sl.Append(CAdr.SpaceFill(9, 11, ceaseIndicator));
                    sl.Append("\r\n");

                    string recruitemnt = "N";
                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 11 Field                              *
                    *                                                     *
                    *******************************************************

                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWW
                     *000009-000011	M	an..3	Code Field 31	Y/N
                        *	Applicable to Recruitment of Foreign Employees
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWW"));
                    sl.Append(CAdr.SpaceFill(9, 11, recruitemnt));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 12 Field                              *
                    *                                                     *
                    *******************************************************

                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWX
                     *000009-000011	M	an..3	Code Field 32	294
                 *	Applicable to Recruitment of Foreign Employees
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWX"));
                    sl.Append(CAdr.SpaceFill(9, 11, " "));
                    sl.Append("\r\n");


                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 13 Field                              *
                    *                                                     *
                    *******************************************************

                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWB
                     *000009-000011	M	an..3	Code Field 9	MC
                         *	no detail. M if using IBG
                         *	L IBG payment to employee with Local Address
                         *	F IBG payment to employee with Foreign Address
                             *	F = Foreign
                             *	C = Current
                             *	L = Local
                             *	N = None

                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWB"));
                    sl.Append(CAdr.SpaceFill(9, 11, countryCode));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 14 Field                              *
                    *                                                     *
                    *******************************************************

                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWC
                     *000009-000011	M	an..3	Code Field 15	Y/N

                        *	Applicable to Contractors & Subcontractors Payments Act
                        *	If this fee is received by a contractor under the Act and Employer  <> IRAS Taxpayer, default to 'Y'
                      * Default "N"
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWC"));
                    sl.Append(CAdr.SpaceFill(9, 11, " "));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 15 Field                              *
                    *                                                     *
                    *******************************************************

                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWD
                     *000009-000011	M	an..3	Code Field 17	Y/N
                 *	Applicable to employees with Foreign Source Income
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWD"));
                    sl.Append(CAdr.SpaceFill(9, 11, " "));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * RFF Reference 16 Field                              *
                    *                                                     *
                    *******************************************************

                     *000001-000005	M	an..5	Composition of data elements:	RFF
                     *000006-000008	M	an..3	Composition of data elements:	AWE
                     *000009-000011	M	an..3	Code Field 24	Bank ID code

                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AWE"));
                    sl.Append(CAdr.SpaceFill(9, 11, dr["BANK_ID"].ToString().Trim()));
                    sl.Append("\r\n");


                    /********************
                     *  Segment Group 2
                     * *********/

                    /*
                    *******************************************************
                    *                                                     *
                    * NAD Name and Address  Field                         *
                    *                                                     *
                    *******************************************************
                     *000001-000005	R	an..5	Composition of data elements:	NAD
                     *000006-000008	M	an..3	Composition of data elements:	PE
                     *000009-000020	M	an..12	Composition of data elements:	new_ic
                             with no spaces, right aligned with zeroes, 
                   *000021-000049	M	an..29	Composition of data elements:	  all space
                   *000050-000079	M	an..30	Composition of data elements:	occupation description
                   *000080-000119	M	an..40	Composition of data elements:	Leave blank
                    */
                    sl.Append(CAdr.SpaceFill(1, 5, "NAD"));
                    sl.Append(CAdr.SpaceFill(6, 8, "PE"));

                    // The ID field holds the NRIC when present, otherwise the passport number when
                    // there is no work permit number, else the work permit number.
                    if (dr["NEW_IC"].ToString().Trim() != string.Empty)
                    {
                        sl.Append(CAdr.SpaceFill(9, 20, dr["NEW_IC"].ToString().Trim()));

                    }
                    else if (dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        sl.Append(CAdr.SpaceFill(9, 20, dr["PASSPORT_NO"].ToString().Trim()));
                    }
                    else
                    {
                        sl.Append(CAdr.SpaceFill(9, 20, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                    }
                    sl.Append(CAdr.SpaceFill(21, 49, " "));
                    sl.Append(CAdr.SpaceFill(50, 79, dr["OCCUPATION"].ToString().Trim()));
                    sl.Append(CAdr.SpaceFill(80, 119, " "));

                    // L, C and F write the name and their address block; N writes the name with a
                    // blank address block.
                    if (countryCode == "L")
                    {
                        sl.Append(CAdr.SpaceFill(120, 224, ""));
                        sl.Append(CAdr.SpaceFill(225, 304, dr["EMP_NAME"].ToString().Trim()));
                        sl.Append(CAdr.SpaceFill(305, 402, ""));
                        sl.Append(CAdr.SpaceFill(403, 412, dr["BLOCKNO"].ToString().Trim()));
                        sl.Append(CAdr.SpaceFill(413, 437, ""));
                        sl.Append(CAdr.SpaceFill(438, 469, dr["STREETNAME"].ToString().Trim()));
                        sl.Append(CAdr.SpaceFill(470, 507, ""));
                        sl.Append(CAdr.SpaceFill(508, 510, dr["LEVEL"].ToString().Trim()));
                        sl.Append(CAdr.SpaceFill(511, 542, ""));
                        sl.Append(CAdr.SpaceFill(543, 547, dr["UNIT"].ToString().Trim()));
                        sl.Append(CAdr.SpaceFill(548, 586, ""));
                        // For a local address the POSTAL column is written, while the local
                        // address checks above test POSTAL_CODE.
                        sl.Append(CAdr.SpaceFill(587, 592, dr["POSTAL"].ToString().Trim()));
                    }
                    else if (countryCode == "C" || countryCode == "F")
                    {
                        // ADDRESS3 is rewritten on the row itself to end with the country: blank
                        // becomes the country, an equal value (ignoring case) becomes the country
                        // as stored, anything else becomes "ADDRESS3,ADDRESS_COUNTRY".
                        if (dr["ADDRESS3"].ToString().Trim() == string.Empty)
                        {
                            dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                        }
                        else if (dr["ADDRESS3"].ToString().Trim().ToUpper() == dr["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                        {
                            dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                        }
                        else
                        {
                            dr["ADDRESS3"] = dr["ADDRESS3"].ToString().Trim() + "," + dr["ADDRESS_COUNTRY"].ToString().Trim();
                        }

                        // The three address parts are joined with spaces and wrapped at 30
                        // characters, with '$' between pieces; each piece fills one 30-position
                        // address field.
                        string[] bArray = IRAS_eSubmission.WordWrap(dr["ADDRESS1"].ToString().Trim() + " " + dr["ADDRESS2"].ToString().Trim() + " " + dr["ADDRESS3"].ToString().Trim(), 30).Split('$');

                        // At most three pieces are written; with more than three pieces only the
                        // first three are used, and with one piece the other two fields are left
                        // as spaces.
                        if (bArray.Length >= 3)
                        {
                            sl.Append(CAdr.SpaceFill(120, 149, bArray[0].ToString()));
                            sl.Append(CAdr.SpaceFill(150, 154, ""));
                            sl.Append(CAdr.SpaceFill(155, 184, bArray[1].ToString()));
                            sl.Append(CAdr.SpaceFill(185, 189, ""));
                            // Only the third piece is trimmed before it is written.
                            sl.Append(CAdr.SpaceFill(190, 219, bArray[2].ToString().Trim()));
                        }
                        else if (bArray.Length == 2)
                        {
                            sl.Append(CAdr.SpaceFill(120, 149, bArray[0].ToString()));
                            sl.Append(CAdr.SpaceFill(150, 154, ""));
                            sl.Append(CAdr.SpaceFill(155, 184, bArray[1].ToString()));
                            sl.Append(CAdr.SpaceFill(185, 219, ""));
                        }
                        else
                        {
                            sl.Append(CAdr.SpaceFill(120, 149, bArray[0].ToString()));
                            sl.Append(CAdr.SpaceFill(150, 219, ""));
                        }
                        sl.Append(CAdr.SpaceFill(220, 224, ""));
                        sl.Append(CAdr.SpaceFill(225, 304, dr["EMP_NAME"].ToString().Trim()));
                        sl.Append(CAdr.SpaceFill(305, 586, ""));
                        sl.Append(CAdr.SpaceFill(587, 592, dr["POSTAL"].ToString().Trim()));
                    }
                    else
                    {
                        sl.Append(CAdr.SpaceFill(120, 224, ""));
                        sl.Append(CAdr.SpaceFill(225, 304, dr["EMP_NAME"].ToString().Trim()));
                        sl.Append(CAdr.SpaceFill(305, 592, ""));
                    }

                    // The overseas country code is written only for F; L, C and N leave positions
                    // 593-595 blank.
                    if (countryCode == "F")
                    {
                        sl.Append(CAdr.SpaceFill(593, 595, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));
                    }
                    else
                    {
                        sl.Append(CAdr.SpaceFill(593, 595, ""));
                    }
                    sl.Append("\r\n");
                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field - Criteria             *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	128
                     *000009-000011	M	an..3	Composition of data elements:	a..12
                 
                              #	Field Name	(OA2)/(AF2)/(AP2) IR8A	(AF3)/(AP3) IR8E
                         *	128	Gross Income-Salary, Wages & Bonus	M	M
                 
                     *	Reference these coding to the IBF
                     *	Min		0.00
                     *	Max		999999999999.99
                     *	Default	0.00
                    */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "128"));


                    // The gross amount is the rounded bonus as a whole number, zero-filled to
                    // positions 9-21.
                    sl.Append(CAdr.ZeroFill(9, 21, Extensions.ToInt(netIncome).ToString(), false));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field - Directors Fees                 *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	367
                     *000009-000011	M	an..3	Composition of data elements:	a..12	

                     *	 #	Field Name	(OA2)/(AF2)/(AP2) IR8A	(AF3)/(AP3) IR8E
                          * 367	Directors Fees	M	M
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "367"));

                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M,1).ToString(), false));

                    sl.Append("\r\n");
                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field - Director Fee Overseas                  *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	368
                     *000009-000011	M	an..3	Composition of data elements:	a..12
                     *  #	Field Name	(OA2)/(AF2)/(AP2) IR8A	(AF3)/(AP3) IR8E
                         *  368	Director's Fees - Overseas	M	M - if Overseas Allowance is claimed
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "368"));

                    sl.Append(CAdr.ZeroFill(9, 21, "0", false));

                    sl.Append("\r\n");
                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field - IR8A - 9
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	67
                     *000009-000011	M	an..3	Composition of data elements:	a..12
                     *Default 0
                    */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "67"));

                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString().Trim(), false));                  
                    
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field - Commission
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	776
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                          * Sales Commission

                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "776"));

                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString().Trim(), false));

                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field Commutted pension IR8A -16                
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	369
                     *000009-000011	M	an..3	Composition of data elements:	a..12
                     *  Commuted Pension
                    */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "369"));

                    // This field carries the same rounded bonus as the gross amount on MOA 128.
                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(incomeDr[0]["BONUS"]), 0).ToString().Trim(), false));
                    sl.Append("\r\n");
             
                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A - 17
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	340
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                     *Completion Bonus
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "340"));

                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString().Trim(), false));

                    sl.Append("\r\n");
                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A - 18
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	275
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                     *Value of car benefits
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "275"));

                    sl.Append(CAdr.ZeroFill(9, 21, "0", false));

                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A - 19
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	265
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                     *Gains from share options 
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "265"));

                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString().Trim(),2, false));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A - 20
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	341
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *Gratuity

                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "341"));

                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString(), 2, false));

                    sl.Append("\r\n");
                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A - 21
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	342
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *Contractors' fees & remuneration
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "342"));

                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString(), 2, false));
                    sl.Append("\r\n");
                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A - 22
                    *                                                     *
                    *******************************************************

                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	343
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *Gifts
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "343"));
                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString(), 2, false));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A - 23
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	344
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *Compensation for loss of office
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "344"));
                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString(), 2, false));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A - 24
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	345
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *Any other fees, gains or emoluments
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "345"));

                    sl.Append(CAdr.ZeroFill(9, 21, "0",2, false));
                    sl.Append("\r\n");
                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-25
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	346
                     *000009-000011	M	an..3	Composition of data elements:	a..12
                         *Expense allowance
                        * (Section 45 of ITA)
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "346"));

                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString(), 2, false));                   
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A - 26
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	347
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *Entertaintment Allowance (IR2A-36)
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "347"));

                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString(), 2, false));
                    sl.Append("\r\n");
                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-27
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	348
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *Entertaintment Allowance (IR2A-37)
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "348"));
                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString(), 2, false));                    
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-28
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	349
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *IR2A 38(enter value in cent)
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "349"));

                    sl.Append(CAdr.ZeroFill(9, 21, "0", 2, false));
                    sl.Append("\r\n");
                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-29
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	350
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *IR2A39
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "350"));

                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString(), 2, false));
                    sl.Append("\r\n");


                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-30    
                    * COMBO EP - 29-JUN-2007
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	351
                     *000009-000011	M	an..3	Composition of data elements:	a..12
                         *IR2A40(enter value in cents)
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "351"));

                    sl.Append(CAdr.SpaceFill(9, 21, "0"));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-31
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	352
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *IR2A41
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "352"));

                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString(), false));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-32
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	366
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                          *Directors Fee to be deducted from main salary (30)
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "366"));
                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 1).ToString().Trim(), false));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-34
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	370
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *Death gratuity

                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "370"));
                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString().Trim(), false));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-35
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	371
                     *000009-000011	M	an..3	Composition of data elements:	a..12
                     *Walking allowance

                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "371"));
                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString().Trim(), false));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-36
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	372
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *Leave Passage Allowance

                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "372"));
                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString().Trim(), false));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-37
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	373
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                    * Cost of Living Allowance (Recruitment of Foreign Employee)
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "373"));
                    sl.Append(CAdr.ZeroFill(9, 21, " ", false));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * MOA Monetary Amount Field IR8A-38
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	MOA
                     *000006-000008	M	an..3	Composition of data elements:	374
                     *000009-000011	M	an..3	Composition of data elements:	a..12

                         *IR2A42

                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
                    sl.Append(CAdr.SpaceFill(6, 8, "374"));
                    sl.Append(CAdr.ZeroFill(9, 21, CommonAdapter.RoundNumber(0M, 0).ToString().Trim(), false));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * DTM Date - Birth - 26
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	DTM
                     *000006-000008	M	an..3	Composition of data elements:	329	329 Date of Birth
                     *000009-000016	M	an..8	Composition of data elements:	CCYYMMDD or MM/DD/CCYY
                     *000017-000019	M	an..3	Composition of data elements:	102	102
                     *Date of Birth
                     */

                    sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                    sl.Append(CAdr.SpaceFill(6, 8, "329"));
                    sl.Append(CAdr.SpaceFill(9, 16, CAdr.GetDateTimeString(dr["DOB"].ToString().Trim())));
                    sl.Append(CAdr.SpaceFill(17, 19, "102"));
                    sl.Append("\r\n");


                    /*
                    *******************************************************
                    *                                                     *
                    * DTM Date - From Date  Field                         *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	DTM
                     *000006-000008	M	an..3	Composition of data elements:	155
                             * 155 period start
                     *000009-000016	M	an..8	Composition of data elements:	CCYYMMDD or MM/DD/CCYY
                     *000017-000019	M	an..3	Composition of data elements:	102
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                    sl.Append(CAdr.SpaceFill(6, 8, "155"));
                    sl.Append(CAdr.SpaceFill(9, 16, CAdr.GetDateTimeString(dr["FROMDATE"].ToString().Trim())));
                    sl.Append(CAdr.SpaceFill(17, 19, "102"));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * DTM Date - To Date  Field                        *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	DTM
                     *000006-000008	M	an..3	Composition of data elements:	156
                             *156 period end
                     *000009-000016	M	an..8	Composition of data elements:	CCYYMMDD or MM/DD/CCYY
                     *000017-000019	M	an..3	Composition of data elements:	102
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                    sl.Append(CAdr.SpaceFill(6, 8, "156"));
                    sl.Append(CAdr.SpaceFill(9, 16, CAdr.GetDateTimeString(dr["TODATE"].ToString().Trim())));
                    sl.Append(CAdr.SpaceFill(17, 19, "102"));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * DTM Date - Date of Commencement - 28 IR8A           *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	DTM
                     *000006-000008	M	an..3	Composition of data elements:	157	157
                     *000009-000016	M	an..8	Composition of data elements:	CCYYMMDD or MM/DD/CCYY

                                               *000017-000019	M	an..3	Composition of data elements:

                         *Hired Date 19860101 (1986) - take year 1986

                         *Terminated Date 19920101 (1992)
                         *Emp_Status 0, Terminated_Date is not Null
                     *	Cease Employment = Y
                         *	Last day With Company
                     *157 Date Commenced Employ
                         * Terminated_Date - Format("YYYY") $= "1970"
                         * Hired_Date - Format("YYYY") $= "1970"

                         * Cese employment 789
                     */
                    if (ceaseIndicator == "Y")
                    {
                        // A ceased employee always gets the hire date here; otherwise the hire
                        // date is written only when hiring fell in the submission year, else the
                        // date is blank.
                        sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                        sl.Append(CAdr.SpaceFill(6, 8, "157"));
                        sl.Append(CAdr.SpaceFill(9, 16, CAdr.GetDateTimeString(dr["HIRED_DATE"].ToString())));
                        sl.Append(CAdr.SpaceFill(17, 19, "102"));
                        sl.Append("\r\n");
                    }
                    else if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                        sl.Append(CAdr.SpaceFill(6, 8, "157"));
                        sl.Append(CAdr.SpaceFill(9, 16, CAdr.GetDateTimeString(dr["HIRED_DATE"].ToString())));
                        sl.Append(CAdr.SpaceFill(17, 19, "102"));
                        sl.Append("\r\n");
                    }
                    else
                    {
                        sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                        sl.Append(CAdr.SpaceFill(6, 8, "157"));
                        sl.Append(CAdr.SpaceFill(9, 16, ""));
                        sl.Append(CAdr.SpaceFill(17, 19, "102"));
                        sl.Append("\r\n");
                    }


                    /*
                    *******************************************************
                    *                                                     *
                    * DTM Date - Date Ceased Employment - 29 IR8A         *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	DTM
                     *000006-000008	M	an..3	Composition of data elements:	158	158
                     *000009-000016	M	an..8	Composition of data elements:	CCYYMMDD or MM/DD/CCYY
                     *000017-000019	M	an..3	Composition of data elements:	102	102

                         *Terminated Date 19920101 (1992)
                         *Emp_Status 0, Terminated_Date is not Null
                     *	Cease Employment = Y
                     *	Last day With Company
                     *157 Date Commenced Employ
                         * Terminated_Date - Format("YYYY") $= "1970"
                         * Hired_Date - Format("YYYY") $= "1970"
                     */
                    if (ceaseIndicator == "Y")
                    {
                        // A ceased employee always gets the termination date; otherwise a
                        // termination date is written only when it falls in the submission year.
                        sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                        sl.Append(CAdr.SpaceFill(6, 8, "158"));
                        sl.Append(CAdr.SpaceFill(9, 16, CAdr.GetDateTimeString(dr["TERMINATION_DATE"].ToString())));
                        sl.Append(CAdr.SpaceFill(17, 19, "102"));
                        sl.Append("\r\n");
                    }
                    else if (!string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()))
                    {
                        sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                        sl.Append(CAdr.SpaceFill(6, 8, "158"));
                        if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                        {
                            sl.Append(CAdr.SpaceFill(9, 16, CAdr.GetDateTimeString(dr["TERMINATION_DATE"].ToString())));
                        }
                        else
                        {
                            sl.Append(CAdr.SpaceFill(9, 16, ""));
                        }
                        sl.Append(CAdr.SpaceFill(17, 19, "102"));
                        sl.Append("\r\n");
                    }
                    else
                    {
                        sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                        sl.Append(CAdr.SpaceFill(6, 8, "158"));
                        sl.Append(CAdr.SpaceFill(9, 16, ""));
                        sl.Append(CAdr.SpaceFill(17, 19, "102"));
                        sl.Append("\r\n");
                    }

                    /*
                    *******************************************************
                    *                                                     *
                    * DTM Date - Pension From Date - 42  IR8A      *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	DTM
                     *000006-000008	M	an..3	Composition of data elements:	159	159
                     *000009-000016	M	an..8	Composition of data elements:	CCYYMMDD or MM/DD/CCYY
                     *000017-000019	M	an..3	Composition of data elements:	102	102
                     *159 Date commenced pension 
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                    sl.Append(CAdr.SpaceFill(6, 8, "159"));
                    sl.Append(CAdr.SpaceFill(9, 19, " "));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * DTM Date - Pension From Date - 42  IR8A      *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	DTM
                     *000006-000008	M	an..3	Composition of data elements:	160	160
                     *000009-000016	M	an..8	Composition of data elements:	CCYYMMDD or MM/DD/CCYY
                     *000017-000019	M	an..3	Composition of data elements:	102	102

                     *	160: date commenced death gratuity
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                    sl.Append(CAdr.SpaceFill(6, 8, "160"));
                    sl.Append(CAdr.SpaceFill(9, 19, " "));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * DTM Date - Ceased Employment  Field                 *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	DTM
                     *000006-000008	M	an..3	Composition of data elements:	161	161
                     *000009-000016	M	an..8	Composition of data elements:	CCYYMMDD or MM/DD/CCYY
                     *000017-000019	M	an..3	Composition of data elements:	102
                     *161 Date commenced travel IR2A43
                     */
                    if (Convert.ToDouble(incomeDr[0]["BONUS"]) == 0)
                    {
                        sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                        sl.Append(CAdr.SpaceFill(6, 8, "161"));
                        sl.Append(CAdr.SpaceFill(9, 16, " "));
                        sl.Append(CAdr.SpaceFill(17, 19, "102"));
                        sl.Append("\r\n");
                    }
                    else
                    {
                        sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                        sl.Append(CAdr.SpaceFill(6, 8, "161"));
                        // item.sYear must parse as a short; a non-numeric year throws here.
                        sl.Append(CAdr.SpaceFill(9, 16, CAdr.GetDateTimeString(Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-12-31").ToShortDateString())));
                        sl.Append(CAdr.SpaceFill(17, 19, "102"));
                        sl.Append("\r\n");
                    }
                    /*
                    *******************************************************
                    *                                                     *
                    * DTM Date - Pension From Date - 42  IR8A      *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	DTM
                     *000006-000008	M	an..3	Composition of data elements:	162	162
                     *000009-000016	M	an..8	Composition of data elements:	CCYYMMDD or MM/DD/CCYY
                     *000017-000019	M	an..3	Composition of data elements:	102	102
                     *	date of travel IR2A43
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                    sl.Append(CAdr.SpaceFill(6, 8, "162"));
                    sl.Append(CAdr.SpaceFill(9, 16, " "));
                    sl.Append(CAdr.SpaceFill(17, 19, "102"));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * DTM Date - Pension From Date - 42  IR8A      *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	DTM
                     *000006-000008	M	an..3	Composition of data elements:	163	163 - BLANK
                     *000009-000016	M	an..8	Composition of data elements:	CCYYMMDD or MM/DD/CCYY
                     *000017-000019	M	an..3	Composition of data elements:	102	102
                     *	47 Date travel comm 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                    sl.Append(CAdr.SpaceFill(6, 8, "163"));
                    sl.Append(CAdr.SpaceFill(9, 16, ""));
                    sl.Append(CAdr.SpaceFill(17, 19, "102"));
                    sl.Append("\r\n");

	
                    /*
                    *******************************************************
                    *                                                     *
                    * DTM Date - Pension From Date - 42  IR8A      *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	DTM
                     *000006-000008	M	an..3	Composition of data elements:	164	164
                     *000009-000016	M	an..8	Composition of data elements:	CCYYMMDD or MM/DD/CCYY
                     *000017-000019	M	an..3	Composition of data elements:	102	102

                         *date of travel IR2A43
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "DTM"));
                    sl.Append(CAdr.SpaceFill(6, 8, "164"));
                    sl.Append(CAdr.SpaceFill(9, 16, " "));
                    sl.Append(CAdr.SpaceFill(17, 19, "102"));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * FTX Reference 1 - Text Reference 21 Field           *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	FTX
                     *000006-000008	M	an..3	Composition of data elements:	AEV	AEV Principal Freetext Reference
                     *000009-000034	M	an..26	Composition of data elements:	Leave blank
                     *000035-000094	M	an..60	Composition of data elements:	Leave blank	
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "FTX"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AEV"));
                    sl.Append(CAdr.SpaceFill(9, 34, " "));
                    sl.Append(CAdr.SpaceFill(35, 94, ""));
                    sl.Append("\r\n");

                    /*
                    *******************************************************
                    *                                                     *
                    * FTX Reference 2 - Address Reference  Field          *
                    *                                                     *
                    *******************************************************
                     *000001-000005	M	an..5	Composition of data elements:	FTX
                     *000006-000008	M	an..3	Composition of data elements:	AEW	AEW Reference Number	                                                 
                     *000009-000034	M	an..26	Composition of data elements:	Leave blank
                     *000035-000094	M	an..60	Composition of data elements:	Leave blank	
                 
                     */
                    sl.Append(CAdr.SpaceFill(1, 5, "FTX"));
                    sl.Append(CAdr.SpaceFill(6, 8, "AEW"));
                    sl.Append(CAdr.SpaceFill(9, 34, " "));
                    sl.Append(CAdr.SpaceFill(35, 94, " "));
                    sl.Append("\r\n");

                    // Both totals add the per-employee rounded bonus, so they sum rounded values
                    // rather than rounding the sum, e.g. 100.4 and 200.4 give 100 + 200 = 300, not
                    // 301; MOA 353 and MOA 355 always carry the same total.
                    decNetTotal += CommonAdapter.RoundNumber(netIncome,0);
                    decAmouTotal += CommonAdapter.RoundNumber(Convert.ToDecimal(incomeDr[0]["BONUS"]), 0);
                    recordCount++;
                }

            }

            /*
            *******************************************************
            *                                                     *
            * RFF Reference Field - Company's IR8A Form Count*
            *                                                     *
            *******************************************************
             *000001-000005	M	an..5	Composition of data elements:	RFF
             *000006-000008	M	an..3	Composition of data elements:	AWJ
             *000009-000011	M	an..3	Composition of data elements:	2
         
             */
            sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
            sl.Append(CAdr.SpaceFill(6, 8, "AWJ"));
            // The trailer RFF AWJ value is fixed at 2, matching the header RFF AWJ value of 0 and
            // the detail value of 1.
            sl.Append(CAdr.SpaceFill(9, 14, "2"));
            sl.Append("\r\n");

            /*
            *******************************************************
            *                                                     *
            * RFF Reference Field - Total Records *
            *                                                     *
            *******************************************************
             *000001-000005	M	an..5	Composition of data elements:	RFF
             *000006-000008	M	an..3	Composition of data elements:	AWY
             *000009-000011	M	an..3	Composition of data elements:	Code Field 18
         
             */
            sl.Append(CAdr.SpaceFill(1, 5, "RFF"));
            sl.Append(CAdr.SpaceFill(6, 8, "AWY"));
            // The record count is the number of employees written above.
            sl.Append(CAdr.SpaceFill(9, 14, recordCount.ToString()));
            sl.Append("\r\n");


            /*
			#########################################
			#											#
			#	MOA Monetary Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	353
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "353"));
            // Convert.ToInt64 needs the total to fit a long; the totals are already whole numbers,
            // so no fraction is lost here.
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(decNetTotal).ToString(), false));
            sl.Append("\r\n");

            /*
			#########################################
			#											#
			#	MOA Monetary Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	354
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "354"));
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sl.Append("\r\n");

            /*
			#########################################
			#											#
			#	MOA Monetary (36) Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	355
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "355"));
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(decAmouTotal).ToString(), false));
            sl.Append("\r\n");

            /*
			#########################################
			#											#
			#	MOA Monetary (37) Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	356
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "356"));
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sl.Append("\r\n");

            /*
			#########################################
			#											#
			#	MOA Monetary Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	357
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "357"));
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sl.Append("\r\n");

            /*
			#########################################
			#											#
			#	MOA Monetary Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	358
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "358"));
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sl.Append("\r\n");

            /*
			#########################################
			#											#
			#	MOA Monetary Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	359
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "359"));
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sl.Append("\r\n");

            /*
			#########################################
			#											#
			#	MOA Monetary Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	360
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "360"));
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sl.Append("\r\n");

            /*
			#########################################
			#											#
			#	MOA Monetary Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	361
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "361"));
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sl.Append("\r\n");

            /*
			#########################################
			#											#
			#	MOA Monetary Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	362
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "362"));
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sl.Append("\r\n");

            /*
			#########################################
			#											#
			#	MOA Monetary Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	363
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "363"));
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sl.Append("\r\n");

            /*
			#########################################
			#											#
			#	MOA Monetary Amount		#
			#											#
			#########################################

			000001-000005	M	an..5	Composition of data elements:	MOA
			000006-000008	M	an..3	Composition of data elements:	364
			000009-000011	M	an..3	Composition of data elements:	a..12
			*/
            sl.Append(CAdr.SpaceFill(1, 5, "MOA"));
            sl.Append(CAdr.SpaceFill(6, 8, "364"));
            sl.Append(CAdr.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sl.Append("\r\n");


            /*
        #########################################
        #											#
        #	RES Segment Trailer		                #
        #											#
        #########################################

        *000001-000005	M	an..5	Composition of data elements:	RES
        *000006-000007	M	an..2	Composition of data elements:	ZZ
        */
            sl.Append(CAdr.SpaceFill(1, 5, "RES"));
            sl.Append(CAdr.SpaceFill(6, 7, "ZZ"));

            sl.Append("\r\n");

            // The file is queued only when at least one employee remains after zero-bonus removal;
            // otherwise the built text is discarded and no file is added.
            if (dtMainSupp != null && dtMainSupp.Rows.Count > 0)
            {
                sbList.Add(sl);
                // sbList and fileNameLsit are filled in step, so the file content and its name
                // keep the same index.
                fileNameLsit.Add(txtIR8ASupplement.Text);
            }
            else
            {
                sl.Clear();
            }
            // The session total is the count after removal and is set even when no file was
            // queued, in which case it is 0.
            Session["total_8asupp"] = dtMainSupp.Rows.Count.ToString();

            return true;
        }




    }
}
