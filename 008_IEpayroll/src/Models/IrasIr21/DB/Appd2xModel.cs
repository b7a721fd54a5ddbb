/*
 * Holds one employee's share plan row as strings, each property tagged with the column that fills
 * it. SOGModel.CreateMap reads this type and trims, cuts or date-formats each value; it does not
 * read EMP_NO or PERIOD_TYPE.
 */
using IEpayroll.Interface.IrasIr21.Models.DB;
using System;
using Lorrerex.Helper.ObjectModel;

namespace IEpayroll.Models.IrasIr21.DB
{
    public class Appd2xModel : IAppd2xModel
    {
        [Field("EMP_NO")]
        public String Appd_EMP_NO { get; set; }

        [Field("PERIOD_TYPE")]
        public String Appd_Period_Type { get; set; }

        [Field("TYPE")]
        public String Appd_Type_Of_ESOP_ESOW_Plans { get; set; }

        [Field("RCB_NO")]
        public String Appd_Company_Registration_Number { get; set; }

        [Field("COMPY_NAME")]
        public String Appd_Company_Name { get; set; }

        // APPD2X holds no incorporation date, so no column fills this.
        public String Appd_Date_Of_Incorporation { get; set; }

        [Field("SHARE_TYPE")]
        public String Appd_Type_Of_Plan_Granted { get; set; }

        [Field("EXERCISE_TYPE")]
        public String Appd_Type_Of_Exercise { get; set; }

        /// <summary>
        /// Both dates stay raw strings here, and SOGModel formats them with yyyy-MM-dd.
        /// </summary>
        [Field("DATE_SOG")]
        public String Appd_Date_Of_Grant { get; set; }

        [Field("DATE_ESO")]
        public String Appd_Date_Of_Exercise { get; set; }

        [Field("PRICE_SO")]
        public String Appd_Exercise_Price { get; set; }

        [Field("MKT_VAL_SOG")]
        public String Appd_Open_Market_Value_Per_Share_At_Date_of_Grant { get; set; }

        [Field("MKT_VAL_ESO")]
        public String Appd_Open_Market_Value_Per_Share_At_Date_of_Exercise { get; set; }

        /// <summary>
        /// The share count is kept as text, so no numeric check happens when the row is read;
        /// SOGModel passes it through Converter.strCutOff with 0 and 16.
        /// </summary>
        [Field("NUM_SHARE_ACQ")]
        public String Appd_Number_Of_Shares { get; set; }
    }
}
