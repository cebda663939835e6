/*
 * Project contract and the found-issue kinds that a scan reports.
 */
using AI.Domain.IssueTracker;
using Messages.DataContracts.Enums;

namespace Messages.DataContracts
{
    /// <summary>
    /// Both the file pattern list and LastScanDate are nullable. A project that has never been
    /// scanned can leave the date null.
    /// </summary>
    public class Project
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public Guid SettingsId { get; set; }
        public DateTime CreationDate { get; set; }
        public string[]? FilePatterns { get; set; }
        public DateTime? LastScanDate { get; set; }
    }
}

namespace Messages.DataContracts.Issue
{
    /// <summary>
    /// Common issue fields. Six derived classes add the fields of their kind, but IssueType is an
    /// ordinary property, and nothing here keeps it in step with the runtime class.
    /// </summary>
    public class IssueBaseInfo
    {
        public Guid InternalId { get; set; }
        public Guid ScanResultId { get; set; }
        public IssueType IssueType { get; set; }
        public string? Type { get; set; }
        public string? Function { get; set; }
        public string? Source { get; set; }
        public string? VulnerableValue { get; set; }
        public string? VulnerableExpression { get; set; }
        public string? RuleName { get; set; }
        public string? ComponentName { get; set; }
        public string? ComponentVersion { get; set; }
        public string? AdditionalConditions { get; set; }
        public BestPlaceToFix? BestPlaceToFix { get; set; }
        /// <summary>
        /// JiraTicketResolver turns a null link into a null member and maps any other link through
        /// the mapper.
        /// </summary>
        public JiraTicketLink? JiraTicketLink { get; set; }
    }

    public class IssueVulnerability : IssueBaseInfo
    {
        public string? ScanMode { get; set; }
        /// <summary>
        /// VulnerableCodeResolver maps this array element by element to CodeChunkModel, and a null
        /// array gives null.
        /// </summary>
        public TextSegment[]? TextSegments { get; set; }
    }

    public class IssueWeakness : IssueBaseInfo
    {
    }

    public class IssueConfiguration : IssueBaseInfo
    {
        public string? ExistingValue { get; set; }
        public string? RecommendedValue { get; set; }
    }

    public class IssueFingerprint : IssueBaseInfo
    {
        public string[]? FingerprintIds { get; set; }
    }

    public class IssueYaraMatch : IssueBaseInfo
    {
        /// <summary>
        /// A long, so offsets past the int range still fit.
        /// </summary>
        public long Offset { get; set; }
    }

    public class IssueBlackBox : IssueBaseInfo
    {
        public string? Url { get; set; }
        /// <summary>
        /// IssueExploitDataConverter copies Request and Response from this object into
        /// IssueExploitDataModel.
        /// </summary>
        public IssueExploitData? ExploitData { get; set; }
    }

    public class IssueExploitData
    {
        public string? Request { get; set; }
        public string? Response { get; set; }
    }

    public class TextSegment
    {
        public int Line { get; set; }
        public string? Text { get; set; }
    }

    public class BestPlaceToFix
    {
        public TextSegment? Place { get; set; }
    }
}

namespace Messages.DataContracts.VFS.Enums
{
    /// <summary>
    /// LocalFiles is the zero member, so any unset SourceType reads as LocalFiles.
    /// </summary>
    public enum SourceType
    {
        LocalFiles,
        VersionControl
    }
}

namespace Messages.AI2
{
    /// <summary>
    /// One string holds all recipients, the same form ScanSettingsModel.ReportEmailRecipients uses,
    /// while MailingProjectSettingsModel keeps an array.
    /// </summary>
    public class ReportMailSenderParameters
    {
        /// <summary>Comma-separated addresses.</summary>
        public string? EmailRecipients { get; set; }
    }
}
