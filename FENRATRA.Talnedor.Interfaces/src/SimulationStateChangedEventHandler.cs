/*
 * The changing handler can set Cancel on its CancelEventArgs to object to the change. The changed
 * handler gets the previous state and a time.
 */
using System;
using System.ComponentModel;

namespace FENRATRA.Talnedor
{
    public delegate void SimulationStateChangingEventHandler(ISym3Project project, CancelEventArgs args);
    public delegate void SimulationStateChangedEventHandler(ISym3Project project, SimulationRunningState previousState, DateTime time);
}
