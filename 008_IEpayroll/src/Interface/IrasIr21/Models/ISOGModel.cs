/*
 * Holds the share-plan fields an output record needs. CreateMap takes an IAppd2xModel row and
 * returns this shape.
 */
using IEpayroll.Interface.IrasIr21.Models.DB;

namespace IEpayroll.Interface.IrasIr21.Models
{
    public interface ISOGModel
    {
        /// <summary>
        /// These twelve properties match IAppd2xModel's fields one for one, leaving out its
        /// employee number and period type.
        /// </summary>
        string TypeOfESOPESOWPlans { get; set; }
        string CompanyRegistrationNumber { get; set; }
        string CompanyName { get; set; }
        string DateOfIncorporation { get; set; }
        string TypeOfPlanGranted { get; set; }
        string TypeOfExercise { get; set; }
        string DateOfGrant { get; set; }
        string DateOfExercise { get; set; }
        string ExercisePrice { get; set; }
        string OpenMarketValuePerShareAtDateofGrant { get; set; }
        string OpenMarketValuePerShareAtDateofExercise { get; set; }
        string NumberOfShares { get; set; }

        ISOGModel CreateMap(IAppd2xModel appd);
    }
}
