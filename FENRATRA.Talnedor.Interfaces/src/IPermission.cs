namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Named permission granted to roles and checked on menu items.
    /// </summary>
    public interface IPermission : IBaseObject
    {
        /// <summary>
        /// Gets or sets the permission text.
        /// </summary>
        string Text { get; set; }
    }
}
