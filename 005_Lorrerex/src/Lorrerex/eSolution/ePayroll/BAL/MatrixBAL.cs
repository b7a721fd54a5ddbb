/*
 * Provides the business layer for matrix definitions and builds a cross-tab report of employee
 * data. Every method that touches the database uses the same connection pattern. If m_oDbConnect
 * is null, the method opens its own connection from the access token, calls a MatrixDAL or
 * EmployeeDAL method, then closes and clears the connection in finally. If m_oDbConnect is already
 * set, the method uses it and leaves it open. LoadMatrixReport loads employee rows and tallies
 * counts or values into a matrix table, a per-group sum table and a grand-total row, optionally as
 * shares of the grand total. LoadGroupType returns a fixed code list without opening any
 * connection.
 */
using System;
using System.Data;

using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Methods share the inherited m_oDbConnect field, so calls on one instance must not overlap
    /// while a method has temporarily opened and stored its own connection there.
    /// </summary>
    public class MatrixBAL : BaseBAL, IMatrixBAL
    {
        public MatrixBAL() { }
        public MatrixBAL(DbConnect dbconnect) : base(dbconnect) { }

        /// <summary>
        /// Wraps the single table returned by the DAL in a new DataSet, so callers find the rows at
        /// Tables[0].
        /// </summary>
        public DataSet LoadByGroupProfileMasterCode(GroupProfileMaster groupprofilemaster, AccessToken accesstoken) 
        { 
            MatrixDAL matrixDAL = new MatrixDAL();
            DataSet resultDataSet = new DataSet();
            DbToken sqlserverDbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            
            // Records whether this call opened the connection, so finally closes only a connection
            // it owns and never one that was already set.
            bool bIsOpenbyMethod = false;
            try
            {
                if (m_oDbConnect == null)
                {
                    bIsOpenbyMethod = true;
                    m_oDbConnect = new DbConnect();
                    m_oDbConnect.OpenConnection(sqlserverDbToken);
                }
                resultDataSet.Tables.Add(matrixDAL.LoadbyGroupProfileMasterCode(groupprofilemaster, m_oDbConnect));
            }
            catch (Exception excep)
            {
                throw excep;
            }
            finally
            {
                if (bIsOpenbyMethod)
                {
                    m_oDbConnect.CloseConnection();
                    // Clearing the field lets the next call open a fresh connection instead of
                    // reusing a closed one.
                    m_oDbConnect = null;
                }
            }
            return resultDataSet;
        }
        /// <summary>
        /// Fills the passed matrix in place from the first matching row and ignores any further
        /// rows. Each of RowA, RowB, AxisX and AxisY gets its SearchType from the column of the
        /// same name and its SearchParam from the column with a "Data" suffix.
        /// </summary>
        public void LoadSingleByNameandGroupProfileMasterCode(ref Matrix matrix, AccessToken accesstoken) 
        {
            MatrixDAL matrixDAL = new MatrixDAL();
            DbToken sqlserverDbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dtable;
            bool bIsOpenbyMethod = false;
            try
            {
                if (m_oDbConnect == null)
                {
                    bIsOpenbyMethod = true;
                    m_oDbConnect = new DbConnect();
                    m_oDbConnect.OpenConnection(sqlserverDbToken);
                }
                dtable = matrixDAL.LoadbyNameandGroupProfileMasterCode(matrix, m_oDbConnect);
                if (dtable.Rows.Count > 0)
                {
                    matrix.RowA.SearchType = dtable.Rows[0]["RowA"].ToString().Trim();
                    matrix.RowA.SearchParam = dtable.Rows[0]["RowAData"].ToString().Trim();

                    matrix.RowB.SearchType = dtable.Rows[0]["RowB"].ToString().Trim();
                    matrix.RowB.SearchParam = dtable.Rows[0]["RowBData"].ToString().Trim();

                    matrix.AxisX.SearchType = dtable.Rows[0]["AxisX"].ToString().Trim();
                    matrix.AxisX.SearchParam = dtable.Rows[0]["AxisXData"].ToString().Trim();

                    matrix.AxisY.SearchType = dtable.Rows[0]["AxisY"].ToString().Trim();
                    matrix.AxisY.SearchParam = dtable.Rows[0]["AxisYData"].ToString().Trim();

                    matrix.Description = dtable.Rows[0]["Descr"].ToString().Trim();
                }
                else
                {
                    // Zero rows is treated as an error rather than leaving the matrix unchanged.
                    // The throw is inside try, so finally still closes a connection this call
                    // opened.
                    throw new Exception("No Data");
                }
            }
            catch (Exception excep)
            {
                throw excep;
            }
            finally
            {
                if (bIsOpenbyMethod)
                {
                    m_oDbConnect.CloseConnection();
                    m_oDbConnect = null;
                }
            }
        }
        /// <summary>
        /// Builds the group types in memory as Value/Desc pairs. The token is built, but no
        /// connection is opened, so this works without a database.
        /// </summary>
        public DataSet LoadGroupType(AccessToken accesstoken) 
        {
            DataTable dt;
            DataSet resultDataSet = new DataSet();
            DbToken sqlserverDbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            try
            {
                dt = new DataTable();
                dt.Columns.Add("Value");
                dt.Columns.Add("Desc");

                dt.Rows.Add(new object[] { "DEP", "DEPARTMENT" });
                dt.Rows.Add(new object[] { "CAT", "CATEGORY" });
                dt.Rows.Add(new object[] { "CST", "COST CENTRE" });
                dt.Rows.Add(new object[] { "OCU", "OCCUPATION" });
                dt.Rows.Add(new object[] { "JOB", "JOB GRADE" });
                dt.Rows.Add(new object[] { "SEC", "SECTION" });
                dt.Rows.Add(new object[] { "REL", "RELIGION" });
                dt.Rows.Add(new object[] { "RAC", "RACE" });
                dt.Rows.Add(new object[] { "GEN", "GENDER" });
                dt.Rows.Add(new object[] { "NAT", "NATIONAL" });
                dt.Rows.Add(new object[] { "MAS", "MARITAL" });
                dt.Rows.Add(new object[] { "PAT", "PAY TYPE" });
                dt.Rows.Add(new object[] { "DIV", "DIVISION" });
                resultDataSet.Tables.Add(dt);
            }
            catch (Exception excep)
            {
                throw excep;
            }
            finally
            {
            }
            return resultDataSet;
        }
        //MatrixBAL
        public void DeletebyNameandGroupProfileMasterCode(Matrix matrix, AccessToken accesstoken)
        {
            DbToken sqlserverDbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            MatrixDAL matrixDAL = new MatrixDAL();
            bool bIsOpenbyMethod = false;
            try
            {
                if (m_oDbConnect == null)
                {
                    bIsOpenbyMethod = true;
                    m_oDbConnect = new DbConnect();
                    m_oDbConnect.OpenConnection(sqlserverDbToken);
                }
                matrixDAL.DeletebyNameandGroupProfileMasterCode(matrix, m_oDbConnect);
            }
            catch (Exception excep)
            {
                throw excep;
            }
            finally
            {
                matrixDAL = null;
                if (bIsOpenbyMethod)
                {
                    m_oDbConnect.CloseConnection();
                    m_oDbConnect = null;
                }
            }
        }

        //MatrixBAL
        public bool NameandGroupProfileMasterCodeExists(Matrix matrix, AccessToken accesstoken)
        {
            DbToken sqlserverDbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            MatrixDAL matrixDAL = new MatrixDAL();
            bool bIsOpenbyMethod = false;
            bool bIsFound = false;
            try
            {
                if (m_oDbConnect == null)
                {
                    bIsOpenbyMethod = true;
                    m_oDbConnect = new DbConnect();
                    m_oDbConnect.OpenConnection(sqlserverDbToken);
                }
                bIsFound = (matrixDAL.GetRowCountbyNameandGroupProfileMasterCode(matrix, m_oDbConnect) > 0);
            }
            catch (Exception excep)
            {
                throw excep;
            }
            finally
            {
                matrixDAL = null;
                if (bIsOpenbyMethod)
                {
                    m_oDbConnect.CloseConnection();
                    m_oDbConnect = null;
                }
            }
            return bIsFound;
        }
        //MatrixBAL
        public void Insert(Matrix matrix, AccessToken accesstoken)
        {
            bool bIsOpenbyMethod = false;
            DbToken sqlserverDbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            MatrixDAL matrixDAL = new MatrixDAL();
            try
            {
                if (m_oDbConnect == null)
                {
                    bIsOpenbyMethod = true;
                    m_oDbConnect = new DbConnect();
                    m_oDbConnect.OpenConnection(sqlserverDbToken);
                }
                matrixDAL.Insert(matrix, m_oDbConnect);
            }
            catch (Exception excep)
            {
                throw excep;
            }
            finally
            {
                matrixDAL = null;
                if (bIsOpenbyMethod)
                {
                    m_oDbConnect.CloseConnection();
                    m_oDbConnect = null;
                }
            }
        }
        //MatrixBAL
        public void UpdatebyNameandGroupProfileMasterCode(Matrix matrix, AccessToken accesstoken)
        {
            DbToken sqlserverDbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool bIsOpenbyMethod = false;
            MatrixDAL matrixDAL = new MatrixDAL();
            try
            {
                if (m_oDbConnect == null)
                {
                    bIsOpenbyMethod = true;
                    m_oDbConnect = new DbConnect();
                    m_oDbConnect.OpenConnection(sqlserverDbToken);
                }
                matrixDAL.UpdatebyNameandGroupProfileMasterCode(matrix, m_oDbConnect);
            }
            catch (Exception excep)
            {
                throw excep;
            }
            finally
            {
                matrixDAL = null;
                if (bIsOpenbyMethod)
                {
                    m_oDbConnect.CloseConnection();
                    m_oDbConnect = null;
                }
            }
        }

        /// <summary>
        /// Returns a DataSet with four tables in order: 0 the employee rows loaded for the query, 1
        /// the matrix keyed by the Y value and row groups, 2 the per-group sums, and 3 one
        /// grand-total row. Each X-axis value becomes a numeric column in tables 1 to 3.
        /// </summary>
        public DataSet LoadMatrixReport(Matrix matrix, Query query, Period period, Company company, AccessToken accesstoken)
        {
            DbToken sqlserverDbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            
            DataSet dsOut = new DataSet();

            bool bIsOpenbyMethod = false;
            bool bIsRow = false;
            bool bIsRowB = false;

            bool bIsTotalByValue = false;
            bool bIsTotalByPercent = false;

            bool bIsAxisSalaryRangeType = false;

            try
            {
                
                if (m_oDbConnect == null)
                {
                    bIsOpenbyMethod = true;
                    m_oDbConnect = new DbConnect();
                    m_oDbConnect.OpenConnection(sqlserverDbToken);
                    // IsEncrypt is set only on a connection this method opens. A connection that
                    // was already set keeps its own setting.
                    m_oDbConnect.IsEncrypt = accesstoken.IsEncrypt;
                }


                // Spaces are removed so the search types match data column names and the range
                // names tested below. For example, "SERVICE YEAR" becomes "SERVICEYEAR".
                matrix.AxisX.SearchType = matrix.AxisX.SearchType.Replace(" ", "");
                matrix.AxisY.SearchType = matrix.AxisY.SearchType.Replace(" ", "");
                matrix.RowA.SearchType = matrix.RowA.SearchType.Replace(" ", "");
                matrix.RowB.SearchType = matrix.RowB.SearchType.Replace(" ", "");

                // A RowB with no RowA still falls into the last branch of each three-way test
                // below, giving a three-part key that uses both row columns.
                bIsRow = (matrix.RowA.SearchType.Trim() != "");
                bIsRowB = matrix.RowB.SearchType.Trim() != "";
                                                
                // Option 'C' totals RANGEVALUE amounts, 'B' counts heads and converts them to
                // shares, and 'D' does both. Any other letter gives plain head counts.
                bIsTotalByValue = (matrix.Option == 'C' || matrix.Option == 'D');
                bIsTotalByPercent = (matrix.Option == 'B' || matrix.Option == 'D');

                // These four Y-axis types are not read from a data column. Each employee is placed
                // in a band by GetRangeType using its RANGEVALUE.
                bIsAxisSalaryRangeType = ((matrix.AxisY.SearchType == "SALARY")   ||
                                          (matrix.AxisY.SearchType == "AGE")      ||
                                          (matrix.AxisY.SearchType == "SERVICEYEAR") ||
                                          (matrix.AxisY.SearchType == "SERVICEMONTH"));

                // The query variant that also returns the wage is used whenever RANGEVALUE is
                // needed, because the loop below parses that column in exactly these cases.
                if (bIsTotalByValue || bIsAxisSalaryRangeType)
                {
                    dsOut.Tables.Add(employeeDAL.LoadCodeandCodesandHiredDateandTerminationDateandWagebyMatrixandQueryandPeriodandCompany(query, period, matrix, company, m_oDbConnect));
                }
                else
                {
                    dsOut.Tables.Add(employeeDAL.LoadCodeandCodesandHiredDateandTerminationDatebyMatrixandQueryandPeriodandCompany(query, period, matrix, company, m_oDbConnect));
                }

                DataTable dtmatrix = new DataTable("MaxtricTable");
                dtmatrix.Columns.Add("GB1", typeof(String));

                // SearchParam is a comma list of values, each wrapped in one delimiter character,
                // and Substring(1, Length - 2) strips the first and last characters. For example,
                // "'M','F'" yields columns M and F. A space after a comma would leave a stray
                // character in the name, and a repeated value makes Columns.Add throw.
                string[] aryAxisXValue= matrix.AxisX.SearchParam.Split(',');
                foreach ( string AxisXValue in aryAxisXValue)
                {
                    dtmatrix.Columns.Add(AxisXValue.Substring(1, AxisXValue.Length - 2), typeof(double));
                    dtmatrix.Columns[AxisXValue.Substring(1, AxisXValue.Length - 2)].DefaultValue = 0;
                }


                // Key layout: with no row groups, GB1 holds the Y value. With RowA, a column named
                // after the Y search type holds the Y value and GB1 holds RowA. With both groups,
                // GB2 adds RowB. The key array order must match the primarykey arrays built in the
                // loop.
                DataColumn[] dcprime;
                if (!bIsRow && !bIsRowB)
                {
                    dcprime = new DataColumn[] { dtmatrix.Columns["GB1"] };
                }
                else if (bIsRow && !bIsRowB)
                {
                    dtmatrix.Columns.Add(matrix.AxisY.SearchType, typeof(String));
                    dcprime = new DataColumn[] { dtmatrix.Columns[matrix.AxisY.SearchType], dtmatrix.Columns["GB1"], };
                }
                else
                {
                    dtmatrix.Columns.Add(matrix.AxisY.SearchType, typeof(String));
                    dtmatrix.Columns.Add("GB2", typeof(String));
                    dcprime = new DataColumn[] { dtmatrix.Columns[matrix.AxisY.SearchType], dtmatrix.Columns["GB1"], dtmatrix.Columns["GB2"], };
                }
                dtmatrix.PrimaryKey = dcprime;
                dtmatrix.Rows.Clear();

                // The sum table totals across all Y values for each row group. With no row groups,
                // it is keyed by the Y value alone, so its rows equal the matrix rows.
                DataTable dtsum = new DataTable("MaxtricSum");
                if (!bIsRow && !bIsRowB)
                {
                    dtsum.Columns.Add("GB1", typeof(String));
                    dcprime = new DataColumn[] { dtsum.Columns["GB1"], };
                }
                else if (bIsRow && !bIsRowB)
                {
                    dtsum.Columns.Add("GB1", typeof(String));
                    dcprime = new DataColumn[] { dtsum.Columns["GB1"], };
                }
                else
                {
                    dtsum.Columns.Add("GB1", typeof(String));
                    dtsum.Columns.Add("GB2", typeof(String));
                    dcprime = new DataColumn[] { dtsum.Columns["GB1"], dtsum.Columns["GB2"], };
                }
   
                foreach (string AxisXValue in aryAxisXValue)
                {
                    dtsum.Columns.Add(AxisXValue.Substring(1, AxisXValue.Length - 2), typeof(double));
                    dtsum.Columns[AxisXValue.Substring(1, AxisXValue.Length - 2)].DefaultValue = 0;
                }
                dtsum.PrimaryKey = dcprime;
                dtsum.Rows.Clear();



                // The total table has no key and no defaults. It gets exactly one row, summing
                // each X column over every matrix row.
                DataTable dttotal = new DataTable("TotalSum");
                foreach (string AxisXValue in aryAxisXValue)
                {
                    dttotal.Columns.Add(AxisXValue.Substring(1, AxisXValue.Length - 2), typeof(double));
                }

                dsOut.Tables.Add(dtmatrix);
                dsOut.Tables.Add(dtsum);
                dsOut.Tables.Add(dttotal);

                DataRow drsum = null;
                for (int i = 0; i < dsOut.Tables[0].Rows.Count; i++)
                {
                    DataRow dr = dsOut.Tables[0].Rows[i];

                    // The employee's X value must equal one of the stripped SearchParam values.
                    // Otherwise indexing the result row by it throws, and the error surfaces as an
                    // ArgumentException.
                    string sAxisXValue = dr[matrix.AxisX.SearchType].ToString().Trim();
                    DataRow drResult;
                    double dDRValue = 0;
                    if (bIsTotalByValue || bIsAxisSalaryRangeType)
                    {
                        // An empty or non-numeric RANGEVALUE throws here. For range-type Y axes
                        // without value totals, the parsed value only picks the band and each
                        // employee still counts as 1.
                        dDRValue = double.Parse(dr["RANGEVALUE"].ToString().Trim());
                    }

                    string sAxisYValue = bIsAxisSalaryRangeType ? GetRangeType(matrix.AxisY, dDRValue) : dr[matrix.AxisY.SearchType].ToString().Trim();

                    object[] primarykey;
                    if (!bIsRow && !bIsRowB)
                        primarykey = new object[] { sAxisYValue };
                    else if (bIsRow && !bIsRowB)
                        primarykey = new object[] { sAxisYValue, dr[matrix.RowA.SearchType].ToString().Trim() };
                    else
                        primarykey = new object[] { sAxisYValue, dr[matrix.RowA.SearchType].ToString().Trim(), dr[matrix.RowB.SearchType].ToString().Trim() };

                    // Find needs the key values in primary-key order. For example, two employees
                    // with the same Y value and groups and X value M give 2 in that cell for
                    // counts, or the sum of their two values for value totals.
                    drResult = dtmatrix.Rows.Find(primarykey);
                    if (drResult != null)
                    {
                        drResult[sAxisXValue] = bIsTotalByValue ? (double.Parse(drResult[sAxisXValue].ToString()) + dDRValue):
                                                                  (double.Parse(drResult[sAxisXValue].ToString()) + 1);
                    }
                    else
                    {
                        drResult = dtmatrix.NewRow();
                        if (!bIsRow && !bIsRowB)
                            drResult["GB1"] = sAxisYValue;
                        else
                            drResult[matrix.AxisY.SearchType] = sAxisYValue;

                        if (!bIsRow && !bIsRowB)
                        {
                        }
                        else if (bIsRow && !bIsRowB)
                            drResult["GB1"] = dr[matrix.RowA.SearchType].ToString().Trim();
                        else
                        {
                            drResult["GB1"] = dr[matrix.RowA.SearchType].ToString().Trim();
                            drResult["GB2"] = dr[matrix.RowB.SearchType].ToString().Trim();
                        }

                        // The other X cells of a new row start at the column default of 0, so
                        // later increments can parse them.
                        drResult[sAxisXValue] = bIsTotalByValue ? (double)dDRValue : 1;
                        dtmatrix.Rows.Add(drResult);
                    }

                    object[] sumkey;
                    if (!bIsRow && !bIsRowB)
                        sumkey = new object[] { sAxisYValue };
                    else if (bIsRow && !bIsRowB)
                        sumkey = new object[] { dr[matrix.RowA.SearchType].ToString().Trim() };
                    else
                        sumkey = new object[] { dr[matrix.RowA.SearchType].ToString().Trim(), dr[matrix.RowB.SearchType].ToString().Trim() };


                    // Accumulates into the sum table the same way, using only the row-group values
                    // as key, or the Y value when there are no groups.
                    drsum = dtsum.Rows.Find(sumkey);
                    if (drsum == null)
                    {
                        drsum = dtsum.NewRow();
                        if (!bIsRow && !bIsRowB)
                            drsum["GB1"] = sAxisYValue;
                        else if (bIsRow && !bIsRowB)
                            drsum["GB1"] = dr[matrix.RowA.SearchType].ToString().Trim();
                        else
                        {
                            drsum["GB1"] = dr[matrix.RowA.SearchType].ToString().Trim();
                            drsum["GB2"] = dr[matrix.RowB.SearchType].ToString().Trim();
                        }
                        drsum[sAxisXValue] = bIsTotalByValue ? (double)dDRValue : 1;
                        dtsum.Rows.Add(drsum);
                    }
                    else
                    {
                        drsum[sAxisXValue] = bIsTotalByValue ? (double.Parse(drsum[sAxisXValue].ToString()) + dDRValue) :
                                                                  (double.Parse(drsum[sAxisXValue].ToString()) + 1);
                    }
                }


                // The total row's cells start as DBNull, which converts to an empty string, so the
                // first addition treats them as 0. With no employees, the row is added with every
                // cell empty.
                DataRow drdrsum = dttotal.NewRow();
                for (int i = 0; i < dtmatrix.Rows.Count; i++)
                {
                    DataRow dr = dtmatrix.Rows[i];
                    foreach (string AxisXValue in aryAxisXValue)
                    {
                        string AxisXValue_1 = AxisXValue.Substring(1, AxisXValue.Length - 2);

                        drdrsum[AxisXValue_1] = (double)((drdrsum[AxisXValue_1].ToString().Trim() == "" ? 0 : double.Parse(drdrsum[AxisXValue_1].ToString())) +
                                                           (double.Parse(dr[AxisXValue_1].ToString())));
                    }
                }
                dttotal.Rows.Add(drdrsum);


                // Converts every figure into a share of the grand total. For example, totals M =
                // 30 and F = 10 give dSum = 40, so the totals become 0.75 and 0.25, and a matrix
                // cell of 6 becomes 0.15. Empty total cells fail TryParse and are skipped.
                if (bIsTotalByPercent)
                {
                    double dchkValue = 0;
                    double dSum = 0;

                    for (int irow = 0; irow < dttotal.Rows.Count; irow++)
                    {
                        dSum = 0;
                        for (int icol = 0; icol < dttotal.Columns.Count; icol++)
                        {
                            if (double.TryParse(dttotal.Rows[irow][icol].ToString(), out dchkValue))
                            {
                                dSum = dSum + dchkValue;
                            }
                        }

                        for (int icol = 0; icol < dttotal.Columns.Count; icol++)
                        {
                            if (double.TryParse(dttotal.Rows[irow][icol].ToString(), out dchkValue))
                            {
                                dttotal.Rows[irow][icol] = (dchkValue / dSum);
                            }
                        }
                    }

                    // Reuses the dSum left from the total row, so matrix and sum cells are divided
                    // by the same grand total.
                    for (int irow = 0; irow < dtmatrix.Rows.Count; irow++)
                    {
                        for (int icol = 0; icol < dtmatrix.Columns.Count; icol++)
                        {
                            // Only the numeric AxisX columns are divided. Text key columns are
                            // left as they are, even when their value happens to be numeric.
                            if (dtmatrix.Columns[icol].DataType == typeof(double) && double.TryParse(dtmatrix.Rows[irow][icol].ToString(), out dchkValue))
                            {
                                dtmatrix.Rows[irow][icol] = (dchkValue / dSum);
                            }
                        }
                    }

                    for (int irow = 0; irow < dtsum.Rows.Count; irow++)
                    {
                        for (int icol = 0; icol < dtsum.Columns.Count; icol++)
                        {
                            if (dtsum.Columns[icol].DataType == typeof(double) && double.TryParse(dtsum.Rows[irow][icol].ToString(), out dchkValue))
                            {
                                dtsum.Rows[irow][icol] = (dchkValue / dSum);
                            }
                        }
                    }
                }


            }
            catch (Exception excep)    
            {
                // Table names spelled "Maxtric" in error messages are rewritten to "Matrix". Every
                // failure, including a failure to open the connection, reaches the caller as an
                // ArgumentException carrying only the message.
                string sMessage = excep.Message.Replace("Maxtric", "Matrix");
                throw new ArgumentException(sMessage);               
            }
            finally
            {
                employeeDAL = null;
                if (bIsOpenbyMethod)
                {
                    m_oDbConnect.CloseConnection();
                    m_oDbConnect = null;
                }
            }
            
            return dsOut;
        }

         /// <summary>
         /// Bands come from SearchParam as '#'-separated "low-high" pairs, with the low bound
         /// inclusive and the high bound exclusive. Because '-' separates the bounds, a bound
         /// cannot carry a minus sign. For "0-1000#1000-2000", the value 1500 gives "From 1000 To
         /// 2000" and 2500 gives "2000-----". A value below the first band also gets the last-band
         /// label, and an empty SearchParam throws in double.Parse.
         /// </summary>
         private string GetRangeType(Search AxisSalary, double dBasicSalary)
        {
            string[] aryAxisSalary = AxisSalary.SearchParam.Split('#');
            for (int i = 0; i < aryAxisSalary.Length; i++)
            {
                string[] ary = aryAxisSalary[i].Split('-');
                if ((dBasicSalary >= double.Parse(ary[0])) &&
                    (dBasicSalary < double.Parse(ary[1])))
                {
                    return "From " + (double.Parse(ary[0])).ToString().Trim()  + " To " + (double.Parse(ary[1])).ToString().Trim();
                }
                else if (i == aryAxisSalary.Length - 1)
                {
                    return (double.Parse(ary[1])).ToString().Trim() + "-----";
                }
            }
            return "";
        }

    }
}
