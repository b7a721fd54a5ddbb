/*
 * Copies currency codes, amounts and exchange rates from a source payroll row into a new row,
 * reading the employer or employee amount columns depending on the pay code; an error message is
 * also held for callers.
 */
using System;
using Microsoft.VisualBasic;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.DbUtil;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
  public partial class PivotTablesAdapter
{
	protected string sErrMsg;

    public string ErrMsg
    {
	    get
	    {
		    return sErrMsg;
	    }
	    set
	    {
            sErrMsg = value;
	    }
    }

    private void AssignMultiCur(string PAYCODE, ref DataRow newRow, ref DataRow dr)
    {
        newRow["ContractCur"] = dr["ContractCur"].ToString().Trim();
        newRow["TransactCur"] = dr["TransactCur"].ToString().Trim();
        // Only SDF, FWL and Employer CPF read the employer columns; any other pay code reads the
        // employee columns.
        switch (PAYCODE)
        {
            case "SDF":
            case "FWL":
            case "Employer CPF":
                // Rounds half away from zero to two places, e.g. 0.125 becomes 0.13.
                newRow["TransactAmt"] = double.Parse(Math.Round(double.Parse(dr["AMT_ER"].ToString()), 2, MidpointRounding.AwayFromZero).ToString());
                newRow["ContractAmt"] = double.Parse(dr["FAMOUNT_ER"].ToString());
                break;
            default:
                newRow["TransactAmt"] = double.Parse(Math.Round(double.Parse(dr["AMT_EE"].ToString()), 2, MidpointRounding.AwayFromZero).ToString());
                newRow["ContractAmt"] = double.Parse(dr["FAMOUNT_EE"].ToString());
                break;
        }

        // double.Parse throws if a rate column is empty or not numeric.
        newRow["TranContractExRate"] = double.Parse(dr["TranContractExRate"].ToString());
        newRow["ContractCovExRate"] = double.Parse(dr["ContractCovExRate"].ToString());
        // Uses the unrounded contract amount, e.g. 100 × 1.35 gives 135.
        newRow["ConvertAmt"] = double.Parse(newRow["ContractAmt"].ToString()) * double.Parse(newRow["ContractCovExRate"].ToString());
    }

}

}
