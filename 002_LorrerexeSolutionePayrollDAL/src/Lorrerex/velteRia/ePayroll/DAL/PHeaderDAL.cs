/*
 * Reads and writes PHeader rows and PTEMPLATETABLE rows through a DbConnect passed in by the
 * caller, running each statement on that connection's current dbTrans. Every parameterized method
 * writes its SQL with '@' markers, replaces each '@' with dbconn.ParamSyntax, and keys the param
 * dictionary with the same prefix so the names line up. After each DbConnect call, a non-blank
 * ErrMsg is turned into an Exception, so callers see failures as exceptions rather than by reading
 * the connection. Insert appends SCOPE_IDENTITY and copies the value back into PHID. The shared
 * param field is rebuilt on each call and cleared in every finally block.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PHeaderDAL
    {
        /// <summary>
        /// Holds the parameters for the statement now running. Each method assigns a new dictionary
        /// and its finally block sets the field back to null, so it has a value only during a call
        /// and is shared by all methods of one instance.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename = "PHeader";
        #region Constructor
        public PHeaderDAL() { }
        #endregion

        #region Main Method
        /// <summary>
        /// Needs pheader.PLogic to be non-null, because its PLID is read while the parameters are
        /// built. The SELECT SCOPE_IDENTITY() batch makes the scalar result the new PHID, which is
        /// written back onto pheader.
        /// </summary>
        public void Insert(PHeader pheader, DbConnect dbconn)
        {
            string sSQL = "INSERT INTO PHeader (PHName,PHFileName,PHAutomated,PLID,PHRun) Values (@PHName,@PHFileName,@PHAutomated,@PLID,@PHRun) ";
            sSQL += " Select SCOPE_IDENTITY();";
            // Replaces every '@', not only the parameter markers. With a ParamSyntax of ':', for
            // instance, '@PHName' becomes ':PHName', which matches the key built below. A literal
            // '@' added to this SQL would be rewritten too.
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);

            // Each key is ParamSyntax plus the marker name, mirroring the SQL text after the
            // rewrite above.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PHName"  , pheader.PHName},
                {dbconn.ParamSyntax + "PHFileName"  , pheader.PHFileName},
                {dbconn.ParamSyntax + "PHAutomated", pheader.PHAutomated},
                {dbconn.ParamSyntax + "PLID", pheader.PLogic.PLID},
                {dbconn.ParamSyntax + "PHRun"  , pheader.PHRun}
                
            };
            int iResult = 0;
            try
            {
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref iResult, param);
                // DbConnect reports failures through ErrMsg. A non-blank value is raised here
                // before PHID is assigned, so a failed insert leaves pheader.PHID unchanged.
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                pheader.PHID = iResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }
        /// <summary>
        /// Overwrites all five data columns of the row whose PHID matches. The method adds no check
        /// for zero affected rows. PLogic must be non-null, as in Insert.
        /// </summary>
        public void Update(PHeader pheader, DbConnect dbconn)
        {
  
            string sSQL = "Update PHeader Set PHName=@PHName,PHFileName=@PHFileName,PHAutomated=@PHAutomated,PLID=@PLID,PHRun=@PHRun where PHID=@PHID";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PHID", pheader.PHID},
                {dbconn.ParamSyntax + "PHName"  , pheader.PHName},
                {dbconn.ParamSyntax + "PHFileName"  , pheader.PHFileName},
                {dbconn.ParamSyntax + "PHAutomated", pheader.PHAutomated},
                {dbconn.ParamSyntax + "PLID", pheader.PLogic.PLID},
                {dbconn.ParamSyntax + "PHRun"  , pheader.PHRun}
            };
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {    param = null; }
        }
        /// <summary>
        /// Removes the single header named by PHID. This statement does not touch PDetail rows that
        /// refer to it.
        /// </summary>
        public void Delete(PHeader pheader, DbConnect dbconn)
        {
            string sSQL = "Delete From PHeader WHERE PHID=@PHID";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PHID", pheader.PHID}
            };
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }
        /// <summary>
        /// This overload is keyed on the logic instead of the header. It removes every header whose
        /// PLID equals plogic.PLID, which may be zero, one or many rows.
        /// </summary>
        public void Delete(PLogic plogic, DbConnect dbconn)
        {
            string sSQL = "Delete From PHeader WHERE PLID=@PLID";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PLID", plogic.PLID}
            };
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }
        /// <summary>
        /// Returns one row per PDetail of the header, widened with its PLogic, TCondition and
        /// THeader. Every join is INNER, so a header with no PDetail rows, or a detail whose
        /// TCondition or THeader is missing, adds nothing, and the table can come back empty.
        /// </summary>
        public DataTable getSchedulerDetail(DbConnect dbconn, int PHID)
        {
            string query = "SELECT PH.PHID, PH.PHName, PH.PHFileName, PH.PHRun, PH.PHAutomated, PD.PDID, TH.THName, TC.TCName,  TC.TCID, TC.Condition,PD.PDExternalTableName, PL.PLID, PD.PDRun, PD.PDAutomated, TH.THID \r\n" +
                " FROM PHeader AS PH \r\n" +
                " INNER JOIN PDetail AS PD\r\n" +
                " ON PH.PHID = PD.PHID\r\n" +
                " INNER JOIN PLogic AS PL\r\n" +
                " ON PL.PLID = PH.PLID\r\n" +
                " INNER JOIN TCondition AS TC\r\n" +
                " ON TC.TCID = PD.TCID\r\n" +
                " INNER JOIN THeader AS TH\r\n" +
                " ON TH.THID = TC.THID\r\n" +
                " WHERE PH.PHID = @PHID";

            query = query.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PHID"  , PHID}
            };
            DataTable dt = new DataTable();
            try
            {
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            // Returned even when it is empty. A reported failure never reaches this line because
            // it is thrown above.
            return dt;
        }
        /// <summary>
        /// Returns every header sorted by PHName. No parameters are used, so the query text runs as
        /// written.
        /// </summary>
        public DataTable Load(DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            string sSQL = "Select * From PHeader ORDER BY PHName";
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans,dtResult);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dtResult;
        }
        /// <summary>
        /// Returns the same rows as Load(DbConnect) but without ORDER BY, so the row order is
        /// whatever the database gives.
        /// </summary>
        public DataTable InterfaceLoad(DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            string sSQL = "Select * From PHeader";
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dtResult;
        }
        /// <summary>
        /// The "LORREVEX" branch joins through PDetail and TDetail, so headers without details are left
        /// out. DISTINCT collapses repeated TDetail matches, and TDDATECONTROL falls back to 'F'
        /// when it is null. The other branch always returns 'F' and still includes PEOPLESOFT
        /// IMPORT headers, which the LORREVEX branch's PLName filter does not exclude.
        /// </summary>
        public DataTable LoadbyRun(PHeader pheader, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            string sSQL = string.Empty;
            // This is an exact, case-sensitive match, and any other value, including null, takes
            // the else branch. Both branches yield a TDDATECONTROL column, so callers can read it
            // whatever the company. A PLogic row whose PLName is null fails every <> test, so its
            // headers are left out in both branches.
            if (pheader.CUSTOMIZE_COMPANY == "LORREVEX")
                sSQL = "SELECT DISTINCT PH.PHID,PH.PHName,PH.PHFileName,PH.PLID,PH.PHRun,PH.PHAutomated,PD.TCID,ISNULL(TD.TDDATECONTROL,'F')TDDATECONTROL\r\n FROM PHeader PH INNER JOIN PDetail PD ON PH.PHID=PD.PHID INNER JOIN TCondition TC ON PD.TCID=TC.TCID INNER JOIN TDetail TD ON TD.THID=TC.THID\r\n where PHRun=@PHRun AND PLID IN (SELECT PLID FROM PLogic WHERE (PLName <> 'DATA IMPORT (EMPLOYEE TAB)' AND PLName <> 'PAY HISTORY IMPORT'))";
            else
                sSQL = "Select *,'F' AS TDDATECONTROL From PHeader where PHRun=@PHRun AND PLID IN (SELECT PLID FROM PLogic WHERE (PLName <> 'DATA IMPORT (EMPLOYEE TAB)' AND PLName <> 'PAY HISTORY IMPORT' And PLName <> 'PEOPLESOFT IMPORT')) ORDER BY PHName";

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            // Only PHRun is bound. The PLName filters are literals in the SQL text.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PHRun",pheader.PHRun}
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dtResult;
        }
        /// <summary>
        /// Selects the import-type headers for the given PHRun by PLName. CSVIMPORT is not among
        /// the names that LoadbyRun's else branch excludes, so a CSVIMPORT header with this PHRun
        /// is returned by both methods.
        /// </summary>
        public DataTable LoadbyRunE(PHeader pheader, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            string sSQL = "Select * From PHeader where PHRun=@PHRun AND PLID IN (SELECT PLID FROM PLogic WHERE (PLName = 'DATA IMPORT (EMPLOYEE TAB)'  OR PLName = 'PAY HISTORY IMPORT' OR PLName = 'PEOPLESOFT IMPORT' OR PLName = 'CSVIMPORT')) ORDER BY PHName";

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PHRun",pheader.PHRun}
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dtResult;
        }
        /// <summary>
        /// An empty table means no header has that exact name with that automated flag. The query
        /// sets no limit, so more than one row can come back.
        /// </summary>
        public DataTable LoadbyNameandAutomated(PHeader pheader, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            // Rows are matched on the header name and the automated flag.
            string sSQL = "Select * From PHeader where PHName=@PHName and PHAutomated=@PHAutomated";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PHName",pheader.PHName},
                {dbconn.ParamSyntax + "PHAutomated",pheader.PHAutomated}
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dtResult;
        }


        /// <summary>
        /// Fetches the header by PHID. An empty table means no such row exists.
        /// </summary>
        public DataTable Load(PHeader pheader, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            string sSQL = "Select * From PHeader where PHID=@PHID";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PHID",pheader.PHID}
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dtResult;
        }
        #endregion

        #region Template Table
        /// <summary>
        /// Looks up PTEMPLATETABLE by TABLE_NAME and by CODE, which is bound from obj.TABLE_COLUMN.
        /// iRet starts at 0 and is returned as DbConnect leaves it after running the Select *
        /// query.
        /// </summary>
        public int LoadDataByTableAndColumn(TEMPLATE_TABLE obj, DbConnect dbconn)
        {
            int iRet = 0;
            string sSQL = "Select * From PTEMPLATETABLE where TABLE_NAME=@TABLE_NAME AND CODE=@CODE";
            param = new Dictionary<string, object>();
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param.Add(dbconn.ParamSyntax + "TABLE_NAME", obj.TABLE_NAME);
            param.Add(dbconn.ParamSyntax + "CODE", obj.TABLE_COLUMN);
            try
            {
                dbconn.ExecuteScalar(sSQL, dbconn.dbTrans, ref iRet, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return iRet;
        }

        /// <summary>
        /// Returns every template row for obj.TABLE_NAME, in no set order.
        /// </summary>
        public DataTable LoadTemplateTable(TEMPLATE_TABLE obj, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            string sSQL = "Select * From PTEMPLATETABLE where TABLE_NAME=@TABLE_NAME";
            param = new Dictionary<string, object>();
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param.Add(dbconn.ParamSyntax + "TABLE_NAME", obj.TABLE_NAME);
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dtResult;
        }

        /// <summary>
        /// Maps TABLE_COLUMN to the CODE column and COLUMN_DESC to CODESHOW, next to TABLE_NAME.
        /// </summary>
        public void InsertTemplateTable(TEMPLATE_TABLE obj, DbConnect dbconn)
        {
            string sSQL = "INSERT INTO PTEMPLATETABLE (TABLE_NAME,CODE,CODESHOW) Values (@TABLE_NAME,@CODE,@CODESHOW) ";
            sSQL += " Select SCOPE_IDENTITY();";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "TABLE_NAME", obj.TABLE_NAME},
                {dbconn.ParamSyntax + "CODE", obj.TABLE_COLUMN},
                {dbconn.ParamSyntax + "CODESHOW", obj.COLUMN_DESC}
            };
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }
        /// <summary>
        /// Matches on CODE alone, so every row with that code is moved to obj.TABLE_NAME, whatever
        /// table it belongs to now. CODESHOW is left unchanged.
        /// </summary>
        public void UpdateTemplateTable(TEMPLATE_TABLE obj, DbConnect dbconn)
        {

            string sSQL = "Update PTEMPLATETABLE Set TABLE_NAME=@TABLE_NAME where CODE=@CODE";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "CODE", obj.TABLE_COLUMN},
                {dbconn.ParamSyntax + "TABLE_NAME", obj.TABLE_NAME}

            };
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }
        /// <summary>
        /// Deletes every row of the template table named by obj.TABLE_NAME.
        /// </summary>
        public void DeleteTemplateTableByTemplateID(TEMPLATE_TABLE obj, DbConnect dbconn)
        {
            string sSQL = "Delete From PTEMPLATETABLE WHERE TABLE_NAME=@TABLE_NAME";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "TABLE_NAME", obj.TABLE_NAME}
            };
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }

        /// <summary>
        /// Removes the one row whose ID matches obj.ID.
        /// </summary>
        public void DeleteTemplateTableByID(TEMPLATE_TABLE obj, DbConnect dbconn)
        {
            string sSQL = "Delete From PTEMPLATETABLE WHERE ID=@ID";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "ID", obj.ID}
            };
            try
            {
                dbconn.ExecuteNonQuery(sSQL, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
        }

        public DataTable LoadTemplateTableByTable(string stablename, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();

            // CODE and CODESHOW are trimmed on the right, so a fixed-width value such as 'EMPNO
            // ' comes back as 'EMPNO', and CODE is renamed column_name. All returned rows share
            // the filtered TABLE_NAME, so the ORDER BY in effect sorts by column_name.
            string sSQL = "select rtrim(CODE)column_name,rtrim(CODESHOW)CODESHOW from PTEMPLATETABLE  where TABLE_NAME=@TABLE_NAME order by table_name,column_name";

            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            // A null stablename is bound as an empty string, so the query matches only rows whose
            // TABLE_NAME is ''.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "TABLE_NAME", stablename ?? string.Empty}
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dtResult;
        }
        #endregion
        

        /// <summary>
        /// The LEFT JOIN keeps the header even when its PLID has no PLogic row, and PLName is then
        /// null.
        /// </summary>
        public DataTable LoadbyIDwithLogicName(PHeader pheader, DbConnect dbconn)
        {
            DataTable dtResult = new DataTable();
            string sSQL = "SELECT PH.*, PL.PLName FROM PHeader PH LEFT JOIN PLogic PL ON PL.PLID = PH.PLID WHERE PHID=@PHID";
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "PHID",pheader.PHID}
            };
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            { param = null; }
            return dtResult;
        }
    }
}
