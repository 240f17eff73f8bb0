using System;

namespace Dranetia.Phoenix.UI.Tucson.Core.Immersive
{
    /// <summary>
    /// A command to the view of a panoramic video failed.
    /// </summary>
    public class ImmersivePtzException : Exception
    {
        public ImmersivePtzException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
