/*
 * Describes how to react to one exact exception type during a PTZ action: the handler to run and
 * whether the exception should be rethrown afterwards.
 */
using System;

namespace Dranetia.Phoenix.UI.Cell.Ptz
{
	public class PtzErrorCondition
	{
		public Type ExceptionTypeToLookFor { get; private set; }
		public Action<Exception, bool> ActionToTakeUponMatchingException { get; private set; }
		public bool Rethrow { get; private set; }

		public PtzErrorCondition(Type exceptionTypeToLookFor, Action<Exception, bool> actionToTakeUponMatchingException, bool rethrow)
		{
			// Rejects null and any type not derived from Exception, so ExceptionTypeToLookFor is
			// always an exception type.
			if (exceptionTypeToLookFor == null || !typeof(Exception).IsAssignableFrom(exceptionTypeToLookFor)) { throw new ArgumentException("Must be an exception type.", "exceptionTypeToLookFor"); }


			ExceptionTypeToLookFor = exceptionTypeToLookFor;
			ActionToTakeUponMatchingException = actionToTakeUponMatchingException;
			Rethrow = rethrow;
		}

		public bool DoesMatch(Exception exception)
		{
			if (exception == null) { return false; }

			// Exact runtime-type match: a condition for Exception does not match an
			// HttpRequestException, because subclasses are not considered.
			return exception.GetType() == ExceptionTypeToLookFor;
		}

		/// <summary>
		/// Generic shortcut whose constraint enforces the exception type at compile time; rethrow
		/// defaults to false.
		/// </summary>
		public static PtzErrorCondition Create<T>(Action<Exception, bool> actionToTakeUponMatchingException, bool rethrow = false) where T : Exception
		{
			return new PtzErrorCondition(typeof(T), actionToTakeUponMatchingException, rethrow);
		}
	}
}
