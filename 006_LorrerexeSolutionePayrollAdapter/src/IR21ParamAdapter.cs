/*
 * Reads and writes the IR21PARAM row kept per user ID, which holds contact details, the authorised
 * person and the ERIS date. Reading goes through the base class Open into the dataset table
 * dtIR21Param. Insert, update and delete build column-to-value dictionaries and hand them to
 * adpWriter with IR21PARAM as the target. Every method returns a success flag and leaves the
 * failure text in ErrMsg. The caller's DbConnect and transaction flag are passed straight through
 * to the database layer.
 */
using System.Data;
using Lorrerex.DbUtil;

// Added for ePayroll
using Lorrerex.DataUtil;
using System.Collections.Generic;


namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class IR21ParamAdapter : BaseAdapter
    {
        public bool GetIR21ParamItems(ref DbConnect DbConn, bool bWithTrans, string sUserID, ref IR21ParamItem item)
        {
            bResult = Open(ref DbConn, bWithTrans, "dtIR21Param", "IR21PARAM", "USERID", sUserID);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // When no row exists the method still returns true and leaves item as the caller
            // passed it, whereas the employment record read sets it to null.
            if ((DbConn.dbDataSet.Tables["dtIR21Param"] != null) && (DbConn.dbDataSet.Tables["dtIR21Param"].Rows.Count > 0))
            {
                // Only the first row for the user is mapped.
                DataRow dr = DbConn.dbDataSet.Tables["dtIR21Param"].Rows[0];
                item = new IR21ParamItem();
                item.TELEPHONE = ConvertUtil.ConvertObjToStr(dr["TELEPHONE"]);
                item.FAX = ConvertUtil.ConvertObjToStr(dr["FAX"]);
                item.MOBILE = ConvertUtil.ConvertObjToStr(dr["MOBILE"]);
                item.CONTACTNAME = ConvertUtil.ConvertObjToStr(dr["CONTACTNAME"]);
                item.DESIGNATION = ConvertUtil.ConvertObjToStr(dr["DESIGNATION"]);
                item.AUTHORISED_PERSON = ConvertUtil.ConvertObjToStr(dr["AUTHORISED_PERSON"]);
                item.USERID = ConvertUtil.ConvertObjToStr(dr["USERID"]);
                item.EMAIL = ConvertUtil.ConvertObjToStr(dr["EMAIL"]);
                // A NULL ERIS_DATE prints as an empty string, so a missing date becomes null on
                // the item instead of being converted.
                if (dr["ERIS_DATE"].ToString() != "")
                {

                    item.ERIS_DATE = ConvertUtil.ConvertObjToDateTime(dr["ERIS_DATE"]);
                }
                else
                {
                    item.ERIS_DATE = null;
                }
            }
            return bResult;
        }

        public bool InsertIR21ParamTable(ref DbConnect DbConn, bool bWithTrans, IR21ParamItem item,
                                    string sInsertTbl)
        {
            // USERID, the key that update and delete match on, is written only by the insert; each
            // column name may be added once, since Dictionary.Add throws on a duplicate key.
            Dictionary<string, object> dicColValue = new Dictionary<string, object>();

            dicColValue.Add("USERID", item.USERID);
            dicColValue.Add("TELEPHONE", item.TELEPHONE);
            dicColValue.Add("FAX", item.FAX);
            dicColValue.Add("MOBILE", item.MOBILE);
            dicColValue.Add("CONTACTNAME", item.CONTACTNAME);
            dicColValue.Add("DESIGNATION", item.DESIGNATION);
            dicColValue.Add("AUTHORISED_PERSON", item.AUTHORISED_PERSON);
            dicColValue.Add("EMAIL", item.EMAIL);
            dicColValue.Add("ERIS_DATE", item.ERIS_DATE);
            bResult = adpWriter.DoInsert(ref DbConn, bWithTrans, "IR21PARAM", dicColValue);

            if (!bResult) ErrMsg = adpWriter.ErrMsg;

            return bResult;
        }

        public bool UpdateIR21ParamTable(ref DbConnect DbConn, bool bWithTrans, IR21ParamItem item,
                                    string sUpdateTbl)
        {
            Dictionary<string, object> dicColValue = new Dictionary<string, object>();
            // USERID stays out of the SET columns and goes into the WHERE dictionary built by
            // SetDBParamDictionary, so an update changes a user's details but never the key
            // itself.
            Dictionary<string, object> dicWhereColValue = new Dictionary<string, object>();

            dicColValue.Add("TELEPHONE", item.TELEPHONE);
            dicColValue.Add("FAX", item.FAX);
            dicColValue.Add("MOBILE", item.MOBILE);
            dicColValue.Add("CONTACTNAME", item.CONTACTNAME);
            dicColValue.Add("DESIGNATION", item.DESIGNATION);
            dicColValue.Add("AUTHORISED_PERSON", item.AUTHORISED_PERSON);
            dicColValue.Add("EMAIL", item.EMAIL);
            dicColValue.Add("ERIS_DATE", item.ERIS_DATE);
            DbConn.SetDBParamDictionary(ref dicWhereColValue, "USERID", item.USERID);

            bResult = adpWriter.DoUpdate(ref DbConn, bWithTrans, "IR21PARAM", dicColValue, dicWhereColValue);
            // Failure text here comes from DbConn, while insert and delete take it from adpWriter.
            if (!bResult) ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        public bool DeleteIR21ParamTable(ref DbConnect DbConn, bool bWithTrans, IR21ParamItem item,
                                    string sInsertTbl)
        {
            Dictionary<string, object> dicColValue = new Dictionary<string, object>();

            // Only USERID selects the row, so every other field of item is ignored on delete.
            dicColValue.Add("USERID", item.USERID);
            bResult = adpWriter.DoDelete(ref DbConn, bWithTrans, "IR21PARAM", dicColValue);

            if (!bResult) ErrMsg = adpWriter.ErrMsg;

            return bResult;
        }
    }
}
