/*
 * Defines serial port connection states: Connected is 0 and Disconnected is 1.
 */
using System.IO.Ports;
using System.Management;


namespace WelsaTro
{
    public enum ComportState
    {
        Connected = 0, Disconnected
    }
}
