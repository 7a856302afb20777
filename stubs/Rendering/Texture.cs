// Stand-in for Unity's Texture2D, RenderTexture and Rect: textures know their size; no pixels are
// drawn, so a texture read from the screen stays black, and EncodeToPNG writes it as a real PNG.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		/// <summary>
		/// The depth argument is ignored here.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// The format and mip-chain arguments are ignored here, while Unity uses them for the
		/// texture's pixel layout.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }

		// there are no drawn pixels to read
		public void ReadPixels(Rect source, int destX, int destY) { }

		public byte[] EncodeToPNG()
		{
			MemoryStream tRows = new MemoryStream();
			using (ZLibStream tZip = new ZLibStream(tRows, CompressionLevel.Fastest, true))
			{
				byte[] tRow = new byte[1 + 3 * width];
				for (int y = 0; y < height; y++)
				{
					tZip.Write(tRow, 0, tRow.Length);
				}
			}
			byte[] tHeader = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(tHeader, width);
			BinaryPrimitives.WriteInt32BigEndian(tHeader.AsSpan(4), height);
			tHeader[8] = 8;
			tHeader[9] = 2;
			MemoryStream tPng = new MemoryStream();
			tPng.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			WriteChunk(tPng, "IHDR", tHeader);
			WriteChunk(tPng, "IDAT", tRows.ToArray());
			WriteChunk(tPng, "IEND", new byte[0]);
			return tPng.ToArray();
		}

		private static void WriteChunk(Stream tStream, string sType, byte[] tData)
		{
			byte[] tChunk = new byte[tData.Length + 12];
			BinaryPrimitives.WriteInt32BigEndian(tChunk, tData.Length);
			Encoding.ASCII.GetBytes(sType, 0, 4, tChunk, 4);
			tData.CopyTo(tChunk, 8);
			uint uCrc = 0xFFFFFFFFu;
			for (int i = 4; i < tChunk.Length - 4; i++)
			{
				uCrc ^= tChunk[i];
				for (int k = 0; k < 8; k++)
				{
					uCrc = (uCrc >> 1) ^ (0xEDB88320u & (0u - (uCrc & 1u)));
				}
			}
			BinaryPrimitives.WriteUInt32BigEndian(tChunk.AsSpan(tChunk.Length - 4), ~uCrc);
			tStream.Write(tChunk, 0, tChunk.Length);
		}
	}
}
