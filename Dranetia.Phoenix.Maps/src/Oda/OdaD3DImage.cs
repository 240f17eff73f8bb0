/*
 * Renders a Teigha database into a WPF D3DImage by creating a graphics device for the model layout
 * and using its Direct3D surface as the image's back buffer. Setup builds the device and its
 * views. OnRenderSizeChanged then sizes the device, reads the surface pointer and hands it to
 * SetBackBuffer; size changes and session unlocks rerun that step through ResetBackBuffer. Pan,
 * Zoom, Center and the coordinate conversions work on the device's first view, and Redraw
 * invalidates, updates and marks the whole image dirty. Device state is guarded by the D3DImage
 * lock plus a private monitor, and exceptions are logged rather than thrown.
 */
#region Using

using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Util;
using Teigha.Core;
using Teigha.TD;

#endregion

namespace Dranetia.Phoenix.Maps.Oda
{
    public class OdaD3DImage : D3DImage, IDisposable
    {
        #region Constants

        /// <summary>
        /// Device property that holds the Direct3D surface pointer; OnRenderSizeChanged reads it
        /// after each device update.
        /// </summary>
        private const string D3D_SURFACE_PROPERTY = "D3DSurface";
        private const string MODEL_SPACE_LAYOUT_NAME = "Model";

        #endregion

        #region Fields

        /// <summary>
        /// Static, so the service from OdaMapController is read once for the class and shared by
        /// all instances.
        /// </summary>
        private static OdaService OdaService { get; } = OdaMapController.OdaService;
        /// <summary>
        /// _baseDevice is the device the service creates; _device is the one setupActiveLayoutViews
        /// returns and is the one drawn to and asked for views. Teardown disposes both.
        /// </summary>
        private OdGsDevice _baseDevice;
        private OdGsDevice _device;
        /// <summary>
        /// Held between OnRenderSizeChanged calls and released together by ReleaseSurface.
        /// </summary>
        private OdRxObject _surfaceOdRxObject;
        private OdRxVariantValue _surfaceVariantValue;
        /// <summary>
        /// Set only at the end of a successful Setup and cleared by Teardown; GetView, Redraw and
        /// ResetBackBuffer check it under the locks.
        /// </summary>
        private bool _isDeviceReady = false;
        /// <summary>
        /// Size passed to the device's onSize and update; 300 by 300 until the first OnSizeChanged.
        /// </summary>
        private Size _hostSize = new Size(300, 300);
        private readonly object _lock = new object();

        #endregion

        #region Constructors

        public OdaD3DImage()
        {
            SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
        }


        /// <summary>
        /// After the session is unlocked, a fresh surface pointer is read and attached.
        /// </summary>
        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            if (e.Reason == SessionSwitchReason.SessionUnlock)
            {
                ResetBackBuffer();
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Initialize ODA device from database.
        /// </summary>
        /// <param name="db">ODA database to setup with</param>
        /// <param name="backgroundColor">The color to use for the background of the image.</param>
        /// <param name="cancelToken"></param>
        [HandleProcessCorruptedStateExceptions]
        public void Setup(OdDbDatabase db, uint backgroundColor,
            CancellationToken cancelToken = default(CancellationToken))
        {
            try
            {
                // Takes the D3DImage lock first and the private monitor second; every other method
                // that locks uses the same order.
                using (GetLockDisposable())
                {
                    lock (_lock)
                    {
                        // Teardown clears the ready flag, so if any later step throws, the catch
                        // below logs it and the view methods treat the image as not set up.
                        Teardown(); // cleanup resource first just to be safe
                        // Create a Gs device from our database
                        var color = backgroundColor.UnpackABGR();

                        // set to model layout
                        db.setCurrentLayout(MODEL_SPACE_LAYOUT_NAME);

                        // The packed ABGR value is unpacked and turned into an OLE color for the
                        // device background.
                        _baseDevice = OdaService.CreateDevice((uint)color.ToOle());

                        // Create a Gs model context for the database
                        using (var odGiCtx = OdGiContextForDbDatabase.createObject())
                        {
                            // The context serves only to wire up the device and is disposed when
                            // this block ends; the device returned by setupActiveLayoutViews is
                            // kept.
                            odGiCtx.enableGsModel(true);
                            odGiCtx.setDatabase(db);

                            // Set the context into our Gs device
                            _baseDevice.setUserGiContext(odGiCtx);

                            // Setup active layout views
                            _device = TD_Db.setupActiveLayoutViews(_baseDevice, odGiCtx);
                        }

                        _isDeviceReady = true;
                    }
                }

                // Cancellation is checked only after the device is built, so a cancelled Setup
                // leaves a ready device with no back buffer attached.
                if (cancelToken.IsCancellationRequested)
                {
                    Log.Info("Setup cancelled");
                    return;
                }

                // Runs after the lock block ends; OnRenderSizeChanged takes both locks again
                // itself.
                OnRenderSizeChanged();
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }

        /// <summary>
        /// Sets the background color of the D3DImage to render.
        /// </summary>
        /// <param name="backgroundColor">The color to use for the background.</param>
        [HandleProcessCorruptedStateExceptions]
        public void SetBackgroundColor(uint backgroundColor)
        {
            try
            {
                // Reattaches the surface first if the device reports itself invalid.
                ResetBackBufferIfNeeded();


                var color = backgroundColor.UnpackABGR();
                // No Redraw follows here, so the new color shows with the next draw.
                _device.setBackgroundColor((uint)color.ToOle());
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }

        /// <summary>
        /// Pans this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void Pan(Point fromInLocalCoords, Point toInLocalCoords)
        {
            try
            {
                ResetBackBufferIfNeeded();
                // The drag becomes a dolly: the screen-space difference goes through the inverse
                // world-to-device matrix, then through the viewing matrix into eye space. The
                // vector is built as from minus to, so dragging from (100,100) to (150,100) gives
                // (-50,0) before the two transforms.
                using (var view = GetView())
                using (var fromInLocalCoordinates = new OdGeVector3d(toInLocalCoords.X, toInLocalCoords.Y, 0.0))
                using (var toInLocalCoordinates = new OdGeVector3d(fromInLocalCoords.X, fromInLocalCoords.Y, 0.0))
                using (var dollyVector = toInLocalCoordinates - fromInLocalCoordinates)
                using (var deviceToWorldMatrix = view.worldToDeviceMatrix())
                using (var workdToScreenMatrix = deviceToWorldMatrix.inverse())
                using (var viewingMatrix = view.viewingMatrix())
                using (dollyVector.transformBy(workdToScreenMatrix))
                using (dollyVector.transformBy(viewingMatrix))
                {
                    view.dolly(dollyVector);
                }
                Redraw();
            }
            catch (ObjectDisposedException e)
            {
                // GetView throws this when no device is ready, so a pan before Setup is logged at
                // debug level, not as an error.
                Log.DebugException(e);
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }

        /// <summary>
        /// Zooms this instance.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void Zoom(bool isZoomIn)
        {
            try
            {
                ResetBackBufferIfNeeded();
                using (var view = GetView())
                {
                    // 1.25 and 0.8 are reciprocal, so one step in followed by one step out returns
                    // to the starting scale.
                    view.zoom(isZoomIn ? 1.25 : 0.8);
                    Redraw();
                }
            }
            catch (ObjectDisposedException e)
            {
                Log.DebugException(e);
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }

        /// <summary>
        /// Centers the view on the specified point.
        /// </summary>
        /// <param name="centerPointInLocalCoordinates">The center point in local coordinates.</param>
        /// <param name="viewportSizeInLocalCoordinates">The viewport distance.</param>
        [HandleProcessCorruptedStateExceptions]
        public void Center(Point centerPointInLocalCoordinates, Size viewportSizeInLocalCoordinates)
        {
            try
            {
                ResetBackBufferIfNeeded();
                double vpWidth = viewportSizeInLocalCoordinates.Width;
                double vpHeight = viewportSizeInLocalCoordinates.Height;
                double centerX = centerPointInLocalCoordinates.X;
                double centerY = centerPointInLocalCoordinates.Y;

                // Builds a box of the given size around the center: a center of (10,20) and a size
                // of 4 by 2 give corners (8,19) and (12,21), and the view is fitted to that box.
                using (var minPoint = new OdGePoint3d(centerX - (vpWidth / 2), centerY - (vpHeight / 2), 0))
                using (var maxPoint = new OdGePoint3d(centerX + (vpWidth / 2), centerY + (vpHeight / 2), 0))
                {
                    var extent = new OdGeExtents3d(minPoint, maxPoint);
                    Zoom(extent);
                }
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }

        /// <summary>
        /// Forcibly redraws the scene.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void Redraw()
        {
            try
            {
                using (GetLockDisposable())
                {
                    lock (_lock)
                    {
                        // Returns without drawing while no device is ready.
                        if (!_isDeviceReady)
                        {
                            return;
                        }
                        // Invalidate makes the device regenerate everything, update renders at the
                        // host size, and the dirty rect makes WPF show the new surface contents.
                        _device.invalidate();
                        UpdateDevice();
                        UpdateDirtyRect();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }

        /// <summary>
        /// Translates a two-dimensional coordinate in screen space to a two-dimensional coordinate in world space.
        /// </summary>
        /// <param name="pointRelativeToControl">A two-dimensional coordinate in screen space.</param>
        /// <returns>A two-dimensional coordinate in world space.</returns>
        [HandleProcessCorruptedStateExceptions]
        public Point? ScreenToWorld(Point pointRelativeToControl)
        {
            try
            {
                ResetBackBufferIfNeeded();
                // Inverts the world-to-device matrix to map a control point back to world space;
                // null means no device is ready or the conversion failed.
                using (var view = GetView())
                using (var screenPoint = new OdGePoint3d(pointRelativeToControl.X, pointRelativeToControl.Y, 0))
                using (var worldPoint = screenPoint.transformBy(view.worldToDeviceMatrix().inverse()))
                {
                    return new Point(worldPoint.x, worldPoint.y);
                }
            }
            catch (ObjectDisposedException)
            {
                return null;
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
                return null;
            }
        }

        /// <summary>
        /// Translates a two-dimensional coordinate in world space to a two-dimensional coordinate in screen space.
        /// </summary>
        /// <param name="worldCoordinatePoint">A two-dimensional coordinate in world space.</param>
        /// <returns>A two-dimensional coordinate in screen space.</returns>
        [HandleProcessCorruptedStateExceptions]
        public Point WorldToScreen(Point worldCoordinatePoint)
        {
            try
            {
                ResetBackBufferIfNeeded();
                using (var view = GetView())
                using (var worldPoint = new OdGePoint3d(worldCoordinatePoint.X, worldCoordinatePoint.Y, 0))
                {
                    // The matrices apply right to left: viewing, then projection, then screen,
                    // giving control coordinates. On failure the result is (0,0).
                    worldPoint.transformBy(view.screenMatrix() * view.projectionMatrix() * view.viewingMatrix());
                    return new Point(worldPoint.x, worldPoint.y);
                }
            }
            catch (ObjectDisposedException)
            {
                return default(Point);
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
                return default(Point);
            }
        }

        /// <summary>
        /// Stores the new host size and resets the back buffer.
        /// </summary>
        public void OnSizeChanged(Size newSize)
        {
            // HostImage calls this; the size is stored even before Setup, so the first
            // OnRenderSizeChanged uses it.
            _hostSize = newSize;
            ResetBackBuffer();
        }

        #endregion

        #region Private implementation

        /// <summary>
        /// The ready check and viewAt run under both locks, but callers use and dispose the
        /// returned view after the locks are released.
        /// </summary>
        private OdGsView GetView()
        {
            using (GetLockDisposable())
            {
                lock (_lock)
                {
                    if (!_isDeviceReady)
                    { 
                        throw new ObjectDisposedException(nameof(_device));
                    }

                    return _device.viewAt(0);
                }
            }
        }

        /// <summary>
        /// The corners are flattened to z = 0 and moved into eye space by the viewing matrix before
        /// zoomExtents fits the view to that box.
        /// </summary>
        private void Zoom(OdGeExtents3d extent)
        {
            using (var view = GetView())
            using (var aview = OdAbstractViewPE.cast(view))
            using (var bound = new OdGeBoundBlock3d())
            using (var boundMin = new OdGePoint3d(extent.minPoint().x, extent.minPoint().y, 0))
            using (var boundMax = new OdGePoint3d(extent.maxPoint().x, extent.maxPoint().y, 0))
            using (var viewMatrix = view.viewingMatrix())
            {
                boundMin.transformBy(viewMatrix);
                boundMax.transformBy(viewMatrix);
                bound.set(boundMin, boundMax);
                aview.zoomExtents(view, bound);
            }
            Redraw();
        }

        /// <summary>
        /// Marks the full image dirty; an 800 by 600 image gives (0,0,800,600). D3DImage requires
        /// its lock for AddDirtyRect, and both callers hold it.
        /// </summary>
        private void UpdateDirtyRect()
        {
            // set the entire image to dirty
            var rect = default(Int32Rect);
            rect.X = rect.Y = 0;
            rect.Width = PixelWidth;
            rect.Height = PixelHeight;
            AddDirtyRect(rect);
        }

        /// <summary>
        /// Called when the size of the element changes.
        /// </summary>
        private void OnRenderSizeChanged()
        {
            using (GetLockDisposable())
            {
                lock (_lock)
                {
                    if (_device == null)
                    {
                        return; // not successfully setup yet
                    }

                    // Detaches and releases the previous surface first, so the image does not
                    // point at it while the device is resized and updated.
                    ReleaseSurface();

                    UpdateDeviceSize();
                    UpdateDevice();

                    // If the device exposes no surface property, the image is left without a back
                    // buffer.
                    using (OdRxDictionary props = _device.properties())
                    {
                        if (!props.has(D3D_SURFACE_PROPERTY))
                        {
                            return;
                        }

                        _surfaceOdRxObject = props.getAt(D3D_SURFACE_PROPERTY);
                        _surfaceVariantValue = new OdRxVariantValue(_surfaceOdRxObject);
                    }

                    IntPtr p;
                    // The variant holds the native pointer as an integer sized to the process, so
                    // IntPtr.Size picks the accessor.
                    if (IntPtr.Size == 8)
                    {
                        // x64 system
                        p = (IntPtr)_surfaceVariantValue.AsInt64();
                    }
                    else
                    {
                        // x86 system
                        p = (IntPtr)_surfaceVariantValue.AsInt32();
                    }

                    if (IntPtr.Zero != p)
                    {
                        // The final true enables WPF's software fallback for the back buffer.
                        SetBackBuffer(D3DResourceType.IDirect3DSurface9, p, true);
                        UpdateDirtyRect();
                    }
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        private void ResetBackBuffer()
        {
            using (GetLockDisposable())
            {
                lock (_lock)
                {
                    // Only checks readiness under the locks and releases them before
                    // OnRenderSizeChanged takes them again.
                    if (!_isDeviceReady)
                        return;
                }
            }

            try
            {
                OnRenderSizeChanged(); // kick the render pipeline
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }

        /// <summary>
        /// Takes no locks itself; a valid device skips the rebuild, so the view methods pay for it
        /// only after the device becomes invalid.
        /// </summary>
        private void ResetBackBufferIfNeeded()
        {
            if (_device == null)
            {
                return;
            }

            if (_device.isValid())
            {
                return;
            }

            OnRenderSizeChanged();
        }

        private void UpdateDeviceSize()
        {
            // A zero host width or height falls back to a 300 by 300 rectangle, the same as the
            // field's starting size.
            if (_hostSize.Width == 0 || _hostSize.Height == 0)
            {
                using (OdGsDCRect rect = new OdGsDCRect(0, 300, 300, 0))
                    _device.onSize(rect);
            }
            else
            {
                using (OdGsDCRect rect = new OdGsDCRect(0, (int)_hostSize.Width, (int)_hostSize.Height, 0))
                    _device.onSize(rect);
            }
        }

        private void UpdateDevice()
        {
            using (OdGsDCRect rect = new OdGsDCRect(0, (int)_hostSize.Width, (int)_hostSize.Height, 0))
                _device.update(rect);
        }

        /// <summary>
        /// Each step runs through ExecuteAction, so a failing step is logged and the rest still
        /// run; the result is true only if every step succeeded, and both fields are cleared either
        /// way.
        /// </summary>
        public bool ReleaseSurface()
        {
            bool success = true;

            if (_surfaceOdRxObject != null)
            {
                // The back buffer is cleared before the native surface reference is released.
                success &= ExecuteAction(() => { SetBackBuffer(D3DResourceType.IDirect3DSurface9, IntPtr.Zero, true); });
                success &= ExecuteAction(() => { OdRxObject.ReleasePointer(_surfaceOdRxObject); });
            }
            success &= ExecuteAction(() => { _surfaceOdRxObject?.Dispose(); });
            success &= ExecuteAction(() => { _surfaceVariantValue?.Dispose(); });
            _surfaceVariantValue = null;
            _surfaceOdRxObject = null;

            return success;
        }

        public bool ReleaseDevice()
        {
            bool success = true;

            // _device is disposed before _baseDevice, and both fields are cleared even if a
            // dispose fails.
            success &= ExecuteAction(() => { _device?.Dispose(); });
            success &= ExecuteAction(() => { _baseDevice?.Dispose(); });
            _device = null;
            _baseDevice = null;

            return success;
        }

        public bool Teardown()
        {
            bool success = true;
            // Clearing the flag first stops Redraw, GetView and ResetBackBuffer from using the
            // device while it is released.
            _isDeviceReady = false;
            success &= ReleaseSurface();
            success &= ReleaseDevice();

            return success;
        }

        /// <summary>
        /// Logs instead of throwing; the attribute lets corrupted-state exceptions from native code
        /// reach this catch too.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private bool ExecuteAction(Action action)
        {
            try
            {
                action.Invoke();
                return true;
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }

            return false;
        }

        /// <summary>
        /// Pairs the D3DImage Lock and Unlock methods in one disposable that each using block wraps
        /// around the private monitor.
        /// </summary>
        private RelayDisposable GetLockDisposable()
        {
            return new RelayDisposable(Lock, Unlock);
        }

        public void Dispose()
        {
            SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;
            // D3DImage locking must run on the thread that owns the image, so Teardown goes
            // through Dispatcher.Invoke, which blocks until it finishes.
            Dispatcher.Invoke(() =>
            {
                using (GetLockDisposable())
                {
                    lock (_lock)
                    {
                        Teardown();
                    }
                }
            });
        }

        #endregion
    }
}
