/*
 * Reads an ini file and writes the keys of one section into the static fields of that section's
 * Program class (section "SmartDoor" fills SmartDoor.Program). Unknown keys are kept for GetValue.
 */
using System.Reflection;

namespace WelsaTro
{
    public class TGMTini
    {
        private static TGMTini m_instance;
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        public static TGMTini GetInstance() => m_instance ?? (m_instance = new TGMTini());

        public string GetValue(string key) => m_values.TryGetValue(key, out string v) ? v : null;

        public void LoadConfig(string path, string section)
        {
            if (!File.Exists(path)) return;
            string current = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
                if (line[0] == '[') { current = line.Trim('[', ']'); continue; }
                int eq = line.IndexOf('=');
                if (current == section && eq > 0) m_values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            Type program = Assembly.GetExecutingAssembly().GetType(section + ".Program");
            if (program == null) return;
            foreach (var pair in m_values)
            {
                FieldInfo field = program.GetField(pair.Key, BindingFlags.Static | BindingFlags.Public);
                // The licence and trial fields are never taken from a setting.
                if (field == null || field.Name == "isLicenseActivated" || field.Name == "MAX_TRIAL") continue;
                if (field.FieldType == typeof(List<string>))
                    field.SetValue(null, pair.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList());
                else
                    field.SetValue(null, Convert.ChangeType(pair.Value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
