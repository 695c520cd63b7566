// Stand-in for the Mobclix Android ads plugin: shows no ads; the screen density is 1.
using UnityEngine;

public enum MobclixAndroidAd
{
	AD_BANNER,
	AD_320x53
}

public static class MobclixAndroid
{
	public static float getScreenDensity()
	{
		return 1f;
	}

	public static void createBanner(MobclixAndroidAd ad, float x, float y)
	{
	}

	public static void destroyBanner()
	{
	}

	public static void requestAndDisplayFullScreenAd()
	{
	}
}
