/*
 * Holds an optional exception plus a free-text message and caption; HasException and HasMessage
 * report whether an exception is set and whether the message has non-blank text.
 */
using System;
namespace TalreLio.ViewModel.Base
{
	public class ErrorInfo
	{
		public Exception Exception { get; set; }
		string message;
		public string Message {
			get { return message; }
			set { message = value; }
		}
		string caption;
		public string Caption {
			get { return caption; }
			set { caption = value; }
		}

		public bool HasException { get { return Exception != null; } }
		public bool HasMessage { get { return !Message.IsNullEmptyOrWhiteSpace(); } }
		public ErrorInfo()
		{
		}

		public ErrorInfo(Exception ex)
		{
			Exception = ex;
		}

	}
}
