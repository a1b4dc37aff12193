namespace DraroNoBMS_VaPlugin.setup
{
    public static class Debug
    {
        // writes a debug line to the host's log, indented by its level
        public static void Print(string message, int level, string color)
        {
            Globals.vaProxy?.WriteToLog(new string(' ', level * 2) + message, color);
        }
    }
}
