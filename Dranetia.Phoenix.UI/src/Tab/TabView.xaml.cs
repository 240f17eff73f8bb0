/*
 * Code-behind that hands TabViewBase the named elements from its XAML through overridden
 * properties: the items control holding the cells, the header bar, two header placeholders and the
 * maximized-cell border. The view itself only initializes its component tree.
 */
namespace Dranetia.Phoenix.UI.Tab
{
   using System.Windows;
   using Dranetia.Phoenix.Common.Instrumentation.Dispatcher;


   using Dranetia.Phoenix.Common.Behaviors;
   using Dranetia.Phoenix.Common.Extensions;
   using Dranetia.Phoenix.Common.Logging;
   using Dranetia.Phoenix.Common.Resources;
   using Dranetia.Phoenix.Common.Themes;
   using Dranetia.Phoenix.DataTypes.CollabTab;
   using Dranetia.Phoenix.UI.Tab.TabMode;

   /// <summary>
   /// Interaction logic for TabView.xaml
   /// </summary>
   public partial class TabView : TabViewBase
   {
      public TabView()
      {
         InitializeComponent();
      }

      protected override System.Windows.Controls.ItemsControl TabCells
      {
         get { return tabCells; }
      }

      protected override FrameworkElement TabHeaderBar
      {
         get { return tabHeaderBar; }
      }

      protected override System.Windows.FrameworkElement SlideDownHeaderPlaceholder
      {
         // This placeholder lives inside the slideDownHeaderPanel element rather than directly in
         // this view.
         get { return slideDownHeaderPanel.slideDownHeaderPlaceholder; }
      }

      protected override System.Windows.FrameworkElement FixedHeaderPlaceholder
      {
         get { return fixedHeaderPlaceholder; }
      }

      protected override System.Windows.Controls.Border MaximizedCellBorder
      {
         get { return maximizedCellBorder; }
      }
   }
}
