/*
 * Scales a rectangle about its centre, using separate width and height factors.
 */
using System.Drawing;

namespace WelsaTro {
    public class TGMTtransform {

        public static Rectangle Expand(Size frameSize, Rectangle rect, float scaleFactor) {
            return Expand(frameSize, rect, scaleFactor, scaleFactor);
        }
        public static Rectangle Expand(Size frameSize, Rectangle rect, float expandRatioW, float expandRatioH) {
            // With (10,10,20,20) and a factor of 1.5, the width becomes 30 and x shifts left by 5,
            // giving (5,5,30,30). Factors below 1 shrink the rectangle, and the int cast
            // truncates.
            int width = (int)(rect.Width * expandRatioW);
            int height = (int)(rect.Height * expandRatioH);
            int x = rect.X - (width - rect.Width) / 2;
            int y = rect.Y - (height - rect.Height) / 2;
            return new Rectangle(x, y, width, height);
        }
    }
}
