/*
 * Gathers payslip data into DataSets for report, PDF and multi-payslip output, handing the queries
 * to the DAL classes. Each method first builds a DbToken from the access token. It then either
 * reuses the DbConnect held in the inherited dbconnect field or, when that is null, opens its own
 * and closes and clears it in finally. So a connection passed to the constructor can span several
 * calls, while a parameterless instance opens one per call. Tables are named before they are added
 * so callers can find them by name, and PrepareDatatable_PDF also deletes payslip working data
 * once it has read its tables.
 */
using EpayrollServiceLibrary;
using FlexCel.Report;
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class PayslipBAL : BaseBAL, IPayslipBAL
    {
        #region Constructors
        /// <summary>
        /// Leaves dbconnect null, so each method call opens and closes its own connection.
        /// </summary>
        public PayslipBAL()
        {

        }
        /// <summary>
        /// Shares the caller's open connection; methods use it without closing it, leaving its
        /// lifetime to the caller.
        /// </summary>
        public PayslipBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }
        #endregion
        /// <summary>
        /// Counts records for the period through PHtrxDAL, on the shared connection or on one
        /// opened and closed for this call.
        /// </summary>
        public int getRecordCount(Period period, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL dal = new PHtrxDAL();
            bool shouldCloseDBConn = false;

            try
            {
                // A null field means there is no caller-owned connection, so one is opened here
                // and marked for closing; a connection supplied by the caller is therefore never
                // closed by these methods.
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }
                return dal.GetRecordCount(period, dbconnect);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                period = null;
                // Only a connection this call opened is closed; setting the field back to null
                // makes the next call on this instance open a fresh one instead of reusing a
                // closed one.
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }

        public Boolean ClearE_Payslip(Period period, Cycle cycle, Company company, Query query, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            TpayslipDAL dal = new TpayslipDAL();
            bool shouldCloseDBConn = false;
            try
            {
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }

                return false;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }

        public DataSet SelectEpayslipEMP(Period period, Company company, Query query, ReportUtility reportUtil, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            TpayslipDAL dal = new TpayslipDAL();
            bool shouldCloseDBConn = false;

            try
            {
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }

                return ds;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }
        /// <summary>
        /// Builds the main payslip DataSet in PayslipDAL.PrepareData; DetailRecordsPerPage is
        /// passed by ref, so whatever value the DAL writes back reaches the caller.
        /// </summary>
        public DataSet PrepareData(Period period, Cycle cycle, Company company, ReportUtility reportUtil, Query query, ref int DetailRecordsPerPage, AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PayslipDAL dal = new PayslipDAL();
            bool shouldCloseDBConn = false;

            try
            {
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }
                ds = dal.PrepareData(period, cycle, company, reportUtil, query, ref DetailRecordsPerPage, dbconnect);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                period = null;
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            // Returned after finally has run, so a connection opened here is already closed; a
            // DataSet is disconnected and stays usable.
            return ds;
        }



        /// <summary>
        /// Adds the report tables to the caller's DataSet, passed by ref, instead of returning one.
        /// The main table is always added. After it come either the two checking summaries when
        /// PrintChecking is set, or the bank, bank-split and CYB tables plus a CGC table chosen by
        /// company name and PrintDotMatrix.
        /// </summary>
        public void PrepareDatatable_Report(ref DataSet ds, Company company, Cycle cycle, Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DataTable dt = new DataTable("dtPaySlipReport");
            DataTable dt_checkleft = new DataTable("dtPaySlipCheckSummLeft");
            DataTable dt_checkright = new DataTable("dtPaySlipCheckSummLeft");
            DataTable dt_bank = new DataTable("dtBankReport");
            DataTable dt_banksplit = new DataTable("dtPayslipBankSplit");
            DataTable dtCyb = new DataTable("dtPaySlipCYBReport");
            DataTable dtCgc = new DataTable("dtPaySlipCGCReport");

            PayslipDAL dal = new PayslipDAL();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool shouldCloseDBConn = false; // track if we should close connection after done this method

            try
            {
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }

                // Each table is renamed after the DAL returns it, so its name does not depend on
                // what the DAL set; the DataTables created at the top are replaced by these
                // results.
                dt = dal.PaySlipReport(company, cycle, period, reportUtil, query, dbconnect);
                dt.TableName = "dtPaySlipReport";
                // ds must not already hold a table with this name or Add throws, so calling this
                // twice on the same DataSet fails here.
                ds.Tables.Add(dt);

                if (reportUtil.PrintChecking)
                {
                    dt_checkleft = dal.PaySlipCheckSumm("LEFT", dbconnect);
                    dt_checkleft.TableName = "dtPaySlipCheckSummLeft";
                    ds.Tables.Add(dt_checkleft);
                    // Renamed to ...Right before Add: two tables with the same name in one DataSet
                    // would make Tables.Add throw a DuplicateNameException.
                    dt_checkright = dal.PaySlipCheckSumm("RIGHT", dbconnect);
                    dt_checkright.TableName = "dtPaySlipCheckSummRight";
                    ds.Tables.Add(dt_checkright);

                }
                else
                {
                    dt_bank = dal.GetAllFromTMP_Bank_RPT(dbconnect);
                    dt_bank.TableName = "dtBankReport";
                    ds.Tables.Add(dt_bank);
                    dt_banksplit = dal.GET_PAYSLIP_BANK_SPLIT(reportUtil, dbconnect);
                    dt_banksplit.TableName = "dtPayslipBankSplit";
                    ds.Tables.Add(dt_banksplit);
                    // Exact, case-sensitive match on one company name. That company gets CYB with
                    // the '[ODR]' argument and always the CGC table. Every other company gets CYB
                    // with 'ID' and the CGC table only for dot-matrix printing.
                    if (company.Name == "TORMENEX")
                    {
                        dtCyb = dal.GETPaySlipCYBReport("[ODR]", dbconnect);
                        dtCyb.TableName = "dtPaySlipCYBReport";
                        ds.Tables.Add(dtCyb);
                        dtCgc = dal.GETPaySlipCGCReport(dbconnect);
                        dtCgc.TableName = "dtPaySlipCGCReport";
                        ds.Tables.Add(dtCgc);
                    }
                    else
                    {
                        dtCyb = dal.GETPaySlipCYBReport("ID", dbconnect);
                        dtCyb.TableName = "dtPaySlipCYBReport";
                        ds.Tables.Add(dtCyb);

                        if (reportUtil.PrintDotMatrix)
                        {
                            dtCgc = dal.GETPaySlipCGCReport(dbconnect);
                            dtCgc.TableName = "dtPaySlipCGCReport";
                            ds.Tables.Add(dtCgc);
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
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }
        /// <summary>
        /// Loads the bank, CYB, optional CGC and distinct-employee tables for PDF output, then
        /// deletes payslip working data. Unlike PrepareDatatable_Report, these tables are not
        /// renamed, so they keep the names the DAL gives them, and CYB always uses the '[ODR]'
        /// argument.
        /// </summary>
        public DataSet PrepareDatatable_PDF(Company company, Cycle cycle, Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            DataTable dt_bank = new DataTable("dtBankReport");
            DataTable dt_banksplit = new DataTable("dtPayslipBankSplit");
            DataTable dtCyb = new DataTable("dtPaySlipCYBReport");
            DataTable dtCgc = new DataTable("dtPaySlipCGCReport");
            DataTable dtEmpNo = new DataTable("dtPaySlipEmpNo");
            PayslipDAL dal = new PayslipDAL();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool shouldCloseDBConn = false; // track if we should close connection after done this method

            try
            {
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }

                dt_bank = dal.GetAllFromTMP_Bank_RPT(dbconnect);
                ds.Tables.Add(dt_bank);
                dtCyb = dal.GETPaySlipCYBReport("[ODR]", dbconnect);
                ds.Tables.Add(dtCyb);

                if (company.Name == "TORMENEX")
                {
                    dtCgc = dal.GETPaySlipCGCReport(dbconnect);
                    ds.Tables.Add(dtCgc);
                }

                dtEmpNo = dal.GET_DistinctEMP(dbconnect);
                ds.Tables.Add(dtEmpNo);

                // The deletes run only after every table has been read into the DataSet; if any
                // read throws, the exception leaves before any delete runs.
                dal.Delete_Tpayslip(company, cycle, period, dbconnect);

                // The extra query-scoped delete runs only when XQuery is neither null nor empty.
                if (!string.IsNullOrEmpty(query.XQuery))
                    dal.Delete_Tpayslip_Xquery(company, cycle, period, query, dbconnect);

                return ds;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }


        /// <summary>
        /// Wraps the single DAL table for one employee in a new DataSet, matching the return type
        /// of the other loaders.
        /// </summary>
        public DataSet PaySlipReport_PDF(Company company, Cycle cycle, Period period, ReportUtility reportUtil, Query query, Employee employee, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            PayslipDAL dal = new PayslipDAL();
            bool shouldCloseDBConn = false;

            try
            {
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }

                ds.Tables.Add(dal.PaySlipReport_PDF(company, cycle, period, reportUtil, query, employee, dbconnect));

                return ds;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }


        /// <summary>
        /// Stores the PDF through the DAL; the DAL's boolean result is kept in a local and not
        /// returned, and failures reach the caller as exceptions.
        /// </summary>
        public void Save_PDF_TO_SQL(Period period, Cycle cycle, ReportUtility reportUtil, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            PayslipDAL dal = new PayslipDAL();
            bool shouldCloseDBConn = false;

            try
            {
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }

                Boolean result = dal.Save_PDF_TO_SQL(period, cycle, reportUtil, dbconnect);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }


        /// <summary>
        /// Assembles the multi-payslip DataSet: sorted payslip rows, two wage tables, bank, leave
        /// and, when requested, a message table, each under a fixed name.
        /// </summary>
        public DataSet LoadData_Multi(Period period, Cycle cycle, ReportUtility reportUtil, Query query, AccessToken accesstoken)
        {
            DataSet ds = new DataSet();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PayslipDAL dal = new PayslipDAL();
            bool shouldCloseDBConn = false;

            try
            {
                if (dbconnect == null)
                {
                    shouldCloseDBConn = true;
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(token);
                }

                // Set before any DAL call so each of the calls below sees the token's encryption
                // flag.
                dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                DataTable dt = dal.PrepareData_Multi(period, cycle, reportUtil, query, dbconnect);
                DataView dv = new DataView(dt);
                // SEQ is appended as the last sort key, e.g. an OrderBy of 'A' gives 'A,SEQ', so
                // rows with equal A values fall in SEQ order.
                dv.Sort = reportUtil.OrderBy + ",SEQ";
                // The underlying table is renamed before ToTable because ToTable copies the view's
                // rows, in sorted order, into a new table that takes the source table's name.
                dv.Table.TableName = "dtMultiPayslip";
                ds.Tables.Add(dv.ToTable());

                DataTable dtwages = dal.GetWage1(period, cycle, reportUtil, query, dbconnect);
                dtwages.TableName = "dtWAGES";
                ds.Tables.Add(dtwages);

                DataTable dtwages2 = dal.GetWage2(period, cycle, reportUtil, query, dbconnect);
                dtwages2.TableName = "dtWAGES2";
                ds.Tables.Add(dtwages2);

                DataTable dtbank = dal.GetBank(period, cycle, reportUtil, query, dbconnect);
                dtbank.TableName = "dtBank";
                ds.Tables.Add(dtbank);

                DataTable dtleave = dal.GetLeave(period, reportUtil, query, dbconnect);
                dtleave.TableName = "dtLeave";
                ds.Tables.Add(dtleave);

                // Exact string comparison: only the uppercase text 'TRUE' adds the Message table,
                // so 'True' or 'true' leave it out.
                if (reportUtil.PrintGlobalMessage == "TRUE")
                {
                    DataTable dtmessage = dal.GetPayslipMessage(reportUtil, dbconnect);
                    dtmessage.TableName = "Message";
                    ds.Tables.Add(dtmessage);
                }

                return ds;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                period = null;
                if (shouldCloseDBConn)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }
    }
}
