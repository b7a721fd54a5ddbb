using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for REDESIGNATION_PROMO, the redesignation and promotion requests of an
    /// employee: old and new occupation, department, cost centre, employment type, salary and
    /// leave scheme, linked to the career record they produce (NEW_ID) and the one they replace
    /// (OLD_ID).
    /// </summary>
    public class ReDesignationAndPromotionDAL
    {
        public const string tablename = "REDESIGNATION_PROMO";
        public ReDesignationAndPromotionDAL() { }

        public void Insert(ReDesignationAndPromo obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO REDESIGNATION_PROMO (EMP_NO, PROMO_TYPE, PRO_DATE, OLD_ID, NEW_ID, OLD_OCU, OCU, OLD_DEP, DEP, OLD_CST, CST, " +
                " DIV, SEC, EMP_TYPE, NEW_EMP_TYPE, CATEGORY, JOB, APP_GRADE, SCHEME, WORKGROUP, PAY_GROUP, NEW_SAL, OLD_LEAVE_SCHEME, " +
                " NEW_LEAVE_SCHEME, MODIFY_BY, MODIFY_DATE) VALUES (@EMP_NO, @PROMO_TYPE, @PRO_DATE, @OLD_ID, @NEW_ID, @OLD_OCU, @OCU, @OLD_DEP, " +
                " @DEP, @OLD_CST, @CST, @DIV, @SEC, @EMP_TYPE, @NEW_EMP_TYPE, @CATEGORY, @JOB, @APP_GRADE, @SCHEME, @WORKGROUP, @PAY_GROUP, " +
                " @NEW_SAL, @OLD_LEAVE_SCHEME, @NEW_LEAVE_SCHEME, @MODIFY_BY, GETDATE())";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO}
                        ,{dbconn.ParamSyntax + "PROMO_TYPE", obj.PROMO_TYPE}
                        ,{dbconn.ParamSyntax + "PRO_DATE", obj.PRO_DATE == DateTime.MinValue ? (object)DBNull.Value : obj.PRO_DATE}
                        ,{dbconn.ParamSyntax + "OLD_ID", obj.OLD_ID}
                        ,{dbconn.ParamSyntax + "NEW_ID", obj.NEW_ID}
                        ,{dbconn.ParamSyntax + "OLD_OCU", obj.OLD_OCU}
                        ,{dbconn.ParamSyntax + "OCU", obj.OCU}
                        ,{dbconn.ParamSyntax + "OLD_DEP", obj.OLD_DEP}
                        ,{dbconn.ParamSyntax + "DEP", obj.DEP}
                        ,{dbconn.ParamSyntax + "OLD_CST", obj.OLD_CST}
                        ,{dbconn.ParamSyntax + "CST", obj.CST}
                        ,{dbconn.ParamSyntax + "DIV", obj.DIV}
                        ,{dbconn.ParamSyntax + "SEC", obj.SEC}
                        ,{dbconn.ParamSyntax + "EMP_TYPE", obj.EMP_TYPE}
                        ,{dbconn.ParamSyntax + "NEW_EMP_TYPE", obj.NEW_EMP_TYPE}
                        ,{dbconn.ParamSyntax + "CATEGORY", obj.CATEGORY}
                        ,{dbconn.ParamSyntax + "JOB", obj.JOB}
                        ,{dbconn.ParamSyntax + "APP_GRADE", obj.APP_GRADE}
                        ,{dbconn.ParamSyntax + "SCHEME", obj.SCHEME}
                        ,{dbconn.ParamSyntax + "WORKGROUP", obj.WORKGROUP}
                        ,{dbconn.ParamSyntax + "PAY_GROUP", obj.Pay_Group}
                        ,{dbconn.ParamSyntax + "NEW_SAL", obj.NEW_SAL}
                        ,{dbconn.ParamSyntax + "OLD_LEAVE_SCHEME", obj.Old_Leave_Scheme}
                        ,{dbconn.ParamSyntax + "NEW_LEAVE_SCHEME", obj.New_Leave_Scheme}
                        ,{dbconn.ParamSyntax + "MODIFY_BY", obj.MODIFY_BY}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Links the employee's request that has no career record yet (NEW_ID 0) to NEW_ID.
        /// </summary>
        public void UpdateByEmpNo(ReDesignationAndPromo obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE REDESIGNATION_PROMO SET NEW_ID = @NEW_ID, MODIFY_BY = @MODIFY_BY, MODIFY_DATE = GETDATE() " +
                " WHERE EMP_NO = @EMP_NO AND ISNULL(NEW_ID, 0) = 0";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "NEW_ID", obj.NEW_ID}
                        ,{dbconn.ParamSyntax + "MODIFY_BY", obj.MODIFY_BY}
                        ,{dbconn.ParamSyntax + "EMP_NO", obj.EMP_NO}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Removes the request that produced the career record NewID.
        /// </summary>
        public void DeleteByNewID(int NewID, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM REDESIGNATION_PROMO WHERE NEW_ID = @NEW_ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "NEW_ID", NewID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
