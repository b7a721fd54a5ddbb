/*
 * Holds three separate helpers for employee records. UpdateEmployeeFromResign reads the
 * progression row that matches an employee number and pay effective date. It copies that row's
 * job, organisation and salary columns onto a new Employee, then passes that object to three
 * EmployeeDAL updates over the instance's shared _dbConnect. GetPayrollPasswordUtils builds a
 * password-rule helper from the stored password settings and keeps it in the payrollPasswordUtils
 * field. NaturalStringComparer orders strings so that runs of digits compare by numeric value and
 * all other characters compare without regard to case.
 */
using EpayrollServiceLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class.Epayroll.WebDataClass;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Renci.SshNet;
using Newtonsoft.Json;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// The method neither opens nor closes a connection. Every DAL call receives the instance's
        /// _dbConnect exactly as the caller left it.
        /// </summary>
        public void UpdateEmployeeFromResign(string empNo, DateTime payEffDate, AccessToken accesstoken)
        {
            EmployeeProgressionDAL empProgressionDAL;
            Employee oEmployee;

            empProgressionDAL = new EmployeeProgressionDAL();
            oEmployee = new Employee();
            oEmployee.Progression = new EmployeeProgression();
            oEmployee.No = empNo;
            // LoadDataByResignDate receives only the Progression object, so the employee number
            // and date must be set on it rather than only on oEmployee.
            oEmployee.Progression.Employee.No = empNo;
            oEmployee.Progression.PayeffectiveDate = payEffDate;

            DataTable dt = empProgressionDAL.LoadDataByResignDate(oEmployee.Progression, _dbConnect);

            int employerCPF = 0;
            double NewBaseWage = 0;

            // If no row matches, the three updates below still run, using the Employee's
            // constructed values and a base wage of 0.
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first returned row is read, even when the query returns more than one.
                oEmployee.JobGrade.Value = dt.Rows[0]["JOBGRADE"].ToString();
                oEmployee.EmployeeCostCentre[0].CostCentre.Value = dt.Rows[0]["COST_CENTRE"].ToString();
                oEmployee.Department.Value = dt.Rows[0]["DEPARTMENT"].ToString();
                oEmployee.Category.Value = dt.Rows[0]["CATEGORY"].ToString();
                oEmployee.Occupation.Value = dt.Rows[0]["OCCUPATION"].ToString();
                oEmployee.Division.Value = dt.Rows[0]["DIVISION"].ToString();
                oEmployee.Section.Value = dt.Rows[0]["SECTION"].ToString();
                oEmployee.Grade.Value = dt.Rows[0]["GRADE"].ToString();
                oEmployee.Classification.Value = dt.Rows[0]["CLASSIFICATION_CODE"].ToString();
                oEmployee.Company.Code = dt.Rows[0]["COMPANYCODE"].ToString();
                // The country code comes from the access token, not from the loaded row.
                oEmployee.Company.CompanyCountry.Country.Code = accesstoken.Country;
                oEmployee.Progression.PROFESSION_CODE = dt.Rows[0]["PROFESSION_CODE"].ToString();
                oEmployee.Progression.JOB_BAND_CODE = dt.Rows[0]["JOB_BAND_CODE"].ToString();
                // JOBLEVEL is the only column that is trimmed before use.
                oEmployee.JobLevel.Value = dt.Rows[0]["JOBLEVEL"].ToString().Trim();
                oEmployee.Lastupdate_date = DateTime.Now;
                // A NULL or blank NEW_SALARY leaves NewBaseWage at 0. A value such as 3500.50
                // becomes 3500.5.
                if (!(dt.Rows[0]["NEW_SALARY"] is DBNull) && !string.IsNullOrWhiteSpace(dt.Rows[0]["NEW_SALARY"].ToString()))
                {
                    NewBaseWage = Convert.ToDouble(dt.Rows[0]["NEW_SALARY"]);
                }
            }

            EmployeeDAL empDAL = new EmployeeDAL();
            dt = null;

            // The three updates run in sequence on the same connection: employer CPF first, then
            // career attributes, then base wage.
            empDAL.UpdateEmployerCpfFromResign(oEmployee, _dbConnect);
            empDAL.UpdateEmployeeFromCareer(oEmployee, _dbConnect);
            empDAL.UpdateEmployeeBaseWageFromCareer(oEmployee.No, NewBaseWage, _dbConnect);
        }

        public WebUtil.PayrollPasswordUtils GetPayrollPasswordUtils(AccessToken accessToken)
        {
            // A new helper is built only while the field's _settingInitialize flag is false.
            // Otherwise the existing instance is returned as it is.
            if (!payrollPasswordUtils._settingInitialize)
            {
                Profile _profile = new Profile();

                PayPara1BAL _bal = new PayPara1BAL();
                _bal.LoadPasswordSetting(ref _profile, accessToken);
                PasswordSetting _p = _profile.PasswordSetting;

                // Each requirement flag is true only for the exact string "T". Any other value,
                // including "t" or null, gives false.
                payrollPasswordUtils = new WebUtil.PayrollPasswordUtils
                    (_p.MinLetters, _p.HasUpper == "T" ? true : false, _p.HasLower == "T" ? true : false
                    , _p.HasNumber == "T" ? true : false, _p.HasSymbol == "T" ? true : false);
            }
            return payrollPasswordUtils;
        }
        /// <summary>
        /// Example order: "file2" sorts before "file10", because the digit run "2" is shorter than
        /// "10". "abc" and "ABC" compare equal. Neither argument may be null, because Length is
        /// read directly.
        /// </summary>
        public sealed class NaturalStringComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                int ix = 0;
                int iy = 0;
                while (true)
                {
                    if (ix == x.Length)
                    {
                        // When x is used up, the result is 0 if y is also used up; otherwise x is
                        // a prefix of y and sorts first.
                        return iy == y.Length ? 0 : -1;
                    }
                    if (iy == y.Length)
                    {
                        return 1;
                    }
                    char chx = x[ix];
                    char chy = y[iy];
                    if (Char.IsDigit(chx) && Char.IsDigit(chy))
                    {
                        int zx = ix;
                        int zy = iy;

                        // These loops scan to the end of each digit run. zx and zy then point just
                        // past the run.
                        while (zx < x.Length && Char.IsDigit(x[zx]))
                            zx++;

                        while (zy < y.Length && Char.IsDigit(y[zy]))
                            zy++;

                        int lx = zx - ix;
                        int ly = zy - iy;
                        // A longer digit run counts as the larger number. Leading zeros add to the
                        // length, so "007" sorts after "7" and "a10" versus "a9" returns 2 - 1 =
                        // 1.
                        if (lx != ly)
                        {
                            return lx - ly;
                        }

                        // Runs of equal length are compared digit by digit, which matches numeric
                        // order. For example, "12" versus "19" returns '2' - '9' = -7. When the
                        // runs are equal, both indices end just past them and the outer loop
                        // continues.
                        while (ix < zx)
                        {
                            if (x[ix] != y[iy])
                                return x[ix] - y[iy];

                            ix++;
                            iy++;
                        }
                    }
                    else
                    {
                        // This path also handles a digit facing a non-digit. Those compare by
                        // upper-cased character code, so '1' sorts before 'A'.
                        int cmp = Char.ToUpperInvariant(chx).CompareTo(Char.ToUpperInvariant(chy));
                        if (cmp != 0)
                        {
                            return cmp;
                        }
                        ix++;
                        iy++;
                    }
                }
            }
        }
    }
}
