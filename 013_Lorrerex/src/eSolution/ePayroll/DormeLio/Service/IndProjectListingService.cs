/*
 * Builds an individual project listing report from job transaction rows that the injected
 * JobTranServcie returns. The caller's period, section, category, pay cycle and user filters are
 * copied into a JobTranQuery, and the rows that come back are grouped by project number. For each
 * project it sums basic pay per job grade, separately for general and non-general workers, and
 * totals gross, RdAmt, PhAmt, Tpt and M_All for the whole project and for each worker group. Each
 * project becomes one view model holding one ProjectRow. Any failure is logged and rethrown to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using Lorrerex.eSolution.ePayroll.DormeLio.Service.Utitlities;


namespace Lorrerex.eSolution.ePayroll.DormeLio.Service
{
    public class IndProjectListingService
    {
        private readonly IIndProjectListingRepo _repo;
        /// <summary>
        /// Source of the transaction rows that every figure in the report is computed from.
        /// </summary>
        private readonly JobTranServcie _jobTranServcie;

        public IndProjectListingService(DbConnect dbConn, JobTranServcie service)
        {
            // The repository is built over the connection that the caller passes in.
            _repo = new IndProjectListingRepo(dbConn);
            _jobTranServcie = service;
        }
        public IEnumerable<IndProjectListingVM> GetIndProjListingReport(IndProjectListingQuery query)
        {
            try
            {

                // Only these five query fields are forwarded, so the transaction service does all
                // of the row filtering.
                var jobTranQuery = new JobTranQuery();
                jobTranQuery.Period = query.Period;
                jobTranQuery.SectionList = query.SectionList;
                jobTranQuery.CategoryList = query.CategoryList;
                jobTranQuery.PayCycleList = query.PayCycleList;
                jobTranQuery.UserQueries=query.UserQueries;
                var JobTrans = _jobTranServcie.GetJobTran(jobTranQuery);
                

                // If the service returns no rows, the loop never runs and an empty sequence comes
                // back.
                var result = new List<IndProjectListingVM>();
                var projNos = JobTrans.Select(x => x.ProjectNo).Distinct().ToList();
                
                foreach (var projNo in projNos)
                {
                    
                    var groupRows = new List<ProjectRow>();
                    var filteredList_proj = JobTrans.Where(x => x.ProjectNo == projNo).ToList();
                    // Counts distinct employee numbers, so an employee with several rows in the
                    // project is counted once.
                    var NumEmp = filteredList_proj.Select(x => x.EmpNo).Distinct().Count();

                    // Rows with a null grade code are left out, and Distinct keeps the keys
                    // unique, so the Add below cannot hit a null or duplicate key.
                    var generalGrades = filteredList_proj.Where(x => x.IsGeneralWorker && x.JobGradeCode is not null).Select(x => x.JobGradeCode).Distinct().ToList();
                    var GeneralGradePerProj= new Dictionary<string, decimal?>();
                    foreach (var grade in generalGrades)
                    {
                        // This filter matches on grade code among general-worker rows, so the sum
                        // takes every general-worker row of this grade in the project.
                        var generalGradePerProj = filteredList_proj.Where(x => x.IsGeneralWorker && x.JobGradeCode == grade).ToList();
                        // Sum over decimal? skips nulls, so New_Basic values 1000, null and 500
                        // give 1500, and a grade whose values are all null gives 0.
                        var genProj = generalGradePerProj.Select(x => x.New_Basic).Sum();
                        GeneralGradePerProj.Add(grade,genProj);
                    } 

                    var nonGrades=filteredList_proj.Where(x =>!x.IsGeneralWorker&& x.JobGradeCode is not null).Select(x => x.JobGradeCode).Distinct().ToList();
                    var nonGradePerProj = new Dictionary<string, decimal?>();
                    foreach (var grade in nonGrades)
                    {
                        var nonGradePerProject = filteredList_proj.Where(x => !x.IsGeneralWorker && x.JobGradeCode == grade).ToList();
                        var nonProj = nonGradePerProject.Select(x => x.New_Basic).Sum();
                        nonGradePerProj.Add(grade, nonProj);
                    }
                    // AllAmt is built from Group_All, while the worker and project totals below
                    // start from Gross.
                    var AllAmt = filteredList_proj.Select(x => x.Group_All).Sum();
                    var AllOth = filteredList_proj.Select(x => x.RdAmt).Sum();
                    var AllAmtOth = AllAmt + AllOth;
                    var Pheader = filteredList_proj.Select(x => x.PhAmt).Sum();
                    // Group_All 3000, RdAmt 200 and PhAmt 100 give a Total_Amount of 3300.
                    var Total_Amount = AllAmtOth + Pheader;

                    var genGrade = filteredList_proj.Where(x => x.IsGeneralWorker).ToList();
                    var tempSubTotal=genGrade.Select(x=>x.Gross).Sum();
                    var tempSubTotalOth = genGrade.Select(x => x.RdAmt).Sum();
                    var subTotalAmt = tempSubTotal + tempSubTotalOth;
                    var tempSubTotalBuf = genGrade.Select(x => x.PhAmt).Sum();
                    var subTotalAmtBuf = subTotalAmt + tempSubTotalBuf;
                    var tpt_payAmt = genGrade.Select(x => x.Tpt).Sum();
                    var fMscAmt = genGrade.Select(x => x.M_All).Sum();
                    // General-worker total is Gross + RdAmt + PhAmt + Tpt, for example 2000 + 100
                    // + 50 + 30 = 2180; M_All is not added into it.
                    var TotalGenWork = subTotalAmtBuf + tpt_payAmt;

                    // The same sums are taken for non-general workers. Because IsGeneralWorker is
                    // a bool, every project row falls into exactly one of the two groups.
                    var NonGenGrade=filteredList_proj.Where(x=>!x.IsGeneralWorker).ToList();
                    var NongenSubTotal = NonGenGrade.Select(x => x.Gross).Sum();
                    var NongenSubTotalOth=NonGenGrade.Select(x=>x.RdAmt).Sum();
                    var NongensubTotalAmt = NongenSubTotal + NongenSubTotalOth;
                    var NongentempSubTotalBuf = NonGenGrade.Select(x => x.PhAmt).Sum();
                    var NongensubTotalAmtBuf = NongensubTotalAmt + NongentempSubTotalBuf;
                    var Nongentpt_payAmt = NonGenGrade.Select(x => x.Tpt).Sum();
                    var NongenfMscAmt = NonGenGrade.Select(x => x.M_All).Sum();
                    var NongeneralWorkerTotal = NongensubTotalAmtBuf + Nongentpt_payAmt;
                    

                    var gross = filteredList_proj.Select(x => x.Gross).Sum();
                    var  tempRd=filteredList_proj.Select(x => x.RdAmt).Sum();
                    var total = gross + tempRd;
                    var tempPhAll = filteredList_proj.Select(X => X.PhAmt).Sum();
                    var phAll = total + tempPhAll;
                    var tpt_pay = filteredList_proj.Select(x => x.Tpt).Sum();
                    var M_all = filteredList_proj.Select(x => x.M_All).Sum();
                    // The same formula runs over all rows, so ProjTotal equals TotalGeneralWork
                    // plus TotalNonGeneralWork.
                    var ProjTotal = phAll + tpt_pay;

                    // Period must start with yyyyMM. A shorter or non-numeric value throws here
                    // and is logged below; when there are no rows, Period is never parsed.
                    var Yr = int.Parse(query.Period.Substring(0, 4));
                    var Mth = int.Parse(query.Period.Substring(4, 2));
                    var numDay = DateTime.DaysInMonth(Yr, Mth);
                    DateTime lastDayOfMonth = new DateTime(Yr, Mth, numDay);
                    // For example, "202402" gives 29 days and produces "29.02.2024".
                    string lastDayOfPayrollMonth = lastDayOfMonth.ToString("dd.MM.yyyy");
                    ProjectRow projectRow = new ProjectRow();
                    projectRow.NumEmp = NumEmp;
                    projectRow.ProjDate = lastDayOfPayrollMonth;
                    projectRow.AllAmt = Total_Amount;
                    // Gross receives gross plus RdAmt plus PhAmt, not the raw Gross sum.
                    projectRow.Gross = phAll;
                    projectRow.Tpt = tpt_pay;
                    // Oth carries the M_All total.
                    projectRow.Oth = M_all;
                    projectRow.GeneralGrades = GeneralGradePerProj;
                    projectRow.NonGeneralGrades= nonGradePerProj;
                    projectRow.TotalProjs = ProjTotal;
                    projectRow.TotalGeneralWork=TotalGenWork;
                    projectRow.TotalNonGeneralWork=NongeneralWorkerTotal;

                    groupRows.Add(projectRow);
                    var indProjectListingVM = new IndProjectListingVM();
                    indProjectListingVM.ProjectNo = projNo;
                    // These lists hold the same codes as the keys of the two grade dictionaries,
                    // so the view can label each grade column.
                    indProjectListingVM.GeneralGradeCodes = genGrade.Where(x=>x.JobGradeCode is not null).Select(x=>x.JobGradeCode).Distinct().ToList();
                    indProjectListingVM.NonGeneralGradeCodes= NonGenGrade.Where(x => x.JobGradeCode is not null).Select(x => x.JobGradeCode).Distinct().ToList();
                    // Each project's view model holds exactly one ProjectRow.
                    indProjectListingVM.ProjectRows = groupRows;
                    result.Add(indProjectListingVM);
                }
                return result.AsEnumerable<IndProjectListingVM>();
            }
            catch (Exception ex)
            {
                // The error is logged first and then rethrown, so callers still see the failure.
                LogService.LogMessage("Failed to get Individual Project Listing Report data.", ex);
                throw ex;
            }
        }
    }
}
