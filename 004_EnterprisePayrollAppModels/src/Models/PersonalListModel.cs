/*
 * Row for an employee personal list that mixes plain contact strings with Salutation, Resident and
 * Country enumeration values from the Enum namespace; the citizenship property uses the Country
 * type.
 */
using Enterprise.PayrollApp.Models.Enum;

namespace Enterprise.PayrollApp.Models.Models
{
    public class PersonalListModel
    {
        public string NAME { get; set; }
        public string ALIAS { get; set; }     
        public Salutation SALUTATION { get; set; }
        public string PERSONAL_EMAIL { get; set; }
        public string COMPANY_EMAIL { get; set; }
        public string OFFICE_NO { get; set; }
        public string OFFICE_NO_EXT { get; set; }
        public string MOBILE_NO { get; set; }
        public Resident RESIDENT { get; set; } 
        public Country CITIZENSHIP { get; set; }
    }
}
