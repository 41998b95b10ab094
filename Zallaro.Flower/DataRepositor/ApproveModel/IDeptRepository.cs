using Zallaro.Flower.Model.ApproveModel;

namespace Zallaro.Flower.DataRepositor.ApproveModel
{
    /// <summary>
    /// Departments; the Batis implementation is DeptRepository.
    /// </summary>
    public interface IDeptRepository
    {
        Dept Select(string deptCode);
    }
}
