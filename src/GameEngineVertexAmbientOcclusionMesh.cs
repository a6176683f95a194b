/*
 * Gives a MeshFilter a per-object copy of its mesh carrying the vertex colours passed to
 * SetColors, and puts the original mesh back on disable. OnEnable records the shared mesh as the
 * original, and Refresh makes or reuses the copy and assigns the colours.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameEngineVertexAmbientOcclusionMesh : MonoBehaviour {
public Mesh coloredMesh;
public Mesh originalMesh;
private Color[] colors;

public GameEngineVertexAmbientOcclusionMesh(){
}
public void Refresh(bool newMesh){
 MeshFilter filter = gameObject.GetComponent<MeshFilter>();
 if (filter == null) {
  return;
 }
 // A fresh copy is made when there is none, when the field still points at the original, or when
 // newMesh asks for one.
 if(coloredMesh == originalMesh || newMesh || coloredMesh == null){ 	
 	// Only an earlier copy is destroyed; the original mesh is kept.
 	if(coloredMesh != null && coloredMesh != originalMesh) DestroyImmediate(coloredMesh);
 	coloredMesh = Instantiate(originalMesh);
 }
 filter.mesh = coloredMesh;
 coloredMesh.colors = colors;
 gameObject.GetComponent<MeshFilter>().mesh = coloredMesh;
}

public void OnDisable(){
 if(gameObject.GetComponent<MeshFilter>() == null) {
  return;
 }
 gameObject.GetComponent<MeshFilter>().mesh = originalMesh;
}

public void OnEnable() {
 MeshFilter filter = gameObject.GetComponent<MeshFilter>();
 if (filter == null) {
  return;
 }
 if(originalMesh == null){
  originalMesh = filter.sharedMesh;
 }
 if(coloredMesh != null){
  filter.mesh = coloredMesh;
 } 
}
public void SetColors(Color[] colors_) {
 colors = colors_;
}
}
