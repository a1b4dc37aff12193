/*
 * Holds a sim command's spoken phrase and the keys it sends.
 */
namespace DraroNoBMS_VaPlugin.commands.sim
{
    public class SimCmd
    {
        public string VaPhrase;
        public string Keys;
    }
}
