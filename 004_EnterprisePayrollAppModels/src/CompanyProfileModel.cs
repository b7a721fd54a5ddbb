/*
 * Holds a company's profile for editing or display. The constructor sets every string property to
 * empty, so callers can bind or concatenate them without null checks, while COUNTRY keeps its
 * default of zero.
 */
namespace Enterprise.PayrollApp.Models
{
    public class CompanyProfileModel
    {
        public CompanyProfileModel()
        {
            CODE = string.Empty;
            NAME = string.Empty;
            REG_NO = string.Empty;
            // LOGO starts null rather than as an empty array, so any code that reads it must
            // handle the case where there is no image.
            LOGO = null;
            LINE1 = string.Empty;
            LINE2 = string.Empty;
            LINE3 = string.Empty;
            POSITION = string.Empty;
            EMAIL = string.Empty;
        }      

        public string CODE { get; set; }
        public string NAME { get; set; }
        public string REG_NO { get; set; }
        public byte COUNTRY { get; set; }
        public byte[] LOGO { get; set; }
        public string LINE1 { get; set; }
        public string LINE2 { get; set; }
        public string LINE3 { get; set; }
        public string POSITION { get; set; }
        public string EMAIL { get; set; }
    }
}
