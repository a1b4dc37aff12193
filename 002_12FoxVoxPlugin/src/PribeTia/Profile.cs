/*
 * Supplies a fixed profile name; Reset only writes a console line.
 */
using System;

namespace PribeTia
{
    public class Profile
    {
        public void Reset()
        {
            Console.WriteLine("Resetting the profile");
        }

        public string Name()
        {
            return "DraroNoBMS_F16";
        }
    }
}
