/*
 * A DefaultButton whose gradient is red by default, for destructive actions such as a delete.
 */
namespace RalbeLix {
    public class DangerButton : DefaultButton {
        public DangerButton() {
            Inactive1 = Color.FromArgb(255, 192, 192);
            Inactive2 = Color.Red;
            Active1 = Color.FromArgb(255, 128, 128);
            Active2 = Color.FromArgb(192, 0, 0);
            ForeColor = Color.White;
        }
    }
}
