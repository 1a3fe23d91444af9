/*
 * A ContextMenuStrip that turns off its drop shadow when constructed and owns a private components
 * container, which it disposes only when Dispose is called with disposing true.
 */
namespace FENRATRA.UI.Controls
{
  using System.ComponentModel;
  using System.Windows.Forms;

  public class ContextMenuNoShadow : ContextMenuStrip
  {
    private IContainer components;

    public ContextMenuNoShadow()
    {
      InitializeComponent();
      this.DropShadowEnabled = false;
    }

    public ContextMenuNoShadow(IContainer container)
      : base()
    {
      // A null container throws NullReferenceException here, before InitializeComponent runs.
      container.Add(this);
      InitializeComponent();
      this.DropShadowEnabled = false;
    }

    protected override void Dispose(bool disposing)
    {
      if ((disposing) && (null != components))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
  }
}
