/*
 * Runs a JavaScript macro through Jint each time the action executes, in either the operator
 * runtime or the editor. Both Execute overloads build a fresh engine in CreateJint, expose objects
 * to the script under fixed names and run the stored text. They then continue into the base
 * class's Execute. The macro text and its type are browsable, saved as a data element and an
 * integer, read back when present, and compared by their text.
 */
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;
using Jint;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
  [DisplayName("Execute Macro")]
  [FENRATRA.Sym3ProductAttribute(Sym3SuiteProduct.Sym3SuiteClient)]
  public class ActionExecuteMacro : BaseAction, IActionExecuteMacro
  {
    #region Fields
    private string m_macroText = null; 
    private Sym3MacroType m_macroType;
    /// <summary>
    /// Set only by the runtime Execute. The SetTag function exposed to scripts reads it to reach
    /// the client's tags.
    /// </summary>
    private ISym3OperatorClient client;
    #endregion

    public ActionExecuteMacro()
    {
      _name = "ActionExecuteMacro";
    }

    protected override object Execute(object sender, ISym3OperatorClient client)
    {
      // The client is stored before the engine runs because script calls to SetTag read this field
      // during the run.
      this.client = client;
      CreateJint(sender, null, null, client);

      return base.Execute(sender, client);
    }

    public override object Execute(object sender, ISym3BaseEditor editor, ISym3Project project)
    {
      // Editor path: no client is passed, so neither SetTag nor Client is exposed to the script.
      CreateJint(sender, editor, project, null);
      return base.Execute(sender, editor, project);
    }

    #region Properties

    [Browsable(true)]
    [Category("General")]
    [DisplayName("Macro")]
    public string Macro
    {
      get
      {
        return m_macroText;
      }
      set
      {
        m_macroText = value;
        NotifyPropertyChanged("Macro");
      }
    }

    [Browsable(true)]
    [Category("General")]
    [DisplayName("Type")]
    public Sym3MacroType MacroType
    {
      get
      {
        return m_macroType;
      }
      set
      {
        m_macroType = value;
        NotifyPropertyChanged("MacroType");
      }
    }
    #endregion

    #region XML serialization (override)

    public override string ToXmlString()
    {
      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(_name);

      helper.AddString(base.ToXmlString());

      // Null macro text writes no Macro element; the type is always written as its integer value.
      if (m_macroText != null)
      {
        helper.AddElementAsData("Macro", m_macroText);
      }
      helper.AddElement("MacroType", (int)m_macroType);

      return helper.ToString();
    }

    public override void FromXmlString(string xmlText)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
      FromXmlString(helper);
    }

    public override void FromXmlString(System.Xml.Linq.XElement rootElement)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
      FromXmlString(helper);
    }

    public override void FromXmlString(IToolXmlToObjectHelper helper)
    {
      if (helper.Exists("Macro"))
      {
        m_macroText = helper.GetString("Macro");
      }
      if (helper.Exists("MacroType"))
      {
        // The stored integer is cast straight to the enum, so any number loads as a Sym3MacroType
        // value.
        m_macroType = (Sym3MacroType)helper.GetInteger("MacroType");
      }
    }

    #endregion

    #region WPF UI Connection
    public override string UserInterfaceAssemblyName
    {
      get
      {
        return "FENRATRA.Talnedor.UI.WPF";
      }
    }
    public override string UserInterfaceWPFControlName
    {
      get
      {
        return "FENRATRA.Talnedor.UI.WPF.Actions.ViewActionExecuteScript";
      }
    }
    #endregion
    
    #region Private function

    private void SetTag(string tagName, object value)
    {
      // Calls made while no client has been stored are ignored.
      if (client == null) { return; }
      client.Tags.Set(tagName, value);
    }


    /// <summary>
    /// A new engine is created on every call, so script variables do not carry over between
    /// executions.
    /// </summary>
    private void CreateJint(object sender, ISym3BaseEditor editor, ISym3Project project, ISym3OperatorClient client)
    {
      try
      {
        JintEngine jint = new JintEngine(Options.Strict);
        jint.AllowClr(true);
        jint.DisableSecurity();

        if (client != null)
        {
          jint.SetFunction("SetTag", new Action<string, object>(SetTag));
          jint.SetParameter("Client", client);          
        }

        // The sender is exposed under three names, Caller, caller and This, so a script can use
        // any of them.
        jint.SetParameter("Caller", sender);
      

        jint.SetParameter("caller", sender);
        jint.SetParameter("This", sender);

        // Project and Editor are exposed only when an editor is given, so on the runtime path a
        // script sees neither.
        if (editor != null)
        {
          jint.SetParameter("Project", project);
          jint.SetParameter("Editor", editor);
        }

        jint.Run(m_macroText);
      }
      catch (Exception ex)
      {
        // Any script or engine error is caught here and only its message is logged, to whichever
        // of client and editor has a logger. The exception does not reach Execute.
        if ((client != null) && (client.Logger != null))
        {
          client.Logger.Error(ex.Message);
        }

        if ((editor != null) && (editor.Logger != null))
        {
          editor.Logger.Error(ex.Message);
        }
      }
    }

    #endregion

    #region Compare function

    public override ICompareResult Compare(IBaseAction rightBaseAction)
    {
      ActionExecuteMacro actionexecutemacro = rightBaseAction as ActionExecuteMacro;

      CompareResult compareResult = new CompareResult()
      {
        ObjectType = "ExecuteMacro",
        LeftObject = this as IBaseObject,
        RightObject = rightBaseAction as IBaseObject
      };

      List<System.Reflection.PropertyInfo> properties = typeof(ActionExecuteMacro)
          .GetProperties()
          .Where(pi => pi.GetCustomAttributes(typeof(BrowsableAttribute)).Contains(BrowsableAttribute.Yes)).ToList();

      foreach (System.Reflection.PropertyInfo pi in properties)
      {
        object objleftValue = pi.GetValue(this);
        object objrightValue = pi.GetValue(actionexecutemacro);
        string leftValue = objleftValue != null ? pi.GetValue(this).ToString() : "";
        string rightValue = objrightValue != null ? pi.GetValue(actionexecutemacro).ToString() : "";

        if (!leftValue.Equals(rightValue))
        {
          compareResult.PropertyDifference.Add(new PropertyDifference(pi, pi.Name, leftValue, rightValue, objleftValue, objrightValue));
        }
      }

      return compareResult;
    }
    #endregion
  }
}
