/*
 * Runs a TCP listener that accepts clients asynchronously, keeps each connected socket in a sorted
 * list keyed by its remote endpoint text, and raises events for connect, disconnect, received text
 * and errors. The constructor binds, listens and starts the first accept. Each ConnectCallBack
 * stores the worker, starts its receive chain and starts the next accept, and each ReceiveCallBack
 * decodes one read, raises the data event and starts the next receive. Sends look a socket up by
 * id, and socket errors that mean a closed peer lead to removeWorker, which notifies, shuts down,
 * closes and drops the entry.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Threading;

namespace lanvivan.Lib
{
    public class SocketServer
    {
        Socket _mainSocket;                     //The socket which listens to the incoming connection
        IPEndPoint _localEndPoint;
        int _maxClients;                        //Maximum clients allowed to be connected to the server
        bool _runAsServer;                       //when false, events are marshalled through the invoke control

        private SortedList _workerScks = new SortedList();
        /// <summary>
        /// Code page 1250 is used both to encode string sends and to decode received bytes, so both
        /// ends must agree on it.
        /// </summary>
        private System.Text.Encoding _encoding = Encoding.GetEncoding(1250);

        public Encoding Encoding { get { return _encoding; } set { _encoding = value; } }
        public int WorkerCount
        {
            get
            {
                if (_workerScks != null)
                    return _workerScks.Count;
                return 0;
            }
        }
        /// <summary>
        /// Returns the live list that the callbacks lock and modify, not a copy; callers
        /// enumerating it need to lock SyncRoot themselves.
        /// </summary>
        public System.Collections.SortedList WorkerSockets
        {
            get { return _workerScks; }
        }
        public string[] WorkerIDs
        {
            get
            {
                // The keys are copied under the SyncRoot lock, so a connect or remove running at
                // the same time waits.
                lock (_workerScks.SyncRoot)
                {
                    string[] res = new string[_workerScks.Count];
                    int wco = 0;
                    foreach (DictionaryEntry d in _workerScks)
                        res[wco++] = (string)d.Key;
                    return res;
                }
            }
        }

        public delegate void ClientConnect(object sender, string sckId);
        public event ClientConnect onClientConnect;

        public delegate void ClientDisconnect(object sender, string sckId);
        public event ClientDisconnect onClientDisconnect;

        /// <summary>
        /// Uses the blocking Invoke, so the accept callback waits until the handler has run on the
        /// control's thread before the next accept is started. Exceptions thrown by handlers are
        /// swallowed here.
        /// </summary>
        private void connectNotify(string sckId)
        {
            try
            {
                if (onClientConnect != null)
                {
                    Console.WriteLine("**** ConnectNotify  ThreadID: " + Thread.CurrentThread.ManagedThreadId.ToString());
                    if (_invokeControl != null && _invokeControl.InvokeRequired && !_runAsServer)
                    {
                        Console.WriteLine("connectNotify -A1-");
                        _invokeControl.Invoke(onClientConnect, new object[] { this, sckId });
                        Console.WriteLine("connectNotify -E1-");
                    }
                    else
                    {
                        Console.WriteLine("connectNotify -A-");
                        onClientConnect(this, sckId);
                        Console.WriteLine("connectNotify -E-");
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Uses BeginInvoke, so removeWorker goes on to close the socket without waiting for the
        /// handler, which may run after the entry is gone.
        /// </summary>
        private void disconnectNotify(string sckId)
        {
            try
            {
                if (onClientDisconnect != null)
                {
                    if (_invokeControl != null && _invokeControl.InvokeRequired && !_runAsServer)
                        _invokeControl.BeginInvoke(onClientDisconnect, new object[] { this, sckId });
                    else
                        onClientDisconnect(this, sckId);
                }
            }
            catch { }
        }

        public delegate void DataReceived(object sender, string sckId, string message);
        public event DataReceived onDataReceived;

        /// <summary>
        /// message holds the text of one read only, because each receive uses a new StateObject
        /// whose Message starts empty.
        /// </summary>
        private void receiveNotify(string sckId, string message)
        {
            try
            {
                if (onDataReceived != null)
                {
                    if (_invokeControl != null && _invokeControl.InvokeRequired && !_runAsServer)
                        _invokeControl.BeginInvoke(onDataReceived, new object[] { this, sckId, message });
                    else
                        onDataReceived(this, sckId, message);
                }
            }
            catch { }
        }

        public delegate void ErrLog(object sender, string message);
        public event ErrLog onErrLog;

        /// <summary>
        /// Unlike the other notifiers this has no try/catch, so an exception from an error handler
        /// reaches the method that logged, such as a send or the constructor.
        /// </summary>
        private void _ErrLog(string message)
        {
            if (onErrLog != null)
            {
                if (_invokeControl != null && _invokeControl.InvokeRequired && !_runAsServer)
                    _invokeControl.Invoke(onErrLog, new object[] { this, message });
                else
                    onErrLog(this, message);
            }
        }

        /// <summary>
        /// The control is created on the constructing thread, so InvokeRequired is true on socket
        /// callback threads and handlers are marshalled to that thread. They only run once that
        /// thread pumps messages.
        /// </summary>
        Control _invokeControl;
        /// <summary>
        /// constructor for a socket to listen on
        /// </summary>
        /// <param name="portdesc">format : IP:&lt;ipadr&gt;:&lt;port&gt;  or  a host name / address alone (port 8000)</param>
        public SocketServer(string portdesc, bool runAsServer)
        {
            try
            {
                _invokeControl = new Control();
                if (!_invokeControl.IsHandleCreated)
                    _invokeControl.CreateControl();

                _runAsServer = runAsServer;

                _localEndPoint = IPPort.GetPortByDesc(portdesc);

                // Used both as the listen backlog and as the cap checked after each accept.
                _maxClients = 5;

                // The address family follows the endpoint; GetPortByDesc resolves through
                // GetFirstIPv4Address, so an IPv6 address does not reach here from that path.
                _mainSocket = new Socket(_localEndPoint.AddressFamily,
                                        SocketType.Stream,
                                        ProtocolType.Tcp);

                try
                {
                    // Any exception from clearing IPv6Only is ignored, so setup continues on
                    // sockets where the option does not apply.
                    _mainSocket.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, 0);
                }
                catch { }

                _mainSocket.Bind(_localEndPoint);
                _mainSocket.Listen(_maxClients);
                // Only one accept is pending at a time; each ConnectCallBack schedules the next
                // one.
                _mainSocket.BeginAccept(new AsyncCallback(ConnectCallBack), null);
            }
            catch (Exception ex)
            {
                // A handler can only be attached after the constructor returns, so the failure
                // goes to the caller as well.
                string sm = string.Format("Exception in SocketServer: {0}", ex.Message);
                _ErrLog(sm);
                throw;
            }
        }

        /// <summary>
        /// constructor for a socket to listen on
        /// </summary>
        /// <param name="portdesc">format : IP:&lt;ipadr&gt;:&lt;port&gt;  or  a host name / address alone (port 8000)</param>
        public SocketServer(string portdesc, bool runAsServer,bool withInvokeControl)
        {
            try
            {
                // Without the control, _invokeControl stays null and every event runs directly on
                // the socket callback thread, whatever runAsServer says.
                if(withInvokeControl)
                {
                    _invokeControl = new Control();
                    if (!_invokeControl.IsHandleCreated)
                        _invokeControl.CreateControl();
                }

                _runAsServer = runAsServer;
                _localEndPoint = IPPort.GetPortByDesc(portdesc);

                _maxClients = 5;

                _mainSocket = new Socket(_localEndPoint.AddressFamily,
                                        SocketType.Stream,
                                        ProtocolType.Tcp);

                try
                {
                    _mainSocket.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, 0);
                }
                catch { }

                _mainSocket.Bind(_localEndPoint);
                _mainSocket.Listen(_maxClients);
                _mainSocket.BeginAccept(new AsyncCallback(ConnectCallBack), null);
            }
            catch (Exception ex)
            {
                string sm = string.Format("Exception in SocketServer: {0}", ex.Message);
                _ErrLog(sm);
                throw;
            }
        }

        /// <summary>
        /// Also runs when a constructor threw, which is why CloseAllSockets checks _mainSocket for
        /// null; disconnect events can then fire on the finalizer thread.
        /// </summary>
        ~SocketServer()
        {
            CloseAllSockets();
        }

        /// <summary>
        /// Raises onClientDisconnect even when sckId is not in the list.
        /// </summary>
        public void CloseSocket(string sckId)
        {
            removeWorker(sckId);
        }

        public void Shutdown()
        {
            CloseAllSockets();
        }

        public void SocketSend(string sckId, byte[] buffer)
        {
            // The lookup is not under the lock, so the entry may be removed between this check and
            // the send; the catches below then handle the failure.
            int idx = _workerScks.IndexOfKey(sckId);
            if (idx >= 0)
            {
                Socket sck = null;
                try
                {
                    sck = (Socket)_workerScks[sckId];
                    // Send is synchronous and runs on the caller's thread.
                    sck.Send(buffer);      // Send the data to the remote Client
                }
                catch (SocketException e)
                {
                    // ConnectionAborted, ConnectionReset and Shutdown remove this worker; other
                    // codes are only logged.
                    CheckErrorCode("SocketSend", e.SocketErrorCode, sck);
                }
                catch (Exception ex)
                {
                    string sm = string.Format("SocketServer.SocketSend Socket {0}: Error {1} ", sckId, ex.Message);
                    _ErrLog(sm);
                }
            }
            else
            {
                string sm = string.Format("SocketServer.SocketSend: sckId {0} nicht vorhanden!", sckId);
                _ErrLog(sm);
            }
        }

        public void SocketSend(string sckId,string msg)
        {
            int idx = _workerScks.IndexOfKey(sckId);
            if (idx >= 0)
            {
                Socket sck = null;
                try
                {
                    sck = (Socket)_workerScks[sckId];
                    byte[] buffer = _encoding.GetBytes(msg);
                    sck.Send(buffer);      // Send the data to the remote Client
                }
                catch (SocketException e)
                {
                    CheckErrorCode("SocketSend", e.SocketErrorCode, sck);
                }
                catch (Exception ex)
                {
                    string sm = string.Format("SocketServer.SocketSend Socket {0}: Error {1} ", sckId, ex.Message);
                    _ErrLog(sm);
                }

            }
            else
            {
                string sm = string.Format("SocketServer.SocketSend: sckId {0} nicht vorhanden!", sckId);
                _ErrLog(sm);
            }
        }

        /// <summary>
        /// sends data to all connected Sockets
        /// </summary>
        /// <param name="msg"></param>
        public void SocketSend(string msg)
        {
            if (_workerScks != null)
            {
                try
                {
                    // Each send may remove a worker from the list, so the loop runs over a copy of
                    // the ids.
                    foreach (string sckId in WorkerIDs)
                    {
                        // Each call repeats the id lookup, so an id removed since the copy was
                        // taken is logged as missing rather than throwing.
                        SocketSend(sckId, msg);
                    }
                }
                catch (Exception ex)
                {
                    string sm = string.Format("SocketServer.SocketSend1: Error {0} ", ex.Message);
                    _ErrLog(sm);
                }
            }
        }

        /// <summary>
        /// sends data to all connected Sockets
        /// </summary>
        /// <param name="buffer"></param>
        public void SocketSend(byte[] buffer)
        {
            if (_workerScks != null)
            {
                try
                {
                    // WorkerIDs returns a copy, so removals during the loop do not break
                    // enumeration.
                    foreach (string sckId in WorkerIDs)
                    {
                        SocketSend(sckId, buffer);
                    }
                }
                catch (Exception ex)
                {
                    string sm = string.Format("SocketServer.SocketSend2: Error {0} ", ex.Message);
                    _ErrLog(sm);
                }
            }
        }

        /// <summary>
        /// Translates a socket error into an action: the three disconnect codes remove the worker
        /// under its current RemoteEndPoint text, the same key ConnectCallBack stored; Success does
        /// nothing; anything else is logged with number and name. If sck is null or its endpoint
        /// can't be read, the exception is swallowed and nothing is removed.
        /// </summary>
        private void CheckErrorCode(string wo, SocketError errCode, Socket sck)
        {
            try
            {
                switch (errCode)
                {
                    case SocketError.ConnectionAborted:
                        removeWorker(sck.RemoteEndPoint.ToString());
                        break;
                    case SocketError.ConnectionReset:
                        removeWorker(sck.RemoteEndPoint.ToString());
                        break;
                    case SocketError.Shutdown:
                        removeWorker(sck.RemoteEndPoint.ToString());
                        break;
                    case SocketError.Success:
                        break;
                    default:
                        string m = string.Format("SocketException in SocketServer.{0}:{1} {2}", wo, errCode.ToString("d"), errCode.ToString());
                        _ErrLog(m);
                        break;
                }
            }
            catch { }

        }


        /// <summary>
        /// One instance per BeginReceive call; each read fills at most 2048 bytes of Buffer.
        /// </summary>
        private class StateObject
        {
            public Socket WorkSocket;
            public const int BufferSize = 2048;
            public byte[] Buffer = new byte[BufferSize];
            public StringBuilder Message = new StringBuilder();
            public string id;

            public StateObject(Socket sck)
            {
                WorkSocket = sck;
            }
        }

        private void ConnectCallBack(IAsyncResult asyres)
        {
            Socket workerSck = null;
            try
            {
                // After CloseAllSockets closes _mainSocket, this throws ObjectDisposedException
                // and the empty catch below ends the accept chain without starting another.
                workerSck = _mainSocket.EndAccept(asyres);

                string sckId = workerSck.RemoteEndPoint.ToString();

                lock (_workerScks.SyncRoot)
                {
                    _workerScks.Add(sckId, workerSck);
                }
                StateObject state = new StateObject(workerSck);

                state.id = sckId;

                System.Net.Sockets.SocketError soer;
                // This overload reports start-up errors through soer instead of throwing, so they
                // are checked on the next line.
                workerSck.BeginReceive(state.Buffer, 0,
                                        StateObject.BufferSize,
                                        SocketFlags.None, out soer, new AsyncCallback(ReceiveCallBack), state);

                CheckErrorCode("ConnectCallBack", soer, workerSck);

                // A client over the cap is accepted, added and its receive started before it is
                // removed. With a cap of 5, the sixth client gets only a disconnect notification.
                if (_workerScks.Count > _maxClients)
                {
                    // removeWorker raises onClientDisconnect, so the sixth client yields a
                    // disconnect event without any connect event.
                    removeWorker(sckId);
                }
                else
                {
                    connectNotify(sckId);
                }

                // The next accept is started here, or after a SocketException in the catch below.
                _mainSocket.BeginAccept(new AsyncCallback(ConnectCallBack), null);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException se)
            {
                // workerSck is still null when EndAccept itself failed; CheckErrorCode then
                // swallows the null access and removes nothing.
                CheckErrorCode("ConnectCallBack", se.SocketErrorCode, workerSck);
                // A client that failed while being accepted does not stop the next accept.
                try { _mainSocket.BeginAccept(new AsyncCallback(ConnectCallBack), null); }
                catch (ObjectDisposedException) { }
                return;
            }
        }

        /// <summary>
        /// Completes one read, passes its decoded text to onDataReceived, then chains the next
        /// BeginReceive with a new StateObject. A read of zero bytes ends the chain through
        /// removeWorker.
        /// </summary>
        private void ReceiveCallBack(IAsyncResult asyres)
        {
            StateObject state = (StateObject)asyres.AsyncState;
            Socket sck = state.WorkSocket;
            try
            {
                // Read before EndReceive; on a socket already closed by removeWorker this throws
                // ObjectDisposedException, handled below.
                string sckId = sck.RemoteEndPoint.ToString();
                // Returns 0 when the peer has closed its side of the connection gracefully.
                int bytesRead = sck.EndReceive(asyres);

                // A multi-byte character split across two reads is decoded in two parts, since
                // each read is decoded alone.
                if (bytesRead > 0)
                {
                    // There  might be more data, so store the data received so far.
                    state.Message.Append(_encoding.GetString(state.Buffer, 0, bytesRead));

                    // Notify the receiving socket that some bytes were read.
                    receiveNotify(sckId, state.Message.ToString());

                    //invoke the next call
                    StateObject state1 = new StateObject(sck);

                    state1.id = sck.RemoteEndPoint.ToString();

                    System.Net.Sockets.SocketError soer;

                    sck.BeginReceive(state1.Buffer, 0, StateObject.BufferSize, 
                                     SocketFlags.None, out soer, new AsyncCallback(ReceiveCallBack), state1);
                    // Success needs no handling; other codes go to CheckErrorCode, which removes
                    // the worker for the disconnect codes.
                    if (soer != SocketError.Success)
                        CheckErrorCode("ReceiveCallBack", soer, sck);
                }
                else
                {
                    // Client disconnected.
                    if (sck.Connected)
                        removeWorker(sck.RemoteEndPoint.ToString());
                }
            }
            catch (ObjectDisposedException)
            {
                // A receive still pending when removeWorker closes the socket ends here, so each
                // such close also writes this log line.
                _ErrLog("SocketServer.ReceiveCallback: ObjectDisposedException");
            }
            catch (SocketException se)
            {
                CheckErrorCode("ReceiveCallBack", se.SocketErrorCode, sck);
            }
        }

        /// <summary>
        /// Notifies first, then shuts down and closes the socket under the lock, and removes the
        /// entry in a finally, so the entry goes even when Shutdown throws. An unknown id still
        /// produces a disconnect notification and no removal.
        /// </summary>
        private void removeWorker(string sckId)
        {
            try
            {
                disconnectNotify(sckId);
            }
            catch { }

            finally
            {
                try
                {
                    lock (_workerScks.SyncRoot)
                    {
                        int idx = _workerScks.IndexOfKey(sckId);
                        if (idx >= 0)  //already in liste
                        {
                            Socket sck = (Socket)_workerScks.GetByIndex(idx);
                            // Throws SocketException if the peer is already disconnected; the
                            // catch logs it and the finally still removes the entry.
                            sck.Shutdown(SocketShutdown.Both);
                            sck.Close(1); // wait 1 Second
                        }
                    }
                }
                catch (Exception ex)
                {
                    string sm = string.Format("Exception in SocketServer.removeWorker:{0}", ex.Message);
                    _ErrLog(sm);
                }
                finally
                {
                    lock (_workerScks.SyncRoot)
                    {
                        int idx = _workerScks.IndexOfKey(sckId);
                        if (idx >= 0)
                            _workerScks.RemoveAt(idx);
                    }
                }
            }
        }

        /// <summary>
        /// Removes workers one at a time by the first key until the list is empty; each
        /// removeWorker deletes its entry in a finally, so the loop always shrinks. Closing
        /// _mainSocket afterwards ends the pending accept with ObjectDisposedException.
        /// </summary>
        private void CloseAllSockets()
        {
            // Records which stage was running, for the error message.
            string key = "init";
            try
            {
                // Count is read without the lock; a client accepted during the loop is also
                // removed.
                while (_workerScks.Count > 0)
                {
                    try
                    {
                        key = "_workerScks[0]";
                        removeWorker((string)_workerScks.GetKey(0));
                    }
                    catch (SocketException se)
                    {
                        string sm = string.Format("SocketServer.CloseAllSockets({0}): SocketError {1} {2}", key, se.ErrorCode, se.Message);
                        _ErrLog(sm);
                    }
                    catch (Exception ex)
                    {
                        string sm = string.Format("SocketServer.removeWorker:{0}", ex.Message);
                        _ErrLog(sm);
                    }
                }

                // Null when a constructor failed before the socket was created, for example in the
                // endpoint lookup.
                if (_mainSocket != null)
                {
                    key = "_mainSocket";
                    _mainSocket.Close(1);
                }
            }
            catch (Exception ex)
            {
                string sm = string.Format("SocketServer.CloseAllSockets: Error {0}", ex.Message);
                _ErrLog(sm);
            }
        }
    }
}
