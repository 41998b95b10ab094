/*
 * Declares the reads and writes of CustomerInfo rows through filled model objects. Update takes
 * the new values and a separate object to match.
 */
using System.Collections.Generic;
using Zallaro.Flower.Model.SolutionPack;

namespace Zallaro.Flower.DataRepositor.SolutionPack
{
    /// <summary>
    /// Customers; the Batis implementation is CustomerRepository.
    /// </summary>
    public interface ICustomerRepository
    {
        IList<CustomerInfo> Select(CustomerInfo info);

        /// <summary>
        /// The only query here without a filter argument.
        /// </summary>
        IList<CustomerInfo> SelectActive();

        IList<CustomerInfo> FuzzySelect(CustomerInfo info);

        void Insert(CustomerInfo info);

        void BatchInsert(List<CustomerInfo> infoList);

        void Delete(CustomerInfo info);

        void Update(CustomerInfo info, CustomerInfo whereInfo);
    }
}
