/*
 * Links the program to a target controller over a socket client or a serial port, sends ASCII
 * command lines and turns its newline-terminated answers into events. Incoming data from either
 * transport goes through Post onto the owner control's thread, is buffered in Receive until a
 * whole line is present, and is then dispatched by HandleLine on its first word. SHOT, MSG and ERR
 * carry their own payload. Other answers with at least three fields first update the stored mode
 * and menu, then raise the matching event. Commands only reach the device after ConnectEthernet or
 * ConnectSerial has succeeded.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Klappscheibe;
using lanvivan.Lib;

namespace CommanderKS
{
    public delegate void EvtChangeShooter();

    /// <summary>
    /// Link to the target controller over Ethernet (SocketClient) or a serial line. Commands and
    /// answers are ASCII lines ending in '\n'; the events are raised on the thread of the control
    /// handed to the constructor.
    /// </summary>
    public class KSLAN
    {
        public event EvtShot OnShot;
        public event EvtError OnError;
        public event EvtMessage OnMessage;
        public event EvtModeChanged OnModeChanged;
        public event EvtMenuChanged OnMenuChanged;
        public event EvtStarting OnStarting;
        public event EvtStart OnStart;
        public event EvtEnd OnEnd;
        public event EvtReset OnReset;

        private Control _owner;
        private SocketClient _client;
        private SerialPort _serial;
        private StringBuilder _received = new StringBuilder();
        private ksMode _mode = ksMode.STANDBY;
        private ksMenu _menu = ksMenu.m10s;

        public KSLAN(Control owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Selects the device's menu; the device answers with MENU, which raises OnMenuChanged.
        /// </summary>
        public ksMenu MenuMode
        {
            // The enum's numeric value is sent, e.g. ksMenu.m6s becomes "MENU 3".
            set { Send(string.Format("MENU {0}", (int)value)); }
        }

        public void StartRed()
        {
            Send("RED");
        }

        public void StartGreen()
        {
            Send("GREEN");
        }

        public void Lampentest()
        {
            Send("TEST");
        }

        public void Reset()
        {
            Send("RESET");
            // OnReset fires at once, without waiting for an answer, using the last mode and menu
            // taken from device answers; it fires even when Send dropped the command.
            if (OnReset != null) OnReset(this, _mode, _menu);
        }

        /// <param name="url">as [DEVICES] DEVICE1, e.g. IP:127.0.0.1:8000</param>
        public void ConnectEthernet(string url)
        {
            string reason = null;
            try
            {
                _client = new SocketClient(true, url);
                // Received text is posted so that Receive, its buffer and every event handler run
                // on the owner control's thread.
                _client.onDataReceived += (sender, msg) => Post(() => Receive(msg));
                _client.onErrLog += (sender, msg) =>
                {
                    // While connecting, errors are only recorded here so the failure message below
                    // can include them; after the connection is up they are raised as OnError.
                    reason = msg;
                    if (_client.IsConnected) Post(() => RaiseError(msg));
                };
                // Success returns quietly; a false result or an exception falls through to one
                // OnError raised on the caller's thread.
                if (_client.Connect()) return;
            }
            catch (Exception ex)
            {
                reason = ex.Message;
            }
            RaiseError(string.Format("Keine Verbindung zu {0}: {1}", url, reason));
        }

        /// <summary>
        /// Opens [CONFIG] COMPORT (default COM1) with 9600 8N1. Mono raises no DataReceived, so a
        /// background thread reads the line.
        /// </summary>
        public void ConnectSerial()
        {
            string port = Ini.Instance.GetString("[CONFIG]", "COMPORT", "COM1");
            try
            {
                _serial = new SerialPort(port, 9600, Parity.None, 8, StopBits.One);
                _serial.Open();
                Thread reader = new Thread(ReadSerial);
                reader.IsBackground = true;
                reader.Start();
            }
            catch (Exception ex)
            {
                // Clearing the field makes Send treat the serial link as absent.
                _serial = null;
                RaiseError(string.Format("Keine Verbindung zu {0}: {1}", port, ex.Message));
            }
        }

        private void ReadSerial()
        {
            byte[] buffer = new byte[256];
            try
            {
                int n;
                // Read blocks until bytes arrive and a result of 0 ends the loop; an exception,
                // e.g. from a closed port, is reported through OnError on the owner thread.
                while ((n = _serial.BaseStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    string text = Encoding.ASCII.GetString(buffer, 0, n);
                    // text is declared inside the loop, so each posted closure keeps its own
                    // chunk.
                    Post(() => Receive(text));
                }
            }
            catch (Exception ex)
            {
                Post(() => RaiseError(ex.Message));
            }
        }

        /// <summary>
        /// Commands while not connected are dropped.
        /// </summary>
        private void Send(string line)
        {
            // The socket client takes precedence when both transports are set.
            line += "\n";
            if (_client != null)
                _client.Send(line);
            else if (_serial != null && _serial.IsOpen)
                _serial.Write(line);
        }

        private void Post(Action action)
        {
            // BeginInvoke queues the action on the owner's message loop; on the owner thread
            // itself the action runs immediately.
            if (_owner.InvokeRequired)
                _owner.BeginInvoke(action);
            else
                action();
        }

        /// <summary>
        /// Lines may arrive split across receives: text is kept until its '\n' has come.
        /// </summary>
        private void Receive(string text)
        {
            _received.Append(text);
            int end;
            // E.g. a buffer holding "MODE 5 1\r\nSH" yields the line "MODE 5 1" and keeps "SH" for
            // the next chunk.
            while ((end = _received.ToString().IndexOf('\n')) >= 0)
            {
                string line = _received.ToString(0, end).TrimEnd('\r');
                _received.Remove(0, end + 1);
                HandleLine(line);
            }
        }

        private void HandleLine(string line)
        {
            string[] f = line.Split(' ');
            // rest is everything after the first word and its space: "MSG Hallo Welt" gives "Hallo
            // Welt", a bare "MSG" gives "".
            string rest = line.Length > f[0].Length ? line.Substring(f[0].Length + 1) : "";
            switch (f[0])
            {
                case "SHOT":
                    if (OnShot != null)
                        OnShot(this, int.Parse(f[1]), double.Parse(f[2], CultureInfo.InvariantCulture), f[3] == "1");
                    return;
                case "MSG":
                    if (OnMessage != null) OnMessage(this, rest);
                    return;
                case "ERR":
                    RaiseError(rest);
                    return;
            }

            // Unknown lines with fewer than three fields are ignored.
            if (f.Length < 3) return;
            // Mode and menu are stored for any line with three or more fields, even if its first
            // word matches no case below; e.g. "MENU 3 2" stores MENU and m8s.
            _mode = (ksMode)int.Parse(f[1]);
            _menu = (ksMenu)int.Parse(f[2]);
            switch (f[0])
            {
                case "MODE":
                    if (OnModeChanged != null) OnModeChanged(this, _mode, _menu);
                    break;
                case "MENU":
                    if (OnMenuChanged != null) OnMenuChanged(this, _mode, _menu);
                    break;
                case "STARTING":
                    if (OnStarting != null) OnStarting(this, _mode, _menu);
                    break;
                case "START":
                    if (OnStart != null) OnStart(this, _mode, _menu);
                    break;
                case "END":
                    if (OnEnd != null) OnEnd(this, _mode, _menu);
                    break;
            }
        }

        private void RaiseError(string msg)
        {
            if (OnError != null) OnError(this, msg);
        }
    }

}//namespace
