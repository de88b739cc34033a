/*
 * Drives a relay board over TCP, either by connecting out to the board or by listening for the
 * board to connect in, and writes commands built by RelayProtocol on the single live stream. Each
 * ConnectAsync or Listen starts a run numbered by _generation, and Stop ends it by raising that
 * number, so loops and callbacks of an older run fail IsCurrent and stop touching shared state.
 * _client, _listener, _stream, _cancellation and _serverMode are read and swapped only under
 * _sync, while sockets are closed outside it. A run must end with Stop before another can begin;
 * received bytes are only logged, and state changes and log lines leave through the two events.
 */
using System;
using System.Diagnostics.Contracts;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.Net;
using WelsaTro;

namespace EthernetRelay;

internal sealed class EthernetBoard : IDisposable {
    /// <summary>
    /// Guards the connection fields and _generation; IsCurrentUnsafe must only be called while it
    /// is held.
    /// </summary>
    private readonly object _sync = new();
    /// <summary>
    /// Lets one SendAsync write at a time, so two commands never interleave on the stream.
    /// </summary>
    private readonly SemaphoreSlim _sendLock = new(1, 1);
    private TcpClient _client;
    private TcpListener _listener;
    private NetworkStream _stream;
    private CancellationTokenSource _cancellation;
    private bool _serverMode;
    /// <summary>
    /// BeginRun and Stop each increment it. Example: ConnectAsync gets run 1, Stop makes it 2, and
    /// the receive loop of run 1 then finds 1 != 2 and leaves the fields alone.
    /// </summary>
    private int _generation;
    public event Action<BoardState, string> StateChanged;
    public event Action<string> MessageLogged;
    private static EthernetBoard m_instance;
    private BoardState _state;

    public BoardState State => _state;

    /// <summary>
    /// Creates the one shared board on the first call and returns it afterwards.
    /// </summary>
    public static EthernetBoard GetInstance() {
        if (m_instance == null) {
            m_instance = new EthernetBoard();
        }
        return m_instance;
    }


    /// <summary>
    /// Starts a client-mode run: the connect races a 7-second delay that Stop can cancel, and on
    /// success the receive loop starts and an all-channels command with open false is sent. A
    /// failure closes the socket, stops the run if it is still current, and rethrows unless the
    /// run's token was cancelled.
    /// </summary>
    public async void ConnectAsync(string address, int port) {
        var cancellation = new CancellationTokenSource();
        var run = this.BeginRun(cancellation, false);
        var client = new TcpClient();
        // Stored only if no Stop has happened since BeginRun, so Stop can close a socket that is
        // still connecting.
        lock (this._sync) {
            if (this.IsCurrentUnsafe(run)) {
                this._client = client;
            }
        }

        this.SetState(run, BoardState.Connecting, "Connecting to " + address + ":" + port + "...");
        try {
            var connectTask = client.ConnectAsync(address, port);
            var timeoutTask = Task.Delay(TimeSpan.FromSeconds(7), cancellation.Token);
            // If the delay wins because Stop cancelled it, the method returns quietly; a real
            // 7-second expiry becomes a TimeoutException.
            if (await Task.WhenAny(connectTask, timeoutTask).ConfigureAwait(false) != connectTask) {
                if (cancellation.IsCancellationRequested) {
                    return;
                }
                throw new TimeoutException("TCP connection timed out after 7 seconds.");
            }
            // Awaited again so that a failed connect rethrows its own exception.
            await connectTask.ConfigureAwait(false);
            lock (this._sync) {
                // Stop may have run during the connect; the socket then belongs to no run and is
                // closed here.
                if (!this.IsCurrentUnsafe(run)) {
                    client.Close();
                    return;
                }
                this._stream = client.GetStream();
            }
            this.Log("Connected to " + client.Client.RemoteEndPoint + ".");

            this.SetState(run, BoardState.Connected, "Connected: " + client.Client.RemoteEndPoint);
            // Not awaited: the read loop runs on its own and does its own cleanup when the peer
            // goes away.
            this.ReceiveAndCloseAsync(run, client, cancellation.Token);
            this.SendAsync(RelayProtocol.AllChannels, false);
        }
        catch {
            client.Close();
            if (this.IsCurrent(run)) {
                this.Stop();
            }
            if (!cancellation.IsCancellationRequested) {
                throw;
            }
        }
    }

    /// <summary>
    /// Starts a server-mode run: binds a listener and hands it to AcceptLoopAsync without awaiting.
    /// If Start or any later step throws, the whole run is stopped before rethrowing.
    /// </summary>
    public void Listen(IPAddress bindAddress, int port) {
        CancellationTokenSource cancellation = new();
        var run = this.BeginRun(cancellation, true);
        try {
            var listener = new TcpListener(bindAddress, port);
            listener.Start();
            lock (this._sync) {
                if (!this.IsCurrentUnsafe(run)) {
                    listener.Stop();
                    return;
                }
                this._listener = listener;
            }
            this.SetState(run, BoardState.Listening, "Listening: " + bindAddress + ":" + port);
            this.Log("Listening on " + bindAddress + ":" + port +
                ". Waiting for board TCP Client...");
            this.AcceptLoopAsync(run, listener, cancellation.Token);
        }
        catch {
            this.Stop();
            throw;
        }
    }

    /// <summary>
    /// Accepts clients until the run ends, and each new client replaces and closes the previous
    /// one. Any accept error ends the loop, and errors are logged only for a current run, so those
    /// raised when Stop closes the listener stay silent.
    /// </summary>
    private async Task AcceptLoopAsync(int run, TcpListener listener,
        CancellationToken cancellation) {
        while (this.IsCurrent(run) && !cancellation.IsCancellationRequested) {
            TcpClient client = null;
            try {
                client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
                TcpClient previous;
                lock (this._sync) {
                    if (!this.IsCurrentUnsafe(run)) {
                        client.Close();
                        return;
                    }
                    previous = this._client;
                    this._client = client;
                    this._stream = client.GetStream();
                }
                // Closed outside the lock; its receive loop then sees it is no longer _client and
                // leaves the new connection's fields intact.
                if (previous != null) {
                    previous.Close();
                    this.Log("Replaced the previous TCP client connection.");
                }
                this.Log("Incoming connection from " +
                    client.Client.RemoteEndPoint + ".");
                this.SetState(run, BoardState.Connected, "Connected: " +
                    client.Client.RemoteEndPoint);
                this.ReceiveAndCloseAsync(run, client, cancellation);
            }
            catch (ObjectDisposedException) {
                break;
            }
            catch (SocketException ex) {
                if (this.IsCurrent(run)) {
                    this.Log("TCP listener error: " + ex.Message);
                }
                break;
            }
            catch (Exception ex) {
                if (this.IsCurrent(run)) {
                    this.Log("TCP accept error: " + ex.Message);
                }
                break;
            }
        }
        // A loop that ended on its own error still owns the run and stops it; one ended by Stop
        // does nothing here.
        if (this.IsCurrent(run)) {
            this.Stop();
        }
    }

    /// <summary>
    /// Reads until the peer closes, the run ends or an error occurs, logging each chunk of up to
    /// 4096 bytes as hex; cancellation and disposal end it without a log line.
    /// </summary>
    private async Task ReceiveAndCloseAsync(int run, TcpClient client,
        CancellationToken cancellation) {
        var buffer = new byte[4096];
        try {
            var stream = client.GetStream();
            while (this.IsCurrent(run) && !cancellation.IsCancellationRequested) {
                var count = await stream.ReadAsync(buffer, 0, buffer.Length,
                    cancellation).ConfigureAwait(false);
                // A zero-byte read means the peer closed its side.
                if (count == 0) {
                    this.Log("Remote peer disconnected.");
                    return;
                }
                this.Log("RX  " + RelayProtocol.ToHex(buffer, count));
            }
        }
        catch (OperationCanceledException) {
        }
        catch (ObjectDisposedException) {
        }
        catch (System.IO.IOException ex) {
            if (this.IsCurrent(run)) {
                this.Log("TCP receive ended: " + ex.Message);
            }
        }
        catch (SocketException ex) {
            if (this.IsCurrent(run)) {
                this.Log("TCP receive ended: " + ex.Message);
            }
        }
        finally {
            bool wasCurrent, wasServerMode;
            lock (this._sync) {
                // Clears the fields only if this client is still the live one of the current run,
                // so a client already replaced by AcceptLoopAsync or dropped by Stop cannot wipe
                // its successor.
                wasCurrent = this.IsCurrentUnsafe(run) && ReferenceEquals(this._client, client);
                wasServerMode = wasCurrent && this._serverMode;
                if (wasCurrent) {
                    this._client = null;
                    this._stream = null;
                }
            }
            client.Close();
            // In server mode, losing the client returns to Listening with the listener still open;
            // in client mode the run is stopped.
            if (wasServerMode) {
                this.SetState(run, BoardState.Listening,
                    "Client disconnected; waiting for a new connection...");
            }
            else if (wasCurrent) {
                this.Stop();
            }
        }
    }

    /// <summary>
    /// Writes the command for one channel or RelayProtocol.AllChannels on the current stream. With
    /// no stream it throws InvalidOperationException; a failed write closes the current client so
    /// that its receive loop does the cleanup, then rethrows.
    /// </summary>
    public async void SendAsync(int channel, bool open) {
        var command = RelayProtocol.CreateCommand(channel, open);
        await this._sendLock.WaitAsync().ConfigureAwait(false);
        try {
            NetworkStream stream;
            // The stream is copied under _sync and written outside it, so a slow write never
            // blocks Stop.
            lock (this._sync) {
                stream = this._stream;
            }
            if (stream == null) {
                throw new InvalidOperationException("No TCP client is connected.");
            }
            try {
                await stream.WriteAsync(command, 0, command.Length).ConfigureAwait(false);
                this.Log("TX  " + RelayProtocol.ToHex(command, command.Length) +
                    "  (" + (channel == RelayProtocol.AllChannels ? "ALL" : "CH" + channel) + " " +
                    (open ? "OPEN/ON" : "CLOSE/OFF") + ")");
            }
            catch (System.IO.IOException) {
                this.CloseCurrentClient();
                throw;
            }
            catch (ObjectDisposedException) {
                this.CloseCurrentClient();
                throw;
            }
        }
        finally {
            // Released in finally so a throwing send does not block every later one.
            this._sendLock.Release();
        }
    }

    /// <summary>
    /// Reads the current client under _sync and closes it outside the lock.
    /// </summary>
    private void CloseCurrentClient() {
        TcpClient client;
        lock (this._sync) {
            client = this._client;
        }
        client?.Close();
    }

    /// <summary>
    /// Claims the board for a new run and returns its number. It throws while a run is active,
    /// because only Stop clears _cancellation, and disposes the caller's unused token source first.
    /// </summary>
    private int BeginRun(CancellationTokenSource cancellation, bool serverMode) {
        lock (this._sync) {
            if (this._cancellation != null) {
                cancellation.Dispose();
                throw new InvalidOperationException("Disconnect before starting another connection.");
            }
            this._cancellation = cancellation;
            this._serverMode = serverMode;
            return ++this._generation;
        }
    }

    private bool IsCurrent(int run) {
        lock (this._sync) {
            return this.IsCurrentUnsafe(run);
        }
    }

    /// <summary>
    /// Caller must hold _sync. A run is current while its number is the latest and Stop has not
    /// cleared _cancellation.
    /// </summary>
    private bool IsCurrentUnsafe(int run) {
        return this._generation == run && this._cancellation != null;
    }

    /// <summary>
    /// _state is written for every caller, but StateChanged is raised only for the current run.
    /// </summary>
    private void SetState(int run, BoardState state, string detail) {
        this._state = state;
        if (!this.IsCurrent(run)) {
            return;
        }
        this.StateChanged?.Invoke(state, detail);
    }


    private void Log(string message) {
        this.MessageLogged?.Invoke(message);
    }

    /// <summary>
    /// Can be called with or without an active run. Raising _generation first makes every loop and
    /// callback of the old run stale; the fields are detached under the lock, then the token is
    /// cancelled and the sockets closed outside it, and Disconnected is raised on each call.
    /// </summary>
    public void Stop() {
        TcpClient client;
        TcpListener listener;
        CancellationTokenSource cancellation;
        lock (this._sync) {
            ++this._generation;
            client = this._client;
            listener = this._listener;
            cancellation = this._cancellation;
            this._client = null;
            this._listener = null;
            this._stream = null;
            this._cancellation = null;
            this._state = BoardState.Disconnected;
        }
        cancellation?.Cancel();
        client?.Close();
        listener?.Stop();
        this.StateChanged?.Invoke(BoardState.Disconnected, "Disconnected");
    }

    public void Dispose() {
        this.Stop();
    }
}
