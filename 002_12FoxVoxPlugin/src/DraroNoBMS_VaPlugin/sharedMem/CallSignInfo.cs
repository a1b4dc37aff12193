namespace DraroNoBMS_VaPlugin.sharedMem
{
    // the callsigns the plugin names its radio commands with, as read from Falcon BMS's shared memory
    public class CallSignInfo
    {
        public string PlayerCallsign = "";
        public int PlayerSlot;
        public string TankerCallsign = "";
        public int TankerNumber;
        public string AwacsCallsign = "";
        public int AwacsNumber;

        public override string ToString()
        {
            return $"player {PlayerCallsign} {PlayerSlot}, tanker {TankerCallsign} {TankerNumber}, awacs {AwacsCallsign} {AwacsNumber}";
        }
    }
}
