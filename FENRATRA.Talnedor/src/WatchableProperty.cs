/*
 * Describes a property that can be watched, backed either by a reflected PropertyInfo or by a
 * user-defined property, together with its watch type. When a user property is present, its name
 * serves as the name, display name and unmanaged name, the description is empty and PropertyInfo
 * is null. Otherwise these values come from the PropertyInfo.
 */
using System;
using System.Reflection;
using FENRATRA.Attributes;
using FENRATRA;

namespace FENRATRA.Talnedor
{
    class WatchableProperty : IWatchableProperty
    {
        private PropertyInfo propertyInfo;
        private Sym3WatchableType type;
        private string unmanagedName;
        private IUserProperty userProperty;

        public WatchableProperty(PropertyInfo pi, Sym3WatchableType t)
        {
            this.propertyInfo = pi;
            this.type = t;

            // The unmanaged name is computed once here; the user-property constructor leaves it
            // unset.
            this.unmanagedName = pi.GetPropertyUnmanagedName();
        }

        public WatchableProperty(IUserProperty userProperty, Sym3WatchableType t)
        {
            type = t;
            this.userProperty = userProperty;
        }

        public override string ToString()
        {
            return DisplayName;
        }

        public string Name
        {
            get
            {
                return userProperty != null ? userProperty.Name : propertyInfo.Name;
            }
        }

        public string DisplayName
        {
            get
            {
                return userProperty != null ? userProperty.Name : propertyInfo.GetPropertyDisplayName();
            }
        }

        public string Description
        {
            get
            {
                if (userProperty != null) return "";
                return propertyInfo.GetPropertyDescription();
            }
        }

        public PropertyInfo PropertyInfo
        {
            get
            {
                return propertyInfo;
            }
        }

        public Sym3WatchableType Type
        {
            get
            {
                return this.type;
            }
        }

        public string UnmanagedName
        {
            get
            {
                return userProperty != null ? userProperty.Name : unmanagedName;
            }
        }


        /// <summary>
        /// Tells the two kinds apart; true means PropertyInfo is null.
        /// </summary>
        public bool IsUserDefined
        {
            get { return userProperty != null; }
        }

        public IUserProperty UserProperty { get { return userProperty;  } }
    }
}
