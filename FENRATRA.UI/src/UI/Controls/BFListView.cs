using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FENRATRA.UI.Controls
{
	#region BFListView

	public class Office2007ListView : ListView
	{
		/// <summary>
		/// ImageList 虛物件，乾脆設定它的圖片大小來當作 ListView 的 RowHeight
		/// </summary>

		ImageList imageListFake;

		/// <summary>
		/// ListView RowHeight
		/// </summary>
		[Browsable(true)]
		[Category("Office 2007 Properties")]
		[DefaultValue("22")]
		public int RowHeight
		{
			get
			{
				return _rowHeight;
			}
			set
			{
				_rowHeight = value;
				// Changing the ImageList image height is the only way row height is applied here,
				// so it must be set again whenever _rowHeight changes.
				imageListFake.ImageSize = new Size(16, _rowHeight);
				this.Invalidate();
			}
		}

		#region Variables

		/// <summary>
		/// 字型的大小為 8.25， 通常為固定的大小
		/// </summary>
		static float m_fontSize = 8.25F;

		/// <summary>
		/// RowHeight
		/// </summary>
		int _rowHeight = 22;

		/// <summary>
		/// 主要的字型
		/// </summary>
		Font m_fontMain = new Font("Microsoft Sans Serif", m_fontSize);

		/// <summary>
		/// 主要畫主要文字的 Brush
		/// </summary>
		SolidBrush m_brushText = new SolidBrush(Color.Black);

		/// <summary>
		/// 主要畫次要文字的 Brush
		/// </summary>
		SolidBrush m_brushSubText = new SolidBrush(Color.Gray);

		/// <summary>
		/// 目前所 Over 的 Item
		/// </summary>
		ListViewItem m_lastOverItem;

		/// <summary>
		/// 目前所 Over 的 Item
		/// </summary>
		ListViewItem m_overItem;

		/// <summary>
		/// 由目前所 Over 的 Item 所產生出來的新矩形
		/// </summary>
		Rectangle m_lastItemRectangle;

		/// <summary>
		///記綠目前滾輪的位置，上次的滾輪位置
		/// </summary>
		private int m_wheelPosition;
		#endregion

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 預設建構子
		/// </summary>
		public Office2007ListView()
		{
			// Init runs before InitializeComponent so that OwnerDraw, View and the ImageList are
			// in place before the handlers are attached.
			Init();
			InitializeComponent();
		}

		/// <summary>
		/// 把你自己加到設計工具上的 Container 中
		/// </summary>
		/// <param name="container"></param>
		public Office2007ListView(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			Init();
			InitializeComponent();
		}

		/// <summary>
		/// 一定要Call到 Init() 函式
		/// </summary>
		private void Init()
		{
			// 讓 ListView 做 OptimizedDoubleBuffer
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			// Without OwnerDraw, the DrawItem handler attached in InitializeComponent is never
			// raised and the native items are drawn instead.
			OwnerDraw = true;

			// 使用 Tile 顯示 ListView 的外觀
			View = View.Tile;

			// The wheel position starts at 1 to match the Tile view set just above. Ctrl+wheel up
			// then goes to 2, which wraps to 0 (List), and wheel down goes to -1, which wraps to 1
			// (Tile), so each notch toggles between the two views.
			m_wheelPosition = 1;

			int height = 22;

			// 指定 ListView 的 ImageList 為這一個 Fake ImageList
			imageListFake = new ImageList();
			imageListFake.ColorDepth = ColorDepth.Depth8Bit;
			// The ListView takes its row height from the SmallImageList image height, so this
			// 1-pixel-wide image sets the row height without drawing anything. Its height must
			// match the default _rowHeight of 22.
			imageListFake.ImageSize = new Size(1, height);
			imageListFake.TransparentColor = Color.Transparent;
			this.SmallImageList = imageListFake;
		}

		/// <summary>
		/// 當繪製 Item 的時候
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Office2007ListView_DrawItem(object sender, DrawListViewItemEventArgs e)
		{
			Office2007ListViewItem item = e.Item as Office2007ListViewItem;
			if (item == null)
			{
				e.DrawDefault = true;
				return;
			}
			Rectangle itemRectangle = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);

			// 畫出 Hot 時的 Item.
			if ((m_overItem != null) && (m_overItem == e.Item))
			{
                Office2007Helpers.DrawGradientItem(e.Graphics, itemRectangle, Office2007Helpers._itemToolItemSelectedColors);
			}

			// 畫出 Selected 時的 Item.
			if ((e.State & ListViewItemStates.Selected) != 0)
			{
                Office2007Helpers.DrawGradientItem(e.Graphics, itemRectangle, Office2007Helpers._itemToolItemPressedColors);
			}

			// 畫出 ListView 的內容
			if (this.View == View.Tile)
			{
				DrawTile(e.Graphics, e.Bounds, item);
			}
			else if (this.View == View.List)
			{
				DrawList(e.Graphics, e.Bounds, item);
			}
			else if (this.View == View.SmallIcon)
			{
				DrawList(e.Graphics, e.Bounds, item);
			}
			else if (this.View == View.LargeIcon)
			{
				DrawLargeIcon(e.Graphics, e.Bounds, item);
			}
		}

		/// <summary>
		/// 列表的 View 所要畫的範圍
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="Bounds"></param>
		/// <param name="toolItem"></param>
		private void DrawList(Graphics graphics, Rectangle Bounds, Office2007ListViewItem toolItem)
		{
			int iconWidth = 0;

			// 畫 Item 的 Icon
			if (toolItem.Image != null)
			{
				float iconY = ((float)Bounds.Height - (float)toolItem.Image.Height)/2;
				graphics.DrawImage(toolItem.Image, Bounds.X + 1, Bounds.Y + (int)iconY);
				iconWidth = toolItem.Image.Width;
			}
			else
			{

				// List view uses only the 16-pixel icon. An Image, when set, always takes
				// precedence over the IconSet.
				Icon displayIcon =  IconTools.GetIconBySize(toolItem.IconSet, 16);

				if (displayIcon != null)
				{
					float iconY = ((float)Bounds.Height - (float)displayIcon.Height)/2;
					graphics.DrawIcon(displayIcon, Bounds.X + 1, Bounds.Y + (int)iconY);
					iconWidth = displayIcon.Width;
				}
			}

			// 畫 Item 的文字
			float textX = Bounds.X;
			// Vertically centres one line using the font size in points, for example Y + (22 -
			// 8.25) / 2 - 1 = Y + 5.875 for a 22-pixel row.
			float y = Bounds.Y + (Bounds.Height - m_fontSize) / 2 - 1;
			StringFormat format = new StringFormat();
			RectangleF layoutRectangle = new RectangleF(textX, y, Bounds.Width, 14f);
			format.Trimming = StringTrimming.None;
			layoutRectangle.X += iconWidth;
			graphics.DrawString(toolItem.Text, this.m_fontMain, this.m_brushText, layoutRectangle, format);
			format.Dispose();
		}

		/// <summary>
		/// 一個 Item 用兩行畫出來的 View 
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="Bounds"></param>
		/// <param name="toolItem"></param>
		private void DrawTile(Graphics graphics, Rectangle Bounds, Office2007ListViewItem toolItem)
		{
			int iconWidth = 0;

			// 畫 Item 的 Icon
			if (toolItem.Image != null)
			{
				float iconY = ((float)Bounds.Height - (float)toolItem.Image.Height)/2;
				graphics.DrawImage(toolItem.Image, Bounds.X + 1, Bounds.Y + (int)iconY);
				iconWidth = toolItem.Image.Width;
			}
			else
			{
				Icon displayIcon = null;

				// A 32-pixel icon is preferred in this view, falling back to 16 pixels. If neither
				// is found, the text starts at the left edge.
				displayIcon =  IconTools.GetIconBySize(toolItem.IconSet, 32);

				if (displayIcon == null)
				{
					displayIcon =  IconTools.GetIconBySize(toolItem.IconSet, 16);
				}

				if (displayIcon != null)
				{
					float iconY = ((float)Bounds.Height - (float)displayIcon.Height)/2;
					graphics.DrawIcon(displayIcon, Bounds.X + 1, Bounds.Y + (int)iconY);
					iconWidth = displayIcon.Width;
				}
			}

			// 畫 Item 的文字
			float textX = Bounds.X;
			float y = Bounds.Y + (Bounds.Height - m_fontSize) / 2 - 1;
			StringFormat format = new StringFormat();
			RectangleF layoutRectangle = new RectangleF(textX, y, Bounds.Width, 14f);
			format.Trimming = StringTrimming.EllipsisCharacter;
			layoutRectangle.X += iconWidth;
			// The width is reduced by the icon width so that ellipsis trimming cuts the text at
			// the item's right edge rather than past it.
			layoutRectangle.Width -= iconWidth;
			// Centres two lines of text, for example Y + (22 - 16.5) / 2 - 4 = Y - 1.25 for a
			// 22-pixel row. The subtext is then drawn 14 pixels lower, at Y + 12.75.
			layoutRectangle.Y = Bounds.Y + (Bounds.Height - (2*m_fontSize)) / 2 - 4;
			graphics.DrawString(toolItem.Text, m_fontMain, m_brushText, layoutRectangle, format);

			// 畫次文字
			RectangleF subTextRect = layoutRectangle;
			subTextRect.Y = layoutRectangle.Y + 14;
			graphics.DrawString(toolItem.SubText, m_fontMain, m_brushSubText, subTextRect, format);
			format.Dispose();
		}

        /// <summary>
		/// 列表的 View 比較大的 Icon 
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="Bounds"></param>
		/// <param name="toolItem"></param>
		private void DrawLargeIcon(Graphics graphics, Rectangle Bounds, Office2007ListViewItem toolItem)
		{
			int iconWidth = 0;

			// 畫 Item 的 Icon
			if (toolItem.Image != null)
			{
				float iconY = ((float)Bounds.Height - (float)toolItem.Image.Height)/2;
				graphics.DrawImage(toolItem.Image, Bounds.X + 1, Bounds.Y + (int)iconY);
				iconWidth = toolItem.Image.Width;
			}
			else
			{
				Icon displayIcon = null;

				displayIcon =  IconTools.GetIconBySize(toolItem.IconSet, 32);

				if (displayIcon == null)
				{
					displayIcon =  IconTools.GetIconBySize(toolItem.IconSet, 16);
				}

				if (displayIcon != null)
				{
					float iconY = ((float)Bounds.Height - (float)displayIcon.Height)/2;
					graphics.DrawIcon(displayIcon, Bounds.X + 1, Bounds.Y + (int)iconY);
					iconWidth = displayIcon.Width;
				}
			}

			// 畫 Item 的文字
			float textX = Bounds.X;
			float y = Bounds.Y + (Bounds.Height - 15);
			StringFormat format = new StringFormat();
			RectangleF layoutRectangle = new RectangleF(textX, y, Bounds.Width, 14f);
			format.Trimming = StringTrimming.EllipsisCharacter;
			layoutRectangle.X += iconWidth;
			layoutRectangle.Width -= iconWidth;
			layoutRectangle.Y = Bounds.Y + (Bounds.Height - (2*m_fontSize)) / 2 - 4;
			graphics.DrawString(toolItem.Text, m_fontMain, m_brushText, layoutRectangle, format);
			format.Dispose();
		}

		/// <summary>
		/// 當滑鼠移動的時候
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Office2007ListView_MouseMove(object sender, MouseEventArgs e)
		{
			Point p = new Point(e.X, e.Y);
			ListViewHitTestInfo info1 = HitTest(p);
			m_overItem = info1.Item;

			// 如果目間滑鼠所 Over 的物件不是 null ， 而且 Over 的物件和上一次 Over 的物件不同
			if (m_overItem != null)
			{
				if (m_overItem != m_lastOverItem)
				{
					// The previous hot rectangle is repainted so its shading is removed, and the
					// new one so it gets shaded. On the first hover m_lastItemRectangle is empty,
					// so the first invalidate has no effect.
					this.Invalidate(m_lastItemRectangle);

					Rectangle currentHotRectangle = m_overItem.Bounds;
					this.Invalidate(currentHotRectangle);

					m_lastItemRectangle = currentHotRectangle;
				}
			}
			// 目前 Over 的物件是 null ， 而且 Over 的物件和上一次 Over 的物件不相等
			else if (m_lastOverItem != m_overItem)
			{
				Rectangle currentHotRectangle = m_lastOverItem.Bounds;

				this.Invalidate(currentHotRectangle);
			}

			// 取得這一次移動所 Over 的物件
			m_lastOverItem = m_overItem;
		}

		/// <summary>
		/// 當滑鼠離開的時候
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Office2007ListView_MouseLeave(object sender, EventArgs e)
		{
			if (m_lastOverItem != null)
			{
				Rectangle currentHotRectangle = m_lastOverItem.Bounds;
				this.Invalidate(currentHotRectangle);
			}

			// Both fields are cleared so the next MouseMove over any item counts as a change and
			// repaints it.
			m_overItem = null;
			m_lastOverItem = null;
		}

		/// <summary>
		/// 當滑鼠滾輪有被滾動過的時候
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Office2007ListView_MouseWheel(object sender, MouseEventArgs e)
		{
			// This requires Ctrl alone; Ctrl+Shift and similar combinations do not match, so the
			// wheel scrolls the list as usual.
			if (ModifierKeys == Keys.Control)
			{
				// 如果滾輪是往前滾動的話
				if (e.Delta > 0)
				{
					// 滾輪位置 + 1
					m_wheelPosition++;
				}
				// 否則，是往後滾動的話
				else
				{
					// 滾輪位置 - 1
					m_wheelPosition--;
				}

				// 如果滾輪數值已經 == 2 ， 那就把它設定回 0
				if (m_wheelPosition == 2)
					m_wheelPosition = 0;

				// 如果滾輪數值 == -1 ， 那就把它設定回 1
				if (m_wheelPosition == -1)
					m_wheelPosition = 1;

				// 依滾輪指定轉換 Layout
				switch (m_wheelPosition)
				{
					case 0:
					{
						View = View.List;
						break;
					}
					case 1:
					{
						View = View.Tile;
						break;
					}
					case 2:
					{
						View = View.SmallIcon;
						break;
					}
					case 3:
					{
						View = View.LargeIcon;
						break;
					}
				}

				this.Invalidate();
			}
		}

		/// <summary>
		/// 清除任何使用中的資源。
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region 需要重寫的 View 回來的 Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			// 指定相關的 Event Handler Delegate.
			this.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.Office2007ListView_DrawItem);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Office2007ListView_MouseMove);
			this.MouseLeave += new System.EventHandler(this.Office2007ListView_MouseLeave);
			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.Office2007ListView_MouseWheel);
			this.ResumeLayout(false);

		}
		#endregion
	}
	#endregion

	#region Office2007ListViewItem
	public class Office2007ListViewItem : ListViewItem
	{

		#region Property Icon
		/// <summary>
		/// 指定到這一個 Item 的 Icon 
		/// </summary>
		private System.Drawing.Icon m_icon;
		public Icon Icon
		{
			get
			{
				return m_icon;
			}
			set
			{
				m_icon = value;
				// Setting Icon to null leaves the previous IconSet in place. IconSet stays null
				// until a non-null Icon is assigned.
				if (m_icon != null)
					m_arrayIcon = IconTools.SplitIcon(m_icon);
			}
		}
		#endregion

		Icon[]  m_arrayIcon;

		public Icon[] IconSet
		{
			get
			{
				return m_arrayIcon;
			}
		}

		/// <summary>
		/// 指定到這一個 Item 的 Image 
		/// 如果 Icon 和 Image 兩個都有的話，而使用到 Image 的地方，
        /// 是預設使用 Image，如果 Image 為 null 的話就再去使用 Icon
		/// </summary>
		public Image Image { get; set; }

		/// <summary>
		/// 指定是否使用 3D 的圖示畫法把按鈕画在 ListView 裡面
		/// </summary>
		public bool IsThreeD { get; set; }


		// 這一個 Item 的 Tool tags
		List<string> arrayTags = new List<string>();

		/// <summary>
		/// 取得 Tool 的 Tags
		/// </summary>
		public List<string> ToolTags
		{
			get
			{
				return arrayTags;
			}
		}

        /// <summary>
		/// 取得或設定 ListViewItem 的 SubText
		/// </summary>
		public string SubText { get; set; }

		/// <summary>
		/// 判斷這一個 Item 有沒有使用到某一個 Tag
		/// </summary>
		/// <param name="strTag"></param>
		/// <returns></returns>
		public bool ContainsTag(string strTag)
		{
			foreach (string value in arrayTags)
			{
				// The comparison ignores case through ToLower, so "Tag" matches "tag". strTag must
				// not be null.
				if (value.ToLower() == strTag.ToLower())
				{
					return true;
				}
			}

			return false;
		}


		public Office2007ListViewItem()
		{
		}
	}
	#endregion

	#region BFOptionTitleBar
	public class Office2007OptionTitleBar : System.Windows.Forms.Control
	{
		/// <summary>
		/// 必需的設計工具變數。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 預設建構子
		/// </summary>
		public Office2007OptionTitleBar()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 把你自己加到設計工具上的 Container 中
		/// </summary>
		/// <param name="container"></param>
		public Office2007OptionTitleBar(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			InitializeComponent();
		}

		#region 重新繪製背景
		/// <summary>
		/// 當重新繪製背景的時候
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			SolidBrush backColorBrush = new SolidBrush(BackColor);

			// Only the clip rectangle is filled, but the underline and title are drawn in full
			// each time and get clipped by Graphics.
			e.Graphics.FillRectangle(backColorBrush, e.ClipRectangle);
			backColorBrush.Dispose();

			// 下方線要畫的顏色
			Color underLineColor = Color.FromArgb(255,197,197,197);
			// Drawn at Height - 1 so that the line sits on the last visible pixel row.
			Point startUnderLinePoint = new Point(0, Height -1);
			Point endUnderLinePoint = new Point(Width, Height -1);
			e.Graphics.DrawLine(new Pen(Color.FromArgb(255,underLineColor)), startUnderLinePoint, endUnderLinePoint);

			// 描繪標題的文字
			float size = 8.25f;
			SolidBrush textBrush = new SolidBrush(ForeColor);
			// Centres the title vertically, for example (22 - 8.25) / 2 - 2 = 4.875 for the
			// default 22-pixel height. The text starts 5 pixels from the left.
			PointF p = new PointF(5, (Height - size) / 2.0F - 2);
			e.Graphics.DrawString(Text, Font, textBrush, p);
		}
		#endregion
		/// <summary> 
		/// 清除任何使用中的資源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region 設計工具產生的程式碼
		/// <summary>
		/// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();

			// 指定相關預設顏色
			this.BackColor = System.Drawing.Color.FromArgb(255,221, 231, 238);

			// 指定這一個 Control 的預設顏色
			this.ForeColor = System.Drawing.Color.FromArgb(255,0, 21, 110);
			this.Size = new System.Drawing.Size(120, 22);

			// 指定文字的字型
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
		}
		#endregion
	}
	#endregion
}
