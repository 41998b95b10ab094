// Stand-in for the GAIA framework's employee domain, written for this project: the staff check
// of the participant models, on AM_EMPLOYEE (see CacheService).
using System;
using System.Collections.Generic;
using System.Linq;
using SydaDor.GAIA.Kernel.Services;
using SydaDor.GAIA.Kernel.Services.CacheModel;

namespace SydaDor.GAIA.BPM.Domain.Interface
{
    public interface IAmEmployee
    {
        ICollection<StaffCacheModel> GetCachedEmpListByIds(string ids, char separator);
    }
}

namespace SydaDor.GAIA.BPM.DomainCore
{
    public class AmEmployee : Domain.Interface.IAmEmployee
    {
        /// <summary>
        /// The staff of each id in a separated list (e.g. "A;B;"), one entry per id asked for and
        /// in that order, so a repeated id gives a repeated entry; unknown and empty ids give none.
        /// </summary>
        public ICollection<StaffCacheModel> GetCachedEmpListByIds(string ids, char separator)
        {
            string[] idList = (ids ?? string.Empty).Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
            IList<StaffCacheModel> staff = CacheService.GetStaffList(idList.Distinct().ToList());
            return idList.Select(id => staff.FirstOrDefault(s => s.StaffId == id)).Where(s => s != null).ToList();
        }
    }
}
