using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Malaysian income tax reports (EA form, e-Form, Section G appendix, PCB payment slip reply) and
    /// the EA benefit-in-kind entries (IncomeTaxReportDAL).
    /// </summary>
    public class IncomeTaxReportBAL : BaseBAL, IIncomeTaxReportBAL
    {
        public IncomeTaxReportBAL() { }

        public IncomeTaxReportBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        private void OpenConnection(AccessTokenDB accessTokenDB)
        {
            DbToken tok = MiscBAL.initsqlserverDbToken(accessTokenDB);
            dbconn = new DbConnect();
            dbconn.IsEncrypt = accessTokenDB.IsEncrypt;
            dbconn.OpenConnection(tok);
        }

        private void CheckError()
        {
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) throw new Exception(dbconn.ErrMsg.Trim());
        }

        private static void Named(DataSet ds, DataTable dt, string name)
        {
            dt.TableName = name;
            ds.Tables.Add(dt);
        }

        /// <summary>The company filter of the report queries: the chosen company, its quotes doubled for the IN list.</summary>
        private static void SetCompanyIn(Dictionary<string, object> param)
        {
            if (param.ContainsKey("CompanyIn")) return;
            object company = param.ContainsKey("CompanyCode") ? param["CompanyCode"] : param.ContainsKey("COMPANYCODE") ? param["COMPANYCODE"] : "";
            param.Add("CompanyIn", Convert.ToString(company).Replace("'", "''"));
        }

        /// <summary>The employees' default addresses ("Address"), as the payslip reads them.</summary>
        private DataTable GetAddress(DataTable dtEmp)
        {
            DataTable dt = new MultiCurrencyDAL().PaySlip_Get_Address(dbconn, dtEmp.AsEnumerable().Select(r => r["EMP_NO"].ToString().Trim()).Distinct().ToList());
            CheckError();
            return dt;
        }

        /// <summary>
        /// The EA form: the employees of the year ("Employee"), the EA form rows of the EAForm procedure
        /// ("Report"), the components of the EA lines by name, and the addresses ("Address").
        /// </summary>
        public DataSet PrepareReport(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                IncomeTaxReportDAL dal = new IncomeTaxReportDAL();
                SetCompanyIn(param);
                if (!param.ContainsKey("Period3")) param.Add("Period3", param["LoginYear"].ToString() + "12");
                DataSet ds = new DataSet();
                DataTable dtEmp = dal.GetEmp(dbconn, param);
                CheckError();
                Named(ds, dtEmp, "Employee");
                DataTable dtReport = new DataTable();
                dal.GetEAForm(dbconn, param, ref dtReport);
                CheckError();
                Named(ds, dtReport, "Report");
                Named(ds, dal.GetAllowance(dbconn, param), "Allowance");
                Named(ds, dal.GetOT(dbconn, param), "OT");
                Named(ds, dal.GetSF(dbconn, param), "SF");
                Named(ds, dal.GetRD(dbconn, param), "RD");
                Named(ds, dal.GetEPFEMPEE(dbconn, param), "EPFEMPEE");
                Named(ds, dal.GetSOCSOEMPEE(dbconn, param), "SOCSOEMPEE");
                Named(ds, dal.GetPCB(dbconn, param), "PCB");
                Named(ds, dal.GetCP38(dbconn, param), "CP38");
                Named(ds, dal.GetZAKAT(dbconn, param), "ZAKAT");
                Named(ds, dal.GetTaxExemption(dbconn, param), "TaxExemption");
                CheckError();
                Named(ds, GetAddress(dtEmp), "Address");
                return ds;
            }
            finally
            {
                CloseDB();
            }
        }

        public string EABenefit_GetByEmpNo(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                DataTable dt = new IncomeTaxReportDAL().EABenefit_GetByEmpNo(dbconn, param);
                CheckError();
                return ToJson(dt);
            }
            finally
            {
                CloseDB();
            }
        }

        public string GetAllowanceForBenefitInKind(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                DataTable dt = new IncomeTaxReportDAL().GetAllowanceForBenefitInKind(dbconn, param);
                CheckError();
                return ToJson(dt);
            }
            finally
            {
                CloseDB();
            }
        }

        public void EABenefit_Insert(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                new IncomeTaxReportDAL().EABenefit_Insert(dbconn, param);
                CheckError();
            }
            finally
            {
                CloseDB();
            }
        }

        public void EABenefit_Update(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                new IncomeTaxReportDAL().EABenefit_Update(dbconn, param);
                CheckError();
            }
            finally
            {
                CloseDB();
            }
        }

        public void EABenefit_Delete(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                new IncomeTaxReportDAL().EABenefit_Delete(dbconn, param);
                CheckError();
            }
            finally
            {
                CloseDB();
            }
        }

        public void EABenefitDetail_Insert(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                new IncomeTaxReportDAL().EABenefitDetail_Insert(dbconn, param);
                CheckError();
            }
            finally
            {
                CloseDB();
            }
        }

        public void EABenefitDetail_Delete(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                new IncomeTaxReportDAL().EABenefitDetail_Delete(dbconn, param);
                CheckError();
            }
            finally
            {
                CloseDB();
            }
        }

        public string EABenefitDetail_Get(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                DataTable dt = new IncomeTaxReportDAL().EABenefitDetail_Get(dbconn, param);
                CheckError();
                return ToJson(dt);
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// The benefit-in-kind checking report: the EA benefits ("EABenefitChecking") and their details
        /// ("EABenefitDetailChecking"), each when the list names it.
        /// </summary>
        public DataSet GetForBenefitInKindChecking(Dictionary<string, object> param, List<string> lst, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                IncomeTaxReportDAL dal = new IncomeTaxReportDAL();
                DataSet ds = new DataSet();
                if (lst.Contains("EABenefitChecking")) Named(ds, dal.GetForBenefitInKindChecking(dbconn, param), "EABenefitChecking");
                if (lst.Contains("EABenefitDetailChecking")) Named(ds, dal.GetForBenefitInKindDetails(dbconn, param), "EABenefitDetailChecking");
                CheckError();
                return ds;
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// Imports the year's EA benefits: the imported employees' benefits and details of the year are
        /// replaced by the rows of the file, in one transaction.
        /// </summary>
        public void ImportBenefitInKind(DataTable dt, AccessTokenDB accessTokenDB, EmployeeSearchParam obj)
        {
            try
            {
                OpenConnection(accessTokenDB);
                IncomeTaxReportDAL dal = new IncomeTaxReportDAL();
                dbconn.TransBegin();
                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "EmpCodeList", string.Join(",", dt.AsEnumerable().Select(r => r["EMPCODE"].ToString().Trim()).Distinct()) },
                    { dbconn.ParamSyntax + "YEAR", obj.Year }
                };
                dal.EABenefit_Delete_In(dbconn, param);
                CheckError();
                dal.EABenefit_Insert_Batch_MY(dbconn, dt);
                dbconn.TransCommit();
            }
            catch
            {
                if (dbconn.dbTrans != null) dbconn.TransRollback();
                throw;
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// Imports the year's benefit-in-kind details: the imported employees' details are replaced, and
        /// each detail amount is added to the employee's EA benefit (EA25AMT), in one transaction.
        /// </summary>
        public void ImportBenefitInKindDetail(DataTable dt, AccessTokenDB accessTokenDB, EmployeeSearchParam obj)
        {
            try
            {
                OpenConnection(accessTokenDB);
                IncomeTaxReportDAL dal = new IncomeTaxReportDAL();
                dbconn.TransBegin();
                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    { dbconn.ParamSyntax + "EmpCodeList", string.Join(",", dt.AsEnumerable().Select(r => r["EMPCODE"].ToString().Trim()).Distinct()) },
                    { dbconn.ParamSyntax + "YEAR", obj.Year }
                };
                dal.EABenefitDetail_Delete_In(dbconn, param);
                CheckError();
                dal.EABenefitDetail_Insert_Batch(dbconn, dt);
                foreach (DataRow dr in dt.Rows)
                {
                    dal.EABenefitDetail_Update_EABenefitEA25AMT(dbconn, dr);
                    CheckError();
                }
                dbconn.TransCommit();
            }
            catch
            {
                if (dbconn.dbTrans != null) dbconn.TransRollback();
                throw;
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>The description of an allowance code of the year ("" when there is none).</summary>
        public string GetAllowanceCodeByCodeAndYear(string Code, string Year, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                DataTable dt = new IncomeTaxReportDAL().GetAllowanceForBenefitInKind(dbconn, new Dictionary<string, object> { { dbconn.ParamSyntax + "LoginYear", Year } });
                CheckError();
                DataRow dr = dt.AsEnumerable().FirstOrDefault(r => r["ALLOW_CODE"].ToString().Trim() == (Code ?? "").Trim());
                return dr == null ? string.Empty : dr["DESC"].ToString();
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// The PCB payment slip reply: the tax transactions of the year ("Report"), the company's monthly
        /// receipts ("SLIPJWP") and the employees' addresses ("Address").
        /// </summary>
        public DataSet PrepareReportForSlipJawapanPCB(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                IncomeTaxReportDAL dal = new IncomeTaxReportDAL();
                SetCompanyIn(param);
                // The page names no pay code: the PCB codes, as the other PCB queries name them.
                if (string.IsNullOrEmpty(Convert.ToString(param["PAYCODE1"]))) { param["PAYCODE1"] = "PCB"; param["PAYCODE2"] = "CP39"; }
                DataSet ds = new DataSet();
                DataTable dtReport = dal.GetTransactionForSlipJawapan(dbconn, param);
                CheckError();
                // The page (its e-EA per employee) and GetAddress read the employee as EMP_NO.
                dtReport.Columns["EMPCODE"].ColumnName = "EMP_NO";
                Named(ds, dtReport, "Report");
                Named(ds, dal.GetSLIPJWP(dbconn, param), "SLIPJWP");
                CheckError();
                Named(ds, GetAddress(dtReport), "Address");
                return ds;
            }
            finally
            {
                CloseDB();
            }
        }

        public string GetSLIPJWP(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                DataTable dt = new IncomeTaxReportDAL().GetSLIPJWP(dbconn, param);
                CheckError();
                return ToJson(dt);
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>Saves the company's monthly receipts of the year, one row a month, in one transaction.</summary>
        public void SaveSLIPJWP(List<SLIPJWP> lstSLIPJWP, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                IncomeTaxReportDAL dal = new IncomeTaxReportDAL();
                dbconn.TransBegin();
                foreach (SLIPJWP s in lstSLIPJWP)
                {
                    dal.SaveSLIPJWP(dbconn, new Dictionary<string, object>
                    {
                        { dbconn.ParamSyntax + "YEAR", s.YEAR },
                        { dbconn.ParamSyntax + "DIGIT_M", s.DIGIT_M },
                        { dbconn.ParamSyntax + "MONTH", s.MONTH },
                        { dbconn.ParamSyntax + "NO_RESIT", s.NO_RESIT },
                        { dbconn.ParamSyntax + "DATE_RESIT", string.IsNullOrEmpty(s.DATE_RESIT) ? (object)DBNull.Value : s.DATE_RESIT },
                        { dbconn.ParamSyntax + "NO_RESIT_2", s.NO_RESIT_2 },
                        { dbconn.ParamSyntax + "DATE_RESIT_2", string.IsNullOrEmpty(s.DATE_RESIT_2) ? (object)DBNull.Value : s.DATE_RESIT_2 },
                        { dbconn.ParamSyntax + "NO_RESIT_3", s.NO_RESIT_3 },
                        { dbconn.ParamSyntax + "DATE_RESIT_3", string.IsNullOrEmpty(s.DATE_RESIT_3) ? (object)DBNull.Value : s.DATE_RESIT_3 },
                        { dbconn.ParamSyntax + "COMPANY_CODE", s.COMPANY_CODE }
                    });
                    CheckError();
                }
                dbconn.TransCommit();
            }
            catch
            {
                if (dbconn.dbTrans != null) dbconn.TransRollback();
                throw;
            }
            finally
            {
                CloseDB();
            }
        }

        public void DeleteSLIPJWP(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                new IncomeTaxReportDAL().DeleteSLIPJWP(dbconn, param);
                CheckError();
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// The e-Form (Borang E): the employees of the year ("EmpEForm"), the new hires ("NewHiredEmp"),
        /// the terminated ones ("TerminatedEmp", with their leave in "TerminatedEmpLeave") and the employees
        /// charged PCB in the year, with its sum ("Tax", the page's count of them).
        /// </summary>
        public EFormReturnTypes PrepareReportForEForm(Dictionary<string, object> param, List<string> lst, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                IncomeTaxReportDAL dal = new IncomeTaxReportDAL();
                SetCompanyIn(param);
                DataSet ds = new DataSet();
                Named(ds, dal.GetEmpForEForm(dbconn, param), "EmpEForm");
                Named(ds, dal.GetNewHiredEmpForEForm(dbconn, param), "NewHiredEmp");
                Named(ds, dal.GetTerminatedEmpForEForm(dbconn, param), "TerminatedEmp");
                Named(ds, dal.GetTerminatedEmpLeaveMYForEForm(dbconn, param), "TerminatedEmpLeave");
                Named(ds, dal.GetTaxForEFormA2(dbconn, param), "Tax");
                CheckError();
                EFormReturnTypes r = new EFormReturnTypes { ds = ds };
                if (lst.Any(x => x.StartsWith("Maklumat")))
                {
                    DataTable dtEmp = GetEFormDisketteEmployees(dal, param, ds.Tables["Tax"]);
                    // Each text file is BankSubmissionBAL's e-Form generator on the layout (OUT_D_D) of its own name.
                    foreach (string type in lst.Where(x => x.StartsWith("Maklumat")))
                    {
                        string generateType = type == "MaklumatDisketteMajikan" ? GenerateTypes.EFormMaklumatDisketteMajikan
                            : type == "MaklumatDiskettePekerja" ? GenerateTypes.EFormMaklumatDiskettePekerja : GenerateTypes.EFormMaklumatFillingPekerj;
                        Dictionary<string, object> p = new Dictionary<string, object>(param);
                        p["GenerateType"] = generateType;
                        p["CODE"] = generateType;
                        string text = new BankSubmissionBAL().Generate(p, new object[] { dtEmp }, accessTokenDB).ToString();
                        if (type == "MaklumatDisketteMajikan") r.sbDisketteMajikan = text;
                        else if (type == "MaklumatDiskettePekerja") r.sbDiskettePekerja = text;
                        else r.sbFillingPekerja = text;
                    }
                }
                return r;
            }
            finally
            {
                CloseDB();
            }
        }

        /// <summary>
        /// The employees of the e-CP8D text files, with the columns BankSubmissionBAL.ProcessDetailEFormDiskette reads:
        /// the year's employees of the Form E reference report (tax-by-employer flag and status under the detail's
        /// names), their year's PCB (the e-Form's "Tax" rows) and TP1 reliefs (CTP1A); an amount no query gives is 0.
        /// </summary>
        private DataTable GetEFormDisketteEmployees(IncomeTaxReportDAL dal, Dictionary<string, object> param, DataTable dtTax)
        {
            DataTable dt = dal.GetEmpForFormEReferenceReport(dbconn, param);
            CheckError();
            DataTable dtTP1A = dal.GetCTP1A(dbconn, param);
            CheckError();
            dt.Columns["IS_CP8D_TAX_ER"].ColumnName = "CTaxByEmployer";
            dt.Columns["EMPLOYEE_STATUS"].ColumnName = "EmployeeStatus";
            foreach (string c in new[] { "TOTAL_AMT", "EA_BENEFIT_EXC", "INCOME_TAX_PCB", "INCOME_TAX_CP38", "ZAKAT", "CSocsoAmount", "CDependentChild", "CChildRelief",
                "LIFE_STYLE", "EA17_AMT", "EA26_AMT", "CTP1A", "CTP1B", "TotalTax", "EA25_AMT", "EA51_AMT", "CEPFAmount" })
                dt.Columns.Add(new DataColumn(c, typeof(string)) { DefaultValue = "0" });
            foreach (DataRow dr in dt.Rows)
            {
                string empNo = dr["EMP_NO"].ToString().Trim();
                dr["INCOME_TAX_PCB"] = dtTax.AsEnumerable().Where(t => t["EMP_NO"].ToString().Trim() == empNo).Sum(t => Convert.ToDecimal(t["SUM_TAX_AMT"])).ToString("0.00");
                dr["CTP1A"] = dtTP1A.AsEnumerable().Where(t => t["EMPCODE"].ToString().Trim() == empNo).Sum(t => Convert.ToDecimal(t["AMOUNT"])).ToString();
            }
            return dt;
        }

        /// <summary>
        /// The Section G appendix: the tax-exempt items per employee ("Report"; the appendix or the
        /// checking layout by ReportType) and the employees' addresses ("Address").
        /// </summary>
        public DataSet PrepareReportForSectionGAppendix(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                OpenConnection(accessTokenDB);
                IncomeTaxReportDAL dal = new IncomeTaxReportDAL();
                SetCompanyIn(param);
                DataSet ds = new DataSet();
                DataTable dtReport = param.ContainsKey("ReportType") && param["ReportType"].ToString() == "Appendix"
                    ? dal.GetSectionGAppendixForAppendixReport(dbconn, param)
                    : dal.GetSectionGAppendix(dbconn, param);
                CheckError();
                Named(ds, dtReport, "Report");
                if (dtReport.Columns.Contains("EMP_NO")) Named(ds, GetAddress(dtReport), "Address");
                return ds;
            }
            finally
            {
                CloseDB();
            }
        }
    }
}
