/*
 * Describes a straight segment between two local control points, with the normal blended from
 * normals[0] to normals[1].
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlatformNodeLine : PlatformNode
{
	public override void SetStartTangent(Vector3 worldForward, Vector3 worldUp)
	{		
		float length = Vector3.Distance(controls[0], controls[1]);
		// Keeps the current length but points the end along worldForward converted into local
		// space.
		this.controls[1] = this.controls[0] + base.transform.InverseTransformVector(worldForward.normalized * length);
		this.normals[0] = base.transform.InverseTransformVector(worldUp);
	}

	protected override Vector3 CalculatePosition(float t){
		return Vector3.Lerp(this.controls[0], this.controls[1], t);
	}

	protected override Vector3 CalculateTangent(float t){
		// Constant and unnormalized; the base class normalizes it.
		return this.controls[1] - this.controls[0];
	}

	protected override Vector3 CalculateNormal(float t){
		return Vector3.Slerp(normals[0], normals[1], t);
	}

	protected override float GetLength() {
		return Vector3.Distance(controls[1], controls[0]);
	}

}
