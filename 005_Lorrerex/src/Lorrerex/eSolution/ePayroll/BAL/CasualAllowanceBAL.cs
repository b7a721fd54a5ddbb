/*
 * Reads casual-worker pay rows for a batch into Casual objects, and saves edited rows back with a
 * field-by-field audit trail. Each data method shares the inherited zo connection: if a caller has
 * already set it, the method reuses that connection and any transaction on it. Otherwise the
 * method opens its own, flags itself as owner, and in finally closes it and resets zo to null. The
 * two loaders copy each non-null reader column into a new Casual, one object per row.
 * SaveCasualData inserts or updates every row inside one transaction it may own, writing audit
 * rows through the same shared zo, then refreshes company codes for all saved employees before
 * committing.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
using Lorrerex.DbUtil;
using EpayrollServiceLibrary;


namespace Lorrerex.eSolution.ePayroll.BAL
{
	public partial class CasualAllowanceBAL : BaseBAL, ICasualAllowanceBAL
	{
		/// <summary>
		/// With no DbConnect supplied, zo starts unset, so each call opens and closes its own
		/// connection; the second constructor lets a caller share one connection across several
		/// calls.
		/// </summary>
		public CasualAllowanceBAL() : base() { }
		public CasualAllowanceBAL(DbConnect dbconnect) : base(dbconnect) { }
        /// <summary>
        /// Returns one Casual per row of the range-limited batch query, keeping the reader's row
        /// order; an empty result gives an empty list, not null.
        /// </summary>
        public List<Casual> LoadAllDataByBatchNoAndRowRange(Casual casualObj, RowRange rowrange, AccessToken accesstoken)
		{
            // The token is built on every call but only used when this method has to open its own
            // connection.
            DbToken dbt = MiscBAL.initsqlserverDbToken(accesstoken);
			CasualDAL dal = new CasualDAL();
			DataTable dt = new DataTable();
            List<Casual> lstData = new List<Casual>();
			IDataReader iData = null;
			bool bStatus = false;
			try
			{
                // A connection borrowed from the caller still takes this request's encryption
                // setting before the query runs.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                // bStatus records ownership: only a connection opened here is closed here, so a
                // caller's shared connection and transaction survive the call.
                if (zo == null)
                {
                    bStatus = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbt);
                }

                // The reader must carry every column named below, including RANK; a missing column
                // makes the indexer throw rather than leave the field unset.
                iData = dal.LoadAllDataByBatchNoAndRowRange(casualObj, rowrange, zo);
				while (iData.Read())
				{
					Casual data = new Casual();

					if (iData["EMPCODE"] != DBNull.Value)
					{
                        data.EMPCODE = (string)iData["EMPCODE"];
					}

					if (iData["EMPNAME"] != DBNull.Value)
					{
                        data.EMPNAME = (string)iData["EMPNAME"];
					}
                    if (iData["PDATE"] != DBNull.Value)
                    {
                        data.PDATE = (DateTime)iData["PDATE"];
                    }
					if (iData["PERIOD"] != DBNull.Value)
					{
                        data.PERIOD = (string)iData["PERIOD"];
					}

					if (iData["BATCHNO"] != DBNull.Value)
					{
                        data.BATCHNO = (string)iData["BATCHNO"];
					}

					if (iData["ID"] != DBNull.Value)
					{
                        data.ID = (int)iData["ID"];
					}
                    if (iData["VOUCHER"] != DBNull.Value)
                    {
                        data.VOUCHER = (string)iData["VOUCHER"];
                    }
                    if (iData["DEPARTMENT_CODE"] != DBNull.Value)
                    {
                        data.DEPARTMENT_CODE = (string)iData["DEPARTMENT_CODE"];
                    }
                    if (iData["DEPARTMENT_CODE_DESC"] != DBNull.Value)
                    {
                        data.DEPARTMENT_CODE_DESC = (string)iData["DEPARTMENT_CODE_DESC"];
                    }
                    if (iData["RATE"] != DBNull.Value)
                    {
                        data.RATE = Convert.ToDouble(iData["RATE"]);
                    }
                    if (iData["HOUR"] != DBNull.Value)
                    {
                        data.HOUR = Convert.ToDouble(iData["HOUR"]);
                    }
                    if (iData["AMOUNT"] != DBNull.Value)
                    {
                        data.AMOUNT = Convert.ToDouble(iData["AMOUNT"]);
                    }

                    if (iData["ALLOW_CODE1"] != DBNull.Value)
                    {
                        data.ALLOW_CODE1 = (string)iData["ALLOW_CODE1"];
                    }
                    if (iData["ALLOW_CODE2"] != DBNull.Value)
                    {
                        data.ALLOW_CODE2 = (string)iData["ALLOW_CODE2"];
                    }
                    if (iData["ALLOW_CODE3"] != DBNull.Value)
                    {
                        data.ALLOW_CODE3 = (string)iData["ALLOW_CODE3"];
                    }
                    if (iData["ALLOW_CODE4"] != DBNull.Value)
                    {
                        data.ALLOW_CODE4 = (string)iData["ALLOW_CODE4"];
                    }
                    if (iData["ALLOW_CODE5"] != DBNull.Value)
                    {
                        data.ALLOW_CODE5 = (string)iData["ALLOW_CODE5"];
                    }
                    if (iData["ALLOW_CODE1_DESC"] != DBNull.Value)
                    {
                        data.ALLOW_CODE1_DESC = (string)iData["ALLOW_CODE1_DESC"];
                    }
                    if (iData["ALLOW_CODE2_DESC"] != DBNull.Value)
                    {
                        data.ALLOW_CODE2_DESC = (string)iData["ALLOW_CODE2_DESC"];
                    }
                    if (iData["ALLOW_CODE3_DESC"] != DBNull.Value)
                    {
                        data.ALLOW_CODE3_DESC = (string)iData["ALLOW_CODE3_DESC"];
                    }
                    if (iData["ALLOW_CODE4_DESC"] != DBNull.Value)
                    {
                        data.ALLOW_CODE4_DESC = (string)iData["ALLOW_CODE4_DESC"];
                    }
                    if (iData["ALLOW_CODE5_DESC"] != DBNull.Value)
                    {
                        data.ALLOW_CODE5_DESC = (string)iData["ALLOW_CODE5_DESC"];
                    }

                    if (iData["AMOUNT1"] != DBNull.Value)
                    {
                        data.AMOUNT1 = Convert.ToDouble(iData["AMOUNT1"]);
                    }
                    if (iData["AMOUNT2"] != DBNull.Value)
                    {
                        data.AMOUNT2 = Convert.ToDouble(iData["AMOUNT2"]);
                    }
                    if (iData["AMOUNT3"] != DBNull.Value)
                    {
                        data.AMOUNT3 = Convert.ToDouble(iData["AMOUNT3"]);
                    }
                    if (iData["AMOUNT4"] != DBNull.Value)
                    {
                        data.AMOUNT4 = Convert.ToDouble(iData["AMOUNT4"]);
                    }
                    if (iData["AMOUNT5"] != DBNull.Value)
                    {
                        data.AMOUNT5 = Convert.ToDouble(iData["AMOUNT5"]);
                    }
                    if (iData["TOTAL_AMOUNT"] != DBNull.Value)
                    {
                        data.TOTAL_AMOUNT = Convert.ToDouble(iData["TOTAL_AMOUNT"]);
                    }

                    if (iData["SECTION_CODE"] != DBNull.Value)
                    {
                        data.SECTION_CODE = (string)iData["SECTION_CODE"];
                    }
                    if (iData["SECTION_CODE_DESC"] != DBNull.Value)
                    {
                        data.SECTION_CODE_DESC = (string)iData["SECTION_CODE_DESC"];
                    }

                    // An empty section code or description is shown as "NONE"; a value left unset
                    // because the column was NULL is not caught by this equality test.
                    if (data.SECTION_CODE == string.Empty) data.SECTION_CODE = "NONE";
                    if (data.SECTION_CODE_DESC == string.Empty) data.SECTION_CODE_DESC = "NONE";
                    if (iData["CYCLE"] != DBNull.Value)
                    {
                        data.CYCLE = (string)iData["CYCLE"];
                    }
                    if (iData["COMPANYCODE"] != DBNull.Value)
                    {
                        data.COMPANYCODE = (string)iData["COMPANYCODE"];
                    }
                    if (iData["RANK"] != DBNull.Value)
                    {
                        // Unboxing to long succeeds only if the provider returns a 64-bit integer
                        // for RANK; an int column would throw InvalidCastException here.
                        data.RANK = (long)iData["RANK"];
                    }
                    lstData.Add(data);
				}
			}
			catch (Exception ex)
			{
				// Any failure propagates to the caller; the finally block still closes the reader
				// and any owned connection first.
				throw ex;
			}
			finally
			{
				dal = null;
				// The reader is closed before the connection so the connection is not closed under
				// an open reader.
				if (iData != null)
					iData.Close();
				// Only the call that opened the connection closes it and clears zo, so the next
				// call starts from the same unset state.
				if (bStatus)
				{
					zo.CloseConnection();
					zo = null;
				}
			}
            return lstData;
		}
        /// <summary>
        /// Works the same way as the range-limited loader but over the whole batch, and also reads
        /// overtime hours and amount. It does not read RANK and does not replace an empty section
        /// with "NONE".
        /// </summary>
        public List<Casual> LoadAllDataByBatchNo(Casual casualObj, AccessToken accesstoken)
        {
            DbToken dbt = MiscBAL.initsqlserverDbToken(accesstoken);
            CasualDAL dal = new CasualDAL();
            DataTable dt = new DataTable();
            List<Casual> lstData = new List<Casual>();
            IDataReader iData = null;
            bool bStatus = false;
            try
            {
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                if (zo == null)
                {
                    bStatus = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbt);
                }

                iData = dal.LoadAllDataByBatchNo(casualObj, zo);
                while (iData.Read())
                {
                    Casual data = new Casual();

                    if (iData["EMPCODE"] != DBNull.Value)
                    {
                        data.EMPCODE = (string)iData["EMPCODE"];
                    }

                    if (iData["EMPNAME"] != DBNull.Value)
                    {
                        data.EMPNAME = (string)iData["EMPNAME"];
                    }
                    if (iData["PDATE"] != DBNull.Value)
                    {
                        data.PDATE = (DateTime)iData["PDATE"];
                    }
                    if (iData["PERIOD"] != DBNull.Value)
                    {
                        data.PERIOD = (string)iData["PERIOD"];
                    }

                    if (iData["BATCHNO"] != DBNull.Value)
                    {
                        data.BATCHNO = (string)iData["BATCHNO"];
                    }

                    if (iData["ID"] != DBNull.Value)
                    {
                        data.ID = (int)iData["ID"];
                    }
                    if (iData["VOUCHER"] != DBNull.Value)
                    {
                        data.VOUCHER = (string)iData["VOUCHER"];
                    }
                    if (iData["DEPARTMENT_CODE"] != DBNull.Value)
                    {
                        data.DEPARTMENT_CODE = (string)iData["DEPARTMENT_CODE"];
                    }
                    if (iData["DEPARTMENT_CODE_DESC"] != DBNull.Value)
                    {
                        data.DEPARTMENT_CODE_DESC = (string)iData["DEPARTMENT_CODE_DESC"];
                    }
                    if (iData["RATE"] != DBNull.Value)
                    {
                        data.RATE = Convert.ToDouble(iData["RATE"]);
                    }
                    if (iData["HOUR"] != DBNull.Value)
                    {
                        data.HOUR = Convert.ToDouble(iData["HOUR"]);
                    }
                    if (iData["AMOUNT"] != DBNull.Value)
                    {
                        data.AMOUNT = Convert.ToDouble(iData["AMOUNT"]);
                    }

                    if (iData["ALLOW_CODE1"] != DBNull.Value)
                    {
                        data.ALLOW_CODE1 = (string)iData["ALLOW_CODE1"];
                    }
                    if (iData["ALLOW_CODE2"] != DBNull.Value)
                    {
                        data.ALLOW_CODE2 = (string)iData["ALLOW_CODE2"];
                    }
                    if (iData["ALLOW_CODE3"] != DBNull.Value)
                    {
                        data.ALLOW_CODE3 = (string)iData["ALLOW_CODE3"];
                    }
                    if (iData["ALLOW_CODE4"] != DBNull.Value)
                    {
                        data.ALLOW_CODE4 = (string)iData["ALLOW_CODE4"];
                    }
                    if (iData["ALLOW_CODE5"] != DBNull.Value)
                    {
                        data.ALLOW_CODE5 = (string)iData["ALLOW_CODE5"];
                    }
                    if (iData["ALLOW_CODE1_DESC"] != DBNull.Value)
                    {
                        data.ALLOW_CODE1_DESC = (string)iData["ALLOW_CODE1_DESC"];
                    }
                    if (iData["ALLOW_CODE2_DESC"] != DBNull.Value)
                    {
                        data.ALLOW_CODE2_DESC = (string)iData["ALLOW_CODE2_DESC"];
                    }
                    if (iData["ALLOW_CODE3_DESC"] != DBNull.Value)
                    {
                        data.ALLOW_CODE3_DESC = (string)iData["ALLOW_CODE3_DESC"];
                    }
                    if (iData["ALLOW_CODE4_DESC"] != DBNull.Value)
                    {
                        data.ALLOW_CODE4_DESC = (string)iData["ALLOW_CODE4_DESC"];
                    }
                    if (iData["ALLOW_CODE5_DESC"] != DBNull.Value)
                    {
                        data.ALLOW_CODE5_DESC = (string)iData["ALLOW_CODE5_DESC"];
                    }

                    if (iData["AMOUNT1"] != DBNull.Value)
                    {
                        data.AMOUNT1 = Convert.ToDouble(iData["AMOUNT1"]);
                    }
                    if (iData["AMOUNT2"] != DBNull.Value)
                    {
                        data.AMOUNT2 = Convert.ToDouble(iData["AMOUNT2"]);
                    }
                    if (iData["AMOUNT3"] != DBNull.Value)
                    {
                        data.AMOUNT3 = Convert.ToDouble(iData["AMOUNT3"]);
                    }
                    if (iData["AMOUNT4"] != DBNull.Value)
                    {
                        data.AMOUNT4 = Convert.ToDouble(iData["AMOUNT4"]);
                    }
                    if (iData["AMOUNT5"] != DBNull.Value)
                    {
                        data.AMOUNT5 = Convert.ToDouble(iData["AMOUNT5"]);
                    }
                    if (iData["TOTAL_AMOUNT"] != DBNull.Value)
                    {
                        data.TOTAL_AMOUNT = Convert.ToDouble(iData["TOTAL_AMOUNT"]);
                    }

                    // OTHOURS and OTAMOUNT are read only by this loader, so its query must return
                    // both columns.
                    if (iData["OTHOURS"] != DBNull.Value)
                    {
                        data.OTHOURS = Convert.ToDouble(iData["OTHOURS"]);
                    }
                    if (iData["OTAMOUNT"] != DBNull.Value)
                    {
                        data.OTAMOUNT = Convert.ToDouble(iData["OTAMOUNT"]);
                    }

                    // Unlike the ranged loader, empty section values are kept as they arrive here.
                    if (iData["SECTION_CODE"] != DBNull.Value)
                    {
                        data.SECTION_CODE = (string)iData["SECTION_CODE"];
                    }
                    if (iData["SECTION_CODE_DESC"] != DBNull.Value)
                    {
                        data.SECTION_CODE_DESC = (string)iData["SECTION_CODE_DESC"];
                    }

                    if (iData["CYCLE"] != DBNull.Value)
                    {
                        data.CYCLE = (string)iData["CYCLE"];
                    }
                    if (iData["COMPANYCODE"] != DBNull.Value)
                    {
                        data.COMPANYCODE = (string)iData["COMPANYCODE"];
                    }
                    
                    lstData.Add(data);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (iData != null)
                    iData.Close();

                if (bStatus)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return lstData;
        }
        /// <summary>
        /// Saves each row of listObj, updating rows with a positive ID and inserting the rest.
        /// listOldObj is read at the same index as listObj for every updated row, so it must hold
        /// the prior values in matching order.
        /// </summary>
        public void SaveCasualData(List<Casual> listObj, List<Casual> listOldObj, AccessToken accesstoken)
        {
            DbToken dbt = MiscBAL.initsqlserverDbToken(accesstoken);

            CasualDAL dal = new CasualDAL();
            DataTable dt = new DataTable();

            Boolean bStatus = false;
            Casual originalData = new Casual();
            try
            {
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                if (zo == null)
                {
                    bStatus = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbt);
                    // The transaction starts only when this method opened the connection. When
                    // reusing a caller's zo, commit and rollback are left to that caller.
                    zo.TransBegin();
                }

                // The audit methods see zo already set, so they write their rows on this
                // connection and inside this transaction rather than opening their own.
                for (int i = 0; i < listObj.Count; i++)
                {
                    // Builds a quote-separated list of employee codes. For codes A1 and B2
                    // appended to an empty start, the text becomes A1','B2',' and trimming the
                    // last three characters later gives A1','B2.
                    originalData.EMPCODE = originalData.EMPCODE + listObj[i].EMPCODE + "','";
                    // A positive ID marks a row that already exists; zero or a negative ID is
                    // treated as new.
                    if (listObj[i].ID > 0)
                    {
                        // Auditing runs before the update, while old and new values are both at
                        // hand in memory.
                        AuditUpdateCasual(listObj[i], listOldObj[i], accesstoken);
                        dal.Update(listObj[i], zo);
                    }
                    else
                    {
                        // The insert is written first and its audit rows follow; a failure in
                        // either rolls back both when this method owns the transaction.
                        dal.Insert(listObj[i], zo);
                        AuditInsertCasual(listObj[i], accesstoken);
                    }
                }

                // Update table person_casual from person for CompanyCode criteria
                if (originalData.EMPCODE != string.Empty)
                {
                    // Removes the trailing "','" (three characters) that the loop appends after
                    // the last code.
                    if (originalData.EMPCODE != string.Empty) originalData.EMPCODE = originalData.EMPCODE.Substring(0, originalData.EMPCODE.Length - 3);
                    // Period and batch are taken from the first row, so every row in one save is
                    // expected to share them.
                    originalData.PERIOD = listObj[0].PERIOD;
                    originalData.BATCHNO = listObj[0].BATCHNO;
                    // Company codes are refreshed once for all saved employees, after every insert
                    // and update in the loop.
                    dal.UpdateCompanyCodeByEmpNo(originalData, zo);
                }
                // Committing here makes the rows, their audit entries and the company-code refresh
                // succeed or fail together.
                if (bStatus)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rollback happens only on a transaction this method began. The caller receives a
                // new Exception carrying just the original message.
                if (bStatus) zo.TransRollback();
                throw new Exception(ex.Message);
            }
            finally
            {
                dal = null;
                if (bStatus)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
        /// <summary>
        /// Writes one audit row per non-empty field of a newly inserted casual record, covering up
        /// to 17 fields. It can run alone with its own transaction or inside SaveCasualData's
        /// transaction.
        /// </summary>
        public void AuditInsertCasual(Casual obj, AccessToken accesstoken)
        {
            DbToken dbt = MiscBAL.initsqlserverDbToken(accesstoken);
            Boolean status = false;

            try
            {
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                // status plays the same ownership role as bStatus elsewhere, so a shared
                // transaction is neither committed nor closed here.
                if (zo == null)
                {
                    status = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(dbt);
                    zo.TransBegin();
                }

                // Each index from 0 to 16 selects exactly one field name and value, so each pass
                // yields at most one audit row.
                for (int i = 0; i < 17; i++)
                {
                    AuditDAL dal = new AuditDAL();
                    Audit auditObj = new Audit();

                    if (i == 0)
                    {
                        auditObj.NewValue = obj.EMPCODE;
                        auditObj.FieldName = "EMPCODE";
                    }
                    if (i == 1)
                    {
                        auditObj.NewValue = obj.BATCHNO;
                        auditObj.FieldName = "BATCHNO";
                    }
                    if (i == 2)
                    {
                        auditObj.NewValue = obj.VOUCHER;
                        auditObj.FieldName = "VOUCHER";
                    }
                    if (i == 3)
                    {
                        auditObj.NewValue = obj.DEPARTMENT_CODE;
                        auditObj.FieldName = "DEPARTMENT_CODE";
                    }
                    if (i == 4)
                    {
                        auditObj.NewValue = obj.SECTION_CODE;
                        auditObj.FieldName = "SECTION_CODE";
                    }
                    if (i == 5)
                    {
                        auditObj.NewValue = obj.RATE.ToString();
                        auditObj.FieldName = "RATE";
                    }
                    if (i == 6)
                    {
                        auditObj.NewValue = obj.HOUR.ToString();
                        auditObj.FieldName = "HOUR";
                    }
                    if (i == 7)
                    {
                        auditObj.NewValue = obj.ALLOW_CODE1;
                        auditObj.FieldName = "ALLOW_CODE1";
                    }
                    if (i == 8)
                    {
                        auditObj.NewValue = obj.ALLOW_CODE2;
                        auditObj.FieldName = "ALLOW_CODE2";
                    }
                    if (i == 9)
                    {
                        auditObj.NewValue = obj.ALLOW_CODE3;
                        auditObj.FieldName = "ALLOW_CODE3";
                    }
                    if (i == 10)
                    {
                        auditObj.NewValue = obj.ALLOW_CODE4;
                        auditObj.FieldName = "ALLOW_CODE4";
                    }
                    if (i == 11)
                    {
                        auditObj.NewValue = obj.ALLOW_CODE5;
                        auditObj.FieldName = "ALLOW_CODE5";
                    }
                    if (i == 12)
                    {
                        auditObj.NewValue = obj.AMOUNT1.ToString();
                        auditObj.FieldName = "AMOUNT1";
                    }
                    if (i == 13)
                    {
                        auditObj.NewValue = obj.AMOUNT2.ToString();
                        auditObj.FieldName = "AMOUNT2";
                    }
                    if (i == 14)
                    {
                        auditObj.NewValue = obj.AMOUNT3.ToString();
                        auditObj.FieldName = "AMOUNT3";
                    }
                    if (i == 15)
                    {
                        auditObj.NewValue = obj.AMOUNT4.ToString();
                        auditObj.FieldName = "AMOUNT4";
                    }
                    if (i == 16)
                    {
                        auditObj.NewValue = obj.AMOUNT5.ToString();
                        auditObj.FieldName = "AMOUNT5";
                    }

                    // Blank values and a zero are skipped. For example, RATE 12.5 becomes "12.5"
                    // and is recorded, while an AMOUNT3 of 0 becomes "0" and writes nothing.
                    if (auditObj.NewValue.Trim() == string.Empty || auditObj.NewValue.Trim() == "0")
                    {
                        // do nothing !!!!!
                    }
                    else
                    {
                        auditObj.Operation = "INSERT";
                        auditObj.Description = "CASUAL";
                        // Each audit row gets its own local timestamp, so rows from one insert may
                        // differ slightly in time.
                        auditObj.TranStamp = DateTime.Now;
                        auditObj.User.UserID = accesstoken.User.UserID;
                        auditObj.Empno = obj.EMPCODE;
                        auditObj.Period.Value = obj.PERIOD;
                        auditObj.Cycle.Code = obj.CYCLE;
                        auditObj.TableName = "CASUAL";
                        dal.InsertWithEmpNo(auditObj, zo, false);
                    }
                }

                // Commits only a transaction begun above; when called from SaveCasualData, these
                // rows are committed later along with the casual rows.
                if (status)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // An owned transaction is rolled back so that no partial set of audit rows
                // remains.
                if (status)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                // The owned connection is closed and zo reset so later calls on this instance open
                // afresh.
                if (status)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }



    }
}
