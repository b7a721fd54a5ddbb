using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.DbUtil;
using SelvonexPayroll.Model;
using SelvonexPayroll.QueryModel;
using SelvonexPayroll.ViewModel;

namespace SelvonexPayroll.QueryModel
{
    public class GenerateQuery
    {
        public string Period { get; set; }
        public bool isReprocessAll { get; set; }
        public string UserQueries { get; set; }
    }
}

namespace SelvonexPayroll.Service
{
    /// <summary>
    /// The generation of a period's pre-payroll lines (P_HTRX_PRE) by Selvonex_PreProcessPayroll, for the employees
    /// with a service record (EMPSERV) of the period that the user's queries let him see: all of them on a reprocess,
    /// else those with no line yet. Each gets the BASIC line of the period (its salary, as the checklist report lists
    /// BASIC lines); nothing in the code tells which amounts the OTA and leave pay percents apply to, so no such line is made.
    /// </summary>
    public class GenerateService
    {
        private readonly DbConnect db;

        public GenerateService(DbConnect dbConn)
        {
            db = dbConn;
        }

        private static string Employees(GenerateQuery query)
        {
            return " FROM EMPLOYEE INNER JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @PERIOD WHERE EMPLOYEE.EMP_NO <> '' " + query.UserQueries
                + (query.isReprocessAll ? "" : " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMPNO FROM P_HTRX_PRE WHERE PERIOD = @PERIOD)");
        }

        public IEnumerable<EMP_NO_NAME> GetEmpListToProcess(GenerateQuery query)
        {
            return EmpList("SELECT DISTINCT RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME" + Employees(query), query);
        }

        /// <summary>The employees to process whose pay group is none of the period year's pay groups (PAYGROUPMASTER).</summary>
        public IEnumerable<EMP_NO_NAME> ValidatePayGroup(GenerateQuery query)
        {
            return EmpList("SELECT DISTINCT RTRIM(EMPLOYEE.EMP_NO) EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME" + Employees(query)
                + " AND ISNULL(EMPLOYEE.PAY_GROUP, '') <> '' AND EMPLOYEE.PAY_GROUP NOT IN (SELECT PAYGROUP FROM PAYGROUPMASTER WHERE [YEAR] = @YEAR)", query);
        }

        /// <summary>Writes the lines and returns them.</summary>
        public IEnumerable<PhtrxPreVM> GenerateData(GenerateQuery query)
        {
            Dictionary<string, object> values = Values(query);
            if (query.isReprocessAll)
                Execute("DELETE FROM P_HTRX_PRE WHERE PERIOD = @PERIOD AND EMPNO IN (SELECT EMPLOYEE.EMP_NO" + Employees(query) + ")", values);
            DateTime start = DateTime.ParseExact(query.Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
            values.Add("@STARTDATE", start);
            values.Add("@ENDDATE", start.AddMonths(1).AddDays(-1));
            DataTable before = Select("SELECT ISNULL(MAX(ID), 0) ID FROM P_HTRX_PRE", values);
            Execute("INSERT INTO P_HTRX_PRE (EMPNO, PERIOD, PAYCODE, DEPARTMENT, COSTCENTRE, STARTDATE, ENDDATE, QTY, RATE, AMT, CURRENCY) SELECT EMPLOYEE.EMP_NO, @PERIOD, 'BASIC', EMPLOYEE.DEPARTMENT_CODE, EMPLOYEE.COST_CENTRE_CODE, @STARTDATE, @ENDDATE, 1, ISNULL(EMPSERV.NEW_SALARY, 0), ISNULL(EMPSERV.NEW_SALARY, 0), EMPLOYEE.FCURR_CODE"
                + Employees(query), values);
            var lines = new List<PhtrxPreVM>();
            values.Add("@ID", before.Rows[0]["ID"]);
            foreach (DataRow r in Select("SELECT ID, EMPNO FROM P_HTRX_PRE WHERE ID > @ID ORDER BY ID", values).Rows)
                lines.Add(new PhtrxPreVM { Id = Convert.ToInt32(r["ID"]), EmpNo = r["EMPNO"].ToString().Trim(), Period = query.Period, PayCode = "BASIC" });
            return lines;
        }

        /// <summary>Deletes the period's lines of the employees the user's queries let him see.</summary>
        public bool ClearDataPeriodNQueries(GenerateQuery query)
        {
            Execute("DELETE FROM P_HTRX_PRE WHERE PERIOD = @PERIOD AND EMPNO IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + query.UserQueries + ")", Values(query));
            return true;
        }

        private static Dictionary<string, object> Values(GenerateQuery query)
        {
            return new Dictionary<string, object> { { "@PERIOD", query.Period }, { "@YEAR", query.Period.Substring(0, 4) } };
        }

        private IEnumerable<EMP_NO_NAME> EmpList(string sql, GenerateQuery query)
        {
            var list = new List<EMP_NO_NAME>();
            foreach (DataRow r in Select(sql, Values(query)).Rows)
                list.Add(new EMP_NO_NAME { EMP_NO = r["EMP_NO"].ToString(), EMP_NAME = r["EMP_NAME"].ToString() });
            return list;
        }

        private DataTable Select(string sql, Dictionary<string, object> parameters)
        {
            DataTable dt = new DataTable();
            if (!db.OpenTable(sql, dt, parameters))
                throw new Exception(db.ErrMsg);
            return dt;
        }

        private void Execute(string sql, Dictionary<string, object> parameters)
        {
            if (!db.ExecuteNonQuery(sql, false, parameters))
                throw new Exception(db.ErrMsg);
        }
    }
}
