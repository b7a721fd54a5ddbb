/*
 * Response envelopes for API calls: a success flag, an error list and, in the generic form, a
 * read-only model set once by the constructor. Both forms start successful with an empty error
 * list.
 */
using Enterprise.PayrollApp.Common.Exceptions;

namespace Enterprise.PayrollApp.Common.Dto
{
    public static class ApiResponseMsgHelper
    {
        public static ApiResponseMsg<T> BadRequestMessage<T>(string ErrorCode, string Message) where T : class, new()
        {
            // The new() constraint lets a failure carry an empty T instead of null. Only Code and
            // Error_Message are filled, so Error_Code and Solution stay empty.
            ApiResponseMsg<T> msg = new ApiResponseMsg<T>(new T())
            {
                isSuccess = false,
                Errors = new List<ErrorMessage>
            {
                new()
                {
                    Code = ErrorCode,
                    Error_Message = Message
                }
            }
            };
            return msg;
        }
    }
    public class ApiResponseMsg
    {
        public bool isSuccess { get; set; } = true;
        public List<ErrorMessage> Errors { get; set; } = new List<ErrorMessage>();
    }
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
