/*
 * Static helper that truncates a number and adjusts it by its fractional part according to a
 * numeric rounding mode.
 */
using System;
using System.Web;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Web.Script.Serialization;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil.Utility;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class.Payroll.BusinessLogic;
using Lorrerex.eSolution.Class.HumanResource.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.BusinessLogic;
using System.Transactions;
using System.IO.Compression;
using Ionic.Zip;
using Lorrerex.Misc;
using FlexCel.Core;
using FlexCel.XlsAdapter;

using System.Net.Mail;

namespace Lorrerex.eSolution.ePayroll.BAL
{
	public class CalculationBAL
	{
		public static double RoundNumber(double dNum, int roundType)
		{

			double dFinNum = 0;

			double dMinNum = Math.Truncate(dNum);
			double fraction = dNum - dMinNum;
			// A whole number returns unchanged in every mode.
			if (fraction == 0)
			{
				return dFinNum = dNum;					// no rounding required
			}

			// Mode 1 rounds away from zero to the next half or whole, so 2.3 gives 2.5, 2.7 gives
			// 3 and -2.3 gives -2.5.
			if (roundType == 1)
			{
				if (Math.Abs(fraction) > 0.5)
					dFinNum = dMinNum + Math.Sign(dNum);
				else
					dFinNum = dMinNum + 0.5 * Math.Sign(dNum);

			}

			// Mode 2 tests the signed fraction, so 2.5 gives 3, while -2.7 truncates to -2.
			if (roundType == 2)
			{
				if (fraction >= 0.5)
					dFinNum = dMinNum + 1;

				if (fraction < 0.5)
					dFinNum = dMinNum;
			}
			// Mode 5 uses quarter cut-offs, so 2.2 gives 2, 2.3 gives 2.5 and 2.8 gives 3.
			if (roundType == 5)
			{
				if (fraction > 0.75)
				{
					dFinNum = dMinNum + 1;
				}
				else if (fraction > 0.25)
				{
					dFinNum = dMinNum + 0.5;
				}
				else
				{
					dFinNum = dMinNum;
				}

			}
			if (roundType == 3)// round down nothing added
			{
				dFinNum = dMinNum;
			}

			// A value that is not whole returns 0 for any other mode.
			return dFinNum;
		}
	}
}
