/*
 * Reads and updates employee, company and share-option rows through a DbConnect that the caller
 * passes in by reference. Most methods build SQL text with named parameters prefixed by
 * DbConn.ParamSyntax, run it through DbConn, and on failure copy DbConn.ErrMsg into this adapter's
 * error message. Query results land in named tables of DbConn.dbDataSet, such as "TempCompName"
 * and "TempAppd8A", and are read back from there. The sSQL and bResult values are instance state
 * that each call overwrites. ShareOptionItem is a plain property holder with no behaviour.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    /// <summary>
    /// Adapter methods report failure by returning false, or -1 for the max lookup, and leave the
    /// reason in ErrMsg.
    /// </summary>
    public class ShareOptionAdapter : AbstractAdapter
    {
        #region Class Variables

        /// <summary>
        /// Set only when a call fails and never cleared on success, so after a later successful
        /// call it can still hold an older message.
        /// </summary>
        private string sErrMsg;
        private bool _bResult;
        /// <summary>
        /// Backing store for sSQL, which holds the statement most recently built by
        /// GetCompanyNameAndROCNoByCode, GetAPPD8BByPage, GetAPPD8B or GetMaxGrpIdByEmp.
        /// </summary>
        private string _sSQL;

        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }
            set
            {
                sErrMsg = value;
            }
        }
        protected bool bResult
        {
            get
            {
                return _bResult;
            }
            set
            {
                _bResult = value;
            }
        }
        protected string sSQL
        {
            get
            {
                return _sSQL;
            }
            set
            {
                _sSQL = value;
            }
        }

        #endregion

        #region method

        /// <summary>
        /// EMP_NO is written into the SQL as a literal with each single quote doubled, so O'NEIL
        /// becomes 'O''NEIL', and null becomes ''. SearchBy and SortBy are appended verbatim with
        /// no separator, so the caller must supply their leading spaces and AND or ORDER BY
        /// keywords. Rows go into the dataset table named sTableName.
        /// </summary>
        public bool GetEmployeeByEmpCode(ref DbConnect DbConn, string sTableName, string EMP_NO, string SearchBy, string SortBy)
        {
            string sSql = "SELECT RTRIM(EMP_NO) EMP_NO, RTRIM(EMP_NAME) EMP_NAME " +
                           "FROM EMPLOYEE WHERE EMP_NO = '" + (EMP_NO ?? "").Replace("'", "''") + "' " + SearchBy + SortBy;

            // This OpenTable overload gets no transaction flag and no parameter dictionary,
            // because the value is already inlined.
            if (DbConn.OpenTable(sSql, sTableName) == false)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// COMPANIES is joined to COMPANIES_COUNTRIES on CompanyCode, so a company with no row for
        /// sCountry yields nothing. The method then still returns true, and sCompanyName and sRocNo
        /// keep whatever the caller passed in. When several rows match, only the first is used.
        /// </summary>
        public bool GetCompanyNameAndROCNoByCode(ref DbConnect DbConn, bool bWithTrans, string sCompanyCode, string sCountry, ref string sCompanyName,ref string sRocNo)
        {
            Dictionary<string, object> par = new Dictionary<string, object>();
            par.Add("COMPANYCODE", sCompanyCode ?? "");
            par.Add("COUNTRY", sCountry ?? "");

            sSQL = "SELECT C.REGISTRATIONNUMBER, C.COMPANYNAME FROM COMPANIES C,COMPANIES_COUNTRIES CC " +
                    " WHERE C.CompanyCode = " + DbConn.ParamSyntax + "COMPANYCODE AND C.CompanyCode=CC.CompanyCode AND CC.Country=" + DbConn.ParamSyntax + "COUNTRY";
                     
            bResult = DbConn.OpenTable(sSQL, bWithTrans, "TempCompName", par);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // The table can be absent or empty, so both are checked before reading Rows[0].
                if (DbConn.dbDataSet.Tables["TempCompName"] != null && DbConn.dbDataSet.Tables["TempCompName"].Rows.Count > 0)
                {
                    sCompanyName = DbConn.dbDataSet.Tables["TempCompName"].Rows[0]["COMPANYNAME"].ToString().Trim();
                    sRocNo = DbConn.dbDataSet.Tables["TempCompName"].Rows[0]["REGISTRATIONNUMBER"].ToString().Trim(); ;
                }
                return bResult;
            }
        }

        /// <summary>
        /// Always filters on EMP_NO, YEAR, GRPID and COMPANYCODE. For APPD8B only, it also adds the
        /// REC_ID match, the HaveRevisionQuery clause and a blank EXERCISE_TYPE column. REC_ID and
        /// REVISION are added to the dictionary whatever the table, even when the SQL names
        /// neither.
        /// </summary>
        public bool GetAPPD8BByPage(ref DbConnect DbConn, bool bWithTrans,
            CommonClass item,
            ref DataTable dtAppD8BByPage)
        {
            string sExerciseTypeCol = "";
            // Used only when sTableName is APPD8B; for other tables the ternary below contributes
            // an empty string.
            string sAppD8AAndD8BCheck = " AND REC_ID=" + DbConn.ParamSyntax + "REC_ID";
            Dictionary<string, object> par = new Dictionary<string, object>();
            par.Add("EMP_NO", item.sEmpNo);
            par.Add("YEAR", item.sYear);
            par.Add("GRPID", item.iGRPId);
            par.Add("REC_ID", item.sBatchIndicator);
            par.Add("REVISION", item.iRevision);
            par.Add("COMPANYCODE", item.sCompanyCode ?? "");

            if (item.sTableName == "APPD8B")
                sExerciseTypeCol = @",'' AS 'EXERCISE_TYPE'";

            // The table name comes straight from item.sTableName; vbCrLf only puts a line break
            // into the SQL text.
            sSQL = @"SELECT *" + sExerciseTypeCol + @" FROM " + item.sTableName + @" WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO " + Microsoft.VisualBasic.Constants.vbCrLf +
             " AND YEAR=" + DbConn.ParamSyntax + "YEAR AND GRPID=" + DbConn.ParamSyntax + "GRPID " +
                (item.sTableName == "APPD8B" ? (sAppD8AAndD8BCheck + HaveRevisionQuery(item.sBatchIndicator, item.iRevision)) : "");

            // The company filter is appended last so that it follows the optional APPD8B clause.
            sSQL += " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "TempAppd8A", par);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // The output is always replaced: with a fresh empty DataTable when nothing
                // matched, otherwise with the dataset's own "TempAppd8A" table instance itself,
                // not a copy.
                dtAppD8BByPage = new DataTable();
                if (DbConn.dbDataSet.Tables["TempAppd8A"] != null && DbConn.dbDataSet.Tables["TempAppd8A"].Rows.Count > 0)
                {
                    dtAppD8BByPage = DbConn.dbDataSet.Tables["TempAppd8A"];
                }
                return bResult;
            }
        }

        /// <summary>
        /// Same query shape as GetAPPD8BByPage, but the GRPID filter is optional. Example: with
        /// isFilteredByGrpId false on APPD8B, the WHERE clause is EMP_NO, YEAR, REC_ID plus the
        /// revision clause, then COMPANYCODE, so rows from every group come back.
        /// </summary>
        public bool GetAPPD8B(ref DbConnect DbConn, bool bWithTrans, 
            CommonClass item,
            ref DataTable dtAppD8B,bool isFilteredByGrpId = false)
        {
            string sExerciseTypeCol = "";
            string sAppD8AAndD8BCheck = " AND REC_ID=" + DbConn.ParamSyntax + "REC_ID";
            Dictionary<string, object> par = new Dictionary<string, object>();
            par.Add("EMP_NO", item.sEmpNo);
            par.Add("YEAR", item.sYear);
            par.Add("REC_ID", item.sBatchIndicator);
            par.Add("REVISION", item.iRevision);
            par.Add("COMPANYCODE", item.sCompanyCode ?? "");

            // GRPID is put in the dictionary only when the matching clause is appended further
            // down.
            if (isFilteredByGrpId)
                par.Add("GRPID", item.iGRPId);

            if (item.sTableName == "APPD8B")
                sExerciseTypeCol = @",'' AS 'EXERCISE_TYPE'";

            sSQL = @"SELECT *" + sExerciseTypeCol + @" FROM " + item.sTableName + @" WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO " + Microsoft.VisualBasic.Constants.vbCrLf +
             " AND YEAR=" + DbConn.ParamSyntax + "YEAR "+
                (item.sTableName == "APPD8B" ? (sAppD8AAndD8BCheck + HaveRevisionQuery(item.sBatchIndicator, item.iRevision)) : "");

            if (isFilteredByGrpId)
                sSQL+= " AND GRPID =" + DbConn.ParamSyntax + "GRPID";

            sSQL += " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "TempAppd8A", par);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // As in GetAPPD8BByPage, an empty result yields a new empty table rather than
                // leaving the caller's reference untouched.
                dtAppD8B = new DataTable();
                if (DbConn.dbDataSet.Tables["TempAppd8A"] != null && DbConn.dbDataSet.Tables["TempAppd8A"].Rows.Count > 0)
                {
                    dtAppD8B = DbConn.dbDataSet.Tables["TempAppd8A"];
                }
                return bResult;
            }
        }

        /// <summary>
        /// Returns -1 when the query fails, which keeps failure apart from a valid result of 0. The
        /// COMPANYCODE filter is applied only when item.IsMcoVersion is true; otherwise the maximum
        /// spans every company for that employee and year.
        /// </summary>
        public int GetMaxGrpIdByEmp(ref DbConnect DbConn, bool bWithTrans,
            CommonClass item)
        {
            Dictionary<string, object> par = new Dictionary<string, object>();
            par.Add("EMP_NO", item.sEmpNo);
            par.Add("YEAR", item.sYear);

            sSQL = @"SELECT MAX(GRPID) MAXGRPID FROM " + item.sTableName + @" WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO " + Microsoft.VisualBasic.Constants.vbCrLf +
             " AND YEAR=" + DbConn.ParamSyntax + "YEAR";

            if (item.IsMcoVersion)
            {
                par.Add("COMPANYCODE", item.sCompanyCode ?? "");
                sSQL += " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE";
            }

            // Starts at 0 and is passed by ref; whatever ExecuteScalar leaves in it is returned on
            // success.
            int iMaxGrpId = 0;
            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iMaxGrpId, par);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return -1;
            }
            else
                return iMaxGrpId;
        }

        /// <summary>
        /// Moves the rows matching EMP_NO, YEAR, COMPANYCODE and the current item.iGRPId to
        /// newGrpId. The key GRPID appears in both dictionaries: par carries the new value and
        /// criteriaPar the old one.
        /// </summary>
        public bool UpdateGrpIdByEmpAndGrpId(ref DbConnect DbConn, bool bWithTrans,
            CommonClass item,int newGrpId)
        {
            Dictionary<string, object> par = new Dictionary<string, object>();
            Dictionary<string, object> criteriaPar = new Dictionary<string, object>();
            CommonAdapter ca = new CommonAdapter();

            par.Add("GRPID", newGrpId);

            criteriaPar.Add("EMP_NO", item.sEmpNo);
            criteriaPar.Add("YEAR", item.sYear);
            criteriaPar.Add("GRPID", item.iGRPId);
            criteriaPar.Add("COMPANYCODE", item.sCompanyCode);

            // The update is delegated to a fresh CommonAdapter; the four trailing empty strings
            // are passed as they stand.
            bResult = ca.UpdateTable(ref DbConn, bWithTrans, item.sTableName, par, criteriaPar,"","","","");
            if (!bResult)
            {
                // The message is taken from DbConn rather than from the CommonAdapter instance.
                sErrMsg = DbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        #endregion
    }

    /// <summary>
    /// Holds one share-option record as plain fields with no validation. Until set, the DateTime
    /// fields stay at DateTime.MinValue, the numeric fields at 0 and the strings at null.
    /// </summary>
    public class ShareOptionItem
    {
        int _INCNO;
        string _RCBNO;
        string _COMPNAYNAME;
        DateTime _DATESOG;
        DateTime _DATEESO;
        decimal _PRICESO;
        decimal _MKTVALSOG;
        decimal _MKTVALESO;
        decimal _NUMSHAREACQ;
        decimal _GROSSNQTE;
        decimal _GROSSSOG;
        string _SHARETYPE;
        string _EIRAS;
        string _REMARK1;
        string _REMARK2;

   
        /// <summary>
        /// Every property below only reads or writes its matching backing field.
        /// </summary>
        public int iNCNO
        {
            get
            {
                return _INCNO;
            }
            set
            {
                _INCNO = value;
            }
        }
        public string rCBNO
        {
            get
            {
                return _RCBNO;
            }
            set
            {
                _RCBNO = value;
            }
        }
        public string cOMPNAYNAME
        {
            get
            {
                return _COMPNAYNAME;
            }
            set
            {
                _COMPNAYNAME = value;
            }
        }
        public DateTime dATESOG
        {
            get
            {
                return _DATESOG;
            }
            set
            {
                _DATESOG = value;
            }
        }
        public DateTime dATEESO
        {
            get
            {
                return _DATEESO;
            }
            set
            {
                _DATEESO = value;
            }
        }
        public decimal pRICESO
        {
            get
            {
                return _PRICESO;
            }
            set
            {
                _PRICESO = value;
            }
        }
        public decimal mKTVALSOG
        {
            get
            {
                return _MKTVALSOG;
            }
            set
            {
                _MKTVALSOG = value;
            }
        }
        public decimal mKTVALESO
        {
            get
            {
                return _MKTVALESO;
            }
            set
            {
                _MKTVALESO = value;
            }
        }
        public decimal nUMSHAREACQ
        {
            get
            {
                return _NUMSHAREACQ;
            }
            set
            {
                _NUMSHAREACQ = value;
            }
        }
        public decimal gROSSNQTE
        {
            get
            {
                return _GROSSNQTE;
            }
            set
            {
                _GROSSNQTE = value;
            }
        }
        public decimal gROSSSOG
        {
            get
            {
                return _GROSSSOG;
            }
            set
            {
                _GROSSSOG = value;
            }
        }
        public string sHARETYPE
        {
            get
            {
                return _SHARETYPE;
            }
            set
            {
                _SHARETYPE = value;
            }
        }
        public string eIRAS
        {
            get
            {
                return _EIRAS;
            }
            set
            {
                _EIRAS = value;
            }
        }
        public string rEMARK1
        {
            get
            {
                return _REMARK1;
            }
            set
            {
                _REMARK1 = value;
            }
        }
        public string rEMARK2
        {
            get
            {
                return _REMARK2;
            }
            set
            {
                _REMARK2 = value;
            }
        }
    }
}
