/*
 * Wraps AuditDAL and IncoCalcDAL calls for audit trails, audit approvals and calculation text, and
 * hands most results back as DataSets. Most database methods follow one pattern. They reuse the
 * inherited dbconnect when it is set. Otherwise they open a fresh DbConnect from the access token,
 * run the DAL call, then close it and reset the field to null in finally. The insert and update
 * methods that open their own connection also begin a transaction, which they commit after the
 * last DAL call or roll back on any exception. Approval queries first ask IsThisUserApproval about
 * the logged-in user and pass the answer on as a flag.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Implements IAuditBAL on top of BaseBAL's dbconnect field. Methods reset that field to null
    /// after closing a connection they opened, so one instance can serve many calls in a row, each
    /// opening its own connection when none was supplied.
    /// </summary>
    public class AuditBAL:BaseBAL, EpayrollServiceLibrary.IAuditBAL
    {
        /// <summary>
        /// Filled only by Add. No method in this class reads, saves or clears it, so its entries
        /// stay in memory on this instance until outside code deals with them.
        /// </summary>
        public List<Audit> AuditList = new List<Audit>();

        /// <summary>
        /// With this constructor, each database method that checks dbconnect opens and closes its
        /// own connection whenever it finds the field null.
        /// </summary>
        public AuditBAL()
        { }

        /// <summary>
        /// Hands an existing connection to BaseBAL. While dbconnect stays set, the methods below
        /// reuse it without opening, committing or closing it, so the caller owns its lifetime and
        /// any transaction. The caller can group several calls into one unit of work.
        /// </summary>
        public AuditBAL(DbConnect dbconnect)
            : base(dbconnect)
        { }

        /// <summary>
        /// Builds the DbToken before the try, so a failure there escapes without touching
        /// dbconnect. sOption goes unchanged to AuditDAL.GetAuditBank, which returns the whole
        /// DataSet; this method builds no tables itself.
        /// </summary>
        public DataSet GetAuditBank(Query QueryObj, string sOption, AccessToken AccessObj)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(AccessObj);
            AuditDAL d = new AuditDAL();
            DataSet ds = new DataSet();
            bool bnew = false;
            try
            {
                // IsEncrypt is copied onto a borrowed connection on every call, so the setting
                // from the most recent access token applies to it from here on.
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = AccessObj.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    // bnew is set before the connection is created so that finally knows this call
                    // owns the connection and must close it; a borrowed connection is never closed
                    // here.
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = AccessObj.IsEncrypt;
                    dbconnect.OpenConnection(token);
                }

                // Order matters here. QueryParamTRX is decrypted first, with XQuery as the second
                // argument, and its plain result then serves as the second argument for UQuery.
                // Both values overwrite the caller's Query object in place, so it holds the
                // decrypted text after the call.
                QueryObj.QueryParamTRX = MiscBAL.Decrypting(QueryObj.QueryParamTRX, QueryObj.XQuery);
                QueryObj.UQuery = MiscBAL.Decrypting(QueryObj.UQuery, QueryObj.QueryParamTRX);

                ds = d.GetAuditBank(QueryObj, sOption, dbconnect);
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    // Closing in finally releases an owned connection whether the DAL call
                    // succeeded or threw.
                    dbconnect.CloseConnection();
                    // Resetting the field to null makes the next call on this instance open a new
                    // connection instead of picking up the closed one.
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Same connection handling and decryption as GetAuditBank but without an option argument;
        /// AuditDAL.GetAuditRegular returns the DataSet directly.
        /// </summary>
        public DataSet GetAuditRegular(Query QueryObj, AccessToken AccessObj)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(AccessObj);
            AuditDAL d = new AuditDAL();
            DataSet ds = new DataSet();
            bool bnew = false;
            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = AccessObj.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = AccessObj.IsEncrypt;
                    dbconnect.OpenConnection(token);
                }

                // Same two-step decryption as in GetAuditBank. Swapping these lines would decrypt
                // UQuery with a still-encrypted QueryParamTRX.
                QueryObj.QueryParamTRX = MiscBAL.Decrypting(QueryObj.QueryParamTRX, QueryObj.XQuery);
                QueryObj.UQuery = MiscBAL.Decrypting(QueryObj.UQuery, QueryObj.QueryParamTRX);
                ds = d.GetAuditRegular(QueryObj, dbconnect);
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Same connection handling and two-step decryption as GetAuditRegular, returning the
        /// DataSet built by AuditDAL.GetAuditUserPass.
        /// </summary>
        public DataSet GetAuditUserPass(Query QueryObj, AccessToken AccessObj)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(AccessObj);
            AuditDAL d = new AuditDAL();
            DataSet ds = new DataSet();
            bool bnew = false;
            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = AccessObj.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = AccessObj.IsEncrypt;
                    dbconnect.OpenConnection(token);
                }

                QueryObj.QueryParamTRX = MiscBAL.Decrypting(QueryObj.QueryParamTRX, QueryObj.XQuery);
                QueryObj.UQuery = MiscBAL.Decrypting(QueryObj.UQuery, QueryObj.QueryParamTRX);
                ds = d.GetAuditUserPass(QueryObj, dbconnect);
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Writes one Audit row through AuditDAL.Insert. When this call opens the connection, it
        /// wraps the insert in its own transaction: commit on success, rollback and rethrow on any
        /// exception, close in finally. On a borrowed connection no transaction calls are made, so
        /// the insert joins whatever transaction the caller has open.
        /// </summary>
        public void InsertAuditMain(Audit audit, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);
                    // TransBegin runs only for an owned connection, which is why the commit and
                    // the rollback below are guarded by the same bnew flag.
                    dbconnect.TransBegin();
                }

                d.Insert(audit, dbconnect);

                if (bnew)
                {
                    // Runs only after Insert returned, so a failed insert never commits; a
                    // borrowed connection is left uncommitted for its owner.
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (bnew)
                {
                    dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Queues an Audit in AuditList without touching the database. TranStamp takes the local
        /// DateTime.Now at queue time, not at any later save, and RowID is set to an empty string.
        /// Empno keeps whatever the Audit constructor gives it. Repeated calls with the same
        /// arguments append separate entries.
        /// </summary>
        public void Add(string sTableName, string sFieldName, string sOldValue, string sNewValue, string sOperation, string sDescription, string sUser)
        {
            Audit oAudit = new Audit();

            oAudit.TableName = sTableName;
            oAudit.FieldName = sFieldName;
            oAudit.OldValue = sOldValue;
            oAudit.NewValue = sNewValue;
            oAudit.Operation = sOperation;
            oAudit.Description = sDescription;
            oAudit.User.UserID = sUser;
            oAudit.TranStamp = DateTime.Now;
            oAudit.RowID = "";

            AuditList.Add(oAudit);
        }

        /// <summary>
        /// Wraps the single DataTable from IncoCalcDAL.GetCalcText in a new DataSet, so callers
        /// read it as Tables[0]. No transaction is begun.
        /// </summary>
        public DataSet GetINCOTextFile(IncoCalc obj, AccessToken AccessObj)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(AccessObj);

            IncoCalcDAL d = new IncoCalcDAL();

            DataSet ds = new DataSet();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = AccessObj.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = AccessObj.IsEncrypt;
                    dbconnect.OpenConnection(token);

                }

                ds.Tables.Add(d.GetCalcText(obj, dbconnect));

            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Calls IncoCalcDAL.DeleteDataNotInCurrentPeriod without beginning a transaction, even on
        /// a connection it opens itself. Unlike the insert and update methods here, any grouping
        /// with other writes depends on the DAL or on a transaction the caller already holds on a
        /// borrowed connection.
        /// </summary>
        public void DeleteIncoNotCurrentPeriod(IncoCalc obj, AccessToken AccessObj)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(AccessObj);

            IncoCalcDAL d = new IncoCalcDAL();

            DataSet ds = new DataSet();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = AccessObj.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = AccessObj.IsEncrypt;
                    dbconnect.OpenConnection(token);

                }

                d.DeleteDataNotInCurrentPeriod(obj, dbconnect);
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Same transaction handling as InsertAuditMain, but it takes an AccessTokenDB and writes
        /// through InsertWithEmpNo, with false as the third argument, instead of Insert.
        /// </summary>
        public void InsertAuditMainDB(Audit audit, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);
                    dbconnect.TransBegin();
                }

                d.InsertWithEmpNo(audit, dbconnect, false);

                if (bnew)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (bnew)
                {
                    dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Passes query and reportUtil to GetAuditDetail unchanged and returns its table as
        /// Tables[0] of a new DataSet. Unlike GetAuditBank, nothing in the Query is decrypted
        /// first.
        /// </summary>
        public DataSet BindAuditDetail(AccessToken accesstoken, Query query, ReportUtility reportUtil)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            DataSet ds = new DataSet();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);
                }

                ds.Tables.Add(d.GetAuditDetail(query, reportUtil, dbconnect));
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return ds;
        }

        /// <summary>
        /// Saves each entry's status and remarks in AUDITDTL_LORREVEX under its employee number and
        /// value date. An entry of Type 1 is inserted only when GetAuditLORREVEX finds no row for it;
        /// one of Type 2 updates that row, or inserts it when there is none. Entries of any other
        /// type cause no database call in this loop. ToString().Trim() throws on a null field, which
        /// rolls back an owned transaction.
        /// </summary>
        public void InsertAuditDetailsLORREVEX(AccessToken accesstoken, List<ReportUtility> listObj)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);
                    dbconnect.TransBegin();
                }

                for (int i = 0; i < listObj.Count; i++)
                {
                    // A fresh ReportUtility for each entry carries only the fields copied below,
                    // so the lookup sees just this entry's value date and employee number and
                    // nothing left from the previous entry.
                    ReportUtility obj = new ReportUtility();
                    int id = 0;

                    // For Type 1, Remarks and Status are copied and inserted only when
                    // GetAuditLORREVEX returns false.
                    if (listObj[i].Type == 1)
                    {
                        obj.SValueDate = listObj[i].SValueDate.ToString().Trim();
                        obj.EmpNo = listObj[i].EmpNo.ToString().Trim();

                        if (!d.GetAuditLORREVEX(obj, dbconnect))
                        {
                            obj.Remarks = listObj[i].Remarks.ToString().Trim();
                            obj.Status = listObj[i].Status.ToString().Trim();
                            // STATUS keeps only the first character of the trimmed status, so
                            // "Pending" becomes 'P'. A status that trims to empty makes Status[0]
                            // throw IndexOutOfRangeException, and a value date that
                            // Convert.ToDateTime cannot parse throws FormatException. Either one
                            // ends the loop and rolls back an owned transaction.
                            d.InsertAudit_LORREVEX(new AuditMainHeader { DATECREATED = Convert.ToDateTime(obj.SValueDate), EMP_NO = obj.EmpNo, STATUS = obj.Status[0], REMARKS = obj.Remarks }, ref id, dbconnect);
                        }
                    }
                    else if (listObj[i].Type == 2)
                    {
                        obj.SValueDate = listObj[i].SValueDate.ToString().Trim();
                        obj.EmpNo = listObj[i].EmpNo.ToString().Trim();
                        obj.Remarks = listObj[i].Remarks.ToString().Trim();
                        obj.Status = listObj[i].Status.ToString().Trim();

                        // The row is built before the lookup, so an unparsable date or an empty
                        // status fails before GetAuditLORREVEX is asked. The existence check then
                        // chooses between update and insert for the same employee and date.
                        AuditMainHeader row = new AuditMainHeader { DATECREATED = Convert.ToDateTime(obj.SValueDate), EMP_NO = obj.EmpNo, STATUS = obj.Status[0], REMARKS = obj.Remarks };
                        if (d.GetAuditLORREVEX(obj, dbconnect))
                            d.UpdateAudit_LORREVEX(row, dbconnect);
                        else
                            d.InsertAudit_LORREVEX(row, ref id, dbconnect);
                    }
                }

                if (bnew)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (bnew)
                {
                    dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }
        /// <summary>
        /// Every entry is copied into a new Audit with trimmed text fields and updated through
        /// UpdateAudit_LORREVEX2 in one transaction when this call owns the connection, so either all
        /// rows change or none. UserID and Type are copied without trimming.
        /// </summary>
        public void UpdateAuditDetailsLORREVEX(AccessTokenDB accesstoken, List<Audit> listObj)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);
                    dbconnect.TransBegin();
                }

                // Entries are handled in list order. A null RowID, Remarks, ApprovedDate or Status
                // makes ToString throw, which undoes the updates already made for earlier entries
                // when this call owns the transaction.
                for (int i = 0; i < listObj.Count; i++)
                {
                    Audit obj = new Audit();

                    obj.RowID = listObj[i].RowID.ToString().Trim();
                    obj.Remarks = listObj[i].Remarks.ToString().Trim();
                    obj.ApprovedDate = listObj[i].ApprovedDate.ToString().Trim();
                    // UserID is copied as it is, so surrounding spaces survive, and a null UserID
                    // does not throw here, unlike the trimmed fields.
                    obj.User.UserID = listObj[i].User.UserID;
                    obj.Status = listObj[i].Status.ToString().Trim();
                    obj.Type = listObj[i].Type;
                    d.UpdateAudit_LORREVEX2(obj, dbconnect);
                }

                if (bnew)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (bnew)
                {
                    dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Returns the table from GetAuditHeaderAll for obj as Tables[0]. The token is built
        /// through the AccessTokenDB form of initsqlserverDbToken.
        /// </summary>
        public DataSet GetAuditHeader(AccessTokenDB accesstoken, AuditMainHeader obj)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);


            AuditDAL d = new AuditDAL();


            DataSet ds = new DataSet();


            bool bnew = false;


            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }


                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);
                }


                ds.Tables.Add(d.GetAuditHeaderAll(obj, dbconnect));


            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns the table from GetAuditDetailByHeaderID for obj as Tables[0], with the same
        /// connection handling as GetAuditHeader.
        /// </summary>
        public DataSet GetAuditDetail(AccessTokenDB accesstoken, AuditMainHeader obj)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);


            AuditDAL d = new AuditDAL();


            DataSet ds = new DataSet();


            bool bnew = false;


            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }


                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);
                }


                ds.Tables.Add(d.GetAuditDetailByHeaderID(obj, dbconnect));


            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }


        /// <summary>
        /// Copies selected fields of obj into a fresh Audit and inserts it through InsertWithEmpNo
        /// on the connection passed in, ignoring the dbconnect field. It opens, commits and closes
        /// nothing, so dbconn must already be open and any transaction belongs to the caller.
        /// Fields not copied, such as RowID, keep the Audit defaults.
        /// </summary>
        public void InsertAudit(Audit obj, DbConnect dbconn)
        {
            try
            {
                AuditDAL d = new AuditDAL();

                Audit audit = new Audit();

                audit.NewValue = obj.NewValue;
                audit.OldValue = obj.OldValue;
                audit.Operation = obj.Operation;
                audit.Description = obj.Description;
                // TranStamp is always reset to the current local time, so any stamp set on obj is
                // discarded.
                audit.TranStamp = System.DateTime.Now;
                audit.User.UserID = obj.User.UserID;
                audit.Empno = obj.Empno;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.Otherdesciption = obj.Otherdesciption;
                audit.TableName = obj.TableName;
                audit.FieldName = obj.FieldName;
                d.InsertWithEmpNo(audit, dbconn, false);

            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Builds the same copy as InsertAudit, Empno included, and differs only in writing through
        /// AuditDAL.Insert instead of InsertWithEmpNo. The connection and any transaction remain
        /// the caller's.
        /// </summary>
        public void InsertAuditNoEmpNo(Audit obj, DbConnect dbconn)
        {
            try
            {
                AuditDAL d = new AuditDAL();

                Audit audit = new Audit();

                audit.NewValue = obj.NewValue;
                audit.OldValue = obj.OldValue;
                audit.Operation = obj.Operation;
                audit.Description = obj.Description;
                audit.TranStamp = System.DateTime.Now;
                audit.User.UserID = obj.User.UserID;
                audit.Empno = obj.Empno;
                audit.Period.Value = obj.Period.Value;
                audit.Cycle.Code = obj.Cycle.Code;
                audit.Otherdesciption = obj.Otherdesciption;
                audit.TableName = obj.TableName;
                audit.FieldName = obj.FieldName;
                d.Insert(audit, dbconn);

            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// The approver check uses the logged-in user from accesstoken, while the UserId argument
        /// is passed separately to the load, so the two can differ.
        /// </summary>
        public DataSet GetAuditDetailForApproval(string UserId, string EmpNo, string IsApproved, bool IsStandIn, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            DataSet ds = new DataSet();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);

                }

                int iresult = d.IsThisUserApproval(accesstoken.User.UserID, dbconnect);

                // Only a result of exactly 1 counts as an approver; 0, a negative value or any
                // other number passes false. IsEmsApprovalAdmin comes from the token, not from a
                // parameter.
                ds.Tables.Add(d.LoadAuditDetailsForApproval(UserId, EmpNo, IsApproved, IsStandIn, accesstoken.IsEmsApprovalAdmin, ((iresult == 1) ? true : false), dbconnect));
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns two tables in a fixed order. Tables[0] is the employee list from
        /// LoadEmployeeByApprovers, and Tables[1] is "dttemp", a one-row table whose IS_APPROVAL
        /// column holds the raw IsThisUserApproval result.
        /// </summary>
        public DataSet GetEmployesByApprovals(string UserId, string QueryAll, string ApprovalStatus, bool IsStandIn, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            DataSet ds = new DataSet();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);

                }

                DataTable dt = new DataTable("dttemp");

                // Columns.Add with only a name creates a string column, so the integer result is
                // stored as text: 1 is read back as "1".
                dt.Columns.Add("IS_APPROVAL");


                int iresult = d.IsThisUserApproval(accesstoken.User.UserID, dbconnect);


                DataRow dr = dt.NewRow();


                dr["IS_APPROVAL"] = iresult;

                dt.Rows.Add(dr);

                ds.Tables.Add(d.LoadEmployeeByApprovers(UserId, QueryAll, ApprovalStatus, IsStandIn, accesstoken.IsEmsApprovalAdmin, ((iresult == 1) ? true : false), dbconnect));

                // Added after the employee table, so callers that index Tables[0] get the
                // employees; swapping the two adds would shift both indexes.
                ds.Tables.Add(dt);
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Passes ID and ApproveStatus to AuditDAL.LoadAuditDetails and returns its table as
        /// Tables[0], with no approver check.
        /// </summary>
        public DataSet LoadAuditDetails(string ID, string ApproveStatus, string LastActionBy, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            DataSet ds = new DataSet();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);

                }

                ds.Tables.Add(d.LoadAuditDetails(ID, ApproveStatus, dbconnect));
            }

            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// For each entry in list order, the header row is updated first, then its detail rows with
        /// the header's ID and IsApproved value. For status "A" or "R", the child rows are then
        /// deleted. All entries share one transaction when this call owns the connection, so a
        /// failure on any entry undoes the earlier ones.
        /// </summary>
        public void UpdateAuditHeaderDetails(List<AuditHeaderApproval> listObj, AccessToken accessToken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accessToken);

            AuditDAL d = new AuditDAL();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accessToken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accessToken.IsEncrypt;
                    dbconnect.OpenConnection(token);
                    dbconnect.TransBegin();

                }

                for (int i = 0; i < listObj.Count; i++)
                {
                    d.UpdateAuditHeader(listObj[i], dbconnect);

                    AuditDetailApproval audObj = new AuditDetailApproval();

                    audObj.AuditHeaderID = listObj[i].ID;
                    audObj.IsApproved = listObj[i].IsApproved;

                    d.UpdateAuditDetails(audObj, dbconnect);

                    // The match is exact and case-sensitive: "a", " A" or any other code keeps the
                    // child rows, and a null IsApproved fails both tests.
                    if (audObj.IsApproved == "A" || audObj.IsApproved == "R")
                    {
                        d.DeleteAuditChild(audObj.AuditHeaderID, dbconnect);
                    }

                }

                if (bnew)
                {
                    dbconnect.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (bnew)
                {
                    dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }

        public DataSet LoadAppprovalSetupByCompanyCode(string CompanyCode, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            DataSet ds = new DataSet();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);

                }

                ds.Tables.Add(d.GetFullOutJoinApprovalAndDepartmentByCompanyCode(CompanyCode, dbconnect));
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Upserts approver rows by ID: a positive ID updates the row, while 0 or a negative ID
        /// inserts one. All entries run in one transaction when this call owns the connection, as
        /// in the other list updates.
        /// </summary>
        public void UpdateAuditApproval(List<AuditApproval> listObj, AccessToken accessToken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accessToken);

            AuditDAL d = new AuditDAL();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accessToken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accessToken.IsEncrypt;
                    dbconnect.OpenConnection(token);
                    dbconnect.TransBegin();

                }

                for (int i = 0; i < listObj.Count; i++)
                {

                    AuditApproval obj = new AuditApproval();

                    // From here on, obj refers to the caller's own list element, not a copy, when
                    // it reaches the DAL.
                    obj = listObj[i];

                    if (obj.ID > 0)
                        d.UpdateAuditApprover(obj, dbconnect);
                    else
                        d.InsertAuditApprover(obj, dbconnect);

                }
                if (bnew)
                {
                    dbconnect.TransCommit();
                }

            }
            catch (Exception ex)
            {
                if (bnew)
                {
                    dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
        }

        /// <summary>
        /// Unlike the employee and detail loads, this passes only the approver flag and not
        /// IsEmsApprovalAdmin to the DAL. The flag is true only when IsThisUserApproval returns
        /// exactly 1.
        /// </summary>
        public DataSet LoadApprovalDataForReport(string Users, DateTime dFromDate, DateTime dToDate, string Employees, string ApprovaedStatuss, string Actions, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            DataSet ds = new DataSet();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);

                }

                int iresult = d.IsThisUserApproval(accesstoken.User.UserID, dbconnect);

                ds.Tables.Add(d.LoadApprovalDataForReport(Users, dFromDate, dToDate, Employees, ApprovaedStatuss, Actions, ((iresult == 1) ? true : false), dbconnect));
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Takes the same date, status and action filters as LoadApprovalDataForReport, but also
        /// passes IsEmsApprovalAdmin and the logged-in user's approver flag.
        /// </summary>
        public DataSet LoadEmployeeByCondition(string QueryAll, string Users, DateTime dFromDate, DateTime dToDate, string ApprovaedStatuss, string Actions, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            DataSet ds = new DataSet();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);
                }

                int iresult = d.IsThisUserApproval(accesstoken.User.UserID, dbconnect);

                ds.Tables.Add(d.LoadEmployeeByCondition(QueryAll, Users, dFromDate, dToDate, ApprovaedStatuss, Actions, accesstoken.IsEmsApprovalAdmin, ((iresult == 1) ? true : false), dbconnect));
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Makes no approver check. The date range, status and action filters go straight to the
        /// DAL, and its table is returned as Tables[0].
        /// </summary>
        public DataSet LoadUserByCondition(DateTime dFromDate, DateTime dToDate, string ApprovaedStatuss, string Actions, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();

            DataSet ds = new DataSet();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);

                }

                ds.Tables.Add(d.LoadUserByCondition(dFromDate, dToDate, ApprovaedStatuss, Actions, dbconnect));
            }

            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Unlike Add, this writes the row at once through AuditDAL.Insert, using the dbconnect
        /// field as it stands. No connection is opened, no transaction begun and nothing closed, so
        /// it relies on the instance having been given an open connection. RowID and Empno come
        /// from the arguments, and TranStamp from the current local time.
        /// </summary>
        public void AddToAudit(string sTableName, string sFieldName, string sOldValue, string sNewValue, string sOperation, string sDescription, string RowId, string EmpNo, string sUser)
        {
            Audit oAudit = new Audit();

            oAudit.TableName = sTableName;
            oAudit.FieldName = sFieldName;
            oAudit.OldValue = sOldValue;
            oAudit.NewValue = sNewValue;
            oAudit.Operation = sOperation;
            oAudit.Description = sDescription;
            oAudit.User.UserID = sUser;
            oAudit.TranStamp = DateTime.Now;
            oAudit.RowID = RowId;
            oAudit.Empno = EmpNo;

            AuditDAL d = new AuditDAL();
            d.Insert(oAudit, dbconnect);
        }

        /// <summary>
        /// Passes the DateTime and userId unchanged to LoadAuditByTranstamp and returns its table
        /// as Tables[0]; how the stamp is matched is decided in the DAL.
        /// </summary>
        public DataSet GetAuditByTranstamp(DateTime dateTime, string userId, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            AuditDAL d = new AuditDAL();
            DataSet ds = new DataSet();

            bool bnew = false;

            try
            {
                if (dbconnect != null)
                {
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (dbconnect == null)
                {
                    bnew = true;
                    dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.OpenConnection(token);
                }
                ds.Tables.Add(d.LoadAuditByTranstamp(dateTime, userId, dbconnect));

            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                d = null;
                if (bnew)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }
            return ds;
        }
    }

   
}
