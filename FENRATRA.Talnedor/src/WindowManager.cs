using System;
using System.Collections.ObjectModel;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor
{
	[Sym3Explorable(true)]
	public class WindowManager : BaseManagerCollection, IWindowManager
	{
		#region Construction
		public WindowManager(IBaseProject project) : base(project) { }
		#endregion

		#region Data Format
		protected override void InitConverters()
		{
			Converters.Add(0, new Converters.ConverterWindowsV0());
			// Both format versions 0 and 1 are read by the same V0 converter, so version 1 files
			// need no separate conversion.
			Converters.Add(1, new Converters.ConverterWindowsV0());
		}
		#endregion

		#region IBasManager Implementation
		public override string CompoundFilePath => "Windows.xml";
		public override string CompoundFileMainNode => "Windows";
		public override Type ManagedObjectType => typeof(Sym3Window);
		public override string DisplayName => "Windows";
		public override string ObjectBaseName => "Window";
		#endregion

		#region Public Methods
		protected override void ReleaseManagedResources() => base.ReleaseManagedResources();

		protected override IBaseObject NewObject() => new Sym3Window(baseProject);

		protected override IBaseObject Duplicate(string xml)
		{
			var duplicatedObject = base.Duplicate(xml) as Sym3Window;
			// A duplicated window would otherwise carry the same control ids as its source, and
			// GetControlById would return whichever window is found first.
			duplicatedObject.GenerateNewIdForAllControls(duplicatedObject);
			return duplicatedObject;
		}

		public IControlLogic GetControlById(Guid id)
		{
			// Windows are searched in collection order and the first match wins, so ids are
			// expected to be unique across the whole project.
			foreach (IControlContainer item in m_objects)
			{
				if (item == null)
					continue;

				var foundElement = item.GetControlById(id);
				if (foundElement != null)
					return foundElement;
			}
			return null;
		}

		/// <summary>
		/// Get a list of all controls of a specific type in the project.
		/// </summary>
		/// <param name="typeName">Name of the type to find.  Need to match exactly .TypeName value in BaseObject.</param>
		public ObservableCollection<IControlLogic> GetAllControlsByTypeName(string typeName)
		{
			var result = new ObservableCollection<IControlLogic>();
			foreach (IWindow window in this.Objects)
			{
				// Every window is assumed to be an IControlContainer; a window that is not one
				// throws an InvalidCastException here.
				GetAllControlsByTypeName(typeName, (IControlContainer)window, ref result);
			}

			return result;
		}

		/// <summary>
		/// Recursively searches for controls by type name throughout the project including all containers.
		/// </summary>
		/// <param name="typeName">Name of the type to find.  Need to match exactly .TypeName value in BaseObject.</param>
		/// <param name="container">Container to begin searching at.  This could be the project's top level window, or could be a sub-container like a Frame, or even another control that is a container.</param>
		/// <param name="result">Empty list where matching results will be added.</param>
		private void GetAllControlsByTypeName(string typeName, IControlContainer container, ref ObservableCollection<IControlLogic> result)
		{
			// Containers are walked depth first, and a container whose own TypeName matches is
			// added before its children are searched.
			foreach (var control in container.Controls)
			{
				if (control.TypeName == typeName)
					result.Add(control);

				if (control is IControlContainer)
					GetAllControlsByTypeName(typeName, control as IControlContainer, ref result);
			}
		}
		#endregion
	}
}
