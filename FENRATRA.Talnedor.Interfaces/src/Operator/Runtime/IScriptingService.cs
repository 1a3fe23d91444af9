/*
 * Contract for invoking a scripting function passed as a plain object, either with a params array
 * or through fixed overloads taking one to six arguments.
 */
using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    [ApiDoc()]
    public interface IScriptingService : IBaseService, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// A call with no arguments binds to this overload and passes an empty array.
        /// </summary>
        void CallFunction(object function, params object[] args);
        void CallFunction(object function, object arg1);
        void CallFunction(object function, object arg1, object arg2);
        void CallFunction(object function, object arg1, object arg2, object arg3);
        void CallFunction(object function, object arg1, object arg2, object arg3, object arg4);
        void CallFunction(object function, object arg1, object arg2, object arg3, object arg4, object arg5);
        void CallFunction(object function, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6);
    }
}
