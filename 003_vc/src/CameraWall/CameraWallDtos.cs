/*
 * Holds plain data for a camera wall: layout cells, detection boxes, movement tracks, segmentation
 * records with their drawing options, click hit results, and overlay decorations. Every type is a
 * sealed class of public fields with no methods, so nothing checks the values. Each constructor
 * only assigns defaults. Colours are kept as int ARGB values from Color.ToArgb. ObjectId, TrackId
 * and SelectedIndex default to -1 where a constructor sets them. Types without a constructor start
 * with every field at zero or null.
 */
namespace CameraWall
{
    /// <summary>
    /// One cell of the camera wall layout.
    /// </summary>
    public sealed class CellDto
    {
        /// <summary>
        /// With no constructor, every field starts at zero, so an unassigned CameraId reads as 0
        /// rather than the -1 used for ids elsewhere.
        /// </summary>
        public int CellId;
        public int X;
        public int Y;
        public int W;
        public int H;
        public int CameraId;
    }

    /// <summary>
    /// One detection bounding box ("FancyBox") drawn over a camera cell.
    /// </summary>
    public sealed class FancyBox
    {
        public int ObjectId;
        public int X;
        public int Y;
        public int Width;
        public int Height;
        /// <summary>
        /// Opaque colours such as the default Lime give a negative int, because the alpha byte 0xFF
        /// sets the sign bit; Color.FromArgb recovers the colour.
        /// </summary>
        public int Argb;
        public float Thickness;
        public string Text;

        public FancyBox()
        {
            // -1 marks a box not tied to an object, and Text starts empty rather than null.
            ObjectId = -1;
            Text = string.Empty;
            Argb = System.Drawing.Color.Lime.ToArgb();
            Thickness = 4f;
        }
    }

    /// <summary>
    /// One polyline that traces an object's movement history.
    /// </summary>
    public sealed class TrackLineDto
    {
        public int TrackId;
        /// <summary>
        /// Left null by the constructor, so a track has no points until an array is assigned.
        /// </summary>
        public System.Drawing.Point[] Points;
        public int Argb;
        public float Thickness;

        public TrackLineDto()
        {
            TrackId = -1;
            Points = null;
            Argb = System.Drawing.Color.Yellow.ToArgb();
            Thickness = 3f;
        }
    }

    /// <summary>
    /// One segmentation record: object polygon, circumscribed rectangle and
    /// corner list.
    /// </summary>
    public sealed class SegmentPolygonDto
    {
        public int ObjectId;
        public int ClassId;
        public string ClassName;
        public float Confidence;
        /// <summary>
        /// Rectangle.Empty is all zeros: position 0,0 and size 0 by 0.
        /// </summary>
        public System.Drawing.Rectangle Rect;
        public System.Drawing.Point[] Contour;
        public System.Drawing.Point[] Corners;
        public int Argb;

        public SegmentPolygonDto()
        {
            ClassId = 0;
            ClassName = string.Empty;
            Confidence = 0.0f;
            Rect = System.Drawing.Rectangle.Empty;
            // Both point arrays stay null until filled, so readers see null rather than an empty
            // array.
            Contour = null;
            Corners = null;
            Argb = System.Drawing.Color.Lime.ToArgb();
            ObjectId = -1;
        }
    }

    /// <summary>
    /// Visibility flags and optional selection state for segmentation rendering.
    /// </summary>
    public sealed class SegmentDrawOptions
    {
        public bool DrawText;
        public bool DrawSegment;
        public bool DrawRect;
        public bool DrawCorner;
        /// <summary>
        /// -1 is never a valid zero-based index, so no segment starts selected.
        /// </summary>
        public int SelectedIndex;
        public int EdgePadding;
        /// <summary>
        /// Taken as an alpha byte from 0 to 255, 100 gives a fill of about 39% opacity.
        /// </summary>
        public int FillAlpha;

        public SegmentDrawOptions()
        {
            DrawText = true;
            DrawSegment = true;
            DrawRect = true;
            DrawCorner = true;
            SelectedIndex = -1;
            EdgePadding = 0;
            FillAlpha = 100;
        }
    }

    /// <summary>
    /// Identifies which overlay (if any) lies under a point on the wall.
    /// </summary>
    public sealed class OverlayHitDto
    {
        /// <summary>
        /// No constructor here, so ObjectId and Index default to 0 rather than -1, and Kind starts
        /// at its default value.
        /// </summary>
        public int CameraId;
        public CameraOverlayKind Kind;
        public int ObjectId;
        public int Index;
    }

    /// <summary>
    /// One image / icon drawn on top of a camera cell.
    /// </summary>
    public sealed class ImageSpriteDto
    {
        /// <summary>Path to the source image.</summary>
        public string ImagePath;
        /// <summary>Loaded bitmap.</summary>
        public System.Drawing.Bitmap Image;
        /// <summary>Optional label drawn with the image.</summary>
        public string Label;
        /// <summary>Center X in cell.</summary>
        public float X;
        /// <summary>Center Y in cell.</summary>
        public float Y;
        /// <summary>Sprite width.</summary>
        public float Width;
        /// <summary>Sprite height.</summary>
        public float Height;
        /// <summary>Opacity, 0.0..1.0.</summary>
        public float Opacity;

        /// <summary>
        /// Image starts null and ImagePath empty, so no bitmap is loaded here. Opacity 1.0 is the
        /// fully opaque end of the 0.0..1.0 range.
        /// </summary>
        public ImageSpriteDto()
        {
            ImagePath = string.Empty;
            Image = null;
            Label = string.Empty;
            // The position defaults are 0.5 while the size defaults are 48, so position and size
            // are on different scales.
            X = 0.5f; Y = 0.5f;
            Width = 48f; Height = 48f;
            Opacity = 1.0f;
        }
    }

    /// <summary>Circle (point-of-interest) decoration.
    /// Set Filled = true for a solid disc, leave false for an outline.</summary>
    public sealed class CircleOverlayDto
    {
        public float CenterX;
        public float CenterY;
        public float Radius;
        public float StrokeWidth;
        public int Argb;
        public bool Filled;
        public bool Dashed;

        public CircleOverlayDto()
        {
            CenterX = 0.5f; CenterY = 0.5f;
            // The centre defaults to 0.5 but the radius defaults to 50, so the centre and radius
            // are on different scales.
            Radius = 50f;
            StrokeWidth = 1.5f;
            Argb = System.Drawing.Color.Lime.ToArgb();
            // An outline by default; Dashed only affects a stroked edge.
            Filled = false;
            Dashed = false;
        }
    }

    /// <summary>Sector overlay (e.g. camera field of view). Angles in degrees.</summary>
    public sealed class SectorOverlayDto
    {
        public float CenterX;
        public float CenterY;
        public float Radius;
        public float StartAngle;
        public float SweepAngle;
        public float StrokeWidth;
        public int Argb;
        /// <summary>
        /// 0 is ARGB with alpha 0, meaning fully transparent black, so the sector has no visible
        /// fill by default.
        /// </summary>
        public int FillArgb;
        public bool DrawCenterLine;

        public SectorOverlayDto()
        {
            CenterX = 0.5f; CenterY = 0.5f;
            Radius = 50f;
            // The sector runs from StartAngle to StartAngle + SweepAngle, so the default covers 0
            // to 30 degrees.
            StartAngle = 0f;
            SweepAngle = 30f;         // 30° FOV by default
            StrokeWidth = 1.5f;
            Argb = System.Drawing.Color.White.ToArgb();
            FillArgb = 0;
            DrawCenterLine = false;
        }
    }

    /// <summary>Line overlay (e.g. cutting / detection line).</summary>
    public sealed class LineOverlayDto
    {
        public float X1;
        public float Y1;
        public float X2;
        public float Y2;
        public float StrokeWidth;
        public int Argb;
        public bool Dashed;

        public LineOverlayDto()
        {
            // Both endpoints share one default, so the line has zero length until an endpoint is
            // moved.
            X1 = 0.5f; Y1 = 0.5f;
            X2 = 0.5f; Y2 = 0.5f;
            StrokeWidth = 1.5f;
            Argb = System.Drawing.Color.Lime.ToArgb();
            Dashed = false;
        }
    }

    /// <summary>Text overlay (e.g. classification result).</summary>
    public sealed class TextOverlayDto
    {
        public string Text;
        public float X;
        public float Y;
        public float FontSize;
        public int Argb;
        public bool Bold;
        public bool Centered;

        public TextOverlayDto()
        {
            Text = string.Empty;
            // Unlike the other overlays, text defaults to position 0,0 rather than the 0.5 centre.
            X = 0f; Y = 0f;
            FontSize = 16f;
            Argb = System.Drawing.Color.White.ToArgb();
            Bold = false;
            Centered = false;
        }
    }
}
