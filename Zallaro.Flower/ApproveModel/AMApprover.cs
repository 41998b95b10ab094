/*
 * Extends the database-loaded employee record with the level name, sequence and level number that
 * place it in an approval chain.
 */
namespace Zallaro.Flower.ApproveModel
{
	public class AMApprover : AMEmployee
	{
		private string m_strLevelName;
		private int m_intSequence;
		private int m_intLevelNumber;

		/// <summary>
		/// Construction runs the base database lookup and throws unless exactly one row matches.
		/// </summary>
		public AMApprover(string p_strEmpID, string p_strEmpType):
			base(p_strEmpID, p_strEmpType)
		{

		}

		public string LevelName
		{
			set
			{
                m_strLevelName = value;
			}
			get
			{
				return m_strLevelName;
			}
		}
		public int Sequence
		{
			set
			{
				// Negative values are clamped, so setting -3 reads back as 0; LevelNumber below
				// does the same.
				if (value < 0)
				{
					m_intSequence = 0;
				}
                else
                {
                    m_intSequence = value;
                }
			}
			get
			{
				return m_intSequence;
			}
		}
		public int LevelNumber
		{
			set
			{
				if (value < 0)
				{
					m_intLevelNumber = 0;
				}
                else
                {
                    m_intLevelNumber = value;
                }
			}
			get
			{
				return m_intLevelNumber;
			}
		}

	}
}
