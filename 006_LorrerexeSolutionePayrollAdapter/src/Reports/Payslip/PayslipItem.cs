/*
 * Defines the record types a payslip report is filled from, including a bank-credit line and one
 * employee header per payslip. PayslipEmployee turns raw dates into display text. PAYSLIPDATE
 * clips the pay period to the hire and termination dates, and OTDate does the same for the
 * overtime window. ProcessMessage packs the free-text messages and that overtime line into six
 * slots, so it reads OTDate and should run only after the OT, hire and termination dates and
 * PAY_TYPE are set. MaskNRIC replaces NRIC with a starred form, either in place or through its
 * static overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    /// <summary>
    /// A flat record with account, bank id, amount and currency code and no logic of its own; AMT
    /// is decimal, unlike the double amounts on the employee header.
    /// </summary>
    public class PayslipBank : IPayslipItem
    {
        public string EMPCODE { get; set; }
        public string EMP_NAME { get; set; }
        public string BANK_AC_NO { get; set; }
        public string BANK_ID { get; set; }
        public decimal AMT { get; set; }
        public string CURR_CODE { get; set; }
    }

    public class PayslipEmployee : IPayslipItem
    {
        /// <summary>
        /// Every logo slot starts out pointing at the shared TransparentImage array, so a logo that
        /// is never assigned still yields bytes instead of null.
        /// </summary>
        public PayslipEmployee()
            : base()
        {
            LogoLeft = LogoMiddle = LogoRight = LogoBanner = TransparentImage;
        }
        public string EMPCODE { get; set; }
        public string EMP_NAME { get; set; }
        public string BRANCH_CODE { get; set; }
        public string COMPANY_ROC { get; set; }
        public string NRIC { get; set; }
        public string ADDR1 { get; set; }
        public string ADDR2 { get; set; }
        public string ADDR3 { get; set; }
        public string REMARKS { get; set; }
        public string MESSAGE1 { get; set; }
        public string MESSAGE2 { get; set; }
        public byte[] LogoLeft { get; set; }
        public byte[] LogoMiddle { get; set; }
        public byte[] LogoRight { get; set; }
        public byte[] LogoBanner { get; set; }
        public string PERIOD { get; set; }
        public double SDF { get; set; }
        public double FWL { get; set; }
        public double MSO { get; set; }
        public string REMARK1 { get; set; }
        public string REMARK2 { get; set; }
        public string INCOME_TAX_AC_NO { get; set; }
        public string EPF_AC_NO { get; set; }
        public string SOCSO_AC_NO { get; set; }

        DateTime start_date;
        public DateTime S_START_DATE
        {
            get { return start_date; }
            set
            {
                start_date = value;
            }
        }
        DateTime end_date;
        public DateTime S_END_DATE
        {
            get { return end_date; }
            set
            {
                end_date = value;
            }
        }
        /// <summary>
        /// Each end of the pay period is clipped separately. For a period running from the 1st to
        /// the 31st, a hire on the 15th and no termination gives "15-… to 31-…", and a termination
        /// on the 20th gives "15-… to 20-…".
        /// </summary>
        public virtual string PAYSLIPDATE
        {
            get
            {
                // Both bounds are inclusive, so a hire on the first or last day of the period
                // still replaces the start date.
                string sdate = (S_START_DATE <= HIRED_DATE && HIRED_DATE <= S_END_DATE) ? HIRED_DATE.ToString("dd-MM-yyyy") : S_START_DATE.ToString("dd-MM-yyyy");
                string to = " to ";
                // HasValue is checked before .Value is read. A null termination, or one outside
                // the period, leaves S_END_DATE as the end.
                string edate = TERMINATION_DATE.HasValue && (S_START_DATE <= TERMINATION_DATE.Value && TERMINATION_DATE.Value <= S_END_DATE) ? TERMINATION_DATE.Value.ToString("dd-MM-yyyy") : S_END_DATE.ToString("dd-MM-yyyy");
                return sdate + to + edate;
            }
        }
        public DateTime OT_START_DATE { get; set; }
        public DateTime OT_END_DATE { get; set; }

        public virtual string OTDate
        {
            get
            {
                string ot = "Overtime Period :";

                // A hire inside the overtime window starts the range there. A hire on either
                // boundary counts as inside.
                DateTime sdate = ((HIRED_DATE >= OT_START_DATE) && (HIRED_DATE <= OT_END_DATE)) ? HIRED_DATE : OT_START_DATE;
                // A termination inside the OT window ends there; any other date, or a null date,
                // gives OT_END_DATE.
                DateTime edate = 
                    ((TERMINATION_DATE >= OT_START_DATE) && (TERMINATION_DATE <= OT_END_DATE)) 
                    ? TERMINATION_DATE.Value 
                    : OT_END_DATE;
                return string.Format("{0} {1} to {2}", ot, sdate.ToString("dd-MM-yyyy"), edate.ToString("dd-MM-yyyy"));

            }
        }
        public DateTime HIRED_DATE { get; set; }
        public string E_PASS { get; set; }
        public DateTime? TERMINATION_DATE { get; set; }
        public bool IS_SEMI_MTH { get; set; }
        public string PAY_TYPE { get; set; }
        public string PAGE { get; set; }
        public string EMP_NO { get; set; }
        public string SECTION_CODE { get; set; }
        public string DIVISION_CODE { get; set; }
        public string OCCUPATION_CODE { get; set; }
        public string OCU_DESC { get; set; }
        public string COMPANYCODE { get; set; }
        public string COMPANY_NAME { get; set; }
        public string DEPARTMENT_CODE { get; set; }
        public string DEPT_DESC { get; set; }
        public string COST_CENTRE_CODE { get; set; }
        public string COST_CENTRE_DESC { get; set; }
        public string CATEGORY_CODE { get; set; }
        public string CATEGORY_DESC { get; set; }
        public double NEW_SALARY { get; set; }
        public string MESSAGE3 { get; set; }
        public string MESSAGE4 { get; set; }
        public string MESSAGE5 { get; set; }
        public string MESSAGE6 { get; set; }
        public int PHoliday { get; set; }
        public string CURR_CODE { get; set; }
        public string FUND_LEVY { get; set; }
        public string SORT_BY_1_DESC { get; set; }
        public string SORT_BY_2_DESC { get; set; }
        public string SECTION_DESC { get; set; }
        public string DIVISION_DESC { get; set; }
        public string GENDER { get; set; }

        /// <summary>
        /// The constructors here assign this one array by reference rather than by copy, so every
        /// instance's default logos share it.
        /// </summary>
        public static byte[] TransparentImage = new byte[] { 0x89, 0x50, 0x4e, 0x47, 0xd, 0xa, 0x1a, 0xa, 0x0, 0x0, 0x0, 0xd, 0x49, 0x48, 0x44, 0x52, 0x0, 0x0, 0x0, 0x2, 0x0, 0x0, 0x0, 0x2, 0x8, 0x4, 0x0, 0x0, 0x0, 0xd8, 0xbf, 0xc5, 0xaf, 0x0, 0x0, 0x0, 0xe, 0x49, 0x44, 0x41, 0x54, 0x78, 0xda, 0x63, 0x64, 0x0, 0x2, 0x46, 0x10, 0x1, 0x0, 0x0, 0x19, 0x0, 0x3, 0x9d, 0x18, 0xe4, 0x72, 0x0, 0x0, 0x0, 0x0, 0x49, 0x45, 0x4e, 0x44, 0xae, 0x42, 0x60, 0x82 };

        public virtual string PrintHiredDate
        {
            get
            {
                // Here "/" is the culture's date separator, not a literal character, so the output
                // can differ by culture. The dashes used by the other date strings in these files
                // are always literal.
                return HIRED_DATE.ToString("dd/MM/yyyy");
            }
        }

        public string FOOTER_MSG { get; set; }
        /// <summary>
        /// Compacts the non-empty MESSAGE1–MESSAGE5 to the top and adds the overtime line, then
        /// pads to six. For example, with MESSAGE1 empty, MESSAGE2 "A", HideOT false and PAY_TYPE
        /// "M", the result is MESSAGE1 "A", MESSAGE2 the overtime text and MESSAGE3–6 "". A repeat
        /// call treats the earlier overtime line as an ordinary message and appends another.
        /// </summary>
        public virtual void ProcessMessage(bool HideOT)
        {
            Queue<string> queue = new Queue<string>();
            if (!String.IsNullOrEmpty(MESSAGE1)) queue.Enqueue(MESSAGE1);
            if (!String.IsNullOrEmpty(MESSAGE2)) queue.Enqueue(MESSAGE2);
            if (!String.IsNullOrEmpty(MESSAGE3)) queue.Enqueue(MESSAGE3);
            if (!String.IsNullOrEmpty(MESSAGE4)) queue.Enqueue(MESSAGE4);
            if (!String.IsNullOrEmpty(MESSAGE5)) queue.Enqueue(MESSAGE5);
            // The overtime period is left out when the caller hides it or when PAY_TYPE is "SE".
            if (!HideOT && PAY_TYPE != "SE") queue.Enqueue(OTDate);

            // At most five messages plus one overtime line can be queued, so after padding there
            // are exactly six entries and none of the six dequeues can fail.
            while (queue.Count < 6)
            {
                queue.Enqueue("");
            }

            // MESSAGE6 is never read into the queue, so its previous value is always overwritten.
            MESSAGE1 = queue.Dequeue();
            MESSAGE2 = queue.Dequeue();
            MESSAGE3 = queue.Dequeue();
            MESSAGE4 = queue.Dequeue();
            MESSAGE5 = queue.Dequeue();
            MESSAGE6 = queue.Dequeue();
        }

        /// <summary>
        /// Overwrites NRIC with its masked form. A value too short to mask is left as it was.
        /// </summary>
        public void MaskNRIC(bool MaskNRICSkipAlphabet)
        {
            NRIC = MaskNRIC(NRIC, MaskNRICSkipAlphabet);
        }
        /// <summary>
        /// With MaskNRICSkipAlphabet set, values longer than 4 characters keep only their last
        /// four. Otherwise, values longer than 5 characters keep their first character and last
        /// four. For "ABCDEFGHI" the two modes give "*****FGHI" and "A****FGHI".
        /// </summary>
        public static string MaskNRIC(string NRIC, bool MaskNRICSkipAlphabet = false)
        {
            // Trimming happens before the length test, so surrounding spaces neither count toward
            // the length nor show up in the masked result.
            var temp = string.IsNullOrEmpty(NRIC) ? "" : NRIC.Trim();
            if (MaskNRICSkipAlphabet)
            {
                if (!string.IsNullOrEmpty(temp) && temp.Length > 4)
                {
                    var stars = string.Empty;
                    for (int i = 0; i < temp.Length - 4; i++) stars += "*";
                    return stars + temp.Substring(temp.Length - 4, 4);
                };
            }
            else
            {
                if (!string.IsNullOrEmpty(temp) && temp.Length > 5)
                {
                    var stars = string.Empty;
                    // This loop starts at 1, so it yields one star fewer than the length minus
                    // four; that leaves room for the first character kept in front.
                    for (int i = 1; i < temp.Length - 4; i++) stars += "*";
                    return temp.First().ToString() + stars + temp.Substring(temp.Length - 4, 4);
                }
            };
            // When no masking applies, the original argument comes back untrimmed, including null.
            return NRIC;
        }
    }
}
