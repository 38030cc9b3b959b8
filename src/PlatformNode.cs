/*
 * Places a chain of bone transforms along a curve segment whose shape subclasses define through
 * local-space control points, and tracks where the segment sits in a distance coordinate along a
 * chain of segments. Setup finds the bones, lets the subclass adjust its start direction, then
 * places each bone at evenly spaced curve parameters. Start and OnValidate both run Setup, so it
 * also runs in the editor. Link attaches a segment to the end of the previous one and gives it a
 * bounds interval that starts where the previous interval ended. Queries map a position's z in
 * that distance coordinate to a curve parameter and return the local or world pose there.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public abstract class PlatformNode : TomInGameObject
{
	/// <summary>
	/// A one-dimensional interval on z; UpdateBounds fills it with a segment's start and end
	/// distance.
	/// </summary>
	public class Bounds {

		public float min;
		public float max;

		public Bounds(){
			min = max = 0f;
		}

		/// <summary>
		/// Center 5 and size 4 give min 3 and max 7.
		/// </summary>
		public Bounds(float center, float size){
			min = center - size * 0.5f;
			max = center + size * 0.5f;
		}

		public float size  {
			get { 
				return max - min; 
			} 
		}

		public float center  {
			get { 
				return (min + max) * 0.5f; 
			} 
		}

		public void Encapsulate(PlatformNode p){
			// Grows the interval to cover another node's interval, reading that node's private
			// bounds, which the nested class can access.
			min = Mathf.Min(min, p.bounds.min);
			max = Mathf.Max(max, p.bounds.max);
		}

		/// <summary>
		/// Only the z components are kept; x and y of both vectors are ignored.
		/// </summary>
		public void SetMinMax(Vector3 m, Vector3 m2){
			min = m.z;
			max = m2.z;
		}

		public bool Intersects(PlatformNode p){
			// Closed-interval overlap, so [0,10] and [10,15], which only touch, count as
			// intersecting.
			return min <= p.bounds.max && max >= p.bounds.min;
		}

		public bool Contains(Bounds b){
			return b.min >= min && b.max <= max;
		}

		public bool Contains(Vector3 p){
			return p.z >= min && p.z <= max;
		}
	}

	/// <summary>
	/// Control points and normals in this object's local space, indexed together.
	/// </summary>
	public Vector3[] controls, normals;
	protected List<Transform> bones = new List<Transform>();
	private Bounds bounds = new Bounds();

	protected abstract float GetLength();
	public abstract void SetStartTangent(Vector3 worldForward, Vector3 worldUp);
	protected abstract Vector3 CalculatePosition(float t);
	protected abstract Vector3 CalculateTangent(float t);
	protected abstract Vector3 CalculateNormal(float t);

	void Start()
	{
		Setup();
	}

	void InitBones()
	{
		Transform[] all = GetComponentsInChildren<Transform>();

		var boneNum = 64;
		
		bones.Clear();
		// Looks up Bone001, Bone002 and so on by exact name, up to 64, and stops at the first
		// missing name, so a gap in the numbering drops every later bone.
		for (int i = 0; i < boneNum; i ++)
		{
			string name = string.Format("Bone{0:000}", i + 1);
			var bone = System.Array.Find(all, t => t.name == name);
			if (bone == null) break;
			bones.Add(bone);
		}

		// Fresh arrays hold two zero entries, which the equality check below then treats as having
		// no shape yet.
		if(controls == null){
			controls = new Vector3[2];
			normals = new Vector3[2];
		}
		if(bones.Count > 0){
			float distance = Vector3.Distance(bones[bones.Count - 1].position, bones[0].position);
			// Equal first and last controls are spread along local +z over the span between the
			// first and last bone: with bones 12 apart and two controls, controls[1] becomes
			// controls[0] plus 12 along z.
			if(controls[0] == controls[1]){
				for(var i = 0; i < controls.Length; ++i){
					controls[i] = controls[0] + Vector3.forward * i * (distance / (controls.Length - 1));
				}
				ResetNormals();
			}
		}
	}

public void ResetNormals(){
		// Normals must have at least as many entries as controls.
		for(var i = 0; i < controls.Length; ++i){
			normals[i] = Vector3.up;
		}
	}

	void Validate(){
		// Setup calls this before any bone is placed, passing the world forward and up axes.
		this.SetStartTangent(Vector3.forward, Vector3.up);
	}
	public void Setup()
	{
		if (bones.Count == 0) InitBones();
		Validate();
		{
			for (int i = 0; i < bones.Count; i++)
			{
				// Evenly spaced parameters from 0 to 1: five bones get 0, 0.25, 0.5, 0.75 and 1; a
				// single bone gets 0.
				float t = bones.Count > 1 ? 1f / (bones.Count - 1) * i : 0f;
				this.GetPositionAndTangent(t, out var point, out var tangent, out var upv);
				if (bones[i] != null)
				{
					bones[i].position = transform.TransformPoint(point);
					// The bone's forward axis points along the curve normal and its up axis along
					// minus the cross of normal and tangent, both taken into world space.
					bones[i].rotation = Quaternion.LookRotation(transform.TransformDirection(upv), transform.TransformDirection(-Vector3.Cross(upv, tangent)));
				}
			}
		}
		// Bounds are set here only while still empty, starting at zero distance, so an interval
		// already given by Link is kept.
		if (bounds.size == 0f) UpdateBounds(Vector3.zero, this.GetLength());
	}

	public void Bake()
	{
		// Replaces each skinned renderer, inactive ones included, by a static mesh of its current
		// pose; objects that already have a MeshRenderer are skipped.
		foreach (var smr in GetComponentsInChildren<SkinnedMeshRenderer>(true))
		{
			if(smr.gameObject.GetComponent<MeshRenderer>() != null){
				continue;
			}
			Mesh m = new Mesh();
			smr.BakeMesh(m);
			// An object holds one renderer, so the skinned one goes before the MeshRenderer is added.
			var go = smr.gameObject;
			// Materials are read before the skinned renderer is destroyed.
			var materials = smr.sharedMaterials;
			DestroyImmediate(smr);
			go.AddComponent<MeshRenderer>();
			go.AddComponent<MeshFilter>();
			go.GetComponent<MeshFilter>().mesh = m;
			go.GetComponent<MeshRenderer>().sharedMaterials = materials;
			// An existing collider is pointed at the baked mesh so it matches what is drawn.
			var mc = go.GetComponent<MeshCollider>();
			if(mc != null){
				mc.sharedMesh = m;
			}
		} 

	}

	public void Optimize()
	{
		// Static batching is skipped when any child carries an Animator.
		if (gameObject.GetComponentInChildren<Animator>() == null)
		{
			StaticBatchingUtility.Combine(gameObject);
		}
	}

	/// <summary>
	/// Merges child meshes into one mesh on go, expressed in go's local space.
	/// </summary>
	public static void CombineMeshes(GameObject go)
	{
		MeshFilter mf = go.AddComponent<MeshFilter> ();
		MeshRenderer mr = go.AddComponent<MeshRenderer> ();
		// This array also holds the filter just added to go.
		MeshFilter[] meshFilters = go.GetComponentsInChildren<MeshFilter> ();
		CombineInstance[] combines = new CombineInstance[meshFilters.Length];
		// Materials are deduplicated and nulls skipped.
		HashSet<Material> materials = new HashSet<Material> ();
		for (int i = 0; i < meshFilters.Length; i++) {
			MeshFilter mft = meshFilters [i];
			combines [i].mesh = mft.sharedMesh;
			 
			combines [i].transform = go.transform.localToWorldMatrix.inverse 
				* mft.transform.localToWorldMatrix;

			// Every source object is disabled, go included since its own filter is in the list,
			// which is why go is reactivated at the end.
			meshFilters [i].gameObject.active = false;
			Material[] mrmaterials = mft.GetComponent<MeshRenderer> ().sharedMaterials;
			for (int j = 0; j < mrmaterials.Length; j++) {
				if(mrmaterials[j] != null)
					materials.Add (mrmaterials [j]);
			}
		}
		mf.mesh = new Mesh();
		mf.mesh.CombineMeshes (combines);
		Material[] materialArray = new Material[materials.Count];
		materials.CopyTo (materialArray);
		mr.sharedMaterials = materialArray;
		go.active = true;
	}

	public virtual void Link(PlatformNode prevNode)
	{
		Vector3 position = Vector3.zero;
		Vector3 forward = Vector3.forward;
		Vector3 up = Vector3.up;
		Vector3 right = Vector3.right;
		// The new segment starts at the previous one's end pose (parameter 1), converted from the
		// previous node's local space to world space.
		if (prevNode != null)
		{
			prevNode.GetAttachTransform(out position,out right,out up,out forward);
			position = prevNode.transform.TransformPoint(position);
			forward = prevNode.transform.TransformVector(forward);
			up = prevNode.transform.TransformVector(up);
			transform.position = position;
		}
		else
		{
			// A first segment sits at its parent's origin.
			transform.localPosition = Vector3.zero;
		}
		transform.rotation = Quaternion.LookRotation(forward,up);
		this.SetStartTangent(forward, up);
		// The interval continues from the previous end distance: previous [0,10] and length 5 give
		// [10,15]; a first segment gets [0, length].
		this.UpdateBounds(prevNode==null? Vector3.zero : prevNode.GetMax(), this.GetLength());
	}

	void OnValidate()
	{
		Setup();
	}

	/// <summary>
	/// Maps p.z to the curve parameter: bounds [10,15] and z 12 give 0.4. Positions outside the
	/// interval give values below 0 or above 1, and a zero-size interval divides by zero.
	/// </summary>
	public virtual float GetScaledValue(Vector3 p){
		Vector3 min = GetMin ();
		Vector3 max = GetMax ();
		return (p.z - min.z)/(max.z - min.z);
	}

	public void GetPositionAndTangent(Vector3 platformPos,out Vector3 pos, out Vector3 tangent, out Vector3 up)
	{
		GetPositionAndTangent (GetScaledValue(platformPos),out pos, out tangent, out up);
	}

	void GetPositionAndTangent(float t, out Vector3 pos, out Vector3 tangent, out Vector3 up)
	{
		pos = this.CalculatePosition(t);
		tangent = this.CalculateTangent(t);
		up = this.CalculateNormal(t);
		// Normalizes the tangent and makes up a unit vector perpendicular to it, so subclasses may
		// return unnormalized directions.
		Vector3.OrthoNormalize(ref tangent, ref up);
	}

	/// <summary>
	/// Returns the parameter used so callers can reuse it.
	/// </summary>
	public float GetTransformedPositionAndTangent(Vector3 platformPos, out Vector3 center, out Vector3 tangent, out Vector3 up){
		float t = GetScaledValue (platformPos);
		GetTransformedPositionAndTangent (t, out center, out tangent, out up);
		return t;
	}

	/// <summary>
	/// TransformVector applies scale, so under a scaled transform tangent and up are no longer unit
	/// length.
	/// </summary>
	void GetTransformedPositionAndTangent(float t, out Vector3 pos, out Vector3 tangent, out Vector3 up)
	{
		GetPositionAndTangent (t,out pos, out tangent, out up);
		pos = transform.TransformPoint (pos);
		tangent = transform.TransformVector (tangent);
		up = transform.TransformVector (up);
	}

	public void GetAttachTransform(out Vector3 position, out Vector3 right, out Vector3 up, out Vector3 forward){
		// End pose in local space; right is up crossed with forward.
		GetPositionAndTangent (1f, out position, out forward, out up);
		right = Vector3.Cross (up, forward);
	}

	public bool Contains(Vector3 p){
		return bounds.Contains (p);
	}

	public Vector3 GetMin(){
		// Only the z component is non-zero.
		return bounds.min * Vector3.forward;
	}

	public Vector3 GetMax(){
		return bounds.max * Vector3.forward;
	}

	protected void UpdateBounds(Vector3 min, float length){
		// Kept by SetMinMax as the interval from min.z to min.z plus length.
		Vector3 max = min + Vector3.forward * length;
		bounds.SetMinMax (min, max);
	}
}
