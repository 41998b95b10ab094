// Stand-in for IBatisNet DataMapper (not served on NuGet): DomSqlMapBuilder reads SqlMap.config,
// its providers.config and the sqlMap files it lists, all from the application folder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using IBatisNet.Common.Utilities;
using IBatisNet.DataMapper.MappedStatements;

namespace IBatisNet.DataMapper.Configuration
{
    public class DomSqlMapBuilder
    {
        private static FileSystemWatcher s_Watcher;

        /// <summary>Values for the ${name} placeholders in SqlMap.config's attributes.</summary>
        public NameValueCollection Properties { get; set; }

        /// <summary>
        /// Builds the mapper from SqlMap.config and calls configureDelegate when that file changes.
        /// </summary>
        public ISqlMapper ConfigureAndWatch(ConfigureHandler configureDelegate)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            XDocument config = XDocument.Load(Path.Combine(folder, "SqlMap.config"));
            // Only the Properties collection fills the ${name} placeholders. A <properties>
            // element in SqlMap.config is not read here, whereas IBatisNet loads its values too.
            foreach (XAttribute attribute in config.Descendants().Attributes())
            {
                attribute.Value = Regex.Replace(attribute.Value, @"\$\{(\w+)\}",
                    m => (Properties == null ? null : Properties[m.Groups[1].Value]) ?? m.Value);
            }

            XElement setting = Find(config, "setting");
            bool useNamespaces = setting != null && (string)setting.Attribute("useStatementNamespaces") == "true";
            string providerName = (string)Find(Find(config, "database"), "provider").Attribute("name");
            XElement provider = XDocument.Load(Path.Combine(folder, (string)Find(config, "providers").Attribute("resource")))
                .Descendants().First(e => e.Name.LocalName == "provider" && (string)e.Attribute("name") == providerName);
            string parameterPrefix = (string)provider.Attribute("parameterPrefix");

            Dictionary<string, IMappedStatement> statements = new Dictionary<string, IMappedStatement>();
            foreach (XElement sqlMap in config.Descendants().Where(e => e.Name.LocalName == "sqlMap"))
            {
                XDocument map = XDocument.Load(Path.Combine(folder, (string)sqlMap.Attribute("resource")));
                string prefix = useNamespaces ? (string)map.Root.Attribute("namespace") + "." : string.Empty;
                foreach (XElement statement in Find(map, "statements").Elements())
                {
                    statements.Add(prefix + (string)statement.Attribute("id"), new MappedStatement(new Statement(statement, parameterPrefix)));
                }
            }

            if (s_Watcher != null)
            {
                s_Watcher.Dispose();
            }
            // Only SqlMap.config itself is watched. IBatisNet also watches the sqlMap files the
            // config lists, so a change to one of those calls no delegate here.
            s_Watcher = new FileSystemWatcher(folder, "SqlMap.config");
            s_Watcher.Changed += (sender, e) => configureDelegate(null);
            s_Watcher.EnableRaisingEvents = true;

            return new SqlMapper(
                (string)provider.Attribute("connectionClass") + ", " + (string)provider.Attribute("assemblyName"),
                (string)Find(config, "dataSource").Attribute("connectionString"),
                statements);
        }

        private static XElement Find(XContainer container, string name)
        {
            return container.Descendants().FirstOrDefault(e => e.Name.LocalName == name);
        }
    }
}
