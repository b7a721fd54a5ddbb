/*
 * Builds a monthly wages report from job transactions, employee rows, employee misc rows and bank
 * transactions. GetMonthlyWagesReport first fetches all job transactions for the requested period
 * and filters. It groups them by section and category pair, then by employee, then by project,
 * summing pay amounts at each level. GetEmpMonthlyWageTotal rolls up project rows into
 * per-employee totals and per-group grand totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.Service.Utitlities;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Service
{
    public class MonthlyWagesService
    {
        /// <summary>
        /// Built in the constructor from the shared connection, not injected, so it uses the same
        /// DbConnect as the caller.
        /// </summary>
        private readonly IMonthlyWagesRepo _repo;
        private readonly JobTranServcie _jobTranServcie;
        public MonthlyWagesService(DbConnect dbConn, JobTranServcie service)
        {
            _repo = new MonthlyWagesRepo(dbConn);
            _jobTranServcie = service;
        }

        public List<MonthlyWagesVM> GetMonthlyWagesReport(MonthlyWagesQuery query)
        {
            try
            {
                // Copies the report filters across so the job transaction fetch is scoped by the
                // same period, sections, categories, pay cycles and user queries.
                var jobTranQuery = new JobTranQuery()
                {
                    Period = query.Period,
                    SectionList = query.SectionList,
                    CategoryList = query.CategoryList,
                    PayCycleList = query.PayCycleList,
                    UserQueries = query.UserQueries,
                };

                var jobTrans = _jobTranServcie.GetJobTran(jobTranQuery);
                var emps = _repo.GetEmps(query).ToList();
                var empMiscs = _repo.GetEmpMiscs(query).ToList();

                // Each distinct pair whose section and category are both in the requested lists
                // becomes one report group. Anonymous types compare by value, so Distinct
                // collapses repeated pairs; for example rows (A,X),(A,X),(B,X) give two groups.
                var sectionCategorys = jobTrans.Where(x =>
                                        query.SectionList.Contains(x.Section)
                                        && query.CategoryList.Contains(x.Category))
                    .Select(x => new { Section = x.Section, Category = x.Category }).Distinct()
                    .ToList();

                var result = new List<MonthlyWagesVM>();

                foreach (var sectionCategory in sectionCategorys)
                {
                    var model = new MonthlyWagesVM();
                    model.Details = new List<MonthlyWagesDetail>();
                    // The group label joins the two values, e.g. section "A" and category "X" give
                    // "A (X)".
                    model.SectionCategory = sectionCategory.Section + " (" + sectionCategory.Category + ")";

                    //Employee List
                    var empList = jobTrans.Where(x => x.Section == sectionCategory.Section && x.Category == sectionCategory.Category)
                        .Select(x => x.EmpNo).Distinct()
                        .ToList();

                    foreach (var empNo in empList)
                    {
                        var empProjs = new List<MonthlyWagesProject>();

                        // Get all data for particular employee regardless in which project he works/live
                        var emp = emps.Where(x => x.EMP_NO == empNo).FirstOrDefault();
                        // Only the employee's rows of this group's section and category are
                        // totalled, so rows of another selected group are not counted here again.
                        var jobTranEmps = jobTrans.Where(x => x.EmpNo == empNo && x.Section == sectionCategory.Section && x.Category == sectionCategory.Category).ToList(); // NOTE : Same employee might processed with different project (due +1 situation). Will need to GROUP them 
                        // An employee can have rows under several projects in one group, and each
                        // distinct project becomes its own MonthlyWagesProject line.
                        var projsForPeriod = jobTranEmps.Select(x => x.ProjectNo).Distinct().ToList();

                        decimal? empNet = 0.0m;

                        //MonthlyWage Project Grouping
                        foreach (var projNo in projsForPeriod)
                        {
                            var monthlyWageProj = new MonthlyWagesProject();

                            // (Unhandled Base rate Change - 20240104)
                            var jobs = jobTranEmps.Where(x => x.ProjectNo == projNo).ToList();


                            monthlyWageProj.Project = projNo;
                            // Amounts and hours are summed across the project's rows, while rates
                            // come from the first row only, so differing rates within one project
                            // are not reflected.
                            monthlyWageProj.New_Basic = jobs.Select(x => x.New_Basic).Sum();
                            monthlyWageProj.New_DailyRate = jobs.Select(x => x.New_DailyRate).FirstOrDefault();
                            // Old values are always zero here, so Old_Basic totals built from
                            // these rows are also zero.
                            monthlyWageProj.Old_Basic = 0.0m;
                            monthlyWageProj.Old_DailyRate = 0.0m;
                            monthlyWageProj.OTC = jobs.Select(x => x.Otc_Amt).Sum();
                            monthlyWageProj.OT15C_Rate = jobs.Select(x => x.Otc15_Rate).FirstOrDefault();
                            monthlyWageProj.OT15C_Hr = jobs.Select(x => x.Otc15_Hr).Sum();
                            monthlyWageProj.OT15C_Amt = jobs.Select(x => x.Otc15_Amt).Sum();
                            monthlyWageProj.OT2_0C = jobs.Select(x => x.Otc20_Amt).Sum();
                            monthlyWageProj.OTL = jobs.Select(x => x.Otl_Amt).Sum();
                            monthlyWageProj.OT15L_Rate = jobs.Select(x => x.Otl15_Rate).FirstOrDefault();
                            monthlyWageProj.OT15L_Hr = jobs.Select(x => x.Otl15_Hr).Sum();
                            monthlyWageProj.OT15L_Amt = jobs.Select(x => x.Otl15_Amt).Sum();
                            monthlyWageProj.OT2_0L = jobs.Select(x => x.Otl20_Amt).Sum();

                            // RdAmt and PhAmt are added on top of both Group_All and Gross, so a
                            // project with Group_All 100, Gross 1000, RdAmt 20 and PhAmt 30 shows
                            // Group_All 150 and Gross 1050.
                            monthlyWageProj.Group_All = jobs.Select(x => x.Group_All).Sum() + jobs.Select(x => x.RdAmt).Sum() + jobs.Select(X => X.PhAmt).Sum();

                            monthlyWageProj.Incentive = jobs.Select(x => x.Incentive).Sum();
                            monthlyWageProj.OTH1 = jobs.Select(x => x.Oth1).Sum();
                            monthlyWageProj.OTH2 = jobs.Select(x => x.Oth2).Sum();
                            monthlyWageProj.M_All = jobs.Select(x => x.M_All).Sum();
                            monthlyWageProj.Gross = jobs.Select(x => x.Gross).Sum() + jobs.Select(x => x.RdAmt).Sum() + jobs.Select(X => X.PhAmt).Sum();

                            monthlyWageProj.DDT_OTH = jobs.Select(x => x.DDT_OTH).Sum();
                            monthlyWageProj.DDT_ADV = jobs.Select(x => x.DDT_ADV).Sum();
                            monthlyWageProj.Tpt = jobs.Select(x => x.Tpt).Sum();

                            // Depends only on the employee's misc rows, not on the project, so
                            // every project line of one employee gets the same value. It is "full"
                            // when any of those rows has all four checked numbers at zero.
                            monthlyWageProj.Sav = empMiscs.Any(x => x.EMP_NO == empNo && x.NUMERIC1 == 0.00m && x.NUMERIC2 == 0.00m && x.NUMERIC5 == 0.00m && x.NUMERIC6 == 0.00m) ? "full" : "";
                            monthlyWageProj.Mandays = jobs.Select(x => x.mandays).Sum();

                            // Net adds Gross and the two DDT amounts and Tpt for each project. For
                            // example, projects with 1050 + 0 + 0 + 30 and 500 + 0 + 0 + 10 give
                            // an empNet of 1590.
                            empNet = empNet + (monthlyWageProj.Gross + monthlyWageProj.DDT_OTH + monthlyWageProj.DDT_ADV + monthlyWageProj.Tpt);
                            empProjs.Add(monthlyWageProj);
                        }

                        //EmployeeWise
                        var empModel = new MonthlyWagesDetail();
                        empModel.EmpName = emp.EMP_NAME + " (" + emp.EMP_NO + ")";
                        empModel.Designation = emp.OCCUPATION;
                        // Dates are shown as day.month.year; a missing termination date becomes an
                        // empty string.
                        empModel.HiredDate = emp.HIRED_DATE.ToString("dd.MM.yyyy");
                        empModel.ResignedDate = emp.TERMINATION_DATE?.ToString("dd.MM.yyyy") ?? "";
                        empModel.NetSalary = empNet;

                        // Bank
                        empModel.bankAccNo = string.Empty;
                        // Bank data is fetched once per employee for the same period, so this is
                        // one repository call per employee in each group.
                        var bankQuery = new BankTrxQuery();
                        bankQuery.EmployeeNo = empNo;
                        bankQuery.Period = query.Period;
                        var bankTrxes = _repo.GetBankTrxes(bankQuery);
                        // A non-empty REMARKS takes priority as the account text.
                        var empBankTrx = bankTrxes.FirstOrDefault(b => !string.IsNullOrEmpty(b.REMARKS));
                        if (empBankTrx != null)
                        {
                            empModel.bankAccNo = empBankTrx.REMARKS;
                        }
                        else
                        {
                            // Otherwise the first transaction with a nonzero amount supplies bank,
                            // branch and account joined by hyphens. If neither exists, bankAccNo
                            // stays empty.
                            empBankTrx = bankTrxes.FirstOrDefault(b => b.TRAN_AMT != decimal.Zero);
                            if (empBankTrx != null)
                            {
                                empModel.bankAccNo = $"{empBankTrx.BANK_ID}-{empBankTrx.BANK_BRANCH_CODE}-{empBankTrx.BANK_AC_NO}";
                            }
                        }

                        empModel.Projects = empProjs;
                        empModel.EmpTotal = GetEmpMonthlyWageTotal(empProjs);
                        model.Details.Add(empModel);
                    }

                    // Grand totals are built from every project line of every employee in the
                    // group, not from the employee totals, so the sums match either way.
                    var allProjs = model.Details.SelectMany(x => x.Projects).ToList();
                    model.GrandTotals = GetEmpMonthlyWageTotal(allProjs);

                    // GetEmpMonthlyWageTotal does not set NetSalary, so the group net is summed
                    // here from each employee's net.
                    model.GrandTotals.NetSalary = model.Details.Sum(x => x.NetSalary);

                    result.Add(model);
                }

                return result;
            }
            catch (Exception ex)
            {
                // A failure anywhere in the build is logged and then rethrown, so callers get the
                // exception and no partial report.
                LogService.LogMessage("Failed to get Monthly Wages Report data.", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sums each amount field of the given project lines into a new MonthlyWagesProject. Rates,
        /// hours, Sav, Mandays, Project and NetSalary are left at their defaults. An empty list
        /// gives zero sums.
        /// </summary>
        public MonthlyWagesProject GetEmpMonthlyWageTotal(List<MonthlyWagesProject> empProjs)
        {
            var totalData = new MonthlyWagesProject();
            totalData.New_Basic = empProjs.Select(x => x.New_Basic).Sum();
            totalData.Old_Basic = empProjs.Select(x => x.Old_Basic).Sum();
            totalData.OTC = empProjs.Select(x => x.OTC).Sum();
            totalData.OT15C_Amt = empProjs.Select(x => x.OT15C_Amt).Sum();
            totalData.OT2_0C = empProjs.Select(x => x.OT2_0C).Sum();
            totalData.OTL = empProjs.Select(x => x.OTL).Sum();
            totalData.OT15L_Amt = empProjs.Select(x => x.OT15L_Amt).Sum();
            totalData.OT2_0L = empProjs.Select(x => x.OT2_0L).Sum();
            totalData.Group_All = empProjs.Select(x => x.Group_All).Sum();
            totalData.Incentive = empProjs.Select(x => x.Incentive).Sum();
            totalData.OTH1 = empProjs.Select(x => x.OTH1).Sum();
            totalData.OTH2 = empProjs.Select(x => x.OTH2).Sum();
            totalData.M_All = empProjs.Select(x => x.M_All).Sum();
            totalData.Gross = empProjs.Select(x => x.Gross).Sum();
            totalData.DDT_OTH = empProjs.Select(x => x.DDT_OTH).Sum();
            totalData.DDT_ADV = empProjs.Select(x => x.DDT_ADV).Sum();
            totalData.Tpt = empProjs.Select(x => x.Tpt).Sum();

            return totalData;
        }
    }
}
