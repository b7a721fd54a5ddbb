/*
 * Writes the IR8A parameter row for a year into the IR8APARA table and checks whether a table
 * holds a row with a given column value. Insert and update build the same column-to-value
 * dictionary from an IR8ParamItem and hand it to adpWriter. Insert includes YEAR as an ordinary
 * column, while update moves YEAR into the WHERE dictionary so that the year picks the row.
 * IsExistRecord runs its own parameterised one-row query. It reports presence through a ref flag
 * that is separate from the success return.
 */
using Lorrerex.DbUtil;

// Added for ePayroll
using Lorrerex.DataUtil;
using System.Collections.Generic;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class IR8ParamAdapter : BaseAdapter
    {
        public bool InsertIR8ParamTable(ref DbConnect DbConn, bool bWithTrans, IR8ParamItem item,
                                    string sInsertTbl)
        {
            // Each column name may be added once, since Dictionary.Add throws on a duplicate key;
            // this list matches the update's list except that it also carries YEAR.
            Dictionary<string, object> dicColValue = new Dictionary<string, object>();

            dicColValue.Add("YEAR", item.YEAR);
            dicColValue.Add("COMM_PERIOD1", item.COMM_PERIOD1);
            dicColValue.Add("COMM_PERIOD2", item.COMM_PERIOD2);
            dicColValue.Add("COMM_PAYMENT", item.COMPANY_TYPE);//use company type as comm payment is removed
            dicColValue.Add("PAID_1997_1998", item.PAID_1997_1998);
            dicColValue.Add("BONUS_PAID_1999", item.BONUS_PAID_1999);
            dicColValue.Add("BONUS_MTH", item.BONUS_MTH);
            dicColValue.Add("1997_BONUS_PAYMENT", item.s1998_BONUS_PAYMENT);
            dicColValue.Add("1997_BONUS_DECLARED", item.d1997_BONUS_DECLARED);
            // The 1998 payment column is always written as an empty string, whatever the item
            // holds.
            dicColValue.Add("1998_BONUS_PAYMENT", "");
            dicColValue.Add("1998_BONUS_DECLARED", item.d1998_BONUS_DECLARED);

            dicColValue.Add("INCOME_TAX", item.INCOME_TAX);
            // COMPANY_TYPE gets the same value already written to COMM_PAYMENT, so after every
            // insert or update the two columns hold equal values.
            dicColValue.Add("COMPANY_TYPE", item.COMPANY_TYPE);
            dicColValue.Add("CURYEAR_BONUS_PAYMENT", item.CURYEAR_BONUS_PAYMENT);
            dicColValue.Add("BONUS_FROM", item.BONUS_FROM);
            dicColValue.Add("BONUS_TO", item.BONUS_TO);
            dicColValue.Add("BONUS_PERIOD", item.BONUS_PERIOD);
            dicColValue.Add("PAYER_ID", item.PAYER_ID);
            dicColValue.Add("ALLW", item.ALLW);
            dicColValue.Add("NSP1", item.NSP1);
            dicColValue.Add("NSP2", item.NSP2);
            dicColValue.Add("DESC", item.DESC);
            dicColValue.Add("CONVERTPERIOD", item.CONVERTPERIOD);
            dicColValue.Add("IS_CONVERTED", item.IS_CONVERTED);
            dicColValue.Add("DIRECTOR_APPROVAL", item.DIRECTOR_APPROVAL);
            dicColValue.Add("INCLUDE1", item.INCLUDE1);
            dicColValue.Add("INCLUDE2", item.INCLUDE2);
            dicColValue.Add("METHOD", item.METHOD);
            dicColValue.Add("GROUPID", item.GROUPID);
            dicColValue.Add("EMAIL_ADDR", item.EMAIL_ADDR);
            dicColValue.Add("BOOLEAN1", item.BOOLEAN1);
            dicColValue.Add("BOOLEAN2", item.BOOLEAN2);
            dicColValue.Add("DESIGNATION", item.DESIGNATION);
            dicColValue.Add("AUTHORISED_PERSON", item.AUTHORISED_PERSON);
            dicColValue.Add("ERIS_DATE", item.ERIS_DATE);

            bResult = adpWriter.DoInsert(ref DbConn, bWithTrans, "IR8APARA", dicColValue);

            if (!bResult) ErrMsg = adpWriter.ErrMsg;

            return bResult;
        }

        public bool UpdateIR8ParamTable(ref DbConnect DbConn, bool bWithTrans, IR8ParamItem item,
                                    string sUpdateTbl)
        {
            Dictionary<string, object> dicColValue = new Dictionary<string, object>();
            Dictionary<string, object> dicWhereColValue = new Dictionary<string, object>();

            dicColValue.Add("COMM_PERIOD1", item.COMM_PERIOD1);
            dicColValue.Add("COMM_PERIOD2", item.COMM_PERIOD2);
            dicColValue.Add("COMM_PAYMENT", item.COMPANY_TYPE);//use company type as comm payment is removed
            dicColValue.Add("PAID_1997_1998", item.PAID_1997_1998);
            dicColValue.Add("BONUS_PAID_1999", item.BONUS_PAID_1999);
            dicColValue.Add("BONUS_MTH", item.BONUS_MTH);
            dicColValue.Add("1997_BONUS_PAYMENT", item.s1998_BONUS_PAYMENT);
            dicColValue.Add("1997_BONUS_DECLARED", item.d1997_BONUS_DECLARED);
            dicColValue.Add("1998_BONUS_PAYMENT", "");
            dicColValue.Add("1998_BONUS_DECLARED", item.d1998_BONUS_DECLARED);

            dicColValue.Add("INCOME_TAX", item.INCOME_TAX);
            dicColValue.Add("COMPANY_TYPE", item.COMPANY_TYPE);
            dicColValue.Add("CURYEAR_BONUS_PAYMENT", item.CURYEAR_BONUS_PAYMENT);
            dicColValue.Add("BONUS_FROM", item.BONUS_FROM);
            dicColValue.Add("BONUS_TO", item.BONUS_TO);
            dicColValue.Add("BONUS_PERIOD", item.BONUS_PERIOD);
            dicColValue.Add("PAYER_ID", item.PAYER_ID);
            dicColValue.Add("ALLW", item.ALLW);
            dicColValue.Add("NSP1", item.NSP1);
            dicColValue.Add("NSP2", item.NSP2);
            dicColValue.Add("DESC", item.DESC);
            dicColValue.Add("CONVERTPERIOD", item.CONVERTPERIOD);
            dicColValue.Add("IS_CONVERTED", item.IS_CONVERTED);
            dicColValue.Add("DIRECTOR_APPROVAL", item.DIRECTOR_APPROVAL);
            dicColValue.Add("INCLUDE1", item.INCLUDE1);
            dicColValue.Add("INCLUDE2", item.INCLUDE2);
            dicColValue.Add("METHOD", item.METHOD);
            dicColValue.Add("GROUPID", item.GROUPID);
            dicColValue.Add("EMAIL_ADDR", item.EMAIL_ADDR);
            dicColValue.Add("BOOLEAN1", item.BOOLEAN1);
            dicColValue.Add("BOOLEAN2", item.BOOLEAN2);
            dicColValue.Add("DESIGNATION", item.DESIGNATION);
            dicColValue.Add("AUTHORISED_PERSON", item.AUTHORISED_PERSON);
            dicColValue.Add("ERIS_DATE", item.ERIS_DATE);

            // YEAR goes only into the WHERE dictionary, so an update rewrites every listed column
            // of that year's row and cannot change the year itself; every column is sent, so
            // values left unset on item are written too.
            DbConn.SetDBParamDictionary(ref dicWhereColValue, "YEAR", item.YEAR);

            bResult = adpWriter.DoUpdate(ref DbConn, bWithTrans, "IR8APARA", dicColValue, dicWhereColValue);
            // Failure text here comes from DbConn, while the insert takes it from adpWriter.
            if (!bResult) ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Whether the table holds a row whose column equals the value (e.g. an IR8APARA row for a YEAR).
        /// </summary>
        public bool IsExistRecord(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sColumnName, string sValue,
                                    ref bool bExist)
        {
            // The value travels as a named parameter whose key is the prefix from
            // DbConn.ParamSyntax plus VALUE, matching the marker placed in the SQL text.
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add(DbConn.ParamSyntax + "VALUE", sValue);

            // Table and column names are joined into the text inside square brackets because
            // parameters carry only values, and TOP 1 limits the read to at most one row; for
            // example, IR8APARA and YEAR give SELECT TOP 1 * FROM [IR8APARA] WHERE [YEAR]=
            // followed by the parameter marker.
            bResult = DbConn.OpenTable("SELECT TOP 1 * FROM [" + sTableName + "] WHERE [" + sColumnName + "]=" + DbConn.ParamSyntax + "VALUE",
                                    bWithTrans, "tblIsExistRecord", dicParam);
            // On a failed query bExist is left as passed in, so callers should check the return
            // value before relying on it.
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // A missing result table or zero rows both give false, and one row gives true.
            bExist = DbConn.dbDataSet.Tables["tblIsExistRecord"] != null && DbConn.dbDataSet.Tables["tblIsExistRecord"].Rows.Count > 0;
            return bResult;
        }
    }
}
