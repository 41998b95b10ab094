// Stand-in for the GAIA framework's id helper (SydaDor.GAIA.IdHelper), written for this project.
using System;

namespace SydaDor.GAIA
{
    /// <summary>New unique ids, for log correlation and entity keys.</summary>
    public static class IdHelper
    {
        public static string New()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
