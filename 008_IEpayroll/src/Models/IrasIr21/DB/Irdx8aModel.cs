/*
 * Holds one employee's benefits row for a year and period type as strings, each filled from the
 * column its Field attribute names. It covers housing and furniture values, rent, utilities,
 * driver and servant, hotel, home leave, interest, insurance, holidays, education, annual
 * subscription, asset gains, car and other benefits. EmploymentResidenceModel reads the housing
 * and furniture fields, and EmploymentUtilitiesHouseKeepingModel reads the utilities, driver and
 * servant fields; neither of them reads the rest.
 */
using IEpayroll.Interface.IrasIr21.Models.DB;
using System;
using Lorrerex.Helper.ObjectModel;

namespace IEpayroll.Models.IrasIr21.DB
{
    public class Irdx8aModel : IIrdx8aModel
    {
        [Field("EMPCODE")]
        public String Irdx_Emp_No { get; set; }

        [Field("YEAR")]
        public String Irdx_Year { get; set; }

        [Field("PERIOD_TYPE")]
        public String Irdx_Period_Type { get; set; }

        [Field("ADDR")]
        public String Irdx_Address { get; set; }

        [Field("OCCP_FROM")]
        public String Irdx_Period_Occupied_From { get; set; }

        [Field("OCCP_TO")]
        public String Irdx_Period_Occupied_To { get; set; }

        /// <summary>
        /// The day count is text, and EmploymentResidenceModel passes it through
        /// Converter.strCutOff with 0 and 3.
        /// </summary>
        [Field("NO_OF_DAY")]
        public String Irdx_Number_Of_Days_Occupied { get; set; }

        [Field("RESIDENCE_VALUE")]
        public String Irdx_Annual_Value { get; set; }

        /// <summary>
        /// Expected as F or P: EmploymentResidenceModel turns a trimmed F into 1 and a trimmed P
        /// into 2. Any other text, lowercase included, becomes an empty string.
        /// </summary>
        [Field("FURNITURE_INDICATOR")]
        public String Irdx_Is_Premise_Furnished { get; set; }

        [Field("FURNITURE_RENT")]
        public String Irdx_Value_Of_Furniture_Fittings { get; set; }

        [Field("FURNITURE_VALUE")]
        public String Irdx_Actual_Rent_Paid { get; set; }

        [Field("AV_RENT_EMPLOYEE")]
        public String Irdx_Rent_Paid_By_Employee { get; set; }

        [Field("PUBLICUTILITIES")]
        public String Irdx_Utilities_Phone_Electronic_Gadgets { get; set; }

        [Field("DRIVER")]
        public String Irdx_Driver { get; set; }

        [Field("SERVANT")]
        public String Irdx_Servant_Gardener_Upkeep_Compound { get; set; }

        [Field("HOTEL_ACCOMMODATION")]
        public String Irdx_Hotel_Accommodation { get; set; }

        [Field("COST_OF_HOME")]
        public String Irdx_Home_Leave_Passage { get; set; }

        [Field("INTEREST_PAYMENT")]
        public String Irdx_Interest_Payment { get; set; }

        [Field("LIFE_INSURANCE")]
        public String Irdx_Insurance { get; set; }

        [Field("FREE_HOLIDAY")]
        public String Irdx_Free_Holiday { get; set; }

        [Field("EDUCATIOANL_EXPENSE")]
        public String Irdx_Education_Expenses { get; set; }

        [Field("CLUD_FEE")]
        public String Irdx_Annual_Subscription { get; set; }

        [Field("ASSET_GAIN")]
        public String Irdx_Asset_Gains { get; set; }

        [Field("VEHICLE_COST")]
        public String Irdx_Cost_Of_Motor_Vehicle { get; set; }

        [Field("CAR_BENEFIT1")]
        public String Irdx_Car_Benefit { get; set; }

        [Field("OTHER_BENEFIT1")]
        public String Irdx_Other_Benefits { get; set; }
    }
}
