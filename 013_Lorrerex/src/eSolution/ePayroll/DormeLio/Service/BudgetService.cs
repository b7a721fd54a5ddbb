/*
 * Builds a budget report from job transaction rows fetched through JobTranServcie, grouped first
 * by category and then by project number. Within each project, rows are split into general and
 * non-general workers, and GetEmpProjGradeValue sums each worker's pay components per job grade
 * code. Those grade totals plus project-level allowances and transport give each project's Gross
 * and Total. Each category also lists the distinct grade codes found across its projects,
 * separately for general and non-general workers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DormeLio.Service.Utitlities;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Service
{
    /// <summary>
    /// Builds per-category, per-project budget figures from job transaction rows.
    /// </summary>
    public class BudgetService
    {
        /// <summary>
        /// Created in the constructor from the same connection passed in, but the report methods
        /// below read only through _jobTranServcie.
        /// </summary>
        private readonly  Repository.IBudgetRepo _repo;
        private readonly JobTranServcie _jobTranServcie; 
        public BudgetService(DbConnect dbConn, JobTranServcie service)
        {
            _repo = new Repository.BudgetRepo(dbConn);
            _jobTranServcie = service;
        }

        /// <summary>
        /// Returns one BudgetVM per distinct category in the fetched rows, or an empty sequence
        /// when no rows match. Any failure is logged and then rethrown.
        /// </summary>
        public IEnumerable<BudgetVM> GetBudgetReport(BudgetQuery query)
        {
            try
            {
                var budgetList = new List<BudgetVM>();
                // Copies only the period, category, pay cycle and user filters into the
                // transaction query, so the report covers exactly the rows those filters select.
                var jobtranQuery = new JobTranQuery();

                jobtranQuery .Period = query.Period;
                jobtranQuery.CategoryList = query.CategoryList;
                jobtranQuery.PayCycleList = query.PayCycleList;

                jobtranQuery.UserQueries = query.UserQueries;  

                var items = _jobTranServcie.GetJobTran(jobtranQuery);
                // Distinct keeps the order in which categories first appear, so the report follows
                // the order of the fetched rows.
                var categoryList = items.Select(x => x.Category).Distinct().ToList();
                foreach (var cat in categoryList)
                {
                    var list = items.Where(x => x.Category == cat)
                         .ToList();
                    var projectNoList = list.Select(x => x.ProjectNo).Distinct().ToList();
                    var budgetVM = new BudgetVM();
                    var projGrades = new List<ProjectGrades>();
                    foreach (var proj in projectNoList)
                    {
                        var projlist = list.Where(x => x.ProjectNo == proj).ToList();
                        // General and non-general workers get separate grade dictionaries, so the
                        // same grade code can appear in both.
                        var generalWorks = projlist.Where(x => x.IsGeneralWorker == true).ToList();

                        var genWorkers = GetEmpProjGradeValue(generalWorks);

                        var nonGenWorks = projlist.Where(x => x.IsGeneralWorker == false).ToList();
                        var nonGenWorkers = GetEmpProjGradeValue(nonGenWorks);

                        // Null grade totals are skipped rather than making the project total null.
                        // For example, general grades A=100 and B=50 plus non-general grade C=200
                        // give a total of 350.
                        var total = genWorkers.Values.Concat(nonGenWorkers.Values).Where(v => v.HasValue).Sum(v => v.Value);

                        // These sums run over every project row, including rows without a grade
                        // code that add nothing to the grade totals. Continuing the example,
                        // Group_All 10 and M_All 5 give Gross 365, and Tpt 20 makes Total 385.
                        var Group_All = projlist.Sum(x => x.Group_All);
                        var M_All = projlist.Sum(x => x.M_All);
                        var Gross = total + Group_All + M_All;
                        var Tpt = projlist.Sum(x => x.Tpt);
                        var Total = Gross + Tpt;
                        var projGrade = new ProjectGrades
                        {
                            Project = proj,
                            GeneralWorkersGrades = genWorkers,
                            Grades = nonGenWorkers,
                            Group_All= Group_All,
                            M_All= M_All,
                            Gross=Gross,
                            Tpt=Tpt,
                            Total=Total
                        };
                        projGrades.Add(projGrade);
                    }
                    budgetVM.Category = cat;
                    budgetVM.ProjectGrades = projGrades;
                    // Union of grade codes across all of the category's projects, so one
                    // category-wide list covers every project even when a project lacks some
                    // grades.
                    budgetVM.GeneralGradeCodes = projGrades.Select(x => x.GeneralWorkersGrades)
                                                     .SelectMany(x => x.Keys)
                                                     .Distinct()
                                                     .ToList();
                    budgetVM.NonGeneralGradeCodes = projGrades.Select(x => x.Grades)
                                                     .SelectMany(x => x.Keys)
                                                     .Distinct()
                                                     .ToList();

                    budgetList.Add(budgetVM);
                }

                return budgetList;
            }
            catch (Exception ex)
            {
                LogService.LogMessage("Failed to get Budget Report data.", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Maps each non-null job grade code to the sum of its rows' pay components. An empty list
        /// yields an empty dictionary.
        /// </summary>
        public Dictionary<string, decimal?> GetEmpProjGradeValue(List<JobTranVM> grades)
        {
            var dic = new Dictionary<string, decimal?>();
            // Distinct codes keep dic.Add from throwing on a duplicate key. Rows with a null grade
            // code are left out entirely.
            var gradeCodeList = grades.Where(x => x.JobGradeCode != null).Select(x => x.JobGradeCode)
                .Distinct()
                .ToList();

            foreach (var grade in gradeCodeList)
            {
                var items = grades.Where(x => x.JobGradeCode==grade).ToList();
                var mandays = items.Select(x => x.mandays).Sum();
                var New_BAsic = items.Select(x => x.New_Basic).Sum();
                var Otc_Amt = items.Select(x => x.Otc_Amt).Sum();
                var otc15_Amt = items.Select(x => x.Otc15_Amt).Sum();
                var  Otc20_Amt= items.Select(x => x.Otc20_Amt).Sum();
                var Otl_Amt = items.Select(x => x.Otl_Amt).Sum();
                var Otl15_Amt = items.Select(x => x.Otl15_Amt).Sum();
                var  Otl20_Amt= items.Select(x => x.Otl20_Amt).Sum();
                // Overtime combines the Otc and Otl amounts at all three rates before being added
                // to basic pay.
                var sumOT = Otc_Amt + otc15_Amt + Otc20_Amt + Otl_Amt + Otl15_Amt + Otl20_Amt;
                var rdAmt= items.Select(x => x.RdAmt).Sum();
                var phAmt= items.Select(x => x.PhAmt).Sum();
                var Incentive= items.Select(x => x.Incentive).Sum();
                var Oth1 = items.Select(x => x.Oth1).Sum();
                var Oth2  = items.Select(x => x.Oth2).Sum();
                // Grade total is basic pay plus overtime, RdAmt, PhAmt, incentive and the two
                // other amounts. Mandays is summed but not included.
                var totalAmmount = New_BAsic + sumOT + rdAmt + phAmt + Incentive + Oth1 + Oth2;
                dic.Add(grade, totalAmmount);
            }
            return dic;
        }
    }
}
