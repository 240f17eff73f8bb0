// Stand-in for the video management server's client SDK (Dranetia.Serenity): a system refused a value another resource already has.
using System;

namespace Dranetia.Serenity.Exceptions
{
    public class NonUniqueSerPropertyException : Exception
    {
        public NonUniqueSerPropertyException(string propertyName, object value)
            : base($"Another resource already has {propertyName} {value}.")
        {
        }
    }
}
