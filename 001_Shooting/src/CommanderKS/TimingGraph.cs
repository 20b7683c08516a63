/*
 * Draws a shot-timing chart as a user control: a grid with one column per second of shooting time,
 * then a marker and number for each timed shot. Clear sets the number of seconds and drops the
 * result, and ShowTreffer sets the result; both repaint at once. The paint handler draws the grid
 * first and the shots after, so markers sit on top. Both drawing steps use the same column-width
 * formula. ShowTreffer leaves _schiesszeit unchanged, so the time scale comes from the latest
 * Clear call, or zero before any.
 */
namespace CommanderKS
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Resources;
    using System.Windows.Forms;

    public class TimingGraph : UserControl
    {
        /// <summary>
        /// Owns imgList1, so disposing it in Dispose also frees the marker images.
        /// </summary>
        private IContainer components;
        private ImageList imgList1;
        /// <summary>
        /// Null means only the grid is drawn.
        /// </summary>
        private Shooting.Result _resultat;
        private int _schiesszeit;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimingGraph));
            this.imgList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            this.imgList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList1.ImageStream")));
            this.imgList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList1.Images.SetKeyName(0, "hitYellow.gif");
            this.imgList1.Images.SetKeyName(1, "hitRed.gif");
            this.imgList1.Images.SetKeyName(2, "yellow_18f.gif");
            this.imgList1.Images.SetKeyName(3, "red_18c.gif");
            this.imgList1.Images.SetKeyName(4, "hitYellow_a.gif");
            this.imgList1.Images.SetKeyName(5, "hitRed_a.gif");
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "TimingGraph";
            this.Size = new System.Drawing.Size(376, 133);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.TimingGraph_Paint);
            this.ResumeLayout(false);
        }

        public TimingGraph()
        {
            this.InitializeComponent();
        }

        public void ShowTreffer(Shooting.Result resultat)
        {
            this._resultat = resultat;
            this.Refresh();
        }

        /// <summary>
        /// Sets the time scale for later results too, since ShowTreffer keeps _schiesszeit.
        /// </summary>
        public void Clear(int schiesszeit)
        {
            this._resultat = null;
            this._schiesszeit = schiesszeit;
            this.Refresh();
        }

        private void ZeichneGrid(Graphics g)
        {
            // Any drawing error is swallowed, leaving whatever was painted so far.
            try
            {
                Pen gridpen = new Pen(Color.Black, 0.15f);
                Pen charpen = new Pen(Color.DarkCyan, 0.15f);
                Pen mnpen = new Pen(Color.DarkCyan, 0.15f);
                Brush lastColumnBrush = new SolidBrush(Color.FromArgb(0xff, 200, 200));
                Font labelFont = new Font("Calibri", 8f);
                // Eight row lines at multiples of hz split the height into nine bands; with the
                // default height of 133 each band is about 14.8 pixels.
                float hz = this.Height / 9f;
                // The +1 leaves one spare column at the right; with width 376 and 30 seconds, zbr
                // is about 12.13 pixels per second.
                float zbr = this.Width / (this._schiesszeit + 1f);
                g.FillRectangle(Brushes.LightGray, new Rectangle(0, 0, this.Size.Width, this.Size.Height));
                // For 30 seconds or fewer, the spare column after the last second line is shaded
                // light red.
                if (this._schiesszeit <= 30)
                {
                    g.FillRectangle(lastColumnBrush, new Rectangle((int) (this.Size.Width - zbr), 0, (int) zbr, this.Size.Height));
                }
                g.DrawRectangle(gridpen, new Rectangle(0, 0, this.Size.Width - 1, this.Size.Height - 1));
                for (int i = 1; i <= 8; i++)
                {
                    float y = i * hz;
                    g.DrawLine(charpen, 1f, y, this.Size.Width - 2, y);
                }
                for (int t = 1; t <= this._schiesszeit; t++)
                {
                    bool draw = true;
                    // Above 20 seconds only every fifth second gets a line and label, so 30
                    // seconds gives lines at 5, 10, 15, 20, 25 and 30.
                    if (this._schiesszeit > 20)
                    {
                        draw = (t % 5) == 0;
                    }
                    if (draw)
                    {
                        float x = t * zbr;
                        g.DrawLine(mnpen, x, 1f, x, this.Size.Height - 2);
                        g.DrawString(t.ToString(), labelFont, Brushes.DarkCyan, x, this.Size.Height - 12);
                    }
                }
                gridpen.Dispose();
                charpen.Dispose();
                mnpen.Dispose();
                lastColumnBrush.Dispose();
                labelFont.Dispose();
            }
            catch
            {
            }
        }

        private void ZeichneTreffer(Graphics gd)
        {
            try
            {
                if ((this._resultat != null) && (this._resultat.Shots != null))
                {
                    Font labelFont = new Font("Calibri", 8f);
                    float hz = this.Height / 9f;
                    float zbr = this.Width / (this._schiesszeit + 1f);
                    for (int t = 0; t < this._resultat.Shots.Count; t++)
                    {
                        Shooting.Shot sh = this._resultat.Shots[t];
                        // Shots with zero or negative time are not drawn.
                        if (sh.Time > 0f)
                        {
                            // This gives the 1-based series row. With 5 shots per series, shot
                            // index 7 falls in series 2; without series all shots use row 1.
                            int s = 1;
                            if (this._resultat.ShotsPerSerie > 0)
                            {
                                s = (t / this._resultat.ShotsPerSerie) + 1;
                            }
                            float y = s * hz;
                            float tx = sh.Time * zbr;
                            // A positive value uses the image keyed hitYellow_a, otherwise the one
                            // keyed hitRed_a.
                            if (sh.Value > 0f)
                            {
                                gd.DrawImage(this.imgList1.Images[4], new PointF(tx - 8f, y - 8f));
                            }
                            else
                            {
                                gd.DrawImage(this.imgList1.Images[5], new PointF(tx - 8f, y - 8f));
                            }
                            // Without series the label is the 0-based index; with 5 shots per
                            // series, index 7 is labelled 3.
                            int shotNumber = t;
                            if (this._resultat.ShotsPerSerie > 0)
                            {
                                shotNumber = (t % this._resultat.ShotsPerSerie) + 1;
                            }
                            gd.DrawString(shotNumber.ToString(), labelFont, Brushes.Black, new PointF(tx - 5f, y - 6f));
                        }
                    }
                    labelFont.Dispose();
                }
            }
            catch
            {
            }
        }

        private void TimingGraph_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;
                this.ZeichneGrid(g);
                this.ZeichneTreffer(g);
            }
            catch
            {
            }
        }
    }
}
