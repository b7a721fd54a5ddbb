using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Iras.Params;

namespace Lorrerex.Solution.Iras.Adapters
{
    /// <summary>
    /// The stored IRAS forms (E_IRAS) of the self-service module and its password checks; written
    /// like PaySlipAdapter.
    /// </summary>
    public class IrasAdapter : Lorrerex.Solution.Shared.Adapters.BaseAdapter
    {
        public IrasAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName { get; set; } = "E_IRAS";

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            IrasParam param = (IrasParam)iparam;
            Add(queries, conditions, "EMPNO", param.Query.EmpNo);
            Add(queries, conditions, "YEAR", param.Query.Year);
            Add(queries, conditions, "TYPE", param.Query.Type);
            Add(queries, conditions, "COMPANY_CODE", param.Query.CompanyCode);
        }

        private static void Add(List<string> queries, Dictionary<string, object> conditions, string column, string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            queries.Add(column + " = {0}" + column);
            conditions.Add(column, value);
        }

        /// <summary>
        /// The form types stored for the employee.
        /// </summary>
        public List<string> LoadDdlReportType(string empNo)
        {
            return FirstColumn("select distinct TYPE from E_IRAS where EMPNO = {0}EMPNO order by TYPE", empNo);
        }

        /// <summary>
        /// The years of the employee's stored pay history (TYPE 4).
        /// </summary>
        public List<string> LoadDdlYearMonthCyclePayHistory(string empNo)
        {
            return FirstColumn("select YEAR from E_IRAS where EMPNO = {0}EMPNO and TYPE = '4' order by YEAR desc", empNo);
        }

        public List<string> GetCompanyList(string empNo)
        {
            return FirstColumn("select distinct COMPANY_CODE from E_IRAS where EMPNO = {0}EMPNO order by COMPANY_CODE", empNo);
        }

        /// <summary>
        /// The stored form, or null when there is none; with a company the form of that company.
        /// </summary>
        public object GetIras(string sYear, string sEmpCode, string sType, string sCompanyCode)
        {
            List<string> queries = new List<string>();
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            Add(queries, conditions, "EMPNO", sEmpCode);
            Add(queries, conditions, "YEAR", sYear);
            Add(queries, conditions, "TYPE", sType);
            Add(queries, conditions, "COMPANY_CODE", sCompanyCode);
            object report = Scalar(string.Format("select REPORT from E_IRAS {0}", JoinQuery(queries)), conditions);
            return report == DBNull.Value ? null : report;
        }

        public bool CheckPasswordFromIntPass(string sId, string sPassword)
        {
            return CountIn("INTPASS", "ID", sId, "PASSWORD", sPassword) > 0;
        }

        public bool CheckPasswordFromEPass(string sId, string sPassword)
        {
            return CountIn("EMPLOYEE", "EMP_NO", sId, "E_PASS", sPassword) > 0;
        }

        public string OpenCompanyLogo(string sLogoEndName)
        {
            object value = Scalar("select VALUE from E_SETUP0 where CATEGORY='eIRAS' and PARAM = {0}PARAM",
                new Dictionary<string, object> { { "PARAM", sLogoEndName } });
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        /// <summary>
        /// The rows of table whose key column is id and whose password column holds one of the
        /// candidates; as in PaySlipAdapter, the callers' list ("a','b','c") loses its quotes and is
        /// split at the commas.
        /// </summary>
        private int CountIn(string table, string idColumn, string id, string column, string passwords)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object> { { idColumn, id } };
            string[] candidates = passwords.Replace("'", "").Split(',');
            List<string> names = new List<string>();
            for (int i = 0; i < candidates.Length; i++)
            {
                names.Add("{0}" + column + i);
                conditions.Add(column + i, candidates[i]);
            }
            string sql = string.Format("select count(*) from {0} where {1} = {{0}}{1} and {2} in ({3})", table, idColumn, column, string.Join(",", names.ToArray()));
            object count = Scalar(sql, conditions);
            return count == null || count == DBNull.Value ? 0 : Convert.ToInt32(count);
        }

        private object Scalar(string sql, Dictionary<string, object> conditions)
        {
            return Lorrerex.Data.Helpers.DbHelperFactory.Instance(DbConnToken).ExecuteScalar(sql, conditions);
        }

        private List<string> FirstColumn(string sql, string empNo)
        {
            DataTable table = Open(sql, "E_IRAS", new Dictionary<string, object> { { "EMPNO", empNo.Trim() } });
            List<string> list = new List<string>();
            foreach (DataRow row in table.Rows) list.Add(row[0].ToString().Trim());
            return list;
        }
    }
}
