/*
 * Caches scene lookups by name, and component lookups by owning GameObject, in dictionaries held
 * by one lazily created shared instance. Each getter checks its dictionary first and falls back to
 * GameObject.Find or GetComponent. Only non-null results are stored, so a missing object or
 * component is searched for again on every call. Entries stay until Clear is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class DalsadexGOHelper
{
    private static DalsadexGOHelper instance = null;

    /// <summary>
    /// The instance is created on first access, but the public constructor still allows separate
    /// instances, each with its own caches.
    /// </summary>
    public static DalsadexGOHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DalsadexGOHelper();
            }
            return instance;
        }
    }

    public DalsadexGOHelper()
    {
        GOs = new Dictionary<string, GameObject>();
        AnimatorGOs = new Dictionary<GameObject, Animator>();
        Polygon2d = new Dictionary<GameObject, PolygonCollider2D>();
        Box2d = new Dictionary<GameObject, BoxCollider2D>();
        Circle2d = new Dictionary<GameObject, CircleCollider2D>();
        DalsadexParameterMap = new Dictionary<GameObject, DalsadexParameter>();
    }

    /// <summary>
    /// These dictionaries are public, so callers can read or change cached entries directly,
    /// bypassing the getters.
    /// </summary>
    public Dictionary<string, GameObject> GOs;
    public Dictionary<GameObject, Animator> AnimatorGOs;
    public Dictionary<GameObject, PolygonCollider2D> Polygon2d;
    public Dictionary<GameObject, BoxCollider2D> Box2d;
    public Dictionary<GameObject, CircleCollider2D> Circle2d;
    public Dictionary<GameObject, DalsadexParameter> DalsadexParameterMap;

    /// <summary>
    /// Cached references are never rechecked after they are stored, so this is the only shown way
    /// to drop them.
    /// </summary>
    public void Clear()
    {
        GOs.Clear();
        AnimatorGOs.Clear();
        Polygon2d.Clear();
        Box2d.Clear();
        Circle2d.Clear();
        DalsadexParameterMap.Clear();
    }

    public GameObject FindGameObjectByName(string name)
    {
        GameObject go = null;
        // A null name makes TryGetValue throw ArgumentNullException. For example, the first call
        // with "Player" searches the scene, and later calls return the stored entry.
        if (!GOs.TryGetValue(name, out go))
        {
            go = GameObject.Find(name);
            if (go != null)
            {
                GOs.Add(name, go);
            }
        }
        return go;
    }

    /// <summary>
    /// This follows the same check-then-GetComponent pattern as the other getters. A null go throws
    /// in TryGetValue before GetComponent is reached.
    /// </summary>
    public Animator GetAnimatorComponent(GameObject go)
    {
        Animator animator = null;
        if (!AnimatorGOs.TryGetValue(go, out animator))
        {
            animator = go.GetComponent<Animator>();
            if (animator != null)
            {
                AnimatorGOs.Add(go, animator);
            }
        }
        return animator;
    }

    public PolygonCollider2D GetPolygon2dColliderComponent(GameObject go)
    {
        PolygonCollider2D pc2d = null;
        if (!Polygon2d.TryGetValue(go, out pc2d))
        {
            pc2d = go.GetComponent<PolygonCollider2D>();
            if (pc2d != null)
            {
                Polygon2d.Add(go, pc2d);
            }
        }
        return pc2d;
    }

    public BoxCollider2D GetBox2dColliderComponent(GameObject go)
    {
        BoxCollider2D bc2d = null;
        if (!Box2d.TryGetValue(go, out bc2d))
        {
            bc2d = go.GetComponent<BoxCollider2D>();
            if (bc2d != null)
            {
                Box2d.Add(go, bc2d);
            }
        }
        return bc2d;
    }

    public CircleCollider2D GetCircle2dColliderComponent(GameObject go)
    {
        CircleCollider2D cc2d = null;
        if (!Circle2d.TryGetValue(go, out cc2d))
        {
            cc2d = go.GetComponent<CircleCollider2D>();
            if (cc2d != null)
            {
                Circle2d.Add(go, cc2d);
            }
        }
        return cc2d;
    }

    /// <summary>
    /// The result is cached like the collider getters. A GameObject without DalsadexParameter
    /// returns null and is not cached.
    /// </summary>
    public DalsadexParameter GetDalsadexParameterComponent(GameObject go)
    {
        DalsadexParameter kp = null;
        if (!DalsadexParameterMap.TryGetValue(go, out kp))
        {
            kp = go.GetComponent<DalsadexParameter>();
            if (kp != null)
            {
                DalsadexParameterMap.Add(go, kp);
            }
        }
        return kp;
    }
}
