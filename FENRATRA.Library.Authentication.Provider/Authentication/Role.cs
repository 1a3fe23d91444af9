namespace FENRATRA.Library.Authentication
{
    /// <summary>
    /// A named privilege defined in a context. A password-only role is dropped from a user who logged
    /// on with a PIN.
    /// </summary>
    public class Role : Identifier
    {
        public Role() { }

        public Role(string _name)
        {
            Name = _name;
        }

        public string Name { get { return Text; } set { Text = value; } }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public Identifier UpdatedBy { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsPasswordOnly { get; set; }
    }
}
