/*
 * Holds one approval record of a form in memory and moves it to and from storage through the
 * data-access object created in the constructor. InstallData fills the properties from the row
 * found by FormApproveId. CreateNew inserts a row and keeps only the new id, and each action
 * method passes the current field values to one data-access call. SynchronizationToDB writes a
 * chosen set of columns with one update statement, finding each value by reflection through the
 * column-to-property map in m_hashFields. Setters only store values and raise no observer event,
 * so nothing is saved until one of these methods runs.
 */
using System;
using System.Collections;
using System.Data;
using Zallaro.Flower.FormEngine.CommonBase;
using Zallaro.Flower.SystemFramework;
using Table = Zallaro.Flower.SystemFramework.Table;
using Zallaro.Flower.UtilityShell;
using SydaDor.GAIA.BPM.Common;
using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Common.Utility;


namespace Zallaro.Flower.FormEngine.DataAccess
{
	/// <summary>
	/// FormApprove 的摘要说明。
	/// </summary>
	public class FormApprove : Observerable
	{

		/// <summary>
		/// Backing fields for the public properties. Those named in m_hashFields can be written
		/// back by SynchronizationToDB, while m_intPhaseRuleSerial has no map entry and is never
		/// written by this class.
		/// </summary>
		private string m_strMuid;
		private string m_strFormApproveId;
		private string m_strFormKind;
		private int m_intFormNo;
		private string m_strPhaseId;
		private int m_intAppSerial;
		private string m_strAppAssigner;
		private string m_strAppEmpId;
		private string m_strAppRole;
		private string m_strAppStatus;
		private string m_strAppType;
		private string m_strAssignType;
		private string m_strAppValue;
		private string m_strAppContent;
		/// <summary>
		/// Approve reads this field, and the map ties it to the APP_ACTOR column, but InstallData
		/// does not load it, so it keeps whatever was set before.
		/// </summary>
		private string m_strActor;
		private string m_strAppName;
		private string m_strAssginReason;
		private int m_intPhaseRuleSerial;
		private string m_strApproveFrom;
		private string m_strSignatureId;
		/// <summary>
		/// Every read and write in this class goes through this object; the constructor creates it,
		/// so every method may dereference it.
		/// </summary>
		private Zallaro.Flower.DataAccessLayer.Engine.FormApprove m_FormApproveDal;


		/// <summary>
		/// Gives code in this assembly read access to the column-name to property-name map that the
		/// constructor builds.
		/// </summary>
		internal Hashtable FormApproveFields
		{
			get {return this.m_hashFields;}
		}
		public string Muid
		{
			get
			{
				return m_strMuid;
			}
			set
			{
				if (m_strMuid != value )
				{
					m_strMuid = value;
				}
			}
		}

		public string FormApproveId
		{
			get
			{
				return m_strFormApproveId;
			}
			set
			{
				if (m_strFormApproveId != value )
				{
					m_strFormApproveId = value;
				}
			}
		}

		public string FormKind
		{
			get
			{
				return m_strFormKind;
			}
			set
			{
				if (m_strFormKind != value )
				{
					m_strFormKind = value;
				}
			}
		}

		public int FormNo
		{
			get
			{
				return m_intFormNo;
			}
			set
			{
				if (m_intFormNo != value )
				{
					m_intFormNo = value;
				}
			}
		}
		public string PhaseId
		{
			get
			{
				return m_strPhaseId;
			}
			set
			{
				if (m_strPhaseId != value )
				{
					m_strPhaseId = value;
				}
			}
		}
		public int ApproveSerial
		{
			get
			{
				return m_intAppSerial;
			}
			set
			{
				if (m_intAppSerial != value )
				{
					m_intAppSerial = value;
				}
			}
		}

		public string ApproveStatus
		{
			get
			{
				return m_strAppStatus;
			}
			set
			{
				if (m_strAppStatus != value )
				{
					m_strAppStatus = value;
				}
			}
		}
		public string ApproveType
		{
			get
			{
				return m_strAppType;
			}
			set
			{
				if (m_strAppType != value )
				{
					m_strAppType = value;
				}
			}
		}
		public string AssignType
		{
			get
			{
				return m_strAssignType;
			}
			set
			{
				if (m_strAssignType != value )
				{
					m_strAssignType = value;
				}
			}
		}
		public string ApproveEmpId
		{
			get
			{
				return m_strAppEmpId;
			}
			set
			{
				if (m_strAppEmpId != value )
				{
					m_strAppEmpId = value;
				}
			}
		}
		public string ApproveAssigner
		{
			get
			{
				return m_strAppAssigner;
			}
			set
			{
				if (m_strAppAssigner != value )
				{
					m_strAppAssigner = value;
				}
			}
		}
		public string ApproveRole
		{
			get
			{
				return m_strAppRole;
			}
			set
			{
				if (m_strAppRole != value )
				{
					m_strAppRole = value;
				}
			}
		}
		public string ApproveActor
		{
			get
			{
				return m_strActor;
			}
			set
			{
				if (m_strActor != value )
				{
					m_strActor = value;
				}
			}
		}
		public string ApproveName
		{
			get
			{
				return m_strAppName;
			}
			set
			{
				if (m_strAppName != value )
				{
					m_strAppName = value;
				}
			}
		}
		public string ApproveValue
		{
			get
			{
				return m_strAppValue;
			}
			set
			{
				if (m_strAppValue != value )
				{
					m_strAppValue = value;
				}
			}
		}
		public string ApproveContent
		{
			get
			{
				return m_strAppContent;
			}
			set
			{
				if (m_strAppContent != value)
				{
					m_strAppContent = value;
				}
			}
		}
		/// <summary>
		/// Unlike most setters here, this one assigns without comparing. CreateNew passes the value
		/// on, but InstallData never reloads it.
		/// </summary>
		public string AssginReason
		{
			get
			{
				return m_strAssginReason;
			}
			set
			{
				m_strAssginReason = value;

			}

		}

		/// <summary>
		/// This value is only held in memory: InstallData does not load it, CreateNew does not pass
		/// it, and m_hashFields has no entry for it.
		/// </summary>
		public int PhaseRuleSerial
		{
			get
			{
				return this.m_intPhaseRuleSerial;
			}
			set
			{
				m_intPhaseRuleSerial = value;
			}
		}
		public string ApproveFrom
		{
			get
			{
				return this.m_strApproveFrom;
			}
			set
			{
				m_strApproveFrom = value;
			}
		}
		public string SignatureId
		{
			get
			{
				return this.m_strSignatureId;
			}
			set
			{
				m_strSignatureId = value;
			}
		}

		/// <summary>
		/// Keys are column-name constants and values are exact property names of this class.
		/// SynchronizationToDB resolves the values with GetProperty, so renaming a property without
		/// updating this map makes that lookup return null and the call fail.
		/// </summary>
		private Hashtable m_hashFields = new Hashtable();

		/// <summary>
		/// Name, AssginReason and content start as empty strings rather than null, so they have a
		/// defined value before InstallData or a caller sets them.
		/// </summary>
		public FormApprove()
		{
			m_strAppName = "";
			m_strAssginReason = "";
			m_strAppContent = "";
			m_FormApproveDal = new Zallaro.Flower.DataAccessLayer.Engine.FormApprove();
			//成员变量和hashtable的匹配
			m_hashFields.Add(Table.FM_Form_Approve.MUID,"Muid");
			// Hashtable.Add throws ArgumentException on a repeated key, so every column constant
			// listed here must be distinct.
			m_hashFields.Add(Table.FM_Form_Approve.FORM_APPROVE_ID,"FormApproveId");
			m_hashFields.Add(Table.FM_Form_Approve.FORM_KIND ,"FormKind");
			m_hashFields.Add(Table.FM_Form_Approve.FORM_NO ,"FormNo"); 
			m_hashFields.Add(Table.FM_Form_Approve.PHASE_ID ,"PhaseId"); 
			m_hashFields.Add(Table.FM_Form_Approve.APP_SERIAL,"ApproveSerial"); 
			m_hashFields.Add(Table.FM_Form_Approve.APP_ASSIGNER,"ApproveAssigner");
			m_hashFields.Add(Table.FM_Form_Approve.APP_EMP_ID ,"ApproveEmpId"); 
			m_hashFields.Add(Table.FM_Form_Approve.APP_ROLE ,"ApproveRole"); 
			m_hashFields.Add(Table.FM_Form_Approve.APP_ACTOR ,"ApproveActor");
			m_hashFields.Add(Table.FM_Form_Approve.APP_EMP_NAME ,"ApproveName"); 
			m_hashFields.Add(Table.FM_Form_Approve.APP_STATUS ,"ApproveStatus"); 
			m_hashFields.Add(Table.FM_Form_Approve.APP_TYPE ,"ApproveType"); 
			m_hashFields.Add(Table.FM_Form_Approve.ASSIGN_TYPE ,"AssignType");
			m_hashFields.Add(Table.FM_Form_Approve.APP_VALUE,"ApproveValue"); 
			m_hashFields.Add(Table.FM_Form_Approve.APP_CONTENT ,"ApproveContent"); 
			m_hashFields.Add(Table.FM_Form_Approve.ASSIGN_REASON ,"AssginReason");
			m_hashFields.Add(Table.FM_Form_Approve.APPROVE_FROM,"ApproveFrom");
			m_hashFields.Add(Table.FM_Form_Approve.SIGNATURE_ID, "SignatureId");
		}
		


		/// <summary>
		/// Returns false without touching any field when FormApproveId is null or empty, when the
		/// data set has no table collection, or when the first table has no rows. Otherwise it
		/// copies the first row into the properties and returns true.
		/// </summary>
		public bool InstallData()
		{
			if (m_strFormApproveId == null ||m_strFormApproveId == "")
			{
				return false;
			}

			DataSet ds = m_FormApproveDal.GetFormApprove(m_strFormApproveId) ;
			DataTableCollection dtc = ds.Tables;
			if (dtc == null)
			{
				return false;
			}
			int count = dtc[0].Rows.Count;
			if (count == 0)
			{
				return false;
			}


			// Only row 0 is read. The actor, AssginReason and phase rule serial are not read, so
			// those properties keep their earlier values.
			Muid = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.MUID) ;
			FormApproveId = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.FORM_APPROVE_ID);  
			FormKind = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.FORM_KIND);
			FormNo = TableFieldsHelper.GetIntValue(dtc,0,0,Table.FM_Form_Approve.FORM_NO);   
			PhaseId = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.PHASE_ID );
			ApproveSerial = TableFieldsHelper.GetIntValue(dtc,0,0,Table.FM_Form_Approve.APP_SERIAL);

			ApproveAssigner = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.APP_ASSIGNER).ToString();

			ApproveEmpId = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.APP_EMP_ID).ToString();
			ApproveRole = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.APP_ROLE,"");
			ApproveName = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.APP_EMP_NAME,"");
			ApproveStatus = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.APP_STATUS);
			ApproveType = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.APP_TYPE);
			AssignType = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.ASSIGN_TYPE);
			ApproveValue = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.APP_VALUE,"");
			ApproveContent = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.APP_CONTENT,"");
			ApproveFrom = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.APPROVE_FROM,"");
			SignatureId = TableFieldsHelper.GetStringValue(dtc,0,0,Table.FM_Form_Approve.SIGNATURE_ID,"");
			return true;
		}



		/// <summary>
		/// The insert receives kind, form number, phase, serial, assigner, employee, name, role,
		/// status, type, assign type, AssginReason and Muid, and only the returned id is stored.
		/// Value, content, actor, source and signature are not sent, and no other field is
		/// refreshed from the new row.
		/// </summary>
		public bool CreateNew()
		{
			//根据ApproveInfo新建一条审核记录，数据插入库中，并且将新建的审核记录数据赋给实例
			try 
			{
				m_strFormApproveId = m_FormApproveDal.CreateNewFormApprove(m_strFormKind,m_intFormNo,m_strPhaseId,m_intAppSerial,
					m_strAppAssigner,m_strAppEmpId,m_strAppName,m_strAppRole,m_strAppStatus,m_strAppType,m_strAssignType,m_strAssginReason
					,m_strMuid) ;
				return true;
			}
			catch(Exception ex)
			{
				// A failure is logged with the full exception text and then rethrown unchanged, so
				// callers get either true or an exception, never false.
				BPMLogHelper.Error(BPMSubModule.BPM_TPE, "Zallaro.Flower.FormEngine.DataAccess.FormApprove", string.Empty,ex.ToString());
				throw;
			}
		}
		
		
		/// <summary>
		/// The in-memory status changes here, but the data-access call receives only the id, not
		/// the new status value.
		/// </summary>
		public void ActiveApproveRecord()
		{
			//改变当前FormApprove.AppStatus为'U'，其他信息不变
			//刷新数据库
			m_strAppStatus = "U";
			m_FormApproveDal.ActiveApproveRecord(m_strFormApproveId);
		}
		
		/// <summary>
		/// Sends the actor, status, value, content, source and signature currently held for this
		/// id. A null content becomes an empty string first; the other values are passed as they
		/// are.
		/// </summary>
		public void Approve()//form在被一个人approve后调用
		{
			if (m_strAppContent == null)
				m_strAppContent = "";
			m_FormApproveDal.ApproveForm(m_strFormApproveId, m_strActor, m_strAppStatus,m_strAppValue,m_strAppContent,m_strApproveFrom,m_strSignatureId);
		}
		
		/// <summary>
		/// All four keys passed here (id, kind, form number and serial) come from the in-memory
		/// fields as they currently stand.
		/// </summary>
		public void Remove()
		{
			//删除这条记录，并刷新修改数据库
			m_FormApproveDal.DeleteFormApprove(m_strFormApproveId,m_strFormKind,m_intFormNo,m_intAppSerial );
		}
	
		/// <summary>
		/// A null reason is replaced by an empty string. The operator is passed unchanged, and no
		/// in-memory field is altered.
		/// </summary>
		public void TransferFormApprove(string p_strOperator , string p_strReason)
		{
			if(p_strReason == null)
				p_strReason = "";
			m_FormApproveDal.TransferForm(m_strFormApproveId,p_strOperator,p_strReason);
		}

		/// <summary>
		/// Writes whatever ApproveStatus currently holds for this id, so set the status first.
		/// </summary>
		public void UpdateFormApproveStatus() //update approve status
		{
			m_FormApproveDal.ChangeFormApproveStatus(m_strFormApproveId,m_strAppStatus);
		}

		/// <summary>
		/// Writes only the current ApproveSerial for this id; nothing else is saved.
		/// </summary>
		public void UpdateFormApproveSerial()
		{
			m_FormApproveDal.UpdateFormApproveSerial( m_strFormApproveId , m_intAppSerial );
		}

		/// <summary>
		/// Uses only its parameters, not this record's fields. Returns the FORM_APPROVE_ID of every
		/// row in the first table as strings, or an empty list when the data set is null or has no
		/// tables. A DBNull id becomes an empty string through ToString.
		/// </summary>
		public System.Collections.IList GetDynamicPhaseOnPhaseComplete(string formKind, int formNo)
		{
			var ds = m_FormApproveDal.GetDynamicPhase(formKind, formNo);
			IList list = new ArrayList();
			if (ds != null && ds.Tables.Count > 0)
			{
				foreach (DataRow row in ds.Tables[0].Rows)
				{
					list.Add(row["FORM_APPROVE_ID"].ToString());
				}
			}
			return list;
		}

		/// <summary>
		/// Builds one update for this record's FORM_APPROVE_ID from the given column names. Names
		/// that are not keys of m_hashFields are skipped. If none match, or the array is null or
		/// empty, it returns false without calling the database; otherwise it runs the statement
		/// and returns true, or lets a database exception propagate.
		/// </summary>
		internal bool SynchronizationToDB(string[] p_strSynFields)
		{
			//get the update form approve sql
			string sql = "update FM_FORM_APPROVE SET ";
			string strSetField = "";
			for(int i=0;p_strSynFields!=null && i< p_strSynFields.Length;i++)
			{
				if(m_hashFields.ContainsKey(p_strSynFields[i]))
				{
					//use reflect to get instance's value
					Type instanceType = this.GetType();
					// The map turns a column name into a property name, whose value is read by
					// reflection. Int properties such as FormNo become their decimal text, so 12
					// becomes "12".
					string strPropertyName = m_hashFields[p_strSynFields[i]].ToString();
					// A property whose value is null is written as an empty string.
					string strFieldValue = Convert.ToString(instanceType.GetProperty(strPropertyName).GetValue(this,new object[]{}));
					// Each entry is appended as column=N'value', with every single quote in the
					// value doubled, so a content of It's ok becomes N'It''s ok'. A column named
					// twice in the array is appended twice, in array order.
					strSetField += p_strSynFields[i] + "=N'" + strFieldValue.Replace("'", "''") + "',";
				}
			}
			if(strSetField != "")
			{
				if(strSetField.EndsWith(","))
				{
					// Every entry ends with a comma, so this always strips the last one;
					// A=N'1',B=N'2', becomes A=N'1',B=N'2'.
					strSetField = strSetField.Substring(0,strSetField.Length-1) ;
				}
				sql += strSetField;
				// Quotes in the id are doubled the same way, and a null id is treated as an empty
				// one.
				sql = sql + "where FORM_APPROVE_ID='" + (m_strFormApproveId ?? "").Replace("'", "''") + "'";
				try
				{
					m_FormApproveDal.PersistFormApprove(sql);
				}
				catch
				{
					throw;
				}
				return true;
			}
			return false;
		}
	}
}
