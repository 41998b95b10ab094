/*
 * Counts the votes of one voting phase for a form and decides when the vote is over and which way
 * it went. The constructor loads the phase's vote settings. After FormNo is set,
 * VoteInfoLoadByFormNo reads the phase's approval rows to find the current round's size and
 * counts. VoteApprove then adds one vote, sets Approve_VoteResult, reloads the counts, marks the
 * round's values as counted and writes the rows back. VoteApproveAll and PhaseBeginSerial carry
 * the loaded round between these steps.
 */
using System;
using System.Data;
using Zallaro.Flower.Model;
using Zallaro.Flower.DataAccessLayer;
using Zallaro.Flower.DataAccessLayer.Admin;
using Zallaro.Flower.DataAccessLayer.Engine;

namespace Zallaro.Flower.FormEngine.DataAccess
{
    /// <summary>
    /// 阶段投票处理类
    /// 实体类继承了Benq.Flower.Model.PhaseVoteInfo
    /// </summary>
    public class PhaseVote : PhaseVoteInfo
    {
        /// <summary>
        /// Reads and writes the vote approval rows of the phase.
        /// </summary>
        Zallaro.Flower.DataAccessLayer.Engine.FormApprove m_FormApproveDal;


        /// <summary>
        /// Holds every approval row of this phase for the form as last loaded; VoteApprove edits it
        /// in place and saves it.
        /// </summary>
        DataTable VoteApproveAll = new DataTable();
        /// <summary>
        /// 本次阶段投票，在一个阶段中的开始位置
        /// </summary>
        int PhaseBeginSerial = 0;

        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="formKind"></param>
        /// <param name="phaseID"></param>
        public PhaseVote(string formKind,string phaseID)
            : base(formKind,phaseID)
        {
            m_FormApproveDal = new Zallaro.Flower.DataAccessLayer.Engine.FormApprove();
            this.FormKind = formKind;
            this.FormPhaseID = phaseID;
            // Runs after FormKind and FormPhaseID are set; the counters below are assigned
            // afterwards, so they do not depend on the settings row.
            LoadVoteModel();

            // Until LoadCurrentVoteInfo replaces it, this ceiling keeps CurrentVoteCount below
            // MaxVoteCount, so VoteApprove can only finish early through the AUTO rule.
            this.MaxVoteCount = 9999999;//最大投数
            this.CurrentVoteCount = 0;
            this.CurrentVoteFlagCount = 0;
            // With FormNo 0, VoteInfoLoadByFormNo and LoadCurrentVoteInfo do nothing, so a
            // positive FormNo must be set before the vote state is loaded.
            this.FormNo = 0;
        }
        #endregion
        #region LoadModel加载Model数据
        /// <summary>
        /// 加载模型数据
        /// </summary>
        private void LoadVoteModel()
        {
            DataTable dataTable = DbHandler.LoadPhaseAdvance(this.FormPhaseID).Tables[0];
            // With no settings row, the vote fields keep their defaults.
            if (dataTable.Rows.Count > 0)
            {
                DataRow dr = dataTable.Rows[0];
                // The stored text is upper-cased and must match a VoteCompleteType member name, or
                // Enum.Parse throws.
                this.Vote_CompleteType = (VoteCompleteType)Enum.Parse(typeof(VoteCompleteType), dr["VOTE_COMPLETE_TYPE"].ToString().ToUpper());
                this.Vote_Type = (VoteType)int.Parse(dr["COMPLETE_VOTE_TYPE"].ToString());
                // Example: AGREE_NUMBER 3 and REJECT_NUMBER 0 give EndVoteCount 3, Vote_Flag AGREE
                // and Vote_Result_True TRUE; AGREE_NUMBER 0 and REJECT_NUMBER 2 give 2, REJECT and
                // FALSE, so reaching two rejections yields FALSE.
                this.EndVoteCount = int.Parse(dr["AGREE_NUMBER"].ToString()) + int.Parse(dr["REJECT_NUMBER"].ToString());
                this.Vote_Flag = int.Parse(dr["AGREE_NUMBER"].ToString()) > 0 ? VoteFlag.AGREE : VoteFlag.REJECT;
                this.Vote_Result_True = int.Parse(dr["AGREE_NUMBER"].ToString()) > 0 ? VoteResult.TRUE : VoteResult.FALSE;
                // Always the opposite of Vote_Result_True; used when a finished round falls short
                // of EndVoteCount.
                this.Vote_Result_False = (this.Vote_Result_True == VoteResult.FALSE) ? VoteResult.TRUE : VoteResult.FALSE;
                this.Approve_VoteResult = VoteResult.NOTFINISHED;
            }
        }
        #endregion
        #region VoteInfoLoadByFormNo
        /// <summary>
        /// 按表单号加载当前投票信息
        /// </summary>
        public void VoteInfoLoadByFormNo()
        {
            if (this.FormNo > 0)
            {
                LoadCurrentVoteInfo();
                // For rate voting, EndVoteCount is a percentage of the round size, rounded up.
                // Example: 60 with MaxVoteCount 7 gives ceiling(420 / 100) = 5 votes.
                if (this.Vote_Type == VoteType.RATE)
                {
                    this.EndVoteCount = int.Parse(Math.Ceiling((decimal)this.EndVoteCount * this.MaxVoteCount / 100).ToString());
                }
            }
        }
        #endregion

        #region LoadCurrentVoteInfo当前信息
        /// <summary>
        /// 当前信息
        /// </summary>
        private void LoadCurrentVoteInfo()
        {
            if (this.FormNo > 0)
            {
                // Rows are taken to be in ascending APP_SERIAL order, since the last row supplies
                // the highest serial.
                VoteApproveAll = m_FormApproveDal.GetVoteApprove(this.FormKind, this.FormNo.ToString(), this.FormPhaseID).Tables[0];
                int RecordCount = VoteApproveAll.Rows.Count;
                int MaxSerial = int.Parse(VoteApproveAll.Rows[RecordCount - 1]["APP_SERIAL"].ToString());
                // The result row's serial is one past the highest existing serial.
                this.VoteResultAppSerial = MaxSerial + 1;

                //本次投票阶段的开始位置
                int j = RecordCount - 1;
                // The current round is the run of serials that walks back from the highest with no
                // gap larger than one. Example: serials 1, 2, 5, 6, 6, 7 stop at the step from 5
                // to 2, so PhaseBeginSerial is 5.
                for (; j >= 0; j--)
                {
                    if (MaxSerial - int.Parse(VoteApproveAll.Rows[j]["APP_SERIAL"].ToString()) > 1)
                    {
                        break;
                    }
                    else
                    {
                        MaxSerial = int.Parse(VoteApproveAll.Rows[j]["APP_SERIAL"].ToString());
                    }
                }
                PhaseBeginSerial = MaxSerial;
                // Continuing the example, four rows have APP_SERIAL of 5 or more, so MaxVoteCount
                // is 4; CurrentVoteCount counts those rows with APP_STATUS "A".
                this.MaxVoteCount = VoteApproveAll.Select(String.Format(" APP_SERIAL>={0}", PhaseBeginSerial.ToString())).Length;//最大投数量
                this.CurrentVoteCount = VoteApproveAll.Select(String.Format(" APP_SERIAL>={0} AND APP_STATUS='{1}' ", PhaseBeginSerial.ToString(), "A")).Length;//当前投票人数
                string sqlFlag=String.Empty;
                // Only values already marked as counted ("VY" or "VN") match, so a vote enters
                // CurrentVoteFlagCount once VoteApprove has marked it.
                if (this.Vote_Flag == VoteFlag.AGREE)
                {
                    sqlFlag = String.Format(" APP_VALUE='{1}'  AND APP_SERIAL>={0}", PhaseBeginSerial.ToString(), "VY");
                }
                if (this.Vote_Flag == VoteFlag.REJECT)
                {
                    sqlFlag = String.Format(" APP_VALUE='{1}'  AND APP_SERIAL>={0}", PhaseBeginSerial.ToString(), "VN");
                }
                this.CurrentVoteFlagCount = VoteApproveAll.Select(sqlFlag).Length;//当前符合投票标志的人数
            }
        }
        #endregion

        #region 投票
        /// <summary>
        /// 投票
        /// </summary>
        public void VoteApprove(FormApprove currentFormApprove)
        {
            // The counters are raised in memory for the vote being cast, because its value is
            // still "Y" or "NP" and is not yet among the marked rows.
            this.CurrentVoteCount = this.CurrentVoteCount + 1;//设置当前投票数
            VoteResult curVoteResult = VoteResult.NOTFINISHED;
            VoteFlag curVoteFlag = VoteFlag.NOTVOTE;
            // Only "Y" and "NP" are votes for or against; any other value adds to CurrentVoteCount
            // but never to CurrentVoteFlagCount.
            switch (currentFormApprove.ApproveValue)
            {
                case "Y":
                    curVoteFlag = VoteFlag.AGREE;
                    break;
                case "NP":
                    curVoteFlag = VoteFlag.REJECT;
                    break;
                default:
                    curVoteFlag = VoteFlag.NOTVOTE;
                    break;
            }
            if (curVoteFlag == Vote_Flag)
            {
                this.CurrentVoteFlagCount = this.CurrentVoteFlagCount + 1; //符合投票标志的数量加1
            }
            //开始计算是否已经结束投票

            if (this.Vote_CompleteType == VoteCompleteType.AUTO)
            {
                // AUTO can finish before everyone has voted. Example: MaxVoteCount 5, EndVoteCount
                // 3, counting agrees: the third "Y" ends the round with Vote_Result_True at vote 3
                // of 5.
                if (this.CurrentVoteCount < this.MaxVoteCount)
                {
                    if (this.CurrentVoteFlagCount < this.EndVoteCount)
                        curVoteResult = VoteResult.NOTFINISHED;
                    else
                        curVoteResult = this.Vote_Result_True;
                }
                else
                {
                    // At the last vote, falling short of EndVoteCount gives Vote_Result_False.
                    if (this.CurrentVoteFlagCount < this.EndVoteCount)
                        curVoteResult = this.Vote_Result_False;
                    else
                        curVoteResult = this.Vote_Result_True;
                }
            }
            else
            {
                // Other completion types always wait for all MaxVoteCount votes before comparing
                // with EndVoteCount.
                if (this.CurrentVoteCount < this.MaxVoteCount)
                {
                    curVoteResult = VoteResult.NOTFINISHED;
                }
                else
                {
                    if (this.CurrentVoteFlagCount < this.EndVoteCount)
                        curVoteResult = this.Vote_Result_False;
                    else
                        curVoteResult = this.Vote_Result_True;
                }
            }
            //投票结束
            this.Approve_VoteResult = curVoteResult;
            //投票结果更新
            LoadCurrentVoteInfo();

            #region 把已投票记录的投票值改为已计票
            // The reload just before this refreshes VoteApproveAll and PhaseBeginSerial and
            // replaces the counters, while Approve_VoteResult keeps the value just computed. Round
            // rows with "NP", "Y" or "P" are then marked "VN", "VY" or "VP"; rows with other
            // values stay as they are.
            DataRow[] drs = VoteApproveAll.Select(String.Format(" APP_SERIAL>={0}", PhaseBeginSerial.ToString()));
            foreach (DataRow dr in drs)
            {
                switch (dr["APP_VALUE"].ToString())
                {
                    case "NP":
                        dr["APP_VALUE"] = "VN";
                        break;
                    case "Y":
                        dr["APP_VALUE"] = "VY";
                        break;
                    case "P":
                        dr["APP_VALUE"] = "VP";
                        break;
                    default:
                        continue;
                }
            }
            #endregion

            // Writes the whole edited table back for this form and phase.
            m_FormApproveDal.UpdateVoteApprove(VoteApproveAll, this.FormKind, this.FormNo.ToString(), this.FormPhaseID);//更新

        }
        #endregion
    }
}
