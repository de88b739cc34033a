/*
 * Drives an Ethernet relay board to open the door. Board state changes are passed on to the main
 * form, and a relay is switched on, held for a given time, then switched off.
 */
using EthernetRelay;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SmartDoor.Hardware
{
    public class EthernetBoardMgr
    {
        /// <summary>
        /// Ignores both arguments and only notifies the main form.
        /// </summary>
        public static void OnBoardStateChanged(BoardState state, string detail)
        {
            FormMain.GetInstance().OnBoardStateChanged();
        }

        /// <summary>
        /// Polls every 10 ms with no time limit until the board reports Connected, then holds the
        /// relay on for duration milliseconds, 1000 by default. The SendAsync calls are not
        /// awaited, so the delay starts as soon as the on command is issued. Any exception is shown
        /// in a message box instead of being thrown.
        /// </summary>
        public static async Task OpenRelayAsync(int relayId, int duration = 1000)
        {
            try
            {
                EthernetBoard board = EthernetBoard.GetInstance();
                while(board.State != BoardState.Connected)
                {
                    await Task.Delay(10);
                }

                board.SendAsync(relayId, true);
                await Task.Delay(duration);
                board.SendAsync(relayId, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error opening relay {relayId}: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
