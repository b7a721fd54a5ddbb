/*
 * Builds payroll rows per employee, project and job grade by spreading each employee's monthly pay
 * transactions across the jobsheet days they worked. GetJobTran loads employees, filters them by
 * section and category, then loads pay transactions and jobsheet rows for those employees, plus
 * the allowance code groups. For each employee, DeductPhtrxAmt first subtracts amounts already
 * entered on jobsheets from the matching pay transactions. Basic pay and group allowances are then
 * split by each project/grade's share of days, and the last row takes the remainder. Jobsheet and
 * pay transaction objects are changed in place along the way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.Service.Utitlities;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Service
{
    public class JobTranServcie
    {
		private readonly IJobTranRepo _repo;

		/// <summary>
		/// The repository is created here from the given connection, so every query in this service
		/// goes through that one connection object.
		/// </summary>
		public JobTranServcie(DbConnect dbConn)
		{
			_repo = new JobTranRepo(dbConn);
		}

		/// <summary>
		/// Changes the Phtrx objects in place and returns the same list. For each jobsheet row
		/// whose _TXT1 (then _TXT2) is in allowMaps, _AMT1 (then _AMT2) is subtracted from the
		/// first transaction with that PAYCODE, in any cycle. Rows with no matching transaction are
		/// skipped. Example: AMT_EE 100 with two rows naming that code for 30 and 20 leaves 50.
		/// </summary>
		public List<Phtrx> DeductPhtrxAmt(List<JobsheetTran> empJobs, List<Phtrx> empPhtrx, IEnumerable<string> allowMaps)
		{
			var oth1Jobs = empJobs.Where(x => allowMaps.Contains(x._TXT1)).ToList();
			foreach (var tmp in oth1Jobs)
			{
				var emPhtrx = empPhtrx.Where(x => x.PAYCODE == tmp._TXT1).FirstOrDefault();
				if (emPhtrx != null) 
					emPhtrx.AMT_EE = emPhtrx.AMT_EE - tmp._AMT1;
			}

			var oth2Jobs = empJobs.Where(x => allowMaps.Contains(x._TXT2)).ToList();
			foreach (var tmp in oth2Jobs)
			{
				var emPhtrx = empPhtrx.Where(x => x.PAYCODE == tmp._TXT2).FirstOrDefault();
				if (emPhtrx != null)
					emPhtrx.AMT_EE = emPhtrx.AMT_EE - tmp._AMT2;
			}

			return empPhtrx;
		}

		/// <summary>
		/// Returns one row per employee, project and grade. An employee with pay transactions but
		/// no jobsheet rows gets a single "NONE" row instead. Employees with neither are left out.
		/// </summary>
		public IEnumerable<JobTranVM> GetJobTran(JobTranQuery query)
		{
			try
			{
				// Hours threshold for a rest-day row: more than this many normal hours counts as a
				// full day, fewer counts as half.
				int daysLimit = 4;
				List<JobTranVM> empJobTrans = new List<JobTranVM>();

                #region GET DATA FROM DATABASE

                var emps = _repo.GetEmps(query).ToList();
				if (query.SectionList != null && query.SectionList.Count > 0)
					emps = emps.Where(x => query.SectionList.Contains(x.SECTION)).ToList();
				if (query.CategoryList != null && query.CategoryList.Count > 0)
					emps = emps.Where(x => query.CategoryList.Contains(x.CATEGORY)).ToList();

				// EmpList is set on the shared query object before the next two repository calls,
				// which receive that same object. Both calls must stay after this line.
				query.EmpList = emps.Select(x => x.EMP_NO).Distinct().ToList();
				var empPhtrxs = _repo.GetPhtrxs(query).ToList();
				var empJobs = _repo.GetJobsheetTrans(query).ToList();
				#endregion

				#region ALLOWANCES
				// Each group is a set of pay codes. The same sets are used both to deduct jobsheet
				// amounts and to total the allowances that are later spread across rows.
				var otherAllows = _repo.GetAllowCodeByGroupCode("OTH");
				var AllAllows = _repo.GetAllowCodeByGroupCode("ALL");
				var ddtOthAllows = _repo.GetAllowCodeByGroupCode("D_OTH");
				var dAdvAllows = _repo.GetAllowCodeByGroupCode("D_ADV");
				var dummyAllows = _repo.GetAllowCodeByGroupCode("DUMMY");
				var generalJobGrades = _repo.GetGeneralWorkerGrades();

				#endregion

				foreach (var emp in emps)
				{
					// Running totals of the amounts already given to earlier rows of this
					// employee. The last row receives the total minus these.
					decimal? Acc_Basic = 0;
					decimal? Month_All = 0;
					decimal? Month_Oth = 0;
					decimal? Month_DDTOTH = 0;
					decimal? Month_DDTAD = 0;
					decimal? Month_Basic = 0;

					var empJobList = empJobs.Where(x=>x.EMP_NO == emp.EMP_NO).ToList();
					var empPhtrx = empPhtrxs.Where(x=>x.EMPCODE == emp.EMP_NO).ToList();

					if (empJobList.Count == 0 && empPhtrx.Count == 0) continue;


					// These run in sequence on the same objects. A code that is in more than one
					// group is deducted once per group.
					empPhtrx = DeductPhtrxAmt(empJobList, empPhtrx, otherAllows);
					empPhtrx = DeductPhtrxAmt(empJobList, empPhtrx, AllAllows);
					empPhtrx = DeductPhtrxAmt(empJobList, empPhtrx, ddtOthAllows);
					empPhtrx = DeductPhtrxAmt(empJobList, empPhtrx, dAdvAllows);


					var totalDays = empJobList.Select(x => x._DAY).Sum();
					// _DR1 is rewritten on the jobsheet objects themselves. Example: NM_HRS 6
					// gives 1.0, NM_HRS 3 gives 0.5, and 0 gives 0. The original value stays in
					// _DR1_ORI, which the rest-day amount uses later.
					foreach (var jobsheetTran in empJobList.Where(x => x._DR1 > 0).ToList())
					{
						if (jobsheetTran.NM_HRS > daysLimit)
							jobsheetTran._DR1 = 1.0m;
						else if (jobsheetTran.NM_HRS > 0)
							jobsheetTran._DR1 = .5m;
						else
							jobsheetTran._DR1 = 0.0m;

					}

					var totalRestDays = empJobList.Where(x => x._DR1 > 0).Select(x => x._DR1).Sum();
					var totalDaysWithRest = totalDays + totalRestDays;

					string empType = emps.Where(x => x.EMP_NO == emp.EMP_NO).Select(x => x.PAY_TYPE).FirstOrDefault();

					// Adding to a null BASIC amount leaves it null, so a salaried employee without
					// a BASIC row ends with a null basic.
					decimal? Month_Others = empPhtrx.Where(x => x.PAYCODE == "BASIC" && x.CYCLE == "E").Select(x => x.AMT_EE).FirstOrDefault(); ;
					var totalNpl = empPhtrx.Where(x => x.PAYCODE == "TOTAL_NPL" && x.CYCLE == "E").Select(x => x.AMT_EE).FirstOrDefault() ?? 0m;
					Month_Others += totalNpl;

					var latestDailyRate = empPhtrx.Where(x => x.PAYCODE == "DAILY_RATE" && x.CYCLE == "E").Select(x => x.AMT_EE).FirstOrDefault();
					var cOTRate = empPhtrx.Where(x => x.PAYCODE == "OTC" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
					var cOT15Rate = empPhtrx.Where(x => x.PAYCODE == "OT1.5C" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
					var cOT20Rate = empPhtrx.Where(x => x.PAYCODE == "OT2.0C" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
					var lOTRate = empPhtrx.Where(x => x.PAYCODE == "OTL" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
					var lOT15Rate = empPhtrx.Where(x => x.PAYCODE == "OT1.5L" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
					var lOT20Rate = empPhtrx.Where(x => x.PAYCODE == "OT2.0L" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
					var iRDRate = empPhtrx.Where(x => x.PAYCODE == "1.0D Day" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
					var iPHRate = empPhtrx.Where(x => x.PAYCODE == "1.0DPH" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
					var tJobGrade = empJobList.Select(x => x.PROJECT_NO).Distinct().ToList();

					// Pay types starting with "S" take the BASIC transaction plus NPL as the
					// month's basic. Other types are paid days times DAILY_RATE plus NPL.
					if (empType.StartsWith("S"))
					{
						Month_Basic = Month_Others;
					}
					else
					{
						Month_Basic = totalDays * latestDailyRate;
						Month_Basic = Month_Basic + totalNpl;
					}


					for (int j = 0; j < tJobGrade.Count(); ++j)
					{
						string projNo = tJobGrade[j];
						var tempProj = empJobList.Where(x => x.PROJECT_NO == projNo).ToList();

						var tJobGrade2 = tempProj.Select(x => x.JOB_GRADE_CODE).Distinct().ToList();


						for (int i = 0; i < tJobGrade2.Count(); ++i)
						{
							string grade = tJobGrade2[i];
							var tempGrade = tempProj.Where(x => x.JOB_GRADE_CODE == grade).ToList();

							var mandays = tempGrade.Select(x => x._DAY).Sum();
							var tRD = tempGrade.Where(x => x._DR1 > 0).Select(x => x._DR1).Sum();
							var manDaysWithRD = mandays + tRD;
							// work1 is this project/grade's share of all days including rest days.
							// Example: 5 of 20 days gives 0.25. It is 0 when the employee has no
							// days at all.
							var work1 = (totalDaysWithRest == 0 ? 0 : manDaysWithRD / totalDaysWithRest);

							// All rows in tempGrade share one grade code, so the first row decides
							// the flag for the group.
							var isGeneralJob = tempGrade.Select(x => generalJobGrades.Contains(x.JOB_GRADE_CODE)).First();

							decimal? empMonthBasic = 0.00m;
							if (empType.StartsWith("S"))
							{
								if (totalDays == null || totalDays == 0)
									empMonthBasic = 0;
								else
									empMonthBasic = work1 * Month_Others;
							}
							else
							{
								// For daily-rated employees, basic is the group's own days times
								// the rate. Only NPL is spread by share.
								empMonthBasic = mandays * latestDailyRate + work1 * totalNpl;
							}


							var JobSheet_OT1 = tempGrade.Select(x => x._OT1).Sum() * cOTRate;
							var otc15Hrs = tempGrade.Select(x => x._OT2).Sum();
							var JobSheet_OT2 = otc15Hrs * cOT15Rate;
							var JobSheet_OT3 = tempGrade.Select(x => x._OT3).Sum() * cOT20Rate;
							decimal otlHrs = 0.0m;
							var JobSheet_OTl1 = lOTRate * otlHrs;
							decimal otl15Hrs = 0.0m;
							var JobSheet_OTl2 = lOT15Rate * otl15Hrs;
							decimal otl20Hrs = 0.0m;
							var JobSheet_OTl3 = lOT20Rate * otl20Hrs;
							var jobSheetRD = tempGrade.Select(x => x._DR1_ORI).Sum() * iRDRate;
							var jobSheetPH = tempGrade.Select(x => x._PH1).Sum() * iPHRate;

							var totalAll = empPhtrx.Where(x => AllAllows.Contains(x.PAYCODE)).Select(x => x.AMT_EE).Sum();
							var JobSheetAll = work1 * totalAll;
							var JobSheet_ALW2 = tempGrade.Select(x => x._ALW2).Sum();
							var JobSheet_AMT1 = tempGrade.Select(x => x._AMT1).Sum();
							var JobSheet_AMT2 = tempGrade.Select(x => x._AMT2).Sum();
							var totalOth = empPhtrx.Where(x => otherAllows.Contains(x.PAYCODE)).Select(x => x.AMT_EE).Sum();
							var JobSheetOth = work1 * totalOth;
							var totalDOth = empPhtrx.Where(x => ddtOthAllows.Contains(x.PAYCODE)).Select(x => x.AMT_EE).Sum();
							var JobSheetDOTH = work1 * totalDOth;
							var totalDAdv = empPhtrx.Where(x => dAdvAllows.Contains(x.PAYCODE)).Select(x => x.AMT_EE).Sum();
							var JobSheetDAdv = work1 * totalDAdv;

							// Values are rounded to two places before they are added to the
							// running totals. The remainder given to the last row therefore
							// absorbs the rounding differences.
							empMonthBasic = Math.Round(empMonthBasic.GetValueOrDefault(), 2);
							JobSheetAll = Math.Round(JobSheetAll.GetValueOrDefault(), 2);
							JobSheetOth = Math.Round(JobSheetOth.GetValueOrDefault(), 2);
							JobSheetDOTH = Math.Round(JobSheetDOTH.GetValueOrDefault(), 2);
							JobSheetDAdv = Math.Round(JobSheetDAdv.GetValueOrDefault(), 2);
							latestDailyRate = Math.Round(latestDailyRate.GetValueOrDefault(), 2);
							JobSheet_OT1 = Math.Round(JobSheet_OT1.GetValueOrDefault(), 2);
							cOT15Rate = Math.Round(cOT15Rate.GetValueOrDefault(), 2);
							otc15Hrs = Math.Round(otc15Hrs.GetValueOrDefault(), 2);
							JobSheet_OT2 = Math.Round(JobSheet_OT2.GetValueOrDefault(), 2);
							JobSheet_OT3 = Math.Round(JobSheet_OT3.GetValueOrDefault(), 2);
							JobSheet_OTl1 = Math.Round(JobSheet_OTl1.GetValueOrDefault(), 2);
							lOT15Rate = Math.Round(lOT15Rate.GetValueOrDefault(), 2);
							otl15Hrs = Math.Round(otl15Hrs, 2);
							JobSheet_OTl2 = Math.Round(JobSheet_OTl2.GetValueOrDefault(), 2);
							JobSheet_OTl3 = Math.Round(JobSheet_OTl3.GetValueOrDefault(), 2);
							jobSheetRD = Math.Round(jobSheetRD.GetValueOrDefault(), 2);
							jobSheetPH = Math.Round(jobSheetPH.GetValueOrDefault(), 2);
							JobSheet_ALW2 = Math.Round(JobSheet_ALW2.GetValueOrDefault(), 2);
							JobSheet_AMT1 = Math.Round(JobSheet_AMT1.GetValueOrDefault(), 2);



							// Only on the final project and final grade, the basic and the four
							// allowance groups are set to the full total minus what earlier rows
							// already took. Example: a basic of 100 split into thirds gives 33.33,
							// 33.33 and then 33.34, so the rows add up exactly.
							if (j == (tJobGrade.Count() - 1) && i == (tJobGrade2.Count() - 1))
							{
								empMonthBasic = Month_Basic - Acc_Basic;
								JobSheetAll = totalAll - Month_All;
								JobSheetOth = totalOth - Month_Oth;
								JobSheetDOTH = totalDOth - Month_DDTOTH;
								JobSheetDAdv = totalDAdv - Month_DDTAD;
							}
							else
							{
								Acc_Basic = Acc_Basic + empMonthBasic;
								Month_All = Month_All + JobSheetAll;
								Month_Oth = Month_Oth + JobSheetOth;
								Month_DDTOTH = Month_DDTOTH + JobSheetDOTH;
								Month_DDTAD = Month_DDTAD + JobSheetDAdv;
							}

							// Gross includes basic, the overtime amounts, ALL and OTH allowances,
							// incentive, and the two jobsheet amounts. Rest-day, public-holiday,
							// the D_OTH and D_ADV groups and transport are not part of it.
							var JobSheetGross = empMonthBasic + JobSheet_OT1 + JobSheet_OT2 + JobSheet_OT3 + JobSheet_OTl1 + JobSheet_OTl2 + JobSheet_OTl3 + JobSheetAll + JobSheet_ALW2 + JobSheet_AMT1 + JobSheet_AMT2 + JobSheetOth;
							// _ALW1 is summed separately as the transport figure and is not spread
							// by share.
							var JobSheetTpt = tempGrade.Select(x => x._ALW1).Sum();

							var empJobTran = new JobTranVM
							{
								EmpNo = emp.EMP_NO,
								Section = emp.SECTION,
								Category = emp.CATEGORY,
								ProjectNo = projNo,
								JobGradeCode = grade,
								New_Basic = empMonthBasic,
								Group_All = JobSheetAll,
								M_All = JobSheetOth,
								DDT_OTH = JobSheetDOTH,
								DDT_ADV = JobSheetDAdv,
								New_DailyRate = latestDailyRate,
								Old_Basic = Decimal.Zero,
								Old_DailyRate = 0.0m,
								Otc_Amt = JobSheet_OT1,
								Otc15_Rate = cOT15Rate,
								Otc15_Hr = otc15Hrs,
								Otc15_Amt = JobSheet_OT2,
								Otc20_Amt = JobSheet_OT3,
								Otl_Amt = JobSheet_OTl1,
								Otl15_Rate = lOT15Rate,
								Otl15_Hr = otl15Hrs,
								Otl15_Amt = JobSheet_OTl2,
								Otl20_Amt = JobSheet_OTl3,
								RdAmt = jobSheetRD,
								PhAmt = jobSheetPH,
								Incentive = JobSheet_ALW2,
								Oth1 = JobSheet_AMT1,
								Oth2 = JobSheet_AMT2.Value,
								Gross = JobSheetGross,
								Tpt = JobSheetTpt,
								IsGeneralWorker = isGeneralJob,
								mandays = mandays
							};

							empJobTrans.Add(empJobTran);
						}
					}


					// An empty project list only happens when the employee has no jobsheet rows.
					// Such employees still get a zero-valued row that carries their rates.
					if (tJobGrade.Count() == 0)
					{
						var empJobTran = new JobTranVM
						{
							EmpNo = emp.EMP_NO,
							Section = emp.SECTION,
							Category = emp.CATEGORY,
							ProjectNo = "NONE",
							JobGradeCode = "NONE",
							New_Basic = 0m,
							Group_All = 0m,
							M_All = 0m,
							DDT_OTH = 0m,
							DDT_ADV = 0m,
							New_DailyRate = latestDailyRate,
							Old_Basic = Decimal.Zero,
							Old_DailyRate = 0.0m,
							Otc_Amt = 0m,
							Otc15_Rate = cOT15Rate,
							Otc15_Hr = 0m,
							Otc15_Amt = 0m,
							Otc20_Amt = 0m,
							Otl_Amt = 0m,
							Otl15_Rate = lOT15Rate,
							Otl15_Hr = 0m,
							Otl15_Amt = 0m,
							Otl20_Amt = 0m,
							RdAmt = 0m,
							PhAmt = 0m,
							Incentive = 0m,
							Oth1 = 0m,
							Oth2 = Decimal.Zero,
							Gross = 0m,
							Tpt = 0m,
							IsGeneralWorker = false,
							mandays = 0m
						};
						empJobTrans.Add(empJobTran);

					}
				}




				return empJobTrans;
			}
            catch(Exception ex)
            {
				// The failure is logged and then thrown again, so callers still see the exception.
				LogService.LogMessage("Failed to get Job Trans data.", ex);
				throw ex;
            }


		}
	}
}
