namespace FENRATRA.UI.Controls
{
  using System.Windows.Forms;
  using self = ScintillaNET;

  /// <summary>
  /// Scintilla-based script editor with JavaScript highlighting, folding and breakpoint markers in
  /// the margin.
  /// </summary>
  public class CodeEditor : self.Scintilla, ICodeEditor
  {
    private self.Marker markerBreak;

    /// <summary>
    /// Create an instance of code editor
    /// </summary>
    public CodeEditor()
    {
      InitializeScintilla();

      //Events
      this.KeyUp += new KeyEventHandler(CodeEditor_KeyUp);
      this.MarginClick += new System.EventHandler<ScintillaNET.MarginClickEventArgs>(CodeEditor_MarginClick);
    }

    /// <summary>
    /// Handle click margin event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void CodeEditor_MarginClick(object sender, ScintillaNET.MarginClickEventArgs e)
    {
      // A click in any margin toggles a breakpoint on the clicked line.
      ToggleBreakPoint(e.Line.Number);
    }

    /// <summary>
    /// Event handler for key up
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void CodeEditor_KeyUp(object sender, KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.F9:
          // F9 toggles a breakpoint on the caret's line, handled on key release.
          ToggleBreakPoint(this.Caret.LineNumber);
          break;
      }
    }

    /// <summary>
    /// Initialize Scintilla here
    /// </summary>
    private void InitializeScintilla()
    {
      this.Indentation.ShowGuides = true;
      this.Indentation.SmartIndentType = ScintillaNET.SmartIndent.Simple;

      this.Location = new System.Drawing.Point( 0, 0 );
      // Margin 0 holds line numbers; its width of 40 is also the value IsLineNumberVisible
      // restores when numbers are shown again.
      this.Margins.Margin0.Width = 40;

      this.Margins.Margin2.Width = 20;

      this.BackColor = System.Drawing.Color.FromArgb(255, 223, 223, 223);

      this.Name = "scintilla1";
      this.TabIndex = 4;
      this.Whitespace.Mode = ScintillaNET.WhitespaceMode.Invisible;
      this.IsBraceMatching = true;

      this.ConfigurationManager.Language = "js";

      this.Folding.IsEnabled = true;
      // Breakpoints use marker 0, and ToggleBreakPoint looks them up by this marker's number.
      markerBreak = this.Markers[0];
      markerBreak.SetImage(Resources.SharedResources._break);
    }

    #region ICodeEditor Members

    /// <summary>
    /// Property to carry the code text into this editor
    /// </summary>
    public string CodeText
    {
      get
      {
        return this.Text;
      }
      set
      {
        this.Text = value;
      }
    }

    /// <summary>
    /// Get or set value to indicate whether or not the line numbers is shown
    /// </summary>
    public bool IsLineNumberVisible
    {
      get
      {
        // Line numbers count as visible whenever the number margin has any width.
        return this.Margins.Margin0.Width != 0;
      }
      set
      {
        if (value)
        {
          this.Margins.Margin0.Width = 40;
        }
        else
        {
          this.Margins.Margin0.Width = 0;
        }
      }
    }

    /// <summary>
    /// Get or set value to indicate where or not the folding is enabled
    /// </summary>
    public bool IsFoldingEnabled
    {
      get
      {
        return (this as self.Scintilla).Folding.IsEnabled;
      }
      set
      {
        (this as self.Scintilla).Folding.IsEnabled = value;
      }
    }

    #endregion

    #region ICommandStateController Members

    /// <summary>
    /// Triggers the Cut command
    /// </summary>
    public void Cut()
    {
      this.Clipboard.Cut();
    }

    /// <summary>
    /// Triggers the Copy Command
    /// </summary>
    public void Copy()
    {
      this.Clipboard.Copy();
    }

    /// <summary>
    /// Triggers the Paste Command
    /// </summary>
    public void Paste()
    {
      this.Clipboard.Paste();
    }

    /// <summary>
    /// Triggers the Delete Command
    /// </summary>
    public void Delete()
    {
      // Deletion replaces the selection with empty text, so with no selection nothing changes.
      this.Selection.Text = "";
    }

    /// <summary>
    /// Triggers the Undo command
    /// </summary>
    public void Undo()
    {
      this.UndoRedo.Undo();
    }

    /// <summary>
    /// Triggers the Redo command
    /// </summary>
    public void Redo()
    {
      this.UndoRedo.Redo();
    }

    /// <summary>
    /// Triggers the Select All command
    /// </summary>
    public void SelectAll()
    {
      this.Selection.SelectAll();
    }

    /// <summary>
    /// Triggers the UnSelect command
    /// </summary>
    public void UnSelect()
    {
      this.Selection.SelectNone();
    }

    #endregion

    #region IBreakPointController Members

    public event BreakPointAddedEventHanlder BreakPointAdded;
    public event BreakPointRemovedEventHanlder BreakPointRemoved;

    /// <summary>
    /// Line numbers passed in are zero-based; listeners receive them one-based, e.g. line 0 is
    /// reported as 1.
    /// </summary>
    public void AddBreakPoint(int line)
    {
      if (line < 0)
      {
        return;
      }

      // A line equal to Lines.Count passes this check although the last valid index is Count - 1.
      if (line > this.Lines.Count)
      {
        return;
      }

      this.Lines[line].AddMarker(markerBreak);

      if (BreakPointAdded != null)
      {
        BreakPointAdded(line + 1);
      }
    }

    /// <summary>
    /// Removes the break marker and reports the line one-based, whether or not a marker was there.
    /// </summary>
    public void RemoveBreakPoint(int line)
    {
      if (line < 0)
      {
        return;
      }

      if (line > this.Lines.Count)
      {
        return;
      }

      this.Lines[line].DeleteMarker(markerBreak);

      if (BreakPointRemoved != null)
      {
        BreakPointRemoved(line + 1);
      }
    }

    public void ToggleBreakPoint(int line)
    {
      if (line < 0)
      {
        return;
      }

      if (line > this.Lines.Count)
      {
        return;
      }

      // A breakpoint exists when the line holds a marker with the break marker's number; if so it
      // is removed, otherwise one is added.
      foreach (self.Marker marker in this.Lines[line].GetMarkers())
      {
        if (marker.Number == markerBreak.Number)
        {
          RemoveBreakPoint(line);
          return;
        }
      }

      AddBreakPoint(line);
    }

    public void RemoveAllBreakPoint()
    {
    }

    #endregion
  }
}
