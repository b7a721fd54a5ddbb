/*
 * Groups the three part lists, the Annex A rows and an error message; CreateLMSFormat1ExcelFile
 * binds the lists as Part1, Part2, Part3 and ANNEXA.
 */
using System.Collections.Generic;

namespace IEpayroll.Models
{
    public class LMSFormat1Model
    {
        public List<LMSFormat1Part1> Part1 { get; set; }

        public List<LMSFormat1Part2> Part2 { get; set; }

        public List<LMSFormat1Part3> Part3 { get; set; }

        public List<LMSAnnexASectionModel> AnnexA { get; set; }

        public string ErrorMsg { get; set; }
    }
}
