/// <summary>
/// Base of the app's page states: plain classes that the AppStatesManager enters.
/// </summary>
public class AppState
{
    protected AppStatesManager mAppStatesManager;

    public AppState(AppStatesManager appStatesManager)
    {
        mAppStatesManager = appStatesManager;
    }

    public virtual void Enter()
    {
    }

    /// <summary>
    /// The base has no page before it, so back does nothing.
    /// </summary>
    public virtual void GoToBackState()
    {
    }

    /// <summary>
    /// Passes through the new-content state, which goes on to
    /// NewContentsAvailableGeneralManager.current.StateToGo.
    /// </summary>
    public void ToNewContentAvailableState()
    {
        mAppStatesManager.SetState(mAppStatesManager.newContentAvailableState);
    }
}
