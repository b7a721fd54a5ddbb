/*
 * Keeps SVSPERIOD rows, each a PERIOD and COMPANY_CODE with a PERCENTS value, in one in-memory
 * DataSet. LoadByKey appends matching rows to table 0 and makes the first new one current. AddNew
 * creates the table from a schema-only query on first use and appends an Added row. Rewind and
 * MoveNext walk the rows through the default view. The properties read the current row and, when
 * set, write both it and the param dictionary, whose keys are GetParamSyntax() plus each column
 * name.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using Lorrerex.PayrollCore.Connection;

namespace Lorrerex.PayrollCore.DataAccess
{
    public class _SVSPERIOD : myDBConnect
    {
        /// <summary>
        /// Set by the one- and two-argument constructors; when it is null, commands run without a
        /// transaction.
        /// </summary>
        private IDbTransaction transaction = null;
        protected IDbDataAdapter dataAdapter = null;
        /// <summary>
        /// Only the two-argument constructor sets it; GetConnection uses ActiveConnection while
        /// this is null.
        /// </summary>
        private IDbConnection connection = null;

        private DataRow currentRow = null;
        private IEnumerator enumerator = null;

        /// <summary>
        /// Matches no row, so a Fill with it yields the columns with no data, which AddNew needs
        /// before its first new row.
        /// </summary>
        private string SelectSQL = "SELECT * FROM SVSPERIOD WHERE 1=0";
        protected DataSet dataSet = new DataSet();

        /// <summary>
        /// The constructor fixes the key set; later code only replaces values.
        /// </summary>
        public Dictionary<string, object> param = new Dictionary<string, object>();
        public _SVSPERIOD()
        {
            param.Add(GetParamSyntax() + "PERIOD", null);
            param.Add(GetParamSyntax() + "PERCENTS", null);
            param.Add(GetParamSyntax() + "COMPANY_CODE", null);
            param.Add(GetParamSyntax() + "ID", null);
        }

        public _SVSPERIOD(IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
        }

        public _SVSPERIOD(IDbConnection connection, IDbTransaction transaction)
            : this()
        {
            this.transaction = transaction;
            this.connection = connection;
        }

        /// <summary>
        /// Resets values to 0 or an empty string rather than back to the constructor's nulls.
        /// </summary>
        public virtual void InitializeParam()
        {
            param[GetParamSyntax() + "PERIOD"] = "";
            param[GetParamSyntax() + "ID"] = 0;
            param[GetParamSyntax() + "PERCENTS"] = 0;
            param[GetParamSyntax() + "COMPANY_CODE"] = "";
        }

        /// <summary>
        /// The schema query runs only while no table exists. The new row becomes current in the
        /// Added state and joins any rows already loaded.
        /// </summary>
        public virtual void AddNew()
        {
            if (dataSet.Tables.Count == 0)
            {
                IDbCommand cmd = GetCommand();
                cmd.Connection = GetConnection();
                cmd.CommandType = CommandType.Text;
                cmd.Transaction = GetTransaction();
                cmd.CommandText = SelectSQL;

                dataAdapter = GetAdapter();
                dataAdapter.SelectCommand = cmd;

                dataAdapter.Fill(dataSet);
            }

            currentRow = dataSet.Tables[0].NewRow();
            dataSet.Tables[0].Rows.Add(currentRow);
        }

        /// <summary>
        /// Looks up the row for one period of one company. Matching rows are appended to any
        /// previously loaded rows, and the first newly loaded row becomes current; with no match,
        /// no row is current.
        /// </summary>
        public virtual bool LoadByKey(string PERIOD,string COMPANYCODE)
        {
            bool ret = false;
            Dictionary<string, object> _whereParam = new Dictionary<string, object>();
            _whereParam.Add(GetParamSyntax() + "PERIOD", PERIOD);
            _whereParam.Add(GetParamSyntax() + "COMPANY_CODE", COMPANYCODE);
            IDbCommand selectCMD = CreateParameters(_whereParam);

            selectCMD.Connection = GetConnection();
            selectCMD.Transaction = GetTransaction();
            selectCMD.CommandType = CommandType.Text;
            selectCMD.CommandText = "SELECT * FROM SVSPERIOD WHERE "
                + "PERIOD = " + GetParamSyntax() + "PERIOD AND "
                + "COMPANY_CODE = " + GetParamSyntax() + "COMPANY_CODE;";
            
            dataAdapter = GetAdapter();
            dataAdapter.SelectCommand = selectCMD;
            // Counting the rows held before the fill picks out the first newly loaded row. For
            // example, with 3 rows held and one match, the row at index 3 becomes current.
            int before = dataSet.Tables.Count > 0 ? dataSet.Tables[0].Rows.Count : 0;
            dataAdapter.Fill(dataSet);

            if (dataSet.Tables[0].Rows.Count > before)
            {
                currentRow = dataSet.Tables[0].Rows[before];
                ret = true;
            }
            else
            {
                currentRow = null;
            }

            _whereParam.Clear();
            return ret;
        }

        public IDbConnection GetConnection()
        {
            if (connection != null)
                return connection;

            return ActiveConnection;
        }

        public IDbTransaction GetTransaction()
        {
            return transaction;
        }

        /// <summary>
        /// Marks a loaded row Deleted. A row still in the Added state is removed from the table
        /// outright.
        /// </summary>
        public virtual void DeleteCurrentRow()
        {
            if (currentRow != null)
            {
                currentRow.Delete();
            }
        }

        public DataRowState RowState()
        {
            if (dataSet.Tables[0] != null && currentRow != null)
            {
                return currentRow.RowState;
            }
            else
            {
                return DataRowState.Detached;
            }

        }

        /// <summary>
        /// The default view leaves out rows marked Deleted, so this can be lower than Rows.Count.
        /// </summary>
        public int RowCount
        {
            get
            {
                int iRet = 0;
                if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null)
                {
                    iRet = dataSet.Tables[0].DefaultView.Count;
                }
                return iRet;
            }
        }

        /// <summary>
        /// Leaves the first row of the default view current, so a walk reads once before each
        /// MoveNext. With an empty view, no row is current.
        /// </summary>
        public void Rewind()
        {
            currentRow = null;
            enumerator = null;
            if (dataSet.Tables[0] != null)
            {
                if (dataSet.Tables[0].DefaultView.Count > 0)
                {
                    enumerator = dataSet.Tables[0].DefaultView.GetEnumerator();
                    enumerator.MoveNext();
                    DataRowView drv = enumerator.Current as DataRowView;
                    currentRow = drv.Row;
                }
            }
        }

        public bool MoveNext()
        {
            bool ret = false;
            if (enumerator != null && enumerator.MoveNext())
            {
                DataRowView drv = enumerator.Current as DataRowView;
                currentRow = drv.Row;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Rows are removed outright rather than marked Deleted, and the tables stay. True means
        /// table 0 exists and is now empty; with no table yet, the result is false.
        /// </summary>
        public bool ClearDataSet()
        {
            bool ret = false;
            dataSet.Clear();

            if (dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count == 0)
                ret = true;

            return ret;
        }

        /// <summary>
        /// The setter discards its value, so an assignment here leaves the held data set in place.
        /// </summary>
        public DataSet GetDataSet
        {
            get
            {
                return dataSet;
            }
            set
            { }
        }
        public virtual string PERIOD
        {
            get
            {
                try
                {
                    return (string)currentRow["PERIOD"];
                }
                catch
                {
                    return String.Empty;
                }
            }

            set
            {
                currentRow["PERIOD"] = value;
                param[GetParamSyntax()+"PERIOD"] = value;
            }
        }
        public virtual string COMPANY_CODE
        {
            get
            {
                try
                {
                    return (string)currentRow["COMPANY_CODE"];
                }
                catch
                {
                    return String.Empty;
                }
            }

            set
            {
                currentRow["COMPANY_CODE"] = value;
                param[GetParamSyntax() + "COMPANY_CODE"] = value;
            }
        }
        public virtual double PERCENTS
        {
            get
            {
                try
                {
                    return string.Equals(currentRow["PERCENTS"].ToString(), string.Empty) ? 0 : Convert.ToDouble(currentRow["PERCENTS"]);
                }
                catch
                {
                    return 0;
                }
            }

            set
            {
                currentRow["PERCENTS"] = value;
                param[GetParamSyntax() + "PERCENTS"] = value;
            }
        }

        /// <summary>
        /// COMPANYCODE holds the column name COMPANY_CODE, matching the SQL and row indexer.
        /// </summary>
        public class ColumnNames
        {
            public const string PERIOD = "PERIOD";
            public const string COMPANYCODE = "COMPANY_CODE";
            public const string PERCENTS = "PERCENTS";
        }
    }
}
