/*
 * Defines the rule types a phase holds. PhaseRule links a condition and an actor with an
 * expression, a result flag and a serial, and AddApproverRule describes an approver added before
 * or after another. PhaseRuleList and AddApproverRuleList are typed wrappers over an ArrayList
 * that only support adding, counting and reading by index.
 */
using System.Collections;

namespace Zallaro.Flower.FormEngine.DataAccess
{
	/// <summary>
	/// PhaseRule 的摘要说明。
	/// </summary>
	public class PhaseRule
	{
		private string m_strConditionId;
		private string m_strActorId;
		private string m_strConditionExpress;
		private int m_intSerial;
		/// <summary>
		/// Starts true, so a rule counts as true until something sets it false.
		/// </summary>
		private bool m_boolConditionValue = true;

		public PhaseRule()
		{
		}

		public string Condition
		{
			get
			{
				return m_strConditionId;
			}
			set
			{
				if(m_strConditionId != value)
				{
					m_strConditionId = value;
				}
			}
		}
		public string Actor
		{
			get
			{
				return m_strActorId;
			}
			set
			{
				if(m_strActorId != value)
				{
					m_strActorId = value;
				}
			}
		}

		/// <summary>
		/// 审批条件(真则触发,假不触发)
		/// </summary>
		public bool ConditionValue
		{
			get
			{
				return m_boolConditionValue;
			}
			set
			{
				if(m_boolConditionValue != value)
				{
					m_boolConditionValue = value;
				}
			}
		}
		/// <summary>
		/// 计算值为真的条件表达式
		/// </summary>
		public string ConditionExpress
		{
			get
			{
				return m_strConditionExpress;
			}
			set
			{
				if( m_strConditionExpress != value)
				{
					m_strConditionExpress = value;
				}
			}
		}

		/// <summary>
		/// Assigned without comparison, unlike the other setters here, and no uniqueness is
		/// checked.
		/// </summary>
		public int RuleSerial
		{
			get
			{
				return m_intSerial;
			}
			set
			{
				m_intSerial = value;
			}
		}

	}

    /// <summary>
    /// 增加审批者规则
    /// </summary>
    public class AddApproverRule
    {
        /// <summary>
        /// 参照人
        /// </summary>
        public string BaseEmpId { get; set; }
        /// <summary>
        /// 新增人
        /// </summary>
        public string AddedEmpId { get; set; }
        /// <summary>
        /// 角色
        /// </summary>
        public string RoleName { get; set; }
        /// <summary>
        /// 规则序号
        /// </summary>
        public int RuleSerial { get; set; }
        /// <summary>  
        /// 新增人位置({0:前，1：后})
        /// </summary>
        public int AddPosition { get; set; }
    }


	/// <summary>
	/// PhaseRuleList 的摘要说明。
	/// </summary>
	public class PhaseRuleList
	{
		/// <summary>
		/// Created in the constructor, so Count and Add work on a fresh list; entries are never
		/// removed.
		/// </summary>
		private ArrayList m_listPhaseRule ;


		public PhaseRuleList()
		{
			m_listPhaseRule = new ArrayList();
		}
		public int Count
		{
			get{return m_listPhaseRule.Count;}
		}
		/// <summary>
		/// Accepts null and duplicate rules as given.
		/// </summary>
		public void Add(PhaseRule p_objPhaseRule)
		{
			m_listPhaseRule.Add(p_objPhaseRule);
		}
		/// <summary>
		/// The item is cast on read, and an index outside 0 to Count-1 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public PhaseRule this[int p_intIndex]
		{
			get{return (PhaseRule)m_listPhaseRule[p_intIndex];}
		}

	}

    /// <summary>
    /// 增加审批者规则集合
    /// </summary>
    public class AddApproverRuleList
    {
        private ArrayList m_listAddApproverRule;


        public AddApproverRuleList()
        {
            this.m_listAddApproverRule = new ArrayList();
        }
        public int Count
        {
            get { return this.m_listAddApproverRule.Count; }
        }
        public void Add(AddApproverRule p_addApproverRule)
        {
            this.m_listAddApproverRule.Add(p_addApproverRule);
        }
        /// <summary>
        /// Like the PhaseRuleList indexer, this casts on read and throws
        /// ArgumentOutOfRangeException for an index outside 0 to Count-1.
        /// </summary>
        public AddApproverRule this[int p_intIndex]
        {
            get { return (AddApproverRule)this.m_listAddApproverRule[p_intIndex]; }
        }

    }

    
}
