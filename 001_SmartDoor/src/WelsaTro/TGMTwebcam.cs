/*
 * Picks a capture format from a DirectShow device: the entry at the given index when it is in
 * range, otherwise the format with the widest frame.
 */
using AForge.Video.DirectShow;

namespace WelsaTro
{
    public class TGMTwebcam
    {
        public static VideoCapabilities SelectResolution(VideoCaptureDevice device, int resolutionIndex)
        {
            VideoCapabilities resolution = null;
            if (resolutionIndex > -1 && resolutionIndex < device.VideoCapabilities.Length)
            {
                resolution = device.VideoCapabilities[resolutionIndex];
                if(resolution == null)
                {
                    return null;
                }
            }
            else
            {
                // Only width is compared, and the strict greater-than keeps the first of several
                // equal widths. A device with no capabilities yields null, as does an index of -1
                // in that case.
                int maxWidth = 0;
                VideoCapabilities bestResolution = null;
                foreach (var capability in device.VideoCapabilities)
                {
                    if (capability.FrameSize.Width > maxWidth)
                    {
                        maxWidth = capability.FrameSize.Width;
                        bestResolution = capability;
                    }
                }
                resolution = bestResolution;
            }
            return resolution;
        }
    }
}
