/*
 * Looks up a CPF payroll figure by parameter code and pay period. The period is a yyyyMM string,
 * such as "200507", that is parsed as an integer and checked against ranges from the latest period
 * downwards. The first range that matches sets the result. For "OWAW" in late 2011, the value also
 * depends on the employee's termination date and the last payment date.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.WebUtil;

namespace Lorrerex.PayrollCore.Core
{
	public partial class PAYROLL_MAIN
	{
		protected double GetCPFParameter(string CPFPERIOD, string CPARAM)
		{
			// Stays 0 when no branch matches, including for an unknown parameter code.
			double rates = 0;

			//CPF Ordinary Wage Ceiling
			if (CPARAM == "OWLIMITGOV")
			{
				// Int32.Parse throws on a non-numeric period. For example, "200507" is neither at
				// least 201109 nor at most 200312, so it falls to the year "2005" test.
				if (Int32.Parse(CPFPERIOD) >= Int32.Parse("201109"))
					rates = 5500;
				else if (Int32.Parse(CPFPERIOD) <= Int32.Parse("200312"))
					rates = 7000;
				else if (CPFPERIOD.Substring(0, 4) == "2004")
					rates = 6000;
				else if (CPFPERIOD.Substring(0, 4) == "2005")
					rates = 5500;
				else if (Convert.ToInt32(CPFPERIOD) >= Convert.ToInt32("201601"))
					rates = 6000;
				else if (Int32.Parse(CPFPERIOD.Substring(0, 4)) >= Int32.Parse("2006"))
					rates = 5000;
			}
			//CPF Ordinary Wage Ceiling
			else if (CPARAM == "OWLIMIT")
			{
				if (Int32.Parse(CPFPERIOD) >= Int32.Parse("201109"))
					rates = 5000;
				else if (Int32.Parse(CPFPERIOD) <= Int32.Parse("200312"))
					rates = 6000;
				else if (CPFPERIOD.Substring(0, 4) == "2004")
					rates = 5500;
				else if (CPFPERIOD.Substring(0, 4) == "2005")
					rates = 5000;
				else if (Convert.ToInt32(CPFPERIOD) >= Convert.ToInt32("201601"))
					rates = 6000;
				else if (Int32.Parse(CPFPERIOD.Substring(0, 4)) >= Int32.Parse("2006"))
					rates = 4500;
			}
			else if (CPARAM == "OWAW")
			{
				// For September to December 2011 only, the value depends on employee dates and not
				// just on the period.
				if (Int32.Parse(CPFPERIOD) >= Int32.Parse("201109") && Int32.Parse(CPFPERIOD) <= Int32.Parse("201112"))
				{
					// The month is padded so that March 2011 gives "201103", which compares
					// correctly as a number against 201109.
					string last_payment_period = Com.LAST_PAYMENT_DATE.Year.ToString() + Com.LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0');
					int lastPaymentPeriod;
					try
					{
						lastPaymentPeriod = Convert.ToInt32(last_payment_period); 
					}
					catch (Exception ex)
					{
						throw new Exception("LAST_PAYMENT_PERIOD variable data error. Payrollmain.cs(ln:9968). " + ex.Message);
					}

					// 1 January 1900 stands for "no termination date".
					if (TERMINATION_DATE == DateTime.Parse("01/01/1900")) // still in force -- current salary in last month
					{
						rates = 79333; // since still in existance
					}
					else
					{
						// Gives 76500 only if a last payment date is set and it fell before
						// September 2011.
						if (Com.LAST_PAYMENT_DATE != DateTime.Parse("01/01/1900") && Convert.ToInt32(lastPaymentPeriod) < Convert.ToInt32("201109"))
						{
							rates = 76500;
						}
						else
						{
							rates = 79333;
						}
					}
				}
				else if (Int32.Parse(CPFPERIOD) >= Int32.Parse("201201"))
					rates = 85000;
				else if (Int32.Parse(CPFPERIOD) <= Int32.Parse("200312"))
					rates = 100000;
				else if (CPFPERIOD.Substring(0, 4) == "2004")
					rates = 93500;
				else if (CPFPERIOD.Substring(0, 4) == "2005")
					rates = 85000;
				else if (Int32.Parse(CPFPERIOD.Substring(0, 4)) >= Int32.Parse("2006"))
					rates = 76500;
			}
			else if (CPARAM == "OW")
			{
				if (Int32.Parse(CPFPERIOD) >= Int32.Parse("201109") && Int32.Parse(CPFPERIOD) <= Int32.Parse("201112"))
					rates = 23333;
				else if (Int32.Parse(CPFPERIOD) >= Int32.Parse("201201"))
					rates = 60000;
				else if (Int32.Parse(CPFPERIOD) <= Int32.Parse("200312"))
					rates = 72000;
				else if (CPFPERIOD.Substring(0, 4) == "2004")
					rates = 66000;
				else if (CPFPERIOD.Substring(0, 4) == "2005")
					rates = 60000;
				else if (Int32.Parse(CPFPERIOD.Substring(0, 4)) >= Int32.Parse("2006"))
					rates = 54000;
			}
			else if (CPARAM == "PERCENT")
			{
                if (Int32.Parse(CPFPERIOD) <= Int32.Parse("200312"))
					rates = 40;
				else if (CPFPERIOD.Substring(0, 4) == "2004")
					rates = 33;
				else if (Int32.Parse(CPFPERIOD.Substring(0, 4)) >= Int32.Parse("2005"))
					rates = 30;
			}
			else
			{
				// A bad code is logged through the class's connection and transaction, and 0 is
				// returned rather than an exception thrown.
				MESSAGELOG log = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
				log.LogThis("INVALID CPF PARAMETER: " + CPARAM + " @ GETCPFPARAMETER()");
				log = null;
			}
			return rates;
		}
	}
}
