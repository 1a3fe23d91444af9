// Stand-in for Jint 0.9's debugger information (Jint.Debugger.DebugInformation and the statement it points
// at), filled from Jint 2.10.4's debugger step.
extern alias JintV2;
using System;
using System.Collections.Generic;
using System.Linq;
using Jint.Native;
using Jint.Parser.Ast;
using V2Debugger = JintV2::Jint.Runtime.Debugger;

namespace Jint.Debugger
{
    public class DebugInformation : EventArgs
    {
        internal DebugInformation(V2Debugger.DebugInformation info, string source)
        {
            CurrentStatement = new Statement(info.CurrentStatement, source);
            CallStack = info.CallStack?.ToArray() ?? new string[0];
            Locals = (info.Locals ?? new Dictionary<string, JintV2::Jint.Native.JsValue>())
                .ToDictionary(p => p.Key, p => (object)new JsObject(p.Value));
        }

        public Statement CurrentStatement { get; }

        /// <summary>The calls in progress, innermost first.</summary>
        public IEnumerable<string> CallStack { get; }

        /// <summary>The variables in scope; each value is a JsObject.</summary>
        public Dictionary<string, object> Locals { get; }
    }
}

namespace Jint.Parser.Ast
{
    public class Statement
    {
        internal Statement(JintV2::Jint.Parser.Ast.Statement statement, string source)
        {
            Source = new SourceCodeDescriptor(statement, source);
        }

        public SourceCodeDescriptor Source { get; }
    }

    public class SourceCodeDescriptor
    {
        internal SourceCodeDescriptor(JintV2::Jint.Parser.Ast.Statement statement, string source)
        {
            var location = statement?.Location;
            if (location != null)
            {
                Start = new Position(location.Start.Line, location.Start.Column);
                End = new Position(location.End.Line, location.End.Column);
            }
            var range = statement?.Range;
            if (source != null && range != null && range.Length == 2 && range[0] >= 0 && range[1] <= source.Length && range[0] <= range[1])
            {
                Code = source.Substring(range[0], range[1] - range[0]);
            }
        }

        public Position Start { get; }
        public Position End { get; }
        public string Code { get; } = "";

        public struct Position
        {
            public Position(int line, int column)
            {
                Line = line;
                Column = column;
            }

            public int Line { get; }
            public int Column { get; }
        }
    }
}

namespace Jint.Delegates
{
    /// <summary>Jint 0.9's own three-argument function delegate.</summary>
    public delegate TResult Func<T1, T2, T3, TResult>(T1 arg1, T2 arg2, T3 arg3);
}
