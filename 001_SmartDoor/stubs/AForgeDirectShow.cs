/*
 * STAND-IN for AForge.Video.DirectShow (not served): the webcam device and its capture formats,
 * with only the members TGMTwebcam calls. A device lists the formats it is given.
 */
namespace AForge.Video.DirectShow
{
    public class VideoCapabilities
    {
        public Size FrameSize;
        public VideoCapabilities(Size frameSize) { FrameSize = frameSize; }
    }

    public class VideoCaptureDevice
    {
        public VideoCapabilities[] VideoCapabilities;
        public VideoCaptureDevice(params VideoCapabilities[] capabilities) { VideoCapabilities = capabilities; }
    }
}
