/*
 * Turns touch input into events for the token-driven IxriTix.KGAlgorithm, and also evaluates
 * DalsadexElement rules over DalsadexState integers. Update creates the algorithm once and steps
 * it every frame. Unless showinfo.active is set, Update then routes each touch phase to
 * DTouchStart, DTouchMove or DTouchUp. DTouchStart offers the touched object to every active token
 * on an EventNode. Click and checkbox events fire at once; drag-style nodes register the object
 * under the finger id in hashtable. DTouchMove and DTouchUp then drag those objects and fire move,
 * drop, match or round events, and RemoveTouchedObject puts them back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using IxriTix;
using NodeEditorFramework;


public class DalsadexManager : MonoBehaviour {
    /// <summary>
    /// Rules read by the state helpers further down; it is not serialized, and Start resets it to
    /// an empty array, so it holds only what is assigned at runtime.
    /// </summary>
    [NonSerialized]
    public DalsadexElement[] behaviours = new DalsadexElement[0];
    public DalsadexElementComplex[] complexbehaviours = new DalsadexElementComplex[0];
    public DalsadexPair[] pairbehaviours = new DalsadexPair[0];
    /// <summary>
    /// Used only by the fallback linecast in hitObject; the first point raycast there ignores it.
    /// </summary>
    public LayerMask touchInputMask;
    [NonSerialized]
    protected IxriTix.KGAlgorithm algorithm;
    /// <summary>
    /// Maps a touch fingerId to the tokens whose objects that finger is dragging. DTouchStart
    /// refuses new touches while any entry exists, and RemoveTouchedObject deletes the entry.
    /// </summary>
    Dictionary<int, List<Token>> hashtable = new Dictionary<int, List<Token>>();

    float czas;
    public NodeCanvas mainNodeCanvas;
    float startTime;

    void Start()
    {

        // The Hindi language gets its own prefab; AboutSceneInfo looks for either clone by name.
        if (TextUtils.Instance.getCurrentLanguage() == "hi")
        {
            Instantiate(Resources.Load("prefabs/InfoAboutSceneHi"));
        }
        else//eng default
        {
            Instantiate(Resources.Load("prefabs/InfoAboutScene"));
        }        

        startTime = Time.time;
        behaviours = new DalsadexElement[0];

        czas = Time.time;

        // Level 0 gets no finger prefab.
        if (Options.GetLevel() >= 1)//1 - 3
        {
            Instantiate(Resources.Load("finger"));
        }

    }

    void Update()
    {
        // After Start the elapsed time is never negative, so the algorithm is built on the first
        // Update; the null check keeps it to once.
        if (algorithm == null && Time.time - startTime >= 0) {
            algorithm = new IxriTix.KGAlgorithm(this);
            algorithm.InitAlgorithm();    
            
            // The info text is shown a single time, right after the algorithm is initialised.
            showinfo info = FindObjectOfType<showinfo>();
            if (info != null)
            {
                info.ShowTextInfo();
            }
            
        }

        if (algorithm != null)
        {
            algorithm.StepUpdate();
        }   


        // Touch input is dropped while the info is active, but the algorithm was already stepped
        // above.
        if (showinfo.active)
        {
            return;
        }

        // zdarzenia klawiatury i dotykowe

        if (Input.touchCount > 0)//valid for both android and iphone
        {
            foreach (Touch dadtouch in Input.touches)
            {

                // A cancelled touch is handled as a release, so dragged objects still return and
                // the finger entry is cleared.
                if (dadtouch.phase == TouchPhase.Ended || dadtouch.phase == TouchPhase.Canceled )
                {
                    DTouchUp(dadtouch.position, dadtouch.fingerId, dadtouch.deltaTime);                    
                } else if ( dadtouch.phase == TouchPhase.Began)
                {
                    DTouchStart(dadtouch.position, dadtouch.fingerId, dadtouch.deltaTime);
                } else if (dadtouch.phase == TouchPhase.Moved )
                {
                    // Moves whose |dx|+|dy| is at most one pixel are skipped: a delta of (0.6,
                    // 0.3) sums to 0.9 and is ignored, while (0.8, 0.5) sums to 1.3 and is
                    // handled.
                    if (Math.Abs(dadtouch.deltaPosition.x) + Math.Abs(dadtouch.deltaPosition.y) > 1.0)
                    {
                        DTouchMove(dadtouch.position, dadtouch.fingerId, dadtouch.deltaTime);                    
                    }
                }
               
            }			
		}
    }

    /// <summary>
    /// Called on every touch start, move and release, putting the hint back to waiting; it does
    /// nothing without a "palec" object or its ShowHint.
    /// </summary>
    void ClearHints()
    {
        GameObject finger = GameObject.Find("palec");
        if (finger != null)
        {
            ShowHint hint = finger.GetComponent<ShowHint>();
            if (hint != null)
            {
                hint.SetState(ShowHintState.WAIT_FOR_HINT);
            }
        }
    }
    protected void DTouchStart(Vector2 position, int fingerID, float deltaTime)
    {

        // Only one drag exists at a time: while any finger is registered, every new touch,
        // including a second finger, is ignored.
        if (hashtable.Count > 0) return;


        ClearHints();
     
        RaycastHit2D hit= hitObject(position);        
        if (hit && hit.transform != null && hit.transform.gameObject != null)
        {
            GameObject obj = hit.collider.gameObject;

            // Several tokens can accept the same touch, for example two active tokens on MOVE
            // nodes; both are then registered under this finger.
            foreach (Token token in Token.tokenList)
            {
                if (token.tokenState == TokenState.ACTIVE)
                {
                    EventNode eventNode = token.CurrentNode as EventNode;
                    if (eventNode != null)
                    {
                        // CLICK and CHECKBOX fire immediately and only record touchedObject. The
                        // other types are registered in hashtable, and their events fire later on
                        // move or release.
                        if (eventNode.actionType == DalsadexDragType.CLICK)
                        {
                            if (algorithm.canBeClicked(token, obj))
                            {
                                token.touchedObject = obj;
                                clickEvent(token, obj);

                            }
                        }
                        else if (eventNode.actionType == DalsadexDragType.MOVE)
                        {
                            if (algorithm.canBeMoved(token, obj))
                            {                                
                                AddTouchedObject(token, fingerID, obj);                                
                            }
                        }
                        else if (eventNode.actionType == DalsadexDragType.DROP)
                        {
                            if (algorithm.canBeDragged(token, obj))
                            {
                                AddTouchedObject(token, fingerID, obj);
                            }

                        }
                        else if (eventNode.actionType == DalsadexDragType.ROUND)
                        {
                            if (algorithm.canBeRound(token, obj))
                            {
                                AddTouchedObject(token, fingerID, obj);
                            }

                        }
                        else if (eventNode.actionType == DalsadexDragType.MATCH_DRAGGED)
                        {
                            if (algorithm.canBeMatchDragged(token, obj))
                            {
                                AddTouchedObject(token, fingerID, obj);
                            }

                        }
                        else if (eventNode.actionType == DalsadexDragType.CHECKBOX)
                        {
                            if (algorithm.canBeChecked(token, obj))
                            {
                                token.touchedObject = obj;
                                checkedEvent(token, obj);

                            }
                        }
                    }
                }
            }
		}
    }

    /// <summary>
    /// Prepares an object for dragging: its animator is disabled so it does not fight the position,
    /// and its collider is turned off. Its start position is stored and it is tinted green. A null
    /// token is ignored.
    /// </summary>
    private void AddTouchedObject(Token token, int fingerID, GameObject recipient)
    {

        if (token == null)
        {
            return;
        }

        if (!hashtable.ContainsKey(fingerID))
        {            
			Animator animator = (Animator) recipient.GetComponent("Animator");
			if (animator)
			{
				animator.enabled = false;
			}

            // The collider state is set to false here and back to true in RemoveTouchedObject.
            setEnabled(recipient, false);


            // RemoveTouchedObject returns the object to this position.
            token.initPosition = recipient.transform.position;
            token.touchedObject = recipient;

            // RemoveTouchedObject sets white on release, not whatever colour was there before.
            recipient.GetComponent<Renderer>().material.SetColor("_Color", Color.green); 

            List<Token> tokens = new List<Token>();
            tokens.Add(token);
            hashtable.Add(fingerID, tokens);

        }
        else
        {
            Animator animator = (Animator) recipient.GetComponent("Animator");
			if (animator)
			{
				animator.enabled = false;
			}

            setEnabled(recipient, false);

            token.initPosition = recipient.transform.position;
            token.touchedObject = recipient;

            recipient.GetComponent<Renderer>().material.SetColor("_Color", Color.green); 

            // Reached when a second token in the same DTouchStart loop accepts the object, since
            // DTouchStart returns early whenever an entry already exists.
            List<Token> tokens = hashtable[fingerID];
            if (!tokens.Contains(token))
            {
                tokens.Add(token);
            }
        }
    }

	/// <summary>
	/// deltatime is raised to at least 0.05 s before it reaches moveEvent, so a 0.016 s frame
	/// counts as 0.05.
	/// </summary>
	private void DTouchMove(Vector2 position, int fingerID, float deltatime)
    {
        ClearHints();

        if (deltatime < 0.05)
        {
            deltatime = 0.05f;
        }

        if (!hashtable.ContainsKey(fingerID))
        {
            return;
        }
        List<Token> tokens = hashtable[fingerID];
        bool removed = false;

        foreach (Token token in tokens)
        {
            EventNode eventNode = token.CurrentNode as EventNode;
            if (eventNode == null)
            {
                continue;
            }

            if (token == null)
            {
                return;
            }

            // The object keeps its own z, so dragging changes only x and y.
            Vector3 p = Camera.main.ScreenToWorldPoint(position);
            p.z = token.touchedObject.transform.position.z;
            
            // The dragged object's collider is off during the raycasts below, so they hit what
            // lies under it; the saved state is restored at the end of each iteration.
            bool colliderOldState = DalsadexUtils.getCollider2dState(token.touchedObject);
            DalsadexUtils.setCollider2dState(token.touchedObject, false);
            // As in DTouchUp, the animator runs again before the event, whose actions may stop it.
            Animator animator = (Animator)token.touchedObject.GetComponent("Animator");
            if (animator)
            {
                animator.enabled = true;
            }
            // A move event is tried only when the pointer is over one of the node's destinations,
            // resolved for this token by findGameObjectForToken. A true result ends the drag.
            if ((token.CurrentNode as EventNode).actionType == DalsadexDragType.MOVE)
            {

                RaycastHit2D hit = hitObject(position);
                if (hit && hit.transform != null && hit.transform.gameObject != null)
                {
                    GameObject obj = hit.collider.gameObject;

                    foreach (GameObject dstGameObject in (token.CurrentNode as EventNode).dstGameObject)
                    {
                        GameObject findObject = algorithm.findGameObjectForToken(dstGameObject, token);

                        if (obj == findObject)
                        {
                            if (moveEvent(token, obj, deltatime))
                            {
                                // The list being iterated is not changed, only the finger entry is
                                // removed. removed stays true for the rest of the loop, so no
                                // later token is moved to the pointer.
                                RemoveTouchedObject(fingerID, tokens);
                                removed = true;
                            }
                        }
                    }
                }
            } else if ((token.CurrentNode as EventNode).actionType == DalsadexDragType.ROUND)
            {
                // The line follows the pointer on every move; a release with resetSteps calls this
                // again with zero and false.
                algorithm.changeLinePosition(token, p, true);
                RaycastHit2D hit = hitObject(position);
                if (hit && hit.transform != null && hit.transform.gameObject != null)
                {
                    GameObject obj = hit.collider.gameObject;
                    foreach (GameObject dstGameObject in (token.CurrentNode as EventNode).dstGameObject)
                    {
                        GameObject findObject = algorithm.findGameObjectForToken(dstGameObject, token);


                        if (obj == findObject)
                        {
                            if (moveEvent(token, obj, deltatime))
                            {
                                RemoveTouchedObject(fingerID, tokens);
                                removed = true;
                            }
                        }                        
                    }
                }   
            }
            // Without a successful event the object follows the pointer, and its animator, enabled
            // above, is turned off again.
            if (!removed)
            {
                token.touchedObject.transform.position = p;
                if (animator)
                {
                    animator.enabled = false;
                }
            }
            
            DalsadexUtils.setCollider2dState(token.touchedObject, colliderOldState);
            
        }

    }


    /// <summary>
    /// These wrappers only forward to the algorithm. Only moveEvent's result changes control flow
    /// in this class.
    /// </summary>
    protected bool clickEvent(Token token, GameObject obj)
    {
        
        return algorithm.clickEvent(token, obj);
    }

    protected bool moveEvent(Token token, GameObject secondObject, float deltaTime)
    {

        return algorithm.moveEvent(token, secondObject, deltaTime);

    }

    protected bool dropEvent(Token token, GameObject secondObject, float deltaTime)
    {
        
        return algorithm.dropEvent(token, secondObject, deltaTime);


    }

    protected bool matchEvent(Token token, GameObject secondObject, float deltaTime)
    {

        return algorithm.matchEvent(token, secondObject, deltaTime);


    }


    protected bool checkedEvent(Token token, GameObject obj)
    {
        return algorithm.checkedEvent(token, obj);
        
    }

    /// <summary>
    /// Every token in the list is snapped back to initPosition, tinted white and has its collider
    /// state set to true. Removing the finger entry then lets DTouchStart accept touches again.
    /// </summary>
    private void RemoveTouchedObject(int fingerID, List<Token> tokensTouched)
    {
        foreach (Token item in tokensTouched)
        {
            item.touchedObject.transform.position = item.initPosition;

            item.touchedObject.GetComponent<Renderer>().material.SetColor("_Color", Color.white);             					

			setEnabled(item.touchedObject, true);

        }

        hashtable.Remove(fingerID);
    }

    /// <summary>
    /// A release always ends the drag through RemoveTouchedObject, so objects return to
    /// initPosition even after a successful drop or match.
    /// </summary>
    private void DTouchUp(Vector2 position, int fingerID, float deltaTime)
    {
        ClearHints();


        if (!hashtable.ContainsKey(fingerID))
        {
            return;
        }

        List<Token> tokensTouched = hashtable[fingerID];
        foreach (Token token in tokensTouched)
        {
            EventNode eventNode = token.CurrentNode as EventNode;
            if (eventNode == null)
            {
                continue;
            }
            
            if (token == null)
            {
                return;
            }

            Animator animator = (Animator)token.touchedObject.GetComponent("Animator");
            if (animator)
            {
                animator.enabled = true;
            }


            bool oldcollider = DalsadexUtils.getCollider2dState(token.touchedObject);
            DalsadexUtils.setCollider2dState(token.touchedObject, false);
			// The drop fires only if the release point is over a resolved destination; its result
			// is not used.
			if ((token.CurrentNode as EventNode).actionType == DalsadexDragType.DROP)
			{
				RaycastHit2D hit = hitObject(position);
				if (hit && hit.transform != null && hit.transform.gameObject != null)
				{
					GameObject obj = hit.collider.gameObject;

                    foreach (GameObject dstGameObject in (token.CurrentNode as EventNode).dstGameObject)
                    {
                        GameObject findObject = algorithm.findGameObjectForToken(dstGameObject, token);

                        if (obj == findObject)
                        {
                            if (dropEvent(token, obj, deltaTime))
                            {


                            }
                        }
                    }
				}

			} else if ((token.CurrentNode as EventNode).actionType == DalsadexDragType.MATCH_DRAGGED)
            {
                RaycastHit2D hit = hitObject(position);
                if (hit && hit.transform != null && hit.transform.gameObject != null)
                {
                    GameObject obj = hit.collider.gameObject;

                    foreach (GameObject dstGameObject in (token.CurrentNode as EventNode).dstGameObject)
                    {
                        GameObject findObject = algorithm.findGameObjectForToken(dstGameObject, token);

                        if (obj == findObject)
                        {
                            if (matchEvent(token, obj, deltaTime))
                            {


                            }
                        }
                    }
                }


            } else if ((token.CurrentNode as EventNode).actionType == DalsadexDragType.ROUND)
            {
                // A round path's progress resets only when its node has resetSteps set:
                // repeatIndex returns to 0 and the algorithm is told a change occurred.
                if (eventNode.resetSteps)
                {
                    token.repeatIndex = 0;
                    algorithm.changeLinePosition(token, Vector3.zero, false);
                    algorithm.ChangeOccured();
                }
            }            
            
            DalsadexUtils.setCollider2dState(token.touchedObject, oldcollider);

        }

        RemoveTouchedObject(fingerID, tokensTouched);            
    }


    /// <summary>
    /// Resolves placeholder names. "src_X" looks up source.name + "_X", so with findObject
    /// "dst_slot" and destation "box" it calls GameObject.Find("box_slot"). Exact "src" or "dst"
    /// return source or destation, other names return findObject itself, and a null findObject
    /// returns null.
    /// </summary>
    GameObject findGameObjectByName(GameObject findObject, GameObject source, GameObject destation)
    {
        string name_destation = " ??? ";
        string name_source = " ??? ";
        string name_findObject = " ??? ";

        if (findObject != null)
        {
            name_findObject = findObject.name;
        }

        if (source != null)
        {
            name_source = source.name;
        }

        
        if (destation != null)
        {
            name_destation = destation.name;
        }

        if (findObject == null)
        {
            return null;
        }
        
        if (findObject.name.StartsWith("src_"))
        {
            return GameObject.Find(source.name + "_" + findObject.name.Replace("src_", string.Empty));
        }
        else if (findObject.name.StartsWith("dst_"))
        {
            return GameObject.Find(destation.name + "_" + findObject.name.Replace("dst_", string.Empty));
        }
        else if (findObject.name == "src")
        {
            return source;
        }
        else if (findObject.name == "dst")
        {
            return destation;
        }

        return findObject;
    }

    /// <summary>
    /// A null array counts as not containing the value.
    /// </summary>
    bool inArray(int[] arr, int value)
    {
        if (arr != null)
        {
            foreach (int itm in arr)
            {
                if (itm == value)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Applies each DROP rule that links exactly this source and destination. The destination test
    /// and then the source test each pass if the state lies in the From..To range, appears in the
    /// In array, or the LikeDst flag is set and both states are equal. For example, From 1 and To 3
    /// accept state 2. Every action then changes state and may play sound, an animation or set an
    /// animator parameter.
    /// </summary>
    void dropEvent(GameObject src, GameObject dest)
    {

        int srcState = getState(src);
        int dstState = getState(dest);
        foreach (DalsadexElement dadElement in behaviours)
        {
            if (dadElement.dragType == DalsadexDragType.DROP && dadElement.destation == dest && dadElement.source == src)
            {
                if ( ( (dadElement.destationStateFrom <= dstState) && (dadElement.destationStateTo >= dstState) ) || inArray(dadElement.destationsStateIn, dstState) || (dadElement.dstStateLikeDst && (srcState == dstState) ) )
                {
                    if (((dadElement.myStateFrom <= srcState) && (dadElement.myStateTo >= srcState)) || inArray(dadElement.myStateIn, srcState) || (dadElement.srcStateLikeDst && (srcState == dstState ) ) )
                    {
                        foreach (DalsadexAction dadaction in dadElement.stateTo)
                       {
                            setState(dadaction.obj, dadaction.actionType, dadaction.value, src);

                            if (dadaction.audioClip != null)
                            {
                                Camera.main.GetComponent<AudioSource>().PlayOneShot(dadaction.audioClip);
                            }

                            if (dadaction.animationClip != null)
                            {
                                dadaction.obj.GetComponent<Animation>().Play(dadaction.animationClip.name);
                                dadaction.obj.GetComponent<Animation>().CrossFade(dadaction.animationClip.name);                        

                            }

                            if (dadaction.animatorParam != null)
                            {
                                setAnimatorParam(dadaction);
                            } 

                        }

                    }
                }
            }
        }
    }


    /// <summary>
    /// EQUALS sets the integer, while ADD and DECREASE change it relative to its current value: 2
    /// with DECREASE 3 gives -1. Any other type, and an object without an Animator, changes
    /// nothing.
    /// </summary>
    void setAnimatorParam(DalsadexAction dadaction)
    {
        if (dadaction.animatorParam == null || dadaction.animatorParam.Length < 3) //max trim e.g. 2 400 103
        {
            return;
        }
        Animator animator = (Animator)dadaction.obj.GetComponent("Animator");
 
        if (animator != null)
        {
            if (dadaction.animatorParamType == DalsadexActionType.EQUALS )
            {
                animator.SetInteger(dadaction.animatorParam, dadaction.animatorValue);
            }
            else if (dadaction.animatorParamType == DalsadexActionType.ADD)
            {
                int val = animator.GetInteger(dadaction.animatorParam) + dadaction.animatorValue;
                animator.SetInteger(dadaction.animatorParam, val);
            }            
            else if (dadaction.animatorParamType == DalsadexActionType.DECREASE)
            {
                int val = animator.GetInteger(dadaction.animatorParam) - dadaction.animatorValue;
                animator.SetInteger(dadaction.animatorParam, val);
            }

        }
    }

    /// <summary>
    /// Handles MOVE rules while dragging. deltaTime builds up in moveTime, and the actions fire
    /// once it reaches 0.25 s and the wait time has passed. Then 0.25 is subtracted, so the
    /// remainder carries over: steps of 0.1 fire on the third call and keep about 0.05.
    /// </summary>
    void dropEvent(DalsadexTouched tsrc, GameObject dest, float deltaTime)
    {
        GameObject src = tsrc.touchedObject;
        int srcState = getState(src);
        int dstState = getState(dest);
        foreach (DalsadexElement dadElement in behaviours)
        {
            if (dadElement.dragType == DalsadexDragType.MOVE && dadElement.destation == dest && dadElement.source == tsrc.touchedObject)
            {
                if (((dadElement.destationStateFrom <= dstState) && (dadElement.destationStateTo >= dstState)) || inArray(dadElement.destationsStateIn, dstState) || (dadElement.dstStateLikeDst && (srcState == dstState)))
                {
                    if (((dadElement.myStateFrom <= srcState) && (dadElement.myStateTo >= srcState)) || inArray(dadElement.myStateIn, srcState) || (dadElement.srcStateLikeDst && (srcState == dstState)))
                    {
                        
                        dadElement.moveTime += deltaTime;

                        if ( dadElement.moveTime >= 0.25f  && dadElement.nextBehaviourTime <= Time.time)
                        {
                            
                                // Blocks the rule for waittime seconds. moveTime keeps growing
                                // meanwhile, so it may fire as soon as the wait ends.
                                dadElement.nextBehaviourTime = Time.time + dadElement.waittime;
                                foreach (DalsadexAction dadaction in dadElement.stateTo)
                                {
                                    setState(dadaction.obj, dadaction.actionType, dadaction.value, src);




                                    if (dadaction.animatorParam != null)
                                    {
                                        setAnimatorParam(dadaction);
                                    }

                                    // A sound is replayed only after its previous play has
                                    // finished: a 2 s clip started at t=10 can play again after
                                    // t=12.
                                    if (dadaction.audioClip != null && dadaction.lastTimePlayed + dadaction.audioClip.length < Time.time)
                                    {
                                        dadaction.lastTimePlayed = Time.time;
                                        Camera.main.GetComponent<AudioSource>().PlayOneShot(dadaction.audioClip);
                                        Debug.Log("played audio : " + dadaction.audioClip.name);
                                    }                           
                                }
                                                       
                                dadElement.moveTime -= 0.25f;
                            
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// -1 stands for a null object or a missing DalsadexState, so rules whose ranges include -1
    /// match such objects.
    /// </summary>
    int getState(GameObject obj)
    {
        if (obj == null)
        {
            return -1;
        }

        DalsadexState dadcomponent = (DalsadexState)obj.GetComponent("DalsadexState");
        if ((dadcomponent == null))
        {
            return -1;
        }

        return dadcomponent.state;
    }

    /// <summary>
    /// A null object or one without a DalsadexState is left alone. COPY takes the source's state,
    /// and unlisted types change nothing.
    /// </summary>
    void setState(GameObject obj, DalsadexActionType type, int value, GameObject src)
    {
        if (obj == null)
        {
            return;
        }

        DalsadexState dadcomponent = (DalsadexState)obj.GetComponent("DalsadexState");
        if ((dadcomponent == null))
        {
            return;
        }

        if (type == DalsadexActionType.ADD)
        {
            dadcomponent.state = dadcomponent.state + value;
        } else if (type == DalsadexActionType.DECREASE)
        {
            dadcomponent.state = dadcomponent.state - value;
        } else if (type == DalsadexActionType.EQUALS)
        {
            dadcomponent.state = value;
        } else if (type == DalsadexActionType.COPY)
        {
            DalsadexState srccomponent = (DalsadexState)src.GetComponent("DalsadexState");
            dadcomponent.state = srccomponent.state;
        }
    }


    /// <summary>
    /// True if any DROP or MOVE rule with this source passes both state tests now. The destination
    /// state is read separately for each rule.
    /// </summary>
    public bool canBeMoved(GameObject obj)
    {
        int srcState = getState(obj);
        foreach (DalsadexElement dadElement in behaviours)
        {
            int dstState = getState(dadElement.destation);

            if (dadElement.source == obj)
            {
                if (dadElement.dragType == DalsadexDragType.DROP || dadElement.dragType == DalsadexDragType.MOVE)
                {
                    if (((dadElement.destationStateFrom <= dstState) && (dadElement.destationStateTo >= dstState)) || inArray(dadElement.destationsStateIn, dstState) || (dadElement.dstStateLikeDst && (srcState == dstState)))
                    {
                        if (((dadElement.myStateFrom <= srcState) && (dadElement.myStateTo >= srcState)) || inArray(dadElement.myStateIn, srcState) || (dadElement.srcStateLikeDst && (srcState == dstState)))
                        {
                            return true;
                        }
                    }                    
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Only the source's range and In array are checked here; the LikeDst flags play no part for
    /// clicks.
    /// </summary>
    public bool canBeClicked(GameObject obj)
    {
        int srcState = getState(obj);
        foreach (DalsadexElement dadElement in behaviours)
        {


            if (dadElement.dragType == DalsadexDragType.CLICK && dadElement.source == obj)
            {
                if (((dadElement.myStateFrom <= srcState) && (dadElement.myStateTo >= srcState)) || inArray(dadElement.myStateIn, srcState))
                {
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// True when every action's value is 0, which includes a rule with no actions. isActive does
    /// not count such rules.
    /// </summary>
    private bool isFakeAction(DalsadexElement dadElement)
    {
        foreach (DalsadexAction dadaction in dadElement.stateTo)
        {
            if (dadaction.value != 0)
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// CLICK rules check only the source; MOVE and DROP check both sides; any other type is never
    /// active.
    /// </summary>
    public bool isActive(DalsadexElement dadElement)
    {
        if (dadElement == null) return false;

        int srcState = getState(dadElement.source);

        if (dadElement.dragType == DalsadexDragType.CLICK)
        {
            if (((dadElement.myStateFrom <= srcState) && (dadElement.myStateTo >= srcState)) || inArray(dadElement.myStateIn, srcState))
            {
                if (!isFakeAction(dadElement))
                {
                    return true;
                }
            }
        }
        else if (dadElement.dragType == DalsadexDragType.MOVE || dadElement.dragType == DalsadexDragType.DROP)
        {
            int dstState = getState(dadElement.destation);
            if (((dadElement.destationStateFrom <= dstState) && (dadElement.destationStateTo >= dstState)) || inArray(dadElement.destationsStateIn, dstState) || (dadElement.dstStateLikeDst && (srcState == dstState)))
            {
                if (((dadElement.myStateFrom <= srcState) && (dadElement.myStateTo >= srcState)) || inArray(dadElement.myStateIn, srcState) || (dadElement.srcStateLikeDst && (srcState == dstState)))
                {
                    if (!isFakeAction(dadElement))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }


    /// <summary>
    /// First a zero-length raycast at the touch point on every layer. If that misses, a diagonal
    /// linecast 0.3 units each way, limited to touchInputMask: origin (2, 1) gives (1.7, 0.7) to
    /// (2.3, 1.3), so a near miss can still hit. Callers test the result's implicit bool.
    /// </summary>
    private RaycastHit2D hitObject(Vector2 position)
    {
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.zero);
        if (hit.collider != null)//gdy dotknieto ekran w miejscu obiektu
        {
            return hit;
        }
        
        Ray ray = Camera.main.ScreenPointToRay(position);
        Vector2 point1 = new Vector2(ray.origin.x - 0.3f, ray.origin.y - 0.3f);
        Vector2 point2 = new Vector2(ray.origin.x + 0.3f, ray.origin.y + 0.3f);

        return Physics2D.Linecast(point1, point2, touchInputMask);
    }

    void setEnabled(GameObject obj, bool value)
    {
        DalsadexUtils.setCollider2dState(obj, value);
    }
}
