using UnityEngine;

[ExecuteInEditMode]
public class PlatformNodeArc : PlatformNode
{
	public Vector3 center = new Vector3(-300f, -300f, 0);
	public Vector3 coneCenter = new Vector3(-600f, 0f, 0f);
	public override void SetStartTangent(Vector3 worldForward, Vector3 worldUp)
	{
		// Keeps radius and sweep angle, but moves the center so the arc starts tangent to local
		// +z, then rotates controls[0] by the angle to place controls[1].
		Vector3 vector = this.controls[0] - this.center;
		Vector3 vector2 = this.controls[1] - this.center;
		float num = Vector3.Angle(vector, vector2);
		float num2 = vector.magnitude;
		Vector3 worldForward2 = Vector3.forward;
		Vector3.OrthoNormalize(ref worldForward2, ref vector);
		this.center = this.controls[0] - vector * num2;
		Vector3 vector3 = Quaternion.AngleAxis(num, Vector3.Cross(vector,worldForward2)) * (this.controls[0] - this.center) + this.center;
		this.controls[1] = vector3;
		this.normals[0] = base.transform.InverseTransformVector(worldUp);
	}

	protected override float GetLength() {
		Vector3 vector = this.controls[0] - this.center;
		Vector3 vector2 = this.controls[1] - this.center;
		float num = vector.magnitude;
		float num2 = Vector3.Angle(vector, vector2);
		// Arc length is 2πr·angle/360, e.g. radius 300 and 90 degrees give about 471.2.
		return 6.2831855f * num * num2 / 360f;
	}

	protected override Vector3 CalculatePosition(float t)
	{
		return Vector3.Slerp(this.controls[0] - this.center, this.controls[1] - this.center, t) + this.center;
	}

	protected override Vector3 CalculateTangent(float t)
	{
		Vector3 worldForward = this.CalculatePosition(t) - this.center;
		Vector3 worldForward2 = this.controls[1] - this.controls[0];
		// The chord is made perpendicular to the radius, which gives the direction along the arc
		// at t.
		Vector3.OrthoNormalize(ref worldForward, ref worldForward2);
		return worldForward2;
	}

	protected override Vector3 CalculateNormal(float t)
	{
		// Normals are rebuilt on every call, which replaces the start normal set in
		// SetStartTangent.
		for(var i =0;i<2;++i){
			Vector3 a = this.controls[i] - this.center;
			Vector3 b = this.controls[i] - this.coneCenter;
			Vector3.OrthoNormalize(ref b,ref a);
			normals[i] = a;
		}
		return Vector3.Slerp(this.normals[0], this.normals[1], t);
	}

}
