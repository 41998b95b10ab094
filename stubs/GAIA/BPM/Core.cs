// Stand-in for the GAIA framework's BPM core (current user, performance-log attribute),
// written for this project.
using System;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.Infrastructure;

namespace SydaDor.GAIA.BPM.Core
{
    public static class BPMPrincipal
    {
        public static class BPMUser
        {
            /// <summary>The signed-in user, or null.</summary>
            public static CustomPrincipal Current
            {
                get { return SecurityHelper.GetCurrentPrincipal(); }
            }
        }
    }

    /// <summary>Marks a method whose calls the interception layer logs with their duration.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PerformanceLogAttribute : Attribute
    {
        public PerformanceLogAttribute(PerformanceLogActionType actionType)
        {
            ActionType = actionType;
        }

        public PerformanceLogActionType ActionType { get; private set; }
    }
}
