/*
 * Gathers the inputs for a cost-centre bonus allocation run in one WCF data contract: a percent
 * and manpower figure, several Code selectors, the Employee, Period and Cycle, Query,
 * ReportUtility and ESetup0 objects, period strings and two bool switches. The two constructors
 * fill different sets of these objects. The parameterless one builds all of them. The Employee
 * overload takes the employee it is given and leaves Cycle, Query, ReportUtility and ESetup0 null.
 * Members marked only with DataMemberAttribute are serialized even when null or zero. The others
 * are optional and omitted at their default.
 */
using System.Runtime.Serialization;
using Lorrerex.eSolution.Common;
using Lorrerex.Function;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EmployeeCostCentreBonusSpecial
    {
        private decimal m_percent;
        private decimal m_manpower;
        /// <summary>
        /// These null initializers are replaced by the constructors. Only members a constructor
        /// does not assign keep null, such as m_cycle in the Employee overload.
        /// </summary>
        private Code m_department = null;
        private Code m_costcetre = null;
        private Code m_classification = null;
        private Code m_category = null;
        private Code m_division = null;
        private Code m_section = null;
        private Code m_occupation = null;
        private Code m_company = null;
        private Period m_period = null;
        private Cycle m_cycle = null;
        private Query m_query = null;
        private Employee m_employee = null;
        private ReportUtility m_reportUtil = null;
        private ESetup0 m_esetup0 = null;
        private bool m_bIsAllocate = false;
        private bool m_IsGenerateCostCenter = false;

        private string m_periodstring = string.Empty;
        private string m_periodstart = string.Empty;
        private string m_periodend = string.Empty;

        /// <summary>
        /// Creates a new empty instance of every nested object, so none of the object-typed
        /// properties returns null on a freshly built instance.
        /// </summary>
        public EmployeeCostCentreBonusSpecial() 
        {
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
        /// Builds the Code and Period members but not m_cycle, m_query, m_reportUtil or m_esetup0.
        /// Code that reads Cycle, Query, ReportUtility or ESetup0 after this overload gets null
        /// until it sets them.
        /// </summary>
        public EmployeeCostCentreBonusSpecial(Employee employee) 
        {
            // The caller's Employee is stored by reference and not copied, so later changes
            // through either reference are seen by both. Passing null leaves Employee null.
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

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Periodstart
        {
            get { return m_periodstart; }
            set { m_periodstart = value; }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Periodend
        {
            get { return m_periodend; }
            set { m_periodend = value; }
        }

        /// <summary>
        /// bIsAllocate is optional and false by default. It appears in serialized output only when
        /// true.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public bool bIsAllocate
        {
            get { return m_bIsAllocate; }
            set { m_bIsAllocate = value; }
        }

        /// <summary>
        /// percent and manPower use a plain DataMemberAttribute, so they are written even when 0.
        /// This differs from the optional members above.
        /// </summary>
        [DataMemberAttribute]
        public decimal percent
        {
            get { return m_percent; }
            set { m_percent = value; }
        }

        [DataMemberAttribute]
        public decimal manPower
        {
            get { return m_manpower; }
            set { m_manpower = value; }
        }

        /// <summary>
        /// The object-typed members are also plain DataMemberAttribute members. A null one is
        /// written as an explicit null instead of being skipped.
        /// </summary>
        [DataMemberAttribute]
        public Code department
        {
            get { return m_department; }
            set { m_department = value; }
        }

        [DataMemberAttribute]
        public Code CostCentre
        {
            get { return m_costcetre; }
            set { m_costcetre = value; }
        }

        [DataMemberAttribute]
        public Code Classification
        {
            get { return m_classification; }
            set { m_classification = value; }
        }

        [DataMemberAttribute]
        public Code Category
        {
            get { return m_category; }
            set { m_category = value; }
        }

        [DataMemberAttribute]
        public Code Division
        {
            get { return m_division; }
            set { m_division = value; }
        }

        [DataMemberAttribute]
        public Code Section
        {
            get { return m_section; }
            set { m_section = value; }
        }

        [DataMemberAttribute]
        public Code Occupation
        {
            get { return m_occupation; }
            set { m_occupation = value; }
        }

        [DataMemberAttribute]
        public Code Company
        {
            get { return m_company; }
            set { m_company = value; }
        }

         
         
        [DataMemberAttribute]
        public Employee Employee
        {
            get { return m_employee; }
            set { m_employee = value; }
        }

        [DataMemberAttribute]
        public Period Period
        {
            get { return m_period; }
            set { m_period = value; }
        }

        [DataMemberAttribute]
        public Cycle Cycle
        {
            get { return m_cycle; }
            set { m_cycle = value; } 
        }

        [DataMemberAttribute]
        public Query Query
        {
            get { return m_query; }
            set { m_query = value; }
        }

        [DataMemberAttribute]
        public ReportUtility ReportUtility
        {
            get { return m_reportUtil; }
            set {m_reportUtil = value;}
        }

        [DataMemberAttribute]
        public ESetup0 ESetup0
        {
            get { return m_esetup0; }
            set { m_esetup0 = value; }
        }

        /// <summary>
        /// periodstring, Periodstart and Periodend are free strings that start empty. Nothing here
        /// parses them or checks that start comes before end.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string periodstring
        {
            get { return m_periodstring; }
            set { m_periodstring = value; }
        }

        /// <summary>
        /// IsGenerateCostCenter is always serialized, false included, unlike bIsAllocate.
        /// </summary>
        [DataMemberAttribute]
        public bool IsGenerateCostCenter
        {
            get { return m_IsGenerateCostCenter; }
            set { m_IsGenerateCostCenter = value; }
        }

    }
}
