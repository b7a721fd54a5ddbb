/*
 * Reads and changes payroll lock state at two levels: company-country-period locks and
 * per-employee year-to-date lock flags. Every method reuses the inherited dbconnect when it is set
 * and leaves it open. Otherwise it opens its own DbConnect from the access token and closes it in
 * finally. The company code "ALL" makes the load methods use their all-company DAL calls. Lock
 * updates write an Audit row through AuditDAL. UpdateLockByID starts and finishes a transaction
 * only when it owns the connection.
 */
#region NameSpaces
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Data;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;

#endregion



namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class CompanyCountryLockBAL : BaseBAL, ICompanyCountryLockBAL
    {
        #region FIELDS


        #endregion

        #region CONSTRUCTOR




        public CompanyCountryLockBAL()
        {

        }

        /// <summary>
        /// Supplies a caller-owned connection. With it, the methods neither close it nor begin or
        /// commit a transaction on it.
        /// </summary>
        public CompanyCountryLockBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }
        #endregion




        #region METHODS



        #endregion

        #region ICompanyCountryLockBAL Members
        public DataSet LoadbyCompanyandCountryandYearandQuery(CompanyCountryLock companycountrylock, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyCountryLockDAL companycountrylockdal = new CompanyCountryLockDAL();
            DataSet companycountrylocks = new DataSet();
            DbConnect db = dbconnect;
            DataTable dt;
            bool independent = false;

            try
            {
                if (db == null)
                {
                    independent = true;
                    db = new DbConnect();
                    db.OpenConnection(dbtoken);
                }
                // The comparison is exact and case-sensitive, with no trimming. Only the literal
                // "ALL" picks the country-and-year query. Any other code, including null, takes
                // the company-specific query.
                if (companycountrylock.Company.Code == "ALL")
                {
                    dt = companycountrylockdal.LoadbyCountryandYearandUQuery(companycountrylock, query, db);
                }
                else
                {
                    dt = companycountrylockdal.LoadbyCompanyandCountryandYearandUQuery(companycountrylock, query, db);
                }
                companycountrylocks.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                companycountrylockdal = null;
                if (independent)
                {
                    db.CloseConnection();
                    db = null;
                }
            }
            return companycountrylocks;
        }
        #endregion


        #region ICompanyCountryLockBAL Members
        /// <summary>
        /// Applies a list of company-country lock changes one entry at a time, without a
        /// transaction. An entry updates the lock table only when a current row exists and its
        /// trimmed Lock text differs from the new value. Every real company entry also pushes its
        /// lock onto employee YTD rows, whether or not the lock table changed.
        /// </summary>
        public void UpdateLockByCompanyandCountryandPeriod(List<CompanyCountryLock> companycountrylocklist, AccessToken accesstoken)
        {

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            CompanyCountryLockDAL companycountrylockdal = new CompanyCountryLockDAL();
            Audit audit;
            AuditDAL auditdal = new AuditDAL();
            DbConnect db = dbconnect;
            DataTable dt;
            bool independent = false;

            try
            {
                // Copies the token's encryption setting onto a shared connection before any DAL
                // call uses it. An owned connection gets the same setting before it is opened.
                if (dbconnect != null)
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (db == null)
                {
                    independent = true;
                    db = new DbConnect();
                    db.IsEncrypt = accesstoken.IsEncrypt;
                    db.OpenConnection(dbtoken);
                }
                foreach (CompanyCountryLock cclock in companycountrylocklist)
                {
                    dt = companycountrylockdal.LoadLockByCompanyandCountryandPeriod(cclock, db);
                    // When no lock row is found, nothing is inserted or audited for this entry.
                    // Only the YTD employee step below may still run.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        audit = new Audit();
                        audit.OldValue = dt.Rows[0]["Lock"].ToString();
                        audit.NewValue = cclock.Lock.ToString();
                        // Old and new values are compared as trimmed strings, so unchanged or
                        // whitespace-only differences skip both the update and the audit.
                        if (audit.OldValue.Trim() != audit.NewValue.Trim())
                        {
                            audit.TableName = "COMPANIES_COUNTRIES_LOCK";
                            // Builds a key from the period value and trimmed company code; period
                            // 3 with company "C01 " gives "LOCK - PERIOD [3,C01]".
                            audit.FieldName = "LOCK - PERIOD [" + cclock.Period.Value + "," + cclock.Company.Code.Trim() + "]";
                            audit.Operation = "UPDATE";
                            audit.Description = "Update Lock by Company Code, Country BankName and Lock Period";
                            audit.TranStamp = DateTime.Now;
                            audit.User.UserID = accesstoken.User.UserID;
                            // The DAL update and its audit insert run back to back on the same
                            // connection. Each happens only for a real change.
                            companycountrylockdal.UpdateLockByCompanyandCountryandPeriod(cclock, db);
                            auditdal.Insert(audit, db);
                        }

                    }
                    // The codes "NONE" and "ALL" are not real companies, so employee lock flags
                    // are updated only for a specific company code.
                    if (cclock.Company.Code != "NONE" && cclock.Company.Code != "ALL")
                    {
                        YTDEmployeeDAL ytdemployeedal = new YTDEmployeeDAL();
                        ytdemployeedal.UpdateIsLockByEmpNo(cclock.Lock, cclock.Period.Value, cclock.Company.Code, db);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                auditdal = null;
                companycountrylockdal = null;
                if (independent)
                {
                    db.CloseConnection();
                    db = null;
                }
            }
        }

        /// <summary>
        /// Loads employees with their lock indicator for the search parameters. It uses the
        /// all-company query when CompanyCode is exactly "ALL", otherwise the per-company query.
        /// </summary>
        public DataSet LoadLockEmployeeByPeriodAndCycle(EmployeeSearchParam obj, AccessTokenDB accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            YTDEmployeeDAL ytdemployeedal = new YTDEmployeeDAL();

            DataSet ytdemployees = new DataSet();
            DbConnect db = dbconnect;
            DataTable dt;
            bool independent = false;
            try
            {
                if (db == null)
                {
                    independent = true;
                    db = new DbConnect();
                    db.OpenConnection(dbtoken);
                }
                if (obj.CompanyCode == "ALL")
                {
                    dt = ytdemployeedal.LoadEmployeeWithLockIndicatorAllCompany(obj, db);
                }
                else
                {
                    dt = ytdemployeedal.LoadEmployeeWithLockIndicatorByCompany(obj, db);

                }
                ytdemployees.Tables.Add(dt);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ytdemployeedal = null;
                if (independent)
                {
                    db.CloseConnection();
                    db = null;
                }
            }
            return ytdemployees;
        }
        #region UpdateLockByID
        /// <summary>
        /// Sets employee lock flags by ID in two batches and writes one audit row per batch. The
        /// batches are split on each item's Is_Lock value. When this method owns the connection,
        /// the updates and audits share one transaction. An empty list builds no ID strings, so
        /// nothing is updated or audited and list[0] is never read.
        /// </summary>
        public void UpdateLockByID(List<UpdateIsLock> list, AccessTokenDB accesstoken)
        {

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            YTDEmployeeDAL ytdemployeedal = new YTDEmployeeDAL();
            DbConnect db = dbconnect;
            bool independent = false;

            try
            {
                if (dbconnect != null)
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                if (db == null)
                {
                    independent = true;
                    db = new DbConnect();
                    db.IsEncrypt = accesstoken.IsEncrypt;
                    db.OpenConnection(dbtoken);
                    // The transaction is begun only on a connection this method opened. On a
                    // shared connection, the caller controls any transaction.
                    db.TransBegin();
                }

                string ids=string.Empty , idsUnlock = string.Empty;
                for (int i = 0; i < list.Count; i++)
                {
                    // Items with Is_Lock false go to ids, which is later passed with false and
                    // audited as "Unlock Employee". Items with Is_Lock true go to idsUnlock,
                    // passed with true and audited as "Lock Employee".
                    if (!list[i].Is_Lock) 
                    {
                        ids += list[i].ID.ToString() + ",";
                    }           
                    else
                    {
                        idsUnlock += list[i].ID.ToString() + ",";
                    }
                }

                AuditDAL auditdal = new AuditDAL();

                if (ids != string.Empty)
                {
                    // Drops the trailing comma left by the loop, so "12,15," becomes "12,15"
                    // before it is handed to the DAL as an ID list.
                    ids = ids.Substring(0, ids.Length).Remove((ids.Substring(0, ids.Length).Length) - 1, 1);
                    DataTable tb=ytdemployeedal.GetEmpNoListById(ids, true, db);
                    string emp_code = "";
                    for (int i=0; i<tb.Rows.Count;i++)
                    {
                        // A null EMP_CODE adds an empty entry but still gets its comma, so rows A,
                        // null, B produce "A,,B,".
                        emp_code+=tb.Rows[i]["EMP_CODE"]!=DBNull.Value ? tb.Rows[i]["EMP_CODE"].ToString().Trim() : "";
                        emp_code += ",";
                    }
                    ytdemployeedal.UpdateIsLockAllEmpNo(ids, false, db);
                    //-------- Update AuditLog -------//
                    if (emp_code != "")
                    {
                        emp_code = emp_code.Substring(0, emp_code.Length).Remove((emp_code.Substring(0, emp_code.Length).Length) - 1, 1);
                        Audit audit = new Audit();
                        audit.TableName = "YTDEMPL";
                        // Period and cycle come from the first list item, so the audit assumes
                        // every item shares the same period and cycle.
                        audit.FieldName = "LOCK - PERIOD BY EMPLOYEE [" + list[0].Period + "]";
                        audit.Operation = "UPDATE";
                        audit.Description = "Update lock period by Employee number";
                        audit.TranStamp = DateTime.Now;
                        audit.User.UserID = accesstoken.User;
                        audit.Period.Value = list[0].Period;
                        audit.Cycle.Code=list[0].Cycle;
                        audit.NewValue = "Unlock Employee";
                        audit.Otherdesciption = emp_code;
                        auditdal.Insert(audit, db);
                    }
                }
                if (idsUnlock != string.Empty)
                {
                    idsUnlock = idsUnlock.Substring(0, idsUnlock.Length).Remove((idsUnlock.Substring(0, idsUnlock.Length).Length) - 1, 1);
                    DataTable tb = ytdemployeedal.GetEmpNoListById(idsUnlock, false, db);
                    string emp_code = "";
                    for (int i = 0; i < tb.Rows.Count; i++)
                    {
                        emp_code += tb.Rows[i]["EMP_CODE"] != DBNull.Value ? tb.Rows[i]["EMP_CODE"].ToString().Trim() : "";
                        emp_code += ",";
                    }
                    // Mirrors the first batch for items with Is_Lock true, passing true and
                    // auditing as "Lock Employee".
                    ytdemployeedal.UpdateIsLockAllEmpNo( idsUnlock , true, db);
                    //-------- Update AuditLog -------//
                    if (emp_code != "")
                    {
                        emp_code = emp_code.Substring(0, emp_code.Length).Remove((emp_code.Substring(0, emp_code.Length).Length) - 1, 1);
                        Audit audit = new Audit();
                        audit.TableName = "YTDEMPL";
                        audit.FieldName = "LOCK - PERIOD BY EMPLOYEE [" + list[0].Period + "]";
                        audit.Operation = "UPDATE";
                        audit.Description = "Update lock period by Employee number";
                        audit.TranStamp = DateTime.Now;
                        audit.User.UserID = accesstoken.User;
                        audit.Period.Value = list[0].Period;
                        audit.Cycle.Code=list[0].Cycle;
                        audit.NewValue = "Lock Employee";
                        audit.Otherdesciption = emp_code;
                        auditdal.Insert(audit, db);
                    }
                }

                // Commits only a transaction this method began. On failure the catch rolls back
                // the same owned transaction before rethrowing.
                if (independent)
                {
                    db.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (independent)
                {
                    db.TransRollback();
                }
                throw ex;
            }
            finally
            {
                ytdemployeedal = null;
                // Closes only a connection this method opened. A shared one stays open for its
                // owner.
                if (independent)
                {
                    db.CloseConnection();
                    db = null;
                }
            }
        }
        #endregion
        #endregion
    }
}
