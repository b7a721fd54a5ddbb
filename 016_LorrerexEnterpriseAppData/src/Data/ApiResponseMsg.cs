/*
 * Wraps a result model with a success flag and an error list. The flag starts true and the list
 * starts empty until a caller records a failure.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Lorrerex.Enterprise.AppData.Data;

namespace Lorrerex.Enterprise.AppData.Data
{
    public class ApiResponseMsg<TModel>
    {
        public bool isSuccess { get; set; } = true;

        public List<ErrorMessage> Errors { get; set; } = new List<ErrorMessage>();

        public ApiResponseMsg(TModel Model)
        {
            this.Model = Model;
        }

        public TModel Model { get; }
    }
}
