/// <summary>
/// Told by the receiver of a request whether it was taken.
/// </summary>
public interface INotificationCallback
{
    void SuccessfulCallback();

    void FailedCallback();
}

/// <summary>
/// A station built from its upgrade levels: Init in the game, PreviewInit and ShowUpgrade in the shop.
/// </summary>
public interface IUpgradeObject
{
    void Init();

    void PreviewInit();

    void ShowUpgrade(UpgradeValue upgradeValue);
}

public interface ITutorialImplementation
{
    void Launch();
}
