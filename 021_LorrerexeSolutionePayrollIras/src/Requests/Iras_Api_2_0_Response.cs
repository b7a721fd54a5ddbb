/*
 * Describes the result of an IRAS API 2.0 submission as a data contract: one record per submission
 * with its employer, year, batch, status and message, plus a list of employee entries. Every
 * property is set through a constructor that takes all values, and each is tied to an
 * all-lowercase key for data-contract serialization. EmployeeData pairs an employee number with an
 * ID and is serialized under "empno" and "id".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.Iras.Requests
{
    /// <summary>
    /// These class is to map response from Iras API 2.0 submission.
    /// </summary>
    [DataContract]
    public class IrasApi20Response
    {
        /// <summary>
        /// Constructor for Iras API 2.0 response
        /// </summary>
        public IrasApi20Response(
                             int recordId,
                             string employerTaxRefNumber,
                             string year,
                             string batch,
                             string submissionType,
                             string documentId,
                             string documentData,
                             string subStatus,
                             string irasStatusCode,
                             string irasMessage,
                             string userId,
                             DateTime? subDate,
                             int? total,
                             int? logId,
                             int? revision,
                             string isDirty,
                             List<EmployeeData> empDatas)
        {
            // Copies the seventeen arguments into the matching properties. empDatas is stored as
            // the same list reference, not a copy.
            RecordId = recordId;
            EmployerTaxRefNumber = employerTaxRefNumber;
            Year = year;
            Batch = batch;
            SubmissionType = submissionType;
            DocumentId = documentId;
            DocumentData = documentData;
            SubStatus = subStatus;
            IrasStatusCode = irasStatusCode;
            IrasMessage = irasMessage;
            UserId = userId;
            SubDate = subDate;
            Total = total;
            LogId = logId;
            Revision = revision;
            IsDirty = isDirty;
            EmpDatas = empDatas;
        }
        [DataMember(Name = "recordid")]
        public int RecordId { get; set; }
        [DataMember(Name = "employertaxrefnumber")]
        public string EmployerTaxRefNumber { get; set; }
        [DataMember(Name = "year")]
        public string Year { get; set; }
        [DataMember(Name = "batch")]
        public string Batch { get; set; }
        [DataMember(Name = "submissiontype")]
        public string SubmissionType { get; set; }
        [DataMember(Name = "documentid")]
        public string DocumentId { get; set; }
        [DataMember(Name = "documentdata")]
        public string DocumentData { get; set; }
        [DataMember(Name = "substatus")]
        public string SubStatus { get; set; }
        [DataMember(Name = "irasstatuscode")]
        public string IrasStatusCode { get; set; }
        [DataMember(Name = "irasmessage")]
        public string IrasMessage { get; set; }
        [DataMember(Name = "userid")]
        public string UserId { get; set; }
        /// <summary>
        /// SubDate, Total, LogId and Revision are nullable so a response can leave them null.
        /// Revision is a number here, while the request sends it as a string.
        /// </summary>
        [DataMember(Name = "subdate")]
        public DateTime? SubDate { get; set; }
        [DataMember(Name = "total")]
        public int? Total { get; set; }
        [DataMember(Name = "logid")]
        public int? LogId { get; set; }
        [DataMember(Name = "revision")]
        public int? Revision { get; set; }
        /// <summary>
        /// IsDirty is a string, not a bool, so its value is carried through as text.
        /// </summary>
        [DataMember(Name = "isdirty")]
        public string IsDirty { get; set; }
        /// <summary>
        /// Holds one EmployeeData per employee entry in the response. It is null when the
        /// constructor receives null.
        /// </summary>
        [DataMember(Name = "empdatas")]
        public List<EmployeeData> EmpDatas { get; set; }
    }
    /// <summary>
    /// EmployeeData has no parameterless constructor. Its two properties are set through the
    /// constructor and can be changed later through their public setters.
    /// </summary>
    [DataContract]
    public class EmployeeData
    {
        /// <summary>
        /// Constructor for Employee Data
        /// </summary>
        public EmployeeData(string employeeNo, string id)
        {
            EmployeeNo = employeeNo;
            Id = id;
        }
        [DataMember(Name = "empno")]
        public string EmployeeNo { get; set; }
        [DataMember(Name = "id")]
        public string Id { get; set; }
    }
}
