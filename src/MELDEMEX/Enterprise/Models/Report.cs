/*
 * API models of report parameters and report templates.
 */
using AI.Enterprise.Models.User;
using MELDEMEX.Domain.Report.Enums;

namespace MELDEMEX.Enterprise.Models.Report;

public class UserReportParametersModel
{
    public Guid TemplateId { get; set; }
    public bool CreatePdfPrintVersion { get; set; }
}

public class ReportTemplateUpsertModel
{
    /// <summary>
    /// Starts as an empty string, not null.
    /// </summary>
    public string Name { get; set; } = string.Empty;
}

/// <summary>
/// Carries a Creator object where the domain template has UserCreatorId, and has no CompressedData.
/// </summary>
public class ReportTemplateModel
{
    public Guid Id { get; set; }
    public string? Name { get; set; }
    public ReportType Type { get; set; }
    public UserModel? Creator { get; set; }
}
