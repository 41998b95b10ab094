using System.Data;
using Zallaro.Flower.DataAccessLayer;
using Zallaro.Flower.DataAccessLayer.Admin;
using Zallaro.Flower.DataAccessLayer.Module;
using Zallaro.Flower.Facade.Interface;


namespace Zallaro.Flower.Facade
{
	/// <summary>
	/// ApplyFacade 的摘要说明。 
	/// </summary>
	public class ApplyFacade : IApplyFacade
	{
		/// <summary>
		/// One Apply data object per facade instance, created with the facade.
		/// </summary>
		Apply m_ApplyDal = new Apply();

		#region Constructors
		
		public ApplyFacade() {}
		#endregion
		
		/// <summary>
		/// 取得表单样式清单
		/// </summary>
		/// <returns></returns>
		public DataSet GetFormType(string p_strModuleType, string p_strRegion)
		{
			return this.m_ApplyDal.GetFormType(p_strModuleType, p_strRegion);
		}
		
		/// <summary>
		/// 取得表单清单
		/// </summary>
		/// <param name="p_strModuleType">ModuleType,1=sample caller
		/// ;2=sample approver, 3=online app caller, 4 = online app approver </param>
		/// <param name="p_strFormTypeID"></param>
		/// <param name="p_strLanguageType"></param>
		/// <returns></returns>
		public DataSet GetFormListAll(string p_strModuleType, string strFormTypeID, string p_strLanguageType)
		{
			return this.m_ApplyDal.GetFormListAll(p_strModuleType, strFormTypeID, p_strLanguageType);
		}

        /// <summary>
        /// 根据表单名称查找表单类型
        /// </summary>
        /// <param name="p_strModuleType"></param>
        /// <param name="p_strFormName"></param>
        /// <param name="p_strLanguageType"></param>
        /// <returns></returns>
        public DataSet GetAppFormListByName(string p_strModuleType, string p_strFormName, string p_strLanguageType)
        {
            // Lookup is by form name rather than form type id, under the same module type codes.
            return this.m_ApplyDal.GetAppFormListByName(p_strModuleType, p_strFormName,p_strLanguageType);
        }
        /// <summary>
        /// Favorites are per employee and returned in the requested language.
        /// </summary>
        public DataSet GetFavoriteForms(string empId, string languageType)
        {
            return m_ApplyDal.GetFavoriteForms(empId, languageType);
        }
        /// <summary>
        /// 获取表单分流显示设置
        /// </summary>
        /// <returns></returns>
        public DataSet GetFormsLocationSetting()
        { 
          // Takes no filter; returns the whole location setting.
          return this.m_ApplyDal.GetFormsLocationSetting();
        }
	}
}
