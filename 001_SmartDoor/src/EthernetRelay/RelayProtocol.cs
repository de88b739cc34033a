/*
 * Builds the three-byte relay command frames and formats bytes as space-separated hex for traffic
 * logs.
 */
using System;

namespace EthernetRelay;

internal static class RelayProtocol {
    public const int MaximumChannel = 8;
    public const int AllChannels = 9;

    public static byte[] CreateCommand(int channel, bool open) {
        if (channel < 1 || channel > AllChannels) {
            throw new ArgumentOutOfRangeException(nameof(channel),
                "Channel must be 1 through 9 (9 means ALL).");
        }
        // Opening channel 3 gives 0xF3 and the frame 00 F3 FF; closing it gives 00 03 FF.
        byte channelValue = open ? (byte)(0xF0 + channel) : (byte)channel;
        return new byte[] { 0x00, channelValue, 0xFF };
    }

    public static string ToHex(byte[] data, int length) {
        return BitConverter.ToString(data, 0, length).Replace('-', ' ');
    }
}
