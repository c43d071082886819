// Stand-in for the Unity engine's value types and images: Vector2, Vector3, Quaternion, Rect, Color,
// Texture, Texture2D (decoded and encoded through StbImageSharp and StbImageWriteSharp), Sprite,
// ScreenCapture (a blank screen-sized texture: nothing is rendered here).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public override string ToString () {
			// Plain float formatting, unlike Unity, which rounds to a fixed number of decimals.
			return "(" + x + ", " + y + ")";
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero {
			get { return new Vector3 (0, 0, 0); }
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public static Quaternion identity {
			get { return new Quaternion { w = 1 }; }
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains (Vector2 point) {
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}

		public override string ToString () {
			return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")";
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white {
			get { return new Color (1, 1, 1, 1); }
		}

		public override string ToString () {
			// Plain float formatting, where Unity prints three decimals, as RGBA(1.000, 0.600,
			// 0.000, 1.000).
			return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
		}
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {

		readonly byte[] pixels;

		public Texture2D (int width, int height) : this (width, height, new byte [width * height * 4]) {
		}

		Texture2D (int width, int height, byte[] pixels) {
			this.width = width;
			this.height = height;
			this.pixels = pixels;
		}

		/// <summary>The image in data, or null when data holds no image.</summary>
		internal static Texture2D Decode (byte[] data) {
			try {
				ImageResult image = ImageResult.FromMemory (data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
				return new Texture2D (image.Width, image.Height, image.Data);
			} catch (Exception) {
				return null;
			}
		}

		public byte[] EncodeToPNG () {
			MemoryStream png = new MemoryStream ();
			new ImageWriter ().WritePng (pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
			return png.ToArray ();
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) {
			// The pivot is dropped, unlike Unity, where the sprite keeps it.
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public static class ScreenCapture {
		public static Texture2D Capture () {
			return new Texture2D (Screen.width, Screen.height);
		}
	}
}
