using UnityEngine;

public class CrashlyticsManager : MonoBehaviour
{
	public static void InitializeCrashlytics()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			_InitializeCrashlytics();
		}
	}

	private static void _InitializeCrashlytics()
	{
		QuaneRen.Log("_InitializeCrashlytics 1");
		if(MassPack.ValidateMassPackPlugin() == false)
		{
			QuaneRen.Log("_InitializeCrashlytics 2");
			MassPack.InitMassPackPlugin();
		}

		if(MassPack.ValidateMassPackPlugin() == false)
		{
			QuaneRen.Log("_InitializeCrashlytics 3");
			return;
		}

		QuaneRen.Log("_InitializeCrashlytics 4");
		#if (UNITY_ANDROID && !UNITY_EDITOR)
		AndroidJavaRunnable	_runOnUiThread = delegate()
		{
			MassPack.androidMasspackPlugin_.Call("_InitializeCrashlytics");
		};

		MassPack.activityContext_.Call("runOnUiThread", _runOnUiThread);
		#endif
	}

	public static void CrashlyticsCrash()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			_CrashlyticsCrash();
		}
	}

	private static void _CrashlyticsCrash()
	{
		QuaneRen.Log("_CrashlyticsCrash 1");
		if(MassPack.ValidateMassPackPlugin() == false)
		{
			QuaneRen.Log("_CrashlyticsCrash 2");
			MassPack.InitMassPackPlugin();
		}

		if(MassPack.ValidateMassPackPlugin() == false)
		{
			QuaneRen.Log("_CrashlyticsCrash 3");
			return;
		}

		QuaneRen.Log("_CrashlyticsCrash 4");
		#if (UNITY_ANDROID && !UNITY_EDITOR)
		AndroidJavaRunnable	_runOnUiThread = delegate()
		{
			MassPack.androidMasspackPlugin_.Call("_CrashlyticsCrash");
		};
		
		MassPack.activityContext_.Call("runOnUiThread", _runOnUiThread);
		#endif
	}
}
