using UnityEngine;

/// <summary>
/// Subclasses report when loading has finished through IsDone.
/// </summary>
public abstract class DataLoader : MonoBehaviour 
{
	public abstract bool IsDone();
}
