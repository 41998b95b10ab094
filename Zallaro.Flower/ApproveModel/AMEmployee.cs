/*
 * Loads one employee row from the database into a mutable record that the rest of the approval
 * model reads through properties. Both constructors query the data-access Employee class, require
 * exactly one matching row, copy and trim the text columns, and convert the nullable dates and the
 * Y/N active flag. They differ only in how the employee type is chosen: the two-argument form
 * stores the type it was given, while the id-only form passes "ALL" and takes the type from the
 * row. PassWord, DepartCode and Approve_Preview are not filled by either constructor and stay null
 * until set.
 */
using System;
using System.Data;

using Zallaro.Flower.DataAccessLayer.ApproveModel;

namespace Zallaro.Flower.ApproveModel
{
	public class AMEmployee
	{
		private string m_strEmpID;
		private string m_strEmpNo;

		private string m_strEmpType;

		private string m_strLoginName;

		private string m_strEmpName;
		private string m_strDisplayName;
		private string m_strPassWord;
		private string m_strMailAccount;
		private string m_strExtNo;
		private DateTime m_dtEntryDate;
		private bool m_blnActive;

		private string m_strSiteCode;
		private string m_strDepartId;
		private string m_strDepartCode;
		private DateTime m_dtDimissionDate;

		private string m_strJobDesc;
		private string m_strApprovePreview;

		public AMEmployee(string p_strEmpID, string p_strEmpType)
		{            
			// Tables[0] is read without a table-count check, so whenever the lookup returns a
			// DataSet it must contain at least one table.
			DataSet l_dsEmp = new Employee().GetEmployee(p_strEmpID, p_strEmpType);

			//find one and only one, otherwise, throw exception

			if (l_dsEmp == null || l_dsEmp.Tables[0].Rows.Count == 0)
			{
				// A null DataSet or zero rows throws here, and more than one row throws below, so
				// a caller never gets a half-filled object; each message carries the id and type
				// that were searched.
				throw new ApplicationException(
					string.Format ("Cannot find employee found by EMP_ID: {0}, EMP_TYPE: {1}.", p_strEmpID, p_strEmpType));
			}
			else if (l_dsEmp.Tables[0].Rows.Count > 1)
			{
				throw new ApplicationException(
					string.Format ("Too many employee found by EMP_ID: {0}, EMP_TYPE: {1}.", p_strEmpID, p_strEmpType));
			}

			DataRow drTemp = l_dsEmp.Tables[0].Rows[0];

			// EMP_ID is kept untrimmed here, while the other text columns are
			// trimmed. The id-only constructor does the same, so DepartId matches between the
			// two constructors for the same row.
			this.m_strEmpID = drTemp ["EMP_ID"].ToString();
			this.m_strEmpNo = drTemp ["EMP_NO"].ToString().Trim();

			this.m_strLoginName = drTemp ["LOGIN_NAME"].ToString().Trim();
			this.m_strEmpName = drTemp ["EMP_NAME"].ToString().Trim();
			this.m_strDisplayName = drTemp ["DISPLAY_NAME"].ToString().Trim();
			this.m_strMailAccount = drTemp ["MAIL_ACCOUNT"].ToString().Trim();

			this.m_strExtNo = drTemp ["EXT_NO"].ToString().Trim();

			this.m_strSiteCode = drTemp["SITE_CODE"].ToString().Trim();
			this.m_strDepartId = drTemp ["DEPT_ID"].ToString().Trim();
			this.m_strJobDesc = drTemp ["JOB_DESC"].ToString().Trim();

			// A DBNull date is skipped, leaving the field at default(DateTime), which is
			// DateTime.MinValue; callers must treat that value as no date.
			if (drTemp ["ENTRY_DATE"] != System.DBNull.Value)
			{
				this.m_dtEntryDate = (System.DateTime)drTemp ["ENTRY_DATE"];
			}

			if (drTemp ["DIMISSION_DATE"] != System.DBNull.Value)
			{
				this.m_dtDimissionDate = (System.DateTime)drTemp ["DIMISSION_DATE"];
			}

			// ACTIVE is cast straight to string, so the column must hold a non-null string; only
			// an exact, case-sensitive "Y" sets Active, and any other value, such as "y" or "Y ",
			// gives false.
			if (((string)drTemp ["ACTIVE"]) == "Y")
			{
				m_blnActive = true;
			}
			else
			{
				m_blnActive = false;
			}

			// The type stored is the argument, not the row's EMP_TYPE column, so an empty type
			// passed in stays empty here.
			this.m_strEmpType = p_strEmpType;
		}
		public AMEmployee(string p_strEmpID)
		{
			// "ALL" is passed as the type argument and reported in the error messages; unlike the
			// other constructor, the stored type comes from the row's EMP_TYPE column below.
			DataSet l_dsEmp = new Employee().GetEmployee(p_strEmpID, "ALL");

			//find one and only one, otherwise, throw exception

			if (l_dsEmp == null || l_dsEmp.Tables[0].Rows.Count == 0)
			{
				throw new ApplicationException(
					string.Format ("Cannot find employee found by EMP_ID: {0}, EMP_TYPE: {1}.", p_strEmpID, "ALL"));
			}
			else if (l_dsEmp.Tables[0].Rows.Count > 1)
			{
				throw new ApplicationException(
					string.Format ("Too many employee found by EMP_ID: {0}, EMP_TYPE: {1}.", p_strEmpID, "ALL"));
			}

			DataRow drTemp = l_dsEmp.Tables[0].Rows[0];

			this.m_strEmpID = drTemp ["EMP_ID"].ToString();
			this.m_strEmpNo = drTemp ["EMP_NO"].ToString().Trim();

			this.m_strLoginName = drTemp ["LOGIN_NAME"].ToString().Trim();
			this.m_strEmpName = drTemp ["EMP_NAME"].ToString().Trim();
			this.m_strDisplayName = drTemp ["DISPLAY_NAME"].ToString().Trim();
			this.m_strMailAccount = drTemp ["MAIL_ACCOUNT"].ToString().Trim();

			this.m_strExtNo = drTemp ["EXT_NO"].ToString().Trim();

			this.m_strSiteCode = drTemp["SITE_CODE"].ToString().Trim();
			this.m_strDepartId = drTemp ["DEPT_ID"].ToString().Trim();
			this.m_strJobDesc = drTemp ["JOB_DESC"].ToString().Trim();

			// Trimmed like the other text columns, so EmpType here can differ from the untrimmed
			// argument the other constructor stores.
			this.m_strEmpType = drTemp ["EMP_TYPE"].ToString().Trim();

			if (drTemp ["ENTRY_DATE"] != System.DBNull.Value)
			{
				this.m_dtEntryDate = (System.DateTime)drTemp ["ENTRY_DATE"];
			}

			if (drTemp ["DIMISSION_DATE"] != System.DBNull.Value)
			{
				this.m_dtDimissionDate = (System.DateTime)drTemp ["DIMISSION_DATE"];
			}

			if (((string)drTemp ["ACTIVE"]) == "Y")
			{
				m_blnActive = true;
			}
			else
			{
				m_blnActive = false;
			}
		}
		/// <summary>
		/// Read-only, like EmpType: both are fixed at construction and have no setter.
		/// </summary>
		public string ID
		{
			get
			{
				return this.m_strEmpID;
			}
		}

		public string EmpType
		{
			get
			{
				return this.m_strEmpType;
			}
		}
		
		public string EmpNo
		{
			get
			{
				return this.m_strEmpNo;
			}
			set
			{
				this.m_strEmpNo = value;
			}
		}

		public string LoginName
		{
			get
			{
				return this.m_strLoginName;
			}
			set
			{
				this.m_strLoginName = value;
			}
		}

		public string EmpName
		{
			get
			{
				return this.m_strEmpName;
			}
			set
			{
				this.m_strEmpName = value;
			}
		}

		public string DisplayName
		{
			get
			{
				return this.m_strDisplayName;
			}
			set
			{
				this.m_strDisplayName = value;
			}
		}

		public string PassWord
		{
			get
			{
				return this.m_strPassWord;
			}
			set
			{
				this.m_strPassWord = value;
			}
		}

		public string MailAccount
		{
			get
			{
				return this.m_strMailAccount;
			}
			set
			{
				this.m_strMailAccount = value;
			}
		}

		public string ExtNo
		{
			get
			{
				return this.m_strExtNo;
			}
			set
			{
				this.m_strExtNo = value;
			}
		}

		public DateTime EntryDate
		{
			get
			{
				return this.m_dtEntryDate;
			}
			set
			{
				this.m_dtEntryDate = value;
			}
		}

		public bool Active
		{
			get
			{
				return this.m_blnActive;
			}
			set
			{
				this.m_blnActive = value;
			}
		}
		public string SiteCode
		{
			get
			{
				return this.m_strSiteCode;
			}
			set
			{
				this.m_strSiteCode = value;
			}
		}
		public string DepartId
		{
			get
			{
				return this.m_strDepartId;
			}
			set
			{
				this.m_strDepartId = value;
			}
		}

		public string DepartCode
		{
			get
			{
				return this.m_strDepartCode;
			}
			set
			{
				this.m_strDepartCode = value;
			}
		}

		public DateTime DimissionDate
		{
			get
			{
				return this.m_dtDimissionDate;
			}
			set
			{
				this.m_dtDimissionDate = value;
			}
		}
		/// <summary>
		/// Never loaded from the row; it holds null until a caller sets it.
		/// </summary>
		public string Approve_Preview
		{
			get
			{
				return this.m_strApprovePreview;
			}
			set
			{
				this.m_strApprovePreview = value;
			}
		}
		public string JobDesc
		{
			get
			{
				return this.m_strJobDesc;
			}
			set
			{
				this.m_strJobDesc = value;
			}
		}
	}
}
