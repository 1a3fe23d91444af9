// Stand-in for Jint 0.9's Jint.Native values that reach the host: a script object (JsObject), a script
// function (JsFunction) and a value thrown by a script (JsException), over Jint 2.10.4 values.
extern alias JintV2;
using System;
using JsValue = JintV2::Jint.Native.JsValue;

namespace Jint.Native
{
    public class JsObject
    {
        internal JsObject(JsValue value)
        {
            JsValue = value;
        }

        internal JsValue JsValue { get; }

        /// <summary>The CLR value: a double, string, bool, DateTime, object[] or a dictionary of properties.</summary>
        public object Value => JsValue.ToObject();

        /// <summary>The script type: "undefined", "null", "boolean", "string", "number", "object" or "function".</summary>
        public string Type => JsValue.IsObject() && JsValue.AsObject() is JintV2::Jint.Native.ICallable
            ? "function" : JsValue.Type.ToString().ToLowerInvariant();

        public override string ToString() => JintV2::Jint.Runtime.TypeConverter.ToString(JsValue);
    }

    public class JsFunction : JsObject
    {
        internal JsFunction(JsValue value) : base(value) { }

        public string Name
        {
            get
            {
                var name = JsValue.AsObject().Get("name");
                return name.IsString() ? name.AsString() : "";
            }
        }
    }

    public class JsException : Exception
    {
        public JsException(object value, string message) : base(message)
        {
            Value = value;
        }

        /// <summary>The thrown value, as a CLR value.</summary>
        public object Value { get; }
    }
}
