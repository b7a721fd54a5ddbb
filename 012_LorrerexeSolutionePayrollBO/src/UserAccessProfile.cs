using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class UserAccessProfile
    {
        [DataMember]
        public char ACCESS_QUERY { get; set; }

        [DataMember]
        public string ACCESS_QUERY_TEXT { get; set; } = string.Empty;

        [DataMember]
        public string CountryCodeMobile { get; set; } = string.Empty;

        [DataMember]
        public string CustomizeCompany { get; set; } = string.Empty;

        [DataMember]
        public string DeparmentMapping { get; set; } = string.Empty;

        [DataMember]
        public char DISABLE_UPDATE_SALARY { get; set; }

        [DataMember]
        public string EditBlackList { get; set; } = string.Empty;

        [DataMember]
        public string EditEffectedPayment { get; set; } = string.Empty;

        [DataMember]
        public string Email { get; set; } = string.Empty;

        [DataMember]
        public string EMP_NO { get; set; } = string.Empty;

        [DataMember]
        public bool Is2FA { get; set; }

        [DataMember]
        public char IS_AUTOPROMT_RPT { get; set; }

        [DataMember]
        public char IS_CLAIM_ADMIN { get; set; }

        [DataMember]
        public char IS_LEAVE_ADMIN { get; set; }

        [DataMember]
        public char IS_RESTRICT_USRE { get; set; }

        [DataMember]
        public DateTime IS_SHOW_AGAIN { get; set; }

        [DataMember]
        public string IsAllowApiSubmission { get; set; } = string.Empty;

        [DataMember]
        public string IsEmsApprovalAdmin { get; set; } = string.Empty;

        [DataMember]
        public string IsEnableDataEntryCareer { get; set; } = string.Empty;

        [DataMember]
        public string IsEnabledDataEntryInModifyWithHideWage { get; set; } = string.Empty;

        [DataMember]
        public string IsEnableIRASXML { get; set; } = string.Empty;

        [DataMember]
        public string IsEnablePayslipXML { get; set; } = string.Empty;

        [DataMember]
        public string IsEnableSFTPTransfer { get; set; } = string.Empty;

        [DataMember]
        public string IsLockHideWageQuery { get; set; } = string.Empty;

        [DataMember]
        public bool IsMaskedByUserId { get; set; }

        [DataMember]
        public List<UserDepartment> ListUserDepartment { get; set; } = new List<UserDepartment>();

        [DataMember]
        public bool LOCK_BASIC { get; set; }

        [DataMember]
        public string MobileNumber { get; set; } = string.Empty;

        [DataMember]
        public string MODULE_ADMIN { get; set; } = string.Empty;

        [DataMember]
        public string PROFILE_ID { get; set; } = string.Empty;

        [DataMember]
        public int REPORT_WAGEID { get; set; }

        [DataMember]
        public int REPORTID { get; set; }

        [DataMember]
        public char SHOW_AUTOPROMT_BY { get; set; }

        [DataMember]
        public string USERID { get; set; } = string.Empty;

        [DataMember]
        public string UserIdMapCode { get; set; } = string.Empty;

        [DataMember]
        public char WAGE_QUERY { get; set; }

        [DataMember]
        public string WAGE_QUERY_TEXT { get; set; } = string.Empty;
    }
}
