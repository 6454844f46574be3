/*
 * Lets the player trace the objects array in order with one finger. Touching the current target
 * starts a trace, dragging onto each next target advances it, and reaching the end applies the
 * stateTo actions. Update routes each touch phase to DTouchStart, DTouchMove or DTouchUp, which
 * share the current target and index, the touched-element list, the per-finger table and the drawn
 * lines. changeToNextState moves the target, and finishAction resets everything. On an early lift
 * it restarts at the first object; on completion it runs clickEvent and can hide the objects.
 */
using System;
using System.Collections;
using UnityEngine;
using IxriTix;

public class DalsadexSequence : MonoBehaviour
{
    /// <summary>
    /// Only colliders on these layers can be hit by hitObject.
    /// </summary>
    public LayerMask touchInputMask;
    /// <summary>
    /// Ordered targets; the trace must visit them from index 0 upward.
    /// </summary>
    public GameObject[] objects;
    public bool drawLines;
    public bool noMiddleSteps;
    public GameObject lineElement;

    /// <summary>
    /// When true, the trace must come back to the first object after the last one, closing a loop.
    /// </summary>
    public bool firstElementIsTheLast;
    public DalsadexAction[] stateTo;
    public bool newStateAsRed;
    public bool hideWhenFinished;

    public AudioClip singleSequenceStepClip;

    /// <summary>
    /// Null after completion, so no hit can equal it and later touches never start a trace.
    /// </summary>
    protected  GameObject nextActiveElement;
    protected  int nextActiveIndex;
    protected  ArrayList chosenElements = new ArrayList();
    /// <summary>
    /// Maps a finger id to its DalsadexTouched. Only fingers that began on the target are present,
    /// and DTouchMove and DTouchUp ignore all others.
    /// </summary>
    protected Hashtable hashtable = new Hashtable();
    protected ArrayList lineElements = new ArrayList();

    protected void changeToNextState()
    {
        bool ended = false;

        if (singleSequenceStepClip != null)
        {
            Camera.main.GetComponent<AudioSource>().PlayOneShot(singleSequenceStepClip);
        }

        // Here nextActiveElement is still the object just reached, so the previous line's loose
        // end is pinned to it before a new line starts there.
        if (lineElements.Count > 0 && nextActiveElement != null)
        {
            GameObject lastLine = (GameObject)(lineElements[lineElements.Count - 1]);
            LineRenderer lr = (LineRenderer)lastLine.GetComponent("LineRenderer");

            lr.SetPosition(1, new Vector3(nextActiveElement.transform.position.x, nextActiveElement.transform.position.y, -1));
        }
       
            if (firstElementIsTheLast) {

                // Trace with three objects: DTouchStart adds object 0 and this branch adds it
                // again. Objects 1 and 2 bring the count to 4 and the index wraps to 0, so
                // reaching object 0 again meets 3 + 1 and ends the sequence.
                if (chosenElements.Count == objects.Length + 1)
                {
                    ended = true;
                }
                else{

                    nextActiveElement.GetComponent<Renderer>().material.SetColor("_Color", Color.green);
                    chosenElements.Add(nextActiveElement);

                    if (drawLines){
                    

                        // Each new line starts with both ends on the reached object; DTouchMove
                        // then drags its second end to the finger.
                        GameObject myLine = (GameObject)Instantiate(lineElement);
                        LineRenderer lr = (LineRenderer)myLine.GetComponent("LineRenderer");
                        lr.SetVertexCount(2);

                        if (lr != null)
                        {
                            Ray ray = Camera.main.ScreenPointToRay(nextActiveElement.transform.position);

                            Vector3 v = new Vector3(nextActiveElement.transform.position.x, nextActiveElement.transform.position.y, -1);
                            lr.SetPosition(0, v);
                            lr.SetPosition(1, new Vector3(nextActiveElement.transform.position.x, nextActiveElement.transform.position.y, -1));
                            print("2222 lr 1: x, y, -1 " + ray.origin.x + " " + ray.origin.y);

                            lineElements.Add(myLine);
                        }
                    }
                    // The modulo wraps the index back to 0 after the last object, which is what
                    // lets loop mode revisit the first one.
                    nextActiveIndex = (nextActiveIndex + 1) % objects.Length;
                    nextActiveElement = (GameObject)(objects.GetValue(nextActiveIndex));

                    if (newStateAsRed)
                    {
                        nextActiveElement.GetComponent<Renderer>().material.SetColor("_Color", Color.red);
                    }
                }
            } else {
                // Ends when the reached object is the last one. With three objects, reaching index
                // 2 ends without advancing, and a single object ends on the first touch.
                if (nextActiveIndex == objects.Length-1)
                {
                    ended = true;
                }
                else
                {

                    nextActiveElement.GetComponent<Renderer>().material.SetColor("_Color", Color.green);
                    chosenElements.Add(nextActiveElement);

                    if (drawLines){
                        GameObject myLine = (GameObject)Instantiate(lineElement);
                        LineRenderer lr = (LineRenderer)myLine.GetComponent("LineRenderer");
                        lr.SetVertexCount(2);

                        if (lr != null)
                        {
                            Vector3 v = new Vector3(nextActiveElement.transform.position.x, nextActiveElement.transform.position.y, -1);
                            lr.SetPosition(0, v);
                            lr.SetPosition(1, new Vector3(nextActiveElement.transform.position.x, nextActiveElement.transform.position.y, -1));

                            lineElements.Add(myLine);
                        }
                    }
                    nextActiveIndex = (nextActiveIndex + 1) % objects.Length;
                    nextActiveElement = (GameObject)(objects.GetValue(nextActiveIndex));

                    if (newStateAsRed)
                    {
                        nextActiveElement.GetComponent<Renderer>().material.SetColor("_Color", Color.red);
                    }
                }
        }
        if (ended)
        {
           finishAction(true);
        }
    }

    /// <summary>
    /// Called with true on completion and with false when a tracing finger lifts. Both paths whiten
    /// every object and destroy the drawn lines. Clearing hashtable makes later move and up events
    /// from any finger be ignored.
    /// </summary>
    protected void finishAction(bool ended) 
    {
        // finish
        foreach (GameObject obj in objects)
        {
            obj.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
        }
        chosenElements.Clear();
        foreach (GameObject line in lineElements){
            print("remove line");
            Destroy(line);
        }
        lineElements.Clear();
        hashtable.Clear();

        if (ended) {
            // Clearing the target means no hit can match nextActiveElement, so the sequence does
            // not run again by touch.
            nextActiveIndex = -1;
            nextActiveElement = null;

            clickEvent();

            if (hideWhenFinished)
            {
                foreach (GameObject obj in objects)
                {
                    obj.SetActive(false);
                }
            }
        }
        else
        {
            // An early lift restarts the trace at the first object.
            nextActiveIndex = 0;
            nextActiveElement = (GameObject)(objects.GetValue(nextActiveIndex));
        }
    }
       
    // Use this for initialization
    void Start()
    {
        nextActiveIndex = 0;
        nextActiveElement = (GameObject)(objects.GetValue(nextActiveIndex));

    }

    protected void DTouchStart(Vector2 position, int fingerID)
    {
        // Only a touch that begins on the current target starts a trace. The finger is recorded
        // before the step so its later moves are followed.
        RaycastHit2D hit = hitObject(position);
        if (hit){
            if (hit.transform != null && hit.transform.gameObject != null){
                GameObject colider = hit.collider.gameObject;
                print(colider.name);

                if (colider == nextActiveElement){
                    DalsadexTouched dalsadexTouched = new DalsadexTouched();

                    dalsadexTouched.touchId = fingerID;
                    dalsadexTouched.touchedObject = colider;
                    dalsadexTouched.initPosition = colider.transform.position;

                    hashtable.Add(fingerID, dalsadexTouched);

                    colider.GetComponent<Renderer>().material.SetColor("_Color", Color.green);
                    chosenElements.Add(colider);

                    changeToNextState();
                }
            }
        }
    }

    void DTouchMove(Vector2 position, int fingerID, float deltatime)
    {

        if (!hashtable.ContainsKey(fingerID))
        {
            return;
        }
        DalsadexTouched dalsadexTouched = (DalsadexTouched)hashtable[fingerID];

        if (dalsadexTouched == null) {
            return;
        }

	
		// Keeps the newest line's free end under the finger, using the ray origin's x and y at
		// depth -1.
		if (lineElements.Count > 0) {
            GameObject lastLine = (GameObject)(lineElements[lineElements.Count - 1]);
            LineRenderer lr = (LineRenderer)lastLine.GetComponent("LineRenderer");
            Ray ray = Camera.main.ScreenPointToRay(position);
            lr.SetPosition(1, new Vector3(ray.origin.x, ray.origin.y, -1));
		}

        RaycastHit2D hit = hitObject(position);
        if (hit){
            if (hit.transform != null && hit.transform.gameObject != null){
                GameObject colider = hit.collider.gameObject;

                // Reaching the next target while dragging advances the trace; passing over any
                // other object does nothing.
                if (colider == nextActiveElement){

                   
                    
                    changeToNextState();
                }
            }
        }
    }
       
    void DTouchUp(Vector2 position, int fingerID)
    {

        if (!hashtable.ContainsKey(fingerID))
        {
            return;
        }

        DalsadexTouched dalsadexTouched = (DalsadexTouched)hashtable[fingerID];

        if (dalsadexTouched == null) {
            return;
        }

        finishAction(false);

    }


    /// <summary>
    /// Resolves placeholder names against a pair of objects. A name "src_tail" with a source named
    /// "box" looks up "box_tail", and "dst_" does the same with the destination. Bare "src" or
    /// "dst" return the pair members, and any other object is returned unchanged.
    /// </summary>
    private GameObject findGameObjectByName(GameObject findObject, GameObject source, GameObject destation)
    {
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


    void Update()
    {
        //modifikovano, aby se ukladalo i stisknuti na stejnem miste
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {

                // Lifted and cancelled touches both end the trace through DTouchUp.
                if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                {
                    DTouchUp(touch.position, touch.fingerId);
                }
                else if (touch.phase == TouchPhase.Began)
                {

                    DTouchStart(touch.position, touch.fingerId);
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    // Moves are forwarded only when the frame's x plus y change exceeds one pixel,
                    // so a delta of (0.6, 0.3) is ignored.
                    if (Math.Abs(touch.deltaPosition.x) + Math.Abs(touch.deltaPosition.y) > 1)
                    {
                        DTouchMove(touch.position, touch.fingerId, touch.deltaTime);
                    }

                }


            }
        }
    }


    void setAnimatorParam(DalsadexAction Kigaaction)
    {

        // Parameter names shorter than three characters are skipped.
        if (Kigaaction.animatorParam == null || Kigaaction.animatorParam.Length < 3)
        {
            return;
        }

        UnityEngine.Animator animator = (UnityEngine.Animator)Kigaaction.obj.GetComponent("Animator");
        if (animator != null)
        {
            // SET writes the value, ADD and DECREASE adjust the current integer, and other types
            // leave the animator unchanged.
            if (Kigaaction.animatorParamType == DalsadexActionType.SET)
            {
                animator.SetInteger(Kigaaction.animatorParam, Kigaaction.animatorValue);
            }
            else if (Kigaaction.animatorParamType == DalsadexActionType.ADD)
            {
                int val = animator.GetInteger(Kigaaction.animatorParam) + Kigaaction.animatorValue;
                animator.SetInteger(Kigaaction.animatorParam, val);
            }
            else if (Kigaaction.animatorParamType == DalsadexActionType.DECREASE)
            {
                int val = animator.GetInteger(Kigaaction.animatorParam) - Kigaaction.animatorValue;
                animator.SetInteger(Kigaaction.animatorParam, val);
            }
        }
    }

    /// <summary>
    /// Applies each stateTo action in order. It changes the target's DalsadexState, then plays its
    /// optional clip and its animation by clip name, then applies its animator parameter change.
    /// </summary>
    void clickEvent()
	{

        foreach (DalsadexAction Kigaaction in stateTo) {
			setState(Kigaaction.obj, Kigaaction.actionType, Kigaaction.value);
            if (Kigaaction.audioClip != null)
            {
                Camera.main.GetComponent<AudioSource>().PlayOneShot(Kigaaction.audioClip);
            }
            if (Kigaaction.animationClip != null)
            {
                Kigaaction.obj.transform.GetComponent<Animation>().Play(Kigaaction.animationClip.name);
            }
            if (Kigaaction.animatorParam != null)
            {
                setAnimatorParam(Kigaaction);
            }
			
		}
	}

	/// <summary>
	/// Returns -1 when the object is null or has no DalsadexState.
	/// </summary>
	int getState (GameObject obj)
	{
		//obj is attached script
		if (obj == null) {
			return (-1);
		}

		DalsadexState dalsadexState = (DalsadexState)obj.GetComponent ("DalsadexState");
		if (dalsadexState == null) {
			return (-1);
		}

	    return (dalsadexState.state);
	}

	/// <summary>
	/// Objects without a DalsadexState are left alone. ADD and DECREASE change the stored state by
	/// value, SET replaces it, and other types do nothing.
	/// </summary>
	void setState (GameObject obj, DalsadexActionType type, int value)
	{
		//obj is attached script
		if (obj == null) {
			return;
		}

		DalsadexState dalsadexState = (DalsadexState)obj.GetComponent ("DalsadexState");
		if (dalsadexState == null) {
			return;
		}


        if (type == DalsadexActionType.ADD)
        {
            dalsadexState.state += value;
        }
        else if (type == DalsadexActionType.DECREASE)
        {
            dalsadexState.state -= value;
        }
        else if (type == DalsadexActionType.SET)
        {
            dalsadexState.state = value;
        }

	}
       
    RaycastHit2D hitObject(Vector2 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);

        Vector2 start = new Vector2(ray.origin.x - 0.3f, ray.origin.y - 0.3f);
        Vector2 end = new Vector2(ray.origin.x + 0.3f, ray.origin.y + 0.3f);

        return Physics2D.Linecast(start, end, touchInputMask);
    }
       
    /// <summary>
    /// Toggles the object's BoxCollider2D when it has one.
    /// </summary>
    void setEnabled(GameObject obj, bool value)
    {
        BoxCollider2D collider = (BoxCollider2D)obj.GetComponent("BoxCollider2D");
        if (collider != null)
        {
            collider.enabled = value;
        }

    }

}
