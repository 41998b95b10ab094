using System.Collections.Generic;
using Zallaro.Flower.Model.Form;

namespace Zallaro.Flower.DataRepositor.Form
{
    /// <summary>
    /// Form design tables; the Batis implementation is FormTableRepository.
    /// </summary>
    public interface IFormTableRepository
    {
        IList<FormTableInfo> Select(string p_FormKind, string p_LanguageType);
    }
}
