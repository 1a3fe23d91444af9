// Stand-in for the ScintillaNET 2.x editor control, built on a WinForms TextBox with a margin on the
// left that shows line numbers and line markers (e.g. breakpoints) and raises MarginClick. It keeps
// its own undo/redo history of the text. Language, folding, indentation guides and brace matching
// are settings only: the text box does not highlight or fold.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ScintillaNET
{
    public enum SmartIndent { None, CPP, CPP2, Simple }

    public enum WhitespaceMode { Invisible, VisibleAlways, VisibleAfterIndent }

    public class MarginClickEventArgs : EventArgs
    {
        public MarginClickEventArgs(Line line)
        {
            Line = line;
        }

        public Line Line { get; private set; }
    }

    public class Marker
    {
        internal Marker(int number)
        {
            Number = number;
        }

        public int Number { get; private set; }

        internal Bitmap Image { get; private set; }

        public void SetImage(Bitmap image)
        {
            Image = image;
        }
    }

    public class MarkerCollection
    {
        private readonly Dictionary<int, Marker> markers = new Dictionary<int, Marker>();

        public Marker this[int number]
        {
            get
            {
                Marker m;
                if (!markers.TryGetValue(number, out m))
                {
                    m = new Marker(number);
                    markers[number] = m;
                }
                return m;
            }
        }
    }

    public class Line
    {
        private readonly Scintilla owner;

        internal Line(Scintilla owner, int number)
        {
            this.owner = owner;
            Number = number;
        }

        /// <summary>Zero-based line index.</summary>
        public int Number { get; private set; }

        public string Text
        {
            get
            {
                string[] lines = owner.TextLines;
                return Number < lines.Length ? lines[Number] : "";
            }
        }

        public void AddMarker(Marker marker)
        {
            owner.MarkersOf(Number, true).Add(marker);
            owner.InvalidateMargin();
        }

        public void DeleteMarker(Marker marker)
        {
            List<Marker> list = owner.MarkersOf(Number, false);
            if (list != null && list.Remove(marker))
                owner.InvalidateMargin();
        }

        public List<Marker> GetMarkers()
        {
            List<Marker> list = owner.MarkersOf(Number, false);
            return list == null ? new List<Marker>() : new List<Marker>(list);
        }
    }

    public class LineCollection
    {
        private readonly Scintilla owner;

        internal LineCollection(Scintilla owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return owner.TextLines.Length; }
        }

        public Line this[int index]
        {
            get { return new Line(owner, index); }
        }
    }

    public class Margin
    {
        private int width;
        internal Action Changed;

        public int Width
        {
            get { return width; }
            set { width = Math.Max(0, value); Changed?.Invoke(); }
        }
    }

    public class MarginCollection
    {
        internal MarginCollection(Action changed)
        {
            Margin0 = new Margin { Changed = changed };
            Margin1 = new Margin { Changed = changed };
            Margin2 = new Margin { Changed = changed };
        }

        /// <summary>Line numbers.</summary>
        public Margin Margin0 { get; private set; }
        /// <summary>Markers.</summary>
        public Margin Margin1 { get; private set; }
        /// <summary>Markers (folding in the real control).</summary>
        public Margin Margin2 { get; private set; }

        internal int Total
        {
            get { return Margin0.Width + Margin1.Width + Margin2.Width; }
        }
    }

    public class Indentation
    {
        public bool ShowGuides { get; set; }
        public SmartIndent SmartIndentType { get; set; }
    }

    public class Whitespace
    {
        public WhitespaceMode Mode { get; set; }
    }

    public class ConfigurationManager
    {
        public string Language { get; set; }
    }

    public class Folding
    {
        public bool IsEnabled { get; set; }
    }

    public class Caret
    {
        private readonly TextBox box;

        internal Caret(TextBox box)
        {
            this.box = box;
        }

        /// <summary>Zero-based line of the caret.</summary>
        public int LineNumber
        {
            get { return box.GetLineFromCharIndex(box.SelectionStart); }
        }
    }

    public class Clipboard
    {
        private readonly TextBox box;

        internal Clipboard(TextBox box)
        {
            this.box = box;
        }

        public void Cut()
        {
            box.Cut();
        }

        public void Copy()
        {
            box.Copy();
        }

        public void Paste()
        {
            box.Paste();
        }
    }

    public class Selection
    {
        private readonly TextBox box;

        internal Selection(TextBox box)
        {
            this.box = box;
        }

        /// <summary>The selected text; setting it replaces the selection.</summary>
        public string Text
        {
            get { return box.SelectedText; }
            set { box.SelectedText = value ?? ""; }
        }

        public void SelectAll()
        {
            box.SelectAll();
        }

        public void SelectNone()
        {
            box.SelectionLength = 0;
        }
    }

    /// <summary>Undo and redo over the whole text, one step per change.</summary>
    public class UndoRedo
    {
        private readonly Scintilla owner;
        internal readonly Stack<string> undo = new Stack<string>();
        internal readonly Stack<string> redo = new Stack<string>();

        internal UndoRedo(Scintilla owner)
        {
            this.owner = owner;
        }

        public bool CanUndo
        {
            get { return undo.Count > 0; }
        }

        public bool CanRedo
        {
            get { return redo.Count > 0; }
        }

        public void Undo()
        {
            if (undo.Count == 0)
                return;
            redo.Push(owner.Text);
            owner.SetTextWithoutHistory(undo.Pop());
        }

        public void Redo()
        {
            if (redo.Count == 0)
                return;
            undo.Push(owner.Text);
            owner.SetTextWithoutHistory(redo.Pop());
        }
    }

    public class Scintilla : Control
    {
        private readonly TextBox box;
        private readonly MarginPanel margin;
        private readonly Dictionary<int, List<Marker>> lineMarkers = new Dictionary<int, List<Marker>>();
        private string lastText = "";
        private bool noHistory;

        public Scintilla()
        {
            box = new TextBox
            {
                Multiline = true,
                AcceptsTab = true,
                AcceptsReturn = true,
                WordWrap = false,
                ScrollBars = ScrollBars.Both,
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                Font = new Font(FontFamily.GenericMonospace, 9f),
            };
            margin = new MarginPanel(this) { Dock = DockStyle.Left };
            Controls.Add(box);
            Controls.Add(margin);
            Size = new Size(200, 100);

            Indentation = new Indentation();
            Margins = new MarginCollection(() => { margin.Width = Margins.Total; margin.Invalidate(); });
            Whitespace = new Whitespace();
            ConfigurationManager = new ConfigurationManager();
            Folding = new Folding();
            Markers = new MarkerCollection();
            Caret = new Caret(box);
            Clipboard = new Clipboard(box);
            Selection = new Selection(box);
            UndoRedo = new UndoRedo(this);
            Lines = new LineCollection(this);

            box.TextChanged += (s, e) => OnBoxTextChanged();
            box.KeyUp += (s, e) => OnKeyUp(e);
            box.KeyDown += (s, e) => OnKeyDown(e);
            box.MouseWheel += (s, e) => margin.Invalidate();
            box.KeyUp += (s, e) => margin.Invalidate();
            margin.Width = 0;
        }

        public event EventHandler<MarginClickEventArgs> MarginClick;

        public Indentation Indentation { get; private set; }
        public MarginCollection Margins { get; private set; }
        public Whitespace Whitespace { get; private set; }
        public ConfigurationManager ConfigurationManager { get; private set; }
        public Folding Folding { get; private set; }
        public MarkerCollection Markers { get; private set; }
        public Caret Caret { get; private set; }
        public Clipboard Clipboard { get; private set; }
        public Selection Selection { get; private set; }
        public UndoRedo UndoRedo { get; private set; }
        public LineCollection Lines { get; private set; }
        public bool IsBraceMatching { get; set; }

        public override string Text
        {
            get { return box.Text; }
            set { box.Text = value ?? ""; }
        }

        public override Color BackColor
        {
            get { return box.BackColor; }
            set { box.BackColor = value; margin.Invalidate(); }
        }

        internal string[] TextLines
        {
            get { return box.Text.Split('\n'); }
        }

        internal List<Marker> MarkersOf(int line, bool create)
        {
            List<Marker> list;
            if (!lineMarkers.TryGetValue(line, out list) && create)
            {
                list = new List<Marker>();
                lineMarkers[line] = list;
            }
            return list;
        }

        internal void InvalidateMargin()
        {
            margin.Invalidate();
        }

        internal void SetTextWithoutHistory(string text)
        {
            noHistory = true;
            try
            {
                box.Text = text;
            }
            finally
            {
                noHistory = false;
            }
        }

        private void OnBoxTextChanged()
        {
            if (!noHistory && lastText != box.Text)
            {
                UndoRedo.undo.Push(lastText);
                UndoRedo.redo.Clear();
            }
            lastText = box.Text;
            margin.Invalidate();
            OnTextChanged(EventArgs.Empty);
        }

        /// <summary>The zero-based line shown at a height in the margin.</summary>
        internal int LineAtY(int y)
        {
            int first = box.GetLineFromCharIndex(box.GetCharIndexFromPosition(new Point(1, 1)));
            return first + Math.Max(0, y) / LineHeight;
        }

        internal int LineHeight
        {
            get { return Math.Max(1, box.Font.Height); }
        }

        internal int FirstVisibleLine
        {
            get { return box.Text.Length == 0 ? 0 : box.GetLineFromCharIndex(box.GetCharIndexFromPosition(new Point(1, 1))); }
        }

        internal void OnMarginClick(int y)
        {
            int line = LineAtY(y);
            if (line < Lines.Count)
                MarginClick?.Invoke(this, new MarginClickEventArgs(Lines[line]));
        }

        private sealed class MarginPanel : Control
        {
            private readonly Scintilla owner;

            internal MarginPanel(Scintilla owner)
            {
                this.owner = owner;
                DoubleBuffered = true;
                BackColor = SystemColors.Control;
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                owner.OnMarginClick(e.Y);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                int h = owner.LineHeight;
                int first = owner.FirstVisibleLine;
                int count = owner.Lines.Count;
                int numbers = owner.Margins.Margin0.Width;
                for (int line = first, y = 0; line < count && y < Height; line++, y += h)
                {
                    if (numbers > 0)
                        TextRenderer.DrawText(e.Graphics, (line + 1).ToString(), owner.box.Font, new Rectangle(0, y, numbers - 2, h), SystemColors.GrayText, TextFormatFlags.Right);
                    List<Marker> markers = owner.MarkersOf(line, false);
                    if (markers == null)
                        continue;
                    foreach (Marker m in markers)
                    {
                        var r = new Rectangle(numbers + 2, y + 1, Math.Min(h - 2, Width - numbers - 2), h - 2);
                        e.Graphics.FillEllipse(Brushes.DarkRed, r);
                        if (m.Image != null)
                            e.Graphics.DrawImage(m.Image, r);
                    }
                }
            }
        }
    }
}
