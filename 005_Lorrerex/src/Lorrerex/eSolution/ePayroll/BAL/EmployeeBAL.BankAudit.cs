using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// The audits of the employee bank and employer bank code changes that EmployeeBAL.Bank calls
    /// before it writes: each listed property of the new object is compared (by reflection, as
    /// string) with the stored column, and every difference becomes one Audit row, inside the
    /// caller's transaction or one of their own.
    /// </summary>
    public partial class EmployeeBAL
    {
        // property of the object -> column of the stored row
        private static readonly string[,] EmpBankAuditFields = {
            { "Bank_ID", "BANK_ID" }, { "Bank_Branch", "BANK_BRANCH" }, { "Bank_Ac_No", "BANK_AC_NO" }, { "Receiver_bank_name", "RECEIVER_BANK_NAME" },
            { "Reference_no", "REFERENCE_NO" }, { "Particular", "PARTICULAR" }, { "Curr_Code", "CURR_CODE" }, { "Amount", "AMOUNT" },
            { "Percent_", "PERCENT_" }, { "Is_Default", "IS_DEFAULT" } };

        private static readonly string[,] EmpBankGridAuditFields = {
            { "Amount", "AMOUNT" }, { "Percent_", "PERCENT_" }, { "Is_Default", "IS_DEFAULT" }, { "Curr_Code", "CURR_CODE" } };

        private static readonly string[,] EmployerBankAuditFields = {
            { "ER_BANK_CODE", "ER_BANK_CODE" }, { "BankResidentStatus", "BANKRESIDENTSTATUS" } };

        public void UpdateAuditEmpBank(Bank obj, AccessToken accesstoken, DbUtil.DbToken dbToken)
        {
            AuditChanges(obj, EmpBankAuditFields, "SELECT * FROM EMP_BNK WHERE TRANSACTIONID = @KEY", obj.TransactionID, "EMP_BNK", "Bank", accesstoken, dbToken);
        }

        /// <summary>
        /// A grid row marked for deletion (Is_Delete "1") is audited as a delete of its bank,
        /// any other as an update of the grid's columns.
        /// </summary>
        public void UpdateAuditEmpBankGrid(Bank obj, AccessToken accesstoken, DbUtil.DbToken dbToken)
        {
            if (obj.Is_Delete == "1")
            {
                Employee emp = new Employee();
                emp.No = obj.Employee.No;
                emp.Bank[0] = obj;
                DeleteAuditEmpBank(emp, accesstoken, dbToken);
            }
            else
                AuditChanges(obj, EmpBankGridAuditFields, "SELECT * FROM EMP_BNK WHERE TRANSACTIONID = @KEY", obj.TransactionID, "EMP_BNK", "Bank", accesstoken, dbToken);
        }

        public void UpdateEmployerBankCode(EmployerBankSetup obj, AccessToken accesstoken, DbUtil.DbToken dbToken)
        {
            AuditChanges(obj, EmployerBankAuditFields, "SELECT * FROM EMPLOYEE WHERE EMP_NO = @KEY", obj.EMP_NO, "EMPLOYEE", "Employer Bank", accesstoken, dbToken);
        }

        /// <summary>
        /// One DELETE row for the employee's first bank, in the form InsertAuditEmpBank writes.
        /// </summary>
        public void DeleteAuditEmpBank(Employee obj, AccessToken accesstoken, DbUtil.DbToken dbToken)
        {
            InsertAuditEmpBank(obj, accesstoken, dbToken, "DELETE");
        }

        private void AuditChanges(object obj, string[,] fields, string selectStored, object key, string tableName, string description, AccessToken accesstoken, DbUtil.DbToken dbToken)
        {
            bool bNewTransaction = false;
            try
            {
                if (zo == null)
                {
                    bNewTransaction = true;
                    this.OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                DataTable stored = new DataTable();
                zo.FillTable(selectStored.Replace("@", zo.ParamSyntax), zo.dbTrans, stored, new Dictionary<string, object> { { zo.ParamSyntax + "KEY", key } });
                if (!string.IsNullOrEmpty(zo.ErrMsg.Trim()))
                    throw new Exception(zo.ErrMsg.Trim());
                if (stored.Rows.Count > 0)
                {
                    AuditDAL auditDAL = new AuditDAL();
                    for (int i = 0; i < fields.GetLength(0); i++)
                    {
                        System.Reflection.PropertyInfo property = obj.GetType().GetProperty(fields[i, 0]);
                        if (property == null || !stored.Columns.Contains(fields[i, 1]))
                            continue;
                        object newvalue = property.GetValue(obj, new object[] { }) ?? "";
                        object oldvalue = stored.Rows[0][fields[i, 1]] == DBNull.Value ? "" : stored.Rows[0][fields[i, 1]];
                        if (newvalue is double || oldvalue is double)
                        {
                            double n, p;
                            if (double.TryParse(newvalue.ToString(), out n) && double.TryParse(oldvalue.ToString(), out p) && n == p)
                                continue;
                        }
                        if (newvalue.ToString().Trim().CompareTo(oldvalue.ToString().Trim()) == 0)
                            continue;
                        Audit o = new Audit();
                        o.NewValue = newvalue.ToString().Trim();
                        o.OldValue = oldvalue.ToString().Trim();
                        o.Operation = "UPDATE";
                        o.Description = description;
                        o.TranStamp = DateTime.Now;
                        o.User.UserID = accesstoken.User.UserID;
                        o.Empno = stored.Columns.Contains("EMP_NO") ? stored.Rows[0]["EMP_NO"].ToString().Trim() : string.Empty;
                        o.TableName = tableName;
                        o.FieldName = fields[i, 1];
                        auditDAL.InsertWithEmpNo(o, zo, false);
                    }
                }
                if (bNewTransaction)
                    zo.TransCommit();
            }
            catch (Exception ex)
            {
                if (bNewTransaction)
                    zo.TransRollback();
                throw ex;
            }
            finally
            {
                if (bNewTransaction)
                    this.CloseDB();
            }
        }
    }
}
