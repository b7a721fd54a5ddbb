/*
 * Builds a payroll costing report that splits each employee's pay across the projects and job
 * grades booked in their jobsheet rows. GetPayrollCostingReport loads employees first and stores
 * their distinct numbers on the query. It then passes that same query to fetch payroll transaction
 * rows and jobsheet rows, and reads the codes of the "OTH" allowance group. For each employee it
 * totals man days, then walks every project and grade pair, prorating wages, employer CPF, SDF/FWL
 * and other allowances by that pair's share of man days, and pricing overtime, rest-day and
 * public-holiday work at the employee's rates. The last pair of each employee takes the remainder,
 * so that employee's rows add up to the employee totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.Service.Utitlities;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;


namespace Lorrerex.eSolution.ePayroll.DormeLio.Service
{
    /// <summary>
    /// Holds only the repository it reads from; each report call loads its data fresh and keeps no
    /// state between calls.
    /// </summary>
    public class PayrollCostingService
    {
        private readonly IPayrollCostingRepo _repo;

        public PayrollCostingService(IPayrollCostingRepo repo)
        {
            _repo = repo;
        }

        /// <summary>
        /// Returns one row per employee, project and job grade; employees with no jobsheet rows get
        /// no rows. Any exception is logged and then rethrown to the caller.
        /// </summary>
        public IEnumerable<PayrollCostingVM> GetPayrollCostingReport(PayrollCostingQuery query)
        {
            // Hours threshold for rest-day rows: more than 4 normal hours counts as a full extra
            // day, and more than 0 up to 4 counts as half a day.
            int workingHr = 4;
            try
            {
                var payrollCostVMs = new List<PayrollCostingVM>();
                var emps = _repo.GetEmps(query).ToList();
                // Overwrites the caller's query object, so the two repository calls below receive
                // it with EmpList filled. Distinct keeps an employee listed once even if GetEmps
                // returns several rows for them.
                query.EmpList = emps.Select(x => x.EMP_NO).Distinct().ToList();

                var phtrxs = _repo.GetPhtrxs(query).ToList();
                var jobsheetTrans = _repo.GetJobsheetTrans(query).ToList();
                // Codes used further down to pick out the payroll rows whose AMT_EE is prorated as
                // the other-allowance amount.
                var otherAllows = _repo.GetAllowCodeByGroupCode("OTH");

                foreach (var empNo in query.EmpList)
                {
                    var emp = emps.Where(x => x.EMP_NO == empNo).FirstOrDefault();
                    var empPhtrx = phtrxs.Where(x => x.EMPCODE == empNo).ToList();
                    var jobsheetTran = jobsheetTrans.Where(x => x.EMP_NO == empNo).ToList();

                    var projs = jobsheetTran.Select(x => x.PROJECT_NO).Distinct().ToList();

                    // Base man days, used as the denominator for every prorated share below.
                    var empTotalManDay = jobsheetTran.Sum(x => x._DAY);
                    decimal empManDay = 0;
                    // Only rows with _DR1 above zero add to the computed count. Example: three
                    // such rows with NM_HRS 8, 3 and 0 add 1 + 0.5 + 0 = 1.5.
                    foreach (var dayJobsheetTran in jobsheetTran.Where(x => x._DR1 > 0).ToList())
                    {
                        if (dayJobsheetTran.NM_HRS > workingHr)
                            empManDay += 1.0m;
                        else if (dayJobsheetTran.NM_HRS > 0)
                            empManDay += 0.5m;
                        else
                            empManDay += 0.0m;
                    }
                    
                    // Only used in the zero check of the share calculation; amounts are prorated
                    // on base man days alone.
                    var empComputedManDayTotal = empTotalManDay + empManDay;

                    var payType = emps.Where(x => x.EMP_NO == empNo).Select(x => x.PAY_TYPE).FirstOrDefault();
                    // The first matching row wins; a missing row yields null, which is treated as
                    // 0 below.
                    var basic = empPhtrx.Where(x => x.PAYCODE == "BASIC" && x.CYCLE == "E").Select(x => x.AMT_EE).FirstOrDefault();
                    var dailyRate = empPhtrx.Where(x => x.PAYCODE == "DAILY_RATE" && x.CYCLE == "E").Select(x => x.AMT_EE).FirstOrDefault();
                    // Running totals of what earlier project/grade rows were given, so the last
                    // row can take the remainder.
                    decimal? empManDayAmt = 0;
                    decimal? empTotalManDayAmt = 0;
                    decimal? empTotalCpf = 0;
                    decimal? empTotalSdfFwl = 0;
                    decimal? empTotalOthers = 0;

                    // Pay types starting with S split the basic amount; other pay types are paid
                    // base man days times the daily rate.
                    if (payType.StartsWith("S"))
                        empManDayAmt = basic??0;
                    else
                        empManDayAmt = empTotalManDay * (dailyRate ?? 0);

                    for (int i = 0; i < projs.Count(); i++)
                    {
                        var proj = projs[i];
                        var grades = jobsheetTran.Where(x => x.PROJECT_NO == proj).Select(x => x.JOB_GRADE_CODE).Distinct().ToList();
                        for (int j = 0; j < grades.Count(); j++)
                        {
                            var grade = grades[j];
                            var gradeJobsheetTran = jobsheetTran.Where(x => x.PROJECT_NO == proj && x.JOB_GRADE_CODE == grade).ToList();
                            var manDay = gradeJobsheetTran.Sum(x => x._DAY);
                            
                            decimal manDayTotal = 0;
                            foreach (var dayJobsheetTran in gradeJobsheetTran.Where(x => x._DR1 > 0).ToList())
                            {
                                if (dayJobsheetTran.NM_HRS > workingHr)
                                    manDayTotal += 1.0m;
                                else if (dayJobsheetTran.NM_HRS > 0)
                                    manDayTotal += 0.5m;
                                else
                                    manDayTotal += 0.0m;
                            }
                            var computedManDayTotal = manDay + manDayTotal;

                            // Share of the employee's base man days booked to this pair; a zero
                            // total gives 0 instead of dividing by zero. Example: 15 of 20 days
                            // gives 0.75.
                            var manDayRate = empComputedManDayTotal == 0 || empTotalManDay == 0 ? 0 : manDay / empTotalManDay;
                            
                            //NEW WAGES/EMP AMT BASED ON MANDAY/EMP
                            decimal? empAmt = 0.00m;
                            // Example: basic 2000 and a share of 0.75 give 1500. For other pay
                            // types the amount does not use the share.
                            if (payType.StartsWith("S"))
                            {
                                if ((basic ?? 0) > 0)
                                    empAmt = (manDayRate) * (basic ?? 0);
                            }
                            else
                            {
                                if ((dailyRate ?? 0) > 0)
                                    empAmt = manDay * (dailyRate ?? 0);
                            }

                            // Employer CPF is summed over CPFEMP rows of all cycles, unlike the
                            // BASIC and rate lookups, which filter on cycle E.
                            var employer = empPhtrx.Where(x => x.PAYCODE == "CPFEMP").Sum(x => x.AMT_ER);
                            var empCpf = (manDayRate) * employer;
                            
                            // SDF is taken from the employer amount of its rows and FWL from the
                            // employee amount of its rows.
                            var empSdfFwl = empPhtrx.Where(x => x.PAYCODE == "SDF").Sum(x => x.AMT_ER)
                                        + empPhtrx.Where(x => x.PAYCODE == "FWL").Sum(x => x.AMT_EE);
                            var empSdfFwlTotal = (manDayRate) * empSdfFwl;

                            var empOtRate = empPhtrx.Where(x => x.PAYCODE == "OTC" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
                            var empOt15Rate = empPhtrx.Where(x => x.PAYCODE == "OT1.5C" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
                            var empOt20Rate = empPhtrx.Where(x => x.PAYCODE == "OT2.0C" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();

                            var ot10 = gradeJobsheetTran.Sum(x => x._OT1);      // OT10 - _OT1
                            var ot15 = gradeJobsheetTran.Sum(x => x._OT2);      // OT15 - _OT2
                            var ot20 = gradeJobsheetTran.Sum(x => x._OT3);      // OT20 - _OT3
                            // Overtime hours of this grade are priced at the employee's rate for
                            // each band. A missing rate or hours value counts as zero for that
                            // band only.
                            decimal? otWorkEffi = (ot10 * empOtRate ?? 0) + (ot15 * empOt15Rate ?? 0) + (ot20 * empOt20Rate ?? 0);
                            
                            var empRdRate = empPhtrx.Where(x => x.PAYCODE == "1.0D Day" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
                            // Nullable arithmetic gives null when the rate row is missing; it
                            // becomes 0 when rounded below.
                            var empRD = gradeJobsheetTran.Sum(x => x._DR1) * empRdRate;

                            var empPhRate = empPhtrx.Where(x => x.PAYCODE == "1.0DPH" && x.CYCLE == "E").Select(x => x.RATE).FirstOrDefault();
                            var empPH = gradeJobsheetTran.Sum(x => x._PH1) * empPhRate;

                            var tpt = gradeJobsheetTran.Sum(x => x._ALW1);                                                                 // _ALW1
                           
                            var incentive = gradeJobsheetTran.Sum(x => x._ALW2);                                                           // _ALW2

                            var totalOthers = gradeJobsheetTran.Sum(x => x._AMT1) + gradeJobsheetTran.Sum(x => x._AMT2);                   // _AMT1 _AMT2

                            // Employee amounts of every payroll row whose code is in the OTH
                            // group, prorated by the share like CPF.
                            var others = empPhtrx.Where(x => otherAllows.Contains(x.PAYCODE)).Sum(x => x.AMT_EE);
                            var otherTotal = manDayRate * others;

                            // Values are rounded before being added to the running totals, so
                            // those totals hold the amounts actually shown. Math.Round defaults to
                            // rounding half to even, for example 2.345 becomes 2.34.
                            empAmt = Math.Round(empAmt.Value, 2);
                            empCpf = Math.Round(empCpf.Value, 2);
                            empSdfFwlTotal = Math.Round(empSdfFwlTotal.Value, 2);
                            manDay = Math.Round(manDay.Value, 2);
                            ot10 = Math.Round(ot10.Value, 2);
                            ot15 = Math.Round(ot15.Value, 2);
                            ot20 = Math.Round(ot20.Value, 2);

                            var totalOTAmt = otWorkEffi ?? 0;
                            totalOTAmt = Math.Round(totalOTAmt, 2);
                            empRD = Math.Round(empRD ?? 0, 2);
                            empPH = Math.Round(empPH ?? 0, 2);
                            tpt = tpt ?? 0;
                            tpt = Math.Round(tpt.Value, 2);
                            incentive = incentive ?? 0;
                            incentive = Math.Round(incentive.Value, 2);
                            totalOthers = totalOthers ?? 0;
                            totalOthers = Math.Round(totalOthers.Value, 2);
                            otherTotal = otherTotal ?? 0;
                            otherTotal = Math.Round(otherTotal.Value, 2);

                            // For the employee's last pair, wages, CPF, SDF/FWL and other
                            // allowances are set to the employee total minus what earlier rows
                            // received, so rounding differences land here. Example: basic 1000
                            // split in thirds gives 333.33, 333.33, then 1000 − 666.66 = 333.34.
                            if (i == (projs.Count() - 1) && j == (grades.Count() - 1))
                            {
                                empAmt = empManDayAmt - empTotalManDayAmt;
                                empCpf = employer - empTotalCpf;
                                empSdfFwlTotal = empSdfFwl - empTotalSdfFwl;
                                otherTotal = others - empTotalOthers;
                            }
                            else
                            {
                                // Only non-last rows feed the totals. With a single project and
                                // grade this branch never runs, and the one row gets the full
                                // employee amounts.
                                empTotalManDayAmt = empTotalManDayAmt + empAmt;
                                empTotalCpf = empTotalCpf + empCpf;
                                empTotalSdfFwl = empTotalSdfFwl + empSdfFwlTotal;
                                empTotalOthers = empTotalOthers + otherTotal;
                            }

                            // Uses the remainder-adjusted wage and other-allowance values when
                            // this is the last pair.
                            var grossWage = empAmt + totalOTAmt + empRD + empPH + incentive + totalOthers + otherTotal;
                            grossWage = Math.Round(grossWage.Value, 2);

                            var payrollCostingVM = new PayrollCostingVM();
                            payrollCostingVM.EmpNo = empNo;
                            payrollCostingVM.EmpName = emp.EMP_NAME;
                            payrollCostingVM.OccuCode = emp.OCCUPATION;
                            payrollCostingVM.ProjCode = proj;       //PROJ_CODE
                            payrollCostingVM.JobGrade = grade;      //JOB_GRADE
                            payrollCostingVM.NewWages = empAmt;     //EMP AMT
                            payrollCostingVM.CpfEr = empCpf;        //EMP CPF
                            payrollCostingVM.Sdf_Fwl = empSdfFwlTotal;  //EMP SDF
                            payrollCostingVM.ManDay = manDay;     //MANDAY
                            payrollCostingVM.ComputedManDay = computedManDayTotal;      //Computed MANDAY
                            payrollCostingVM.OT10 = ot10;         //OT10
                            payrollCostingVM.OT15 = ot15;         //OT15
                            payrollCostingVM.OT20 = ot20;         //OT20
                            // Sum of the hours already rounded to two places.
                            payrollCostingVM.TotalOTHr = payrollCostingVM.OT10 + payrollCostingVM.OT15 + payrollCostingVM.OT20;
                            payrollCostingVM.TotalOTAmt = totalOTAmt;         //EMP OTWORKEFFI
                            payrollCostingVM.RD = empRD;             //EMP RD
                            payrollCostingVM.PH = empPH;             //EMP PUBLIC HOLIDAY
                            payrollCostingVM.Tpt = tpt;          //EMP TRANSPORT
                            payrollCostingVM.Incentive = incentive;    //EMP INCENTIVE
                            payrollCostingVM.TotalOthers = totalOthers;   //EMP OTHER AMOUNTS
                            payrollCostingVM.M_All = otherTotal;
                            payrollCostingVM.GrossWage = grossWage;      //EMP GROSSWAGE

                            payrollCostVMs.Add(payrollCostingVM);
                        }
                    }
                }

                // Rows come out grouped by employee in EmpList order, then by project and grade in
                // the order they first appear in the jobsheet rows.
                return payrollCostVMs;
            }
            catch (Exception ex)
            {
                // Logs the failure with its exception before passing it on; no partial list is
                // returned.
                LogService.LogMessage("Failed to get Payroll Costing Report data.", ex);
                throw ex;
            }
        }
    }
}
