namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Product colours come in eight combinations: four outcomes (cleared, rejected, unknown,
    /// timeout) for identified products and the same four for unidentified ones. DefaultShape only
    /// reaches products that already exist after ApplyDefaultShape is called.
    /// </summary>
    public interface IEquipmentTypeProduct : IEquipmentTypeStandard
    {
        /// <summary> Gets or sets the cleared identified color.</summary>
        IResourceColor ClearedIdentifiedColor { get; set; }
        /// <summary> Gets or sets the rejected identified color.</summary>
        IResourceColor RejectedIdentifiedColor { get; set; }
        /// <summary> Gets or sets the unknown identified color.</summary>
        IResourceColor UnknownIdentifiedColor { get; set; }
        /// <summary> Gets or sets the timeout identified color.</summary>
        IResourceColor TimeoutIdentifiedColor { get; set; }
        /// <summary> Gets or sets the cleared unidentified color.</summary>
        IResourceColor ClearedUnidentifiedColor { get; set; }
        /// <summary> Gets or sets the rejected unidentified color.</summary>
        IResourceColor RejectedUnidentifiedColor { get; set; }
        /// <summary> Gets or sets the unknown unidentified color.</summary>
        IResourceColor UnknownUnidentifiedColor { get; set; }
        /// <summary> Gets or sets the timeout unidentified color.</summary>
        IResourceColor TimeoutUnidentifiedColor { get; set; }
        /// <summary> Gets or sets the product default shape.</summary>
        IProductShape DefaultShape { get; set; }
        /// <summary> Gets or sets the product menu.</summary>
        IResourceMenu Menu { get; set; }
        /// <summary> Apply the default shape to all products of the type.</summary>
        void ApplyDefaultShape();
    }
}
