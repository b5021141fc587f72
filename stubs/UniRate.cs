// Stand-in for UniRate (the "rate this app" prompt). There is no store to rate in, so the prompt answers as
// declined at once.
#pragma warning disable CS0067 // events raised only by a real store
public class UniRate
{
	public enum Error { BundleIdDoesNotMatchAppStore, AppNotFoundOnAppStore, NotTheLatestVersion, NetworkError }
	public delegate void OnUniRateFaildDelegate(Error error);
	public delegate void OnUserAttemptToRateDelegate();
	public delegate void OnUserDeclinedToRateDelegate();
	public delegate void OnUserWantReminderToRateDelegate();

	public event OnUniRateFaildDelegate OnUniRateFaild;
	public event OnUserAttemptToRateDelegate OnUserAttemptToRate;
	public event OnUserDeclinedToRateDelegate OnUserDeclinedToRate;
	public event OnUserWantReminderToRateDelegate OnUserWantReminderToRate;

	private static UniRate instance;
	public static UniRate Instance { get { return instance ?? (instance = new UniRate()); } }

	public void ShowPrompt()
	{
		UnityEngine.Host.Output?.Invoke("UniRate: rate prompt shown, declined (no store to rate in)");
		if (OnUserDeclinedToRate != null) OnUserDeclinedToRate();
	}
}
