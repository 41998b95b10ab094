/*
 * Resolves project-level approvers for a form. The one-argument GetApprover reads the
 * project-level row for the model definition and turns its source setting, defaulting to APPLYER,
 * into a person id through MDFormPerson. It then passes that one-item list to the two-argument
 * overload, which reads level bounds and flags from the same row and may take the project id from
 * a form table. It loads project members and approver lists, keeps the entries inside the level
 * range and applies the applicant-as-approver rule. When the top level is empty it can promote to
 * the next higher level. Results go into an ApproverList through AddBySerial.
 */
using System;
using System.Collections;
using System.Data;

using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.Participant.ParticipantModel;
using Zallaro.Flower.SystemFramework;
using Zallaro.Flower.SystemFramework.Table;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.DomainCore;
using SydaDor.GAIA.BPM.Model;
using SydaDor.GAIA.Infrastructure;
using SydaDor.GAIA.Kernel.Services;
using System.Collections.Generic;
using System.Linq;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// Custom Consumer.
	/// </summary>
	public partial class MDProjectLevel : FMModel
	{
		/// <summary>
		/// MDProjectLevel.
		/// </summary>
		/// <param name="formKind"></param>
		/// <param name="formNo"></param>
		public MDProjectLevel(string formKind, int formNo) : base(formKind, formNo)
		{
		}

        /// <summary>
        /// GetApprover.
        /// </summary>
        /// <param name="modelDefineId"></param>
        /// <returns></returns>
		public override ApproverList GetApprover(string modelDefineId)
		{
            ApproverList approvers = new ApproverList();
            // A null definition id, or a missing configuration row, returns an empty list without
            // calling the two-argument overload.
            if (modelDefineId == null)
            {
                return approvers;
            }

            DataSet ds = m_ParticipantModeDal.GetMDProjectLevel(modelDefineId);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataTableCollection dtc = ds.Tables;
                string tmpSource = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDProjectLevel.SOURCE_ID);
                if (string.IsNullOrWhiteSpace(tmpSource))
                {
                    tmpSource = "APPLYER";
                }

                // LevelSource returns at most one id, so count here is 0 or 1.
                IList sources = LevelSource(tmpSource);
                int count = sources.Count;
                ApproverList approverlist = new ApproverList();
                if (count > 0)
                {
                    Approver sourceApprover = null;

                    for (int i = 0; i < count; i++)
                    {
                        string approverid = (string)sources[i];
                        // Source sequence numbers start at 1, so the first source gets sequence 1.
                        sourceApprover = new Approver(approverid, null, null, i + 1);
                        approverlist.Add(sourceApprover);
                    }
                }

                // The source list is empty when the form has no such person, and the overload below
                // then finds no approver.
                approvers = this.GetApprover(modelDefineId, approverlist);
            }
            return approvers;
        }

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

            // The row is read again because this overload can also be called directly with a
            // caller-supplied source list.
            DataSet ds = m_ParticipantModeDal.GetMDProjectLevel(modelDefineId);

            if (ds == null || ds.Tables.Count <= 0 || ds.Tables[0].Rows.Count <= 0)
            {
                return approverList;
            }
            DataTableCollection dtc = ds.Tables;

            try
            {
                string sourceName = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDProjectLevel.SOURCE_NAME);
                int fromLevel = TableFieldsHelper.GetIntValue(dtc, 0, 0, FM_MDProjectLevel.FROM_LEVEL);
                int    toLevel = TableFieldsHelper.GetIntValue(dtc, 0, 0, FM_MDProjectLevel.TO_LEVEL);
                string strBaseType = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDProjectLevel.BASE_TYPE);
                ParticipantApproveBaseType baseType = ParticipantApproveBaseType.PROJECT;
                // TryParse matches names case-insensitively; on a failed parse it writes the
                // enum's zero value into baseType.
                Enum.TryParse(strBaseType, true, out baseType);
                string isDynamicProject = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDProjectLevel.IS_DYNAMIC_PROJECT);
                string projectId = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDProjectLevel.PROJECT_ID);
                string projectTable = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDProjectLevel.PROJECT_TABLE);
                string projectField = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDProjectLevel.PROJECT_FIELD);
                string isApplyer = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDProjectLevel.IS_APPLYER);
                // Flags count as set only for "Y" in any case; null, blank or any other text means
                // false.
                bool isApplyerForApprove = string.Equals(isApplyer, "Y", StringComparison.OrdinalIgnoreCase);
                string isUpgrade = TableFieldsHelper.GetStringValue(dtc, 0, 0, FM_MDProjectLevel.IS_UPGRADE);
                bool upgradeToSuperior = string.Equals(isUpgrade, "Y", StringComparison.OrdinalIgnoreCase);
                // This global setting decides how many approvers the upgrade step below takes from
                // the promoted level.
                bool isFetchTop1SeqHigherLevelApprover = string.Equals(SydaDor.GAIA.BPM.Common.BPMCM.BPMCM.BPMMiscEntry.IsFetchTop1SeqHigherLevelApprover, "Y", StringComparison.OrdinalIgnoreCase);

                // The range must satisfy 0 <= fromLevel <= toLevel; for example 3 to 2 throws,
                // while 0 to 0 is accepted.
                if (fromLevel > toLevel)
                {
                    throw new Exception("The to level number can not littler than the from level number.");
                }

                if (fromLevel < 0)
                {
                    throw new Exception("The from level number are exceed permitted range.");
                }

                // For a dynamic project the id comes from this form's row in projectTable. The
                // table, the configured field and FORM_NO must all exist. Every failed check
                // returns null rather than an empty list, so callers receive null in these cases.
                if (string.Equals(isDynamicProject, "Y", StringComparison.OrdinalIgnoreCase))
                {
                    if (string.IsNullOrWhiteSpace(projectTable))
                    {
                        return null;
                    }
                    if (string.IsNullOrWhiteSpace(projectField))
                    {
                        return null;
                    }

                    if (!ExistTheTable(projectTable) || !ExistTheField(projectField, projectTable) || !ExistTheField("FORM_NO", projectTable))
                    {
                        return null;
                    }

                    DataSet dataSet = m_ParticipantModeDal.GetFieldValue(projectTable, projectField, m_intFormNo);
                    if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                    {
                        // Only the first row is used, and the value is converted with ToString, so
                        // a database null becomes an empty project id.
                        projectId = dataSet.Tables[0].Rows[0][projectField].ToString();
                    }
                    else
                    {
                        return null;
                    }
                }

                // Members are loaded once and shared by all source iterations.
                ICollection<AmProjectMemberModel> listAmProjectMember = new AmProjectMember().Query(projectId);

                int count = listSource.Count;
                if (count > 0)
                {
                    ICollection<AmProjectApproveListModel> listAmProjectApproveList = new List<AmProjectApproveListModel>();
                    ICollection<AmProjectApproveListModel> listProjectApproveList = new List<AmProjectApproveListModel>();

                    for (int i = 0; i < count; i++)
                    {
                        string applyer = listSource[i].ApproverId;
                        string applyerName = string.Empty;
                        var staff = CacheService.GetStaff(applyer);
                        if (staff != null)
                        {
                            applyerName = staff.Name;
                        }

                        Log.Debug("test", "test", applyer);

                        // A sequence of -1 marks a source who is not a project member; the
                        // applicant-as-approver step below acts only on values of 0 or more.
                        int applierSequence = -1;
                        string applierRoleName = string.Empty;

                        AmProjectMemberModel apiMember = listAmProjectMember.Where(p => p.MemberId == applyer).FirstOrDefault();

                        if (apiMember != null)
                        {
                            applierSequence = apiMember.LevelNumber;
                            applierRoleName = apiMember.RoleName;
                        }

                        // With the PROJECT base type the source must be a member with a
                        // member-specific approver list, or an exception is thrown. Any other base
                        // type uses the project-wide list, keyed by the project id.
                        if (baseType == ParticipantApproveBaseType.PROJECT)
                        {
                            if (listAmProjectMember.Where(p => p.MemberId == applyer).Count() > 0)
                            {
                                listProjectApproveList = new AmProjectApproveList().Query(ProjectApproverType.Member, applyer, projectId);

                                if (listProjectApproveList != null && listProjectApproveList.Count > 0)
                                {
                                    // If validation fails, listAmProjectApproveList is not
                                    // reassigned and keeps the previous source's result or its
                                    // initial empty list.
                                    if (ValidApproveList(projectId, applyer, false, listProjectApproveList))
                                    {
                                        // Both bounds are inclusive; with fromLevel 1 and toLevel
                                        // 3, entries at levels 1, 2 and 3 are kept.
                                        listAmProjectApproveList = listProjectApproveList.Where(p => p.LevelNumber >= fromLevel && p.LevelNumber <= toLevel).ToList();
                                    }
                                }
                                else
                                {
                                    throw new Exception(string.Format("BPM-00001: The project member does not have any approver list of the project [project id:{0}; emp id:{1}].", projectId, applyer));
                                }
                            }
                            else
                            {
                                throw new Exception(string.Format("BPM-00001: The applicant is not the project member and can not apply to the approver list of the project [project id:{0}; emp id:{1}].", projectId, applyer));
                            }
                        }
                        else
                        {
                            listProjectApproveList = new AmProjectApproveList().Query(ProjectApproverType.Project, projectId, projectId);

                            if (listProjectApproveList != null && listProjectApproveList.Count > 0)
                            {
                                if (ValidApproveList(projectId, applyer, true, listProjectApproveList))
                                {
                                    listAmProjectApproveList = listProjectApproveList.Where(p => p.LevelNumber >= fromLevel && p.LevelNumber <= toLevel).ToList();
                                }
                            }
                            else
                            {
                                throw new Exception(string.Format("BPM-00001: The project [project id:{0}] does not have any approvers.", projectId));
                            }
                        }

                        //g_ProjectApprove项目审核者可以串提交。applyerIsApprover
                        if (isApplyerForApprove)
                        {
                            // An applicant who is a project member is added at their own level
                            // when that level is at least fromLevel. If the level also reaches
                            // toLevel, only the applicant's entry is returned and the other
                            // entries are dropped. For example, with range 1 to 3 and the
                            // applicant at level 3, the result holds just the applicant. Because
                            // fromLevel <= toLevel, the model is always set when this early return
                            // happens.
                            if (!string.IsNullOrWhiteSpace(applyer) && applierSequence >= 0)
                            {
                                AmProjectApproveListModel applyerprojectApproveListModel = null;
                                if (applierSequence >= fromLevel)
                                {
                                    applyerprojectApproveListModel = new AmProjectApproveListModel
                                    {
                                        Id = SydaDor.GAIA.IdHelper.New(),
                                        ApproverType = ProjectApproverType.Member.ToString(),
                                        ObjectId = applyer,
                                        ProjectId = projectId,
                                        ApproverSequence = 1,
                                        ApproverId = applyer,
                                        ApproverName = applyerName,
                                        ApproverRoleName = applierRoleName,
                                        LevelNumber = applierSequence,
                                    };
                                    listAmProjectApproveList.Add(applyerprojectApproveListModel);
                                }

                                if (applierSequence >= toLevel)
                                {
                                    AddBySerial(approverList, sourceName, applyerprojectApproveListModel);
                                    return approverList;
                                }
                            }
                        }
                        else
                        {
                            if (listAmProjectApproveList != null && listAmProjectApproveList.Count > 0)
                            {
                                // When the applicant may not approve, every entry with their id is
                                // removed, so they do not appear as their own approver.
                                listAmProjectApproveList = listAmProjectApproveList.Where(p => p.ApproverId != applyer).ToList();
                            }
                        }

                        // The remaining entries of each source are added to one shared result
                        // list, so entries from several sources accumulate.
                        if (listAmProjectApproveList != null && listAmProjectApproveList.Count > 0)
                        {
                            foreach (AmProjectApproveListModel projectApproveListModel in listAmProjectApproveList)
                            {
                                AddBySerial(approverList, sourceName, projectApproveListModel);
                            }
                        }
                    }

                    //UPGRADE TO SUPERIOR.
                    if (upgradeToSuperior)
                    {
                        // This step runs only when count > 0 and uses both lists as the last
                        // source iteration left them. Promotion happens only when no filtered
                        // entry sits exactly at toLevel.
                        ICollection<AmProjectApproveListModel> listAmProjectApproveToLevel = listAmProjectApproveList.Where(p => p.LevelNumber == toLevel).ToList();

                        if (listAmProjectApproveToLevel == null || listAmProjectApproveToLevel.Count == 0)
                        {
                            // Candidates come from the unfiltered list, above toLevel.
                            ICollection<AmProjectApproveListModel> listAmProjectApprove = listProjectApproveList.Where(p => p.LevelNumber > toLevel).ToList();

                            if (listAmProjectApprove != null && listAmProjectApprove.Count > 0)
                            {
                                //Upgrade Min Level Number.
                                int upgradeMinLevel = listAmProjectApprove.Select(p => p.LevelNumber).Min();
                                // Only the lowest higher level is used, ordered by sequence. For
                                // example, with toLevel 1 and entries at levels 2 and 5, level 2
                                // is chosen.
                                ICollection<AmProjectApproveListModel> upgradeMinLevelApprover = listProjectApproveList.Where(p => p.LevelNumber == upgradeMinLevel).OrderBy(p => p.ApproverSequence).ToList();

                                if (upgradeMinLevelApprover != null && upgradeMinLevelApprover.Count > 0)
                                {
                                    int serial = -1;
                                    //只打开序号最低的梯级下的序号最低的审核者
                                    foreach (var projectApproveListModel in upgradeMinLevelApprover)
                                    {
                                        if (serial != -1)
                                        {
                                            // This condition holds only when the flag is set and
                                            // the sequence differs from the first entry taken.
                                            // With sequences 1, 1 and 2 and the flag set, both
                                            // entries with sequence 1 are added and the loop stops
                                            // at 2. Without the flag, all three are added.
                                            if (isFetchTop1SeqHigherLevelApprover && (!isFetchTop1SeqHigherLevelApprover || projectApproveListModel.ApproverSequence != serial))
                                            {
                                                break;
                                            }
                                        }
                                        AddBySerial(approverList, sourceName, projectApproveListModel);
                                        serial = projectApproveListModel.ApproverSequence;
                                    }
                                }
                                // The promotion path returns here, so the final sort below does
                                // not run.
                                return approverList;
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            // ReverserClass receives the Approver type, the property name SequenceNo and ASC, and
            // the result is sorted with it before being returned.
            approverList.Sort(new ReverserClass(new Approver().GetType(), "SequenceNo", "ASC"));
            return approverList;
        }

        #region Private method.
        private IList LevelSource(string sourceId)
        {
            // Only an empty string result is left out, so a form with no such person gives an
            // empty source list.
            ArrayList arraylist = new ArrayList();
            MDFormPerson mdFormPerson = new MDFormPerson(this.m_strFormKind, this.m_intFormNo);
            string formPerson = mdFormPerson.GetFormPerson(sourceId);
            if (formPerson != string.Empty)
            {
                arraylist.Add(formPerson);
            }
            return arraylist;
        }

        private void AddBySerial(ApproverList approverList, string sourceName, AmProjectApproveListModel projectApproveListModel)
        {
            // Null entries are skipped, and nothing is added for them.
            if (projectApproveListModel != null)
            {
                string approverRoleName = projectApproveListModel.ApproverRoleName;

                // The approver sequence becomes the Approver's sequence and the role name fills
                // its third argument.
                Approver approver = new Approver(projectApproveListModel.ApproverId, projectApproveListModel.ApproverName, approverRoleName, projectApproveListModel.ApproverSequence);

                approverList.AddBySerial(approver);
            }
        }

        private bool ExistTheTable(string tableName)
        {
            // A null table name returns false without a database call; blank names are rejected
            // earlier by the caller.
            if (tableName == null)
            {
                return false;
            }

            return this.m_ParticipantModeDal.CheckTableExistent(tableName);
        }

        private bool ExistTheField(string fieldName, string tableName)
        {
            // A null field or table name returns false before the existence query is made.
            if (fieldName == null)
            {
                return false;
            }

            if (tableName == null)
            {
                return false;
            }

            return this.m_ParticipantModeDal.CheckFieldExistent(fieldName, tableName);
        }
        #endregion
	}
}
