/*
 * Holds the settings for rendering a form's approval list: form kind, number, logon region, sort
 * order and render type. The five-argument constructor sets all of them together, while the
 * parameterless one keeps an empty kind and region and descending order. Timestamps for the list
 * come from a static method that needs no instance.
 */
using System.Data.SqlClient;
using System.Data;
using System.Web.Caching;
using System.Web;
using System.Xml.Xsl;
using Zallaro.Flower.DBUtility;
using Zallaro.Flower.DataAccessLayer.Engine;
using Zallaro.Flower.SystemFramework;
using WebInfo = Zallaro.Flower.Model.WebInfo;

namespace Zallaro.Flower.Facade.PreviewInfo
{
	/// <summary>
	/// 列印的签核资讯
	/// </summary>
	public class ApproveList
	{
		protected int m_FormNo;
		protected RenderType m_RepresentType;

		protected string m_FormKind = "";
		protected string m_LogonRegion = "";
		protected SerialSort m_SortType = SerialSort.Descending;

		/// <summary>
		/// XSL轉換器
		/// </summary>
		protected static XslTransform ms_XslTransfer;
		/// <summary>
		/// Static, so one transformer is shared by all instances.
		/// </summary>
		protected static XslTransform ms_GraphicXslTransfer;
		protected static XslTransform ms_GraphicContentXslTransfer;

		static ApproveList()
		{
		}

		public ApproveList()
		{
		}

		public ApproveList(string formKind, int formNo, string logonRegion, SerialSort sortType, RenderType representType)
		{
			m_FormKind = formKind;
			m_FormNo = formNo;
			m_LogonRegion = logonRegion;
			m_SortType = sortType;
			m_RepresentType = representType;
		}

		/// <summary>
		/// Creates a fresh FormApprove data object on each call and returns its dataset as is.
		/// </summary>
		public static DataSet GetApproveListTimeStamp(string formKind, int formNo)
		{
			Zallaro.Flower.DataAccessLayer.Engine.FormApprove dao = new Zallaro.Flower.DataAccessLayer.Engine.FormApprove();
			return dao.GetApproveListTimeStamp(formKind, formNo);
		}


	}
}
