/*
 * Turns on visual styles and GDI text rendering; Program.Main calls this before it creates the
 * first form.
 */
namespace SmartDoor {
    using System.Windows.Forms;

    static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // net48 has no Application.SetHighDpiMode; DPI awareness comes from the manifest there.
        }
    }
}
