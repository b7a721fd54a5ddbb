/*
 * Row shape for bank-export listings. BankExportModal.AllList maps its source DataTable rows onto
 * these objects, sorts them and turns them back into the "dtAll" table the template reads. When
 * the source is empty, one blank instance becomes the only row.
 */
namespace Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports
{
    public class BankExportAllList
    {
        /// <summary>
        /// Strings start empty so the blank placeholder row fills the template with empty text
        /// rather than nulls; ACTUALNETTWAGE stays at 0.
        /// </summary>
        public BankExportAllList()
        {
            USERID = string.Empty;
            REC = string.Empty;
            EMPCODE = string.Empty;
            EMP_NAME = string.Empty;
            EMP_ALIAS = string.Empty;
            BANK_AC_NO = string.Empty;
            BANK_ID = string.Empty;
            BANK_BRANCH = string.Empty;
            NEW_IC = string.Empty;
            FUND_LEVY = string.Empty; 
        }

        public string USERID { get; set; }
        public string REC { get; set; }
        public string EMPCODE { get; set; }
        public string EMP_NAME { get; set; }
        public string EMP_ALIAS { get; set; }
        public double ACTUALNETTWAGE { get; set; }
        public string BANK_AC_NO { get; set; }
        public string BANK_ID { get; set; }
        public string BANK_BRANCH { get; set; }
        public string NEW_IC { get; set; }
        public string FUND_LEVY { get; set; }
    }
}
