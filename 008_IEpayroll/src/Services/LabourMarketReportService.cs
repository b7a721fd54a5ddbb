using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IEpayroll.Interface;
using IEpayroll.Models;
using IEpayroll.Repositories;

namespace IEpayroll.Services
{
    public class LabourMarketReportService : ILabourMarketReportService
    {
        /// <summary>
        /// The survey's counts as the site's rules give them (019 csWebRptLabourSurvey's LMSTable row, columns
        /// PART1A_SGCol1 ...), handed in by the site, which this library can't reference.
        /// </summary>
        public static Func<LMSInputModel, DataTable> Format1Counts;

        readonly ILabourMarketRepository _repo;

        public LabourMarketReportService(ILabourMarketRepository repo)
        {
            _repo = repo;
        }

        /// <summary>Part 1's a_sg_col_val1 is the rules' PART1A_SGCol1 (sg SG, pr PR, fr Foreign); a count they do not give stays 0.</summary>
        public LMSFormat1Model GetLabourMarketReportFormat1Data(LMSInputModel inputModel)
        {
            DataTable counts = Format1Counts(inputModel);
            var part1 = new LMSFormat1Part1();
            foreach (var p in typeof(LMSFormat1Part1).GetProperties().Where(x => x.PropertyType == typeof(int)))
            {
                string[] n = p.Name.Split('_');
                string column = "PART1" + n[0] + "_" + (n[1] == "sg" ? "SG" : n[1] == "pr" ? "PR" : "Foreign") + "Col" + n[n.Length - 1].Replace("val", "");
                if (counts.Columns.Contains(column))
                    p.SetValue(part1, Convert.ToInt32(counts.Rows[0][column]), null);
            }
            return new LMSFormat1Model
            {
                Part1 = new List<LMSFormat1Part1> { part1 },
                Part2 = new List<LMSFormat1Part2>(),
                Part3 = new List<LMSFormat1Part3>(),
                AnnexA = new List<LMSAnnexASectionModel>(),
                ErrorMsg = ""
            };
        }

        public string GetUserDocumentFolder(string loginUserID)
        {
            return _repo.Get_UserFolder(loginUserID);
        }

        public void UpdateUserDocumentFolder(string loginUserID, string folderPath)
        {
            _repo.Update_UserFolder(loginUserID, folderPath);
        }
    }
}
