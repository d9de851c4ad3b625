using System;

namespace TalreLio.DAL.WebService
{
    public class RequestEventArgs : EventArgs
    {
        /// <summary>The response body (a string).</summary>
        public object Result { get; set; }
        public Exception Exception { get; set; }
        public string ErrorDescription { get; set; }
    }
}
