/*
 * Represents the header of one form, identified by form kind and form number, and passes its reads
 * and writes to a data-access object created by every constructor. InstallData loads kind, number,
 * status, Applyer, filler, life cycle and Muid from the first returned row. CreateForm validates
 * and inserts a new header and keeps the number returned; ApplyForm sends it. Setting FormStatus
 * to a different value saves it at once and notifies observers, while InstallData and creation
 * assign the field directly and do neither. The IObserver callback ignores every event.
 */
using System;
using System.Data;
using Zallaro.Flower.FormEngine.CommonBase;
using Zallaro.Flower.SystemFramework;
using SydaDor.GAIA.BPM.Common.Utility;

namespace Zallaro.Flower.FormEngine.DataAccess
{
	/// <summary>
	/// FormHeader 的摘要说明。
	/// </summary>
	public class FormHeader :Observerable , IObserver
	{
		//data to be stored
		private string m_muid;
		private string m_formKind;
		private int m_formNo;
		private string m_formStatus;
		private string m_formApplyer;
		private string m_formFiller;
		private string m_priority;
		private string m_lifeCycle;

	    private string m_businessCode;

		#region implement of public get/set
		/// <summary>
		/// The null check and CompareTo together assign whenever the value differs. CompareTo(null)
		/// on a non-null string returns a positive number, so null can also be assigned.
		/// </summary>
		public string Muid
		{
			get { return (this.m_muid); }
			set 	
			{
				if (this.m_muid == null)
				{
					this.m_muid = value;
				}
				else if(this.m_muid.CompareTo(value) !=0)
				{
					this.m_muid = value ;
				}

			}
		}
		public string FormKind
		{
			get { return (this.m_formKind); }
			set 
			{
				if (this.m_formKind == null)
				{
					this.m_formKind = value;
				}
				else if(this.m_formKind.CompareTo(value) !=0)
				{
					this.m_formKind = value ;
				}
			}
		}

		public int FormNo
		{
			get { return (this.m_formNo); }
			set 
			{
				if (this.m_formNo != value)
				{
					this.m_formNo = value;
				}
			}
		}

		/// <summary>
		/// Only a changed value triggers anything: the value is stored, saved by form kind and
		/// number, and then observers get EVENT_FM_FORMSTATUS_CHANGE with this header as the
		/// source. Kind and number must therefore already be set.
		/// </summary>
		public string FormStatus
		{
			get { return (this.m_formStatus); } 
			set 
			{ 
				if (this.m_formStatus != value)
				{    
					m_formStatus = value;
					UpdateFormStatus();
					NotifyObserver(FormEngineEvent.EVENT_FM_FORMSTATUS_CHANGE, this);//update ui
				}
			}
		}

		public string Applyer
		{
			get { return (this.m_formApplyer); }
			set { this.m_formApplyer = value;}
		}

		public string Filler
		{
			get { return (this.m_formFiller); }
			set { this.m_formFiller = value;}
		}

		public string Priority
		{
			get { return (this.m_priority); }
			set { this.m_priority = value;}
		}

		public string LifeCycle
		{
			get { return (this.m_lifeCycle); }
			set 
			{
				// A null current life cycle, which is the case for a header built by a constructor
				// before InstallData runs, is always replaced.
				if (this.m_lifeCycle == null || this.m_lifeCycle.CompareTo(value) != 0)
				{
					this.m_lifeCycle = value;
				}
			}
		}

	    public string BusinessCode
	    {
            get { return (this.m_businessCode); }
            set { this.m_businessCode = value; }
	    }
		#endregion
		#region Constructor
		/// <summary>
		/// Every constructor creates the data-access object that every public method uses, and any
		/// new constructor must do the same.
		/// </summary>
		public FormHeader()
		{
			
			m_formHeaderDal = new Zallaro.Flower.DataAccessLayer.Engine.FormHeader();
			
		}
		/// <summary>
		/// Sets only kind and number, the two values InstallData uses to find the row.
		/// </summary>
		public FormHeader(string p_strFormKind,int p_intFormNo)
		{
			m_formKind = p_strFormKind;
			m_formNo = p_intFormNo;
			m_formHeaderDal = new Zallaro.Flower.DataAccessLayer.Engine.FormHeader();
		}

		/// <summary>
		/// Fills the values that the argument-less CreateForm sends; number, status and Muid stay
		/// unset.
		/// </summary>
		public FormHeader(string p_strFormKind , string p_strApplyer , string p_strFiller , string p_strPriority)
		{
			m_formKind = p_strFormKind;
			m_formApplyer = p_strApplyer;
			m_formFiller = p_strFiller;
			m_priority = p_strPriority;
			
			m_formHeaderDal = new Zallaro.Flower.DataAccessLayer.Engine.FormHeader();
		}

		#endregion

		#region implement of IObserver
		/// <summary>
		/// Required by IObserver; every event is ignored.
		/// </summary>
		public void Update(int p_intEvent , object p_objSource , object caller)
		{
			//do nothing
		}
		#endregion
	
		#region private members
		private Zallaro.Flower.DataAccessLayer.Engine.FormHeader m_formHeaderDal;

		#endregion

		#region Public methods
	
		/// <summary>
		/// Reads by form kind and number, then maps columns by position: 0 kind, 1 number, 2
		/// status, 3 Applyer, 4 filler, 5 life cycle, 6 Muid. A DBNull in any of the first three,
		/// or an empty first table, returns false and may leave earlier columns already copied. The
		/// rest fall back to a null Applyer, an empty filler, life cycle "R" and Muid "0". With no
		/// tables the loop does not run, and true is returned with nothing changed.
		/// </summary>
		public bool InstallData()
		{
			DataSet ds = m_formHeaderDal.GetFormHeader(m_formKind,m_formNo);
			DataTableCollection dtc = ds.Tables;
			for (int i=0;i<dtc.Count;i++)
			{
				// Each pass reads table 0, so extra tables repeat the same copy instead of reading
				// their own rows.
				if (dtc[0].Rows.Count>0)
				{
					if (System.DBNull.Value == dtc[0].Rows[0][0])
					{
						return false;
					}
					else 
					{
						m_formKind = dtc[0].Rows[0][0].ToString();
					}
					if (System.DBNull.Value == dtc[0].Rows[0][1])
					{
						return false;
					}
						
					else 
					{
						// The number goes through its text form and int.Parse, so a value that is
						// not an integer throws.
						m_formNo = int.Parse(dtc[0].Rows[0][1].ToString());
					}
					if (System.DBNull.Value == dtc[0].Rows[0][2])
					{
						return false;
					}
						
					else 
					{
						m_formStatus = dtc[0].Rows[0][2].ToString();
					}
		

					if (System.DBNull.Value == dtc[0].Rows[0][3])
					{
						m_formApplyer = null;
					}
						
					else 
					{
						m_formApplyer = dtc[0].Rows[0][3].ToString();
					}
					if (System.DBNull.Value == dtc[0].Rows[0][4])
					{
						m_formFiller = string.Empty;
					}
						
					else 
					{
						m_formFiller = dtc[0].Rows[0][4].ToString();
					}
					if (System.DBNull.Value == dtc[0].Rows[0][5])
					{
						m_lifeCycle = "R";
					}
						
					else 
					{
						m_lifeCycle =  dtc[0].Rows[0][5].ToString();
					}
					if (System.DBNull.Value == dtc[0].Rows[0][6])
					{
						m_muid = "0";
					}
						
					else 
					{
						m_muid = dtc[0].Rows[0][6].ToString();
					}
				}
				else 
				{
					return false;
				}

			}	
			ds.Dispose();
			return true;
		}

		public void UpdateFormStatus()
		{
			m_formHeaderDal.UpdateFormStatus(m_formKind,m_formNo,m_formStatus);
		}
		/// <summary>
		/// Create a form
		/// </summary>
		/// <param name="p_strFormKind"></param>
		/// <param name="p_strApplyer"></param>
		/// <param name="p_strFiller"></param>
		/// <param name="p_strPriority"></param>
		/// <returns>form no</returns>
		public int CreateForm(string p_strFormKind , string p_strApplyer , string p_strFiller , string p_strPriority)
		{
			m_formKind = p_strFormKind;
			m_formApplyer = p_strApplyer;
			m_formFiller = p_strFiller;
			m_priority = p_strPriority;
			return CreateFormsInsertToDb();

		}
		public int CreateForm()
		{
			return CreateFormsInsertToDb();

		}

		/// <summary>
		/// Filler must be non-empty and kind non-null, though an empty kind passes. A null or empty
		/// priority becomes FormHeaderPriority.COMMON. The status is always reset to NOT_COMPLETE
		/// on the field, so no save or notification happens. The insert also sends the current
		/// system time, Muid and BusinessCode, and the returned number replaces FormNo.
		/// </summary>
		private int CreateFormsInsertToDb()
		{
			if (m_formFiller == null || m_formFiller == string.Empty)
			{
				throw new Exception("Filler is null");
			}

			if (m_formKind == null )
			{
				throw new Exception("FormKind is null");
			}
			if (m_priority == null ||m_priority == "")
			{
				m_priority = FormHeaderPriority.COMMON;
			}
			m_formStatus = FMFormStatus.NOT_COMPLETE;//inital status
			m_formNo = m_formHeaderDal.CreateForm(m_formKind , m_formStatus , m_formApplyer , m_formFiller , m_priority, SydaDor.GAIA.SystemTime.Now() , m_muid, m_businessCode);//生成表单
			return m_formNo;
		}

		public void ApplyForm()
		{
			// Sends kind, number, Applyer and priority; the overload below also passes pageVer.
			m_formHeaderDal.SendForm(m_formKind,m_formNo,m_formApplyer,m_priority);
		}

        public void ApplyForm(string pageVer)
        {
            m_formHeaderDal.SendForm(m_formKind, m_formNo, m_formApplyer, m_priority,pageVer);
        }

	    /// <summary>
	    /// The check uses the form kind only; the number plays no part.
	    /// </summary>
	    public bool CheckNeedApprover()
	    {
	        return m_formHeaderDal.CheckNeedApprover(m_formKind);
	    }

        #endregion
	}
}
