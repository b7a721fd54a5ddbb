/*
 * Represents one submission: the company's tax reference, name and contact details come first,
 * followed by the list of employees it covers.
 */
using System.Collections.Generic;
namespace IEpayroll.Interface.IrasIr21.Models
{
    public interface IIr21Model
    {
        string CompanyTaxRefType { get; set; }
        string CompanyTaxRefNumber { get; set; }
        string CompanyName { get; set; }
        string ContactNumber { get; set; }
        string NameOfContactPerson { get; set; }
        string EmailAddress { get; set; }
        string DivisionBranchOfContactPerson { get; set; }
        List<IEmployeeModel> Employee { get; set; }
    }
}
