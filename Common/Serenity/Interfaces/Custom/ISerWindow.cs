// Stand-in for the video management server's client SDK (Dranetia.Serenity): a stored window of a workspace and its tabs.
using System;
using System.Collections.Generic;
using Dranetia.Serenity.Resources.Custom;

namespace Dranetia.Serenity.Interfaces.Custom
{
    public interface ISerWindow
    {
        Guid Id { get; set; }
        IList<ISerTab> Tabs { get; }
        int SelectedTabIndex { get; set; }
        double Left { get; set; }
        double Top { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        int ZIndex { get; set; }
        bool IsFullScreenTabMode { get; set; }
        WindowState WindowState { get; set; }
        WindowType WindowType { get; set; }
        Dranetia.Phoenix.Common.Constants.PrimeDockPosition DockPosition { get; set; }
    }
}
