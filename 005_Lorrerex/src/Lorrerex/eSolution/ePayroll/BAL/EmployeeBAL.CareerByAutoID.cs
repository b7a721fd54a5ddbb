/*
 * Fills a caller-supplied EmployeeProgression from one career row, reads a CPF reference for a
 * company and country, and decides from MVC setup rows whether an employee's tenure turns MVC on.
 * All three methods share the connection field zo: each opens the database only when zo is null
 * and, in that case alone, closes it in its finally block, so a caller that already holds a
 * connection keeps it open. LoadCareerByAutoID first reads the career row, then maps the common
 * columns, then the columns for each customization code and the MVC parameters, and last runs the
 * salary-range lookups. Those lookups read fields filled by the mapping, so that order must stay.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc;
using Lorrerex.Misc2;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        public void LoadCareerByAutoID(ref EmployeeProgression emppros, Profile profile, AccessToken accesstoken)
        {
            // The token is built before the try block, so an exception here happens before any
            // connection is opened and the finally block never runs.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeProgressionDAL empdal = new EmployeeProgressionDAL();
            MvcDAL mvcdal = new MvcDAL();
            EmploymentDAL emdal = new EmploymentDAL();
            PayPara1DAL paydal = new PayPara1DAL();
            WageHeaderDAL whdal = new WageHeaderDAL();
            CodeDAL codeDAL = new CodeDAL();
            DataTable dt = new DataTable();
            DataTable dtMvcAmt = new DataTable();
            DataTable dtScheme = new DataTable();
            DataTable dtTenure = new DataTable();
            DataTable dtMvc = new DataTable();
            DataTable dtTormenexMvcSalary = new DataTable();
            string tenureServTemp = "";
            string tenureCodeCheck = "";
            string tenureService = "";
            bool isManual = false;

            try
            {
                // When this call opens the connection, isManual records that, and the finally
                // block closes it again. IsEncrypt is copied from the token onto the connection
                // before any DAL call uses it.
                if(zo== null){
                    isManual = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }

                if(zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                // The company customization code is set on both emppros and its Esetup0 before
                // emppros is passed to LoadCareerDataByAutoID.
                emppros.Customize_Company = accesstoken.Customize_Company;
                emppros.Employee.Esetup0.Customize_Company = accesstoken.Customize_Company;
                dt = empdal.LoadCareerDataByAutoID(emppros, zo);

                // maxValue stays 0 unless the STE branch below runs. It is applied only later,
                // inside the MVC parameter block, so when no MVC parameters are found the
                // looked-up value is never used.
                double maxValue = 0;
                if(accesstoken.Customize_Company=="STE" && dt != null && dt.Rows.Count > 0)
                {
                    Code hodCode = new Code();
                    // The lookup key is the first row's JOBGRADE, trimmed. This is read straight
                    // from the row, before JobGrade is mapped onto the employee.
                    hodCode.Value = dt.Rows[0]["JOBGRADE"].ToString().Trim();
                    maxValue = codeDAL.GetMaxSalByCode(hodCode, zo);
                }

                // Only the first row is mapped, and any further rows are ignored. If no row comes
                // back, every property stays as the caller passed it, but the salary-range lookups
                // below still run on those values.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    // CODE is trimmed and upper-cased, so " abc " becomes "ABC".
                    emppros.Code = dr["CODE"].ToString().ToString().Trim().ToUpper();
                    // Each date follows the same rule. DBNull leaves the property unchanged. Blank
                    // text, or text exactly equal to "01/01/1900", gives new DateTime(), which is
                    // DateTime.MinValue. Anything else goes through Convert.ToDateTime. The
                    // "01/01/1900" check compares the value's text form, so it only matches when
                    // ToString yields exactly those characters.
                    if (!(dt.Rows[0]["PROGRESSION_DATE"] is DBNull))
                        emppros.ProgressionDate = !string.IsNullOrEmpty(dt.Rows[0]["PROGRESSION_DATE"].ToString().Trim()) ? dt.Rows[0]["PROGRESSION_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["PROGRESSION_DATE"]) : new DateTime();
                    if (!(dt.Rows[0]["PAY_EFFECTIVE_DATE"] is DBNull))
                        emppros.PayeffectiveDate = !string.IsNullOrEmpty(dt.Rows[0]["PAY_EFFECTIVE_DATE"].ToString().Trim()) ? dt.Rows[0]["PAY_EFFECTIVE_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["PAY_EFFECTIVE_DATE"]) : new DateTime();
                    if (!(dt.Rows[0]["INCRE_REVIEW_DATE"] is DBNull))
                        emppros.IncrementReviewDate = !string.IsNullOrEmpty(dt.Rows[0]["INCRE_REVIEW_DATE"].ToString().Trim()) ? dt.Rows[0]["INCRE_REVIEW_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["INCRE_REVIEW_DATE"]) : new DateTime();
                    if (!(dt.Rows[0]["NEXT_INCR_DATE"] is DBNull))
                        emppros.NextincrementDate = !string.IsNullOrEmpty(dt.Rows[0]["NEXT_INCR_DATE"].ToString().Trim()) ? dt.Rows[0]["NEXT_INCR_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["NEXT_INCR_DATE"]) : new DateTime();
                    emppros.Employee.Category.Value = dr["CATEGORY"].ToString().Trim();
                    emppros.Employee.Department.Value = dr["DEPARTMENT"].ToString().Trim();
                    emppros.Employee.Occupation.Value = dr["OCCUPATION"].ToString().Trim();
                    emppros.Employee.CostCenter.Value = dr["COST_CENTRE"].ToString().Trim();
                    emppros.Employee.Company.Code = dr["COMPANYCODE"].ToString().Trim();
                    emppros.Employee.Education.Value = dr["EDUCATION_CODE"].ToString().Trim();
                    emppros.Oldsalary = string.IsNullOrEmpty(dr["OLD_SALARY"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["OLD_SALARY"].ToString().Trim());
                    emppros.Incrementsalary = string.IsNullOrEmpty(dr["INCREMENT_AMT"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["INCREMENT_AMT"].ToString().Trim());
                    emppros.Newslary = string.IsNullOrEmpty(dr["NEW_SALARY"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["NEW_SALARY"].ToString().Trim());
                    emppros.GrossWage = string.IsNullOrEmpty(dr["GROSS_PAY"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["GROSS_PAY"].ToString().Trim());
                    emppros.Employee.Section.Value = dr["SECTION"].ToString().Trim();
                    emppros.Employee.JobGrade.Value = dr["JOBGRADE"].ToString().Trim();
                    emppros.Employee.Grade.Value = dr["GRADE"].ToString().Trim();
                    emppros.Employee.Division.Value = dr["DIVISION"].ToString().Trim();
                    emppros.SalaryType.Value = dr["SALTYPE"].ToString().Trim();
                    emppros.Percent = string.IsNullOrEmpty(dr["PERCENTAMT"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["PERCENTAMT"].ToString().Trim());
                    emppros.Employee.Classification.Value = dr["CLASSIFICATION_CODE"].ToString().Trim();
                    emppros.SalarRange.Value = dr["SALARY_SCALE"].ToString().Trim();
                    // Unlike the other dates, CREATION_DATE has no DBNull or blank guard, so the
                    // row must hold a parseable date or Convert.ToDateTime throws.
                    emppros.CreationDate = Convert.ToDateTime(dr["CREATION_DATE"].ToString());
                    emppros.Reason = dr["REASONS"].ToString().Trim();
                    emppros.Remark = dr["REMARKS"].ToString().Trim();
                    // A blank STEP gives 0. Otherwise Convert.ToInt32 takes the raw column value,
                    // for example "3" becomes 3.
                    emppros.SalaryStep = dr["STEP"].ToString().Trim() == string.Empty ? 0 : Convert.ToInt32(dr["STEP"]);
                    // The pay group is read only when the progression is flagged as an
                    // IsTORMENEXApplication record. Otherwise PayGroup.Code keeps its incoming
                    // value.
                    if (emppros.IsTORMENEXApplication)
                    {
                        emppros.Employee.PayGroup.Code = dr["PAY_GROUP"].ToString().Trim();
                    }


                    // The match on "MALAYSIA" is exact and case-sensitive. For any other login
                    // country, Branch and LocationCode are not touched.
                    if (emppros.Employee.Esetup0.LoginCountry == "MALAYSIA")
                    {
                        emppros.Employee.Branch.Value = dr["BRANCH"].ToString().Trim();
                        emppros.Employee.LocationCode.Value = dr["LOCATION"].ToString().Trim();
                    }



                    // These LORREVEX fields also feed the min and max salary lookup below, so this
                    // mapping has to run first.
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        emppros.OldOccupation = dr["OLD_OCCUPATION"].ToString().Trim();
                        emppros.OldCostCenter = dr["OLD_COST_CENTRE"].ToString().Trim();
                        emppros.ComputedAmount = string.IsNullOrEmpty(dr["COMPUTED_AMT"].ToString().Trim()) ? 0 : Convert.ToDecimal(dr["COMPUTED_AMT"].ToString().Trim());
                        emppros.Scheme = dr["SCHEME"].ToString().Trim();
                        emppros.EmploymentType = dr["EMPLOYMENT_TYPE"].ToString().Trim();
                        emppros.WorkGroup = dr["WORKGROUP"].ToString().Trim();
                        // The two AWS dates follow the same DBNull, blank and "01/01/1900" rules
                        // as the dates above.
                        if (!(dt.Rows[0]["AWS_DATE"] is DBNull))
                            emppros.AWS_DATE = !string.IsNullOrEmpty(dt.Rows[0]["AWS_DATE"].ToString().Trim()) ? dt.Rows[0]["AWS_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["AWS_DATE"]) : new DateTime();
                        if (!(dt.Rows[0]["NEXT_AWS_DATE"] is DBNull))
                            emppros.NEXT_AWS_DATE = !string.IsNullOrEmpty(dt.Rows[0]["NEXT_AWS_DATE"].ToString().Trim()) ? dt.Rows[0]["NEXT_AWS_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dt.Rows[0]["NEXT_AWS_DATE"]) : new DateTime();
                        emppros.ProgressionType = dr["PRO_TYPE"].ToString().Trim();
                    }


                    // JobLevel is mapped for every customization code, so the row must always
                    // contain a JOBLEVEL column or the indexer throws.
                    emppros.Employee.JobLevel.Value = dr["JOBLEVEL"].ToString().Trim();
                    if (emppros.IsTORMENEXApplication)
                    {
                        // The twelve EXTRA_SALARY columns fill Allow1 through Allow12 in order,
                        // and blank values become 0. They are read only under the same
                        // IsTORMENEXApplication flag as the pay group.
                        emppros.Allow1 = string.IsNullOrEmpty(dr["EXTRA_SALARY1"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY1"].ToString().Trim());
                        emppros.Allow2 = string.IsNullOrEmpty(dr["EXTRA_SALARY2"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY2"].ToString().Trim());
                        emppros.Allow3 = string.IsNullOrEmpty(dr["EXTRA_SALARY3"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY3"].ToString().Trim());
                        emppros.Allow4 = string.IsNullOrEmpty(dr["EXTRA_SALARY4"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY4"].ToString().Trim());
                        emppros.Allow5 = string.IsNullOrEmpty(dr["EXTRA_SALARY5"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY5"].ToString().Trim());
                        emppros.Allow6 = string.IsNullOrEmpty(dr["EXTRA_SALARY6"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY6"].ToString().Trim());
                        emppros.Allow7 = string.IsNullOrEmpty(dr["EXTRA_SALARY7"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY7"].ToString().Trim());
                        emppros.Allow8 = string.IsNullOrEmpty(dr["EXTRA_SALARY8"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY8"].ToString().Trim());
                        emppros.Allow9 = string.IsNullOrEmpty(dr["EXTRA_SALARY9"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY9"].ToString().Trim());
                        emppros.Allow10 = string.IsNullOrEmpty(dr["EXTRA_SALARY10"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY10"].ToString().Trim());
                        emppros.Allow11 = string.IsNullOrEmpty(dr["EXTRA_SALARY11"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY11"].ToString().Trim());
                        emppros.Allow12 = string.IsNullOrEmpty(dr["EXTRA_SALARY12"].ToString().Trim()) ? 0 : Convert.ToDouble(dr["EXTRA_SALARY12"].ToString().Trim());
                    }
                    // MVC parameters are loaded by profile, not from the career row. The scheme,
                    // method, cap, rounding and default percentage all come from the first
                    // parameter row.
                    dtMvc = paydal.LoadMVCParamByCountryAndCompany(profile, zo);
                    if (dtMvc != null && dtMvc.Rows.Count > 0)
                    {
                        emppros.Mvc.mvcscheme = dtMvc.Rows[0]["MVC"].ToString().Trim();
                        emppros.Mvc.mvcmethod = dtMvc.Rows[0]["CODE9"].ToString().Trim();
                        emppros.Mvc.nvcmax = string.IsNullOrEmpty(dtMvc.Rows[0]["NVCCAP"].ToString().Trim()) ? 0 : Convert.ToDouble(dtMvc.Rows[0]["NVCCAP"]);
                        emppros.Mvc.smvcround = dtMvc.Rows[0]["NVCROUND"].ToString().Trim();
                        emppros.Mvc.mvcdefault = string.IsNullOrEmpty(dtMvc.Rows[0]["DEF_MVCP"].ToString().Trim()) ? 0 : Convert.ToDouble(dtMvc.Rows[0]["DEF_MVCP"]);
                        emppros.Aipercent = string.IsNullOrEmpty(dr["AIPERCENT"].ToString()) ? 0 : Convert.ToDouble(dr["AIPERCENT"]);
                        emppros.Nvcpercent = string.IsNullOrEmpty(dr["NVCPERCENT"].ToString()) ? 0 : Convert.ToDouble(dr["NVCPERCENT"]);
                        emppros.Annualinc = string.IsNullOrEmpty(dr["ANNUALINC"].ToString()) ? 0 : Convert.ToDouble(dr["ANNUALINC"]);
                        emppros.Nvc = string.IsNullOrEmpty(dr["NVC"].ToString()) ? 0 : Convert.ToDouble(dr["NVC"]);
                        emppros.Nvcmax = string.IsNullOrEmpty(dr["NVCMAX"].ToString()) ? 0 : Convert.ToDouble(dr["NVCMAX"]);
                        emppros.Nvcaccum = string.IsNullOrEmpty(dr["NVCACCUM"].ToString()) ? 0 : Convert.ToDouble(dr["NVCACCUM"]);

                        // For this customization, the cap found earlier from JOBGRADE replaces
                        // both the NVCCAP parameter and the row's NVCMAX. For example, NVCCAP 500
                        // and a looked-up 800 leave both values at 800.
                        if (accesstoken.Customize_Company == "STE")
                        {
                            emppros.Mvc.nvcmax = maxValue;
                            emppros.Nvcmax = maxValue;
                        }
                    }

                    if (accesstoken.Customize_Company == "ZENNETOR")
                    {
                        emppros.PROFESSION_CODE = dr["PROFESSION_CODE"].ToString().Trim();
                        emppros.JOB_BAND_CODE = dr["JOB_BAND_CODE"].ToString().Trim();
                        emppros.FTE_EMP_TYPE = dr["FTE_EMP_TYPE"].ToString().Trim();
                        emppros.FTE_INC_TYPE = dr["FTE_INC_TYPE"].ToString().Trim();
                        // The FTE amounts and hours are parsed as decimals, and blank text gives
                        // 0.
                        emppros.FTE_INC_AMT = string.IsNullOrEmpty(dr["FTE_INC_AMT"].ToString().Trim()) ? 0 : Convert.ToDecimal(dr["FTE_INC_AMT"].ToString().Trim());
                        emppros.FTE_NEW_SAL = string.IsNullOrEmpty(dr["FTE_NEW_SAL"].ToString().Trim()) ? 0 : Convert.ToDecimal(dr["FTE_NEW_SAL"].ToString().Trim());
                        emppros.FTE_OLD_SAL = string.IsNullOrEmpty(dr["FTE_OLD_SAL"].ToString().Trim()) ? 0 : Convert.ToDecimal(dr["FTE_OLD_SAL"].ToString().Trim());
                        emppros.FTE_PT_HR = string.IsNullOrEmpty(dr["FTE_PT_HR"].ToString().Trim()) ? 0 : Convert.ToDecimal(dr["FTE_PT_HR"].ToString().Trim());
                        emppros.FTE_FT_HR = string.IsNullOrEmpty(dr["FTE_FT_HR"].ToString().Trim()) ? 0 : Convert.ToDecimal(dr["FTE_FT_HR"].ToString().Trim());
                        emppros.CUSTOM1 = dr["CUSTOM1"].ToString().Trim();
                        emppros.CUSTOM2 = dr["CUSTOM2"].ToString().Trim();
                    }

                    if (accesstoken.Customize_Company == "AAPC" || accesstoken.Customize_Company == "DRAVOVEX")
                    {
                       // Both customization codes share this single REF_SALARY mapping.
                       emppros.RefSalary = string.IsNullOrEmpty(dr["REF_SALARY"].ToString().Trim()) ? 0 : Convert.ToDecimal(dr["REF_SALARY"].ToString().Trim());
                    }

                    if (emppros.Employee.IsEmsSubCode)
                    {
                       // SubCode is read only when the employee uses EMS sub-codes, so the
                       // SUB_PRO_CODE column is needed only in that case.
                       emppros.SubCode = dr["SUB_PRO_CODE"].ToString().Trim();
                    }

                    // TIME_STAMP is copied only when the query returned that column. The cast
                    // expects the cell to hold a byte array.
                    if (dt.Columns.Contains("TIME_STAMP")) emppros.Timestamp = (byte[])dr["TIME_STAMP"];
                }

                // This range lookup is outside the row check, so with no career row it uses
                // whatever SalarRange.Value the caller supplied.
                if (accesstoken.Customize_Company == "ZENNETOR")
                {
                    CodeDAL cDAL = new CodeDAL();
                    Code c = new Code();
                    c.Value = emppros.SalarRange.Value;
                    // The range is keyed on the salary scale mapped above. Only the first matching
                    // row is used, and blank MINSAL or MAXSAL gives 0.
                    DataTable salRangeDT = cDAL.CheckSalaryRange(c, zo);
                    if (salRangeDT != null && salRangeDT.Rows.Count > 0)
                    {
                        double minSalary = string.IsNullOrEmpty(salRangeDT.Rows[0]["MINSAL"].ToString()) ? 0 :
                                           Convert.ToDouble(salRangeDT.Rows[0]["MINSAL"]);
                        double maxSalary = string.IsNullOrEmpty(salRangeDT.Rows[0]["MAXSAL"].ToString()) ? 0 :
                                           Convert.ToDouble(salRangeDT.Rows[0]["MAXSAL"]);
                        // The limits are stored as text with two decimals and group separators.
                        // For example, 2500 becomes "2,500.00" under a culture that uses commas
                        // for grouping.
                        emppros.MaxSalary = string.Format("{0:n2}", maxSalary);
                        emppros.MinSalary = string.Format("{0:n2}", minSalary);
                    }
                }

                // The LORREVEX range is keyed on employment type, scheme, occupation, education and
                // department, all taken from the fields mapped earlier.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    WageHeaderDAL wDAL = new WageHeaderDAL();
                    WageHeader whAdd = new WageHeader();
                    whAdd.EMPLOYMENT_TYPE = emppros.EmploymentType;
                    whAdd.SCHEME = emppros.Scheme;
                    whAdd.OCCUPATION_CODE = emppros.Employee.Occupation.Value;
                    whAdd.EDUCATION_CODE = emppros.Employee.Education.Value;
                    whAdd.DEPARTMENT = emppros.Employee.Department.Value;

                    // Only the first matching wage-header row is used. Blank MIN_AMT or MAX_AMT
                    // gives 0, and the results are formatted with two decimals in the same way as
                    // the other range above.
                    DataTable minmaxDt = wDAL.GetMaxAndMinByOcuupationAndEmploymentAndSchemeAndDepartment(whAdd, zo);
                    if (minmaxDt != null && minmaxDt.Rows.Count > 0)
                    {
                        double minSalary = string.IsNullOrEmpty(minmaxDt.Rows[0]["MIN_AMT"].ToString()) ? 0 :
                                           Convert.ToDouble(minmaxDt.Rows[0]["MIN_AMT"]);
                        double maxSalary = string.IsNullOrEmpty(minmaxDt.Rows[0]["MAX_AMT"].ToString()) ? 0 :
                                           Convert.ToDouble(minmaxDt.Rows[0]["MAX_AMT"]);
                        emppros.MaxSalary = string.Format("{0:n2}", maxSalary);
                        emppros.MinSalary = string.Format("{0:n2}", minSalary);
                    }
                }


                // This mapping needs the career row, so it repeats the row check and also reads
                // the supervisor's name into DESC.
                if (accesstoken.Customize_Company == "CHEERS" && dt != null && dt.Rows.Count > 0)
                {
                    emppros.Employee.SupervisorCode.Value = dt.Rows[0]["SUPERVISOR_CODE"].ToString().Trim();
                    emppros.Employee.SupervisorCode.DESC = dt.Rows[0]["SUPERVISOR_NAME"].ToString().Trim();
                }

            }
            catch (Exception e)
            {
                // Any failure goes back to the caller, and the finally block still runs, so
                // emppros may already hold part of the mapped values.
                throw e;
            }
            finally
            {
                // The connection is closed only when this call opened it. A connection the caller
                // opened stays open.
                if (isManual)
                {
                    CloseDB();
                }
            }
        }

        public string GetCPFReferenceByCompanyCountry(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {

            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            StatutoryDAL StatutoryDAL = new StatutoryDAL();
            bool isManual = false;

            try
            {
                if(zo== null){
                    isManual = true;
                    OpenDB(dbToken);
                }
                System.Data.DataTable dt = new System.Data.DataTable();

                // The statutory row is looked up by company. The country used is whatever the
                // Company object or the DAL supplies.
                dt = StatutoryDAL.LoadbyCompanyandCountry(company, zo);

                // Only the first row's TRANSVALUE is returned. With no rows, or a null table, the
                // result is an empty string, not null.
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt.Rows[0]["TRANSVALUE"].ToString();

                }

                return "";

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The returns inside the try block still pass through this finally block, so a
                // connection opened here is closed on every path.
                if(isManual){
                    CloseDB();
                }
            }

        }

        /// <summary>
        /// Returns true only when a tenure row is switched on for the employee's current tenure
        /// code. Through dtCat it also hands back the category rows of the same MVC setup.
        /// </summary>
        public bool IsTormenexMvcSetting(ref DataTable dtCat, Profile profile, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.MvcDAL mvcdal = new Lorrerex.eSolution.ePayroll.DAL.MvcDAL();
            Lorrerex.eSolution.ePayroll.DAL.EmploymentDAL emdal = new Lorrerex.eSolution.ePayroll.DAL.EmploymentDAL();
            DataTable dt_MVC = new DataTable();
            // dtCat is replaced before the try block. If the profile has no MVC rows, the caller
            // gets back a new table with no columns and false.
            dtCat = new DataTable();
            DataTable dtTenureMVC = new DataTable();
            DataTable dtCurrentTenure = new DataTable();
            string currentTenure = "";
            bool isManual = false;

            try
            {
                if (zo == null)
                {
                    isManual = true;
                    OpenDB(dbToken);
                }

                dt_MVC = mvcdal.LoadTormenexMvcByProfileCode(profile, zo);

                if(dt_MVC == null || dt_MVC.Rows.Count == 0)
                    return false;

                // Rows are split by CODETYPE: 'C' rows go back to the caller as categories, and
                // 'T' rows are matched against tenure. A filter that selects no rows
                // gives an empty table with the same columns.
                DataRow[] catRows = dt_MVC.Select("CODETYPE = 'C'");
                DataRow[] tenureRows = dt_MVC.Select("CODETYPE = 'T'");
                // The Clone fallback is needed because CopyToDataTable throws when given an empty
                // sequence.
                dtCat = catRows.Length > 0 ? catRows.CopyToDataTable() : dt_MVC.Clone();
                dtTenureMVC = tenureRows.Length > 0 ? tenureRows.CopyToDataTable() : dt_MVC.Clone();


                // Tenure is read for profile.EmpPros.Employee, so the profile must carry a
                // progression with an employee.
                dtCurrentTenure = emdal.GetTenureServiceByEmpNo(profile.EmpPros.Employee, zo)   ;

                if (dtCurrentTenure != null && dtCurrentTenure.Rows.Count > 0)
                {
                    // A blank TENURE_SERV skips the loop and gives false.
                    currentTenure = dtCurrentTenure.Rows[0]["TENURE_SERV"].ToString().Trim();
                    if (currentTenure != string.Empty)
                    {
                        // The scan stops at the first tenure row whose MVC_AMT is exactly "1" and
                        // whose MVC_CODE equals the current tenure. For example, with tenure
                        // "T05", a row "T05" with MVC_AMT "1" returns true, while the same code
                        // with MVC_AMT "0" is passed over.
                        for (int i = 0; i < dtTenureMVC.Rows.Count; i++)
                        {
                            string mvc = dtTenureMVC.Rows[i]["MVC_AMT"].ToString().Trim();
                            string tenurecode = dtTenureMVC.Rows[i]["MVC_CODE"].ToString().Trim();
                            if (mvc == "1")
                            {
                                if (currentTenure == tenurecode)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                }

                // False is returned when no tenure row matched, when no tenure record was found,
                // or when there are no 'T' rows. dtCat is still filled with the category rows in
                // these cases.
                return false;

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (isManual)
                {
                    CloseDB();
                }
            }

        }

    }
}
