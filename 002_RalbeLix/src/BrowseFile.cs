/*
 * A RoundedTextBox with a side button that opens a file dialog filtered by Pattern; the chosen
 * path becomes the control's Text.
 */
using System;

namespace RalbeLix {
    public class BrowseFile : RoundedTextBox {
        /// <summary>Filter of the file dialog, e.g. "Excel Files|*.xls;*.xlsx"; empty shows all files.</summary>
        public string Pattern { get; set; } = "";

        public BrowseFile() {
            ShowButton = true;
            Button.Icon = Properties.Resources.Open_file_icon_32;
            Button.Text = "...";
            OnButtonClick += (s, e) => Browse(new OpenFileDialog());
        }

        /// <summary>Shows the dialog and, when a file is chosen, puts its path in Text.</summary>
        public void Browse(FileDialog dialog) {
            using (dialog) {
                dialog.Filter = string.IsNullOrEmpty(Pattern) ? "All files|*.*" : Pattern;
                if (dialog.ShowDialog() == DialogResult.OK)
                    Text = dialog.FileName;
            }
        }
    }
}
