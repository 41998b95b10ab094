/*
 * Resolves department-level approvers from a set of source approvers. The two-argument GetApprover
 * reads one level-rule row for the model definition through m_ParticipantModeDal. For each source
 * approver id it passes that row's level range, upgrade, filter and matrix settings, plus the
 * current user's culture code, to AMGetApprover.GetApprover. Each AMApprover returned is turned
 * into an Approver and added to one result list with AddBySerial. The one-argument overload does
 * no lookup, so callers must supply the source list.
 */
using System;
using System.Collections;
using System.Data;

using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.Participant.ParticipantModel;
using Zallaro.Flower.SystemFramework;
using Zallaro.Flower.SystemFramework.Table;
using Zallaro.Flower.ApproveModel;
using SydaDor.GAIA.Infrastructure;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// Custom Consumer.
	/// </summary>
	public class MDDeptLevel : FMModel
	{
		/// <summary>
		/// MDDeptLevel.
		/// </summary>
		/// <param name="formKind"></param>
		/// <param name="formNo"></param>
		public MDDeptLevel(string formKind, int formNo) : base(formKind, formNo)
		{

		}

        /// <summary>
        /// GetApprover.
        /// </summary>
        /// <param name="modelDefineId"></param>
        /// <returns></returns>
		public override ApproverList GetApprover(string modelDefineId)
		{
            // No lookup is done here, so this overload always returns an empty list, and
            // department-level resolution happens only in the two-argument overload.
            ApproverList approvers = new ApproverList();
            return approvers;
		}

        #region Constant member
        private const string APPLYER_DEPT = "APPLYER_DEPT";
        private const string FILLER_DEPT = "FILLER_DEPT";
        #endregion

        #region Implement abstract method
        /// <summary>
        /// GetApprover.
        /// </summary>
        /// <param name="modelDefineId"></param>
        /// <param name="listSource"></param>
        /// <returns></returns>
        public override ApproverList GetApprover(string modelDefineId, ApproverList listSource)
        {
            ApproverList approverList = new ApproverList();

            if (modelDefineId == null)
            {
                return approverList;
            }

            // 获取登陆语言
            string languageCode = string.Empty;
            // The culture code is read only when a principal with a non-null Context exists;
            // otherwise an empty languageCode is passed on to the approver lookup.
            CustomPrincipal cp = SecurityHelper.GetCurrentPrincipal();
            if (cp != null && cp.Context != null)
            {
                languageCode = cp.CultureCode;
            }

            DataSet ds = m_ParticipantModeDal.GetMDLevel(modelDefineId);

            // Only row 0 of table 0 is read below, so a missing set, table or row returns an empty
            // list and no source approver is looked up.
            if (ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
            {
                return approverList;
            }
            DataTableCollection dtc = ds.Tables;

            try
            {
                string sourceId = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDLevel.SOURCE_ID);
                int    fromLevel = TableFieldsHelper.GetIntValue(dtc, 0, 0, FM_MDLevel.FROM_LEVEL);
                int    toLevel = TableFieldsHelper.GetIntValue(dtc, 0, 0, FM_MDLevel.TO_LEVEL);
                string isUpgrade = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDLevel.IS_UPGRADE);
                string matrixModelType = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDLevel.MATRIX_MODEL_TYPE);
                int maxLevel = TableFieldsHelper.GetIntValue(dtc, 0, 0, FM_MDLevel.MAX_LEVEL);
                string filterType = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDLevel.FILTER_TYPE);
                // The bound i is fixed to listSource.Count on entry, and every source approver id
                // is resolved with the same level settings read from row 0.
                for (int i = listSource.Count, index = 0; index < i; index++)
                {
                    string sourceValue = listSource[index].ApproverId;

                    IList list = AMGetApprover.GetApprover(sourceValue, fromLevel, toLevel, isUpgrade, maxLevel, filterType, matrixModelType, languageCode);
                    if (list.Count == 0)
                    {
                        // A source that yields no approvers ends the whole method at once,
                        // returning only what earlier sources added. For example, with sources A,
                        // B and C where B finds nobody, A's approvers are returned and C is never
                        // looked up.
                        return approverList;
                    }

                    for (int k = 0; k < list.Count; k++)
                    {
                        AMApprover aMApprover = (AMApprover)list[k];

                        approverList.AddBySerial(new Approver(aMApprover.ID, aMApprover.DisplayName, aMApprover.LevelName, aMApprover.Sequence));
                    }
                }
            }
            catch
            {
                // The bare throw rethrows the caught exception with its original stack trace.
                throw;
            }

            return approverList;
        }
        #endregion
	}
}
