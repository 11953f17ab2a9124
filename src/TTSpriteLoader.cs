using UnityEngine;
using System.IO;

// Usage: Sprite sp = TTSpriteLoader.FromFile (@"d:/testimg.png"); imgMenuMap.GetComponent<UI2DSprite>().sprite2D = sp;
public static class TTSpriteLoader
{
	/// <summary>
	/// Defaults to one pixel per world unit and a centred pivot.
	/// </summary>
	public static Sprite FromFile( string filePath ) {
		return FromFile(filePath, 1, new Vector2(0.5f, 0.5f ));
	}
	
	/// <summary>
	/// Returns null when the file is missing or unreadable; callers must check before using the
	/// sprite.
	/// </summary>
	public static Sprite FromFile( string filePath, float fPixelsPerUnit, Vector2 v2Pivot ) 
	{
		Texture2D tex = LoadTexture( filePath );
		if (tex == null) return null;
		// The rect covers the whole texture, so one file becomes exactly one sprite named after
		// the file.
		Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), v2Pivot, fPixelsPerUnit );
		sp.name = Path.GetFileNameWithoutExtension(filePath);
		return sp;
	}
	
	public static Texture2D LoadTexture( string filePath ) {
		if(File.Exists(filePath)) {
			// Created at 2x2 because LoadImage resizes the texture to the image's own size; point
			// filtering keeps pixel art sharp.
			Texture2D texDynamic = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			texDynamic.filterMode = FilterMode.Point;
			// LoadImage returns false for data it cannot decode, so a bad file gives null rather
			// than an empty texture, and the unused texture is destroyed.
			bool bVal = texDynamic.LoadImage(File.ReadAllBytes(filePath), false);
			if (bVal) return texDynamic;
			Object.Destroy(texDynamic);
		}
		return null;
	}
}
