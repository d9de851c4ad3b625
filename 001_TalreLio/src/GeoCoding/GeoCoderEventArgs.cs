using System;

using System.Collections.Generic;


namespace TalreLio.GeoCoding
{
    //-------------------------------------------------------------------------
    public class GeoCoderEventArgs : EventArgs
    {
        /// <summary>
        /// Only the success constructor sets this. Result can still be null when the worker read no
        /// response.
        /// </summary>
        public List<GeoPoint> Result { get; set; }

        /// <summary>
        /// On failure, Exception, ErrorDescription or both are set, depending on which constructor
        /// was used.
        /// </summary>
        public Exception Exception { get; set; }

        public string ErrorDescription { get; set; }

        /// <summary>
        /// This is the name of the event that raised this event args object.
        /// Useful when need to de-mux multiple events being handled
        /// by the same callback.
        /// </summary>
        public string EventName { get; set; }

        //-------------------------------------------
        /// <summary>
        /// Callback constructor
        /// </summary>
        /// <param name="result">Result object</param>
        public GeoCoderEventArgs(List<GeoPoint> result)
        {
            // The list may be empty when the service returned no matches.
            Result = result;
        }

        //-------------------------------------------
        /// <summary>
        /// Callback constructor to return exception on failure
        /// </summary>
        /// <param name="exception">Exception object</param>
        public GeoCoderEventArgs(Exception exception)
        {
            Exception = exception;
        }

        //-------------------------------------------
        /// <summary>
        /// Callback constructor to return exception and error description on failure
        /// </summary>
        /// <param name="exception">Exception object</param>
        /// <param name="errorDescription">Error description</param>
        public GeoCoderEventArgs(Exception exception, string errorDescription)
        {
            Exception = exception;
            ErrorDescription = errorDescription;
        }

        //-------------------------------------------
        /// <summary>
        /// Callback constructor to only return error description on failure
        /// </summary>
        /// <param name="errorDescription">Error description</param>
        public GeoCoderEventArgs(string errorDescription)
        {
            ErrorDescription = errorDescription;
        }


        //-------------------------------------------
        public GeoCoderEventArgs()
        {

        }
    }
}
