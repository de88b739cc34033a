/*
 * Holds shared display labels and format strings as static string fields, grouped by purpose. The
 * groups are access-log direction labels with an index lookup, date patterns, sort keywords,
 * recruitment results, employee kinds and edit modes.
 */
namespace SmartDoor
{
    public static class States
    {
        public static string All = "All";
        public static string Vao = "Vào";
        public static string Ra = "Ra";
        public static string RaNgoaiLe = "Ra (ngoại lệ)";
        public static string DangKy = "Đăng ký";
        /// <summary>
        /// Maps 0 through 4 to All, Vào, Ra, Ra (ngoại lệ) and Đăng ký in that order. Any other
        /// index, including a negative one, returns an empty string.
        /// </summary>
        public static string GetState(int i)
        {
            if(i == 0) { return All; }
            if(i == 1) { return Vao; }
            if(i == 2) { return Ra; }
            if(i == 3) { return RaNgoaiLe; }
            if(i == 4) {
                return DangKy;
            }
            return "";
        }
    }

    public static class Dates
    {
        /// <summary>
        /// These are patterns for DateTime formatting and parsing. The slash is replaced by the
        /// culture's date separator unless an invariant culture is passed.
        /// </summary>
        public static string ddMMyyyy = "dd/MM/yyyy";
        public static string ddMMyyyyHHmm = "dd/MM/yyyy HH:mm";
        public static string yyyyMMdd = "yyyy-MM-dd";
    }
    public static class Sorts
    {
        public static string asc = "asc";
        public static string desc = "desc";
    }
    public static class RecruitmentResults
    {
        public static string Unknown = "Unknown";
        public static string Pass = "Pass";
        public static string Fail = "Fail";
        public static string Working = "Working";
        public static string Resign = "Resign";
    }

    public static class EmployeeTypes
    {
        public static string ChuaBiet = "Chưa biết";
        public static string CongNhan = "Công nhân";
        public static string NhanVien = "Nhân viên";
    }

    public static class EditModes
    {
        public static string Replace = "Replace";
        public static string UpdateIfNotExist = "UpdateIfNotExist";
    }
}
