/*
 * Roles, project permissions and project or global members.
 */
namespace AI.Domain.Permission;

/// <summary>
/// Bit flags, so one value holds any set; ProjectsRead plus ScanStart is stored as 5.
/// </summary>
[Flags]
public enum Permissions
{
    None = 0,
    ProjectsRead = 1,
    ProjectsWrite = 2,
    ScanStart = 4
}

public class Role
{
    public Guid Id { get; set; }
    public string? Name { get; set; }
    /// <summary>
    /// One combined value here, while RoleModel and ProjectPermissionsModel carry the same
    /// permissions as an array.
    /// </summary>
    public Permissions Permissions { get; set; }
}

public class ProjectPermissions
{
    public Guid ProjectId { get; set; }
    public Permissions Permissions { get; set; }
}

public class ProjectMember
{
    public Guid MemberId { get; set; }
    public Guid RoleId { get; set; }
}

public class ProjectMemberInfo
{
    public Guid Id { get; set; }
    public string? Name { get; set; }
}

public class GlobalMemberInfo
{
    public Guid Id { get; set; }
    public string? Name { get; set; }
}
