/*
 * Code-behind for the systems list view. It exposes its DataContext as SystemsListViewModel, and
 * if a parent window was found during construction, it clears the DataContext once that window
 * closes.
 */
using System;
using System.Windows;
using Dranetia.Phoenix.UI.View;

namespace Dranetia.Phoenix.UI.Prime.Systems {

    /// <summary>
    /// Interaction logic for SystemsListView.xaml
    /// </summary>
    public partial class SystemsListView : SeViewBase {
        private readonly Window _parentWindow = null;

        public SystemsListView() {
            InitializeComponent();
            // This is null when the view is not yet inside a window while it is being constructed,
            // and in that case no Closed handler is attached.
            _parentWindow = Window.GetWindow(this);
            if (_parentWindow != null) {
                _parentWindow.Closed += new EventHandler(parentWindow_Closed);
            }
        }

        public SystemsListViewModel ViewModel {
            get {
                // The cast gives null when DataContext is unset, is of another type, or has been
                // cleared after the window closed.
                return DataContext as SystemsListViewModel;
            }
        }   
        

        private void parentWindow_Closed(object sender, EventArgs e) {
            if (_parentWindow != null) {
                _parentWindow.Closed -= parentWindow_Closed;
            }
            // Clear the data context to avoid memory leak
            DataContext = null;
        }
    }
}
