using UnityEngine;

/// <summary>
/// A tunnel piece's three gates, one per lane. Init opens one of them at random.
/// </summary>
public class TunnelGatesControler : MonoBehaviour
{
	public GameObject[] m_gates;

	public int openGateIndex;

	public void Init(Vector3 startPos)
	{
		openGateIndex = Random.Range(0, 3);
	}
}
