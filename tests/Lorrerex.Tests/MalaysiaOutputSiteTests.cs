using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Lorrerex.Tests
{
    /// <summary>
    /// The process page's run of the seeded Malaysian employees (MY00001 RM4,000, MY00002 RM5,500; company MYDEMO, db/87),
    /// signed in as MYADMIN, once for the class; what the run writes is removed again afterwards.
    /// </summary>
    public sealed class MalaysiaSeededRun : SeededPayRun
    {
        public MalaysiaSeededRun() : base("MYADMIN", "MY00001", "MY00002") { }
    }

    /// <summary>
    /// The Malaysian outputs of the seeded run from their pages (Payroll icon menu) as MYADMIN: the EA form, the e-Form's
    /// e-CP8D employees' text file and the CIMB transfer file.
    /// </summary>
    public class MalaysiaOutputSiteTests : IClassFixture<MalaysiaSeededRun>
    {
        private readonly string key = "O" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpper();

        // The value of the first option of a page's select whose value holds the given text.
        private static string Option(string html, string select, string holding)
        {
            Match list = Regex.Match(html, "<select[^>]*name=\"" + Regex.Escape(select) + "\".*?</select>", RegexOptions.Singleline);
            return Regex.Matches(list.Value, "<option[^>]*value=\"([^\"]*)\"").Cast<Match>().Select(o => System.Net.WebUtility.HtmlDecode(o.Groups[1].Value))
                .First(v => v.Contains(holding));
        }

        // The entries of a zip the page sends, by name.
        private static Dictionary<string, byte[]> Unzip(byte[] zip)
        {
            var entries = new Dictionary<string, byte[]>();
            using (var zin = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(new System.IO.MemoryStream(zip)))
            {
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
                while ((entry = zin.GetNextEntry()) != null)
                {
                    var copy = new System.IO.MemoryStream();
                    zin.CopyTo(copy);
                    entries[entry.Name] = copy.ToArray();
                }
            }
            return entries;
        }

        /// <summary>
        /// The EA form (Pin.2024) of MYDEMO's income tax number lists MYDEMO's two employees of the run (name and NRIC), and
        /// no employee another company paid in the year (here one of IDDEMO's).
        /// </summary>
        [Fact]
        public void EaFormListsTheCompanysEmployeesAlone()
        {
            var other = new Dictionary<string, object> { { "@E", key } };
            TestDatabase.Run(other, @"INSERT INTO EMPLOYEE (EMP_NO, EMP_NAME, COMPANY_CODE, COMPANYCODE, HIRED_DATE) VALUES (@E, 'ID ' + @E, 'IDDEMO', 'IDDEMO', '2020-01-01');
 INSERT INTO P_HTRX (PERIOD, CYCLE, EMPCODE, PAYCODE, TRANSTYPE, AMT_EE, AMT_ER, COMPANY, TRIAL_RUN) VALUES ('202601', 'E', @E, 'BASIC', 'WAGES', 8000000, 0, 'IDDEMO', 'F')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    const string path = "ReportFlex/Malaysia/EAFormSetup.aspx";
                    string page = site.Get(path);
                    var entries = Unzip(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "MYDEMO|") }, { "ddlVersion", "2024" }, { "btnExcel", "btnExcel" },
                    }));
                    string form = WebSite.WorkbookText(entries["EA Form.xlsx"]);
                    string[] listed = Regex.Matches(form, "^([^\t\n]+)\t", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value)
                        .Where(v => v == key || v.StartsWith("MY0") || v.StartsWith("ID0")).ToArray();
                    Assert.Equal(new[] { "MY00001", "MY00002" }, listed);
                    Assert.Contains("MY00001\tAHMAD BIN ISMAIL\t910510145555\t", form);
                }
            }
            finally
            {
                TestDatabase.Run(other, "DELETE FROM P_HTRX WHERE EMPCODE = @E; DELETE FROM EMPLOYEE WHERE EMP_NO = @E");
            }
        }

        /// <summary>
        /// The e-Form's e-CP8D employees' text file (Data Praisi, Maklumat Diskette) of MYDEMO's income tax number lists both
        /// seeded employees, each field in its column of the file's layout (OUT_D_D, COL_FROM and COL_TO): the name, the
        /// income tax number's 11 digits and the NRIC, then the fields written as they are, each after its '|', the year's
        /// PCB last.
        /// </summary>
        [Fact]
        public void Cp8dTextFileListsTheEmployeesInTheLayoutsColumns()
        {
            using (var site = new WebSite())
            {
                Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                const string path = "ReportFlex/Malaysia/EForm.aspx";
                string page = site.Get(path);
                var entries = Unzip(site.PostBackForFile(path, page, new Dictionary<string, string>
                {
                    { "ddlCompanyAndEPF", Option(page, "ddlCompanyAndEPF", "MYDEMO|") }, { "chkPrepare", "on" }, { "ddlSubmissionFormat", "MaklumatDiskette" },
                    { "chkTxtPekerja", "on" }, { "txtPekerjaFileName", "P" + key + ".txt" }, { "btnGenerate", "btnGenerate" },
                }));
                string[] lines = System.Text.Encoding.UTF8.GetString(entries["P" + key + ".txt"]).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                DataTable layout = TestDatabase.Read("SELECT FORMULA_CODE, COL_FROM, COL_TO FROM OUT_D_D WHERE CODE = 'EFormMaklumatDiskettePekerja' AND FORMULA_CODE <> 'FIX' ORDER BY RECORDTYPE");
                Func<string, string, string> column = (line, code) =>
                {
                    DataRow field = layout.Select("FORMULA_CODE = '" + code + "'").Single();
                    return line.Substring(Convert.ToInt32(field["COL_FROM"]) - 1, Convert.ToInt32(field["COL_TO"]));
                };
                foreach (string[] emp in new[] { new[] { "AHMAD BIN ISMAIL", "910510145555", "50.00" }, new[] { "TAN WEI MING", "880312105678", "152.50" } })
                {
                    string line = lines.Single(l => l.StartsWith(emp[0] + " "));
                    Assert.Equal(emp[0].PadRight(60), column(line, "NAM"));
                    Assert.Matches("^[0-9]{11}$", column(line, "RUJ"));
                    Assert.Equal(emp[1], column(line, "ICNEW"));
                    string[] cells = line.Split('|');
                    Assert.Equal(layout.Rows.Count, cells.Length);
                    Assert.Equal(decimal.Parse(emp[2], System.Globalization.CultureInfo.InvariantCulture), decimal.Parse(cells.Last(), System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// The CIMB transfer file (CIMB AUTOPAY) of MYDEMO's employer bank lists both seeded employees with the run's nett
        /// wages (RM3,482.35 and RM4,704.35): its header and each line, all lines of one length, hold each field at its
        /// layout's columns (db/62: COL_FROM, COL_TO wide): the employee's account, name, number and nett wage.
        /// </summary>
        [Fact]
        public void IbgFileListsTheEmployeesNettWages()
        {
            DataTable texts = TestDatabase.Read("SELECT FIELDTYPE, [VALUE] FROM OUTDSK_IBG_D WHERE CODE = 'CIMB_PNE' AND FIELDTYPE IN ('H11', 'H12')");
            try
            {
                using (var site = new WebSite())
                {
                    Assert.Contains("SubMenu.aspx", site.SignIn("Admin#2026", "MYADMIN"));
                    const string path = "ReportFlex/Malaysia/IBGFileTransfer.aspx";
                    string page = site.Get(path);
                    string bank = Option(page, "ddlEmployerBank", "|");
                    string file = System.Text.Encoding.UTF8.GetString(site.PostBackForFile(path, page, new Dictionary<string, string>
                    {
                        { "ddlCompany", "MYDEMO" }, { "ddlBank", "CIMB_PNE" }, { "ddlEmployerBank", bank }, { "txtCompanyAccountNumber", bank.Split('|')[0] },
                        { "txtDate1", "31/01/2026" }, { "txtText1", "SALARY JAN" }, { "txtText2", "CLIENT7" }, { "btnAutoPromtYes", "btnAutoPromtYes" },
                    }));
                    string[] lines = file.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    DataTable layout = TestDatabase.Read("SELECT FIELDTYPE, COL_FROM, COL_TO FROM OUTDSK_IBG_D WHERE CODE = 'CIMB_PNE'");
                    Func<string, string, string> field = (line, type) =>
                    {
                        DataRow row = layout.Select("FIELDTYPE = '" + type + "'").Single();
                        return line.Substring(Convert.ToInt32(row["COL_FROM"]) - 1, Convert.ToInt32(row["COL_TO"]));
                    };
                    Assert.Equal(72, lines[0].Length);
                    Assert.Equal(new[] { "01", bank.Split('|')[0].PadRight(20), "31/01/2026", "SALARY JAN".PadRight(20), "CLIENT7".PadRight(20) },
                        new[] { "H01", "H02", "H03", "H11", "H12" }.Select(type => field(lines[0], type)));
                    Assert.All(lines.Where(l => l.StartsWith("02")), l => Assert.Equal(97, l.Length));
                    foreach (string[] emp in new[] { new[] { "AHMAD BIN ISMAIL", "MY00001", "0011234567", "3482.35" }, new[] { "TAN WEI MING", "MY00002", "0011234568", "4704.35" } })
                    {
                        string line = lines.Single(l => l.Contains(emp[0]));
                        Assert.Equal(new[] { "02", emp[2].PadRight(20), emp[0].PadRight(40), emp[1].PadRight(20), emp[3].PadLeft(15) },
                            new[] { "D01", "D02", "D03", "D04", "D05" }.Select(type => field(line, type)));
                    }
                }
            }
            finally
            {
                // the format's header texts (the page keeps the entered ones there) as they were
                foreach (DataRow text in texts.Rows)
                    TestDatabase.Run(new Dictionary<string, object> { { "@V", text["VALUE"] }, { "@T", text["FIELDTYPE"] } },
                        "UPDATE OUTDSK_IBG_D SET [VALUE] = @V WHERE CODE = 'CIMB_PNE' AND FIELDTYPE = @T");
            }
        }
    }
}
