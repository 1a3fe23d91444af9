// Stand-in for Jint 0.9's JintEngine, its Options flags and JintException (the old script API the code
// calls): each engine hands the work to a Jint 2.10.4 Jint.Engine.
extern alias JintV2;
using System;
using System.Collections.Generic;
using System.Linq;
using Jint.Debugger;
using Jint.Native;
using Jint.Runtime.Interop;
using V2 = JintV2::Jint;
using JsValue = JintV2::Jint.Native.JsValue;

namespace Jint
{
    [Flags]
    public enum Options
    {
        Ecmascript3 = 1,
        Ecmascript5 = 2,
        Strict = 4
    }

    public class JintException : Exception
    {
        public JintException(string message) : base(message) { }
        public JintException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class JintEngine
    {
        /// <summary>The message of every parse error; the parser's own text is the inner exception's.</summary>
        private const string ParseErrorMessage = "An unexpected error occured while parsing the script";

        private readonly Options options;
        private bool allowClr;
        private bool debugMode;
        /// <summary>Parameters and functions set so far, applied again when the engine is rebuilt.</summary>
        private readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        private V2.Engine engine;
        /// <summary>Text of the last script run, where the debugger cuts each statement's code from.</summary>
        private string source;

        public JintEngine() : this(Options.Ecmascript5) { }

        public JintEngine(Options options)
        {
            this.options = options;
        }

        /// <summary>Raised before each statement while the engine is in debug mode.</summary>
        public event EventHandler<DebugInformation> Step;

        public JintEngine AllowClr() => AllowClr(true);

        /// <summary>Lets scripts reach CLR namespaces and types (e.g. new System.Text.StringBuilder()).</summary>
        public JintEngine AllowClr(bool value)
        {
            if (allowClr != value) { allowClr = value; engine = null; }
            return this;
        }

        /// <summary>Jint 2.10.4 has no code-access security to lift: scripts already run with the host's rights.</summary>
        public JintEngine DisableSecurity() => this;

        public void SetDebugMode(bool value)
        {
            if (debugMode != value) { debugMode = value; engine = null; }
        }

        public JintEngine SetParameter(string name, object value) => Set(name, value);

        public JintEngine SetFunction(string name, Delegate function) => Set(name, function);

        /// <summary>Runs the script and returns its completion value as a CLR value (null for undefined).</summary>
        public object Run(string script)
        {
            var e = Engine;
            source = script;
            return Guard(() => ClrBridge.ToClr(e.Execute(script).GetCompletionValue()));
        }

        /// <summary>Calls a global function of the scripts run so far.</summary>
        public object CallFunction(string name, params object[] args)
        {
            var e = Engine;
            return Guard(() => Call(e, e.GetValue(name), args));
        }

        public object CallFunction(JsFunction function, params object[] args)
        {
            var e = Engine;
            return Guard(() => Call(e, function.JsValue, args));
        }

        private static object Call(V2.Engine e, JsValue function, object[] args)
        {
            var jsArgs = (args ?? new object[0]).Select(a => ClrBridge.ToJs(e, a)).ToArray();
            return ClrBridge.ToClr(function.Invoke(JsValue.Undefined, jsArgs));
        }

        private JintEngine Set(string name, object value)
        {
            globals[name] = value;
            if (engine != null) Apply(engine, name, value);
            return this;
        }

        private static void Apply(V2.Engine e, string name, object value)
        {
            e.SetValue(name, value is Delegate d ? ClrBridge.ToJsFunction(e, d) : ClrBridge.ToJs(e, value));
        }

        /// <summary>The Jint 2.10.4 engine, built on first use with the options set so far.</summary>
        private V2.Engine Engine
        {
            get
            {
                if (engine == null)
                {
                    engine = new V2.Engine(o =>
                    {
                        o.Strict((options & Options.Strict) != 0);
                        o.DebugMode(debugMode);
                        if (allowClr) o.AllowClr(AppDomain.CurrentDomain.GetAssemblies().Where(TypesLoad).ToArray());
                    });
                    engine.Step += OnStep;
                    foreach (var g in globals) Apply(engine, g.Key, g.Value);
                }
                return engine;
            }
        }

        /// <summary>
        /// Whether the assembly's types load: Jint lists the types of each assembly it is handed
        /// when it looks up a namespace, and one that fails (WPF types under Mono) fails every lookup.
        /// </summary>
        private static bool TypesLoad(System.Reflection.Assembly assembly)
        {
            try
            {
                assembly.GetTypes();
                return true;
            }
            catch (System.Reflection.ReflectionTypeLoadException)
            {
                return false;
            }
        }

        private V2.Runtime.Debugger.StepMode OnStep(object sender, V2.Runtime.Debugger.DebugInformation e)
        {
            Step?.Invoke(this, new DebugInformation(e, source));
            return V2.Runtime.Debugger.StepMode.Into;
        }

        /// <summary>Every failure of a script, its parsing or a host function it calls comes out as a JintException.</summary>
        private static object Guard(Func<object> run)
        {
            try
            {
                return run();
            }
            catch (JintException)
            {
                throw;
            }
            catch (V2.Parser.ParserException ex)
            {
                throw new JintException(ParseErrorMessage, ex);
            }
            catch (V2.Runtime.JavaScriptException ex)
            {
                // A thrown string or a bare error carries no message of its own: its script text stands for one.
                var message = string.IsNullOrEmpty(ex.Message) ? V2.Runtime.TypeConverter.ToString(ex.Error) : ex.Message;
                throw new JintException(message, new JsException(ClrBridge.ToClr(ex.Error), message));
            }
            catch (Exception ex)
            {
                throw new JintException(ex.Message, ex);
            }
        }
    }
}
