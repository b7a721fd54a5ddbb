using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// EMP_PROS members EmployeeBAL uses: the recruit's career, the MVC figures, the rows that the
    /// employee-service build and the bonus generation read. Encrypted figures go through
    /// Query.Encrypt/Decrypt as in the pieces beside it.
    /// </summary>
    public partial class EmployeeProgressionDAL
    {
        private DataTable FillPros(string strSQL, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        private void ExecutePros(string strSQL, DbConnect dbconn)
        {
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// The recruit's career rows take the salary entered at recruitment.
        /// </summary>
        public void UpdateCareerFromRecruit(EmployeeProgression emppros, DbConnect dbconn)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO", emppros.Employee.No } };
            ExecutePros("UPDATE EMP_PROS SET NEW_SALARY = " + Query.Encrypt(emppros.Newslary.ToString(), dbconn.IsEncrypt) + " WHERE EMP_NO = @EMP_NO", dbconn);
        }

        /// <summary>
        /// The employee's career rows take his department and company.
        /// </summary>
        public void UpdateDepAndComp(Employee employee, DbConnect dbconn)
        {
            param = new Dictionary<string, object> {
                { dbconn.ParamSyntax + "DEPARTMENT", employee.Department.Value },
                { dbconn.ParamSyntax + "COMPANYCODE", employee.Company.Code },
                { dbconn.ParamSyntax + "EMP_NO", employee.No } };
            ExecutePros("UPDATE EMP_PROS SET DEPARTMENT = @DEPARTMENT, COMPANYCODE = @COMPANYCODE WHERE EMP_NO = @EMP_NO", dbconn);
        }

        /// <summary>
        /// The latest unmarked career row of the employee (M_MARK 0) with its salary increment, in
        /// the shape of LoadLatestRecordBySalaryIncID.
        /// </summary>
        public DataTable LoadLatestRecordByBonusCareerID_v2(string EmpNo, DbConnect dbconn)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO", EmpNo } };
            return FillPros("SELECT TOP 1 *,S.NEW_SALARY NS, S.OLD_SALARY OS,S.COMPUTED_SALARY CS,S.EFFECTIVE_DATE ED,"
                        + "S.ANNU_INC_DATE AID,S.PERIOD INC_PERIOD,ISNULL(S.P_BONUS,0)S_PB_BONUS,S.PB_RATING,"
                        + "S.PROGRESSION_DATE PD FROM EMP_PROS,SALARY_INC S "
                        + " WHERE EMP_PROS.CAREERID = S.CAREERID AND EMP_PROS.EMP_NO = @EMP_NO AND ISNULL(EMP_PROS.M_MARK, 0) = 0 "
                        + " ORDER BY EMP_PROS.PAY_EFFECTIVE_DATE DESC, EMP_PROS.CAREERID DESC", dbconn);
        }

        private string MvcColumns(DbConnect dbconn)
        {
            return "SELECT CAREERID, EMP_NO, PAY_EFFECTIVE_DATE, " + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY, " + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY, "
                + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + " INCREMENT_AMT, " + Query.Decrypt("NVC", dbconn.IsEncrypt) + " NVC, " + Query.Decrypt("NVCACCUM", dbconn.IsEncrypt) + " NVCACCUM, "
                + Query.Decrypt("NVCPERCENT", dbconn.IsEncrypt) + " NVCPERCENT, " + Query.Decrypt("NVCMAX", dbconn.IsEncrypt) + " NVCMAX FROM EMP_PROS ";
        }

        /// <summary>
        /// The MVC figures of one career row.
        /// </summary>
        public DataTable LoadMvcAmountAndPercent(int CareerID, DbConnect dbconn)
        {
            string strSQL = MvcColumns(dbconn) + " WHERE CAREERID = @CAREERID";
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "CAREERID", CareerID } };
            return FillPros(strSQL, dbconn);
        }

        /// <summary>
        /// The MVC figures of every career row of the employee, oldest first.
        /// </summary>
        public DataTable LoadMvcAmountAndPercent(string EmpNo, DbConnect dbconn)
        {
            string strSQL = MvcColumns(dbconn) + " WHERE EMP_NO = @EMP_NO ORDER BY PAY_EFFECTIVE_DATE, CAREERID";
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO", EmpNo } };
            return FillPros(strSQL, dbconn);
        }

        public void UpdateMvcAmountAndPercent(double MvcMax, double MvcAccum, double MvcPercent, double Mvc, int CareerID, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMP_PROS SET NVCMAX = " + Query.Encrypt(MvcMax.ToString(), dbconn.IsEncrypt) + ", NVCACCUM = " + Query.Encrypt(MvcAccum.ToString(), dbconn.IsEncrypt)
                + ", NVCPERCENT = " + Query.Encrypt(MvcPercent.ToString(), dbconn.IsEncrypt) + ", NVC = " + Query.Encrypt(Mvc.ToString(), dbconn.IsEncrypt) + " WHERE CAREERID = @CAREERID";
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "CAREERID", CareerID } };
            ExecutePros(strSQL, dbconn);
        }

        /// <summary>
        /// The employee's career rows effective on or after PayEffective, oldest first, with the
        /// period (yyyyMM) each takes effect in.
        /// </summary>
        public DataTable GetEmpProsByEffectiveDateForEmpServ(string EmpNo, DateTime PayEffective, string CustomizeCompany, DbConnect dbconn)
        {
            string strSQL = "SELECT CAREERID, EMP_NO, PAY_EFFECTIVE_DATE, PROGRESSION_DATE, CODE, CATEGORY, CLASSIFICATION_CODE, COMPANYCODE, COST_CENTRE, CREATION_DATE, DEPARTMENT, DIVISION, "
                + "EMPLOYMENT_TYPE, GRADE, JOBGRADE, OCCUPATION, SECTION, GROSS_WAGE, " + Query.Decrypt("NEW_SALARY", dbconn.IsEncrypt) + " NEW_SALARY, "
                + Query.Decrypt("OLD_SALARY", dbconn.IsEncrypt) + " OLD_SALARY, " + Query.Decrypt("INCREMENT_AMT", dbconn.IsEncrypt) + " INCREMENT_AMT, "
                + "CONVERT(VARCHAR(6), PAY_EFFECTIVE_DATE, 112) PERIOD FROM EMP_PROS WHERE EMP_NO = @EMP_NO AND PAY_EFFECTIVE_DATE >= @PAY_EFFECTIVE_DATE "
                + "AND ISNULL(IS_DELETE, '') <> '1' ORDER BY PAY_EFFECTIVE_DATE, CAREERID";
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMP_NO", EmpNo }, { dbconn.ParamSyntax + "PAY_EFFECTIVE_DATE", PayEffective.Date } };
            return FillPros(strSQL, dbconn);
        }

        /// <summary>
        /// The employee and pay effective date of one career row (EMP_NO, PAY_EFFECTIVE_DATE).
        /// </summary>
        public DataTable GetEmpNoPayEffectiveDateByCarrerID(int CareerID, DbConnect dbconn)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "CAREERID", CareerID } };
            return FillPros("SELECT EMP_NO, PAY_EFFECTIVE_DATE FROM EMP_PROS WHERE CAREERID = @CAREERID", dbconn);
        }

        /// <summary>
        /// The occupations held in careers of the employment type by employees of the benefit scheme.
        /// </summary>
        public DataTable GetOccupationByEmployment(string EmploymentType, string SchemeID, DbConnect dbconn)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "EMPLOYMENT_TYPE", EmploymentType }, { dbconn.ParamSyntax + "BENEFIT_SCHEME", SchemeID } };
            return FillPros("SELECT DISTINCT P.OCCUPATION FROM EMP_PROS P INNER JOIN EMPLOYEE E ON E.EMP_NO = P.EMP_NO "
                + " WHERE P.EMPLOYMENT_TYPE = @EMPLOYMENT_TYPE AND E.BENEFIT_SCHEME = @BENEFIT_SCHEME AND ISNULL(P.OCCUPATION, '') <> ''", dbconn);
        }
        /// <summary>
        /// The employees of XQuery with the salary of their latest career row effective on or
        /// before LastDate (EMP_NO, EMP_NAME, NEW_SALARY; 0 when they have none).
        /// </summary>
        public DataTable GetSalarybyPayperiodAndEmpNo(MediSaveForm obj, string XQuery, DateTime LastDate, DbConnect dbconn)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "LASTDATE", LastDate } };
            return FillPros("SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, ISNULL((SELECT TOP 1 " + Query.Decrypt("P.NEW_SALARY", dbconn.IsEncrypt) + " FROM EMP_PROS P "
                + " WHERE P.EMP_NO = EMPLOYEE.EMP_NO AND P.PAY_EFFECTIVE_DATE <= @LASTDATE ORDER BY P.PAY_EFFECTIVE_DATE DESC, P.CAREERID DESC), 0) AS NEW_SALARY "
                + " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> ''" + XQuery + " ORDER BY EMPLOYEE.EMP_NO", dbconn);
        }
        /// <summary>
        /// The leave cost's employees of XQuery: their personal, fund and organisation columns, the
        /// salary of their latest career row effective on or before EndDate (NEW_SALARY, 0 when
        /// none) and HAS_CPF (false, for the caller to set).
        /// </summary>
        private DataTable LoadLeaveCostEmployees(string XQuery, DateTime EndDate, DbConnect dbconn)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "ENDDATE", EndDate } };
            return FillPros("SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.NEW_IC, EMPLOYEE.DOB, EMPLOYEE.HIRED_DATE, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.PR_APPROVE_DATE, "
                + " EMPLOYEE.FUND_LEVY, CAST(0 AS BIT) AS HAS_CPF, EMPLOYEE.COMPANYCODE, EMPLOYEE.PAY_GROUP, EMPLOYEE.PAY_TYPE, EMPLOYEE.DIVISION_CODE AS DIVISION, "
                + " EMPLOYEE.DEPARTMENT_CODE AS DEPARTMENT, EMPLOYEE.SECTION_CODE AS SECTION, (SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = 'SEC' AND CODE = EMPLOYEE.SECTION_CODE) AS SECTION_DESC, "
                + " EMPLOYEE.COST_CENTRE_CODE AS COST_CENTRE, (SELECT TOP 1 [DESC] FROM CODE WHERE CATEGORY = 'CST' AND CODE = EMPLOYEE.COST_CENTRE_CODE) AS COST_CENTER_DESC, "
                + " ISNULL((SELECT TOP 1 " + Query.Decrypt("P.NEW_SALARY", dbconn.IsEncrypt) + " FROM EMP_PROS P WHERE P.EMP_NO = EMPLOYEE.EMP_NO AND P.PAY_EFFECTIVE_DATE <= @ENDDATE "
                + " ORDER BY P.PAY_EFFECTIVE_DATE DESC, P.CAREERID DESC), 0) AS NEW_SALARY "
                + " FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> ''" + XQuery + " ORDER BY EMPLOYEE.EMP_NO", dbconn);
        }

        /// <summary>
        /// The employees of the leave accrual report (LeaveCostBAL) with their salary at the end
        /// of the period.
        /// </summary>
        public DataTable GetSalarybyPayperiodAndEmpNo(string XQuery, DateTime EndDate, DbConnect dbconn, Period period)
        {
            return LoadLeaveCostEmployees(XQuery, EndDate, dbconn);
        }

        /// <summary>
        /// The employees of the leave accrual by section (LeaveCostBAL) with their salary at EndDate.
        /// </summary>
        public DataTable GetSalarybyPayperiodAndEmpNo2(string XQuery, DateTime EndDate, DbConnect dbconn)
        {
            return LoadLeaveCostEmployees(XQuery, EndDate, dbconn);
        }
    }
}
