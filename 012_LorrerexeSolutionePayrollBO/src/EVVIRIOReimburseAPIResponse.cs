/*
 * Models the reimbursement reply: an overall status plus one record per expense, each with its own
 * status, message and unique id, read through the data-contract names status, expense_data,
 * message and unique_id. ConvertToFormattedString on the reply renders each record's block in list
 * order and leaves out the overall status.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class EVVIRIOReimburseAPIResponse
    {
        public EVVIRIOReimburseAPIResponse()
        {

        }
        public EVVIRIOReimburseAPIResponse(string status, IList<EVVIRIOReimburseAPIExpenseResponse> expenseData)
        {
            Status = status;
            ExpenseData = expenseData;
        }
        [DataMember(Name = "status")]
        internal string Status { get; set; }

        [DataMember(Name = "expense_data")]
        internal IList<EVVIRIOReimburseAPIExpenseResponse> ExpenseData { get; set; }

        /// <summary>
        /// ExpenseData must be non-null, or the loop throws NullReferenceException. If the data has
        /// no expense_data, the serializer leaves ExpenseData null. An empty list gives an empty
        /// string.
        /// </summary>
        public string ConvertToFormattedString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (EVVIRIOReimburseAPIExpenseResponse expense in this.ExpenseData)
            {
                sb.AppendLine(expense.ConvertToFormattedString());
            }
            return sb.ToString();
        }
    }
    [DataContract]
    public class EVVIRIOReimburseAPIExpenseResponse
    {
        [DataMember(Name = "status")]
        internal string Status { get; set; }

        [DataMember(Name = "message")]
        internal string Message { get; set; }

        [DataMember(Name = "unique_id")]
        internal string UniqueId { get; set; }

        public EVVIRIOReimburseAPIExpenseResponse()
        {
        }
        public EVVIRIOReimburseAPIExpenseResponse(string status, string message, string uniqueId)
        {
            Status = status;
            Message = message;
            UniqueId = uniqueId;
        }

        /// <summary>
        /// Every line, including the last, ends with a comma and \r\n. With Status "ok", the text
        /// begins "Status :ok,\r\n".
        /// </summary>
        public string ConvertToFormattedString()
        {
            return "Status :" + this.Status + ",\r\n" +
                    "Message :" + this.Message + ",\r\n" +
                    "Unique ID:" + this.UniqueId + ",\r\n";
        }
    }
}
