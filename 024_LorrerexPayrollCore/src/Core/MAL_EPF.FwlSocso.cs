/*
 * Works out, for one payroll period, an employee's foreign worker levy and SOCSO contributions,
 * reading and writing the MAL_EPF instance's fields rather than passing values. DoStdFWL decides
 * how many days of the month the levy covers (iDay) and whether it is prorated, using pass issue,
 * expiry and cancel dates, hire date and PR approval. CalPayTrxFWL uses the Fund_Levy code to
 * choose between a PR conversion that prorates CPF wages and a levy amount from Check_FWL_Wage,
 * which it splits at an FWL change date when one falls in PERIOD. CalPayTrx_SOCSO takes employer
 * and employee SOCSO amounts from the MY_SOCSO table or from fixed values, by wage, class and
 * period. In most paths it nets them against amounts already taken this period and leaves them in
 * _SOCSO_EmpEr and _SOCSO_EmpEe. Months are compared as year*12+month, and PERIOD is read as a
 * yyyyMM string.
 */
using System;



namespace Lorrerex.PayrollCore.Core
{
	public partial class MAL_EPF
	{
		#region Methods

		/// <summary>
		/// Sets iDay, iDay2/iYear2/iMonth2, bIsLevy_Mid and bIsProrateFund by testing cases in a
		/// fixed order, where the first match wins: pass cancelled this month, end month at pass
		/// expiry, end month in PERIOD, pass expiring this month, start and end in one month, pass
		/// issued in PERIOD, end month in PERIOD again; anything else is not prorated. A PR
		/// approval in PERIOD then overrides the result. Some branches read iDay or iDay2 before
		/// writing them, so their values on entry matter.
		/// </summary>
		protected void DoStdFWL()
		{
			// Creates the library helper on first use, before the DaysInMonth calls below.
			if (_LibObj == null)
				_LibObj = new Lorrerex.PayrollCore.Lib.Library();
		
			// Cancelled pass whose cancel month is nYear/nMonth: the levy stops the day before
			// cancellation, so iDay2 and iDay become cancel day minus 1. A date after 1900-01-01
			// counts as set.
			if ((this.Emp_Pass_Cancel > DateTime.Parse("01/01/1900")) && (this.nYear * 12 + this.nMonth == this.iCancelYear * 12 + this.iCancelMonth))
			{
				this.bIsLevy_Mid = true;
				this.iYear2 = this.iCancelYear;
				this.iMonth2 = this.iCancelMonth;
				this.iDay2 = (this.iCancelDay - 1);
				this.iDay = (this.iCancelDay - 1);
				// If the pass was also issued that month, only issue day to the day before cancel
				// counts, inclusive: issued on the 3rd and cancelled on the 15th gives iDay2 14
				// and iDay 14 - 3 + 1 = 12. Otherwise, if iYear/iMonth is that month, the count
				// starts from the hire day instead.
				if (this.iYear2 * 12 + this.iMonth2 == this.iEmpPassIssueYear * 12 + this.iEmpPassIssueMonth)
					this.iDay = this.iDay2 - this.iEmpPassIssueDay + 1;
				else
					if (this.iYear2 * 12 + this.iMonth2 == this.iYear * 12 + this.iMonth)
						this.iDay = this.iDay2 - this.Hired_Date.Day + 1;
			}
			
			else
				if ((this.iYear2 * 12 + this.iMonth2 == this.iEmpPassExpYear * 12 + this.iEmpPassExpMonth) &&
			    (this.nYear * 12 + this.nMonth == this.iEmpPassExpYear * 12 + this.iEmpPassExpMonth) &&
			    (this.iYear2 * 12 + this.iMonth2 != this.iYear * 12 + this.iMonth))
			{
				// End month and nYear/nMonth are both the expiry month, and the end month differs
				// from iYear/iMonth: the levy runs to the expiry day. Expiry on the month's last
				// day is a full month, so proration is switched off.
				this.iDay = this.iEmpPassExpDay;
				this.bIsLevy_Mid = true;
				if (LibObj.DaysInMonth(this.iEmpPassExpMonth, this.iEmpPassExpYear) == this.iDay)
					this.bIsProrateFund = false;
			}
			else
				if ((this.iYear2 * 12 + this.iMonth2 == int.Parse(this.PERIOD.Substring(0, 4)) * 12 + int.Parse(this.PERIOD.Substring(4, 2))) &&
			    (this.iYear2 * 12 + this.iMonth2 != this.iYear * 12 + this.iMonth))
			{
				// End month is PERIOD: with no cancel date, the levy runs to iDay2, and a full
				// month again means no proration. With a cancel date in another month, proration
				// is turned off.
				if (this.Emp_Pass_Cancel == DateTime.Parse("01/01/1900") || this.Emp_Pass_Cancel == null)
				{
					this.iDay = this.iDay2;
					this.bIsLevy_Mid = true;
					if (LibObj.DaysInMonth(this.iMonth2, this.iYear2) == this.iDay) this.bIsProrateFund = false;
				}
				else
				{
					this.bIsProrateFund = false;
				}
			}
			else
				if ( this.Emp_Pass_Expiry > DateTime.Parse("01/01/1900") && this.nYear * 12 + this.nMonth == this.iEmpPassExpYear * 12 + this.iEmpPassExpMonth )
				{
					// Pass expires in nYear/nMonth: counted as in the cancel case, except that the
					// last levy day is the expiry day itself, not the day before.
					this.bIsLevy_Mid = true;
					this.iYear2 = this.iEmpPassExpYear;
					this.iMonth2 = this.iEmpPassExpMonth;
					this.iDay2 = this.iEmpPassExpDay;
					this.iDay = this.iEmpPassExpDay;
					if (this.iYear2 * 12 + this.iMonth2 == this.iEmpPassIssueYear * 12 + this.iEmpPassIssueMonth)
						this.iDay = this.iDay2 - this.iEmpPassIssueDay + 1;
					else
						if (this.iYear2 * 12 + this.iMonth2 == this.iYear * 12 + this.iMonth)
							this.iDay = this.iDay2 - this.Hired_Date.Day + 1;
				}
				else
					if (this.iYear2 * 12 + this.iMonth2 == this.iYear * 12 + this.iMonth)
					{
						// Start and end fall in one month: iDay holds the start day here and
						// becomes an inclusive count. For example, start 10 and end 25 give 25 -
						// 10 + 1 = 16.
						this.iDay = (this.iDay2 - this.iDay) + 1;
						this.bIsLevy_Mid = true;
					} else if (this.iEmpPassIssueYear * 12 + this.iEmpPassIssueMonth == int.Parse(this.PERIOD.Substring(0, 4)) * 12 + int.Parse(this.PERIOD.Substring(4, 2)))
		     		{
		     			// Pass issued in PERIOD: a renewal ("T") is levied in full. Otherwise the
		     			// days run from the issue day to month end, inclusive: issued on the 21st
		     			// of a 30-day month gives 10, and issued on the 1st gives the whole month
		     			// with no proration.
		     			if (this.sRenewal == "T")
		     			{
		     				this.bIsProrateFund = false;
		     			}
		     			else
		     			{
		     				this.iDay = LibObj.DaysInMonth(this.iEmpPassIssueMonth, this.iEmpPassIssueYear) - this.iEmpPassIssueDay + 1;
		     				this.bIsLevy_Mid = true;
		     				if (LibObj.DaysInMonth(this.iEmpPassIssueMonth, this.iEmpPassIssueYear) == this.iDay)
		     					this.bIsProrateFund = false;
		     			}
		     		}
					else if (this.iYear2 * 12 + this.iMonth2 == int.Parse(this.PERIOD.Substring(0, 4)) * 12 + int.Parse(this.PERIOD.Substring(4, 2)))
					{
						// End month is PERIOD: the levy runs up to iDay2. Any other case falls to
						// the else below and is not prorated.
						this.iDay = this.iDay2;
						this.bIsLevy_Mid = true;
						if (LibObj.DaysInMonth(this.iMonth2, this.iYear2) == this.iDay)
							this.bIsProrateFund = false;
					}
						else
							this.bIsProrateFund = false;
			
			// Runs whichever branch matched: a PR approval in PERIOD marks the conversion and
			// levies up to the day before approval, always prorated. For example, approval on the
			// 12th gives iDay 11. PERIOD must start with six digits or int.Parse throws.
			if (this.iPR_ApproveYear * 12 + this.iPR_ApproveMonth == int.Parse(this.PERIOD.Substring(0, 4)) * 12 + int.Parse(this.PERIOD.Substring(4, 2)))
			{
				this.bIs_FWL_Convert_PR = true;
				this.iDay = this.iPR_ApproveDay - 1;
				this.bIsLevy_Mid = true;
				this.bIsProrateFund = true;
			}
			
			return;
		}
		
		/// <summary>
		/// Returns the period's levy amount and, as side effects, sets CPF_Wage,
		/// nProrate_CPFOW_Factor, nSINDA_Wage, IsGetMthCPF and bIs_FWL_Convert_PR, and may replace
		/// Fund_Levy. The factor starts at 1 and is capped at 1 on exit. NONE and PR codes prorate
		/// CPF wages from the PR approval date. Codes outside the listed exclusion set go through
		/// Check_FWL_Wage, and excluded codes leave the levy at 0.
		/// </summary>
		private double CalPayTrxFWL()
		{
			double dFWL = 0;
			this.nProrate_CPFOW_Factor = 1.00;
		
			// ComObj is given the company and profile codes before its working-day calls below.
			ComObj.CODE5 = _CODE5;
			ComObj.PROFILECODE = _ProfileCode;
		
			this.GetMthCPF();
			
			dFWL = 0;
			// Working days of the whole month; this is the denominator for a new hire's proration,
			// and 0 skips that branch.
			nWKDay = this.GetWorkingDay_EndMonth();
			
			this.nSINDA_Wage = 0;
			// && binds tighter than ||, so the approval-month test applies only to PR_ER. NONE and
			// PR always get the SINDA wage, which is the CPF ordinary and additional wages plus
			// the PR ones.
			if (Fund_Levy=="NONE" || Fund_Levy=="PR" || Fund_Levy=="PR_ER" && this.PR_Approve_Date.Year.ToString() + this.PR_Approve_Date.Month.ToString().PadLeft(2,'0') == this.PERIOD)
				this.nSINDA_Wage = this.CPFAW_Wage + this.CPFOrd_Wage + this.nCPF_PR_OWages + this.nCPF_PR_AWages;
		
			
			// NONE with no PR approval date means no levy and no CPF conversion, so 0 is returned
			// at once. A NONE code whose approval falls in another month passes on and, since NONE
			// is not in the exclusion list below, reaches the levy branch.
			if ( (Fund_Levy=="NONE") && ( this.PR_Approve_Date == DateTime.Parse("01/01/1900") || this.PR_Approve_Date == null ) )
			   return dFWL;
		
			if ( Fund_Levy=="NONE" && this.PR_Approve_Date.Year.ToString() + this.PR_Approve_Date.Month.ToString().PadLeft(2,'0') == this.PERIOD )
			{
				this.IsGetMthCPF = true;
				this.bIs_FWL_Convert_PR = true;
				
				// Hired this period and approved after hiring: working days are counted from
				// approval to termination if it falls in the period, otherwise to period end, and
				// divided by the month's working days, e.g. 11 of 22 gives 0.5. A count above
				// nWKDay leaves the factor at 1.
				if ( this.Hired_Date.Year.ToString() + this.Hired_Date.Month.ToString().PadLeft(2,'0') == this.PERIOD && this.nWKDay != 0 && this.PR_Approve_Date > this.Hired_Date)
				{
					if ( this.Termination_Date >= this.PeriodStartDate && this.Termination_Date <= this.PeriodEndDate )
						this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.Termination_Date);
					else
						this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.PeriodEndDate);
					
					if (this.nWorkingDay <= this.nWKDay)
						this.nProrate_CPFOW_Factor = (this.nWorkingDay / this.nWKDay);
				}
				else
					if ( this.PR_Approve_Date > this.Hired_Date)
					{
						this.bIs_FWL_Convert_PR = true;
				
						if ( this.Termination_Date >= this.PeriodStartDate && this.Termination_Date <= this.PeriodEndDate )
							this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.Termination_Date);
						else
							this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.PeriodEndDate);
							
						// Hired earlier: the same day count is divided by the working days of both
						// half-month periods. An approval on or before the hire date keeps the
						// factor at 1.
						this.nProrate_CPFOW_Factor = (this.nWorkingDay / (this.WorkDaySHalf + this.WorkDayFHalf));
					}
				
				// The CPF wage sums the stored and current ordinary and additional wages.
				this.CPF_Wage = (double) this.CPFOrd_Wage + (double) this.CPFAW_Wage + (double) this.nCurrentAWWage + (double) this.nCurrentOWWage;
			}
			else
				if (Fund_Levy=="PR" || ( Fund_Levy=="PR_ER" && (this.PR_Approve_Date >= this.PeriodStartDate && this.PR_Approve_Date <= this.PeriodEndDate)))
				{
					// PR, or PR_ER approved within PeriodStartDate..PeriodEndDate: prorated the
					// same way as the NONE case above.
					this.IsGetMthCPF = true;
					this.bIs_FWL_Convert_PR = true;

					if ( this.Hired_Date.Year.ToString() + this.Hired_Date.Month.ToString().PadLeft(2,'0') == this.PERIOD && this.nWKDay != 0 && this.PR_Approve_Date > this.Hired_Date)
					{
						if ( this.Termination_Date >= this.PeriodStartDate && this.Termination_Date <= this.PeriodEndDate )
							this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.Termination_Date); 
						else
							this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.PeriodEndDate); 

						if ( this.nWorkingDay <= this.nWKDay)
							this.nProrate_CPFOW_Factor = ( this.nWorkingDay / this.nWKDay ); 
					}
					else
						if ( this.PR_Approve_Date > this.Hired_Date)
						{
							if ( this.Termination_Date >= this.PeriodStartDate && this.Termination_Date <= this.PeriodEndDate )
								this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.Termination_Date); 
							else
								this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.PeriodEndDate); 

							this.nProrate_CPFOW_Factor = ( this.nWorkingDay / ( this.WorkDaySHalf + this.WorkDayFHalf ) );
						}
					
					this.CPF_Wage = (double) this.CPFOrd_Wage + (double) this.CPFAW_Wage + (double) this.nCurrentAWWage + (double) this.nCurrentOWWage;
				}
			else
				if (Fund_Levy!="PR_ER" && Fund_Levy!="PR" && Fund_Levy!="CSM" && Fund_Levy!="PEN" && 
				    Fund_Levy!="NPE" && Fund_Levy!="MPF" && Fund_Levy!="FIX" && Fund_Levy!="VOL1" &&
				    Fund_Levy!="VOL2" && Fund_Levy!="VOL3" && Fund_Levy!="VOL4" && Fund_Levy!="VOL5" && Fund_Levy!="CLASS1" &&
				    Fund_Levy!="COW")
				{
					// Levy path for any code not in the list above. dateStartDate and dateEndDate
					// span the first to the last day of nMonth/nYear.
					dFWL = 0;
					
					if (_LibObj == null)
						_LibObj = new Lorrerex.PayrollCore.Lib.Library();
					
					this.dateStartDate = LibObj.ResetDateTime(this.nMonth.ToString(), this.nYear.ToString(), "01");
					// If a change date is set and lies after this month end, the change has not
					// yet taken effect, so Fund_Levy is replaced by FWL1ToFWL2 for this and later
					// steps.
					this.dateEndDate = LibObj.ResetDateTime(this.nMonth.ToString(), this.nYear.ToString(), LibObj.DaysInMonth(nMonth,nYear).ToString());

					/*------------------------FWL Change Date--------------------------*/
					if ( this.FWLChgDate != DateTime.Parse("01/01/1900") && this.FWL1ToFWL2 != "" && this.FWLChgDate > this.dateEndDate )
						Fund_Levy = this.FWL1ToFWL2;
						
					// Change month is PERIOD: the levy is split at the change date, using
					// FWL1ToFWL2 ("OLD") up to and including that date and Fund_Levy ("NEW") from
					// the next day. For example, a change on the 10th of a 30-day month with no
					// termination gives days 1–10 old and 11–30 new.
					if ( this.FWL1ToFWL2 != "" && this.FWLChgDate.Year.ToString() + this.FWLChgDate.Month.ToString().PadLeft(2,'0') == this.PERIOD )
					{
						if ( this.Termination_Date.Year.ToString() + this.Termination_Date.Month.ToString().PadLeft(2,'0') != this.PERIOD )
						{
							dFWL = this.Check_FWL_Wage("OLD", this.FWL1ToFWL2, this.dateStartDate, this.FWLChgDate);
							dFWL += this.Check_FWL_Wage("NEW", this.Fund_Levy, this.FWLChgDate.AddDays(1), this.dateEndDate);
						}
						else
						if ( this.Termination_Date <= this.FWLChgDate && this.Termination_Date.Year.ToString() + this.Termination_Date.Month.ToString().PadLeft(2,'0') == this.PERIOD )
							dFWL = this.Check_FWL_Wage("NA", this.FWL1ToFWL2, DateTime.Parse("01/01/1900"), DateTime.Parse("01/01/1900"));
						else
						if ( this.Termination_Date > this.FWLChgDate && this.Termination_Date.Year.ToString() + this.Termination_Date.Month.ToString().PadLeft(2,'0') == this.PERIOD )
						{
							// Termination on or before the change date uses only FWL1ToFWL2 for
							// the whole period ("NA" with 1900 dates). Termination after it ends
							// the new code's span at termination instead of month end.
							dFWL = this.Check_FWL_Wage("OLD", this.FWL1ToFWL2, this.dateStartDate, this.FWLChgDate);
							dFWL += this.Check_FWL_Wage("NEW", this.Fund_Levy, this.FWLChgDate.AddDays(1), this.Termination_Date);
						}
					}
					else
						dFWL = this.Check_FWL_Wage("NA", this.Fund_Levy, DateTime.Parse("01/01/1900"), DateTime.Parse("01/01/1900"));
					
					// Without a PR conversion (bIs_FWL_Convert_PR, which DoStdFWL sets when PR
					// approval falls in PERIOD) there is no CPF wage. With one, the same
					// approval-date proration as above applies.
					if (this.bIs_FWL_Convert_PR == false)
						this.CPF_Wage = 0;
					else
					{
						this.IsGetMthCPF = true;

						if ( this.Hired_Date.Year.ToString() + this.Hired_Date.Month.ToString().PadLeft(2,'0') == this.PERIOD && this.nWKDay != 0 && this.PR_Approve_Date > this.Hired_Date)
						{
							if ( this.Termination_Date >= this.PeriodStartDate && this.Termination_Date <= this.PeriodEndDate )
								this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.Termination_Date);
							else
								this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.PeriodEndDate);

							if ( this.nWorkingDay <= this.nWKDay)
								this.nProrate_CPFOW_Factor = (this.nWorkingDay / this.nWKDay);
						}
						else
							if ( this.PR_Approve_Date > this.Hired_Date)
							{
								if ( this.Termination_Date >= this.PeriodStartDate && this.Termination_Date <= this.PeriodEndDate )
									this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.Termination_Date);
								else
									this.nWorkingDay = ComObj.GetWorkingDay(this.PR_Approve_Date, this.PeriodEndDate);

								this.nProrate_CPFOW_Factor = (this.nWorkingDay / ( this.WorkDaySHalf + this.WorkDayFHalf ) );
							}
						
						this.CPF_Wage = (double) this.CPFOrd_Wage + (double) this.CPFAW_Wage + (double) this.nCurrentAWWage + (double) this.nCurrentOWWage;
					}
				}
			
			// Monthly cycle without mid-month CPF deduction: the CPF wage keeps only the stored
			// ordinary and additional wages, and the current and actual current wage fields are
			// zeroed.
			if (this.Is_Deduct_Mid_CPF == "F" && this.CYCLE == "M")
			{
				this.CPF_Wage = (double) this.CPFOrd_Wage + (double) this.CPFAW_Wage;
				this.nCurrentAWWage = 0.00;
				this.nCurrentOWWage = 0.00;
				
				this.NCURRENT_ACTAWWAGE = 0.00;
				this.NCURRENT_ACTOWWAGE = 0.00;
			}
			
			// The hired-earlier branches divide by the half-period day totals without a bound, so
			// a day count above that total would give a factor over 1; it is cut back to 1 here.
			if ( this.nProrate_CPFOW_Factor > 1 )
				this.nProrate_CPFOW_Factor = 1;
			
			return dFWL;
		}

		/// <summary>
		/// Returns the SOCSO wage and leaves contributions in _SOCSO_EmpEr and _SOCSO_EmpEe, where
		/// the employee amount is stored as the table value times -1. Classes other than 1, 2 and 4
		/// get 0 and no lookup. The contribution fields are not reset at the start, so branches
		/// that set only the employer amount keep the earlier employee value.
		/// </summary>
		protected double CalPayTrx_SOCSO()
		{
			Double dSOCSO = 0;
		
			if (this.SOCSO_CLASS != 1 && this.SOCSO_CLASS != 2 && this.SOCSO_CLASS != 4)
				return dSOCSO;
			
			// The lookup wage is the stored plus the current SOCSO wage. If that total is 0 or
			// less, the stored wage alone is used, so a negative stored wage leads to the negative
			// branch below and 0 skips every lookup.
			dSOCSO = this.SOCSO_Wage + this.nCurrentSOCSO_Wage;
			dSOCSO = LibObj.FormatFloat(dSOCSO, "0.00");
			
			if ( (this.SOCSO_Wage + this.nCurrentSOCSO_Wage) <= 0 )
				dSOCSO = LibObj.FltRound(this.SOCSO_Wage, 2);
				
			// Monthly cycle without mid-month SOCSO deduction: no contribution this run; only the
			// wage is recorded and both amounts are zeroed.
			if (this.Is_Deduct_Mid_SOCSO != "T" && this.CYCLE == "M")
			{
				dSOCSO = this.SOCSO_Wage;
				
				this._SOCSO_Wage = this.SOCSO_Wage;
				this._SOCSO_EmpEr = 0;
				this._SOCSO_EmpEe = 0;

				return dSOCSO;
			}
			
			// Table access uses the caller's connection and transaction.
			DataAccess._MY_SOCSO m_oMY_SOCSO = new DataAccess._MY_SOCSO(this.CONNECTIONS, this.TRANSACTIONS);
		
			if (dSOCSO > 0)
			{
				// Bands are tried in order and the first match wins: up to 201605 with wage at
				// least 3000, up to 202208 with at least 3900.01, then up to 202409 with at least
				// 4900.01. Each band loads one fixed row. For example, PERIOD 202001 with wage
				// 5000 falls in the second band, while anything after 202409 or below a band's
				// floor scans the full table. In this first band the amounts are used as loaded,
				// without the netting that the later bands apply.
				if (Int32.Parse(PERIOD) <= 201605 && dSOCSO >= 3000)//Apply for amended SOCSO lookup TABLE before 201605
				{
					if (m_oMY_SOCSO.LoadByWagesFrom((decimal)290000.01))
					{
						if (SOCSO_CLASS == 1)
						{
							// Flag "1" skips the retirement-age test. Otherwise, once the
							// retirement month (as yyyyMM) is before PERIOD, only the employer
							// pays, at the TYPE2 rate, and the employee amount is left as it was;
							// before that, both pay TYPE1.
							if ( !string.IsNullOrEmpty(IsDisabledAgeCheckSOCEIS) && IsDisabledAgeCheckSOCEIS == "1" )
							{
								_SOCSO_EmpEr = m_oMY_SOCSO.TYPE1_ER;
								_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
							}
							else
							{
								if ( Convert.ToInt32(RETIRE_AGE_DATE.Year.ToString()+RETIRE_AGE_DATE.Month.ToString().PadLeft(2,'0')) < Convert.ToInt32(PERIOD) )
								{
									_SOCSO_EmpEr = m_oMY_SOCSO.TYPE2_ER;
								}
								else
								{
									_SOCSO_EmpEr = m_oMY_SOCSO.TYPE1_ER;
									_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
								}
							}
						}
						else
							if (SOCSO_CLASS == 2)
								_SOCSO_EmpEr = m_oMY_SOCSO.TYPE3_ER;
							else
								if (SOCSO_CLASS == 4)
									_SOCSO_EmpEr =  m_oMY_SOCSO.TYPE2_ER;
					}
				}
				else
				if (Int32.Parse(PERIOD) <= 202208 && dSOCSO >= 3900.01)//Apply for amended SOCSO lookup TABLE before 202208
				{
					// Further modified amendment based on data in live server:
					// Socso Employee contribution SHOULD TALLY amended lookup table (USING 3901-..), but employer contribution amendment lookup table OVERRIDE by the datatable
					
					if(m_oMY_SOCSO.LoadByWagesFrom((decimal)390000.01))
					{
						// Employer amounts for classes 1 and 2 are fixed values here, not row
						// values; the employee amount still comes from the loaded row.
						if (SOCSO_CLASS == 1)
						{
							if ( !string.IsNullOrEmpty(IsDisabledAgeCheckSOCEIS) && IsDisabledAgeCheckSOCEIS == "1" )
							{
								_SOCSO_EmpEr = 69.05;
								_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
							}
							else
							{
								if ( Convert.ToInt32(RETIRE_AGE_DATE.Year.ToString()+RETIRE_AGE_DATE.Month.ToString().PadLeft(2,'0')) < Convert.ToInt32(PERIOD) )
								{
									_SOCSO_EmpEr = m_oMY_SOCSO.TYPE2_ER; 
		        				}
								else
								{
									_SOCSO_EmpEr = 69.05; 
									_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
								}
							}
						}
						else
							if (SOCSO_CLASS == 2)
								_SOCSO_EmpEr = 88.8;
							else
								if (SOCSO_CLASS == 4)
									_SOCSO_EmpEr =  m_oMY_SOCSO.TYPE2_ER;
					}
					
					// Nets off what was already taken this period: the current employer amount is
					// subtracted, and the absolute current employee amount is added to the
					// negative employee amount. For example, a row employee value of 19.75 becomes
					// -19.75, and with 10.00 already taken it ends at -9.75.
					_SOCSO_EmpEr = (double) _SOCSO_EmpEr - (double) this.nCurrentEmpEr_SOCSO;
					_SOCSO_EmpEe = (double) _SOCSO_EmpEe + System.Math.Abs((double) this.nCurrentEmpEe_SOCSO);
				}
				else
				if (Int32.Parse(PERIOD) <= 202409 && dSOCSO >= 4900.01)//Apply for amended SOCSO lookup TABLE before 202409
				{
					// Same pattern as the previous band, with its own fixed employer amounts for
					// classes 1 and 2.
					if(m_oMY_SOCSO.LoadByWagesFrom((decimal)490000.01))
					{
						if (SOCSO_CLASS == 1)
						{
							if ( !string.IsNullOrEmpty(IsDisabledAgeCheckSOCEIS) && IsDisabledAgeCheckSOCEIS == "1" )
							{
								_SOCSO_EmpEr = 86.65;
								_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
							}
							else
							{
								if ( Convert.ToInt32(RETIRE_AGE_DATE.Year.ToString()+RETIRE_AGE_DATE.Month.ToString().PadLeft(2,'0')) < Convert.ToInt32(PERIOD) )
								{
									_SOCSO_EmpEr = m_oMY_SOCSO.TYPE2_ER; 
		        				}
								else
								{
									_SOCSO_EmpEr = 86.65; 
									_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
								}
							}
						}
						else
							if (SOCSO_CLASS == 2)
								_SOCSO_EmpEr = 111.4;
							else
								if (SOCSO_CLASS == 4)
									_SOCSO_EmpEr =  m_oMY_SOCSO.TYPE2_ER;
					}
					
					_SOCSO_EmpEr = (double) _SOCSO_EmpEr - (double) this.nCurrentEmpEr_SOCSO;
					_SOCSO_EmpEe = (double) _SOCSO_EmpEe + System.Math.Abs((double) this.nCurrentEmpEe_SOCSO);
				}
				else
					if (m_oMY_SOCSO.LoadAll())
					{
						// Linear scan from the first row for the row whose WAGES_FROM..WAGES_TO
						// holds the wage, both ends inclusive; only the first such row is used. If
						// no row matches, the amounts keep their earlier values but the netting
						// below still runs.
						m_oMY_SOCSO.Rewind();
				
						for(int i = 0; i < m_oMY_SOCSO.RowCount; i++)
						{
							if( dSOCSO >= m_oMY_SOCSO.WAGES_FROM && dSOCSO <= m_oMY_SOCSO.WAGES_TO)
							{
								if (SOCSO_CLASS == 1)
								{
									if ( !string.IsNullOrEmpty(IsDisabledAgeCheckSOCEIS) && IsDisabledAgeCheckSOCEIS == "1" )
									{
										_SOCSO_EmpEr = (double) m_oMY_SOCSO.TYPE1_ER;
										_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
									}
									else
									{
										if ( Convert.ToInt32(RETIRE_AGE_DATE.Year.ToString()+RETIRE_AGE_DATE.Month.ToString().PadLeft(2,'0')) < Convert.ToInt32(PERIOD) )
										{
											_SOCSO_EmpEr = m_oMY_SOCSO.TYPE2_ER;
		        						}
										else
										{
											_SOCSO_EmpEr = (double) m_oMY_SOCSO.TYPE1_ER;
											_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
										}
									}
								}
								else
									if (SOCSO_CLASS == 2)
										_SOCSO_EmpEr = (double) m_oMY_SOCSO.TYPE3_ER;
									else
										if (SOCSO_CLASS == 4)
											_SOCSO_EmpEr = (double) m_oMY_SOCSO.TYPE2_ER;
										
								break;
							}
							m_oMY_SOCSO.MoveNext();
						}
						
						_SOCSO_EmpEr = (double) _SOCSO_EmpEr - (double) this.nCurrentEmpEr_SOCSO;
						_SOCSO_EmpEe = (double) _SOCSO_EmpEe + System.Math.Abs((double) this.nCurrentEmpEe_SOCSO);
					}
			}
			else
				if (dSOCSO < 0)
				{
					if (Int32.Parse(PERIOD) <= 201605 && dSOCSO >= 3000)//Apply for amended SOCSO lookup TABLE before 201605
					{
						if (m_oMY_SOCSO.LoadByWagesFrom((decimal)290000.01))
						{
							if (SOCSO_CLASS == 1)
							{
								if ( !string.IsNullOrEmpty(IsDisabledAgeCheckSOCEIS) && IsDisabledAgeCheckSOCEIS == "1" )
								{
									_SOCSO_EmpEr = m_oMY_SOCSO.TYPE1_ER;
									_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
								}
								else
								{
									if ( Convert.ToInt32(RETIRE_AGE_DATE.Year.ToString()+RETIRE_AGE_DATE.Month.ToString().PadLeft(2,'0')) < Convert.ToInt32(PERIOD) )
									{
										_SOCSO_EmpEr = m_oMY_SOCSO.TYPE2_ER;
		        					}
									else
									{
										_SOCSO_EmpEr = m_oMY_SOCSO.TYPE1_ER;
										_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
									}
								}
							}
							else
								if (SOCSO_CLASS == 2)
									_SOCSO_EmpEr = m_oMY_SOCSO.TYPE3_ER;
								else
									if (SOCSO_CLASS == 4)
										_SOCSO_EmpEr = m_oMY_SOCSO.TYPE2_ER;
						}
					}
					else
					if (Int32.Parse(PERIOD) <= 202208 && dSOCSO >= 3900.01)//Apply for amended SOCSO lookup TABLE before 202208
					{
						if(m_oMY_SOCSO.LoadByWagesFrom((decimal)390000.01))
						{
							if (SOCSO_CLASS == 1)
							{
								if ( !string.IsNullOrEmpty(IsDisabledAgeCheckSOCEIS) && IsDisabledAgeCheckSOCEIS == "1" )
								{
									_SOCSO_EmpEr = 69.05;
									_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
								}
								else
								{
									if ( Convert.ToInt32(RETIRE_AGE_DATE.Year.ToString()+RETIRE_AGE_DATE.Month.ToString().PadLeft(2,'0')) < Convert.ToInt32(PERIOD) )
									{
										_SOCSO_EmpEr = m_oMY_SOCSO.TYPE2_ER; 
		        					}
									else
									{
										_SOCSO_EmpEr = 69.05; 
										_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
									}
								}
							}
							else
								if (SOCSO_CLASS == 2)
									_SOCSO_EmpEr = 88.8;
								else
									if (SOCSO_CLASS == 4)
										_SOCSO_EmpEr =  m_oMY_SOCSO.TYPE2_ER;
						}
						
						_SOCSO_EmpEr = ( (double) _SOCSO_EmpEr + (double) this.nCurrentEmpEr_SOCSO) * -1;
						_SOCSO_EmpEe = (double) _SOCSO_EmpEe - (double) this.nCurrentEmpEe_SOCSO;
					}
					else
					if (Int32.Parse(PERIOD) <= 202409 && dSOCSO >= 4900.01)//Apply for amended SOCSO lookup TABLE before 202409
					{
						if(m_oMY_SOCSO.LoadByWagesFrom((decimal)490000.01))
						{
							if (SOCSO_CLASS == 1)
							{
								if ( !string.IsNullOrEmpty(IsDisabledAgeCheckSOCEIS) && IsDisabledAgeCheckSOCEIS == "1" )
								{
									_SOCSO_EmpEr = 86.65;
									_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
								}
								else
								{
									if ( Convert.ToInt32(RETIRE_AGE_DATE.Year.ToString()+RETIRE_AGE_DATE.Month.ToString().PadLeft(2,'0')) < Convert.ToInt32(PERIOD) )
									{
										_SOCSO_EmpEr = m_oMY_SOCSO.TYPE2_ER; 
		        					}
									else
									{
										_SOCSO_EmpEr = 86.65; 
										_SOCSO_EmpEe = (double) m_oMY_SOCSO.TYPE1_EE * -1;
									}
								}
							}
							else
								if (SOCSO_CLASS == 2)
									_SOCSO_EmpEr = 111.4;
								else
									if (SOCSO_CLASS == 4)
										_SOCSO_EmpEr =  m_oMY_SOCSO.TYPE2_ER;
						}
						
						_SOCSO_EmpEr = ( (double) _SOCSO_EmpEr + (double) this.nCurrentEmpEr_SOCSO) * -1;
						_SOCSO_EmpEe = (double) _SOCSO_EmpEe - (double) this.nCurrentEmpEe_SOCSO;
					}
					else
						if (m_oMY_SOCSO.LoadAll())
						{
							// Negative wage: scanned as in the positive case, but a class 1
							// employee with the flag set or not past retirement gets zero amounts.
							m_oMY_SOCSO.Rewind();
				
							for(int i = 0; i < m_oMY_SOCSO.RowCount; i++)
							{
								if( dSOCSO >= m_oMY_SOCSO.WAGES_FROM && dSOCSO <= m_oMY_SOCSO.WAGES_TO)
								{
									if (SOCSO_CLASS == 1)
									{
										if ( !string.IsNullOrEmpty(IsDisabledAgeCheckSOCEIS) && IsDisabledAgeCheckSOCEIS == "1" )
										{
											_SOCSO_EmpEr = 0;
											_SOCSO_EmpEe = 0;
										}
										else
										{
											if ( Convert.ToInt32(RETIRE_AGE_DATE.Year.ToString()+RETIRE_AGE_DATE.Month.ToString().PadLeft(2,'0')) < Convert.ToInt32(PERIOD) )
											{
												_SOCSO_EmpEr = m_oMY_SOCSO.TYPE2_ER;
		        							}
											else
											{
												_SOCSO_EmpEr = 0;
												_SOCSO_EmpEe = 0;
											}
										}
									}
									else
										if (SOCSO_CLASS == 2)
											_SOCSO_EmpEr = m_oMY_SOCSO.TYPE3_ER;
										else
											if (SOCSO_CLASS == 4)
												_SOCSO_EmpEr = m_oMY_SOCSO.TYPE2_ER;
											
									break;
								}
								m_oMY_SOCSO.MoveNext();
							}
							
							// Reverses what was taken this period: the employer amount becomes
							// -(row + current), and the employee amount becomes row minus current.
							// For example, a zero class 1 row with 30.00 employer and -10.00
							// employee already taken gives -30.00 and 10.00.
							_SOCSO_EmpEr = ( (double) _SOCSO_EmpEr + (double) this.nCurrentEmpEr_SOCSO) * -1;
							_SOCSO_EmpEe = (double) _SOCSO_EmpEe - (double) this.nCurrentEmpEe_SOCSO;
						}
				}
				
			// Past the early exits, the return value is the stored SOCSO wage rounded to 2 places,
			// not the lookup total; the lookup results are read from the contribution fields.
			dSOCSO = LibObj.FltRound(this.SOCSO_Wage, 2);
			
			return dSOCSO;
		}
		#endregion
	}
}
