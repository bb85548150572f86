/// <summary>
/// Holds a StatusFlag set with the GameStatusFlag group registered at construction, and treats the
/// game as clear, and so exitable to the title, only while no GameStatusFlag value is set; a single
/// set flag makes both properties false.
/// </summary>
public class GameStatus
{
    public StatusFlag status = new StatusFlag();

    /// <summary>
    /// 初期化＆デフォルトフラグ追加
    /// </summary>
    public GameStatus()
    {
        status.AddFlagGroup<GameStatusFlag>();
    }

    /// <summary>
    /// タイトルへ戻れるか
    /// </summary>
    public bool CanExitMainGame
    {
        get { return this.IsClearStatus; }
    }

    /// <summary>
    /// クリアに関するフラグが立っているか
    /// </summary>
    public bool IsClearStatus
    {
        get
        {
            foreach (GameStatusFlag flag in System.Enum.GetValues(typeof(GameStatusFlag)))
            {
                if (status.Check(flag))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
