using Zallaro.Flower.DataAccessLayer.ApproveModel;
using Zallaro.Flower.DataRepositor.ApproveModel;
using Zallaro.Flower.DataRepositor.Batis.ApproveModel;
using Zallaro.Flower.UtilityShell;
using System.Data;

namespace Zallaro.Flower.Facade
{
    /// <summary>
    /// Employee lookups; the injected repository is stored but the methods shown use Employee
    /// directly.
    /// </summary>
    public class EmployeeFacade
    {
        private IEmployeeRepository _employeeRepository;

        public EmployeeFacade() : this(FactoryHelper.Create<EmployeeRepository>())
        {
        }

        public EmployeeFacade(IEmployeeRepository repository)
        {
              this._employeeRepository = repository;    
        }

        /// <summary>
        /// 获单个员工，表单Creator／Approver用
        /// </summary>
        /// <param name="empId"></param>
        /// <param name="empType"></param>
        /// <returns></returns>
        public DataSet GetEmployee(string empId, string empType)
        {
            // Single lookup by exact id and type, used to resolve a form's creator or approver.
            return new Employee().GetEmployee(empId, empType);
        }
        public DataSet GetEmployeeByQueryString(string p_strQueryString, string p_strEmpType)
        {
            // The query string is the whole WHERE clause of the data layer's SQL (no LIKE), so several
            // employees may be returned.
            return new Employee().GetEmployeeFuzzy(p_strQueryString, p_strEmpType);
        }
    }
}
