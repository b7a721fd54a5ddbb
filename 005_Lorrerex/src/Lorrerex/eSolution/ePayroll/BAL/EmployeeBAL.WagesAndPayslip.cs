/*
 * Loads payroll totals, wage tables, pick-lists and emailed payslip records from the data layer,
 * and builds the default password for an employee's e-payslip. Most public methods follow one
 * pattern: turn the access token into a DbToken, call OpenDB only when zo is null and record that
 * in RHEmpty, copy the token's IsEncrypt onto zo, call one or more DAL methods, and map the
 * returned DataTable rows into business objects. In finally, each of these calls CloseDB only if
 * it opened the database itself, so callers that set zo beforehand keep it open across several
 * calls. GetEpassByEmpNo and GetCpfAccountNoByCompanyCodeDB instead take a DbConnect, create and
 * open one when given null, and close only that one. GetEpassByEmpNo chooses an identifier through
 * GetEPassNricFinPassword for Singapore or GetEPassPasswordMY otherwise, and in the Singapore case
 * may shorten it and append the date of birth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using DataAccess;
using Lorrerex.WebUtil;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Data.SqlClient;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BAL
{
   public partial class EmployeeBAL: BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Returns one EmployeeGroup per tenure code listed below, each filled with GrossWage,
        /// Income and Count from its own DAL query. Every query shares the same query and period
        /// filters. The list is built here rather than read from the database, so the caller gets
        /// all fifteen groups in the initializer's order as long as every DAL call succeeds.
        /// </summary>
        public List<EmployeeGroup> LoadGrossWageandIncobyandQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            // The tenure codes are fixed in code. Adding or removing a group means editing this
            // initializer, and the order here is the order of the returned list.
            List<EmployeeGroup> employeeGroups = new List<EmployeeGroup>() { 
                new EmployeeGroup(){TenureService = new Code(){CODE="PERM"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="PPB"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="PTT"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="DMLM"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="PDLA"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="PBD"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="TA"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="ADK"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="MP"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="PPDP"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="PK"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="PP"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="BP"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="BPT"}},
                new EmployeeGroup(){TenureService = new Code(){CODE="WPLN"}}};
            // RHEmpty records whether this call opened the database itself. The finally block uses
            // it to close only what was opened here and to leave a zo set up by a caller
            // untouched.
            bool RHEmpty = false;

            try
            {
                // When zo is null, OpenDB(dbToken) is called and must leave zo set, because the
                // next line dereferences it.
                if (zo == null)
                {
                    RHEmpty = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                // IsEncrypt is copied from the access token onto zo in both cases. A zo that was
                // already open before this call therefore also takes the current token's setting.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                foreach (EmployeeGroup employeeGroup in employeeGroups)
                {
                    // This makes one DAL round trip per group, and only Rows[0] of each result is
                    // read. Each call must therefore return at least one row, or the indexer
                    // throws and the whole method fails.
                    DataRow dr = employeeDAL.LoadGrossWageandIncobyTenureServiceandQueryandPeriod(employeeGroup.TenureService, query, period, zo).Rows[0];
                    // Each value goes through ToString and then decimal.Parse or int.Parse, both
                    // using the current culture. For example, a GrossWage of 1234.50 becomes the
                    // text "1234.50" and parses back to 1234.50m. The column named Inco feeds the
                    // Income property.
                    employeeGroup.GrossWage = decimal.Parse(dr["GrossWage"].ToString());
                    employeeGroup.Income = decimal.Parse(dr["Inco"].ToString());
                    employeeGroup.Count = int.Parse(dr["employeecount"].ToString());
                }
                return employeeGroups;
            }
            catch (Exception e)
            {
                // A failure is rethrown to the caller. The finally block still runs, so a database
                // opened by this call is closed.
                throw e;
            }
            finally
            {
                if (RHEmpty)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Wraps the single table from EmployeeDAL.LoadWagesbyQueryandPeriod in a new DataSet, so
        /// callers read the wages from Tables[0]. Connection handling matches
        /// LoadGrossWageandIncobyandQueryandPeriod.
        /// </summary>
        public DataSet LoadWagesbyQueryandPeriod(Query query, Period period, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL employeeDAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            bool RHEmpty = false;
            DataSet dataSet = new DataSet();

            try
            {
                if (zo == null)
                {
                    RHEmpty = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                dataSet.Tables.Add(employeeDAL.LoadWagesbyQueryandPeriod(query, period, zo));
                return dataSet;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (RHEmpty)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Has the same shape as LoadWagesbyQueryandPeriod, except the DAL call also receives the
        /// department. Its table is the only one in the returned DataSet.
        /// </summary>
        public DataSet LoadWagesandBackPaybyDepartmentandQueryandPeriod(Lorrerex.eSolution.ePayroll.BO.Department department, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL employeeDAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            bool RHEmpty = false;
            DataSet dataSet = new DataSet();

            try
            {
                if (zo == null)
                {
                    RHEmpty = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                dataSet.Tables.Add(employeeDAL.LoadWagesandBackPaybyDepartmentandQueryandPeriod(department,query, period, zo));
                return dataSet;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (RHEmpty)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Returns the Double from EmployeeDAL.LoadGrossByCompanyAndPeriod for the given period,
        /// company and query, which are passed straight through. GrossWage starts at 0, but the
        /// method either returns the DAL value or rethrows, so that 0 is never returned on its own.
        /// </summary>
        public Double LoadGrossByCompanyandPeriod(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Company company, Query query, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL employeeDAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            bool RHEmpty = false;
            Double GrossWage = 0;
            try
            {
                if (zo == null)
                {
                    RHEmpty = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                GrossWage = employeeDAL.LoadGrossByCompanyAndPeriod(period, company,query, zo);
                return GrossWage;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (RHEmpty)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Builds one EmailPayslip per row of the payslip table for the entries in listObj. Before
        /// mapping, the raw table can be rewritten twice: personal emails are swapped in when the
        /// token's EmsApprovalEmail is "send_to_personal", and passwords are reworked by the DAL
        /// when the ePayroll setting new_password_format is "1". Net and gross wages are attached
        /// only when listObj[0].CustomProperty is "1".
        /// </summary>
        public List<Lorrerex.eSolution.ePayroll.BO.EmailPayslip> GetTpayslip(List<Lorrerex.eSolution.ePayroll.BO.EmailPayslip> listObj, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.TpayslipDAL dal = new Lorrerex.eSolution.ePayroll.DAL.TpayslipDAL();
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL ETdal = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            // ty is replaced with a new instance for every row. The instance created here is only
            // a starting value and is never added to tylist.
            EmailPayslip ty = new EmailPayslip();
            List<EmailPayslip> tylist = new List<EmailPayslip>();
            Lorrerex.eSolution.ePayroll.DAL.ESETUP0DAL esetup0Data = new Lorrerex.eSolution.ePayroll.DAL.ESETUP0DAL();
            bool RHEmpty = false;
            try
            {
                if (zo == null)
                {
                    RHEmpty = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;
                DataTable dt = new DataTable();
                DataTable clData = new DataTable();
                // The setting is read once per call, before any payslip rows. Any value other than
                // "1", including null, skips the GetPasswordByDobAndNric step below.
                string newPasswordFormat = esetup0Data.GetValueByParameterAndCategory("ePayroll", "new_password_format", zo);
                {
                    // Each step assigns its result back to dt. GetPasswordByDobAndNric therefore
                    // sees the table as ReplacePersonalEmail left it, not the original payslip
                    // table.
                    dt = (dal.GetPayslipByPeriod(listObj, zo));
                    //duplicate for send to personal email
                    if (accesstoken.EmsApprovalEmail == "send_to_personal")
                        dt = ETdal.ReplacePersonalEmail(dt, "", zo);
                    if (newPasswordFormat == "1")
                        dt = ETdal.GetPasswordByDobAndNric(dt, "", zo);
                    //to get netwage and gross wage
                    if (listObj[0].CustomProperty == "1")
                        clData = dal.GetNettWageAndGrossWage(listObj, zo);

                    // A null or empty dt yields an empty list, never null.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // A fresh EmailPayslip is created for every row. Columns holding
                            // DBNull are skipped, which leaves that property at whatever
                            // EmailPayslip sets by default.
                            ty = new EmailPayslip();
                            if (dt.Rows[i]["EMPCODE"] != DBNull.Value)
                            {
                                ty.Empno = dt.Rows[i]["EMPCODE"].ToString().Trim();
                            }
                            if (dt.Rows[i]["EMP_NAME"] != DBNull.Value)
                            {
                                ty.Empname = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                            }
                            if (dt.Rows[i]["CompanyName"] != DBNull.Value)
                            {
                                ty.Companyname = dt.Rows[i]["CompanyName"].ToString().Trim();
                            }
                            if (dt.Rows[i]["EMAIL_AC_NO"] != DBNull.Value)
                            {
                                ty.Email = dt.Rows[i]["EMAIL_AC_NO"].ToString().Trim();
                            }
                            if (dt.Rows[i]["E_PASS"] != DBNull.Value)
                            {
                                ty.Password = dt.Rows[i]["E_PASS"].ToString().Trim();
                            }
                            if (dt.Rows[i]["TPAYSLIP"] != DBNull.Value)
                            {
                                // The as cast yields null if the column holds something other than
                                // a byte array. That is the same result as the DBNull branch.
                                ty.Tpayslip = dt.Rows[i]["TPAYSLIP"] as byte[];
                            }
                            else
                            {
                                ty.Tpayslip = null;

                            }
                            // DBNull.ToString() returns an empty string, so a missing VIEW_DATE
                            // gives the default DateTime (year 1) instead of going through
                            // Convert.ToDateTime.
                            ty.ViewDate = !string.IsNullOrEmpty(dt.Rows[i]["VIEW_DATE"].ToString()) ? Convert.ToDateTime(dt.Rows[i]["VIEW_DATE"]) : new DateTime();
                            if (dt.Rows[i]["DIVISION_CODE"] != DBNull.Value)
                            {
                                ty.EmailInfoExtend.Division = dt.Rows[i]["DIVISION_CODE"].ToString().Trim();
                            }
                            if (dt.Rows[i]["SECTION_CODE"] != DBNull.Value)
                            {
                                ty.EmailInfoExtend.Section = dt.Rows[i]["SECTION_CODE"].ToString().Trim();
                            }
                            if (dt.Rows[i]["DEPARTMENT_CODE"] != DBNull.Value)
                            {
                                ty.EmailInfoExtend.Department = dt.Rows[i]["DEPARTMENT_CODE"].ToString().Trim();
                            }
                            if (dt.Rows[i]["COST_CENTRE_CODE"] != DBNull.Value)
                            {
                                ty.EmailInfoExtend.CostCenter = dt.Rows[i]["COST_CENTRE_CODE"].ToString().Trim();
                            }
                            if (dt.Rows[i]["CATEGORY_CODE"] != DBNull.Value)
                            {
                                ty.EmailInfoExtend.Category = dt.Rows[i]["CATEGORY_CODE"].ToString().Trim();
                            }
                            if (dt.Rows[i]["OCCUPATION_CODE"] != DBNull.Value)
                            {
                                ty.EmailInfoExtend.Occupation = dt.Rows[i]["OCCUPATION_CODE"].ToString().Trim();
                            }
                            if (clData != null && clData.Rows.Count > 0)
                            {
                                // Single quotes are doubled because DataTable.Select parses its
                                // argument as a filter expression. An Empno of O'NEIL becomes the
                                // filter EMPCODE='O''NEIL'. A row with no EMPCODE leaves Empno
                                // null, and that row is looked up as EMPCODE=''.
                                DataRow[] dataRowarray = clData.Select("EMPCODE='" + (ty.Empno ?? string.Empty).Replace("'", "''") + "'");
                                if (dataRowarray != null && dataRowarray.Length > 0)
                                {
                                    // If clData holds several rows for the same employee, only the
                                    // first match supplies the wages.
                                    ty.EmailInfoExtend.NettWage = Convert.ToDecimal(dataRowarray[0]["NETT_WAGE"]);
                                    ty.EmailInfoExtend.GrossWage = Convert.ToDecimal(dataRowarray[0]["GROSS_WAGE"]);
                                }
                            }

                            tylist.Add(ty);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // dal is cleared and the database is closed only if this call opened it. The list
                // is returned after the finally block has run.
                dal = null;
                if (RHEmpty)
                {
                    CloseDB();
                }
            }
            return tylist;
        }

        /// <summary>
        /// Maps the table from EmployeeDAL.LoadEmpNoAndNameByLastPaymentDate into CodeAndDesc
        /// items, with Code taken from EMP_NO and Desc from EMP_NAME, both trimmed. A null or empty
        /// table gives an empty list.
        /// </summary>
        public List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllEmployeeNoAndName(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL employeeDAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            Lorrerex.eSolution.ePayroll.BO.CodeAndDesc codeanddesc = new Lorrerex.eSolution.ePayroll.BO.CodeAndDesc();
            List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> listcodeanddesc = new List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc>();
            bool RHEmpty = false;
            try
            {
                if (zo == null)
                {
                    RHEmpty = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                DataTable dt = employeeDAL.LoadEmpNoAndNameByLastPaymentDate(period, query, zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // A new object is needed for every row. Reusing one instance would make
                        // every list entry the same reference, all holding the last row's values.
                        codeanddesc = new Lorrerex.eSolution.ePayroll.BO.CodeAndDesc();
                        if (dt.Rows[i]["EMP_NO"] != DBNull.Value)
                        {
                            codeanddesc.Code = dt.Rows[i]["EMP_NO"].ToString().Trim();
                        }
                        if (dt.Rows[i]["EMP_NAME"] != DBNull.Value)
                        {
                            codeanddesc.Desc = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                        }
                        listcodeanddesc.Add(codeanddesc);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                employeeDAL = null;
                if (RHEmpty)
                {
                    CloseDB();
                }
            }
            return listcodeanddesc;
        }

        /// <summary>
        /// Uses the same mapping as GetAllEmployeeNoAndName, applied to the table from
        /// PayGroupMasterDAL.LoadPayGroupByYear, which receives only the period. PAYGROUP goes to
        /// Code and PAYGROUPDESC to Desc.
        /// </summary>
        public List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllPayGroup(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.PayGroupMasterDAL payGroupDAL = new Lorrerex.eSolution.ePayroll.DAL.PayGroupMasterDAL();
            Lorrerex.eSolution.ePayroll.BO.CodeAndDesc codeanddesc = new Lorrerex.eSolution.ePayroll.BO.CodeAndDesc();
            List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> listcodeanddesc = new List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc>();
            bool RHEmpty = false;
            try
            {
                if (zo == null)
                {
                    RHEmpty = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                DataTable dt = payGroupDAL.LoadPayGroupByYear(period, zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        codeanddesc = new Lorrerex.eSolution.ePayroll.BO.CodeAndDesc();
                        if (dt.Rows[i]["PAYGROUP"] != DBNull.Value)
                        {
                            codeanddesc.Code = dt.Rows[i]["PAYGROUP"].ToString().Trim();
                        }
                        if (dt.Rows[i]["PAYGROUPDESC"] != DBNull.Value)
                        {
                            codeanddesc.Desc = dt.Rows[i]["PAYGROUPDESC"].ToString().Trim();
                        }
                        listcodeanddesc.Add(codeanddesc);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                payGroupDAL = null;
                if (RHEmpty)
                {
                    CloseDB();
                }
            }
            return listcodeanddesc;
        }

        /// <summary>
        /// Lists company codes and names for the period's country and profile code, mapping
        /// COMPANYCODE to Code and COMPANYNAME to Desc.
        /// </summary>
        public List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllCompanyCode(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, AccessToken accesstoken)
        {

            DataTable dt = new DataTable();
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.CompanyDAL companyDAL = new Lorrerex.eSolution.ePayroll.DAL.CompanyDAL();
            Lorrerex.eSolution.ePayroll.BO.CodeAndDesc codeanddesc = new Lorrerex.eSolution.ePayroll.BO.CodeAndDesc();
            List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> listcodeanddesc = new List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc>();
            bool RHEmpty = false;
            try
            {
                if (zo == null)
                {
                    RHEmpty = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                // The Profile built here carries only the country name and profile code copied
                // from period. It is used for the DAL calls and is not returned.
                Lorrerex.eSolution.ePayroll.BO.Profile pro = new Profile();
                pro.Country.Name = period.Country;
                pro.Code = period.Profile_code;
                // When UQuery differs from string.Empty, the DAL variant that also takes the query
                // is used. A null UQuery is not equal to string.Empty, so it also takes this
                // branch.
                if (query.UQuery != string.Empty)
                {
                    dt = companyDAL.LoadCodeAndNameByCountryAndProfileAndUQuery(pro.Code, pro.Country.Name, query, zo);
                }
                else
                {
                    dt = companyDAL.LoadCodeAndNameByCountryAndProfile(pro, zo);
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        codeanddesc = new Lorrerex.eSolution.ePayroll.BO.CodeAndDesc();
                        if (dt.Rows[i]["COMPANYCODE"] != DBNull.Value)
                        {
                            codeanddesc.Code = dt.Rows[i]["COMPANYCODE"].ToString().Trim();
                        }
                        if (dt.Rows[i]["COMPANYNAME"] != DBNull.Value)
                        {
                            codeanddesc.Desc = dt.Rows[i]["COMPANYNAME"].ToString().Trim();
                        }
                        listcodeanddesc.Add(codeanddesc);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                companyDAL = null;
                if (RHEmpty)
                {
                    CloseDB();
                }
            }
            return listcodeanddesc;
        }

        /// <summary>
        /// Lists levy classes from FWLevyDAL.LoadClassandDescriptionbyYear for the period, with
        /// column Code mapped to Code and CodeShow mapped to Desc.
        /// </summary>
        public List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> GetAllFundLevy(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.FWLevyDAL FWLevyDAL = new Lorrerex.eSolution.ePayroll.DAL.FWLevyDAL();
            Lorrerex.eSolution.ePayroll.BO.CodeAndDesc codeanddesc = new Lorrerex.eSolution.ePayroll.BO.CodeAndDesc();
            List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc> listcodeanddesc = new List<Lorrerex.eSolution.ePayroll.BO.CodeAndDesc>();
            bool RHEmpty = false;
            try
            {
                if (zo == null)
                {
                    RHEmpty = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                }
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                DataTable dt = FWLevyDAL.LoadClassandDescriptionbyYear(period, zo);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        codeanddesc = new Lorrerex.eSolution.ePayroll.BO.CodeAndDesc();
                        if (dt.Rows[i]["Code"] != DBNull.Value)
                        {
                            codeanddesc.Code = dt.Rows[i]["Code"].ToString().Trim();
                        }
                        if (dt.Rows[i]["CodeShow"] != DBNull.Value)
                        {
                            codeanddesc.Desc = dt.Rows[i]["CodeShow"].ToString().Trim();
                        }
                        listcodeanddesc.Add(codeanddesc);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                FWLevyDAL = null;
                if (RHEmpty)
                {
                    CloseDB();
                }
            }
            return listcodeanddesc;
        }

        /// <summary>
        /// to generate e pessword for email payslip if not exists that time
        /// </summary>
        /// <param name="empno"></param>
        /// <param name="Country"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public string GetEpassByEmpNo(string empno, string Country, Lorrerex.DbUtil.DbConnect dbconn)
        {
            // NRIC and PASSPORT stay empty when the employee has no row. That leads to an empty
            // password below unless the random-password path is taken.
            string NRIC = "";
            string ePassword = "";
            string PASSPORT = "";
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL employeeDAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            bool connOpenedHere = false;
            try
            {
                // When no connection is passed in, a new one is opened here. The finally block
                // closes that connection.
                if (dbconn == null)
                {
                    dbconn = new Lorrerex.DbUtil.DbConnect();
                    connOpenedHere = true;
                    dbconn.OpenConnection();
                }


                // The row supplies NEW_IC, PASSPORT_NO and DOB. A null row is allowed here, and
                // every later read of it checks for null first.
                DataRow drnricpp = employeeDAL.GetNricPassportByEmpNo(empno, dbconn);

                if (drnricpp != null)
                {
                    NRIC = drnricpp["NEW_IC"].ToString().Trim();
                    PASSPORT = drnricpp["PASSPORT_NO"].ToString().Trim();
                }

                // Only the exact upper-case string "SINGAPORE" takes this branch. Every other
                // value, including null, uses the Malaysian rule.
                if (Country == "SINGAPORE")
                {
                    // When isNewPasswordSetting is on, the method returns
                    // payrollPasswordUtils.GenerateRandomPassword() at once, skipping the
                    // identifier and DOB rules. The finally block still closes a connection opened
                    // here.
                    if (isNewPasswordSetting)
                    {
                        return payrollPasswordUtils.GenerateRandomPassword();
                    }

                    ePassword = GetEPassNricFinPassword(NRIC, PASSPORT);
                    // A year of 1900 or earlier, including the default DateTime of year 1, counts
                    // as no date of birth in the checks below.
                    DateTime dob = drnricpp != null && !string.IsNullOrEmpty(drnricpp["DOB"].ToString()) ? Convert.ToDateTime(drnricpp["DOB"]) : new DateTime();
                    if (dob.Year > 1900 && ePassword.Length >= 4)
                    {
                        // Worked example: an empty NRIC with passport P1234567 and a DOB of 5
                        // March 1990 gives the identifier P1234567. Its last four characters,
                        // 4567, are followed by the date, giving 456705Mar1990 in an English
                        // culture. MMM is the current culture's abbreviated month name.
                        ePassword = ePassword.Substring(ePassword.Length - 4) + dob.ToString("ddMMMyyyy");
                    }
                    else
                    {
                        // An identifier shorter than four characters is dropped, and the password
                        // is the date alone. With no usable DOB, the whole identifier from
                        // GetEPassNricFinPassword is kept as the password.
                        if (dob.Year > 1900)
                            ePassword = dob.ToString("ddMMMyyyy");
                    }
                }

                else//Malaysia
                {
                    // Malaysian passwords use only GetEPassPasswordMY and never include the date
                    // of birth.
                    ePassword = GetEPassPasswordMY(NRIC, PASSPORT);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (connOpenedHere)
                {
                    dbconn.CloseConnection();
                }
            }
            return ePassword;
        }

        /// <summary>
        /// Picks the identifier for the Singapore password. An NRIC starting with S or T is stored
        /// in NRICWITHALPHABET, and one starting with G, F or M in NRICNUMBERONLY; both hold the
        /// whole trimmed value. Any other first character is ignored. Taken together, the branches
        /// below return the first non-empty value of NRICWITHALPHABET, NRICNUMBERONLY and PASSPORT,
        /// or an empty string.
        /// </summary>
        protected string GetEPassNricFinPassword(string NRIC, string PASSPORT)
        {
            // Null inputs become empty strings so that the Trim and Substring calls below never
            // meet a null.
            if (NRIC == null)
                NRIC = string.Empty;
            if (PASSPORT == null)
                PASSPORT = string.Empty;

            NRIC = NRIC.Trim(); PASSPORT = PASSPORT.Trim();

            string NRICNUMBERONLY = string.Empty, NRICWITHALPHABET = string.Empty;

            // An empty NRIC skips the prefix test entirely, so Substring(0, 1) only runs on text
            // of at least one character. The test is case-sensitive, so a lower-case first letter
            // matches neither group.
            if (NRIC != string.Empty)
            {
                if (NRIC.Substring(0, 1) == "S" || NRIC.Substring(0, 1) == "T")
                {
                    NRICWITHALPHABET = NRIC;
                }
                else
                {
                    if (NRIC.Substring(0, 1) == "G" || NRIC.Substring(0, 1) == "F" || NRIC.Substring(0, 1) == "M")
                    {
                        NRICNUMBERONLY = NRIC;
                    }
                }
            }

            // Examples: NRIC S123 with or without a passport returns S123, and G123 returns G123.
            // NRIC X123 with passport P1 returns P1, because the unknown prefix leaves both NRIC
            // variables empty. Both values empty returns "".
            if (NRICWITHALPHABET != string.Empty & NRICNUMBERONLY == string.Empty & PASSPORT == string.Empty)
            {
                return NRICWITHALPHABET;
            }
            else if (NRICWITHALPHABET != string.Empty & NRICNUMBERONLY == string.Empty & PASSPORT != string.Empty)
            {
                return NRICWITHALPHABET;
            }
            else if (NRICWITHALPHABET == string.Empty & NRICNUMBERONLY == string.Empty & PASSPORT != string.Empty)
            {
                return PASSPORT;
            }
            else if (NRICWITHALPHABET == string.Empty & NRICNUMBERONLY != string.Empty & PASSPORT == string.Empty)
            {
                return NRICNUMBERONLY;
            }
            else if (NRICWITHALPHABET == string.Empty & NRICNUMBERONLY != string.Empty & PASSPORT != string.Empty)
            {
                return NRICNUMBERONLY;
            }
            else if (NRICWITHALPHABET != string.Empty & NRICNUMBERONLY != string.Empty & PASSPORT == string.Empty)
            {
                return NRICWITHALPHABET;
            }
            else if (NRICWITHALPHABET != string.Empty & NRICNUMBERONLY != string.Empty & PASSPORT != string.Empty)
            {
                return NRICWITHALPHABET;
            }
            else
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Returns the trimmed NRIC when it is non-empty, otherwise the trimmed passport, otherwise
        /// an empty string. There is no prefix check, so any NRIC text wins over the passport.
        /// </summary>
        protected string GetEPassPasswordMY(string NRIC, string PASSPORT)
        {
            if (NRIC == null)
                NRIC = string.Empty;
            if (PASSPORT == null)
                PASSPORT = string.Empty;

            // Trimming before the tests means an NRIC of only spaces counts as empty. With
            // passport A1, for example, the result is A1.
            NRIC = NRIC.Trim(); PASSPORT = PASSPORT.Trim();

            if (NRIC != string.Empty & PASSPORT == string.Empty)
            {
                return NRIC;
            }

            else if (NRIC != string.Empty & PASSPORT != string.Empty)
            {
                return NRIC;
            }

            else if (NRIC == string.Empty & PASSPORT != string.Empty)
            {
                return PASSPORT;
            }

            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// To get CPF Account No by Call from Report Addon
        /// </summary>
        /// <param name="DefaultCompany"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public string GetCpfAccountNoByCompanyCodeDB(string DefaultCompany, Lorrerex.DbUtil.DbConnect dbconn)
        {
            // Looks up the statutory value stored under code CPFACCNO for DefaultCompany.
            Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL StatuotryDal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
            DataTable dtCompanyValue;

            string CpfAccNo = string.Empty;
            bool connOpenedHere = false;

            try
            {
                // A connection opened here is closed in the finally block.
                if (dbconn == null)
                {
                    dbconn = new Lorrerex.DbUtil.DbConnect();
                    connOpenedHere = true;
                    dbconn.OpenConnection();

                }

                dtCompanyValue = StatuotryDal.LoadTransValuebyCompanyandStatutoryCode(DefaultCompany, "CPFACCNO", dbconn);

                // The loop overwrites CpfAccNo on every row, so with several rows the last row's
                // trimmed TransValue is returned. With no rows, the result stays string.Empty.
                for (int i = 0; i < dtCompanyValue.Rows.Count; i++)
                {
                    CpfAccNo = dtCompanyValue.Rows[i]["TransValue"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Only a connection created in this method is closed. A connection passed in by
                // the caller stays open for further use.
                StatuotryDal = null;
                if (connOpenedHere)
                {
                    dbconn.CloseConnection();
                }
            }


            return CpfAccNo;
        }
    }

}
