/*
 * Holds one employee's ids, name, login, mail, department and active flag. It also holds the push
 * device type and id that UpdateDeviceIDByEmpID writes separately.
 */
namespace Zallaro.Flower.Model.ApproveModel
{
    /// <summary>
    /// An employee (AM_EMPLOYEE). Active is "Y" or "N".
    /// </summary>
    public class EmployeeInfo
    {
        public string EmpID { get; set; }

        public string EmpNo { get; set; }

        public string EmpName { get; set; }

        public string LoginName { get; set; }

        public string MailAccount { get; set; }

        public string DeptID { get; set; }

        public string Active { get; set; }

        public string PushDeviceType { get; set; }

        public string PushDeviceID { get; set; }
    }
}
