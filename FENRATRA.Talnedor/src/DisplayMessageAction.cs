/*
 * Shows a Windows Forms message box whose text and title are resolved for the client's current
 * language, with the icon chosen from the stored message type. The three settings raise change
 * notifications only when a value actually changes. They are saved after the base XML, with the
 * type stored as an integer, and read back only where present. Compare diffs the browsable
 * properties by their text.
 */
using FENRATRA.Talnedor.Operator.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
  [DisplayName("Display Message")]
  [Sym3Product(Sym3SuiteProduct.Normal)]
  public class DisplayMessageAction : BaseAction, IActionDisplayMessage
  {
    #region Fields
    private string _Text;
    private string _Title;
    private ActionDisplayMessageType _MessageType;
    #endregion

    public DisplayMessageAction()
    {
      _name = "DisplayMessageAction";
    }

    #region Properties

    [Browsable(true)]
    [Category("General")]
    [DisplayName("Text")]
    public string Text
    {
      get
      {
        return _Text;
      }
      set
      {
        // An equal value returns early, so setting the same text twice raises no second
        // notification.
        if (value == _Text) { return; }
        _Text = value;
        NotifyPropertyChanged("Text");
      }
    }

    [Browsable(true)]
    [Category("General")]
    [DisplayName("Title")]
    public string Title
    {
      get
      {
        return _Title;
      }
      set
      {
        if (value == _Title) { return; }
        _Title = value;
        NotifyPropertyChanged("Title");
      }
    }

    [Browsable(true)]
    [Category("General")]
    [DisplayName("MessageType")]
    public ActionDisplayMessageType MessageType
    {
      get
      {
        return _MessageType;
      }
      set
      {
        if (value == _MessageType) { return; }
        _MessageType = value;

        NotifyPropertyChanged("MessageType");
      }
    }
    #endregion

    /// <summary>
    /// Returns false without a client or a loaded project; otherwise it returns true once the box
    /// has been shown.
    /// </summary>
    protected override object Execute(object sender, ISym3OperatorClient client)
    {
      if (client == null)
      {
        return false;
      }

      if (client.Project == null)
      {
        return false;
      }
      ILanguage language = client.CurrentLanguage;

      // Text and title both go through the project's resource resolution for the current language
      // before display.
      string text = client.Project.ResolveResourceText(language, _Text);
      string title = client.Project.ResolveResourceText(language, _Title);

      // OK shows a plain box with no icon, while Error, Warning and Information add the matching
      // icon. Any other value shows nothing but still returns true.
      switch (_MessageType)
      {
        case ActionDisplayMessageType.OK:
          System.Windows.Forms.MessageBox.Show(text, title);
          break;
        case ActionDisplayMessageType.Error:
          System.Windows.Forms.MessageBox.Show(text, title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
          break;
        case ActionDisplayMessageType.Warning:
          System.Windows.Forms.MessageBox.Show(text, title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
          break;
        case ActionDisplayMessageType.Information:
          System.Windows.Forms.MessageBox.Show(text, title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
          break;
        default:
          break;
      }
      
      return true;
    }

    #region XML serialization (override)

    public override string ToXmlString()
    {
      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(_name);

      helper.AddString(base.ToXmlString());

      helper.AddElementAsData("Text", _Text);
      helper.AddElementAsData("Title", _Title);
      helper.AddElement("MessageType",(int) _MessageType);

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

    /// <summary>
    /// Missing elements keep their current values. These assignments write the fields directly, so
    /// loading raises no change notifications.
    /// </summary>
    public override void FromXmlString(IToolXmlToObjectHelper helper)
    {
      if (helper.Exists("Text"))
      {
        _Text = helper.GetString("Text");
      }
      if (helper.Exists("Title"))
      {
        _Title = helper.GetString("Title");
      }
      if (helper.Exists("MessageType"))
      {
        _MessageType = (ActionDisplayMessageType)helper.GetInteger("MessageType");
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
        return "FENRATRA.Talnedor.UI.WPF.Actions.ViewActionDisplayMessage";
      }
    }

    #endregion

    #region Compare function

    /// <summary>
    /// Text comparison uses String.Equals, which is case-sensitive and ordinal, so the titles
    /// "Alarm" and "alarm" are reported as a difference.
    /// </summary>
    public override ICompareResult Compare(IBaseAction rightBaseAction)
    {
      DisplayMessageAction displaymessageaction = rightBaseAction as DisplayMessageAction;

      CompareResult compareResult = new CompareResult()
      {
        ObjectType = "DisplayMessage",
        LeftObject = this as IBaseObject,
        RightObject = rightBaseAction as IBaseObject
      };

      List<System.Reflection.PropertyInfo> properties = typeof(DisplayMessageAction)
          .GetProperties()
          .Where(pi => pi.GetCustomAttributes(typeof(BrowsableAttribute)).Contains(BrowsableAttribute.Yes)).ToList();

      foreach (System.Reflection.PropertyInfo pi in properties)
      {
        object objleftValue = pi.GetValue(this);
        object objrightValue = pi.GetValue(displaymessageaction);
        string leftValue = objleftValue != null ? pi.GetValue(this).ToString() : "";
        string rightValue = objrightValue != null ? pi.GetValue(displaymessageaction).ToString() : "";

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
