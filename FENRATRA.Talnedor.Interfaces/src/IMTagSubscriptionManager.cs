using System;
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Tag subscription. The tag and subscription handles returned by Subscribe are needed to
    /// unsubscribe or write the tag. The list overload pairs tag names with update rates by
    /// position. Writing by name keeps no reference to the tag. Browse results arrive through the
    /// events, not as return values.
    /// </summary>
    public interface IMTagSubscriptionManager
    {
        /// <summary> Gets or sets the tag value update callback.</summary>
        ITagValueUpdateCallback TagValueUpdateCallback { get; set; }
        /// <summary> Subscribe tag using tag name and updating rate. It returns the identifiers that can be use to unsubscribe, to write the tag...</summary>
        /// <param name="tagName">IEC61131-3 tag name</param>
        /// <param name="updateRate">Update rate</param>
        /// <returns></returns>
        TagSubscriber Subscribe(string tagName, ushort updateRate);
        /// <summary> Allows to do a mass subscribe (namely faster).</summary>
        /// <param name="tagNames">List of tag names.</param>
        /// <param name="updateRates">List of update rates.</param>
        /// <returns></returns>
        List<TagSubscriber> Subscribe(List<string> tagNames, List<ushort> updateRates);
        /// <summary> Unsubscribe a tag based on the identifiers returned by the subscribe function and indicate that the tag is not updated anymore.</summary>
        /// <param name="tagHandle">Tag handle</param>
        /// <param name="subscriptionHandle">Subscription handle</param>
        void Unsubscribe(int tagHandle, int subscriptionHandle);
        /// <summary>  Unsubscribes a list of tags</summary>
        /// <param name="tagSubscriptions">List of tag subscribed</param>
        void Unsubscribe(List<TagSubscriber> tagSubscriptions);
        /// <summary> Sets the tag value based on component tag handle and subscription handle.</summary>
        /// <param name="tagHandle">Tag handle</param>
        /// <param name="subscriptionHandle">Subscription handle</param>
        /// <param name="value">Value</param>
        bool SetTagValue(int tagHandle, int subscriptionHandle, object value);
        /// <summary> Set a tag value using the full tag name This function should be avoid as much as possible because we do not keep reference to it.</summary>
        /// <param name="tagName">full tag name</param>
        /// <param name="value">The value</param>
        /// <returns></returns>
        bool SetTagValue(string tagName, object value);
        /// <summary> Notify the system if the component is offline or not.</summary>
        /// <param name="online">Whether the component is online or not</param>
        void GoingOnline(bool online);
        /// <summary> Perform a disconnect browser</summary>
        void disconnectBrowser();
        /// <summary> Perform a browse OPC UA on net.</summary>
        void browseComputersOnNetwork();
        /// <summary> Perform a data source browse.</summary>
        /// <param name="dataSourceTypeMask">Data source type mask</param>
        /// <param name="host">Host</param>
        void browseDataSources(TagDataSourceBrowseType dataSourceTypeMask, String host);
        /// <summary> Perform a browse nodes.</summary>
        /// <param name="dataSourceTypeMask">Data source type mask</param>
        /// <param name="browseType">Browse type</param>
        /// <param name="dataSource">Data source</param>
        /// <param name="path">Path</param>
        void browseNodes(TagDataSourceBrowseType dataSourceTypeMask, TagNodeBrowseType browseType, IDataSource dataSource, String path);
        /// <summary> Browse network computers.</summary>
        event BrowseComputersOnNetworkEvent OnBrowseComputersOnNetworkEvent;
        /// <summary> Browse data sources.</summary>
        event BrowseDataSourcesEvent OnBrowseDataSourcesEvent;
        /// <summary> IBrowse nodes.</summary>
        event BrowseNodesEvent OnBrowseNodesEvent;
    }
}
