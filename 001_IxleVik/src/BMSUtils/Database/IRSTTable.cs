namespace BMSUtils
{
    // the IR sensors (FALCON4.ICD): LoadDatabase only creates it
    public class IRSTTable
    {
    }
}
