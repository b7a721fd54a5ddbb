using System;
using System.Collections.Generic;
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
    }
}
