/*
 * Asks the operator client to exit, optionally with a confirmation prompt controlled by a single
 * browsable setting. The action is marked as not explorable. The setting is written as the only
 * element, without the base class's XML, and read back only when present. Compare diffs the
 * browsable properties by their text.
 */
using FENRATRA.Talnedor.Operator.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
  [Sym3Explorable(false)]
  [Sym3Product(Sym3SuiteProduct.Normal)]
  [DisplayName("Exit Application")]
  public class ExitApplicationAction : BaseAction, IActionExitApplication
  {
    /// <summary>
    /// Default false: the client exits without asking unless the setting is turned on or loaded as
    /// true from XML.
    /// </summary>
    private bool _DisplayConfirmationMessage = false;

    public ExitApplicationAction()
    {
      _name = "ExitApplicationAction";
    }

    protected override object Execute(object sender, ISym3OperatorClient client)
    {
      // The confirmation flag is forwarded unchanged, and true is returned once Exit returns.
      client.Exit(_DisplayConfirmationMessage);
      return true;
    }

    [Browsable(true)]
    [Category("General")]
    [DisplayName("DisplayConfirmationMessage")]
    public bool DisplayConfirmationMessage
    {
      get
      {
        return _DisplayConfirmationMessage;
      }
      set
      {
        _DisplayConfirmationMessage = value;
        NotifyPropertyChanged("DisplayConfirmationMessage");
      }
    }

    public override string ToXmlString()
    {
      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(_name);

      // Unlike most of these actions, the base class's XML is not embedded before this element.
      helper.AddElement("DisplayConfirmationMessage", _DisplayConfirmationMessage);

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
      // Without the element, the current value (false for a new action) is kept.
      if (helper.Exists("DisplayConfirmationMessage"))
      {
        _DisplayConfirmationMessage = helper.GetBoolean("DisplayConfirmationMessage");
      }
    }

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
        return "FENRATRA.Talnedor.Operator.UI.WPF.Actions.ViewActionExitApplication";
      }
    }

    #region Compare function

    /// <summary>
    /// A mismatched DisplayConfirmationMessage, for example True against False, adds one difference
    /// entry holding both texts and both boxed values.
    /// </summary>
    public override ICompareResult Compare(IBaseAction rightBaseAction)
    {
      ExitApplicationAction actionexitapplication = rightBaseAction as ExitApplicationAction;

      CompareResult compareResult = new CompareResult()
      {
        ObjectType = "ExitApplication",
        LeftObject = this as IBaseObject,
        RightObject = rightBaseAction as IBaseObject
      };

      List<System.Reflection.PropertyInfo> properties = typeof(ExitApplicationAction)
          .GetProperties()
          .Where(pi => pi.GetCustomAttributes(typeof(BrowsableAttribute)).Contains(BrowsableAttribute.Yes)).ToList();

      foreach (System.Reflection.PropertyInfo pi in properties)
      {
        object objleftValue = pi.GetValue(this);
        object objrightValue = pi.GetValue(actionexitapplication);
        string leftValue = objleftValue != null ? pi.GetValue(this).ToString() : "";
        string rightValue = objrightValue != null ? pi.GetValue(actionexitapplication).ToString() : "";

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
