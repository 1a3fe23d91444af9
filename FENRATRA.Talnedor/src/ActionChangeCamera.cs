/*
 * Points a 3D view control at a chosen camera. The camera and the view are stored only as nullable
 * ids. The browsable Camera and View3D properties resolve those ids on each read through the
 * project's camera list and window controls. The ids are what is written to and read from XML,
 * while Compare diffs the resolved objects by their text.
 */
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
  [DisplayName("Change Camera")]
  [Sym3Product(Sym3SuiteProduct.Normal)]
  public class ActionChangeCamera : BaseAction, IActionChangeCamera
  {
    /// <summary>
    /// Cast with as, so this is null when the project is not an ISym3Project.
    /// </summary>
    private ISym3Project Sym3Project
    {
      get
      {
        return Project as ISym3Project;
      }
    }
    /// <summary>
    /// Stored identity of the camera; null means no camera is chosen. It is serialised in place of
    /// the Camera object.
    /// </summary>
    public Guid? CameraId
    {
      get;
      set;
    }

    public Guid? View3dId
    {
      get;
      set;
    }

    public ActionChangeCamera()
    {
      _name = "ActionChangeCamera";
		}


    /// <summary>
    /// Returns null when no view control resolves, otherwise true. For a UI control, the control's
    /// ComponentLogic is handed to SetCamera as the source; any other sender is passed through
    /// unchanged.
    /// </summary>
    protected override object Execute(object sender, ISym3OperatorClient client)
    {
      if (View3D == null)
      {
        return null;
      }
      if (sender is IControlUI)
      {
        View3D.SetCamera(Camera, (sender as IControlUI).ComponentLogic);
      }
      else
      {
        View3D.SetCamera(Camera, sender);
      }
         
      return true;
    }

    [Browsable(true)]
    [Category("General")]
    [DisplayName("Camera")]
    public ICamera Camera
    {
      // Resolved on every read. No id or no camera list gives null, and an object found under the
      // id that is not an ICamera also gives null through the as cast.
      get
      {
        if (!CameraId.HasValue)
        {
          return null;
        }
        if (Sym3Project.Cameras == null)
        {
          return null;
        }
        return Sym3Project.Cameras.GetById(CameraId.Value) as ICamera;
      }
      set
      {
        // Setting null clears the stored id; the change notification is raised either way.
        if (value == null)
        {
          CameraId = null;
        }
        else
        {
          CameraId = value.Id;
        }
        NotifyPropertyChanged("Camera");
      }
    }

    [Browsable(true)]
    [Category("General")]
    [DisplayName("View3D Control")]
    public IControlView3D View3D
    {
      get
      {
        if (!View3dId.HasValue)
        {
          return null;
        }
        // Looks the control up among the project's windows by id; a control of another type yields
        // null.
        return Sym3Project.Windows.GetControlById(View3dId.Value) as IControlView3D;
      }
      set
      {
        if (value == null)
        {
          View3dId = null;
        }
        else
        {
          View3dId = value.Id;
        }
        NotifyPropertyChanged("View3D");
      }
    }

    public override string ToXmlString()
    {
      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(_name);

      helper.AddElement("CameraId", CameraId);
      helper.AddElement("View3dId", View3dId);

      return helper.ToString();
    }

    public override void FromXmlString(System.Xml.Linq.XElement rootElement)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
      FromXmlString(helper);
    }

    public override void FromXmlString(string xmlText)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
      FromXmlString(helper);
    }

    /// <summary>
    /// Both ids are assigned without an Exists check, so the current values are always replaced by
    /// what the helper returns.
    /// </summary>
    public override void FromXmlString(IToolXmlToObjectHelper helper)
    {
      CameraId = helper.GetGuid("CameraId");
      View3dId = helper.GetGuid("View3dId");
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
        return "FENRATRA.Talnedor.Operator.UI.WPF.Actions.ViewActionChangeCamera";
      }
    }

    #region Compare function

    /// <summary>
    /// Browsable properties, including Camera and View3D, are compared as resolved objects by their
    /// ToString text. Ids that resolve to nothing on both sides match as empty text.
    /// </summary>
    public override ICompareResult Compare(IBaseAction rightBaseAction)
    {
      ActionChangeCamera actionchangecamera = rightBaseAction as ActionChangeCamera;
      CompareResult compareResult = new CompareResult()
      {
        ObjectType = "ChangeCamera",
        LeftObject = this as IBaseObject,
        RightObject = rightBaseAction as IBaseObject
      };

      List<System.Reflection.PropertyInfo> properties = typeof(ActionChangeCamera)
          .GetProperties()
          .Where(pi => pi.GetCustomAttributes(typeof(BrowsableAttribute)).Contains(BrowsableAttribute.Yes)).ToList();

      foreach (System.Reflection.PropertyInfo pi in properties)
      {
        object objleftValue = pi.GetValue(this);
        object objrightValue = pi.GetValue(actionchangecamera);
        string leftValue = objleftValue != null ? pi.GetValue(this).ToString() : "";
        string rightValue = objrightValue != null ? pi.GetValue(actionchangecamera).ToString() : "";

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
