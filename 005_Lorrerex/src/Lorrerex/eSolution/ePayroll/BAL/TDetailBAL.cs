/*
 * Business-layer operations for template detail rows: each public method runs its database work on
 * the inherited dbconn field, opening a connection from the access token only when none was
 * supplied and closing it again before returning. Reads are passed to TDetailDAL and wrapped in a
 * DataSet, while Insert, Update and Delete also write audit rows through AuditBAL on that same
 * connection. GenerateDynamicTemplate adds a detail row for each dynamic import code the template
 * lacks. TemplateDetailSelectAndInsertForSorting rewrites a header's details in a new order by
 * deleting them and bulk-inserting the reordered copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FlexCel.Report;
using DataAccess;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

using System.Data.SqlTypes;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// The inherited dbconn field decides connection ownership: when it is already set, methods
    /// reuse it and leave it open; when it is null, a method opens one, stores it in dbconn for the
    /// call, and resets the field to null in finally, so helper objects created with dbconn inside
    /// the call share that connection.
    /// </summary>
    public class TDetailBAL : BaseBAL, EpayrollServiceLibrary.ITDetailBAL
    {

        public TDetailBAL() { }
        /// <summary>
        /// With this constructor the caller owns the connection and any transaction on it; no
        /// method here closes a connection it did not open.
        /// </summary>
        public TDetailBAL(DbUtil.DbConnect dbconnect) 
            :base(dbconnect) 
        { }


        /// <summary>
        /// The detail row is inserted first and then audited field by field; TDID and THeader.THID
        /// are read only after the DAL insert, so the audit records whatever ids the object carries
        /// at that point.
        /// </summary>
        public void Insert(ref TDetail tdetail, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);           
            TDetailDAL tdetaildal = new TDetailDAL();
            bool boolinternalconn = false;

            try
            {

                // boolinternalconn remembers that this call opened the connection, so finally
                // closes only connections created here.
                if (dbconn == null)
                {
                    boolinternalconn = true;
                   
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                tdetaildal.Insert(tdetail, dbconn);

                // AuditBAL is given the same connection, so the audit rows share whatever
                // transaction the insert runs under.
                AuditBAL aduitbal = new AuditBAL(dbconn);
                Audit audit = new Audit();

                audit.TableName = "TDetail";
                audit.User.UserID = accesstoken.User.UserID;
                audit.TranStamp = DateTime.Now;
                audit.Operation = "INSERT";
                audit.FieldName = "TEMPLATE DTL ID - TEMPLATE ID";
                // One Audit object is reused for every entry; TableName, user, timestamp and
                // Operation set above carry into each InsertAudit call, and only FieldName,
                // NewValue and Otherdesciption change between entries.
                audit.NewValue = tdetail.TDID.ToString() + " - " + tdetail.THeader.THID.ToString();
                aduitbal.InsertAudit(audit, dbconn);

                // Table and column name are audited without a check; the later fields are audited
                // only when non-empty after trimming, so those properties must not be null here
                // because Trim is called on them.
                audit.FieldName = "TEMPLATE DTL TBL NAME";
                audit.NewValue = tdetail.TDTableName;
                aduitbal.InsertAudit(audit, dbconn);
                audit.FieldName = "TEMPLATE DTL COL NAME";
                audit.NewValue = tdetail.TDColumnName;
                aduitbal.InsertAudit(audit, dbconn);
                audit.FieldName = "TEMPLATE DTL COL TYPE";
                audit.NewValue = tdetail.TDColumnType;
                if (audit.NewValue.Trim() != string.Empty)
                    aduitbal.InsertAudit(audit, dbconn);
                audit.FieldName = "TEMPLATE DTL FORMAT";
                audit.NewValue = tdetail.TDFormat;
                if (audit.NewValue.Trim() != string.Empty)
                    aduitbal.InsertAudit(audit, dbconn);
                // The formula entry stores the column name in NewValue and the formula text in
                // Otherdesciption, and is skipped when the formula is blank.
                audit.FieldName = "TEMPLATE DTL FORMULA";
                audit.NewValue = tdetail.TDColumnName;
                audit.Otherdesciption = tdetail.TDFormula;
                if (audit.Otherdesciption.Trim() != string.Empty)
                    aduitbal.InsertAudit(audit, dbconn);
                audit.FieldName = "TEMPLATE DTL LENGTH";
                // Otherdesciption is cleared so the formula text does not carry over into the
                // length and later entries.
                audit.Otherdesciption = "";
                audit.NewValue = tdetail.TDLength.ToString();
                if (audit.NewValue.Trim() != string.Empty)
                    aduitbal.InsertAudit(audit, dbconn);
                audit.FieldName = "TEMPLATE DTL EXTERNAL COL NAME";
                audit.Otherdesciption = "";
                audit.NewValue = tdetail.TDExternalColumnName;
                if (audit.NewValue.Trim() != string.Empty)
                    aduitbal.InsertAudit(audit, dbconn);
                audit.FieldName = "TEMPLATE DTL MAPPING TYPE";
                audit.Otherdesciption = "";
                audit.NewValue = tdetail.Category.ID.ToString();
                if (audit.NewValue.Trim() != string.Empty)
                    aduitbal.InsertAudit(audit, dbconn);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Only a connection opened by this call is closed; setting dbconn back to null
                // makes the next call on this instance open a fresh one.
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

                tdetaildal = null;
                
            }
        }

        /// <summary>
        /// Adds one detail row to the template for each dynamic import code of the period that is
        /// not already one of its column names; existing rows are left unchanged.
        /// </summary>
        public void GenerateDynamicTemplate(THeader tHeader, Period period, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            TDetailDAL tdetaildal = new TDetailDAL();
            bool boolinternalconn = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;

                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                CodeBAL codebal = new CodeBAL(dbconn);
                // The codes are loaded through CodeBAL on the same connection; only the first
                // table of the returned DataSet is read.
                DataSet codeset = codebal.LoadDynamicImportCode(period, accesstoken);

                // Returning here still runs finally, so an internally opened connection is closed;
                // a first table with zero rows passes this check and simply inserts nothing.
                if (codeset.Tables.Count <= 0)
                {
                    return;
                }

                DataTable dt = tdetaildal.LoadTdColumnNamebyTHeader(tHeader, dbconn);
                // New rows take the table name of the header's first existing detail; "TABLE_REF"
                // is used when the header has none.
                string tablename = tdetaildal.LoadFirstTdTableNamebyTHeader(tHeader, dbconn);

                if (string.IsNullOrEmpty(tablename))
                {
                    tablename = "TABLE_REF";
                }

                // A code counts as present when its first column matches the first column of any
                // existing detail after upper-casing and trimming both sides, e.g. codes "BONUS"
                // and "ot " against an existing "Bonus" yield one new row, for "ot ". dt is loaded
                // once before the loop, so two code rows with the same code both pass the check
                // and are both inserted.
                var r2 =
                    from DataRow allowance in codeset.Tables[0].Rows
                    let exists = dt.Rows.Cast<DataRow>().Any(template => template[0].ToString().ToUpper().Trim() == allowance[0].ToString().ToUpper().Trim())
                    where !exists
                    let code = new Code()
                    {
                        CODE = allowance[0].ToString(),
                        Period = period
                    }
                    select new TDetail()
                    {
                        TDColumnName = code.CODE,
                        TDColumnType = codebal.LoadDynamicImportRateTypebyCode(code, accesstoken),
                        TDExternalColumnName = allowance[0] as string,
                        TDTableName = tablename,
                        THeader = tHeader
                    };


                // The query is deferred, so the existence check, the rate-type lookup and each
                // insert happen one row at a time during this loop.
                foreach (TDetail d in r2)
                {
                    tdetaildal.Insert(d, dbconn);
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

            }
        }


        /// <summary>
        /// Compares the stored row with the incoming object field by field, writes an audit row for
        /// each difference, and calls UpdatebyID only when at least one field differs; if no stored
        /// row is found, nothing is audited or updated.
        /// </summary>
        public void Update(TDetail tdetail, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            TDetailDAL tdetaildal = new TDetailDAL();
            bool boolinternalconn = false, boolRecUpdated = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;
                   
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                // The current row is read before any change so old values are available for the
                // audit entries.
                DataTable dt = tdetaildal.GetByTDID(tdetail.TDID, dbconn);

                AuditBAL auditbal = new AuditBAL(dbconn);
                Audit audit = new Audit();

                if (dt != null && dt.Rows.Count > 0)
                {

                    audit.TableName = "TDetail";
                    audit.User.UserID = accesstoken.User.UserID;
                    audit.TranStamp = DateTime.Now;
                    audit.Operation = "UPDATE";
                    audit.Description = "";


                    // Comparisons are exact and case-sensitive; a DBNull column reads as "", so a
                    // null property counts as a change against it because "" != null is true.
                    if (dt.Rows[0]["TDTableName"].ToString() != tdetail.TDTableName)
                    {
                        boolRecUpdated = true;
                        audit.FieldName = "TEMPLATE DTL TBL NAME";
                        audit.OldValue = dt.Rows[0]["TDTableName"].ToString();
                        audit.NewValue = tdetail.TDTableName;
                        auditbal.InsertAudit(audit, dbconn);
                    }

                    if (dt.Rows[0]["TDColumnName"].ToString() != tdetail.TDColumnName)
                    {
                        boolRecUpdated = true;
                        audit.FieldName = "TEMPLATE DTL COL NAME";
                        audit.OldValue = dt.Rows[0]["TDColumnName"].ToString();
                        audit.NewValue = tdetail.TDColumnName;
                        auditbal.InsertAudit(audit, dbconn);
                    }

                    if (dt.Rows[0]["TDColumnType"].ToString() != tdetail.TDColumnType)
                    {
                        boolRecUpdated = true;
                        audit.FieldName = "TEMPLATE DTL COL TYPE";
                        audit.OldValue = dt.Rows[0]["TDColumnType"].ToString();
                        audit.NewValue = tdetail.TDColumnType;
                        auditbal.InsertAudit(audit, dbconn);
                    }

                    if (dt.Rows[0]["TDFormat"].ToString() != tdetail.TDFormat)
                    {
                        boolRecUpdated = true;
                        audit.FieldName = "TEMPLATE DTL FORMAT";
                        audit.OldValue = dt.Rows[0]["TDFormat"].ToString();
                        audit.NewValue = tdetail.TDFormat;
                        auditbal.InsertAudit(audit, dbconn);
                    }

                    // For a formula change the old formula is not recorded: OldValue is blank,
                    // NewValue holds the column name and Otherdesciption the new formula.
                    if (dt.Rows[0]["TDFormula"].ToString() != tdetail.TDFormula)
                    {
                        boolRecUpdated = true;
                        audit.FieldName = "TEMPLATE DTL FORMULA";
                        audit.OldValue = "";
                        audit.NewValue = tdetail.TDColumnName;
                        audit.Otherdesciption = tdetail.TDFormula;
                        auditbal.InsertAudit(audit, dbconn);
                    }
                    // Length is compared as text, so the stored value and TDLength.ToString() must
                    // format identically to count as unchanged.
                    if (dt.Rows[0]["TDLength"].ToString() != tdetail.TDLength.ToString())
                    {
                        boolRecUpdated = true;
                        audit.FieldName = "TEMPLATE DTL LENGTH";
                        audit.OldValue = dt.Rows[0]["TDLength"].ToString();
                        audit.NewValue = tdetail.TDLength.ToString();
                        // Otherdesciption is reset so a formula set by the entry above does not
                        // appear on this or later entries.
                        audit.Otherdesciption = "";
                        auditbal.InsertAudit(audit, dbconn);
                    }
                    if (dt.Rows[0]["TDExternalColumnName"].ToString() != tdetail.TDExternalColumnName)
                    {
                        boolRecUpdated = true;
                        audit.FieldName = "TEMPLATE DTL EXTERNAL COL NAME";
                        audit.OldValue = dt.Rows[0]["TDExternalColumnName"].ToString();
                        audit.NewValue = tdetail.TDExternalColumnName;
                        audit.Otherdesciption = "";
                        auditbal.InsertAudit(audit, dbconn);
                    }
                    // The stored TDMappingType column is compared with Category.ID, the same value
                    // Insert audits as the mapping type.
                    if (dt.Rows[0]["TDMappingType"].ToString() != tdetail.Category.ID.ToString())
                    {
                        boolRecUpdated = true;
                        audit.FieldName = "TEMPLATE DTL MAPPING TYPE";
                        audit.OldValue = dt.Rows[0]["TDMappingType"].ToString();
                        audit.NewValue = tdetail.Category.ID.ToString();
                        audit.Otherdesciption = "";
                        auditbal.InsertAudit(audit, dbconn);
                    }
                }

                // The row is written only after all audit entries, and only when some field
                // differed, so an unchanged object causes no database write.
                if (boolRecUpdated)
                {
                    tdetaildal.UpdatebyID(tdetail, dbconn);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

                tdetaildal = null;
            }
        }

        /// <summary>
        /// Returns every detail row as the single table of a new DataSet.
        /// </summary>
        public DataSet Load(AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet dataset = new DataSet();
            TDetailDAL tdetaildal = new TDetailDAL();
            bool boolinternalconn = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;
                  
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                dataset.Tables.Add(tdetaildal.Load(dbconn));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

                tdetaildal = null;
            }
            return dataset;
        }


        /// <summary>
        /// Returns the external column names for one header as the single table of a new DataSet.
        /// </summary>
        public DataSet LoadTdExternalColumnNamebyTheader(THeader theader, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet dataset = new DataSet();
            TDetailDAL tdetaildal = new TDetailDAL();
            bool boolinternalconn = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;

                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                dataset.Tables.Add(tdetaildal.LoadTdExternalColumnNamebyTheader(theader, dbconn));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

                tdetaildal = null;
            }
            return dataset;
        }

        /// <summary>
        /// Uses the header-filtered Load overload of the DAL, so only that header's details are
        /// returned.
        /// </summary>
        public DataSet LoadbyTHeader(THeader theader, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet dataset = new DataSet();
            TDetailDAL tdetaildal = new TDetailDAL();
            bool boolinternalconn = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;
                   
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                dataset.Tables.Add(tdetaildal.Load(theader, dbconn));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }

                tdetaildal = null;
            }
            return dataset;
        }

        /// <summary>
        /// The row is read before it is deleted because the audit needs the template name, table,
        /// column and formula, which GetByTDID can no longer return once the row is gone.
        /// </summary>
        public void Delete(TDetail tdetail, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            TDetailDAL tdetaildal = new TDetailDAL();

            bool boolinternalconn = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;
                   
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                AuditBAL aduitbal = new AuditBAL(dbconn);
                Audit audit = new Audit();


                string thname = string.Empty;

                DataTable dt = tdetaildal.GetByTDID(tdetail.TDID, dbconn);

                // The delete runs even when no stored row was found; in that case no audit entry
                // is written.
                tdetaildal.DeletebyID(tdetail, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {

                    // The loaded row carries the template name as well as the detail columns; the
                    // caller's tdetail object is overwritten with the stored table and column
                    // names.
                    thname = dt.Rows[0]["THName"].ToString();                    
                    tdetail.TDTableName = dt.Rows[0]["TDTableName"].ToString();

                    audit.Operation = "DELETE";
                    audit.Description = "Template Name:" + thname;
                    audit.TranStamp = DateTime.Now;
                    audit.User.UserID = accesstoken.User.UserID;
                    audit.TableName = "TDetail";                    

                    tdetail.TDColumnName = dt.Rows[0]["TDColumnName"].ToString();

                    audit.FieldName = "TEMPLATE NAME";
                    audit.NewValue = thname;
                    if (audit.NewValue.Trim() != string.Empty)
                        aduitbal.InsertAudit(audit, dbconn);

                    // The field name embeds the trimmed table name, e.g. table "X" gives "COL NAME
                    // [TBL: X]".
                    audit.FieldName = "COL NAME [TBL: " + tdetail.TDTableName.Trim() + "]";
                    audit.NewValue = tdetail.TDColumnName.Trim();
                    if (audit.NewValue.Trim() != string.Empty)
                        aduitbal.InsertAudit(audit, dbconn);

                    // As in Insert, the formula entry is written only when the stored formula is
                    // non-blank.
                    audit.FieldName = "TEMPLATE DTL FORMULA";                   
                    audit.NewValue = tdetail.TDColumnName.Trim();
                    audit.Otherdesciption = dt.Rows[0]["TDFormula"].ToString();
                    if (audit.Otherdesciption.Trim() != string.Empty)
                        aduitbal.InsertAudit(audit, dbconn);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                tdetaildal = null;
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// sortorder maps 1-based position to TDID; rows are copied in position order, all of the
        /// header's rows are deleted, and the copy is bulk-inserted. Positions are checked only
        /// from 1 to Count, so keys {1,2,4} check 1, 2 and 3, skip 3 and never reach 4, and any row
        /// not reached is deleted without being reinserted.
        /// </summary>
        public void TemplateDetailSelectAndInsertForSorting(Dictionary<int, int> sortorder, int HeaderID, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            TDetailDAL tdetaildal = new TDetailDAL();
            bool boolinternalconn = false;

            try
            {

                if (dbconn == null)
                {
                    boolinternalconn = true;                                      
                    // This method opens through the base OpenDB helper and releases through
                    // CloseDB instead of creating DbConnect directly.
                    OpenDB(token);
                }

                THeader header = new THeader();
                header.THID = HeaderID;
                

                DataTable dt = tdetaildal.Load(header, dbconn);


                // Clone copies only the schema, giving an empty table with the same columns for
                // the reordered rows.
                DataTable dtupdate = dt.Clone();

                if (sortorder != null && sortorder.Count > 0)
                {
                    for (int i = 1; i <= sortorder.Count; i++)
                    {
                        int x = 0;
                        if (sortorder.TryGetValue(i, out x))
                        {
                            // Each TDID must belong to this header: when the filter matches
                            // nothing, rw[0] throws and the method fails before any row is
                            // deleted.
                            DataRow[] rw = dt.Select("TDID = '" + x.ToString() + "'");

                            // ItemArray copies the row's values, TDID included, into the new table
                            // in sort order.
                            dtupdate.Rows.Add(rw[0].ItemArray);
                        }
                    }
                }

                // All of the header's details are deleted before the copy is written; with an
                // empty or null sortorder the header ends up with no details.
                tdetaildal.DeletebyTheaderID(header, dbconn);

                dt.Dispose();


               
                if (dtupdate != null && dtupdate.Rows.Count > 0)
                {
                    // Column 0 is taken to be TDID and dropped so it is not sent by the bulk copy;
                    // every other loaded column must exist in TDetail.
                    dtupdate.Columns.RemoveAt(0); //Remove TDID

                    // The bulk copy runs on the existing SQL Server connection and its
                    // transaction, so it commits or rolls back with the delete above;
                    // CheckConstraints and FireTriggers make the server check constraints and run
                    // insert triggers as for normal inserts.
                    SqlBulkCopy sbk = new SqlBulkCopy(
                                   (SqlConnection)(dbconn.dbConn),
                                   SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers,
                                  (SqlTransaction)(dbconn.dbTrans));

                    sbk.DestinationTableName = "TDetail";

                    // Columns are mapped by name, so the destination column order does not matter.
                    foreach (var column in dtupdate.Columns)
                        sbk.ColumnMappings.Add(column.ToString(), column.ToString());

                    sbk.WriteToServer(dtupdate);
                    sbk.Close();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sortorder = null;
                if (boolinternalconn)
                {
                    CloseDB();
                }
            }
        }


        /// <summary>
        /// Returns the DAL's table of columns for the named template; tbl is only returned when the
        /// DAL call succeeded, since any exception is rethrown first.
        /// </summary>
        public DataTable GetColumnsByTemplateName(AccessToken accesstoken, string templateName)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);     
            DataTable tbl;
            TDetailDAL tdetaildal = new TDetailDAL();
            bool boolinternalconn = false;

            try
            {
                if (dbconn == null)
                {
                    boolinternalconn = true;
                    
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                tbl = tdetaildal.GetColumnsByTemplateName(templateName, dbconn);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (boolinternalconn)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
               
                tdetaildal = null;

            }
            return tbl;
        }
    }
}
