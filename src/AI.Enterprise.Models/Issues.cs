/*
 * API views of found issues: the summary, the full view with the detail of each issue kind, and
 * the ticket link.
 */
using AI.Enterprise.Models.Issue;
using AI.Enterprise.Models.IssueTracker.Link;

namespace AI.Enterprise.Models.Issues
{
    /// <summary>
    /// Only two groups, so each scan module type is reported under one of these two.
    /// </summary>
    public enum ScanModuleGroupType
    {
        HybridCode,
        Blackbox
    }

    public class VulnerabilityModel
    {
        public string? Type { get; set; }
        public string? VulnerableValue { get; set; }
        public ScanModuleGroupType ScanModule { get; set; }
        public VulnerableComponentModel? VulnerableComponent { get; set; }
        public bool HasAdditionalConditions { get; set; }
    }

    /// <summary>
    /// Each kind-specific part (configuration, YARA match, black-box data) is a nullable slot, so
    /// an issue fills only the parts that fit its kind.
    /// </summary>
    public class VulnerabilityFullModel
    {
        public Guid Id { get; set; }
        public string? Type { get; set; }
        public string? VulnerableValue { get; set; }
        public ScanModuleGroupType ScanModule { get; set; }
        public VulnerableComponentFullModel? VulnerableComponent { get; set; }
        public Guid ScanResultId { get; set; }
        public string? Function { get; set; }
        public string? VulnerableExpression { get; set; }
        public string? ScanMode { get; set; }
        public CodeChunkModel? BestPlaceToFix { get; set; }
        /// <summary>
        /// Nullable array; callers that loop over it must handle null, as the sample does with "??
        /// []".
        /// </summary>
        public CodeChunkModel[]? VulnerableCode { get; set; }
        public VulnerableConfigurationModel? VulnerableConfiguration { get; set; }
        public YaraMatchModel? YaraMatch { get; set; }
        public BlackBoxVulnerabilityModel? BlackBox { get; set; }
        public JiraTicketLinkModel? JiraTicketLink { get; set; }
    }

    public class VulnerableComponentModel
    {
        public string? Component { get; set; }
        public string? Version { get; set; }
    }

    /// <summary>
    /// The full view adds the CVE id list to the component name and version.
    /// </summary>
    public class VulnerableComponentFullModel : VulnerableComponentModel
    {
        public string[]? CveIds { get; set; }
    }

    public class VulnerableConfigurationModel
    {
        public string? ExistingValue { get; set; }
        public string? RecommendedValue { get; set; }
    }

    public class YaraMatchModel
    {
        /// <summary>
        /// A long, so offsets beyond the int range fit.
        /// </summary>
        public long Offset { get; set; }
        public string? RuleName { get; set; }
    }

    public class CodeChunkModel
    {
        public int Line { get; set; }
        public string? Text { get; set; }
    }
}

namespace AI.Enterprise.Models.Issue
{
    public class BlackBoxVulnerabilityModel
    {
        public string? Url { get; set; }
        /// <summary>
        /// The request and response that show the issue; the slot stays null when absent.
        /// </summary>
        public IssueExploitDataModel? ExploitData { get; set; }
    }

    public class IssueExploitDataModel
    {
        public string? Request { get; set; }
        public string? Response { get; set; }
    }
}

namespace AI.Enterprise.Models.IssueTracker.Link
{
    /// <summary>
    /// Same Key and Url fields as the domain JiraTicketLink.
    /// </summary>
    public class JiraTicketLinkModel
    {
        public string? Key { get; set; }
        public string? Url { get; set; }
    }
}
