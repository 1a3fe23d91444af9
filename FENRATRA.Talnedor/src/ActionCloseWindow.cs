/*
 * Closes the Windows Forms window that hosts the control which triggered the action. It returns
 * false when the sender is not a UI control or its top-level container is not a Form.
 */
using FENRATRA.Talnedor.Operator.Runtime;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FENRATRA.Talnedor
{
  [DisplayName("Close Popup Window")]
  [Sym3Product(Sym3SuiteProduct.Normal)]
  public class ActionCloseWindow : BaseAction, IActionCloseWindow
  {
    private ISym3Project OperatorProject
    {
      get
      {
        return Project as ISym3Project;
      }
    }

    public ActionCloseWindow()
    {
      _name = "ActionCloseWindow";
    }

    protected override object Execute(object sender, ISym3OperatorClient client)
    {
      IControlUI control = sender as IControlUI;
      if (control == null)
      {
        return false;
      }

      // The UI control is cast to a WinForms Control to reach its top-level container; only a Form
      // found there is closed.
      Form form = ((Control)control).TopLevelControl as Form;
      if (form == null)
      {
        return false;
      }

      form.Close();
      // A full garbage collection is forced right after the window closes.
      System.GC.Collect();

      return true;
    }

    public override string ToXmlString()
    {
      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(_name);

      return helper.ToString();
    }
  }
}
