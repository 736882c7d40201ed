/// <summary>
/// Holds build-time product identity, version and service keys as static string fields, next to the
/// Parts class, whose flags record which integrations are switched on for this build. The string
/// fields are public and not readonly, so any code can overwrite them while the game runs and every
/// later reader sees the change. The Parts flags are get-only, so they keep the values they start
/// with.
/// </summary>
public static class GeneratedBuildInfo {
	public static string productName = "Emergency Racing";
	public static string productShortName = "fkr-emergency";
	public static string bundleIdentifier = "com.beltelor.emergency";
	public static string bundleVersion = "1.7";
	public static string customTestGameConfig = "";
	public static string customTestLORVARELGameConfig = "";
	public static string gameVariantName = "";
	public static string androidPublicKey = "YOUR_ANDROID_PUBLIC_KEY";
	/// <summary>
	/// Kept as an array so more than one analytics id can be set; each read returns the same array
	/// instance, so a change to an element is seen by every caller.
	/// </summary>
	public static string[] analyticsIds = new string[]{ "YOUR_ANALYTICS_ID" };
	public static string jsonName = "configs";
	public static string sentryDSN = "YOUR_SENTRY_DSN";
	public static string batchIOSKey = "";
	public static string batchAndroidKey = "YOUR_BATCH_ANDROID_KEY";
	public static string batchGCMSenderId = "YOUR_GCM_SENDER_ID";
	public static string noAdsChartboostAppId = "";
	public static string noAdsChartboostAppSecret = "";
}

/// <summary>
/// Each flag is a get-only static auto-property, so the value comes from its initializer and cannot
/// be reassigned later. Most flags are true; only four are false.
/// </summary>
public static class Parts {
	public static bool adbuddiz { get; } = true;
	public static bool adcolony { get; } = true;
	public static bool admob { get; } = true;
	public static bool appgrade { get; } = true;
	public static bool applovin { get; } = true;
	public static bool appodeal { get; } = false;
	public static bool batch { get; } = true;
	public static bool chartboost { get; } = true;
	public static bool firebase { get; } = true;
	public static bool flymob { get; } = true;
	public static bool giftiz { get; } = false;
	public static bool google_play_services { get; } = true;
	public static bool inlocomedia { get; } = true;
	public static bool inmobi { get; } = true;
	public static bool inneractive { get; } = true;
	public static bool kidoz { get; } = true;
	public static bool mopub { get; } = true;
	public static bool ogury { get; } = true;
	public static bool openiab { get; } = true;
	public static bool prime31_menuitem { get; } = true;
	public static bool prime_iap { get; } = true;
	public static bool revmob { get; } = true;
	public static bool smaato { get; } = true;
	public static bool startapp { get; } = true;
	public static bool superawesome { get; } = true;
	public static bool supersonic { get; } = true;
	public static bool tlpgame { get; } = true;
	public static bool tlpgame_ads { get; } = true;
	public static bool tlpgame_config { get; } = true;
	public static bool tlpgame_standard_ads { get; } = true;
	/// <summary>
	/// False like the appodeal flag, while every other tlpgame flag in this class is true.
	/// </summary>
	public static bool tlpgame_standard_appodeal_ads { get; } = false;
	public static bool tlpgame_standard_shared_ads { get; } = true;
	public static bool unityads { get; } = true;
	public static bool vungle { get; } = true;
	public static bool wildtangent { get; } = false;
}
