using System;

namespace FENRATRA.Library.Authentication
{
    /// <summary>
    /// Names a user, role, context or terminal. Two identifiers are equal when their texts match,
    /// ignoring letter case, so a User, a Context and a plain Identifier holding the same name compare
    /// equal.
    /// </summary>
    public class Identifier
    {
        public string Text { get; set; }

        public static bool operator ==(Identifier _a, Identifier _b)
        {
            if (ReferenceEquals(_a, _b)) return true;
            if (ReferenceEquals(_a, null) || ReferenceEquals(_b, null)) return false;
            return string.Equals(_a.Text, _b.Text, StringComparison.OrdinalIgnoreCase);
        }

        public static bool operator !=(Identifier _a, Identifier _b)
        {
            return !(_a == _b);
        }

        public override bool Equals(object _obj)
        {
            return this == (_obj as Identifier);
        }

        public override int GetHashCode()
        {
            return Text == null ? 0 : Text.ToUpperInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public static class IdentifierFactory
    {
        /// <summary>
        /// Stands for the library itself where it changes data with nobody logged on (first-run setup).
        /// </summary>
        public static Identifier InernalUaer
        {
            get { return new Identifier { Text = "System" }; }
        }
    }
}
