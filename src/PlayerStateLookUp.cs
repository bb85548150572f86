/// <summary>
/// Look state bound to the LookUp input; its animations use the "LookUp" base name, for example
/// "LookUpEnd_L" for the end clip.
/// </summary>
public class PlayerStateLookUp : PlayerStateLookBase
{
    public PlayerStateLookUp( Player player )
        : base( player )
    {
    }


    #region implemented abstract members of PlayerStateLookBase

    protected override string GetAnimeBaseName()
    {
        return "LookUp";
    }

    protected override Player.Input GetStateInput()
    {
        return Player.Input.LookUp;
    }

    #endregion
}
