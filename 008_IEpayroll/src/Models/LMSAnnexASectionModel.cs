/*
 * Holds one Annex A row for the Labour Market Survey: employee number, UEN, an optional
 * termination date, name, citizenship, NEW_IC, sex, occupation group, education, employee type and
 * telephone, plus four error message strings. LMSFormat1Model lists these rows, and they fill the
 * template's ANNEXA table.
 */
using IEpayroll.Common;
using System;

namespace IEpayroll.Models
{
    public class LMSAnnexASectionModel
    {
        public string EMP_NO { get; set; }

        public string UEN { get; set; }

        public DateTime? TERMINATION_DATE { get; set; }

        public string EMP_NAME { get; set; }

        public string CITIZENSHIP { get; set; }

        public string NEW_IC { get; set; }

        public string SEX { get; set; }

        public string OCC_GROUP { get; set; }

        public string EDUCATION { get; set; }

        public string EMPLOYEE_TYPE { get; set; }

        public string TELNO { get; set; }

        public string errorMsgOcuAnnex { get; set; }

        public string errorMsgEduAnnex { get; set; }

        public string errorMsgTenAnnex { get; set; }

        public string errorMsgTenCodeAnnex { get; set; }
    }
}
