using System;
using System.Collections.Generic;
using System.Linq;


namespace Dranetia.Phoenix.PluginHosting
{
    public class ExceptionUtil
    {
        // This method returns a simplified error message from the given exception and all its inner
        // exceptions. The simplified error message basically includes the type of each exception and
        // its error message. This avoids gargantuan stack traces from exceptions that we can't really
        // do anything about anyway, such as exceptions caused by network problems.
        public static string GetUserMessage(Exception ex)
        {
            // One line per exception, outermost first, as "TypeName: message". A null exception
            // gives an empty string.
            return string.Join("\r\n", GetInnerExceptions(ex).Select(e => $"{e.GetType().Name}: {e.Message}").ToArray());
        }

        /// <summary>
        /// Follows only the InnerException chain, so an AggregateException contributes just its
        /// first inner exception.
        /// </summary>
        private static IEnumerable<Exception> GetInnerExceptions(Exception ex)
        {
            for (Exception curr = ex; curr != null; curr = curr.InnerException)
            {
                yield return curr;
            }
        }
    }
}
