// Interfaces the other interfaces of this assembly name.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using FENRATRA.Talnedor.Reports;

namespace FENRATRA.Talnedor
{
	public interface IAction { }
	public interface ICameraManager : IBaseManagerCollection
	{
		/// <summary>Removes every camera (asking the removing handlers first).</summary>
		void RemoveAll();
	}
	public interface IClientScript : IBaseScript { }
	public interface IServerScript : IBaseScript { }
	public interface IComposedEquipment : IBaseEquipment { }
	public interface IDatalogManager : IBaseManagerCollection { }
	public interface IEquipmentTypePhysics : ITypeEquipment { }
	public interface IMCubeGeometry { }
	public interface IMacroManager : IBaseManagerCollection { }
	public interface IMessageManager : IBaseManagerCollection { }
	public interface IMyEquipmentInstanceBase : IBaseEquipment { }
	/// <summary>An OPC item: its value is read and written as a TagValue, and changes are raised.</summary>
	public interface IOPCTag
	{
		event OnTagValueChangedEventHandler OnTagValueChanged;
		TagValue ReadValue();
		void WriteValue(TagValue value);
	}
	public interface IObservableCollectionEx<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged { }
	public interface IPermissionManager : IBaseManagerCollection { }
	/// <summary>The shape of a product: a model file with its texture.</summary>
	public interface IProductShape : IUserModel
	{
		string ModelFile { get; set; }
		string ModelExtension { get; set; }
		string TextureFile { get; set; }
		ObservableCollection<IModelPart> ModelParts { get; set; }
		void RemoveUserModel();
		void UpdateUserModel(string typeName);
		void SetModelFromFile(string sourceFilePath, bool splitParts);
		void SetTextureFromFile(string sourceFilePath);
	}
	public interface IProductShapeManager : IBaseManagerCollection { }
	/// <summary>The former name of a device (DeviceIO.PLCDevice, obsolete).</summary>
	public interface IProgammableLogicController : IDevice { }
	public interface IResourceMenuManager : IBaseManagerCollection { }
	public interface IStaticModel : IBaseObject { }
	public interface IBooleanIdentifierPair : INotifyPropertyChanged
	{
		long Identifier { get; set; }
		bool IsSelected { get; set; }
		string Name { get; set; }
	}
	public interface ITypeControl : ITypeBase { }
	public interface ITypeEquipment : ITypeBase { }
	public interface IUserManager : IBaseManagerCollection { }
	/// <summary>Where a 3D view looks from: rotations (radians), scale, translation, angle and distance.</summary>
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
	public interface IViewManager : IBaseManagerCollection
	{
		/// <summary>Removes every view (asking the removing handlers first).</summary>
		void RemoveAll();
		/// <summary>Takes the view out of the list without raising the removal events.</summary>
		void RemoveSilentlyBecauseSomethingIsNotRight(IView3D view);
	}
}

namespace FENRATRA.Talnedor.Reports
{
	public interface IAverageValueCounter : IReportCounter { }
	public interface ILastValueCounter : IReportCounter { }
	public interface IPeakValueCounter : IReportCounter { }
	public interface ISumAllValues : IReportCounter { }
	public interface IValueChangeCounter : IReportCounter { }
}
