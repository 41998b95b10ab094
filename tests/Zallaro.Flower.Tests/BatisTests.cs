/*
 * These tests drive the IBatisNet mapper wrapper with the shipped maps but never run a statement.
 * GetSqlId chooses between a statement id and its "_Oracle" twin according to the DatabaseType
 * setting. GetInstanceSql renders the SQL a statement would send for a given parameter object,
 * with numbered @p placeholders. Tests change DatabaseType through TestSettings, and Dispose puts
 * it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xunit;
using Zallaro.Flower.DBUtility.Database;
using Zallaro.Flower.Model.ApproveModel;
using Zallaro.Flower.Model.Form;
using Zallaro.Flower.Model.SolutionPack;

namespace Zallaro.Flower.Tests
{
    /// <summary>Mapper with the shipped SqlMap.config and maps; no statement runs.</summary>
    public class BatisTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards. So every test ends
        /// with DatabaseType back on SQLServer, even one that switched to Oracle and then failed.
        /// </summary>
        public void Dispose()
        {
            TestSettings.Set("DatabaseType", "SQLServer");
        }

        [Fact]
        public void GetSqlIdNamesTheOracleTwinOnlyUnderOracle()
        {
            TestSettings.Set("DatabaseType", "Oracle");
            Assert.Equal("Form.SelectFormList_Oracle", Mapper.GetSqlId("Form.SelectFormList"));

            // Back under SQL Server the id comes back unchanged, and the mapper must know it as a
            // real statement.
            TestSettings.Set("DatabaseType", "SQLServer");
            string sqlId = Mapper.GetSqlId("Form.SelectFormList");
            Assert.Equal("Form.SelectFormList", sqlId);
            Assert.NotNull(Mapper.Get().GetMappedStatement(sqlId));
        }

        [Fact]
        public void GetInstanceSqlKeepsOnlyTheFiltersThatAreSet()
        {
            string select = "SELECT FORM_KIND AS FormKind, FORM_NAME AS FormName, SOLUTION_PACK AS SolutionPack FROM FM_FORM_LIST";
            // FormName is left null, so its filter drops out. The kept filters are numbered in
            // order: FORM_KIND gets @p0 and SOLUTION_PACK gets @p1.
            Assert.Equal(select + " WHERE FORM_KIND = @p0 AND SOLUTION_PACK = @p1",
                Mapper.GetInstanceSql("Form.SelectFormList", new FormListInfo { FormKind = "LEAVE", SolutionPack = "HR" }));
            // Here only FormName is set, yet the expected text still filters on FORM_KIND. The
            // unset SolutionPack filter disappears.
            Assert.Equal(select + " WHERE FORM_KIND = @p0 AND FORM_NAME = @p1",
                Mapper.GetInstanceSql("Form.SelectFormList", new FormListInfo { FormName = "Leave" }));
        }

        [Fact]
        public void LicenceGateStatementsKeepTheFiltersOfEmptyValues()
        {
            // Value is an empty string, yet VALUE = @p2 stays in the WHERE. An empty value still
            // produces a filter here, unlike a null one.
            Assert.EndsWith(" WHERE SOLUTION_PACK = @p0 AND TYPE = @p1 AND VALUE = @p2 AND OPERATE = @p3",
                Mapper.GetInstanceSql("SolutionPack.SelectCustomerAuthorize",
                    new CustomerAuthorizeInfo { SolutionPack = "HR", Type = "EMPLOYEE", Value = "", Operate = "USE" }));
            Assert.EndsWith(" FROM FM_FORM_LIST WHERE FORM_KIND = @p0",
                Mapper.GetInstanceSql("Form.SelectFormList", new FormListInfo { FormKind = "" }));
        }

        [Fact]
        public void GetInstanceSqlReadsListItemsAndIteratesLists()
        {
            // The first item has no RoleID. Both items still go through the list-reading
            // statements below.
            List<PMRoleEmployeeInfo> infoList = new List<PMRoleEmployeeInfo>
            {
                new PMRoleEmployeeInfo { EmpID = "E02" },
                new PMRoleEmployeeInfo { RoleID = "PM", EmpID = "E01" }
            };
            Hashtable parameter = new Hashtable { { "PMRoleEmployeeInfoList", infoList } };

            // The update is expected to bind three placeholders, one in SET and two in WHERE,
            // taken from the list held under PMRoleEmployeeInfoList.
            Assert.Equal("UPDATE PM_ROLE_EMPLOYEE SET EMP_ID = @p0 WHERE ROLE_ID = @p1 AND EMP_ID = @p2",
                Mapper.GetInstanceSql("ApproveModel.UpdatePMRoleEmployee", parameter));
            // The batch insert repeats a SELECT for each list item and joins them with UNION ALL.
            // Two items give four placeholders, and the null RoleID of the first item still gets
            // @p0.
            Assert.Equal("INSERT INTO PM_ROLE_EMPLOYEE (ROLE_ID, EMP_ID) SELECT @p0, @p1 UNION ALL SELECT @p2, @p3",
                Mapper.GetInstanceSql("ApproveModel.BatchInsertPMRoleEmployee", parameter));
        }
    }
}
