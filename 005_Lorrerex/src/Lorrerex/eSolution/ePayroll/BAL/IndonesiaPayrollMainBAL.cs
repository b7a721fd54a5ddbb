/*
 * Computes Indonesian payroll figures: it reads wage and tax-table rows through the DAL classes,
 * derives gross wage, job deduction, relief and a banded income tax, and maps statutory rates.
 * Methods that query the database share the dbconn field: when it is null a method opens its own
 * connection and closes it, and otherwise it reuses the caller's connection. GetIncomeTax drives
 * the main path. It loads the year's table, calls GetGrossWage (which calls GetHealthFund), maps
 * the marital status, then applies the job deduction and the TAX bands. GetGrossWage and
 * GetHealthFund both write the result field, so calls on one instance should not run at the same
 * time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class IndonesiaPayrollMainBAL : BaseBAL, IIndonesiaPayrollMainBAL
    {
        /// <summary>
        /// Scratch value written by GetHealthFund and GetGrossWage. GetIncomeTax and
        /// CalPayTrxGrossWage declare a local result that hides it.
        /// </summary>
        double result = 0;

        /// <summary>
        /// The load runs during construction, so obj's CPFOWWAGE and CPFAWWAGE are filled from the
        /// database as a side effect.
        /// </summary>
        public IndonesiaPayrollMainBAL(YearToDate obj, AccessToken accesstoken)
        {
            LoadByEmpNoAndPeriodAndCycle(obj, accesstoken);
        }

        public List<YearToDate> LoadByEmpNoAndPeriodAndCycle(YearToDate obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            YTDEmployeeDAL empdal = new YTDEmployeeDAL();
            List<YearToDate> ytdlist = new List<YearToDate>();
            Boolean bAutoCommit = false;
            try
            {
                // With no connection set, this call owns one: it opens it and begins a
                // transaction, and the finally block closes it and clears the field. A connection
                // set by the caller is reused and left open.
                if (dbconn == null)
                {
                    bAutoCommit = true;
                    dbconn = new DbConnect(); ;
                    dbconn.OpenConnection(dbtoken);
                    dbconn.TransBegin();
                }

                DataTable dt = empdal.LoadByKey(obj, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each row overwrites the same obj, so with several rows the last row's
                        // values remain. A blank value becomes 0.
                        DataRow dr = dt.Rows[i];
                        obj.CPFOWWAGE = dr["CPFOWWAGE"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dr["CPFOWWAGE"]);
                        obj.CPFAWWAGE = dr["CPFAWWAGE"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dr["CPFAWWAGE"]);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empdal = null;
                if (bAutoCommit)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }            
            return ytdlist;
        }

        public double GetTotalWage(List<YearToDate> listObj)
        {
            double TotalWage = 0;
            // An empty list gives 0. For example, wages (100 + 50) and (200 + 0) sum to 350.
            if (listObj.Count > 0)
            {
                for (int i = 0; i < listObj.Count; i++)
                {
                    TotalWage += (listObj[i].CPFOWWAGE + listObj[i].CPFAWWAGE);
                }
            }

            return TotalWage;
        }

        public List<Cfund> LoadIncomeTaxByCategory(Cfund fund,AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            IncomeTaxDAL dal = new IncomeTaxDAL();
            DataTable dt = new DataTable();
            List<Cfund> incometax = new List<Cfund>();

            Boolean bAutoCommit = false;
            try
            {
                // The same rule applies here: the method opens and later closes its own connection
                // only when none is set, and it starts no transaction.
                if (dbconn == null)
                {
                    bAutoCommit = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }
                dt = dal.LoadAllByKey(fund, dbconn);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Cfund item = new Cfund();
                    // ID must hold an integer, because an empty value fails to convert, while
                    // blank amounts and rates become 0. FORWHAT maps to CAT and _PERCENT maps to
                    // RATE.
                    item.ID = Convert.ToInt32(dt.Rows[i]["ID"].ToString());
                    item.CAT = dt.Rows[i]["FORWHAT"].ToString();
                    item.FROM_SALARY = string.IsNullOrEmpty(dt.Rows[i]["FM_AMOUNT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[i]["FM_AMOUNT"].ToString());
                    item.TO_SALARY = string.IsNullOrEmpty(dt.Rows[i]["TO_AMOUNT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[i]["TO_AMOUNT"].ToString());
                    item.RATE = string.IsNullOrEmpty(dt.Rows[i]["_PERCENT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[i]["_PERCENT"].ToString());
                    item.Period.Year = dt.Rows[i]["YEAR"].ToString().Trim();
                    incometax.Add(item);
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (bAutoCommit)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return incometax;
        }

        public double CalPayTrxGrossWage()
        {
            double result = 0;

            return result;
        }

        public int GetStatusByEmployeeMaritalStatus(string MSTATUS,int DCHILD)
        {
            // Codes are matched case-sensitively. S gives 0 whatever the child count, and M gives
            // 1, 2, 3 or 4 for 0, 1, 2, or 3 or more children.
            if (MSTATUS == "S")
                return 0;
            else if (MSTATUS == "M" && DCHILD == 0)
                return 1;
            else if (MSTATUS == "M" && DCHILD == 1)
                return 2;
            else if (MSTATUS == "M" && DCHILD == 2)
                return 3;
            else if (MSTATUS == "M" && DCHILD >=3)
                return 4;
            // Any other code, including null, or a negative child count under M, gives -1.
            return -1;
        }

        public IndonesiaProcess GetStatutoryValue(Cfund obj, Employee empObj, AccessToken accesstoken)
        {
            double FROM_SALARY = 0;
            double TO_SALARY = 0;
            int STATUS = 0;
            DataTable dt = new DataTable();
            IncomeTaxDAL incotax = new IncomeTaxDAL();
            IndonesiaProcess indo = new IndonesiaProcess();
            // This method opens no connection of its own and passes the dbconn field as it stands.
            dt = incotax.LoadAll(obj, dbconn);

            DataView dv = new DataView(dt);

            // Each statutory category needs at least one row, since dv[0] is read on the filtered
            // view. Only the first row's FROM_SALARY is used, and a blank value becomes 0.
            dv.RowFilter = string.Format("CAT='{0}'", "JKK");
            indo.JKK = dv[0]["FROM_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["FROM_SALARY"]);

            dv.RowFilter = string.Format("CAT='{0}'", "JKM");
            indo.JKM = dv[0]["FROM_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["FROM_SALARY"]);

            dv.RowFilter = string.Format("CAT='{0}'", "JHT");
            indo.JHT = dv[0]["FROM_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["FROM_SALARY"]);

            dv.RowFilter = string.Format("CAT='{0}'", "JHE");
            indo.JHT_EE = dv[0]["FROM_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["FROM_SALARY"]);

            dv.RowFilter = string.Format("CAT='{0}'", "JHR");
            indo.JHT_ER = dv[0]["FROM_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["FROM_SALARY"]);

            dv.RowFilter = string.Format("CAT='{0}'", "MAD");
            indo.MarriedTax = dv[0]["FROM_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["FROM_SALARY"]);

            dv.RowFilter = string.Format("CAT='{0}'", "SIN");
            indo.SingleTax = dv[0]["FROM_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["FROM_SALARY"]);

            double fromsal = 0, tosal = 0, _percent =0, PTKPFROM=0, length =0, TAX=0;

            dv.RowFilter = string.Format("CAT='{0}'", "TAX");
            if (dv.Count > 0)
            {
                PTKPFROM = TO_SALARY;
                TAX = 0;
                for (int i = 0; i < dv.Count; i++)
                {
                    fromsal = dv[0]["FROM_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["FROM_SALARY"]);
                    tosal = dv[0]["TO_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["TO_SALARY"]);
                    _percent = dv[0]["_PERCENT"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["_PERCENT"]);

                    if (TO_SALARY > tosal)
                    {
                        length = tosal - fromsal;
                        if(fromsal != 0)
                            length += 1;
                        if (PTKPFROM > length)
                        {
                            TAX += (length * _percent) / 100;
                        }
                        else
                        {
                            TAX = TO_SALARY + ((PTKPFROM * _percent) / 100);
                            break;
                        }
                        PTKPFROM = PTKPFROM - length;
                    }
                    else
                    {
                        TAX += (PTKPFROM * (_percent / 100));
                        break;
                    }
                }
                indo.IncomeTax = TAX;
            }

            // PersonalReilef takes the FROM_SALARY of the first PRT row.
            dv.RowFilter = string.Format("CAT='{0}'", "PRT");
            if(dv.Count>0)
            {
                for(int i=0;i<dv.Count;i++)
                {
                    _percent = dv[0]["_PERCENT"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["_PERCENT"]);
                    fromsal = dv[0]["FROM_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(dv[0]["FROM_SALARY"]);

                    indo.PersonalReilef = fromsal;

                    if (STATUS == 0)
                        break;
                    else if (STATUS == 1)
                        break;
                    else if (STATUS == 2)
                        break;
                    else if (STATUS == 3)
                        break;
                    else if (STATUS == 4)
                        break;
                    else
                    {
                        indo.PersonalReilef = 0;
                        break;
                    }

                }
            }
            return indo;
        }

        /// <summary>
        /// The JHT-based amount applies the rate to wages capped at 1,000,000. For example,
        /// 1,500,000 at 2% gives 1,000,000 * 2 / 100 = 20,000. When ISJHT is false, the result is
        /// 0.
        /// </summary>
        public double GetHealthFund(double TOTAL_TAX_WAGES, string MSTATUS, double STAX, double MTAX, bool ISJHT)
        {    
            // result is a class field, not a local, so it is cleared before use.
            result = 0;
            // The rate follows the marital status: S uses STAX, any other value uses MTAX, and the
            // product is floored. For example, 333,333 at 1.5% gives 4,999.995, which floors to
            // 4,999.
            if (ISJHT)
            {
                if (TOTAL_TAX_WAGES > 1000000)
                {
                    result = 1000000;
                }
                else
                {
                    result = TOTAL_TAX_WAGES;
                }

                if (MSTATUS == "S")
                {
                    result = Math.Floor(result * STAX / 100);
                }
                else
                {
                    result = Math.Floor(result * MTAX / 100);
                }
            }

            return result;
        }

        public double GetGrossWage(IndonesiaProcess obj)
        {
            double BasicPay = obj.BasicPay;
            double TW = obj.NTotalTaxWages;
            double ERPayRollPer = obj.ErPercent;
            double STAX = obj.SingleTax;
            double MTAX = obj.MarriedTax;
            string MSTATUS = obj.MaritalStatus;
            bool isHealthFund = obj.IsJHT;
            // A zero employer percent returns the basic pay alone, so the health fund is left out
            // even when IsJHT is true.
            if (ERPayRollPer == 0)
            {
                result = BasicPay;
            }
            else
            {
                // Example: basic pay 5,000,000, TW 4,000,000, ErPercent 4, and a single employee
                // with STAX 1 under JHT give 5,000,000 + 160,000 + 10,000 = 5,170,000. The health
                // fund call also writes result, but the sum is assigned after it returns.
                result = BasicPay + (TW * ERPayRollPer / 100) + GetHealthFund(TW, MSTATUS, STAX, MTAX, isHealthFund);
            }

            // The floor drops any fraction left by the employer share.
            return Math.Floor(result);
        }

        public double GetJobTitle(double GROSSWAGE)
        {
            // The deduction is 5% of gross, capped at 108,000, which is 5% of 2,160,000, so the
            // two branches meet at the threshold. For example, 2,000,000 gives 100,000.
            return (GROSSWAGE < 2160000) ? GROSSWAGE * 5 / 100 : 108000;
        }

        public double GetIncomeTax(IndonesiaProcess obj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            IncomeTaxDAL dal = new IncomeTaxDAL();
            Cfund fund = new Cfund();
            fund.Period.Year = obj.Period.Year;
            // The tax table is loaded after the connection check below.
            DataView incometax;

            double result = 0, PayrollPeriod = 0, fromsal = 0, _percent = 0, JobTitleDeduct = 0
                , PTKPFROM = 0, tosal = 0, length = 0, TotalTax = 0, ORPeriod = 0;
            Boolean bAutoCommit = false;
            try
            {
                if (dbconn == null)
                {
                    bAutoCommit = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }
                // Loads every row for the object's year. PRT rows give the relief for each status,
                // and TAX rows give the bands.
                dt = dal.LoadAll(fund, dbconn);
                incometax = new DataView(dt);
                // Gross wage is stored on obj before the deductions below read it.
                obj.GrossWage = GetGrossWage(obj);

                int MarStatus = GetStatusByEmployeeMaritalStatus(obj.MaritalStatus, obj.NumberofChild);

                incometax.RowFilter = string.Format("CAT='{0}'", "PRT");
                if(incometax.Count > 0)
                {
                    for(int i =0;i<incometax.Count;i++)
                    {
                        // Each PRT row is read in turn, and an exact status match ends the search.
                        _percent = incometax[i]["_PERCENT"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(incometax[i]["_PERCENT"]);
                        fromsal = incometax[i]["FROM_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(incometax[i]["FROM_SALARY"]);

                        // In a PRT row the _PERCENT column holds a status code, not a rate. A row
                        // whose code is below the status sets the relief provisionally, so without
                        // an exact match the last lower row's amount stays. Status -1 matches no
                        // row and leaves PersonalReilef as it was passed in.
                        if (MarStatus > _percent)
                        {
                            obj.PersonalReilef = fromsal;
                        }
                        else
                        {
                            if (MarStatus == _percent)
                            {
                                obj.PersonalReilef = fromsal;
                                break;
                            }
                        }
                    }
                }

                JobTitleDeduct = GetJobTitle(obj.GrossWage);

                // Period taxable amount is gross less the job deduction, the relief and the
                // absolute employer contribution, so JamsosER is deducted whatever its sign.
                TotalTax = obj.GrossWage - JobTitleDeduct - obj.PersonalReilef - Math.Abs(obj.JamsosER);

                // Cycle code M uses 24 periods and any other code uses 12. The amount is scaled up
                // by this count for the bands and divided back by it at the end.
                if (obj.Cycle.Code == "M")
                {
                    PayrollPeriod = 24;
                }
                else
                {
                    PayrollPeriod = 12;
                }

                ORPeriod = TotalTax * PayrollPeriod;

                result = 0;

                incometax.RowFilter = string.Format("CAT='{0}'", "TAX");

                if (incometax.Count > 0)
                {
                    // ORPeriod holds the annual taxable amount, which is the base for the TAX
                    // bands.
                    PTKPFROM = ORPeriod;
                    TotalTax = 0;

                    // Bands must come in ascending order. While ORPeriod is above a band's top,
                    // the band's width (plus 1 when the band starts above 0) is taxed if the
                    // remainder exceeds it; otherwise the remainder is taxed and the loop stops. A
                    // band that contains ORPeriod taxes the remainder and stops. Example: bands 0
                    // to 50,000,000 at 5% and 50,000,001 to 250,000,000 at 15%, with ORPeriod
                    // 60,000,000, give 2,500,000 + 1,500,000 = 4,000,000.
                    for (int i = 0; i < incometax.Count; i++)
                    {
                        fromsal = incometax[i]["FROM_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(incometax[i]["FROM_SALARY"]);
                        tosal = incometax[i]["TO_SALARY"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(incometax[i]["TO_SALARY"]);
                        _percent = incometax[i]["_PERCENT"].ToString().Trim() == String.Empty ? 0 : Convert.ToDouble(incometax[i]["_PERCENT"]);

                        if (ORPeriod > tosal)
                        {
                            length = tosal - fromsal;
                            if (fromsal != 0)
                                length += 1;
                            if (PTKPFROM > length)
                            {
                                TotalTax += (length * _percent) / 100;
                            }
                            else
                            {
                                TotalTax += ((PTKPFROM * _percent) / 100);
                                break;
                            }
                            PTKPFROM = PTKPFROM - length;
                        }
                        else
                        {
                            TotalTax += (PTKPFROM * (_percent / 100));
                            break;
                        }
                    }
                    result = TotalTax;
                }

                result = result;
                // Example: an annual tax of 4,000,000 over 12 periods gives 333,333.33 per period.
                // With no TAX rows the result stays 0.
                result /= PayrollPeriod;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (bAutoCommit)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return result;
        }
    }
}
