/*
 * Link from a found issue to its ticket in the issue tracker.
 */
namespace AI.Domain.IssueTracker;

public class JiraTicketLink
{
    public string? Key { get; set; }
    public string? Url { get; set; }
}
