// Stand-in for Stan's Assets' common result models (SA.Common.Models.Result, Error), written from this project's callers.
namespace SA.Common.Models
{
    public class Error
    {
        public int Code { get; private set; }
        public string Message { get; private set; }

        public Error(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public override string ToString()
        {
            return Code + " " + Message;
        }
    }

    public class Result
    {
        public Error Error { get; private set; }
        public bool HasError { get { return Error != null; } }
        public bool IsSucceeded { get { return Error == null; } }

        public Result() { }

        public Result(Error error)
        {
            Error = error;
        }
    }
}
