/*
 * Maps the hotel accommodation value of an Irdx8aModel record into a one-field output model,
 * returning a new instance instead of changing the receiver.
 */
using System;
using IEpayroll.Interface.IrasIr21.Models;
using IEpayroll.Models.IrasIr21.DB;
using Lorrerex.Helper.Utilities;

namespace IEpayroll.Models.IrasIr21
{
    internal class EmploymentHotelAccommodationModel : IEmploymentHotelAccommodationModel
    {
        public string HotelAccommodation { get; set; }
        public IEmploymentHotelAccommodationModel CreateMap(IEpayroll.Interface.IrasIr21.Models.DB.IIrdx8aModel irdx)
        {
            Irdx8aModel _irdx = null;
            // Null or a different IIrdx8aModel implementation maps from a fresh Irdx8aModel, so
            // the read below never dereferences null.
            if (irdx != null && irdx is Irdx8aModel)
                _irdx = irdx as Irdx8aModel;
            else
                _irdx = new Irdx8aModel();

            EmploymentHotelAccommodationModel employmentHotelAccommodationModel = new EmploymentHotelAccommodationModel
            {
                HotelAccommodation = Converter.strCutOff(_irdx.Irdx_Hotel_Accommodation, 0, 12)
            };

            return employmentHotelAccommodationModel;
        }
    }
}
