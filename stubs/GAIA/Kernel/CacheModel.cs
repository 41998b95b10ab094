// Stand-in for the GAIA framework's staff cache model, written for this project.
namespace SydaDor.GAIA.Kernel.Services.CacheModel
{
    /// <summary>One employee (AM_EMPLOYEE) as the staff cache holds it.</summary>
    public class StaffCacheModel
    {
        /// <summary>EMP_ID.</summary>
        public string StaffId { get; set; }

        /// <summary>EMP_NO.</summary>
        public string StaffNo { get; set; }

        /// <summary>EMP_NAME.</summary>
        public string Name { get; set; }

        /// <summary>ACTIVE ("Y" in service; see StaffRule.ActiveStaffStatus).</summary>
        public string IsActive { get; set; }
    }
}
