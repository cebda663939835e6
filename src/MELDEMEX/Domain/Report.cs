/*
 * Stored report parameters of a user and report templates.
 */
using MELDEMEX.Domain.Report.Enums;

namespace MELDEMEX.Domain.Report
{
    /// <summary>
    /// A stored set of report options. UserId and AccessTokenId are both nullable, so a record can
    /// name either, both or neither, and this class enforces none of these.
    /// </summary>
    public class UserReportParameters
    {
        public Guid Id { get; set; }
        public Guid TemplateId { get; set; }
        public string? SaveAsPath { get; set; }
        public bool IncludeDiscardedVulnerabilities { get; set; }
        public bool IncludeSuppressedVulnerabilities { get; set; }
        public bool IncludeSuspectedVulnerabilities { get; set; }
        public Guid? UserId { get; set; }
        public Guid? AccessTokenId { get; set; }
    }

    public class ReportTemplate
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public ReportType Type { get; set; }
        /// <summary>
        /// The template body is held only as a nullable byte array.
        /// </summary>
        public byte[]? CompressedData { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsFavorite { get; set; }
        public Guid? UserCreatorId { get; set; }
        public DateTime CreationDate { get; set; }
    }
}

namespace MELDEMEX.Domain.Report.Enums
{
    /// <summary>
    /// The only member, Custom, has value 1, so a new ReportTemplate has Type 0, which is no named
    /// member, until it is set.
    /// </summary>
    public enum ReportType
    {
        Custom = 1
    }
}
