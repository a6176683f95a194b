/*
 * Animates one UI glitter flake. Activate places it at a random x on the row actY and picks its
 * colour, spin, speeds and size. Update then moves it down and sideways, spins it, and makes its
 * height flutter between baseScale and 0.05. On reaching deactivationY the object is set inactive
 * rather than destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Glitter : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
	
	private float deactivationY = 0;
	private float sideX = 0;
	
	private float fallSpeed = 0;
	private float sideSpeed = 0;

	private float rotationChange = 0;
	
	private float baseScale = 1;
	private float scaleSpeed = 1;
    private ScaleMode scaleMode = ScaleMode.Shrink;

    private enum ScaleMode
    {
        Grow,
        Shrink
    }

    void Start()
    {
    }
    
    void Update()
    {
		//Position calcs
		Vector3 position = transform.position;
		// fallSpeed is negative, so y only decreases until it reaches this line.
		if(position.y <= deactivationY){
			Deactivate();
        } else {
            position.y += fallSpeed * Time.deltaTime;
            position.x += sideSpeed * Time.deltaTime;
            transform.position = position;
			transform.Rotate(new Vector3(0, 0, rotationChange * Time.deltaTime));
			
			Vector3 scale = transform.localScale;
			switch(scaleMode)
			{
				case ScaleMode.Grow:
					// scaleSpeed is added once per frame without deltaTime, so the flutter rate
					// depends on the frame rate.
					scale.y += scaleSpeed;
					// On overshoot the scale is not applied that frame; only the mode flips, and
					// shrinking starts on the next frame.
					if(scale.y > baseScale){
						scaleMode = ScaleMode.Shrink;
                    } else {
						transform.localScale = scale;
                    }break;
				case ScaleMode.Shrink:
					scale.y -= scaleSpeed;
					if(scale.y < 0.05){
						scaleMode = ScaleMode.Grow;
                    } else {
						transform.localScale = scale;
                    }break;
			}
        }    
    }

    //Called when the glitter should start falling
    public void Activate(float minX, float maxX, float actY, float deacY)
    {
        //Set Position
		float setX = Random.Range(minX, maxX);
		transform.position = new Vector3(setX, actY);
		
		//Set Colour
		Image image = GetComponent<Image>();
		// The integer overload excludes the maximum, giving 0, 1 or 2, one per colour case.
		int chooseColour = Random.Range(0, 3);
		switch(chooseColour){
            case 0: image.color = new Color32(255, 0, 0, 222); break;
            case 1: image.color = new Color32(50, 50, 255, 222); break;
            case 2: image.color = new Color32(255, 255, 255, 222); break;
        }
		
		//Calculate scale difference
		float scaleDif = GameEngineMath.ScaleValueWithSource(actY, 320,640f,0.5f, 1f);

		//Set rotational speed
        rotationChange = (Random.Range(-60, 60));

		//Set side and vertical speed
		fallSpeed = (Random.Range(-220f, -170f) * scaleDif);
        
        sideSpeed = (Random.Range(-100f, 100f) * scaleDif);
		
		//Set base scale and scale speed
		baseScale = (Random.Range(0.7f, 1f));
		transform.localScale = new Vector3(baseScale, baseScale, baseScale);
        scaleMode = ScaleMode.Shrink;
		// 6 to 11 times 0.02 gives a height change of 0.12 to 0.22 per frame.
		scaleSpeed = Random.Range(6f,11f) * 0.02f;

		//Set deactivation position
		deactivationY = deacY;
		
		//Set deactivation side position
		sideX = maxX;
    }

    //Called when the glitter has exited the canvas
    void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
