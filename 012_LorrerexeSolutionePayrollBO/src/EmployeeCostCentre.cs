/*
 * Gathers the parameters for one employee's cost-centre work: a percent and a manpower figure,
 * eight Code groupings, a Period and a Cycle, a Query, a ReportUtility, an ESetup0, three period
 * strings and two flags. The class only stores these values; no property computes or validates
 * anything. The parameterless constructor creates every object member. The Employee constructor
 * takes the employee from the caller and creates only the Code members and the Period, so the
 * constructor used decides which members can be read before anything is assigned.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO {
    [DataContract()]
    public class EmployeeCostCentre {
        /// <summary>
        /// These are decimals rather than doubles, so percent and manPower keep exact base-10
        /// values. Both start at 0, and nothing limits them to a range.
        /// </summary>
        private decimal m_percent;
        private decimal m_manpower;
        private Code m_department;
        private Code m_costcetre;
        private Code m_classification;
        private Code m_category;
        private Code m_division;
        private Code m_section;
        private Code m_occupation;
        private Code m_company;
        private Period m_period;
        private Cycle m_cycle;
        private Query m_query;
        private Employee m_employee;
        private ReportUtility m_reportUtil;
        private ESetup0 m_esetup0;
        /// <summary>
        /// The period strings start empty and are not derived from Period, so they must be set
        /// separately from it.
        /// </summary>
        private string m_periodstring = string.Empty;
        private string m_periodstart = string.Empty;
        private string m_periodend = string.Empty;
        /// <summary>
        /// Both flags start false, and nothing in the class reads them.
        /// </summary>
        private bool m_bIsAllocate = false;
        private bool m_IsGenerateCostCenter = false;
        /// <summary>
        /// Creates every reference member, so a new instance can be navigated through any object
        /// property without null checks.
        /// </summary>
        public EmployeeCostCentre() {
            m_department = new Code();
            m_costcetre = new Code();
            m_classification = new Code();
            m_category = new Code();
            m_division = new Code();
            m_section = new Code();
            m_occupation = new Code();
            m_company = new Code();
            m_period = new Period();
            m_cycle = new Cycle();
            m_query = new Query();
            m_employee = new Employee();
            m_reportUtil = new ReportUtility();
            m_esetup0 = new ESetup0();
        }

        /// <summary>
        /// Stores the given employee without a null check. Cycle, Query, ReportUtility and ESetup0
        /// are not assigned here and keep their default values until the caller sets them.
        /// </summary>
        public EmployeeCostCentre(Employee employee) {
            m_employee = employee;
            m_department = new Code();
            m_classification = new Code();
            m_category = new Code();
            m_division = new Code();
            m_section = new Code();
            m_occupation = new Code();
            m_company = new Code();
            m_costcetre = new Code();
            m_period = new Period();
        }

        /// <summary>
        /// Periodstart and Periodend are plain strings, and neither their format nor their order is
        /// checked, unlike the clamped dates in DateRange.
        /// </summary>
        [DataMember()]
        public string Periodstart {
            get { return m_periodstart; }
            set { m_periodstart = value; }
        }

        [DataMember()]
        public string Periodend {
            get { return m_periodend; }
            set { m_periodend = value; }
        }

        [DataMember()]
        public bool bIsAllocate {
            get { return m_bIsAllocate; }
            set { m_bIsAllocate = value; }
        }

        [DataMember()]
        public decimal percent {
            get { return m_percent; }
            set { m_percent = value; }
        }

        [DataMember()]
        public decimal manPower {
            get { return m_manpower; }
            set { m_manpower = value; }
        }

        [DataMember()]
        public Code department {
            get { return m_department; }
            set { m_department = value; }
        }

        [DataMember()]
        public Code CostCentre {
            get { return m_costcetre; }
            set { m_costcetre = value; }
        }

        [DataMember()]
        public Code Classification {
            get { return m_classification; }
            set { m_classification = value; }
        }

        [DataMember()]
        public Code Category {
            get { return m_category; }
            set { m_category = value; }
        }

        [DataMember()]
        public Code Division {
            get { return m_division; }
            set { m_division = value; }
        }

        [DataMember()]
        public Code Section {
            get { return m_section; }
            set { m_section = value; }
        }

        [DataMember()]
        public Code Occupation {
            get { return m_occupation; }
            set { m_occupation = value; }
        }

        [DataMember()]
        public Code Company {
            get { return m_company; }
            set { m_company = value; }
        }

        /// <summary>
        /// Replacing Employee after construction leaves the Code members, Period and the other
        /// members as they were.
        /// </summary>
        [DataMember()]
        public Employee Employee {
            get { return m_employee; }
            set { m_employee = value; }
        }

        [DataMember()]
        public Period Period {
            get { return m_period; }
            set { m_period = value; }
        }

        [DataMember()]
        public Cycle Cycle {
            get { return m_cycle; }
            set { m_cycle = value; }
        }

        [DataMember()]
        public Query Query {
            get { return m_query; }
            set { m_query = value; }
        }

        [DataMember()]
        public ReportUtility ReportUtility {
            get { return m_reportUtil; }
            set { m_reportUtil = value; }
        }

        [DataMember()]
        public ESetup0 ESetup0 {
            get { return m_esetup0; }
            set { m_esetup0 = value; }
        }

        [DataMember()]
        public string periodstring {
            get { return m_periodstring; }
            set { m_periodstring = value; }
        }

        [DataMember()]
        public bool IsGenerateCostCenter {
            get { return m_IsGenerateCostCenter; }
            set { m_IsGenerateCostCenter = value; }
        }


    }
}
