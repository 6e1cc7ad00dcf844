/// <summary>
/// The new-content step between two pages. It has no page of its own: the content server has
/// nothing to download here, so entering it goes straight on to
/// NewContentsAvailableGeneralManager.current.StateToGo.
/// </summary>
public class NewContentAvailableState : AppState
{
    public NewContentAvailableState(AppStatesManager appStatesManager) : base(appStatesManager)
    {
    }

    public override void Enter()
    {
        mAppStatesManager.SetState(NewContentsAvailableGeneralManager.current.StateToGo);
    }
}
