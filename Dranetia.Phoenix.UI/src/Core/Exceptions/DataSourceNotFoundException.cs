/*
 * Exception type with only a parameterless constructor, carrying no message.
 */
using System;

namespace Dranetia.Phoenix.UI.Core.Exceptions
{
    public class DataSourceNotFoundException : Exception
    {
        public DataSourceNotFoundException()
        {
        }
    }
}
