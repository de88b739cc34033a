/*
 * Wraps one native video-wall instance, created in the constructor and released by DestroyHandle,
 * behind a managed API for surface setup, grid layouts, camera-to-cell assignment, recording
 * queries and overlay drawing. Each method in this class body that reads the native handle does so
 * inside a lock on m_handleSync. DestroyHandle stops, destroys and nulls the handle under that
 * same lock, so it cannot free the handle while another locked call is using it. Once the handle
 * is null, void methods return without doing anything, bool methods return false, and the
 * dropped-frame and hit-test queries return 0 and -1. Convenience overloads turn System.Drawing
 * colors, rectangles and point lists into ARGB ints, corner coordinates and DTO arrays, then
 * funnel into a few core methods that check layer names, camera ids and sizes before the native
 * call. Most public paths end with GC.KeepAlive(this), which keeps the instance reachable until
 * the native work has returned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace CameraWall
{
    public sealed partial class CameraWall : IDisposable
    {
        /// <summary>
        /// Opaque pointer to the native instance, set to null by DestroyHandle. Methods check it
        /// for null under m_handleSync before each use.
        /// </summary>
        private unsafe void* m_handle;

        /// <summary>
        /// Lock object guarding m_handle for every handle-using call. Monitor locks are reentrant,
        /// so ClearCellOverlays and ClearCameraOverlays can hold it while calling methods that take
        /// it again.
        /// </summary>
        private object m_handleSync;

        /// <summary>
        /// The lock object is created before the native instance. DestroyHandle skips everything
        /// when m_handleSync is null, so whenever a handle exists there is also a lock to take.
        /// </summary>
        public unsafe CameraWall()
        {
            m_handleSync = new object();
            // If VW_Create returns null, the object stays usable but inert: every handle-checking
            // method then takes its no-handle path.
            m_handle = NativeVideoWall.VW_Create();
            // Keeps this instance reachable until the native instance has been created and stored.
            // The same call closes most methods below for the same reason.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Releases the native instance and tells the runtime that this object needs no
        /// finalization.
        /// </summary>
        private void Cleanup()
        {
            DestroyHandle();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Teardown can run more than once. The first call stops rendering with VW_Stop and then
        /// destroys the instance, so the native side is halted before its instance is released.
        /// Later calls find m_handle null and do nothing.
        /// </summary>
        private unsafe void DestroyHandle()
        {
            object handleSync = m_handleSync;
            // m_handleSync is null only if construction stopped before creating it, and in that
            // case no handle was created either.
            if (handleSync != null)
            {
                lock (handleSync)
                {
                    void* handle = m_handle;
                    if (handle != null)
                    {
                        NativeVideoWall.VW_Stop(handle);
                        NativeVideoWall.VW_Destroy(m_handle);
                        // Nulling the field inside the lock makes every later call take the
                        // no-handle path instead of using a freed pointer.
                        m_handle = null;
                    }
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Initialize(IntPtr hwnd)
        {
            bool result;
            lock (m_handleSync)
            {
                if (m_handle == null)
                {
                    return false;
                }
                // hwnd.ToPointer hands the raw window handle value to native code.
                result = NativeVideoWall.VW_Initialize(m_handle, hwnd.ToPointer());
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Passes the new surface size straight through. No range check is done here, so zero or
        /// negative sizes reach the native side unchanged.
        /// </summary>
        public unsafe void Resize(int width, int height)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null)
                {
                    return;
                }
                NativeVideoWall.VW_Resize(handle, width, height);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Starts rendering on a live instance. It does nothing once the handle is gone.
        /// </summary>
        public unsafe void Start()
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null)
                {
                    return;
                }
                NativeVideoWall.VW_Start(handle);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// DestroyHandle also calls VW_Stop before destruction, so an explicit Stop before Dispose
        /// is not required.
        /// </summary>
        public unsafe void Stop()
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null)
                {
                    return;
                }
                NativeVideoWall.VW_Stop(handle);
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool StopRecording(int cameraId)
        {
            bool result;
            lock (m_handleSync)
            {
                void* handle = m_handle;
                // && short-circuits, so with no handle the native call is skipped and the result
                // is false.
                result = handle != null && NativeVideoWall.VW_StopRecording(handle, cameraId);
            }
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsRecording(int cameraId)
        {
            bool result;
            lock (m_handleSync)
            {
                void* handle = m_handle;
                // Same short-circuit as StopRecording: a destroyed instance reports that no camera
                // is recording.
                result = handle != null && NativeVideoWall.VW_IsRecording(handle, cameraId);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Returns 0 when the instance is gone, which looks the same as a recording that has
        /// dropped no frames.
        /// </summary>
        public unsafe long GetRecordingDroppedFrames(int cameraId)
        {
            long result;
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle != null)
                {
                    result = NativeVideoWall.VW_GetRecordingDroppedFrames(handle, cameraId);
                }
                else
                {
                    result = 0L;
                }
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Camera ids pass through unchecked; only a missing handle stops the call.
        /// </summary>
        public unsafe void RemoveCamera(int cameraId)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null)
                {
                    return;
                }
                NativeVideoWall.VW_RemoveCamera(handle, cameraId);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// rows and cols reach VW_SetGridLayout with no range check.
        /// </summary>
        public unsafe void SetGridLayout(int rows, int cols)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null)
                {
                    return;
                }
                NativeVideoWall.VW_SetGridLayout(handle, rows, cols);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// count passes through unchecked. This method and SetWideLayout differ only in which
        /// native layout routine receives it.
        /// </summary>
        public unsafe void SetStandardLayout(int count)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null)
                {
                    return;
                }
                NativeVideoWall.VW_SetStandardLayout(handle, count);
            }
            GC.KeepAlive(this);
        }

        public unsafe void SetWideLayout(int count)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null)
                {
                    return;
                }
                NativeVideoWall.VW_SetWideLayout(handle, count);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Cell and camera ids both pass through unchecked to the native assignment.
        /// </summary>
        public unsafe void AssignCameraToCell(int cellId, int cameraId)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null)
                {
                    return;
                }
                NativeVideoWall.VW_AssignCameraToCell(handle, cellId, cameraId);
            }
            GC.KeepAlive(this);
        }

        public unsafe void ClearCell(int cellId)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null)
                {
                    return;
                }
                NativeVideoWall.VW_ClearCell(handle, cellId);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Hit-tests a client-area point. Returns -1 when there is no native instance and otherwise
        /// whatever VW_GetCellAt reports.
        /// </summary>
        public unsafe int GetCellAt(int x, int y)
        {
            int result;
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null)
                {
                    return -1;
                }
                result = NativeVideoWall.VW_GetCellAt(handle, x, y);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Unpacks the point into x and y and the color into its 32-bit ARGB int, then delegates to
        /// the integer overload.
        /// </summary>
        public OverlayHitDto SelectOverlayAt(Point clientPoint, Color selectedColor)
        {
            OverlayHitDto result = SelectOverlayAt(clientPoint.X, clientPoint.Y, selectedColor.ToArgb());
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Drops the current overlay selection; a missing handle makes this do nothing.
        /// </summary>
        public unsafe void ClearOverlaySelection()
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle != null)
                {
                    NativeVideoWall.VW_ClearOverlaySelection(handle);
                }
            }
            GC.KeepAlive(this);
        }

        public unsafe void ClearAllOverlays()
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle != null)
                {
                    NativeVideoWall.VW_ClearAllOverlays(handle);
                }
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCellSprites(int cellId, string layerName, ImageSpriteDto[] sprites)
        {
            if (!NativeVideoWall.ValidateLayerKey(layerName))
            {
                GC.KeepAlive(this);
                return false;
            }
            return SetCellSpritesCore(cellId, layerName, sprites);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCellSprites(int cellId, ImageSpriteDto[] sprites)
        {
            return SetCellSpritesCore(cellId, null, sprites);
        }

        /// <summary>
        /// Negative cell ids are ignored, as is a missing handle.
        /// </summary>
        public unsafe void ClearCellSprites(int cellId)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle != null && cellId >= 0)
                {
                    NativeVideoWall.VW_ClearCellSprites(handle, cellId);
                }
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveCellSpritesLayer(int cellId, string layerName)
        {
            if (!NativeVideoWall.ValidateLayerKey(layerName))
            {
                GC.KeepAlive(this);
                return false;
            }
            return SetCellSpritesCore(cellId, layerName, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCellGraphics(int cellId, string layerName, CircleOverlayDto[] circles, LineOverlayDto[] lines, TextOverlayDto[] texts, SectorOverlayDto[] sectors)
        {
            if (!NativeVideoWall.ValidateLayerKey(layerName))
            {
                GC.KeepAlive(this);
                return false;
            }
            return SetCellGraphicsCore(cellId, layerName, circles, lines, texts, sectors);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCellGraphics(int cellId, string layerName, CircleOverlayDto[] circles, LineOverlayDto[] lines)
        {
            if (!NativeVideoWall.ValidateLayerKey(layerName))
            {
                GC.KeepAlive(this);
                return false;
            }
            return SetCellGraphicsCore(cellId, layerName, circles, lines, null, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCellGraphics(int cellId, string layerName, CircleOverlayDto[] circles, LineOverlayDto[] lines, TextOverlayDto[] texts)
        {
            if (!NativeVideoWall.ValidateLayerKey(layerName))
            {
                GC.KeepAlive(this);
                return false;
            }
            return SetCellGraphicsCore(cellId, layerName, circles, lines, texts, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCellGraphics(int cellId, CircleOverlayDto[] circles, LineOverlayDto[] lines, TextOverlayDto[] texts)
        {
            return SetCellGraphicsCore(cellId, null, circles, lines, texts, null);
        }

        /// <summary>
        /// Negative cell ids are ignored, matching ClearCellSprites.
        /// </summary>
        public unsafe void ClearCellGraphics(int cellId)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle != null && cellId >= 0)
                {
                    NativeVideoWall.VW_ClearCellGraphics(handle, cellId);
                }
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCellText(int cellId, string layerName, params TextOverlayDto[] texts)
        {
            if (!NativeVideoWall.ValidateLayerKey(layerName))
            {
                GC.KeepAlive(this);
                return false;
            }
            return SetCellGraphicsCore(cellId, layerName, null, null, texts, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCellCircles(int cellId, string layerName, params CircleOverlayDto[] circles)
        {
            if (!NativeVideoWall.ValidateLayerKey(layerName))
            {
                GC.KeepAlive(this);
                return false;
            }
            return SetCellGraphicsCore(cellId, layerName, circles, null, null, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCellLines(int cellId, string layerName, params LineOverlayDto[] lines)
        {
            if (!NativeVideoWall.ValidateLayerKey(layerName))
            {
                GC.KeepAlive(this);
                return false;
            }
            return SetCellGraphicsCore(cellId, layerName, null, lines, null, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCellGraphicsEx(int cellId, CircleOverlayDto[] circles, LineOverlayDto[] lines, TextOverlayDto[] texts, SectorOverlayDto[] sectors)
        {
            return SetCellGraphicsCore(cellId, null, circles, lines, texts, sectors);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCellSectors(int cellId, string layerName, params SectorOverlayDto[] sectors)
        {
            if (!NativeVideoWall.ValidateLayerKey(layerName))
            {
                GC.KeepAlive(this);
                return false;
            }
            return SetCellGraphicsCore(cellId, layerName, null, null, null, sectors);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveCellGraphicsLayer(int cellId, string layerName)
        {
            if (!NativeVideoWall.ValidateLayerKey(layerName))
            {
                GC.KeepAlive(this);
                return false;
            }
            return SetCellGraphicsCore(cellId, layerName, null, null, null, null);
        }

        /// <summary>
        /// Holding the lock across both clears means no other locked call on this instance can run
        /// between removing a cell's graphics and removing its sprites. The inner methods re-enter
        /// the same lock.
        /// </summary>
        public void ClearCellOverlays(int cellId)
        {
            lock (m_handleSync)
            {
                ClearCellGraphics(cellId);
                ClearCellSprites(cellId);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraRoiFromDisplayRect(int cameraId, Rectangle rectangle, Color color, float thickness)
        {
            bool result = SetCameraRoiFromDisplayRect(cameraId, rectangle, color.ToArgb(), thickness);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraRoiFromDisplayRect(int cameraId, Rectangle rectangle, Color color)
        {
            bool result = SetCameraRoiFromDisplayRect(cameraId, rectangle, color.ToArgb(), 2f);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraRoiFromDisplayRect(int cameraId, Rectangle rectangle, int argb, float thickness)
        {
            long right = (long)rectangle.Width + rectangle.X;
            long bottom = (long)rectangle.Height + rectangle.Y;
            if (rectangle.Width > 0 && rectangle.Height > 0 && right <= int.MaxValue && bottom <= int.MaxValue)
            {
                bool result = SetCameraRoiFromDisplayRect(cameraId, rectangle.X, rectangle.Y, (int)right, (int)bottom, argb, thickness);
                GC.KeepAlive(this);
                return result;
            }
            GC.KeepAlive(this);
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetCameraRoiFromDisplayRect(int cameraId, int x1, int y1, int x2, int y2, int argb, float thickness)
        {
            bool result;
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null || !NativeVideoWall.VW_HasCamera(handle, cameraId))
                {
                    GC.KeepAlive(this);
                    return false;
                }
                if (x1 == x2 || y1 == y2)
                {
                    return false;
                }
                // Thickness is clamped with NativeVideoWall.ClampRoiThickness before it goes to
                // native code.
                thickness = NativeVideoWall.ClampRoiThickness(thickness);
                // In an unchecked context, (uint)argb keeps the same 32 bits, so an opaque color
                // whose int value is negative passes through unchanged.
                result = NativeVideoWall.VW_SetCameraRoiFromDisplayRect(m_handle, cameraId, x1, y1, x2, y2, (uint)argb, thickness);
            }
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraRoiFromSourceQuad(int cameraId, int sourceWidth, int sourceHeight, Point[] quad, Color color, float thickness, RoiLineStyle lineStyle, float dashLength, float gapLength)
        {
            bool result = SetCameraRoiFromSourceQuad(cameraId, sourceWidth, sourceHeight, quad, color.ToArgb(), thickness, lineStyle, dashLength, gapLength);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraRoiFromSourceQuad(int cameraId, int sourceWidth, int sourceHeight, Point[] quad, Color color, float thickness)
        {
            bool result = SetCameraRoiFromSourceQuad(cameraId, sourceWidth, sourceHeight, quad, color.ToArgb(), thickness, RoiLineStyle.Solid, 8f, 5f);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraRoiFromSourceQuad(int cameraId, int sourceWidth, int sourceHeight, Point[] quad, Color color)
        {
            bool result = SetCameraRoiFromSourceQuad(cameraId, sourceWidth, sourceHeight, quad, color.ToArgb(), 2f, RoiLineStyle.Solid, 8f, 5f);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraRoiFromSourceQuad(int cameraId, int sourceWidth, int sourceHeight, Point[] quad, int argb, float thickness, RoiLineStyle lineStyle, float dashLength, float gapLength)
        {
            if (quad != null && quad.Length == 4)
            {
                bool result = SetCameraRoiFromSourceQuad(cameraId, sourceWidth, sourceHeight, quad[0].X, quad[0].Y, quad[1].X, quad[1].Y, quad[2].X, quad[2].Y, quad[3].X, quad[3].Y, argb, thickness, lineStyle, dashLength, gapLength);
                GC.KeepAlive(this);
                return result;
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetCameraRoiFromSourceQuad(int cameraId, int sourceWidth, int sourceHeight, int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4, int argb, float thickness)
        {
            bool result;
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null || !NativeVideoWall.VW_HasCamera(handle, cameraId))
                {
                    GC.KeepAlive(this);
                    return false;
                }
                if (sourceWidth <= 0 || sourceHeight <= 0)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                thickness = NativeVideoWall.ClampRoiThickness(thickness);
                result = NativeVideoWall.VW_SetCameraRoiFromSourceQuad(m_handle, cameraId, sourceWidth, sourceHeight, x1, y1, x2, y2, x3, y3, x4, y4, (uint)argb, thickness);
            }
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Negative camera ids are ignored, as is a missing handle.
        /// </summary>
        public unsafe void ClearCameraRoi(int cameraId)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null || cameraId < 0)
                {
                    return;
                }
                NativeVideoWall.VW_ClearCameraRoi(handle, cameraId);
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetFancyBoxes(int cameraId, int sourceWidth, int sourceHeight, Rectangle[] rectangles, int argb, float thickness)
        {
            FancyBox[] boxes = NativeVideoWall.VW_CreateBoxesFromRectangles(rectangles, argb, thickness);
            bool result = SetCameraBoxesCore(cameraId, sourceWidth, sourceHeight, boxes, true);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetFancyBoxes(int cameraId, int sourceWidth, int sourceHeight, FancyBox[] boxes)
        {
            return SetCameraBoxesCore(cameraId, sourceWidth, sourceHeight, boxes, true);
        }

        public unsafe void ClearFancyBoxes(int cameraId)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle != null && cameraId >= 0)
                {
                    NativeVideoWall.VW_ClearFancyBoxes(handle, cameraId);
                }
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraRectangles(int cameraId, int sourceWidth, int sourceHeight, Rectangle[] rectangles, int argb, float thickness)
        {
            FancyBox[] boxes = NativeVideoWall.VW_CreateBoxesFromRectangles(rectangles, argb, thickness);
            bool result = SetCameraBoxesCore(cameraId, sourceWidth, sourceHeight, boxes, false);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraRectangles(int cameraId, int sourceWidth, int sourceHeight, FancyBox[] boxes)
        {
            return SetCameraBoxesCore(cameraId, sourceWidth, sourceHeight, boxes, false);
        }

        public unsafe void ClearCameraRectangles(int cameraId)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle != null && cameraId >= 0)
                {
                    NativeVideoWall.VW_ClearCameraRectangles(handle, cameraId);
                }
            }
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraTrackLinesEnumerable(int cameraId, int sourceWidth, int sourceHeight, IEnumerable<TrackLineDto> tracks)
        {
            if (tracks == null)
            {
                return SetCameraTrackLines(cameraId, sourceWidth, sourceHeight, null);
            }
            TrackLineDto[] array = tracks as TrackLineDto[];
            if (array == null)
            {
                try
                {
                    array = new List<TrackLineDto>(tracks).ToArray();
                }
                catch (Exception)
                {
                    return false;
                }
            }
            GC.KeepAlive(this);
            return SetCameraTrackLines(cameraId, sourceWidth, sourceHeight, array);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraTrackHistories(int cameraId, int sourceWidth, int sourceHeight, IList<int> ids, IList<List<Point>> histories, Color? color, float thickness, [MarshalAs(UnmanagedType.U1)] bool useTrackColors)
        {
            bool result = SetCameraTrackHistories(cameraId, sourceWidth, sourceHeight, ids, histories, (color ?? Color.Lime).ToArgb(), thickness, useTrackColors);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraTrackHistories(int cameraId, int sourceWidth, int sourceHeight, IList<int> ids, IList<List<Point>> histories)
        {
            bool result = SetCameraTrackHistories(cameraId, sourceWidth, sourceHeight, ids, histories, Color.Lime.ToArgb(), 4f, useTrackColors: false);
            GC.KeepAlive(this);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraTrackHistories(int cameraId, int sourceWidth, int sourceHeight, IList<int> ids, IList<List<Point>> histories, int argb, float thickness, [MarshalAs(UnmanagedType.U1)] bool useTrackColors)
        {
            if (ids == null)
            {
                if (histories != null)
                {
                    return false;
                }
                return SetCameraTrackLines(cameraId, sourceWidth, sourceHeight, null);
            }
            if (histories == null)
            {
                return false;
            }
            List<TrackLineDto> list = new List<TrackLineDto>();
            try
            {
                int count = ids.Count;
                if (count != histories.Count)
                {
                    return false;
                }
                for (int i = 0; i < count; i++)
                {
                    List<Point> history = histories[i];
                    if (history != null && history.Count != 0)
                    {
                        TrackLineDto trackLineDto = new TrackLineDto();
                        trackLineDto.TrackId = ids[i];
                        // ToArray copies the points, so later edits to the caller's list do not
                        // change the DTO.
                        trackLineDto.Points = history.ToArray();
                        int trackArgb;
                        if (useTrackColors)
                        {
                            trackArgb = GetTrackColor(trackLineDto.TrackId).ToArgb();
                        }
                        else
                        {
                            trackArgb = argb;
                        }
                        trackLineDto.Argb = trackArgb;
                        trackLineDto.Thickness = thickness;
                        list.Add(trackLineDto);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            bool result = SetCameraTrackLines(cameraId, sourceWidth, sourceHeight, list.ToArray());
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Maps a track id onto a fixed cycle of 8 colors. Masking with 0x7FFFFFFF clears the sign
        /// bit so the remainder is never negative: id 10 gives 2 (Cyan), and id -1 becomes
        /// 2147483647, remainder 7 (White).
        /// </summary>
        public static Color GetTrackColor(int trackId)
        {
            switch ((trackId & 0x7FFFFFFF) % 8)
            {
                case 0:
                    return Color.Lime;
                case 1:
                    return Color.Yellow;
                case 2:
                    return Color.Cyan;
                case 3:
                    return Color.Orange;
                case 4:
                    return Color.Magenta;
                case 5:
                    return Color.DeepSkyBlue;
                case 6:
                    return Color.Red;
                default:
                    return Color.White;
            }
        }

        /// <summary>
        /// Negative camera ids are ignored, as is a missing handle.
        /// </summary>
        public unsafe void ClearCameraTrackLines(int cameraId)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null || cameraId < 0)
                {
                    return;
                }
                NativeVideoWall.VW_ClearCameraTrackLines(handle, cameraId);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clears boxes, rectangles, segments, track lines and the ROI for one camera while holding
        /// the reentrant lock, so no other locked call runs between the five clears. A negative id
        /// makes every inner clear do nothing.
        /// </summary>
        public void ClearCameraOverlays(int cameraId)
        {
            lock (m_handleSync)
            {
                ClearFancyBoxes(cameraId);
                ClearCameraRectangles(cameraId);
                ClearCameraSegments(cameraId);
                ClearCameraTrackLines(cameraId);
                ClearCameraRoi(cameraId);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetCameraSegments(int cameraId, int sourceWidth, int sourceHeight, SegmentPolygonDto[] polygons)
        {
            return SetCameraSegments(cameraId, sourceWidth, sourceHeight, polygons, new SegmentDrawOptions());
        }

        public unsafe void ClearCameraSegments(int cameraId)
        {
            lock (m_handleSync)
            {
                void* handle = m_handle;
                if (handle == null || cameraId < 0)
                {
                    return;
                }
                NativeVideoWall.VW_ClearCameraSegments(handle, cameraId);
            }
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DestroyHandle();
                GC.SuppressFinalize(this);
            }
            else
            {
                DestroyHandle();
            }
        }

        /// <summary>
        /// Calling this again finds m_handle null, so the native instance is stopped and destroyed
        /// only once.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
