using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace lanvivan.Lib
{
    public class SocketClient : IDisposable
    {
        private IPEndPoint _remoteEndPoint;
        private System.Net.Sockets.Socket _workSocket;
        private bool _isConnected;
        private bool _byteReceive;
        private System.AsyncCallback _receiveCallBack;
        private System.AsyncCallback _sendCallBack;
        private System.Threading.AutoResetEvent disconnectDone = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Code page 1250 is the default for both Send and text receive, and the Encoding property
        /// can replace it. Text receive decodes through one decoder, which keeps the bytes of a
        /// character that a receive chunk splits until the rest arrives.
        /// </summary>
        private System.Text.Encoding _encoding = System.Text.Encoding.GetEncoding(1250);
        private System.Text.Decoder _decoder;

        protected System.Windows.Forms.Control _invokeControl;


        public delegate void ClientDisconnect(object sender);
        /// <summary>
        /// Esemény: szerver bontotta a kapcsolatot
        /// </summary>
        public event ClientDisconnect onClientDisconnect;

        public delegate void DataReceived(object sender, string message);
        /// <summary>
        /// Esemény: adat érkezett, buffer formájában
        /// </summary>
        public event DataReceived onDataReceived;

        public delegate void BytesReceived(object sender, byte[] buffer);
        /// <summary>
        /// Esemény: adat érkezett, bájt formájában
        /// </summary>
        public event BytesReceived onBytesReceived;

        public delegate void ErrLog(object sender, string message);
        /// <summary>
        /// Esemény: hibaüzenet
        /// </summary>
        public event ErrLog onErrLog;

        private void disconnectNotify()
        {
            // esemény: kapcsolat bontása
            if (onClientDisconnect != null)
                if (_invokeControl.InvokeRequired)
                    _invokeControl.Invoke(onClientDisconnect, this);
                else
                    onClientDisconnect(this);
        }

        private void receiveNotify(string message)
        {
            // esemény: adat érkezett buffer formájában
            if (onDataReceived != null)
                if (_invokeControl.InvokeRequired)
                {
                    // Invoke rethrows handler exceptions on the calling thread. Swallowing them
                    // here lets ReceiveCallBack still re-arm the next receive in text mode.
                    try
                    {
                        _invokeControl.Invoke(onDataReceived, this, message);
                    }
                    catch { }
                }
                else
                    onDataReceived(this, message);
        }

        private void bytesReceivedNotify(byte[] buffer)
        {
            // esemény: adat érkezett bájt formájában
            if (onBytesReceived != null)
                if (_invokeControl.InvokeRequired)
                    _invokeControl.Invoke(onBytesReceived, this, buffer);
                else
                    onBytesReceived(this, buffer);
        }

        private void _ErrLog(string message)
        {
            // esemény: hibaüzenet
            if (onErrLog != null)
                if (_invokeControl.InvokeRequired)
                    _invokeControl.Invoke(onErrLog, this, message);
                else
                    onErrLog(this, message);
        }

        public SocketClient(bool runasservice, string portdesc)
        {
            // This hidden control is only a marshalling target. Creating its handle here ties the
            // events to the constructing thread. With runasservice no handle is created, so
            // InvokeRequired stays false and events run on the socket callback thread.
            this._invokeControl = new System.Windows.Forms.Control();
            if (!runasservice && !_invokeControl.IsHandleCreated)
                _invokeControl.CreateControl();

            this._remoteEndPoint = IPPort.GetPortByDesc(portdesc);
            // The socket's address family always follows the endpoint, so IPv4 and IPv6 endpoints
            // both work.
            this._workSocket = new Socket(this._remoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            this._receiveCallBack = new AsyncCallback(this.ReceiveCallBack);
            this._sendCallBack = new AsyncCallback(this.SendCallBack);
        }

        public SocketClient(bool runasservice, IPEndPoint remoteEndPoint)
        {
            this._invokeControl = new System.Windows.Forms.Control();
            if (!runasservice && !_invokeControl.IsHandleCreated)
                _invokeControl.CreateControl();

            this._remoteEndPoint = remoteEndPoint;
            this._workSocket = new Socket(this._remoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            this._receiveCallBack = new AsyncCallback(this.ReceiveCallBack);
            this._sendCallBack = new AsyncCallback(this.SendCallBack);
        }

        ~SocketClient()
        {
            // No handler runs on the finalizer thread.
            onClientDisconnect = null;
            onErrLog = null;
            Close();
        }

        /// <summary>
        /// A kapcsolat másik végpontja
        /// </summary>
        public IPEndPoint RemoteEndPoint
        {
            get { return _remoteEndPoint; }
        }

        /// <summary>
        /// Karakterkészlet
        /// </summary>
        public System.Text.Encoding Encoding
        {
            get { return _encoding; }
            set { _encoding = value; _decoder = null; }
        }

        /// <summary>
        /// Adatok bájt formájában jöjjenek (true) vagy string formájában (false, default)
        /// </summary>
        public bool ByteReceive
        {
            get { return _byteReceive; }
            set { _byteReceive = value; }
        }

        /// <summary>
        /// Van-e kapcsolat a szerverrel?
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
        }

        /// <summary>
        /// Kapcsolódás a szerverhez
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            // Returns false without trying when already connected or when there is no socket. A
            // socket that Close has closed is replaced by a new one.
            if (_workSocket != null && !_isConnected)
            {
                try
                {
                    System.Net.Sockets.SocketError err;
                    _workSocket.Connect(_remoteEndPoint);
                    _isConnected = true;

                    // Receive the response from the remote device.
                    StateObject state = new StateObject(this._workSocket);
                    // The first receive is armed right after the blocking connect. Each
                    // ReceiveCallBack arms the next one, so at most one receive is outstanding.
                    _workSocket.BeginReceive(state.Buffer, 0, StateObject.BufferSize, 0,
                        out err, new AsyncCallback(this.ReceiveCallBack), state);
                    CheckErrorCode("ConnectCallBack", err, _workSocket);
                    // Here the connection itself has succeeded. The result only tells whether the
                    // first receive could be started.
                    return err == System.Net.Sockets.SocketError.Success;
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    string msg = string.Format("SocketClient.Connect: SocketException: {0}", e.Message);
                    _ErrLog(msg);
                    return false;
                }
                catch (System.ObjectDisposedException)
                {
                    this._workSocket = new Socket(this._remoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    return Connect();
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Adat küldése
        /// </summary>
        /// <param name="msg">Küldött adat</param>
        public void Send(string msg)
        {
            if (_isConnected)
            {
                Byte[] byteData = _encoding.GetBytes(msg);
                System.Net.Sockets.SocketError err;
                // This is a blocking send. It does nothing while disconnected, and errors go
                // through CheckErrorCode, which may close the connection.
                _workSocket.Send(byteData, 0, byteData.Length, 0, out err);
                CheckErrorCode("SocketClient.Send", err, _workSocket);
            }
        }

        /// <summary>
        /// Kapcsolat bontása
        /// </summary>
        public void Close()
        {
            // The flag is cleared first so Send stops writing. Shutdown runs only on a connected
            // socket; the socket is closed in any case. The disconnect event fires on every call,
            // including from Dispose, but not from the finalizer.
            _isConnected = false;

            if (_workSocket != null)
                try
                {
                    if (_workSocket.Connected)
                        _workSocket.Shutdown(SocketShutdown.Both);
                    _workSocket.Close();
                }
                catch (Exception e)
                {
                    string msg = string.Format("Exception in SocketClient.Close():{0}",
                        e.Message);
                    _ErrLog(msg);
                }

            disconnectNotify();
        }

        // Process the disconnect callback.
        private void DisconnectCallback(IAsyncResult ar)
        {
            Socket s = (Socket)ar.AsyncState;
            // Complete the disconnect request.
            s.EndDisconnect(ar);
            // Signal the main thread to continue.
            disconnectDone.Set();
        }

        private void SendCallBack(IAsyncResult asyres)
        {
            Socket sck = (Socket)asyres.AsyncState;

            try
            {
                System.Net.Sockets.SocketError err;
                sck.EndSend(asyres, out err);
                CheckErrorCode("SendCallBack", err, sck);
            }
            catch (System.ObjectDisposedException)
            {
                _isConnected = false;
            }
            catch (System.Net.Sockets.SocketException e)
            {
                CheckErrorCode("SendCallBack", e.SocketErrorCode, sck);
            }
        }

        private void ReceiveCallBack(IAsyncResult asyres)
        {
            StateObject state = (StateObject)asyres.AsyncState;
            Socket sck = state.WorkSocket;
            try
            {
                int received = sck.EndReceive(asyres);
                if (received > 0)
                {
                    if (_byteReceive)
                    {
                        // The copy has exactly the received length, e.g. 300 bytes out of the
                        // 1024-byte buffer gives a 300-byte array.
                        byte[] tmpBytes = new byte[received];
                        Array.Copy(state.Buffer, tmpBytes, received);
                        bytesReceivedNotify(tmpBytes);
                    }
                    else
                    {
                        // karakteres működés
                        if (_decoder == null) _decoder = _encoding.GetDecoder();
                        char[] chars = new char[_decoder.GetCharCount(state.Buffer, 0, received)];
                        _decoder.GetChars(state.Buffer, 0, received, chars, 0);
                        state.Message.Append(chars);
                        // Each receive uses a fresh StateObject, so Message holds only the text
                        // of this chunk of at most 1024 bytes.
                        receiveNotify(state.Message.ToString());
                    }
                }
                else
                {
                    // Zero bytes: the server closed the connection.
                    Close();
                    return;
                }

                // folyamatos vétel
                StateObject state2 = new StateObject(sck);
                System.Net.Sockets.SocketError err;
                sck.BeginReceive(state2.Buffer, 0, StateObject.BufferSize, 0,
                    out err, new AsyncCallback(this.ReceiveCallBack), state2);
                CheckErrorCode("ReceiveCallBack", err, sck);
            }
            catch (System.ObjectDisposedException)
            {
                // Once Close has disposed the socket, EndReceive or BeginReceive throws this.
                // Catching it ends the receive loop quietly.
                _isConnected = false;
            }
            catch (System.Net.Sockets.SocketException e)
            {
                CheckErrorCode("ReceiveCallBack", e.SocketErrorCode, sck);
            }
        }

        private void CheckErrorCode(string wo, System.Net.Sockets.SocketError errCode, Socket sck)
        {
            if (errCode != System.Net.Sockets.SocketError.Success)
            {
                switch (errCode)
                {
                    // Only these four codes close the connection and raise the disconnect event.
                    // Any other code is just logged and the connection is kept.
                    case System.Net.Sockets.SocketError.ConnectionAborted:
                        // The connection was terminated due to a time-out or other failure
                        Close();
                        break;
                    case System.Net.Sockets.SocketError.ConnectionReset:
                        // The connection was reset by the remote peer
                        Close();
                        break;
                    case System.Net.Sockets.SocketError.Shutdown:
                        // A request to send or receive data was disallowed because the socket had already been
                        // shut down in that direction with a previous System.Net.Sockets.Socket.Shutdown call.
                        Close();
                        break;
                    case System.Net.Sockets.SocketError.ConnectionRefused:
                        // The remote host is actively refusing a connection.
                        Close();
                        break;
                    default:
                        // "d" gives the numeric code, so a timeout logs as "SocketException in
                        // SocketClient.Send:10060 TimedOut".
                        string msg = string.Format("SocketException in SocketClient.{0}:{1} {2}", wo,
                             errCode.ToString("d"), errCode.ToString());
                        _ErrLog(msg);
                        break;
                }
            }
        }

        public void Dispose()
        {
            // Close runs before the control is disposed because disconnectNotify still needs
            // _invokeControl.
            this.Close();

            try
            {
                if (_invokeControl != null)
                    _invokeControl.Dispose();
            }
            catch { }
            finally
            {
                _receiveCallBack = null;
                _sendCallBack = null;
                _invokeControl = null;
                // The finalizer is skipped, since Close has already run.
                GC.SuppressFinalize(this);
            }
        }

        private class StateObject
        {
            /// <summary>
            /// This caps each receive at 1024 bytes, so larger messages arrive as several events.
            /// </summary>
            public const int BufferSize = 1024;
            public Socket WorkSocket;
            public byte[] Buffer = new byte[BufferSize];
            public StringBuilder Message = new StringBuilder();

            public StateObject(Socket sck)
            {
                this.WorkSocket = sck;
            }
        }

    }
}
