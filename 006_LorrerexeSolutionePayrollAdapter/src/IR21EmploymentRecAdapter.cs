/*
 * Loads one employee's IR21 employment record from a table named by the caller into an
 * IR21EmploymentRecordItem. The base class Open fills DbConn.dbDataSet with the rows whose EMPCODE
 * matches, under the dataset table name dtIR21EmptRec. The method then maps the first row onto the
 * item column by column, and several columns land on properties with different names, such as
 * REASON_INDICATOR on RDO_REASONINDICATOR.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;

// Added for ePayroll
using Lorrerex.DataUtil;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class IR21EmploymentRecAdapter : BaseAdapter
    {
        public bool GetIR21EmpMtRecItem(ref DbConnect DbConn, bool bWithTrans,
                                       string sEmpNo, string sDbTblName, ref IR21EmploymentRecordItem item)
        {
            // Open's result is also the method's return value, so true means the query ran, not
            // that a record was found.
            bResult = this.Open(ref DbConn, bWithTrans, "dtIR21EmptRec", sDbTblName, "EMPCODE", sEmpNo);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // A missing employee is not an error: item is set to null and true is returned, so
            // callers must null-check item.
            if ((DbConn.dbDataSet.Tables["dtIR21EmptRec"] != null) && (DbConn.dbDataSet.Tables["dtIR21EmptRec"].Rows.Count > 0))
            {
                // Only the first row is read, and any further rows for the same EMPCODE are
                // ignored.
                DataRow dr = DbConn.dbDataSet.Tables["dtIR21EmptRec"].Rows[0];
                item = new IR21EmploymentRecordItem();
                // A DBNull cell prints as an empty string, so this blank test skips both NULL and
                // whitespace dates and leaves the item's default in place.
                if ((dr["DATE_ARRIVAL"] != null) && (dr["DATE_ARRIVAL"].ToString().Trim() != ""))
                    item.DATE_ARRIVAL = ConvertUtil.ConvertObjToDateTime(dr["DATE_ARRIVAL"]);
                if ((dr["DATE_REG_TENDERED"] != null) && (dr["DATE_REG_TENDERED"].ToString().Trim() != ""))
                    item.DATE_REG_TENDERED = (ConvertUtil.ConvertObjToDateTime(
                                               dr["DATE_REG_TENDERED"]));
                if ((dr["DATE_DEPARTURE"] != null) && (dr["DATE_DEPARTURE"].ToString().Trim() != ""))
                    item.DATE_DEPARTURE = ConvertUtil.ConvertObjToDateTime(dr["DATE_DEPARTURE"]);
                if ((dr["LAST_DATE_PAYMENT"] != null) && (dr["LAST_DATE_PAYMENT"].ToString().Trim() != ""))
                    item.LAST_DATE_PAYMENT = ConvertUtil.ConvertObjToDateTime(dr["LAST_DATE_PAYMENT"]);
                item.FULLY_BORNE = dr["FULLY_BORNE"].ToString();
                item.REASON_CESSATION = dr["REASON_CESSATION"].ToString();
                item.RDO_REASONINDICATOR = dr["REASON_INDICATOR"].ToString();
                item.REASON_ONE_MONTH = dr["REASON_ONE_MONTH"].ToString();
                item.LAST_PERIOD = dr["LAST_PERIOD"].ToString();
                item.NAME_NEWEMYER = dr["NAME_NEWEMYER"].ToString();
                item.TEL_NEWEMYER = dr["TEL_NEWEMYER"].ToString();
                item.MAIL_ADDR1 = dr["MAIL_ADDR1"].ToString();
                item.RDO_MONEYWITHHELD = dr["MONEY_WITHHELD"].ToString();
                item.DDL_REASONMONEYNOWITHHELD = dr["REASONMONEYNOWITHHELD"].ToString();
                item.REASON_NO_MONEY = dr["REASON_NO_MONEY"].ToString();
                // Amounts fall back to 0 when the cell is NULL or empty: an empty LAST_SALARY
                // gives 0, while 2500.50 gives 2500.50m.
                item.LAST_SALARY = dr["LAST_SALARY"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["LAST_SALARY"]);
                item.AMOUNT_TAX_CLEAR = dr["AMOUNT_TAX_CLEAR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dr["AMOUNT_TAX_CLEAR"]);
                item.SPOUSEINCOMEINDICATOR = dr["SPOUSEINCOMEINDICATOR"].ToString();
                item.REASONPARTIALLYBORN = dr["REASONPARTIALLYBORNE"].ToString();
            }
            else
            {
                item = null;
            }
            return bResult;
        }
    }
}
