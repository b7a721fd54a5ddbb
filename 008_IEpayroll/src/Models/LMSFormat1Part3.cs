/*
 * Stores full-time and part-time vacancy figures for rows a to d, along with two error message
 * strings.
 */
namespace IEpayroll.Models
{
    public class LMSFormat1Part3
    {
        #region PART 2 - STATISTICS ON VACANCIES

        public double a_fullTime { get; set; }

        public double a_partTime { get; set; }

        /// <summary>
        /// Nullable, so unset b and d values stay null, unlike a and c, which default to zero.
        /// </summary>
        public double? b_fullTime { get; set; }

        public double? b_partTime { get; set; }

        public int c_fullTime { get; set; }

        public int c_partTime { get; set; }

        public double? d_fullTime { get; set; }

        public double? d_partTime { get; set; }

        #endregion

        public string errorMsgNoTen { get; set; }
        public string errorMsgNoTenMapping { get; set; }
    }
}
