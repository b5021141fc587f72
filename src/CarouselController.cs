/*
 * Lays out a row of reused child billboards under a draggable NGUI panel, so that a finite item
 * list seems to scroll without end, and shapes each child by its distance from the panel centre.
 * Start sizes the children, places them one GridSize.x apart and fills them from SpriteList
 * through GetNextItem. Each frame, LateUpdate restores their base positions, moves a child that
 * has left the clip area to the far end with the next or previous item, and then applies scale,
 * alpha, tilt and spacing. SpriteIndex is a shared cursor, so it is reloaded from a neighbour's
 * CarouselData before each step. A finished drag calls Recenter, and SetFocus springs a chosen
 * child to the middle.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CarouselController : MonoBehaviour  {
	public UIDraggablePanel CarouselPanel;
	private UIPanel MyPanel;
	
	/// <summary>
	/// The child last chosen by Recenter or SetFocus; CarouselData compares a tapped child's name
	/// against it to decide whether the tap opens the item.
	/// </summary>
	public GameObject mCenteredObject;
	/// <summary>
	/// Handed to every SpringPanel started here, so it runs when a recentring spring finishes.
	/// </summary>
	public SpringPanel.OnFinished onFinished;
	public Vector2 GridSize;
	public float Spacing;
	private float PreviousSpacing;

	/// <summary>
	/// Both curves take the normalised distance from centre, which is 0 at the centre and 1 at the
	/// clip edge, and return the blend between full and zero alpha, or between ScaleMax and
	/// ScaleMin.
	/// </summary>
	public AnimationCurve AlphaDropOff;
	public AnimationCurve ScaleDropoff;
	
	private float LastX;
	
	public int VisibleObjects = 5;
	public float springStrength = 8f;
	
	[Range(1, 2)]
	public float ScaleMax = 1.5f;
	[Range(.5f, 1)]
	public float ScaleMin = .75f;
	[Range(-90, 90)]
	public float RotationY = 45f;
	[Range(-20, 20)]
	public float RotationZ = -5f;
	
	/// <summary>
	/// Billboards and BillboardPos are parallel lists in left-to-right order: BillboardPos[i] is
	/// the undecorated base position of Billboards[i], so every insert or removal must touch both.
	/// </summary>
	private List<GameObject> Billboards = new List<GameObject>();
	private List<Vector3> BillboardPos = new List<Vector3>();
	
	public List<CarouselItem> SpriteList = new List<CarouselItem>();
	/// <summary>
	/// Cursor into SpriteList; -1 makes the next GetNextItem return index 0.
	/// </summary>
	public int SpriteIndex = -1;
	

	void OnDragFinished()
	{
		if(enabled)
		{
			Recenter();
		}
	}

	void Awake()
	{
		// Every drag release then snaps an item to the centre.
		CarouselPanel.onDragFinished = OnDragFinished;
		MyPanel = CarouselPanel.GetComponent<UIPanel>();
	}

	void Start()
	{
		// Clamped to at least 1 so the clip width set below is never zero.
		if(VisibleObjects <= 0)
		{
			VisibleObjects = 1;
		}
		
		Vector4 theRange = MyPanel.clipRange;
		theRange.w = GridSize.y + 10;
		// The clip width spans VisibleObjects cells; for example, GridSize.x 200 and 5 objects
		// give a width of 1000.
		theRange.z = GridSize.x * VisibleObjects;
		MyPanel.clipRange = theRange;
		
		PreviousSpacing = Spacing;
		
		
		Billboards.Clear();
		foreach(Transform child in transform)
		{
			// Each child is set to the grid cell size, which LateUpdate later multiplies by a
			// scale factor.
			child.transform.localScale = new Vector3(GridSize.x, GridSize.y, 1);
			Billboards.Add(child.gameObject);
		}
		
		int index = 0;
		BillboardPos.Clear();
		foreach(GameObject go in Billboards)
		{
			// With GridSize.x 200 and four children, the base positions are x = 0, 200, 400 and
			// 600.
			Vector3 pos = new Vector3(index*GridSize.x, 0, 0);
			BillboardPos.Add(pos);
			go.transform.localPosition = pos;
			index++;
		}
		

		// The reset gives the first child item 0. Later children take the following items,
		// wrapping around if there are more children than items.
		SpriteIndex = -1;
		for(int i=0; i < Billboards.Count; i++)
		{
			CarouselItem theCarData = GetNextItem();

			// The item index is stored on the child so that recycling in LateUpdate can continue
			// the sequence from a neighbour; SpriteList must hold at least one item here, because
			// the returned item is dereferenced.
			Billboards[i].GetComponent<CarouselData>().MySpriteIndex = SpriteIndex;
			switch(theCarData.MyType)
			{
			// Each child has both a Sprite child and a Texture child; only the one that matches
			// the item type stays active.
			case CarouselItemType.texture:
				Billboards[i].transform.Find("Sprite").gameObject.SetActive(false);
				Billboards[i].transform.Find("Texture").gameObject.SetActive(true);
				Billboards[i].transform.Find("Texture").GetComponent<UITexture>().mainTexture = theCarData.MyTexture;
				break;
				
			default:
				Billboards[i].transform.Find("Sprite").gameObject.SetActive(true);
				Billboards[i].transform.Find("Texture").gameObject.SetActive(false);
				Billboards[i].transform.Find("Sprite").GetComponent<UISprite>().atlas = theCarData.MyAtlas;
				Billboards[i].transform.Find("Sprite").GetComponent<UISprite>().spriteName = theCarData.MySpriteName;
				break;
			}
		}
	}
	
	
	// Add a single texture
	public void AddTexture(Texture2D tex)
	{
		CarouselItem NewData = new CarouselItem();
		NewData.MyType = CarouselItemType.texture;
		NewData.MyTexture = tex;
		SpriteList.Add(NewData);
	}
	// Add a single texture from a file in the resources folder
	public void AddResource(string fileName)
	{
		CarouselItem NewData = new CarouselItem();
		NewData.MyType = CarouselItemType.texture;
		NewData.MyTexture = Resources.Load(fileName) as Texture2D;
		SpriteList.Add(NewData);
	}
	// Add a sprite based on sprite name and the atlast it's from
	public void AddSprite(string spriteName, UIAtlas atlas)
	{
		CarouselItem NewData = new CarouselItem();
		NewData.MyType = CarouselItemType.sprite;
		NewData.MySpriteName = spriteName;
		NewData.MyAtlas = atlas;
		SpriteList.Add(NewData);
	}
	
	/// <summary>
	/// Advances SpriteIndex with wrap-around; with 3 items, index 2 becomes 0. On an empty list it
	/// returns null and leaves the cursor unchanged.
	/// </summary>
	public CarouselItem GetNextItem()
	{
		if(SpriteList.Count <= 0)
		{
			return null;
		}
		
		SpriteIndex++;
		if(SpriteIndex >= SpriteList.Count)
		{
			SpriteIndex = 0;
		}
		return SpriteList[SpriteIndex];
	}
	public CarouselItem GetPrevItem()
	{
		if(SpriteList.Count <= 0)
		{
			return null;
		}
		
		// Steps back with wrap-around: index 0 becomes Count-1, and so does the initial -1.
		SpriteIndex--;
		if(SpriteIndex < 0)
		{
			SpriteIndex = SpriteList.Count-1;
		}
		return SpriteList[SpriteIndex];
	}

	void Update ()
	{
		if(VisibleObjects <= 0)
		{
			VisibleObjects = 1;
		}
		
		// Update Clip Range if needed
		if(MyPanel.clipRange.z != (GridSize.x * VisibleObjects))
		{
			Vector4 theRange = MyPanel.clipRange;
			theRange.w = GridSize.y + 10;
			theRange.z = GridSize.x * VisibleObjects;
			MyPanel.clipRange = theRange;
		}
	}
	
	void LateUpdate()
	{
		Vector4 thepanelrange = CarouselPanel.panel.clipRange;
		bool PanelDirection = (LastX < thepanelrange.x) ? true : false;
		
		int i;
		
		for(i=0; i < Billboards.Count; i++)
		{
			// Base positions are restored first because the final loop adds spacing and depth
			// offsets every frame; without this reset the offsets would pile up.
			Billboards[i].transform.localPosition = BillboardPos[i];
		}
		
		
		/*-------------------------------------
		 * Check left most object
		 * ----------------------------------*/
		if(Billboards[0].transform.localPosition.x < (thepanelrange.x - thepanelrange.z))
		{
			// This object is hidden so let's Move it to the right
			GameObject theObj = Billboards[0];
			// The leftmost child lies more than a full clip width left of centre, so it moves one
			// cell past the rightmost child. At most one child is recycled on each side per frame.
			Billboards.RemoveAt(0);
			BillboardPos.RemoveAt(0);
			Vector3 newpos = Billboards[Billboards.Count-1].transform.localPosition + new Vector3(GridSize.x, 0, 0);
			theObj.transform.localPosition = newpos;
			// Loading the cursor from the current rightmost child makes GetNextItem return the
			// item that follows it, which keeps the order continuous.
			SpriteIndex = Billboards[Billboards.Count-1].GetComponent<CarouselData>().MySpriteIndex;
			CarouselItem theCarData = GetNextItem();
			theObj.GetComponent<CarouselData>().MySpriteIndex = SpriteIndex;
			switch(theCarData.MyType)
			{
			case CarouselItemType.texture:
				theObj.transform.Find("Sprite").gameObject.SetActive(false);
				theObj.transform.Find("Texture").gameObject.SetActive(true);
				theObj.transform.Find("Texture").GetComponent<UITexture>().mainTexture = theCarData.MyTexture;
				break;
				
			default:
				theObj.transform.Find("Sprite").gameObject.SetActive(true);
				theObj.transform.Find("Texture").gameObject.SetActive(false);
				theObj.transform.Find("Sprite").GetComponent<UISprite>().atlas = theCarData.MyAtlas;
				theObj.transform.Find("Sprite").GetComponent<UISprite>().spriteName = theCarData.MySpriteName;
				break;
			}
			Billboards.Add(theObj);
			BillboardPos.Add(newpos);
		}
		
		
		// Mirror case: a child more than a full clip width right of centre moves one cell before
		// the leftmost child and takes the item that precedes that child's item.
		if(Billboards[Billboards.Count-1].transform.localPosition.x > (thepanelrange.x + thepanelrange.z))
		{
			// This object is hidden so let's Move it to the left
			GameObject theObj = Billboards[Billboards.Count-1];
			Billboards.RemoveAt(Billboards.Count-1);
			BillboardPos.RemoveAt(BillboardPos.Count-1);
			Vector3 newpos = Billboards[0].transform.localPosition - new Vector3(GridSize.x, 0, 0);
			theObj.transform.localPosition = newpos;
			SpriteIndex = Billboards[0].GetComponent<CarouselData>().MySpriteIndex;
			CarouselItem theCarData = GetPrevItem();
			theObj.GetComponent<CarouselData>().MySpriteIndex = SpriteIndex;
			switch(theCarData.MyType)
			{
			case CarouselItemType.texture:
				theObj.transform.Find("Sprite").gameObject.SetActive(false);
				theObj.transform.Find("Texture").gameObject.SetActive(true);
				theObj.transform.Find("Texture").GetComponent<UITexture>().mainTexture = theCarData.MyTexture;
				break;
				
			default:
				theObj.transform.Find("Sprite").gameObject.SetActive(true);
				theObj.transform.Find("Texture").gameObject.SetActive(false);
				theObj.transform.Find("Sprite").GetComponent<UISprite>().atlas = theCarData.MyAtlas;
				theObj.transform.Find("Sprite").GetComponent<UISprite>().spriteName = theCarData.MySpriteName;
				break;
			}
			Billboards.Insert(0, theObj);
			BillboardPos.Insert(0, newpos);
			
		}
		
		
		for(i=0; i < Billboards.Count; i++)
		{
			GameObject thegm = Billboards[i];
			
			float LeftSide = thepanelrange.x - (thepanelrange.z*.5f);
			float RightSide = thepanelrange.x + (thepanelrange.z*.5f);
			float MiddlePos = thepanelrange.x;
			
			// Normalised distance: 0 at the centre, 1 at the clip edge and above 1 beyond it. With
			// a clip width of 1000, a child 250 from centre gets 0.5.
			float lerp = Mathf.Abs(MiddlePos - thegm.transform.localPosition.x)/(thepanelrange.z*.5f);
			
			// Mathf.Lerp clamps its factor to 0..1, so the scale always stays between ScaleMax and
			// ScaleMin whatever the curve returns.
			float NewScale = Mathf.Lerp(ScaleMax, ScaleMin, ScaleDropoff.Evaluate(lerp));
			thegm.transform.localScale = new Vector3(GridSize.x, GridSize.y, 1)*NewScale;
			// This per-item fade works only because each child has its own UIPanel.
			thegm.GetComponent<UIPanel>().alpha = Mathf.Lerp(1, 0, AlphaDropOff.Evaluate(lerp));
			
			
			float RotY = 0;
			float RotZ = 0;
			// Children right of centre tilt the opposite way from those on the left, which bends
			// the row symmetrically.
			RotY = (Billboards[i].transform.localPosition.x > thepanelrange.x) ? -RotationY : RotationY;
			RotZ = (Billboards[i].transform.localPosition.x > thepanelrange.x) ? -RotationZ : RotationZ;
			// Vector3.Lerp also clamps, so the tilt reaches its full angle at the clip edge and
			// stays there.
			Vector3 RotAmount = Vector3.Lerp(Vector3.zero, new Vector3(0, RotY, RotZ), lerp);
			thegm.transform.localRotation = Quaternion.Euler(RotAmount);
			
			
			float newSpacing = Mathf.Lerp(0, Spacing, lerp);
			// The more a child is turned about Y, the more of a cell plus spacing is taken back.
			// With Spacing 100, GridSize.x 200, RotationY 45 and lerp 1, offset is 150 and the
			// shift is -50, pulling the child 50 toward the centre.
			float offset = Mathf.Lerp(0, GridSize.x+newSpacing, Mathf.Abs((RotAmount.y/90)));
			newSpacing = newSpacing - offset;
			// The sign flip makes the shift point away from centre on both sides, or toward it
			// when the shift is negative.
			newSpacing = (thegm.transform.localPosition.x > thepanelrange.x) ? newSpacing : -newSpacing;
			
			// Outer children are pushed back by up to 1 unit in z.
			float zShift = Mathf.Lerp(0, 1, lerp);
			thegm.transform.localPosition += new Vector3(newSpacing, 0, zShift);
		}
		
		LastX = thepanelrange.x;
	}
	
	
	/// <summary>
	/// Springs the panel so that obj lines up with the clip centre; obj becomes the centred object
	/// at once, before the spring finishes.
	/// </summary>
	public void SetFocus(GameObject obj)
	{
		if(obj != null)
		{
			mCenteredObject = obj;
			
			// Figure out where the camera view is (half of the visable box)
			Vector4 panelrange = CarouselPanel.panel.clipRange;
			Transform pat = CarouselPanel.panel.cachedTransform;
			Vector3 panelpos = pat.localPosition;
			// The clip centre is offset from the panel's own position, so the two are added before
			// the result is converted to world space through the parent.
			panelpos.x += panelrange.x;
			panelpos.y += panelrange.y;
			
			panelpos = pat.parent.TransformPoint(panelpos);
			
			// Where is the object now
			Vector3 vector1 = pat.InverseTransformPoint(obj.transform.position);
			Vector3 vector2 = pat.InverseTransformPoint(panelpos);
			
			// Both points are in panel-local space, so moving the panel by minus this difference
			// brings the object to the centre.
			Vector3 Difference = vector1 - vector2;
			
			// Axes the draggable panel cannot move along (scale 0) are left unchanged.
			if(CarouselPanel.scale.x == 0)
			{
				Difference.x = 0;
			}
			if(CarouselPanel.scale.y == 0)
			{
				Difference.y = 0;
			}
			if(CarouselPanel.scale.z == 0)
			{
				Difference.z = 0;
			}
			
			SpringPanel sp = SpringPanel.Begin(CarouselPanel.gameObject, pat.localPosition - Difference, springStrength);
			sp.onFinished = onFinished;
		}
	}
	
	
	public void Recenter()
	{
		if (CarouselPanel.panel == null) return;
		
		// Figure out where the camera view is (half of the visable box)
		Vector4 panelrange = CarouselPanel.panel.clipRange;
		Transform pat = CarouselPanel.panel.cachedTransform;
		Vector3 panelpos = pat.localPosition;
		panelpos.x += panelrange.x;
		panelpos.y += panelrange.y;
		
		panelpos = pat.parent.TransformPoint(panelpos);
		
		// Momentum
		Vector3 MomentumAmount = panelpos - CarouselPanel.currentMomentum * (CarouselPanel.momentumAmount * 0.1f);
		CarouselPanel.currentMomentum = Vector3.zero;
		
		
		// Find item nearest to center of panel
		float min = float.MaxValue;
		Transform closestTransform = null;

		Transform thet = transform;
		for (int i = 0, imax = thet.childCount; i < imax; ++i)
		{
			Transform t = thet.GetChild(i);
			// Squared distance keeps the same ordering without a square root; on a tie, the
			// earlier child wins.
			float sqrDist = Vector3.SqrMagnitude(t.position - MomentumAmount);

			if (sqrDist < min)
			{
				min = sqrDist;
				closestTransform = t;
			}
		}

		if (closestTransform != null)
		{
			mCenteredObject = closestTransform.gameObject;
			
			// Where is the object now
			
			Vector3 vector1 = pat.InverseTransformPoint(closestTransform.position);
			// The difference is measured to the real centre, not the momentum-adjusted point, so
			// the chosen child ends exactly in the middle.
			Vector3 vector2 = pat.InverseTransformPoint(panelpos);
			
			Vector3 Difference = vector1 - vector2;
			
			if(CarouselPanel.scale.x == 0)
			{
				Difference.x = 0;
			}
			if(CarouselPanel.scale.y == 0)
			{
				Difference.y = 0;
			}
			if(CarouselPanel.scale.z == 0)
			{
				Difference.z = 0;
			}
			
			SpringPanel sp2 = SpringPanel.Begin(CarouselPanel.gameObject, pat.localPosition - Difference, springStrength);
			sp2.onFinished = onFinished;
		}
		else
			mCenteredObject = null;
	}
	
}
