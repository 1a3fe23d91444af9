namespace FENRATRA.UI.Forms
{
    partial class FormActivation
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("License Status", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            Infragistics.Win.UltraWinToolTip.UltraToolTipInfo ultraToolTipInfo2 = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo("License Status", Infragistics.Win.ToolTipImage.Default, null, Infragistics.Win.DefaultableBoolean.Default);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormActivation));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.buttonInfoClip = new Infragistics.Win.Misc.UltraButton();
            this.buttonBack = new Infragistics.Win.Misc.UltraButton();
            this.buttonNext = new Infragistics.Win.Misc.UltraButton();
            this.backPanel = new System.Windows.Forms.Panel();
            this.methodPanel = new System.Windows.Forms.Panel();
            this.labelMethod = new System.Windows.Forms.Label();
            this.progressBarTrial = new System.Windows.Forms.ProgressBar();
            this.radioButtonOffline = new System.Windows.Forms.RadioButton();
            this.radioButtonInternet = new System.Windows.Forms.RadioButton();
            this.labelActivationStatus = new System.Windows.Forms.Label();
            this.activatePanel = new System.Windows.Forms.Panel();
            this.buttonInstallIDCopy = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.buttonUnlockCodePaste = new System.Windows.Forms.Button();
            this.buttonActivationCodePaste = new System.Windows.Forms.Button();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.textBoxInstallationID = new System.Windows.Forms.TextBox();
            this.textBoxUnlockCode = new System.Windows.Forms.TextBox();
            this.textBoxActivationCode = new System.Windows.Forms.TextBox();
            this.labelInstallationID = new System.Windows.Forms.Label();
            this.labelUnlockCode = new System.Windows.Forms.Label();
            this.labelActivationCode = new System.Windows.Forms.Label();
            this.progressPanel = new System.Windows.Forms.Panel();
            this.labelProgress = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.infoPanel = new System.Windows.Forms.Panel();
            this.richTextBoxInfo = new System.Windows.Forms.RichTextBox();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.timerProgress = new System.Windows.Forms.Timer(this.components);
            this._FormActivation_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._FormActivation_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormActivation_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormActivation_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.tableLayoutPanel.SuspendLayout();
            this.backPanel.SuspendLayout();
            this.methodPanel.SuspendLayout();
            this.activatePanel.SuspendLayout();
            this.progressPanel.SuspendLayout();
            this.infoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel.Controls.Add(this.buttonInfoClip, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.buttonBack, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.buttonNext, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.backPanel, 0, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 37F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(480, 268);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // buttonInfoClip
            // 
            this.buttonInfoClip.Anchor = System.Windows.Forms.AnchorStyles.Left;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this.buttonInfoClip.Appearance = appearance1;
            this.buttonInfoClip.AutoSize = true;
            this.buttonInfoClip.ButtonStyle = ((Infragistics.Win.UIElementButtonStyle)(17));
            this.buttonInfoClip.Location = new System.Drawing.Point(7, 236);
            this.buttonInfoClip.Margin = new System.Windows.Forms.Padding(7, 3, 3, 7);
            this.buttonInfoClip.MinimumSize = new System.Drawing.Size(95, 23);
            this.buttonInfoClip.Name = "buttonInfoClip";
            this.buttonInfoClip.ShowFocusRect = false;
            this.buttonInfoClip.ShowOutline = false;
            this.buttonInfoClip.Size = new System.Drawing.Size(95, 23);
            this.buttonInfoClip.TabIndex = 25;
            this.buttonInfoClip.Text = "&Activation Info";
            this.buttonInfoClip.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.buttonInfoClip.Click += new System.EventHandler(this.buttonInfoClip_Click);
            // 
            // buttonBack
            // 
            this.buttonBack.Anchor = System.Windows.Forms.AnchorStyles.Right;
            appearance2.BackColor = System.Drawing.SystemColors.Control;
            this.buttonBack.Appearance = appearance2;
            this.buttonBack.AutoSize = true;
            this.buttonBack.ButtonStyle = ((Infragistics.Win.UIElementButtonStyle)(17));
            this.buttonBack.Location = new System.Drawing.Point(258, 236);
            this.buttonBack.Margin = new System.Windows.Forms.Padding(3, 3, 7, 7);
            this.buttonBack.MinimumSize = new System.Drawing.Size(95, 23);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.ShowFocusRect = false;
            this.buttonBack.ShowOutline = false;
            this.buttonBack.Size = new System.Drawing.Size(95, 23);
            this.buttonBack.TabIndex = 24;
            this.buttonBack.Text = "&Back";
            this.buttonBack.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Anchor = System.Windows.Forms.AnchorStyles.Right;
            appearance3.BackColor = System.Drawing.SystemColors.Control;
            this.buttonNext.Appearance = appearance3;
            this.buttonNext.AutoSize = true;
            this.buttonNext.ButtonStyle = ((Infragistics.Win.UIElementButtonStyle)(17));
            this.buttonNext.Location = new System.Drawing.Point(378, 236);
            this.buttonNext.Margin = new System.Windows.Forms.Padding(3, 3, 7, 7);
            this.buttonNext.MinimumSize = new System.Drawing.Size(95, 23);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.ShowFocusRect = false;
            this.buttonNext.ShowOutline = false;
            this.buttonNext.Size = new System.Drawing.Size(95, 23);
            this.buttonNext.TabIndex = 23;
            this.buttonNext.Text = "&Next";
            this.buttonNext.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // backPanel
            // 
            this.tableLayoutPanel.SetColumnSpan(this.backPanel, 3);
            this.backPanel.Controls.Add(this.methodPanel);
            this.backPanel.Controls.Add(this.activatePanel);
            this.backPanel.Controls.Add(this.progressPanel);
            this.backPanel.Controls.Add(this.infoPanel);
            this.backPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.backPanel.ForeColor = System.Drawing.SystemColors.Window;
            this.backPanel.Location = new System.Drawing.Point(3, 3);
            this.backPanel.Name = "backPanel";
            this.backPanel.Size = new System.Drawing.Size(474, 225);
            this.backPanel.TabIndex = 20;
            // 
            // methodPanel
            // 
            this.methodPanel.Controls.Add(this.labelMethod);
            this.methodPanel.Controls.Add(this.progressBarTrial);
            this.methodPanel.Controls.Add(this.radioButtonOffline);
            this.methodPanel.Controls.Add(this.radioButtonInternet);
            this.methodPanel.Controls.Add(this.labelActivationStatus);
            this.methodPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.methodPanel.Location = new System.Drawing.Point(0, 0);
            this.methodPanel.Name = "methodPanel";
            this.methodPanel.Size = new System.Drawing.Size(474, 225);
            this.methodPanel.TabIndex = 23;
            // 
            // labelMethod
            // 
            this.labelMethod.AutoSize = true;
            this.labelMethod.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMethod.ForeColor = System.Drawing.Color.White;
            this.labelMethod.Location = new System.Drawing.Point(22, 101);
            this.labelMethod.Name = "labelMethod";
            this.labelMethod.Size = new System.Drawing.Size(90, 16);
            this.labelMethod.TabIndex = 5;
            this.labelMethod.Text = "I want to ...";
            // 
            // progressBarTrial
            // 
            this.progressBarTrial.Location = new System.Drawing.Point(25, 60);
            this.progressBarTrial.Name = "progressBarTrial";
            this.progressBarTrial.Size = new System.Drawing.Size(319, 23);
            this.progressBarTrial.TabIndex = 0;
            this.progressBarTrial.Visible = false;
            // 
            // radioButtonOffline
            // 
            this.radioButtonOffline.AutoSize = true;
            this.radioButtonOffline.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonOffline.ForeColor = System.Drawing.Color.White;
            this.radioButtonOffline.Location = new System.Drawing.Point(25, 144);
            this.radioButtonOffline.Name = "radioButtonOffline";
            this.radioButtonOffline.Size = new System.Drawing.Size(112, 17);
            this.radioButtonOffline.TabIndex = 1;
            this.radioButtonOffline.TabStop = true;
            this.radioButtonOffline.Text = "Activate Offline";
            this.radioButtonOffline.UseVisualStyleBackColor = true;
            // 
            // radioButtonInternet
            // 
            this.radioButtonInternet.AutoSize = true;
            this.radioButtonInternet.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonInternet.ForeColor = System.Drawing.Color.White;
            this.radioButtonInternet.Location = new System.Drawing.Point(25, 121);
            this.radioButtonInternet.Name = "radioButtonInternet";
            this.radioButtonInternet.Size = new System.Drawing.Size(142, 17);
            this.radioButtonInternet.TabIndex = 0;
            this.radioButtonInternet.TabStop = true;
            this.radioButtonInternet.Text = "Activate via Internet";
            this.radioButtonInternet.UseVisualStyleBackColor = true;
            // 
            // labelActivationStatus
            // 
            this.labelActivationStatus.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelActivationStatus.ForeColor = System.Drawing.Color.White;
            this.labelActivationStatus.Location = new System.Drawing.Point(22, 27);
            this.labelActivationStatus.Name = "labelActivationStatus";
            this.labelActivationStatus.Size = new System.Drawing.Size(427, 56);
            this.labelActivationStatus.TabIndex = 0;
            this.labelActivationStatus.Text = "Fetching License status...";
            ultraToolTipInfo1.ToolTipText = "License Status";
            this.ultraToolTipManager1.SetUltraToolTip(this.labelActivationStatus, ultraToolTipInfo1);
            // 
            // activatePanel
            // 
            this.activatePanel.Controls.Add(this.buttonInstallIDCopy);
            this.activatePanel.Controls.Add(this.buttonUnlockCodePaste);
            this.activatePanel.Controls.Add(this.buttonActivationCodePaste);
            this.activatePanel.Controls.Add(this.textBoxDescription);
            this.activatePanel.Controls.Add(this.textBoxInstallationID);
            this.activatePanel.Controls.Add(this.textBoxUnlockCode);
            this.activatePanel.Controls.Add(this.textBoxActivationCode);
            this.activatePanel.Controls.Add(this.labelInstallationID);
            this.activatePanel.Controls.Add(this.labelUnlockCode);
            this.activatePanel.Controls.Add(this.labelActivationCode);
            this.activatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.activatePanel.ForeColor = System.Drawing.SystemColors.Window;
            this.activatePanel.Location = new System.Drawing.Point(0, 0);
            this.activatePanel.Name = "activatePanel";
            this.activatePanel.Size = new System.Drawing.Size(474, 225);
            this.activatePanel.TabIndex = 1;
            // 
            // buttonInstallIDCopy
            // 
            this.buttonInstallIDCopy.ImageIndex = 0;
            this.buttonInstallIDCopy.ImageList = this.imageList1;
            this.buttonInstallIDCopy.Location = new System.Drawing.Point(426, 45);
            this.buttonInstallIDCopy.Name = "buttonInstallIDCopy";
            this.buttonInstallIDCopy.Size = new System.Drawing.Size(23, 24);
            this.buttonInstallIDCopy.TabIndex = 7;
            this.buttonInstallIDCopy.UseVisualStyleBackColor = true;
            this.buttonInstallIDCopy.Click += new System.EventHandler(this.buttonInstallIDCopy_Click);
            // 
            // imageList1
            // 
            this.imageList1.Images.AddStrip(global::FENRATRA.Resources.SharedResources.Blank("FormActivation.imageList1", 48, 16)); // no .resx: blank copy/cut/paste images
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "buttonCopy16.bmp");
            this.imageList1.Images.SetKeyName(1, "buttonCut16.bmp");
            this.imageList1.Images.SetKeyName(2, "buttonPaste16.bmp");
            // 
            // buttonUnlockCodePaste
            // 
            this.buttonUnlockCodePaste.ImageIndex = 2;
            this.buttonUnlockCodePaste.ImageList = this.imageList1;
            this.buttonUnlockCodePaste.Location = new System.Drawing.Point(426, 73);
            this.buttonUnlockCodePaste.Name = "buttonUnlockCodePaste";
            this.buttonUnlockCodePaste.Size = new System.Drawing.Size(23, 23);
            this.buttonUnlockCodePaste.TabIndex = 4;
            this.buttonUnlockCodePaste.UseVisualStyleBackColor = true;
            this.buttonUnlockCodePaste.Click += new System.EventHandler(this.buttonUnlockCodePaste_Click);
            // 
            // buttonActivationCodePaste
            // 
            this.buttonActivationCodePaste.ImageIndex = 2;
            this.buttonActivationCodePaste.ImageList = this.imageList1;
            this.buttonActivationCodePaste.Location = new System.Drawing.Point(426, 17);
            this.buttonActivationCodePaste.Name = "buttonActivationCodePaste";
            this.buttonActivationCodePaste.Size = new System.Drawing.Size(23, 23);
            this.buttonActivationCodePaste.TabIndex = 2;
            this.buttonActivationCodePaste.UseVisualStyleBackColor = true;
            this.buttonActivationCodePaste.Click += new System.EventHandler(this.buttonActivationCodePaste_Click);
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this.textBoxDescription.ForeColor = System.Drawing.Color.White;
            this.textBoxDescription.Location = new System.Drawing.Point(27, 144);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.ReadOnly = true;
            this.textBoxDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxDescription.Size = new System.Drawing.Size(422, 68);
            this.textBoxDescription.TabIndex = 8;
            // 
            // textBoxInstallationID
            // 
            this.textBoxInstallationID.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this.textBoxInstallationID.ForeColor = System.Drawing.Color.White;
            this.textBoxInstallationID.Location = new System.Drawing.Point(127, 48);
            this.textBoxInstallationID.Name = "textBoxInstallationID";
            this.textBoxInstallationID.ReadOnly = true;
            this.textBoxInstallationID.Size = new System.Drawing.Size(280, 20);
            this.textBoxInstallationID.TabIndex = 6;
            // 
            // textBoxUnlockCode
            // 
            this.textBoxUnlockCode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this.textBoxUnlockCode.ForeColor = System.Drawing.Color.White;
            this.textBoxUnlockCode.Location = new System.Drawing.Point(127, 74);
            this.textBoxUnlockCode.Multiline = true;
            this.textBoxUnlockCode.Name = "textBoxUnlockCode";
            this.textBoxUnlockCode.Size = new System.Drawing.Size(280, 60);
            this.textBoxUnlockCode.TabIndex = 3;
            // 
            // textBoxActivationCode
            // 
            this.textBoxActivationCode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this.textBoxActivationCode.ForeColor = System.Drawing.Color.White;
            this.textBoxActivationCode.Location = new System.Drawing.Point(127, 22);
            this.textBoxActivationCode.MaxLength = LicenseCodeLength;
            this.textBoxActivationCode.Name = "textBoxActivationCode";
            this.textBoxActivationCode.Size = new System.Drawing.Size(280, 20);
            this.textBoxActivationCode.TabIndex = 1;
            this.textBoxActivationCode.TextChanged += new System.EventHandler(this.textBoxActivationCode_TextChanged);
            // 
            // labelInstallationID
            // 
            this.labelInstallationID.AutoSize = true;
            this.labelInstallationID.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelInstallationID.ForeColor = System.Drawing.Color.White;
            this.labelInstallationID.Location = new System.Drawing.Point(22, 51);
            this.labelInstallationID.Name = "labelInstallationID";
            this.labelInstallationID.Size = new System.Drawing.Size(88, 13);
            this.labelInstallationID.TabIndex = 5;
            this.labelInstallationID.Text = "Installation ID";
            // 
            // labelUnlockCode
            // 
            this.labelUnlockCode.AutoSize = true;
            this.labelUnlockCode.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUnlockCode.ForeColor = System.Drawing.Color.White;
            this.labelUnlockCode.Location = new System.Drawing.Point(24, 77);
            this.labelUnlockCode.Name = "labelUnlockCode";
            this.labelUnlockCode.Size = new System.Drawing.Size(66, 26);
            this.labelUnlockCode.TabIndex = 1;
            this.labelUnlockCode.Text = "Unlock\r\nCertificate";
            // 
            // labelActivationCode
            // 
            this.labelActivationCode.AutoSize = true;
            this.labelActivationCode.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelActivationCode.ForeColor = System.Drawing.Color.White;
            this.labelActivationCode.Location = new System.Drawing.Point(24, 25);
            this.labelActivationCode.Name = "labelActivationCode";
            this.labelActivationCode.Size = new System.Drawing.Size(97, 13);
            this.labelActivationCode.TabIndex = 0;
            this.labelActivationCode.Text = "Activation Code";
            // 
            // progressPanel
            // 
            this.progressPanel.Controls.Add(this.labelProgress);
            this.progressPanel.Controls.Add(this.progressBar);
            this.progressPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.progressPanel.Location = new System.Drawing.Point(0, 0);
            this.progressPanel.Name = "progressPanel";
            this.progressPanel.Size = new System.Drawing.Size(474, 225);
            this.progressPanel.TabIndex = 6;
            // 
            // labelProgress
            // 
            this.labelProgress.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelProgress.ForeColor = System.Drawing.Color.White;
            this.labelProgress.Location = new System.Drawing.Point(26, 45);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new System.Drawing.Size(319, 75);
            this.labelProgress.TabIndex = 6;
            ultraToolTipInfo2.ToolTipText = "License Status";
            this.ultraToolTipManager1.SetUltraToolTip(this.labelProgress, ultraToolTipInfo2);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(26, 144);
            this.progressBar.Maximum = 60;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(319, 23);
            this.progressBar.Step = 1;
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 0;
            // 
            // infoPanel
            // 
            this.infoPanel.Controls.Add(this.richTextBoxInfo);
            this.infoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoPanel.Location = new System.Drawing.Point(0, 0);
            this.infoPanel.Name = "infoPanel";
            this.infoPanel.Size = new System.Drawing.Size(474, 225);
            this.infoPanel.TabIndex = 6;
            // 
            // richTextBoxInfo
            // 
            this.richTextBoxInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxInfo.Location = new System.Drawing.Point(0, 0);
            this.richTextBoxInfo.Name = "richTextBoxInfo";
            this.richTextBoxInfo.ReadOnly = true;
            this.richTextBoxInfo.Size = new System.Drawing.Size(474, 225);
            this.richTextBoxInfo.TabIndex = 0;
            this.richTextBoxInfo.Text = "";
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // timerProgress
            // 
            this.timerProgress.Interval = 500;
            this.timerProgress.Tick += new System.EventHandler(this.timerProgress_Tick);
            // 
            // _FormActivation_Toolbars_Dock_Area_Left
            // 
            this._FormActivation_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormActivation_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this._FormActivation_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._FormActivation_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormActivation_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 0);
            this._FormActivation_Toolbars_Dock_Area_Left.Name = "_FormActivation_Toolbars_Dock_Area_Left";
            this._FormActivation_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 268);
            this._FormActivation_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // ultraToolbarsManager1
            // 
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            // 
            // _FormActivation_Toolbars_Dock_Area_Right
            // 
            this._FormActivation_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormActivation_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this._FormActivation_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._FormActivation_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormActivation_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(480, 0);
            this._FormActivation_Toolbars_Dock_Area_Right.Name = "_FormActivation_Toolbars_Dock_Area_Right";
            this._FormActivation_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 268);
            this._FormActivation_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _FormActivation_Toolbars_Dock_Area_Top
            // 
            this._FormActivation_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormActivation_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this._FormActivation_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._FormActivation_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormActivation_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._FormActivation_Toolbars_Dock_Area_Top.Name = "_FormActivation_Toolbars_Dock_Area_Top";
            this._FormActivation_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(480, 0);
            this._FormActivation_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _FormActivation_Toolbars_Dock_Area_Bottom
            // 
            this._FormActivation_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormActivation_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this._FormActivation_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._FormActivation_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormActivation_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 268);
            this._FormActivation_Toolbars_Dock_Area_Bottom.Name = "_FormActivation_Toolbars_Dock_Area_Bottom";
            this._FormActivation_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(480, 0);
            this._FormActivation_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // FormActivation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            this.ClientSize = new System.Drawing.Size(480, 268);
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this._FormActivation_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._FormActivation_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._FormActivation_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._FormActivation_Toolbars_Dock_Area_Bottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = System.Drawing.SystemIcons.Application; // no .resx: the default icon
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormActivation";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "VirtualPlant Activation";
            this.Shown += new System.EventHandler(this.FormActivation_Shown);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.backPanel.ResumeLayout(false);
            this.methodPanel.ResumeLayout(false);
            this.methodPanel.PerformLayout();
            this.activatePanel.ResumeLayout(false);
            this.activatePanel.PerformLayout();
            this.progressPanel.ResumeLayout(false);
            this.infoPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel backPanel;
        private System.Windows.Forms.Panel activatePanel;
        private System.Windows.Forms.Panel methodPanel;
        private System.Windows.Forms.Label labelActivationStatus;
        private System.Windows.Forms.RadioButton radioButtonOffline;
        private System.Windows.Forms.RadioButton radioButtonInternet;
        private System.Windows.Forms.ProgressBar progressBarTrial;
        private System.Windows.Forms.Label labelMethod;
        private System.Windows.Forms.Label labelInstallationID;
        private System.Windows.Forms.Label labelUnlockCode;
        private System.Windows.Forms.Label labelActivationCode;
        private System.Windows.Forms.TextBox textBoxInstallationID;
        private System.Windows.Forms.TextBox textBoxUnlockCode;
        private System.Windows.Forms.TextBox textBoxActivationCode;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.Button buttonActivationCodePaste;
        private System.Windows.Forms.Button buttonInstallIDCopy;
        private System.Windows.Forms.Button buttonUnlockCodePaste;
        private System.Windows.Forms.ImageList imageList1;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        private System.Windows.Forms.Panel progressPanel;
        private System.Windows.Forms.Label labelProgress;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Timer timerProgress;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormActivation_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormActivation_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormActivation_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormActivation_Toolbars_Dock_Area_Bottom;
        private Infragistics.Win.Misc.UltraButton buttonNext;
        private Infragistics.Win.Misc.UltraButton buttonInfoClip;
        private Infragistics.Win.Misc.UltraButton buttonBack;
        private System.Windows.Forms.Panel infoPanel;
        private System.Windows.Forms.RichTextBox richTextBoxInfo;
    }
}
