/*
 * Owner-draws a fixed-height list box whose items are Office2007ListBoxItem objects. Each row gets
 * a hover gradient under the mouse and a pressed gradient when selected, then an optional image
 * and ellipsis-trimmed text. The mouse move, mouse leave and selection-change handlers track the
 * hovered and last selected indexes in shared fields. They invalidate only the affected item
 * rectangles, so DrawItem repaints just those rows. InitializeComponent wires the handlers and
 * sets the item height to 25, and Init then turns on double buffering and OwnerDrawFixed, which is
 * what makes DrawItem fire.
 */
namespace FENRATRA.UI.Controls
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Summary description for Office2007ListBox.
  /// </summary>
  public class Office2007ListBox : ListBox
  {
    /// <summary>
    /// Index of the item under the mouse, or -1 when there is none; DrawItem reads it to choose the
    /// hover gradient.
    /// </summary>
    private int m_overIndex = -1;
    /// <summary>
    /// Hovered index from the previous mouse move, compared with m_overIndex so rows are repainted
    /// only when the hover changes.
    /// </summary>
    private int m_lastOverIndex = -1;
    /// <summary>
    /// Selection before the latest change, so that row can be repainted without the selected
    /// gradient.
    /// </summary>
    private int m_lastSelectedIndex = -1;
    /// <summary>
    /// Bounds of the row last painted as hovered, invalidated on the next hover change to erase its
    /// gradient.
    /// </summary>
    private Rectangle m_lastItemRectangle;

    /// <summary>
    /// Constructor for base listbox
    /// </summary>
    public Office2007ListBox()
    {
      // Wires the draw and mouse handlers and sets ItemHeight; Init then switches the control to
      // owner drawing.
      InitializeComponent();
      Init();
    }

    /// <summary>
    /// Constructor for derived listbox
    /// </summary>
    /// <param name="container"></param>
    public Office2007ListBox(IContainer container)
    {
      // A null container throws here.
      container.Add(this);
      InitializeComponent();
      Init();
    }

    private void Init()
    {
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      // OwnerDrawFixed gives every row the same ItemHeight and makes the control raise DrawItem
      // per row; without it the draw handler never runs.
      this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
    }

    /// <summary>
    /// Processes Windows messages
    /// </summary>
    /// <param name="messg"></param>
    protected override void WndProc(ref Message messg)
    {
      base.WndProc(ref messg);
    }

    /// <summary>
    /// Draw each item in this control
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Office2007ListBox_DrawItem(object sender, DrawItemEventArgs e)
    {
      Graphics g = e.Graphics;

      // Indexes outside 0..Count-1 are ignored; the list box can raise DrawItem with index -1 when
      // it has no items.
      if (e.Index >= this.Items.Count)
      {
        return;
      }

      if (e.Index < 0)
      {
        return;
      }

      // Items added as plain strings or any other type cast to null and are left undrawn.
      Office2007ListBoxItem item = this.Items[e.Index] as Office2007ListBoxItem;

      if (item == null)
      {
        return;
      }

      // The gradient area is the row narrowed by 3 pixels on the right.
      Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 3, e.Bounds.Height);
      if (m_overIndex >= 0 && m_overIndex == e.Index)
      {
        Office2007Helpers.DrawGradientItem(g, rect, Office2007Helpers._itemToolItemSelectedColors);
      }

      // The selection gradient is painted after the hover one, so on a row that is both hovered
      // and selected it lands on top.
      if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
      {
        Office2007Helpers.DrawGradientItem(g, rect, Office2007Helpers._itemToolItemCheckPressColors);
      }

      Image image = item.Image;
      if (image != null)
      {
        // Centres the image vertically: with a 25-pixel row and a 16-pixel image, (25 - 16) / 2 =
        // 4.5, truncated to 4 pixels below the row top.
        float midOffset = ((float)e.Bounds.Height - (float)image.Height) / 2;
        Rectangle imageRectangle = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + (int)midOffset,
                                                 image.Width, image.Height);
        g.DrawImage(image, imageRectangle);
      }

      float fontSize = 8.25f;
      Font font = new Font("Microsoft Sans Serif", fontSize);
      SolidBrush sb = new SolidBrush(Color.Black);
      // Approximates vertical centring by treating the point size as the text height: for a
      // 25-pixel row, (25 - 8.25) / 2 - 1 = 7.375 pixels from the top.
      float offsetY = ((float)e.Bounds.Height - (float)fontSize) / 2 - 1;

      PointF textPoint;
      if (image != null)
      {
        // With an image, the text starts after MarginLeft plus the image width, e.g. 7 + 16 = 23
        // pixels from the row's left edge.
        textPoint = new PointF(e.Bounds.X + item.MarginLeft + image.Width, e.Bounds.Y + offsetY);
      }
      else
      {
        textPoint = new PointF(e.Bounds.X + item.MarginLeft, e.Bounds.Y + offsetY);
      }

      StringFormat sf = new StringFormat();
      sf.Trimming = StringTrimming.EllipsisCharacter;
      // The text area is the control width minus both margins and 14 pixels high, and longer text
      // is cut with an ellipsis; a 120-pixel control with MarginLeft 7 gives 106 pixels.
      RectangleF textRectangle = new RectangleF(textPoint.X, textPoint.Y, this.Bounds.Width - item.MarginLeft * 2, 14);

      g.DrawString(item.Text, font, sb, textRectangle, sf);
      // The format, brush and font are created for each item and released here once it is drawn.
      sf.Dispose();
      sb.Dispose();
      font.Dispose();
    }

    /// <summary>
    /// Event for mouse move
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Office2007ListBox_MouseMove(object sender, MouseEventArgs e)
    {
      Point pt = new Point(e.X, e.Y);
      // IndexFromPoint returns -1 (ListBox.NoMatches) when the pointer is not over an item, e.g.
      // below the last row.
      m_overIndex = this.IndexFromPoint(pt);

      if (m_overIndex >= 0)
      {
        // Repaints only when the hover moves to a different row: the old rectangle to clear its
        // gradient, the new one to draw it.
        if (m_overIndex != m_lastOverIndex)
        {
          this.Invalidate(m_lastItemRectangle);

          Rectangle newSelectedItemRectangle = this.GetItemRectangle(m_overIndex);
          this.Invalidate(newSelectedItemRectangle);

          m_lastItemRectangle = newSelectedItemRectangle;
        }
      }
      else
      {
        // The pointer is over empty space, so the row hovered last time is repainted without its
        // gradient if it is still within Items.
        if ((m_lastOverIndex != m_overIndex) && (m_lastOverIndex >= 0) && (m_lastOverIndex < this.Items.Count))
        {
          Rectangle newSelectedItemRectangle = this.GetItemRectangle(m_lastOverIndex);
          this.Invalidate(newSelectedItemRectangle);
        }
      }

      // Recorded on every move, so the next move compares against this index.
      m_lastOverIndex = m_overIndex;
    }

    /// <summary>
    /// Event for selected index changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Office2007ListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The bound check skips -1 (no previous selection) and indexes left stale after items were
      // removed.
      if ((m_lastSelectedIndex >= 0) && (m_lastSelectedIndex < this.Items.Count))
      {
        Rectangle lastSelectedItemRectangle = this.GetItemRectangle(m_lastSelectedIndex);
        this.Invalidate(lastSelectedItemRectangle);
      }

      // SelectedIndex is -1 when nothing is selected, which the check above skips on the next
      // change.
      m_lastSelectedIndex = this.SelectedIndex;
    }

    /// <summary>
    /// Event for mouse leave
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Office2007ListBox_MouseLeave(object sender, EventArgs e)
    {
      // Clears the hover row as the pointer leaves and resets both indexes, so the next entry
      // counts as a change and repaints.
      if (m_lastOverIndex >= 0 && m_lastOverIndex < this.Items.Count)
      {
        Rectangle lastOverItemRectangle = this.GetItemRectangle(m_lastOverIndex);
        this.Invalidate(lastOverItemRectangle);
      }
      m_overIndex = -1;
      m_lastOverIndex = -1;
    }

    /// <summary>
    /// Event for resize on this listbox
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Office2007ListBox_Resize(object sender, EventArgs e)
    {
    }

    #region Component Designer generated code
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The designer container is released only on explicit disposal.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // Office2007ListBox
      // 
      this.ItemHeight = 25;
      this.Size = new System.Drawing.Size(120, 95);
      this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.Office2007ListBox_DrawItem);
      this.Resize += new System.EventHandler(this.Office2007ListBox_Resize);
      this.SelectedIndexChanged += new System.EventHandler(this.Office2007ListBox_SelectedIndexChanged);
      this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Office2007ListBox_MouseMove);
      this.MouseLeave += new System.EventHandler(this.Office2007ListBox_MouseLeave);
      this.ResumeLayout(false);
    }
    #endregion
  }

  /// <summary>
  /// Data for one row: DrawItem reads Image, Text and MarginLeft, while Tag and Tag2 are never read
  /// by the list box and carry caller data.
  /// </summary>
  public class Office2007ListBoxItem
  {
    public Image Image { get; set; }
    public string Text { get; set; }
    public int MarginLeft { get; set; }
    public object Tag { get; set; }
    public object Tag2 { get; set; }
    public Office2007ListBoxItem()
    {
      // In DrawItem this margin offsets the text and is subtracted twice from its width.
      this.MarginLeft = 7; //Gives a margin to keep items slightly away from edges
    }
  }
}
