/*
 * Carries one system property: its name, description, runtime type and value.
 */
using System;

namespace FENRATRA.Talnedor
{
    public struct SystemPropertyData
    {
        public String Name;
        public String Description;
        public Type PropertyType;
        public Object value;
    }
}
