/*
 * Carries the settings of one phase in a form's approval flow: identity, type, completion type,
 * order, flag strings, the phase rules and the rules for adding approvers. It has no behaviour of
 * its own. Other code sets and reads every value, and nothing is loaded or saved here.
 */
namespace  Zallaro.Flower.FormEngine.DataAccess
{
	/// <summary>
	/// FormPhase 的摘要说明。
	/// </summary>
	public class FormPhase
	{
		private string m_strMuid;
		private string m_strPhaseId;
		private string m_strPhaseType;
		private string m_strCompleteType;
		/// <summary>
		/// Zero until set, and the class does not check that sequence numbers are unique or
		/// ordered.
		/// </summary>
		private int m_intSequenceNo;
		/// <summary>
		/// The flag fields from here on are plain strings, and the class neither checks nor
		/// converts their values.
		/// </summary>
		private string m_strIsDynamic;
		/// <summary>
		/// Null until assigned, because nothing here creates the list, so readers have to check for
		/// null.
		/// </summary>
		private PhaseRuleList m_listPhaseRule;
		private string m_strPhaseName;
		private string m_strAgentAutoApprove;
		private string m_strParseConditionOnSend;
		private string m_IsFilterApplicant;
        private string m_IsCCMail;

        /// <summary>
        /// Unlike RuleList, this uses a generic list directly, and it is also null until assigned.
        /// </summary>
        private System.Collections.Generic.IList<AddApproverRule> m_AddApproverRule; 

		public string Muid
		{
			get
			{
				return this.m_strMuid;
			}
			set
			{
				if (this.m_strMuid != value)
				{
					this.m_strMuid = value ;
				}
			}
		}

		public string PhaseId
		{
			get
			{
				return this.m_strPhaseId;
			}
			set
			{
				if (this.m_strPhaseId != value)
				{
					this.m_strPhaseId = value ;
				}
			}
		}
		public string PhaseType
		{
			get
			{
				return this.m_strPhaseType;
			}
			set
			{
				if (this.m_strPhaseType != value)
				{
					this.m_strPhaseType = value ;
				}
			}
		}
		public PhaseRuleList RuleList
		{
			get
			{
				return this.m_listPhaseRule;
			}
			set
			{
				m_listPhaseRule = value;
			}
		}
		public int SequenceNo
		{
			get
			{
				return this.m_intSequenceNo;
			}
			set
			{
				if (this.m_intSequenceNo != value)
				{
					this.m_intSequenceNo = value;
				}
			}
		}

		public string IsDynamic
		{
			get
			{
				return this.m_strIsDynamic;
			}
			set
			{
				m_strIsDynamic = value;
			}
		}

		public string Completetype
		{
			get
			{
				return this.m_strCompleteType;
			}
			set
			{
				if (this.m_strCompleteType != value)
				{
					this.m_strCompleteType = value ;
				}
			}
		}
		

		public string PhaseName
		{
			get
			{
				return this.m_strPhaseName;
			}
			set
			{
				m_strPhaseName = value;
			}
		}

		public string AllowAgentAutoApprove
		{
			get
			{
				return this.m_strAgentAutoApprove;
			}
			set
			{
				m_strAgentAutoApprove = value;
			}
		}

		/// <summary>
		/// 发送时条件表达式
		/// </summary>
		/// <value></value>
		public string ParseConditionOnSend
		{
			get
			{
				return this.m_strParseConditionOnSend;
			}
			set
			{
				this.m_strParseConditionOnSend = value;
			}
			
		}

		public string IsFilterApplicant
		{
			get
			{
				return this.m_IsFilterApplicant;
			}
			set
			{
				this.m_IsFilterApplicant = value;
			}
		}
         
        /// <summary>
        /// Phase是否抄送邮件 Y:抄送 N:不抄送
        /// </summary>
        public string IsCCMail
        {
            get
            {
                return this.m_IsCCMail;
            }
            set
            {
                if (this.m_IsCCMail != value)
                {
                    this.m_IsCCMail = value;
                }
            }
        }

        /// <summary>
        /// 增加审批者规则
        /// </summary>
        public System.Collections.Generic.IList<AddApproverRule> AddApproverRule
        {
            get
            {
                return this.m_AddApproverRule;
            }
            set
            {
                this.m_AddApproverRule = value;
            }
        }

        /// <summary>
        /// Leaves every reference field null and SequenceNo at zero.
        /// </summary>
        public FormPhase()
		{
		}
	}
}
