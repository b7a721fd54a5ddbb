/*
 * Holds one report definition as a serializable data contract: two integer identifiers, up to four
 * grouping and four sorting levels, descriptive and sharing fields, an owner User, a selection
 * string, period and cycle strings, and an error message. Every property is a plain getter and
 * setter over a private field with no validation, so values are stored exactly as callers assign
 * them. Strings start empty and the constructor creates the User, so a newly constructed instance
 * has no null members until a caller assigns one.
 */
using System;
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Only members marked DataMember take part in the contract; a new field without the attribute
    /// would not travel with the object.
    /// </summary>
    [DataContract]
    public class ReportMain
    {
        /// <summary>
        /// Kept apart from m_ID; both start at 0 and no code here links them, so each must be set
        /// on its own.
        /// </summary>
        private int m_ReportID=0;
        /// <summary>
        /// The group-by and sort-by levels are plain strings, empty when unused; nothing here
        /// checks that a later level is set only after an earlier one.
        /// </summary>
        private string m_FirstGroupBy = string.Empty;
        private string m_SecondGroupBy = string.Empty;
        private string m_ThirdGroupBy = string.Empty;
        private string m_ForthGroupBy = string.Empty;
        private string m_FirstSortBy = string.Empty;
        private string m_SecondSortBy = string.Empty;
        private string m_ThirdSortBy = string.Empty;
        private string m_ForthSortBy = string.Empty;
        /// <summary>
        /// Free text, empty by default and never read by this class itself.
        /// </summary>
        private string m_rdo = string.Empty;
        /// <summary>
        /// No Name is given, so the property name is the serialized member name; renaming a
        /// property changes the contract seen by the other side.
        /// </summary>
        [DataMember]
        public int ReportID
        {
            get
            {
                return m_ReportID;
            }
            set
            {
                m_ReportID = value;
            }
        }

        [DataMember]
        public string FirstGroupBy
        {
            get
            {
                return m_FirstGroupBy;
            }
            set
            {
                m_FirstGroupBy = value;
            }
        }
        [DataMember]
        public string SecondGroupBy
        {
            get
            {
                return m_SecondGroupBy;
            }
            set
            {
                m_SecondGroupBy = value;
            }
        }
        [DataMember]
        public string ThirdGroupBy
        {
            get
            {
                return m_ThirdGroupBy;
            }
            set
            {
                m_ThirdGroupBy = value;
            }
        }
        [DataMember]
        public string ForthGroupBy
        {
            get
            {
                return m_ForthGroupBy;
            }
            set
            {
                m_ForthGroupBy = value;
            }
        }
        [DataMember]
        public string FirstSortBy
        {
            get
            {
                return m_FirstSortBy;
            }
            set
            {
                m_FirstSortBy = value;
            }
        }
        [DataMember]
        public string SecondSortBy
        {
            get
            {
                return m_SecondSortBy;
            }
            set
            {
                m_SecondSortBy = value;
            }
        }
        [DataMember]
        public string ThirdSortBy
        {
            get
            {
                return m_ThirdSortBy;
            }
            set
            {
                m_ThirdSortBy = value;
            }
        }
        [DataMember]
        public string ForthSortBy
        {
            get
            {
                return m_ForthSortBy;
            }
            set
            {
                m_ForthSortBy = value;
            }
        }
        [DataMember]
        public string Rdo
        {
            get
            {
                return m_rdo;
            }
            set
            {
                m_rdo = value;
            }
        }

        private int m_ID;
        /// <summary>
        /// Filled by the constructor, so the getter returns an object on a new instance rather than
        /// null.
        /// </summary>
        private User m_User;
        private string m_Name=string.Empty;
        private string m_Description=string.Empty;
        private string m_Type=string.Empty;
        /// <summary>
        /// Defaults to false, so a report counts as not shared unless a caller sets it.
        /// </summary>
        private bool m_IsShared=false;
        private string m_Selection=string.Empty;
        /// <summary>
        /// Period bounds and cycle are strings with no parsing here; their format is whatever
        /// callers agree on, and empty means not set.
        /// </summary>
        private string m_FPERIODFROM = string.Empty;
        private string m_FPERIODTO = string.Empty;
        private string m_FCYCLE = string.Empty;
        /// <summary>
        /// Serialized like the other members, so an error text set on one side travels back with
        /// the object.
        /// </summary>
        private string _ErrMsg = string.Empty;
        /// <summary>
        /// A string rather than a bool; it starts as an empty string and is never interpreted by
        /// this class.
        /// </summary>
        private string m_IsAddNewRow = "";
        /// <summary>
        /// If the object is rebuilt by DataContractSerializer, which does not run constructors or
        /// field initializers, User and any string absent from the data stay null instead of the
        /// defaults set here.
        /// </summary>
        public ReportMain()
        {
            m_User = new User();
        }


        [DataMember]
        public int ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }
        [DataMember]
        public User User
        {
            get
            {
                return m_User;
            }
            // Accepts null and replaces the User made by the constructor, so readers cannot assume
            // a non-null value after assignment.
            set
            {
                m_User = value;
            }
        }
        [DataMember]
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
        [DataMember]
        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
            }
        }
        [DataMember]
        public string Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }
        [DataMember]
        public bool IsShared
        {
            get
            {
                return m_IsShared;
            }
            set
            {
                m_IsShared = value;
            }
        }

        [DataMember]
        public string Selection
        {
            get
            {
                return m_Selection;
            }
            set
            {
                m_Selection = value;
            }
        }

        [DataMember]
        public string FPERIODFROM
        {
            get
            {
                return m_FPERIODFROM;
            }
            set
            {
                m_FPERIODFROM = value;
            }
        }

        [DataMember]
        public string FPERIODTO
        {
            get
            {
                return m_FPERIODTO;
            }
            set
            {
                m_FPERIODTO = value;
            }
        }

        [DataMember]
        public string FCYCLE
        {
            get
            {
                return m_FCYCLE;
            }
            set
            {
                m_FCYCLE = value;
            }
        }

        [DataMember]
        public string ErrMsg
        {
            get
            {
                return _ErrMsg;
            }
            set
            {
                _ErrMsg = value;
            }
        }

        [DataMember]
        public string IsAddNewRow
        {
            get
            {
                return m_IsAddNewRow;
            }
            set
            {
                m_IsAddNewRow = value;
            }
        }
    }
}
