using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// CODE members CodeBAL uses: the code-in-use check, the codes of several categories, the
    /// department mapping list and the data-item screen.
    /// </summary>
    public partial class CodeDAL
    {
        /// <summary>
        /// How many rows of obj.sTblName hold the code in obj.sColumnName or obj.sColumnName2 (the
        /// table and columns CodeBAL.GetColumnAndTable picked).
        /// </summary>
        public int LoadDataByDynamic(Code obj, DbConnect dbconn)
        {
            object result = Scalar("SELECT COUNT(*) FROM " + obj.sTblName + " WHERE " + obj.sColumnName + " = @CODE OR " + obj.sColumnName2 + " = @CODE",
                P(dbconn, "CODE", obj.CODE), dbconn);
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// CODE and CODE_DESC of the codes in the categories listed.
        /// </summary>
        public DataTable GetCodeAndDescDB(CodeItem code, List<CategoryItem> item, DbConnect dbconn)
        {
            Dictionary<string, object> param = P(dbconn);
            List<string> names = new List<string>();
            for (int i = 0; i < item.Count; i++)
            {
                names.Add("@CATEGORY" + i.ToString());
                param.Add(dbconn.ParamSyntax + "CATEGORY" + i.ToString(), item[i].Category);
            }
            if (names.Count == 0)
                names.Add("''");
            return Fill("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) DESC_CODE, CATEGORY FROM CODE WHERE CATEGORY IN (" + string.Join(", ", names) + ") ORDER BY CATEGORY, CODE", param, dbconn);
        }

        /// <summary>
        /// The departments with their mapping (OCCU_MAP DEP_MAP: MAP_CODE2-4 the cost center, division
        /// and section); ID is the mapping row's, 0 where the department has none, as
        /// CodeBAL.SaveMappingBySingaleObject updates or inserts by it. obj.SearchParam is the page's
        /// condition text (" AND CODE LIKE ...").
        /// </summary>
        public DataTable LoadDepartmentMapping(Search obj, DbConnect dbconn)
        {
            return Fill("SELECT ISNULL(M.ID, 0) ID, RTRIM(C.CODE) CODE, RTRIM(C.[DESC]) [DESC], RTRIM(M.MAP_CODE2) MAP_CODE2, RTRIM(M.MAP_CODE3) MAP_CODE3, RTRIM(M.MAP_CODE4) MAP_CODE4, C.MAPCODE, C.MAPCODE2, C.MAPFIELD, C.COMPANY_CODE, C.ISACTIVE " +
                "FROM CODE C LEFT JOIN OCCU_MAP M ON M.MAP_TYPE = 'DEP_MAP' AND M.MAP_CODE1 = C.CODE WHERE C.CATEGORY = 'DEPARTMENT'" + obj.SearchParam + " ORDER BY C.CODE", P(dbconn), dbconn);
        }

        /// <summary>
        /// The data-item screen keeps its mapping in CODE.MAPCODE_DATAITEM (Report/DataItems reads it,
        /// as 008's ADTReportHelper does): the column is added when the database lacks it.
        /// </summary>
        public void CheckForNewColumn(DbConnect dbconn)
        {
            object result = Scalar("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'CODE' AND COLUMN_NAME = 'MAPCODE_DATAITEM'", P(dbconn), dbconn);
            if (Convert.ToInt32(result) == 0)
                Execute("ALTER TABLE CODE ADD MAPCODE_DATAITEM NVARCHAR(255) NULL", P(dbconn), dbconn);
        }

        /// <summary>
        /// The codes of the category with their data-item mapping (as MAPCODE_DATAITEM, from the column
        /// DataItemColumn names); MAPCODE_DATAITEM_2 and _3 are filled by the page from a premise-type
        /// mapping's three parts; MAPCODE_EXTRA1 is an occupation's main duty. The occupation's PWM job
        /// level (OCU_PWM) is of the occupation codes, the type of employee (TYPE) of the tenure codes.
        /// </summary>
        public DataTable LoadCodeForDataItem(Category category, DbConnect dbconn)
        {
            string codeCategory = category.Code == "OCU_PWM" ? "OCU" : category.Code == "TYPE" ? "TEN" : category.Code;
            return Fill("SELECT ID, RTRIM(CODE) CODE, RTRIM([DESC]) [DESC], " + DataItemColumn(category.Code) + " MAPCODE_DATAITEM, CAST(NULL AS NVARCHAR(255)) MAPCODE_DATAITEM_2, CAST(NULL AS NVARCHAR(255)) MAPCODE_DATAITEM_3, MAPCODE_EXTRA1 FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE", P(dbconn, "CATEGORY", codeCategory), dbconn);
        }

        /// <summary>
        /// The CODE column that keeps a data item's mapping, as 008's ADTReportHelper reads it: the occupation group
        /// (OCU) N1CLAIM, an occupation's main duty (OCU_MD) MAPCODE_EXTRA1, the tenure of service (TEN) APY_MSG, and the
        /// others (the PWM job level and the type of employee among them) MAPCODE_DATAITEM.
        /// </summary>
        private static string DataItemColumn(string dataItem)
        {
            return dataItem == "OCU" ? "N1CLAIM" : dataItem == "OCU_MD" ? "MAPCODE_EXTRA1" : dataItem == "TEN" ? "APY_MSG" : "MAPCODE_DATAITEM";
        }
    }
}
