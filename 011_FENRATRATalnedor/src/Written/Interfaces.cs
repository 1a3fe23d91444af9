// Interfaces the other interfaces of this assembly name; their members are those the callers use.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using FENRATRA.Talnedor.Reports;

namespace FENRATRA.Talnedor
{
	public interface IAction { }
	public interface ICameraManager : IBaseManagerCollection { }
	public interface IClientScript : IBaseScript { }
	public interface IServerScript : IBaseScript { }
	public interface IComposedEquipment : IBaseEquipment { }
	public interface IDatalogManager : IBaseManagerCollection { }
	public interface IEquipmentTypePhysics : ITypeEquipment { }
	public interface IMCubeGeometry { }
	public interface IMacroManager : IBaseManagerCollection { }
	public interface IMessageManager : IBaseManagerCollection { }
	public interface IMyEquipmentInstanceBase : IBaseEquipment { }
	public interface IOPCTag { }
	public interface IObservableCollectionEx<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged { }
	public interface IPermissionManager : IBaseManagerCollection { }
	public interface IProductShape : IBaseObject { }
	public interface IProductShapeManager : IBaseManagerCollection { }
	public interface IProgammableLogicController : IBaseObject { }
	public interface IResourceMenuManager : IBaseManagerCollection { }
	public interface IStaticModel : IBaseObject { }
	public interface ISym3Property { }
	public interface ITypeControl : ITypeBase { }
	public interface ITypeEquipment : ITypeBase { }
	public interface IUserManager : IBaseManagerCollection { }
	public interface IView3DData
	{
		double RotateX { get; set; }
		double RotateY { get; set; }
		double RotateZ { get; set; }
		double Angle { get; set; }
		double ScaleX { get; set; }
		double ScaleY { get; set; }
		double ScaleZ { get; set; }
		double TranslateX { get; set; }
		double TranslateY { get; set; }
		double TranslateZ { get; set; }
		double Distance { get; set; }
	}
	public interface IViewManager : IBaseManagerCollection { }
}

namespace FENRATRA.Talnedor.Reports
{
	public interface IAverageValueCounter : IReportCounter { }
	public interface ILastValueCounter : IReportCounter { }
	public interface IPeakValueCounter : IReportCounter { }
	public interface ISumAllValues : IReportCounter { }
	public interface IValueChangeCounter : IReportCounter { }
}
