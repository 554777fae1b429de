// Replacement of the studio's GUI framework, written from its callers: the base of every screen.
using System.Collections;
using UnityEngine;

public enum eGUI_ITEMS_MANAGER_STATE
{
	Entering,
	Settled,
	Exiting,
	Gone
}

/// <summary>
/// A screen: it enters, settles on a later frame, hands its items' clicks to OnSelectedEvent while
/// it takes input, and leaves through its items' exit animations.
/// </summary>
public class GUIItemsManager : MonoBehaviour
{
	public ScreenManager _screenManager;
	protected eGUI_ITEMS_MANAGER_STATE meState;
	internal bool mbInputEnabled = true;

	internal bool TakesInput { get { return mbInputEnabled && meState <= eGUI_ITEMS_MANAGER_STATE.Settled; } }

	public void Init ()
	{
		foreach (GUIItem item in GetComponentsInChildren<GUIItem> (true)) {
			item.mManager = this;
		}
		meState = eGUI_ITEMS_MANAGER_STATE.Entering;
		StartCoroutine (Enter ());
	}

	IEnumerator Enter ()
	{
		yield return null;
		if (meState == eGUI_ITEMS_MANAGER_STATE.Entering) {
			meState = eGUI_ITEMS_MANAGER_STATE.Settled;
			OnEntryAnimationCompleted ();
		}
	}

	/// <summary>Starts leaving; returns how long the longest item exit lasts.</summary>
	internal float BeginExit ()
	{
		meState = eGUI_ITEMS_MANAGER_STATE.Exiting;
		float fLongest = 0;
		foreach (MenuItemExitAnim anim in GetComponentsInChildren<MenuItemExitAnim> (true)) {
			fLongest = System.Math.Max (fLongest, anim._InitialStartDelay + anim._Duration);
		}
		return fLongest;
	}

	internal void EndExit ()
	{
		meState = eGUI_ITEMS_MANAGER_STATE.Gone;
		OnExitAnimationCompleted ();
	}

	public virtual void OnSelectedEvent (GUIItem item)
	{
	}

	public virtual void OnEntryAnimationCompleted ()
	{
	}

	public virtual void OnExitAnimationCompleted ()
	{
	}
}
