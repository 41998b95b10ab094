/*
 * These facade tests use in-memory fake repositories and temporary folders instead of a database.
 * CheckPermission is checked against the VersionType setting. Toolbar button matching is checked
 * against exact and "*" rows. GetApproveValue is checked for flags it does not know.
 * DeleteFormVersionDirectory is checked on three build roots. Each test that changes VersionType
 * through TestSettings first reads the value from ConfigurationManager.AppSettings and restores it
 * in finally, so later tests see the original.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using FormFunctionButtonsModel = SydaDor.GAIA.BPM.Model.FormFunctionButtonsModel;
using Xunit;
using Zallaro.Flower.DataRepositor.Form;
using Zallaro.Flower.DataRepositor.SolutionPack;
using Zallaro.Flower.Facade;
using Zallaro.Flower.Facade.Admin;
using Zallaro.Flower.Model.Form;
using Zallaro.Flower.Model.SolutionPack;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.Tests
{
    public class FacadeTests
    {
        /// <summary>Form list rows, looked up by form kind as the Form.SelectFormList statement does.</summary>
        private class FakeFormList : IFormListRepository
        {
            /// <summary>
            /// The test fills Rows directly before building the facade.
            /// </summary>
            public List<FormListInfo> Rows = new List<FormListInfo>();

            public IList<FormListInfo> Select(FormListInfo info)
            {
                // Only FormKind is compared, with case-sensitive ==. Every other field of the
                // query object is ignored.
                return Rows.Where(r => r.FormKind == info.FormKind).ToList();
            }

            /// <summary>
            /// Members the tests do not expect the facade to call throw NotSupportedException, so
            /// an unexpected call fails the test.
            /// </summary>
            public IList<FormListInfo> FuzzySelect(FormListInfo info) { throw new NotSupportedException(); }
            public void Insert(FormListInfo info) { throw new NotSupportedException(); }
            public void BatchInsert(List<FormListInfo> infoList) { throw new NotSupportedException(); }
            public void Delete(FormListInfo info) { throw new NotSupportedException(); }
            public void Update(FormListInfo info, FormListInfo whereInfo) { throw new NotSupportedException(); }
        }

        /// <summary>Authorisation rows, matched on all four filter fields.</summary>
        private class FakeAuthorize : ICustomerAuthorizeRepository
        {
            public List<CustomerAuthorizeInfo> Rows = new List<CustomerAuthorizeInfo>();

            public IList<CustomerAuthorizeInfo> Select(CustomerAuthorizeInfo info)
            {
                // All four fields must be equal. A row with Operate VIEW therefore never answers a
                // query for USE.
                return Rows.Where(r => r.SolutionPack == info.SolutionPack && r.Value == info.Value
                    && r.Type == info.Type && r.Operate == info.Operate).ToList();
            }

            public IList<CustomerAuthorizeInfo> FuzzySelect(CustomerAuthorizeInfo info) { throw new NotSupportedException(); }
            public void Insert(CustomerAuthorizeInfo info) { throw new NotSupportedException(); }
            public void BatchInsert(List<CustomerAuthorizeInfo> infoList) { throw new NotSupportedException(); }
            public void Delete(CustomerAuthorizeInfo info) { throw new NotSupportedException(); }
            public void Update(CustomerAuthorizeInfo info, CustomerAuthorizeInfo whereInfo) { throw new NotSupportedException(); }
            public IList<CustomerAuthorizeInfo> SelectForEmployee(CustomerAuthorizeInfo info) { throw new NotSupportedException(); }
        }

        [Fact]
        public void CheckPermissionGrantsOnlineUseOfAPackToAuthorisedEmployeesOnly()
        {
            FakeFormList forms = new FakeFormList();
            // HR.LEAVE belongs to pack HR, while MISC belongs to no pack, its SolutionPack being
            // empty.
            forms.Rows.Add(new FormListInfo { FormKind = "HR.LEAVE", SolutionPack = "HR" });
            forms.Rows.Add(new FormListInfo { FormKind = "MISC", SolutionPack = "" });
            FakeAuthorize authorize = new FakeAuthorize();
            authorize.Rows.Add(new CustomerAuthorizeInfo { SolutionPack = "HR", Value = "E1", Type = "EMPLOYEE", Operate = "USE" });
            authorize.Rows.Add(new CustomerAuthorizeInfo { SolutionPack = "HR", Value = "E2", Type = "EMPLOYEE", Operate = "VIEW" });
            // Only the authorisation and form list repositories are supplied; the first two
            // arguments are null.
            AuthorizeAppPackFacade facade = new AuthorizeAppPackFacade(null, null, authorize, forms);

            string versionType = ConfigurationManager.AppSettings["VersionType"];
            TestSettings.Set("VersionType", "Online");
            try
            {
                // The system employee id passes even in lower case, on the form without a pack.
                Assert.True(facade.CheckPermission(SystemConst.SYSTEM_EMP_ID.ToLowerInvariant(), "MISC"));
                Assert.True(facade.CheckPermission("E1", "HR.LEAVE"));
                // E2 holds only a VIEW row for HR, so use is refused. E1 has USE on HR but is
                // still refused the pack-less MISC form.
                Assert.False(facade.CheckPermission("E2", "HR.LEAVE"));
                Assert.False(facade.CheckPermission("E1", "MISC"));

                TestSettings.Set("VersionType", "Enterprise");
                // Under Enterprise the same E2 request passes without any USE row.
                Assert.True(facade.CheckPermission("E2", "HR.LEAVE"));
            }
            finally
            {
                TestSettings.Set("VersionType", versionType);
            }
        }

        [Fact]
        public void HasMatchToolbarOperateTakesTheExactButtonBeforeTheWildcards()
        {
            // LEAVE/P1/PRINT has its own row with Operate DEL. Other LEAVE phases fall back to the
            // "*" phase row with ADD and NeedComment. Any kind and phase fall back to the all-"*"
            // SIGN row with NeedSignature.
            List<FormFunctionButtonsModel> buttons = new List<FormFunctionButtonsModel>
            {
                new FormFunctionButtonsModel { FormKind = "LEAVE", FormPhaseId = "P1", FunctionId = "PRINT", Operate = "DEL", NeedComment = "", NeedSignature = "" },
                new FormFunctionButtonsModel { FormKind = "LEAVE", FormPhaseId = "*", FunctionId = "PRINT", Operate = "ADD", NeedComment = "NeedComment", NeedSignature = "" },
                new FormFunctionButtonsModel { FormKind = "*", FormPhaseId = "*", FunctionId = "SIGN", Operate = "ADD", NeedComment = "", NeedSignature = "NeedSignature" },
            };
            FormFacade facade = new FormFacade();

            // The exact P1 row, whose Operate is DEL, is expected to win over the "*" phase row's
            // ADD, so the answer is false.
            Assert.False(facade.HasMatchToolbarOperate("leave", "p1", "print", "operate", buttons));
            // P2 has no row of its own, so the "*" phase PRINT row answers both the Operate and
            // the NeedComment checks.
            Assert.True(facade.HasMatchToolbarOperate("LEAVE", "P2", "PRINT", "Operate", buttons));
            Assert.True(facade.HasMatchToolbarOperate("LEAVE", "P2", "PRINT", "NeedComment", buttons));
            // TRAVEL has no rows, so only the all-"*" SIGN row can match, and it carries
            // NeedSignature.
            Assert.True(facade.HasMatchToolbarOperate("TRAVEL", "P1", "SIGN", "NeedSignature", buttons));
            // No row covers TRAVEL with PRINT, so the answer is false.
            Assert.False(facade.HasMatchToolbarOperate("TRAVEL", "P1", "PRINT", "operate", buttons));
        }

        [Fact]
        public void GetApproveValueGivesUnknownAndNullFlagsBackAsText()
        {
            // An unknown flag comes back as its text before the bracketed part, and a null flag
            // comes back as an empty string.
            Assert.Equal("X", FormFacade.GetApproveValue("en-US", "X[M]"));
            Assert.Equal("", FormFacade.GetApproveValue("en-US", null));
        }

        [Fact]
        public void DeleteFormVersionDirectoryRemovesTheVersionFromEveryBuildRoot()
        {
            // The facade builds Windows paths (HRLEAVE\V2\); under Mono they resolve with MONO_IOMAP=all.
            string appPath = AppDomain.CurrentDomain.BaseDirectory;
            // The same form version folder is laid out under each of these three roots, and the
            // delete must clear it from every one.
            string[] roots =
            {
                Path.Combine(appPath, "SydaDor.GAIA.BPM.BuildForms", "OriginalBuildForms"),
                Path.Combine(appPath, "SydaDor.GAIA.BPM.BuildForms", "RuntimeBuildForms"),
                Path.Combine(appPath, "Views", "BPM", "Forms"),
            };
            // The facade's data objects resolve the kernel connection string when constructed.
            string versionType = ConfigurationManager.AppSettings["VersionType"];
            TestSettings.Set("VersionType", "Enterprise");
            try
            {
                foreach (string root in roots)
                {
                    // V2 gets a nested folder holding a file, so the delete has to be recursive.
                    // V3 is a sibling that must survive.
                    Directory.CreateDirectory(Path.Combine(root, "HRLEAVE", "V2", "Sub"));
                    File.WriteAllText(Path.Combine(root, "HRLEAVE", "V2", "Sub", "Form.cshtml"), "x");
                    Directory.CreateDirectory(Path.Combine(root, "HRLEAVE", "V3"));
                }
                FormBuildFacade facade = new FormBuildFacade();

                // The asserts show the kind "hr.leave" mapping to folder HRLEAVE, and version 2 to
                // V2.
                facade.DeleteFormVersionDirectory("hr.leave", 2);

                foreach (string root in roots)
                {
                    Assert.False(Directory.Exists(Path.Combine(root, "HRLEAVE", "V2")));
                    Assert.True(Directory.Exists(Path.Combine(root, "HRLEAVE", "V3")));
                }
                // The folders are gone now: a second delete finds none and raises nothing.
                facade.DeleteFormVersionDirectory("hr.leave", 2);
            }
            finally
            {
                TestSettings.Set("VersionType", versionType);
                // Cleanup removes both whole test trees, including the V3 folders left behind on
                // purpose.
                Directory.Delete(Path.Combine(appPath, "SydaDor.GAIA.BPM.BuildForms"), true);
                Directory.Delete(Path.Combine(appPath, "Views"), true);
            }
        }
    }
}
