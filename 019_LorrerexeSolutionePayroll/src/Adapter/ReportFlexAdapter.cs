/*
 * Builds SQL text and runs single-value lookups, metadata queries, inserts, updates and list
 * bindings for payroll report and data pages, all through a DbConnect whose results are read back
 * from its DataSet by table name. Instance methods use the DbConnect passed in by ref without
 * opening or closing it. The static loaders open it themselves from the session's DbToken or
 * CrossDbToken and close it after loading. Company, country, period, user and row-restriction
 * values come from the EPayrollToken and LoginToken session entries, so those must be present in
 * HttpContext. Failures come back as sentinel values, as ErrMsg, or as a prompt on the page.
 */
using System;
using Lorrerex.DbUtil;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.Web;
using CrystalDecisions.ReportSource;
using Infragistics.WebUI.UltraWebGrid;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using System.Data.SqlClient;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using WebControl = System.Web.UI.WebControls.WebControl;
    public class ReportFlexAdapter
    {
        /// <summary>
        /// Holds the last DbConnect error copied in by ExecUpdateTable, ExecInsertData or
        /// FillDataSetForReport; it is not reset on success, so it can still hold an earlier error.
        /// </summary>
        protected string sErrMsg;
        protected string sFieldText;

        /// <summary>
        /// Read this after one of the Exec or Fill methods returns false; the other lookups report
        /// failure through sentinel return values instead.
        /// </summary>
        public string ErrMsg
        {
            get
            {
                return this.sErrMsg;
            }
            set
            {
                this.sErrMsg = value;
            }
        }

        /// <summary>
        /// Returns SQL text without running it. The query lists a table's column names from
        /// dbo.syscolumns, sorted by Name, for use as a list of selectable report fields.
        /// </summary>
        public string GetFieldList( string tablename)
        {
            // Two filters drop columns. left(name,5) excludes every column whose name starts with
            // PHOTO, such as PHOTO_ID, and the fixed list excludes the raw address columns and the
            // flag and period columns. The opening parenthesis of the derived table is left open
            // so the EMPLOYEE unions below can be added inside it.
            string strsql = " Select Name from (Select name from dbo.syscolumns where id in (Select id from dbo.sysobjects where name='"+QuoteSql(tablename)+"') and left(name,5) not in ('PHOTO') and name not in('ADDR1','ADDR2','ADDR3','ADDRO1','ADDRO2','ADDRO3','CAREERID' "  
            + " ,'EA_IRA', 'IS_FUND', 'IS_VOL', 'IS_SOCSO', 'IS_OT', 'IS_TAX', 'IS_RECURRING'," 
            + " 'IS_PCB_FREQUENCY', 'IS_NSP', 'IS_GRP', 'IS_NPL', 'IS_ANL', 'IS_ABSENT', 'START_MTH', 'END_MTH', 'START_YEAR', 'END_YEAR', " 
            + " 'ALLOWANCEID', 'IS_SICK'  )  " ;

           // The comparison is exact and case-sensitive, so "Employee" gets no extra names. For
           // EMPLOYEE, UNION adds field names that exist in no column (local, overseas, spouse,
           // two emergency-contact and unformatted address parts); UNION also removes any
           // duplicate with a real column.
           if( tablename == "EMPLOYEE" )
           {
             strsql +=  " union Select 'LocalAddrBLOCKNO' as Name ";
             strsql +=  " union Select 'LocalAddrSTREETNAME' ";
             strsql +=  " union Select 'LocalAddrLEVEL' as Name  ";
             strsql +=  " union Select 'LocalAddrUNIT' as Name  ";
             strsql +=  " union Select 'LocalAddrBUILDING' as Name  ";
             strsql +=  " union Select 'LocalAddrOFFICEPHONE' as Name  ";
             strsql +=  " union Select 'LocalAddrOFFICEEXT' as Name  ";
             strsql +=  " union Select 'LocalAddrPHONENUMBER' as Name  ";
             strsql +=  " union Select 'LocalAddrMOBILENUMBER' as Name  ";
             strsql +=  " union Select 'LocalAddrEMAIL' as Name  ";
             strsql +=  " union Select 'LocalAddrFAXNUMBER' as Name  ";
             strsql +=  " union Select 'LocalAddrCOUNTRY' as Name  ";
             strsql +=  " union Select 'OverSeasAddrHOMENO' as Name  ";
             strsql +=  " union Select 'OverSeasAddrADDRESS1' as Name  ";
             strsql +=  " union Select 'OverSeasAddrADDRESS2' as Name  ";
             strsql +=  " union Select 'OverSeasAddrSTREETNAME' as Name  ";
             strsql +=  " union Select 'OverSeasAddrPOSTAL' as Name  ";
             strsql +=  " union Select 'OverSeasAddrCOUNTRY' as Name  ";
             strsql +=  " union Select 'OverSeasAddrPHONENUMBER' as Name  ";
             strsql +=  " union Select 'OverSeasAddrMOBILENUMBER' as Name  ";
             strsql +=  " union Select 'OverSeasAddrOFFICEPHONE' as Name  ";
             strsql +=  " union Select 'OverSeasAddrOFFICEEXT' as Name  ";
             strsql +=  " union Select 'OverSeasAddrEMAIL' as Name  ";
             strsql +=  " union Select 'OverSeasAddrFAXNUMBER' as Name  ";
             strsql +=  " union Select 'SpouseAddrSpouseName' as Name  ";
             strsql +=  " union Select 'SpouseAddrHOMENO' as Name  ";
             strsql +=  " union Select 'SpouseAddrADDRESS1' as Name  ";
             strsql +=  " union Select 'SpouseAddrADDRESS2' as Name  ";
             strsql +=  " union Select 'SpouseAddrSTREETNAME' as Name  ";
             strsql +=  " union Select 'SpouseAddrPOSTAL' as Name  ";
             strsql +=  " union Select 'SpouseAddrCOUNTRY' as Name  ";
             strsql +=  " union Select 'SpouseAddrPHONENUMBER' as Name  ";
             strsql +=  " union Select 'SpouseAddrMOBILENUMBER' as Name  ";
             strsql +=  " union Select 'SpouseAddrOFFICEPHONE' as Name  ";
             strsql +=  " union Select 'SpouseAddrOFFICEEXT' as Name  ";
             strsql +=  " union Select 'SpouseAddrEMAIL' as Name  ";
             strsql +=  " union Select 'SpouseAddrFAXNUMBER' as Name  ";
             strsql +=  " union Select 'Emg1EmergencyContact' as Name  ";
             strsql +=  " union Select 'Emg1ContactRelationship' as Name  ";
             strsql +=  " union Select 'Emg1HOMENO' as Name  ";
             strsql +=  " union Select 'Emg1ADDRESS1' as Name  ";
             strsql +=  " union Select 'Emg1ADDRESS2' as Name  ";
             strsql +=  " union Select 'Emg1STREETNAME' as Name  ";
             strsql +=  " union Select 'Emg1POSTAL' as Name  ";
             strsql +=  " union Select 'Emg1COUNTRY' as Name  ";
             strsql +=  " union Select 'Emg1PHONENUMBER' as Name  ";
             strsql +=  " union Select 'Emg1MOBILENUMBER' as Name  ";
             strsql +=  " union Select 'Emg1OFFICEPHONE' as Name  ";
             strsql +=  " union Select 'Emg1OFFICEEXT' as Name  ";
             strsql +=  " union Select 'Emg1EMAIL' as Name  ";
             strsql +=  " union Select 'Emg1FAXNUMBER' as Name  ";
             strsql +=  " union Select 'Emg2EmergencyContact' as Name  ";
             strsql +=  " union Select 'Emg2ContactRelationship' as Name  ";
             strsql +=  " union Select 'Emg2HOMENO' as Name  ";
             strsql +=  " union Select 'Emg2ADDRESS1' as Name  ";
             strsql +=  " union Select 'Emg2ADDRESS2' as Name  ";
             strsql +=  " union Select 'Emg2STREETNAME' as Name  ";
             strsql +=  " union Select 'Emg2POSTAL' as Name  ";
             strsql +=  " union Select 'Emg2COUNTRY' as Name  ";
             strsql +=  " union Select 'Emg2PHONENUMBER' as Name  ";
             strsql +=  " union Select 'Emg2MOBILENUMBER' as Name  ";
             strsql +=  " union Select 'Emg2OFFICEPHONE' as Name  ";
             strsql +=  " union Select 'Emg2OFFICEEXT' as Name  ";
             strsql +=  " union Select 'Emg2EMAIL' as Name  ";
             strsql +=  " union Select 'Emg2FAXNUMBER' as Name ";

             strsql +=  " union Select 'UnformattedADDRESS1' as Name  ";
             strsql +=  " union Select 'UnformattedADDRESS2' as Name  ";
             strsql +=  " union Select 'UnformattedADDRESS3' as Name  ";
             strsql +=  " union Select 'UnformattedPOSTAL' as Name  ";
             strsql +=  " union Select 'UnformattedCOUNTRY' as Name  ";
             strsql +=  " union Select 'UnformattedPHONENUMBER' as Name  ";
             strsql +=  " union Select 'UnformattedMOBILENUMBER' as Name  ";
             strsql +=  " union Select 'UnformattedOFFICEPHONE' as Name  ";
             strsql +=  " union Select 'UnformattedOFFICEEXT' as Name  ";
             strsql +=  " union Select 'UnformattedEMAIL' as Name  ";
             strsql +=  " union Select 'UnformattedFAXNUMBER' as Name  ";

           }

             // Closes the derived table as AA, so the ORDER BY sorts real and added names
             // together.
             strsql += " ) AA Order By Name  ";
             return strsql;
        }


        /// <summary>
        /// Returns the first value of fieldName from TblName where strCond holds, trimmed at the
        /// end. It returns "" when the query fails or finds no row, and a NULL value also becomes
        /// "" because DBNull.ToString() is empty. fieldName, TblName and strCond go into the SQL
        /// unchanged, so strCond must be a complete non-empty predicate, for example
        /// "CompanyCode='C1'".
        /// </summary>
        public string DlookUpStr(ref DbConnect dbConnAdp, string fieldName, string TblName, string strCond)
        {
            DataTable dtTmp = new DataTable();
            string strValue = "";
            // The DataSet key combines the field and table, for example
            // "TblLookupCompanyNameCompanies", so lookups on different field and table pairs are
            // kept under separate keys.
            string sTableName = "TblLookup" + fieldName + TblName;
            // Because of TOP 1 without ORDER BY, any matching row may be the one returned when
            // several rows match.
            string strSql = "Select top 1  " + fieldName + " as FldResult" + " from " + TblName + " Where " + strCond;
            bool bResult = dbConnAdp.OpenTable(strSql, sTableName);
            // On failure the cached table is left untouched and nothing is set on ErrMsg.
            if (!bResult) {
                return strValue;
            } else {
                dtTmp = dbConnAdp.dbDataSet.Tables[sTableName];

                // The loop runs at most once because of TOP 1; with no rows strValue stays "".
                foreach (DataRow dr in dtTmp.Rows) {
                    strValue = dr["FldResult"].ToString().TrimEnd();
                }

                dtTmp = null;
                // The value is already copied into strValue before the rows are cleared, so the
                // order of these steps is needed. The table object stays registered under
                // sTableName in the DataSet.
                dbConnAdp.dbDataSet.Tables[sTableName].Dispose();
                dbConnAdp.dbDataSet.Tables[sTableName].Clear();
                  
                return strValue;
            }
        }

        /// <summary>
        /// Returns true when the named table has a column called fieldname whose name does not
        /// start with PHOTO. It returns false when the column is missing or the query fails. It
        /// shares the "TBLCEKFLD" DataSet key with the two data-type lookups.
        /// </summary>
        public bool CekFieldName(ref DbConnect dbConn, string tablename, string fieldname)
        {
            bool RetVal = false;
            // The match on name is done in SQL; if the database comparison ignores case, a row can
            // come back with different casing.
            string strSql = "Select name from dbo.syscolumns where id in (Select id from dbo.sysobjects where name='" + QuoteSql(tablename) + "') and left(name,5) not in ('PHOTO') and name='"+ QuoteSql(fieldname) +"' order by name ";
            if (!dbConn.OpenTable(strSql, "TBLCEKFLD"))
            {
                return false;
            }

            DataTable dtFld = new DataTable(); 
            dtFld = dbConn.dbDataSet.Tables["TBLCEKFLD"];
            // The C# test is case-sensitive and only the last row counts. For example, asking for
            // "emp_no" when the column is "EMP_NO" can return that row and still give false.
            foreach (DataRow dr in dtFld.Rows)
            {
                if (dr["NAME"].ToString().TrimEnd() == fieldname)
                {
                    RetVal = true;
                }
                else
                {
                    RetVal = false;
                }
            }

            dtFld = null;
            dbConn.dbDataSet.Tables["TBLCEKFLD"].Dispose();
            dbConn.dbDataSet.Tables["TBLCEKFLD"].Clear();
            return RetVal;
        }


        /// <summary>
        /// DataRowCollection.Find needs a primary key on dtFind and throws
        /// MissingPrimaryKeyException without one. It returns null when no row has that key value.
        /// </summary>
        public DataRow FindKey(DataTable dtFind, string keyfld)
        {
            DataRow dr = null;
            dr =  dtFind.Rows.Find(keyfld);
            return dr;
        }


        /// <summary>
        /// Looks up a column's type label in tempdb, so tablename is a temporary table name such as
        /// "#TMP" that is resolved through object_id('tempdb..' + name). It returns "NOT DEFINED"
        /// when the query fails or the column is not found.
        /// </summary>
        public string GetDataTypeTemp(ref DbConnect dbConn, string tablename, string fieldname)
        {
            string RetVal = "NOT DEFINED";
             // Each xtype code listed maps to a label; any other code gives 'UNKNOWN', which
             // callers must handle separately from "NOT DEFINED". A PHOTO-prefixed column is
             // filtered out, so its code 34 branch can only match a column named otherwise.
             string strSql = " Select top 1 case when xtype = 239 then 'STRING'" 
                   + " when xtype = 231 then 'STRING' " 
                   + " when xtype = 175 then 'STRING' " 
                   + " when xtype = 61 then 'DATETIME' " 
                   + " when xtype = 56 then 'INTEGER' "
                   + " when xtype = 34 then 'PHOTO' " 
                   + " when xtype = 62 then 'FLOAT' " 
                   + " when xtype = 35 then 'TEXT' "
                   + " when xtype = 40 then 'DATE' " 
                   + " Else 'UNKNOWN' end as dttype " 
                   + " from tempdb.dbo.syscolumns where id = object_id('tempdb.." + QuoteSql(tablename) + "') and left(name,5) not in ('PHOTO') and name='" + QuoteSql(fieldname) + "' order by name ";

            // Uses the same "TBLCEKFLD" key as CekFieldName and GetDataType, so the results of
            // these calls overwrite each other's data under that key.
            if (!dbConn.OpenTable(strSql, "TBLCEKFLD"))
            {
                return RetVal;
            }

            DataTable dtFld = new DataTable();
            dtFld = dbConn.dbDataSet.Tables["TBLCEKFLD"];
            // With TOP 1 there is at most one row; with none, RetVal keeps "NOT DEFINED".
            foreach (DataRow dr in dtFld.Rows)
            {
                RetVal = dr["dttype"].ToString().TrimEnd();
             }
            dtFld = null;
            dbConn.dbDataSet.Tables["TBLCEKFLD"].Dispose();
            dbConn.dbDataSet.Tables["TBLCEKFLD"].Clear();
            return RetVal;
        }


        /// <summary>
        /// Same type-label lookup as GetDataTypeTemp, but it works for both regular and temporary
        /// tables. tablename must be non-empty because its first character is read, and an empty or
        /// null name throws before any query runs.
        /// </summary>
        public string GetDataType(ref DbConnect dbConn, string tablename, string fieldname)
        {
            string RetVal = "NOT DEFINED";
             string strSql = " Select top 1 case when xtype = 239 then 'STRING'" 
                   + " when xtype = 231 then 'STRING' " 
                   + " when xtype = 175 then 'STRING' " 
                   + " when xtype = 61 then 'DATETIME' " 
                   + " when xtype = 56 then 'INTEGER' "
                   + " when xtype = 34 then 'PHOTO' " 
                   + " when xtype = 62 then 'FLOAT' " 
                   + " when xtype = 35 then 'TEXT' "
                   + " when xtype = 40 then 'DATE' " 
                   + " Else 'UNKNOWN' end as dttype " 
                   + " from dbo.syscolumns where id in (Select id from dbo.sysobjects where name='" + QuoteSql(tablename) + "') and left(name,5) not in ('PHOTO') and name='" + QuoteSql(fieldname) + "' order by name ";

             // A leading '#' marks a temporary table, so the query built above is replaced with
             // the tempdb version. Any other name is looked up through sysobjects in the current
             // database.
             if (tablename.Substring(0, 1) == "#")
             {
                 strSql = " Select top 1 case when xtype = 239 then 'STRING'"
                   + " when xtype = 231 then 'STRING' "
                   + " when xtype = 175 then 'STRING' "
                   + " when xtype = 61 then 'DATETIME' "
                   + " when xtype = 56 then 'INTEGER' "
                   + " when xtype = 34 then 'PHOTO' "
                   + " when xtype = 62 then 'FLOAT' "
                   + " when xtype = 35 then 'TEXT' "
                   + " when xtype = 40 then 'DATE' "
                   + " Else 'UNKNOWN' end as dttype "
                   + " from tempdb.dbo.syscolumns where id = object_id('tempdb.." + QuoteSql(tablename) + "') and left(name,5) not in ('PHOTO') and name='" + QuoteSql(fieldname) + "' order by name ";
             }


            if (!dbConn.OpenTable(strSql, "TBLCEKFLD"))
            {
                return RetVal;
            }

            DataTable dtFld = new DataTable();
            dtFld = dbConn.dbDataSet.Tables["TBLCEKFLD"];
            foreach (DataRow dr in dtFld.Rows)
            {
                RetVal = dr["dttype"].ToString().TrimEnd();
            }
            dtFld = null;
            dbConn.dbDataSet.Tables["TBLCEKFLD"].Dispose();
            dbConn.dbDataSet.Tables["TBLCEKFLD"].Clear();
            return RetVal;
        }

        /// <summary>
        /// Returns MAX(fieldName) over the rows matching strCond, converted by
        /// ConvertUtil.ConvertObjToInt, and returns -1 when the query fails. The field name is
        /// wrapped in brackets, unlike in the other lookups, so it must be a bare column name, not
        /// an expression.
        /// </summary>
        public int DlookUpMax2(ref DbConnect dbConn, string fieldName, string TblName, string strCond)
        {
            DataTable dtTmp = new DataTable();
            int intValue = 0;
            string sTableName = "TblLookup" + fieldName + TblName;
            // MAX always yields one row, even when nothing matches; what a NULL maximum becomes
            // depends on ConvertObjToInt.
            string strSql =  "Select  MAX([" + fieldName + "])  as FldResult"
            + " from " + TblName + " Where " + strCond;
            bool bResult = dbConn.OpenTable(strSql, sTableName);
            if (!bResult)
            {
                intValue = -1;
                return intValue;
            }
            dtTmp = dbConn.dbDataSet.Tables[sTableName];

            foreach (DataRow dr in dtTmp.Rows)
            {
               intValue = ConvertUtil.ConvertObjToInt(dr["FldResult"]);
            } 

            // A converted value of -1 returns at once, before the clear below, so the cached rows
            // stay in the DataSet in that case.
            if (intValue == -1)
            {
                intValue = -1;
                return intValue;
            }
            dtTmp = null;
            dbConn.dbDataSet.Tables[sTableName].Dispose();
            dbConn.dbDataSet.Tables[sTableName].Clear();

            return intValue;
        }

        /// <summary>
        /// Like DlookUpStr, but it starts from the "NOT PASSED" marker to tell "no row" apart.
        /// Every failure, missing-row or marker case comes back as "".
        /// </summary>
        public string DlookUpStr2(ref DbConnect dbConn, string fieldName, string TblName, string strCond)
        {
            DataTable dtTmp = new DataTable();
            // If the loop never runs, this marker survives and is turned into "" below.
            string strValue = "NOT PASSED";
            string sTableName = "TblLookup" + fieldName + TblName;
            string strSql =  "Select top 1  " + fieldName + " as FldResult"
            + " from " + TblName + " Where " + strCond;
            bool bResult = dbConn.OpenTable(strSql, sTableName);
            if (!bResult)
            {
                strValue = "";
                return strValue;
            }
            dtTmp = dbConn.dbDataSet.Tables[sTableName];

            foreach (DataRow dr in dtTmp.Rows)
            {
               strValue = dr["FldResult"].ToString().TrimEnd();
            }

            // A stored value that is literally "NOT PASSED" is also returned as "", the same as a
            // missing row.
            if (strValue == "NOT PASSED") { strValue = "";}

            dtTmp = null;
            dbConn.dbDataSet.Tables[sTableName].Dispose();
            dbConn.dbDataSet.Tables[sTableName].Clear();

            return strValue;
        }

        /// <summary>
        /// Returns the first value of fieldName converted with Convert.ToInt32. It returns
        /// -99999999 when the query fails, no row matches or the value is NULL. A non-numeric
        /// string value throws a FormatException instead of returning the sentinel. The cached rows
        /// are not cleared here.
        /// </summary>
        public int DlookUpInt2(ref DbConnect dbConn, string fieldName, string TblName, string strCond)
        {
            DataTable dtTmp = new DataTable();
            // Callers compare against this exact value to detect "not found"; GetFieldLength
            // passes it through unchanged.
            int intValue = -99999999;
            string sTableName = "TblLookup" + fieldName + TblName;
            string strSql = "Select top 1 " + fieldName + " as FldResult"
            + " from " + TblName + " Where " + strCond;
            bool bResult = dbConn.OpenTable(strSql, sTableName);
            if (!bResult)
            {
                return intValue;
            }
            dtTmp = dbConn.dbDataSet.Tables[sTableName];
            
            foreach (DataRow dr in dtTmp.Rows)
            {
               // The DBNull check keeps NULL from reaching Convert.ToInt32, so a NULL leaves the
               // sentinel in place.
               if (dr["FldResult"] != DBNull.Value) intValue = Convert.ToInt32(dr["FldResult"]);
            }

            return intValue;
        }

        /// <summary>
        /// Has no TOP 1, so every matching row is read and the last row converted wins; without
        /// ORDER BY, which row that is depends on the database. It returns -99999.99 on failure, on
        /// no rows, or when the last row read is NULL.
        /// </summary>
        public double DlookUpDbl2(ref DbConnect dbConn, string fieldName, string TblName, string strCond)
        {
            DataTable dtTmp = new DataTable();
            double dblValue = -99999.99;
            string sTableName = "TblLookup" + fieldName + TblName;
            // fieldName may be an expression, since it is placed before "as FldResult"
            // unbracketed.
            string strSql =  "Select " + fieldName + " as FldResult"
            + " from " + TblName + " Where " + strCond;
            bool bResult = dbConn.OpenTable(strSql, sTableName);
            if (!bResult)
            {
                return dblValue;
            }
            dtTmp = dbConn.dbDataSet.Tables[sTableName];

            foreach (DataRow dr in dtTmp.Rows)
            {
               if (dr["FldResult"] != DBNull.Value) dblValue = Convert.ToDouble(dr["FldResult"]);
            }

            return dblValue;
        }

        /// <summary>
        /// Returns fieldName cast to DateTime in SQL, taken from the last matching row (no TOP 1,
        /// no ORDER BY). It falls back to a fixed sentinel date when the query fails or finds no
        /// row.
        /// </summary>
        public DateTime DlookUpDate2(ref DbConnect dbConn, string fieldName, string TblName, string strCond)
        {
            DataTable dtTmp = new DataTable();
            // The sentinel comes from ConvertObjToDateTime on a literal string, so callers must
            // compare against the same converted value.
            DateTime dldValue = ConvertUtil.ConvertObjToDateTime("1899-12-31");
            string sTableName = "TblLookup" + fieldName + TblName;
            // The CAST runs in SQL, so a value that cannot be cast fails the query and the
            // sentinel is returned.
            string strSql =   "Select cast(" + fieldName + " as DateTime) as FldResult" + " from " + TblName + " Where " + strCond;
            bool bResult = dbConn.OpenTable(strSql, sTableName);
            if (!bResult)
            {
                return dldValue;
            }
            dtTmp = dbConn.dbDataSet.Tables[sTableName];
            
            foreach (DataRow dr in dtTmp.Rows)
            {
               dldValue = ConvertUtil.ConvertObjToDateTime(dr["FldResult"]);
            }

            return dldValue;
        }


        /// <summary>
        /// Returns the Length column of dbo.syscolumns for the named column. It returns -99999999
        /// when the column is missing, starts with PHOTO, or is one of the six raw address columns.
        /// </summary>
        public int GetFieldLength (ref DbConnect dbConn, string tablename, string fldname)
        {
            string strsql = "Select Length from dbo.syscolumns where name='" + QuoteSql(fldname) + "' and id in (Select id from dbo.sysobjects where name='" + QuoteSql(tablename) + "') and left(name,5) not in ('PHOTO') and name not in('ADDR1','ADDR2','ADDR3','ADDRO1','ADDRO2','ADDRO3') ";
            // Delegates to DlookUpInt2 with dbo.syscolumns as the table, so the result is cached
            // under "TblLookupLengthdbo.syscolumns".
            int iLength = DlookUpInt2(ref dbConn, "Length", "dbo.syscolumns", " name='" + QuoteSql(fldname) + "' and id in (Select id from dbo.sysobjects where name='" + QuoteSql(tablename) + "') and left(name,5) not in ('PHOTO') and name not in('ADDR1','ADDR2','ADDR3','ADDRO1','ADDRO2','ADDRO3')");
            return iLength;
        }

        /// <summary>
        /// DbConnect builds both the UPDATE text and its parameter values, so column values and
        /// conditions are passed as parameters, not spliced into the text. It returns the
        /// ExecuteNonQuery result and copies DbConnect's ErrMsg on failure.
        /// </summary>
        public bool ExecUpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, Dictionary<string, object> condition, string tblName)
        {

            string sSql = DbConn.PrepareUpdateStatement(tblName, param, condition);
            // ConditionText is read only after PrepareUpdateStatement has run, and both calls
            // receive the same param and condition dictionaries.
            Dictionary<string, object> d = DbConn.GetParamDictionary(param, condition, DbConn.ConditionText);
            bool bResult = DbConn.ExecuteNonQuery(sSql, false, d);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                return bResult;
            }
            
        }

        /// <summary>
        /// Runs caller-built SQL as a non-query and returns false both on a failed result and on an
        /// exception. Unlike the Exec methods, it does not set ErrMsg.
        /// </summary>
        public bool UpdateQuery2(ref DbConnect dbConnTemp, string strsql)
        {
            bool stat = false;
            // The empty catch turns any exception into the false that stat already holds.
            try
            {
                stat = dbConnTemp.ExecuteNonQuery(strsql, false);
            }
            catch
            {
            }
            if (!stat)
            {
                return stat;
            }

            return stat;

        }


        /// <summary>
        /// Returns SQL text that selects CompanyName for the session's company code, without
        /// running it.
        /// </summary>
        public string GetSQLCompany(ref DbConnect dbConn)
        {
            string strSQlCompany = "";
            string strCompanyCode;
            string strCountry;
            // Casting a missing session entry gives null, so these reads throw a
            // NullReferenceException when EPayrollToken is not in the session.
            strCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            strCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
            if (strCountry == "")
            {
                strCountry = "SINGAPORE";
            }

            ReportFlexAdapter Adp = new ReportFlexAdapter();
            // The company code is quoted with QuoteSql because it sits inside a single-quoted
            // literal.
            strSQlCompany = "Select CompanyName from Companies where CompanyCode='" + QuoteSql(strCompanyCode) + "' ";
            Adp = null;

            return strSQlCompany;
        }


        /// <summary>
        /// Runs the same company-name lookup as GetSQLCompany through DlookUpStr. It returns ""
        /// when the company is not found or the query fails.
        /// </summary>
        public string GetCompanyNameLogon(ref DbConnect dbConn)
        {
           string strSQlCompany = "";
            string strCompanyCode;     
            string strCountry;
            strCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().TrimEnd();
            strCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
            if (strCountry == "")
            {
                strCountry = "SINGAPORE";
            }

            ReportFlexAdapter Adp = new ReportFlexAdapter();
            // The DataSet key becomes "TblLookupCompanyNameCompanies" on the caller's connection.
            strSQlCompany = Adp.DlookUpStr(ref dbConn, "CompanyName", "Companies", "CompanyCode='" + QuoteSql(strCompanyCode) + "' ");
            Adp = null;

            return strSQlCompany; 
        }

        /// <summary>
        /// Returns a table whose single UserID column holds the session user id in upper case. The
        /// FROM clause only supplies a row, so the table is empty when companies has no rows. It
        /// returns null when the query fails.
        /// </summary>
        public DataTable GetUserLogoninTable(ref DbConnect DbConnGlobalChange, string TblName)
        {
            DataTable dtResult = new DataTable();
            DataTable dtTmp = new DataTable();
            string sUserLogin = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // For example, user "jsmith" gives one row with UserID "JSMITH".
            string select = "select top 1 '" + QuoteSql(sUserLogin) + "' as UserID from companies ";

            bool bResult = DbConnGlobalChange.OpenTable(select, TblName);
            if (!bResult)
            {
                dtTmp = null;
                return dtTmp;
            }
            dtResult = DbConnGlobalChange.dbDataSet.Tables[TblName];
            dtTmp = dtResult;      
            return dtTmp;        
        }


        public bool ExecInsertData(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param, string sTblName)
        {

            string sSql = DbConn.PrepareInsertStatement(sTblName, param);

            Dictionary<string, object> d = DbConn.GetParamDictionary(param);

            bool bResult = DbConn.ExecuteNonQuery(sSql, false, d);
            if (!bResult)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                return bResult;
            }
            
        }
    
        /// <summary>
        /// Returns the first company row joined with its STATUTORY row of type acctype and its
        /// Companies_Countries row for the session country. It adds a formatted Period, REFNO and
        /// company columns, and returns null on failure.
        /// </summary>
        public DataTable GetCompanyInfoCPFinTable(ref DbConnect dbConn, string acctype, string TblName)
        {
            DataTable dtResult = new DataTable();
            DataTable dtTmp = new DataTable();

            // Period is treated as yyyyMM: "01" is appended to make a date, and its first four
            // characters are the year. A Period shorter than four characters throws at the
            // Substring below.
            string strPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
            string strCountry = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country.ToString().TrimEnd();
            if (strCountry == "")
            {
                strCountry = "SINGAPORE";
            }

            // Period becomes the upper-cased month name, a space and the year, for example "MARCH"
            // plus the yyyy part. REFNO is TransValue followed by the company name in parentheses,
            // with a NULL company name replaced by ''. TOP 1 without ORDER BY picks any one match
            // when several qualify.
            string select = " select top 1 companies.*, Upper(DateName(mm, cast('"+ QuoteSql(strPeriod.ToString().TrimEnd()) + "01' as DateTime) ) + space(1) + '" + QuoteSql(strPeriod.Substring(0, 4)) + "'  )  as Period, " 
            + " TransValue + ' (' + isnull(CompanyName,'')  + ') ' as REFNO, " 
            +" companyname as company, " 
            +" 'TEST' as CADDR1, " 
            +" 'TEST2' as CADDR2, "
            +" 'TEST3' as CADDR3, "
            +" 'TEST4' as ADDR3 "
            +" from companies, STATUTORY, Companies_Countries "
            +" Where  companies.CompanyCode=Companies_Countries.CompanyCode and Companies_Countries.Country='" + QuoteSql(strCountry) + "' and "
            + "  companies.COMPANYCODE=STATUTORY.COMPANYCODE and TRANSTYPE='" + QuoteSql(acctype) + "' ";
            
            // A blank session country was replaced by "SINGAPORE" above, so the
            // Companies_Countries filter always has a value.
            bool bResult = dbConn.OpenTable(select, TblName);
            if (!bResult )
            {
                dtTmp = null;
                return dtTmp;
            }
            dtResult = dbConn.dbDataSet.Tables[TblName];
            dtTmp = dtResult;
            return dtTmp;

        }

        /// <summary>
        /// Loads sSql into dbConn's DataSet under sTableName for a report to read from there. It
        /// returns false and copies ErrMsg when the load fails.
        /// </summary>
        public bool FillDataSetForReport(ref DbConnect dbConn, string sSql, string sTableName)
        {
            if (!dbConn.OpenTable(sSql, sTableName))
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a fragment that starts with " and " and limits rows to employees allowed by the
        /// session's query settings and paid within the login year. The outer column is the literal
        /// token $EMPNO$, which this method does not replace. XQuery and UQuery are appended
        /// directly after EMP_NO&lt;&gt;'', so they must begin with their own AND or OR.
        /// </summary>
        public string getUQueryXQuery()
        {
            string rsSql = "";
            string s = ((LoginToken)HttpContext.Current.Session["LoginToken"]).EmpNo;
            string period = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Cycle;
            string payroll = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period;
            string strYr = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
            string FirstDay = strYr + "-01-01";
            string LastDay = strYr + "-12-31";
            string strIsUResUser = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsResUser;
            string strXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string strUQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY; //UQuery String

            string strEmpno = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;

            string strIsquery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsQuery;
            // When the user has no query rights ("N"), the session UQuery is dropped before any
            // other rule is applied.
            if (strIsquery == "N")
            {
                strUQuery = String.Empty;
            }

            // A "Y" restricted user always gets their own employee number excluded. The format
            // adds no leading space, so it is joined straight onto whatever UQuery already holds.
            if (strIsUResUser == "Y")
            {
                strUQuery += string.Format("AND EMP_NO <> '{0}'", QuoteSql(strEmpno));
            }
            else
            {
                // This inner branch only ends with UQuery empty; the formatted clause is
                // overwritten on the next line.
                if (strIsquery == "N")
                {
                    strUQuery = string.Format("OR EMP_NO = '{0}'", QuoteSql(strEmpno));
                    strUQuery = "";
                }
                else
                {
                    // When an XQuery exists, it takes precedence and UQuery is dropped.
                    if (strXQuery != String.Empty)
                    {
                        strUQuery = String.Empty;
                    }
                }
            }

            // For a restricted user without query rights, the exclusion clause is the only UQuery.
            if (strIsquery == "N" && strIsUResUser == "Y")
            {
                strUQuery = String.Empty;
                strUQuery += string.Format("AND EMP_NO <> '{0}'", QuoteSql(strEmpno));
            }

            // With no restriction at all, users whose IsUserLogin is not "1" get " OR EMP_NO = own
            // number" added. For example, with X and U empty the filter is (EMP_NO<>'' OR
            // EMP_NO='E1'), which any non-blank employee number satisfies.
            if (strXQuery == String.Empty && strUQuery == String.Empty)
            {
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).IsUserLogin != "1")
                {
                    strUQuery += string.Format(" OR EMP_NO = '{0}'", QuoteSql(strEmpno));
                }
            }

            rsSql = "";
            if (rsSql == null)
            {
                rsSql = "";
            }
            // Only the login Year is used for the payment range: year Y gives Y-01-01 to Y-12-31,
            // and a NULL or sentinel LAST_PAYMENT_DATE also passes.
            rsSql = " and $EMPNO$ in (select EMP_NO from EMPLOYEE where (EMP_NO<>'' " + strXQuery + strUQuery + ") AND (LAST_PAYMENT_DATE BETWEEN '" + QuoteSql(FirstDay) + "' AND '" + QuoteSql(LastDay) + "' OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') ) ";

            return rsSql;
        }

        /// <summary>
        /// Returns "" when the session company code is empty or "ALL", compared without case.
        /// Otherwise it returns an AND clause that keeps employees whose latest progression on or
        /// before the last day of the payroll month belongs to that company.
        /// </summary>
        public string GetCompanySelectionSQL(ref DbConnect dbConn)
        {
            String strSql = "";
            // A null SCompanyCode passes this test and then throws at ToUpper below.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "")
            {
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToUpper() != "ALL")
                {
                    string payroll = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();
                    string year = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year;
                    ReportFlexAdapter repAdp = new ReportFlexAdapter();
                    // Uses a separate adapter instance but the caller's connection, so TBLDAYS is
                    // loaded into the caller's DataSet.
                    int intDays = repAdp.GetDaysInMonth(ref dbConn, payroll);
                    repAdp = null;
                    // The date is built as yyyyMMdd from the login Year, characters 4 and 5 of
                    // Period, and the day count. For example, Year "2024", Period "202402" and 29
                    // days give "20240229"; Period needs at least six characters.
                    string progressDate = year + payroll.Substring(4, 2).ToString().TrimEnd() + intDays.ToString().TrimEnd();

                    // The subquery refers to EMPLOYEE.EMP_NO, so the outer query must have
                    // EMPLOYEE in scope. Ties on date go to the highest id. An employee with no
                    // progression row by that date gives NULL and is excluded.
                    strSql = " AND (Select top 1 COMPANYCODE from EMP_PROS Where PROGRESSION_DATE<='" + QuoteSql(progressDate) + "' and EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO order by Progression_Date desc, id desc   ) = '" + QuoteSql(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode) + "' ";
                }
            }
            return strSql;
        }

        /// <summary>
        /// Returns the value of dbo.udf_getDaysInMonth for the first day of a yyyyMM period. It
        /// returns 28 when the query fails and 0 when it returns no row.
        /// </summary>
        public int GetDaysInMonth(ref DbConnect dbConn, string sPeriod)
        {
            string strPeriod = sPeriod + "01";
            int inCountDays = 0;
            // Appending "01" turns a period such as "202402" into the date string "20240201".
            if (!dbConn.OpenTable("Select top 1 dbo.udf_getDaysInMonth( '" + QuoteSql(strPeriod) + "') as DayMth ", "TBLDAYS"))
            {
                inCountDays = 28;
                return inCountDays;
            }
            else
            {
                foreach (DataRow dr in dbConn.dbDataSet.Tables["TBLDAYS"].Rows)
                {
                    // A NULL result becomes "" through ToString, and Convert.ToInt32 then throws a
                    // FormatException.
                    inCountDays = Convert.ToInt32(dr["DayMth"].ToString().TrimEnd());
                }

                return inCountDays;
            }
        }

        /// <summary>
        /// Both type checks run independently and the method always returns true. A numeric edit is
        /// reset to 0 and then reported through a prompt on SourcePage.
        /// </summary>
        public static bool TestPassInfra(WebControl ctrl, Page SourcePage)
        {
            if (ctrl is Lorrerex.eSolution.Controls.WebNumericEdit)
            {
                (ctrl as Lorrerex.eSolution.Controls.WebNumericEdit).Value = 0;
                MsgBox.ErrPrompt(SourcePage, "Numeric Edit");
            }
            // A grid gets only the prompt; its data is not changed.
            if (ctrl is Infragistics.WebUI.UltraWebGrid.UltraWebGrid)
            {
                MsgBox.ErrPrompt(SourcePage, "UltraWebGrid");
            }

            return true;

        }



        /// <summary>
        /// Opens a connection from the session, loads sSql and binds the result to a GridView,
        /// DataGrid, UltraWebGrid or DropDownList, choosing the first type that matches. Any other
        /// control is left unbound, but the method still returns true. On a failed open or load it
        /// prompts with the DbConnect error and returns false.
        /// </summary>
        public static bool BindDataForControl(ref DbConnect DbConnGlobalChange, WebControl ctrl, Page SourcePage, string sSql)
        {
            DataTable Tbl = new DataTable();
            System.Random objRan = new System.Random();
            int valRan = objRan.Next(100000);
            string valResult = valRan.ToString();
            string strUserLogin = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper();
            // The key is "tblSource" plus the upper-cased user id plus a random number from 0 to
            // 99999, so each call gets its own key in the DataSet.
            string sTableName = "tblSource" + strUserLogin + valResult;

            // Because the parameter is ref, a DbConnect created here replaces the caller's null
            // variable and stays with the caller afterwards.
            if (DbConnGlobalChange == null) { DbConnGlobalChange = new DbConnect(); }
            // When CrossEApplication contains the checked marker, the connection is opened from
            // CrossDbToken. Only the DbToken branch tests OpenConnection's result and stops with a
            // prompt when it fails.
            if (((LoginToken)HttpContext.Current.Session["LoginToken"]).CrossEApplication.Contains("eTimeClock"))
            {
                DbConnGlobalChange.OpenConnection(((DbToken)HttpContext.Current.Session["CrossDbToken"]));
            }
            else
            {
                if (!DbConnGlobalChange.OpenConnection(((DbToken)HttpContext.Current.Session["DbToken"])))
                {
                    Tbl = null;
                    MsgBox.ErrPrompt(SourcePage, DbConnGlobalChange.ErrMsg);
                    return false;
                }
            }
            
            // On this failure path the method returns before CloseConnection is reached.
            bool bResult = DbConnGlobalChange.OpenTable(sSql, sTableName);
            if (!bResult)
            {
                Tbl = null;
                MsgBox.ErrPrompt(SourcePage, DbConnGlobalChange.ErrMsg);
                return false;
            }

            Tbl = DbConnGlobalChange.dbDataSet.Tables[sTableName];
            // The DataTable stays usable after the close because a DataSet holds its rows in
            // memory.
            DbConnGlobalChange.CloseConnection();
            // The checks run in this order, and at most one control type is bound.
            if (ctrl is GridView)
            {
                (ctrl as GridView).DataSource = Tbl;
                (ctrl as GridView).DataBind();
            }
            else
                if (ctrl is DataGrid)
                {
                    (ctrl as DataGrid).DataSource = Tbl;
                    (ctrl as DataGrid).DataBind();
                }
                else
                    if (ctrl is UltraWebGrid)
                    {
                        (ctrl as UltraWebGrid).DataSource = Tbl;
                        (ctrl as UltraWebGrid).DataBind();
                    }
                    else
                      if (ctrl is DropDownList)
                      {
                          (ctrl as DropDownList).DataSource = Tbl;
                          (ctrl as DropDownList).DataBind();
                      }

            return true;          
        }

        /// <summary>
        /// Follows the same open, load and close steps as BindDataForControl, but hands the loaded
        /// table back through dtResult. On failure dtResult is set to null, a prompt is shown and
        /// false is returned.
        /// </summary>
        public static bool GetDataTable(ref DbConnect DbConnGlobalChange, ref DataTable dtResult, string strsql, string sTblName, Page SourcePage)
        {

            if (DbConnGlobalChange == null) { DbConnGlobalChange = new DbConnect(); }
            if (((LoginToken)HttpContext.Current.Session["LoginToken"]).CrossEApplication.Contains("eTimeClock"))
            {
                DbConnGlobalChange.OpenConnection(((DbToken)HttpContext.Current.Session["CrossDbToken"]));
            }
            else
            {
                if (!DbConnGlobalChange.OpenConnection(((DbToken)HttpContext.Current.Session["DbToken"])))
                {
                    dtResult = null;
                    MsgBox.ErrPrompt(SourcePage, DbConnGlobalChange.ErrMsg);
                    return false;
                }
            }
            
            bool bResult = DbConnGlobalChange.OpenTable(strsql, sTblName);
            if (!bResult)
            {
                dtResult = null;
                MsgBox.ErrPrompt(SourcePage, DbConnGlobalChange.ErrMsg);
                return false;
            }
            dtResult = DbConnGlobalChange.dbDataSet.Tables[sTblName];
            DbConnGlobalChange.CloseConnection();
            return true;          
        }

        /// <summary>
        /// Follows the same open, load and close steps without touching the page. It returns the
        /// loaded table, or null when the open through DbToken or the load fails.
        /// </summary>
        public static DataTable FillDataSet(ref DbConnect DbConnGlobalChange, string strsql, string sTblName)
        {
            DataTable dtResult = new DataTable();
            DataTable dtTmp = new DataTable();

            if (DbConnGlobalChange == null) { DbConnGlobalChange = new DbConnect(); }
            if (((LoginToken)HttpContext.Current.Session["LoginToken"]).CrossEApplication.Contains("eTimeClock"))
            {
                DbConnGlobalChange.OpenConnection(((DbToken)HttpContext.Current.Session["CrossDbToken"]));
            }
            else
            {
                if (!DbConnGlobalChange.OpenConnection(((DbToken)HttpContext.Current.Session["DbToken"])))
                {
                    dtTmp = null;
                    return dtTmp;
                }
            }

            bool bResult = DbConnGlobalChange.OpenTable(strsql, sTblName);
            if (!bResult)
            {
                dtResult = null;
                dtTmp = null;
                return dtTmp;
            }
            dtResult = DbConnGlobalChange.dbDataSet.Tables[sTblName];
            dtTmp = dtResult;
            DbConnGlobalChange.CloseConnection();
            return dtTmp;         
        }

        /// <summary>
        /// Refills ddltbllist with the text and value columns of sOrisTblName and returns "PASSED",
        /// or DbConnect's ErrMsg when the load fails. Both column names are bracketed, and sOrderby
        /// must be non-empty because " order by " is always added.
        /// </summary>
        public static string BindDropDownListNotBlank(ref DbConnect DbConn, string sTableName, string sOrisTblName, string sFldNameText, string sFldNameVal, string sCond, string sOrderby, DropDownList ddltbllist)
        {
            string strPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();

            // A non-empty sCond is joined to the always-true "( 1=1 )" with " and ", so callers
            // pass just the predicate, for example "ACTIVE='Y'".
            if (!string.IsNullOrEmpty(sCond))
            {// additional condition
                sCond = " and  " + sCond;
            }

            // With empty sCond and sOrderby "NAME", the query reads " Select [NAME] , [CODE] from
            // T where ( 1=1 )  order by NAME".
            string sSQL = " Select [" + sFldNameText + "] , [" + sFldNameVal + "]"
            + " from " + sOrisTblName
            + " where ( 1=1 ) " + sCond + " order by " + sOrderby;


            bool loadtbl = DbConn.OpenTable(sSQL, sTableName);
            string bResult = "PASSED";

            if (!loadtbl)
            {
                bResult = DbConn.ErrMsg;
                return bResult;
            }

            if (bResult == "PASSED")
            {
                int nFPTable = 0;

                // The list is cleared first, so nFPTable always matches the index of the item just
                // added.
                ddltbllist.Items.Clear();

                foreach (DataRow dr in DbConn.dbDataSet.Tables[sTableName].Rows)
                {
                    // The text is kept as read, while the value is trimmed at the end; FindByValue
                    // must therefore be given trimmed values.
                    ddltbllist.Items.Add(dr[sFldNameText].ToString());
                    ddltbllist.Items[nFPTable].Value = dr[sFldNameVal].ToString().TrimEnd();
                    nFPTable++;
                }

            }

            return bResult;

        }

        /// <summary>
        /// Same as BindDropDownListNotBlank, except that item 0 is an empty entry with an empty
        /// value, and the load uses the three-argument OpenTable overload.
        /// </summary>
        public static string BindDropDownListWithBlank(ref DbConnect DbConn, string sTableName, string sOrisTblName, string sFldNameText, string sFldNameVal, string sCond, string sOrderby, DropDownList ddltbllist)
        {
            string latestPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.ToUpper();

            if (!string.IsNullOrEmpty(sCond))
            {// additional condition
                sCond = " and  " + sCond;
            }

            string sSQL = " Select [" + sFldNameText + "] , [" + sFldNameVal + "]"
            + " from " + sOrisTblName
            + " where ( 1=1 ) " + sCond + " order by " + sOrderby;


            // On failure the list keeps its old items, because the clear below has not run yet.
            bool loadtbl = DbConn.OpenTable(sSQL, false, sTableName);
            string bResult = "PASSED";

            if (!loadtbl)
            {
                bResult = DbConn.ErrMsg;
                return bResult;
            }

            if (bResult == "PASSED")
            {
                int nFPTable = 0; // start index

                ddltbllist.Items.Clear();
                // The blank item takes index 0, so the indexes of data rows start at 1, which is
                // why nFPTable is incremented here.
                ddltbllist.Items.Add("");
                ddltbllist.Items[nFPTable].Value = "";
                nFPTable++;

                foreach (DataRow dr in DbConn.dbDataSet.Tables[sTableName].Rows)
                {
                    ddltbllist.Items.Add(dr[sFldNameText].ToString());
                    ddltbllist.Items[nFPTable].Value = dr[sFldNameVal].ToString().TrimEnd();
                    nFPTable++;
                }

            }          

            return bResult;
        }

        /// <summary>
        /// Selects the item whose value equals sValue and returns sValue unchanged.
        /// </summary>
        public string PointDDLSelectedIndexByVal(DropDownList ddlItem, string sValue)
        {
            // When nothing matches, FindByValue returns null, IndexOf gives -1, and the selection
            // is cleared rather than an exception being thrown.
            ddlItem.SelectedIndex = ddlItem.Items.IndexOf(ddlItem.Items.FindByValue(sValue));
            return sValue;
        }

        /// <summary>
        /// Doubles every single quote, so "O'Neil" becomes "O''Neil", and null becomes "". Each
        /// call in this class wraps the result in single quotes inside the SQL text.
        /// </summary>
        private static string QuoteSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

    }
}
