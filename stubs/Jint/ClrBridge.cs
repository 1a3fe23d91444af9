// Stand-in for Jint 0.9's CLR interop (Jint.Runtime.Interop): turns host values and delegates into Jint
// 2.10.4 values and functions, and script values back into host values of the types a delegate asks for.
extern alias JintV2;
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Jint.Native;
using V2 = JintV2::Jint;
using JsValue = JintV2::Jint.Native.JsValue;

namespace Jint.Runtime.Interop
{
    public static class ClrBridge
    {
        internal static JsValue ToJs(V2.Engine engine, object value)
        {
            if (value == null) return JsValue.Null;
            if (value is JsObject o) return o.JsValue;
            return JsValue.FromObject(engine, value);
        }

        /// <summary>Script values as the host sees them: null, a double, string or bool, the wrapped CLR
        /// object, a JsFunction or a JsObject.</summary>
        internal static object ToClr(JsValue value)
        {
            if (value == null || value.IsUndefined() || value.IsNull()) return null;
            if (!value.IsObject()) return value.ToObject();
            var obj = value.AsObject();
            if (obj is V2.Runtime.Interop.IObjectWrapper wrapper) return wrapper.Target;
            if (obj is V2.Native.ICallable) return new JsFunction(value);
            return new JsObject(value);
        }

        internal static object ToClr(V2.Engine engine, JsValue value, Type type)
        {
            object clr = ToClr(value);
            if (clr == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(clr)) return clr;
            if (typeof(JsObject).IsAssignableFrom(type)) return null;
            if (clr is JsObject o) clr = o.Value;
            return engine.ClrTypeConverter.Convert(clr, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A script function that converts its arguments to the delegate's parameter types.</summary>
        internal static JsValue ToJsFunction(V2.Engine engine, Delegate function)
        {
            var parameters = function.GetType().GetMethod("Invoke").GetParameters();
            return new V2.Runtime.Interop.ClrFunctionInstance(engine, (thisObject, args) =>
            {
                var clrArgs = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    clrArgs[i] = ToClr(engine, i < args.Length ? args[i] : JsValue.Undefined, parameters[i].ParameterType);
                }
                try
                {
                    return ToJs(engine, function.DynamicInvoke(clrArgs));
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }, parameters.Length);
        }
    }
}
