/*
 * Turns one employee pay line into general-ledger rows and adds them to the report table dt.
 * NormalInsert and CustomNormalInsert build a single row for an unsplit line, while SplitInsert
 * and CustomSplitInsert build one row per cost-centre row in dtTemp4 and divide Amount1 by its
 * D_PERCENT. Each path first copies cost-centre, department or mapcode values onto glObj and then
 * calls PrepareData, so those glObj fields are mutated state that must be set before each
 * PrepareData call. After that the paths run InsertCostCentre, client-specific adjustments keyed
 * on glObj.CODE, and then either append to dt or merge through SumAndInsert. The Custom variants
 * can also split each row across companies through SplitbyFreeFieldCompany and
 * CustomFreeFieldInsert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Lorrerex.DbUtil;
using System.Data.OleDb;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Report;
using Newtonsoft.Json;
using Renci.SshNet;
using Amazon.S3.Transfer;
using Amazon.S3;
using Amazon.S3.Model;
using System.Security.Cryptography;

namespace Lorrerex.eSolution.ePayroll.BAL
{
	public partial class GLBAL : BaseBAL, EpayrollServiceLibrary.IGLBAL
	{
		#region global processing method

		/// <summary>
		/// Builds the GL row for a pay line that is not split across cost centres, using only the
		/// first row of dtTemp4 when it has any rows. BONU and IsSwap are passed by ref to
		/// PrepareData, so changes made there reach the caller.
		/// </summary>
		private void NormalInsert(ref int BONU, ref bool IsSwap, BO.GL glObj, BO.ReportUtility reportUtil, BO.Period period, BO.Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, BO.AccessToken accesstoken, DbConnect DbConn)
		{
			// Holds the rows that go to the output loop at the end. The BS and STAD paths pass
			// this list by ref to other methods, which decide what goes into it.
			List<DataRow> _dr = new List<DataRow>();
			// Starts as true, so every client code except APE always goes on to build a row.
			bool isHeaderSet = true;
			// This is local and still empty when the APE branch reads it, so RenderCategory is
			// always called in this method.
			string lastCategory = string.Empty;
			DataTable Header_dt = null;
			DataRow Header_dr = null;

			// For TLM, the division, cost centre and description come from the first cost-centre
			// row. Any further rows are ignored in this unsplit path.
			if (glObj.CODE == "TLM")
			{
				if (dtTemp4.Rows.Count > 0)
				{
					glObj.DIVISION_CODE = dtTemp4.Rows[0]["DIVISION"].ToString().Trim();
					glObj.Cost_Centre = dtTemp4.Rows[0]["COST_CENTRE"].ToString().Trim();
					glObj.Cost_Centre_Desc = dtTemp4.Rows[0]["DESC"].ToString().Trim();
				}
			}
			// RSS takes the department instead of the division, with the same cost-centre fields.
			if (glObj.CODE == "RSS")
			{
				if (dtTemp4.Rows.Count > 0)
				{
					glObj.Department = dtTemp4.Rows[0]["DEPARTMENT"].ToString().Trim();
					glObj.Cost_Centre = dtTemp4.Rows[0]["COST_CENTRE"].ToString().Trim();
					glObj.Cost_Centre_Desc = dtTemp4.Rows[0]["DESC"].ToString().Trim();
				}
			}
			// These four codes also carry a custom mapcode from the cost-centre row.
			if (glObj.CODE == "KDF" || glObj.CODE == "GEPL" || glObj.CODE == "AESEN" || glObj.CODE == "AWAC")
			{
				if (dtTemp4.Rows.Count > 0)
				{
					glObj.Cost_Centre = dtTemp4.Rows[0]["COST_CENTRE"].ToString().Trim();
					glObj.Cost_Centre_Desc = dtTemp4.Rows[0]["DESC"].ToString().Trim();
					glObj.CUSTOM_MAPCODE = dtTemp4.Rows[0]["MAPCODE"].ToString().Trim();
				}
			}
			// KOUFU additionally needs a second mapcode read from MULTI_MAPCODE.
			if (glObj.CODE == "KOUFU")
			{
				if (dtTemp4.Rows.Count > 0)
				{
					glObj.Cost_Centre = dtTemp4.Rows[0]["COST_CENTRE"].ToString().Trim();
					glObj.Cost_Centre_Desc = dtTemp4.Rows[0]["DESC"].ToString().Trim();
					glObj.CUSTOM_MAPCODE = dtTemp4.Rows[0]["MAPCODE"].ToString().Trim();
					glObj.CUSTOM_MAPCODE2 = dtTemp4.Rows[0]["MULTI_MAPCODE"].ToString().Trim();
				}
			}


			// APE must find a GL header before any row is produced. If IsGLHeaderSet returns
			// false, the method ends with no output.
			if (glObj.CODE == "APE")
			{
				glObj.Category = !string.IsNullOrEmpty(lastCategory) ? lastCategory : RenderCategory(glObj);
				lastCategory = glObj.Category;
				isHeaderSet = IsGLHeaderSet(ref Header_dt, dtTemp4, IsSwap, glObj, glErrorLogDAL, drTemp1["EMP_CODE"].ToString().Trim(), drTemp1, zo);
				if (isHeaderSet)
				{
					if (Header_dt != null && Header_dt.Rows.Count > 0)
					{
						// Picks the header row whose DEBIT_CREDIT matches the pay line. If none
						// match, Header_dr stays null and drTemp3 is used instead.
						DataRow[] dr_selList = Header_dt.Select("DEBIT_CREDIT = '" + drTemp3["DEBIT_CREDIT"].ToString().Trim() + "'");
						if (dr_selList.Length > 0) Header_dr = dr_selList.FirstOrDefault();;
					}
				}
			}

			if (isHeaderSet)
			{
				DataRow newDR = null;
				// When a matching header row exists, it replaces drTemp3 as the template passed to
				// PrepareData.
				if (Header_dr != null) newDR = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, Header_dr, dtTemp4, zo, accesstoken);
				else newDR = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drTemp3, dtTemp4, zo, accesstoken);

				// Cost-centre details are added only when cost-centre rows exist.
				if (dtTemp4.Rows.Count > 0) // for cost centre
				{
					InsertCostCentre(glObj, newDR, accesstoken, zo);
				}

				// For SAS, balance rows (GLType "B") get no category or mapcode. Other rows take
				// the employee's CATEGORY.
				if (glObj.CODE == "SAS")
				{
					if (newDR["GLType"].ToString().Trim() == "B")
					{
						newDR["Category"] = string.Empty;
						newDR["MAPCODE"] = string.Empty;
					}
					else
					{
						newDR["Category"] = drTemp1["CATEGORY"].ToString().Trim();
					}
				}
				if (glObj.CODE == "HNF")
				{
					// HNF counts each unsplit row as exactly one head.
					newDR["HeadCount"] = 1;
				}
				if (glObj.CODE == "CBTL")
				{
					// For CBTL, a DMALLOC row of GLType "P" for an employee with DM_ALLOCATION "T"
					// is forced to cost centre 9910.
					if (drTemp1["DM_ALLOCATION"].ToString().Trim() == "T" && glObj.PAYCODE == "DMALLOC" && newDR["GLType"].ToString().Trim() == "P")
					{
						newDR["Cost_Centre"] = "9910";
					}
				}

				bool bonuAccruRow = false;
				// The bonus accrual report for ACCOR and QANTAS keeps a row only if HasBonus
				// confirms the employee has a bonus in the matching group.
				if ((glObj.CODE == "ACCOR" || glObj.CODE == "QANTAS") && glObj.IsCustomGLReport && glObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU")
				{
					string bonuGroup = string.Empty;
					// BONUACCRU maps to TargetBonus and EXBONUACCRU to ExtraBonus. Any other
					// paycode passes an empty group to HasBonus.
					if (drTemp2["PAYCODE"].ToString().Trim().ToUpper() == "BONUACCRU") bonuGroup = "TargetBonus";
					else if (drTemp2["PAYCODE"].ToString().Trim().ToUpper() == "EXBONUACCRU") bonuGroup = "ExtraBonus";
					bonuAccruRow = HasBonus(drTemp2["EMPCODE"].ToString().Trim(), bonuGroup, glObj.CODE);
					if (bonuAccruRow)
					{
						ProcessCustomInsert(ref newDR, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);
					}
				}
				else if (glObj.CODE == "BMWL" || glObj.CODE == "PSSB" || glObj.CODE == "CBM" || glObj.CODE == "YMCA" || (glObj.CODE == "CHEERSC" && glObj.IsCustomGLReport) || glObj.CODE == "SIDLEY" || glObj.CODE == "TGS" || glObj.CODE == "JCD" || glObj.CODE == "APE" || glObj.CODE == "SOAP" || glObj.CODE == "ANH" || glObj.CODE == "SEA" || glObj.CODE == "OMD" || glObj.CODE == "SCS" || glObj.CODE == "NCH" || glObj.CODE == "YKGW" || glObj.CODE == "ITSO" || glObj.CODE == "AMORE" || glObj.CODE == "ZALSAZO" || glObj.CODE == "PAN" || glObj.CODE == "PAN_CL" || glObj.CODE == "KAER" || glObj.CODE == "RAKUTEN" || glObj.CODE == "EXCLITAS" || glObj.CODE == "SMIT" || glObj.CODE == "HIP" || glObj.CODE == "RES" || glObj.CODE == "ST" || glObj.CODE == "NIPPON" || glObj.CODE == "GARVOVAN" || glObj.CODE == "APBS" || glObj.CODE == "HNF" || glObj.CODE == "CBTL" || glObj.CODE == "BEYONICS" || glObj.CODE == "GHOTEL" || glObj.CODE == "YORK" || (glObj.CODE == "ACCOR" && glObj.IsCustomGLReport) || (glObj.CODE == "QANTAS" && glObj.IsCustomGLReport) || glObj.CODE == "SNCF" || glObj.CODE == "DMES" || glObj.CODE == "PLPP" || glObj.CODE == "MONGODBSG" || glObj.CODE == "SCC" || glObj.CODE == "SASS" || glObj.CODE == "BRH" || glObj.CODE == "LPMK" || glObj.CODE == "TLM" || glObj.CODE == "SDIC" || glObj.CODE == "NBSG" || glObj.CODE == "RSS" || glObj.CODE == "QUESS" || glObj.CODE == "PANDORA" || glObj.CODE == "KDF" || glObj.CODE == "KOUFU" || glObj.CODE == "UCT" || glObj.CODE == "GEPL" ||
					glObj.CODE == "WLE" || glObj.CODE == "TUAS" || glObj.CODE == "PANDUIT" || glObj.CODE == "AESEN" || glObj.CODE == "AWAC" || glObj.CODE == "TSA_SAP" || glObj.CODE == "TSA_DIS" || glObj.CODE == "DKSH" || glObj.CODE == "TLL" || glObj.CODE == "STRACO" || glObj.CODE == "WICA")
					ProcessCustomInsert(ref newDR, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);
				else if (glObj.CODE == "ROCKET")
				{
					ProcessCustomInsert(ref newDR, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);
				}

				/*New Logic Added For BS*/
				if (glObj.CODE == "BS")
					ProcessCustomInsert(newDR, drTemp3, period, glObj, ref _dr, accesstoken);
				/*End*/
				if (glObj.CODE == "STAD" && newDR["Debit_Credit"].ToString().Trim() == "D")
					ProcessGLClaimByPayCode(newDR, period, glObj, ref _dr, accesstoken);
				else if ((glObj.CODE == "ACCOR" || glObj.CODE == "QANTAS") && glObj.IsCustomGLReport && glObj.CustomGLReportType.Trim().ToUpper() == "BONUACCRU")
				{
					// A bonus accrual row without a bonus is dropped here.
					if(bonuAccruRow) _dr.Add(newDR);
				}
				else if (glObj.CODE != "BS")
					_dr.Add(newDR);
				// For BS, newDR itself is never added to _dr by this method; only rows placed
				// there by the BS overload are output. Excel and pdf reports grouped by
				// Cost_Centre, and every other format, merge rows through SumAndInsert. Ungrouped
				// excel and pdf reports append each row as is.
				foreach (DataRow dr1 in _dr)
				{
					if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
					{
						if (reportUtil.GroupBy1 == "Cost_Centre")
							SumAndInsert(glObj, dr1, dt);
						else
							dt.Rows.Add(dr1);
					}
					else
						SumAndInsert(glObj, dr1, dt);
				}
			}
		}
		/// <summary>
		/// Unsplit variant that also supports splitting a row between companies. If the employee
		/// free-field percentages are invalid, it logs an error and may produce no row.
		/// </summary>
		private void CustomNormalInsert(ref int BONU, ref bool IsSwap, BO.GL glObj, BO.ReportUtility reportUtil, BO.Period period, BO.Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, BO.AccessToken accesstoken, DbConnect DbConn)
		{
			bool isHeaderSet = true;
			string lastCategory = string.Empty;
			DataTable Header_dt = null;
			DataRow Header_dr = null;

			// The loop overwrites Department on each pass, so the last cost-centre row's
			// DEPARTMENT wins. With no rows, Department keeps its previous value.
			foreach (DataRow dr in dtTemp4.Rows)
			{
				glObj.Department = dr["DEPARTMENT"].ToString().Trim();
			}



			if (isHeaderSet)
			{
				DataRow newDR = null;
				// Header_dr is never assigned in this method, so the row is always built from
				// drTemp3.
				if (Header_dr != null) newDR = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, Header_dr, dtTemp4, zo, accesstoken);
				else newDR = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drTemp3, dtTemp4, zo, accesstoken);

				if (dtTemp4.Rows.Count > 0) // for cost centre
				{
					InsertCostCentre(glObj, newDR, accesstoken, zo);
				}

				// Only SEA gets the custom adjustment in this path.
				if (glObj.CODE == "SEA") ProcessCustomInsert(ref newDR, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);

				// CompanySplit is read as text and compared case-insensitively to TRUE. Any other
				// value takes the single-company path below.
				if (drTemp3["CompanySplit"].ToString().ToUpper().Trim() == "TRUE")
				{
					DataTable dt_Company = SplitbyFreeFieldCompany(drTemp1, glObj.CODE, period);
					decimal companySplitPercentageTotal = 0;
					bool freeFieldValid = true;
					// A single negative percentage logs an error and returns at once, so nothing
					// is inserted for this line.
					foreach (DataRow _cdr in dt_Company.Rows)
					{
						if (Convert.ToDecimal(_cdr["D_PERCENT"].ToString()) < 0)
						{
							glErrorLogDAL.GLErrorLog_Insert("Company splitting[DOVER/EAST] : Employee [" + drTemp1["EMP_CODE"].ToString().Trim() + "] with invalid negative amount in Employee Free Field.", zo);
							freeFieldValid = false;
							return;
						}
						companySplitPercentageTotal += Convert.ToDecimal(_cdr["D_PERCENT"].ToString());
					}

					// The percentages must total 0 or 100. For example, 60 and 40 total 100 and
					// are split across companies, while 60 and 30 total 90, which is logged and
					// matches neither branch below, so no row is inserted.
					if (companySplitPercentageTotal != 0 && companySplitPercentageTotal != 100)
					{
						glErrorLogDAL.GLErrorLog_Insert("Company splitting[DOVER/EAST] : Employee [" + drTemp1["EMP_CODE"].ToString().Trim() + "] with total percentage not equal to 100 in Employee Free Field.", zo);
						freeFieldValid = false;
					}

					//Delete 0% DataRow
					DataRow[] deletedrow = null;
					// Rows at 0% are marked deleted so CustomFreeFieldInsert does not create
					// zero-percent company rows.
					deletedrow = dt_Company.Select("D_PERCENT=0");
					foreach (DataRow dr1 in deletedrow)
					{
						dr1.Delete();
					}

					if ((companySplitPercentageTotal == 100) && freeFieldValid)
					{
						if (dt_Company.Rows.Count > 0) CustomFreeFieldInsert(ref BONU, ref IsSwap, glObj, reportUtil, period, cycle, dt, drTemp1, drTemp2, drTemp3, newDR, dt_Company, accesstoken, zo);

					}
					else if (companySplitPercentageTotal == 0 && freeFieldValid)
					{
						// When no company split applies, the company is derived from the database
						// name. Any other database name leaves COMPANY as PrepareData set it.
						if (glObj.DataBaseName == "CALREREL") newDR["COMPANY"] = "DOVER";
						else if (glObj.DataBaseName == "CALREREL-E") newDR["COMPANY"] = "EAST";

						if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
						{
							if (reportUtil.GroupBy1 == "Cost_Centre")
								SumAndInsert(glObj, newDR, dt);
							else
								dt.Rows.Add(newDR);
						}
						else
						{
							SumAndInsert(glObj, newDR, dt);
						}
					}

				}
				else
				{
					// This is the same company assignment and output rule used when company
					// splitting is not enabled for the line.
					if (glObj.DataBaseName == "CALREREL") newDR["COMPANY"] = "DOVER";
					else if (glObj.DataBaseName == "CALREREL-E") newDR["COMPANY"] = "EAST";
					if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
					{
						if (reportUtil.GroupBy1 == "Cost_Centre")
							SumAndInsert(glObj, newDR, dt);
						else
							dt.Rows.Add(newDR);
					}
					else SumAndInsert(glObj, newDR, dt);
				}
			}
		}
		#endregion global processing method

		#region Split value Processing methods

		/// <summary>
		/// Splits one pay line across the cost-centre rows in dtTemp4 by D_PERCENT and outputs one
		/// GL row per remaining row. Each row is rebuilt through PrepareData and then has its share
		/// of Amount1 written over the full amount.
		/// </summary>
		private void SplitInsert(ref int BONU, ref bool IsSwap, BO.GL glObj, BO.ReportUtility reportUtil, BO.Period period, BO.Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3,
								DataTable dtTemp4, BO.AccessToken accesstoken, DbConnect DbConn)
		{
			decimal dec_Amount1 = 0, temp_Amount1 = 0,
					cur_Amount1 = 0, temp_TotalPercentage = 0;

			decimal headercount = 1; //For HNF

			// delete 0 % splitting data
			DataRow[] delrow = dtTemp4.Select("D_PERCENT='0'");
			// Removes rows whose D_PERCENT is the string '0', so they produce no GL row.
			foreach (DataRow dr in delrow) dr.Delete();
			// AcceptChanges detaches the deleted rows, so Rows.Count, the loop bound and the "last
			// row" test below count only the remaining rows.
			dtTemp4.AcceptChanges();


			// Holds the rounded share for each row except the last, which instead receives the
			// remainder.
			decimal[] tempAmount = new decimal[dtTemp4.Rows.Count];

			bool isHeaderSet = true;
			string lastCategory = string.Empty;

			for (int i = 0; i < dtTemp4.Rows.Count; i++)
			{

				// glObj is overwritten on every pass, so each PrepareData call sees the current
				// row's cost centre.
				glObj.Cost_Centre = dtTemp4.Rows[i]["COST_CENTRE"].ToString().Trim();
				glObj.Cost_Centre_Desc = dtTemp4.Rows[i]["DESC"].ToString().Trim();
				if (glObj.CODE == "SCS" || glObj.CODE == "HNF" || glObj.CODE == "RSS")
				{
					glObj.Department = dtTemp4.Rows[i]["DEPARTMENT"].ToString().Trim();
				}
				else if (glObj.CODE == "TLM")
				{
					glObj.DIVISION_CODE = dtTemp4.Rows[i]["DIVISION"].ToString().Trim();
				}
				else if (glObj.CODE == "KDF" || glObj.CODE == "GEPL" || glObj.CODE == "AESEN" || glObj.CODE == "AWAC")
				{
					glObj.CUSTOM_MAPCODE = dtTemp4.Rows[i]["MAPCODE"].ToString().Trim();
				}
				else if (glObj.CODE == "KOUFU")
				{
					glObj.CUSTOM_MAPCODE = dtTemp4.Rows[i]["MAPCODE"].ToString().Trim();
					glObj.CUSTOM_MAPCODE2 = dtTemp4.Rows[i]["MULTI_MAPCODE"].ToString().Trim();
				}
				// Header lookup is reset per split row, so a header found for one row does not
				// carry over to the next.
				DataTable Header_dt = null;
				DataRow Header_dr = null;
				if (glObj.CODE == "APE")
				{
					// IsSwap is a ref parameter, so this reset to false is also visible to the
					// caller.
					IsSwap = false;
					// lastCategory persists across iterations, so RenderCategory runs only for the
					// first row and later rows reuse its result.
					glObj.Category = !string.IsNullOrEmpty(lastCategory) ? lastCategory : RenderCategory(glObj);
					lastCategory = glObj.Category;
					isHeaderSet = IsGLHeaderSet(ref Header_dt, dtTemp4, IsSwap, glObj, glErrorLogDAL, drTemp1["EMP_CODE"].ToString().Trim(), drTemp1, zo);
					if (isHeaderSet)
					{
						if (Header_dt != null && Header_dt.Rows.Count > 0)
						{
							DataRow[] dr_selList = Header_dt.Select("DEBIT_CREDIT = '" + drTemp3["DEBIT_CREDIT"].ToString().Trim() + "'");
							if (dr_selList.Length > 0) Header_dr = dr_selList.FirstOrDefault();;
						}
					}
				}
				// LPMK uses the cost centre as its category, so the header is looked up separately
				// for each cost centre.
				if (glObj.CODE == "LPMK")
				{
					IsSwap = false;
					glObj.Category = glObj.Cost_Centre;
					lastCategory = glObj.Category;
					isHeaderSet = IsGLHeaderSet(ref Header_dt, dtTemp4, IsSwap, glObj, glErrorLogDAL, drTemp1["EMP_CODE"].ToString().Trim(), drTemp1, zo);
					if (isHeaderSet)
					{
						if (Header_dt != null && Header_dt.Rows.Count > 0)
						{
							DataRow[] dr_selList = Header_dt.Select("DEBIT_CREDIT = '" + drTemp3["DEBIT_CREDIT"].ToString().Trim() + "'");
							if (dr_selList.Length > 0) Header_dr = dr_selList.FirstOrDefault();;
						}
					}
				}

				if (isHeaderSet)
				{
					// BONU is reset before each PrepareData call so every split row starts from
					// zero.
					BONU = 0;

					if (glObj.CODE == "ADCO" || glObj.CODE == "GARVILIO" || glObj.CODE == "BS")
						glObj.Department = dtTemp4.Rows[i]["DEPARTMENT"].ToString().Trim();

					DataRow newDR = null;
					if (Header_dr != null) newDR = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, Header_dr, dtTemp4, zo, accesstoken);
					else newDR = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drTemp3, dtTemp4, zo, accesstoken);

					// Amount1 from PrepareData is the full, unsplit amount, and each pass
					// recomputes it before overwriting it with the share.
					dec_Amount1 = Convert.ToDecimal(newDR["Amount1"].ToString().Trim());
					cur_Amount1 = Convert.ToDecimal(dtTemp4.Rows[i]["D_PERCENT"].ToString());
					// A HIP row at zero percent produces no output.
					if (cur_Amount1 == 0 && glObj.CODE == "HIP")
					{
					}
					else
					{
						// Every row except the last gets its percentage of the amount, rounded to
						// 2 decimals away from zero. For example, 10.00 split 33.33/33.33/33.34
						// gives 3.33 and 3.33, and the last row gets 10.00 - 6.66 = 3.34 so the
						// total is exact.
						if (i != dtTemp4.Rows.Count - 1)
						{
							tempAmount[i] = Math.Round((cur_Amount1 / 100) * dec_Amount1, 2, MidpointRounding.AwayFromZero);
							temp_Amount1 = temp_Amount1 + tempAmount[i];

							newDR["Amount1"] = tempAmount[i];
						}
						else
						{
							//relocate correct amount1 to prevent 0.01 lost during division
							temp_TotalPercentage = dec_Amount1 - temp_Amount1;


							// The last row always takes the remainder whatever its own percentage
							// is, which absorbs rounding differences.
							newDR["Amount1"] = temp_TotalPercentage;
						}

						// HNF splits the headcount of 1 the same way. At 33.33/33.33/33.34 the
						// rows get 0.33, 0.33 and then the remaining 0.34.
						if (glObj.CODE == "HNF")
						{
							if (i != dtTemp4.Rows.Count - 1)
							{
								newDR["HeadCount"] = Math.Round((cur_Amount1 / 100) * 1, 2, MidpointRounding.AwayFromZero);
								headercount -= Convert.ToDecimal(newDR["HeadCount"]);
							}
							else
							{
								//relocate correct amount1 to prevent 0.01 lost during division
								newDR["HeadCount"] = headercount;
							}
						}
						{
							// Debit and credit are settled only after the row's split amount is in
							// place.
							CheckDebitCredit(ref newDR, glObj);
						}

						InsertCostCentre(glObj, newDR, accesstoken, zo);

						if (glObj.CODE == "SAS")
						{
							if (newDR["GLType"].ToString().Trim() == "B")
							{
								newDR["Category"] = string.Empty;
								newDR["MAPCODE"] = string.Empty;
							}
							else
							{
								newDR["Category"] = drTemp1["CATEGORY"].ToString().Trim();
							}
						}

						// Only ADCO merges with an existing row. The match is on employee, cost
						// centre, department, paycode and debit/credit, and every other code gets
						// an empty array and always inserts.
						DataRow[] duplicateRow = glObj.CODE == "ADCO" ? dt.Select("EMPCODE='" + newDR["EMPCODE"].ToString().Trim() + "' AND Cost_Centre='" + newDR["Cost_Centre"].ToString().Trim() + "' AND DEPARTMENT='" + newDR["DEPARTMENT"].ToString().Trim() + "' AND PayCode='" + newDR["PayCode"].ToString() + "' AND Debit_Credit='" + newDR["Debit_Credit"].ToString() + "'") : new DataRow[0];
						// The new amount is added to ShowDebit when the existing row's ShowCredit
						// is "0", and otherwise to ShowCredit.
						if (duplicateRow.Length > 0)
						{
							// add the amount to the matching summed row (ADCO)
							if (duplicateRow[0]["ShowCredit"].ToString() == "0")
								duplicateRow[0]["ShowDebit"] = Convert.ToString(Convert.ToDecimal(newDR["ShowDebit"].ToString()) + Convert.ToDecimal(duplicateRow[0]["ShowDebit"].ToString()));
							else
								duplicateRow[0]["ShowCredit"] = Convert.ToString(Convert.ToDecimal(newDR["ShowCredit"].ToString()) + Convert.ToDecimal(duplicateRow[0]["ShowCredit"].ToString()));

						}
						else
						{
							// These codes get the client-specific adjustment. ADCO rows that were
							// merged above skip this step.
							if (glObj.CODE == "BMWL" || glObj.CODE == "PSSB" || glObj.CODE == "CBM" || glObj.CODE == "YMCA" || (glObj.CODE == "CHEERSC" && glObj.IsCustomGLReport) || glObj.CODE == "SIDLEY" || glObj.CODE == "TGS" || glObj.CODE == "JCD" || glObj.CODE == "APE" || glObj.CODE == "ANH" || glObj.CODE == "SEA" || glObj.CODE == "OMD" || glObj.CODE == "SCS" || glObj.CODE == "NCH" || glObj.CODE == "YKGW" || glObj.CODE == "ITSO" || glObj.CODE == "AMORE" || glObj.CODE == "ZALSAZO" || glObj.CODE == "PAN" || glObj.CODE == "PAN_CL" || glObj.CODE == "KAER" || glObj.CODE == "RAKUTEN" || glObj.CODE == "EXCLITAS" || glObj.CODE == "SMIT" || glObj.CODE == "HIP" || glObj.CODE == "RES" || glObj.CODE == "ST" || glObj.CODE == "NIPPON" || glObj.CODE == "GARVOVAN" || glObj.CODE == "APBS" || glObj.CODE == "HNF" || glObj.CODE == "BEYONICS" || glObj.CODE == "GHOTEL" || glObj.CODE == "YORK" || (glObj.CODE == "ACCOR" && glObj.IsCustomGLReport) || (glObj.CODE == "QANTAS" && glObj.IsCustomGLReport) || glObj.CODE == "SCC" || glObj.CODE == "LPMK" || glObj.CODE == "SDIC" || glObj.CODE == "TLM" || glObj.CODE == "RSS" || glObj.CODE == "NBSG" || glObj.CODE == "QUESS" || glObj.CODE == "PANDORA" || glObj.CODE == "KDF" || glObj.CODE == "KOUFU" || glObj.CODE == "UCT" || glObj.CODE == "GEPL" ||
								glObj.CODE == "WLE" || glObj.CODE == "TUAS" || glObj.CODE == "PANDUIT" || glObj.CODE == "AESEN" || glObj.CODE == "AWAC" || glObj.CODE == "TSA_SAP" || glObj.CODE == "TSA_DIS" || glObj.CODE == "DKSH" || glObj.CODE == "STRACO" || glObj.CODE == "WICA")
								ProcessCustomInsert(ref newDR, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);


							// The output rule matches NormalInsert: SumAndInsert is used unless
							// the report is excel or pdf and not grouped by Cost_Centre.
							if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
							{
								if (reportUtil.GroupBy1 == "Cost_Centre")
									SumAndInsert(glObj, newDR, dt);
								else
									dt.Rows.Add(newDR);
							}
							else
								SumAndInsert(glObj, newDR, dt);
						}


					}
				}
			}
		}
		/// <summary>
		/// Splits a pay line by cost-centre percentages and then optionally by company. It does not
		/// remove zero-percent rows first, so they count as split rows and the last row still
		/// receives the remainder.
		/// </summary>
		private void CustomSplitInsert(ref int BONU, ref bool IsSwap, BO.GL glObj, BO.ReportUtility reportUtil, BO.Period period, BO.Cycle cycle, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, BO.AccessToken accesstoken, DbConnect DbConn)
		{
			decimal dec_Amount1 = 0, temp_Amount1 = 0,
					cur_Amount1 = 0, temp_TotalPercentage = 0;

			decimal[] tempAmount = new decimal[dtTemp4.Rows.Count];

			bool isHeaderSet = true;
			string lastCategory = string.Empty;

			for (int i = 0; i < dtTemp4.Rows.Count; i++)
			{

				glObj.Cost_Centre = dtTemp4.Rows[i]["COST_CENTRE"].ToString().Trim();
				glObj.Cost_Centre_Desc = dtTemp4.Rows[i]["DESC"].ToString().Trim();
				// Department is taken from every cost-centre row, for every client code.
				glObj.Department = dtTemp4.Rows[i]["DEPARTMENT"].ToString().Trim();

				DataTable Header_dt = null;
				DataRow Header_dr = null;

				if (isHeaderSet)
				{
					DataRow newDR = null;
					// Header_dr is always null here, so each split row is built from drTemp3.
					if (Header_dr != null) newDR = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, Header_dr, dtTemp4, zo, accesstoken);
					else newDR = PrepareData(ref BONU, ref IsSwap, glObj, cycle, period, dt, drTemp1, drTemp2, drTemp3, dtTemp4, zo, accesstoken);

					dec_Amount1 = Convert.ToDecimal(newDR["Amount1"].ToString().Trim());
					cur_Amount1 = Convert.ToDecimal(dtTemp4.Rows[i]["D_PERCENT"].ToString());
					// Uses the same rounding scheme as SplitInsert, where every row except the
					// last is rounded to 2 decimals and the last takes dec_Amount1 minus the
					// running total.
					if (i != dtTemp4.Rows.Count - 1)
					{
						tempAmount[i] = Math.Round((cur_Amount1 / 100) * dec_Amount1, 2, MidpointRounding.AwayFromZero);
						temp_Amount1 = temp_Amount1 + tempAmount[i];
						newDR["Amount1"] = tempAmount[i];
					}
					else
					{
						//relocate correct amount1 to prevent 0.01 lost during division
						temp_TotalPercentage = dec_Amount1 - temp_Amount1;
						newDR["Amount1"] = temp_TotalPercentage;
					}

					// Debit and credit are settled before the cost centre is inserted and before
					// any company split copies the row.
					CheckDebitCredit(ref newDR, glObj);
					InsertCostCentre(glObj, newDR, accesstoken, zo);
					if (glObj.CODE == "SEA") ProcessCustomInsert(ref newDR, glObj, period, drTemp1, drTemp2, drTemp3, accesstoken);
					// The company free fields are fetched and checked again for every cost-centre
					// row.
					if (drTemp3["CompanySplit"].ToString().ToUpper().Trim() == "TRUE")
					{
						DataTable dt_Company = SplitbyFreeFieldCompany(drTemp1, glObj.CODE, period);
						decimal companySplitPercentageTotal = 0;
						bool freeFieldValid = true;
						foreach (DataRow _cdr in dt_Company.Rows)
						{
							if (Convert.ToDecimal(_cdr["D_PERCENT"].ToString()) < 0)
							{
								glErrorLogDAL.GLErrorLog_Insert("Company splitting[DOVER/EAST] : Employee [" + drTemp1["EMP_CODE"].ToString().Trim() + "] with invalid negative amount in Employee Free Field.", zo);
								freeFieldValid = false;
								// A negative company percentage ends the whole method, so the
								// remaining cost-centre rows are not processed either.
								return;
							}
							companySplitPercentageTotal += Convert.ToDecimal(_cdr["D_PERCENT"].ToString());
						}

						if (companySplitPercentageTotal != 0 && companySplitPercentageTotal != 100)
						{
							glErrorLogDAL.GLErrorLog_Insert("Company splitting[DOVER/EAST] : Employee [" + drTemp1["EMP_CODE"].ToString().Trim() + "] with total percentage not equal to 100 in Employee Free Field.", zo);
							freeFieldValid = false;
						}

						//Delete 0% DataRow
						DataRow[] deletedrow = null;
						deletedrow = dt_Company.Select("D_PERCENT=0");
						foreach (DataRow dr1 in deletedrow)
						{
							dr1.Delete();
						}

						// A valid split at exactly 100 is handed to CustomFreeFieldInsert, and
						// this row is not added here.
						if ((companySplitPercentageTotal == 100) && freeFieldValid)
						{
							if (dt_Company.Rows.Count > 0) CustomFreeFieldInsert(ref BONU, ref IsSwap, glObj, reportUtil, period, cycle, dt, drTemp1, drTemp2, drTemp3, newDR, dt_Company, accesstoken, zo);

						}
						else if (companySplitPercentageTotal == 0 && freeFieldValid)
						{
							// Without a company split, the company comes from the database name,
							// as in CustomNormalInsert.
							if (glObj.DataBaseName == "CALREREL") newDR["COMPANY"] = "DOVER";
							else if (glObj.DataBaseName == "CALREREL-E") newDR["COMPANY"] = "EAST";

							if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
							{
								if (reportUtil.GroupBy1 == "Cost_Centre")
									SumAndInsert(glObj, newDR, dt);
								else
									dt.Rows.Add(newDR);
							}
							else
							{
								SumAndInsert(glObj, newDR, dt);
							}
						}

					}
					else
					{
						if (glObj.DataBaseName == "CALREREL") newDR["COMPANY"] = "DOVER";
						else if (glObj.DataBaseName == "CALREREL-E") newDR["COMPANY"] = "EAST";
						if (glObj.GLReportFormat == "excel" || glObj.GLReportFormat == "pdf")
						{
							if (reportUtil.GroupBy1 == "Cost_Centre")
								SumAndInsert(glObj, newDR, dt);
							else
								dt.Rows.Add(newDR);
						}
						else SumAndInsert(glObj, newDR, dt);
					}
				}
			}
		}
		#endregion Split value Processing methods
	}
}
