using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for PAYMESSAGE: per employee and period, the two payslip remarks and the CPF,
    /// voluntary CPF and net wage before (ORI_*) and after a manual change of the pay record.
    /// </summary>
    public class PayMessageDAL
    {
        public const string tablename = "PAYMESSAGE";
        public PayMessageDAL() { }

        /// <summary>
        /// How many rows the employee already has for the period.
        /// </summary>
        public int ChekDuplicate(PayMessage obj, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM PAYMESSAGE WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, GetKeyParam(obj, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        public DataTable LoadByKey(PayMessage obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM PAYMESSAGE WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, GetKeyParam(obj, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void Insert(PayMessage obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO PAYMESSAGE (EMPCODE, PERIOD, REMARK1, REMARK2, CPFEE, CPFER, VOLEE, VOLER, NET_WAGE, " +
                " ORI_CPFEE, ORI_CPFER, ORI_VOLEE, ORI_VOLER, ORI_NETWAGE, ORT_TOTAL_CPF) VALUES (@EMPCODE, @PERIOD, @REMARK1, @REMARK2, " +
                " @CPFEE, @CPFER, @VOLEE, @VOLER, @NET_WAGE, @ORI_CPFEE, @ORI_CPFER, @ORI_VOLEE, @ORI_VOLER, @ORI_NETWAGE, @ORT_TOTAL_CPF)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, GetParam(obj, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateByKey(PayMessage obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE PAYMESSAGE SET REMARK1 = @REMARK1, REMARK2 = @REMARK2, CPFEE = @CPFEE, CPFER = @CPFER, VOLEE = @VOLEE, " +
                " VOLER = @VOLER, NET_WAGE = @NET_WAGE, ORI_CPFEE = @ORI_CPFEE, ORI_CPFER = @ORI_CPFER, ORI_VOLEE = @ORI_VOLEE, " +
                " ORI_VOLER = @ORI_VOLER, ORI_NETWAGE = @ORI_NETWAGE, ORT_TOTAL_CPF = @ORT_TOTAL_CPF WHERE EMPCODE = @EMPCODE AND PERIOD = @PERIOD";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, GetParam(obj, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        private Dictionary<string, object> GetKeyParam(PayMessage obj, DbConnect dbconn)
        {
            return new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMPCODE", obj.EMPCODE}
                        ,{dbconn.ParamSyntax + "PERIOD", obj.Period.Value}
            };
        }

        private Dictionary<string, object> GetParam(PayMessage obj, DbConnect dbconn)
        {
            Dictionary<string, object> param = GetKeyParam(obj, dbconn);
            param.Add(dbconn.ParamSyntax + "REMARK1", obj.REMARK1);
            param.Add(dbconn.ParamSyntax + "REMARK2", obj.REMARK2);
            param.Add(dbconn.ParamSyntax + "CPFEE", obj.CPFEE);
            param.Add(dbconn.ParamSyntax + "CPFER", obj.CPFER);
            param.Add(dbconn.ParamSyntax + "VOLEE", obj.VOLEE);
            param.Add(dbconn.ParamSyntax + "VOLER", obj.VOLER);
            param.Add(dbconn.ParamSyntax + "NET_WAGE", obj.NET_WAGE);
            param.Add(dbconn.ParamSyntax + "ORI_CPFEE", obj.ORI_CPFEE);
            param.Add(dbconn.ParamSyntax + "ORI_CPFER", obj.ORI_CPFER);
            param.Add(dbconn.ParamSyntax + "ORI_VOLEE", obj.ORI_VOLEE);
            param.Add(dbconn.ParamSyntax + "ORI_VOLER", obj.ORI_VOLER);
            param.Add(dbconn.ParamSyntax + "ORI_NETWAGE", obj.ORI_NETWAGE);
            param.Add(dbconn.ParamSyntax + "ORT_TOTAL_CPF", obj.ORT_TOTAL_CPF);
            return param;
        }
    }
}
