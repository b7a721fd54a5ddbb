/*
 * Keeps per-employee, per-month cost-centre allocation rows for special bonuses and their audit
 * trail, working through EmployeeCostCentreBonusSpecialDAL, EmployeeProgressionDAL and AuditDAL.
 * Each database method uses the inherited zo field: when it is null the method opens a DbConnect
 * there, and only then closes and clears it before returning, so a caller that sets zo first runs
 * every call on its own connection, including the nested audit and SetCostCentre calls. Insert
 * deletes and then re-inserts a list of entries and audits both steps. GenerateCostCentre upserts
 * monthly rows over a yyyyMM range built by PeriodInAYearRange and then reports any existing
 * allocations. The two Initialize methods rebuild a year's twelve months from the rows found for a
 * December period.
 */
using System;
using System.Collections.Generic;
using System.Data;

using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Ownership of the connection is decided per call. A method that finds zo null records that in
    /// a local flag, and only that method commits, rolls back, closes and resets zo. Nested calls
    /// made while zo is held therefore leave those steps to the outer method.
    /// </summary>
    public class EmployeeCostCentreBonusSpecialBAL : BaseBAL, IEmployeeCostCentreBonusSpecialBAL
    {
        public EmployeeCostCentreBonusSpecialBAL() { }

        public EmployeeCostCentreBonusSpecialBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        /// <summary>
        /// Replaces cost-centre rows for a list of entries. With bIsAllocate every entry is deleted
        /// first; otherwise only the first entry is deleted. Then every entry is inserted through
        /// Insert_AllCategories. Only the first delete and the first insert get the full
        /// field-by-field audit, and later entries log just the PERIOD field. The method expects at
        /// least one entry when bIsAllocate is false. It returns 0, and failures reach the caller
        /// as rethrown exceptions.
        /// </summary>
        public int Insert(bool bIsAllocate, List<EmployeeCostCentreBonusSpecial> empcostlist, AccessToken accesstoken)
        {
            int iResult = 0;
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreBonusSpecialDAL objempcostdal = new EmployeeCostCentreBonusSpecialDAL();
            bool isLocalConn = false;
            try
            {
                // The transaction starts only on a connection opened here, so a caller that
                // supplied zo keeps control of its own transaction scope.
                if (zo == null)
                {
                    isLocalConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                    zo.TransBegin();
                }
                #region Delete

                if (bIsAllocate)
                {
                    for (int i = 0; i < empcostlist.Count; i++)
                    {
                        objempcostdal.Delete(empcostlist[i], zo);
                        // The audit helpers see zo already set, so their rows are written on this
                        // connection and commit or roll back with the data changes.
                        if (i == 0)
                        {
                            DeleteAudit(empcostlist[i], accesstoken, true);
                        }
                        else
                        {
                            DeleteAudit(empcostlist[i], accesstoken, false);
                        }
                    }
                }
                else
                {
                    // Only the first entry is passed to Delete. Which rows it removes depends on
                    // the keys the DAL takes from that entry.
                    objempcostdal.Delete(empcostlist[0], zo);
                    DeleteAudit(empcostlist[0], accesstoken, true);
                }
                #endregion
                #region Insert
                // Every entry is inserted in list order, after the whole delete step has finished.
                for (int i = 0; i < empcostlist.Count; i++)
                {
                    objempcostdal.Insert_AllCategories(empcostlist[i], zo);
                    if (i == 0)
                    {
                        InsertAudit(empcostlist[i], accesstoken, true);
                    }
                    else
                    {
                        InsertAudit(empcostlist[i], accesstoken, false);
                    }
                }
                #endregion

                // Commit happens only when this method opened the connection. Under an outer
                // connection, committing is left to the owner.
                if (isLocalConn)
                {
                    zo.TransCommit();
                }
            }

            catch (Exception e)
            {
                iResult = 1;
                if (isLocalConn)
                {
                    // Rollback undoes the deletes, the inserts and the audit rows together,
                    // because all of them ran in this one transaction.
                    zo.TransRollback();
                }
                throw e;
            }
            finally
            {
                if (isLocalConn)
                {
                    zo.CloseConnection();
                    // Setting zo back to null lets the next call on this instance open a fresh
                    // connection.
                    zo = null;
                }
            }

            return iResult;
        }

        /// <summary>
        /// Read-only lookup with no transaction. The single table returned by the DAL becomes the
        /// only table of a new DataSet.
        /// </summary>
        public DataSet LoadByEmpNoAndPeriod(EmployeeCostCentreBonusSpecial empcost, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreBonusSpecialDAL objempcostdal = new EmployeeCostCentreBonusSpecialDAL();
            DataSet objempcostDS = new DataSet();
            bool isLocalConn = false;
            try
            {
                if (zo == null)
                {
                    isLocalConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }

                #region
                objempcostDS.Tables.Add(objempcostdal.LoadByEmpNoAndPeriod(empcost, zo));
                #endregion

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objempcostdal = null;
                if (isLocalConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objempcostDS;
        }

        /// <summary>
        /// Removes the rows that match the entry's keys. Unlike Insert, it begins no transaction
        /// and writes no audit rows. It returns 0, or rethrows on failure.
        /// </summary>
        public int DeleteByEmpNoAndPeriod(EmployeeCostCentreBonusSpecial empcost, AccessToken accesstoken)
        {
            int iResult = 0;
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreBonusSpecialDAL empcostdal = new EmployeeCostCentreBonusSpecialDAL();
            bool isLocalConn = false;
            try
            {
                if (zo == null)
                {
                    isLocalConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }

                #region Delete

                empcostdal.Delete(empcost, zo);
                #endregion

            }

            catch (Exception e)
            {
                iResult = 1;
                throw e;
            }
            finally
            {
                empcostdal = null;
                if (isLocalConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return iResult;
        }

        /// <summary>
        /// Same pattern as LoadByEmpNoAndPeriod: the DAL's filtered table is wrapped in a new
        /// DataSet, with no transaction.
        /// </summary>
        public DataSet LoadCostCentreByFilter(EmployeeCostCentreBonusSpecial empcost, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreBonusSpecialDAL objempcostdal = new EmployeeCostCentreBonusSpecialDAL();
            DataSet objempcostDS = new DataSet();
            bool isLocalConn = false;
            try
            {
                if (zo == null)
                {
                    isLocalConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }

                #region
                objempcostDS.Tables.Add(objempcostdal.LoadCostCentreByFilter(empcost, zo));
                #endregion

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objempcostdal = null;
                if (isLocalConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objempcostDS;
        }

        /// <summary>
        /// Fills monthly rows from the employee's progression effective period up to Periodend,
        /// then checks for existing allocations. Results come back only by changing empcost:
        /// Periodstart, Periodend, bIsAllocate, periodstring, and the Period and percent values
        /// that SetCostCentre leaves behind.
        /// </summary>
        public void GenerateCostCentre(EmployeeCostCentreBonusSpecial empcost, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeProgressionDAL costdal = new EmployeeProgressionDAL();
            EmployeeCostCentreBonusSpecialDAL objempcostdal = new EmployeeCostCentreBonusSpecialDAL();
            DataTable ds = new DataTable();
            Period period = new Period();
            DataTable result = new DataTable();
            // SetCostCentre parses the first six characters of this value as yyyyMM, so the
            // effective period must use that form.
            empcost.Periodstart = empcost.Employee.Progression.EffectivePeriod;
            // An empty Periodend defaults to December of the current year, so a current year of
            // 2024 gives "2024" + "12" = "202412". A null Periodend is not equal to string.Empty
            // and is kept as it is.
            empcost.Periodend = ((empcost.Periodend == string.Empty) ? ((DateTime.Now.Year).ToString() + 12.ToString()) : empcost.Periodend);

            bool IsLocalConn = false;
            try
            {
                if (zo == null)
                {
                    IsLocalConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }
                // The result decides the branch: one progression row, or several rows that must
                // match the given progression.
                ds = costdal.LoadAllDataByEmpNoAndEffectiveDate(empcost.Employee.Progression, zo);
                // With exactly one progression row, generation runs unconditionally. Otherwise it
                // runs only when the first row returned has the same code, compared trimmed and
                // case-insensitively, and the same pay effective date. If not, bIsAllocate and
                // periodstring keep the values they had.
                if (ds.Rows.Count == 1)
                {
                    // SetCostCentre runs on this same zo, so CheckAllocate below reads the rows it
                    // has just written.
                    SetCostCentre(empcost, accesstoken);
                    result = objempcostdal.CheckAllocate(empcost, zo);
                    if (result.Rows.Count > 0)
                    {
                        empcost.bIsAllocate = true;
                        for (int i = 0; i < result.Rows.Count; i++)
                        {
                            // periodstring is appended to and not reset, and every period is
                            // followed by ", ". For example, rows 202401 and 202402 add "202401,
                            // 202402, " after any text already there.
                            empcost.periodstring = empcost.periodstring + result.Rows[i]["PERIOD"].ToString().Trim() + ", ";
                        }
                    }
                    else
                    {
                        empcost.bIsAllocate = false;
                    }
                }
                else
                {

                    // Same generation and allocation check as the single-row branch, but applied
                    // only when the newest-loaded row matches this progression exactly.
                    if (ds.Rows[0]["CODE"].ToString().Trim().ToUpper() == empcost.Employee.Progression.Code.ToUpper().Trim() && Convert.ToDateTime(ds.Rows[0]["PAY_EFFECTIVE_DATE"]) == empcost.Employee.Progression.PayeffectiveDate)
                    {
                        empcost.Periodend = ((empcost.Periodend == string.Empty) ? ((DateTime.Now.Year).ToString() + 12.ToString()) : empcost.Periodend);
                        SetCostCentre(empcost, accesstoken);
                        result = objempcostdal.CheckAllocate(empcost, zo);
                        if (result.Rows.Count > 0)
                        {
                            empcost.bIsAllocate = true;
                            for (int i = 0; i < result.Rows.Count; i++)
                            {
                                empcost.periodstring = empcost.periodstring + result.Rows[i]["PERIOD"].ToString().Trim() + ", ";
                            }
                        }
                        else
                        {
                            empcost.bIsAllocate = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                costdal = null;
                objempcostdal = null;

                if (IsLocalConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Upserts one row per month from Periodstart to Periodend at 100 percent. For each yyyyMM
        /// from PeriodInAYearRange, it updates the row when LoadCostCentreByEmpNoAndPeriod finds
        /// one and inserts it otherwise. Both period strings must begin with yyyyMM, since shorter
        /// strings make Substring throw before any connection is opened.
        /// </summary>
        protected void SetCostCentre(EmployeeCostCentreBonusSpecial empCost, AccessToken accesstoken)
        {
            EmployeeCostCentreBonusSpecialDAL empcostdal = new EmployeeCostCentreBonusSpecialDAL();
            // For example, Periodstart "202403" gives StartYear 2024 and StartMonth 3.
            int StartYear = int.Parse(empCost.Periodstart.Substring(0, 4));
            int StartMonth = int.Parse(empCost.Periodstart.Substring(4, 2));
            int EndYear = int.Parse(empCost.Periodend.ToString().Substring(0, 4));
            int EndMonth = int.Parse(empCost.Periodend.ToString().Substring(4, 2));
            List<string> lstPeriod = PeriodInAYearRange(StartYear, StartMonth, EndYear, EndMonth);
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool IsLocalConn = false;
            try
            {

                if (zo == null)
                {
                    IsLocalConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }


                // An end month earlier than the start month gives an empty list. The method then
                // returns without writing, and finally still closes a connection opened here.
                if (lstPeriod.Count == 0)
                    return;

                for (int i = 0; i < lstPeriod.Count; i++)
                {
                    // The same empCost object is changed on every pass. Afterwards its
                    // Period.Value holds the last month in the range and percent holds 100.
                    empCost.Period.Value = lstPeriod[i];
                    empCost.percent = 100;
                    if (empcostdal.LoadCostCentreByEmpNoAndPeriod(empCost, zo).Rows.Count > 0)
                    {
                        empcostdal.UpdateCostCtrl(empCost, zo);
                    }
                    else
                    {
                        empcostdal.Insert(empCost, zo);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empcostdal = null;

                if (IsLocalConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Lists yyyyMM strings from the start month to the end month inclusive, month zero-padded.
        /// Example: 2023/11 to 2025/02 gives 202311, 202312, 202401 through 202412, 202501, 202502.
        /// If the start year is later than the end year the list is empty. When both years are
        /// equal only the start-year branch runs, so months go from the start month to the end
        /// month.
        /// </summary>
        private List<string> PeriodInAYearRange(int iStartYear, int iStartMonth, int iEndYear, int iEndMonth)
        {
            // Months are not range-checked. A start month of 13 adds nothing for the start year,
            // and an end month of 13 in a later year adds strings such as "202513".
            List<string> lst = new List<string>();
            for (int i = iStartYear; i <= iEndYear; i++)
            {
                if (i == iStartYear)
                {
                    for (int j = iStartMonth; j <= (i == iEndYear ? iEndMonth : 12); j++)
                        lst.Add(i.ToString() + j.ToString().PadLeft(2, '0'));
                }
                else if (i == iEndYear)
                {
                    for (int j = 1; j <= iEndMonth; j++)
                        lst.Add(i.ToString() + j.ToString().PadLeft(2, '0'));
                }
                else
                {
                    for (int j = 1; j <= 12; j++)
                        lst.Add(i.ToString() + j.ToString().PadLeft(2, '0'));
                }
            }

            return lst;
        }

        /// <summary>
        /// Rebuilds IniYear for all employees. First it deletes using IniYear's January and
        /// December periods. Then, for each row found for Year + "12", it inserts that row's cost
        /// centre, department and percent into each of IniYear's twelve months. For example, Year
        /// 2024 and IniYear 2025 copy rows from 202412 into 202501 through 202512. No transaction
        /// is begun here.
        /// </summary>
        public int InitializeEmpCostCenter(Period period, AccessToken accesstoken)
        {
            int iResult = 0;
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreBonusSpecialDAL objempcostdal = new EmployeeCostCentreBonusSpecialDAL();
            DataTable objempcostDT = new DataTable();
            // These two strings become the two Period entries handed to DeleteByPeriod: January
            // and December of IniYear.
            string startperiod = period.IniYear.ToString() + "01";
            string endperiod = period.IniYear.ToString() + "12";
            string dregInistart = period.Year + "01";
            string dregIniend = period.Year + "12";
            List<Period> lstperiod = new List<Period>();
            lstperiod.Add(new Period());
            lstperiod[lstperiod.Count - 1].sPeriod = startperiod;
            lstperiod.Add(new Period());
            lstperiod[lstperiod.Count - 1].sPeriod = endperiod;
            // Always twelve strings, from IniYear + "01" to IniYear + "12".
            List<string> lstinistart = PeriodInAYearRange(period.IniYear, 1, period.IniYear, 12);
            bool isLocalConn = false;
            try
            {
                if (zo == null)
                {
                    isLocalConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }

                #region Delete

                objempcostdal.DeleteByPeriod(lstperiod, zo);

                #endregion

                #region Insert
                // The caller's period is changed here: sPeriod now holds Year's December, and the
                // caller still sees that value after the method returns.
                period.sPeriod = dregIniend;
                objempcostDT = objempcostdal.GetCostCenterByEndPeriod(period, zo);
                for (int i = 0; i < objempcostDT.Rows.Count; i++)
                {
                    DataRow dr = objempcostDT.Rows[i];
                    // A new object is made for each source row, and only four of its fields are
                    // filled. It is reused for all twelve inserts, with just Period.Value changing
                    // each time.
                    EmployeeCostCentreBonusSpecial objempcost = new EmployeeCostCentreBonusSpecial();
                    objempcost.Employee.No = dr["EMPCODE"].ToString();
                    objempcost.CostCentre.Value = dr["COST_CENTRE"].ToString();
                    objempcost.department.Value = dr["DEPARTMENT"].ToString();
                    objempcost.percent = Convert.ToDecimal(dr["D_PERCENT"]);

                    for (int j = 0; j < lstinistart.Count; j++)
                    {
                        objempcost.Period.Value = lstinistart[j];
                        objempcostdal.Insert(objempcost, zo);

                    }


                }
                #endregion

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                objempcostdal = null;
                if (isLocalConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return iResult;
        }

        /// <summary>
        /// Per-employee form of InitializeEmpCostCenter over several years. When it owns the
        /// connection, everything runs in one transaction. For each year in iniYears it deletes
        /// that employee's rows between year01 and year12, then copies the rows found for
        /// currentLoginYear's December into every month of that year. For example, "2024" with
        /// {2025, 2026} copies from 202412 into 202501–202512 and 202601–202612. An empty iniYears
        /// commits with no changes.
        /// </summary>
        public int InitializeEmpCostCenterByEmpNo(string empNo, string currentLoginYear, List<int> iniYears, AccessToken accesstoken)
        {
            int iResult = 0;
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeCostCentreBonusSpecialDAL objempcostdal = new EmployeeCostCentreBonusSpecialDAL();
            DataTable objempcostDT = new DataTable();
            string startperiod = string.Empty;
            string endperiod = string.Empty;
            string dregInistart = currentLoginYear + "01";
            string dregIniend = currentLoginYear + "12";

            bool isLocalConn = false;
            try
            {
                if (zo == null)
                {
                    isLocalConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                    // IsEncrypt is copied from the token only on a connection opened here. An
                    // outer connection keeps its own setting.
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                foreach (int year in iniYears)
                {
                    startperiod = year.ToString() + "01";
                    endperiod = year.ToString() + "12";

                    List<Period> lstperiod = new List<Period>();
                    lstperiod.Add(new Period());
                    lstperiod[lstperiod.Count - 1].sPeriod = startperiod;
                    lstperiod.Add(new Period());
                    lstperiod[lstperiod.Count - 1].sPeriod = endperiod;
                    List<string> lstinistart = PeriodInAYearRange(year, 1, year, 12);
                    #region Delete

                    // zo is passed by ref, so the DAL may replace the reference, and the steps
                    // that follow use whatever it holds afterwards.
                    objempcostdal.DeleteCostCenterByPeriod(startperiod, endperiod, empNo, ref zo);

                    #endregion

                    #region Insert
                    Period period = new Period();
                    period.Value = dregIniend;
                    // The same currentLoginYear December value is looked up again on each pass, so
                    // every year is copied from one source period.
                    objempcostDT = objempcostdal.GetCostCenterByEndPeriod(period.Value, period.Year, empNo, ref zo);
                    for (int i = 0; i < objempcostDT.Rows.Count; i++)
                    {
                        DataRow dr = objempcostDT.Rows[i];
                        EmployeeCostCentreBonusSpecial objempcost = new EmployeeCostCentreBonusSpecial();
                        objempcost.Employee.No = dr["EMPCODE"].ToString();
                        objempcost.CostCentre.Value = dr["COST_CENTRE"].ToString();
                        objempcost.department.Value = dr["DEPARTMENT"].ToString();
                        objempcost.percent = Convert.ToDecimal(dr["D_PERCENT"]);

                        // Each source row gives twelve inserts, which together with the delete
                        // above replace the whole year for this employee.
                        for (int j = 0; j < lstinistart.Count; j++)
                        {
                            objempcost.Period.Value = lstinistart[j];
                            objempcostdal.Insert(objempcost, zo);
                        }
                    }
                    #endregion
                }

                if (isLocalConn)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception e)
            {
                // Rollback runs only on a connection opened here, before the rethrow.
                if (isLocalConn)
                {
                    zo.TransRollback();
                }
                throw e;
            }
            finally
            {
                objempcostdal = null;
                if (isLocalConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return iResult;
        }

        /// <summary>
        /// Writes audit rows, one InsertWithEmpNo call per field, all sharing the INSERT operation,
        /// the COSTCTR_BONUS_SPECIAL table name, the user, timestamp, period, cycle and employee
        /// number. With IsInsertOneTimeOnly it first logs ten fields, EMPCODE through D_PERCENT, as
        /// NewValue, giving eleven rows in all; otherwise it writes only the PERIOD row. When zo is
        /// set, the rows join that connection's transaction.
        /// </summary>
        public void InsertAudit(EmployeeCostCentreBonusSpecial obj, AccessToken accesstoken, bool IsInsertOneTimeOnly)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool IsLocalConn = false;
            try
            {
                // An existing zo also has its IsEncrypt overwritten from this token, and the
                // change stays for the rest of the outer caller's work.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                if (zo == null)
                {
                    IsLocalConn = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(token);
                    zo.TransBegin();
                }

                #region Insertion Block

                AuditDAL _auditDAL = new AuditDAL();
                // One Audit object is reused for every row. Only FieldName and NewValue change
                // between calls, and each InsertWithEmpNo call sees the object as it is at that
                // moment.
                Audit _audit = new Audit();
                _audit.Operation = "INSERT";

                _audit.Description = "INSERT COSTCTR";
                _audit.TranStamp = System.DateTime.Now;
                _audit.User.UserID = accesstoken.User.UserID;
                _audit.TableName = "COSTCTR_BONUS_SPECIAL";
                _audit.Otherdesciption = "";
                // The audit's period comes from Period.sPeriod, while the PERIOD field row below
                // logs Period.Value.
                _audit.Period.Value = obj.Period.sPeriod;
                _audit.Cycle.Code = obj.Cycle.Code;
                _audit.Empno = obj.Employee.No;
                if (IsInsertOneTimeOnly)
                {
                    _audit.FieldName = "EMPCODE";
                    _audit.NewValue = obj.Employee.No;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "COST_CENTRE";
                    _audit.NewValue = obj.CostCentre.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "DEPARTMENT";
                    _audit.NewValue = obj.department.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "CLASSIFICATION";
                    _audit.NewValue = obj.Classification.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "CATEGORY";
                    _audit.NewValue = obj.Category.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "DIVISION";
                    _audit.NewValue = obj.Division.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "SECTION";
                    _audit.NewValue = obj.Section.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "OCCUPATION";
                    _audit.NewValue = obj.Occupation.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "COMPANY";
                    _audit.NewValue = obj.Company.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "D_PERCENT";
                    _audit.NewValue = obj.percent.ToString();
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);
                }

                _audit.FieldName = "PERIOD";			//each insertion
                _audit.NewValue = obj.Period.Value;							//each insertion
                _auditDAL.InsertWithEmpNo(_audit, zo, false);
                #endregion


                if (IsLocalConn)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception e)
            {
                if (IsLocalConn)
                {
                    zo.TransRollback();
                }
                throw e;
            }
            finally
            {

                if (IsLocalConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Same structure as InsertAudit, but with the DELETE operation and an extra description,
        /// and the values are logged as OldValue. The one-time block covers nine fields, without
        /// D_PERCENT. The closing PERIOD row is written on every call, with NewValue set to
        /// Period.Value.
        /// </summary>
        public void DeleteAudit(EmployeeCostCentreBonusSpecial obj, AccessToken accesstoken, bool IsInsertOneTimeOnly)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool IsLocalConn = false;
            try
            {
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                if (zo == null)
                {
                    IsLocalConn = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(token);
                    zo.TransBegin();
                }

                #region Insertion Block

                AuditDAL _auditDAL = new AuditDAL();
                Audit _audit = new Audit();
                _audit.Operation = "DELETE";

                _audit.Description = "DELETE COSTCTR";
                _audit.TranStamp = DateTime.Now;
                _audit.User.UserID = accesstoken.User.UserID;
                _audit.Period.Value = obj.Period.sPeriod;
                _audit.Cycle.Code = obj.Cycle.Code;
                _audit.Otherdesciption = "DELETE BY EMP_NO & PERIOD";
                _audit.TableName = "COSTCTR_BONUS_SPECIAL".ToUpper();
                _audit.Empno = obj.Employee.No;

                // Only the first entry of a batch passes true, so the full snapshot of fields is
                // logged once per Insert call.
                if (IsInsertOneTimeOnly)
                {
                    _audit.FieldName = "EMPCODE";
                    _audit.OldValue = obj.Employee.No;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "COST_CENTRE";
                    _audit.OldValue = obj.CostCentre.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "DEPARTMENT";
                    _audit.OldValue = obj.department.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "CLASSIFICATION";
                    _audit.OldValue = obj.Classification.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "CATEGORY";
                    _audit.OldValue = obj.Category.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "DIVISION";
                    _audit.OldValue = obj.Division.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "SECTION";
                    _audit.OldValue = obj.Section.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "OCCUPATION";
                    _audit.OldValue = obj.Occupation.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);

                    _audit.FieldName = "COMPANY";
                    _audit.OldValue = obj.Company.Value;
                    _auditDAL.InsertWithEmpNo(_audit, zo, false);
                }

                _audit.FieldName = "PERIOD";
                _audit.NewValue = obj.Period.Value;
                _auditDAL.InsertWithEmpNo(_audit, zo, false);

                #endregion


                if (IsLocalConn)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception e)
            {
                if (IsLocalConn)
                {
                    zo.TransRollback();
                }
                throw e;
            }
            finally
            {

                if (IsLocalConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Returns the DAL's LoadAllCostCtr table as the only table of a new DataSet. This layer
        /// adds no filter and no transaction.
        /// </summary>
        public DataSet LoadAllCostCtr(AccessToken accessToken)
        {
            DataSet objDS = new DataSet();
            EmployeeCostCentreBonusSpecialDAL objDAL = new EmployeeCostCentreBonusSpecialDAL();
            DbToken token = MiscBAL.initsqlserverDbToken(accessToken);
            bool IsLocalConn = false;
            try
            {
                if (zo == null)
                {
                    IsLocalConn = true;
                    zo = new DbConnect();
                    zo.OpenConnection(token);
                }
                objDS.Tables.Add(objDAL.LoadAllCostCtr(zo));
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                objDAL = null;
                if (IsLocalConn)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return objDS;
        }

    }
}
