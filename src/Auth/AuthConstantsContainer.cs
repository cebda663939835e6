/*
 * Converts SAML 2.0 signature algorithms and name-ID policies between the domain enums and their
 * standard identifiers: the W3C XML Signature algorithm URIs and the SAML name-ID format URNs.
 * Each direction has its own static lookup table, and each Map method is an overload pair, one per
 * direction. Null passes through only for signature algorithms. A value missing from a table
 * throws ArgumentOutOfRangeException rather than falling back to a default.
 */
using AI.Domain.ExternalAuth.Enums;

namespace AI.Enterprise.Mappings.Auth;

internal static class AuthConstantsContainer
{
    /// <summary>
    /// Forward table for signature algorithms. It must list the same pairs as the reverse table
    /// below, or a value could map one way but throw on the way back.
    /// </summary>
    private static readonly Dictionary<Saml2SignatureAlgorithm, string> _signatureAlgorithmToString = new()
                                                                                                      {
                                                                                                          { Saml2SignatureAlgorithm.RsaSha1, "http://www.w3.org/2000/09/xmldsig#rsa-sha1" },
                                                                                                          { Saml2SignatureAlgorithm.RsaSha256, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256" },
                                                                                                          { Saml2SignatureAlgorithm.RsaSha512, "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512" },
                                                                                                          { Saml2SignatureAlgorithm.DsaSha1, "http://www.w3.org/2000/09/xmldsig#dsa-sha1" }
                                                                                                      };

    /// <summary>
    /// String keys use the default ordinal, case-sensitive comparer, so an identifier must match
    /// exactly, including case and with no surrounding whitespace.
    /// </summary>
    private static readonly Dictionary<string, Saml2SignatureAlgorithm> _signatureAlgorithmToEnum = new()
                                                                                                    {
                                                                                                        { "http://www.w3.org/2000/09/xmldsig#rsa-sha1", Saml2SignatureAlgorithm.RsaSha1 },
                                                                                                        { "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", Saml2SignatureAlgorithm.RsaSha256 },
                                                                                                        { "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512", Saml2SignatureAlgorithm.RsaSha512 },
                                                                                                        { "http://www.w3.org/2000/09/xmldsig#dsa-sha1", Saml2SignatureAlgorithm.DsaSha1 }
                                                                                                    };

    /// <summary>
    /// Any new Saml2NameIdPolicy member needs an entry here and in the reverse table; otherwise
    /// mapping it throws.
    /// </summary>
    private static readonly Dictionary<Saml2NameIdPolicy, string> _nameIdPolicyToString = new()
                                                                                          {
                                                                                              { Saml2NameIdPolicy.Unspecified, "urn:oasis:names:tc:SAML:1.1:nameid-format:unspecified" },
                                                                                              { Saml2NameIdPolicy.Persistent, "urn:oasis:names:tc:SAML:2.0:nameid-format:persistent" },
                                                                                              { Saml2NameIdPolicy.Transient, "urn:oasis:names:tc:SAML:2.0:nameid-format:transient" },
                                                                                              { Saml2NameIdPolicy.EmailAddress, "urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress" }
                                                                                          };

    /// <summary>
    /// Lookup is case-sensitive, so urn:oasis:names:tc:SAML:1.1:nameid-format:emailaddress written
    /// in lowercase would not match the emailAddress key and would throw.
    /// </summary>
    private static readonly Dictionary<string, Saml2NameIdPolicy> _nameIdPolicyToEnum = new()
                                                                                        {
                                                                                            { "urn:oasis:names:tc:SAML:1.1:nameid-format:unspecified", Saml2NameIdPolicy.Unspecified },
                                                                                            { "urn:oasis:names:tc:SAML:2.0:nameid-format:persistent", Saml2NameIdPolicy.Persistent },
                                                                                            { "urn:oasis:names:tc:SAML:2.0:nameid-format:transient", Saml2NameIdPolicy.Transient },
                                                                                            { "urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress", Saml2NameIdPolicy.EmailAddress }
                                                                                        };

    /// <summary>
    /// Calling either overload with a bare null literal is ambiguous and does not compile, because
    /// both parameter types accept null; a typed null variable picks one. A value outside the four
    /// listed, such as an integer cast to the enum, throws.
    /// </summary>
    internal static string? MapSignAlgorithm(Saml2SignatureAlgorithm? algorithm)
    {
        if (algorithm == null)
        {
            return null;
        }

        if (_signatureAlgorithmToString.TryGetValue(algorithm.Value, out var toReturn))
        {
            return toReturn;
        }

        throw new ArgumentOutOfRangeException(nameof(algorithm), algorithm, "Couldn't map Saml2 signature algorithm");
    }

    /// <summary>
    /// Null in gives null out, so an absent setting stays absent. Any non-null string that is not
    /// one of the four URIs throws instead of becoming null.
    /// </summary>
    internal static Saml2SignatureAlgorithm? MapSignAlgorithm(string? algorithm)
    {
        if (algorithm is null) return null;

        if (_signatureAlgorithmToEnum.TryGetValue(algorithm, out var toReturn))
        {
            return toReturn;
        }

        throw new ArgumentOutOfRangeException(nameof(algorithm), algorithm, "Couldn't map Saml2 signature algorithm");
    }

    /// <summary>
    /// There is no null path: the parameter is non-nullable, and every policy value must have a
    /// table entry.
    /// </summary>
    internal static string MapNameIdPolicy(Saml2NameIdPolicy policy)
    {
        if (_nameIdPolicyToString.TryGetValue(policy, out var toReturn))
        {
            return toReturn;
        }

        throw new ArgumentOutOfRangeException(nameof(policy), policy, "Couldn't map Saml2 NameId policy");
    }
    /// <summary>
    /// Unlike MapSignAlgorithm, a null string is not handled here. Dictionary.TryGetValue throws
    /// ArgumentNullException for a null key before the ArgumentOutOfRangeException path is reached.
    /// </summary>
    internal static Saml2NameIdPolicy MapNameIdPolicy(string policy)
    {
        if (_nameIdPolicyToEnum.TryGetValue(policy, out var toReturn))
        {
            return toReturn;
        }

        throw new ArgumentOutOfRangeException(nameof(policy), policy, "Couldn't map Saml2 NameId policy");
    }
}
