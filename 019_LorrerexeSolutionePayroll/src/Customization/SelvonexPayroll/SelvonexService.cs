using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using SelvonexPayroll.Model;
using SelvonexPayroll.QueryModel;
using SelvonexPayroll.ViewModel;

namespace SelvonexPayroll.Service
{
    /// <summary>
    /// The pre-payroll data of Selvonex's customisation (P_HTRX_PRE: a period's pay lines per employee before the
    /// payroll run), written from the calls of Customization/SelvonexPayroll ModifyList and ModifyEdit: the employees
    /// that have lines in a period, their lines, one line by its ID, its insert, update and delete, and the
    /// allowance, code and employee lists the edit page fills its lists from. Runs on the page's open connection.
    /// </summary>
    public partial class SelvonexService
    {
        private readonly DbConnect db;

        public SelvonexService(DbConnect dbConn)
        {
            db = dbConn;
        }

        private const string PhtrxPreColumns = "P_HTRX_PRE.ID, P_HTRX_PRE.EMPNO, P_HTRX_PRE.PAYCODE, P_HTRX_PRE.PERIOD, P_HTRX_PRE.DEPARTMENT, P_HTRX_PRE.COSTCENTRE, P_HTRX_PRE.STARTDATE, P_HTRX_PRE.ENDDATE, P_HTRX_PRE.QTY, P_HTRX_PRE.RATE, P_HTRX_PRE.AMT, P_HTRX_PRE.CURRENCY";

        /// <summary>The employees with lines in the period that the user's queries let him see.</summary>
        public IEnumerable<EMP_NO_NAME> GetGeneratedEmpList(PreProcessQuery query)
        {
            DataTable dt = Select("SELECT DISTINCT RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME FROM P_HTRX_PRE INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P_HTRX_PRE.EMPNO WHERE P_HTRX_PRE.PERIOD = @PERIOD " + query.UserQueries + " ORDER BY EMP_NO",
                new Dictionary<string, object> { { "@PERIOD", query.Period } });
            var list = new List<EMP_NO_NAME>();
            foreach (DataRow r in dt.Rows)
                list.Add(new EMP_NO_NAME { EMP_NO = r["EMP_NO"].ToString(), EMP_NAME = r["EMP_NAME"].ToString() });
            return list;
        }

        /// <summary>The period's lines of the employees the user's queries let him see, by employee.</summary>
        public IEnumerable<PhtrxPreVM> GetEmpTransactionByPeriod(ModifyQuery query)
        {
            return ToViewModels(Select("SELECT " + PhtrxPreColumns + " FROM P_HTRX_PRE INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = P_HTRX_PRE.EMPNO WHERE P_HTRX_PRE.PERIOD = @PERIOD " + query.UserQueries + " ORDER BY P_HTRX_PRE.EMPNO, P_HTRX_PRE.ID",
                new Dictionary<string, object> { { "@PERIOD", query.Period } }));
        }

        public IEnumerable<PhtrxPreVM> GetEmpTransactionByEmpNo(ModifyQuery query)
        {
            return ToViewModels(Select("SELECT " + PhtrxPreColumns + " FROM P_HTRX_PRE WHERE P_HTRX_PRE.PERIOD = @PERIOD AND P_HTRX_PRE.EMPNO = @EMPNO ORDER BY P_HTRX_PRE.ID",
                new Dictionary<string, object> { { "@PERIOD", query.Period }, { "@EMPNO", query.EmpNo } }));
        }

        public IEnumerable<PhtrxPreVM> GetEmpTransactionById(ModifyQuery query)
        {
            return ToViewModels(Select("SELECT " + PhtrxPreColumns + " FROM P_HTRX_PRE WHERE P_HTRX_PRE.ID = @ID",
                new Dictionary<string, object> { { "@ID", query.Id } }));
        }

        public IEnumerable<ALLOWANCE> GetAllowanceList(string year)
        {
            DataTable dt = Select("SELECT RTRIM(ALLOW_CODE) ALLOW_CODE, RTRIM([DESC]) ALLOW_DESC FROM ALLOWNCE WHERE [YEAR] = @YEAR ORDER BY ALLOW_CODE",
                new Dictionary<string, object> { { "@YEAR", year } });
            var list = new List<ALLOWANCE>();
            foreach (DataRow r in dt.Rows)
                list.Add(new ALLOWANCE { ALLOW_CODE = r["ALLOW_CODE"].ToString(), ALLOW_DESC = r["ALLOW_DESC"].ToString() });
            return list;
        }

        public IEnumerable<CODETABLE> GetCodeList(CodeQuery query)
        {
            DataTable dt = Select("SELECT RTRIM(CODE) CODE, RTRIM([DESC]) CODE_DESC FROM CODE WHERE CATEGORY = @CATEGORY ORDER BY CODE",
                new Dictionary<string, object> { { "@CATEGORY", query.Category } });
            var list = new List<CODETABLE>();
            foreach (DataRow r in dt.Rows)
                list.Add(new CODETABLE { CODE = r["CODE"].ToString(), CODE_DESC = r["CODE_DESC"].ToString() });
            return list;
        }

        /// <summary>The employee's department, cost centre and pay currency, the defaults of a new line.</summary>
        public IEnumerable<EMPLOYEE> GetEmpInfoByEmpNo(ModifyQuery query)
        {
            DataTable dt = Select("SELECT RTRIM(DEPARTMENT_CODE) DEPARTMENT, RTRIM(COST_CENTRE_CODE) COST_CENTRE, RTRIM(FCURR_CODE) CURR_CODE FROM EMPLOYEE WHERE EMP_NO = @EMPNO",
                new Dictionary<string, object> { { "@EMPNO", query.EmpNo } });
            var list = new List<EMPLOYEE>();
            foreach (DataRow r in dt.Rows)
                list.Add(new EMPLOYEE { DEPARTMENT = r["DEPARTMENT"].ToString(), COST_CENTRE = r["COST_CENTRE"].ToString(), CURR_CODE = r["CURR_CODE"].ToString() });
            return list;
        }

        /// <summary>Each of these returns the number of lines it changed.</summary>
        public int InsertPhtrxPre(PhtrxPreVM vm)
        {
            return Execute("INSERT INTO P_HTRX_PRE (EMPNO, PERIOD, PAYCODE, DEPARTMENT, COSTCENTRE, STARTDATE, ENDDATE, QTY, RATE, AMT, CURRENCY) VALUES (@EMPNO, @PERIOD, @PAYCODE, @DEPARTMENT, @COSTCENTRE, @STARTDATE, @ENDDATE, @QTY, @RATE, @AMT, @CURRENCY)", Values(vm));
        }

        public int UpdatePhtrxPre(PhtrxPreVM vm)
        {
            Dictionary<string, object> values = Values(vm);
            values.Add("@ID", vm.Id);
            return Execute("UPDATE P_HTRX_PRE SET EMPNO = @EMPNO, PERIOD = @PERIOD, PAYCODE = @PAYCODE, DEPARTMENT = @DEPARTMENT, COSTCENTRE = @COSTCENTRE, STARTDATE = @STARTDATE, ENDDATE = @ENDDATE, QTY = @QTY, RATE = @RATE, AMT = @AMT, CURRENCY = @CURRENCY WHERE ID = @ID", values);
        }

        public int DeletePhtrxPre(PreProcessQuery query)
        {
            return Execute("DELETE FROM P_HTRX_PRE WHERE ID = @ID", new Dictionary<string, object> { { "@ID", query.Id } });
        }

        private static Dictionary<string, object> Values(PhtrxPreVM vm)
        {
            return new Dictionary<string, object>
            {
                { "@EMPNO", vm.EmpNo }, { "@PERIOD", vm.Period }, { "@PAYCODE", vm.PayCode }, { "@DEPARTMENT", vm.Department },
                { "@COSTCENTRE", vm.CostCentre }, { "@STARTDATE", vm.StartDate }, { "@ENDDATE", vm.EndDate }, { "@QTY", vm.Qty },
                { "@RATE", vm.Rate }, { "@AMT", vm.Amt }, { "@CURRENCY", vm.Currency },
            };
        }

        private static List<PhtrxPreVM> ToViewModels(DataTable dt)
        {
            var list = new List<PhtrxPreVM>();
            foreach (DataRow r in dt.Rows)
            {
                list.Add(new PhtrxPreVM
                {
                    Id = Convert.ToInt32(r["ID"]),
                    EmpNo = r["EMPNO"].ToString().Trim(),
                    PayCode = r["PAYCODE"].ToString().Trim(),
                    Period = r["PERIOD"].ToString().Trim(),
                    Department = r["DEPARTMENT"].ToString().Trim(),
                    CostCentre = r["COSTCENTRE"].ToString().Trim(),
                    StartDate = r["STARTDATE"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(r["STARTDATE"]),
                    EndDate = r["ENDDATE"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(r["ENDDATE"]),
                    Qty = r["QTY"] == DBNull.Value ? 0 : Convert.ToInt32(r["QTY"]),
                    Rate = r["RATE"] == DBNull.Value ? 0 : Convert.ToDouble(r["RATE"]),
                    Amt = r["AMT"] == DBNull.Value ? 0 : Convert.ToDouble(r["AMT"]),
                    Currency = r["CURRENCY"].ToString().Trim(),
                });
            }
            return list;
        }

        private DataTable Select(string sql, Dictionary<string, object> parameters)
        {
            DataTable dt = new DataTable();
            if (!db.OpenTable(sql, dt, parameters))
                throw new Exception(db.ErrMsg);
            return dt;
        }

        private int Execute(string sql, Dictionary<string, object> parameters)
        {
            using (IDbCommand cmd = db.dbConn.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.Transaction = db.dbTrans;
                foreach (KeyValuePair<string, object> p in parameters)
                {
                    IDbDataParameter parameter = cmd.CreateParameter();
                    parameter.ParameterName = p.Key;
                    parameter.Value = p.Value ?? DBNull.Value;
                    cmd.Parameters.Add(parameter);
                }
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
