namespace BMSUtils
{
    // the dirty data priorities (FALCON4.DDP): LoadDatabase only creates it
    public class DirtyDataTable
    {
    }
}
