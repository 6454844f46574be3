using System.Collections.Generic;
using System;
using System.Text;
using Newtonsoft.Json;
using System.IO;
using System.Xml.Serialization;
using IxriTix;
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;
using Anima2D;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;

public abstract class DalsadexUtils
{
	public const string NAME_IS_HELP_US = "helpus";
	public const string NAME_IS_ADS_REMOVED = "isR";
	public const long IS_ADS_TIME_WAIT = 1728000000L;
	public const long IS_RATEUS_LONG_TIME_WAIT = 604800000L;
	public const long IS_RATEUS_SHORT_TIME_WAIT = 172800000L;

	/// <summary>
	/// Finds the game object.
	/// </summary>
	/// <returns>The game object.</returns>
	/// <param name="name">Name.</param>
	public static GameObject FindGameObject(string name)
	{
		return DalsadexGOHelper.Instance.FindGameObjectByName(name);
	}

	/// <summary>
	/// Finds the game object.
	/// </summary>
	/// <returns>The game object.</returns>
	/// <param name="name">Name.</param>
	public static GameObject GO(string name)
	{
		return FindGameObject(name);
	}

	/// <summary>
	/// Gets the state.
	/// </summary>
	/// <returns>The state.</returns>
	/// <param name="go">Go.</param>
	public static int getState(GameObject go)
	{
		if (go == null)
			return -1;
		DalsadexState state = go.GetComponent<DalsadexState>();
		if (state == null)
			return -1;
		return state.state;
	}

	/// <summary>
	/// Sets the animator state.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="state">If set to <c>true</c> state.</param>
	public static void setAnimatorState(GameObject go, bool state)
	{
		var animator = DalsadexGOHelper.Instance.GetAnimatorComponent(go);
		if (animator != null)
		{
			animator.enabled = state;
		}
	}

	/// <summary>
	/// Sets the state.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="value">Value.</param>
	public static void setState(GameObject obj, int value, bool withChildObjects = false)
	{
		if (obj == null)
			return;
		DalsadexState state = obj.GetComponent<DalsadexState>();
		if (state != null)
		{
			state.state = value;
			if (value == 0)
			{
				setAnimatorState(obj, false);
			}
		}
		if (withChildObjects)
		{
			foreach (Transform childTransform in obj.transform)
			{
				setState(childTransform.gameObject, value, withChildObjects);
			}
		}
	}

	/// <summary>
	/// Finds the child.
	/// </summary>
	/// <returns>The child.</returns>
	/// <param name="pRoot">P root.</param>
	/// <param name="pName">P name.</param>
	public static GameObject FindChild(string pRoot, string pName)
	{
		Transform parent = GameObject.Find(pRoot).GetComponent<Transform>();
		foreach (Transform childTransform in parent)
		{
			if (childTransform.gameObject.name == pName)
			{
				return childTransform.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Gets the collider2d state.
	/// </summary>
	/// <returns><c>true</c>, if collider2d state was gotten, <c>false</c> otherwise.</returns>
	/// <param name="go">Go.</param>
	public static bool getCollider2dState(GameObject go)
	{
		var newState = false;
		var boxColl = DalsadexGOHelper.Instance.GetBox2dColliderComponent(go);
		var circColl = DalsadexGOHelper.Instance.GetCircle2dColliderComponent(go);
		var polyColl = DalsadexGOHelper.Instance.GetPolygon2dColliderComponent(go);

		if (boxColl != null)
			newState = newState || boxColl.enabled;
		if (circColl != null)
			newState = newState || circColl.enabled;
		if (polyColl != null)
			newState = newState || polyColl.enabled;
		return newState;
	}

	/// <summary>
	/// Sets the collider2d state.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="newState">If set to <c>true</c> new state.</param>
	public static void setCollider2dState(GameObject go, bool newState)
	{
		var boxColl = DalsadexGOHelper.Instance.GetBox2dColliderComponent(go);
		var circColl = DalsadexGOHelper.Instance.GetCircle2dColliderComponent(go);
		var polyColl = DalsadexGOHelper.Instance.GetPolygon2dColliderComponent(go);

		if (boxColl != null)
			boxColl.enabled = newState;
		if (circColl != null)
			circColl.enabled = newState;
		if (polyColl != null)
			polyColl.enabled = newState;
	}

	/// <summary>
	/// Adds a box collider2d when the object has no collider2d.
	/// </summary>
	/// <param name="go">Go.</param>
	public static void addCollider2d(GameObject go)
	{
		var boxColl = DalsadexGOHelper.Instance.GetBox2dColliderComponent(go);
		var circColl = DalsadexGOHelper.Instance.GetCircle2dColliderComponent(go);
		var polyColl = DalsadexGOHelper.Instance.GetPolygon2dColliderComponent(go);
		bool isInside = false;
		if (boxColl != null)
		{
			isInside = true;
		}
		if (circColl != null)
		{
			isInside = true;
		}
		if (polyColl != null)
		{
			isInside = true;
		}
		if (!isInside)
		{
			go.AddComponent<BoxCollider2D>() ;
			go.GetComponent<BoxCollider2D>().enabled = true;
		}
	}

	/// <summary>
	/// Adds the new state.
	/// </summary>
	/// <returns>The new state.</returns>
	/// <param name="go">Go.</param>
	/// <param name="texture">Texture.</param>
	public static int AddNewState(GameObject go, Texture2D texture)
	{
		DalsadexAnimationState aniState = go.GetComponent<DalsadexAnimationState>();
		if (aniState == null)
			return 0;
		int maxState = 1;
		foreach (DalsadexAnimationStateElement state in aniState.frames)
		{
			maxState = Math.Max(Math.Max(state.myStateFrom, state.myStateTo), maxState);
		}
		DalsadexAnimationStateElement newState = new DalsadexAnimationStateElement();
		newState.colidor2d = DalsadexColidorState.NOT_CHANGE;
		newState.myStateFrom = maxState + 1;
		newState.myStateTo = maxState + 1;
		newState.scale = 0;
		newState.selfSprite = false;
		Rect r = new Rect(0, 0, texture.width, texture.height);
		Sprite oldSprite = go.GetComponent<SpriteRenderer>().sprite;
		if (oldSprite == null)
		{
			oldSprite = getAnySprite(go);
		}
		if (oldSprite != null)
		{
			float oldPPP = oldSprite.pixelsPerUnit;
			newState.sprite = Sprite.Create(texture, r, new Vector2(0.5f, 0.5f), oldPPP);
		}
		else
		{
			newState.sprite = Sprite.Create(texture, r, new Vector2(0.5f, 0.5f));
		}
		newState.sprite.texture.name = texture.name;
		newState.sprite.name = texture.name;
		aniState.frames.Add(newState);
		return maxState + 1;
	}

	protected static Sprite getAnySprite(GameObject go)
	{
		if (go == null)
			return null;
		DalsadexAnimationState aniState = go.GetComponent<DalsadexAnimationState>();
		if (aniState == null)
			return null;
		foreach (DalsadexAnimationStateElement state in aniState.frames)
		{
			if (state.sprite != null)
				return state.sprite;
		}
		return null;
	}
		
	/// <summary>
	/// Adds the new state.
	/// </summary>
	/// <returns>The new state.</returns>
	/// <param name="go">Go.</param>
	/// <param name="texture">Texture.</param>
	public static int AddNewState(GameObject go, Texture2D texture, int count)
	{
		if (go == null || texture == null)
			return 0;
		if (count < 1)
			count = 1;
		DalsadexAnimationState aniState = go.GetComponent<DalsadexAnimationState>();
		if (aniState == null)
			return 0;
		int maxState = 1;
		foreach (DalsadexAnimationStateElement state in aniState.frames)
		{
			maxState = Math.Max(Math.Max(state.myStateFrom, state.myStateTo), maxState);
		}
		DalsadexAnimationStateElement newState = new DalsadexAnimationStateElement();
		newState.colidor2d = DalsadexColidorState.NOT_CHANGE;
		newState.myStateFrom = maxState + 1;
		newState.myStateTo = maxState + count;
		newState.scale = 0;
		newState.selfSprite = false;
		Rect r = new Rect(0, 0, texture.width, texture.height);
		Sprite oldSprite = go.GetComponent<SpriteRenderer>().sprite;
		if (oldSprite == null)
		{
			oldSprite = getAnySprite(go);
		}
		if (oldSprite != null)
		{
			float oldPPP = oldSprite.pixelsPerUnit;
			newState.sprite = Sprite.Create(texture, r, new Vector2(0.5f, 0.5f), oldPPP);
		}
		else
		{
			newState.sprite = Sprite.Create(texture, r, new Vector2(0.5f, 0.5f));
		}
		newState.sprite.texture.name = texture.name;
		newState.sprite.name = texture.name;
		aniState.frames.Add(newState);
		return maxState + 1;
	}

	/// <summary>
	/// Sets the animation state.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="paramName">Param name.</param>
	/// <param name="state">If set to <c>true</c> state.</param>
	public static void setAnimationState(GameObject go, string paramName, bool state)
	{
		if (go == null)
			return;
		if (paramName == "FollowPath")
		{
			FollowPath fp = go.GetComponent<FollowPath>();
			if (fp != null)
				fp.stop = !state;
			return;
		}
		else
		{
			if (go != null)
			{
				var animator = DalsadexGOHelper.Instance.GetAnimatorComponent(go);
				if (animator != null)
				{
					animator.SetBool(paramName, state);
					if (!state)
					{
						animator.enabled = false;
					}
					else
					{
						animator.enabled = true;
					}
				}
			}
		 }
	}

	public static void AnimationIntValueAction(GameObject go, string paramname, IntParameterOperationType operationType, int value)
	{
		if (go == null ||  paramname == null)
			return;
		Animator animator = DalsadexGOHelper.Instance.GetAnimatorComponent(go);
		if (animator != null)
		{
			int oldValue = animator.GetInteger(paramname);
			int newValue = oldValue;
			switch(operationType)
			{
				case IntParameterOperationType.ADD:
					newValue += value;
					break;
				case IntParameterOperationType.DECREASE:
					newValue--;
					break;
				case IntParameterOperationType.INCREASE:
					newValue++;
					break;
				case IntParameterOperationType.SET:
					newValue = value;
					break;
				case IntParameterOperationType.SUBTRACT:
					newValue -= value;
					break;
			}
			animator.SetInteger(paramname, newValue);
		}
	}

	/// <summary>
	/// Sets the animation int value.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="paramName">Param name.</param>
	/// <param name="value">Value.</param>
	public static void setAnimationIntValue(GameObject go, string paramName, int value)
	{
		if (go == null)
			return;
		Animator animator = go.GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetInteger(paramName, value);
		}
	}

	/// <summary>
	/// Adds the new state.
	/// </summary>
	/// <returns>The new state.</returns>
	/// <param name="go">Go.</param>
	/// <param name="texture">Texture.</param>
	/// <param name="state">State.</param>
	public static bool AddFixedState(GameObject go, Texture2D texture, int stateId)
	{
		if (go == null)
			return false;
		DalsadexAnimationState aniState = go.GetComponent<DalsadexAnimationState>();
		if (aniState == null)
			return false;
		foreach (DalsadexAnimationStateElement state in aniState.frames)
		{
			if (stateId >= state.myStateFrom && stateId <= state.myStateTo)
				return true;
		}
		DalsadexAnimationStateElement newState = new DalsadexAnimationStateElement();
		newState.colidor2d = DalsadexColidorState.NOT_CHANGE;
		newState.myStateFrom = stateId;
		newState.myStateTo = stateId;
		newState.scale = 0;
		newState.selfSprite = false;
		Sprite oldSprite = go.GetComponent<SpriteRenderer>().sprite;
		if (oldSprite == null)
		{
			oldSprite = getAnySprite(go);
		}
		float pixelSize = 0;
		if (oldSprite != null)
		{
			pixelSize = oldSprite.pixelsPerUnit;
		}
		if (texture != null)
		{
			Rect r = new Rect(0, 0, texture.width, texture.height);
			if (pixelSize != 0)
			{
				newState.sprite = Sprite.Create(texture, r, new Vector2(0.5f, 0.5f), pixelSize);
			}
			else
			{
				newState.sprite = Sprite.Create(texture, r, new Vector2(0.5f, 0.5f));
			}
		}
		else
		{
			newState.sprite = null;
		}

		aniState.frames.Add(newState);
		return true;
	}

	/// <summary>
	/// Lists the duplicate.
	/// </summary>
	/// <returns>The duplicate.</returns>
	/// <param name="listToDuplicate">List to duplicate.</param>
	public static List<Texture2D> listDuplicate(List<Texture2D> listToDuplicate)
	{
		List<Texture2D> retVal = new List<Texture2D>();
		foreach (Texture2D p in listToDuplicate)
		{
			retVal.Add(p);
		}
		return retVal;
	}

	/// <summary>
	/// Lists the duplicate.
	/// </summary>
	/// <returns>The duplicate.</returns>
	/// <param name="listToDuplicate">List to duplicate.</param>
	public static List<GameObject> listDuplicate(List<GameObject> listToDuplicate)
	{
		List<GameObject> retVal = new List<GameObject>();
		foreach (GameObject p in listToDuplicate)
		{
			retVal.Add(p);
		}
		return retVal;
	}

	/// <summary>
	/// Lists the duplicate.
	/// </summary>
	/// <returns>The duplicate.</returns>
	/// <param name="listToDuplicate">List to duplicate.</param>
	public static List<ActionOnGO> listDuplicate(List<ActionOnGO> listToDuplicate)
	{
		List<ActionOnGO> retVal = new List<ActionOnGO>();
		foreach (ActionOnGO p in listToDuplicate)
		{
			retVal.Add(new ActionOnGO(p));
		}
		return retVal;
	}

	/// <summary>
	/// Lists the duplicate.
	/// </summary>
	/// <returns>The duplicate.</returns>
	/// <param name="listToDuplicate">List to duplicate.</param>
	public static List<TripleGameObject> listDuplicate(List<TripleGameObject> listToDuplicate)
	{
		List<TripleGameObject> retVal = new List<TripleGameObject>();
		foreach (TripleGameObject p in listToDuplicate)
		{
			retVal.Add(new TripleGameObject(p));
		}
		return retVal;
	}


	/// <summary>
	/// Lists the duplicate.
	/// </summary>
	/// <returns>The duplicate.</returns>
	/// <param name="listToDuplicate">List to duplicate.</param>
	public static List<TexturePair> listDuplicate(List<TexturePair> listToDuplicate)
	{
		List<TexturePair> retVal = new List<TexturePair>();
		foreach (TexturePair p in listToDuplicate)
		{
			retVal.Add(new TexturePair(p));
		}
		return retVal;
	}

	/// <summary>
	/// Lists the duplicate.
	/// </summary>
	/// <returns>The duplicate.</returns>
	/// <param name="listToDuplicate">List to duplicate.</param>
	public static List<IntParameterCondition> listDuplicate(List<IntParameterCondition> listToDuplicate)
	{
		List<IntParameterCondition> retVal = new List<IntParameterCondition>();
		foreach (IntParameterCondition p in listToDuplicate)
		{
			retVal.Add(new IntParameterCondition(p));
		}
		return retVal;
	}

	/// <summary>
	/// Adds the texture if not exists.
	/// </summary>
	/// <returns>The texture if not exists.</returns>
	/// <param name="go">Go.</param>
	/// <param name="texture">Texture.</param>
	public static int AddTextureIfNotExists(GameObject go, Texture2D texture)
	{
		DalsadexAnimationState aniState = go.GetComponent<DalsadexAnimationState>();
		if (aniState == null)
			return 0;
		if (texture == null)
			return 0;
		foreach (DalsadexAnimationStateElement state in aniState.frames)
		{
			if (state.sprite != null && state.sprite.texture.name == texture.name)
				return state.myStateTo;
		}
		return AddNewState(go, texture);

	}

	/// <summary>
	/// Equals the sprites.
	/// </summary>
	/// <returns><c>true</c>, if sprites was equald, <c>false</c> otherwise.</returns>
	/// <param name="go1">Go1.</param>
	/// <param name="go2">Go2.</param>
	public static bool equalSprites(GameObject go1, GameObject go2)
	{
		if (go1 == null || go2 == null)
			return false;
		SpriteRenderer sr1 = go1.GetComponent<SpriteRenderer>();
		SpriteRenderer sr2 = go2.GetComponent<SpriteRenderer>();
		if (sr1 == null || sr2 == null)
			return false;
		if (sr1.sprite == null || sr2.sprite == null)
			return false;
		return sr1.sprite.texture.name == sr2.sprite.texture.name;
	}

	/// <summary>
	/// Equals the sprites null are the same.
	/// </summary>
	/// <returns><c>true</c>, if sprites null are the same was equaled, <c>false</c> otherwise.</returns>
	/// <param name="go1">Go1.</param>
	/// <param name="go2">Go2.</param>
	public static bool equalSpritesNullAreTheSame(GameObject go1, GameObject go2)
	{
		if (go1 == null || go2 == null)
			return false;
		SpriteRenderer sr1 = go1.GetComponent<SpriteRenderer>();
		SpriteRenderer sr2 = go2.GetComponent<SpriteRenderer>();
		if (sr1 == null || sr2 == null)
			return false;

		if (sr1.sprite == null && sr2.sprite == null)
			return true;
		if (sr1.sprite == null || sr2.sprite == null)
			return false;
		return sr1.sprite.texture.name == sr2.sprite.texture.name;
	}


	/// <summary>
	/// Equals the texture.
	/// </summary>
	/// <returns><c>true</c>, if texture was equaled, <c>false</c> otherwise.</returns>
	/// <param name="go1">Go1.</param>
	/// <param name="go2">Go2.</param>
	public static bool equalTexture(GameObject go1, Texture tex2)
	{
		if (go1 == null)
			return false;
		SpriteRenderer sr1 = go1.GetComponent<SpriteRenderer>();
		if (sr1 == null)
			return false;
		if (sr1.sprite == null)
		{
			if (tex2 == null)
				return true;
			return false;
		}

		if (tex2 == null)
			return false;

		return sr1.sprite.texture.name == tex2.name;
	}

	/// <summary>
	/// Moves the game object.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="destPosition">Destination position.</param>
	public static void moveGO(GameObject source, GameObject destPosition)
	{
		if (source != null && destPosition != null)
		{
			source.transform.position = new Vector3(destPosition.transform.position.x, destPosition.transform.position.y, destPosition.transform.position.z);
		}
	}

	/// <summary>
	/// Moves the game object.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="destPosition">Destination position.</param>
	public static void moveGO(GameObject source, Vector3 destPosition)
	{
		if (source != null)
		{
			source.transform.position = new Vector3(destPosition.x, destPosition.y, destPosition.z);
		}
	}

	/// <summary>
	/// Deactivate the specified go.
	/// </summary>
	/// <param name="go">Go.</param>
	public static void deactivate(GameObject go, bool withChildObjects = false)
	{
		go.SetActive(false);
		if (withChildObjects)
		{
			foreach (Transform childTransform in go.transform)
			{
				deactivate(childTransform.gameObject, withChildObjects);
			}
		}
	}

	/// <summary>
	/// Activate the specified go.
	/// </summary>
	/// <param name="go">Go.</param>
	public static void activate(GameObject go, bool withChildObjects = false)
	{
		go.SetActive(true);
		if (withChildObjects)
		{
			foreach (Transform childTransform in go.transform)
			{
				activate(childTransform.gameObject, withChildObjects);
			}
		}
	}


	/// <summary>
	/// Changes the scene.
	/// </summary>
	/// <param name="newSceneName">New scene name.</param>
	public static void changeScene(string newSceneName)
	{
		KGAlgorithm.scenesNames.Add(SceneManager.GetActiveScene().name);
		SceneManager.LoadScene(newSceneName);
	}


	/// <summary>
	/// Changes the scene without adding old on to the stack
	/// </summary>
	/// <param name="newSceneName">New scene name.</param>
	public static void changeSceneWithoutStack(string newSceneName)
	{
		SceneManager.LoadScene(newSceneName);
	}

	/// <summary>
	/// Backs the scene.
	/// </summary>
	public static void backScene()
	{
		if (KGAlgorithm.scenesNames.Count > 0)
		{
			string backSceneName = KGAlgorithm.scenesNames[KGAlgorithm.scenesNames.Count - 1];
			KGAlgorithm.scenesNames.RemoveAt(KGAlgorithm.scenesNames.Count - 1);
			SceneManager.LoadScene(backSceneName);
		}
	}

	public static void playSound(AudioClip sound)
	{
		if (sound == null)
			return;
		Camera.main.GetComponent<AudioSource>().PlayOneShot(sound);
	}

	public static void stopSound(AudioClip sound)
	{
		if (sound == null)
			return;
		Camera.main.GetComponent<AudioSource>().Stop();
	}

	public static GameObject findGameObjectForToken(GameObject findObject, Token token)
	{
		if (findObject == null)
			return null;
		string tryToFind = findObject.name;
		if (token != null && token.touchedObject != null)
			tryToFind = tryToFind.Replace("src", token.touchedObject.name);
		if (token != null && token.secondObject != null)
			tryToFind = tryToFind.Replace("dst", token.secondObject.name);

		int infCycle = 10;
		while (token != null && infCycle > 0)
		{
			bool repeatSearch = false;
			foreach (List<KeyValuePair<GameObject, GameObject>> tuple in token.paramList)
			{
				foreach (KeyValuePair<GameObject, GameObject> pair in tuple)
				{
					string newFind = tryToFind.Replace(pair.Key.name, pair.Value.name);
					if (newFind != tryToFind)
					{
						repeatSearch = true;
						tryToFind = newFind;
					}
				}
			}
			if (repeatSearch)
			{
				infCycle--;
			}
			else
			{
				infCycle = 0;
			}
		}
		return FindGameObject(tryToFind);
	}

	public static List<GameObject> getFakeObjects(EventNode eventNode, Token token)
	{
		
		List<GameObject> newList = new List<GameObject>();
		HashSet<GameObject> notFakeSet = new HashSet<GameObject>();
		if (eventNode == null)
			return newList;
		foreach (GameObject go in eventNode.notfakeObjects)
		{
			GameObject notcouldbeFake = findGameObjectForToken(go, token);
			if (notcouldbeFake != null)
				notFakeSet.Add(notcouldbeFake);
		}
		if (eventNode.fakeObjects != null)
			foreach (GameObject go in eventNode.fakeObjects)
			{
				GameObject couldbeFake = findGameObjectForToken(go, token);
				if (couldbeFake != null && !notFakeSet.Contains(couldbeFake))
					newList.Add(couldbeFake);
			}
		return newList;
	}

	/// <summary>
	/// Removes the ads.
	/// </summary>
	public static void RemoveAds()
	{
		PlayerPrefs.SetString(NAME_IS_ADS_REMOVED, (DateTime.Now.Ticks / 10000 + IS_ADS_TIME_WAIT).ToString());
		PlayerPrefs.Save();
	}

    /// <summary>
    /// Determines whether this instance is ads removed.
    /// </summary>
    /// <returns><c>true</c> if this instance is ads removed; otherwise, <c>false</c>.</returns>
    public static bool IsAdsRemoved()
    {
        System.DateTime isSpecialDate = DateTime.Now;
        System.DateTime noAdsDate = new DateTime(2016, 06, 30);
        if (isSpecialDate < noAdsDate)
        {
            return true;
        }
        long wait = long.Parse(PlayerPrefs.GetString(NAME_IS_ADS_REMOVED, "0"));
        return wait > DateTime.Now.Ticks / 10000;
    }

	/// <summary>
	/// Adds the ads.
	/// </summary>
	public static void AddAds()
	{
		PlayerPrefs.SetString(NAME_IS_ADS_REMOVED, (0).ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Removes the long help us.
	/// </summary>
	public static void RemoveLongHelpUs()
	{
		PlayerPrefs.SetString(NAME_IS_HELP_US, (DateTime.Now.Ticks / 10000 + IS_RATEUS_LONG_TIME_WAIT).ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Removes the short help us.
	/// </summary>
	public static void RemoveShortHelpUs()
	{
		PlayerPrefs.SetString(NAME_IS_HELP_US, (DateTime.Now.Ticks / 10000 + IS_RATEUS_SHORT_TIME_WAIT).ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Determines whether this instance is help us removed.
	/// </summary>
	/// <returns><c>true</c> if this instance is help us removed; otherwise, <c>false</c>.</returns>
	public static bool IsHelpUsRemoved()
	{
		long wait = long.Parse(PlayerPrefs.GetString(NAME_IS_HELP_US, "0"));
		if (wait == 0)
		{
			RemoveShortHelpUs();
			return true;
		}
		return wait > DateTime.Now.Ticks / 10000;
	}

	/// <summary>
	/// Adds the help us.
	/// </summary>
	public static void AddHelpUs()
	{
		PlayerPrefs.SetString(NAME_IS_HELP_US, (0).ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Changes the order on screen.
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="newOrderValue">New order value.</param>
	public static void ChangeOrderOnScreen(GameObject go, int newOrderValue)
	{
		if (go == null)
			return;
		SpriteRenderer rend = go.GetComponent<SpriteRenderer>();
		SpriteMeshInstance mesh = go.GetComponent<SpriteMeshInstance>();
		if (rend != null)
		{
			rend.sortingOrder = newOrderValue;
		}
		if (mesh != null)
		{
			mesh.sortingOrder = newOrderValue;
		}
	}
		
	public static List<T> randomList<T>(int howMany, List<T> list, bool withRepetition) where T : UnityEngine.Object
	{
		List<T> retVal = new List<T>();

		if (list == null || (!withRepetition && howMany > list.Count))
			return retVal;
		List<int> randomNumbers = new List<int>();
		for (int i = 0; i < list.Count; i++)
		{
			randomNumbers.Add(i);
		}
		for (int i = 0; i < howMany; i++)
		{
			int nextRnd = UnityEngine.Random.Range(0, randomNumbers.Count);
			int next = randomNumbers[nextRnd];
			retVal.Add(list[next]);
			if (!withRepetition)
				randomNumbers.Remove(next);
		}
		return retVal;
	}

	public static List<T> randomListValue<T>(int howMany, List<T> list, bool withRepetition) where T : struct
	{
		List<T> retVal = new List<T>();

		if (list == null || (!withRepetition && howMany > list.Count))
			return retVal;
		List<int> randomNumbers = new List<int>();
		for (int i = 0; i < list.Count; i++)
		{
			randomNumbers.Add(i);
		}
		for (int i = 0; i < howMany; i++)
		{
			int nextRnd = UnityEngine.Random.Range(0, randomNumbers.Count);
			int next = randomNumbers[nextRnd];
			retVal.Add(list[next]);
			if (!withRepetition)
				randomNumbers.Remove(next);
		}
		return retVal;
	}

	public static List<int> randomInt(int howMany, int min, int max, bool withRepetition)
	{
		HashSet<int> helper = new HashSet<int>();
		List<int> retVal = new List<int>();
		for (int i = 0; i < howMany; i++)
		{
			int number;
			do
			{
				number = UnityEngine.Random.Range(min, max + 1);
			} while (!withRepetition && helper.Contains(number));
			if (!withRepetition)
				helper.Add(number);
			retVal.Add(number);
		}
		return retVal;
	}
}
