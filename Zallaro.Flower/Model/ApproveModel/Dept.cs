/*
 * A department's id, code and name, as IDeptRepository.Select returns one by code.
 */
namespace Zallaro.Flower.Model.ApproveModel
{
    /// <summary>
    /// A department (AM_DEPT).
    /// </summary>
    public class Dept
    {
        public string DeptID { get; set; }

        public string DeptCode { get; set; }

        public string DeptName { get; set; }
    }
}
