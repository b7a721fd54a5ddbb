/*
 * Looks up a general-ledger code for a pay code by joining GLHEADER to GLBODY on LINE. It filters
 * on the pay code, the category and a debit/credit flag taken from the sign of the amount.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Data;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLHEADREDAL
    {
        Dictionary<String, Object> param;

        public const string tablename = "GLHEADER";
        public GLHEADREDAL() { }


        public String GetGLCode(String Category, Decimal Amount, String PayCode, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            String strGLCode = String.Empty;
            String Debit_Credit = "";
            // A positive amount selects "D", while zero or a negative amount selects "C". For
            // example, 150 gives "D", and both 0 and -20 give "C".
            if (Amount > 0)
                Debit_Credit = "D";
            else
                Debit_Credit = "C";

            String cQuery = "SELECT GLCODE FROM GLHEADER, GLBODY WHERE GLHEADER.LINE = GLBODY.LINE AND GLBODY.ALLOW_DED_CODE = @PayCode "
                            + " AND GLHEADER.DEBIT_CREDIT = @Debit_Credit AND GLHEADER.CATEGORY = @Category ";           

            // Rewrites each @ into the connection's parameter prefix so the placeholders match the
            // dictionary keys.
            cQuery = cQuery.Replace(@"@", dbconn.ParamSyntax);

            param = new Dictionary<String, Object> { { dbconn.ParamSyntax + "PayCode", PayCode }, { dbconn.ParamSyntax + "Debit_Credit", Debit_Credit }, { dbconn.ParamSyntax + "Category", Category } };

                
            Boolean blnResult = dbconn.FillTable(cQuery, dbconn.dbTrans, dt, param);

            // With no match the empty string is returned. With several matches, the first row the
            // database returns wins, since there is no ORDER BY.
            if (dt.Rows.Count != 0)
                strGLCode = dt.Rows[0]["GLCODE"].ToString();

            return strGLCode;
        }


    }
}
