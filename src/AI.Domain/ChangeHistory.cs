/*
 * A project change-history row, with its initiator split into one of three fields, and a changed
 * field.
 */
namespace AI.Domain.ChangeHistory;

public class ProjectChangeHistoryRow
{
    public Guid Id { get; set; }
    public Guid? AccessTokenId { get; set; }
    public Guid? UserId { get; set; }
    public bool InitiatorIsSystem { get; set; }
}

public class ChangeHistoryDetail
{
    public string? Field { get; set; }
    public string? OldValue { get; set; }
    public string? NewValue { get; set; }
}
