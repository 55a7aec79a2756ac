namespace CompilerGenerated
{
	/// <summary>
	/// A per-frame step of a script's state machine.
	/// </summary>
	public delegate void an();
}
