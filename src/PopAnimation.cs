/*
 * Scales a sprite from _fStartScale toward _fEndScale, then fades its alpha to zero and destroys
 * it. Progress freezes whenever GameManager.IsGamePlayActive is false.
 */
using UnityEngine;

public class PopAnimation : MonoBehaviour 
{
	public float 	_fStartScale,_fEndScale;
	float 					mfScale;						
	public float 	_fScaleSpeed;
	public float 	_fFadeOutSpeed;
	
	float 					mfAlpha;
	bool 		 			mbFade;

	SpriteRenderer 			msRenderer;
	Color					mcColor;
	GameManager 			mGameManager;

	void Start () 
	{
		mGameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		msRenderer = gameObject.GetComponent<SpriteRenderer>();
		mcColor = msRenderer.color;						
		mfScale = _fStartScale;
		mfAlpha = 1;
		transform.localScale = new Vector2(mfScale,mfScale);
	}
	
	void Update () 
	{
		if(mGameManager.IsGamePlayActive)
		{
			mfScale = Mathf.MoveTowards(mfScale,_fEndScale,Time.deltaTime * _fScaleSpeed);	
			transform.localScale = new Vector2(mfScale,mfScale);
			// MoveTowards lands exactly on the target value, so this equality test does become
			// true. Example: a start scale of 0.5, an end scale of 1 and a speed of 2 reach the
			// end after 0.25 s, and the fade then begins.
			if(!mbFade && mfScale == _fEndScale)
			{
				mbFade = true;
			}
			
			if(mbFade)
			{
				mfAlpha = Mathf.MoveTowards(mfAlpha,0f,Time.deltaTime * _fFadeOutSpeed);
				msRenderer.color = new Color(mcColor.r,mcColor.g,mcColor.b,mfAlpha);
				if(msRenderer.color.a == 0)
				{
					Destroy(gameObject);		
				}
			}
		}
	}
	
	
}
