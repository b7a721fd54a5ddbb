/*
 * Company profile row returned by a profile function and also bound to forms. EMAIL carries
 * display and validation attributes, so model validation rejects a missing or malformed address.
 */
using System.ComponentModel.DataAnnotations;

namespace Enterprise.PayrollApp.Models.UDFResultModal
{
    public class fnGetCompanyProfile
    {
        public int ID { get; set; }
        public string CODE { get; set; }
        public string NAME { get; set; }
        public string REG_NO { get; set; }
        public byte[] LOGO { get; set; }
        public string LINE1 { get; set; }
        public string LINE2 { get; set; }
        public string LINE3 { get; set; }
        public string POSTAL { get; set; }
        /// <summary>
        /// COUNTRY is a string here, unlike the byte used in CompanyProfileModel.
        /// </summary>
        public string COUNTRY { get; set; }
        public string PHONE_NO { get; set; }
        public string FAX_NO { get; set; }
        public string NAME2 { get; set; }
        public string POSITION { get; set; }
        
        /// <summary>
        /// Required rejects a missing value and EmailAddress rejects a malformed one; each reports
        /// its own fixed message.
        /// </summary>
        [Display(Name = "Email address")]
        [Required(ErrorMessage = "The email address is required")]
        [EmailAddress(ErrorMessage = "Invalid Email Address")]
        public string EMAIL { get; set; }

        public string PHONE_NO2 { get; set; }
        public string FAX_NO2 { get; set; }
    }
}
