/*
 * STAND-IN for the native camera renderer behind CameraWall (the real one is a native renderer and
 * is not rebuilt). It keeps in memory the cells, cameras and overlays it is given, draws nothing
 * on the window, and hands back a frame per camera read from the camera's url when that is an
 * image file or a folder of images (the next image of the folder at each call).
 */
using System.Runtime.InteropServices;

namespace CameraWall
{
    /// <summary>
    /// Keeps the wall's state in managed memory behind an opaque pointer. VW_Create keeps a
    /// Renderer alive through a GCHandle and returns the handle's value as a void*. Every other
    /// call turns it back with Get, and VW_Destroy frees it, after which the pointer must not be
    /// used again.
    /// </summary>
    internal static unsafe class NativeVideoWall
    {
        private sealed class Camera
        {
            /// <summary>
            /// Either an image file or a folder of images; VW_GetLatestFrame reads from it.
            /// </summary>
            public string Url;
            /// <summary>
            /// Incremented for each frame returned, so the first frame is numbered 1 and 0 means
            /// none has been returned yet.
            /// </summary>
            public ulong Sequence;
            /// <summary>
            /// Counter into the sorted file list of a folder url. It is taken modulo the file
            /// count, so it wraps around.
            /// </summary>
            public int NextImage;
            /// <summary>
            /// Eight ints, the x and y of four corners in order. It is null when the camera has no
            /// ROI, which VW_SelectOverlayAt tests.
            /// </summary>
            public int[] Roi;
            public uint RoiArgb;
            public float RoiThickness;
            public RoiLineStyle RoiStyle;
            /// <summary>
            /// One item array per overlay kind; setting a kind replaces its earlier array.
            /// </summary>
            public readonly Dictionary<CameraOverlayKind, object[]> Overlays = new Dictionary<CameraOverlayKind, object[]>();
        }

        private sealed class Renderer
        {
            public IntPtr Window;
            public bool Running;
            /// <summary>
            /// Width and Height are the window size from VW_Resize and are used by the cell hit
            /// test. The grid starts as one row and one column.
            /// </summary>
            public int Width, Height, Rows = 1, Cols = 1;
            public readonly Dictionary<int, Camera> Cameras = new Dictionary<int, Camera>();
            /// <summary>
            /// Maps cell id to camera id. It is emptied whenever the grid layout changes.
            /// </summary>
            public readonly Dictionary<int, int> CellCamera = new Dictionary<int, int>();
            /// <summary>
            /// For each cell, maps layer key to items. Keys carry a "sprites:" or "graphics:"
            /// prefix, which ClearLayers matches.
            /// </summary>
            public readonly Dictionary<int, Dictionary<string, object[]>> CellLayers = new Dictionary<int, Dictionary<string, object[]>>();
            public OverlayHitDto Selected;
        }

        private static readonly string[] ImageEndings = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

        /// <summary>
        /// A zero pointer makes GCHandle.FromIntPtr throw.
        /// </summary>
        private static Renderer Get(void* handle) => (Renderer)GCHandle.FromIntPtr(new IntPtr(handle)).Target;
        /// <summary>
        /// Null when the id is not registered; every caller treats that as a refusal.
        /// </summary>
        private static Camera Cam(void* handle, int cameraId) => Get(handle).Cameras.TryGetValue(cameraId, out Camera c) ? c : null;

        public static void* VW_Create() => GCHandle.ToIntPtr(GCHandle.Alloc(new Renderer())).ToPointer();
        public static void VW_Destroy(void* handle) => GCHandle.FromIntPtr(new IntPtr(handle)).Free();
        /// <summary>
        /// Reports success only when a window pointer was given.
        /// </summary>
        public static bool VW_Initialize(void* handle, void* hwnd) { Get(handle).Window = new IntPtr(hwnd); return hwnd != null; }
        public static void VW_Resize(void* handle, int width, int height) { Renderer r = Get(handle); r.Width = width; r.Height = height; }
        public static void VW_Start(void* handle) => Get(handle).Running = true;
        public static void VW_Stop(void* handle) => Get(handle).Running = false;
        public static bool VW_StopRecording(void* handle, int cameraId) => false;
        public static bool VW_IsRecording(void* handle, int cameraId) => false;
        public static long VW_GetRecordingDroppedFrames(void* handle, int cameraId) => 0;

        public static bool VW_AddCamera(void* handle, int cameraId, string url)
        {
            // Adding an id again replaces the camera, which drops its ROI, its overlays and its
            // frame counter.
            Get(handle).Cameras[cameraId] = new Camera { Url = url };
            return true;
        }
        public static void VW_RemoveCamera(void* handle, int cameraId) => Get(handle).Cameras.Remove(cameraId);
        public static bool VW_HasCamera(void* handle, int cameraId) => Get(handle).Cameras.ContainsKey(cameraId);

        /// <summary>
        /// Clearing CellCamera means cameras must be assigned to cells again after any layout
        /// change.
        /// </summary>
        public static void VW_SetGridLayout(void* handle, int rows, int cols) { Renderer r = Get(handle); r.Rows = rows; r.Cols = cols; r.CellCamera.Clear(); }
        /// <summary>
        /// Smallest square grid that fits count. Five cameras give ceil(sqrt 5) = 3, a 3x3 grid; a
        /// count of 0 or less counts as 1.
        /// </summary>
        public static void VW_SetStandardLayout(void* handle, int count) { int n = (int)Math.Ceiling(Math.Sqrt(Math.Max(1, count))); VW_SetGridLayout(handle, n, n); }
        /// <summary>
        /// Rows are floor(sqrt(count/2)), at least 1, and columns are count/rows rounded up. Eight
        /// cameras give 2 rows and 4 columns; three give 1 row and 3 columns.
        /// </summary>
        public static void VW_SetWideLayout(void* handle, int count) { int rows = Math.Max(1, (int)Math.Floor(Math.Sqrt(Math.Max(1, count) / 2.0))); VW_SetGridLayout(handle, rows, (Math.Max(1, count) + rows - 1) / rows); }
        public static void VW_AssignCameraToCell(void* handle, int cellId, int cameraId) => Get(handle).CellCamera[cellId] = cameraId;
        public static void VW_ClearCell(void* handle, int cellId) => Get(handle).CellCamera.Remove(cellId);

        /// <summary>The cell under the point of the window, or -1 outside the grid.</summary>
        public static int VW_GetCellAt(void* handle, int x, int y)
        {
            Renderer r = Get(handle);
            // Until VW_Resize has given a size, every point counts as outside.
            if (r.Width <= 0 || r.Height <= 0 || x < 0 || y < 0 || x >= r.Width || y >= r.Height)
            {
                return -1;
            }
            // Cells are numbered row by row from 0, and integer division maps the point to its row
            // and column. In an 800x600 window with 2 rows and 3 columns, point (500, 400) gives
            // row 800/600 = 1 and column 1500/800 = 1, so the cell is 1*3+1 = 4.
            return y * r.Rows / r.Height * r.Cols + x * r.Cols / r.Width;
        }

        /// <summary>Selects the ROI of the camera in the cell under the point, when it has one.</summary>
        public static OverlayHitDto VW_SelectOverlayAt(void* handle, int x, int y, uint selectedArgb)
        {
            Renderer r = Get(handle);
            int cell = VW_GetCellAt(handle, x, y);
            // Any earlier selection is dropped first, so a miss leaves nothing selected.
            r.Selected = null;
            // Only a ROI can be hit here. A point outside the grid, a cell without a camera, or a
            // camera without a ROI gives null.
            if (cell >= 0 && r.CellCamera.TryGetValue(cell, out int cameraId) && Cam(handle, cameraId)?.Roi != null)
            {
                // The hit always has kind Roi, with ObjectId -1 and Index 0.
                r.Selected = new OverlayHitDto { CameraId = cameraId, Kind = CameraOverlayKind.Roi, ObjectId = -1, Index = 0 };
            }
            return r.Selected;
        }
        public static void VW_ClearOverlaySelection(void* handle) => Get(handle).Selected = null;

        public static void VW_ClearAllOverlays(void* handle)
        {
            Renderer r = Get(handle);
            r.CellLayers.Clear();
            // The layers of every cell go, as do each camera's overlays and ROI. The ROI colour,
            // thickness and style fields keep their values.
            foreach (Camera c in r.Cameras.Values) { c.Overlays.Clear(); c.Roi = null; }
        }

        /// <summary>Empty or alphanumeric with '_', '-', '.' and ':' only.</summary>
        public static bool ValidateLayerKey(string layerName) =>
            layerName == null || layerName.Length <= 64 && layerName.All(ch => char.IsLetterOrDigit(ch) || "_-.:".IndexOf(ch) >= 0);

        /// <summary>A null items array removes the layer.</summary>
        public static bool VW_SetCellLayer(void* handle, int cellId, string layerKey, object[] items)
        {
            Renderer r = Get(handle);
            // A cell gets its layer dictionary on first use, even when the call only removes a
            // layer.
            if (!r.CellLayers.TryGetValue(cellId, out var layers))
            {
                r.CellLayers[cellId] = layers = new Dictionary<string, object[]>();
            }
            // Removing a layer that is not there still returns true.
            if (items == null) return layers.Remove(layerKey) || true;
            // The same key replaces the earlier items.
            layers[layerKey] = items;
            return true;
        }
        public static void VW_ClearCellSprites(void* handle, int cellId) => ClearLayers(handle, cellId, "sprites:");
        public static void VW_ClearCellGraphics(void* handle, int cellId) => ClearLayers(handle, cellId, "graphics:");
        private static void ClearLayers(void* handle, int cellId, string prefix)
        {
            if (Get(handle).CellLayers.TryGetValue(cellId, out var layers))
                foreach (string key in layers.Keys.Where(k => k.StartsWith(prefix)).ToList()) layers.Remove(key);
        }

        /// <summary>
        /// NaN becomes 1, and other values are clamped to 1..20, so 0.5 gives 1 and 35 gives 20.
        /// </summary>
        public static float ClampRoiThickness(float thickness) => float.IsNaN(thickness) ? 1f : Math.Max(1f, Math.Min(20f, thickness));

        public static bool VW_SetCameraRoiFromDisplayRect(void* handle, int cameraId, int x1, int y1, int x2, int y2, uint argb, float thickness) =>
            SetRoi(handle, cameraId, new[] { x1, y1, x2, y1, x2, y2, x1, y2 }, argb, thickness);
        public static bool VW_SetCameraRoiFromSourceQuad(void* handle, int cameraId, int sourceWidth, int sourceHeight, int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4, uint argb, float thickness) =>
            sourceWidth > 0 && sourceHeight > 0 && SetRoi(handle, cameraId, new[] { x1, y1, x2, y2, x3, y3, x4, y4 }, argb, thickness);
        private static bool SetRoi(void* handle, int cameraId, int[] quad, uint argb, float thickness)
        {
            Camera c = Cam(handle, cameraId);
            if (c == null) return false;
            // Thickness is stored as passed; CameraWall clamps it before calling.
            c.Roi = quad; c.RoiArgb = argb; c.RoiThickness = thickness;
            return true;
        }
        public static bool VW_SetRoiLineStyle(void* handle, int cameraId, RoiLineStyle style, float dashLength, float gapLength)
        {
            Camera c = Cam(handle, cameraId);
            // A dashed style needs a dash length above 0 and a gap of at least 0. A solid style is
            // accepted with any lengths.
            if (c == null || style == RoiLineStyle.Dashed && (dashLength <= 0 || gapLength < 0)) return false;
            c.RoiStyle = style;
            return true;
        }
        public static void VW_ClearCameraRoi(void* handle, int cameraId) { Camera c = Cam(handle, cameraId); if (c != null) c.Roi = null; }

        /// <summary>
        /// Null rectangles give null. Each rectangle becomes one box that shares the given colour
        /// and thickness.
        /// </summary>
        public static FancyBox[] VW_CreateBoxesFromRectangles(Rectangle[] rectangles, int argb, float thickness) =>
            rectangles?.Select(rc => new FancyBox { X = rc.X, Y = rc.Y, Width = rc.Width, Height = rc.Height, Argb = argb, Thickness = thickness }).ToArray();

        /// <summary>A null items array clears that kind; a camera that is not there refuses.</summary>
        public static bool VW_SetCameraOverlay(void* handle, int cameraId, CameraOverlayKind kind, int sourceWidth, int sourceHeight, object[] items)
        {
            Camera c = Cam(handle, cameraId);
            // Sizes are checked only when items are being set, which lets the clear helpers below
            // pass 0, 0 with null.
            if (c == null || items != null && (sourceWidth <= 0 || sourceHeight <= 0)) return false;
            // Null clears that kind; otherwise the array replaces the earlier one.
            if (items == null) c.Overlays.Remove(kind); else c.Overlays[kind] = items;
            return true;
        }
        public static void VW_ClearFancyBoxes(void* handle, int cameraId) => VW_SetCameraOverlay(handle, cameraId, CameraOverlayKind.FancyBox, 0, 0, null);
        public static void VW_ClearCameraRectangles(void* handle, int cameraId) => VW_SetCameraOverlay(handle, cameraId, CameraOverlayKind.Rectangle, 0, 0, null);
        public static void VW_ClearCameraTrackLines(void* handle, int cameraId) => VW_SetCameraOverlay(handle, cameraId, CameraOverlayKind.TrackLine, 0, 0, null);
        public static void VW_ClearCameraSegments(void* handle, int cameraId) => VW_SetCameraOverlay(handle, cameraId, CameraOverlayKind.Segment, 0, 0, null);

        /// <summary>
        /// A new copy of the camera's next frame: the image file at its url, or the next image of
        /// the folder at its url. Null while stopped or when the url holds no image.
        /// </summary>
        public static Bitmap VW_GetLatestFrame(void* handle, int cameraId, out ulong sequence)
        {
            sequence = 0;
            Camera c = Cam(handle, cameraId);
            // No frame is returned for an unknown camera, with no url, or while not running
            // (before VW_Start or after VW_Stop). In those cases sequence stays 0.
            if (c == null || !Get(handle).Running || string.IsNullOrEmpty(c.Url)) return null;
            string path = c.Url;
            if (Directory.Exists(path))
            {
                // Keeps files whose extension, lower-cased, is one of ImageEndings, and sorts them
                // by path so the order is the same between calls. The folder is listed again on
                // each call.
                string[] files = Directory.GetFiles(path).Where(f => ImageEndings.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f).ToArray();
                if (files.Length == 0) return null;
                // NextImage keeps counting upward. With 3 images, counts 0, 1, 2 and 3 read images
                // 0, 1, 2 and 0.
                path = files[c.NextImage++ % files.Length];
            }
            // A url that names neither a folder nor an existing file gives null.
            if (!File.Exists(path)) return null;
            // The file is loaded and then copied, and the loaded bitmap is disposed, so the
            // returned copy does not keep the file open.
            using (var source = new Bitmap(path))
            {
                // The sequence advances only when a frame is actually returned.
                sequence = ++c.Sequence;
                return new Bitmap(source);
            }
        }
    }
}
