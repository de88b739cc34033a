/*
 * Stand-in for the Ethernet relay board (a device): a small TCP peer on this machine. It takes its
 * address and port from config.ini's [SmartDoor] ethernetBoardAddress and ethernetBoardPort, then
 * listens there for the desktop program (the board's client mode), or with --connect dials the
 * program listening there (the board's server mode). Each three-byte frame 00 XX FF it gets is
 * printed as the relay command it holds.
 * Usage: dotnet RelayBoard.dll [--connect] [path/to/config.ini]
 */
using System.Net;
using System.Net.Sockets;

bool connect = args.Contains("--connect");
string configPath = args.FirstOrDefault(a => a != "--connect") ?? "config.ini";
var settings = File.ReadAllLines(configPath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2)
    .ToDictionary(p => p[0].Trim(), p => p[1].Trim());
IPAddress address = IPAddress.Parse(settings["ethernetBoardAddress"]);
int port = int.Parse(settings["ethernetBoardPort"]);

if (connect)
{
    using var client = new TcpClient();
    client.Connect(address, port);
    Console.WriteLine("Connected to " + address + ":" + port);
    Serve(client);
    return;
}
var listener = new TcpListener(address, port);
listener.Start();
Console.WriteLine("Relay board listening on " + address + ":" + port);
while (true)
{
    using var client = listener.AcceptTcpClient();
    Console.WriteLine("Connection from " + client.Client.RemoteEndPoint);
    Serve(client);
}

static void Serve(TcpClient client)
{
    var stream = client.GetStream();
    var frame = new byte[3];
    while (ReadFrame(stream, frame))
    {
        if (frame[0] != 0x00 || frame[2] != 0xFF)
        {
            Console.WriteLine("Bad frame " + BitConverter.ToString(frame).Replace('-', ' '));
            continue;
        }
        bool on = frame[1] >= 0xF0;
        int channel = on ? frame[1] - 0xF0 : frame[1];
        Console.WriteLine((channel == 9 ? "ALL" : "CH" + channel) + (on ? " ON" : " OFF"));
    }
    Console.WriteLine("Disconnected");
}

static bool ReadFrame(Stream stream, byte[] frame)
{
    for (int got = 0, n; got < frame.Length; got += n)
        if ((n = stream.Read(frame, got, frame.Length - got)) == 0) return false;
    return true;
}
