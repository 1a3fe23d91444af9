namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Kind of user action reported through ActivityEventHandler.
    /// </summary>
    public enum UserActivityType
    {
        ButtonClicked,
        MenuItemClicked,
        HotKeyPressed,
        CurrentUserChanged,
        /// <summary>
        /// A value was edited by the user.
        /// </summary>
        ValueChanged,
        // The name the event display fires a menu click under.
        MenuClick = MenuItemClicked
    }
}
