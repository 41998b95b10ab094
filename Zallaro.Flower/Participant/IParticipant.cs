/*
 * Resolves the approvers for one stage of a form's sign-off. FormParticipant loads a participant
 * record by id and builds a ParticipantUnit from its relation, model definition and model kind. It
 * then asks ModelFactory for the matching FMModel, which produces an ApproverList. When the record
 * names a relation, that list becomes the source list for the related participant's model,
 * recursively, until a relation of null, empty or "*" ends the chain. The final list is then
 * checked against cached staff data, and ApproverList is the collection that carries approvers
 * between the links.
 */
using System;

using Zallaro.Flower.DataAccessLayer.Engine;
using Zallaro.Flower.Participant.ParticipantModel;
using Zallaro.Flower.SystemFramework.Table;
using Zallaro.Flower.UtilityShell;
using SydaDor.GAIA;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.Utility;
using SydaDor.GAIA.BPM.Domain.Interface;
using SydaDor.GAIA.BPM.DomainCore;
using SydaDor.GAIA.BPM.Entity;
using SydaDor.GAIA.Infrastructure;
using SydaDor.GAIA.Kernel.Entity;
using SydaDor.GAIA.Kernel.Services.CacheModel;

namespace Zallaro.Flower.Participant
{
    /// <summary>
    /// Ordered approver collection backed by an untyped ArrayList. Entries are cast back to
    /// Approver on read, and it is both what each participant model returns and what the next link
    /// of a chain receives.
    /// </summary>
    public class ApproverList
    {
        ////声明一个内部的私有类数据成员，即是一个Approver数组
        private System.Collections.ArrayList m_listApprover;

        ////定义为ApproverList类的属性
        public int Count
        {
            get
            {
                return m_listApprover.Count;
            }
        }

        public Approver this[int p_intIndex]
        {
            //索引指针
            get
            {
                // Throws ArgumentOutOfRangeException for an index outside 0..Count-1, as ArrayList
                // does.
                return ((Approver)m_listApprover[p_intIndex]);
            }
        }

        //////向Aoorover数组中添加新的Approver
        public void Add(Approver p_objApprover)
        {
            m_listApprover.Add(p_objApprover);
        }
        public ApproverList()
        {
            m_listApprover = new System.Collections.ArrayList();
        }
        ////在给定的索引位置插入Approver
        public void InsertAhead(int p_intIndex, Approver p_objApprover)
        {
            // An index equal to Count appends at the end; larger or negative values throw.
            m_listApprover.Insert(p_intIndex, p_objApprover);
        }
        ////按顺序添加Approver
        public void AddBySerial(Approver p_objApprover)
        {
            // Both branches append at the end, so the list keeps call order and nothing is sorted
            // here.
            if (this.Count == 0)
            {
                this.Add(p_objApprover);
                return;
            }
            this.Add(p_objApprover);
        }
        ////移除指定工号的签核人
        public void Remove(string empId)
        {
            // Walks backwards so RemoveAt does not shift entries not yet visited. Every entry with
            // a matching id is removed, e.g. A,B,A with A leaves only B.
            for (int i = this.m_listApprover.Count - 1; i >= 0; i--)
            {
                if (((Approver)m_listApprover[i]).ApproverId == empId)
                {
                    this.m_listApprover.RemoveAt(i);
                }
            }
        }

        public void Sort(System.Collections.IComparer reverser)
        {
            // Reorders in place with the given comparer; ArrayList.Sort is not stable, so entries
            // with equal keys may swap.
            this.m_listApprover.Sort(reverser);
        }
    }

    /// <summary>
    /// 定义一个基类，此基类包含常用的方法、数据成员以及属性
    /// 将单据的签核人未知的亦可以转换为事先已知的二种类，
    /// 基于某种条件的 (MDAmount)与无条件的MDAppTable，以及从单据中直接获取签核人(MDField)
    /// 对于固定的签核的方式，可以转换为MDFormPerson，此为直接指向某个单据上的人
    /// 部门主管的方式，可以转换为MDDeptManager，此为间接性指向一个单据上的人
    /// </summary>
    public class FormParticipant : IParticipant
    {
        /// <summary>
        /// Form kind and number of the document; every model created in GetApproverList receives
        /// them. The parameterless constructor leaves them null and 0, which makes InstallData
        /// return null, so GetApprover then yields an empty list.
        /// </summary>
        string m_strFormKind;
        int m_intFormNo;

        ////保存单据的参与者(包括参与单位和关系方式)
        private ParticipantUnit m_participantUnit;

        /// <summary>
        /// Used only at the end of a chain, to look up cached staff records for the final approver
        /// ids.
        /// </summary>
        private IAmEmployee m_AmEmployee = new AmEmployee();

        public FormParticipant()
        {

        }
        public FormParticipant(string p_strFormKind, int p_intFormNo)
        {
            m_strFormKind = p_strFormKind;
            m_intFormNo = p_intFormNo;
        }
        //////取得相应的签核人，在此方法中，首先要得到签核实体的多个参与者
        //////此处的签核实体特指为单据，在本方法中只返回了一个或多个签核人，而没有返回签核级别，
        //////此可以延伸此方法以返回签核级别
        public ApproverList GetApprover(string p_strParticipantId)
        {
            ApproverList listApprover = new ApproverList();
            if (p_strParticipantId == null)
            {
                return listApprover;
            }
            ////此时返回了多个签核单位
            //这时需要安装签核参与者的信息，并从中获取一条签核参与者记录，记录中含有参与者、参与关系、模型定义、
            //签核类型等
            m_participantUnit = this.InstallData(m_strFormKind, m_intFormNo, p_strParticipantId);
            // The unit is stored in a field, so each call overwrites it. It is null when the
            // participant has no record or the form kind or number is unset, and both cases give
            // an empty list.
            if (m_participantUnit == null)
            {
                return listApprover;
            }
            /////取得签核人的
            return GetApproverList(m_participantUnit, null);
        }

        ////installData 是一个签核实体获取签核人的数据安装基础，用来安装单据(形成签核实体)的各个
        ////实例数据，建立参与者、参与关系以及模型定义等供签核人的查找
        private ParticipantUnit InstallData(string p_strFormKind, int p_intFormNo, string p_strParticipantId)
        {
            // Returns null for a null participant id, a null form kind, form number 0, or a result
            // with no tables or rows, so callers need only one null check.
            ParticipantUnit participantUnit = null;
            if (p_strParticipantId == null)
            {
                return participantUnit;
            }
            if (p_strFormKind == null)
            {
                return participantUnit;
            }
            if (p_intFormNo == 0)
            {
                return participantUnit;
            }
            // Only the first row of the first table is read; any further rows are ignored.
            System.Data.DataSet sd = new Zallaro.Flower.DataAccessLayer.Engine.ParticipantModel().GetParticipant(p_strParticipantId);
            System.Data.DataTableCollection ss = sd.Tables;
            if (ss == null)
            {
                return null;
            }
            int count = ss.Count;
            if (count == 0)
            {
                return participantUnit;
            }
            int rowCount = ss[0].Rows.Count;
            if (rowCount == 0)
            {
                return participantUnit;
            }
            try
            {
                // A missing relation becomes "", which GetApproverList treats as the end of the
                // chain.
                string relation = TableFieldsHelper.GetStringValue(ss, 0, 0, FMParticipant.RELATION_ID, "");
                string modelDefine = TableFieldsHelper.GetStringValue(ss, 0, 0, FMParticipant.MODEL_DEFINE_ID);
                string modelKind = TableFieldsHelper.GetStringValue(ss, 0, 0, FMParticipant.MODEL_KIND, "");
                ////保存助手信息的实体
                participantUnit = new ParticipantUnit(p_strParticipantId, modelKind, modelDefine, relation);
            }
            catch
            {
                throw;
            }
            return participantUnit;
        }
        /// <summary>
        /// listApprover is null for the first link and holds the previous link's result for later
        /// ones. The method returns either the chain's final list or throws an Exception whose
        /// message names the stage.
        /// </summary>
        private ApproverList GetApproverList(ParticipantUnit p_participantUnit, ApproverList listApprover)
        {
            ApproverList listApproverReturn = new ApproverList();
            if (p_participantUnit == null)
            {
                return listApproverReturn;
            }
            string modelDefine = p_participantUnit.ModelDefine;
            if (modelDefine == null)
            {
                return listApproverReturn;
            }
            string modelKind = p_participantUnit.ModelKind;
            if (modelKind == null)
            {
                return listApproverReturn;
            }
            //////根据不同的签核类型，实例化不同的类
            ParticipantModel.FMModel participantModel;
            try
            {
                /// 根据模型类型，创建相应的类
                participantModel = ParticipantModel.ModelFactory.CreateModel(m_strFormKind, m_intFormNo, modelKind);
                // A model kind the factory does not know gives an empty list, without the staff
                // check below.
                if (participantModel == null)
                {
                    return listApproverReturn;
                }
                // Only the first link of a chain has no source list, so it uses the one-argument
                // overload. A model that finds nobody may return null (MDField, MDOrg,
                // MDProjectLevel), which counts as an empty list.
                if (listApprover == null)
                {
                    ////不需要上阶段的签核人
                    listApproverReturn = participantModel.GetApprover(modelDefine) ?? new ApproverList();
                }
                else
                {
                    ////需要上阶段的签核人,它是为了以后用一些签核范围控制签核级别的场合所设计的。
                    listApproverReturn = participantModel.GetApprover(modelDefine, listApprover) ?? new ApproverList();
                }
                // Follows the chain. For example, P1 with relation P2, and P2 with relation "*":
                // P1's model runs with one argument and gives L1, then P2's model runs with L1 and
                // gives L2, which is checked and returned. If the related participant has no
                // record, InstallData returns null and the recursion returns an empty list.
                if (p_participantUnit.Relation != null && p_participantUnit.Relation != "" && p_participantUnit.Relation != "*")
                {
                    string relationId = p_participantUnit.Relation;
                    ParticipantUnit participantUnitTemp = this.InstallData(m_strFormKind, m_intFormNo, relationId);
                    //这里是递归调用
                    listApproverReturn = this.GetApproverList(participantUnitTemp, listApproverReturn);
                }
                else
                {
                    // Only the last link's list is validated, so intermediate lists, which may
                    // hold department ids, are not checked against staff.
                    string strEmpIds = string.Empty;
                    string strError = string.Empty;
                    for (var i = 0; i < listApproverReturn.Count; i++)
                    {
                        // Builds the id string with a trailing separator, e.g. E1 and E2 give
                        // "E1;E2;".
                        strEmpIds += listApproverReturn[i].ApproverId + ';'.ToString();
                    }
                    var lstEmps = m_AmEmployee.GetCachedEmpListByIds(strEmpIds, ';');
                    // Equal counts are taken to mean every id was found; only then are the found
                    // records checked for active status.
                    if (lstEmps.Count == listApproverReturn.Count)
                    {
                        foreach (StaffCacheModel item in lstEmps)
                        {
                            // Staff whose IsActive value is not in StaffRule.ActiveStaffStatus are
                            // collected as "Name(StaffNo);".
                            if (!StaffRule.ActiveStaffStatus.Contains(item.IsActive))
                            {
                                strError += string.Format("{0}({1}){2}", item.Name, item.StaffNo, ';'.ToString());
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(strError))
                        {
                            // Drops the trailing ';' so the list reads "A(1);B(2)".
                            strError = strError.Substring(0, strError.Length - 1);
                            throw new Exception(ResHelper.Localize("BPM-00001_2: {0}阶段，以下签核人不存在或者离职，请联系管理员。", 30400756) + ';'.ToString() + strError);
                        }
                    }
                    else
                    {
                        foreach (StaffCacheModel item in lstEmps)
                        {
                            // Removes each found id with its separator, matching whole ids only
                            // (E1 leaves E10 alone). E.g. "A;B;" with B found becomes "A;", and
                            // after the trim below, "A".
                            if (strEmpIds.Contains(item.StaffId))
                            {
                                strEmpIds = (';'.ToString() + strEmpIds).Replace(';'.ToString() + item.StaffId + ';'.ToString(), ';'.ToString()).Substring(1);
                            }
                        }
                        strEmpIds = strEmpIds.Substring(0, strEmpIds.Length - 1);
                        throw new Exception(ResHelper.Localize("BPM-00001_2: {0}阶段，以下签核人不存在或者离职，请联系管理员。", 30400756) + ';'.ToString() + strEmpIds);

                    }

                }

            }
            catch (Exception ex)
            {
                // Every failure in this link, including the staff errors thrown above, lands here.
                // Through the recursion, an outer link catches it again.
                var strMes = ex.Message;
                var strLevelName = string.Empty;
                var strActivityZone = p_participantUnit.Participant;
                // Finds the stage name for the message. If no phase rule matches the participant
                // id, the participant entity's ParticipantId is tried once more.
                var fmp = new FmPhaseRule().GetByParticipantId(strActivityZone);
                if (fmp == null)
                {
                    var part = new FmParticipant().GetEntity(strActivityZone);
                    if (part != null)
                    {
                        strActivityZone = part.ParticipantId;
                        fmp = new FmPhaseRule().GetByParticipantId(strActivityZone);
                    }
                }
                if (fmp != null)
                {
                    var strFormPhaseId = fmp.FormPhaseId;
                    var entityPhase = new FmFormPhase().Get(strFormPhaseId);
                    if (entityPhase != null)
                    {
                        strLevelName = entityPhase.FormPhaseName;
                    }
                }
                // A message of "AP" in any case is rethrown unchanged, keeping its original stack.
                if (strMes.ToUpper() == "AP")
                {
                    throw;
                }
                // Fills {0} with the stage name. Once filled, formatting again in an outer link
                // leaves the text unchanged.
                if (strMes.StartsWith("BPM-00001_2"))
                {
                    strMes = string.Format(strMes, strLevelName);
                    throw new Exception(strMes);
                }
                // Any other error is logged in full with a new id, and the caller only sees the
                // generic stage message.
                BPMLogHelper.Error(BPMSubModule.PCPT, this.GetType().FullName, IdHelper.New(), ex.ToString());
                strMes = string.Format(ResHelper.Localize("BPM-00001: {0}阶段，签核人错误，请联系管理员。", 30400755), strLevelName);
                throw new Exception(strMes);
            }
            return listApproverReturn;
        }
    }
}
