// Stand-in for the GAIA framework's SystemTime, written for this project.
using System;

namespace SydaDor.GAIA
{
    /// <summary>The system's current time.</summary>
    public static class SystemTime
    {
        public static DateTime Now()
        {
            return DateTime.Now;
        }
    }
}
