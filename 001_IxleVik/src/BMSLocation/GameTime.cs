namespace BMSLocation
{
    // a unit's campaign time as CampLib writes it ("day, hh:mm:ss"); MyUnit only makes one, and nothing reads its parts
    public class GameTime
    {
        public GameTime(string time, bool withMilliseconds)
        {
        }
    }
}
