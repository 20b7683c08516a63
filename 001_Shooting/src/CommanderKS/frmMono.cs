/*
 * Runs the timing of a shooting competition: it steps through a second-by-second command schedule
 * for each series, shows the current command and a stopwatch, and passes starts, resets and menu
 * choices on to shooterPanel1.Comm. btnStartWettk_Click has the panel create its series and calls
 * StartSerie, which resets the device, rebases the clocks and enables tmrSekunde. Each tick runs
 * ExecAction, which turns the time since _timeBase into a whole second and, once per new second,
 * dispatches to the schedule of the checked time-limit radio button. Each schedule ends in
 * ExecNextSerie, which starts the next series while shooterPanel1.Serien has entries and otherwise
 * only resets the device. Panel events update the command label colour, the selected time limit,
 * the timing graph and an error overlay that pauses the schedule until btnRetry_Click restarts the
 * series; settings and the shooter choice go through the Ini singleton, and btnPrint prints a
 * one-page result sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Drawing;
using lanvivan.Lib;
using System.Drawing.Printing;

namespace CommanderKS
{
    public partial class frmMono : Form
    {
        /// <summary>
        /// Run state of the form: standby is the only state in which btnStartWettk_Click and the
        /// menu buttons act, run is the only state in which ExecAction processes the schedule, and
        /// test is set by the lamp test.
        /// </summary>
        private enum RunModus
        {
            standby,
            run,
            test
        }

        /// <summary>
        /// Fixed stopwatch text: while it is non-empty ExecAction shows it instead of the running
        /// time (for example "01:00" at ATTENTION or "00:10" after STOP in the 10 s mode); an empty
        /// string lets the clock run from _stopBase.
        /// </summary>
        private string holdstoppwatch = "";

        /// <summary>
        /// Shooting time in seconds passed to timingGraph.Clear; it is set only by CheckMenu, with
        /// 3 for the duel and 60 for unlimited.
        /// </summary>
        private int _schiesszeit = 10;
        /// <summary>
        /// Hole diameter in millimetres, used only in the print job name and on the printed sheet;
        /// it starts at 40 to match the radio button the designer checks.
        /// </summary>
        private int lochDurchmesser = 40;

        /// <summary>
        /// Menu last applied by CheckMenu; it starts at m10s like the designer's checked mm10s, so
        /// a first report of m10s changes nothing and clears no results.
        /// </summary>
        private Klappscheibe.ksMenu menumode = Klappscheibe.ksMenu.m10s;
        private List<Shooting.Shooter> Shooters = new List<Shooting.Shooter>();


        /// <summary>
        /// Any command-line argument switches on DevTestMode, which cuts the wait before ATTENTION
        /// from 60 seconds to about 10.
        /// </summary>
        public frmMono(string[] args)
        {
            // Must run first, since every line below touches designer-created controls.
            InitializeComponent();

            if (Ini.Instance.GetBool("[CONFIG]", "FULLSCREEN", false))
            {
                this.WindowState = FormWindowState.Maximized;
            }

            if (args != null)
            {
                if (args.Count() > 0) DevTestMode = true;
            }

            // _achtung321 is checked on each tick in the timed modes and _achtung in the duel;
            // each is Reset at second 0 of its own start sequence.
            _achtung321 = new Klappscheibe.CommandSound(1);
            _achtung = new Klappscheibe.CommandSound(2);

            // ReadShooters also sets actualShooter, so the range check below uses the stored
            // choice.
            ReadShooters();
            if (Shooters.Count > actualShooter)
            {
                shooterPanel1.Shooter = Shooters[actualShooter];
            }

            // Changing a radio button's Checked state here raises its CheckedChanged handler,
            // which sets lochDurchmesser and writes the value back to the ini file; any value
            // other than 60, 40 or 30 keeps the designer's 40 mm choice.
            int lochdm = Ini.Instance.GetInt("[CONFIG]", "LOCHDURCHMESSER", 40);
            if (lochdm == 60) rdb60mm.Checked = true;
            if (lochdm == 40) rdb40mm.Checked = true;
            if (lochdm == 30) rdb30mm.Checked = true;

            // Draws the empty graph for the default 10 s time.
            timingGraph.Clear(_schiesszeit);

            // The panel reports shooter changes, hits, errors, status text, mode and menu changes
            // and the OnStarting, OnStart, OnEnd and OnReset signals through these handlers.
            shooterPanel1.OnChangeShooter += new EvtChangeShooter(_OnChangeShooter);
            shooterPanel1.OnShot += new Klappscheibe.EvtShot(_OnTreffer);
            shooterPanel1.OnError += new Klappscheibe.EvtError(_OnFehler);
            shooterPanel1.OnMessage += new Klappscheibe.EvtMessage(_OnMessage);
            shooterPanel1.OnModeChanged += new Klappscheibe.EvtModeChanged(_OnModeChanged);
            shooterPanel1.OnMenuChanged += new Klappscheibe.EvtMenuChanged(_OnMenuChanged);
            shooterPanel1.OnStarting += new Klappscheibe.EvtStarting(_OnStarting);
            shooterPanel1.OnStart += new Klappscheibe.EvtStart(_OnStart);
            shooterPanel1.OnEnd += new Klappscheibe.EvtEnd(_OnEnd);
            shooterPanel1.OnReset += new Klappscheibe.EvtReset(_OnReset);

        }

        /// <summary>
        /// Reads [SHOOTERS]: COUNT entries named SHOOTER1 to SHOOTERn, each built with the current
        /// year; with COUNT missing or 0 the list stays empty.
        /// </summary>
        private void ReadShooters()
        {
            int cnt = Ini.Instance.GetInt("[SHOOTERS]", "COUNT", 0);

            for (int i = 0; i < cnt; i++)
            {
                string key = string.Format("SHOOTER{0}", i+1);
                Shooting.Shooter s= new Shooting.Shooter(Ini.Instance.GetString("[SHOOTERS]", key), DateTime.Now.Year);
                Shooters.Add(s);
            }
            // ACTUAL is stored 1-based, so the default 1 selects index 0.
            actualShooter = Ini.Instance.GetInt("[SHOOTERS]", "ACTUAL", 1) - 1;
                     
        }

        /// <summary>
        /// Lets the user pick a shooter in frmShooter; a null result keeps the current shooter and
        /// saves nothing.
        /// </summary>
        void _OnChangeShooter()
        {
            frmShooter frm = new frmShooter();
            Shooting.Shooter s = frm.ShowDialog(Shooters, actualShooter);
            if (s != null)
            {
                shooterPanel1.Shooter = s;
                // IndexOf returns -1 when the returned shooter is not in Shooters, which would
                // then be saved as ACTUAL 0.
                actualShooter = Shooters.IndexOf(s);
                // Saves the choice 1-based, matching ReadShooters, and writes the file at once so
                // the choice survives a restart.
                Ini.Instance.SetInt("[SHOOTERS]", "ACTUAL", actualShooter + 1);
                Ini.Instance.WriteFile();

            }
        }

        void _OnMessage(object sender, string msg)
        {
            tslStatus.Text = msg;
        }
        /// <summary>
        /// Shows the error over the other controls and sets paused, so tmrSekunde_Tick stops
        /// running the schedule until btnRetry_Click, directly or through _OnReset, clears it.
        /// </summary>
        void _OnFehler(object sender, string msg)
        {
            lblFehler.Text = msg;
            lblFehler.Visible = true;
            btnRetry.Visible = true;
            paused = true;

            lblFehler.BringToFront();
            // Any failure to focus the button is ignored so the error display still stands.
            try
            {
                btnRetry.Focus();
            }
            catch{}
        }

        private int actualShooter = 0;

        /// <summary>
        /// Redraws the timing graph from the panel's accumulated result on every hit; the target,
        /// time and late flag passed with the event are not used, and any exception from the graph
        /// is swallowed.
        /// </summary>
        void _OnTreffer(object sender, int scheibe, double zeit, bool spät)
        {
            try
            {
                timingGraph.ShowTreffer(shooterPanel1.Resultat);
            }
            catch { }
        }

        void CheckModus(Klappscheibe.ksMode mode)
        {
        }

        /// <summary>
        /// Acts only when the reported menu differs from menumode: it checks the matching radio
        /// button, sets _schiesszeit, then empties the series and shots and clears the graph, so a
        /// repeated report of the same menu keeps the results.
        /// </summary>
        void CheckMenu(Klappscheibe.ksMenu menu)
        {
            if (menumode != menu)
            {
                menumode = menu;
                switch (menu)
                {
                    case Klappscheibe.ksMenu.m10s:
                        {
                            // Setting Checked in code raises CheckedChanged but not Click, so the
                            // menu is not sent back to the device; for mmUnbegrenzt the
                            // CheckedChanged handler also shows or hides btnNextSerie.
                            mm10s.Checked = true;
                            _schiesszeit = 10;
                        } break;
                    case Klappscheibe.ksMenu.m8s:
                        {
                            mm8s.Checked = true;
                            _schiesszeit = 8;
                        } break;
                    case Klappscheibe.ksMenu.m6s:
                        {
                            mm6s.Checked = true;
                            _schiesszeit = 6;
                        } break;
                    case Klappscheibe.ksMenu.m4s:
                        {
                            mm4s.Checked = true;
                            _schiesszeit = 4;
                        } break;
                    case Klappscheibe.ksMenu.m30s:
                        {
                            mm30s.Checked = true;
                            _schiesszeit = 30;
                        } break;
                    case Klappscheibe.ksMenu.mDuell:
                        {
                            mmDuell.Checked = true;
                            // 3 seconds is the length of each green phase in ExecSerieDuell (67 to
                            // 70).
                            _schiesszeit = 3;
                        } break;
                    case Klappscheibe.ksMenu.mUnbegrenzt:
                        {
                            mmUnbegrenzt.Checked = true;
                            // Unlimited mode uses 60 s for the graph only; ExecSerieOpen never
                            // ends a series by time.
                            _schiesszeit = 60;
                        } break;
                }

                ClearResultat();
                timingGraph.Clear(_schiesszeit);
            }
        }


        void _OnMenuChanged(object sender, Klappscheibe.ksMode mode, Klappscheibe.ksMenu menu)
        {
            CheckMenu(menu);
        }

        void _OnModeChanged(object sender, Klappscheibe.ksMode mode, Klappscheibe.ksMenu menu)
        {
            CheckModus(mode);
            CheckMenu(menu);
        }

        /// <summary>
        /// Re-checks the menu passed with the event, so a changed time limit is applied, and old
        /// results cleared, before the series starts.
        /// </summary>
        void _OnStarting(object sender, Klappscheibe.ksMode mode, Klappscheibe.ksMenu menu)
        {
            lblKommando.BackColor = Color.OrangeRed;
            CheckMenu(menu);
        }

        void _OnStart(object sender, Klappscheibe.ksMode mode, Klappscheibe.ksMenu menu)
        {
            lblKommando.BackColor = Color.LightGreen;
        }

        void _OnEnd(object sender, Klappscheibe.ksMode mode, Klappscheibe.ksMenu menu)
        {
            lblKommando.BackColor = Color.OrangeRed;
        }

        /// <summary>
        /// If an error had paused the schedule, a reset from the panel clears it through
        /// btnRetry_Click, which also rebases the clocks.
        /// </summary>
        void _OnReset(object sender, Klappscheibe.ksMode mode, Klappscheibe.ksMenu menu)
        {
            lblKommando.BackColor = Color.LightGray;
            CheckModus(mode);
            if (paused) btnRetry_Click(null, null);
            CheckMenu(menu);
        }

        /// <summary>
        /// Time is measured from _timeBase, so a late tick does not delay the schedule, but a
        /// schedule second passed over between two ticks is never dispatched.
        /// </summary>
        private void tmrSekunde_Tick(object sender, EventArgs e)
        {
            if (paused)
            {
                return;
            }

            ExecAction();
        }

        private void SetKommandoLabel(string txt, Color farbe)
        {
            lblKommando.Text = txt;
            lblKommando.BackColor = farbe;
        }

        /// <summary>
        /// Start sequence shared by all timed modes, one case per schedule second since _timeBase:
        /// 0 load, 41 gold, 52 orange, 60 ATTENTION with the red signal, 61 to 66 a countdown from
        /// 6 to 1, 67 START with the green signal; seconds without a case do nothing.
        /// </summary>
        private void ExecStart(int sekunde)
        {
            switch (sekunde)
            {
                case 0:
                    {
                        // Shows the name of the first pending series, so Serien must hold at least
                        // one entry here.
                        SetKommandoLabel(string.Format("load ({0}) ...", shooterPanel1.Serien[0].Name), Color.Khaki);
                        _achtung321.Reset();
                        holdstoppwatch = "";
                    } break;
                case 1:
                    {
                        // Moving _timeBase back jumps ahead in the schedule: in DevTestMode the
                        // next tick reads about 51 s, so ATTENTION comes about 10 s after the
                        // start and the gold step at 41 is passed over; with 40 s loading the next
                        // tick reads about 21 s and ATTENTION comes after about 40 s; _stopBase
                        // follows so the stopwatch matches.
                        if (DevTestMode) //schnell !
                        {
                            _timeBase -= new TimeSpan(0, 0, 50);
                            _stopBase = _timeBase;
                        }
                        else
                        {
                            if (rdb40Sekunden.Checked)
                            {
                                _timeBase -= new TimeSpan(0, 0, 20);
                                _stopBase = _timeBase;
                            }
                        }
                    } break;
                case 41:
                    {
                        lblKommando.BackColor = Color.Gold;
                    } break;
                case 52:
                    {
                        lblKommando.BackColor = Color.Orange;
                    } break;
                case 60:
                    {
                        SetKommandoLabel("ATTENTION", Color.OrangeRed);
                        shooterPanel1.Comm.StartRed();
                        // Holds the stopwatch text through ATTENTION and the countdown, each
                        // following second showing the remaining count.
                        holdstoppwatch = "01:00";
                        } break;
                case 61:
                    {
                        lblKommando.Text = "-6-";
                        holdstoppwatch = "00:06";
                    } break;
                case 62:
                    {
                        lblKommando.Text = "-5-";
                        holdstoppwatch = "00:05";
                    } break;
                case 63:
                    {
                        lblKommando.Text = "-4-";
                        holdstoppwatch = "00:04";
                    } break;
                case 64:
                    {
                        lblKommando.Text = "-3-";
                        holdstoppwatch = "00:03";
                    } break;
                case 65:
                    {
                        lblKommando.Text = "-2-";
                        holdstoppwatch = "00:02";
                    } break;
                case 66:
                    {
                        lblKommando.Text = "-1-";
                        holdstoppwatch = "00:01";
                    } break;
                case 67:
                    {
                        SetKommandoLabel("START", Color.LightGreen);
                        shooterPanel1.Comm.StartGreen();
                        // Resets _stopBase and clears the held text, so from here the stopwatch
                        // counts shooting time from 00:00.
                        _stopBase = DateTime.Now;
                        holdstoppwatch = "";
                    } break;
            }
        }

        /// <summary>
        /// Same loading phase as ExecStart but with the duel sound and no 6 to 1 countdown; at 60
        /// ATTENTION sets red and restarts the stopwatch, which runs until ExecSerieDuell takes
        /// over at 67.
        /// </summary>
        private void ExecStartDuell(int sekunde)
        {
            switch (sekunde)
            {
                case 0:
                    {
                        SetKommandoLabel(string.Format("load ({0}) ...", shooterPanel1.Serien[0].Name), Color.Khaki);
                        _achtung.Reset();
                        holdstoppwatch = "";
                    } break;
                case 1:
                    {
                        if (DevTestMode) //schnell !
                        {
                            _timeBase -= new TimeSpan(0, 0, 50);
                            _stopBase = _timeBase;
                        }
                        else
                        {
                            if (rdb40Sekunden.Checked)
                            {
                                _timeBase -= new TimeSpan(0, 0, 20);
                                _stopBase = _timeBase;
                            }
                        }
                        } break;
                case 41:
                    {
                        lblKommando.BackColor = Color.Gold;
                    } break;
                case 52:
                    {
                        lblKommando.BackColor = Color.Orange;
                    } break;
                case 60:
                    {
                        SetKommandoLabel("ATTENTION", Color.OrangeRed);
                        shooterPanel1.Comm.StartRed();
                        _stopBase = DateTime.Now;
                    } break;
            }
        }

        /// <summary>
        /// With series left, StartSerie restarts the clocks and shows the next series' name at
        /// second 0; with none left only the device is reset, and since the timed schedules have no
        /// cases past this second, the display keeps its held STOP time.
        /// </summary>
        private void ExecNextSerie()
        {
            if (shooterPanel1.Serien.Count > 0)
            {
                StartSerie();
            }
            else
            {
                shooterPanel1.Comm.Reset();
            }
        }

        /// <summary>
        /// Only the start sequence: after START the stopwatch runs until btnNextSerie_Click calls
        /// ExecNextSerie.
        /// </summary>
        private void ExecSerieOpen(int sekunde)
        {
            if (sekunde < 68)  //Startsequenz
            {
                ExecStart(sekunde);
            }
        }

        /// <summary>
        /// START is at second 67, so STOP at 68 + 29 = 97 comes 30 s later and the next series
        /// starts 16 s after STOP, at 113; the other timed methods use the same pattern: 10 s stops
        /// at 77 and moves on at 93, 8 s at 75 and 91, 6 s at 73 and 89, 4 s at 71 and 87.
        /// </summary>
        private void ExecSerie30s(int sekunde)
        {
            if (sekunde < 68)  //Startsequenz
            {
                ExecStart(sekunde);
            }
            else
            {
                switch (sekunde)
                {
                    case 68 + 29:
                        {
                            SetKommandoLabel("STOP", Color.OrangeRed);
                            holdstoppwatch = "00:30";
                        } break;
                    case 68 + 29 + 16:
                        {
                            ExecNextSerie();
                        } break;
                }
            }
        }

        private void ExecSerie10s(int sekunde)
        {
            if (sekunde < 68)  //Startsequenz
            {
                ExecStart(sekunde);
            }
            else
            {
                switch (sekunde)
                {
                    case 68 + 9:
                        {
                            SetKommandoLabel("STOP", Color.OrangeRed);
                            holdstoppwatch = "00:10";
                        } break;
                    case 68 + 9 + 16:
                        {
                            ExecNextSerie();
                        } break;
                }
            }
        }

        private void ExecSerie8s(int sekunde)
        {
            if (sekunde < 68)  //Startsequenz
            {
                ExecStart(sekunde);
            }
            else
            {
                switch (sekunde)
                {
                    case 68 + 7:
                        {
                            SetKommandoLabel("STOP", Color.OrangeRed);
                            holdstoppwatch = "00:08";
                        } break;
                    case 68 + 7 + 16:
                        {
                            ExecNextSerie();
                        } break;
                }
            }
        }

        private void ExecSerie6s(int sekunde)
        {
        if (sekunde < 68)  //Startsequenz
                {
                    ExecStart(sekunde);
                }
            else
            {
                switch (sekunde)
                {
                    case 68 + 5:
                        {
                            SetKommandoLabel("STOP", Color.OrangeRed);
                            holdstoppwatch = "00:06";
                        } break;
                    case 68 + 5 + 16:
                    {
                        ExecNextSerie();
                    } break;
                }
        }
        }

        private void ExecSerie4s(int sekunde)
        {
       if (sekunde < 68)  //Startsequenz
                {
                    ExecStart(sekunde);
                }
            else
            {
                switch (sekunde)
                {
                    case 68 + 3:
                        {
                            SetKommandoLabel("STOP", Color.OrangeRed);
                            holdstoppwatch = "00:04";
                        } break;
                    case 68 + 3 + 16:
                    {
                        ExecNextSerie();
                    } break;
                }
            }
        }

        /// <summary>
        /// After loading, five 3 s green phases (-1- to -5-) start at 67, 77, 87, 97 and 107, each
        /// followed by a red prep phase; STOP ends the fifth green phase at 110 and the next series
        /// starts at 126. Each phase restarts _stopBase so the stopwatch counts the current phase
        /// from 00:00, and this method only changes the label and stopwatch, making no Comm call.
        /// </summary>
        private void ExecSerieDuell(int sekunde)
        {
            if (sekunde < 67)  //Startsequenz
            {
                ExecStartDuell(sekunde);
            }
            else
            {
                switch (sekunde)
                {
                    case 67:
                        {
                            _stopBase = DateTime.Now;
                            SetKommandoLabel("-1-", Color.LightGreen);
                            holdstoppwatch = "";
                        } break;
                    case 67 + 3:
                        {
                            _stopBase = DateTime.Now;
                            SetKommandoLabel("prep (2)", Color.OrangeRed);
                        } break;
                    case 67 + 10:
                        {
                            _stopBase = DateTime.Now;
                            SetKommandoLabel("-2-", Color.LightGreen);
                        } break;
                    case 67 + 13:
                        {
                            _stopBase = DateTime.Now;
                            SetKommandoLabel("prep (3)", Color.OrangeRed);
                        } break;
                    case 67 + 20:
                        {
                            _stopBase = DateTime.Now;
                            SetKommandoLabel("-3-",Color.LightGreen);
                        } break;
                    case 67 + 23:
                        {
                            _stopBase = DateTime.Now;
                            SetKommandoLabel("prep (4)", Color.OrangeRed);
                        } break;
                    case 67 + 30:
                        {
                            _stopBase = DateTime.Now;
                            SetKommandoLabel("-4-", Color.LightGreen);
                        } break;
                    case 67 + 33:
                        {
                            _stopBase = DateTime.Now;
                            SetKommandoLabel("prep (5)",Color.OrangeRed);
                        } break;
                    case 67 + 40:
                        {
                            _stopBase = DateTime.Now;
                            SetKommandoLabel("-5-", Color.LightGreen);
                        } break;
                    case 67 + 43:
                        {
                            SetKommandoLabel("STOP", Color.OrangeRed);
                            holdstoppwatch = "00:03";
                        } break;
                    case 67 + 59:
                        {
                            ExecNextSerie();
                        } break;
                }
            }
        }

        /// <summary>
        /// Runs on each tick and once directly from StartSerie; outside run mode it does nothing,
        /// so after a reset or the lamp test the display stays as it is.
        /// </summary>
        private void ExecAction()
        {
            DateTime timeCurrent = DateTime.Now;

            TimeSpan ts = timeCurrent.Subtract(_timeBase);
            if (_runmode.Equals(RunModus.run))
            {
                if (mmDuell.Checked)
                {
                    // CheckStart receives the fractional elapsed seconds on every tick, not only
                    // when the whole second changes.
                    _achtung.CheckStart("X", ts.TotalSeconds);
                }
                else
                {
                    //langer Countdown vorher
                    _achtung321.CheckStart("X", ts.TotalSeconds);
                }

                // Flooring keeps the second stable across ticks: 66.9 s gives 66, and 67.0 s gives
                // 67, which runs START once.
                _sekunde = (int)Math.Floor(ts.TotalSeconds); //x mal pro Sekunde
                if (_sekunde != _lastsekunde)
                {
                    _lastsekunde = _sekunde;

                    // The radio buttons, not menumode, choose the schedule; only one can be
                    // checked within groupBox3, so one schedule method runs per new second.
                    if (mmUnbegrenzt.Checked)
                    {
                        ExecSerieOpen(_sekunde);
                    }

                    if (mm30s.Checked)
                    {
                        ExecSerie30s(_sekunde);
                    }

                    if (mm10s.Checked)
                    {
                        ExecSerie10s(_sekunde);
                    }

                    if (mm8s.Checked)
                    {
                        ExecSerie8s(_sekunde);
                    }

                    if (mm6s.Checked)
                    {
                        ExecSerie6s(_sekunde);
                    }

                    if (mm4s.Checked)
                    {
                        ExecSerie4s(_sekunde);
                    }

                    if (mmDuell.Checked)
                    {
                        ExecSerieDuell(_sekunde);
                    }
                }

                if (holdstoppwatch.Length > 0)
                {
                    lblStopwatch.Text = holdstoppwatch;
                }
                else
                {
                    // A series started inside this call has moved _stopBase past timeCurrent.
                    TimeSpan tstopp = DateTime.Now.Subtract(_stopBase);
                    // Example: 75.4 s gives mins 1 and secs 15, shown as "01:15"; % 60 keeps secs
                    // below 60 while TotalMinutes carries the rest.
                    int secs = (int)Math.Floor(tstopp.TotalSeconds % 60);
                    int mins = (int)Math.Floor(tstopp.TotalMinutes);
                    lblStopwatch.Text = string.Format("{0}:{1}", mins.ToString("00"), secs.ToString("00"));
                }
            }
        }

        /// <summary>
        /// Stopping the timer and returning to standby is what re-enables btnStartWettk_Click and
        /// the menu buttons; sounds, device, panel results and graph are all reset as well.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            SetKommandoLabel("", Color.LightGray);
            holdstoppwatch = "00:00";
            _achtung.Reset();
            _achtung321.Reset();
            shooterPanel1.Comm.Reset();
            shooterPanel1.ClearAll();
            timingGraph.Clear(_schiesszeit);
            tmrSekunde.Enabled = false;
            _runmode = RunModus.standby;
        }

        /// <summary>
        /// Stops the timer and leaves run mode, so start and menu clicks are ignored until
        /// btnReset_Click sets standby again.
        /// </summary>
        private void btnTest_Click(object sender, EventArgs e)
        {
            _runmode = RunModus.test;
            shooterPanel1.Comm.Lampentest();
            tmrSekunde.Enabled = false;
        }

        /// <summary>
        /// Acts only from standby, so a second click during a run is ignored; CreateSeries receives
        /// chkProbe's state.
        /// </summary>
        private void btnStartWettk_Click(object sender, EventArgs e)
        {
            if (_runmode.Equals(RunModus.standby))
            {
		  shooterPanel1.CreateSeries(chkProbe.Checked);
                StartSerie();
                tmrSekunde.Enabled = true;
            }
        }

        /// <summary>
        /// Both clocks begin now; _lastsekunde = -1 makes second 0 count as new, so its case runs
        /// on the first ExecAction.
        /// </summary>
        private void StartWatch()
        {
            _timeBase = DateTime.Now;
            _stopBase = _timeBase;
            _lastsekunde = -1;
        }

        /// <summary>
        /// The immediate ExecAction handles second 0 at once instead of waiting for the next tick.
        /// </summary>
        private void StartSerie()
        {
            shooterPanel1.Comm.Reset();
            _runmode = RunModus.run;
            StartWatch();
            ExecAction();
        }

        
        /// <summary>
        /// Set before connecting, so the connection is attempted on the first activation only, even
        /// if that attempt fails.
        /// </summary>
        private bool _kommConnected = false;
        private void frmMono_Activated(object sender, EventArgs e)
        {
            
            if (!_kommConnected)
            {
                // Paints the form before the connection call runs.
                this.Refresh();
                _kommConnected = true;
                Ini ini = Ini.Instance;
                // With a [DEVICES] section and COUNT above 0 the form connects over Ethernet to
                // DEVICE1 and skips the serial connection; otherwise it connects serially.
                if (ini.SectionExists("[DEVICES]"))
                {
                    int cnt = ini.GetInt("[DEVICES]", "COUNT", 0);
                    if (cnt > 0)
                    {
                        string url = Ini.Instance.GetString("[DEVICES]", "DEVICE1", "");
                        shooterPanel1.Comm.ConnectEthernet(url);
                        return;
                    }
                }

                shooterPanel1.Comm.ConnectSerial();      
            }
        }

        private RunModus _runmode = RunModus.standby;
        private int _sekunde = 0;
        private int _lastsekunde = -1;
        private bool DevTestMode = false;
        private Klappscheibe.CommandSound _achtung321;
        private Klappscheibe.CommandSound _achtung;
        /// <summary>
        /// Set by _OnFehler; while true each tick returns without running ExecAction.
        /// </summary>
        private bool paused = false;

        /// <summary>
        /// Origin of the schedule seconds; moved back at second 1 to shorten loading.
        /// </summary>
        private DateTime _timeBase;
        /// <summary>
        /// Origin of the running stopwatch; reset at START, at ATTENTION in the duel and at each
        /// duel phase.
        /// </summary>
        private DateTime _stopBase;

        private void btnNextSerie_Click(object sender, EventArgs e)
        {
            ExecNextSerie();
        }

        /// <summary>
        /// Clears the error overlay, resets the device and rebases both clocks, so the current
        /// series restarts its schedule at second 0, loading phase included, on the next tick.
        /// </summary>
        private void btnRetry_Click(object sender, EventArgs e)
        {
            lblFehler.Text = "";
            lblFehler.Visible = false;
            btnRetry.Visible = false;
            // lblFehler overlaps the bottom of grpLadezeit; this puts the group box back on top.
            grpLadezeit.BringToFront();
            paused = false;

            shooterPanel1.Comm.Reset();
            StartWatch();
        }

        /// <summary>
        /// Stops the timer first so no tick runs ExecAction while the form closes, then detaches
        /// six of the panel handlers.
        /// </summary>
        private void frmMono_FormClosing(object sender, FormClosingEventArgs e)
        {
            tmrSekunde.Enabled = false;
            shooterPanel1.OnChangeShooter -= new EvtChangeShooter(_OnChangeShooter);
            shooterPanel1.OnShot -= new Klappscheibe.EvtShot(_OnTreffer);
            shooterPanel1.OnError -= new Klappscheibe.EvtError(_OnFehler);
            shooterPanel1.OnMessage -= new Klappscheibe.EvtMessage(_OnMessage);
            shooterPanel1.OnModeChanged -= new Klappscheibe.EvtModeChanged(_OnModeChanged);
            shooterPanel1.OnMenuChanged -= new Klappscheibe.EvtMenuChanged(_OnMenuChanged);
        }

        /// <summary>
        /// Each diameter handler sets lochDurchmesser only when its own button becomes checked, and
        /// writes its value to [CONFIG] LOCHDURCHMESSER on every change of its state.
        /// </summary>
        private void rdb60mm_CheckedChanged(object sender, EventArgs e)
        {
            if (rdb60mm.Checked) lochDurchmesser = 60;

            Ini.Instance.SetInt("[CONFIG]", "LOCHDURCHMESSER", 60);
            Ini.Instance.WriteFile();
        }

        private void rdb40mm_CheckedChanged(object sender, EventArgs e)
        {
            if (rdb40mm.Checked) lochDurchmesser = 40;

            Ini.Instance.SetInt("[CONFIG]", "LOCHDURCHMESSER", 40);
            Ini.Instance.WriteFile();
        }

        private void rdb30mm_CheckedChanged(object sender, EventArgs e)
        {
            if (rdb30mm.Checked) lochDurchmesser = 30;

            Ini.Instance.SetInt("[CONFIG]", "LOCHDURCHMESSER", 30);
            Ini.Instance.WriteFile();
        }

        /// <summary>
        /// Empties the pending series and all recorded shots; CheckMenu calls it, so switching the
        /// time limit discards any results.
        /// </summary>
        void ClearResultat()
        {
            shooterPanel1.Serien.Clear();
            shooterPanel1.Resultat.Shots.Clear();
        }

        /// <summary>
        /// The menu buttons send the chosen menu to the device only in standby; _schiesszeit,
        /// menumode and the results change only through CheckMenu.
        /// </summary>
        private void mmUnbegrenzt_Click(object sender, EventArgs e)
        {
            if (_runmode.Equals(RunModus.standby))
            {
                shooterPanel1.Comm.MenuMode = Klappscheibe.ksMenu.mUnbegrenzt;
            }
        }

        /// <summary>
        /// The next-series button is shown only in unlimited mode, where no STOP time ends a
        /// series.
        /// </summary>
        private void mmUnbegrenzt_CheckedChanged(object sender, EventArgs e)
        {
            btnNextSerie.Visible = mmUnbegrenzt.Checked;
        }

        private void mm30s_Click(object sender, EventArgs e)
        {
            if (_runmode.Equals(RunModus.standby))
            {
                shooterPanel1.Comm.MenuMode = Klappscheibe.ksMenu.m30s;
            }
        }

        private void mm10s_Click(object sender, EventArgs e)
        {
            if (_runmode.Equals(RunModus.standby))
            {
                shooterPanel1.Comm.MenuMode = Klappscheibe.ksMenu.m10s;
            }
        }

        private void mm8s_Click(object sender, EventArgs e)
        {
            if (_runmode.Equals(RunModus.standby))
            {
                shooterPanel1.Comm.MenuMode = Klappscheibe.ksMenu.m8s;
            }
        }

        private void mm6s_Click(object sender, EventArgs e)
        {
            if (_runmode.Equals(RunModus.standby))
            {
                shooterPanel1.Comm.MenuMode = Klappscheibe.ksMenu.m6s;
            }
        }

        private void mm4s_Click(object sender, EventArgs e)
        {
            if (_runmode.Equals(RunModus.standby))
            {
                shooterPanel1.Comm.MenuMode = Klappscheibe.ksMenu.m4s;
            }
        }

        private void mmDuell_Click(object sender, EventArgs e)
        {
            if (_runmode.Equals(RunModus.standby))
            {
                shooterPanel1.Comm.MenuMode = Klappscheibe.ksMenu.mDuell;
            }
        }

        /// <summary>
        /// Printing needs a finished competition: no series left and at least 30 recorded shots;
        /// with series still pending the click does nothing.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (shooterPanel1.Serien.Count == 0)
            {
                if (shooterPanel1.Resultat.Shots.Count >= 30)
                {
                    try
                    {
                        PrintDocument pd = new PrintDocument();

                        pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);

                        pd.DocumentName = String.Format("{0}_{1}mm_{2}", shooterPanel1.Shooter.Name, lochDurchmesser, shooterPanel1.Resultat.Total);
                        pd.Print();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    MessageBox.Show("Es muss zuerst ein Wettkampf absolviert werden!");
                }
            }
        }

        /// <summary>
        /// Draws the result sheet in millimetres: title, shooter line, a line with diameter, date
        /// and mode, then one 8 mm row per series with a 12 mm box per shot and the series total,
        /// and the grand total boxed in bold beside the last row.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs ev)
        {
            try
            {
                ev.Graphics.PageUnit = GraphicsUnit.Millimeter;

                Font fnt20 = new Font("Calibri", 20);
                Font fnt14 = new Font("Calibri", 14);
                Font fnt10 = new Font("Calibri", 10);
                Font fnt8 = new Font("Calibri", 8);

                float printX = 30;
                float printY = 10;
                ev.Graphics.DrawString("Klappscheibenwettkampf 5-Schüssige Luftpistole 10m",
                                            fnt20, Brushes.Black, printX, printY,
                                               new StringFormat());

                // GetHeight with the page Graphics returns the line height in the page unit, so
                // printY advances in millimetres.
                printY += fnt20.GetHeight(ev.Graphics) * 2;

                ev.Graphics.DrawString(String.Format("Name: {0}     Jg: {1}    Kat: {2}", shooterPanel1.Shooter.Name, shooterPanel1.Shooter.GeburtsJahr, shooterPanel1.Shooter.AltersKat.Kat), fnt14, Brushes.Black, printX, printY);
                printY += fnt14.GetHeight(ev.Graphics) * 1.5F;

                string modus = "";
                if (mmUnbegrenzt.Checked) modus = "ohne Zeitlimit";
                if (mm30s.Checked) modus = "Zeitlimit 30s";
                // The default 10 s mode prints no mode text.
                if (mm10s.Checked) modus = "";
                if (mm8s.Checked) modus = "Zeitlimit 8s";
                if (mm6s.Checked) modus = "Zeitlimit 6s";
                if (mm4s.Checked) modus = "Zeitlimit 4s";
                if (mmDuell.Checked) modus = "Duell 7/3";

                ev.Graphics.DrawString(String.Format("Lochdurchmesser: {0}mm           Datum: {1}      {2}", lochDurchmesser, DateTime.Now.ToString("dd.MMM.yyyy"), modus), fnt14, Brushes.Black, printX, printY);
                printY += fnt14.GetHeight(ev.Graphics) * 2F;

                Pen p_norm = new Pen(Brushes.Black, 0.15F);
                Pen p_bold = new Pen(Brushes.Black, 0.36F);

                float xp_pos;
                float yp_pos;

                for (int serie = 0; serie < shooterPanel1.Resultat.SeriesCount; serie++)
                {
                    yp_pos = printY + (serie * 8);
                    for (int shot = 0; shot < shooterPanel1.Resultat.ShotsPerSerie; shot++)
                    {
                        // Shots are printed right to left within a row; with 5 shots per series,
                        // series index 1 puts shot 9 in box 0 and shot 5 in box 4.
                        int pos = serie * shooterPanel1.Resultat.ShotsPerSerie + 4 - shot; //von rechts nach links
                        // Any value above 0 prints as a hit, "1".
                        string tr = shooterPanel1.Resultat.Shots[pos].Value > 0F ? "1" : "0";


                        xp_pos = printX + 20 + shot * 12;

                        ev.Graphics.DrawRectangle(p_norm, xp_pos, yp_pos, 12, 8);
                        ev.Graphics.DrawString(tr, fnt14, Brushes.Black, new PointF(printX + 24 + shot * 12, printY + 1 + serie * 8));
                    }
                    ev.Graphics.DrawString(String.Format("Serie {0}", (serie + 1)), fnt10, Brushes.Black, new PointF(printX + 4, yp_pos + 2));
                    ev.Graphics.DrawRectangle(p_norm, printX + 80, yp_pos, 24, 8);
                    ev.Graphics.DrawString("Total", fnt10, Brushes.Black, new PointF(printX + 92, yp_pos + 2));
                    ev.Graphics.DrawRectangle(p_norm, printX + 104, yp_pos, 12, 8);
                    ev.Graphics.DrawString(shooterPanel1.Resultat.SerieTotal(serie).ToString("#0"), fnt14, Brushes.Black, new PointF(printX + 108, yp_pos + 1));

                }

                xp_pos = printX + 118;
                // Aligns the grand total with the last series row, to the right of that row's
                // total box.
                yp_pos = printY + (shooterPanel1.Resultat.SeriesCount - 1) * 8;
                ev.Graphics.DrawRectangle(p_bold, xp_pos, yp_pos, 20, 8);
                ev.Graphics.DrawString(shooterPanel1.Resultat.Total.ToString("#0"), fnt14, Brushes.Black, new PointF(xp_pos + 7, yp_pos + 1));

                printX = 45;
                printY = yp_pos + 12;

                ev.Graphics.DrawString("- - - - - - - - - - -     C o m m a n d e r K S    -    w w w . t a r g e t s . e x a m p l e      - - - - - - - - - - - ", fnt8, Brushes.Black, new PointF(printX, printY));

                // The sheet always fits on one page.
                ev.HasMorePages = false;
                fnt20.Dispose();
                fnt14.Dispose();
                fnt10.Dispose();
                fnt8.Dispose();
                p_norm.Dispose();
                p_bold.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        

    }
}
