/*
 * Console entry point that reads the SQL Server settings from the application config, opens one
 * DbConnect and runs the payroll costing report against it. Every report method follows the same
 * pattern: build the repository and service objects over the shared connection, fill a query
 * object with a six-digit period, code lists and sometimes a SQL condition fragment, then call the
 * service. Only PayrollCostingReport is called from Main. The other methods run only if a caller
 * is added, and all but GetIndProjListings discard their result.
 */
using System.Collections.Generic;
using System.Configuration;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.Service;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;

namespace DormeLio
{
    internal class Program
    {
        static void Main(string[] args)
        {
            // DbConnect is the single connection object that every service and repository below
            // receives. DbToken only carries the settings used to open it.
            DbConnect dbconn = new DbConnect();
            DbToken dbtoken = new DbToken();
            // The database server and its login are settings (Lorrerex.DormeLio.exe.config).
            dbtoken.Server = ConfigurationManager.AppSettings["SqlServer"];
            dbtoken.Database = ConfigurationManager.AppSettings["SqlDatabase"];
            dbtoken.User = ConfigurationManager.AppSettings["SqlUser"];
            // The password setting is stored in the token's Id property, next to User.
            dbtoken.Id = ConfigurationManager.AppSettings["SqlPassword"];
            dbtoken.DbSource = 1;
            // The "@" placeholder prefix is what SQL Server expects for named parameters. DbSource
            // 1 is passed as it stands.
            dbtoken.ParamSyntax = "@";
            // The connection has to be open before any report runs, because each service is handed
            // this same instance rather than opening its own.
            dbconn.OpenConnection(dbtoken);
            // Only this report runs. To run another one, change this call to one of the static
            // methods below.
            PayrollCostingReport(dbconn);
        }

        public static void PayrollCostingReport(DbConnect dbConn)
        {
            // Here the repository is built first and injected into the service. Several other
            // reports instead pass DbConnect straight to the service constructor.
            PayrollCostingRepo repo = new PayrollCostingRepo(dbConn);
            PayrollCostingService service = new PayrollCostingService(repo);
            PayrollCostingQuery query = new PayrollCostingQuery();
            query.EmpList = new List<string> { "P00106RJ" };
            query.Period = "202506";
            query.PayCycleList = new List<string> { "E" };
            query.ProjList = new List<string> { "JWN9C19", "OLA", "TGPC1B" };
            // UserQueries holds raw SQL text that starts with AND and filters on EMPLOYEE.EMP_NO.
            // It repeats the single employee already given in EmpList.
            query.UserQueries = " AND EMPLOYEE.EMP_NO IN ('P00106RJ') ";
            // The report is computed but not used, so this only exercises the query path.
            var result = service.GetPayrollCostingReport(query);
        }

        /// <summary>
        /// This is the only report method that returns its result. The JobTranServcie instance is
        /// shared into IndProjectListingService over the same connection.
        /// </summary>
        public static IEnumerable<IndProjectListingVM> GetIndProjListings(DbConnect dbConn)
        {
            JobTranServcie jobTranSvc = new JobTranServcie(dbConn);
            IndProjectListingService indProjSvc = new IndProjectListingService(dbConn, jobTranSvc);
            IndProjectListingQuery query = new IndProjectListingQuery();
            query.Period = "202503";
            // Two pay cycles are queried together, where the other reports pass one.
            query.PayCycleList = new List<string>() { "E", "B" };
            var result = indProjSvc.GetIndProjListingReport(query);
            return result;
        }

        public static void GetWagesLevyReport(DbConnect dbConn)
        {
            // WagesLevyService takes the connection directly, with no separate repository or
            // helper service.
            var service = new WagesLevyService(dbConn);
            var query = new WagesLevyQuery();
            query.Period = "202503";
            query.CategoryList = new List<string>() { "PRC-WP" };
            query.PayCycleList = new List<string>() { "E" };
            query.UserQueries = " AND EMPLOYEE.EMP_NO IN ('P00165') ";
            var result = service.GetWagesLevyReport(query);
        }
        public static void MonthlyProjReport(DbConnect dbConn)
        {
            // The services form a chain over one connection: JobTranServcie feeds
            // MonthlyWagesService, which in turn feeds MonthlyProjectService.
            var jobTranSvc = new JobTranServcie(dbConn);
            var monWagesSv = new MonthlyWagesService(dbConn, jobTranSvc);
            var monProjService = new MonthlyProjectService(dbConn, monWagesSv);
            var query = new MonthlyProjectQuery();
            query.EmpList = new List<string>() { "LP004" };
            query.Period = "202503";
            // The section and category lists are set to empty lists rather than left null, and no
            // UserQueries filter is set for this report.
            query.SectionList = new List<string>();
            query.CategoryList = new List<string>();
            query.PayCycleList = new List<string>() { "E" };
            
            var result = monProjService.GetMonthlyProjectReport(query);
        }
        public static void MonthlyWagesReport(DbConnect dbConn)
        {
            var jobTranSvc = new JobTranServcie(dbConn);
            // This is the same JobTranServcie-to-MonthlyWagesService pairing that
            // MonthlyProjReport builds, here used on its own.
            var service = new MonthlyWagesService(dbConn, jobTranSvc);
            var query = new MonthlyWagesQuery();
            query.Period = "202503";
            query.SectionList = new List<string>() { "LP-NTS" };
            query.CategoryList = new List<string>() { "NTS-WP" };
            query.PayCycleList = new List<string>() { "E" };
            query.UserQueries = " AND EMPLOYEE.EMP_NO IN ('LP008') ";
            var result = service.GetMonthlyWagesReport(query);
        }

        public static void GetBudgetReport(DbConnect dbConn)
        {
            var jobTranSvc = new JobTranServcie(dbConn);
            // BudgetService also depends on a JobTranServcie built over the same connection.
            var service = new BudgetService(dbConn, jobTranSvc);
            var query = new BudgetQuery();
            query.Period = "202503";
            query.CategoryList = new List<string>() { "NTS-WP" };
            query.PayCycleList = new List<string>() { "E" };
            query.UserQueries = " AND EMPLOYEE.EMP_NO IN ('N00647') ";
            var result = service.GetBudgetReport(query);

        }

        public static void WorkerMovementReport(DbConnect dbConn)
        {
            var repo = new WorkerMovementRepo(dbConn);
            // The WorkerMovementRepo is injected into a service whose name and method refer to
            // quarter movements.
            var service = new WorkerQuarterMovementService(repo);
            var query = new WorkerMovementQuery();
            // Seven accommodation address codes are queried at once, restricted further by section
            // and the UserQueries employee filter.
            query.AccomAddrList = new List<string>() { "2TMN0335", "2TMN0506", "2TMN0659", "DAWSONC3", "GEY15", "SKN4C41", "YSN4C21" };
            query.SectionList = new List<string>() { "PRC3-O-T" };
            query.Period = "202503";
            query.UserQueries = " AND EMPLOYEE.EMP_NO IN ('P00309') ";
            var result = service.GetWorkerQuarterMovements(query);
        }
        public static void CertifiedWorkerReport(DbConnect dbConn)
        {
            var repo = new CertifiedWorkerRepo(dbConn);
            var service = new CertifiedWorkerService(repo);
            var query = new CertifiedWorkerQuery();
            query.CategoryList = new List<string>() { "EX", "NE", "MGR" };
            query.Period = "202410";
            // UserQueries is set to an empty string, so no extra SQL condition text is given for
            // this report.
            query.UserQueries = "";
            var result = service.GetCertifiedWorkers(query);
        }
    }
}
