/*
 * Part of the ExportImportBAL business layer for external integration: it holds a process-wide
 * audit timestamp, private string constants for API actions and record kinds, and AutoInsertCode.
 * AutoInsertCode resolves a category by looking up the given code-complete value in a preloaded
 * category table and stops if none matches. It then checks a preloaded table of existing codes for
 * the same code and category. Only when that pair is new does it insert the code through CodeDAL
 * and write one INSERT audit row through AuditDAL, both on the DbConnect the caller supplies.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Linq;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
using System.IO.Compression;
using Renci.SshNet;
using System.Data.SqlClient;
using Lorrerex.Misc;
using Newtonsoft.Json;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL : BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Set once when the type is first used, not per call, so every audit row stamped with it
        /// shares the same timestamp until the process restarts.
        /// </summary>
        public static DateTime AuditDateTime = DateTime.Now;

        /// <summary>
        /// Being a private nested class, it is visible to every part of the partial ExportImportBAL
        /// class and to nothing else.
        /// </summary>
        private static class ApiAction
        {
            public const string New = "NEW";
            public const string Update = "UPDATE";
            public const string Delete = "DELETE";
            /// <summary>
            /// Fail and Success are mixed case while the other values are upper case, so exact
            /// string comparisons against them must use this casing.
            /// </summary>
            public const string Fail = "Fail";
            public const string Success = "Success";
            public const string Employee = "EMPLOYEE";
            public const string Code = "CODE";
            public const string EmployeeAllowance = "EMP_ALW";
            public const string Career = "EMP_PROS";
            public const string EmpBank = "EMP_BNK";
        }

        #region External_Integration

        /// <summary>
        /// Both DataTables are read here but never changed, so a code inserted by an earlier call
        /// is seen by the duplicate check only if the caller refreshes dtCodeAll.
        /// </summary>
        private void AutoInsertCode(DataTable dtCodeAll, DataTable dtCodeCategory, string Code, string Description, string CodeComplete, string Period, string Cycle, string CreateFrom,
            DbConnect DbConn)
        {
            ePayroll.DAL.CodeDAL codeAccess = new ePayroll.DAL.CodeDAL();
            ePayroll.DAL.CategoryDAL catAccess = new Lorrerex.eSolution.ePayroll.DAL.CategoryDAL();
            ePayroll.BO.Code codeobj = new ePayroll.BO.Code();
            codeobj.CODE = Code;
            codeobj.DESC = Description;
            codeobj.IsActive = 1;
            ePayroll.BO.Category catobj = new Lorrerex.eSolution.ePayroll.BO.Category();

            // A blank description falls back to the code, so code "ABC" with description "  " is
            // stored with DESC "ABC".
            if (codeobj.DESC.Trim() == string.Empty)
                codeobj.DESC = Code;

            // Either code-complete column matches after trimming, ignoring case; CodeComplete
            // itself is not trimmed, so " X" never matches "X", and a null CodeComplete matches a
            // row whose column is null.
            var row = dtCodeCategory.AsEnumerable()
                   .FirstOrDefault(r =>
                       string.Equals(r.Field<string>("CODE_COMPLETE1")?.Trim(), CodeComplete, StringComparison.OrdinalIgnoreCase) ||
                       string.Equals(r.Field<string>("CODE_COMPLETE2")?.Trim(), CodeComplete, StringComparison.OrdinalIgnoreCase));

            // With no matching category the method returns before any insert or audit.
            if (row != null)
            {
                catobj.Code = row["CODE"].ToString().Trim();
                codeobj.Category.Code = catobj.Code;
                codeobj.CodeComplete1 = CodeComplete;
                codeobj.CodeComplete2 = CodeComplete;
                codeobj.GroupCode = row["GROUPCODE"].ToString().Trim();
            }
            else
                return;

            // The duplicate check trims code and category and ignores case: code "abc " in
            // category "a1" counts as existing when a row holds "ABC" and "A1", and then nothing
            // is inserted or audited.
            var row1 = dtCodeAll.AsEnumerable()
                   .FirstOrDefault(r =>
                       string.Equals(r.Field<string>("CODE")?.Trim(), Code?.Trim(), StringComparison.OrdinalIgnoreCase) &&
                       string.Equals(r.Field<string>("CATEGORY")?.Trim(), catobj.Code?.Trim(), StringComparison.OrdinalIgnoreCase));

            if (row1 == null)
            {
                codeAccess.Insert(codeobj, DbConn);

                //Audit
                ePayroll.DAL.AuditDAL auditObj = new ePayroll.DAL.AuditDAL();
                ePayroll.BO.Audit bo = new ePayroll.BO.Audit();

                bo.NewValue = codeobj.CODE;
                bo.Operation = "INSERT";
                bo.Description = $"INSERT CODE - {CreateFrom}";
                // Stamped with the current time on each call, not with the shared AuditDateTime.
                bo.TranStamp = DateTime.Now;
                bo.User.UserID = AuditUser;
                bo.TableName = "CODE";

                bo.Otherdesciption = $"CATEGORY [ {codeobj.Category.Code} ]";
                bo.FieldName = "CODE";
                bo.Period.Value = Period;
                bo.Cycle.Code = Cycle;
                auditObj.Insert(bo, DbConn);
            }
        }

        #endregion
    }
}
