/*
 * Holds a flat set of per-employee values as a serializable data contract: an Employee, a few
 * named flags and dates, and numbered slots (twenty each of text, date, string-typed boolean,
 * double and code, ten check flags, five S_CHAR and three hobby values). The class has no logic of
 * its own. Each public property reads and writes one private backing field, with no validation,
 * trimming or conversion, so a value comes back exactly as it was stored. DataContractSerializer
 * reads and writes the object only through the [DataMember] properties, never the fields directly.
 * That serializer does not run constructors or field initializers when it rebuilds an instance, so
 * the defaults set here apply only to objects created with new. Several values appear twice under
 * different property names, each with its own field, and nothing here keeps such a pair in step.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// The attribute sets no Name or Namespace, so the contract name is the class name and the
    /// contract namespace comes from the CLR namespace. Renaming the class or moving it to another
    /// namespace changes what the serializer writes and expects.
    /// </summary>
    [DataContract()]
    public class EmployeeMisc
    {
        /// <summary>
        /// Backing field for Employee. The parameterless constructor fills it, but a deserialized
        /// instance holds only what the message carried, so a missing member leaves this at its
        /// type's default instead of a fresh Employee.
        /// </summary>
        private Employee m_employee;
        /// <summary>
        /// Starts as an empty string, while _IR21 starts as null. The two are independent fields
        /// behind IsIr21 and IR21, so writing one property leaves the other unchanged.
        /// </summary>
        private string m_IsIr21 = string.Empty;
        /// <summary>
        /// Same split as the IR21 pair: this field backs DemeritIndicator and starts empty, while
        /// _DEMERIT_INDICATOR backs DEMERIT_INDICATOR and starts null.
        /// </summary>
        private string m_demeritIndicator = string.Empty;
        /// <summary>
        /// Backs No_sdf and starts empty. The separate _NO_SDF backs NO_SDF and starts null, so a
        /// fresh object returns "" from one property and null from the other.
        /// </summary>
        private string m_no_sdf = string.Empty;
        /// <summary>
        /// Explicitly DateTime.MinValue. _LASTUPDATEDATE has no initializer, but default(DateTime)
        /// is that same value, so both start equal even though they are never linked.
        /// </summary>
        private DateTime m_LastUpdateDate = DateTime.MinValue;
        /// <summary>
        /// Defaults to 10 for objects made with new. A deserialized instance whose message lacks
        /// Display_count gets 0, because the initializer does not run. No bounds are enforced, so
        /// zero or negative counts are stored as given.
        /// </summary>
        private int m_display_count = 10;
        /// <summary>
        /// Starts false, which is also what deserialization leaves when the member is absent, so
        /// for this flag new and rebuilt objects agree.
        /// </summary>
        private bool m_IsDescAndIndicator = false;
        /// <summary>
        /// Empty-string defaults here and in the next field hold only for objects made with new.
        /// After deserialization an absent member leaves null, so a check for "" alone misses that
        /// case.
        /// </summary>
        private string m_IsApp8A = string.Empty;
        private string m_IsApp8B = string.Empty;

        /// <summary>
        /// The numbered text slots carry no meaning inside this class. They start as null, which is
        /// also what a deserialized object has for any slot absent from the message, so "never set"
        /// and "not sent" look the same.
        /// </summary>
        private string _CHAR1 = null;
        private string _CHAR2 = null;
        private string _CHAR3 = null;
        private string _CHAR4 = null;
        private string _CHAR5 = null;
        private string _CHAR6 = null;
        private string _CHAR7 = null;
        private string _CHAR8 = null;
        private string _CHAR9 = null;
        private string _CHAR10 = null;
        /// <summary>
        /// Date slots start at DateTime.MinValue, which equals default(DateTime), so new and
        /// deserialized objects agree. An unset date cannot be told apart from one deliberately set
        /// to MinValue.
        /// </summary>
        private DateTime _DATE1 = DateTime.MinValue;
        private DateTime _DATE2 = DateTime.MinValue;
        private DateTime _DATE3 = DateTime.MinValue;
        private DateTime _DATE4 = DateTime.MinValue;
        private DateTime _DATE5 = DateTime.MinValue;
        private DateTime _DATE6 = DateTime.MinValue;
        private DateTime _DATE7 = DateTime.MinValue;
        private DateTime _DATE8 = DateTime.MinValue;
        private DateTime _DATE9 = DateTime.MinValue;
        private DateTime _DATE10 = DateTime.MinValue;
        /// <summary>
        /// Despite the names these are strings, not bool. No parsing happens here, so any text is
        /// kept as given and null is the unset state.
        /// </summary>
        private string _BOOLEAN1 = null;
        private string _BOOLEAN2 = null;
        private string _BOOLEAN3 = null;
        private string _BOOLEAN4 = null;
        private string _BOOLEAN5 = null;
        private string _BOOLEAN6 = null;
        private string _BOOLEAN7 = null;
        private string _BOOLEAN8 = null;
        private string _BOOLEAN9 = null;
        private string _BOOLEAN10 = null;
        /// <summary>
        /// Double slots start at 0.0, so zero also stands for unset. As binary floating point they
        /// hold many decimals only approximately: storing 0.1 + 0.2 reads back as
        /// 0.30000000000000004.
        /// </summary>
        private double _NUMERIC1 = 0.0;
        private double _NUMERIC2 = 0.0;
        private double _NUMERIC3 = 0.0;
        private double _NUMERIC4 = 0.0;
        private double _NUMERIC5 = 0.0;
        private double _NUMERIC6 = 0.0;
        private double _NUMERIC7 = 0.0;
        private double _NUMERIC8 = 0.0;
        private double _NUMERIC9 = 0.0;
        private double _NUMERIC10 = 0.0;
        /// <summary>
        /// Ten string flags kept apart from the BOOLEAN slots. A CHECKFLAG and a BOOLEAN with the
        /// same number are unrelated fields.
        /// </summary>
        private string _CHECKFLAG1 = null;
        private string _CHECKFLAG2 = null;
        private string _CHECKFLAG3 = null;
        private string _CHECKFLAG4 = null;
        private string _CHECKFLAG5 = null;
        private string _CHECKFLAG6 = null;
        private string _CHECKFLAG7 = null;
        private string _CHECKFLAG8 = null;
        private string _CHECKFLAG9 = null;
        private string _CHECKFLAG10 = null;
        /// <summary>
        /// Named single-purpose strings. Like the numbered slots they start null and are stored
        /// without checks.
        /// </summary>
        private string _EXCLUDE60 = null;
        private string _AWS_IND = null;
        private string _CONFIRM = null;
        private string _N1CLAIM = null;
        private string _N2CLAIM = null;
        private string _N3CLAIM = null;
        /// <summary>
        /// Backs DEMERIT_INDICATOR. Starting null while m_demeritIndicator starts empty means the
        /// two demerit properties differ on a fresh object before anything is assigned.
        /// </summary>
        private string _DEMERIT_INDICATOR = null;
        /// <summary>
        /// An int rather than a bool, so any integer can be stored. This class gives no meaning to
        /// particular values beyond the default of 0.
        /// </summary>
        private int _LOCKED = 0;
        /// <summary>
        /// No initializer, so it holds default(DateTime), the same DateTime.MinValue the date slots
        /// use.
        /// </summary>
        private DateTime _ACCESSDATE;
        /// <summary>
        /// Starts at 0. Nothing in this class changes it, so any count is kept only by whoever sets
        /// the property.
        /// </summary>
        private int _ACCESSNUM = 0;
        /// <summary>
        /// Three independent text values, each null until set.
        /// </summary>
        private string _HOBBY_1 = null;
        private string _HOBBY_2 = null;
        private string _HOBBY_3 = null;
        private string _IR21 = null;
        private string _NO_SDF = null;
        /// <summary>
        /// Five more text slots separate from CHAR1 to CHAR20. S_CHAR1 and CHAR1 are different
        /// fields.
        /// </summary>
        private string _S_CHAR1 = null;
        private string _S_CHAR2 = null;
        private string _S_CHAR3 = null;
        private string _S_CHAR4 = null;
        private string _S_CHAR5 = null;
        /// <summary>
        /// Second block of ten text slots, declared after the named fields. Declaration order has
        /// no effect on the serialized order, which follows property names instead.
        /// </summary>
        private string _CHAR11 = null;
        private string _CHAR12 = null;
        private string _CHAR13 = null;
        private string _CHAR14 = null;
        private string _CHAR15 = null;
        private string _CHAR16 = null;
        private string _CHAR17 = null;
        private string _CHAR18 = null;
        private string _CHAR19 = null;
        private string _CHAR20 = null;
        /// <summary>
        /// Second block of date slots, with the same MinValue default and the same inability to
        /// mark a date as absent.
        /// </summary>
        private DateTime _DATE11 = DateTime.MinValue;
        private DateTime _DATE12 = DateTime.MinValue;
        private DateTime _DATE13 = DateTime.MinValue;
        private DateTime _DATE14 = DateTime.MinValue;
        private DateTime _DATE15 = DateTime.MinValue;
        private DateTime _DATE16 = DateTime.MinValue;
        private DateTime _DATE17 = DateTime.MinValue;
        private DateTime _DATE18 = DateTime.MinValue;
        private DateTime _DATE19 = DateTime.MinValue;
        private DateTime _DATE20 = DateTime.MinValue;
        /// <summary>
        /// Second block of string-typed boolean slots, null until set.
        /// </summary>
        private string _BOOLEAN11 = null;
        private string _BOOLEAN12 = null;
        private string _BOOLEAN13 = null;
        private string _BOOLEAN14 = null;
        private string _BOOLEAN15 = null;
        private string _BOOLEAN16 = null;
        private string _BOOLEAN17 = null;
        private string _BOOLEAN18 = null;
        private string _BOOLEAN19 = null;
        private string _BOOLEAN20 = null;
        /// <summary>
        /// Second block of double slots, zero until set.
        /// </summary>
        private double _NUMERIC11 = 0.0;
        private double _NUMERIC12 = 0.0;
        private double _NUMERIC13 = 0.0;
        private double _NUMERIC14 = 0.0;
        private double _NUMERIC15 = 0.0;
        private double _NUMERIC16 = 0.0;
        private double _NUMERIC17 = 0.0;
        private double _NUMERIC18 = 0.0;
        private double _NUMERIC19 = 0.0;
        private double _NUMERIC20 = 0.0;
        /// <summary>
        /// Backs LASTUPDATEDATE. It is a different field from m_LastUpdateDate, so updating one
        /// property leaves the other at its old value.
        /// </summary>
        private DateTime _LASTUPDATEDATE;
        /// <summary>
        /// Twenty code slots, all null until set, with no lookup or validation against any list.
        /// </summary>
        private string _CODE1 = null;
        private string _CODE2 = null;
        private string _CODE3 = null;
        private string _CODE4 = null;
        private string _CODE5 = null;
        private string _CODE6 = null;
        private string _CODE7 = null;
        private string _CODE8 = null;
        private string _CODE9 = null;
        private string _CODE10 = null;
        private string _CODE11 = null;
        private string _CODE12 = null;
        private string _CODE13 = null;
        private string _CODE14 = null;
        private string _CODE15 = null;
        private string _CODE16 = null;
        private string _CODE17 = null;
        private string _CODE18 = null;
        private string _CODE19 = null;
        private string _CODE20 = null;



        /// <summary>
        /// Gives the object its own Employee, so the Employee property is non-null right after new.
        /// DataContractSerializer does not call this constructor when it creates an instance.
        /// </summary>
        public EmployeeMisc()
        {
            m_employee = new Employee();
        }

        /// <summary>
        /// Stores the argument as given, with no check. Whatever is passed is what the Employee
        /// property later returns.
        /// </summary>
        public EmployeeMisc(Employee employee)
        {
            m_employee = employee;
        }

        /// <summary>
        /// [DataMember] sets no Name here or on any member below, so each element is named after
        /// its property. Renaming a property changes the wire name and stops old messages from
        /// filling it.
        /// </summary>
        [DataMember()]
        public bool IsDescAndIndicator
        {
            get { return m_IsDescAndIndicator; }
            set { m_IsDescAndIndicator = value; }
        }

        /// <summary>
        /// Declared beside its property rather than with the other fields. Being private and
        /// unmarked, it is serialized only through IsCodeAndDescription.
        /// </summary>
        private bool _IsCodeAndDescription = false;
        [DataMember()]
        public bool IsCodeAndDescription
        {
            get { return _IsCodeAndDescription; }
            set { _IsCodeAndDescription = value; }
        }

        /// <summary>
        /// The setter accepts any int, so callers that use this as a count must enforce their own
        /// range.
        /// </summary>
        [DataMember()]
        public int Display_count
        {
            get { return m_display_count; }
            set { m_display_count = value; }
        }
        /// <summary>
        /// Serialized as a nested member, so Employee must itself be serializable by the same
        /// serializer. The setter replaces the stored value without checks.
        /// </summary>
        [DataMember()]
        public Employee Employee
        {
            get
            {
                return m_employee;
            }
            set
            {
                m_employee = value;
            }
        }

        /// <summary>
        /// With no Order set, members are written in ordinal name order. IR21 comes before IsApp8A
        /// and IsIr21 because 'R' (0x52) sorts before 's' (0x73), so the two IR21 values are not
        /// adjacent in a message.
        /// </summary>
        [DataMember()]
        public string IsIr21
        {
            get
            {
                return m_IsIr21;
            }
            set
            {
                m_IsIr21 = value;
            }
        }
        /// <summary>
        /// A string rather than a bool, so any text or null can be stored. The empty-string default
        /// holds only for objects made with new.
        /// </summary>
        [DataMember()]
        public string IsApp8A
        {
            get
            {
                return m_IsApp8A;
            }
            set
            {
                m_IsApp8A = value;
            }
        }
        [DataMember()]
        public string IsApp8B
        {
            get
            {
                return m_IsApp8B;
            }
            set
            {
                m_IsApp8B = value;
            }
        }

        /// <summary>
        /// Ordinal ordering puts DEMERIT_INDICATOR ahead of DemeritIndicator, since 'E' (0x45)
        /// sorts before 'e' (0x65). Both are emitted as separate elements.
        /// </summary>
        [DataMember()]
        public string DemeritIndicator
        {
            get
            {
                return m_demeritIndicator;
            }
            set
            {
                m_demeritIndicator = value;
            }
        }

        /// <summary>
        /// NO_SDF and No_sdf differ only in case but are distinct members. NO_SDF sorts first
        /// because 'O' (0x4F) precedes 'o' (0x6F).
        /// </summary>
        [DataMember()]
        public string No_sdf
        {
            get
            {
                return m_no_sdf;
            }
            set
            {
                m_no_sdf = value;
            }
        }
        /// <summary>
        /// Distinct from LASTUPDATEDATE although the names differ only in case. Both are written,
        /// with LASTUPDATEDATE first in ordinal order because 'A' (0x41) precedes 'a' (0x61).
        /// </summary>
        [DataMember()]
        public DateTime LastUpdateDate
        {
            get { return m_LastUpdateDate; }
            set { m_LastUpdateDate = value; }
        }
        /// <summary>
        /// Ordinal name order puts the text slots as CHAR1, CHAR10, CHAR11 through CHAR19, CHAR2,
        /// CHAR20, CHAR3 and so on. DataContractSerializer expects elements in that order, and
        /// out-of-order elements are not bound.
        /// </summary>
        [DataMember()]
        public string CHAR1
        {
            get
            {
                return _CHAR1;
            }
            set
            {
                _CHAR1 = value;
            }
        }
        [DataMember()]
        public string CHAR2
        {
            get
            {
                return _CHAR2;
            }
            set
            {
                _CHAR2 = value;
            }
        }
        [DataMember()]
        public string CHAR3
        {
            get
            {
                return _CHAR3;
            }
            set
            {
                _CHAR3 = value;
            }
        }
        [DataMember()]
        public string CHAR4
        {
            get
            {
                return _CHAR4;
            }
            set
            {
                _CHAR4 = value;
            }
        }
        [DataMember()]
        public string CHAR5
        {
            get
            {
                return _CHAR5;
            }
            set
            {
                _CHAR5 = value;
            }
        }
        [DataMember()]
        public string CHAR6
        {
            get
            {
                return _CHAR6;
            }
            set
            {
                _CHAR6 = value;
            }
        }
        [DataMember()]
        public string CHAR7
        {
            get
            {
                return _CHAR7;
            }
            set
            {
                _CHAR7 = value;
            }
        }
        [DataMember()]
        public string CHAR8
        {
            get
            {
                return _CHAR8;
            }
            set
            {
                _CHAR8 = value;
            }
        }
        [DataMember()]
        public string CHAR9
        {
            get
            {
                return _CHAR9;
            }
            set
            {
                _CHAR9 = value;
            }
        }
        [DataMember()]
        public string CHAR10
        {
            get
            {
                return _CHAR10;
            }
            set
            {
                _CHAR10 = value;
            }
        }
        /// <summary>
        /// The setter does not strip the time of day or change DateTime.Kind, so a value with a
        /// time part or a specific Kind is kept exactly.
        /// </summary>
        [DataMember()]
        public DateTime DATE1
        {
            get
            {
                return _DATE1;
            }
            set
            {
                _DATE1 = value;
            }
        }
        [DataMember()]
        public DateTime DATE2
        {
            get
            {
                return _DATE2;
            }
            set
            {
                _DATE2 = value;
            }
        }
        [DataMember()]
        public DateTime DATE3
        {
            get
            {
                return _DATE3;
            }
            set
            {
                _DATE3 = value;
            }
        }
        [DataMember()]
        public DateTime DATE4
        {
            get
            {
                return _DATE4;
            }
            set
            {
                _DATE4 = value;
            }
        }
        [DataMember()]
        public DateTime DATE5
        {
            get
            {
                return _DATE5;
            }
            set
            {
                _DATE5 = value;
            }
        }
        [DataMember()]
        public DateTime DATE6
        {
            get
            {
                return _DATE6;
            }
            set
            {
                _DATE6 = value;
            }
        }
        [DataMember()]
        public DateTime DATE7
        {
            get
            {
                return _DATE7;
            }
            set
            {
                _DATE7 = value;
            }
        }
        [DataMember()]
        public DateTime DATE8
        {
            get
            {
                return _DATE8;
            }
            set
            {
                _DATE8 = value;
            }
        }
        [DataMember()]
        public DateTime DATE9
        {
            get
            {
                return _DATE9;
            }
            set
            {
                _DATE9 = value;
            }
        }
        [DataMember()]
        public DateTime DATE10
        {
            get
            {
                return _DATE10;
            }
            set
            {
                _DATE10 = value;
            }
        }

        /// <summary>
        /// As a string, comparisons on this value are text comparisons and depend on casing.
        /// Nothing here normalizes values such as "Y" and "y".
        /// </summary>
        [DataMember()]
        public string BOOLEAN1
        {
            get
            {
                return _BOOLEAN1;
            }
            set
            {
                _BOOLEAN1 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN2
        {
            get
            {
                return _BOOLEAN2;
            }
            set
            {
                _BOOLEAN2 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN3
        {
            get
            {
                return _BOOLEAN3;
            }
            set
            {
                _BOOLEAN3 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN4
        {
            get
            {
                return _BOOLEAN4;
            }
            set
            {
                _BOOLEAN4 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN5
        {
            get
            {
                return _BOOLEAN5;
            }
            set
            {
                _BOOLEAN5 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN6
        {
            get
            {
                return _BOOLEAN6;
            }
            set
            {
                _BOOLEAN6 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN7
        {
            get
            {
                return _BOOLEAN7;
            }
            set
            {
                _BOOLEAN7 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN8
        {
            get
            {
                return _BOOLEAN8;
            }
            set
            {
                _BOOLEAN8 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN9
        {
            get
            {
                return _BOOLEAN9;
            }
            set
            {
                _BOOLEAN9 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN10
        {
            get
            {
                return _BOOLEAN10;
            }
            set
            {
                _BOOLEAN10 = value;
            }
        }
        /// <summary>
        /// The setter accepts NaN and infinities. NaN never equals itself, so an == test against a
        /// stored NaN is always false.
        /// </summary>
        [DataMember()]
        public double NUMERIC1
        {
            get
            {
                return _NUMERIC1;
            }
            set
            {
                _NUMERIC1 = value;
            }
        }
        [DataMember()]
        public double NUMERIC2
        {
            get
            {
                return _NUMERIC2;
            }
            set
            {
                _NUMERIC2 = value;
            }
        }
        [DataMember()]
        public double NUMERIC3
        {
            get
            {
                return _NUMERIC3;
            }
            set
            {
                _NUMERIC3 = value;
            }
        }
        [DataMember()]
        public double NUMERIC4
        {
            get
            {
                return _NUMERIC4;
            }
            set
            {
                _NUMERIC4 = value;
            }
        }
        [DataMember()]
        public double NUMERIC5
        {
            get
            {
                return _NUMERIC5;
            }
            set
            {
                _NUMERIC5 = value;
            }
        }
        [DataMember()]
        public double NUMERIC6
        {
            get
            {
                return _NUMERIC6;
            }
            set
            {
                _NUMERIC6 = value;
            }
        }
        [DataMember()]
        public double NUMERIC7
        {
            get
            {
                return _NUMERIC7;
            }
            set
            {
                _NUMERIC7 = value;
            }
        }
        [DataMember()]
        public double NUMERIC8
        {
            get
            {
                return _NUMERIC8;
            }
            set
            {
                _NUMERIC8 = value;
            }
        }
        [DataMember()]
        public double NUMERIC9
        {
            get
            {
                return _NUMERIC9;
            }
            set
            {
                _NUMERIC9 = value;
            }
        }
        [DataMember()]
        public double NUMERIC10
        {
            get
            {
                return _NUMERIC10;
            }
            set
            {
                _NUMERIC10 = value;
            }
        }
        /// <summary>
        /// Holds any text or null, with no restriction to a two-value set.
        /// </summary>
        [DataMember()]
        public string CHECKFLAG1
        {
            get
            {
                return _CHECKFLAG1;
            }
            set
            {
                _CHECKFLAG1 = value;
            }
        }
        [DataMember()]
        public string CHECKFLAG2
        {
            get
            {
                return _CHECKFLAG2;
            }
            set
            {
                _CHECKFLAG2 = value;
            }
        }
        [DataMember()]
        public string CHECKFLAG3
        {
            get
            {
                return _CHECKFLAG3;
            }
            set
            {
                _CHECKFLAG3 = value;
            }
        }
        [DataMember()]
        public string CHECKFLAG4
        {
            get
            {
                return _CHECKFLAG4;
            }
            set
            {
                _CHECKFLAG4 = value;
            }
        }
        [DataMember()]
        public string CHECKFLAG5
        {
            get
            {
                return _CHECKFLAG5;
            }
            set
            {
                _CHECKFLAG5 = value;
            }
        }
        [DataMember()]
        public string CHECKFLAG6
        {
            get
            {
                return _CHECKFLAG6;
            }
            set
            {
                _CHECKFLAG6 = value;
            }
        }
        [DataMember()]
        public string CHECKFLAG7
        {
            get
            {
                return _CHECKFLAG7;
            }
            set
            {
                _CHECKFLAG7 = value;
            }
        }
        [DataMember()]
        public string CHECKFLAG8
        {
            get
            {
                return _CHECKFLAG8;
            }
            set
            {
                _CHECKFLAG8 = value;
            }
        }
        [DataMember()]
        public string CHECKFLAG9
        {
            get
            {
                return _CHECKFLAG9;
            }
            set
            {
                _CHECKFLAG9 = value;
            }
        }
        [DataMember()]
        public string CHECKFLAG10
        {
            get
            {
                return _CHECKFLAG10;
            }
            set
            {
                _CHECKFLAG10 = value;
            }
        }
        /// <summary>
        /// Kept as a string, so the numeral in the name sets no numeric range or limit on the
        /// value.
        /// </summary>
        [DataMember()]
        public string EXCLUDE60
        {
            get
            {
                return _EXCLUDE60;
            }
            set
            {
                _EXCLUDE60 = value;
            }
        }
        /// <summary>
        /// Plain string slot with no meaning attached in this class.
        /// </summary>
        [DataMember()]
        public string AWS_IND
        {
            get
            {
                return _AWS_IND;
            }
            set
            {
                _AWS_IND = value;
            }
        }
        /// <summary>
        /// Any text, or null, is stored as given.
        /// </summary>
        [DataMember()]
        public string CONFIRM
        {
            get
            {
                return _CONFIRM;
            }
            set
            {
                _CONFIRM = value;
            }
        }
        /// <summary>
        /// The three claim slots are separate strings with no link between them.
        /// </summary>
        [DataMember()]
        public string N1CLAIM
        {
            get
            {
                return _N1CLAIM;
            }
            set
            {
                _N1CLAIM = value;
            }
        }
        [DataMember()]
        public string N2CLAIM
        {
            get
            {
                return _N2CLAIM;
            }
            set
            {
                _N2CLAIM = value;
            }
        }
        [DataMember()]
        public string N3CLAIM
        {
            get
            {
                return _N3CLAIM;
            }
            set
            {
                _N3CLAIM = value;
            }
        }
        /// <summary>
        /// Reads _DEMERIT_INDICATOR, not m_demeritIndicator, so it returns null on a fresh object
        /// even though DemeritIndicator returns "".
        /// </summary>
        [DataMember()]
        public string DEMERIT_INDICATOR
        {
            get
            {
                return _DEMERIT_INDICATOR;
            }
            set
            {
                _DEMERIT_INDICATOR = value;
            }
        }
        /// <summary>
        /// Any integer is accepted. Setting this property triggers nothing else in the class.
        /// </summary>
        [DataMember()]
        public int LOCKED
        {
            get
            {
                return _LOCKED;
            }
            set
            {
                _LOCKED = value;
            }
        }
        /// <summary>
        /// Returns default(DateTime), that is DateTime.MinValue, until set.
        /// </summary>
        [DataMember()]
        public DateTime ACCESSDATE
        {
            get
            {
                return _ACCESSDATE;
            }
            set
            {
                _ACCESSDATE = value;
            }
        }
        /// <summary>
        /// Holds any int. Adding 1 to 2147483647 in C#'s default unchecked context yields
        /// -2147483648, and this setter would store that as given.
        /// </summary>
        [DataMember()]
        public int ACCESSNUM
        {
            get
            {
                return _ACCESSNUM;
            }
            set
            {
                _ACCESSNUM = value;
            }
        }

        /// <summary>
        /// The three hobby properties are independent. Setting HOBBY_2 with HOBBY_1 empty is
        /// allowed.
        /// </summary>
        [DataMember()]
        public string HOBBY_1
        {
            get
            {
                return _HOBBY_1;
            }
            set
            {
                _HOBBY_1 = value;
            }
        }
        [DataMember()]
        public string HOBBY_2
        {
            get
            {
                return _HOBBY_2;
            }
            set
            {
                _HOBBY_2 = value;
            }
        }
        [DataMember()]
        public string HOBBY_3
        {
            get
            {
                return _HOBBY_3;
            }
            set
            {
                _HOBBY_3 = value;
            }
        }
        /// <summary>
        /// Reads _IR21, which starts null, whereas IsIr21 starts as "". Callers reading either
        /// should handle both null and empty.
        /// </summary>
        [DataMember()]
        public string IR21
        {
            get
            {
                return _IR21;
            }
            set
            {
                _IR21 = value;
            }
        }
        /// <summary>
        /// Returns null on a fresh object, while No_sdf returns "" from its own field.
        /// </summary>
        [DataMember()]
        public string NO_SDF
        {
            get
            {
                return _NO_SDF;
            }
            set
            {
                _NO_SDF = value;
            }
        }
        /// <summary>
        /// Ordinal order places S_CHAR1 to S_CHAR5 after all CHARn members, because 'S' (0x53)
        /// sorts after 'C' (0x43).
        /// </summary>
        [DataMember()]
        public string S_CHAR1
        {
            get
            {
                return _S_CHAR1;
            }
            set
            {
                _S_CHAR1 = value;
            }
        }
        [DataMember()]
        public string S_CHAR2
        {
            get
            {
                return _S_CHAR2;
            }
            set
            {
                _S_CHAR2 = value;
            }
        }
        [DataMember()]
        public string S_CHAR3
        {
            get
            {
                return _S_CHAR3;
            }
            set
            {
                _S_CHAR3 = value;
            }
        }
        [DataMember()]
        public string S_CHAR4
        {
            get
            {
                return _S_CHAR4;
            }
            set
            {
                _S_CHAR4 = value;
            }
        }
        [DataMember()]
        public string S_CHAR5
        {
            get
            {
                return _S_CHAR5;
            }
            set
            {
                _S_CHAR5 = value;
            }
        }
        /// <summary>
        /// CHAR11 sorts between CHAR10 and CHAR12 on the wire, not after CHAR10's whole block,
        /// despite sitting in a separate block here.
        /// </summary>
        [DataMember()]
        public string CHAR11
        {
            get
            {
                return _CHAR11;
            }
            set
            {
                _CHAR11 = value;
            }
        }
        [DataMember()]
        public string CHAR12
        {
            get
            {
                return _CHAR12;
            }
            set
            {
                _CHAR12 = value;
            }
        }
        [DataMember()]
        public string CHAR13
        {
            get
            {
                return _CHAR13;
            }
            set
            {
                _CHAR13 = value;
            }
        }
        [DataMember()]
        public string CHAR14
        {
            get
            {
                return _CHAR14;
            }
            set
            {
                _CHAR14 = value;
            }
        }
        [DataMember()]
        public string CHAR15
        {
            get
            {
                return _CHAR15;
            }
            set
            {
                _CHAR15 = value;
            }
        }
        [DataMember()]
        public string CHAR16
        {
            get
            {
                return _CHAR16;
            }
            set
            {
                _CHAR16 = value;
            }
        }
        [DataMember()]
        public string CHAR17
        {
            get
            {
                return _CHAR17;
            }
            set
            {
                _CHAR17 = value;
            }
        }
        [DataMember()]
        public string CHAR18
        {
            get
            {
                return _CHAR18;
            }
            set
            {
                _CHAR18 = value;
            }
        }
        [DataMember()]
        public string CHAR19
        {
            get
            {
                return _CHAR19;
            }
            set
            {
                _CHAR19 = value;
            }
        }
        /// <summary>
        /// CHAR20 sorts right after CHAR2 and before CHAR3 in the serialized order.
        /// </summary>
        [DataMember()]
        public string CHAR20
        {
            get
            {
                return _CHAR20;
            }
            set
            {
                _CHAR20 = value;
            }
        }
        /// <summary>
        /// Second-block date slots follow the same ordinal rule: DATE1, DATE10, DATE11 through
        /// DATE19, DATE2, DATE20, DATE3.
        /// </summary>
        [DataMember()]
        public DateTime DATE11
        {
            get
            {
                return _DATE11;
            }
            set
            {
                _DATE11 = value;
            }
        }
        [DataMember()]
        public DateTime DATE12
        {
            get
            {
                return _DATE12;
            }
            set
            {
                _DATE12 = value;
            }
        }
        [DataMember()]
        public DateTime DATE13
        {
            get
            {
                return _DATE13;
            }
            set
            {
                _DATE13 = value;
            }
        }
        [DataMember()]
        public DateTime DATE14
        {
            get
            {
                return _DATE14;
            }
            set
            {
                _DATE14 = value;
            }
        }
        [DataMember()]
        public DateTime DATE15
        {
            get
            {
                return _DATE15;
            }
            set
            {
                _DATE15 = value;
            }
        }
        [DataMember()]
        public DateTime DATE16
        {
            get
            {
                return _DATE16;
            }
            set
            {
                _DATE16 = value;
            }
        }
        [DataMember()]
        public DateTime DATE17
        {
            get
            {
                return _DATE17;
            }
            set
            {
                _DATE17 = value;
            }
        }
        [DataMember()]
        public DateTime DATE18
        {
            get
            {
                return _DATE18;
            }
            set
            {
                _DATE18 = value;
            }
        }
        [DataMember()]
        public DateTime DATE19
        {
            get
            {
                return _DATE19;
            }
            set
            {
                _DATE19 = value;
            }
        }
        [DataMember()]
        public DateTime DATE20
        {
            get
            {
                return _DATE20;
            }
            set
            {
                _DATE20 = value;
            }
        }
        /// <summary>
        /// Same string-typed storage as BOOLEAN1 to BOOLEAN10, with the same case-sensitive
        /// comparison.
        /// </summary>
        [DataMember()]
        public string BOOLEAN11
        {
            get
            {
                return _BOOLEAN11;
            }
            set
            {
                _BOOLEAN11 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN12
        {
            get
            {
                return _BOOLEAN12;
            }
            set
            {
                _BOOLEAN12 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN13
        {
            get
            {
                return _BOOLEAN13;
            }
            set
            {
                _BOOLEAN13 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN14
        {
            get
            {
                return _BOOLEAN14;
            }
            set
            {
                _BOOLEAN14 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN15
        {
            get
            {
                return _BOOLEAN15;
            }
            set
            {
                _BOOLEAN15 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN16
        {
            get
            {
                return _BOOLEAN16;
            }
            set
            {
                _BOOLEAN16 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN17
        {
            get
            {
                return _BOOLEAN17;
            }
            set
            {
                _BOOLEAN17 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN18
        {
            get
            {
                return _BOOLEAN18;
            }
            set
            {
                _BOOLEAN18 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN19
        {
            get
            {
                return _BOOLEAN19;
            }
            set
            {
                _BOOLEAN19 = value;
            }
        }
        [DataMember()]
        public string BOOLEAN20
        {
            get
            {
                return _BOOLEAN20;
            }
            set
            {
                _BOOLEAN20 = value;
            }
        }
        /// <summary>
        /// Same double storage as NUMERIC1 to NUMERIC10. Large magnitudes lose integer precision
        /// beyond 2^53 (9007199254740992).
        /// </summary>
        [DataMember()]
        public double NUMERIC11
        {
            get
            {
                return _NUMERIC11;
            }
            set
            {
                _NUMERIC11 = value;
            }
        }
        [DataMember()]
        public double NUMERIC12
        {
            get
            {
                return _NUMERIC12;
            }
            set
            {
                _NUMERIC12 = value;
            }
        }
        [DataMember()]
        public double NUMERIC13
        {
            get
            {
                return _NUMERIC13;
            }
            set
            {
                _NUMERIC13 = value;
            }
        }
        [DataMember()]
        public double NUMERIC14
        {
            get
            {
                return _NUMERIC14;
            }
            set
            {
                _NUMERIC14 = value;
            }
        }
        [DataMember()]
        public double NUMERIC15
        {
            get
            {
                return _NUMERIC15;
            }
            set
            {
                _NUMERIC15 = value;
            }
        }
        [DataMember()]
        public double NUMERIC16
        {
            get
            {
                return _NUMERIC16;
            }
            set
            {
                _NUMERIC16 = value;
            }
        }
        [DataMember()]
        public double NUMERIC17
        {
            get
            {
                return _NUMERIC17;
            }
            set
            {
                _NUMERIC17 = value;
            }
        }
        [DataMember()]
        public double NUMERIC18
        {
            get
            {
                return _NUMERIC18;
            }
            set
            {
                _NUMERIC18 = value;
            }
        }
        [DataMember()]
        public double NUMERIC19
        {
            get
            {
                return _NUMERIC19;
            }
            set
            {
                _NUMERIC19 = value;
            }
        }
        [DataMember()]
        public double NUMERIC20
        {
            get
            {
                return _NUMERIC20;
            }
            set
            {
                _NUMERIC20 = value;
            }
        }
        /// <summary>
        /// Backed by _LASTUPDATEDATE. Assigning LastUpdateDate does not change this value, and the
        /// reverse also holds.
        /// </summary>
        [DataMember()]
        public DateTime LASTUPDATEDATE
        {
            get
            {
                return _LASTUPDATEDATE;
            }
            set
            {
                _LASTUPDATEDATE = value;
            }
        }
        /// <summary>
        /// Code slots serialize in ordinal order too: CODE1, CODE10, CODE11 through CODE19, CODE2,
        /// CODE20, CODE3.
        /// </summary>
        [DataMember()]
        public string CODE1
        {
            get
            {
                return _CODE1;
            }
            set
            {
                _CODE1 = value;
            }
        }
        [DataMember()]
        public string CODE2
        {
            get
            {
                return _CODE2;
            }
            set
            {
                _CODE2 = value;
            }
        }
        [DataMember()]
        public string CODE3
        {
            get
            {
                return _CODE3;
            }
            set
            {
                _CODE3 = value;
            }
        }
        [DataMember()]
        public string CODE4
        {
            get
            {
                return _CODE4;
            }
            set
            {
                _CODE4 = value;
            }
        }
        [DataMember()]
        public string CODE5
        {
            get
            {
                return _CODE5;
            }
            set
            {
                _CODE5 = value;
            }
        }
        [DataMember()]
        public string CODE6
        {
            get
            {
                return _CODE6;
            }
            set
            {
                _CODE6 = value;
            }
        }
        [DataMember()]
        public string CODE7
        {
            get
            {
                return _CODE7;
            }
            set
            {
                _CODE7 = value;
            }
        }
        [DataMember()]
        public string CODE8
        {
            get
            {
                return _CODE8;
            }
            set
            {
                _CODE8 = value;
            }
        }
        [DataMember()]
        public string CODE9
        {
            get
            {
                return _CODE9;
            }
            set
            {
                _CODE9 = value;
            }
        }
        [DataMember()]
        public string CODE10
        {
            get
            {
                return _CODE10;
            }
            set
            {
                _CODE10 = value;
            }
        }
        [DataMember()]
        public string CODE11
        {
            get
            {
                return _CODE11;
            }
            set
            {
                _CODE11 = value;
            }
        }
        [DataMember()]
        public string CODE12
        {
            get
            {
                return _CODE12;
            }
            set
            {
                _CODE12 = value;
            }
        }
        [DataMember()]
        public string CODE13
        {
            get
            {
                return _CODE13;
            }
            set
            {
                _CODE13 = value;
            }
        }
        [DataMember()]
        public string CODE14
        {
            get
            {
                return _CODE14;
            }
            set
            {
                _CODE14 = value;
            }
        }
        [DataMember()]
        public string CODE15
        {
            get
            {
                return _CODE15;
            }
            set
            {
                _CODE15 = value;
            }
        }
        [DataMember()]
        public string CODE16
        {
            get
            {
                return _CODE16;
            }
            set
            {
                _CODE16 = value;
            }
        }
        [DataMember()]
        public string CODE17
        {
            get
            {
                return _CODE17;
            }
            set
            {
                _CODE17 = value;
            }
        }
        [DataMember()]
        public string CODE18
        {
            get
            {
                return _CODE18;
            }
            set
            {
                _CODE18 = value;
            }
        }
        [DataMember()]
        public string CODE19
        {
            get
            {
                return _CODE19;
            }
            set
            {
                _CODE19 = value;
            }
        }
        /// <summary>
        /// The last member, like all others, is a plain assignment, so deserialization through
        /// these setters has no side effects.
        /// </summary>
        [DataMember()]
        public string CODE20
        {
            get
            {
                return _CODE20;
            }
            set
            {
                _CODE20 = value;
            }
        }
    }
}
