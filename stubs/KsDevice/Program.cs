// STAND-IN: this console program stands in for the knock-down target controller (the device),
// which can't be had here. It is no rebuild of the device: it keeps mode, menu, five plates and
// the series clock as the protocol in ../../README.md says, so that CommanderKS can run against it.
// Standard input plays the shooter: "hit <plate>", "error <text>", "msg <text>", "quit".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Klappscheibe;
using lanvivan.Lib;

namespace KsDevice
{
    class Program
    {
        const double DuellRed = 7, DuellGreen = 3;
        const int DuellWindows = 5;

        static readonly object sync = new object();
        static SocketServer server;
        static Dictionary<string, string> pending = new Dictionary<string, string>();
        static ksMode mode = ksMode.STANDBY;
        static ksMenu menu = ksMenu.m10s;
        static bool[] down = { true, true, true, true, true };
        static bool running;
        static DateTime clockStart;     // GREEN, or RED in the duel menu
        static Timer endTimer;

        static void Main(string[] args)
        {
            string portdesc = args.Length > 0 ? args[0] : "IP:127.0.0.1:8000";
            server = new SocketServer(portdesc, true, false);
            server.onErrLog += (s, m) => Console.WriteLine("error: " + m);
            server.onClientConnect += (s, id) => { lock (sync) server.SocketSend(id, State("MODE") + "\n"); };
            server.onDataReceived += Received;
            Console.WriteLine("KsDevice listening on " + portdesc);

            string input;
            while ((input = Console.ReadLine()) != null)
            {
                string[] f = input.Trim().Split(new[] { ' ' }, 2);
                string arg = f.Length > 1 ? f[1] : "";
                lock (sync)
                {
                    if (f[0] == "quit") break;
                    else if (f[0] == "hit") Hit(int.Parse(arg));
                    else if (f[0] == "error") Send("ERR " + arg);
                    else if (f[0] == "msg") Send("MSG " + arg);
                }
            }
            server.Shutdown();
        }

        static void Received(object sender, string id, string text)
        {
            lock (sync)
            {
                string buffer;
                pending.TryGetValue(id, out buffer);
                buffer += text;
                int end;
                while ((end = buffer.IndexOf('\n')) >= 0)
                {
                    Command(buffer.Substring(0, end).TrimEnd('\r').Split(' '));
                    buffer = buffer.Substring(end + 1);
                }
                pending[id] = buffer;
            }
        }

        static void Command(string[] f)
        {
            Console.WriteLine("<- " + string.Join(" ", f));
            switch (f[0])
            {
                case "MENU":
                    StopSeries();
                    menu = (ksMenu)int.Parse(f[1]);
                    mode = ksMode.MENU;
                    Send(State("MENU"));
                    break;
                case "RED":
                    StopSeries();
                    for (int i = 0; i < down.Length; i++) down[i] = false;
                    mode = ksMode.STARTING;
                    Send(State("STARTING"));
                    if (menu == ksMenu.mDuell)
                        StartClock(DuellWindows * (DuellRed + DuellGreen));
                    break;
                case "GREEN":
                    mode = ksMode.SHOOTING;
                    Send(State("START"));
                    StartClock(TimeLimit());
                    break;
                case "RESET":
                    StopSeries();
                    mode = ksMode.STANDBY;
                    Send(State("MODE"));
                    break;
                case "TEST":
                    StopSeries();
                    mode = ksMode.TEST;
                    Send(State("MODE"));
                    break;
            }
        }

        /// <summary>Seconds a series may last; 0 is no limit.</summary>
        static double TimeLimit()
        {
            switch (menu)
            {
                case ksMenu.m10s: return 10;
                case ksMenu.m8s: return 8;
                case ksMenu.m6s: return 6;
                case ksMenu.m4s: return 4;
                case ksMenu.m30s: return 30;
                default: return 0;
            }
        }

        static void StartClock(double seconds)
        {
            running = true;
            clockStart = DateTime.Now;
            if (seconds > 0)
                endTimer = new Timer(_ => { lock (sync) if (running) End(); }, null, TimeSpan.FromSeconds(seconds), Timeout.InfiniteTimeSpan);
        }

        static void StopSeries()
        {
            running = false;
            if (endTimer != null) endTimer.Dispose();
            endTimer = null;
            for (int i = 0; i < down.Length; i++) down[i] = true;
        }

        static void End()
        {
            StopSeries();
            mode = ksMode.STANDBY;
            Send(State("END"));
        }

        static void Hit(int plate)
        {
            if (!running || plate < 1 || plate > down.Length || down[plate - 1]) return;
            down[plate - 1] = true;

            double seconds = (DateTime.Now - clockStart).TotalSeconds;
            bool late;
            if (menu == ksMenu.mDuell)
            {
                // Windows of DuellGreen seconds after each DuellRed; seconds count from the window's start.
                int window = Math.Max(0, (int)Math.Floor((seconds - DuellRed) / (DuellRed + DuellGreen)));
                seconds -= DuellRed + window * (DuellRed + DuellGreen);
                late = seconds < 0 || seconds > DuellGreen;
            }
            else
            {
                double limit = TimeLimit();
                late = limit > 0 && seconds > limit;
            }
            Send(string.Format(CultureInfo.InvariantCulture, "SHOT {0} {1:0.00} {2}", plate, seconds, late ? 1 : 0));
            if (down.All(d => d)) End();
        }

        static string State(string word)
        {
            return string.Format("{0} {1} {2}", word, (int)mode, (int)menu);
        }

        static void Send(string line)
        {
            Console.WriteLine("-> " + line);
            server.SocketSend(line + "\n");
        }
    }
}
