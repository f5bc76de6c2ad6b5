/*
 * Animates a renderer's main texture through its offset: either stepping through a grid sheet of
 * spriteColumns by spriteLines cells at spriteFPS, or else showing the fixed cell showSprite, and
 * optionally adding a scroll along U or V. Awake sizes one cell as the texture scale and finds the
 * start cell, Start may swap in a per-renderer material copy and marks the scroll start, and
 * Update sums cell and scroll offsets each frame. startSprite and showSprite count cells from 1 in
 * reading order; 0 skips the lookup.
 */
using UnityEngine;

public class UtilityTextureAnimator : MonoBehaviour 
{
	private float spriteStripeHeight;
	private float spriteColumnWidth;

	private int choosenSpriteLine = 0;
	private int choosenSpriteColumn = 0;
	/// <summary>
	/// Cells advanced since the last loop restart; compared with spriteCount to end a loop.
	/// </summary>
	internal int choosenSpriteCount = 0;

	public enum ScrollingDirection{U,V};
	public ScrollingDirection scrollingDirection;

	public bool isScrolling = true;
	public bool isLooping = true;
	public float scrollSpeed = 1.0f;

	public bool isSpriting = true;
	public int spriteFPS = 14;
	public int spriteLines = 1;
	public int spriteColumns = 1;
	public int startSprite = 0;
	public int spriteCount;
	public int showSprite;

	public bool duplicateMaterial = false;

	/// <summary>
	/// Starts at -1 so the first Update always counts as a new frame index.
	/// </summary>
	private int lastCountedIndex = -1;
	private int tempStartSprite;
	private int currentSprite;
	
	private float cycleStartTime;
	
	private Vector2 tileScale;
	private float offsetU = 0.0f;
	private float offsetV = 0.0f;
	private Material animatedMaterial;

	// Use this for initialization
	void Awake () 
    {
		// Shared material: offset changes reach every renderer using it, unless Start swaps in a
		// copy.
		animatedMaterial = gameObject.renderer.sharedMaterial;
		tileScale = new Vector2(1f/spriteColumns, 1f/spriteLines);
		animatedMaterial.mainTextureScale=tileScale;


		if(spriteCount == 0){
			// Zero means the whole sheet, e.g. 3 lines by 4 columns gives 12.
			spriteCount = spriteLines*spriteColumns;
		}

		if(startSprite != 0)
		{
			tempStartSprite = startSprite;
			
			while(spriteColumns < tempStartSprite)
			{
				choosenSpriteLine++;
				tempStartSprite -= spriteColumns;
			}
			
			choosenSpriteColumn = tempStartSprite-1;
		}
	}

    void Start()
    {
		if(duplicateMaterial)
		{
			// renderer.material gives this renderer its own copy, so the scale must be set on it
			// again.
			animatedMaterial = gameObject.renderer.material;
			tileScale = new Vector2(1f/spriteColumns, 1f/spriteLines);
			animatedMaterial.mainTextureScale=tileScale;
		}

        cycleStartTime = Time.time;
    }
		
	
	public void ResetSprite()
	{
		lastCountedIndex = -1;
		choosenSpriteLine = 0;
		choosenSpriteColumn = 0;
		choosenSpriteCount = 0;
		tempStartSprite = 0;
		cycleStartTime = 0.0f;
		
		if(startSprite != 0)
		{
			tempStartSprite = startSprite;
			
			while(spriteColumns < tempStartSprite)
			{
				choosenSpriteLine++;
				tempStartSprite -= spriteColumns;
			}
			
			choosenSpriteColumn = tempStartSprite-1;
		}
	}

    // Update is called once per frame
    void Update() 
    {
		// Offsets restart from zero only when something animates; otherwise the last values stay
		// and are written again below.
		if(isSpriting || isScrolling)
		{
			offsetU = 0.0f;
			offsetV = 0.0f;
		}
		
		if(isSpriting)
		{
			// Frame index from time since level load; a change of index advances exactly one cell,
			// however many indices were skipped.
			int index = (int)(Time.timeSinceLevelLoad * spriteFPS) % (spriteColumns*spriteLines);
			if(index != lastCountedIndex)
			{
				++choosenSpriteColumn;
				++choosenSpriteCount;
				
				if(isLooping == true && choosenSpriteCount == spriteCount && spriteCount != (spriteColumns*spriteLines))
				{
					tempStartSprite = startSprite;
					choosenSpriteColumn = 0;
					choosenSpriteLine = 0;
					choosenSpriteCount = 0;
					while(spriteColumns <= tempStartSprite)
					{
						choosenSpriteLine++;
						tempStartSprite -= spriteColumns;
					}
					choosenSpriteColumn = tempStartSprite;
				}else if(isLooping == true && choosenSpriteCount == spriteCount)
					choosenSpriteCount = 0;
				
				// A column past the last wraps to the next line, and the last line wraps to the
				// first.
				if(choosenSpriteColumn == spriteColumns)
				{
					choosenSpriteColumn = 0;
					++choosenSpriteLine;
					
					if(choosenSpriteLine == spriteLines)
					{
						choosenSpriteLine = 0;
					}
				}
				
				lastCountedIndex = index;
			}
			// The first Update already advances, so the first cell drawn is one after the start
			// cell.
			offsetU += choosenSpriteColumn * tileScale.x ;
			// Lines count from the top: line 0 of 2 lines gives V offset 0.5, line 1 gives 0.
			offsetV += 1f - (choosenSpriteLine + 1) * tileScale.y;
		}else if(currentSprite != showSprite || (isScrolling && showSprite != 0))
		{
			// A scroll resets the offsets every frame, so the chosen cell is set again each frame;
			// without one, the cell set on a change stays.
			if(showSprite != 0)
			{
				choosenSpriteLine = 0;
				choosenSpriteColumn = 0;
				tempStartSprite = showSprite;
				
				while(spriteColumns < tempStartSprite)
				{
					choosenSpriteLine++;
					tempStartSprite -= spriteColumns;
				}
				
				choosenSpriteColumn = tempStartSprite-1;
			}
			
			offsetU = choosenSpriteColumn * tileScale.x ;
			offsetV = 1f - (choosenSpriteLine + 1) * tileScale.y;
			currentSprite = showSprite;
		}
		
		if(isScrolling)
		{
	        // Scrolling measures Time.time from Start, not the level time used for sprites.
	        float distance = Time.time - cycleStartTime;
	        float tempDistU = 0.0f;
			float tempDistV = 0.0f;
			
			switch(scrollingDirection)
			{
			     case ScrollingDirection.U:
					tempDistU = distance * scrollSpeed;
					// Passing ±1 clamps the shift and restarts the cycle; e.g. speed 0.5 reaches 1
					// after 2 seconds, then restarts from 0.
					if(tempDistU > 1){
						cycleStartTime = Time.time;
						tempDistU = 1;
					}else if(tempDistU < -1)
					{
						cycleStartTime = Time.time;
						tempDistU = -1;
					}
					break;
			     case ScrollingDirection.V:
					tempDistV = distance * scrollSpeed;
					if(tempDistV > 1){
						cycleStartTime = Time.time;
						tempDistV = 1;
					}else if(tempDistV < -1)
					{
						cycleStartTime = Time.time;
						tempDistV = -1;
					}
					break;
			}

			offsetU += tempDistU;
			offsetV += tempDistV;
		}

		animatedMaterial.mainTextureOffset = new Vector2(offsetU, offsetV);
    }
}
