/*
 * Ping test results: a text result with an exception, or a message with a boolean result.
 */
using System;

namespace FENRATRA.Talnedor
{
    public delegate void PingTestComplete(object sender, string result, Exception e);

    public delegate void PingMessageTestComplete(string message, bool result);
}
