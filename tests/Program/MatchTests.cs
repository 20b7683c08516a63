/*
 * UI tests that run the main form through whole matches against the device double held by App.
 * Each test clicks buttons, expects the commands the form sends (RESET, RED, GREEN), feeds back
 * SHOT, END, MENU and ERR lines, and then checks labels, private fields and the shooter panel's
 * result. The Series helper fixes the timing of one series: ATTENTION with RED after At(60), START
 * with GREEN after At(67), then hits, END and STOP at the menu's stop mark. The tests cover a
 * practice series plus six series, load-time and test-mode offsets, the duel and open menus,
 * pausing on a device error, and printing.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Shooting;
using Xunit;

namespace CommanderKS.Tests.Program
{
    public class MatchTests
    {
        /// <summary>One series of a timed menu: ATTENTION, START, the device's hits and END, STOP.</summary>
        private static void Series(App app, int stop, params string[] hits)
        {
            app.At(60);
            Assert.Equal("ATTENTION", app.Label("lblKommando"));
            app.Device.Expect("RED");
            app.At(67);
            Assert.Equal("START", app.Label("lblKommando"));
            app.Device.Expect("GREEN");
            // Remembered before the hits so the wait after END can confirm that the panel dropped
            // exactly the finished series.
            int series = app.Panel.Serien.Count;
            // Each hit line is "SHOT plate seconds late-flag", as the KSLAN parser test confirms.
            app.Device.Send(hits);
            app.Device.Send("END 0 1");
            Ui.Until(() => app.Panel.Serien.Count == series - 1);
            app.At(stop);
            Assert.Equal("STOP", app.Label("lblKommando"));
        }

        /// <summary>Starts the match without a practice series and runs it to ATTENTION.</summary>
        private static void StartToAttention(App app)
        {
            // With practice off, the first series loaded is Serie 1, not Probe.
            app.Get<CheckBox>("chkProbe").Checked = false;
            app.Click("btnStartWettk");
            app.Device.Expect("RESET");
            app.At(60);
            app.Device.Expect("RED");
        }

        [Fact]
        public void Match_RunsProbeAndSixSeriesThenResetsTheDevice()
        {
            using (App app = new App())
            {
                // Practice is left at its default, so Probe loads first.
                app.Click("btnStartWettk");
                app.Device.Expect("RESET");
                Assert.True(app.Get<Timer>("tmrSekunde").Enabled);
                Assert.Equal("load (Probe) ...", app.Label("lblKommando"));

                // The practice series hits only plate 1, and none of its shots reach the result
                // totals checked at the end.
                Series(app, 77, "SHOT 1 2.00 0");
                for (int nr = 1; nr <= 6; nr++)
                {
                    // The next series starts inside this tick; the stopwatch shows it from 00:00.
                    app.Set("_timeBase", DateTime.Now.AddSeconds(-93.3));
                    // The tick handler is called directly, so the transition happens at once
                    // instead of on the running one-second timer.
                    app.Call("tmrSekunde_Tick", null, EventArgs.Empty);
                    Assert.Equal("00:00", app.Label("lblStopwatch"));
                    app.Device.Expect("RESET");
                    Assert.Equal(string.Format("load (Serie {0}) ...", nr), app.Label("lblKommando"));
                    // Plates 1 and 4 are hit in every series.
                    Series(app, 77, "SHOT 1 2.00 0", "SHOT 4 3.25 0");
                    // The timing graph must hold the very same Resultat object as the panel, read
                    // through its private field, so it draws live hits.
                    Assert.Same(app.Panel.Resultat, app.Get<TimingGraph>("timingGraph").GetType()
                        .GetField("_resultat", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .GetValue(app.Get<TimingGraph>("timingGraph")));
                }
                app.At(93);
                app.Device.Expect("RESET");
                Assert.Empty(app.Panel.Serien);
                // The 30 shots are six series of five plates, and practice is excluded. The total
                // is 6 series × 2 hits = 12.
                Assert.Equal(30, app.Panel.Resultat.ShotCount);
                Assert.Equal(12f, app.Panel.Resultat.Total);
                // In the last series, hits on plates 1 and 4 are stored first in arrival order,
                // and the three missing shots are filled in as zeros after them.
                Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, app.Panel.Resultat.Shots.Skip(25).Select(s => s.Value));
            }
        }

        [Theory]
        [InlineData(false, false, 0)]
        [InlineData(false, true, 20)]
        [InlineData(true, false, 50)]
        public void LoadTime_AndTestMode_ShiftTheClock(bool testMode, bool forty, int shift)
        {
            // Passing "test" as the argument turns on test mode.
            using (App app = new App(args: testMode ? new[] { "test" } : null))
            {
                // Checking rdb40Sekunden selects the 40-second load time.
                app.Get<RadioButton>("rdb40Sekunden").Checked = forty;
                app.Get<CheckBox>("chkProbe").Checked = false;
                app.Click("btnStartWettk");
                Assert.Equal("load (Serie 1) ...", app.Label("lblKommando"));
                app.At(1);
                // The elapsed time since _timeBase exceeds 1 second by the shift: 0 by default, 20
                // with 40-second loading, 50 in test mode. The range of one extra second absorbs
                // timer delay.
                double seconds = (DateTime.Now - app.Get<DateTime>("_timeBase")).TotalSeconds;
                Assert.InRange(seconds, shift + 1, shift + 2);
            }
        }

        [Fact]
        public void Duel_RunsSevenThreePhasesAndScoresLateHitsAsMisses()
        {
            using (App app = new App())
            {
                // The device's MENU answer selects the duel button, and with it a shooting time of
                // 3 seconds.
                app.Device.Send("MENU 3 6");
                Ui.Until(() => app.Get<RadioButton>("mmDuell").Checked);
                Assert.Equal(3, app.Get<int>("_schiesszeit"));
                StartToAttention(app);
                // Each duel phase takes 10 seconds: 3 seconds of shooting labelled "-n-", then 7
                // seconds labelled "prep (n+1)". Phase 5 starts at 67 + 4×10 = 107.
                app.At(67);
                Assert.Equal("-1-", app.Label("lblKommando"));
                app.At(70);
                Assert.Equal("prep (2)", app.Label("lblKommando"));
                app.At(107);
                Assert.Equal("-5-", app.Label("lblKommando"));
                // The phase changes send nothing to the device.
                Assert.True(app.Device.Idle());

                // Plate 2 hits in time. Plate 3 carries the late flag and scores 0, like the three
                // missing plates.
                app.Device.Send("SHOT 2 1.20 0", "SHOT 3 4.50 1", "END 0 6");
                Ui.Until(() => app.Panel.Serien.Count == 5);
                Assert.Equal(new[] { 1f, 0f, 0f, 0f, 0f }, app.Panel.Resultat.Shots.Select(s => s.Value));
                // STOP comes 3 seconds after phase 5 starts. The next series loads 16 seconds
                // later at 126, the same gap as from 77 to 93 in the standard menu.
                app.At(110);
                Assert.Equal("STOP", app.Label("lblKommando"));
                app.At(126);
                app.Device.Expect("RESET");
                Assert.Equal("load (Serie 2) ...", app.Label("lblKommando"));
            }
        }

        [Fact]
        public void OpenMode_HasNoStopAndNextSerieStartsTheNext()
        {
            using (App app = new App())
            {
                // MENU 3 7 selects open mode, which shows the Next-Serie button.
                app.Device.Send("MENU 3 7");
                Ui.Until(() => app.Get<Button>("btnNextSerie").Visible);
                StartToAttention(app);
                app.At(67);
                app.Device.Expect("GREEN");
                // At 130 the label still reads START, because open mode has no STOP.
                app.At(130);
                Assert.Equal("START", app.Label("lblKommando"));
                Assert.True(app.Device.Idle());

                // Five hits spread over 50 seconds are all accepted.
                app.Device.Send("SHOT 1 10.0 0", "SHOT 2 20.0 0", "SHOT 3 30.0 0", "SHOT 4 40.0 0", "SHOT 5 50.0 0", "END 0 7");
                Ui.Until(() => app.Panel.Serien.Count == 5);
                // The button, not the clock, loads the next series and resets the device.
                app.Click("btnNextSerie");
                app.Device.Expect("RESET");
                Assert.Equal("load (Serie 2) ...", app.Label("lblKommando"));
                Assert.Equal(5f, app.Panel.Resultat.Total);
            }
        }

        [Fact]
        public void DeviceError_StopsTheClockUntilWeiterOrReset()
        {
            using (App app = new App())
            {
                StartToAttention(app);

                // The label shows the ERR text without its prefix, and the Retry button appears.
                app.Device.Send("ERR Reset failed: Klemmer 3");
                Ui.Until(() => app.Get<Label>("lblFehler").Visible);
                Assert.Equal("Reset failed: Klemmer 3", app.Label("lblFehler"));
                Assert.True(app.Get<Button>("btnRetry").Visible);
                // While the error is shown the clock stands still: the label stays at ATTENTION
                // and no GREEN is sent.
                app.At(67);
                Assert.Equal("ATTENTION", app.Label("lblKommando"));
                Assert.True(app.Device.Idle());

                // Retry resends RESET, hides the error and restarts the clock from zero, so the
                // series begins again with RED at 60.
                app.Click("btnRetry");
                app.Device.Expect("RESET");
                Assert.False(app.Get<Label>("lblFehler").Visible);
                Assert.False(app.Get<Button>("btnRetry").Visible);
                Assert.InRange((DateTime.Now - app.Get<DateTime>("_timeBase")).TotalSeconds, 0, 1);
                app.At(60);
                app.Device.Expect("RED");

                app.Device.Send("ERR Klemmer 4");
                Ui.Until(() => app.Get<Label>("lblFehler").Visible);
                // Reset also clears the error, and the form leaves its paused state.
                app.Click("btnReset");
                Assert.False(app.Get<Label>("lblFehler").Visible);
                Assert.False(app.Get<bool>("paused"));
            }
        }

        [Fact]
        public void Print_NeedsACompleteMatchThenGoesToThePrinter()
        {
            using (App app = new App())
            {
                // Printing before any match gives this message and nothing else.
                Assert.Equal("Es muss zuerst ein Wettkampf absolviert werden!", Ui.MessageBoxText(() => app.Click("btnPrint")));

                // A complete match is built by hand: six series without practice, 30 shots of
                // which every third is a miss. The series are then cleared so the match counts as
                // finished.
                app.Panel.CreateSeries(false);
                for (int i = 0; i < 30; i++) app.Panel.Resultat.AddShot(new Shot(i % 3 == 0 ? 0 : 1, 1f, true));
                app.Panel.Serien.Clear();
                // The output is looked for in the PDF folder of the user profile, and the files
                // present beforehand are remembered.
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
                Directory.CreateDirectory(folder);
                string[] before = Directory.GetFiles(folder);

                Assert.False(Ui.Dialog(() => app.Click("btnPrint")));
                // Success is a .pdf file that was not in the snapshot, waited for up to 30000.
                Ui.Until(() => Directory.GetFiles(folder).Except(before).Any(f => f.EndsWith(".pdf")), 30000);
            }
        }
    }
}
