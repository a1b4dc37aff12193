/*
 * Its one check, Is64Bit, always returns false, and it holds no data.
 */
namespace PribeTia
{
    public class State
    {
        public State()
        {
        }


        public bool Is64Bit()
        {
            return (false);
        }
    }
}
