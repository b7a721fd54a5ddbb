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
    /// <summary>
    /// Monthly project report: the monthly wages of each section and category, totalled per project.
    /// </summary>
    public class MonthlyProjectService
    {
        private readonly IMonthlyProjectRepo _repo;
        private readonly MonthlyWagesService _monthlyWagesService;

        public MonthlyProjectService(DbConnect dbConn, MonthlyWagesService service)
        {
            _repo = new MonthlyProjectRepo(dbConn);
            _monthlyWagesService = service;
        }

        public IEnumerable<MonthlyProjectVM> GetMonthlyProjectReport(MonthlyProjectQuery query)
        {
            try
            {
                var wagesQuery = new MonthlyWagesQuery()
                {
                    Period = query.Period,
                    SectionList = query.SectionList,
                    CategoryList = query.CategoryList,
                    PayCycleList = query.PayCycleList,
                    EmpList = query.EmpList,
                    UserQueries = query.UserQueries,
                };

                var result = new List<MonthlyProjectVM>();
                foreach (var wages in _monthlyWagesService.GetMonthlyWagesReport(wagesQuery))
                {
                    // Every employee's rows of one project are added up into that project's line.
                    var dtls = wages.Details.SelectMany(x => x.Projects).GroupBy(x => x.Project)
                        .Select(p => new MonthlyProjDtl
                        {
                            Project = p.Key,
                            ManDay = p.Sum(x => x.Mandays),
                            Wages = p.Sum(x => x.New_Basic),
                            OTC = p.Sum(x => x.OTC),
                            OT1_5C = p.Sum(x => x.OT15C_Amt),
                            OT2_0C = p.Sum(x => x.OT2_0C),
                            OTL = p.Sum(x => x.OTL),
                            OT1_5L = p.Sum(x => x.OT15L_Amt),
                            OT2_0L = p.Sum(x => x.OT2_0L),
                            Group_All = p.Sum(x => x.Group_All),
                            Incentive = p.Sum(x => x.Incentive),
                            OTH1 = p.Sum(x => x.OTH1),
                            OTH2 = p.Sum(x => x.OTH2),
                            M_All = p.Sum(x => x.M_All),
                            Gross = p.Sum(x => x.Gross),
                            DDT_OTH = p.Sum(x => x.DDT_OTH),
                            DDT_ADV = p.Sum(x => x.DDT_ADV),
                            Tpt = p.Sum(x => x.Tpt),
                            // Net as the monthly wages report nets an employee: gross with the deductions and transport added.
                            NetSalary = p.Sum(x => x.Gross + x.DDT_OTH + x.DDT_ADV + x.Tpt),
                        }).ToList();

                    result.Add(new MonthlyProjectVM { SectionCategory = wages.SectionCategory, MonthlyProjDtls = dtls });
                }
                return result;
            }
            catch (Exception ex)
            {
                LogService.LogMessage("Failed to get Monthly Project Report data.", ex);
                throw ex;
            }
        }
    }
}
