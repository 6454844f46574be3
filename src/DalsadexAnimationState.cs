/*
 * Drives a 2D object's look from an integer state read each frame from a sibling DalsadexState
 * component. Each entry in frames covers an inclusive state range and carries a sprite, a scale, a
 * collider rule and a delay. When the state changes, the delay of the matching entry restarts a
 * timer. Once the timer expires, that entry's sprite, scale and collider settings are reapplied
 * every frame. findNextTexture looks up an entry's texture by the same range rule without applying
 * anything.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DalsadexAnimationState : MonoBehaviour {

	/// <summary>
	/// Starts at 0 and nextStateTime at 0, so a first state of 0 is applied at once, with no delay.
	/// </summary>
	[HideInInspector] public int laststate = 0;
	[HideInInspector] public float nextStateTime = 0f;
	public List<DalsadexAnimationStateElement> frames = new List<DalsadexAnimationStateElement>();
	/// <summary>
	/// Zero means "not yet captured". Update records the original localScale on its first frame,
	/// and keeps re-reading it while the real value is 0.
	/// </summary>
	private float initialScale = 0f;
	private float initialScale_y = 0f;

	// Use this for initialization
	void Start () {
		// For entries marked selfSprite, the renderer's current sprite becomes the entry's sprite,
		// so that state can restore it. This happens only if a SpriteRenderer is present.
		foreach (DalsadexAnimationStateElement f in  frames) {
			if (f.selfSprite) {
				var s = (SpriteRenderer)GetComponent ("SpriteRenderer");
				if (s != null) {
					f.sprite = s.sprite;
				}
			}
		}
	}
	
	public Texture2D findNextTexture(int state) {
		foreach (DalsadexAnimationStateElement dalsadexAnimationStateElement in  frames) {
			// The first entry whose inclusive range holds the state wins. For example, from 2 to 5
			// matches state 5. That entry returns null if it has no sprite, and later entries are
			// not checked.
			if ( dalsadexAnimationStateElement.myStateFrom  <= state   &&  dalsadexAnimationStateElement.myStateTo >= state ) {
				if (dalsadexAnimationStateElement.sprite != null) {
					return dalsadexAnimationStateElement.sprite.texture;
				} else {
					return null;
				}
			}
		}
		return null;
	}
	


	// Update is called once per frame
	void Update () {

		if(initialScale == 0f ) {
			initialScale = GetComponent<Transform> ().localScale.x;
		}
		if(initialScale_y == 0f ) {
			initialScale_y = GetComponent<Transform> ().localScale.y;
		}

		var helper = (DalsadexState) GetComponent("DalsadexState");
		if(helper != null)  {
			int state = helper.state;
			foreach (DalsadexAnimationStateElement dalsadexAnimationStateElement in  frames) {
				if ( dalsadexAnimationStateElement.myStateFrom  <= state   &&  dalsadexAnimationStateElement.myStateTo >= state ) {
					// The timer restarts only on a state change. For example, waitTime 0.5 at
					// Time.time 10 applies the entry from 10.5 on.
					if(state != laststate) {
						laststate = state;
						nextStateTime = Time.time + dalsadexAnimationStateElement.waitTime;
					}
					if(Time.time >= nextStateTime)   // checking animation state times
					{
						GetComponent<SpriteRenderer>().sprite = dalsadexAnimationStateElement.sprite;
						// A scale of 0 restores the captured original. The z axis reuses the x
						// value.
						if(dalsadexAnimationStateElement.scale != 0f)
						{
							GetComponent<Transform>().localScale = new Vector3(dalsadexAnimationStateElement.scale,dalsadexAnimationStateElement.scale_y,dalsadexAnimationStateElement.scale);
						}
						else
						{
							GetComponent<Transform>().localScale = new Vector3(initialScale,initialScale_y,initialScale); 
						}

						BoxCollider2D co = (BoxCollider2D) GetComponent("BoxCollider2D");
						if(co != null)
						{
							// NOT_CHANGE leaves the collider as it is. BASE_ON_SPRITE enables the
							// collider only when the entry has a sprite.
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.NO) {
								co.enabled = false;
							}
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.YES) {
								co.enabled = true;
							}
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.NOT_CHANGE) {

							}
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.BASE_ON_SPRITE) {
								if(dalsadexAnimationStateElement.sprite != null) {
									co.enabled = true;
								}
								else
								{
									co.enabled = false;
								}
							}
						}


						// The polygon collider follows the same rules as the box collider.
						PolygonCollider2D co2 = (PolygonCollider2D) GetComponent("PolygonCollider2D");
						if(co2 != null)
						{
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.NO) {
								co2.enabled = false;
							}
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.YES) {
								co2.enabled = true;
							}
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.NOT_CHANGE) {
								
							}
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.BASE_ON_SPRITE) {
								if(dalsadexAnimationStateElement.sprite != null) {
									co2.enabled = true;
								}
								else
								{
									co2.enabled = false;
								}
							}
						}
						// The circle collider follows the same rules as well.
						CircleCollider2D co3 = GetComponent<CircleCollider2D>();
						if(co3 != null)
						{
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.NO) {
								co3.enabled = false;
							}
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.YES) {
								co3.enabled = true;
							}
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.NOT_CHANGE) {
								
							}
							if(dalsadexAnimationStateElement.colidor2d == DalsadexColidorState.BASE_ON_SPRITE) {
								if(dalsadexAnimationStateElement.sprite != null) {
									co3.enabled = true;
								}
								else
								{
									co3.enabled = false;
								}
							}
						}

					}
				}			
			}
		}
	}
}
