/*
 * Holds the parameters of an IRAS API 2.0 submission request and maps each one to a fixed key name
 * for data-contract serialization. Callers outside this assembly can set the values only through
 * the ten-argument constructor, because every property is internal. The parameterless constructor
 * leaves all values at their defaults.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.Iras.Requests
{
    /// <summary>
    /// These class is to map request with Iras API 2.0 submission
    /// </summary>
    [DataContract]
    public class IrasApi20Request
    {
        /// <summary>
        /// Will use to initialize constructor
        /// </summary>
        public IrasApi20Request()
        {
        }
        /// <summary>
        /// Paramaterized constructor for Iras API 2.0
        /// </summary>
        public IrasApi20Request(bool validateOnly,
                                bool bypassWarning,
                                string submissionType,
                                int incomeYear,
                                string employerTaxRefNumber,
                                string revision,
                                string iR8AType,
                                string userId,
                                bool initializeData,
                                string token)
        {
            // Copies each argument to its property. The "this." prefix is needed for iR8AType and
            // initializeData because those property names are identical to the parameter names.
            ValidateOnly = validateOnly;
            BypassWarning = bypassWarning;
            SubmissionType = submissionType;
            IncomeYear = incomeYear;
            EmployerTaxRefNumber = employerTaxRefNumber;
            Revision = revision;
            this.iR8AType = iR8AType;
            UserId = userId;
            this.initializeData = initializeData;
            Token = token;
        }

        /// <summary>
        /// DataMember applies to these internal properties too, so a serializer that honors
        /// data-contract attributes writes them under the given names.
        /// </summary>
        [DataMember(Name = "validateOnly")]
        internal bool ValidateOnly { get; set; }
        [DataMember(Name = "bypassWarning")]
        internal bool BypassWarning { get; set; }
        [DataMember(Name = "submissionType")]
        internal string SubmissionType { get; set; }
        [DataMember(Name = "incomeYear")]
        internal int IncomeYear { get; set; }
        [DataMember(Name = "employerTaxRefNumber")]
        internal string EmployerTaxRefNumber { get; set; }
        [DataMember(Name = "revision")]
        internal string Revision { get; set; }
        [DataMember(Name = "iR8AType")]
        internal string iR8AType { get; set; }
        /// <summary>
        /// The key names are not all camel case: the user ID is sent as "uID", and the last two
        /// values as "InitializeData" and "Token".
        /// </summary>
        [DataMember(Name = "uID")]
        internal string UserId { get; set; }
        [DataMember(Name = "InitializeData")]
        internal bool initializeData { get; set; }
        [DataMember(Name = "Token")]
        internal string Token { get; set; }

    }
}
