/*
 * API models of change history, log settings, pattern-matching rules and projects.
 */
using AI.Enterprise.Configuration;
using AI.Enterprise.Models.Initiator;
using AI.Enterprise.Models.User;
using Messages.DataContracts.PmTaint;

namespace AI.Enterprise.Models.ChangeHistory
{
    public class ProjectChangeHistoryRowModel
    {
        public Guid Id { get; set; }
        /// <summary>
        /// One initiator object where ProjectChangeHistoryRow splits the initiator into
        /// AccessTokenId, UserId and InitiatorIsSystem.
        /// </summary>
        public InitiatorModel? Initiator { get; set; }
    }

    public class ChangeHistoryDetailModel
    {
        public string? Field { get; set; }
        public string? OldValue { get; set; }
        public string? NewValue { get; set; }
    }
}

namespace AI.Enterprise.Models.Logging
{
    /// <summary>
    /// Same shape as the domain LogSettings: one slot per target kind, either of which may be null.
    /// </summary>
    public class LogSettingsModel
    {
        public LogLevel Level { get; set; }
        public SplunkTargetModel? Splunk { get; set; }
        public ElasticSearchTargetModel? ElasticSearch { get; set; }
    }

    public class SplunkTargetModel
    {
        public string? Host { get; set; }
        public int Port { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsStructured { get; set; }
    }

    public class ElasticSearchTargetModel
    {
        public string? Host { get; set; }
        public int Port { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsStructured { get; set; }
    }
}

namespace AI.Enterprise.Models.Configs
{
    public class PmRuleModel
    {
        public Guid Id { get; set; }
        /// <summary>
        /// An array, so one rule can cover several languages; starts empty.
        /// </summary>
        public ProgrammingLanguages[] ProgrammingLanguages { get; set; } = [];
        /// <summary>
        /// The user who last changed the rule, as a user model.
        /// </summary>
        public UserModel? ModifiedBy { get; set; }
    }
}

namespace AI.Enterprise.Models.Project
{
    public class ProjectModel
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        /// <summary>
        /// Links the project to its settings record by id.
        /// </summary>
        public Guid SettingsId { get; set; }
        public DateTime CreationDate { get; set; }
    }

    public class ProjectWithExtendedInfoModel : ProjectModel
    {
        /// <summary>
        /// Nullable, so a project that has never been scanned has no last scan.
        /// </summary>
        public ScanInfoModel? LastScan { get; set; }
    }

    public class ScanInfoModel
    {
        /// <summary>
        /// Date of the scan.
        /// </summary>
        public DateTime Date { get; set; }
    }
}
