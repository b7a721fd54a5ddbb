/*
 * Collects audit-trail rows for payroll record changes in the AuditItems list and writes them one
 * by one through AuditTrailAdapter.Insert. InsertAction, UpdateAction and DeleteAction each
 * replace the list and build one row per audited column of the object; for updates, only changed
 * columns get a row. Each row passes through AddItem for checks and session defaults, and then
 * Insert persists the batch. The AddItem overloads only queue rows, so a caller using them
 * directly must call Insert(dbConn) afterwards and must not call an Action method in between,
 * because that discards the queue.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class AuditTrailHandler
    {
        #region Constructor

        public AuditTrailHandler()
        {
            // Starts as an empty list so AddItem can append without a null check.
            AuditItems = new List<AuditTrailItem>();
        }

        #endregion

        #region Property


        /// <summary>
        /// Settable from outside; if it is set to null, Insert writes nothing, but AddItem fails
        /// when it tries to append.
        /// </summary>
        public List<AuditTrailItem> AuditItems { get; set; }



        #endregion

        #region Method

        /// <summary>
        /// Writes every queued row but does not clear the list, so a second call sends the same
        /// rows again.
        /// </summary>
        public bool Insert(DbConnect dbConn)
        {
            // A null or empty list writes nothing and still reports true.
            if (AuditItems != null && AuditItems.Count > 0)
            {
                foreach (AuditTrailItem item in AuditItems)
                    this.Insert(item, dbConn);
            }

            // Always true; a failed row surfaces as the exception the adapter throws when the
            // connection reports an error message. Rows already sent before such a failure are not
            // undone here.
            return true;
        }

        /// <summary>
        /// A null item is skipped silently; the adapter's own boolean result is ignored.
        /// </summary>
        public bool Insert(AuditTrailItem item, DbConnect dbConn)
        {
            if (item != null)
                AuditTrailAdapter.Insert(item, dbConn);

            return true;
        }

        /// <summary>
        /// Logs every column in the insert category as a new value, with an empty old value, then
        /// persists the batch at once.
        /// </summary>
        public bool InsertAction<T>(T classObj, DbConnect dbConn, bool isCombineFixCol = false, string insertCategory = "AUDIT_INSERT", string insertFixColCategories = "AUDIT_FIXCOL_INSERT")
        {
            try
            {
                // Replacing the list drops any rows queued earlier through AddItem, so this batch
                // holds only this record's columns.
                AuditItems = new List<AuditTrailItem>();
                string tableName = ObjectModelCollectionHelper.GetTableName(typeof(T));

                // Cycle and period are read once so all rows in the batch share them, while
                // TranStamp is taken per row and may differ slightly.
                string cycle = LoginSession.Cycle;
                string period = LoginSession.Period;

                List<string> columns = ObjectModelCollectionHelper.GetColumnsByCategory<T>(classObj, insertCategory);
                string combinedText = string.Empty;

                // When the fixed-column text is "A" and a field value is "B", the stored value
                // becomes "A: B"; an empty fixed text adds no prefix.
                if (isCombineFixCol)
                {
                    combinedText = ObjectModelCollectionHelper.GetStrFixedColumnsValues(classObj, insertFixColCategories, isDelimLastVal: false);

                    if (!string.IsNullOrEmpty(combinedText))
                        combinedText = combinedText + ": ";
                }


                // A field value of null makes ToString throw inside this loop, which aborts the
                // method before any row of the batch is written.
                foreach (string column in columns)
                {
                    AuditTrailItem item = new AuditTrailItem()
                    {
                        TableName = tableName,
                        FieldName = column,
                        Cycle = cycle,
                        Period = period,
                        TranStamp = DateTime.Now,
                        OldValue = string.Empty,
                        NewValue = combinedText + ObjectModelCollectionHelper.GetFieldValue(typeof(T), column, classObj).ToString(),
                        UserId = LoginSession.PayrollEntity.UserId,
                        EmpNo = string.Empty,
                        Operation = "INSERT",
                        OperationDesc = "INSERT NEW RECORD INTO " + tableName + " TABLE.",
                        OtherDesc = string.Empty
                    };

                    this.AddItem(item);
                }

                return this.Insert(dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// The current object supplies old values and the updated object supplies new values. The
        /// column list and the fixed-column prefix both come from the updated object, and the same
        /// prefix goes on both sides.
        /// </summary>
        public bool UpdateAction<T>(T updatedClassObj, T currClassObj, DbConnect dbConn, bool isCombineFixCol = false, string updateCategory = "AUDIT_UPDATE", string updateFixColCategories = "AUDIT_FIXCOL_UPDATE")
        {
            string combinedText = string.Empty;

            try
            {
                AuditItems = new List<AuditTrailItem>();
                string tableName = ObjectModelCollectionHelper.GetTableName(typeof(T));

                string cycle = LoginSession.Cycle;
                string period = LoginSession.Period;

                List<string> columns = ObjectModelCollectionHelper.GetColumnsByCategory<T>(updatedClassObj, updateCategory);

                if (isCombineFixCol)
                {
                    combinedText = ObjectModelCollectionHelper.GetStrFixedColumnsValues(updatedClassObj, updateFixColCategories, isDelimLastVal: false);

                    if (!string.IsNullOrEmpty(combinedText))
                        combinedText = combinedText + ": ";
                }

                foreach (string column in columns)
                {
                    string oldValue = ObjectModelCollectionHelper.GetFieldValue(typeof(T), column, currClassObj).ToString();
                    string newValue = ObjectModelCollectionHelper.GetFieldValue(typeof(T), column, updatedClassObj).ToString();

                    // Values are compared by their string forms with ordinal equality, so decimals
                    // 100m and 100.00m give "100" and "100.00" and are logged as a change.
                    if (!oldValue.Equals(newValue))
                    {
                        AuditTrailItem item = new AuditTrailItem()
                        {
                            TableName = tableName,
                            FieldName = column,
                            Cycle = cycle,
                            Period = period,
                            TranStamp = DateTime.Now,
                            OldValue = combinedText + oldValue,
                            NewValue = combinedText + newValue,
                            UserId = LoginSession.PayrollEntity.UserId,
                            EmpNo = string.Empty,
                            Operation = "UPDATE",
                            OperationDesc = "UPDATE RECORD FROM " + tableName + " TABLE.",
                            OtherDesc = string.Empty
                        };

                        this.AddItem(item);
                    }

                }

                // If no column changed, the list is empty and Insert writes nothing but still
                // returns true.
                return this.Insert(dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same flow as InsertAction, but each column value is stored as the old value with an
        /// empty new value; the columns come from the category passed as updateCategory.
        /// </summary>
        public bool DeleteAction<T>(T classObj, DbConnect dbConn, bool isCombineFixCol = false, string updateCategory = "AUDIT_DELETE", string deleteFixColCategories = "AUDIT_FIXCOL_DELETE")
        {
            try
            {
                AuditItems = new List<AuditTrailItem>();
                string tableName = ObjectModelCollectionHelper.GetTableName(typeof(T));

                string cycle = LoginSession.Cycle;
                string period = LoginSession.Period;

                List<string> columns = ObjectModelCollectionHelper.GetColumnsByCategory<T>(classObj, updateCategory);
                string combinedText = string.Empty;

                if (isCombineFixCol)
                {
                    combinedText = ObjectModelCollectionHelper.GetStrFixedColumnsValues(classObj, deleteFixColCategories, isDelimLastVal: false);

                    if (!string.IsNullOrEmpty(combinedText))
                        combinedText = combinedText + ": ";
                }

                foreach (string column in columns)
                {
                    AuditTrailItem item = new AuditTrailItem()
                    {
                        TableName = tableName,
                        FieldName = column,
                        Cycle = cycle,
                        Period = period,
                        TranStamp = DateTime.Now,
                        OldValue = combinedText + ObjectModelCollectionHelper.GetFieldValue(typeof(T), column, classObj).ToString(),
                        NewValue = string.Empty,
                        UserId = LoginSession.PayrollEntity.UserId,
                        EmpNo = string.Empty,
                        Operation = "DELETE",
                        OperationDesc = "DELETE RECORD FROM " + tableName + " TABLE.",
                        OtherDesc = string.Empty
                    };

                    this.AddItem(item);
                }

                return this.Insert(dbConn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rejects rows without a table, field or operation. Cycle, period, timestamp and user are
        /// filled from the session or clock only when left empty, so values the caller set
        /// explicitly are kept.
        /// </summary>
        public void AddItem(AuditTrailItem item)
        {
            if (item == null)
                throw new ArgumentNullException("Audit Trail Item cannot be null or empty.");

            if (string.IsNullOrEmpty(item.TableName) || string.IsNullOrEmpty(item.FieldName))
                throw new ArgumentException("Audit Trail Item - Table Name and Field Name must not be null or empty.");

            if (string.IsNullOrEmpty(item.Operation))
                throw new ArgumentException("Audtit Trail Item - Operation must not be null or empty.");

            if (string.IsNullOrEmpty(item.Cycle))
                item.Cycle = LoginSession.Cycle;

            if (string.IsNullOrEmpty(item.Period))
                item.Period = LoginSession.Period;

            if (!item.TranStamp.HasValue)
                item.TranStamp = DateTime.Now;

            if (string.IsNullOrEmpty(item.UserId))
                item.UserId = LoginSession.PayrollEntity.UserId;


            this.AuditItems.Add(item);
        }


        /// <summary>
        /// Both values must have the same runtime type, so int 5 against long 5 throws even though
        /// they are numerically equal. Equal values queue nothing at all. A null value fails at
        /// GetType.
        /// </summary>
        public void AddItem(AuditTrailItem item, object newValue, object oldValue)
        {
            if (newValue.GetType() != oldValue.GetType())
                throw new Exception("Audit Trail Item - New Value and Old Value are having different kind Data Types which are not allowed.");

            if (!newValue.Equals(oldValue))
            {
                item.NewValue = newValue.ToString();
                item.OldValue = oldValue.ToString();

                AddItem(item);
            }
        }

        /// <summary>
        /// The operation is matched case-insensitively. INSERT stores the value as the new value
        /// and every other operation stores it as the old value. With an empty description,
        /// operation "delete" on table "EMP" gives "delete FROM EMP TABLE.", keeping the caller's
        /// casing.
        /// </summary>
        public void AddItem(string tableName, string fieldName, object value, string operation, string operationDesc)
        {
            AuditTrailItem auditItem = new AuditTrailItem()
            {
                TableName = tableName,
                FieldName = fieldName,
                UserId = LoginSession.PayrollEntity.UserId,
                Operation = operation,
                OperationDesc = string.IsNullOrEmpty(operationDesc) ? operation + (operation.ToUpper() == "INSERT" ? " INTO " : " FROM ") + tableName + " TABLE." : operationDesc
            };

            if (operation.ToUpper() == "INSERT")
                auditItem.NewValue = value.ToString();
            else if (operation.ToUpper() == "UPDATE")
                auditItem.OldValue = value.ToString();
            else if (operation.ToUpper() == "DELETE")
                auditItem.OldValue = value.ToString();
            else
                auditItem.OldValue = value.ToString();

            AddItem(auditItem);
        }

        public void AddItem(string tableName, string fieldName, object newValue, object oldValue, string operation, string operationDesc)
        {
            AuditTrailItem auditItem = new AuditTrailItem()
            {
                TableName = tableName,
                FieldName = fieldName,
                UserId = LoginSession.PayrollEntity.UserId,
                Operation = operation,
                OperationDesc = string.IsNullOrEmpty(operationDesc) ? operation + (operation.ToUpper() == "INSERT" ? " INTO " : " FROM ") + tableName + " TABLE." : operationDesc
            };

            if (operation.ToUpper() == "INSERT")
                auditItem.NewValue = newValue.ToString();
            else if (operation.ToUpper() == "UPDATE")
                auditItem.OldValue = oldValue.ToString();
            else if (operation.ToUpper() == "DELETE")
                auditItem.OldValue = oldValue.ToString();
            else
                auditItem.OldValue = oldValue.ToString();

            // Hands off to the overload that requires matching runtime types, writes both string
            // forms onto the row and queues it only when the values differ.
            AddItem(auditItem, newValue, oldValue);
        }




        #endregion
    }



}
