/*
 * Enables transparency and clears the background only when asked; otherwise the background set by
 * InitializeComponent is kept.
 */
using System.Windows;
using System.Windows.Media;

namespace Dranetia.Phoenix.PluginHost.Client.Container;

/// <summary>
/// Interaction logic for ContainerWindow.xaml
/// </summary>
public partial class ContainerWindow : Window
{
    public ContainerWindow(bool isTransparent)
    {
        InitializeComponent();
        AllowsTransparency = isTransparent;
        Background = isTransparent ? Brushes.Transparent : Background;
    }
}
