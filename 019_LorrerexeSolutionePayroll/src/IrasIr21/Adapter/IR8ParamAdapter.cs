/*
 * Writes IR8A parameter settings to the IR8APARA table: one method inserts a row and the other
 * updates the row selected by YEAR. Both copy the IR8ParamItem's fields into a
 * column-name-to-value dictionary and pass it to the base adapter's adpWriter. The two column
 * lists must therefore stay in step with each other and with IR8APARA's columns. The update list
 * is the insert list without YEAR, which moves into the WHERE dictionary. Each method returns
 * false with ErrMsg set when the write fails.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using System.Data.Common;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    /// <summary>
    /// Summary description for IR8ParamAdapter.
    /// </summary>
    public class IR8ParamAdapter : BaseAdapter
    {
        #region "INSERT IR8 PARAMETERS"

        /// <summary>
        /// Insert into IR8A Paramater Tale
        /// </summary>
        /// <param name="item"></param>
        /// <param name="sInsertTbl"></param>
        /// <returns></returns>
        public bool InsertIR8ParamTable(ref DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.IrasIr21.Class.IR8ParamItem item, string sInsertTbl)
        {

            // Keys are IR8APARA column names, including ones that start with digits such as
            // 1997_BONUS_PAYMENT, and are passed exactly as spelled; Dictionary.Add throws if a
            // name repeats.
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            // insert into table
            dicParam.Add("YEAR", item.YEAR);
            dicParam.Add("COMM_PERIOD1", item.COMM_PERIOD1);
            dicParam.Add("COMM_PERIOD2", item.COMM_PERIOD2);
            dicParam.Add("COMM_PAYMENT", item.COMPANY_TYPE);
            dicParam.Add("PAID_1997_1998", item.PAID_1997_1998);
            dicParam.Add("BONUS_PAID_1999", item.BONUS_PAID_1999);
            dicParam.Add("BONUS_MTH", item.BONUS_MTH);
            dicParam.Add("1997_BONUS_PAYMENT", item.s1998_BONUS_PAYMENT);
            dicParam.Add("1997_BONUS_DECLARED", item.d1997_BONUS_DECLARED);
            dicParam.Add("1998_BONUS_PAYMENT", "");
            dicParam.Add("1998_BONUS_DECLARED", item.d1998_BONUS_DECLARED);
            dicParam.Add("INCOME_TAX", item.INCOME_TAX);
            dicParam.Add("COMPANY_TYPE", item.COMPANY_TYPE);
            dicParam.Add("CURYEAR_BONUS_PAYMENT", item.CURYEAR_BONUS_PAYMENT);
            dicParam.Add("BONUS_FROM", item.BONUS_FROM);
            dicParam.Add("BONUS_TO", item.BONUS_TO);
            dicParam.Add("BONUS_PERIOD", item.BONUS_PERIOD);
            dicParam.Add("PAYER_ID", item.PAYER_ID);
            dicParam.Add("ALLW", item.ALLW);
            dicParam.Add("NSP1", item.NSP1);
            dicParam.Add("NSP2", item.NSP2);
            dicParam.Add("DESC", item.DESC);
            dicParam.Add("CONVERTPERIOD", item.CONVERTPERIOD);
            dicParam.Add("IS_CONVERTED", item.IS_CONVERTED);
            dicParam.Add("DIRECTOR_APPROVAL", item.DIRECTOR_APPROVAL);
            dicParam.Add("INCLUDE1", item.INCLUDE1);
            dicParam.Add("INCLUDE2", item.INCLUDE2);
            dicParam.Add("METHOD", item.METHOD);
            dicParam.Add("GROUPID", item.GROUPID);
            dicParam.Add("EMAIL_ADDR", item.EMAIL_ADDR);
            dicParam.Add("BOOLEAN1", item.BOOLEAN1);
            dicParam.Add("BOOLEAN2", item.BOOLEAN2);
            dicParam.Add("DESIGNATION", item.DESIGNATION);
            dicParam.Add("AUTHORISED_PERSON", item.AUTHORISED_PERSON);
            // ERIS_DATE is passed through unchanged, with no conversion or null check here.
            dicParam.Add("ERIS_DATE", item.ERIS_DATE);

            // The row goes to IR8APARA; on failure the writer's own message becomes ErrMsg.
            bResult = adpWriter.DoInsert(ref DbConn, bWithTrans, "IR8APARA", dicParam);
            if (!bResult) ErrMsg = adpWriter.ErrMsg;
            return bResult;
        }

        #endregion

        #region "UPDATE IR8 PARAMETERS"
        /// <summary>
        /// Update IR8A Paramater Tale
        /// </summary>
        /// <param name="item"></param>
        /// <param name="sUpdateTbl"></param>
        /// <returns></returns>
        public bool UpdateIR8ParamTable(ref DbConnect DbConn, bool bWithTrans, Lorrerex.eSolution.ePayroll.IrasIr21.Class.IR8ParamItem item, string sUpdateTbl)
        {
            // dicParam is the SET list and dicParamWhere the match condition; keeping them apart
            // lets YEAR select the row without being rewritten.
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            Dictionary<string, object> dicParamWhere = new Dictionary<string, object>();
            // Same columns and item fields as the insert, in the same order, minus YEAR; a column
            // added to one method needs adding to the other so both writes cover the same fields.
            dicParam.Add("COMM_PERIOD1", item.COMM_PERIOD1);
            dicParam.Add("COMM_PERIOD2", item.COMM_PERIOD2);
            dicParam.Add("COMM_PAYMENT", item.COMPANY_TYPE);
            dicParam.Add("PAID_1997_1998", item.PAID_1997_1998);
            dicParam.Add("BONUS_PAID_1999", item.BONUS_PAID_1999);
            dicParam.Add("BONUS_MTH", item.BONUS_MTH);
            dicParam.Add("1997_BONUS_PAYMENT", item.s1998_BONUS_PAYMENT);
            dicParam.Add("1997_BONUS_DECLARED", item.d1997_BONUS_DECLARED);
            dicParam.Add("1998_BONUS_PAYMENT", "");
            dicParam.Add("1998_BONUS_DECLARED", item.d1998_BONUS_DECLARED);
            dicParam.Add("INCOME_TAX", item.INCOME_TAX);
            dicParam.Add("COMPANY_TYPE", item.COMPANY_TYPE);
            dicParam.Add("CURYEAR_BONUS_PAYMENT", item.CURYEAR_BONUS_PAYMENT);
            dicParam.Add("BONUS_FROM", item.BONUS_FROM);
            dicParam.Add("BONUS_TO", item.BONUS_TO);
            dicParam.Add("BONUS_PERIOD", item.BONUS_PERIOD);
            dicParam.Add("PAYER_ID", item.PAYER_ID);
            dicParam.Add("ALLW", item.ALLW);
            dicParam.Add("NSP1", item.NSP1);
            dicParam.Add("NSP2", item.NSP2);
            dicParam.Add("DESC", item.DESC);
            dicParam.Add("CONVERTPERIOD", item.CONVERTPERIOD);
            dicParam.Add("IS_CONVERTED", item.IS_CONVERTED);
            dicParam.Add("DIRECTOR_APPROVAL", item.DIRECTOR_APPROVAL);
            dicParam.Add("INCLUDE1", item.INCLUDE1);
            dicParam.Add("INCLUDE2", item.INCLUDE2);
            dicParam.Add("METHOD", item.METHOD);
            dicParam.Add("GROUPID", item.GROUPID);
            dicParam.Add("EMAIL_ADDR", item.EMAIL_ADDR);
            dicParam.Add("BOOLEAN1", item.BOOLEAN1);
            dicParam.Add("BOOLEAN2", item.BOOLEAN2);
            dicParam.Add("DESIGNATION", item.DESIGNATION);
            dicParam.Add("AUTHORISED_PERSON", item.AUTHORISED_PERSON);
            dicParam.Add("ERIS_DATE", item.ERIS_DATE);
            // SetDBParamDictionary puts YEAR into the WHERE dictionary, so only IR8APARA rows
            // whose YEAR equals item.YEAR receive the new values.
            DbConn.SetDBParamDictionary(ref dicParamWhere, "YEAR", item.YEAR);
            bResult = adpWriter.DoUpdate(ref DbConn, bWithTrans, "IR8APARA", dicParam, dicParamWhere);
            // Here the failure message comes from DbConn, not from adpWriter as in the insert.
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }
        #endregion
    }
}
