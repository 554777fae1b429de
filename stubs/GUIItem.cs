// Replacement of the studio's GUI framework, written from its callers: the clickable items.
using UnityEngine;

/// <summary>
/// A press and a release over the item's GUITexture, while its screen takes input, is a click.
/// </summary>
public class GUIItem : MonoBehaviour
{
	internal GUIItemsManager mManager;
	protected bool mbPressed;

	/// <summary>An item that comes back into play starts unpressed.</summary>
	void OnEnable ()
	{
		mbPressed = false;
	}

	protected virtual void Update ()
	{
		if (!mManager || !mManager.TakesInput) {
			mbPressed = false;
			return;
		}
		bool bOver = guiTexture.HitTest (Input.mousePosition);
		if (Input.GetMouseButtonDown (0)) {
			mbPressed = bOver;
		} else if (Input.GetMouseButtonUp (0) && mbPressed) {
			mbPressed = false;
			if (bOver) {
				OnClicked ();
			}
		}
	}

	protected virtual void OnClicked ()
	{
		mManager.OnSelectedEvent (this);
	}
}

public class GUIItemButton : GUIItem
{
	public Texture2D _texNormalState;
	public Texture2D _texHoverState;
	public Texture2D _texSelectedState;
	public Texture2D _texDisabledState;

	protected override void Update ()
	{
		base.Update ();
		if (mManager) {
			guiTexture.texture = !mManager.mbInputEnabled ? _texDisabledState : mbPressed ? _texSelectedState : _texNormalState;
		}
	}
}

/// <summary>
/// A click moves the button from the state its texture shows to the next one, shows that state's
/// texture and gives the object that state's name, then tells the screen.
/// </summary>
public class GUIToggleButton : GUIItem
{
	public Texture2D[] _TextureForState;
	public string[] _NameForState;

	protected override void OnClicked ()
	{
		int iState = (System.Array.IndexOf (_TextureForState, guiTexture.texture) + 1) % _TextureForState.Length;
		guiTexture.texture = _TextureForState [iState];
		name = _NameForState [iState];
		base.OnClicked ();
	}
}
