/*
 * Decodes the QR codes of a picture with ZXing.Net.
 */
using ZXing;
using ZXing.Common;

namespace TGMT
{
    public class QR
    {
        public string Text;
        public PointF[] Points;
    }

    public class QrScanner
    {
        private readonly BarcodeReader m_reader = new BarcodeReader
        {
            AutoRotate = true,
            Options = new DecodingOptions { TryHarder = true, PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE } }
        };

        /// <summary>Every code found; an empty array when there is none.</summary>
        public QR[] Scan(Bitmap bmp)
        {
            Result[] results = m_reader.DecodeMultiple(bmp);
            return results == null ? new QR[0] : results.Select(r => new QR { Text = r.Text, Points = r.ResultPoints.Select(p => new PointF(p.X, p.Y)).ToArray() }).ToArray();
        }
    }
}
