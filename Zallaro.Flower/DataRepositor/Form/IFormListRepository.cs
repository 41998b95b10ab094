/*
 * Declares the reads and writes of FormListInfo rows: a form kind, its name and its solution pack.
 * Filled model objects serve as both filters and values.
 */
using System.Collections.Generic;
using Zallaro.Flower.Model.Form;

namespace Zallaro.Flower.DataRepositor.Form
{
    /// <summary>
    /// Form kinds; the Batis implementation is FormListRepository.
    /// </summary>
    public interface IFormListRepository
    {
        IList<FormListInfo> Select(FormListInfo info);

        IList<FormListInfo> FuzzySelect(FormListInfo info);

        void Insert(FormListInfo info);

        void BatchInsert(List<FormListInfo> infoList);

        void Delete(FormListInfo info);

        void Update(FormListInfo info, FormListInfo whereInfo);
    }
}
