namespace NodeEditorFramework
{
	/// <summary>
	/// The side of its node a knob sits on.
	/// </summary>
	public enum NodeSide
	{
		Left,
		Right
	}
}
