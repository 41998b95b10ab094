// Stand-in for the GAIA framework's project domain, written for this project: project members
// (AM_PROJECT_MEMBER) and the approver lists of members and projects (AM_PROJECT_APPROVE_LIST).
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SydaDor.GAIA.BPM.Common.Enums;

namespace SydaDor.GAIA.BPM.Model
{
    public class AmProjectMemberModel
    {
        public string MemberId { get; set; }

        public int LevelNumber { get; set; }

        public string RoleName { get; set; }
    }

    /// <summary>
    /// One approver of a list: ApproverType "Member" with ObjectId the member whose list it is, or
    /// "Project" with ObjectId the project.
    /// </summary>
    public class AmProjectApproveListModel
    {
        public string Id { get; set; }

        public string ApproverType { get; set; }

        public string ObjectId { get; set; }

        public string ProjectId { get; set; }

        public string ApproverId { get; set; }

        public string ApproverName { get; set; }

        public string ApproverRoleName { get; set; }

        public int ApproverSequence { get; set; }

        public int LevelNumber { get; set; }
    }
}

namespace SydaDor.GAIA.BPM.DomainCore
{
    using SydaDor.GAIA.BPM.Model;

    public class AmProjectMember
    {
        /// <summary>The members of a project.</summary>
        public ICollection<AmProjectMemberModel> Query(string projectId)
        {
            return EntitySql.Select<AmProjectMemberModel>("AM_PROJECT_MEMBER", SqlFilter.Key("PROJECT_ID", projectId));
        }
    }

    public class AmProjectApproveList
    {
        /// <summary>
        /// The approver list of a member (or of the whole project) in a project, by level and
        /// sequence; the approver's name comes from AM_EMPLOYEE.
        /// </summary>
        public ICollection<AmProjectApproveListModel> Query(ProjectApproverType approverType, string objectId, string projectId)
        {
            DataTable table = GaiaDb.Query(
                "SELECT L.ID, L.APPROVER_TYPE, L.OBJECT_ID, L.PROJECT_ID, L.APPROVER_ID, E.EMP_NAME, L.APPROVER_ROLE_NAME,"
                + " L.APPROVER_SEQUENCE, L.LEVEL_NUMBER FROM AM_PROJECT_APPROVE_LIST L"
                + " LEFT JOIN AM_EMPLOYEE E ON E.EMP_ID = L.APPROVER_ID"
                + " WHERE L.APPROVER_TYPE = @approverType AND L.OBJECT_ID = @objectId AND L.PROJECT_ID = @projectId"
                + " ORDER BY L.LEVEL_NUMBER, L.APPROVER_SEQUENCE",
                GaiaSql.Text("@approverType", approverType.ToString()), GaiaSql.Text("@objectId", objectId), GaiaSql.Text("@projectId", projectId));
            return table.Rows.Cast<DataRow>().Select(row => new AmProjectApproveListModel
            {
                Id = GaiaSql.Str(row, "ID"),
                ApproverType = GaiaSql.Str(row, "APPROVER_TYPE"),
                ObjectId = GaiaSql.Str(row, "OBJECT_ID"),
                ProjectId = GaiaSql.Str(row, "PROJECT_ID"),
                ApproverId = GaiaSql.Str(row, "APPROVER_ID"),
                ApproverName = GaiaSql.Str(row, "EMP_NAME"),
                ApproverRoleName = GaiaSql.Str(row, "APPROVER_ROLE_NAME"),
                ApproverSequence = GaiaSql.Int(row, "APPROVER_SEQUENCE"),
                LevelNumber = GaiaSql.Int(row, "LEVEL_NUMBER")
            }).ToList();
        }
    }
}
