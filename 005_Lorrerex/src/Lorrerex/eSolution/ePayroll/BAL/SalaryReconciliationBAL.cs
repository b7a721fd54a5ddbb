/*
 * Builds salary reconciliation figures for a payroll: one method returns a single regular-pay
 * total for a period, and two methods build report tables with one row per employee and period,
 * comparing each recorded amount with the amount for the first listed period. All three use the
 * same connection pattern: they use the shared dbconnect when one was supplied, and otherwise open
 * their own and release it in finally. The two table builders share the same classification chain:
 * resignation, then new hire, then adjustment, otherwise existing. The landscape variant adds
 * department and occupation text, pay-type gating and a last-payment filter.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Collections.Generic;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// The dbconnect field set through the base constructor is the only state shared between calls,
    /// and every method checks it before opening a connection of its own.
    /// </summary>
    public class SalaryReconciliationBAL : BaseBAL, ISalaryReconciliationBAL
    {
        /// <summary>
        /// With no connection supplied, dbconnect starts out unset, so each method call opens a
        /// connection and closes it again.
        /// </summary>
        public SalaryReconciliationBAL()
            : base()
        {
        }
        
        /// <summary>
        /// The connection given here is used by every method, and the methods never close it
        /// because their wrapper flag stays false, so the caller keeps ownership of it.
        /// </summary>
        public SalaryReconciliationBAL(DbConnect dbconnect): base(dbconnect)
        {
            
        }

        /// <summary>
        /// Gets a scalar regular-pay total: the company report page data set supplies the filter
        /// table that the employee data layer needs, and the first cell of its result becomes the
        /// decimal.
        /// </summary>
        public decimal GetRegularPaybyPeriod(Period period, Company company, Query query, AccessToken accesstoken)
        {
            // The token is built before the try block because it is only needed if this call has
            // to open its own connection.
            DbToken epayrolltoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empdal = new EmployeeDAL();
            bool wrapper = false;

            decimal amount = 0;
            try
            {
                // wrapper records whether this call created the connection, so that finally closes
                // only a connection it owns.
                if (dbconnect == null)
                {
                    wrapper = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(epayrolltoken);
                }

                // CompanyBAL is given the same connection, so its report-page query runs on it,
                // and disposing CompanyBAL here happens before this method's finally.
                using ( CompanyBAL epayrollbal = new CompanyBAL(dbconnect))
                {
                    DataSet ds = epayrollbal.InitializeReportPagebyCompany(company, query, accesstoken);

                    // A DBNull or empty first cell gives "" from ToString and is read as "0", so a
                    // period with no pay gives 0 instead of a conversion error. The result must
                    // hold at least one row, or Rows[0] throws.
                    amount = Convert.ToDecimal(String.IsNullOrEmpty(empdal.GetRegularPaybyPeriod(period, query, ds.Tables[0], dbconnect).Rows[0][0].ToString()) ? "0" : empdal.GetRegularPaybyPeriod(period, query, ds.Tables[0], dbconnect).Rows[0][0].ToString());
                    
                }

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Resetting dbconnect to null after closing puts the instance back in its
                // unconnected state, so the next call opens a fresh connection.
                if (wrapper)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return amount;
        }

        /// <summary>
        /// Returns a data set holding one table, named by tablename, with one row per distinct
        /// employee and period. Every row's AMOUNT2 is the monthly amount for periods[0], so
        /// periods must have at least one entry whenever the query returns rows.
        /// </summary>
        public DataSet OpenSalaryReconciliationbyStandard(List<Period> periods, string tablename, Query query, AccessToken accesstoken)
        {
            EmployeeDAL empdal = new EmployeeDAL();
            EmployeeProgressionDAL empprodal = new EmployeeProgressionDAL();
            DbToken epayrolltoken = MiscBAL.initsqlserverDbToken(accesstoken);

            DataSet ds = new DataSet();
            DataTable masterdatatable = new DataTable(tablename);

            bool wrapper = false;
            try
            {
                if (dbconnect == null)
                {
                    wrapper = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(epayrolltoken);
                }

                masterdatatable.Columns.Add("EMPNO", typeof(string));
                masterdatatable.Columns.Add("EMPNAME", typeof(string));
                masterdatatable.Columns.Add("PERIOD", typeof(double));
                masterdatatable.Columns.Add("EFFECTDATE", typeof(string));
                masterdatatable.Columns.Add("AMOUNT1", typeof(double));
                masterdatatable.Columns.Add("AMOUNT2", typeof(double));
                masterdatatable.Columns.Add("BALANCE", typeof(double));
                masterdatatable.Columns.Add("FLAG", typeof(string));
                masterdatatable.Columns.Add("TYPE", typeof(string));
                masterdatatable.Columns.Add("TYPE2", typeof(string));
                masterdatatable.Columns.Add("DESCR", typeof(string));
                // The defaults mean a row has zero amounts and "E" types until the loop fills them
                // in. In this method TYPE2 is not set for plain existing rows, so it keeps "E".
                masterdatatable.Columns["AMOUNT1"].DefaultValue = 0;
                masterdatatable.Columns["AMOUNT2"].DefaultValue = 0;
                masterdatatable.Columns["BALANCE"].DefaultValue = 0;
                masterdatatable.Columns["TYPE"].DefaultValue = "E";
                masterdatatable.Columns["TYPE2"].DefaultValue = "E";

                // The composite key on EMPNO and PERIOD lets Rows.Find detect a repeated
                // employee-period pair, so only the first source row for each pair is kept.
                DataColumn[] PrimaryKeyColumn = new DataColumn[2];
                PrimaryKeyColumn[0] = masterdatatable.Columns["EMPNO"];
                PrimaryKeyColumn[1] = masterdatatable.Columns["PERIOD"];
                masterdatatable.PrimaryKey = PrimaryKeyColumn;

                DataTable dt = new DataTable();
                dt = empdal.OpenSalaryReconciliation(periods, query, dbconnect);
                dt.TableName = tablename;
                if (dt.Rows.Count > 0)
                {
                    // emp and p are reused and overwritten on every iteration, so any value read
                    // from them must be taken before the next row replaces it.
                    Employee emp = new Employee();
                    string empname = "";
                    Period p = new Period();
                    double amount1, amount2 = 0;
                    string PayGroup = "";
                    string resigndate = "";
                    string effectivedate = "";
                    string newhireddate = "";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        emp.No = dr["EMP_NO"].ToString().Trim();
                        empname = dr["EMP_NAME"].ToString().Trim();
                        p.Value = dr["PERIOD"].ToString().Trim();
                        // double.Parse needs a numeric AMOUNT1 in every source row. A DBNull turns
                        // into an empty string and makes Parse throw, which stops the whole build.
                        amount1 = double.Parse(dr["AMOUNT1"].ToString().Trim());

                        //--------------- Insert Each Row in Datatable --------------------
                        object[] primaryKeyValues = { emp.No, p.Value };

                        DataRow dr1 = masterdatatable.Rows.Find(primaryKeyValues);

                        if (dr1 == null)
                        {
                            DataRow dr2 = masterdatatable.NewRow();

                            dr2["EMPNO"] = emp.No;
                            dr2["EMPNAME"] = empname;
                            dr2["PERIOD"] = p.Value;
                            dr2["AMOUNT1"] = amount1;
                            dr2["TYPE"] = "Existing";
                            // FLAG marks the reference period: a row for periods[0] gets "Add",
                            // and a row for any other period gets "Less".
                            if (p.Value != periods[0].Value) dr2["FLAG"] = "Less"; else dr2["FLAG"] = "Add";
                            PayGroup = empdal.LoadPayGroupbyEmpNo(emp, dbconnect);
                            // The pay group is looked up first because GetMonthAmt needs it to
                            // price the employee for the reference period.
                            amount2 = empprodal.GetMonthAmt(emp, periods[0], PayGroup, dbconnect);
                            dr2["AMOUNT2"] = amount2;
                            // The absolute difference drops the sign. For example, AMOUNT1 1500
                            // and AMOUNT2 1200 give a BALANCE of 300, and so do 1200 and 1500, so
                            // only FLAG shows the direction.
                            dr2["BALANCE"] = Math.Abs(double.Parse(dr2["AMOUNT2"].ToString()) - double.Parse(dr2["AMOUNT1"].ToString()));
                            // An empty string from each date lookup means that no event was found.
                            // A resignation takes precedence, and a new-hire or adjustment date is
                            // checked only when the earlier lookups come back empty.
                            resigndate = empdal.GetResignDatebyFilter(emp, p, dbconnect);
                            if (resigndate != "")
                            {
                                dr2["TYPE"] = "Resignation";
                                dr2["TYPE2"] = "Resignation";
                                dr2["EFFECTDATE"] = resigndate;
                            }
                            else
                            {
                                newhireddate = empdal.GetNewHiredDatebyFilter(emp, p, dbconnect);
                                if (newhireddate != "")
                                {
                                    dr2["TYPE"] = "New Hired";
                                    dr2["TYPE2"] = "New Hired";
                                    dr2["EFFECTDATE"] = newhireddate;
                                }
                                else
                                {

                                    effectivedate = empprodal.GetEffectiveDatebyFilter(emp, p, dbconnect);
                                    if (effectivedate != "")
                                    {
                                        dr2["TYPE"] = "Adjustment";
                                        dr2["TYPE2"] = "Adjustment";
                                        dr2["EFFECTDATE"] = effectivedate;
                                    }
                                }
                            }
                            dr2["DESCR"] = p.MonthName + " " + p.Year;

                            // TYPE ends up combining flag and category, for example
                            // "Add:Resignation" or "Less:Existing", while TYPE2 holds the category
                            // alone.
                            dr2["TYPE"] = dr2["FLAG"].ToString() + ":" + dr2["TYPE"].ToString().Trim();

                            masterdatatable.Rows.Add(dr2);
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
                if (wrapper)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            // The table is added after finally, so a caller gets it even when no source rows came
            // back, and in that case it has columns but no rows.
            ds.Tables.Add(masterdatatable);

            return ds;
        }

        /// <summary>
        /// Works like the standard layout but adds department and occupation descriptions. It
        /// counts AMOUNT2 and BALANCE only for pay types SE and SN, and keeps only rows that pass
        /// the last-payment check.
        /// </summary>
        public DataSet OpenSalaryReconciliationbyLanscape(List<Period> periods, string tablename, Query query, AccessToken accesstoken)
        {
            DbToken epayrolltoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Company company = new Company();
            CodeDAL codedal = new CodeDAL();

            DataSet ds = new DataSet();
            DataTable masterdatatable = new DataTable(tablename);

            EmployeeDAL empdal = new EmployeeDAL();
            EmployeeProgressionDAL empprodal = new EmployeeProgressionDAL();
            bool wrapper = false;
            try
            {
                if (dbconnect == null)
                {
                    wrapper = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(epayrolltoken);
                }

                masterdatatable.Columns.Add("EMPNO", typeof(string));
                masterdatatable.Columns.Add("EMPNAME", typeof(string));
                masterdatatable.Columns.Add("PERIOD", typeof(double));

                masterdatatable.Columns.Add("DEPARTMENT", typeof(string));
                masterdatatable.Columns.Add("OCCUPATION", typeof(string));
                masterdatatable.Columns.Add("EFFECTDATE", typeof(string));
               
                masterdatatable.Columns.Add("AMOUNT1", typeof(double));
                masterdatatable.Columns.Add("AMOUNT2", typeof(double));
                masterdatatable.Columns.Add("BALANCE", typeof(double));
                masterdatatable.Columns.Add("FLAG", typeof(string));
                masterdatatable.Columns.Add("TYPE", typeof(string));
                masterdatatable.Columns.Add("TYPE2", typeof(string));
                masterdatatable.Columns.Add("DESCR", typeof(string));

                masterdatatable.Columns["AMOUNT1"].DefaultValue = 0;
                masterdatatable.Columns["AMOUNT2"].DefaultValue = 0;
                masterdatatable.Columns["BALANCE"].DefaultValue = 0;
                masterdatatable.Columns["TYPE"].DefaultValue = "E";
                masterdatatable.Columns["TYPE2"].DefaultValue = "E";

                DataColumn[] PrimaryKeyColumn = new DataColumn[2];
                PrimaryKeyColumn[0] = masterdatatable.Columns["EMPNO"];
                PrimaryKeyColumn[1] = masterdatatable.Columns["PERIOD"];
                masterdatatable.PrimaryKey = PrimaryKeyColumn;

                DataTable dt = new DataTable();
                dt = empdal.OpenSalaryReconciliation(periods, query, dbconnect);
                dt.TableName = tablename;
                if (dt.Rows.Count > 0)
                {
                    Employee emp = new Employee();
                    string empname = "";
                    Period p = new Period();
                    string departmentcode = "";
                    string occucode = "";
                    double amount1, amount2 = 0;
                    string PayGroup = "";
                    string resigndate = "";
                    string effectivedate = "";
                    string newhireddate="";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        emp.No = dr["EMP_NO"].ToString().Trim();
                        empname = dr["EMP_NAME"].ToString().Trim();
                        p.Value = dr["PERIOD"].ToString().Trim();
                        // The department and occupation codes are read for every source row but
                        // are resolved to text only when a new key is added.
                        departmentcode = dr["DEPARTMENT_CODE"].ToString().Trim();
                        occucode = dr["OCCUPATION_CODE"].ToString().Trim();
                        amount1 = double.Parse(dr["AMOUNT1"].ToString().Trim());

                        //--------------- Insert Each Row in Datatable --------------------
                        object[] primaryKeyValues = { emp.No, p.Value };

                        DataRow dr1 = masterdatatable.Rows.Find(primaryKeyValues);

                        if (dr1 == null)
                        {
                            DataRow dr2 = masterdatatable.NewRow();

                            dr2["EMPNO"] = emp.No;
                            dr2["EMPNAME"] = empname;
                            dr2["PERIOD"] = p.Value;
                            Code dcode = new Code();
                            dcode.Value = departmentcode;
                            // The category code chooses the lookup table: "DEP" for the department
                            // code and "OCU" for the occupation code. A new Code object is created
                            // for the second lookup so that the first one's value and category are
                            // not carried over.
                            dcode.Category.Code = "DEP";

                            string departmentdesc = codedal.LoadDescriptionbyCodeandCategory(dcode, dbconnect);
                            dcode = new Code();
                            dcode.Value = occucode;
                            dcode.Category.Code = "OCU";
                            string ocudesc = codedal.LoadDescriptionbyCodeandCategory(dcode, dbconnect);
                            // Descriptions are cut to 28 characters, so a 35-character department
                            // name keeps only its first 28 characters and shorter names stay as
                            // they are.
                            dr2["DEPARTMENT"] = departmentdesc.Length > 28 ? departmentdesc.Substring(0, 28) : departmentdesc;
                            dr2["OCCUPATION"] = ocudesc.Length > 28 ? ocudesc.Substring(0, 28) : ocudesc;
                            dr2["AMOUNT1"] = amount1;
                            dr2["TYPE"] = "Existing";
                            // Unlike the standard layout, plain existing rows here also set TYPE2
                            // to "Existing" instead of keeping the default "E".
                            dr2["TYPE2"] = "Existing";
                            if (p.Value != periods[0].Value) dr2["FLAG"] = "Less"; else dr2["FLAG"] = "Add";
                            PayGroup = empdal.LoadPayGroupbyEmpNo(emp, dbconnect);
                            // GetMonthAmt is always called, but its result is used only for pay
                            // types SE and SN.
                            amount2 = empprodal.GetMonthAmt(emp, periods[0], PayGroup, dbconnect);

                            // For any other PAY_TYPE, both AMOUNT2 and BALANCE are 0, so those
                            // rows show only the recorded AMOUNT1 and no difference.
                            if (dt.Rows[i]["PAY_TYPE"].ToString().Trim() == "SE" || dt.Rows[i]["PAY_TYPE"].ToString().Trim() == "SN") dr2["AMOUNT2"] = amount2; else dr2["AMOUNT2"] = Convert.ToDouble("0.00");
                            if (dt.Rows[i]["PAY_TYPE"].ToString().Trim() == "SE" || dt.Rows[i]["PAY_TYPE"].ToString().Trim() == "SN") dr2["BALANCE"] = Math.Abs(double.Parse(dr2["AMOUNT2"].ToString()) - double.Parse(dr2["AMOUNT1"].ToString())); else dr2["BALANCE"] = Convert.ToDouble("0.00"); 
                            resigndate = empdal.GetResignDatebyFilter(emp, p, dbconnect);
                            if (resigndate != "")
                            {
                                dr2["TYPE"] = "Resignation";
                                dr2["TYPE2"] = "Resignation";
                                dr2["EFFECTDATE"] = resigndate;
                            }
                            else
                            {
                                newhireddate = empdal.GetNewHiredDatebyFilter(emp, p, dbconnect);
                                if (newhireddate != "")
                                {
                                    dr2["TYPE"] = "New Hired";
                                    dr2["TYPE2"] = "New Hired";
                                    dr2["EFFECTDATE"] = newhireddate;
                                }
                                else
                                {

                                    effectivedate = empprodal.GetEffectiveDatebyFilter(emp, p, dbconnect);
                                    if (effectivedate != "")
                                    {
                                        dr2["TYPE"] = "Adjustment";
                                        dr2["TYPE2"] = "Adjustment";
                                        dr2["EFFECTDATE"] = effectivedate;
                                    }
                                }
                            }
                            // A row is added only when the last-payment check returns true. A
                            // rejected row is never stored, so a later source row with the same
                            // employee and period is not found by Rows.Find and is evaluated
                            // again.
                            if (empdal.GetLastPaymentDatebyFilter(emp, p, dbconnect))
                            {
                                dr2["DESCR"] = p.MonthName + " " + p.Year;

                                dr2["TYPE"] = dr2["FLAG"].ToString() + ":" + dr2["TYPE"].ToString().Trim();

                                masterdatatable.Rows.Add(dr2);
                            }

                        }
                    }
                }

                // Here the table is added inside try, but an exception is rethrown in either case,
                // so callers get the same result on success as with the standard method.
                ds.Tables.Add(masterdatatable);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (wrapper)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }
    }
}
