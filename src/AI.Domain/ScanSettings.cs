/*
 * Scan modules and the parts of the dynamic-scan (black-box) settings: proxy, login and address
 * lists.
 */
using AI.Domain.ScanSettings.BlackBox.Enums;

namespace AI.Domain.ScanSettings.Enums
{
    /// <summary>
    /// The pairs that the profiles use under two names for one module share one value.
    /// </summary>
    public enum ScanModuleType
    {
        Code,
        Dast = Code,
        SecurityMisconfigurations,
        PatternMatching = SecurityMisconfigurations,
        OralceJava,
        Sca = OralceJava,
        DynamicCodeAnalysis,
        BlackBox = DynamicCodeAnalysis,
        Components,
        HiddenFileCheck
    }
}

namespace AI.Domain.ScanSettings.BlackBox.Enums
{
    public enum AuthType
    {
        None,
        Form,
        Http,
        Cookie
    }

    public enum BlackBoxFormDetection
    {
        Static = 1
    }
}

namespace AI.Domain.ScanSettings.BlackBox
{
    public class BlackBoxProxySettings
    {
        public bool IsEnabled { get; set; }
        public string? Host { get; set; }
        public int? Port { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
        public Guid? CredentialsId { get; set; }
    }

    public class BlackBoxAuthentication
    {
        public AuthenticationItem? AuthItem { get; set; }
    }

    /// <summary>Creates its credentials, so that login values can be written at once.</summary>
    public class AuthenticationItem
    {
        public AuthenticationCredentials Credentials { get; set; } = new();
        public string? FormUrl { get; set; }
        public string? FormXpath { get; set; }
        public string? RegexpOfSuccess { get; set; }
        public BlackBoxFormDetection FormDetection { get; set; }
        public string? TestUrl { get; set; }
    }

    public class AuthenticationCredentials
    {
        public AuthType Type { get; set; }
        public MappedAuthenticationObject Login { get; set; } = new();
        public MappedAuthenticationObject Password { get; set; } = new();
        public string? Cookie { get; set; }
    }

    /// <summary>A login field: its name in the form and its value.</summary>
    public class MappedAuthenticationObject
    {
        public string? Name { get; set; }
        public string? Value { get; set; }
    }

    public class BlackBoxAddress
    {
        public string? Address { get; set; }
    }
}
