/*
 * Runs an action on a control's UI thread from any thread, either queued without waiting or run to
 * completion before returning. When the caller is already on that thread, the action runs
 * directly.
 */
using System;
using System.Windows.Forms;

namespace WelsaTro
{
    public class TGMTthread
    {
        public static void BeginInvokeSafe(Control control, Action action)
        {
            // Exceptions raised while dispatching, or by an action run inline, are swallowed, so
            // the caller gets no error.
            try
            {
                if (control.InvokeRequired)
                {
                    control.BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
            catch { }
        }

        public static void InvokeSafe(Control control, Action action)
        {
            try
            {
                if (control.InvokeRequired)
                {
                    control.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch {}
        }
    }
}
