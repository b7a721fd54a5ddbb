/*
 * Maintains foreign worker levy rates in FW_LEVY: counted and paged searches by class or
 * description for a period, reading one rate by ID, and inserting, updating and deleting rates,
 * each with audit rows. Every method checks the zo field. If it is null, the method opens its own
 * connection (plus a transaction for writes), commits or rolls back, then closes it and resets zo
 * to null. If zo is already set, the method uses it as is. The write methods keep zo set while
 * calling the audit methods and GetDataByID, so those join the same transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class ForeignLevyBAL :BaseBAL, IForeignLevyBAL
    {

        public ForeignLevyBAL()
        { }

        public ForeignLevyBAL(DbConnect dbconnect)
            : base(dbconnect)
        { }


        /// <summary>
        /// Returns the number of levy rows matching the search for the period, for use alongside
        /// the paged LoadAllLevyByYearAndClass. Search type "C" matches on class and "D" on
        /// description; any other type throws.
        /// </summary>
        public int SearchCount(FundLevy obj, Period period,Search search,AccessToken accesstoken) 
        {
            #region Optional
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            FWLevyDAL fldal = new FWLevyDAL();
            int iReturnValue = 0;
            #endregion

            DataTable dt = new DataTable();
            bool isCreated = false;

            try
            {

                #region Connection
                // No transaction is started here because the method only reads.
                if (zo == null)
                {
                    isCreated = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                #endregion

                if (search.SearchType == "C")
                {
                    // The search text is written into the caller's FundLevy, so the object passed
                    // in comes back with CLASS (or DESCRIPTION below) overwritten.
                    obj.CLASS = search.SearchParam;
                    iReturnValue = fldal.GetRowCountByCodeAndYearSearch(obj, period, zo);

                }
                else if (search.SearchType == "D")
                {
                    obj.DESCRIPTION = search.SearchParam;
                    iReturnValue = fldal.GetRowCountByDescAndYearSearch(obj, period, zo);
                }
                else
                {
                    // An unknown SearchType is rejected before any query runs, so a missing type
                    // never silently returns zero.
                    throw new Exception("Search By Not Found");
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fldal = null;
                if (isCreated)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return iReturnValue;
        }
        /// <summary>
        /// Returns one page of levy rows selected by rowrange, using the same "C"/"D" search rules
        /// as SearchCount. Null columns leave the FundLevy defaults in place.
        /// </summary>
        public List<FundLevy> LoadAllLevyByYearAndClass(FundLevy obj, Period period, Search search, RowRange rowrange, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            FWLevyDAL fldal = new FWLevyDAL();
            DataTable dt = new DataTable();
            List<FundLevy> lstlevy = new List<FundLevy>();
            IDataReader dr = null;
            bool boCreated = false;

            try
            {
                #region Set Connection
                if (zo == null)
                {
                    boCreated = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                #endregion

                if (search.SearchType == "C")
                {
                    obj.CLASS = search.SearchParam;
                    dr = fldal.LoadByYearAndCodeAndRange(obj, period, rowrange, zo);
                }
                else if (search.SearchType == "D")
                {
                    obj.DESCRIPTION = search.SearchParam;
                    dr = fldal.LoadByYearAndDescAndRange(obj, period, rowrange, zo);
                }
                else
                {
                    throw new Exception("Search By Not Found");
                }

                // Reaching this line means dr was assigned, because every other search type threw
                // above.
                while (dr.Read())
                {
                    // obj is reassigned to a fresh FundLevy per row, so the caller's search object
                    // is not part of the returned list.
                    obj = new FundLevy();
                    if (dr["RANK"] != DBNull.Value)
                    {
                        // These are unboxing casts, so each column must come back in exactly this
                        // type. For example, RANK must be a 64-bit integer and DAILY_RATE a
                        // double, or the cast throws.
                        obj.RANK = (long)dr["RANK"];
                    }
                    if (dr["ID"] != DBNull.Value)
                    {
                        obj.ID = (int)dr["ID"];
                    }
                    if (dr["CLASS"] != DBNull.Value)
                    {
                        obj.CLASS = (string)dr["CLASS"];
                    }
                    if (dr["CATEGORY"] != DBNull.Value)
                    {
                        obj.CATEGORY = (string)dr["CATEGORY"];
                    }
                    if (dr["DESCRIPTION"] != DBNull.Value)
                    {
                        obj.DESCRIPTION = (string)dr["DESCRIPTION"];
                    }
                    if (dr["DAILY_RATE"] != DBNull.Value)
                    {
                        obj.DAILY_RATE = (double)dr["DAILY_RATE"];
                    }
                    if (dr["MAX_PER_MTH"] != DBNull.Value)
                    {
                        obj.MAX_PER_MTH = (double)dr["MAX_PER_MTH"];
                    }

                    if (dr["PERIOD_PART"] != DBNull.Value)
                    {
                        obj.PERIOD_PART = (string)dr["PERIOD_PART"];
                    }
                    if (dr["ID_TYPE"] != DBNull.Value)
                    {
                        obj.ID_TYPE = (string)dr["ID_TYPE"];
                    }


                    lstlevy.Add(obj);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The reader is closed before the connection, since closing the connection while
                // the reader is still open would leave it unusable.
                if (dr != null)
                {
                    dr.Close();
                }
                fldal = null;
                if (boCreated)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return lstlevy;
        }

        /// <summary>
        /// Deletes a levy row and writes its DELETE audit row in one transaction when this method
        /// opens the connection. With a caller-supplied zo, the caller owns the transaction.
        /// </summary>
        public void Delete(FundLevy obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            FWLevyDAL fldal = new FWLevyDAL();
            bool isCreated = false;

            try
            {
                if (zo == null)
                {
                    isCreated = true;

                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    // The transaction begins only for a connection created here; commit and
                    // rollback below follow the same isCreated flag.
                    zo.TransBegin();
                }

                fldal.Delete(obj, zo);
                // DeleteAudit sees zo already set, so its audit insert joins this transaction
                // rather than committing on its own. The audit uses the CLASS, CATEGORY, Period
                // and Cycle already on obj, so those must be filled in by the caller.
                DeleteAudit(obj, accesstoken);

                if (isCreated)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                // Rolling back here undoes both the delete and the audit row if either failed.
                if (isCreated)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                fldal = null;

                if (isCreated)
                {
                    zo.CloseConnection(); zo = null;
                }
            }
        }

        /// <summary>
        /// Inserts a new levy rate for the period and records an INSERT audit row, both inside one
        /// transaction when the connection is opened here.
        /// </summary>
        public void Insert(FundLevy obj,Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            FWLevyDAL fldal = new FWLevyDAL();
            bool boCreated = false;

            try
            {
                #region Set Connection
                if (zo == null)
                {
                    boCreated = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                #endregion

                #region Check Duplicate
                // An ID of 0 marks a new record; only then is the class checked for an existing
                // row in the same year. A non-zero ID skips the check.
                if (obj.ID == 0)
                {
                    if (fldal.GetRowCountByCodeAndYear(obj, period, zo) > 0)
                    {
                        // For example, inserting class "R1" when the year already holds "R1"
                        // throws "Duplicate code [R1 ]" before anything is written.
                        throw new Exception("Duplicate code [" + obj.CLASS + " ]");
                    }
                }
                #endregion

                fldal.Insert(obj,period ,zo);

                // The audit runs after the insert on the same connection, so a failed audit rolls
                // the insert back too.
                InsertAudit(obj, accesstoken);
                if (boCreated)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (boCreated)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                fldal = null;
                if (boCreated)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Updates a levy rate for the period and writes one audit row per changed field.
        /// </summary>
        public void Update(FundLevy obj,Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            FWLevyDAL fldal = new FWLevyDAL();
            bool boCreated = false;

            try
            {
                #region Set Connection
                if (zo == null)
                {
                    boCreated = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }
                #endregion

                // The audit must run before the update. UpdateAudit reads the stored row to obtain
                // the old values, and after fldal.Update they would already equal the new ones,
                // producing no audit rows.
                UpdateAudit(obj, accesstoken);
                fldal.Update(obj, period,zo);
                
                
                if (boCreated)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (boCreated)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                fldal = null;
                if (boCreated)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Fills CLASS, DESCRIPTION, DAILY_RATE, MAX_PER_MTH, PERIOD_PART and ID_TYPE on the passed
        /// object from the stored row with its ID, and returns the same object. If no row is found,
        /// obj comes back unchanged.
        /// </summary>
        public FundLevy GetDataByID(FundLevy obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            FWLevyDAL fldal = new FWLevyDAL();
            DataTable dt = new DataTable();
            bool boCreated = false;

            try
            {
                #region Set Connection
                if (zo == null)
                {
                    boCreated = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                #endregion

                dt = fldal.GetDataByID(obj, zo);

                // A null table or zero rows skips the mapping; only the first row is read.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // CLASS and DESCRIPTION are upper-cased and PERIOD_PART and ID_TYPE trimmed,
                    // so the returned values can differ in case or spacing from what was stored.
                    obj.CLASS = dt.Rows[0]["CLASS"].ToString().ToUpper();
                    obj.DESCRIPTION = dt.Rows[0]["DESCRIPTION"].ToString().ToUpper();
                    obj.DAILY_RATE = (dt.Rows[0]["DAILY_RATE"].ToString() == "") ? 0.00 : Convert.ToDouble(dt.Rows[0]["DAILY_RATE"]);
                    obj.MAX_PER_MTH = (dt.Rows[0]["MAX_PER_MTH"].ToString() == "") ? 0.00 : Convert.ToDouble(dt.Rows[0]["MAX_PER_MTH"]);
                    obj.PERIOD_PART = dt.Rows[0]["PERIOD_PART"].ToString().Trim();
                    obj.ID_TYPE = dt.Rows[0]["ID_TYPE"].ToString().Trim();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fldal = null;
                if (boCreated)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return obj;
        }

        /// <summary>
        /// Writes a single INSERT audit row for FW_LEVY, recording the new CLASS as NewValue and
        /// the CATEGORY in the extra description.
        /// </summary>
        public void InsertAudit(FundLevy obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isCreated = false;

            try
            {
                // An existing connection still gets the caller's encryption flag before the audit
                // insert uses it.
                if (zo != null)
                {
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    //added on 01/05/2018 because need to pass the encrypt bool to dbconnect           
                }
                if (zo == null)
                {
                    isCreated = true;

                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt; //added on 01/05/2018 because need to pass the encrypt bool to dbconnect           
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }


                AuditDAL auditdal = new AuditDAL();
                Audit audit = new Audit();
                audit.NewValue = obj.CLASS;
                audit.Operation = "INSERT";
                audit.Description = "INSERT CLASS";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.TableName = "FW_LEVY";
                audit.Otherdesciption = "CATEGORY [ " + obj.CATEGORY + " ]";
                audit.FieldName = "CLASS";
                // Period and Cycle are read through obj, so both must be set on obj or this line
                // throws.
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                auditdal.Insert(audit, zo);


                if (isCreated)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isCreated)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isCreated)
                {
                    zo.CloseConnection(); zo = null;
                }
            }
        }

        /// <summary>
        /// Compares the incoming FundLevy with the row stored under its ID and inserts one UPDATE
        /// audit row for each listed field whose text differs. Each row carries the new and old
        /// values and the field name.
        /// </summary>
        public void UpdateAudit(FundLevy obj, AccessToken accesstoken)
        {
            #region New & Old Fields
            // Only these six properties are compared; any other property change on FundLevy is not
            // audited.
            List<string> lstFields = new List<string>();
            lstFields.Add("CLASS");
            lstFields.Add("DESCRIPTION");
            lstFields.Add("DAILY_RATE");
            lstFields.Add("MAX_PER_MTH");
            lstFields.Add("PERIOD_PART");
            lstFields.Add("ID_TYPE");
            #endregion

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isCreated = false;

            try
            {
                if (zo != null)
                {
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    //added on 01/05/2018 because need to pass the encrypt bool to dbconnect           
                }
                if (zo == null)
                {
                    isCreated = true;

                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt; //added on 01/05/2018 because need to pass the encrypt bool to dbconnect           
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                #region Intitialise
                Audit audit = new Audit();
                AuditDAL auditdal = new AuditDAL();

                FundLevy _objNew = new FundLevy();
                _objNew.ID = obj.ID;
                // GetDataByID finds zo set and reuses this connection, so the old values are read
                // within the same transaction and before Update writes.
                _objNew = GetDataByID(_objNew, accesstoken);
                #endregion

                if (obj != null)
                {
                    #region Get Type Reflection
                    Type type = obj.GetType();
                    System.Reflection.PropertyInfo[] properties = type.GetProperties();
                    #endregion

                    #region Get Value Type Reflection
                    Object currentValue = null;
                    Object prevValue = null;

                    // Every listed field is checked against every property. For properties whose
                    // names do not match, both values stay null, become "" below and compare
                    // equal, so no audit row is made.
                    for (int index = 0; index < lstFields.Count; index++)
                    {
                        for (int i = 0; i < properties.Length; i++)
                        {
                            currentValue = null;
                            prevValue = null;

                            // A name containing a dot is treated as PROPERTY.SUBPROPERTY, and the
                            // value is read from the nested object. None of the six names listed
                            // above contains a dot.
                            if (lstFields[index].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lstFields[index].ToString().Trim().ToUpper().Split('.')[0] == properties[i].Name.Trim().ToUpper())
                                {
                                    #region Class Property
                                    if (properties[i].GetType().IsClass)
                                    {
                                        Type subType = properties[i].PropertyType;
                                        System.Reflection.PropertyInfo[] subProperties = subType.GetProperties();

                                        for (int j = 0; j < subProperties.Length; j++)
                                        {
                                            if (lstFields[index].ToString().Trim().ToUpper().Split('.')[1] == subProperties[j].Name.Trim().ToUpper())
                                            {
                                                currentValue = subProperties[j].GetValue(properties[i].GetValue(obj, null), null);

                                                Type type1 = _objNew.GetType();
                                                System.Reflection.PropertyInfo[] properties1 = type1.GetProperties();
                                                Type subType1 = properties1[i].PropertyType;
                                                System.Reflection.PropertyInfo[] subProperties1 = subType1.GetProperties();
                                                prevValue = subProperties1[j].GetValue(properties1[i].GetValue(_objNew, null), null);
                                                break;
                                            }
                                        }

                                    }
                                    #endregion
                                    #region Basic
                                    else
                                    {
                                        currentValue = properties[i].GetValue(obj, null);

                                        Type type1 = _objNew.GetType();
                                        System.Reflection.PropertyInfo[] properties1 = type1.GetProperties();
                                        prevValue = properties1[i].GetValue(_objNew, null);
                                    }
                                    #endregion
                                }
                            }
                            else
                            {
                                #region Basic Property
                                if (lstFields[index].ToString().Trim().ToUpper() == properties[i].Name.Trim().ToUpper())
                                {
                                    currentValue = properties[i].GetValue(obj, null);
                                    // The old value is read from _objNew at the same property
                                    // index i, which relies on both objects being FundLevy with
                                    // the same property list.
                                    prevValue = _objNew.GetType().GetProperties()[i].GetValue(_objNew, null);
                                }
                                #endregion
                            }

                            #region Compare Value
                            // Nulls become "" so that a null-to-empty change does not count as a
                            // difference.
                            if (currentValue == null)
                                currentValue = "";
                            if (prevValue == null)
                                prevValue = "";

                            // Values are compared as text. For example, a stored DAILY_RATE of 10
                            // and an incoming 12.5 give "12.5" against "10", so one row is written
                            // with NewValue "12.5", OldValue "10" and FieldName "DAILY_RATE".
                            // Because GetDataByID upper-cases CLASS, an incoming "r1" against a
                            // stored "r1" also compares as changed ("r1" vs "R1").
                            if (currentValue.ToString().CompareTo(prevValue.ToString()) != 0)
                            {
                                #region Genarate
                                audit = new Audit();

                                #region Format
                                // Date properties are written as dd/MM/yyyy, and the default
                                // DateTime is written as "".
                                if (properties[i].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (currentValue != null)
                                    {
                                        if (Convert.ToDateTime(currentValue) != new DateTime())
                                        {
                                            currentValue = Convert.ToDateTime(currentValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            currentValue = "";
                                        }
                                    }

                                    if (prevValue != null)
                                    {
                                        if (Convert.ToDateTime(prevValue) != new DateTime())
                                        {
                                            prevValue = Convert.ToDateTime(prevValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            prevValue = "";
                                        }
                                    }
                                }
                                #endregion

                                audit.NewValue = currentValue.ToString().Trim();
                                audit.OldValue = prevValue.ToString().Trim();
                                audit.Operation = "UPDATE";
                                audit.Description = "UPDATE  FUND LEVY";
                                audit.TranStamp = DateTime.Now;
                                audit.User.UserID = accesstoken.User.UserID;
                                audit.Period.Value = obj.Period.Value;
                                audit.Cycle.Code = obj.Cycle.Code;
                                audit.TableName = "FW_LEVY".ToUpper();
                                audit.Otherdesciption = "CATEGORY [ " + obj.CATEGORY + " ]";

                                if (lstFields[index].ToString().Trim().ToUpper().Contains("."))
                                {
                                    // For a dotted name, only the part before the dot is recorded
                                    // as the field name.
                                    audit.FieldName = lstFields[index].ToString().Trim().ToUpper().Split('.')[0];
                                }
                                else
                                {
                                    audit.FieldName = lstFields[index].ToString().Trim().ToUpper();
                                }

                                #region Insert Audit
                                // Each audit row is inserted immediately on zo, so a failure
                                // partway through rolls back all rows when this method owns the
                                // transaction.
                                auditdal.Insert(audit, zo);
                                #endregion
                                #endregion
                            }
                            #endregion
                        }
                    }
                    #endregion
                }

                if (isCreated)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (isCreated)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isCreated)
                {
                    zo.CloseConnection(); zo = null;
                }
            }
        }

        /// <summary>
        /// Writes a single DELETE audit row for FW_LEVY, recording the deleted CLASS as OldValue
        /// and the row ID.
        /// </summary>
        public void DeleteAudit(FundLevy obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            AuditDAL auditdal = new AuditDAL();
            bool isCreated = false;

            try
            {
                if (zo != null)
                {
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    //added on 01/05/2018 because need to pass the encrypt bool to dbconnect           
                }

                if (zo == null)
                {
                    isCreated = true;

                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt; //added on 01/05/2018 because need to pass the encrypt bool to dbconnect           
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                Audit audit = new Audit();
                audit.OldValue = obj.CLASS;
                audit.Operation = "DELETE";
                audit.Description = "DELETE FUND LEVY";
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = accesstoken.User.UserID;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.Otherdesciption = "CATEGORY [ " + obj.CATEGORY + " ]";
                audit.TableName = "FW_LEVY".ToUpper();
                audit.FieldName = "CLASS";
                // RowID is recorded only for deletes, because the row itself no longer exists to
                // identify the change.
                audit.RowID = obj.ID.ToString();
                auditdal.Insert(audit, zo);
                    
                if (isCreated)
                {
                    zo.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (isCreated)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isCreated)
                {
                    zo.CloseConnection(); zo = null;
                }
            }
        }
    }
}
