/*
 * Keeps the approver records of one form as an ordered in-memory list of FormApprove objects.
 * InstallData fills the list from the data access layer, and most queries scan it linearly,
 * grouping records by ApproveSerial or PhaseId. The insert and remove methods shift the serials of
 * later records, and some of them save each change through the record's own update calls. FormKind
 * and FormNo must be set before InitializeFormApprove, Reload or the parameterless delete methods,
 * because those read the fields instead of taking arguments. As an observer, Update reacts to the
 * dealer-refuse event by rewriting record statuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Zallaro.Flower.SystemFramework;
using Table = Zallaro.Flower.SystemFramework.Table;
using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.FormEngine.DataAccess;
using Zallaro.Flower.FormEngine.CommonBase;


namespace Zallaro.Flower.FormEngine
{
    /// <summary>
    /// 表单流程列表
    /// </summary>
    public class FormApproveList : IObserver
    {
        /// <summary>
        /// 表单种类
        /// </summary>
        private string m_strFormKind;

        /// <summary>
        /// 表单单号
        /// </summary>
        private int m_intFormNo;

        /// <summary>
        /// 表单流程列表
        /// </summary>
        private List<FormApprove> m_listFormApprove;

        /// <summary>
        /// 表单种类
        /// </summary>
        public string FormKind
        {
            get
            {
                return m_strFormKind;
            }
            set
            {
                m_strFormKind = value;
            }
        }

        /// <summary>
        /// 表单单号
        /// </summary>
        public int FormNo
        {
            get
            {
                return m_intFormNo;
            }
            set
            {
                m_intFormNo = value;
            }
        }

        /// <summary>
        /// 存放表单流程各节点
        /// </summary>
        public List<FormApprove> FormApproves
        {
            get
            {
                return m_listFormApprove;
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public int Count
        {
            get
            {
                return m_listFormApprove.Count;
            }

        }

        /// <summary>
        /// 索引器
        /// </summary>
        /// <param name="p_intIndex"></param>
        /// <returns></returns>
        public FormApprove this[int p_intIndex]
        {
            get
            {
                // Out-of-range indexes throw ArgumentOutOfRangeException from List<T>; Get(int)
                // and GetLastFormApprove both go through this indexer.
                return m_listFormApprove[p_intIndex];
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormApproveList()
        {
            // The list is created only here and never replaced. FormApproves returns this same
            // instance, so code that adds to or removes from that property changes this object's
            // contents without any serial shifting.
            m_listFormApprove = new List<FormApprove>();
        }

        /// <summary>
        /// 刷新，一表一议
        /// </summary>
        /// <param name="p_intEvent"></param>
        /// <param name="p_objSource"></param>
        /// <param name="caller"></param>
        public void Update(int p_intEvent, object p_objSource, object caller)
        {
            // Only the dealer-refuse event code is handled; every other code returns without
            // changes, and p_objSource and caller are never read.
            if (p_intEvent == FormEngineEvent.EVENT_FM_DEALER_REFUSE)
            {
                // The count is read once before the loop. This holds because the body only
                // rewrites statuses and never adds or removes records.
                for (int i = this.Count, j = 0; j < i; j++)
                {
                    FormApprove formApprove = this[j];
                    if (null != formApprove)
                    {
                        // Each record with status U, W or D is set to R and written at once
                        // through UpdateFormApproveStatus, so a failure part-way leaves the
                        // earlier records already stored as R. Records in any other status are
                        // left alone.
                        if (formApprove.ApproveStatus == "U" || formApprove.ApproveStatus == "W" || formApprove.ApproveStatus == "D")
                        {
                            formApprove.ApproveStatus = "R";
                            formApprove.UpdateFormApproveStatus();
                        } //if
                    } //if
                }
            }
        }

        /// <summary>
        /// 往List里加一个FormApprove
        /// </summary>
        /// <param name="p_objFormApprove"></param>
        public void Add(FormApprove p_objFormApprove)
        {
            // Appends at the end with no serial ordering and no duplicate check; AddBySerial is
            // the variant that places a record by its level.
            m_listFormApprove.Add(p_objFormApprove);
        }

        /// <summary>
        /// 装配表单流程信息
        /// </summary>
        /// <returns></returns>
        public bool InstallData(string p_strFormKind, int p_intFormNo)
        {
            // A new data-access object is created for each call, and only the first table of the
            // returned DataSet is read, giving one FormApprove per row.
            DataSet dstData = new Zallaro.Flower.DataAccessLayer.Engine.FormApprove().GetFormApproveList(p_strFormKind, p_intFormNo);
            DataTableCollection Tables = dstData.Tables;
            // Only a null table collection gives false; a DataSet with no tables makes Tables[0]
            // below throw instead.
            if (null == Tables)
            {
                return false;
            }

            // Rows are appended in query order on top of whatever the list already holds, so a
            // second call without clearing duplicates every record; Reload clears first.
            // GetLastFormApprove and the serial-based inserts work from the list order set here.
            for (int i = Tables[0].Rows.Count, j = 0; j < i; j++)
            {
                FormApprove objFormApprove = new FormApprove();

                objFormApprove.Muid = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.MUID);
                objFormApprove.FormApproveId = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.FORM_APPROVE_ID);
                objFormApprove.FormKind = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.FORM_KIND);
                objFormApprove.FormNo = TableFieldsHelper.GetIntValue(Tables, 0, j, Table.FM_Form_Approve.FORM_NO);
                objFormApprove.PhaseId = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.PHASE_ID);
                objFormApprove.ApproveSerial = TableFieldsHelper.GetIntValue(Tables, 0, j, Table.FM_Form_Approve.APP_SERIAL);
                objFormApprove.ApproveAssigner = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.APP_ASSIGNER).ToString();
                objFormApprove.ApproveEmpId = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.APP_EMP_ID).ToString();
                // Role, name, value and content get an empty-string fallback; the other string
                // columns are read without one.
                objFormApprove.ApproveRole = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.APP_ROLE, "");
                objFormApprove.ApproveName = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.APP_EMP_NAME, "");
                objFormApprove.ApproveStatus = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.APP_STATUS);
                objFormApprove.ApproveType = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.APP_TYPE);
                objFormApprove.AssignType = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.ASSIGN_TYPE);
                objFormApprove.ApproveValue = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.APP_VALUE, "");
                objFormApprove.ApproveContent = TableFieldsHelper.GetStringValue(Tables, 0, j, Table.FM_Form_Approve.APP_CONTENT, "");

                m_listFormApprove.Add(objFormApprove);
            }
            // The DataSet is disposed only after every row has been copied into FormApprove
            // objects; an exception inside the loop skips this call.
            dstData.Dispose();
            return true;
        }

        /// <summary>
        /// 得到最大的审批顺序号
        /// </summary>
        /// <returns></returns>
        public int GetMaxSerial()
        {
            // An empty list returns 0. A list whose serials are all 0 or below gives the same
            // result, since maxSerial also starts at 0.
            if (this.Count == 0)
            {
                return 0;
            }
            int intCount = this.Count;
            int maxSerial = 0;
            for (int i = 0; i < intCount; i++)
            {
                // Null entries are skipped here, as in the other scans, instead of throwing.
                FormApprove formApprove = this[i];
                if (null != formApprove)
                {
                    if (formApprove.ApproveSerial > maxSerial)
                    {
                        maxSerial = formApprove.ApproveSerial;
                    }
                }
            }
            return maxSerial;
        }

        /// <summary>
        /// 该接口提供根据流程节点序号获取最小的审批顺序号
        /// </summary>
        /// <param name="p_strPhaseId"></param>
        /// <returns></returns>
        public int GetMinSerialByPhaseId(string p_strPhaseId)
        {
            // The first record of the phase sets minSerial whatever its status; later records
            // lower it only when their serial is smaller and their status is U or W. For serials
            // 3, 2 (status U) and 1 (status R) in list order, the result goes to 3, then 2, and
            // stays at 2.
            int minSerial = 0, intROWS = 0;
            int intCount = this.Count;
            for (int i = 0; i < intCount; i++)
            {
                FormApprove formApprove = this[i];
                if (null != formApprove && formApprove.PhaseId == p_strPhaseId)
                {
                    if (intROWS == 0)
                    {
                        minSerial = formApprove.ApproveSerial;
                        intROWS++;
                    }
                    else if (formApprove.ApproveSerial < minSerial)
                    {
                        if (formApprove.ApproveStatus == "U" || formApprove.ApproveStatus == "W")
                        {
                            minSerial = formApprove.ApproveSerial;
                        }
                    }
                }
            }
            // A result of 0 means either no record of the phase was found or the record that
            // decided it had serial 0; in both cases the largest serial of the whole list is
            // returned instead.
            if (minSerial == 0)
            {
                return GetMaxSerial();
            }
            return minSerial;
        }

        /// <summary>
        /// 该接口提供根据流程节点序号获取最大的审批顺序号
        /// </summary>
        /// <param name="p_strPhaseId"></param>
        /// <returns></returns>
        public int GetMaxSerialByPhaseId(string p_strPhaseId)
        {
            // Mirrors GetMinSerialByPhaseId: the first record of the phase sets maxSerial, and
            // later ones raise it only when they are larger and in status U or W. For serials 1, 4
            // (status W) and 5 (status R), the result goes to 1, then 4, and stays at 4.
            int maxSerial = 0, intROWS = 0;
            int intCount = this.Count;
            for (int i = 0; i < intCount; i++)
            {
                FormApprove formApprove = this[i];
                if (null != formApprove && formApprove.PhaseId == p_strPhaseId)
                {
                    if (intROWS == 0)
                    {
                        maxSerial = formApprove.ApproveSerial;
                        intROWS++;
                    }
                    else if (formApprove.ApproveSerial > maxSerial)
                    {                        
                        if(formApprove.ApproveStatus == "U" || formApprove.ApproveStatus == "W")
                        {
                            maxSerial = formApprove.ApproveSerial;
                        }
                    }
                }
            }
            // As in the minimum search, 0 falls back to GetMaxSerial over all records.
            if (maxSerial == 0)
            {
                return GetMaxSerial();
            }
            return maxSerial;
        }

        /// <summary>
        /// 根据FORM_APPROVE_ID得到某个FormApprove
        /// </summary>
        /// <param name="p_strFormApproveId"></param>
        /// <returns></returns>
        public FormApprove Get(string p_strFormApproveId)
        {
            // Returns the first record whose FormApproveId matches by ordinal string equality, or
            // null when none does; a null id matches only records whose id is also null.
            for (int i = this.Count, j = 0; j < i; j++)
            {
                FormApprove formApprove = this[j];
                if (null != formApprove)
                {
                    if (formApprove.FormApproveId == p_strFormApproveId)
                    {
                        return formApprove;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 得到表单流程子类的第一个动态签核人
        /// </summary>
        /// <param name="p_strPhaseId"></param>
        /// <returns></returns>
        public FormApprove GetDynamicPhase(string p_strPhaseId)
        {
            // Returns the first record of the phase, in list order, that has status D, or null;
            // records of that phase with any other status are passed over.
            for (int i = this.Count, j = 0; j < i; j++)
            {
                FormApprove formApprove = this[j];
                if (null != formApprove)
                {
                    if (formApprove.PhaseId == p_strPhaseId)
                    {
                        if (formApprove.ApproveStatus == "D")
                        {
                            return formApprove;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 得到表单流程子类流程中的所有人员
        /// </summary>
        /// <returns></returns>
        internal FormApproveList GetApproveByPhase(string p_strPhaseId, bool p_bIncludeUnParsed)
        {
            // The new list holds the same FormApprove objects and leaves its FormKind and FormNo
            // at their defaults, so the methods that read those fields do not act on this form
            // when called on it.
            FormApproveList formApproveList = new FormApproveList();
            for (int i = this.Count, j = 0; j < i; j++)
            {
                FormApprove formApprove = this[j];
                if (null != formApprove)
                {
                    if (formApprove.PhaseId == p_strPhaseId)
                    {
                        // With p_bIncludeUnParsed true, every record of the phase is taken; with
                        // false, records in status D are left out.
                        if (p_bIncludeUnParsed)
                        {
                            formApproveList.Add(formApprove);
                            continue;
                        }
                        if(formApprove.ApproveStatus != "D")
                        {
                            formApproveList.Add(formApprove);
                        }
                    }
                }
            }
            return formApproveList;
        }

        /// <summary>
        /// 得到表单流程某一级别中所有人员
        /// </summary>
        /// <param name="p_intApproveSerial"></param>
        /// <returns></returns>
        public FormApproveList GetApproveBySerial(int p_intApproveSerial)
        {
            // Collects every record at exactly this serial, in list order; an unused serial gives
            // an empty list, not null.
            FormApproveList formApproveList = new FormApproveList();
            for (int i = this.Count, j = 0; j < i; j++)
            {
                FormApprove formApprove = this[j];
                if (null != formApprove)
                {
                    if (formApprove.ApproveSerial == p_intApproveSerial)
                    {
                        formApproveList.Add(formApprove);
                    }
                }
            }
            return formApproveList;
        }

        /// <summary>
        /// 得到流程中的第intIndex个人员 
        /// </summary>
        /// <param name="intIndex"></param>
        /// <returns></returns>
        public FormApprove Get(int intIndex)
        {
            // Positional access that follows the indexer's bounds rule, unlike Get(string), which
            // searches by id and returns null on a miss.
            return this[intIndex];
        }

        /// <summary>
        /// 在List里删除某个人
        /// </summary>
        /// <param name="p_objFormApprove"></param> 
        public void Remove(FormApprove p_objFormApprove)
        {
            // The level's head count is taken before removal, so a value of 1 means the removed
            // record was the only one at its serial.
            int intCountBySerial = GetCountBySerial(p_objFormApprove.ApproveSerial);
            // The record leaves the in-memory list before its own Remove is called; the serial
            // compared below is still read from that object.
            m_listFormApprove.Remove(p_objFormApprove);
            p_objFormApprove.Remove();
            int intFormApproveCount = this.Count;
            // When the removed record's level is now empty, every later serial drops by one to
            // close the gap: removing the single serial-2 record from 1, 2, 3, 3 leaves 1, 2, 2.
            // These shifts change the objects in memory only, because no UpdateFormApproveSerial
            // call is made here.
            if (intCountBySerial <= 1) 
            {
                for (int i = 0; i < intFormApproveCount; i++)
                {
                    FormApprove formApprove = this[i];
                    if (null != formApprove)
                    {
                        if (formApprove.ApproveSerial > p_objFormApprove.ApproveSerial)
                        {
                            formApprove.ApproveSerial = formApprove.ApproveSerial - 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 取得列表中的最后一个表单流程
        /// </summary>
        public FormApprove GetLastFormApprove()
        {
            // Returns the last record by list position, which is the highest level only while the
            // list stays ordered by serial; an empty list gives null.
            int intFormApproveCount = this.Count;
            if (intFormApproveCount == 0)
            {
                return null;
            }
            return this[intFormApproveCount - 1];
        }

        /// <summary>
        /// 得到FormApproveList某级人数.
        /// </summary>
        /// <param name="p_intSerial"></param>
        /// <returns></returns>
        public int GetCountBySerial(int p_intSerial)
        {
            // Counts records at exactly this serial; Remove uses it to tell whether a level
            // becomes empty.
            int intFormApproveCount = this.Count;
            int intCountBySerial = 0;
            for (int i = 0; i < intFormApproveCount; i++)
            {
                FormApprove formApprove = this[i];
                if (null != formApprove)
                {
                    if (formApprove.ApproveSerial == p_intSerial)
                    {
                        intCountBySerial++;
                    }
                }
            }
            return intCountBySerial;
        }

        /// <summary>
        /// 删除流程人员
        /// </summary>
        /// <param name="p_strFormApproveId"></param>
        public void DeleteFormApprove(string p_strFormApproveId)
        {
            // An unknown id is ignored; a found record goes through Remove, including its serial
            // shifting.
            FormApprove objInfo = Get(p_strFormApproveId);
            if (null == objInfo)
            {
                return;
            }
            Remove(objInfo);
        }

        /// <summary>
        /// 按审批级别插入FormApprove.
        /// 如果指定级别已经存在，则插入到该级别的第一个；
        /// 如果级别不存在，则插入到最后。
        /// </summary>
        /// <param name="p_objFormApprove"></param>
        /// <param name="p_boolChangeSerial"></param>
        public void AddBySerial(FormApprove p_objFormApprove, bool p_boolChangeSerial)
        {
            // Inserts before the first record whose serial is greater than or equal to the new
            // one, so the new record becomes the first of an existing level; if there is no such
            // record, it goes to the end. With p_boolChangeSerial true, every record from that
            // point on moves up one level and is saved: inserting serial 2 into 1, 2, 2, 3 gives
            // 1, new 2, 3, 3, 4. With false, it gives 1, new 2, 2, 2, 3.
            int intMark = 0;
            for (int i = 0; i < this.Count; i++)
            {
                FormApprove formApprove = this[i];
                if (null != formApprove)
                {
                    if (formApprove.ApproveSerial >= p_objFormApprove.ApproveSerial)
                    {
                        if (intMark == 0)
                        {
                            m_listFormApprove.Insert(i, p_objFormApprove);
                            intMark = 1;
                            // Steps over the inserted record, so the loop resumes after the record
                            // that was at i, which formApprove still holds; without this step that
                            // record would be visited again and raised twice.
                            i++;
                        }
                        if (intMark == 1)
                        {
                            if (p_boolChangeSerial == true)
                            {
                                formApprove.ApproveSerial = formApprove.ApproveSerial + 1;
                                formApprove.UpdateFormApproveSerial();
                            }
                        }
                    }
                }
            }
            // Inserting at Count is an append; it happens for an empty list or when every existing
            // serial is lower than the new one.
            if (intMark == 0)
            {
                m_listFormApprove.Insert(this.Count, p_objFormApprove);
            }
        }
        /// <summary>
        /// 按审批级别插入动态流程FormApprove.
        /// 如果指定级别已经存在，则插入到该级别的最后；
        /// 如果级别不存在，则插入到最后。
        /// </summary>
        /// <param name="p_objFormApprove"></param>
        /// <param name="p_boolChangeSerial"></param>
        public void AddDynamicApproverSerial(FormApprove p_objFormApprove, bool p_boolChangeSerial)
        {
            // Places the record where AddBySerial does, before the first record with a serial
            // greater than or equal to it, but raises serials differently when p_boolChangeSerial
            // is true. Each later record with a larger serial raises the record just before it,
            // and the final record is raised if its serial is at least the new one. Inserting
            // serial 2 into 1, 2, 3 gives 1, new 2, 3, 4.
            int intMark = 0;
            for (int i = 0; i < this.Count; i++)
            {
                FormApprove formApprove = this[i];
                if (null != formApprove)
                {
                    if (formApprove.ApproveSerial >= p_objFormApprove.ApproveSerial)
                    {
                        if (intMark == 0)
                        {
                            m_listFormApprove.Insert(i, p_objFormApprove);
                            intMark = 1;
                            i++;
                        }
                        if (intMark == 1)
                        {
                            if (p_boolChangeSerial == true)
                            {
                                if (formApprove.ApproveSerial > p_objFormApprove.ApproveSerial)
                                {
                                    if (i==this.Count-1)
                                    {
                                        formApprove.ApproveSerial = formApprove.ApproveSerial + 1;
                                        formApprove.UpdateFormApproveSerial();
                                    }
                                    // On the first match, this index points at the newly inserted
                                    // record itself, so a record placed before a higher level is
                                    // raised too: inserting 2 into 1, 3 gives 1, new 3, 4.
                                    FormApprove ApproveNow = this[i - 1];
                                    ApproveNow.ApproveSerial = ApproveNow.ApproveSerial + 1;
                                    ApproveNow.UpdateFormApproveSerial();
                                }
                                else if (formApprove.ApproveSerial == p_objFormApprove.ApproveSerial)
                                {
                                    if (i == this.Count - 1)
                                    {
                                        formApprove.ApproveSerial = formApprove.ApproveSerial + 1;
                                        formApprove.UpdateFormApproveSerial();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (intMark == 0)
            {
                m_listFormApprove.Insert(this.Count, p_objFormApprove);
            }
        }

        /// <summary>
        /// 调整指定流程签核人的签核顺序号
        /// </summary>
        /// <param name="p_objFormApprove"></param>
        public void AdjustApproveSerial(FormApprove p_objFormApprove)
        {
            // Only statuses change here: every record above the given serial that has status U is
            // moved to W and saved, except records whose ApproveValue contains "[M]". ApproveValue
            // is read only for records in status U and must not be null there; InstallData loads
            // it with an empty-string fallback.
            for (int i = 0; i < this.Count; i++)
            {
                FormApprove objApprover = this[i];
                if (null != objApprover)
                {
                    if (objApprover.ApproveSerial > p_objFormApprove.ApproveSerial)
                    {
                        if (objApprover.ApproveStatus == "U"
                            && objApprover.ApproveValue.Contains("[M]") == false)
                        {
                            objApprover.ApproveStatus = "W";
                            objApprover.UpdateFormApproveStatus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除该表单单据所有流程
        /// </summary>
        /// <returns></returns>
        public bool DeleteFormApprove()
        {            
            // Deletes the stored records for the current FormKind and FormNo and always returns
            // true; the in-memory list is not touched.
            new Zallaro.Flower.DataAccessLayer.Engine.FormApprove().DeleteFormApprove(m_strFormKind,m_intFormNo);
            return true;
        }
       
        /// <summary>
        /// 初始化流程(主要根据表单状态操作流程)
        /// </summary>
        /// <param name="p_initFormApproveType"></param>
        /// <returns></returns>
        public bool InitializeFormApprove(InitFormApproveType p_initFormApproveType)
        {
            // DeleteFormApprove deletes every stored approver and returns without reloading, so the in-memory
            // list keeps its old contents.
            if (InitFormApproveType.DeleteFormApprove == p_initFormApproveType)
            {
                return DeleteFormApprove();
            }
            // For KeepCompletedApprove, the three delete steps run in this order before reloading;
            // any other type goes straight to loading. InstallData appends to whatever the list
            // already holds.
            if (InitFormApproveType.KeepCompletedApprove == p_initFormApproveType)
            {
                DeleteNcApproveWork();
                DeleteManualApproveWork(false);
                DeleteAutoPassApproveWork();
            }

            return InstallData(m_strFormKind, m_intFormNo);
        }

        /// <summary>
        /// 判断表单流程中是否有审批人.用来判断表单是正在审批还是审批完成.
        /// </summary>
        /// <returns></returns>
        public bool CheckValidApprover()
        {
            // Returns true as soon as one record has status W, U or D; an empty list, or one whose
            // records are all in other statuses, gives false.
            for (int i = 0; i < this.Count; i++)
            {
                FormApprove recorder = this[i];
                if (null != recorder)
                {
                    if (recorder.ApproveStatus == "W" || recorder.ApproveStatus == "U"
                            || recorder.ApproveStatus == "D")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 删除NC系统审批中产生的流程，根据【NC单号:FormKind+FormNo'_'】
        /// </summary>
        /// <returns></returns>
        public bool DeleteNcApproveWork()
        {
            // Each delete helper builds its own data-access object, acts on the current FormKind
            // and FormNo, and returns true whatever the data layer did; the in-memory list is left
            // as it is.
            new Zallaro.Flower.DataAccessLayer.Engine.FormApprove().DeleteNCApproveWork(m_strFormKind, m_intFormNo);
            return true;
        }

        /// <summary>
        /// 彻底删除表单单据人工进行的那部分签核流程（保留自动签署），根据【NC单号:FormKind+FormNo'_'】
        /// </summary>
        /// <returns></returns>
        internal bool DeleteManualApproveWork(bool p_bDeleteAll)
        {
            // p_bDeleteAll is passed straight to the data layer; InitializeFormApprove calls this
            // with false.
            new Zallaro.Flower.DataAccessLayer.Engine.FormApprove().DeleteManualApproveWork(m_strFormKind, m_intFormNo,p_bDeleteAll);
            return true;
        }

        /// <summary>
        /// 彻底删除表单单据系统（自动）签署的那部分签核流程，根据【NC单号:FormKind+FormNo'_'】
        /// </summary>
        /// <returns></returns>
        internal bool DeleteAutoPassApproveWork()
        {
            new Zallaro.Flower.DataAccessLayer.Engine.FormApprove().DeleteAutoPassApproveWork(m_strFormKind, m_intFormNo);
            return true;
        }


        /// <summary>
        ///重新加载
        /// </summary>
        /// <returns></returns>
        internal bool Reload()
        {
            // Clearing first keeps InstallData from appending a second copy of every record; true
            // is returned even when InstallData reports false.
            m_listFormApprove.Clear();

            InstallData(m_strFormKind, m_intFormNo);
            return true;
        }
    }
}
