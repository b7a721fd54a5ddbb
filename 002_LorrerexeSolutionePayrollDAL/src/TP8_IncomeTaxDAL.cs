using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Indonesian income tax (SPT 1721, 1721-A1/A2, bukti potong) for IncomeTaxIndoBAL, over a Linkobject
    /// (company, period, year and the user's queries) instead of the BO objects. The forms' own tables
    /// (INDO1721_A1 withholder detail, INDO1721_A2 family amounts, SYSPAY user settings) are read and
    /// written here; the statements that stand in the other DAL classes are reused for the rest.
    /// </summary>
    public class TP8_IncomeTaxDAL
    {
        Dictionary<string, object> param;

        #region Link object
        Query LinkQuery(Linkobject obj)
        {
            return new Query { XQuery = obj.XQuery, UQuery = obj.UQuery, WageQuery = obj.WageQuery };
        }

        Period LinkPeriod(Linkobject obj)
        {
            string strPeriod = obj.Period.ToString().Trim();
            return new Period
            {
                Value = strPeriod,
                Year = obj.YEAR.ToString().Trim() != string.Empty ? obj.YEAR.ToString().Trim() : (strPeriod.Length >= 4 ? strPeriod.Substring(0, 4) : string.Empty),
                Month = strPeriod.Length >= 6 ? strPeriod.Substring(4, 2) : string.Empty
            };
        }

        DataTable Fill(string sql, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        void Execute(string sql, DbConnect dbconn)
        {
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                param = null;
            }
        }

        /// <summary>
        /// RowNum numbers the rows from 1, for the BAL to pad into RowNo.
        /// </summary>
        DataTable AddRowNum(DataTable dt)
        {
            dt.Columns.Add("RowNum", typeof(int));
            for (int i = 0; i < dt.Rows.Count; i++)
                dt.Rows[i]["RowNum"] = i + 1;
            return dt;
        }
        #endregion

        #region User settings
        public DataTable getUserAccess(LinkToken linkToken, DbConnect dbconn)
        {
            string sql = @"select LogOnPeriod, CompanyCode, IsHideWage, cQuery, cOpsQuery, FilePath from SYSPAY where UserID = @UserID";
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "UserID", linkToken.User.ToString().Trim() } };
            return Fill(sql, dbconn);
        }

        public DataTable SavePath(Linkobject linkObj, DbConnect dbconn, string UIDID)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "FilePath", linkObj.Path.ToString().Trim() }, { dbconn.ParamSyntax + "UserID", UIDID } };
            Execute(@"update SYSPAY set FilePath = @FilePath where UserID = @UserID", dbconn);
            return getUserAccess(new LinkToken { User = UIDID }, dbconn);
        }
        #endregion

        #region Company and employee lists
        public DataTable loadCompanyList_TP8(Linkobject obj, DbConnect dbconn)
        {
            param = new Dictionary<string, object>();
            return Fill(@"select CompanyCode, CompanyName from COMPANIES order by CompanyCode", dbconn);
        }

        public DataTable LoadCompanyCode(Linkobject obj, DbConnect dbconn)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "CompanyCode", obj.CCode.ToString().Trim() } };
            return Fill(@"select CompanyCode, CompanyName from COMPANIES where @CompanyCode = '' or CompanyCode = @CompanyCode order by CompanyCode", dbconn);
        }

        public DataTable LoadEmpList(Linkobject linkObj, DbConnect dbconn)
        {
            string sql = @"select EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME from EMPLOYEE where EMPLOYEE.COMPANY_CODE = @CompanyCode
 " + linkObj.UQuery + @"
 " + linkObj.XQuery + @"
 order by EMPLOYEE.EMP_NO";
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "CompanyCode", linkObj.CCode.ToString().Trim() } };
            return Fill(sql, dbconn);
        }
        #endregion

        #region SSP and company details
        public double LoadGrossByCompanyAndPeriod(Linkobject linkObj, DbConnect dbconn)
        {
            return new EmployeeDAL().LoadGrossByCompanyAndPeriod(LinkPeriod(linkObj), new Company { Code = linkObj.CCode.ToString().Trim() }, LinkQuery(linkObj), dbconn);
        }

        public DataTable LoadTransValuebyCompanyandStatutoryCode(Linkobject linkObj, DbConnect dbconn)
        {
            return new StatutoryDAL().LoadTransValuebyCompanyandStatutoryCode(linkObj.CCode.ToString().Trim(), "NPWP", dbconn);
        }

        public string LoadNamebyCode(Linkobject linkObj, DbConnect dbconn)
        {
            return new CompanyDAL().LoadNamebyCode(new Company { Code = linkObj.CCode.ToString().Trim() }, dbconn);
        }

        public DataTable LoadAddressByCompamy(Linkobject linkObj, DbConnect dbconn)
        {
            return new AddressDAL().LoadAddressByCompamy(new Company { Code = linkObj.CCode.ToString().Trim() }, dbconn);
        }
        #endregion

        #region Daftar bukti pemotongan PPh 21/26
        public DataTable Load_Daftar_Bukti_PPh_2126(Linkobject obj, DbConnect dbconn)
        {
            return Load_Daftar_Bukti_PPh_2126(obj.Period.ToString().Trim(), obj.CCode.ToString().Trim(), dbconn);
        }

        /// <summary>
        /// One row per employee of the company with income tax (INCO) in the period: NOMOR2 is the slip's
        /// running number, NOMOR is left for the BAL to build, CODEPAJAK holds the tenure of service
        /// (EMPLOYMT) the BAL maps to its tax object code.
        /// </summary>
        public DataTable Load_Daftar_Bukti_PPh_2126(string period, string cCode, DbConnect dbconn)
        {
            string sql = @"select CAST('' AS NVARCHAR(50)) AS NOMOR,
 RIGHT('000000' + CONVERT(VARCHAR, row_number() over(order by EMPLOYEE.EMP_NO)), 7) AS NOMOR2,
 RTRIM(EMPLOYEE.EMP_NO) AS EMP_NO, EMPLOYEE.EMP_NAME AS NAMA, REPLACE(EMPLOYEE.INCOME_TAX_AC_NO, '.', '') AS NPWP,
 (select top 1 E.TENURE_SERV from EMPLOYMT E where E.EMP_NO = EMPLOYEE.EMP_NO and E.EFFECTIVE_DATE <= @enddate order by E.EFFECTIVE_DATE desc) AS CODEPAJAK,
 ISNULL((select SUM(ISNULL(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) from P_HTRX T1 where T1.PAYCODE = 'Gross_wage'
 and T1.EMPCODE = EMPLOYEE.EMP_NO and T1.PERIOD = @period and ISNULL(T1.TRIAL_RUN, '') <> 'T'), 0) AS BRUTO,
 ABS(ISNULL((select SUM(ISNULL(" + Query.Decrypt("T1.AMT_EE", dbconn.IsEncrypt) + @",0)) from P_HTRX T1 where T1.PAYCODE = 'INCO'
 and T1.EMPCODE = EMPLOYEE.EMP_NO and T1.PERIOD = @period and ISNULL(T1.TRIAL_RUN, '') <> 'T'), 0)) AS PPH
 from EMPLOYEE
 where EMPLOYEE.COMPANY_CODE = @company
 and EMPLOYEE.EMP_NO in (select EMPCODE from P_HTRX where PAYCODE = 'INCO' and PERIOD = @period and ISNULL(TRIAL_RUN, '') <> 'T')
 order by EMPLOYEE.EMP_NO";

            DateTime monthStart = new DateTime(Convert.ToInt32(period.Substring(0, 4)), Convert.ToInt32(period.Substring(4, 2)), 1);
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "period", period },
                { dbconn.ParamSyntax + "company", cCode },
                { dbconn.ParamSyntax + "enddate", monthStart.AddMonths(1).AddDays(-1) }
            };
            return Fill(sql, dbconn);
        }
        #endregion

        #region Form 1721 / 1721-I / 1721-II
        public DataTable LoadGrossWageandIncobyTenureServiceandQueryandPeriod(Code tenureService, Linkobject obj, DbConnect dbconn)
        {
            return new EmployeeDAL().LoadGrossWageandIncobyTenureServiceandQueryandPeriod(tenureService, LinkQuery(obj), LinkPeriod(obj), dbconn);
        }

        public DataTable LoadForm1721_I(Linkobject obj, DbConnect dbconn)
        {
            return new EmployeeDAL().LoadWagesbyQueryandPeriod(LinkQuery(obj), LinkPeriod(obj), dbconn);
        }

        public DataTable LoadForm1721_II_Resign(Linkobject obj, DbConnect dbconn)
        {
            return new EmployeeDAL().LoadTerminatedEmployeebyQueryandPeriod(LinkQuery(obj), LinkPeriod(obj), dbconn);
        }

        public DataTable LoadForm1721_II_NewJoin(Linkobject obj, DbConnect dbconn)
        {
            return new EmployeeDAL().LoadNewEmployeebyQueryandPeriod(LinkQuery(obj), LinkPeriod(obj), dbconn);
        }

        public DataTable LoadForm1721_II_StuffNPWP(Linkobject obj, DbConnect dbconn)
        {
            return new EmployeeDAL().LoadNewTaxAccountEmployeebyQueryandPeriod(LinkQuery(obj), LinkPeriod(obj), dbconn);
        }
        #endregion

        #region Form 1721-A1
        public DataTable LoadForm1721_A1(Linkobject obj, DbConnect dbconn)
        {
            return AddRowNum(new EmployeeDAL().LoadTaxAmountbyQueryandPeriod(LinkQuery(obj), LinkPeriod(obj), dbconn, "A1"));
        }

        /// <summary>
        /// The withholder (pemotong) of the company the form picks (EMP_NO carries its code there, else the
        /// session company) for the year.
        /// </summary>
        public DataTable LoadPemotongDetail_1721_A1(Linkobject obj, DbConnect dbconn)
        {
            string company = obj.EMP_NO.ToString().Trim() != string.Empty ? obj.EMP_NO.ToString().Trim() : obj.CCode.ToString().Trim();
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "company", company }, { dbconn.ParamSyntax + "year", obj.YEAR.ToString().Trim() } };
            return Fill(@"select COMPANY_CODE, [YEAR], NPWP_PEMOTONG, NAME_PEMOTONG, DATE_TANGGAL from INDO1721_A1 where COMPANY_CODE = @company and [YEAR] = @year", dbconn);
        }

        public void Delete1721_A1(BenefitAmt obj, DbConnect dbconn)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "company", obj.COMPANYCODE.ToString().Trim() }, { dbconn.ParamSyntax + "year", obj.YEARS.ToString().Trim() } };
            Execute(@"delete from INDO1721_A1 where COMPANY_CODE = @company and [YEAR] = @year", dbconn);
        }

        public void Insert1721_A1(BenefitAmt obj, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "company", obj.COMPANYCODE.ToString().Trim() },
                { dbconn.ParamSyntax + "year", obj.YEARS.ToString().Trim() },
                { dbconn.ParamSyntax + "npwp", obj.PEMOTONG_NPWP.ToString().Trim() },
                { dbconn.ParamSyntax + "name", obj.PEMOTONG_NAME.ToString().Trim() },
                { dbconn.ParamSyntax + "date", Convert.ToDateTime(obj.DATE_TANGGAL.ToString().Trim()) },
                { dbconn.ParamSyntax + "userid", obj.USER_ID.ToString().Trim() }
            };
            Execute(@"insert into INDO1721_A1 (COMPANY_CODE, [YEAR], NPWP_PEMOTONG, NAME_PEMOTONG, DATE_TANGGAL, USER_ID)
 values (@company, @year, @npwp, @name, @date, @userid)", dbconn);
        }
        #endregion

        #region Form 1721-A2
        public DataTable LoadForm1721_A2(Linkobject obj, DbConnect dbconn)
        {
            return AddRowNum(new EmployeeDAL().LoadTaxAmountbyQueryandPeriod(LinkQuery(obj), LinkPeriod(obj), dbconn, "A2"));
        }

        /// <summary>
        /// The family and benefit amounts kept for form 1721-A2 in the year: one employee's (EMP_NO) or,
        /// with EMP_NO empty, everyone's.
        /// </summary>
        public DataTable LoadTemp1721_A2(Linkobject obj, DbConnect dbconn)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "empno", obj.EMP_NO.ToString().Trim() }, { dbconn.ParamSyntax + "year", obj.YEAR.ToString().Trim() } };
            return Fill(@"select EMP_NO, [YEAR], COMPANY_CODE, WIFE, CHILD, BENEFIT, STRUCTURE, RICE, COURSE, OTHERS from INDO1721_A2
 where [YEAR] = @year and (@empno = '' or EMP_NO = @empno) order by EMP_NO", dbconn);
        }

        public void Delete1721_A2(BenefitAmt obj, DbConnect dbconn)
        {
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "empno", obj.EMP_NO.ToString().Trim() }, { dbconn.ParamSyntax + "year", obj.YEARS.ToString().Trim() } };
            Execute(@"delete from INDO1721_A2 where EMP_NO = @empno and [YEAR] = @year", dbconn);
        }

        public void Insert1721_A2(BenefitAmt obj, DbConnect dbconn)
        {
            param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "empno", obj.EMP_NO.ToString().Trim() },
                { dbconn.ParamSyntax + "year", obj.YEARS.ToString().Trim() },
                { dbconn.ParamSyntax + "company", obj.COMPANYCODE.ToString().Trim() },
                { dbconn.ParamSyntax + "wife", Convert.ToDecimal(obj.WIFE) },
                { dbconn.ParamSyntax + "child", Convert.ToDecimal(obj.CHILD) },
                { dbconn.ParamSyntax + "benefit", Convert.ToDecimal(obj.BENEFIT) },
                { dbconn.ParamSyntax + "structure", Convert.ToDecimal(obj.STRUCTURE) },
                { dbconn.ParamSyntax + "rice", Convert.ToDecimal(obj.RICE) },
                { dbconn.ParamSyntax + "course", Convert.ToDecimal(obj.COURSE) },
                { dbconn.ParamSyntax + "others", Convert.ToDecimal(obj.OTHERS) }
            };
            Execute(@"insert into INDO1721_A2 (EMP_NO, [YEAR], COMPANY_CODE, WIFE, CHILD, BENEFIT, STRUCTURE, RICE, COURSE, OTHERS)
 values (@empno, @year, @company, @wife, @child, @benefit, @structure, @rice, @course, @others)", dbconn);
        }
        #endregion
    }
}
