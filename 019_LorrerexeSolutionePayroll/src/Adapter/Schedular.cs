/*
 * Turns a labour cost query into a pipe-delimited CSV file. When the report is scheduled,
 * LabourCostReport first sets the report period from the current date. It then opens a database
 * connection, loads the rows through LabourCostAdapter, formats them with the ToCSV extension and
 * appends them to a dated file in the configured upload folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public static class Schedular
    {
        /// <summary>
        /// Writes each row's values joined by the delimiter, one line per row, and writes DBNull as
        /// an empty field.
        /// </summary>
        public static StringBuilder ToCSV(this DataTable table, string delimiter, bool includeHeader)
        {
            StringBuilder sb = new StringBuilder();
            if (includeHeader)
            {
                foreach (DataColumn column in table.Columns)
                {
                    sb.Append(column.ColumnName);
                    sb.Append(delimiter);
                }

                // Lowering Length drops the trailing delimiter, and the Remove of zero characters
                // changes nothing, so only a one-character delimiter is fully removed.
                sb.Remove(--sb.Length, 0);
                sb.Append(Environment.NewLine);
            }

            foreach (DataRow row in table.Rows)
            {
                foreach (var item in row.ItemArray)
                {
                    if (item is DBNull) sb.Append(delimiter);
                    else
                    {
                        string itemAsString = item.ToString();
                        sb.Append(itemAsString + delimiter);
                    }
                }

                sb.Remove(--sb.Length, 0);
                sb.Append(Environment.NewLine);
            }

            return sb;
        }

        public static void LabourCostReport(ReportUtility reportUtil, string FileName, AccessTokenDB accesstokenDB)
        {
            if (reportUtil.SCHEDULE)
            {
                // Type 1 is today only, 2 is the current half month and 3 is the whole month; any
                // other value keeps the period already given.
                switch (reportUtil.Type)
                {
                    case 1:
                        reportUtil.PeriodFrom = DateTime.Now.ToString("yyyy-MM-dd");
                        reportUtil.PeriodTo = DateTime.Now.ToString("yyyy-MM-dd");
                        break;

                    case 2:
                        // On the 20th of a 30-day month this gives the 16th to the 30th; on the
                        // 15th or earlier it gives the 1st to the 15th.
                        reportUtil.PeriodFrom = Convert.ToInt32(DateTime.Now.ToString("dd")) <= 15 ? DateTime.Now.ToString("yyyy-MM") + "-01" : DateTime.Now.ToString("yyyy-MM") + "-16";
                        reportUtil.PeriodTo = Convert.ToInt32(DateTime.Now.ToString("dd")) <= 15 ? DateTime.Now.ToString("yyyy-MM") + "-15" : DateTime.Now.ToString("yyyy-MM") + "-" + DateTime.DaysInMonth(Convert.ToInt32(DateTime.Now.ToString("yyyy")), Convert.ToInt32(DateTime.Now.ToString("MM"))).ToString();
                        break;

                    case 3:
                        reportUtil.PeriodFrom = DateTime.Now.ToString("yyyy-MM") + "-01";
                        reportUtil.PeriodTo = DateTime.Now.ToString("yyyy-MM") + "-" + DateTime.DaysInMonth(Convert.ToInt32(DateTime.Now.ToString("yyyy")), Convert.ToInt32(DateTime.Now.ToString("MM"))).ToString();
                        break;
                }
            }
            
            DbConnect dbConn = new DbConnect();
            dbConn.OpenConnection();

            LabourCostAdapter narrativeAdapter = new LabourCostAdapter();
            DataTable dt = narrativeAdapter.LoadLabourCostReport(dbConn, reportUtil, accesstokenDB);
            StringBuilder contents = Schedular.ToCSV(dt, "|", false);

            FileName += DateTime.Now.ToString("yyyyMMdd");
            // Opening in append mode means a second run on the same day adds to the existing file
            // instead of replacing it.
            using (StreamWriter sw = new StreamWriter(ConfigurationManager.AppSettings["EPayrollUpload"].ToString().ToUpper() + "\\" + FileName + ".csv", true))
            {
                sw.Write(contents.ToString());
            }
        }
    }
}
