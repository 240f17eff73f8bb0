/*
 * Base for video cells that attaches the current view model to the overlay panel while the view is
 * loaded and detaches it otherwise. Load, unload and data-context changes while loaded all go
 * through HandleViewModelHookUp. That method compares the attached view model with DataContext and
 * unhooks before hooking, so at most one is attached. Derived classes must override OverlayPanel.
 */
using System;
using System.Windows;
using Dranetia.Phoenix.UI.Tucson.Controls;

namespace Dranetia.Phoenix.UI.Cell
{
    public class VideoCellViewBase : CellViewBase
    {
        #region Properties

        /// <summary>
        /// Throws unless overridden, and every hook-up and visibility path reads it.
        /// </summary>
        protected internal virtual IOverlayPanel OverlayPanel => throw new NotImplementedException("OverlayPanel must be overriden in derived class");

        /// <summary>
        /// The view model currently attached to the overlay panel, or null.
        /// </summary>
        private VideoCellViewModelBase _hookedUpViewModel;

        #endregion Properties

        #region Private Methods

        private VideoCellViewModelBase ViewModel => DataContext as VideoCellViewModelBase;

        /// <inheritdoc />
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            HandleViewModelHookUp();
        }

        /// <inheritdoc />
        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            base.OnUnloaded(sender, e);
            HandleViewModelHookUp();
        }

        private void HandleViewModelHookUp()
        {
            // Does nothing when the view is loaded and the same view model is already attached.
            if ((IsLoaded &&
                _hookedUpViewModel != null &&
                _hookedUpViewModel == ViewModel))
            {
                return;
            }

            // Otherwise detaches the old one, for example on unload or after DataContext switched
            // to another view model.
            if (_hookedUpViewModel != null)
            {
                UnhookUpViewModel();
            }

            // Attaches only while loaded and holding a view model, so after unload the panel stays
            // detached.
            if (IsLoaded && ViewModel != null)
            {
                HookUpViewModel();
            }
        }

        private void HookUpViewModel()
        {
            if (_hookedUpViewModel != null)
            {
                // This should never happen.
                throw new Exception("UnhookUpViewModel() must be called before HookUpViewModel().");
            }

            _hookedUpViewModel = ViewModel;
            OverlayPanel.DataContext = _hookedUpViewModel;

            if (_hookedUpViewModel != null)
            {
                _hookedUpViewModel.Element = OverlayPanel;

                // Runs only on the first hook-up of a given view model, hiding its hover controls
                // once; later loads leave that state alone.
                if (_hookedUpViewModel.IsCreated == false)
                {
                    _hookedUpViewModel.IsCellHoverControlsVisible = false;
                    _hookedUpViewModel.IsCreated = true;
                }
            }
        }

        private void UnhookUpViewModel()
        {
            _hookedUpViewModel = null;
            OverlayPanel.DataContext = null;
        }

        #endregion Private Methods

        #region Implementations

        /// <inheritdoc />
        protected override void CellViewBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Ignores changes before loading, since OnLoaded performs the hook-up then.
            if (IsLoaded)
            {
                HandleViewModelHookUp();
            }
        }
        #endregion Implementations

        /// <summary>
        /// Changes the visibility of the video source
        /// </summary>
        /// <param name="isVisible"></param>
        public virtual void ChangeVideoSourceVisibility(bool isVisible)
        {
            // Hides the overlay panel whenever the video source is hidden.
            OverlayPanel.IsHidden = !isVisible;
        }
    }
}
