namespace tangent.gamelib
{
	/// <summary>
	/// An object that can be paused; YieldTool.WaitForSecond does not count time while IsPause is true.
	/// </summary>
	public interface INeedPauseState
	{
		bool IsPause();
	}
}
