/*
 * Works out the employee and employer contribution changes for the current employee and records
 * them per contribution period, including a pass that reprices earlier months of the same year.
 * Calculate_CPF_SHORTFALL saves the running totals and walks the year-to-date rows month by month.
 * For each month it calls GetCPFFund_Code, then CheckCPFGroup200701 to position TableCPF on the
 * rate row for that age, then CheckCPFParaNewCPF2 to read the band and rates from that row, then
 * Get_CPF_NewContribution and ProcessCPFAMT. All of these share state through the class fields
 * rather than through parameters. That order matters because each step reads what the one before
 * it left behind. The pass ends by restoring the fields and calling UpdateProcessCPFAMT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.PayrollCore.DataAccess;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript;
using Lorrerex.PayrollCore.Core;
using System.Reflection.Emit;
using System.Runtime.InteropServices.ComTypes;
using System.Net.NetworkInformation;
using System.Diagnostics.Eventing.Reader;
using System.IO.Pipes;

namespace Lorrerex.PayrollCore.Core
{
	public partial class CPF
	{
		/// <summary>
		/// Leaves the amounts to post in EMPLOYEECPFPAY and EMPLOYERCPFPAY. Each is the new figure
		/// minus what is already recorded (NCURRENTEMPEECPF, NCURRENTEMPERCPF), so the result is a
		/// difference, not a total. FUND_LEVY is tested before CPFGROUP, so the group is ignored
		/// for FIX and MPF.
		/// </summary>
		private void Get_CPF_NewContribution()
		{
			// ===============================
			// Fund Levy :- MPF
			// ===============================
			if (FUND_LEVY == "FIX")
			{
				RoundingCPf(Convert.ToDecimal(NCPFWAGE), decimal.Zero, decimal.Zero, FUND_LEVY);

				// Both branches cut the employee amount toward zero after scaling by NDIVIDER.
				// With -12.7, NDIVIDER 1 and NCURRENTEMPEECPF -10: floor(12.7) = 12, which gives
				// -12 - (-10) = -2.
				if (EMPLOYEECPFPAY < 0d)
				{
					EMPLOYEECPFPAY = Math.Floor(Math.Abs(EMPLOYEECPFPAY) * NDIVIDER) * -1d - NCURRENTEMPEECPF;
				}
				else
				{
					EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY * NDIVIDER) - NCURRENTEMPEECPF;
				}

				// The employer amount is rounded half away from zero instead, so 234.5 becomes
				// 235.
				EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - NCURRENTEMPERCPF;
			}
			else if (FUND_LEVY == "MPF")
			{
				if (NCPFWAGE > LIMIT)
				{
					// This overwrites the NCPFWAGE field itself, so code that runs later sees the
					// capped wage too. The FIX branch above does not cap.
					NCPFWAGE = LIMIT;
				}

				RoundingCPf(Convert.ToDecimal(NCPFWAGE), decimal.Zero, decimal.Zero, FUND_LEVY);

				if (EMPLOYEECPFPAY < 0d)
				{
					EMPLOYEECPFPAY = Math.Floor(Math.Abs(EMPLOYEECPFPAY) * NDIVIDER) * -1d - NCURRENTEMPEECPF;
				}
				else
				{
					EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY * NDIVIDER) - NCURRENTEMPEECPF;
				}

				EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - NCURRENTEMPERCPF;
			}
			// ===============================
			// CPF Group 1-4 and Group 5 (Self-Employed)
			// ===============================
			else if (CPFGROUP == 5d) // Group 5 (Self-Employed) - 20% Contribution was used so no logic is required.
			{
				// This test comes before the CPFGROUP > 1 test, because group 5 would also satisfy
				// that one.
				RoundingCPf(decimal.Zero, Convert.ToDecimal(GetCPFWage("E")), Convert.ToDecimal(GetCPFWage("R")), "");

				if (EMPLOYEECPFPAY < 0d)
				{
					EMPLOYEECPFPAY = Math.Floor(Math.Abs(EMPLOYEECPFPAY) * NDIVIDER) * -1d - NCURRENTEMPEECPF;
				}
				else
				{
					EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY * NDIVIDER) - NCURRENTEMPEECPF;
				}

				EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - NCURRENTEMPERCPF;
			}
			else if (CPFGROUP > 1d)
			{
				// When the 20% condition holds, the employee amount is the value RoundingCPf left,
				// times the rate and turned negative. Otherwise it is PLUSAMOUNT_EE + (wage -
				// MINUSWAGES_EE) × rate. No amount is computed for wages under 1.
				RoundingCPf(decimal.Zero, Convert.ToDecimal(GetCPFWage("E")), Convert.ToDecimal(GetCPFWage("R")), "");

				// ***** Fixes CPF 20% and resource_owr - 27 April 2022 ***** //
				if (_TORMENEX_ENABLED && _CPF_20_PERCENT && NCPFWAGE >= 1d && (CYCLE == "B" || CYCLE == "S"))
					EMPLOYEECPFPAY = EMPLOYEECPFPAY * EMPEE_PERCENTAGE * -1d;
				else if (EMPEE_PERCENTAGE != 0d && NCPFWAGE >= 1d)
					EMPLOYEECPFPAY = PLUSAMOUNT_EE + (NCPFWAGE - MINUSWAGES_EE) * EMPEE_PERCENTAGE;

				if (EMPER_PERCENTAGE != 0d && NCPFWAGE >= 1d)
					EMPLOYERCPFPAY = PLUSAMOUNT_ER + (NCPFWAGE - MINUSWAGES_ER) * EMPER_PERCENTAGE;

				// ***** Fixes the 20% decimal output (Excess CPF) - 27 April 2022 ***** //
				EMPLOYEECPFPAY = Math.Round(EMPLOYEECPFPAY, 3, MidpointRounding.AwayFromZero);
				// Rounding to 3 decimals first keeps float noise, such as 123.4999999, from
				// changing the whole-number split below.
				EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 3, MidpointRounding.AwayFromZero);

				// Both the total and the employee part are scaled by NORIGINALCPFWAGE / NCPFWAGE
				// before the split. This expresses the contribution against the original wage
				// rather than the wage used for rates.
				if (ISCPF_ADJUSTED)
				{ // newly add for adjust
					EMPLOYERCPFPAY = EMPLOYERCPFPAY + EMPLOYEECPFPAY;
					EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY * NORIGINALCPFWAGE / NCPFWAGE, 0, MidpointRounding.AwayFromZero);
					EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY * NORIGINALCPFWAGE / NCPFWAGE) * -1d;
					EMPLOYERCPFPAY = EMPLOYERCPFPAY + EMPLOYEECPFPAY;
					if (EMPLOYEECPFPAY < 0d)
					{
						EMPLOYEECPFPAY = Math.Floor(Math.Abs(EMPLOYEECPFPAY) * NDIVIDER) * -1d - NCURRENTEMPEECPF;
					}
					else
					{
						EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY * NDIVIDER) - NCURRENTEMPEECPF;
					}

					EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - NCURRENTEMPERCPF;
				}
				else
				{
					// The split takes the total from the rounded sum and gives the employee the
					// floor. EE 123.456 and ER 234.5 give a total of 358 and EE -123; ER then
					// becomes 358 - 123 = 235. The employee value is now negative and goes through
					// the truncation step.
					EMPLOYERCPFPAY = EMPLOYERCPFPAY + EMPLOYEECPFPAY;
					EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 0, MidpointRounding.AwayFromZero);
					EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY) * -1d;
					EMPLOYERCPFPAY = EMPLOYERCPFPAY + EMPLOYEECPFPAY;
					if (EMPLOYEECPFPAY < 0d)
					{
						EMPLOYEECPFPAY = Math.Floor(Math.Abs(EMPLOYEECPFPAY) * NDIVIDER) * -1d - NCURRENTEMPEECPF;
					}
					else
					{
						EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY * NDIVIDER) - NCURRENTEMPEECPF;
					}

					EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - NCURRENTEMPERCPF;
				}
			}
			// the case for cpf group is 1
			else if (CPFGROUP == 1d)
			{
				// ***** Modifed 15 May 2020 - Parse upon EMP ***** //
				if (ISCPF_ADJUSTED)
				{
					// In group 1 only the employer side uses the rate. The adjusted case uses
					// NORIGINALCPFWAGE and skips the 3-decimal rounding.
					if (EMPER_PERCENTAGE != 0d)
						EMPLOYERCPFPAY = ((NORIGINALCPFWAGE - MINUSWAGES_ER) * EMPER_PERCENTAGE);

					// ***** Include 1 * NDIVIDER - 20% Contribution Error ***** //
					EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - NCURRENTEMPERCPF;
				}
				else
				{
					if (EMPER_PERCENTAGE != 0d)
						EMPLOYERCPFPAY = ((NCPFWAGE - MINUSWAGES_ER) * EMPER_PERCENTAGE);

					EMPLOYEECPFPAY = Math.Round(EMPLOYEECPFPAY, 3, MidpointRounding.AwayFromZero);
					EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY, 3, MidpointRounding.AwayFromZero);

					// ***** Include 1 * NDIVIDER - 20% Contribution Error ***** //
					EMPLOYERCPFPAY = Math.Round(EMPLOYERCPFPAY * NDIVIDER, 0, MidpointRounding.AwayFromZero) - NCURRENTEMPERCPF;
				}

				// In group 1 the employee pays only under the 20% condition, based on
				// GetCPFWage("E"). Otherwise the amount already recorded is reversed.
				if (_TORMENEX_ENABLED && _CPF_20_PERCENT && NCPFWAGE >= 1d && (CYCLE == "B" || CYCLE == "S"))
				{
					EMPLOYEECPFPAY = GetCPFWage("E") * EMPEE_PERCENTAGE * -1d;
					if (EMPLOYEECPFPAY < 0d)
					{
						EMPLOYEECPFPAY = Math.Floor(Math.Abs(EMPLOYEECPFPAY) * NDIVIDER) * -1d - NCURRENTEMPEECPF;
					}
					else
					{
						EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY * NDIVIDER) - NCURRENTEMPEECPF;
					}
				}
				else
					EMPLOYEECPFPAY = -1d * NCURRENTEMPEECPF; // cumulative
			}
			else // the case for cpf group six and seven
			{ // didn't set to the no cpf for cpf group is 0 because for those cases might change back to foreigner after few months, they still have cpf to pay as normal.

				// Unlike the other branches, this truncation does not multiply by NDIVIDER.
				if (_TORMENEX_ENABLED && _CPF_20_PERCENT && NCPFWAGE >= 1d && (CYCLE == "B" || CYCLE == "S"))
				{
					EMPLOYEECPFPAY = GetCPFWage("E") * EMPEE_PERCENTAGE * -1d; // cumulative // ***** Fix Excess CPF - 20% Contribution Errors ***** //
					if (EMPLOYEECPFPAY < 0d)
					{
						EMPLOYEECPFPAY = Math.Floor(Math.Abs(EMPLOYEECPFPAY)) * -1d - NCURRENTEMPEECPF;
					}
					else
					{
						EMPLOYEECPFPAY = Math.Floor(EMPLOYEECPFPAY) - NCURRENTEMPEECPF;
					}
				}
				else
					EMPLOYEECPFPAY = -NCURRENTEMPEECPF;// cumulative

				// In this group the employer side always reverses what is already recorded.
				EMPLOYERCPFPAY = -NCURRENTEMPERCPF;
			}
		}

		/// <summary>
		/// Upserts one _CPFTRX row keyed by payroll period, employee and contribution period. The
		/// PERIOD and CPFGROUP parameters hide the fields of the same names, so the string
		/// arguments are what get stored.
		/// </summary>
		protected void ProcessCPFAMT(string PERIOD, string CPFGROUP, string FUND, string CCPFPERIOD)
		{
			var TCPFTRX = new _CPFTRX(CONNECTIONS, TRANSACTIONS);

			if (lib == null)
				lib = new Library();

			// A new row starts with zero OW and AW wages. An existing row keeps its totals, which
			// UpdateProcessCPFAMT fills in later.
			if (!TCPFTRX.LoadByKey(PERIOD, EMPCODE, CCPFPERIOD))
			{
				TCPFTRX.AddNew();
				TCPFTRX.PPERIOD = PERIOD;
				TCPFTRX.PERIOD = CCPFPERIOD;
				TCPFTRX.EMPCODE = EMPCODE;
				TCPFTRX.CPFOWWAGE = 0d;
				TCPFTRX.CPFAWWAGE = 0d;
			}
			else
			{
				TCPFTRX.PPERIOD = PERIOD;
				TCPFTRX.PERIOD = CCPFPERIOD;
				TCPFTRX.EMPCODE = EMPCODE;
				TCPFTRX.CPFOWWAGE = TCPFTRX.CPFOWWAGE;
				TCPFTRX.CPFAWWAGE = TCPFTRX.CPFAWWAGE;
			}

			TCPFTRX.ACTUAL_AW_PAID = NCPFAWWAGE_SUB_CEILING;
			TCPFTRX.CPFWAGE = NCPFWAGE;
			TCPFTRX.CPFGROUP = CPFGROUP;
			TCPFTRX.FUND_LEVY = FUND;

			// The fund code S is stored as CLASS1 rather than S.
			if (FUND == "S") // refer to self-employed from income tax
				TCPFTRX.FUND_LEVY = "CLASS1";

			TCPFTRX.AGE = AGEOFEMPLOYEE;
			// Rates are kept as fractions, so 0.2 is stored as 20.
			TCPFTRX.CPF_RATE_EE = EMPEE_PERCENTAGE * 100d;
			TCPFTRX.CPF_RATE_ER = EMPER_PERCENTAGE * 100d;
			// Builds a two-line text with the wage, rate and result for each side, separated by an
			// HTML line break. Each number uses the 0.00 format.
			TCPFTRX.FORMULA = "[CPF Wages$] " + lib.FormatFloat(NCPFWAGE, "0.00").ToString() + " x [EE Rate%]" + lib.FormatFloat(TCPFTRX.CPF_RATE_EE, "0.00").ToString() + " = [Employee Contribution$] " + lib.FormatFloat(EMPLOYEECPFPAY, "0.00").ToString() + "<br />";
			TCPFTRX.FORMULA = TCPFTRX.FORMULA + "[CPF Wages$] " + lib.FormatFloat(NCPFWAGE, "0.00").ToString() + " x [ER Rate%]" + lib.FormatFloat(TCPFTRX.CPF_RATE_ER, "0.00").ToString() + " = [Employer Contribution$] " + lib.FormatFloat(EMPLOYERCPFPAY, "0.00").ToString();
			TCPFTRX.CPFEE = EMPLOYEECPFPAY;
			TCPFTRX.CPFER = EMPLOYERCPFPAY;
			TCPFTRX.Save();
		}

		/// <summary>
		/// Recomputes the OW and AW wage totals on every _CPFTRX row of the current payroll period
		/// from the year-to-date rows for that row's contribution period. It runs after
		/// Calculate_CPF_SHORTFALL restores PERIOD, so it matches the payroll period that
		/// ProcessCPFAMT received.
		/// </summary>
		protected void UpdateProcessCPFAMT()
		{
			double NSUMCPFAW = 0d;
			double NSUMCPFOW = 0d;
			double NSUMACTUAL_AW_PAID = 0d;

			var TCPFTRX = new _CPFTRX(CONNECTIONS, TRANSACTIONS);
			var TYTDEMPL = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

			var strCPFColumns = new List<string>();
			{
				strCPFColumns.Add("CPFOWWAGE");
				strCPFColumns.Add("CPFAWWAGE");
				strCPFColumns.Add("ACTUAL_AW_PAID");
			}

			if (TCPFTRX.LoadByKey(PERIOD, EMPCODE))
			{
				for (var I = 0; I < TCPFTRX.RowCount; I++)
				{
					// The sums are reset for each transaction row, so totals never carry over from
					// one contribution period to the next.
					NSUMCPFOW = 0d;
					NSUMCPFAW = 0d;
					NSUMACTUAL_AW_PAID = 0d;

					TCPFTRX.PERIOD = TCPFTRX.PERIOD;
					TCPFTRX.EMPCODE = TCPFTRX.EMPCODE;
					TCPFTRX.PPERIOD = TCPFTRX.PPERIOD;
					TCPFTRX.CPFWAGE = TCPFTRX.CPFWAGE;
					TCPFTRX.CPFGROUP = TCPFTRX.CPFGROUP;
					TCPFTRX.FUND_LEVY = TCPFTRX.FUND_LEVY;

					if (TYTDEMPL.LoadNearest(EMPCODE, TCPFTRX.PERIOD, strCPFColumns))
					{
						TYTDEMPL.Rewind();
						for (var J = 0; J < TYTDEMPL.RowCount; J++)
						{
							// Only year-to-date rows whose PERIOD equals the row's contribution
							// period count. Each path through the loop advances the cursor once,
							// so every loaded row is visited.
							if (TYTDEMPL.PERIOD != TCPFTRX.PERIOD)
							{
								TYTDEMPL.MoveNext();
							}
							else
							{
								NSUMCPFOW = NSUMCPFOW + TYTDEMPL.CPFOWWAGE;
								NSUMCPFAW = NSUMCPFAW + TYTDEMPL.CPFAWWAGE;
								NSUMACTUAL_AW_PAID = NSUMACTUAL_AW_PAID + TYTDEMPL.ACTUAL_AW_PAID;
								TYTDEMPL.MoveNext();
							}
						}
					}

					TCPFTRX.AGE = TCPFTRX.AGE;
					TCPFTRX.CPF_RATE_EE = TCPFTRX.CPF_RATE_EE;
					TCPFTRX.CPF_RATE_ER = TCPFTRX.CPF_RATE_ER;
					TCPFTRX.FORMULA = TCPFTRX.FORMULA;
					TCPFTRX.CPFEE = TCPFTRX.CPFEE;
					TCPFTRX.CPFER = TCPFTRX.CPFER;
					TCPFTRX.CPFOWWAGE = NSUMCPFOW;
					TCPFTRX.CPFAWWAGE = NSUMCPFAW;

					TCPFTRX.ACTUAL_AW_PAID = TCPFTRX.ACTUAL_AW_PAID;
					// A row for the current period keeps the actual AW that ProcessCPFAMT wrote.
					// Rows for earlier months take the year-to-date sum.
					if (TCPFTRX.PERIOD != PERIOD)
						TCPFTRX.ACTUAL_AW_PAID = NSUMACTUAL_AW_PAID;

					TCPFTRX.Save();
					TCPFTRX.MoveNext();
					// The year-to-date set is cleared so that the next LoadNearest for the next
					// row starts empty.
					if (TYTDEMPL != null && TYTDEMPL.RowCount > 0)
						TYTDEMPL.ClearDataSet();
				}
			}
		}

		/// <summary>
		/// Reprices earlier months of the year for AW, adding each month's change into NEXCESS_EE
		/// and NEXCESS_ER. The current-month fields are saved first, because the loop reuses them
		/// for every month, and they are restored at the end.
		/// </summary>
		protected void Calculate_CPF_SHORTFALL()
		{
			NEXCESS_EE = 0d;
			NEXCESS_ER = 0d;
			NTMPWAGE = 0d;

			NTMP_NCURRENTEMPEECPF = NCURRENTEMPEECPF;
			NTMP_NCURRENTEMPERCPF = NCURRENTEMPERCPF;
			NTMP_NCPFORDWAGE = NCPFORDWAGE;
			NTMP_NCURRENTOWWAGE = NCURRENTOWWAGE;
			NTMP_NCPFAWWAGE_SUB_CEILING = NCPFAWCAP;

			NCURRENTEMPEECPF = 0d;
			NCURRENTEMPERCPF = 0d;
			// The AW amount still to be spread over the months becomes the working wage. The
			// current-month amounts are zeroed so each month's difference is taken against nothing
			// already posted.
			NCPFWAGE = NYTDACTAWWAGE_200701;
			NCPFAWWAGE_SUB_CEILING = NYTDACTAWWAGE_200701;
			NCPFORDWAGE = 0d;
			NCURRENTOWWAGE = 0d;
			NCURRENT_ACTAWWAGE = 0d;
			NCURRENT_ACTOWWAGE = 0d;

			OLDPERIOD = PERIOD;

			// "200701"
			string STMPDATE = PERIOD.Substring(0, 4) + "01";
			double nctawwage;
			double PREVMTH_CUMACTUALWAGE = 0d;
			double TMP_AW = 0d;
			double WAGES_CAP = 0d;

			var TYTDEMPL = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
			var strYTDCpfWageClass = new List<string>();
			strYTDCpfWageClass.Add("CPFAWWAGE");
			strYTDCpfWageClass.Add("ACTUAL_AW_PAID");

			if (TYTDEMPL.LoadNearestByPeriodGrp(EMPCODE, STMPDATE, strYTDCpfWageClass))
			{
				TYTDEMPL.Rewind();
				for (var I = 0; I < TYTDEMPL.RowCount; I++)
				{
					// ***** Parse YTD PERIOD: 201807 ***** //
					try
					{
						// Periods are yyyyMM strings compared as integers, for example 201807. The
						// walk stops at the first row at or after the current period. A
						// non-numeric period is rethrown with the period message.
						if (int.Parse(TYTDEMPL.PERIOD) >= int.Parse(OLDPERIOD))
						{
							break;
						}
					}
					catch (Exception ex)
					{
						throw new Exception("TableYTDEMPL.PERIOD data error. Cpf.cs(ln:5244). " + ex.Message);
					}

					if (IsExcessCPF)
					{ // ***** logic on if cpf amount till this month is already exceed the max wage, will only use remaining wage to calculate

						// In excess mode, WAGES_CAP is CPFMAX minus the cumulative actual AW up to
						// this month. Months still under the cap are skipped.
						PREVMTH_CUMACTUALWAGE = PREVMTH_CUMACTUALWAGE + TYTDEMPL.ACTUAL_AW_PAID;
						WAGES_CAP = CPFMAX - PREVMTH_CUMACTUALWAGE;
						if (WAGES_CAP >= 0d)
						{
							TYTDEMPL.MoveNext();
							continue;
						}

						// A month is repriced only while NCPFMAXBALANCE is negative. With CPFMAX
						// 10000 and cumulative AW 12000, the wage is -2000 and TMP_AW becomes
						// -2000. If the next month reaches 13000, it is -3000 + 2000 = -1000.
						if (NCPFMAXBALANCE < 0d)
						{

							PERIOD = TYTDEMPL.PERIOD;
							NTMPWAGE = WAGES_CAP + Math.Abs(TMP_AW);
							nctawwage = NTMPWAGE;
							NYTDACTAWWAGE_200701 = 0d;
							NCPFMAXBALANCE = NCPFMAXBALANCE + Math.Abs(WAGES_CAP);
							TMP_AW = TMP_AW + WAGES_CAP;
						}
						else
						{
							TYTDEMPL.MoveNext();
							continue;
						}
					}
					else
					{
						// Outside excess mode, NYTDACTAWWAGE_200701 is handed out month by month
						// up to each month's gap between CPFAWWAGE and ACTUAL_AW_PAID. With 3000
						// and gaps of 1500 and 2500, January gets 1500, February gets 1500, and
						// the walk then stops.
						if (NYTDACTAWWAGE_200701 <= 0d)
						{
							break;
						}
						else
						{ // calculate AW wage
							nctawwage = TYTDEMPL.CPFAWWAGE - TYTDEMPL.ACTUAL_AW_PAID;

							PERIOD = TYTDEMPL.PERIOD;
							if (nctawwage <= 0d)
							{
								TYTDEMPL.MoveNext();
								continue;
							}
							else
							{ // let take out the current wage to calcualte the excess
								if (NYTDACTAWWAGE_200701 > nctawwage)
								{
									NYTDACTAWWAGE_200701 = NYTDACTAWWAGE_200701 - nctawwage;
									NTMPWAGE = nctawwage;
								}
								else
								{
									NTMPWAGE = NYTDACTAWWAGE_200701;
									nctawwage = NTMPWAGE;
									NYTDACTAWWAGE_200701 = 0;
								}
							}
						}

					}

					// This order is needed: the fund code sets CFUND, CheckCPFGroup200701
					// positions TableCPF, and CheckCPFParaNewCPF2 reads that row.
					GetCPFFund_Code(TYTDEMPL.PERIOD);
					NCPFAWWAGE_SUB_CEILING = NTMPWAGE;
					NCPFWAGE = NCPFAWWAGE_SUB_CEILING;
					CheckCPFGroup200701(CFUND);

					// PERIOD now holds the month being repriced, so the band is chosen from that
					// month's OW limit, or from 5000 before 201601, not from the AW amount.
					if (int.Parse(PERIOD) >= int.Parse("201601"))
					{
						CheckCPFParaNewCPF2(GetOWWAGELIMIT(TYTDEMPL.PERIOD));
					}
					else
					{
						CheckCPFParaNewCPF2(5000);
					}

					// The extra rates are divided by 100 before being added, so 2 on top of 0.17
					// gives 0.19.
					EMPER_PERCENTAGE = EMPER_PERCENTAGE + (EMPER_VPERCENTAGE / 100d);
					EMPEE_PERCENTAGE = EMPEE_PERCENTAGE + (EMPEE_VPERCENTAGE / 100d);

					Get_CPF_NewContribution();

					// Each month is recorded under the payroll period (OLDPERIOD), with its own
					// month as the contribution period.
					ProcessCPFAMT(OLDPERIOD, CPFGROUP.ToString(), CFUND, PERIOD);

					NEXCESS_EE = NEXCESS_EE + EMPLOYEECPFPAY;
					NEXCESS_ER = NEXCESS_ER + EMPLOYERCPFPAY;

					TYTDEMPL.MoveNext();
				}

			}
			strYTDCpfWageClass.Clear();

			// NCPFAWWAGE_SUB_CEILING is put back from NCPFAWCAP only when that value is positive.
			// Otherwise it keeps the last month's amount.
			NCURRENTEMPEECPF = NTMP_NCURRENTEMPEECPF;
			NCURRENTEMPERCPF = NTMP_NCURRENTEMPERCPF;
			NCPFORDWAGE = NTMP_NCPFORDWAGE;
			NCURRENTOWWAGE = NTMP_NCURRENTOWWAGE;

			if (NCPFAWCAP > 0d)
				NCPFAWWAGE_SUB_CEILING = NCPFAWCAP;

			PERIOD = OLDPERIOD;

			UpdateProcessCPFAMT();
		}

		/// <summary>
		/// Returns true, and sets USE_OLDCPF, only when year-to-date AW differs from actual AW, the
		/// sub-ceiling AW is nonzero, and PERIOD falls from 201109 to 201112 inclusive.
		/// </summary>
		protected bool CheckBackCPF201109()
		{
			bool functionReturnValue = false;
			USE_OLDCPF = false;

			try
			{
				if (NYTDAWWAGE - NYTDACTAWWAGE != 0 && NCPFAWWAGE_SUB_CEILING != 0 && int.Parse(PERIOD) >= int.Parse("201109") && int.Parse(PERIOD) <= int.Parse("201112"))
					functionReturnValue = true;
				else
					functionReturnValue = false;
			}
			catch (Exception ex)
			{
				throw new Exception("PERIOD data error. Cpf.cs(ln:5312). " + ex.Message);
			}

			if (functionReturnValue == true)
				USE_OLDCPF = true;

			return functionReturnValue;
		}

		/// <summary>
		/// Positions TableCPF on the rate row for this period, category and age, and returns
		/// whether one was found. Both contribution fields are zeroed first so that values from an
		/// earlier call are not reused.
		/// </summary>
		protected bool CheckCPFGroup200701(string CCPF_CAT)
		{
			bool functionReturnValue = false;
			//This function check the CPF items for this employee (based on his/her category and age) from the CPF table

			int Year = 0;
			EMPLOYEECPFPAY = 0;
			EMPLOYERCPFPAY = 0;

			try
			{
				// Maps the period to the table year. For example, 201310 gives 2014, 201605 gives
				// 2017, 201104 gives CPFYEAR + 1, and 200903 gives 2009.
				Year = CPFYEAR;
				if (int.Parse(PERIOD) >= int.Parse("201401") && int.Parse(PERIOD) <= int.Parse("201412"))
				{
					Year = 2015;
				}
				else if (int.Parse(PERIOD) >= int.Parse("201209") && int.Parse(PERIOD) <= int.Parse("201312"))
				{
					Year = 2014;
				}
				else if (int.Parse(PERIOD) >= int.Parse("201109") && int.Parse(PERIOD) <= int.Parse("201112"))
				{
					Year = 2013;
				}
				else if (int.Parse(PERIOD) >= int.Parse("201201") && int.Parse(PERIOD) <= int.Parse("201208"))
				{
					Year = 2013;
				}
				else if (int.Parse(PERIOD) >= int.Parse("201501") && int.Parse(PERIOD) <= int.Parse("201612"))
				{
					Year = Convert.ToInt16(PERIOD.Substring(0, 4)) + 1;
				}
				else if (int.Parse(PERIOD) >= int.Parse("201103") && int.Parse(PERIOD) <= int.Parse("201108"))
				{
					Year = Year + 1;
				}
				else
				{
					Year = Convert.ToInt16(PERIOD.Substring(0, 4));
				}

				// From 201009 onward the second table set is read, and before that the first.
				if (int.Parse(PERIOD) >= int.Parse("201009"))
				{
					TableCPF = new _CPFNEW(CONNECTIONS, TRANSACTIONS, "2");
				}
				else
					TableCPF = new _CPFNEW(CONNECTIONS, TRANSACTIONS, "1");
			}
			catch (Exception ex)
			{
				throw new Exception("PERIOD data error. Cpf.cs(ln:5338). " + ex.Message);
			}

			if (TableCPF.LoadByKey(Year.ToString(), CCPF_CAT) == true)
			{
				TableCPF.Rewind();
				for (int nCount = 0; nCount < TableCPF.RowCount; nCount++)
				{
					// The first row whose age range contains the employee wins. AGE_TO of 0
					// matches any age. The cursor is left on the matching row for
					// CheckCPFParaNewCPF2 to read.
					if ((AGEOFEMPLOYEE >= TableCPF.AGE_FROM && AGEOFEMPLOYEE <= TableCPF.AGE_TO) || TableCPF.AGE_TO == 0d)
					{
						functionReturnValue = true;
						break;
					}
					else
					{
						TableCPF.MoveNext();
					}
				}
			}

			return functionReturnValue;
		}

		/// <summary>
		/// Picks the band and its rates by comparing the argument against the current TableCPF
		/// row's salary limits, from highest to lowest. The argument hides the NTMPWAGE field.
		/// </summary>
		protected void CheckCPFParaNewCPF2(double NTMPWAGE)
		{
			// set the minus to zero firstly
			PLUSAMOUNT_ER = 0d;
			PLUSAMOUNT_EE = 0d;
			MINUSWAGES_ER = 0d;
			MINUSWAGES_EE = 0d;
			MAX_CPF1 = 0d;
			MAX_CPF2 = 0d;

			// Only group 5 sets MAX_CPF1 and MAX_CPF2 here. Groups 1 to 4 set the add and minus
			// amounts instead, and those are zeroed above for every band.
			if ((NTMPWAGE > TableCPF.SALARY_TO5))
			{
				CPFGROUP = 5d;
				EMPER_PERCENTAGE = TableCPF.S5_OW_ER;
				EMPEE_PERCENTAGE = TableCPF.S5_AW_EE;
				MAX_CPF1 = TableCPF.S5_MAXWAGE_ER;
				MAX_CPF2 = TableCPF.S5_MAXWAGE_EE;
			}
			else if ((NTMPWAGE > TableCPF.SALARY_TO4))
			{
				CPFGROUP = 4d;
				EMPER_PERCENTAGE = TableCPF.S4_ER;
				EMPEE_PERCENTAGE = TableCPF.S4_EE;
				PLUSAMOUNT_ER = TableCPF.S4_ADD_ER;
				PLUSAMOUNT_EE = TableCPF.S4_ADD_EE;
				MINUSWAGES_ER = TableCPF.S4_MINUS_ER;
				MINUSWAGES_EE = TableCPF.S4_MINUS_EE;
			}
			else if ((NTMPWAGE > TableCPF.SALARY_TO3))
			{
				CPFGROUP = 3d;
				EMPER_PERCENTAGE = TableCPF.S3_ER;
				EMPEE_PERCENTAGE = TableCPF.S3_EE;
				PLUSAMOUNT_ER = TableCPF.S3_ADD_ER;
				PLUSAMOUNT_EE = TableCPF.S3_ADD_EE;
				MINUSWAGES_ER = TableCPF.S3_MINUS_ER;
				MINUSWAGES_EE = TableCPF.S3_MINUS_EE;

			}
			else if ((NTMPWAGE > TableCPF.SALARY_TO2))
			{
				CPFGROUP = 2d;
				EMPER_PERCENTAGE = TableCPF.S2_ER;
				EMPEE_PERCENTAGE = TableCPF.S2_EE;
				PLUSAMOUNT_ER = TableCPF.S2_ADD_ER;
				PLUSAMOUNT_EE = TableCPF.S2_ADD_EE;
				MINUSWAGES_ER = TableCPF.S2_MINUS_ER;
				MINUSWAGES_EE = TableCPF.S2_MINUS_EE;
			}
			else if ((NTMPWAGE > TableCPF.SALARY_TO1))
			{
				CPFGROUP = 1d;
				EMPER_PERCENTAGE = TableCPF.S1_ER;
				EMPEE_PERCENTAGE = TableCPF.S1_EE;
				PLUSAMOUNT_ER = TableCPF.S1_ADD_ER;
				PLUSAMOUNT_EE = TableCPF.S1_ADD_EE;
				MINUSWAGES_ER = TableCPF.S1_MINUS_ER;
				MINUSWAGES_EE = TableCPF.S1_MINUS_EE;
			}
			else if ((NTMPWAGE < TableCPF.SALARY_TO1))
			{
				// This branch needs the wage to be strictly below SALARY_TO1. A wage exactly equal
				// to it matches no branch, so CPFGROUP and both rates keep their earlier values.
				CPFGROUP = 0d;
				EMPER_PERCENTAGE = 0d;
				EMPEE_PERCENTAGE = 0d;
			}

			// ***** Select CPF Grp 5 when CPF is 20% Wage - 27 April 2022 ***** //
			if (_TORMENEX_ENABLED && _CPF_20_PERCENT && NCPFWAGE >= 1d && (CYCLE == "B" || CYCLE == "S"))
			{
				// The 20% condition forces group 5 whatever band was chosen, and writes a
				// CPF_20_PERCENT wage item so later runs can detect it.
				CPFGROUP = 5d;
				EMPER_PERCENTAGE = TableCPF.S5_OW_ER;
				EMPEE_PERCENTAGE = TableCPF.S5_AW_EE;
				MAX_CPF1 = TableCPF.S5_MAXWAGE_ER;
				MAX_CPF2 = TableCPF.S5_MAXWAGE_EE;

				Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "CPF_20_PERCENT", -1, 0, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY,
					_EMPLOYER_CPF_REF, "", "", "", 0, 0, 0, 0, 0, "", "20% CPF CALCULATION", 0, 0, 0, 0, 0, 0, 0, 0, 0, TRIAL_RUN, BATCH_GROUP);
			}
			else if (!_RELOADBASIC) // ***** P_HTRX - Refer to CPF 20% - 02 May 2022 **** //
			{
				// If the 20% condition does not hold and _RELOADBASIC is false, an existing
				// CPF_20_PERCENT item for this period, cycle and employee still forces group 5.
				var P_HTRXItem = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
				if (P_HTRXItem.LoadByKey(PERIOD, CYCLE, EMPCODE, "CPF_20_PERCENT", TRIAL_RAN))
				{
					CPFGROUP = 5d;
					EMPER_PERCENTAGE = TableCPF.S5_OW_ER;
					EMPEE_PERCENTAGE = TableCPF.S5_AW_EE;
					MAX_CPF1 = TableCPF.S5_MAXWAGE_ER;
					MAX_CPF2 = TableCPF.S5_MAXWAGE_EE;
				}

				P_HTRXItem = null;
			}
			// ***** End P_HTRX ***** //

			MAX_CPF1 = TableCPF.S5_MAXWAGE_ER;
			MAX_CPF2 = TableCPF.S5_MAXWAGE_EE;

			// Rates above 1 are read as whole percents, so 17 becomes 0.17. A rate of 1 or less is
			// left as it is.
			if (EMPER_PERCENTAGE > 1d)
				EMPER_PERCENTAGE = EMPER_PERCENTAGE / 100d;

			if (EMPEE_PERCENTAGE > 1d)
				EMPEE_PERCENTAGE = EMPEE_PERCENTAGE / 100d;
		}

		/// <summary>
		/// Returns NVALUE capped at a limit chosen by period. For example, 201105 gives 4500, so
		/// 6000 becomes 4500. VOL funds use GetOWCapping instead.
		/// </summary>
		protected double GetOWLimitCurrent(string CPERIOD, double NVALUE)
		{
			double functionReturnValue = 0d;

			double MAXLIMIT;
			try
			{
				if (int.Parse(CPERIOD.Substring(0, 4)) <= int.Parse("2003"))
				{
					MAXLIMIT = 6000;
				}
				else if (CPERIOD.Substring(0, 4) == "2004")
				{
					MAXLIMIT = 5500;
				}
				else if (CPERIOD.Substring(0, 4) == "2005")
				{
					MAXLIMIT = 5000;
				}
				else if (int.Parse(CPERIOD) >= int.Parse("201601"))
				{
					MAXLIMIT = GetOWWAGELIMIT(CPERIOD);
				}
				else if (int.Parse(CPERIOD) >= int.Parse("201109"))
				{
					MAXLIMIT = 5000;
				}
				else
				{
					MAXLIMIT = 4500;
				}
			}
			catch (Exception ex)
			{
				throw new Exception("CPERIOD data error. Cpf.cs(ln:5491). " + ex.Message);
			}

			// VOL FUND
			if (FUND_LEVY != null && FUND_LEVY != "" && FUND_LEVY.Length >= 3 && FUND_LEVY.Substring(0, 3) == "VOL")
			{
				// GetOWCapping runs twice here, and each call also sets Com.OWWAGEMAX.
				if (NVALUE > GetOWCapping(CPERIOD))
				{
					functionReturnValue = GetOWCapping(CPERIOD);
				}
				else
				{
					functionReturnValue = NVALUE;
				}
			}
			else if (NVALUE > MAXLIMIT)
			{
				functionReturnValue = MAXLIMIT;
			}
			else
			{
				functionReturnValue = NVALUE;
			}

			return functionReturnValue;
		}

		/// <summary>
		/// Derives a wage cap as MAX_CPF2 divided by the employee rate. Before 200707 the rate is
		/// taken as a whole percent and afterwards as a fraction, so 1000 at 0.2 gives 5000. A zero
		/// rate leaves 0, which the floors below raise.
		/// </summary>
		protected double GetOWCapping(string PERIOD)
		{
			double VALUE = 0d;

			try
			{
				if (int.Parse(PERIOD) < int.Parse("200707"))
				{
					if (EMPEE_PERCENTAGE != 0)
					{
						VALUE = (MAX_CPF2 * 100) / EMPEE_PERCENTAGE;
					}
				}
				else
				{
					if (EMPEE_PERCENTAGE != 0)
					{
						VALUE = (MAX_CPF2 * 100) / (EMPEE_PERCENTAGE * 100d);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("GetOWCapping/PERIOD data error. Cpf.cs(ln:5530). " + ex.Message);
			}

			try
			{
				Com.OWWAGEMAX = GetOWWAGELIMIT(PERIOD);
				// Convert.ToInt32 rounds to the nearest whole number, with halves going to even.
				// Any exception here is rethrown with the PERIOD message.
				VALUE = Convert.ToInt32(VALUE);
				if (int.Parse(PERIOD) >= int.Parse("201601"))
				{
					if (VALUE < GetOWWAGELIMIT(PERIOD))
						VALUE = GetOWWAGELIMIT(PERIOD);
				}
				else if (int.Parse(PERIOD) >= int.Parse("201109"))
				{
					if (VALUE < 5000)
						VALUE = 5000;
				}
				else
				{
					if (VALUE < 4500)
						VALUE = 4500;
				}
			}
			catch (Exception ex)
			{
				throw new Exception("PERIOD data error. Cpf.cs(ln:5545). " + ex.Message);
			}

			return VALUE;
		}

		/// <summary>
		/// Same calculation as the overload above, but it uses the PERIOD field and does not set
		/// Com.OWWAGEMAX.
		/// </summary>
		protected double GetOWCapping()
		{
			double VALUE = 0d;

			try
			{
				if (int.Parse(PERIOD) < int.Parse("200707"))
				{
					if (EMPEE_PERCENTAGE != 0d)
					{
						VALUE = (MAX_CPF2 * 100d) / EMPEE_PERCENTAGE;
					}
				}
				else
				{
					if (EMPEE_PERCENTAGE != 0d)
					{
						VALUE = (MAX_CPF2 * 100d) / (EMPEE_PERCENTAGE * 100d);
					}
				}
				VALUE = Convert.ToInt32(VALUE);
				if (int.Parse(PERIOD) >= int.Parse("201601"))
				{
					if (VALUE < GetOWWAGELIMIT(PERIOD))
						VALUE = GetOWWAGELIMIT(PERIOD);
				}
				else if (int.Parse(PERIOD) >= int.Parse("201109"))
				{
					if (VALUE < 5000d)
						VALUE = 5000d;
				}
				else
				{
					if (VALUE < 4500d)
						VALUE = 4500d;
				}
			}
			catch (Exception ex)
			{
				throw new Exception("GetOWCapping/PERIOD data error. Cpf.cs(ln:5571). " + ex.Message);
			}

			return VALUE;
		}
	}
}
