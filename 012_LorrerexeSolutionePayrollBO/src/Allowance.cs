/*
 * Holds the settings and stored values of one payroll allowance as a data contract. Nearly every
 * field is exposed through a public property marked [DataMember], so the serializer reads and
 * writes it by the property's name. Both constructors build the related objects up front.
 * ReportCodeMaster, ImportTransaction and FormulaCode always receive this instance so they can
 * point back at it, and the Profile receives it in the parameterless constructor. Those
 * back-pointers form a cycle, so the serialization callbacks cut the links just before the object
 * is written, restore them right after, and rebuild them on a freshly read copy. The remaining
 * members are plain stored values with no validation or cross-field logic.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A class that  implements business logic for Allowance
    /// </summary>
    [DataContract()]
    public class Allowance
    {
        // Serialization guide http://msdn.microsoft.com/en-us/library/ms733734
        #region Serialization
        [OnSerializing]
        private void OnSerializingMethod(StreamingContext context)
        {
            // Runs just before the serializer writes this object. It clears the back-reference
            // that each child holds to this Allowance. Each child is then written without its
            // owner, and the serializer never follows a path from the child back to this instance,
            // a cycle it cannot write without reference tracking. The profile is tested for null
            // because the second constructor stores whatever profile it receives, including null.
            if (m_Profile != null)
            {
                m_Profile.Allowance = null;
            }

            // These three children are dereferenced without a null check. If any of them was set
            // to null through its property setter, this throws a NullReferenceException and the
            // write stops. They must therefore hold objects whenever serialization starts.
            m_FormulaCodeObj.Allowance = null;
            m_Importtraxdt.Allowance = null;
            m_Reportcodemaster.Allowance = null;
        }

        /// <summary>
        /// Runs after the write finishes and puts back the links cleared in OnSerializingMethod, so
        /// the live object graph is the same as before the save. Without this step the in-memory
        /// children would keep a null owner after every serialization. For example, when allowance
        /// A is written, A.ReportCodeMaster.Allowance is null during the write and is A again
        /// afterwards.
        /// </summary>
        [OnSerialized]
        private void OnSerializedMethod(StreamingContext context)
        {
            if (m_Profile != null)
            {
                m_Profile.Allowance = this;
            }
            m_FormulaCodeObj.Allowance = this;
            m_Importtraxdt.Allowance = this;
            m_Reportcodemaster.Allowance = this;
        }

        /// <summary>
        /// Runs on the newly read copy. The back-references were cleared before writing, so the
        /// children arrive with no owner. Here they are linked to this new instance rather than to
        /// the object that was serialized. In the example above, the copy B read from A's payload
        /// sets B.ReportCodeMaster.Allowance to B. The data contract serializer does not run
        /// constructors, so the children seen here are the ones read from the payload.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            if (m_Profile != null)
            {
                m_Profile.Allowance = this;
            }
            m_FormulaCodeObj.Allowance = this;
            m_Importtraxdt.Allowance = this;
            m_Reportcodemaster.Allowance = this;
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Created here and again in both constructors, so a freshly constructed instance has an
        /// AllowBackPay object. It stays non-null until a caller assigns null through the setter.
        /// </summary>
        private AllowBackPay m_BackPay = new AllowBackPay();


        /// <summary>
        /// The numeric fields start at 0 and the string fields start as empty strings rather than
        /// null, so a newly constructed instance can be read without null checks. A deserialized
        /// instance does not run these initializers. It holds only what the payload carries, and
        /// members missing from the payload keep their default, which is null for strings.
        /// </summary>
        private int m_AutoID = 0;
        private string m_Code = string.Empty;
        private string m_Description = string.Empty;
        private string m_Bmdesc = string.Empty;


        /// <summary>
        /// These flag-like settings are kept as strings. The class places no restriction on their
        /// text, so whatever the caller or the payload provides is kept unchanged.
        /// </summary>
        private string m_Fund = string.Empty;
        private string m_Tax = string.Empty;
        private string m_Sdf = string.Empty;
        private string m_Ot = string.Empty;
        private string m_Nsp = string.Empty;
        private string m_Npl = string.Empty;
        private string m_Grp = string.Empty;
        private string m_Gross = string.Empty;
        private string m_Mso = string.Empty;
        private string m_Union = string.Empty;

        /// <summary>
        /// Exposed as GLCode. GLIdentifier is a separate field, and nothing here keeps the two
        /// consistent.
        /// </summary>
        private string m_GlCode = string.Empty;

        private string m_GlIdentifier = string.Empty;

        private string m_RptCode = string.Empty;

        private string m_BankAllow = string.Empty;
        private string m_NpItem = string.Empty;

        private string m_Custom = string.Empty;
        private string m_Vol = string.Empty;
        private string m_Socso = string.Empty;
        private string m_Recurring = string.Empty;

        /// <summary>
        /// PCB and PcbFreq are independent. Setting one does not change or clear the other.
        /// </summary>
        private string m_Pcb = string.Empty;
        private string m_PcbFreq = string.Empty;

        private string m_Formula = string.Empty;
        private string m_Shift = string.Empty;
        private string m_Anl = string.Empty;
        private string m_SickLv = string.Empty;
        private string m_Absent = string.Empty;
        private string m_Prorate = string.Empty;

        private string m_Populate = string.Empty;


        /// <summary>
        /// Backs the ActualFormula property. The field name differs from the property name, but the
        /// serialized member uses the property name, ActualFormula.
        /// </summary>
        private string m_ActualFormulat = string.Empty;
        /// <summary>
        /// m_EaIra backs EAIRAS and m_Trnno backs TRNNO. Both default to 0 and accept any int,
        /// including negative values.
        /// </summary>
        private int m_EaIra = 0;
        private int m_Trnno = 0;

        /// <summary>
        /// Amount and Rate are decimals starting at zero. This class does no arithmetic with them
        /// and only stores what it is given.
        /// </summary>
        private decimal m_Amount = 0;
        private decimal m_Rate = 0;

        /// <summary>
        /// PayCode and FormulaCode are plain strings. FormulaCode is separate from
        /// m_FormulaCodeObj, the related object exposed as FormulaCodeObj, and setting one does not
        /// change the other.
        /// </summary>
        private string m_PayCode = string.Empty;
        private string m_FormulaCode = string.Empty;

        private string m_HourlyWage = string.Empty;
        private string m_GroupCode = string.Empty;
        private string m_Deduction = string.Empty;
        private string m_CalcType = string.Empty;
        private string m_RateType = string.Empty;
        private string m_FactorUnit = string.Empty;
        private string m_Desc = string.Empty;


        /// <summary>
        /// These fields back the lower-case fixNPL, fixGRP, fixOT and isProRate properties. They
        /// are separate from m_Npl, m_Grp, m_Ot and m_Prorate, and no code here copies values
        /// between the pairs.
        /// </summary>
        private string m_FixNPL = string.Empty;
        private string m_FixGRP = string.Empty;
        private string m_FixOT = string.Empty;
        private string m_IsProRate = string.Empty;

        private string m_Sic = string.Empty;

        private string m_Other1 = string.Empty;
        private string m_Other2 = string.Empty;
        private string m_Other3 = string.Empty;
        private string m_Other4 = string.Empty;
        private string m_Other5 = string.Empty;
        private string m_Other6 = string.Empty;
        private string m_Other7 = string.Empty;
        private string m_Other8 = string.Empty;
        private string m_Other9 = string.Empty;
        private string m_Other10 = string.Empty;
        private string m_Other11 = string.Empty;
        private string m_Other12 = string.Empty;
        private string m_Other13 = string.Empty;
        private string m_Other14 = string.Empty;
        private string m_Other15 = string.Empty;


        /// <summary>
        /// Backs IsDeduction. It is independent of m_Deduction, and neither value is derived from
        /// the other.
        /// </summary>
        private string m_IsDeduction = string.Empty;


        /// <summary>
        /// Backs IsChanged. No setter in this class sets it, so callers must mark the object as
        /// changed themselves after editing other properties.
        /// </summary>
        private bool m_ischange = false;

        private bool m_HasAllowCode = false;
        private bool m_HasReportCodeM = false;
        private bool m_HasAllowance = false;
        private bool m_HasFormulaCode = false;
        private bool m_HasImportTrxDT = false;
        private bool m_HasPaypara = false;

        /// <summary>
        /// Period, Cycle, Country, ESetup0 and the seven Code objects below are created empty by
        /// both constructors. None of them is given a reference to this instance, so the
        /// serialization callbacks leave them alone.
        /// </summary>
        private Period m_Period;

        private Cycle m_Cycle;
        private Country m_Country;
        /// <summary>
        /// This is either a new profile made by the parameterless constructor, or the profile the
        /// caller passes to the second constructor, which may be null.
        /// </summary>
        private Profile m_Profile;


        /// <summary>
        /// Both constructors create ReportCodeMaster, ImportTransaction and FormulaCode with this
        /// instance as owner. The serialization callbacks relink them and use them without null
        /// checks.
        /// </summary>
        private ReportCodeMaster m_Reportcodemaster;


        private ImportTransaction m_Importtraxdt;


        private FormulaCode m_FormulaCodeObj;


        private ESetup0 m_esetup0;
        private Code m_GrossRatePay;
        private Code m_MultiCurr;
        private Code m_Bfield;

        //Cross Rate
        private Code m_CrossRate;

        private Code m_DayrateFmlrCode;

        private Code m_ProrateAllowFMLR;
        private Code m_XprorateAllowFMLR;
        #endregion



        #region Additional Settings
        /// <summary>
        /// Defaults to "F", unlike most string settings here, which start empty. Like the other
        /// initializers it applies only to constructed instances, not to instances read by the
        /// serializer.
        /// </summary>
        private string m_ProjectCosting = "F";
        private string m_CustomizeCompany = string.Empty;





        /// <summary>
        /// More string indicators with no value checks. Each starts as an empty string.
        /// </summary>
        private string m_ClaimGL = string.Empty;
        private string m_IS_CLAIM_GST = string.Empty;
        private string m_Reimb = string.Empty;
        private string m_IsGRHR = string.Empty;

        private string m_IS_EIS = string.Empty;
        private string m_IS_JKN = string.Empty;

        private string m_IS_JP = string.Empty;


        private string m_CUSTOMIZED_INDICATOR = string.Empty;
        /// <summary>
        /// Also defaults to "F" rather than an empty string, with the same limit: the default is
        /// lost on a deserialized instance unless the payload carries it.
        /// </summary>
        private string m_IS_OED_GROSSWAGE = "F";

        [DataMember]
        public string IS_EIS
        {
            get { return m_IS_EIS; }
            set { m_IS_EIS = value; }
        }
        [DataMember]
        public string IsGRHR
        {
            get { return m_IsGRHR; }
            set { m_IsGRHR = value; }
        }


        /// <summary>
        /// Exposes m_Bmdesc. It is separate from Desc, which stores its own field, and from
        /// m_Description.
        /// </summary>
        [DataMember]
        public string BMDesc
        {
            get { return m_Bmdesc; }
            set { m_Bmdesc = value; }
        }
        [DataMember]
        public string CustomizeCompany
        {
            get { return m_CustomizeCompany; }
            set { m_CustomizeCompany = value; }
        }
        [DataMember]
        public string ProjectCosting
        {
            get { return m_ProjectCosting; }
            set { m_ProjectCosting = value; }
        }
        #endregion


        #region Amount Limits
        /// <summary>
        /// Both limits start at 0.00 and are stored independently. Neither setter compares them, so
        /// MinAmount may be set above MaxAmount. Nothing in this class applies them to Amount or
        /// Rate.
        /// </summary>
        private decimal _MaxAmount = 0.00M;
        private decimal _MinAmount = 0.00M;
        [DataMember]
        public decimal MaxAmount
        {
            get { return _MaxAmount; }
            set { _MaxAmount = value; }
        }
        [DataMember]
        public decimal MinAmount
        {
            get { return _MinAmount; }
            set { _MinAmount = value; }
        }
        #endregion



        /// <summary>
        /// Returns the object created during construction. If a caller assigns null, the getter
        /// returns null afterwards, because it does not recreate the object.
        /// </summary>
        [DataMember]
        public AllowBackPay AllowBackPay
        {
            get { return m_BackPay; }
            set { m_BackPay = value; }
        }



        #region Constructor

        /// <summary>
        /// Initial the Allowance
        /// </summary>
        public Allowance()
        {
            // Builds every related object so that each property returns a usable object right
            // after construction. The four children created last receive this so they can refer
            // back to their owner. That link is the cycle the serialization callbacks manage. The
            // AllowBackPay made by the field initializer is replaced by a new one at the end.
            m_Period = new Period();
            m_Cycle = new Cycle();
            m_GrossRatePay = new Code();
            m_MultiCurr = new Code();
            m_Bfield = new Code();
            m_CrossRate = new Code();
            m_DayrateFmlrCode = new Code();
            m_ProrateAllowFMLR = new Code();
            m_XprorateAllowFMLR = new Code();
            m_Country = new Country();
            m_esetup0 = new ESetup0();
            // The parameterless constructor makes its own profile and hands it this allowance as
            // owner.
            m_Profile = new Profile(this);
            m_Reportcodemaster = new ReportCodeMaster(this);
            m_Importtraxdt = new ImportTransaction(this);
            m_FormulaCodeObj = new FormulaCode(this);
            m_BackPay = new AllowBackPay();
        }


        /// <summary>
        /// Initial the Allowance
        /// </summary>
        public Allowance(Profile profile)
        {
            // Same setup as the parameterless constructor, except that the caller's profile is
            // stored instead of a new one being created. The profile is not handed this instance
            // here. If the same profile is passed to several allowances, each one's serialization
            // callbacks repoint profile.Allowance to itself, and the last callback to run decides
            // the final value.
            m_Period = new Period();
            m_Cycle = new Cycle();
            m_GrossRatePay = new Code();
            m_MultiCurr = new Code();
            m_Bfield = new Code();
            m_CrossRate = new Code();
            m_DayrateFmlrCode = new Code();
            m_ProrateAllowFMLR = new Code();
            m_XprorateAllowFMLR = new Code();
            m_Country = new Country();
            m_esetup0 = new ESetup0();
            // No null check here. A null profile is kept, which is why the serialization callbacks
            // test m_Profile before using it.
            m_Profile = profile;
            m_Reportcodemaster = new ReportCodeMaster(this);
            m_Importtraxdt = new ImportTransaction(this);
            m_FormulaCodeObj = new FormulaCode(this);
            m_BackPay = new AllowBackPay();
        }
        #endregion

        #region SYSTEM USE
        /// <summary>
        /// The Has* properties only read and write their fields, which all start false. Nothing in
        /// this class sets them from whether the matching object or code is present.
        /// </summary>
        [DataMember]
        public bool HasAllowCode
        {
            get
            {
                return m_HasAllowCode;
            }
            set
            {

                m_HasAllowCode = value;
            }
        }
        [DataMember]
        public bool HasPaypara
        {
            get
            {
                return m_HasPaypara;
            }
            set
            {
                m_HasPaypara = value;
            }
        }


        [DataMember]
        public bool HasImportTrxDT
        {
            get
            {
                return m_HasImportTrxDT;
            }
            set
            {
                m_HasImportTrxDT = value;
            }
        }
        [DataMember]
        public bool HasFormulaCode
        {
            get
            {
                return m_HasFormulaCode;
            }
            set
            {
                m_HasFormulaCode = value;
            }
        }

        [DataMember]
        public bool HasReportCodeM
        {
            get
            {
                return m_HasReportCodeM;
            }
            set
            {
                m_HasReportCodeM = value;
            }
        }
        [DataMember]
        public bool HasAllowance
        {
            get
            {
                return m_HasAllowance;
            }
            set
            {
                m_HasAllowance = value;
            }
        }

        /// <summary>
        /// Holds the Code object created by the constructors. The getter returns whatever was last
        /// assigned, including null.
        /// </summary>
        [DataMember]
        public Code ProrateAllowFMLR
        {
            get
            {
                return m_ProrateAllowFMLR;
            }
            set
            {
                m_ProrateAllowFMLR = value;
            }
        }

        [DataMember]
        public Code XprorateAllowFMLR
        {
            get
            {
                return m_XprorateAllowFMLR;
            }
            set
            {
                m_XprorateAllowFMLR = value;
            }
        }
        //This property is used to find the fixed NPL from the system module
        [DataMember]
        public string fixNPL
        {
            // Returns the stored value only and looks nothing up. Any value from another module
            // must be copied in through the setter, and it stays independent of NPL.
            get
            {
                return m_FixNPL;
            }
            set
            {
                m_FixNPL = value;
            }
        }


        //This property is used to find the fixed GRP from the system module
        [DataMember]
        public string fixGRP
        {
            get
            {
                return m_FixGRP;
            }
            set
            {
                m_FixGRP = value;
            }
        }


        //This property is used to find the fixed OT from the system module
        [DataMember]
        public string fixOT
        {
            get
            {
                return m_FixOT;
            }
            set
            {
                m_FixOT = value;
            }
        }

        [DataMember]
        public string isProRate
        {
            get
            {
                // Stored separately from Prorate. Changing one leaves the other as it was.
                return m_IsProRate;
            }
            set
            {

                m_IsProRate = value;
            }
        }

        //This property is used to find the whether the allowance belongs to Deduction type
        [DataMember]
        public string IsDeduction
        {
            get
            {
                // Returns the stored text. Whether the allowance counts as a deduction is not
                // worked out from Deduction or any other member.
                return m_IsDeduction;
            }
            set
            {
                m_IsDeduction = value;
            }
        }

        /// <summary>
        /// Other1 to Other15 follow the same pattern: fifteen general text slots that are stored
        /// and serialized with no meaning assigned in this class.
        /// </summary>
        [DataMember]
        public string Other1
        {
            get
            {
                return m_Other1;
            }
            set
            {
                m_Other1 = value;
            }
        }
        [DataMember]
        public string Other2
        {
            get
            {
                return m_Other2;
            }
            set
            {
                m_Other2 = value;
            }
        }
        [DataMember]
        public string Other3
        {
            get
            {
                return m_Other3;
            }
            set
            {
                m_Other3 = value;
            }
        }
        [DataMember]
        public string Other4
        {
            get
            {
                return m_Other4;
            }
            set
            {
                m_Other4 = value;
            }
        }
        [DataMember]
        public string Other5
        {
            get
            {
                return m_Other5;
            }
            set
            {
                m_Other5 = value;
            }
        }
        [DataMember]
        public string Other6
        {
            get
            {
                return m_Other6;
            }
            set
            {
                m_Other6 = value;
            }
        }
        [DataMember]
        public string Other7
        {
            get
            {
                return m_Other7;
            }
            set
            {
                m_Other7 = value;
            }
        }
        [DataMember]
        public string Other8
        {
            get
            {
                return m_Other8;
            }
            set
            {
                m_Other8 = value;
            }
        }
        [DataMember]
        public string Other9
        {
            get
            {
                return m_Other9;
            }
            set
            {
                m_Other9 = value;
            }
        }
        [DataMember]
        public string Other10
        {
            get
            {
                return m_Other10;
            }
            set
            {
                m_Other10 = value;
            }
        }
        [DataMember]
        public string Other11
        {
            get
            {
                return m_Other11;
            }
            set
            {
                m_Other11 = value;
            }
        }
        [DataMember]
        public string Other12
        {
            get
            {
                return m_Other12;
            }
            set
            {
                m_Other12 = value;
            }
        }
        [DataMember]
        public string Other13
        {
            get
            {
                return m_Other13;
            }
            set
            {
                m_Other13 = value;
            }
        }
        [DataMember]
        public string Other14
        {
            get
            {
                return m_Other14;
            }
            set
            {
                m_Other14 = value;
            }
        }
        [DataMember]
        public string Other15
        {
            get
            {
                return m_Other15;
            }
            set
            {
                m_Other15 = value;
            }
        }

        [DataMember]
        public bool IsChanged
        {
            get
            {
                return m_ischange;
            }
            set
            {
                m_ischange = value;
            }
        }


        #region TaxAdjustment
        /// <summary>
        /// An integer that starts at 0. It is stored without range checks, so negative values are
        /// kept as given.
        /// </summary>
        private int m_TaxAdjustment = 0;
        [DataMember]
        public int TaxAdjustment
        {
            get
            {
                return m_TaxAdjustment;
            }
            set
            {
                m_TaxAdjustment = value;
            }
        }
        #endregion






        [DataMember]
        public string Sic
        {
            get
            {
                return m_Sic;
            }
            set
            {
                m_Sic = value;
            }
        }

        [DataMember]
        public Period Period
        {
            // Returns the Period created by the constructors unless a caller replaces it. Cycle
            // below behaves the same way.
            get { return m_Period; }
            set { m_Period = value; }
        }

        [DataMember]
        public Cycle Cycle
        {
            get { return m_Cycle; }
            set { m_Cycle = value; }
        }
        [DataMember]
        public int AutoID
        {
            get { return m_AutoID; }
            set { m_AutoID = value; }
        }
        /// <summary>
        /// This string property named Code does not clash with the Code type used by other members.
        /// In type positions, such as new Code() or a field declaration, C# name lookup considers
        /// only types.
        /// </summary>
        [DataMember]
        public string Code
        {
            get
            {
                return m_Code;
            }
            set
            {
                m_Code = value;
            }
        }


        [DataMember]
        public string Fund
        {
            get
            {
                return m_Fund;
            }
            set
            {
                m_Fund = value;
            }
        }
        [DataMember]
        public string Tax
        {
            get
            {
                return m_Tax;
            }
            set
            {
                m_Tax = value;
            }
        }


        [DataMember]
        public string SDF
        {
            get
            {
                return m_Sdf;
            }
            set
            {
                m_Sdf = value;
            }
        }

        [DataMember]
        public Code BField
        {
            // Backs onto m_Bfield. The object is created by the constructors and replaced only
            // through this setter.
            get
            {
                return m_Bfield;
            }
            set
            {
                m_Bfield = value;
            }
        }

        [DataMember]
        public string OT
        {
            get
            {
                return m_Ot;
            }
            set
            {
                m_Ot = value;
            }
        }

        [DataMember]
        public string NSP
        {
            get
            {
                return m_Nsp;
            }
            set
            {
                m_Nsp = value;
            }
        }

        [DataMember]
        public string NPL
        {
            get
            {
                return m_Npl;
            }
            set
            {
                m_Npl = value;
            }
        }

        [DataMember]
        public string GRP
        {
            get
            {
                return m_Grp;
            }
            set
            {
                m_Grp = value;
            }
        }
        [DataMember]
        public Code GrossRatePay
        {
            // GrossRatePay is a Code object and Gross is a separate string. Neither one updates
            // the other.
            get
            {
                return m_GrossRatePay;
            }
            set
            {
                m_GrossRatePay = value;
            }
        }
        [DataMember]
        public string Gross
        {
            get
            {
                return m_Gross;
            }
            set
            {
                m_Gross = value;
            }
        }

        [DataMember]
        public string MSO
        {
            get
            {
                return m_Mso;
            }
            set
            {
                m_Mso = value;
            }
        }


        [DataMember]
        public string Union
        {
            get
            {
                return m_Union;
            }
            set
            {
                m_Union = value;
            }
        }

        [DataMember]
        public string GLCode
        {
            get
            {
                return m_GlCode;
            }
            set
            {
                m_GlCode = value;
            }
        }

        [DataMember]
        public string GLIdentifier
        {
            get
            {
                return m_GlIdentifier;
            }
            set
            {
                m_GlIdentifier = value;
            }
        }

        [DataMember]
        public string RptCode
        {
            get
            {
                return m_RptCode;
            }
            set
            {
                m_RptCode = value;
            }
        }

        [DataMember]
        public string BankAllow
        {
            get
            {
                return m_BankAllow;
            }
            set
            {
                m_BankAllow = value;
            }
        }


        [DataMember]
        public string NPItem
        {
            get
            {
                return m_NpItem;
            }
            set
            {
                m_NpItem = value;
            }
        }

        [DataMember]
        public string Custom
        {
            get
            {
                return m_Custom;
            }
            set
            {
                m_Custom = value;
            }
        }

        [DataMember]
        public string VOL
        {
            get
            {
                return m_Vol;
            }
            set
            {
                m_Vol = value;
            }
        }

        [DataMember]
        public string SOCSO
        {
            get
            {
                return m_Socso;
            }
            set
            {
                m_Socso = value;
            }
        }

        [DataMember]
        public string Recurring
        {
            get
            {
                return m_Recurring;
            }
            set
            {
                m_Recurring = value;
            }
        }


        [DataMember]
        public string PCB
        {
            get
            {
                return m_Pcb;
            }
            set
            {
                m_Pcb = value;
            }
        }

        [DataMember]
        public string PcbFreq
        {
            get
            {
                return m_PcbFreq;
            }
            set
            {
                m_PcbFreq = value;
            }
        }


        /// <summary>
        /// Formula and ActualFormula are stored independently. Nothing here derives one from the
        /// other or checks that they agree.
        /// </summary>
        [DataMember]
        public string Formula
        {
            get
            {
                return m_Formula;
            }
            set
            {
                m_Formula = value;
            }
        }


        [DataMember]
        public string Shift
        {
            get
            {
                return m_Shift;
            }
            set
            {
                m_Shift = value;
            }
        }

        [DataMember]
        public string ANL
        {
            get
            {
                return m_Anl;
            }
            set
            {
                m_Anl = value;
            }
        }

        [DataMember]
        public string SickLv
        {
            get
            {
                return m_SickLv;
            }
            set
            {
                m_SickLv = value;
            }
        }

        [DataMember]
        public string Absent
        {
            get
            {
                return m_Absent;
            }
            set
            {
                m_Absent = value;
            }
        }

        [DataMember]
        public string Prorate
        {
            get
            {
                return m_Prorate;
            }
            set
            {
                m_Prorate = value;
            }
        }

        [DataMember]
        public string Populate
        {
            get
            {
                return m_Populate;
            }
            set
            {
                m_Populate = value;
            }
        }

        [DataMember]
        public string ActualFormula
        {
            get
            {
                return m_ActualFormulat;
            }
            set
            {
                m_ActualFormulat = value;
            }
        }

        [DataMember]
        public int EAIRAS
        {
            get
            {
                return m_EaIra;
            }
            set
            {
                m_EaIra = value;
            }
        }

        [DataMember]
        public int TRNNO
        {
            get
            {
                return m_Trnno;
            }
            set
            {
                m_Trnno = value;
            }
        }

        [DataMember]
        public decimal Amount
        {
            get
            {
                return m_Amount;
            }
            set
            {
                m_Amount = value;
            }
        }

        [DataMember]
        public decimal Rate
        {
            get
            {
                return m_Rate;
            }
            set
            {
                m_Rate = value;
            }
        }

        [DataMember]
        public string PayCode
        {
            get
            {
                return m_PayCode;
            }
            set
            {
                m_PayCode = value;
            }
        }

        [DataMember]
        public string FormulaCode
        {
            // This is the string code. The related FormulaCode object is held in FormulaCodeObj,
            // and assigning here does not look up or replace that object.
            get
            {
                return m_FormulaCode;
            }
            set
            {
                m_FormulaCode = value;
            }
        }
        [DataMember]
        public Code MultiCurrency
        {
            get
            {
                return m_MultiCurr;
            }
            set
            {
                m_MultiCurr = value;
            }
        }
        [DataMember]
        public Code CrossRate
        {
            get
            {
                return m_CrossRate;
            }
            set
            {
                m_CrossRate = value;
            }
        }

        [DataMember]
        public string HourlyWage
        {
            get
            {
                return m_HourlyWage;
            }
            set
            {
                m_HourlyWage = value;
            }
        }

        [DataMember]
        public string GroupCode
        {
            get
            {
                return m_GroupCode;
            }
            set
            {
                m_GroupCode = value;
            }
        }

        [DataMember]
        public string Deduction
        {
            get
            {
                return m_Deduction;
            }
            set
            {
                m_Deduction = value;
            }
        }
        [DataMember]
        public Code DayrateFmlyCode
        {
            // The property is named DayrateFmlyCode, while its field is m_DayrateFmlrCode. The
            // serialized member follows the property name.
            get
            {
                return m_DayrateFmlrCode;
            }
            set
            {
                m_DayrateFmlrCode = value;
            }
        }

        [DataMember]
        public string CalcType
        {
            get
            {
                return m_CalcType;
            }
            set
            {
                m_CalcType = value;
            }
        }

        [DataMember]
        public string RateType
        {
            get
            {
                return m_RateType;
            }
            set
            {
                m_RateType = value;
            }
        }

        [DataMember]
        public string FactorUnit
        {
            get
            {
                return m_FactorUnit;
            }
            set
            {
                m_FactorUnit = value;
            }
        }

        [DataMember]
        public string Desc
        {
            get
            {
                return m_Desc;
            }
            set
            {
                m_Desc = value;
            }
        }
        [DataMember]
        public Country Country
        {
            get
            {
                return m_Country;
            }
            set
            {
                m_Country = value;
            }
        }
        [DataMember]
        public ESetup0 Esetup0
        {
            get
            {
                return m_esetup0;
            }
            set
            {
                m_esetup0 = value;
            }
        }
        [DataMember]
        public Profile Profile
        {
            // The setter does not touch the Allowance property of the old or the new profile. The
            // only code here that sets it is the parameterless constructor, which passes this when
            // creating a profile, and the serialization callbacks.
            get
            {
                return m_Profile;
            }
            set
            {
                m_Profile = value;
            }
        }
        [DataMember]
        public ReportCodeMaster ReportCodeMaster
        {
            get
            {
                // As with Profile, assigning a new ReportCodeMaster, ImportTransaction or
                // FormulaCodeObj does not link it to this allowance. The serialization callbacks
                // use these three without null checks, so they should hold objects before any
                // save.
                return m_Reportcodemaster;
            }
            set
            {
                m_Reportcodemaster = value;
            }
        }
        [DataMember]
        public ImportTransaction ImportTransaction
        {
            get
            {
                return m_Importtraxdt;
            }
            set
            {
                m_Importtraxdt = value;
            }
        }

        [DataMember]
        public FormulaCode FormulaCodeObj
        {
            get
            {
                return m_FormulaCodeObj;
            }
            set
            {
                m_FormulaCodeObj = value;
            }
        }

        [DataMember]
        public string ClaimGL
        {
            get
            {
                return m_ClaimGL;
            }
            set
            {
                m_ClaimGL = value;
            }
        }

        [DataMember]
        public string IS_CLAIM_GST
        {
            get
            {
                // Stored as any string, with no check that it holds a particular flag value.
                return m_IS_CLAIM_GST;
            }
            set
            {
                m_IS_CLAIM_GST = value;
            }
        }

        [DataMember]
        public string Reimb
        {
            get
            {
                return m_Reimb;
            }
            set
            {
                m_Reimb = value;
            }
        }

        [DataMember]
        public string IS_JKN
        {
            get
            {
                return m_IS_JKN;
            }
            set
            {
                m_IS_JKN = value;
            }
        }

        [DataMember]
        public string IS_JP
        {
            get
            {
                return m_IS_JP;
            }
            set
            {
                m_IS_JP = value;
            }
        }
        #endregion


        /// <summary>
        /// Declared outside the region blocks but serialized like the other members. It starts as
        /// an empty string.
        /// </summary>
        private string m_Is_Active = string.Empty;
        [DataMember]
        public string Is_Active
        {
            get { return m_Is_Active; }
            set { m_Is_Active = value; }
        }


        private string m_Is_SalaryComponent = string.Empty;
        [DataMember]
        public string Is_SalaryComponent
        {
            get { return m_Is_SalaryComponent; }
            set { m_Is_SalaryComponent = value; }
        }



        /// <summary>
        /// The IS indicators from ISBAITULMAL through ISBONUS are independent strings. For example,
        /// ISSOCSO is stored apart from the SOCSO property, so setting one leaves the other
        /// unchanged.
        /// </summary>
        private string m_ISBAITULMAL = string.Empty;
        [DataMember]
        public string ISBAITULMAL
        {
            get { return m_ISBAITULMAL; }
            set { m_ISBAITULMAL = value; }
        }

        private string m_ISRD = string.Empty;
        [DataMember]
        public string ISRD
        {
            get { return m_ISRD; }
            set { m_ISRD = value; }
        }

        private string m_ISHRD = string.Empty;
        [DataMember]
        public string ISHRD
        {
            get { return m_ISHRD; }
            set { m_ISHRD = value; }
        }

        private string m_ISPAYEPF = string.Empty;
        [DataMember]
        public string ISPAYEPF
        {
            get { return m_ISPAYEPF; }
            set { m_ISPAYEPF = value; }
        }

        private string m_ISPAY_YT = string.Empty;
        [DataMember]
        public string ISPAY_YT
        {
            get { return m_ISPAY_YT; }
            set { m_ISPAY_YT = value; }
        }

        private string m_ISZAKAT = string.Empty;
        [DataMember]
        public string ISZAKAT
        {
            get { return m_ISZAKAT; }
            set { m_ISZAKAT = value; }
        }

        private string m_ISEPF = string.Empty;
        [DataMember]
        public string ISEPF
        {
            get { return m_ISEPF; }
            set { m_ISEPF = value; }
        }

        private string m_ISSOCSO = string.Empty;
        [DataMember]
        public string ISSOCSO
        {
            get { return m_ISSOCSO; }
            set { m_ISSOCSO = value; }
        }

        private string m_ISBONUS = string.Empty;
        [DataMember]
        public string ISBONUS
        {
            get { return m_ISBONUS; }
            set { m_ISBONUS = value; }
        }

        /// <summary>
        /// ExemptCode and CP21 are plain strings that start empty and are kept exactly as assigned.
        /// </summary>
        private string m_ExemptCode = string.Empty;
        [DataMember]
        public string ExemptCode
        {
            get { return m_ExemptCode; }
            set { m_ExemptCode = value; }
        }

        private string m_CP21 = string.Empty;
        [DataMember]
        public string CP21
        {
            get { return m_CP21; }
            set { m_CP21 = value; }
        }
        [DataMember]
        public string CUSTOMIZED_INDICATOR
        {
            // Separate from CustomizeCompany. The two strings are stored in different fields and
            // are not kept in step.
            get { return m_CUSTOMIZED_INDICATOR; }
            set { m_CUSTOMIZED_INDICATOR = value; }
        }
        [DataMember]
        public string IS_OED_GROSSWAGE
        {
            // Defaults to "F" on a constructed instance, from its field initializer.
            get { return m_IS_OED_GROSSWAGE; }
            set { m_IS_OED_GROSSWAGE = value; }
        }


        /// <summary>
        /// The backing field is declared after this property. That does not matter, because every
        /// field initializer, including this one's empty string, runs before any constructor body.
        /// </summary>
        [DataMember]
        public string IsValidatePayroll
        {
            get
            {
                return m_IsValidatePayroll;
            }
            set
            {
                m_IsValidatePayroll = value;
            }
        }
        private string m_IsValidatePayroll = string.Empty;
    }
}
