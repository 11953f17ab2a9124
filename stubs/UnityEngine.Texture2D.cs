// Stand-in for UnityEngine's Texture2D and Sprite (the engine's textures): pixels kept in memory,
// PNG/JPEG decoding and PNG encoding handed on to SixLabors.ImageSharp. There is no renderer, so
// the "screen" that ReadPixels reads is blank (black).
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32, RGB24 }

	public enum FilterMode { Point }

	public class Texture2D : Object
	{
		// Row by row from the top, as ImageSharp holds them.
		Rgba32[] pixels;
		TextureFormat format;

		public int width { get; private set; }
		public int height { get; private set; }
		public FilterMode filterMode;

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			format = textureFormat;
			Resize(width, height);
		}

		void Resize(int w, int h)
		{
			width = Math.Max(w, 0);
			height = Math.Max(h, 0);
			pixels = new Rgba32[width * height];
			if (format == TextureFormat.RGB24)
				for (int i = 0; i < pixels.Length; i++)
					pixels[i].A = 255;
		}

		/// <summary>Decodes image file data; false (and the texture unchanged) when it can't.</summary>
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			if (data == null || data.Length == 0)
				return false;
			Image<Rgba32> image;
			try
			{
				image = Image.Load<Rgba32>(data);
			}
			catch (Exception)
			{
				return false;
			}
			using (image)
			{
				Resize(image.Width, image.Height);
				image.CopyPixelDataTo(pixels);
			}
			return true;
		}

		/// <summary>Copies a block of the screen into the texture; the screen is blank, so black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)source.width;
			int h = (int)source.height;
			for (int y = Math.Max(destY, 0); y < Math.Min(destY + h, height); y++)
				for (int x = Math.Max(destX, 0); x < Math.Min(destX + w, width); x++)
					pixels[y * width + x] = new Rgba32(0, 0, 0, 255);
		}

		/// <summary>Uploads to the graphics card in the engine; nothing to do without one.</summary>
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			using (Image<Rgba32> image = Image.LoadPixelData<Rgba32>(pixels, width, height))
			using (var stream = new MemoryStream())
			{
				var encoder = new PngEncoder
				{
					ColorType = format == TextureFormat.RGB24 ? PngColorType.Rgb : PngColorType.RgbWithAlpha,
				};
				image.SaveAsPng(stream, encoder);
				return stream.ToArray();
			}
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite
			{
				texture = texture,
				rect = rect,
				pixelsPerUnit = pixelsPerUnit,
			};
		}
	}
}
