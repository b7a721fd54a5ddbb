/*
 * Builds the Malaysia A4 V2 payslip from the MalaysiaA4V2 folder. Each employee row is copied by
 * reflection into PayslipEmployeeMalaysiaV2, with a position code in any "logo…" string column
 * routing the LOGO image into one sized slot. GenerateReport then merges parameters and data into
 * the template with no page-setup changes.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.Reflection;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipMalaysiaV2 : PayslipModal
    {
        /// <summary>
        /// Always passes A4 and Malaysia, so the base resolves the Malaysia A4 template overridden
        /// below.
        /// </summary>
        public PayslipMalaysiaV2(DataSet ds, DateTime payDate) : base(ds, payDate, FlexcelUtility.ReportSize.A4, FlexcelUtility.Country.Malaysia)
        { }

        public override string CurrentFolderName
        {
            get
            {
                return base.CurrentFolderName + @"\MalaysiaA4V2";
            }
        }

        public override string MalaysiaReportTemplateFilePathA4
        {
            get { return GetFullFolderPath + @"\payslipMYV2.xls"; }
        }
        /// <summary>
        /// Produces rows of the V2 type so the sized logo properties exist for the mapping to fill.
        /// </summary>
        public override DataTable Employee
        {
            get
            {
                return GetEmployee<PayslipEmployeeMalaysiaV2>();
            }
        }

        /// <summary>
        /// Creates the item with new T() and fills it column by column; the constraint that permits
        /// new T() comes from the base declaration.
        /// </summary>
        protected override T CreateItemFromRow<T>(DataRow row)
        {
            T item = new T();
            SetItemFromRow(item, row);
            return item;
        }

        /// <summary>
        /// Property lookup is case-sensitive and by exact column name. Unmatched or DBNull columns
        /// leave the constructor defaults in place.
        /// </summary>
        private void SetItemFromRow<T>(T item, DataRow row) where T : new()
        {
            foreach (DataColumn col in row.Table.Columns)
            {
                string colname = col.ColumnName;
                // A "logo…" column holding bytes rather than a string takes the normal branch
                // below; only string values are read as position codes.
                if (colname.ToLower().StartsWith("logo") && row[col].GetType() == typeof(string))
                {
                    if (!PrintAddr)
                    {
                        // For example, code "M500" sends the LOGO column's bytes to LogoCentre500,
                        // while "M700" and "M600" both go to LogoCentre600.
                        switch (row[col].ToString())
                        {
                            case "L200":
                                colname = "LogoLeft200"; break;
                            case "L300":
                                colname = "LogoLeft300"; break;
                            case "L400":
                                colname = "LogoLeft400"; break;
                            case "L500":
                                colname = "LogoLeft500"; break;
                            case "L600":
                            case "L700":
                                colname = "LogoLeft600"; break;
                            case "M200":
                                colname = "LogoCentre200"; break;
                            case "M300":
                                colname = "LogoCentre300"; break;
                            case "M400":
                                colname = "LogoCentre400"; break;
                            case "M500":
                                colname = "LogoCentre500"; break;
                            case "M600":
                            case "M700":
                                colname = "LogoCentre600"; break;
                            case "R200":
                                colname = "LogoRight200"; break;
                            case "R300":
                                colname = "LogoRight300"; break;
                            case "R400":
                                colname = "LogoRight400"; break;
                            case "R500":
                                colname = "LogoRight500"; break;
                            case "R600":
                            case "R700":
                                colname = "LogoRight600"; break;
                            case "W":
                                colname = "LogoWide"; break;
                            case "L":
                                colname = "LogoLeft"; break;
                            case "M":
                                colname = "LogoCentre"; break;
                            case "R":
                                colname = "LogoRight"; break;
                            case "B":
                                colname = "LogoBanner"; break;
                            case "":
                                colname = "";
                                break;
                            default:
                                // Unknown codes abort the row only when PrintAddr is off.
                                throw new Exception("Logo width is not recognized. Please conatct admin for more information.");
                        }
                    }
                    else
                        colname = "LogoRight";

                    PropertyInfo pi = item.GetType().GetProperty(colname);
                    if (pi != null && row["LOGO"] != DBNull.Value)
                        pi.SetValue(item, row["LOGO"] as byte[], null);
                }
                else
                {
                    PropertyInfo pi = item.GetType().GetProperty(colname);
                    // Requiring a public setter skips computed, getter-only properties even when a
                    // column shares their name.
                    if (pi != null && row[col] != DBNull.Value && pi.GetSetMethod() != null)
                    {
                        switch (pi.PropertyType.ToString())
                        {
                            case "System.Double":
                                pi.SetValue(item, Convert.ToDouble(row[col]), null); break;
                            case "System.Integer":
                            case "System.Int32":
                                pi.SetValue(item, Convert.ToInt32(row[col]), null); break;
                            case "System.Decimal":
                                pi.SetValue(item, Convert.ToDecimal(row[col]), null); break;
                            case "System.String":
                                // Text values are trimmed before they are stored.
                                pi.SetValue(item, row[col].ToString().Trim(), null); break;
                            case "System.DateTime":
                                pi.SetValue(item, Convert.ToDateTime(row[col]), null); break;
                            case "System.Byte[]":
                                pi.SetValue(item, row[col] as byte[], null); break;
                            case "System.Nullable`1[System.DateTime]":
                                if (row[col] == null)
                                    pi.SetValue(item, null, null);
                                else
                                    pi.SetValue(item, Convert.ToDateTime(row[col]), null);
                                break;
                            case "System.Boolean":
                                {
                                    string temp = row[col].ToString().ToLower().Trim();
                                    // Values starting with "t" or "y" after lowering and trimming
                                    // are true; anything else, such as "1", is false.
                                    pi.SetValue(item, temp.StartsWith("t") || temp.StartsWith("y"), null);
                                    break;
                                }
                            default:
                                // A property type outside this list raises an exception naming
                                // that type.
                                throw new Exception(pi.PropertyType.ToString() + " is not expected.");
                        }
                    }
                }
            }
        }

        public override XlsFile GenerateReport()
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(GetTemplateFilePath());

            //Perform the Merge
            using (FlexCelReport fr = new FlexCelReport())
            {
                // Binding must come before Run; the workbook is returned after the report object
                // is disposed.
                BindParam(fr);
                SetData(fr);

                fr.Run(xls);

                return xls;
            }
        }
    }
}
