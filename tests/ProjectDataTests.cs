/*
 * Tests several mapping profiles through the assembly-wide mapper All, or through With for
 * profiles built alone. Change-history rows split one initiator into separate id fields. Logger
 * settings move between a target list and two fixed target slots. Report parameters and templates
 * are mapped onto existing objects, the two rule profiles are run through the same theories, and
 * projects map with their related views. Errors are checked with Throws, which unwraps
 * AutoMapper's wrapper exceptions to the inner exception.
 */
using AI.Domain.ChangeHistory;
using AI.Domain.Initiator;
using AI.Domain.Logging;
using AI.Domain.Scan;
using AI.Domain.User;
using AI.Enterprise.Configuration;
using AI.Enterprise.Mappings;
using AI.Enterprise.Mappings.Projects;
using AI.Enterprise.Models.AccessToken;
using AI.Enterprise.Models.ChangeHistory;
using AI.Enterprise.Models.Configs;
using AI.Enterprise.Models.Initiator;
using AI.Enterprise.Models.Logging;
using AI.Enterprise.Models.Project;
using AI.Enterprise.Models.ProjectWizard;
using AI.Enterprise.Models.User;
using AutoMapper;
using MELDEMEX.Domain.Report;
using MELDEMEX.Domain.Report.Enums;
using MELDEMEX.Enterprise.Models.Report;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;
using Xunit;
using static Security.Tests.Mappers;
using Project = Messages.DataContracts.Project;

namespace Security.Tests;

public class ProjectChangeHistoryRowMappingProfileTests
{
    [Fact]
    public void Each_initiator_fills_only_its_own_field()
    {
        // One id is shared by all rows, so only the field that receives it tells the initiator
        // types apart.
        var id = Guid.NewGuid();
        ProjectChangeHistoryRowModel[] models =
        [
            new() { Initiator = new InitiatorModel { Type = InitiatorType.AccessToken, Id = id } },
            new() { Initiator = new InitiatorModel { Type = InitiatorType.User, Id = id } },
            new() { Initiator = new InitiatorModel { Type = InitiatorType.System, Id = id } },
            new(),
        ];

        var rows = All.Map<ProjectChangeHistoryRow[]>(models);

        // A token fills AccessTokenId, a user fills UserId, the system sets only the flag, and a
        // row with no initiator leaves all three empty.
        Assert.Equal<(Guid?, Guid?, bool)>(
            [(id, null, false), (null, id, false), (null, null, true), (null, null, false)],
            rows.Select(x => (x.AccessTokenId, x.UserId, x.InitiatorIsSystem)));
    }

    [Fact]
    public void A_token_initiator_from_the_member_profile_lands_in_the_token_field_and_rows_map_back_without_initiator()
    {
        var token = new AccessTokenModel { Id = Guid.NewGuid() };
        // The initiator comes from mapping a token model through its own map, so the row map is
        // tested on what that map produces.
        var row = All.Map<ProjectChangeHistoryRow>(new ProjectChangeHistoryRowModel { Id = Guid.NewGuid(), Initiator = All.Map<InitiatorModel>(token) });

        var back = All.Map<ProjectChangeHistoryRowModel>(row);

        Assert.Equal((token.Id, (Guid?)null), (row.AccessTokenId, row.UserId));
        // The reverse map keeps Id but does not rebuild Initiator, even though the row holds a
        // token id.
        Assert.Equal((row.Id, (InitiatorModel?)null), (back.Id, back.Initiator));
    }

    [Fact]
    public void Details_map_both_ways()
    {
        // The second detail has null old and new values, which must come back null after the round
        // trip.
        var details = new[] { new ChangeHistoryDetail { Field = "Name", OldValue = "a", NewValue = "b" }, new ChangeHistoryDetail { Field = "Url" } };

        var back = All.Map<ChangeHistoryDetail[]>(All.Map<ChangeHistoryDetailModel[]>(details));

        Assert.Equal(details.Select(x => (x.Field, x.OldValue, x.NewValue)), back.Select(x => (x.Field, x.OldValue, x.NewValue)));
    }
}

public class LogSettingsMappingProfileTests
{
    /// <summary>
    /// A target type that none of the maps handle: skipped when targets fill the slots, rejected
    /// when mapped to a scope.
    /// </summary>
    private sealed class FileTarget : ITargetSettings;

    [Fact]
    public void Targets_fill_both_slots_and_come_back_splunk_first()
    {
        // The Elastic target is listed first and Splunk second, so the reversed order below shows
        // the list is rebuilt in a fixed order rather than the input order.
        var settings = new LoggerSettings
        {
            Level = LogLevel.Warn,
            Targets = [new ElasticSearchSettings { Host = "es", Port = 9200, IsEnabled = true }, new SplunkSettings { Host = "sp", Port = 8088, IsStructured = true }],
        };

        var log = All.Map<LogSettings>(settings);
        var back = All.Map<LoggerSettings>(log);

        Assert.Equal((LogLevel.Warn, "es", 9200, true, "sp", 8088, true), (log.Level, log.ElasticSearch!.Host, log.ElasticSearch.Port, log.ElasticSearch.IsEnabled, log.Splunk!.Host, log.Splunk.Port, log.Splunk.IsStructured));
        // The rebuilt list holds Splunk at index 0 and Elastic at index 1.
        Assert.Equal((LogLevel.Warn, "sp", "es"), (back.Level, ((SplunkSettings)back.Targets[0]).Host, ((ElasticSearchSettings)back.Targets[1]).Host));
    }

    [Fact]
    public void The_later_splunk_target_wins_other_targets_are_skipped_and_unknown_levels_throw()
    {
        // Two Splunk targets around an unknown one: the slot keeps the later one, "b", the unknown
        // target is dropped, and the Elastic slot stays null.
        var settings = new LoggerSettings { Targets = [new SplunkSettings { Host = "a" }, new FileTarget(), new SplunkSettings { Host = "b" }] };

        var log = All.Map<LogSettings>(settings);

        Assert.Equal(("b", (ElasticSearchTarget?)null), (log.Splunk!.Host, log.ElasticSearch));
        // A LogSettings with both slots empty yields an empty target list.
        Assert.Empty(All.Map<LoggerSettings>(new LogSettings()).Targets);
        // 99 is not a LogLevel member, so each direction, including from the API model, throws
        // ArgumentOutOfRangeException; Throws finds it under any AutoMapper wrapping.
        Throws<ArgumentOutOfRangeException>(() => All.Map<LogSettings>(new LoggerSettings { Level = (LogLevel)99 }));
        Throws<ArgumentOutOfRangeException>(() => All.Map<LoggerSettings>(new LogSettings { Level = (LogLevel)99 }));
        Throws<ArgumentOutOfRangeException>(() => All.Map<LoggerSettings>(new LogSettingsModel { Level = (LogLevel)99 }));
    }

    [Fact]
    public void The_api_model_becomes_logger_settings_and_maps_both_ways_with_the_domain()
    {
        var model = new LogSettingsModel { Level = LogLevel.Error, Splunk = new SplunkTargetModel { Host = "sp" }, ElasticSearch = new ElasticSearchTargetModel { Host = "es", Port = 1 } };

        // The API model is mapped three ways: into the list form, into the domain slots, and back
        // from the domain.
        var settings = All.Map<LoggerSettings>(model);
        var domain = All.Map<LogSettings>(model);
        var back = All.Map<LogSettingsModel>(domain);

        // As when rebuilt from the domain, the list form puts Splunk first.
        Assert.Equal((LogLevel.Error, "sp", "es"), (settings.Level, ((SplunkSettings)settings.Targets[0]).Host, ((ElasticSearchSettings)settings.Targets[1]).Host));
        Assert.Equal((LogLevel.Error, "sp", "es", 1), (domain.Level, domain.Splunk!.Host, domain.ElasticSearch!.Host, domain.ElasticSearch.Port));
        Assert.Equal((LogLevel.Error, "sp", "es", 1), (back.Level, back.Splunk!.Host, back.ElasticSearch!.Host, back.ElasticSearch.Port));
    }

    [Fact]
    public void Targets_map_to_their_scope_and_others_throw_with_their_type_name()
    {
        // Each target in the array maps to its own scope, in order.
        Assert.Equal([ScopeType.Splunk, ScopeType.ElasticSearch], All.Map<ScopeType[]>(new ITargetSettings[] { new SplunkSettings(), new ElasticSearchSettings() }));

        var error = Throws<ArgumentOutOfRangeException>(() => All.Map<ScopeType>(new FileTarget()));

        // The message must name the unhandled type, here the nested FileTarget.
        Assert.Contains(nameof(FileTarget), error.Message);
    }
}

public class ReportsMappingProfileTests
{
    [Fact]
    public void Parameters_keep_the_ignored_members_and_map_back()
    {
        // Stored parameters with non-default values in the members the model map is expected to
        // leave untouched.
        var stored = new UserReportParameters
        {
            Id = Guid.NewGuid(), SaveAsPath = "/r", IncludeDiscardedVulnerabilities = true, IncludeSuppressedVulnerabilities = true,
            IncludeSuspectedVulnerabilities = true, UserId = Guid.NewGuid(), AccessTokenId = Guid.NewGuid(),
        };
        var before = (stored.Id, stored.SaveAsPath, stored.UserId, stored.AccessTokenId);
        var template = Guid.NewGuid();

        // Maps onto the existing object instead of creating one, which is how the stored members
        // are kept.
        All.Map(new UserReportParametersModel { TemplateId = template, CreatePdfPrintVersion = true }, stored);
        // The second, default parameters object is included to show it maps without error.
        var models = All.Map<UserReportParametersModel[]>(new[] { stored, new UserReportParameters() });

        // Id, path and both owner ids are unchanged, and the three include flags checked next stay
        // true.
        Assert.Equal(before, (stored.Id, stored.SaveAsPath, stored.UserId, stored.AccessTokenId));
        Assert.True(stored.IncludeDiscardedVulnerabilities && stored.IncludeSuppressedVulnerabilities && stored.IncludeSuspectedVulnerabilities);
        // TemplateId is stored, but CreatePdfPrintVersion comes back false although the model sent
        // true.
        Assert.Equal((template, false), (models[0].TemplateId, models[0].CreatePdfPrintVersion));
    }

    [Fact]
    public void Templates_are_trimmed_custom_and_keep_their_creator_unless_given_one()
    {
        var creator = Guid.NewGuid();
        // IsFavorite and CompressedData are set so the asserts can show they survive every map
        // below.
        var template = new ReportTemplate { Id = Guid.NewGuid(), UserCreatorId = creator, IsFavorite = true, CompressedData = [1] };

        // The upsert model trims Name, forces Type to Custom, and keeps the creator and favourite
        // flag.
        All.Map(new ReportTemplateUpsertModel { Name = "  Weekly " }, template);
        Assert.Equal(("Weekly", ReportType.Custom, creator, true), (template.Name, template.Type, template.UserCreatorId, template.IsFavorite));

        // The full template model copies Name untrimmed; with no Creator, the stored creator
        // stays.
        All.Map(new ReportTemplateModel { Id = template.Id, Name = " Daily " }, template);
        Assert.Equal((" Daily ", creator), (template.Name, template.UserCreatorId));

        var user = new UserModel { Id = Guid.NewGuid() };
        // A given Creator replaces UserCreatorId with its Id.
        All.Map(new ReportTemplateModel { Creator = user }, template);
        Assert.Equal(user.Id, template.UserCreatorId);
        Assert.Equal<byte>([1], template.CompressedData!);
    }
}

public class PmRuleMappingProfilesTests
{
    /// <summary>
    /// Both rule profiles by name; each theory runs once per profile.
    /// </summary>
    public static TheoryData<string> Profiles => [nameof(PmRulesMappingProfile), nameof(PmRuleMappingProfile)];

    /// <summary>
    /// Builds a mapper from the named profile only, so each run tests that profile's own maps.
    /// </summary>
    private static IMapper Mapper(string profile) =>
        profile == nameof(PmRulesMappingProfile) ? With<PmRulesMappingProfile>() : With<PmRuleMappingProfile>();

    [Theory]
    [MemberData(nameof(Profiles))]
    public void Languages_fold_into_flags_and_the_modifier_into_its_id(string profile)
    {
        var mapper = Mapper(profile);
        // The first rule lists JavaScript before CSharp and has a modifier; the second has no
        // languages and no modifier.
        PmRuleModel[] models =
        [
            new() { ProgrammingLanguages = [ProgrammingLanguages.JavaScript, ProgrammingLanguages.CSharp], ModifiedBy = new UserModel { Id = Guid.NewGuid(), Email = "a@b" } },
            new() { ProgrammingLanguages = [] },
        ];

        var rules = mapper.Map<PmRule[]>(models);
        var back = mapper.Map<PmRuleModel[]>(rules);

        // The list folds into one flag value by bitwise OR, and ModifiedBy becomes its Id.
        Assert.Equal((ProgrammingLanguages.CSharp | ProgrammingLanguages.JavaScript, models[0].ModifiedBy!.Id), (rules[0].ProgrammingLanguages, rules[0].ModifiedByUserId!.Value));
        // Expanding the flags gives CSharp before JavaScript, so the input order is not kept.
        Assert.Equal([ProgrammingLanguages.CSharp, ProgrammingLanguages.JavaScript], back[0].ProgrammingLanguages);
        // Only the modifier's Id comes back; Email is null.
        Assert.Equal((models[0].ModifiedBy!.Id, (string?)null), (back[0].ModifiedBy!.Id, back[0].ModifiedBy!.Email));
        // An empty list folds to None and a missing modifier gives a null id; these map back to an
        // empty list and a null user.
        Assert.Equal((ProgrammingLanguages.None, (Guid?)null), (rules[1].ProgrammingLanguages, rules[1].ModifiedByUserId));
        Assert.Empty(back[1].ProgrammingLanguages);
        Assert.Null(back[1].ModifiedBy);
    }

    [Theory]
    [MemberData(nameof(Profiles))]
    public void Users_map_both_ways_and_leave_the_audit_fields_and_provider_alone(string profile)
    {
        var mapper = Mapper(profile);
        // Audit dates are set before the map so the asserts can show they are not overwritten.
        var created = new DateTime(2026, 3, 4);
        var user = new User { CreatedDate = created, ModifiedDate = created };

        // Maps onto the existing user: Email is copied, while CreatedDate and ModifiedDate keep
        // their values.
        mapper.Map(new UserModel { Id = Guid.NewGuid(), Email = "a@b" }, user);
        var back = mapper.Map<UserModel>(user);

        Assert.Equal(("a@b", created, created), (user.Email, user.CreatedDate, user.ModifiedDate));
        Assert.Equal((user.Id, "a@b"), (back.Id, back.Email));
    }
}

public class ProjectMappingProfileTests
{
    [Fact]
    public void Projects_map_both_ways()
    {
        // The second project has only a name, so default ids and dates must round-trip too.
        var projects = new[] { new Project { Id = Guid.NewGuid(), Name = "a", SettingsId = Guid.NewGuid(), CreationDate = DateTime.Today }, new Project { Name = "b" } };

        var back = All.Map<Project[]>(All.Map<ProjectModel[]>(projects));

        Assert.Equal(projects.Select(x => (x.Id, x.Name, x.SettingsId, x.CreationDate)), back.Select(x => (x.Id, x.Name, x.SettingsId, x.CreationDate)));
    }

    [Fact]
    public void Running_scans_extended_info_and_updater_info_map()
    {
        var scan = new ActiveScanItem { ProjectId = Guid.NewGuid(), ProjectName = "shop" };
        var lastScan = new DateTime(2026, 5, 6);

        // A running scan becomes a project model: ProjectId and ProjectName fill Id and Name, and
        // SettingsId stays Guid.Empty.
        var model = All.Map<ProjectModel>(scan);
        // The extended model's LastScan.Date becomes LastScanDate.
        var project = All.Map<Project>(new ProjectWithExtendedInfoModel { Name = "shop", LastScan = new ScanInfoModel { Date = lastScan } });
        // Round trip through the model, checked by Version.
        var updater = All.Map<UpdaterInfo>(All.Map<UpdaterInfoModel>(new UpdaterInfo { Version = "4.2" }));

        Assert.Equal((scan.ProjectId, "shop", Guid.Empty), (model.Id, model.Name, model.SettingsId));
        Assert.Equal(("shop", lastScan), (project.Name, project.LastScanDate!.Value));
        Assert.Equal("4.2", updater.Version);
    }
}
