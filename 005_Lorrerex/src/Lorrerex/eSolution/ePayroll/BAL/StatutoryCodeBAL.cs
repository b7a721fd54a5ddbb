/*
 * Loads, checks, inserts, updates and deletes statutory codes, lists transaction values or company
 * codes for a country, and writes an audit row for each change. Every public method either reuses
 * the connection in this.dbconnect or opens one from the access token and closes and clears it in
 * finally. This lets one instance chain calls on a shared connection. Insert, Update and Delete
 * call the audit methods on that same connection. Update audits before it writes so that the
 * stored row can still be read as the old values. Delete and the audit methods begin and commit a
 * transaction only when they opened the connection themselves.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// The inherited dbconnect field decides who owns the connection: when it is null, each call
    /// opens and closes its own; when it is set, every method runs on it and leaves it open.
    /// </summary>
    public class StatutoryCodeBAL : BaseBAL , IStatutoryCodeBAL
    {
        public StatutoryCodeBAL()
        {

        }
        /// <summary>
        /// Hands an existing connection to the base constructor. Methods called afterwards run on
        /// it and leave it open, and Delete and the audit methods then neither begin nor end a
        /// transaction.
        /// </summary>
        public StatutoryCodeBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }
        /// <summary>
        /// Returns a DataSet holding the one table the data layer yields for the country. The table
        /// is added as-is, so its columns are whatever that query returns.
        /// </summary>
        public DataSet LoadbyCountry(Country country, AccessToken accesstoken)
        {
            // The token is built even when an existing connection is reused; it is only used to
            // open a new one.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            StatutoryCodeDAL statutorycodedal = new StatutoryCodeDAL();

            bool iscreatedConnect = false;
            try
            {
                // Only a connection opened here is closed and set back to null in finally; one
                // supplied by the caller stays open for later calls.
                if (this.dbconnect == null)
                {
                    iscreatedConnect = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }

                ds.Tables.Add(statutorycodedal.LoadbyCountry(country, this.dbconnect));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (iscreatedConnect)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
                statutorycodedal = null;

            }

            // When the call succeeds the DataSet always has exactly one table.
            return ds;
        }
        /// <summary>
        /// load code and description by codes and countries
        /// </summary>
        public DataSet LoadCodeandDescriptionbyCodesandCountries(List<StatutoryCode> statutorycodes,AccessToken accesstoken)
        {
            // Same connection handling as LoadbyCountry: the connection is opened here only if
            // none is held, and closed in finally only if opened here.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            StatutoryCodeDAL statutorycodedal = new StatutoryCodeDAL();

            bool iscreatedConnect = false;
            try
            {
                if (this.dbconnect == null)
                {
                    iscreatedConnect = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }

                DataTable dt;
                int count = 0;
                // Each code runs its own query. An empty list leaves the DataSet with no tables,
                // so callers reading Tables[0] must check the count first.
                for (count = 0; count < statutorycodes.Count; count++)
                {
                    dt = statutorycodedal.LoadCodeandDescriptionbyCodeandCountry(statutorycodes[count], this.dbconnect);
                    // The first result becomes table 0 and later ones are merged into it. For
                    // example, two codes returning 1 and 2 rows give table 0 with 3 rows, unless a
                    // primary key on the table makes matching rows merge into one.
                    if (ds.Tables.Count > 0)
                    {
                        ds.Tables[0].Merge(dt);
                    }
                    else
                    {
                        ds.Tables.Add(dt);
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (iscreatedConnect)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
                statutorycodedal = null;

            }

            return ds;
        }
        /// <summary>
        /// Fills the passed object from its stored row. Code, Country.Name and Description are read
        /// from the first row and trimmed. The object's reference is not replaced, even though it
        /// is passed by ref.
        /// </summary>
        public void LoadSingle(ref StatutoryCode statutorycode, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt;
            StatutoryCodeDAL statutorycodedal = new StatutoryCodeDAL();

            bool iscreatedConnect = false;
            try
            {
                if (this.dbconnect == null)
                {
                    iscreatedConnect = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }

                dt = statutorycodedal.LoadSingle(statutorycode, this.dbconnect);
                // Zero rows is an error, raised as an exception with the message "No Data" rather
                // than leaving the object unchanged. Rows after the first are ignored.
                if (dt.Rows.Count > 0)
                {
                    statutorycode.Code = dt.Rows[0]["Code"].ToString().Trim();
                    statutorycode.Country.Name = dt.Rows[0]["Country"].ToString().Trim();
                    statutorycode.Description = dt.Rows[0]["CodeDesc"].ToString().Trim();

                }
                else
                {
                    throw new Exception("No Data");
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (iscreatedConnect)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
                statutorycodedal = null;
            }

        }
        /// <summary>
        /// Reports whether the data layer counts at least one stored row matching the code. Any
        /// count above zero, duplicates included, yields true.
        /// </summary>
        public bool CodeExists(StatutoryCode statutorycode, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            StatutoryCodeDAL statutorycodedal = new StatutoryCodeDAL();
            bool iscreatedConnect = false;
            bool iscodeExists = false;
            try
            {
                if (this.dbconnect == null)
                {
                    iscreatedConnect = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }

               
                // A count of zero or below returns false; a failure in the count call propagates
                // instead of returning false.
                iscodeExists = (statutorycodedal.CodeCount(statutorycode, this.dbconnect) > 0);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                statutorycodedal = null;
                if (iscreatedConnect)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
            return iscodeExists;
        }

        /// <summary>
        /// Writes the code row, then its audit row on the same connection. No transaction is begun
        /// here, so the two inserts share only the connection.
        /// </summary>
        public void Insert(StatutoryCode statutorycode, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            StatutoryCodeDAL statutorycodedal = new StatutoryCodeDAL();
            bool iscreatedConnect = false;
            try
            {
                if (this.dbconnect == null)
                {
                    iscreatedConnect = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }

                statutorycodedal.Insert(statutorycode, this.dbconnect);
                // AuditInsert finds this.dbconnect set, so it reuses this connection and neither
                // begins nor commits a transaction of its own.
                this.AuditInsert(statutorycode, accesstoken);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                statutorycodedal = null;
                if (iscreatedConnect)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }


        }

        /// <summary>
        /// Audits the change and then writes it, both on one connection, with no transaction begun
        /// here.
        /// </summary>
        public void Update(StatutoryCode statutorycode, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            StatutoryCodeDAL statutorycodedal = new StatutoryCodeDAL();
            bool iscreatedConnect = false;
            try
            {
                if (this.dbconnect == null)
                {
                    iscreatedConnect = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }
                // The audit must run first: AuditUpdate reads the stored row as the old values.
                // After the update those would match the new ones and no change rows would be
                // written.
                this.AuditUpdate(statutorycode, accesstoken);
                statutorycodedal.Update(statutorycode, this.dbconnect);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                statutorycodedal = null;
                if (iscreatedConnect)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }

        }

        /// <summary>
        /// Removes the statutory rows for this code and country, then the code itself, then records
        /// the deletion.
        /// </summary>
        public void Delete(StatutoryCode statutorycode, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            StatutoryCodeDAL statutorycodedal = new StatutoryCodeDAL();
            StatutoryDAL statutorydal = new StatutoryDAL();
            bool iscreatedConnect = false;
            try
            {
                if (this.dbconnect == null)
                {
                    iscreatedConnect = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                    // A transaction is begun only on a connection opened here. The statutory rows,
                    // the code row and the audit row then commit or roll back together. On a
                    // caller's connection, this method leaves transaction control alone.
                    this.dbconnect.TransBegin();
                }

                statutorydal.DeletebyStatutoryCodeandCountry(statutorycode, this.dbconnect);
                statutorycodedal.Delete(statutorycode, this.dbconnect);
                // AuditDelete sees the open connection, so its audit insert joins this transaction
                // instead of opening its own.
                this.AuditDelete(statutorycode, accesstoken);

                if(iscreatedConnect)
                {
                    this.dbconnect.TransCommit();
                }

            }
            catch (Exception ex)
            {
                // Rollback applies only to a transaction begun here; the exception is then
                // rethrown to the caller either way.
                if (iscreatedConnect)
                {
                    this.dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                statutorycodedal = null;
                if (iscreatedConnect)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }


        }

        /// <summary>
        /// Builds code and description pairs for a country. IsTransValue picks which data-layer
        /// query runs. Both results are read through the TRANSVALUE and TRANSCOMP columns, so
        /// either query must return those column names.
        /// </summary>
        public List<Category> LoadAllTransValueByCountry(Country country, Query query, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt =new DataTable();
            StatutoryDAL statutorydal = new StatutoryDAL();
            Category category=new Category();
            List<Category> transvalues = new List<Category>();

            bool iscreatedConnect = false;

            try
            {
                if (this.dbconnect == null)
                {
                    iscreatedConnect = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.OpenConnection(dbtoken);
                }

                if(country.IsTransValue)
                {
                    dt = statutorydal.LoadAllTransValueByCountry(country, query, this.dbconnect);
                }
                else
                {
                    dt = statutorydal.LoadCompanyCodeByCountry(country,query , this.dbconnect);
                
                }

                // Each row becomes a new Category with TRANSVALUE as Code and TRANSCOMP as
                // Description, both trimmed. No rows gives an empty list, never null.
                if (dt.Rows.Count > 0)
                {
                    for (int count = 0; count < dt.Rows.Count; count++)
                    {
                        category = new Category();
                        category.Code = dt.Rows[count]["TRANSVALUE"].ToString().Trim();
                        category.Description = dt.Rows[count]["TRANSCOMP"].ToString().Trim();

                        transvalues.Add(category);
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (iscreatedConnect)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
                statutorydal = null;
            }
            return transvalues;
        }
        /// <summary>
        /// Writes one audit row with the code in NewValue, plus the description, user, period and
        /// cycle, against table Statutory_Codes and field CODE.
        /// </summary>
        public void AuditInsert(StatutoryCode obj,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            bool isnewConnect = false;
            try
            {
                // An existing connection also takes the token's encryption flag, so the audit
                // insert uses the same setting a newly opened connection would get.
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                if (this.dbconnect == null)
                {
                    isnewConnect = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    this.dbconnect.OpenConnection(dbtoken);
                    // A transaction is used only when the audit opens its own connection. Called
                    // from Insert on an open connection, it begins none.
                    this.dbconnect.TransBegin();
                }
                Lorrerex.eSolution.ePayroll.DAL.AuditDAL audit=new AuditDAL();
                Audit obj_audit=new Audit();

                obj_audit.NewValue = obj.Code;
                obj_audit.Operation = "INSERT";
                obj_audit.Description = obj.Description;
                // TranStamp is the local time from DateTime.Now, not UTC.
                obj_audit.TranStamp=DateTime.Now;

                obj_audit.User.UserID = accesstoken.User.UserID;
                obj_audit.Period.Value = obj.Period.Value;
                obj_audit.Cycle.Code = obj.Period.sCycle;
                obj_audit.TableName = "Statutory_Codes";
                obj_audit.FieldName = "CODE";

                audit.Insert(obj_audit, this.dbconnect);


           
                if (isnewConnect)
                {
                    this.dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isnewConnect)
                {
                    this.dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isnewConnect)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }
        /// <summary>
        /// Mirrors AuditInsert, with three differences: the code goes into OldValue instead of
        /// NewValue, the operation is DELETE, and Otherdesciption is set to an empty string.
        /// </summary>
        public void AuditDelete(StatutoryCode obj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            bool isnewConnect = false;
            try
            {
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                if (this.dbconnect == null)
                {
                    isnewConnect = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    this.dbconnect.OpenConnection(dbtoken);
                    this.dbconnect.TransBegin();
                }
                Lorrerex.eSolution.ePayroll.DAL.AuditDAL audit=new AuditDAL();
                Audit obj_audit=new Audit();

                obj_audit.OldValue = obj.Code;
                obj_audit.Operation = "DELETE";
                obj_audit.Description = obj.Description;
                obj_audit.TranStamp = DateTime.Now;
                
                obj_audit.User.UserID = accesstoken.User.UserID;
                obj_audit.FieldName = "CODE";
                obj_audit.TableName = "Statutory_Codes";
                obj_audit.Period.Value = obj.Period.Value;
                obj_audit.Cycle.Code=obj.Period.sCycle;
                obj_audit.Otherdesciption = "";

                // Called from Delete, this insert runs inside the transaction Delete began, so it
                // rolls back with the deleted rows.
                audit.Insert(obj_audit, this.dbconnect);
            

                if (isnewConnect)
                {
                    this.dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isnewConnect)
                {
                    this.dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isnewConnect)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }
        /// <summary>
        /// Writes one audit row for each listed property whose new value differs from the stored
        /// one. The stored row is loaded with LoadSingle into objtran, so this must run before the
        /// row is updated.
        /// </summary>
        public void AuditUpdate(StatutoryCode obj, AccessToken accesstoken)
        {
            // These are the property paths to compare. A dotted path names a property of a nested
            // object: Country.Name reads Name on the Country property.
            List<string> lstprops = new List<string>();
            lstprops.Add("Code");
            lstprops.Add("Country.Name");
            lstprops.Add("Description");
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            bool isnewConnect = false;
            try
            {
                if (this.dbconnect != null)
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                if (this.dbconnect == null)
                {
                    isnewConnect = true;
                    this.dbconnect = new DbConnect();
                    this.dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    this.dbconnect.OpenConnection(dbtoken);
                    this.dbconnect.TransBegin();
                }
                Audit obj_audit=new Audit();
                Lorrerex.eSolution.ePayroll.DAL.AuditDAL audit=new AuditDAL();

                Lorrerex.eSolution.ePayroll.DAL.StatutoryCodeDAL statutorycodedal = new StatutoryCodeDAL();
                DataTable dt = statutorycodedal.LoadSingle(obj, this.dbconnect);
                StatutoryCode objtran = new StatutoryCode();

                // If no stored row is found, objtran keeps the values its constructor gave it, and
                // those are compared as the old values.
                if (dt.Rows.Count > 0)
                {
                    objtran.Code = dt.Rows[0]["Code"].ToString().Trim();
                    objtran.Country.Name = dt.Rows[0]["Country"].ToString().Trim();
                    objtran.Description = dt.Rows[0]["CodeDesc"].ToString().Trim();
                }
                if(obj!=null)
                {
                    // For each listed path, every public property of obj is visited. Only a
                    // property whose name matches the path, or the path's part before the dot,
                    // sets the values to compare.
                    Type tpold = obj.GetType();
                    System.Reflection.PropertyInfo[] proplstold = tpold.GetProperties();

                    object objvalue=null;
                    object objtranvalue=null;

                    for (int count = 0; count < lstprops.Count; count++)
                    {
                        for (int count1 = 0; count1 < proplstold.Length; count1++)
                        {
                            // Reset for each property so that a non-matching one leaves both
                            // values null. They become empty strings below and compare equal, so
                            // no audit row is written for it.
                            objvalue = null;
                            objtranvalue =null;

                            if (lstprops[count].ToString().Trim().ToUpper().Contains("."))
                            {
                                // Case and surrounding spaces are ignored: both the path and the
                                // property name are trimmed and upper-cased, so "Description"
                                // matches DESCRIPTION.
                                if (lstprops[count].ToString().Trim().ToUpper().Split('.')[0] == proplstold[count1].Name.Trim().ToUpper())
                                {
                                    if (proplstold[count1].GetType().IsClass)
                                    {
                                        Type childtype = proplstold[count1].PropertyType;
                                        System.Reflection.PropertyInfo[] proplstinner = childtype.GetProperties();
                                        for (int count2 = 0; count2 < proplstinner.Length; count2++)
                                        {
                                            if (lstprops[count].ToString().Trim().ToUpper().Split('.')[1] == proplstinner[count2].Name.Trim().ToUpper())
                                            {
                                                // The new value is read through obj's outer property
                                                // and then the inner one. The old value is read from
                                                // objtran using the same two indexes, which relies
                                                // on objtran's property lists lining up with obj's
                                                // by position.
                                                objvalue = proplstinner[count2].GetValue(proplstold[count1].GetValue(obj, null), null);

                                                Type tptran = objtran.GetType();
                                                System.Reflection.PropertyInfo[] proplsttran = tptran.GetProperties();
                                                Type childtypetran = proplsttran[count1].PropertyType;
                                                System.Reflection.PropertyInfo[] proplstintertran = childtypetran.GetProperties();
                                                objtranvalue = proplstintertran[count2].GetValue(proplsttran[count1].GetValue(objtran, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        objvalue = proplstold[count1].GetValue(obj, null);
                                        Type tptran = objtran.GetType();
                                        System.Reflection.PropertyInfo[] proplsttran = tptran.GetProperties();
                                        objtranvalue = proplsttran[count1].GetValue(objtran, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lstprops[count].ToString().Trim().ToUpper() == proplstold[count1].Name.Trim().ToUpper())
                                {
                                    objvalue = proplstold[count1].GetValue(obj, null);
                                    objtranvalue = objtran.GetType().GetProperties()[count1].GetValue(objtran, null);
                                }
                            }

                            // Null on either side is treated as an empty string, so null versus ""
                            // counts as no change.
                            if (objvalue == null) objvalue = "";
                            if (objtranvalue == null) objtranvalue = "";

                            // The comparison is case-sensitive, and obj's values are not trimmed
                            // while the stored ones were. For example, "X " against stored "X"
                            // counts as a change, yet both values are written trimmed as "X".
                            if (objvalue.ToString().CompareTo(objtranvalue.ToString()) != 0)
                            {
                                obj_audit = new Audit();
                                // DateTime values are written as dd/MM/yyyy, and DateTime's
                                // default value becomes an empty string.
                                if (proplstold[count1].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (objvalue != null)
                                    {
                                        if (Convert.ToDateTime(objvalue) != new DateTime())
                                        {
                                            objvalue = Convert.ToDateTime(objvalue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            objvalue = "";
                                        }
                                    }
                                    if (objtranvalue != null)
                                    {
                                        if (Convert.ToDateTime(objtranvalue) != new DateTime())
                                        {
                                            objtranvalue = Convert.ToDateTime(objtranvalue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                        {
                                            objtranvalue = "";
                                        }
                                    }
                                }
                                
                                obj_audit.NewValue = objvalue.ToString().Trim();
                                obj_audit.OldValue = objtranvalue.ToString().Trim();
                                obj_audit.Operation = "UPDATE";
                                obj_audit.Description = "UPDATE STATUTORY CODE";
                                obj_audit.TranStamp = DateTime.Now;

                                obj_audit.User.UserID = accesstoken.User.UserID;
                                obj_audit.Period.Value = obj.Period.Value;
                                obj_audit.Cycle.Code = obj.Period.sCycle;
                                obj_audit.Period.Value = obj.Period.Value;
                                obj_audit.TableName = "Statutory_Codes";
                                // FieldName is the upper-cased part before any dot, so a
                                // Country.Name change is logged under COUNTRY and a Description
                                // change under DESCRIPTION.
                                obj_audit.FieldName = lstprops[count].ToString().Trim().ToUpper().Split('.')[0];
                                // Each differing property gets its own audit row on the shared
                                // connection, so one update can produce up to three rows.
                                audit.Insert(obj_audit, this.dbconnect);
                            }
                        }
                    }
                }
                // When the audit owns its connection, all change rows commit at once. On Update's
                // connection, no transaction is begun or committed here.
                if (isnewConnect)
                {
                    this.dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isnewConnect)
                {
                    this.dbconnect.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (isnewConnect)
                {
                    this.dbconnect.CloseConnection();
                    this.dbconnect = null;
                }
            }
        }
    }
}
