/*
 * Checks the issue mapping profile. Issues are built by one helper that puts a distinct string in
 * each shared member, then mapped through the assembly-wide mapper into summary and full views.
 * The asserts show which source member, module group and section each issue type feeds. The
 * summary test maps a batch of issues at once. The full-view tests map one issue type at a time
 * and check that sections for other types stay null. One test validates the profile's
 * configuration on its own.
 */
using AI.Domain.IssueTracker;
using AI.Enterprise.Mappings.Projects;
using AI.Enterprise.Models.Issues;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Issue;
using Xunit;
using static Security.Tests.Mappers;

namespace Security.Tests;

public class IssueMappingProfileTests
{
    /// <summary>
    /// Gives every shared member a distinct value, so an assert on a view member shows which source
    /// member it came from; both ids are fresh on each call.
    /// </summary>
    private static T Issue<T>(IssueType type) where T : IssueBaseInfo, new() => new()
    {
        InternalId = Guid.NewGuid(), ScanResultId = Guid.NewGuid(), IssueType = type, Type = "type", Function = "function",
        Source = "source", VulnerableValue = "value", RuleName = "rule", ComponentName = "lib", ComponentVersion = "1.0",
    };

    [Fact]
    public void The_summary_picks_its_value_type_and_module_by_issue_type()
    {
        IssueType[] types = [IssueType.Weakness, IssueType.Blackbox, IssueType.Vulnerability, IssueType.YARA, IssueType.Fingerprint];

        // Issue<IssueBaseInfo> is passed as a method group, so the five summaries come from
        // base-class issues that differ only in IssueType.
        var models = All.Map<VulnerabilityModel[]>(types.Select(Issue<IssueBaseInfo>).ToArray());

        // The value comes from Function for a weakness, from Source for a dynamic-scan issue and
        // from VulnerableValue for the other three.
        Assert.Equal(["function", "source", "value", "value", "value"], models.Select(x => x.VulnerableValue));
        // A YARA issue takes its Type from RuleName; the other four keep Type.
        Assert.Equal(["type", "type", "type", "rule", "type"], models.Select(x => x.Type));
        // Distinct keeps first-occurrence order, so the weakness at index 0 is HybridCode; no
        // group other than these two appears.
        Assert.Equal([ScanModuleGroupType.HybridCode, ScanModuleGroupType.Blackbox], models.Select(x => x.ScanModule).Distinct());
        Assert.Equal(ScanModuleGroupType.Blackbox, models[1].ScanModule);
        // Only the fingerprint summary gets a component, built from ComponentName and
        // ComponentVersion as "lib 1.0"; the others leave it null.
        Assert.Equal([null, null, null, null, "lib 1.0"], models.Select(x => x.VulnerableComponent == null ? null : $"{x.VulnerableComponent.Component} {x.VulnerableComponent.Version}"));
    }

    [Fact]
    public void Every_member_of_the_views_is_mapped() =>
        With<IssueMappingProfile>().ConfigurationProvider.AssertConfigurationIsValid();

    [Fact]
    public void Additional_conditions_count_only_when_not_blank()
    {
        // Whitespace-only, real text and unset conditions; only the second should set the flag.
        IssueBaseInfo[] issues = [new() { AdditionalConditions = "  " }, new() { AdditionalConditions = "if admin" }, new()];

        Assert.Equal([false, true, false], All.Map<VulnerabilityModel[]>(issues).Select(x => x.HasAdditionalConditions));
    }

    [Fact]
    public void A_vulnerability_gets_its_code_best_place_and_ticket()
    {
        var issue = Issue<IssueVulnerability>(IssueType.Vulnerability);
        issue.ScanMode = "taint";
        issue.TextSegments = [new TextSegment { Line = 3, Text = "a" }, new TextSegment { Line = 4, Text = "b" }];
        issue.BestPlaceToFix = new BestPlaceToFix { Place = issue.TextSegments[1] };
        issue.JiraTicketLink = new JiraTicketLink { Key = "SEC-1", Url = "https://tracker/SEC-1" };

        var view = All.Map<VulnerabilityFullModel>(issue);

        // InternalId becomes Id, a vulnerability falls in the HybridCode group, and Function and
        // ScanMode are copied.
        Assert.Equal((issue.InternalId, issue.ScanResultId, ScanModuleGroupType.HybridCode, "function", "taint"), (view.Id, view.ScanResultId, view.ScanModule, view.Function, view.ScanMode));
        Assert.Equal([(3, "a"), (4, "b")], view.VulnerableCode!.Select(x => (x.Line, x.Text)));
        Assert.Equal((4, "b", "SEC-1", "https://tracker/SEC-1"), (view.BestPlaceToFix!.Line, view.BestPlaceToFix.Text, view.JiraTicketLink!.Key, view.JiraTicketLink.Url));
        // Sections that belong to other issue types stay null on a vulnerability view.
        Assert.True(view is { VulnerableConfiguration: null, VulnerableComponent: null, YaraMatch: null, BlackBox: null });
    }

    [Fact]
    public void Weakness_configuration_fingerprint_and_yara_views_fill_only_their_own_members()
    {
        var configuration = Issue<IssueConfiguration>(IssueType.Configuration);
        configuration.ExistingValue = "off";
        configuration.RecommendedValue = "on";
        var fingerprint = Issue<IssueFingerprint>(IssueType.Fingerprint);
        fingerprint.FingerprintIds = ["CVE-1", "CVE-2"];
        var yara = Issue<IssueYaraMatch>(IssueType.YARA);
        yara.Offset = 42;
        // A weakness with only shared members, then the three subtype issues with their own extra
        // members.
        IssueBaseInfo[] issues = [Issue<IssueWeakness>(IssueType.Weakness), configuration, fingerprint, yara];

        var views = issues.Select(x => All.Map<VulnerabilityFullModel>(x)).ToArray();

        Assert.Equal(issues.Select(x => x.InternalId), views.Select(x => x.Id));
        // Of these four views, only the configuration view copies Function.
        Assert.Equal([null, "function", null, null], views.Select(x => x.Function));
        // The coalesce is null only when both VulnerableCode and BlackBox are null, so one assert
        // covers both members for all four views.
        Assert.Equal([null, null, null, null], views.Select(x => (object?)x.VulnerableCode ?? x.BlackBox));
        Assert.Equal(("off", "on"), (views[1].VulnerableConfiguration!.ExistingValue, views[1].VulnerableConfiguration!.RecommendedValue));
        var component = views[2].VulnerableComponent!;
        Assert.Equal(("lib", "1.0", fingerprint.FingerprintIds), (component.Component, component.Version, component.CveIds));
        // A YARA view takes its Type from RuleName, and its match section carries Offset as a long
        // along with the same rule name.
        Assert.Equal(("rule", 42L, "rule"), (views[3].Type, views[3].YaraMatch!.Offset, views[3].YaraMatch!.RuleName));
        Assert.True(views[0] is { VulnerableConfiguration: null, VulnerableComponent: null, YaraMatch: null });
        Assert.True(views[1] is { VulnerableComponent: null, YaraMatch: null } && views[2] is { VulnerableConfiguration: null, YaraMatch: null });
        Assert.True(views[3] is { VulnerableConfiguration: null, VulnerableComponent: null });
    }

    [Fact]
    public void A_dynamic_scan_issue_gets_its_detail_and_exploit_data()
    {
        var issue = Issue<IssueBlackBox>(IssueType.Blackbox);
        issue.Url = "https://shop/login";
        issue.VulnerableExpression = "expression";
        // Set so the test can show the dynamic-scan view drops BestPlaceToFix even when the source
        // has one.
        issue.BestPlaceToFix = new BestPlaceToFix { Place = new TextSegment() };
        issue.ExploitData = new IssueExploitData { Request = "GET /login", Response = "200" };

        var view = All.Map<VulnerabilityFullModel>(issue);
        // An issue with no exploit data, for the null case.
        var bare = All.Map<VulnerabilityFullModel>(Issue<IssueBlackBox>(IssueType.Blackbox));

        Assert.Equal((issue.InternalId, ScanModuleGroupType.Blackbox, "https://shop/login"), (view.Id, view.ScanModule, view.BlackBox!.Url));
        Assert.Equal(("GET /login", "200"), (view.BlackBox.ExploitData!.Request, view.BlackBox.ExploitData.Response));
        // Code-oriented members stay null on a dynamic-scan view, including Function and
        // VulnerableExpression, though both are set on the source.
        Assert.True(view is { Function: null, VulnerableExpression: null, BestPlaceToFix: null, VulnerableCode: null, YaraMatch: null, VulnerableConfiguration: null });
        // The BlackBox section is still created when the source lacks exploit data; only
        // ExploitData inside it is null.
        Assert.Null(bare.BlackBox!.ExploitData);
    }
}
