/*
 * Provident fund rate row matched by the age band FROM_AGE to TO_AGE and the wage band WAGES_FROM
 * to WAGES_TO. The EE_ and ER_ groups mirror each other, each with OW and AW ratios, a maximum, a
 * fixed amount, a percent and a deduction.
 */
namespace Enterprise.PayrollApp.Models.UDFResultModal
{
	public  class fnGetProvidentFundSGP_RESULT
	{
		public string CODE { get; set; }
		public string DESCRIPTION { get; set; }
		public string TYPE { get; set; }
		public int FROM_AGE { get; set; }
		public int TO_AGE { get; set; }
		public decimal WAGES_FROM { get; set; }
		public decimal WAGES_TO { get; set; }
		public decimal EE_OW_RATIO { get; set; }
		public decimal EE_AW_RATIO { get; set; }
		public decimal EE_MAX { get; set; }
		public decimal EE_FIXED_AMT { get; set; }
		public decimal EE_PERCENT { get; set; }
		public decimal EE_DEDUCTION { get; set; }
		public decimal ER_OW_RATIO { get; set; }
		public decimal ER_AW_RATIO { get; set; }
		public decimal ER_MAX { get; set; }
		public decimal ER_FIXED_AMT { get; set; }
		public decimal ER_PERCENT { get; set; }
		public decimal ER_DEDUCTION { get; set; }


	}
}
