/*
 * Models the body of a reimbursement request: an API key plus a list of expense records,
 * serialized under the data-contract names api_key and expense. Each expense carries its fields as
 * plain strings, mapped to snake_case names such as employee_id and request_id.
 * ConvertToFormattedString on the request walks the expense list in order and calls the same
 * method on each expense, joining the blocks with line breaks. The key is not part of that text.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// With [DataContract], only members marked [DataMember] are serialized. The internal
    /// properties below are still written, because the data-contract serializer honours the
    /// attribute on non-public members.
    /// </summary>
    [DataContract]
    public class EVVIRIOReimburseAPIRequest
    {
        /// <summary>
        /// Leaves ApiKey and Expenses null. The data-contract serializer does not run this
        /// constructor when reading, so the properties are filled only from the incoming data.
        /// </summary>
        public EVVIRIOReimburseAPIRequest()
        {

        }
        /// <summary>
        /// Stores the list reference as given, so later changes to the caller's list show up here.
        /// </summary>
        public EVVIRIOReimburseAPIRequest(string apiKey, IList<EVVIRIOReimburseAPIExpense> expenses)
        {
            ApiKey = apiKey;
            Expenses = expenses;
        }
        [DataMember(Name = "api_key")]
        internal string ApiKey { get; set; }

        [DataMember(Name = "expense")]
        internal IList<EVVIRIOReimburseAPIExpense> Expenses { get; set; }


        /// <summary>
        /// Expenses must be non-null, or the foreach throws NullReferenceException. An empty list
        /// gives an empty string.
        /// </summary>
        public string ConvertToFormattedString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (EVVIRIOReimburseAPIExpense expense in this.Expenses)
            {
                // AppendLine adds Environment.NewLine after each block, whose own text already
                // ends in \r\n. On Windows, consecutive expenses are therefore separated by one
                // blank line.
                sb.AppendLine(expense.ConvertToFormattedString());
            }
            return sb.ToString();
        }
    }
    [DataContract]
    public class EVVIRIOReimburseAPIExpense
    {
        [DataMember(Name = "employee_id")]
        internal string EmpId { get; set; }

        [DataMember(Name = "request_id")]
        internal string RequestId { get; set; }

        [DataMember(Name = "is_approved")]
        internal string IsApproved { get; set; }

        [DataMember(Name = "rejected_expense_items")]
        internal string RejectedExpenseItems { get; set; }
        [DataMember(Name = "processing_comments")]
        internal string ProcessingComments { get; set; }
        [DataMember(Name = "payment_status")]
        internal string PaymentStatus { get; set; }
        [DataMember(Name = "transaction_id")]
        internal string TransactionId { get; set; }
        [DataMember(Name = "transaction_date")]
        internal string TransactionDate { get; set; }
        [DataMember(Name = "comments")]
        internal string Comments { get; set; }

        /// <summary>
        /// Takes every field as a string, including the approval flag and the date, so no format is
        /// checked here. What is passed in is what is serialized.
        /// </summary>
        public EVVIRIOReimburseAPIExpense(string empId, string requestId, string isApproved, string rejectedExpenseItems, string processingComments, string paymentStatus, string transactionId, string transactionDate, string comments)
        {
            this.EmpId = empId;
            this.RequestId = requestId;
            this.IsApproved = isApproved;
            this.RejectedExpenseItems = rejectedExpenseItems;
            this.ProcessingComments = processingComments;
            this.PaymentStatus = paymentStatus;
            this.TransactionId = transactionId;
            this.TransactionDate = transactionDate;
            this.Comments = comments;
        }

        public EVVIRIOReimburseAPIExpense()
        {
        }

        /// <summary>
        /// Builds one labelled line per field. For example, EmpId "E7" and RequestId "R1" start the
        /// text as "Employee Id :E7,\r\nRequest Id:R1,\r\n". The first five lines end with a comma
        /// and the last four do not. A null field prints as empty, because string concatenation
        /// treats null as empty.
        /// </summary>
        public string ConvertToFormattedString()
        {
            return "Employee Id :" + this.EmpId + ",\r\n" +
                    "Request Id:" + this.RequestId + ",\r\n" +
                    "Is Approved :" + this.IsApproved + ",\r\n" +
                    "Rejected Expense Items :" + this.RejectedExpenseItems + ",\r\n" +
                    "Processing Comments :" + this.ProcessingComments + ",\r\n" +
                    "Payment Status :" + this.PaymentStatus + "\r\n" +
                    "Transaction Id :" + this.TransactionId + "\r\n" +
                    "Transaction Date :" + this.TransactionDate + "\r\n" +
                    "Comments :" + this.Comments + "\r\n";
        }
    }
}
