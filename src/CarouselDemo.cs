/*
 * Fills a CarouselController with demo items from textures, resource files and atlas sprites, then
 * sets its visible count, Y tilt and spacing from three sliders every frame.
 */
using UnityEngine;

public class CarouselDemo : MonoBehaviour 
{
	public CarouselController CarouselScript;
	public UISlider VisibleSlider;
	public UISlider SpacingSlider;
	public UISlider RotationSlider;
	
	public Texture2D[] DemoTextures;
	public string[] ResourceFileNames;
	public UIAtlas TestAtlas;
	public string[] AtlasSpriteNames;
	// Use this for initialization
	void Start () 
	{
		for(int i=0; i < DemoTextures.Length; i++)
		{
			CarouselScript.AddTexture(DemoTextures[i]);
		}
		
		for(int i=0; i < ResourceFileNames.Length; i++)
		{
			CarouselScript.AddResource(ResourceFileNames[i]);
		}
		
		for(int i=0; i < AtlasSpriteNames.Length; i++)
		{
			CarouselScript.AddSprite(AtlasSpriteNames[i], TestAtlas);
		}
	}
	
	void Update () 
	{
		// sliderValue runs from 0 to 1, so with 5 steps a value of 0.5 gives 2.5, which truncates
		// to 2. A result of 0 is raised to 1 by the controller.
		CarouselScript.VisibleObjects = (int)(VisibleSlider.numberOfSteps * VisibleSlider.sliderValue);
		CarouselScript.RotationY = Mathf.Lerp(-90, 90, RotationSlider.sliderValue);
		CarouselScript.Spacing = Mathf.Lerp(-50, 300, SpacingSlider.sliderValue);
	}
		
	
	
}
