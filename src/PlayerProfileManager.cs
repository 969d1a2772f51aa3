/*
 * Gives the current player's profile, whose progress UserData keeps.
 */
public class PlayerProfileManager : GlobalSingletonBehaviour<PlayerProfileManager>
{
    public UserData GetCurrentProfile(bool create)
    {
        return GlobalSingletonBehaviour<UserData>.I;
    }
}
