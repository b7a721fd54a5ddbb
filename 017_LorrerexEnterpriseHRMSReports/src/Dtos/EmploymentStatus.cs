/*
 * Classifies one employee against a reporting period by comparing the hire, resignation and
 * last-payment dates with the period's start and end. The constructor rejects a null employee and
 * a missing start or end date, so each boolean property reads fixed state and can be queried in
 * any order. The categories do not exclude one another: an employee hired and resigned within the
 * same period counts as both hired and resigned for it.
 */
namespace Lorrerex.Enterprise.HRMS.Reports.Dtos
{
    public class EmploymentStatus
    {
        private EmploymentDto _employee;
        private DateTime? _StartDate;
        private DateTime? _EndDate;

        public EmploymentStatus(
            EmploymentDto employeeProcessDto, 
            DateTime? PeriodStartDate, 
            DateTime? PeriodEndDate)
        {
            _StartDate = PeriodStartDate;
            _EndDate = PeriodEndDate;

            _employee = employeeProcessDto;
            if (_employee == null)
            {
                throw new ArgumentNullException("employeeProcessDto");
            }

            if (!_StartDate.HasValue)
            {
                throw new ArgumentOutOfRangeException("Invalid blank PeriodStartDate!");
            }
            if (!_EndDate.HasValue)
            {
                throw new ArgumentOutOfRangeException("Invalid blank PeriodEndDate!");
            }
        }

        public bool IsActiveEmployee
        {
            get
            {
                if (_employee != null)
                {
                    // Active means hired strictly before the period start, and either never
                    // resigned or resigned on or after that start. With a start of 1 March,
                    // someone hired 15 Feb who resigned 10 March is active. Someone hired 1 March
                    // is not active and is caught by the hired check instead.
                    if ((_employee.dHiredDt < _StartDate) && ((_employee.dResignationDt == null) || (_employee.dResignationDt >= _StartDate)))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsCurrentMonthHiredEmployee
        {
            get
            {
                if (_employee != null)
                {
                    // Both bounds are inclusive. For a period of 1 to 31 March, a hire dated 31
                    // March counts as a hire in this period.
                    if ((_employee.dHiredDt >= _StartDate) && (_employee.dHiredDt <= _EndDate))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsCurrentMonthResignedEmployee
        {
            get
            {
                if (_employee != null)
                {
                    // A null resignation date makes both lifted comparisons false, so staff who
                    // have not resigned are never counted here.
                    if ((_employee.dResignationDt >= _StartDate) && (_employee.dResignationDt <= _EndDate))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool isResignedEmployee
        {
            get
            {
                if (_employee != null)
                {
                    // True only when the resignation falls strictly before the period start. A
                    // null resignation date gives false.
                    if ((_employee.dResignationDt < _StartDate))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool isNonActiveEmployee
        {
            get
            {
                if (_employee != null)
                {
                    // Hired after the period end, so the employee was not yet on staff during this
                    // period.
                    if ((_employee.dHiredDt > _EndDate))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool isLastPaymentEmployee
        {
            get
            {
                if (_employee != null)
                {
                    // Catches someone who resigned before the period but was still paid in it. For
                    // a period starting 1 March, resigned 20 Feb and last paid 5 March gives true.
                    if ((_employee.dLastPaymentDt >= _StartDate) && (_employee.dResignationDt != null && (_employee.dResignationDt < _StartDate)))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
