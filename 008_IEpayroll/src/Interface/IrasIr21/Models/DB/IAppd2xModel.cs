/*
 * Declares the flat row shape for share-plan records of one employee and period. Every field is
 * held as text, so whoever reads the row must parse the dates, prices and share counts.
 */
namespace IEpayroll.Interface.IrasIr21.Models.DB
{
    public interface IAppd2xModel
    {
        /// <summary>
        /// The employee key is spelled differently in each row model, so joins must match fields by
        /// their meaning rather than by their names.
        /// </summary>
        string Appd_EMP_NO { get; set; }
        string Appd_Period_Type { get; set; }
        string Appd_Type_Of_ESOP_ESOW_Plans { get; set; }
        string Appd_Company_Registration_Number { get; set; }
        string Appd_Company_Name { get; set; }
        string Appd_Date_Of_Incorporation { get; set; }
        string Appd_Type_Of_Plan_Granted { get; set; }
        string Appd_Type_Of_Exercise { get; set; }
        string Appd_Date_Of_Grant { get; set; }
        string Appd_Date_Of_Exercise { get; set; }
        string Appd_Exercise_Price { get; set; }
        string Appd_Open_Market_Value_Per_Share_At_Date_of_Grant { get; set; }
        string Appd_Open_Market_Value_Per_Share_At_Date_of_Exercise { get; set; }
        string Appd_Number_Of_Shares { get; set; }
    }
}
