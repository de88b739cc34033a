/*
 * Loads an image into memory so the file stays free to overwrite or delete.
 */
namespace WelsaTro
{
    public class TGMTimage
    {
        /// <summary>Null when the file is missing or not an image.</summary>
        public static Bitmap LoadBitmapWithoutLock(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            try
            {
                using (var stream = new MemoryStream(File.ReadAllBytes(path)))
                using (var image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
            catch (ArgumentException) { return null; }
        }
    }
}
