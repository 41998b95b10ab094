/*
 * Declares the reads and writes of CustomerAuthorizeInfo rights on solution packs through filled
 * model objects. Update takes the new values and a separate object for the rows to match.
 */
using System.Collections.Generic;
using Zallaro.Flower.Model.SolutionPack;

namespace Zallaro.Flower.DataRepositor.SolutionPack
{
    /// <summary>
    /// Solution pack rights; the Batis implementation is CustomerAuthorizeRepository.
    /// </summary>
    public interface ICustomerAuthorizeRepository
    {
        IList<CustomerAuthorizeInfo> Select(CustomerAuthorizeInfo info);

        IList<CustomerAuthorizeInfo> FuzzySelect(CustomerAuthorizeInfo info);

        void Insert(CustomerAuthorizeInfo info);

        void BatchInsert(List<CustomerAuthorizeInfo> infoList);

        void Delete(CustomerAuthorizeInfo info);

        void Update(CustomerAuthorizeInfo info, CustomerAuthorizeInfo whereInfo);

        /// <summary>
        /// A query apart from Select that takes the same filter object.
        /// </summary>
        IList<CustomerAuthorizeInfo> SelectForEmployee(CustomerAuthorizeInfo info);
    }
}
