namespace Zallaro.Flower.FormEngine.CommonBase
{
    /// <summary>
    /// 定义引擎事件
    /// </summary>
    public class FormEngineEvent
    {
        /// <summary>
        /// The event IDs are plain ints shared by every observer, and observers compare them by
        /// value.
        /// </summary>
        public FormEngineEvent()
        { 
        }

        
        /// <summary>
        /// 表单引擎初始化表单头
        /// </summary>
        public static int EVENT_FM_INITIALIZE_FORM = 0;

        /// <summary>
        /// 表单引擎开始执行阶段
        /// </summary>
        public static int EVENT_FM_PHASE_START = 1;

        /// <summary>
        /// 表单引擎执行阶段
        /// </summary>
        public static int EVENT_FM_PHASE_RUN = 2;

        /// <summary>
        /// 表单引擎指派审核人
        /// </summary>
        public static int EVENT_FM_ASSIGN_APPROVER = 3;

        /// <summary>
        /// 表单引擎初始化完成
        /// </summary>
        public static int EVENT_FM_INITIALIZE_FINISH = 4;

        /// <summary>
        /// 表单引擎每个审核人开始审核
        /// </summary>
        public static int EVENT_FM_APPROVE_START = 5;

        /// <summary>
        /// 表单引擎每个审核人审核结束
        /// </summary>
        public static int EVENT_FM_APPROVE_FINISH = 6;

        /// <summary>
        /// 表单引擎结束当前阶段
        /// </summary>
        public static int EVENT_FM_PHASE_FINISH = 7;

        /// <summary>
        /// 表单引擎审核时状态改变事件
        /// </summary>
        public static int EVENT_FM_FORMSTATUS_CHANGE = 8;

        /// <summary>
        /// 表单引擎审核结束事件
        /// </summary>
        public static int EVENT_FM_FORM_FINISH = 9;

        /// <summary>
        /// 表单引擎生命周期管理事件
        /// </summary>
        public static int EVENT_FM_LIFECYCLE_CHANGE = 10;

        /// <summary>
        /// 激活审核节点事件
        /// </summary>
        public static int EVENT_FM_APPROVE_ACTIVE = 11;

        /// <summary>
        /// 无审核记录可激活事件
        /// </summary>
        public static int EVENT_FM_NO_RECORD_APPROVE_TO_ACTIVE = 12;

        /// <summary>
        /// 某一个审核人拒绝
        /// </summary>
        public static int EVENT_FM_APPROVER_REJECT = 13;

        /// <summary>
        /// 处理者拒接
        /// </summary>
        public static int EVENT_FM_DEALER_REFUSE = 14;

        /// <summary>
        /// 审核者审核结果改变,指审核者重新修改已审批的结果
        /// </summary>
        public static int EVENT_FM_APPROVER_VALUE_CHANGE = 15;

        // 当动态解析阶段配置完成可解析时,遇到解析无效时触发此事件
        /// <summary>
        /// 动态阶段解析异常
        /// </summary>
        public static int EVENT_FM_DYNAMIC_PHASE_ERROR = 16;

        /// <summary>
        /// 修正审核结果
        /// </summary>
        public static int EVENT_FM_MODIFY_APPROVE = 17;

        /// <summary>
        /// 表单状态变化通知
        /// 待审核
        /// </summary>
        public static int EVENT_FORM_STATUS_WAITING_APPROVE = 18;

        /// <summary>
        /// 表单状态变化通知
        /// 审批中
        /// </summary>
        public static int EVENT_FORM_STATUS_UNDER_APPROVE = 19;

        /// <summary>
        /// 表单状态变化通知
        /// 召回
        /// </summary>
        public static int EVENT_FORM_STATUS_RECALL = 20;

        /// <summary>
        /// 表单状态变化通知
        /// 已拒绝
        /// </summary>
        public static int EVENT_FORM_STATUS_REJECTED = 21;

        /// <summary>
        /// 表单状态变化通知
        /// 处理完成
        /// </summary>
        public static int EVENT_FORM_STATUS_ACCOMPLISH_PROCESS = 22;

        /// <summary>
        /// 表单状态变化通知
        /// 暂存
        /// </summary>
        public static int EVENT_FORM_STATUS_SAVE = 23;

        /// <summary>
        /// 子流程撤销
        /// </summary>
        public static int EVENT_SUBFLOW_WITHDRAW = 26;

        /// <summary>
        /// 子流程撤回
        /// </summary>
        public static int EVENT_SUBFLOW_REJECT = 24;

        /// <summary>
        /// 子流程汇合
        /// </summary>
        public static int EVENT_SUBFLOW_JOIN = 25;
    }
}
