/*
 * Reads and writes payroll statutory settings: per-company statutory code values, EPF age bands
 * and rates, SOCSO wage bands, SDF limits, PAYPARA1 settings and income tax brackets, along with
 * the _for_ddl lists and the company-code IN fragments. Each method turns its access token into a
 * DbToken, calls a DAL class on the connection held in the inherited conn field, and maps the
 * returned DataTable rows into business objects or hands the table back. Write methods begin a
 * transaction only when they opened the connection themselves, so commit and rollback on a
 * borrowed connection belong to the caller. Income tax writes call UpdateAudit while conn is still
 * set, so the audit rows are written in the same transaction as the change.
 */
using System;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using System.Reflection;
using Lorrerex.Misc;
using ObjectLayer;
using System.ServiceModel;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.Class.BO.Payroll;

namespace Lorrerex.eSolution.ePayroll.BAL
{
	/// <summary>
	/// Most methods share one connection rule. If conn is already set, the method uses it and
	/// leaves it open. If conn is null, the method opens a DbConnect into conn, and its finally
	/// block closes it and sets conn back to null. The _for_ddl, Various_Fields and GetCompanyIn
	/// methods always open a fresh connection into conn. Because conn is instance state, calls on
	/// one instance that overlap in time would work on, and could close, the same connection.
	/// </summary>
	public class StatutoryBAL : BaseBAL, EpayrollServiceLibrary.IStatutoryBAL
    {
		public StatutoryBAL() : base() { }
		public StatutoryBAL(DbConnect dbconnect) : base(dbconnect) { }
		#region Statutory Rate
		/// <summary>
		/// Seeds Statutory rows for a country that has none yet. It loads the country's companies
		/// and statutory codes, and for each code without rows it inserts one row per company with
		/// TransValue "0". For example, three codes and two companies give six inserts. A code that
		/// already has rows gets the label update call instead.
		/// </summary>
		public void CheckCompanyAndUpdateStatutory(Country country, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = null;
            CompanyDAL dal = new CompanyDAL();
            Statutory obj = new Statutory();
            StatutoryCodeDAL dalstatcode = new StatutoryCodeDAL();
            StatutoryDAL dalstat = new StatutoryDAL();
            DataTable Outdt = null;
            // A single obj is reused for every DAL call. Its country is set once here, and the
            // code, description and company code are overwritten inside the loops, so each call
            // sees the values set just before it.
            obj.StatutoryCode.Country = country;
            bool isNewConn = false;
            try
            {
                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.OpenConnection(dbtoken);
                }
                // The whole seeding is gated on a zero count, so the method does nothing for a
                // country that already has any Statutory row.
                if (dalstat.CountryCount(obj.StatutoryCode.Country, conn) == 0)
                {
					// Outdt holds one row per company of the country, with its COMPANYCODE column
					// read below. dt holds the country's statutory codes, with CODE and CODEDESC
					// read below.
					Outdt = dal.LoadCodebyCountry(obj.StatutoryCode.Country, conn);
					dt = dalstatcode.LoadbyCountry(obj.StatutoryCode.Country, conn);
					for (int j = 0; j < dt.Rows.Count; j++)
					{
						obj.StatutoryCode.Code = dt.Rows[j]["CODE"].ToString();
						obj.StatutoryCode.Description = dt.Rows[j]["CODEDESC"].ToString();
						// Only a count of zero for this country and code leads to inserts.
						// Otherwise the existing rows are passed to the label update.
						if (dalstat.CountryandStatutoryCodeCount(obj,conn) == 0)
						{
							// New rows start with the text "0" as their TransValue. LoadbyCompany
							// later reads that value back as text.
							obj.TransValue = "0";
							//number of rows = number of companies
							for (int a = 0; a < Outdt.Rows.Count; a++)
							{
								// Trailing and leading spaces in the stored company code are
								// trimmed before the insert.
								obj.Company.Code = Outdt.Rows[a]["COMPANYCODE"].ToString().Trim();
								dalstat.Insert(obj, conn);
							}
						}
						else
						{
							// Called with obj carrying this row's CODE and CODEDESC, together with
							// the country set above.
							dalstat.UpdateLabelNamebyTransTypeandCountry(obj, conn);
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
                dal = null;
                obj = null;
                dalstatcode = null;
                dalstat = null;
                Outdt = null;
                // Only a connection opened by this call is closed here. A conn set by the caller
                // stays open for its next use.
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }
        /// <summary>
        /// Appends one Statutory per returned row to company.Statutory without clearing the list
        /// first, so calling it twice on the same Company lists each code twice. Each entry takes
        /// its country from company.CompanyCountry, and its ControlName is set to the statutory
        /// code.
        /// </summary>
        public void LoadbyCompany(ref Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            StatutoryDAL dal = new StatutoryDAL();
            bool isNewConn = false;
            try
            {
                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.OpenConnection(dbtoken);
                }
                DataTable dt = dal.LoadbyCompany(company, conn);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Statutory obj = new Statutory(company);
                    obj.StatutoryCode.Country = company.CompanyCountry.Country;
                    // int.Parse throws FormatException when ID is not an integer string. A DBNull
                    // ID turns into an empty string and fails the same way, which ends the whole
                    // load.
                    obj.StatutoryCode.ID = int.Parse(dt.Rows[i]["ID"].ToString());
                    obj.StatutoryCode.Code = dt.Rows[i]["Code"].ToString();
                    obj.ControlName = obj.StatutoryCode.Code;
                    obj.StatutoryCode.Description = dt.Rows[i]["CodeDesc"].ToString();
                    // TransValue is kept as the stored text; no number parsing is done here.
                    obj.TransValue = dt.Rows[i]["TransValue"].ToString();
					company.Statutory.Add(obj);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }
        /// <summary>
        /// Fills statutory.TransValue from the first matching row, or sets it to an empty string
        /// when the DAL returns no rows. No other field of statutory is changed.
        /// </summary>
        public void LoadTransValuebyCompanyandStatutoryCode(ref Statutory statutory, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isNewConn = false;
            StatutoryDAL dal = new StatutoryDAL();
            try
            {
                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.OpenConnection(dbtoken);
                }
                DataTable dt = dal.LoadTransValuebyCompanyandStatutoryCode(statutory, conn);
                if (dt.Rows.Count > 0)
                {
                    statutory.TransValue = dt.Rows[0]["TransValue"].ToString();
                }
                else
                {
                    statutory.TransValue = "";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }
        /// <summary>
        /// Saves each entry of company.Statutory, updating only values that differ from the stored
        /// ones and writing one Audit row per change. When this call opens the connection, the
        /// whole list is one transaction. A missing row then throws, and every update and audit
        /// made before it is rolled back.
        /// </summary>
        public void UpdateTransValuebyCompanyandStatutoryCodeandCountry(Company company, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            StatutoryDAL dal = new StatutoryDAL();
            AuditDAL dalaudit = new AuditDAL();
            DataTable dt;
            bool isNewConn = false;
            try
            {
                // The token's IsEncrypt flag is also copied onto a borrowed connection, so the
                // flag follows the current caller.
                if (conn != null)
                    conn.IsEncrypt = accesstoken.IsEncrypt;

                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.IsEncrypt = accesstoken.IsEncrypt;
                    conn.OpenConnection(dbtoken);
                    // The transaction is begun only with a new connection, matching the commit and
                    // rollback guarded by isNewConn below.
                    conn.TransBegin();
                }
                for (int i = 0; i < company.Statutory.Count; i++)
                {
                    Audit objaudit = new Audit();

                    // The stored row is read before any change. Its TransValue becomes the audit's
                    // old value, and its ID becomes the audited RowID.
                    dt = dal.LoadTransValuebyCompanyandStatutoryCode(company.Statutory[i], conn);
                    if (dt.Rows.Count > 0)
                    {
                        objaudit.OldValue = dt.Rows[0]["TransValue"].ToString();
                        objaudit.NewValue = company.Statutory[i].TransValue;
                        // Values are compared as trimmed text. So " 5" and "5" count as equal, and
                        // neither an update nor an audit row happens. "5" against "5.0" counts as
                        // a change.
                        if (objaudit.OldValue.Trim() != objaudit.NewValue.Trim())
                        {
                            // The update and the audit insert run on the same conn, so with an
                            // owned transaction either both are kept or neither is.
                            dal.UpdateTransValuebyTransTypeandCompanyandCountry(company.Statutory[i], conn);
                            objaudit.RowID = dt.Rows[0]["ID"].ToString();
                            objaudit.TableName = "Statutory";
                            // The statutory code is put in brackets after the field name, for
                            // example "TransValue [ABC]" for code ABC, so audit rows for different
                            // codes can be told apart.
                            objaudit.FieldName = "TransValue [" + company.Statutory[i].StatutoryCode.Code + "]";
                            objaudit.Operation = "Update";
                            objaudit.Description = "UpdateTransValuebyCompanyandStatutoryCodeandCountry";
                            objaudit.User.UserID = accesstoken.User.UserID;
                            objaudit.TranStamp = DateTime.Now;
                            dalaudit.Insert(objaudit, conn);
                        }
                    }
                    else
                    {
                        // A row that is not found stops the loop, and the entries after it are not
                        // processed.
                        throw new Exception("Row to be updated was not found");
                    }
                }
                // Commit happens only when this call began the transaction. With a caller's conn,
                // the changes wait on whatever transaction the caller holds.
                if (isNewConn == true)
                {
                    conn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isNewConn == true)
                {
                    conn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dal = null;
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }
        #endregion
        /// <summary>
        /// Returns one Statutory per row of the age-type query, with only AgeType filled. param is
        /// passed to the DAL unchanged.
        /// </summary>
        public List<Statutory> LoadListddlAge(AccessToken accesstoken, Dictionary<string, object> param)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
			bool isNewConn = false;
			try
			{
				if (conn == null)
				{
					isNewConn = true;
					conn = new DbConnect();
					conn.OpenConnection(dbtoken);
				}
				DataTable dt = dal.LoadddlAge(accesstoken, conn, param);
                // A non-empty conn.ErrMsg is raised as an exception before any row is read, so a
                // query that left an error message yields no list.
                if (!string.IsNullOrEmpty(conn.ErrMsg))
                {
                    throw new Exception(conn.ErrMsg);
                }
                List<Statutory> list = new List<Statutory>();
                foreach (DataRow row in dt.Rows)
                {
                    Statutory eml = new Statutory();
                    // EPF_AGE_TYPE must hold an integer. int.Parse throws on an empty or DBNull
                    // value, and the whole call then fails.
                    eml.AgeType = int.Parse(row["EPF_AGE_TYPE"].ToString());
                    list.Add(eml);
                }
                return list;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (isNewConn == true)
				{
					conn.CloseConnection();
					conn = null;
				}
				dal = null;
			}
        }

		/// <summary>
		/// Works like LoadListddlAge, except that CLASSNAME is passed to the DAL's LoadddlAge
		/// overload.
		/// </summary>
		public List<Statutory> LoadListddlAgeByClassName(AccessToken accesstoken, Dictionary<string, object> param, string CLASSNAME)
		{
			DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
			DataSet ds = new DataSet();
			Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
			bool isNewConn = false;
			try
			{
				if (conn == null)
				{
					isNewConn = true;
					conn = new DbConnect();
					conn.OpenConnection(dbtoken);
				}
				DataTable dt = dal.LoadddlAge(accesstoken, conn, param, CLASSNAME);
				if (!string.IsNullOrEmpty(conn.ErrMsg))
				{
					throw new Exception(conn.ErrMsg);
				}
				List<Statutory> list = new List<Statutory>();
				foreach (DataRow row in dt.Rows)
				{
					Statutory eml = new Statutory();
					eml.AgeType = int.Parse(row["EPF_AGE_TYPE"].ToString());
					list.Add(eml);
				}
				return list;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (isNewConn == true)
				{
					conn.CloseConnection();
					conn = null;
				}
				dal = null;
			}
		}
		/// <summary>
		/// Loads the EPF rows for AGERANGE and param. Each row yields a Statutory with the EPF_DESC
		/// text, the AGE_FROM to AGE_TO range, the SALARY_TO1 bound and the EMP_EE1, EMP_ER1,
		/// EMP_EE2 and EMP_ER2 values.
		/// </summary>
		public List<Statutory> LoadEPF(AccessToken accesstoken, string AGERANGE, Dictionary<string, object> param)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
			bool isNewConn = false;
			try
			{
				if (conn == null)
				{
					isNewConn = true;
					conn = new DbConnect();
					conn.OpenConnection(dbtoken);
				}
				DataTable dt = dal.LoadEPF(accesstoken, conn, AGERANGE , param);
                if (!string.IsNullOrEmpty(conn.ErrMsg))
                {
                    throw new Exception(conn.ErrMsg);
                }
                List<Statutory> list = new List<Statutory>();
                foreach (DataRow row in dt.Rows)
                {
                    Statutory eml = new Statutory();
                        eml.DESCRIPTION = row["EPF_DESC"].ToString();
                        // double.Parse uses the current culture's number format, so "1.5" can fail
                        // or read differently under a culture that uses a comma as the decimal
                        // separator. An empty or DBNull column throws FormatException.
                        eml.AGEFROM = double.Parse(row["AGE_FROM"].ToString());
                        eml.AGETO = double.Parse(row["AGE_TO"].ToString());
                        eml.SALARY1 = double.Parse(row["SALARY_TO1"].ToString());
                        eml.EMPEE1 = double.Parse(row["EMP_EE1"].ToString());
                        eml.EMPER1 = double.Parse(row["EMP_ER1"].ToString());
                        eml.EMPEE2 = double.Parse(row["EMP_EE2"].ToString());
                        eml.EMPER2 = double.Parse(row["EMP_ER2"].ToString());
                    list.Add(eml);
                }
                return list;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (isNewConn == true)
				{
					conn.CloseConnection();
					conn = null;
				}
                dal = null; 
			}
        }
        /// <summary>
        /// Loads the SDF values for PERIOD. The SDF column goes to HRDP, SDF_MAX goes to MAXSALARY,
        /// and SDF_MIN goes to MINCONTRI. Update sends these three properties back only through its
        /// "EPF" branch.
        /// </summary>
        public List<Statutory> LoadSDF(AccessToken accesstoken, string PERIOD)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
            bool isNewConn = false;
            try
            {
                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.OpenConnection(dbtoken);
                }
                DataTable dt = dal.LoadSDF(accesstoken, conn, PERIOD);
                if (!string.IsNullOrEmpty(conn.ErrMsg))
                {
                    throw new Exception(conn.ErrMsg);
                }
                List<Statutory> list = new List<Statutory>();
                foreach (DataRow row in dt.Rows)
                {
                    Statutory eml = new Statutory();
                    eml.HRDP = double.Parse(row["SDF"].ToString());
                    eml.MAXSALARY = double.Parse(row["SDF_MAX"].ToString());
                    eml.MINCONTRI = double.Parse(row["SDF_MIN"].ToString());
                    list.Add(eml);
                }
                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
                dal = null;
            }
        }
        /// <summary>
        /// Copies PCB_BY_FORMULA and CP39_IN_NETT_TAX_AMT as text into PCB_BY_FORMULA and
        /// INCLUDECODE. Like the SDF values, Update writes them back only through its "EPF" branch.
        /// </summary>
        public List<Statutory> LoadPAYPARA1(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
			bool isNewConn = false;
			try
			{
				if (conn == null)
				{
					isNewConn = true;
					conn = new DbConnect();
					conn.OpenConnection(dbtoken);
				}
				DataTable dt = dal.LoadPaypara1(accesstoken, conn);
                if (!string.IsNullOrEmpty(conn.ErrMsg))
                {
                    throw new Exception(conn.ErrMsg);
                }
                List<Statutory> list = new List<Statutory>();
                foreach (DataRow row in dt.Rows)
                {
                    Statutory eml = new Statutory();
                    eml.PCB_BY_FORMULA = row["PCB_BY_FORMULA"].ToString();
                    eml.INCLUDECODE = row["CP39_IN_NETT_TAX_AMT"].ToString();
                    list.Add(eml);
                }
                return list;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (isNewConn == true)
				{
					conn.CloseConnection();
					conn = null;
				}
                dal = null; 
			}
        }
        /// <summary>
        /// Returns the SOCSO bands. Each row keeps its ID, the WAGES_FROM to WAGES_TO range, and
        /// the TYPE1_ER, TYPE1_EE, TYPE2_ER and TYPE3_ER amounts. Update's "SOCSO" branch sends
        /// these same fields back, ID included, one band at a time.
        /// </summary>
        public List<Statutory> LoadSocso(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
			bool isNewConn = false;
			try
			{
				if (conn == null)
				{
					isNewConn = true;
					conn = new DbConnect();
					conn.OpenConnection(dbtoken);
				}
				DataTable dt = dal.LoadSocso(accesstoken, conn);
                if (!string.IsNullOrEmpty(conn.ErrMsg))
                {
                    throw new Exception(conn.ErrMsg);
                }
                List<Statutory> list = new List<Statutory>();
                foreach (DataRow row in dt.Rows)
                {
                    Statutory eml = new Statutory();
                        // ID goes through int.Parse and the amounts through double.Parse, so one
                        // non-numeric or empty column fails the whole load.
                        eml.ID = int.Parse(row["ID"].ToString());
                        eml.WAGES_FROM = double.Parse(row["WAGES_FROM"].ToString());
                        eml.WAGES_TO = double.Parse(row["WAGES_TO"].ToString());
                        eml.TYPE1_ER = double.Parse(row["TYPE1_ER"].ToString());
                        eml.TYPE1_EE = double.Parse(row["TYPE1_EE"].ToString());
                        eml.TYPE2_ER = double.Parse(row["TYPE2_ER"].ToString());
                        eml.TYPE3_ER = double.Parse(row["TYPE3_ER"].ToString());
                    list.Add(eml);
                }
                return list;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (isNewConn == true)
				{
					conn.CloseConnection();
					conn = null;
				}
                dal = null; 
			}
        }
		/// <summary>
		/// Works like LoadEPF, but passes CLASSNAME to the DAL and also fills EPFCLASS from
		/// EPF_CLASS, which Update copies back.
		/// </summary>
		public List<Statutory> LoadEPFByClassName(AccessToken accesstoken, string AGERANGE, Dictionary<string, object> param, string CLASSNAME)
		{
			DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
			DataSet ds = new DataSet();
			Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
			bool isNewConn = false;
			try
			{
				if (conn == null)
				{
					isNewConn = true;
					conn = new DbConnect();
					conn.OpenConnection(dbtoken);
				}
				DataTable dt = dal.LoadEPF(accesstoken, conn, AGERANGE, param, CLASSNAME);
				if (!string.IsNullOrEmpty(conn.ErrMsg))
				{
					throw new Exception(conn.ErrMsg);
				}
				List<Statutory> list = new List<Statutory>();
				foreach (DataRow row in dt.Rows)
				{
					Statutory eml = new Statutory();
					eml.DESCRIPTION = row["EPF_DESC"].ToString();
					eml.AGEFROM = double.Parse(row["AGE_FROM"].ToString());
					eml.AGETO = double.Parse(row["AGE_TO"].ToString());
					eml.SALARY1 = double.Parse(row["SALARY_TO1"].ToString());
					eml.EMPEE1 = double.Parse(row["EMP_EE1"].ToString());
					eml.EMPER1 = double.Parse(row["EMP_ER1"].ToString());
					eml.EMPEE2 = double.Parse(row["EMP_EE2"].ToString());
					eml.EMPER2 = double.Parse(row["EMP_ER2"].ToString());
					eml.EPFCLASS = row["EPF_CLASS"].ToString();
					list.Add(eml);
				}
				return list;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (isNewConn == true)
				{
					conn.CloseConnection();
					conn = null;
				}
				dal = null;
			}
		}
		/// <summary>
		/// Writes statutory settings back, with TABLENAME choosing what is written. "EPF" sends one
		/// combined object built from listobj[0] only, so the EPF, SDF and PAYPARA1 values must all
		/// sit on the first element. "SOCSO" sends one update per element. Any other name writes
		/// nothing, but an owned transaction is still committed. An empty list with "EPF" throws
		/// ArgumentOutOfRangeException, which rolls back an owned transaction.
		/// </summary>
		public void Update(List<Statutory> listobj, AccessToken accesstoken, string TABLENAME, string PERIOD)
        {
            Statutory obj = new Statutory();
            StatutoryDAL dal = new StatutoryDAL();
            bool isNewConn = false;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
                if (conn != null)
                    conn.IsEncrypt = accesstoken.IsEncrypt;

                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.IsEncrypt = accesstoken.IsEncrypt;
                    conn.OpenConnection(dbtoken);
                    conn.TransBegin();
                }
                // TABLENAME is compared exactly, so "epf" or " EPF" matches neither branch. A null
                // TABLENAME throws NullReferenceException at ToString.
                if (TABLENAME.ToString() == "EPF")
                {
                    // A fresh object is filled field by field, so the DAL receives the EPF, SDF
                    // and PAYPARA1 properties of the first element together in one call.
                    obj = new Statutory();
                    obj.SALARY1 = listobj[0].SALARY1;
                    obj.EMPER2 = listobj[0].EMPER2;
                    obj.EMPER1 = listobj[0].EMPER1;
                    obj.EMPEE2 = listobj[0].EMPEE2;
                    obj.EMPEE1 = listobj[0].EMPEE1;
                    obj.AgeType = listobj[0].AgeType;
                    obj.DESCRIPTION = listobj[0].DESCRIPTION;
                    obj.AGEFROM = listobj[0].AGEFROM;
                    obj.AGETO = listobj[0].AGETO;
                    obj.EPFCLASS = listobj[0].EPFCLASS;
                    obj.HRDP = listobj[0].HRDP;
                    obj.MAXSALARY = listobj[0].MAXSALARY;
                    obj.MINCONTRI = listobj[0].MINCONTRI;
                    obj.PCB_BY_FORMULA = listobj[0].PCB_BY_FORMULA;
                    obj.INCLUDECODE = listobj[0].INCLUDECODE;
                    dal.Update(obj, conn, TABLENAME, PERIOD, accesstoken);
                }
                else if (TABLENAME.ToString() == "SOCSO")
                {
                    // Each band is copied into a new object before its own DAL call. For example,
                    // three bands give three updates on the same connection, all in one
                    // transaction when this call opened it.
                    for (int a = 0; a < listobj.Count; a++)
                    {
                        obj = new Statutory();
                        obj.ID = listobj[a].ID;
                        obj.WAGES_FROM = listobj[a].WAGES_FROM;
                        obj.WAGES_TO = listobj[a].WAGES_TO;
                        obj.TYPE1_ER = listobj[a].TYPE1_ER;
                        obj.TYPE1_EE = listobj[a].TYPE1_EE;
                        obj.TYPE2_ER = listobj[a].TYPE2_ER;
                        obj.TYPE3_ER = listobj[a].TYPE3_ER;
                        dal.Update(obj, conn, TABLENAME, PERIOD, accesstoken);
                    }
                }
                if (isNewConn == true)
                {
                    conn.TransCommit();
                }
                // Setting listobj to null only clears this method's parameter; the caller's list
                // is unaffected.
                listobj = null;
            }
            catch (Exception ex)
            {
                if (isNewConn == true)
                {
                    conn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dal = null;
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }
#region Common ddl
        #region Income Tax Rates
        /// <summary>
        /// Returns the income tax rows as Cfund objects. If the DEFAULT tax refund setting has a
        /// row, one more Cfund is added at the end, carrying only the INCO_BY_MONTHLY_YTD value in
        /// CODE. Callers must treat that trailing element apart from the bracket rows, and it is
        /// present only when the setting table has at least one row.
        /// </summary>
        public List<Cfund> LoadAllIncomeTax(Cfund fund, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL dal = new Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL();
            List<Cfund> list = new List<Cfund>();
            Lorrerex.eSolution.ePayroll.DAL.PayPara1DAL dalpay = new Lorrerex.eSolution.ePayroll.DAL.PayPara1DAL();
            bool isNewConn = false;
            try
            {
                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.OpenConnection(dbtoken);
                }
                DataTable dt = dal.LoadAll(fund, conn);
                // The tax refund setting is always fetched for "DEFAULT", whatever fund holds, and
                // only its first row is used below.
                DataTable dtCompaniestaxrefund = dalpay.GetTaxRefundSetting("DEFAULT", conn);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Cfund data = new Cfund();
                    data.ID = Convert.ToInt32(dt.Rows[i]["ID"].ToString());
                    data.CAT = dt.Rows[i]["FORWHAT"].ToString();
                    data.FROM_SALARY = string.IsNullOrEmpty(dt.Rows[i]["FM_AMOUNT"].ToString())? 0 : Convert.ToDouble(dt.Rows[i]["FM_AMOUNT"].ToString());
                    data.TO_SALARY = string.IsNullOrEmpty(dt.Rows[i]["TO_AMOUNT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[i]["TO_AMOUNT"].ToString());
                    data.RATE = string.IsNullOrEmpty(dt.Rows[i]["_PERCENT"].ToString()) ? 0 : Convert.ToDouble(dt.Rows[i]["_PERCENT"].ToString());
                    data.Period.Year = dt.Rows[i]["YEAR"].ToString().Trim();
                    // For category PRT, the RATE number is turned into a Status label. For
                    // example, RATE 5 gives "[1] Married with one children". A RATE outside 0 to
                    // 7, or a fractional one, leaves Status unset.
                    if (data.CAT == "PRT")
                    {
                        if (data.RATE == 0) { data.Status = "[0] Single"; }
                        if (data.RATE == 1) { data.Status = "[1] Single with one children"; }
                        if (data.RATE == 2) { data.Status = "[2] Single with two children"; }
                        if (data.RATE == 3) { data.Status = "[3] Single with three children"; }
                        if (data.RATE == 4) { data.Status = "[0] Married without children"; }
                        if (data.RATE == 5) { data.Status = "[1] Married with one children"; }
                        if (data.RATE == 6) { data.Status = "[2] Married with two children"; }
                        if (data.RATE == 7) { data.Status = "[3] Married with three children"; }
                    }
                    list.Add(data);
                }
                //companies income tax refund setting
                if (dtCompaniestaxrefund != null && dtCompaniestaxrefund.Rows.Count > 0)
                {
                    // The setting value is trimmed and stored in CODE of a new Cfund. Its other
                    // fields keep the values a new Cfund starts with, and it is appended after
                    // every bracket row.
                    string taxrefundvalue = dtCompaniestaxrefund.Rows[0]["INCO_BY_MONTHLY_YTD"].ToString().Trim();
                    Cfund objtaxrefund = new Cfund();
                    objtaxrefund.CODE = taxrefundvalue;
                    list.Add(objtaxrefund);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
            return list;
        }
        /// <summary>
        /// Returns the 2024 income tax rows for Year and InCategory as the only table of a new
        /// DataSet, without mapping them.
        /// </summary>
        public DataSet LoadIncomeTax2024(string Year, string InCategory, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL dal = new Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL();
            DataSet ds = new DataSet();
            bool isNewConn = false;
            try
            {
                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.OpenConnection(dbtoken);
                }
                DataTable dt = dal.LoadAll2024(Year, InCategory,conn);
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                if (isNewConn == true)
                { conn.TransRollback(); }
                throw ex;
            }
            finally
            {
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Inserts one income tax row and its audit rows, in one transaction when this call opens
        /// the connection. Period and cycle are read from fund and passed to UpdateAudit, which
        /// finds conn already set and so writes on this same connection and transaction.
        /// </summary>
        public void InsertIncomeTax(Cfund fund, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL dal = new Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL();
            bool isNewConn = false;
            try
            {
                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.OpenConnection(dbtoken);
                    conn.TransBegin();
                }
                string period = fund.Period.Value;
                string cycle = fund.Cycle.Code;
                dal.Insert(fund, conn);
                // With "insert", UpdateAudit compares the new values against a fresh Cfund, so
                // only fields that differ from a new object's values get an audit row.
                this.UpdateAudit(fund, accesstoken,period,cycle,"insert");
                if (isNewConn == true)
                {
                    conn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isNewConn == true)
                {
                    conn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dal = null;
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }
        /// <summary>
        /// Saves a list of income tax rows. If the first element has an ID above 0, elements with
        /// an ID are audited and then updated, and elements without one are inserted and then
        /// audited. Otherwise only InsertDefaultIncomeTax runs, on the first element alone. Period
        /// and cycle for every audit come from the first element, and an empty list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void UpdateIncomeTax(List<Cfund> lstfund,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL dal = new Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL();
            bool isNewConn = false;
            try
            {
                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.OpenConnection(dbtoken);
                    conn.TransBegin();
                }
                // The first element alone chooses the path. For example, IDs [12, 0] update row 12
                // and insert the second element. IDs [0, 12] call InsertDefaultIncomeTax with the
                // first element and leave row 12 as it is.
                if (lstfund[0].ID > 0)
                {
                    string period = lstfund[0].Period.Value;
                    string cycle = lstfund[0].Cycle.Code;
                    for (int i = 0; i < lstfund.Count; i++)
                    {
                        if (lstfund[i].ID > 0)
                        {
                            // The audit runs before the update because UpdateAudit reads the
                            // stored row for its old values. After the update it would read the
                            // new values and log nothing.
                            UpdateAudit(lstfund[i], accesstoken, period, cycle, "update");
                            // Status "2024" sends the row to Update2024; any other Status uses
                            // Update.
                            if (lstfund[i].Status == "2024")
                                dal.Update2024(lstfund[i], conn);
                            else
                                dal.Update(lstfund[i], conn); //update Income Tax
                        }
                        else
                        {
                            // For a new row the insert comes first and the audit second, since the
                            // "insert" audit reads no stored row.
                            dal.Insert(lstfund[i], conn);
                            UpdateAudit(lstfund[i], accesstoken, period, cycle, "insert");
                        }
                    }
                }
                else
                {
                    dal.InsertDefaultIncomeTax(lstfund[0], conn);
                }
                if (isNewConn == true)
                {
                    conn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isNewConn == true)
                {
                    conn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                dal = null;
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }
        /// <summary>
        /// Audits and then deletes one income tax row. The audit must come first because
        /// UpdateAudit reads the row being deleted to record its old values. Period and cycle are
        /// read before any connection work, so a null Period or Cycle throws before anything is
        /// opened.
        /// </summary>
        public void DeleteIncomeTax(Cfund fund,AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL dal = new Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL();
            string period = fund.Period.Value;
            string cycle = fund.Cycle.Code;
            bool isNewConn = false;
            try
            {
                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.OpenConnection(dbtoken);
                    conn.TransBegin();
                }
                UpdateAudit(fund, accesstoken,period,cycle,"delete");
                dal.Delete(fund, conn);
                if (isNewConn == true)
                {
                    conn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }
        /// <summary>
        /// Writes one Audit row for each of FROM_SALARY, TO_SALARY and RATE whose value changed,
        /// using conn, so the rows join the caller's transaction when conn is already set. "update"
        /// and "delete" load the stored row for the old values, while any other State compares
        /// against a fresh Cfund. It also overwrites obj.CAT, and for non-2024 rows
        /// obj.Companycode, from the stored row, and the caller sees both changes afterwards.
        /// </summary>
        public void UpdateAudit(Cfund obj, AccessToken accesstoken,string p,string c,string State)
        {
            // Only these three property names are audited. A name containing a dot would be
            // followed into a property of a nested object, but none of the current names has one.
            List<string> list = new List<string>();
            list.Add("FROM_SALARY");
            list.Add("TO_SALARY");
            list.Add("RATE");
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool isNewConn = false;
            try
            {
                if (conn != null)
                    conn.IsEncrypt = accesstoken.IsEncrypt;

                if (conn == null)
                {
                    isNewConn = true;
                    conn = new DbConnect();
                    conn.IsEncrypt = accesstoken.IsEncrypt;
                    conn.OpenConnection(dbtoken);
                    conn.TransBegin();
                }
                Audit objaudit = new Audit();
                AuditDAL dalaudit = new AuditDAL();
                Cfund objold = new Cfund();
                // Any State other than "update" or "delete" skips the lookup and leaves objold as
                // a fresh Cfund, which is how "insert" gets its old values.
                if (State == "update" || State == "delete")
                {
                    StatutoryDAL dalstatutory = new StatutoryDAL();
                    Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL dalincomeTax = new Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL();
                    DataTable dtold = new DataTable();
                    // For 2024 rows, the old values come from row 0 of the year's table, with the
                    // categories passed as the single IN-list fragment "A','B','C". Other rows are
                    // loaded by ID through StatutoryDAL.
                    if(obj.Status == "2024")
                        dtold = dalincomeTax.LoadAll2024(obj.Period.Year, "A','B','C", conn);
                    else 
                        dtold = dalstatutory.LoadByID(obj, conn);
                    // An empty result throws IndexOutOfRangeException here, and double.Parse fails
                    // on an empty or non-numeric amount. Either one ends the audit and rolls back
                    // a transaction this call owns.
                    objold.FROM_SALARY = double.Parse(dtold.Rows[0]["FM_AMOUNT"].ToString());
                    objold.TO_SALARY = double.Parse(dtold.Rows[0]["TO_AMOUNT"].ToString());
                    objold.RATE = double.Parse(dtold.Rows[0]["_PERCENT"].ToString());
                    // The category column is CATEGORY for 2024 rows and FORWHAT otherwise. The
                    // company code is copied only from the non-2024 row, so a 2024 audit uses
                    // whatever Companycode the caller set.
                    if(obj.Status == "2024")
                        obj.CAT = dtold.Rows[0]["CATEGORY"].ToString().Trim();
                    else
                    {
                        obj.Companycode = dtold.Rows[0]["COMPANY_CODE"].ToString().Trim();
                        obj.CAT = dtold.Rows[0]["FORWHAT"].ToString().Trim();
                    }
                }
                if (obj != null)
                {
                    Type type = obj.GetType();
                    PropertyInfo[] propertyInfos = type.GetProperties();
                    object value = null;
                    object valueold = null;
                    // Every audited name is tried against every property of obj. A property that
                    // does not match leaves value and valueold null, both become "" below and
                    // compare equal, so only the matching property can produce an audit row.
                    for (int i = 0; i < list.Count; i++)
                    {
                        for (int j = 0; j < propertyInfos.Length; j++)
                        {
                            value = null;
                            valueold = null;
                            if (list[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (list[i].ToString().Trim().ToUpper().Split('.')[0] == propertyInfos[j].Name.Trim().ToUpper())
                                {
                                    if (propertyInfos[j].GetType().IsClass)
                                    {
                                        Type subClass = propertyInfos[j].PropertyType;
                                        PropertyInfo[] subPropertyInfos = subClass.GetProperties();
                                        for (int x = 0; x < subPropertyInfos.Length; x++)
                                        {
                                            if (list[i].ToString().Trim().ToUpper().Split('.')[1] == subPropertyInfos[x].Name.Trim().ToUpper())
                                            {
                                                value = subPropertyInfos[x].GetValue(propertyInfos[j].GetValue(obj, null), null);

                                                Type typeold = objold.GetType();
                                                PropertyInfo[] propertyInfoold = typeold.GetProperties();
                                                Type subClassold = propertyInfoold[j].PropertyType;
                                                PropertyInfo[] subPropertyInfosold = subClassold.GetProperties();

                                                valueold = subPropertyInfosold[x].GetValue(propertyInfoold[j].GetValue(objold, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        value = propertyInfos[j].GetValue(obj, null);

                                        Type typeold = objold.GetType();
                                        PropertyInfo[] propertyInfoold = typeold.GetProperties();
                                        valueold = propertyInfoold[j].GetValue(objold, null);
                                    }
                                }
                            }
                            else
                            {
                                if (list[i].ToString().Trim().ToUpper() == propertyInfos[j].Name.Trim().ToUpper())
                                {
                                    value = propertyInfos[j].GetValue(obj, null);
                                    // valueold is read from objold's property list at the same
                                    // index j at which the name matched on obj.
                                    valueold = objold.GetType().GetProperties()[j].GetValue(objold, null);
                                }
                            }
                            // Nulls are treated as empty text, so a null on one side and "" on the
                            // other count as unchanged.
                            if (value == null) value = "";
                            if (valueold == null) valueold = "";
                            // Values are compared as their ToString text. For example, an old RATE
                            // of 5 and a new RATE of 6 give "5" and "6", which differ, so one row
                            // is written. Doubles 1000 and 1000.0 both print "1000" and count as
                            // equal.
                            if (value.ToString().CompareTo(valueold.ToString()) != 0)
                            {
                                // State sets the operation text and which side is blank. An insert
                                // has no old value and a delete has no new value. Any State other
                                // than "update" or "insert" is logged as a delete.
                                if (State == "update")
                                {
                                    objaudit.NewValue = value.ToString().Trim();
                                    objaudit.OldValue = valueold.ToString().Trim();
                                    objaudit.Operation = "UPDATE";
                                    objaudit.Description = "UPDATE INCOMETB";
                                }
                                else if (State == "insert")
                                {
                                    objaudit.NewValue = value.ToString().Trim();
                                    objaudit.OldValue = "";
                                    objaudit.Operation = "INSERT";
                                    objaudit.Description = "INSERT INCOMETB";
                                }
                                else
                                {
                                    objaudit.NewValue = "";
                                    objaudit.OldValue = valueold.ToString().Trim();
                                    objaudit.Operation = "DELETE";
                                    objaudit.Description = "DELETE INCOMETB";
                                }
                                // The same objaudit instance is refilled and inserted for each
                                // changed field, so each property set here is overwritten before
                                // every Insert.
                                objaudit.TranStamp = DateTime.Now;
                                objaudit.User.UserID = accesstoken.User.UserID;
                                objaudit.Period.Value = p;
                                objaudit.Cycle.Code = c;
                                // For 2024 rows the table name becomes INDO_TAX_2024, and the
                                // description is replaced with the update text whatever State is.
                                if (obj.Status == "2024")
                                {
                                    objaudit.TableName = "INDO_TAX_2024";
                                    objaudit.Description = "UPDATE INDO TAX 2024 table";
                                }
                                else
                                    objaudit.TableName = "INCOMETB";
                                // FieldName is the property name, or the part after the dot for a
                                // dotted name, followed by company code and category. For example,
                                // a change to RATE for company C01 in category A gives
                                // "RATE(C01,A)".
                                if (list[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    objaudit.FieldName = list[i].ToString().Trim().ToUpper().Split('.')[1] + "(" + obj.Companycode + "," + obj.CAT + ")";
                                }
                                else
                                {
                                    objaudit.FieldName = list[i].ToString().Trim().ToUpper() + "(" + obj.Companycode + "," + obj.CAT + ")";
                                }
                                dalaudit.Insert(objaudit, conn);
                            }
                        }
                    }
                }
                if (isNewConn == true)
                {
                    conn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isNewConn == true)
                { conn.TransRollback(); }
                throw ex;
            }
            finally
            {
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Opens a fresh connection into conn every call, replacing any connection held there, then
        /// runs the DAL query with param and closes the connection. The rows are mapped only after
        /// the close, so mapping works on the detached DataTable. Each row fills one
        /// StatutoryEntity_for_ddl with its company, trans value and combined display columns.
        /// </summary>
        public List<StatutoryEntity_for_ddl> Statutory_Select_for_ddl(AccessTokenDB accesstokendb, Dictionary<string, object> param)
        {
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstokendb);
                Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
                conn = new DbConnect();
                conn.IsEncrypt = accesstokendb.IsEncrypt;
                conn.OpenConnection(dbtoken);
                DataTable dt = dal.Statutory_Select_for_ddl(conn,param);
                // A DAL error left in conn.ErrMsg is raised as an exception before any row is
                // mapped.
                if (!string.IsNullOrEmpty(conn.ErrMsg))
                {
                    throw new Exception(conn.ErrMsg);
                }
                conn.CloseConnection();
                conn = null;

                List<Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl> list = new List<StatutoryEntity_for_ddl>();
                foreach (DataRow row in dt.Rows)
                {
                    Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl obj = new Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl();
                    // Every column read here must be in the result. A missing column name makes
                    // the DataRow indexer throw ArgumentException.
                    obj.CCodeAndTrans = row["CCodeAndTrans"].ToString();
                    obj.CCodeTransReg = row["CCodeTransReg"].ToString();
                    obj.CCodeTransCName = row["CCodeTransCName"].ToString();

                    obj.CNameCCode = row["CNameCCode"].ToString();
                    obj.COMPANYCODE = row["COMPANYCODE"].ToString();
                    obj.CompanyName = row["CompanyName"].ToString();
                    obj.TRANSVALUE = row["TRANSVALUE"].ToString();
                    obj.TransCCodeComb = row["TransCCodeComb"].ToString();
                    obj.RegistrationNumber = row["RegistrationNumber"].ToString();

                    list.Add(obj);
                }

                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses the same connection handling as Statutory_Select_for_ddl, but each returned object
        /// carries only TRANSVALUE.
        /// </summary>
        public List<StatutoryEntity_for_ddl> GetByTransType(AccessTokenDB accesstokendb, Dictionary<string, object> param)
        {
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstokendb);
                Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
                conn = new DbConnect();
                conn.IsEncrypt = accesstokendb.IsEncrypt;
                conn.OpenConnection(dbtoken);
                DataTable dt = dal.GetByTransType(conn,param);
                if (!string.IsNullOrEmpty(conn.ErrMsg))
                {
                    throw new Exception(conn.ErrMsg);
                }
                conn.CloseConnection();
                conn = null;
                List<Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl> list = new List<StatutoryEntity_for_ddl>();
                for(int i =0; i < dt.Rows.Count;i++) { 
                    DataRow row = dt.Rows[i];
                    Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl obj = new Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl();
                    obj.TRANSVALUE = row["TRANSVALUE"].ToString();
                    list.Add(obj);
                }

                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Maps the rows of StatutoryAll_Select_for_ddl_ALL with the same connection handling as
        /// Statutory_Select_for_ddl. TRANSTYPE is trimmed, and the two display columns checked
        /// below are read only when the result contains them.
        /// </summary>
        public List<StatutoryEntity_for_ddl> Statutory_Select_for_ddl_ALL(AccessTokenDB accesstokendb, Dictionary<string, object> param)
        {
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstokendb);
                Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
                conn = new DbConnect();
                conn.IsEncrypt = accesstokendb.IsEncrypt;
                conn.OpenConnection(dbtoken);
                DataTable dt = dal.StatutoryAll_Select_for_ddl_ALL(conn,param);
                conn.CloseConnection();
                conn = null;

                List<Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl> list = new List<StatutoryEntity_for_ddl>();
                foreach (DataRow row in dt.Rows)
                {
                    Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl obj = new Lorrerex.eSolution.ePayroll.BO.StatutoryEntity_for_ddl();
                    obj.CCodeAndTrans = row["CCodeAndTrans"].ToString();
                    obj.COMPANYCODE = row["COMPANYCODE"].ToString();
                    obj.CompanyName = row["CompanyName"].ToString();
                    obj.TRANSVALUE = row["TRANSVALUE"].ToString();
                    obj.TransCCodeComb = row["TransCCodeComb"].ToString();
                    obj.RegistrationNumber = row["RegistrationNumber"].ToString();
                    obj.TRANSTYPE = row["TRANSTYPE"].ToString().Trim();

                    // Columns.Contains guards the optional columns, so a result without them
                    // leaves those properties unset instead of throwing.
                    if (dt.Columns.Contains("CNameCCode"))
                    {
                        obj.CNameCCode = row["CNameCCode"].ToString();
                    }
                    if (dt.Columns.Contains("CCodeTransReg"))
                    {
                        obj.CCodeTransReg = row["CCodeTransReg"].ToString();
                    }


                    list.Add(obj);
                }

                return list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the DAL table renamed to "Statutory". Just before the query, the token's Country
        /// is stored in conn.ErrMsg, and the DAL call receives no argument other than conn.
        /// </summary>
        public DataTable Statutory_Get_Various_Fields(AccessTokenDB accesstokendb)
        {
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstokendb);
                Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
                conn = new DbConnect();
                conn.IsEncrypt = accesstokendb.IsEncrypt;
                conn.OpenConnection(dbtoken);
                conn.ErrMsg = accesstokendb.Country;
                DataTable dt = dal.Statutory_Get_Various_Fields(conn);
                conn.CloseConnection();
                conn = null;

                // The returned table carries the name "Statutory", whatever name the DAL gave it.
                dt.TableName = "Statutory";
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Works like Statutory_Get_Various_Fields, with param passed to the DAL's two-argument
        /// overload.
        /// </summary>
        public DataTable Statutory_Get_Various_Fields_By_Param(AccessTokenDB accesstokendb, Dictionary<string, object> param)
        {
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstokendb);
                Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL dal = new Lorrerex.eSolution.ePayroll.DAL.StatutoryDAL();
                conn = new DbConnect();
                conn.IsEncrypt = accesstokendb.IsEncrypt;
                conn.OpenConnection(dbtoken);
                conn.ErrMsg = accesstokendb.Country;
                DataTable dt = dal.Statutory_Get_Various_Fields(conn, param);
                conn.CloseConnection();
                conn = null;

                dt.TableName = "Statutory";
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        /// <summary>
        /// Returns the EIS rows as the single table of a new DataSet. When conn is null it calls
        /// OpenDB, and since conn is used right after, OpenDB has to leave conn open. The finally
        /// block closes conn only in that case.
        /// </summary>
        public DataSet LoadEis(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            StatutoryDAL dal = new StatutoryDAL();
            bool isNewConn = false;
            try
            {
                if (conn == null)
                {
                    isNewConn = true;
                    OpenDB(dbtoken);
                }
                DataTable dt = dal.LoadEis(accesstoken, conn);
                if (!string.IsNullOrEmpty(conn.ErrMsg))
                {
                    throw new Exception(conn.ErrMsg);
                }
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
                dal = null;
            }
            return ds;
        }
        /// <summary>
        /// Follows the same pattern as LoadEis for the PCB rows, with param passed through to the
        /// DAL.
        /// </summary>
        public DataSet LoadPcb(AccessToken accesstoken, Dictionary<string, object> param)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            StatutoryDAL dal = new StatutoryDAL();
            bool isNewConn = false;
            try
            {
                if (conn == null)
                {
                    isNewConn = true;
                    OpenDB(dbtoken);
                }
                DataTable dt = dal.LoadPcb(accesstoken, conn, param);
                if (!string.IsNullOrEmpty(conn.ErrMsg))
                {
                    throw new Exception(conn.ErrMsg);
                }
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isNewConn == true)
                {
                    conn.CloseConnection();
                    conn = null;
                }
                dal = null;
            }
            return ds;
        }

        /// <summary>
        /// Joins company codes into one string for an SQL IN list. For example, rows A and B give
        /// "A','B','" and the last three characters are then cut off, leaving "A','B". A quote in a
        /// code is doubled. The caller adds the outer quotes. No rows gives an empty string.
        /// </summary>
        public string GetCompanyIn(AccessTokenDB accessTokenDB, string erAccNo, string transtype)
        {
            string companyin = string.Empty;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                // A new connection always goes into conn, replacing any held there. The finally
                // block closes it and clears conn on every path, including an exception.
                conn = new DbConnect();
                conn.IsEncrypt = accessTokenDB.IsEncrypt;
                conn.OpenConnection(dbtoken);
                StatutoryDAL dal = new StatutoryDAL();
                // erAccNo and transtype select the companies, and each returned row supplies a
                // COMPANYCODE.
                DataTable dtStatDetails = dal.GetCompany(conn, erAccNo, transtype);
                if (!string.IsNullOrEmpty(conn.ErrMsg))
                {
                    throw new Exception(conn.ErrMsg);
                }
                if (dtStatDetails != null && dtStatDetails.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtStatDetails.Rows)
                    {
                        companyin = companyin + dr["COMPANYCODE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                    if (companyin.Trim().Length >= 3) companyin = companyin.Substring(0, companyin.Trim().Length - 3);
                }
                return companyin;
            }
            finally
            {
                conn.CloseConnection();
                conn = null;
            }
        }
        /// <summary>
        /// Loads the company codes by trans type only, without filtering by transvalue.
        /// </summary>
        /// <param name="accessTokenDB"></param>
        /// <param name="transtype"></param>
        /// <returns></returns>
        public string GetCompanyIn(AccessTokenDB accessTokenDB, string transtype)
        {
            // Builds the same quoted IN fragment as the other overload, for example "A','B" for
            // codes A and B. Here the codes come from GetCompanyWithNoFilterTransvalue, which
            // takes transtype alone.
            string companyin = string.Empty;
            try
            {
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                conn = new DbConnect();
                conn.IsEncrypt = accessTokenDB.IsEncrypt;
                conn.OpenConnection(dbtoken);
                StatutoryDAL dal = new StatutoryDAL();
                DataTable dtStatDetails = dal.GetCompanyWithNoFilterTransvalue(conn, transtype);
                // A DAL error left in conn.ErrMsg is raised before any code is joined, and the
                // finally block still closes the connection.
                if (!string.IsNullOrEmpty(conn.ErrMsg))
                {
                    throw new Exception(conn.ErrMsg);
                }
                if (dtStatDetails != null && dtStatDetails.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtStatDetails.Rows)
                    {
                        companyin = companyin + dr["COMPANYCODE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                    if (companyin.Trim().Length >= 3) companyin = companyin.Substring(0, companyin.Trim().Length - 3);
                }
                return companyin;
            }
            finally
            {
                conn.CloseConnection();
                conn = null;
            }
        }
    }
}
