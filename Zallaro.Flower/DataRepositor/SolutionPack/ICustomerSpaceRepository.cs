/*
 * Declares the reads and writes of CustomerSpaceInfo quotas through filled model objects. Update
 * takes the new values and a separate object for the rows to match.
 */
using System.Collections.Generic;
using Zallaro.Flower.Model.SolutionPack;

namespace Zallaro.Flower.DataRepositor.SolutionPack
{
    /// <summary>
    /// Customer storage quotas; the Batis implementation is CustomerSpaceRepository.
    /// </summary>
    public interface ICustomerSpaceRepository
    {
        IList<CustomerSpaceInfo> Select(CustomerSpaceInfo info);

        IList<CustomerSpaceInfo> FuzzySelect(CustomerSpaceInfo info);

        void Insert(CustomerSpaceInfo info);

        void BatchInsert(List<CustomerSpaceInfo> infoList);

        void Delete(CustomerSpaceInfo info);

        void Update(CustomerSpaceInfo info, CustomerSpaceInfo whereInfo);
    }
}
