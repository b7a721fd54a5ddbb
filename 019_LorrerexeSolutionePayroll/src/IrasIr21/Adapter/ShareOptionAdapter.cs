/*
 * Reads and updates per-employee, per-year rows of a table chosen on each call by
 * CommonClass.sTableName, adding a company filter when IsMcoVersion is set. The query methods load
 * rows into DbConn.dbDataSet and return either that table or values from its first row.
 * GetMaxGrpIdByEmp and UpdateGrpIdByEmpAndGrpId let a caller find the highest GRPID and move a
 * group to a new id. A failure returns false, or -1 for the max lookup, with DbConn.ErrMsg copied
 * into ErrMsg.
 */
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.Adapter
{
    public class ShareOptionAdapter
    {
        private string sErrMsg = "";
        /// <summary>
        /// bResult and sSQL hold the latest call's outcome and statement; each call overwrites
        /// them.
        /// </summary>
        private bool _bResult = true;
        private string _sSQL = "";

        public string ErrMsg { set { sErrMsg = value; } get { return sErrMsg; } }

        protected bool bResult
        {
            set { _bResult = value; }
            get { return _bResult; }
        }

        protected string sSQL
        {
            set { _sSQL = value; }
            get { return _sSQL; }
        }

        /// <summary>
        /// SearchBy and SortBy are appended verbatim after the EMP_NO condition, so they must be
        /// complete SQL fragments, such as an " AND ..." clause and an " ORDER BY ..." clause, or
        /// empty. The local sSQL hides the sSQL property, which this method leaves unchanged.
        /// </summary>
        public bool GetEmployeeByEmpCode(ref DbConnect DbConn, string sTableName, string EMP_NO, string SearchBy, string SortBy)
        {
        var paramDict = new System.Collections.Generic.Dictionary<string, object>()
        {
            { "EMP_NO", EMP_NO }
        };

        string sSQL = "SELECT RTRIM(EMP_NO) EMP_NO, RTRIM(EMP_NAME) EMP_NAME FROM EMPLOYEE WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO " + SearchBy + SortBy;

        if (!DbConn.OpenTable(sSQL, false, sTableName, paramDict))
        {
        ErrMsg = DbConn.ErrMsg;
        return false;
        }
        return true;
        }
        /*Get company Name and Roc No by Company Code*/
        public bool GetCompanyNameAndROCNoByCode(ref DbConnect DbConn, bool bWithTrans, string sCompanyCode,string sCountry, ref string sCompanyName, ref string sRocNo)
        {
            // The name and registration number come from the first row of COMPANIES joined to
            // COMPANIES_COUNTRIES for the given country, trimmed. With no match, the ref values
            // keep what the caller passed in.
            var paramDict = new System.Collections.Generic.Dictionary<string, object>()
            {
                { "COMPANYCODE", sCompanyCode },
                { "COUNTRY", sCountry }
            };

            sSQL = "SELECT C.REGISTRATIONNUMBER, C.COMPANYNAME FROM COMPANIES C,COMPANIES_COUNTRIES CC " +
                    " WHERE C.CompanyCode = " + DbConn.ParamSyntax + "COMPANYCODE AND C.CompanyCode=CC.CompanyCode AND CC.Country=" + DbConn.ParamSyntax + "COUNTRY";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "TempCompName", paramDict);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            if (DbConn.dbDataSet.Tables["TempCompName"] != null
            && DbConn.dbDataSet.Tables["TempCompName"].Rows.Count > 0)
            {
                sCompanyName = DbConn.dbDataSet.Tables["TempCompName"].Rows[0]["COMPANYNAME"].ToString().Trim();
                sRocNo = DbConn.dbDataSet.Tables["TempCompName"].Rows[0]["REGISTRATIONNUMBER"].ToString().Trim();
            }

            return bResult;
        }

        public bool GetAPPD8BByPage(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dtAppD8BByPage)
        {
            string sExerciseType = "";
            var paramDict = new System.Collections.Generic.Dictionary<string, object>()
            {
                { "EMP_NO", item.sEmpNo },
                { "YEAR", item.sYear },
                { "GRPID", item.iGRPId }
            };

            // For the APPD8B table, an extra empty EXERCISE_TYPE column is added to every returned
            // row.
            if (item.sTableName == "APPD8B") sExerciseType = ",'' AS 'EXERCISE_TYPE'";

            sSQL = "SELECT *" + sExerciseType + " FROM " + item.sTableName + " WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO \r\n" +
                   " AND YEAR=" + DbConn.ParamSyntax + "YEAR AND GRPID=" + DbConn.ParamSyntax + "GRPID";

            if (item.IsMcoVersion)
            {
                sSQL = sSQL + " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE";
                paramDict.Add("COMPANYCODE", item.sCompanyCode);
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "TempAppd8A", paramDict);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

                // The output is first set to a new empty table, so the caller gets an empty table
                // rather than its old one when nothing matches. When rows match, it refers to the
                // dataset's table itself.
                dtAppD8BByPage = new DataTable();

                if (DbConn.dbDataSet.Tables["TempAppd8A"] != null
                    && DbConn.dbDataSet.Tables["TempAppd8A"].Rows.Count > 0)
                {
                    dtAppD8BByPage = DbConn.dbDataSet.Tables["TempAppd8A"];
                }

            return bResult;
        }

        /// <summary>
        /// Runs the same query as GetAPPD8BByPage with GRPID optional. isFilteredByGrpId adds both
        /// the GRPID condition and its parameter; otherwise all groups of the year come back into
        /// the same "TempAppd8A" table.
        /// </summary>
        public bool GetAPPD8B(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dtAppD8B, bool isFilteredByGrpId = false)
        {
            string sExerciseType = "";
            var paramDict = new System.Collections.Generic.Dictionary<string, object>()
            {
                { "EMP_NO", item.sEmpNo },
                { "YEAR", item.sYear },
            };
            if (isFilteredByGrpId) paramDict.Add("GRPID", item.iGRPId);

            if (item.sTableName == "APPD8B") sExerciseType = ",'' AS 'EXERCISE_TYPE'";

            sSQL = "SELECT *" + sExerciseType + " FROM " + item.sTableName + " WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO \r\n" +
                   " AND YEAR=" + DbConn.ParamSyntax + "YEAR";

            if(isFilteredByGrpId) sSQL += " AND GRPID =" + DbConn.ParamSyntax + "GRPID";

            if (item.IsMcoVersion)
            {
                sSQL = sSQL + " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE";
                paramDict.Add("COMPANYCODE", item.sCompanyCode);
            }

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "TempAppd8A", paramDict);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

                dtAppD8B = new DataTable();

                if (DbConn.dbDataSet.Tables["TempAppd8A"] != null
                    && DbConn.dbDataSet.Tables["TempAppd8A"].Rows.Count > 0)
                {
                    dtAppD8B = DbConn.dbDataSet.Tables["TempAppd8A"];
                }

            return bResult;
        }

        /// <summary>
        /// Returns the largest GRPID for the employee and year; for example, groups 1, 2 and 4 give
        /// 4. It returns -1 when the query fails, so callers must check for -1 before using the
        /// result as an id.
        /// </summary>
        public int GetMaxGrpIdByEmp(ref DbConnect DbConn, bool bWithTrans, CommonClass item)
        {
            var paramDict = new System.Collections.Generic.Dictionary<string, object>()
            {
                { "EMP_NO", item.sEmpNo },
                { "YEAR", item.sYear }
            };

            sSQL = "SELECT MAX(GRPID) MAXGRPID FROM " + item.sTableName + " WHERE EMP_NO=" + DbConn.ParamSyntax + "EMP_NO \r\n" +
                   " AND YEAR=" + DbConn.ParamSyntax + "YEAR";
            if (item.IsMcoVersion)
            {
                sSQL = sSQL + " AND COMPANYCODE=" + DbConn.ParamSyntax + "COMPANYCODE";
                paramDict.Add("COMPANYCODE", item.sCompanyCode);
            }
      
            int MaxGRPId=0;
            bResult = DbConn.ExecuteScalar(sSQL,bWithTrans, ref MaxGRPId,paramDict);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return -1;
            }

            return MaxGRPId;
        }

        /// <summary>
        /// Moves one group to newGrpId. GRPID appears as the new value in paramDict and as the old
        /// value, item.iGRPId, in the condition. COMPANYCODE is always part of the condition,
        /// whatever IsMcoVersion says.
        /// </summary>
        public bool UpdateGrpIdByEmpAndGrpId(ref DbConnect DbConn, bool bWithTrans, CommonClass item, int newGrpId) {

            var paramDict = new System.Collections.Generic.Dictionary<string, object>() { { "GRPID", newGrpId } };

            var conditionDict = new System.Collections.Generic.Dictionary<string, object>()
            {
                { "EMP_NO", item.sEmpNo },
                { "YEAR", item.sYear },
                { "GRPID", item.iGRPId },
                { "COMPANYCODE",item.sCompanyCode }
            };

            var commonAdapter = new CommonAdapter();
            bResult = commonAdapter.UpdateTable(ref DbConn, bWithTrans, item.sTableName, paramDict, conditionDict); 

            if (!bResult) {
                sErrMsg = DbConn.ErrMsg;
                return false;
            }

            return true;
        }
    }
}
