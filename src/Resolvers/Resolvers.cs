/*
 * Value resolvers of the full vulnerability view: ticket link, vulnerable code and dynamic-scan
 * detail, each handed to the profile's maps through context.Mapper.
 */
using AI.Domain.IssueTracker;
using AI.Enterprise.Models.Issue;
using AI.Enterprise.Models.Issues;
using AI.Enterprise.Models.IssueTracker.Link;
using AutoMapper;
using Messages.DataContracts.Issue;

namespace AI.Enterprise.Mappings.Resolvers;

/// <summary>
/// Returns null for a missing link without calling the mapper. Otherwise it hands the link to the
/// JiraTicketLink map of the same configuration.
/// </summary>
public class JiraTicketResolver : IValueResolver<IssueBaseInfo, VulnerabilityFullModel, JiraTicketLinkModel?>
{
    public JiraTicketLinkModel? Resolve(IssueBaseInfo source, VulnerabilityFullModel destination, JiraTicketLinkModel? destMember, ResolutionContext context) =>
        source.JiraTicketLink == null ? null : context.Mapper.Map<JiraTicketLink, JiraTicketLinkModel>(source.JiraTicketLink);
}

/// <summary>
/// A null segment array gives null. Otherwise the mapper converts each TextSegment to a
/// CodeChunkModel, keeping the array order.
/// </summary>
public class VulnerableCodeResolver : IValueResolver<IssueVulnerability, VulnerabilityFullModel, CodeChunkModel[]?>
{
    public CodeChunkModel[]? Resolve(IssueVulnerability source, VulnerabilityFullModel destination, CodeChunkModel[]? destMember, ResolutionContext context) =>
        source.TextSegments == null ? null : context.Mapper.Map<TextSegment[], CodeChunkModel[]>(source.TextSegments);
}

public class BlackboxVulnerabilityResolver : IValueResolver<IssueBlackBox, VulnerabilityFullModel, BlackBoxVulnerabilityModel?>
{
    /// <summary>
    /// Always builds a new object, even when Url and ExploitData are both null, so this resolver
    /// never leaves the member null.
    /// </summary>
    public BlackBoxVulnerabilityModel Resolve(IssueBlackBox source, VulnerabilityFullModel destination, BlackBoxVulnerabilityModel? destMember, ResolutionContext context) =>
        new()
        {
            Url = source.Url,
            ExploitData = context.Mapper.Map<IssueExploitData?, IssueExploitDataModel?>(source.ExploitData)
        };
}
