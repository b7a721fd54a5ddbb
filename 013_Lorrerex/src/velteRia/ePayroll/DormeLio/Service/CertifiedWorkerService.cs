/*
 * Groups the certified-worker rows returned by the repository into one view model per category.
 * Within a category, it builds one detail per distinct employee number, with a true/false entry
 * for each certificate code seen anywhere in that category. Rows are sorted by employee name
 * before employees are picked, so details follow name order. Failures are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;
using Lorrerex.eSolution.ePayroll.DormeLio.Repository;
using Lorrerex.eSolution.ePayroll.DormeLio.Service.Utitlities;
using Lorrerex.eSolution.ePayroll.DormeLio.ViewModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Service
{
    public class CertifiedWorkerService
    {

        private readonly ICertifiedWorkerRepo _repo;

        public CertifiedWorkerService(ICertifiedWorkerRepo repo)
        {
            _repo = repo;
        }

        public IEnumerable<CertifiedWorkerVM> GetCertifiedWorkers(CertifiedWorkerQuery query)
        {
            try
            {
                List<CertifiedWorkerVM> ls = new List<CertifiedWorkerVM>();
                // Every later grouping filters this one result set in memory.
                var certifiedWorkers = _repo.GetCertifiedWorkersByQuery(query);

                // Categories come in order of first appearance. A null category forms its own
                // group and becomes "" in CategoryCode.
                foreach (var cat in certifiedWorkers.Select(x => x.CATEGORY).Distinct().ToList())
                {
                    // Distinct keeps first-occurrence order, so sorting by name here makes
                    // workerCodeList, and so the details, come out in name order.
                    var workers = certifiedWorkers.Where(x => x.CATEGORY == cat).OrderBy(x => x.EMP_NAME).ToList();
                    CertifiedWorkerVM vm = new CertifiedWorkerVM()
                    {
                        CertifiedWorkers = new List<CertifiedWorkerDetail>(),
                        CategoryCode = cat?.Trim() ?? ""
                    };

                    // These are the columns shared by the category, so every worker's CertCodes
                    // gets the same set of keys.
                    vm.CertCodeList = workers.Select(x => x.CERT_CODE).Distinct().ToList();


                    var workerCodeList = workers.Select(x => x.EMP_NO).Distinct().ToList();
                    foreach (var worker in workerCodeList)
                    {
                        // Personal fields come from the employee's first row only. It is never
                        // null, because worker was taken from these same rows.
                        Model.CertifiedWorker first = workers.Where((x) => x.EMP_NO == worker).FirstOrDefault();
                        List<Model.CertifiedWorker> certs = workers.Where((x) => x.EMP_NO == worker).ToList();

                        CertifiedWorkerDetail cw = new CertifiedWorkerDetail();

                        // For example, EMP_NAME " ABC " and EMP_NO "E01" give "ABC (E01)".
                        string empNo = $" ({first.EMP_NO?.Trim()})";
                        string empName = first.EMP_NAME?.Trim() ?? "";
                        cw.EmpName = empName + empNo;

                        cw.WorkPermit = first.EMP_PASS_AC_NO?.Trim() ?? "";
                        cw.FinNo = first.NEW_IC?.Trim() ?? "";
                        // Both dates use the form dd.MM.yyyy, and a missing date gives "".
                        cw.DOB = first.DOB.HasValue ? first.DOB.GetValueOrDefault().ToString("dd.MM.yyyy") : "";
                        cw.Nationality = first.NATIONALITY?.Trim() ?? "";
                        cw.ResignDate = first.TERMINATION_DATE.HasValue ? first.TERMINATION_DATE.GetValueOrDefault().ToString("dd.MM.yyyy") : "";

                        cw.CertCodes = new Dictionary<string, bool>();
                        foreach (var cert in vm.CertCodeList)
                        {
                            // With category codes [A, B] and an employee holding only A, this
                            // yields {A: true, B: false}.
                            cw.CertCodes.Add(cert, certs.Any(x => x.CERT_CODE == cert));
                        }




                        vm.CertifiedWorkers.Add(cw);
                    }
                    ls.Add(vm);
                }
                return ls;
            }
            catch (Exception ex)
            {
                LogService.LogMessage("Failed to get CertifiedWorker data.", ex);
                throw ex;
            }
        }
    }
}
