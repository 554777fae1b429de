// Replacement of the studio's GUI framework, written from its callers: screens in and out.
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows one screen at a time from its screen prefabs. A screen leaves before the next one is
/// created, named exactly as asked.
/// </summary>
public class ScreenManager : MonoBehaviour
{
	public GameObject[] _Screens;
	public string defaultScreen;
	GUIItemsManager mscrCurrentScreen;

	void Start ()
	{
		LoadScreen (string.IsNullOrEmpty (defaultScreen) ? _Screens [0].name : defaultScreen);
	}

	public void LoadScreen (string pstrName)
	{
		StartCoroutine (LeaveThenShow (pstrName));
	}

	/// <summary>The current screen leaves, then the screen and this manager are destroyed.</summary>
	public void closeScreenManager ()
	{
		StartCoroutine (LeaveThenShow (null));
	}

	public void EnableInput ()
	{
		mscrCurrentScreen.mbInputEnabled = true;
	}

	public void DisableInput ()
	{
		mscrCurrentScreen.mbInputEnabled = false;
	}

	IEnumerator LeaveThenShow (string pstrName)
	{
		GUIItemsManager scrLeaving = mscrCurrentScreen;
		if (scrLeaving) {
			yield return new WaitForSeconds (scrLeaving.BeginExit ());
			scrLeaving.EndExit ();
			Destroy (scrLeaving.gameObject);
		}
		if (pstrName == null) {
			Destroy (gameObject);
		} else {
			GameObject oScreen = (GameObject)Instantiate (System.Array.Find (_Screens, o => o.name == pstrName));
			oScreen.name = pstrName;
			oScreen.transform.parent = transform;
			mscrCurrentScreen = oScreen.GetComponent<GUIItemsManager> ();
			mscrCurrentScreen._screenManager = this;
		}
	}
}

/// <summary>
/// An item's exit: it starts after the delay and lasts the duration; its screen waits for the
/// longest one before it goes.
/// </summary>
public class MenuItemExitAnim : MonoBehaviour
{
	public float _InitialStartDelay;
	public float _Duration;
}
