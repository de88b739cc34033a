/*
 * The core calls the CameraWall overloads delegate to: each takes the handle lock, hands its data
 * to the renderer and reports whether the renderer took it.
 */
using System.Runtime.InteropServices;

namespace CameraWall
{
    public sealed partial class CameraWall
    {
        /// <summary>
        /// The return value is marked for marshalling as a one-byte boolean.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool AddCamera(int cameraId, string url)
        {
            // Each method shown here takes m_handleSync before reading m_handle, so the null check
            // and the renderer call happen under the same lock.
            lock (m_handleSync)
            {
                // False when there is no handle; otherwise the renderer's own answer.
                return m_handle != null && NativeVideoWall.VW_AddCamera(m_handle, cameraId, url);
            }
        }

        /// <summary>
        /// Copies the newest frame of the camera when its sequence number is past lastSequence;
        /// taken receives that number.
        /// </summary>
        public unsafe bool TryGetLatestAiFrameBitmap(int cameraId, ulong lastSequence, ref ulong taken, out Bitmap bitmap)
        {
            // Set first so that every return path leaves bitmap assigned; it is null on each false
            // return.
            bitmap = null;
            lock (m_handleSync)
            {
                if (m_handle == null)
                {
                    return false;
                }
                // The renderer returns a new Bitmap together with its sequence number.
                Bitmap frame = NativeVideoWall.VW_GetLatestFrame(m_handle, cameraId, out ulong sequence);
                // Only strictly newer frames pass. With lastSequence 5, a frame numbered 5 is
                // refused and one numbered 6 is taken.
                if (frame == null || sequence <= lastSequence)
                {
                    // A frame that is not handed out is disposed here, because no one else holds
                    // it.
                    frame?.Dispose();
                    return false;
                }
                // taken is written only here, so on a false return it still holds the last number
                // that was taken.
                taken = sequence;
                bitmap = frame;
                return true;
            }
        }

        public unsafe OverlayHitDto SelectOverlayAt(int x, int y, int selectedArgb)
        {
            lock (m_handleSync)
            {
                // Null when there is no handle or when nothing is under the point. The colour's
                // bits are passed unchanged as an unsigned ARGB value.
                return m_handle == null ? null : NativeVideoWall.VW_SelectOverlayAt(m_handle, x, y, (uint)selectedArgb);
            }
        }

        /// <summary>A null sprite array removes the layer.</summary>
        private unsafe bool SetCellSpritesCore(int cellId, string layerName, ImageSpriteDto[] sprites)
        {
            lock (m_handleSync)
            {
                // The "sprites:" prefix keeps sprite layers apart from graphics layers of the same
                // name in the same cell. A null layer name becomes an empty one.
                return m_handle != null && NativeVideoWall.VW_SetCellLayer(m_handle, cellId, "sprites:" + (layerName ?? ""), sprites);
            }
        }

        /// <summary>All four arrays null removes the layer.</summary>
        private unsafe bool SetCellGraphicsCore(int cellId, string layerName, CircleOverlayDto[] circles, LineOverlayDto[] lines, TextOverlayDto[] texts, SectorOverlayDto[] sectors)
        {
            // Flattens the four kinds into one array in the order circles, lines, texts, sectors,
            // with a missing array counting as empty. The new object[0] seed makes Concat produce
            // objects. Only when all four are null are the items null, which removes the layer.
            object[] items = circles == null && lines == null && texts == null && sectors == null ? null
                : new object[0].Concat(circles ?? new CircleOverlayDto[0]).Concat(lines ?? new LineOverlayDto[0])
                    .Concat(texts ?? new TextOverlayDto[0]).Concat(sectors ?? new SectorOverlayDto[0]).ToArray();
            // The array is built before the lock is taken, so the lock is held only for the
            // renderer call.
            lock (m_handleSync)
            {
                return m_handle != null && NativeVideoWall.VW_SetCellLayer(m_handle, cellId, "graphics:" + (layerName ?? ""), items);
            }
        }

        /// <summary>fancy picks the fancy-box set, else the plain rectangles.</summary>
        private unsafe bool SetCameraBoxesCore(int cameraId, int sourceWidth, int sourceHeight, FancyBox[] boxes, bool fancy)
        {
            // Both box kinds go through the same overlay path; only the kind tag differs.
            return SetCameraOverlay(cameraId, fancy ? CameraOverlayKind.FancyBox : CameraOverlayKind.Rectangle, sourceWidth, sourceHeight, boxes);
        }

        /// <summary>
        /// A null tracks array clears the camera's track lines, because SetCameraOverlay passes
        /// null through.
        /// </summary>
        public bool SetCameraTrackLines(int cameraId, int sourceWidth, int sourceHeight, TrackLineDto[] tracks)
        {
            return SetCameraOverlay(cameraId, CameraOverlayKind.TrackLine, sourceWidth, sourceHeight, tracks);
        }

        public bool SetCameraSegments(int cameraId, int sourceWidth, int sourceHeight, SegmentPolygonDto[] polygons, SegmentDrawOptions options)
        {
            return SetCameraOverlay(cameraId, CameraOverlayKind.Segment, sourceWidth, sourceHeight, polygons);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetCameraRoiFromSourceQuad(int cameraId, int sourceWidth, int sourceHeight, int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4, int argb, float thickness, RoiLineStyle lineStyle, float dashLength, float gapLength)
        {
            lock (m_handleSync)
            {
                // The camera is checked first, so a missing camera returns false before any ROI or
                // style is set.
                if (m_handle == null || !NativeVideoWall.VW_HasCamera(m_handle, cameraId))
                {
                    return false;
                }
                // Thickness is clamped to 1..20 before it is passed, and NaN becomes 1. The line
                // style is set only if the quad was accepted, and the result is true only when
                // both calls succeed. For example, Dashed with a dash length of 0 returns false
                // after the quad has already been stored.
                return NativeVideoWall.VW_SetCameraRoiFromSourceQuad(m_handle, cameraId, sourceWidth, sourceHeight, x1, y1, x2, y2, x3, y3, x4, y4, (uint)argb, NativeVideoWall.ClampRoiThickness(thickness))
                    && NativeVideoWall.VW_SetRoiLineStyle(m_handle, cameraId, lineStyle, dashLength, gapLength);
            }
        }

        /// <summary>
        /// Shared path of the box, track-line and segment setters: under the lock, it returns false
        /// without a handle and the renderer's answer otherwise.
        /// </summary>
        private unsafe bool SetCameraOverlay(int cameraId, CameraOverlayKind kind, int sourceWidth, int sourceHeight, object[] items)
        {
            lock (m_handleSync)
            {
                return m_handle != null && NativeVideoWall.VW_SetCameraOverlay(m_handle, cameraId, kind, sourceWidth, sourceHeight, items);
            }
        }
    }
}
