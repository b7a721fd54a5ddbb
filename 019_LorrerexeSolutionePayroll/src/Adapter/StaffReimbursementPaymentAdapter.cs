using System.Collections.Generic;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The staff reimbursement payment advice (ReportFlex/Staff_Reimbursement_Payment_Advice_Report), written from
    /// its page: the company's details, and the medical claims (MEDICAL) transferred to payroll in the period and
    /// cycle for the employees of the page's employee query, with each employee's department and cost centre.
    /// </summary>
    public class StaffReimbursementPaymentAdapter
    {
        public bool OpenCompanyDetailsTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sCompanyCode)
        {
            string sql = "SELECT CompanyCode, CompanyName, RegistrationNumber, Address1, Address2, Address3, City, PostalCode FROM COMPANIES WHERE CompanyCode = @COMPANYCODE";
            return DbConn.OpenTable(sql.Replace("@", DbConn.ParamSyntax), bWithTrans, sTableName,
                new Dictionary<string, object> { { DbConn.ParamSyntax + "COMPANYCODE", sCompanyCode } });
        }

        public bool OpenMedicalTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, Dictionary<string, object> sConditionDict)
        {
            string sql = @"SELECT ISNULL(MEDICAL.DATE_SERIALNUM, 0) AS DATE_SERIALNUM, RTRIM(EMPLOYEE.EMP_NO) AS EMP_NO, EMPLOYEE.EMP_NAME,
 EMPSERV.COMPANY, EMPSERV.DEPARTMENT, DEP.[DESC] AS DEPARTMENT_DESC, EMPSERV.COST_CENTRE, CST.[DESC] AS COST_CENTRE_DESC,
 MEDICAL.MEDICAL_CODE, MEDICAL.MEDICAL_DATE, MEDICAL.ALLW_DED_CODE, MEDICAL.REMARK, MEDICAL.CLAIM_AMOUNT, MEDICAL.EMPLOYER_AMOUNT
 FROM MEDICAL INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = MEDICAL.EMPCODE
 LEFT JOIN EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = @PERIOD
 LEFT JOIN CODE DEP ON DEP.CODE = EMPSERV.DEPARTMENT AND DEP.CATEGORY = 'DEP'
 LEFT JOIN CODE CST ON CST.CODE = EMPSERV.COST_CENTRE AND CST.CATEGORY = 'CST'
 WHERE MEDICAL.TRANSFER_TO_PAYROLL = 1 AND MEDICAL.PERIOD_TO_TRANSFER = @PERIOD AND MEDICAL.CYCLE = @CYCLE
 AND MEDICAL.EMPCODE IN (" + sConditionDict["EmployeeIn"] + @")
 ORDER BY EMPLOYEE.EMP_NO, MEDICAL.DATE_SERIALNUM, MEDICAL.MEDICAL_DATE";
            return DbConn.OpenTable(sql.Replace("@", DbConn.ParamSyntax), bWithTrans, sTableName, new Dictionary<string, object>
            {
                { DbConn.ParamSyntax + "PERIOD", sConditionDict["Period"].ToString() },
                { DbConn.ParamSyntax + "CYCLE", sConditionDict["CYCLE"].ToString() },
            });
        }
    }
}
