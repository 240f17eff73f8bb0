using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class StackTraceExtensions
    {
        /// <summary>
        /// The stack trace without the frames of the named type, so that it shows who called into it.
        /// </summary>
        public static string ToStringFilter(this StackTrace stackTrace, string typeName)
        {
            var text = new StringBuilder();
            foreach (StackFrame frame in stackTrace.GetFrames() ?? new StackFrame[0])
            {
                var method = frame.GetMethod();
                string declaringType = method?.DeclaringType?.FullName;
                if (declaringType != null && declaringType.StartsWith(typeName))
                {
                    continue;
                }

                text.AppendLine($"   at {declaringType}.{method?.Name}");
            }

            return text.ToString();
        }
    }
}
