/*
 * Maps a mode kind string to the FMModel subclass that resolves approvers for that mode,
 * constructing it with the form kind and form number. Matching is exact and case-sensitive. An
 * unknown or null kind returns null, so callers must check the result. RELATION maps to
 * MDFormPerson, the same class MDLevel uses to find its source person.
 */
using Zallaro.Flower.UtilityShell;
using Zallaro.Flower.SystemFramework;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	/// <summary>
	/// 审批者模式的工厂.
	/// </summary>
	public class ModelFactory
	{
		/// <summary>
		/// CreateModel is static, so no instance is needed to use it.
		/// </summary>
		public ModelFactory(){}

		/// <summary>
		/// 创建不同的审批者模式.
		/// </summary>
		/// <param name="p_strFormKind">表单种类.</param>
		/// <param name="p_intFormNo">表单特征值.</param>
		/// <param name="p_strModelKind">模式种类.</param>
		/// <returns>一个FMModel.</returns>
		public static FMModel CreateModel(string p_strFormKind, int p_intFormNo, string p_strModelKind)
		{		
			switch(p_strModelKind)
			{
				case "LEVEL" :
					return new MDLevel(p_strFormKind, p_intFormNo);
				case "FIELD":
					return new MDField(p_strFormKind, p_intFormNo);
				case "ORG":
					return new MDOrg(p_strFormKind, p_intFormNo);
				case "AMOUNT":
					return new MDAmount(p_strFormKind, p_intFormNo);
				case "RELATION":
					return new MDFormPerson(p_strFormKind, p_intFormNo);
				case "PROCEDURE":
					return new MDProcedure(p_strFormKind, p_intFormNo);
				case "APPTABLE":
					return new MDAppTable(p_strFormKind, p_intFormNo);
				case "ROLE":
					return new MDRole(p_strFormKind, p_intFormNo);
				case "WS":
					return new MDWebService(p_strFormKind, p_intFormNo);
				case "DEPTMANAGER":
					return new MDDeptManager(p_strFormKind, p_intFormNo);
				case "DEPTLEVEL":
					return new MDDeptLevel(p_strFormKind, p_intFormNo);
				case "PROJECTLEVEL":
					return new MDProjectLevel(p_strFormKind, p_intFormNo);
				default:
					return null;
			}
		}
	}
}
