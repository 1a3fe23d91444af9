/*
 * A WinForms control that lists option tabs on the left and, on the right, shows the selected
 * tab's groups stacked in a scrolling panel. Each tab is kept both in an internal list and as a
 * list box item whose Tag points back to the tab; Add and Remove keep the two in step. Selecting
 * an item rebuilds the right-hand page: it clears it, shows the tab's icon and title, lays out a
 * title bar and the group's control for each group, sizes the scroll area, raises
 * SelectedTabIndexChanged and then records the previous selection. Apply and Reset pass through
 * each tab to its groups' controls.
 */
namespace FENRATRA.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Infragistics.Win;
    using Infragistics.Win.Misc;

    public class OptionsPanel : UserControl
    {
        /// <summary>
        /// Raised near the end of the selection handler, after the page is rebuilt, with the list
        /// box's sender and arguments; it is not raised when the selected item is missing or holds
        /// no Tab.
        /// </summary>
        public event EventHandler SelectedTabIndexChanged;

        #region Public Properties

        /// <summary>
        /// Gets or sets the List box width.
        /// </summary>
        /// <value>The List box width.</value>
        [Browsable(true), Category("OptionsPanel Properties"), DefaultValue("160")]
        public int ListBoxWidth
        {
            get
            {
                return this._listBoxWidth;
            }
            set
            {
                // Every assignment re-runs the layout, so the list box and right panel move at
                // once.
                this._listBoxWidth = value;
                this.UpdatePanelsLocationAndSize();
            }
        }

        /// <summary>
        /// Gets or sets the marge between panels.
        /// </summary>
        /// <value>The marge between panels.</value>
        [Browsable(true), Category("OptionsPanel Properties"), DefaultValue("5")]
        public int MargeBetweenPanels
        {
            get
            {
                return this._margeBetweenPanels;
            }
            set
            {
                // Like ListBoxWidth, changing the gap immediately moves and resizes the right
                // panel.
                this._margeBetweenPanels = value;
                this.UpdatePanelsLocationAndSize();
            }
        }

        /// <summary>
        /// Reads straight from the list box; the setter silently ignores values outside 0 to Count
        /// - 1, so it cannot be used to clear the selection.
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                return this.options1.SelectedIndex;
            }
            set
            {
                if (value < 0) return;
                // The bound uses arrayTabs, which matches the list box item count as long as tabs
                // are only added through Add.
                if (value >= this.arrayTabs.Count) return;

                this.options1.SelectedIndex = value;
            }
        }

        public int Count
        {
            get
            {
                return this.arrayTabs.Count;
            }
        }

        public Tab SelectedTab
        {
            get
            {
                if (this.options1.SelectedIndex < 0 || this.options1.SelectedIndex >= this.arrayTabs.Count)
                    return null;

                // Indexes arrayTabs with the list box index, which relies on both collections
                // holding the tabs in the same order.
                return this.arrayTabs[this.options1.SelectedIndex];
            }
        }

        /// <summary>
        /// Set only at the end of the selection handler, after SelectedTabIndexChanged is raised,
        /// so handlers of that event still see the earlier selection here.
        /// </summary>
        public Tab PreviousSelectedTab
        {
            get;
            set;
        }

        /// <summary>
        /// Starts at -1 from the constructor and, like PreviousSelectedTab, is updated only after
        /// the event fires.
        /// </summary>
        public int PreviousSelectedTabIndex
        {
            get;
            set;
        }

        public Color GradientStartColor
        {
            set
            {
            }
        }

        public PictureBoxSizeMode PanelIconSizeMode
        {
            get
            {
                return this.panelIcon.SizeMode;
            }
            set
            {
                this.panelIcon.SizeMode = value;
            }
        }

        #endregion Public Properties

        #region Class members

        /// <summary>
        /// Holds the tabs in the same order as the list box items.
        /// </summary>
        List<Tab> arrayTabs = new List<Tab>();

        /// <summary>
        /// Left margin of page content; the scroll width adds it twice so the right margin matches.
        /// </summary>
        const int OriginalPosX = 17;
        const int OriginalPosY = 0;

        int m_PosX = OriginalPosX;
        /// <summary>
        /// Running vertical cursor for the page layout, reset to 0 on every selection.
        /// </summary>
        int m_PosY;
        /// <summary>
        /// Gap added below each group's control before the next title bar.
        /// </summary>
        int m_margeBetweenGroups = 6;

        int _listBoxWidth = 160;

        int _margeBetweenPanels = 5;

        #endregion Class members

        public OptionsPanel()
        {
            this.InitializeComponent();

            // These assignments replace the designer layout: with the designer size of 737, the
            // list box becomes 160 wide, the right panel moves to X 165 and its width becomes 737
            // - 165 = 572.
            this.ListBoxWidth = 160;
            this.MargeBetweenPanels = 5;

            this.PreviousSelectedTab = null;
            this.PreviousSelectedTabIndex = -1;
        }

        public void Add(Tab newTab)
        {
            // The new tab is appended to both collections but not selected.
            this.arrayTabs.Add(newTab);
            this.AddTabInList(newTab);
        }

        public void Remove(Tab tabToRemove)
        {
            this.arrayTabs.Remove(tabToRemove);

            // The header icon and title are cleared even when the removed tab was not the selected
            // one.
            this.panelIcon.Image = null;
            this.labelTitle.Text = "";

            foreach (Office2007ListBoxItem item in this.options1.Items)
            {
                if (item.Tag == tabToRemove)
                {
                    this.options1.Items.Remove(item);
                    // Returning right after the removal keeps the loop from going on over the item
                    // collection it just changed; only the first matching item is removed.
                    return ;
                }
            }
        }

        /// <summary>
        /// Applies this instance.
        /// </summary>
        public void Apply()
        {
            foreach (Office2007ListBoxItem item in this.options1.Items)
            {
                Tab tab = item.Tag as Tab;

                // An item whose Tag is not a Tab ends the loop, so later items are not applied.
                if (tab == null) return;

                tab.Apply();
            }
        }

        /// <summary>
        /// Updates the tab text.
        /// </summary>
        /// <param name="tab">The tab.</param>
        /// <param name="newText">The text.</param>
        public void UpdateTabText(Tab tab, string newText)
        {
            // Tracks the item's position so that only its rectangle is repainted, rather than the
            // whole list.
            int index = 0;

            foreach (Office2007ListBoxItem item in this.options1.Items)
            {
                if ((Tab)item.Tag == tab)
                {
                    tab.Text = newText;
                    item.Text = newText;
                    Rectangle rect = this.options1.GetItemRectangle(index);
                    this.options1.Invalidate(rect);
                    return;
                }

                index++;
            }
        }

        #region Event handler

        private void options1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Resetting the cursor and clearing the page detaches the previous tab's controls
            // without disposing them, so the same group controls can be shown again when their tab
            // is reselected.
            this.m_PosX = OriginalPosX;
            this.m_PosY = 0;
            this.panelPage.Controls.Clear();
                        
            Office2007ListBoxItem selectedItem = options1.SelectedItem as Office2007ListBoxItem;

            // With no selection the page stays empty, the event is not raised and the
            // previous-selection values keep their old values.
            if (selectedItem == null) return;

            Tab tab = selectedItem.Tag as Tab;

            if (tab == null) return;

            this.panelIcon.Image = tab.Image;
            this.labelTitle.Text = tab.Title;

            // Widest group control seen, used for the horizontal scroll size.
            int controlWidth = 0;
            foreach (TabGroup group in tab.Groups)
            {
                Office2007OptionTitleBar titleGroup = new Office2007OptionTitleBar();
                titleGroup.Text = group.Title;
                this.AddOptionTitleBar(titleGroup, this.m_PosX, this.m_PosY);

                // Advances past the 22-pixel title bar plus an 8-pixel gap.
                this.m_PosY += 30;

                // A group without a control gets only its title bar and advances the cursor by 30.
                if (group.Control != null)
                {
                    this.AddControl(group.Control, this.m_PosX, this.m_PosY);
                    m_PosY += group.Control.Height;
                    m_PosY += m_margeBetweenGroups;

                    if (group.Control.Width > controlWidth)
                        controlWidth = group.Control.Width;
                }
            }

            // Example: controls 400x100 and 300x50 give Y = 30 + 100 + 6 + 30 + 50 + 6 = 222, so
            // the minimum size is (400 + 34, 222 + 62) = (434, 284).
            Size newAutoScrollMinSize = new Size(controlWidth + this.m_PosX * 2, this.m_PosY + this.panelPage.Top);
            this.gradientHeaderPanel1.AutoScrollMinSize = newAutoScrollMinSize;

            if (SelectedTabIndexChanged != null)
                SelectedTabIndexChanged(sender, e);

            this.PreviousSelectedTab = tab;
            this.PreviousSelectedTabIndex = this.options1.SelectedIndex;
        }

        #endregion Event handler

        #region Helper methods

        /// <summary>
        /// Adds the option title bar.
        /// </summary>
        /// <param name="bar">The bar.</param>
        /// <param name="posX">The pos X.</param>
        /// <param name="posY">The pos Y.</param>
        void AddOptionTitleBar(Office2007OptionTitleBar bar, int posX, int posY)
        {
            if (bar == null) return;

            int height = 22;
            // The width comes from the outer panel, e.g. 572 - 34 = 538; the right anchor then
            // stretches the bar as the panel resizes.
            int width = this.gradientHeaderPanel1.Width - posX * 2;

            bar.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            bar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            bar.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            bar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            bar.Location = new System.Drawing.Point(posX, posY);
            bar.Size = new System.Drawing.Size(width, height);

            this.panelPage.Controls.Add(bar);
        }

        /// <summary>
        /// Adds the control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="posX">The pos X.</param>
        /// <param name="posY">The pos Y.</param>
        void AddControl(UserControl control, int posX, int posY)
        {
            if (control == null) return;

            // Only the anchor and location are set; the control keeps its own size until the panel
            // is resized, after which the right anchor stretches it.
            control.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                                              | AnchorStyles.Right)));
            control.Location = new Point(posX, posY);

            this.panelPage.Controls.Add(control);
        }

        /// <summary>
        /// Adds the tab to list.
        /// </summary>
        /// <param name="newTab">The tab.</param>
        void AddTabInList(Tab newTab)
        {
            Office2007ListBoxItem newItem = new Office2007ListBoxItem();
            // The item text is copied once here; later renames must go through UpdateTabText to
            // reach the list.
            newItem.Text = newTab.Text;
            newItem.Tag = newTab;

            this.options1.Items.Add(newItem);
        }

        /// <summary>
        /// Updates the location and width of the panels.
        /// </summary>
        void UpdatePanelsLocationAndSize()
        {
            this.options1.Width = this.ListBoxWidth;

            Point actualLocation = this.gradientHeaderPanel1.Location;
            // Places the panel just past the list box plus the gap, e.g. 160 + 5 = 165, and then
            // fills the rest of this control's width.
            actualLocation.X = ListBoxWidth + MargeBetweenPanels;
            this.gradientHeaderPanel1.Location = actualLocation;

            this.gradientHeaderPanel1.Width = this.Width - actualLocation.X;
            this.Invalidate();
        }

        #endregion Helper methods

        #region Component Designer generated code

        private IContainer components;
        private PictureBox panelIcon;
        private Office2007ListBox options1;
        private UltraPanel gradientHeaderPanel1;
        private Label labelTitle;
        private Panel panelPage;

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

        /// <summary>
        /// Designer layout; the list box width and the right panel's position and width set here
        /// are replaced by the constructor's property assignments.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.gradientHeaderPanel1 = new Infragistics.Win.Misc.UltraPanel();
            this.panelPage = new System.Windows.Forms.Panel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.panelIcon = new System.Windows.Forms.PictureBox();
            this.options1 = new Office2007ListBox(this.components);
            this.gradientHeaderPanel1.ClientArea.SuspendLayout();
            this.gradientHeaderPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // gradientHeaderPanel1
            // 
            this.gradientHeaderPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.gradientHeaderPanel1.Appearance = appearance1;
            this.gradientHeaderPanel1.AutoScroll = true;
            this.gradientHeaderPanel1.AutoScrollMinSize = new System.Drawing.Size(100, 100);
            this.gradientHeaderPanel1.BackColorInternal = System.Drawing.Color.White;
            this.gradientHeaderPanel1.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            // 
            // gradientHeaderPanel1.ClientArea
            // 
            this.gradientHeaderPanel1.ClientArea.Controls.Add(this.panelPage);
            this.gradientHeaderPanel1.ClientArea.Controls.Add(this.labelTitle);
            this.gradientHeaderPanel1.ClientArea.Controls.Add(this.panelIcon);
            this.gradientHeaderPanel1.Location = new System.Drawing.Point(187, 3);
            this.gradientHeaderPanel1.Name = "gradientHeaderPanel1";
            this.gradientHeaderPanel1.Size = new System.Drawing.Size(547, 435);
            this.gradientHeaderPanel1.TabIndex = 5;
            // 
            // panelPage
            // 
            this.panelPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelPage.BackColor = System.Drawing.Color.Transparent;
            this.panelPage.Location = new System.Drawing.Point(1, 62);
            this.panelPage.Name = "panelPage";
            this.panelPage.Size = new System.Drawing.Size(540, 367);
            this.panelPage.TabIndex = 2;
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(63)))), ((int)(((byte)(92)))), ((int)(((byte)(137)))));
            this.labelTitle.Location = new System.Drawing.Point(68, 17);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(35, 18);
            this.labelTitle.TabIndex = 1;
            this.labelTitle.Text = "text";
            // 
            // panelIcon
            // 
            this.panelIcon.BackColor = System.Drawing.Color.Transparent;
            this.panelIcon.Location = new System.Drawing.Point(25, 10);
            this.panelIcon.Name = "panelIcon";
            this.panelIcon.Size = new System.Drawing.Size(32, 32);
            this.panelIcon.TabIndex = 0;
            this.panelIcon.TabStop = false;
            // 
            // options1
            // 
            this.options1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.options1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.options1.FormattingEnabled = true;
            this.options1.IntegralHeight = false;
            this.options1.ItemHeight = 25;
            this.options1.Location = new System.Drawing.Point(3, 3);
            this.options1.Name = "options1";
            this.options1.Size = new System.Drawing.Size(178, 435);
            this.options1.TabIndex = 6;
            this.options1.SelectedIndexChanged += new System.EventHandler(this.options1_SelectedIndexChanged);
            // 
            // OptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.options1);
            this.Controls.Add(this.gradientHeaderPanel1);
            this.Name = "OptionsPanel";
            this.Size = new System.Drawing.Size(737, 441);
            this.gradientHeaderPanel1.ClientArea.ResumeLayout(false);
            this.gradientHeaderPanel1.ClientArea.PerformLayout();
            this.gradientHeaderPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelIcon)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        #region Class

        /// <summary>
        /// One list entry: Text labels the list item, Title and Image fill the page header, and
        /// Groups supply the page content.
        /// </summary>
        public class Tab
        {
            public Tab()
            {
            }

            public string Text { get; set; }

            public System.Drawing.Image Image { get; set; }

            public string Title { get; set; }

            public List<TabGroup> Groups
            {
                get { return this.arrayGroups; }
            }

            /// <summary>
            /// True as soon as any group reports a change; a tab with no groups is never modified.
            /// </summary>
            public bool Modified
            {
                get
                {
                    foreach (TabGroup item in this.Groups)
                    {
                        if (item.Modified) return true;
                    }

                    return false;
                }
            }

            /// <summary>
            /// Free slot for the caller; nothing in this control reads it.
            /// </summary>
            public object Tag { get; set; }

            /// <summary>
            /// Applies this instance.
            /// </summary>
            /// <returns></returns>
            public bool Apply()
            {
                // Every group control is applied even after one fails; the result is true only
                // when none returned false, and groups without a control are skipped.
                int errors = 0;
                foreach (TabGroup item in this.Groups)
                {
                    UserControlEx control = item.Control as UserControlEx;

                    if (control == null) continue;

                    if (!control.Apply()) errors++;
                }

                return errors == 0;
            }

            /// <summary>
            /// Resets this instance.
            /// </summary>
            public void Reset()
            {
                // Same walk as Apply, but no result is collected.
                foreach (TabGroup item in this.Groups)
                {
                    UserControlEx control = item.Control as UserControlEx;

                    if (control == null) continue;

                    control.Reset();
                }

            }

            List<TabGroup> arrayGroups = new List<TabGroup>();
        }

        /// <summary>
        /// A titled section of a tab: the title goes on the bar, and the control is placed beneath
        /// it.
        /// </summary>
        public class TabGroup
        {
            public string Title
            {
                get;
                set;
            }

            public UserControlEx Control
            {
                get;
                set;
            }

            public bool Modified
            {
                get
                {
                    // A group without a control counts as unmodified.
                    return this.Control != null && this.Control.Modified;
                }
            }
        }

        #endregion Class
    }
}
