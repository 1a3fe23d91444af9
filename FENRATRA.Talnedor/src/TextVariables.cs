/*
 * Expands script expressions written between percent signs in text by running them through one
 * shared Jint engine. Each call first sets the engine's Project, Client, caller, Caller and, when
 * given, This and name parameters. ResolveSource then returns the raw result of the first
 * expression, while Resolve replaces every expression with its result as text. The engine is
 * static and its parameters are only overwritten, so This and name keep their earlier values when
 * objectDefinition is null.
 */
#region

using System;
using System.Linq;
using FENRATRA.Talnedor.Operator.Runtime;
using Jint;

#endregion

namespace FENRATRA.Talnedor
{
    public static class TextVariables
    {
        /// <summary>
        /// Created on first use and reused by all later calls.
        /// </summary>
        private static JintEngine jintEngine;
        /// <summary>
        /// The opening and closing marks are the same character, so marks pair up in the order they
        /// appear.
        /// </summary>
        private static readonly string OpenMark = "%";
        private static readonly string CloseMark = "%";

        public static object ResolveSource(ISym3Project project, ISym3OperatorClient client, string text,
            object objectDefinition, object caller, object instance = null)
        {
            InitJintEngine(project, client, objectDefinition, caller, instance, ref text);
            return Run(text, jintEngine);
        }

        public static string Resolve(ISym3Project project, ISym3OperatorClient client, string text,
            object objectDefinition, object caller, object instance = null)
        {
            // Text without any percent sign is returned unchanged, without touching the engine.
            if (text == null)
                return null;

            if (!text.Contains(OpenMark))
                return text;

            InitJintEngine(project, client, objectDefinition, caller, instance, ref text);
            return GetScriptText(text, jintEngine);
        }

        /// <summary>
        /// Replaces the first pair of marks and recurses on the rest of the text. For example, "A
        /// %1+1% B" becomes "A 2 B". A null result keeps the original %...% text, a script error
        /// keeps the inner text without the marks, and an unmatched trailing mark is left as is.
        /// </summary>
        private static string GetScriptText(string text, JintEngine engine)
        {
            if (text == null)
                return null;
            var x = text.IndexOf(OpenMark);
            if (x == -1)
                return text;

            var y = text.IndexOf(CloseMark, x + 1);
            if (y == -1)
                return text;

            if (y <= x)
                return text;

            var first = text.Substring(0, x);
            var scriptLine = text.Substring(x + 1, y - x - 1);
            var last = text.Substring(y + 1);

            try
            {
                var v = engine.Run(scriptLine);
                scriptLine = v != null ? v.ToString() : text.Substring(x, y - x + 1);
            }
            catch (Exception)
            {
                "Error in caller resolver".Trace();
            }

            return first + scriptLine + GetScriptText(last, engine);
        }

        /// <summary>
        /// Evaluates only the first expression between marks and returns its raw object. Text
        /// without a complete pair comes back unchanged, and a failing script yields null.
        /// </summary>
        private static object Run(string text, JintEngine engine)
        {
            if (text == null)
                return null;
            var x = text.IndexOf(OpenMark);
            if (x == -1)
                return text;

            var y = text.IndexOf(CloseMark, x + 1);
            if (y == -1)
                return text;

            if (y <= x)
                return text;

            var scriptLine = text.Substring(x + 1, y - x - 1);

            try
            {
                return engine.Run(scriptLine);
            }
            catch (Exception)
            {
                "Error in caller resolver".Trace();
            }
            return null;
        }

        private static void InitJintEngine(ISym3Project project, ISym3OperatorClient client, object objectDefinition,
            object caller, object instance, ref string text)
        {
            if (jintEngine == null)
            {
                // CLR access is enabled so that scripts can call members of the objects passed in
                // as parameters.
                jintEngine = new JintEngine(Options.Ecmascript5);
                jintEngine.AllowClr(true);
                jintEngine.DisableSecurity();
            }

            jintEngine.SetParameter("Project", project);
            jintEngine.SetParameter("Client", client);
            jintEngine.SetParameter("caller", caller);
            jintEngine.SetParameter("Caller", caller);
            if (objectDefinition != null)
            {
                // A given instance takes priority over objectDefinition as This. The name
                // parameter comes from a WinForms control's Name or from an IBaseObject's Name.
                if (instance != null)
                {
                    if (instance is System.Windows.Forms.Control)
                    {
                        jintEngine.SetParameter("name", ((System.Windows.Forms.Control)instance).Name);
                    }
                    jintEngine.SetParameter("This", instance);
                }
                else
                {
                    if (objectDefinition is IBaseObject)
                    {
                        jintEngine.SetParameter("name", ((IBaseObject)objectDefinition).Name);
                    }
                    jintEngine.SetParameter("This", objectDefinition);
                }
                // The text is rewritten only when objectDefinition is set.
                text = ReplaceInScripts(text);
            }
        }

        /// <summary>
        /// Splitting on the mark puts the script bodies at odd indices, and only those get "this."
        /// replaced by "This.". For example, "a %this.X% b" splits into "a ", "this.X" and " b".
        /// The loop stops before the last part, so an unclosed trailing segment is left alone.
        /// </summary>
        private static string ReplaceInScripts(string text)
        {
            var parts = text.Split(new[] { OpenMark }, StringSplitOptions.None);
            for (var i = 1; i < parts.Length - 1; i += 2)
                parts[i] = parts[i].Replace("this.", "This.");
            return string.Join(OpenMark, parts);
        }
    }
}
