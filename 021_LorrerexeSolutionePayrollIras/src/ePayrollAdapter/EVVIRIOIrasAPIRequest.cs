using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Outgoing IRAS form message of the EVVIRIO document API: one employee's form (IR8A,
    /// Appendix 8A, ...) as a Base64 file under a category and sub-category. WebAPIAdapter keeps it
    /// as JSON in WEB_API_STATUS.ARGUMENT, from where the status list reads it back.
    /// </summary>
    [DataContract]
    public class EVVIRIOIrasAPIRequest
    {
        /// <summary>
        /// This constructor exists for serializers.
        /// </summary>
        public EVVIRIOIrasAPIRequest()
        {

        }
        public EVVIRIOIrasAPIRequest(string apiKey, string employeeId, string category, string subCategory, string fileContent, string fileName, string fileType)
        {
            ApiKey = apiKey;
            EmployeeId = employeeId;
            Category = category;
            SubCategory = subCategory;
            FileContent = fileContent;
            FileName = fileName;
            FileType = fileType;
        }
        [DataMember(Name = "api_key")]
        internal string ApiKey { get; set; }

        [DataMember(Name = "employee_id")]
        internal string EmployeeId { get; set; }

        [DataMember(Name = "category")]
        internal string Category { get; set; }

        [DataMember(Name = "sub_category")]
        internal string SubCategory { get; set; }

        [DataMember(Name = "file_content")]
        internal string FileContent { get; set; }

        [DataMember(Name = "file_name")]
        internal string FileName { get; set; }

        [DataMember(Name = "file_type")]
        internal string FileType { get; set; }

        /// <summary>
        /// Whether the document is a form of the category: its name ("YA2023_Appendix 8A") ends with
        /// "_" and the category; an empty category takes every document.
        /// </summary>
        public bool CheckIsCurrentCategory(string category)
        {
            return string.IsNullOrEmpty(category) || (FileName ?? string.Empty).EndsWith("_" + category);
        }

        /// <summary>
        /// The message without the file content, one field a line.
        /// </summary>
        public string ConvertToFormattedString()
        {
            return "Employee Id :" + this.EmployeeId + ",\r\n" +
                    "Category :" + this.Category + ",\r\n" +
                    "Sub Category :" + this.SubCategory + ",\r\n" +
                    "File Name :" + this.FileName + "." + this.FileType + "\r\n";
        }
    }

    /// <summary>
    /// Reply of the EVVIRIO document API to one uploaded document, read from the keys "status",
    /// "message" and "unique_id".
    /// </summary>
    [DataContract]
    public class EVVIRIOPayslipAPIResponse
    {
        [DataMember(Name = "status")]
        public string Status { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }

        [DataMember(Name = "unique_id")]
        public string UniqueId { get; set; }
    }
}
