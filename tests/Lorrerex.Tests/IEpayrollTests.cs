using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using IEpayroll.Models;
using IEpayroll.Report;
using Xunit;

namespace Lorrerex.Tests
{
    // The annual data extract of EpayrollInterface.BindADTReport: its file writer needs no server.
    public class IEpayrollTests
    {
        [Fact]
        public void AdtExtractWritesTheHeaderAndOneNumberedPipeLinePerEmployee()
        {
            string dir = Path.Combine(Path.GetTempPath(), "adt" + Guid.NewGuid().ToString("N"), "OUT");
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "ADT.txt");
            var input = new InputModel { COMPANYNAME = " 200012345K " };
            var rows = new List<OedDataModel>
            {
                new OedDataModel { fullName = "TAN AH KOW", nric = "S1234567D", grossWage = "4200", modeOfLeaving = "" },
                new OedDataModel { fullName = "LIM MEI", nric = "S7654321A", grossWage = "3100", modeOfLeaving = "R" },
            };

            new ReportFlexGenerator().GenerateADTReport(rows, input, path);

            string[] lines = File.ReadAllText(path).TrimEnd('\n').Split('\n');
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("S/N|Data as of DDMMYYYY|UEN|Full Name (as per NRIC/ FIN)|", lines[0]);
            string[] second = lines[2].Split('|');
            Assert.Equal(lines[0].Split('|').Length, second.Length);
            Assert.Equal(new[] { "2", DateTime.Now.ToString("ddMMyyyy"), "200012345K", "LIM MEI" }, new[] { second[0], second[1], second[2], second[3] });
            Assert.Equal("S7654321A", second[5]);
            Assert.Equal("3100", second[28]);
            Assert.Equal("R", second[34]);
            Directory.Delete(Path.GetDirectoryName(dir), true);
        }

        [Fact]
        public void FailedAdtEncryptionReportsTheErrorAndKeepsTheOtherCompaniesOutput()
        {
            string root = Path.Combine(Path.GetTempPath(), "adtenc" + Guid.NewGuid().ToString("N"));
            string other = Path.Combine(root, "OUT", "200099999Z", "M_Reg__200099999Z.csv");
            Directory.CreateDirectory(Path.GetDirectoryName(other));
            File.WriteAllText(other, "kept");
            string path = Path.Combine(root, "OUT", "200012345K", "M_Reg__200012345K.csv");

            // No certificate under the application root, so the encryption fails.
            Assert.ThrowsAny<Exception>(() => new ReportFlexGenerator().EncryptADT(path));
            Assert.True(File.Exists(other));
            Directory.Delete(root, true);
        }

        [Fact]
        public void AccountReviewFileMarksUsersActiveUntilTheirDeactivationDate()
        {
            string dir = Path.Combine(Path.GetTempPath(), "acr" + Guid.NewGuid().ToString("N"));
            var ds = new DataSet();
            DataTable pass = ds.Tables.Add("PASS");
            foreach (string col in new[] { "ID", "BRAROREN_ID", "PASS_NAME", "BRAROREN_DEACTIVATION_DATE", "ACCESS_DATE" }) pass.Columns.Add(col);
            pass.Rows.Add("U1", "B1", "TAN", DateTime.Today.AddYears(1).ToString("yyyy-MM-dd"), "2020-01-02");
            pass.Rows.Add("U2", "B2", "LIM", "2020-06-30", "");
            DataTable tbl = ds.Tables.Add("PASSTBL");
            foreach (string col in new[] { "ID", "ACCESS", "WRITE_MODE", "DELETE_MODE", "DESCRIPTION" }) tbl.Columns.Add(col);
            DataTable def = ds.Tables.Add("PASSDEF");
            foreach (string col in new[] { "DESCRIPTION", "WRITE", "DELETE" }) def.Columns.Add(col);
            DataTable audit = ds.Tables.Add("AUDITDET");
            foreach (string col in new[] { "USERID", "ID", "DATE" }) audit.Columns.Add(col);
            audit.Rows.Add("MASTER", "M1", "2024-01-01");
            audit.Rows.Add("SUPERMAS", "S1", "2024-01-01");

            new ReportFlexGenerator().GenerateACR(ds, Path.Combine(dir, "ACR_A.txt"), "A");

            string[] lines = File.ReadAllText(Path.Combine(dir, "ACR_A.txt")).Split('\n');
            Assert.Equal("Y", lines[1].Split('|')[9]);
            Assert.Equal("N", lines[2].Split('|')[9]);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Ir21ShareOptionGivesTheExerciseDateAsTheDateOfExercise()
        {
            // the share-plan rows as Appd2xHelper.LoadDataAppd reads them (APPD2X), mapped as IrasIr21Builder files them
            var dt = new DataTable();
            foreach (string col in new[] { "EMP_NO", "DATE_SOG", "DATE_ESO" }) dt.Columns.Add(col);
            dt.Rows.Add("E001", "2022-01-10", "2024-03-01");

            var sog = new IEpayroll.Models.IrasIr21.SOGModel().CreateMap(Lorrerex.Helper.Utilities.HelperExtensions.ToList<IEpayroll.Models.IrasIr21.DB.Appd2xModel>(dt)[0]);

            Assert.Equal("2024-03-01", sog.DateOfExercise);
            Assert.Equal("", sog.DateOfIncorporation);
        }

        [Fact]
        public void Ir21BenefitsInKindKeepTheirWholeAmount()
        {
            var others = new IEpayroll.Models.IrasIr21.EmploymentOthersModel().CreateMap(
                new IEpayroll.Models.IrasIr21.DB.Irdx8aModel { Irdx_Other_Benefits = "1250.50", Irdx_Insurance = "480.00" });

            Assert.Equal("1250.50", others.OtherBenefits);
            Assert.Equal("480.00", others.Insurance);
        }
    }
}
