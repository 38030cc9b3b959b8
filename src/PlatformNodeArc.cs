/*
 * Describes a circular arc from controls[0] to controls[1] around center, in local space, whose
 * normals tilt according to the second point coneCenter. SetStartTangent rebuilds center and end
 * so the arc starts along local forward while keeping radius and sweep angle.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlatformNodeArc : PlatformNode
{
	public Vector3 center = new Vector3(-300f, -300f, 0);
	public Vector3 coneCenter = new Vector3(-600f, 0f, 0f);
	public override void SetStartTangent(Vector3 worldForward, Vector3 worldUp)
	{
		Vector3 toStart = this.controls[0] - this.center;
		Vector3 toEnd = this.controls[1] - this.center;
		float angle = Vector3.Angle(toStart, toEnd);
		float radius = toStart.magnitude;
		Vector3 forward = Vector3.forward;
		// toStart becomes a unit radial direction perpendicular to local forward; the center then
		// moves back along it by the old radius.
		Vector3.OrthoNormalize(ref forward, ref toStart);
		this.center = this.controls[0] - toStart * radius;
		// The end is the start rotated about the arc's axis by the old angle, preserving radius
		// and sweep.
		this.controls[1] = Quaternion.AngleAxis(angle, Vector3.Cross(toStart,forward)) * (this.controls[0] - this.center) + this.center;
		this.normals[0] = base.transform.InverseTransformVector(worldUp);
	}

	protected override float GetLength() {
		Vector3 toStart = this.controls[0] - this.center;
		Vector3 toEnd = this.controls[1] - this.center;
		float radius = toStart.magnitude;
		float angle = Vector3.Angle(toStart, toEnd);
		// Radius 300 and 90 degrees give about 471.2. Vector3.Angle returns at most 180 degrees,
		// so the sweep stays in that range.
		return 2f * Mathf.PI * radius * angle / 360f;
	}

	protected override Vector3 CalculatePosition(float t)
	{
		// Slerp of equal-length offsets keeps points on the circle.
		return Vector3.Slerp(this.controls[0] - this.center, this.controls[1] - this.center, t) + this.center;
	}

	protected override Vector3 CalculateTangent(float t)
	{
		Vector3 radial = this.CalculatePosition(t) - this.center;
		Vector3 chord = this.controls[1] - this.controls[0];
		// The chord made perpendicular to the radius at t is the unit direction of travel.
		Vector3.OrthoNormalize(ref radial, ref chord);
		return chord;
	}

	protected override Vector3 CalculateNormal(float t)
	{
		// Both end normals are recomputed on every call as the offset from center made
		// perpendicular to the offset from coneCenter, replacing what SetStartTangent stored in
		// normals[0].
		for(var i =0;i<2;++i){
			Vector3 a = this.controls[i] - this.center;
			Vector3 b = this.controls[i] - this.coneCenter;
			Vector3.OrthoNormalize(ref b,ref a);
			normals[i] = a;
		}
		return Vector3.Slerp(this.normals[0], this.normals[1], t);
	}

}
