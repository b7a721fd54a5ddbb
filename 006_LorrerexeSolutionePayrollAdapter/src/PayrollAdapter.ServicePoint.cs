// The service-point share of PayrollAdapter that only the ePayroll web application's copy
// (019 src/Adapter/PayrollAdapter.OTSetup.cs, out of the 019 build as a repeat) held, joined here for
// the service point page (019 Payroll/ProcessServicePoint).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollAdapter
    {
        #region --- Allow funcs ---
        /// <summary>
        /// Shares the service-point amount among employees, optionally prorates it, then rounds to
        /// 2 decimals. The list items are updated in place and the same list is returned.
        /// </summary>
        public List<ServicePointEmpModel> CalculateServicePoint(ServicePointModel obj, List<ServicePointEmpModel> listEmpObj, DbConnect db)
        {
            decimal jumlahItem = listEmpObj.Sum(e => e.ServicePoint);
            // Period is expected as yyyyMM. The first day of that month is used only to match the
            // hire and termination months. Any other format makes ParseExact throw.
            DateTime effectiveDate = DateTime.ParseExact(obj.Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

            Lorrerex.PayrollCore.Lib.Library LibPayrollCore = new Lorrerex.PayrollCore.Lib.Library();

            // "T" splits the total pool by point share: each employee gets Amount / total points *
            // own points. Example: Amount 1000, points 2 and 3 give 400 and 600. When the amount
            // or the total points is zero or less, GrossAmt and NettAmt keep their incoming
            // values.
            if (obj.CalcuationMethod == "T" && obj.Amount > 0 && jumlahItem > 0)
            {
                foreach (ServicePointEmpModel rec in listEmpObj)
                {
                    rec.GrossAmt = (obj.Amount / jumlahItem) * rec.ServicePoint;
                    rec.NettAmt = rec.GrossAmt;
                }
            }

            // "A" treats Amount as a value per point, so each employee gets Amount * own points.
            // Example: 50 per point with 3 points gives 150.
            if (obj.CalcuationMethod == "A" && obj.Amount > 0 && jumlahItem > 0)
            {
                foreach (ServicePointEmpModel rec in listEmpObj)
                {
                    rec.GrossAmt = obj.Amount * rec.ServicePoint;
                    rec.NettAmt = rec.GrossAmt;
                }
            }

            // Any method other than "1", "2" or "3" leaves NettAmt equal to GrossAmt.
            if (obj.ProrateMethod == "1" || obj.ProrateMethod == "2" || obj.ProrateMethod == "3")
            {
                DataTable dtNplDays = new DataTable();

                // Builds a quoted, comma-separated list of employee numbers, for example
                // 'E01','E02', for the NPL query.
                string empNoList = string.Join(",", listEmpObj.Select(x => "'" + x.EmpNo + "'"));


                //get npl ... for prorate based on day only.... 
                if (obj.ProrateMethod == "2" || obj.ProrateMethod == "3")
                {
                    // Only methods "2" and "3" deduct unpaid leave. For method "1" the table stays
                    // empty, so NplDays is always 0.
                    dtNplDays = GetNplForServicePoint(obj.Period, obj.Cycle, empNoList, db);
                }

                for (int i = 0; i < listEmpObj.Count; i++)
                {
                    int NplDays = 0;
                    if (dtNplDays != null && dtNplDays.Rows.Count > 0)
                    {
                        // The filter is built by concatenating EmpNo into the expression, so an
                        // employee number containing a quote breaks the Select. Only the first
                        // matching row is used; duplicate EMPCODE rows from the NPL query are
                        // ignored.
                        DataRow[] dr = dtNplDays.Select("EMPCODE='" + listEmpObj[i].EmpNo + "'");
                        if (dr != null && dr.Length > 0)
                        {
                            NplDays = Convert.ToInt32(dr[0]["DAYS"]);
                        }
                    }

                    int calculatedAfterDays = 0;
                    if (obj.ProrateMethod == "1" || obj.ProrateMethod == "2")
                    {
                        calculatedAfterDays = obj.WorkingDay;
                        if (effectiveDate.Year == listEmpObj[i].HiredDate.Year && effectiveDate.Month == listEmpObj[i].HiredDate.Month)
                        {
                            // Days from the hire day to WorkingDay inclusive. Example: WorkingDay
                            // 26, hired on the 5th gives 26 - 5 + 1 = 22. A hire day later than
                            // WorkingDay gives zero days.
                            calculatedAfterDays = Math.Max(0, (obj.WorkingDay - listEmpObj[i].HiredDate.Day) + 1);
                        }

                        // The year check skips the default or placeholder termination date. The
                        // termination day is capped at WorkingDay. When an employee is both hired
                        // and terminated in the period month, the count runs from the hire day to
                        // the termination day.
                        if (listEmpObj[i].TerminationDate.Year > 1900 && effectiveDate.Year == listEmpObj[i].TerminationDate.Year && effectiveDate.Month == listEmpObj[i].TerminationDate.Month)
                        {
                            int lastDay = Math.Min(listEmpObj[i].TerminationDate.Day, obj.WorkingDay);
                            if (effectiveDate.Year == listEmpObj[i].HiredDate.Year && effectiveDate.Month == listEmpObj[i].HiredDate.Month)
                                calculatedAfterDays = Math.Max(0, lastDay - listEmpObj[i].HiredDate.Day + 1);
                            else
                                calculatedAfterDays = lastDay;
                        }

                        listEmpObj[i].ProratedDays = calculatedAfterDays;
                    }

                    // Method "3" skips hire and termination proration and only deducts NPL days
                    // from the full working days.
                    if (obj.ProrateMethod == "3")
                        calculatedAfterDays = obj.WorkingDay;

                    // ProratedDays is reset to zero when it equals the full working days, so a
                    // full month is not reported as prorated. For method "3" ProratedDays is never
                    // set in this loop, so this compares against whatever value the caller passed
                    // in.
                    if (obj.WorkingDay == listEmpObj[i].ProratedDays)
                        listEmpObj[i].ProratedDays = 0;


                    listEmpObj[i].NplDay = NplDays;
                    // Net is gross scaled by days actually counted over the period's working days.
                    // Example: gross 600, WorkingDay 30, hired on the 11th so 20 days, 2 NPL days
                    // gives 600 / 30 * 18 = 360. A WorkingDay of zero throws DivideByZeroException
                    // here, since decimal division is used.
                    listEmpObj[i].NettAmt = ((listEmpObj[i].GrossAmt / obj.WorkingDay) * (calculatedAfterDays - NplDays));
                }
            }

            // Rounding happens after proration, so net is worked out from the unrounded gross.
            foreach (ServicePointEmpModel rec in listEmpObj)
            {
                // The value goes through double for FltRound, so it can pick up binary
                // floating-point error before being converted back to decimal.
                rec.GrossAmt = Convert.ToDecimal(LibPayrollCore.FltRound(Convert.ToDouble(rec.GrossAmt), 2));
                rec.NettAmt = Convert.ToDecimal(LibPayrollCore.FltRound(Convert.ToDouble(rec.NettAmt), 2));
            }

            return listEmpObj;
        }
        #endregion
    }
}
