namespace CommanderKS
{
    partial class frmMono
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMono));
            this.btnStartWettk = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.lblKommando = new System.Windows.Forms.Label();
            this.lblStopwatch = new System.Windows.Forms.Label();
            this.tmrSekunde = new System.Windows.Forms.Timer(this.components);
            this.btnTest = new System.Windows.Forms.Button();
            this.grpLadezeit = new System.Windows.Forms.GroupBox();
            this.chkProbe = new System.Windows.Forms.CheckBox();
            this.rdb1Minute = new System.Windows.Forms.RadioButton();
            this.rdb40Sekunden = new System.Windows.Forms.RadioButton();
            this.lblFehler = new System.Windows.Forms.Label();
            this.btnRetry = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tslStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblFixed00 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.mmUnbegrenzt = new System.Windows.Forms.RadioButton();
            this.mmDuell = new System.Windows.Forms.RadioButton();
            this.mm30s = new System.Windows.Forms.RadioButton();
            this.mm4s = new System.Windows.Forms.RadioButton();
            this.mm6s = new System.Windows.Forms.RadioButton();
            this.mm8s = new System.Windows.Forms.RadioButton();
            this.mm10s = new System.Windows.Forms.RadioButton();
            this.btnPrint = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.rdb30mm = new System.Windows.Forms.RadioButton();
            this.rdb40mm = new System.Windows.Forms.RadioButton();
            this.rdb60mm = new System.Windows.Forms.RadioButton();
            this.timingGraph = new CommanderKS.TimingGraph();
            this.btnNextSerie = new System.Windows.Forms.Button();
            this.shooterPanel1 = new CommanderKS.ShooterPanel();
            this.grpLadezeit.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnStartWettk
            // 
            this.btnStartWettk.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStartWettk.Image = ((System.Drawing.Image)(resources.GetObject("btnStartWettk.Image")));
            this.btnStartWettk.Location = new System.Drawing.Point(454, 229);
            this.btnStartWettk.Name = "btnStartWettk";
            this.btnStartWettk.Size = new System.Drawing.Size(138, 57);
            this.btnStartWettk.TabIndex = 2;
            this.btnStartWettk.Text = "Start Wettkampf";
            this.btnStartWettk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnStartWettk.UseVisualStyleBackColor = true;
            this.btnStartWettk.Click += new System.EventHandler(this.btnStartWettk_Click);
            // 
            // btnReset
            // 
            this.btnReset.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReset.Image = ((System.Drawing.Image)(resources.GetObject("btnReset.Image")));
            this.btnReset.Location = new System.Drawing.Point(834, 229);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(138, 57);
            this.btnReset.TabIndex = 0;
            this.btnReset.Text = "Reset";
            this.btnReset.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // lblKommando
            // 
            this.lblKommando.BackColor = System.Drawing.Color.LightGray;
            this.lblKommando.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblKommando.Font = new System.Drawing.Font("Calibri", 48F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblKommando.Location = new System.Drawing.Point(12, 188);
            this.lblKommando.Name = "lblKommando";
            this.lblKommando.Size = new System.Drawing.Size(414, 150);
            this.lblKommando.TabIndex = 4;
            this.lblKommando.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblStopwatch
            // 
            this.lblStopwatch.Font = new System.Drawing.Font("Calibri", 72F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStopwatch.Location = new System.Drawing.Point(72, 362);
            this.lblStopwatch.Name = "lblStopwatch";
            this.lblStopwatch.Size = new System.Drawing.Size(294, 116);
            this.lblStopwatch.TabIndex = 5;
            this.lblStopwatch.Text = "00:00";
            this.lblStopwatch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tmrSekunde
            // 
            this.tmrSekunde.Tick += new System.EventHandler(this.tmrSekunde_Tick);
            // 
            // btnTest
            // 
            this.btnTest.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnTest.Image = ((System.Drawing.Image)(resources.GetObject("btnTest.Image")));
            this.btnTest.Location = new System.Drawing.Point(834, 297);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(138, 57);
            this.btnTest.TabIndex = 1;
            this.btnTest.Text = "Lampentest";
            this.btnTest.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // grpLadezeit
            // 
            this.grpLadezeit.Controls.Add(this.chkProbe);
            this.grpLadezeit.Controls.Add(this.rdb1Minute);
            this.grpLadezeit.Controls.Add(this.rdb40Sekunden);
            this.grpLadezeit.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpLadezeit.Location = new System.Drawing.Point(620, 327);
            this.grpLadezeit.Name = "grpLadezeit";
            this.grpLadezeit.Size = new System.Drawing.Size(190, 124);
            this.grpLadezeit.TabIndex = 12;
            this.grpLadezeit.TabStop = false;
            this.grpLadezeit.Text = "Ladezeit";
            // 
            // chkProbe
            // 
            this.chkProbe.AutoSize = true;
            this.chkProbe.Checked = true;
            this.chkProbe.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkProbe.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkProbe.Location = new System.Drawing.Point(18, 91);
            this.chkProbe.Name = "chkProbe";
            this.chkProbe.Size = new System.Drawing.Size(141, 27);
            this.chkProbe.TabIndex = 22;
            this.chkProbe.Text = "mit Probeserie";
            this.chkProbe.UseVisualStyleBackColor = true;
            // 
            // rdb1Minute
            // 
            this.rdb1Minute.AutoSize = true;
            this.rdb1Minute.Checked = true;
            this.rdb1Minute.Location = new System.Drawing.Point(18, 58);
            this.rdb1Minute.Name = "rdb1Minute";
            this.rdb1Minute.Size = new System.Drawing.Size(97, 27);
            this.rdb1Minute.TabIndex = 11;
            this.rdb1Minute.TabStop = true;
            this.rdb1Minute.Text = "1 Minute";
            this.rdb1Minute.UseVisualStyleBackColor = true;
            // 
            // rdb40Sekunden
            // 
            this.rdb40Sekunden.AutoSize = true;
            this.rdb40Sekunden.Location = new System.Drawing.Point(18, 25);
            this.rdb40Sekunden.Name = "rdb40Sekunden";
            this.rdb40Sekunden.Size = new System.Drawing.Size(128, 27);
            this.rdb40Sekunden.TabIndex = 10;
            this.rdb40Sekunden.Text = "40 Sekunden";
            this.rdb40Sekunden.UseVisualStyleBackColor = true;
            // 
            // lblFehler
            // 
            this.lblFehler.BackColor = System.Drawing.Color.Red;
            this.lblFehler.Font = new System.Drawing.Font("Calibri", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFehler.ForeColor = System.Drawing.Color.White;
            this.lblFehler.Location = new System.Drawing.Point(430, 421);
            this.lblFehler.Name = "lblFehler";
            this.lblFehler.Size = new System.Drawing.Size(564, 74);
            this.lblFehler.TabIndex = 13;
            this.lblFehler.Text = "Reset failed: Klemmer ?";
            this.lblFehler.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFehler.Visible = false;
            // 
            // btnRetry
            // 
            this.btnRetry.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRetry.Location = new System.Drawing.Point(885, 376);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(87, 41);
            this.btnRetry.TabIndex = 3;
            this.btnRetry.Text = "weiter";
            this.btnRetry.UseVisualStyleBackColor = true;
            this.btnRetry.Visible = false;
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 500);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1008, 22);
            this.statusStrip1.TabIndex = 15;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tslStatus
            // 
            this.tslStatus.Name = "tslStatus";
            this.tslStatus.Size = new System.Drawing.Size(993, 17);
            this.tslStatus.Spring = true;
            this.tslStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFixed00
            // 
            this.lblFixed00.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblFixed00.Font = new System.Drawing.Font("Calibri", 72F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFixed00.Location = new System.Drawing.Point(12, 345);
            this.lblFixed00.Name = "lblFixed00";
            this.lblFixed00.Size = new System.Drawing.Size(414, 150);
            this.lblFixed00.TabIndex = 16;
            this.lblFixed00.Text = "00:00";
            this.lblFixed00.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.mmUnbegrenzt);
            this.groupBox3.Controls.Add(this.mmDuell);
            this.groupBox3.Controls.Add(this.mm30s);
            this.groupBox3.Controls.Add(this.mm4s);
            this.groupBox3.Controls.Add(this.mm6s);
            this.groupBox3.Controls.Add(this.mm8s);
            this.groupBox3.Controls.Add(this.mm10s);
            this.groupBox3.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox3.Location = new System.Drawing.Point(834, 9);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(156, 191);
            this.groupBox3.TabIndex = 17;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Schiesszeit";
            // 
            // mmUnbegrenzt
            // 
            this.mmUnbegrenzt.AutoSize = true;
            this.mmUnbegrenzt.Location = new System.Drawing.Point(18, 23);
            this.mmUnbegrenzt.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.mmUnbegrenzt.Name = "mmUnbegrenzt";
            this.mmUnbegrenzt.Size = new System.Drawing.Size(99, 23);
            this.mmUnbegrenzt.TabIndex = 16;
            this.mmUnbegrenzt.Text = "unbegrenzt";
            this.mmUnbegrenzt.UseVisualStyleBackColor = true;
            this.mmUnbegrenzt.CheckedChanged += new System.EventHandler(this.mmUnbegrenzt_CheckedChanged);
            this.mmUnbegrenzt.Click += new System.EventHandler(this.mmUnbegrenzt_Click);
            // 
            // mmDuell
            // 
            this.mmDuell.AutoSize = true;
            this.mmDuell.Location = new System.Drawing.Point(18, 161);
            this.mmDuell.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.mmDuell.Name = "mmDuell";
            this.mmDuell.Size = new System.Drawing.Size(87, 23);
            this.mmDuell.TabIndex = 15;
            this.mmDuell.Text = "Duell 7/3";
            this.mmDuell.UseVisualStyleBackColor = true;
            this.mmDuell.Click += new System.EventHandler(this.mmDuell_Click);
            // 
            // mm30s
            // 
            this.mm30s.AutoSize = true;
            this.mm30s.Location = new System.Drawing.Point(18, 46);
            this.mm30s.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.mm30s.Name = "mm30s";
            this.mm30s.Size = new System.Drawing.Size(109, 23);
            this.mm30s.TabIndex = 14;
            this.mm30s.Text = "30 Sekunden";
            this.mm30s.UseVisualStyleBackColor = true;
            this.mm30s.Click += new System.EventHandler(this.mm30s_Click);
            // 
            // mm4s
            // 
            this.mm4s.AutoSize = true;
            this.mm4s.Location = new System.Drawing.Point(18, 138);
            this.mm4s.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.mm4s.Name = "mm4s";
            this.mm4s.Size = new System.Drawing.Size(101, 23);
            this.mm4s.TabIndex = 13;
            this.mm4s.Text = "4 Sekunden";
            this.mm4s.UseVisualStyleBackColor = true;
            this.mm4s.Click += new System.EventHandler(this.mm4s_Click);
            // 
            // mm6s
            // 
            this.mm6s.AutoSize = true;
            this.mm6s.Location = new System.Drawing.Point(18, 115);
            this.mm6s.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.mm6s.Name = "mm6s";
            this.mm6s.Size = new System.Drawing.Size(101, 23);
            this.mm6s.TabIndex = 12;
            this.mm6s.Text = "6 Sekunden";
            this.mm6s.UseVisualStyleBackColor = true;
            this.mm6s.Click += new System.EventHandler(this.mm6s_Click);
            // 
            // mm8s
            // 
            this.mm8s.AutoSize = true;
            this.mm8s.Location = new System.Drawing.Point(18, 92);
            this.mm8s.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.mm8s.Name = "mm8s";
            this.mm8s.Size = new System.Drawing.Size(101, 23);
            this.mm8s.TabIndex = 11;
            this.mm8s.Text = "8 Sekunden";
            this.mm8s.UseVisualStyleBackColor = true;
            this.mm8s.Click += new System.EventHandler(this.mm8s_Click);
            // 
            // mm10s
            // 
            this.mm10s.AutoSize = true;
            this.mm10s.Checked = true;
            this.mm10s.Location = new System.Drawing.Point(18, 69);
            this.mm10s.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.mm10s.Name = "mm10s";
            this.mm10s.Size = new System.Drawing.Size(109, 23);
            this.mm10s.TabIndex = 10;
            this.mm10s.TabStop = true;
            this.mm10s.Text = "10 Sekunden";
            this.mm10s.UseVisualStyleBackColor = true;
            this.mm10s.Click += new System.EventHandler(this.mm10s_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            this.btnPrint.Location = new System.Drawing.Point(454, 297);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(137, 57);
            this.btnPrint.TabIndex = 18;
            this.btnPrint.Text = "Drucken";
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.rdb30mm);
            this.groupBox4.Controls.Add(this.rdb40mm);
            this.groupBox4.Controls.Add(this.rdb60mm);
            this.groupBox4.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox4.Location = new System.Drawing.Point(620, 186);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(190, 135);
            this.groupBox4.TabIndex = 19;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Lochdurchmesser";
            // 
            // rdb30mm
            // 
            this.rdb30mm.AutoSize = true;
            this.rdb30mm.Location = new System.Drawing.Point(18, 91);
            this.rdb30mm.Name = "rdb30mm";
            this.rdb30mm.Size = new System.Drawing.Size(131, 27);
            this.rdb30mm.TabIndex = 12;
            this.rdb30mm.Text = "30 mm (ISSF)";
            this.rdb30mm.UseVisualStyleBackColor = true;
            this.rdb30mm.CheckedChanged += new System.EventHandler(this.rdb30mm_CheckedChanged);
            // 
            // rdb40mm
            // 
            this.rdb40mm.AutoSize = true;
            this.rdb40mm.Checked = true;
            this.rdb40mm.Location = new System.Drawing.Point(18, 58);
            this.rdb40mm.Name = "rdb40mm";
            this.rdb40mm.Size = new System.Drawing.Size(171, 27);
            this.rdb40mm.TabIndex = 11;
            this.rdb40mm.TabStop = true;
            this.rdb40mm.Text = "40 mm (Quali SSV)";
            this.rdb40mm.UseVisualStyleBackColor = true;
            this.rdb40mm.CheckedChanged += new System.EventHandler(this.rdb40mm_CheckedChanged);
            // 
            // rdb60mm
            // 
            this.rdb60mm.AutoSize = true;
            this.rdb60mm.Location = new System.Drawing.Point(18, 25);
            this.rdb60mm.Name = "rdb60mm";
            this.rdb60mm.Size = new System.Drawing.Size(166, 27);
            this.rdb60mm.TabIndex = 10;
            this.rdb60mm.Text = "59.5 mm (LZ-Cup)";
            this.rdb60mm.UseVisualStyleBackColor = true;
            this.rdb60mm.CheckedChanged += new System.EventHandler(this.rdb60mm_CheckedChanged);
            // 
            // timingGraph
            // 
            this.timingGraph.BackColor = System.Drawing.Color.LightGray;
            this.timingGraph.Location = new System.Drawing.Point(438, 9);
            this.timingGraph.Name = "timingGraph";
            this.timingGraph.Size = new System.Drawing.Size(372, 172);
            this.timingGraph.TabIndex = 20;
            // 
            // btnNextSerie
            // 
            this.btnNextSerie.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNextSerie.Image = ((System.Drawing.Image)(resources.GetObject("btnNextSerie.Image")));
            this.btnNextSerie.Location = new System.Drawing.Point(454, 362);
            this.btnNextSerie.Name = "btnNextSerie";
            this.btnNextSerie.Size = new System.Drawing.Size(138, 57);
            this.btnNextSerie.TabIndex = 21;
            this.btnNextSerie.Text = "nächste Serie";
            this.btnNextSerie.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnNextSerie.UseVisualStyleBackColor = true;
            this.btnNextSerie.Visible = false;
            this.btnNextSerie.Click += new System.EventHandler(this.btnNextSerie_Click);
            // 
            // shooterPanel1
            // 
            this.shooterPanel1.BackColor = System.Drawing.Color.Transparent;
            this.shooterPanel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("shooterPanel1.BackgroundImage")));
            this.shooterPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.shooterPanel1.Location = new System.Drawing.Point(12, 9);
            this.shooterPanel1.Name = "shooterPanel1";
            this.shooterPanel1.Size = new System.Drawing.Size(414, 172);
            this.shooterPanel1.TabIndex = 0;
            this.shooterPanel1.TabStop = false;
            // 
            // frmMono
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(1008, 522);
            this.Controls.Add(this.btnNextSerie);
            this.Controls.Add(this.grpLadezeit);
            this.Controls.Add(this.timingGraph);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.lblStopwatch);
            this.Controls.Add(this.lblFixed00);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnRetry);
            this.Controls.Add(this.lblFehler);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.lblKommando);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnStartWettk);
            this.Controls.Add(this.shooterPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmMono";
            this.Text = "CommanderKS  v1.10.2  -    (c) targets.example ";
            this.Activated += new System.EventHandler(this.frmMono_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMono_FormClosing);
            this.grpLadezeit.ResumeLayout(false);
            this.grpLadezeit.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ShooterPanel shooterPanel1;
        private System.Windows.Forms.Button btnStartWettk;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Label lblKommando;
        private System.Windows.Forms.Label lblStopwatch;
        private System.Windows.Forms.Timer tmrSekunde;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.GroupBox grpLadezeit;
        private System.Windows.Forms.RadioButton rdb1Minute;
        private System.Windows.Forms.RadioButton rdb40Sekunden;
        private System.Windows.Forms.Label lblFehler;
        private System.Windows.Forms.Button btnRetry;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Label lblFixed00;
        private System.Windows.Forms.ToolStripStatusLabel tslStatus;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton mmUnbegrenzt;
        private System.Windows.Forms.RadioButton mmDuell;
        private System.Windows.Forms.RadioButton mm30s;
        private System.Windows.Forms.RadioButton mm4s;
        private System.Windows.Forms.RadioButton mm6s;
        private System.Windows.Forms.RadioButton mm8s;
        private System.Windows.Forms.RadioButton mm10s;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton rdb30mm;
        private System.Windows.Forms.RadioButton rdb40mm;
        private System.Windows.Forms.RadioButton rdb60mm;
        private TimingGraph timingGraph;
        private System.Windows.Forms.CheckBox chkProbe;
        private System.Windows.Forms.Button btnNextSerie;
    }
}
