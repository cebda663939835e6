/*
 * Stored API access token and its scopes.
 */
namespace AI.Domain.AccessToken
{
    public class AccessToken
    {
        public Guid Id { get; set; }
        public string? Key { get; set; }
        public Guid UserCreatorId { get; set; }
        /// <summary>
        /// Holds all scopes as one combined flags value; ScanStart plus Projects is stored as 5.
        /// </summary>
        public Enums.AccessTokenScopes Scopes { get; set; }
        public DateTime CreatedDateTime { get; set; }
    }
}

namespace AI.Domain.AccessToken.Enums
{
    /// <summary>
    /// Each member is a distinct bit, so any set of scopes fits one value.
    /// </summary>
    [Flags]
    public enum AccessTokenScopes
    {
        None = 0,
        ScanStart = 1,
        ScanResults = 2,
        Projects = 4
    }
}
