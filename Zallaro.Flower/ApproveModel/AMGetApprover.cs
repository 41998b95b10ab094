/*
 * Turns approver lists that the data-access Model returns as delimited strings into lists of
 * AMApprover objects. Each overload forwards its arguments to a matching Model.GetApprover
 * overload, filling any extra parameters with fixed defaults, then runs the same parsing: an empty
 * string gives an empty list, otherwise entries split on ';' and each entry on ',' into employee
 * id, sequence and level name. Every entry builds an AMApprover, which loads that employee from
 * the database, so a list of n approvers costs n lookups and fails on the first id that does not
 * resolve to exactly one row.
 */
using System;
using System.Collections;

using Zallaro.Flower.DataAccessLayer.ApproveModel;

namespace Zallaro.Flower.ApproveModel
{
	using Model = Zallaro.Flower.DataAccessLayer.ApproveModel.Model;

	public class AMGetApprover
	{
		public AMGetApprover()
		{
		}

		/// <summary>
		/// Behaves as the next overload called with an empty filterType, absoluteMaxLevel of -1 and
		/// no culture code.
		/// </summary>
		public static IList GetApprover(string applyerId, string formKind, int minLevelNum, int maxLevelNum, bool isAbsoluteLevel, bool isApplyer, string isUpgrade, string matrixModelType, int formNo)
		{
			Model approverModel = new Model();
			string strResult;

			strResult = approverModel.GetApprover(applyerId, formKind, minLevelNum, maxLevelNum, isAbsoluteLevel, isApplyer, isUpgrade, matrixModelType, formNo, "", -1, null);

			ArrayList results = new ArrayList();

			if (strResult == "")
			{
				return results;
			}

			// Example: "E1,1,Manager;E2,2,Director" yields two approvers in that order, E1 with
			// Sequence 1 and E2 with Sequence 2. Each entry needs at least three comma-separated
			// fields, or indexing fields[1] or fields[2] throws; extra fields are ignored.
			string[] approves = strResult.Split(';');
			string[] fields;
			AMApprover info;
			foreach (string approve in approves)
			{
				fields = approve.Split(',');
				// The empty type is stored as EmpType, and LevelNumber is never set here, so it
				// stays 0.
				info = new AMApprover(fields[0], "");
				// Convert.ToInt32 throws FormatException on a non-numeric sequence; a negative one
				// is clamped to 0 by the setter.
				info.Sequence = Convert.ToInt32(fields[1]);
				info.LevelName = fields[2];
				results.Add(info);
			}
			return results;
		}
		public static IList GetApprover(string applyerId, string formKind, int minLevelNum, int maxLevelNum, bool isAbsoluteLevel, bool isApplyer, string isUpgrade, string matrixModelType, int formNo, string filterType, int absoluteMaxLevel, string cultureCode = null)
		{
			Model approverModel = new Model();
			string strResult;

			strResult = approverModel.GetApprover(applyerId, formKind, minLevelNum, maxLevelNum, isAbsoluteLevel, isApplyer, isUpgrade, matrixModelType, formNo, filterType, absoluteMaxLevel, cultureCode);

			ArrayList results = new ArrayList();

			if (strResult == "")
			{
				return results;
			}

			string[] approves = strResult.Split(';');
			string[] fields;
			AMApprover info;
			foreach (string approve in approves)
			{
				fields = approve.Split(',');
				info = new AMApprover(fields[0], "");
				info.Sequence = Convert.ToInt32(fields[1]);
				info.LevelName = fields[2];
				results.Add(info);
			}
			return results;
		}
		/// <summary>
		/// Behaves as the next overload called with maxLevel -1 and null matrixModelType and
		/// cultureCode.
		/// </summary>
		public static IList GetApprover(string deptId, int formLevel, int toLevel, string isUpSearch, string filterType)
		{
			Model approverModel = new Model();
			string strResult;

		strResult = approverModel.GetApprover(deptId, formLevel, toLevel, isUpSearch, -1, filterType, null, null);

		ArrayList results = new ArrayList();

		if (strResult == "")
		{
			return results;
		}

			string[] approves = strResult.Split(';');
			string[] fields;
			AMApprover info;
			foreach (string approve in approves)
			{
				fields = approve.Split(',');
				info = new AMApprover(fields[0], "");
				info.Sequence = Convert.ToInt32(fields[1]);
				info.LevelName = fields[2];
				results.Add(info);
			}
			return results;
		}
		public static IList GetApprover(string deptId, int formLevel, int toLevel, string isUpSearch, int maxLevel, string filterType, string matrixModelType = null, string cultureCode = null)
		{
		Model approverModel = new Model();
		string strResult;

		strResult = approverModel.GetApprover(deptId, formLevel, toLevel, isUpSearch, maxLevel, filterType, matrixModelType, cultureCode);

		ArrayList results = new ArrayList();

		if (strResult == "")
		{
			return results;
		}

			string[] approves = strResult.Split(';');
			string[] fields;
			AMApprover info;
			foreach (string approve in approves)
			{
				fields = approve.Split(',');
				info = new AMApprover(fields[0], "");
				info.Sequence = Convert.ToInt32(fields[1]);
				info.LevelName = fields[2];
				results.Add(info);
			}
			return results;
		}

		/// <summary>
		/// currency defaults to "*" and is passed through unchanged with the amount and classId.
		/// </summary>
		public static IList GetApprover(string applyerId, string formKind, float amount, bool isApplyer, int classId, string currency = "*")
		{
			ArrayList results = new ArrayList();

			Model approverModel = new Model();
			string strResult;

			strResult = approverModel.GetApprover(applyerId, formKind, amount, isApplyer, classId, currency);

			if (strResult == "")
			{
				return results;
			}

			string[] approves = strResult.Split(';');
			string[] fields;
			AMApprover info;
			foreach (string approve in approves)
			{
				fields = approve.Split(',');
				info = new AMApprover(fields[0], "");
				info.Sequence = Convert.ToInt32(fields[1]);
				info.LevelName = fields[2];
				results.Add(info);
			}
			return results;
		}

		/// <summary>
		/// Forwards all five strings unchanged; parsing is the same as in the overloads above.
		/// </summary>
		public static IList GetApprover(string formKind, string roleName, string type1, string type2, string muid)
		{
			ArrayList results = new ArrayList();

			Model approverModel = new Model();
			string strResult;

            strResult = approverModel.GetApprover(formKind, roleName, type1, type2, muid);

			if (strResult == "")
			{
				return results;
			}

			string[] approves = strResult.Split(';');
			string[] fields;
			AMApprover info;
			foreach (string approve in approves)
			{
				fields = approve.Split(',');
				info = new AMApprover(fields[0], "");
				info.Sequence = Convert.ToInt32(fields[1]);
				info.LevelName = fields[2];
				results.Add(info);
			}
			return results;
		}
	}
}
