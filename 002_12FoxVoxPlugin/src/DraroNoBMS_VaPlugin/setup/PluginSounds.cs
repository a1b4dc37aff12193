/*
 * Logs a UI sound by name, then beeps for 200 ms at 440 Hz for Error or at 220 Hz otherwise.
 */
using System;

namespace DraroNoBMS_VaPlugin.setup
{
    public static class PluginSounds
    {
        public enum UiSound { Error, CommandFault }

        public static void PlayUiSound(UiSound sound)
        {
            DraroNoLogger.Log($"UI sound {sound}");
            Console.Beep(sound == UiSound.Error ? 440 : 220, 200);
        }
    }
}
