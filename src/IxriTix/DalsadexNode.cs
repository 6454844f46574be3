/*
 * Base node type for the path nodes, each of which must report the GameObjects it references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;
using NodeEditorFramework;
using System.Xml.Serialization;
using AdvancedInspector;

using NodeEditorFramework.Utilities;

namespace IxriTix
{
    public abstract class DalsadexNode:Node
    {
        public abstract List<GameObject> GetAllUsedGameObjects();
    }
}
