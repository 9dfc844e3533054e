/*
 * Holds an error's message and, optionally, the exception that caused it.
 */
using System;

namespace Bellaria.Azure
{
	public class Error
	{
		public Error(string customErrorText)
		{
			Exception = null;
			Message = customErrorText;
		}

		public Error(string customErrorText, Exception ex)
		{
			Message = customErrorText;
			Exception = ex;
		}

		public Error(Exception ex)
		{
			Exception = ex;
			// The message is copied from the exception, so ex must not be null.
			Message = ex.Message;
		}

		public Exception Exception { get; set; }
		public string Message;
	}
}
