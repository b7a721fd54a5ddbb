/*
 * Maps the ten benefit amounts of an Irdx8aModel record, from home leave passage through other
 * benefits, into a new output model. CreateMap builds and returns that instance without touching
 * the receiver. Every field is passed through Converter.strCutOff with the arguments 0 and 12.
 */
using System;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Models.IrasIr21.DB;
using Lorrerex.Helper.Utilities;

namespace IEpayroll.Models.IrasIr21
{
    /// <summary>
    /// All ten properties are strings, so amounts keep whatever text form the stored record and
    /// Converter.strCutOff give them.
    /// </summary>
    public class EmploymentOthersModel : IEmploymentOthersModel
    {
        public string HomeLeavePassage { get; set; }
        public string InterestPayment { get; set; }
        public string Insurance { get; set; }
        public string FreeHoliday { get; set; }
        public string EducationExpenses { get; set; }
        public string AnnualSubscription { get; set; }
        public string AssetGains { get; set; }
        public string CostOfMotorVehicle { get; set; }
        public string CarBenefit { get; set; }
        public string OtherBenefits { get; set; }
        public IEmploymentOthersModel CreateMap(IEpayroll.Interface.IrasIr21.Models.DB.IIrdx8aModel irdx)
        {
            Irdx8aModel _irdx = null;
            // A null argument or a different IIrdx8aModel implementation is replaced with a fresh
            // Irdx8aModel, so every property read below has a non-null source.
            if (irdx != null && irdx is Irdx8aModel)
                _irdx = irdx as Irdx8aModel;
            else
                _irdx = new Irdx8aModel();

            EmploymentOthersModel employmentOthersModel = new EmploymentOthersModel
            {
                HomeLeavePassage = Converter.strCutOff(_irdx.Irdx_Home_Leave_Passage, 0, 12),
                InterestPayment = Converter.strCutOff(_irdx.Irdx_Interest_Payment, 0, 12),
                Insurance = Converter.strCutOff(_irdx.Irdx_Insurance, 0, 12),
                FreeHoliday = Converter.strCutOff(_irdx.Irdx_Free_Holiday, 0, 12),
                EducationExpenses = Converter.strCutOff(_irdx.Irdx_Education_Expenses, 0, 12),
                AnnualSubscription = Converter.strCutOff(_irdx.Irdx_Annual_Subscription, 0, 12),
                AssetGains = Converter.strCutOff(_irdx.Irdx_Asset_Gains, 0, 12),
                CostOfMotorVehicle = Converter.strCutOff(_irdx.Irdx_Cost_Of_Motor_Vehicle, 0, 12),
                CarBenefit = Converter.strCutOff(_irdx.Irdx_Car_Benefit, 0, 12),
                OtherBenefits = Converter.strCutOff(_irdx.Irdx_Other_Benefits, 0, 12)
            };

            return employmentOthersModel;
        }
    }
}
