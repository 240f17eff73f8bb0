/*
 * Code-behind for the save-tab dialog. It forces software rendering on load, and once loaded it
 * queues a call that selects all of the name text and focuses that box.
 */
namespace Dranetia.Phoenix.UI.Tab
{
   using System.Windows;
   using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;
   using System.Windows.Threading;


   using Dranetia.Phoenix.Common.Dialogs;
   using Dranetia.Phoenix.Common.Extensions;

   /// <summary>
   /// Interaction logic for TabSaveAsWindow.xaml
   /// </summary>
   public partial class TabSaveAsWindow : HighVisibilityDialog
   {
      public TabSaveAsWindow()
      {
         Loaded += (s, e) => this.ForceSoftwareRenderingForWindow();
         InitializeComponent();

         Loaded += TabSaveAsWindow_Loaded;
      }

      private void TabSaveAsWindow_Loaded(object sender, RoutedEventArgs e)
      {
         // Queued at Render priority so the select-and-focus runs after the dialog has been laid
         // out.
         DispatcherWrapper.InvokeAsync(() => SelectName(), Dispatcher, DispatcherPriority.Render, true);
      }

      public void SelectName()
      {
         tbName.SelectAll();
         tbName.Focus();
      }
   }
}
