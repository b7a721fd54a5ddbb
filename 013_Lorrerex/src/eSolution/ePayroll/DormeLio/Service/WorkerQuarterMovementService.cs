/*
 * Groups the worker movement records the repository returns for a query by ACCOM_ADDR_CODE. For
 * each code it builds a list of workers still checked in and a list of those who checked out. A
 * check-out is marked Resigned when a last payment date exists. Otherwise its destination is the
 * same employee's record whose check-in date equals that check-out date. Failures are logged with
 * the exception and then rethrown.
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
    public class WorkerQuarterMovementService
    {
        private readonly IWorkerMovementRepo _repo;

        public WorkerQuarterMovementService(IWorkerMovementRepo repo)
        {
            _repo = repo;
        }

        public IEnumerable<WorkerMovementVM> GetWorkerQuarterMovements(WorkerMovementQuery query)
        {
            try
            {
                var result = new List<WorkerMovementVM>();
                // A check-out date equal to this value is treated the same as no check-out.
                DateTime sqlDefaultDate = new DateTime(1900, 01, 01);
                var data = _repo.GetWorkerMovementsByQuery(query);

                // Distinct keeps a null code as its own group; it is labelled "" below and is
                // still matched by == in the filters.
                var uniqueAccomAddr = data.Select(x => x.ACCOM_ADDR_CODE).Distinct().ToList();

                foreach (var accomAddrCode in uniqueAccomAddr)
                {
                    var workerData = new WorkerMovementVM();
                    workerData.AccomAddrCode = accomAddrCode?.Trim() ?? "";
                    workerData.CheckIns = new List<WorkerMovementDetail>();
                    workerData.CheckOuts = new List<WorkerMovementDetail>();

                    // A record counts as checked in only if it has no real check-out and no last
                    // payment date. A record with no check-out but with a last payment date lands
                    // in neither list.
                    var checkIns = data.Where(x => (x.CHECK_OUT_DATE == null || x.CHECK_OUT_DATE == sqlDefaultDate) && x.LAST_PAYMENT_DATE == null
                    && x.ACCOM_ADDR_CODE == accomAddrCode).OrderBy(x => x.CHECK_IN_DATE).ToList();

                    foreach (var checkIn in checkIns)
                    {
                        var newData = new WorkerMovementDetail();
                        // Names read like "WORKER (E001)"; a null name leaves only " (E001)".
                        var empName = " (" + checkIn.EMP_NO?.Trim() + ")";
                        var empOriName = checkIn.EMP_NAME?.Trim() ?? "";
                        newData.EmpName = empOriName + empName;
                        newData.AccomAddr = checkIn.ACCOM_ADDR?.Trim() ?? "";
                        // Dates are written as day.month.four-digit year, and a null date gives
                        // "".
                        newData.CheckIn = checkIn.CHECK_IN_DATE?.ToString("dd.MM.yyyy") ?? "";
                        newData.Nationality = checkIn.NATIONALITY?.Trim() ?? "";
                        newData.WorkPermit = checkIn.WP?.Trim() ?? "";
                        newData.WorkPermitExpiry = checkIn.WP_EXPIRY?.ToString("dd.MM.yyyy") ?? "";
                        newData.WorkPermitIssueDate = checkIn.WP_ISSUE_DATE?.ToString("dd.MM.yyyy") ?? "";
                        workerData.CheckIns.Add(newData);
                    }

                    // A check-out needs a real check-out date, and the list is ordered by that
                    // date. Check-outs are listed whatever their last payment date.
                    var checkOuts = data.Where(x => ((x.CHECK_OUT_DATE != null && x.CHECK_OUT_DATE != sqlDefaultDate) && (x.ACCOM_ADDR_CODE == accomAddrCode)))
                        .OrderBy(x => x.CHECK_OUT_DATE).ToList();

                    foreach (var checkOut in checkOuts)
                    {
                        var newData = new WorkerMovementDetail();
                        newData.EmpName = checkOut.EMP_NAME?.Trim() + " (" + checkOut.EMP_NO?.Trim() + ")";
                        newData.AccomAddr = checkOut.ACCOM_ADDR;
                        newData.CheckIn = checkOut.CHECK_IN_DATE?.ToString("dd.MM.yyyy") ?? "";
                        newData.Nationality = checkOut.NATIONALITY?.Trim() ?? "";
                        newData.WorkPermit = checkOut.WP?.Trim() ?? "";
                        newData.WorkPermitExpiry = checkOut.WP_EXPIRY?.ToString("dd.MM.yyyy") ?? "";
                        newData.WorkPermitIssueDate = checkOut.WP_ISSUE_DATE?.ToString("dd.MM.yyyy") ?? "";
                        newData.CheckOut = checkOut.CHECK_OUT_DATE?.ToString("dd.MM.yyyy") ?? "";

                        // A last payment date marks the worker Resigned, and no transfer is looked
                        // for.
                        if (checkOut.LAST_PAYMENT_DATE != null)
                            newData.TransferTo = "Resigned";
                        else
                        {
                            // Searches all records, not only this code, for the same employee
                            // checking in on the check-out date. If E001 leaves code A and checks
                            // into code B that same day, TransferTo becomes B, taken untrimmed.
                            // When there are several matches, the first in repository order wins.
                            var compareData = data.Where(x => x.EMP_NO == checkOut.EMP_NO && x.CHECK_IN_DATE == checkOut.CHECK_OUT_DATE).FirstOrDefault();

                            // assume all the data should have previous check in record
                            if (compareData != null)
                                newData.TransferTo = compareData.ACCOM_ADDR_CODE;
                            else
                            {
                                // if no previous check in record, then log the error message
                                newData.TransferTo = "";
                                LogService.LogMessage($"{checkOut.EMP_NO}: Not Found Other Check In Record. Accom Addr Code and Check In Date [{checkOut.ACCOM_ADDR_CODE},{newData.CheckIn}]");
                            }
                        }
                        workerData.CheckOuts.Add(newData);
                    }

                    result.Add(workerData);
                }

                return result;

            }
            catch (Exception ex)
            {
                // The error is logged with its exception chain and then rethrown to the caller.
                LogService.LogMessage($"Failed to get WorkerMovement data.", ex);
                throw ex;
            }
        }
    }
}
