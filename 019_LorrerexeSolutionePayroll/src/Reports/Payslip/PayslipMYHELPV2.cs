/*
 * Builds the Malaysian HELP payslip. Employee rows are copied by reflection into
 * PayslipEmployeeMalaysiaV2, where a string code found in any column whose name starts with "logo"
 * chooses which sized logo slot receives the row's LOGO bytes. GenerateReport opens the template,
 * sets a page header carrying a watermark image read from disk, sets margins, scale and
 * resolution, and then runs the FlexCel merge. Parameters and data are bound to the report object
 * before Run, and the filled workbook is returned to the caller.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.IO;
using System.Reflection;
using Lorrerex.eSolution.ePayroll.Adapters.FlexcelReports;

namespace Lorrerex.eSolution.ePayroll.Reports.Payslip
{
    public class PayslipMYHELPV2 : PayslipModal
    {
        /// <summary>
        /// The base always receives Malaysia; the country argument is not passed on.
        /// </summary>
        public PayslipMYHELPV2(DataSet ds, DateTime payDate, FlexcelUtility.Country country = FlexcelUtility.Country.Malaysia)
            : base(ds, payDate, FlexcelUtility.ReportSize.A4, FlexcelUtility.Country.Malaysia)
        { }

        public override string CurrentFolderName
        {
            get
            {
                return base.CurrentFolderName + @"\HELP";
            }
        }

        /// <summary>
        /// Only the Malaysia A4 template path is overridden, which matches the country the
        /// constructor always passes.
        /// </summary>
        public override string MalaysiaReportTemplateFilePathA4
        {
            get { return GetFullFolderPath + @"\payslipMYV2_HELP.xls"; }
        }
        public override DataTable Employee
        {
            get
            {
                return GetEmployee<PayslipEmployeeMalaysiaV2>();
            }
        }

        /// <summary>
        /// Replaces the base's item construction with the reflection copy below. The new()
        /// constraint that lets the method call new T() is inherited from the overridden
        /// declaration.
        /// </summary>
        protected override T CreateItemFromRow<T>(DataRow row)
        {
            T item = new T();
            SetItemFromRow(item, row);
            return item;
        }

        /// <summary>
        /// Copies each column into the property of the same name, matched case-sensitively. Columns
        /// with no matching property, or whose value is DBNull, are skipped.
        /// </summary>
        private void SetItemFromRow<T>(T item, DataRow row) where T : new()
        {
            foreach (DataColumn col in row.Table.Columns)
            {
                string colname = col.ColumnName;
                // Any column named "logo…" in any letter case that holds a string is read as a
                // position code, not a value. Such a column therefore never fills a property of
                // its own name, including LOGOPOS.
                if (colname.ToLower().StartsWith("logo") && row[col].GetType() == typeof(string))
                {
                    // With PrintAddr off, the code picks the slot. For "L300" the LOGO bytes go to
                    // LogoLeft300, and every other sized slot keeps the transparent default set by
                    // the constructor.
                    if (!PrintAddr)
                    {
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
                            // A 700 code shares the 600 slot on each side.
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
                            // An empty code leaves an empty property name, so no property matches
                            // and no logo is set.
                            case "":
                                colname = "";
                                break;
                            // Any other code stops the whole row with an exception. The check
                            // applies only when PrintAddr is off.
                            default:
                                throw new Exception("Logo width is not recognized. Please conatct admin for more information.");
                        }
                    }
                    else
                        colname = "LogoRight";

                    PropertyInfo pi = item.GetType().GetProperty(colname);
                    // The bytes always come from the LOGO column, not the code column, and a
                    // DBNull LOGO leaves the slot at its default.
                    if (pi != null && row["LOGO"] != DBNull.Value)
                        pi.SetValue(item, row["LOGO"] as byte[], null);
                }
                else
                {
                    PropertyInfo pi = item.GetType().GetProperty(colname);
                    // GetSetMethod returns only a public setter, so getter-only properties such as
                    // PAYSLIPDATE, OTDate and PrintHiredDate are skipped, even when a column has
                    // the same name.
                    if (pi != null && row[col] != DBNull.Value && pi.GetSetMethod() != null)
                    {
                        // Dispatches on the property type's full name; a Nullable<DateTime>
                        // appears in that name as "System.Nullable`1[System.DateTime]".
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
                                // Strings are trimmed, so padded text from fixed-width columns
                                // arrives without trailing spaces.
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
                                    // Reads any value starting with "t" or "y" after lowering and
                                    // trimming as true. "Yes" and "True" give true, while "1" and
                                    // "N" give false.
                                    pi.SetValue(item, temp.StartsWith("t") || temp.StartsWith("y"), null);
                                    break;
                                }
                            default:
                                // A matching property of any type not listed here stops the whole
                                // conversion.
                                throw new Exception(pi.PropertyType.ToString() + " is not expected.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depends on GetTemplateFilePath resolving to an existing template. The watermark JPEG
        /// must also exist in the WATERMARK_IMG folder beside this layout's folder, or opening the
        /// file throws before the merge.
        /// </summary>
        public override XlsFile GenerateReport()
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(GetTemplateFilePath());

            var headerAndFooter = new THeaderAndFooter
            {
                AlignMargins = true,
                ScaleWithDoc = true,
                DiffFirstPage = false,
                DiffEvenPages = false,
                DefaultHeader = "&C\n\n\n\n\n\n\n\n\n\n\n &G",
                DefaultFooter = "",
                FirstHeader = "",
                FirstFooter = "",
                EvenHeader = "",
                EvenFooter = "",
            };
            xls.SetPageHeaderAndFooter(headerAndFooter);

            // The image is read into memory with a single Read call, and the stream is closed
            // before the merge runs.
            using (FileStream fs2 = new FileStream(GetFullFolderPath + @"\..\WATERMARK_IMG\HELP_wm.jpg", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] byLogo = new byte[fs2.Length];
                fs2.Read(byLogo, 0, byLogo.Length);

                THeaderOrFooterImageProperties properties = new THeaderOrFooterImageProperties();
                properties.FileName = "HELP_wm";

                properties.Anchor = new THeaderOrFooterAnchor(775, 775);
                xls.SetHeaderOrFooterImage(THeaderAndFooterKind.Default, THeaderAndFooterPos.HeaderCenter, byLogo, TXlsImgType.Jpeg, properties);
            }

            xls.PrintHCentered = true;
            // The margins are given in centimetres and divided by 2.54 into inches, the unit they
            // are passed in. For example, 0.8 cm becomes about 0.315 in.
            xls.SetPrintMargins(new TXlsMargins(0.1 / 2.54, 0.8 / 2.54, 0.1 / 2.54, 0.5 / 2.54, 0.5 / 2.54, 0.0));
            xls.PrintNumberOfHorizontalPages = 0;
            xls.PrintNumberOfVerticalPages = 0;
            xls.PrintScale = 97;
            xls.PrintXResolution = 600;
            xls.PrintYResolution = 600;

            // Perform the Merge
            using (FlexCelReport fr = new FlexCelReport())
            {
                // Parameters and data must be registered before Run, which merges them into the
                // opened template.
                BindParam(fr);
                SetData(fr);

                fr.Run(xls);

                // Only the report object is disposed here; the caller receives the workbook and is
                // responsible for it.
                return xls;
            }
        }
    }

    /// <summary>
    /// Extends the employee record with one logo slot per position and size code, so the template
    /// can show whichever slot the row's code filled.
    /// </summary>
    public class PayslipEmployeeMalaysiaV2 : PayslipEmployee
    {
        public string LOGOPOS { get; set; }
        public PayslipEmployeeMalaysiaV2() : base()
        {
            // The sized slots start as the shared transparent array. LogoWide and LogoCentre are
            // not in this chain and stay null until a row fills them.
            LogoLeft200 = LogoLeft300 = LogoLeft400 = LogoLeft500 = LogoLeft600 = LogoCentre200 = LogoCentre300 = LogoCentre400 = LogoCentre500 = LogoCentre600 = LogoRight200 = LogoRight300 = LogoRight400 = LogoRight500 = LogoRight600 = PayslipEmployee.TransparentImage;
        }
        public byte[] LogoWide { get; set; }
        public byte[] LogoCentre { get; set; }
        public byte[] LogoLeft200 { get; set; }
        public byte[] LogoLeft300 { get; set; }
        public byte[] LogoLeft400 { get; set; }
        public byte[] LogoLeft500 { get; set; }
        public byte[] LogoLeft600 { get; set; }
        public byte[] LogoRight200 { get; set; }
        public byte[] LogoRight300 { get; set; }
        public byte[] LogoRight400 { get; set; }
        public byte[] LogoRight500 { get; set; }
        public byte[] LogoRight600 { get; set; }
        public byte[] LogoCentre200 { get; set; }
        public byte[] LogoCentre300 { get; set; }
        public byte[] LogoCentre400 { get; set; }
        public byte[] LogoCentre500 { get; set; }
        public byte[] LogoCentre600 { get; set; }
    }
}
