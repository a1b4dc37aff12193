namespace DraroNoBMS_VaPlugin.commands.radio
{
    public class RadioCommand
    {
        public string VaPhrase;
        public string Agent;
        public string Keys;
    }
}
