/*
 * Records a condition's phase, its id and its boolean result. MiniConditionLength reports the size
 * of an inner list that both constructors create empty.
 */
using System.Collections;

namespace Zallaro.Flower.FMCondition
{
	/// <summary>
	/// Summary description for FormCondition.
	/// </summary>
	public class FormCondition
	{
		/// <summary>
		/// Set only by the two-argument constructor; the parameterless one leaves both ids null.
		/// </summary>
		private string m_strPhaseId;
		private string m_strConditionId;
		private bool m_boolConditionValue;
		private ArrayList m_listMiniCondition;

		public bool ConditionValue
		{
			get{ return m_boolConditionValue;}
			set{ m_boolConditionValue = value;}
		}

		public int MiniConditionLength
		{
			get{ return m_listMiniCondition.Count;}
		}

		public FormCondition()
		{
			m_listMiniCondition = new ArrayList();
		}

		public FormCondition(string p_strPhaseId,string p_strConditionId)
		{
			m_strPhaseId = p_strPhaseId;
			m_strConditionId = p_strConditionId;
			m_listMiniCondition = new ArrayList();
		}
	}
}
