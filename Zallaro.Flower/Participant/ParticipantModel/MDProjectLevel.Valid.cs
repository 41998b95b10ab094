using System;
using System.Collections.Generic;
using System.Linq;

using SydaDor.GAIA.BPM.Common.Enums;
using SydaDor.GAIA.BPM.Model;

namespace Zallaro.Flower.Participant.ParticipantModel
{
	public partial class MDProjectLevel
	{
        /// <summary>
        /// Checks that an approver list is the one asked for: every entry belongs to the project,
        /// is of the applicant's own list (Member, object = applicant) or of the whole project
        /// (Project, object = project), and names an approver. Any other entry rejects the list.
        /// </summary>
        private bool ValidApproveList(string projectId, string applyerId, bool isWholeProject, ICollection<AmProjectApproveListModel> list)
        {
            string approverType = (isWholeProject ? ProjectApproverType.Project : ProjectApproverType.Member).ToString();
            string objectId = isWholeProject ? projectId : applyerId;
            return list.All(p => p.ProjectId == projectId
                && string.Equals(p.ApproverType, approverType, StringComparison.OrdinalIgnoreCase)
                && p.ObjectId == objectId
                && !string.IsNullOrWhiteSpace(p.ApproverId));
        }
	}
}
