/*
 * Holds one image for a VerticalTab's Icons list; a null Icon lets that tab fall back to
 * ImageList.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RalbeLix
{
    [Serializable]
    public class TabImage
    {
        [Description("Select the image for this tab.")]
        public System.Drawing.Image Icon { get; set; }

        public TabImage() { }
    }
}
