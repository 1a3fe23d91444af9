namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Raised when a setter of a template changes. The setter argument identifies which setter,
    /// propertyName names the affected property.
    /// </summary>
    public delegate void TemplateChangedEventHandler(ITemplate template, ITemplateSetter setter, string propertyName);

    /// <summary>
    /// Holds the project's templates. Each target type has at most one template, so the New methods
    /// return null when a template for that type already exists.
    /// </summary>
    public interface ITemplateManager : IBaseManagerCollection
    {
        /// <summary>
        /// Create a new Template. Returns null if targetType already exists
        /// </summary>
        /// <param name="targetEquipmentTypeName"></param>
        /// <returns></returns>
        ITemplate NewEquipmentTemplate(string targetEquipmentTypeName);

        /// <summary>
        /// Follows the removal of custom equipment types, whose templates go with them.
        /// </summary>
        void SubscribeMyEquipmentTypes();

        /// <summary>
        /// Create a new Template. Returns null if targetType already exists
        /// </summary>
        /// <param name="targetControlTypeName"></param>
        /// <returns></returns>
        ITemplate NewControlTemplate(string targetControlTypeName);
    }
}
