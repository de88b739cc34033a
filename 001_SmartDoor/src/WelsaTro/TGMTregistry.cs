/*
 * The program's registry key. Mono keeps it in a file under the user's folder; where no registry
 * can be opened the program goes on without it.
 */
using Microsoft.Win32;

namespace WelsaTro
{
    public class TGMTregistry
    {
        private static TGMTregistry m_instance;
        private RegistryKey m_key;

        public static TGMTregistry GetInstance() => m_instance ?? (m_instance = new TGMTregistry());

        public void Init(string appName)
        {
            try { m_key = Registry.CurrentUser.CreateSubKey("Software\\" + appName); }
            catch (Exception ex) { Console.Error.WriteLine(ex.Message); }
        }
    }
}
