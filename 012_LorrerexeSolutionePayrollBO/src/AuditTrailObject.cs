/*
 * Defines data-contract types that carry audit and approval records between layers. An
 * AuditHeaderApproval owns one AuditDetailApproval, which in turn owns a Period, and each parent
 * builds its child in its constructor so a freshly constructed object can be navigated without
 * null checks. AuditApproval is a flat record that refers to a detail only by the integer
 * AuditDetailId and holds four approver strings plus department and company code.
 * AuditForExportData wraps an AuditKnow with two integer identifiers. No setter validates its
 * input; each stores whatever it is given, including null.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Only the [DataMember] properties form the serialized contract, under their property names,
    /// so renaming a property changes the wire shape. DataContractSerializer skips constructors and
    /// field initializers when it deserializes, so members missing from the payload arrive as null
    /// or default rather than the values set here.
    /// </summary>
    [DataContract()]
    public class AuditHeaderApproval
    {
        /// <summary>
        /// The constructor creates this object, and the setter replaces the reference without
        /// copying it, so edits made through an old reference no longer reach this header.
        /// </summary>
        private AuditDetailApproval m_auditDetailApproval;
        private Int32 m_ID = 0;
        private string m_EmpNo = string.Empty;
        /// <summary>
        /// The value is kept as text, so comparisons must use the strings "0", "1" and "2"; nothing
        /// here rejects any other value.
        /// </summary>
        private string m_IsApproved = "0"; // Possible value => 0 : New , 1 = Approved, 2 = Rejected   
        private string m_Remarks = string.Empty;
        private string m_LastActionBy = string.Empty;
        private string m_UpdateBy = string.Empty;


        /// <summary>
        /// This is the only place the nested detail is created, so a header produced by
        /// deserialization has a null detail unless the payload supplies one.
        /// </summary>
        public AuditHeaderApproval()
        {
            m_auditDetailApproval = new AuditDetailApproval();
        }

        [DataMember()]
        public AuditDetailApproval AuditDetailApproval
        {
            get
            {
                return m_auditDetailApproval;
            }
            set
            {
                m_auditDetailApproval = value;
            }
        }

        [DataMember()]
        public Int32 ID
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

        [DataMember()]
        public string Remarks
        {
            get
            {
                return m_Remarks;
            }
            set
            {
                m_Remarks = value;
            }
        }

        [DataMember()]
        public string EmpNo
        {
            get
            {
                return m_EmpNo;
            }
            set
            {
                m_EmpNo = value;
            }
        }

        [DataMember()]
        public string IsApproved
        {
            get
            {
                return m_IsApproved;
            }
            set
            {
                m_IsApproved = value;
            }
        }

        [DataMember()]
        public string UpdateBy
        {
            get
            {
                return m_UpdateBy;
            }
            set
            {
                m_UpdateBy = value;
            }
        }

        [DataMember()]
        public string LastActionBy
        {
            get
            {
                return m_LastActionBy;
            }
            set
            {
                m_LastActionBy = value;
            }
        }

        
     
    }



    /// <summary>
    /// The header reaches its detail through an object reference, while the detail points back
    /// through the integer AuditHeaderID; nothing here keeps that integer in step with the header's
    /// ID.
    /// </summary>
    [DataContract()]
    public class AuditDetailApproval
    {


        private int m_AUDITSETTING_ID = 0;
        private Int32 m_ID = 0;
        /// <summary>
        /// There is no initializer, so STATUS holds the null character '\0' until it is set.
        /// </summary>
        private char m_STATUS;
        private string m_REMARKS = string.Empty;
        /// <summary>
        /// This starts empty, unlike the header's IsApproved, which starts at "0", so an unset
        /// detail and a new header do not report the same approval value.
        /// </summary>
        private string m_IsApproved = string.Empty;
        /// <summary>
        /// new DateTime() equals DateTime.MinValue, so an unset creation date can be detected by
        /// comparing against that value.
        /// </summary>
        private DateTime m_DATECREATED = new DateTime();
        private string m_xQuery = string.Empty;
        private string m_UQuery = string.Empty;
        /// <summary>
        /// The constructor fills this field so Period is non-null on a new instance; the setter can
        /// still store null.
        /// </summary>
        private Period period;
        private string m_NewValue = string.Empty;
        private string m_OldValue = string.Empty;
        /// <summary>
        /// Like DATECREATED, this holds DateTime.MinValue until a caller assigns a real time.
        /// </summary>
        private DateTime m_LastUpDateDate = new DateTime();
        private int m_AuditHeaderID = 0;
        private string m_ActionBy = string.Empty;
        public AuditDetailApproval()
        {
            period = new Period();
        }

        [DataMember()]
        public int AUDITSETTING_ID
        {
            get
            {
                return m_AUDITSETTING_ID;
            }
            set
            {
                m_AUDITSETTING_ID = value;
            }
        }

        [DataMember()]
        public Int32 ID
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

        [DataMember()]
        public char STATUS
        {
            get
            {
                return m_STATUS;
            }
            set
            {
                m_STATUS = value;
            }
        }

        [DataMember()]
        public string REMARKS
        {
            get
            {
                return m_REMARKS;
            }
            set
            {
                m_REMARKS = value;
            }
        }

        [DataMember()]
        public string IsApproved
        {
            get
            {
                return m_IsApproved;
            }
            set
            {
                m_IsApproved = value;
            }
        }


        [DataMember()]
        public DateTime DATECREATED
        {
            get
            {
                return m_DATECREATED;
            }
            set
            {
                m_DATECREATED = value;
            }
        }


        [DataMember()]
        public string XQuery
        {
            get
            {
                return m_xQuery;
            }
            set
            {
                m_xQuery = value;
            }
        }


        [DataMember()]
        public string UQuery
        {
            get
            {
                return m_UQuery;
            }
            set
            {
                m_UQuery = value;
            }
        }

        /// <summary>
        /// The property shares its name with its type. The constructor's new Period() still
        /// compiles because a type is expected after new.
        /// </summary>
        [DataMember()]
        public Period Period
        {
            get
            {
                return period;
            }
            set
            {
                period = value;
            }
        }

        [DataMember()]
        public string NewValue
        {
            get
            {
                return m_NewValue;
            }
            set
            {
                m_NewValue = value;
            }
        }

        [DataMember()]
        public string OldValue
        {
            get
            {
                return m_OldValue;
            }
            set
            {
                m_OldValue = value;
            }
        }


        [DataMember()]
        public DateTime LastUpdateDate
        {
            get
            {
                return m_LastUpDateDate;
            }
            set
            {
                m_LastUpDateDate = value;
            }
        }

        [DataMember()]
        public int AuditHeaderID
        {
            get
            {
                return m_AuditHeaderID;
            }
            set
            {
                m_AuditHeaderID = value;
            }
        }

        /// <summary>
        /// The serialized name is Action_By, which differs from the header's LastActionBy, so code
        /// that maps between the two must name each one explicitly.
        /// </summary>
        [DataMember()]
        public string Action_By
        {
            get
            {
                return m_ActionBy;
            }
            set
            {
                m_ActionBy = value;
            }
        }

    }



    /// <summary>
    /// This record refers to its detail by AuditDetailId rather than holding the object, so loading
    /// the detail is left to the caller. The four approver slots are fixed strings, and nothing
    /// here orders them or requires any to be filled.
    /// </summary>
    [DataContract()]
    public class AuditApproval
    {
       
        private Int32 m_ID = 0;
        private string m_Approver1 = string.Empty;
        private string m_Approver2 = string.Empty;
        private string m_Approver3 = string.Empty;
        private string m_Approver4 = string.Empty;
        /// <summary>
        /// This holds DateTime.MinValue until it is set.
        /// </summary>
        private DateTime m_UpdateDate = new DateTime();
        private int m_AuditDetailID = 0;
        private string m_Department = string.Empty;
        private string m_Company = string.Empty; 

       

        /// <summary>
        /// The constructor does nothing, so a new instance gets its defaults only from the field
        /// initializers: zero ids, empty strings and DateTime.MinValue.
        /// </summary>
        public AuditApproval()
        {
            
        }


         

        [DataMember()]
        public Int32 ID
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

        [DataMember()]
        public int AuditDetailId
        {
            get
            {
                return m_AuditDetailID;
            }
            set
            {
                m_AuditDetailID = value;
            }
        }

        [DataMember()]
        public string Approver1
        {
            get
            {
                return m_Approver1;
            }
            set
            {
                m_Approver1 = value;
            }
        }

        [DataMember()]
        public string Approver2
        {
            get
            {
                return m_Approver2;
            }
            set
            {
                m_Approver2 = value;
            }
        }

        [DataMember()]
        public string Approver3
        {
            get
            {
                return m_Approver3;
            }
            set
            {
                m_Approver3 = value;
            }
        }

        [DataMember()]
        public string Approver4
        {
            get
            {
                return m_Approver4;
            }
            set
            {
                m_Approver4 = value;
            }
        }

        
        [DataMember()]
        public DateTime UpdateDate
        {
            get
            {
                return m_UpdateDate;
            }
            set
            {
                m_UpdateDate = value;
            }
        }


        [DataMember()]
        public string Department
        {
            get
            {
                return m_Department;
            }
            set
            {
                m_Department = value;
            }
        }

        /// <summary>
        /// The property is named CompanyCode while its field is m_Company; the serialized name is
        /// CompanyCode.
        /// </summary>
        [DataMember()]
        public string CompanyCode
        {
            get
            {
                return m_Company;
            }
            set
            {
                m_Company = value;
            }
        }


      

        

       
      }
}

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// This type pairs one AuditKnow with TransId and Id, both of which start at 0 so an unassigned
    /// id can be told apart from a set one only if real ids are never 0.
    /// </summary>
    [DataContract()]
    public class AuditForExportData
    {

        private AuditKnow obj;
        private int _TransId = 0;
        private int _id = 0;
        public AuditForExportData()
        {
            // The wrapped object is created here so Audit is non-null on a new instance; a
            // deserialized instance skips this step.
            obj = new AuditKnow();
        }


        [DataMember()]
        public AuditKnow Audit
        {
            get
            {
                return obj;
            }
            set
            {
                obj = value;
            }
        }

       
        [DataMember()]
        public int TransId
        {
            get
            {
                return _TransId;
            }
            set
            {
                _TransId = value;
            }
        }

        [DataMember()]
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }


    }
}
