using System.Collections.Generic;
using System.Web;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class csWebExportMod
    {
        /// <summary>
        /// Checks the rows of one imported file (its temp table) before they go to TABLE_REF: a
        /// blank employee number or amount, and an employee number the employee table lacks, each
        /// log their first occurrence in the error log table, as the allowance import does.
        /// </summary>
        private static void validateDataImport(string sTempTable, string sFileName, string userid, string fldempcode, string fldamt, string tblErrLog)
        {
            DbConnect DbConn = HttpContext.Current.Session["CPF_DbConn"] as DbConnect;
            if (DbConn == null)
            {
                DbConn = new DbConnect();
                if (!DbConn.OpenConnection(csReportFlex.GetDataConnToken())) return;
            }
            Dictionary<string, object> param = new Dictionary<string, object> {
                { DbConn.ParamSyntax + "FILEIMPNAME", sFileName }, { DbConn.ParamSyntax + "TEMPTBLNAME", sTempTable }, { DbConn.ParamSyntax + "USERID", userid } };
            string insert = " Insert into " + tblErrLog + " (FILEIMPNAME, TEMPTBLNAME, USERID, ERRORMSG)  Select top 1 " + DbConn.ParamSyntax + "FILEIMPNAME, " + DbConn.ParamSyntax + "TEMPTBLNAME, " + DbConn.ParamSyntax + "USERID, ";
            DbConn.ExecuteNonQuery(insert + "'Employee No and amount could not be blank. Please check your file.'  from  " + sTempTable
                + " Where ( Isnull(" + QuoteIdentifier(fldempcode) + ",space(0)) = space(0) ) or ( " + QuoteIdentifier(fldamt) + " is null )  ", DbConn.dbTrans, param);
            DbConn.ExecuteNonQuery(insert + "Isnull(" + QuoteIdentifier(fldempcode) + ",space(0)) + ' is not exist in employee record. Please check your file.'  from  " + sTempTable
                + " Where Isnull(" + QuoteIdentifier(fldempcode) + ",space(0)) not in (Select isnull(Emp_No,space(0)) from employee)  ", DbConn.dbTrans, param);
        }
    }
}
