using System;
using Xunit;

namespace Dranetia.Phoenix.Tests.Maps
{
    /// <summary>
    /// A test of a class whose fields hold WPF types (PresentationCore): it runs where WPF is
    /// installed and is skipped under Mono, which cannot load those types.
    /// </summary>
    public sealed class WpfFactAttribute : FactAttribute
    {
        public WpfFactAttribute()
        {
            if (Type.GetType("System.Windows.UIElement, PresentationCore, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") == null)
            {
                Skip = "needs WPF (PresentationCore), which Mono lacks";
            }
        }
    }
}
