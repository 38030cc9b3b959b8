/*
 * A base component for data loaders; by default it reports done and ignores data.
 */
using UnityEngine;

public abstract class DataLoader : MonoBehaviour 
{
	public virtual bool IsDone() { return true; }
	public virtual void SetData(string strCSV) { }
	public virtual void DataClear() { }
}
