namespace Zallaro.Flower.Model.ApproveModel
{
    /// <summary>
    /// An employee in a project role (PM_ROLE_EMPLOYEE).
    /// </summary>
    public class PMRoleEmployeeInfo
    {
        public string RoleID { get; set; }

        public string EmpID { get; set; }
    }
}
