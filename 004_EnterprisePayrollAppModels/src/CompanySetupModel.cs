/*
 * Holds company setup values prefilled with demo defaults; the country is stored as an integer id
 * and turned back into a Country enumeration each time it is read.
 */
using Enterprise.PayrollApp.Models.Enum;

namespace Enterprise.PayrollApp.Models
{
    public class CompanySetupModel
    {
        //Company Profile
        public string CompanyCode { get; set; } = "DEMO";
        public string CompanyName { get; set; } = "Northwind Trading";
        public string RegNo { get; set; } = "T00XX0000A";
        public string Cpf { get; set; } = "000000000XPTE01";
        public string CpfVol { get; set; } = "00000000XXXX02";
        public string IncomeTax { get; set; } = "T00XX0000A";
        public string Mso { get; set; } = "000000000XPTE03";
        public int iCountry { get; set; } = Country.Singapore.Id;        
        /// <summary>
        /// Looked up through Enumeration.FromValue on every access, so iCountry must hold a defined
        /// Country id for the lookup to find a value.
        /// </summary>
        public Country Country => Enumeration.FromValue<Country>(iCountry);
    }
}
