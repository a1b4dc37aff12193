namespace DraroNoBMS_VaPlugin.commands.radio
{
    public class RadioCommand
    {
        public string VaPhrase;
        public string Agent;
        public string Keys;

        // a phrase naming an airbase: PrePhrase, the airbase (MidPhrase "airportList"), PostPhrase
        public string PrePhrase = "";
        public string MidPhrase = "none";
        public string PostPhrase = "";
    }
}
