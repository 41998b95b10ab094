/*
 * Checks that connection-string lookup follows the VersionType and CompanyID settings in both the
 * online and enterprise editions. Each test sets these shared settings itself, and Dispose resets
 * them so no test inherits another's state.
 */
using System;
using Xunit;
using Zallaro.Flower.DBUtility.Database;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.Tests
{
    public class SystemFrameworkTests : IDisposable
    {
        /// <summary>
        /// xUnit disposes the class instance after each test, which restores the online edition
        /// with an empty company ID.
        /// </summary>
        public void Dispose()
        {
            TestSettings.Set("VersionType", "Online");
            TestSettings.Set("CompanyID", "");
        }

        [Fact]
        public void OnlineEditionFindsDecryptedStringsBySectionAndXmlKey()
        {
            TestSettings.Set("VersionType", "Online");
            TestSettings.Set("CompanyID", "");
            Assert.Equal("Data Source=online-db;Initial Catalog=FlowEROnline", ConnectionPool.GetOnlineConnectionString());
            Assert.Equal("Data Source=c01-history;Initial Catalog=FlowER_History", ConnectionPool.GetConnectionString("flower_history"));
            // With no company ID set, the FlowER key resolves to an empty string.
            Assert.Equal("", ConnectionPool.GetConnectionString("FlowER"));

            TestSettings.Set("CompanyID", "C01");
            Assert.Equal("Data Source=c01-db;Initial Catalog=FlowER_C01", ConnectionPool.GetConnectionString("FlowER"));
            // Once a company ID is set, a null key resolves the same as FlowER.
            Assert.Equal("Data Source=c01-db;Initial Catalog=FlowER_C01", ConnectionPool.GetConnectionString(null));
        }

        [Fact]
        public void EnterpriseEditionMapsKeysToConnectionStrings()
        {
            TestSettings.Set("VersionType", "Enterprise");
            Assert.Equal("Data Source=localhost,1;Initial Catalog=FlowER;Connect Timeout=1", ConnectionPool.GetConnectionString("FlowER"));
            // In the enterprise edition, the online string equals the FlowER string.
            Assert.Equal("Data Source=localhost,1;Initial Catalog=FlowER;Connect Timeout=1", ConnectionPool.GetOnlineConnectionString());
            Assert.Equal("Data Source=history-db;Initial Catalog=FlowER_History", ConnectionPool.GetConnectionString("FlowER_History"));
            // An OraConnection built with DatabaseType.History reaches the same string as the
            // FlowER_History key.
            Assert.Equal("Data Source=history-db;Initial Catalog=FlowER_History", new OraConnection(DatabaseType.History).GetConnectionString());
        }
    }
}
