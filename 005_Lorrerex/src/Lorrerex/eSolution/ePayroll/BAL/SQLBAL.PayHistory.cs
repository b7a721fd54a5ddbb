using System.Data;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class SQLBAL
    {
        /// <summary>
        /// The pay history import (ExportImport All_Run/New_Run, table P_HTRX): each imported row of
        /// ds's first table becomes its pay transactions and its year-to-date row
        /// (RunDynamicPayHistory_MY), written to tablename and YTDEMPL through exporttotable. Status
        /// gets the import log; the first failure ends the import, its message in
        /// errobj.ERROR_MSG1 and Status.
        /// </summary>
        public void ImportPayHistory(PHeader pheader, DataSet ds, ref string Status, ref ERROR_OBJ errobj, string tablename, AccessToken accesstoken, bool delete)
        {
            bool opened = dao == null;
            try
            {
                DataTable dt = ds.Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataTable row = dt.Clone();
                    row.ImportRow(dt.Rows[i]);
                    DataTable finaldt = null;
                    DataTable finalytd = null;
                    string result = RunDynamicPayHistory_MY(row, ref finaldt, ref finalytd, pheader.PERIOD, tablename, accesstoken);
                    if (result != string.Empty)
                    {
                        errobj.ERROR_MSG1 = result.Trim();
                        Status += result;
                        return;
                    }
                    Status += exporttotable(pheader, finaldt, tablename, accesstoken, delete, null);
                    Status += exporttotable(pheader, finalytd, "YTDEMPL", accesstoken, delete, null);
                }
            }
            finally
            {
                if (opened && dao != null)
                {
                    CloseDB();
                    dao = null;
                }
            }
        }
    }
}
