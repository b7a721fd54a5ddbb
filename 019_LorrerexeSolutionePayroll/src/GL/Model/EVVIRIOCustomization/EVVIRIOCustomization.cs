/*
 * Plain data holders for grouping cost centres by company and then category, and for tying one
 * company, category and cost centre triple to a report column through ColIndex.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.GL.Model.EVVIRIOCustomization
{
    public class CategoryGroup
    {
        public string Category { get; set; }

        public List<string> CostCentres { get; set; }
    }

    public class CompanyGroup
    {
        public string Company { get; set; }

        public List<CategoryGroup> Categories { get; set; }
    }

    public class ColumnDef
    {
        public string Company { get; set; }
        public string Category { get; set; }
        public string CostCentre { get; set; }
        /// <summary>
        /// Column assigned to this triple; nothing here checks its range.
        /// </summary>
        public int ColIndex { get; set; }

        public ColumnDef(string comp, string cat, string cc, int col)
        {
            Company = comp;
            Category = cat;
            CostCentre = cc;
            ColIndex = col;
        }
    }
}
