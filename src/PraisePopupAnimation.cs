/*
 * Moves a sprite up by _fDy from its spawn position while fading it out, then destroys it once the
 * alpha reaches zero. It advances during play, level complete or game over.
 */
using UnityEngine;

public class PraisePopupAnimation : MonoBehaviour 
{
	public float 				_fDy;
	public float 				_fMoveSpeed;
	public float 				_fFadeOutSpeed;

	float 						mfAlpha;
	Vector3 					mv3Pos;
	SpriteRenderer 				mtRenderer;
	Color						mcColor;
	GameManager 				mGameManager;
	
	void Start () 
	{
		mGameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		mv3Pos = transform.position;
		mtRenderer = gameObject.GetComponent<SpriteRenderer>();
		mcColor = mtRenderer.color;
		mfAlpha = 1;
	}
	
	void Update () 
	{
		if(mGameManager.IsGamePlayActive || mGameManager.IsLevelComplete || mGameManager.IsGameOver)
		{
			// The target is fixed from the spawn position, so the sprite stops after rising _fDy
			// even if the fade is still running.
			transform.position = Vector3.MoveTowards(transform.position,new Vector3(mv3Pos.x,mv3Pos.y + _fDy,mv3Pos.z),Time.deltaTime * _fMoveSpeed);
			mfAlpha = Mathf.MoveTowards(mfAlpha,0,Time.deltaTime * _fFadeOutSpeed);
			mtRenderer.color = new Color(mcColor.r,mcColor.g,mcColor.b,mfAlpha);
			// At a fade speed of 2, the alpha goes from 1 to 0 in 0.5 s.
			if(mfAlpha == 0)
			{
				Destroy(gameObject);
			}
		}
	}
	
	
}
