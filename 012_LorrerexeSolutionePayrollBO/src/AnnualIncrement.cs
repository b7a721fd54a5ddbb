/*
 * Carries one annual salary increment record as a plain data contract. Private fields back public
 * properties, each marked DataMember and each a bare get/set with no checks or side effects.
 * Nothing here computes a value, so COMPUTED_SALARY, NEW_SALARY and WAGE_INC_AMT hold whatever the
 * caller stores. None is derived from another or kept between SALARY_WAGE_MIN and SALARY_WAGE_MAX.
 */
using System;
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.BO 
{
	#region AnnualIncrement
	[DataContract()]
	public class AnnualIncrement
	{
		private Period m_Period;
		private int m_AUTOID = 0;
		private int m_CAREERID = 0;
		private decimal m_NEW_SALARY = 0;
		private decimal m_WAGE_INC_AMT = 0;
		private decimal m_COMPUTED_SALARY = 0;
		private decimal m_P_BONUS = 0;
		private string m_PERIOD = string.Empty;
		/// <summary>
		/// new DateTime() is DateTime.MinValue, so a date that was never set reads as that value
		/// rather than null, and callers can spot it only by comparing with DateTime.MinValue.
		/// </summary>
		private System.DateTime m_ANNU_INC_DATE =  new DateTime();
		private decimal m_OLD_SALARY = 0;
		private System.DateTime m_EFFECTIVE_DATE =  new DateTime();
		private System.DateTime m_PROGRESSION_DATE =  new DateTime();
		private decimal m_SALARY_WAGE_MAX = 0;
		private decimal m_SALARY_WAGE_MIN = 0;
		private string m_PB_RATING = string.Empty;
    private int _NOWPR = 0;

    public AnnualIncrement()
		{
			// Creating Period here keeps the property non-null after new. DataContractSerializer
			// builds objects without running constructors or field initializers, so after
			// deserialization Period, the strings and the dates hold only what the payload
			// supplied, with null or default for absent members.
			m_Period = new Period();
		}	

		[DataMember()]		
		public Period Period
		{
			get	{	return m_Period;}
			set	{	m_Period = value;}
		}

		[DataMember()]		
		public int AUTOID
		{
			get	{	return m_AUTOID;}
			set	{	m_AUTOID = value;}
		}

		[DataMember()]		
		public int CAREERID
		{
			get	{	return m_CAREERID;}
			set	{	m_CAREERID = value;}
		}

		[DataMember()]		
		public decimal NEW_SALARY
		{
			get	{	return m_NEW_SALARY;}
			set	{	m_NEW_SALARY = value;}
		}

    [DataMember()]
    public decimal WAGE_INC_AMT
    {
			get	{	return m_WAGE_INC_AMT;}
			set	{	m_WAGE_INC_AMT = value;}
		}

    [DataMember()]
		public decimal COMPUTED_SALARY
		{
			get	{	return m_COMPUTED_SALARY;}
			set	{	m_COMPUTED_SALARY = value;}
		}

		[DataMember()]		
		public decimal P_BONUS
		{
			get	{	return m_P_BONUS;}
			set	{	m_P_BONUS = value;}
		}

		[DataMember()]		
		public string PERIOD
		{
			get	{	return m_PERIOD;}
			set	{	m_PERIOD = value;}
		}

		[DataMember()]		
		public 	System.DateTime ANNU_INC_DATE
		{
			get	{	return m_ANNU_INC_DATE;}
			set	{	m_ANNU_INC_DATE = value;}
		}

		[DataMember()]		
		public decimal OLD_SALARY
		{
			get	{	return m_OLD_SALARY;}
			set	{	m_OLD_SALARY = value;}
		}

		[DataMember()]		
		public 	System.DateTime EFFECTIVE_DATE
		{
			get	{	return m_EFFECTIVE_DATE;}
			set	{	m_EFFECTIVE_DATE = value;}
		}

		[DataMember()]		
		public 	System.DateTime PROGRESSION_DATE
		{
			get	{	return m_PROGRESSION_DATE;}
			set	{	m_PROGRESSION_DATE = value;}
		}

		[DataMember()]		
		public decimal SALARY_WAGE_MAX
		{
			get	{	return m_SALARY_WAGE_MAX;}
			set	{	m_SALARY_WAGE_MAX = value;}
		}

		[DataMember()]		
		public decimal SALARY_WAGE_MIN
		{
			get	{	return m_SALARY_WAGE_MIN;}
			set	{	m_SALARY_WAGE_MIN = value;}
		}

		[DataMember()]		
		public string PB_RATING
		{
			get	{	return m_PB_RATING;}
			set	{	m_PB_RATING = value;}
		}

    [DataMember()]
    public int NOWPR
    {
      get { return _NOWPR; }
      set { _NOWPR = value; }
    }

  }
	#endregion
}
