/*
 * Defines what a plugin exposes to its host: a base interface that takes host callbacks, output
 * data and log messages, and two extensions that add variable retrieval and voice command
 * handling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace FoxVox.Plugins
{
    public interface IPlugin
    {
        bool EnableEvaluation { get; }
        /// <summary>
        /// One call supplies every host callback, together with an info dictionary and a
        /// cancellation token.
        /// </summary>
        void RegisterFV(Action<string, Color?> msgInvoke, Action<IDictionary<string, string>> updateVoiceCmds, 
            Action<string, string> cmdInvoke, Action<string, string, bool> setVar, Func<string, bool> awaitResponse, 
            Action<int> actionInvoke, Dictionary<string,string> info, CancellationToken cancellationToken);
        void ProcessOutput(Dictionary<string, string> data);
        void LogMessage(string message);
    }

    public interface IVariablePlugin : IPlugin
    {
        object GetVariables();
        object GetStaticVariables();
    }

    public interface IVoicePlugin : IPlugin
    {
        Dictionary<string, string> GetVoiceCommands();
        void ProcessSpeech(Dictionary<string, string> results);
    }
}
