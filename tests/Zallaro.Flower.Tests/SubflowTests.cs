/*
 * Tests the join checks of SubflowFacade, which decide from a main form's join rows whether a
 * subflow join holds. Domain implements all eight repository interfaces the facade takes, backed
 * by plain lists. MainWithChild seeds main form PO 7 with child GR 3, and AddJoins adds PO 7's
 * join rows from a short string. Each test builds the facade over that single object and calls
 * CheckJoinConditionByMain or CheckJoinConditionBySub. Members the tested paths reach answer from
 * the lists; every other member throws NotSupportedException, so a facade change that reaches a
 * new member shows up as that exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.Entity;
using SydaDor.GAIA.BPM.FormInterface;
using SydaDor.GAIA.BPM.Model;
using Xunit;
using Zallaro.Flower.Facade;

namespace Zallaro.Flower.Tests
{
    public class SubflowTests
    {
        /// <summary>
        /// The domain tables as lists, behind the interfaces SubflowFacade takes; a member the
        /// tested paths do not reach throws.
        /// </summary>
        private sealed class Domain : IFmFormList, IFmFormHeader, IFmFormApprove, IFmFormSubflow, IFmFormSubflowJoin,
            IFmFormSubflowInstance, IFmFormSubflowJoinInstance, IFmFormSubflowMapping
        {
            /// <summary>
            /// Rows the stubbed queries read; the tests fill them directly before building the
            /// facade.
            /// </summary>
            public List<FmFormHeaderEntity> Headers = new List<FmFormHeaderEntity>();
            public List<FmFormApproveEntity> Approves = new List<FmFormApproveEntity>();
            public List<FmFormSubflowInstanceEntity> Instances = new List<FmFormSubflowInstanceEntity>();
            public List<FmFormSubflowJoinInstanceModel> JoinInstances = new List<FmFormSubflowJoinInstanceModel>();

            /// <summary>
            /// One object serves every interface, so the order of the arguments does not matter
            /// here.
            /// </summary>
            public SubflowFacade Facade()
            {
                return new SubflowFacade(this, this, this, this, this, this, this, this);
            }

            /// <summary>
            /// Returns null for an unknown form, so GetMuid and GetFormStatus throw a
            /// NullReferenceException for it.
            /// </summary>
            private FmFormHeaderEntity Header(string formKind, int formNo)
            {
                return Headers.FirstOrDefault(h => h.FormKind == formKind && h.FormNo == formNo);
            }

            FmFormHeaderEntity IFmFormHeader.Get(string formKind, int formNo) { throw new NotSupportedException(); }
            string IFmFormHeader.GetMuid(string formKind, int formNo) { return Header(formKind, formNo).Muid; }
            string IFmFormHeader.GetFormStatus(string formKind, int formNo) { return Header(formKind, formNo).FormStatus; }
            bool IFmFormHeader.ChangeFormStatus(string formKind, int formNo, string formStatus) { throw new NotSupportedException(); }

            FmFormApproveEntity IFmFormApprove.Get(string formApproveId) { throw new NotSupportedException(); }
            IEnumerable<FmFormApproveEntity> IFmFormApprove.Query(Expression<Func<FmFormApproveEntity, bool>> where, Expression<Func<FmFormApproveEntity, object>> orderBy) { throw new NotSupportedException(); }
            /// <summary>
            /// First throws for an unknown approval id, so the FormApproveId passed in must name a
            /// seeded approval.
            /// </summary>
            string IFmFormApprove.GetFormPhaseIDByApproveID(string formApproveId) { return Approves.First(a => a.FormApproveId == formApproveId).PhaseId; }
            /// <summary>
            /// Every approval counts as the last in its phase, whatever the exclude flag says.
            /// </summary>
            bool IFmFormApprove.IsLastApproverByPhase(string formApproveId, bool isExcludeSelf) { return true; }
            bool IFmFormApprove.IsLastApprover(string formKind, int formNo, string formApproveId) { throw new NotSupportedException(); }
            /// <summary>
            /// The form is never reported as finished.
            /// </summary>
            bool IFmFormApprove.IsApproveFinish(string formKind, int formNo) { return false; }
            /// <summary>
            /// The current phases are those of the form's Active approvals, and both flags are
            /// ignored; this gives P2 for PO 7 and G1 for GR 3.
            /// </summary>
            ICollection<string> IFmFormApprove.GetCurrentFormPhaseID(string formKind, int formNo, bool isIncludeWaiting, bool isIncludeEndPhase)
            {
                return Approves.Where(a => a.FormKind == formKind && a.FormNo == formNo && a.AppStatus == "Active").Select(a => a.PhaseId).ToList();
            }
            ICollection<string> IFmFormApprove.GetNextFormPhaseID(string formKind, int formNo) { throw new NotSupportedException(); }
            string IFmFormApprove.GetCurrentFormApproveID(string formKind, int formNo, bool isIncludeWaiting) { throw new NotSupportedException(); }
            string IFmFormApprove.GetLastFormApproveID(string formKind, int formNo) { throw new NotSupportedException(); }
            int IFmFormApprove.GetLastAppSerial(string formKind, int formNo) { throw new NotSupportedException(); }
            ICollection<ApproveListViewModel> IFmFormApprove.GetApproveListByFormKindFormNo(string formKind, int formNo) { throw new NotSupportedException(); }
            bool IFmFormApprove.IsRequireCommentByPhase(string formKind, string formPhaseId, string opinion, string action, string functionId) { throw new NotSupportedException(); }

            FmFormListEntity IFmFormList.Get(string formKind) { throw new NotSupportedException(); }
            ICollection<FmFormListEntity> IFmFormList.GetFormList(ICollection<string> formKinds, bool isActiveOnly) { throw new NotSupportedException(); }
            string IFmFormList.GetFormName(string formKind) { throw new NotSupportedException(); }
            bool IFmFormList.IsCustomForm(string formKind) { throw new NotSupportedException(); }

            bool IFmFormSubflow.ExistStartSubFlow(string formKind) { throw new NotSupportedException(); }
            bool IFmFormSubflow.ExistSyncSubFlow(string formKind) { throw new NotSupportedException(); }
            FmFormSubflowEntity IFmFormSubflow.Get(string formKind, string formPhaseId, string muid) { throw new NotSupportedException(); }
            ICollection<FmFormSubflowEntity> IFmFormSubflow.Query(string formKind, string formPhaseId, string muid) { throw new NotSupportedException(); }

            bool IFmFormSubflowJoin.ExistJoinSubFlow(string formKind, bool isAfterJoin, bool isIncludeSync) { throw new NotSupportedException(); }
            /// <summary>
            /// Filters only on form kind, form number and the phase set. Relative status, check
            /// result, activity and distinctness are ignored, so every join row of the phase comes
            /// back. Any weighing by status or result that the theory cases expect therefore
            /// happens in the facade.
            /// </summary>
            ICollection<FmFormSubflowJoinInstanceModel> IFmFormSubflowJoin.QueryJoinInstance(string formKind, int formNo, ICollection<string> formPhaseIds, string muid,
                string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus,
                RelativeStatusType relativeStatus, int checkResult, bool isActiveOnly, bool isDistinct, bool isIncludeJoined)
            {
                return JoinInstances.Where(j => j.FormKind == formKind && j.FormNo == formNo && formPhaseIds.Contains(j.FormPhaseId)).ToList();
            }
            ICollection<FmFormSubflowJoinEntity> IFmFormSubflowJoin.Query(string formKind, ICollection<string> formPhaseIds, string muid,
                string subflowFormKind, ICollection<string> subflowFormPhaseIds, string subflowStatus, RelativeStatusType relativeStatus) { throw new NotSupportedException(); }

            void IFmFormSubflowInstance.BatchUpdateActive(bool isActive, string masterFormKind, int masterFormNo, string formKind, int formNo, string muid) { throw new NotSupportedException(); }
            /// <summary>
            /// isBySub matches on the child side (FormKind, FormNo) and otherwise on the master
            /// side; for GR 3 by sub it finds the row whose master is PO 7.
            /// </summary>
            ICollection<FmFormSubflowInstanceEntity> IFmFormSubflowInstance.QueryEntities(string formKind, int formNo, string muid, bool isBySub, bool isActiveOnly, bool isIncludeItem, bool isIncludeJoined)
            {
                return Instances.Where(i => isBySub ? i.FormKind == formKind && i.FormNo == formNo : i.MasterFormKind == formKind && i.MasterFormNo == formNo).ToList();
            }
            ICollection<FmFormSubflowInstanceEntity> IFmFormSubflowInstance.QueryDistinctEntities(string formKind, int formNo, string muid, bool isBySub, bool isActiveOnly, bool isIncludeItem, bool isIncludeJoined) { throw new NotSupportedException(); }
            void IFmFormSubflowInstance.Add(FormSubflowInstance instance, string muid) { throw new NotSupportedException(); }

            void IFmFormSubflowJoinInstance.BatchUpdateActive(bool isActive, string formKind, int formNo, ICollection<string> formPhaseIds, string muid,
                string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus) { throw new NotSupportedException(); }
            void IFmFormSubflowJoinInstance.BatchUpdateCheckResult(bool checkResult, string formKind, int formNo, ICollection<string> formPhaseIds, string muid,
                string subflowFormKind, int subflowFormNo, ICollection<string> subflowFormPhaseIds, string subflowStatus) { throw new NotSupportedException(); }
            void IFmFormSubflowJoinInstance.UpdateSmartly(FmFormSubflowJoinInstanceEntity entity) { throw new NotSupportedException(); }

            bool IFmFormSubflowMapping.MappingCustomInstanceData(string formKind, int formNo, int? itemNo, string approver, string formApproveId, bool isJoin) { throw new NotSupportedException(); }
            ICollection<FmFormSubflowMappingEntity> IFmFormSubflowMapping.QueryEntityList(string formKind, string formPhaseId, string muid, string subflowFormKind, bool isJoin) { throw new NotSupportedException(); }
            ICollection<FmFormSubflowMappingEntity> IFmFormSubflowMapping.QueryEntityList(string formKind, ICollection<string> formPhaseIds, string muid, string subflowFormKind, bool isJoin) { throw new NotSupportedException(); }
        }

        /// <summary>Main form PO 7 in phase P2 (approval AP1); child GR 3 in phase G1 (approval AG1), started from it.</summary>
        private static Domain MainWithChild()
        {
            // Both forms share Muid M, are Approving and have one Active approval each.
            Domain domain = new Domain();
            domain.Headers.Add(new FmFormHeaderEntity { FormKind = "PO", FormNo = 7, Muid = "M", FormStatus = "Approving" });
            domain.Headers.Add(new FmFormHeaderEntity { FormKind = "GR", FormNo = 3, Muid = "M", FormStatus = "Approving" });
            domain.Approves.Add(new FmFormApproveEntity { FormApproveId = "AP1", FormKind = "PO", FormNo = 7, PhaseId = "P2", AppStatus = "Active" });
            domain.Approves.Add(new FmFormApproveEntity { FormApproveId = "AG1", FormKind = "GR", FormNo = 3, PhaseId = "G1", AppStatus = "Active" });
            // The only instance row. No row has PO 7 as a child, which is why the second sub check
            // finds no main form.
            domain.Instances.Add(new FmFormSubflowInstanceEntity { MasterFormKind = "PO", MasterFormNo = 7, FormKind = "GR", FormNo = 3 });
            return domain;
        }

        /// <summary>Join instances of PO 7 written as "phase:relative status:check result", comma separated.</summary>
        private static void AddJoins(Domain domain, string joins)
        {
            // RemoveEmptyEntries lets an empty string mean no join rows. Each entry needs three
            // colon-separated parts and an integer check result, or the part indexing or int.Parse
            // throws.
            foreach (string join in joins.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = join.Split(':');
                // Every row links PO 7 to child GR 3 and holds the relative status as a string.
                domain.JoinInstances.Add(new FmFormSubflowJoinInstanceModel { FormKind = "PO", FormNo = 7, FormPhaseId = parts[0], SubflowFormKind = "GR", SubflowFormNo = 3,
                    RelativeStatus = parts[1], CheckResult = int.Parse(parts[2]) });
            }
        }

        /// <summary>
        /// Traced: under the Abort filter, Abort:1 holds, and under Continue the join holds once
        /// the Continue row passed. All holds when every Continue row has 1 and fails on a single
        /// 0. Abort with Abort:0 fails even though a Continue passed, because that row is outside
        /// the filter. Under All, a lone Abort:0 fails, and so does having no rows: zero Continue
        /// rows do not count as all passed.
        /// </summary>
        [Theory]
        [InlineData("P2:Abort:1,P2:Continue:0", RelativeStatusType.Abort, true)]
        [InlineData("P2:Abort:1,P2:Continue:1", RelativeStatusType.Continue, true)]
        [InlineData("P2:Abort:0,P2:Continue:1,P2:Continue:1", RelativeStatusType.All, true)]
        [InlineData("P2:Abort:0,P2:Continue:1,P2:Continue:0", RelativeStatusType.All, false)]
        [InlineData("P2:Abort:0,P2:Continue:1", RelativeStatusType.Abort, false)]
        [InlineData("P2:Abort:0", RelativeStatusType.All, false)]
        [InlineData("", RelativeStatusType.All, false)]
        public void MainFormJoinHoldsWhenAnAbortFiredOrEveryContinuePassed(string joins, RelativeStatusType relativeStatus, bool expected)
        {
            Domain domain = MainWithChild();
            AddJoins(domain, joins);

            // Approval AP1 places the check at phase P2, which is the phase of every join row
            // here.
            bool result = domain.Facade().CheckJoinConditionByMain(new SubflowParamModel { FormKind = "PO", FormNo = 7, FormApproveId = "AP1" }, null, true, relativeStatus);

            Assert.Equal(expected, result);
        }

        [Fact]
        public void ChildFormApprovalChecksTheJoinsOfTheMainFormItWasStartedFrom()
        {
            // The child check reaches PO 7's join rows through GR 3's instance row, and the single
            // P2 Abort row has check result 1, so the Abort check holds.
            Domain domain = MainWithChild();
            AddJoins(domain, "P2:Abort:1");
            SubflowFacade facade = domain.Facade();

            Assert.True(facade.CheckJoinConditionBySub(new SubflowParamModel { FormKind = "GR", FormNo = 3, FormApproveId = "AG1" }, RelativeStatusType.Abort));
            // The main form is no form's child: its own joins are not reached this way.
            Assert.False(facade.CheckJoinConditionBySub(new SubflowParamModel { FormKind = "PO", FormNo = 7, FormApproveId = "AP1" }, RelativeStatusType.Abort));
        }
    }
}
