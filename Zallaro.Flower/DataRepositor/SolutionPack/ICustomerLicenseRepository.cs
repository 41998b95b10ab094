/*
 * Declares the reads and writes of CustomerLicenseInfo, a customer's licence for a solution pack.
 * Model objects serve as filters, and Update takes the new values and a separate object to match.
 */
using System.Collections.Generic;
using Zallaro.Flower.Model.SolutionPack;

namespace Zallaro.Flower.DataRepositor.SolutionPack
{
    /// <summary>
    /// Customer licences; the Batis implementation is CustomerLicenseRepository.
    /// </summary>
    public interface ICustomerLicenseRepository
    {
        /// <summary>
        /// An overload of Select that also takes a language type.
        /// </summary>
        IList<CustomerLicenseInfo> Select(CustomerLicenseInfo info, string languageType);

        IList<CustomerLicenseInfo> SelectCustomerLicense_Status(CustomerLicenseInfo info);

        /// <summary>
        /// A second status query, apart from SelectCustomerLicense_Status, with the same filter
        /// type.
        /// </summary>
        IList<CustomerLicenseInfo> SelectCustomerLicense_StatusByDate(CustomerLicenseInfo info);

        IList<CustomerLicenseInfo> Select(CustomerLicenseInfo info);

        IList<CustomerLicenseInfo> FuzzySelect(CustomerLicenseInfo info);

        void Insert(CustomerLicenseInfo info);

        void BatchInsert(List<CustomerLicenseInfo> infoList);

        void Delete(CustomerLicenseInfo info);

        void Update(CustomerLicenseInfo info, CustomerLicenseInfo whereInfo);

        /// <summary>
        /// An update apart from Update that takes the same pair of value and match objects.
        /// </summary>
        void UpdateISVService(CustomerLicenseInfo info, CustomerLicenseInfo whereInfo);
    }
}
