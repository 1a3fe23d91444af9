using System.Collections.Generic;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// A tracked item on the conveyor as seen by the client.
    /// </summary>
    public interface IProduct
    {
        /// <summary>
        ///  Gets if product is disposed or not
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// Get the ID of product from server
        /// </summary>
        long Id { get; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        IResourceColor Color { get; set; }

        /// <summary>
        /// Gets the attached label
        /// </summary>
        IAttachedLabel Label { get; }

        /// <summary>
        /// Gets the Height offset from botomm of the product
        /// </summary>
        double HeightOffset { get; }

        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the internal unique identifier of the item corresponding to its identification number.
        /// </summary>
        /// <remarks>
        /// If Identifier is not null, this property overrides <see cref="P:FENRATRA.Talnedor.Item.Name"/> property when getting the item
        /// name.
        /// </remarks>
        string Identifier { get; }

        /// <summary>
        /// Gets a flag that indicates whether this item has been identified or not.
        /// </summary>
        bool Identified { get; }

        /// <summary>
        /// Gets the screening data.
        /// </summary>
        List<int> ScreeningData { get; }

        /// <summary>
        /// Gets the destination data.
        /// </summary>
        List<int> DestinationData { get; }

        /// <summary>
        /// Returns the value of the specified user property
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>Value of the property. If property is not a child of the product,
        /// returns null</returns>
        object GetUserPropertyValue(string propertyName);

        /// <summary>
        /// Modifies the value of the specified user property on the item
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="value">Value to set</param>
        void SetUserPropertyValue(string propertyName, object value);

        /// <summary>
        /// Returns the value of the specified property.
        /// </summary>
        /// <param name="propertyName">Name of the property to get value.</param>
        /// <returns>Value of the property.</returns>
        object GetPropertyValue(string propertyName);

        /// <summary>
        /// Set the product's text label
        /// </summary>
        void SetLabelText(string text);

        /// <summary>
        /// Event triggered when product's property is changed
        /// </summary>
        event ProductChangedDelegate UserPropertyChanged;


        /// <summary>
        /// Subscribe to tag change
        /// </summary>
        /// <param name="propertyName"></param>
        void SubscribeUserProperty(string propertyName);

        /// <summary>
        /// Unsubscribe to tag change
        /// </summary>
        /// <param name="propertyName"></param>
        void UnsubscribeUserProperty(string propertyName);

    }
}
