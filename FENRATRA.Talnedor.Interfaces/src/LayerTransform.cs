namespace FENRATRA.Talnedor{using System;using System.ComponentModel;using FENRATRA.Talnedor;using System.Linq;using System.Xml.Linq;using System.Collections.Generic;using System.Xml;public class LayerTransform:ILayerTransformation, IMLayerTransformation, IStorable, INotifyPropertyChanged{
/// <summary>
/// Every setter adjusts its value and then raises PropertyChanged with the property name, even when
/// the value has not changed. The name is not derived from the identifier, so changing LayerId
/// leaves "Layer: 1" untouched.
/// </summary>
private uint m_LayerId=1;
private bool m_Visible=true;
private string m_LayerName="Layer: 1";
private double m_XOffset;
private double m_YOffset;
private double m_ZOffset;
private double m_RotationCentreX;
private double m_RotationCentreY;
private double m_RotationCentreZ;
/// <summary>
/// Angles are in degrees. The setters reduce them with %, which keeps the sign: 370 becomes 10 and
/// -370 becomes -10. Stored angles therefore lie strictly between -360 and 360.
/// </summary>
private double m_DirectionOffset;
private double m_RollOffset;
private double m_TiltOffset;
private double m_ScaleX=1;
private double m_ScaleY=1;
private double m_ScaleZ=1;
private const int UpperLayerIdLimit=int.MaxValue;
/// <summary>
/// Offsets and pivot coordinates share these limits and are clamped to ±9999.9, so 12000 is stored
/// as 9999.9.
/// </summary>
private const double LowerOffsetLimit=-9999.9;
private const double UpperOffsetLimit=9999.9;
/// <summary>
/// Scales are clamped to the range 1e-06 to 1e6. Zero or a negative scale is stored as 1e-06, so a
/// scale set through a property is never zero or negative.
/// </summary>
private const double LowerScaleLimit=1e-06;
private const double UpperScaleLimit=1000000;
/// <summary>
/// The default constructor keeps the field initialisers: identifier 1, visible, no offset or
/// rotation, and unit scale.
/// </summary>
public LayerTransform(){}private double DegreesToRadians(double angle){return angle*Math.PI/180;}private double RadiansToDegrees(double angle){return angle*180/Math.PI;}public LayerTransform(LayerTransform t){
// The copy constructor copies every field. CopyFrom copies all fields except LayerId and
// LayerName. It writes the fields directly, so no limits run and no PropertyChanged is raised.
m_LayerId=t.m_LayerId;m_Visible=t.m_Visible;m_LayerName=t.m_LayerName;m_DirectionOffset=t.m_DirectionOffset;m_RollOffset=t.m_RollOffset;m_TiltOffset=t.m_TiltOffset;m_RotationCentreX=t.m_RotationCentreX;m_RotationCentreY=t.m_RotationCentreY;m_RotationCentreZ=t.m_RotationCentreZ;m_XOffset=t.m_XOffset;m_YOffset=t.m_YOffset;m_ZOffset=t.m_ZOffset;m_ScaleX=t.m_ScaleX;m_ScaleY=t.m_ScaleY;m_ScaleZ=t.m_ScaleZ;}public void CopyFrom(LayerTransform t){m_Visible=t.m_Visible;m_DirectionOffset=t.m_DirectionOffset;m_RollOffset=t.m_RollOffset;m_TiltOffset=t.m_TiltOffset;m_RotationCentreX=t.m_RotationCentreX;m_RotationCentreY=t.m_RotationCentreY;m_RotationCentreZ=t.m_RotationCentreZ;m_XOffset=t.m_XOffset;m_YOffset=t.m_YOffset;m_ZOffset=t.m_ZOffset;m_ScaleX=t.m_ScaleX;m_ScaleY=t.m_ScaleY;m_ScaleZ=t.m_ScaleZ;
}private int LimitLayer(int layer){if(layer>UpperLayerIdLimit){return UpperLayerIdLimit;}return layer;}[Browsable(true), Category("General"), DisplayName("Layer Identifier")]
public uint LayerId{get{return m_LayerId;}set{m_LayerId=value;NotifyPropertyChanged("LayerId");}}[Browsable(true), Category("General"), DisplayName("Visible")]
public bool Visible{get{return m_Visible;}set{m_Visible=value;NotifyPropertyChanged("Visible");}}[Browsable(true), Category("General"), DisplayName("Layer Name")]
public String LayerName{get{return m_LayerName;}set{m_LayerName=value;NotifyPropertyChanged("LayerName");}}private double LimitOffset(double ofs){if(ofs>UpperOffsetLimit){return UpperOffsetLimit;}if(ofs<LowerOffsetLimit){return LowerOffsetLimit;}return ofs;}[Browsable(true), Category("General"), DisplayName("X-Offset")]
public double XOffset{get{return m_XOffset;}set{m_XOffset=LimitOffset(value);NotifyPropertyChanged("XOffset");}}[Browsable(true), Category("General"), DisplayName("Y-Offset")]
public double YOffset{get{return m_YOffset;}set{m_YOffset=LimitOffset(value);NotifyPropertyChanged("YOffset");}}[Browsable(true), Category("General"), DisplayName("Z-Offset")]
public double ZOffset{get{return m_ZOffset;}set{m_ZOffset=LimitOffset(value);NotifyPropertyChanged("ZOffset");}}[Browsable(true), Category("General"), DisplayName("Pivot Point X")]
public double RotationCentreX{get{return m_RotationCentreX;}set{m_RotationCentreX=LimitOffset(value);NotifyPropertyChanged("RotationCentreX");}}[Browsable(true), Category("General"), DisplayName("Pivot Point Y")]
public double RotationCentreY{get{return m_RotationCentreY;}set{m_RotationCentreY=LimitOffset(value);NotifyPropertyChanged("RotationCentreY");}}[Browsable(true), Category("General"), DisplayName("Pivot Point Z")]
public double RotationCentreZ{get{return m_RotationCentreZ;}set{m_RotationCentreZ=LimitOffset(value);NotifyPropertyChanged("RotationCentreZ");}}private double LimitAngle(double angleDeg){return angleDeg%360;}[Browsable(true), Category("General"), DisplayName("Direction Offset")]
public double DirectionOffset{get{return m_DirectionOffset;}set{m_DirectionOffset=LimitAngle(value);NotifyPropertyChanged("DirectionOffset");}}[Browsable(true), Category("General"), DisplayName("Tilt Offset")]
public double TiltOffset{get{return m_TiltOffset;}set{m_TiltOffset=LimitAngle(value);NotifyPropertyChanged("TiltOffset");}}[Browsable(true), Category("General"), DisplayName("Roll Offset")]
public double RollOffset{get{return m_RollOffset;}set{m_RollOffset=LimitAngle(value);NotifyPropertyChanged("RollOffset");}}private double LimitScale(double scale){if(scale<=LowerScaleLimit){return LowerScaleLimit;}if(scale>=UpperScaleLimit){return UpperScaleLimit;}return scale;}[Browsable(true), Category("General"), DisplayName("Scale X")]
public double ScaleX{get{return m_ScaleX;}set{m_ScaleX=LimitScale(value);NotifyPropertyChanged("ScaleX");}}[Browsable(true), Category("General"), DisplayName("Scale Y")]
public double ScaleY{get{return m_ScaleY;}set{m_ScaleY=LimitScale(value);NotifyPropertyChanged("ScaleY");}}[Browsable(true), Category("General"), DisplayName("Scale Z")]
public double ScaleZ{get{return m_ScaleZ;}set{m_ScaleZ=LimitScale(value);NotifyPropertyChanged("ScaleZ");}}public virtual void Store(System.IO.StreamWriter writer){writer.Write(ToXmlString());}public virtual string ToXmlString(){return string.Format(System.Globalization.CultureInfo.InvariantCulture,"<LayerId>{0}</LayerId><LayerName>{1}</LayerName><Visible>{2}</Visible><XOffset>{3}</XOffset><YOffset>{4}</YOffset><ZOffset>{5}</ZOffset><RotationCentreX>{6}</RotationCentreX><RotationCentreY>{7}</RotationCentreY><RotationCentreZ>{8}</RotationCentreZ><DirectionOffset>{9}</DirectionOffset><TiltOffset>{10}</TiltOffset><RollOffset>{11}</RollOffset><ScaleX>{12}</ScaleX><ScaleY>{13}</ScaleY><ScaleZ>{14}</ScaleZ>",m_LayerId,System.Security.SecurityElement.Escape(m_LayerName),m_Visible?"1":"0",m_XOffset,m_YOffset,m_ZOffset,m_RotationCentreX,m_RotationCentreY,m_RotationCentreZ,m_DirectionOffset,m_TiltOffset,m_RollOffset,m_ScaleX,m_ScaleY,m_ScaleZ);}public virtual void FromXmlString(IToolXmlToObjectHelper helper){XElement hXmlRoot=helper.RootElement;FromXmlString(hXmlRoot);}public virtual void FromXmlString(string xmlText){xmlText="<LayerTransform>"+xmlText+"</LayerTransform>";XElement hXmlRoot=XElement.Parse(xmlText);FromXmlString(hXmlRoot);}public virtual void FromXmlString(XElement root){
XElement hLayerIdElem=root.Element("LayerId");if(hLayerIdElem!=null){LayerId=Convert.ToUInt32(hLayerIdElem.Value.ToString());}XElement hLayerNameElem=root.Element("LayerName");if(hLayerNameElem!=null){LayerName=hLayerNameElem.Value.ToString();}XElement hVisibleElem=root.Element("Visible");if(hVisibleElem!=null){Visible=hVisibleElem.Value.ToString()=="1"?true:false;}XElement hXOffsetElem=root.Element("XOffset");if(hXOffsetElem!=null){XOffset=Convert.ToDouble(hXOffsetElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}XElement hYOffsetElem=root.Element("YOffset");if(hYOffsetElem!=null){YOffset=Convert.ToDouble(hYOffsetElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}XElement hZOffsetElem=root.Element("ZOffset");if(hZOffsetElem!=null){ZOffset=Convert.ToDouble(hZOffsetElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}XElement hRotationCentreXElem=root.Element("RotationCentreX");if(hRotationCentreXElem!=null){RotationCentreX=Convert.ToDouble(hRotationCentreXElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}XElement hRotationCentreYElem=root.Element("RotationCentreY");if(hRotationCentreYElem!=null){RotationCentreY=Convert.ToDouble(hRotationCentreYElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}XElement hRotationCentreZElem=root.Element("RotationCentreZ");if(hRotationCentreZElem!=null){RotationCentreZ=Convert.ToDouble(hRotationCentreZElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}XElement hDirectionOffsetElem=root.Element("DirectionOffset");if(hDirectionOffsetElem!=null){DirectionOffset=Convert.ToDouble(hDirectionOffsetElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}XElement hTiltOffsetElem=root.Element("TiltOffset");if(hTiltOffsetElem!=null){TiltOffset=Convert.ToDouble(hTiltOffsetElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}XElement hRollOffsetElem=root.Element("RollOffset");if(hRollOffsetElem!=null){RollOffset=Convert.ToDouble(hRollOffsetElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}XElement hScaleXElem=root.Element("ScaleX");if(hScaleXElem!=null){ScaleX=Convert.ToDouble(hScaleXElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}XElement hScaleYElem=root.Element("ScaleY");if(hScaleYElem!=null){ScaleY=Convert.ToDouble(hScaleYElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}XElement hScaleZElem=root.Element("ScaleZ");if(hScaleZElem!=null){ScaleZ=Convert.ToDouble(hScaleZElem.Value.ToString(),System.Globalization.CultureInfo.InvariantCulture);}}public event PropertyChangedEventHandler PropertyChanged;protected void NotifyPropertyChanged(String info){if(PropertyChanged!=null){PropertyChanged(this,new PropertyChangedEventArgs(info));}}}}
