using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class GLCustomMapping
    {
        /// <summary>
        /// The column that SearchBy names, for the WHERE clause; empty when SearchBy names none.
        /// </summary>
        public string getSearchBy()
        {
            return ColumnOf(SearchBy);
        }

        /// <summary>
        /// The column that SortBy names, for the ORDER BY clause; empty when SortBy names none.
        /// </summary>
        public string getSortBy()
        {
            return ColumnOf(SortBy);
        }

        private static string ColumnOf(string name)
        {
            switch ((name ?? string.Empty).Trim().ToUpper())
            {
                case "CATEGORY": return "GL_CUSTOM_MAPPING.CATEGORY";
                case "CODE": return "GL_CUSTOM_MAPPING.CODE";
                case "MAPCODE": return "GL_CUSTOM_MAPPING.MAPCODE";
                case "MAPCODE2": return "GL_CUSTOM_MAPPING.MAPCODE2";
                case "DESC":
                case "DESCRIPTION": return "CODE.[DESC]";
                default: return string.Empty;
            }
        }

        [DataMember]
        public string Category { get; set; } = string.Empty;

        [DataMember]
        public string ChangedBy { get; set; } = string.Empty;

        [DataMember]
        public string ChangedDate { get; set; } = string.Empty;

        [DataMember]
        public string Code { get; set; } = string.Empty;

        [DataMember]
        public string CreatedBy { get; set; } = string.Empty;

        [DataMember]
        public string CreatedDate { get; set; } = string.Empty;

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Mapcode { get; set; } = string.Empty;

        [DataMember]
        public string Mapcode2 { get; set; } = string.Empty;

        [DataMember]
        public string SearchBy { get; set; } = string.Empty;

        [DataMember]
        public string SearchByValue { get; set; } = string.Empty;

        [DataMember]
        public string SortBy { get; set; } = string.Empty;
    }
}
