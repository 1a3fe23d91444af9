namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Template that presets property values on every instance of one equipment or control type.
    /// TemplateChanged fires with the setter and property name that changed.
    /// </summary>
    public interface ITemplate : IBaseObject, IBindableObject, IBindingNotification
    {
        event TemplateChangedEventHandler TemplateChanged;

        /// <summary>
        /// Get the target type name
        /// </summary>
        string TargetTypeName { get; }

        /// <summary>
        /// Get the target type
        /// </summary>
        System.Type TargetType { get; }

        /// <summary>
        /// Get the collection of template setters
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<ITemplateSetter> Setters { get; set; }

        /// <summary>
        /// Create a new TemplateSetter. can return null
        /// </summary>
        /// <param name="propertyName">name of the template setter property</param>
        /// <param name="value">value used in the setter</param>
        /// <returns></returns>
        ITemplateSetter NewSetter(string propertyName, object value);

        /// <summary>
        /// Get TemplateSetter. return null if not exists
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        ITemplateSetter GetSetter(string propertyName);
    }
}
