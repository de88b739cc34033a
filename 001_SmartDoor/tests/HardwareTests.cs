/*
 * Camera, QR and relay-board jobs: a camera started and stopped in CameraView and a picture taken,
 * a QR picture scanned, the relay board driven over TCP, and the webcam format chosen.
 */
using System.Net;
using System.Net.Sockets;
using AForge.Video.DirectShow;
using EthernetRelay;
using SmartDoor;
using SmartDoor.Hardware;
using SmartDoor.UC;

/// <summary>
/// Each test drives the scanner, the camera view or the EthernetBoard singleton directly. Board
/// tests call Stop so the next test finds it idle.
/// </summary>
public class HardwareTests
{
    /// <summary>A PNG holding a QR code of the text, in a folder of its own.</summary>
    public static string QrImage(string text)
    {
        // Each call makes its own folder, so the folder can serve as a camera source holding one
        // image, as CameraStartsGivesAPictureAndStops uses it.
        string dir = Path.Combine(Path.GetTempPath(), "qr-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // 300×300 is the frame size that the camera test expects back from TakePicture.
        var writer = new ZXing.BarcodeWriter { Format = ZXing.BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = 300, Height = 300, Margin = 2 } };
        string path = Path.Combine(dir, "qr.png");
        using (Bitmap bmp = writer.Write(text)) bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
        return path;
    }

    /// <summary>A loopback port that nothing listens on.</summary>
    static int FreePort()
    {
        // Binding port 0 and stopping again gives a port that is free at this moment, for tests
        // that need nothing listening.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static byte[] Read(NetworkStream stream, int count)
    {
        // NetworkStream.Read may return fewer bytes than asked for, so the loop keeps reading.
        // ReadTimeout makes a silent peer throw after 10 s.
        stream.ReadTimeout = 10000;
        var data = new byte[count];
        for (int got = 0; got < count;) got += stream.Read(data, got, count - got);
        return data;
    }

    [Fact]
    public void QrPictureIsScannedToItsTextAndABlankOneGivesNone()
    {
        QrScannerMgr.GetInstance().MaxReader = 1;
        Assert.Equal("079123456789", Assert.Single(QrScannerMgr.GetInstance().Scan(QrImage("079123456789"))).Text);
        // A blank bitmap gives an empty result, while a missing file gives null.
        using (var blank = new Bitmap(200, 200)) Assert.Empty(QrScannerMgr.GetInstance().Scan(blank));
        Assert.Null(QrScannerMgr.GetInstance().Scan("/no/such.png"));

        // A scan still running over a Reset frees no slot of the new pool that another scan holds.
        var pool = new QrScannerMgr { MaxReader = 1 };
        // The 3000×3000 bitmap keeps the scan busy long enough for its slot to be seen as taken.
        var scan = Task.Run(() => { using (var large = new Bitmap(3000, 3000)) pool.Scan(large); });
        Assert.True(SpinWait.SpinUntil(() => pool._frees.Count == 1 && !pool._frees[0].Get(), 10000));
        // After Reset, the new single slot is marked taken as if another scan held it. When the
        // old scan ends, it must leave that slot taken.
        pool.Reset();
        pool.MaxReader = 1;
        pool._frees[0].Set(false);
        scan.Wait();
        Assert.False(pool._frees[0].Get());
    }

    [Fact]
    public void CameraStartsGivesAPictureAndStops()
    {
        string image = QrImage("camera");
        // The camera source is the folder holding the QR image, and the picture taken is that
        // 300×300 image.
        Program.cameras = new List<string> { Path.GetDirectoryName(image) };
        Ui.Run(() =>
        {
            using (var form = new Form { ClientSize = new Size(400, 300) })
            {
                var view = new CameraView { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                view.Start(0);
                using (Bitmap frame = view.TakePicture())
                {
                    Assert.Equal(new Size(300, 300), frame.Size);
                    Assert.Equal("camera", Assert.Single(QrScannerMgr.GetInstance().Scan(frame)).Text);
                }
                view.Stop();
                // After Stop there is no frame, so TakePicture gives null.
                Assert.Null(view.TakePicture());
            }
        });
    }

    [Fact]
    public void BoardConnectsAndOpensThenClosesARelay()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        EthernetBoard board = EthernetBoard.GetInstance();
        // ConnectAsync is not awaited. AcceptTcpClient blocks until the board connects.
        board.ConnectAsync("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        using (TcpClient peer = listener.AcceptTcpClient())
        {
            NetworkStream stream = peer.GetStream();
            // Three bytes arrive right after connecting. OpenRelayAsync(2, 50) is then expected to
            // send the next six within its 5 s wait.
            Assert.Equal(new byte[] { 0x00, 0x09, 0xFF }, Read(stream, 3));
            Assert.True(EthernetBoardMgr.OpenRelayAsync(2, 50).Wait(5000));
            Assert.Equal(new byte[] { 0x00, 0xF2, 0xFF, 0x00, 0x02, 0xFF }, Read(stream, 6));
            Assert.Equal(BoardState.Connected, board.State);
        }
        board.Stop();
        listener.Stop();
        Assert.Equal(BoardState.Disconnected, board.State);
    }

    [Fact]
    public void ListeningBoardTakesTheBoardsConnectionAndSendsToIt()
    {
        int port = FreePort();
        EthernetBoard board = EthernetBoard.GetInstance();
        // In listen mode the board accepts and the test's client connects.
        board.Listen(IPAddress.Loopback, port);
        Assert.Equal(BoardState.Listening, board.State);
        using (var client = new TcpClient())
        {
            client.Connect(IPAddress.Loopback, port);
            SpinWait.SpinUntil(() => board.State == BoardState.Connected, 5000);
            bool sent = false;
            Action<string> logged = message => sent |= message.StartsWith("TX");
            board.MessageLogged += logged;
            // SendAsync(4, true) is expected to send three bytes, and to log a line starting with
            // "TX" once it has written them.
            board.SendAsync(4, true);
            Assert.Equal(new byte[] { 0x00, 0xF4, 0xFF }, Read(client.GetStream(), 3));
            // The board's write has finished before its peer hangs up.
            Assert.True(SpinWait.SpinUntil(() => sent, 5000));
            board.MessageLogged -= logged;
        }
        // When the client hangs up, the board goes back to Listening instead of Disconnected.
        SpinWait.SpinUntil(() => board.State == BoardState.Listening, 5000);
        Assert.Equal(BoardState.Listening, board.State);
        board.Stop();
    }

    [Fact]
    public void RefusedConnectionIsReported()
    {
        int port = FreePort();
        var states = new List<BoardState>();
        var ended = new ManualResetEventSlim();
        // The handler records each state in order and signals once Disconnected is reached.
        Action<BoardState, string> onState = (state, detail) => { states.Add(state); if (state == BoardState.Disconnected) ended.Set(); };
        EthernetBoard board = EthernetBoard.GetInstance();
        board.StateChanged += onState;
        board.ConnectAsync("127.0.0.1", port);
        Assert.True(ended.Wait(10000));
        board.StateChanged -= onState;
        // A refused connect goes Connecting then Disconnected, with no Connected in between.
        Assert.Equal(new[] { BoardState.Connecting, BoardState.Disconnected }, states.ToArray());
        Assert.Equal(BoardState.Disconnected, board.State);
    }

    [Fact]
    public void WebcamFormatIsPickedByIndexOrWidest()
    {
        var device = new VideoCaptureDevice(new VideoCapabilities(new Size(640, 480)), new VideoCapabilities(new Size(1920, 1080)), new VideoCapabilities(new Size(1280, 720)));
        // Index -1 takes the widest format, 1920. Index 2 takes the third listed, 1280. Index 5 on
        // a device with no formats gives null.
        Assert.Equal(1920, WelsaTro.TGMTwebcam.SelectResolution(device, -1).FrameSize.Width);
        Assert.Equal(1280, WelsaTro.TGMTwebcam.SelectResolution(device, 2).FrameSize.Width);
        Assert.Null(WelsaTro.TGMTwebcam.SelectResolution(new VideoCaptureDevice(), 5));
    }
}
