using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Explicit values start at 1, so default(WebApiObject), which is 0, matches no named member.
    /// </summary>
    [DataContract]
    public enum WebApiObject
    {
        [DataMember]
        GLCOSCO = 1,
        [DataMember]
        JobAndTask = 2,
        [DataMember]
        CreateAndUpdate = 3
    }
}
