/*
 * Builds the supplementary IR8A submission text for the page's tax year and queues it for output,
 * or returns false after logging validation errors. The employer header rows are loaded and
 * checked first. Then item.ISSUPP is set and the main and supplementary detail data are loaded
 * through IRAS_eSubmission; employee rows are read from the dtDetail_4_41 table of
 * DbConn.dbDataSet. All employee rows are validated before any record text is built. The output is
 * a 1200-column header record, one detail record per qualifying employee with a bonus, and a
 * trailer carrying the record count and totals, each assembled from SpaceFill and ZeroFill calls
 * over consecutive column ranges. When employee rows exist, the text and the txtIR8ASupplement
 * file name are appended to the page's sbList and fileNameLsit, and counts go into Session.
 */
using System;
using System.Data;
using System.Text;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using IR8ATrailer = Lorrerex.eSolution.ePayroll.Adapters.IR8ATrailer;
using eIR8AItem = Lorrerex.eSolution.ePayroll.Adapters.eIR8AItem;
using eIncomeTaxItem = Lorrerex.eSolution.ePayroll.Adapters.eIncomeTaxItem;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
	public partial class eSubmissionIncomeTax : EPayrollBasePage
	{
		/// <summary>
		/// Returns false when a retrieval call fails, when header or employee validation logs an
		/// error, or when a bonus declaration date falls outside the basis year. It returns true
		/// both when records were queued and when dtEMS had no rows, so the result alone does not
		/// tell those two cases apart. itemIR8 is passed to every retrieval call and supplies
		/// IS_CONV_NEGATIVE.
		/// </summary>
		private bool GetIR8ASupplement2015(IR8ParamItem itemIR8)
		{
			// A fresh DataSet is assigned here, so the dtDetail_4_41 table read below can only
			// come from the retrieval calls made in this method.
			DbConn.dbDataSet = new DataSet();
			IRAS_eSubmission objSubmit = new IRAS_eSubmission();
			eIncomeTaxItem itemTax = new eIncomeTaxItem();
			IR8ATrailer itemIR8ATrailer = new IR8ATrailer();
			DataTable dtHeader = new DataTable();
			DataTable dtIR8ASupp = new DataTable();
			DataTable dtIR8A = new DataTable();
			DataTable dtEmps = new DataTable();
			DataTable dtEMS = new DataTable();
			eIR8AItem item8A = new eIR8AItem();
			DataRow[] results = null;
			decimal contributionEmployee = 0;
			// Starts as "C" but is set again for every employee row in both loops, from that row's
			// postal code in item 6J.
			string m_strAddType = "C";
			bool m_bFlgError = false;
			int iEmpCount = 0;
			// Passed to every amount written through ZeroFill except the employee count in the
			// trailer, which always passes false.
			bool bIsConvNegativeToZero = itemIR8.IS_CONV_NEGATIVE;
			// validate header
			bResult = objSubmit.GeteSubmissionHeader(ref DbConn, true, itemIR8, ref dtHeader);
			// On a failed header load the database error is shown on the page and the connection
			// is closed before returning false.
			if (!bResult)
			{
				MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
				CloseDB();
				return false;
			}
			// Each header row is checked in full and errors are only flagged, so all header
			// problems are logged together before the single return below.
			foreach (DataRow dr in dtHeader.Rows)
			{
				// Source
				if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4" && dr["COMPANY_TYPE"].ToString().Trim() != "5" && dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
				{
					ErrorLog(ErrorModule.IR8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
					m_bFlgError = true;
				}
				// Year
				if (Convert.ToInt16(dr["YEAR"]) > (DateTime.Now.Year + 1))
				{
					ErrorLog(ErrorModule.IR8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
					m_bFlgError = true;
				}
				// Identifications Type
				if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" && dr["PAYER_ID"].ToString().Trim() == "")
				{
					ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "5");
					m_bFlgError = true;
				}
				// Name of Authorised
				if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
				{
					ErrorLog(ErrorModule.IR8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
					m_bFlgError = true;
				}
				// Employer Name
				if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
				{
					ErrorLog(ErrorModule.IR8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
					m_bFlgError = true;
				}
			}
			if (m_bFlgError)
			{
				return false;
			}
			// ISSUPP is set on the page's item before the two retrieval calls below, and both of
			// them receive that item.
			item.ISSUPP = true;
			// Get Main Detail Record
			bResult = objSubmit.GeteSubmissionIR8AMain(ref DbConn, item, itemIR8, itemTax);
			if (!bResult)
			{
				MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
				CloseDB();
				return false;
			}
			bResult = objSubmit.GeteSubmissionIR8ASupp(ref DbConn, item, itemIR8, itemTax, ref dtIR8ASupp);
			if (!bResult)
			{
				MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
				CloseDB();
				return false;
			}
			// Employee rows come from the dataset table filled by the calls above. The
			// supplementary bonus figures in dtIR8ASupp are looked up per employee only in the
			// output loop.
			dtEMS = DbConn.dbDataSet.Tables["dtDetail_4_41"];
			foreach (DataRow dr in dtEMS.Rows)
			{
				//Validate Active Employees
				if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString().Trim()))
				{
					if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
					{
						continue;
					}
				}
				// Validate eFG ID
				if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "")
				{
					ErrorLog(ErrorModule.IR8ASUPP, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", dr["EMP_NO"].ToString(), "2,3");
					m_bFlgError = true;
				}
				// Validate NRIC
				if (dr["NEW_IC"].ToString().Trim() == "")
				{
					if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "" && !objSubmit.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim()))
					{
						ErrorLog(ErrorModule.IR8ASUPP, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
						m_bFlgError = true;
					}
				}
				else
				{
					if (!objSubmit.ValidateNRIC(dr["NEW_IC"].ToString().Trim()))
					{
						ErrorLog(ErrorModule.IR8ASUPP, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
						m_bFlgError = true;
					}
				}
				if (dr["4"].ToString().Trim() == "")
				{
					ErrorLog(ErrorModule.IR8ASUPP, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
					m_bFlgError = true;
				}
				// Validate Nationality Code
				if (dr["NATIONAL_CODE"].ToString().Trim() == "")
				{
					ErrorLog(ErrorModule.IR8ASUPP, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
					m_bFlgError = true;
				}
				// Validate Address Type
				if (dr["6J"].ToString().Trim() == string.Empty)
				{
					m_strAddType = "F";
				}
				else if (dr["6J"].ToString().Trim() == "999999" || dr["6J"].ToString().Trim().Length == 5)
				{
					m_strAddType = "F";
				}
				else
				{
					m_strAddType = "C";
				}
				// Common Error Messages (1)
				if (dr["6G"].ToString().Trim() == "")
				{
					ErrorLog(ErrorModule.IR8ASUPP, "Address Line 1 cannot be blank.", dr["EMP_NO"].ToString(), "6G");
					m_bFlgError = true;
					if (dr["6H"].ToString().Trim() != "")
					{
						ErrorLog(ErrorModule.IR8ASUPP, "Address Line 2 cannot be non-blank when Address Line 1 is blank.", dr["EMP_NO"].ToString(), "6H");
						m_bFlgError = true;
					}
				}

				if (dr["6G"].ToString().Trim() == "" && dr["6H"].ToString() == "" && dr["6I"].ToString() != "")
				{

					ErrorLog(ErrorModule.IR8ASUPP, "Address Line 3 cannot be non-blank when Address Line 1 or Line 2 is blank.", dr["EMP_NO"].ToString(), "6I");
					m_bFlgError = true;
				}
				// For type C the trimmed postal code must have six characters and must not be
				// "000000". A code such as "12345 " trims to five characters and has already made
				// the type F above.
				if (m_strAddType == "C")
				{
					if (dr["6J"].ToString() == "")
					{
						ErrorLog(ErrorModule.IR8ASUPP, "Postal Code cannot be blank if addresses type = C.", dr["EMP_NO"].ToString(), "6J");
						m_bFlgError = true;
					}
					else
					{
						if (dr["6J"].ToString().Trim().Length != 6)
						{
							ErrorLog(ErrorModule.IR8ASUPP, "Postal code cannot be blank when address type = C.", dr["EMP_NO"].ToString(), "6J");
							m_bFlgError = true;
						}

						if (dr["6J"].ToString().Trim() == "000000" || dr["6J"].ToString().Trim() == "999999")
						{
							ErrorLog(ErrorModule.IR8ASUPP, "Postal code cannot be '000000' or '999999'", dr["EMP_NO"].ToString(), "6J");
							m_bFlgError = true;
						}
					}
				}

				// Items 7, 8 and 9 are only tested for being blank. Their values are written
				// unchanged into columns 251 to 262 later.
				if (dr["7"].ToString().Trim() == "")
				{
					ErrorLog(ErrorModule.IR8ASUPP, "National code cannot be blank. Please see the complete list from IRAS website.", dr["EMP_NO"].ToString().Trim()+"-"+ dr["NATIONAL_CODE"].ToString().Trim(), "7");
					m_bFlgError = true;
				}

				if (dr["8"].ToString().Trim() == "")
				{
					ErrorLog(ErrorModule.IR8ASUPP, "Gender must be 'F' or 'M'.", dr["EMP_NO"].ToString(), "8");
					m_bFlgError = true;
				}

				if (dr["9"].ToString().Trim() == "")
				{
					ErrorLog(ErrorModule.IR8ASUPP, "Date of Birth cannot be blank.", dr["EMP_NO"].ToString(), "9");
					m_bFlgError = true;
				}

				// From and to dates are required. They are compared only when both are present,
				// and equal dates pass.
				if (string.IsNullOrEmpty(dr["11A"].ToString().Trim()))
				{
					ErrorLog(ErrorModule.IR8ASUPP, "From date must not be blank.", dr["EMP_NO"].ToString(), "11A");
					m_bFlgError = true;

				}
				if (string.IsNullOrEmpty(dr["11B"].ToString().Trim()))
				{
					ErrorLog(ErrorModule.IR8ASUPP, "To date must not be blank.", dr["EMP_NO"].ToString(), "11B");
					m_bFlgError = true;
				}
				if (!string.IsNullOrEmpty(dr["11A"].ToString().Trim()) && !string.IsNullOrEmpty(dr["11B"].ToString().Trim()))
				{
					if (Convert.ToDateTime(dr["11A"]) > Convert.ToDateTime(dr["11B"]))
					{
						ErrorLog(ErrorModule.IR8ASUPP, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "11B");
						m_bFlgError = true;
					}
				}
				// When the exemption indicator in item 30 is set, an item 20 that parses to zero
				// is an error. A blank item 20 is not parsed and does not log an error here.
				if (dr["30"].ToString().Trim() != string.Empty)
				{
					if (!string.IsNullOrEmpty(dr["20"].ToString()))
					{
						if (Convert.ToDouble(dr["20"].ToString()) == 0)
						{
							ErrorLog(ErrorModule.IR8ASUPP, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "20");
							m_bFlgError = true;
						}
					}

				}

				if ((dr["25"].ToString().Trim() == "P") && ((dr["21"].ToString() == "")))
				{
					ErrorLog(ErrorModule.IR8ASUPP, "Amount of employment income for which tax is borne by employer must not be blank or zero if item(25) is 'P'.", dr["EMP_NO"].ToString(), "21");
					m_bFlgError = true;
				}
				if ((dr["25"].ToString().Trim() == "F") || (dr["25"].ToString().Trim() == "H"))
				{
					if (!string.IsNullOrEmpty(dr["21"].ToString()))
					{
						if (Convert.ToDouble(dr["21"]) != 0)
						{
							ErrorLog(ErrorModule.IR8ASUPP, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or H'.", dr["EMP_NO"].ToString(), "21");
							m_bFlgError = true;
						}
					}
				}
				if ((dr["25"].ToString().Trim() == "H") && (dr["22"].ToString().Trim() == ""))
				{
					ErrorLog(ErrorModule.IR8ASUPP, "Fixed Amount of income tax liability for which tax borne by employee must not be blank or zero if item(25) is 'H'.", dr["EMP_NO"].ToString(), "22");
					m_bFlgError = true;
				}
				if ((dr["25"].ToString().Trim() == "F") || (dr["25"].ToString().Trim() == "P"))
				{
					if (!string.IsNullOrEmpty(dr["22"].ToString().Trim()))
					{
						if (Convert.ToDouble(dr["22"]) != 0)
						{
							ErrorLog(ErrorModule.IR8ASUPP, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or P'.", dr["EMP_NO"].ToString(), "22");
							m_bFlgError = true;
						}
					}
				}
			}
			// Any flagged employee error stops the method here, before the header record is built.
			if (m_bFlgError)
			{
				return false;
			}
			// The header record fills columns 1 to 1200 in consecutive ranges. It holds record
			// type 0, the source, the basis year, the fixed "08", the ID type and number, contact
			// details, the batch indicator from ddlBatchIndi, today's date and the "IR8A" tag.
			StringBuilder sb = new StringBuilder();
			foreach (DataRow dr in dtHeader.Rows)
			{
				sb.Append(objSubmit.SpaceFill(1, 1, "0"));
				sb.Append(objSubmit.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
				// The basis year is one less than YEAR; a YEAR of Y writes Y-1 in columns 3 to 6.
				sb.Append(objSubmit.SpaceFill(3, 6, (Convert.ToInt16(dr["YEAR"]) - 1).ToString().Trim()));
				sb.Append(objSubmit.SpaceFill(7, 8, "08"));
				sb.Append(objSubmit.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
				sb.Append(objSubmit.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
				sb.Append(objSubmit.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
				sb.Append(objSubmit.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
				sb.Append(objSubmit.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
				sb.Append(objSubmit.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
				sb.Append(objSubmit.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
				sb.Append(objSubmit.SpaceFill(222, 222, ddlBatchIndi.SelectedValue));
				sb.Append(objSubmit.SpaceFill(223, 230, objSubmit.GetDateTimeString(DateTime.Now.ToShortDateString())));
				sb.Append(objSubmit.SpaceFill(231, 260, ""));
				sb.Append(objSubmit.SpaceFill(261, 270, "IR8A"));
				sb.Append(objSubmit.SpaceFill(271, 1200, ""));
				sb.Append("\r\n");
			}
			// Heading lines for the zero-salary listing kept in the page's sbZeroEmp. Its totals
			// line is added at the end only when iZeroCount is above zero.
			sbZeroEmp.Append(objSubmit.SpaceFill(0, 10, "SRNO"));
			sbZeroEmp.Append(objSubmit.SpaceFill(15, 30, "EMP NO"));
			sbZeroEmp.Append(objSubmit.SpaceFill(35, 100, "EMP NAME"));
			sbZeroEmp.Append("\r\n");
			sbZeroEmp.Append("----------------------------------------------------------------------");
			sbZeroEmp.Append("\r\n");
			//Batch 8ASupp
			//NAME				T	M	W		DESCRIPTION
			//Record Type		A	R	MORE	1 is for the first Supplementary record for each released employee
			//ID				A	R	13		FIN preceding with type of ID (one character)
			//Employee Name		A	R	40		Must be Capital letteres and must not begin with a space
			//Address Type		A	O	1		C = office or home address, F = External (Foreign Address)
			//Address Line 1	A	1	30		Part of Block/House/Office no.
			//Address Line 2	A	1	30		Part of Street Name/Level/No.
			//Address Line 3	A	1	30		Part of Building Status Code (6I) info
			//Postal Code		A	C	6		C Mandatory If addreess contains valid postal code.
			//Building Status	A	C	3		C Mandatory if Postal code = '999999' or blank.
			//National Code		A	R	3
			//Gender			A	R	1		M or F
			//Date of Birth		A	R	8		YYYYMMDD
			//Start Date		A	R	8		Minimum 20020101
			//End Date			A	R	8		YYYYMMDD

			foreach (DataRow dr in dtEMS.Rows)
			{
				//Validate Active Employees
				if (!string.IsNullOrEmpty(dr["HIRED_DATE"].ToString().Trim()))
				{
					// Same hire-year skip as in the validation loop, so no detail record is
					// written for an employee hired in item.sYear.
					if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
					{
						continue;
					}
				}
				// Single quotes in EMP_NO are doubled for the Select filter, so O'N becomes
				// 'O''N'. Only the first match is used if EMP_NO repeats.
				results = dtIR8ASupp.Select("EMP_NO='" + dr["EMP_NO"].ToString().Replace("'", "''") + "'");
				// A detail record is written only when a supplementary row exists and its BONUS is
				// non-null and nonzero. Other employees add nothing to the output or the trailer.
				if (results.Length == 0 || results[0]["BONUS"] == DBNull.Value)
				{
					continue;
				}

				if (results[0]["BONUS"] != null)
				{
					if (Convert.ToDecimal(results[0]["BONUS"]) == decimal.Zero)
					{
						continue;
					}
					// A non-empty item 49 must fall in the basis year, one before item.sYear.
					// Unlike the checks above, this error returns false at once, and the partly
					// built sb is dropped.
					if (!string.IsNullOrEmpty(dr["49"].ToString()))
					{
						if (Convert.ToDateTime(dr["49"]).Year != Convert.ToInt16(item.sYear) - 1)
						{
							ErrorLog(ErrorModule.IR8ASUPP, "Bonus Decalration Date from IRAS Setting must be given as YYYYMMDD which falls within basis year.", dr["EMP_NO"].ToString(), "S/N 49");
							return false;

						}
					}
				}

				// iEmpCount counts only the detail records actually written, and it becomes the
				// trailer's record count. The amount fields on item8A are reset for each employee
				// because one item8A is reused across the loop.
				iEmpCount++;
				contributionEmployee = 0;
				item8A.s19Other = decimal.Zero;
				item8A.s14Cpfee = decimal.Zero;
				item8A.s42ExcessVol = decimal.Zero;
				item8A.s19Other = decimal.Zero;

				// s10Amount is the bonus rounded by RoundNumber with 0 as its second argument. It
				// feeds columns 263 to 271 and the trailer's payment total.
				item8A.s10Amount = CommonAdapter.RoundNumber(Convert.ToDecimal(results[0]["BONUS"]), 0);

				// Recomputed with the same rule as the validation loop, so the type written in
				// column 95 matches the checks already passed.
				if (dr["6J"].ToString().Trim() == string.Empty)
				{
					m_strAddType = "F";
				}
				else if (dr["6J"].ToString().Trim() == "999999" || dr["6J"].ToString().Trim().Length == 5)
				{
					m_strAddType = "F";
				}
				else
				{
					m_strAddType = "C";
				}

				// Each detail record starts with type "1" and also fills columns 1 to 1200 in
				// consecutive ranges, ending with Environment.NewLine.
				sb.Append(objSubmit.SpaceFill(1, 1, "1"));
				// An NRIC row writes the ID type from GetIDType. Otherwise type "4" is written
				// with the work permit number in columns 3 to 14.
				if (dr["NEW_IC"].ToString().Trim() != string.Empty)
				{
					sb.Append(objSubmit.SpaceFill(2, 2, objSubmit.GetIDType(dr["NEW_IC"].ToString().Trim())));
					sb.Append(objSubmit.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
				}
				else
				{
					sb.Append(objSubmit.SpaceFill(2, 2, "4"));
					sb.Append(objSubmit.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));
				}

				sb.Append(objSubmit.SpaceFill(15, 54, dr["4"].ToString().Trim()));
				sb.Append(objSubmit.SpaceFill(55, 94, " "));
				sb.Append(objSubmit.SpaceFill(95, 95, m_strAddType));
				sb.Append(objSubmit.SpaceFill(96, 105, "")); // RESERVED FOR FUTURE - BLOCK/HOUSE NO CHANGES
				sb.Append(objSubmit.SpaceFill(106, 137, "")); // RESERVED FOR FUTURE - STREET NAME CHANGES
				sb.Append(objSubmit.SpaceFill(138, 140, "")); // RESERVED FOR FUTURE - BLDG CODE CHANGES
				sb.Append(objSubmit.SpaceFill(141, 145, "")); // RESERVED FOR FUTURE - FLOOR NO
				sb.Append(objSubmit.SpaceFill(146, 151, "")); // RESERVED FOR FUTURE - UNIT NO

				// WordWrap output is split on '$' into lines of at most 30 characters. Two or
				// more pieces fill the address slots in order, up to three; a single piece is
				// written alone.
				string[] strTemp = IRAS_eSubmission.WordWrap(dr["6G"].ToString().Trim() + " " + dr["6H"].ToString().Trim() + " " + dr["6I"].ToString().Trim(), 30).Split("$".ToCharArray());

				if (strTemp.Length >= 3)
				{
					sb.Append(objSubmit.SpaceFill(152, 181, strTemp[0].ToString()));
					sb.Append(objSubmit.SpaceFill(182, 211, strTemp[1].ToString()));
					sb.Append(objSubmit.SpaceFill(212, 241, strTemp[2].ToString().Trim()));
				}
				else if (strTemp.Length == 2)
				{
					sb.Append(objSubmit.SpaceFill(152, 181, strTemp[0].ToString()));
					sb.Append(objSubmit.SpaceFill(182, 211, strTemp[1].ToString()));
					sb.Append(objSubmit.SpaceFill(212, 241, " "));
				}
				else
				{
					sb.Append(objSubmit.SpaceFill(152, 181, strTemp[0].ToString()));
					sb.Append(objSubmit.SpaceFill(182, 211, " "));
					sb.Append(objSubmit.SpaceFill(212, 241, " "));
				}

				// Type F writes a blank postal code and "304" in columns 248 to 250. Type C writes
				// the trimmed postal code and leaves those three columns blank.
				if (m_strAddType == "F")
				{
					sb.Append(objSubmit.SpaceFill(242, 247, " "));
					sb.Append(objSubmit.SpaceFill(248, 250, "304"));
				}

				if (m_strAddType == "C")
				{
					sb.Append(objSubmit.SpaceFill(242, 247, dr["6J"].ToString().Trim()));
					sb.Append(objSubmit.SpaceFill(248, 250, " "));
				}

				sb.Append(objSubmit.SpaceFill(251, 253, dr["7"].ToString()));
				sb.Append(objSubmit.SpaceFill(254, 254, dr["8"].ToString()));
				sb.Append(objSubmit.SpaceFill(255, 262, objSubmit.GetDateTimeString(dr["9"].ToString().Trim())));
				// The rounded bonus is converted with ToInt before zero filling. Negative amounts
				// are handled according to bIsConvNegativeToZero.
				sb.Append(objSubmit.ZeroFill(263, 271, item8A.s10Amount.ToInt().ToString(), true, bIsConvNegativeToZero));
				sb.Append(objSubmit.SpaceFill(272, 279, objSubmit.GetDateTimeString(dr["11A"].ToString().Trim())));
				sb.Append(objSubmit.SpaceFill(280, 287, objSubmit.GetDateTimeString(dr["11B"].ToString().Trim())));
				// Of the amount fields in columns 288 to 381, only columns 319 to 327 carry the
				// bonus. The rest are given constant zeros or the s14Cpfee and s19Other values
				// reset to zero above.
				sb.Append(objSubmit.ZeroFill(288, 292, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 1).ToString().Trim(), true, bIsConvNegativeToZero));
				sb.Append(objSubmit.ZeroFill(293, 297, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 1).ToString().Trim(), true, bIsConvNegativeToZero));
				sb.Append(objSubmit.ZeroFill(298, 304, CommonAdapter.RoundNumber(Convert.ToDecimal(item8A.s14Cpfee), 0).ToString().Trim(), true, bIsConvNegativeToZero));
				sb.Append(objSubmit.ZeroFill(305, 309, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), true, bIsConvNegativeToZero));
				sb.Append(objSubmit.ZeroFill(310, 318, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), true, bIsConvNegativeToZero));
				sb.Append(objSubmit.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(results[0]["BONUS"]), 0).ToString().Trim(), true, bIsConvNegativeToZero));
				sb.Append(objSubmit.ZeroFill(328, 336, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), true, bIsConvNegativeToZero));
				sb.Append(objSubmit.ZeroFill(337, 345, CommonAdapter.RoundNumber(Convert.ToDecimal(item8A.s19Other), 0).ToString().ToString(), true, bIsConvNegativeToZero));
				sb.Append(objSubmit.ZeroFill(346, 354, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), true, bIsConvNegativeToZero)); // Pension DETAILS
				sb.Append(objSubmit.ZeroFill(355, 363, "0", true, bIsConvNegativeToZero)); // Pension DETAILS
				sb.Append(objSubmit.ZeroFill(364, 372, "0", true, bIsConvNegativeToZero)); // Pension DETAILS
				sb.Append(objSubmit.ZeroFill(373, 381, "0", true, bIsConvNegativeToZero)); // Pension DETAILS
				sb.Append(objSubmit.SpaceFill(382, 382, "N"));
				sb.Append(objSubmit.SpaceFill(383, 383, dr["24"].ToString().Trim()));
				// Item 25 is taken from the employee row when present; otherwise the value in
				// 25_PARA is written to column 384.
				if(!string.IsNullOrEmpty(dr["25"].ToString().Trim()))
				{
					sb.Append(objSubmit.SpaceFill(384, 384, dr["25"].ToString().Trim())); // Fund Routed Income  F=Fund , P=Part routed
				}
				else
				{
					sb.Append(objSubmit.SpaceFill(384, 384, dr["25_PARA"].ToString().Trim())); // Fund Routed Income  F=Fund , P=Part routed
				}
				sb.Append(objSubmit.SpaceFill(385, 385, "N"));
				sb.Append(objSubmit.SpaceFill(386, 386, "N"));
				sb.Append(objSubmit.SpaceFill(387, 387, dr["27A"].ToString().Trim()));
				sb.Append(objSubmit.SpaceFill(388, 395, " "));
				// The flag becomes "Y" only when a termination date exists, the hire date is
				// before 1969-01-01, and the termination year equals item.sYear. Every other case
				// writes "N".
				string isTerminated = "";
				if (dr["TERMINATION_DATE"].ToString() != string.Empty)
				{

					if (Convert.ToDateTime(dr["HIRED_DATE"].ToDateTime().ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01"))
					{
						//To bypass the LESSTHANMINIMUMDATE error in DB convert
						if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
						{
							isTerminated = "Y";
						}
						else
						{
							isTerminated = "N";
						}
					}
					else
					{
						isTerminated = "N";
					}
				}
				else
				{
					isTerminated = "N";
				}

				sb.Append(objSubmit.SpaceFill(396, 396, isTerminated));
				sb.Append(objSubmit.SpaceFill(397, 397, "N"));
				sb.Append(objSubmit.SpaceFill(398, 398, dr["30"].ToString().Trim()));

				sb.Append(objSubmit.SpaceFill(399, 399, ""));

				// Columns 400 to 548 are filled through the ZeroFill overload that takes the extra
				// 2 argument, here given zero, reset values, or a blank in columns 483 to 493.
				sb.Append(objSubmit.ZeroFill(400, 410, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), 2, true, bIsConvNegativeToZero));

				sb.Append(objSubmit.SpaceFill(411, 418, ""));

				sb.Append(objSubmit.SpaceFill(419, 426, ""));

				sb.Append(objSubmit.SpaceFill(427, 427, ""));
				
				sb.Append(objSubmit.ZeroFill(428, 438, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, bIsConvNegativeToZero));

				sb.Append(objSubmit.ZeroFill(439, 449, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, bIsConvNegativeToZero));
				
				sb.Append(objSubmit.ZeroFill(450, 460, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, bIsConvNegativeToZero));

				sb.Append(objSubmit.ZeroFill(461, 471, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, bIsConvNegativeToZero));
				
				contributionEmployee = 0;
				sb.Append(objSubmit.ZeroFill(472, 482, contributionEmployee.ToString(), 2, true, bIsConvNegativeToZero));
				
				sb.Append(objSubmit.ZeroFill(483, 493, " ", true, bIsConvNegativeToZero));
				
				sb.Append(objSubmit.ZeroFill(494, 504, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, bIsConvNegativeToZero));
				
				sb.Append(objSubmit.ZeroFill(505, 515, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, bIsConvNegativeToZero));
				
				sb.Append(objSubmit.ZeroFill(516, 526, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, bIsConvNegativeToZero));
				
				sb.Append(objSubmit.ZeroFill(527, 537, item8A.s42ExcessVol.ToString(), 2, true, bIsConvNegativeToZero));
				
				sb.Append(objSubmit.ZeroFill(538, 548, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, true, bIsConvNegativeToZero));
				

				sb.Append(objSubmit.SpaceFill(549, 559, ""));
				sb.Append(objSubmit.ZeroFill(560, 566, CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), true, bIsConvNegativeToZero));
				sb.Append(objSubmit.SpaceFill(567, 596, dr["46"].ToString()));
				// Columns 597 to 604 receive the hire date when the termination flag is "Y" or the
				// hire year equals item.sYear. Columns 605 to 612 receive the termination date
				// only when the flag is "Y".
				if (isTerminated == "Y")
				{
					sb.Append(objSubmit.SpaceFill(597, 604, objSubmit.GetDateTimeString(dr["HIRED_DATE"].ToString())));
				}
				else
				{
					if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
					{
						sb.Append(objSubmit.SpaceFill(597, 604, objSubmit.GetDateTimeString(dr["HIRED_DATE"].ToString())));
					}
					else
					{
						sb.Append(objSubmit.SpaceFill(597, 604, ""));
					}
				}
				if (isTerminated == "Y")
				{
					sb.Append(objSubmit.SpaceFill(605, 612, objSubmit.GetDateTimeString(dr["TERMINATION_DATE"].ToString())));
				}
				else
				{
					sb.Append(objSubmit.SpaceFill(605, 612, ""));

				}
				if (results[0]["BONUS"] == null)
				{
					results[0]["BONUS"] = 0;
				}
				// The bonus declaration date from item 49 goes into columns 613 to 620 only for a
				// nonzero bonus; otherwise the columns are blank.
				if (Convert.ToDouble(results[0]["BONUS"]) == 0)
				{
					sb.Append(objSubmit.SpaceFill(613, 620, " "));
				}
				else
				{
					sb.Append(objSubmit.SpaceFill(613, 620, objSubmit.GetDateTimeString(dr["49"].ToString())));
				}
				sb.Append(objSubmit.SpaceFill(621, 628, " "));
				sb.Append(objSubmit.SpaceFill(629, 688, dr["FUND_DESC"].ToString()));
				// The CPF fund name is written only when s14Cpfee is nonzero. Choice "0" in
				// ddlNameofCpf writes the fixed name, and any other choice writes the selected
				// item's text.
				if (item8A.s14Cpfee != decimal.Zero)
				{
					if (ddlNameofCpf.SelectedValue == "0")
					{
						sb.Append(objSubmit.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
					}
					else
					{
						sb.Append(objSubmit.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text));
					}
				}
				else
				{
					sb.Append(objSubmit.SpaceFill(689, 748, ""));
				}
				sb.Append(objSubmit.SpaceFill(749, 749, "4"));
				sb.Append(objSubmit.SpaceFill(750, 757, ""));
				sb.Append(objSubmit.SpaceFill(758, 1150, ""));
				sb.Append(objSubmit.SpaceFill(1151, 1200, ""));
				sb.Append(Environment.NewLine);
				// Trailer
				itemIR8ATrailer.dTotalAmtPayment += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(item8A.s10Amount), 0));
				itemIR8ATrailer.dTotalAmtSalary += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
				itemIR8ATrailer.dTotalAmtBonus += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(results[0]["BONUS"]), 0));
				itemIR8ATrailer.dTotalAmtDirectorFee += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
				itemIR8ATrailer.dTotalOther += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
				itemIR8ATrailer.dTotalAmtExemptIncome += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
				itemIR8ATrailer.dTotalAmtTaxER += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
				itemIR8ATrailer.dTotalIncomeTaxEE += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
				itemIR8ATrailer.dTotalAmtDonation += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 1));
				itemIR8ATrailer.dTotalAmtCPF += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
				itemIR8ATrailer.dTotalAmtInsurance += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0));
				itemIR8ATrailer.dTotalAmtMBF += Convert.ToDouble(CommonAdapter.RoundNumber(Convert.ToDecimal(0), 1));
			}

			// The trailer starts with type "2", then the record count and twelve totals of 12
			// columns each in columns 8 to 151, padded to 1200. No line break is appended after
			// it.
			sb.Append(objSubmit.SpaceFill(1, 1, "2"));
			sb.Append(objSubmit.ZeroFill(2, 7, iEmpCount.ToString(), true, false));
			sb.Append(objSubmit.ZeroFill(8, 19, Convert.ToInt64(itemIR8ATrailer.dTotalAmtPayment).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.ZeroFill(20, 31, Convert.ToInt64(itemIR8ATrailer.dTotalAmtSalary).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.ZeroFill(32, 43, Convert.ToInt64(itemIR8ATrailer.dTotalAmtBonus).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.ZeroFill(44, 55, Convert.ToInt64(itemIR8ATrailer.dTotalAmtDirectorFee).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.ZeroFill(56, 67, Convert.ToInt64(itemIR8ATrailer.dTotalOther).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.ZeroFill(68, 79, Convert.ToInt64(itemIR8ATrailer.dTotalAmtExemptIncome).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.ZeroFill(80, 91, Convert.ToInt64(itemIR8ATrailer.dTotalAmtTaxER).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.ZeroFill(92, 103, Convert.ToInt64(itemIR8ATrailer.dTotalIncomeTaxEE).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.ZeroFill(104, 115, Convert.ToInt64(itemIR8ATrailer.dTotalAmtDonation).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.ZeroFill(116, 127, Convert.ToInt64(itemIR8ATrailer.dTotalAmtCPF).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.ZeroFill(128, 139, Convert.ToInt64(itemIR8ATrailer.dTotalAmtInsurance).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.ZeroFill(140, 151, Convert.ToInt64(itemIR8ATrailer.dTotalAmtMBF).ToString(), true, bIsConvNegativeToZero));
			sb.Append(objSubmit.SpaceFill(152, 1200, ""));
			// Output is queued only when employee rows exist, even if no detail record passed the
			// bonus filter. In that case the text holds a header and a trailer with a count of
			// zero.
			if (dtEMS != null && dtEMS.Rows.Count > 0)
			{
				Session["total_8asupp"] = iEmpCount.ToString();
				sbList.Add(sb);
				fileNameLsit.Add(txtIR8ASupplement.Text);

				// iZeroCount is read but not changed here. A positive count closes the listing and
				// stores it in Session; otherwise the session entry is cleared to null.
				if (iZeroCount > 0)
				{
					sbZeroEmp.Append("----------------------------------------------------------------------");
					sbZeroEmp.Append("\r\n");
					sbZeroEmp.Append("Total Zero Salary Employee Count: " + iZeroCount);
					Session["session_zeropayemp"] = sbZeroEmp;
				}
				else
				{
					Session["session_zeropayemp"] = null;
				}

				return true;
			}
			else
			{
				// With no employee rows the built text is discarded and nothing is queued, yet the
				// method still returns true.
				sb.Clear();
			}
			return true;
		}
	}
}
