/*
 * Carries five integer counts each for the SG and PR rows plus an education error message; unset
 * counts default to zero.
 */
namespace IEpayroll.Models
{
    public class LMSFormat1Part2
    {
        public int sg_col_val1 { get; set; }
        public int sg_col_val2 { get; set; }
        public int sg_col_val3 { get; set; }
        public int sg_col_val4 { get; set; }
        public int sg_col_val5 { get; set; }

        public int pr_col_val1 { get; set; }
        public int pr_col_val2 { get; set; }
        public int pr_col_val3 { get; set; }
        public int pr_col_val4 { get; set; }
        public int pr_col_val5 { get; set; }

        /// <summary>
        /// Stays null when no error was set.
        /// </summary>
        public string errorMsgEdu { get; set; }
    }
}
