/*
 * Stored user and the short user info shown as a member.
 */
namespace AI.Domain.User;

public class User
{
    public Guid Id { get; set; }
    public string? Email { get; set; }
    public ExternalAuth.AuthProvider? AuthProvider { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime ModifiedDate { get; set; }
}

public class UserInfo
{
    public Guid Id { get; set; }
    public string? Name { get; set; }
}
