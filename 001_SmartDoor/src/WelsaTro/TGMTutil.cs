/*
 * Gathers stateless static helpers: path and version lookup from the running assembly, character
 * filtering, and Vietnamese accent stripping driven by the VietnameseSigns table. It also spells
 * numbers as Vietnamese money, makes random values, formats timestamp text and checks e-mail
 * shape. The methods share no state beyond that read-only table and can be called in any order.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;

using System.Linq;
using System.Net.Mail;

namespace WelsaTro
{
    public class TGMTutil
    {
        /// <summary>
        /// Row 0 lists the plain letter for each later row: every character in row i maps to the
        /// row 0 character at i-1. So row 1 maps to 'a' and row 12 ('Đ') maps to 'D', and the two
        /// must stay aligned in count and order.
        /// </summary>
        private static readonly string[] VietnameseSigns = new string[] {
            "aAeEoOuUiIdDyY",
            "áàạảãâấầậẩẫăắằặẳẵ",
            "ÁÀẠẢÃÂẤẦẬẨẪĂẮẰẶẲẴ",
            "éèẹẻẽêếềệểễ",
            "ÉÈẸẺẼÊẾỀỆỂỄ",
            "óòọỏõôốồộổỗơớờợởỡ",
            "ÓÒỌỎÕÔỐỒỘỔỖƠỚỜỢỞỠ",
            "úùụủũưứừựửữ",
            "ÚÙỤỦŨƯỨỪỰỬỮ",
            "íìịỉĩ",
            "ÍÌỊỈĨ",
            "đ",
            "Đ",
            "ýỳỵỷỹ",
            "ÝỲỴỶỸ"
        };

        /// <summary>
        /// Appends a trailing backslash only when it is missing, so calling it twice does no harm.
        /// Empty input stays empty rather than becoming a lone backslash.
        /// </summary>
        public static string CorrectPath(string path)
        {
            if (path == "") return "";
            if (path[path.Length - 1] != '\\') path += "\\";
            return path;
        }

        public static string GetStartupPath()
        {
            return CorrectPath(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
        }
        public static string GetVersion()
        {
            var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            var versionText = versionInfo.FileVersion.Split('.');

            // Keeps only the first two dot-separated parts of the file version, so a.b.c.d gives
            // a.b.
            return versionText[0] + "." + versionText[1];
        }
        public static string GetPlatform()
        {
            // IntPtr.Size is 4 in a 32-bit process; any other size is reported as x64.
            if (IntPtr.Size == 4)
            {
                return "x86";
            }
            else
            {
                return "x64";
            }
        }

        public static string ConvertToAlphanumeric(string str)
        {
            // Strips every character outside ASCII letters and digits, so "a-b_1" gives "ab1" and
            // accented letters are dropped.
            return Regex.Replace(str, "[^0-9a-zA-Z]+", "");
        }

        public static string RemoveSpecialCharacter(string str)
        {
            return Regex.Replace(str, "[^0-9a-zA-Z]+", "");
        }

        /// <summary>
        /// Spells a rounded, signed amount in Vietnamese words followed by đồng, reading the digits
        /// in groups of three from the right.
        /// </summary>
        public static string ReadMoney(double inputNumber)
        {

            string[] chuHangSo =
            {
                "không",
                "một",
                "hai",
                "ba",
                "bốn",
                "năm",
                "sáu",
                "bảy",
                "tám",
                "chín"
            };

            string[] donVi =
            {
                "",
                "ngàn",
                "triệu",
                "tỷ",
            };

            bool negative = false;
            // The # format rounds to a whole number and turns zero into an empty string, so 0 and
            // any value that rounds to 0 both give Không đồng.
            string readString = inputNumber.ToString("#");
            if (readString == "" || readString == "0")
            {
                return "Không đồng";
            }
            double number = Convert.ToDouble(readString);

            // A negative value loses its sign here and regains it as Âm before the words, so -5
            // gives Âm năm đồng.
            if (number < 0)
            {
                number = -number;
                readString = number.ToString();
                negative = true;
            }

            int cHangDonvi, cHangChuc, cHangTram;
            int charCount = readString.Length;
            string result = " ";
            if (charCount == 0)
            {
                result = chuHangSo[0] + result;
            }
            else
            {
                int i = 0;
                // Each pass consumes one group of up to three digits and prepends its words. A
                // group shorter than three digits ends the loop through the breaks below.
                while (charCount > 0)
                {
                    cHangChuc = cHangTram = -1;
                    // Get the unit digit of the number.
                    cHangDonvi = Convert.ToInt32(readString.Substring(charCount - 1, 1));
                    charCount--;

                    if (charCount > 0)
                    {
                        // Get the tens digit of the number.
                        cHangChuc = Convert.ToInt32(readString.Substring(charCount - 1, 1));
                        charCount--;
                        if (charCount > 0)
                        {
                            // Get the hundreds digit of the number.
                            cHangTram = Convert.ToInt32(readString.Substring(charCount - 1, 1));
                            charCount--;
                        }
                    }
                    // The scale word comes from donVi[i], so groups advance through blank, ngàn,
                    // triệu and tỷ. Then i wraps to 1, so the fifth group is followed by ngàn
                    // again. Tỷ is written even when its group is all zeros.
                    if ((cHangDonvi > 0) || (cHangChuc > 0) || (cHangTram > 0) || (i == 3))
                        result = donVi[i] + result;

                    i++;
                    if (i > 3) i = 1;

                    // A unit of 1 after a tens digit of 2 or more reads mốt, and a 5 after any
                    // nonzero tens reads lăm: 21 gives hai mươi mốt and 15 gives mười lăm.
                    if ((cHangDonvi == 1) && (cHangChuc > 1))
                    {
                        result = "mốt " + result;
                    }
                    else
                    {
                        if ((cHangDonvi == 5) && (cHangChuc > 0))
                        {
                            result = "lăm " + result;
                        }
                        else if (cHangDonvi > 0)
                        {// Processing and placement behind the word cHangDonvi.
                            result = chuHangSo[cHangDonvi] + " " + result;
                        }
                    }
                    if (cHangChuc < 0)
                    {
                        break;
                    }
                    else
                    {
                        // A zero tens digit before a nonzero unit inserts lẻ, as in 105, một trăm
                        // lẻ năm.
                        if ((cHangChuc == 0) && (cHangDonvi > 0))
                        {
                            result = "lẻ " + result;
                        }
                        if (cHangChuc == 1)
                        {
                            result = "mười " + result;
                        }
                        if (cHangChuc > 1)
                        {
                            result = chuHangSo[cHangChuc] + " mươi " + result;
                        }
                    }
                    if (cHangTram < 0)
                    {
                        break;
                    }
                    else
                    {
                        // The hundreds word is written for any group with a nonzero digit, so 1005
                        // reads một ngàn không trăm lẻ năm. A group of all zeros stays silent.
                        if ((cHangTram > 0) || (cHangChuc > 0) || (cHangDonvi > 0))
                        {
                            result = chuHangSo[cHangTram] + " trăm " + result;
                        }
                    }
                    result = " " + result;
                }
            }
            result = result.Trim();
            if (negative)
            {
                result = "Âm " + result;
            }
            // Upper-cases only the first character; the rest keep their case.
            result = result[0].ToString().ToUpper() + result.Substring(1);
            return result + " đồng";
        }

        public static bool IsUnicodePath(string path)
        {
            // True when any character lies outside the 7-bit ASCII range.
            return path.Any(c => c > 127);
        }

        public static string RemoveVNaccent(string accentedStr)
        {
            if (string.IsNullOrEmpty(accentedStr))
            {
                return accentedStr;
            }

            string noAccents = accentedStr;
            // Row 0 is skipped because it is the target row. Each listed character is replaced in
            // turn, so "Đường" gives "Duong". Characters absent from the table pass through
            // unchanged.
            for (int i = 1; i < VietnameseSigns.Length; i++)
            {
                for (int j = 0; j < VietnameseSigns[i].Length; j++)
                {
                    noAccents = noAccents.Replace(VietnameseSigns[i][j], VietnameseSigns[0][i - 1]);
                }
            }

            return noAccents;
        }

        public static string RandomString(int length)
        {
            // An N-format GUID has 32 hex digits and no dashes, so length must be 0 to 32 or
            // Substring throws.
            return Guid.NewGuid().ToString("N").Substring(0, length);
        }
        private static readonly Random rnd = new Random();
        public static double RandomDouble(int v1, int v2)
        {
            // Scales NextDouble's [0,1) into [v1,v2): v1=2, v2=5 and a draw of 0.5 give 3.5. One
            // Random serves every call, so calls in quick succession differ.
            return rnd.NextDouble() * ((double)v2 - v1) + v1;
        }
        public static string GetCurrentDateTime(bool removeSpecialCharacter)
        {
            DateTime now = DateTime.Now; // Khởi tạo đối tượng DateTime với ngày giờ hiện tại
            string format = "yyyy-MM-dd.HH:mm:ss"; // Tạo định dạng thời gian tùy chỉnh
            string formattedDateTime = now.ToString(format, CultureInfo.InvariantCulture); // Tạo chuỗi thời gian theo định dạng
            if (removeSpecialCharacter)
            {
                // Only the colons become dashes. The dot between date and time and the date's own
                // dashes stay.
                formattedDateTime = formattedDateTime.Replace(":", "-");
            }
            return formattedDateTime;
        }

        public static bool IsValidEmail(string email)
        {
            // Null, empty or blank input is rejected before parsing.
            if (string.IsNullOrWhiteSpace(email))
                return false;

            email = email.Trim();

            try
            {
                var addr = new MailAddress(email);

                // MailAddress also accepts forms such as a display name with the address in angle
                // brackets. Requiring Address to equal the trimmed input rejects those forms.
                if (addr.Address != email)
                    return false;

                var host = addr.Host;

                // The host must contain a dot that is not at either end, so user@localhost is
                // rejected.
                if (!host.Contains("."))
                    return false;

                if (host.StartsWith(".") || host.EndsWith("."))
                    return false;

                return true;
            }
            catch
            {
                // MailAddress throws on malformed input, and that becomes false here.
                return false;
            }
        }

    }
}
