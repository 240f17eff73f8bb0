/*
 * Pushes the position and size of the hosting TabWindow into the view model. On Loaded, the root
 * visual of the view's presentation source is taken as the TabWindow. Its Top, Left, Width and
 * Height are bound OneWayToSource to the same-named DataContext properties, so changes flow only
 * from the window to the view model.
 */
namespace Dranetia.Phoenix.UI.Tab
{
  using System.Windows;
  using System.Windows.Data;

  public partial class TabContainerView : TabContainerViewBase
  {
    public TabContainerView()
    {
      this.InitializeComponent();
      this.Loaded += this.TabContainerView_Loaded;
    }

    private void TabContainerView_Loaded(object sender, RoutedEventArgs e)
    {
      var tabWindow = PresentationSource.FromDependencyObject(this).RootVisual as TabWindow;

      // The binding source is the DataContext as it is at load time; a later DataContext change
      // does not move these bindings.
      Binding yPosBinding = new Binding();
      yPosBinding.Source = this.DataContext;
      yPosBinding.Path = new PropertyPath("Top");
      yPosBinding.Mode = BindingMode.OneWayToSource;
      tabWindow.SetBinding(TabWindow.TopProperty, yPosBinding);

      Binding xPosBinding = new Binding();
      xPosBinding.Source = this.DataContext;
      xPosBinding.Path = new PropertyPath("Left");
      xPosBinding.Mode = BindingMode.OneWayToSource;
      tabWindow.SetBinding(TabWindow.LeftProperty, xPosBinding);

      Binding widthBinding = new Binding();
      widthBinding.Source = this.DataContext;
      widthBinding.Path = new PropertyPath("Width");
      widthBinding.Mode = BindingMode.OneWayToSource;
      tabWindow.SetBinding(TabWindow.WidthProperty, widthBinding);

      Binding heightBinding = new Binding();
      heightBinding.Source = this.DataContext;
      heightBinding.Path = new PropertyPath("Height");
      heightBinding.Mode = BindingMode.OneWayToSource;
      tabWindow.SetBinding(TabWindow.HeightProperty, heightBinding);
    }
  }
}
