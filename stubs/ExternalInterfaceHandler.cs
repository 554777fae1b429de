// Stand-in of the studio's native bridge to the phone's ad, store, sign-in, analytics,
// leaderboard and microphone services. None of those services is here: every request prints a
// line, and the few that answer do so at once.
using System;
using UnityEngine;

public enum eEXTERNAL_REQ_TYPE
{
	Hide_Banner_Ads,
	InitExternalSDK,
	Initialize,
	GoogleAnalyticsEvent,
	SignIn,
	Show_Banner_Top_Ads,
	Show_Banner_Bottom_Ads,
	Show_FullScreen_Ads,
	RateApplication,
	Send_Score,
	Show_Score,
	InAppConsumable,
	InAppNonConsumable,
	ApplicationQuit,
	MicStatus
}

public enum eEXTERNAL_BackGround_FullAds
{
	Activate,
	Deactivate
}

public enum eEXTERNAL_Build_Type
{
	Free,
	Premium,
	Custom,
	FreeWithAlphonso
}

public class ExternalInterfaceHandler
{
	static ExternalInterfaceHandler mInstance;

	public static ExternalInterfaceHandler Instance { get { return mInstance ?? (mInstance = new ExternalInterfaceHandler ()); } }

	public eEXTERNAL_BackGround_FullAds ExternalBackGroundAds { get; set; }
	public bool IsMicOn { get; set; }

	/// <summary>The setting BUILD_TYPE in the environment; Free when it is unset.</summary>
	public eEXTERNAL_Build_Type BuildType { get; set; }

	/// <summary>The store's answer: unpaid. Only a test's own call sets it.</summary>
	public bool IsPurchasePaid { get; set; }

	/// <summary>The last score sent to the leaderboard.</summary>
	public string LastScore { get; private set; }

	ExternalInterfaceHandler ()
	{
		eEXTERNAL_Build_Type eBuildType;
		Enum.TryParse (Environment.GetEnvironmentVariable ("BUILD_TYPE"), out eBuildType);
		BuildType = eBuildType;
	}

	public void SendRequest (eEXTERNAL_REQ_TYPE peType, string pstrId, Action<eEXTERNAL_REQ_TYPE, string, string> pCallback = null)
	{
		Debug.Log ("Bridge: " + peType + " " + pstrId);
		string strStatus = null;
		switch (peType) {
		case eEXTERNAL_REQ_TYPE.InAppConsumable:
		case eEXTERNAL_REQ_TYPE.InAppNonConsumable:
			strStatus = IsPurchasePaid ? "true" : "false";
			break;
		case eEXTERNAL_REQ_TYPE.SignIn:
			strStatus = "false";
			break;
		case eEXTERNAL_REQ_TYPE.MicStatus:
			IsMicOn = pstrId == "1";
			strStatus = "true";
			break;
		case eEXTERNAL_REQ_TYPE.Send_Score:
			LastScore = pstrId;
			strStatus = "true";
			break;
		case eEXTERNAL_REQ_TYPE.ApplicationQuit:
			Application.Quit ();
			break;
		}
		if (strStatus != null && pCallback != null) {
			pCallback (peType, pstrId, strStatus);
		}
	}
}
