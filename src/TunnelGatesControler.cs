using UnityEngine;

/// <summary>
/// The three gates at a tunnel's mouth, one per lane (index 0, 1, 2 for lane x -1, 0, 1). Init
/// opens one of them and keeps the other two shut.
/// </summary>
public class TunnelGatesControler : MonoBehaviour
{
	// The shut gate of each lane; the open lane's gate is hidden.
	public GameObject[] m_gates;

	public int openGateIndex;

	/// <summary>
	/// startPos is where the tunnel piece begins on the track.
	/// </summary>
	public void Init(Vector3 startPos)
	{
		openGateIndex = Random.Range(0, 3);
		for (int i = 0; i < m_gates.Length; i++)
		{
			if (m_gates[i] != null)
			{
				m_gates[i].SetActive(i != openGateIndex);
			}
		}
	}
}
