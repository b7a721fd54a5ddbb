/*
 * Provides the database access for several general-ledger setup tables and builds a fixed-column
 * text export from a result table. Each table follows one pattern. OpenTable and GetByID load rows
 * into a named table in DbConn's data set. SaveTable inserts with provider-prefixed parameters.
 * UpdateTable and DeleteTable build their statements through DbConn's builders. CheckDuplicate
 * makes its statement fail when a row with the same key already exists. GLExport_Export matches
 * every result row against every OUTGL_D format row and appends one padded or truncated field per
 * format row, using the private helpers below to hold each field to its column width.
 */
using FlexCel.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Lorrerex.DbUtil;
using DataAccess;
using System.Linq;
using Lorrerex.Solution.Shared;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        #region JobGradeLocationProvision
        /// <summary>
        /// Loads every job grade and location row into the data-set table named sTableName. On
        /// failure it returns false without copying DbConn.ErrMsg into ErrMsg, unlike GetByID.
        /// </summary>
        public  bool GL_PROVISION_VARIABLE_SETUP_OpenTable(ref DbConnect DbConn, string sTableName)
        {
            // JOBLOCATION_CODE joins the two keys after RTRIM, so grade 'G1 ' and location 'KL'
            // give 'G1KL'. The LEFT JOIN keeps rows that have no CODE entry of category LOC. For
            // those rows CODE.[DESC] is NULL, and under SQL Server's default null concatenation
            // the whole JOBLOCATION_DESCRIPTION is NULL. Dates come back as text from
            // dbo.formatDateTime, not as DateTime values.
            string LstrSqlStmt = @"SELECT
    JOBGRADE_CODE,LOCATION_CODE, RTRIM(JOBGRADE_CODE)+RTRIM(LOCATION_CODE) AS JOBLOCATION_CODE, RTRIM(JOBGRADE_CODE)+CODE.[DESC] AS JOBLOCATION_DESCRIPTION, VB_QUANTUM, CREATED_BY, 
    dbo.formatDateTime(CREATED_DATE) CREATED_DATE,
    CHANGED_BY, dbo.formatDateTime(CHANGED_DATE) CHANGED_DATE
    FROM
    GL_PROVISION_VARIABLE_SETUP
    LEFT JOIN CODE ON CODE.CODE=LOCATION_CODE AND CATEGORY='LOC'
    ORDER BY JOBGRADE_CODE,JOBLOCATION_DESCRIPTION";

            if (!DbConn.OpenTable(LstrSqlStmt, sTableName))
                return false;

            return true;
        }

        /// <summary>
        /// Inserts one job grade/location row. Every named key must be present in parameter,
        /// because a missing key throws KeyNotFoundException; a null value is sent as an empty
        /// string rather than a database NULL.
        /// </summary>
        public  bool GL_PROVISION_VARIABLE_SETUP_SaveTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string LstrSqlStmt = "INSERT INTO GL_PROVISION_VARIABLE_SETUP (JOBGRADE_CODE,LOCATION_CODE,VB_QUANTUM,CREATED_BY, CREATED_DATE)"
                               + " VALUES (@JOBGRADE_CODE, @LOCATION_CODE, @VB_QUANTUM, @CREATED_BY, @CREATED_DATE)";
            // The statement is written with '@' placeholders and rewritten to the provider's
            // prefix held in DbConn.ParamSyntax. Every '@' in the text is replaced, so the
            // statement must contain no other '@'. The argument keys below are built with the same
            // prefix so they match the rewritten placeholders.
            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "JOBGRADE_CODE", parameter["JOBGRADE_CODE"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "LOCATION_CODE", parameter["LOCATION_CODE"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "VB_QUANTUM", parameter["VB_QUANTUM"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CREATED_BY", parameter["CREATED_BY"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CREATED_DATE", parameter["CREATED_DATE"]?.ToString() ?? string.Empty},
            };
            // The transaction flag given here is the literal true, whatever bWithTrans holds.
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, true, args);
            if (!bRet) ErrMsg = DbConn.ErrMsg;
            return bRet;

        }

        /// <summary>
        /// Updates GL_PROVISION_VARIABLE_SETUP rows. The dictionary parameter holds the columns to
        /// set, and condition holds the columns that select the rows.
        /// </summary>
        public  bool GL_PROVISION_VARIABLE_SETUP_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {

            // The statement and its argument dictionary are both derived from the same two
            // dictionaries. Changing either dictionary between these two calls would leave
            // placeholders and arguments out of step.
            string LstrSqlStmt = DbConn.PrepareUpdateStatement("GL_PROVISION_VARIABLE_SETUP", parameter, condition);
            // GetParamDictionary gets DbConn.ConditionText together with the condition, the same
            // DbConn setting the builder works with, so both calls should run on the same DbConn.
            Dictionary<string, object> param = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, bWithTrans, param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads the row for one grade and location pair into sTableName. JOBLOCATION_CODE is built
        /// exactly as in OpenTable, so the two results can be matched on it.
        /// </summary>
        public  bool GL_PROVISION_VARIABLE_SETUP_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            // Key values are inlined as quoted literals after SqlStringValue doubles each single
            // quote. A missing JOBGRADE_CODE or LOCATION_CODE key in condition throws
            // KeyNotFoundException.
            string LstrSqlStmt = "SELECT JOBGRADE_CODE,LOCATION_CODE,(RTRIM(JOBGRADE_CODE)+RTRIM(LOCATION_CODE)) AS JOBLOCATION_CODE,VB_QUANTUM FROM GL_PROVISION_VARIABLE_SETUP"
                                + " WHERE JOBGRADE_CODE = '" + SqlStringValue(condition["JOBGRADE_CODE"]) + "' AND LOCATION_CODE='" + SqlStringValue(condition["LOCATION_CODE"]) + "'";

            bool bRet = DbConn.OpenTable(LstrSqlStmt, sTableName);
            if (!bRet) ErrMsg = DbConn.ErrMsg;
            return bRet;
        }

        /// <summary>
        /// Deletes the GL_PROVISION_VARIABLE_SETUP rows matched by param. Here param serves only as
        /// the condition, and the same dictionary feeds both the statement builder and the argument
        /// builder.
        /// </summary>
        public  bool GL_PROVISION_VARIABLE_SETUP_DeleteTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {

            string LstrSqlStmt = DbConn.PrepareDeleteStatement("GL_PROVISION_VARIABLE_SETUP", param);
            Dictionary<string, object> paramdict = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, bWithTrans, paramdict);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Succeeds only when no row has this grade and location pair. A match reaches RAISERROR,
        /// so the result shows up as a failed execution rather than as data. ErrMsg is not set
        /// here.
        /// </summary>
        public  bool GL_PROVISION_VARIABLE_SETUP_CheckDuplicate(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            // Severity 16 is high enough for the client to receive the raise as an error; levels
            // 10 and below would arrive only as an informational message.
            string LstrSqlStmt = "IF EXISTS (SELECT NULL FROM GL_PROVISION_VARIABLE_SETUP WHERE " + " [JOBGRADE_CODE] = @JOBGRADE_CODE AND [LOCATION_CODE]=@LOCATION_CODE) BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";
            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "JOBGRADE_CODE", parameter["JOBGRADE_CODE"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "LOCATION_CODE", parameter["LOCATION_CODE"]?.ToString() ?? string.Empty},
            };

            // Any execution failure returns false here, not only a duplicate, so a connection or
            // syntax error looks the same as an existing key to the caller.
            if (!DbConn.ExecuteNonQuery(LstrSqlStmt, true, args)) return false;

            return true;
        }
        #endregion

        #region TargetProvision

        /// <summary>
        /// Loads every target row with the employee's name. The comma join with its WHERE clause
        /// acts as an inner join, so a target whose EMPCODE has no matching EMPLOYEE.EMP_NO is left
        /// out. With no ORDER BY, rows come back in whatever order the server returns.
        /// </summary>
        public  bool GL_PROVISION_TARGET_SETUP_OpenTable(ref DbConnect DbConn, string sTableName)
        {
            string LstrSqlStmt = @"SELECT
    EMPCODE,EMPLOYEE.EMP_NAME, TARGET_AMOUNT,TB_QUANTUM, CREATED_BY,
    dbo.formatDateTime(CREATED_DATE) CREATED_DATE,
    CHANGED_BY, dbo.formatDateTime(CHANGED_DATE) CHANGED_DATE
FROM
    GL_PROVISION_TARGET_SETUP,EMPLOYEE WHERE GL_PROVISION_TARGET_SETUP.EMPCODE=EMPLOYEE.EMP_NO
";

            if (!DbConn.OpenTable(LstrSqlStmt, sTableName))
                return false;

            return true;
        }

        /// <summary>
        /// Inserts one per-employee target. TARGET_AMOUNT and TB_QUANTUM are passed as strings like
        /// every other value, so their conversion to the column types happens on the database side.
        /// </summary>
        public  bool GL_PROVISION_TARGET_SETUP_SaveTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string LstrSqlStmt = "INSERT INTO GL_PROVISION_TARGET_SETUP (EMPCODE,TARGET_AMOUNT,TB_QUANTUM,CREATED_BY, CREATED_DATE)"
                               + " VALUES (@EMPCODE, @TARGET_AMOUNT, @TB_QUANTUM, @CREATED_BY, @CREATED_DATE)";
            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "EMPCODE", parameter["EMPCODE"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "TARGET_AMOUNT", parameter["TARGET_AMOUNT"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "TB_QUANTUM", parameter["TB_QUANTUM"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CREATED_BY", parameter["CREATED_BY"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CREATED_DATE", parameter["CREATED_DATE"]?.ToString() ?? string.Empty},
            };
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, true, args);
            if (!bRet) ErrMsg = DbConn.ErrMsg;
            return bRet;

        }

        /// <summary>
        /// Follows the same update path as the job grade version, against
        /// GL_PROVISION_TARGET_SETUP. Which columns change and which rows match depend entirely on
        /// the keys of parameter and condition.
        /// </summary>
        public  bool GL_PROVISION_TARGET_SETUP_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {

            string LstrSqlStmt = DbConn.PrepareUpdateStatement("GL_PROVISION_TARGET_SETUP", parameter, condition);
            Dictionary<string, object> param = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, bWithTrans, param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads the target for one employee. EMPCODE is the only key here, matching the
        /// single-column duplicate test below.
        /// </summary>
        public  bool GL_PROVISION_TARGET_SETUP_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            // The EMPCODE value is escaped by SqlStringValue before being placed inside the
            // quotes.
            string LstrSqlStmt = "SELECT EMPCODE,TARGET_AMOUNT,TB_QUANTUM FROM GL_PROVISION_TARGET_SETUP"
                                + " WHERE EMPCODE = '" + SqlStringValue(condition["EMPCODE"]) + "'";

            bool bRet = DbConn.OpenTable(LstrSqlStmt, sTableName);
            if (!bRet) ErrMsg = DbConn.ErrMsg;
            return bRet;
        }

        /// <summary>
        /// Deletes target rows matched by param, through the same builder pair as the other
        /// DeleteTable methods.
        /// </summary>
        public  bool GL_PROVISION_TARGET_SETUP_DeleteTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {

            string LstrSqlStmt = DbConn.PrepareDeleteStatement("GL_PROVISION_TARGET_SETUP", param);
            Dictionary<string, object> paramdict = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, bWithTrans, paramdict);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Fails when a target already exists for the employee. Each employee therefore holds at
        /// most one target as long as every insert is preceded by this check.
        /// </summary>
        public  bool GL_PROVISION_TARGET_SETUP_CheckDuplicate(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            string LstrSqlStmt = "IF EXISTS (SELECT NULL FROM GL_PROVISION_TARGET_SETUP WHERE " + " [EMPCODE] = @EMPCODE) BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";
            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "EMPCODE", parameter["EMPCODE"]?.ToString() ?? string.Empty},
            };

            if (!DbConn.ExecuteNonQuery(LstrSqlStmt, true, args)) return false;

            return true;
        }
        #endregion

        #region ADDBONUCPF
        /// <summary>
        /// Loads all GL_BONUCPFER_SETUP rows, sorted by ALLW_DED_CODE and then by GLCODE.
        /// </summary>
        public  bool GL_BONUCPFER_SETUP_OpenTable(ref DbConnect DbConn, string sTableName)
        {
            string LstrSqlStmt = @"SELECT
    ALLW_DED_CODE,GLCODE,CREATED_BY, 
    dbo.formatDateTime(CREATED_DATE) CREATED_DATE,
    CHANGED_BY, dbo.formatDateTime(CHANGED_DATE) CHANGED_DATE
    FROM
    GL_BONUCPFER_SETUP
    ORDER BY ALLW_DED_CODE,GLCODE";

            if (!DbConn.OpenTable(LstrSqlStmt, sTableName))
                return false;

            return true;
        }

        /// <summary>
        /// Inserts one ALLW_DED_CODE to GLCODE mapping. Only ALLW_DED_CODE is tested by the
        /// duplicate check and used by GetByID, so the same GLCODE may appear on several rows.
        /// </summary>
        public  bool GL_BONUCPFER_SETUP_SaveTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string LstrSqlStmt = "INSERT INTO GL_BONUCPFER_SETUP (ALLW_DED_CODE,GLCODE,CREATED_BY, CREATED_DATE)"
                               + " VALUES (@ALLW_DED_CODE, @GLCODE, @CREATED_BY, @CREATED_DATE)";
            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "ALLW_DED_CODE", parameter["ALLW_DED_CODE"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "GLCODE", parameter["GLCODE"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CREATED_BY", parameter["CREATED_BY"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CREATED_DATE", parameter["CREATED_DATE"]?.ToString() ?? string.Empty},
            };
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, true, args);
            if (!bRet) ErrMsg = DbConn.ErrMsg;
            return bRet;

        }

        /// <summary>
        /// Updates GL_BONUCPFER_SETUP through the shared statement and argument builders, with
        /// bWithTrans passed on as given.
        /// </summary>
        public  bool GL_BONUCPFER_SETUP_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {

            string LstrSqlStmt = DbConn.PrepareUpdateStatement("GL_BONUCPFER_SETUP", parameter, condition);
            Dictionary<string, object> param = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, bWithTrans, param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads the mapping for one ALLW_DED_CODE, escaped and inlined as a literal.
        /// </summary>
        public  bool GL_BONUCPFER_SETUP_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            string LstrSqlStmt = "SELECT ALLW_DED_CODE,GLCODE FROM GL_BONUCPFER_SETUP"
                                + " WHERE ALLW_DED_CODE = '" + SqlStringValue(condition["ALLW_DED_CODE"]) + "'";
            bool bRet = DbConn.OpenTable(LstrSqlStmt, sTableName);
            if (!bRet) ErrMsg = DbConn.ErrMsg;
            return bRet;
        }

        /// <summary>
        /// Deletes GL_BONUCPFER_SETUP rows matched by param, passing bWithTrans on to
        /// ExecuteNonQuery.
        /// </summary>
        public  bool GL_BONUCPFER_SETUP_DeleteTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {

            string LstrSqlStmt = DbConn.PrepareDeleteStatement("GL_BONUCPFER_SETUP", param);
            Dictionary<string, object> paramdict = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, bWithTrans, paramdict);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Fails when ALLW_DED_CODE is already mapped, whatever GLCODE the existing row holds.
        /// </summary>
        public  bool GL_BONUCPFER_SETUP_CheckDuplicate(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            string LstrSqlStmt = "IF EXISTS (SELECT NULL FROM GL_BONUCPFER_SETUP WHERE " + " [ALLW_DED_CODE] = @ALLW_DED_CODE) BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";
            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "ALLW_DED_CODE", parameter["ALLW_DED_CODE"]?.ToString() ?? string.Empty},
            };

            if (!DbConn.ExecuteNonQuery(LstrSqlStmt, true, args)) return false;

            return true;
        }
        #endregion

        #region DimensionCode

        /// <summary>
        /// Loads every dimension mapping. Each row keys DEPARTMENT_CODE, CATEGORY_CODE and
        /// COSTCENTRE_CODE to the four DIM columns plus IS_FUNDING.
        /// </summary>
        public  bool GLDimensionCodeMapping_OpenTable(ref DbConnect DbConn, string sTableName)
        {
            string LstrSqlStmt = @"SELECT
    DEPARTMENT_CODE,CATEGORY_CODE,COSTCENTRE_CODE, DIM6_DEPT_CODE, DIM1_COSTCENTRE_CODE, DIM2_ACTIVITY_CODE, DIM3_FUND_CODE, CREATED_BY,
    dbo.formatDateTime(CREATED_DATE) CREATED_DATE,
    CHANGED_BY, dbo.formatDateTime(CHANGED_DATE) CHANGED_DATE,
    IS_FUNDING
FROM
    GL_DimensionCode_MAPPING
";

            if (!DbConn.OpenTable(LstrSqlStmt, sTableName))
                return false;

            return true;
        }

        /// <summary>
        /// Inserts one dimension mapping. Unlike the other SaveTable methods, values go through as
        /// the raw objects from parameter, with no string conversion or null replacement, so
        /// IS_FUNDING and the dates keep their .NET types.
        /// </summary>
        public  bool GLDimensionCodeMapping_SaveTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string LstrSqlStmt = @"INSERT INTO GL_DimensionCode_MAPPING (DEPARTMENT_CODE,
CATEGORY_CODE,
COSTCENTRE_CODE,
DIM6_DEPT_CODE,
DIM1_COSTCENTRE_CODE,
DIM2_ACTIVITY_CODE,
DIM3_FUND_CODE,
CREATED_BY,
CREATED_DATE,
IS_FUNDING) 
VALUES (@DEPARTMENT_CODE, 
@CATEGORY_CODE,
@COSTCENTRE_CODE,
@DIM6_DEPT_CODE,
@DIM1_COSTCENTRE_CODE,
@DIM2_ACTIVITY_CODE,
@DIM3_FUND_CODE,
@CREATED_BY,
@CREATED_DATE,
@IS_FUNDING)";

            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "DEPARTMENT_CODE",parameter["DEPARTMENT_CODE"]},
                {DbConn.ParamSyntax + "CATEGORY_CODE",parameter["CATEGORY_CODE"]},
                {DbConn.ParamSyntax + "COSTCENTRE_CODE",parameter["COSTCENTRE_CODE"]},
                {DbConn.ParamSyntax + "DIM6_DEPT_CODE",parameter["DIM6_DEPT_CODE"]},
                {DbConn.ParamSyntax + "DIM1_COSTCENTRE_CODE",parameter["DIM1_COSTCENTRE_CODE"]},
                {DbConn.ParamSyntax + "DIM2_ACTIVITY_CODE",parameter["DIM2_ACTIVITY_CODE"]},
                {DbConn.ParamSyntax + "DIM3_FUND_CODE",parameter["DIM3_FUND_CODE"]},
                {DbConn.ParamSyntax + "CREATED_BY",parameter["CREATED_BY"]},
                {DbConn.ParamSyntax + "CREATED_DATE",parameter["CREATED_DATE"]},
                {DbConn.ParamSyntax + "IS_FUNDING",parameter["IS_FUNDING"]},
            };

            // This call passes DbConn.dbTrans, the connection's current transaction, in place of a
            // flag. A failure here leaves ErrMsg unchanged.
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, DbConn.dbTrans, args);
            args = null;
            return bRet;
        }

        /// <summary>
        /// Updates GL_DimensionCode_MAPPING. The three key columns belong in condition if the
        /// update is meant to touch a single mapping.
        /// </summary>
        public  bool GLDimensionCodeMapping_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {
            string LstrSqlStmt = DbConn.PrepareUpdateStatement("GL_DimensionCode_MAPPING", parameter, condition);
            Dictionary<string, object> param = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, bWithTrans, param);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Loads one mapping by its three-part key. A row is returned only when all three parts
        /// match.
        /// </summary>
        public  bool GLDimensionCodeMapping_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            // Each of the three key parts is escaped separately, and the closing quote of one part
            // opens the AND clause of the next.
            string LstrSqlStmt = "SELECT DEPARTMENT_CODE,CATEGORY_CODE,COSTCENTRE_CODE,DIM6_DEPT_CODE,DIM1_COSTCENTRE_CODE,DIM2_ACTIVITY_CODE,DIM3_FUND_CODE,IS_FUNDING FROM GL_DimensionCode_MAPPING"
                                + " WHERE DEPARTMENT_CODE='" + SqlStringValue(condition["DEPARTMENT_CODE"]) + "' AND CATEGORY_CODE = '" + SqlStringValue(condition["CATEGORY_CODE"])
                                + "' AND COSTCENTRE_CODE = '" + SqlStringValue(condition["COSTCENTRE_CODE"]) + "'";

            bool bRet = DbConn.OpenTable(LstrSqlStmt, sTableName);
            if (!bRet) ErrMsg = DbConn.ErrMsg;
            return bRet;
        }

        /// <summary>
        /// Deletes dimension mappings matched by param, passing bWithTrans on to ExecuteNonQuery.
        /// </summary>
        public  bool GLDimensionCodeMapping_DeleteTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string LstrSqlStmt = DbConn.PrepareDeleteStatement("GL_DimensionCode_MAPPING", param);
            Dictionary<string, object> paramdict = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, bWithTrans, paramdict);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Tests the same three-part key that GetByID uses, so a mapping that passes this check
        /// cannot share its key with an existing row.
        /// </summary>
        public  bool GLDimensionCodeMapping_CheckDuplicate(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            string LstrSqlStmt = "IF EXISTS (SELECT NULL FROM GL_DimensionCode_MAPPING WHERE " + " [DEPARTMENT_CODE] = @DEPARTMENT_CODE AND [CATEGORY_CODE] = @CATEGORY_CODE AND [COSTCENTRE_CODE] = @COSTCENTRE_CODE) BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";
            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "DEPARTMENT_CODE", parameter["DEPARTMENT_CODE"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CATEGORY_CODE", parameter["CATEGORY_CODE"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "COSTCENTRE_CODE", parameter["COSTCENTRE_CODE"]?.ToString() ?? string.Empty},
            };

            if (!DbConn.ExecuteNonQuery(LstrSqlStmt, true, args)) return false;

            return true;
        }
        #endregion

        #region FinancialPeriod

        /// <summary>
        /// Loads the whole GL_FinPeriod table with a month name added. On failure, ErrMsg receives
        /// DbConn.ErrMsg.
        /// </summary>
        public  bool GetGLFinancialPeriod(ref DbConnect DbConn, string sTable)
        {
            // The CASE has no ELSE, so a CALENDAR_MONTH outside 1 to 12, or NULL, yields a NULL
            // CALENDAR_MONTH_DESC; for example, 3 gives 'March'.
            string strSQLStatement = @"select *,CASE WHEN CALENDAR_MONTH=1 THEN 'January'
 WHEN CALENDAR_MONTH = 2 THEN 'February'
 WHEN CALENDAR_MONTH = 3 THEN 'March'
 WHEN CALENDAR_MONTH = 4 THEN 'April'
 WHEN CALENDAR_MONTH = 5 THEN 'May'
 WHEN CALENDAR_MONTH = 6 THEN 'June'
 WHEN CALENDAR_MONTH = 7 THEN 'July'
 WHEN CALENDAR_MONTH = 8 THEN 'August'
 WHEN CALENDAR_MONTH = 9 THEN 'September'
 WHEN CALENDAR_MONTH = 10 THEN 'October'
 WHEN CALENDAR_MONTH = 11 THEN 'November'
 WHEN CALENDAR_MONTH = 12 THEN 'December' END
 As CALENDAR_MONTH_DESC
 from GL_FinPeriod";
            bool bRet = DbConn.OpenTable(strSQLStatement, sTable);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        public  bool GLFinancialPeriod_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            // ID is taken from condition and inlined as a quoted, escaped literal, like the text
            // keys elsewhere.
            string LstrSqlStmt = "SELECT * FROM GL_FinPeriod"
                                + " WHERE [ID] = '" + SqlStringValue(condition["ID"]) + "'";

            bool bRet = DbConn.OpenTable(LstrSqlStmt, sTableName);
            if (!bRet) ErrMsg = DbConn.ErrMsg;
            return bRet;
        }

        /// <summary>
        /// Inserts one period row. Nothing here enforces uniqueness; the two CheckDuplicate methods
        /// below test year-and-month and FIN_PERIOD separately.
        /// </summary>
        public  bool GLFinancialPeriod_SaveTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string LstrSqlStmt = "INSERT INTO GL_FinPeriod ([CALENDAR_YEAR],[CALENDAR_MONTH],[FIN_PERIOD], CREATED_BY, CREATED_DATE)"
                               + " VALUES (@CALENDAR_YEAR, @CALENDAR_MONTH, @FIN_PERIOD, @CREATED_BY, @CREATED_DATE)";
            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "CALENDAR_YEAR", parameter["CALENDAR_YEAR"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CALENDAR_MONTH", parameter["CALENDAR_MONTH"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "FIN_PERIOD", parameter["FIN_PERIOD"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CREATED_BY", parameter["CREATED_BY"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CREATED_DATE", parameter["CREATED_DATE"]?.ToString() ?? string.Empty},
            };
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, true, args);
            if (!bRet) ErrMsg = DbConn.ErrMsg;
            return bRet;

        }

        /// <summary>
        /// The row is located by the old FIN_PERIOD held in condition, so the same call can rename
        /// the period itself. The call passes bWithTrans as the transaction flag, and it updates
        /// every row sharing that period value.
        /// </summary>
        public  bool GLFinancialPeriod_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {
            // COND_FIN_PERIOD is a separate placeholder, so the old period from condition and the
            // new one from parameter can both be bound. All five SET values are always written, so
            // omitting any of them from parameter throws KeyNotFoundException, and a null one
            // stores an empty string.
            string LstrSqlStmt = "UPDATE GL_FinPeriod SET"
                               + " [CALENDAR_YEAR] = @CALENDAR_YEAR, [CALENDAR_MONTH] = @CALENDAR_MONTH"
                               + ", [FIN_PERIOD] = @FIN_PERIOD, CHANGED_BY = @CHANGED_BY"
                               + ", CHANGED_DATE = @CHANGED_DATE"
                               + " WHERE FIN_PERIOD = @COND_FIN_PERIOD ";
            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "CALENDAR_YEAR", parameter["CALENDAR_YEAR"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CALENDAR_MONTH", parameter["CALENDAR_MONTH"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "FIN_PERIOD", parameter["FIN_PERIOD"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CHANGED_BY", parameter["CHANGED_BY"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CHANGED_DATE", parameter["CHANGED_DATE"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "COND_FIN_PERIOD", condition["FIN_PERIOD"]?.ToString() ?? string.Empty},
            };
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, bWithTrans, args);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Deletes GL_FinPeriod rows matched by param, through the shared builders.
        /// </summary>
        public  bool GLFinancialPeriod_DeleteTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {

            string LstrSqlStmt = DbConn.PrepareDeleteStatement("GL_FinPeriod", param);
            Dictionary<string, object> paramdict = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bRet = DbConn.ExecuteNonQuery(LstrSqlStmt, bWithTrans, paramdict);
            if (!bRet)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRet;
            }
            return bRet;
        }

        /// <summary>
        /// Fails when a row exists for the same CALENDAR_YEAR and CALENDAR_MONTH. Month 2 of one
        /// year does not collide with month 2 of another.
        /// </summary>
        public  bool GLFinancialPeriod_CheckDuplicateYearAndMonth(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            string LstrSqlStmt = "IF EXISTS (SELECT NULL FROM GL_FinPeriod WHERE " + "[CALENDAR_YEAR] = @CALENDAR_YEAR AND " + "[CALENDAR_MONTH] = @CALENDAR_MONTH) BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";
            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "CALENDAR_YEAR", parameter["CALENDAR_YEAR"]?.ToString() ?? string.Empty},
                {DbConn.ParamSyntax + "CALENDAR_MONTH", parameter["CALENDAR_MONTH"]?.ToString() ?? string.Empty},
            };
            if (!DbConn.ExecuteNonQuery(LstrSqlStmt, true, args)) return false;
            return true;
        }
        /// <summary>
        /// Fails when any row already uses this FIN_PERIOD, regardless of its year and month.
        /// </summary>
        public  bool GLFinancialPeriod_CheckDuplicateFIN_PERIOD(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            string LstrSqlStmt = "IF EXISTS (SELECT NULL FROM GL_FinPeriod WHERE " + "[FIN_PERIOD] = @FIN_PERIOD) BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";
            LstrSqlStmt = LstrSqlStmt.Replace("@", DbConn.ParamSyntax);
            var args = new Dictionary<string, object>()
            {
                {DbConn.ParamSyntax + "FIN_PERIOD", parameter["FIN_PERIOD"]?.ToString() ?? string.Empty},
            };
            if (!DbConn.ExecuteNonQuery(LstrSqlStmt, true, args))
                return false;
            return true;
        }
        /// <summary>
        /// Several rows can share one FIN_PERIOD, so the result is ordered by year and then by
        /// month.
        /// </summary>
        public  bool GLFinancialPeriod_GetByFinancialPeriod(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            string LstrSqlStmt = "SELECT * FROM GL_FinPeriod"
                                + " WHERE FIN_PERIOD = '" + SqlStringValue(condition["FIN_PERIOD"]) + "' ORDER BY CALENDAR_YEAR,CALENDAR_MONTH ";
            bool bRet = DbConn.OpenTable(LstrSqlStmt, sTableName);
            if (!bRet) ErrMsg = DbConn.ErrMsg;
            return bRet;
        }

        /// <summary>
        /// Returns the periods for one calendar year and month as a new DataTable rather than a
        /// data-set table. Failures surface as exceptions, not as a false return.
        /// </summary>
        public  DataTable Open_ByLoginYearAndMonth(ref DbConnect DbConn, int year, int month)
        {
            // Year and month are ints, so they are written unquoted and need no escaping.
            string StrSql = "SELECT * FROM GL_FinPeriod" +
                " WHERE [CALENDAR_YEAR]=" + year.ToString() + " AND [CALENDAR_MONTH]=" + month.ToString();
            DataTable dt = new DataTable();
            try
            {
                // FillTable reports failure through DbConn.ErrMsg, so the trimmed message is
                // checked after the call and turned into an exception.
                DbConn.FillTable(StrSql, DbConn.dbTrans, dt);
                if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    throw new Exception(DbConn.ErrMsg.Trim());
                }
            }
            catch (Exception E)
            {
                throw E;
            }
            return dt;

        }
        #endregion

        #region GLExport

        /// <summary>
        /// Each row of dtResult becomes one text line, and each OUTGL_D format row adds one field
        /// to that line. Period must begin with a four-digit year and a two-digit month. CODE picks
        /// the GL parameters that are read for BRAND and CCODE. finalResult is set only after every
        /// line is built; an early false or an exception leaves it as passed in.
        /// </summary>
        public bool GLExport_Export(ref DbConnect DbConn, DataTable dtResult, ref string finalResult, String Period, String CODE)
        {
            try
            {
                #region OpenTable
                // The format rows are loaded into DbConn's data set under the name GLExport and
                // read back on the next line, so the two names must match.
                if (!GLExport_GetAll(ref DbConn, "GLExport"))
                    return false;
                #endregion

                #region Declare
                DataTable dtFormat = DbConn.dbDataSet.Tables["GLExport"];

                StringBuilder data = new StringBuilder();
                string COL_FROM = string.Empty;
                string COL_TO = string.Empty;
                string VALUE = string.Empty;
                int Space = 0;
                int Dummy = 0;
                string FORMULA_CODE = string.Empty;
                string Cost_Centre = string.Empty;
                string GLCode = string.Empty;
                decimal ShowDebit;
                decimal ShowCredit;
                string GLType = string.Empty;
                #endregion

                #region Column
                // Fields are appended strictly in the order the format rows come back, and
                // COL_FROM is never used to position them. A field's start column is simply the
                // sum of the widths written before it.
                foreach (DataRow dr in dtResult.Rows)
                {
                    foreach (DataRow dtFormatRow in dtFormat.Rows)
                    {
                        String Align = string.Empty;
                        #region Value
                        // Each format row supplies a column range, a default VALUE and a
                        // FORMULA_CODE. A code not handled below writes VALUE as it stands.
                        COL_FROM = dtFormatRow["COL_FROM"].ToString();
                        COL_TO = dtFormatRow["COL_TO"].ToString();
                        VALUE = dtFormatRow["VALUE"].ToString();
                        FORMULA_CODE = dtFormatRow["FORMULA_CODE"].ToString();
                        Cost_Centre = dr["Cost_Centre"].ToString();
                        GLCode = dr["GLCode"].ToString();
                        // ShowDebit and ShowCredit are parsed for every field, not only for amount
                        // fields. An empty or non-numeric amount in any result row therefore
                        // throws and ends the whole export through the catch below.
                        ShowDebit = decimal.Parse(dr["ShowDebit"].ToString());
                        ShowCredit = decimal.Parse(dr["ShowCredit"].ToString());
                        GLType = dr["GLType"].ToString().Trim();

                        #endregion
                        #region Formula
                        // CC writes the cost centre, right-aligned. For GLType 'B' the value comes
                        // from the BRAND parameter instead: 'K' gives 1, 'P' gives 7, and any
                        // other brand keeps the format row's default VALUE.
                        if (FORMULA_CODE == "CC") //Cost_Centre Code
                        {
                            if (GLType == "B")
                            {
                                String Brand = string.Empty;
                                // BRAND is fetched again for every CC field of a type B row, and a
                                // failed lookup returns false without writing finalResult.
                                if (!GLPara_GetParameter(ref DbConn, CODE, "BRAND", ref Brand))
                                    return false;
                                if (Brand.Trim() == "K")
                                    VALUE = "1";
                                else if (Brand.Trim() == "P")
                                    VALUE = "7";
                            }
                            else
                            {
                                VALUE = Cost_Centre;
                            }
                            Align = "R";
                        }
                        else if (FORMULA_CODE == "SSA") //Sub Account
                        {
                            VALUE = GLCode;
                        }
                        else if (FORMULA_CODE == "AC")//Amount Credit
                        {
                            // Picks whichever side is zero to tell the sides apart: a zero debit
                            // uses the credit, otherwise a zero credit uses the debit. When both
                            // are non-zero, VALUE keeps the format row's text, and that text must
                            // then parse as a decimal.
                            if (ShowDebit == 0)
                                VALUE = ShowCredit.ToString();
                            else if (ShowCredit == 0)
                                VALUE = ShowDebit.ToString();

                            // Scaling by 100 turns the amount into whole hundredths. Decimal keeps
                            // the scale, so 12.345 becomes 1234.500.
                            VALUE = Convert.ToString((decimal.Parse(VALUE) * 100));

                            // Rounding is done on the text. The first digit after the point
                            // decides it, so '1234.500' gives 1235 and '1234.49' gives 1234. A
                            // whole result such as '1200' has no point and stays 1200.
                            string[] Result = VALUE.Split('.');


                            R = 0;
                            if (Result.Length > 1) R = int.Parse(Result[1].Substring(0, 1));
                            if (R >= 5)
                                VALUE = Convert.ToString(int.Parse(Result[0].ToString()) + 1);
                            else
                                VALUE = Result[0].ToString();
                            Align = "R";
                        }
                        else if (FORMULA_CODE == "SOA") //Sign of Amount
                        {
                            // SOA gives '-' for a zero debit and '+' for a zero credit. When both
                            // are zero the debit test wins and the sign is '-'.
                            if (ShowDebit == 0)
                                VALUE = "-";
                            else if (ShowCredit == 0)
                                VALUE = "+";
                        }
                        else if (FORMULA_CODE == "COC")  //Company Code
                        {
                            String CompanyCode = string.Empty;

                            // CCODE is read for every COC field, with the same CODE as the BRAND
                            // lookup.
                            if (!GLPara_GetParameter(ref DbConn, CODE, "CCODE", ref CompanyCode))
                                return false;
                            VALUE = CompanyCode;
                        }
                        else if (FORMULA_CODE == "RC")  //Running Count
                        {
                            // The format row's VALUE only sets the width here. Its length minus
                            // the number's digit count gives the leading zeros, so a
                            // five-character VALUE and 42 yield '00042'. A number wider than VALUE
                            // gets no zeros because the loop does not run. The number then goes up
                            // by one, so the next RC field gets the next value.
                            int DummyCount = VALUE.Length - i.ToString().Length;

                            StringBuilder sbDummy = new StringBuilder();
                            for (int Y = 0; Y < DummyCount; Y++)
                            {
                                sbDummy.Append("0");
                            }

                            VALUE = sbDummy.ToString() + i.ToString();
                            i++;
                        }
                        else if (FORMULA_CODE == "TCN")  //Txn Code
                        {
                            // TCN joins month, month length and year as text. For example, Period
                            // '202302' gives '02' + '28' + '2023' = '02282023'. The day is the
                            // month's last day, not a day taken from Period.
                            VALUE = Convert.ToString(GetMonth(Period) + GetDay(Period) + GetYear(Period));
                        }
                        else if (FORMULA_CODE == "JDM") //Journal Date Month
                        {
                            VALUE = GetMonth(Period);
                        }
                        else if (FORMULA_CODE == "JDD") //Journal Date Day
                        {
                            // JDD, like TCN, uses the month's last day from GetDay.
                            VALUE = GetDay(Period);
                        }
                        else if (FORMULA_CODE == "JDY") //Journal Date Year
                        {
                            VALUE = GetYear(Period);
                        }
                        #endregion
                        #region RePlace
                        // Space is the field width counting both ends, so COL_FROM 10 and COL_TO
                        // 15 give 6.
                        Space = Convert.ToInt32(COL_TO) - Convert.ToInt32(COL_FROM) + 1;
                        // Dummy is one less than the blanks needed, because InsertSpace writes
                        // Dummy + 1 spaces. For VALUE 'ABC' it is 15 - 10 - 3 = 2, so three blanks
                        // fill the six columns.
                        Dummy = Convert.ToInt32(COL_TO) - Convert.ToInt32(COL_FROM) - VALUE.Length;
                        // OBA writes nothing at all. Dummy -1 means zero blanks and is not below
                        // -1, so TrimCustom leaves the empty VALUE alone.
                        if (FORMULA_CODE == "OBA")
                        {
                            VALUE = string.Empty;
                            Space = 0;
                            Dummy = -1;
                        }
                        // B writes exactly eight blanks whatever the column range, since Dummy 7
                        // gives 7 + 1 spaces. Space -1 never matters because Dummy is not below
                        // -1.
                        if (FORMULA_CODE == "B")
                        {
                            VALUE = string.Empty;
                            Space = -1;
                            Dummy = 7;
                        }
                        #endregion
                        #region Insert Space to String Builder
                        // Right alignment, set only by CC and AC, puts the blanks before the
                        // value; every other field puts them after it.
                        if (Align != "R")
                            InsertSpaceAfter(ref data, COL_FROM, VALUE.Trim(), Dummy, Space);
                        else
                            InsertSpaceBefore(ref data, COL_FROM, VALUE.Trim(), Dummy, Space);
                        #endregion
                    }
                    // Each result row ends with Environment.NewLine, so line endings follow the
                    // platform the export runs on.
                    data.Append(Environment.NewLine);
                }
                #endregion

                finalResult = data.ToString();
            }
            catch (Exception E)
            {
                // Any exception from parsing, Substring or the helpers ends the export with its
                // message in ErrMsg.
                ErrMsg = E.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads all OUTGL_D format rows into the data-set table named by the GLExport argument.
        /// With no ORDER BY, the field order of the export depends on the order the server returns.
        /// </summary>
        public  bool GLExport_GetAll(ref DbConnect DbConn, string GLExport)
        {
            string LstrSqlStmt = @"SELECT * FROM OUTGL_D";

            if (!DbConn.OpenTable(LstrSqlStmt, GLExport))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Left-aligned field: the possibly truncated value first, then the padding.
        /// </summary>
        private void InsertSpaceAfter(ref StringBuilder sb, string COL_FROM, string VALUE, int countSpace, int Length)
        {
            TrimCustom(ref VALUE, countSpace, Length);
            sb.Append(VALUE);
            InsertSpace(ref sb, countSpace);
        }

        /// <summary>
        /// Right-aligned field: the padding first, then the possibly truncated value.
        /// </summary>
        private void InsertSpaceBefore(ref StringBuilder sb, string COL_FROM, string VALUE, int countSpace, int Length)
        {
            TrimCustom(ref VALUE, countSpace, Length);
            InsertSpace(ref sb, countSpace);
            sb.Append(VALUE);
        }

        private void InsertSpace(ref StringBuilder sb, int countSpace)
        {
            // Appends countSpace + 1 blanks, so -1 gives none, and any lower value also gives none
            // because the loop body never runs.
            for (int j = 0; j < countSpace + 1; j++)
            {
                sb.Append(" ");
            }
        }

        /// <summary>
        /// Truncation happens only when the value overflows the field. A Dummy below -1 means VALUE
        /// is longer than the width: width 6 and an 8-character VALUE give Dummy -3, and VALUE is
        /// cut to 6. At -1 the value fits exactly and is kept whole.
        /// </summary>
        private void TrimCustom(ref string VALUE, int countSpace, int Length)
        {
            if (countSpace < -1)
            {
                VALUE = VALUE.Substring(0, Length);
            }
        }

        /// <summary>
        /// Returns the number of days in the month named by Period; for example, year 2024 and
        /// month 02 give 29. A Period shorter than six characters, or one that is not numeric,
        /// throws.
        /// </summary>
        private String GetDay(String Period)
        {
            int Year = Convert.ToInt32(Period.Substring(0, 4));
            int Month = Convert.ToInt32(Period.Substring(4, 2));
            return DateTime.DaysInMonth(Year, Month).ToString();
        }

        /// <summary>
        /// Escapes a value for a single-quoted SQL literal by doubling each quote, so A'B becomes
        /// A''B. A null value becomes an empty string.
        /// </summary>
        private static string SqlStringValue(object value)
        {
            return (value?.ToString() ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Characters five and six of Period, kept as text so a leading zero such as '02' survives.
        /// </summary>
        private String GetMonth(String Period)
        {
            return Period.Substring(4, 2);
        }

        /// <summary>
        /// The first four characters of Period, returned unchanged.
        /// </summary>
        private String GetYear(String Period)
        {
            return Period.Substring(0, 4);
        }

        public String GetTodayDateTimeFormat()
        {
            // Only the hour is padded to two digits. Month 3, day 5 and minute 7 appear as '3',
            // '5' and '7', and the milliseconds follow the seconds after another colon.
            String TodayDate = DateTime.Now.Year.ToString() + "/" +
                DateTime.Now.Month.ToString() + "/" +
                DateTime.Now.Day.ToString();

            String TodayTime = DateTime.Now.ToString("HH") + ":" +
                DateTime.Now.Minute.ToString() + ":" +
                DateTime.Now.Second.ToString() + ":" +
                DateTime.Now.Millisecond.ToString();

            return TodayDate + " " + TodayTime;
        }
        #endregion
    }
}
