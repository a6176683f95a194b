/*
 * Moves a GameObject as a simple particle. The constructor picks a random speed, spin and gravity
 * within the given ranges. Tick, called by the owner each frame, applies them scaled to a 60 fps
 * baseline. Once the object falls below destroyPositionY, or its scale reaches zero when
 * destroyOnZeroScale is set, the object is destroyed and NeedsDestruction reports true so the
 * owner can drop the particle.
 */
using UnityEngine;

public class GameEngineUIParticle{
private GameObject gameObject;
public float destroyPositionY = -1f;
private Vector3 speed;
private Vector3 rotation;
private float gravity;
private float scaleMod;
private Vector2 scaleChange;
public bool destroyOnZeroScale = false;

public GameEngineUIParticle(GameObject go,
   float minSpeedX,float maxSpeedX,
   float minSpeedY,float maxSpeedY,
   float minRotationX,float maxRotationX,
   float minRotationY,float maxRotationY,
   float minRotationZ,float maxRotationZ,
   float minGravity,float maxGravity,
   float scaleChangeX,float scaleChangeY
){
 gameObject = go;
 speed = new Vector3(Random.Range(minSpeedX,maxSpeedX),Random.Range(minSpeedY,maxSpeedY),0);
 rotation = new Vector3(Random.Range(minRotationX,maxRotationX),Random.Range(minRotationY,maxRotationY),Random.Range(minRotationZ,maxRotationZ)); 
 gravity = (Random.Range(minGravity,maxGravity)); 
 scaleChange = new Vector2(scaleChangeX,scaleChangeY);
}
public bool NeedsDestruction(){
 return gameObject == null;
}
public void Tick(){
 if(gameObject != null){
  Transform transform = gameObject.transform;
  if(transform.position.y < destroyPositionY){
   MonoBehaviour.Destroy(gameObject);
   gameObject = null;
  } else {
   // Gravity and speed are per-frame amounts at 60 fps; at 30 fps (deltaTime 0.033) a speed of 2
   // moves about 4 units per Tick.
   speed.y += (gravity * 60) * Time.deltaTime;
   Vector3 position = transform.position;
   position += speed *  60 * Time.deltaTime;
   transform.position = position;
   // Rotation is not multiplied by deltaTime, so the spin rate follows the frame rate.
   transform.Rotate(rotation); 
   Vector3 scale = transform.localScale;
   scale.x += scaleChange.x * 60 * Time.deltaTime;
   scale.y += scaleChange.y * 60 * Time.deltaTime;

   // The check comes before the scale is written back, so a zero or negative scale is never
   // applied to the transform.
   if(destroyOnZeroScale){
    if(scale.x <= 0 || scale.y <= 0){
     MonoBehaviour.Destroy(gameObject);
     gameObject = null;
     return;
    }
   }  

   transform.localScale = scale;
  }
 }  
}
}
