/*
 * Plays a sprite-sheet animation by setting the material's texture offset and scale every frame.
 * The cell is picked from the elapsed animTime and fps.
 */
using UnityEngine;

public class anim : MonoBehaviour {

	public int rowNumber;
	public int colNumber;
	public int colCount = 6;
	public int rowCount = 6;

	public int totalCells = 6;
	public int fps = 10;
	public int looping = 1;
	public float border;

	private Vector2 offset;
	public float animTime;

	void Update () {

		animTime += Time.deltaTime;
		SetSpriteAnimation(colCount,rowCount,rowNumber,colNumber,totalCells,fps);
	}
	
	void SetSpriteAnimation(int colCount ,int rowCount,int rowNumber,int colNumber,int totalCells,int fps)
	{
		// Example: animTime 1.25 s at 10 fps gives index 12. With 6 cells and looping 1 this wraps
		// to 0; with looping 0 it holds on cell 5.
		int index = (int)(animTime * fps);
		
		if (index >= totalCells && looping == 0) {
			index = totalCells-1;
		} else {
			index = index % totalCells;			
		}
		
		// border trims the used part of the texture before it is split into cells.
		float xs = ((1.0f-border) / colCount);
		float ys = ((1.0f-border) / rowCount);
		
		Vector2 size = new Vector2( xs, ys );		
		int u = index % colCount;
		int v = index / colCount;		
		float xo = ((u + colNumber) * size.x);
		// UV origin is bottom left, so rows are counted down from the top edge.
		float yo = 1.0f - size.y - ((v + rowNumber) * size.y);
		
		Vector2 offset = new Vector2(xo,yo);
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale  ("_MainTex", size);
	}
}
