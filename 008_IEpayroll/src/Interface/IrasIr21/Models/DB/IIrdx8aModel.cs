/*
 * Describes one row of housing and benefit values for an employee, year and period type, with
 * every value stored as a string.
 */
namespace IEpayroll.Interface.IrasIr21.Models.DB
{
    public interface IIrdx8aModel
    {
        string Irdx_Emp_No { get; set; }
        /// <summary>
        /// Unlike the other row models, this one carries a year field alongside the period type.
        /// </summary>
        string Irdx_Year { get; set; }
        string Irdx_Period_Type { get; set; }
        string Irdx_Address { get; set; }
        /// <summary>
        /// Occupancy is given both as a From/To date pair and as a separate day count, and nothing
        /// in the type keeps the two consistent.
        /// </summary>
        string Irdx_Period_Occupied_From { get; set; }
        string Irdx_Period_Occupied_To { get; set; }
        string Irdx_Number_Of_Days_Occupied { get; set; }
        string Irdx_Annual_Value { get; set; }
        string Irdx_Is_Premise_Furnished { get; set; }
        string Irdx_Value_Of_Furniture_Fittings { get; set; }
        string Irdx_Actual_Rent_Paid { get; set; }
        string Irdx_Rent_Paid_By_Employee { get; set; }
        /// <summary>
        /// These three fields match the properties of IEmploymentUtilitiesHouseKeepingModel, which
        /// takes this model in its CreateMap.
        /// </summary>
        string Irdx_Utilities_Phone_Electronic_Gadgets { get; set; }
        string Irdx_Driver { get; set; }
        string Irdx_Servant_Gardener_Upkeep_Compound { get; set; }
        string Irdx_Hotel_Accommodation { get; set; }
        string Irdx_Home_Leave_Passage { get; set; }
        string Irdx_Interest_Payment { get; set; }
        string Irdx_Insurance { get; set; }
        string Irdx_Free_Holiday { get; set; }
        string Irdx_Education_Expenses { get; set; }
        string Irdx_Annual_Subscription { get; set; }
        string Irdx_Asset_Gains { get; set; }
        string Irdx_Cost_Of_Motor_Vehicle { get; set; }
        string Irdx_Car_Benefit { get; set; }
        string Irdx_Other_Benefits { get; set; }
    }
}
