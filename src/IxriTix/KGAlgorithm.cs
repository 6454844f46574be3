/*
 * Runs a token-driven interpreter over the node graph on the manager's main node canvas.
 * InitAlgorithm sets starting visibility and attaches state components to every object the nodes
 * use, then creates one token per output of each StartNode. Each frame, StepUpdate applies any
 * scheduled scene change and refreshes which 2D colliders are enabled. It then advances tokens
 * that sit on multi-path, join, end, wait, random and parameter-random nodes. Tokens waiting on
 * event nodes move only through the input handlers (clickEvent, checkedEvent, moveEvent,
 * dropEvent, matchEvent), gated by the canBe* checks. All movement goes through StepBranchToken,
 * node effects go through performAction, and object names are resolved per token by
 * findGameObjectForToken; ChangeOccured limits the costly collider scan to the few steps after a
 * change.
 */
using DigitalRuby.FastLineRenderer;
using NodeEditorFramework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IxriTix
{
    /// <summary>
    /// Holds only scene-change timing and the change countdown; the tokens live in the static
    /// Token.tokenList, so InitAlgorithm has to run before StepUpdate or any input handler sees
    /// tokens.
    /// </summary>
    public class KGAlgorithm
    {
        /// <summary>
        /// State ids registered with AddFixedState for ROUND event targets: the target the round
        /// expects next gets SHOW_ACTIVE and every other target gets SHOW_DEACTIVE, repainted every
        /// StepUpdate.
        /// </summary>
        public const int SHOW_ACTIVE = -1;
        public const int SHOW_DEACTIVE = -2;
        /// <summary>
        /// SHOW_STATE and HIDE_STATE are the two frames CreateShowHideAnimation builds (original
        /// sprite versus null sprite); NEXT_STATE and PREV_STATE actions move by plus or minus one
        /// from whatever state is current.
        /// </summary>
        public const int SHOW_STATE = 1;
        public const int HIDE_STATE = 0;
        /// <summary>
        /// Child name looked up by CHECKBOX actions and checkedEvent; every scene object with
        /// exactly this name is hidden at start.
        /// </summary>
        public const string CHECKBOX_NAME = "checkbox";
        public static List<string> scenesNames = new List<string>();

        /// <summary>
        /// Time.time at which changeSceneIfNeeded switches scene; 0 means nothing is scheduled.
        /// StepUpdateForEnd sets it to the end clip's length plus 0.1 s ahead of now.
        /// </summary>
        private float changeSceneTime;
        /// <summary>
        /// Countdown of StepUpdate calls that still rebuild colliders. ChangeOccured sets it to 4,
        /// and StepUpdate checks it before decrementing, so calls see 4, 3, 2, 1 and rebuild, and
        /// the fifth sees 0 and skips. It may go negative; only values above zero count.
        /// </summary>
        private int changeTimes;
        /// <summary>
        /// Shared generator used by StepBranchToken to choose which branches run; seeded from the
        /// current millisecond.
        /// </summary>
        private System.Random rnd = new System.Random(DateTime.Now.Millisecond);
        /// <summary>
        /// Target of the scheduled scene change; the literal "back" means return to the previous
        /// scene instead of loading by name.
        /// </summary>
        private string changeSceneName = string.Empty;
        private bool changeOccuredSinceLastUpdate = true;

        /// <summary>
        /// Supplies mainNodeCanvas, read by InitAlgorithmApplayStartNodes and TestTextures.
        /// </summary>
        protected DalsadexManager dalsadexManager { get; set; }

        public KGAlgorithm(DalsadexManager dalsadexManager)
        {
            this.dalsadexManager = dalsadexManager;
        }

        /// <summary>
        /// Resets the countdown to 4 rather than adding to it, so several changes in one frame
        /// still give exactly four collider rebuilds.
        /// </summary>
        public void ChangeOccured()
        {
            changeTimes = 4;
            changeOccuredSinceLastUpdate = true;
        }

        /// <summary>
        /// Called once per StepUpdate, after setCollidersState has read the countdown.
        /// </summary>
        private void ClearChangeOccuredFlag()
        {
            changeTimes--;
            changeOccuredSinceLastUpdate = false;
        }

        private bool isChangeOccured()
        {
            return changeTimes > 0;
        }

        /// <summary>
        /// Order matters: the static token list and helper are cleared before the start nodes
        /// create fresh tokens, and ChangeOccured makes the first four steps compute collider
        /// states for those tokens.
        /// </summary>
        public void InitAlgorithm()
        {
            Token.tokenList.Clear();
            DalsadexGOHelper.Instance.Clear();
            Debug.Log("Init Algorithm");
            InitAlgorithmApplayStartNodes();
            ChangeOccured();
        }

        /// <summary>
        /// Fires once the scheduled time is nonzero and has passed, choosing between going back and
        /// loading changeSceneName.
        /// </summary>
        public void changeSceneIfNeeded()
        {
            if (changeSceneTime != 0 && changeSceneTime < Time.time)
            {
                if (changeSceneName == "back")
                {
                    DalsadexUtils.backScene();
                }
                else
                {
                    DalsadexUtils.changeScene(changeSceneName);
                }
            }
        }

        /// <summary>
        /// Order per frame: scheduled scene change, collider refresh (reads the countdown before it
        /// is decremented), countdown decrement, then one advance for every non-sleeping token on a
        /// self-driven node.
        /// </summary>
        public void StepUpdate()
        {
            changeSceneIfNeeded();
            setCollidersState();

            ClearChangeOccuredFlag();
            List<Token> tokenListToRemove = new List<Token>();
            // Handlers below add child tokens to Token.tokenList and the join handler removes
            // tokens, so the loop walks an array snapshot; tokens created during this pass are
            // first processed on the next StepUpdate.
            Token[] tokenListCopy = Token.tokenList.ToArray();
            if (tokenListCopy == null)
            {
                return;
            }
            foreach (Token token in tokenListCopy)
            {
                // Sleeping tokens are skipped; they wait until a join node reactivates them.
                if (token.tokenState != TokenState.SLEEP)
                {
                    // Each non-null cast selects its handler; event nodes other than ROUND are not
                    // advanced here at all, only repainted, since their progress comes from the
                    // input handlers.
                    EndNode endNode = token.CurrentNode as EndNode;
                    MultiPathNode multiNode = token.CurrentNode as MultiPathNode;
                    JoinPathNode joinNode = token.CurrentNode as JoinPathNode;
                    WaitNode waitNode = token.CurrentNode as WaitNode;
                    RandomNode randomNode = token.CurrentNode as RandomNode;
                    EventNode eventNode = token.CurrentNode as EventNode;
                    DalsadexParamRandomNode dalsadexParamRandomNode = token.CurrentNode as DalsadexParamRandomNode;
                    // A multi-path token is always dropped because its children replace it.
                    if (multiNode != null)
                    {
                        StepUpdateForMultiPathNode(token);
                        tokenListToRemove.Add(token);
                    }
                    if (joinNode != null)
                    {
                        // Also always dropped; the join handler may already have removed it, and
                        // List.Remove on a missing item just returns false.
                        StepUpdateForJoinNode(token);
                        tokenListToRemove.Add(token);
                    }
                    if (endNode != null)
                    {
                        // The end handler returns true only once its delay has elapsed, so the
                        // token stays on the end node until then.
                        if (StepUpdateForEnd(token))
                        {
                            tokenListToRemove.Add(token);
                        }
                    }
                    if (waitNode != null)
                    {
                        // The wait, random and parameter-random handlers return StepBranchToken's
                        // verdict: true when the token branched into children or reached a node
                        // without successors, false when it moved on in place or is still waiting.
                        if (StepUpdateForWait(token))
                        {
                            tokenListToRemove.Add(token);
                        }
                    }
                    if (randomNode != null)
                    {
                        if (StepUpdateForRandom(token))
                        {
                            tokenListToRemove.Add(token);
                        }
                    }
                    // Repaints every ROUND target each frame. With 3 targets, repeatIndex 1 makes
                    // dst[1] active. repeatIndex 3 with isCircle makes dst[0] active, closing the
                    // loop, and repeatIndex 3 without isCircle leaves none active.
                    if (eventNode != null && eventNode.actionType == DalsadexDragType.ROUND)
                    {
                        GameObject activeNode = null;
                        if (token.repeatIndex < eventNode.dstGameObject.Count)
                        {
                            activeNode = eventNode.dstGameObject[token.repeatIndex];
                        }
                        else if (token.repeatIndex == eventNode.dstGameObject.Count && eventNode.isCircle)
                        {
                            activeNode = eventNode.dstGameObject[0];
                        }

                        for (int i = 0; i < eventNode.dstGameObject.Count; i++)
                        {
                            GameObject node = eventNode.dstGameObject[i];
                            // Per-index textures win when the list is long enough: with 2 entries
                            // in activeTextures and 3 targets, targets 0 and 1 use their own
                            // texture and target 2 falls back to activeTexture. The same rule
                            // applies to the deactive textures.
                            if (eventNode.activeTextures != null && eventNode.activeTextures.Count > i)
                            {
                                DalsadexUtils.AddFixedState(node, eventNode.activeTextures[i], SHOW_ACTIVE);
                            }
                            else
                            {
                                DalsadexUtils.AddFixedState(node, eventNode.activeTexture, SHOW_ACTIVE);
                            }
                            if (eventNode.deactiveTextures != null && eventNode.deactiveTextures.Count > i)
                            {
                                DalsadexUtils.AddFixedState(node, eventNode.deactiveTextures[i], SHOW_DEACTIVE);
                            }
                            else
                            {
                                DalsadexUtils.AddFixedState(node, eventNode.deactiveTexture, SHOW_DEACTIVE);
                            }
                            if (node == activeNode)
                            {
                                DalsadexUtils.setState(node, SHOW_ACTIVE, false);
                            }
                            else
                            {
                                DalsadexUtils.setState(node, SHOW_DEACTIVE, false);
                            }
                        }
                    }
                    if (dalsadexParamRandomNode != null)
                    {
                        if (StepUpdateForDalsadexParamRandomNode(token))
                        {
                            tokenListToRemove.Add(token);
                        }
                    }

                }
                // Removing from the live list leaves the loop undisturbed, since it walks the
                // array snapshot.
                foreach (Token tokenToRemove in tokenListToRemove)
                {
                    Token.tokenList.Remove(tokenToRemove);
                }
            }
        }


        /// <summary>
        /// Scans every scene object against every token, so it only runs while the change countdown
        /// is positive. Each object starts in the disable set. Objects carrying DalsadexIcon,
        /// showinfo or backToMenu are taken out of it and left untouched unless a token also claims
        /// them. Objects that an ACTIVE token can interact with are moved to the enable set.
        /// </summary>
        protected void setCollidersState()
        {
            if (!isChangeOccured())
            {
                return;
            }
            GameObject[] allGameObjects = GameObject.FindObjectsOfType<GameObject>();
            // Objects not claimed below end up with their colliders disabled.
            HashSet<GameObject> colidersToInactive = new HashSet<GameObject>(allGameObjects);
            HashSet<GameObject> colidersToActive = new HashSet<GameObject>();

            foreach (GameObject go in allGameObjects)
            {
                DalsadexIcon dalsadexIcon = go.GetComponent<DalsadexIcon>();
                showinfo showinfo = go.GetComponent<showinfo>();
                backToMenu backToMenu = go.GetComponent<backToMenu>();


                if (dalsadexIcon != null || showinfo != null || backToMenu != null)
                {
                    colidersToInactive.Remove(go);
                }
                bool activeCollider = false;

                // Only ACTIVE tokens contribute; sleeping tokens leave their targets
                // non-interactive.
                foreach (Token token in Token.tokenList)
                {
                    if (token.tokenState == TokenState.ACTIVE)
                    {
                        EventNode eventNode = token.CurrentNode as EventNode;
                        WaitNode waitNode = token.CurrentNode as WaitNode;
                        if (eventNode != null)
                        {
                            // For these interaction types, both the source and destination objects
                            // of the event, after per-token name resolution, stay clickable. The
                            // break ends a list once the single outer object has matched.
                            if (
                                (eventNode.actionType == DalsadexDragType.CLICK) ||
                                (eventNode.actionType == DalsadexDragType.MATCH_DRAGGED) ||
                                (eventNode.actionType == DalsadexDragType.DRAG) ||
                                (eventNode.actionType == DalsadexDragType.MOVE) ||
                                (eventNode.actionType == DalsadexDragType.CHECKBOX)
                                )
                            {
                                foreach (GameObject src in eventNode.srcGameObject)
                                {
                                    GameObject srcGO = findGameObjectForToken(src, token);

                                    if (srcGO == go)
                                    {
                                        colidersToActive.Add(srcGO);
                                        colidersToInactive.Remove(srcGO);
                                        break;
                                    }
                                }
                                foreach (GameObject src in eventNode.dstGameObject)
                                {
                                    GameObject srcGO = findGameObjectForToken(src, token);

                                    if (srcGO == go)
                                    {
                                        colidersToActive.Add(srcGO);
                                        colidersToInactive.Remove(srcGO);
                                        break;
                                    }
                                }
                            }
                            else if (eventNode.actionType == DalsadexDragType.ROUND)
                            {
                                GameObject activeNode = null;
                                if (token.repeatIndex < eventNode.dstGameObject.Count)
                                {
                                    activeNode = eventNode.dstGameObject[token.repeatIndex];
                                }
                                else if (token.repeatIndex == eventNode.dstGameObject.Count && eventNode.isCircle)
                                {
                                    activeNode = eventNode.dstGameObject[0];
                                }
                                if (activeNode != null)
                                {
                                    GameObject srcGO = findGameObjectForToken(activeNode, token);

                                    if (srcGO == go)
                                    {
                                        colidersToActive.Add(srcGO);
                                        colidersToInactive.Remove(srcGO);
                                    }
                                }
                                foreach (GameObject src in eventNode.srcGameObject)
                                {
                                    GameObject srcGO = findGameObjectForToken(src, token);
                                    if (srcGO == go)
                                    {
                                        colidersToActive.Add(srcGO);
                                        colidersToInactive.Remove(srcGO);
                                    }
                                }
                            }
                        }
                        // A wait node names extra objects that stay interactive while it waits.
                        // These are added whatever the outer object is, and the HashSets keep each
                        // object once.
                        if (waitNode != null)
                        {
                            foreach (GameObject src in waitNode.activeCollidersInGO)
                            {
                                GameObject srcGO = findGameObjectForToken(src, token);
                                if (srcGO != null)
                                {

                                    colidersToActive.Add(srcGO);
                                    colidersToInactive.Remove(srcGO);
                                }
                            }

                        }
                    }
                }
            }
            // The two sets never overlap, because every addition to the enable set also removes
            // the object from the disable set.
            foreach (GameObject go in colidersToInactive)
            {
                DalsadexUtils.setCollider2dState(go, false);
            }
            foreach (GameObject go in colidersToActive)
            {
                DalsadexUtils.setCollider2dState(go, true);
            }
            List<Token> tokenListCopy = Token.tokenList;
        }

        /// <summary>
        /// Depth-first: adds the object, then recursively every descendant through its transform
        /// children. A null object adds nothing.
        /// </summary>
        private void addChildGOToList(List<GameObject> list, GameObject go)
        {
            if (go == null)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.transform)
            {
                addChildGOToList(list, child.gameObject);
            }
        }


        /// <summary>
        /// Three phases. First, collect the objects that start nodes, ROUND targets and
        /// checkbox-named objects refer to and assign their starting visibility. Second, attach the
        /// state components to everything any node uses and apply that visibility. Third, register
        /// view-node textures, log texture diagnostics, and create the first tokens.
        /// </summary>
        protected void InitAlgorithmApplayStartNodes()
        {
            NodeCanvas canvas = dalsadexManager.mainNodeCanvas;
            // Serves first as the duplicate guard across start nodes and ROUND targets, then as
            // the full set of objects that receive components.
            HashSet<GameObject> hiddenObjects = new HashSet<GameObject>();
            List<GameObject> activeObjects = new List<GameObject>();
            List<GameObject> inactiveObjects = new List<GameObject>();
            foreach (Node node in canvas.nodes)
            {
                // Exact type comparison, so subclasses of StartNode or EventNode are not handled
                // by these branches.
                if (node.GetType() == typeof(StartNode))
                {
                    StartNode startNode = (StartNode)node;
                    foreach (GameObject go in startNode.objects)
                    {
                        // The first StartNode in canvas order that lists an object decides its
                        // starting state; later start nodes only log a warning for it.
                        if (hiddenObjects.Contains(go))
                        {
                            if (go != null)
                            {
                                Debug.LogWarning("Dalsadex: Element " + go.name + " is contained in the other StartNode");
                            }
                            continue;
                        }
                        else
                        {
                            hiddenObjects.Add(go);
                            // Objects of SHOW start nodes go into inactiveObjects, which are later
                            // set to SHOW_STATE; all other start nodes feed activeObjects, which
                            // are later set to HIDE_STATE.
                            if (startNode.type == ActionOnGOType.SHOW)
                            {
                                inactiveObjects.Add(go);
                                if (startNode.withChildObjects)
                                {
                                    addChildGOToList(inactiveObjects, go);
                                }
                            }
                            else
                            {
                                activeObjects.Add(go);
                                if (startNode.withChildObjects)
                                {
                                    addChildGOToList(activeObjects, go);
                                }
                            }
                        }
                    }
                }
                else if (node.GetType() == typeof(EventNode))
                {
                    EventNode eventNode = (EventNode)node;
                    if (eventNode.actionType == DalsadexDragType.ROUND)
                    {
                        // ROUND targets go into activeObjects and so start hidden.
                        foreach (GameObject go in eventNode.dstGameObject)
                        {
                            if (hiddenObjects.Contains(go))
                            {
                                Debug.LogWarning("Dalsadex: Element " + go.name + " is contained in the other StartNode");
                                continue;
                            }
                            else
                            {
                                hiddenObjects.Add(go);
                                activeObjects.Add(go);
                            }
                        }
                    }
                }
            }
            GameObject[] gameObjects = GameObject.FindObjectsOfType<GameObject>();
            foreach (GameObject go in gameObjects)
            {
                // Checkbox children are not checked for duplicates. If a start node also listed
                // one, it sits in both lists, and because the HIDE pass runs last it ends up
                // hidden.
                if (go.name == CHECKBOX_NAME)
                {
                    hiddenObjects.Add(go);
                    activeObjects.Add(go);
                }
            }

            // Every object any DalsadexNode reports as used gets its components before any state
            // is set below.
            foreach (Node node in canvas.nodes)
            {
                DalsadexNode dalsadexNode = node as DalsadexNode;
                if (dalsadexNode != null)
                    AddNeededScripts(dalsadexNode.GetAllUsedGameObjects());
            }

            // Children gathered through withChildObjects were not yet in the set, so these loops
            // add them before components are attached.
            foreach (GameObject go in inactiveObjects)
            {
                hiddenObjects.Add(go);
            }
            foreach (GameObject go in activeObjects)
            {
                hiddenObjects.Add(go);
            }

            AddNeededScripts(hiddenObjects);


            ////////////////////////////////////   hide/show of objects  /////////////////////////////////////////////        
            foreach (GameObject go in inactiveObjects)
            {
                // The SHOW pass runs before the HIDE pass, so an object in both lists ends up in
                // HIDE_STATE.
                if (go != null)
                {
                    DalsadexUtils.setState(go, SHOW_STATE, false);
                }
            }

            foreach (GameObject go in activeObjects)
            {
                if (go != null)
                {
                    DalsadexUtils.setState(go, HIDE_STATE, false);
                }
            }
            /////////////////////////////////////////////////////////////////////////////////////

            foreach (Node node in canvas.nodes)
            {
                // Registers each texture pair of a view node as a state on each of the node's
                // objects, so later state changes can select those textures.
                GameObjectViewNode gameObjectViewNode = node as GameObjectViewNode;
                if (gameObjectViewNode != null)
                {
                    AddNeededScripts(gameObjectViewNode.gameObjects);
                    foreach (GameObject go in gameObjectViewNode.gameObjects)
                    {
                        foreach (TexturePair tex in gameObjectViewNode.texx)
                        {
                            DalsadexUtils.AddNewState(go, tex.texture, tex.count);
                        }
                    }
                }
            }
            // Only logs diagnostics; it changes no object.
            TestTextures();

            // One counter across all start nodes gives first-level tokens distinct ids: start
            // nodes with 2 and 1 outputs yield ids 1, 2 and 3.
            int id = 1;
            // применяем начальные ноды
            foreach (Node node in canvas.nodes)
            {
                if (node.GetType() == typeof(StartNode))
                {
                    List<Node> nodes = GetOuputNodes(node);
                    foreach (var item in nodes)
                    {
                        // Tokens created with a final true argument are not added to
                        // Token.tokenList anywhere in this class, unlike the children built with
                        // false in StepBranchToken, which are added there explicitly.
                        Token tok = new Token(null, id++, TokenState.ACTIVE, PathState.MULTIPLE, item, true);
                    }
                }
            }
        }

        /// <summary>
        /// Safe to call repeatedly on the same objects. The state component is added only when
        /// missing, and the animation component gets default show/hide frames only when it is newly
        /// added, so existing animations keep their frames. The collider helper is called on every
        /// pass. Null entries are skipped.
        /// </summary>
        protected void AddNeededScripts(ICollection<GameObject> gameObjectList)
        {
            foreach (GameObject go in gameObjectList)
            {
                if (go == null)
                {
                    continue;
                }
                DalsadexState dalsadexState = go.GetComponent<DalsadexState>();
                if (dalsadexState == null)
                {
                    go.AddComponent<DalsadexState>();
                    dalsadexState = go.GetComponent<DalsadexState>();
                }
                DalsadexAnimationState dalsadexAnimationState = go.GetComponent<DalsadexAnimationState>();

                if (dalsadexAnimationState == null)
                {
                    go.AddComponent<DalsadexAnimationState>();
                    dalsadexAnimationState = go.GetComponent<DalsadexAnimationState>();
                    dalsadexAnimationState.frames = CreateShowHideAnimation(go);
                }
                DalsadexUtils.addCollider2d(go);
            }
        }

        protected void addCollider(GameObject gameobject)
        {
        }

        /// <summary>
        /// Builds the two default frames. SHOW_STATE keeps the sprite the object has at this
        /// moment, and HIDE_STATE uses a null sprite. A missing SpriteRenderer is added first so
        /// the sprite can be read. Scale, wait time and collider change are neutral.
        /// </summary>
        private static List<DalsadexAnimationStateElement> CreateShowHideAnimation(GameObject go)
        {
            List<DalsadexAnimationStateElement> frames = new List<DalsadexAnimationStateElement>();
            DalsadexAnimationStateElement show = new DalsadexAnimationStateElement();
            show.colidor2d = DalsadexColidorState.NOT_CHANGE;
            show.myStateFrom = SHOW_STATE;
            show.myStateTo = SHOW_STATE;
            show.scale = 0;
            show.waitTime = 0;
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            if (sr == null)
            {
                sr = go.AddComponent<SpriteRenderer>();
            }
            show.sprite = sr.sprite;
            frames.Add(show);

            DalsadexAnimationStateElement hide = new DalsadexAnimationStateElement();
            hide.colidor2d = DalsadexColidorState.NOT_CHANGE;
            hide.myStateFrom = HIDE_STATE;
            hide.myStateTo = HIDE_STATE;
            hide.scale = 0;
            hide.waitTime = 0;
            sr = go.GetComponent<SpriteRenderer>();
            hide.sprite = null;
            frames.Add(hide);

            return frames;
        }

        public List<DalsadexElement> GetActiveElements()
        {
            return null;
        }

        protected void ShowGO(GameObject go)
        {
        }


        public void NextStateToken(Token token)
        {
        }

        /// <summary>
        /// Looks only at the innermost path level, the last entry of pathStates. Once a SINGLE or
        /// ON_THE_TROT branch makes progress, its sibling tokens are put to sleep so only this
        /// branch continues; MULTIPLE branches keep running in parallel. An empty pathStates would
        /// throw on index -1.
        /// </summary>
        private static void SleepNeighboursIfNeeded(Token token)
        {
            if (token.pathStates[token.pathStates.Count - 1] == PathState.SINGLE || token.pathStates[token.pathStates.Count - 1] == PathState.ON_THE_TROT)
            {
                List<Token> neighbours = token.getNeighbours();
                foreach (Token neighbour in neighbours)
                {
                    neighbour.tokenState = TokenState.SLEEP;
                }
            }
        }

        /// <summary>
        /// Two-phase timer stored on the node, so tokens on the same end node share it. The first
        /// call sets endTime and returns false; a later call past that time plays the clip,
        /// schedules the scene change, clears endTime for reuse and returns true. Example:
        /// secondsBeforeExit 2 at t=10 gives endTime 12, and at t=12 a 1.5 s clip schedules the
        /// change for 13.6.
        /// </summary>
        public bool StepUpdateForEnd(Token token)
        {
            EndNode endNode = token.CurrentNode as EndNode;
            if (endNode == null)
            {
                return true;
            }
            if (endNode.endTime == 0)
            {
                endNode.endTime = Time.time + endNode.secondsBeforeExit;
                return false;
            }
            if (Time.time >= endNode.endTime)
            {
                playSound(token, new SoundActionInEvent(false, false, endNode.audioClip), null, null);
                bool findScene = Application.CanStreamedLevelBeLoaded(endNode.changeSceneTo);
                float clipLength = endNode.audioClip != null ? endNode.audioClip.length : 0;
                // A scene name Unity cannot load, including an empty one, falls back to going
                // back.
                if (!findScene)
                {
                    changeSceneName = "back";
                    changeSceneTime = Time.time + clipLength + 0.1f;
                }
                else
                {
                    changeSceneName = endNode.changeSceneTo;
                    changeSceneTime = Time.time + clipLength + 0.1f;
                }
                endNode.endTime = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Branching always replaces the token; StepUpdate drops the parent after this returns.
        /// </summary>
        public void StepUpdateForMultiPathNode(Token token)
        {
            MultiPathNode multiPathNode = token.CurrentNode as MultiPathNode;
            if (multiPathNode == null)
            {
                return;
            }
            StepBranchToken(token, multiPathNode);
            ChangeOccured();
        }

        /// <summary>
        /// метод для генерации рандомного значения и записи его в параметр
        /// </summary>
        public bool StepUpdateForDalsadexParamRandomNode(Token token)
        {
            DalsadexParamRandomNode dalsadexParamRandomNode = token.CurrentNode as DalsadexParamRandomNode;

            if (dalsadexParamRandomNode == null)
            {
                return true;
            }

            // Draws a single value, rand[0], between randMin and randMax; it chooses the objects
            // below and is also written to the parameter.
            List<int> rand = DalsadexUtils.randomInt(1, dalsadexParamRandomNode.randMin, dalsadexParamRandomNode.randMax, false);

            List<GameObject> randomGameObjects = new List<GameObject>();

            // With randCount 1 the value either picks one object by offset or, when
            // firstRandomValueIsGORandomCount is set, says how many random objects to pick.
            // Example: randMin 3 and value 5 pick gameObjects[2], and an offset outside the list
            // picks nothing. With a larger randCount, that many objects are picked as long as the
            // list is long enough. A randCount of 0 or less picks none.
            if (dalsadexParamRandomNode.randCount == 1)
            {
                int index = rand[0] - dalsadexParamRandomNode.randMin;
                if (!dalsadexParamRandomNode.firstRandomValueIsGORandomCount)
                {
                    if (index >= 0 && dalsadexParamRandomNode.gameObjects.Count > index)
                    {
                        randomGameObjects = new List<GameObject>();
                        randomGameObjects.Add(dalsadexParamRandomNode.gameObjects[index]);
                    }

                }
                else if (dalsadexParamRandomNode.gameObjects.Count >= rand[0])
                {
                    randomGameObjects = DalsadexUtils.randomList(rand[0], dalsadexParamRandomNode.gameObjects, false);
                }
            }
            else if (dalsadexParamRandomNode.randCount > 0)
            {
                if (dalsadexParamRandomNode.gameObjects.Count >= dalsadexParamRandomNode.randCount)
                {
                    randomGameObjects = DalsadexUtils.randomList(dalsadexParamRandomNode.randCount, dalsadexParamRandomNode.gameObjects, false);
                }
            }

            foreach (ActionOnGO action in dalsadexParamRandomNode.actions)
            {
                // Only actions targeting an object named "randomGO" run here. Each is copied once
                // per picked object with its target replaced, so with no picks the action does
                // nothing. Other actions in the list are not performed by this method.
                if (action.obj.gameObject.name == "randomGO")
                {
                    List<ActionOnGO> fakeRandomActions = new List<ActionOnGO>();
                    foreach (GameObject go in randomGameObjects)
                    {
                        ActionOnGO fakeRandomAction = new ActionOnGO(action);
                        fakeRandomAction.obj = go;
                        fakeRandomActions.Add(fakeRandomAction);
                    }
                    performAction(token, fakeRandomActions);
                }
            }

            // One operation object is reused, with its target switched for each listed object, so
            // every object gets the same SET to the drawn value.
            IntParameterOperation setOp = new IntParameterOperation();
            setOp.name = dalsadexParamRandomNode.setDalsadexParamName;
            setOp.type = IntParameterOperationType.SET;
            setOp.value = rand[0];
            foreach (GameObject go in dalsadexParamRandomNode.setDalsadexParameterGO)
            {
                setOp.operationObject = go;
                DalsadexParameter.PerformOperation(setOp, go);
            }

            // The branching verdict tells StepUpdate whether to drop the token.
            return StepBranchToken(token, dalsadexParamRandomNode);

        }



        /// <summary>
        /// Gates run in order: step timer, texture match, sprite match, int parameters. Repeat
        /// counting advances only when every gate passes. A changeNodeTime of 0 marks the first
        /// visit. Example: stepTime 1 and arrival at t=5 give changeNodeTime 5; t=5.5 fails, and
        /// t=6.1 passes and resets the timer to 6.1.
        /// </summary>
        public bool StepUpdateForWait(Token token)
        {
            if (token == null || token.CurrentNode == null)
            {
                return false;
            }

            WaitNode waitNode = token.CurrentNode as WaitNode;
            if (waitNode == null)
            {
                // A token not on a wait node is reported done and triggers a collider refresh.
                ChangeOccured();
                return true;
            }

            //IN THIS PART TIME IS PROCESSED
            if (token.changeNodeTime == 0)
            {
                token.changeNodeTime = Time.time;
            }
            if (token.changeNodeTime + waitNode.stepTime < Time.time)
            {
                token.changeNodeTime = Time.time;
            }
            else
            {
                return false;
            }

            //IN THIS PART TEXTURES ARE PROCESSED

            if (waitNode.conditionObjects != null && waitNode.conditionObjects.Count > 0 && waitNode.conditionTextures.Count > 0)
            {
                // Pairs are compared by index up to the shorter list: 3 objects and 2 textures
                // check only the first two. A mismatch restarts the timer, so the check repeats
                // once per stepTime. The objects are used as given, without template resolution.
                int min = Math.Min(waitNode.conditionObjects.Count, waitNode.conditionTextures.Count);
                for (int i = 0; i < min; i++)
                {
                    if (!DalsadexUtils.equalTexture(waitNode.conditionObjects[i], waitNode.conditionTextures[i]))
                    {
                        token.changeNodeTime = Time.time;
                        return false;
                    }
                }
            }


            //IN THIS PART SPRITES ARE PROCESSED

            if (waitNode.conditionObjects != null && waitNode.conditionObjects.Count > 0 && waitNode.conditionObjectComparsion.Count > 0)
            {
                // Same pairing for sprites; both sprites being null counts as equal here.
                int min = Math.Min(waitNode.conditionObjects.Count, waitNode.conditionObjectComparsion.Count);
                for (int i = 0; i < min; i++)
                {
                    if (!DalsadexUtils.equalSpritesNullAreTheSame(waitNode.conditionObjects[i], waitNode.conditionObjectComparsion[i]))
                    {
                        token.changeNodeTime = Time.time;
                        return false;
                    }

                }
                Debug.Log("ok:");
            }

            //IN THIS PART INT PARAMETERS ARE PROCESSED

            if (waitNode.intParameterConditions != null && waitNode.intParameterConditions.Count > 0)
            {
                // Condition objects go through template resolution. A failure here does not
                // restart the timer, so the check repeats every frame from then on.
                foreach(IntParameterCondition cond in waitNode.intParameterConditions)
                {
                    GameObject conditionObject = findGameObjectForToken(cond.conditionObject, token);

                    if (!IntParameterCondition.conditionSatisfied(conditionObject, cond))
                    {
                        return false;
                    }
                }
            }

            if (waitNode != null)
            {
                SleepNeighboursIfNeeded(token);
                // With repeated 3, passing passes 1 and 2 run the step actions and sound. Pass 3
                // resets the counter, runs the end actions and branches. A repeated value of 1 or
                // less finishes on the first pass.
                if (waitNode.repeated > 1)
                {
                    token.repeatIndex++;
                    if (token.repeatIndex >= waitNode.repeated)
                    {
                        token.repeatIndex = 0;
                        performAction(token, waitNode.endActionOnGO);
                        playSound(token, waitNode.endSound, null, null);
                        NextStateToken(token);
                        return StepBranchToken(token, waitNode);
                    }
                    else
                    {
                        performAction(token, waitNode.stepActionOnGO);
                        playSound(token, waitNode.stepSound, null, null);
                        ChangeOccured();
                        return false;
                    }
                }
                else
                {
                    token.repeatIndex = 0;
                    performAction(token, waitNode.endActionOnGO);
                    playSound(token, waitNode.endSound, null, null);
                    NextStateToken(token);
                    return StepBranchToken(token, waitNode);
                }
            }
            return false;
        }


        /// <summary>
        /// There is no delay gate: the node shuffles once on arrival and branches in the same step.
        /// The local Random shadows the rnd field.
        /// </summary>
        public bool StepUpdateForRandom(Token token)
        {
            if (token == null || token.CurrentNode == null)
            {
                return false;
            }

            RandomNode randomNode = token.CurrentNode as RandomNode;
            if (randomNode == null)
            {
                return true;
            }
            //IN THIS PART TIME IS PROCESSED
            if (token.changeNodeTime == 0)
            {
                token.changeNodeTime = Time.time;
            }
            //IN THIS PART TEXTURES ARE PROCESSED
            if (randomNode != null)
            {
                SleepNeighboursIfNeeded(token);
                System.Random rnd = new System.Random();
                if (randomNode.randomTextures != null && randomNode.randomTextures.Count > 0)
                {
                    // Works on a copy so that drawing without replacement leaves the node's own
                    // list intact.
                    List<Texture2D> textures = DalsadexUtils.listDuplicate(randomNode.randomTextures);
                    if (randomNode.oneTexturePerGO)
                    {
                        // One texture per object is drawn without replacement and needs at least
                        // as many textures as objects; otherwise no object gets a texture.
                        if (textures.Count >= randomNode.randomObjects.Count)
                        {
                            foreach (var item in randomNode.randomObjects)
                            {
                                GameObject go = findGameObjectForToken(item, token);
                                // random in (0, textures.Count - 1)
                                int randomIndex = rnd.Next(0, textures.Count);
                                bool isNullTexture = textures[randomIndex] == null;

                                int state = DalsadexUtils.AddTextureIfNotExists(go, textures[randomIndex]);
                                // A null texture entry, with deactiviteHidden set, also
                                // deactivates the object.
                                if (isNullTexture && randomNode.deactiviteHidden)
                                {
                                    DalsadexUtils.deactivate(go, false);
                                }

                                DalsadexUtils.setState(go, state, false);

                                // List.Remove drops the first equal element; with duplicate
                                // textures that may sit at another index but holds the same value,
                                // so the pool shrinks the same way.
                                textures.Remove(textures[randomIndex]);

                            }
                        }
                    }
                    else
                    {
                        // Without oneTexturePerGO, textures are drawn with replacement, so several
                        // objects can get the same one.
                        foreach (var item in randomNode.randomObjects)
                        {
                            GameObject go = findGameObjectForToken(item, token);
                            int randomIndex = rnd.Next(0, textures.Count);
                            bool isNullTexture = textures[randomIndex] == null;
                            int state = DalsadexUtils.AddTextureIfNotExists(go, textures[randomIndex]);
                            if (isNullTexture && randomNode.deactiviteHidden)
                            {
                                DalsadexUtils.deactivate(go, false);
                            }
                            DalsadexUtils.setState(go, state, false);
                        }
                    }
                }
                // Positions are snapshotted before any object moves, so moving an object that is
                // also a position source does not shift later picks. Each object gets a distinct
                // position, which requires at least as many positions as objects.
                if (randomNode.randomPositions != null && randomNode.randomPositions.Count >= randomNode.randomObjects.Count)
                {
                    List<GameObject> tempGameObjects = DalsadexUtils.listDuplicate(randomNode.randomPositions);
                    List<Vector3> positions = new List<Vector3>();
                    foreach (var item in tempGameObjects)
                    {
                        GameObject go = DalsadexUtils.findGameObjectForToken(item, token);
                        positions.Add(new Vector3(go.transform.position.x, go.transform.position.y, go.transform.position.z));
                    }

                    foreach (var item in randomNode.randomObjects)
                    {
                        GameObject go = DalsadexUtils.findGameObjectForToken(item, token);
                        int randomIndex = rnd.Next(0, positions.Count);
                        DalsadexUtils.moveGO(go, positions[randomIndex]);
                        positions.Remove(positions[randomIndex]);
                    }
                }

            }
            ChangeOccured();
            return StepBranchToken(token, randomNode);
        }


        /// <summary>
        /// If getNeighboursWithTheirChilds returns any tokens, this token leaves the list and some
        /// of those tokens are woken. If there are at most activePathsOnFinish of them, all move
        /// onto the join node and wake. Otherwise an ON_THE_TROT branch wakes only tokens[0],
        /// keeping one branch running at a time, and other branches wake all of them. If none are
        /// returned, this token continues past the join.
        /// </summary>
        public void StepUpdateForJoinNode(Token token)
        {
            JoinPathNode joinNode = token.CurrentNode as JoinPathNode;
            if (joinNode == null)
            {
                return;
            }
            List<Token> tokens = token.getNeighboursWithTheirChilds();
            if (tokens.Count > 0)
            {
                Token.tokenList.Remove(token);
                if (tokens.Count <= joinNode.activePathsOnFinish)
                {
                    foreach (Token secondToken in tokens)
                    {
                        secondToken.CurrentNode = joinNode;
                        secondToken.tokenState = TokenState.ACTIVE;
                    }
                    ChangeOccured();
                }
                else
                {
                    System.Random rand = new System.Random();
                    if (token.pathStates[token.pathStates.Count - 1] == PathState.ON_THE_TROT)
                    {
                        // дефолтное значени 0 - наиболее важный параллельный путь пытается активироваться
                        int randIndex = rand.Next(0, tokens.Count);
                        randIndex = 0;
                        tokens[randIndex].tokenState = TokenState.ACTIVE;
                    }
                    else
                    {
                        foreach (Token secondToken in tokens)
                        {
                            secondToken.tokenState = TokenState.ACTIVE;
                        }
                    }

                }
            }
            else
            {
                // Continuing past the join pops one branch level and spawns successors.
                StepJoinToken(token, joinNode);
                ChangeOccured();
            }
        }

        /// <summary>
        /// Returns true when the caller should drop this token (children replace it, or the path
        /// ends) and false when the token moved to its only successor in place.
        /// </summary>
        private bool StepBranchToken(Token token, DalsadexNode dalsadexNode)
        {
            if (dalsadexNode is MultiPathNode)
            {
                List<Token> ListTokens = new List<Token>();
                MultiPathNode multiPathNode = dalsadexNode as MultiPathNode;
                // A multi-path node creates one child per output for each parameter index.
                List<Node> nodes = GetOuputNodes(multiPathNode);

                //for next node
                int id = 1;
                Token newToken = null;
                foreach (var item in nodes)
                {


                    //create fake object with temlate names
                    int maxParametersCount = 0;
                    // Children per output equal the longest parameter object list. With parameter
                    // A holding 3 objects and B holding 2, child 0 maps A to a0 and B to b0, while
                    // child 2 maps only A to a2. Without parameters there is one child per output.
                    // The id counter runs across all outputs, so sibling ids are unique.
                    foreach (TripleGameObject paramNames in multiPathNode.parameters)
                    {
                        maxParametersCount = Math.Max(paramNames.objs.Count, maxParametersCount);
                    }

                    for (int i = 0; i < maxParametersCount; i++)
                    {
                        List<KeyValuePair<GameObject, GameObject>> list = new List<KeyValuePair<GameObject, GameObject>>();
                        foreach (TripleGameObject paramNames in multiPathNode.parameters)
                        {
                            if (i >= paramNames.objs.Count)
                            {
                                continue;
                            }

                            list.Add(new KeyValuePair<GameObject, GameObject>(paramNames.paramName, paramNames.objs[i]));
                        }
                        // multitasking takes precedence over onTheTrot when both are set; with
                        // neither set the branch is SINGLE.
                        if (multiPathNode.multitasking)
                        {
                            newToken = new Token(token, token.tokenID, id++, TokenState.ACTIVE, token.pathStates, PathState.MULTIPLE, item, false);
                        }
                        else if (multiPathNode.onTheTrot)
                        {
                            newToken = new Token(token, token.tokenID, id++, TokenState.ACTIVE, token.pathStates, PathState.ON_THE_TROT, item, false);
                        }
                        else
                        {
                            newToken = new Token(token, token.tokenID, id++, TokenState.ACTIVE, token.pathStates, PathState.SINGLE, item, false);
                        }
                        newToken.addParams(list);
                        ListTokens.Add(newToken);
                    }
                    if (maxParametersCount == 0)
                    {
                        if (multiPathNode.multitasking)
                        {
                            newToken = new Token(token, token.tokenID, id++, TokenState.ACTIVE, token.pathStates, PathState.MULTIPLE, item, false);
                        }
                        else if (multiPathNode.onTheTrot)
                        {
                            newToken = new Token(token, token.tokenID, id++, TokenState.ACTIVE, token.pathStates, PathState.ON_THE_TROT, item, false);
                        }
                        else
                        {
                            newToken = new Token(token, token.tokenID, id++, TokenState.ACTIVE, token.pathStates, PathState.SINGLE, item, false);
                        }
                        ListTokens.Add(newToken);
                    }

                }
                // n is numberOfPaths capped at the number of children, or all of them when it is 0
                // or less. Children not chosen are discarded.
                if (multiPathNode.onTheTrot)
                {
                    List<Token> toksForRemove = new List<Token>();
                    int n = 0;
                    if (multiPathNode.numberOfPaths <= 0)
                    {
                        n = ListTokens.Count;
                    }
                    else
                    {
                        n = Math.Min(multiPathNode.numberOfPaths, ListTokens.Count);
                    }
                    for (int i = 0; i < n; i++)
                    {
                        int rand = this.rnd.Next(0, ListTokens.Count);
                        // doNotShuffle always takes index 0, so children are chosen in creation
                        // order.
                        if (multiPathNode.doNotShuffle)
                        {
                            rand = 0;
                        }
                        toksForRemove.Add(ListTokens[rand]);
                        ListTokens.RemoveAt(rand);
                    }
                    // Only the first chosen child starts ACTIVE and the rest sleep until a join
                    // wakes them. Example: 4 children, numberOfPaths 2 and doNotShuffle choose
                    // children 0 and 1; 0 runs and 1 sleeps.
                    bool firstNeighbor = true;
                    foreach (Token chosenToken in toksForRemove)
                    {
                        if (!firstNeighbor)
                        {
                            chosenToken.tokenState = TokenState.SLEEP;
                        }
                        else
                        {
                            firstNeighbor = false;
                        }
                        Token.tokenList.Add(chosenToken);
                    }
                }
                else
                {
                    // Without onTheTrot, n randomly chosen children all run at once.
                    List<Token> chosenTokens = new List<Token>();
                    int n = 0;
                    if (multiPathNode.numberOfPaths <= 0)
                    {
                        n = ListTokens.Count;
                    }
                    else
                    {
                        n = Math.Min(multiPathNode.numberOfPaths, ListTokens.Count);
                    }
                    for (int i = 0; i < n; i++)
                    {
                        int rand = this.rnd.Next(0, ListTokens.Count);
                        chosenTokens.Add(ListTokens[rand]);
                        ListTokens.RemoveAt(rand);
                    }
                    foreach (Token chosenToken in chosenTokens)
                    {
                        Token.tokenList.Add(chosenToken);
                    }
                }
                return true;
            }
            if (dalsadexNode == null)
            {
                return true;
            }
            List<Node> nextNodes = GetOuputNodes(dalsadexNode);
            // A plain node with several outputs spawns one MULTIPLE child per output; with one
            // output the token simply moves on; with none the path ends.
            if (nextNodes.Count > 1)
            {
                int id = 1;
                foreach (Node item in nextNodes)
                {
                    Token tok = new Token(token, token.tokenID, id++, TokenState.ACTIVE, token.pathStates, PathState.MULTIPLE, item, true);
                }
                return true;
            }
            else if (nextNodes.Count == 1)
            {
                token.CurrentNode = nextNodes[0];
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Runs the join's after-actions before popping, so they can still use the branch's
        /// parameter templates. It then removes the last tokenID, pathStates and paramList entries
        /// (the level pushed when the branch was made) and creates a token for each output. A join
        /// without outputs creates none.
        /// </summary>
        private void StepJoinToken(Token token, JoinPathNode node)
        {
            performAction(token, node.afterAction);
            token.tokenID.RemoveAt(token.tokenID.Count - 1);
            token.pathStates.RemoveAt(token.pathStates.Count - 1);
            token.paramList.RemoveAt(token.paramList.Count - 1);
            List<Node> nodes = GetOuputNodes(node);
            int id = 1;

            Token newToken = null;
            foreach (var item in nodes)
            {
                {
                    newToken = new Token(token, token.tokenID, TokenState.ACTIVE, token.pathStates, item, true);
                }
            }
        }


        /// <summary>
        /// Return output nodes of current node. You can get a list of nodes on this path: (id:1,2,3,4,5,6,7)
        /// <code>
        /// Nodes:         1->2->3->4
        ///                   ->5
        ///                 6->7->
        /// </code>
        /// If you call this method for node with id : 3, you get a list with one Node: [4]
        /// If you call this method for node with id : 1, you get a list with two Nodes: [2,5]
        /// If you call this method for node with id : 4, you get an empty list.
        /// </summary>
        /// <param name="node">Current Node</param>
        public List<Node> GetOuputNodes(Node node)
        {
            List<Node> nodes = new List<Node>();
            foreach (var output in node.Outputs)
            {
                foreach (var input in output.connections)
                {
                    // A connection back to the same node is skipped, so a self-loop yields no
                    // successor. A target reached through two outputs is listed twice.
                    if (input.body != node)
                    {
                        nodes.Add(input.body);
                    }
                }
            }
            return nodes;
        }


        /// <summary>
        /// Every call, even with an empty list, restarts the collider countdown. Each action's
        /// target is resolved through the token's templates, and actions whose target cannot be
        /// found are skipped.
        /// </summary>
        protected void performAction(Token token, List<ActionOnGO> actions)
        {
            ChangeOccured();
            foreach (ActionOnGO actionOnGO in actions)
            {
                GameObject dstGameObject = findGameObjectForToken(actionOnGO.obj, token);
                // Read before the switch for the relative steps: state 2 becomes 3 with NEXT_STATE
                // and 1 with PREV_STATE.
                int state = DalsadexUtils.getState(dstGameObject);
                if (dstGameObject != null)
                {
                    switch (actionOnGO.type)
                    {
                        case ActionOnGOType.SHOW:
                            DalsadexUtils.setState(dstGameObject, KGAlgorithm.SHOW_STATE, actionOnGO.withAllChildObjects);
                            break;
                        case ActionOnGOType.HIDE:
                            DalsadexUtils.setState(dstGameObject, KGAlgorithm.HIDE_STATE, actionOnGO.withAllChildObjects);
                            break;
                        case ActionOnGOType.CHANGE_TEXTURE:
                            int dstState = DalsadexUtils.AddNewState(dstGameObject, actionOnGO.texture);
                            DalsadexUtils.setState(dstGameObject, dstState, false);
                            break;
                        case ActionOnGOType.NEXT_STATE:
                            DalsadexUtils.setState(dstGameObject, state + 1, false);
                            break;
                        case ActionOnGOType.PREV_STATE:
                            DalsadexUtils.setState(dstGameObject, state - 1, false);
                            break;
                        case ActionOnGOType.ANIMATION_START:
                            DalsadexUtils.setAnimationState(dstGameObject, actionOnGO.animationState, true);
                            break;
                        case ActionOnGOType.ANIMATION_STOP:
                            DalsadexUtils.setAnimationState(dstGameObject, actionOnGO.animationState, false);
                            break;
                        case ActionOnGOType.COPY_SRC:
                            // Copies the texture of the touched object's current sprite into the
                            // target as a state.
                            int copyState = DalsadexUtils.AddTextureIfNotExists(dstGameObject, token.touchedObject.GetComponent<SpriteRenderer>().sprite.texture);
                            DalsadexUtils.setState(dstGameObject, copyState, false);
                            break;
                        case ActionOnGOType.PLAY_SOUND:
                            playSound(token, new SoundActionInEvent(true, false, null), dstGameObject, null);
                            break;
                        case ActionOnGOType.COPY:
                            GameObject srcCopyObject = findGameObjectForToken(actionOnGO.copyTextureSource, token);
                            if (srcCopyObject != null)
                            {
                                DalsadexState kigastate = srcCopyObject.GetComponent<DalsadexState>();
                                DalsadexAnimationState anim = srcCopyObject.GetComponent<DalsadexAnimationState>();
                                // A source without both state components gives its current sprite
                                // texture. Otherwise its animation supplies the texture for its
                                // current state. Either way the source must show a sprite.
                                if (kigastate == null || anim == null)
                                {
                                    SpriteRenderer sp = srcCopyObject.GetComponent<SpriteRenderer>();
                                    if (sp != null && sp.sprite != null)
                                    {
                                        int copyState2 = DalsadexUtils.AddTextureIfNotExists(dstGameObject, sp.sprite.texture);
                                        DalsadexUtils.setState(dstGameObject, copyState2, false);
                                    }
                                }
                                else
                                {
                                    SpriteRenderer sp = srcCopyObject.GetComponent<SpriteRenderer>();
                                    if (sp != null && sp.sprite != null)
                                    {
                                        int copyState2 = DalsadexUtils.AddTextureIfNotExists(dstGameObject, anim.findNextTexture(kigastate.state));
                                        DalsadexUtils.setState(dstGameObject, copyState2, false);
                                    }
                                }
                            }
                            break;
                        case ActionOnGOType.ACTIVATE:
                            DalsadexUtils.activate(dstGameObject, actionOnGO.withAllChildObjects);
                            break;
                        case ActionOnGOType.DEACTIVATE:
                            DalsadexUtils.deactivate(dstGameObject, actionOnGO.withAllChildObjects);
                            break;
                        case ActionOnGOType.CHECKBOX:
                            if (dstGameObject != null)
                            {
                                Transform checkboxTransform = dstGameObject.transform.Find(CHECKBOX_NAME);
                                GameObject checkbox = checkboxTransform != null ? checkboxTransform.gameObject : null;
                                // Toggles the checkbox child: SHOW becomes HIDE, and any other
                                // state becomes SHOW.
                                if (checkbox != null)
                                {
                                    if (DalsadexUtils.getState(checkbox) == KGAlgorithm.SHOW_STATE)
                                    {
                                        DalsadexUtils.setState(checkbox, KGAlgorithm.HIDE_STATE, false);

                                    }
                                    else
                                    {
                                        DalsadexUtils.setState(checkbox, KGAlgorithm.SHOW_STATE, false);
                                    }
                                }
                            }
                            break;
                        case ActionOnGOType.ORDER_ON_SCREEN:
                            int val = 0;
                            if (dstGameObject != null)
                            {
                                // The animationState text doubles as the order value: "3" gives 3,
                                // and non-numeric text does nothing.
                                bool ok = int.TryParse(actionOnGO.animationState, out val);

                                if (ok)
                                {
                                    DalsadexUtils.ChangeOrderOnScreen(dstGameObject, val);
                                }
                            }

                            break;

                        case ActionOnGOType.PARAMETER_ACTION:
                            IntParameterOperation intDestinationOp = new IntParameterOperation();
                            intDestinationOp.name = actionOnGO.paramName;
                            intDestinationOp.operationObject = dstGameObject;
                            intDestinationOp.type = actionOnGO.paramType;
                            intDestinationOp.value = actionOnGO.paramValue;
                            DalsadexParameter.PerformOperation(intDestinationOp, dstGameObject);
                            break;

                        case ActionOnGOType.ANIMATION_PARAM_CHANGE:
                            DalsadexUtils.AnimationIntValueAction(dstGameObject, actionOnGO.animationState, actionOnGO.paramType, actionOnGO.paramValue);
                            break;

                        case ActionOnGOType.MOVE_TO_POSITION:
                            // The position source is used directly, without template resolution.
                            DalsadexUtils.moveGO(dstGameObject, actionOnGO.copyTextureSource.transform.position);
                            break;


                        case ActionOnGOType.ANIMATION_PARAMETER_ACTION:
                            DalsadexUtils.AnimationIntValueAction(dstGameObject, actionOnGO.animationState, actionOnGO.paramType, actionOnGO.paramValue);
                            break;
                        case ActionOnGOType.COPY_DALSADEX_PARAMETER:

                            // Reads the source parameter from the touched object and SETs its
                            // value into the named parameter on the target.
                            IntParameter srcInt = IntParameterCondition.GetIntParameter(token.touchedObject, actionOnGO.srcParamName);

                            IntParameterOperation setOp = new IntParameterOperation();
                            setOp.operationObject = dstGameObject;
                            setOp.name = actionOnGO.paramName;
                            setOp.type = IntParameterOperationType.SET;
                            setOp.value = srcInt.value;

                            DalsadexParameter.PerformOperation(setOp, dstGameObject);

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A clip plays once through the main camera's AudioSource. srcSound and dstSound
        /// additionally trigger the per-object sounds of the src and dst arguments, which several
        /// callers pass as null.
        /// </summary>
        protected void playSound(Token token, SoundActionInEvent sound, GameObject src, GameObject dst)
        {
            if (sound == null)
            {
                return;
            }
            if (sound.audioClip != null)
            {
                Camera.main.GetComponent<AudioSource>().PlayOneShot(sound.audioClip);
            }
            if (sound.srcSound)
            {
                DalsadexObjectSound.playSound(src);
            }
            if (sound.dstSound)
            {
                DalsadexObjectSound.playSound(dst);
            }
        }

        /// <summary>
        /// Once a ROUND finishes, all its targets are hidden, replacing the active and deactive
        /// textures StepUpdate painted.
        /// </summary>
        private static void roundMoveEventEnd(EventNode eventNode)
        {
            if (eventNode.actionType == DalsadexDragType.ROUND)
            {
                foreach (GameObject node in eventNode.dstGameObject)
                {
                    DalsadexUtils.setState(node, HIDE_STATE, false);
                }
            }
        }

        /// <summary>
        /// Returns true when the token should be dropped, mirroring StepBranchToken. A click on a
        /// fake object plays the fake sound and blocks the token for durationTime / max(1,
        /// repeated) seconds: durationTime 2 with repeated 4 blocks for 0.5 s. Repeat handling
        /// matches the wait node, except that step clicks also start this cooldown.
        /// </summary>
        public bool clickEvent(Token token, GameObject obj)
        {
            if (token.nextBehaviourTime > Time.time)
            {
                return false;
            }
            Debug.Log("Algorithm: clicked: " + obj.name);
            if (token == null || token.CurrentNode == null)
            {
                return false;
            }

            EventNode eventNode = token.CurrentNode as EventNode;
            List<GameObject> fakeObjects = DalsadexUtils.getFakeObjects(eventNode, token);
            if (fakeObjects.Contains(obj))
            {
                playSound(token, eventNode.fakeSound, obj, null);
                token.nextBehaviourTime = Time.time + eventNode.durationTime / Math.Max(1, eventNode.repeated);
                return false;
            }
            if (eventNode != null)
            {
                SleepNeighboursIfNeeded(token);
                if (eventNode.repeated > 1)
                {
                    token.repeatIndex++;
                    if (token.repeatIndex >= eventNode.repeated)
                    {
                        token.repeatIndex = 0;
                        performAction(token, eventNode.endActionOnGO);
                        playSound(token, eventNode.endSound, obj, null);
                        NextStateToken(token);
                        return StepBranchToken(token, eventNode);
                    }
                    else
                    {

                        performAction(token, eventNode.stepActionOnGO);
                        playSound(token, eventNode.stepSound, obj, null);
                        token.nextBehaviourTime = Time.time + eventNode.durationTime / Math.Max(1, eventNode.repeated);

                        return false;
                    }
                }
                else
                {
                    token.repeatIndex = 0;
                    performAction(token, eventNode.endActionOnGO);
                    playSound(token, eventNode.endSound, obj, null);
                    NextStateToken(token);
                    return StepBranchToken(token, eventNode);
                }
            }
            return false;
        }


        /// <summary>
        /// Step actions run on every attempt, then each resolved source is checked. A source whose
        /// current texture is in eventNode.textures must have its checkbox shown, and any other
        /// source must not. Example: source A matching a texture and B not succeed only with A's
        /// checkbox shown and B's not. Sources without a checkbox child are ignored. A failed check
        /// starts the cooldown.
        /// </summary>
        public bool checkedEvent(Token token, GameObject obj)
        {
            if (token.nextBehaviourTime > Time.time)
            {
                return false;
            }
            Debug.Log("Algorithm: checked: " + obj.name);
            if (token == null || token.CurrentNode == null)
            {
                return false;
            }

            EventNode eventNode = token.CurrentNode as EventNode;
            if (eventNode != null)
            {
                SleepNeighboursIfNeeded(token);
                {
                    token.repeatIndex = 0;
                    performAction(token, eventNode.stepActionOnGO);
                    playSound(token, eventNode.stepSound, obj, null);
                    bool checkSuccess = true;
                    foreach (GameObject go in eventNode.srcGameObject)
                    {
                        GameObject goSrcObject = findGameObjectForToken(go, token);
                        if (goSrcObject != null)
                        {
                            bool showCheckBox = false;
                            foreach (Texture2D tex in eventNode.textures)
                            {
                                if (DalsadexUtils.equalTexture(goSrcObject, tex))
                                {
                                    showCheckBox = true;
                                    break;
                                }
                            }
                            Transform checkboxTransform = goSrcObject.transform.Find(CHECKBOX_NAME);
                            GameObject checkbox = checkboxTransform != null ? checkboxTransform.gameObject : null;
                            if (checkbox != null)
                            {
                                if (showCheckBox && DalsadexUtils.getState(checkbox) != KGAlgorithm.SHOW_STATE)
                                {
                                    checkSuccess = false;
                                    break;
                                }
                                else if (!showCheckBox && DalsadexUtils.getState(checkbox) == KGAlgorithm.SHOW_STATE)
                                {
                                    checkSuccess = false;
                                    break;
                                }

                            }


                        }
                    }
                    if (!checkSuccess)
                    {
                        token.nextBehaviourTime = Time.time + eventNode.durationTime / Math.Max(1, eventNode.repeated);
                        return false;
                    }
                    // On success the end actions run and the token branches.
                    token.repeatIndex = 0;
                    performAction(token, eventNode.endActionOnGO);
                    playSound(token, eventNode.endSound, obj, null);
                    NextStateToken(token);
                    return StepBranchToken(token, eventNode);
                }
            }
            return false;
        }


        /// <summary>
        /// secondObject is stored first so that "dst" templates resolve to the object moved onto.
        /// MOVE and ROUND events additionally require the touched object to be one of the event's
        /// sources.
        /// </summary>
        public bool moveEvent(Token token, GameObject secondObject, float deltaTime)
        {
            token.secondObject = secondObject;
            if (token == null || token.CurrentNode == null)
            {
                return false;
            }
            if (token.nextBehaviourTime > Time.time)
            {
                return false;
            }
            Debug.Log("Algorithm: moved: " + token.touchedObject.name + "  ->   " + secondObject.name);
            EventNode eventNode = token.CurrentNode as EventNode;
            if (eventNode != null)
            {
                if (eventNode.actionType == DalsadexDragType.MOVE)
                {
                    if (!canBeMoved(token, token.touchedObject))
                    {
                        return false;
                    }
                }
                else if (eventNode.actionType == DalsadexDragType.ROUND)
                {
                    if (!canBeRound(token, token.touchedObject))
                    {
                        return false;
                    }
                }
            }

            // The fake check covers both the touched object and the object moved onto.
            List<GameObject> fakeObjects = DalsadexUtils.getFakeObjects(eventNode, token);
            if (fakeObjects.Contains(secondObject) || fakeObjects.Contains(token.touchedObject))
            {
                playSound(token, eventNode.fakeSound, token.touchedObject, secondObject);
                token.nextBehaviourTime = Time.time + eventNode.durationTime / Math.Max(1, eventNode.repeated);
                return false;
            }
            if (eventNode != null)
            {

                SleepNeighboursIfNeeded(token);
                if (eventNode.repeated > 1)
                {
                    token.repeatIndex++;
                    if (token.repeatIndex >= eventNode.repeated)
                    {
                        token.repeatIndex = 0;

                        // On completion the line is redrawn without the pointer, the token
                        // branches, and the ROUND targets are hidden.
                        performAction(token, eventNode.endActionOnGO);
                        playSound(token, eventNode.endSound, token.touchedObject, secondObject);
                        changeLinePosition(token, Vector3.zero, false);
                        NextStateToken(token);
                        StepBranchToken(token, eventNode);
                        // Uses the node captured before branching, so it hides this event's
                        // targets even though the token has moved on.
                        roundMoveEventEnd(eventNode);
                        Debug.Log("eventNode.untouchObjAfterFinished : " + eventNode.untouchObjAfterFinished);
                        // Returns untouchObjAfterFinished instead of StepBranchToken's verdict.
                        if (eventNode.untouchObjAfterFinished)
                        {
                            return true;
                        }
                        return false;
                    }
                    else
                    {

                        // An intermediate step runs the step actions, starts the cooldown and
                        // redraws the line through the points reached so far.
                        performAction(token, eventNode.stepActionOnGO);
                        playSound(token, eventNode.stepSound, token.touchedObject, secondObject);
                        token.nextBehaviourTime = Time.time + eventNode.durationTime / Math.Max(1, eventNode.repeated);
                        changeLinePosition(token, Vector3.zero, false);
                        return false;
                    }
                }
                else
                {
                    token.repeatIndex = 0;
                    performAction(token, eventNode.endActionOnGO);
                    playSound(token, eventNode.endSound, token.touchedObject, secondObject);
                    changeLinePosition(token, Vector3.zero, false);
                    NextStateToken(token);
                    StepBranchToken(token, eventNode);
                    roundMoveEventEnd(eventNode);
                    Debug.Log("eventNode.untouchObjAfterFinished : " + eventNode.untouchObjAfterFinished);
                    if (eventNode.untouchObjAfterFinished)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;

        }

        /// <summary>
        /// Same flow as a click, except that the fake check and the sounds involve both the dragged
        /// object and the drop target.
        /// </summary>
        public bool dropEvent(Token token, GameObject secondObject, float deltaTime)
        {
            token.secondObject = secondObject;
            if (token == null || token.CurrentNode == null)
            {
                return false;
            }

            if (token.nextBehaviourTime > Time.time)
            {
                return false;
            }
            Debug.Log("Algorithm: drop: " + token.touchedObject.name + "  ->   " + secondObject.name);
            EventNode eventNode = token.CurrentNode as EventNode;
            List<GameObject> fakeObjects = DalsadexUtils.getFakeObjects(eventNode, token);
            if (fakeObjects.Contains(secondObject) || fakeObjects.Contains(token.touchedObject))
            {
                playSound(token, eventNode.fakeSound, token.touchedObject, secondObject);
                token.nextBehaviourTime = Time.time + eventNode.durationTime / Math.Max(1, eventNode.repeated);
                return false;
            }
            if (eventNode != null)
            {
                SleepNeighboursIfNeeded(token);
                if (eventNode.repeated > 1)
                {
                    token.repeatIndex++;
                    if (token.repeatIndex >= eventNode.repeated)
                    {
                        token.repeatIndex = 0;
                        performAction(token, eventNode.endActionOnGO);
                        playSound(token, eventNode.endSound, token.touchedObject, secondObject);
                        NextStateToken(token);

                        return StepBranchToken(token, eventNode);
                    }
                    else
                    {
                        performAction(token, eventNode.stepActionOnGO);
                        playSound(token, eventNode.stepSound, token.touchedObject, secondObject);
                        token.nextBehaviourTime = Time.time + eventNode.durationTime / Math.Max(1, eventNode.repeated);

                        return false;
                    }
                }
                else
                {
                    token.repeatIndex = 0;
                    performAction(token, eventNode.endActionOnGO);
                    playSound(token, eventNode.endSound, token.touchedObject, secondObject);
                    NextStateToken(token);
                    return StepBranchToken(token, eventNode);
                }
            }
            return false;
        }

        /// <summary>
        /// There is no repeat counting or cooldown. A match runs the end actions and branches, and
        /// a mismatch runs the step actions and keeps waiting.
        /// </summary>
        public bool matchEvent(Token token, GameObject secondObject, float deltaTime)
        {
            token.secondObject = secondObject;
            if (token == null || token.CurrentNode == null)
            {
                return false;
            }
            if (token.nextBehaviourTime > Time.time)
            {
                return false;
            }
            Debug.Log("Algorithm: match: " + token.touchedObject.name + "  ->   " + secondObject.name);
            EventNode eventNode = token.CurrentNode as EventNode;

            if (eventNode != null)
            {
                GameObject comparePattern = findGameObjectForToken(eventNode.patterGameObject, token);
                // By default the touched object itself is compared with the pattern.
                GameObject compareObject = token.touchedObject;

                // When compareGameObjects covers every source, the object compared is the one
                // paired with the touched source. Example: sources [s0, s1] and compare objects
                // [c0, c1] with the touched object resolving to s1 compare c1.
                if (eventNode.compareGameObjects.Count >= eventNode.srcGameObject.Count)
                {
                    for (int i = 0; i < eventNode.srcGameObject.Count; i++)
                    {
                        if (token.touchedObject == findGameObjectForToken(eventNode.srcGameObject[i], token))
                        {
                            compareObject = findGameObjectForToken(eventNode.compareGameObjects[i], token);
                            break;
                        }
                    }
                }

                if (DalsadexUtils.equalSprites(comparePattern, compareObject))
                {
                    SleepNeighboursIfNeeded(token);
                    performAction(token, eventNode.endActionOnGO);
                    playSound(token, eventNode.endSound, token.touchedObject, secondObject);
                    return StepBranchToken(token, eventNode);
                }
                else
                {
                    performAction(token, eventNode.stepActionOnGO);
                    playSound(token, eventNode.stepSound, token.touchedObject, secondObject);
                    return false;
                }
            }

            return false;
        }


        /// <summary>
        /// Draws only for a ROUND event that has a line object with a FastLineRenderer. It rebuilds
        /// the polyline from scratch: one point per target already reached (0 to repeatIndex-1),
        /// plus the pointer position when usePosition is true. Example: repeatIndex 2 while
        /// dragging gives dst0, dst1, then the pointer.
        /// </summary>
        public void changeLinePosition(Token token, Vector3 position, bool usePosition = true)
        {
            EventNode eventNode = token.CurrentNode as EventNode;
            if (eventNode == null)
            {
                return;
            }
            if (eventNode.actionType != DalsadexDragType.ROUND)
            {
                return;
            }
            if (eventNode.lineGameObject == null)
            {
                return;
            }
            GameObject go = eventNode.lineGameObject;
            FastLineRenderer line = go.GetComponent<FastLineRenderer>();

            if (line == null)
            {
                return;
            }
            line.TintColor = eventNode.lineColor;
            // One property object is reused; only Start changes between appended points.
            FastLineRendererProperties prop = new FastLineRendererProperties();
            {
                line.Reset();
                for (int i = 0; i < token.repeatIndex; i++)
                {
                    Vector3 pos = eventNode.dstGameObject[i].gameObject.transform.position;
                    prop.Start = pos;
                    prop.Radius = eventNode.lineWidth;
                    line.Turbulence = 0;
                    prop.Color = eventNode.lineColor;
                    prop.Velocity = Vector3.zero;
                    prop.AngularVelocity = 0;
                    line.AppendLine(prop);

                }
                if (usePosition)
                {
                    prop.Start = position;
                    line.AppendLine(prop);
                }
            }
            line.Apply();
        }

        /// <summary>
        /// Resolves a template object to a scene object by name. The substring "src" becomes the
        /// touched object's name and "dst" the second object's name. Example: "src_slot" with
        /// "apple" touched becomes "apple_slot".
        /// </summary>
        public GameObject findGameObjectForToken(GameObject findObject, Token token)
        {
            if (findObject == null)
            {
                return null;
            }

            string objectName = findObject.name;
            if (token != null && token.touchedObject != null)
            {
                objectName = objectName.Replace("src", token.touchedObject.name);
            }
            if (token != null && token.secondObject != null)
            {
                objectName = objectName.Replace("dst", token.secondObject.name);
            }

            // Branch parameters from every nesting level are substituted repeatedly until a round
            // changes nothing, with at most 10 changing rounds so that cyclic mappings still stop.
            // Example: a key named "P" mapped to "slot1" turns "P_x" into "slot1_x".
            int n = 10;
            while (token != null && n > 0)
            {
                bool wasChange = false;
                foreach (List<KeyValuePair<GameObject, GameObject>> tuple in token.paramList)
                {
                    foreach (KeyValuePair<GameObject, GameObject> templateNames in tuple)
                    {
                        string temp = objectName.Replace(templateNames.Key.name, templateNames.Value.name);
                        if (temp != objectName)
                        {
                            wasChange = true;
                            objectName = temp;
                        }
                    }
                }

                if (wasChange)
                {
                    n--;
                }
                else
                {
                    n = 0;
                }
            }

            return DalsadexUtils.FindGameObject(objectName);
        }

        /// <summary>
        /// True only for a non-sleeping token on an event of the given type whose resolved sources
        /// include the object. Destinations never qualify here, although setCollidersState keeps
        /// them clickable.
        /// </summary>
        protected bool canBeEvent(Token token, GameObject go, DalsadexDragType type)
        {
            if (token == null || (token.CurrentNode == null || token.tokenState == TokenState.SLEEP))
            {
                return false;
            }
            EventNode eventNode = token.CurrentNode as EventNode;
            if (eventNode.actionType != type)
            {
                return false;
            }
            foreach (GameObject src in eventNode.srcGameObject)
            {
                GameObject srcGO = findGameObjectForToken(src, token);
                if (srcGO != null && srcGO == go)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each wrapper fixes the drag type checked by canBeEvent.
        /// </summary>
        public bool canBeClicked(Token token, GameObject go)
        {
            return canBeEvent(token, go, DalsadexDragType.CLICK);
        }


        public bool canBeMoved(Token token, GameObject go)
        {
            return canBeEvent(token, go, DalsadexDragType.MOVE);
        }

        public bool canBeRound(Token token, GameObject go)
        {
            return canBeEvent(token, go, DalsadexDragType.ROUND);
        }

        public bool canBeDragged(Token token, GameObject go)
        {
            return canBeEvent(token, go, DalsadexDragType.DRAG);
        }

        public bool canBeMatchDragged(Token token, GameObject go)
        {
            return canBeEvent(token, go, DalsadexDragType.MATCH_DRAGGED);
        }

        public bool canBeChecked(Token token, GameObject go)
        {
            return canBeEvent(token, go, DalsadexDragType.CHECKBOX);
        }

        /// <summary>
        /// Diagnostic only. Within each view node, every object's sprite texture is compared with
        /// every object's, itself included, so a count above 1 means another object shares it.
        /// Equal names with distinct texture instances make the two counts differ, which is logged
        /// as well. Objects without a sprite are left out of the counts.
        /// </summary>
        private void TestTextures()
        {
            NodeCanvas canvas = dalsadexManager.mainNodeCanvas;

            foreach (Node node in canvas.nodes)
            {
                GameObjectViewNode gameObjectViewNode = node as GameObjectViewNode;
                if (gameObjectViewNode != null)
                {
                    AddNeededScripts(gameObjectViewNode.gameObjects);
                    foreach (GameObject go1 in gameObjectViewNode.gameObjects)
                    {
                        int sameTextureCount = 0;
                        int sameTextureNameCount = 0;
                        foreach (GameObject go2 in gameObjectViewNode.gameObjects)
                        {
                            Sprite s1 = go1.GetComponent<SpriteRenderer>().sprite;
                            Sprite s2 = go2.GetComponent<SpriteRenderer>().sprite;
                            if (s1 == null || s2 == null)
                            {
                                continue;
                            }
                            if (s1.texture.name == s2.texture.name)
                            {
                                sameTextureNameCount++;
                            }
                            if (s1.texture == s2.texture)
                            {
                                sameTextureCount++;
                            }

                        }
                        if (sameTextureCount > 1)
                        {
                            Debug.Log(go1.name + "   IS DUPLICATED!!!!!!!!!!!!!!!!!!!!!!!!");
                        }
                        if (sameTextureNameCount > 1)
                        {
                            Debug.Log(go1.name + "  NAME IS DUPLICATED!!!!!!!!!!!!!!!!!");
                        }
                        if (sameTextureCount != sameTextureNameCount)
                        {
                            Debug.Log("COUNTS ARE DIFFERENTS!!!!!!!!!!!!!!!!!");
                        }
                    }
                }
            }
        }
    }
}
