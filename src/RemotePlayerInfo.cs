/// <summary>
/// 원격 플레이어 정보
/// </summary>
public class RemotePlayerInfo : PlayerInfo
{
    /// <summary>
    /// 하나의 인스턴스
    /// </summary>
    private static RemotePlayerInfo s_instance = null;

    /// <summary>
    /// Initialize runs inside the constructor, so the user passed in must already carry its archive
    /// and inventory.
    /// </summary>
    public RemotePlayerInfo(TorlatraUser user)
    {
        Initialize(user);
    }

    public static RemotePlayerInfo Instance
    {
        get { return s_instance; }
    }

    public override void Initialize(TorlatraUser user)
    {
        base.Initialize(user);
    }

    /// <summary>
    /// Same lookup as the base: the active index from the archive, then that weapon slot's
    /// inventory item.
    /// </summary>
    public override Item GetEquippedActiveWeaponItem()
    {
        Item item = GetEquippedWeaponItem(GetActiveWeapon());
        return item;
    }
}
