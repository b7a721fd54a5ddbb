/*
 * Holds one family member of an employee as strings, linked to the employee through EMP_CODE. The
 * row carries identity, marriage, citizenship, employer, address, institute and relationship
 * details, each filled from the column its Field attribute names.
 */
using IEpayroll.Interface.IrasIr21.Models.DB;
using System;
using Lorrerex.Helper.ObjectModel;

namespace IEpayroll.Models.IrasIr21.DB
{
    public class FamilyModel : IFamilyModel
    {
        [Field("EMP_CODE")]
        public String Family_Emp_Code { get; set; }

        [Field("NAME")]
        public String Family_Name { get; set; }

        [Field("BIRTH_DATE")]
        public String Family_Birth_Date { get; set; }

        [Field("IC_PASSPORT_NUM")]
        public String Family_Ic_Passport_Num { get; set; }

        /// <summary>
        /// The married date and the birth date remain raw text, and nothing here parses or
        /// validates them.
        /// </summary>
        [Field("MARRIED_DATE")]
        public String Family_Married_Date { get; set; }

        [Field("CITIZENSHIP")]
        public String Family_Citizenship { get; set; }

        [Field("EMPLOYER_NAME")]
        public String Family_Employer_Name { get; set; }
        
        [Field("ADDRESS")]
        public String Family_Address{ get; set; }
        
        [Field("SEX")]
        public String Family_Sex { get; set; }

        [Field("INSTITUTE")]
        public String Family_Institute { get; set; }

        [Field("RELATIONSHIP")]
        public String Family_Relationship { get; set; }
    }
}
