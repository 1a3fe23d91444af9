
/*
 * Shows a simulation project's run state, clock, event queue size and time-warp status in a
 * WinForms bar, and can start a stopped simulation. AttachProject subscribes to the project's
 * state-change event, and each change calls UpdateUI. UpdateUI recolours the bar, shows or hides
 * the labels, and runs the one-second refresh timer only while the state is Running. Each tick
 * reads time, queue size and warp speeds from the project and rewrites the labels, and a faster
 * timer makes the warp label blink when real time falls behind. The embedded mini control bar is
 * handed the same editor and project.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using FENRATRA.Talnedor.UI;

namespace FENRATRA.Talnedor.Designer.UI
{
    public class UserControlSimulationControlBar : UserControl, FENRATRA.IProjectable
    {
        /// <summary>
        /// A requested warp above this is shown as "Run Through Mode" instead of as a number.
        /// </summary>
        private const double MaxWarp = 60;
        private ISym3BaseEditor editor;
        private ISym3Project m_project;
        private Timer m_updateSimTimeTimer;
        private Timer m_blinkTimeWrapTimer;
        private System.ComponentModel.IContainer components;
        private FENRATRA.UI.AwesomePanel awesomePanel1;
        private System.Windows.Forms.Label labelSimTime;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button buttonStartStop;
        private FENRATRA.UI.Controls.SplitButton splitButton1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripStart;
        private System.Windows.Forms.ToolStripMenuItem startNowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startAtToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox timeToolStripMenuItem;
        private UserControlMiniControlBar userControlMiniControlBar1;
        private System.Windows.Forms.Label labelWarp;

        /// <summary>
        /// The UpdateUI call at the end returns at once, because no project is attached yet.
        /// </summary>
        public UserControlSimulationControlBar()
        {
            InitializeComponent();
            m_updateSimTimeTimer = new Timer();
            m_updateSimTimeTimer.Tick += new EventHandler(UpdateSimTimeTimer_Tick);
            m_updateSimTimeTimer.Interval = 1000;

            m_blinkTimeWrapTimer = new Timer();
            m_blinkTimeWrapTimer.Tick += new EventHandler(timerBlinkTimeWrapText_Tick);
            m_blinkTimeWrapTimer.Interval = 333;
            UpdateUI();
      }

        /// <summary>
        /// The setter hands the editor on to the mini bar; the editor's ReplayRecordingEnabled flag
        /// is read when a start is requested.
        /// </summary>
        public ISym3BaseEditor Editor
        {
            get
            {
                return editor;
            }
            set
            {
                editor = value;
                userControlMiniControlBar1.Editor = value;
                UpdateUI();
            }
        }

        private void OnProjectSimulationRunningChanged(ISym3Project project,
            SimulationRunningState previousState, DateTime time)
        {
            UpdateUI();
      }

        /// <summary>
        /// Any state other than Stopped turns the bar orange and shows both labels. Only Running
        /// starts the refresh timer, so in any other non-Stopped state the labels stay visible but
        /// empty.
        /// </summary>
        private void UpdateUI()
        {
            if(m_project == null)
                return;

            labelWarp.Visible = m_project.SimulationState != SimulationRunningState.Stopped;
            labelSimTime.Visible = m_project.SimulationState != SimulationRunningState.Stopped;
            pictureBox1.Visible = false;

            if(m_project.SimulationState != SimulationRunningState.Stopped)
            {
                BackColor = System.Drawing.Color.FromArgb(255, 255, 106, 0);
            }
            else
            {
                BackColor = System.Drawing.Color.FromArgb(255, 128, 128, 128);
            }

            if(m_project.SimulationState == SimulationRunningState.Running)
            {
                m_updateSimTimeTimer.Start();
            }
            else
            {
                labelSimTime.Text = "";
                labelWarp.Text = "";
                m_updateSimTimeTimer.Stop();
            }
      }

        private void UpdateSimTimeTimer_Tick(Object sender, EventArgs e)
        {
            UpdateSimulationTime();
      }
        private void UpdateSimulationTime()
        {
            if(m_project == null)
                return;

            // SimulationTime is read as a Windows file time and turned into local time. Only
            // hours, minutes and seconds are shown, each padded to two digits, so 7:05:03 appears
            // as "07:05:03" and the date is dropped.
            DateTime dtSimTime = DateTime.FromFileTime(m_project.SimulationTime);
            string hour = dtSimTime.Hour.ToString();
            if(dtSimTime.Hour < 10)
                hour = "0" + hour;
            string min = dtSimTime.Minute.ToString();
            if(dtSimTime.Minute < 10)
                min = "0" + min;
            string sec = dtSimTime.Second.ToString();
            if(dtSimTime.Second < 10)
                sec = "0" + sec;

            int queueSize = m_project.EventQueueSize;
            labelSimTime.Text = String.Format("Simulation Time = {0}:{1}:{2}  " +
                "Event Queue Size = {3}", hour, min, sec, queueSize);
            labelWarp.Text = "";

            double requestedWarp, actualWarp;
            // Note the out order: actual warp comes first, then requested.
            m_project.GetWarpSpeeds(out actualWarp, out requestedWarp);

            // A requested warp of exactly 1.0 means real time. For example, a request of 10 with
            // an actual 9.876 shows "x 10" and "x 9.88", a request of 61 shows Run Through Mode,
            // and a request of 2.5 is cut to "x 2" by the int cast.
            if(requestedWarp != 1.0)
            {
                m_blinkTimeWrapTimer.Enabled = false;
                if(requestedWarp > MaxWarp)
                {
                    labelWarp.Text = "Run Through Mode";
                }
                else
                {
                    labelWarp.Text = String.Format("Requested Time Warp = x {0}, Actual Time Warp = x {1:F2}",
                        (int)requestedWarp, actualWarp);
                }
                labelWarp.Visible = true;
            }
            else
            {
                // Rounding first means an actual 0.996 counts as 1.00 and is not flagged, while
                // 0.994 becomes 0.99 and starts the blink. This branch leaves Visible alone so
                // that the blink timer can toggle it.
                if(Math.Round(actualWarp, 2) < 1.0)
                {
                    labelWarp.Text = String.Format("Real Time Compromised: Actual Time Warp = x {0:F2}", actualWarp);
                    m_blinkTimeWrapTimer.Enabled = true;
                }
                else
                {
                    m_blinkTimeWrapTimer.Enabled = false;
                    labelWarp.Text = String.Format("Real Time Speed");
                    labelWarp.Visible = true;
                }
            }
      }
        private void buttonStartStop_Click(Object sender, EventArgs e)
        {
            if(m_project == null)
                return;

            if(m_project.SimulationState == SimulationRunningState.Stopped)
            {
                m_project.StartSimulation(editor != null ? editor.ReplayRecordingEnabled : false);
            }

      }

        /// <summary>
        /// A start is only requested from Stopped, and a click in any other state does nothing.
        /// Replay recording is false when no editor is set.
        /// </summary>
        private void button1_Click(Object sender, EventArgs e)
        {
            if(m_project == null)
                return;

            if(m_project.SimulationState == SimulationRunningState.Stopped)
            {
                m_project.StartSimulation(editor != null ? editor.ReplayRecordingEnabled : false);
            }
      }

        private void timeToolStripMenuItem_TextChanged(Object sender, EventArgs e)
        {
            MessageBox.Show("hello");
        }

        /// <summary>
        /// The project must be an ISym3Project for the subscription to work. The labels are not
        /// refreshed here, only at the next state change.
        /// </summary>
        public bool AttachProject(FENRATRA.IBaseProject project)
        {
            m_project = project as ISym3Project;
            m_project.OnSimulationStateChanged +=
                new SimulationStateChangedEventHandler(OnProjectSimulationRunningChanged);
            userControlMiniControlBar1.AttachProject(project);
            return true;
        }

        public bool DetachProject()
        {
            if(m_project != null)
            {
                // Removing a newly built delegate works because delegates compare equal by their
                // target and method.
                m_project.OnSimulationStateChanged -=
                    new SimulationStateChangedEventHandler(OnProjectSimulationRunningChanged);
            }
            userControlMiniControlBar1.DetachProject();
            m_project = null;
            return true;
        }

        public IBaseProject BaseProject
        {
            get { return m_project; }
        }

        /// <summary>
        /// Toggled every 333 ms, so while it is enabled the label flashes about one and a half
        /// times a second.
        /// </summary>
        private void timerBlinkTimeWrapText_Tick(object sender, EventArgs e)
        {
            labelWarp.Visible = !labelWarp.Visible;
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The start button, the split button with its Start Now and Start at menu, the panel and
        /// the picture box are all created hidden. The labels and the mini bar are the visible
        /// content.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlSimulationControlBar));
            labelSimTime = new System.Windows.Forms.Label();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            awesomePanel1 = new FENRATRA.UI.AwesomePanel(components);
            buttonStartStop = new System.Windows.Forms.Button();
            splitButton1 = new FENRATRA.UI.Controls.SplitButton();
            contextMenuStripStart = new System.Windows.Forms.ContextMenuStrip(components);
            startNowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            startAtToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            timeToolStripMenuItem = new System.Windows.Forms.ToolStripTextBox();
            labelWarp = new System.Windows.Forms.Label();
            userControlMiniControlBar1 = new UserControlMiniControlBar();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.contextMenuStripStart.SuspendLayout();
            this.SuspendLayout();
            // labelSimTime
            this.labelSimTime.AutoSize = true;
            this.labelSimTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSimTime.ForeColor = System.Drawing.Color.White;
            this.labelSimTime.Location = new System.Drawing.Point(3, 9);
            this.labelSimTime.Name = "labelSimTime";
            this.labelSimTime.Size = new System.Drawing.Size(96, 13);
            this.labelSimTime.TabIndex = 4;
            this.labelSimTime.Text = "Simulation Time";
            // pictureBox1
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::FENRATRA.Resources.SharedResources.Blank("UserControlSimulationControlBar.pictureBox1.Image", 16, 16);
            this.pictureBox1.Location = new System.Drawing.Point(954, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(43, 43);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // awesomePanel1
            this.awesomePanel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.awesomePanel1.Antialias = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.awesomePanel1.BackColor = System.Drawing.Color.Transparent;
            this.awesomePanel1.BackgroundImageEx = null;
            this.awesomePanel1.BackgroundImageWrap = FENRATRA.UI.AwesomePanelImageMode.None;
            this.awesomePanel1.BorderColor = System.Drawing.Color.Gainsboro;
            this.awesomePanel1.BorderWidth = ((uint)(1u));
            this.awesomePanel1.FirstColor = System.Drawing.Color.LightSteelBlue;
            this.awesomePanel1.GradientMode = FENRATRA.UI.AwesomePanelGradient.Vertical;
            this.awesomePanel1.HatchColor = System.Drawing.Color.White;
            this.awesomePanel1.Location = new System.Drawing.Point(203, -2);
            this.awesomePanel1.Name = "awesomePanel1";
            this.awesomePanel1.Radius = ((uint)(0u));
            this.awesomePanel1.SecondColor = System.Drawing.Color.Transparent;
            this.awesomePanel1.ShadowColor = System.Drawing.Color.Black;
            this.awesomePanel1.ShadowDistance = ((uint)(0u));
            this.awesomePanel1.Size = new System.Drawing.Size(27, 53);
            this.awesomePanel1.TabIndex = 3;
            this.awesomePanel1.Visible = false;
            // buttonStartStop
            this.buttonStartStop.Image = global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.StartSimulation_32;
            this.buttonStartStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonStartStop.Location = new System.Drawing.Point(122, 3);
            this.buttonStartStop.Name = "buttonStartStop";
            this.buttonStartStop.Size = new System.Drawing.Size(75, 37);
            this.buttonStartStop.TabIndex = 7;
            this.buttonStartStop.Text = "        Start";
            this.buttonStartStop.UseVisualStyleBackColor = true;
            this.buttonStartStop.Visible = false;
            this.buttonStartStop.Click += new System.EventHandler(this.button1_Click);
            // splitButton1
            this.splitButton1.ClickedImage = "Clicked";
            this.splitButton1.ContextMenuStrip = this.contextMenuStripStart;
            this.splitButton1.DisabledImage = "Disabled";
            this.splitButton1.FocusedImage = "Focused";
            this.splitButton1.HoverImage = "Hover";
            this.splitButton1.ImageKey = "Normal";
            this.splitButton1.Location = new System.Drawing.Point(122, 38);
            this.splitButton1.Name = "splitButton1";
            this.splitButton1.NormalImage = "Normal";
            this.splitButton1.Size = new System.Drawing.Size(75, 12);
            this.splitButton1.TabIndex = 6;
            this.splitButton1.UseVisualStyleBackColor = true;
            this.splitButton1.Visible = false;
            // contextMenuStripStart
            this.contextMenuStripStart.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startNowToolStripMenuItem,
            this.startAtToolStripMenuItem});
            this.contextMenuStripStart.Name = "contextMenuStripStart";
            this.contextMenuStripStart.Size = new System.Drawing.Size(127, 48);
            // startNowToolStripMenuItem
            this.startNowToolStripMenuItem.Name = "startNowToolStripMenuItem";
            this.startNowToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.startNowToolStripMenuItem.Text = "Start Now";
            // startAtToolStripMenuItem
            this.startAtToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.timeToolStripMenuItem});
            this.startAtToolStripMenuItem.Name = "startAtToolStripMenuItem";
            this.startAtToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.startAtToolStripMenuItem.Text = "Start at...";
            // timeToolStripMenuItem
            this.timeToolStripMenuItem.AcceptsReturn = true;
            this.timeToolStripMenuItem.Name = "timeToolStripMenuItem";
            this.timeToolStripMenuItem.Size = new System.Drawing.Size(152, 23);
            this.timeToolStripMenuItem.Text = "6:00";
            this.timeToolStripMenuItem.TextChanged += new System.EventHandler(this.timeToolStripMenuItem_TextChanged);
            // labelWarp
            this.labelWarp.AutoSize = true;
            this.labelWarp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWarp.ForeColor = System.Drawing.Color.White;
            this.labelWarp.Location = new System.Drawing.Point(3, 29);
            this.labelWarp.Name = "labelWarp";
            this.labelWarp.Size = new System.Drawing.Size(77, 13);
            this.labelWarp.TabIndex = 4;
            this.labelWarp.Text = "Warp Speed";
            // userControlMiniControlBar1
            this.userControlMiniControlBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.userControlMiniControlBar1.Editor = null;
            this.userControlMiniControlBar1.Location = new System.Drawing.Point(367, 3);
            this.userControlMiniControlBar1.Name = "userControlMiniControlBar1";
            this.userControlMiniControlBar1.Size = new System.Drawing.Size(320, 44);
            this.userControlMiniControlBar1.TabIndex = 8;
            // UserControlSimulationControlBar
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.SlateGray;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.userControlMiniControlBar1);
            this.Controls.Add(this.buttonStartStop);
            this.Controls.Add(this.splitButton1);
            this.Controls.Add(this.awesomePanel1);
            this.Controls.Add(this.labelWarp);
            this.Controls.Add(this.labelSimTime);
            this.Name = "UserControlSimulationControlBar";
            this.Size = new System.Drawing.Size(1000, 51);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.contextMenuStripStart.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
