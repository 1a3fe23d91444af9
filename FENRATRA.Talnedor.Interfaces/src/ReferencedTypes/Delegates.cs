// Event handler types the interfaces of this assembly name, with the arguments their raisers pass.
using System.Collections.Generic;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor
{
	public delegate void BoundPropertyChangedEventHandler(IBaseObject sourceObject, BoundPropertyChangedType changeType, IBoundProperty boundProperty);
	public delegate void BrowseComputersOnNetworkEvent(IList<string> computers, TagBrowseEventType e);
	public delegate void BrowseDataSourcesEvent(IList<IMDataSource> dataSources, TagBrowseEventType e);
	public delegate void BrowseNodesEvent(IList<IMDataSourceNode> nodes, TagBrowseEventType e);
	public delegate void ClientValidationEventHandler(ClientValidation result);
	public delegate void Component3DEventHandler(long componentId);
	public delegate void Component3DPropertyChangedEventHandler(string propertyName);
	public delegate void ConnectionStateChangeEventHandler(bool connected);
	public delegate void ControlAddedEventHandler(IControlLogic control);
	public delegate void ControlRemovedEventHandler(IControlLogic control);
	public delegate void ControlSelectionChangedEventHandler(IControlLogic control);
	public delegate void ControlPropertyChangedEventHandler(IControlLogic control, string propertyName);
}
