/*
 * Reads and writes the IR21PARAM table, whose rows are keyed by user ID and hold the contact and
 * authorisation details for the IR21 form. The read copies the first matching row into an
 * IR21ParamItem. Insert, update and delete each build a column-to-value dictionary from the item
 * and hand it to the base adapter's adpWriter. USERID is the key throughout: insert writes it as a
 * column, update puts it only in the WHERE dictionary, and delete uses it alone. Each method
 * returns false on failure with ErrMsg set.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public class IR21ParamAdapter : BaseAdapter
    {
        #region "GET IRAS IR 21 PARAMETERS"
        /// <summary>
        /// Get IR21 Form Paramaters Infor from Table "IR21PARAM"
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool GetIR21ParamItems(ref DbConnect DbConn, bool bWithTrans, string sUserID, ref Lorrerex.eSolution.ePayroll.IrasIr21.Class.IR21ParamItem item)
        {
            // Rows of IR21PARAM whose USERID equals sUserID are loaded into DbConn's dataset as
            // dtIR21Param.
            bResult = Open(ref DbConn, bWithTrans, "dtIR21Param", "IR21PARAM", "USERID", sUserID);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            // When no row matches, item is left exactly as the caller passed it and true is still
            // returned.
            if (DbConn.dbDataSet.Tables["dtIR21Param"] != null && DbConn.dbDataSet.Tables["dtIR21Param"].Rows.Count > 0)
            {
                // Only the first matching row is copied.
                DataRow dr = DbConn.dbDataSet.Tables["dtIR21Param"].Rows[0];
                item = new Lorrerex.eSolution.ePayroll.IrasIr21.Class.IR21ParamItem();
                item.TELEPHONE = ConvertUtil.ConvertObjToStr(dr["TELEPHONE"]);
                item.FAX = ConvertUtil.ConvertObjToStr(dr["FAX"]);
                item.MOBILE = ConvertUtil.ConvertObjToStr(dr["MOBILE"]);
                item.CONTACTNAME = ConvertUtil.ConvertObjToStr(dr["CONTACTNAME"]);
                item.DESIGNATION = ConvertUtil.ConvertObjToStr(dr["DESIGNATION"]);
                item.AUTHORISED_PERSON = ConvertUtil.ConvertObjToStr(dr["AUTHORISED_PERSON"]);
                item.USERID = ConvertUtil.ConvertObjToStr(dr["USERID"]);
                item.EMAIL = ConvertUtil.ConvertObjToStr(dr["EMAIL"]);
                // A null ERIS_DATE reads as an empty string, so both null and empty values give a
                // null ERIS_DATE on the item; any other value goes through ConvertIt.ToDateTime.
                if (dr["ERIS_DATE"].ToString() != "")
                {
                    item.ERIS_DATE = Lorrerex.DataUtil.ConvertIt.ToDateTime(dr["ERIS_DATE"]);
                }
                else
                {
                    item.ERIS_DATE = null;
                }
            }
            return bResult;
        }
        #endregion
        #region "INSERT IR21 PARAMETERS"

        /// <summary>
        /// Insert into IR21PARAM Table
        /// </summary>
        /// <param name="item"></param>
        /// <param name="sInsertTbl"></param>
        /// <returns></returns>
        public bool InsertIR21ParamTable(ref DbConnect DbConn, bool bWithTrans, IR21ParamItem item, string sInsertTbl)
        {
            // Keys are IR21PARAM column names; Dictionary.Add throws on a repeated key, so each
            // column may appear only once.
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add("USERID", item.USERID);
            dicParam.Add("TELEPHONE", item.TELEPHONE);
            dicParam.Add("FAX", item.FAX);
            dicParam.Add("MOBILE", item.MOBILE);
            dicParam.Add("CONTACTNAME", item.CONTACTNAME);
            dicParam.Add("DESIGNATION", item.DESIGNATION);
            dicParam.Add("AUTHORISED_PERSON", item.AUTHORISED_PERSON);
            dicParam.Add("EMAIL", item.EMAIL);
            // ERIS_DATE is passed unchanged, so a null date on the item reaches DoInsert as null.
            dicParam.Add("ERIS_DATE", item.ERIS_DATE);

            // DoInsert writes one IR21PARAM row from the column dictionary, including the USERID
            // key.
            bResult = adpWriter.DoInsert(ref DbConn, bWithTrans, "IR21PARAM", dicParam);
            if (!bResult) ErrMsg = adpWriter.ErrMsg;
            return bResult;
        }

        #endregion
        #region "UPDATE IR21 PARAMETERS"
        /// <summary>
        /// Update IR21 Paramater Tale
        /// </summary>
        /// <param name="item"></param>
        /// <param name="sUpdateTbl"></param>
        /// <returns></returns>
        public bool UpdateIR21ParamTable(ref DbConnect DbConn, bool bWithTrans, IR21ParamItem item, string sUpdateTbl)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            Dictionary<string, object> dicParamWhere = new Dictionary<string, object>();
            dicParam.Add("TELEPHONE", item.TELEPHONE);
            dicParam.Add("FAX", item.FAX);
            dicParam.Add("MOBILE", item.MOBILE);
            dicParam.Add("CONTACTNAME", item.CONTACTNAME);
            dicParam.Add("DESIGNATION", item.DESIGNATION);
            dicParam.Add("AUTHORISED_PERSON", item.AUTHORISED_PERSON);
            dicParam.Add("EMAIL", item.EMAIL);
            dicParam.Add("ERIS_DATE", item.ERIS_DATE);
            // USERID goes into the WHERE dictionary, not the SET list, so an update never changes
            // a row's key and applies to the rows whose USERID matches the item.
            DbConn.SetDBParamDictionary(ref dicParamWhere, "USERID", item.USERID);
            bResult = adpWriter.DoUpdate(ref DbConn, bWithTrans, "IR21PARAM", dicParam, dicParamWhere);
            // On failure the message is taken from DbConn, whereas insert and delete read
            // adpWriter.ErrMsg.
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }
        #endregion

        #region "DELETE IR21 PARAMETERS"
        /// <summary>
        /// Delete IR21 Paramater Tale
        /// </summary>
        /// <param name="item"></param>
        /// <param name="sInsertTbl"></param>
        /// <returns></returns>
        public bool DeleteIR21ParamTable(ref DbConnect DbConn, bool bWithTrans, IR21ParamItem item, string sInsertTbl)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            // Only the item's USERID is used as the match condition for DoDelete; all its other
            // fields are ignored.
            dicParam.Add("USERID", item.USERID);

            bResult = adpWriter.DoDelete(ref DbConn, bWithTrans, "IR21PARAM", dicParam);
            if (!bResult) ErrMsg = adpWriter.ErrMsg;
            return bResult;
        }

        #endregion
    }
}
