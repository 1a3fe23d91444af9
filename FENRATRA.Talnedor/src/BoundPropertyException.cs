/*
 * Defines an exception for a property name that the given object does not have; its constructor
 * also writes the same message to the console.
 */
using System;
using FENRATRA.Talnedor.Operator.Runtime;

namespace FENRATRA.Talnedor
{
    public class BoundPropertyException : Exception
    {
        public BoundPropertyException(object targetObject, string name) :
            base(string.Format("BOUND PROPERTY EXCEPTION: Property '{0}' for object '{1}' doesn't exist for this object.", name, targetObject))
        {
            Console.WriteLine("BOUND PROPERTY EXCEPTION: Property '" + name + "' for object '" + targetObject + "' doesn't exist for this object.");
        }
    }
}
