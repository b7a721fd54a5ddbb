/*
 * Builds the data for a set of income-tax reports and forms. Each method that touches the database
 * calls Connection, reads or writes through a data-access class, reshapes the rows and hands back
 * a DataSet, DataTable, list or Linkobject. zo is the one piece of shared state: Connection fills
 * it only when it is null and returns true only then, and a method closes zo and nulls it in its
 * finally block only on that true flag, so whichever call opened zo also closes it. When
 * LinkToken.Mode is "3", TP8_IncomeTaxDAL receives the Linkobject directly; for other modes, other
 * DAL classes receive Query, Period or Company objects that are filled only when Mode is "1".
 * SSPReport chains four loaders and spells the gross amount in words through the nested
 * NumberToWordConveter.
 */
using System;
using System.Data;
using System.ServiceModel;
using System.Collections.Generic;
using System.Linq;

using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{

    /// <summary>
    /// The methods share the zo slot. A method that finds zo already set reuses it and leaves
    /// closing, commit and rollback to the call that set it.
    /// </summary>
    public class IncomeTaxIndoBAL : BaseBAL, IIncomeTaxIndoBAL
    {

        /// <summary>
        /// Returns true only when this call created and opened zo. When zo is already set it
        /// returns false and changes nothing, and callers use that value to decide whether they own
        /// the close.
        /// </summary>
        bool Connection(LinkToken linkToken)
        {
            bool flag = false;
            if (zo == null)
            {
                Lorrerex.DbUtil.DbToken dbToken = new Lorrerex.DbUtil.DbToken();
                // Every LinkToken part is turned into a string and trimmed before it goes into the
                // DbToken, and DBPassword goes into Id.
                dbToken.Server = linkToken.ServerMode.ToString().Trim();
                dbToken.Database = linkToken.Path.ToString().Trim();
                dbToken.User = linkToken.DBUser.ToString().Trim();
                dbToken.Id = linkToken.DBPassword.ToString().Trim();
                // The parameter prefix defaults to "@" and switches to ":" only when Mode is
                // exactly "3". That is the same value that routes the loaders below to
                // TP8_IncomeTaxDAL.
                dbToken.ParamSyntax = "@";
                if (linkToken.Mode.ToString() == "3")
                    dbToken.ParamSyntax = ":";
                // Convert.ToInt16 throws FormatException or OverflowException if Mode is not a
                // small integer, and this happens before zo is created.
                dbToken.DbSource = Convert.ToInt16(linkToken.Mode.ToString().Trim());
                // AppSettings is a read-only NameValueCollection: its non-public IsReadOnly flag is cleared first
                System.Collections.Specialized.NameValueCollection appSettings = System.Configuration.ConfigurationManager.AppSettings;
                typeof(System.Collections.Specialized.NameValueCollection).GetProperty("IsReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(appSettings, false, null);
                // AppSettings is process-wide, so each new connection overwrites PayrollEncrypt
                // with this LinkToken's trimmed Encrypt value for every later reader.
                appSettings["PayrollEncrypt"] = linkToken.Encrypt.ToString().Trim();
                flag = true;
                zo = new Lorrerex.DbUtil.DbConnect();
                zo.OpenConnection(dbToken);
                // zo gets the same trimmed Encrypt text that was just written to AppSettings.
                zo.IsEncrypt = linkToken.Encrypt.ToString().Trim();
            }
            return flag;
        }

        /// <summary>
        /// Reads the access rows for linkToken and copies their columns into a new Linkobject. When
        /// there are several rows, the loop leaves the values of the last one.
        /// </summary>
        public Linkobject UserAccessParam(LinkToken linkToken)
        {
            bool flag = false;
            Linkobject linkobject = new Linkobject();
            try
            {
                // A true flag here means this call owns zo, and the finally block below closes it.
                flag = Connection(linkToken);
                TP8_IncomeTaxDAL tP8_IncomeTaxDAL = new TP8_IncomeTaxDAL();
                DataTable userAccess = tP8_IncomeTaxDAL.getUserAccess(linkToken, zo);
                if (userAccess.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in userAccess.Rows)
                    {
                        linkobject.Period = dataRow["LogOnPeriod"].ToString().Trim();
                        linkobject.CCode = dataRow["CompanyCode"].ToString().Trim();
                        linkobject.WageQuery = dataRow["IsHideWage"].ToString().Trim();
                        linkobject.UQuery = dataRow["cQuery"].ToString().Trim();
                        linkobject.XQuery = dataRow["cOpsQuery"].ToString().Trim();
                        linkobject.Path = dataRow["FilePath"].ToString().Trim();
                        // YEAR is the first four characters of the trimmed LogOnPeriod. A period
                        // shorter than four characters makes Substring throw
                        // ArgumentOutOfRangeException.
                        linkobject.YEAR = dataRow["LogOnPeriod"].ToString().Trim().Substring(0, 4);
                    }
                }
                else
                {
                    // With no rows, every field becomes an empty string except YEAR, which keeps
                    // the value the new Linkobject started with.
                    linkobject.Period = "";
                    linkobject.CCode = "";
                    linkobject.WageQuery = "";
                    linkobject.UQuery = "";
                    linkobject.XQuery = "";
                    linkobject.Path = "";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes only when Connection opened zo in this call. Setting zo back to null lets
                // the next method open a fresh connection.
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return linkobject;
        }

        public bool SavePath(Linkobject linkObj, LinkToken linkToken)
        {
            bool flag = false;
            try
            {
                flag = Connection(linkToken);
                // The trimmed LinkToken.User is passed to the DAL together with linkObj.
                string UIDID = linkToken.User.ToString().Trim();
                TP8_IncomeTaxDAL obj = new TP8_IncomeTaxDAL();

                DataTable userAccess = obj.SavePath(linkObj, zo, UIDID);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            // Returns the Connection flag: true when this call opened zo and false when zo was
            // already set, whatever SavePath wrote. A failed save surfaces as an exception
            // instead.
            return flag;
        }

        /// <summary>
        /// Wraps the table from LoadEmpList in a new DataSet as its only table.
        /// </summary>
        public DataSet LoadEmployee(Linkobject linkObj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            bool flag = false;
            try
            {
                flag = Connection(conntoken);
                DataTable dataTable = srDAL.LoadEmpList(linkObj, zo);
                dataSet.Tables.Add(dataTable);
                // Returning inside try still runs the finally block, so zo is closed after the
                // DataSet is built.
                return dataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Convert.ToInt64 rounds to the nearest whole number with ties going to the even value, so
        /// 1500.5 becomes 1500 and 1501.5 becomes 1502 before the words are built.
        /// </summary>
        private string IndonesiaFont(Double amt)
        {
            Int64 amount = Convert.ToInt64(amt);
            NumberToWordConveter numberToWordConveter = new NumberToWordConveter(amount);
            // The suffix is decided from the original double, not the rounded value. An input of 0
            // gives "Nul", while 0.4 rounds to 0 but is non-zero, giving "Nul Rupiah".
            string str = numberToWordConveter.Convert() + (amt == 0 ? string.Empty : " Rupiah");
            return str;
        }

        /// <summary>
        /// Returns the gross amount as text. For Mode "3" TP8_IncomeTaxDAL reads linkObj directly;
        /// otherwise EmployeeDAL gets Period, Company and Query objects that are copied from
        /// linkObj only for Mode "1" and stay as constructed for other modes.
        /// </summary>
        string LoadGrossByCompanyandPeriod(Linkobject linkObj, LinkToken linkToken)
        {
            bool flag = false;
            string str = "";

            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            EmployeeDAL empDl = new EmployeeDAL();
            Period p = new Period();
            Company c = new Company();
            Query q = new Query();

            if (linkToken.Mode.ToString().Trim() == "1")
            {
                q.XQuery = linkObj.XQuery;
                q.UQuery = linkObj.UQuery;
                q.WageQuery = linkObj.WageQuery;
                p.Value = linkObj.Period.ToString().Trim();
                c.Code = linkObj.CCode.ToString().Trim();
            }

            try
            {
                flag = Connection(linkToken);
                str = linkToken.Mode.ToString().Trim() == "3" ? srDAL.LoadGrossByCompanyAndPeriod(linkObj, zo).ToString() : empDl.LoadGrossByCompanyAndPeriod(p, c, q, zo).ToString();
                return str;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Collects the TransValue column of every returned row, in row order. SSPReport reads only
        /// the first item.
        /// </summary>
        public List<object> LoadTransValuebyCompanyandStatutoryCode(Linkobject linkObj, LinkToken linkToken)
        {
            bool flag = false;
            List<object> listResult = new List<object>();
            DataTable results = new DataTable();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            StatutoryDAL statDAL = new StatutoryDAL();

            Statutory Stat = new Statutory();
            if (linkToken.Mode.ToString().Trim() == "1")
            {
                Stat.Company.Code = linkObj.CCode.ToString().Trim();
                // The statutory code is fixed to "NPWP" on the non-"3" path, while the Mode "3"
                // path passes linkObj unchanged.
                Stat.StatutoryCode.Code = "NPWP";
            }

            try
            {
                flag = Connection(linkToken);
                results = linkToken.Mode.ToString().Trim() == "3" ? srDAL.LoadTransValuebyCompanyandStatutoryCode(linkObj, zo) : statDAL.LoadTransValuebyCompanyandStatutoryCode(Stat, zo);
                foreach (DataRow row in results.Rows)
                {
                    // Raw column objects are added, so a DBNull can appear in the list. Its
                    // ToString is an empty string.
                    listResult.Add(row["TransValue"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return listResult;
        }

        /// <summary>
        /// Looks up the company name through TP8_IncomeTaxDAL for Mode "3" and through CompanyDAL
        /// otherwise. The Company code is set only for Mode "1".
        /// </summary>
        public string LoadNamebyCode(Linkobject linkObj, LinkToken linkToken)
        {
            bool flag = false;
            string str = "";

            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            CompanyDAL compDl = new CompanyDAL();
            Company c = new Company();
            if (linkToken.Mode.ToString().Trim() == "1")
                c.Code = linkObj.CCode.ToString().Trim();

            try
            {
                flag = Connection(linkToken);
                str = linkToken.Mode.ToString().Trim() == "3" ? srDAL.LoadNamebyCode(linkObj, zo) : compDl.LoadNamebyCode(c, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return str;
        }

        /// <summary>
        /// Flattens each address row into four consecutive items: Address1, Address2, OFFICEPHONE
        /// and OFFICEMAIL. The list length is therefore always a multiple of four, and row n starts
        /// at index 4n.
        /// </summary>
        public List<object> LoadAddress1AndAddress2AndEmailandPhoneNumber(Linkobject linkObj, LinkToken linkToken)
        {
            List<object> strAddress = new List<object>();
            DataTable dt = new DataTable();
            bool flag = false;

            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            AddressDAL addrDl = new AddressDAL();
            Company c = new Company();
            if (linkToken.Mode.ToString().Trim() == "1")
                c.Code = linkObj.CCode.ToString().Trim();
            try
            {
                flag = Connection(linkToken);
                dt = linkToken.Mode.ToString().Trim() == "3" ? srDAL.LoadAddressByCompamy(linkObj, zo) : addrDl.LoadAddressByCompamy(c, zo);

                foreach (DataRow dr in dt.Rows)
                {
                    strAddress.Add(dr["Address1"]);
                    strAddress.Add(dr["Address2"]);
                    strAddress.Add(dr["OFFICEPHONE"]);
                    strAddress.Add(dr["OFFICEMAIL"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return strAddress;
        }

        /// <summary>
        /// Fills the report fields by calling four loaders in turn. When zo is null on entry, each
        /// loader opens and closes its own connection, because each one nulls zo when it finishes.
        /// </summary>
        public Linkobject SSPReport(Linkobject obj, LinkToken conntoken)
        {
            List<object> strData = new List<object>();
            Linkobject returnObj = new Linkobject();

            returnObj.JUMLAH_PEMBAYARAN = LoadGrossByCompanyandPeriod(obj, conntoken).ToString();
            returnObj.TERBILANG = obj.JUMLAH_PEMBAYARAN == "**********" ? "Nul" : IndonesiaFont(Convert.ToDouble(returnObj.JUMLAH_PEMBAYARAN.ToString().Trim()));

            strData = LoadTransValuebyCompanyandStatutoryCode(obj, conntoken);
            // NPWP takes the first TransValue, or an empty string when none came back.
            returnObj.NPWP = strData.Count > 0 ? strData[0].ToString().Trim() : string.Empty;

            returnObj.NAMAWP = LoadNamebyCode(obj, conntoken);

            strData = new List<object>();
            strData = LoadAddress1AndAddress2AndEmailandPhoneNumber(obj, conntoken);

            // Items arrive in groups of four, so any count above 1 means at least 4 and indexes 0
            // to 3 exist. Only the first address row is used.
            if (strData.Count > 1)
            {
                returnObj.ALAMAT1 = strData[0].ToString().Trim();
                returnObj.ALAMAT2 = strData[1].ToString().Trim();
                returnObj.TELNO = strData[2].ToString().Trim();
                returnObj.EMAIL = strData[3].ToString().Trim();
            }
            else
            {
                returnObj.ALAMAT1 = string.Empty;
                returnObj.ALAMAT2 = string.Empty;
                returnObj.TELNO = string.Empty;
                returnObj.EMAIL = string.Empty;
            }

            return returnObj;
        }

        /// <summary>
        /// Returns the rows in a table named RESULT, padded with blank rows up to 20, with NOMOR
        /// built and CODEPAJAK mapped on each filled row.
        /// </summary>
        public DataSet LoadDaftarBuktiReport(Linkobject obj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            bool flag = false;
            Query query = new Query();
            string period = string.Empty;
            string cCode = string.Empty;

            if (conntoken.Mode.ToString().Trim() == "1")
            {
                period = obj.Period.ToString().Trim();
                cCode = obj.CCode.ToString().Trim();
            }

            try
            {
                flag = Connection(conntoken);
                // Both branches call Load_Daftar_Bukti_PPh_2126. Mode "3" passes obj; other modes
                // pass period and company-code strings that are filled only for Mode "1" and stay
                // empty otherwise.
                DataTable dataTable = conntoken.Mode.ToString().Trim() == "3" ? srDAL.Load_Daftar_Bukti_PPh_2126(obj, zo) : srDAL.Load_Daftar_Bukti_PPh_2126(period, cCode, zo);
                string strRowCount = string.Empty;
                int rowCount = dataTable.Rows.Count;

                // Pads the table to 20 rows. With 7 rows, 13 blank rows are added; with 0 rows, 20
                // are added; with 20 or more, none are added because the loop bound is zero or
                // negative.
                if (rowCount > 0)
                {
                    for (int iLoop = 0; iLoop < 20 - rowCount; iLoop++)
                    {
                        dataTable.NewRow();
                        // Rows.Add with no values appends a row whose columns hold their defaults,
                        // which is DBNull unless the column defines one. These rows read as empty
                        // strings in the loop below and are skipped there.
                        dataTable.Rows.Add();
                    }
                }
                else
                {
                    for (int iLoop = 0; iLoop < 20; iLoop++)
                    {
                        dataTable.NewRow();
                        dataTable.Rows.Add();
                    }
                }

                foreach (var row in dataTable.Rows.OfType<DataRow>())
                {
                    // NOMOR is built from obj.Period in every mode, so the period needs at least
                    // six characters. For a period yyyyMM and NOMOR2 "15", the result is
                    // "1.3-MM.yy-15".
                    if (row["NOMOR2"].ToString().Trim() != "")
                        row["NOMOR"] = "1.3-" + obj.Period.ToString().Trim().Substring(4, 2) + "." + obj.Period.ToString().Trim().Substring(2, 2) + "-" + row["NOMOR2"].ToString();

                    // Any CODEPAJAK value that kodeObjekPajak does not list is replaced by an
                    // empty string.
                    if (row["CODEPAJAK"].ToString().Trim() != "")
                        row["CODEPAJAK"] = kodeObjekPajak(row["CODEPAJAK"].ToString().Trim());
                }

                dataTable.TableName = "RESULT";
                dataSet.Tables.Add(dataTable);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return dataSet;
        }

        /// <summary>
        /// Maps a code to its fixed string by exact, case-sensitive comparison; for example, "PTT"
        /// gives "21-100-03". Any other input, including lowercase or padded text, returns an empty
        /// string.
        /// </summary>
        string kodeObjekPajak(string TenureService)
        {
            string str = string.Empty;
            if (TenureService == "PERM")
                str = "21-100-01";
            else if (TenureService == "PPB")
                str = "21-100-02";
            else if (TenureService == "PTT")
                str = "21-100-03";
            else if (TenureService == "DMLM")
                str = "21-100-04";
            else if (TenureService == "PDLA")
                str = "21-100-05";
            else if (TenureService == "PBD")
                str = "21-100-06";
            else if (TenureService == "TA")
                str = "21-100-07";
            else if (TenureService == "BP")
                str = "21-100-08";
            else if (TenureService == "BPT")
                str = "21-100-09";
            else if (TenureService == "ADK")
                str = "21-100-10";
            else if (TenureService == "MP")
                str = "21-100-11";
            else if (TenureService == "PPDP")
                str = "21-100-12";
            else if (TenureService == "PK")
                str = "21-100-13";
            else if (TenureService == "TF")
                str = "21-100-99";
            else if (TenureService == "WPLN")
                str = "27-100-99";
            return str;
        }

        /// <summary>
        /// Returns one EmployeeGroup per code in the fixed list below, each filled with GrossWage,
        /// Income and Count from its own query.
        /// </summary>
        public List<EmployeeGroup> LoadGrossWageandIncobyandQueryandPeriod(Linkobject obj, LinkToken conntoken)
        {
            bool flag = false;

            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            EmployeeDAL empDAL = new EmployeeDAL();
            Query query = new Query();
            Period p = new Period();

            if (conntoken.Mode.ToString().Trim() == "1")
            {
                query.XQuery = obj.XQuery.ToString().Trim();
                query.UQuery = obj.UQuery.ToString().Trim();
                query.WageQuery = obj.WageQuery.ToString().Trim();
                p.Value = obj.Period.ToString().Trim();
                p.Year = obj.YEAR.ToString().Trim();
            }

            try
            {
                flag = Connection(conntoken);
                // The list holds 15 codes, and their order is the order of the result. Its set
                // differs from kodeObjekPajak's: PP appears only here and TF only there.
                List<EmployeeGroup> employeelistGroup = new List<EmployeeGroup>
                {
                    new EmployeeGroup { TenureService = new Code { CODE = "PERM" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "PPB" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "PTT" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "DMLM" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "PDLA" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "PBD" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "TA" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "ADK" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "MP" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "PPDP" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "PK" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "PP" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "BP" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "BPT" } },
                    new EmployeeGroup { TenureService = new Code { CODE = "WPLN" } }
                };

                foreach (EmployeeGroup eg in employeelistGroup)
                {
                    // Each code runs one query on the same zo, 15 in all. Rows[0] throws
                    // IndexOutOfRangeException if a query returns no rows.
                    DataRow dRow = conntoken.Mode.ToString().Trim() == "3" ? srDAL.LoadGrossWageandIncobyTenureServiceandQueryandPeriod(eg.TenureService, obj, zo).Rows[0] : empDAL.LoadGrossWageandIncobyTenureServiceandQueryandPeriod(eg.TenureService, query, p, zo).Rows[0];
                    // decimal.Parse and int.Parse use the current culture and throw
                    // FormatException on an empty value, which is what a DBNull becomes through
                    // ToString.
                    eg.GrossWage = decimal.Parse(dRow["GrossWage"].ToString());
                    eg.Income = decimal.Parse(dRow["Inco"].ToString());
                    eg.Count = int.Parse(dRow["employeecount"].ToString());
                }

                return employeelistGroup;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// For Mode "1" only Year is set on the Period; Value and Month stay as constructed. The
        /// resulting table is the only table in the DataSet.
        /// </summary>
        public DataSet Load1721_I(Linkobject obj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            EmployeeDAL empDAL = new EmployeeDAL();

            Query query = new Query();
            Period p = new Period();

            if (conntoken.Mode.ToString().Trim() == "1")
            {
                query.XQuery = obj.XQuery;
                query.UQuery = obj.UQuery;
                query.WageQuery = obj.WageQuery;
                p.Year = obj.YEAR.ToString().Trim();
            }

            bool flag = false;
            try
            {
                flag = Connection(conntoken);
                DataTable taxAmt = conntoken.Mode.ToString().Trim() == "3" ? srDAL.LoadForm1721_I(obj, zo) : empDAL.LoadWagesbyQueryandPeriod(query, p, zo);
                dataSet.Tables.Add(taxAmt);
                return dataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Returns three tables in a fixed order: resigned or terminated employees, new joiners,
        /// then the NPWP rows. Code that reads Tables by index depends on that order.
        /// </summary>
        public DataSet Load1721_II(Linkobject obj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            EmployeeDAL empDAL = new EmployeeDAL();

            bool flag = false;

            Query query = new Query();
            Period p = new Period();

            if (conntoken.Mode.ToString().Trim() == "1")
            {
                query.XQuery = obj.XQuery;
                query.UQuery = obj.UQuery;
                query.WageQuery = obj.WageQuery;
                p.Value = obj.Period.ToString().Trim();
            }

            try
            {
                flag = Connection(conntoken);
                DataTable dataTableTerm = conntoken.Mode.ToString().Trim() == "3" ? srDAL.LoadForm1721_II_Resign(obj, zo) : empDAL.LoadTerminatedEmployeebyQueryandPeriod(query, p, zo);
                DataTable dataTableNew = conntoken.Mode.ToString().Trim() == "3" ? srDAL.LoadForm1721_II_NewJoin(obj, zo) : empDAL.LoadNewEmployeebyQueryandPeriod(query, p, zo);
                DataTable dataTableNPWP = conntoken.Mode.ToString().Trim() == "3" ? srDAL.LoadForm1721_II_StuffNPWP(obj, zo) : empDAL.LoadNewTaxAccountEmployeebyQueryandPeriod(query, p, zo);

                dataSet.Tables.Add(dataTableTerm);
                dataSet.Tables.Add(dataTableNew);
                dataSet.Tables.Add(dataTableNPWP);
                return dataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Runs the same new-joiner query as the second table of Load1721_II and returns it as the
        /// only table.
        /// </summary>
        public DataSet Load1721_T(Linkobject obj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            EmployeeDAL empDAL = new EmployeeDAL();

            bool flag = false;

            Query query = new Query();
            Period p = new Period();

            if (conntoken.Mode.ToString().Trim() == "1")
            {
                query.XQuery = obj.XQuery;
                query.UQuery = obj.UQuery;
                query.WageQuery = obj.WageQuery;
                p.Value = obj.Period.ToString().Trim();
            }

            try
            {
                flag = Connection(conntoken);
                DataTable dataTableNew = conntoken.Mode.ToString().Trim() == "3" ? srDAL.LoadForm1721_II_NewJoin(obj, zo) : empDAL.LoadNewEmployeebyQueryandPeriod(query, p, zo);

                dataSet.Tables.Add(dataTableNew);
                return dataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Uses TP8_IncomeTaxDAL in every mode; there is no Mode switch here.
        /// </summary>
        public DataTable LoadCompanyList_TP8(Linkobject obj, LinkToken conntoken)
        {
            bool flag = false;
            DataTable dataTable = new DataTable();

            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            try
            {
                flag = Connection(conntoken);
                dataTable = srDAL.loadCompanyList_TP8(obj, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return dataTable;
        }

        /// <summary>
        /// For Mode "1" the period is split: Year comes from obj.YEAR and Month from the last two
        /// characters of obj.Period, so a period ending in "07" gives Month "07".
        /// </summary>
        public DataSet Load1721_A1(Linkobject obj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            EmployeeDAL empDAL = new EmployeeDAL();

            bool flag = false;
            Query query = new Query();
            Period p = new Period();

            if (conntoken.Mode.ToString().Trim() == "1")
            {
                query.XQuery = obj.XQuery;
                query.UQuery = obj.UQuery;
                query.WageQuery = obj.WageQuery;
                p.Year = obj.YEAR.ToString().Trim();
                string strPeriod = obj.Period.ToString().Trim();
                p.Month = strPeriod.Substring(strPeriod.Length - 2);
            }

            try
            {

                flag = Connection(conntoken);
                // The non-"3" path passes the tag "A1" to LoadTaxAmountbyQueryandPeriod;
                // Load1721_A1_Tordalio differs only in passing "A1_Tordalio".
                DataTable taxAmtDt = conntoken.Mode.ToString().Trim() == "3" ? srDAL.LoadForm1721_A1(obj, zo) : empDAL.LoadTaxAmountbyQueryandPeriod(query, p, zo, "A1");
                if (conntoken.Mode.ToString().Trim() == "3")
                {
                    // Left-pads RowNum with zeros to seven characters and stores the result in
                    // RowNo, so "42" becomes "0000042". An empty RowNum, or one longer than seven
                    // characters, is copied unchanged. Both columns must exist or the indexer
                    // throws.
                    foreach (var row in taxAmtDt.Rows.OfType<DataRow>())
                    {
                        string strRowNo = string.Empty;
                        if (row["RowNum"].ToString().Trim().Length == 1)
                            strRowNo = "000000";
                        if (row["RowNum"].ToString().Trim().Length == 2)
                            strRowNo = "00000";
                        if (row["RowNum"].ToString().Trim().Length == 3)
                            strRowNo = "0000";
                        if (row["RowNum"].ToString().Trim().Length == 4)
                            strRowNo = "000";
                        if (row["RowNum"].ToString().Trim().Length == 5)
                            strRowNo = "00";
                        if (row["RowNum"].ToString().Trim().Length == 6)
                            strRowNo = "0";
                        if (row["RowNum"].ToString().Trim().Length == 7)
                            strRowNo = string.Empty;

                        row["RowNo"] = strRowNo + row["RowNum"].ToString().Trim();
                    }
                }
                dataSet.Tables.Add(taxAmtDt);
                return dataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// In Mode "3" this calls the same LoadForm1721_A1 as Load1721_A1, so both return the same
        /// rows; only the non-"3" tag differs.
        /// </summary>
        public DataSet Load1721_A1_Tordalio(Linkobject obj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            EmployeeDAL empDAL = new EmployeeDAL();

            bool flag = false;
            Query query = new Query();
            Period p = new Period();

            if (conntoken.Mode.ToString().Trim() == "1")
            {
                query.XQuery = obj.XQuery;
                query.UQuery = obj.UQuery;
                query.WageQuery = obj.WageQuery;
                p.Year = obj.YEAR.ToString().Trim();
                string strPeriod = obj.Period.ToString().Trim();
                p.Month = strPeriod.Substring(strPeriod.Length - 2);
            }

            try
            {

                flag = Connection(conntoken);
                DataTable taxAmtDt = conntoken.Mode.ToString().Trim() == "3" ? srDAL.LoadForm1721_A1(obj, zo) : empDAL.LoadTaxAmountbyQueryandPeriod(query, p, zo, "A1_Tordalio");
                if (conntoken.Mode.ToString().Trim() == "3")
                {
                    foreach (var row in taxAmtDt.Rows.OfType<DataRow>())
                    {
                        string strRowNo = string.Empty;
                        if (row["RowNum"].ToString().Trim().Length == 1)
                            strRowNo = "000000";
                        if (row["RowNum"].ToString().Trim().Length == 2)
                            strRowNo = "00000";
                        if (row["RowNum"].ToString().Trim().Length == 3)
                            strRowNo = "0000";
                        if (row["RowNum"].ToString().Trim().Length == 4)
                            strRowNo = "000";
                        if (row["RowNum"].ToString().Trim().Length == 5)
                            strRowNo = "00";
                        if (row["RowNum"].ToString().Trim().Length == 6)
                            strRowNo = "0";
                        if (row["RowNum"].ToString().Trim().Length == 7)
                            strRowNo = string.Empty;

                        row["RowNo"] = strRowNo + row["RowNum"].ToString().Trim();
                    }
                }
                dataSet.Tables.Add(taxAmtDt);
                return dataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Runs Delete1721_A1 and then Insert1721_A1 through the same zo, so both steps share one
        /// commit or rollback.
        /// </summary>
        public bool Insert1721_A1(BenefitAmt obj, LinkToken conntoken)
        {
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            bool flag = false;
            bool getTrans = false;
            try
            {
                getTrans = Connection(conntoken);
                srDAL.Delete1721_A1(obj, zo);
                srDAL.Insert1721_A1(obj, zo);
                // flag becomes true only after both DAL calls return. The commit comes next, so a
                // failing commit still lands in the catch block below.
                flag = true;
                // Commit and rollback are issued only by the call that opened zo. When zo was
                // already set, the call that set it decides.
                if (getTrans)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (getTrans)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                srDAL = null;
                if (getTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return flag;
        }

        /// <summary>
        /// Wraps the LoadCompanyCode table in a DataSet, with no Mode switch.
        /// </summary>
        public DataSet LoadCompany_Selection(Linkobject obj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            bool flag = false;
            try
            {
                flag = Connection(conntoken);
                DataTable taxAmtDt = srDAL.LoadCompanyCode(obj, zo);
                dataSet.Tables.Add(taxAmtDt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return dataSet;
        }

        /// <summary>
        /// Wraps the LoadPemotongDetail_1721_A1 table in a DataSet, with no Mode switch.
        /// </summary>
        public DataSet LoadPemotong_Detail(Linkobject obj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            bool flag = false;
            try
            {
                flag = Connection(conntoken);
                DataTable taxAmtDt = srDAL.LoadPemotongDetail_1721_A1(obj, zo);
                dataSet.Tables.Add(taxAmtDt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return dataSet;
        }

        /// <summary>
        /// Uses the same DAL calls and the same four-items-per-row layout as
        /// LoadAddress1AndAddress2AndEmailandPhoneNumber.
        /// </summary>
        public List<object> LoadPemotongInformation(Linkobject linkObj, LinkToken linkToken)
        {
            List<object> strAddress = new List<object>();
            DataTable dt = new DataTable();
            bool flag = false;

            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            AddressDAL addrDl = new AddressDAL();
            Company c = new Company();
            if (linkToken.Mode.ToString().Trim() == "1")
            {
                c.Code = linkObj.CCode.ToString().Trim();
            }
            try
            {
                flag = Connection(linkToken);
                dt = linkToken.Mode.ToString().Trim() == "3" ? srDAL.LoadAddressByCompamy(linkObj, zo) : addrDl.LoadAddressByCompamy(c, zo);

                foreach (DataRow dr in dt.Rows)
                {
                    strAddress.Add(dr["Address1"]);
                    strAddress.Add(dr["Address2"]);
                    strAddress.Add(dr["OFFICEPHONE"]);
                    strAddress.Add(dr["OFFICEMAIL"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return strAddress;
        }

        /// <summary>
        /// Same delete-then-insert order and commit ownership as Insert1721_A1, using the A2 DAL
        /// calls.
        /// </summary>
        public bool Insert1721_A2(BenefitAmt obj, LinkToken conntoken)
        {
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            bool flag = false;
            bool getTrans = false;
            try
            {
                getTrans = Connection(conntoken);
                srDAL.Delete1721_A2(obj, zo);
                srDAL.Insert1721_A2(obj, zo);
                flag = true;
                if (getTrans)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (getTrans)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                srDAL = null;
                if (getTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return flag;
        }

        /// <summary>
        /// Wraps the LoadTemp1721_A2 table in a DataSet; LoadEMPListBind reads the same table.
        /// </summary>
        public DataSet LoadTemp1721_A2(Linkobject obj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            bool flag = false;
            try
            {
                flag = Connection(conntoken);
                DataTable taxAmtDt = srDAL.LoadTemp1721_A2(obj, zo);
                dataSet.Tables.Add(taxAmtDt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return dataSet;
        }

        /// <summary>
        /// For Mode "1" only the Year is set on the Period; the non-"3" path passes the tag "A2".
        /// </summary>
        public DataSet Load1721_A2(Linkobject obj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            EmployeeDAL empDAL = new EmployeeDAL();

            bool flag = false;
            Query query = new Query();
            Period p = new Period();

            if (conntoken.Mode.ToString().Trim() == "1")
            {
                query.XQuery = obj.XQuery;
                query.UQuery = obj.UQuery;
                query.WageQuery = obj.WageQuery;
                p.Year = obj.YEAR.ToString().Trim();
            }
            try
            {

                flag = Connection(conntoken);
                DataTable taxAmtDt = new DataTable();
                string empMode = conntoken.Mode.ToString().Trim();
                if (empMode == "3")
                    taxAmtDt = srDAL.LoadForm1721_A2(obj, zo);
                else
                    taxAmtDt = empDAL.LoadTaxAmountbyQueryandPeriod(query, p, zo, "A2");

                // Applies the same seven-character RowNo padding as Load1721_A1, and only to Mode
                // "3" rows.
                if (conntoken.Mode.ToString().Trim() == "3")
                {
                    foreach (var row in taxAmtDt.Rows.OfType<DataRow>())
                    {
                        string strRowNo = string.Empty;
                        if (row["RowNum"].ToString().Trim().Length == 1)
                            strRowNo = "000000";
                        if (row["RowNum"].ToString().Trim().Length == 2)
                            strRowNo = "00000";
                        if (row["RowNum"].ToString().Trim().Length == 3)
                            strRowNo = "0000";
                        if (row["RowNum"].ToString().Trim().Length == 4)
                            strRowNo = "000";
                        if (row["RowNum"].ToString().Trim().Length == 5)
                            strRowNo = "00";
                        if (row["RowNum"].ToString().Trim().Length == 6)
                            strRowNo = "0";
                        if (row["RowNum"].ToString().Trim().Length == 7)
                            strRowNo = string.Empty;

                        row["RowNo"] = strRowNo + row["RowNum"].ToString().Trim();
                    }
                }
                dataSet.Tables.Add(taxAmtDt);
                return dataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (flag)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        public DataSet LoadEMPListBind(Linkobject obj, LinkToken conntoken)
        {
            DataSet dataSet = new DataSet();
            TP8_IncomeTaxDAL srDAL = new TP8_IncomeTaxDAL();
            bool getTrans = false;
            // Connection is called outside the try, so a connection failure propagates without
            // reaching the catch or finally blocks.
            getTrans = Connection(conntoken);
            try
            {
                DataTable taxAmtDt = srDAL.LoadTemp1721_A2(obj, zo);
                dataSet.Tables.Add(taxAmtDt);
            }
            catch (Exception ex)
            {
                // On a read failure, this rolls back when this call opened zo, before the finally
                // block closes it.
                if (getTrans)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                srDAL = null;
                if (getTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }


            return dataSet;
        }

        #region "Formula"
        /// <summary>
        /// Spells a whole amount in Indonesian number words. It cuts the decimal digits into groups
        /// of three from the right, spells each group, and adds a scale word for each group above
        /// the lowest.
        /// </summary>
        private class NumberToWordConveter
        {
            private long m_amount;
            /// <summary>
            /// Position codes indexed by digit place from the right. The first character minus one
            /// indexes HigherDigitIndonesianStringArray, so "1" and "22" give empty scale words and
            /// "3" gives Ratus. Only the first three entries are reached, because a group never has
            /// more than three digits.
            /// </summary>
            private string[] IndonesianCodeArray = { "1", "22", "3", "4", "42", "420" };
            /// <summary>
            /// The index equals the digit, and 0 maps to an empty word so that zero units add
            /// nothing.
            /// </summary>
            private string[] SingleDigitIndonesianArray = { "", "Satu", "Dua", "Tiga", "Empat", "Lima", "Enam", "Tujuh", "Delapan", "Sembilan" };
            /// <summary>
            /// Index 0 is used for a tens digit of 2 to 9. For a tens digit of 1, the units digit
            /// selects the entry, giving "Sepuluh" for 10 and "Sebelas" for 11; 12 to 19 use index
            /// 1.
            /// </summary>
            private string[] DoubleDigitIndonesianArray = { "Puluh", "Belas" };
            /// <summary>
            /// ThreeDigitsToIndonesianWord uses index 2 for hundreds. IndonesianStyle uses
            /// currentDigitNo / 3 + 1, so groups ending 6, 9, 12 and 15 digits from the right take
            /// indexes 3 to 6. Amounts longer than 15 digits are refused before the index could
            /// pass 6.
            /// </summary>
            private string[] HigherDigitIndonesianStringArray = { "", "", "Ratus", "Ribu", "Juta", "Miliar", "Triliun" };

            public NumberToWordConveter(long amount)
            {
                this.m_amount = amount;
            }

            public string Convert()
            {
                return this.IndonesianStyle().ToString();
            }

            /// <summary>
            /// Formats Amount with the id-ID culture's grouping and no decimal places.
            /// </summary>
            public string FormatNumber()
            {
                return this.FormatNumberInIndonesianStyle("id-ID");
            }

            private object IndonesianStyle()
            {

                string strNumber = Amount.ToString();

                // Zero returns "Nul" at once. More than 15 digits returns a fixed message instead
                // of words, since no scale word exists past index 6.
                if (Amount == 0)
                {
                    return "Nul";
                }
                else if (strNumber.Length > 15)
                {
                    return "That's too long...";
                }

                //starts convert
                string retVal = string.Empty;
                // currentDigitNo is the distance, counted from the right, to the left end of the
                // group being read: 3, 6, 9 and so on.
                int currentDigitNo = 3;

                // Holds the leading digits not yet processed. While four or more remain, the next
                // three-digit group is cut from strNumber; otherwise the whole remainder of one to
                // three digits becomes the group.
                string currentNumber7Digits = strNumber;

                int processedLength = 0;
                bool bFormulaRule1 = false;

                do
                {
                    bFormulaRule1 = false;

                    if (currentDigitNo > 3)
                        bFormulaRule1 = true;

                    if (currentNumber7Digits.Length >= 4)
                    {
                        currentNumber7Digits = strNumber.Substring(strNumber.Length - currentDigitNo, 3);
                    }

                    // Groups above the lowest get a scale word. An all-zero group falls to the
                    // else branch, where ThreeDigitsToIndonesianWord(0) yields an empty string and
                    // only a space is added.
                    if (bFormulaRule1 && System.Convert.ToInt32(currentNumber7Digits) != 0)
                    {
                        // Only a leading remainder of exactly "1" matches here, so 1000 gives
                        // "Seribu". An inner group "001" does not match and is fixed by the
                        // replace loop below.
                        if (currentNumber7Digits == "1")
                        {
                            retVal = "Se" + this.HigherDigitIndonesianStringArray[(int)(currentDigitNo / 3) + 1].ToLower() + " " + retVal;
                        }
                        else
                        {
                            retVal = this.ThreeDigitsToIndonesianWord(System.Convert.ToInt32(currentNumber7Digits)) + " " + this.HigherDigitIndonesianStringArray[(int)(currentDigitNo / 3) + 1] + " " + retVal;
                        }
                    }
                    else
                    {
                        retVal = this.ThreeDigitsToIndonesianWord(System.Convert.ToInt32(currentNumber7Digits)) + " " + retVal;
                    }

                    // Trace for 12500: the first pass reads "500" as "Lima Ratus", then the
                    // remainder "12" becomes "Dua Belas Ribu", giving "Dua Belas Ribu Lima Ratus".
                    processedLength = processedLength + currentNumber7Digits.Length;
                    currentNumber7Digits = strNumber.Substring(0, strNumber.Length - processedLength);
                    currentDigitNo = currentDigitNo + 3;
                }
                while (strNumber.Length > processedLength);

                retVal = RemoveSpaces(retVal);

                string tempData = string.Empty;
                // Joins "Satu" with a following scale word. For 1001000 the loop above builds
                // "Sejuta Satu Ribu", and replacing "Satu Ribu" turns it into "Sejuta Seribu".
                // Only the exact adjacent pair is replaced.
                for (int iLoop = 2; iLoop <= this.HigherDigitIndonesianStringArray.Count() - 1; iLoop++)
                {
                    tempData = this.HigherDigitIndonesianStringArray[iLoop];
                    if (retVal.Contains("Satu") && retVal.Contains(tempData))
                    {
                        retVal = retVal.Replace("Satu " + tempData, "Se" + tempData.ToLower());
                    }
                }

                return retVal;
            }

            /// <summary>
            /// Spells 0 to 999, walking the digits left to right while iLoop counts each digit's
            /// place from the right. For example, 215 gives "Dua Ratus Lima Belas" and 110 gives
            /// "Seratus Sepuluh".
            /// </summary>
            private string ThreeDigitsToIndonesianWord(int amount)
            {
                string strNumber = amount.ToString();
                int[] arrNumber = NumberToArray(strNumber);

                int digitNo = 0;
                int currVal = 0;
                string strAdd = "";
                string separator = "";
                string SatTempData = "";
                string IndoCode = "";

                for (int iLoop = arrNumber.Length; iLoop >= 1; iLoop += -1)
                {
                    digitNo = arrNumber.Length - iLoop;
                    currVal = arrNumber[digitNo];
                    IndoCode = this.IndonesianCodeArray[iLoop - 1];
                    SatTempData = this.HigherDigitIndonesianStringArray[System.Convert.ToInt32(IndoCode.Substring(0, 1)) - 1];

                    if (IndoCode == "1")
                    {                        
                        strAdd = strAdd + separator + this.SingleDigitIndonesianArray[currVal];
                    }
                    else if (IndoCode.Length == 2 & currVal != 0)
                    {
                        // comingValue is the units digit. Reading it is within bounds because the
                        // "22" code only occurs when another digit follows.
                        int comingValue = arrNumber[digitNo + 1];
                        if (currVal == 1 & comingValue < 2)
                        {
                            strAdd = strAdd + separator + "Se" + DoubleDigitIndonesianArray[comingValue].ToLower() + " " + SatTempData;
                            // Decrementing iLoop skips the units digit, which has already been
                            // spelled inside the teen word.
                            iLoop--;
                        }
                        else if (currVal == 1 & comingValue >= 2)
                        {
                            strAdd = strAdd + separator + SingleDigitIndonesianArray[comingValue] + " " + DoubleDigitIndonesianArray[1] + " " + SatTempData;
                            iLoop--;
                        }
                        else if (comingValue != 0)
                        {
                            // A tens digit followed by non-zero units gets no scale word here; the
                            // units digit is added on the next pass, so 23 gives "Dua Puluh Tiga".
                            strAdd = strAdd + separator + SingleDigitIndonesianArray[currVal] + " " + DoubleDigitIndonesianArray[0];
                        }
                        else
                        {                            
                            strAdd = strAdd + separator + SingleDigitIndonesianArray[currVal] + " " + DoubleDigitIndonesianArray[0] + " " + SatTempData;
                        }
                    }
                    else if (currVal != 0)
                    {
                        // Only the hundreds place reaches this branch with a non-zero digit, since
                        // non-zero tens are handled above and a zero tens digit adds nothing. A 1
                        // gives "Seratus"; other digits give the digit word plus "Ratus".
                        if (currVal == 1)
                        {
                            strAdd = strAdd + separator + "Se" + SatTempData.ToLower();
                        }
                        else
                        {
                            strAdd = strAdd + separator + SingleDigitIndonesianArray[currVal] + " " + SatTempData;
                        }
                    }
                    // separator is empty only before the first word. Doubled spaces left by empty
                    // words are collapsed later by RemoveSpaces.
                    separator = " ";
                }

                return RemoveSpaces(strAdd);
            }

            private string FormatNumberInIndonesianStyle(string culturalInfoName)
            {
                System.Globalization.CultureInfo culInf = new System.Globalization.CultureInfo(culturalInfoName);
                culInf.NumberFormat.NumberDecimalDigits = 0;
                return Amount.ToString("N", culInf);
            }

            private int[] NumberToArray(string amountString)
            {
                int[] arrNumber = new int[amountString.Length];
                for (int iLoop = arrNumber.Length; iLoop >= 1; iLoop += -1)
                {
                    // Each character must be a digit, otherwise Convert.ToInt32 throws
                    // FormatException.
                    arrNumber[iLoop - 1] = System.Convert.ToInt32(amountString.ToString().Substring(iLoop - 1, 1));
                }
                return arrNumber;
            }

            private string RemoveSpaces(string word)
            {
                // Replaces each non-overlapping pair of spaces with one space in a single pass, so
                // three or four spaces become two, and Trim then removes the spaces at both ends.
                System.Text.RegularExpressions.Regex expression = new System.Text.RegularExpressions.Regex("  ");
                return expression.Replace(word, " ").Trim();
            }
            /// <summary>
            /// Read-only view of the amount given to the constructor, used by both the word
            /// conversion and FormatNumber.
            /// </summary>
            public long Amount
            {
                get
                {
                    return m_amount;
                }
            }
        }
        #endregion
    }
}
