/*
 * Holds a service result reply made of a numeric Value, a success flag, a message and optional
 * data. DBReturnDTO keeps Data as text, while DBReturnDTO<TData> converts the Data element into
 * TData. Each can be built from XML, where ParseItemXElement fills the fields and its outcome is
 * kept in Parsed. They can also come from static factories that turn local problems into failed
 * replies, each with its own Value code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;

namespace TalreLio.DAL.WebService.AppService.DTO
{
	public class DBReturnDTO
	{
		public string Message { get; set; }
		public int Value { get; set; }
		public bool IsSuccess { get; set; }
		public string Data { get; set; }

        /// <summary>
        /// False when the fields could not be read; the string constructor also leaves it false
        /// when the text is not well-formed XML.
        /// </summary>
        public bool Parsed { get; set; }
        
        /// <summary>
        /// True when Data contains something!
        /// </summary>
		public bool HasData { get { return !Data.IsNullEmptyOrWhiteSpace(); } }

		public DBReturnDTO ()
		{

		}

		public DBReturnDTO(string xml)
		{
			try
			{
				// Parse errors are written to the console instead of thrown, so callers must check
				// Parsed to detect bad input.
				var xdoc = System.Xml.Linq.XDocument.Parse(xml);
				var xelement = (XElement)xdoc.Root.StripNameSpaces();

				Parsed = ParseItemXElement(xelement);
			}catch(Exception ex){
				Console.WriteLine(ex.Message);
			}
		}
		public DBReturnDTO(XElement xe)
		{
			Parsed = ParseItemXElement(xe);
		}

		/// <summary>
		/// Creates a local DBReturnDTO error message
		/// </summary>
		/// <returns>The new DBReturnDTO error message</returns>
		public static DBReturnDTO LocalErrorMessage(string message)
		{
			// The fixed codes are -2147483647 here, -100 for exceptions and -200 for plain text.
			// All are negative, so none collides with a positive HTTP status code set by
			// FromHttpResponseMessage.
			var dbReturn = new DBReturnDTO()
			{
				Message = message,
				Value = -2147483647,
				IsSuccess = false
			};
			return dbReturn;
		}

		/// <summary>
		/// Gets a DBReturnDTO from a HttpResponseMessage.
		/// </summary>
		/// <returns>The DBReturnDTO from Http error response.</returns>
		/// <param name="message">Message.</param>
		public static DBReturnDTO FromHttpResponseMessage(HttpResponseMessage message)
		{
			// Value takes the numeric status, for example 404 with its reason phrase as Message;
			// IsSuccess is false whatever the status is.
			var dbReturn = new DBReturnDTO()
			{
				Message = message.ReasonPhrase,
				Value = (int)message.StatusCode,
				IsSuccess = false
			};
			return dbReturn;
		}

		/// <summary>
		/// Converts a Exception into a DBReturnDTO.
		/// </summary>
		/// <returns>The from exception.</returns>
		/// <param name="ex">Ex.</param>
		public static DBReturnDTO FromException(Exception ex)
		{
			var dbReturn = new DBReturnDTO()
			{
				Message = ex.Message,
				Value = -100,
				IsSuccess = false
			};
			return dbReturn;
		}

		/// <summary>
		/// Converts a text into a DBReturnDTO.
		/// </summary>
		/// <returns>The from text.</returns>
		/// <param name="text">Text.</param>
		public static DBReturnDTO FromText(string text)
		{
			var dbReturn = new DBReturnDTO()
			{
				Message = text,
				Value = -200,
				IsSuccess = false
			};
			return dbReturn;
		}

		#region Custom parsing

		public bool ParseItemXElement(XElement xe)
		{
			try{
				// If any of these reads throws, the method returns false, and fields assigned
				// before the failure keep their new values.
				Value = xe.Element("Value").GetInt();
				IsSuccess = xe.Element("IsSuccess").GetBoolean();
				Message = xe.Element("Message").GetString();
				// Data is optional; without the element it keeps its earlier value, which is null
				// on a new instance.
				if( xe.Element("Data") != null){
					Data = xe.Element("Data").GetString();
				}
				return true;
			}catch(Exception ){
				return false;
			}
		}

		#endregion
    }

    /// <summary>
    /// Has the same reply shape and factory codes as DBReturnDTO, but Data is converted to TData
    /// during parsing.
    /// </summary>
    public class DBReturnDTO<TData>
    {
        public string Message { get; set; }
        public int Value { get; set; }
        public bool IsSuccess { get; set; }
        public TData Data { get; set; }

        public bool Parsed { get; set; }

        public DBReturnDTO () { }

        public DBReturnDTO (string xml)
        {
            try {
                var xdoc = System.Xml.Linq.XDocument.Parse (xml);
                var xelement = xdoc.Root.StripNameSpaces ();

                Parsed = ParseItemXElement (xelement);
            } catch (Exception ex) {
                Console.WriteLine (ex.Message);
            }
        }

        /// <summary>
        /// The element is read as given, without stripping namespaces, so its child names must
        /// match exactly as written in ParseItemXElement.
        /// </summary>
        public DBReturnDTO (XElement xe)
        {
            Parsed = ParseItemXElement (xe);
        }

        /// <summary>
        /// Creates a local DBReturnDTO error message
        /// </summary>
        /// <returns>The new DBReturnDTO error message</returns>
        public static DBReturnDTO<TData> LocalErrorMessage (string message)
        {
            var dbReturn = new DBReturnDTO<TData> () {
                Message = message,
                Value = -2147483647,
                IsSuccess = false
            };
            return dbReturn;
        }

        /// <summary>
        /// Gets a DBReturnDTO from a HttpResponseMessage.
        /// </summary>
        /// <returns>The DBReturnDTO from Http error response.</returns>
        /// <param name="message">Message.</param>
        public static DBReturnDTO<TData> FromHttpResponseMessage (HttpResponseMessage message)
        {
            var dbReturn = new DBReturnDTO<TData> () {
                Message = message.ReasonPhrase,
                Value = (int)message.StatusCode,
                IsSuccess = false
            };
            return dbReturn;
        }

        /// <summary>
        /// Converts a Exception into a DBReturnDTO.
        /// </summary>
        /// <returns>The from exception.</returns>
        /// <param name="ex">Ex.</param>
        public static DBReturnDTO<TData> FromException (Exception ex)
        {
            var dbReturn = new DBReturnDTO<TData> () {
                Message = ex.Message,
                Value = -100,
                IsSuccess = false
            };
            return dbReturn;
        }

        /// <summary>
        /// Converts a text into a DBReturnDTO.
        /// </summary>
        /// <returns>The from text.</returns>
        /// <param name="text">Text.</param>
        public static DBReturnDTO<TData> FromText (string text)
        {
            var dbReturn = new DBReturnDTO<TData> () {
                Message = text,
                Value = -200,
                IsSuccess = false
            };
            return dbReturn;
        }

        #region Custom parsing

        public bool ParseItemXElement (XElement xe)
        {
            try {
                Value = xe.Element ("Value").GetInt ();
                IsSuccess = xe.Element ("IsSuccess").GetBoolean ();
                Message = xe.Element ("Message").GetString ();
                // A Data conversion failure is logged in this inner catch and leaves Data at its
                // previous value, the default for a new instance. The method still returns true,
                // so Parsed does not show whether Data was read.
                try {
                    // value to type conversion handling for certain types
                    var xType = typeof(TData);
                    // Array and list types are built from the children of Data, so Data holding
                    // two string elements a and b becomes { a, b }. Convert.ChangeType then
                    // returns the collection unchanged, because its type already equals TData.
                    if (xType == typeof(string[])) {
                        var json = System.Xml.Linq.XDocument.Parse (xe.Element ("Data").ToString ());
                        var array = (from x in json.Descendants ("string") select(string)x).ToArray ();
                        this.Data = (TData)Convert.ChangeType(array, typeof(TData));
                    } else if (xType == typeof(List<string>)) {
                        var json = System.Xml.Linq.XDocument.Parse (xe.Element ("Data").ToString ());
                        var array = (from x in json.Descendants ("string") select(string)x).ToList ();
                        this.Data = (TData)Convert.ChangeType(array, typeof(TData));
                    } else if (xType == typeof(int[])) {
                        var json = System.Xml.Linq.XDocument.Parse (xe.Element ("Data").ToString ());
                        // The int cast parses each element's text, so an element holding x throws
                        // and ends in the inner catch.
                        var array = (from x in json.Descendants ("int") select(int)x).ToArray ();
                        this.Data = (TData)Convert.ChangeType(array, typeof(TData));
                    } else if (xType == typeof(List<int>)) {
                        var json = System.Xml.Linq.XDocument.Parse (xe.Element ("Data").ToString ());
                        var array = (from x in json.Descendants ("int") select(int)x).ToList ();
                        this.Data = (TData)Convert.ChangeType(array, typeof(TData));
                    } else {
                        // For XDocument, Data wraps a copy of the Data element. Any other TData
                        // goes through Convert.ChangeType on the element text, so TData int with
                        // text 42 gives 42; a missing Data element throws on this line.
                        this.Data = (xType == typeof(System.Xml.Linq.XDocument))
                            ? (TData)Convert.ChangeType (new System.Xml.Linq.XDocument (xe.Element ("Data")), typeof(TData))
                            : (TData)Convert.ChangeType (xe.Element ("Data").Value, typeof(TData));
                    }
                } catch (Exception ex) {
                    Console.WriteLine (ex.Message);
                }
                return true;
            } catch (Exception ) {
                return false;
            }
        }

        #endregion
    }
}
