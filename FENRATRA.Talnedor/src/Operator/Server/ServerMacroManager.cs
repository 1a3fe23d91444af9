/*
 * Hosts the operator server's JavaScript macro in a Jint engine. The constructor creates the
 * server with this object as its callback, then exposes timer, tag-subscription, logging and
 * assembly-import functions and the Server object to the script. Start runs the script once; after
 * that the script is driven by callbacks: going online or offline calls OnServerStart or
 * OnServerStop, timers call named functions, and tag updates call the subscribed function objects.
 * Every Run and call into the engine is serialized through m_jintEngineLock, while callers arrive
 * on background-worker and timer threads. Script errors are logged and never rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Timers;

using FENRATRA.Talnedor.Interfaces;
using Jint;
using Jint.Native;

namespace FENRATRA.Talnedor.Operator.Server
{
    public class ServerMacroManager : IServerMacroCallback
    {
        /// <summary>
        /// Event-log texts written when the server goes online and offline.
        /// </summary>
        const string EVENT_LOG_SERVER_STARTED = "Talnedor Server Started";
        const string EVENT_LOG_SERVER_STOPPED = "Talnedor Server Stopped";

        private Jint.JintEngine m_jintEngine;
        /// <summary>
        /// Set after the first successful Run so that later Start calls do nothing.
        /// </summary>
        private bool m_Executed = false;
        /// <summary>
        /// Held around every engine use, so script code never runs on two threads at once.
        /// </summary>
        private object m_jintEngineLock = new object();
        private ILogger m_Logger = new NullLogger();

        /// <summary>
        /// What a timer fires: the script function's name and the value passed back to it.
        /// </summary>
        private class TimerInfo
        {
            public string CallbackMethodName;
            public object Param;
            public MyTimer TheTimer = new MyTimer();
        };

        /// <summary>
        /// Carries the script's timer id so OnTimer can find its entry from the sender alone.
        /// </summary>
        private class MyTimer : Timer
        {
            public int Id;
        };

        /// <summary>
        /// Keyed by the id the script chose; the dictionary itself is the lock object for all timer
        /// state.
        /// </summary>
        private Dictionary<int, TimerInfo> m_Timers = new Dictionary<int, TimerInfo>();

        private Sym3OperatorServer Server { get; set; }
        /// <summary>
        /// The "as" cast leaves this null if the server's tag service is some other type.
        /// </summary>
        private ServerTagService _tagService;

        public ServerMacroManager(ILogger logger)
        {
            // The script's logging and errors go to the given logger (to a NullLogger when none is given).
            m_Logger = logger ?? m_Logger;
            // The server receives this manager as its callback target, which is how GoingOnline
            // and the tag callbacks reach it.
            Server = new Sym3OperatorServer(logger, this);
            _tagService = Server.Tags as ServerTagService;

            this.m_jintEngine = new Jint.JintEngine();
            // These two calls open .NET types and members to the script, which is what lets it use
            // assemblies brought in by Import.
            m_jintEngine.AllowClr(true);
            m_jintEngine.DisableSecurity();
            // Each SetFunction binds a script-visible global name to the private method beside it.
            m_jintEngine.SetFunction("SetTimerEx", new Action<int, int, string, object>(SetTimerEx));
            m_jintEngine.SetFunction("KillTimer", new Action<int>(KillTimer));
            // Uses Jint's own delegate type here because this function returns the subscription id
            // to the script.
            m_jintEngine.SetFunction("SubscribeToTag", new Jint.Delegates.Func<string, object, JsFunction, int>(SubscribeToTag));
            m_jintEngine.SetFunction("UnSubscribeToTag", new Action<int>(UnSubscribeToTag));
            
            m_jintEngine.SetFunction("LogDebug", new Action<string>(LogDebug));
            m_jintEngine.SetFunction("LogInfo", new Action<string>(LogInfo));
            m_jintEngine.SetFunction("LogWarning", new Action<string>(LogWarning));
            m_jintEngine.SetFunction("LogError", new Action<string>(LogError));
            m_jintEngine.SetFunction("Import", new Action<string>(Import));
            // The script reaches server services through the global named Server.
            m_jintEngine.SetParameter("Server", Server);
        }

        /// <summary>
        /// Rejects an empty callback name or a delay of zero or less; reusing an id replaces the
        /// old timer. System.Timers.Timer repeats by default, so SetTimerEx(1, 1000, "Tick", p)
        /// calls Tick(1, p) about every second until KillTimer(1).
        /// </summary>
        private void SetTimerEx(int timerID, int delay, string callbackMethodName, object param)
        {
            if (string.IsNullOrEmpty(callbackMethodName))
            {
                LogWarning("ServerMacroManager.SetTimerEx: null or empty callback method name");
                return;
            }

            if (delay <= 0)
            {
                LogWarning("ServerMacroManager.SetTimerEx: invalid delay value: " + delay);
                return;
            }

            // KillTimer takes the same lock again, which is fine because Monitor locks are
            // reentrant.
            lock (m_Timers)
            {
                if (m_Timers.ContainsKey(timerID))
                {
                    KillTimer(timerID);
                }

                TimerInfo timerInfo = new TimerInfo();
                timerInfo.CallbackMethodName = callbackMethodName;
                timerInfo.Param = param;
                timerInfo.TheTimer.Elapsed += OnTimer;
                timerInfo.TheTimer.Interval = delay;
                timerInfo.TheTimer.Id = timerID;
                // Enabled last, once name, param and id are stored.
                timerInfo.TheTimer.Enabled = true;
                m_Timers[timerID] = timerInfo;
            }
        }

        /// <summary>
        /// Disables the timer before removing its entry; a tick already in flight then finds no
        /// entry in OnTimer and calls nothing.
        /// </summary>
        private void KillTimer(int timerID)
        {
            lock (m_Timers)
            {
                if (m_Timers.ContainsKey(timerID))
                {
                    m_Timers[timerID].TheTimer.Enabled = false;
                    m_Timers.Remove(timerID);
                }
                else
                {
                    LogWarning("ServerMacroManager.KillTimer - invalid timer ID: " + timerID);
                }
            }
        }

        /// <summary>
        /// Kills every timer the script set; the server service calls it when it is disposed.
        /// </summary>
        internal void KillAllTimers()
        {
            // ToList takes a copy of the keys because KillTimer removes entries while the loop
            // runs.
            lock (m_Timers)
                foreach (int timerID in m_Timers.Keys.ToList())
                    KillTimer(timerID);
        }

        /// <summary>
        /// Returns the tag service's id, which is 0 when the subscription is refused.
        /// </summary>
        internal int SubscribeToTag(string tagName, object theObject, JsFunction function)
        {
            return Server.Tags.Subscribe(tagName, theObject, function);
        }

        internal void UnSubscribeToTag(int id)
        {
            Server.Tags.UnSubscribe(id);
        }

        /// <summary>
        /// Null messages are ignored by all four log helpers.
        /// </summary>
        private void LogDebug(string data)
        {
            if (data != null)
                m_Logger.Debug(data);
        }

        private void LogInfo(string data)
        {
            if (data != null)
                m_Logger.Info(data);
        }

        private void LogWarning(string data)
        {
            if (data != null)
                m_Logger.Warn(data);
        }

        private void LogError(string data)
        {
            if (data != null)
                m_Logger.Error(data);
        }

        /// <summary>
        /// A name with a backslash is treated as a file path for Assembly.LoadFile, which needs an
        /// absolute path; anything else is loaded as an assembly name. Failures, including a null
        /// argument, are only logged.
        /// </summary>
        private void Import(string fullNameOrPath)
        {
            try
            {
                if (fullNameOrPath.Contains('\\'))
                    Assembly.LoadFile(fullNameOrPath);
                else
                    Assembly.Load(fullNameOrPath);
            }
            catch ( Exception e )
            {
                m_Logger.Error("ServerMacroManager.Import: " + e.Message);
            }
        }

        // IServerMacroCallback
        #region IServerMacroCallback

        public void GoingOnline()
        {
            // Online is set before the script's OnServerStart runs, so tag subscriptions made
            // there pass the online check.
            Server.Events.AddLog(EVENT_LOG_SERVER_STARTED);
            lock (this)
                Server.Online = true;
            // Asynchronous, so the server's callback returns without waiting for the script.
            CallFunctionAsync("OnServerStart");
        }

        public void GoingOffline()
        {
            // Cleared first, so the tag service refuses subscribe and unsubscribe requests made
            // during OnServerStop.
            lock (this)
                Server.Online = false;
            CallFunctionAsync("OnServerStop");
            // Because the call above is asynchronous, this entry may be written before
            // OnServerStop finishes.
            Server.Events.AddLog(EVENT_LOG_SERVER_STOPPED);
        }

        public void OnTagValueUpdate(int id, object value, UInt16 quality)
        {
            _tagService.OnTagValueUpdate(id, value, quality);
        }

        public void OnSubscriptionComplete(int clientId, int serverId)
        {
            _tagService.OnSubscriptionComplete(clientId, serverId);
        }

        public void OnUnSubscriptionComplete(int clientId, int serverId)
        {
            _tagService.OnUnSubscriptionComplete(clientId, serverId);
        }

        #endregion

        /// <summary>
        /// Init comes first so that subscriptions made by the script's top-level code reach the
        /// interop manager. A later call does nothing once the script has run.
        /// </summary>
        public void Start(IMServerMacroManager serverMacroManager, string expression)
        {
            ((ServerTagService)Server.Tags).Init(serverMacroManager);

            try
            {
                lock (m_jintEngineLock)
                {
                    if (m_jintEngine != null && m_Executed == false)
                    {
                        m_jintEngine.Run(expression);
                        m_Executed = true;
                    }
                }
            }
            catch (JintException e)
            {
                m_Logger.Error("ServerMacroManager.Execute: " + e.Message);
                if (e.InnerException != null)
                {
                    m_Logger.Error("ServerMacroManager.Execute: " + e.InnerException.Message);
                }
            }
            catch (JsException e)
            {
                m_Logger.Error("ServerMacroManager.Execute: " + e.Message);
                if (e.Value != null)
                {
                    m_Logger.Error("ServerMacroManager.Execute: " + e.Value);
                }
            }
            catch (Exception e)
            {
                m_Logger.Error("ServerMacroManager.Execute: " + e.Message);
            }
        }

        /// <summary>
        /// Each call gets its own worker, so queued calls run one at a time under the engine lock
        /// but not always in the order they were queued.
        /// </summary>
        internal void CallFunctionAsync(string name, params object[] args)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                CallFunction(name, args);
            };
            worker.RunWorkerAsync();
        }

        internal void CallFunctionAsync(JsFunction function, params object[] args)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                CallFunction(function, args);
            };
            worker.RunWorkerAsync();
        }


        /// <summary>
        /// Calls a global script function by name; any failure is logged with that name and
        /// swallowed.
        /// </summary>
        private void CallFunction(string name, params object[] args)
        {
            try
            {
                lock (m_jintEngineLock)
                {
                    if (m_jintEngine != null)
                    {
                        m_jintEngine.CallFunction(name, args);
                    }
                }
            }
            catch (JintException e)
            {
                m_Logger.Error("ServerMacroManager.CallFunction: function: " + name + " message: " + e.Message);
                if (e.InnerException != null)
                {
                    m_Logger.Error("ServerMacroManager.CallFunction: function: " + name + " message: " + e.InnerException.Message);
                }
            }
            catch (JsException e)
            {
                m_Logger.Error("ServerMacroManager.CallFunction: function: " + name + " message: " + e.Message);
                if (e.Value != null)
                {
                    m_Logger.Error($"ServerMacroManager.CallFunction: function: {name} message: {e.Value}");
                }
            }
            catch (Exception e)
            {
                m_Logger.Error("ServerMacroManager.CallFunction: function: " + name + " message: " + e.Message);
            }
        }
        
        /// <summary>
        /// Same as the by-name overload but takes a function object, as tag subscriptions store it.
        /// </summary>
        private void CallFunction(JsFunction function, params object[] args)
        {
            try
            {
                lock (m_jintEngineLock)
                {
                    if (m_jintEngine != null)
                    {
                        m_jintEngine.CallFunction(function, args);
                    }
                }
            }
            catch (JintException e)
            {
                m_Logger.Error("ServerMacroManager.CallFunction: function: " + function.Name + " message: " + e.Message);
                if (e.InnerException != null)
                {
                    m_Logger.Error("ServerMacroManager.CallFunction: function: " + function.Name + " message: " + e.InnerException.Message);
                }
            }
            catch (JsException e)
            {
                m_Logger.Error("ServerMacroManager.CallFunction: function: " + function.Name + " message: " + e.Message);
                if (e.Value != null)
                {
                    m_Logger.Error($"ServerMacroManager.CallFunction: function: {function.Name} message: {e.Value}");
                }
            }
            catch (Exception e)
            {
                m_Logger.Error("ServerMacroManager.CallFunction: function: " + function.Name + " message: " + e.Message);
            }
        }

        /// <summary>
        /// Reads the entry under the timer lock, then calls the script outside it on the timer's
        /// thread. A slow callback can overlap later ticks, which then wait on the engine lock.
        /// </summary>
        private void OnTimer(Object sender, EventArgs e)
        {
            MyTimer myTimer = (MyTimer)sender;
            string callbackMethodName = null;
            object param = null;

            lock (m_Timers)
            {
                if (m_Timers.ContainsKey(myTimer.Id))
                {
                    callbackMethodName = m_Timers[myTimer.Id].CallbackMethodName;
                    param = m_Timers[myTimer.Id].Param;
                }
            }

            if (callbackMethodName != null)
            {
                // The script callback gets the timer id first and its stored param second.
                CallFunction(callbackMethodName, myTimer.Id, param);
            }
        }
    }
}
