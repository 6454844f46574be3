/*
 * Turns touch input into integer state changes on scene objects, driven by a flat list of rules
 * held in behaviours. Start fills that list by expanding the inspector-edited complexbehaviours
 * and pairbehaviours into one DalsadexElement per concrete source, or per source and destination
 * pair. Update waits two seconds after Start, then sends each touch phase to DTouchStart,
 * DTouchMove or DTouchUp. Those handlers find objects through hitObject, and the hashtable, keyed
 * by finger ID, carries the dragged object from Began to Ended. A rule fires when the
 * DalsadexState values of its objects fall in its ranges or lists; it then runs setState, sound,
 * animation and Animator actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IxriTix;
using NodeEditorFramework;
using UnityEngine;

public class DalsadexOldManager : MonoBehaviour {
	/// <summary>
	/// Used only by the fallback linecast in hitObject; the first point raycast there ignores it.
	/// </summary>
	public LayerMask touchInputMask;
	[NonSerialized]
	private KGAlgorithm algorithm;
	/// <summary>
	/// Time recorded in Start; Update ignores all touches until two seconds after it.
	/// </summary>
	private float czas;
	public NodeCanvas mainNodeCanvas;
	[NonSerialized]
	public DalsadexElement[] behaviours = new DalsadexElement[0];
	public DalsadexElementComplex[] complexbehaviours = new DalsadexElementComplex[0];
	public DalsadexPair[] pairbehaviours = new DalsadexPair[0];
	/// <summary>
	/// Maps a finger ID to the DalsadexTouched for the object that finger is dragging.
	/// DalsadexTouchStartStandardAlgorithm adds the entry, DTouchMove reads it and DTouchUp removes
	/// it.
	/// </summary>
	private Hashtable hashtable = new Hashtable();

	/// <summary>
	/// Finds the object named "palec" and, if it has a ShowHint, sets it to WAIT_FOR_HINT; every
	/// touch handler calls this first, so any touch resets the hint.
	/// </summary>
	private void ClearHints() {
		var finger = GameObject.Find("palec");
		if (finger != null) {
			var hint = finger.GetComponent<ShowHint>();
			if (hint != null) {
				hint.SetState(ShowHintState.WAIT_FOR_HINT);
			}
		}
	}

	/// <summary>
	/// Scans behaviours in array order and acts on the first rule whose source is the touched
	/// object and whose cooldown has passed. A click is tried before a drag. canBeClicked and
	/// canBeDragged check every rule for the object, not only the current one.
	/// </summary>
	private void DalsadexTouchStartStandardAlgorithm(int fingerID, GameObject recipient) {
		foreach (DalsadexElement behaviour in behaviours) {
			// Cooldown: after a click or drag start at time 10 with waittime 1.5, this rule is
			// skipped until time 11.5.
			if (behaviour.nextBehaviourTime > Time.time) continue;
			if (recipient == behaviour.source) {
				if (canBeClicked(recipient)) {
					clickEvent(recipient);
					print("click");
					behaviour.nextBehaviourTime = Time.time + behaviour.waittime;
					break;
				} else if (canBeDragged(recipient)) {
					behaviour.nextBehaviourTime = Time.time + behaviour.waittime;
					DalsadexTouched tObj = new DalsadexTouched();
					tObj.touchId = fingerID;
					tObj.touchedObject = recipient;
					// The Animator stays off for the whole drag; DTouchUp turns it back on.
					Animator animator = tObj.touchedObject.GetComponent("Animator") as Animator;
					if (animator) {
						animator.enabled = false;
					}
					// With its BoxCollider2D off, the raycasts in DTouchMove and DTouchUp find the
					// object under the dragged one rather than the dragged object itself.
					setEnabled(recipient, false);
					tObj.initPosition = recipient.transform.position;
					// DTouchUp removes this entry, so a finger holds at most one entry between
					// Began and Ended.
					hashtable.Add(fingerID, tObj);
					recipient.GetComponent<Renderer>().material.SetColor("_Color", Color.green);
					break;
				}
			}
		}
	}

	private void DalsadexTouchStartGraphAlgorithm() {
	}

	protected void DTouchStart(Vector2 position, int fingerID) {
		ClearHints();
		RaycastHit2D hit = hitObject(position);
		if (hit && hit.transform != null && hit.transform.gameObject != null)
		{
			GameObject recipient = hit.collider.gameObject;
			DalsadexTouchStartStandardAlgorithm(fingerID, recipient);
			DalsadexTouchStartGraphAlgorithm();
			foreach (Token token in Token.tokenList) {
				if (token.tokenState == TokenState.FINISHED) {
					EventNode evNode = token.CurrentNode as EventNode;
					print("test1");
					if (evNode != null) {
						print("test 2");
					}
				}
			}
		}
	}

	/// <summary>
	/// Same matching as clickEvent(GameObject): a CLICK rule for obj whose source state is in range
	/// or listed. It passes null as the source to setState.
	/// </summary>
	private void clickEvent(Token token, GameObject obj) {
		var s_state = getState(obj);
		foreach (DalsadexElement behaviour in behaviours) {
			if (behaviour.dragType == DalsadexDragType.CLICK && behaviour.source == obj) {
				if ((behaviour.myStateFrom <= s_state && behaviour.myStateTo >= s_state) || (inArray(behaviour.myStateIn, s_state))) {
					foreach (DalsadexAction act in behaviour.stateTo) {
						setState(act.obj, act.actionType, act.value, null);
						if (act.audioClip != null) {
							Camera.main.GetComponent<AudioSource>().PlayOneShot(act.audioClip);
						}
						if (act.animationClip != null) {
							var animation = act.obj.transform.GetComponent<Animation>();
							animation.Play(act.animationClip.name);
						}
						if (act.animatorParam != null) {
							setAnimatorParam(act);
						}

					}
				}
			}
		}
	}

	/// <summary>
	/// Resolves a scene object by the given object's name through DalsadexUtils.GO.
	/// </summary>
	private GameObject findGameObject(GameObject findObject, Token token) {
		var objName = findObject.name;
		return DalsadexUtils.GO(objName);
	}

	private void DTouchMove(Vector2 position, int fingerID, float deltatime) {
		ClearHints();
		// Clamps the time to at least 0.05 s, so moveEvent gains at least 0.05 per call. For
		// example, five moves reported at 0.01 s each still add up to the 0.25 threshold.
		if (deltatime < 0.05f) {
			deltatime = 0.05f;
		}
		if (!hashtable.ContainsKey(fingerID))
			return;
		DalsadexTouched tObj = hashtable[fingerID] as DalsadexTouched;
		if (tObj == null)
			return;
		var mouseWorldPosition = Camera.main.ScreenToWorldPoint(position);
		// Takes the z value from the dragged object so it keeps its depth while following the
		// finger.
		mouseWorldPosition.z = tObj.touchedObject.transform.position.z;
		BoxCollider2D collider2d = tObj.touchedObject.GetComponent("BoxCollider2D") as BoxCollider2D;
		// Saves the collider's enabled flag so it can be restored after the raycast. It is
		// normally already false, because setEnabled turned it off when the drag began.
		var enabledcollider2d = false;
		if (collider2d != null) {
			enabledcollider2d = collider2d.enabled;
			collider2d.enabled = false;
		}
		RaycastHit2D hit = hitObject(position);
		if (hit && hit.transform != null && hit.transform.gameObject != null) {
			GameObject recipient = hit.collider.gameObject;
			moveEvent(tObj, recipient, deltatime);
		}
		// The object is moved to the finger only after moveEvent has checked what lies beneath it.
		tObj.touchedObject.transform.position = mouseWorldPosition;
		if (collider2d != null) {
			collider2d.enabled = enabledcollider2d;
		}
	}

	private void DTouchUp(Vector2 position, int fingerID) {
		ClearHints();
		if (!hashtable.ContainsKey(fingerID))
			return;
		DalsadexTouched tObj = hashtable[fingerID] as DalsadexTouched;
		if (tObj == null)
			return;
		Animator animator = tObj.touchedObject.GetComponent("Animator") as Animator;
		if (animator) {
			animator.enabled = true;
		}
		// The object always returns to its start position, whether or not the drop hits anything;
		// drop rules act only through states.
		tObj.touchedObject.transform.position = tObj.initPosition;
		RaycastHit2D hit = hitObject(position);
		if (hit && hit.transform != null && hit.transform.gameObject != null) {
			print("drop hit " + hit.transform.gameObject.name);
			GameObject recipient = hit.collider.gameObject;
			dropEvent(tObj.touchedObject, recipient);
		}
		tObj.touchedObject.transform.position = tObj.initPosition;
		tObj.touchedObject.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
		setEnabled(tObj.touchedObject, true);
		// Ends the drag. Later Moved or Ended events for this finger return early until a new drag
		// starts.
		hashtable.Remove(fingerID);
	}

	// Use this for initialization
	private void Start () {
		behaviours = new DalsadexElement[0];
		czas = Time.time;
		// Complex rules are unpacked before pair rules, so their elements come first in behaviours
		// and win ties in DalsadexTouchStartStandardAlgorithm.
		unpackComplex();
		unpackPairs();
		// Creates the "finger" prefab only when Options.GetLevel() is zero or less.
		if (Options.GetLevel() <= 0)
			Instantiate(Resources.Load("finger"));
	}

	/// <summary>
	/// Expands each complex rule that has at least one source. With no destinations it makes one
	/// element per source; otherwise it makes one per source and destination combination, so 2
	/// sources and 3 destinations give 6 elements. Each element gets its own copies of the actions,
	/// so lastTimePlayed and the resolved target object belong to that element.
	/// </summary>
	private void unpackComplex() {
		if (complexbehaviours.Length > 0) {
			List<DalsadexElement> list = new List<DalsadexElement>();
			foreach (var i in complexbehaviours) {
				if (i.source.Length <= 0)
					continue;
				if (i.destation.Length == 0) {
					foreach (var s in i.source) {
						var e = new DalsadexElement();
						e.destation = null;
						e.destationStateFrom = i.destationStateFrom;
						e.destationStateTo = i.destationStateTo;
						e.destationsStateIn = i.destationsStateIn;
						e.dragType = i.dragType;
						e.moveTime = i.moveTime;
						e.myStateFrom = i.myStateFrom;
						e.myStateTo = i.myStateTo;
						e.srcStateLikeDst = i.srcStateLikeDst;
						// The element's dstStateLikeDst flag is taken from the complex rule's
						// dstStateLikeSrc.
						e.dstStateLikeDst = i.dstStateLikeSrc;
						e.myStateIn = i.myStateIn;
						e.nextBehaviourTime = i.nextBehaviourTime;
						e.source = s;
						e.waittime = i.waittime;
						e.stateTo = new DalsadexAction[i.stateTo.Length];
						for (int k = 0; k < i.stateTo.Length; k++) {
							var act = i.stateTo[k];
							var eAct = new DalsadexAction();
							e.stateTo[k] = eAct;
							eAct.actionType = act.actionType;
							eAct.animationClip = act.animationClip;
							eAct.animatorParam = act.animatorParam;
							eAct.animatorParamType = act.animatorParamType;
							eAct.animatorValue = act.animatorValue;
							eAct.audioClip = act.audioClip;
							eAct.lastTimePlayed = act.lastTimePlayed;
							// With no destination here, a "dst" or "dst_" target cannot resolve
							// through findGameObjectByName.
							eAct.obj = findGameObjectByName(act.obj, s, null);
							eAct.value = act.value;
						}
						list.Add(e);
					}
				} else {
					foreach (var s in i.source) {
						foreach (var d in i.destation) {
							var e = new DalsadexElement();
							e.destation = d;
							e.destationStateFrom = i.destationStateFrom;
							e.destationStateTo = i.destationStateTo;
							e.destationsStateIn = i.destationsStateIn;
							e.dragType = i.dragType;
							e.moveTime = i.moveTime;
							e.myStateFrom = i.myStateFrom;
							e.myStateTo = i.myStateTo;
							e.dstStateLikeDst = i.dstStateLikeSrc;
							e.srcStateLikeDst = i.srcStateLikeDst;
							e.myStateIn = i.myStateIn;
							e.destationsStateIn = i.destationsStateIn;
							e.nextBehaviourTime = i.nextBehaviourTime;
							e.source = s;
							e.waittime = i.waittime;
							e.stateTo = new DalsadexAction[i.stateTo.Length];
							for (int k = 0; k < i.stateTo.Length; k++) {
								var act = i.stateTo[k];
								var eAct = new DalsadexAction();
								e.stateTo[k] = eAct;
								eAct.actionType = act.actionType;
								eAct.animationClip = act.animationClip;
								eAct.animatorParam = act.animatorParam;
								eAct.animatorParamType = act.animatorParamType;
								eAct.animatorValue = act.animatorValue;
								eAct.audioClip = act.audioClip;
								eAct.lastTimePlayed = act.lastTimePlayed;
								eAct.obj = findGameObjectByName(act.obj, s, d);
								eAct.value = act.value;
							}
							list.Add(e);
							
						}
					}
				}
			}
			// Builds a new array of the old elements followed by the new ones, because C# arrays
			// cannot grow.
			DalsadexElement[] newBehaviours = new DalsadexElement[behaviours.Length + list.Count];
			for (int i = 0; i < behaviours.Length; i++) {
				newBehaviours[i] = behaviours[i];
			}
			for (int i = 0; i < list.Count; i++) {
					newBehaviours[i + behaviours.Length] = list[i];
			}
			behaviours = newBehaviours;
		}
	}

	/// <summary>
	/// Resolves a placeholder target for one concrete rule. A name starting "src_" looks up the
	/// scene object named source name + "_" + remainder: placeholder "src_lamp" with source "box1"
	/// finds "box1_lamp". "dst_" works the same way with the destination. The exact names "src" and
	/// "dst" return the source or destination itself, any other name returns findObject unchanged,
	/// and null returns null. Replace removes every occurrence of the prefix, not only the leading
	/// one.
	/// </summary>
	private GameObject findGameObjectByName(GameObject findObject, GameObject source, GameObject destation) {
		// " ??? " is used only in the log line below, for arguments that are null.
		var names = " ??? ";
		var sName = names;
		var dName = names;
		if (findObject != null) {
			names = findObject.name;
		}
		if (source != null) {
			sName = source.name;
		}
		if (destation != null) {
			dName = destation.name;
		}
		print ("find: " + names + "   " + sName + "    " + dName);
		if (findObject == null)
			return null;
		if (findObject.name.StartsWith("src_")) {
			if (GameObject.Find(source.name + "_" + findObject.name.Replace("src_", String.Empty)) == null) {
				print("Not found: " + source.name + "_" + findObject.name.Replace("src_", String.Empty));
			}
			return GameObject.Find(source.name + "_" + findObject.name.Replace("src_", String.Empty));
		} else if (findObject.name.StartsWith("dst_")) {
			return GameObject.Find(destation.name + "_" + findObject.name.Replace("dst_", String.Empty));
		} else if (findObject.name == "src") {
			return source;
		} else if (findObject.name == "dst") {
			return destation;
		} else {
			return findObject;
		}
	}

	/// <summary>
	/// Makes one element per pair, with source and destination taken from the pair. When pair.mixed
	/// is set it also makes a second element with the roles swapped, and resolves its action
	/// targets with the swapped objects, so pair (A, B) gives both A→B and B→A.
	/// </summary>
	private void unpackPairs() {
		if (pairbehaviours.Length > 0) {
			List<DalsadexElement> list = new List<DalsadexElement>();
			foreach (var i in pairbehaviours) {
				if (i.pairs.Length <= 0) {
					continue;
				}
				foreach (var pair in i.pairs) {
					var e = new DalsadexElement();
					e.destation = null;
					e.destationStateFrom = i.destationStateFrom;
					e.destationStateTo = i.destationStateTo;
					e.destationsStateIn = i.destationsStateIn;
					e.dragType = i.dragType;
					e.moveTime = i.moveTime;
					e.myStateFrom = i.myStateFrom;
					e.myStateTo = i.myStateTo;
					e.srcStateLikeDst = i.srcStateLikeDst;
					e.dstStateLikeDst = i.dstStateLikeSrc;
					e.myStateIn = i.myStateIn;
					e.nextBehaviourTime = i.nextBehaviourTime;
					e.source = pair.source;
					e.destation = pair.destation;
					e.waittime = i.waittime;
					e.stateTo = new DalsadexAction[i.stateTo.Length];
					for (int k = 0; k < i.stateTo.Length; k++) {
						var act = i.stateTo[k];
						var eAct = new DalsadexAction();
						e.stateTo[k] = eAct;
						eAct.actionType = act.actionType;
						eAct.animationClip = act.animationClip;
						eAct.animatorParam = act.animatorParam;
						eAct.animatorParamType = act.animatorParamType;
						eAct.animatorValue = act.animatorValue;
						eAct.audioClip = act.audioClip;
						eAct.lastTimePlayed = act.lastTimePlayed;
						eAct.obj = findGameObjectByName(act.obj, pair.source, pair.destation);
						eAct.value = act.value;
					}
					list.Add(e);
					// The mixed copy is built from scratch rather than cloned, so its actions
					// resolve "src_"/"dst_" targets against the reversed roles.
					if (pair.mixed) {
						e = new DalsadexElement();
						e.destation = null;
						e.destationStateFrom = i.destationStateFrom;
						e.destationStateTo = i.destationStateTo;
						e.destationsStateIn = i.destationsStateIn;
						e.dragType = i.dragType;
						e.moveTime = i.moveTime;
						e.myStateFrom = i.myStateFrom;
						e.myStateTo = i.myStateTo;
						e.srcStateLikeDst = i.srcStateLikeDst;
						e.dstStateLikeDst = i.dstStateLikeSrc;
						e.myStateIn = i.myStateIn;
						e.nextBehaviourTime = i.nextBehaviourTime;
						e.source = pair.destation;
						e.destation = pair.source;
						e.waittime = i.waittime;
						e.stateTo = new DalsadexAction[i.stateTo.Length];
						for (int k = 0; k < i.stateTo.Length; k++) {
							var act = i.stateTo[k];
							var eAct = new DalsadexAction();
							e.stateTo[k] = eAct;
							eAct.actionType = act.actionType;
							eAct.animationClip = act.animationClip;
							eAct.animatorParam = act.animatorParam;
							eAct.animatorParamType = act.animatorParamType;
							eAct.animatorValue = act.animatorValue;
							eAct.audioClip = act.audioClip;
							eAct.lastTimePlayed = act.lastTimePlayed;
							eAct.obj = findGameObjectByName(act.obj, pair.destation, pair.source);
							eAct.value = act.value;
						}
						list.Add(e);
					}
				}
			}
			DalsadexElement[] newBehaviours = new DalsadexElement[behaviours.Length + list.Count];
			for (int i = 0; i < behaviours.Length; i++) {
				newBehaviours[i] = behaviours[i];
			}
			for (int i = 0; i < list.Count; i++) {
					newBehaviours[i + behaviours.Length] = list[i];
			}
			behaviours = newBehaviours;
		}
	}

	// Update is called once per frame
	private void Update () {
		// Created the first time Update runs, with a null argument; InitAlgorithm runs once, and
		// StepUpdate then runs every frame.
		if (algorithm == null) {
			algorithm = new KGAlgorithm(null);
			algorithm.InitAlgorithm();
		}
		if (algorithm != null)
			algorithm.StepUpdate();
		// Touches during the first two seconds after Start are ignored completely, including Ended
		// events.
		if (Time.time > czas + 2) {
			if (Input.touchCount > 0) {
				foreach (Touch touch in Input.touches) {
					// Ended and Canceled both end a drag; continue skips the phase checks below.
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
						DTouchUp(touch.position, touch.fingerId);
						continue;
					}
					if (touch.phase == TouchPhase.Began) {
						DTouchStart(touch.position, touch.fingerId);
					} else if (touch.phase == TouchPhase.Moved) {
						// A move counts only when the absolute x and y deltas add up to more than
						// 1. For example, a delta of (0.6, 0.3) sums to 0.9 and is ignored.
						if (System.Math.Abs(touch.deltaPosition.x) + System.Math.Abs(touch.deltaPosition.y) > 1)
							DTouchMove(touch.position, touch.fingerId, touch.deltaTime);
					}
				}

			}
		}
	}

	/// <summary>
	/// A null array counts as empty and returns false.
	/// </summary>
	private bool inArray(int[] arr, int value) {
		if (arr != null) {
			foreach (var c in arr) {
				if (c == value)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fires every DROP rule whose source and destination are exactly these objects and whose two
	/// state conditions both hold. Unlike clicks and moves, it does not check or set the cooldown.
	/// </summary>
	private void dropEvent(GameObject src, GameObject dest) {
		var s_state = getState(src);
		var d_state = getState(dest);
		foreach (DalsadexElement behaviour in behaviours) {
			if (behaviour.dragType == DalsadexDragType.DROP && behaviour.destation == dest && behaviour.source == src) {
				// The destination condition passes if d_state is in [destationStateFrom,
				// destationStateTo], is listed in destationsStateIn, or dstStateLikeDst is set and
				// both states are equal. For example, range 0..2 rejects 3 unless 3 is listed.
				if ((behaviour.destationStateFrom <= d_state && behaviour.destationStateTo >= d_state) || (inArray(behaviour.destationsStateIn, d_state) || ( behaviour.dstStateLikeDst && s_state == d_state))) {
					if ((behaviour.myStateFrom <= s_state && behaviour.myStateTo >= s_state)  || (inArray(behaviour.myStateIn, s_state)  || (behaviour.srcStateLikeDst && s_state == d_state))) {
						foreach (DalsadexAction act in behaviour.stateTo) {
							setState(act.obj, act.actionType, act.value, src);
							if (act.audioClip != null) {
								Camera.main.GetComponent<AudioSource>().PlayOneShot(act.audioClip);
							}
							if (act.animationClip != null) {
								// Play starts the clip at once, and CrossFade then targets the
								// same clip.
								act.obj.GetComponent<Animation>().Play(act.animationClip.name);
								act.obj.GetComponent<Animation>().CrossFade(act.animationClip.name);
							}
							if (act.animatorParam != null) {
								setAnimatorParam(act);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Names shorter than three characters are ignored. SET, ADD and DECREASE work on an integer
	/// Animator parameter; ADD 2 on a current value of 5 gives 7. Any other type does nothing here.
	/// </summary>
	private void setAnimatorParam(DalsadexAction dadaction) {
		if (dadaction.animatorParam == null || dadaction.animatorParam.Length < 3)
			return;
		Animator animator = dadaction.obj.GetComponent("Animator") as Animator;
		if (animator != null) {
			if (dadaction.animatorParamType == DalsadexActionType.SET) {
				animator.SetInteger(dadaction.animatorParam, dadaction.animatorValue);
			} else if (dadaction.animatorParamType == DalsadexActionType.ADD) {
				int actValue = animator.GetInteger(dadaction.animatorParam) + dadaction.animatorValue;
				animator.SetInteger(dadaction.animatorParam, actValue);
			} else if (dadaction.animatorParamType == DalsadexActionType.DECREASE) {
				int actValue = animator.GetInteger(dadaction.animatorParam) - dadaction.animatorValue;
				animator.SetInteger(dadaction.animatorParam, actValue);
			}
		}
	}

	/// <summary>
	/// While the dragged object sits over a matching destination, adds deltaTime to the rule's
	/// moveTime. Once moveTime reaches 0.25 and the cooldown has passed, the actions run and 0.25
	/// is subtracted, so any excess carries over: 0.3 fires and leaves 0.05. moveTime is not reset
	/// when the finger leaves.
	/// </summary>
	private void moveEvent(DalsadexTouched tsrc, GameObject dest, float deltaTime) {
		var s_state = getState(tsrc.touchedObject);
		var d_state = getState(dest);

		foreach (DalsadexElement behaviour in behaviours) {
			if (behaviour.dragType == DalsadexDragType.MOVE && behaviour.destation == dest && behaviour.source == tsrc.touchedObject) {
				if ((behaviour.destationStateFrom <= d_state && behaviour.destationStateTo >= d_state) || (inArray(behaviour.destationsStateIn, d_state) || (behaviour.dstStateLikeDst && s_state == d_state))) {
					if ((behaviour.myStateFrom <= s_state && behaviour.myStateTo >= s_state)  || (inArray(behaviour.myStateIn, s_state)  || (behaviour.srcStateLikeDst && s_state == d_state))) {
						behaviour.moveTime += deltaTime;
						if (behaviour.moveTime >= 0.25f) {
							if (behaviour.nextBehaviourTime <= Time.time) {
								behaviour.nextBehaviourTime = Time.time + behaviour.waittime;
								foreach (DalsadexAction act in behaviour.stateTo) {
									setState(act.obj, act.actionType, act.value, tsrc.touchedObject);
									if (act.animatorParam != null) {
										setAnimatorParam(act);
									}
									// A clip plays again only after its previous play has
									// finished, measured from lastTimePlayed plus the clip length.
									if (act.audioClip != null && act.lastTimePlayed + act.audioClip.length < Time.time) {
										act.lastTimePlayed = Time.time;
										Camera.main.GetComponent<AudioSource>().PlayOneShot(act.audioClip);
										Debug.Log("played audio : " + act.audioClip.name);
									}
								}
								behaviour.moveTime -= 0.25f;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs every CLICK rule for obj whose source state condition holds, not just the first. It
	/// passes obj as the source for COPY actions.
	/// </summary>
	private void clickEvent(GameObject obj) {
		var state = getState(obj);

		foreach (DalsadexElement behaviour in behaviours) {
			if (behaviour.dragType == DalsadexDragType.CLICK && behaviour.source == obj) {
				if ((behaviour.myStateFrom <= state && behaviour.myStateTo >= state)  || (inArray(behaviour.myStateIn, state)) ) {
					foreach (DalsadexAction act in behaviour.stateTo) {
						setState(act.obj, act.actionType, act.value, obj);
						if (act.audioClip != null) {
							Camera.main.GetComponent<AudioSource>().PlayOneShot(act.audioClip);
						}
						if (act.animationClip != null) {
							var animation = act.obj.transform.GetComponent<Animation>();
							animation.Play(act.animationClip.name);
						}
						if (act.animatorParam != null) {
							setAnimatorParam(act);
						}

					}
				}
			}
		}
	}

	/// <summary>
	/// Returns -1 for a null object or one without a DalsadexState. A range that includes -1
	/// therefore matches such objects, including the null destination of a click-style element.
	/// </summary>
	private int getState(GameObject obj) {
		if (obj == null)
			return -1;
		var state = obj.GetComponent("DalsadexState") as DalsadexState;
		if (state == null)
			return -1;
		return state.state;
	}

	/// <summary>
	/// Does nothing when the target is null or has no DalsadexState. COPY sets the target's state
	/// to the state of src.
	/// </summary>
	private void setState(GameObject obj, DalsadexActionType type, int value, GameObject src) {
		if (obj == null)
			return;
		var state = obj.GetComponent("DalsadexState") as DalsadexState;
		if (state == null) 
			return;
		if (type == DalsadexActionType.ADD) {
			state.state += value;
		} else if (type == DalsadexActionType.DECREASE) {
			state.state -= value;
		} else if (type == DalsadexActionType.SET) {
			state.state = value;
		} else if (type == DalsadexActionType.COPY) {
			var srcState = src.GetComponent("DalsadexState") as DalsadexState;
			state.state = srcState.state;
		}

	}

	/// <summary>
	/// True if any DROP or MOVE rule with this source currently passes both the destination and
	/// source state conditions. The destination state is read for every rule, including those for
	/// other sources.
	/// </summary>
	public bool canBeDragged(GameObject obj) {
		var s_state = getState(obj);
		foreach (DalsadexElement behaviour in behaviours) {
			int d_state = getState(behaviour.destation);
			if (behaviour.source == obj) {
				if ((behaviour.dragType == DalsadexDragType.DROP) || (behaviour.dragType == DalsadexDragType.MOVE)) {
					if ((behaviour.destationStateFrom <= d_state && behaviour.destationStateTo >= d_state)  || (inArray(behaviour.destationsStateIn, d_state)   || (behaviour.dstStateLikeDst && s_state == d_state))) {
						if ((behaviour.myStateFrom <= s_state && behaviour.myStateTo >= s_state)  || (inArray(behaviour.myStateIn, s_state)   || (behaviour.srcStateLikeDst && s_state == d_state))) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True if any CLICK rule for obj accepts its current state; unlike isActive, rules whose
	/// actions all have value 0 still count.
	/// </summary>
	public bool canBeClicked(GameObject obj) {
		var s_state = getState(obj);
		foreach (DalsadexElement behaviour in behaviours) {
			if (behaviour.dragType == DalsadexDragType.CLICK && behaviour.source == obj) {
				if ((behaviour.myStateFrom <= s_state && behaviour.myStateTo >= s_state)  || (inArray(behaviour.myStateIn, s_state)) )
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when every action has value 0, and also when stateTo is empty. Rules that only play
	/// sounds or animations with value 0 count as fake.
	/// </summary>
	private bool isFakeAction(DalsadexElement dadElement) {
		foreach (DalsadexAction dadaction in dadElement.stateTo) {
			if (dadaction.value != 0) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Checks whether a rule could fire with the current states and has at least one action with a
	/// non-zero value; null returns false. The cooldown is not considered.
	/// </summary>
	public bool isActive(DalsadexElement dadElement) {
		if (dadElement == null)
			return false;
		var s_state = getState(dadElement.source);
		if (dadElement.dragType == DalsadexDragType.CLICK) {
			if ((dadElement.myStateFrom <= s_state && dadElement.myStateTo >= s_state)  || (inArray(dadElement.myStateIn, s_state))) {
				if (!isFakeAction(dadElement))
					return true;
			}
		} else if ((dadElement.dragType == DalsadexDragType.DROP) || (dadElement.dragType == DalsadexDragType.MOVE)) {
			int d_state = getState(dadElement.destation);
			if ((dadElement.destationStateFrom <= d_state && dadElement.destationStateTo >= d_state) || (inArray(dadElement.destationsStateIn, d_state)  || (dadElement.dstStateLikeDst && s_state == d_state))) {
				if ((dadElement.myStateFrom <= s_state && dadElement.myStateTo >= s_state)  || (inArray(dadElement.myStateIn, s_state)  || (dadElement.srcStateLikeDst && s_state == d_state))) {
					if (!isFakeAction(dadElement))
						return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Tries a zero-length raycast at the touch's world point first, which only hits colliders
	/// containing that point, on all layers. If that misses, it casts a diagonal line across a 0.6
	/// by 0.6 world-unit square around the ray origin, limited to touchInputMask.
	/// </summary>
	private RaycastHit2D hitObject(Vector2 position) {
		Vector3 pos = Camera.main.ScreenToWorldPoint(position);
		RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero);
		if (hit.collider != null) {
			Debug.Log("Target Position: " + hit.collider.gameObject.transform.position);
			Debug.Log(hit.collider.gameObject.name);
			return hit;
		}
		
		Ray ray = Camera.main.ScreenPointToRay(position);
		var start = new Vector2(ray.origin.x - 0.3f, ray.origin.y - 0.3f);
		var end = new Vector2(ray.origin.x + 0.3f, ray.origin.y + 0.3f);
		return Physics2D.Linecast(start, end, touchInputMask);
	}

	/// <summary>
	/// Only a BoxCollider2D is toggled; objects without one are left unchanged.
	/// </summary>
	private void setEnabled(GameObject obj, bool value) {
		BoxCollider2D collider2d = obj.GetComponent("BoxCollider2D") as BoxCollider2D;
		if (collider2d != null) {
			collider2d.enabled = value;
		}
	}

}
