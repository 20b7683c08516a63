using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Klappscheibe;
using Shooting;

namespace CommanderKS
{
    /// <summary>
    /// Shows the current shooter and keeps the series and the result of the match. It owns the
    /// device link (Comm) and raises the device's events after its own handling: a hit in a scored
    /// series is recorded, and the end of a series fills up the misses and drops that series.
    /// </summary>
    public class ShooterPanel : UserControl
    {
        public event EvtChangeShooter OnChangeShooter;
        public event EvtShot OnShot;
        public event EvtError OnError;
        public event EvtMessage OnMessage;
        public event EvtModeChanged OnModeChanged;
        public event EvtMenuChanged OnMenuChanged;
        public event EvtStarting OnStarting;
        public event EvtStart OnStart;
        public event EvtEnd OnEnd;
        public event EvtReset OnReset;

        private const int SeriesCount = 6;
        private const int ShotsPerSerie = 5;

        private Label lblShooter;
        private Shooter _shooter;

        public KSLAN Comm { get; private set; }
        public List<Serie> Serien { get; private set; }
        public Result Resultat { get; private set; }

        public Shooter Shooter
        {
            get { return _shooter; }
            set
            {
                _shooter = value;
                lblShooter.Text = value.ToString();
            }
        }

        public ShooterPanel()
        {
            lblShooter = new Label();
            lblShooter.Dock = DockStyle.Fill;
            lblShooter.Font = new Font("Calibri", 26F);
            lblShooter.TextAlign = ContentAlignment.MiddleCenter;
            lblShooter.Click += (s, e) => ChangeShooter();
            Controls.Add(lblShooter);
            Click += (s, e) => ChangeShooter();

            Serien = new List<Serie>();
            Resultat = new Result(null, SeriesCount * ShotsPerSerie, ShotsPerSerie);

            Comm = new KSLAN(this);
            Comm.OnShot += Comm_OnShot;
            Comm.OnEnd += Comm_OnEnd;
            Comm.OnError += (s, msg) => { if (OnError != null) OnError(s, msg); };
            Comm.OnMessage += (s, msg) => { if (OnMessage != null) OnMessage(s, msg); };
            Comm.OnModeChanged += (s, mode, menu) => { if (OnModeChanged != null) OnModeChanged(s, mode, menu); };
            Comm.OnMenuChanged += (s, mode, menu) => { if (OnMenuChanged != null) OnMenuChanged(s, mode, menu); };
            Comm.OnStarting += (s, mode, menu) => { if (OnStarting != null) OnStarting(s, mode, menu); };
            Comm.OnStart += (s, mode, menu) => { if (OnStart != null) OnStart(s, mode, menu); };
            Comm.OnReset += (s, mode, menu) => { if (OnReset != null) OnReset(s, mode, menu); };
        }

        /// <summary>
        /// A practice series "Probe" (number 0, not scored) first when probe, then Serie 1 to 6,
        /// and a new result for the current shooter.
        /// </summary>
        public void CreateSeries(bool probe)
        {
            Serien.Clear();
            if (probe) Serien.Add(new Serie("Probe", 0));
            for (int nr = 1; nr <= SeriesCount; nr++)
                Serien.Add(new Serie(string.Format("Serie {0}", nr), nr));
            Resultat = new Result(_shooter, SeriesCount * ShotsPerSerie, ShotsPerSerie);
        }

        public void ClearAll()
        {
            Serien.Clear();
            Resultat.Shots.Clear();
        }

        private void ChangeShooter()
        {
            if (OnChangeShooter != null) OnChangeShooter();
        }

        private void Comm_OnShot(object sender, int scheibe, double zeit, bool spät)
        {
            if (Serien.Count > 0 && Serien[0].Nr > 0)
                Resultat.AddShot(new Shot(spät ? 0 : 1, (float)zeit, !spät));
            if (OnShot != null) OnShot(sender, scheibe, zeit, spät);
        }

        private void Comm_OnEnd(object sender, ksMode mode, ksMenu menu)
        {
            if (Serien.Count > 0)
            {
                int nr = Serien[0].Nr;
                while (Resultat.ShotCount < nr * ShotsPerSerie)
                    Resultat.AddShot(new Shot(0, false));
                Serien.RemoveAt(0);
            }
            if (OnEnd != null) OnEnd(sender, mode, menu);
        }
    }
}
