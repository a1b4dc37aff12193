namespace BMSUtils
{
    // the aircraft definitions (FALCON4.ACD): LoadDatabase only creates it
    public class AcDefTable
    {
    }
}
