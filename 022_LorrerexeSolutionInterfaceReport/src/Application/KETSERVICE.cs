using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.InterfaceReport.Application.KET;
using Lorrerex.eSolution.InterfaceReport.BusinessLogic;
using Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer;
using Lorrerex.eSolution.InterfaceReport.DataAccess.KET;

namespace Lorrerex.eSolution.InterfaceReport.Application
{
    /// <summary>
    /// The key employment terms service: opens a connection from the caller's DbToken and gathers
    /// each employee's sections A to E through EmployeeKetInfoDAL and EmployeeKetInfoBAL. The
    /// methods that take a DbConnect use the caller's open connection.
    /// </summary>
    public class KETSERVICE : IKETSERVICE
    {
        private EmployeeKetInfoDAL dalObj = new EmployeeKetInfoDAL();
        private EmployeeKetInfoBAL balObj = new EmployeeKetInfoBAL();

        private static DbConnect Open(DbToken token)
        {
            DbConnect dbconn = new DbConnect();
            if (!dbconn.OpenConnection(token))
                throw new Exception(dbconn.ErrMsg);
            return dbconn;
        }

        public DataTable GetEntitledEmployee(string period, string cycle, DbToken token, string xQuery, string uQuery, string wQuery)
        {
            DbConnect dbconn = Open(token);
            try { return dalObj.GetEntitledEmployee(period, cycle, dbconn, xQuery, uQuery, wQuery); }
            finally { dbconn.CloseConnection(); }
        }

        /// <summary>
        /// The choices for a tenure code's report message: full time (COL_VAL1), part time
        /// (COL_VAL2) or none.
        /// </summary>
        public DataTable LoadTenureofService()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("APY_MSG");
            dt.Columns.Add("DESC");
            dt.Rows.Add("", "");
            dt.Rows.Add("COL_VAL1", "Full Time");
            dt.Rows.Add("COL_VAL2", "Part Time");
            return dt;
        }

        public DataTable LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(DbToken token)
        {
            DbConnect dbconn = Open(token);
            try { return dalObj.LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(dbconn); }
            finally { dbconn.CloseConnection(); }
        }

        public void UpdateApyMsgbyID(List<Code> codeList, DbToken token)
        {
            DbConnect dbconn = Open(token);
            try
            {
                dbconn.TransBegin();
                foreach (Code code in codeList)
                    dalObj.UpdateApyMsgbyID(code, dbconn);
                dbconn.TransCommit();
            }
            catch
            {
                dbconn.TransRollback();
                throw;
            }
            finally { dbconn.CloseConnection(); }
        }

        public List<Code> GetCODEINFO(string period, string cycle, DbConnect dbconn)
        {
            return dalObj.GetCODEINFO(period, cycle, dbconn);
        }

        public EmployeeInfo GetEmployeeInfoByEmpNo(string period, string cycle, DbConnect dbconn, string empno)
        {
            return dalObj.GetEmployeeInfoByEmpNo(period, cycle, dbconn, empno);
        }

        public PayGroupMaster GetPayGroupMasterByYear(string period, string cycle, DbConnect dbconn, EmployeeInfo EmployeeInfo)
        {
            return dalObj.GetPayGroupMasterByYear(period, cycle, dbconn, EmployeeInfo.PAY_GROUP, period.Substring(0, 4));
        }

        public List<PayGroupDetails> GetPayGroupDetailsByYear(string period, string cycle, DbConnect dbconn, EmployeeInfo EmployeeInfo)
        {
            return dalObj.GetPayGroupDetailsByYear(period, cycle, dbconn, EmployeeInfo.PAY_GROUP, period.Substring(0, 4));
        }

        /// <summary>
        /// The latest career progression in effect by the last day of the period's year.
        /// </summary>
        public EmployeeCareer GetEmployeeCarrerByEmpNo(string period, string cycle, DbConnect dbconn, string empno)
        {
            return dalObj.GetEmployeeCarrerByEmpNo(period, cycle, dbconn, empno, EmployeeKetInfoDAL.LastDateByPeriod(period));
        }

        public List<EmployeeLeaveEntitlement> GetLeaveInfoByEmpNo(string period, string cycle, DbConnect dbconn, string empcode)
        {
            return dalObj.GetLeaveInfobyEmpNo(period, cycle, dbconn, empcode);
        }

        public List<EmployeeAllowance> GetEmployeeAllowanceByEmpNo(string period, string cycle, DbConnect dbconn, string empcode)
        {
            return dalObj.GetEmployeeAllowanceByEmpNo(period, cycle, dbconn, empcode);
        }

        public EmployeeTermination GetTerminationByEmpNo(string period, string cycle, DbConnect dbconn, string empno)
        {
            return dalObj.GetTerminationByEmpNo(period, cycle, dbconn, empno);
        }

        public List<FixedAllowanceDeductionPerPeriod> GetFixedAllowancePerSalaryPeriod(string period, string cycle, DbConnect dbconn, string empcode)
        {
            return dalObj.GetFixedAllowancePerSalaryPeriod(period, cycle, dbconn, empcode);
        }

        public List<FixedAllowanceDeductionPerPeriod> GetFixedDeductionPerSalaryPeriod(string period, string cycle, DbConnect dbconn, string empcode)
        {
            return dalObj.GETFixedDeductionPerSalaryPeriod(period, cycle, dbconn, empcode);
        }

        public bool GetCPF_Contribution_Payable(string period, string cycle, DbConnect dbconn, string empno)
        {
            return dalObj.GetCPF_Contribution_Payable(period, cycle, dbconn, empno);
        }

        public List<EmployeeKetInfo> GetKETInformationList(string period, string cycle, DbToken token, List<string> empNolist)
        {
            DbConnect dbconn = Open(token);
            try
            {
                List<EmployeeKetInfo> list = new List<EmployeeKetInfo>();
                List<Code> codeList = GetCODEINFO(period, cycle, dbconn);
                foreach (string empno in empNolist.Where(x => x.Trim() != ""))
                    list.Add(GetKETInformation(period, cycle, dbconn, empno.Trim(), codeList));
                return list;
            }
            finally { dbconn.CloseConnection(); }
        }

        private EmployeeKetInfo GetKETInformation(string period, string cycle, DbConnect dbconn, string empno, List<Code> codeList)
        {
            EmployeeInfo empInfo = GetEmployeeInfoByEmpNo(period, cycle, dbconn, empno);
            EmployeeDetails details = dalObj.GetEMPLOYEEDETAILbyEMPNO(period, cycle, dbconn, empno);
            EmploymentInfo employment = dalObj.GETEMPLOYMTbyEMPNO(period, cycle, dbconn, empno);
            PayGroupMaster payGroupMaster = GetPayGroupMasterByYear(period, cycle, dbconn, empInfo);
            EmployeeCareer career = GetEmployeeCarrerByEmpNo(period, cycle, dbconn, empno);
            List<EmployeeLeaveEntitlement> leaves = GetLeaveInfoByEmpNo(period, cycle, dbconn, empno);
            EmployeeTermination termination = GetTerminationByEmpNo(period, cycle, dbconn, empno);
            string fullPartTime = balObj.FullTimePartTime(period, cycle, dbconn, employment.TENURE_SERV, codeList);
            DataRow company = balObj.GetCompanyNameByCompanyCode(dbconn, details.COMPANYCODE);

            KETSECTION_A a = new KETSECTION_A();
            a.Emp_No = empno;
            a.CompanyName = company.Table.Columns.Contains("CompanyName") ? company["CompanyName"].ToTrim() : "";
            if (company.Table.Columns.Contains("Photograph") && company["Photograph"] is byte[]) a.PhotoGraph = (byte[])company["Photograph"];
            a.JobTitle = balObj.GetCodeDescByEmpnoAndCategory("OCC", details.OCCUPATION ?? "", codeList);
            a.EmployeeName = empInfo.EMPNAME;
            a.FullPartTime = fullPartTime;
            a.NRIC = empInfo.NEWIC;
            a.EmploymentDuration = employment.EXPIRY_DATE > DateTime.MinValue && employment.EXPIRY_DATE.Year > 1900
                ? employment.EFFECTIVE_DATE.ToString("dd/MM/yyyy") + " - " + employment.EXPIRY_DATE.ToString("dd/MM/yyyy") : "";
            a.EmployeeStartDate = empInfo.HIRED_DATE.ToString("dd/MM/yyyy");
            a.PlaceOfWork = employment.PALCEOFWORK;

            KETSECTION_B b = new KETSECTION_B();
            b.Emp_No = empno;
            b.WorkingHours = payGroupMaster.WorkingHours;
            b.DayWorkPerWeek = payGroupMaster.DayWorkPerWeek;
            b.RestDayPerWeek = balObj.GetRestDaysByEmpNo(period, cycle, dbconn, GetPayGroupDetailsByYear(period, cycle, dbconn, empInfo), fullPartTime ?? "");

            KETSECTION_C c = new KETSECTION_C();
            c.Emp_No = empno;
            c.SalaryPeriod = balObj.SalaryPeriodType(period, cycle, dbconn, empInfo.PAY_TYPE);
            c.SalaryPaymentDate = payGroupMaster.DateOfSalaryPayment;
            c.OvertimePaymentDate = payGroupMaster.DateOfOvertimePayment;
            c.OvertimePaymentPeriod = payGroupMaster.OvertimePeriod;
            c.BasicSalary = career.NEW_SALARY;
            c.OvertimeRatePay = balObj.GetOverTimeRatePay(period, cycle, payGroupMaster, career).ToString("0.00");
            c.Cpf_ContributionPayable = GetCPF_Contribution_Payable(period, cycle, dbconn, empno);
            c.Fixedallowlist = GetFixedAllowancePerSalaryPeriod(period, cycle, dbconn, empno);
            c.Fixeddeductionlist = GetFixedDeductionPerSalaryPeriod(period, cycle, dbconn, empno);

            KETSECTION_D d = new KETSECTION_D();
            d.Emp_No = empno;
            d.IsPaidAnnuLeavePerYear = balObj.GetIsLeaveFullbyLEAVE_CODE(period, cycle, dbconn, leaves, "ANNU");
            d.PaidAnnuLeavePerYear = balObj.GetLeaveFullbyLEAVE_CODE(period, cycle, dbconn, leaves, "ANNU");
            d.IsSickLeavePerYear = balObj.GetIsLeaveFullbyLEAVE_CODE(period, cycle, dbconn, leaves, "SICK");
            d.SickLeavePerYear = balObj.GetLeaveFullbyLEAVE_CODE(period, cycle, dbconn, leaves, "SICK");
            d.IsPaidHostipalisationLeavePerYear = balObj.GetIsLeaveFullbyLEAVE_CODE(period, cycle, dbconn, leaves, "HOSP");
            d.PaidHostipalisationLeavePerYear = balObj.GetLeaveFullbyLEAVE_CODE(period, cycle, dbconn, leaves, "HOSP");
            d.PaidMedicalExaminationFee = dalObj.GetPaidMedicalExaminationFee(period, cycle, dbconn, empno);
            d.LeaveTypeList = balObj.GetOtherLeaveTypesByList(period, cycle, dbconn, leaves);
            d.OthersLeaveType = balObj.GetOtherLeaveTypes(period, cycle, dbconn, leaves);

            KETSECTION_E e = new KETSECTION_E();
            e.Emp_No = empno;
            e.LengthOfProbation = employment.PROBATION_PRD;
            e.ProbationStartDate = employment.EFFECTIVE_DATE.Year > 1900 ? employment.EFFECTIVE_DATE.ToString("dd/MM/yyyy") : "";
            e.ProbationEndDate = employment.CONFIRM_ON_DATE.Year > 1900 ? employment.CONFIRM_ON_DATE.ToString("dd/MM/yyyy") : "";
            e.NoticedPeriod = termination.NOTICE_PRD > 0 ? termination.NOTICE_PRD.ToString() : "";

            EmployeeKetInfo info = new EmployeeKetInfo();
            info.KETSECTION_A = a;
            info.KETSECTION_B = b;
            info.KETSECTION_C = c;
            info.KETSECTION_D = d;
            info.KETSECTION_E = e;
            return info;
        }

        /// <summary>
        /// One table per section (KETSECTION_A to KETSECTION_E) with one row per employee, and the
        /// per-employee lists FIXEDALLOWANCE, FIXEDDEDUCTION and LEAVETYPE, for the report
        /// template's tags. Without IncludeLogo the company photograph is left empty.
        /// </summary>
        public DataSet GetDataSetForKETInformation(string period, string cycle, DbToken token, List<string> empNolist, Boolean IncludeLogo)
        {
            List<EmployeeKetInfo> list = GetKETInformationList(period, cycle, token, empNolist);
            if (!IncludeLogo)
                list.ForEach(x => x.KETSECTION_A.PhotoGraph = new byte[0]);
            DataSet ds = new DataSet();
            ds.Tables.Add(list.Select(x => x.KETSECTION_A).ToDataTable("KETSECTION_A"));
            ds.Tables.Add(list.Select(x => x.KETSECTION_B).ToDataTable("KETSECTION_B"));
            DataTable sectionC = list.Select(x => x.KETSECTION_C).ToDataTable("KETSECTION_C");
            sectionC.Columns.Remove("Fixedallowlist");
            sectionC.Columns.Remove("Fixeddeductionlist");
            ds.Tables.Add(sectionC);
            DataTable sectionD = list.Select(x => x.KETSECTION_D).ToDataTable("KETSECTION_D");
            sectionD.Columns.Remove("LeaveTypeList");
            ds.Tables.Add(sectionD);
            ds.Tables.Add(list.Select(x => x.KETSECTION_E).ToDataTable("KETSECTION_E"));
            ds.Tables.Add(list.SelectMany(x => x.KETSECTION_C.Fixedallowlist.Select(y => { y.Emp_No = x.KETSECTION_C.Emp_No; return y; })).ToDataTable("FIXEDALLOWANCE"));
            ds.Tables.Add(list.SelectMany(x => x.KETSECTION_C.Fixeddeductionlist.Select(y => { y.Emp_No = x.KETSECTION_C.Emp_No; return y; })).ToDataTable("FIXEDDEDUCTION"));
            ds.Tables.Add(list.SelectMany(x => x.KETSECTION_D.LeaveTypeList).ToDataTable("LEAVETYPE"));
            return ds;
        }
    }
}
