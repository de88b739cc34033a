/*
 * Declares the relay board's connection states, its client or server mode and its relay open and
 * close commands, each with a fixed integer value.
 */
using System.Net.Sockets;
using SmartDoor.Hardware;
using System.Windows.Forms;

namespace EthernetRelay
{
    public enum BoardState : int
    {
        Disconnected = 0,
        Connecting = 1,
        Listening = 2,
        Connected = 3
    }
    
    public enum BoardMode : int
    {
        Client = 0,
        Server = 1
    }

    public enum RelayMode : int
    {
        Open = 0,
        Close = 1
    }
}
