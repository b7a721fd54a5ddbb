/*
 * Holds the filing company's tax reference type and number, name, contact person, phone, email and
 * division, plus the employee list; the list is null until a caller assigns one.
 */
#region Using Directives
using IEpayroll.Interface.IrasIr21.Models;
using System.Collections.Generic;
#endregion

namespace IEpayroll.Models.IrasIr21
{
    public class Ir21Model : IIr21Model
    {
        public string CompanyTaxRefType { get; set; }

        public string CompanyTaxRefNumber { get; set; }

        public string CompanyName { get; set; }

        public string ContactNumber { get; set; }

        public string NameOfContactPerson { get; set; }

        public string EmailAddress { get; set; }

        public string DivisionBranchOfContactPerson { get; set; }

        public List<IEmployeeModel> Employee { get; set; }       
    }
}
