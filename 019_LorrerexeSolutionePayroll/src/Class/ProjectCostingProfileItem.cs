/*
 * Holds the criteria for a project costing report: period and date ranges, employee, department
 * and cost-centre ranges, cycle, two grouping levels, ordering, a print option, country and
 * company code. Every property only stores and returns its field with no checks, so a From value
 * above its To value is kept as given and any checking happens in the caller.
 */
using System;

/// <summary>
/// Summary description for ProjectCostingProfileItem
/// </summary>
namespace Lorrerex.eSolution.ePayroll.Class
{
    public class ProjectCostingProfileItem
    {
        private string sPeriodFrom;
        private string sPeriodTo;
        private string sEmpNo;
        private string sEmpNoFrom;
        private string sEmpNoTo;
        /// <summary>
        /// Department and cost-centre ranges are separate From and To strings here, whereas
        /// PayrollProfileItem keeps each as one combined string.
        /// </summary>
        private string sDepFrom;
        private string sDepTo;
        private string sCostCentreFrom;
        private string sCostCentreTo;
        private string sCycle;
        private string sGroupby1;
        private string sGroupby2;
        private string sOrderby;
        private string sPrintby;
        private string sCountry;

        /// <summary>
        /// new DateTime() equals DateTime.MinValue, so FromDate and ToDate read as that value until
        /// set; comparing with DateTime.MinValue shows whether a date was supplied.
        /// </summary>
        private DateTime _FromDate = new DateTime();
        private DateTime _ToDate = new DateTime();

        /// <summary>
        /// A public field rather than a property, and the only string here that starts empty
        /// instead of null; it is kept separate from CompanyCode.
        /// </summary>
        public string _CustomizeCompany = string.Empty;

        private string sCompanyCode;

        /// <summary>
        /// PeriodFrom and PeriodTo are strings kept apart from FromDate and ToDate; setting one
        /// pair never updates the other.
        /// </summary>
        public string PeriodFrom
        {
            get { return sPeriodFrom; }
            set { sPeriodFrom = value; }
        }
        public string PeriodTo
        {
            get { return sPeriodTo; }
            set { sPeriodTo = value; }
        }
        public string EmpNo
        {
            get { return sEmpNo; }
            set { sEmpNo = value; }
        }
        public string EmpNoFrom
        {
            get { return sEmpNoFrom; }
            set { sEmpNoFrom = value; }
        }
        public string EmpNoTo
        {
            get { return sEmpNoTo; }
            set { sEmpNoTo = value; }
        }
        public string DepFrom
        {
            get { return sDepFrom; }
            set { sDepFrom = value; }
        }
        public string DepTo
        {
            get { return sDepTo; }
            set { sDepTo = value; }
        }
        public string CostCentreFrom
        {
            get { return sCostCentreFrom; }
            set { sCostCentreFrom = value; }
        }
        public string CostCentreTo
        {
            get { return sCostCentreTo; }
            set { sCostCentreTo = value; }
        }
        public string Cycle
        {
            get { return sCycle; }
            set { sCycle = value; }
        }
        public string Groupby1
        {
            get { return sGroupby1; }
            set { sGroupby1 = value; }
        }
        public string Groupby2
        {
            get { return sGroupby2; }
            set { sGroupby2 = value; }
        }
        public string Orderby
        {
            get { return sOrderby; }
            set { sOrderby = value; }
        }
        public string Printby
        {
            get { return sPrintby; }
            set { sPrintby = value; }
        }
        public string Country
        {
            get { return sCountry; }
            set { sCountry = value; }
        }

        public string CompanyCode
        {
            get { return sCompanyCode; }
            set { sCompanyCode = value; }
        }

        public DateTime FromDate
        {
            get { return this._FromDate; }
            set { this._FromDate = value; }
        }

        public DateTime ToDate
        {
            get { return this._ToDate; }
            set { this._ToDate = value; }
        }
    }
}
