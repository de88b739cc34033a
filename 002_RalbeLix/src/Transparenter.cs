/*
 * Simulates a transparent background by copying, into a control's paint surface, whatever
 * overlapping sibling controls behind it look like. Each sibling is rendered to a bitmap with
 * DrawToBitmap, and only the part that overlaps the target control is composited into one buffer.
 * That buffer is then drawn over the control's client area. Controls with a fully opaque
 * BackColor, no parent or an empty size are left alone, and so is anything in the designer.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace RalbeLix
{
    public class Transparenter
    {
        public static void MakeTransparent(Control control, System.Drawing.Graphics g)
        {
            // A null control or Graphics makes this a no-op.
            if (control == null || g == null) return;

            // IMPORTANTE: En diseño (Designer), NO hacer nada para no romper el diseño visual.
            if (IsInDesignMode(control)) 
                return;
            
            // Only a back colour with alpha below 255 counts as transparent.
            if (control.BackColor.A == 255) return;// It's not transparent
            Control p = control.Parent;
            if (p == null) return;// Exit if Control has no parent
            
            System.Drawing.Rectangle controlRect = control.Bounds;
            // A zero-sized control would make the Bitmap constructor below throw.
            if (controlRect.Width <= 0 || controlRect.Height <= 0) return;
            
            if (g != null && controlRect.Width > 0 && controlRect.Height > 0)
            {
                Control.ControlCollection cc = p.Controls;
                // In a Controls collection, a higher index is further back in z-order, so only
                // siblings after this control are behind it.
                int controlIndex = cc.IndexOf(control);
                using (System.Drawing.Bitmap buffer = new System.Drawing.Bitmap(controlRect.Width, controlRect.Height))
                {
                    bool anyDrawn = false;
                    using (System.Drawing.Graphics bufferGraphics = System.Drawing.Graphics.FromImage(buffer))
                    {
                        // Walking from the backmost sibling forward lets nearer siblings paint
                        // over farther ones where they overlap each other. The parent's own
                        // surface is not copied.
                        for (int i = cc.Count - 1; i > controlIndex; i--)
                        {
                            Control c = cc[i];
                            if (c.Visible && c.Width > 0 && c.Height > 0)
                            {
                                if (c.Bounds.IntersectsWith(controlRect))
                                {
                                    // Worked example: a control at (10,10) sized 100x30 and a
                                    // sibling at (0,0) sized 50x50 overlap at (10,10,40,30). The
                                    // source region in the sibling is (10,10,40,30), and it lands
                                    // at (0,0,40,30) in the buffer.
                                    System.Drawing.Rectangle sourceRect = 
                                        System.Drawing.Rectangle.Intersect(c.Bounds, controlRect);
                                    System.Drawing.Rectangle backRect =
                                        new System.Drawing.Rectangle(sourceRect.X - c.Bounds.X, sourceRect.Y - c.Bounds.Y,
                                                                    sourceRect.Width, sourceRect.Height);
                                    System.Drawing.Rectangle topRect =
                                        new System.Drawing.Rectangle(sourceRect.X - controlRect.X, sourceRect.Y - controlRect.Y,
                                                                    sourceRect.Width, sourceRect.Height);
                                    // The whole sibling is rendered each time, even when only a
                                    // strip of it overlaps.
                                    using (System.Drawing.Bitmap cBmp = new System.Drawing.Bitmap(c.Width, c.Height))
                                    {
                                        c.DrawToBitmap(cBmp, new System.Drawing.Rectangle(0, 0, c.Width, c.Height));
                                        bufferGraphics.DrawImage(cBmp, topRect, backRect, System.Drawing.GraphicsUnit.Pixel);
                                    }
                                    anyDrawn = true;
                                }
                            }
                        }
                    }
                    // When no sibling overlaps, Graphics is left untouched so the control's normal
                    // background shows.
                    if (!anyDrawn) return;
                    // The buffer is scaled to the client rectangle, which is smaller than Bounds
                    // when the control has a border.
                    g.DrawImage(buffer, control.ClientRectangle,
                                    new System.Drawing.Rectangle(0, 0, controlRect.Width, controlRect.Height),
                                    System.Drawing.GraphicsUnit.Pixel);
                }
            }
        }

        /// <summary>
        /// Reports design mode if the license manager is in design time or if the control or any
        /// ancestor is sited in a designer.
        /// </summary>
        private static bool IsInDesignMode(Control control)
        {
            // This catches design time during construction, before Site has been assigned.
            if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
                return true;
            
            Control current = control;
            // Site.DesignMode is only set on sited components, so the parent chain is walked to
            // find a designer-hosted ancestor.
            while (current != null)
            {
                if (current.Site != null && current.Site.DesignMode)
                    return true;
                current = current.Parent;
            }
            
            return false;
        }
    }
}
