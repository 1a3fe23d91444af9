/*
 * Calls a named function of the simulation script, passing the triggering equipment and a
 * free-text parameter. The two settings are edited through properties that raise change
 * notifications. They are saved as data elements after the base class's XML and read back through
 * three FromXmlString overloads that all end in the helper version. Compare uses reflection over
 * the browsable properties and records each one whose text differs.
 */
using FENRATRA.Talnedor.Operator.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
  [DisplayName("Call Simulation Script Function")]
  [Sym3Product(Sym3SuiteProduct.Simulation)]
  public class ActionCallSimulationScriptFunction : BaseAction, IActionCallSimulationScriptFunction
  {
    private string _functionname;
    private string _parameter;

    public ActionCallSimulationScriptFunction()
    {
      _name = "ActionCallSimulationScriptFunction";
    }

    [Browsable(true)]
    [Category("General")]
    [DisplayName("Function Name")]
    public string FunctionName
    {
      get
      {
        return _functionname;
      }
      set
      {
        _functionname = value;
        NotifyPropertyChanged("FunctionName");
       }
    }

    [Browsable(true)]
    [Category("General")]
    [DisplayName("Parameter")]
    public string Parameter
    {
      get
      {
        return _parameter;
      }
      set
      {
        _parameter = value;
        NotifyPropertyChanged("Parameter");
      }
    }

    /// <summary>
    /// The sender is cast to IBaseEquipment with as, so a sender of another type reaches the script
    /// as null instead of throwing here. True is returned without looking at any result from the
    /// script.
    /// </summary>
    public override object Execute(object sender, ISym3BaseEditor editor, ISym3Project project)
    {
      project.CallSimulationScriptFunction(_functionname, sender as IBaseEquipment, _parameter);
      return true;
    }

    public override string ToXmlString()
    {
      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(_name);


      // The base class's XML is embedded first so inherited settings are saved along with this
      // action's own elements.
      helper.AddString(base.ToXmlString());
      helper.AddElementAsData("FunctionName", _functionname);
      helper.AddElementAsData("Parameter", _parameter);
      return helper.ToString();
    }

    public override void FromXmlString(string xmlText)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
      FromXmlString(helper);
    }

    public override void FromXmlString(XElement rootElement)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
      FromXmlString(helper);
    }

    /// <summary>
    /// Each element is read only if it is present, so XML without Parameter keeps the current
    /// parameter instead of clearing it.
    /// </summary>
    public override void FromXmlString(IToolXmlToObjectHelper helper)
    {
      if (helper.Exists("FunctionName"))
      {
        _functionname = helper.GetString("FunctionName");
      }
      if (helper.Exists("Parameter"))
      {
        _parameter = helper.GetString("Parameter");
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
        return "FENRATRA.Talnedor.UI.WPF.Actions.ViewActionCallSimulationScriptFunction";
      }
    }
    #region Compare function

    /// <summary>
    /// Builds the difference list from public properties marked Browsable(true), comparing their
    /// ToString text with null read as empty. For example, FunctionName null on the left and "" on
    /// the right counts as equal and adds no entry.
    /// </summary>
    public override ICompareResult Compare(IBaseAction rightBaseAction)
    {
      ActionCallSimulationScriptFunction actioncallsimulationscriptfunction = rightBaseAction as ActionCallSimulationScriptFunction;
      CompareResult compareResult = new CompareResult()
      {
        ObjectType = "CallSimulationScriptFunction",
        LeftObject = this as IBaseObject,
        RightObject = rightBaseAction as IBaseObject
      };

      List<System.Reflection.PropertyInfo> properties = typeof(ActionCallSimulationScriptFunction)
          .GetProperties()
          .Where(pi => pi.GetCustomAttributes(typeof(BrowsableAttribute)).Contains(BrowsableAttribute.Yes)).ToList();

      foreach (System.Reflection.PropertyInfo pi in properties)
      {
        object objleftValue = pi.GetValue(this);
        object objrightValue = pi.GetValue(actioncallsimulationscriptfunction);
        // Null becomes an empty string so the Equals call below always has a receiver and
        // null-versus-null compares equal.
        string leftValue = objleftValue != null ? pi.GetValue(this).ToString() : "";
        string rightValue = objrightValue != null ? pi.GetValue(actioncallsimulationscriptfunction).ToString() : "";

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
