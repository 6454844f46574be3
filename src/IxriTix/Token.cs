/*
 * Represents a token moving through flow nodes. Each token carries a hierarchical integer ID, a
 * matching list of path states, its current node and a stack of object-pair parameter frames.
 * Tokens created with addToTokenList register in the shared static tokenList, which the neighbour
 * methods scan for tokens that share an ID prefix. The derived constructors build the ID and path
 * states from a prefix and copy the parent's parameter frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NodeEditorFramework;

namespace IxriTix
{
    public class Token
    {

        /// <summary>Touched object. </summary>
        /// <remarks>
        /// this is for token emmited by some node which caused the activation of the emmission node
        /// </remarks>
        public GameObject touchedObject { get; set; }
        /// <summary>Touched second object. </summary>
        /// <remarks>
        /// this is for token emmited by two-object node. You can address these objects with
        /// src and dst keywords from parameters
        /// </remarks>
        [HideInInspector]
        public GameObject secondObject { get; set; }
        /// <summary>Touch position at the begining. </summary>
        /// <remarks>
        /// this position is used in breakout node for correcting position
        /// </remarks>
        public Vector3 initPosition { get; set; }

        ///  <summary>
        ///  Declares the token state. Tokens can be in ACTIVE state or PASSEIV or RIGHT or WRONG
        ///  RIGHT and WRONG state enables you set conditions per tokens. In RIGHT and WRONG state
        ///  the tokens passes conditions with new state.
        ///  </summary>
        ///
        public TokenState tokenState { get; set; }

        /// <summary>Declares the flow path state. </summary>
        /// <remarks>
        /// Ixritix enables you create more path state for more sophisticated flow choices according to the
        /// token state.
        /// </remarks>
        public List<PathState> pathStates { get; private set; }

        /// <summary>Declares the repeat index for node. </summary>
        /// <remarks>
        /// when a token is reproducted by single token node, the success/failure tokens gets
        /// success repeatIndex variable to distingush them.
        /// </remarks>
        public int repeatIndex { get; set; }

        /// <summary>
        /// Returns tokens with an ID of the same length that matches this one in every position but
        /// the last. For [2,5,1] it returns [2,5,0] and [2,5,3], but not [2,4,1] or [2,5,1,0]. With
        /// a one-element ID, every other one-element token matches.
        /// </summary>
        public List<Token>  getNeighbours()
        {
            List<Token> neighbours = new List<Token>();
           
            foreach (Token freeToken in Token.tokenList)
            {
                if (freeToken != this && freeToken.tokenID.Count == tokenID.Count)
                {

                    bool common = true;
                    for (int i = 0; i < tokenID.Count-1; i++)
                    {
                        if (freeToken.tokenID[i] != tokenID[i])
                        {
                            common = false;
                            break;
                        }
                    }
                    if (common && this != freeToken)
                    {
                        neighbours.Add(freeToken);
                    }
                }
            }

            return neighbours;
        }
    

        /// <summary>
        /// Like getNeighbours, but also accepts longer IDs, comparing only the first Count-1
        /// positions. For [2,5,1] it adds descendants such as [2,5,3,0] and [2,5,1,0].
        /// </summary>
        public List<Token> getNeighboursWithTheirChilds()
        {
            List<Token> neighbours = new List<Token>();

            foreach (Token freeToken in Token.tokenList)
            {
                if (freeToken != this && freeToken.tokenID.Count >= tokenID.Count)
                {

                    bool common = true;
                    for (int i = 0; i < tokenID.Count - 1; i++)
                    {
                        if (freeToken.tokenID[i] != tokenID[i])
                        {
                            common = false;
                            break;
                        }
                    }
                    if (common && this != freeToken)
                    {
                        neighbours.Add(freeToken);
                    }
                }
            }

            return neighbours;
        }

        /// <summary>
        /// One entry per generation: the last entry tells siblings apart, and the earlier ones give
        /// the ancestry.
        /// </summary>
        public List<int> tokenID { get; set; }

        /// <summary>
        /// Only the default constructor sets this, to the creation time; the other constructors
        /// leave it at 0.
        /// </summary>
        [NonSerialized]
        [HideInInspector]
        public float nextBehaviourTime;

        [NonSerialized]
        [HideInInspector]
        public float changeNodeTime;

        /// <summary>
        /// The setter stamps changeNodeTime, so assigning a node, even the same one, restarts the
        /// time counted in it.
        /// </summary>
        private Node currentNode;
        public Node CurrentNode
        {
            get
            {
                return currentNode;
            }
            set
            {
                changeNodeTime = Time.time;
                currentNode = value;
            }
        }

        /// <summary>
        /// A stack of frames, one per generation, each holding object pairs; addParams writes to
        /// the last frame.
        /// </summary>
        public List<List<KeyValuePair<GameObject, GameObject>>> paramList {get;set;}


        public void addParams(List<KeyValuePair<GameObject, GameObject>> list)
        {
            // Creates a first frame when the stack is empty so new pairs always have a place to
            // go. A null list only makes sure that frame exists.
            if (paramList == null) paramList = new List<List<KeyValuePair<GameObject, GameObject>>>();
            if (paramList.Count == 0)
            {
                paramList.Add(new List<KeyValuePair<GameObject, GameObject>>());
            }
            if (list != null)
            {
                paramList[paramList.Count - 1].AddRange(list);
            }
        }

        /// <summary>
        /// Shared by every token in the process; the derived constructors add to it, and nothing in
        /// this class removes entries.
        /// </summary>
        public static List<Token> tokenList = new List<Token>();

        /// <summary>
        /// Leaves tokenID, pathStates and CurrentNode unset, does not register in tokenList, and
        /// starts with one empty parameter frame.
        /// </summary>
        public Token()
        {

            if (tokenList == null)
            {
                tokenList = new List<Token>();
            }

            touchedObject = null;
            repeatIndex = 0;
            tokenState = TokenState.ACTIVE;
            paramList = new List<List<KeyValuePair<GameObject, GameObject>>>();
            paramList.Add(new List<KeyValuePair<GameObject, GameObject>>());

            nextBehaviourTime = Time.time;
        }

        /// <summary>
        /// Starts a new ID root: the ID is just id and the path states just pathState, without the
        /// parent's ID. The parent's frames are copied and a fresh empty frame is pushed on top.
        /// </summary>
        public Token(Token token, int id, TokenState tnState, PathState pathState, Node node, bool addToTokenList = true)
        {
            if (tokenList == null)
            {
                tokenList = new List<Token>();
            }
            tokenID = new List<int>();
            tokenID.Add(id);
            pathStates = new List<PathState>();
            pathStates.Add(pathState);
            tokenState = tnState;
            CurrentNode = node;

            if (tokenList == null)
            {
                tokenList = new List<Token>();
            }
            if (addToTokenList)
            {
                tokenList.Add(this);
            }

            paramList = new List<List<KeyValuePair<GameObject, GameObject>>>();

            // Each frame is copied into a new list, so adding to a child's frame leaves the
            // parent's unchanged. The GameObject references inside are shared.
            if (token != null && token.paramList != null)
            {
         
                foreach (List<KeyValuePair<GameObject, GameObject>> list in token.paramList)
                {
                    List<KeyValuePair<GameObject, GameObject>> newParamList = new List<KeyValuePair<GameObject, GameObject>>();
                    newParamList.AddRange(list);
                    paramList.Add(newParamList);
                }
            }
            paramList.Add(new List<KeyValuePair<GameObject, GameObject>>());
                
        }

        /// <summary>
        /// Extends the prefix by one step: prefix [2,5] with id 3 gives [2,5,3], and the path
        /// states grow the same way. The parent's frames are copied plus a new empty one, and
        /// addToTokenList false keeps the token out of neighbour searches.
        /// </summary>
        public Token(Token token, List<int> prefixId, int id, TokenState tnState, List<PathState> prefixState, PathState pathState, Node node, bool addToTokenList = true)
        {

            tokenID = new List<int>();
            tokenID.AddRange(prefixId);
            tokenID.Add(id);
            pathStates = new List<PathState>();
            pathStates.AddRange(prefixState);
            pathStates.Add(pathState);
            tokenState = tnState;
            CurrentNode = node;

            if (tokenList == null)
            {
                tokenList = new List<Token>();
            }
            if (addToTokenList)
            {
                tokenList.Add(this);
            }
            paramList = new List<List<KeyValuePair<GameObject, GameObject>>>();

            if (token != null && token.paramList != null)
            {
                foreach (List<KeyValuePair<GameObject, GameObject>> list in token.paramList)
                {
                    List<KeyValuePair<GameObject, GameObject>> newParamList = new List<KeyValuePair<GameObject, GameObject>>();
                    newParamList.AddRange(list);
                    paramList.Add(newParamList);
                }
            }
            paramList.Add(new List<KeyValuePair<GameObject, GameObject>>());
        }
        
        /// <summary>
        /// Uses the prefix ID and path states exactly as given, and copies the parent's frames
        /// without pushing a new one.
        /// </summary>
        public Token(Token token, List<int> prefixId, TokenState tnState, List<PathState> prefixState, Node node, bool addToTokenList = true)
        {
            tokenID = new List<int>();
            tokenID.AddRange(prefixId);
            pathStates = new List<PathState>();
            pathStates.AddRange(prefixState);
            tokenState = tnState;
            CurrentNode = node;

            if (tokenList == null)
            {
                tokenList = new List<Token>();
            }
            if (addToTokenList)
            {
                tokenList.Add(this);
            }
            paramList = new List<List<KeyValuePair<GameObject, GameObject>>>();

            if (token != null && token.paramList != null)
            {
                foreach (List<KeyValuePair<GameObject, GameObject>> list in token.paramList)
                {
                    List<KeyValuePair<GameObject, GameObject>> newParamList = new List<KeyValuePair<GameObject, GameObject>>();
                    newParamList.AddRange(list);
                    paramList.Add(newParamList);
                }
            }
        }
    }

}
