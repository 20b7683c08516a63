/*
 * UI and protocol tests for the program. They cover start-up from the ini file, start-up without a
 * reachable device, mode selection through the device, reset and lamp test, changing the shooter,
 * keeping the hole diameter, status messages, the KSLAN line parser, and scoring in the shooter
 * panel. Edit rewrites ini keys before App starts the form, and most tests then talk to the device
 * double through App.Device.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Klappscheibe;
using Shooting;
using Xunit;

namespace CommanderKS.Tests.Program
{
    public class ProgramTests
    {
        /// <summary>
        /// Returns an ini editor that replaces, for each "KEY=value", the first line starting with
        /// "KEY=". The key must already exist, since FindIndex returns -1 for a missing one and the
        /// assignment then throws.
        /// </summary>
        private static Action<List<string>> Edit(params string[] keys)
        {
            return ini =>
            {
                foreach (string key in keys)
                {
                    // The prefix keeps the '=', so "COUNT=" cannot match a longer key that only
                    // begins with COUNT.
                    string name = key.Substring(0, key.IndexOf('=') + 1);
                    int i = ini.FindIndex(l => l.StartsWith(name));
                    ini[i] = key;
                }
            };
        }

        [Fact]
        public void Start_ReadsIniShowsActualShooterAndConnects()
        {
            // ACTUAL=2 picks the second shooter of the ini, Beispiel Anna.
            using (App app = new App(Edit("ACTUAL=2", "FULLSCREEN=true")))
            {
                Assert.Equal("Beispiel Anna", app.Panel.Shooter.Name);
                // The panel's first control carries the shooter's display text.
                Assert.Equal(app.Panel.Shooter.ToString(), app.Panel.Controls[0].Text);
                // A second form created after the FULLSCREEN edit opens maximized.
                using (frmMono fullscreen = new frmMono(new string[0]))
                    Assert.Equal(FormWindowState.Maximized, fullscreen.WindowState);
                // With the device double attached, no error is shown at start.
                Assert.False(app.Get<Label>("lblFehler").Visible);
            }
        }

        [Theory]
        [InlineData("COUNT=1")]
        [InlineData("COUNT=0")]
        public void Start_WithoutDevice_ShowsErrorAndWeiter(string devices)
        {
            Action<List<string>> edit = ini =>
            {
                // The serial port is pointed at a path that does not exist and DEVICE1 at a free
                // port, so neither connection can succeed.
                Edit("COMPORT=/nonexistent/ttyKS", "DEVICE1=" + Device.FreePortDesc())(ini);
                // The last COUNT= line is replaced, since Edit would only change the first one.
                ini[ini.FindLastIndex(l => l.StartsWith("COUNT="))] = devices;
            };
            using (App app = new App(edit, withDevice: false))
            {
                Ui.Until(() => app.Get<Label>("lblFehler").Visible);
                Assert.True(app.Get<Button>("btnRetry").Visible);
                // With COUNT=0 the error names the serial port; with COUNT=1 it names 127.0.0.1.
                Assert.Contains(devices == "COUNT=0" ? "/nonexistent/ttyKS" : "127.0.0.1", app.Label("lblFehler"));
            }
        }

        [Fact]
        public void ModeSelection_GoesToDeviceAndFollowsItsAnswer()
        {
            using (App app = new App())
            {
                // Series and a shot are filled in first, to show that a mode change clears them.
                app.Panel.CreateSeries(true);
                app.Panel.Resultat.AddShot(new Shot(1, 1f, true));
                // The click only sends MENU 4. The radio button is checked once the device answers
                // with MENU 3 4.
                app.Click("mm4s");
                app.Device.Expect("MENU 4");
                app.Device.Send("MENU 3 4");
                Ui.Until(() => app.Get<RadioButton>("mm4s").Checked);
                Assert.Equal(4, app.Get<int>("_schiesszeit"));
                Assert.Empty(app.Panel.Serien);
                Assert.Empty(app.Panel.Resultat.Shots);

                // A MODE line from the device also switches mode. The unlimited mode sets a
                // shooting time of 60 and shows the Next-Serie button.
                app.Device.Send("MODE 0 7");
                Ui.Until(() => app.Get<RadioButton>("mmUnbegrenzt").Checked);
                Assert.Equal(60, app.Get<int>("_schiesszeit"));
                Assert.True(app.Get<Button>("btnNextSerie").Visible);

                // Outside standby the mode buttons send nothing.
                app.Click("btnStartWettk");
                app.Device.Expect("RESET");
                // mm6s is clicked during the match, and the device stays idle.
                app.Click("mm6s");
                Assert.True(app.Device.Idle());
            }
        }

        [Fact]
        public void ResetAndLampentest_ReachTheDevice()
        {
            using (App app = new App())
            {
                app.Click("btnTest");
                app.Device.Expect("TEST");
                // After the lamp test, Start does nothing: no RESET is sent and no series are
                // created.
                app.Click("btnStartWettk");
                Assert.True(app.Device.Idle());
                Assert.Empty(app.Panel.Serien);

                // Reset sends RESET and stops the second timer. Start then works and creates Probe
                // plus six series.
                app.Click("btnReset");
                app.Device.Expect("RESET");
                Assert.False(app.Get<System.Windows.Forms.Timer>("tmrSekunde").Enabled);
                app.Click("btnStartWettk");
                app.Device.Expect("RESET");
                Assert.Equal(7, app.Panel.Serien.Count);

                // Reset during a match also empties the series and the command label.
                app.Click("btnReset");
                app.Device.Expect("RESET");
                Assert.Empty(app.Panel.Serien);
                Assert.Equal("", app.Label("lblKommando"));
            }
        }

        [Fact]
        public void ChangeShooter_ShowsChoiceAndWritesActual()
        {
            using (App app = new App())
            {
                Control name = app.Panel.Controls[0];
                // OnClick is protected, so it is invoked by reflection to open the shooter choice.
                Action click = () => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(name, new object[] { EventArgs.Empty });

                Assert.True(Ui.Dialog(click, dialog =>
                {
                    ListBox list = dialog.Controls.OfType<ListBox>().Single();
                    // The ini lists three shooters, and the current one is preselected at index 0.
                    Assert.Equal(3, list.Items.Count);
                    Assert.Equal(0, list.SelectedIndex);
                    // Index 2 is written back as ACTUAL=3, one-based.
                    list.SelectedIndex = 2;
                    dialog.DialogResult = DialogResult.OK;
                }));
                Assert.Equal("Probst Karl", app.Panel.Shooter.Name);
                Assert.Equal("Probst Karl, SV'55", name.Text);
                Assert.Contains(File.ReadAllLines(app.IniFile), l => l.StartsWith("ACTUAL=3"));

                // Cancel leaves the shooter unchanged.
                Assert.True(Ui.Dialog(click, dialog => dialog.DialogResult = DialogResult.Cancel));
                Assert.Equal("Probst Karl", app.Panel.Shooter.Name);
            }
        }

        [Fact]
        public void HoleDiameter_IsKeptInTheIniFile()
        {
            using (App app = new App())
            {
                // Checking the radio button writes the ini at once, with no separate save.
                app.Get<RadioButton>("rdb30mm").Checked = true;
                Assert.Contains(File.ReadAllLines(app.IniFile), l => l.StartsWith("LOCHDURCHMESSER=30"));
                Assert.Equal(30, app.Get<int>("lochDurchmesser"));

                // A fresh start reads the value back into both the radio button and the field.
                app.Form.Close();
                app.Start(new string[0]);
                Assert.True(app.Get<RadioButton>("rdb30mm").Checked);
                Assert.Equal(30, app.Get<int>("lochDurchmesser"));
            }
        }

        [Fact]
        public void DeviceMessage_ShowsInStatusBar()
        {
            using (App app = new App())
            {
                // The MSG text, without its prefix, goes to the status bar.
                app.Device.Send("MSG Scheibe 3 klemmt");
                Ui.Until(() => app.Get<ToolStripStatusLabel>("tslStatus").Text == "Scheibe 3 klemmt");
            }
        }

        [Fact]
        public void KSLAN_JoinsLinesSplitAcrossReceives()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The German culture uses a decimal comma. Reading "1.25" as 1.25 proves the parser
            // does not use the current culture, and the finally block restores the culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Control owner = new Control();
            owner.CreateControl();
            using (Device device = new Device())
            try
            {
                KSLAN link = new KSLAN(owner);
                List<string> got = new List<string>();
                link.OnShot += (s, plate, seconds, late) => got.Add(string.Format(CultureInfo.InvariantCulture, "shot {0} {1} {2}", plate, seconds, late));
                link.OnMessage += (s, msg) => got.Add("msg " + msg);
                link.OnError += (s, msg) => got.Add("error " + msg);
                link.OnStart += (s, mode, menu) => got.Add("start " + mode + " " + menu);
                link.OnReset += (s, mode, menu) => got.Add("reset " + mode + " " + menu);
                link.ConnectEthernet(device.Desc);
                Ui.Until(() => device.Connected);

                // A partial line raises no event, even after 200 ms of message pumping.
                device.Write("SHOT 2 1.");
                Ui.Pump(200);
                Assert.Empty(got);
                // The rest of the shot arrives here with "\r\n", and the next line ends with a
                // bare "\n". Both endings complete a line.
                device.Write("25 0\r\nMSG a b");
                device.Write("\nSHOT 5 3.5 1\nSTART 5 4\nERR Reset failed: Klemmer 3\n");
                // Five events come from the received lines. Reset below adds the sixth, repeating
                // the mode and menu last reported by START.
                Ui.Until(() => got.Count == 5);
                link.Reset();
                device.Expect("RESET");

                // The late flag 1 becomes True, and START 5 4 is reported as mode SHOOTING with
                // menu m4s.
                Assert.Equal(new[] { "shot 2 1.25 False", "msg a b", "shot 5 3.5 True", "start SHOOTING m4s",
                    "error Reset failed: Klemmer 3", "reset SHOOTING m4s" }, got);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ShooterPanel_ScoresSeriesFillsMissesAndDropsEndedSeries()
        {
            using (App app = new App())
            {
                ShooterPanel panel = app.Panel;
                List<int> seriesLeftAtEnd = new List<int>();
                // Records how many series are left at the moment each END is handled.
                panel.OnEnd += (s, mode, menu) => seriesLeftAtEnd.Add(panel.Serien.Count);
                panel.CreateSeries(true);
                // True adds the Probe series numbered 0 ahead of series 1 to 6.
                Assert.Equal(new[] { "Probe", "Serie 1", "Serie 2", "Serie 3", "Serie 4", "Serie 5", "Serie 6" }, panel.Serien.Select(s => s.Name));
                Assert.Equal(Enumerable.Range(0, 7), panel.Serien.Select(s => s.Nr));
                Assert.Same(panel.Shooter, panel.Resultat.Shooter);

                app.Device.Send("SHOT 1 1.00 0", "END 0 1");
                Ui.Until(() => seriesLeftAtEnd.Count == 1);
                // Ending practice drops Probe and leaves six series. Practice hits are not added
                // to the result.
                Assert.Equal(6, seriesLeftAtEnd[0]);
                Assert.Empty(panel.Resultat.Shots);

                app.Device.Send("SHOT 2 1.50 0", "SHOT 3 12.50 1", "END 0 1");
                Ui.Until(() => seriesLeftAtEnd.Count == 2);
                // The late shot on plate 3 scores 0 and is marked invalid but keeps its
                // 12.5-second time. The three missing plates are added as zero-value, zero-time,
                // invalid shots.
                Assert.Equal(new[] { 1f, 0f, 0f, 0f, 0f }, panel.Resultat.Shots.Select(s => s.Value));
                Assert.Equal(new[] { 1.5f, 12.5f, 0f, 0f, 0f }, panel.Resultat.Shots.Select(s => s.Time));
                Assert.Equal(new[] { true, false, false, false, false }, panel.Resultat.Shots.Select(s => s.Valid));
                // The ended Serie 1 is removed, so Serie 2 moves to the front.
                Assert.Equal("Serie 2", panel.Serien[0].Name);

                panel.ClearAll();
                Assert.Empty(panel.Serien);
                Assert.Empty(panel.Resultat.Shots);

                // The graph draws the hits of a result that has no series as well.
                Result plain = new Result(panel.Shooter, 5, 0);
                plain.AddShot(new Shot(1, 2f, true));
                TimingGraph graph = new TimingGraph();
                // The graph is cleared to a range of 10 before the hits are drawn.
                graph.Clear(10);
                graph.ShowTreffer(plain);
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(graph.Width, graph.Height))
                {
                    graph.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, graph.Width, graph.Height));
                    // A pixel inside the drawn hit must be yellowish: red and green above 200,
                    // blue below 100. On failure the message shows the actual colour.
                    System.Drawing.Color hit = bmp.GetPixel(74, 9);
                    Assert.True(hit.R > 200 && hit.G > 200 && hit.B < 100, hit.ToString());
                }
            }
        }
    }
}
