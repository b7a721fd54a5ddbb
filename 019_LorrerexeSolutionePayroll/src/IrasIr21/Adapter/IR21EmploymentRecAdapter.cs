/*
 * Loads one employee's IR21 employment record from a table the caller names, and copies the first
 * matching row into an IR21EmploymentRecordItem. The method opens the rows through the base
 * adapter's Open, filtering EMPCODE by the employee number. It then reads the DataTable
 * "dtIR21EmptRec" that Open leaves in DbConn's dataset. A false result means the query failed and
 * ErrMsg holds the connection's message; a true result with a null item means no row matched.
 */
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using System;
using System.Data;
using System.Data.Common;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;


namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
	/// <summary>
	/// Summary description for IR21EmploymentRecAdapter.
	/// </summary>
	public class IR21EmploymentRecAdapter : BaseAdapter
	{


		#region "GET EMPLOYMENT RECORD"


		/// <summary>
		/// Get ALL Employee Records infor from Employee Record Table
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool GetIR21EmpMtRecItem(ref DbConnect DbConn, bool bWithTrans, string sEmpNo, string sDbTblName, ref Lorrerex.eSolution.ePayroll.IrasIr21.Class.IR21EmploymentRecordItem item)
		{

			// Open loads the rows of sDbTblName whose EMPCODE equals sEmpNo into DbConn.dbDataSet
			// under the name dtIR21EmptRec.
			this.bResult = Open(ref DbConn, bWithTrans, "dtIR21EmptRec", sDbTblName, "EMPCODE", sEmpNo);
			if (!bResult) {
                this.ErrMsg = DbConn.ErrMsg;
				return bResult;
			}

			if (DbConn.dbDataSet.Tables["dtIR21EmptRec"] != null && DbConn.dbDataSet.Tables["dtIR21EmptRec"].Rows.Count > 0) {

				// Only the first row is used; any further rows returned for the same employee are
				// ignored.
				DataRow dr = DbConn.dbDataSet.Tables["dtIR21EmptRec"].Rows[0];

				item = new Lorrerex.eSolution.ePayroll.IrasIr21.Class.IR21EmploymentRecordItem();

				// A database null gives an empty string from ToString, so this trim test skips
				// both null and blank values and leaves the date unset rather than passing it to
				// the converter.
				if (dr["DATE_ARRIVAL"]!= null && dr["DATE_ARRIVAL"].ToString().Trim() != "") {
					item.DATE_ARRIVAL = (DateTime?) ConvertUtil.ConvertObjToDateTime(dr["DATE_ARRIVAL"]);
				}

				if (dr["DATE_REG_TENDERED"]!= null && dr["DATE_REG_TENDERED"].ToString().Trim() != "") {
					item.DATE_REG_TENDERED = (DateTime?) ConvertUtil.ConvertObjToDateTime(dr["DATE_REG_TENDERED"]);
				}

				if (dr["DATE_DEPARTURE"]!= null && dr["DATE_DEPARTURE"].ToString().Trim() != "" ) {
					item.DATE_DEPARTURE = (DateTime?) ConvertUtil.ConvertObjToDateTime(dr["DATE_DEPARTURE"]);
				}

				if (dr["LAST_DATE_PAYMENT"]!= null && dr["LAST_DATE_PAYMENT"].ToString().Trim() != "") {
					item.LAST_DATE_PAYMENT = (DateTime?) ConvertUtil.ConvertObjToDateTime(dr["LAST_DATE_PAYMENT"]);
				}

				item.FULLY_BORNE = dr["FULLY_BORNE"].ToString();

				item.REASON_CESSATION = dr["REASON_CESSATION"].ToString();

				item.RDO_REASONINDICATOR = dr["REASON_INDICATOR"].ToString();

				item.REASON_ONE_MONTH = dr["REASON_ONE_MONTH"].ToString();

				item.LAST_PERIOD = dr["LAST_PERIOD"].ToString();

				item.NAME_NEWEMYER = dr["NAME_NEWEMYER"].ToString();

				item.TEL_NEWEMYER = dr["TEL_NEWEMYER"].ToString();

				item.MAIL_ADDR1 = dr["MAIL_ADDR1"].ToString();

				item.RDO_MONEYWITHHELD = (dr["MONEY_WITHHELD"].ToString());

				item.DDL_REASONMONEYNOWITHHELD = (dr["REASONMONEYNOWITHHELD"].ToString());

				item.REASON_NO_MONEY = dr["REASON_NO_MONEY"].ToString();

				// Blank or null amounts become 0 instead of reaching Convert.ToDecimal; for
				// example a null LAST_SALARY yields 0, while "1500.50" yields 1500.50.
				item.LAST_SALARY = dr["LAST_SALARY"].ToString() != string.Empty ? Convert.ToDecimal(dr["LAST_SALARY"]) : 0;

				item.AMOUNT_TAX_CLEAR = dr["AMOUNT_TAX_CLEAR"].ToString() != string.Empty ? Convert.ToDecimal(dr["AMOUNT_TAX_CLEAR"]) : 0;

				item.SPOUSEINCOMEINDICATOR = dr["SPOUSEINCOMEINDICATOR"].ToString();

				item.REASONPARTIALLYBORN = dr["REASONPARTIALLYBORNE"].ToString();

			}
			else {
				// No row matched, so the ref item is cleared to null while bResult stays true;
				// callers must check both.
				item = null;
			}

			return bResult;
		}

		#endregion
	}
}
