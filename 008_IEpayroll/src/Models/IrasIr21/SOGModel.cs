/*
 * Turns one Appd2xModel row into the record of one share plan entry. CreateMap returns a new
 * SOGModel and leaves the instance it is called on unchanged. Type codes are trimmed, and
 * registration number, company name and amounts pass through Converter.strCutOff with a width for
 * each field. Dates pass through Converter.strDateFormat with yyyy-MM-dd.
 */
#region Using Directives
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Interface.IrasIr21.Models.DB;
using IEpayroll.Models.IrasIr21.DB;
using System;
using Lorrerex.Helper.Utilities;
#endregion

namespace IEpayroll.Models.IrasIr21
{
    public class SOGModel : ISOGModel
    {
        #region Public Properties

        public String TypeOfESOPESOWPlans { get; set; }

        public String CompanyRegistrationNumber { get; set; }

        public String CompanyName { get; set; }

        public String DateOfIncorporation { get; set; }

        public String TypeOfPlanGranted { get; set; }

        public String TypeOfExercise { get; set; }

        public String DateOfGrant { get; set; }

        public String DateOfExercise { get; set; }

        public String ExercisePrice { get; set; }

        public String OpenMarketValuePerShareAtDateofGrant { get; set; }

        public String OpenMarketValuePerShareAtDateofExercise { get; set; }

        public String NumberOfShares { get; set; }
        #endregion
        #region "Public Methods"
        /// <summary>
        /// Create Maping between DB and Model
        /// </summary>
        /// <param name="appd"></param>
        /// <returns></returns>
        public ISOGModel CreateMap(IAppd2xModel appd)
        {
            // Null, or an IAppd2xModel of another class, is replaced by an empty Appd2xModel, so
            // every output is then built from null input.
            Appd2xModel data = null;
            if (appd != null && appd is Appd2xModel)
                data = appd as Appd2xModel;
            else
                data = new Models.IrasIr21.DB.Appd2xModel();
            // The three type fields use (x ?? "").Trim() with no width limit, so null gives "" and
            // " ESOP " gives ESOP. Company name goes through strCutOff with 0 and 40, and the
            // registration number and the four numeric values with 0 and 16. DateOfIncorporation
            // is formatted from a property that no column fills, so it reflects only what code
            // assigned on the row.
            var daRecord = new SOGModel()
            {
                TypeOfESOPESOWPlans = (data.Appd_Type_Of_ESOP_ESOW_Plans ?? "").Trim(),
                CompanyRegistrationNumber = Converter.strCutOff(data.Appd_Company_Registration_Number,0,16),
                CompanyName = Converter.strCutOff(data.Appd_Company_Name,0,40),
                DateOfIncorporation = Converter.strDateFormat(data.Appd_Date_Of_Incorporation, "yyyy-MM-dd"),
                TypeOfPlanGranted = (data.Appd_Type_Of_Plan_Granted ?? "").Trim(),
                TypeOfExercise = (data.Appd_Type_Of_Exercise ?? "").Trim(),
                DateOfGrant = Converter.strDateFormat(data.Appd_Date_Of_Grant, "yyyy-MM-dd"),
                DateOfExercise = Converter.strDateFormat(data.Appd_Date_Of_Exercise, "yyyy-MM-dd"),
                ExercisePrice = Converter.strCutOff(data.Appd_Exercise_Price,0,16),
                OpenMarketValuePerShareAtDateofGrant = Converter.strCutOff(data.Appd_Open_Market_Value_Per_Share_At_Date_of_Grant,0,16),
                OpenMarketValuePerShareAtDateofExercise = Converter.strCutOff(data.Appd_Open_Market_Value_Per_Share_At_Date_of_Exercise,0,16),
                NumberOfShares = Converter.strCutOff(data.Appd_Number_Of_Shares,0,16)
            };
            return daRecord;
        }

        #endregion
    }   
}
