namespace BMSUtils
{
    // the visual sensors (FALCON4.VSD): LoadDatabase only creates it
    public class VisualDataTable
    {
    }
}
