namespace tangent.gamelib
{
	/// <summary>
	/// An object told just before it is disabled, so it can hand back what it holds.
	/// </summary>
	public interface INeedOnPreDisabled
	{
		void OnPreDisabled();
	}
}
