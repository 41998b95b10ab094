// Stand-in for IBatisNet DataMapper (not served on NuGet): IBatisNet.Common's session and data
// source, and the configure callback of IBatisNet.Common.Utilities.
using System;

namespace IBatisNet.Common
{
    /// <summary>A session on one open connection; disposing it closes the connection.</summary>
    public interface IDalSession : IDisposable
    {
    }

    /// <summary>The connection string statements run on when no session is open.</summary>
    public class DataSource
    {
        public string ConnectionString { get; set; }
    }
}

namespace IBatisNet.Common.Utilities
{
    /// <summary>Called when the watched SqlMap.config changes.</summary>
    public delegate void ConfigureHandler(object obj);
}
