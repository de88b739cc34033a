/*
 * Holds the program-wide settings as static fields that other classes read and write, and starts
 * the program as a single instance. Main first takes a named mutex, then loads the ini config and
 * registry section, applies the Windows Forms defaults, and runs the main form until it closes.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SmartDoor
{
    static class Program
    {
        /// <summary>
        /// Relative root for saved images, kept with a trailing backslash so callers can append
        /// folder names directly.
        /// </summary>
        public static string saveDir = "images\\";
        public static bool isLicenseActivated = false;
        public static int MAX_TRIAL = 50;

        // config
        public static int wcFaceIdx = -1;
        public static int resolutionFaceIdx = -1;
        public static int wcQRIdx = -1;
        public static int resolutionQRIdx = -1;
        public static int delay = 200;
        public static bool enableBeepQR = true;
        public static bool checkFaceAngle = false;
        public static float confident = 0.8f;
        public static int percent = 70;
        public static int minFaceSize = 100;
        public static bool enableDraw = true;
        public static bool enableDeleteFailedPerson = false;
        public static int numDayDeleteFailedPerson = 0;
        public static bool enableKawReader = false;
        public static string kawReaderPort = "";
        public static bool enableEthernetBoard = false;
        public static string ethernetBoardAddress = "";
        public static int ethernetBoardPort = 5555;

        public static List<string> cameras;
        [STAThread]
        static void Main()
        {
            #region Chặn nếu có 1 tiến trình đã được mở
            // Asking for initial ownership of a named mutex means createdNew is false when another
            // running process already created it.
            var mutex = new System.Threading.Mutex(true, "VELLALIO_IDCARD_VERIFY", out var createdNew);
            #endregion
            try
            {
                // A second launch exits here before loading config or showing any window.
                if (!createdNew)
                {// Đã có tiến trình đang chạy
                    return;
                }

                // Config and registry come before any form is built, so forms can read them while
                // they are constructed.
                WelsaTro.TGMTini.GetInstance().LoadConfig("config.ini", "SmartDoor");
                WelsaTro.TGMTregistry.GetInstance().Init("SmartDoor");
                ApplicationConfiguration.Initialize();

                Application.Run(FormMain.GetInstance());
            }
            finally
            {
                // Runs whether Application.Run returns normally or throws, so the mutex handle is
                // closed at exit.
                mutex?.Dispose();
            }
        }
    }
}
