/*
 * [EnumMember] lets the data-contract serializer write these values by name.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public enum WebApiObject
    {
        [EnumMember]
        GLCOSCO = 1,
        [EnumMember]
        JobAndTask = 2,
        [EnumMember]
        CreateAndUpdate = 3
    }
}
