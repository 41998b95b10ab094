/*
 * Declares the reads and writes of EmployeeInfo rows. Each query takes a filled EmployeeInfo as
 * its filter and returns a list, and each write takes one model object or a list of them.
 */
using System.Collections.Generic;
using Zallaro.Flower.Model.ApproveModel;

namespace Zallaro.Flower.DataRepositor.ApproveModel
{
    /// <summary>
    /// Employees; the Batis implementation is EmployeeRepository.
    /// </summary>
    public interface IEmployeeRepository
    {
        IList<EmployeeInfo> Select(EmployeeInfo info);

        IList<EmployeeInfo> SelectDuplicated(EmployeeInfo info);

        IList<EmployeeInfo> FuzzySelect(EmployeeInfo info);

        void Insert(EmployeeInfo info);

        void BatchInsert(List<EmployeeInfo> infoList);

        void Delete(EmployeeInfo info);

        void Update(EmployeeInfo info);

        /// <summary>
        /// Sets the push device type and id of one employee, found by employee id.
        /// </summary>
        void UpdateDeviceIDByEmpID(string p_EmpID, string p_PushDeviceType, string p_PushDeviceID);
    }
}
