/*
 * Shows a hint finger after the player has been idle. Update advances a timed state machine, and
 * once WAIT_HINT_TIME passes in WAIT_FOR_HINT it gathers possible moves, picks one at random and
 * animates the finger over it. Candidates come from the DalsadexManager's active behaviours and
 * from IxriTix tokens whose current EventNode lists source and destination objects. A click hint
 * presses in place; drag and move hints start at the source, wait, then slide to the destination,
 * and move hints also shake there. Every wait is measured by stateTime, which SetState zeroes, so
 * any caller of SetState(WAIT_FOR_HINT) restarts the idle count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowHint : MonoBehaviour
{
	public ShowHintState state;

	/// <summary>
	/// Seconds since the last SetState. Update adds deltaTime each frame, and each timed state
	/// compares this with its WAIT_ value.
	/// </summary>
	public float stateTime;
	private float animTime;

	public float WAIT_HINT_TIME = 12;
	public float WAIT_START_POINT = 2f;
	public float WAIT_SHAKE_FINGER = 2f;
	public float WAIT_FOR_ENDING = 2f;
	public float WAIT_CLICK = 1.5f;

	public float None_Time = 5f;
	public float Beginning_TIME = 1f;
	public float Beginning_TIME_2 = 1.5f;
	public float Stop_TIME = 0.5f;

	public float speed = 1f;

	public bool active;
	[SerializeField]
	public Vector3 from;
	[SerializeField]
	public Vector3 to;

	private DalsadexElement chosenHint;
	private GameObject oldFrom;
	private GameObject oldTo;
	private float GetTimeInCurrentState()
	{
		return stateTime;
	}

	/// <summary>
	/// Zeroes the shared timer on every change. Entering WAIT_FOR_HINT also clears the three
	/// animator integers, so the finger returns to its idle pose however the previous hint ended.
	/// </summary>
	public void SetState(ShowHintState newState)
	{
		stateTime = 0;
		state = newState;
		if (newState == ShowHintState.WAIT_FOR_HINT) {
			SetIntAnimation ("down", 0);
			SetIntAnimation ("click", 0);
			SetIntAnimation ("shake", 0);
		}
	}

	void Start ()
	{
		SetVisibleFinger(false);
		SetState(ShowHintState.WAIT_FOR_HINT);
	}

	/// <summary>
	/// Candidates come from two places. The first is active registered behaviours whose source
	/// state is not listed in notHintStates. The second is tokens in ACTIVE state, whose current
	/// node objects are present in the scene and are not fake objects.
	/// </summary>
	void FindHintObjects ()
	{
		// The Main Camera must carry a DalsadexManager, since its behaviours are read directly.
		// HintSettings is optional, and without it no behaviour is excluded by state.
		HintSettings settings = DalsadexUtils.GO ("Main Camera").GetComponent<HintSettings> ();

		ArrayList list = new ArrayList ();
		DalsadexManager dalsadexManager = DalsadexUtils.GO ("Main Camera").GetComponent<DalsadexManager> ();

		foreach (DalsadexElement element in dalsadexManager.behaviours) {
			if (dalsadexManager.isActive(element)) {
				if (settings == null) {
					list.Add (element);
				} else {
					bool excluded = false;
					int state = DalsadexUtils.getState (element.source);
					foreach (int disabledState in settings.notHintStates) {
						if (disabledState == state) {
							excluded = true;
							break;
						}
					}
					if (!excluded) {
						list.Add (element);
					}
				}
			}
		}

		// A token's object can become a source or destination only if it equals one of the objects
		// returned here, which are those active in the scene.
		GameObject[] allObjects = FindObjectsOfType<GameObject>();

		foreach (IxriTix.Token token in IxriTix.Token.tokenList) {			
			List<GameObject> froms = new List<GameObject>();
			List<GameObject> tos = new List<GameObject>();
			EventNode mainNode = token.CurrentNode as EventNode;
			List<GameObject> fakeObjects = DalsadexUtils.getFakeObjects(mainNode, token);
			if (token.tokenState == TokenState.ACTIVE) {
				foreach (GameObject go1 in allObjects) {
						if (mainNode != null) {
							// For these node types, each listed source and destination is mapped
							// to the token's own instance. It is kept unless it is one of the
							// token's fake objects.
							if (mainNode.actionType == DalsadexDragType.CLICK || mainNode.actionType == DalsadexDragType.MATCH_DRAGGED || mainNode.actionType == DalsadexDragType.DRAG || mainNode.actionType == DalsadexDragType.MOVE) {
							foreach (GameObject go in mainNode.srcGameObject) {
								GameObject handledObject = DalsadexUtils.findGameObjectForToken (go, token);
								if (handledObject == go1 && !fakeObjects.Contains(handledObject)) {
									froms.Add (handledObject);
									break;
								}
							}
							foreach (GameObject go in mainNode.dstGameObject) {
								GameObject handledObject = DalsadexUtils.findGameObjectForToken (go, token);
								if (handledObject == go1 && !fakeObjects.Contains(handledObject)) {
									tos.Add (handledObject);
									break;
								}
							}
						} else if (mainNode.actionType == DalsadexDragType.ROUND) {
							GameObject destinationObject = null;
							// For ROUND, repeatIndex selects the destination. On a circle,
							// repeatIndex equal to Count closes the circle at the first entry,
							// as KGAlgorithm does. A larger index gives no destination.
							if (token.repeatIndex < mainNode.dstGameObject.Count) {
								destinationObject = mainNode.dstGameObject[token.repeatIndex];
							} else if (token.repeatIndex == mainNode.dstGameObject.Count && mainNode.isCircle) {
								destinationObject = mainNode.dstGameObject[0];
							}
							
							GameObject handledOtherObject = null;
							if (destinationObject != null) {
								handledOtherObject = DalsadexUtils.findGameObjectForToken(destinationObject, token);
								if (handledOtherObject == go1 && !fakeObjects.Contains(handledOtherObject)) {
									tos.Add (handledOtherObject);
								}
							}
							foreach (GameObject go in mainNode.srcGameObject) {
								GameObject handledSelfObject = DalsadexUtils.findGameObjectForToken(go, token);
								if (handledSelfObject == go1) {
									// When the source's sprite is hidden and a destination exists,
									// the hint starts from the destination instead. The source
									// must have a SpriteRenderer.
									if (!handledSelfObject.GetComponent<SpriteRenderer>().enabled && handledOtherObject != null) {
										if (!fakeObjects.Contains(handledOtherObject)) {
											froms.Add (handledOtherObject);
										}
									} else {
										if (!fakeObjects.Contains(handledSelfObject)) {
											froms.Add (handledSelfObject);
										}
									}
								}
							}
						}

					}
				}
				
				// Each source is paired with each destination, so two sources and three
				// destinations give six candidates. MATCH_DRAGGED and ROUND become MOVE so Update
				// plays the shake ending. CLICK nodes add one candidate per source and ignore
				// destinations.
				foreach (GameObject from in froms) {
					foreach (GameObject to in tos) {
						if (mainNode.actionType == DalsadexDragType.MATCH_DRAGGED || mainNode.actionType == DalsadexDragType.DRAG || mainNode.actionType == DalsadexDragType.MOVE || mainNode.actionType == DalsadexDragType.ROUND) {
							DalsadexElement element = new DalsadexElement();								
							element.dragType = mainNode.actionType;
							if (element.dragType == DalsadexDragType.MATCH_DRAGGED || element.dragType == DalsadexDragType.ROUND) {
								element.dragType = DalsadexDragType.MOVE;
							}
							element.source = from;
							element.destation = to;
							list.Add (element);
						}
					}
					if (mainNode.actionType == DalsadexDragType.CLICK) {
					DalsadexElement element = new DalsadexElement();
						element.dragType = mainNode.actionType;
						element.source = from;
						list.Add (element);
					}
				}
			}
		}

		// The pick is uniform over behaviours and token candidates together. A click candidate has
		// no destination, so to is the zero vector until START_HINT copies from into it.
		if (list.Count > 0) {
			chosenHint = (DalsadexElement)list [UnityEngine.Random.Range (0, list.Count)];
			from = GetTouchPosition (chosenHint.source);
			to = GetTouchPosition (chosenHint.destation);
			SetState (ShowHintState.START_HINT);
		} else {
			// With nothing to hint, SetState zeroes the timer, so the next search comes
			// WAIT_HINT_TIME seconds later rather than on the next frame.
			SetState (ShowHintState.WAIT_FOR_HINT);
		}
	}

	void Update ()
	{
		stateTime += Time.deltaTime;

		switch (state) {
		case ShowHintState.None:
			SetVisibleFinger(false);
			break;
		case ShowHintState.WAIT_FOR_HINT:
			SetVisibleFinger(false);
			if (GetTimeInCurrentState() >= WAIT_HINT_TIME) {
				FindHintObjects();
			}
			break;
		case ShowHintState.START_HINT:
			// For these three types, START_HINT lasts one frame: it places the finger on the
			// source, presses it down and shows it before the timed states take over.
			switch(chosenHint.dragType) {
				case DalsadexDragType.CLICK:
					to = from;
					transform.position = from;
					SetState(ShowHintState.CLICK);
					SetIntAnimation("down", 1);
				break;
				case DalsadexDragType.DRAG:
					transform.position = from;
					SetState(ShowHintState.START_POINT);
					SetIntAnimation("down", 1);
				break;
				case DalsadexDragType.MOVE:
					transform.position = from;
					SetState(ShowHintState.START_POINT);
					SetIntAnimation("down", 1);
				break;
			}
			SetVisibleFinger(true);
		break;
		case ShowHintState.CLICK:
			if (GetTimeInCurrentState() >= WAIT_CLICK)
				SetState(ShowHintState.END_POINT);
			break;
		case ShowHintState.START_POINT:
			if (GetTimeInCurrentState() >= WAIT_START_POINT) {
				SetState(ShowHintState.MOVE);
			}
			break;
		case ShowHintState.MOVE:
			// MoveTowards advances speed units per second, so a distance of 3 at speed 1 takes
			// about 3 seconds. Within 0.01, the finger snaps onto the target before the next
			// state.
			if (Vector3.Distance(transform.position, to) > 0.01f) {
				transform.position = Vector3.MoveTowards(transform.position, to, Time.deltaTime * speed);
			} else {
				transform.position = Vector3.MoveTowards(transform.position, to, 100);
				// DRAG hints finish at the destination, while MOVE hints first shake there for
				// WAIT_SHAKE_FINGER.
				switch(chosenHint.dragType) {
					case DalsadexDragType.DRAG:						
						SetState(ShowHintState.END_POINT);				
					break;
					case DalsadexDragType.MOVE:
						SetState(ShowHintState.SHAKE_FINGER);
						SetIntAnimation("shake", 1);
					break;
				}
			}
			break;
		case ShowHintState.SHAKE_FINGER:
			if (GetTimeInCurrentState() >= WAIT_SHAKE_FINGER) {
				SetState(ShowHintState.END_POINT);
			}
			break;
		// Releases the animator parameters in one frame, then waits in END_WAITING with the finger
		// still shown until WAIT_FOR_ENDING passes.
		case ShowHintState.END_POINT:
			SetIntAnimation("down", 0);
			SetIntAnimation("click", 0);
			SetIntAnimation("shake", 0);
			SetState(ShowHintState.END_WAITING);
			break;
		case ShowHintState.END_WAITING:
			if (GetTimeInCurrentState() >= WAIT_FOR_ENDING) {
				SetState(ShowHintState.WAIT_FOR_HINT);
			}
			break;
		}
	}

	private void SetVisibleFinger(bool newState) {
		GetComponent<MeshRenderer>().enabled = newState;
	}

	private void SetAnimation(bool value) {
		Animator animator = GetComponent<Animator>();
		if (animator != null) {
			animator.SetBool("animacja", value);
		}
	}
	private void SetIntAnimation(string name, int value) {
		Animator animator = GetComponent<Animator>();
		if (animator != null) {
			animator.SetInteger(name, value);
		}
	}
	/// <summary>
	/// Uses the centre of the first 2D collider found (Box, then Circle, then Polygon), so an
	/// offset collider is pointed at rather than the pivot. Without a collider it uses the
	/// transform position, and null gives the zero vector.
	/// </summary>
	private Vector3 GetTouchPosition(GameObject go) {
		if (go == null) return default(Vector3);
		
		BoxCollider2D b = go.GetComponent<BoxCollider2D>();
		if(b != null) {
			return b.bounds.center;
		}
		CircleCollider2D c = go.GetComponent<CircleCollider2D>();
		if(c != null) {
			return c.bounds.center;
		}
		PolygonCollider2D p = go.GetComponent<PolygonCollider2D>();
		if(p != null) {
			return p.bounds.center;
		}
		return go.transform.position;
	}
}
