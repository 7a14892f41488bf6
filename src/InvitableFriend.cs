/// <summary>
/// A Facebook friend who can be invited to the game.
/// </summary>
public class InvitableFriend
{
    public string name;
}
