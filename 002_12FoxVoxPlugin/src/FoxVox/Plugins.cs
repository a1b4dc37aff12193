/*
 * Names seven actions covering resets, cancellation and starting or stopping log messages.
 */
namespace FoxVox.Plugins
{
    public enum ActionType
    {
        ResetVoiceCommands,
        ResetVariables,
        ResetStaticVars,
        CancelCommands,
        CancelResponse,
        StartLogMessage,
        StopLogMessage
    }
}
