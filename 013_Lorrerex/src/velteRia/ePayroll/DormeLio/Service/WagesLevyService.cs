/*
 * Builds a wages and levy report per employee category. It loads employees, then for each category
 * named in query.CategoryList sets query.EmpList to that category's employees and fetches their
 * payroll and jobsheet transactions. Categories or employees with no transactions of either kind
 * are skipped. Each employee's FWL amount is split across their jobsheet projects in proportion to
 * days plus weighted DR1 units, and the last project takes the remainder so the parts add back to
 * the total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.Service.Utitlities;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Service
{
    public class WagesLevyService
    {
        private readonly IWagesLevyRepo _repo;

        public WagesLevyService(DbConnect dbConn)
        {
            _repo = new WagesLevyRepo(dbConn);
        }

        public IEnumerable<WagesLevyVM> GetWagesLevyReport(WagesLevyQuery query)
        {
				// An NM_HRS above 4 counts as a full DR1 unit, and anything above 0 up to 4 counts
				// as a half.
				int hrs = 4;

            try
            {
                List<WagesLevyVM> ls = new List<WagesLevyVM>();

                var emps = _repo.GetEmps(query).ToList();

                // Only categories that appear among the loaded employees and are also listed in
                // the query are reported.
                foreach (string cat in emps.Where((x) => query.CategoryList.Contains(x.CATEGORY)).Select((x) => x.CATEGORY).Distinct().ToList())
                {      
                    // This overwrites the caller's query.EmpList, which the two repository calls
                    // below rely on. After the loop it holds the last category's list.
                    query.EmpList = emps.Where(x => x.CATEGORY == cat).Select(x => x.EMP_NO).Distinct().ToList();

                    var phs = _repo.GetPhtrxs(query).ToList();
                    var jbs = _repo.GetJobsheetTrans(query).ToList();
                    if (phs.Count == 0 && jbs.Count == 0)
                    {
                        continue;
                    }

                    WagesLevyVM wload = new WagesLevyVM();
                    wload.Category = cat;

                    wload.WagesLevyDtls = new List<WagesLevyDtl>();
                    foreach (string empNo in query.EmpList)
                    {
                        WagesLevyDtl vm = new WagesLevyDtl();
                        // This is never null, because empNo was taken from emps.
                        Model.Employee emp = emps.Where(x => x.EMP_NO == empNo).FirstOrDefault();
                        List<Model.Phtrx> ph = phs.Where((x) => x.EMPCODE == empNo).ToList();
                        List<Model.JobsheetTran> jb = jbs.Where((x) => x.EMP_NO == empNo).ToList();

                        if (ph.Count == 0 && jb.Count == 0)
                        {
                            continue;
                        }

                        decimal? sum1 = jb.Select((x) => x._DAY).Sum();
                        // This rewrites _DR1 on the loaded rows, so sum2 and each project's
                        // subSum2 use the weighted values. For example, NM_HRS 6 gives 1.0, 3
                        // gives 0.5, and 0 gives 0.0, which the _DR1 > 0 filters then drop.
                        foreach (var x in jb.Where((x) => x._DR1 > 0).ToList())
                        {
                            if (x.NM_HRS > hrs)
                                x._DR1 = 1.0m;
                            else if (x.NM_HRS > 0)
                                x._DR1 = 0.5m;
                            else
                                x._DR1 = 0.0m;
                        }

                        decimal? sum2 = jb.Where((x) => x._DR1 > 0).Select((x) => x._DR1).Sum();
                        // For example, 20 days plus 1.5 weighted units gives a weight of 21.5.
                        decimal? computedOT = sum1 + sum2;

                        vm.EmpName = emp.EMP_NAME + " (" + emp.EMP_NO + ")";
                        vm.Rmks = emp.HIRED_DATE.ToString("dd.MM.yyyy");

                        // SDF sums the employer amount, while GROSS_WAGE and FWL sum the employee
                        // amount.
                        vm.SDL = ph.Where((x) => x.PAYCODE == "SDF").Select((x) => x.AMT_ER).Sum();
                        vm.GrossWage = ph.Where((x) => x.PAYCODE == "GROSS_WAGE").Select((x) => x.AMT_EE).Sum();
                        vm.Levy = ph.Where((x) => x.PAYCODE == "FWL").Select((x) => x.AMT_EE).Sum();

                        // An employee with payroll rows but no jobsheet rows gets an empty
                        // ProjectLevy and a TotalLevy of 0.
                        List<string> projectNos = jb.Select((x) => x.PROJECT_NO).Distinct().ToList();
                        vm.ProjectLevy = new Dictionary<string, decimal?>();


                        decimal? LevyTotal = 0.0m;
                        decimal? LevyAccumulator = 0.0m;

                        for (int i = 0; i < projectNos.Count(); i++)
                        {
                            var proj = projectNos[i];
                            var projects = jb.Where((x) => x.PROJECT_NO == proj).ToList();

                            var subSum1 = projects.Select((x) => x._DAY).Sum();
                            var subSum2 = projects.Where((x) => x._DR1 > 0).Select((x) => x._DR1).Sum();

                            decimal? subComputedOT = subSum1 + subSum2;
                            decimal? ProjectLevy = 0.0m;
                            // This is the project's share of the employee's weight. A zero total
                            // gives a share of 0.
                            decimal? calcPercent = computedOT == 0 ? 0.0m : (subComputedOT / computedOT);
                            // With no days recorded, the levy stays 0 for every project except the
                            // last.
                            if (sum1.HasValue && sum1 != 0)
                            {
                                ProjectLevy = (calcPercent * vm.Levy);
                            }
                            // Math.Round with no mode rounds midpoints to even.
                            ProjectLevy = Math.Round(ProjectLevy.GetValueOrDefault(), 2);

                            // The last project takes Levy minus the rounded earlier shares, so the
                            // parts sum exactly to Levy. For example, a levy of 100 over three
                            // equal projects gives 33.33, 33.33 and 33.34.
                            if (i == (projectNos.Count()) - 1)
                            {
                                ProjectLevy = vm.Levy - LevyAccumulator;
                            }
                            else
                            {
                                LevyAccumulator = LevyAccumulator + ProjectLevy;
                            }
                            LevyTotal = LevyTotal + ProjectLevy;
                            vm.ProjectLevy.Add(proj, ProjectLevy);
                            
                        }

                        // When there is at least one project, this equals vm.Levy.
                        vm.TotalLevy = LevyTotal;

                        wload.WagesLevyDtls.Add(vm);
                    }
                    ls.Add(wload);
                }
                return ls;
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown to the caller.
                LogService.LogMessage("Failed to get Monthly Wages Report data.", ex);
                throw ex;
            }

        }
    }
}
