using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using lanvivan.Lib;
using Xunit;

namespace CommanderKS.Tests
{
    /// <summary>A device for the tests: a SocketServer on 127.0.0.1 that records the lines it gets.</summary>
    public sealed class Device : IDisposable
    {
        public readonly string Desc = FreePortDesc();
        private readonly SocketServer _server;
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();
        private string _pending = "";

        public Device()
        {
            _server = new SocketServer(Desc, true, false);
            _server.onDataReceived += (s, id, text) =>
            {
                lock (_lines)
                {
                    _pending += text;
                    int end;
                    while ((end = _pending.IndexOf('\n')) >= 0)
                    {
                        _lines.Add(_pending.Substring(0, end));
                        _pending = _pending.Substring(end + 1);
                    }
                }
            };
        }

        public static string FreePortDesc()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return "IP:127.0.0.1:" + port;
        }

        public bool Connected => _server.WorkerCount > 0;

        /// <summary>Sends raw text; lines need their own '\n'.</summary>
        public void Write(string text) => _server.SocketSend(text);

        public void Send(params string[] lines)
        {
            foreach (string line in lines) Write(line + "\n");
        }

        /// <summary>The next line the program sent, pumping the UI while waiting.</summary>
        public string Next()
        {
            string line = null;
            Ui.Until(() => _lines.TryTake(out line));
            return line;
        }

        public void Expect(params string[] lines)
        {
            foreach (string line in lines) Assert.Equal(line, Next());
        }

        public bool Idle()
        {
            Ui.Pump(300);
            return _lines.Count == 0;
        }

        public void Dispose() => _server.Shutdown();
    }

    public static class Ui
    {
        public static void Pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public static void Until(Func<bool> condition, int ms = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Runs action and hands a modal dialog it opens to handle (default: close it); tells
        /// whether one opened.
        /// </summary>
        public static bool Dialog(Action action, Action<Form> handle = null)
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 100 };
            bool opened = false;
            t.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Visible);
                if (dialog == null || opened) return;
                opened = true;
                t.Stop();
                (handle ?? (f => f.Close()))(dialog);
            };
            t.Start();
            action();
            t.Stop();
            return opened;
        }

        /// <summary>Runs action, expecting a MessageBox; returns its text and closes it.</summary>
        public static string MessageBoxText(Action action)
        {
            string text = null;
            Assert.True(Dialog(action, box =>
            {
                text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                box.Close();
            }), "no message box");
            return text;
        }
    }

    /// <summary>
    /// frmMono as Program creates it, reading its own copy of CommanderKS.ini, and connected to a
    /// Device unless the INI says otherwise.
    /// </summary>
    public sealed class App : IDisposable
    {
        public readonly string IniFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
        public readonly Device Device;
        public frmMono Form;

        public App(Action<List<string>> editIni = null, string[] args = null, bool withDevice = true)
        {
            List<string> ini = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CommanderKS.ini")).ToList();
            if (withDevice)
            {
                Device = new Device();
                ini = ini.Select(l => l.StartsWith("DEVICE1=") ? "DEVICE1=" + Device.Desc : l).ToList();
            }
            editIni?.Invoke(ini);
            File.WriteAllLines(IniFile, ini);
            Ini.Instance.Context = "";
            Ini.Instance.Filename = IniFile;
            Start(args ?? new string[0]);
            if (withDevice)
            {
                Ui.Until(() => Device.Connected);
                Ui.Pump(200);
            }
        }

        public void Start(string[] args)
        {
            Form = new frmMono(args);
            Form.Show();
            Call("frmMono_Activated", Form, EventArgs.Empty);
        }

        public ShooterPanel Panel => Get<ShooterPanel>("shooterPanel1");

        public T Get<T>(string name)
        {
            return (T)Field(name).GetValue(Form);
        }

        public void Set(string name, object value) => Field(name).SetValue(Form, value);

        public void Call(string method, params object[] args)
        {
            try
            {
                typeof(frmMono).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public void Click(string button) => Call(button + "_Click", null, EventArgs.Empty);

        /// <summary>Moves the series clock to the given second and runs that step of the schedule.</summary>
        public void At(double second)
        {
            Set("_timeBase", DateTime.Now.AddSeconds(-second - 0.3));
            Call("tmrSekunde_Tick", null, EventArgs.Empty);
            Ui.Pump(100);
        }

        public string Label(string name) => Get<Control>(name).Text;

        private static FieldInfo Field(string name)
        {
            return typeof(frmMono).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
            Device?.Dispose();
            File.Delete(IniFile);
        }
    }
}
