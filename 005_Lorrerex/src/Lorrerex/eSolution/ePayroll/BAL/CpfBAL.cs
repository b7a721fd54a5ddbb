/*
 * Reads and maintains CPF contribution data for payroll. It builds a one-row summary of counts and
 * totals per statutory fund for a payment period, loads and updates rate rows from a table chosen
 * by period, and writes an audit row for each changed rate field. Every public method works
 * through the shared dbconn field: when it is null, the method opens its own connection (and, for
 * initialization and auditing, a transaction), then closes it and sets the field back to null in
 * finally. Update calls UpdateAudit before the DAL update, and UpdateAudit calls LoadCpfByID, so
 * both nested calls reuse the outer call's connection and read the stored row before it is
 * overwritten. Period strings are compared as yyyyMM integers to pick the rate year and the older
 * or newer table.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using System.ServiceModel;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Business layer for CPF operations. Its methods pass SQL work to PHtrxDAL, CpfDAL and
    /// AuditDAL and turn the DataTables they return into Cpf objects or a report DataSet.
    /// </summary>
    public class CpfBAL : BaseBAL, ICpfBAL
    {
        /// <summary>
        /// Connection shared by every method on this instance. Only the DbConnect constructor sets
        /// it for good; a method that finds it null sets it temporarily and resets it to null
        /// before returning, so nested calls made in between reuse it.
        /// </summary>
        protected DbConnect dbconn;
        /// <summary>
        /// Leaves dbconn null, so each call opens and closes its own connection.
        /// </summary>
        public CpfBAL()
            : base()
        { }

        /// <summary>
        /// Stores the caller's connection in dbconn. Methods then use it without opening,
        /// committing, rolling back or closing it, so the caller owns its lifetime and any
        /// transaction on it.
        /// </summary>
        public CpfBAL(DbConnect dbconnect)
            : base(dbconnect)
        { dbconn = dbconnect; }

        /// <summary>
        /// Returns a DataSet holding one table with a single row of 24 columns: counts (no*) and
        /// totals (tot*) per fund, the extra levy, and factor and interest values copied from
        /// cpfpayment. Counts sit at indices 3 to 10 and totals at 11 to 18, and the index
        /// arithmetic below depends on that.
        /// </summary>
        public DataSet LoadCPFReturn(CpfPayment cpfpayment, Query query, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            bool isinternaltrans = false;
            PHtrxDAL dal = new PHtrxDAL();
            EmployeeDAL dalemp = new EmployeeDAL();
            DataTable dt = new DataTable();
            DataRow dr;
            List<PayType> listpt = new List<PayType>();
            try
            {
                // Opens a connection only when none was injected; isinternaltrans tells finally to
                // close it. IsEncrypt is copied only onto this internal connection, and the
                // voluntary-CPF filter reads it later.
                if (dbconn == null)
                {
                    isinternaltrans = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                }
                // Rows are filled by index, not by name, so column order matters: 0 cType, 1
                // Period, 2 REFNO, 3 to 10 noCPF through noFWL, 11 to 18 totCPF through totFWL, 19
                // AddFWL, 20 totCommFactor, 21 totFWLp, 22 totCPFp, 23 nFactor.
                dt.Columns.Add("cType");
                dt.Columns.Add("Period");
                dt.Columns.Add("REFNO");

                dt.Columns.Add("noCPF", Type.GetType("System.Decimal"));
                dt.Columns.Add("noCDAC", Type.GetType("System.Decimal"));
                dt.Columns.Add("noMBMF", Type.GetType("System.Decimal"));
                dt.Columns.Add("noSINDA", Type.GetType("System.Decimal"));
                dt.Columns.Add("noECF", Type.GetType("System.Decimal"));
                dt.Columns.Add("noCC", Type.GetType("System.Decimal"));
                dt.Columns.Add("noSDF", Type.GetType("System.Decimal"));
                dt.Columns.Add("noFWL", Type.GetType("System.Decimal"));

                dt.Columns.Add("totCPF", Type.GetType("System.Decimal"));
                dt.Columns.Add("totCDAC", Type.GetType("System.Decimal"));
                dt.Columns.Add("totMBMF", Type.GetType("System.Decimal"));
                dt.Columns.Add("totSINDA", Type.GetType("System.Decimal"));
                dt.Columns.Add("totECF", Type.GetType("System.Decimal"));
                dt.Columns.Add("totCC", Type.GetType("System.Decimal"));
                dt.Columns.Add("totSDF", Type.GetType("System.Decimal"));
                dt.Columns.Add("totFWL", Type.GetType("System.Decimal"));
                dt.Columns.Add("AddFWL", Type.GetType("System.Decimal"));
                dt.Columns.Add("totCommFactor", Type.GetType("System.Decimal"));
                dt.Columns.Add("totFWLp", Type.GetType("System.Decimal"));
                dt.Columns.Add("totCPFp", Type.GetType("System.Decimal"));
                dt.Columns.Add("nFactor", Type.GetType("System.Decimal"));

                dr = dt.NewRow();
                // WageQuery "Y" returns one empty table, with no columns or rows, before any DAL
                // call. The finally block still closes an internally opened connection.
                if (query.WageQuery == "Y")
                {
                    ds.Tables.Add(new DataTable());
                    return ds;
                }
                // With "Q", the caller's WQuery criteria are wrapped in a NOT IN subquery on
                // EMPLOYEE, which turns them into an exclusion list. Any other value clears
                // WQuery, so no extra employee filter reaches the DAL.
                if (query.WageQuery == "Q")
                    query.WQuery = " and Employee.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + query.WQuery + ") ";
                else
                    query.WQuery = "";
                // Column 0 receives the literal text "cType", not the payment type.
                dr[0] = "cType";

                // Period holds the full month name and four-digit year of the period start. REFNO
                // takes the statutory voluntary reference value.
                dr[1] = cpfpayment.Period.StartDate.Date.ToString("MMMM yyyy");
                dr[2] = cpfpayment.Statutory.VolTransValue;
                // These amount column names are passed to every DAL call below. Multi-currency
                // payments switch them to the CV_ converted-value columns.
                string CPP_AMT_EE = "AMT_EE";
                string CPP_AMT_ER = "AMT_ER";
                if (cpfpayment.IsMultiCurrency)
                {
                    CPP_AMT_EE = "CV_AMT_EE";
                    CPP_AMT_ER = "CV_AMT_ER"; 
                }

                // The first PayType feeds the CPF count in column 3. Type 'V' names it VOLCPF; 'M'
                // and every other type keep it as it is and append a second entry, ANLV_BAL or
                // TOTAL_CPF.
                listpt.Add(new PayType());
                if (cpfpayment.Type == 'V')
                {
                    listpt[listpt.Count - 1].Code = "VOLCPF";
                    // For voluntary CPF, keeps only employees who have a non-trial VOLCPF row in
                    // the same period and voluntary account, an EMPSERV status of AC, RJ, RE, TD
                    // or NH, and abs(EE) plus ER greater than 0. The amount column names pass
                    // through Query.Decrypt with the connection's IsEncrypt flag.
                    query.WQuery += "AND EMPCODE in (Select EMPCODE from P_HTRX KKH,EMPSERV Where P_HTRX.EMPCODE=EMPSERV.EMP_NO and KKH.PAYCODE='VOLCPF' and isnull(KKH.TRIAL_RUN,space(0)) <> 'T'  and KKH.PERIOD=P_HTRX.PERIOD \r\nand (EMPSERV.EMP_STATUS='AC' OR EMPSERV.EMP_STATUS='RJ' OR EMPSERV.EMP_STATUS='RE' OR EMPSERV.EMP_STATUS='TD' OR EMPSERV.EMP_STATUS='NH') and KKH.CPFVOLACC=P_HTRX.CPFVOLACC and abs(ISNULL(" + Query.Decrypt(CPP_AMT_EE, dbconn.IsEncrypt) + ",0))+ISNULL(" + Query.Decrypt(CPP_AMT_ER, dbconn.IsEncrypt) + ",0)>0) ";
                }
                else if (cpfpayment.Type == 'M')
                {
                    listpt.Add(new PayType());
                    listpt[listpt.Count - 1].Code = "ANLV_BAL";
                }
                else
                {
                    listpt.Add(new PayType());
                    listpt[listpt.Count - 1].Code = "TOTAL_CPF";
                }
                // noCPF is the DAL count for the pay codes above within this statutory reference,
                // query and period.
                dr[3] = dal.CountPayCodeAndPeriodandCpfReference(listpt, cpfpayment.Statutory, query, cpfpayment.Period, dbconn, CPP_AMT_EE, CPP_AMT_ER, cpfpayment.IsMultiCurrency);

                // The six fund pay codes follow the column order noCDAC to noSDF and totCDAC to
                // totSDF. The loop writes entry i to columns i+4 and i+12, so reordering this list
                // moves values into other columns.
                listpt.Clear();
                listpt.Add(new PayType());
                listpt[listpt.Count - 1].Code = "CDAC";
                listpt.Add(new PayType());
                listpt[listpt.Count - 1].Code = "MOSQ";
                listpt.Add(new PayType());
                listpt[listpt.Count - 1].Code = "SINDA";
                listpt.Add(new PayType());
                listpt[listpt.Count - 1].Code = "EUCF";
                listpt.Add(new PayType());
                listpt[listpt.Count - 1].Code = "COMC";
                listpt.Add(new PayType());
                listpt[listpt.Count - 1].Code = "SDF";
                for (int i = 0; i < listpt.Count; i++)
                {
                    // Voluntary and MSO statutory accounts carry no fund contributions, so both
                    // the count and the total are set to 0. For COMC, the product of that zero and
                    // the factor stays 0.
                    if (cpfpayment.Statutory.StatutoryCode.Code == "CPFVOLACC" || cpfpayment.Statutory.StatutoryCode.Code == "MSOACCNO")
                    {
                        dr[i + 4] = 0;
                        dr[i + 12] = 0;
                        if (listpt[i].Code == "COMC")
                            dr[16] = Math.Abs(Convert.ToDecimal(dr[16].ToString().Trim()) * Convert.ToDecimal(cpfpayment.CommunityChestFactor));

                    }
                    else
                    {
                        // Resets to the base AMT_ columns for every fund lookup, even when the
                        // payment is multi-currency; the IsMultiCurrency flag is still passed
                        // through. The lines after the loop set the CV_ names again for the CPF
                        // and levy totals.
                        CPP_AMT_EE = "AMT_EE";
                        CPP_AMT_ER = "AMT_ER";                       
                        dr[i + 4] = dal.CountPayCodeAndPeriodandCpfReference(new List<PayType>() { listpt[i] }, cpfpayment.Statutory, query, cpfpayment.Period, dbconn, CPP_AMT_EE, CPP_AMT_ER, cpfpayment.IsMultiCurrency);
                        dr[i + 12] = dal.SumofAmountEEandERbyPayTypeandStatutoryandQueryandPeriod(new List<PayType>() { listpt[i] }, cpfpayment.Statutory, query, cpfpayment.Period, dbconn, CPP_AMT_EE, CPP_AMT_ER, cpfpayment.IsMultiCurrency);
                        // totCC (column 16) is replaced by the absolute value of the COMC sum
                        // times CommunityChestFactor. For example, a sum of -12.50 and a factor of
                        // 2 give 25.00. This must run after column 16 is filled in the same
                        // iteration.
                        if (listpt[i].Code == "COMC")
                            dr[16] = Math.Abs(Convert.ToDecimal(dr[16].ToString().Trim()) * Convert.ToDecimal(cpfpayment.CommunityChestFactor));
                    }
                }

                // Pay codes for the CPF total in column 11; the statutory code decides which entry
                // is summed.
                listpt.Clear();
                listpt.Add(new PayType());
                listpt[listpt.Count - 1].Code = "VOLCPF";
                listpt.Add(new PayType());
                listpt[listpt.Count - 1].Code = "TOTAL_CPF";
                listpt.Add(new PayType());
                listpt[listpt.Count - 1].Code = "ANLV_BAL";
                CPP_AMT_EE = "AMT_EE";
                CPP_AMT_ER = "AMT_ER";
                if (cpfpayment.IsMultiCurrency)
                {
                    CPP_AMT_EE = "CV_AMT_EE";
                    CPP_AMT_ER = "CV_AMT_ER";
                }

                // MSO accounts total ANLV_BAL, voluntary accounts total VOLCPF, and every other
                // reference totals TOTAL_CPF minus VOLCPF, all as absolute values. For example,
                // TOTAL_CPF 1500 and VOLCPF 200 give a totCPF of 1300.
                if (cpfpayment.Statutory.StatutoryCode.Code == "MSOACCNO")
                    dr[11] = Math.Abs(dal.SumofAmountEEandERbyPayTypeandStatutoryandQueryandPeriod(new List<PayType>() { listpt[2] }, cpfpayment.Statutory, query, cpfpayment.Period, dbconn, CPP_AMT_EE, CPP_AMT_ER, cpfpayment.IsMultiCurrency));
                else if (cpfpayment.Statutory.StatutoryCode.Code == "CPFVOLACC")
                    dr[11] = Math.Abs(dal.SumofAmountEEandERbyPayTypeandStatutoryandQueryandPeriod(new List<PayType>() { listpt[0] }, cpfpayment.Statutory, query, cpfpayment.Period, dbconn, CPP_AMT_EE, CPP_AMT_ER, cpfpayment.IsMultiCurrency));
                else
                    dr[11] = Math.Abs(dal.SumofAmountEEandERbyPayTypeandStatutoryandQueryandPeriod(new List<PayType>() { listpt[1] }, cpfpayment.Statutory, query, cpfpayment.Period, dbconn, CPP_AMT_EE, CPP_AMT_ER, cpfpayment.IsMultiCurrency) - dal.SumofAmountEEandERbyPayTypeandStatutoryandQueryandPeriod(new List<PayType>() { listpt[0] }, cpfpayment.Statutory, query, cpfpayment.Period, dbconn, CPP_AMT_EE, CPP_AMT_ER, cpfpayment.IsMultiCurrency));

                // noFWL counts FWL rows with the multi-currency flag fixed at false. totFWL adds
                // ExtraFwl to the FWL sum, and AddFWL records ExtraFwl alone, so a sum of 600 and
                // an extra 50 give 650 and 50. When FWL is excluded, all three are 0.
                if (!cpfpayment.ExcludeFWL)
                {

                    listpt.Clear();
                    listpt.Add(new PayType());
                    listpt[listpt.Count - 1].Code = "FWL";

                    CPP_AMT_EE = "AMT_EE";
                    CPP_AMT_ER = "AMT_ER";
                    if (cpfpayment.IsMultiCurrency)
                    {
                        CPP_AMT_EE = "CV_AMT_EE";
                        CPP_AMT_ER = "CV_AMT_ER";
                    }

                    dr[10] = dal.CountPayCodeAndPeriodandCpfReference(listpt, cpfpayment.Statutory, query, cpfpayment.Period, dbconn, CPP_AMT_EE, CPP_AMT_ER, false);
                    dr[18] = dal.SumofAmountEEandERbyPayTypeandStatutoryandQueryandPeriod(listpt, cpfpayment.Statutory, query, cpfpayment.Period, dbconn, CPP_AMT_EE, CPP_AMT_ER, cpfpayment.IsMultiCurrency) + cpfpayment.ExtraFwl;
                    dr[19] = cpfpayment.ExtraFwl;
                }
                else
                {
                    dr[10] = 0;

                    dr[18] = 0;
                    dr[19] = 0;
                }
                // Columns 20 and 23 both receive CommunityChestFactor; columns 21 and 22 take the
                // FWL interest and the contribution interest.
                dr[20] = cpfpayment.CommunityChestFactor;
                dr[21] = cpfpayment.FwlInterest;
                dr[22] = cpfpayment.ContributionInterest;
                dr[23] = cpfpayment.CommunityChestFactor;


                // The row is added only after every column is set, and the table joins the DataSet
                // last, so an exception leaves no partial table in the result.
                dt.Rows.Add(dr);
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                // Passes the exception on to the caller; cleanup still runs in finally.
                throw ex;
            }
            finally
            {
                // Closes and clears only a connection this call opened, and leaves an injected one
                // open.
                if (isinternaltrans)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
                dal = null;
            }
            return ds;
        }

        /// <summary>
        /// Runs CPF table initialization for period.IniYear, inside a transaction when it opens its
        /// own connection. Years up to 2010 use InitializeCPFNEW and years after 2010 use
        /// InitializeCPFNEW2, so 2009 runs only the first and 2012 only the second.
        /// </summary>
        public void InitializeCPF(Period period, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            CpfDAL dalcpf = new CpfDAL();
            bool isinternaltrans = false;
            try
            {
                if (dbconn == null)
                {
                    isinternaltrans = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                    // A transaction is begun only on an internal connection; with an injected one,
                    // the caller controls commit and rollback.
                    dbconn.TransBegin();
                }
                if (period.IniYear <= 2010)
                {
                    dalcpf.InitializeCPFNEW(period, dbconn);
                }
                // 2013 and 2014 return without calling either initializer. The finally block still
                // closes an internally opened connection.
                if (period.IniYear == 2013)
                    return;  
                else if (period.IniYear == 2014)
                    return;
                if (period.IniYear > 2010)
                {
                    dalcpf.InitializeCPFNEW2(period, dbconn);
                }
                // Commits only a transaction this call began.
                if (isinternaltrans)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rolls back an internal transaction before passing the exception on; an injected
                // connection is left for the caller to handle.
                if (isinternaltrans)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dalcpf = null;
                if (isinternaltrans)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Loads all CPF rate rows for the period as Cpf objects. period.Value must be a numeric
        /// yyyyMM string or int.Parse throws FormatException, and it decides both the year written
        /// into period.Year and whether the newer or the older table is read.
        /// </summary>
        public List<Cpf> LoadCpfByYear(Period period, Cpf cpf, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            CpfDAL dal = new CpfDAL();
            DataTable dt = new DataTable();
            List<Cpf> list = new List<Cpf>();

            int abc =0;

            string tempperiod = period.Value;
            
            bool isinternaltrans = false;
            try
            {
                if (dbconn == null)
                {
                    isinternaltrans = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                // Maps the period to the rate year sent to the DAL. For example, 201406 gives
                // 2015, 201305 gives 2014, and 201110 or 201205 give 2013. A period from 201501 to
                // 201612 gives period.Year plus one, so Year "2016" becomes 2017. The final else
                // keeps period.Year.
                if (int.Parse(tempperiod) >= int.Parse("201401") && int.Parse(tempperiod) <= int.Parse("201412"))
                    abc = 2015;
                else if (int.Parse(tempperiod) >= int.Parse("201209") && int.Parse(tempperiod) <= int.Parse("201312"))
                    abc = 2014;
                else if (int.Parse(tempperiod) >= int.Parse("201109") && int.Parse(tempperiod) <= int.Parse("201112"))
                    abc = 2013;
                else if (int.Parse(tempperiod) >= int.Parse("201201") && int.Parse(tempperiod) <= int.Parse("201208"))
                    abc = 2013;
                else if (int.Parse(tempperiod) >= int.Parse("201501") && int.Parse(tempperiod) <= int.Parse("201612"))
                    abc = Convert.ToInt16(period.Year) + 1;
                else if (int.Parse(tempperiod) >= int.Parse("201103") && int.Parse(tempperiod) <= int.Parse("201108"))
                    abc++;
                else
                    abc = Convert.ToInt16(period.Year); ;



                // Overwrites period.Year with the mapped year before the DAL call reads it.
                period.Year = abc.ToString();
                // Periods from 201009 on are read through LoadCPFNewByYear2, earlier ones through
                // LoadCPFNewByYear.
                if (int.Parse(tempperiod) >= int.Parse("201009"))
                {
                    dt = dal.LoadCPFNewByYear2(period, dbconn);
                }
                else
                {
                    dt = dal.LoadCPFNewByYear(period, dbconn);
                }
                // Each result row becomes one Cpf, in result order, and a DBNull column leaves its
                // property at the default. Every named column must exist in whichever table the
                // DAL returns. The direct casts need exact types (long for ROWNO, int for ID,
                // string for text, double for ages, salaries and rates), or InvalidCastException
                // is thrown.
                DataTableReader dr = dt.CreateDataReader();
                while (dr.Read())
                {
                    Cpf c = new Cpf();

                    if (dr["ROWNO"] != DBNull.Value)
                    {
                        c.ROWNO = (long)dr["ROWNO"];
                    }

                    if (dr["CPF_CAT"] != DBNull.Value)
                    {
                        c.CPF_CAT = (string)dr["CPF_CAT"];
                    }

                    if (dr["CPF_AGE_TYPE"] != DBNull.Value)
                    {
                        c.CPF_AGE_TYPE = (string)dr["CPF_AGE_TYPE"];
                    }

                    if (dr["AGE_FROM"] != DBNull.Value)
                    {
                        c.AGE_FROM = (double)dr["AGE_FROM"];
                    }

                    if (dr["AGE_TO"] != DBNull.Value)
                    {
                        c.AGE_TO = (double)dr["AGE_TO"];
                    }

                    if (dr["AGE_CODE"] != DBNull.Value)
                    {
                        c.AGE_CODE = (string)dr["AGE_CODE"];
                    }

                    if (dr["DESCRIPTION"] != DBNull.Value)
                    {
                        c.DESCRIPTION = (string)dr["DESCRIPTION"];
                    }

                    if (dr["SALARY_TO1"] != DBNull.Value)
                    {
                        c.SALARY_TO1 = (double)dr["SALARY_TO1"];
                    }

                    if (dr["SALARY_TO2"] != DBNull.Value)
                    {
                        c.SALARY_TO2 = (double)dr["SALARY_TO2"];
                    }

                    if (dr["SALARY_TO3"] != DBNull.Value)
                    {
                        c.SALARY_TO3 = (double)dr["SALARY_TO3"];
                    }

                    if (dr["SALARY_TO4"] != DBNull.Value)
                    {
                        c.SALARY_TO4 = (double)dr["SALARY_TO4"];
                    }

                    if (dr["SALARY_TO5"] != DBNull.Value)
                    {
                        c.SALARY_TO5 = (double)dr["SALARY_TO5"];
                    }

                    // S1 to S4 each follow the same pattern of EE and ER values plus MINUS and ADD
                    // pairs; S5 uses AW, OW and MAXWAGE pairs instead.
                    if (dr["S1_EE"] != DBNull.Value)
                    {
                        c.S1_EE = (double)dr["S1_EE"];
                    }


                    if (dr["S1_ER"] != DBNull.Value)
                    {
                        c.S1_ER = (double)dr["S1_ER"];
                    }

                    if (dr["S1_MINUS_EE"] != DBNull.Value)
                    {
                        c.S1_MINUS_EE = (double)dr["S1_MINUS_EE"];
                    }

                    if (dr["S1_MINUS_ER"] != DBNull.Value)
                    {
                        c.S1_MINUS_ER = (double)dr["S1_MINUS_ER"];
                    }

                    if (dr["S1_ADD_EE"] != DBNull.Value)
                    {
                        c.S1_ADD_EE = (double)dr["S1_ADD_EE"];
                    }

                    if (dr["S1_ADD_ER"] != DBNull.Value)
                    {
                        c.S1_ADD_ER = (double)dr["S1_ADD_ER"];
                    }

                    if (dr["S2_EE"] != DBNull.Value)
                    {
                        c.S2_EE = (double)dr["S2_EE"];
                    }

                    if (dr["S2_ER"] != DBNull.Value)
                    {
                        c.S2_ER = (double)dr["S2_ER"];
                    }


                    if (dr["S2_MINUS_EE"] != DBNull.Value)
                    {
                        c.S2_MINUS_EE = (double)dr["S2_MINUS_EE"];
                    }

                    if (dr["S2_MINUS_ER"] != DBNull.Value)
                    {
                        c.S2_MINUS_ER = (double)dr["S2_MINUS_ER"];
                    }

                    if (dr["S2_ADD_EE"] != DBNull.Value)
                    {
                        c.S2_ADD_EE = (double)dr["S2_ADD_EE"];
                    }

                    if (dr["S2_ADD_ER"] != DBNull.Value)
                    {
                        c.S2_ADD_ER = (double)dr["S2_ADD_ER"];
                    }

                    if (dr["S3_EE"] != DBNull.Value)
                    {
                        c.S3_EE = (double)dr["S3_EE"];
                    }

                    if (dr["S3_ER"] != DBNull.Value)
                    {
                        c.S3_ER = (double)dr["S3_ER"];
                    }

                    if (dr["S3_MINUS_EE"] != DBNull.Value)
                    {
                        c.S3_MINUS_EE = (double)dr["S3_MINUS_EE"];
                    }

                    if (dr["S3_MINUS_ER"] != DBNull.Value)
                    {
                        c.S3_MINUS_ER = (double)dr["S3_MINUS_ER"];
                    }

                    if (dr["S3_ADD_EE"] != DBNull.Value)
                    {
                        c.S3_ADD_EE = (double)dr["S3_ADD_EE"];
                    }

                    if (dr["S3_ADD_ER"] != DBNull.Value)
                    {
                        c.S3_ADD_ER = (double)dr["S3_ADD_ER"];
                    }

                    if (dr["S4_EE"] != DBNull.Value)
                    {
                        c.S4_EE = (double)dr["S4_EE"];
                    }

                    if (dr["S4_ER"] != DBNull.Value)
                    {
                        c.S4_ER = (double)dr["S4_ER"];
                    }

                    if (dr["S4_MINUS_EE"] != DBNull.Value)
                    {
                        c.S4_MINUS_EE = (double)dr["S4_MINUS_EE"];
                    }

                    if (dr["S4_MINUS_ER"] != DBNull.Value)
                    {
                        c.S4_MINUS_ER = (double)dr["S4_MINUS_ER"];
                    }

                    if (dr["S4_ADD_EE"] != DBNull.Value)
                    {
                        c.S4_ADD_EE = (double)dr["S4_ADD_EE"];
                    }

                    if (dr["S4_ADD_ER"] != DBNull.Value)
                    {
                        c.S4_ADD_ER = (double)dr["S4_ADD_ER"];
                    }

                    if (dr["S5_AW_EE"] != DBNull.Value)
                    {
                        c.S5_AW_EE = (double)dr["S5_AW_EE"];
                    }

                    if (dr["S5_AW_ER"] != DBNull.Value)
                    {
                        c.S5_AW_ER = (double)dr["S5_AW_ER"];
                    }

                    if (dr["S5_OW_EE"] != DBNull.Value)
                    {
                        c.S5_OW_EE = (double)dr["S5_OW_EE"];
                    }

                    if (dr["S5_OW_ER"] != DBNull.Value)
                    {
                        c.S5_OW_ER = (double)dr["S5_OW_ER"];
                    }

                    if (dr["S5_MAXWAGE_EE"] != DBNull.Value)
                    {
                        c.S5_MAXWAGE_EE = (double)dr["S5_MAXWAGE_EE"];
                    }

                    if (dr["S5_MAXWAGE_ER"] != DBNull.Value)
                    {
                        c.S5_MAXWAGE_ER = (double)dr["S5_MAXWAGE_ER"];
                    }

                    if (dr["EMP_R4"] != DBNull.Value)
                    {
                        c.EMP_R4 = (double)dr["EMP_R4"];
                    }

                    if (dr["EMP_E4"] != DBNull.Value)
                    {
                        c.EMP_E4 = (double)dr["EMP_E4"];
                    }

                    if (dr["ID"] != DBNull.Value)
                    {
                        c.ID = (int)dr["ID"];
                    }
                    // An empty table yields an empty list, never null.
                    list.Add(c);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                // Closes and clears only a connection this call opened.
                if (isinternaltrans)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Saves an edited rate row. It maps the period to a year, writes audit rows for changed
        /// fields, then updates the row in the table chosen by period. period.Value must parse as
        /// an integer.
        /// </summary>
        public void Update(Period period, Cpf cpf, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            CpfDAL dal = new CpfDAL();


            int abc = 0;

            string tempperiod = period.Value;
            bool isinternaltrans = false;
            try
            {
                // No transaction is begun here. When this call opens the connection, UpdateAudit
                // sees a non-null dbconn and skips its own transaction, so the audit inserts and
                // the DAL update run on this connection without one.
                if (dbconn == null)
                {
                    isinternaltrans = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);

                }
                
                // Periods 201209 to 201312 map to 2014, 201109 to 201208 map to 2013, and from
                // 201401 on period.Year is kept. The result is written back to period.Year.
                if (int.Parse(tempperiod) >= int.Parse("201209") && int.Parse(tempperiod) <= int.Parse("201312"))
                    abc = 2014;
                else if (int.Parse(tempperiod) >= int.Parse("201109") && int.Parse(tempperiod) <= int.Parse("201112"))
                    abc = 2013;
                else if (int.Parse(tempperiod) >= int.Parse("201201") && int.Parse(tempperiod) <= int.Parse("201208"))
                    abc = 2013;
                else if (int.Parse(tempperiod) >= int.Parse("201401"))
                    abc = Convert.ToInt16(period.Year);
                else if (int.Parse(tempperiod) >= int.Parse("201103") && int.Parse(tempperiod) <= int.Parse("201108"))
                    abc++;

                period.Year = abc.ToString();
                // UpdateAudit runs before the update so that its LoadCpfByID reads the stored
                // values about to be overwritten. Table 2 labels the audit rows CPFNEW2 and table
                // 1 labels them CPFNEW.
                if (int.Parse(tempperiod) >= int.Parse("201009"))
                {
                    UpdateAudit(period, cpf, accesstoken, 2);
                    dal.UpdateCPFNEW2(cpf, dbconn);
                }
                else
                {
                    UpdateAudit(period, cpf, accesstoken, 1);
                    dal.UpdateCPFNEW(cpf, dbconn);
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isinternaltrans)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Loads one rate row through the ID-based DAL query, using the newer reader from 201009
        /// on. The cpf argument is passed to the DAL unchanged.
        /// </summary>
        public Cpf LoadCpfByID(Period period, Cpf cpf, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            CpfDAL dal = new CpfDAL();
            DataTable dt = new DataTable();
            Cpf c = new Cpf();

            int abc = 0;

            string tempperiod = period.Value;
            bool isinternaltrans = false;
            try
            {
                if (dbconn == null)
                {
                    isinternaltrans = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                if (int.Parse(tempperiod) >= int.Parse("201209") && int.Parse(tempperiod) <= int.Parse("201312"))
                    abc = 2014;
                else if (int.Parse(tempperiod) >= int.Parse("201109") && int.Parse(tempperiod) <= int.Parse("201112"))
                    abc = 2013;
                else if (int.Parse(tempperiod) >= int.Parse("201201") && int.Parse(tempperiod) <= int.Parse("201208"))
                    abc = 2013;
                else if (int.Parse(tempperiod) >= int.Parse("201401"))
                    abc = Convert.ToInt16(period.Year);
                else if (int.Parse(tempperiod) >= int.Parse("201103") && int.Parse(tempperiod) <= int.Parse("201108"))
                    abc++;



                if (int.Parse(tempperiod) >= int.Parse("201009"))
                {
                    dt = dal.LoadCPFNewByID2(cpf,  dbconn);
                }
                else
                {
                    dt = dal.LoadCPFNewByID(cpf, dbconn);
                }
                // When several rows come back, each one replaces c, so the last row wins. With no
                // rows, the empty Cpf created above is returned.
                DataTableReader dr = dt.CreateDataReader();
                while (dr.Read())
                {
                    c = new Cpf();

                    if (dr["ROWNO"] != DBNull.Value)
                    {
                        c.ROWNO = (long)dr["ROWNO"];
                    }

                    if (dr["CPF_CAT"] != DBNull.Value)
                    {
                        c.CPF_CAT = (string)dr["CPF_CAT"];
                    }

                    if (dr["CPF_AGE_TYPE"] != DBNull.Value)
                    {
                        c.CPF_AGE_TYPE = (string)dr["CPF_AGE_TYPE"];
                    }

                    if (dr["AGE_FROM"] != DBNull.Value)
                    {
                        c.AGE_FROM = (double)dr["AGE_FROM"];
                    }

                    if (dr["AGE_TO"] != DBNull.Value)
                    {
                        c.AGE_TO = (double)dr["AGE_TO"];
                    }

                    if (dr["AGE_CODE"] != DBNull.Value)
                    {
                        c.AGE_CODE = (string)dr["AGE_CODE"];
                    }

                    if (dr["DESCRIPTION"] != DBNull.Value)
                    {
                        c.DESCRIPTION = (string)dr["DESCRIPTION"];
                    }

                    if (dr["SALARY_TO1"] != DBNull.Value)
                    {
                        c.SALARY_TO1 = (double)dr["SALARY_TO1"];
                    }

                    if (dr["SALARY_TO2"] != DBNull.Value)
                    {
                        c.SALARY_TO2 = (double)dr["SALARY_TO2"];
                    }

                    if (dr["SALARY_TO3"] != DBNull.Value)
                    {
                        c.SALARY_TO3 = (double)dr["SALARY_TO3"];
                    }

                    if (dr["SALARY_TO4"] != DBNull.Value)
                    {
                        c.SALARY_TO4 = (double)dr["SALARY_TO4"];
                    }

                    if (dr["SALARY_TO5"] != DBNull.Value)
                    {
                        c.SALARY_TO5 = (double)dr["SALARY_TO5"];
                    }

                    if (dr["S1_EE"] != DBNull.Value)
                    {
                        c.S1_EE = (double)dr["S1_EE"];
                    }


                    if (dr["S1_ER"] != DBNull.Value)
                    {
                        c.S1_ER = (double)dr["S1_ER"];
                    }

                    if (dr["S1_MINUS_EE"] != DBNull.Value)
                    {
                        c.S1_MINUS_EE = (double)dr["S1_MINUS_EE"];
                    }

                    if (dr["S1_MINUS_ER"] != DBNull.Value)
                    {
                        c.S1_MINUS_ER = (double)dr["S1_MINUS_ER"];
                    }

                    if (dr["S1_ADD_EE"] != DBNull.Value)
                    {
                        c.S1_ADD_EE = (double)dr["S1_ADD_EE"];
                    }

                    if (dr["S1_ADD_ER"] != DBNull.Value)
                    {
                        c.S1_ADD_ER = (double)dr["S1_ADD_ER"];
                    }

                    if (dr["S2_EE"] != DBNull.Value)
                    {
                        c.S2_EE = (double)dr["S2_EE"];
                    }

                    if (dr["S2_ER"] != DBNull.Value)
                    {
                        c.S2_ER = (double)dr["S2_ER"];
                    }


                    if (dr["S2_MINUS_EE"] != DBNull.Value)
                    {
                        c.S2_MINUS_EE = (double)dr["S2_MINUS_EE"];
                    }

                    if (dr["S2_MINUS_ER"] != DBNull.Value)
                    {
                        c.S2_MINUS_ER = (double)dr["S2_MINUS_ER"];
                    }

                    if (dr["S2_ADD_EE"] != DBNull.Value)
                    {
                        c.S2_ADD_EE = (double)dr["S2_ADD_EE"];
                    }

                    if (dr["S2_ADD_ER"] != DBNull.Value)
                    {
                        c.S2_ADD_ER = (double)dr["S2_ADD_ER"];
                    }

                    if (dr["S3_EE"] != DBNull.Value)
                    {
                        c.S3_EE = (double)dr["S3_EE"];
                    }

                    if (dr["S3_ER"] != DBNull.Value)
                    {
                        c.S3_ER = (double)dr["S3_ER"];
                    }

                    if (dr["S3_MINUS_EE"] != DBNull.Value)
                    {
                        c.S3_MINUS_EE = (double)dr["S3_MINUS_EE"];
                    }

                    if (dr["S3_MINUS_ER"] != DBNull.Value)
                    {
                        c.S3_MINUS_ER = (double)dr["S3_MINUS_ER"];
                    }

                    if (dr["S3_ADD_EE"] != DBNull.Value)
                    {
                        c.S3_ADD_EE = (double)dr["S3_ADD_EE"];
                    }

                    if (dr["S3_ADD_ER"] != DBNull.Value)
                    {
                        c.S3_ADD_ER = (double)dr["S3_ADD_ER"];
                    }

                    if (dr["S4_EE"] != DBNull.Value)
                    {
                        c.S4_EE = (double)dr["S4_EE"];
                    }

                    if (dr["S4_ER"] != DBNull.Value)
                    {
                        c.S4_ER = (double)dr["S4_ER"];
                    }

                    if (dr["S4_MINUS_EE"] != DBNull.Value)
                    {
                        c.S4_MINUS_EE = (double)dr["S4_MINUS_EE"];
                    }

                    if (dr["S4_MINUS_ER"] != DBNull.Value)
                    {
                        c.S4_MINUS_ER = (double)dr["S4_MINUS_ER"];
                    }

                    if (dr["S4_ADD_EE"] != DBNull.Value)
                    {
                        c.S4_ADD_EE = (double)dr["S4_ADD_EE"];
                    }

                    if (dr["S4_ADD_ER"] != DBNull.Value)
                    {
                        c.S4_ADD_ER = (double)dr["S4_ADD_ER"];
                    }

                    if (dr["S5_AW_EE"] != DBNull.Value)
                    {
                        c.S5_AW_EE = (double)dr["S5_AW_EE"];
                    }

                    if (dr["S5_AW_ER"] != DBNull.Value)
                    {
                        c.S5_AW_ER = (double)dr["S5_AW_ER"];
                    }

                    if (dr["S5_OW_EE"] != DBNull.Value)
                    {
                        c.S5_OW_EE = (double)dr["S5_OW_EE"];
                    }

                    if (dr["S5_OW_ER"] != DBNull.Value)
                    {
                        c.S5_OW_ER = (double)dr["S5_OW_ER"];
                    }

                    if (dr["S5_MAXWAGE_EE"] != DBNull.Value)
                    {
                        c.S5_MAXWAGE_EE = (double)dr["S5_MAXWAGE_EE"];
                    }

                    if (dr["S5_MAXWAGE_ER"] != DBNull.Value)
                    {
                        c.S5_MAXWAGE_ER = (double)dr["S5_MAXWAGE_ER"];
                    }

                    if (dr["EMP_R4"] != DBNull.Value)
                    {
                        c.EMP_R4 = (double)dr["EMP_R4"];
                    }

                    if (dr["EMP_E4"] != DBNull.Value)
                    {
                        c.EMP_E4 = (double)dr["EMP_E4"];
                    }

                    if (dr["ID"] != DBNull.Value)
                    {
                        c.ID = (int)dr["ID"];
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                // Closes and clears only a connection this call opened, so a call from UpdateAudit
                // leaves the outer connection open.
                if (isinternaltrans)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return c;
        }

        /// <summary>
        /// Writes one audit row for each listed rate field whose new value in obj differs from the
        /// stored value, compared as text. The table argument only labels the rows: 1 as CPFNEW,
        /// any other value as CPFNEW2.
        /// </summary>
        public void UpdateAudit(Period period, Cpf obj, AccessToken accesstoken, int table)
        {
            // Only these 35 property names are audited; identity, category and age columns are
            // never compared.
            List<string> fieldlist = new List<string>();

            fieldlist.Add("SALARY_TO1");
            fieldlist.Add("SALARY_TO2");
            fieldlist.Add("SALARY_TO3");
            fieldlist.Add("SALARY_TO4");
            fieldlist.Add("SALARY_TO5");

            fieldlist.Add("S1_EE");
            fieldlist.Add("S1_ER");
            fieldlist.Add("S1_MINUS_EE");
            fieldlist.Add("S1_MINUS_ER");
            fieldlist.Add("S1_ADD_EE");
            fieldlist.Add("S1_ADD_ER");

            fieldlist.Add("S2_EE");
            fieldlist.Add("S2_ER");
            fieldlist.Add("S2_MINUS_EE");
            fieldlist.Add("S2_MINUS_ER");
            fieldlist.Add("S2_ADD_EE");
            fieldlist.Add("S2_ADD_ER");

            fieldlist.Add("S3_EE");
            fieldlist.Add("S3_ER");
            fieldlist.Add("S3_MINUS_EE");
            fieldlist.Add("S3_MINUS_ER");
            fieldlist.Add("S3_ADD_EE");
            fieldlist.Add("S3_ADD_ER");

            fieldlist.Add("S4_EE");
            fieldlist.Add("S4_ER");
            fieldlist.Add("S4_MINUS_EE");
            fieldlist.Add("S4_MINUS_ER");
            fieldlist.Add("S4_ADD_EE");
            fieldlist.Add("S4_ADD_ER");

            fieldlist.Add("S5_AW_EE");
            fieldlist.Add("S5_AW_ER");
            fieldlist.Add("S5_OW_EE");
            fieldlist.Add("S5_OW_ER");
            fieldlist.Add("S5_MAXWAGE_EE");
            fieldlist.Add("S5_MAXWAGE_ER");

            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isinternaltrans = false;
            try
            {
                // An existing connection also gets IsEncrypt from the token, so both paths carry
                // the same flag.
                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                // With no connection yet, the audit inserts run in a transaction begun here, which
                // is committed at the end or rolled back on error.
                if (dbconn == null)
                {
                    isinternaltrans = true;
                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }

                Audit audit = new Audit();
                AuditDAL dal = new AuditDAL();
                Cpf dbcpf = new Cpf();
                Period p = new Period();
                p.Year = period.Year;
                dbcpf.ID = obj.ID;
                // Reads the stored row by obj.ID. Since dbconn is now non-null, LoadCpfByID reuses
                // this connection and does not close it.
                dbcpf = LoadCpfByID(period, dbcpf, accesstoken);
                if (obj != null)
                {
                    Type t1 = obj.GetType();
                    PropertyInfo[] pi1 = t1.GetProperties();
                    Object o1, o2;

                    // Every property of obj is visited for each field name. o1 and o2 are reset on
                    // each pass, so a property that does not match the name compares empty text
                    // with empty text and writes nothing.
                    for (int i = 0; i < fieldlist.Count; i++)
                    {
                        for (int j = 0; j < pi1.Length; j++)
                        {
                            o1 = null; o2 = null;
                            // This branch handles Parent.Child names by reading the child property
                            // of a class-typed property. None of the names listed above contains a
                            // dot, so for them only the plain branch runs.
                            if (fieldlist[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (fieldlist[i].ToString().Trim().ToUpper().Split('.')[0] == pi1[j].Name.Trim().ToUpper())
                                {
                                    if (pi1[j].PropertyType.IsClass == true)
                                    {
                                        Type t2 = pi1[j].PropertyType;
                                        PropertyInfo[] pi2 = t2.GetProperties();
                                        for (int k = 0; k < pi2.Length; k++)
                                        {
                                            if (fieldlist[i].ToString().Trim().ToUpper().Split('.')[1] == pi2[k].Name.Trim().ToUpper())
                                            {
                                                o1 = pi2[k].GetValue(pi1[j].GetValue(obj, null), null);

                                                // The stored value is read from dbcpf's properties
                                                // at the same indices j and k found on obj.
                                                Type t3 = dbcpf.GetType();
                                                PropertyInfo[] pi3 = t3.GetProperties();

                                                Type t4 = pi3[j].PropertyType;
                                                PropertyInfo[] pi4 = t4.GetProperties();
                                                o2 = pi4[k].GetValue(pi3[j].GetValue(dbcpf, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        o1 = pi1[j].GetValue(obj, null);
                                        Type t3 = dbcpf.GetType();
                                        PropertyInfo[] pi3 = t3.GetProperties();
                                        o2 = pi3[j].GetValue(dbcpf, null);
                                    }
                                }
                            }
                            else
                            {
                                // On a plain match, o1 is obj's value and o2 reads the same
                                // property, by index j, from the stored row.
                                if (fieldlist[i].ToString().Trim().ToUpper() == pi1[j].Name.Trim().ToUpper())
                                {
                                    o1 = pi1[j].GetValue(obj, null);
                                    o2 = obj.GetType().GetProperties()[j].GetValue(dbcpf, null);
                                }
                            }

                            // Nulls become empty text, so a null stored value and a null new value
                            // count as equal.
                            if (o1 == null)
                                o1 = "";
                            if (o2 == null)
                                o2 = "";

                            // For example, a stored S1_EE of 20 and a new value of 17 compare "17"
                            // with "20", which differ, and produce one audit row with OldValue 20
                            // and NewValue 17.
                            if (o1.ToString().CompareTo(o2.ToString()) != 0)
                            {
                                audit = new Audit();
                                // Date properties are shown as dd/MM/yyyy, and the default
                                // DateTime as empty text.
                                if (pi1[j].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (o1 != null)
                                    {
                                        if (Convert.ToDateTime(o1) != new DateTime())
                                        {
                                            o1 = Convert.ToDateTime(o1).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            o1 = "";
                                    }
                                    if (o2 != null)
                                    {
                                        if (Convert.ToDateTime(o2) != new DateTime())
                                        {
                                            o2 = Convert.ToDateTime(o2).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            o2 = "";
                                    }
                                }
                                // Each audit row records the old and new text, the user from the
                                // token, the period value and obj's cycle code.
                                audit.NewValue = o1.ToString().Trim();
                                audit.OldValue = o2.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "UPDATE CPF";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Period.Value = period.Value;
                                audit.Cycle.Code = obj.Cycle.Code;
                                if (table == 1)
                                {
                                    audit.TableName = "CPFNEW".ToUpper();
                                }
                                else
                                {
                                    audit.TableName = "CPFNEW2".ToUpper();
                                }

                                audit.Otherdesciption = "";
                                // For dotted names, only the part before the dot is stored as the
                                // field name.
                                if (fieldlist[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    audit.FieldName = fieldlist[i].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = fieldlist[i].ToString().Trim().ToUpper();
                                }
                                // One insert per changed field, on the same connection used for
                                // the read.
                                dal.Insert(audit, dbconn);
                            }
                        }
                    }
                }
                if (isinternaltrans)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rolls back only a transaction this call began, then passes the exception on.
                if (isinternaltrans)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isinternaltrans)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

    }
}
