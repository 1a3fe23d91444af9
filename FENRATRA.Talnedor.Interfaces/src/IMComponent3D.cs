using System;
using System.Collections.Generic;
using System.Drawing;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Typed property access to a 3D model component. Setters are asynchronous and return
    /// immediately unless SynchronousMode is on, which slows the whole system. The Synchronous
    /// setters are the per-call exception. SetColor takes int channels, unlike the 0-1 floats used
    /// by the part-instance setters. GetPropertyObject returns a string, not the IStorable that was
    /// set. The collection and dictionary getters return string lists whatever element type was
    /// stored, with isPrimitive describing how the elements are encoded. Index-based array
    /// accessors take a uint index. Property change events arrive only between
    /// SubscribePropertyChange and UnSubscribePropertyChange. GetCompositeParentID returns a long
    /// id.
    /// </summary>
    public interface IMComponent3D
    {
        /// <summary> Unique identifier in the model.</summary>
        long ID { get; }
        /// <summary> Component type name.</summary>
        string TypeName { get; }
        /// <summary> Component module name.</summary>
        string ModuleName { get; }
        /// <summary> Component module display name.</summary>
        string ModuleDisplayName { get; }
        /// <summary>Name. A component doesn't have a standard name. This refers to the value defined in the first string property of a component. i.e:: Diverter instance s02c002</summary>
        string Name { get; set; }
        /// <summary> The rendering system sends events to the component thread at a set rate and send the events to all client modules. The dispatch is asynchronous, so that the call to SetXXXXXXProperty returns immediately. If for some reason, the client needs to know when their SetXXXXXXXProperty function has been processed, the synchronous flag can be used for the specific component.
        ///          WARNING: Use this flag only when necessary as it has a performance impact on the whole system.</summary>
        bool SynchronousMode { get; set; }
        /// <summary> Set a user property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetUserPropertyValue(string propertyName, object value);
        /// <summary> Get a user property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        object GetUserPropertyValue(string propertyName);
        /// <summary> Set a string property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyString(string propertyName, string value);
        /// <summary> Get a string property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        string GetPropertyString(string propertyName);
        /// <summary> Set an integer property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyInteger(string propertyName, int value);
        /// <summary> Get an integer property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        int GetPropertyInteger(string propertyName);
        /// <summary> Set an array of unsigned short property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Array to set</param>
        void SetPropertyUShortArray(string propertyName, ushort[] value);
        /// <summary> Get an array of unsigned short property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        ushort[] GetPropertyUShortArray(string propertyName);
        /// <summary> Set a long property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyInt64(string propertyName, long value);
        /// <summary> Get a long property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        long GetPropertyInt64(string propertyName);
        /// <summary> Set an unsigned short property synchronously.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyUShortSynchronous(string propertyName, ushort value);
        /// <summary> Get an unsigned short property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        ushort GetPropertyUShort(string propertyName);
        /// <summary> Set a boolean synchronously.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyBooleanSynchronous(string propertyName, bool value);
        /// <summary> Set a boolean property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyBoolean(string propertyName, bool value);
        /// <summary> Get a boolean property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        bool GetPropertyBoolean(string propertyName);
        /// <summary> Set an array of boolean property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyBoolArray(string propertyName, bool[] value);
        /// <summary> Get an array of boolean property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        bool[] GetPropertyBoolArray(string propertyName);
        /// <summary> Boolean Array can be set as bool Property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyBoolArrayAsBool(string propertyName, bool value);
        /// <summary> Boolean Array can be set as bool Property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        bool GetPropertyBoolArrayAsBool(string propertyName);
        /// <summary> Set a float property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyFloat(string propertyName, float value);
        /// <summary> Get a float property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        float GetPropertyFloat(string propertyName);
        /// <summary> Set a double property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyDouble(string propertyName, double value);
        /// <summary> Get a double property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        double GetPropertyDouble(string propertyName);
        /// <summary> Set an object property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyObject(string propertyName, IStorable value);
        /// <summary> Get an object property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        string GetPropertyObject(string propertyName);
        /// <summary> Set an array of unsigned short property at specified index.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="objectIndex">The object index</param>
        /// <param name="value">Value to set</param>
        void SetPropertyUShortArrayIndex(string propertyName, uint objectIndex, ushort value);
        /// <summary> Get an array of unsigned short property at specified index.</summary>
        /// <param name="propertyName">The property name</param>
        /// <param name="objectIndex">The object index</param>
        /// <returns></returns>
        ushort GetPropertyUShortArrayIndex(string propertyName, uint objectIndex);
        /// <summary>  Set an array boolean property at specified index.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="objectIndex">The object index</param>
        /// <param name="value">Value to set</param>
        void SetPropertyBoolArrayIndex(string propertyName, uint objectIndex, bool value);
        /// <summary> Get an array boolean property at specified index.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="objectIndex">The object index</param>
        /// <returns></returns>
        bool GetPropertyBoolArrayIndex(string propertyName, uint objectIndex);
        /// <summary> Set a property collection.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        /// <param name="isPrimitive">Indicates whether the value is primitive or not (string and int are true). Details in bcCollectionPropertyUtils.h</param>
        void SetPropertyCollection(string propertyName, IEnumerable<object> value, bool isPrimitive);
        /// <summary> Get a property collection.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="isPrimitive">Indicates whether the value is primitive or not (string and int are true). Details in bcCollectionPropertyUtils.h</param>
        /// <returns></returns>
        List<string> GetPropertyCollection(string propertyName, bool isPrimitive);
        /// <summary> Set a property dictionary.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        /// <param name="keyIsPrimitive">Indicates whether the value is primitive or not (string and int are true). Details in bcCollectionPropertyUtils.h</param>
        /// <param name="valueIsPrimitive">Indicates whether the value is primitive or not (string and int are true). Details in bcCollectionPropertyUtils.h</param>
        void SetPropertyDictionary(string propertyName, IDictionary<object, object> value, bool keyIsPrimitive, bool valueIsPrimitive);
        /// <summary> Get a property dictionary.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="keyIsPrimitive">Indicates whether the value is primitive or not (string and int are true). Details in bcCollectionPropertyUtils.h</param>
        /// <param name="valueIsPrimitive">Indicates whether the value is primitive or not (string and int are true). Details in bcCollectionPropertyUtils.h</param>
        /// <returns></returns>
        List<string> GetPropertyDictionary(string propertyName, bool keyIsPrimitive, bool valueIsPrimitive);
        /// <summary> Set selected state.</summary>
        /// <param name="select"></param>
        void SetSelected(bool select);
        /// <summary> Selectable state. Set it to true to enable selection through mouse click, set it to false to prevent it.</summary>
        bool Selectable { get; set; }
        /// <summary>Verify whether the component is visible from the camera or not. Set it to true to ensure a potential occlusion of the component has no impact on visibility.</summary>
        bool BackFaceCullingEnabled { get; set; }
        /// <summary> Returns number of instances in model part of that name.</summary>
        /// <param name="partName">Part name</param>
        int GetNumberInstancesInPart(string partName);
        /// <summary> Sets the specified part color.</summary>
        /// <param name="partName">Part Name</param>
        /// <param name="r">Red component</param>
        /// <param name="g">Green component</param>
        /// <param name="b">Blue component</param>
        /// <param name="a">Alpha component</param>
        void SetColor(string partName, int r, int g, int b, int a);
        /// <summary> Sets the specified part color.</summary>
        /// <param name="partName">Part name</param>
        /// <param name="color">Color</param>
        void SetColor(string partName, Color color);
        /// <summary> Sets visibility of the specified part.</summary>
        /// <param name="partName">Part name</param>
        /// <param name="bVisible">Whether visible or not</param>
        void SetVisible(string partName, bool bVisible);
        /// <summary> Get the model geometry of a component.</summary>
        Component3DGeometry Geometry { get; }
        /// <summary> Returns component composite parent or null.</summary>
        long GetCompositeParentID();
        /// <summary> Gets supported interface names.</summary>
        List<string> GetSupportedInterfaceNames();
        /// <summary> Gets supported controller names.</summary>
        List<string> GetSupportedControllerNames();
        /// <summary> Get the scene graph layer ID for the component.</summary>
        uint Layer { get; set; }
        /// <summary> Gets the part names of the component.</summary>
        List<string> Parts { get; }
        /// <summary> Get a handle to a component that is the parent of other components. This function is useful for sorters as whilst each sorter is in its own model, they may need to communicate with other sorter components in other models to form a complete line/subsystem.</summary>
        /// <param name="parentId"></param>
        void SetParent(Int64 parentId);
        /// <summary> Set a typed pointer to a component for custom communications.
        ///     This sets the logical processor (LP) id handle for an DLP component.
        ///     This sets the sub-system component ID handle for an conveyor controller component.
        ///     i.e: SubsystemID is used for communication to ConveyorController(Oracle). The base Conveyor component used SortingSystemID, which then comes from the pascal naming of "SortingSystemComponent" in Pascal to be set from the Model file gateway.  When we change to .CS component we preferrable should do this without a basic "SortingSystemComponent" being set in the model file, but is done in the conveyor code, like same as LCP or LogicalProcessor components.</summary>
        uint LogicalProcessorId { get; set; }
        /// <summary>This sets the logical processor (LP) id handle for an DLP component.
        ///     This sets the sub-system component ID handle for an conveyor controller component.
        ///     i.e: SubsystemID is used for communication to ConveyorController(Oracle). The base Conveyor component used SortingSystemID, which then comes from the pascal naming of "SortingSystemComponent" in Pascal to be set from the Model file gateway.  When we change to .CS component we preferrable should do this without a basic "SortingSystemComponent" being set in the model file, but is done in the conveyor code, like same as LCP or LogicalProcessor components.</summary>
        uint SubSystemId { get; set; }
        /// <summary> Ask component to perform an action. Actions are set and managed by components.</summary>
        /// <param name="actionName"></param>
        void PerformComponentAction(string actionName);
        /// <summary> Register a callback function to receive component property changes</summary>
        void SubscribePropertyChange();
        /// <summary> Unregister a callback function to receive component property changes</summary>
        void UnSubscribePropertyChange();
        /// <summary> Property changed event handler.</summary>
        event Component3DPropertyChangedEventHandler OnPropertyChanged;
        /// <summary>  Set a unsigned integer property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="value">Value to set</param>
        void SetPropertyUInt32(string propertyName, uint value);
        /// <summary> Get a unsigned integer property.</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        uint GetPropertyUInt32(string propertyName);
        /// <summary> Build the component from an xml string.</summary>
        /// <param name="xml">Xml property</param>
        void FromXmlString(string xml);
        /// <summary> Convert the component to a xml string.</summary>
        /// <returns></returns>
        string ToXmlString();
        /// <summary> Gets the count of a collection name.</summary>
        /// <param name="applicatorName">Applicator name</param>
        /// <returns></returns>
        int GetCollectionCount(string applicatorName);
    }
}
