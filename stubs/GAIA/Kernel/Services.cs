// Stand-in for the GAIA framework's kernel services (system codes, data sources, staff cache),
// written for this project: lookups on the product database through GaiaDb. Nothing is cached.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using SydaDor.GAIA.Kernel.Entity;
using SydaDor.GAIA.Kernel.Services.CacheModel;

namespace SydaDor.GAIA.Kernel.Services
{
    public static class SystemCodeService
    {
        /// <summary>
        /// The items of a code list (e.g. "Area"): those of the given muid and those shared by all
        /// (MUID NULL); activeOnly keeps only items with ACTIVE = 'Y'.
        /// </summary>
        public static IEnumerable<SystemCodeItemEntity> Get(string codeType, string muid, bool activeOnly)
        {
            SqlFilter filter = SqlFilter.Key("CODE_TYPE", codeType);
            filter.Add("(MUID IS NULL OR MUID = " + filter.Param(muid) + ")");
            if (activeOnly)
            {
                filter.Add("ACTIVE = 'Y'");
            }
            return EntitySql.Select<SystemCodeItemEntity>("SYSTEM_CODE_ITEM", filter, " ORDER BY ID");
        }
    }

    public class SystemDataSource
    {
        /// <summary>The data source with that id, or null.</summary>
        public SystemDataSourceEntity Get(string dataSourceId)
        {
            return EntitySql.Select<SystemDataSourceEntity>("SYSTEM_DATA_SOURCE", SqlFilter.Key("ID", dataSourceId)).FirstOrDefault();
        }
    }

    public static class CacheService
    {
        /// <summary>The employee with that EMP_ID, or null.</summary>
        public static StaffCacheModel GetStaff(string staffId)
        {
            return GetStaffList(new[] { staffId }).FirstOrDefault();
        }

        /// <summary>The employees with these EMP_IDs, one per distinct id found.</summary>
        internal static IList<StaffCacheModel> GetStaffList(ICollection<string> staffIds)
        {
            if (staffIds.Count == 0)
            {
                return new List<StaffCacheModel>();
            }
            SqlParameter[] parameters = staffIds.Select((id, i) => GaiaSql.Text("@id" + i, id)).ToArray();
            DataTable table = GaiaDb.Query(
                "SELECT EMP_ID, EMP_NO, EMP_NAME, ACTIVE FROM AM_EMPLOYEE WHERE EMP_ID IN ("
                + string.Join(",", parameters.Select(p => p.ParameterName)) + ")", parameters);
            return table.Rows.Cast<DataRow>().Select(row => new StaffCacheModel
            {
                StaffId = GaiaSql.Str(row, "EMP_ID"),
                StaffNo = GaiaSql.Str(row, "EMP_NO"),
                Name = GaiaSql.Str(row, "EMP_NAME"),
                IsActive = GaiaSql.Str(row, "ACTIVE")
            }).ToList();
        }

        public static class DatabaseSourceCacheMgr
        {
            /// <summary>Runs a query on the data source with that id (see SystemDataSource).</summary>
            public static DataSet GetSqlData(string dataSourceId, string sql, SqlParameter[] parameters)
            {
                SystemDataSourceEntity source = new SystemDataSource().Get(dataSourceId);
                if (source == null)
                {
                    throw new ArgumentException("Unknown data source \"" + dataSourceId + "\".", "dataSourceId");
                }
                using (SqlConnection connection = new SqlConnection(EncryptHelper.DecryptString(source.ConnectionString)))
                using (SqlCommand command = new SqlCommand(sql, connection))
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    if (parameters != null)
                    {
                        command.Parameters.AddRange(parameters);
                    }
                    DataSet dataSet = new DataSet();
                    adapter.Fill(dataSet);
                    return dataSet;
                }
            }
        }
    }
}
