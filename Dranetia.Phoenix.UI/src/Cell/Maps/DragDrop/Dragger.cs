/*
 * Lets the user drag selected map markers that refer to data sources out of a map view, using
 * WPF's blocking DoDragDrop. DragDropControl.HandleDrag collects the data-source ids from the
 * markers. DragDropHelper checks whether the pointer has moved far enough, builds the payload of
 * launch entries, shows a floating DragDropWindow and picks the cursor. The helper's handlers are
 * hooked onto the control's content, which then acts as a drop target answering Link. After the
 * drop, the view model's MarkerDragCommand runs only when the drag ended with no effect and was
 * not cancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Util.DragDrop;
using System.Linq;
using NHotkey;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Interfaces.Cell;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.Maps.Interfaces;
using Dranetia.Phoenix.Maps.Models;

namespace Dranetia.Phoenix.UI.Cell.Maps.DragDrop
{
  public class DragDropControl : ContentControl, IDragHelper
  {
    /// <summary>
    /// Set from DataContext whenever it changes; it is null when the context is not a MapViewModel,
    /// and then drop blocking and the marker command are skipped.
    /// </summary>
    private MapViewModel ViewModel { get; set; }

    /// <summary>
    /// QueryContinue sets this on a cancel; HandleDrag clears it before each attempt and reads it
    /// after DoDragDrop returns.
    /// </summary>
    private bool _cancel;

    readonly DragDropHelper _markerDragDrop = new DragDropHelper();

    public DragDropControl()
    {
      DataContextChanged += DragDropControl_DataContextChanged;
    }

    private void DragDropControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      ViewModel = e.NewValue as MapViewModel;
    }

    /// <summary>
    /// Returns true once a drag was set up with at least one data-source marker. IsDropAllowed is
    /// off for the whole call, so the map ignores this gesture, and is turned back on before
    /// returning.
    /// </summary>
    public bool HandleDrag(List<MapMarkerModel> selectedMarkers, Point fromPoint, Point currentMousePosition, MouseEventArgs e)
    {
      bool didDrag = false;

      //stop map from handling the click.
      if (ViewModel != null)
        ViewModel.IsDropAllowed = false;

      _markerDragDrop.SetStartPoint(fromPoint);
      _cancel = false;
      if (_markerDragDrop.NeedToSetupForDragging(e.Source, e))
      {
        List<IDataSourceStartInfo> dataSourcesToLaunch = new List<IDataSourceStartInfo>();
        // Only markers whose related resource has a non-empty id and is a DataSource contribute.
        // Other markers, or a null list, add nothing, and the drag is then aborted.
        selectedMarkers?.ForEach(marker =>
        {
          string cellInfoId = marker.RelatedResourceModel?.Id;
          if (!cellInfoId.IsNullOrEmpty() && marker.RelatedResourceModel.ResourceType == MapResourceType.DataSource)
          {
            dataSourcesToLaunch.Add(new DataTypes.Streaming.DataSourceStartInfo(cellInfoId));
          }
        });
        if (dataSourcesToLaunch.Count > 0)
        {
          foreach (IDataSourceStartInfo dataSource in dataSourcesToLaunch)
            _markerDragDrop.AddCameraToDrag(dataSource.ID);

          if (_markerDragDrop.StartDragging(this, e))
          {
            // DoDragDrop blocks until the drop finishes. A cancel also returns None, so the
            // command is passed as null when _cancel is set; otherwise Escape would be treated
            // like a drop.
            _markerDragDrop.EndDragging(System.Windows.DragDrop.DoDragDrop(e.Source as DependencyObject, _markerDragDrop.GetDragData(), DragDropEffects.Move), _cancel ? null : ViewModel?.MarkerDragCommand, _cancel ? null : selectedMarkers);
          }
          didDrag = true;
        }
        else
        {
          _markerDragDrop.AbortDrag();
        }
      }
      else
      {
        _markerDragDrop.AbortDrag();
      }

      if (ViewModel != null)
        ViewModel.IsDropAllowed = true;

      return didDrag;
    }

    protected override void OnContentChanged(object oldContent, object newContent)
    {
      UIElement oldElem = oldContent as UIElement;
      if (oldElem != null)
      {
        oldElem.DragEnter -= _markerDragDrop.DragEnter;
        oldElem.DragLeave -= _markerDragDrop.DragLeave;
        oldElem.DragOver -= _markerDragDrop.DragOver;
        oldElem.Drop -= _markerDragDrop.DestDragDrop;
        // Each getter returns a new delegate, but removal still matches because delegates with the
        // same target and method compare equal.
        oldElem.GiveFeedback -= GetGiveFeedBackEventHandler();
        oldElem.QueryContinueDrag -= GetQueryContinueDragEventHandler();
      }
      UIElement newElem = newContent as UIElement;
      if (newElem != null)
      {
        newElem.DragEnter += _markerDragDrop.DragEnter;
        newElem.DragLeave += _markerDragDrop.DragLeave;
        newElem.DragOver += _markerDragDrop.DragOver;
        newElem.Drop += _markerDragDrop.DestDragDrop;
        newElem.GiveFeedback += GetGiveFeedBackEventHandler();
        newElem.QueryContinueDrag += GetQueryContinueDragEventHandler();
      }
    }

    private GiveFeedbackEventHandler GetGiveFeedBackEventHandler()
    {
      return _markerDragDrop.GiveFeedback;
    }

    private QueryContinueDragEventHandler GetQueryContinueDragEventHandler()
    {
      return QueryContinue;
    }

    /// <summary>
    /// Forwards to the helper first so that it decides e.Action, then records a cancel for
    /// HandleDrag.
    /// </summary>
    private void QueryContinue(object sender, QueryContinueDragEventArgs e)
    {
      _markerDragDrop.QueryContinue(sender, e);
      if(e.Action == DragAction.Cancel)
      {
        _cancel = true;
      }
    }
  }

  public class DragDropHelper
  {
    private Point _startPoint = new Point(0, 0);
    private DragDropWindow _newDropWindow;
    /// <summary>
    /// Drag payload: created in NeedToSetupForDragging, filled by AddCameraToDrag and handed to
    /// DoDragDrop through GetDragData.
    /// </summary>
    private IList<PluginHostInterfaces.LaunchContent> _contentList;
    /// <summary>
    /// Stays true from a passed threshold check until AbortDrag, EndDragging or an empty
    /// StartDragging, which blocks a second setup in the meantime.
    /// </summary>
    private bool _isDragging;
    private const double RECTANGLE_WIDTH = 1536;
    private const double RECTANGLE_HEIGHT = 864;
    private Cursor _dragCursor;
    /// <summary>
    /// These four handlers sit on the control's content and answer Link, so a drop there ends with
    /// a non-None effect and does not fire the marker command.
    /// </summary>
    public void DragEnter(object sender, DragEventArgs e)
    {
      e.Effects = DragDropEffects.Link;
    }

    public void DragLeave(object sender, DragEventArgs e)
    {
      e.Effects = DragDropEffects.Link;
    }

    public void DragOver(object sender, DragEventArgs e)
    {
      e.Effects = DragDropEffects.Link;
    }

    public void DestDragDrop(object sender, DragEventArgs e)
    {
      e.Effects = DragDropEffects.Link;
    }

    public void GiveFeedback(object sender, GiveFeedbackEventArgs e)
    {
      e.UseDefaultCursors = false;
      e.Handled = true;
      // Move hides the floating window, and None or Scroll shows it again at the current position.
      // Other effects, such as Link, leave it as it is.
      if (e.Effects == DragDropEffects.Move)
      {
        if (_newDropWindow != null && _newDropWindow.IsActive)
        {
          _newDropWindow.Hide();
        }
      }
      else if (e.Effects == DragDropEffects.None || e.Effects == DragDropEffects.Scroll)
      {
        if (_newDropWindow != null && !_newDropWindow.IsActive)
        {
          _newDropWindow.UpdateWindowLocation();
          _newDropWindow.Show();
        }
      }
      Mouse.SetCursor(_dragCursor);
    }

    /// <summary>
    /// Escape cancels. While the left button is held, the window follows the pointer; if there is
    /// no window, the action is left unchanged. Releasing the button drops.
    /// </summary>
    public void QueryContinue(object sender, QueryContinueDragEventArgs e)
    {
      if (e.EscapePressed)
      {
        e.Action = DragAction.Cancel;
        e.Handled = true;
      }
      else if ((e.KeyStates & DragDropKeyStates.LeftMouseButton) != 0)
      {
        if (_newDropWindow != null)
        {
          _newDropWindow.UpdateWindowLocation();
          e.Action = DragAction.Continue;
          e.Handled = true;
        }
      }
      else
      {
        e.Action = DragAction.Drop;
        e.Handled = true;
      }
    }

    public void SetStartPoint(Point point)
    {
      _startPoint = point;
    }

    public void LeftButtonDown(object sender, MouseEventArgs e)
    {
      _startPoint = e.GetPosition(null);
    }


    public bool NeedToSetupForDragging(object sender, MouseEventArgs e)
    {
      bool needToSetup = false;

      if (e.LeftButton == MouseButtonState.Pressed && !_isDragging)
      {
        Point position = e.GetPosition(null);

        // Example: with the start at (100, 100) and the pointer at (100, 120), the Y gap of 20
        // sets up the drag if it exceeds the system minimum vertical drag distance. Smaller moves
        // on both axes return false.
        if (Math.Abs(position.X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
            Math.Abs(position.Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
        {
          _contentList = new List<PluginHostInterfaces.LaunchContent>();
          _isDragging = true;

          needToSetup = true;
        }
      }
      
      return needToSetup;
    }

    public void AbortDrag()
    {
      _isDragging = false;
    }

    public void AddCameraToDrag(string dataSourceId)
    {
      if (_contentList == null)
      {
        return;
      }

      PluginHostInterfaces.LaunchDataSource newContent = new PluginHostInterfaces.LaunchDataSource
      {
        DataSourceId = dataSourceId,
        IsPlaying = true
      };
      _contentList.Add(newContent);
    }

    public bool StartDragging(object sender, MouseEventArgs e)
    {
      bool didStartDrag = false;
      if (_contentList != null && _contentList.Count > 0)
      {
        e.Handled = true;
        _dragCursor = DragCursor.GetDragCursor(_contentList.Count);
        _newDropWindow = new DragDropWindow(e.OriginalSource as FrameworkElement, RECTANGLE_WIDTH, RECTANGLE_HEIGHT);
        didStartDrag = true;
      }
      else
      {
        // An empty payload releases the dragging flag, so the next mouse move can set up again.
        _isDragging = false;
      }
      return didStartDrag;
    }

    public object GetDragData()
    {
      return _contentList;
    }

    public void EndDragging(DragDropEffects effects, ICommand markerDragCommand, object markerDragParam = null)
    {
      // Only a drop that ended with no effect runs the command. The parameter falls back to the
      // payload when no markers were passed.
      if (effects == DragDropEffects.None && markerDragCommand != null)
      {
        markerDragCommand.Execute(markerDragParam ?? _contentList);
      }

      if (_newDropWindow != null)
      {
        _newDropWindow.Close();
        _newDropWindow = null;
      }
      _isDragging = false;
    }
  }
}
