/*
 * Holds one payroll profile as a WCF data contract: scalar settings, numbered extra-code slots,
 * and a set of child settings objects that point back to the profile through their own Profile
 * property. The constructors build the child objects and pass this profile into most of them, so
 * each child starts with its back-reference set. Three serialization hooks keep that graph in
 * shape. Before the object is written they clear each back-reference, after writing they restore
 * it, and after reading they set it again, because deserialization does not run a constructor.
 * Country, Esetup0 and nspFormaula take no part in the back-reference handling.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml.Schema;
namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Every member marked DataMember is carried by the data contract, while the private
    /// back-reference handling below runs only through the serializer callbacks.
    /// </summary>
    [DataContract]
    public class Profile
    {
        /// <summary>
        /// Period and Cycle have no field initializer, so they are null until assigned, unlike the
        /// later string members that start as string.Empty.
        /// </summary>
        [DataMember]
        public string Period
        {
            get { return m_period; }
            set { m_period = value; }
        }
        [DataMember]
        public string Cycle
        {
            get { return m_cycle; }
            set { m_cycle = value; }
        }
        /// <summary>
        /// This initializer runs only when a constructor runs; a DataContractSerializer read skips
        /// it, so a payload without UpdateEmp leaves this null rather than empty.
        /// </summary>
        private string m_UpdateEmp = string.Empty;
        [DataMember]
        public string UpdateEmp
        {
            get { return m_UpdateEmp; }
            set { m_UpdateEmp = value; }
        }
        /// <summary>
        /// Only the parameterless constructor creates an ESetup0, so a profile built through either
        /// one-argument constructor returns null here until a value is assigned.
        /// </summary>
        [DataMember]
        public ESetup0 Esetup0
        {
            get { return m_Esetup0; }
            set { m_Esetup0 = value; }
        }


        /// <summary>
        /// This Country is a separate object from the CompanyCountry reached through EmpPros in the
        /// serialization hooks, and it never gets a back-reference to the profile.
        /// </summary>
        [DataMember]
        public Country Country
        {
            get { return m_Country; }
            set { m_Country = value; }
        }
        /// <summary>
        /// The hooks do not set a back-reference on this object itself, but on the country at the
        /// end of its Employee.Company.CompanyCountry chain.
        /// </summary>
        [DataMember]
        public EmployeeProgression EmpPros
        {
            get { return m_empPros; }
            set { m_empPros = value; }
        }

        [DataMember]
        public string Code
        {
            get { return m_Code; }
            set { m_Code = value; }
        }
        /// <summary>
        /// Name reads and writes m_Desc, a different field from the numbered Desc3 to Desc12
        /// properties below.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return m_Desc; }
            set { m_Desc = value; }
        }
        /// <summary>
        /// AutoID is a plain int with no initializer, so it is 0 on a fresh profile and on any
        /// payload that leaves it out.
        /// </summary>
        [DataMember]
        public int AutoID
        {
            get { return m_AutoID; }
            set { m_AutoID = value; }
        }

        /// <summary>
        /// Assigning a new PasswordSetting here does not point its Profile at this object; that
        /// only happens in the OnSerialized and OnDeserialized hooks.
        /// </summary>
        [DataMember]
        public PasswordSetting PasswordSetting
        {
            get { return m_PasswordSetting; }
            set { m_PasswordSetting = value; }
        }
        /// <summary>
        /// As with PasswordSetting, the setter stores the object as given, and its Profile is
        /// repointed to this profile only by the serialization hooks.
        /// </summary>
        [DataMember]
        public Allowance Allowance
        {
            get { return m_Allowance; }
            set { m_Allowance = value; }
        }
        [DataMember]
        public SystemSetting SystemSetting
        {
            get { return m_SystemSetting; }
            set { m_SystemSetting = value; }
        }
        [DataMember]
        public PayparaDayRate PayparaDayRate
        {
            get { return m_PayparaDayRate; }
            set { m_PayparaDayRate = value; }
        }

        [DataMember]
        public PayparaOverTime PayparaOverTime
        {
            get { return m_PayparaOvertime; }
            set { m_PayparaOvertime = value; }
        }

        [DataMember]
        public PayparaShift PayparaShift
        {
            get { return m_PayparaShift; }
            set { m_PayparaShift = value; }
        }
        [DataMember]
        public PayparaRestDay PayparaRestDay
        {
            get { return m_PayparaRestDay; }
            set { m_PayparaRestDay = value; }
        }
        [DataMember]
        public CustomSetting CustomSetting
        {
            get { return m_Customize; }
            set { m_Customize = value; }
        }

        /// <summary>
        /// CheckDuplicate is backed by m_IsDuplicate, which starts false.
        /// </summary>
        [DataMember]
        public bool CheckDuplicate
        {
            get { return m_IsDuplicate; }
            set { m_IsDuplicate = value; }
        }

        /// <summary>
        /// otSNP is backed by m_OtNSP, and shiftNSP and restNSP follow the same pattern with their
        /// own fields, each starting as string.Empty.
        /// </summary>
        [DataMember]
        public string otSNP
        {
            get { return m_OtNSP; }
            set { m_OtNSP = value; }
        }

        [DataMember]
        public string shiftNSP
        {
            get { return m_ShiftNSP; }
            set { m_ShiftNSP = value; }
        }
        [DataMember]
        public string restNSP
        {
            get { return m_RestNSP; }
            set { m_RestNSP = value; }
        }
        [DataMember]
        public bool IsXMonth
        {
            get { return m_IsXMonth; }
            set { m_IsXMonth = value; }
        }
        [DataMember]
        public string DefaultTenure
        {
            get { return m_DefaultTenure; }
            set { m_DefaultTenure = value; }
        }
        [DataMember]
        public string DefaultCompany
        {
            get { return m_DefaultCompany; }
            set { m_DefaultCompany = value; }
        }
        [DataMember]
        public string DefaultSemiMonth
        {
            get { return m_DefaultSemiMonth; }
            set { m_DefaultSemiMonth = value; }
        }
        [DataMember]
        public string ShiftWorker
        {
            get { return m_ShiftWorker; }
            set { m_ShiftWorker = value; }
        }
        [DataMember]
        public string DefaultPayType
        {
            get { return m_DefaultPayType; }
            set { m_DefaultPayType = value; }
        }

        /// <summary>
        /// nspFormaula holds a Code object rather than a string, and each constructor assigns it
        /// through this property instead of the field.
        /// </summary>
        [DataMember]
        public Code nspFormaula
        {
            get { return m_NSPFormula; }
            set { m_NSPFormula = value; }
        }
        /// <summary>
        /// The extra-code and description groups each begin with two named members, Holiday and
        /// AnnualLeaveEnchashment or DescHoliday and DescAnnual, followed by numbered members 3
        /// through 12.
        /// </summary>
        [DataMember]
        public string ExtraCodeAllowHoliday
        {
            get { return m_AllowHoliday; }
            set { m_AllowHoliday = value; }
        }
        [DataMember]
        public string ExtraCodeAnnualLeaveEnchashment
        {
            get { return m_AnnualLeaveEnchashment; }
            set { m_AnnualLeaveEnchashment = value; }
        }

        [DataMember]
        public string ExtarCode3
        {
            get { return m_ExtarCode3; }
            set { m_ExtarCode3 = value; }
        }
        [DataMember]
        public string ExtarCode4
        {
            get { return m_ExtarCode4; }
            set { m_ExtarCode4 = value; }
        }
        [DataMember]
        public string ExtarCode5
        {
            get { return m_ExtarCode5; }
            set { m_ExtarCode5 = value; }
        }
        [DataMember]
        public string ExtarCode6
        {
            get { return m_ExtarCode6; }
            set { m_ExtarCode6 = value; }
        }
        [DataMember]
        public string ExtarCode7
        {
            get { return m_ExtarCode7; }
            set { m_ExtarCode7 = value; }
        }
        [DataMember]
        public string ExtarCode8
        {
            get { return m_ExtarCode8; }
            set { m_ExtarCode8 = value; }
        }
        [DataMember]
        public string ExtarCode9
        {
            get { return m_ExtarCode9; }
            set { m_ExtarCode9 = value; }
        }
        [DataMember]
        public string ExtarCode10
        {
            get { return m_ExtarCode10; }
            set { m_ExtarCode10 = value; }
        }
        [DataMember]
        public string ExtarCode11
        {
            get { return m_ExtarCode11; }
            set { m_ExtarCode11 = value; }
        }
        [DataMember]
        public string ExtarCode12
        {
            get { return m_ExtarCode12; }
            set { m_ExtarCode12 = value; }
        }
        [DataMember]
        public string DescHoliday
        {
            get { return m_DescHoliday; }
            set { m_DescHoliday = value; }
        }
        [DataMember]
        public string DescAnnual
        {
            get { return m_DescAnnual; }
            set { m_DescAnnual = value; }
        }
        [DataMember]
        public string Desc3
        {
            get { return m_Desc3; }
            set { m_Desc3 = value; }
        }
        [DataMember]
        public string Desc4
        {
            get { return m_Desc4; }
            set { m_Desc4 = value; }
        }
        [DataMember]
        public string Desc5
        {
            get { return m_Desc5; }
            set { m_Desc5 = value; }
        }
        [DataMember]
        public string Desc6
        {
            get { return m_Desc6; }
            set { m_Desc6 = value; }
        }
        [DataMember]
        public string Desc7
        {
            get { return m_Desc7; }
            set { m_Desc7 = value; }
        }
        [DataMember]
        public string Desc8
        {
            get { return m_Desc8; }
            set { m_Desc8 = value; }
        }
        [DataMember]
        public string Desc9
        {
            get { return m_Desc9; }
            set { m_Desc9 = value; }
        }
        [DataMember]
        public string Desc10
        {
            get { return m_Desc10; }
            set { m_Desc10 = value; }
        }
        [DataMember]
        public string Desc11
        {
            get { return m_Desc11; }
            set { m_Desc11 = value; }
        }
        [DataMember]
        public string Desc12
        {
            get { return m_Desc12; }
            set { m_Desc12 = value; }
        }

        /// <summary>
        /// The ExcludeAllow numbering starts at 3 and has no named first or second member, unlike
        /// the ExtarCode and Desc groups.
        /// </summary>
        [DataMember]
        public string ExcludeAllow3
        {
            get { return m_excludeAllow3; }
            set { m_excludeAllow3 = value; }
        }
        [DataMember]
        public string ExcludeAllow4
        {
            get { return m_excludeAllow4; }
            set { m_excludeAllow4 = value; }
        }
        [DataMember]
        public string ExcludeAllow5
        {
            get { return m_excludeAllow5; }
            set { m_excludeAllow5 = value; }
        }
        [DataMember]
        public string ExcludeAllow6
        {
            get { return m_excludeAllow6; }
            set { m_excludeAllow6 = value; }
        }
        [DataMember]
        public string ExcludeAllow7
        {
            get { return m_excludeAllow7; }
            set { m_excludeAllow7 = value; }
        }
        [DataMember]
        public string ExcludeAllow8
        {
            get { return m_excludeAllow8; }
            set { m_excludeAllow8 = value; }
        }
        [DataMember]
        public string ExcludeAllow9
        {
            get { return m_excludeAllow9; }
            set { m_excludeAllow9 = value; }
        }
        [DataMember]
        public string ExcludeAllow10
        {
            get { return m_excludeAllow10; }
            set { m_excludeAllow10 = value; }
        }
        [DataMember]
        public string ExcludeAllow11
        {
            get { return m_excludeAllow11; }
            set { m_excludeAllow11 = value; }
        }
        [DataMember]
        public string ExcludeAllow12
        {
            get { return m_excludeAllow12; }
            set { m_excludeAllow12 = value; }
        }

        /// <summary>
        /// Apart from m_Code, m_Desc, m_AutoID, m_period and m_cycle, these fields are the child
        /// objects. The serialization hooks handle the back-references of all of them except
        /// m_Country, m_Esetup0 and m_NSPFormula.
        /// </summary>
        private string m_Code;
        private string m_Desc;
        private int m_AutoID;
        private PasswordSetting m_PasswordSetting;
        private Allowance m_Allowance;
        private SystemSetting m_SystemSetting;
        private PayparaDayRate m_PayparaDayRate;
        private PayparaOverTime m_PayparaOvertime;
        private PayparaShift m_PayparaShift;
        private PayparaRestDay m_PayparaRestDay;
        private CustomSetting m_Customize;
        private EmployeeProgression m_empPros;
        private Country m_Country;
        private ESetup0 m_Esetup0;
        private string m_period;
        private string m_cycle;
        private Code m_NSPFormula;
        /// <summary>
        /// This runs just before the profile is written. It clears each child's Profile so that no
        /// child points back to this profile while the graph is being written, which would
        /// otherwise form a cycle. A null child is skipped.
        /// </summary>
        [OnSerializing()]
        void OnSerializingMethod(StreamingContext context)
        {
            // any initialization logic for serializing the class
            if (m_PasswordSetting != null)
            {
                m_PasswordSetting.Profile = null;
            }
            if (m_SystemSetting != null)
            {
                m_SystemSetting.Profile = null;
            }
            if (m_PayparaDayRate != null)
            {
                m_PayparaDayRate.Profile = null;
            }

            if (m_PayparaOvertime != null)
            {
                m_PayparaOvertime.Profile = null;
            }

            if (m_PayparaShift != null)
            {
                m_PayparaShift.Profile = null;
            }
            if (m_PayparaRestDay != null)
            {
                m_PayparaRestDay.Profile = null;
            }
            if (m_Customize != null)
            {
                m_Customize.Profile = null;
            }

            if (m_empPros != null)
            {
                // This line requires Employee, Company and CompanyCountry on m_empPros to be
                // non-null; if any link is null, a NullReferenceException is thrown and
                // serialization stops.
                m_empPros.Employee.Company.CompanyCountry.Profile = null;
            }
            if (m_Allowance != null)
            {
                m_Allowance.Profile = null;
            }

        }
        /// <summary>
        /// This restores the back-references that OnSerializingMethod cleared, so the in-memory
        /// profile is whole again once writing finishes. If writing throws first, this hook is not
        /// reached and the cleared references stay null.
        /// </summary>
        [OnSerialized()]
        void OnSerializedMethod(StreamingContext context)
        {
            // Method called after serialization of the object
            if (m_PasswordSetting != null)
            {
                // After a serialization pass, any child that pointed at a different profile before
                // now points at this one, because this hook assigns this rather than the previous
                // value.
                m_PasswordSetting.Profile = this;
            }
            if (m_SystemSetting != null)
            {
                m_SystemSetting.Profile = this;
            }
            if (m_PayparaDayRate != null)
            {
                m_PayparaDayRate.Profile = this;
            }

            if (m_PayparaOvertime != null)
            {
                m_PayparaOvertime.Profile = this;
            }

            if (m_PayparaShift != null)
            {
                m_PayparaShift.Profile = this;
            }
            if (m_PayparaRestDay != null)
            {
                m_PayparaRestDay.Profile = this;
            }
            if (m_Customize != null)
            {
                m_Customize.Profile = this;
            }

            if (m_empPros != null)
            {
                m_empPros.Employee.Company.CompanyCountry.Profile = this;
            }
            if (m_Allowance != null)
            {
                m_Allowance.Profile = this;
            }
        }
        /// <summary>
        /// A DataContractSerializer read builds the object without calling a constructor or running
        /// field initializers. This hook is therefore the only place where a deserialized profile's
        /// children get their back-references.
        /// </summary>
        [OnDeserialized()]
        void OnDeserializedMethod(StreamingContext context)
        {
            // Method called after deserialization of the object
            if (m_PasswordSetting != null)
            {
                m_PasswordSetting.Profile = this;
            }
            if (m_SystemSetting != null)
            {
                m_SystemSetting.Profile = this;
            }
            if (m_PayparaDayRate != null)
            {
                m_PayparaDayRate.Profile = this;
            }

            if (m_PayparaOvertime != null)
            {
                m_PayparaOvertime.Profile = this;
            }

            if (m_PayparaShift != null)
            {
                m_PayparaShift.Profile = this;
            }
            if (m_PayparaRestDay != null)
            {
                m_PayparaRestDay.Profile = this;
            }
            if (m_Customize != null)
            {
                m_Customize.Profile = this;
            }

            if (m_empPros != null)
            {
                // This has the same null-chain precondition as the serializing hook: a
                // deserialized EmpPros whose Employee, Company or CompanyCountry is missing throws
                // here.
                m_empPros.Employee.Company.CompanyCountry.Profile = this;
            }
            if (m_Allowance != null)
            {
                m_Allowance.Profile = this;
            }
        }

        /// <summary>
        /// This is the only constructor that creates all twelve owned objects, including Country
        /// and ESetup0.
        /// </summary>
        public Profile()
        {
            // Each child built with this takes the profile as its back-reference from the start,
            // so the graph is consistent before any serialization hook runs.
            m_PasswordSetting = new PasswordSetting(this);
            m_Allowance = new Allowance(this);
            m_SystemSetting = new SystemSetting(this);
            m_PayparaDayRate = new PayparaDayRate(this);
            m_PayparaShift = new PayparaShift(this);
            m_PayparaOvertime = new PayparaOverTime(this);
            m_PayparaRestDay = new PayparaRestDay(this);
            m_Customize = new CustomSetting(this);
            m_empPros = new EmployeeProgression(this);
            // Country and ESetup0 are built without a profile argument, which matches their
            // absence from the serialization hooks.
            m_Country = new Country();
            m_Esetup0 = new ESetup0();
            nspFormaula = new Code();
        }

        /// <summary>
        /// This stores the given PasswordSetting, builds the remaining children, and leaves Country
        /// and Esetup0 null.
        /// </summary>
        public Profile(PasswordSetting passwordsetting)
        {
            // The passed object is stored as is, may be null, and keeps whatever Profile it
            // already had until a serialization hook reassigns it.
            m_PasswordSetting = passwordsetting;
            // Unlike the parameterless constructor, this Allowance is built without a profile, so
            // its Profile is only set once OnSerialized or OnDeserialized runs.
            m_Allowance = new Allowance();
            m_SystemSetting = new SystemSetting(this);
            m_PayparaDayRate = new PayparaDayRate(this);
            m_PayparaShift = new PayparaShift(this);
            m_PayparaOvertime = new PayparaOverTime(this);
            m_PayparaRestDay = new PayparaRestDay(this);
            m_Customize = new CustomSetting(this);
            m_empPros = new EmployeeProgression(this);
            nspFormaula = new Code();
        }
        /// <summary>
        /// This mirrors the PasswordSetting constructor with the roles swapped: the given Allowance
        /// is kept, a new PasswordSetting is built with this profile, and Country and Esetup0 stay
        /// null.
        /// </summary>
        public Profile(Allowance allowance)
        {
            m_PasswordSetting = new PasswordSetting(this);
            // A null allowance is accepted; every hook checks m_Allowance for null before touching
            // it.
            m_Allowance = allowance;
            m_SystemSetting = new SystemSetting(this);
            m_PayparaDayRate = new PayparaDayRate(this);
            m_PayparaShift = new PayparaShift(this);
            m_PayparaOvertime = new PayparaOverTime(this);
            m_PayparaRestDay = new PayparaRestDay(this);
            m_Customize = new CustomSetting(this);
            m_empPros = new EmployeeProgression(this);
            nspFormaula = new Code();
        }
        /// <summary>
        /// These defaults apply only to constructed instances. On deserialization, a member that is
        /// absent from the payload is left at false or null, not string.Empty.
        /// </summary>
        private bool m_IsDuplicate = false;
        private string m_OtNSP = string.Empty;
        private string m_ShiftNSP = string.Empty;
        private string m_RestNSP = string.Empty;
        private bool m_IsXMonth = false;
        private string m_DefaultTenure = string.Empty;
        private string m_DefaultCompany = string.Empty;
        private string m_DefaultSemiMonth = string.Empty;
        private string m_ShiftWorker = string.Empty;
        private string m_DefaultPayType = string.Empty;
        private string m_AllowHoliday = string.Empty;
        private string m_AnnualLeaveEnchashment = string.Empty;
        private string m_ExtarCode3 = string.Empty;
        private string m_ExtarCode4 = string.Empty;
        private string m_ExtarCode5 = string.Empty;
        private string m_ExtarCode6 = string.Empty;
        private string m_ExtarCode7 = string.Empty;
        private string m_ExtarCode8 = string.Empty;
        private string m_ExtarCode9 = string.Empty;
        private string m_ExtarCode10 = string.Empty;
        private string m_ExtarCode11 = string.Empty;
        private string m_ExtarCode12 = string.Empty;
        private string m_DescHoliday = string.Empty;
        private string m_DescAnnual = string.Empty;
        private string m_Desc3 = string.Empty;
        private string m_Desc4 = string.Empty;
        private string m_Desc5 = string.Empty;
        private string m_Desc6 = string.Empty;
        private string m_Desc7 = string.Empty;
        private string m_Desc8 = string.Empty;
        private string m_Desc9 = string.Empty;
        private string m_Desc10 = string.Empty;
        private string m_Desc11 = string.Empty;
        private string m_Desc12 = string.Empty;
        private string m_excludeAllow3 = string.Empty;
        private string m_excludeAllow4 = string.Empty;
        private string m_excludeAllow5 = string.Empty;
        private string m_excludeAllow6 = string.Empty;
        private string m_excludeAllow7 = string.Empty;
        private string m_excludeAllow8 = string.Empty;
        private string m_excludeAllow9 = string.Empty;
        private string m_excludeAllow10 = string.Empty;
        private string m_excludeAllow11 = string.Empty;
        private string m_excludeAllow12 = string.Empty;

    }
}
