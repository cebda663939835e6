/*
 * A scan that is running now, with the project it belongs to.
 */
namespace AI.Domain.Scan;

public class ActiveScanItem
{
    public Guid ProjectId { get; set; }
    public string? ProjectName { get; set; }
}
