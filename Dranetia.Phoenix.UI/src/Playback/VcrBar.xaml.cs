/*
 * Code-behind for the VCR bar user control. Its constructor only loads the content defined in its
 * XAML through InitializeComponent, and it adds no fields, handlers or other logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.UI.Tab.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.Services;
using Dranetia.Phoenix.UI.Tab.CollabTab;



namespace Dranetia.Phoenix.UI.Playback
{
    /// <summary>
    /// Interaction logic for VcrBar.xaml
    /// </summary>
    public partial class VcrBar : UserControl
    {
        public VcrBar()
        {
            InitializeComponent();
        }
    }
}
