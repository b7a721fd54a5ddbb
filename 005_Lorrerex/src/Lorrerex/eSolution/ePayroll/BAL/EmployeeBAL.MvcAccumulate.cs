/*
 * Recomputes the accumulated MVC amount and percentage on each of an employee's career rows and
 * writes the results back row by row. Method code "A" has its own additive path; every other code
 * shares one loop with branches per code, and RoundNumber supplies the rounding modes that loop
 * uses. The remaining members load or update employee data through DAL classes: service records
 * rebuilt per period from career progression rows, lookups by IC suffix or employee number, IT
 * maintenance updates with audit rows, and an allowance chosen by length of service. Several
 * methods open the shared connection zo only when it is null, and only in that case begin, commit
 * or roll back a transaction and close it, so a caller's open connection is reused as is.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;
using Lorrerex.eSolution.Class;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, System.IDisposable
    {
        /// <summary>
        /// Additive recalculation. The first row is seeded from its own NVC and NVCPERCENT. Each
        /// later row adds its NVC and its percent of NEW_SALARY to the totals of the row before it.
        /// Every row is then persisted by CAREERID. RoundMenthod, MvcScheme, mvcDefault and dtEff
        /// are accepted but not read in this path.
        /// </summary>
        public void ReCalculateMvcAccumulateMethodA(string EmpNo, DateTime dtEff, string RoundMenthod, string MvcMethod, string MvcScheme, double mvcMax, double mvcDefault, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, int CareerID = -1)
        {
            EmployeeProgressionDAL obj = new EmployeeProgressionDAL();
            bool bIsCloseConn = false;
            DataTable dt = new DataTable();
            try
            {
                // A null zo means no caller connection. This call then opens one, owns the
                // transaction, and is the only party that commits, rolls back or closes it.
                if (zo == null)
                {
                    bIsCloseConn = true;
                    DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;



                // A non-negative CareerID loads the rows for that career ID. The default of -1
                // loads them by employee number instead.
                if (CareerID >= 0)
                    dt = obj.LoadMvcAmountAndPercent(CareerID, zo);
                else
                    dt = obj.LoadMvcAmountAndPercent(EmpNo, zo);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["NVCPERCENT"].ToString() == string.Empty) dt.Rows[i]["NVCPERCENT"] = 0;
                    if (dt.Rows[i]["NEW_SALARY"].ToString() == string.Empty) dt.Rows[i]["NEW_SALARY"] = 0;
                    if (dt.Rows[i]["OLD_SALARY"].ToString() == string.Empty) dt.Rows[i]["OLD_SALARY"] = 0;
                    if (dt.Rows[i]["NVC"].ToString() == string.Empty) dt.Rows[i]["NVC"] = 0;
                    if (dt.Rows[i]["NVCMAX"].ToString() == string.Empty) dt.Rows[i]["NVCMAX"] = 0;
                    if (dt.Rows[i]["NVCACCUM"].ToString() == string.Empty) dt.Rows[i]["NVCACCUM"] = 0;
                    if (dt.Rows[i]["INCREMENT_AMT"].ToString() == string.Empty) dt.Rows[i]["INCREMENT_AMT"] = 0;
                }                

                double dMvcAccumulateAmount = 0.0;
                double dMvcAccumulatePercent = 0.0;
                double dnewsalary = 0.0;
                double dsalaryusedtocalmvc = 0;

                // This loop runs only once because of the break. It seeds row 0 with NVCACCUM =
                // NVC and NVCMAX = NVCPERCENT. For example, NVC 100 and NVCPERCENT 2 give an
                // accumulation of 100 and 2.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
            
                    double dNvcpercent = Convert.ToDouble(dt.Rows[i]["NVCPERCENT"]);
                    double dMvcamt = Convert.ToDouble(dt.Rows[i]["NVC"]);
                    dt.Rows[i]["NVCACCUM"] = dMvcamt;
                    dt.Rows[i]["NVCMAX"] = dNvcpercent;
                    break;
                    
                }

                // Each pass i fills row i+1 from row i, so the totals chain forward. With a single
                // row the whole body is skipped, and the row keeps the seed values above.
                for (int i = 0; i < dt.Rows.Count; i++) // Start
                {

                    if (dt.Rows.Count > 1)
                    {
                        if (dt.Rows.Count == (i + 1))
                        {
                            break;

                        }
                        dnewsalary = Convert.ToDouble(dt.Rows[i + 1]["NEW_SALARY"]);
                        // When the next row's NEW_SALARY is 0, that row keeps its loaded values.
                        // The following pass then chains from those loaded values, not from a
                        // carried total.
                        if (dnewsalary == 0) continue;
                        double dPrevMvcAccum = Convert.ToDouble(dt.Rows[i]["NVCACCUM"]);

                        double dPrevMvcMaxPercent = Convert.ToDouble(dt.Rows[i]["NVCMAX"]);

                        double dMvcamt = Convert.ToDouble(dt.Rows[i + 1]["NVC"]);
                        double dNvcpercent = Convert.ToDouble(dt.Rows[i + 1]["NVCPERCENT"]);
                        double dincrement_amt = Convert.ToDouble(dt.Rows[i + 1]["INCREMENT_AMT"]);


                        if (dMvcamt != 0)
                        {
                           
                            // The percent is recomputed from the amount. Example: NVC 150 on
                            // NEW_SALARY 5000 gives 3. With a previous accumulation of 100 at 2%,
                            // the totals become 250 and 5.
                            dNvcpercent = Math.Round(dMvcamt / dnewsalary * 100, 6);

                            dMvcAccumulateAmount = dPrevMvcAccum + dMvcamt;

                            dMvcAccumulatePercent = dPrevMvcMaxPercent + dNvcpercent;
                        }
                        else
                        {
                            dMvcAccumulateAmount = dPrevMvcAccum;

                            dMvcAccumulatePercent = dPrevMvcMaxPercent;
                        }

                        dt.Rows[i + 1]["NVCPERCENT"] = dNvcpercent;
                        dt.Rows[i + 1]["NVC"] = dMvcamt;
                        // When mvcMax is 0, the percent, max and accumulation are zeroed on every
                        // row after the first. Row 0 keeps its seeded values.
                        if (mvcMax == 0)
                        {
                            dt.Rows[i + 1]["NVCPERCENT"] = 0;
                            dt.Rows[i + 1]["NVCMAX"] = 0;
                            dt.Rows[i + 1]["NVCACCUM"] = 0;
                        }
                        else
                        {
                            dt.Rows[i + 1]["NVCMAX"] = dMvcAccumulatePercent;
                            dt.Rows[i + 1]["NVCACCUM"] = dMvcAccumulateAmount;
                        }

                    }
                } // End

                // AcceptChanges only clears the DataTable's row states. The database is written by
                // the explicit loop that follows.
                dt.AcceptChanges();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    double MvcDefaultAmt = 0;
                    double MvcMax = 0;
                    double MvcActualPercent = 0;
                    double NVCPercent = 0;
                    int Careerid = Convert.ToInt32(dt.Rows[i]["CAREERID"]);
                    MvcMax = Convert.ToDouble(dt.Rows[i]["NVCMAX"]);
                    MvcDefaultAmt = Convert.ToDouble(dt.Rows[i]["NVCACCUM"]);
                    MvcActualPercent = Convert.ToDouble(dt.Rows[i]["NVCPERCENT"]);
                    NVCPercent = Convert.ToDouble(dt.Rows[i]["NVC"]);

                    // Each row is written back keyed by CAREERID. The NVCMAX, NVCACCUM, NVCPERCENT
                    // and NVC columns go in as max, accumulated amount, actual percent and NVC.
                    obj.UpdateMvcAmountAndPercent(MvcMax, MvcDefaultAmt, MvcActualPercent, NVCPercent, Careerid, zo);                   
                }

                


                if (bIsCloseConn)
                {
                    // The commit happens only when this call opened the connection. Under a
                    // caller's transaction, the caller decides the outcome.
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (bIsCloseConn)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                obj = null;
                if (bIsCloseConn)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Code "A" is delegated to ReCalculateMvcAccumulateMethodA. Every other code finds a
        /// starting row, seeds it from OLD_SALARY times the default percent, and then chains later
        /// rows with formulas selected by the codes "A1", "T", "F" and "M". Both paths persist
        /// every loaded row.
        /// </summary>
        public void ReCalculateMvcAccumulate(string EmpNo, DateTime dtEff,string RoundMenthod, string MvcMethod, string MvcScheme, double mvcMax ,double mvcDefault, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, int CareerID = -1)
        {
            if (MvcMethod == "A")
           {
                ReCalculateMvcAccumulateMethodA(EmpNo, dtEff,RoundMenthod, MvcMethod, MvcScheme, mvcMax, mvcDefault, accesstoken, CareerID);
            }
             else
           {
                EmployeeProgressionDAL obj = new EmployeeProgressionDAL();
                bool bIsCloseConn = false;
                DataTable dt = new DataTable();
                double dMvcTotalAmount = 0.0;
                try
                {
                    // For this one customize-company code the method returns before any connection
                    // is opened or any row is loaded.
                    if (accesstoken.Customize_Company == "STE") return;                    

                    if (zo == null)
                    {
                        bIsCloseConn = true;
                        DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                        OpenDB(dbtoken);
                        zo.TransBegin();
                    }
                    if (zo != null)
                        zo.IsEncrypt = accesstoken.IsEncrypt;


                    if (CareerID >= 0)
                        dt = obj.LoadMvcAmountAndPercent(CareerID, zo);
                    else
                        dt = obj.LoadMvcAmountAndPercent(EmpNo, zo);

                    // Database nulls become 0 here, as in the "A" path. INCREMENT_AMT is not
                    // filled in this path because it is never read below.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (dt.Rows[i]["NVCPERCENT"].ToString() == string.Empty) dt.Rows[i]["NVCPERCENT"] = 0;
                        if (dt.Rows[i]["NEW_SALARY"].ToString() == string.Empty) dt.Rows[i]["NEW_SALARY"] = 0;
                        if (dt.Rows[i]["OLD_SALARY"].ToString() == string.Empty) dt.Rows[i]["OLD_SALARY"] = 0;
                        if (dt.Rows[i]["NVC"].ToString() == string.Empty) dt.Rows[i]["NVC"] = 0;
                        if (dt.Rows[i]["NVCMAX"].ToString() == string.Empty) dt.Rows[i]["NVCMAX"] = 0;
                        if (dt.Rows[i]["NVCACCUM"].ToString() == string.Empty) dt.Rows[i]["NVCACCUM"] = 0;
                    }

                    double dMvcAccumulateAmount = 0.0;
                    double dMvcAccumulatePercent = 0.0;
                    double dnewsalary = 0.0;
                    double dsalaryusedtocalmvc = 0;
                    double dNvcpercent = 0.0;
                    int frist = -1;

                  
                    
                    // This loop finds the starting row: the only row when there is one, otherwise
                    // the first row whose NVCACCUM is above 0. A zero mvcDefault is replaced by
                    // each scanned row's NVCPERCENT until it becomes non-zero.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (mvcDefault == 0)                        
                            mvcDefault = Convert.ToDouble(dt.Rows[i]["NVCPERCENT"]);


                        if (MvcMethod == "A1")
                        {
                            if (mvcDefault == 0)
                            {
                                mvcDefault = Convert.ToDouble(dt.Rows[i]["NVCPERCENT"]);
                            }
                        }

                        if ((dt.Rows.Count == 1) || (Convert.ToDouble(dt.Rows[i]["NVCACCUM"]) > 0))
                        {
                            // A lone row uses mvcMax as its percent. Example: OLD_SALARY 4000 at
                            // 5% gives NVCACCUM 200 and NVCMAX 5, both rounded by RoundMenthod. An
                            // empty RoundMenthod selects mode 0, which rounds to two decimals.
                            if (dt.Rows.Count == 1) mvcDefault = mvcMax;

                            dt.Rows[i]["NVCMAX"] = mvcDefault;
                            dsalaryusedtocalmvc = Convert.ToDouble(dt.Rows[i]["OLD_SALARY"]);

                           
                            dMvcAccumulateAmount = dsalaryusedtocalmvc * (mvcDefault / 100);

                            dt.Rows[i]["NVCACCUM"] = RoundNumber(dMvcAccumulateAmount, RoundMenthod.Trim() == "" ? 0 : Convert.ToInt16(RoundMenthod));                           

                            dt.Rows[i]["NVCMAX"] = RoundNumber(mvcDefault, RoundMenthod.Trim() == "" ? 0 : Convert.ToInt16(RoundMenthod));

                            dMvcAccumulatePercent = mvcDefault;

                            dNvcpercent = Convert.ToDouble(dt.Rows[i]["NVCPERCENT"]);

                            double dMvcamt = Convert.ToDouble(dt.Rows[i]["NVC"]);

                            frist = i;
                            break;
                        }
                    }

                    // When no row qualifies, the method returns with nothing written. The finally
                    // block still closes a connection this call opened.
                    if (frist == -1) return;
                   
                    // Rows before the starting row are left as loaded. From the start, each pass i
                    // computes row i+1 and stops before indexing past the last row.
                    for (int i = 0; i < dt.Rows.Count; i++) // Start
                    {
                        
                        if (i >= frist)
                        {

                            if (dt.Rows.Count > 1)
                            {
                                if (dt.Rows.Count == (i + 1))
                                {
                                    break;

                                }

                                if(mvcDefault == 0) mvcDefault = Convert.ToDouble(dt.Rows[i + 1]["NVCMAX"]);

                                // This is a running sum of NVCACCUM up to and including row i. It
                                // is added before the zero-salary skip, so a skipped row's value
                                // still counts in later totals.
                                dMvcTotalAmount += Convert.ToDouble(dt.Rows[i]["NVCACCUM"]);

                                dNvcpercent = Convert.ToDouble(dt.Rows[i + 1]["NVCPERCENT"]);
                                
                                // Under "A1", percentages add up. Example: a start at 5% followed
                                // by a row with NVCPERCENT 2 gives 7%, and the same row's amount
                                // at NEW_SALARY 5000 becomes 350.
                                if (MvcMethod == "A1") {
                                    dMvcAccumulatePercent += dNvcpercent;                                                                      
                                }  

                                dnewsalary = Convert.ToDouble(dt.Rows[i + 1]["NEW_SALARY"]);
                                dsalaryusedtocalmvc = Convert.ToDouble(dt.Rows[i + 1]["OLD_SALARY"]);

                                // A zero NEW_SALARY skips the row's update, but the running total
                                // and the "A1" percent above have already advanced.
                                if (dnewsalary == 0) continue;

                                if (dNvcpercent == 0) dMvcAccumulateAmount = 0;

                                // Under "T" and "F", a row with no percent of its own falls back
                                // to mvcDefault. Under "F", the accumulated percent is pinned to
                                // mvcDefault.
                                if ((MvcMethod == "T" || MvcMethod == "F") && dNvcpercent == 0)
                                {
                                    dNvcpercent = mvcDefault;
                                }

                                if (MvcMethod == "F") dMvcAccumulatePercent = mvcDefault;

                                

                                // Under "M", the percent is derived from the amount and rounded to
                                // two places. Example: NVC 150 on 5000 gives 3. A zero result
                                // instead sets the accumulated percent to the running total as a
                                // share of NEW_SALARY.
                                if (MvcMethod == "M")
                                {
                                    double dMvcamt = Convert.ToDouble(dt.Rows[i + 1]["NVC"]);
                                    if (dnewsalary == 0) dNvcpercent = 0; else dNvcpercent = dMvcamt / dnewsalary * 100;
                                    dNvcpercent = RoundNumber(dNvcpercent,2);

                                    if (dNvcpercent == 0) dMvcAccumulatePercent = (dMvcTotalAmount) / dnewsalary * 100;
                                }

                                if (MvcMethod == "A1")
                                {
                                     dMvcAccumulateAmount = dnewsalary * (dMvcAccumulatePercent / 100);
                                }
                                else
                                {
                                    // Under "T", the amount is OLD_SALARY times the row's percent,
                                    // so 5000 at 3% gives 150. The other non-"A1" codes use
                                    // NEW_SALARY times mvcDefault. A zero row percent replaces the
                                    // amount with the running total.
                                    if(MvcMethod == "T") dMvcAccumulateAmount = dsalaryusedtocalmvc * (dNvcpercent / 100);
                                    else dMvcAccumulateAmount = dnewsalary * (mvcDefault / 100);
                                    if (dNvcpercent ==0) dMvcAccumulateAmount = dMvcTotalAmount;
                                }
                                // Under "T", row i's NVCPERCENT is zeroed once row i+1 is
                                // computed, so only the last reached row keeps its percent.
                                if (MvcMethod == "T")
                                {
                                    dt.Rows[i]["NVCPERCENT"] = 0;
                                }

                                if (mvcMax == 0)
                                {
                                    dt.Rows[i + 1]["NVCPERCENT"] = 0;
                                    dt.Rows[i + 1]["NVCMAX"] = 0;
                                    dt.Rows[i + 1]["NVCACCUM"] = 0;
                                }
                                else
                                {
                                    // NVCMAX stores the accumulated percent without rounding,
                                    // while NVCACCUM is rounded by RoundMenthod.
                                    dt.Rows[i + 1]["NVCMAX"] = dMvcAccumulatePercent;
                                    dt.Rows[i + 1]["NVCACCUM"] = RoundNumber(dMvcAccumulateAmount, RoundMenthod.Trim() == "" ? 0 : Convert.ToInt16(RoundMenthod));

                                }

                            }
                        }
                    } // End

                    dt.AcceptChanges();

                    // Every loaded row is written back, including rows before the starting row,
                    // which carry their null-filled values.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        double MvcDefaultAmt = 0;
                        double MvcMax = 0;
                        double MvcActualPercent = 0;
                        double NVCPercent = 0;
                        int Careerid = Convert.ToInt32(dt.Rows[i]["CAREERID"]);
                        MvcMax = Convert.ToDouble(dt.Rows[i]["NVCMAX"]);
                        MvcDefaultAmt = Convert.ToDouble(dt.Rows[i]["NVCACCUM"]);
                        MvcActualPercent = Convert.ToDouble(dt.Rows[i]["NVCPERCENT"]);
                        NVCPercent = Convert.ToDouble(dt.Rows[i]["NVC"]);

                        obj.UpdateMvcAmountAndPercent(MvcMax, MvcDefaultAmt, MvcActualPercent, NVCPercent, Careerid, zo);
                    }
                    if (bIsCloseConn)
                    {
                        zo.TransCommit();
                    }
                }
                catch (Exception ex)
                {
                    if (bIsCloseConn)
                    {
                        zo.TransRollback();
                    }
                    throw ex;
                }
                finally
                {
                    obj = null;
                    if (bIsCloseConn)
                    {
                        CloseDB();
                    }
                }
            }
        }

        /// <summary>
        /// Rounding modes: 0 and 2 round to two decimals. Mode 1 moves a fraction above 0.5 to the
        /// next whole and any other fraction to the half, so 12.3 gives 12.5 and 12.7 gives 13.
        /// Mode 3 rounds half up, mode 4 rounds up, and mode 5 goes to the nearest half with
        /// quarter cut-offs, so 12.2 gives 12, 12.3 gives 12.5 and 12.8 gives 13. Whole numbers are
        /// returned unchanged, and any other mode with a fraction returns 0.
        /// </summary>
        protected double RoundNumber(double dNum, int roundType)
        {
            if (roundType == 2 || roundType == 0) return Math.Round(dNum, 2);
            else
            {
                double dret = 0.0;
                // Math.Truncate cuts toward zero, so for a negative input t2 is negative and none
                // of the "greater than" branches of types 3 to 5 fire. For type 4, -12.3 therefore gives -12.
                double t1 = Math.Truncate(dNum);
                double t2 = dNum - t1;
                                
                if (t2 == 0) return dret = dNum;

                if (roundType == 1)
                {
                    if (Math.Abs(t2) > 0.5) dret = t1 + Math.Sign(dNum);
                    if (Math.Abs(t2) <= 0.5) dret = t1 + 0.5 * Math.Sign(dNum);
                }
                if (roundType == 3)
                {
                    if (t2 >= 0.5) dret = t1 + 1;
                    if (t2 < 0.5) dret = t1;
                }
                if (roundType == 5)
                {
                    if (t2 > 0.75)  dret = t1 + 1;                    
                    else if (t2 > 0.25) dret = t1 + 0.5;
                    else dret = t1;
                }
                if (roundType == 4)
                {
                    if (t2 > 0) t1++;
                    dret = t1;
                }
                return dret;
            }
        }
 

        /// <summary>
        /// Retrive employees by year and E.I.S.No
        /// </summary>
        /// <param name="query"></param>
        /// <param name="reportUtil"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public DataSet LoadEmployeeByYear(Query query, ReportUtility reportUtil, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL entityDAL = new EmployeeDAL();
            DataSet ds = new DataSet();

            bool bIsCloseConn = false;
            try
            {
                if (zo == null)
                {
                    bIsCloseConn = true;
                    OpenDB(dbtoken);
                }

                // Setting query to null in the finally block affects only the local reference, not
                // the caller's object.
                ds.Tables.Add(entityDAL.LoadEmployeeByYear(query, reportUtil, zo));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                query = null;

                if (bIsCloseConn)
                {
                    CloseDB();
                }
            }

            return ds;
        }


     

        /// <summary>
        /// Returns a new, empty DataSet for any input.
        /// </summary>
        public DataSet CalculateSalaryForLORREVEX(EmployeeProgression obj, AccessToken accesstoke)
        {
            DataSet ds = new DataSet();
            string newEmploymentType = obj.EmploymentType;
            string oldEmploymentType = obj.Old_EmploymentType;

            return ds;
        }

        /// <summary>
        /// Generate Employee Serve From EmpPro
        /// </summary>
        /// <param name="EmpNo"></param>
        /// <param name="dbconn"></param>
        public void GenerateEmployeeServeFromEmpPros(string EmpNo, DateTime PayEffective,string CustomizeCompany, DbConnect dbconn)
        {
            EmployeeProgression en = new EmployeeProgression();
            EmployeeProgressionDAL empProDAL = new EmployeeProgressionDAL();
            EmpServDAL empServDAL = new EmpServDAL();
            PayGroupTrxDAL paygrouptrxDAL = new PayGroupTrxDAL();

            EmployeeDAL empDal = new EmployeeDAL();
            string EmployerCPFref = string.Empty;
            DateTime EmpDOB = default(DateTime);


            // This builds a yyyymm period string. A pay-effective date in March 2024 gives
            // "202403", which is compared numerically with the PERIOD values below.
            string LoginPeriod = PayEffective.Year.ToString() + PayEffective.Month.ToString().PadLeft(2, '0');
            
            
            string periodStr = string.Empty;

            string proPeriodStr = string.Empty;
            

            DataTable dt = empProDAL.GetEmpProsByEffectiveDateForEmpServ(EmpNo, PayEffective, CustomizeCompany, dbconn);
            

            DataTable dtEmpServ = empServDAL.LoadEmpSerbByEmpNo(EmpNo, LoginPeriod, dbconn);

            if (dt == null || dt.Rows.Count == 0) return;


            // An empty end period means the employee has no current pay group, so nothing is
            // generated. The first four characters of the end period are taken as its year.
            string PayGroupEndprd = paygrouptrxDAL.GetEndPeriodByPayGroup(EmpNo, dbconn);  //No Current PayGroup
            if (PayGroupEndprd == string.Empty) return;

            string AlreadyProcPeriod = IsAlreadyProcess(EmpNo, LoginPeriod, CustomizeCompany, dbconn);
            

            DataTable dtEmp = empDal.LoadDobAndCpfReference(EmpNo, dbconn);
            if (dtEmp != null && dtEmp.Rows.Count > 0)
            {
                EmployerCPFref = dtEmp.Rows[0]["EMPLOYER_CPF_REF"].ToString(); ;
                EmpDOB = Convert.ToDateTime(dtEmp.Rows[0]["DOB"]);
            }

        
            // The periods are yyyymm strings, which the code below splits at positions 0–4 and
            // 4–6.
            List<string> PeriodList = PeriodInYearRange(PayEffective.Year, Convert.ToInt32(PayGroupEndprd.Substring(0, 4)));

            
            DataRow dr;
            DataRow nDr;
            int indextoRequire = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                indextoRequire = i;

                periodStr = dt.Rows[i]["PERIOD"].ToString();

                // When the login period is later than this row's period, the new values come from
                // the next row. If that index runs past the last row, the loop ends at the check
                // below.
                if (Convert.ToInt32(LoginPeriod) > Convert.ToInt32(periodStr))
                {
                    if (dt.Rows.Count >= i + 1) { indextoRequire = i + 1; }
                }

                // Old values come from the previous row. The first row serves as both old and new
                // source unless the login period shifts the new source forward.
                if (i == 0)
                    dr = dt.Rows[i];
                else
                    dr = dt.Rows[i - 1];

                if (indextoRequire >= dt.Rows.Count)
                {
                    break;
                }
                nDr = dt.Rows[indextoRequire];

                en.OldDepartment = dr["DEPARTMENT"].ToString();
                en.OdlDivision = dr["DIVISION"].ToString();
                en.OldCategory = dr["CATEGORY"].ToString();
                en.OldCompany = dr["COMPANYCODE"].ToString();
                en.OldSection = dr["SECTION"].ToString();
                en.OldCostCenter = dr["COST_CENTRE"].ToString();
                en.OldCode = dr["CODE"].ToString();
                en.OldOccupation = dr["OCCUPATION"].ToString();
                en.OldGrade = dr["GRADE"].ToString();
                en.OldJobGrade = dr["JOBGRADE"].ToString();
                if (CustomizeCompany == "ZENNETOR")
                {
                    en.OLD_PROFESSION_CODE = dr["PROFESSION_CODE"].ToString();
                    en.OLD_JOB_BAND_CODE = dr["JOB_BAND_CODE"].ToString();
                }
                if (CustomizeCompany == "LORREVEX") en.Old_EmploymentType = dr["EMPLOYMENT_TYPE"].ToString();
                en.Employee.JobLevel.Value = dr["JOBLEVEL"].ToString();

                proPeriodStr = nDr["PERIOD"].ToString().Trim();
                en.Code = nDr["CODE"].ToString().Trim();
                en.Newslary = string.IsNullOrEmpty(nDr["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(nDr["NEW_SALARY"]);
                en.Oldsalary = string.IsNullOrEmpty(nDr["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(nDr["OLD_SALARY"]);
                en.Incrementsalary = string.IsNullOrEmpty(nDr["INCREMENT_AMT"].ToString()) ? 0 : Convert.ToDouble(nDr["INCREMENT_AMT"]);
                en.Employee.EmployeeCostCentre[0].CostCentre.Value = nDr["COST_CENTRE"].ToString();
                en.Employee.Category.Value = nDr["CATEGORY"].ToString();
                en.Employee.Company.Code = nDr["COMPANYCODE"].ToString();
                en.Employee.Department.Value = nDr["DEPARTMENT"].ToString();
                en.Employee.Occupation.Value = nDr["OCCUPATION"].ToString();
                en.Employee.Section.Value = nDr["SECTION"].ToString();
                en.Employee.Division.Value = nDr["DIVISION"].ToString();
                en.Employee.Grade.Value = nDr["GRADE"].ToString();
                en.Employee.JobGrade.Value = nDr["JOBGRADE"].ToString();
                en.GrossWage = string.IsNullOrEmpty(nDr["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(nDr["GROSS_WAGE"]);
                en.ProgressionDate = !string.IsNullOrEmpty(nDr["PROGRESSION_DATE"].ToString()) ? Convert.ToDateTime(nDr["PROGRESSION_DATE"]) : default(DateTime);
                en.PayeffectiveDate = !string.IsNullOrEmpty(nDr["PAY_EFFECTIVE_DATE"].ToString()) ? Convert.ToDateTime(nDr["PAY_EFFECTIVE_DATE"]) : default(DateTime);
                en.Employee.Classification.Value = nDr["CLASSIFICATION_CODE"].ToString().Trim();

                if (CustomizeCompany == "ZENNETOR")
                {
                    en.PROFESSION_CODE = nDr["PROFESSION_CODE"].ToString();
                    en.JOB_BAND_CODE = nDr["JOB_BAND_CODE"].ToString();
                }
                if (CustomizeCompany == "LORREVEX")
                {
                    en.EmploymentType = nDr["EMPLOYMENT_TYPE"].ToString();
                }
                en.Employee.JobLevel.Value = nDr["JOBLEVEL"].ToString();
                en.Status_update = !string.IsNullOrEmpty(nDr["CREATION_DATE"].ToString()) ? Convert.ToDateTime(nDr["CREATION_DATE"]) : default(DateTime);
                en.Employee.No = EmpNo;
                en.Customize_Company = CustomizeCompany;



                // Periods earlier than the new row's PERIOD are skipped. Later progression rows
                // therefore overwrite the same periods from their own start onward.
                for (int j = 0; j < PeriodList.Count; j++)
                {
                    if (Convert.ToInt32(proPeriodStr) > Convert.ToInt32(PeriodList[j]))
                        continue;
                 

                    // Looks up an existing service row for this period in the in-memory copy
                    // loaded at the start.
                    DataRow[] drservFound = dtEmpServ.Select("PERIOD = '" + PeriodList[j] + "'");
                    en.Employee.Period.Value = PeriodList[j];
                    // Formatting the date of birth as a date string and parsing it back gives
                    // midnight on the same day.
                    EmpDOB = DateTime.ParseExact(EmpDOB.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture), "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    // This is age in whole years, counted in months. Example: period 202403 with a
                    // birth month of May 1990 gives 3 + 24288 − 23885 = 406. Adding one gives 407,
                    // and integer division by 12 gives 33.
                    en.Employee.Myage = (Convert.ToInt32(PeriodList[j].Substring(4, 2)) + (Convert.ToInt32(PeriodList[j].Substring(0, 4)) * 12) - ((EmpDOB.Year * 12) + EmpDOB.Month));
                    en.Employee.Myage++;
                    en.Employee.Myage /= 12;

                    if (drservFound.Length != 0)
                    {
                        empServDAL.UpdateEmpServ(en, dbconn);

                        if (CustomizeCompany != "FLEX")
                        {
                            // The period's transaction row is updated only when a processed period
                            // exists and this period is not after it. With 202405 processed,
                            // 202403 is updated and 202406 is not.
                            if (AlreadyProcPeriod != string.Empty && !(Convert.ToInt32(AlreadyProcPeriod) < Convert.ToInt32(PeriodList[j])))
                            {
                                ModifyRecord PrmTrx = new ModifyRecord();
                                PHtrxDAL PrmTrxDAL = new PHtrxDAL();

                                PrmTrx.EMP_NO = EmpNo;
                                PrmTrx.PERIOD = PeriodList[j];
                                PrmTrx.DEPARTMENT = en.Employee.Department.Value;
                                PrmTrx.COSTCENTER = en.Employee.EmployeeCostCentre[0].CostCentre.Value;
                                PrmTrx.CATEGORY = en.Employee.Category.Value;
                                PrmTrx.COMPANY = en.Employee.Company.Code;
                                PrmTrx.CPFREFERENCE = EmployerCPFref;
                                PrmTrx.SECTION = en.Employee.Section.Value;
                                PrmTrx.DIVISION = en.Employee.Division.Value;
                                PrmTrx.CLASSIFICATION_CODE = en.Employee.Classification.Value;
                                PrmTrxDAL.UpdatePhtrxFromCareerPage(PrmTrx, dbconn);
                            }
                        }
                    }
                    else
                    {
                        // The inserted period is also added to dtEmpServ, so a later progression
                        // row covering the same period updates it instead of inserting it again.
                        empServDAL.InsertEmpServ(en, dbconn);
                        DataRow newdr = dtEmpServ.NewRow();
                        newdr["PERIOD"] = PeriodList[j];
                        dtEmpServ.Rows.Add(newdr);
                    }

                    empServDAL.UpdateServiceYearAndMonth(EmpNo, PeriodList[j], dbconn);
                }            


            }

            // Runs once after all periods are written, so it sees the final service rows.
            empServDAL.RecalculateEmpServStatus(EmpNo, dbconn);
        }


        /// <summary>
        /// Builds an Employee holding only the pay group, year and employee number, then flags it
        /// as a pay group change before passing it to GenerateEmployeeCalendar.
        /// </summary>
        public void GenerateEmployeePayGroupDetailAndCalendar(string EmpNo, string PayGroup, string Year, AccessToken accesstoken)
        {
            PayGroupBAL paygroupBAL = new PayGroupBAL();
            

            Employee en = new Employee();
            en.PayGroup.Period.IniYear = Convert.ToInt32(Year);
            en.PayGroup.Employee.No = EmpNo;
            en.PayGroup.Code = PayGroup;
            en.PayGroup.Period.Year = Year;            

            DataTable dt = new DataTable();
            bool bIsCloseConn = false;
            try
            {
                en.IsChangePayGroup = true;
                this.GenerateEmployeeCalendar(en, accesstoken);
            }
            catch (Exception ex)
            {
                if (bIsCloseConn)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (bIsCloseConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Returns a DataSet holding the DAL result only when it has rows; otherwise the DataSet
        /// has no tables. The finally block calls CloseDB whether or not this call opened the
        /// connection.
        /// </summary>
        public DataSet GetDataByLast5CharacterOfIC(string NewIC, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            if (zo == null)
            {
                OpenDB(dbtoken);
            }
            DataSet ds = new DataSet();
            EmployeeDAL empDAL = new EmployeeDAL();

            try
            {
                DataTable dt = (empDAL.GemployeeByNewICLast5Digit(NewIC,zo));
                if (dt != null && dt.Rows.Count >0)
                {
                    ds.Tables.Add(dt);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseDB();
            }

            return ds;
        }

        /// <summary>
        /// Works like the IC lookup: a table is added only when rows come back, and CloseDB runs in
        /// every case.
        /// </summary>
        public DataSet GetEmpInfoForItMaintanceByEmpNo(string EmpNo, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            if (zo == null)
            {
                OpenDB(dbtoken);
            }
            DataSet ds = new DataSet();
            EmployeeDAL empDAL = new EmployeeDAL();
            try
            {
                DataTable dt = (empDAL.GetEmpInfoForItMaintance(EmpNo, zo));
                if (dt != null && dt.Rows.Count > 0)
                {
                    ds.Tables.Add(dt);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CloseDB();
            }
            return ds;
        }

        /// <summary>
        /// Reads the current WIN_ID and EMAIL_AC_NO, writes an audit row for each one that differs
        /// from the new value, and then updates both values. A missing employee row leaves both old
        /// values empty, so any non-blank new value is audited as a change.
        /// </summary>
        public void UpdateWinIDAndEmail(string EmpNo, string WinID, string Email, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL empDAL = new EmployeeDAL();

            try
            {
                if (zo == null)
                {
                    OpenDB(dbtoken);
                }
                EmployeeDAL empdal = new EmployeeDAL();
                DataTable dt = empdal.GetEmpInfoForItMaintance(EmpNo, zo);
                string WinIDOld = string.Empty;
                string EmailOld = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    WinIDOld = dt.Rows[0]["WIN_ID"].ToString().Trim();
                    EmailOld = dt.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                }


                Audit audit = new Audit();
                audit.Operation = "UPDATE";
                audit.Description = "Update from IT maintenance page.";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User;
                audit.Empno = EmpNo;
                audit.Period.Value = string.Empty;
                audit.Cycle.Code = string.Empty;
                audit.TableName = "EMPLOYEE";
                // The comparison ignores case and surrounding spaces, so " Abc" versus "abc"
                // writes no audit row.
                if (WinIDOld.ToLower().Trim() != WinID.ToLower().Trim())
                {
                    audit.OldValue = WinIDOld;
                    audit.NewValue = WinID;
                    audit.FieldName = "WIN_ID";
                    this.InsertAudit(audit, zo);
                }
                // The same Audit object is reused. Its old value, new value and field name are
                // overwritten only after the first InsertAudit call has already consumed them.
                if (EmailOld.ToLower().Trim() != Email.ToLower().Trim())
                {
                    audit.OldValue = EmailOld;
                    audit.NewValue = Email;
                    audit.FieldName = "EMAIL_AC_NO";
                    this.InsertAudit(audit, zo);
                }

                empDAL.UpdateWinIDandEmail(EmpNo, WinID, Email, zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empDAL = null;
            }
        }

        /// <summary>
        /// Finds the allowance amount for the band that the employee's service length falls in at
        /// the login period. It returns 0 when the hire year is 1900 or earlier or when no band
        /// matches. The connection is opened at the start and closed at the end.
        /// </summary>
        public decimal GetAllocateAmount(string EmpNo, string AllowanceCode, string LoginPeriod, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            OpenDB(dbtoken);
            decimal dAmount = default(decimal);
            EmployeeDAL empDal = new EmployeeDAL();
            string YearPeriod = LoginPeriod.Substring(0, 4);
            short MonthPeriod = Convert.ToInt16(LoginPeriod.Substring(4, 2));

            DateTime DateHired = empDal.GetHiredDateByEmpNo(EmpNo, zo);

            DataTable dt = empDal.GetAllocateAllownace(AllowanceCode, zo);

            if (DateHired.Year > 1900)
            {
                int EmpDateYear = DateHired.Year;
                int EmpDateMonth = DateHired.Month;
                int LoginDateHired = (EmpDateYear * 12) + EmpDateMonth;
                int LoginDate = (Lorrerex.eSolution.Class.Extensions.ToInt(YearPeriod) * 12) + MonthPeriod;
                // Service is counted in months, inclusive of the current month. Example: hired in
                // June 2020 with login period 202403 gives 24291 − 24246 = 45, which splits into 3
                // years and 9 months. That becomes 9 + 1 + 36 = 46 months.
                int YearLengthService = (LoginDate - LoginDateHired) / 12;
                int MonthLengthService = (LoginDate - LoginDateHired) % 12;


                MonthLengthService = MonthLengthService + 1 + (YearLengthService * 12);



                foreach (DataRow dr1 in dt.Rows)
                {

                    // Band limits are stored in years and converted to months. The lower limit is
                    // inclusive and the upper is exclusive: a 3 to 5 band covers months 36 through
                    // 59, so 46 matches.
                    decimal ServiceFrom = ConvertDecimal(dr1["SERVICE_FROM"].ToString()) * 12;
                    decimal ServiceTo = ConvertDecimal(dr1["SERVICE_TO"].ToString()) * 12;
                    if (MonthLengthService >= ServiceFrom && MonthLengthService <  ServiceTo)
                    {
                        dAmount = ConvertDecimal(dr1["AMOUNT"].ToString());
                        // The first matching band in table order wins, and any later overlapping
                        // bands are ignored.
                        break;
                    }

                }
            }
            CloseDB();

            return dAmount;
        }
    }
}
