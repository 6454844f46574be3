/*
 * Shows or hides an info panel that is a clone of the InfoAboutScene or InfoAboutSceneHi prefab.
 * The manager instantiates one of the two, depending on the language. The panel and the SceneText
 * object are cached in static fields on Awake. Because the static SetShowState retries the lookup
 * while the panel reference is null, it still works if Awake ran before the clone existed.
 */
using UnityEngine;

public class AboutSceneInfo : MonoBehaviour {

    private static GameObject complexTextObject = null;
    private static GameObject sceneText;

    // Use this for initialization
    void Start () {
        
    }

    static void FindTextObjects()
    {
        // Unity appends "(Clone)" to instantiated objects, so these names match whichever prefab
        // DalsadexManager.Start created.
        complexTextObject = DalsadexUtils.GO("InfoAboutScene(Clone)");
        if (complexTextObject == null)
        {
            complexTextObject = DalsadexUtils.GO("InfoAboutSceneHi(Clone)");
        }

        sceneText = DalsadexUtils.GO("SceneText");
    }

    void Awake()
    {
        FindTextObjects();
    }


    public void OnTouchExit()
    {
        SetShowState(true);
    }

    public void OnMouseDown()
    {
        SetShowState(true);
    }

    /// <summary>
    /// Every child's own active flag is set, not just the root's, so the whole tree is visible when
    /// shown again.
    /// </summary>
    static void SetActiveRecursively(GameObject rootObject, bool active)
    {
        rootObject.SetActive(active);
        foreach (Transform childTransform in rootObject.transform)                
        {
            SetActiveRecursively(childTransform.gameObject, active);
        }
    } 

    public static void SetShowState(bool state)
    {
        if (complexTextObject == null)
        {
            FindTextObjects();
        }

        if (complexTextObject != null)
        {
            if (state)
            {
                // The text is refreshed only when showing, before the panel becomes active.
                sceneText.GetComponent<TextLanguage>().RefreshTime();
            }
            SetActiveRecursively(complexTextObject, state);
        }    
    }
}
