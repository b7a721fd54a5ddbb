using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace eSolution.ePayroll.Adapters
{
    /// <summary>
    /// The employee transfer of Utility/TransferEmployeeRecord: copies the employee's rows from the login company's
    /// database into the target database ([DB], as the page builds it) under the new employee number.
    /// </summary>
    public class TransferEmpRecord
    {
        private const string NotWritten = "Nothing in the code tells what this step of the transfer does.";

        private static Dictionary<string, object> P(DbConnect DbConn, params object[] nameValues)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            for (int i = 0; i < nameValues.Length; i += 2)
                param.Add(DbConn.ParamSyntax + nameValues[i], nameValues[i + 1]);
            return param;
        }

        public bool CheckDBInServer(ref DbConnect DbConn, bool bWithTrans, string sDbName, ref bool doesExist)
        {
            int count = 0;
            bool bResult = DbConn.ExecuteScalar("SELECT COUNT(*) FROM sys.databases WHERE name = " + DbConn.ParamSyntax + "DB", bWithTrans, ref count, P(DbConn, "DB", sDbName));
            doesExist = count > 0;
            return bResult;
        }

        /// <summary>The companies of the country in the target database (COMPANYCODE, COMPANYNAME).</summary>
        public bool GetCompanyByCountry(ref DbConnect DbConn, string sTblName, string sCountry, string sTargetDB)
        {
            string sSql = "SELECT RTRIM(CC.CompanyCode) CompanyCode, RTRIM(C.CompanyName) + '    [ ' + RTRIM(CC.CompanyCode) + ' ]' AS COMPANYNAME" +
                " FROM " + sTargetDB + ".dbo.Companies_Countries CC INNER JOIN " + sTargetDB + ".dbo.Companies C ON CC.CompanyCode = C.CompanyCode" +
                " WHERE CC.COUNTRY = " + DbConn.ParamSyntax + "COUNTRY";
            return DbConn.OpenTable(sSql, sTblName, P(DbConn, "COUNTRY", sCountry));
        }

        /// <summary>
        /// The tables (not views) holding an employee column (EMP_NO, EMPCODE, EMP_CODE, as the page names them), with
        /// that column, but for the tables of filterTable (names joined by "','").
        /// </summary>
        public bool SearchTableAndColumn(ref DbConnect DbConn, bool bWithTrans, string filterTable, ref DataTable dt)
        {
            string[] tables = filterTable.Split(new string[] { "','" }, StringSplitOptions.None);
            Dictionary<string, object> param = new Dictionary<string, object>();
            for (int i = 0; i < tables.Length; i++)
                param.Add(DbConn.ParamSyntax + "T" + i, tables[i]);
            dt = new DataTable();
            return DbConn.FillTable("SELECT C.TABLE_NAME, C.COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS C INNER JOIN INFORMATION_SCHEMA.TABLES T ON T.TABLE_NAME = C.TABLE_NAME" +
                " WHERE T.TABLE_TYPE = 'BASE TABLE' AND C.COLUMN_NAME IN ('EMP_NO', 'EMPCODE', 'EMP_CODE') AND C.TABLE_NAME NOT IN (" + string.Join(", ", param.Keys) + ")" +
                " ORDER BY C.TABLE_NAME, C.ORDINAL_POSITION", bWithTrans, ref dt, param);
        }

        public bool SearchTableName(ref DbConnect DbConn, bool bWithTrans, string filterTable, ref DataTable dt)
        {
            if (!SearchTableAndColumn(ref DbConn, bWithTrans, filterTable, ref dt))
                return false;
            dt = dt.DefaultView.ToTable(true, "TABLE_NAME");
            return true;
        }

        /// <summary>The employee numbers of sValue (joined by "','", quotes doubled) that sTable of sDb holds.</summary>
        public bool IsHasEmpNo(ref DbConnect DbConn, ref DataTable dt, bool bWithTrans, string sDb, string sTable, string sColumn, string sValue)
        {
            string[] values = sValue.Split(new string[] { "','" }, StringSplitOptions.None);
            Dictionary<string, object> param = new Dictionary<string, object>();
            for (int i = 0; i < values.Length; i++)
                param.Add(DbConn.ParamSyntax + "E" + i, values[i].Replace("''", "'"));
            dt = new DataTable();
            return DbConn.FillTable("SELECT [" + sColumn + "] AS EMP_NO FROM " + (sDb == null ? "" : sDb + ".dbo.") + "[" + sTable + "] WHERE [" + sColumn + "] IN (" +
                string.Join(", ", param.Keys) + ")", bWithTrans, ref dt, param);
        }

        public bool IsHasEmpNo(ref DbConnect DbConn, ref DataTable dt, bool bWithTrans, string sValue)
        {
            return IsHasEmpNo(ref DbConn, ref dt, bWithTrans, null, "EMPLOYEE", "EMP_NO", sValue);
        }

        /// <summary>
        /// The source table's columns beside the target's: a non-empty Column where the target lacks one, a non-empty
        /// Length where their lengths differ.
        /// </summary>
        public bool CheckColumnMatchingInDb(ref DbConnect DbConn, bool bWithTrans, string sTargetDB, string sSourceDB, string sTable, ref DataTable dt)
        {
            dt = new DataTable();
            return DbConn.FillTable("SELECT S.COLUMN_NAME AS ColumnName, S.DATA_TYPE AS sDataType, D.DATA_TYPE AS dDataType," +
                " S.CHARACTER_MAXIMUM_LENGTH AS sLength, D.CHARACTER_MAXIMUM_LENGTH AS dLength," +
                " CASE WHEN D.COLUMN_NAME IS NULL THEN 'Column not found in target' ELSE '' END AS [Column]," +
                " CASE WHEN D.COLUMN_NAME IS NOT NULL AND ISNULL(S.CHARACTER_MAXIMUM_LENGTH, 0) <> ISNULL(D.CHARACTER_MAXIMUM_LENGTH, 0) THEN 'Length differs' ELSE '' END AS Length" +
                " FROM " + sSourceDB + ".INFORMATION_SCHEMA.COLUMNS S LEFT JOIN " + sTargetDB + ".INFORMATION_SCHEMA.COLUMNS D" +
                " ON D.TABLE_NAME = S.TABLE_NAME AND D.COLUMN_NAME = S.COLUMN_NAME WHERE S.TABLE_NAME = " + DbConn.ParamSyntax + "TABLE_NAME",
                bWithTrans, ref dt, P(DbConn, "TABLE_NAME", sTable));
        }

        /// <summary>The non-identity columns of sTable, bracketed.</summary>
        private bool Columns(DbConnect DbConn, string sTable, ref List<string> columns)
        {
            DataTable dt = new DataTable();
            if (!DbConn.FillTable("SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " + DbConn.ParamSyntax + "TABLE_NAME" +
                " AND COLUMNPROPERTY(OBJECT_ID(TABLE_NAME), COLUMN_NAME, 'IsIdentity') = 0 ORDER BY ORDINAL_POSITION", true, ref dt, P(DbConn, "TABLE_NAME", sTable)))
                return false;
            columns = dt.AsEnumerable().Select(r => "[" + r["COLUMN_NAME"].ToString().Trim() + "]").ToList();
            return true;
        }

        /// <summary>Copies the source employee's rows of sTable (by sColumn) into the target under the new number.</summary>
        private bool CopyRows(DbConnect DbConn, TransferEmpRecItem item, string sTable, string sColumn)
        {
            List<string> columns = null;
            if (!Columns(DbConn, sTable, ref columns))
                return false;
            string select = string.Join(", ", columns.Select(c => c.Trim('[', ']').Equals(sColumn, StringComparison.OrdinalIgnoreCase) ? DbConn.ParamSyntax + "DEST" : c));
            return DbConn.ExecuteNonQuery("INSERT INTO " + item.sDESTINATIONDB + ".dbo.[" + sTable + "] (" + string.Join(", ", columns) + ") SELECT " + select +
                " FROM " + item.sSOURCEDB + ".dbo.[" + sTable + "] WHERE [" + sColumn + "] = " + DbConn.ParamSyntax + "SOURCE", true,
                P(DbConn, "DEST", item.sDESTINATIONEMPNO, "SOURCE", item.sSOURCEEMPNO));
        }

        public bool TransferEmployeeRecord(ref DbConnect DbConn, TransferEmpRecItem item)
        {
            return CopyRows(DbConn, item, "EMPLOYEE", "EMP_NO");
        }

        public bool TransferOtherRecord(ref DbConnect DbConn, TransferEmpRecItem item)
        {
            return CopyRows(DbConn, item, item.sTBLNAME, item.sCOLUMNNAME);
        }

        public bool UpdateEmpCodeByEmpNo(ref DbConnect DbConn, bool bWithTrans, string sTable, string sEmpNo)
        {
            return DbConn.ExecuteNonQuery("UPDATE [" + sTable + "] SET EMP_CODE = " + DbConn.ParamSyntax + "EMP_NO WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO", bWithTrans, P(DbConn, "EMP_NO", sEmpNo));
        }

        /// <summary>In one database the copied rows name its own codes, so none is missing.</summary>
        public bool MatchCode(ref DbConnect DbConn, bool bWithTrans, TransferEmpRecItem item, string kfcparam, string sYear, ref string sMissingCode)
        {
            if (!item.sSOURCEDB.Equals(item.sDESTINATIONDB, StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("MatchCode: " + NotWritten);
            sMissingCode = string.Empty;
            return true;
        }

        /// <summary>Adds to the target's CODE table the employee's code of sColumn that it lacks, and lists it in sb.</summary>
        public bool CheckCodeOnEmployeeTable(ref DbConnect DbConn, bool bWithTrans, string sDb, string sColumn, string sCategory, string sEmpNo, ref StringBuilder sb)
        {
            string code = null;
            Dictionary<string, object> param = P(DbConn, "EMP_NO", sEmpNo, "CATEGORY", sCategory);
            if (!DbConn.ExecuteScalar("SELECT E.[" + sColumn + "] FROM " + sDb + ".dbo.EMPLOYEE E WHERE E.EMP_NO = " + DbConn.ParamSyntax + "EMP_NO AND ISNULL(E.[" + sColumn + "], '') <> ''" +
                " AND NOT EXISTS (SELECT 1 FROM " + sDb + ".dbo.CODE C WHERE C.CATEGORY = " + DbConn.ParamSyntax + "CATEGORY AND C.CODE = E.[" + sColumn + "])", bWithTrans, ref code, param))
                return false;
            if (string.IsNullOrEmpty(code))
                return true;
            sb.Append(sDb + " " + sCategory + ": " + code.Trim() + "\r\n");
            return DbConn.ExecuteNonQuery("INSERT INTO " + sDb + ".dbo.CODE (CODE, [DESC], CATEGORY) VALUES (" + DbConn.ParamSyntax + "CODE, " + DbConn.ParamSyntax + "CODE, " +
                DbConn.ParamSyntax + "CATEGORY)", bWithTrans, P(DbConn, "CODE", code.Trim(), "CATEGORY", sCategory));
        }

        public bool InsertAuditMainTargetDB(ref DbConnect DbConn, bool bWithTrans, string sDb, string sTableName, string sFieldName, string sOldValue, string sNewValue, string sUserId,
            DateTime dTranstamp, string sEmpNo, string sOp, string sOpDesc, string sOtherDesc, string sPeriod, string sCycle)
        {
            return DbConn.ExecuteNonQuery("INSERT INTO " + sDb + ".dbo.AUDITMAIN (TABLENAME, FIELDNAME, OLD_VALUE, NEW_VALUE, USERID, TRANSTAMP, EMP_NO, OP, OP_DESC, OTHER_DESC, PERIOD, CYCLE)" +
                " VALUES (@TABLENAME, @FIELDNAME, @OLD_VALUE, @NEW_VALUE, @USERID, @TRANSTAMP, @EMP_NO, @OP, @OP_DESC, @OTHER_DESC, @PERIOD, @CYCLE)".Replace("@", DbConn.ParamSyntax), bWithTrans,
                P(DbConn, "TABLENAME", sTableName, "FIELDNAME", sFieldName, "OLD_VALUE", sOldValue, "NEW_VALUE", sNewValue, "USERID", sUserId, "TRANSTAMP", dTranstamp,
                    "EMP_NO", sEmpNo, "OP", sOp, "OP_DESC", sOpDesc, "OTHER_DESC", sOtherDesc, "PERIOD", sPeriod, "CYCLE", sCycle));
        }

        public bool UpdateCompanyInEmployee(ref DbConnect DbConn, bool bWithTrans, TransferEmpRecItem item)
        {
            return DbConn.ExecuteNonQuery("UPDATE " + item.sDESTINATIONDB + ".dbo.EMPLOYEE SET COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO",
                bWithTrans, P(DbConn, "COMPANY", item.sDESTINATION_COMPANY, "EMP_NO", item.sDESTINATIONEMPNO));
        }

        /// <summary>The company of the new number's rows in the target's other tables that hold EMP_NO and COMPANYCODE.</summary>
        public bool UpdateCompanyInSetup(ref DbConnect DbConn, bool bWithTrans, TransferEmpRecItem item)
        {
            DataTable dt = new DataTable();
            if (!DbConn.FillTable("SELECT C.TABLE_NAME FROM " + item.sDESTINATIONDB + ".INFORMATION_SCHEMA.COLUMNS C INNER JOIN " + item.sDESTINATIONDB + ".INFORMATION_SCHEMA.COLUMNS N" +
                " ON N.TABLE_NAME = C.TABLE_NAME AND N.COLUMN_NAME = 'EMP_NO' INNER JOIN " + item.sDESTINATIONDB + ".INFORMATION_SCHEMA.TABLES T ON T.TABLE_NAME = C.TABLE_NAME" +
                " WHERE C.COLUMN_NAME = 'COMPANYCODE' AND T.TABLE_TYPE = 'BASE TABLE' AND C.TABLE_NAME <> 'EMPLOYEE'", bWithTrans, ref dt))
                return false;
            foreach (DataRow dr in dt.Rows)
                if (!DbConn.ExecuteNonQuery("UPDATE " + item.sDESTINATIONDB + ".dbo.[" + dr["TABLE_NAME"].ToString().Trim() + "] SET COMPANYCODE = " + DbConn.ParamSyntax + "COMPANY WHERE EMP_NO = " +
                    DbConn.ParamSyntax + "EMP_NO", bWithTrans, P(DbConn, "COMPANY", item.sDESTINATION_COMPANY, "EMP_NO", item.sDESTINATIONEMPNO)))
                    return false;
            return true;
        }

        public void RemoveTablesRow(DataTable dt, string sTables)
        {
            foreach (DataRow dr in dt.Select().Where(r => sTables.Split(',').Contains(r["TABLE_NAME"].ToString().Trim(), StringComparer.OrdinalIgnoreCase)))
                dt.Rows.Remove(dr);
        }

        public void RemoveItemsFromHashtable(Hashtable table, string sTables)
        {
            foreach (string key in table.Keys.Cast<string>().Where(k => sTables.Split(',').Contains(k.Trim(), StringComparer.OrdinalIgnoreCase)).ToList())
                table.Remove(key);
        }

        /// <summary>EMPLEAVE's ID is its identity here (it has no AUTOINC column), so the ID its child rows link by is set already.</summary>
        public bool UpdateLeaveTableID(ref DbConnect DbConn, TransferEmpRecItem item)
        {
            return true;
        }

        /// <summary>The source rows of item's table whose employee column holds the source number.</summary>
        public bool GetDataByTableNameAndColumnNameByValue(ref DbConnect DbConn, bool bWithTrans, TransferEmpRecItem item, ref DataTable dt)
        {
            dt = new DataTable();
            return DbConn.FillTable("SELECT * FROM " + item.sSOURCEDB + ".dbo.[" + item.sTBLNAME + "] WHERE [" + item.EmployeeField + "] = " + DbConn.ParamSyntax + "EMP_NO",
                bWithTrans, ref dt, P(DbConn, "EMP_NO", item.sSOURCEEMPNO));
        }

        /// <summary>
        /// Inserts the rows of dt into the target's sTable under sEmpNo (sIdColumn set to oParent when given), and for each new
        /// leave row the source's LV_APPROVAL/LEAV_TRX rows of its old sIdColumn, linked to its new identity.
        /// </summary>
        public bool LeaveInsertIntoDatabaseBAndCaptureAutoInc(ref DbConnect DbConn, bool bWithTrans, DataTable dt, string sEmpField, string sEmpNo, string sAutoInc, string sSourceDb,
            string sDestinationDb, string sTable, string sIdColumn, object oParent)
        {
            List<string> columns = null;
            if (!Columns(DbConn, sTable, ref columns))
                return false;
            columns.Remove("[" + sAutoInc + "]");
            DataTable children = new DataTable();
            if (oParent == null && !DbConn.FillTable("SELECT TABLE_NAME FROM " + sSourceDb + ".INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME IN ('LV_APPROVAL', 'LEAV_TRX') AND COLUMN_NAME = " +
                DbConn.ParamSyntax + "COLUMN_NAME", bWithTrans, ref children, P(DbConn, "COLUMN_NAME", sIdColumn)))
                return false;
            foreach (DataRow dr in dt.Rows)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                for (int i = 0; i < columns.Count; i++)
                {
                    string column = columns[i].Trim('[', ']');
                    param.Add(DbConn.ParamSyntax + "C" + i, column.Equals(sEmpField, StringComparison.OrdinalIgnoreCase) ? sEmpNo
                        : oParent != null && column.Equals(sIdColumn, StringComparison.OrdinalIgnoreCase) ? oParent : dr[column]);
                }
                object newId = null;
                if (!DbConn.ExecuteScalar("INSERT INTO " + sDestinationDb + ".dbo.[" + sTable + "] (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", param.Keys) +
                    "); SELECT SCOPE_IDENTITY()", bWithTrans, ref newId, param))
                    return false;
                foreach (DataRow child in children.Rows)
                {
                    DataTable dtChild = new DataTable();
                    string sChild = child["TABLE_NAME"].ToString().Trim();
                    if (!DbConn.FillTable("SELECT * FROM " + sSourceDb + ".dbo.[" + sChild + "] WHERE [" + sIdColumn + "] = " + DbConn.ParamSyntax + "ID", bWithTrans, ref dtChild,
                        P(DbConn, "ID", dr[sIdColumn])) || !LeaveInsertIntoDatabaseBAndCaptureAutoInc(ref DbConn, bWithTrans, dtChild, sEmpField, sEmpNo, sAutoInc, sSourceDb,
                        sDestinationDb, sChild, sIdColumn, newId))
                        return false;
                }
            }
            return true;
        }

        /// <summary>The new number's career record of item's code (DBTRANS) at the effective date, from its latest service record.</summary>
        public bool InsertCareerRecord(ref DbConnect DbConn, TransferEmpRecItem item)
        {
            return DbConn.ExecuteNonQuery(("INSERT INTO " + item.sDESTINATIONDB + ".dbo.EMP_PROS (EMP_NO, EMP_CODE, CODE, COMPANYCODE, PROGRESSION_DATE, PAY_EFFECTIVE_DATE," +
                " DEPARTMENT, COST_CENTRE, GRADE, CATEGORY, OCCUPATION, SECTION, DIVISION, JOBLEVEL, OLD_SALARY, INCREMENT_AMT, NEW_SALARY, CREATION_DATE, LASTUPDATEDATE)" +
                " SELECT TOP 1 @EMP_NO, @EMP_NO, @CODE, @COMPANY, @EFFDATE, @EFFDATE, DEPARTMENT, COST_CENTRE, GRADE, CATEGORY, OCCUPATION, SECTION, DIVISION, JOBLEVEL," +
                " NEW_SALARY, 0, NEW_SALARY, GETDATE(), GETDATE() FROM " + item.sDESTINATIONDB + ".dbo.EMPSERV WHERE EMP_NO = @EMP_NO ORDER BY PERIOD DESC").Replace("@", DbConn.ParamSyntax),
                true, P(DbConn, "EMP_NO", item.sDESTINATIONEMPNO, "CODE", item.sCODE, "COMPANY", item.sDESTINATION_COMPANY,
                "EFFDATE", Convert.ToDateTime(item.dEFFDATE)));
        }

        /// <summary>The new number's retired age and date, probation period and confirmation dates from the target company's PAYPARA1, as the career page sets them.</summary>
        public bool GenerateGlobalData(ref DbConnect DbConn, bool bWithTrans, TransferEmpRecItem item)
        {
            string d = item.sDESTINATIONDB;
            return DbConn.ExecuteNonQuery(("UPDATE E SET RETIRE_AGE = P.RETIRE_AGE, RETIRE_AGE_DATE = DATEADD(YEAR, P.RETIRE_AGE, E.DOB), PROBATION_PRD = P.PROBATION_PRD," +
                " CONFIRM_ON_DATE = DATEADD(MONTH, CAST(ISNULL(P.PROBATION_PRD, 0) AS INT), @EFFDATE), CONFIRM_DUE_DATE = DATEADD(DAY, -1, DATEADD(MONTH, CAST(ISNULL(P.PROBATION_PRD, 0) AS INT), @EFFDATE))" +
                " FROM " + d + ".dbo.EMPLOYEE E, " + d + ".dbo.Companies_Countries CC, " + d + ".dbo.PAYPARA1 P WHERE E.EMP_NO = @EMP_NO AND CC.CompanyCode = @COMPANY AND CC.Country = @COUNTRY" +
                " AND P.PROFILECODE = CC.PROFILECODE").Replace("@", DbConn.ParamSyntax), bWithTrans,
                P(DbConn, "EMP_NO", item.sDESTINATIONEMPNO, "COMPANY", item.sDESTINATION_COMPANY, "COUNTRY", item.sCOUNTRY, "EFFDATE", Convert.ToDateTime(item.dEFFDATE)));
        }

        /// <summary>The new number's service records from the effective period on: the target company, the career code and effective date.</summary>
        public bool UpdateEmpServ(ref DbConnect DbConn, bool bWithTrans, TransferEmpRecItem item)
        {
            return DbConn.ExecuteNonQuery(("UPDATE " + item.sDESTINATIONDB + ".dbo.EMPSERV SET OLD_COMPANY = COMPANY, COMPANY = @COMPANY, CODE = @CODE, EFFECTIVE_DATE = @EFFDATE" +
                " WHERE EMP_NO = @EMP_NO AND PERIOD >= @PERIOD").Replace("@", DbConn.ParamSyntax), bWithTrans, P(DbConn, "COMPANY", item.sDESTINATION_COMPANY, "CODE", item.sCODE,
                "EFFDATE", Convert.ToDateTime(item.dEFFDATE), "EMP_NO", item.sDESTINATIONEMPNO, "PERIOD", item.sFROMPERIOD));
        }

        /// <summary>Adds (bCreate) or drops the temporary id column sColumn of [sDb].dbo.sTable.</summary>
        public bool CreateTempIdColumn(ref DbConnect DbConn, bool bWithTrans, string sDb, string sTable, string sColumn, bool bCreate)
        {
            string table = sDb + ".dbo.[" + sTable + "]";
            return DbConn.ExecuteNonQuery(bCreate ? "ALTER TABLE " + table + " ADD [" + sColumn + "] INT NULL" : "IF EXISTS (SELECT 1 FROM " + sDb + ".INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " +
                DbConn.ParamSyntax + "TABLE_NAME AND COLUMN_NAME = " + DbConn.ParamSyntax + "COLUMN_NAME) ALTER TABLE " + table + " DROP COLUMN [" + sColumn + "]", bWithTrans,
                P(DbConn, "TABLE_NAME", sTable, "COLUMN_NAME", sColumn));
        }

        /// <summary>The source rows' TEMP_ID set to their identity (the old id the copied child rows link by), of the employee's rows where sEmpField is given.</summary>
        public bool UpdateTempId(ref DbConnect DbConn, string sTable, string sEmpNo, bool bWithTrans, string sEmpField)
        {
            string id = null;
            if (!DbConn.ExecuteScalar("SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = " + DbConn.ParamSyntax + "TABLE_NAME" +
                " AND COLUMNPROPERTY(OBJECT_ID(TABLE_NAME), COLUMN_NAME, 'IsIdentity') = 1", bWithTrans, ref id, P(DbConn, "TABLE_NAME", sTable)))
                return false;
            return DbConn.ExecuteNonQuery("UPDATE [" + sTable + "] SET TEMP_ID = [" + id + "]" + (sEmpField == null ? "" : " WHERE [" + sEmpField + "] = " + DbConn.ParamSyntax + "EMP_NO"),
                bWithTrans, P(DbConn, "EMP_NO", sEmpNo));
        }

        public bool UpdateTempId(ref DbConnect DbConn, string sTable, bool bWithTrans)
        {
            return UpdateTempId(ref DbConn, sTable, null, bWithTrans, null);
        }

        /// <summary>With an AD id (WIN_ID) held by one employee only (ad_id_duplicate_type "1", as CheckAdId reads it), the source employee gives his up to the new number.</summary>
        public bool UpdateSourceEmployeeNoWinID(ref DbConnect DbConn, bool bWithTrans, string sEmpNo)
        {
            return DbConn.ExecuteNonQuery("UPDATE EMPLOYEE SET WIN_ID = NULL WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO", bWithTrans, P(DbConn, "EMP_NO", sEmpNo));
        }

        // The Malaysian statutory and timesheet/claim (e-module) steps: nothing tells what they do.
        public bool GetTransferTables(string sModule, bool bWithTrans, ref DbConnect DbConn, ref DataTable dt) => throw new NotSupportedException("GetTransferTables: " + NotWritten);
        public bool UpdateId(ref DbConnect DbConn, string sDb, string sTable, string sParent, string sLink, bool bWithTrans, string sCondition, string sSubQuery) => throw new NotSupportedException("UpdateId: " + NotWritten);
        public bool UpdateEmpStatutory(ref DbConnect DbConn, bool bWithTrans, TransferEmpRecItem item) => throw new NotSupportedException("UpdateEmpStatutory: " + NotWritten);
        public bool TransferEModuleLink(ref DbConnect DbConn, TransferEmpRecItem item) => throw new NotSupportedException("TransferEModuleLink: " + NotWritten);
        public bool TransferEModule(ref DbConnect DbConn, TransferEmpRecItem item, bool bWithTrans) => throw new NotSupportedException("TransferEModule: " + NotWritten);
    }
}
