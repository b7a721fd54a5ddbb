/*
 * Holds one income year indicator and four lists of employment benefit records, each list typed by
 * its interface so any implementation of it can be stored.
 */
using IEpayroll.Interface.IrasIr21.Models;
using System.Collections.Generic;

namespace IEpayroll.Models.IrasIr21
{
    public class Appendix1Model : IAppendix1Model
    {
        public string IncomeYearIndicator { get; set; }
        public List<IEmploymentResidenceModel> EmploymentResidence { get; set; }
        public List<IEmploymentUtilitiesHouseKeepingModel> EmploymentUtilitiesHouseKeeping { get; set; }
        public List<IEmploymentHotelAccommodationModel> EmploymentHotelAccommodation { get; set; }
        public List<IEmploymentOthersModel> EmploymentOthers { get; set; }
    }
}
