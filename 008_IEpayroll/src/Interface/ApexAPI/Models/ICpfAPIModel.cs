/*
 * Declares the string fields of one CPF API submission, including the submitted file content and
 * its file name.
 */
namespace IEpayroll.Interface.ApexAPI.Models
{
    public interface ICpfAPIModel
    {
        string csn { get; set; }

        string submitterNric { get; set; }

        string submissionFileName { get; set; }

        string paymentMode { get; set; }

        string deductionDate { get; set; }

        string submissionFile { get; set; }
    }
}
