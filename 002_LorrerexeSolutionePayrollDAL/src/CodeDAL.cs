using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for CODE, the code tables of every category (OCU occupation, DEP department,
    /// CST cost centre, CAT category, TEN tenure, UPF user profile, ...): each CODE with its
    /// description, active flag and the mapping and group columns the category uses.
    /// </summary>
    public partial class CodeDAL
    {
        public const string tablename = "CODE";
        public CodeDAL() { }

        private DataTable Fill(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        private void Execute(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        private object Scalar(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            object result = null;
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return result;
        }

        private IDataReader Reader(string strSQL, Dictionary<string, object> param, DbConnect dbconn)
        {
            return Fill(strSQL, param, dbconn).CreateDataReader();
        }

        private Dictionary<string, object> P(DbConnect dbconn, params object[] keyValues)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            for (int i = 0; i < keyValues.Length; i += 2)
                param.Add(dbconn.ParamSyntax + keyValues[i].ToString(), keyValues[i + 1] ?? DBNull.Value);
            return param;
        }

        #region Loads by category

        public DataTable LoadCodeandDescriptionbyCategory(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Category.Code), dbconn);
        }

        public DataTable LoadCodeandDescriptionbyCategoryandIsActive(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = @CATEGORY AND ISACTIVE = @ISACTIVE ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "ISACTIVE", obj.IsActive), dbconn);
        }

        public DataTable LoadCodeandDescriptionbyCategoryByCompanyCode(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = @CATEGORY AND COMPANY_CODE = @COMPANY_CODE ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "COMPANY_CODE", obj.COMPANY_CODE), dbconn);
        }

        public DataTable LoadCodeandDescriptionbyCategoryandIsActiveByCompanyCode(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = @CATEGORY AND ISACTIVE = @ISACTIVE AND COMPANY_CODE = @COMPANY_CODE ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "ISACTIVE", obj.IsActive, "COMPANY_CODE", obj.COMPANY_CODE), dbconn);
        }

        public DataTable LoadCodeandDescriptionbyCategoryandIsActiveAndMapCode(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = @CATEGORY AND ISACTIVE = @ISACTIVE AND MAPCODE = @MAPCODE ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "ISACTIVE", obj.IsActive, "MAPCODE", obj.MAPCODE), dbconn);
        }

        public DataTable LoadMapCodeCategoryandIsActive(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], RTRIM(MAPCODE) MAPCODE FROM CODE WHERE CATEGORY = @CATEGORY AND ISACTIVE = @ISACTIVE ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "ISACTIVE", obj.IsActive), dbconn);
        }

        public DataTable LoadMapCodebyCategory(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], RTRIM(MAPCODE) MAPCODE FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Category.Code), dbconn);
        }

        public DataTable LoadCodeandDescriptionbyCategoryCode(Category obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Code), dbconn);
        }

        public DataTable LoadCodebyCategoryCode(Category obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE", P(dbconn, "CATEGORY", obj.Code), dbconn);
        }

        public DataTable LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(Category obj, DbConnect dbconn)
        {
            return Fill("SELECT ID, RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], APY_MSG, APYMSG, TXT_APYMSG FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Code), dbconn);
        }

        public DataTable LoadAllCodeByCategory(string Category, DbConnect dbconn)
        {
            return Fill("SELECT * FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE", P(dbconn, "CATEGORY", Category), dbconn);
        }

        public DataTable LoadCodeByCategory(string Category, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE", P(dbconn, "CATEGORY", Category), dbconn);
        }

        /// <summary>
        /// The codes of the categories listed in Category (quoted and joined as an IN list: "BAT','DEP', 'SEC");
        /// with an empty category every code.
        /// </summary>
        public DataTable LoadAllCode(string Category, DbConnect dbconn)
        {
            if (string.IsNullOrEmpty(Category))
                return Fill("SELECT * FROM CODE ORDER BY CATEGORY, CODE", new Dictionary<string, object>(), dbconn);
            Dictionary<string, object> param = new Dictionary<string, object>();
            List<string> names = new List<string>();
            string[] categories = Category.Split(',');
            for (int i = 0; i < categories.Length; i++)
            {
                names.Add("@CATEGORY" + i.ToString());
                param.Add(dbconn.ParamSyntax + "CATEGORY" + i.ToString(), categories[i].Trim(' ', '\''));
            }
            return Fill("SELECT * FROM CODE WHERE CATEGORY IN (" + string.Join(",", names) + ") ORDER BY CATEGORY, CODE", param, dbconn);
        }

        public DataTable LoadAllCode(DbConnect dbconn)
        {
            return LoadAllCode(string.Empty, dbconn);
        }

        /// <summary>
        /// The codes of the categories listed in Category (joined by "','") with their MAPFIELD.
        /// </summary>
        public DataTable LoadMapFieldInCategory(string Category, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            List<string> names = new List<string>();
            string[] categories = (Category ?? string.Empty).Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < categories.Length; i++)
            {
                names.Add("@CATEGORY" + i.ToString());
                param.Add(dbconn.ParamSyntax + "CATEGORY" + i.ToString(), categories[i]);
            }
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], RTRIM(MAPFIELD) MAPFIELD FROM CODE WHERE CATEGORY IN (" + string.Join(",", names) + ") ORDER BY CODE",
                param, dbconn);
        }

        /// <summary>
        /// The codes of the category parameter ("CATEGORY" key, with or without the parameter
        /// prefix) and, when given, its ISACTIVE value.
        /// </summary>
        public DataTable GetByCategory(DbConnect dbconn, Dictionary<string, object> param)
        {
            object category = param.ContainsKey("CATEGORY") ? param["CATEGORY"] : (param.ContainsKey(dbconn.ParamSyntax + "CATEGORY") ? param[dbconn.ParamSyntax + "CATEGORY"] : string.Empty);
            return Fill("SELECT * FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE", P(dbconn, "CATEGORY", category), dbconn);
        }

        public DataTable LoadDistinctCodeAndDescription(Code obj, DbConnect dbconn)
        {
            // RCOUNT: how many rows of the category hold the code, which the leave costing page reads to flag a code
            // that stands twice.
            return Fill("SELECT DISTINCT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], (SELECT COUNT(*) FROM CODE C WHERE C.CATEGORY = CODE.CATEGORY AND C.CODE = CODE.CODE) RCOUNT FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Category.Code), dbconn);
        }

        public IDataReader LoadALLByCategory(Code obj, DbConnect dbconn)
        {
            return Reader("SELECT * FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE", P(dbconn, "CATEGORY", obj.Category.Code), dbconn);
        }

        /// <summary>
        /// The leave codes (category LEV) with every column.
        /// </summary>
        public IDataReader LoadALLLeave(Code obj, DbConnect dbconn)
        {
            return Reader("SELECT * FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE", P(dbconn, "CATEGORY", string.IsNullOrEmpty(obj.Category.Code) ? "LEV" : obj.Category.Code), dbconn);
        }

        /// <summary>
        /// The codes of the category whose code starts with obj.CODE.
        /// </summary>
        public IDataReader SearchByCode(Code obj, DbConnect dbconn)
        {
            return Reader("SELECT * FROM CODE WHERE CATEGORY = @CATEGORY AND CODE LIKE @CODE ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE + "%"), dbconn);
        }

        /// <summary>
        /// The codes of the category whose description contains obj.DESC.
        /// </summary>
        public IDataReader SearchByDesc(Code obj, DbConnect dbconn)
        {
            return Reader("SELECT * FROM CODE WHERE CATEGORY = @CATEGORY AND [DESC] LIKE @DESC ORDER BY CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "DESC", "%" + obj.DESC + "%"), dbconn);
        }

        /// <summary>
        /// The country code rows (category COUNTRY) for obj.CODE, with their alpha codes.
        /// </summary>
        public IDataReader GetCountryAlphaCode(Code obj, DbConnect dbconn)
        {
            return Reader("SELECT * FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "CATEGORY", string.IsNullOrEmpty(obj.Category.Code) ? "COUNTRY" : obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        #endregion

        #region Loads by code

        public DataTable LoadDataByID(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT * FROM CODE WHERE ID = @ID", P(dbconn, "ID", obj.ID), dbconn);
        }

        public DataTable LoadCodeandDescriptionbyCategoryandCode(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public DataTable LoadCodeandDescriptionandMAPCODEbyCategoryandCode(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], RTRIM(MAPCODE) MAPCODE FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public DataTable LoadCodeandDescriptionandMAPFIELDbyCategoryandCode(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], RTRIM(MAPFIELD) MAPFIELD FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public DataTable GetCodeCompleteByCodeAndCategory(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], RTRIM(GROUPCODE) GROUPCODE, CODE_COMPLETE1, CODE_COMPLETE2 FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        /// <summary>
        /// The description of the code in its category, or "" when there is none.
        /// </summary>
        public string LoadDescriptionbyCodeandCategory(Code obj, DbConnect dbconn)
        {
            object result = Scalar("SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString().Trim();
        }

        /// <summary>
        /// The description of the code of the category whose CODE_COMPLETE1 or CODE_COMPLETE2
        /// matches, or "" when there is none.
        /// </summary>
        public string LoadDescriptionbyCodeandCodeComplete1orCodeComplete2(Code obj, DbConnect dbconn)
        {
            object result = Scalar("SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE " +
                " AND (CODE_COMPLETE1 = @CODE_COMPLETE1 OR CODE_COMPLETE2 = @CODE_COMPLETE2)",
                P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE, "CODE_COMPLETE1", obj.CodeComplete1, "CODE_COMPLETE2", obj.CodeComplete2), dbconn);
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString().Trim();
        }

        /// <summary>
        /// How many codes of the category carry obj.CODE.
        /// </summary>
        public int LoadByCodeAndCategory(Code obj, DbConnect dbconn)
        {
            object result = Scalar("SELECT COUNT(*) FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
            return result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);
        }

        /// <summary>
        /// How many other codes of the category carry the description obj.DESC.
        /// </summary>
        public int LoadByDescAndCategory(Code obj, DbConnect dbconn)
        {
            object result = Scalar("SELECT COUNT(*) FROM CODE WHERE CATEGORY = @CATEGORY AND [DESC] = @DESC AND CODE <> @CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "DESC", obj.DESC, "CODE", obj.CODE), dbconn);
            return result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);
        }

        /// <summary>
        /// The salary range (MINSAL, MAXSAL) of the salary-range code obj.Value.
        /// </summary>
        public DataTable CheckSalaryRange(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, MINSAL, MAXSAL FROM CODE WHERE CATEGORY = 'SAL' AND CODE = @CODE", P(dbconn, "CODE", obj.Value), dbconn);
        }

        /// <summary>
        /// Every salary-range code with its range.
        /// </summary>
        public DataTable CheckSalaryRange(DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], MINSAL, MAXSAL FROM CODE WHERE CATEGORY = 'SAL' ORDER BY CODE", P(dbconn), dbconn);
        }

        /// <summary>
        /// The maximum salary of the code in its category (0 when unset).
        /// </summary>
        public double GetMaxSalByCode(Code obj, DbConnect dbconn)
        {
            object result = Scalar("SELECT TOP 1 MAXSAL FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
            return (result == null || result == DBNull.Value) ? 0 : Convert.ToDouble(result);
        }

        /// <summary>
        /// The pay group of the code in its category, or "" when there is none.
        /// </summary>
        public string GetPayGroupByCategory(Code obj, DbConnect dbconn)
        {
            object result = Scalar("SELECT TOP 1 PAYGROUP FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString().Trim();
        }

        /// <summary>
        /// The pay group of the employment type code.
        /// </summary>
        public DataTable GetPayGroupByEmploymentType(string EmploymentType, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM(PAYGROUP) PAYGROUP FROM CODE WHERE CATEGORY = 'ETT' AND CODE = @CODE", P(dbconn, "CODE", EmploymentType), dbconn);
        }

        /// <summary>
        /// The leave scheme of the employment type and work group, from their mapping. The scheme stands first: its
        /// callers (the LORREVEX movement pages, EmployeeBAL's new-employee leave scheme) read the first column.
        /// </summary>
        public DataTable GetLeaveSchemeByEmploymentType(string EmploymentType, string WorkGroup, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(LEAVE_SCHEME) LEAVE_SCHEME, RTRIM(CODE) CODE FROM CODE WHERE CATEGORY = 'ETT' AND CODE = @CODE " +
                " AND (@WORKGROUP = '' OR MAPCODE = @WORKGROUP)", P(dbconn, "CODE", EmploymentType, "WORKGROUP", WorkGroup ?? string.Empty), dbconn);
        }

        /// <summary>
        /// How many claim codes (category CLM) are mapped to the allowance code.
        /// </summary>
        public int GetClaimMappedCode(string AllowCode, DbConnect dbconn)
        {
            object result = Scalar("SELECT COUNT(*) FROM CODE WHERE CATEGORY = 'CLM' AND (ALLOW_CODE = @ALLOW_CODE OR MAPCLAIM = @ALLOW_CODE)",
                P(dbconn, "ALLOW_CODE", AllowCode), dbconn);
            return result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);
        }

        /// <summary>
        /// The cost centre, division and section a department code maps to.
        /// </summary>
        public DataTable GetCostDivSecByDepCode(string Department, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], RTRIM(MAPCODE) COST_CENTRE, RTRIM(CODE_COMPLETE1) DIVISION, RTRIM(CODE_COMPLETE2) SECTION " +
                " FROM CODE WHERE CATEGORY = 'DEP' AND CODE = @CODE", P(dbconn, "CODE", Department), dbconn);
        }

        public DataTable GetGovernmentLeaveCodeByCategory(string Category, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], RTRIM(MAPCODE) MAPCODE FROM CODE WHERE CATEGORY = @CATEGORY AND ISNULL(LEAVE_IND, '') <> '' ORDER BY CODE",
                P(dbconn, "CATEGORY", Category), dbconn);
        }

        public DataTable GetAllCostCentreAndDesc(DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = 'CST' ORDER BY CODE", P(dbconn), dbconn);
        }

        public DataTable LoadAllCostCtr(DbConnect dbconn)
        {
            return Fill("SELECT * FROM CODE WHERE CATEGORY = 'CST' ORDER BY CODE", P(dbconn), dbconn);
        }

        #endregion

        #region Writes

        public void Insert(Code obj, DbConnect dbconn)
        {
            Execute("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, MAPCODE, MAPFIELD, GROUPCODE, COMPANY_CODE, CODE_COMPLETE1, CODE_COMPLETE2, BMDESC) " +
                " VALUES (@CODE, @DESC, @CATEGORY, @ISACTIVE, @MAPCODE, @MAPFIELD, @GROUPCODE, @COMPANY_CODE, @CODE_COMPLETE1, @CODE_COMPLETE2, @BMDESC)",
                P(dbconn, "CODE", obj.CODE, "DESC", obj.DESC, "CATEGORY", obj.Category.Code, "ISACTIVE", obj.IsActive, "MAPCODE", obj.MAPCODE,
                    "MAPFIELD", obj.MAPFIELD, "GROUPCODE", obj.GroupCode, "COMPANY_CODE", obj.COMPANY_CODE, "CODE_COMPLETE1", obj.CodeComplete1,
                    "CODE_COMPLETE2", obj.CodeComplete2, "BMDESC", obj.BMDESC), dbconn);
        }

        public void InsertCodeandCategoryandIsActiveandGroupCode(Code obj, DbConnect dbconn)
        {
            Execute("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, GROUPCODE) VALUES (@CODE, @DESC, @CATEGORY, @ISACTIVE, @GROUPCODE)",
                P(dbconn, "CODE", obj.Value, "DESC", obj.DESC, "CATEGORY", obj.Category.Code, "ISACTIVE", obj.IsActive, "GROUPCODE", obj.GroupCode), dbconn);
        }

        public void InsertWithDepartment(Code obj, DbConnect dbconn)
        {
            Execute("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, MAPCODE, N1CLAIM) VALUES (@CODE, @DESC, @CATEGORY, @ISACTIVE, @MAPCODE, @N1CLAIM)",
                P(dbconn, "CODE", obj.CODE, "DESC", obj.DESC, "CATEGORY", obj.Category.Code, "ISACTIVE", obj.IsActive, "MAPCODE", obj.MAPCODE, "N1CLAIM", obj.PeriodFor), dbconn);
        }

        /// <summary>
        /// Adds the code with its map code and salary range, as the customised company keeps them.
        /// </summary>
        public void InsertTORMENEX(Code obj, DbConnect dbconn)
        {
            Execute("INSERT INTO CODE (CODE, [DESC], CATEGORY, ISACTIVE, MAPCODE, MINSAL, MAXSAL, PAYGROUP) VALUES (@CODE, @DESC, @CATEGORY, @ISACTIVE, @MAPCODE, @MINSAL, @MAXSAL, @PAYGROUP)",
                P(dbconn, "CODE", obj.CODE, "DESC", obj.DESC, "CATEGORY", obj.Category.Code, "ISACTIVE", obj.IsActive, "MAPCODE", obj.MAPCODE,
                    "MINSAL", obj.MINSAL, "MAXSAL", obj.MAXSAL, "PAYGROUP", obj.PAYGROUP), dbconn);
        }

        public void Update(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET [DESC] = @DESC, ISACTIVE = @ISACTIVE, BMDESC = @BMDESC WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "DESC", obj.DESC, "ISACTIVE", obj.IsActive, "BMDESC", obj.BMDESC, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateDescByCodeAndCategory(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET [DESC] = @DESC WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "DESC", obj.DESC, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateIsActive(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET ISACTIVE = @ISACTIVE WHERE ID = @ID", P(dbconn, "ISACTIVE", obj.IsActive, "ID", obj.ID), dbconn);
        }

        public void UpdateMapCode(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET MAPCODE = @MAPCODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "MAPCODE", obj.MAPCODE, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateMapCodeWithID(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET MAPCODE = @MAPCODE WHERE ID = @ID", P(dbconn, "MAPCODE", obj.MAPCODE, "ID", obj.ID), dbconn);
        }

        public void UpdateMapCodeMapCode2WithID(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET MAPCODE = @MAPCODE, MAPCODE2 = @MAPCODE2 WHERE ID = @ID",
                P(dbconn, "MAPCODE", obj.MAPCODE, "MAPCODE2", obj.MAPCODE2, "ID", obj.ID), dbconn);
        }

        public void UpdatSelectedByID(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET SELECTED = @SELECTED WHERE ID = @ID", P(dbconn, "SELECTED", obj.Selected, "ID", obj.ID), dbconn);
        }

        public void UpdateGroupCode(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET GROUPCODE = @GROUPCODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "GROUPCODE", obj.GroupCode, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateGroupCodeIsActive(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET GROUPCODE = @GROUPCODE, ISACTIVE = @ISACTIVE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "GROUPCODE", obj.GroupCode, "ISACTIVE", obj.IsActive, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateApyMsgbyID(Code obj, DbConnect dbconn)
        {
            // The labour survey keeps the employee type (TYPE, on the TEN codes) in APYMSG and the annex's education
            // text (EDU_A) in TXT_APYMSG, as its report reads them; the other categories in APY_MSG.
            string column = obj.CAT == "TYPE" ? "APYMSG" : obj.CAT == "EDU_A" ? "TXT_APYMSG" : "APY_MSG";
            Execute("UPDATE CODE SET " + column + " = @APY_MSG WHERE ID = @ID", P(dbconn, "APY_MSG", obj.ApyMsg, "ID", obj.ID), dbconn);
        }

        public void UpdateApyMsgbyIDForDataItem(Code obj, DbConnect dbconn)
        {
            string column = DataItemColumn(obj.CAT);
            Execute("UPDATE CODE SET " + column + " = @APY_MSG WHERE ID = @ID", P(dbconn, "APY_MSG", obj.ApyMsg, "ID", obj.ID), dbconn);
        }

        public void UpdateWithSalary(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET [DESC] = @DESC, ISACTIVE = @ISACTIVE, MINSAL = @MINSAL, MAXSAL = @MAXSAL WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "DESC", obj.DESC, "ISACTIVE", obj.IsActive, "MINSAL", obj.MINSAL, "MAXSAL", obj.MAXSAL, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateWithXmonthAndPayGroup(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET [DESC] = @DESC, ISACTIVE = @ISACTIVE, IS_XMONTH = @IS_XMONTH, PAYGROUP = @PAYGROUP WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "DESC", obj.DESC, "ISACTIVE", obj.IsActive, "IS_XMONTH", obj.IS_XMONTH, "PAYGROUP", obj.PAYGROUP, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateWithCompanyCode(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET [DESC] = @DESC, ISACTIVE = @ISACTIVE, COMPANY_CODE = @COMPANY_CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "DESC", obj.DESC, "ISACTIVE", obj.IsActive, "COMPANY_CODE", obj.COMPANY_CODE, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateWithMapCode(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET [DESC] = @DESC, ISACTIVE = @ISACTIVE, MAPCODE = @MAPCODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "DESC", obj.DESC, "ISACTIVE", obj.IsActive, "MAPCODE", obj.MAPCODE, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateWithMapCodeESS(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET [DESC] = @DESC, ISACTIVE = @ISACTIVE, MAPCODE = @MAPCODE, MAPFIELD = @MAPFIELD WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "DESC", obj.DESC, "ISACTIVE", obj.IsActive, "MAPCODE", obj.MAPCODE, "MAPFIELD", obj.MAPFIELD, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateWithDepartment(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET [DESC] = @DESC, ISACTIVE = @ISACTIVE, MAPCODE = @MAPCODE, N1CLAIM = @N1CLAIM WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "DESC", obj.DESC, "ISACTIVE", obj.IsActive, "MAPCODE", obj.MAPCODE, "N1CLAIM", obj.PeriodFor, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateWithLORREVEXTier(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET [DESC] = @DESC, ISACTIVE = @ISACTIVE, TIER1 = @TIER1, TIER2 = @TIER2 WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "DESC", obj.DESC, "ISACTIVE", obj.IsActive, "TIER1", obj.TIER1, "TIER2", obj.TIER2, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateTimeKeeper(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET TIMEKEEPER = @TIMEKEEPER WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "TIMEKEEPER", obj.TimeKeeper, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdateMVC(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET MVC = @MVC WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "MVC", obj.MVC, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void UpdatePercents(Code obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET PERCENTS = @PERCENTS WHERE CATEGORY = @CATEGORY AND CODE = @CODE",
                P(dbconn, "PERCENTS", obj.Value, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        /// <summary>
        /// Points every code that maps to the allowance code Code at AllowCode.
        /// </summary>
        public void UpdateAllowance(string Code, string AllowCode, DbConnect dbconn)
        {
            Execute("UPDATE CODE SET ALLOW_CODE = @ALLOW_CODE WHERE CODE = @CODE", P(dbconn, "ALLOW_CODE", AllowCode, "CODE", Code), dbconn);
        }

        public void Delete(Code obj, DbConnect dbconn)
        {
            Execute("DELETE FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE", P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        public void DeleteByCodeAndCategory(Code obj, DbConnect dbconn)
        {
            Delete(obj, dbconn);
        }

        #endregion

        #region Mappings (OCCU_MAP)

        /// <summary>
        /// The codes of obj.Category.Code mapped under obj.MapType to obj.CODE (MAP_CODE1), with
        /// their descriptions and job grade (MAP_CODE3).
        /// </summary>
        public DataTable LoadJobGradeMapCode(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(M.MAP_CODE2) CODE, RTRIM(C.[DESC]) [DESC], RTRIM(M.MAP_CODE3) MAP_CODE3 FROM OCCU_MAP M " +
                " LEFT JOIN CODE C ON C.CODE = M.MAP_CODE2 AND C.CATEGORY = @CATEGORY WHERE M.MAP_TYPE = @MAP_TYPE AND M.MAP_CODE1 = @MAP_CODE1 ORDER BY M.MAP_CODE2",
                P(dbconn, "CATEGORY", obj.Category.Code, "MAP_TYPE", obj.MapType, "MAP_CODE1", obj.CODE), dbconn);
        }

        /// <summary>
        /// Adds one mapping row (MAP_CODE1 to MAP_CODE2, with MAP_CODE3) of the map type.
        /// </summary>
        public void SaveMapping(OccuMap obj, DbConnect dbconn)
        {
            Execute("INSERT INTO OCCU_MAP (MAP_TYPE, MAP_CODE1, MAP_CODE2, MAP_CODE3, MAP_CODE4) VALUES (@MAP_TYPE, @MAP_CODE1, @MAP_CODE2, @MAP_CODE3, @MAP_CODE4)",
                P(dbconn, "MAP_TYPE", obj.mapType, "MAP_CODE1", obj.Code, "MAP_CODE2", obj.Code2, "MAP_CODE3", obj.Code3, "MAP_CODE4", obj.Code4), dbconn);
        }

        /// <summary>
        /// Saves the mapped codes of the mapping row obj.Id.
        /// </summary>
        public void UpdateMapping(OccuMap obj, DbConnect dbconn)
        {
            Execute("UPDATE OCCU_MAP SET MAP_CODE1 = @MAP_CODE1, MAP_CODE2 = @MAP_CODE2, MAP_CODE3 = @MAP_CODE3, MAP_CODE4 = @MAP_CODE4 WHERE ID = @ID",
                P(dbconn, "MAP_CODE1", obj.Code, "MAP_CODE2", obj.Code2, "MAP_CODE3", obj.Code3, "MAP_CODE4", obj.Code4, "ID", obj.Id), dbconn);
        }

        /// <summary>
        /// Removes every mapping of newObj's map type from newObj.Code (MAP_CODE1), before the
        /// listed rows are saved again.
        /// </summary>
        public void Delete(List<OccuMap> listObj, DbConnect dbconn, OccuMap newObj)
        {
            Execute("DELETE FROM OCCU_MAP WHERE MAP_TYPE = @MAP_TYPE AND MAP_CODE1 = @MAP_CODE1",
                P(dbconn, "MAP_TYPE", newObj.mapType, "MAP_CODE1", newObj.Code), dbconn);
        }

        #endregion

        #region Salary scale (SCALETBL)

        public DataTable GetSalaryScale(string Year, DbConnect dbconn)
        {
            return Fill("SELECT ID, NYEAR, CODE, STEP, AMOUNT FROM SCALETBL WHERE NYEAR = @NYEAR ORDER BY CODE, STEP", P(dbconn, "NYEAR", Year), dbconn);
        }

        public DataTable GetSalaryScaleByCode(string Year, string SalaryCode, DbConnect dbconn)
        {
            return Fill("SELECT ID, NYEAR, CODE, STEP, AMOUNT FROM SCALETBL WHERE NYEAR = @NYEAR AND CODE = @CODE ORDER BY STEP",
                P(dbconn, "NYEAR", Year, "CODE", SalaryCode), dbconn);
        }

        public DataTable GetSalaryScaleByCodeAndStep(string Year, string SalaryCode, string Step, DbConnect dbconn)
        {
            return Fill("SELECT ID, NYEAR, CODE, STEP, AMOUNT FROM SCALETBL WHERE NYEAR = @NYEAR AND CODE = @CODE AND STEP = @STEP",
                P(dbconn, "NYEAR", Year, "CODE", SalaryCode, "STEP", Step), dbconn);
        }

        public DataTable GetSalaryScaleByID(int ID, DbConnect dbconn)
        {
            return Fill("SELECT ID, NYEAR, CODE, STEP, AMOUNT FROM SCALETBL WHERE ID = @ID", P(dbconn, "ID", ID), dbconn);
        }

        /// <summary>
        /// The latest year of the salary scale, or "" when it is empty.
        /// </summary>
        public String GetLatestYearFromSalaryScale(DbConnect dbconn)
        {
            object result = Scalar("SELECT MAX(NYEAR) FROM SCALETBL", P(dbconn), dbconn);
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString().Trim();
        }

        public void InsertSalaryScale(SalaryScale obj, DbConnect dbconn)
        {
            Execute("INSERT INTO SCALETBL (NYEAR, CODE, STEP, AMOUNT) VALUES (@NYEAR, @CODE, @STEP, @AMOUNT)",
                P(dbconn, "NYEAR", obj.NYear, "CODE", obj.Code, "STEP", obj.Step, "AMOUNT", obj.Amount), dbconn);
        }

        public void UpdateSalaryScale(SalaryScale obj, DbConnect dbconn)
        {
            Execute("UPDATE SCALETBL SET AMOUNT = @AMOUNT WHERE ID = @ID", P(dbconn, "AMOUNT", obj.Amount, "ID", obj.ID), dbconn);
        }

        #endregion

        #region Casual batches (category BAT)

        /// <summary>
        /// How many casual batch codes LoadCasualBatch lists (obj.CODE when given, the page's search obj.SearchBy).
        /// </summary>
        public int LoadCountBatch(Code obj, DbConnect dbconn)
        {
            object result = Scalar("SELECT COUNT(*) FROM CODE WHERE CATEGORY = 'BAT' AND (@CODE = '' OR CODE = @CODE)" + (string.IsNullOrEmpty(obj.SearchBy) ? "" : " AND " + obj.SearchBy),
                P(dbconn, "CODE", obj.CODE ?? string.Empty), dbconn);
            return result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);
        }

        /// <summary>
        /// The casual batch codes with their department (MAPCODE, also as DEPARTMENT), period (N1CLAIM) and active flag,
        /// the keys and status the batch setup pages' grids read, narrowed by their search (obj.SearchBy), rows obj.Start to obj.End.
        /// </summary>
        public DataTable LoadCasualBatch(Code obj, DbConnect dbconn)
        {
            return Fill("SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY CODE) AS [RANK], ID, RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], RTRIM(MAPCODE) DEPARTMENT_CODE, RTRIM(MAPCODE) DEPARTMENT, RTRIM(N1CLAIM) N1CLAIM, ISACTIVE FROM CODE WHERE CATEGORY = 'BAT' " +
                " AND (@CODE = '' OR CODE = @CODE)" + (string.IsNullOrEmpty(obj.SearchBy) ? "" : " AND " + obj.SearchBy) + ") B WHERE [RANK] BETWEEN @START AND @END ORDER BY [RANK]",
                P(dbconn, "CODE", obj.CODE ?? string.Empty, "START", obj.Start, "END", obj.End), dbconn);
        }

        /// <summary>
        /// One row with the department of the casual batch.
        /// </summary>
        public DataTable GetDepartmentByBatchID(string BatchNo, DbConnect dbconn)
        {
            return Fill("SELECT RTRIM(MAPCODE) DEPARTMENT_CODE FROM CODE WHERE CATEGORY = 'BAT' AND CODE = @CODE", P(dbconn, "CODE", BatchNo), dbconn);
        }

        #endregion

        #region Code mapping (CODE_MAPPING) and generic loads

        /// <summary>
        /// The codes matching every condition (column name to value), with every column.
        /// </summary>
        public DataTable Load(CodeMapping obj, Dictionary<string, object> condition, DbConnect dbconn)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            List<string> conds = new List<string>();
            int i = 0;
            foreach (KeyValuePair<string, object> c in condition ?? new Dictionary<string, object>())
            {
                conds.Add("[" + c.Key.Trim().Trim('[', ']') + "] = @C" + i.ToString());
                param.Add(dbconn.ParamSyntax + "C" + i.ToString(), c.Value ?? DBNull.Value);
                i++;
            }
            return Fill("SELECT * FROM CODE" + (conds.Count > 0 ? " WHERE " + string.Join(" AND ", conds) : "") + " ORDER BY CODE", param, dbconn);
        }

        /// <summary>
        /// The code of its category with every column.
        /// </summary>
        public IDataReader Load(Code obj, DbConnect dbconn)
        {
            return Reader("SELECT * FROM CODE WHERE CATEGORY = @CATEGORY AND CODE = @CODE", P(dbconn, "CATEGORY", obj.Category.Code, "CODE", obj.CODE), dbconn);
        }

        /// <summary>
        /// The code mappings of the category (every mapping when obj.Category is empty).
        /// </summary>
        public DataTable Load(CodeMapping obj, DbConnect dbconn)
        {
            return Fill("SELECT ID, CATEGORY, CODE, PAYINGCODE, CHARGINGCODE, PROFITCENTRE FROM CODE_MAPPING WHERE (@CATEGORY = '' OR CATEGORY = @CATEGORY) ORDER BY CATEGORY, CODE",
                P(dbconn, "CATEGORY", obj.Category ?? string.Empty), dbconn);
        }

        public Boolean Insert(CodeMapping obj, DbConnect dbconn)
        {
            Execute("INSERT INTO CODE_MAPPING (CATEGORY, CODE, PAYINGCODE, CHARGINGCODE, PROFITCENTRE) VALUES (@CATEGORY, @CODE, @PAYINGCODE, @CHARGINGCODE, @PROFITCENTRE)",
                P(dbconn, "CATEGORY", obj.Category, "CODE", obj.Code, "PAYINGCODE", obj.PayingCode, "CHARGINGCODE", obj.ChargingCode, "PROFITCENTRE", obj.ProfitCentre), dbconn);
            return true;
        }

        public Boolean Update(CodeMapping obj, DbConnect dbconn)
        {
            Execute("UPDATE CODE_MAPPING SET CATEGORY = @CATEGORY, CODE = @CODE, PAYINGCODE = @PAYINGCODE, CHARGINGCODE = @CHARGINGCODE, PROFITCENTRE = @PROFITCENTRE WHERE ID = @ID",
                P(dbconn, "CATEGORY", obj.Category, "CODE", obj.Code, "PAYINGCODE", obj.PayingCode, "CHARGINGCODE", obj.ChargingCode, "PROFITCENTRE", obj.ProfitCentre, "ID", obj.ID), dbconn);
            return true;
        }

        public Boolean Delete(CodeMapping obj, DbConnect dbconn)
        {
            Execute("DELETE FROM CODE_MAPPING WHERE ID = @ID", P(dbconn, "ID", obj.ID), dbconn);
            return true;
        }

        #endregion

        #region Mapping screens

        /// <summary>
        /// The active codes of the category, CODE and DESC.
        /// </summary>
        public DataTable LoadDDL(AccessToken accesstoken, DbConnect dbconn, string Category)
        {
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) [DESC] FROM CODE WHERE CATEGORY = @CATEGORY AND ISACTIVE = 1 ORDER BY CODE",
                P(dbconn, "CATEGORY", Category), dbconn);
        }

        /// <summary>
        /// Every active code of the category newObj.Code2, with CHECKBOX "1", the mapping row ID and
        /// MAP_CODE3 where it is mapped under newObj.mapType from newObj.Code.
        /// </summary>
        public DataTable LoadByOccu(AccessToken accesstoken, DbConnect dbconn, OccuMap newObj)
        {
            return Fill("SELECT RTRIM(C.CODE) CODE, RTRIM(C.[DESC]) [DESC], CASE WHEN M.ID IS NULL THEN '0' ELSE '1' END CHECKBOX, M.ID, RTRIM(M.MAP_CODE3) MAP_CODE3 " +
                " FROM CODE C LEFT JOIN OCCU_MAP M ON M.MAP_CODE2 = C.CODE AND M.MAP_TYPE = @MAP_TYPE AND M.MAP_CODE1 = @MAP_CODE1 " +
                " WHERE C.CATEGORY = @CATEGORY AND C.ISACTIVE = 1 ORDER BY C.CODE",
                P(dbconn, "MAP_TYPE", newObj.mapType, "MAP_CODE1", newObj.Code, "CATEGORY", newObj.Code2), dbconn);
        }

        public DataTable LoadByOccuForMonthly(AccessToken accesstoken, DbConnect dbconn, OccuMap newObj)
        {
            return LoadByOccu(accesstoken, dbconn, newObj);
        }

        public DataTable LoadJobGradeApprovalMapping(AccessToken accesstoken, DbConnect dbconn, OccuMap newObj)
        {
            return LoadByOccu(accesstoken, dbconn, newObj);
        }

        public DataTable LoadPayGroupMapping(AccessToken accesstoken, DbConnect dbconn, OccuMap newObj)
        {
            return LoadByOccu(accesstoken, dbconn, newObj);
        }

        #endregion

        #region Occupations by job grade (OCCU_MAP ETT_OCU)

        /// <summary>
        /// The occupations mapped to the employment type obj.EMPLOYMENT_TYPE with their job grade
        /// (JOBGRADE, MAP_CODE3), keeping those whose grade compares to obj.JOB_GRADE as the
        /// operator says ("" keeps all).
        /// </summary>
        private DataTable LoadOccupationByJobGrade(WageHeader obj, string gradeOperator, DbConnect dbconn)
        {
            // The LORREVEX movement pages pass the employment type, old job grade and mapping (ETT_OCU occupations,
            // ETT_WG work groups) in OccuMap.
            return Fill("SELECT RTRIM(M.MAP_CODE2) CODE, RTRIM(C.[DESC]) [DESC], RTRIM(M.MAP_CODE3) JOBGRADE FROM OCCU_MAP M " +
                " LEFT JOIN CODE C ON C.CODE = M.MAP_CODE2 AND C.CATEGORY = @CATEGORY WHERE M.MAP_TYPE = @MAP_TYPE AND M.MAP_CODE1 = @EMPLOYMENT_TYPE " +
                (gradeOperator == string.Empty ? "" : " AND M.MAP_CODE3 " + gradeOperator + " @JOB_GRADE") + " ORDER BY M.MAP_CODE3, M.MAP_CODE2",
                P(dbconn, "EMPLOYMENT_TYPE", obj.OccuMap.Code, "JOB_GRADE", obj.OccuMap.Code3, "MAP_TYPE", obj.OccuMap.mapType,
                    "CATEGORY", obj.OccuMap.mapType == "ETT_WG" ? "WGP" : "OCU"), dbconn);
        }

        public DataTable LoadOccupationForRedesignation(WageHeader obj, DbConnect dbconn)
        {
            return LoadOccupationByJobGrade(obj, "=", dbconn);
        }

        public DataTable LoadOccupationForDemotion(WageHeader obj, DbConnect dbconn)
        {
            return LoadOccupationByJobGrade(obj, "<", dbconn);
        }

        public DataTable LoadOccupationForPromotion(WageHeader obj, DbConnect dbconn)
        {
            return LoadOccupationByJobGrade(obj, ">", dbconn);
        }

        public DataTable LoadOccupationForPromotionEqualAndHiger(WageHeader obj, DbConnect dbconn)
        {
            return LoadOccupationByJobGrade(obj, ">=", dbconn);
        }

        public DataTable LoadCodeEmptTypeAndCodeAndJobGradeDataTable(WageHeader obj, DbConnect dbconn)
        {
            return LoadOccupationByJobGrade(obj, string.Empty, dbconn);
        }

        #endregion
    }
}
