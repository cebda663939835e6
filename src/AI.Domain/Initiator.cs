/*
 * Who started an action: a user, an API access token or the system.
 */
namespace AI.Domain.Initiator;

public enum InitiatorType
{
    User,
    AccessToken,
    // The member profile writes Api and the change-history profile reads AccessToken: one value.
    Api = AccessToken,
    System
}
