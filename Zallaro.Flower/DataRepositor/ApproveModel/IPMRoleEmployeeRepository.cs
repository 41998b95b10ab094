/*
 * Declares the reads and writes of PMRoleEmployeeInfo rows, each a pair of role id and employee
 * id. Queries take a filled model as their filter and return lists.
 */
using System.Collections.Generic;
using Zallaro.Flower.Model.ApproveModel;

namespace Zallaro.Flower.DataRepositor.ApproveModel
{
    /// <summary>
    /// Project-role employees; the Batis implementation is PMRoleEmployeeRepository.
    /// </summary>
    public interface IPMRoleEmployeeRepository
    {
        IList<PMRoleEmployeeInfo> Select(PMRoleEmployeeInfo info);

        IList<PMRoleEmployeeInfo> FuzzySelect(PMRoleEmployeeInfo info);

        void Insert(PMRoleEmployeeInfo info);

        void BatchInsert(List<PMRoleEmployeeInfo> infoList);

        void Delete(PMRoleEmployeeInfo info);

        /// <summary>
        /// Takes the new values and a separate object for the rows to match.
        /// </summary>
        void Update(PMRoleEmployeeInfo info, PMRoleEmployeeInfo whereInfo);
    }
}
