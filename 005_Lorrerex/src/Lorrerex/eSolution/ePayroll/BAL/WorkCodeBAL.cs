/*
 * Reads, inserts, updates and deletes work-code rows of the YRCODE table through WorkCodeDAL, and
 * records matching audit rows through AuditDAL. Every method shares the inherited dbconnect field.
 * When it is null, the method opens its own connection, plus a transaction for writes, and closes
 * it in finally before setting the field back to null. When it is already set, the method joins it
 * and leaves commit, rollback and closing to whoever opened it. Delete and Insert call their audit
 * method after the data write, and Update calls UpdateAudit before it, so the audit methods and
 * LoadByCodeAndYear run on the connection and transaction the caller opened. UpdateAudit uses
 * reflection to compare four named properties against a freshly loaded object and writes one audit
 * row per changed field.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace Lorrerex.eSolution.ePayroll.BAL
{    
    /// <summary>
    /// Every public method repeats the same connection-ownership pattern, so a change to how
    /// connections are opened or closed has to be made in each method.
    /// </summary>
    public class WorkCodeBAL : BaseBAL, IWorkCodeBAL
    {
        /// <summary>
        /// Used when no connection is supplied; if dbconnect is then null, each public call opens
        /// and closes a connection of its own.
        /// </summary>
        public WorkCodeBAL()
        {
        }

        /// <summary>
        /// Hands a caller-owned connection to the base; methods then run on it and never open,
        /// commit, roll back or close it, so the caller controls the transaction.
        /// </summary>
        public WorkCodeBAL(DbConnect dbconnect) : base(dbconnect)
        {
        }

        /// <summary>
        /// Builds one WorkCode per row from LoadAllYRCODE and returns an empty list when there are
        /// no rows. Columns holding DBNull are skipped, so those properties keep their WorkCode
        /// defaults. The casts are direct, so a column whose stored type differs from the cast (for
        /// example ID not stored as int) throws InvalidCastException.
        /// </summary>
        public List<WorkCode> LoadAllWorkCode(AccessToken accesstoken)
      	{
          	DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
          	WorkCodeDAL WorkCodeDAL = new WorkCodeDAL();
          	DataTable DT = new DataTable();
          	List<WorkCode> list = new List<WorkCode>();
          	IDataReader dr = null;
            WorkCode RecordBO;

          	// True means this method opened the connection and must close it; false means the
          	// connection belongs to the caller and is left open.
          	bool IsUsedExternalConnection = false;
          	try
          	{
              if (dbconnect == null)
              {
                   IsUsedExternalConnection = true;
                   dbconnect = new DbConnect();
                   dbconnect.OpenConnection(dbToken);
              }

              dr = WorkCodeDAL.LoadAllYRCODE(dbconnect);
              while (dr.Read())
              {
								// A new object per row keeps list entries from sharing one
								// instance.
								RecordBO = new WorkCode();
                if (dr["ROWID"] != DBNull.Value)
                   RecordBO.ROWID = (long)dr["ROWID"];
                if (dr["ID"] != DBNull.Value)
                   RecordBO.ID = (int)dr["ID"];
                if (dr["YRCODE"] != DBNull.Value)
                   RecordBO.YRCODE = (string)dr["YRCODE"];
                if (dr["CODE"] != DBNull.Value)
                   RecordBO.CODE = (string)dr["CODE"];
                // DESCR is trimmed here, unlike in LoadByCodeAndYear, so the two loaders can
                // return different text for the same row.
                if (dr["DESCR"] != DBNull.Value)
                   RecordBO.DESCR =((string)dr["DESCR"]).Trim();
                if (dr["VALUE"] != DBNull.Value)
                   RecordBO.VALUE = (double)dr["VALUE"];
								list.Add(RecordBO);
              }
          	}
          	catch (Exception err)
          	{
              	throw err;
          	}
          	finally
          	{
              	// The reader is closed whether or not reading failed, and before an owned
              	// connection is closed.
              	if (dr != null)
              	    dr.Close();
              	WorkCodeDAL = null;
              	if (IsUsedExternalConnection)
              	{
                  	dbconnect.CloseConnection();
                  	// Resetting the field makes the next call on this instance open a fresh
                  	// connection instead of reusing the closed one.
                  	dbconnect = null;
              	}
          	}
          	return list;
      	}

      	/// <summary>
      	/// Runs the same full query as LoadAllWorkCode and replaces obj with a new WorkCode for
      	/// every row, so the result holds the last row read. Nothing on the incoming obj is used to
      	/// filter the rows. With no rows, the incoming obj is returned unchanged.
      	/// </summary>
      	public WorkCode LoadByCodeAndYear(WorkCode obj, AccessToken accesstoken)
      	{		
          	DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
          	WorkCodeDAL WorkCodeDAL = new WorkCodeDAL();
          	DataTable DT = new DataTable();
          	IDataReader dr = null;

          	bool IsUsedExternalConnection = false;
          	try
          	{
              	if (dbconnect == null)
              	{
                   	IsUsedExternalConnection = true;
                   	dbconnect = new DbConnect();
                   	dbconnect.OpenConnection(dbToken);
              	}

              	dr = WorkCodeDAL.LoadAllYRCODE(dbconnect);
              	while (dr.Read())
              	{
                	obj = new WorkCode();
                	if (dr["ROWID"] != DBNull.Value)
                   	    obj.ROWID = (long)dr["ROWID"];
                	if (dr["ID"] != DBNull.Value)
                   	    obj.ID = (int)dr["ID"];
                	if (dr["YRCODE"] != DBNull.Value)
                   	    obj.YRCODE = (string)dr["YRCODE"];
                	if (dr["CODE"] != DBNull.Value)
                   	    obj.CODE = (string)dr["CODE"];
                	if (dr["DESCR"] != DBNull.Value)
                   	    obj.DESCR = (string)dr["DESCR"];
                	if (dr["VALUE"] != DBNull.Value)
                   	    obj.VALUE = (double)dr["VALUE"];
              	}
          	}
          	catch (Exception err)
          	{
              	throw err;
          	}
          	finally
          	{
              	if (dr != null)
              	    dr.Close();
              	WorkCodeDAL = null;
              	if (IsUsedExternalConnection)
              	{
                    dbconnect.CloseConnection();
                    dbconnect = null;
              	}
          	}
          	return obj;
		    }	
				
				/// <summary>
				/// When this method owns the connection, the data delete and its audit row share
				/// one transaction: a failure in either rolls both back. With a caller-supplied
				/// connection, exceptions propagate with no rollback here.
				/// </summary>
				public void Delete(WorkCode obj, AccessToken accesstoken)
      	{		
          	DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
          	WorkCodeDAL WorkCodeDAL = new WorkCodeDAL();
          	bool IsUsedExternalConnection = false;
          	try
          	{
              	if (dbconnect == null)
              	{
                   	IsUsedExternalConnection = true;
                   	dbconnect = new DbConnect();
                   	dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
              	}
              	// Runs before the audit so no audit row is written when the delete throws.
              	WorkCodeDAL.Delete(obj, dbconnect);

              	// DeleteAudit finds dbconnect already set, so it writes on this connection and
              	// transaction and does not commit on its own.
              	DeleteAudit(obj, accesstoken);

              	if (IsUsedExternalConnection)
              	{
                   	dbconnect.TransCommit();
              	}
          	}
          	catch (Exception err)
          	{
              	if (IsUsedExternalConnection)
              	{
                   	dbconnect.TransRollback();
              	}
              	throw err;
          	}
          	finally
          	{
              	WorkCodeDAL = null;
              	if (IsUsedExternalConnection)
              	{
                    dbconnect.CloseConnection();
                    dbconnect = null;
              	}
          	}
		    }	
		
		    /// <summary>
		    /// Same transaction scheme as Delete: the data row and its audit row are committed or
		    /// rolled back together when this method opens the connection.
		    /// </summary>
		    public void Insert(WorkCode obj, AccessToken accesstoken)
      	{		
          	DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
          	WorkCodeDAL WorkCodeDAL = new WorkCodeDAL();
          	bool IsUsedExternalConnection = false;
          	try
          	{
              	if (dbconnect == null)
              	{
                   	IsUsedExternalConnection = true;
                   	dbconnect = new DbConnect();
                   	dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
              	}

              	WorkCodeDAL.Insert(obj, dbconnect);
							
									
              	// Called after the DAL insert, so a failed insert leaves no audit row. InsertAudit
              	// joins the open transaction.
              	InsertAudit(obj, accesstoken);

              	if (IsUsedExternalConnection)
              	{
                   	dbconnect.TransCommit();
              	}
          	}
          	catch (Exception err)
          	{
              	if (IsUsedExternalConnection)
              	{
                   	dbconnect.TransRollback();
              	}
              	throw err;
          	}
          	finally
          	{
              	WorkCodeDAL = null;
              	if (IsUsedExternalConnection)
              	{
                    dbconnect.CloseConnection();
                    dbconnect = null;
              	}
          	}
		    }	
		
		    public void Update(WorkCode obj, AccessToken accesstoken)
      	{		
          	DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
          	WorkCodeDAL WorkCodeDAL = new WorkCodeDAL();
          	bool IsUsedExternalConnection = false;
          	try
          	{
              	if (dbconnect == null)
              	{
                   	IsUsedExternalConnection = true;
                   	dbconnect = new DbConnect();
                   	dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
              	}
              	
				// The audit must run before the data update, because UpdateAudit reloads the
				// stored values to compare against. Run afterwards, the stored and new values
				// would match and no audit rows would be written.
				UpdateAudit(obj, accesstoken);
							
				WorkCodeDAL.Update(obj, dbconnect);

              	if (IsUsedExternalConnection)
              	{
                   	dbconnect.TransCommit();
              	}
          	}
          	catch (Exception err)
          	{
              	if (IsUsedExternalConnection)
              	{
                   	dbconnect.TransRollback();
              	}
              	throw err;
          	}
          	finally
          	{
              	WorkCodeDAL = null;
              	if (IsUsedExternalConnection)
              	{
                    dbconnect.CloseConnection();
                    dbconnect = null;
              	}
          	}
		    }

      	/// <summary>
      	/// Read-only, so no transaction is started. Any nonzero count from LoadByCode counts as a
      	/// duplicate: 0 gives false, while 1 or 3 gives true.
      	/// </summary>
      	public bool IsDuplicate(WorkCode obj, AccessToken accesstoken)
      	{
          	DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
          	WorkCodeDAL WorkCodeDAL = new WorkCodeDAL();
          	bool IsUsedExternalConnection = false;
          	bool IsDuplicate = false;
		
          	try
          	{
              	if (dbconnect == null)
              	{
                  	IsUsedExternalConnection = true;
                  	dbconnect = new DbConnect();
                  	dbconnect.OpenConnection(dbToken);
              	}

              	int recCount = WorkCodeDAL.LoadByCode(obj, dbconnect);
              	IsDuplicate = (recCount == 0) ? false : true ;
          	}
          	catch (Exception err)
          	{
              	throw err;
          	}
          	finally
          	{
              	WorkCodeDAL = null;
              	if (IsUsedExternalConnection)
              	{
                  	dbconnect.CloseConnection();
                  	dbconnect = null;
              	}
          	}

          	return IsDuplicate;
      	}

        /// <summary>
        /// Writes a single INSERT audit row that records CODE as the new value. obj.Period and
        /// obj.Cycle must be non-null, or the property reads throw NullReferenceException.
        /// </summary>
        public void InsertAudit(WorkCode obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            bool IsUsedExternalConnection = false;
            try
            {
              // IsEncrypt is taken from the token on both paths. A caller's shared connection has
              // its flag overwritten, and an owned connection gets the flag before OpenConnection.
              if (dbconnect != null)
                dbconnect.IsEncrypt = accesstoken.IsEncrypt;

              if (dbconnect == null)
              {
                  IsUsedExternalConnection = true;
                  dbconnect = new DbConnect();
                  dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                  dbconnect.OpenConnection(dbToken);
                  dbconnect.TransBegin();
              }
              AuditDAL _AuditDAL = new AuditDAL();
              Audit _AuditBO = new Audit();
              _AuditBO.Operation = "INSERT";
              _AuditBO.Description = "INSERT WORK CODE";
              _AuditBO.TranStamp = DateTime.Now;
              _AuditBO.User.UserID = accesstoken.User.UserID;
        		  _AuditBO.TableName = "YRCODE";
              
              _AuditBO.Period.Value = obj.Period.Value;
              _AuditBO.Cycle.Code = obj.Cycle.Code;
              // With CODE "OT1" and YRCODE "Y1", this text becomes "INSERT [CODE] OT1, [YRCODE]
              // Y1".
              _AuditBO.Otherdesciption = "INSERT [CODE] " + obj.CODE + ", [YRCODE] " + obj.YRCODE;
              _AuditBO.NewValue = obj.CODE;                                  
              _AuditBO.FieldName = "CODE";
              
              _AuditDAL.Insert(_AuditBO, dbconnect);

              if (IsUsedExternalConnection)
              {
                   dbconnect.TransCommit();
              }
            }
            catch (Exception err)
            {
              if (IsUsedExternalConnection)
              {
                   dbconnect.TransRollback();
              }
              throw err;
            }
            finally
            {
              if (IsUsedExternalConnection)
              {
                  dbconnect.CloseConnection();
                  dbconnect = null;
              }
            }
        }

        /// <summary>
        /// Writes one UPDATE audit row for each listed field whose value on obj differs from the
        /// stored row, with both old and new values trimmed. No row is written when nothing
        /// differs.
        /// </summary>
        public void UpdateAudit(WorkCode obj, AccessToken accesstoken)
        {      
          	// Only these four property names are compared; a field not listed here is never
          	// audited, even when it changes.
          	List<string> _UpdateFields = new List<string>(); 
          	_UpdateFields.Add("YRCODE");
          	_UpdateFields.Add("CODE");
          	_UpdateFields.Add("DESCR");
          	_UpdateFields.Add("VALUE");
          	
          	DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);          	 
          	
          	bool IsUsedExternalConnection = false;
          	try
          	{
             	if (dbconnect != null)
              		dbconnect.IsEncrypt = accesstoken.IsEncrypt;

              	if (dbconnect == null)
              	{
                  	IsUsedExternalConnection = true;
                  	dbconnect = new DbConnect();
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                  	dbconnect.OpenConnection(dbToken);
                    dbconnect.TransBegin();
              	}

              	Audit _AuditBO = new Audit();
              	AuditDAL _AuditDAL = new AuditDAL();
              	WorkCode _OldWorkCodeBO = new WorkCode();
              
              	_OldWorkCodeBO.ID = obj.ID;
							// Runs on this method's connection because dbconnect is set by now;
							// what it returns is the baseline that all comparisons use.
							_OldWorkCodeBO = this.LoadByCodeAndYear(_OldWorkCodeBO , accesstoken);
              
				      	if (obj != null) 
				      	{
					        Type objType = obj.GetType(); 
					        System.Reflection.PropertyInfo[] objProperties = objType.GetProperties();
							
					        object objPropertyValue = null;
					        object oldobjPropertyValue = null;
							
					        for (int i = 0; i < _UpdateFields.Count; i++)
					        {
						        // Every property is visited for every field name, but only the
						        // property whose name matches gets non-null values, because both
						        // values are reset first.
						        for (int i2 = 0; i2 < objProperties.Length; i2++)
						        {
							        // Because of this reset, an unmatched property ends up with
							        // both values as "", which compare equal, so it never produces
							        // an audit row.
							        objPropertyValue = null;
							        oldobjPropertyValue = null;
							
						          // None of the four listed names contains a dot, so for them only
						          // the plain-name branch below runs.
						          if(_UpdateFields[i].ToString().Trim().ToUpper().Contains("."))
						          {
							          if(_UpdateFields[i].ToString().Trim().ToUpper().Split('.')[0] == objProperties[i2].Name.Trim().ToUpper())
							          {
								          if (objProperties[i2].GetType().IsClass) 
								          {
									          Type innerType = objProperties[i2].PropertyType;
									          System.Reflection.PropertyInfo[] objInnerProperties = innerType.GetProperties();
									          for (int i3 = 0; i3 < objInnerProperties.Length; i3++)
									          {
										          if (_UpdateFields[i].ToString().Trim().ToUpper().Split('.')[1] == objInnerProperties[i3].Name.Trim().ToUpper())
										          {
											          objPropertyValue = objInnerProperties[i3].GetValue(objProperties[i2].GetValue(obj, null), null);
											
											          Type objType2 = _OldWorkCodeBO.GetType(); 
											          System.Reflection.PropertyInfo[] objProperties2 = objType2.GetProperties();
											
											          Type innerType2 = objProperties2[i2].PropertyType;
											          System.Reflection.PropertyInfo[] objInnerProperties2 = innerType2.GetProperties();
											          oldobjPropertyValue = objInnerProperties2[i3].GetValue(objProperties2[i2].GetValue(_OldWorkCodeBO, null), null);
											          break;
										          }
									          }
								          }
								          else 
								          {
									          objPropertyValue = objProperties[i2].GetValue(obj, null);
									
									          Type objType2 = _OldWorkCodeBO.GetType(); 
									          System.Reflection.PropertyInfo[] objProperties2 = objType2.GetProperties();
									
									          oldobjPropertyValue = objProperties2[i2].GetValue(_OldWorkCodeBO , null);
								          }
							          }
							
						          }
						          else
						          {
							          if(_UpdateFields[i].ToString().Trim().ToUpper() == objProperties[i2].Name.Trim().ToUpper())
							          {
								          objPropertyValue = objProperties[i2].GetValue(obj, null);
								          // The old value is read by the same index i2, which
								          // assumes _OldWorkCodeBO's type lists its properties in
								          // the same order as obj's type.
								          oldobjPropertyValue = _OldWorkCodeBO.GetType().GetProperties()[i2].GetValue(_OldWorkCodeBO , null);
							          }
						          }

						          // Null becomes "" on both sides, so null and empty compare equal
						          // and neither triggers a row.
						          if (objPropertyValue == null)
						          	objPropertyValue = "";
						          if (oldobjPropertyValue == null)
						          	oldobjPropertyValue = "";

						          // The values are compared as strings. For VALUE, 1.5 against 2
						          // compares "1.5" with "2", so they differ and a row is written.
						          if(objPropertyValue.ToString().CompareTo(oldobjPropertyValue.ToString()) != 0)
						          {
							          _AuditBO = new Audit();
							
							          // For DateTime properties, the default DateTime becomes ""
							          // and any other value is formatted as day/month/year without
							          // a time, so two values on the same day look identical in
							          // the audit row.
							          if(objProperties[i2].PropertyType.Name.ToUpper() == "DATETIME")
							          {
								          if(objPropertyValue != null)
								          {
									          if(Convert.ToDateTime(objPropertyValue) != new DateTime())
										          objPropertyValue = Convert.ToDateTime(objPropertyValue).ToString("dd/MM/yyyy");
									          else
									          objPropertyValue = "";
								          }
								
								          if(oldobjPropertyValue != null)
								          {
									          if(Convert.ToDateTime(oldobjPropertyValue) != new DateTime())
										          oldobjPropertyValue = Convert.ToDateTime(oldobjPropertyValue).ToString("dd/MM/yyyy");
									          else
									          oldobjPropertyValue = "";
								          }
							          }

							          _AuditBO.NewValue = objPropertyValue.ToString().Trim();
							          _AuditBO.OldValue = oldobjPropertyValue.ToString().Trim();
							
							          _AuditBO.Operation = "UPDATE";
							          _AuditBO.Description = "UPDATE WORK CODE";					
			        				  _AuditBO.TranStamp = DateTime.Now;
							          _AuditBO.User.UserID = accesstoken.User.UserID;				
									  		
									  		_AuditBO.Period.Value = obj.Period.Value;
              			      _AuditBO.Cycle.Code = obj.Cycle.Code;
              			      _AuditBO.TableName = "YRCODE".ToUpper();
              			      _AuditBO.Otherdesciption = "";

							          // FieldName is the upper-cased listed name, or the part
							          // before the dot for a dotted name; for example, "descr"
							          // would be stored as "DESCR".
							          if(_UpdateFields[i].ToString().Trim().ToUpper().Contains("."))
								          _AuditBO.FieldName = _UpdateFields[i].ToString().Trim().ToUpper().Split('.')[0];
							          else
								          _AuditBO.FieldName = _UpdateFields[i].ToString().Trim().ToUpper();				
							
							          // One insert per changed field: changing DESCR and VALUE
							          // together writes two rows, and both share this method's
							          // transaction.
							          _AuditDAL.Insert(_AuditBO, dbconnect);	
						          }
					          }
				          }
			          }

              	if (IsUsedExternalConnection)
              	{
                   	dbconnect.TransCommit();
              	}
        	}
        	catch (Exception err)
        	{
              if (IsUsedExternalConnection)
              {
                   dbconnect.TransRollback();
              }
              throw err;
        	}
        	finally
        	{
              	if (IsUsedExternalConnection)
              	{
                 	 	dbconnect.CloseConnection();
                  		dbconnect = null;
              	}
        	}
        }

        /// <summary>
        /// Writes a single DELETE audit row that keeps CODE as OldValue and leaves NewValue unset.
        /// It joins the caller's transaction when dbconnect is already set, as it is when called
        /// from Delete.
        /// </summary>
        public void DeleteAudit(WorkCode obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            bool IsUsedExternalConnection = false;
            try
            {
              if (dbconnect != null)
                dbconnect.IsEncrypt = accesstoken.IsEncrypt;

              if (dbconnect == null)
              {
                  IsUsedExternalConnection = true;
                  dbconnect = new DbConnect();
                  dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                  dbconnect.OpenConnection(dbToken);
                  dbconnect.TransBegin();
              }

              AuditDAL _AuditDAL = new AuditDAL();
              Audit _AuditBO = new Audit();
              _AuditBO.Operation = "DELETE";
              _AuditBO.Description = "DELETE WORK CODE";
              _AuditBO.TranStamp = DateTime.Now;
              _AuditBO.User.UserID = accesstoken.User.UserID;
              
              _AuditBO.Period.Value = obj.Period.Value;
              _AuditBO.Cycle.Code = obj.Cycle.Code;
              _AuditBO.TableName = "YRCODE".ToUpper();
              // With CODE "OT1" and YRCODE "Y1", this text becomes "DELETE [CODE] OT1, [YRCODE]
              // Y1".
              _AuditBO.Otherdesciption = "DELETE [CODE] " + obj.CODE + ", [YRCODE] " + obj.YRCODE;
              _AuditBO.OldValue = obj.CODE;                                  
              _AuditBO.FieldName = "CODE";
              
              _AuditDAL.Insert(_AuditBO, dbconnect);

              if (IsUsedExternalConnection)
              {
                   dbconnect.TransCommit();
              }
            }
            catch (Exception err)
            {
              if (IsUsedExternalConnection)
              {
                   dbconnect.TransRollback();
              }
              throw err;
            }
            finally
            {
              if (IsUsedExternalConnection)
              {
                  dbconnect.CloseConnection();
                  dbconnect = null;
              }
            }
        }


  }
}
