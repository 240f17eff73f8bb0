using System.Runtime.CompilerServices;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class MethodNameExtensions
    {
        /// <summary>
        /// "Type.Method" of the calling method, to tell the server or the log who asked.
        /// </summary>
        public static string GetMethodName(this object source, [CallerMemberName] string methodName = null)
        {
            return $"{source?.GetType().Name}.{methodName}";
        }
    }
}
