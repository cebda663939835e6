/*
 * Shared contract enums: scan type flags, language groups and found-issue kinds, with the
 * language and language-group conversions.
 */
using Messages.DataContracts.PmTaint;

namespace Messages.DataContracts.Enums
{
    /// <summary>
    /// Scan type flags. The profiles name ScaOnCore and TaintAnalysis, and AutoCheck and
    /// DynamicCodeAnalysis, for the same bit.
    /// </summary>
    [Flags]
    public enum ScanAppType
    {
        None = 0,
        SourceCode = 1,
        Configuration = 2,
        Fingerprint = 4,
        ScaOnCore = 8,
        TaintAnalysis = ScaOnCore,
        AutoCheck = 16,
        DynamicCodeAnalysis = AutoCheck
    }

    public enum ProgrammingLanguageGroup
    {
        DotNet,
        Java,
        CPlusPlus,
        JavaScript
    }

    public enum IssueType
    {
        Vulnerability,
        Weakness,
        Configuration,
        Fingerprint,
        YARA,
        Blackbox
    }
}

namespace Messages.DataContracts.Enums.Extensions
{
    public static class ProgrammingLanguageExtensions
    {
        private static readonly Dictionary<ProgrammingLanguageGroup, ProgrammingLanguage[]> _groups = new()
        {
            // The group's own language comes first: a file names the group, and the first
            // language stands for it.
            { ProgrammingLanguageGroup.DotNet, [ProgrammingLanguage.DotNet, ProgrammingLanguage.CSharp, ProgrammingLanguage.CSharpnet, ProgrammingLanguage.Vb, ProgrammingLanguage.VBnet] },
            { ProgrammingLanguageGroup.Java, [ProgrammingLanguage.Java] },
            { ProgrammingLanguageGroup.CPlusPlus, [ProgrammingLanguage.CPlusPlus] },
            { ProgrammingLanguageGroup.JavaScript, [ProgrammingLanguage.JavaScript, ProgrammingLanguage.Typescript] }
        };

        public static ProgrammingLanguage[] ToProgrammingLanguages(this ProgrammingLanguageGroup group) =>
            _groups.TryGetValue(group, out var languages) ? languages : [];

        public static ProgrammingLanguageGroup ToProgrammingLanguageGroup(this ProgrammingLanguage language) =>
            _groups.First(x => x.Value.Contains(language)).Key;
    }
}
