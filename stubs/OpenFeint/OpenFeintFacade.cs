// Stand-in for the OpenFeint facade (sign-in, scores, achievements, dashboard): nobody is ever signed
// in here, so nothing is posted or opened.
public class OpenFeintFacade
{
	protected bool initialized;

	public virtual void Init(string name, string key, string secret, string id, int orientation) { initialized = true; }
	public virtual bool isInitialized() { return initialized; }
	public virtual bool isUserLoggedIn() { return false; }
	public virtual void OpenDashboard() { }
	public virtual void LaunchDashboardWithLeaderboardID(string leaderboardId) { }
	public virtual void SubmitScore(string leaderboardId, int score) { }
	public virtual void UnlockAchievement(int achievementId) { }
	public virtual void SubmitAchievement(int achievementId) { }
}
