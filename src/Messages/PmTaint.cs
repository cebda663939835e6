/*
 * Programming languages, as one value and as pattern-rule flags, and the pattern-matching rule.
 */
namespace Messages.DataContracts.PmTaint;

public enum ProgrammingLanguage
{
    CSharp,
    Vb,
    VBnet,
    CSharpnet,
    Java,
    DotNet,
    CPlusPlus,
    JavaScript,
    Typescript
}

[Flags]
public enum ProgrammingLanguages
{
    None = 0,
    CSharp = 1,
    Java = 2,
    CPlusPlus = 4,
    JavaScript = 8
}

public class PmRule
{
    public Guid Id { get; set; }
    public ProgrammingLanguages ProgrammingLanguages { get; set; }
    public Guid? ModifiedByUserId { get; set; }
    public bool IsReadOnly { get; set; }
}
