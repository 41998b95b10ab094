/*
 * Declares the queries behind form applying: form types by module and region, form lists by type
 * or by name, an employee's favourite forms, and the location settings. Each returns a DataSet.
 */
using System.Data;

namespace Zallaro.Flower.Facade.Interface
{
    /// <summary>
    /// The public members of ApplyFacade.
    /// </summary>
    public interface IApplyFacade
    {
        DataSet GetFormType(string p_strModuleType, string p_strRegion);
        DataSet GetFormListAll(string p_strModuleType, string strFormTypeID, string p_strLanguageType);
        DataSet GetAppFormListByName(string p_strModuleType, string p_strFormName, string p_strLanguageType);
        DataSet GetFavoriteForms(string empId, string languageType);
        DataSet GetFormsLocationSetting();
    }
}
