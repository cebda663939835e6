/*
 * Tests the scan settings profile. A default-filled settings object with Java and dynamic scanning
 * is mapped to the API model and back. Further tests cover which sections are filled for a given
 * language and scan type, proxy defaults, the three login types, and writing a dynamic-scan model
 * back into settings. JavaWithDynamicScan and Login build the inputs, and Login pads several
 * strings with spaces so the asserts show where values are trimmed. Some maps go onto existing
 * objects through IBlackBoxSettings or IScanSettings, so only that part changes.
 */
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;
using AI.Domain.ScanSettings.Enums;
using AI.Enterprise.Models.Scan.Settings;
using AI.Enterprise.Models.Scan.Settings.BlackBox;
using AI.Enterprise.Models.Scan.Settings.BlackBox.Authentication;
using Messages.AI2;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.ScanSettings.Abstract;
using Xunit;
using static Security.Tests.Mappers;

namespace Security.Tests;

public class ScanSettingsMappingProfileTests
{
    /// <summary>
    /// Fills both form and cookie data whatever the login type, with padded address, xpath, success
    /// pattern and cookie, and a password object with no value.
    /// </summary>
    private static BlackBoxAuthentication Login(AuthType type) => new()
    {
        AuthItem = new AuthenticationItem
        {
            Credentials = new AuthenticationCredentials
            {
                Type = type, Cookie = " sid=1 ",
                Login = new MappedAuthenticationObject { Name = "user", Value = "admin" },
                Password = new MappedAuthenticationObject { Name = "pass" },
            },
            FormUrl = " https://shop/login ", FormXpath = " //form ", RegexpOfSuccess = " Welcome ", TestUrl = " https://shop/check ", FormDetection = BlackBoxFormDetection.Static,
        },
    };

    private static ScanSettings JavaWithDynamicScan()
    {
        // The cast turns SetDefaults' result back into the concrete type the builder sets members
        // on.
        var settings = (ScanSettings)ScanSettingsDefaults.SetDefaults(new ScanSettings());
        settings.Name = "shop";
        settings.ProgrammingLanguage = ProgrammingLanguage.Java;
        // Taint and dynamic analysis together, with both analysis switches turned on next.
        settings.ScanAppType = ScanAppType.TaintAnalysis | ScanAppType.DynamicCodeAnalysis;
        settings.UseTaintAnalysis = settings.UsePmAnalysis = true;
        settings.JavaParameters = "-Xmx2g";
        settings.Site = "https://shop";
        // Each header is a two-element key and value array; the model turns these into key and
        // value pairs.
        settings.CustomHeaders = [["X-Token", "abc"], ["X-Env", "test"]];
        settings.WhiteListedAddresses = [new BlackBoxAddress { Address = "https://shop/api" }, new BlackBoxAddress { Address = "https://shop/app" }];
        settings.ProxySettings = new BlackBoxProxySettings { IsEnabled = true, Host = "proxy", Port = 8080, Username = "p", Password = "pw" };
        settings.Authentication = Login(AuthType.Form);
        // Recipients are one comma-separated string, copied unchanged into ReportEmailRecipients.
        settings.ReportMailSenderParameters = new ReportMailSenderParameters { EmailRecipients = "dev@shop,sec@shop" };
        return settings;
    }

    [Fact]
    public void A_java_project_with_dynamic_scanning_becomes_the_model_and_back()
    {
        var model = All.Map<ScanSettingsModel>(JavaWithDynamicScan());
        var back = All.Map<ScanSettings>(model);

        // Java parameters fill the Java section, and the .NET section stays null.
        Assert.Equal(("shop", "-Xmx2g", (DotNetSettingsModel?)null, "dev@shop,sec@shop"), (model.ProjectName, model.JavaSettings!.Parameters, model.DotNetSettings, model.ReportEmailRecipients));
        // These flags and switches give three modules: code, misconfigurations and dynamic
        // analysis.
        Assert.Equal([ScanModuleType.Code, ScanModuleType.SecurityMisconfigurations, ScanModuleType.DynamicCodeAnalysis], model.ScanModules);
        var blackBox = model.BlackBoxSettings!;
        // IsActive is true here, and the form login appears under Authentication.Form with its
        // Login value.
        Assert.Equal((true, "https://shop", "proxy", 8080, AuthType.Form, "admin"), (blackBox.IsActive, blackBox.Site, blackBox.ProxySettings!.Host, blackBox.ProxySettings.Port, blackBox.Authentication!.Type, blackBox.Authentication.Form!.Login));
        Assert.Equal([("X-Token", "abc"), ("X-Env", "test")], blackBox.AdditionalHttpHeaders!.Select(x => (x.Key, x.Value)));
        Assert.Equal(["https://shop/api", "https://shop/app"], blackBox.WhiteListedAddresses!.Select(x => x.Address));
        // The reverse map restores the scan type flags, both switches and the recipients object.
        Assert.Equal((ScanAppType.TaintAnalysis | ScanAppType.DynamicCodeAnalysis, true, true, "dev@shop,sec@shop"),
            (back.ScanAppType, back.UseTaintAnalysis, back.UsePmAnalysis, back.ReportMailSenderParameters!.EmailRecipients));
        Assert.Equal(("shop", "-Xmx2g", "https://shop", "admin", "proxy"), (back.Name, back.JavaParameters, back.Site, back.Authentication!.AuthItem!.Credentials.Login.Value, back.ProxySettings!.Host));
    }

    [Fact]
    public void Language_and_scan_type_decide_which_sections_are_filled()
    {
        var settings = (ScanSettings)ScanSettingsDefaults.SetDefaults(new ScanSettings());
        settings.ProgrammingLanguage = ProgrammingLanguage.CSharp;
        settings.ScanAppType = ScanAppType.SourceCode;
        settings.SolutionFile = "shop.sln";

        // Mapped before RunAutocheckAfterScan is set: a C# source-only scan gets a .NET section,
        // no Java or dynamic-scan section, and an empty string for recipients.
        var model = All.Map<ScanSettingsModel>(settings);
        // With this set, the next map creates the dynamic-scan section, yet its IsActive stays
        // false.
        settings.RunAutocheckAfterScan = true;

        Assert.Equal(("shop.sln", (JavaSettingsModel?)null, (BlackBoxSettingsModel?)null, ""), (model.DotNetSettings!.SolutionFile, model.JavaSettings, model.BlackBoxSettings, model.ReportEmailRecipients));
        Assert.Equal([ScanModuleType.Code], model.ScanModules);
        Assert.False(All.Map<ScanSettingsModel>(settings).BlackBoxSettings!.IsActive);
        var back = All.Map<ScanSettings>(model);
        // An empty recipients string maps back to null, while proxy settings are still created
        // though the model had no dynamic-scan section.
        Assert.Equal((null, true), (back.ReportMailSenderParameters, back.ProxySettings != null));
    }

    [Fact]
    public void Proxy_fills_an_empty_password_and_the_old_default_port_and_maps_back()
    {
        // The first proxy is enabled with no password or port; the second is disabled with a port
        // and a password.
        var proxies = new[] { new BlackBoxProxySettings { IsEnabled = true, Username = "u" }, new BlackBoxProxySettings { Port = 81, Password = "pw" } };

        var models = All.Map<BlackBoxProxySettingsModel[]>(proxies);
        var back = All.Map<BlackBoxProxySettings>(models[0]);

        // A missing password becomes "" and a missing port 3128; given values pass through,
        // IsEnabled becomes IsActive and Username becomes Login.
        Assert.Equal([(true, "u", "", 3128), (false, null, "pw", 81)], models.Select(x => (x.IsActive, x.Login, x.Password, x.Port)));
        // The filled-in password and port survive the reverse map.
        Assert.Equal((true, "u", "", 3128), (back.IsEnabled, back.Username, back.Password, back.Port!.Value));
    }

    [Fact]
    public void Logins_of_each_type_map_both_ways_with_their_trims()
    {
        // One source per login type; each fills only the section for its type.
        var form = All.Map<BlackBoxAuthenticationFullModel>(Login(AuthType.Form)).Form!;
        var http = All.Map<BlackBoxAuthenticationFullModel>(Login(AuthType.Http)).Http!;
        var cookie = All.Map<BlackBoxAuthenticationFullModel>(Login(AuthType.Cookie));

        // The form section takes its keys from the Name members, trims the address, xpath and
        // success pattern, and gives "" for the missing password.
        Assert.Equal(("user", "pass", "admin", "", "https://shop/login", "//form", "Welcome"), (form.LoginKey, form.PasswordKey, form.Login, form.Password, form.FormAddress, form.FormXPath, form.ValidationTemplate));
        // The HTTP section trims TestUrl into ValidationAddress.
        Assert.Equal(("admin", "", "https://shop/check"), (http.Login, http.Password, http.ValidationAddress));
        // The cookie section keeps its padding on the way to the model; trimming happens on the
        // way back.
        Assert.Equal((" https://shop/check ", " Welcome ", " sid=1 ", null, null), (cookie.Cookie!.ValidationAddress, cookie.Cookie.ValidationTemplate, cookie.Cookie.Cookie, cookie.Form, cookie.Http));

        var formBack = All.Map<BlackBoxAuthentication>(new BlackBoxAuthenticationFullModel { Type = AuthType.Form, Form = form }).AuthItem!;
        var httpBack = All.Map<BlackBoxAuthentication>(new BlackBoxAuthenticationFullModel { Type = AuthType.Http, Http = http }).AuthItem!;
        var cookieBack = All.Map<BlackBoxAuthentication>(cookie).AuthItem!;
        var noTestUrl = Login(AuthType.Http);
        // A null TestUrl must give a null ValidationAddress rather than fail on the trim.
        noTestUrl.AuthItem!.TestUrl = null;
        // Cleared after cookieBack was mapped, for the null check below.
        cookie.Cookie.ValidationAddress = cookie.Cookie.ValidationTemplate = null;
        Assert.Null(All.Map<BlackBoxAuthenticationFullModel>(noTestUrl).Http!.ValidationAddress);
        Assert.Null(All.Map<BlackBoxAuthentication>(cookie).AuthItem!.TestUrl);

        Assert.Equal((AuthType.Form, "user", "admin", "https://shop/login", BlackBoxFormDetection.Static), (formBack.Credentials.Type, formBack.Credentials.Login.Name, formBack.Credentials.Login.Value, formBack.FormUrl, formBack.FormDetection));
        // The HTTP login has no key, so Login.Name comes back null.
        Assert.Equal((AuthType.Http, null, "admin", "https://shop/check"), (httpBack.Credentials.Type, httpBack.Credentials.Login.Name, httpBack.Credentials.Login.Value, httpBack.TestUrl));
        // Mapping back trims the cookie section's address, template and cookie.
        Assert.Equal((AuthType.Cookie, "https://shop/check", "Welcome", "sid=1"), (cookieBack.Credentials.Type, cookieBack.TestUrl, cookieBack.RegexpOfSuccess, cookieBack.Credentials.Cookie));
        // A null source maps to null.
        Assert.Null(All.Map<BlackBoxAuthenticationFullModel>(null));
    }

    [Fact]
    public void The_active_switch_is_the_auto_check_bit_alone()
    {
        var settings = JavaWithDynamicScan();
        // Maps only the dynamic-scan part of the settings.
        var model = All.Map<BlackBoxSettingsModel>(settings.BlackBox);

        model.IsActive = false;
        // Maps onto the existing settings through the interface, so only its members change.
        All.Map<BlackBoxSettingsModel, IBlackBoxSettings>(model, settings);
        // With IsActive false, the dynamic analysis flag is gone and only TaintAnalysis remains.
        Assert.Equal(ScanAppType.TaintAnalysis, settings.ScanAppType);
        Assert.False(All.Map<BlackBoxSettingsModel>(settings.BlackBox).IsActive);

        model.IsActive = true;
        All.Map<BlackBoxSettingsModel, IBlackBoxSettings>(model, settings);
        // With IsActive true, AutoCheck is added to TaintAnalysis.
        Assert.Equal(ScanAppType.TaintAnalysis | ScanAppType.AutoCheck, settings.ScanAppType);
        // The model's Site is written to both Site and AutocheckSite.
        Assert.Equal(("https://shop", "https://shop"), (settings.Site, settings.AutocheckSite));
        // Headers go back into the key and value array form.
        Assert.Equal(["X-Token", "abc"], settings.CustomHeaders![0]);
    }

    [Fact]
    public void The_model_becomes_scan_settings_through_the_converter()
    {
        var model = All.Map<BlackBoxSettingsModel>(JavaWithDynamicScan().BlackBox);
        // A null list, to check that the result gets an empty list.
        model.WhiteListedAddresses = null;

        // Mapping to the interface creates a ScanSettings.
        var created = Assert.IsType<ScanSettings>(All.Map<IScanSettings>(model));
        var existing = new ScanSettings { Name = "kept", ScanAppType = ScanAppType.SourceCode };
        // Maps onto an existing object through the interface, so its name and earlier flags stay.
        All.Map(model, (IScanSettings)existing);

        // A new object gets AutoCheck alone as its scan type.
        Assert.Equal((ScanAppType.AutoCheck, "https://shop", "admin", 0), (created.ScanAppType, created.Site, created.Authentication!.AuthItem!.Credentials.Login.Value, created.WhiteListedAddresses!.Count));
        // The existing object keeps Name, and AutoCheck is added to SourceCode.
        Assert.Equal(("kept", ScanAppType.SourceCode | ScanAppType.AutoCheck, "proxy"), (existing.Name, existing.ScanAppType, existing.ProxySettings!.Host));
    }
}
