// Stand-in for the GAIA framework's kernel entities, written for this project: the members this
// project uses.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SydaDor.GAIA.Kernel.Entity
{
    /// <summary>One item of a system code list (SYSTEM_CODE_ITEM).</summary>
    public class SystemCodeItemEntity
    {
        public string Id { get; set; }

        public string ItemValue { get; set; }
    }

    /// <summary>An outside database that lookup SQL may run on (SYSTEM_DATA_SOURCE).</summary>
    public class SystemDataSourceEntity
    {
        /// <summary>The connection string, as stored: encrypted (see EncryptHelper).</summary>
        public string ConnectionString { get; set; }
    }

    public static class StaffRule
    {
        /// <summary>The AM_EMPLOYEE.ACTIVE values of staff still in service.</summary>
        public static readonly ICollection<string> ActiveStaffStatus = new ReadOnlyCollection<string>(new[] { "Y" });
    }
}
