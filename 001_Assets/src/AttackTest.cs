/*
 * Builds visual markers for attack hit areas. testMake looks up each group element's hit area by
 * number and passes it to createHitAreaDrawer, which picks a prefab by shape type and sizes it.
 * The private helpers reshape instanced cylinder and capsule meshes so they lie along z. Two
 * static helpers convert between spherical and Cartesian coordinates.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackTest : MonoBehaviour {

	public GameObject prefabSphere;
	public GameObject prefabCapsule;
	public GameObject prefabCylinder;
	public GameObject prefabCone;
	public GameObject prefabBlueSphere;
	[HideInInspector]
	public bool blueVisible = false;
	
	/// <summary>
	/// Disabling the component only stops Unity's frame callbacks; the public methods still work
	/// when called directly.
	/// </summary>
	void Awake() {
		this.enabled = false;
	}

	public List<GameObject> testMake(AttackCollisionGroupData attackCollisionGroupData,AttackCollisionData attackCollisionData,AttackCollisionGroupElement[] acge){
		List<GameObject> gameObjectList = new List<GameObject> ();

		// The output keeps acge's order, and each marker starts inactive, children included.
		for (int j = 0; j < acge.Length; ++j) {
			GameObject hitArea = createHitAreaDrawer(attackCollisionData.find(acge[j].hit_area_no));
			CommonUtilBase.SetActiveRecursively(hitArea,false);
			gameObjectList.Add(hitArea);
		}

		return gameObjectList;
	}

	/// <summary>
	/// theta turns in the xz-plane from +x toward +z, and phi lifts toward +y; length 2, theta 0,
	/// phi 0 gives (2, 0, 0).
	/// </summary>
	public static Vector3 polarCoord2cartesianCoord(float length,float theta,float phi){
		Vector3 ret = new Vector3 ();
		ret.x = length * Mathf.Cos (theta) * Mathf.Cos (phi);
		ret.y = length * Mathf.Sin (phi);
		ret.z = length * Mathf.Sin (theta) * Mathf.Cos (phi);
		
		return ret;
	}

	/// <summary>
	/// Returns (length, theta, phi) packed in x, y, z, so (0, 0, 3) gives (3, π/2, 0); at the
	/// origin y / 0 makes phi NaN.
	/// </summary>
	public static Vector3 cartesianCoord2polarCoord(float x,float y,float z){
		Vector3 ret = new Vector3 ();
		ret.x = Mathf.Sqrt (x * x + y * y + z * z);
		ret.y = Mathf.Atan2 (z, x);
		ret.z = Mathf.Asin (y / ret.x);
		
		return ret;

	}

	/// <summary>
	/// Returns null for unmatched shape types. The second cylinder form scales z by length because
	/// createHitCylinder turns the mesh axis onto z.
	/// </summary>
	public GameObject createHitAreaDrawer(AttackCollisionElement ace) {
		GameObject attackedHitArea = null;
		switch (ace.shape_type) {
		case AttackCollisionElement.SHAPE_TYPE_SPHERE:{	// 球
				attackedHitArea = Instantiate(prefabSphere);
				attackedHitArea.transform.localScale *= ace.shape_radius * 2;
			}
			break;
		case AttackCollisionElement.SHAPE_TYPE_CYLINDER:	// カプセル
			attackedHitArea = createHitCapsule(ace.shape_radius,ace.shape_length);
			break;
		case AttackCollisionElement.SHAPE_TYPE_CYLINDER_2:{	// 円柱
				attackedHitArea = createHitCylinder(); 
				Vector3 planeScale = attackedHitArea.transform.localScale;
				planeScale.x *= ace.shape_radius * 2;
				planeScale.y *= ace.shape_radius * 2;
				planeScale.z *= ace.shape_length;
				attackedHitArea.transform.localScale = planeScale;
			}
			break;
		case AttackCollisionElement.SHAPE_TYPE_CONE:{	// 円弧
			attackedHitArea = Instantiate(prefabCone);
			HitCone c = attackedHitArea.GetComponent<HitCone>();
			c.createRenderer(Vector3.zero ,ace.shape_length,ace.shape_center_angle);
		}
		break;
		default: {
			} break;
		}
		return attackedHitArea;
	}

	/// <summary>
	/// Differs from the overload above only in that adjust scales the sphere; the other shapes
	/// ignore it.
	/// </summary>
	public GameObject createHitAreaDrawer(AttackCollisionElement ace,float adjust) {
		GameObject attackedHitArea = null;
		switch (ace.shape_type) {
		case AttackCollisionElement.SHAPE_TYPE_SPHERE:{	// 球
			attackedHitArea = Instantiate(prefabSphere);
			attackedHitArea.transform.localScale *= ace.shape_radius * 2 * adjust;
		}
		break;
		case AttackCollisionElement.SHAPE_TYPE_CYLINDER:	// カプセル
			attackedHitArea = createHitCapsule(ace.shape_radius,ace.shape_length);
			break;
		case AttackCollisionElement.SHAPE_TYPE_CYLINDER_2:{	// 円柱
			attackedHitArea = createHitCylinder(); 
			Vector3 planeScale = attackedHitArea.transform.localScale;
			planeScale.x *= ace.shape_radius * 2;
			planeScale.y *= ace.shape_radius * 2;
			planeScale.z *= ace.shape_length;
			attackedHitArea.transform.localScale = planeScale;
		}
		break;
		case AttackCollisionElement.SHAPE_TYPE_CONE:{	// 円弧
			attackedHitArea = Instantiate(prefabCone);
			HitCone c = attackedHitArea.GetComponent<HitCone>();
			c.createRenderer(Vector3.zero,ace.shape_length,ace.shape_center_angle);
		}
		break;
		default: {
		} break;
		}
		return attackedHitArea;
	}

	//メッシュ作る
	private GameObject createHitCylinder() {
		Matrix4x4 matT = Matrix4x4.identity;
		matT.SetTRS(new Vector3(0,0,0),Quaternion.Euler(new Vector3(90,0,0)),new Vector3(1,1,1));
		
		GameObject inst = Instantiate(prefabCylinder);
		MeshFilter meshFilter = inst.GetComponent<MeshFilter>();
		// Reading mesh gives this instance its own copy, so the prefab's shared mesh stays
		// untouched.
		Mesh mesh = meshFilter.mesh;
		Vector3[] vertices = mesh.vertices;
		for (int i = 0; i < vertices.Length; i++) {
			// Halving then adding 0.5 maps y from -1..1 onto 0..1. The 90° x rotation then turns
			// +y into +z, and RecalculateBounds below refreshes the bounds for the moved vertices.
			vertices[i].y *= 0.5f;
			vertices[i].y +=  0.5f;
			vertices[i] = matT.MultiplyVector(vertices[i]);
		}
		mesh.vertices = vertices;
		mesh.RecalculateBounds();
		
		return inst;
	}
	
	private GameObject createHitCapsule(float shape_radius ,float shape_length){
		
		Matrix4x4 matT = Matrix4x4.identity;
		matT.SetTRS(new Vector3(0,0,0),Quaternion.Euler(new Vector3(90,0,0)),new Vector3(1,1,1));
		
		GameObject inst = Instantiate(prefabCapsule);
		// After scaling by the diameter, each half moves toward the middle by cap_size, and the
		// upper half then rises by shape_length - 1. With radius 1 and length 3, a vertex at y = 1
		// goes to 2, then 1.5, then 3.5, then 4.0 after the 0.5 shift, ending at z = 4.
		float cap_size = shape_radius - 0.5f;
		MeshFilter meshFilter = inst.GetComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;
		Vector3[] vertices = mesh.vertices;
		for (int i = 0; i < vertices.Length; i++) {
			vertices[i] *= shape_radius * 2;
			if (vertices[i].y > 0) {
				vertices[i].y -=  cap_size;
			}
			else if (vertices[i].y < 0) {
				vertices[i].y +=  cap_size;
			}
			if (vertices[i].y > 0) {
				vertices[i].y += shape_length - 1;
			}
			vertices[i].y +=  0.5f;
			vertices[i] = matT.MultiplyVector(vertices[i]);
		}
		mesh.vertices = vertices;
		mesh.RecalculateBounds();
		return inst;
	}
}
