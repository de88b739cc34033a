/*
 * Enumerations the CameraWall API takes and hands back: which overlay a hit test found, and how an
 * ROI outline is stroked.
 */
namespace CameraWall
{
    public enum CameraOverlayKind
    {
        None = 0,
        Roi,
        FancyBox,
        Rectangle,
        TrackLine,
        Segment,
        Sprite,
        Graphic
    }

    public enum RoiLineStyle
    {
        Solid = 0,
        Dashed
    }
}
