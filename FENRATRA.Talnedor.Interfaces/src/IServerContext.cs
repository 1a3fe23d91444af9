/*
 * Declares the server side of a project going live. IServerContext extends IScadaEngine, so an
 * implementer also supplies the client window and connection calls. It takes an IProjectUpdate
 * updater and receives project pieces as XML strings, lists, and dictionaries of models and
 * textures. It also creates tags, data sources, devices and message data, binds component tags,
 * and goes online or offline. Callbacks passed to InitServerMacroManager and
 * InitServerLiveValueService receive going-online, going-offline, tag value and
 * subscription-complete notices.
 */
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public interface IServerContext : IScadaEngine
    {
        void SetProjectUpdater(IProjectUpdate updater);

        void GoOnline(Dictionary<string, string> scripts, IResourceColorManager colors, bool isImperial);
        void GoOffline();
        void PrepareColoursPartialProjectData(string xml);
        /// <summary>
        /// The four dictionaries are keyed by string, with models and textures arriving as raw byte
        /// arrays; PrepareShapeModelTypesPartialProjectData takes arguments of the same shape.
        /// </summary>
        void PrepareCustomComponentTypesPartialProjectData(IDictionary<string, string> xmlDefs, IDictionary<string, string> typeNames, IDictionary<string, byte[]> models, IDictionary<string, byte[]> textures);
        void PrepareShapeModelTypesPartialProjectData(IDictionary<string, string> xmlDefs, IDictionary<string, string> typeNames, IDictionary<string, byte[]> models, IDictionary<string, byte[]> textures);
        void PrepareCamerasPartialProjectData(string xml);
        void PrepareLanguagesPartialProjectData(IList<string> languages);
        void PrepareTextsPartialProjectData(string xml);
        void PrepareMobileDefaultProductShape(string shapeName);
        void PrepareMobileClientConfig(IDictionary<string, string> mobileProjectSettings
                                      ,IList<string> mobileDefaultCamerasExcludeList
                                      ,IList<string> mobileDefaultItemsExcludeList
                                      ,IList<string> mobileBisCamerasExcludeList
                                      ,IList<string> mobileBisItemsIncludeList
                                      ,IList<string> mobileBisItemsExcludeList
                                      ,string etaMatrixFileContent
                                      ,string transferDistanceMatrixFileContent );

        void CreateTags(IList<IBaseObject> list);
        void CreateDataSources(IList<IBaseObject> dataSources);
        void CreateDatabaseDevices(IList<IDatabase> databaseDevices);

        /// <summary>
        /// updateRate is a ushort, so it can only range from 0 to 65535.
        /// </summary>
        void BindComponentTag(long identifier, string propertyName, string tagName, ushort updateRate, IList<IBindingMappingItem> map);

        void CreateMessageData(IList<IBaseObject> plcList, IList<IBaseObject> udtList, IList<IBaseObject> msgList);
        void CreateDeviceIOs(IList<IBaseObject> data);

        IMServerMacroManager InitServerMacroManager(IServerMacroCallback serverMacroCallback);
        IMServerLiveValueService InitServerLiveValueService(IServerLiveValueCallback serverLiveValueCallback);

        void SetBadQualityValues(string badQualityText);

        void SetLogicalProcessorNames(string names);
    }

    public interface IServerMacroCallback
    {
        void GoingOnline();
        void GoingOffline();
        void OnTagValueUpdate(int id, object value, ushort quality);
        void OnSubscriptionComplete(int clientId, int serverId);
        void OnUnSubscriptionComplete(int clientId, int serverId);
    }

    /// <summary>
    /// Inherits all four IServerLiveValueUpdate methods, including the objectIndex overloads,
    /// whereas IServerMacroCallback declares its own OnTagValueUpdate without objectIndex.
    /// </summary>
    public interface IServerLiveValueCallback : IServerLiveValueUpdate
    {
        void GoingOnline();
        void GoingOffline();
    }

    public interface IServerLiveValueService
    {
        /// <summary>
        /// Returns an int id that UnSubscribeToTag takes to end the subscription; SetTag and
        /// SetTagOverrideValue report their outcome as a bool.
        /// </summary>
        int SubscribeToTag(string tagName, IServerLiveValueUpdate callback);
        void UnSubscribeToTag(int id);
        bool SetTag(string tagName, object newValue);
        bool SetTagOverrideValue(string tagName, object newValue);
    }

    public interface IServerLiveValueUpdate
    {
        void OnTagValueUpdate(int id, object value, ushort quality, int objectIndex);

        void OnTagValueUpdate(int id, string propertyName, object value, ushort quality, int objectIndex);

        void OnSubscriptionComplete(int clientId, int serverId);

        void OnUnSubscriptionComplete(int clientId, int serverId);
    }
}
