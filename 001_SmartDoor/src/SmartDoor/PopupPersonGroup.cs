/*
 * Edits a single staff group. The constructor copies an existing group's fields into the controls,
 * or keeps the designer defaults and disables delete when given null. Saving reads every control
 * back into the same group object, creating one only after a name lookup finds no match, and
 * persists it with Save. Deleting asks for confirmation, then refuses while the group still has
 * members. Both actions set an OK result and close the dialog.
 */
using SmartDoor.SQL;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SmartDoor
{
    public partial class PopupPersonGroup : Form
    {
        /// <summary>
        /// Null while adding. The save handler assigns a new group here, so after an add it holds
        /// the created record.
        /// </summary>
        private SmartDoor.SQL.PersonGroup _group;

        public PopupPersonGroup(SmartDoor.SQL.PersonGroup group)
        {
            InitializeComponent();
            _group=group;
            if (_group != null)
            {
                btn_save.Text = "Cập nhật";
                btn_delete.Enabled = true;
                txt_name.Text = _group.name;
                chk_warning.Checked = _group.warning;
                chk_showColor.Checked = _group.showColor;
                // A missing or empty colour shows red, which matches the panel's designer default.
                if(_group.color == null || _group.color == "")
                {
                    panelColor1.BackColor = Color.Red;
                }
                else
                {
                    panelColor1.BackColor = ColorTranslator.FromHtml(_group.color);
                }
                txt_soundPath.Text = _group.soundPath;
                // Load relay settings
                chk_enableRelay1.Checked = _group.enableRelay1;
                chk_enableRelay2.Checked = _group.enableRelay2;
                chk_enableRelay3.Checked = _group.enableRelay3;
                chk_enableRelay4.Checked = _group.enableRelay4;
                txt_relay1Duration.Text = _group.relay1Duration.ToString();
                txt_relay2Duration.Text = _group.relay2Duration.ToString();
                txt_relay3Duration.Text = _group.relay3Duration.ToString();
                txt_relay4Duration.Text = _group.relay4Duration.ToString();
            }
            else
            {
                btn_save.Text = "Thêm nhóm";
                btn_delete.Enabled = false;
            }
        }
        
        private void PopupPersonGroup_Load(object sender, EventArgs e)
        {
        }



        private void panelColor1_DoubleClick(object sender, EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog { Color = panelColor1.BackColor })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    panelColor1.BackColor = dialog.Color;
            }
        }

        private void btn_save_Click(object sender, EventArgs e)
        {
            if (txt_name.Text == "")
            {
                MessageBox.Show("Vui lòng nhập tên nhóm");
                return;
            }
            // New and edited groups go through the name lookup; an edit may keep its own name.
            var check=PersonGroupMgr.FindPersonGroup(txt_name.Text);
            if(check !=null && check.id != _group?.id)
            {
                MessageBox.Show("Đã có phân nhóm tên "+check.name, "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (_group == null)
            {
                _group = new PersonGroup();
            }    
            _group.name = txt_name.Text;
            _group.warning = chk_warning.Checked;
            _group.showColor = chk_showColor.Checked;
            // The panel colour is stored even when showColor is unchecked, so checking it again
            // later restores the last pick.
            _group.color = Util.ColorToHex(panelColor1.BackColor);
            _group.soundPath = txt_soundPath.Text;
            // Save relay settings
            _group.enableRelay1 = chk_enableRelay1.Checked;
            _group.enableRelay2 = chk_enableRelay2.Checked;
            _group.enableRelay3 = chk_enableRelay3.Checked;
            _group.enableRelay4 = chk_enableRelay4.Checked;
            // Non-numeric text stores 0 seconds instead of failing: "3" gives 3, while "" or "2.5"
            // give 0.
            _group.relay1Duration = int.TryParse(txt_relay1Duration.Text, out int r1) ? r1 : 0;
            _group.relay2Duration = int.TryParse(txt_relay2Duration.Text, out int r2) ? r2 : 0;
            _group.relay3Duration = int.TryParse(txt_relay3Duration.Text, out int r3) ? r3 : 0;
            _group.relay4Duration = int.TryParse(txt_relay4Duration.Text, out int r4) ? r4 : 0;
            _group.Save();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btn_delete_Click(object sender, EventArgs e)
        {
            // Delete is enabled only when a group was passed in, so _group is set on this path.
            if (MessageBox.Show("Bạn có chắc chắn muốn xóa nhóm: "+_group.name+"?", "Thông báo", MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes)
                return;
            // Membership is counted after the confirmation, so the user confirms first and only
            // then learns that a non-empty group is kept.
            if(PersonGroupMgr.CountTotalPersonOfGroup(_group.id) > 0)
            {
                MessageBox.Show("Chỉ có thể xóa nhóm rỗng", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }    
            _group.Delete();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
