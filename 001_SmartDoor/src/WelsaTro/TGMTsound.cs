/*
 * Plays a sound file without blocking the caller, through the first player the machine has
 * (paplay, aplay or ffplay); a missing file or player plays nothing.
 */
using System.Diagnostics;

namespace WelsaTro
{
    public class TGMTsound
    {
        public static void PlaySoundAsync(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
            Task.Run(() =>
            {
                foreach (string player in new[] { "paplay", "aplay", "ffplay -nodisp -autoexit" })
                {
                    try
                    {
                        string[] parts = player.Split(' ');
                        using (var p = Process.Start(new ProcessStartInfo(parts[0], string.Join(" ", parts.Skip(1).Concat(new[] { "\"" + path + "\"" }))) { UseShellExecute = false, RedirectStandardError = true }))
                        {
                            p.WaitForExit();
                            if (p.ExitCode == 0) return;
                        }
                    }
                    catch (System.ComponentModel.Win32Exception) { }
                }
            });
        }
    }
}
